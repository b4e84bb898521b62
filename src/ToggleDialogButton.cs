/*
 * A state button that opens its dialog when checked and closes it when unchecked. Each frame it
 * sets its check state to whether the dialog is open, so the button follows the dialog however the
 * dialog was opened or closed. While the dialog is open, releasing Escape or Fire2 closes it.
 */
using UnityEngine;

public class ToggleDialogButton : StateButton {

  public DialogController controller;

  public override void DoButtonAction() {
    if (controller == null) {
      controller = GetComponent<DialogController>();
    }
    if (controller != null) {
      SoundEffect.Instance.Play(SoundEffect.Effect.ButtonPressed);
      // StateButton toggles ClickState before calling this, so a checked state here means the
      // dialog should open.
      if (ClickState) {
        Utils.Log("Open the dialog");
        controller.OpenDialog();
      } else {
        Utils.Log("Close the dialog");
        controller.CloseDialog();
      }
    }
    base.DoButtonAction();
  }

  public override void DoUpdateButtonState() {
    if (controller != null) {
      ClickState = controller.IsThisDialogOpen;
    }
    if (ClickState) {
      if (Input.GetKeyUp(KeyCode.Escape) || Input.GetButtonUp("Fire2")) {
        ClickState = false;
        DoButtonAction();
        return;
      }
    }

    base.DoUpdateButtonState();
  }

  public override void OnHoverStart() {
    SoundEffect.Instance.Play(SoundEffect.Effect.ButtonHover, 0.75f);
    base.OnHoverStart();
  }
  
  public override void InitializeButtonState() {
    IsActiveClosed = true;
    base.InitializeButtonState();
  }
}
