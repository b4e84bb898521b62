using System;
using System.Linq;
using Parse;
using UnityEngine;
using Xunit;

// Cloud accounts and cloud saves: the cloud dialog's create and log-in buttons through GameSaverParse and the
// Parse stand-in, GameDatabase's cloud user, saves read back from the cloud, log-out. The stand-in's server lives as
// long as the test process, so each test uses its own account names.
public class CloudTests
{
    /// <summary>A fresh player on its own data folder, at the menu, with the menu's cloud button (ParseLoginButton).</summary>
    static ParseLoginButton StartDevice()
    {
        PlayerSession.Start(PlayerSession.NewDataFolder());
        PlayerSession.DismissWelcome();
        return CloudButton();
    }

    static ParseLoginButton CloudButton()
    {
        PlayerSession.WaitForMenu();
        return GameObject.Find("Cloud").GetComponent<ParseLoginButton>();
    }

    static GuiTextEntry Entry(string name)
    {
        return GameObject.Find(name).GetComponent<GuiTextEntry>();
    }

    static void Fill(string field, string text)
    {
        GuiTextEntry entry = Entry(field);
        PlayerSession.ClearField(entry);
        PlayerSession.Type(text);
        Assert.Equal(text, entry.Text);
    }

    static void OpenCloudDialog(ParseLoginButton cloud)
    {
        PlayerSession.Tap(cloud);
        PlayerSession.RunUntil(() => PlayerSession.Shown(PlayerSession.Find<CreateParseProfile>()));
    }

    /// <summary>Runs frames (and gives the cloud's worker threads time) until done holds.</summary>
    static void WaitForCloud(Func<bool> done)
    {
        for (int i = 0; i < 300 && !done(); i++)
        {
            Engine.RunFrames(1);
            System.Threading.Thread.Sleep(2);
        }
        Assert.True(done(), "the cloud never answered");
    }

    static void CreateAccount(ParseLoginButton cloud, string login, string password)
    {
        OpenCloudDialog(cloud);
        Fill("CloudLogin", login);
        Fill("CloudPassword", password);
        Fill("CloudPasswordVerify", password);
        PlayerSession.Tap(PlayerSession.Find<CreateParseProfile>());
    }

    static void LogIn(ParseLoginButton cloud, string login, string password)
    {
        OpenCloudDialog(cloud);
        Fill("CloudLogin", login);
        Fill("CloudPassword", password);
        PlayerSession.Tap(PlayerSession.Find<LoginParseProfile>());
    }

    static bool DialogsClosed()
    {
        return PlayerSession.Find<CreateParseProfile>() == null;
    }

    [Fact]
    public void CreatedAccountIsLoggedInAndKeptWithTheProfile()
    {
        ParseLoginButton cloud = StartDevice();

        CreateAccount(cloud, "coralfan1", "pearl42");
        WaitForCloud(DialogsClosed);

        Assert.True(GameSaverParse.Instance.IsLoggedIn);
        Assert.Equal("coralfan1", ParseUser.CurrentUser.Username);
        Assert.True(GameDatabase.Instance.IsParseUser);
        Assert.Equal("coralfan1", GameDatabase.Instance.CurrentParseUser);
        // The new account has no saved profile yet: the device's profile stays as it was.
        Assert.Equal("Player", GameDatabase.Instance.UserDB.GetStringValue("playername"));
        Assert.Equal(1000f, Wallet.Instance.PurchasedCoins);
    }

    [Fact]
    public void WrongPasswordIsRefusedAndTheProfileStaysLocal()
    {
        ParseLoginButton cloud = StartDevice();
        CreateAccount(cloud, "coralfan2", "pearl42");
        WaitForCloud(DialogsClosed);

        cloud = StartDevice();
        LogIn(cloud, "coralfan2", "oyster7");
        // The refusal reaches the dialog: the server error shows in place of "connecting".
        WaitForCloud(() => GameObject.Find("ServerError(Clone)") != null);
        Engine.RunFrames(1);
        Assert.Null(GameObject.Find("Connecting(Clone)"));

        Assert.Null(ParseUser.CurrentUser);
        Assert.False(GameSaverParse.Instance.IsLoggedIn);
        Assert.False(GameDatabase.Instance.IsParseUser);
    }

