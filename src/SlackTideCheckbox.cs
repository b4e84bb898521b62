/*
 * Checkbox that toggles GameState's slack-tide flag on click, shows that flag as its checked state
 * on each update, and sets the "SlackTideDesc" text on hover.
 */
using UnityEngine;

public class SlackTideCheckbox : StateButton
{
	public LocalizeText description;
	
	public override void DoButtonAction ()
	{
		GameState.Instance.IsSlackTide = !GameState.Instance.IsSlackTide;
		base.DoButtonAction ();
	}
	
	public override void DoUpdateButtonState ()
	{
		ClickState = GameState.Instance.IsSlackTide;
		
		base.DoUpdateButtonState ();
	}
	
	public override void OnHoverStart ()
	{
		description.SetTextID("SlackTideDesc", string.Empty);
		base.OnHoverStart ();
	}
}
