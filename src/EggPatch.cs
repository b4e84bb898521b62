/*
 * Builds a patch's pile of eggs at level start, then hands eggs out and takes them back during
 * play. Start reads this patch's egg count from the level database and instantiates that many
 * copies of the egg prefab as children. It lays them out in a stepped pyramid and pushes each onto
 * eggsInPile. GetEgg and AddEgg then take from and return to that pile, and Update mirrors its
 * size into eggsInPatch. The two Notify methods raise tutorial notifications and an alarm sound
 * when eggs escape or are stolen.
 */
using System.Collections;
using UnityEngine;

public class EggElement : List.Element
{
    public GameObject eggModel;
    public EggElement(GameObject eggModel)
    {
        this.eggModel = eggModel;
    }
}

/// <summary>
/// Parent Egg to the EggPatch.
/// </summary>
[AddComponentMenuAttribute("SelviRo/In-Game/Misc/Egg Patch")]
public class EggPatch : Waypoint
{
    public int totalEggs = 1;
    public GameObject egg;
    private Bounds eggBounds;
    private bool initialized = false;
    private bool escaping = false;
    public int eggsInPatch = 1;
    public Stack eggsInPile;

    public PathFinding path;
    public float buffer = 0.05f;

    public int returnEggPathState;

    float nextStealSound = -1;

    public int GetNumEggsInPatch
    {
        get
        {
            return eggsInPile.Count;
        }
    }

    public int GetTotalStartingEggs
    {
        get
        {
            return totalEggs;
        }
    }

    #region UnityMonoBehaviour functions

    /**
     * Called on initialization.
     */
    public override void Start()
    {

        // Start is public, so other code may run it first; this flag turns every later call into a
        // no-op.
        if(initialized)
            return;

        initialized = true;

        base.Start();

        if (!egg)
        {
            Debug.LogError(gameObject.name + " is missing the Egg object.");
            return;
        }

        Database level_db = GameState.Instance.LevelDB;
        Database island_db = level_db.GetSubDB("island" + GameState.Instance.CurrentIsland);
        Database db = island_db.GetSubDB("level" + GameState.Instance.CurrentLevel);
        Database eggpatch_db = db.GetSubDB("eggpatches");

        int eggpatch_db_size = eggpatch_db.NumSubDB;

        int dbIndexElement = 0;
        // Patch names are matched without regard to case. With no match, totalEggs keeps its
        // inspector value and the eggs are named with index 0.
        for (int i = 0; i < eggpatch_db_size; i++)
        {
            Database egg_element = eggpatch_db.GetSubDB(i);
            string patchName = egg_element.GetStringValue("name", string.Empty);

            if (System.String.Equals(patchName.ToLower(), gameObject.name.ToLower()))
            {
                totalEggs = egg_element.GetIntValue("numbereggs", 1);
                dbIndexElement = i;
                break;
            }
        }

        //Find the number of eggs per tier
        int numOfEggsPerTier = 0;
        int numberofeggs = 0;
        // Finds the smallest tier count n for which 1 + 4 + ... + n*n reaches totalEggs; for 10
        // eggs the sums run 1, 5, 14, giving 3 tiers.
        while (numberofeggs < totalEggs)
        {
            numOfEggsPerTier += 1;
            numberofeggs += numOfEggsPerTier * numOfEggsPerTier;
        }

        int currentCount = 0;
        int currentTier = numOfEggsPerTier;
        eggsInPile = new Stack();
        
        for (int i = 0; i < totalEggs; i++)
        {

            
            GameObject eg = GameObject.Instantiate(egg) as GameObject;

            eg.transform.parent = transform;
            eg.transform.localScale = Vector3.one;

            

            Egg eState = eg.GetComponent<Egg>();
            eState.SetEggPatch(this);

            eState.AddWaypoint(this);

            eState.gameObject.name = "Egg" + dbIndexElement + "_" + i;
            // Bounds start with zero extents, so only the first egg's renderer is measured, and
            // that size spaces the whole pile.
            if (eggBounds.extents == Vector3.zero)
            {
                MeshRenderer mr = eg.GetComponent(typeof(MeshRenderer)) as MeshRenderer;
                eggBounds = mr.bounds;
            }


            // A full square closes the tier. With 3 tiers, eggs 0 to 8 fill the 3 by 3 base and
            // the tenth egg starts the 2 by 2 tier one step higher.
            if (currentCount == currentTier * currentTier)
            {
                currentTier -= 1; //when current Tier decreases, you have an extra row!
                currentCount = 0;
            }
            
            // currentCount / currentTier is already integer division. Both grid indices are then
            // shifted by half the tier width to centre the layer on the patch.
            float row = currentCount % currentTier;
            float col = Mathf.FloorToInt(currentCount / currentTier);

            row -= currentTier / 2.0f;
            col -= currentTier / 2.0f;

            float x = row * (eggBounds.extents.x * 1.5f + buffer);
            float z = col * (eggBounds.extents.z * 1.5f + buffer);

            // Height rises by 1.5 egg half-heights for each tier above the base.
            eg.transform.localPosition = new Vector3(x, (numOfEggsPerTier - currentTier) * (eggBounds.extents.y * 1.5f), z);

            eState.SetPosition();

            eggsInPile.Push(new EggElement(eg));

            currentCount += 1;

          }
    }
    #endregion

    public void NotifyEscape()
    {
        // This violates the "write once" policy but for testing....
        if (!escaping)
            NotificationManager.Instance.AddNotification(null, "tutEscape", MaterialManagement.Instance.FindMaterial("fish egg"));

        escaping = true;
    }

    public void NotifyEggSteal(bool crab)
    {

        // The user database flag limits the steal tutorial to one showing per user. The alarm
        // below is throttled separately, to at most once every 10 seconds of level time.
        if (!GameDatabase.Instance.UserDB.GetBoolValue("StealEggNotify", false))
        {

            GameDatabase.Instance.UserDB.SetBoolValue("StealEggNotify", true);

            if (crab)
                NotificationManager.Instance.AddNotification(null, "tutstealcrab", MaterialManagement.Instance.FindMaterial("ri_crab_box"));
            else
                NotificationManager.Instance.AddNotification(null, "tutstealshrimp", MaterialManagement.Instance.FindMaterial("ri_shrimp_banded"));
        }


        if (Time.timeSinceLevelLoad < nextStealSound)
            return;

        nextStealSound = Time.timeSinceLevelLoad + 10;

        SoundEffect.Instance.Play("egg_alarm_b", 1.0f, AudioManager.AudioPriority.High);
    }

    public GameObject GetEgg()
    {
        // Returns null instead of popping when the pile reports empty.
        if (eggsInPile.IsEmpty)
            return null;

        EggElement element = (EggElement)eggsInPile.Pop();
        return element.eggModel;

    }

    public void AddEgg(GameObject egg)
    {
        eggsInPile.Push(new EggElement(egg));
    }

    // Update is called once per frame
    void Update()
    {
        eggsInPatch = GetNumEggsInPatch;
    }
}
