using UnityEngine;

/// <summary>
/// In screensaver mode, forces fullscreen at the desktop resolution and quits on Escape, Space or a
/// left click. The component stays disabled when the mode is off.
/// </summary>
public class ScreenSaver : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		enabled = Config.GetBool("screensaver", false).Value;
		if(enabled)
		{
			Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetMouseButtonDown(0) ||Input.GetKeyDown(KeyCode.Space))
		{
			Application.Quit();
		}
	}
}
