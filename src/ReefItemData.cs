using UnityEngine;

/// <summary>
/// The reef item catalogue, loaded on first use from Resources "reefitemdata": one sub-database
/// per build tab (D, F, C, O, I, S, each with its DefaultTab index), holding one sub-database per
/// item number with prefabName, materialName, nameKey, cost and the unlock flags.
/// </summary>
public static class ReefItemData
{
    static Database s_db = null;

    public static Database DB
    {
        get
        {
            if (s_db == null)
            {
                s_db = new Database();
                TextAsset asset = Resources.Load("reefitemdata", typeof(TextAsset)) as TextAsset;
                if (asset != null)
                    s_db.LoadDatabase(asset.text);
                else
                    Utils.LogError("Reef item data (Resources reefitemdata) not found");
            }
            return s_db;
        }
    }
}
