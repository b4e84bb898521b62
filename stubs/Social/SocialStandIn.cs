// Stand-in for the social network provider (sign-in, friends, invite, post) that SocialNetworking forwards to; src has
// none. It is its own project because it calls the game's SocialNetworking, and src can't reference a project that
// references src: the player references it and calls Register at start. The network is read at each log-in from
// "social.txt" in the data folder (DatabaseLoader text format); without it, or without a "user" entry, log-in fails
// as a cancelled sign-in dialog would:
//     user { id = "1001" name = "Ann" male = false score = 1200 }
//     friends { 1002 { name = "Bob" male = true score = 900 plays = true } 1003 { name = "Cy" } }
// ("plays": the friend has the game and is validated; "score": lifetime score). Posts and invites, signed in only,
// are logged and kept.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class SocialStandIn
{
    static bool loggedIn;

    /// <summary>Posts ("post: title | description") and invites ("invite") sent through the provider, in order.</summary>
    public static readonly List<string> Sent = new List<string>();

    /// <summary>Registers the provider with SocialNetworking (once; a repeated call starts logged out).</summary>
    public static void Register()
    {
        SocialNetworking s = SocialNetworking.Instance;
        s.capabilitiesCallback -= Capabilities;
        s.loginCallback -= Login;
        s.logoutCallback -= Logout;
        s.getFriendsListCallback -= SendFriends;
        s.getExtraDataCallback -= ExtraData;
        s.postAchievementCallback -= Post;
        s.inviteFriends -= Invite;
        s.postScoreCallback -= PostScore;
        s.capabilitiesCallback += Capabilities;
        s.loginCallback += Login;
        s.logoutCallback += Logout;
        s.getFriendsListCallback += SendFriends;
        s.getExtraDataCallback += ExtraData;
        s.postAchievementCallback += Post;
        s.inviteFriends += Invite;
        s.postScoreCallback += PostScore;
        loggedIn = false;
        Sent.Clear();
    }

    static Database Network()
    {
        string path = Path.Combine(Application.persistentDataPath, "social.txt");
        Database db = new Database();
        if (!File.Exists(path) || !DatabaseLoader.LoadDatabase(db, File.ReadAllText(path)))
            return null;
        return db;
    }

    static void Capabilities(SocialNetworking.Capabilities caps, ref bool result)
    {
        switch (caps)
        {
            case SocialNetworking.Capabilities.Facebook:
                result = true;
                break;
            case SocialNetworking.Capabilities.IsLoggedIn:
            case SocialNetworking.Capabilities.FacebookLoggedIn:
            case SocialNetworking.Capabilities.InviteFriend:
            case SocialNetworking.Capabilities.PostAchievement:
            case SocialNetworking.Capabilities.PostLeaderboard:
            case SocialNetworking.Capabilities.PostLifetimeScore:
            case SocialNetworking.Capabilities.GetFriendList:
                result = loggedIn;
                break;
        }
    }

    static void Fill(SocialNetworking.Friend f, Database db)
    {
        f.name = db.GetStringValue("name", db.Name);
        f.lifetimeScore = db.GetIntValue("score", 0);
        f.male = db.HasBool("male") ? db.GetBoolValue("male") : (bool?)null;
    }

    static void Login()
    {
        SocialNetworking s = SocialNetworking.Instance;
        Database net = Network();
        Database user = net == null ? null : net.GetSubDB("user");
        if (user == null || user.GetStringValue("id").Length == 0)
        {
            Debug.Log("Social stand-in: sign-in cancelled (no user in social.txt)");
            s.NotifyLoginFailure(SocialNetworking.ServiceProvider.Facebook);
            return;
        }
        loggedIn = true;
        Fill(s.Player, user);
        s.Player.userID = user.GetStringValue("id");
        s.Player.validated = true;
        Debug.Log("Social stand-in: signed in as " + s.Player.name);
        s.NotifyLoggedIn(SocialNetworking.ServiceProvider.Facebook);
        SendFriends();
        s.NotifyUserDataAvailable();
        Database friends = net.GetSubDB("friends");
        if (friends != null)
        {
            friends.EnumSubDatabases(f =>
            {
                SocialNetworking.Friend friend = s.FindFriend(f.Name);
                if (f.GetBoolValue("plays") && !friend.validated)
                {
                    friend.validated = true;
                    s.NotifyFriendValidated(friend);
                }
                return true;
            });
        }
    }

    static void Logout()
    {
        loggedIn = false;
        Debug.Log("Social stand-in: signed out");
        SocialNetworking.Instance.NotifyLoggedOut(SocialNetworking.ServiceProvider.Facebook);
    }

    static void SendFriends()
    {
        Database net = loggedIn ? Network() : null;
        Database friends = net == null ? null : net.GetSubDB("friends");
        if (friends == null)
            return;
        friends.EnumSubDatabases(f =>
        {
            SocialNetworking.Friend friend = SocialNetworking.Instance.FindFriend(f.Name);
            if (friend == null)
            {
                friend = new SocialNetworking.Friend();
                SocialNetworking.Instance.AddFriend(f.Name, friend);
            }
            Fill(friend, f);
            return true;
        });
        SocialNetworking.Instance.NotifyFriendsReceived();
    }

    /// <summary>The network has no pictures: the friend's data is already complete.</summary>
    static void ExtraData(string userID, System.Action callback)
    {
        if (callback != null)
            callback();
    }

    static void Post(string title, string desc, string imageURL, string appURL)
    {
        if (!loggedIn)
            return;
        Sent.Add("post: " + title + " | " + desc);
        Debug.Log("Social stand-in: posted \"" + title + "\": " + desc);
    }

    static void Invite()
    {
        if (!loggedIn)
            return;
        Sent.Add("invite");
        Debug.Log("Social stand-in: invite sent to friends");
    }

    static void PostScore(int score)
    {
        SocialNetworking.Instance.Player.lifetimeScore = score;
    }
}
