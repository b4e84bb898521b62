/*
 * Pauses the game while a dialog is open by hooking pause and unpause to the dialog's open and
 * close events. The dialog defaults to this object's parent dialog.
 */
using UnityEngine;

public class DialogAutoPause : MonoBehaviour {
	
	public DialogController dlg;
	
	private void Pause()
	{
		GameState.Instance.PauseGame = true;
	}
	
	private void Unpause()
	{
		GameState.Instance.PauseGame = false;
	}
	
	// Use this for initialization
	void Start () {
		if(dlg == null)
		{
			dlg = DialogController.GetParentDialog(gameObject);
		}
		// If no dialog is found, nothing is hooked.
		if(dlg == null)
		{
			return;
		}
		
		dlg.DialogOpenEvent += Pause;
		dlg.DialogClosedEvent += Unpause;
	}
}
