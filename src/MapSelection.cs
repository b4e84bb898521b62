/*
 * Polls the level selection every frame and shows the map image for the current level's island.
 * The swap only happens when the island changes, and it fades through FadeSwapMaterials when that
 * component is present.
 */
using UnityEngine;

public class MapSelection : MonoBehaviour
{
    public Material[] mapImages;

    private int lastIsland = -1;

    private void UpdateMap()
    {
        SelectLevel curLevel = LevelSelectUI.Instance.CurrentLevel;
        if (curLevel == null)
        {
            return;
        }

        // IslandNumber starts at 1, so island 3 uses mapImages[2].
        int islandNumber = curLevel.IslandNumber - 1;
        if (islandNumber == lastIsland)
        { // no need to calc
            return;
        }
        // Stored before the range checks, so an island with no image is not checked again until
        // the island changes.
        lastIsland = islandNumber;

        if (mapImages == null)
        {
            return;
        }
        if (islandNumber >= mapImages.Length)
        {
            return;
        }

        if (GetComponent<FadeSwapMaterials>())
        {
            GetComponent<FadeSwapMaterials>().SwapMaterial(mapImages[islandNumber], false);
        }
        else
        {
            renderer.material = mapImages[islandNumber];
        }
    }

    void Start()
    {
        UpdateMap();
    }

    void Update()
    {
        UpdateMap();
    }
}
