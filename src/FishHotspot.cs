/*
 * Marks a point in the scene as a hotspot for one kind of fish, with a radius, a center height, an
 * overlap flag and links to other hotspots. Schools call the static lookup to get every hotspot of
 * their kind, and the properties wrap the same public fields the Inspector edits.
 */
using UnityEngine;
using System.Collections.Generic;

class FishHotspot : MonoBehaviour {
    public enum FishType { None, Damsel, LongnoseHawk, Grouper, Shark };
    
    public FishType type = FishType.None;

    public float radius = 5;
    public float centerHeight = 5;

    public bool permitSchoolOverlap = true;

    public FishHotspot[] connections;

    List<FishSchool> schoolList;

    /// <summary>
    /// Makes two passes over every FishHotspot in the scene: the first counts matches so the result
    /// array is exactly that size, and the second fills it. When nothing matches, it returns an
    /// empty array.
    /// </summary>
    public static FishHotspot[] FindHotSpotsOfType(FishType type) {
        FishHotspot[] list = (FishHotspot[])GameObject.FindObjectsOfType(typeof(FishHotspot));

        if (list == null) {
            return null;
        }
        
        int count = 0;

        foreach (FishHotspot fishSpot in list) {
            if (fishSpot.type == type) {
                count++;
            }
        }

        FishHotspot[] specificList = new FishHotspot[count];

        count = 0;

        foreach (FishHotspot fishSpot in list) {
            if (fishSpot.type == type) {
                specificList[count++] = fishSpot;
            }
        }
        
        return specificList;
    }

    public FishType HotSpotType {
        get { return type; }
        set { type = value; }
    }

    public float Radius {
        get { return radius; }
        set { radius = value; }
    }

    public float CenterHeight {
        get { return centerHeight; }
        set { centerHeight = value; }
    }

    public FishHotspot[] Connections {
        get { return connections; }    
    }

    public bool HasConnections {
        // True for any non-null array, including an empty one.
        get { return connections == null ? false : true; }
    }
}
