/*
 * Sorts the current screen into one of ten display styles and keeps persistent resolution,
 * full-screen and safe-zone settings. A lazily created singleton backs the static members.
 * GetDisplayStyle returns simulateStyle when it is set; otherwise it runs ComputeAspectRatio while
 * currentDisplay is None and then returns the cached value. SetResolution applies and stores a
 * resolution, and RestoreResolution reapplies the stored one.
 */
using UnityEngine;

public class ScreenManager
{
	public enum DisplayStyle
	{
		Landscape54,
		Landscape43,
		Landscape32,
		Landscape1610,
		Landscape169,
		Portrait54,
		Portrait43,
		Portrait32,
		Portrait1610,
		Portrait169,
		None
	}

	private static ScreenManager s_mgr;
	
	public static ScreenManager Instance {
		get
		{
			if( s_mgr == null )
			{
				s_mgr = new ScreenManager();
			}
			return s_mgr;
		}
	}
	
	public int width;
	public int height;
	
	/// <summary>
	/// This list runs parallel to aspectEnabled and to the case numbers in ComputeAspectRatio, so
	/// order matters: index 0 is the 5:4 bucket and index 4 is the 16:9 bucket.
	/// </summary>
	public float []aspectList = {  5f/4f, 1.3f, 1.5f, 16f/10f, 1.7f };
	public bool []aspectEnabled = { true, true, true, true, true };
	/// <summary>
	/// Any value other than None overrides the measured style in GetDisplayStyle.
	/// </summary>
	public ScreenManager.DisplayStyle simulateStyle = DisplayStyle.None;
	public ScreenManager.DisplayStyle currentDisplay = DisplayStyle.None;
	public float aspect = 1f;
	public float trueAspect = 1f;
	
	private PersistentInt screenWidth;
	private PersistentInt screenHeight;
	private PersistentBool screenFullScreen;
	private PersistentFloat safeZone;
	private int webScreenWidth;
	private int webScreenHeight;
	private bool webFullScreen;
	
	public ScreenManager()
	{
		screenWidth = new PersistentInt( "width", Screen.currentResolution.width );
		screenHeight = new PersistentInt( "height", Screen.currentResolution.height );
		safeZone = new PersistentFloat( "safezone", 0f );
		screenFullScreen = new PersistentBool( "fullscreen", true );
		
		// for web
		webScreenWidth = Screen.currentResolution.width;
		webScreenHeight = Screen.currentResolution.height;
	}
	
	public static float AspectRatio {
		get { return Instance.aspect; }
	}
	
	public static bool IsHDDisplay {
		// Either side counts, so 1024x768 and 768x1024 are both HD.
		get { return Screen.width >= 1024 || Screen.height >= 1024; }
	}
	
	public static ScreenManager.DisplayStyle GetDisplayStyle {
		get {
			if( Instance == null )
				return ScreenManager.DisplayStyle.Landscape43;
			if( Instance.simulateStyle != ScreenManager.DisplayStyle.None )
				return Instance.simulateStyle;
			if( Instance.currentDisplay == ScreenManager.DisplayStyle.None )
				Instance.ComputeAspectRatio();
			return Instance.currentDisplay;
		}
	}
	
	public bool IsLandscape {
		get { return trueAspect >= 1f; }
	}

	public float SafeZone {
		get
		{
			if( !safeZone.HasValue )
				return 0f;
			return safeZone.Value;
		}
		set
		{
			// Cameras are resized only when a value is already stored and the new one differs. The
			// margin is clamped to 0..0.25 and split evenly, so 0.1 gives a rect of
			// (0.05,0.05,0.9,0.9).
			if( safeZone.HasValue && !Mathf.Approximately( safeZone.Value, value ) )
			{
				Camera[] cameras = GameObject.FindObjectsOfType(typeof(Camera)) as Camera[];
				value = Mathf.Clamp( value, 0f, 0.25f );
				if( cameras != null )
					foreach( Camera c in cameras )
						c.rect = new Rect( value/2f, value/2f, 1 - value, 1 - value );
			}
			safeZone.Value = value;
		}
	}
	
