/*
 * Drives a UI panel through an open and close animation. OpenDialog and CloseDialog set the state
 * and restart an interval timer, and Update moves, scales or fades the object each frame from the
 * timer's progress until slideIn ends in Open or slideOut ends in Closed. Opening saves the
 * GuiManager focus and interaction mode and claims modal ownership, and closing restores them and
 * releases ownership. Positions come from an attached AutoPosition and are recomputed whenever the
 * display style changes, with the slide start point offset by a per-aspect distance. Static
 * helpers find dialogs in the scene or among an object's ancestors.
 */
using UnityEngine;

public class DialogController : MonoBehaviour
{
    /// <summary>
    /// Shared signature for the open, closed and animating events and for the one-shot callback
    /// passed to CloseDialog.
    /// </summary>
    public delegate void ClosedCallback();
    public event ClosedCallback DialogOpenEvent;
    public event ClosedCallback DialogClosedEvent;
    /// <summary>
    /// Raised from Update on every frame the state is anything other than Open or Closed.
    /// </summary>
    public event ClosedCallback DialogAnimatingEvent;

    /// <summary>
    /// Update only acts on slideIn and slideOut, which advance to Open and Closed when the timer
    /// finishes.
    /// </summary>
    public enum state
    {
        slideIn,
        slideOut,
		hold,
        Open,
        Closed,
    }

    public enum AnimationEffect
    {
        SlideDown,
        SlideUp,
        SlideLeft,
        SlideRight,
        Fade,
        Zoom,
        ZoomFade
    }
    public AnimationEffect animationStyle;
    /// <summary>
    /// Duration handed to the Timers.Interval created in Start, so it sets the length of both the
    /// open and the close animation.
    /// </summary>
    public float rate = .75f;
    /// <summary>
    /// Default slide offset. Start copies it into any override distance left at zero, and
    /// SlideDistance falls back to it for display styles that have no override.
    /// </summary>
    public float distance = 30;
    public state current = state.Closed;
    /// <summary>
    /// Resting position of the open dialog, set from AutoPosition.GetPosition by UpdatePositions.
    /// </summary>
    public Vector3 landscapePos;
    public Vector3 portraitPos;
    public Timers.Interval timer;
    /// <summary>
    /// Chooses whether landscapePos and start are applied to transform.localPosition or
    /// transform.position. UpdatePositions overwrites it from AutoPosition.
    /// </summary>
    public bool localPos;
    /// <summary>
    /// Display style the positions were last computed for. Starting at None makes the first
    /// UpdatePositions call compute, unless the screen also reports None.
    /// </summary>
    ScreenManager.DisplayStyle currentStyle = ScreenManager.DisplayStyle.None;
    public bool isModal = true;
    /// <summary>
    /// Scale captured in Start after any AutoScalar baseline call. It is the full-size end of the
    /// zoom animations.
    /// </summary>
    public Vector3 startScale;
    /// <summary>
    /// Per-aspect slide distances chosen by SlideDistance. A zero value means the dialog uses
    /// distance instead, which Start applies once.
    /// </summary>
    public float overrideDistance43;
    public float overrideDistance54;
    public float overrideDistance32;
    public float overrideDistance169;
    public float overrideDistance1610;
    public float overrideDistance1016;
    public float overrideDistance916;
    public float overrideDistance45;
    public float overrideDistance34;
    public float overrideDistance23;
    /// <summary>
    /// When false, both CloseDialog overloads return without doing anything, so the dialog stays
    /// up.
    /// </summary>
    public bool okToClose = true;
    /// <summary>
    /// Persistent dialogs are not opened automatically in Start, and they are kept rather than
    /// destroyed when a close finishes.
    /// </summary>
    public bool persistent;
    /// <summary>
    /// One-shot callback from CloseDialog(callback). Update invokes it and clears it when the close
    /// animation ends.
    /// </summary>
    ClosedCallback closedCallback;
    /// <summary>
    /// Point a slide animation starts from when opening and ends at when closing. It is
    /// landscapePos plus SlideDistance on the side the dialog slides in from.
    /// </summary>
    public Vector3 start;
    /// <summary>
    /// Copy of timer.T, refreshed every Update.
    /// </summary>
    public float time;
    /// <summary>
    /// Controller focus and interaction mode are captured by OpenDialog and handed back to
    /// GuiManager by CloseDialog.
    /// </summary>
    GameObject restoreFocus;
    public GuiManager.UIInteractionMode restoreInteraction = GuiManager.UIInteractionMode.GameInteraction; 
	public SoundEffect.Effect openEffect = SoundEffect.Effect.DialogOpen;
	public SoundEffect.Effect closeEffect = SoundEffect.Effect.DialogClose;
	AutoPosition autoPosition;
    /// <summary>
    /// Set to a dialog when it is enabled and cleared when any dialog is disabled. With several
    /// dialogs it holds whichever was enabled last, or null.
    /// </summary>
    public static DialogController s_DlgController;

