using UnityEngine;

public class TouchRestrict : MonoBehaviour {
	public bool destroy = true;
	
	/// <summary>
	/// On mobile, the control is hidden only when joystick input and gestures are on and it is not
	/// inside a dialog. On non-mobile it is always hidden.
	/// </summary>
	void AfterStartCheck() {
		if (Utils.IsMobileDevice) {
			// This also relies on the fact that the game uses Joystick or click2 for the camera, instead of click1  
			if (GuiManager.Instance.InputStyle == GuiManager.GUIInputStyle.Controller && GameDatabase.Instance.GetUserOption("gestures") && DialogController.GetParentDialog(this.gameObject) == null) {
				gameObject.SetActive(false);
			} else {
				gameObject.SetActive(true);
			}
		} else {
			gameObject.SetActive(false);
		}
		
		// The check re-arms itself every 5 seconds so it follows changes to the options.
		Invoke("AfterStartCheck", 5.0f);
	}
	
	void Start() {
		AfterStartCheck();
		// Must be absolutely after dialog is instantiated.
		Invoke("AfterStartCheck", 0.01f);
	}
}
