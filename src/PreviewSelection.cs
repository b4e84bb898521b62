/*
 * Every frame, fades the FadeSwapMaterials component to the thumbnail named by the current level
 * database's "Thumbnail" string, found through MaterialManagement. It passes null when either the
 * level database or the material manager is missing.
 */
using UnityEngine;
/// <summary>
/// Shows the thumbnail of the currently selected level.
/// </summary>
public class PreviewSelection
	:  UnityEngine.MonoBehaviour
{
	void SelectMaterial()
    {
        Database tmp = LevelSelectUI.Instance.CurrentLevelDatabase;
        if (tmp == null || MaterialManagement.Instance == null)
        {
            GetComponent<FadeSwapMaterials>().SwapMaterial(null, true);
            return;
        }
        string docks = tmp.GetStringValue("Thumbnail", string.Empty);
        Material retValue = MaterialManagement.Instance.FindMaterial(docks);
        GetComponent<FadeSwapMaterials>().SwapMaterial(retValue, true);
    }

    void Start()
    {
        SelectMaterial();
    }

    void Update()
    {
        SelectMaterial();
    }
}
