/*
 * Reads player input every frame and turns it into camera panning, zooming, rotation and selection
 * of world objects. The input style comes from user preferences: controller, mouse, real touch, or
 * the mouse acting as a touch. Update re-checks that style, advances any pending camera snap, and
 * handles the modal GUI case. It then hands off to that style's button handler and navigation
 * handler. The handler's own transform is the camera focus point, and most movement goes through
 * MoveFixedCamera, which clamps to the map bounds and shifts the look-at point with it. Shared
 * fields hold the drag state, a short queue of recent drag deltas that becomes momentum on
 * release, and a pending snap target. Gestures arrive through a callback registered in Start.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Responsesible for handling user input and controlling the input state
/// </summary>
public class InputHandler : MonoBehaviour
{
	//Determines how a user's actions are interpreted
	public enum InputState
	{
		/// <summary>
		/// Both touch styles, real and mouse-simulated, put the handler in this state when the
		/// style is applied in Update.
		/// </summary>
		TouchStyle, //Touch-style input
		Navigation, //Player is navigating the world
		SelectTower, //Currently selecting a tower
		UpgradeTower, //Path selection for a tower.
		MouseSelect,//Used to track what object is currently picked
		None//Controlling input flow manually
	};
	/// <summary>
	/// Cached scene instance, filled lazily by the Instance getter.
	/// </summary>
	private static InputHandler m_input;
	/// <summary>
	/// Set from the input style when it changes. A controller A press that selects an object
	/// changes it to SelectTower, and CancelSelection returns it to Navigation.
	/// </summary>
	private InputState inputState = InputState.None;
	private InputState prevState = InputState.None;
	public Indicator targetIndicator;
	public SelectableObject currentSelectable;
	private GamePushButton currentButton;
	private float scrollPosition;
	/// <summary>
	/// Compared with UserPreferences every frame; a difference reapplies cursor visibility and
	/// inputState. Because it starts at PCSimulatedTouch, a preference of PCSimulatedTouch causes
	/// no change on the first frame.
	/// </summary>
	private UserPreferences.InputStyle lastKnownStyle = UserPreferences.InputStyle.PCSimulatedTouch;
	private bool firstPress = true;
	/// <summary>
	/// Pending snap request, set by SnapToPosition and advanced by UpdateCameraSnapping. The drag
	/// and momentum paths clear it so the user's own movement takes over.
	/// </summary>
	private bool snapToPosition = false;
	/// <summary>
	/// Target of the current or last snap. SnapToPosition also uses it to drop repeated requests,
	/// and CancelCameraSnap resets it to zero.
	/// </summary>
	private Vector3 snapPosition = Vector3.zero;
	private Vector3 mouseDownPosition = Vector3.zero;
	/// <summary>
	/// Screen position of the previous drag sample. Each drag delta is measured between the
	/// ground-plane points under this position and under the current pointer.
	/// </summary>
	private Vector3 lastMousePosition = Vector3.zero;

	/// <summary>
	/// Restarted when a touch drag ends. Update requests a navigation reset once this reads more
	/// than 0.3 and no drag is in progress.
	/// </summary>
	private Timers.Elapsed elapsed = new Timers.Elapsed();
	private int tapCount = 0;
	/// <summary>
	/// Set on press or touch begin and cleared on release. Gestures and the two-finger zoom also
	/// clear it, so a pan does not continue after them.
	/// </summary>
	private bool navigationStarted = false;//Determines when the user starts navigation.
	/// <summary>
	/// Becomes true only once a drag has actually moved the camera. While true, the click and tap
	/// handlers ignore the release, so ending a drag does not also select whatever lies under the
	/// pointer.
	/// </summary>
	private bool isNavigating = false;
	/// <summary>
	/// Average of the queued drag deltas, taken on release. While momentumStarted is set, it decays
	/// each frame and is subtracted from the position.
	/// </summary>
	private Vector3? currentMomentum = null;
	private bool momentumStarted = false;
	/// <summary>
	/// Holds at most momentumCountToAverage recent drag deltas, the oldest dropped first.
	/// Stationary frames push zero vectors, so a pause before release weakens or cancels the
	/// momentum.
	/// </summary>
	private Queue<Vector3> momentumQueue;
	private int momentumCountToAverage = 5;
	/// <summary>
	/// Deferred clear of isNavigating, applied at the start of the next Update. This keeps
	/// isNavigating true through the release frame, so the button handlers in that frame still
	/// treat the release as the end of a drag.
	/// </summary>
	private bool resetNavigationState = false;
	
	//Return instance of InputHandler in scene, error if not found.
	public static InputHandler Instance
	{
		// Returns the cached instance if there is one. Otherwise it searches the scene with
		// FindObjectOfType and caches the result. If nothing is found, it logs an error and
		// returns null.
		get
		{
			if (m_input != null)
				return m_input;
			
			m_input = (InputHandler)FindObjectOfType(typeof(InputHandler));
			if (m_input != null)
				return m_input;
			
			Debug.LogError("An object is trying to access InputHandler, but no InputHandler was found in scene.");
			return null;
		}
	}
	
	/// <summary>
	/// Runs only when the "gestures" user option is on. It clears momentum and drag start first, so
	/// a gesture never mixes with a pan in progress. Each rotate gesture turns the map by 5, and a
	/// vertical scroll raises the look-at height by scale/100 (a scale of 50 adds 0.5). A pinch
	/// zooms by scale, negated for pinch-in.
	/// </summary>
	private void GestureControl(GestureUtils.Gesture gesture, float scale)
	{
		if(!GameDatabase.Instance.GetUserOption("gestures"))
		{
			return;
		}
		Utils.Log("Gesture: " + gesture + " Scale: " + scale);
		this.momentumStarted = false;
		this.navigationStarted = false;
		switch(gesture)
		{
			case GestureUtils.Gesture.RotateCW:
				MapNavigation.Instance.RotateRight(5);
				break;
			case GestureUtils.Gesture.RotateCCW:
				MapNavigation.Instance.RotateLeft(5);
				break;
			case GestureUtils.Gesture.ScrollVertical:
				MapNavigation.Instance.LookAtHeightInterp += scale/100.0f;
				break;
			case GestureUtils.Gesture.PinchZoomOut:
				{
					MapNavigation.Instance.ZoomScroll(scale);
				break;
				}
			case GestureUtils.Gesture.PinchZoomIn:
				{
					MapNavigation.Instance.ZoomScroll(-scale);
				break;
				}
		}
	}
	// Use this for initialization
	private void Awake () 
	{
		// Centers the handler on the map bounds horizontally while keeping its own height.
		Vector3 pos = MapBounds.Instance.GetBounds.center;
		pos.y = this.transform.position.y;
		this.transform.position = pos;
		// Created here because the release paths read the queue's Count even when no press has
		// happened since the level started.
		this.momentumQueue = new Queue<Vector3>();
	}
	
	void Start()
	{
		GuiManager.Instance.gestureEvents+=new GuiManager.OnGestureCallback(this.GestureControl);
	}
	
	// Update is called once per frame
	private void Update () 
	{
		// While objectives are shown, no input is processed at all, including camera snapping.
		if(UserInterface.Instance != null && UserInterface.Instance.HasObjectives)
		{
			return;
		}
		
		// Applies the reset requested in the previous frame; see resetNavigationState.
		if (resetNavigationState)
		{
			isNavigating = false;
			resetNavigationState = false;
		}
		
		// In the editor, RealTouch falls back to PCSimulatedTouch. The cursor is hidden only for
		// the controller style. Mouse and controller map to Navigation, and both touch styles map
		// to TouchStyle; any other style leaves inputState as it was.
		if (lastKnownStyle == UserPreferences.InputStyle.Undefined || lastKnownStyle != UserPreferences.Instance.InputType)
		{
			lastKnownStyle = UserPreferences.Instance.InputType;
			if (Utils.IsUnityEditor && lastKnownStyle == UserPreferences.InputStyle.RealTouch)
			{
				lastKnownStyle = UserPreferences.InputStyle.PCSimulatedTouch;
			}
			if(lastKnownStyle == UserPreferences.InputStyle.Controller)
			{
				Screen.showCursor = false;
				inputState = InputState.Navigation;
			}
			else
			{
				Screen.showCursor = true;
			}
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
		
		// MapNavigation treats the camera as dragging both during a drag and while momentum is
		// coasting.
		MapNavigation.Instance.IsDragging = IsNavigating || momentumStarted;
		// Runs before the modal check, so a snap keeps moving while a modal GUI is open.
		UpdateCameraSnapping();
	
		//Force some keyboard control
		if(GuiManager.Instance != null && GuiManager.Instance.IsModal)
		{
			if(LevelState.Instance.GetSelectedObject() != null)
			{
				if(lastKnownStyle == UserPreferences.InputStyle.PCSimulatedTouch ||
				   lastKnownStyle == UserPreferences.InputStyle.Mouse)
				{
					MapNavigation.Instance.LookAtHeightInterp -= Time.deltaTime;
					CheckButtonInput();
					MouseScrollUpdate();
				}
			}
			return;
		}
		
		//Don't allow input if more than one finger is touching the screen. Might be a multitouch gesture.
		if(Utils.IsRealMobileDevice && Input.touchCount > 1)
		{
			return;
		}
		// For RealTouch and PCSimulatedTouch, navigation runs only when the button check did not
		// consume the input. For PCSimulatedTouch, a consumed click also skips keyboard zoom and
		// rotation in that frame. The Mouse style runs every handler each frame.
		switch(lastKnownStyle)
		{
		case UserPreferences.InputStyle.Controller:
			ControllerCheckButtons();
			ControllerNavigationUpdate();
			UpdateIndicator();
			break;
		case UserPreferences.InputStyle.RealTouch:
			{
				if(!TouchCheckButtons())
				{
					TouchNavigationUpdate();
				}
				break;
			}
		case UserPreferences.InputStyle.Mouse:
			if(Utils.IsMousePositionValid(Input.mousePosition))
			{
				CheckButtonInput();
				MouseCheckButtons();
				MouseNavigationUpdate();
				MouseScrollUpdate();
			}
			break;
		case UserPreferences.InputStyle.PCSimulatedTouch:
			if(Utils.IsMousePositionValid(Input.mousePosition))
			{
				if(!MouseCheckButtons())
				{
					CheckButtonInput();
					TouchStyleMouseNavigationUpdate();
				}
				MouseScrollUpdate();
			}
			break;
		default:
			break;	
		}

		// The timer is restarted only when a touch drag ends; the simulated-touch release requests
		// the reset directly.
		if(!navigationStarted && elapsed.ElapsedTime > 0.3f)
		{
			resetNavigationState = true;
		}
	}
	
	/// <summary>
	/// Stops snapping and clamps the current position back into the map bounds. Zeroing
	/// snapPosition lets a later SnapToPosition to the same spot go through.
	/// </summary>
	public void CancelCameraSnap()
	{
		this.snapToPosition = false;
		this.snapPosition = Vector3.zero;
		this.transform.position = this.ConstrainToBounds(this.transform.position);
	}
	
	/// <summary>
	/// A request within 0.1 units of the current target is dropped, so selecting the same object
	/// again does not re-trigger the snap.
	/// </summary>
	public void SnapToPosition(Vector3 pos)
	{
		if((this.snapPosition - pos).magnitude < 0.1f)
		{
			return;
		}
		this.snapPosition = pos;
		this.snapToPosition = true;
	}
	
	public bool IsNavigating
	{
		get
		{
			return this.isNavigating;
		}
	}
	
	/// <summary>
	/// Each frame, moves a fraction deltaTime*2 of the remaining distance (about 3% at 60 fps) and
	/// lands exactly once within 0.1. The look-at point is the target raised: with a TowerBuilder
	/// present, y becomes 3 for a tower with fish and target y + 3 otherwise. Without a snap, the
	/// look-at override is released.
	/// </summary>
	private void UpdateCameraSnapping()
	{
		if(this.snapToPosition)
		{
			Vector3 curPos = this.transform.position;
			Vector3 dist = curPos - this.snapPosition;
			float mag = dist.magnitude;
			if(mag > 0.1f)
			{
				curPos = Vector3.Lerp(curPos, snapPosition, Time.deltaTime * 2.0f);
			}
			else
			{
				curPos = this.snapPosition;
				this.snapToPosition = false;
			}
			Vector3 lookPos = this.snapPosition;
			if(TowerBuilder.Current != null)
			{
				Tower tower = TowerBuilder.Current.CurrentTower;
				if(tower != null && tower.fish != null)
				{
					lookPos.y = 3.0f;
				}
				else
				{
					lookPos.y += 3.0f;
				}
			}
			MapNavigation.Instance.SetCurrentLookAtPoint(lookPos,true);
			this.MoveFixedCamera(curPos);
			this.transform.position = curPos;
			// Once the snap has landed, clears the target and clamps, as CancelCameraSnap does.
			if(this.snapToPosition == false)
			{
				this.CancelCameraSnap();
			}
		}
		else
		{
			MapNavigation.Instance.SetCurrentLookAtPoint(Vector3.zero,false);
		}
	}
	
	/// <summary>
	/// Runs after ControllerCheckButtons each controller frame, so a selectable assigned elsewhere
	/// is only seen by the next button check.
	/// </summary>
	private void UpdateIndicator()
	{
		currentSelectable = null;
	}
	
	/// <summary>
	/// Returns true when the click was consumed, which stops simulated-touch navigation in that
	/// frame. On release, a cursor over UI consumes the click. Every Shell hit along the ray is
	/// picked up. Otherwise the object under the cursor is tried as a selectable, then a
	/// collectible, then a useable, and the first match wins. Pressing the right mouse button
	/// cancels the selection.
	/// </summary>
	private bool MouseCheckButtons()
	{
		if(isNavigating)
		{
			return false;
		}
		if(Utils.IsMouseButtonReleased())
		{
			if(CameraUI.Instance.CursorOverObject)
			{
				return true;
			}
			Ray ray = CameraWorld.ActiveWorldCamera.camera.ScreenPointToRay(Input.mousePosition);
			// RaycastAll collects every collider along the ray, so every shell hit by the ray is
			// picked up, not only the nearest one.
			RaycastHit[] hits = Physics.RaycastAll(ray);	
			
			//Fire interactions
			bool handled = false;
			foreach(RaycastHit hit in hits)	
			{			
				Shell shell = hit.collider.GetComponent<Shell>();	
				if(shell)
				{
					shell.Pickup();	
					handled = true;
				}
			}
			if(handled)
			{
				return true;
			}
			
			GameObject cursorObj = CameraWorld.ActiveWorldCamera.CursorOverObject;
			if(cursorObj)
			{
				SelectableObject selectable = cursorObj.GetComponent(typeof(SelectableObject)) as SelectableObject;
				if(selectable)
				{
					LevelState.Instance.SelectObject(cursorObj);
					// Selecting an object also starts a camera snap to its position.
					SnapToPosition(cursorObj.transform.position);
					return true;
				}
				//MetaGame objects
				MetaGameCollectible metaSelectable = cursorObj.GetComponent(typeof(MetaGameCollectible)) as MetaGameCollectible;
				if(metaSelectable)
				{
					metaSelectable.Collect();
					return true;
				}
				MetaGameUseable metaUseable = cursorObj.GetComponent(typeof(MetaGameUseable)) as MetaGameUseable;
				if(metaUseable)
				{
					metaUseable.Use();
					return true;
				}
			}
		}
		if(Input.GetMouseButtonDown(1))
		{
			CancelSelection();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Mirrors MouseCheckButtons for a single touch, acting only when the touch ends. A touch over
	/// UI is consumed in every phase, which keeps TouchNavigationUpdate from running under UI.
	/// </summary>
	private bool TouchCheckButtons()
	{
		//Touch up to see if we click anything
		if(Input.touchCount == 1)
		{
			// While a drag is in progress a lift ends the drag and does not count as a tap.
			if(isNavigating)
			{
				return false;
			}
			if(CameraUI.Instance.TouchOverObject)
			{
				return true;
			}
			if(Input.touches[0].phase != TouchPhase.Ended)
			{
				return false;
			}
			Ray ray = CameraWorld.ActiveWorldCamera.camera.ScreenPointToRay(Input.touches[0].position);
			RaycastHit[] hits = Physics.RaycastAll(ray);	
			
			//Fire interactions
			bool handled = false;
			foreach(RaycastHit hit in hits)	
			{			
				Shell shell = hit.collider.GetComponent<Shell>();	
				if(shell)
				{
					shell.Pickup();	
					handled = true;
				}
			}
			if(handled)
			{
				return true;
			}
			
			// The object tried here is the world camera's cursor object, not a raycast from the
			// touch position.
			GameObject cursorObj = CameraWorld.ActiveWorldCamera.CursorOverObject;
			if(cursorObj)
			{
				SelectableObject selectable = cursorObj.GetComponent(typeof(SelectableObject)) as SelectableObject;
				if(selectable)
				{
					LevelState.Instance.SelectObject(cursorObj);
					SnapToPosition(cursorObj.transform.position);
					return true;
				}
				
				//Shell objects
				Shell shell = cursorObj.GetComponent(typeof(Shell)) as Shell;
				if(shell)
				{
					shell.Pickup();
					return true;
				}
				
				//MetaGame objects
				MetaGameCollectible metaSelectable = cursorObj.GetComponent(typeof(MetaGameCollectible)) as MetaGameCollectible;
				if(metaSelectable)
				{
					metaSelectable.Collect();
					return true;
				}
				MetaGameUseable metaUseable = cursorObj.GetComponent(typeof(MetaGameUseable)) as MetaGameUseable;
				if(metaUseable)
				{
					metaUseable.Use();
					return true;
				}
			}
		}
		// On a real device Update returns early for two touches, so this zoom branch is reached
		// only elsewhere.
		if(Input.touchCount == 2)
		{
			MapNavigation.Instance.Zoom();
			navigationStarted = false;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Skipped while a drag is in progress. Right-stick tilt beyond 0.2 rotates by
	/// xRotation*deltaTime*180: full tilt at 0.02 s gives 3.6. Releasing A with a selectable
	/// selects it in Navigation. With a focused button it runs the button's action instead, and
	/// otherwise it cancels the selection. B cancels from any state.
	/// </summary>
	private void ControllerCheckButtons()
	{
		if(navigationStarted)
		{
			return;
		}
		if(Mathf.Abs(ControllerManager.Instance.Controller.xRotation) > 0.2f)
		{
			SelviroTutorial.Instance.TutorialComplete("c2");
			MapNavigation.Instance.FreeRotate(ControllerManager.Instance.Controller.xRotation * Time.deltaTime * 180.0f);
		}
		if(GuiManager.Instance.MouseOverObject != null)
		{
			SelviroTutorial.Instance.TutorialComplete("c4");
		}
		if(ControllerManager.Instance.Controller.IsButtonReleased(Controller.ButtonID.A) && currentSelectable != null)
		{
			if(inputState == InputState.Navigation)
			{
				inputState = InputState.SelectTower;
				LevelState.Instance.SelectObject(currentSelectable.gameObject);
			}	
			else if(currentButton != null)
			{
				currentButton.DoButtonAction();
				inputState = InputState.Navigation;
				currentButton = null;
			}
			else
			{
				CancelSelection();	
			}
		}
		if(ControllerManager.Instance.Controller.IsButtonPressed(Controller.ButtonID.B))
		{
			CancelSelection();
		}
	}
	
	/// <summary>
	/// Zoom in fires on key press, while the minus keys zoom out on key release; F zooms out on
	/// press. Mouse buttons 4 and 3, the bracket keys, Q/E and Home/PageUp rotate by 45.
	/// </summary>
	private void CheckButtonInput()
	{
		//ZOOM
		if(Input.GetKeyDown(KeyCode.Plus) || Input.GetKeyDown(KeyCode.KeypadPlus) || Input.GetKeyDown(KeyCode.R) ||
		   Input.GetKeyDown(KeyCode.Equals) || Input.GetKeyDown(KeyCode.KeypadEquals))
		{
			MapNavigation.Instance.ZoomIn();
		}
		if(Input.GetKeyUp(KeyCode.Minus) || Input.GetKeyUp(KeyCode.Underscore) ||
		   Input.GetKeyUp(KeyCode.KeypadMinus) || Input.GetKeyDown(KeyCode.F))
		{
			MapNavigation.Instance.ZoomOut();
		}
		
		//Rotation
		if(Input.GetMouseButtonDown(4) || Input.GetKeyDown(KeyCode.LeftBracket) || Input.GetKeyDown(KeyCode.Q) ||
		   Input.GetKeyDown(KeyCode.Home))
		{
			MapNavigation.Instance.RotateLeft(45f);
		}
		if(Input.GetMouseButtonDown(3) || Input.GetKeyDown(KeyCode.RightBracket) || Input.GetKeyDown(KeyCode.E) ||
		   Input.GetKeyDown(KeyCode.PageUp))
		{
			MapNavigation.Instance.RotateRight(45f);
		}
		
		if(Input.GetKeyDown(KeyCode.M))
		{
			UserInterface.Instance.TogleMetaGameProgress();
		}
	}
	
	/// <summary>
	/// Ignored while the cursor is over UI. The scroll axis is divided by 48; holding Shift changes
	/// look-at height instead of zoom.
	/// </summary>
	private void MouseScrollUpdate()
	{
		if(!CameraUI.Instance.CursorOverObject)
		{
			if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
			{
				MapNavigation.Instance.LookAtHeightInterp += Input.GetAxis("Scroll") / 48.0f;
			}
			else {
				MapNavigation.Instance.ZoomScroll(Input.GetAxis("Scroll") / 48.0f);
			}
		}
	}
	
	/// <summary>
	/// Only acts in SelectTower, where the scroll axis moves a position clamped to 0 through 5 + (1
	/// - sensitivity)*5; a sensitivity of 0.4 gives a maximum of 8. The RadialUI maps that position
	/// to a button, and hover moves from the old button to the new one. A null result keeps
	/// currentButton unchanged.
	/// </summary>
	private void ScrollUpdate()
	{
		if(inputState == InputState.SelectTower)
		{
			float dif = Input.GetAxis("Scroll");
			if(currentButton == null && Mathf.Approximately(dif, 0))
			{
				return;
			}
			scrollPosition -= dif;
			
			if(scrollPosition < 0)
			{
				scrollPosition = 0;	
			}
			if(scrollPosition > 5 + (1.0f - UserPreferences.Instance.ScrollSensetivity)*5)
			{
				scrollPosition = 5 + (1.0f - UserPreferences.Instance.ScrollSensetivity)*5;	
			}
			
			RadialUI box = UserInterface.Instance.CurrentBuildContext.GetComponent<RadialUI>();	
			if(box == null)
			{
				Debug.LogError("No RadialUI script found on the current build context UI.");
				return;
			}
			GamePushButton newSelect = box.GetButtonForScroll(scrollPosition);	
			if(currentButton != newSelect)
			{
				if(currentButton != null)
				{
					currentButton.OnInputLeave();	
				}
				if(newSelect != null)
				{
					currentButton = newSelect;
					RaycastHit temp = new RaycastHit();
					currentButton.OnInputEnter(ref temp);
				}
			}
		}
	}
	
	/// <summary>
	/// Moves only in Navigation and in game interaction mode. Stick axes scale by
	/// deltaTime*sensitivity*1200: axis 0.5, dt 0.016, sensitivity 0.5 gives 4.8 units. The offset
	/// is turned into the camera's frame and flattened. The position is set directly, so the
	/// look-at point is not shifted as MoveFixedCamera would.
	/// </summary>
	private void ControllerNavigationUpdate()
	{
		if(inputState == InputState.Navigation && GuiManager.Instance.InteractionMode == GuiManager.UIInteractionMode.GameInteraction)
		{
			MapNavigation.Instance.Mode = MapNavigation.CameraMode.Fixed;
			Vector3 targetPos = this.transform.position;
			Vector3 offSet = new Vector3(ControllerManager.Instance.Controller.xAxis * Time.deltaTime * UserPreferences.Instance.MouseSensetivity * 1200.0f,0, 
				ControllerManager.Instance.Controller.yAxis * Time.deltaTime * UserPreferences.Instance.MouseSensetivity * 1200.0f);
			if(SelviroTutorial.Instance.InTutorial && offSet.sqrMagnitude > 0.01f)
			{
				SelviroTutorial.Instance.TutorialComplete("c1");
			}
			offSet = (CameraWorld.ActiveWorldCamera.transform.TransformDirection(offSet));
			offSet.y = 0;
			targetPos+= offSet;
			if(ControllerManager.Instance.Controller.IsButtonDown(Controller.ButtonID.LB))
			{
				SelviroTutorial.Instance.TutorialComplete("c3");
				MapNavigation.Instance.ZoomScroll(-0.2f * Time.deltaTime);
			}
			if(ControllerManager.Instance.Controller.IsButtonDown(Controller.ButtonID.RB))
			{
				SelviroTutorial.Instance.TutorialComplete("c3");
				MapNavigation.Instance.ZoomScroll(0.2f * Time.deltaTime);
			}
			targetPos.y = this.transform.position.y;
			this.transform.position = ConstrainToBounds(targetPos);
		}
		// X switches between game and UI interaction. Entering UI mode gives controller focus to a
		// GuiSetDefaultFocus object if the scene has one.
		if(ControllerManager.Instance.Controller.IsButtonPressed(Controller.ButtonID.X))
		{
			if(GuiManager.Instance.InteractionMode == GuiManager.UIInteractionMode.GameInteraction)
			{
				GuiManager.Instance.InteractionMode = GuiManager.UIInteractionMode.UIInteraction;
				GuiSetDefaultFocus focus = FindObjectOfType(typeof(GuiSetDefaultFocus)) as GuiSetDefaultFocus;
				if(focus)
				{
					GuiManager.Instance.ControllerFocus = focus.gameObject;
				}
			}
			else
			{
				GuiManager.Instance.InteractionMode = GuiManager.UIInteractionMode.GameInteraction;
			}
		}
	}
	
	/// <summary>
	/// Clamps x and z to the map bounds box and leaves y untouched. With center x 0 and extent 50,
	/// x = 62 becomes 50.
	/// </summary>
	private Vector3 ConstrainToBounds(Vector3 newPos)
	{
		if(newPos.x < MapBounds.Instance.GetBounds.center.x - MapBounds.Instance.GetBounds.extents.x)
		{
			newPos.x = MapBounds.Instance.GetBounds.center.x - MapBounds.Instance.GetBounds.extents.x;	
		}
		if(newPos.x > MapBounds.Instance.GetBounds.center.x + MapBounds.Instance.GetBounds.extents.x)
		{
			newPos.x = MapBounds.Instance.GetBounds.center.x + MapBounds.Instance.GetBounds.extents.x;	
		}
		if(newPos.z < MapBounds.Instance.GetBounds.center.z - MapBounds.Instance.GetBounds.extents.z)
		{
			newPos.z = MapBounds.Instance.GetBounds.center.z - MapBounds.Instance.GetBounds.extents.z;	
		}
		if(newPos.z > MapBounds.Instance.GetBounds.center.z + MapBounds.Instance.GetBounds.extents.z)
		{
			newPos.z = MapBounds.Instance.GetBounds.center.z + MapBounds.Instance.GetBounds.extents.z;	
		}
		return newPos;
	}
	
	/// <summary>
	/// The offset to the look-at point is measured before moving, then the look-at point is placed
	/// at that same offset from the clamped new position. This keeps view direction and distance;
	/// offsetY only raises the look-at point.
	/// </summary>
	private void MoveFixedCamera(Vector3 newPosition, float offsetY = 0.0f)
	{
		MapNavigation.Instance.Mode = MapNavigation.CameraMode.Fixed;
		Vector3 dir = MapNavigation.Instance.lookAtPoint.position - this.transform.position;
		float mag = dir.magnitude;
		this.transform.position = ConstrainToBounds(newPosition);
		dir.Normalize();
		Vector3 pos = this.transform.position + (dir * mag);
		pos.y += offsetY;
		MapNavigation.Instance.SetCurrentLookAtPoint(pos,true);
	}
	
	/// <summary>
	/// Edge scrolling needs Navigation state, a cursor not over UI and no open build context. Bands
	/// are 15% of the screen, and speed ramps from 0 at the inner edge to 18*sensitivity at the
	/// screen edge. On a 1000 px width, x = 970 gives lerp(18, 0, 0.2) = 14.4.
	/// </summary>
	private void MouseNavigationUpdate()
	{
		if(inputState == InputState.Navigation)
		{
			if(CameraUI.Instance.CursorOverObject)
			{
				return;
			}
			if(UserInterface.Instance.CurrentBuildContext != null)
			{
				return;
			}
			float edgeDistW = Screen.width * 0.15f;
			float edgeDistH = Screen.height * 0.15f;
			Vector3 offSet = Vector3.zero;
			if(Input.mousePosition.x > Screen.width - edgeDistW)
			{
				float percent = Mathf.Lerp(18.0f, 0.0f, (Screen.width - Input.mousePosition.x) / edgeDistW);
				offSet.z += UserPreferences.Instance.MouseSensetivity * percent;
			}
			if(Input.mousePosition.x < edgeDistW)
			{
				float percent = Mathf.Lerp(18.0f, 0.0f, (Input.mousePosition.x) / edgeDistW);
				offSet.z -= UserPreferences.Instance.MouseSensetivity * percent;
			}
			if(Input.mousePosition.y > Screen.height - edgeDistH)
			{
				float percent = Mathf.Lerp(18.0f, 0.0f, (Screen.height - Input.mousePosition.y) / edgeDistH);
				offSet.x -= UserPreferences.Instance.MouseSensetivity * percent;
			}
			if(Input.mousePosition.y < edgeDistH)
			{
				float percent = Mathf.Lerp(18.0f, 0.0f, (Input.mousePosition.y) / edgeDistH);
				offSet.x += UserPreferences.Instance.MouseSensetivity * percent;
			}
			// Map rotations in quarter turns swap or negate the offset axes, so a screen edge
			// keeps panning in the same on-screen direction after the map is turned.
			int rot = MapNavigation.Instance.Rotation;
			if(rot == -1 || rot == 3)
			{
				float z = offSet.z;
				offSet.z = offSet.x;
				offSet.x = -z;
			}
			else if(rot == -3 || rot == 1)
			{
				float z = offSet.z;
				offSet.z = -offSet.x;
				offSet.x = z;
			}
			else if(rot == 2 || rot == -2)
			{
				offSet.z = -offSet.z;
				offSet.x = -offSet.x;
			}
			
			offSet = this.transform.position + offSet;
			offSet.y = this.transform.position.y;
			MoveFixedCamera(offSet);
		}
		// When opposite keys are held, the later check wins: right over left, down over up. At 60
		// fps with sensitivity 1, each frame moves 15 units before the offset is turned into the
		// camera's frame.
		if(Input.GetKey(KeyCode.Keypad4) || Input.GetKey(KeyCode.A) || 
			Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.W) ||
			Input.GetKey(KeyCode.Keypad6) || Input.GetKey(KeyCode.Keypad8) || Input.GetKey(KeyCode.Keypad2) ||
			Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.UpArrow) || 
			Input.GetKey(KeyCode.DownArrow))
		{
			Vector3 offSet = this.transform.position;
			float xOffset = 0;
			float yOffset = 0;
			if(Input.GetKey(KeyCode.Keypad4) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
			{
				xOffset = -15.0f;
			}
			if(Input.GetKey(KeyCode.Keypad6) || Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
			{
				xOffset = 15.0f;
			}
			if(Input.GetKey(KeyCode.Keypad8) || Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
			{
				yOffset = 15.0f;
			}
			if(Input.GetKey(KeyCode.Keypad2) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
			{
				yOffset = -15.0f;
			}
			
			Vector3 offSetVec = new Vector3(xOffset * Time.deltaTime * UserPreferences.Instance.MouseSensetivity * 60.0f,0, 
				yOffset * Time.deltaTime * UserPreferences.Instance.MouseSensetivity * 60.0f);
			if(SelviroTutorial.Instance.InTutorial && offSetVec.sqrMagnitude > 0.1f)
			{
				SelviroTutorial.Instance.TutorialComplete("m1");
			}
			offSetVec = CameraWorld.ActiveWorldCamera.transform.TransformDirection(offSetVec);
			offSetVec.y = 0;
			offSet+= offSetVec;
			offSet.y = this.transform.position.y;
			MoveFixedCamera(offSet);
		}
	}
	
	/// <summary>
	/// Handles one touch per phase. With no touch, it coasts on momentum. On begin, it starts a
	/// drag, resets the queue and cancels any build selection. A stationary touch queues zero, and
	/// a moving touch pans by the ground-plane delta. On end or cancel, it averages the queue into
	/// momentum. Update ignores the returned value.
	/// </summary>
	private bool TouchNavigationUpdate()
	{
		if(Input.touchCount == 0)
		{
			if(momentumStarted && !this.snapToPosition)
			{
				
				if(!currentMomentum.HasValue || currentMomentum.Value == Vector3.zero)
				{
					return false;
				}
				if(currentMomentum.Value.magnitude <= 0.015f)
				{
					return false;	
				}
				// Each frame multiplies by 1 - 2*deltaTime, which is 0.968 at dt 0.016, and
				// coasting stops once the magnitude reaches 0.015.
				currentMomentum = currentMomentum.Value * (1000.0f - 2000.0f * Time.deltaTime)*0.001f;
				Vector3 newPos = this.transform.position;
				newPos -= currentMomentum.Value;
				newPos.y = this.transform.position.y;
				newPos = ConstrainToBounds(newPos);
				MoveFixedCamera(newPos);
				this.snapToPosition = false;
			}
			return false;	
		}
		Vector3 touchPos = Input.touches[0].position;
		if(Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began)
		{
			navigationStarted = true;
			lastMousePosition = touchPos;
			mouseDownPosition = touchPos;
			this.momentumQueue = new Queue<Vector3>();
			if(UserInterface.Instance.CurrentBuildContext != null)
			{
				CancelSelection();
			}
			return true;
		}
		if(navigationStarted && Input.touches[0].phase == TouchPhase.Stationary)
		{
			this.momentumQueue.Enqueue(Vector3.zero);
			if(this.momentumQueue.Count > this.momentumCountToAverage)
			{
				this.momentumQueue.Dequeue();
			}
			return true;
		}
		if(navigationStarted && Input.touches[0].phase == TouchPhase.Moved)
		{
			if(navigationStarted == false)
			{
				return false;
			}

			isNavigating = true;
			Vector3 touchWorldCoordNew = CameraWorld.ActiveWorldCamera.GetPointIntersectGroundPlane(touchPos);
			Vector3 touchWorldCoordOld = CameraWorld.ActiveWorldCamera.GetPointIntersectGroundPlane(lastMousePosition);
			lastMousePosition = touchPos;
			// The camera moves against the finger's ground movement, so the ground point under the
			// finger stays under it.
			Vector3 offSet = touchWorldCoordNew - touchWorldCoordOld;
			Vector3 targetPos = this.transform.position;
			
			if(SelviroTutorial.Instance.InTutorial && offSet.sqrMagnitude > 0.01f)
			{
				SelviroTutorial.Instance.TutorialComplete("t1");
			}
			this.momentumQueue.Enqueue(offSet);
			if(this.momentumQueue.Count > this.momentumCountToAverage)
			{
				this.momentumQueue.Dequeue();
			}
			targetPos -= offSet;
			targetPos.y = this.transform.position.y;
			targetPos = ConstrainToBounds(targetPos);
			MoveFixedCamera(targetPos);
			snapToPosition = false;
			return true;
		}
		if(navigationStarted)
		{
			if(Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled)
			{
				navigationStarted = false;
				momentumStarted = true;
				elapsed.StopTimer();
				elapsed.StartTimer();
				this.currentMomentum = Vector3.zero;
				// An empty queue leaves momentum at zero, so coasting ends at its zero check.
				// Deltas (1,0,0), (1,0,0) and (0,0,0) average to (0.667,0,0).
				int momCount = momentumQueue.Count;
				if(momCount == 0)
				{
					return false;
				}
				for(int i = 0; i < momCount; i++)
				{
					Vector3? val = this.currentMomentum;
					this.currentMomentum = val + this.momentumQueue.Dequeue();
				}
				Vector3? val2 = this.currentMomentum;
				this.currentMomentum = val2 / (float)momCount;
				return true;
			}
		}
		return false; 
	}
	
	/// <summary>
	/// Keyboard panning here is turned by MapNavigation's MovementCamera rather than the world
	/// camera. A press over UI resets the queue but starts no drag. Momentum coasting runs in the
	/// same call, right after any release.
	/// </summary>
	private void TouchStyleMouseNavigationUpdate()
	{
		if(Input.GetKey(KeyCode.Keypad4) || Input.GetKey(KeyCode.A) || 
			Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.W) ||
			Input.GetKey(KeyCode.Keypad6) || Input.GetKey(KeyCode.Keypad8) || Input.GetKey(KeyCode.Keypad2) ||
			Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.UpArrow) || 
			Input.GetKey(KeyCode.DownArrow))
		{
			Vector3 offSet = this.transform.position;
			float xOffset = 0;
			float yOffset = 0;
			if(Input.GetKey(KeyCode.Keypad4) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
			{
				xOffset = -15.0f;
			}
			if(Input.GetKey(KeyCode.Keypad6) || Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
			{
				xOffset = 15.0f;
			}
			if(Input.GetKey(KeyCode.Keypad8) || Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
			{
				yOffset = 15.0f;
			}
			if(Input.GetKey(KeyCode.Keypad2) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
			{
				yOffset = -15.0f;
			}
			
			Vector3 offSetVec = new Vector3(xOffset * Time.deltaTime * UserPreferences.Instance.MouseSensetivity * 60.0f,0, 
				yOffset * Time.deltaTime * UserPreferences.Instance.MouseSensetivity * 60.0f);
			if(SelviroTutorial.Instance.InTutorial && offSetVec.sqrMagnitude > 0.01f)
			{
				SelviroTutorial.Instance.TutorialComplete("m1");
			}
			offSetVec = MapNavigation.Instance.MovementCamera.transform.TransformDirection(offSetVec);
			offSetVec.y = 0;
			offSet+= offSetVec;
			offSet.y = this.transform.position.y;
			MoveFixedCamera(offSet);
		}
		Vector3 mousePos = Input.mousePosition;
		if(Utils.IsMouseButtonDown())
		{
			this.momentumQueue = new Queue<Vector3>();
			if(CameraUI.Instance.CursorOverObject != null)
			{
				return;
			}
			navigationStarted = true;
			if(UserInterface.Instance != null && UserInterface.Instance.CurrentBuildContext != null)
			{
				CancelSelection();
			}
			lastMousePosition = mousePos;
			mouseDownPosition = mousePos;
			momentumStarted = false;
		}
		if(Utils.IsMousePressed())
		{
			if(navigationStarted == false)
			{
				return;
			}
			float xDif = Mathf.Abs(mousePos.x - lastMousePosition.x);
			float yDif = Mathf.Abs(mousePos.y - lastMousePosition.y);
			
			// Until the camera first moves, movements under 10 px on both axes from the press
			// point are treated as stationary. This lets a click register without a pan.
			if(xDif < 10 && yDif < 10 && !this.isNavigating)
			{
				this.momentumQueue.Enqueue(Vector3.zero);
				if(this.momentumQueue.Count > this.momentumCountToAverage)
				{
					this.momentumQueue.Dequeue();
				}
				return;
			}
			Vector3 mouseWorldCoordNew = CameraWorld.ActiveWorldCamera.GetPointIntersectGroundPlane(mousePos);
			Vector3 mouseWorldCoordOld = CameraWorld.ActiveWorldCamera.GetPointIntersectGroundPlane(lastMousePosition);
			lastMousePosition = mousePos;
			Vector3 offSet = mouseWorldCoordNew - mouseWorldCoordOld;
			Vector3 targetPos = this.transform.position;
			
			// Deltas longer than about 7.75 units (squared length over 60) are shortened to length
			// 7, so a jump in the ground-plane hit cannot throw the camera far.
			if(offSet.sqrMagnitude > 60)
			{
				offSet.Normalize();
				offSet*=7;
			}
			if(SelviroTutorial.Instance.InTutorial && offSet.sqrMagnitude > 0.1f)
			{
				SelviroTutorial.Instance.TutorialComplete("m1");
			}
			
			targetPos -= offSet;
			this.momentumQueue.Enqueue(offSet);
			if(this.momentumQueue.Count > this.momentumCountToAverage)
			{
				this.momentumQueue.Dequeue();
			}
			targetPos = ConstrainToBounds(targetPos);
			targetPos.y = this.transform.position.y;
			MoveFixedCamera(targetPos);
			snapToPosition = false;
			isNavigating = true;
		}
		// Unlike the touch path, release requests the navigation reset directly instead of waiting
		// for the timer.
		if(Utils.IsMouseButtonReleased())
		{
			navigationStarted = false;
			resetNavigationState = true;
			momentumStarted = true;
			this.currentMomentum = Vector3.zero;
			int momCount = momentumQueue.Count;
			if(momCount == 0)
			{
				return;
			}
			for(int i = 0; i < momCount; i++)
			{
				Vector3? val = this.currentMomentum;
				this.currentMomentum = val + this.momentumQueue.Dequeue();
			}
			Vector3? val2 = this.currentMomentum;
			this.currentMomentum = val2 / (float)momCount;
		}
		if(!momentumStarted || snapToPosition)
		{
			return;
		}
		if(!currentMomentum.HasValue || currentMomentum.Value == Vector3.zero)
		{
			return;
		}
		if(currentMomentum.Value.magnitude <= 0.015f)
		{
			return;	
		}
		currentMomentum = currentMomentum.Value * (1000.0f - 2000.0f * Time.deltaTime)*0.001f;
		Vector3 newPos = this.transform.position;
		newPos -= currentMomentum.Value;
		newPos.y = this.transform.position.y;
		newPos = ConstrainToBounds(newPos);
		MoveFixedCamera(newPos);
		this.snapToPosition = false;
	}
	
    /// <summary>
    /// Returns to Navigation, drops the focused button, ends any tower hover, deselects, and stops
    /// snapping. snapPosition is kept, so a new snap request within 0.1 units of it is still
    /// ignored.
    /// </summary>
    private void CancelSelection()
    {
        inputState = InputState.Navigation;
        if(currentButton != null)
        {
            currentButton = null;
        }
		if(TowerBuilder.Current)
		{
            TowerBuilder.Current.OnHoverEnd();
		}
        LevelState.Instance.SelectObject(null);

		snapToPosition = false;
	}
}
