/*
 * A button that logs the player into the social network and closes its dialog. It removes itself
 * when no networking instance exists and stays active only while the player is logged out.
 */
using UnityEngine;

public class FacebookConnectButton : PushButton {
	
	
	public override void InitializeButtonState ()
	{
		if (SocialNetworking.Instance == null) {
			DestroyObject(gameObject);
			return;
		}
		base.InitializeButtonState ();
	}

	public override void DoButtonAction ()
	{
		if (SocialNetworking.Instance != null) {
			SocialNetworking.Instance.Login();
		}
		DialogController.CloseParentDialog(gameObject);
		base.DoButtonAction ();
	}
	
	public override void DoUpdateButtonState ()
	{
		if (SocialNetworking.Instance != null) {
			IsActive = !SocialNetworking.Instance.IsLoggedIn;
		}
		base.DoUpdateButtonState ();
	}

}
