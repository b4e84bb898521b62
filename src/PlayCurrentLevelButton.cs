/*
 * Closes every dialog, then starts the level selected in LevelSelectUI.
 */
using UnityEngine;

public class PlayCurrentLevelButton : PushButton
{
    public override void DoButtonAction()
    {
        DialogController.CloseAllDialogs();
        LevelSelectUI.Instance.PlayLevel();   

        base.DoButtonAction();
    }
}