    public static DialogController Instance
    {
        get
        {
            return s_DlgController;
        }
    }

    /// <summary>
    /// True when GuiManager reports IsModal, or when any DialogController in the scene is Open or
    /// still sliding in. Dialogs that are closing don't count. Each access runs a FindObjectsOfType
    /// scan.
    /// </summary>
    public static bool IsADialogOpen
    {
        get
        {
            if (GuiManager.Instance != null && GuiManager.Instance.IsModal)
            {
                return true;
            }

            DialogController[] dialogs = (DialogController[])FindObjectsOfType(typeof(DialogController));
            if (dialogs == null)
            {
                return false;
            }

            foreach (DialogController d in dialogs)
            {
                if (d.current == state.Open || d.current == state.slideIn)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public bool IsOkToClose
    {
        get
        {
            return okToClose;
        }
        set
        {
            okToClose = value;
        }
    }
    /// <summary>
    /// Asks every DialogController in the scene to close. Dialogs already closing or closed, or
    /// with IsOkToClose false, ignore the request.
    /// </summary>
    public static void CloseAllDialogs()
    {
        DialogController[] dialogs = (DialogController[])FindObjectsOfType(typeof(DialogController));
        if (dialogs == null)
        {
            return;
        }

        foreach (DialogController d in dialogs)
        {
            d.CloseDialog();
        }
    }

    /// <summary>
    /// Checks only the dialog held in s_DlgController, and only the fully Open state, whereas
    /// IsADialogOpen also counts slideIn.
    /// </summary>
    public static bool IsDialogOpen
    {
        get
        {
            if (s_DlgController == null)
            {
                return false;
            }
            if (s_DlgController.current == state.Open)
            {
                return true;
            }
            return false;
        }
    }

    public bool IsThisDialogOpen
    {
        get
        {
            return current == state.Open;
        }
    }

    /// <summary>
    /// Closes the nearest dialog at or above obj, for example from a button inside the dialog's
    /// hierarchy. Does nothing when there is none.
    /// </summary>
    public static void CloseParentDialog(GameObject obj)
    {
        DialogController dc = GetParentDialog(obj);
        if (dc != null)
        {
            dc.CloseDialog();
        }
    }

    /// <summary>
    /// Walks up from obj itself through its parents and returns the first DialogController found.
    /// Returns null when obj is null or the root is reached without finding one.
    /// </summary>
    public static DialogController GetParentDialog(GameObject obj)
    {
        while (obj != null)
        {
            DialogController dc = obj.GetComponent<DialogController>();
            if (dc != null)
            {
                return dc;
            }

            if (obj.transform.parent == null)
            {
                return null;
            }
            obj = obj.transform.parent.gameObject;
        }
        return null;
    }

    /// <summary>
    /// Starts the close animation. It is ignored while the dialog is already closing or closed, or
    /// when closing is disallowed.
    /// </summary>
    public void CloseDialog()
    {
        switch (current)
        {
            case state.slideOut:
            case state.Closed:
                return;
        }

        if (!IsOkToClose)
        {
            return;
        }

		// Listeners hear of the close before focus and interaction are restored and before the
		// slide-out begins.
		if( DialogClosedEvent != null )
		{
			DialogClosedEvent();
		}
    	
   
        GuiManager.Instance.ControllerFocus = restoreFocus;
        GuiManager.Instance.InteractionMode = restoreInteraction;
        current = state.slideOut;
        // Restarting the timer makes Update run the slide-out from the timer's start, ending in
        // Closed and, unless the dialog is persistent, destruction.
        timer.StartTimer();
		
        if (GuiManager.Instance != null && isModal)
        {
            GuiManager.Instance.SetModalOwner(null);
        }
		
        if ( SoundEffect.Instance != null )
        {
            SoundEffect.Instance.Play( closeEffect );
        }
    }


    /// <summary>
    /// Same as CloseDialog, but it stores callback to run in Update once the close animation
    /// finishes. In this overload DialogClosedEvent fires last, after the sound.
    /// </summary>
    public void CloseDialog(ClosedCallback callback)
    {
        switch (current)
        {
            case state.slideOut:
            case state.Closed:
                return;
        }

        if (!IsOkToClose)
        {
            return;
        }

		
        GuiManager.Instance.ControllerFocus = restoreFocus;
        GuiManager.Instance.InteractionMode = restoreInteraction;
        // Replaces any callback from an earlier call. Update clears it after invoking it.
        closedCallback = callback;
        current = state.slideOut;
        timer.StartTimer();
 
        if (GuiManager.Instance != null && isModal)
        {
            GuiManager.Instance.SetModalOwner(null);
        }

        if ( SoundEffect.Instance != null )
        {
            SoundEffect.Instance.Play( closeEffect );
        }
		
		if( DialogClosedEvent != null )
		{
			DialogClosedEvent();
		}
	}

    /// <summary>
    /// Starts the open animation from any state except Open. Called during a close, it switches the
    /// dialog back to slideIn.
    /// </summary>
    public void OpenDialog()
    {
        switch (current)
        {
            case state.Open:
                return;
        }

        // Only a timer that is idle or finished is restarted. If a close is still animating, the
        // running timer is reused, so reopening at T = 0.4 resumes the slide-in 40% of the way
        // along.
        if (!timer.IsTimerRunning || timer.IsDone)
        {
            timer.StartTimer();
        }

        if (isModal)
        {
            if (GuiManager.Instance != null)
            {
                GuiManager.Instance.SetModalOwner(gameObject);
            }
            else
            {
                Utils.LogError("Exepcted to find a camera with a GUI Manager attached for the dialog controller: " + gameObject.name + " in " + Application.loadedLevelName);
            }

        }

        current = state.slideIn;

        if (SoundEffect.Instance != null)
        {
            SoundEffect.Instance.Play(openEffect);
        }

        // Saved here so that CloseDialog can restore them.
        restoreFocus = GuiManager.Instance.ControllerFocus;
        restoreInteraction = GuiManager.Instance.InteractionMode;



        // The dialog snaps to the open position first. Zoom styles then drop the scale to zero and
        // slide styles move it to start, so the first Update frame begins from that pose.
        if (localPos)
        {
            gameObject.transform.localPosition = landscapePos;
        }
        else
        {
            gameObject.transform.position = landscapePos;
        }

		if( DialogOpenEvent != null )
		{
			DialogOpenEvent();	
		}

        switch (animationStyle)
        {
            case
                AnimationEffect.Zoom:
            case
                AnimationEffect.ZoomFade:
                gameObject.transform.localScale = Vector3.zero;
                break;

            case AnimationEffect.SlideDown:
            case AnimationEffect.SlideUp:
            case AnimationEffect.SlideLeft:
            case AnimationEffect.SlideRight:
                if (localPos)
                {
                    gameObject.transform.localPosition = start;
                }
                else
                {
                    gameObject.transform.position = start;
                }
                break;

        }
    }

    /// <summary>
    /// Like GetParentDialog, but returns a bool and counts obj itself. obj must not be null, since
    /// its transform is read directly.
    /// </summary>
    public static bool IsChildOfDialog(GameObject obj)
    {
        for (Transform t = obj.transform; t != null; t = t.parent)
        {
            if (t.gameObject.GetComponent<DialogController>() != null)
            {
                return true;
            }
        }
        return false;

    }


    /// <summary>
    /// Each enable makes this dialog the static Instance.
    /// </summary>
    void OnEnable()
    {
        s_DlgController = this;
    }
    void OnDisable()
    {
        s_DlgController = null;
    }



    /// <summary>
    /// True while the timer has been started and has not finished. False before Start has created
    /// the timer.
    /// </summary>
    public bool IsAnimating
    {
        get
        {
			if( timer == null )
				return false;

            return (!timer.IsDone) && timer.IsTimerRunning;
        }
    }

    /// <summary>
    /// Maps the current display style to its override distance. Styles not listed, such as None,
    /// use distance.
    /// </summary>
    float SlideDistance
    {
        get
        {
            switch (ScreenManager.GetDisplayStyle)
            {
                case ScreenManager.DisplayStyle.Landscape1610:
                    return overrideDistance1610;
                case ScreenManager.DisplayStyle.Portrait1610:
                    return overrideDistance1016;

                case ScreenManager.DisplayStyle.Portrait169:
                    return overrideDistance916;

                case ScreenManager.DisplayStyle.Portrait54:
                    return overrideDistance45;

                case ScreenManager.DisplayStyle.Portrait43:
                    return overrideDistance34;

                case ScreenManager.DisplayStyle.Portrait32:
                    return overrideDistance23;

                case ScreenManager.DisplayStyle.Landscape169:
                    return overrideDistance169;

                case ScreenManager.DisplayStyle.Landscape43:
                    return overrideDistance43;

                case ScreenManager.DisplayStyle.Landscape54:
                    return overrideDistance54;

                case ScreenManager.DisplayStyle.Landscape32:
                    return overrideDistance32;
            }
            return distance;
        }
    }

    /// <summary>
    /// Recomputes the open and start positions from AutoPosition, but only when the display style
    /// has changed since the last run, so it can be called every frame. Without an AutoPosition,
    /// start, landscapePos and localPos keep their serialized values.
    /// </summary>
    void UpdatePositions()
    {
		if( autoPosition == null )
		{
			return;
		}

        if (currentStyle == ScreenManager.GetDisplayStyle)
        {
            return;
        }
		

        currentStyle = ScreenManager.GetDisplayStyle;

        localPos = autoPosition.localPosition;
        landscapePos = autoPosition.GetPosition();
        // The start point sits on the side the dialog slides from. For SlideDown with landscapePos
        // (0,0,0) and a distance of 30, start is (0,30,0). Fade and zoom styles leave start
        // unchanged.
        switch (animationStyle)
        {

            case AnimationEffect.SlideDown:
                start = landscapePos + Vector3.up * SlideDistance;
                break;

            case AnimationEffect.SlideUp:
                start = landscapePos + Vector3.down * SlideDistance;
                break;

            case AnimationEffect.SlideLeft:
                start = landscapePos + Vector3.right * SlideDistance;
                break;

            case AnimationEffect.SlideRight:
                start = landscapePos + Vector3.left * SlideDistance;
                break;

        }

        // A dialog at rest is re-snapped to the new layout. A dialog mid-animation picks up the
        // new points through its next lerp.
        if (current == state.Closed)
        {
            if (localPos)
            {
                gameObject.transform.localPosition = start;
            }
            else
            {
                gameObject.transform.position = start;
            }
        }

        if (current == state.Open)
        {
            if( localPos )
            {
                gameObject.transform.localPosition = landscapePos;
            }
            else
            {
                gameObject.transform.position = landscapePos;
            }
        }
    }


    bool IsSlidingAnimation
    {
        get
        {
            return
            animationStyle == AnimationEffect.SlideDown ||
            animationStyle == AnimationEffect.SlideLeft ||
            animationStyle == AnimationEffect.SlideRight ||
            animationStyle == AnimationEffect.SlideUp;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Zero overrides inherit distance, so SlideDistance returns zero for a listed aspect only
        // when distance itself is zero.
        if (Mathf.Approximately(overrideDistance32, 0))
        {
            overrideDistance32 = distance;
        }

        if (Mathf.Approximately(overrideDistance43, 0))
        {
            overrideDistance43 = distance;
        }

        if (Mathf.Approximately(overrideDistance169, 0))
        {
            overrideDistance169 = distance;
        }

        if (Mathf.Approximately(overrideDistance1610, 0))
        {
            overrideDistance1610 = distance;
        }

        if (Mathf.Approximately(overrideDistance1016, 0))
        {
            overrideDistance1016 = distance;
        }

        if (Mathf.Approximately(overrideDistance916, 0))
        {
            overrideDistance916 = distance;
        }

        if (Mathf.Approximately(overrideDistance54, 0))
        {
            overrideDistance54 = distance;
        }


        if (Mathf.Approximately(overrideDistance45, 0))
        {
            overrideDistance45 = distance;
        }


        if (Mathf.Approximately(overrideDistance34, 0))
        {
            overrideDistance34 = distance;
        }


        if (Mathf.Approximately(overrideDistance23, 0))
        {
            overrideDistance23 = distance;
        }


        // The timer is created here with its source set to real time. OpenDialog, CloseDialog and
        // Update all use it, so they depend on Start having run.
        timer = new Timers.Interval(rate);
        timer.Source = Timers.TimeSource.RealTime;

        if (GetComponent<AutoScalar>() != null)
        {
            GetComponent<AutoScalar>().SetBaseline();
        }
        // startScale is read after the AutoScalar baseline call, and it is the scale the zoom
        // animation grows back to.
        startScale = gameObject.transform.localScale;

		autoPosition = GetComponent<AutoPosition>();

        UpdatePositions();
		
		
		// Without an AutoPosition the dialog is parked far away at y = 10000. Otherwise it waits
		// at the slide start point until it opens.
		if( !autoPosition )
		{
			gameObject.transform.position = Vector3.up * 10000;
		}
		else
		if(  localPos )
		{
			gameObject.transform.localPosition = start;
		}
		else
		{
			gameObject.transform.position = start;
		}

        // Non-persistent dialogs open as soon as they start, while persistent ones wait for an
        // explicit OpenDialog.
        if (!persistent)
        {
            OpenDialog();
        }
    }


    /// <summary>
    /// Each frame this refreshes the layout, fires the animating event, then interpolates by
    /// timer.T for whichever phase is active.
    /// </summary>
    void Update()
    {
        UpdatePositions();

        time = timer.T;

        if (current != state.Closed && current != state.Open)
        {
            if (DialogAnimatingEvent != null)
            {
                DialogAnimatingEvent();
            }
        }

        // The state flips to Open on the frame the timer finishes, and that frame still applies
        // timer.T for its pose.
        if (current == state.slideIn)
        {
            if (timer.IsDone)
            {
                current = state.Open;
            }

            if (IsSlidingAnimation)
            {
                if (localPos)
                {
                    gameObject.transform.localPosition = Vector3.Lerp(start, landscapePos, timer.T);
                }
                else
                {
                    gameObject.transform.position = Vector3.Lerp(start, landscapePos, timer.T);
                }
            }
            else
            {
                if (localPos)
                {
                    gameObject.transform.localPosition = landscapePos;
                }
                else
                {
                    gameObject.transform.position = landscapePos;
                }

                if (animationStyle == AnimationEffect.Zoom || animationStyle == AnimationEffect.ZoomFade)
                {
                    // Scale grows from zero to startScale, so at T = 0.5 the dialog is half size.
                    gameObject.transform.localScale = Vector3.Lerp(Vector3.zero, startScale, timer.T);
                }

                if (animationStyle == AnimationEffect.Fade || animationStyle == AnimationEffect.ZoomFade)
                {
                    // Alpha follows T directly, from 0 to 1 while opening.
                    Utils.SetAlphaColor(gameObject, timer.T, true);
                }

            }
        }


        // When the close finishes, the callback runs before the state becomes Closed.
        // Non-persistent dialogs are then destroyed and the frame ends early.
        if (current == state.slideOut)
        {
            if (timer.IsDone)
            {
                if (closedCallback != null)
                {
                    closedCallback();
                    closedCallback = null;
                }

                current = state.Closed;

                if (!persistent)
                {
                    DestroyObject(gameObject);
                    return;
                }

            }




            // This is the reverse of slideIn: the dialog moves from landscapePos toward start,
            // scales from startScale toward zero, and its alpha goes as 1 - T.
            if (IsSlidingAnimation)
            {
                if (localPos)
                {
                    gameObject.transform.localPosition = Vector3.Lerp(landscapePos, start, timer.T);
                }
                else
                {
                    gameObject.transform.position = Vector3.Lerp(landscapePos, start, timer.T);
                }
            }

            else
            {

                if (localPos)
                {
                    gameObject.transform.localPosition = landscapePos;
                }
                else
                {
                    gameObject.transform.position = landscapePos;
                }

                if (animationStyle == AnimationEffect.Zoom || animationStyle == AnimationEffect.ZoomFade)
                {
                    gameObject.transform.localScale = Vector3.Lerp(startScale, Vector3.zero, timer.T);
                }

                if (animationStyle == AnimationEffect.Fade || animationStyle == AnimationEffect.ZoomFade)
                {
                    Utils.SetAlphaColor(gameObject, 1 - timer.T, true);
                }

            }

        }

    }
}
