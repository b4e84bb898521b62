/*
 * Scrolls content by a normalized position T, driven by the mouse wheel, drags with optional
 * momentum and controller input, and saves T to the player profile when profileValue is set. In
 * virtual window mode, Awake builds a holder object and an orthographic camera that renders into a
 * texture shown on this object's material; a ScrollActor on that camera follows T. Recast maps
 * each hit into that camera's screen space and raycasts again, forwarding input to the GuiObject
 * found there until a drag past scrollThreshold sets eatInput. Changes mark the RenderTargetCamera
 * dirty so it renders again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("User Interfaces/Scroll Area")]
public class ScrollArea : GuiObject 
{
	public bool horizontal = false;
	/// <summary>
	/// Normalized position from 0 to 1; assigning through T clamps it, saves it and requests a
	/// redraw.
	/// </summary>
	public float t = 0.0f;
	public float snapdistance = 0.0f;
	public RaycastHit lastHit;
	bool lastPressed = false;
	/// <summary>
	/// scrollRate scales wheel, drag, controller and momentum input into T; scrollThreshold is the
	/// T change since press that turns a press into a scroll; scrollVelocityDamper is the share of
	/// momentum removed each frame.
	/// </summary>
	public float scrollRate = 0.1f, scrollThreshold = 0.01f, scrollVelocityDamper = 0.04f;
	private bool scrollEnabled = true;
	private bool scrollableContent = true;
	public bool virtualWindow = false;
	public Camera virtualWindowCamera;
	public GameObject virtualWinCamPrefab;
	/// <summary>
	/// While true, inner objects get no move, enter, leave, press or release events; a drag past
	/// scrollThreshold sets it and release clears it.
	/// </summary>
	public bool eatInput = false;
	
	// for recasting virtual window
	private GuiObject overObject = null;
	private float startT = 0.0f;
	
	private bool lastLandscape = false;
	private GameObject virtualWindowHolder = null;
	private RenderTargetCamera rtCamera = null;
	/// <summary>
	/// True only while the press began on the current inner object, so only that object can get a
	/// release-over.
	/// </summary>
	private bool sameObject = false;
	
	public RenderTargetManager.RenderTargetType renderTargetType = RenderTargetManager.RenderTargetType.Fullscreen;
	
	public override void Recast ( ref RaycastHit hit )
	{
		// Determine input within the frame of the virtual window
		
		MeshCollider collider = GetComponent<MeshCollider>();
		Utils.Assert(collider != null, "Scroll Area recasting assumes that there is a mesh collider attached, but there is no mesh collider on " + this.name + ".");
		
		// T Calculation
		float oldT = t;
		// A negative wheel axis raises t, e.g. axis -0.1 at rate 0.1 adds 0.01.
		t -= Input.GetAxis("Mouse ScrollWheel") * scrollRate;
		t = Mathf.Clamp01( t );
		
		// No need to do any further calculations if we are not using a virtual window
		if ( ! virtualWindow )
		{
			return;
		}
		
		// Redraw if the scroll position changed
		if ( !Mathf.Approximately(oldT, t) )
		{
			// The wheel writes t directly, bypassing the T setter, so the redraw is requested
			// here.
			ForceRefresh ();
		}
		
		// Do not process if we cannot interact with the window right now
		if ( eatInput ) 
		{
			return;
		}
		
		// Assume base rendertarget resolution as screensize
		int targetWidth = Screen.width;
		int targetHeight = Screen.height;
		
		// Determine the size of our rendertarget from the camera we drew it to if needed
		if ( virtualWindowCamera.targetTexture ) 
		{
			targetWidth = virtualWindowCamera.targetTexture.width;
			targetHeight = virtualWindowCamera.targetTexture.height;
		}
		
		// Calculate from the UV coordinate of the hit coordinate, what screen position of our virtual window was hit
		float posX = (hit.textureCoord.x * renderer.sharedMaterial.mainTextureScale.x + 
						renderer.sharedMaterial.mainTextureOffset.x )  * targetWidth;
		// The hit UV goes through the material's tiling and offset into target pixels, e.g. UV 0.5
		// with scale 1, offset 0 and a 512 wide target gives 256.
		float posY = (hit.textureCoord.y * renderer.sharedMaterial.mainTextureScale.y + 
						renderer.sharedMaterial.mainTextureOffset.y ) * targetHeight;
		
		// We want to send a ray from this position
		Vector3 screenPos = new Vector3(posX, posY, virtualWindowCamera.transform.position.z);
		Ray ray = virtualWindowCamera.ScreenPointToRay(screenPos);
		
		// Perform raycast on the virtual window
		RaycastHit[] hits = Physics.RaycastAll(ray);
		// The first hit in the returned array whose layer passes the mask and that has a GuiObject
		// wins; if none does, overobject ends up null.
		GuiObject overobject = null;
		foreach ( RaycastHit h in hits )
		{
			// A hit counts only when its layer bit is in the window camera's culling mask.
			LayerMask windowmask = 1 << h.collider.gameObject.layer;
			
			// Don't process objects we cant hit
			if ( (windowmask & virtualWindowCamera.cullingMask) != windowmask )
			{
				continue;
			}
			
			// This object must be a GUI Object
			overobject = h.collider.gameObject.GetComponent( typeof(GuiObject) ) as GuiObject;
			if ( overobject == null )
			{
				continue;
			}
			break;
		}
		
		// Our object is different
		if ( overobject != overObject )
		{
			// leave if we need to
			if ( overObject != null && !eatInput)
			{
				overObject.OnInputLeave();
			}
			
			// enter if we need to
			if ( overobject != null && !eatInput)
			{
				overobject.OnInputEnter(ref hit);
			}
			
			// A change of inner object ends the press pairing, so a later release is not reported
			// as over the pressed object.
			sameObject = false;
			
			// set to override
			overObject = overobject;
		}
		
		base.Recast (ref hit);
	}
	
	public float T
	{
		get { return t; }
		set 
		{
			// Just ignore overflowing float precision
			if ( float.IsNaN ( value ))
			{
				value = 0.0f;
			}
			
			t = Mathf.Clamp01(value);
			IsVirtualWindowDirty = true;
			
			// handle profile value
			if ( ! string.IsNullOrEmpty(profileValue) && PlayerProfile.Instance != null ) 
			{
				PlayerProfile.Instance.SetProfilefloat(profileValue,t);
			}
		}
	}
	
	public bool IsScrollEnabled
	{
		get { return scrollEnabled; }
		set { scrollEnabled = value; }
	}
	
	public bool IsScrollable
	{
		get { return scrollableContent && IsScrollEnabled; }
	}
	
	public ScrollActor cameraActor;
	public ScrollActor CameraActor
	{
		get { return cameraActor; }
	}
	
	public bool IsVirtualWindowDirty
	{
		get
		{
			// Without a RenderTargetCamera, as when virtualWindow is off, the window never reads
			// as dirty and setting it does nothing.
			if ( rtCamera )
			{
				return rtCamera.IsDirty;
			}
			return false;
		}
		set
		{
			if ( rtCamera )
			{
				rtCamera.IsDirty = value;
			}
		}
	}
	
	public void ForceRefresh( )
	{
		Utils.Log ("Scroll Area Refresh");
		IsVirtualWindowDirty = true;
	}
	
	void OnEnable()
	{
		// THIS IS A BIG HACK TO GET THE VIRTUAL WINDOW REFRESHING AFTER FULLSCREEN AD DIALOGS EXIT
		this.Invoke("ForceRefresh",0.1f);
		
		if ( rtCamera )
		{
			rtCamera.gameObject.SetActive(true);
			rtCamera.IsDirty = true;
		}
	}
	
	void OnDisable()
	{
		if ( rtCamera )
		{
			rtCamera.gameObject.SetActive(false);
		}
	}
	

	public bool calculateRateAtStart = false;
	
	public bool useMomentum = false;
	
	private bool momentumStarted = false;
	private Queue<Vector3> momentumBuffer;
	private Vector3 currentMomentum = Vector3.zero;
	
	public int momentumFramesToPoll = 5;
	
	public void CalculateScrollRate()
	{
		// Determine the scroll rate by the camera projection
		if ( CameraActor != null )
		{
			if ( ! horizontal )
			{
				// Example: orthographicSize 5 gives view height 10; actor travel 20 gives
				// percentage 2 and normalCap 0.5; with bounds height 1, scrollRate = 0.5 / 1 * 3 =
				// 1.5, clamped to 1.
				float cameraHeight = CameraActor.camera.orthographicSize * 2.0f;
				float thisHeight = this.renderer.bounds.size.y;
				float percentage = Mathf.Abs(CameraActor.startPos.y-CameraActor.endPos.y) / cameraHeight;
				float normalCap = 1.0f/percentage;
				if ( thisHeight > 0.0f )
				{
					scrollRate = (normalCap / thisHeight) * 3.0f;
				}
				
				// The vertical rate stays between 0.01 and 1; when the bounds height is zero the
				// previous rate is kept and only clamped.
				scrollRate = Mathf.Clamp(scrollRate, 0.01f, 1.0f);
			}
			else
			{
				// Horizontal mode uses the view width (height times aspect) and the bounds width,
				// and its rate is negated and not clamped.
				float cameraHeight = CameraActor.camera.orthographicSize * 2.0f * CameraActor.camera.aspect;
				float thisHeight = this.renderer.bounds.size.x;
				float percentage = Mathf.Abs(CameraActor.startPos.x-CameraActor.endPos.x) / cameraHeight;
				float normalCap = 1.0f/percentage;
				
				scrollRate = -(normalCap / thisHeight) * 3.0f;
			}
		}
	}
	
	public AutoAlign align;
	
	public float movementTrack;
	/// <summary>
	/// Reads the aligner's LayoutBounds, so it must run after layout; it rewrites both actor ends,
	/// resets T to 0 when the content is scrollable, and moves the camera back to the start.
	/// </summary>
	public void CalculateScrollRange( AutoAlign align )
	{
		// Max at top based upon top item position
		Vector3 minpos = CameraActor.startPos;
		Vector3 maxpos = CameraActor.endPos;
		
		// Should ALWAYS be align coordinates x
		float xComponent = align.transform.position.x;
		
		minpos.x = xComponent;
		maxpos.x = xComponent;
		minpos.z = -50;
		maxpos.z = -50;
		
		// The start places the view's top edge at the layout's top, e.g. center 0, extents 20 and
		// orthographicSize 5 give 15, and the end gives -15.
		minpos.y = align.LayoutBounds.center.y +
					(align.LayoutBounds.extents.y - CameraActor.camera.orthographicSize);
					
		maxpos.y = align.LayoutBounds.center.y -
					(align.LayoutBounds.extents.y - CameraActor.camera.orthographicSize);
		
		
		// Set scroll pos	
		CameraActor.startPos = minpos;
		
		// Content not taller than the view height is treated as fitting; both ends are then equal
		// and scroll widgets are hidden.
		if ( align.LayoutBounds.size.y > CameraActor.camera.orthographicSize * 2.0f )
		{
			// Assigning T also writes the profile, so a saved position is replaced by the top.
			T = 0.0f;
			CameraActor.endPos = maxpos;
			scrollableContent = true;
		}
		else
		{
			// Equal ends stop ScrollActor from moving the camera, since it only updates while the
			// ends differ.
			CameraActor.endPos = minpos;
			scrollableContent = false;
		}
		
		// Toggle all support objects based upon scrollable
		if ( scrollSupportObjects != null )
		{
			for ( int i = 0; i < scrollSupportObjects.Length; ++i )
			{
				scrollSupportObjects[i].SetActive(scrollableContent);
			}
		}
		
		
		// Set camera pos back to original
		CameraActor.transform.position = minpos;
		
		CalculateScrollRate();
		
		ForceRefresh();
	}
	
	
	public GameObject[] scrollSupportObjects = null;
	
	public override void OnInputMove(ref RaycastHit hit, bool pressed)
	{
		if ( overObject != null && !eatInput )
		{
			overObject.OnInputMove(ref hit, pressed);
		}
			
		if ( !scrollEnabled )
		{
			return;
		}
		
		if ( pressed ) 
		{
			if ( lastPressed )
			{
				Vector3 origin = lastHit.point;
				Vector3 diff = hit.point;
				
				bool upwards = false;
				if ( !horizontal )
				{
					origin.x = 0.0f;
					diff.x = 0.0f;
					// upwards is true when the pointer moved to a smaller y since the last move,
					// which lowers T; horizontally a move to a smaller x does the same.
					upwards = origin.y > diff.y;
				}
				else
				{
					origin.y = 0.0f;
					diff.y = 0.0f;
					upwards = origin.x > diff.x;
				}
				
				origin.z = 0.0f;
				diff.z = 0.0f;
				
				// origin now holds last minus current along the scroll axis only, e.g. last y 2
				// and current y 1.5 give (0, 0.5, 0).
				origin -= diff;
				
				movementTrack = origin.y;
				
				if ( useMomentum )
				{
					// momentumBuffer is created in OnInputPress, so the press must come first
					// while useMomentum is on.
					momentumBuffer.Enqueue( origin );
					
					if ( momentumBuffer.Count > momentumFramesToPoll )
					{
						momentumBuffer.Dequeue();
					}
				}
				
				if ( upwards )
				{
					// The magnitude is unsigned, so direction comes from upwards; a 0.5 delta at
					// rate 0.1 moves T by 0.05.
					T -= origin.magnitude * scrollRate;
				}
				else
				{
					T += origin.magnitude * scrollRate;
				}
				
				T = Mathf.Min ( 1.0f, Mathf.Max (0.0f, T ));
				
				// Once T has moved more than scrollThreshold since the press, the inner object
				// gets a leave and further inner events stop.
				if ( Mathf.Abs(startT-T) > scrollThreshold )
				{
					// Release object if we want to scroll
					if ( overObject != null && !eatInput)
					{
						overObject.OnInputLeave();
					}
					
					eatInput = true;
				}
				
				ForceRefresh();
			}
			
			lastHit = hit;
			
		}
		
		lastPressed = pressed;
	}
	
	public override void OnInputRelease( bool releasedOverObject )
	{
		GuiManager.Instance.SetFocus( null );
		ForceRefresh();
		if ( ! eatInput && overObject != null ) 
		{
			// The inner object sees a release-over only when the press started on it and no scroll
			// happened.
			overObject.OnInputRelease( releasedOverObject && ! eatInput && sameObject );
		}
		
		if ( useMomentum )
		{
			currentMomentum = Vector3.zero;
			
			int count = momentumBuffer.Count;
			if ( count > 0 )
			{
				for ( int i = 0; i < count; ++i )
				{
					currentMomentum += momentumBuffer.Dequeue();
				}
				
				// Momentum is the mean of the buffered deltas and empties the buffer, e.g. deltas
				// 0.2 and 0.4 give 0.3.
				currentMomentum = currentMomentum / count;
				momentumStarted = true;
			}
		}
		
		
		lastPressed = false;
		eatInput = false;
		base.OnInputRelease(releasedOverObject);
	}
	
	public override void OnInputPress()
	{
		startT = T;
		ForceRefresh();
		GuiManager.Instance.SetFocus( gameObject );
		if ( useMomentum )
		{
			momentumBuffer = new Queue<Vector3>();
			currentMomentum = Vector3.zero;
			momentumStarted = false;
		}
		
		// The press goes to the inner object when one is under the pointer, otherwise to this
		// object's base handling.
		if ( overObject != null )
		{
			if ( ! eatInput )
			{
				overObject.OnInputPress();
				sameObject = true;
			}
		}
		else
		{
			base.OnInputPress();
		}
	}
	
	public override void OnInputLeave()
	{
		ForceRefresh();
		
		// The check against this keeps the call from re-entering this same override when the inner
		// raycast found this object.
		if ( overObject != null && overObject != this )
		{
			if ( !eatInput )
			{
				overObject.OnInputLeave();
			}
			sameObject = false;
		}
		else
		{
			base.OnInputLeave();
		}
	}
	
	public override void OnInputEnter(ref RaycastHit hit)
	{
		ForceRefresh();
		
		if ( overObject != null && overObject != this )
		{
			if ( !eatInput )
			{
				overObject.OnInputEnter(ref hit);
			}
		}
		else
		{
			base.OnInputEnter(ref hit);
		}
	}
	
	public GameObject VirtualWindowItemHolder
	{
		get	{ return virtualWindowHolder; }
	}
	
	private void AutoRecalcAligner(AutoAlign align)
	{
		CalculateScrollRange(align);
		// Unsubscribes after the first callback, so the range is computed once per
		// VirtualizeGameObject call.
		align.alignCompleteCallback -= AutoRecalcAligner;
	}
	
	private void AutoRefreshChildren( AutoAlign align)
	{
		ForceRefresh();
	}
	
	/// <summary>
	/// Needs virtualWindow on, since the holder exists only then; the object's own AutoAlign
	/// recalculates the range once, and every AutoAlign found by GetComponentsInChildren, the
	/// object's own included, requests a redraw after each alignment.
	/// </summary>
	public void VirtualizeGameObject( GameObject obj )
	{
		obj.transform.parent = VirtualWindowItemHolder.transform;
		
		AutoAlign align = obj.GetComponent<AutoAlign>();
		if ( align != null )
		{
			align.alignCompleteCallback += AutoRecalcAligner;
		}
		
		AutoAlign[] aligns = obj.GetComponentsInChildren<AutoAlign>();
		
		if ( aligns != null )
		{
			foreach ( AutoAlign a in aligns )
			{
				a.alignCompleteCallback += AutoRefreshChildren;
			}
		}
	}
	
	private int screenWidth = 0, screenHeight = 0;
	
	// Hack to get around RenderTexture.IsCreated not working
	void OnApplicationFocus( bool focus )
	{
		if ( !virtualWindowCamera )
		{
			return;
		}
		// Runs on focus gain and loss alike; a missing camera texture is fetched from the manager,
		// and the material is rebound either way.
		if ( virtualWindowCamera.camera.targetTexture == null )
		{
			virtualWindowCamera.camera.targetTexture = RenderTargetManager.Instance.CreateRenderTarget( renderTargetType );
		}
		renderer.sharedMaterial.mainTexture = virtualWindowCamera.gameObject.camera.targetTexture;
		
		IsVirtualWindowDirty = true;
	}
	
	private void OnApplicationResume()
	{
		if ( !virtualWindowCamera )
		{
			return;
		}
		if ( virtualWindowCamera.camera.targetTexture == null )
		{
			virtualWindowCamera.camera.targetTexture = RenderTargetManager.Instance.CreateRenderTarget( renderTargetType );
		}
		renderer.sharedMaterial.mainTexture = virtualWindowCamera.gameObject.camera.targetTexture;
		
		IsVirtualWindowDirty = true;
	}
	
	
	/// <summary>
	/// Opening the parent dialog or switching tabs realigns items and recomputes the range when an
	/// AutoAlign is assigned.
	/// </summary>
	private void NotifyOpenDialog()
	{
		IsVirtualWindowDirty = true;
		if ( align != null )
		{
			align.AlignItems();
			CalculateScrollRange(align);
		}
	}
	
	private void NotifySwitchTabs( int tab )
	{
		NotifyOpenDialog();
	}
	
	// the default rendertextureformat is R8G8B8A8
	public virtual void CreateRenderTarget( Camera camera )
	{
		Utils.Assert(camera != null, "There is no camera attached to the scroll area");
		
		if ( camera.targetTexture == null )
		{
			// This is created automatically by the manager the first time a resolution change is done
			camera.targetTexture = RenderTargetManager.Instance.CreateRenderTarget( renderTargetType );
		}
	}
	
	public virtual void CreateCamera( )
	{
		if ( virtualWindowCamera ) 
		{
			DestroyObject(virtualWindowCamera.gameObject);
		}
		
		// Create Camera
		GameObject obj;
		if ( virtualWinCamPrefab )
		{
			obj = Instantiate( virtualWinCamPrefab, 
									this.transform.position, 
									this.transform.rotation ) as GameObject;
		}
		else
		{
			obj = new GameObject ( "Virtual Window Camera for " + gameObject.name );
			Camera newcam = obj.AddComponent<Camera>();
			// Fallback camera: square aspect, orthographic, transparent white clear, rendering
			// layer 10 only, with a ScrollActor so T moves it.
			newcam.aspect =  1.0f;
			newcam.orthographic = true;
			newcam.orthographicSize = 16.7f;
			newcam.backgroundColor = new Color ( 1.0f, 1.0f, 1.0f, 0.0f );
			newcam.clearFlags = CameraClearFlags.SolidColor;
			newcam.cullingMask = 1 << 10;
			obj.AddComponent<ScrollActor>();
		}
		
		virtualWindowCamera = obj.camera;
	
		CreateRenderTarget (obj.camera);
		
		// The RenderTargetCamera renders only while dirty, so every later refresh goes through it.
		rtCamera = obj.GetComponent<RenderTargetCamera>();
		if ( rtCamera == null )
		{
			rtCamera = obj.AddComponent<RenderTargetCamera>();
		}
		
		renderer.sharedMaterial.mainTexture = obj.camera.targetTexture;
		
		cameraActor = obj.GetComponent ( typeof (ScrollActor) ) as ScrollActor;
		if ( cameraActor ) {
			cameraActor.scrollArea = this;
		}
		
		
		// The holder is created in Awake before this call and must exist here.
		obj.transform.parent = virtualWindowHolder.transform.parent;
		
		lastLandscape = Utils.IsLandscape;
		
		ForceRefresh();
	}
	
	void OnDestroy()
	{
		if ( virtualWindowCamera )
		{
			DestroyObject( virtualWindowCamera.gameObject );
		}
		if ( virtualWindowHolder )
		{
			DestroyObject( virtualWindowHolder );
		}
	}
	
	void Awake()
	{
		if ( virtualWindow )
		{
			virtualWindowHolder = new GameObject("Virtual Window Holder");	
			CreateCamera();
		}
		
		if ( GetComponent<MeshCollider>() == null )
		{
			Utils.LogError("A mesh collider on the ScrollArea could not be found.");
		}
		
		screenWidth = Screen.width;
		screenHeight = Screen.height;
	}
	
	void Start()
	{
		if ( GuiManager.Instance != null )
		{
			GuiManager.Instance.SetupGuiGameObject( gameObject );
		}
		
		if ( calculateRateAtStart )
		{
			CalculateScrollRate();
		}
		
		DialogController dialog = DialogController.GetParentDialog(gameObject);
		if ( dialog != null ) 
		{
			dialog.DialogOpenEvent += NotifyOpenDialog;
		}
		
		if ( TabManager.GetTabManager(gameObject) != null )
		{
			TabManager.GetTabManager(gameObject).switchTabEvent += NotifySwitchTabs;
		}
		
		if ( ! string.IsNullOrEmpty(profileValue) && PlayerProfile.Instance != null )
		{
			T = PlayerProfile.Instance.GetProfilefloat(profileValue,T);
		}
	}
	
	public string profileValue;
	void Update()
	{
		// Check frame state, if screen surface has changed, we need to redraw our viewport
		if ( ( Screen.width != screenWidth ) ||
			( Screen.height != screenHeight ) )
		{
			screenWidth = Screen.width;
			screenHeight = Screen.height;
			ForceRefresh();
		}
		
		// Controller input takes precedence; momentum runs only when controller input is not being
		// handled.
		if ( CanAcceptControllerInput && ControllerManager.Instance != null && GuiManager.Instance.InputStyle == GuiManager.GUIInputStyle.Controller )
		{
			if ( ControllerManager.Instance.Controller.IsButtonDown(Controller.ButtonID.Down) )
			{
				// The Down button raises T by a tenth of scrollRate per frame; the stick adds
				// yRotation times scrollRate once past 0.1 either way.
				T += 0.1f*scrollRate;
			}
			
			if ( ControllerManager.Instance.Controller.IsButtonDown(Controller.ButtonID.Up) )
			{
				T -= 0.1f*scrollRate;
			}
			
			if ( ControllerManager.Instance.Controller.yRotation > 0.1f ||
				ControllerManager.Instance.Controller.yRotation < -0.1f )
			{
				T += ControllerManager.Instance.Controller.yRotation*scrollRate;
			}
		}
		else if ( useMomentum && momentumStarted && currentMomentum != Vector3.zero && currentMomentum.magnitude > 0.015f )
		{
			// If we have momentum, we need to do this
			currentMomentum = currentMomentum - (currentMomentum*scrollVelocityDamper);
			
			// Each frame removes the damper share, e.g. 0.04 leaves 96 percent, until the length
			// is 0.015 or less.
			bool up = true;
			if ( horizontal )
			{
				if ( currentMomentum.x > 0.0f )
				{
					up = true;
				}
				else
				{
					up = false;
				}
			}
			else
			{
				if ( currentMomentum.y > 0.0f )
				{
					up = true;
				}
				else
				{
					up = false;
				}
			}
			
			// Positive momentum means the pointer moved to smaller coordinates, matching upwards
			// in OnInputMove, so T decreases.
			if ( up )
			{
				T -= currentMomentum.magnitude * scrollRate;
			}
			else
			{
				T += currentMomentum.magnitude * scrollRate;
			}
			
			T = Mathf.Min ( 1.0f, Mathf.Max (0.0f, T ));
		}
	}
}
