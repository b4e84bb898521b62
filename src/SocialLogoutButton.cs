/*
 * Logs out immediately and closes its dialog, unless a warning prefab is set; then it shows that
 * prefab instead, through the center dialog controller when one exists.
 */
using UnityEngine;

public class SocialLogoutButton : PushButton {
	
	public GameObject	warningDialogPrefab;
	
	public override void DoButtonAction()
	{
		if (warningDialogPrefab == null) {
			DialogController.CloseParentDialog( gameObject );
			if ( SocialNetworking.Instance != null  )
				SocialNetworking.Instance.Logout();
		} else {
			if ( CenterDialogController.Instance != null )
				CenterDialogController.Instance.Instantiate ( warningDialogPrefab );
			else
				Instantiate ( warningDialogPrefab );
		}
		base.DoButtonAction ();
	}
}
