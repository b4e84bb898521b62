/*
 * Decides what leaving the welcome screen does. With profiles disabled it closes every dialog.
 * With profile inheritance on, it targets the inherit-login dialog but just closes when already
 * logged in. Otherwise it opens the configured dialog.
 */
using UnityEngine;

public class CloseWelcomeScreen : OpenDialogButton
{
    public GameObject inheritLogin;

    public override void DoButtonAction()
    {
        if(!Config.GetBool("Profiles", true).Value)
        {
            DialogController.CloseAllDialogs();
            return;
        }
        else if(Config.GetBool("inheritprofile", false).Value && inheritLogin != null && SocialNetworking.Instance != null)
        {
            // Both dialog fields are redirected so the base action opens the inherit-login dialog.
            mobileDialog = inheritLogin;
            dialog = inheritLogin;

            if(SocialNetworking.Instance.CanSupportFeature(SocialNetworking.Capabilities.IsLoggedIn))
            {
                DialogController.CloseParentDialog(this.gameObject);
                return; 
            }
        }
        
        base.DoButtonAction();
    }
}
