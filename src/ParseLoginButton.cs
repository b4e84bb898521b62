/*
 * Toggles the Parse account link. The label reads connect or disconnect depending on the stored
 * Parse user. A press when connected clears "parseuser" and refreshes the selected user in any
 * UserListViewer. When not connected, a press opens the button's dialog.
 */
using System;
using UnityEngine;

public class ParseLoginButton : OpenDialogButton
{
    private LocalizeText text;

    public override void InitializeButtonState()
    {
        text = GetComponentInChildren<LocalizeText>();
        // The label is chosen only here, so it does not change after a disconnect until the button
        // is initialized again.
        if (GameDatabase.Instance.IsParseUser)
        {
            text.SetTextID("DisconnectParse");
        }
        else
        {
            text.SetTextID("ConnectParse");
        }

        base.InitializeButtonState();
    }

    public override void DoButtonAction()
    {
        if (GameDatabase.Instance.IsParseUser)
        {
            GameDatabase.Instance.UserDB.SetStringValue("parseuser", String.Empty);
            
            UserListViewer view = FindObjectOfType(typeof(UserListViewer)) as UserListViewer;
            if (view != null)
            {
                view.SelectedUser.Refresh();
            }
        }
        else
        {
            base.DoButtonAction();
        }
    }
}
