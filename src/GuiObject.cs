/*
 * Base component for GUI elements that take pointer, key and controller input. Each OnInput method
 * raises its matching event when it has subscribers, so subclasses that override them call base to
 * keep listeners informed. The key, controller and Recast hooks do nothing by default. It also
 * holds per-element tooltip, repeat and controller settings, and it caches the dialog that owns
 * it.
 */
using UnityEngine;

[AddComponentMenu("User Interfaces/GUI Object")]
public class GuiObject : MonoBehaviour
{

    // GuiObject Event Handling
    public delegate void ObjCallback();

    public event ObjCallback HoverStartEvent;

    public event ObjCallback HoverEndEvent;

    public event ObjCallback PressedEvent;

    public event ObjCallback ReleasedEvent;

    public event ObjCallback MovedEvent;

    // Tooltip Logic
    public string toolTip;

    public enum TooltipLocation
    {
        Above,
        OnMouse,
        Center
    }

    ;

    public TooltipLocation location;
    public GameObject customToolTip;

    //Repeat Logic

    private bool didRepeat;
    public float repeatRate;

    //Controller Logic

    public bool acceptControllerInput;

    // Dialog Ownership

    private DialogController parentDialog;
    private bool parentSearch;
    private bool activeClosed;

    #region Utilities

    /// <summary>
    /// Returns a point moved dist units from this object toward the GuiManager object, and a dist
    /// of about zero uses -UIDepth instead; without a GuiManager the offset runs along
    /// Vector3.back. Example: object at (0,0,0), manager at (0,0,-10) and dist 2 give direction
    /// (0,0,-1) and result (0,0,-2).
    /// </summary>
    public Vector3 InFrontOfPos(float dist)
    {
        Vector3 newPos = transform.position;

        Vector3 camPos = Vector3.back;

        if (GuiManager.Instance != null)
        {
            camPos = GuiManager.Instance.gameObject.transform.position - newPos;

            camPos.Normalize();

            if (Mathf.Approximately(dist, 0f))
            {
                dist = -GuiManager.Instance.UIDepth;
            }
        }

        camPos *= dist;

        newPos += camPos;

        return newPos;
    }

    public float RepeatRate
    {
        get { return repeatRate; }
    }

    public bool Repeatable
    {
        // Any rate other than about zero counts as repeatable.
        get { return !Mathf.Approximately(repeatRate, 0f); }
    }

    public bool DidRepeat
    {
        get { return didRepeat; }
        set { didRepeat = value; }
    }

    public DialogController ParentDialog
    {
        get
        {
            // parentSearch makes the lookup happen once, and a null result is cached too; after
            // that only the setter changes the answer.
            if (parentSearch)
            {
                return parentDialog;
            }
            else
            {
                parentDialog = DialogController.GetParentDialog (gameObject);
                parentSearch = true;
                return parentDialog;
            }

        }
        set
        {
            parentDialog = value;
            parentSearch = true;
        }
    }

    public bool IsActiveClosed
    {
        get { return activeClosed; }
        set { activeClosed = value; }
    }

    #endregion

    #region Event Methods

    public Vector3 InFrontOfLocal(GameObject parent, float dist)
    {
        // Adds this object's offset from parent onto the in-front point.
        Vector3 objPos = transform.position - parent.transform.position;

        return InFrontOfPos(dist) + objPos;
    }

    public virtual void Recast(ref RaycastHit hit)
    {
    }

    public virtual void OnInputEnter(ref RaycastHit hit)
    {
        // Each event is checked for null because raising one with no subscribers would throw.
        if (HoverStartEvent != null)
            HoverStartEvent();
    }

    public virtual void OnInputMove(ref RaycastHit hit, bool pressed)
    {
        if (MovedEvent != null)
            MovedEvent();
    }

    public virtual void OnInputLeave()
    {
        if (HoverEndEvent != null)
            HoverEndEvent();
    }

    public virtual void OnInputPress()
    {
        if (PressedEvent != null)
            PressedEvent();
    }

    public virtual void OnInputRelease(bool releasedOverObject)
    {
        if (ReleasedEvent != null)
            ReleasedEvent();
    }

    public virtual bool CanAcceptControllerInput
    {
        get { return acceptControllerInput; }
    }

    public virtual bool OnControllerAxis(Vector2 axis)
    {
        return false;
    }

    public virtual bool OnControllerButton(KeyCode button)
    {
        return false;
    }

    public virtual void KeyPressed(KeyCode key, bool shift)
    {
    }

    public virtual void KeyReleased(KeyCode key, bool shift)
    {
    }

    public virtual void KeyTyped(char c)
    {
    }

    public virtual void Abort()
    {
    }

    #endregion
}
