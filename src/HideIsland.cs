using UnityEngine;

/// <summary>
/// On low-end hardware, keeps only islands within one step of the current island; on others, shows
/// all islands.
/// </summary>
public class HideIsland 
	: MonoBehaviour
{
	#region public variables
	/// <summary>
    /// The island we are part of
    /// </summary>
    public GameObject islandCenter;
	/// <summary>
    /// The islands that are required for us to see
    /// </summary>
    public int requiredIsland = 1;
    /// <summary>
    /// The last state of our hideing trigger
    /// </summary>
    public bool lastShow = true;
	#endregion
		
	#region private variables	
    /// <summary>
    /// The original position, captured in Start and restored when the island is shown again.
    /// </summary>
    private Vector3 pos;
	#endregion

	void ShowOrHideIsland()
    {
        SelectLevel currentLevel = CinematicCamera.Instance.CurrentLevel;
        if (currentLevel == null)
        {
            return;
        }

        // mobiles and graphics cards below shader level 3.0 or with less than 512M of video memory count as low end
        bool mobileRules = Utils.IsMobileDevice || SystemInfo.graphicsShaderLevel < 30 || SystemInfo.graphicsMemorySize < 512;
		
        // if below a graphics level and this is not an island next to the one the player is on, hide it
        bool shouldRender = (Mathf.Abs(currentLevel.IslandNumber - requiredIsland) < 2) || !mobileRules;

        // lastShow starts true, so an island that is visible at startup does not move until it
        // needs to be hidden.
        if (shouldRender == lastShow)
        {
            return;
        }
        
        if (!shouldRender)
        {
            // Hidden by moving it far above the scene instead of disabling it, so its scripts and
            // Update keep running.
            gameObject.transform.position = Vector3.up * 10000f;
        }
        else
        {
            gameObject.transform.position = pos;
        }
        lastShow = shouldRender;
    }
    void Start()
    {
		pos = gameObject.transform.position;
		ShowOrHideIsland();
        SelectLevel[] lvlsUnderIland = gameObject.GetComponentsInChildren<SelectLevel>();
        // Islands with two or fewer levels are removed when the AcceptUpdates config is false.
        if (lvlsUnderIland != null && lvlsUnderIland.Length <= 2 && !Config.GetBool("AcceptUpdates", true).Value)
        {
            Destroy(gameObject);
        }
    }
    void Update()
    {
       ShowOrHideIsland();
    }
}
