/*
 * Opens achievements through AchievementManager when it exists and can show them. Otherwise it
 * falls back to the dialog configured on the base OpenDialogButton.
 */
using UnityEngine;

public class OpenAchievementsButton : OpenDialogButton
{
    public override void DoButtonAction()
    {
        OnHoverEnd();

        if ( AchievementManager.Instance != null
            && AchievementManager.Instance.CanShowAchievements )
        {
            Utils.Log( "Showing achievement manager achievements" );
            AchievementManager.Instance.ShowAchievements();
        }
        else
        {
            Utils.Log( "AchievementManager couldn't open achievement... use default achievement viewer" );
            base.DoButtonAction();
        }
    }
}
