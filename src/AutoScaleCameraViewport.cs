/*
 * Sets this camera's viewport rectangle and field of view from values kept per display style.
 * GetViewport and GetFOV each pick a value for the current ScreenManager style. SetCamera applies
 * both and records that style in lastStyle. Update calls SetCamera again only when the style
 * differs from lastStyle.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("User Interfaces/Auto Scale Camera Viewport")]
public class AutoScaleCameraViewport : MonoBehaviour
{
	
	// Viewports to be applied to the camera in the game
	// aspect ratios
	public Rect landscapeHD = new Rect( 0, 0, 1, 1 );
	public Rect landscapeSD = new Rect( 0, 0, 1, 1 );
	public Rect portraitHD = new Rect( 0, 0, 1, 1 );
	public Rect portraitSD = new Rect( 0, 0, 1, 1 );
	public Rect landscape54 = new Rect( 0, 0, 1, 1 );
	public Rect portrait54 = new Rect( 0, 0, 1, 1 );
	public Rect landscape169 = new Rect( 0, 0, 1, 1 );
	public Rect portrait169 = new Rect( 0, 0, 1, 1 );
	public Rect landscape1610 = new Rect( 0, 0, 1, 1 );
	public Rect portrait1610 = new Rect( 0, 0, 1, 1 );
	
	public float landscapeHDFOV = 60f;
	public float landscapeSDFOV = 60f;
	public float portraitHDFOV = 60f;
	public float portraitSDFOV = 60f;
	public float landscape54FOV = 60f;
	public float portrait54FOV = 60f;
	public float landscape169FOV = 60f;
	public float portrait169FOV = 60f;
	public float landscape1610FOV = 60f;
	public float portrait1610FOV = 60f;
	
	/// <summary>
	/// The style last applied by SetCamera; Update compares the current style against it.
	/// </summary>
	public ScreenManager.DisplayStyle lastStyle = ScreenManager.DisplayStyle.None;
	
	/// <summary>
	/// Rects are in normalized viewport units, so the default (0,0,1,1) fills the whole screen and
	/// (0,0,0.5,1) would cover the left half.
	/// </summary>
	public Rect GetViewport()
	{
		// Landscape43 and Portrait43 read the HD fields, and Landscape32 and Portrait32 read the
		// SD fields; GetFOV uses the same mapping.
		switch( ScreenManager.GetDisplayStyle )
		{
		case ScreenManager.DisplayStyle.Landscape43:
			return landscapeHD;
		case ScreenManager.DisplayStyle.Portrait43:
			return portraitHD;
		case ScreenManager.DisplayStyle.Landscape32:
			return landscapeSD;
		case ScreenManager.DisplayStyle.Portrait32:
			return portraitSD;
		case ScreenManager.DisplayStyle.Landscape54:
			return landscape54;
		case ScreenManager.DisplayStyle.Portrait54:
			return portrait54;
		case ScreenManager.DisplayStyle.Landscape169:
			return landscape169;
		case ScreenManager.DisplayStyle.Portrait169:
			return portrait169;
		case ScreenManager.DisplayStyle.Landscape1610:
			return landscape1610;
		case ScreenManager.DisplayStyle.Portrait1610:
			return portrait1610;
		// Reached for any style without its own case, such as None. It then chooses among the four
		// HD and SD fields using the HD and landscape flags on Utils.
		default:
			if( Utils.IsHDDisplay )
			{
				if( Utils.IsLandscape )
					return landscapeHD;
				return portraitHD;
			}
			else
			{
				if( Utils.IsLandscape )
					return landscapeSD;
				return portraitSD;
			}
		}
	}
	
	/// <summary>
	/// Returns degrees for Camera.fov. The fallback for unmatched styles mirrors GetViewport.
	/// </summary>
	public float GetFOV()
	{
		switch( ScreenManager.GetDisplayStyle )
		{
		case ScreenManager.DisplayStyle.Landscape43:
			return landscapeHDFOV;
		case ScreenManager.DisplayStyle.Portrait43:
			return portraitHDFOV;
		case ScreenManager.DisplayStyle.Landscape32:
			return landscapeSDFOV;
		case ScreenManager.DisplayStyle.Portrait32:
			return portraitSDFOV;
		case ScreenManager.DisplayStyle.Landscape54:
			return landscape54FOV;
		case ScreenManager.DisplayStyle.Portrait54:
			return portrait54FOV;
		case ScreenManager.DisplayStyle.Landscape169:
			return landscape169FOV;
		case ScreenManager.DisplayStyle.Portrait169:
			return portrait169FOV;
		case ScreenManager.DisplayStyle.Landscape1610:
			return landscape1610FOV;
		case ScreenManager.DisplayStyle.Portrait1610:
			return portrait1610FOV;
		default:
			if( Utils.IsHDDisplay )
			{
				if( Utils.IsLandscape )
					return landscapeHDFOV;
				return portraitHDFOV;
			}
			else
			{
				if( Utils.IsLandscape )
					return landscapeSDFOV;
				return portraitSDFOV;
			}
		}
	}

    /// <summary>
    /// Applies the chosen rect and field of view to the Camera component attached to this object.
    /// </summary>
    public void SetCamera()
    {
		camera.rect = GetViewport();
		camera.fov = GetFOV();
		lastStyle = ScreenManager.GetDisplayStyle;
    }
	
    void Start()
    {
	    SetCamera();
    }
	
	private void Update()
	{
		// This per-frame check is a single comparison; the camera is rewritten only when the style
		// changes.
		if( lastStyle == ScreenManager.GetDisplayStyle )
			return;
		
		SetCamera();
	}
}
