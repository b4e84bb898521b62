/*
 * Every frame, sets this camera's aspect to the fixed ratio of the current ScreenManager display
 * style, whatever the actual window shape.
 */
using UnityEngine;

public class CameraSnapAspect : MonoBehaviour {
	private void SnapAspect() {
		// Stays 1, a square aspect, when the style has no case, such as None.
		float aspect = 1f;
		switch( ScreenManager.GetDisplayStyle ) {
			case ScreenManager.DisplayStyle.Landscape169:
				// Each portrait value is roughly the inverse of its landscape value; for example,
				// Landscape169 gives 1.77 and Portrait169 gives 9/16 = 0.5625.
				aspect = 1.77f;
				break;
			case ScreenManager.DisplayStyle.Landscape1610:
				aspect = 16f/10f;
				break;
			case ScreenManager.DisplayStyle.Landscape32:
				aspect = 3f/2f;
				break;
			case ScreenManager.DisplayStyle.Landscape43:
				aspect = 1.3333f;
				break;
			case ScreenManager.DisplayStyle.Landscape54:
				aspect = 5f/4f;
				break;
			case ScreenManager.DisplayStyle.Portrait1610:
				aspect = 10f/16f;
				break;
			case ScreenManager.DisplayStyle.Portrait169:
				aspect = 9f/16f;
				break;
			case ScreenManager.DisplayStyle.Portrait32:
				aspect = 0.66f;
				break;
			case ScreenManager.DisplayStyle.Portrait43:
				aspect = 3f/4f;
				break;
			case ScreenManager.DisplayStyle.Portrait54:
				aspect = 4f/5f;
				break;
		}
		
		camera.aspect = aspect;
	}
	
	void Start() {
		SnapAspect();
	}
	
	void Update() {
		SnapAspect();
	}
}
