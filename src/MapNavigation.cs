/*
 * Controls the reef camera rig: a perspective camera orbiting this transform and an orthographic
 * top-down camera whose rotation is matched to it. While navigation is enabled, Update recomputes
 * the lowest allowed zoom from a terrain raycast and then calls SetZoom, which eases ortho size,
 * orbit distance, rotation and look-at point toward their targets. Input methods such as ZoomIn,
 * ZoomScroll, the pinch Zoom and the Rotate calls set new targets and mark tutorial steps, and the
 * per-frame SetZoom call moves the cameras toward them. A mouse press on a TrapIndicator switches
 * Update into dragging that indicator.
 */
using UnityEngine;

[AddComponentMenu("SelviRo/In-Game/Interface/Map Navigation")]
public class MapNavigation : MonoBehaviour
{
	private bool firstPress = false;//This toggles true if the first mouse press

	private Vector3 lastMousePosition;
	private Vector3 mouseDownPosition;
	
	public float defaultOrthographicCamera;
	public Camera camera3D = null;
	public Camera camera2D = null;
	private bool navigationEnabled = true;
	public Transform lookAtPoint = null;
	public bool is3DView;
	public float zoomLevel = 1f;
	private float currentZoom;
	/// <summary>
	/// Orbit distance from this transform to camera3D after the latest SetZoom easing; the editor
	/// gizmo also reads it.
	/// </summary>
	private float currentDistance = 1f;
	/// <summary>
	/// Spread of the two touches, as a fraction of screen height, from the previous Zoom call.
	/// </summary>
	private float lastTouchDist = 0f;
	/// <summary>
	/// Zoom level driven by pinching, kept in 0–1 by Zoom and passed to SetZoom.
	/// </summary>
	private float pinchScale = 1f;
	private float pinchZoomSpeed = 3f;
	private bool dragging = false;
	public CameraMode currentCameraMode = CameraMode.Smooth;
	private bool isSelectionState = false;

	private bool twoButtonAction = false;

	private int tapCount = 0;	
	
	/// <summary>
	/// Finds the scene's MapNavigation on first use and caches it; if none exists it logs an error
	/// and returns null, searching again on the next access.
	/// </summary>
	public static MapNavigation Instance { get {
		if(!s_Navigation) {
			s_Navigation = FindObjectOfType(typeof(MapNavigation)) as MapNavigation;
			if(!s_Navigation) {
				Debug.LogError("Unable to find the map navigator");
			}
		}
		
		return s_Navigation;
	}}
	private static MapNavigation s_Navigation;
	
	/// <summary>
	/// Set3DCameraState never changes camera2D's active state, only camera3D's.
	/// </summary>
	public bool Is2DCameraActive { 
		get { return camera2D.gameObject.activeSelf; }
	}
	
	public GameObject MovementCamera { get { return camera3D.gameObject; } }
	
	public bool IsDragging { get { return dragging; } set { dragging = value; } }

	public CameraMode Mode {
		get { return currentCameraMode; }
		set { currentCameraMode = value; }
	}

	/// <summary>
	/// Switches which camera CameraWorld and GuiManager treat as active. In 3D mode camera2D keeps
	/// rendering but only the ReefBuilder0 layer; in 2D mode it renders every layer and camera3D's
	/// object is deactivated.
	/// </summary>
	public void Set3DCameraState(bool is3D)
	{
		if(is3D)
		{
			CameraWorld.ActiveWorldCamera = camera3D.GetComponent(typeof(CameraWorld)) as CameraWorld;
			camera2D.cullingMask = (1 << Layer.ReefBuilder0);
            GuiManager.Instance.auxCamera = camera3D;
		}
		else
		{
			CameraWorld.ActiveWorldCamera = camera2D.GetComponent(typeof(CameraWorld)) as CameraWorld;
			GuiManager.Instance.auxCamera = camera2D;
			camera2D.cullingMask = ~0;
		}
		
		camera3D.gameObject.SetActive(is3D);
		
		is3DView = is3D;
	}

	#region Set Rotation
	
