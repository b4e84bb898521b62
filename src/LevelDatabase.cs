/*
 * Lazily creates one shared LevelDatabase on first DB access, loading it from a text asset on web
 * devices or calling SetupDatabase elsewhere.
 */
using UnityEngine;

partial class LevelDatabase
{
	static LevelDatabase s_inst = null;

	Database db = new Database();

	public static Database DB
	{
		get
		{
			if(s_inst == null)
			{
				s_inst = new LevelDatabase();

				if(Utils.IsWebDevice)
				{
					TextAsset dbasset = Resources.Load("leveldatabase_compact", typeof(TextAsset)) as TextAsset;

					// A missing asset leaves the database unloaded for good, because s_inst is
					// already set and later calls skip loading.
					if(dbasset != null)
					{
						s_inst.db.LoadDatabase(dbasset.text);
					}
				}
				else
				{
					s_inst.SetupDatabase();
				}
			}

			return s_inst.db;
		}
	}
}
