/*
 * Logs the action and loads the "PlayMovie" scene by name, then runs the base button action.
 */
using UnityEngine;

public class PlayMovieButton : PushButton
{
    public override void DoButtonAction()
    {
        Utils.Log("Load level - Play Movie");
        Application.LoadLevel("PlayMovie");
        base.DoButtonAction();
    }
}
