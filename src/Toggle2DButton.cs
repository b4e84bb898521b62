/*
 * Its click state means 2D: it starts as the inverse of the default3d user option, and each update
 * sets the 3D camera to the inverse of that state.
 */
using UnityEngine;

public class Toggle2DButton : StateButton {
	#region IControlAble implementation
	public override void DoUpdateButtonState ()
	{
		MapNavigation.Instance.Set3DCameraState(!ClickState);
		
		base.DoUpdateButtonState ();
	}

	public override void InitializeButtonState ()
	{
		IsActiveClosed = true;
		ClickState = !GameDatabase.Instance.GetUserOption("default3d");
		
		base.InitializeButtonState ();
	}
	#endregion
}
