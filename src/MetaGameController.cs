/*
 * Tracks a level's collectible and usable metagame items by combining definitions from GameState's
 * metagame database with per-island and per-level save data in GameDatabase. Start queues
 * DelayStart, which orders the registered scene collectibles (sea stars first, then items of
 * active objectives, then the rest) into sceneObjects and binds them to the HUD icons. Collect and
 * Use then update counts, missions and save flags, refresh icons, and may show the end-game UI.
 * Update places a hint arrow over the first uncollected object once the hint delay has passed
 * since the last collection or setup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// ----------------------------------------------------------------------------
// MetaGameController
//
// This is meta-game controller for finding the 5 points of interest in each level.
// Also, can be used as a generic object that must be collected and an object
// that needs to be used, such as the gem sparkle.
// ----------------------------------------------------------------------------
[AddComponentMenu("SelviRo/MetaGame/Controller")]
public partial class MetaGameController : MonoBehaviour
{
	public MetaGameSlot[] slots = new MetaGameSlot[5];	// The slots to display the items in
	public MetaGameIcon[] spriteImages;					// The images that display the items
	public List<MetaGameCollectible> registeredSceneObjects = new List<MetaGameCollectible>();	// The 5 gems that this controller must track

	public GameObject metagameHint;			// pointer indicating to the player where a metagame gems is located
	public MetaGameCollectible hintObject;	// The most recent gem the player needs to find

	public float hintDelay = 60.0f;			// When the hint arrow appears

	private static KeyValuePair<string, int>[] m_collects;	// The constant list of type of gems that can be collected
	public MetaGameCollectible[] sceneObjects;				// The 5 scene objects that can be collected
	
	public MetaGameIcon[] allMetagameIcons;		// All instances of the main metagame icon
	
	private float lastHint;						// The last time a hint was display to the player
	private static int nextID;
	static MetaGameController m_c = null;
	/// <summary>
	/// The instance is cached. A destroyed component compares equal to null under Unity's operator,
	/// so the getter searches the scene again, and it returns null when no controller exists.
	/// </summary>
	public static MetaGameController Instance
	{
	    get
	    {
	        if (m_c != null)
	            return m_c;
	        
	        m_c = FindObjectOfType(typeof(MetaGameController)) as MetaGameController;
	        if (m_c != null)
	            return m_c;
	        return null;
	    }
	}

	/// <summary>
	/// Collectibles register themselves here. DelayStart reads this list, so registration must
	/// happen before it runs, and nothing here removes duplicates.
	/// </summary>
	public void AddSceneObject(MetaGameCollectible col) 
	{
		registeredSceneObjects.Add(col);
	}

	// .................................................
	// -------------------------------------------------
	// Properties => used to access DB data
	// .................................................
	// -------------------------------------------------
	
	//.................................................
	// The IslandDB contains info about the level => e.g. what items and collectables are
	// in the level.
    public static Database IslandDB
	{
		get
		{
			Utils.Assert(GameState.Instance.MetaGameDB != null, "The Metagame DB is null");

			// NOTE: The IslandDB is first searched for, and then created if it does not exist.

            Database islands = GameState.Instance.MetaGameDB.GetSubDB("Island" + GameState.Instance.CurrentIsland, false);
            // A missing island definition is created empty rather than returned as null. For
            // example, island 2 with no "Island2" entry gets a new empty one.
            if( islands == null )
            {
                islands = GameState.Instance.MetaGameDB.CreateSubDB("Island" + GameState.Instance.CurrentIsland);
            }
            return islands;
        }
    }

	//.................................................
    public static Database LevelDB
    {
        get
        {
			Utils.Assert(IslandDB != null, "The Island DB is null");
			// Each access re-resolves IslandDB, so the level definition follows CurrentIsland and
			// CurrentLevel at call time; for example, level 3 reads "Level3".
			return IslandDB.GetSubDB("Level" + GameState.Instance.CurrentLevel, true);
        }
    }

	//.................................................
    public Database LevelSaveDB
    {
        get
        {
            // This is the save data for the current level. When it is first created, it is seeded
            // with a zero "<name>_Count" entry for each metagame object that is not
            // island-specific, so later count reads find an existing key.
            Database levelSave = IslandSaveDB.GetSubDB("Level" + GameState.Instance.CurrentLevel, false);
            if (levelSave != null)
            {
                return levelSave;
            }
            levelSave = IslandSaveDB.CreateSubDB("Level" + GameState.Instance.CurrentLevel);
            foreach (MetagameObject mo in MetagameObjects)
            {
                if (IsMetaIslandSpecific(mo.MetagameName) == false)
                {
                    levelSave.AddIntEntry(mo.MetagameName + "_Count", 0);
                }
            }

            return levelSave;
        }
    }

	//.................................................
    public Database IslandSaveDB
    {
        get
        {
            // This is the island-level save data. When it is first created, it is seeded with zero
            // counts only for island-specific objects, and the null guard lets it be built even if
            // MetagameObjects is null.
            Database islandSave = MetaGameSaveDB.GetSubDB("Island" + GameState.Instance.CurrentIsland, false);
            if (islandSave != null)
            {
                return islandSave;
            }
            islandSave = MetaGameSaveDB.CreateSubDB("Island" + GameState.Instance.CurrentIsland);
			if (MetagameObjects != null)
			{
				foreach (MetagameObject mo in MetagameObjects)
				{
					if (IsMetaIslandSpecific(mo.MetagameName))
					{
						islandSave.AddIntEntry(mo.MetagameName + "_Count", 0);
					}
				}
			}

            return islandSave;
        }
    }

	//.................................................
    public Database MetaGameSaveDB
    {
        // Progress is stored in GameDatabase's metagame database, while level and island
        // definitions come from GameState.MetaGameDB instead.
        get { return GameDatabase.Instance.MetaGameDB; }
    }

	//.................................................
	public bool AllItemsFound 
	{
		get
		{
            // The result is false on the first incomplete object, so a level with no metagame
            // objects counts as fully found.
            foreach (MetagameObject mo in MetagameObjects)
            {
                if (mo.IsComplete == false)
                {
                    return false;
                }
            }
			return true;
		}
	}

    //.................................................
    public int ObjectivesCompleted
    {
		get
		{
			int found = 0;

            foreach (MetagameObject mo in MetagameObjects)
            {
                if (mo.IsComplete)
                {
                    ++found;
                }
            }
			
			return found;
		}
	}
	
    //.................................................
    public int ObjectivesTotal
    {
	   get
		{
	        return MetagameObjects.Count;
		}
	}

    //.................................................
    public int UseableCount
    {
        get
        {
            // Useables are the objects whose IsCollectible flag is false.
            int useables = 0;
            foreach (var item in MetagameObjects)
            {
                if (!item.IsCollectible)
                {
                    useables++;
                }
            }

            return useables;
        }
    }

    //.................................................
    public int CollectibleCount
    {
        get
        {
            // Collectibles are the remainder; for example, 7 objects with 2 useables gives 5.
            return MetagameObjects.Count - UseableCount;
        }
    }

    //.................................................
    public void CheckOverAllotment()
    {
    }

	//.................................................
    public bool IsMetaIslandSpecific(string metaName)
    {
        // Returns false for every name, so callers here read and write the level save database.
        return false;
    }

    //.................................................
    public int GetSavedUseCount(string metagameName)
    {
        // Reads the "<name>_Count" entry, so "shell" reads "shell_Count", and a missing entry
        // reads as 0.
        if (IsMetaIslandSpecific(metagameName))
        {
            return IslandSaveDB.GetIntValue(metagameName + "_Count", 0);
        }
        return LevelSaveDB.GetIntValue(metagameName + "_Count", 0);
    }

    /// <summary>
    /// The list is built once and cached for the controller's lifetime, so a later change of
    /// CurrentLevel does not rebuild it.
    /// </summary>
    private List<MetagameObject> metagameObjects;
    public List<MetagameObject> MetagameObjects
    {
        get
        {
            if (metagameObjects != null)
            {
                return metagameObjects;
            }

            metagameObjects = new List<MetagameObject>();

            // Useable names come from the child databases under "useable". Collectible names come
            // from int entries under "collectible" whose keys end in "_count" in any letter case.
            Database useables = LevelDB.GetSubDB("useable", false);
            Database collectibles = LevelDB.GetSubDB("collectible", false);

            if (useables != null)
            {
                for (int i = 0; i < useables.NumSubDB; ++i)
                {
                    Database db = useables.GetSubDB(i);
                    MetagameObject mo = new MetagameObject(db.Name, false);
                    metagameObjects.Add(mo);
                }
            }
            else
            {
                Debug.LogError("Useable metagame database for this level is null");
            }

            if (collectibles != null)
            {
                for (int i = 0; i < collectibles.NumIntEntries; ++i)
                {
                    string key = string.Empty;
                    int count = 0;
                    collectibles.EnumIntEntries(i, out key, out count);
                    if (key.ToLower().EndsWith("_count"))
                    {
                        // Strips the six-character suffix from the lowercased key, so
                        // "Shell_Count" becomes "shell". Collectible names are therefore stored in
                        // lower case, while useable names keep their database case.
                        MetagameObject mo = new MetagameObject(key.ToLower().Substring(0, key.Length - 6), true);
                        metagameObjects.Add(mo);
                    }
                }
            }
            else
            {
                Debug.Log("Collectable database for this level is null");
            }

            return metagameObjects;
        }
    }
	
	//.................................................
	//.................................................
	// Public Methods
	//.................................................
	//.................................................
	
	//.................................................
    public void Collect(MetaGameCollectible obj)
    {
        // Names are compared case-insensitively, and every matching object is counted, not just
        // the first.
        foreach (MetagameObject mo in MetagameObjects)
        {
            if (mo.MetagameName.ToLower() == obj.CollectableName.ToLower())
            {
                mo.NumFound++;
            }
        }

        // Update Missions
		bool sort = false;
        // Only active SelviroObjectiveItem missions with a MetagameKey are considered. The key is
        // matched as a substring of the lowercased collectable name, so a key containing capitals
        // never matches. A matching mission has its ProgressCount raised and the callback returns
        // false; every other item returns true.
        MissionManager.Instance.EnumerateActiveMissions(delegate(MissionItem item) 
            { 
                SelviroObjectiveItem missionItem = item as SelviroObjectiveItem;
                if (missionItem == null || !item.IsActive)
                {
                    return true;
                }

				if (String.IsNullOrEmpty(missionItem.MetagameKey))
					return true;
				
				if (obj.CollectableName.ToLower().Contains(missionItem.MetagameKey))
				{
					// Using the metagameKey to check if we are dealing with a sea star, since
					// the level mission is supposed to check off all stars, no matter what their
					// color
					if (obj.CollectableName.ToLower().Contains("star"))
					{
						// The flag triggers the icon reordering below, and the achievement count
						// rises once for each mission the callback matches.
						sort = true;
						SelviroAchievements.Instance.SeaStarCollector.Count++;
					}
                    ++item.ProgressCount;
					return false;
				}

				return true;
            });

        // Update the save DBs
        if (IsMetaIslandSpecific(obj.CollectableName))
        {
            // The flag is keyed by the collectible's DatabaseName, which IsCollected later reads
            // back to decide the icon state.
            IslandSaveDB.SetBoolValue(obj.DatabaseName, true);
        }
        else
        {
            LevelSaveDB.SetBoolValue(obj.DatabaseName, true);
        }
        
        // Update the icons
        UpdateGUI();
        // Check if the player is done with the hunt part of the level
        if (LevelState.Instance.state == LevelState.State.SearchingReef && AllItemsFound)
        {
            // This check runs after the save flag and counts change, so the item just collected is
            // included.
            UserInterface.Instance.ShowEndGameUI();
        }

        // Progress is saved before the icons are reordered and the collection animation starts.
        GameDatabase.Instance.Save(false);

        // Ensure that the sea stars are sorted to the front of the metagame icons
        // This only causes a swap if the icons are not already sorted properly
        if (sort)
        {
            // Iterate over all of the icons trying to find the sea stars
            int? swap = null;
            // Example: with icons [A collected, B empty, C the star just collected], j=0 records
            // nothing and j=1 records swap=1. At j=2 C matches, so C and B trade both array slot
            // and screen position, giving [A, C, B]. If the star's icon comes before every
            // uncollected icon, nothing moves.
            for (int j = 0; j < spriteImages.Length; ++j)
            {
                string collectName = spriteImages[j].collectedName.ToLower();
            
                // The game has reached the correct location, we are done
                if (collectName == obj.CollectableName.ToLower() &&
                    collectName.Contains("star"))
                {
                    if (swap.HasValue)
                    {
                        MetaGameIcon swapIcon = spriteImages[j];
                        Vector3 swapPosition = spriteImages[j].transform.position;

                        spriteImages[j].transform.position = spriteImages[swap.Value].transform.position;
                        spriteImages[j] = spriteImages[swap.Value];

                        spriteImages[swap.Value].transform.position = swapPosition;
                        spriteImages[swap.Value] = swapIcon;
                    }

                    break;
                }

                // The first icon that has not yet been collected is the one
                // the sea star gets swapped with.
                if (!spriteImages[j].IsCollected && !swap.HasValue)
                {
                    swap = j;
                }
            }
        }

		// Iterate the sprite images for the collectable that was just collected and 
		// start the animation.  Also, update the other icons.
        for (int i = 0; i < spriteImages.Length; ++i)
        {
            // This comparison is case-sensitive, unlike the one in the sort above. The matching
            // icon animates, while every other icon only refreshes its material.
            if (spriteImages[i].collectedName == obj.CollectableName)
            {
                spriteImages[i].BeginCollection(obj);
            }
            else
            {
                spriteImages[i].UpdateState();
            }
        }

        // Find and display the next hint object, if found
        FindNextHintObject();
		
        // Update any main-metagame icons that are present
		if (allMetagameIcons != null)
		{
			// allMetagameIcons holds the MetaGameIcon components found in the scene during Start.
			foreach (MetaGameIcon icon in allMetagameIcons)
			{
				icon.UpdateState();
			}
		}
    }

	//.................................................
    public void Use(string useableName, string dbName)
    {
        // The name must match exactly, and only the first hit is counted. Only the in-memory
        // NumUses changes here; nothing is written to a save database.
        foreach (MetagameObject mo in MetagameObjects)
        {
            if (mo.MetagameName == useableName)
            {
                mo.NumUses++;
                break;
            }
        }

        if (LevelState.Instance.state == LevelState.State.SearchingReef && AllItemsFound)
        {
            UserInterface.Instance.ShowEndGameUI();
        }
    }

	//.................................................
    public bool IsValidMetagameItem(string collectableName)
    {
        // The comparison ignores case. Null entries are skipped because sceneObjects built by
        // DelayStart can have unfilled trailing slots.
        foreach (MetaGameCollectible mgt in sceneObjects)
        {
			if (mgt == null)
				continue;
            if (mgt.CollectableName.ToLower() == collectableName.ToLower())
            {
                return true;
            }
        }
        return false;
    }

    //.................................................
    public bool IsItemCollected(string name)
    {
        if (String.IsNullOrEmpty(name))
        {
            return false;
        }

        bool result = false;
        name = name.ToLower();

        // Names containing "star" return false, so sea stars are judged only by their own save
        // flag. Other names are matched against every bool flag of every level of every island,
        // and the result is the OR of all matches.
        if (name.Contains("star"))
        {
            return false;
        }

        // Keys are compared with the lowercased name, and each callback returns false once a true
        // match has been seen and true before that.
        MetaGameSaveDB.EnumSubDatabases(delegate(Database island)
        {
            island.EnumSubDatabases(delegate(Database level)
            {
                level.EnumBoolEntries(delegate(string n, bool v)
                {
                    if (n == name)
                    {
                        result |= v;
                    }
                    
                    return result ? false : true;
                });

                return result ? false : true;
            });

            return result ? false : true;
        });

        return result;
    }
	
    //.................................................
    public bool IsCollected(string collectableName, string dbName)
    {
        // The stored flag is returned only when the key exists; otherwise the result is false.
        if (IsMetaIslandSpecific(collectableName))
        {
            if(IslandSaveDB.HasBool(dbName))
            {
                return IslandSaveDB.GetBoolValue(dbName, false);
            }
        }
        else if (LevelSaveDB.HasBool(dbName))
        {
            return LevelSaveDB.GetBoolValue(dbName, false);
        }
        return false;
    }

    //.................................................
    public bool IsAnyCollected(string collectableName)
    {
        if (IsMetaIslandSpecific(collectableName))
        {
            // True when the saved "<name>_Count" is above zero; a missing entry reads as 0.
            return IslandSaveDB.GetIntValue(collectableName + "_Count", 0) > 0;
        }
        return LevelSaveDB.GetIntValue(collectableName + "_Count", 0) > 0;
    }

    //.................................................
    public bool IsUseableDone(string useableObject)
    {
        // The first exact-name match decides the result, and unknown names are reported as not
        // done.
        foreach (MetagameObject mo in MetagameObjects)
        {
            if (mo.MetagameName == useableObject)
            {
                if (mo.IsComplete)
                {
                    return true;
                }
                return false;
            }
        }
        
        return false;
    }

    //.................................................
    public bool CanUse(string useableObject)
    {
        // Every string entry whose key starts with "item" names a required collectible that needs
        // a nonzero count in the island or level save. For example, item0="shell" and
        // item1="pearl" require both shell_Count and pearl_Count to be nonzero.
        Database db = LevelDB.GetSubDB("useable", false).GetSubDB(useableObject, false);
        for (int i = 0; i < db.NumStringEntries; ++i)
        {
            string key, value;
            db.EnumStringEntries(i, out key, out value);

            if (key.StartsWith("item"))
            {
                if (IslandSaveDB.GetIntValue(value + "_Count", 0) == 0)
                {
                    if (LevelSaveDB.GetIntValue(value + "_Count", 0) == 0)
                    {
                        return false;
                    }
                }
            }
        }

        // Check to make sure the useable hasn't been fully used.
        foreach (MetagameObject mo in MetagameObjects)
        {
            // A useable that passes the item check is still refused once it is complete or when it
            // is not among MetagameObjects.
            if (mo.MetagameName == useableObject)
            {
                if (mo.IsComplete)
                {
                    return false;
                }
                return true;
            }
        }

        return false;
    }

    //.................................................
    public void SetupSlots()
    {
        // For each slot index i, a "Slot<i>" string in the level definition names the object to
        // show. An island definition of the same slot overrides it after logging an error. If no
        // object matches the name, the slot keeps its earlier metagameObject, and slots[i] must
        // not be null.
        for (int i = 0; i < slots.Length; ++i)
        {
            if (LevelDB.HasString("Slot" + i))
            {
                foreach (MetagameObject mo in MetagameObjects)
                {
                    if (mo.MetagameName == LevelDB.GetStringValue("Slot" + i, string.Empty))
                    {
                        slots[i].metagameObject = mo;
                    }
                }
            }
            if (IslandDB.HasString("Slot" + i))
            {
                if (slots[i].metagameObject != null && slots[i].metagameObject.MetagameName.Length > 0)
                {
                    Debug.LogError("Slot " + i + " was defined in both the level database and the island database (within the metagame db). Overwriting with island definition.");
                }

                foreach (MetagameObject mo in MetagameObjects)
                {
                    if (mo.MetagameName == IslandDB.GetStringValue("Slot" + i, string.Empty))
                    {
                        slots[i].metagameObject = mo;
                    }
                }
            }
        }
    }

    //.................................................
    public void FindNextHintObject()
    {
        // Picks the first non-null, uncollected entry of sceneObjects, which DelayStart ordered
        // with sea stars first. It also restarts the hint timer, so the arrow stays hidden for
        // another full interval.
        hintObject = null;
		lastHint = Time.realtimeSinceStartup;
        foreach (MetaGameCollectible mg in sceneObjects)
        {
			if (mg == null)
				continue;

            if (mg.IsCollected)
                continue;

            // Found one that has not been collected yet.
            hintObject = mg;
            break;
        }
    }

    //.................................................
    private void Awake()
    {
    }

    //.................................................
    public bool IsMetagameComplete
    {
        get
        {
            // Only the first five entries are checked and null ones are skipped, so an empty array
            // counts as complete.
            for (int i = 0; i < Mathf.Min(5, sceneObjects.Length); ++i)
            {
                if (sceneObjects[i] == null)
                    continue;

                if (!sceneObjects[i].IsCollected)
                {
                    return false;
                }
            }
            return true;
        }
    }

    //.................................................
    private void Start()
    {
        // Sorting is deferred to DelayStart through GameState's event queue, and every collectible
        // that should appear must be in registeredSceneObjects by then. The mission list is
        // refreshed first because DelayStart asks SelviroObjectives which objectives are active.
        GameState.Instance.AddEvent(0.0f, new System.Action(DelayStart));
        SelviroObjectives.UpdateMissionList();
        allMetagameIcons = FindObjectsOfType(typeof(MetaGameIcon)) as MetaGameIcon[];
    }

    //.................................................
    private void DelayStart()
    {
        // Each priority pass moves entries from registered into sorted and nulls them, so each
        // collectible lands in at most one bucket; sortedCount is the number placed so far.
        MetaGameCollectible[] registered = registeredSceneObjects.ToArray();
        MetaGameCollectible[] sorted = new MetaGameCollectible[registered.Length];
        int sortedCount = 0;

        // Sea stars go first
        for (int i = 0; i < registered.Length; ++i)
        {
            if (registered[i].CollectableName.ToLower().Contains("star"))
            {
                sorted[sortedCount++] = registered[i];
                registered[i] = null;
            }
        }

        // Then the items of the active objectives
        for (int i = 0; i < registered.Length; ++i)
        {
            if (registered[i] == null)
                continue;

            // The boolean passed to IsObjectiveActive separates two groups of active objectives.
            // Items matching with true are placed before those matching with false.
            if (SelviroObjectives.IsObjectiveActive(registered[i].CollectableName.ToLower(), true))
            {
                sorted[sortedCount++] = registered[i];
                registered[i] = null;
            }
        }

        for (int i = 0; i < registered.Length; ++i)
        {
            if (registered[i] == null)
                continue;

            if (SelviroObjectives.IsObjectiveActive(registered[i].CollectableName.ToLower(), false))
            {
                sorted[sortedCount++] = registered[i];
                registered[i] = null;
            }
        }

        // Then all remaining items whose name is not already taken
        for (int i = 0; i < registered.Length; ++i)
        {
            if (registered[i] == null)
                continue;

            // Leftovers are added only if no placed item shares their CollectableName, compared
            // case-sensitively. For example, registered [RedStar, Shell, Pearl, Pearl] with no
            // active objectives gives sorted [RedStar, Shell, Pearl] and sortedCount 3.
            bool unique = true;
            for (int k = 0; k < sortedCount; ++k)
            {
                if (sorted[k].CollectableName == registered[i].CollectableName)
                {
                    unique = false;
                    break;
                }
            }

            if (!unique)
                continue;

            sorted[sortedCount++] = registered[i];
            registered[i] = null;
        }

        if (metagameHint != null)
        {
            metagameHint.SetActive(false);
        }
        lastHint = Time.realtimeSinceStartup;

        if (sorted != null)
        {
            // The array is sized for every sorted item but filled only with stars and qualifying
            // items, so trailing slots can stay null.
            sceneObjects = new MetaGameCollectible[sortedCount];
            int count = 0;

            // Add the sea stars using the material of the active sea star
            for (int i = 0; i < sortedCount; ++i)
            {
                if (sorted[i].CollectableName.ToLower().Contains("star"))
                {
                    sceneObjects[count++] = sorted[i];
                    // Every star collectible takes the active sea star's materials, so all stars
                    // in the level share that look.
                    SelviroObjectiveItem seaStar = SelviroObjectives.GetActiveSeaStar();
                    if (seaStar != null)
                    {
                        Utils.Assert(seaStar.AuxillaryMaterial != null, "The active sea star does not have a material");
                        if (sorted[i].renderer != null)
                        {
                            sorted[i].renderer.sharedMaterial = seaStar.AuxillaryMaterial;
                            sorted[i].collectedMaterial = seaStar.Image;
                        }
                    }
                    else
                    {
                        Debug.LogError("Unable to resolve active sea star");
                    }
                }
            }

            // Add the other items that are uncollected and part of an active objective
            for (int i = 0; i < sortedCount; ++i)
            {
                if (!sorted[i].CollectableName.ToLower().Contains("star"))
                {
                    // Non-star items are dropped if a placed object has the same GameObject name,
                    // if they are already collected, or if no objective is active for them with
                    // the false flag. For example, sorted [RedStar, Shell (collected), Pearl
                    // (active)] yields sceneObjects [RedStar, Pearl, null].
                    bool add = true;
                    for (int k = 0; k < count; ++k)
                    {
                        if (sceneObjects[k].gameObject.name == sorted[i].gameObject.name)
                        {
                            add = false;
                            break;
                        }
                    }

                    if (add && sorted[i].IsCollected)
                    {
                        add = false;
                    }

                    if (add && !SelviroObjectives.IsObjectiveActive(sorted[i].CollectableName, false))
                    {
                        add = false;
                    }

                    if (add)
                    {
                        sceneObjects[count++] = sorted[i];
                    }
                }
            }

            // Assign the scene objects to the icons
            if (spriteImages != null && spriteImages.Length > 0)
            {
                // Icons map to sceneObjects by index. Icons beyond the filled entries are
                // disabled, which only hides their animation object.
                for (int i = 0; i < spriteImages.Length; ++i)
                {
                    if (i < sceneObjects.Length && sceneObjects[i] != null)
                    {
                        spriteImages[i].SetIconData(sceneObjects[i].CollectableName, sceneObjects[i].DatabaseName, sceneObjects[i].emptyMaterial, sceneObjects[i].collectedMaterial);
                    }
                    else
                    {
                        spriteImages[i].DisableIcon();
                    }
                }
            }
        }

        UpdateGUI();
        FindNextHintObject();
    }

    //.................................................
    private void Update()
    {
        if (metagameHint == null)
            return;

        // The shorter of hintDelay and the HintTime cheat value wins; for example, hintDelay 60
        // with HintTime 20 shows the arrow 20 real seconds after lastHint. Real time is used, so
        // the wait continues even when the game's time scale changes.
        float hintTime = Mathf.Min(hintDelay, UserPreferences.Instance.CheatDB.GetFloatValue("HintTime", 60.0f));
        if (lastHint + hintTime > Time.realtimeSinceStartup)
        {
            metagameHint.SetActive(false);
            return;
        }

        if (hintObject != null)
        {
            // The target is projected from the world camera to the screen and back into GUI space
            // at a fixed depth of 2. The arrow is hidden when the screen z is not positive,
            // meaning the object is behind the camera.
            Vector3 screenPos = CameraWorld.ActiveWorldCamera.camera.WorldToScreenPoint(hintObject.gameObject.transform.position);
            Vector3 guiPos = GuiManager.Instance.camera.ScreenToWorldPoint(screenPos);
            guiPos.z = 2.0f;
            metagameHint.gameObject.transform.position = guiPos;
            metagameHint.SetActive(screenPos.z > 0.0f);
        }
        else
        {
            metagameHint.SetActive(false);
        }
    }
}
