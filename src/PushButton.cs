/*
 * GUI button that shows normal, hover, pressed and inactive materials. It runs DoButtonAction when
 * a press is released over it or its bound key is pressed. The input overrides update the pressed
 * and hovering flags, refresh the material, then call base so GuiObject events still fire, and
 * they do nothing while the button is inactive. Start registers the object with GuiManager,
 * records its position for SetVisibility and runs InitializeButtonState, where subclasses may
 * remove the button. Subclasses override DoButtonAction and call base for the click sound.
 */
using UnityEngine;

[AddComponentMenu("User Interfaces/Push Button")]
[RequireComponent(typeof(MeshFilter)), RequireComponent(typeof(MeshRenderer))]
public class PushButton : GuiObject
{
    // button state material values
    public Material NormalMaterial;
    public Material HoverMaterial;
    public Material PressMaterial;
    public Material InactiveMaterial;

    // This is used to show a object much like a check box of state or fidget object
    public GameObject selectedHighlightObject;

    public bool Active = true;

    /// <summary>
    /// Recorded in Start; SetVisibility(true) moves the button back here, so a button moved after
    /// Start snaps back.
    /// </summary>
    Vector3 ButtonPos;
    bool pressed, hovering;
    private bool visible = true;

    public bool IsButtonPressed()
    {
        return pressed;
    }


    private KeyCode respondToKey;

    public KeyCode RespondToKeyPress
    {
        get
        {
            return this.respondToKey;
        }
        set
        {
            this.respondToKey = value;
        }
    }
    
    public override bool CanAcceptControllerInput
    {
        get { return IsActive && base.CanAcceptControllerInput; }
    }

    public void SetVisibility(bool fState)
    {
        visible = fState;
        // Hiding moves the button 1000 units up instead of disabling it.
        if (visible)
            this.transform.position = ButtonPos;
        else this.transform.position = Vector3.up * 1000;

    }

    public bool IsHovering
    {
        get { return hovering; }
    }
    
    public bool IsActive
    {
        get
        {
            return Active;
        }
        set
        {
            // Assigning the current value does nothing, and assigning the Active field directly
            // skips the material refresh.
            if (this.Active == value)
            {
                return;
            }
            this.Active = value;
            MaterialChange();
        }
    }

    // Update Texture of Button
    public virtual void MaterialChange()
    {
        if (renderer == null)
        {
            return;
        }
        // When inactive without an InactiveMaterial, the renderer is hidden entirely; becoming
        // active re-enables it.
        if (!Active)
        {
            if (InactiveMaterial != null)
            {
                renderer.sharedMaterial = InactiveMaterial;
            }
            else
            {
                renderer.enabled = false;
            }
        }
        else
        {
            renderer.enabled = true;
        }
        // Later checks override earlier ones, so pressed beats hover and hover beats normal; a
        // missing material leaves the previous choice in place.
        if (Active)
        {
            if (NormalMaterial)
            {
                renderer.sharedMaterial = NormalMaterial;
            }

            if (hovering && HoverMaterial)
            {
                renderer.sharedMaterial = HoverMaterial;
            }

            if (pressed && PressMaterial)
            {
                renderer.sharedMaterial = PressMaterial;
            }
        }
        
    }
    
    public enum RenderState
    {
        None,
        Inactive,         // Renders as inactive material (if available) or disabled (if no Inactive Material)
        InactiveMaterial, // Renders as inactive with inactive material (if unavailable - no change)
        Normal,           // Renders as normal material
        Hover,            // Renders as hover material (if avaiable)
        Pressed,          // Renders as pressed material (if avaible)
        
        NormalClicked,    // Renders as normal material and preforms a click action
        HoverClicked,     // Renders as hover material and preforms a click action 
        PressedClicked
    }

    public virtual void DoUpdateButtonState()
    {
 
        
    }

    public virtual void DoButtonAction()
    {
        // Play the button press sound
        if (SoundEffect.Instance != null)
        {
            SoundEffect.Instance.Play(SoundEffect.Effect.ButtonPressed, 1f, AudioManager.AudioPriority.Normal);
        }
    }
    
    public virtual void OnHoverStart()
    {
        hovering = true;
        if (SoundEffect.Instance != null)
        {
            SoundEffect.Instance.Play(SoundEffect.Effect.ButtonHover, .75f, AudioManager.AudioPriority.Normal);
        }
    }

    public virtual void OnHoverEnd()
    {
        hovering = false;
    }

    public override void OnInputEnter(ref RaycastHit hit)
    {
        if (!Active)
        {
            return;
        }
        OnHoverStart();
        MaterialChange();
        base.OnInputEnter(ref hit);
    }

    public override void OnInputLeave()
    {
        if (!Active)
        {
            return;
        }
        // Leaving clears pressed, so the pressed material does not linger after the pointer moves
        // off.
        pressed = false;
        OnHoverEnd();
        MaterialChange();
        base.OnInputLeave();
    }

    public override void OnInputPress()
    {
        if (!Active)
        {
            return;
        }
        pressed = true;
        MaterialChange();
        base.OnInputPress();
    }

    public override void OnInputRelease(bool releasedOverObject)
    {
        if (!Active)
        {
            return;
        }
        // The action runs only when the release is over this object, and it runs before pressed is
        // cleared.
        if (releasedOverObject)
        {
            DoButtonAction();
        }
        pressed = false;
        MaterialChange();
        base.OnInputRelease(releasedOverObject);
    }

    public virtual void InitializeButtonState()
    {
    }

    public void Start()
    {
        if (GuiManager.Instance != null)
        {
            GuiManager.Instance.SetupGuiGameObject(gameObject);
        }
        else
        {
            Utils.LogError("PushButton expected to find a Gui Manager attached to the camera");
        }
        ButtonPos = transform.position;
        InitializeButtonState();
    }

    public void Update()
    {
        DoUpdateButtonState();
        // A bound key calls DoButtonAction each frame that GuiManager reports it pressed. This
        // path uses no press materials and does not check Active.
        if (respondToKey == KeyCode.None)
        {
            return;
        }
        if (GuiManager.IsKeyPressed(respondToKey))
        {
            DoButtonAction();
        }
    }
}