	/// <summary>
	/// Quarter-turn index 0–3 of targetRotation: the angle is wrapped into 0–360 and divided by 90.
	/// For example -100 becomes 260, giving 2; 360 stays 360 and gives 4 % 4 = 0.
	/// </summary>
	public int Rotation
	{
		get
		{
			float rotation = targetRotation;
			while( rotation >360)
			{
				rotation -= 360;
			}
			while( rotation <0)
			{
				rotation = 360 + rotation;
			}
			
			int val = (int)(rotation/90) %4;
			return val;
		}
	}
	
	/// <summary>
	/// Setting it jumps both current and target rotation to the value with no easing, so a restored
	/// angle shows immediately.
	/// </summary>
	public float SaveRotation
	{
		get {return targetRotation;}
		set {targetRotation = value; currentRotation = value;}
	}
	
	private float rotationTime = 0.5f; //seconds
	private float currentRotation = 0;
	private float startingRotation = 0;
	private float targetRotation = 0;
	/// <summary>
	/// Created in SetRotation, which Awake calls with 0; SetZoom reads its rampUpT as the rotation
	/// easing fraction.
	/// </summary>
	private Timers.Interval rotationTimer;
	
	/// <summary>
	/// Adds to the target rather than the current angle, so presses made mid-turn stack; SetZoom
	/// eases the turn over rotationTime.
	/// </summary>
	public void RotateLeft(float amount)
	{
		SelviroTutorial.Instance.TutorialComplete("m2");
		SelviroTutorial.Instance.TutorialComplete("c2");
		SelviroTutorial.Instance.TutorialComplete("t2");
		
		ComputeZoomRanges();
		SetRotation(targetRotation + amount);
	}
	
	/// <summary>
	/// Mirror of RotateLeft, subtracting amount from the target.
	/// </summary>
	public void RotateRight(float amount)
	{
		SelviroTutorial.Instance.TutorialComplete("m2");
		SelviroTutorial.Instance.TutorialComplete("c2");
		SelviroTutorial.Instance.TutorialComplete("t2");
		
		ComputeZoomRanges();
		SetRotation(targetRotation - amount);
	}

	/// <summary>
	/// Applies the change at once and sets target equal to current, so SetZoom's eased
	/// interpolation is skipped and any turn in progress stops at its current angle.
	/// </summary>
	public void FreeRotate(float amount)
	{
		SelviroTutorial.Instance.TutorialComplete("c2");
		currentRotation += amount;
		targetRotation = currentRotation;
	}
	
	/// <summary>
	/// The ease restarts from wherever the camera is now, so a new target chosen mid-turn continues
	/// from the current angle rather than snapping.
	/// </summary>
	private void SetRotation(float rotation)
	{
		if(rotationTimer==null)
			rotationTimer = new Timers.Interval(rotationTime);
			
		rotationTimer.SetInterpolationStyle(Timers.InterpolationStyle.InverseRampUp);
		targetRotation = rotation;
		startingRotation = currentRotation;
		rotationTimer.StartTimer();
	}
	
	#endregion
	
	private DeviceOrientation currentOrientation = DeviceOrientation.Unknown;
	
	/// <summary>
	/// Sets a zero target, then copies it into currentRotation so the camera starts at 0 with no
	/// eased turn.
	/// </summary>
	private void Awake()
	{
		currentOrientation = Input.deviceOrientation;
		SetRotation(0);
		currentRotation = targetRotation;
		isSelectionState = false;
	}
	
	private bool indicatorSelected = false;

	public void Toggle3DState()
	{
		Set3DCameraState(!is3DView);
	}
	
	public void SetNavigationState(bool state)
	{
		navigationEnabled = state;
	}

	/// <summary>
	/// Recomputed in SetZoom as minDist + maxRange; with defaults 10 and 40, zoomLevel 0 maps to
	/// distance 10 and 1 to 50.
	/// </summary>
	private float maxDist = 0f;

	public float minDist = 10f;
	public float maxRange = 40f;

	/// <summary>
	/// While either cinema flag is set, SetZoom returns at once and neither camera is moved.
	/// </summary>
	public bool DoCinemaAnimation;
	public bool DoCinemaCircle;
	public bool sideScrollRight;
	public bool sideScrollLeft;

	private Timers.Interval CinemaTime = new Timers.Interval(14);	

	/// <summary>
	/// Bounds of the Smooth-mode look-at easing rate before SetZoom scales it by Time.deltaTime *
	/// 4.
	/// </summary>
	public float maxCameraLerp = 0.5f;
	public float minCameraLerp = 0.1f;

