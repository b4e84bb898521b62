/*
 * Handles a login button: it checks that the login name and password each have at least four
 * characters and shows a matching error dialog if not. Otherwise it opens a connecting dialog and
 * asks GameSaverParse to authenticate, with ParseResponse as the callback. The button is active
 * only while both fields are non-empty.
 */
using UnityEngine;

public class LoginParseProfile : PushButton {
	
	public GuiTextEntry loginID;
	public GuiTextEntry password;
	
	public GameObject invalidLoginNamePrefab;
	public GameObject invalidPasswordPrefab;
	public GameObject connectServerPrefab;
	public GameObject connectServerDialog;
	public GameObject serverErrorPrefab;
	
	public override void DoButtonAction () {
	
		if (string.IsNullOrEmpty(loginID.FormattedText) || loginID.FormattedText.Length < 4) {
			
			CenterDialogController.Instance.Instantiate(invalidLoginNamePrefab);
			
		} else if (string.IsNullOrEmpty(password.Text) || password.Text.Length < 4) {
			
			CenterDialogController.Instance.Instantiate(invalidPasswordPrefab);
			
		} else {
			
			// The connecting dialog is kept so ParseResponse can remove it on failure.
			connectServerDialog = Utils.InstantiateAsChild(connectServerPrefab, new Vector3(0,0,-5),DialogController.GetParentDialog(gameObject).gameObject);
			
			if (GameSaverParse.Instance != null)
			{
			    GameSaverParse.Instance.AuthenticateUser(loginID.FormattedText, password.Text, false, ParseResponse);
			}
		} 
		
		base.DoButtonAction ();

	}
	
	public void ParseResponse() {
		if (GameSaverParse.Instance.IsLoggedIn) {
			Debug.Log ("User created successfully.");
			// On success the credentials are stored in GameDatabase and every dialog closes,
			// including the connecting one.
			GameDatabase.Instance.SetParseInfo(loginID.FormattedText, password.Text);
			DialogController.CloseAllDialogs ();
		} else {
            // A failed login removes the connecting dialog, through its DialogController when
            // present, before showing the error.
            if (connectServerDialog.GetComponent<DialogController>() != null)
            {
                connectServerDialog.GetComponent<DialogController>().CloseDialog();
            }
            else
            {
                DestroyObject(connectServerDialog);
            }
	        GameObject dialog = Utils.InstantiateAsChild(serverErrorPrefab, new Vector3(0,0,-5),DialogController.GetParentDialog(gameObject).gameObject);
			if ( dialog != null )
			{
			    DisplayError de = (DisplayError)dialog.GetComponent(typeof(DisplayError));
			}
		}
	}
	
	public override void DoUpdateButtonState () {
	
		// if both fields have text, activate the button
		IsActive = !string.IsNullOrEmpty(loginID.FormattedText) && !string.IsNullOrEmpty(password.Text);
		
		base.DoUpdateButtonState ();
	}
}
