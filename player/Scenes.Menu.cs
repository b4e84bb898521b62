// The splash, the main menu and the small screens (trailer, buy wall, demo wall): the game's own components that
// their code looks up or dereferences, bare. GUI objects stay on layer 0, the layer GuiManager's hit test really masks
// (1 << guiLayer with guiLayer = 256 shifts by 256 % 32 = 0); the GUI camera looks along +z at the UI plane z = 0.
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
        return cam.GetComponent<GuiManager>();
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

    /// <summary>A GUI button with its collider and label; inside a dialog it sits half a unit in front of the dialog.</summary>
    static T MakeButton<T>(string name, GameObject parent, float x, float y, string textID) where T : PushButton
    {
        GameObject g = Make(name, parent, typeof(T), typeof(BoxCollider));
        g.transform.localPosition = new Vector3(x, y, parent.GetComponent<DialogController>() != null ? -0.5f : 0f);
        MakeLabel(g, textID);
        return g.GetComponent<T>();
    }

    /// <summary>A dialog prefab with a title: made through the CenterDialogController, it opens itself (modal) and is destroyed once closed.</summary>
    static GameObject NewDialog(string name, string titleID)
    {
        GameObject dialog = Engine.NewPrefab(name);
        dialog.AddComponent<DialogController>();
        MakeLabel(dialog, titleID).transform.localPosition = new Vector3(0f, 2f, -0.5f);
        return dialog;
    }

    static partial void BuildSplash()
    {
        MakeGuiCamera();

        // The persistent managers (each keeps its object with DontDestroyOnLoad). PlayerProfile comes first: the game
        // database hands it the user's profile when it is first made.
        Make("PlayerProfile", null, typeof(PlayerProfile));
        Make("GameState", null, typeof(GameState), typeof(UserPreferences));
        Make("PromotionCodeStore", null, typeof(PromotionCodeStore));
        Make("GameSaverParse", null, typeof(GameSaverParse));
        Make("FishVsCrabFormatter", null, typeof(FishVsCrabFormatter));
        Make("FontMapper", null, typeof(FontMapper));
        Make("NotificationManager", null, typeof(NotificationManager));
        GameObject prefabs = Make("PrefabInit", null, typeof(PrefabInit), typeof(MaterialManagement));
        prefabs.SetActive(false);
        prefabs.AddComponent<PrefabManagement>().prefabList = new GameObject[0];
        prefabs.SetActive(true);
        Make("TipManager", null, typeof(TipManager));
        Make("SelviroTutorial", null, typeof(SelviroTutorial));
        MakeDrawn("DarkScreenManager", null, typeof(DarkScreenManager));
        MakeLevelLoader();

        // The splash: its material gets the fading images; Start hides the progress bar's root until the menu loads.
        SelviroSplash splash = MakeDrawn("Splash", null, typeof(SelviroSplash)).GetComponent<SelviroSplash>();
        splash.loadingText = MakeDrawn("LoadingText", splash.gameObject, typeof(CCText)).GetComponent<CCText>();
        splash.progressBar = MakeDrawn("ProgressBar", Make("Progress", null), typeof(ProgressBarMesh)).GetComponent<ProgressBarMesh>();
    }

    /// <summary>The menu's prefabs: welcome (first start of a user) leading to the profile dialog, the store, a build button.</summary>
    static void MakeMenuPrefabs(MainMenuUI ui)
    {
        GameObject profile = NewDialog("ProfileDialog", "player");
        GuiTextEntry entry = MakeDrawn("NameEntry", profile, typeof(CCText), typeof(BoxCollider), typeof(GuiTextEntry)).GetComponent<GuiTextEntry>();
        entry.transform.localPosition = new Vector3(0f, 0.5f, -0.5f);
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

        // One button per reef item that has a prefab and a material: its texts are set from the item database.
        GameObject button = Engine.NewPrefab("BuildButton");
        button.AddComponent<BoxCollider>();
        ReefBuilderPushButton b = button.AddComponent<ReefBuilderPushButton>();
        b.nameText = MakeLabel(button, string.Empty);
        b.premiumText = MakeLabel(button, string.Empty);
        b.findText = MakeLabel(button, "FindInGame");
        b.unlockText = MakeLabel(button, "UnlockInGame");
        b.hatchText = MakeLabel(button, "hatch");
        b.costText = MakeDrawn("Cost", button, typeof(CCText)).GetComponent<CCText>();
        ui.buildButtonPrefab = button;
    }

    static partial void BuildMainMenu()
    {
        GuiManager gui = MakeGuiCamera();
        gui.gameObject.AddComponent<RenderTargetManager>();
        Make("Dialogs", gui.gameObject, typeof(CenterDialogController)).transform.localPosition = new Vector3(0f, 0f, 10f);
        MakeLevelLoader();
        Make("LevelState", null, typeof(LevelState));

        // The home reef: a rig moved by the map navigation and the build-screen input, with the 3D and the top-down
        // camera under it, inside the playable bounds; the camera snaps to the drone fish while no point of interest is near.
        GameObject rig = Make("CameraRig", null);
        rig.SetActive(false);
        GameObject cam3D = Make("Main Camera", rig, typeof(Camera), typeof(CameraWorld));
        cam3D.tag = "MainCamera";
        cam3D.transform.localPosition = new Vector3(0f, 20f, -30f);
        GameObject cam2D = Make("2D Camera", rig, typeof(Camera), typeof(CameraWorld));
        cam2D.camera.orthographic = true;
        MapNavigation nav = rig.AddComponent<MapNavigation>();
        nav.camera3D = cam3D.camera;
        nav.camera2D = cam2D.camera;
        nav.is3DView = true;
        rig.AddComponent<BuildScreenInputHandler>().droneFish = Make("DroneFish", null, typeof(FishBehavior)).GetComponent<FishBehavior>();
        Make("MapBounds", null, typeof(MapBounds)).GetComponent<MapBounds>().playableBounds = new Bounds(Vector3.zero, new Vector3(100f, 20f, 100f));
        rig.SetActive(true);
        Make("ReefBuilder", null, typeof(ReefBuilder));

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
        tutorial.SetActive(true);

        GameObject menu = Make("MainMenuUI", null);
        menu.SetActive(false);
        MainMenuUI ui = menu.AddComponent<MainMenuUI>();
        ui.currentTitleObject = Make("Title", menu, typeof(SimpleAnimations)).GetComponent<SimpleAnimations>();
        MakeLabel(ui.currentTitleObject.gameObject, "mainmenu");
        GameObject bar = Make("ButtonBar", menu, typeof(SimpleAnimations));
        ui.currentNormalButtonBar = bar.GetComponent<SimpleAnimations>();
        MakeButton<MainMenuPushButton>("Play", bar, -6f, -4f, "play").buttonAction = MainMenuPushButton.ButtonAction.Play;
        MakeButton<MainMenuPushButton>("Build", bar, -3f, -4f, "Build").buttonAction = MainMenuPushButton.ButtonAction.Build;
        MakeButton<MainMenuPushButton>("Store", bar, 0f, -4f, "Store").buttonAction = MainMenuPushButton.ButtonAction.OpenStore;
        MakeButton<MainMenuPushButton>("Options", bar, 3f, -4f, "options").buttonAction = MainMenuPushButton.ButtonAction.Options;
        MakeButton<MainMenuPushButton>("Exit", bar, 6f, -4f, "exit").buttonAction = MainMenuPushButton.ButtonAction.Exit;

        // The build page (opened by Build, modal, left by ExitBuild): a scroll window whose own camera shows one tab of
        // build buttons at a time.
        GameObject build = Make("BuildDialog", menu, typeof(DialogController));
        ui.buildDialog = build.GetComponent<DialogController>();
        ui.buildDialog.persistent = true;
        MakeButton<MainMenuPushButton>("ExitBuild", build, 7f, 4f, "done").buttonAction = MainMenuPushButton.ButtonAction.ExitBuildMode;
        GameObject scroll = MakeDrawn("BuildScroll", build, typeof(MeshCollider));
        scroll.SetActive(false);
        ui.buildScroll = scroll.AddComponent<ScrollArea>();
        ui.buildScroll.virtualWindow = true;
        scroll.SetActive(true);
        ui.buildTabAligns = new AutoAlign[6];
        for (int i = 0; i < ui.buildTabAligns.Length; i++)
        {
            GameObject tab = Make("BuildTab" + i, build);
            tab.SetActive(false);
            ui.buildTabAligns[i] = tab.AddComponent<AutoAlign>();
            ui.buildTabAligns[i].gameObjects = new GameObject[0];
            tab.SetActive(true);
        }
        MakeMenuPrefabs(ui);
        ui.selectionCursor = Make("SelectionCursor", menu);
        ui.selectionCursor.SetActive(false);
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
    }
}
