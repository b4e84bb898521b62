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
        Engine.SetMousePosition(GuiManager.Instance.camera.WorldToScreenPoint(point));
        Engine.RunFrames(1);
        Engine.SetMouseButton(0, true);
        Engine.RunFrames(1);
        Engine.SetMouseButton(0, false);
        Engine.RunFrames(1);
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

    // ---------------------------------------------------------------- objects the menu scene lacks

    static Material Blank()
    {
        return new Material(Shader.Find("Diffuse"));
    }

    /// <summary>A flat w x h quad, so that renderer bounds (and AutoAlign) see the object's size.</summary>
    static Mesh Quad(float w, float h)
    {
        Mesh m = new Mesh();
        m.vertices = new[] { new Vector3(-w / 2, -h / 2, 0), new Vector3(w / 2, -h / 2, 0), new Vector3(w / 2, h / 2, 0), new Vector3(-w / 2, h / 2, 0) };
        m.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
        m.triangles = new[] { 0, 2, 1, 0, 3, 2 };
        m.RecalculateBounds();
        return m;
    }

    /// <summary>An object drawn with its own blank material, at a point of its parent in front of it.</summary>
    public static GameObject Drawn(string name, GameObject parent, float x, float y, params Type[] components)
    {
        GameObject g = Scenes.Make(name, parent, typeof(MeshFilter), typeof(MeshRenderer));
        g.renderer.sharedMaterial = Blank();
        g.transform.localPosition = new Vector3(x, y, -0.5f);
        foreach (Type t in components) g.AddComponent(t);
        return g;
    }

    public static T Button<T>(GameObject parent, string name, float x, float y) where T : Component
    {
        GameObject g = Drawn(name, parent, x, y, typeof(BoxCollider), typeof(T));
        Drawn("Label", g, 0f, 0f, typeof(LocalizeText));
        return g.GetComponent<T>();
    }

    public static GuiTextEntry Field(GameObject parent, string name, float x, float y)
    {
        GameObject g = Drawn(name, parent, x, y, typeof(CCText), typeof(BoxCollider), typeof(GuiTextEntry));
        g.transform.localScale = new Vector3(4f, 0.8f, 1f);
        g.layer = Layers.UI;
        return g.GetComponent<GuiTextEntry>();
    }

    /// <summary>A dialog prefab as CenterDialogController creates them: it opens itself and is destroyed once closed.</summary>
    public static GameObject DialogPrefab(string name)
    {
        GameObject dialog = Engine.NewPrefab(name);
        dialog.AddComponent<DialogController>();
        return dialog;
    }

    /// <summary>
    /// The profiles dialog: the list of profiles (UserListViewer in its ScrollArea, one UserViewer entry per profile), a
    /// name field with the create button, and the switch button.
    /// </summary>
    static GameObject ProfilesDialogPrefab()
    {
        GameObject dialog = DialogPrefab("ProfilesDialog");

        ScrollArea area = ListScroll(dialog, "UserScroll", 1f, 6f);

        GameObject list = Scenes.Make("UserList", dialog, typeof(AutoAlign), typeof(UserListViewer));
        list.transform.localPosition = new Vector3(0f, 3.5f, -0.5f);
        AutoAlign align = list.GetComponent<AutoAlign>();
        align.align = AutoAlign.Alignment.VerticalDown;
        align.spaceY = 0.2f;
        UserListViewer viewer = list.GetComponent<UserListViewer>();
        viewer.scrollArea = area;
        viewer.selectedUserState = Blank();
        viewer.normalUserState = Blank();

        GameObject entry = Drawn("UserEntry", list, 0f, 0f, typeof(BoxCollider));
        entry.GetComponent<MeshFilter>().sharedMesh = Quad(7f, 1f);
        entry.GetComponent<BoxCollider>().size = new Vector3(7f, 1f, 0.2f);
        UserViewer user = entry.AddComponent<UserViewer>();
        user.image = Drawn("Image", entry, -3f, 0f);
        user.facebookImage = Drawn("Facebook", entry, 2f, 0f);
        user.twitterImage = Drawn("Twitter", entry, 2.4f, 0f);
        user.emailImage = Drawn("Email", entry, 2.8f, 0f);
        user.cloudImage = Drawn("Cloud", entry, 3.2f, 0f);
        user.title = Drawn("Name", entry, -1f, 0.25f, typeof(CCText)).GetComponent<CCText>();
        user.description = Drawn("Score", entry, -1f, -0.25f, typeof(CCText)).GetComponent<CCText>();
        user.coins = Drawn("Coins", entry, 1f, 0.25f, typeof(CCText)).GetComponent<CCText>();
        user.islandName = Drawn("Island", entry, 1f, -0.25f, typeof(LocalizeText)).GetComponent<LocalizeText>();
        user.reefName = Drawn("Reef", entry, 2f, -0.25f, typeof(LocalizeText)).GetComponent<LocalizeText>();
        viewer.achievementItem = entry;

        GuiTextEntry name = Field(dialog, "NewProfileName", -3f, -3f);
        CreateProfileButton create = Button<CreateProfileButton>(dialog, "NewProfile", 1f, -3f);
        create.textEntry = name;
        create.errorPrefab = DialogPrefab("NewProfileNameError");
        Button<CloseDialogButton>(create.errorPrefab, "NewProfileNameErrorClose", 0f, -1f);
        Button<SwitchUsersButton>(dialog, "SwitchProfile", 4f, -3f).viewer = viewer;
        Button<CloseDialogButton>(dialog, "CloseProfiles", 4f, -4.2f);
        return dialog;
    }

    /// <summary>The menu's profiles button (an OpenDialogButton kept only while profiles are on), tapped: the profiles dialog opens.</summary>
    public static UserListViewer OpenProfiles()
    {
        GameObject menu = Find<MainMenuUI>().gameObject;
        OpenDialogButton button = Button<OpenDialogButton>(menu, "Profiles", 7f, 2f);
        button.gameObject.AddComponent<RequiresProfiles>();
        button.transform.position = new Vector3(7f, 2f, 0f);
        button.dialog = ProfilesDialogPrefab();
        button.create = true;
        Engine.RunFrames(1);
        Tap(button);
        RunUntil(() => Shown(Find<SwitchUsersButton>()));
        return Find<UserListViewer>();
    }

    /// <summary>A list in a ScrollArea whose scroll camera (ScrollActor) the list's range is worked out for.</summary>
    static ScrollArea ListScroll(GameObject parent, string name, float y, float height)
    {
        GameObject scroll = Drawn(name, parent, 0f, y, typeof(MeshCollider));
        scroll.transform.localPosition = new Vector3(0f, y, 0f);
        scroll.GetComponent<MeshFilter>().sharedMesh = Quad(8f, height);
        scroll.GetComponent<MeshCollider>().sharedMesh = scroll.GetComponent<MeshFilter>().sharedMesh;
        ScrollArea area = scroll.AddComponent<ScrollArea>();
        GameObject scrollCamera = Scenes.Make(name + "Camera", scroll, typeof(Camera), typeof(ScrollActor));
        scrollCamera.camera.orthographic = true;
        scrollCamera.camera.orthographicSize = height / 2f;
        scrollCamera.camera.enabled = false;
        area.cameraActor = scrollCamera.GetComponent<ScrollActor>();
        area.cameraActor.scrollArea = area;
        return area;
    }

    /// <summary>A slider bar: the position of a press along its quad sets its value.</summary>
    static T Slider<T>(GameObject parent, string name, float x, float y) where T : SliderBar
    {
        GameObject g = Drawn(name, parent, x, y, typeof(MeshCollider));
        g.GetComponent<MeshFilter>().sharedMesh = Quad(4f, 0.6f);
        g.GetComponent<MeshCollider>().sharedMesh = g.GetComponent<MeshFilter>().sharedMesh;
        g.layer = Layers.UI;
        return g.AddComponent<T>();
    }

    /// <summary>
    /// The options dialog: profile options (objectives shown, 3D by default), the 2D view toggle, the mouse and scroll
    /// sensitivities, graphics quality, full screen with the display modes (ScreenManager's resolutions), and the button
    /// that applies and saves them.
    /// </summary>
    static GameObject OptionsDialogPrefab()
    {
        GameObject dialog = DialogPrefab("OptionsDialog");
        TabManager tabs = dialog.AddComponent<TabManager>();
        TabButton displayTab = Button<TabButton>(dialog, "DisplayTab", -6f, 4.3f);
        displayTab.manager = tabs;
        tabs.tabList = new[] { displayTab };

        Button<UserOptionCheckbox>(dialog, "ShowObjectives", -6f, 3f).userKey = "showobjectives";
        Button<UserOptionCheckbox>(dialog, "Default3D", -6f, 2f).userKey = "default3d";
        Button<Toggle2DButton>(dialog, "View2D", -6f, 1f);
        Slider<SliderBar>(dialog, "MouseSensitivity", 2f, 3f).profileKey = "MouseSensetivity";
        Slider<SliderBar>(dialog, "ScrollSensitivity", 2f, 2f).profileKey = "ScrollSensetivity";
        Slider<GraphicsQualitySlider>(dialog, "Quality", 2f, 1f).description = Drawn("QualityName", dialog, 5f, 1f, typeof(LocalizeText)).GetComponent<LocalizeText>();

        GameObject displayList = Scenes.Make("DisplayModes", dialog);
        GameObject modes = Scenes.Make("ModeList", displayList, typeof(AutoAlign), typeof(DisplayModeViewer));
        modes.transform.localPosition = new Vector3(2f, -0.5f, -0.5f);
        modes.GetComponent<AutoAlign>().align = AutoAlign.Alignment.VerticalDown;
        DisplayModeViewer viewer = modes.GetComponent<DisplayModeViewer>();
        viewer.scrollArea = ListScroll(displayList, "ModeScroll", -1.5f, 2.5f);
        GameObject mode = Drawn("DisplayMode", modes, 0f, 0f, typeof(BoxCollider), typeof(DisplayViewer));
        mode.GetComponent<MeshFilter>().sharedMesh = Quad(4f, 0.6f);
        mode.GetComponent<BoxCollider>().size = new Vector3(4f, 0.6f, 0.2f);
        mode.GetComponent<DisplayViewer>().screenResolution = Drawn("Size", mode, 0f, 0f, typeof(LocalizeText)).GetComponent<LocalizeText>();
        mode.GetComponent<DisplayViewer>().screenResolution.textID = "%width%x%height%";
        viewer.achievementItem = mode;
        Button<FullScreenStateButton>(dialog, "FullScreen", -6f, 0f).displayList = displayList;

        SaveUserOptions save = Button<SaveUserOptions>(dialog, "SaveOptions", 5f, -4.2f);
        save.lowResolutionPrefab = DialogPrefab("LowResolution");
        Button<LowResolutionButton>(save.lowResolutionPrefab, "KeepLowResolution", 0f, -1f).text = Drawn("Question", save.lowResolutionPrefab, 0f, 1f, typeof(LocalizeText)).GetComponent<LocalizeText>();
        return dialog;
    }

    /// <summary>The menu's options button (an OpenDialogButton), tapped: the options dialog opens.</summary>
    public static GameObject OpenOptions()
    {
        GameObject menu = Find<MainMenuUI>().gameObject;
        OpenDialogButton button = Button<OpenDialogButton>(menu, "OptionsDialogButton", 7f, 1f);
        button.transform.position = new Vector3(7f, 1f, 0f);
        button.dialog = OptionsDialogPrefab();
        button.create = true;
        Engine.RunFrames(1);
        Tap(button);
        RunUntil(() => Shown(Find<SaveUserOptions>()));
        return DialogController.GetParentDialog(Find<SaveUserOptions>().gameObject).gameObject;
    }

    public static T Control<T>(GameObject dialog, string name) where T : Component
    {
        return dialog.transform.Find(name).GetComponent<T>();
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

// Local profiles (issue 9): the profile dialog, the profile list, saves kept across a restart, settings per profile.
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
        PlayerSession.Tap(PlayerSession.Find<DisplayViewer>());
        PlayerSession.Tap(PlayerSession.Control<SaveUserOptions>(options, "SaveOptions"));
        PlayerSession.RunUntil(() => options == null);
        Assert.True(Screen.fullScreen);
        PlayerSession.WaitForSave();

        PlayerSession.Start(folder);

        Assert.Equal("Marina", GameDatabase.Instance.CurrentUser);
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
