/*
 * Keeps a fish's name label above the fish each frame by mapping its world position into the GUI
 * camera's space.
 */
using UnityEngine;

public class FishNameTracker : MonoBehaviour {
	public FishBehavior fb;
	public CCText text;
	
	void Start() {
		Update ();
	}
	

	void Update () {
		// The label hides when there is no fish or name, or while any reef object is selected.
		if (fb == null || string.IsNullOrEmpty(fb.FishName) || (ReefBuilder.Instance != null && ReefBuilder.Instance.CurrentSelectedObject != null)) {
			renderer.enabled = false;
			return;
		}
		
		if (ReefBuilder.Instance != null) {
			renderer.enabled = ReefBuilder.Instance.ShowFishNames;
		}
		
		if (!renderer.enabled)
			return;

		if (text.Text != fb.FishName) {
			text.Text = fb.FishName;
		}
		
		// World to screen via the world camera, then screen to GUI world. The label is raised 3
		// units and placed at depth 50.
		Vector3 pos = CameraWorld.ActiveWorldCamera.camera.WorldToScreenPoint(fb.gameObject.transform.position);
		Vector3 worldPos = GuiManager.Instance.camera.ScreenToWorldPoint(pos);
		worldPos.y += 3;
		worldPos.z = 50;
		transform.position = worldPos;
		transform.rotation = Quaternion.identity;
		
		// A screen z of zero or less means the fish is behind the camera, so the label hides.
		renderer.enabled = pos.z > 0;
	}
}
