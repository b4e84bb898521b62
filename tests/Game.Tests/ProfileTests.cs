using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the player as a person at the keyboard does: starts it on a data folder (a restart is a new start on the same
/// folder), waits for screens, taps objects through their camera and types keys.
/// </summary>
static class PlayerSession
{
    public static string NewDataFolder()
    {
        return Path.Combine(Path.GetTempPath(), "profiles-" + Guid.NewGuid().ToString("N"));
    }

    /// <summary>
    /// A new start of the player on the folder, as a new process: the game's own static state (its singletons and the
    /// premium flag) is dropped first, since Engine.Reset clears only the engine stand-in; then Program.Boot, and frames
    /// until the main menu shows. The cloud (the Parse stand-in's server) is outside the process and stays.
    /// </summary>
    public static void Start(string folder)
    {
        Program.Boot(folder);
        RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(MainMenuUI)) != null, 900);
    }

    /// <summary>Runs frames until done holds; fails the test if it never does.</summary>
    public static void RunUntil(Func<bool> done, int maxFrames = 600)
    {
        for (int i = 0; i < maxFrames && !done(); i++)
        {
            Engine.RunFrames(1);
        }
        Assert.True(done(), "the screen never got there (scene " + Application.loadedLevelName + ")");
    }

    public static T Find<T>() where T : Component
    {
        return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
    }

    /// <summary>True once the object's dialog has finished opening (objects outside dialogs count as shown).</summary>
    public static bool Shown(Component c)
    {
        if (c == null || !c.gameObject.activeInHierarchy) return false;
        DialogController d = DialogController.GetParentDialog(c.gameObject);
        return d == null || d.current == DialogController.state.Open;
    }

    /// <summary>
    /// Waits for the object's dialog to open, then moves the mouse onto it through the GUI camera, presses and releases,
    /// a frame each (as Program.Tap does for a named object).
    /// </summary>
    public static void Tap(Component c)
    {
        RunUntil(() => Shown(c));
        Vector3 point = c.collider != null ? c.collider.bounds.center : c.transform.position;
        Program.Click(GuiManager.Instance.camera.WorldToScreenPoint(point));
    }

    public static void Type(string text)
    {
        Program.Execute("text " + text);
    }

    public static void Key(KeyCode key)
    {
        Program.Execute("key " + key);
    }

    /// <summary>Taps into a text field and deletes what it holds.</summary>
    public static void ClearField(GuiTextEntry field)
    {
        Tap(field);
        while (field.Text.Length > 0)
        {
            Key(KeyCode.Backspace);
        }
    }

    /// <summary>The welcome dialog of a profile's first visit to the menu: OK goes on to the profile dialog.</summary>
    public static CreateProfileButton OpenProfileDialogFromWelcome()
    {
        RunUntil(() => Shown(Find<CloseWelcomeScreen>()));
        Tap(Find<CloseWelcomeScreen>());
        RunUntil(() => Shown(Find<CreateProfileButton>()));
        return Find<CreateProfileButton>();
    }

    /// <summary>Closes the welcome dialog and the profile dialog it leads to, keeping the current profile.</summary>
    public static void DismissWelcome()
    {
        CreateProfileButton create = OpenProfileDialogFromWelcome();
        GameObject dialog = DialogController.GetParentDialog(create.gameObject).gameObject;
        Tap(dialog.GetComponentInChildren<CloseDialogButton>());
        RunUntil(() => dialog == null);
    }

    // ---------------------------------------------------------------- the menu's dialogs

    /// <summary>Waits until the menu's title and button bar (started on the scene's first frame) have finished sliding in.</summary>
    public static void WaitForMenu()
    {
        Engine.RunFrames(1);
        RunUntil(() => MainMenuUI.Instance.CanToggle);
    }

    /// <summary>The menu's profiles button (an OpenDialogButton kept only while profiles are on), tapped: the profiles dialog opens.</summary>
    public static UserListViewer OpenProfiles()
    {
        WaitForMenu();
        Tap(GameObject.Find("Profiles").GetComponent<OpenDialogButton>());
        RunUntil(() => Shown(Find<SwitchUsersButton>()));
        return Find<UserListViewer>();
    }

    /// <summary>The menu's options button (an OpenDialogButton), tapped: the options dialog opens.</summary>
    public static GameObject OpenOptions()
    {
        WaitForMenu();
        Tap(GameObject.Find("Options").GetComponent<OpenDialogButton>());
        RunUntil(() => Shown(Find<SaveUserOptions>()));
        return DialogController.GetParentDialog(Find<SaveUserOptions>().gameObject).gameObject;
    }

    public static T Control<T>(GameObject dialog, string name) where T : Component
    {
        return (dialog.transform.Find(name) ?? dialog.transform.Find("DisplayPage/" + name)).GetComponent<T>();
    }

    /// <summary>Presses a slider at the given fraction of its length and lets go.</summary>
    public static void Slide(SliderBar bar, float fraction)
    {
        RunUntil(() => Shown(bar));
        Bounds b = bar.collider.bounds;
        Vector3 point = new Vector3(b.min.x + fraction * b.size.x, b.center.y, b.center.z);
        Engine.SetMousePosition(GuiManager.Instance.camera.WorldToScreenPoint(point));
        Engine.RunFrames(1);
        Engine.SetMouseButton(0, true);
        Engine.RunFrames(2);
        Engine.SetMouseButton(0, false);
        Engine.RunFrames(10);
    }

    /// <summary>The list's entry showing the named profile.</summary>
    public static UserViewer Entry(UserListViewer list, string playerName)
    {
        foreach (GameObject g in list.users)
        {
            if (g != null && g.GetComponent<UserViewer>().UserName == playerName) return g.GetComponent<UserViewer>();
        }
        return null;
    }

    /// <summary>
    /// The player stays in the menu until the game has saved: it saves from its main loop (GameState.Update) at most
    /// every 15 s of real time, so the idle frames are long ones (a quarter second each).
    /// </summary>
    public static void WaitForSave()
    {
        GameDatabase.Instance.Save();
        Engine.FrameStep = 0.25f;
        RunUntil(() => !GameDatabase.Instance.IsDirty, 120);
        Engine.FrameStep = 1f / 30f;
    }

    /// <summary>Runs frames until the scene loaded at the time of the call has been replaced by a new load of it.</summary>
    public static void WaitForReload()
    {
        MainMenuUI before = Find<MainMenuUI>();
        RunUntil(() => before == null && Find<MainMenuUI>() != null);
    }
}