	/// <summary>
	/// The point camera3D actually aims at; it trails targetLookAtPoint in Smooth mode and equals
	/// it in Fixed mode or while dragging.
	/// </summary>
	private Vector3 currentLookAtPoint;
	private Vector3 targetLookAtPoint;

	/// <summary>
	/// When true, SetZoom keeps the target set by SetCurrentLookAtPoint instead of reading
	/// lookAtPoint each frame.
	/// </summary>
	private bool useCurrentLookAtPoint = false;

	private float mapHighY = 35f;
	/// <summary>
	/// Orthographic size at zoomLevel 1; zoomLevel 0 gives size 5.
	/// </summary>
	private float maxZoomOut = 55f;

	/// <summary>
	/// While true, SetZoom returns at once, so neither camera moves.
	/// </summary>
	public bool useEffectCamera = false;
	AlphaCameraPassthrough[] passThroughList;
	/// <summary>
	/// Start fills this cache only once; this call refreshes it with the AlphaCameraPassthrough
	/// objects present now.
	/// </summary>
	public void PassThroughListChange()
	{
		passThroughList = (AlphaCameraPassthrough[])FindObjectsOfType(typeof(AlphaCameraPassthrough));	
	}

	/// <summary>
	/// Applies the inspector's is3DView so cameras and culling masks match it from the first frame.
	/// </summary>
	private void Start()
	{
		Set3DCameraState(is3DView);
		passThroughList = (AlphaCameraPassthrough[])FindObjectsOfType(typeof(AlphaCameraPassthrough));
 	}
	
	/// <summary>
	/// Casts down from a point 2 * nearestToGround + searchHeight above currentPos, so ground
	/// slightly above the camera is still found, then lifts currentPos.y to at least
	/// nearestToGround above that ground. With SetZoom's 1 and 30 the cast starts 32 up: ground at
	/// y 4 and camera at y 4.5 gives a new y of 5. With no hit, ground counts as y 0.
	/// </summary>
	public static void SetMinimumHeight(ref Vector3 currentPos, float nearestToGround, float searchHeight = 0)
	{
		// compute a current position just a bit higher than the one currently computed
		// then cast to find a new ground location (if one exists)
		Vector3 test = currentPos;
		float adjust = nearestToGround * 2f + searchHeight;
		test.y += adjust;
		
		// compute a new height value
		float ground = test.y - DistanceToGroundFrom(test);
		float height = currentPos.y - ground;
		
		// check to see if this camera is too close to the ground
		if(height < nearestToGround)
		{
			currentPos.y = ground + nearestToGround;
		}
	}
	
	/// <summary>
	/// Returns the shortest downward hit distance to a Terrain-layer collider; with no hit it
	/// returns pos.y, so callers treat y 0 as the ground.
	/// </summary>
	public static float DistanceToGroundFrom(Vector3 pos)
	{
		float val = float.MaxValue;
		bool hitGround = false;
		RaycastHit[] tests = Physics.RaycastAll(new Ray(pos, Vector3.down), float.MaxValue, 1 << Layer.Terrain);
		
		if(tests != null && tests.Length > 0)
		{
			foreach(RaycastHit test in tests)
			{
				if(test.collider.gameObject.layer != Layer.Terrain)
					continue;
					
				val = Mathf.Min(test.distance, val);
				hitGround = true;
			}
		}
		
		if(!hitGround)
			return pos.y;
			
		return val;
	}

	public void SetCameraLerpRates(float min, float max)
	{
		minCameraLerp = min;
		maxCameraLerp = max;
	}
	
