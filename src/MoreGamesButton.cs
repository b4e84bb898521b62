/*
 * A button that opens the more-games dialog, or removes itself on platforms that don't support it.
 */
using UnityEngine;

public class MoreGamesButton : PushButton
{
    public override void InitializeButtonState()
    {
        if (MoreGameProvider.SupportMoreGames == false)
        {
            GameObject.DestroyObject(gameObject);
        }

        // Still runs after the destroy call, because Unity destroys the object at the end of the
        // frame.
        base.InitializeButtonState();
    }

    public override void DoButtonAction()
    {
        MoreGameProvider.OpenMoreGamesDialog();
        base.DoButtonAction();
    }  
}
