using UnityEngine;

/// <summary>
/// Renders its camera only while dirty, so a static viewport is drawn into its texture on demand
/// instead of every frame.
/// </summary>
public class RenderTargetCamera : MonoBehaviour 
{
	public bool streamRender = false;
	
	/// <summary>
	/// Can be used to query whether we are being streamed per frame rather than on demand
	/// </summary>
	public bool IsStreamRender
	{
		get { return streamRender; }
		set { streamRender = value; }
	}
	
	// Dirty flags, used to determine settings when we need to refresh
	public bool isDirty = true;
	private bool dirtyRequest = false;
	public float aspectRatio = 1.0f;
	
	/// <summary>
	/// Can be set to true to force a redraw of our viewport
	/// </summary>
	public bool IsDirty
	{
		get 
		{
			// Streaming keeps this true every frame, so the camera never switches itself off.
			return ( this.isDirty || this.dirtyRequest || streamRender );
		}
		set
		{
			this.isDirty = value;
			if ( value == true )
			{
				// Re-enabling the component ensures OnPreCull runs again to act on the new flag.
				this.enabled = true;
			}
			
			if ( this.camera != null )
			{
				this.camera.enabled = true;
			}
			
			this.frameCount = 0;
		}
	}
	
	// Track frame state, to determine when to reset rendertarget state
	private int screenWidth = 0, screenHeight = 0;
	private int frameCount = 0;
	
	void OnPreCull( )
	{
		// Check frame state, if screen surface has changed, we need to redraw our viewport
		if ( ( Screen.width != screenWidth ) ||
			( Screen.height != screenHeight ) )
		{
			screenWidth = Screen.width;
			screenHeight = Screen.height;
			this.isDirty = true;
		}
		
		if ( this.camera != null ) 
		{
			// The camera stays enabled only while a redraw is pending; this is what stops idle
			// rendering.
			this.camera.enabled = this.IsDirty;
			this.camera.aspect = aspectRatio;
		}
		
		// Track the last state we've rendered in, to determine dirty flags
		dirtyRequest = isDirty;
	}

	/// <summary>
	/// Resets the dirty request based upon update status
	/// </summary>
	void OnPostRender() 
	{
		// Only clears after a frame where the request matched, so a redraw requested mid-frame
		// survives to the next frame.
		if ( dirtyRequest == isDirty )
		{
			// Skipping the clear keeps the view dirty until the texture exists, so the first real
			// render is not lost.
			if ( ! camera.targetTexture.IsCreated() )
			{
				Utils.Log ("Target texture not created yet");
				return;
			}
			
			// Second frame we want to set dirty to false, since we dont toggle enabled ourselves (this is done by setting isDirty)
			Utils.Log ("Rendered to render target");
			isDirty = false;
			dirtyRequest = false;
		}
	}

	void Awake () 
	{
		// A CameraAspect component, when present, is left to set the aspect.
		if (camera != null && this.GetComponent<CameraAspect>() == null)
		{
			this.camera.aspect = this.aspectRatio;
		}
		
		this.screenWidth = Screen.width;
		this.screenHeight = Screen.height;
		
		IsDirty = true;
	}
}