	public void ComputeAspectRatio() {
		int closest = 0;
		float closestDelta = float.MaxValue;
		
		// get the protrait/landscape
		trueAspect = (float)Screen.width / (float)Screen.height;
		
		// get the standard aspect
		aspect = Mathf.Max( trueAspect, (float)Screen.height / (float)Screen.width );
		
		for( int i = 0; i < aspectEnabled.Length; i++ ) {
			if( !aspectEnabled[i] )
				continue;
			
			float next = Mathf.Abs(aspect - aspectList[i]);
			// A strict comparison keeps the earlier index on a tie; if no ratio is enabled, index
			// 0 (5:4) stays selected. Example: 1920x1080 gives 1.778, the nearest entry is 1.7 at
			// index 4, so the style is Landscape169 and aspect becomes 1.7.
			if( closestDelta > next ) {
				closest = i;
				closestDelta = next;
			}
		}
		
		switch(closest) {
		case 0: currentDisplay = IsLandscape ? ScreenManager.DisplayStyle.Landscape54 : ScreenManager.DisplayStyle.Portrait54;
			break;
		case 1: currentDisplay = IsLandscape ? ScreenManager.DisplayStyle.Landscape43 : ScreenManager.DisplayStyle.Portrait43;
			break;
		case 2: currentDisplay = IsLandscape ? ScreenManager.DisplayStyle.Landscape32 : ScreenManager.DisplayStyle.Portrait32;
			break;
		case 3: currentDisplay = IsLandscape ? ScreenManager.DisplayStyle.Landscape1610 : ScreenManager.DisplayStyle.Portrait1610;
			break;
		case 4: currentDisplay = IsLandscape ? ScreenManager.DisplayStyle.Landscape169 : ScreenManager.DisplayStyle.Portrait169;
			break;
		}
		
		aspect = aspectList[closest];
		// These are recorded so that DidScreenChange can detect a later resize.
		width = Screen.width;
		height = Screen.height;
	}
	
	public bool DidScreenChange {
		get { return Screen.width != width || Screen.height != height; }
	}

	public static bool IsWindowed { get { return !Instance.screenFullScreen.Value; } }
	public static bool IsFullScreen { get { return Instance.screenFullScreen.Value; } }

	public static void SetResolution( int w, int h, bool fullscreen )
	{
		// HACK to fix screen.fullscreen yielding incorrect results
		if( w != Screen.currentResolution.width ||
			h != Screen.currentResolution.height ||
			!Instance.screenFullScreen.HasValue ||
			Instance.screenFullScreen.Value != fullscreen )
			Screen.SetResolution( w, h, fullscreen );
		
		// The stored values are updated even when the Screen.SetResolution call above was skipped.
		Instance.screenWidth.Value = w;
		Instance.screenHeight.Value = h;
		Instance.screenFullScreen.Value = fullscreen;
	}

	public static void RestoreResolution()
	{
		SetResolution( Instance.screenWidth.Value, Instance.screenHeight.Value, Instance.screenFullScreen.Value );
	}

	public static bool IsValidResolution( Resolution res )
	{
		// Square resolutions count as valid; only taller-than-wide ones are rejected.
		if( res.height > res.width )
			return false;
		return true;
	}
	
	public static Resolution FindNearestValidResolution( Resolution res )
	{
		Resolution[] options = Screen.GetResolution;
		int closestIndex = 0;
		int i = 0;
		// The last valid option that fits within res on both sides wins, so the result depends on
		// the order of the list; when nothing fits, index 0 is returned.
		for( i = 0; i < options.Length; i++ )
		{
			if( !IsValidResolution( options[i] ) )
				continue;
			
			if( options[i].width <= res.width && options[i].height <= res.height )
				closestIndex = i;
		}
		
		return options[closestIndex];
	}
}
