/*
 * When pressed, posts a level-completion achievement through the social networking singleton,
 * naming the current player, then runs the base button action.
 */
using UnityEngine;

public class PostAchievementButtonTest : PushButton
{

    public override void DoButtonAction ()
    {
        SocialNetworking.Instance.PostAchievement(
            "Coconut Island",
            SocialNetworking.Instance.Player.name + " completed the Coconut Island level in Fish vs. Crabs",
            "https://www.studio.example/GamesPages/images/ach_coconutIsland.png",
            "https://www.facebook.com/fishvscrabs/");

        base.DoButtonAction();
    }

}
