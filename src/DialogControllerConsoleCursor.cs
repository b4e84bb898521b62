/*
 * Manages controller focus for the dialog on this object. On open it remembers the prior focus and
 * moves focus into the dialog. On close it saves the dialog's focus and restores the prior one, so
 * reopening resumes at the last selection.
 */
using UnityEngine;

public class DialogControllerConsoleCursor : MonoBehaviour {

	public GameObject firstSelection;
	public GameObject altSelection;
	public GameObject currentSelection;
	public GameObject restoreSelection;
	public bool setUIInteraction = true;
	
	private void OpenDialog()
	{
		restoreSelection = GuiManager.Instance.ControllerFocus;
		
		// The first opening uses firstSelection; later openings reuse the selection saved by
		// CloseDialog.
		if(currentSelection == null)
		{
			GuiManager.Instance.ControllerFocus = firstSelection;
		}
		else
		{
			GuiManager.Instance.ControllerFocus = currentSelection;
		}
		
		// Fall back to the alternate selection if the focused object is inactive
		if(GuiManager.Instance.ControllerFocus != null && !GuiManager.Instance.ControllerFocus.activeSelf)
		{
			GuiManager.Instance.ControllerFocus = altSelection;  
		}
		
		if(BuildScreenInputHandler.Instance != null)
		{
			BuildScreenInputHandler.Instance.NotifyBuildDialogOpen();
		}
		
		if(setUIInteraction)
		{
			GuiManager.Instance.InteractionMode = GuiManager.UIInteractionMode.UIInteraction;
		}
	}
	
	private void CloseDialog()
	{
		currentSelection = GuiManager.Instance.ControllerFocus;
		GuiManager.Instance.ControllerFocus = restoreSelection;
	}
	
	// Use this for initialization
	void Start () {
		// Without a DialogController on this same object, no events are hooked.
		DialogController controller = GetComponent<DialogController>();
		if(controller == null)
		{
			return;
		}
		controller.DialogOpenEvent += OpenDialog;
		controller.DialogClosedEvent += CloseDialog;
	}
}
