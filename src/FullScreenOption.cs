using UnityEngine;

/// <summary>
/// Full screen option.
/// Adds the ability to change in and out of fullscreen mode without messing with the
/// game's display resolutions setting. Useful on a desktop that doesn't like 
/// fullscreen.
/// </summary>
[AddComponentMenu("Common/Full Screen Option")]
public class FullScreenOption : MonoBehaviour {
    void Update() {
	    if(Input.GetKeyDown(KeyCode.F5)) {
            // This could conceivably cause problems as restarting
            // the game sets the resolution.
            if(ScreenManager.IsFullScreen) {
#if UNITY_IPHONE
                // The resolution trick used below totally screws iPhone aspect ratio when returning from full screen on some devices 
                ScreenManager.SetResolution(Screen.width, Screen.height, false);
#else
                ScreenManager.SetResolution(1280, 720, false);
#endif
            }
            else {
                ScreenManager.SetResolution(Screen.currentResolution.width,
                    Screen.currentResolution.height, true);
            }
	    }
    }
}
