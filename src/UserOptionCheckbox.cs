/*
 * A checkbox bound to the boolean user option named by userKey. A press flips the stored option,
 * and both state refreshes read the click state back from the database.
 */
using UnityEngine;

public class UserOptionCheckbox : StateButton {
	public string userKey;
	
	public override void DoButtonAction ()
	{
		GameDatabase.Instance.SetUserOption(userKey, !GameDatabase.Instance.GetUserOption(userKey));
		
		base.DoButtonAction ();
	}
	
	public override void DoUpdateButtonState ()
	{
		ClickState = GameDatabase.Instance.GetUserOption(userKey);
		base.DoUpdateButtonState ();
	}

	public override void InitializeButtonState ()
	{
		ClickState = GameDatabase.Instance.GetUserOption(userKey);
		base.InitializeButtonState ();
	}
	
}