	/// <summary>
	/// Lowest zoomLevel SetZoom allows, rewritten by ComputeZoomRanges from the terrain height
	/// under the camera.
	/// </summary>
	public float minZoom = 0f;
	/// <summary>
	/// Each call moves the cameras only part of the way, by Time.deltaTime * 2 capped at 1, toward
	/// the size and distance for zoomLevel, so a new level is reached over several frames of Update
	/// calling it.
	/// </summary>
	public void SetZoom(float zoomAmount)
	{
		if(DoCinemaAnimation || DoCinemaCircle)
			return;
		if (useEffectCamera)
			return;
		// Clamps to 0–1, then raises to minZoom: a request of -0.2 with minZoom 0.3 stores 0.3.
		zoomLevel = Mathf.Min(1f, Mathf.Max(0f, zoomAmount));
		zoomLevel = Mathf.Clamp(zoomLevel, minZoom, 1f);

		// zoom the orthographic camera
		float orthoSize = Mathf.Lerp(5, maxZoomOut, zoomLevel);
		float orthoLerp = Mathf.Min(Time.deltaTime * 2f, 1f);
		camera2D.orthographicSize = Mathf.Lerp(camera2D.orthographicSize, orthoSize, orthoLerp);

		// zooming the perspective camera
		maxDist = minDist + maxRange;
		float targetDist = Mathf.Lerp(minDist, maxDist, zoomLevel);
		// Distance is measured from camera3D to this transform, the orbit centre.
		float currDist = (camera3D.transform.position - transform.position).magnitude;
		currentDistance = Mathf.Lerp(currDist, targetDist, orthoLerp);

		// Fraction of the zoom range: with minDist 10 and maxRange 40, distance 30 gives 0.5 and
		// the direction (1, 1.5, 0). The camera sits at 45 degrees when closest and steepens
		// toward (1, 2) as it zooms out.
		float lerp = (currentDistance - minDist) / maxRange;
		
		Vector3 pos = new Vector3(1, Mathf.Lerp(1, 2, lerp), 0);
		pos.Normalize();
		Vector3 newPos = currentDistance * pos;
		// Caps the camera height at sceneDepth - 5 when an EnvironmentManager exists.
		if(EnvironmentManager.Instance != null)
		{
			newPos.y = Mathf.Clamp(newPos.y, float.MinValue, EnvironmentManager.Instance.sceneDepth - 5);				
		}
		camera3D.transform.localPosition = newPos;		

		// 3D perspective camera rotation
		if(!Mathf.Approximately(currentRotation, targetRotation))
		{
			// Eases from the angle at the last SetRotation toward the target using the timer's
			// ramp fraction.
			currentRotation = Mathf.Lerp(startingRotation, targetRotation, rotationTimer.rampUpT);
		}
		// The position was just reset to the unrotated offset, so rotating by the absolute
		// currentRotation each frame does not accumulate.
		camera3D.transform.RotateAround(transform.position, transform.up, currentRotation);
		newPos = camera3D.transform.position;

		// store off the current cast position prior to ground adjust 3D camera move
		castPosition = newPos;
		// Keeps camera3D at least 1 unit above terrain, searching from 32 units above it.
		SetMinimumHeight(ref newPos, 1, 30);
		camera3D.transform.position = newPos;

		// match the rotation of the perspective camera
		camera2D.transform.rotation = Quaternion.AngleAxis(90 - currentRotation, Vector3.down) * Quaternion.AngleAxis(90, Vector3.right);
		
		// adjust the 3D camera move to look at correct spot
		if(lookAtPoint != null)
		{
			// allow object to manually set the current look at point when queried
			if(!useCurrentLookAtPoint)
			{
				targetLookAtPoint = lookAtPoint.position;				
			}

			// if the user is dragging, then set the current look-at to the target looka-at
			if(IsDragging || currentCameraMode == CameraMode.Fixed)
			{				
				currentLookAtPoint = targetLookAtPoint;
			}

			// compute the distance between the look-at points
			float currCamLerpRate = 1;
			if(currentCameraMode == CameraMode.Smooth)
			{
				float delta = (currentLookAtPoint - targetLookAtPoint).magnitude;
				if(delta < 0)
					delta = 0;
				
				// In Smooth mode the rate grows with the gap between look-at points up to a 1-unit
				// gap: a gap of 0.5 with defaults 0.1 and 0.5 gives 0.3, times deltaTime * 4.
				// Otherwise the rate is 1.
				currCamLerpRate = Mathf.Lerp(minCameraLerp, maxCameraLerp, Mathf.Clamp01(delta / 1f)) * Time.deltaTime * 4f;
			}

			// interpolate the look-at point 
			currentLookAtPoint = Vector3.Lerp(currentLookAtPoint, targetLookAtPoint, currCamLerpRate);
			
			Vector3 loc = currentLookAtPoint;
			// lookAtHeight 0 aims at the look-at point's own height; 1 aims 10 units above the
			// camera's ground-adjusted height.
			loc.y = Mathf.Lerp(currentLookAtPoint.y, newPos.y + 10f, lookAtHeight);

			camera3D.transform.LookAt(loc, Vector3.up);
		}
		else
		{
			// Without a lookAtPoint the camera aims at this transform, the orbit centre.
			camera3D.transform.LookAt(transform, Vector3.up);			
		}
		
	}

