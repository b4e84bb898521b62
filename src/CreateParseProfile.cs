/*
 * Creates an online account from a sign-up form. It checks that the display name, login and
 * password each have at least four characters and that both password entries match, showing the
 * error dialog for the first failing check. When all checks pass, it shows a connecting dialog and
 * asks GameSaverParse to create the user, which later calls ParseResponse. On success the
 * credentials are stored and all dialogs close; otherwise the connecting dialog is removed and a
 * server error dialog appears.
 */
using UnityEngine;

public class CreateParseProfile : PushButton {
	public GuiTextEntry textEntry;
	public GuiTextEntry loginID;
	public GuiTextEntry password;
	public GuiTextEntry passwordVerify;
	public GuiTextEntry email;
	
	public GameObject invalidNamePrefab;
	public GameObject invalidPasswordPrefab;
	public GameObject invalidLoginNamePrefab;
	public GameObject nonmatchingPasswordPrefab;
	public GameObject connectServerPrefab;
	
	public GameObject connectServerDialog;
	public GameObject serverErrorPrefab;

	public override void DoButtonAction()
	{	
		// Only the first failure is reported; for example, a three-letter name shows the name
		// error even if the passwords also differ.
		if(string.IsNullOrEmpty(textEntry.FormattedText) || textEntry.FormattedText.Length < 4)
		{
			CenterDialogController.Instance.Instantiate(invalidNamePrefab, null);
		}
		else if(string.IsNullOrEmpty(loginID.FormattedText) || loginID.FormattedText.Length < 4)
		{
			CenterDialogController.Instance.Instantiate(invalidLoginNamePrefab, null);
		}
		else if(string.IsNullOrEmpty(password.Text) || password.Text.Length < 4)
		{
			CenterDialogController.Instance.Instantiate(invalidPasswordPrefab, null);
		}
		else if(password.Text != passwordVerify.Text)
		{
			CenterDialogController.Instance.Instantiate(nonmatchingPasswordPrefab, null);
		}
		else
		{
			// Kept in a field so ParseResponse can remove it later; it is placed at z -5 under the
			// parent dialog.
			connectServerDialog = Utils.InstantiateAsChild(connectServerPrefab, new Vector3(0, 0, -5), DialogController.GetParentDialog(gameObject).gameObject, false);

			if(GameSaverParse.Instance != null)
			{
				GameSaverParse.Instance.CreateNewUser(loginID.FormattedText, password.Text, email.FormattedText, ParseResponse);
			}
		}
		
		base.DoButtonAction();
	}
	
	public void ParseResponse()
	{
		// Runs as the CreateNewUser callback. Success is judged only by the saver's logged-in
		// state.
		if(GameSaverParse.Instance.IsLoggedIn)
		{
			Debug.Log("User created successfully.");
			
			// Stores the same values sent to CreateNewUser: the formatted login and the raw
			// password text.
			GameDatabase.Instance.SetParseInfo(loginID.FormattedText, password.Text);

			DialogController.CloseAllDialogs();
		}
		else
		{
			// Closes through its DialogController when present so its close handling runs;
			// otherwise it destroys the object directly.
			if(connectServerDialog.GetComponent<DialogController>() != null)
			{
				connectServerDialog.GetComponent<DialogController>().CloseDialog();
			}
			else
			{
				DestroyObject(connectServerDialog);
			}
			
			GameObject tmp = Utils.InstantiateAsChild(serverErrorPrefab, new Vector3(0, 0, -5), DialogController.GetParentDialog(gameObject).gameObject, false);
			
			if(tmp != null)
			{
				DisplayError displayError = tmp.GetComponent<DisplayError>();
			}
		}
	}
	
	public override void DoUpdateButtonState ()
	{
		base.DoUpdateButtonState ();
	}
	
	public override void InitializeButtonState ()
	{
		// Prefills the name with the current user and puts the cursor at its end. Typed input is
		// enabled only off real mobile devices.
		if(textEntry != null)
		{
			textEntry.AcceptInput = !Utils.IsRealMobileDevice;

			textEntry.Text = GameDatabase.Instance.CurrentUser;
			textEntry.pos = textEntry.Text.Length;
		}
		
		base.InitializeButtonState ();
	}
}
