/*
 * Routes pointer, touch, controller and keyboard input to GuiObject components on a dedicated UI
 * layer, through a single scene-wide instance stored in Awake. Each Update finds the object under
 * the pointer by raycasting (MouseOverObject, which honours a focus object, a controller focus and
 * an auxiliary camera) and filters it by modal ownership and dialog state. It then turns changes
 * of object and button edges into OnInputEnter, OnInputMove, OnInputPress, OnInputRelease and
 * OnInputLeave calls, with timed repeats and delayed tooltips. Keys from a fixed key table go to
 * the text focus, else to every GuiObject under the modal owner, else to the key delegates. In
 * controller style, directional input moves controllerFocusObject to the nearest eligible
 * GuiObject and places a console cursor over it, and state such as lastGuiObject, buttonPressed
 * and the shared RaycastHit carries from one frame to the next.
 */
using UnityEngine;
using System;

[AddComponentMenu("User Interfaces/GUI Manager")]
public class GuiManager : MonoBehaviour
{
    /// <summary>
    /// GuiObject under the pointer at the end of the previous Update; comparing it with the current
    /// one is what triggers the enter and leave calls.
    /// </summary>
    public GuiObject lastGuiObject;
    /// <summary>
    /// While set, MouseOverObjectFromCamera clamps the pointer inside this object's collider and
    /// returns this object whether or not anything was hit, and Update asserts that the resolved
    /// object matches it.
    /// </summary>
    public GuiObject focusGuiObject;
    /// <summary>
    /// Receives all mapped keyboard input ahead of modal children and key delegates.
    /// </summary>
    public GuiObject textFocusGuiObject;
    /// <summary>
    /// True from the frame a press edge lands on a GuiObject until its release is delivered; a
    /// press that starts over nothing never sets it.
    /// </summary>
    public bool buttonPressed = false;
    /// <summary>
    /// Nearest UI-layer hit of the latest raycast, passed by reference to Recast, OnInputEnter and
    /// OnInputMove.
    /// </summary>
    private RaycastHit hit;
    static public GuiManager s_mgr;
    /// <summary>
    /// While set, only this object and its descendants receive pointer input and controller
    /// navigation; set it through SetModalOwner so the cached children and tracking stay in step.
    /// </summary>
    public GameObject modalOwner;
    public GameObject tooltipPrefab;
    public GameObject currentToolTip;
    private bool positionToolTip = false;
    public Camera auxCamera;
    private float lastRepeat;
    private GameObject controllerFocusObject;
    public GameObject consoleCursor;
    public GameObject projectionCursor;
    public GameObject mobileProjector;
    public enum UIInteractionMode { UIInteraction, GameInteraction, MouseSimulation }
    private UIInteractionMode mode = UIInteractionMode.GameInteraction;
    static public GuiManager Instance { get { return GuiManager.s_mgr; } }
    /// <summary>
    /// Layer index, not a mask; the raycasts shift it into a mask.
    /// </summary>
    public int guiLayer = Layers.UI;
    public int GUILayer { get { return guiLayer; } }
    /// <summary>
    /// Local z given to parented objects in SetupGuiGameObject.
    /// </summary>
    public float uiDepth = -0.1f;
    public float UIDepth { get { return uiDepth; } }
    public bool guiEnabled = true;
    private GUIInputStyle inputStyle = GUIInputStyle.Natural;
    private Projector projectionCursorProjector;
    private Vector3 touchStart;
    private Vector2 lastTouch1;
    private Vector2 lastTouch2;
    public enum GUIInputStyle
    {
        Natural,
        Controller
    }
    public GUIInputStyle InputStyle { get { return inputStyle; } set { inputStyle = value; } }
    /// <summary>
    /// Fills the key table walked each frame by FixedUpdate2; entries built with a character pair
    /// also produce KeyTyped, using the first character when shift is held and the second
    /// otherwise, while entries built from a key code alone report only press and release.
    /// </summary>
    private void BuildKeyMap()
    {
        map = new KeyMap[50];
        map[0] = new KeyMap(KeyCode.A, 'A', 'a');
        map[1] = new KeyMap(KeyCode.B, 'B', 'b');
        map[2] = new KeyMap(KeyCode.C, 'C', 'c');
        map[3] = new KeyMap(KeyCode.D, 'D', 'd');
        map[4] = new KeyMap(KeyCode.E, 'E', 'e');
        map[5] = new KeyMap(KeyCode.F, 'F', 'f');
        map[6] = new KeyMap(KeyCode.G, 'G', 'g');
        map[7] = new KeyMap(KeyCode.H, 'H', 'h');
        map[8] = new KeyMap(KeyCode.I, 'I', 'i');
        map[9] = new KeyMap(KeyCode.J, 'J', 'j');
        map[10] = new KeyMap(KeyCode.K, 'K', 'k');
        map[11] = new KeyMap(KeyCode.L, 'L', 'l');
        map[12] = new KeyMap(KeyCode.M, 'M', 'm');
        map[13] = new KeyMap(KeyCode.N, 'N', 'n');
        map[14] = new KeyMap(KeyCode.O, 'O', 'o');
        map[15] = new KeyMap(KeyCode.P, 'P', 'p');
        map[16] = new KeyMap(KeyCode.Q, 'Q', 'q');
        map[17] = new KeyMap(KeyCode.R, 'R', 'r');
        map[18] = new KeyMap(KeyCode.S, 'S', 's');
        map[19] = new KeyMap(KeyCode.T, 'T', 't');
        map[20] = new KeyMap(KeyCode.U, 'U', 'u');
        map[21] = new KeyMap(KeyCode.V, 'V', 'v');
        map[22] = new KeyMap(KeyCode.W, 'W', 'w');
        map[23] = new KeyMap(KeyCode.X, 'X', 'x');
        map[24] = new KeyMap(KeyCode.Y, 'Y', 'y');
        map[25] = new KeyMap(KeyCode.Z, 'Z', 'z');
        map[26] = new KeyMap(KeyCode.Alpha0, ')', '0');
        map[27] = new KeyMap(KeyCode.Alpha1, '!', '1');
        map[28] = new KeyMap(KeyCode.Alpha2, '@', '2');
        map[29] = new KeyMap(KeyCode.Alpha3, '#', '3');
        map[30] = new KeyMap(KeyCode.Alpha4, '$', '4');
        map[31] = new KeyMap(KeyCode.Alpha5, '%', '5');
        map[32] = new KeyMap(KeyCode.Alpha6, '^', '6');
        map[33] = new KeyMap(KeyCode.Alpha7, '&', '7');
        map[34] = new KeyMap(KeyCode.Alpha8, '*', '8');
        map[35] = new KeyMap(KeyCode.Alpha9, '(', '9');
        map[36] = new KeyMap(KeyCode.Period, '>', '.');
        map[37] = new KeyMap(KeyCode.Comma, '<', ',');
        map[38] = new KeyMap(KeyCode.Underscore, '_', '-');
        map[39] = new KeyMap(KeyCode.Minus, '_', '-');
        map[40] = new KeyMap(KeyCode.KeypadMinus, '-', '-');
        map[41] = new KeyMap(KeyCode.Equals, '+', '=');
        map[42] = new KeyMap(KeyCode.Backspace);
        map[43] = new KeyMap(KeyCode.Delete);
        map[44] = new KeyMap(KeyCode.KeypadEnter);
        map[45] = new KeyMap(KeyCode.Return);
        map[46] = new KeyMap(KeyCode.Tab);
        map[47] = new KeyMap(KeyCode.Space, ' ', ' ');
    }
    public UIInteractionMode InteractionMode
    {
        set
        {
            // Changing mode drops the tracked object and any held press without calling
            // OnInputLeave or OnInputRelease on it.
            mode = value;
            buttonPressed = false;
            disableNextUpdate = true;
            lastGuiObject = null;
        }
        get
        {
            return mode;
        }
    }
    public bool HasGameControllerCursor
    {
        get
        {
            return GameControllerCursor != null;
        }
    }
    public GameObject GameControllerCursor
    {
        get
        {
            // Returns projectionCursor on non-mobile devices when it is assigned; in every other
            // case mobileProjector is returned if assigned, and projectionCursor, possibly null,
            // if not.
            GameObject iPadCursor = mobileProjector;
            if ((!Utils.IsMobileDevice && projectionCursor != null) || mobileProjector == null)
            {
                return projectionCursor;
            }
            return iPadCursor;
        }
    }
    /// <summary>
    /// Uses this GameObject's own Camera component.
    /// </summary>
    public Vector3 MouseWorldPos { get { return MouseWorldPosFromCamera(camera); } }
    private Vector3 MouseWorldPosFromCamera(Camera cam)
    {
        Vector3 screenPos = Input.mousePosition;
        // On a real mobile device outside the editor the first touch replaces the mouse; with no
        // touch the screen point (0, 100) is used.
        if (Utils.IsMobileDevice &&
            Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
        {
            if (Input.touchCount == 0)
            {
                screenPos = Vector3.up*100;
            }
            else
            {
                screenPos = Input.GetTouch(0).position;
            }
        }

        // Sets the conversion depth to the camera's distance from the z = 0 plane; the result's z
        // is then forced to 0.
        screenPos.z = Mathf.Abs(cam.transform.position.z);
        Vector3 pos = cam.ScreenToWorldPoint(screenPos);
        pos.z = 0;
        if (focusGuiObject != null && focusGuiObject.gameObject.collider)
        {
            Vector3 c = focusGuiObject.gameObject.collider.bounds.center;
            Vector3 e = focusGuiObject.gameObject.collider.bounds.extents;
            // Clamps to 98% of the focus collider's half-size so the point stays just inside it;
            // with centre (0, 0) and extents (10, 5), an x of 14 becomes 9.8.
            e.x *= 0.98f;
            e.y *= 0.98f;
            pos.x = Mathf.Clamp(pos.x, c.x - e.x, c.x + e.x);
            pos.y = Mathf.Clamp(pos.y, c.y - e.y, c.y + e.y);
        }
        return pos;
    }
    /// <summary>
    /// Finds the UI-layer object under the pointer for one camera and, as side effects, stores the
    /// nearest hit in the hit field and, in controller game mode, moves projectionCursor.
    /// </summary>
    private GameObject MouseOverObjectFromCamera(Camera cam)
    {
        Vector3 pos = MouseWorldPosFromCamera(cam);
        // Moves the clamped point to the camera's z so a forward ray from it crosses the UI; this
        // ray is used only when a focus object is set.
        pos.z = cam.transform.position.z;
        Vector3 mousePos = Input.mousePosition;
        if (InputStyle == GUIInputStyle.Controller && HasGameControllerCursor &&
            InteractionMode == UIInteractionMode.GameInteraction)
        {
            // In controller game mode the pointer is the screen centre.
            mousePos.x = Screen.width/2f;
            mousePos.y = Screen.height/2f;
        }
        if (InputStyle == GUIInputStyle.Controller && consoleCursor != null)
        {
            if (InteractionMode == UIInteractionMode.UIInteraction || InteractionMode == UIInteractionMode.MouseSimulation)
            {
                float zPos = pos.z;

                // Undoes the half-scale offset Update applies when placing consoleCursor, so the
                // ray targets the focused object's position; a cursor at (2.5, -0.5) with scale
                // (1, 1) gives (2, 0).
                pos = consoleCursor.transform.position;
                Vector3 scale = consoleCursor.transform.localScale;
                pos.x -= scale.x/2;
                pos.y += scale.y/2;

                pos.z = zPos;
                mousePos = cam.WorldToScreenPoint(pos);
            }
        }

        Ray ray;
        if (focusGuiObject == null)
        {
            ray = cam.ScreenPointToRay(mousePos);
        }
        else
        {
            // A focus object bypasses the screen ray and casts straight along +z from the clamped
            // point.
            ray = new Ray(pos, Vector3.forward);
        }
        int guiMask = 1 << guiLayer;
        RaycastHit[] hits = Physics.RaycastAll(ray, float.MaxValue, guiMask);

        bool valid = false;
        float best = float.MaxValue;
        // Keeps the closest hit; on equal distances the earlier one stays.
        foreach (RaycastHit rh in hits)
        {
            if (rh.distance < best)
            {
                int hitLayer = 1 << rh.collider.gameObject.layer;
                if ((hitLayer & guiMask) != hitLayer)
                    continue;
                best = rh.distance;
                hit = rh;
                valid = true;
            }
        }
        if (InputStyle == GUIInputStyle.Controller && HasGameControllerCursor &&
           InteractionMode == UIInteractionMode.GameInteraction && projectionCursor != null)
        {
            // Casts against every layer except UI and moves projectionCursor to the nearest hit
            // point with its height fixed at 15.
            hits = Physics.RaycastAll(ray, float.MaxValue, ~guiMask);
            best = float.MaxValue;
            if (hits != null)
            {
                foreach (RaycastHit rh in hits)
                {
                    if (rh.distance < best)
                    {
                        best = rh.distance;
                        Vector3 point = rh.point;
                        point.y = 15;
                        if (projectionCursor != null)
                        {
                            projectionCursor.transform.position = point;
                        }
                    }
                }
            }
        }

        if (hits.Length > 0 && valid)
        {
            // Recast receives the stored hit by reference before it reaches the enter and move
            // callbacks.
            GuiObject guo = hit.collider.gameObject.GetComponent(typeof(GuiObject)) as GuiObject;
            if (guo)
            {
                guo.Recast(ref hit);
            }
            if (hit.collider)
            {
                if (focusGuiObject)
                {
                    return focusGuiObject.gameObject;
                }
                return hit.collider.gameObject;
            }
        }
        if (focusGuiObject)
        {
            return focusGuiObject.gameObject;
        }
        return null;
    }

    public GameObject ControllerFocus
    {
        get
        {
            return controllerFocusObject;
        }
        set
        {
            controllerFocusObject = value;
        }
    }
    public GameObject MouseOverObject
    {
        get
        {
            // The raycast runs even when controller focus overrides the result, so hit and the
            // projection cursor stay current.
            GameObject obj = MouseOverObjectFromCamera(camera);

            if (InputStyle == GUIInputStyle.Controller && controllerFocusObject != null &&
                InteractionMode == UIInteractionMode.UIInteraction)
            {
                return controllerFocusObject;
            }
            if (obj != null)
                return obj;

            // Falls back to auxCamera only when the main camera found nothing.
            if (auxCamera != null && obj == null)
                obj = MouseOverObjectFromCamera(auxCamera);
            return obj;
        }
    }
    public bool GuiEnabled { get { return guiEnabled; } set { guiEnabled = value; } }
    /// <summary>
    /// Returns false while a manager exists with the GUI disabled; with no manager it behaves as a
    /// plain GetKeyDown.
    /// </summary>
    static public bool IsKeyPressed(KeyCode code)
    {
        if (GuiManager.Instance != null && !GuiManager.Instance.GuiEnabled)
        {
            return false;
        }
        return Input.GetKeyDown(code);
    }
    public bool IsModal { get { return modalOwner != null; } }
    /// <summary>
    /// Objects on layer 0 are moved to the UI layer while others keep theirs; only parented objects
    /// get the UI depth, read from the singleton rather than this instance.
    /// </summary>
    public void SetupGuiGameObject(GameObject obj)
    {
        if (obj.layer == 0)
        {
            obj.layer = GUILayer;
        }
        if (obj.transform.parent != null)
        {
            Vector3 pos = obj.transform.localPosition;
            pos.z = GuiManager.Instance.UIDepth;
            obj.transform.localPosition = pos;
        }
    }

    private GuiObject[] modalChildren;
    public delegate void OnGestureCallback(GestureUtils.Gesture g, float scale);
    public OnGestureCallback gestureEvents;
    public delegate void KeyCallback(KeyCode code);
    public KeyCallback keyDownEvents;
    public KeyCallback keyUpEvents;
    /// <summary>
    /// Caches the owner's GuiObject children at call time for keyboard routing, so children added
    /// later get no keys until this is called again; pointer tracking is dropped without leave or
    /// release calls.
    /// </summary>
    public void SetModalOwner(GameObject obj)
    {
        modalOwner = obj;
        if (modalOwner != null)
        {
            modalChildren = modalOwner.GetComponentsInChildren<GuiObject>();
        }
        else
        {
            modalChildren = null;
        }
        lastGuiObject = null;
        disableNextUpdate = true;
        buttonPressed = false;
    }

    public GuiObject TextFocus { get { return textFocusGuiObject; } set { textFocusGuiObject = value; } }
    /// <summary>
    /// An object without a GuiObject component clears focus.
    /// </summary>
    public void SetFocus(GameObject obj)
    {
        if (obj != null)
        {
            focusGuiObject = obj.GetComponent<GuiObject>();
        }
        else
        {
            focusGuiObject = null;
        }
    }

    /// <summary>
    /// Moves the current tooltip once, on the first Update after it is created, because
    /// positionToolTip is set at creation and cleared here.
    /// </summary>
    void PositionToolTip(GuiObject guiObj)
    {
        if (currentToolTip == null)
        {
            positionToolTip = false;
            return;
        }

        if (!positionToolTip)
            return;

        Vector3 pos = guiObj.transform.position;

        Renderer guiRenderer = guiObj.renderer;
        if (guiRenderer == null)
        {
            // When the object has no renderer, the nearest ancestor renderer supplies the size for
            // the Above offset.
            for (Transform parent = guiObj.transform.parent; parent != null; parent = parent.parent)
            {
                if (parent.renderer != null)
                {
                    guiRenderer = parent.renderer;
                    break;
                }
            }
        }
        if (guiRenderer != null)
        {
            Bounds tt = currentToolTip.renderer.bounds;
            Utils.Log("tooltip bounds: " + tt.size);
            if (guiObj.location == GuiObject.TooltipLocation.Above)
            {
                // Above stacks the tooltip on the object: with an object half-height of 1 and a
                // tooltip half-height of 0.5, the centre rises by 1.5.
                pos.y += guiRenderer.bounds.extents.y + tt.extents.y;
            }
            if (guiObj.location == GuiObject.TooltipLocation.OnMouse)
            {
                pos = MouseWorldPos;
                pos.y += tt.extents.y;
            }
            Vector3 camPos = camera.transform.position;
            // Keeps the tooltip inside the orthographic view, whose half-width is orthographicSize
            // times aspect; with size 5, aspect 1.6, camera x 0 and tooltip half-width 2, an x of
            // 7.5 becomes 6.
            if (pos.x - tt.extents.x < camPos.x - ( camera.orthographicSize * camera.aspect ) )
            {
                pos.x = camPos.x - ( camera.orthographicSize * camera.aspect ) + tt.extents.x;
            }
            if (pos.x + tt.extents.x > camPos.x + ( camera.orthographicSize * camera.aspect ) )
            {
                pos.x = camPos.x + ( camera.orthographicSize * camera.aspect ) - tt.extents.x;
            }
            if (pos.y - tt.extents.y < camPos.y - camera.orthographicSize)
            {
                pos.y = camPos.y - camera.orthographicSize + tt.extents.y;
            }
            if (pos.y + tt.extents.y > camPos.y + camera.orthographicSize)
            {
                pos.y = camPos.y + camera.orthographicSize - tt.extents.y;
            }
        }
        else if (guiObj.location == GuiObject.TooltipLocation.OnMouse)
        {
            // Without any renderer only OnMouse changes the position; other locations keep the
            // object's own position.
            pos = MouseWorldPos;
        }
        // Places the tooltip 5 units along z from the camera.
        pos.z = camera.transform.position.z;
        pos.z += 5.0f;
        currentToolTip.transform.position = pos;
        Utils.Log("Position tooltip at: " + pos);

        positionToolTip = false;
    }

    /// <summary>
    /// Key table built in Awake; KeyMap is a struct, so wasPressed is updated in place through
    /// map[i].
    /// </summary>
    KeyMap[] map;

    bool disableNextUpdate;

    /// <summary>
    /// Ends tracking of the current object: an active press gets a release with false, then leave,
    /// then Abort, in that order.
    /// </summary>
    public void AbortGuiTracking()
    {
        if (lastGuiObject != null)
        {
            if (buttonPressed)
            {
                lastGuiObject.OnInputRelease(false);
            }
            lastGuiObject.OnInputLeave();
            lastGuiObject.Abort();
        }
        lastGuiObject = null;
    }

    /// <summary>
    /// Returns the closest eligible GuiObject whose direction from gui has a dot product with dir
    /// above angle, or null; Update passes 0.5, a cone of 60 degrees either side.
    /// </summary>
    public GameObject FindNearestGuiObject(GameObject gui, Vector3 dir, float angle = 0.4f)
    {
        GameObject found = null;
        float bestDist = float.MaxValue;
        Vector3 pos = gui.transform.position;
        Vector3 camPos = transform.position;

        dir.Normalize();
        GuiObject[] guis = (GuiObject[])GameObject.FindObjectsOfType(typeof(GuiObject));
        Utils.Assert(guis != null, "Couldn't find any Gui Objects");

        foreach (GuiObject go in guis)
        {
            if (go.CanAcceptControllerInput == false)
                continue;
            bool valid = true;
            GameObject realGO = go.gameObject;
            
            // Under a modal owner, only the owner itself and its descendants qualify.
            if (modalOwner != null)
            {
                valid = false;
                while (realGO != null)
                {
                    if (modalOwner == realGO)
                    {
                        valid = true;
                        break;
                    }
                    if (realGO.transform.parent == null)
                        break;
                    realGO = realGO.transform.parent.gameObject;
                }
            }
            else
            {
                // This starts at the parent, so the object's own DialogController is not checked.
                realGO = go.transform.parent != null ? go.transform.parent.gameObject : null;
                while (realGO != null)
                {
                    DialogController dg = realGO.GetComponent<DialogController>();
                    if (dg != null && !dg.IsThisDialogOpen)
                    {
                        valid = false;
                        break;
                    }
                    if (realGO.transform.parent == null)
                        break;
                    realGO = realGO.transform.parent.gameObject;
                }
            }
            if (!valid)
                continue;

            // Skips objects outside a box around this manager's position whose size comes from the
            // camera's orthographic size and aspect.
            Vector3 pos2 = go.transform.position;
            if (pos2.x < camPos.x - camera.orthographicSize * 2 ||
                pos2.x > camPos.x + camera.orthographicSize * 2)
                continue;
            if (pos2.y < camPos.y - camera.orthographicSize * camera.aspect ||
                pos2.y > camPos.y + camera.orthographicSize * camera.aspect)
                continue;

            Vector3 to = pos2 - pos;
            float dist = to.sqrMagnitude;
            // Zero distance excludes gui itself and objects at the same spot; a distance equal to
            // the best so far is still accepted.
            if (dist > bestDist || Mathf.Approximately(dist, 0))
                continue;
            to.Normalize();
            // Example: dir left and an offset of (-3, 1) normalise to a dot of about 0.95, which
            // passes 0.5, with a squared distance of 10.
            if (Vector3.Dot(to, dir) > angle)
            {
                bestDist = dist;
                found = go.gameObject;
            }
        }
        return found;
    }
    /// <summary>
    /// The last GuiManager to wake becomes Instance.
    /// </summary>
    void Awake()
    {
        GuiManager.s_mgr = this;
        BuildKeyMap();
    }

    /// <summary>
    /// One keyboard key: its characters for KeyTyped, whether it has any (charMap), and whether a
    /// press was reported so that a release can follow.
    /// </summary>
    private struct KeyMap
    {
        public KeyCode code;
        public char upperChar;
        public char lowerChar;
        public bool wasPressed;
        public bool charMap;
        public KeyMap(KeyCode code)
        {
            this.code = code;
            upperChar = ' ';
            lowerChar = ' ';
            wasPressed = false;
            charMap = false;
        }
        public KeyMap(KeyCode code, char up, char low)
        {
            this.code = code;
            upperChar = up;
            lowerChar = low;
            wasPressed = false;
            charMap = true;
        }
    };
    /// <summary>
    /// Delivers key events to exactly one target group, checked in order: the text focus, then
    /// every cached modal child, then the key delegates. For each table key, a GetKeyDown frame
    /// sends a press (plus KeyTyped for character keys) and sets wasPressed; the first later frame
    /// where GetKeyDown is false clears it and sends a release.
    /// </summary>
    void FixedUpdate2()
    {
        if (textFocusGuiObject != null)
        {
            bool isShifted = Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift);
            for (int i = 0; i < map.Length; i++)
            {
                if (Input.GetKeyDown(map[i].code))
                {
                    textFocusGuiObject.KeyPressed(map[i].code, isShifted);
                    if (map[i].charMap)
                        textFocusGuiObject.KeyTyped(isShifted ? map[i].upperChar : map[i].lowerChar);
                    map[i].wasPressed = true;
                }
                else if (map[i].wasPressed == true)
                {
                    map[i].wasPressed = false;
                    textFocusGuiObject.KeyReleased(map[i].code, isShifted);
                }
            }
        }
        else if (modalChildren != null)
        {
            bool isShifted = Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift);
            for (int i = 0; i < map.Length; i++)
            {
                if (Input.GetKeyDown(map[i].code))
                {
                    foreach (GuiObject go in modalChildren)
                    {
                        go.KeyPressed(map[i].code, isShifted);
                        if (map[i].charMap)
                            go.KeyTyped(isShifted ? map[i].upperChar : map[i].lowerChar);
                    }
                    map[i].wasPressed = true;
                }
                else if (map[i].wasPressed == true)
                {
                    map[i].wasPressed = false;
                    foreach (GuiObject go in modalChildren)
                    {
                        go.KeyReleased(map[i].code, isShifted);
                    }
                }
            }
        }
        else if (keyDownEvents != null || keyUpEvents != null)
        {
            for (int i = 0; i < map.Length; i++)
            {
                if (Input.GetKeyDown(map[i].code))
                {
                    if (keyDownEvents != null)
                    {
                        keyDownEvents(map[i].code);
                    }
                    map[i].wasPressed = true;
                }
                else if (map[i].wasPressed == true)
                {
                    map[i].wasPressed = false;
                    if (keyUpEvents != null)
                    {
                        keyUpEvents(map[i].code);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Controller cursors start hidden; Update shows them depending on input style and mode.
    /// </summary>
    void Start()
    {
        if (projectionCursor != null)
        {
            projectionCursorProjector = projectionCursor.GetComponent<Projector>();
        }
        if (HasGameControllerCursor)
        {
            GameControllerCursor.SetActive(false);
        }
    }

    /// <summary>
    /// Order matters: keyboard first, then cursor visibility, then hit testing and the filters that
    /// may null the target, then pointer callbacks, controller navigation and tooltip expiry, with
    /// lastGuiObject set last so the next frame can detect enter and leave.
    /// </summary>
    void Update()
    {
        // A disabled GUI skips everything, including keyboard routing and tooltip expiry.
        if ( !guiEnabled )
            return ;

        FixedUpdate2();

        if (InputStyle == GUIInputStyle.Controller)
        {
            if (InteractionMode == UIInteractionMode.GameInteraction && HasGameControllerCursor)
            {
                // Red marks the game cursor as over no GuiObject; it turns green further down once
                // one is resolved.
                GameControllerCursor.SetActive(true);
                if (GameControllerCursor.renderer != null)
                {
                    GameControllerCursor.renderer.material.color = Color.red;
                }
                if (projectionCursorProjector != null)
                {
                    projectionCursorProjector.material.color = Color.red;
                }
            }
            if (InteractionMode == UIInteractionMode.UIInteraction)
            {
                if (HasGameControllerCursor)
                {
                    GameControllerCursor.SetActive(false);
                }
                if (consoleCursor != null)
                {
                    consoleCursor.SetActive(true);
                }
            }
        }
        else
        {
            if (HasGameControllerCursor)
            {
                GameControllerCursor.SetActive(false);
            }
            if (consoleCursor != null)
            {
                consoleCursor.SetActive(false);
            }
        }
        GameObject mouseOverGameObject = MouseOverObject;
        // Objects outside the modal owner's hierarchy are treated as no hit.
        if (modalOwner != null && mouseOverGameObject != null)
        {
            bool valid = false;
            GameObject realGO = mouseOverGameObject;
            do
            {
                if (modalOwner == realGO)
                {
                    valid = true;
                    break;
                }
                if (realGO.transform.parent == null)
                    break;
                realGO = realGO.transform.parent.gameObject;
            } while (realGO != null) ;
            if (!valid)
            {
                mouseOverGameObject = null;
            }
        }
        GuiObject guiObject = null;
        if (mouseOverGameObject)
        {
            guiObject = mouseOverGameObject.GetComponent(typeof(GuiObject)) as GuiObject;
        }
        if (focusGuiObject != null)
        {
            Utils.Assert(focusGuiObject == guiObject, "Focus gui object is not what was resolved in the hit test. ");
        }
        // Objects in an animating dialog are ignored, as are objects in a closed dialog unless
        // IsActiveClosed is true.
        if (guiObject && guiObject.ParentDialog != null)
        {
            if (guiObject.ParentDialog.IsAnimating)
            {
                guiObject = null;
            }
            else if (!guiObject.ParentDialog.IsThisDialogOpen)
            {
                if (!guiObject.IsActiveClosed)
                {
                    guiObject = null;
                }
            }
        }
        // Below, isMouseButtonDown acts as the press edge and isMouseButtonPressed as the held
        // state, each combining the mouse and controller button A.
        bool isMouseButtonDown = ( Utils.IsMouseButtonDown() || ControllerManager.Instance.Controller.IsButtonPressed(Controller.ButtonID.A) );
        bool isMouseButtonPressed = ( Utils.IsMousePressed() || ControllerManager.Instance.Controller.IsButtonDown(Controller.ButtonID.A) );
        if (guiObject)
        {
            if (InputStyle == GUIInputStyle.Controller)
            {
                if (HasGameControllerCursor && GameControllerCursor.renderer != null)
                {
                    GameControllerCursor.renderer.material.color = Color.green;
                }
                if (projectionCursorProjector != null)
                {
                    projectionCursorProjector.material.color = Color.green;
                }
            }
            // On entering a new object, the old tooltip is destroyed, the old object gets
            // release(false) if pressed and then leave, the tooltip timer restarts only for
            // objects with tooltip text, and the repeat clock resets.
            if (lastGuiObject != guiObject)
            {
                if (currentToolTip)
                {
                    GameObject.DestroyObject(currentToolTip);
                    currentToolTip = null;
                }
                if (buttonPressed && lastGuiObject != null)
                {
                    lastGuiObject.OnInputRelease(false);
                }
                buttonPressed = false;
                if (lastGuiObject != null)
                {
                    lastGuiObject.OnInputLeave();
                }
                if (string.IsNullOrEmpty(guiObject.toolTip) == false)
                {
                    tooltipTimer.StopTimer();
                    tooltipTimer.Source = Timers.TimeSource.RealTime;
                    tooltipTimer.StartTimer();
                }
                else
                {
                    tooltipTimer.Reset(false, Timers.State.None);
                }
                guiObject.OnInputEnter(ref hit);
                lastRepeat = Time.realtimeSinceStartup;
            }
            // Runs before any tooltip is created this frame, so a new tooltip is placed on the
            // next Update and sits at x = 10000 until then.
            PositionToolTip(guiObject);
            // lastToolTip holds the text of the last shown tooltip and is cleared when the pointer
            // is over no GuiObject.
            if (!string.IsNullOrEmpty(lastToolTip) && lastToolTip == guiObject.toolTip)
            {
                tooltipTimer.StartTimer();
            }
            // Tooltips appear after toolTipDelay seconds of real time over the object, never on
            // mobile devices, and only while none is showing.
            if(!Utils.IsMobileDevice && tooltipTimer.ElapsedTime > toolTipDelay && currentToolTip == null && tooltipPrefab != null)
            {
                if (guiObject.customToolTip != null)
                {
                    currentToolTip = GameObject.Instantiate(guiObject.customToolTip,
                                                            Vector3.right * 10000,
                                                            Quaternion.identity) as GameObject;
                }
                else
                {
                    currentToolTip = GameObject.Instantiate(tooltipPrefab,
                                                            Vector3.right * 10000,
                                                            Quaternion.identity) as GameObject;
                }
                toolTipTime = Time.realtimeSinceStartup;
                Tooltip t = currentToolTip.GetComponent<Tooltip>();
                if (t)
                {
                    t.SetText(guiObject.toolTip, null);
                }
                positionToolTip = true;
                lastToolTip = guiObject.toolTip;
            }
            guiObject.OnInputMove(ref hit, isMouseButtonPressed);
            // Held repeats: the first waits twice RepeatRate and later ones wait one RepeatRate,
            // so with RepeatRate 0.1 presses arrive 0.2 s after the initial press, then every 0.1
            // s.
            if (!isMouseButtonDown && isMouseButtonPressed && guiObject.Repeatable)
            {
                float repeatDelay = (guiObject.DidRepeat) ? (guiObject.RepeatRate) : (guiObject.RepeatRate * 2.0f);

                if (Time.realtimeSinceStartup - lastRepeat > repeatDelay)
                {
                    lastRepeat = Time.realtimeSinceStartup;
                    guiObject.DidRepeat = true;
                    if (isMouseButtonDown == false)
                    {
                        guiObject.OnInputPress();
                    }
                }
            }
            // Press edge: buttonPressed is still false on that frame because it is only set at the
            // end of this block.
            if (isMouseButtonDown == true && buttonPressed == false)
            {
                lastRepeat = Time.realtimeSinceStartup;
                guiObject.OnInputPress();
            }
            // A release over the object that was pressed counts as a completed press and is
            // reported with true.
            if (buttonPressed && !isMouseButtonPressed)
            {
                if (currentToolTip)
                {
                    GameObject.DestroyObject(currentToolTip);
                    currentToolTip = null;
                }
                // In the editor an exception from OnInputRelease propagates; elsewhere it becomes
                // an assert naming the object, and buttonPressed is still cleared.
                if (Utils.IsUnityEditor)
                {
                    guiObject.OnInputRelease(true);
                    guiObject.DidRepeat = false;
                }
                else
                {
                    try
                    {
                        guiObject.OnInputRelease(true);
                        guiObject.DidRepeat = false;
                    }
                    catch (Exception e)
                    {
                        Utils.Assert(false, "OnInputRelease threw an exception: " + Utils.GameObjectPath(mouseOverGameObject) + " msg: " + e.Message + " at " + e.StackTrace);
                    }
                }
                buttonPressed = false;
            }
            else if (isMouseButtonDown == true)
            {
                // Only a press edge over this object sets buttonPressed.
                buttonPressed = isMouseButtonDown;
            }
        }
        else
        {
            lastToolTip = null;
            // When the pointer leaves all GuiObjects, the old object gets release(false) only if
            // the button was let go, and leave in every case.
            if (lastGuiObject)
            {
                if (buttonPressed && !isMouseButtonPressed)
                {
                    lastGuiObject.OnInputRelease(false);
                }
                lastGuiObject.OnInputLeave();
                lastGuiObject.DidRepeat = false;
            }
            if (currentToolTip)
            {
                GameObject.DestroyObject(currentToolTip);
                currentToolTip = null;
            }
            // Gestures are computed only on real mobile devices with a subscriber, touches present
            // and no GuiObject under the pointer; each result is reported with its scale.
            if (gestureEvents != null && Utils.IsRealMobileDevice && Input.touchCount > 0)
            {
                GestureUtils.GestureResult[] result = null;
                GestureUtils.Touch[] touches = new GestureUtils.Touch[Input.touchCount];
                int index = 0;
                Touch[] unityTouches = Input.touches;
                foreach (Touch touch in unityTouches)
                {
                    touches[index] = new GestureUtils.Touch(touch.position, touch.deltaPosition, touch.phase == TouchPhase.Began);
                    ++index;
                }
                bool wasComputed = GestureUtils.GetGesture(touches, out result);
                if (wasComputed && result != null)
                {
                    for (int i = 0; i < result.Length; ++i )
                    {
                        gestureEvents(result[i].gesture, result[i].scale);
                    }
                }
            }
        }
        if (InputStyle == GUIInputStyle.Controller && controllerFocusObject != null &&
           InteractionMode == UIInteractionMode.UIInteraction)
        {
            // Stick navigation moves at most once per 0.25 s while the stick is held past 0.5; a
            // centred stick zeroes lastRepeat so the next push moves at once, and arrow keys act
            // on key release without that limit.
            bool ready = (Time.realtimeSinceStartup - lastRepeat) > 0.25f;
            if (ControllerManager.Instance.Controller.xAxis > -0.5f &&
                ControllerManager.Instance.Controller.xAxis < 0.5f &&
                ControllerManager.Instance.Controller.yAxis > -0.5f &&
                ControllerManager.Instance.Controller.yAxis < 0.5f)
            {
                lastRepeat = 0;
            }
            if (Input.GetKeyUp(KeyCode.LeftArrow) || (ControllerManager.Instance.Controller.xAxis < -0.5f && ready))
            {
                GameObject nearestLeft = FindNearestGuiObject(controllerFocusObject, Vector3.left, 0.5f);
                if (nearestLeft != null)
                {
                    controllerFocusObject = nearestLeft;
                    lastRepeat = Time.realtimeSinceStartup;
                }
            }
            if (Input.GetKeyUp(KeyCode.RightArrow) || (ControllerManager.Instance.Controller.xAxis > 0.5f && ready))
            {
                GameObject nearestRight = FindNearestGuiObject(controllerFocusObject, Vector3.right, 0.5f);
                if (nearestRight != null)
                {
                    controllerFocusObject = nearestRight;
                    lastRepeat = Time.realtimeSinceStartup;
                }
            }
            if (Input.GetKeyUp(KeyCode.UpArrow) || (ControllerManager.Instance.Controller.yAxis > 0.5f && ready))
            {
                GameObject nearestUp = FindNearestGuiObject(controllerFocusObject, Vector3.up, 0.5f);
                if (nearestUp != null)
                {
                    controllerFocusObject = nearestUp;
                    lastRepeat = Time.realtimeSinceStartup;
                }
            }
            if (Input.GetKeyUp(KeyCode.DownArrow) || (ControllerManager.Instance.Controller.yAxis < -0.5f && ready))
            {
                GameObject nearestDown = FindNearestGuiObject(controllerFocusObject, Vector3.down, 0.5f);
                if (nearestDown != null)
                {
                    controllerFocusObject = nearestDown;
                    lastRepeat = Time.realtimeSinceStartup;
                }
            }
            // Places consoleCursor half its scale right and down from the focus and 0.5 lower in
            // z; MouseOverObjectFromCamera subtracts the same x and y offset.
            if (InputStyle == GUIInputStyle.Controller && consoleCursor != null)
            {
                Vector3 pos = controllerFocusObject.transform.position;
                Vector3 scale = consoleCursor.transform.localScale;
                pos.z -= 0.5f;
                pos.x += scale.x / 2;
                pos.y -= scale.y / 2;
                consoleCursor.transform.position = pos;
                consoleCursor.renderer.enabled = true;
            }
        }
        else if (InputStyle == GUIInputStyle.Controller && consoleCursor != null)
        {
            consoleCursor.renderer.enabled = false;
        }
        // Tooltips are destroyed 4 s of real time after they appear, whether or not the pointer
        // has moved.
        if (currentToolTip && Time.realtimeSinceStartup > toolTipTime + 4.0f)
        {
            GameObject.DestroyObject(currentToolTip);
            currentToolTip = null;
        }
        lastGuiObject = guiObject;
    }
    /// <summary>
    /// Measures hover time in real time and is restarted on entering an object that has tooltip
    /// text.
    /// </summary>
    private Timers.Elapsed tooltipTimer = new Timers.Elapsed();
    public float toolTipDelay = 1.0f;
    /// <summary>
    /// Creation time of currentToolTip, used for the 4 s limit.
    /// </summary>
    private float toolTipTime;
    private string lastToolTip;
}
