/*
 * Checkbox that toggles GameState's reverse-play flag on click, shows that flag as its checked
 * state on each update, and sets the "ReverseDesc" text on hover.
 */
using UnityEngine;

public class ReverseCheckbox : StateButton
{
	public LocalizeText description;
	
	public override void DoButtonAction ()
	{
		GameState.Instance.IsReversePlay = !GameState.Instance.IsReversePlay;
		base.DoButtonAction ();
	}
	
	public override void DoUpdateButtonState ()
	{
		ClickState = GameState.Instance.IsReversePlay;
		
		base.DoUpdateButtonState ();
	}
	
	public override void OnHoverStart ()
	{
		description.SetTextID("ReverseDesc", string.Empty);
		base.OnHoverStart ();
	}
}