// Local profiles: the profile dialog, the profile list, saves kept across a restart, settings per profile.
public class ProfileTests
{
    [Fact]
    public void ProfileDialogCreatesAndSwitchesToANewProfile()
    {
        PlayerSession.Start(PlayerSession.NewDataFolder());
        CreateProfileButton create = PlayerSession.OpenProfileDialogFromWelcome();
        Assert.Equal("Player", create.textEntry.Text);

        PlayerSession.ClearField(create.textEntry);
        PlayerSession.Type("Marina");
        PlayerSession.Tap(create);
        PlayerSession.WaitForReload();

        Assert.Equal("Marina", GameDatabase.Instance.CurrentUser);
        Assert.Equal("Marina", GameDatabase.Instance.UserDB.GetStringValue("playername"));
        Assert.Equal(Config.GetFloat("StartingCoins", 1000).Value, Wallet.Instance.PurchasedCoins);
        Assert.NotNull(GameDatabase.Instance.GameDB.GetSubDB("user_player"));
    }

    /// <summary>Makes a profile through the welcome's profile dialog and closes the welcome the new profile gets.</summary>
    static void CreateProfile(string name)
    {
        CreateProfileButton create = PlayerSession.OpenProfileDialogFromWelcome();
        PlayerSession.ClearField(create.textEntry);
        PlayerSession.Type(name);
        PlayerSession.Tap(create);
        PlayerSession.WaitForReload();
        PlayerSession.DismissWelcome();
    }

    [Fact]
    public void CurrentProfileCoinsAndProgressComeBackAfterARestart()
    {
        string folder = PlayerSession.NewDataFolder();
        PlayerSession.Start(folder);
        CreateProfile("Anne Marie");
        // What a won level leaves: sand dollars awarded and the level marked complete.
        Wallet.Instance.PurchasedCoins += 250;
        GameDatabase.Instance.UserDB.SetBoolValue(GameDatabase.GetLevelCompleteString(1, 1), true);
        PlayerSession.WaitForSave();

        PlayerSession.Start(folder);

        Assert.Equal("Anne Marie", GameDatabase.Instance.CurrentUser);
        Assert.Equal(1250f, Wallet.Instance.PurchasedCoins);
        Assert.True(GameDatabase.Instance.UserDB.GetBoolValue(GameDatabase.GetLevelCompleteString(1, 1)));
        Assert.Null(PlayerSession.Find<CloseWelcomeScreen>());
    }

