/*
 * A toggle bound to the "fullscreen" user option. Pressing flips the stored option, and each state
 * update shows the display mode list only while fullscreen is on.
 */
using UnityEngine;

public class FullScreenStateButton : StateButton {
	
	string userKey = "fullscreen";
	public GameObject displayList;
	
	public override void DoButtonAction ()
	{
		// The stored option is flipped before the base action so the refreshed state reads the new
		// value.
		GameDatabase.Instance.SetUserOption(userKey, !GameDatabase.Instance.GetUserOption(userKey));
		base.DoButtonAction ();
	}
	
	public override void DoUpdateButtonState ()
	{
		ClickState = GameDatabase.Instance.GetUserOption(userKey);
		displayList.SetActive(ClickState);
		base.DoUpdateButtonState ();
	}
	
	public override void InitializeButtonState ()
	{
		ClickState = GameDatabase.Instance.GetUserOption (userKey);
		base.InitializeButtonState ();
	}
	
}
