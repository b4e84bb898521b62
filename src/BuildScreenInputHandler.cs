/*
 * Drives the build-screen camera from player input every frame. On its first run, Update restores
 * the saved camera position, rotation and zoom from the current reef database. Outside build mode
 * it then runs an automatic camera that follows a random (or costly) fish or the nearest active
 * point of interest. In build mode it hands off to a controller, real-touch, mouse or
 * simulated-touch handler instead. These handlers move this object's transform across the ground
 * plane, clamp it to the map bounds and drive the shared MapNavigation for look-at, zoom and
 * rotation. The drag handlers share navigationStarted, dragging, momentumStarted and a queue of
 * recent drag deltas, whose average becomes a glide after release, and SetPositionDB writes the
 * camera state back whenever zoom or rotation changes or a drag or glide ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuildScreenInputHandler : MonoBehaviour
{
	public Indicator targetIndicator;

	/// <summary>
	/// Cached scene instance behind Instance. It stays null until a component of this type exists
	/// in the scene.
	/// </summary>
	private static BuildScreenInputHandler m_input;
	/// <summary>
	/// Lazily finds the first component of this type in the scene and caches it. While none exists,
	/// every access searches the scene again and returns null.
	/// </summary>
	public static BuildScreenInputHandler Instance
	{
		get
		{
			if(m_input != null)
				return m_input;

			m_input = (BuildScreenInputHandler)FindObjectOfType(typeof(BuildScreenInputHandler));

			return m_input;
		}
	}

	public enum InputState
	{
		TouchStyle,
		Navigation,
		SelectTower,
		UpgradeTower,
		MouseSelect,
		None
	}

	public enum CameraStyle
	{
		Stay,
		FollowFish,
		PointsOfInterest,
		PremiumFish
	}
	
	public CameraStyle currentCameraStyle = CameraStyle.FollowFish;
	public bool BuildMode { get { return buildMode; } }
	public bool IsDragging { get { return dragging; } }
	
	/// <summary>
	/// Selects which branch of ControllerNavigationUpdate, MouseNavigationUpdate and ScrollUpdate
	/// runs. Update sets it only when the input style changes: Navigation for controller or mouse,
	/// TouchStyle for real or simulated touch.
	/// </summary>
	private InputState inputState = InputState.None;
	private InputState prevState = InputState.None;
	/// <summary>
	/// Starting at Undefined forces the first build-mode Update to pick an input state and a cursor
	/// visibility.
	/// </summary>
	private UserPreferences.InputStyle lastKnownStyle = UserPreferences.InputStyle.Undefined;
	/// <summary>
	/// Kept by ScrollUpdate between 0 and 5 + (1 - ScrollSensetivity) * 5. For example, a
	/// sensitivity of 0.4 gives an upper limit of 8.
	/// </summary>
	private float scrollPosition;
	private bool firstPress = true;
	private Vector3 mouseDownPosition = Vector3.zero;
	private Vector3 lastMousePosition = Vector3.zero;
	private Vector3 startMousePosition = Vector3.zero;
	/// <summary>
	/// Size of the sliding window of per-frame drag deltas. After each push, the oldest sample is
	/// dropped once the queue holds more than this many, so a release averages at most the last 5
	/// frames.
	/// </summary>
	private int momentumCountToAverage = 5;
	
	private bool snapToPosition = false;
	private Vector3 snapPosition;
	private int tapCount = 0;
	
	private bool navigationStarted = false;
	private bool dragging = false;
	/// <summary>
	/// World-space displacement subtracted from the camera position on each glide frame. It is null
	/// until the first release and is reset to zero at every release before averaging.
	/// </summary>
	private Vector3? currentMomentum = null;
	private bool momentumStarted = false;
	private Queue<Vector3> momentumQueue;

	private float lastZoomLevel = 0.0f;
	private float lastRotation = 0.0f;
	private bool started = false;
	
	/// <summary>
	/// Ends any snap in progress and clamps the current position to the map bounds. The drag and
	/// glide paths call it after every move so that a pending snap cannot pull against manual
	/// movement.
	/// </summary>
	public void CancelCameraSnap()
	{
		snapToPosition = false;
		snapPosition = Vector3.zero;
		this.transform.position = ConstrainToBounds(transform.position);
	}
	
	private GameObject restoreFocus = null;
	/// <summary>
	/// GUI controller focus that the X button restores when it switches back to UI interaction.
	/// </summary>
	public GameObject RestoreCursor
	{
		set { restoreFocus = value; }
		get { return restoreFocus; }
	}
	
	/// <summary>
	/// A new target within 0.1 of the current snapPosition is ignored, so calling this every frame
	/// with a slowly moving fish keeps one snap running. Because CancelCameraSnap resets
	/// snapPosition to zero, a target within 0.1 of the world origin is also ignored after a snap
	/// has ended.
	/// </summary>
	public void SnapToPosition(Vector3 pos)
	{
		if((snapPosition - pos).magnitude < 0.1f)
			return;
		snapPosition = pos;
		snapToPosition = true;
	}
	
	/// <summary>
	/// Stores the current controller focus so that the X toggle in ControllerNavigationUpdate can
	/// restore it later.
	/// </summary>
	public void NotifyBuildDialogOpen()
	{
		restoreFocus = GuiManager.Instance.ControllerFocus;
	}

	/// <summary>
	/// Clears the selection, the dragged object and every local drag and glide flag, so no stale
	/// drag carries into the new interaction mode. SetUserInteraction does the same and differs
	/// only in the mode it sets.
	/// </summary>
	public void SetGameInteraction()
	{
		GuiManager.Instance.InteractionMode = GuiManager.UIInteractionMode.GameInteraction;
		ReefBuilder.Instance.CurrentSelectedObject = null;
		ReefBuilder.Instance.CurrentDragObject = null;
		MapNavigation.Instance.IsDragging = false;
		momentumStarted = false;
		navigationStarted = false;
	}
	
	public void SetUserInteraction()
	{
		GuiManager.Instance.InteractionMode = GuiManager.UIInteractionMode.UIInteraction;
		ReefBuilder.Instance.CurrentSelectedObject = null;
		ReefBuilder.Instance.CurrentDragObject = null;
		MapNavigation.Instance.IsDragging = false;
		momentumStarted = false;
		navigationStarted = false;
	}
	
	private bool buildMode = false;
	
	/// <summary>
	/// buildMode flips at once, but the interaction-mode switch is queued on GameState to run 0.1 s
	/// later. Entering build mode leads to game interaction and leaving it leads to UI interaction.
	/// The return value is the new buildMode.
	/// </summary>
	public bool ToggleBuildMode()
	{
		buildMode = !buildMode;
		if(buildMode)
			GameState.Instance.AddEvent(0.1f, new System.Action(SetGameInteraction));
		else
			GameState.Instance.AddEvent(0.1f, new System.Action(SetUserInteraction));
		return buildMode;
	}
	
	/// <summary>
	/// Each frame the position covers a fraction Time.deltaTime * 2 of the remaining horizontal
	/// distance; at dt 0.02 that is 4 percent, so the approach slows down as it nears the target.
	/// Once within 0.1, the position jumps exactly onto the target and the snap ends. Height is
	/// never changed.
	/// </summary>
	void UpdateCameraSnapping()
	{
		if(snapToPosition == true)
		{
			Vector3 newPos = transform.position;
			if((newPos - snapPosition).magnitude > 0.1f)
			{
				newPos = Vector3.Lerp(newPos, snapPosition, Time.deltaTime * 2.0f);
			}
			else
			{
				newPos = snapPosition;
				snapToPosition = false;
			}
			// The look-at override aims at the current point of interest when there is one, and at
			// the snap target otherwise.
			if(currentPOI != null)
				MapNavigation.Instance.SetCurrentLookAtPoint(currentPOI.transform.position, true);
			else
				MapNavigation.Instance.SetCurrentLookAtPoint(snapPosition, true);
			newPos.y = transform.position.y;
			transform.position = newPos;

			// The snap finished on this frame, so the target is cleared and the final position is
			// clamped to the map bounds.
			if(!snapToPosition)
				CancelCameraSnap();
		}
		else
		{
			// Passing false releases the look-at override whenever no snap is running.
			MapNavigation.Instance.SetCurrentLookAtPoint(Vector3.zero, false);
		}
	}
	
	
	/// <summary>
	/// Casts a ray from the centre of the viewport and moves the indicator horizontally to the
	/// point where it hits the ground, keeping the indicator's own height. When the ray misses, the
	/// indicator stays where it is.
	/// </summary>
	void UpdateIndicator()
	{
		if(targetIndicator != null)
		{
			Ray ray = CameraWorld.ActiveWorldCamera.camera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0.0f));
			
			RaycastHit hit;
			// Shifting 1 by the layer index builds a mask that contains only the Ground layer.
			if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Ground")))
			{
				Vector3 newPosition = hit.point;
				newPosition.y = targetIndicator.transform.position.y;
				targetIndicator.transform.position = newPosition;
			}
		}
	}
	
	/// <summary>
	/// Each action fires once per press. Zoom-in reacts to key-down, zoom-out to key-up, and the
	/// rotation buttons turn the view by 45 degrees per press.
	/// </summary>
	void CheckButtonInput()
	{
		if(Input.GetKeyDown(KeyCode.Equals) || Input.GetKeyDown(KeyCode.KeypadPlus) || Input.GetKeyDown(KeyCode.Plus) || Input.GetKeyDown(KeyCode.KeypadEquals))
		{
			MapNavigation.Instance.ZoomIn();
		}
		if(Input.GetKeyUp(KeyCode.Minus) || Input.GetKeyUp(KeyCode.Underscore) || Input.GetKeyUp(KeyCode.KeypadMinus))
		{
			MapNavigation.Instance.ZoomOut();
		}
		
		if(Input.GetMouseButtonDown(3) || Input.GetKeyDown(KeyCode.LeftBracket) || Input.GetKeyDown(KeyCode.Q))
		{
			MapNavigation.Instance.RotateLeft(45.0f);
		}
		if(Input.GetMouseButtonDown(4) || Input.GetKeyDown(KeyCode.RightBracket) || Input.GetKeyDown(KeyCode.E))
		{
			MapNavigation.Instance.RotateRight(45.0f);
		}

		if(Input.GetKeyDown(KeyCode.M))
		{
			UserInterface.Instance.TogleMetaGameProgress();
		}
	}
	
	/// <summary>
	/// The scroll axis is divided by 48 before use. Holding Shift sends the scroll to the look-at
	/// height instead of to the zoom.
	/// </summary>
	void MouseScrollUpdate()
	{
		if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
			MapNavigation.Instance.LookAtHeightInterp += Input.GetAxis("Scroll") / 48.0f;
		else
			MapNavigation.Instance.ZoomScroll(Input.GetAxis("Scroll") / 48.0f);
		
		// Saving only when the zoom level differs from the last recorded value limits writes to
		// frames where the zoom actually changed. That includes changes made by the zoom keys,
		// because CheckButtonInput runs earlier in the same frame.
		if(lastZoomLevel != MapNavigation.Instance.zoomLevel)
		{
			SetPositionDB();
			lastZoomLevel = MapNavigation.Instance.zoomLevel;
		}
	}	

	/// <summary>
	/// Moves scrollPosition only in the SelectTower state and only for a non-zero scroll. Scrolling
	/// up lowers the value, and the result is clamped to the range described on scrollPosition.
	/// </summary>
	void ScrollUpdate()
	{
		if(inputState == InputState.SelectTower)
		{
			float moveDirection = Input.GetAxis("Scroll");
			if(Mathf.Approximately(moveDirection, 0.0f))
				return;
			scrollPosition -= moveDirection;
			if(scrollPosition < 0)
				scrollPosition = 0;
			if(scrollPosition > 5.0f + (1.0f - UserPreferences.Instance.ScrollSensetivity) * 5.0f)
				scrollPosition = 5.0f + (1.0f - UserPreferences.Instance.ScrollSensetivity) * 5.0f;
		}
	}
	
	/// <summary>
	/// In game interaction, the left stick pans the camera along its own facing direction and the
	/// right stick rotates it. In UI interaction with an object selected, the pad moves and rotates
	/// that object instead. In both cases the shoulder buttons zoom.
	/// </summary>
	void ControllerNavigationUpdate()
	{
		if(inputState == InputState.Navigation && GuiManager.Instance.InteractionMode == GuiManager.UIInteractionMode.GameInteraction)
		{
			MapNavigation.Instance.Mode = MapNavigation.CameraMode.Fixed;
	
			// Stick values with a magnitude of 0.2 or less are treated as a dead zone. Beyond it,
			// rotation is 180 degrees per second at full deflection.
			if (Mathf.Abs (ControllerManager.Instance.Controller.xRotation) > 0.2f) {
				MapNavigation.Instance.FreeRotate(ControllerManager.Instance.Controller.xRotation * Time.deltaTime * 180.0f);
			}
			
			// Rotate the desired offset vector to be in world space, based on the cameras
			// rotation.
			Vector3 pointProposed = this.transform.position;
			// Pan speed is axis * dt * MouseSensetivity * 1200. At full deflection, a sensitivity
			// of 0.5 and a dt of 0.02, that is 12 units per frame, before the vector is turned
			// into the camera's facing direction.
			Vector3 pointAdjust = new Vector3 (ControllerManager.Instance.Controller.xAxis * Time.deltaTime * UserPreferences.Instance.MouseSensetivity * 1200.0f, 0.0f, ControllerManager.Instance.Controller.yAxis * Time.deltaTime * UserPreferences.Instance.MouseSensetivity * 1200.0f);
			pointAdjust = CameraWorld.ActiveWorldCamera.transform.TransformDirection (pointAdjust);

			// Just want to be on a 2d plane.
			pointAdjust.y = 0;
			pointProposed += pointAdjust;

			if (ControllerManager.Instance.Controller.IsButtonDown(Controller.ButtonID.LB))
			{
				MapNavigation.Instance.ZoomScroll((-0.2f) * Time.deltaTime);
			}
			if (ControllerManager.Instance.Controller.IsButtonDown(Controller.ButtonID.RB))
			{
				MapNavigation.Instance.ZoomScroll((0.2f) * Time.deltaTime);
			}

			pointProposed.y = this.transform.position.y;
			MoveFixedCamera(pointProposed);
			// With an object selected, any snap toward it keeps running while the camera pans.
			if (ReefBuilder.Instance.CurrentSelectedObject == null)
			{
				CancelCameraSnap();
			}
		}
		else if (inputState == InputState.Navigation && GuiManager.Instance.InteractionMode == GuiManager.UIInteractionMode.UIInteraction && ReefBuilder.Instance.CurrentSelectedObject != null)
		{
			if (ControllerManager.Instance.Controller.IsButtonDown(Controller.ButtonID.LB))
			{
				MapNavigation.Instance.ZoomScroll((-0.2f) * Time.deltaTime);
			}
			if (ControllerManager.Instance.Controller.IsButtonDown(Controller.ButtonID.RB))
			{
				MapNavigation.Instance.ZoomScroll((0.2f) * Time.deltaTime);
			}
			
			if (Mathf.Abs (ControllerManager.Instance.Controller.xRotation) > 0.2f) {
				MapNavigation.Instance.FreeRotate(ControllerManager.Instance.Controller.xRotation * Time.deltaTime * 180.0f);
			}
			
			// Pad movement is in screen pixels at 150 per second, rounded to whole pixels. At a dt
			// of 0.02 each held direction adds 3 pixels.
			Vector2 movementAmount = new Vector3(0.0f, 0.0f);
			bool changed = false;
			if(ControllerManager.Instance.Controller.IsButtonDown(Controller.ButtonID.Left))
			{
				movementAmount.x = Time.deltaTime * -150.0f;
				changed = true;
			}
			if(ControllerManager.Instance.Controller.IsButtonDown(Controller.ButtonID.Right))
			{
				movementAmount.x = Time.deltaTime * 150.0f;
				changed = true;
			}
			if(ControllerManager.Instance.Controller.IsButtonDown(Controller.ButtonID.Up))
			{
				movementAmount.y = Time.deltaTime * 150.0f;
				changed = true;
			}
			if(ControllerManager.Instance.Controller.IsButtonDown(Controller.ButtonID.Down))
			{
				movementAmount.y = Time.deltaTime * -150.0f;
				changed = true;
			}
			
			// The object is given a screen point just off the centre of the screen, not a world
			// delta. It is only updated on frames where a direction is held.
			Vector2 position = new Vector2(Screen.width / 2.0f, Screen.height / 2.0f);
			movementAmount.x = Mathf.Round(movementAmount.x);
			movementAmount.y = Mathf.Round(movementAmount.y);
			position += movementAmount;
			
			if(changed)
				ReefBuilder.Instance.SetObjectPosition(ReefBuilder.Instance.CurrentSelectedObject, position);
			
			if(ControllerManager.Instance.Controller.IsButtonDown(Controller.ButtonID.LT))
			{
				ReefBuilder.Instance.RotateClockwise(Time.deltaTime * 50.0f);
			}
			if(ControllerManager.Instance.Controller.IsButtonDown(Controller.ButtonID.RT))
			{
				ReefBuilder.Instance.RotateCounterClockwise(Time.deltaTime * 50.0f);
			}
			MapNavigation.Instance.Mode = MapNavigation.CameraMode.Fixed;
		}
		
		// Runs in every input state. Going to UI restores the stored focus, and going to game
		// interaction first stores the current focus so it can be restored later.
		if(ControllerManager.Instance.Controller.IsButtonPressed(Controller.ButtonID.X))
		{
			if(GuiManager.Instance.InteractionMode == GuiManager.UIInteractionMode.GameInteraction)
			{
				GuiManager.Instance.InteractionMode = GuiManager.UIInteractionMode.UIInteraction;
				GuiManager.Instance.ControllerFocus = restoreFocus;
			}
			else
			{
				restoreFocus = GuiManager.Instance.ControllerFocus;
				GuiManager.Instance.InteractionMode = GuiManager.UIInteractionMode.GameInteraction;
			}

		}
	}

	/// <summary>
	/// Edge zones are 15 percent of the screen on each side; on a 1920-pixel-wide screen a cursor
	/// past x = 1632 pans right. Speed is a fixed 20 units per second along the camera's own axes
	/// and does not depend on user sensitivity.
	/// </summary>
	void ScrollDuringDrag()
	{
		float xAxis = 0.0f;
		float yAxis = 0.0f;
		float xThresh = Screen.width * 0.15f;
		float yThresh = Screen.height * 0.15f;
		Vector3 lookAt = Vector3.zero;

		if(Input.mousePosition.x > Screen.width - xThresh)
		{
			xAxis = 1.0f;
		}
		if(Input.mousePosition.x < xThresh)
		{
			xAxis = -1.0f;
		}
		if(Input.mousePosition.y > Screen.height - yThresh)
		{
			yAxis = 1.0f;
		}
		if(Input.mousePosition.y < yThresh)
		{
			yAxis = -1.0f;
		}
		Vector3 pointProposed = this.transform.position;
		Vector3 pointAdjust = new Vector3(xAxis * Time.deltaTime * (float)20.0, 0, yAxis * Time.deltaTime * 20.0f);
		pointAdjust = CameraWorld.ActiveWorldCamera.transform.TransformDirection(pointAdjust);
		pointAdjust.y = 0;
		pointProposed += pointAdjust;
		
		MoveFixedCamera(pointProposed);
	}

	/// <summary>
	/// Clamps x and z to the map bounds box and leaves y untouched. For example, with a bounds
	/// centre x of 0 and an extent of 50, an x of 60 becomes 50.
	/// </summary>
	private Vector3 ConstrainToBounds(Vector3 newPos)
	{
		if(newPos.x < (MapBounds.Instance.GetBounds.center.x - MapBounds.Instance.GetBounds.extents.x))
			newPos.x = (MapBounds.Instance.GetBounds.center.x - MapBounds.Instance.GetBounds.extents.x);

		if(newPos.x > (MapBounds.Instance.GetBounds.center.x + MapBounds.Instance.GetBounds.extents.x))
			newPos.x = (MapBounds.Instance.GetBounds.center.x + MapBounds.Instance.GetBounds.extents.x);

		if(newPos.z < (MapBounds.Instance.GetBounds.center.z - MapBounds.Instance.GetBounds.extents.z))
			newPos.z = (MapBounds.Instance.GetBounds.center.z - MapBounds.Instance.GetBounds.extents.z);

		if(newPos.z > (MapBounds.Instance.GetBounds.center.z + MapBounds.Instance.GetBounds.extents.z))
			newPos.z = (MapBounds.Instance.GetBounds.center.z + MapBounds.Instance.GetBounds.extents.z);

		return newPos;
	}

	/// <summary>
	/// Edge-of-screen panning. The step grows linearly from 0 at the inner edge of the 15 percent
	/// zone to 18 * MouseSensetivity at the screen border. It is applied per frame without
	/// Time.deltaTime, so the pan speed depends on the frame rate.
	/// </summary>
	void MouseNavigationUpdate()
	{
		if(inputState == InputState.Navigation)
		{
			// No panning happens while the cursor is over an object.
			if(CameraUI.Instance.CursorOverObject)
				return;
			
			float xThresh = Screen.width * 0.15f;
			float yThresh= Screen.height * 0.15f;
			Vector3 posAdjust = Vector3.zero;
			
			// right
			if(Input.mousePosition.x > Screen.width - xThresh)
			{
				// Example: with a width of 1000 the zone is 150 wide. At x = 925 the lerp factor
				// is 75 / 150 = 0.5, giving a step of 9 before sensitivity.
				float amount = Mathf.Lerp(18.0f, 0.0f, ((float)Screen.width - Input.mousePosition.x) / xThresh);
				posAdjust.z += UserPreferences.Instance.MouseSensetivity * amount;
			}
			
			// left
			if(Input.mousePosition.x < xThresh)
			{
				float amount = Mathf.Lerp(18.0f, 0.0f, Input.mousePosition.x / xThresh);
				posAdjust.z -= UserPreferences.Instance.MouseSensetivity * amount;
			}
			
			// up
			if(Input.mousePosition.y > Screen.height - yThresh)
			{
				float amount = Mathf.Lerp(18.0f, 0.0f, ((float)Screen.height - Input.mousePosition.y) / yThresh);
				posAdjust.x -= UserPreferences.Instance.MouseSensetivity * amount;
			}
			
			// down
			if(Input.mousePosition.y < yThresh)
			{
				float amount = Mathf.Lerp(18.0f, 0.0f, Input.mousePosition.y / yThresh);
				posAdjust.x += UserPreferences.Instance.MouseSensetivity * amount;
			}
			
			// Rotation values that differ by 4 are handled alike. Each branch turns posAdjust by
			// 90 or 180 degrees about the vertical axis, so each screen edge keeps panning toward
			// the same screen direction after the map has been rotated.
			int rot = MapNavigation.Instance.Rotation;
			if(rot == -1 || rot == 3)
			{
				float tmpZ = posAdjust.z;
				posAdjust.z = posAdjust.x;
				posAdjust.x = -tmpZ;
			}
			if(rot == -3 || rot == 1)
			{
				float tmpZ = posAdjust.z;
				posAdjust.z = -posAdjust.x;
				posAdjust.x = tmpZ;
			}
			if(rot == 2 || rot == -2)
			{
				posAdjust.z = -posAdjust.z;
				posAdjust.x = -posAdjust.x;
			}
			
			Vector3 cameraPositionAdjust = transform.position + posAdjust;
			
			cameraPositionAdjust.y = transform.position.y;
			
			transform.position = ConstrainToBounds(cameraPositionAdjust);
		}
	}
	
	/// <summary>
	/// Returns true when the first touch was used for navigation this frame. With no touches at
	/// all, it carries on any glide left over from the last release and returns false.
	/// </summary>
	bool TouchNavigationUpdate()
	{
		// inertial momentum from last drag
		if(Input.touchCount == 0)
		{	
			if(momentumStarted == false || snapToPosition)
				return false;
			
			if(currentMomentum == null || currentMomentum == Vector3.zero)
				return false;
			
			// Each frame the glide shrinks by a factor of 1 - 2 * dt and stops at a magnitude of
			// 0.015, where the position is saved. At a dt of 0.02, a momentum of 0.1 takes about
			// 47 frames to fade out.
			if(currentMomentum.Value.magnitude <= 0.015f)
			{
				momentumStarted = false;
				SetPositionDB();
				return false;
			}
			
			// Take the current momentum vector, and scale it down.
			currentMomentum = currentMomentum.Value * (1.0f - 2.0f * Time.deltaTime);
			
			// Adjust camera current position by the momentum, and 
			// restore the height.
			Vector3 cameraPositionAdjust = this.transform.position;
			// The delta is how far the ground point under the finger moved, so moving the camera
			// the opposite way keeps that ground point under the finger.
			cameraPositionAdjust -= currentMomentum.Value;
			
			cameraPositionAdjust.y = transform.position.y;
			cameraPositionAdjust = ConstrainToBounds(cameraPositionAdjust);
			// The touch and glide paths force the camera height to 3 after clamping, while the
			// paths that go through MoveFixedCamera keep the current height.
			cameraPositionAdjust.y = 3.0f;
			transform.position = cameraPositionAdjust;
			
			CancelCameraSnap();
			
			return false;
		}
		
		// Only the first touch is read. Update has already returned before this point on a real
		// device with more than one touch.
		Vector3 currentMouse = (Vector3)Input.touches[0].position;
		
		// start drag
		if(Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began)
		{
			// A touch that begins over a UI object, or while a modal window is open, never starts
			// a drag.
			if(CameraUI.Instance.TouchOverObject != null)
				return false;
			
			if(GuiManager.Instance.modalOwner != null)
				return false;
			
			// start drag
			navigationStarted = true;
			lastMousePosition = currentMouse;
			mouseDownPosition = currentMouse;
			startMousePosition = currentMouse;
			// A new queue for each drag keeps samples from an earlier drag out of this one's
			// momentum.
			momentumQueue = new Queue<Vector3>();
			return true;
		}
		// on hold
		else if(navigationStarted && Input.touches[0].phase == TouchPhase.Stationary)
		{
			// Holding still pushes zero deltas into the queue. After 5 still frames the average is
			// zero, so releasing then produces no glide.
			momentumQueue.Enqueue(Vector3.zero);
			if(momentumQueue.Count > momentumCountToAverage)
				momentumQueue.Dequeue();
			return true;
		}
		// drag
		else if(navigationStarted && Input.touches[0].phase == TouchPhase.Moved)
		{
			if(navigationStarted == false)
				return false;
			
			// convert mouse movement to world movement
			Vector3 intersectPosition = CameraWorld.ActiveWorldCamera.GetPointIntersectGroundPlane(currentMouse);	
			Vector3 lastIntersectPosition = CameraWorld.ActiveWorldCamera.GetPointIntersectGroundPlane(lastMousePosition);
			lastMousePosition = currentMouse;
			
			Vector3 cameraPositionAdjust = intersectPosition - lastIntersectPosition;
			
			Vector3 cameraPosition = this.transform.position;
			
			momentumQueue.Enqueue(cameraPositionAdjust);
			
			if(momentumQueue.Count > momentumCountToAverage)
				momentumQueue.Dequeue();
			
			// start dragging once moved past the threshold
			if(dragging == false)
				if((currentMouse - startMousePosition).sqrMagnitude > 0.1f)
				{
					dragging = true;
					GuiManager.Instance.AbortGuiTracking();
				}
			
			// adjust camera position by drag movement
			cameraPosition -= cameraPositionAdjust;
			cameraPosition.y = transform.position.y;
			cameraPosition = ConstrainToBounds(cameraPosition);
			cameraPosition.y = 3.0f;
			transform.position = cameraPosition;

			CancelCameraSnap();
			return true;
		}
		// stop drag 
		else if(navigationStarted && (Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled))
		{
			navigationStarted = false;
			dragging = false;
			
			momentumStarted = true;
			currentMomentum = Vector3.zero;
			// The remaining samples are averaged into the glide. For example, deltas of 0.2, 0.4
			// and 0 along x give a momentum of 0.2 along x. An empty queue leaves momentum at
			// zero, which stops the glide at the zero check.
			int totalSize = momentumQueue.Count;
			if(totalSize == 0) // drag never happened or under threshhold
				return false;
			
			// sum up the queue
			for(int i = 0; i < totalSize; i++)
				currentMomentum = currentMomentum + momentumQueue.Dequeue();
			
			// average 
			currentMomentum = currentMomentum / totalSize;
			
			// The position is saved at release and again when the glide stops.
			SetPositionDB();

			return true;
		}
		return false;
	}

	/// <summary>
	/// Moves the camera while keeping its view direction and distance. It measures the vector to
	/// the look-at point before the move, clamps the new position, then places the look-at point at
	/// the same offset, raised by offsetY.
	/// </summary>
	private void MoveFixedCamera(Vector3 newPosition, float offsetY=0)
	{
		MapNavigation.Instance.Mode = MapNavigation.CameraMode.Fixed;
		Vector3 direction = MapNavigation.Instance.lookAtPoint.position - transform.position;
		float distance = direction.magnitude;
		
		transform.position = ConstrainToBounds(newPosition);
		
		direction.Normalize();
		
		Vector3 newLookAt = transform.position + (direction * distance);
		newLookAt.y += offsetY;
		
		MapNavigation.Instance.SetCurrentLookAtPoint(newLookAt, true);
	}

	/// <summary>
	/// Handles keyboard panning, left-button drags that act like a touch drag, and glide after
	/// release, all in one call per frame. A drag press, move and release can all be handled in the
	/// same frame.
	/// </summary>
	void TouchStyleMouseNavigationUpdate()
	{
		if(Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.RightArrow) ||Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.Keypad4) || Input.GetKey(KeyCode.Keypad6) || Input.GetKey(KeyCode.Keypad8) || Input.GetKey(KeyCode.Keypad2))
		{
			// Keyboard movement cancels a pending snap. Its speed is 15 * 60 * MouseSensetivity
			// units per second along the camera's own axes.
			snapToPosition = false;
			
			Vector3 pointProposed = this.transform.position;
			float xAxis = 0.0f;
			float yAxis = 0.0f;
			
			if(Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.Keypad4))
			{
				xAxis = -15.0f;
			}
			if(Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.Keypad6))
			{
				xAxis = 15.0f;
			}
			if(Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.Keypad8))
			{
				yAxis = 15.0f;
			}
			if(Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.Keypad2))
			{
				yAxis = -15.0f;
			}
			
			Vector3 pointAdjust = new Vector3(xAxis * Time.deltaTime * UserPreferences.Instance.MouseSensetivity * 60.0f, 0, yAxis * Time.deltaTime * UserPreferences.Instance.MouseSensetivity * 60.0f);
			// Any noticeable keyboard pan while the tutorial is active completes the tutorial
			// step.
			if(SelviroTutorial.Instance.InTutorial && pointAdjust.sqrMagnitude > 0.01f)
			{
				SelviroTutorial.Instance.TutorialComplete("r2");
			}
			pointAdjust = CameraWorld.ActiveWorldCamera.transform.TransformDirection(pointAdjust);
			pointAdjust.y = 0;
			pointProposed += pointAdjust;
			pointProposed.y = this.transform.position.y;
			MoveFixedCamera(pointProposed);
		}
		
		Vector3 currentMouse = Input.mousePosition;
		
		// start drag
		if(Input.GetMouseButtonDown(0))
		{
			// The queue is rebuilt on every press, even when the press is then rejected over UI or
			// a modal. The matching release therefore sees an empty queue and starts no glide.
			momentumQueue = new Queue<Vector3>();
			if(CameraUI.Instance.CursorOverObject != null)
				return;
			
			if(GuiManager.Instance.modalOwner != null)
				return;
			
			// start drag
			navigationStarted = true;
			lastMousePosition = currentMouse;
			mouseDownPosition = currentMouse;
			startMousePosition = currentMouse;
			momentumStarted = false;
		}
		// on hold
		if(Input.GetMouseButton(0))
		{
			if(navigationStarted == false)
				return;
			
			// An unchanged mouse position counts as holding still and pushes a zero delta.
			if(currentMouse == lastMousePosition)
			{
				momentumQueue.Enqueue(Vector3.zero);
				if(momentumQueue.Count > momentumCountToAverage)
					momentumQueue.Dequeue();
				return;
			}
			
			// convert mouse movement to world movement
			Vector3 intersectPosition = CameraWorld.ActiveWorldCamera.GetPointIntersectGroundPlane(currentMouse);	
			Vector3 lastIntersectPosition = CameraWorld.ActiveWorldCamera.GetPointIntersectGroundPlane(lastMousePosition);
			lastMousePosition = currentMouse;
			
			Vector3 cameraPositionAdjust = intersectPosition - lastIntersectPosition;
			
			Vector3 cameraPosition = this.transform.position;
			
			momentumQueue.Enqueue(cameraPositionAdjust);
			
			if(momentumQueue.Count > momentumCountToAverage)
				momentumQueue.Dequeue();
			
			// start dragging once moved past the threshold
			if(dragging == false)
				if((currentMouse - startMousePosition).sqrMagnitude > 0.1f)
				{
					dragging = true;
					GuiManager.Instance.AbortGuiTracking();
				}
			
			// adjust camera position by drag movement
			cameraPosition -= cameraPositionAdjust;
			if(cameraPositionAdjust.sqrMagnitude > 0.1f && SelviroTutorial.Instance.InTutorial)
			{
				SelviroTutorial.Instance.TutorialComplete("r2");
			}
			// Unlike the touch path, this one keeps the current height and lets MoveFixedCamera
			// carry the look-at point along with the camera.
			cameraPosition = ConstrainToBounds(cameraPosition);
			cameraPosition.y = transform.position.y;
			MoveFixedCamera(cameraPosition);
			CancelCameraSnap();
		}
		// stop drag
		if(Input.GetMouseButtonUp(0))
		{
			navigationStarted = false;
			dragging = false;
			
			momentumStarted = true;
			currentMomentum = Vector3.zero;
			int totalSize = momentumQueue.Count;
			if(totalSize == 0) // drag never happened or under threshhold
				return;
			
			// sum up the queue
			for(int i = 0; i < totalSize; i++)
				currentMomentum = currentMomentum + momentumQueue.Dequeue();
			
			// average 
			currentMomentum = currentMomentum / totalSize;
			
			SetPositionDB();
		}
		
		// inertial momentum from last drag
		if(momentumStarted == false || snapToPosition)
			return;
		
		if(currentMomentum == null || currentMomentum == Vector3.zero)
			return;
		
		if(currentMomentum.Value.magnitude <= 0.015f)
		{
			momentumStarted = false;
			SetPositionDB();
			return;
		}
		
		currentMomentum = currentMomentum.Value * (1.0f - 2.0f * Time.deltaTime); // scale down
		
		Vector3 cameraPositionAdjust2 = this.transform.position;
		cameraPositionAdjust2 -= currentMomentum.Value;
		
		cameraPositionAdjust2.y = transform.position.y;
		cameraPositionAdjust2 = ConstrainToBounds(cameraPositionAdjust2);
		cameraPositionAdjust2.y = 3.0f;
		transform.position = cameraPositionAdjust2;
		CancelCameraSnap();

	}

	/// <summary>
	/// Restores the camera state for the current reef. When no position has been saved, the camera
	/// starts at the centre of the map bounds at its current height, and that position is stored at
	/// once. Missing rotation defaults to 0 and missing zoom to 1. The last-known values are
	/// recorded so that Update does not save again straight away.
	/// </summary>
	private void SetCamera()
	{
		Vector3 tmp = Vector3.zero;
		if(GameDatabase.Instance.CurrentReefDB.GetStringValue("MainCameraPosition", string.Empty) == string.Empty)
		{
			SerializeData dat = new SerializeData();
			tmp = MapBounds.Instance.GetBounds.center;
			tmp.y = transform.position.y;
			dat.SetVector3(tmp);
			GameDatabase.Instance.CurrentReefDB.SetStringValue("MainCameraPosition", dat.ToString());
		}
		else
		{
			SerializeData dat = GameDatabase.Instance.CurrentReefDB.GetSerializableString("MainCameraPosition");
			tmp = dat.GetVector3();
		}
		transform.position = tmp;
		momentumQueue = new Queue<Vector3>();
		float rot = GameDatabase.Instance.CurrentReefDB.GetFloatValue("MainCameraRotation", 0.0f);

		MapNavigation.Instance.SaveRotation = rot;
		lastRotation = rot;
		float zoomLev = GameDatabase.Instance.CurrentReefDB.GetFloatValue("MainCameraZoomLevel", 1.0f);
		
		MapNavigation.Instance.SetZoom(zoomLev);
		lastZoomLevel = zoomLev;
	}


	/// <summary>
	/// Returns false on every path, so the simulated-touch branch of Update always goes on to
	/// CheckButtonInput and TouchStyleMouseNavigationUpdate.
	/// </summary>
	bool MouseCheckButtons()
	{
		if(navigationStarted)
			return false;

		return false;

	}

	/// <summary>
	/// Handles taps on build objects and two-finger zoom. It returns true when it used the input,
	/// and Update then skips TouchNavigationUpdate. A tap on an object with no build object
	/// deselects but still falls through to navigation.
	/// </summary>
	bool TouchCheckButtons()
	{
		if(navigationStarted)
			return false;

		if (Utils.IsMousePressed())
		{
			if(CameraUI.Instance.TouchOverObject) //check if GUI object were tap
				return true;
			
			GameObject obj = CameraWorld.ActiveWorldCamera.TouchOverObject;
			if(obj)
			{
				// act on build object or parent build object components
				ReefBuildObject buildObj = obj.GetComponent<ReefBuildObject>();
				Transform tr = obj.transform.parent;
				// Walks up the parents until it finds a build object or reaches the root, so
				// tapping a child part acts on the object that owns it.
				while(tr != null && buildObj == null)
				{
					buildObj = tr.GetComponent<ReefBuildObject>();
					tr = tr.parent;
				}

				if(buildObj != null)
				{
					// drag
					if(ReefBuilder.Instance.CurrentDragObject == null)
					{
						// The found build object is compared with the selection. Only a second
						// tap on an already-selected object starts a drag.
						if(buildObj.gameObject == ReefBuilder.Instance.CurrentSelectedObject)
						{
							ReefBuilder.Instance.CurrentDragObject = buildObj.gameObject;
							ReefBuilder.Instance.IsDragObjectOld = true;
						}
						else //click
						{
							// select
							ReefBuilder.Instance.CurrentSelectedObject = buildObj.gameObject;
						}
					}
					// The tap counts as used even when a drag is already in progress and nothing
					// changes.
					return true;
				}
				else
				{
					ReefBuilder.Instance.CurrentSelectedObject = null; // deselect tower
				}
			}
		}
		// zoom check
		if(Input.touchCount == 2)
		{
			MapNavigation.Instance.Zoom();
			navigationStarted = false;
			return true;
		}

		return false;
	}

	public FishBehavior featuredFish;
	public FishBehavior droneFish;
	public PointOfInterest currentPOI;

	/// <summary>
	/// Uses a smooth camera at zoom 0.1. At most every 2 seconds of real time, it picks the nearest
	/// active point of interest by squared distance. Every frame it snaps toward droneFish, while
	/// UpdateCameraSnapping aims the view at the chosen point.
	/// </summary>
	void UpdatePointsOfInterest()
	{
		
		MapNavigation.Instance.Mode = MapNavigation.CameraMode.Smooth;
		MapNavigation.Instance.SetCameraLerpRates(0.05f, 0.1f);
		MapNavigation.Instance.SetZoom(0.1f);
		MapNavigation.Instance.IsDragging = false;

		// While a point is chosen and its 2-second window is still open, the scene search is
		// skipped.
		if(currentPOI != null && Time.realtimeSinceStartup < followFeatureTime)
		{
			if(droneFish != null)
			{
				Instance.SnapToPosition(droneFish.gameObject.transform.position);
				UpdateCameraSnapping();
			}
			return;
		}
		followFeatureTime = Time.realtimeSinceStartup + 2.0f;
		PointOfInterest[] points = FindObjectsOfType(typeof(PointOfInterest)) as PointOfInterest[];
		if(points != null)
		{
			currentPOI = null;
			float distance = float.MaxValue;
			
			foreach(PointOfInterest point in points)
			{
				if(!point.gameObject.activeInHierarchy)
					continue;
				if(currentPOI == null)
				{
					currentPOI = point;
					// Squared distances keep the same order as real distances without a square
					// root. Ties keep the point found first.
					distance = (currentPOI.transform.position - transform.position).sqrMagnitude;
				}
				else
				{
					float testDistance = (point.transform.position - transform.position).sqrMagnitude;
					if(testDistance < distance)
					{
						distance = testDistance;
						currentPOI = point;
					}
				}
			}
		}
		if(droneFish != null)
		{
			Instance.SnapToPosition(droneFish.gameObject.transform.position);
			UpdateCameraSnapping();
		}
	}

	/// <summary>
	/// Follows one random fish for 45 seconds of real time before choosing another. The drone fish
	/// is never kept as the featured fish. Clearing currentPOI here makes the points-of-interest
	/// style search again as soon as it is selected.
	/// </summary>
	void UpdateCameraControlsFollowFeature()
	{
		MapNavigation.Instance.SetCameraLerpRates(0.05f, 0.5f);
		MapNavigation.Instance.IsDragging = false;
		if(featuredFish == droneFish)
		{
			featuredFish = null;
		}
		currentPOI = null;;
		// Inside the follow window, the camera keeps snapping toward the featured fish each frame.
		// On the frame a new fish is chosen, no snap happens until the next frame.
		if(featuredFish != null && Time.realtimeSinceStartup < followFeatureTime)
		{
			if(featuredFish != null)
			{
				Instance.SnapToPosition(featuredFish.gameObject.transform.position);
				UpdateCameraSnapping();
			}
			return;
		}
		
		FishBehavior[] pointsFish = (FishBehavior[])FindObjectsOfType(typeof(FishBehavior));
		if(pointsFish == null)
			return;

		if(pointsFish.Length == 0)
			return;

		int index = 0;
		// Up to 100 random draws. Any style other than PremiumFish accepts the first draw. If no
		// fish with a cost of 1000 or more comes up, the last fish drawn is kept.
		for(int i = 0; i < 100; ++i)
		{
			index = UnityEngine.Random.Range(0, pointsFish.Length);
			featuredFish = pointsFish[index];
			bool cost = featuredFish.Cost >= 1000;
			if(currentCameraStyle == CameraStyle.PremiumFish)
			{
				if(cost)
					break;
			}
			else
			{
				break;
			}
		}

		if(featuredFish != null)
			followFeatureTime = Time.realtimeSinceStartup + 45.0f;

	}

	/// <summary>
	/// Does nothing unless the gestures user option is on. Each gesture event stops any drag or
	/// glide. Rotations turn the view by 5 degrees per event, vertical scrolls move the look-at
	/// height by scale / 100, and pinch in and out zoom by -scale and +scale.
	/// </summary>
	private void GestureControl(GestureUtils.Gesture gesture, float scale)
	{
		if(!GameDatabase.Instance.GetUserOption("gestures"))
			return;
		momentumStarted = false;
		navigationStarted = false;
		Utils.Log("Gesture: " + gesture + " Scale: " + scale);
		switch(gesture)
		{
			case(GestureUtils.Gesture.RotateCW):
			MapNavigation.Instance.RotateRight(5.0f);
			break;
			case(GestureUtils.Gesture.RotateCCW):
			MapNavigation.Instance.RotateLeft(5.0f);
			break;
			case(GestureUtils.Gesture.ScrollVertical):
			MapNavigation.Instance.LookAtHeightInterp += scale / 100.0f;
			break;
			case(GestureUtils.Gesture.PinchZoomOut):
			MapNavigation.Instance.ZoomScroll(scale);
			break;
			case(GestureUtils.Gesture.PinchZoomIn):
			MapNavigation.Instance.ZoomScroll(-scale);
			break;
		}
	}

	private void Start()
	{
		GuiManager.Instance.gestureEvents += GestureControl;
	}
	
	/// <summary>
	/// IsDragging is updated before the modal check, so it stays current while a modal is open. The
	/// modal check then stops all camera input, including the save on rotation change.
	/// </summary>
	private void Update ()
	{
		if(!started)
		{
			SetCamera();
			started = true;
		}
		
		MapNavigation.Instance.IsDragging = (navigationStarted || momentumStarted) && ReefBuilder.Instance.CurrentSelectedObject == null;
		
		if(GuiManager.Instance.modalOwner != null)
			return;

		if(lastRotation != MapNavigation.Instance.SaveRotation)
		{
			SetPositionDB();
			lastRotation = MapNavigation.Instance.SaveRotation;
		}
		
		if(!buildMode) {

			if(PlayerProfile.Instance != null)
			{
				// The flags are checked in this order and each true one overwrites the last. If
				// both camerapoi and camerafollow are set, for example, the style ends up as
				// FollowFish. With Stay, only the smooth mode is set.
				if(PlayerProfile.Instance.GetProfileBool("camerapoi"))
					currentCameraStyle = CameraStyle.PointsOfInterest;
				if(PlayerProfile.Instance.GetProfileBool("camerapremium"))
					currentCameraStyle = CameraStyle.PremiumFish;
				if(PlayerProfile.Instance.GetProfileBool("camerafollow"))
					currentCameraStyle = CameraStyle.FollowFish;
				if(PlayerProfile.Instance.GetProfileBool("camerastationary"))
					currentCameraStyle = CameraStyle.Stay;
			}

			MapNavigation.Instance.Mode = MapNavigation.CameraMode.Smooth;
			switch(currentCameraStyle)
			{
				case(CameraStyle.FollowFish):
				case(CameraStyle.PremiumFish):
				{
					UpdateCameraControlsFollowFeature();
					MapNavigation.Instance.LookAtHeightInterp -= Time.deltaTime;
					break;
				}
				case(CameraStyle.PointsOfInterest):
				{
					UpdatePointsOfInterest();
					MapNavigation.Instance.LookAtHeightInterp -= Time.deltaTime;
					break;
				}
			}
			return;
		}
		// Build mode clears the point of interest, so camera snapping looks at its own snap
		// target.
		currentPOI = null;

		if(ReefBuilder.Instance.CurrentDragObject != null || ReefBuilder.Instance.CurrentSelectedObject != null)
		{
			MapNavigation.Instance.Mode = MapNavigation.CameraMode.Smooth;
		}
		else
		{
			MapNavigation.Instance.Mode = MapNavigation.CameraMode.Fixed;
		}
		
		// While a build object is being dragged, edge scrolling is the only camera movement.
		if(ReefBuilder.Instance != null && ReefBuilder.Instance.CurrentDragObject != null) //scroll front & end if dragging tower to the side
		{
			ScrollDuringDrag();
			return;
		}
	
		// transition to low height when selecting tower/dragging tower
		if(ReefBuilder.Instance.CurrentSelectedObject != null || ReefBuilder.Instance.CurrentDragObject != null)
		{
			MapNavigation.Instance.LookAtHeightInterp -= Time.deltaTime;
		}
		
		// Multi-touch on a real device is left to the gesture events subscribed in Start.
		if(Utils.IsRealMobileDevice && Input.touchCount > 1)
		{
			return;
		}
		
		// A change of input style picks a new input state and shows or hides the cursor. Only the
		// controller style hides it.
		if(lastKnownStyle == UserPreferences.InputStyle.Undefined || lastKnownStyle != UserPreferences.Instance.InputType)
		{
			lastKnownStyle = UserPreferences.Instance.InputType;
			if(lastKnownStyle == UserPreferences.InputStyle.Controller)
			{
				Screen.showCursor = false;
				inputState = InputState.Navigation;
			}
			else
				Screen.showCursor = true;
			switch(lastKnownStyle)
			{
			case UserPreferences.InputStyle.Controller:
				inputState = InputState.Navigation;
				break;
			case UserPreferences.InputStyle.Mouse:
				inputState = InputState.Navigation;
				break;
			case UserPreferences.InputStyle.RealTouch:
				inputState = InputState.TouchStyle;
				break;
			case UserPreferences.InputStyle.PCSimulatedTouch:
				inputState = InputState.TouchStyle;
				break;
			}
		}
		
		MapNavigation.Instance.IsDragging = (navigationStarted || momentumStarted) && ReefBuilder.Instance.CurrentSelectedObject == null;
		// snap to selected tower or fish
		UpdateCameraSnapping();
		
		switch(lastKnownStyle)
		{
		case UserPreferences.InputStyle.Controller:
			ControllerNavigationUpdate();
			UpdateIndicator();
			break;
		case UserPreferences.InputStyle.RealTouch:
			if(TouchCheckButtons() == false)
				TouchNavigationUpdate();
			break;
		case UserPreferences.InputStyle.Mouse:
			// The mouse handlers run only while the cursor position is valid.
			if(Utils.IsMousePositionValid(Input.mousePosition))
			{
				CheckButtonInput();
				MouseNavigationUpdate();
				MouseScrollUpdate();
			}
			break;
		case UserPreferences.InputStyle.PCSimulatedTouch:
			if(Utils.IsMousePositionValid(Input.mousePosition))
			{
				if(MouseCheckButtons() == false)
				{
					CheckButtonInput();
					TouchStyleMouseNavigationUpdate();
				}
				MouseScrollUpdate();
			}
			break;
		}
	}
	
	/// <summary>
	/// Real-time deadline shared by both automatic camera styles. The fish style sets it 45 s ahead
	/// and the points-of-interest style sets it 2 s ahead.
	/// </summary>
	private float followFeatureTime = 0.0f;

	/// <summary>
	/// Writes the position, zoom and rotation into the current reef database. A full save runs only
	/// when nothing is selected or being dragged.
	/// </summary>
	private void SetPositionDB()
	{
		SerializeData dat = new SerializeData();
		Vector3 pos = transform.position;
		dat.SetVector3(pos);
		GameDatabase.Instance.CurrentReefDB.SetStringValue("MainCameraPosition", dat.ToString());
		GameDatabase.Instance.CurrentReefDB.SetFloatValue("MainCameraZoomLevel", MapNavigation.Instance.zoomLevel);
		GameDatabase.Instance.CurrentReefDB.SetFloatValue("MainCameraRotation", MapNavigation.Instance.SaveRotation);
		if(ReefBuilder.Instance.CurrentSelectedObject == null && ReefBuilder.Instance.CurrentDragObject == null) //save game
		{
			GameDatabase.Instance.Save(false);
		}
	}
}
