/*
 * MetaGameSlot pairs a renderer and two materials with a MetagameObject. MetagameObject reads and
 * writes a metagame item's progress through MetaGameController. Collectibles count items found
 * under "<name>_count" against a total from the level database's "collectible" sub-database.
 * Non-collectibles count uses under "<name>_uses" against UsesPerObject from "useable/<name>".
 * Progress goes to IslandSaveDB when the name is island-specific, otherwise to LevelSaveDB.
 */
using UnityEngine;
using System;

/// <summary>
/// Simple data struction to hold the relevant data about a meta game item.
/// </summary>
[Serializable]
public class MetaGameSlot
{
    public Renderer renderer;
    public Material uncollected;
    public Material collected;
    
    public MetagameObject metagameObject;

    public MetaGameSlot(string collectableName, bool isCollectible)
    {
        this.metagameObject = new MetagameObject(collectableName, isCollectible);
    }
}

/// <summary>
/// Contains all of the information about a certain metagame object.
/// </summary>
public class MetagameObject
{
    public MetagameObject(string metagameName, bool isCollectible)
    {
        this.metagameName = metagameName;
        this.collectible = isCollectible;
    }

    private bool collectible;
    /// <summary>
    /// The constructor always overwrites this default with its argument.
    /// </summary>
    private string metagameName = string.Empty;

    public string MetagameName
    {
        get
        {
            return this.metagameName;
        }
    }

    public bool IsCollectible
    {
        get
        {
            return this.collectible;
        }
    }

    public int NumFound
    {
        get
        {
            if (MetaGameController.Instance.IsMetaIslandSpecific(this.metagameName))
            {
                if (this.collectible)
                {
                    int val = MetaGameController.Instance.IslandSaveDB.GetIntValue(this.metagameName + "_count", 0);
                    return val;
                }
                // Non-collectibles always report zero found.
                return 0;
            }
            else
            {
                if (this.collectible)
                {
                    int val = MetaGameController.Instance.LevelSaveDB.GetIntValue(this.metagameName + "_count", 0);
                    return val;
                }
                return 0;
            }
        }

        // Writes only for collectibles and, unlike NumUses, does not save the database itself.
        set
        {
            if (MetaGameController.Instance.IsMetaIslandSpecific(this.metagameName))
            {
                if (this.collectible)
                {
                    MetaGameController.Instance.IslandSaveDB.SetIntValue(this.metagameName + "_count", value);
                }
            }
            else if (this.collectible)
            {
                MetaGameController.Instance.LevelSaveDB.SetIntValue(this.metagameName + "_count", value);
            }
        }
    }

    public int NumTotal
    {
        get
        {
            if (this.collectible)
            {
                // The total comes from the static LevelDB rather than a save database, and
                // defaults to 0 when the key is absent.
                return (MetaGameController.LevelDB.GetSubDB("collectible", false).GetIntValue(this.MetagameName + "_count", 0));
            }
            else
            {
                // A usable item's total sits under "count" inside its own sub-database.
                return MetaGameController.LevelDB.GetSubDB("useable", false).GetSubDB(this.metagameName, false).GetIntValue("count", 0);
            }
        }
    }

    public int NumUses
    {
        get
        {
            if (!this.collectible)
            {
                if (MetaGameController.Instance.IsMetaIslandSpecific(this.metagameName))
                {
                    return MetaGameController.Instance.IslandSaveDB.GetIntValue(this.MetagameName + "_uses", 0);
                }
                else
                {
                    return MetaGameController.Instance.LevelSaveDB.GetIntValue(this.MetagameName + "_uses", 0);
                }
            }
            // Collectibles always report zero uses.
            return 0;
        }

        set
        {
            if (MetaGameController.Instance.IsMetaIslandSpecific(this.metagameName))
            {
                if (!this.collectible)
                {
                    // Clamps to the per-object limit, so with UsesPerObject 3, setting 5 stores 3.
                    // Each write is saved immediately.
                    if (value > (this.UsesPerObject))
                    {
                        MetaGameController.Instance.IslandSaveDB.SetIntValue(this.MetagameName + "_uses", (this.UsesPerObject));
                    }
                    else
                    {
                        MetaGameController.Instance.IslandSaveDB.SetIntValue(this.MetagameName + "_uses", value);
                    }

                    GameDatabase.Instance.Save(false);
                }
            }
            else if (!this.collectible)
            {
                if (value > (this.UsesPerObject))
                {
                    MetaGameController.Instance.LevelSaveDB.SetIntValue(this.MetagameName + "_uses", (this.UsesPerObject));
                }
                else
                {
                    MetaGameController.Instance.LevelSaveDB.SetIntValue(this.MetagameName + "_uses", value);
                }

                GameDatabase.Instance.Save(false);
            }
        }
    }

    public int UsesPerObject
    {
        get
        {
            if (this.collectible)
            {
                return 0;
            }

            // A usable item with no "uses" entry allows one use.
            return MetaGameController.LevelDB.GetSubDB("useable", false).GetSubDB(this.metagameName, false).GetIntValue("uses", 1);
        }
    }

    public bool IsComplete
    {
        get
        {
            if (this.IsCollectible)
            {
                // With 4 found and a total of 4 this is complete. A collectible with no total
                // entry has total 0, so it counts as complete while nothing is found.
                return this.NumFound == this.NumTotal;
            }
            // With UsesPerObject 2, two uses completes the item; the setter's clamp keeps stored
            // uses from exceeding that limit.
            return this.NumUses == this.UsesPerObject;
        }
    }
}
