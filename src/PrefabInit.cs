using UnityEngine;
using System.Collections.Generic;





/// <summary>
/// Singleton that survives scene loads and creates every preload prefab as its own child, one
/// prefab per frame, then raises initCompleteEvent once.
/// </summary>
public class PrefabInit : MonoBehaviour
{
    static public PrefabInit s_inst = null;
    static public PrefabInit Instance { get { return s_inst; } }
    
    public GameObject[] preloadPrefabList;
    public System.Action initCompleteEvent = null;

    
    List<GameObject> prefabList = null;
    int currentPrefab = 0;

    
    void Awake()
    {
        // Only the first instance becomes s_inst and is kept across scenes; later copies are
        // neither registered nor marked DontDestroyOnLoad.
        if (s_inst == null)
        {
            s_inst = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    /// <summary>
    /// Collect the preset prefabs and the prefabs named in the config, so
    /// they can be created in the PrefabInit gameobject at first
    /// (before any scenes are switched to).
    /// </summary>
    void Start()
    {
        prefabList = new List<GameObject>();

        // Load the preset prefabs from the static list
        if (preloadPrefabList != null)
        {
            foreach (GameObject gb in preloadPrefabList)
            {
                if (gb != null)
                {
                    prefabList.Add(gb);
                }
            }
        }

        // Entries come from the "Prefabs" sub-database; each value is tried under "prefabs/"
        // first, then "prefabs/platforms/".
        Database db = Config.Instance.DB.GetSubDB("Prefabs");
        if (db != null)
        {
            db.EnumStringEntries(delegate(string name, string prefab)
                                 {
                                     GameObject gb = Resources.Load("prefabs/" + prefab, typeof(GameObject)) as GameObject;
                                     if (gb != null)
                                     {
                                         prefabList.Add(gb);
                                         return true;
                                     }

                                     gb = Resources.Load("prefabs/platforms/" + prefab, typeof(GameObject)) as GameObject;
                                     if (gb != null)
                                     {
                                         prefabList.Add(gb);
                                         return true;
                                     }

                                     Debug.Log("Unable to locate prefab " + prefab);
                                     // Returning true even on a miss keeps the enumeration going,
                                     // so one absent prefab does not stop the rest loading.
                                     return true;
                                 });
        }
    }

    /// <summary>
    /// Check if we have finished instantiating our prefabs.
    /// </summary>
    public bool IsLoadComplete
    {
        // Valid only after Start has built prefabList; reading it earlier throws because the list
        // is still null.
        get { return currentPrefab >= prefabList.Count; }
    }

    
    public float LoadProgress
    {
        // With an empty list this is 0/0 (NaN), not 1, so check IsLoadComplete rather than
        // progress. Example: 3 of 4 created gives 0.75.
        get { return Mathf.Clamp01((float)currentPrefab / (float)prefabList.Count); }
    }

    /// <summary>
    /// Instantiate the next prefab in our list as a child of the PrefabInit object.
    /// </summary>
    void Update()
    {
        // Runs the frame after the last prefab is created; disabling the component stops Update,
        // so the event fires only once.
        if (currentPrefab >= prefabList.Count)
        {
            if (initCompleteEvent != null)
            {
                initCompleteEvent();
            }
            
            enabled = false;
            return;
        }

        // Creating one prefab per frame spreads the cost over frames, which lets LoadProgress
        // drive a progress display.
        GameObject gb = Utils.InstantiateAsChild(prefabList[currentPrefab], Vector3.zero, gameObject);
        if (gb != null)
        {
            Utils.Log("Prefab created " + Utils.GameObjectPath(gb));
        }


        // Advances even when creation returned null, so a bad prefab cannot stall the load.
        currentPrefab++;
    }
}
