using UnityEngine;

partial class LevelDatabase
{
	/// <summary>
	/// Fills the level database from Resources "leveldatabase" (levels, towers, crabs, store,
	/// metagame, othersettings).
	/// </summary>
	void SetupDatabase()
	{
		TextAsset dbasset = Resources.Load("leveldatabase", typeof(TextAsset)) as TextAsset;
		if (dbasset != null)
			db.LoadDatabase(dbasset.text);
		else
			Utils.LogError("Level database (Resources leveldatabase) not found");
	}
}
