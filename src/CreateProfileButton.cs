/*
 * Switches to the local profile named in the text entry. Names shorter than four characters show
 * an error dialog. Otherwise the user is switched and saved, the dialog closes and the current
 * scene is reloaded through LevelLoader.
 */
using UnityEngine;

public class CreateProfileButton : PushButton {
	public GuiTextEntry textEntry;
	public GameObject errorPrefab;
	
	
	public override void DoButtonAction()
	{		
		if(string.IsNullOrEmpty(textEntry.FormattedText) || textEntry.FormattedText.Length < 4)
		{
			CenterDialogController.Instance.Instantiate(errorPrefab, null);
		}
		else
		{
			GameDatabase.Instance.SwitchUser(textEntry.FormattedText);
			// Saved before the reload so the switched user carries into the reloaded scene.
			GameDatabase.Instance.Save();
			DialogController.CloseParentDialog(gameObject);
			LevelLoader.Instance.LoadLevel(Application.loadedLevelName, .5f);
		}
		
		base.DoButtonAction();
	}
	
	public override void DoUpdateButtonState ()
	{
		base.DoUpdateButtonState ();
	}
	
	/// <summary>
	/// Prefills the current user name with the cursor at its end, and disables typed input on real
	/// mobile devices.
	/// </summary>
	public override void InitializeButtonState ()
	{
		if(textEntry != null)
		{
			textEntry.AcceptInput = !Utils.IsRealMobileDevice;
			textEntry.Text = GameDatabase.Instance.CurrentUser;
			textEntry.pos = textEntry.Text.Length;
		}
		
		base.InitializeButtonState ();
	}
}