	/// <summary>
	/// Passing false only releases the override; the stored target stays until SetZoom next reads
	/// lookAtPoint.
	/// </summary>
	public void SetCurrentLookAtPoint(Vector3 lookAt, bool useState)
	{
		useCurrentLookAtPoint = useState;
		if(useState)
		{
			targetLookAtPoint = lookAt;
		}
	}

	/// <summary>
	/// Needs at least two touches. Positions are divided by the screen height, so the spread
	/// between them is a fraction of the screen. lastTouchDist is updated before the phase
	/// checks, which stops a jump when the pinch starts.
	/// </summary>
	public void Zoom()
	{
		Vector2 firstTouch = Input.GetTouch(0).position / Screen.height;
		Vector2 secondTouch = Input.GetTouch(1).position / Screen.height;
		float difference = Vector2.Distance(firstTouch, secondTouch);
		// A widening spread gives a negative delta, lowering pinchScale and moving the camera
		// closer: spreading by 0.1 of screen height lowers it by 0.3.
		float deltaTouchDist = lastTouchDist - difference;
		lastTouchDist = difference;
		
		if (Input.GetTouch(0).phase != TouchPhase.Moved)
			return;
		if (Input.GetTouch(1).phase != TouchPhase.Moved)
			return;
		pinchScale += deltaTouchDist * pinchZoomSpeed;

		if(pinchScale < 0)
			pinchScale = 0;
		if(pinchScale > 1)
			pinchScale = 1;
		
		// pinchScale is tracked apart from zoomLevel; ZoomIn, ZoomOut and ZoomScroll leave it
		// unchanged.
		SetZoom(pinchScale);
	}

	public void ZoomIn()
	{
		SelviroTutorial.Instance.TutorialComplete("m3");
		SelviroTutorial.Instance.TutorialComplete("t3");

		// Each press moves 0.233333 of the zoom range, about 9.3 units of orbit distance with
		// maxRange 40.
		SetZoom(zoomLevel - 0.233333f);
	}

	public void ZoomOut()
	{
		SelviroTutorial.Instance.TutorialComplete("m3");
		SelviroTutorial.Instance.TutorialComplete("t3");

		SetZoom(zoomLevel + 0.233333f);
	}

	public void ZoomScroll(float axis)
	{
		// Tutorial steps are marked only when the axis magnitude exceeds 0.01.
		if(Mathf.Abs(axis) > 0.01f)
		{
			SelviroTutorial.Instance.TutorialComplete("m3");
			SelviroTutorial.Instance.TutorialComplete("t3");
		}

		// In the reef builder, scrolling does not zoom while the pointer is over an object inside
		// a dialog.
		if(ReefBuilder.Instance != null)
		{
			GameObject obj = GuiManager.Instance.MouseOverObject;
			if(obj != null)
			{
				if(DialogController.GetParentDialog(obj) != null)
					return;
			}
		}
		
		// The multiplier falls as sensitivity rises: 3 at ScrollSensetivity 0, 2 at 1, 1 at 2;
		// axis 0.1 at sensitivity 1 lowers zoomLevel by 0.2.
		SetZoom(zoomLevel - axis * (1 + 2 * (1 - UserPreferences.Instance.ScrollSensetivity / 2)));
	}
	
	#region -- Computation Methods ---
	