    [Fact]
    public void ProfileListShowsEachProfileAndSwitchingBringsItsData()
    {
        PlayerSession.Start(PlayerSession.NewDataFolder());
        CreateProfile("Marina");
        // Marina plays: sand dollars won, island 2 level 3 chosen last, level 1-1 done.
        Wallet.Instance.PurchasedCoins += 500;
        GameDatabase.Instance.UserDB.SetIntValue("mudhen", 2);
        GameDatabase.Instance.UserDB.SetIntValue("passengerpigeon", 3);
        GameDatabase.Instance.UserDB.SetBoolValue(GameDatabase.GetLevelCompleteString(1, 1), true);
        PlayerSession.WaitForSave();

        UserListViewer list = PlayerSession.OpenProfiles();
        Assert.Equal(2, list.users.Length);
        UserViewer marina = PlayerSession.Entry(list, "Marina");
        UserViewer player = PlayerSession.Entry(list, "Player");
        Assert.Same(marina, list.SelectedUser);
        Assert.Equal("Marina", marina.title.Text);
        Assert.Equal("1,500", marina.coins.Text);
        Assert.Equal("Island2", marina.islandName.textID);
        Assert.Equal("Level2_3", marina.reefName.textID);
        Assert.Equal("1,000", player.coins.Text);
        Assert.Equal("Island1", player.islandName.textID);

        PlayerSession.Tap(player);
        Assert.Same(player, list.SelectedUser);
        PlayerSession.Tap(PlayerSession.Find<SwitchUsersButton>());
        PlayerSession.WaitForReload();

        Assert.Equal("Player", GameDatabase.Instance.CurrentUser);
        Assert.Equal(1000f, Wallet.Instance.PurchasedCoins);
        Assert.False(GameDatabase.Instance.UserDB.GetBoolValue(GameDatabase.GetLevelCompleteString(1, 1)));

        list = PlayerSession.OpenProfiles();
        PlayerSession.Tap(PlayerSession.Entry(list, "Marina"));
        PlayerSession.Tap(PlayerSession.Find<SwitchUsersButton>());
        PlayerSession.WaitForReload();

        Assert.Equal("Marina", GameDatabase.Instance.CurrentUser);
        Assert.Equal(1500f, Wallet.Instance.PurchasedCoins);
        Assert.True(GameDatabase.Instance.UserDB.GetBoolValue(GameDatabase.GetLevelCompleteString(1, 1)));
    }

    [Fact]
    public void CoinsWonJustBeforeSwitchingStayWithTheirProfile()
    {
        PlayerSession.Start(PlayerSession.NewDataFolder());
        CreateProfile("Marina");
        PlayerSession.WaitForSave();
        Wallet.Instance.PurchasedCoins += 500;

        UserListViewer list = PlayerSession.OpenProfiles();
        PlayerSession.Tap(PlayerSession.Entry(list, "Player"));
        PlayerSession.Tap(PlayerSession.Find<SwitchUsersButton>());
        PlayerSession.WaitForReload();
        Assert.Equal(1000f, Wallet.Instance.PurchasedCoins);

        list = PlayerSession.OpenProfiles();
        PlayerSession.Tap(PlayerSession.Entry(list, "Marina"));
        PlayerSession.Tap(PlayerSession.Find<SwitchUsersButton>());
        PlayerSession.WaitForReload();
        Assert.Equal(1500f, Wallet.Instance.PurchasedCoins);
    }

