/*
 * Keeps this UI object over the map's look-at point by projecting that world point to the screen
 * through the world camera, then back into the UI camera's world space.
 */
using UnityEngine;

public class CommandUIController : MonoBehaviour {
	public GameObject selObj;

	// Use this for initialization
	void Start () {
		// The selection is read once. With none, Update does nothing.
		selObj = LevelState.Instance.GetSelectedObject();
		
		Update();
	}
	
	// Update is called once per frame
	void Update () {
		if(!selObj)
			return;
		
		Vector3 center = MapNavigation.Instance.lookAtPoint.position;
		
		Vector3 screenPos = CameraWorld.ActiveWorldCamera.camera.WorldToScreenPoint(center);
		screenPos = CameraUI.Instance.camera.ScreenToWorldPoint(screenPos);
	    
		transform.position = screenPos;
	}
}
