/*
 * Makes the user picked in the list the current one when a viewer is set, then saves the database,
 * closes the dialog and reloads the loaded level.
 */
using UnityEngine;

public class SwitchUsersButton : PushButton {
	public UserListViewer viewer;

	public override void DoButtonAction() {
		if (viewer != null) {
			// Switch to this user.
            GameDatabase.Instance.SwitchUser(viewer.SelectedUserName);
		}
		GameDatabase.Instance.Save(false);
		
		DialogController.CloseParentDialog(this.gameObject);
		LevelLoader.Instance.LoadLevel(Application.loadedLevelName, 0.5f);
		base.DoButtonAction();
	}
}
