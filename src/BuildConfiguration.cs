/*
 * Lazily creates one shared instance on first read of DB, loads its Database from a text resource
 * when Utils.IsWebDevice holds, otherwise via SetupDatabase, then returns it.
 */
using UnityEngine;

partial class BuildConfiguration
{
    static BuildConfiguration s_inst = null;

    Database db = new Database();

    public BuildConfiguration()
    {
    }

	public static Database DB
    {
        get
        {
            if (s_inst == null)
            {
                s_inst = new BuildConfiguration();
                if (Utils.IsWebDevice)
                {
                    var rawData = Resources.Load("buildconfiguration_compact", typeof(TextAsset)) as TextAsset;
                    // A missing resource leaves the database unloaded, and because s_inst is
                    // already set, later reads never retry loading.
                    if (rawData != null)
                    {
                        s_inst.db.LoadDatabase(rawData.text);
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
