using System;
using System.Linq;
using Parse;
using UnityEngine;
using Xunit;

// Cloud accounts and cloud saves (issue 6): the cloud dialog's create and log-in buttons through GameSaverParse and the
// Parse stand-in, GameDatabase's cloud user, saves read back from the cloud, log-out. The stand-in's server lives as
// long as the test process, so each test uses its own account names.
public class CloudTests
{
    /// <summary>
    /// The cloud dialog the options' cloud button opens (the menu scene holds none): profile name, log-in name, password
    /// twice and e-mail, the create and log-in buttons, and the dialogs they show.
    /// </summary>
    static GameObject CloudDialogPrefab()
    {
        GameObject dialog = Engine.NewPrefab("CloudDialog");
        dialog.AddComponent<DialogController>();
        GuiTextEntry profile = Field(dialog, "CloudProfileName", 3f, false);
        GuiTextEntry login = Field(dialog, "CloudLogin", 2f, false);
        GuiTextEntry password = Field(dialog, "CloudPassword", 1f, true);
        GuiTextEntry verify = Field(dialog, "CloudPasswordVerify", 0f, true);
        GuiTextEntry email = Field(dialog, "CloudEmail", -1f, false);

        CreateParseProfile create = Button<CreateParseProfile>(dialog, "CreateAccount", -2f);
        create.textEntry = profile;
        create.loginID = login;
        create.password = password;
        create.passwordVerify = verify;
        create.email = email;
        create.invalidNamePrefab = SmallDialog("InvalidName");
        create.invalidLoginNamePrefab = SmallDialog("InvalidLogin");
        create.invalidPasswordPrefab = SmallDialog("InvalidPassword");
        create.nonmatchingPasswordPrefab = SmallDialog("PasswordsDiffer");
        create.connectServerPrefab = Engine.NewPrefab("Connecting");
        create.serverErrorPrefab = Engine.NewPrefab("ServerError");

        LoginParseProfile logIn = Button<LoginParseProfile>(dialog, "LogIn", 2f);
        logIn.loginID = login;
        logIn.password = password;
        logIn.invalidLoginNamePrefab = create.invalidLoginNamePrefab;
        logIn.invalidPasswordPrefab = create.invalidPasswordPrefab;
        logIn.connectServerPrefab = create.connectServerPrefab;
        logIn.serverErrorPrefab = create.serverErrorPrefab;
        return dialog;
    }

    static GuiTextEntry Field(GameObject dialog, string name, float y, bool password)
    {
        GameObject g = Scenes.Make(name, dialog, typeof(MeshFilter), typeof(MeshRenderer), typeof(CCText), typeof(BoxCollider), typeof(GuiTextEntry));
        g.transform.localPosition = new Vector3(0f, y, -0.5f);
        g.transform.localScale = new Vector3(4f, 0.8f, 1f);
        g.GetComponent<GuiTextEntry>().password = password;
        return g.GetComponent<GuiTextEntry>();
    }

    static T Button<T>(GameObject parent, string name, float x) where T : PushButton
    {
        GameObject g = Scenes.Make(name, parent, typeof(T), typeof(BoxCollider));
        g.transform.localPosition = new Vector3(x, -2.5f, -0.5f);
        GameObject label = Scenes.Make("Label", g, typeof(MeshFilter), typeof(MeshRenderer));
        label.renderer.sharedMaterial = new Material(Shader.Find("Diffuse"));
        label.AddComponent<LocalizeText>();
        return g.GetComponent<T>();
    }

    static GameObject SmallDialog(string name)
    {
        GameObject dialog = Engine.NewPrefab(name);
        dialog.AddComponent<DialogController>();
        Button<CloseDialogButton>(dialog, name + "Close", 0f);
        return dialog;
    }

    /// <summary>A fresh player on its own data folder, at the menu, with the cloud button (ParseLoginButton) beside the menu's buttons.</summary>
    static ParseLoginButton StartDevice()
    {
        PlayerSession.Start(PlayerSession.NewDataFolder());
        PlayerSession.DismissWelcome();
        return AddCloudButton();
    }

    static ParseLoginButton AddCloudButton()
    {
        ParseLoginButton button = Button<ParseLoginButton>(PlayerSession.Find<MainMenuUI>().gameObject, "Cloud", 0f);
        button.transform.position = new Vector3(7f, 3f, 0f);
        button.dialog = CloudDialogPrefab();
        button.create = true;
        Engine.RunFrames(1);
        return button;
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
        Assert.Equal("Player", GameDatabase.Instance.UserDB.GetStringValue("playername"));
    }

    [Fact]
    public void WrongPasswordIsRefusedAndTheProfileStaysLocal()
    {
        ParseLoginButton cloud = StartDevice();
        CreateAccount(cloud, "coralfan2", "pearl42");
        WaitForCloud(DialogsClosed);

        cloud = StartDevice();
        LogIn(cloud, "coralfan2", "oyster7");
        WaitForCloud(() => PlayerSession.Find<GameSaverParse>() != null && GameObject.Find("Connecting(Clone)") != null);
        for (int i = 0; i < 30; i++) { Engine.RunFrames(1); System.Threading.Thread.Sleep(2); }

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
        // The game saves every 15 s from its main loop; the account's copy goes to the cloud with each save.
        for (int i = 0; i < 3; i++)
        {
            PlayerSession.WaitForSave();
        }
        WaitForCloud(() => ParseObject.GetQuery("hammerhead").WhereEqualTo("user", "coralfan3").FindAsync().Result.Any());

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
        cloud = AddCloudButton();
        PlayerSession.Tap(cloud);
        Assert.False(GameDatabase.Instance.IsParseUser);
        Assert.Equal(string.Empty, GameDatabase.Instance.CurrentParseUser);
    }
}