	/// <summary>
	/// Sets minZoom from the highest Terrain hit below camera3D's x and z: a ray from y 100, or 5
	/// when canGoUnder, finds the terrain height, which is divided by maxRange. Terrain at height 8
	/// gives (8 + 1) / 40 = 0.225 without canGoUnder; with no hits minZoom stays 0.
	/// </summary>
	private void ComputeZoomRanges()
	{
		Vector3 start = camera3D.transform.position;
		float startY = 100;//This seems to work best
		
		//See if will need to go down through the ground
		if(canGoUnder)
			startY = 5;
		
		start.y = startY;
		minZoom = 0;
		
		//Calculate the height from the ground at the starting position
		RaycastHit[] tests = Physics.RaycastAll(start, Vector3.down);
		if(tests!=null && tests.Length>0)
		{
			float min = 0;
			foreach(RaycastHit test in tests)
			{
				if(test.collider.gameObject.layer != Layer.Terrain)
					continue;
				
				float height = startY - test.distance;
				min = Mathf.Max(height, min);
			}
			if(!canGoUnder)
				min++;//a little higher than ground
			minZoom = Mathf.Clamp01(min / maxRange);
		}
	}
	
	#endregion
	
	public bool IsUsingEffectCamera
	{
		get { return useEffectCamera; }
		set { useEffectCamera = value; }
	}

	/// <summary>
	/// Runs the same refresh Update does each frame, and still works while
	/// SetNavigationState(false) stops Update.
	/// </summary>
	public void UpdateZoom()
	{
		ComputeZoomRanges();
		SetZoom(zoomLevel);
	}

	private Vector3 castPosition;
	/// <summary>
	/// Camera easing runs before input handling, so it continues even on frames that return early
	/// during an indicator drag.
	/// </summary>
	private void Update()
	{
		if(!navigationEnabled)
			return;

		ComputeZoomRanges();
		SetZoom(zoomLevel);

		//Get the button down
		if(Utils.IsMouseButtonDown())
		{
			// A press over a TrapIndicator in the world, and not over UI, claims the mouse for the
			// indicator and skips the rest of this frame.
			GameObject obj = CameraWorld.ActiveWorldCamera.CursorOverObject;
			if(obj && !CameraUI.Instance.CursorOverObject)
			{
				TrapIndicator ind = obj.GetComponent(typeof(TrapIndicator)) as TrapIndicator;
				if(ind)
				{
					indicatorSelected = true;
					isSelectionState = true;
					return;
				}
			}
			
			isSelectionState = false;
		}
		
		if(Utils.IsMouseButtonReleased())
		{
			// Releasing the mouse ends the drag by calling Drop on TrapIndicator.Instance.
			if(indicatorSelected)
			{
				TrapIndicator.Instance.Drop();
				indicatorSelected = false;
			}
		}
		
		//If our trap is selected, move the bug trap
		if(indicatorSelected && TrapIndicator.Instance!=null)
		{
			// Follows the raw screen mouse position each frame while the drag lasts.
			TrapIndicator.Instance.Move(Input.mousePosition);
			return;
		}

	}
	
	/// <summary>
	/// The setter clamps to 0–1; writing the public lookAtHeight field directly does not.
	/// </summary>
	public float LookAtHeightInterp
	{
		get { return lookAtHeight; }
		set { lookAtHeight = Mathf.Clamp01(value); }
	}
	
	/// <summary>
	/// When true, ComputeZoomRanges casts from y 5 instead of 100 and adds no 1-unit clearance to
	/// minZoom.
	/// </summary>
	public bool canGoUnder = false;
	public float lookAtHeight = 0f;
	
	void LateUpdate()
	{
	}

	#region Gizmo Methods
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.cyan;
		Gizmos.DrawSphere(lookAtPoint.position, 1);
		Gizmos.DrawSphere(castPosition, 1);
		Gizmos.color = Color.white;
		Gizmos.DrawLine(lookAtPoint.position, camera3D.transform.position);
		
		float lerp = (currentDistance - minDist) / maxRange;

		Vector3 pos = new Vector3(1, Mathf.Lerp(1, 2, lerp), 0);
		pos.Normalize();
		
		Gizmos.color = Color.red;
		Vector3 trackLoc = camera3D.transform.position - lookAtPoint.position;
		trackLoc.Normalize();
		Gizmos.DrawLine(lookAtPoint.position, lookAtPoint.position + trackLoc * currentDistance);
		Gizmos.DrawLine(castPosition, castPosition + Vector3.down * 10f);
	}
	#endregion

	/// <summary>
	/// Smooth eases the look-at point toward its target; Fixed snaps to it every frame.
	/// </summary>
	public enum CameraMode {
		Smooth,
		Fixed
	}
}
