using System;
using System.IO;
using UnityEngine;
using Xunit;

// Social: the game's log-in button, friend list, invite and post, through the social stand-in as the player registers it.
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

    static GameObject FriendButtonPrefab()
    {
        GameObject prefab = Engine.NewPrefab("FriendButton");
        prefab.AddComponent<MeshFilter>();
        prefab.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
        prefab.AddComponent<BoxCollider>();
        UiRig.Quad(prefab, 2f, 1f);
        FriendButton button = prefab.AddComponent<FriendButton>();
        button.name = UiRig.Make("Name", prefab, typeof(CCText)).GetComponent<CCText>();
        button.score = UiRig.Make("Score", prefab, typeof(CCText)).GetComponent<CCText>();
        button.image = UiRig.Drawn("Image", prefab);
        return prefab;
    }

    [Fact]
    public void LogInShowsTheSocialObjectsFriendsInviteAndPost()
    {
        UiRig.Start();
        SocialStandIn.Register();
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "social.txt"), Network);
        UiRig.Make("GameState", null, typeof(GameState), typeof(UserPreferences));
        FacebookConnectButton connect = UiRig.Button<FacebookConnectButton>("Connect", null, 0f, -3f);
        GameObject early = UiRig.Make("FriendsPanel", null, typeof(RequiresSocial));
        early.GetComponent<RequiresSocial>().requiresLogin = true;
        Engine.RunFrames(2);
        Assert.False(early);
        Assert.True(connect.IsActive);

        UiRig.Tap(connect.gameObject);
        Assert.True(SocialNetworking.Instance.IsLoggedIn);
        Assert.Equal("Ann", SocialNetworking.Instance.Player.name);
        Assert.False(connect.IsActive);
        // Social log-in switches to the social user's profile.
        Assert.Equal("1001", GameDatabase.Instance.CurrentUser);

        GameObject panel = UiRig.Make("FriendsPanel", null);
        panel.SetActive(false);
        RequiresSocial gate = panel.AddComponent<RequiresSocial>();
        gate.requiresLogin = true;
        gate.requiresFacebook = true;
        FriendList list = panel.AddComponent<FriendList>();
        list.friendButtonPrefab = FriendButtonPrefab();
        list.align = UiRig.Make("Row", panel, typeof(AutoAlign)).GetComponent<AutoAlign>();
        panel.SetActive(true);
        Engine.RunFrames(2);
        Assert.True(panel);

        // Friends who have the game, highest lifetime score first; the free places invite.
        FriendButton[] buttons = list.align.GetComponentsInChildren<FriendButton>();
        Assert.Equal(4, buttons.Length);
        Assert.Equal("Di", buttons[0].name.Text);
        Assert.Equal("3,000", buttons[0].score.Text);
        Assert.Equal("Bob", buttons[1].name.Text);
        UiRig.Tap(buttons[3].gameObject);
        Assert.Equal(new[] { "invite" }, SocialStandIn.Sent.ToArray());

        // The level's achievement is posted under the player's name.
        LevelState level = UiRig.Make("LevelState", null, typeof(LevelState)).GetComponent<LevelState>();
        PostAchievementButton post = UiRig.Button<PostAchievementButton>("Post", null, 4f, -3f);
        Engine.RunFrames(1);
        SelviroAchievementItem blasts = new SelviroAchievementItem("TestBlasts", 1);
        blasts.Count++;
        level.AddAward(blasts);
        UiRig.Tap(post.gameObject);
        Assert.Equal(2, SocialStandIn.Sent.Count);
        Assert.EndsWith("| Ann unlocked achTestBlaststitle", SocialStandIn.Sent[1]);
        Assert.False(post.IsActive);
    }

    [Fact]
    public void CancelledLogInLeavesTheGameLoggedOutAndPostsNothing()
    {
        UiRig.Start();
        SocialStandIn.Register();
        FacebookConnectButton connect = UiRig.Button<FacebookConnectButton>("Connect", null, 0f, -3f);
        Engine.RunFrames(2);
        UiRig.Tap(connect.gameObject);
        Assert.False(SocialNetworking.Instance.IsLoggedIn);
        Assert.True(connect.IsActive);
        SocialNetworking.Instance.InviteFriends();
        Assert.Empty(SocialStandIn.Sent);
    }
}