    [Fact]
    public void OptionsAreKeptForTheProfileAcrossARestart()
    {
        string folder = PlayerSession.NewDataFolder();
        PlayerSession.Start(folder);
        CreateProfile("Marina");
        Screen.fullScreen = true;   // a standalone player starts full screen

        // Full screen is off among the options until chosen: saving the options gives a 1280x720 window.
        GameObject options = PlayerSession.OpenOptions();
        Assert.False(PlayerSession.Control<FullScreenStateButton>(options, "FullScreen").ClickState);
        PlayerSession.Tap(PlayerSession.Control<UserOptionCheckbox>(options, "ShowObjectives"));
        PlayerSession.Tap(PlayerSession.Control<UserOptionCheckbox>(options, "Default3D"));
        PlayerSession.Slide(PlayerSession.Control<SliderBar>(options, "MouseSensitivity"), 0.8f);
        PlayerSession.Slide(PlayerSession.Control<SliderBar>(options, "Quality"), 0.2f);
        UserPreferences.Instance.InputType = UserPreferences.InputStyle.RealTouch;   // no control of the code sets it
        PlayerSession.Tap(PlayerSession.Control<SaveUserOptions>(options, "SaveOptions"));
        PlayerSession.RunUntil(() => options == null);
        Assert.False(Screen.fullScreen);
        Assert.Equal(1, QualitySettings.GetQualityLevel());

        // Full screen chosen with a display mode.
        options = PlayerSession.OpenOptions();
        PlayerSession.Tap(PlayerSession.Control<FullScreenStateButton>(options, "FullScreen"));
        PlayerSession.Tap(Array.Find((DisplayViewer[])UnityEngine.Object.FindObjectsOfType(typeof(DisplayViewer)), v => v.ScreenResolution.width == 1280 && v.ScreenResolution.height == 720));
        PlayerSession.Tap(PlayerSession.Control<SaveUserOptions>(options, "SaveOptions"));
        PlayerSession.RunUntil(() => options == null);
        Assert.True(Screen.fullScreen);
        PlayerSession.WaitForSave();

        PlayerSession.Start(folder);

        Assert.Equal("Marina", GameDatabase.Instance.CurrentUser);
        // The restart is one more session since a purchase; no day has passed since the last start.
        Assert.Equal(1, GameDatabase.Instance.SessionsSincePurchase);
        Assert.False(GameDatabase.Instance.GetUserOption("showobjectives"));
        Assert.False(GameDatabase.Instance.GetUserOption("default3d"));
        Assert.Equal(0.8f, UserPreferences.Instance.MouseSensetivity, 2);
        Assert.Equal(UserPreferences.InputStyle.RealTouch, UserPreferences.Instance.InputType);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.True(GameDatabase.Instance.GetUserOption("fullscreen"));
        Assert.True(ScreenManager.IsFullScreen);
        options = PlayerSession.OpenOptions();
        Assert.False(PlayerSession.Control<UserOptionCheckbox>(options, "ShowObjectives").ClickState);
        Assert.True(PlayerSession.Control<Toggle2DButton>(options, "View2D").ClickState);
        Assert.False(MapNavigation.Instance.is3DView);
        Assert.Same(MapNavigation.Instance.camera2D, Camera.main);
        Assert.Equal(0.8f, PlayerSession.Control<SliderBar>(options, "MouseSensitivity").Percentage, 2);
        Assert.Equal(0.2f, PlayerSession.Control<SliderBar>(options, "Quality").Percentage, 2);
        PlayerSession.Tap(PlayerSession.Control<SaveUserOptions>(options, "SaveOptions"));

        // The other profile keeps its own options; quality and the screen are the device's.
        UserListViewer list = PlayerSession.OpenProfiles();
        PlayerSession.Tap(PlayerSession.Entry(list, "Player"));
        PlayerSession.Tap(PlayerSession.Find<SwitchUsersButton>());
        PlayerSession.WaitForReload();
        Assert.True(GameDatabase.Instance.GetUserOption("showobjectives"));
        Assert.True(GameDatabase.Instance.GetUserOption("default3d"));
        Assert.Equal(Config.GetFloat("InputSensitivity", 0.05f).Value, UserPreferences.Instance.MouseSensetivity);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.True(GameDatabase.Instance.GetUserOption("fullscreen"));
    }

    [Fact]
    public void ProfileNameShorterThanFourLettersIsRefused()
    {
        PlayerSession.Start(PlayerSession.NewDataFolder());
        CreateProfileButton create = PlayerSession.OpenProfileDialogFromWelcome();

        PlayerSession.ClearField(create.textEntry);
        PlayerSession.Type("Max");
        PlayerSession.Tap(create);
        PlayerSession.RunUntil(() => PlayerSession.Find<CenterDialogController>().transform.Find(create.errorPrefab.name + "(Clone)") != null);

        Assert.Equal("Player", GameDatabase.Instance.CurrentUser);
        Assert.Null(GameDatabase.Instance.GameDB.GetSubDB("user_max"));
    }
}
