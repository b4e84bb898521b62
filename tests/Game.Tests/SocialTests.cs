using System;
using System.IO;
using UnityEngine;
using Xunit;

// Social: the menu's log-in button and friends dialog, invite and post, through the social stand-in as the player registers it.
public class SocialTests : IDisposable
{
    // Settings changed here are not left to the next tests.
    public void Dispose() { Program.ForgetGameState(); }

    const string Network =
        "user { id = \"1001\" name = \"Ann\" male = false score = 1200 }\n" +
        "friends\n{\n" +
        "  1002 { name = \"Bob\" male = true score = 900 plays = true }\n" +
        "  1003 { name = \"Cy\" score = 50 }\n" +
        "  1004 { name = \"Di\" score = 3000 plays = true }\n}\n";

    /// <summary>The menu's friends button, tapped: the friends dialog opens; returns it.</summary>
    static GameObject OpenFriends()
    {
        PlayerSession.Tap(GameObject.Find("Friends").GetComponent<OpenSocialDialog>());
        PlayerSession.RunUntil(() => PlayerSession.Shown(GameObject.Find("FriendsClose")?.transform));
        return DialogController.GetParentDialog(GameObject.Find("FriendsClose")).gameObject;
    }

    [Fact]
    public void CancelledLogInLeavesTheFriendsOutThenLogInShowsThemInviteAndPost()
    {
        string data = PlayerSession.NewDataFolder();
        PlayerSession.Start(data);
        PlayerSession.DismissWelcome();
        PlayerSession.WaitForMenu();

        // Without a social user the sign-in is cancelled: logged out, nothing sent, the friends dialog has no list.
        FacebookConnectButton connect = GameObject.Find("SocialLogIn").GetComponent<FacebookConnectButton>();
        PlayerSession.Tap(connect);
        Assert.False(SocialNetworking.Instance.IsLoggedIn);
        Assert.True(connect.IsActive);
        // Left under the mouse, the unlabelled button names itself in the GUI camera's tooltip.
        Engine.RunFrames(35);
        Assert.Equal("Social Networking", GuiManager.Instance.currentToolTip.GetComponent<Tooltip>().text.Text);
        SocialNetworking.Instance.InviteFriends();
        Assert.Empty(SocialStandIn.Sent);
        GameObject dialog = OpenFriends();
        Assert.Null(PlayerSession.Find<FriendList>());
        PlayerSession.Tap(dialog.GetComponentInChildren<CloseDialogButton>());
        PlayerSession.RunUntil(() => dialog == null);

        File.WriteAllText(Path.Combine(data, "social.txt"), Network);
        PlayerSession.Tap(connect);
        Assert.True(SocialNetworking.Instance.IsLoggedIn);
        Assert.Equal("Ann", SocialNetworking.Instance.Player.name);
        Assert.False(connect.IsActive);
        // Social log-in switches to the social user's profile.
        Assert.Equal("1001", GameDatabase.Instance.CurrentUser);

        // Friends who have the game, highest lifetime score first; the free places invite.
        dialog = OpenFriends();
        FriendButton[] buttons = PlayerSession.Find<FriendList>().align.GetComponentsInChildren<FriendButton>();
        Assert.Equal(4, buttons.Length);
        Assert.Equal("Di", buttons[0].name.Text);
        Assert.Equal("3,000", buttons[0].score.Text);
        Assert.Equal("Bob", buttons[1].name.Text);
        PlayerSession.Tap(buttons[3]);
        Assert.Equal(new[] { "invite" }, SocialStandIn.Sent.ToArray());

        // A level's achievement is posted from the end screen's awards page under the player's name.
        GameState.Instance.CurrentIsland = 1;
        GameState.Instance.CurrentLevel = 1;
        Application.LoadLevel("Island1Level1");
        Engine.RunFrames(60);
        LevelState.Instance.AddAward(SelviroAchievements.Instance.CannonBlast);
        UserInterface.Instance.ShowEndGameUI();
        Engine.RunFrames(5);
        Assert.Equal(string.Empty, Program.Tap("Next"));
        PostAchievementButton post = PlayerSession.Find<EndGameUI>().facebookButton.GetComponent<PostAchievementButton>();
        Assert.Equal(string.Empty, Program.Tap("Post"));
        Assert.Equal(2, SocialStandIn.Sent.Count);
        Assert.EndsWith("| Ann unlocked Cannoneer", SocialStandIn.Sent[1]);
        Assert.False(post.IsActive);
    }

    [Fact]
    public void SeveralAchievementsArePostedTogetherUnderTheirNames()
    {
        string data = PlayerSession.NewDataFolder();
        PlayerSession.Start(data);
        File.WriteAllText(Path.Combine(data, "social.txt"), Network);
        SocialNetworking.Instance.Login();
        ProgressionTests.LoadLevel(1);
        LevelState.Instance.AddAward(SelviroAchievements.Instance.Island1);
        LevelState.Instance.AddAward(SelviroAchievements.Instance.CannonBlast);
        UserInterface.Instance.ShowEndGameUI();
        Engine.RunFrames(5);
        Assert.Equal(string.Empty, Program.Tap("Next"));
        Assert.Equal(string.Empty, Program.Tap("Post"));
        Assert.StartsWith("post: Coconut Island,Cannoneer | Ann completed", SocialStandIn.Sent[0]);
    }
}
