/*
 * Manages schools of fish that move between hotspots of a single fish kind. On Start, a school
 * looks up its hotspots, picks one at random and creates a single fish near it. When a school is
 * full, the fish goes to the closest school with room, or to a new school made at this position.
 * Update waits out a random stay time, then sends every fish in the list to one newly chosen
 * hotspot and draws the next stay time.
 */
using UnityEngine;
using System.Collections.Generic;

class FishSchool : MonoBehaviour {
    public int minFishInSchool = 5;
    public int maxFishInSchool = 15;
    public GameObject fishPrefab;
    public FishHotspot.FishType hotSpotType;
    public List<FishBehavior> fishList;
    public FishHotspot[] hotSpotList;
    public int activeHotSpot = 0;
    
    public float minSchoolStayTime = 30; // Time in seconds
    public float maxSchoolStayTime = 300; // Time in seconds

    /// <summary>
    /// Time.timeSinceLevelLoad value at which Update next moves the school; Start and each move set
    /// it to the current time plus a random stay.
    /// </summary>
    public float nextSchoolMoveTime = 0; // Time in seconds 

    /// <summary>
    /// Compares squared distances, which ranks schools the same as true distances without a square
    /// root. Schools of another kind are skipped, and when LookForRoom is true, full schools are
    /// skipped as well. The strict less-than keeps the first school found on a tie, and the method
    /// returns null when no school qualifies.
    /// </summary>
    public static FishSchool FindClosestSchool(FishHotspot.FishType type, Vector3 position, bool LookForRoom) {
        FishSchool[] schoolList = (FishSchool[])GameObject.FindObjectsOfType(typeof(FishSchool));

        if (schoolList == null) {
            return null;
        }
        
        FishSchool closestSchool = null;
        float shortestDistanceSqr = float.MaxValue;

        foreach (FishSchool fishSchool in schoolList) {
            if (fishSchool.hotSpotType != type) {
                continue;
            }
            
            if (LookForRoom == true && fishSchool.DoesFishHaveRoom == false) {
                continue;
            }

            Vector3 dist = position - fishSchool.gameObject.transform.position;
            
            float distSqr = dist.sqrMagnitude;
            
            if (distSqr < shortestDistanceSqr) {
                shortestDistanceSqr = distSqr;
                closestSchool = fishSchool;
            }
        }

        return closestSchool;
    }

    /// <summary>
    /// The fish is instantiated before the method decides which school it joins. An instance with
    /// no FishBehavior is destroyed, and null is returned.
    /// </summary>
    public FishBehavior CreateFish(GameObject prefab = null) {
        GameObject fish = Utils.InstantiateAsChild(prefab, Vector3.zero, gameObject, false);

        if (fish == null) {
            return null;
        }
        
        FishBehavior fishBehavior = fish.GetComponent<FishBehavior>();
        
        if (fishBehavior == null) {
            DestroyObject(fish);
            return null;
        }

        FishSchool fishSchool = this;

        // When this school is full, the fish joins a nearby school with room or a new empty school
        // at this position.
        if (DoesFishHaveRoom == false) {
            fishSchool = FishSchool.FindClosestSchool(hotSpotType, this.gameObject.transform.position, true);
            
            if (fishSchool == null) {
                GameObject newObject = new GameObject();
                
                if (newObject != null) {
                    fishSchool = newObject.AddComponent<FishSchool>();
                    
                    fishSchool.hotSpotType = hotSpotType;
                    fishSchool.fishPrefab = fishPrefab;
                    
                    newObject.transform.position = this.transform.position;
                }
            }
        }

        if (fishSchool != null) {
            // The result of AddFish is not checked here, so a fish that is refused is still
            // returned.
            fishSchool.AddFish(fishBehavior);
        }

        return fishBehavior;
    }

    /// <summary>
    /// Checks for at least one free place: with maxFishInSchool 15, a count of 14 gives true and a
    /// count of 15 gives false.
    /// </summary>
    public bool DoesFishHaveRoom {
        get {
            return maxFishInSchool - fishList.Count > 0 ? true : false;
        }
    }

    /// <summary>
    /// Returns false and leaves the list unchanged when the school is already at maxFishInSchool.
    /// </summary>
    public bool AddFish(FishBehavior fish) {
        if (fishList.Count >= maxFishInSchool) {
            return false;
        }

        fishList.Add(fish);

        return true;
    }

    void Start () {
        fishList = new List<FishBehavior>();
        
        hotSpotList = FishHotspot.FindHotSpotsOfType(hotSpotType);
        
        // Stays at the world origin when no hotspot of this kind exists.
        Vector3 position = Vector3.zero;

        if (hotSpotList != null && hotSpotList.Length > 0) {
            // The integer overload excludes the upper bound, so the index runs from 0 to Length -
            // 1.
            int index = UnityEngine.Random.Range(0, hotSpotList.Length);
            
            position = hotSpotList[index].gameObject.transform.position;
        }
        
        // With the default 30 and 300, the first move comes between 30 and 300 seconds after the
        // level load time at Start.
        nextSchoolMoveTime = Time.timeSinceLevelLoad + Random.Range(minSchoolStayTime, maxSchoolStayTime);
        
        // Only one fish is created here, offset up to 5 units sideways and from 1 below to 5 above
        // the hotspot. CreateFish returns null when the prefab is missing or has no FishBehavior.
        FishBehavior fish = CreateFish(fishPrefab);
        if (fish != null) {
            fish.gameObject.transform.position = position + new Vector3(Random.Range(-5f, 5f), Random.Range(-1f, 5f), Random.Range(-5f, 5f));
        }
    }

    void Update () {
        if (Time.timeSinceLevelLoad < nextSchoolMoveTime) {
            return;
        }

        // Hotspots are looked up again on every move, so any added or removed since Start are
        // taken into account.
        hotSpotList = FishHotspot.FindHotSpotsOfType(hotSpotType);

        if (hotSpotList != null && hotSpotList.Length > 0) {
            int index = UnityEngine.Random.Range(0, hotSpotList.Length);

            if (fishList != null) {
                foreach (FishBehavior fish in fishList) {
                    // All fish share one hotspot index, but each one gets its own offset: up to 1
                    // unit sideways and from 1 below to 5 above.
                    Vector3 position = hotSpotList[index].gameObject.transform.position + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 5f), Random.Range(-1f, 1f));

                    fish.FlockTo(position, FishBehavior.Emotion.Normal);
                }
            }
        }
        
        // Runs even when no hotspot was found, so the next attempt still waits a full random stay.
        nextSchoolMoveTime = Time.timeSinceLevelLoad + Random.Range(minSchoolStayTime, maxSchoolStayTime);
    }
}
