// The splash, the main menu and the small screens (trailer, buy wall, demo wall): the game's own components that
// their code looks up or dereferences, bare. Each GuiManager's guiLayer is set to the UI layer (Layers.UI, 12), the
// layer the game's own clickable objects put themselves on; PushButtons, StateButtons and ScrollAreas move themselves
// there from layer 0, other clickable objects are put there. The GUI camera looks along +z at the UI plane z = 0.
using UnityEngine;

public static partial class Scenes
{
    static GameObject levelLoadProgress;

    /// <summary>An object with a renderer carrying its own blank material, for code that reads or sets material properties.</summary>
    static GameObject MakeDrawn(string name, GameObject parent, params System.Type[] components)
    {
        GameObject g = Make(name, parent, typeof(MeshFilter), typeof(MeshRenderer));
        g.renderer.sharedMaterial = new Material(Shader.Find("Diffuse")) { name = name };
        foreach (System.Type t in components)
        {
            g.AddComponent(t);
        }
        return g;
    }

    /// <summary>The GUI camera: orthographic, 10 units in front of the UI plane, drawn above the scene's other cameras.</summary>
    static GuiManager MakeGuiCamera()
    {
        GameObject cam = Make("GUI Camera", null, typeof(Camera), typeof(GuiManager), typeof(CameraUI));
        cam.transform.position = new Vector3(0f, 0f, -10f);
        cam.camera.orthographic = true;
        cam.camera.orthographicSize = 5f;
        cam.camera.depth = 10f;
        GuiManager gui = cam.GetComponent<GuiManager>();
        gui.guiLayer = Layers.UI;
        return gui;
    }

    /// <summary>The scene's LevelLoader: it takes one load only, so each scene has its own. Its progress prefab starts the load itself.</summary>
    static LevelLoader MakeLevelLoader()
    {
        if (levelLoadProgress == null)
        {
            levelLoadProgress = Engine.NewPrefab("LevelLoadProgress");
            levelLoadProgress.AddComponent<LoadLevelAsync>().runAutomatically = true;
        }
        LevelLoader loader = Make("LevelLoader", null, typeof(LevelLoader)).GetComponent<LevelLoader>();
        loader.LevelLoadProgressPrefab = levelLoadProgress;
        return loader;
    }

    static LocalizeText MakeLabel(GameObject parent, string textID)
    {
        LocalizeText text = MakeDrawn("Label", parent, typeof(LocalizeText)).GetComponent<LocalizeText>();
        text.textID = textID;
        return text;
    }

    /// <summary>
    /// A GUI button with its collider and label; inside a dialog it sits half a unit in front of the dialog. A StateButton
    /// shows its state by its renderer's material, so it is drawn.
    /// </summary>
    static T MakeButton<T>(string name, GameObject parent, float x, float y, string textID) where T : GuiObject
    {
        GameObject g = typeof(StateButton).IsAssignableFrom(typeof(T)) ? MakeDrawn(name, parent, typeof(BoxCollider), typeof(T)) : Make(name, parent, typeof(T), typeof(BoxCollider));
        g.transform.localPosition = new Vector3(x, y, parent.GetComponent<DialogController>() != null ? -0.5f : 0f);
        MakeLabel(g, textID);
        return g.GetComponent<T>();
    }

    /// <summary>
    /// A dialog prefab with a title: made through the CenterDialogController, it opens itself (modal) and is destroyed
    /// once closed. The components given come before its DialogController, so they start before it opens.
    /// </summary>
    static GameObject NewDialog(string name, string titleID, params System.Type[] first)
    {
        GameObject dialog = Engine.NewPrefab(name);
        foreach (System.Type t in first)
        {
            dialog.AddComponent(t);
        }
        dialog.AddComponent<DialogController>();
        MakeLabel(dialog, titleID).transform.localPosition = new Vector3(0f, 2f, -0.5f);
        return dialog;
    }

