/*
 * Opens the social dialog after closing all other dialogs, unless the "DisableSocial" config is
 * true, in which case it acts as a normal open-dialog button.
 */
using UnityEngine;

public class OpenSocialDialog : OpenDialogButton
{
    public GameObject socialDialog;

    public override void DoButtonAction()
    {
        if (Config.GetBool("DisableSocial", false).Value == false)
        {
            DialogController.CloseAllDialogs();

            OpenDialog(socialDialog);
        }
        else
        {
            base.DoButtonAction();
        }
    }
}
