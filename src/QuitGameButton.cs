/*
 * Quits the application when pressed, then runs the base button action.
 */
using UnityEngine;

public class QuitGameButton : PushButton
{
    public override void DoButtonAction()
    {
        Application.Quit();
        base.DoButtonAction();
    }
}