    [Fact]
    public void SavedProfileIsReadBackForTheSameAccountOnly()
    {
        ParseLoginButton cloud = StartDevice();
        CreateAccount(cloud, "coralfan3", "pearl42");
        WaitForCloud(DialogsClosed);
        Wallet.Instance.PurchasedCoins += 321;
        GameDatabase.Instance.UserDB.SetBoolValue(GameDatabase.GetLevelCompleteString(1, 2), true);
        // The account's copy goes to the cloud with each save. Another device takes it only when its save counter is 2 or
        // more away from that device's own, hence a few saves.
        for (int i = 0; i < 3; i++)
        {
            PlayerSession.WaitForSave();
        }
        WaitForCloud(() => ParseObject.GetQuery("hammerhead").WhereEqualTo("user", "coralfan3").FindAsync().Result.Any());   // on the server
        // The password stays on the device: neither the save nor the server's copy holds it.
        Assert.DoesNotContain("pearl42", GameSaver.Instance.CurrentData);
        Assert.DoesNotContain("pearl42", ParseObject.GetQuery("hammerhead").WhereEqualTo("user", "coralfan3").FindAsync().Result.First().Get<string>("spinylumpsucker"));

        // Another device: a new player logs in to the account and gets its profile.
        cloud = StartDevice();
        LogIn(cloud, "coralfan3", "pearl42");
        WaitForCloud(() => Wallet.Instance.PurchasedCoins == 1321f);
        Assert.True(GameDatabase.Instance.UserDB.GetBoolValue(GameDatabase.GetLevelCompleteString(1, 2)));

        // A third device with another account gets nothing of it.
        cloud = StartDevice();
        CreateAccount(cloud, "coralfan4", "pearl42");
        WaitForCloud(() => DialogsClosed() && GameSaverParse.Instance.IsDataSetLoaded);
        for (int i = 0; i < 30; i++) { Engine.RunFrames(1); System.Threading.Thread.Sleep(2); }
        Assert.Equal(1000f, Wallet.Instance.PurchasedCoins);
        Assert.False(GameDatabase.Instance.UserDB.GetBoolValue(GameDatabase.GetLevelCompleteString(1, 2)));
        Assert.Null(GameSaverParse.Instance.GetUserData("hammerhead", "spinylumpsucker"));
    }

    [Fact]
    public void SwitchingToALocalProfileOrLoggingOutDropsTheCloudUser()
    {
        ParseLoginButton cloud = StartDevice();
        CreateAccount(cloud, "coralfan5", "pearl42");
        WaitForCloud(DialogsClosed);

        // A new local profile, made in the profiles dialog: the cloud user is detached from the game.
        PlayerSession.OpenProfiles();
        CreateProfileButton create = PlayerSession.Find<SwitchUsersButton>().transform.parent.GetComponentInChildren<CreateProfileButton>();
        PlayerSession.ClearField(create.textEntry);
        PlayerSession.Type("Marina");
        PlayerSession.Tap(create);
        PlayerSession.WaitForReload();
        PlayerSession.DismissWelcome();
        Assert.False(GameSaverParse.Instance.IsLoggedIn);
        Assert.False(GameDatabase.Instance.IsParseUser);

        // Back to the account's profile: it logs in again with what the profile keeps.
        UserListViewer list = PlayerSession.OpenProfiles();
        PlayerSession.Tap(PlayerSession.Entry(list, "Player"));
        PlayerSession.Tap(PlayerSession.Find<SwitchUsersButton>());
        PlayerSession.WaitForReload();
        WaitForCloud(() => GameSaverParse.Instance.IsLoggedIn && GameSaverParse.Instance.IsDataSetLoaded);
        Assert.Equal("coralfan5", ParseUser.CurrentUser.Username);
        Assert.Equal("coralfan5", GameDatabase.Instance.CurrentParseUser);

        // The cloud button, while connected, logs out: the profile keeps the account no more.
        cloud = CloudButton();
        PlayerSession.Tap(cloud);
        Assert.False(GameDatabase.Instance.IsParseUser);
        Assert.Equal(string.Empty, GameDatabase.Instance.CurrentParseUser);
    }
}
