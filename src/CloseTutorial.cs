/*
 * Marks an active tutorial complete before the usual dialog close.
 */
using UnityEngine;

public class CloseTutorial : CloseDialogButton
{
    public override void DoButtonAction()
    {
        if(SelviroTutorial.Instance.InTutorial)
        {
            SelviroTutorial.Instance.TutorialComplete(null);
        }
        
        base.DoButtonAction();
    }
}
