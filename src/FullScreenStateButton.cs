using UnityEngine;

public class FullScreenStateButton : StateButton {
	
	string userKey = "fullscreen";
	public GameObject displayList;
	
	public override void DoButtonAction ()
	{
		GameDatabase.Instance.SetUserOption(userKey, !GameDatabase.Instance.GetUserOption(userKey));
		base.DoButtonAction ();
	}
	
	public override void DoUpdateButtonState ()
	{
		// The display list follows the state from before this update refresh, so it lags one
		// update behind the stored option.
		displayList.SetActive(ClickState);
		ClickState = GameDatabase.Instance.GetUserOption(userKey);
		base.DoUpdateButtonState ();
	}
	
	public override void InitializeButtonState ()
	{
		// The state starts from the saved "fullscreen" user option.
		ClickState = GameDatabase.Instance.GetUserOption (userKey);
		base.InitializeButtonState ();
	}
	
}
