/*
 * Loads a scene by name through a progress prefab that carries a LoadLevelAsync component.
 * LoadLevel records the name and disables the GUI. While time runs it calls LoadTheLevel after the
 * given delay; at time scale zero it calls it at once, since Invoke would not fire. LoadTheLevel
 * refreshes missions, unloads unused assets, closes dialogs, spawns the progress object with the
 * name, and sets time scale back to 1.
 */
using UnityEngine;

[AddComponentMenu("SelviRo/Misc/Level Loader")]
public class LevelLoader : MonoBehaviour 
{
	public GameObject LevelLoadProgressPrefab;
	private static LevelLoader s_load = null;
	
	private GameObject currentProgressObject;
	
	private string levelToLoad ;
	
	public static LevelLoader Instance
	{
		get
		{			
			if ( s_load != null )
			{
				return s_load;
			}
			
			s_load = (LevelLoader) FindObjectOfType( typeof(LevelLoader) );			
			
			// return if found
			if ( s_load != null )
			{
				return s_load;
			}
			
			// throw a warning that something bad is going
			// to happen here...
			Debug.LogError( "No MenuUI component found in scene, but a script is trying to access it." );
			return null;
		}		
	}	
	
    void LoadTheLevel()
    {
		SelviroObjectives.UpdateMissionList();
		
		// An existing progress object means a load is already under way, so a second one is
		// refused.
		if (currentProgressObject != null)
		{
			Debug.LogError("There is already a progress object in the scene, either a scene is being loaded or something unexpected is happening.");
			return;
		}
		
		Resources.UnloadUnusedAssets();
		Debug.Log ("return from unloading unused assets");
		
		DialogController.CloseAllDialogs();
		
		if ( CenterDialogController.Instance != null )
		{
			// Through the dialog controller the object arrives in a callback, so
			// currentProgressObject is set there rather than on return.
			CenterDialogController.Instance.Instantiate(LevelLoadProgressPrefab,
				(obj) => {
					currentProgressObject = obj;
					
					LoadLevelAsync load = currentProgressObject.GetComponent<LoadLevelAsync>();
					if (load == null)
					{
						Debug.LogError("There is no LoadLevelAsync script on the progress object.");
						return;
					}
					
					load.levelName = levelToLoad;
                 });
		}
		else
		{
			currentProgressObject = (GameObject) Instantiate(LevelLoadProgressPrefab);
			if ( currentProgressObject == null )
			{
				return;
			}
			LoadLevelAsync load = currentProgressObject.GetComponent<LoadLevelAsync>();
			if (load == null)
			{
				Debug.LogError("There is no LoadLevelAsync script on the progress object.");
				return;
			}
			
			load.levelName = levelToLoad;	
		}
		
		Time.timeScale = 1.0f;
    }

	public void LoadLevel(string levelName, float delay = 0.5f)
	{
		// Only one load is accepted: once levelToLoad holds a name, later calls return without
		// effect.
		if ( string.IsNullOrEmpty(levelToLoad) == false )
			return;
		
		
		if ( GuiManager.Instance != null )
		{
			GuiManager.Instance.GuiEnabled = false;
			
		}
		
		levelToLoad = levelName;
		if (Time.timeScale > 0)
		{
			Invoke("LoadTheLevel", delay);
		}
		else
		{
			LoadTheLevel();
			
		}
		
	}
}