    static partial void BuildSplash()
    {
        SplashMedia();
        MakeGuiCamera();

        // The persistent managers (each keeps its object with DontDestroyOnLoad). PlayerProfile comes first: the game
        // database hands it the user's profile when it is first made.
        Make("PlayerProfile", null, typeof(PlayerProfile));
        // The achievements and objectives live with GameState for the whole run: the objectives keep the achievement
        // objects that existed when they were built (the achievements first: their Start makes them), and the level
        // code hands a sea star objective's material to the collected stars.
        GameObject state = Make("GameState", null, typeof(GameState), typeof(UserPreferences), typeof(SelviroAchievements));
        SelviroObjectives objectives = state.AddComponent<SelviroObjectives>();
        Material[] stars = new Material[9];
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i] = new Material(Shader.Find("Diffuse")) { name = "seaStarMat" + (i + 1) };
        }
        objectives.seaStarMat1 = stars[0]; objectives.seaStarMat2 = stars[1]; objectives.seaStarMat3 = stars[2];
        objectives.seaStarMat4 = stars[3]; objectives.seaStarMat5 = stars[4]; objectives.seaStarMat6 = stars[5];
        objectives.seaStarMat7 = stars[6]; objectives.seaStarMat8 = stars[7]; objectives.seaStarMat9 = stars[8];
        PurchaseDialogs(state.GetComponent<GameState>());
        state.GetComponent<GameState>().gamePausePrefab = GamePausePrefab();
        Make("PromotionCodeStore", null, typeof(PromotionCodeStore));
        Make("GameSaverParse", null, typeof(GameSaverParse));
        Make("FishVsCrabFormatter", null, typeof(FishVsCrabFormatter));
        Make("FontMapper", null, typeof(FontMapper));
        Make("NotificationManager", null, typeof(NotificationManager));
        GameObject prefabs = Make("PrefabInit", null, typeof(PrefabInit), typeof(MaterialManagement));
        prefabs.SetActive(false);
        prefabs.AddComponent<PrefabManagement>().prefabList = TipPrefabs();
        prefabs.SetActive(true);
        RegisterObjectivePictures();
        Make("TipManager", null, typeof(TipManager));
        Make("SelviroTutorial", null, typeof(SelviroTutorial));
        MakeDrawn("DarkScreenManager", null, typeof(DarkScreenManager));
        MakeLevelLoader();

        // The splash: its material gets the fading images; Start hides the progress bar's root until the menu loads.
        SelviroSplash splash = MakeDrawn("Splash", null, typeof(SelviroSplash)).GetComponent<SelviroSplash>();
        splash.loadingText = MakeDrawn("LoadingText", splash.gameObject, typeof(CCText)).GetComponent<CCText>();
        splash.progressBar = MakeDrawn("ProgressBar", Make("Progress", null), typeof(ProgressBarMesh)).GetComponent<ProgressBarMesh>();
    }

    /// <summary>
    /// The tip dialogs that TipManager.ShowTip finds by name in PrefabManagement's list and opens through the centre
    /// dialog: the tip's title, text and picture; the store tip also the product's price and its buy button.
    /// </summary>
    static GameObject[] TipPrefabs()
    {
        GameObject info = NewDialog("TipInformation", string.Empty);
        TipShowInformation tip = info.AddComponent<TipShowInformation>();
        tip.title = info.GetComponentInChildren<LocalizeText>();
        tip.description = MakeLabel(info, string.Empty);
        tip.image = MakeDrawn("Image", info);
        MakeButton<CloseDialogButton>("TipClose", info, 0f, -1.5f, "ok");

        GameObject store = NewDialog("TipStoreItem", string.Empty);
        TipShowStoreItem offer = store.AddComponent<TipShowStoreItem>();
        offer.title = store.GetComponentInChildren<LocalizeText>();
        offer.description = MakeLabel(store, string.Empty);
        offer.image = MakeDrawn("Image", store);
        offer.priceText = MakeDrawn("Price", store, typeof(CCText)).GetComponent<CCText>();
        GameObject buy = MakeDrawn("TipBuy", store, typeof(BoxCollider));
        buy.transform.localPosition = new Vector3(-1.5f, -1.5f, -0.5f);
        MakeLabel(buy, "buynow");
        offer.storeButton = buy.AddComponent<StoreButton>();
        offer.storeButton.closeDialog = true;
        MakeButton<CloseDialogButton>("TipStoreClose", store, 1.5f, -1.5f, "nothankyou");
        return new[] { info, store };
    }

    /// <summary>
    /// The objectives' pictures (the paths of the game's objective icon tables, "objectives/<name>"), blank materials
    /// like the album's: the HUD's sea star, the objectives dialog and the notifications show them.
    /// </summary>
    static void RegisterObjectivePictures()
    {
        foreach (System.Type table in new[] { typeof(objectives_matid), typeof(metagameicons_matid) })
        {
            foreach (System.Reflection.FieldInfo field in table.GetFields())
            {
                string path = (string)field.GetValue(null);
                if (Resources.Load(path, typeof(Material)) == null)
                {
                    Engine.RegisterResource(path, new Material(Shader.Find("Diffuse")) { name = path.Substring(path.IndexOf('/') + 1) });
                }
            }
        }
    }

    /// <summary>
    /// The notification window at the given point of the UI plane (achievements and objectives won, the screen saver's
    /// message): it closes itself, so it is not modal.
    /// </summary>
    static void MakeNotification(Vector3 at)
    {
        GameObject note = Make("Notification", null);
        note.SetActive(false);
        NotificationDialogController notification = note.AddComponent<NotificationDialogController>();
        notification.landscapePos = at;
        notification.persistent = true;
        notification.isModal = false;
        notification.titleText = MakeLabel(note, string.Empty);
        notification.description = MakeLabel(note, string.Empty);
        notification.image = MakeDrawn("Icon", note);
        note.SetActive(true);
    }

    /// <summary>The menu's prefabs: welcome (first start of a user) leading to the profile dialog, the store, a build button.</summary>
    static void MakeMenuPrefabs(MainMenuUI ui)
    {
        GameObject profile = NewDialog("ProfileDialog", "player");
        GuiTextEntry entry = MakeDrawn("NameEntry", profile, typeof(CCText), typeof(BoxCollider), typeof(GuiTextEntry)).GetComponent<GuiTextEntry>();
        entry.transform.localPosition = new Vector3(0f, 0.5f, -0.5f);
        entry.gameObject.layer = Layers.UI;
        CreateProfileButton create = MakeButton<CreateProfileButton>("CreateProfile", profile, -2f, -1f, "ok");
        create.textEntry = entry;
        create.errorPrefab = NewDialog("ProfileNameError", "tryagain");
        MakeButton<CloseDialogButton>("Close", create.errorPrefab, 0f, -1f, "ok");
        MakeButton<CloseDialogButton>("Cancel", profile, 2f, -1f, "cancel");
        entry.enterAutoPush = create;

        ui.welcomePrefab = NewDialog("WelcomeDialog", "Welcome");
        CloseWelcomeScreen ok = MakeButton<CloseWelcomeScreen>("OK", ui.welcomePrefab, 0f, -1f, "ok");
        ok.dialog = profile;
        ok.create = true;
        ok.closeOtherDialogs = true;

        ui.StoreUIPrefab = NewDialog("StoreUI", "Store");
        MakeButton<CloseDialogButton>("Back", ui.StoreUIPrefab, 0f, -1f, "back");
        // The store's list: PopulateStore clones the template StorePushButton once per in-app and promotional item.
        GameObject list = Make("StoreList", ui.StoreUIPrefab, typeof(AutoAlign), typeof(PopulateStore));
        list.transform.localPosition = new Vector3(0f, 0.5f, -0.5f);
        PopulateStore populate = list.GetComponent<PopulateStore>();
        populate.align = list.GetComponent<AutoAlign>();
        populate.align.spaceX = 2.5f;
        populate.scrollArea = MakeListScroll("StoreScroll", ui.StoreUIPrefab, 0.5f, 2f);
        populate.button = MakeDrawn("StoreItem", list, typeof(BoxCollider), typeof(StorePushButton));
        populate.button.GetComponent<BoxCollider>().size = new Vector3(2f, 1f, 0.2f);
        StorePushButton item = populate.button.GetComponent<StorePushButton>();
        item.hoverRenderer = MakeDrawn("Icon", populate.button).GetComponent<MeshRenderer>();
        item.title = MakeLabel(populate.button, string.Empty);
        item.desc = MakeLabel(populate.button, string.Empty);
        item.cost = MakeDrawn("Cost", populate.button, typeof(CCText)).GetComponent<CCText>();

        // One button per reef item that has a prefab and a material: its texts are set from the item database. It is a
        // 3 x 3 quad on the layer the build window's camera draws (10), so the scroll area's recast finds it.
        GameObject button = Engine.NewPrefab("BuildButton");
        button.layer = 10;
        button.AddComponent<MeshFilter>().sharedMesh = Quad(3f, 3f);
        button.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse")) { name = "BuildButton" };
        button.AddComponent<BoxCollider>().size = new Vector3(3f, 3f, 0.2f);
        ReefBuilderPushButton b = button.AddComponent<ReefBuilderPushButton>();
        b.nameText = MakeLabel(button, string.Empty);
        b.premiumText = MakeLabel(button, "unlocknow");
        b.findText = MakeLabel(button, "FindInGame");
        b.unlockText = MakeLabel(button, "UnlockInGame");
        b.hatchText = MakeLabel(button, "hatch");
        b.costText = MakeDrawn("Cost", button, typeof(CCText)).GetComponent<CCText>();
        ui.buildButtonPrefab = button;
        ui.validCostMaterial = new Material(Shader.Find("Diffuse")) { name = "ValidCost" };
        ui.invalidCostMaterial = new Material(Shader.Find("Diffuse")) { name = "InvalidCost" };

        // Selling a placed item asks first (MainMenuUI.SellConfirmation instantiates the prompt itself).
        ui.sellPromptPrefab = NewDialog("SellPrompt", "selldescription");
        MakeButton<MainMenuPushButton>("Confirm", ui.sellPromptPrefab, -1.5f, -1f, "ok").buttonAction = MainMenuPushButton.ButtonAction.ConfirmPrompt;
        MakeButton<MainMenuPushButton>("Deny", ui.sellPromptPrefab, 1.5f, -1f, "cancel").buttonAction = MainMenuPushButton.ButtonAction.DenyPrompt;

        // Escape's menu: back to the reef, or leave the game.
        ui.EscMenuPrefab = NewDialog("EscMenu", "options");
        MakeButton<CloseDialogButton>("Resume", ui.EscMenuPrefab, -1.5f, -1f, "back");
        MakeButton<MainMenuPushButton>("Quit", ui.EscMenuPrefab, 1.5f, -1f, "exit").buttonAction = MainMenuPushButton.ButtonAction.Exit;
    }

    /// <summary>A text field of a dialog (a click gives it the keys), 4 x 0.8 units, on the UI layer.</summary>
    static GuiTextEntry MakeField(string name, GameObject parent, float x, float y)
    {
        GameObject g = MakeDrawn(name, parent, typeof(CCText), typeof(BoxCollider), typeof(GuiTextEntry));
        g.transform.localPosition = new Vector3(x, y, -0.5f);
        g.transform.localScale = new Vector3(4f, 0.8f, 1f);
        g.layer = Layers.UI;
        return g.GetComponent<GuiTextEntry>();
    }

    /// <summary>A slider bar (a press along its 4 x 0.6 quad sets its value), on the UI layer.</summary>
    static T MakeSlider<T>(string name, GameObject parent, float x, float y) where T : SliderBar
    {
        GameObject g = MakeDrawn(name, parent, typeof(MeshCollider));
        g.transform.localPosition = new Vector3(x, y, -0.5f);
        g.GetComponent<MeshFilter>().sharedMesh = Quad(4f, 0.6f);
        g.GetComponent<MeshCollider>().sharedMesh = g.GetComponent<MeshFilter>().sharedMesh;
        g.layer = Layers.UI;
        return g.AddComponent<T>();
    }

    /// <summary>A list's ScrollArea (an 8 x height quad) with the scroll camera (ScrollActor) the list's range is worked out for.</summary>
    static ScrollArea MakeListScroll(string name, GameObject parent, float y, float height)
    {
        GameObject scroll = MakeDrawn(name, parent, typeof(MeshCollider));
        scroll.transform.localPosition = new Vector3(0f, y, 0f);
        scroll.GetComponent<MeshFilter>().sharedMesh = Quad(8f, height);
        scroll.GetComponent<MeshCollider>().sharedMesh = scroll.GetComponent<MeshFilter>().sharedMesh;
        ScrollArea area = scroll.AddComponent<ScrollArea>();
        GameObject scrollCamera = Make(name + "Camera", scroll, typeof(Camera), typeof(ScrollActor));
        scrollCamera.camera.orthographic = true;
        scrollCamera.camera.orthographicSize = height / 2f;
        scrollCamera.camera.enabled = false;
        area.cameraActor = scrollCamera.GetComponent<ScrollActor>();
        area.cameraActor.scrollArea = area;
        return area;
    }

    /// <summary>
    /// The profiles dialog: the list of profiles (UserListViewer in its ScrollArea, one UserViewer entry per profile), a
    /// name field with the create button, and the switch button.
    /// </summary>
    static GameObject ProfilesDialogPrefab()
    {
        GameObject dialog = NewDialog("ProfilesDialog", "player");
        ScrollArea area = MakeListScroll("UserScroll", dialog, 1f, 6f);
        GameObject list = Make("UserList", dialog, typeof(AutoAlign), typeof(UserListViewer));
        list.transform.localPosition = new Vector3(0f, 3.5f, -0.5f);
        AutoAlign align = list.GetComponent<AutoAlign>();
        align.align = AutoAlign.Alignment.VerticalDown;
        align.spaceY = 0.2f;
        UserListViewer viewer = list.GetComponent<UserListViewer>();
        viewer.scrollArea = area;
        viewer.selectedUserState = new Material(Shader.Find("Diffuse")) { name = "SelectedUser" };
        viewer.normalUserState = new Material(Shader.Find("Diffuse")) { name = "NormalUser" };

        GameObject entry = MakeDrawn("UserEntry", list, typeof(BoxCollider));
        entry.GetComponent<MeshFilter>().sharedMesh = Quad(7f, 1f);
        entry.GetComponent<BoxCollider>().size = new Vector3(7f, 1f, 0.2f);
        UserViewer user = entry.AddComponent<UserViewer>();
        user.image = MakeDrawn("Image", entry);
        user.facebookImage = MakeDrawn("FacebookImage", entry);
        user.twitterImage = MakeDrawn("TwitterImage", entry);
        user.emailImage = MakeDrawn("EmailImage", entry);
        user.cloudImage = MakeDrawn("CloudImage", entry);
        user.title = MakeDrawn("Name", entry, typeof(CCText)).GetComponent<CCText>();
        user.description = MakeDrawn("Score", entry, typeof(CCText)).GetComponent<CCText>();
        user.coins = MakeDrawn("Coins", entry, typeof(CCText)).GetComponent<CCText>();
        user.islandName = MakeLabel(entry, string.Empty);
        user.reefName = MakeLabel(entry, string.Empty);
        viewer.achievementItem = entry;

        CreateProfileButton create = MakeButton<CreateProfileButton>("NewProfile", dialog, 1f, -3f, "ok");
        create.textEntry = MakeField("NewProfileName", dialog, -3f, -3f);
        create.errorPrefab = NewDialog("NewProfileNameError", "tryagain");
        MakeButton<CloseDialogButton>("NewProfileNameErrorClose", create.errorPrefab, 0f, -1f, "ok");
        MakeButton<SwitchUsersButton>("SwitchProfile", dialog, 4f, -3f, "player").viewer = viewer;
        MakeButton<CloseDialogButton>("CloseProfiles", dialog, 4f, -4.2f, "back");
        return dialog;
    }

    /// <summary>
    /// The options dialog: the display tab's page with profile options (objectives shown, 3D by default), the 2D view
    /// toggle, the mouse and scroll sensitivities, graphics quality, full screen with the display modes (ScreenManager's
    /// resolutions), the idle menu's screen saver; the social tab; the button that applies and saves them, and one that
    /// quits the game.
    /// </summary>
    static GameObject OptionsDialogPrefab()
    {
        // The tabs lay themselves out when the dialog opens, so they start first.
        GameObject dialog = NewDialog("OptionsDialog", "options", typeof(TabManager));
        TabManager tabs = dialog.GetComponent<TabManager>();
        TabButton displayTab = MakeButton<TabButton>("DisplayTab", dialog, -6f, 4.3f, string.Empty);
        displayTab.manager = tabs;
        tabs.tabList = new[] { displayTab };
        GameObject page = displayTab.page = Make("DisplayPage", dialog);
        page.transform.localPosition = new Vector3(0f, 0f, -0.5f);
        SocialTab(dialog, tabs);

        MakeButton<UserOptionCheckbox>("ShowObjectives", page, -6f, 3f, string.Empty).userKey = "showobjectives";
        MakeButton<UserOptionCheckbox>("Default3D", page, -6f, 2f, string.Empty).userKey = "default3d";
        MakeButton<Toggle2DButton>("View2D", page, -6f, 1f, string.Empty);
        MakeSlider<SliderBar>("MouseSensitivity", page, 2f, 3f).profileKey = "MouseSensetivity";
        MakeSlider<SliderBar>("ScrollSensitivity", page, 2f, 2f).profileKey = "ScrollSensetivity";
        LocalizeText qualityName = MakeLabel(page, string.Empty);
        qualityName.transform.localPosition = new Vector3(5f, 1f, -0.5f);
        MakeSlider<GraphicsQualitySlider>("Quality", page, 2f, 1f).description = qualityName;
        LocalizeText visualsName = MakeLabel(page, string.Empty);
        visualsName.transform.localPosition = new Vector3(5f, 4f, -0.5f);
        MakeSlider<VisualEffectSliderBar>("Visuals", page, 2f, 4f).description = visualsName;

        GameObject displayList = Make("DisplayModes", page);
        GameObject modes = Make("ModeList", displayList, typeof(AutoAlign), typeof(DisplayModeViewer));
        modes.transform.localPosition = new Vector3(2f, -0.5f, -0.5f);
        modes.GetComponent<AutoAlign>().align = AutoAlign.Alignment.VerticalDown;
        DisplayModeViewer viewer = modes.GetComponent<DisplayModeViewer>();
        viewer.scrollArea = MakeListScroll("ModeScroll", displayList, -1.5f, 2.5f);
        GameObject mode = MakeDrawn("DisplayMode", modes, typeof(BoxCollider), typeof(DisplayViewer));
        mode.GetComponent<MeshFilter>().sharedMesh = Quad(4f, 0.6f);
        mode.GetComponent<BoxCollider>().size = new Vector3(4f, 0.6f, 0.2f);
        mode.GetComponent<DisplayViewer>().screenResolution = MakeLabel(mode, "%width%x%height%");
        viewer.achievementItem = mode;
        MakeButton<FullScreenStateButton>("FullScreen", page, -6f, 0f, "fullscreen").displayList = displayList;
        MakeButton<StateButton>("ScreenSaver", page, -6f, -3f, "screensavertitle").profileKey = "screensaver";

        // The trailer again, and the other games (gone where no provider offers them).
        MakeButton<PlayMovieButton>("Trailer", dialog, -6f, -1f, string.Empty);
        MakeButton<MoreGamesButton>("MoreGames", dialog, -6f, -2f, string.Empty);
        MakeButton<QuitGameButton>("QuitGame", dialog, -5f, -4.2f, "quit");
        SaveUserOptions save = MakeButton<SaveUserOptions>("SaveOptions", dialog, 5f, -4.2f, "apply");
        save.lowResolutionPrefab = NewDialog("LowResolution", string.Empty);
        LocalizeText question = MakeLabel(save.lowResolutionPrefab, string.Empty);
        question.transform.localPosition = new Vector3(0f, 1f, -0.5f);
        MakeButton<LowResolutionButton>("KeepLowResolution", save.lowResolutionPrefab, 0f, -1f, "ok").text = question;
        return dialog;
    }

    /// <summary>
    /// The cloud dialog that the cloud button (ParseLoginButton) opens: profile name, log-in name, password twice and
    /// e-mail, the create and log-in buttons, and the dialogs they show.
    /// </summary>
    static GameObject CloudDialogPrefab()
    {
        GameObject dialog = NewDialog("CloudDialog", "socialnetworking");
        GuiTextEntry password = MakeField("CloudPassword", dialog, 0f, 1f);
        GuiTextEntry verify = MakeField("CloudPasswordVerify", dialog, 0f, 0f);
        password.password = true;
        verify.password = true;

        CreateParseProfile create = MakeButton<CreateParseProfile>("CreateAccount", dialog, -2f, -2.5f, "ok");
        create.textEntry = MakeField("CloudProfileName", dialog, 0f, 3f);
        create.loginID = MakeField("CloudLogin", dialog, 0f, 2f);
        create.password = password;
        create.passwordVerify = verify;
        create.email = MakeField("CloudEmail", dialog, 0f, -1f);
        create.invalidNamePrefab = MessageDialog("InvalidName");
        create.invalidLoginNamePrefab = MessageDialog("InvalidLogin");
        create.invalidPasswordPrefab = MessageDialog("InvalidPassword");
        create.nonmatchingPasswordPrefab = MessageDialog("PasswordsDiffer");
        create.connectServerPrefab = ConnectingPrefab();
        create.serverErrorPrefab = ServerErrorPrefab();

        LoginParseProfile logIn = MakeButton<LoginParseProfile>("LogIn", dialog, 2f, -2.5f, "continue");
        logIn.loginID = create.loginID;
        logIn.password = password;
        logIn.invalidLoginNamePrefab = create.invalidLoginNamePrefab;
        logIn.invalidPasswordPrefab = create.invalidPasswordPrefab;
        logIn.connectServerPrefab = create.connectServerPrefab;
        logIn.serverErrorPrefab = create.serverErrorPrefab;
        return dialog;
    }

    /// <summary>A scroll area whose list is moved into a virtual window (off-screen, drawn by its own camera onto its quad).</summary>
    static ScrollArea VirtualScroll(string name, GameObject dialog)
    {
        GameObject scroll = MakeDrawn(name, dialog, typeof(MeshCollider));
        scroll.transform.localPosition = new Vector3(0f, 0.5f, 0f);
        scroll.GetComponent<MeshFilter>().sharedMesh = Quad(8f, 4f);
        scroll.GetComponent<MeshCollider>().sharedMesh = scroll.GetComponent<MeshFilter>().sharedMesh;
        scroll.SetActive(false);
        ScrollArea area = scroll.AddComponent<ScrollArea>();
        area.virtualWindow = true;
        scroll.SetActive(true);
        return area;
    }

    /// <summary>
    /// The game's own achievements dialog (used where the platform has no achievement screen): the AchievementListViewer
    /// clones its template entry once per achievement, awarded ones first, in its ScrollArea.
    /// </summary>
    static GameObject AchievementsDialogPrefab()
    {
        GameObject dialog = NewDialog("AchievementsDialog", string.Empty);
        MakeButton<CloseDialogButton>("AchievementsClose", dialog, 0f, -3f, "back");
        // The list is moved into a virtual window (off-screen, drawn by the scroll area's own camera onto its quad).
        ScrollArea area = VirtualScroll("AchievementScroll", dialog);
        GameObject list = Make("AchievementList", dialog, typeof(AutoAlign));
        list.transform.localPosition = new Vector3(0f, 2f, -0.5f);
        list.GetComponent<AutoAlign>().align = AutoAlign.Alignment.VerticalDown;
        GameObject entry = MakeDrawn("AchievementItem", list);
        entry.GetComponent<MeshFilter>().sharedMesh = Quad(7f, 1f);
        AchievementViewer viewer = entry.AddComponent<AchievementViewer>();
        viewer.image = MakeDrawn("Image", entry);
        viewer.title = MakeLabel(entry, string.Empty);
        viewer.description = MakeLabel(entry, string.Empty);
        viewer.progressCounter = MakeLabel(entry, "achievecount");
        viewer.progressBar = MakeDrawn("Bar", entry, typeof(ProgressBarMesh)).GetComponent<ProgressBarMesh>();
        AchievementListViewer listViewer = list.AddComponent<AchievementListViewer>();
        listViewer.achievementItem = entry;
        listViewer.scrollArea = area;
        return dialog;
    }

    /// <summary>
    /// The objectives dialog, kept in the scene (persistent) so that its three slots have started when it opens: each then
    /// shows an active objective. Closed, it waits above the screen; it removes itself when the user's option is off.
    /// </summary>
    static GameObject ObjectivesDialog()
    {
        GameObject dialog = Make("ObjectivesDialog", null);
        dialog.SetActive(false);
        dialog.AddComponent<ShowObjectivesDialog>();
        DialogController controller = dialog.AddComponent<DialogController>();
        controller.persistent = true;
        controller.start = new Vector3(0f, 20f, 0f);
        controller.landscapePos = new Vector3(0f, 0f, -1f);
        for (int i = 0; i < 3; i++)
        {
            ObjectiveViewer slot = MakeDrawn("Objective" + i, dialog, typeof(ObjectiveViewer)).GetComponent<ObjectiveViewer>();
            slot.transform.localPosition = new Vector3(0f, 1f - 1.2f * i, -0.5f);
            slot.objectiveID = i;
            slot.description = MakeLabel(slot.gameObject, string.Empty);
            slot.image = MakeDrawn("Image", slot.gameObject);
        }
        MakeButton<CloseDialogButton>("ObjectivesClose", dialog, 0f, -3f, "back");
        dialog.SetActive(true);
        return dialog;
    }

    /// <summary>
    /// The album: the MetagameListViewer clones its template page once per metagame entry; each page shows the entry's
    /// reward item and its collectibles' pictures (found ones plain, missing ones masked). The pictures are blank materials
    /// registered as "objectives/<image>" where the data names no existing one.
    /// </summary>
    static GameObject AlbumDialogPrefab()
    {
        Database metaDB = GameState.Instance.MetaGameDB;
        for (int i = 0; i < metaDB.NumSubDB; i++)
        {
            for (int j = 0; j < metaDB.GetSubDB(i).NumSubDB; j++)
            {
                string image = metaDB.GetSubDB(i).GetSubDB(j).GetStringValue("image", string.Empty);
                if (MaterialManagement.Instance.FindMaterial(image) == null)
                {
                    Engine.RegisterResource("objectives/" + image, new Material(Shader.Find("Diffuse")) { name = image });
                }
            }
        }
        GameObject dialog = NewDialog("AlbumDialog", string.Empty);
        MakeButton<CloseDialogButton>("AlbumClose", dialog, 0f, -3f, "back");
        ScrollArea area = VirtualScroll("AlbumScroll", dialog);
        GameObject list = Make("AlbumList", dialog, typeof(AutoAlign));
        GameObject page = Make("AlbumPage", list);
        MetagameViewer viewer = page.AddComponent<MetagameViewer>();
        viewer.title = MakeLabel(page, string.Empty);
        viewer.reward = MakeDrawn("Reward", page);
        viewer.image = new GameObject[5];
        for (int i = 0; i < viewer.image.Length; i++)
        {
            viewer.image[i] = MakeDrawn("Image" + i, page);
        }
        viewer.collectedShader = Shader.Find("Diffuse");
        viewer.notCollectedShader = Shader.Find("Transparent/Diffuse");
        MetagameListViewer lister = list.AddComponent<MetagameListViewer>();
        lister.prefab = page;
        lister.scrollArea = area;
        return dialog;
    }

    /// <summary>
    /// The GUI camera's tooltip: a framed box (NineGridBox) that Tooltip sizes to its text, the text id named by the
    /// hovered GUI object's toolTip.
    /// </summary>
    static GameObject TooltipPrefab()
    {
        GameObject tip = Engine.NewPrefab("Tooltip");
        Tooltip tooltip = tip.AddComponent<Tooltip>();
        tip.renderer.sharedMaterial = new Material(Shader.Find("Diffuse")) { name = "Tooltip" };
        tooltip.box = tip.GetComponent<NineGridBox>();
        tooltip.text = MakeLabel(tip, string.Empty);
        tooltip.text.transform.localPosition = new Vector3(0f, 0f, -0.1f);
        return tip;
    }

    // The menu is laid out for a 16:9 screen: 17.8 x 10 units through the GUI camera (orthographic size 5). The widths
    // of the display styles (ScreenManager): 5:4, 4:3, 3:2, 16:10, 16:9.
    static readonly float[] StyleWidths = { 1.25f, 4f / 3f, 1.5f, 1.6f, 16f / 9f };

    /// <summary>How much the GUI camera's view grows on a portrait screen of the style for the 16:9 width to fit across it.</summary>
    static float Grow(int style)
    {
        return StyleWidths[4] * StyleWidths[style];
    }

    /// <summary>On a portrait screen the GUI camera's view grows (AutoOrthoSize); on a landscape one it keeps its height.</summary>
    static void FitGuiCamera(GuiManager gui)
    {
        AutoOrthoSize size = gui.gameObject.AddComponent<AutoOrthoSize>();
        size.portrait54 = Grow(0); size.portrait43 = Grow(1); size.portrait32 = Grow(2); size.portrait1610 = Grow(3);
        size.portrait169 = Grow(4);
    }

    /// <summary>
    /// Keeps a GUI piece at the top (+1) or bottom (-1) edge of the GUI camera's view, its centre the given distance from
    /// it on a 16:9 screen (AutoPosition); on a narrower landscape screen it shrinks to the width (AutoScalar), on a
    /// portrait one it keeps its size at the edge of the taller view (FitGuiCamera).
    /// </summary>
    static void FitToScreen(GameObject piece, float edge, float distance)
    {
        AutoPosition place = piece.AddComponent<AutoPosition>();
        place.localPosition = true;
        AutoScalar scale = piece.AddComponent<AutoScalar>();
        Vector3 Wide(int i) => new Vector3(0f, edge * (5f - distance * StyleWidths[i] / StyleWidths[4]), 0f);
        Vector3 Tall(int i) => new Vector3(0f, edge * (5f * Grow(i) - distance), 0f);
        Vector3 Small(int i) => new Vector3(StyleWidths[i] / StyleWidths[4], StyleWidths[i] / StyleWidths[4], 1f);
        place.landscape54 = Wide(0); place.landscapeHD = Wide(1); place.landscapeSD = Wide(2); place.landscape1610 = Wide(3);
        place.landscape169 = Wide(4);
        place.portrait54 = Tall(0); place.portraitHD = Tall(1); place.portraitSD = Tall(2); place.portrait1610 = Tall(3);
        place.portrait169 = Tall(4);
        scale.landscape54 = Small(0); scale.landscapeHD = Small(1); scale.landscapeSD = Small(2); scale.landscape1610 = Small(3);
        scale.landscape169 = Small(4);
    }

    /// <summary>A message dialog closed by its one button.</summary>
    static GameObject MessageDialog(string name)
    {
        GameObject dialog = NewDialog(name, "tryagain");
        MakeButton<CloseDialogButton>(name + "Close", dialog, 0f, -1f, "ok");
        return dialog;
    }

    /// <summary>A flat w x h quad facing the GUI camera, with texture coordinates (the scroll area's recast reads them).</summary>
    static Mesh Quad(float w, float h)
    {
        Mesh m = new Mesh();
        m.vertices = new[] { new Vector3(-w / 2, -h / 2, 0), new Vector3(w / 2, -h / 2, 0), new Vector3(w / 2, h / 2, 0), new Vector3(-w / 2, h / 2, 0) };
        m.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
        m.triangles = new[] { 0, 2, 1, 0, 3, 2 };
        m.RecalculateBounds();
        return m;
    }

    /// <summary>
    /// The reef items of the catalogue (ReefItemData): a blank prefab per prefabName ("prefabs/<name>") carrying the
    /// components the reef code reads (ReefBuildObject, a collider; FishBehavior for the swimmers of tabs F and S), and a
    /// blank material per materialName ("materials/<name>") for the button pictures. Registered once per start.
    /// </summary>
    static void RegisterReefItems()
    {
        for (int t = 0; t < ReefItemData.DB.NumSubDB; t++)
        {
            Database tab = ReefItemData.DB.GetSubDB(t);
            bool swims = tab.Name.ToUpper() == "F" || tab.Name.ToUpper() == "S";
            for (int i = 0; i < tab.NumSubDB; i++)
            {
                string prefabName = tab.GetSubDB(i).GetStringValue("prefabName", string.Empty);
                string materialName = tab.GetSubDB(i).GetStringValue("materialName", string.Empty);
                if (Resources.Load("prefabs/" + prefabName, typeof(GameObject)) == null)
                {
                    GameObject item = Engine.NewPrefab(prefabName);
                    item.AddComponent<ReefBuildObject>();
                    item.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
                    if (swims)
                    {
                        item.AddComponent<FishBehavior>();
                    }
                    Engine.RegisterResource("prefabs/" + prefabName, item);
                }
                if (Resources.Load("materials/" + materialName, typeof(Material)) == null)
                {
                    Engine.RegisterResource("materials/" + materialName, new Material(Shader.Find("Diffuse")) { name = materialName });
                }
            }
        }
    }

    /// <summary>
    /// Where the home reef lies: away from the UI plane, so that the GUI camera's rays (which the reef builder casts to
    /// tell a drop on the UI from a drop on the reef) never meet the reef, and the reef camera never sees the UI.
    /// </summary>
    public static readonly Vector3 Reef = new Vector3(200f, 0f, 0f);

    /// <summary>Where the build window's contents lie (one column per tab), seen only by the scroll area's own camera.</summary>
    public static readonly Vector3 BuildWindow = new Vector3(-200f, 0f, 0f);

    static partial void BuildMainMenu()
    {
        RegisterReefItems();
        GuiManager gui = MakeGuiCamera();
        gui.gameObject.AddComponent<RenderTargetManager>();
        gui.tooltipPrefab = TooltipPrefab();
        FitGuiCamera(gui);
        Make("Dialogs", gui.gameObject, typeof(CenterDialogController)).transform.localPosition = new Vector3(0f, 0f, 10f);
        MakeLevelLoader();
        Make("LevelState", null, typeof(LevelState));
        Make("SoundEffect", null, typeof(SoundEffect));

        // The home reef: its sea floor (the ground layer the reef builder drops items on and the cameras stay above),
        // the playable bounds, and a rig moved by the map navigation and the build-screen input, with the 3D and the
        // top-down camera under it looking at the rig's look-at point; the camera follows the drone fish while the
        // player is not building.
        GameObject ground = Make("ReefFloor", null, typeof(BoxCollider));
        ground.layer = Layer.Terrain;
        ground.transform.position = Reef + new Vector3(0f, -0.5f, 0f);
        ground.GetComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
        ReefLife(Scenery(Reef, ground));
        Make("MapBounds", null, typeof(MapBounds)).GetComponent<MapBounds>().playableBounds = new Bounds(Reef, new Vector3(100f, 20f, 100f));
        GameObject rig = Make("CameraRig", null);
        rig.SetActive(false);
        rig.transform.position = Reef;
        GameObject cam3D = Make("Main Camera", rig, typeof(Camera), typeof(CameraWorld));
        cam3D.tag = "MainCamera";
        cam3D.transform.localPosition = new Vector3(0f, 20f, -30f);
        gui.auxCamera = cam3D.camera;
        // Both are main cameras: the 3D one comes first while it is on, the top-down one is main once it is off.
        GameObject cam2D = Make("2D Camera", rig, typeof(Camera), typeof(CameraWorld));
        cam2D.tag = "MainCamera";
        cam2D.camera.orthographic = true;
        cam2D.transform.localPosition = new Vector3(0f, 50f, 0f);
        MapNavigation nav = rig.AddComponent<MapNavigation>();
        nav.camera3D = cam3D.camera;
        nav.camera2D = cam2D.camera;
        nav.is3DView = true;
        nav.lookAtPoint = Make("LookAt", rig).transform;
        nav.lookAtPoint.localPosition = Vector3.zero;
        GameObject drone = Make("DroneFish", null, typeof(FishBehavior));
        drone.transform.position = Reef + new Vector3(0f, 5f, 0f);
        rig.AddComponent<BuildScreenInputHandler>().droneFish = drone.GetComponent<FishBehavior>();
        rig.GetComponent<BuildScreenInputHandler>().targetIndicator = TargetIndicator(Reef);
        rig.SetActive(true);
        ReefBuilder builder = Make("ReefBuilder", null, typeof(ReefBuilder)).GetComponent<ReefBuilder>();

        // The tutorial hint window: it stays up beside the buttons it points at, so it is not modal.
        GameObject tutorial = Make("TutorialUI", null);
        tutorial.SetActive(false);
        DialogController hint = tutorial.AddComponent<DialogController>();
        hint.landscapePos = new Vector3(0f, 3f, -0.5f);
        hint.persistent = true;
        hint.isModal = false;
        TutorialUI tutorialUI = tutorial.AddComponent<TutorialUI>();
        tutorialUI.imageIcon = MakeDrawn("Icon", tutorial);
        tutorialUI.text = MakeLabel(tutorial, string.Empty);
        // Its close button completes the current step.
        MakeButton<CloseTutorial>("CloseTutorial", tutorial, 3f, -1f, "ok").controller = hint;
        tutorial.SetActive(true);

        MakeNotification(new Vector3(0f, 4f, -1f));

        GameObject menu = Make("MainMenuUI", null);
        menu.SetActive(false);
        MainMenuUI ui = menu.AddComponent<MainMenuUI>();
        // In screen saver mode (Config "screensaver") a key or a click quits, and the title and the bar stay hidden.
        menu.AddComponent<ScreenSaver>();
        // The title and the button bar slide in from the top and the bottom edge, and out again when hidden; each keeps to
        // its edge, at the screen's size.
        ui.currentTitleObject = Make("Title", menu, typeof(SimpleAnimations)).GetComponent<SimpleAnimations>();
        ui.currentTitleObject.transform.localPosition = new Vector3(0f, 3.5f, 0f);
        ui.currentTitleObject.animationType = SimpleAnimations.AnimationType.Slide;
        ui.currentTitleObject.slideOriginOffset = new Vector3(0f, 3f, 0f);
        ui.currentTitleObject.gameObject.AddComponent<RequiresNotScreenSaver>();
        FitToScreen(ui.currentTitleObject.gameObject, 1f, 1.5f);
        MakeLabel(ui.currentTitleObject.gameObject, "mainmenu");
        // Beside the title: the cloud account and, while profiles are on, the profiles dialog.
        ParseLoginButton cloud = MakeButton<ParseLoginButton>("Cloud", ui.currentTitleObject.gameObject, 7f, -0.5f, "socialnetworking");
        cloud.dialog = CloudDialogPrefab();
        cloud.create = true;
        OpenDialogButton profiles = MakeButton<OpenDialogButton>("Profiles", ui.currentTitleObject.gameObject, 7f, -1.5f, "player");
        profiles.gameObject.AddComponent<RequiresProfiles>();
        profiles.dialog = ProfilesDialogPrefab();
        profiles.create = true;
        // On the other side, the links to the game's pages (each hides itself while the config gives it no address).
        MakeButton<OpenURLButton>("Facebook", ui.currentTitleObject.gameObject, -7f, -0.5f, string.Empty).ConfigURL = "FacebookURL";
        MakeButton<OpenURLButton>("Twitter", ui.currentTitleObject.gameObject, -7f, -1.5f, string.Empty).ConfigURL = "twitterURL";
        GameObject bar = Make("ButtonBar", menu, typeof(SimpleAnimations));
        ui.currentNormalButtonBar = bar.GetComponent<SimpleAnimations>();
        ui.currentNormalButtonBar.animationType = SimpleAnimations.AnimationType.Slide;
        ui.currentNormalButtonBar.slideOriginOffset = new Vector3(0f, -3f, 0f);
        bar.AddComponent<RequiresNotScreenSaver>();
        FitToScreen(bar, -1f, 5f);
        MakeButton<MainMenuPushButton>("Play", bar, -6f, -4f, "play").buttonAction = MainMenuPushButton.ButtonAction.Play;
        MakeButton<MainMenuPushButton>("Build", bar, -3f, -4f, "Build").buttonAction = MainMenuPushButton.ButtonAction.Build;
        MakeButton<MainMenuPushButton>("Store", bar, 0f, -4f, "Store").buttonAction = MainMenuPushButton.ButtonAction.OpenStore;
        OpenDialogButton options = MakeButton<OpenDialogButton>("Options", bar, 3f, -4f, "options");
        options.dialog = OptionsDialogPrefab();
        options.create = true;
        MakeButton<MainMenuPushButton>("Exit", bar, 6f, -4f, "exit").buttonAction = MainMenuPushButton.ButtonAction.Exit;
        // Above them at the edges, clear of the dialogs' controls: the achievements and the objectives on the left, the
        // album, the friends and the social network's log-in (these two gone without a social network) on the right. The
        // buttons without a label name themselves in a tooltip.
        OpenAchievementsButton achievements = MakeButton<OpenAchievementsButton>("Achievements", bar, -7.5f, -2.8f, string.Empty);
        achievements.toolTip = "achievements";
        achievements.dialog = AchievementsDialogPrefab();
        achievements.create = true;
        MakeButton<ToggleDialogButton>("Objectives", bar, -6.3f, -2.8f, string.Empty).controller = ObjectivesDialog().GetComponent<DialogController>();
        OpenDialogButton album = MakeButton<OpenDialogButton>("Album", bar, 6f, -2.8f, string.Empty);
        album.dialog = AlbumDialogPrefab();
        album.create = true;
        OpenSocialDialog friends = MakeButton<OpenSocialDialog>("Friends", bar, 4.8f, -2.8f, string.Empty);
        friends.gameObject.AddComponent<RequiresSocial>();
        friends.socialDialog = FriendsDialogPrefab();
        friends.dialog = friends.socialDialog;
        friends.create = true;
        FacebookConnectButton logIn = MakeButton<FacebookConnectButton>("SocialLogIn", bar, 7.2f, -2.8f, string.Empty);
        logIn.gameObject.AddComponent<RequiresSocial>();
        logIn.toolTip = "socialnetworking";

        // The build page (opened by Build, left by ExitBuild; not modal, so the reef stays in play): the tab row, and on
        // the left the build window, a quad showing what the scroll area's own camera sees of the current tab's
        // column of build buttons. The right side of the screen is left to the reef.
        GameObject build = Make("BuildDialog", menu, typeof(DialogController));
        ui.buildDialog = build.GetComponent<DialogController>();
        ui.buildDialog.persistent = true;
        ui.buildDialog.isModal = false;
        MakeButton<MainMenuPushButton>("ExitBuild", build, 7.5f, 4.2f, "done").buttonAction = MainMenuPushButton.ButtonAction.ExitBuildMode;
        MainMenuPushButton.ButtonAction[] tabActions =
        {
            MainMenuPushButton.ButtonAction.BuildTab_Decor, MainMenuPushButton.ButtonAction.BuildTab_Fish,
            MainMenuPushButton.ButtonAction.BuildTab_Crabs, MainMenuPushButton.ButtonAction.BuildTab_Coral,
            MainMenuPushButton.ButtonAction.BuildTab_Inv, MainMenuPushButton.ButtonAction.BuildTab_Extras,
        };
        for (int i = 0; i < tabActions.Length; i++)
        {
            MakeButton<MainMenuPushButton>(tabActions[i].ToString(), build, -8.1f + 1.1f * i, 4.4f, string.Empty).buttonAction = tabActions[i];
        }
        GameObject scroll = MakeDrawn("BuildScroll", build, typeof(MeshCollider));
        scroll.transform.localPosition = new Vector3(-5.5f, -0.3f, 0f);
        scroll.GetComponent<MeshFilter>().sharedMesh = Quad(6f, 8f);
        scroll.GetComponent<MeshCollider>().sharedMesh = scroll.GetComponent<MeshFilter>().sharedMesh;
        scroll.SetActive(false);
        ui.buildScroll = scroll.AddComponent<ScrollArea>();
        ui.buildScroll.virtualWindow = true;
        scroll.SetActive(true);
        builder.scrollArea = ui.buildScroll;
        GameObject window = Make("BuildWindow", null);
        window.transform.position = BuildWindow;
        ui.buildTabAligns = new AutoAlign[tabActions.Length];
        for (int i = 0; i < ui.buildTabAligns.Length; i++)
        {
            GameObject tab = Make("BuildTab" + i, window);
            tab.transform.localPosition = new Vector3(-50f * i, 0f, 0f);
            tab.SetActive(false);
            AutoAlign align = tab.AddComponent<AutoAlign>();
            align.align = AutoAlign.Alignment.BoxDown;
            align.verticalAnchor = AutoAlign.VAnchor.Top;
            align.gameObjects = new GameObject[0];
            ui.buildTabAligns[i] = align;
            tab.SetActive(true);
        }
        MakeMenuPrefabs(ui);

        // The selected item's controls: turn it either way, or sell it.
        ui.selectionCursor = Make("SelectionCursor", menu);
        MakeButton<MainMenuPushButton>("RotateClockwise", ui.selectionCursor, 7.5f, 1.5f, string.Empty).buttonAction = MainMenuPushButton.ButtonAction.RotateObjectClockwise;
        MakeButton<MainMenuPushButton>("RotateCounterClockwise", ui.selectionCursor, 7.5f, 0f, string.Empty).buttonAction = MainMenuPushButton.ButtonAction.RotateObjectCounterClockwise;
        MakeButton<MainMenuPushButton>("Sell", ui.selectionCursor, 7.5f, -1.5f, "sell").buttonAction = MainMenuPushButton.ButtonAction.SellObject;
        ui.selectionCursor.SetActive(false);
        MenuParts(ui);
        ReefArt(cam3D.camera, ui);
        ReefParts(ui, builder);
        menu.SetActive(true);
    }

    static partial void BuildSmallScreen(string name)
    {
        MakeLevelLoader();
        if (name == "PlayMovie")
        {
            GameObject cam = Make("Main Camera", null, typeof(Camera));
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0f, 0f, -10f);
            // No movie data here: the trailer's clip has no frames, so it ends at once and the scene goes on to the menu.
            PlayMovie movie = MakeDrawn("Movie", null, typeof(AudioSource), typeof(PlayMovie)).GetComponent<PlayMovie>();
            movie.texture = new MovieTexture { name = "trailer" };
            movie.clip = new AudioClip { name = "trailer" };
            movie.source = movie.audio;
            movie.length = 0f;
            return;
        }
        // The buy and demo walls: the message and the way back to the home reef.
        GameObject wall = Make(name, MakeGuiCamera().gameObject);
        wall.transform.localPosition = new Vector3(0f, 0f, 10f);
        MakeLabel(wall, "unlocktocontinue");
        MakeButton<GamePushButton>("MainMenu", wall, 0f, -2f, "mainmenu").buttonAction = GamePushButton.ButtonAction.HomeReef;
        MakeButton<LoadSceneButton>("LevelSelect", wall, 0f, -3f, "back").sceneName = "SelectLevel";
    }
}
