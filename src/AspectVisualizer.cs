/*
 * Draws a red wireframe gizmo at the object's position that shows the area its orthographic camera
 * covers. The width comes from the live aspect of the CameraUI camera when showRealAspect is set,
 * or else from an aspect looked up for the current ScreenManager display style.
 */
using UnityEngine;

public class AspectVisualizer : MonoBehaviour {
	
	public bool showRealAspect = false;
	
	float GetAspectFromStyle(ScreenManager.DisplayStyle style)
	{
		switch( style )
		{
			case ScreenManager.DisplayStyle.Landscape1610:	return 1.6f;
			case ScreenManager.DisplayStyle.Landscape169:	return 1.7f;
			case ScreenManager.DisplayStyle.Landscape32:	return 1.5f;
			case ScreenManager.DisplayStyle.Landscape43:	return 1.3f;
		
			case ScreenManager.DisplayStyle.Portrait1610:	return 0.625f;
			case ScreenManager.DisplayStyle.Portrait169:	return 0.58823526f;
			case ScreenManager.DisplayStyle.Portrait32:		return 0.66666666666f;
			case ScreenManager.DisplayStyle.Portrait43:		return 0.76923076923f;
		}
	
		// Any other style gives a square box.
		return 1.0f;
	}
	
	
	void OnDrawGizmos()
	{
		if( camera == null )
		{
			Utils.LogError("Aspect Visualizer should be attached to a camera.");
			return;
		}
		
		
		Gizmos.color = Color.red;
		Vector3 size = new Vector3(1f,1f,1f);
		// The full visible height is twice the ortho size, so a size of 5 with Landscape1610 gives
		// a 16 x 10 box.
		size.y = camera.orthographicSize * 2.0f;
		if( showRealAspect && CameraUI.Instance && CameraUI.Instance.camera != null )
		{
			size.x = size.y * CameraUI.Instance.camera.aspect;
		}
		else
		{
			size.x = size.y * GetAspectFromStyle(ScreenManager.GetDisplayStyle);
		}
		Gizmos.DrawWireCube( transform.position, size);
	}
}
