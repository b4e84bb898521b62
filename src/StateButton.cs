using UnityEngine;

/// <summary>
/// This button class is a button that shows a state instead of being momentary
/// by default, the button has a button-in state and a button-out state, and a raised and depressed 
/// but there may be more states on the way.
/// </summary>
[AddComponentMenu("User Interfaces/State Button")]
public class StateButton : GuiObject {

  /// <summary>
  /// Six materials cover checked/unchecked by normal/hover/press; ResolveMaterial picks one, and
  /// inactiveMaterial is not used there.
  /// </summary>
  public Material uncheckedNormalMaterial,
    uncheckedHoverMaterial,
    uncheckedPressMaterial,
    checkedNormalMaterial,
    checkedHoverMaterial,
    checkedPressMaterial,
    inactiveMaterial;
  public bool Active = true; // true means the button responds to input
  public bool VisibleState = true;// includes inactive and unpressed
  public bool clickState = false;
  public GameObject selectedHighlightObject;

  Vector3 ButtonPos;

  bool PressedState = false, hoverState = false;
  public string profileKey;
  public StateButton[] radioList = null;

  public bool IsButtonPressed() { return PressedState; }

  /// <summary>
  /// Setting saves to the profile when a key is set, and setting true clears every button in
  /// radioList.
  /// </summary>
  public bool ClickState {
    set {
      clickState = value;
      ResolveMaterial();
      if (!string.IsNullOrEmpty(profileKey) && PlayerProfile.Instance != null)
        PlayerProfile.Instance.SetProfileBool(profileKey, clickState);

      if (value && radioList != null)
        foreach (StateButton B in radioList)
          B.ClickState = false;
    }
    get { return clickState; }
  }

  public void SetVisibility(bool fState) {
    VisibleState = fState;
    // Hiding moves the button 100 units up rather than deactivating it; showing restores the
    // position recorded in Start.
    if (VisibleState) transform.position = ButtonPos;
    else transform.position = Vector3.up * 100;
  }

  //maybe not be up to date so we'll make it virtual
  public virtual void DoUpdateButtonState() {

  }

  KeyCode respondToKey = KeyCode.None;

  // this is the action to trigger if the button is release while the cursor
  // is still within the button
  public virtual void DoButtonAction() {
    if (SoundEffect.Instance != null) {
      SoundEffect.Instance.Play(SoundEffect.Effect.ButtonPressed);
    }

  }

  // what do we do when the cursor hovers over the button?
  public virtual void OnHoverStart() {
    if (SoundEffect.Instance != null) {
      SoundEffect.Instance.Play(SoundEffect.Effect.ButtonHover, 0.75f);
    }
  }
  public virtual void OnHoverEnd() {

  }

  // input methods from base class
  public override void OnInputEnter(ref RaycastHit hit) {
    hoverState = true;

    ResolveMaterial();
    OnHoverStart();

    base.OnInputEnter(ref hit);
  }
  public override void OnInputLeave() {
    hoverState = false;

    ResolveMaterial();
    OnHoverEnd();
    base.OnInputLeave();
  }
  public override void OnInputPress() {
    PressedState = true;

    ResolveMaterial();

    base.OnInputPress();
  }
  public override void OnInputRelease(bool releasedOverObject) {
    //toggle our click state
    PressedState = false;
    // Click state toggles only on a release over the button, as does the action.
    if (releasedOverObject) ClickState = !ClickState;

    //if we want to do a standard press-and-release-over action, do it
    if (releasedOverObject) {
      DoButtonAction();
    }

    ResolveMaterial();

    base.OnInputRelease(releasedOverObject);
  }


  // helper function for internal indications
  void ResolveMaterial() {
    if (clickState) {
      if (PressedState)
        renderer.sharedMaterial = checkedPressMaterial;
      else if (hoverState)
        renderer.sharedMaterial = checkedHoverMaterial;
      else
        renderer.sharedMaterial = checkedNormalMaterial;
    } else {
      if (PressedState)
        renderer.sharedMaterial = uncheckedPressMaterial;
      else if (hoverState)
        renderer.sharedMaterial = uncheckedHoverMaterial;
      else
        renderer.sharedMaterial = uncheckedNormalMaterial;
    }
  }

  //base class for setting the state at run time.
  public virtual void InitializeButtonState() {
    ResolveMaterial();
  }

  // Use this for initialization
  public void Start() {
    if (GuiManager.Instance != null) GuiManager.Instance.SetupGuiGameObject(gameObject);
    ButtonPos = transform.position;
    if (!string.IsNullOrEmpty(profileKey) && PlayerProfile.Instance != null) {
      // The stored value overrides the inspector default, which serves as the fallback; the setter
      // also runs radio clearing and writes back.
      ClickState = PlayerProfile.Instance.GetProfileBool(profileKey, clickState);
    }
    InitializeButtonState();
  }

  // Update is called once per frame
  public void Update() {
    DoUpdateButtonState();
    if (respondToKey == KeyCode.None) return;
    if (GuiManager.IsKeyPressed(respondToKey))
      DoButtonAction();
  }
}
