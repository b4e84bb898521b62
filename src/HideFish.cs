/*
 * Shows the fish's skinned mesh only while the camera's current level is on requiredIsland. Each
 * change is delayed: a mismatch starts the hideIt interval, and once it reports done the renderer
 * is switched to the current wanted state and the interval stops.
 */
using UnityEngine;

public class HideFish
	: UnityEngine.MonoBehaviour
{
    public int requiredIsland = 1;

    Timers.Interval hideIt = new Timers.Interval(.6f);
	
    void ShowOrHideFish()
    {
        SelectLevel currentLevel = CinematicCamera.Instance.CurrentLevel;
        if (currentLevel == null)
        {
            return;
        }

        bool shouldRender = currentLevel.IslandNumber == requiredIsland;
        if (shouldRender != this.gameObject.GetComponent<SkinnedMeshRenderer>().enabled && !hideIt.IsTimerRunning)
        {
           hideIt.StartTimer();
        }
        if (hideIt.IsDone)
        {
            this.gameObject.GetComponent<SkinnedMeshRenderer>().enabled = shouldRender;
            hideIt.StopTimer();
        }
    }
    void Start()
    {
        ShowOrHideFish();
    }
    void Update()
    {
        ShowOrHideFish();
    }
}
