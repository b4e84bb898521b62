/*
 * Subscribes to the dialog's open event on the same object, so that each time the dialog opens the
 * main menu re-sorts its buttons and switches to tab 0 and then tab 1.
 */
using UnityEngine;

public class ReefBuildUpdateList : MonoBehaviour
{
	void Start()
	{
		if(GetComponent<DialogController>() != null)
		{
			GetComponent<DialogController>().DialogOpenEvent += NotifyDialogOpen;
		}
	}
	
	void NotifyDialogOpen()
	{
		if(MainMenuUI.Instance != null)
		{
			MainMenuUI.Instance.SortButtons();			
			MainMenuUI.Instance.SwitchTabs(0);
			MainMenuUI.Instance.SwitchTabs(1);
		}
	}
}
