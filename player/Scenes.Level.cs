// The level select and the level scenes: the game's own components that their code looks up or dereferences, bare.
// Each GuiManager's guiLayer is the UI layer (Layers.UI, 12), the layer the game's own clickables put themselves on
// (collectibles, crabs); push buttons move there themselves, the other pressed objects (pads, the speed dial) are built on it.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>Centre of a level scene's UI plane (z = 0): far above the map, where the world camera never looks.</summary>
    static readonly Vector3 LevelUI = new Vector3(0f, 1000f, 0f);

    /// <summary>An object at a world position, with a renderer carrying its own material.</summary>
    static GameObject Shown(string name, GameObject parent, Vector3 position, params System.Type[] components)
    {
        GameObject g = Make(name, parent, typeof(MeshFilter), typeof(MeshRenderer));
        g.transform.position = position;
        g.renderer.sharedMaterial = new Material(Shader.Find("Diffuse")) { name = name };
        foreach (System.Type t in components)
        {
            g.AddComponent(t);
        }
        return g;
    }

    /// <summary>A pressable GUI object of the given type on the UI plane, with the collider GuiManager's hit test finds.</summary>
    static T Pressable<T>(string name, GameObject parent, Vector3 position) where T : Component
    {
        GameObject g = Shown(name, parent, position, typeof(BoxCollider), typeof(T));
        g.GetComponent<BoxCollider>().size = new Vector3(2f, 1f, 1f);
        return g.GetComponent<T>();
    }

    static LocalizeText Label(string name, GameObject parent, Vector3 position, string textID)
    {
        LocalizeText text = Shown(name, parent, position, typeof(LocalizeText)).GetComponent<LocalizeText>();
        text.textID = textID;
        return text;
    }

    /// <summary>An orthographic camera with the GUI manager, looking along +z at the UI plane through the given centre.</summary>
    static GuiManager GuiCameraAt(Vector3 centre, params System.Type[] components)
    {
        GameObject cam = Make("GUI Camera", null, typeof(Camera), typeof(GuiManager));
        cam.transform.position = centre + new Vector3(0f, 0f, -10f);
        cam.camera.orthographic = true;
        cam.camera.orthographicSize = 5f;
        cam.camera.depth = 10f;
        foreach (System.Type t in components)
        {
            cam.AddComponent(t);
        }
        GuiManager gui = cam.GetComponent<GuiManager>();
        gui.guiLayer = Layers.UI;
        return gui;
    }

    static partial void BuildSelectLevel()
    {
        GuiCameraAt(Vector3.zero);
        Make("SoundEffect", null, typeof(SoundEffect));
        Make("AudioManager", null, typeof(AudioManager));
        Make("CenterDialog", null, typeof(CenterDialogController));
        MakeLevelLoader().LevelLoadProgressPrefab = LoadingScreen();

        // One island object per island of the level database, its SelectLevel markers around it, each with a flag.
        Database levels = GameState.Instance.LevelDB;
        List<GameObject> islands = new List<GameObject>();
        for (int i = 1; levels != null && levels.GetSubDB("island" + i, false) != null; i++)
        {
            GameObject island = Make("Island" + i, null);
            island.transform.position = new Vector3((i - 1) * 100f, 0f, 0f);
            Database islandDB = levels.GetSubDB("island" + i, false);
            for (int l = 1; islandDB.GetSubDB("level" + l, false) != null; l++)
            {
                GameObject marker = Make("Level" + i + "_" + l, island, typeof(SelectLevel));
                float angle = l * Mathf.PI / 5f;
                marker.transform.position = island.transform.position + new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * 20f;
                SelectLevel level = marker.GetComponent<SelectLevel>();
                level.IslandNumber = i;
                level.LevelNumber = l;
                level.flag = Shown("Flag", marker, marker.transform.position, typeof(Flag), typeof(RaiseTheFlag)).GetComponent<RaiseTheFlag>();
            }
            islands.Add(island);
        }

        GameObject cine = Make("Cinematic Camera", null, typeof(Camera), typeof(CinematicCamera));
        cine.transform.position = new Vector3(0f, 10f, -30f);
        CinematicCamera cinematic = cine.GetComponent<CinematicCamera>();
        cinematic.islandList = islands.ToArray();
        cinematic.movePaths = new BSplineFollowObject[0];
        cinematic.lookPaths = new BSplineFollowObject[0];
        cinematic.pathNames = new string[0];

        GameObject ui = Make("LevelSelectUI", null);
        ui.SetActive(false);
        LevelSelectUI select = ui.AddComponent<LevelSelectUI>();
        select.reefName = Label("ReefName", ui, new Vector3(0f, 4f, 0f), null);
        select.islandName = Label("IslandName", ui, new Vector3(0f, 3.3f, 0f), null);
        select.UncollectedFlag = new Material(Shader.Find("Diffuse")) { name = "UncollectedFlag" };
        select.OneStarFlag = new Material(Shader.Find("Diffuse")) { name = "OneStarFlag" };
        select.TwoStarFlag = new Material(Shader.Find("Diffuse")) { name = "TwoStarFlag" };
        select.ThreeStarFlag = new Material(Shader.Find("Diffuse")) { name = "ThreeStarFlag" };
        LevelSelectPushButton play = Pressable<LevelSelectPushButton>("Play", ui, new Vector3(0f, -3.5f, 0f));
        play.buttonAction = LevelSelectPushButton.ButtonAction.Play;
        play.replayDialog = ReplayDialog();
        LevelSelectPushButton previous = Pressable<LevelSelectPushButton>("Previous", ui, new Vector3(-6f, 0f, 0f));
        previous.buttonAction = LevelSelectPushButton.ButtonAction.MoveIslandPrevious;
        LevelSelectPushButton next = Pressable<LevelSelectPushButton>("Next", ui, new Vector3(6f, 0f, 0f));
        next.buttonAction = LevelSelectPushButton.ButtonAction.MoveIslandNext;
        Pressable<LevelSelectPushButton>("MainMenu", ui, new Vector3(-7f, 4f, 0f)).buttonAction = LevelSelectPushButton.ButtonAction.MainMenu;
        select.islandAmbientList = IslandAmbience(islands);
        select.leftArrow = previous.gameObject;
        select.rightArrow = next.gameObject;
        ui.SetActive(true);

        GameObject scores = Make("HighScores", null);
        scores.SetActive(false);
        scores.AddComponent<HighScoreLevelViewer>().plaqueList = new HighScoreFriendViewer[0];
        scores.SetActive(true);

        // The play modes in a row above the Play button, the Reverse and Slack Tide options beside it.
        LocalizeText modeText = Label("ModeDescription", null, new Vector3(0f, -1.3f, 0f), "ClearSailingDesc");
        System.Array modes = System.Enum.GetValues(typeof(GameState.PlayMode));
        for (int m = 0; m < modes.Length; m++)
        {
            PlayStyleButton style = Pressable<PlayStyleButton>("Mode" + modes.GetValue(m), null, new Vector3((m - (modes.Length - 1) / 2f) * 2.2f, -2.3f, 0f));
            style.playMode = (GameState.PlayMode)modes.GetValue(m);
            style.description = modeText;
            style.icon = Shown("Icon", style.gameObject, style.transform.position);
            style.lockedIcon = new Material(Shader.Find("Diffuse")) { name = "Locked" };
        }
        Pressable<ReverseCheckbox>("Reverse", null, new Vector3(-4f, -3.5f, 0f)).description = modeText;
        Pressable<SlackTideCheckbox>("SlackTide", null, new Vector3(4f, -3.5f, 0f)).description = modeText;
        LevelChoiceParts(modeText);
    }

    /// <summary>The loading screen the LevelLoader shows: the load's progress text and a tip (TipViewer) with its picture.</summary>
    static GameObject LoadingScreen()
    {
        GameObject prefab = Engine.NewPrefab("LoadingScreen");
        LoadLevelAsync load = prefab.AddComponent<LoadLevelAsync>();
        load.runAutomatically = true;
        load.delay = 0.5f;
        load.text = Label("LoadingText", prefab, new Vector3(0f, 1f, -0.5f), null);
        GameObject tip = Shown("Tip", prefab, new Vector3(1f, -1f, -0.5f), typeof(LocalizeText));
        tip.AddComponent<TipViewer>().imageIcon = Shown("TipIcon", prefab, new Vector3(-4f, -1f, -0.5f));
        Spinner(prefab);
        return prefab;
    }

    /// <summary>Asked on Play where the level has a checkpoint: go on from it, or restart the level afresh.</summary>
    static GameObject ReplayDialog()
    {
        GameObject dialog = NewDialog("ReplayDialog", "continue");
        MakeButton<PlayCurrentLevelButton>("ContinueLevel", dialog, -1.5f, -1f, "continue");
        MakeButton<ResetLevelButton>("RestartLevel", dialog, 1.5f, -1f, "restart");
        return dialog;
    }

    /// <summary>The level database entry whose physicalscenename is the scene's name.</summary>
    static Database FindLevelDB(string scene)
    {
        Database levels = GameState.Instance.LevelDB;
        for (int i = 0; levels != null && i < levels.NumSubDB; i++)
        {
            Database island = levels.GetSubDB(i);
            for (int l = 0; l < island.NumSubDB; l++)
            {
                if (island.GetSubDB(l).GetStringValue("physicalscenename", string.Empty) == scene)
                {
                    return island.GetSubDB(l);
                }
            }
        }
        return null;
    }

    /// <summary>Number of emitters the level's waves name (the highest emitter index plus one).</summary>
    static int EmitterCount(Database level)
    {
        int count = 1;
        for (int w = 1; level.GetSubDB("wave" + w, false) != null; w++)
        {
            Database wave = level.GetSubDB("wave" + w, false);
            for (int g = 0; g < wave.NumSubDB; g++)
            {
                Database group = wave.GetSubDB(g);
                count = Mathf.Max(count, group.GetIntValue("emitter", 0) + 1);
                for (int k = 0; group.GetSubDB("Group" + k, false) != null; k++)
                {
                    count = Mathf.Max(count, group.GetSubDB("Group" + k, false).GetIntValue("emitter", 0) + 1);
                }
            }
        }
        return count;
    }

    /// <summary>
    /// The path graph as PathFinding.serializeData (the format SaveNodeList writes), one-way links: emitters → hub →
    /// patches → return hub → emitters. States: per patch hub → patch (eggs floating home), then per emitter its
    /// way to its patch and back.
    /// </summary>
    static string PathData(Vector3[] emitters, Vector3 hub, Vector3[] patches, Vector3 back, out int[][] emitterStates)
    {
        List<Vector3> pos = new List<Vector3>(emitters);
        int hubIndex = pos.Count;
        pos.Add(hub);
        pos.AddRange(patches);
        int backIndex = pos.Count;
        pos.Add(back);
        Database db = new Database();
        Database nodes = db.CreateSubDB("Nodes");
        for (int i = 0; i < pos.Count; i++)
        {
            Database node = nodes.CreateSubDB("Node" + i);
            SerializeData p = new SerializeData();
            p.SetVector3(pos[i]);
            node.AddIntEntry("WaypointID", 0);
            node.SetStringValue("Position", p.ToString());
            node.AddFloatEntry("Weight", 1f);
            List<int> links = new List<int>();
            if (i < hubIndex) links.Add(hubIndex);
            else if (i == hubIndex) for (int k = 0; k < patches.Length; k++) links.Add(hubIndex + 1 + k);
            else if (i == backIndex) for (int e = 0; e < emitters.Length; e++) links.Add(e);
            else links.Add(backIndex);
            Database connections = node.CreateSubDB("Connections");
            for (int j = 0; j < links.Count; j++)
            {
                connections.AddIntEntry("Connect" + j, links[j]);
            }
        }
        Database states = db.CreateSubDB("States");
        List<int[]> list = new List<int[]>();
        for (int k = 0; k < patches.Length; k++)
        {
            list.Add(new[] { hubIndex, hubIndex + 1 + k });
        }
        emitterStates = new int[emitters.Length][];
        for (int e = 0; e < emitters.Length; e++)
        {
            int patch = hubIndex + 1 + e % patches.Length;
            emitterStates[e] = new[] { list.Count, list.Count + 1 };
            list.Add(new[] { e, patch });
            list.Add(new[] { patch, e });
        }
        for (int s = 0; s < list.Count; s++)
        {
            Database state = states.CreateSubDB("State " + s);
            state.AddIntEntry("Start", list[s][0]);
            state.AddIntEntry("Stop", list[s][1]);
            state.AddStringEntry("Weight", new SerializeData().ToString());
        }
        return db.ToString();
    }

    /// <summary>A blank prefab with a tower component, its three stage models holding the named parts the towers look up.</summary>
    static T TowerPrefab<T>(string name) where T : Tower
    {
        GameObject prefab = Engine.NewPrefab(name);
        T tower = prefab.AddComponent<T>();
        tower.fishObjectName1 = tower.fishObjectName2 = tower.fishObjectName3 = "fish";
        for (int s = 0; s < 3; s++)
        {
            GameObject stage = Engine.NewPrefab(name + (s + 1));
            stage.AddComponent<Animation>();
            GameObject fish = Shown("fish", stage, Vector3.zero);
            Make("attach", fish);
            foreach (string part in new[] { "attach_crab_left", "attach_crab_middle", "attach_crab_right", "starfish_left", "starfish_right", "mouth_attach" })
            {
                Make(part, stage);
            }
            tower.towerStages[s] = stage;
        }
        return tower;
    }

    /// <summary>A blank prefab carrying the given components (a collider first, for those that require one).</summary>
    static GameObject Part(string name, params System.Type[] components)
    {
        GameObject prefab = Engine.NewPrefab(name);
        foreach (System.Type t in components)
        {
            prefab.AddComponent(t);
        }
        return prefab;
    }

    /// <summary>The five tower prefabs, with the effect prefabs their attacks instantiate, for every build pad.</summary>
    static void TowerPrefabs(TowerBuilder[] builders)
    {
        Grouper grouper = TowerPrefab<Grouper>("Grouper");
        grouper.wallPrefab = Part("Wall", typeof(MeshFilter), typeof(MeshRenderer), typeof(BlockingWall));
        Octopus octopus = TowerPrefab<Octopus>("Octopus");
        octopus.inkObject = Part("Ink", typeof(SphereCollider), typeof(Ink));
        octopus.seaStarObject = Part("SeaStar", typeof(SphereCollider), typeof(SeaStar));
        Puffer puffer = TowerPrefab<Puffer>("Puffer");
        puffer.bubbleEffect = Part("BubbleEffect");
        puffer.singleBubble = Part("Bubble");
        puffer.needleEffect = Part("NeedleEffect");
        puffer.cannonRock = Part("CannonRock", typeof(SphereCollider), typeof(PufferCannon));
        Longnose longnose = TowerPrefab<Longnose>("Longnose");
        longnose.rockObject = Part("Rock", typeof(SphereCollider), typeof(RockProjectile));
        longnose.urchinBomb = Part("UrchinBomb", typeof(SphereCollider), typeof(UrchinBomb));
        Lionfish lionfish = TowerPrefab<Lionfish>("Lionfish");
        lionfish.poisonPrefab = Part("Poison", typeof(Poison));
        foreach (TowerBuilder builder in builders)
        {
            builder.grouper = grouper;
            builder.octopus = octopus;
            builder.puffer = puffer;
            builder.longnose = longnose;
            builder.lionfish = lionfish;
        }
    }

    /// <summary>A dialog that stays in the scene, opened by the code at a point of the UI plane; closed, it slides out of view.</summary>
    static DialogController Dialog(string name, GameObject parent, Vector3 position)
    {
        GameObject g = Make(name, parent);
        g.transform.position = position;
        g.SetActive(false);
        DialogController dialog = g.AddComponent<DialogController>();
        dialog.persistent = true;
        dialog.animationStyle = DialogController.AnimationEffect.SlideDown;
        dialog.landscapePos = position;
        dialog.start = position + Vector3.up * dialog.distance;
        g.SetActive(true);
        return dialog;
    }

    /// <summary>The price and description bar on a build or upgrade dialog (UserInterface reads it from the dialog's object).</summary>
    static void InfoBar(DialogController dialog)
    {
        Vector3 at = dialog.landscapePos + new Vector3(0f, -1.5f, 0f);
        PurchaseInfoBar bar = dialog.gameObject.AddComponent<PurchaseInfoBar>();
        bar.itemImage = (MeshRenderer)Shown("ItemImage", dialog.gameObject, at + new Vector3(-6f, 0f, 0f)).renderer;
        bar.normalCost = Label("Cost", dialog.gameObject, at + new Vector3(-4f, 0f, 0f), "%currentHoverNormalCost%");
        bar.description = Label("Description", dialog.gameObject, at, null);
    }

    static GamePushButton GameButton(string name, GameObject parent, Vector3 position, GamePushButton.ButtonAction action)
    {
        GamePushButton button = Pressable<GamePushButton>(name, parent, position);
        button.buttonAction = action;
        return button;
    }

    static partial void BuildLevel(string name)
    {
        Database levelDB = FindLevelDB(name);
        if (levelDB == null)
        {
            Debug.LogError("Scene " + name + " is not a physicalscenename of the level database");
            return;
        }

        // The sea floor (Terrain layer) that tower pads and the camera find below them, and the playable area.
        GameObject ground = Make("Ground", null, typeof(BoxCollider));
        ground.layer = Layer.Terrain;
        ground.transform.position = new Vector3(0f, -0.5f, 0f);
        ground.GetComponent<BoxCollider>().size = new Vector3(80f, 1f, 80f);
        Scenery(Vector3.zero, ground);
        Make("MapBounds", null, typeof(MapBounds)).GetComponent<MapBounds>().playableBounds = new Bounds(Vector3.zero, new Vector3(60f, 20f, 60f));

        // UI camera and its managers; the UI plane is far above the map.
        GuiManager gui = GuiCameraAt(LevelUI, typeof(CameraUI));
        Make("SoundEffect", null, typeof(SoundEffect));
        Make("AudioManager", null, typeof(AudioManager));
        Make("CheckpointSave", null, typeof(CheckpointSave));
        Make("CenterDialog", null, typeof(CenterDialogController)).transform.position = LevelUI;
        MakeLevelLoader();
        Make("RangeFinder", null, typeof(Projector), typeof(RangeFinder));
        Shown("ShellPathTarget", null, LevelUI + new Vector3(7f, 4f, 0f), typeof(ShellPathTarget));
        GameObject viewer = Shown("EnemyViewer", null, LevelUI + new Vector3(6f, -2f, 0f));
        viewer.SetActive(false);
        viewer.AddComponent<EnemyViewer>().description = Label("EnemyName", viewer, viewer.transform.position, null);
        viewer.SetActive(true);
        Label("Eggs", null, LevelUI + new Vector3(-7f, 4.5f, 0f), "%curEggs%/%maxEggs%").gameObject.AddComponent<UpdateEggCounter>();
        GameObject timeline = Make("Timeline", null);
        timeline.transform.position = LevelUI + new Vector3(0f, 4.5f, 0f);
        timeline.SetActive(false);
        TimelineController waves = timeline.AddComponent<TimelineController>();
        waves.waveIcons = new GameObject[waves.maxIcons];
        for (int i = 0; i < waves.maxIcons; i++) waves.waveIcons[i] = Shown("WaveIcon" + i, timeline, timeline.transform.position);
        timeline.SetActive(true);
        GameObject tutorial = Make("TutorialUI", null, typeof(TutorialUI));
        DialogController hint = Dialog("TutorialDialog", tutorial, LevelUI + new Vector3(0f, 2f, 0f));
        hint.isModal = false;
        TutorialHint(tutorial.GetComponent<TutorialUI>(), hint);
        MakeNotification(LevelUI + new Vector3(0f, 3f, -1f));

        // The world camera rig: map navigation and input on the pivot, the perspective camera (CameraWorld) below it.
        GameObject rig = Make("MapNavigation", null);
        rig.SetActive(false);
        GameObject cam3D = Make("Camera3D", rig, typeof(Camera), typeof(CameraWorld));
        GameObject cam2D = Make("Camera2D", rig, typeof(Camera));
        cam2D.camera.orthographic = true;
        MapNavigation navigation = rig.AddComponent<MapNavigation>();
        navigation.camera3D = cam3D.camera;
        navigation.camera2D = cam2D.camera;
        navigation.lookAtPoint = rig.transform;
        navigation.is3DView = true;
        navigation.zoomLevel = 0.5f;
        rig.AddComponent<InputHandler>();
        rig.SetActive(true);
        gui.auxCamera = cam3D.camera;

        // The path graph and the emitters that walk it, the egg patches at its far end.
        int emitterCount = EmitterCount(levelDB);
        Database patchDB = levelDB.GetSubDB("eggpatches", false);
        int patchCount = Mathf.Max(1, patchDB != null ? patchDB.NumSubDB : 0);
        Vector3[] emitterPos = new Vector3[emitterCount];
        Vector3[] patchPos = new Vector3[patchCount];
        for (int e = 0; e < emitterCount; e++) emitterPos[e] = new Vector3(-20f, 1f, (e - (emitterCount - 1) / 2f) * 8f);
        for (int k = 0; k < patchCount; k++) patchPos[k] = new Vector3(15f, 1f, (k - (patchCount - 1) / 2f) * 8f);
        int[][] emitterStates;
        GameObject pathObject = Make("Path", null);
        pathObject.SetActive(false);
        PathFinding path = pathObject.AddComponent<PathFinding>();
        path.serializeData = PathData(emitterPos, new Vector3(0f, 1f, -2f), patchPos, new Vector3(0f, 1f, 2f), out emitterStates);
        pathObject.SetActive(true);

        EnemyEmitter[] emitters = new EnemyEmitter[emitterCount];
        for (int e = 0; e < emitterCount; e++)
        {
            GameObject g = Make("Emitter" + e, null);
            g.transform.position = emitterPos[e];
            g.SetActive(false);
            emitters[e] = g.AddComponent<EnemyEmitter>();
            emitters[e].path = path;
            emitters[e].pathStateList = emitterStates[e];
            g.SetActive(true);
        }

        GameObject egg = Engine.NewPrefab("Egg");
        egg.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.one * -0.3f, Vector3.one * 0.3f } };
        egg.GetComponent<MeshFilter>().sharedMesh.RecalculateBounds();
        egg.AddComponent<MeshRenderer>();
        egg.AddComponent<SphereCollider>();
        egg.AddComponent<FishBehavior>();
        egg.AddComponent<Egg>();
        for (int k = 0; k < patchCount; k++)
        {
            string patchName = patchDB != null && k < patchDB.NumSubDB ? patchDB.GetSubDB(k).GetStringValue("name", "EggPatch") : "EggPatch";
            GameObject g = Make(patchName, null);
            g.transform.position = patchPos[k];
            g.SetActive(false);
            EggPatch patch = g.AddComponent<EggPatch>();
            g.GetComponent<SphereCollider>().radius = 2f;
            patch.egg = egg;
            patch.path = path;
            patch.returnEggPathState = k;
            g.SetActive(true);
        }

        // The level's controllers.
        GameObject shell = Engine.NewPrefab("Shell");
        shell.AddComponent<Shell>().shellFollowObj = Engine.NewPrefab("ShellFollow");
        shell.AddComponent<SphereCollider>().isTrigger = true;
        GameObject controller = Make("EnemyController", null);
        controller.SetActive(false);
        EnemyController enemies = controller.AddComponent<EnemyController>();
        enemies.emitterList = emitters;
        enemies.Shell = shell;
        string[] types = System.Enum.GetNames(typeof(EnemyController.enemyType));
        enemies.enemyPrefabs = new GameObject[types.Length];
        for (int t = 0; t < types.Length; t++)
        {
            // The model under the emitted enemy: its animation and the point it carries eggs at.
            GameObject model = Engine.NewPrefab(types[t]);
            model.AddComponent<Animation>();
            Make("egg_attach", model);
            enemies.enemyPrefabs[t] = model;
        }
        controller.SetActive(true);
        Make("LevelState", null, typeof(LevelState));
        LevelMusic();
        Collectibles();
        Useables();

        // Build pads along the path and one out of reach of it, each with its hot-key marker.
        Vector3[] pads = { new Vector3(-10f, 0f, 5f), new Vector3(-5f, 0f, -5f), new Vector3(5f, 0f, 5f), new Vector3(8f, 0f, -5f), new Vector3(-18f, 0f, 18f) };
        TowerBuilder[] builders = new TowerBuilder[pads.Length];
        for (int p = 0; p < pads.Length; p++)
        {
            GameObject pad = Shown("BuildPad" + p, null, pads[p], typeof(BoxCollider));
            pad.layer = Layers.UI;
            pad.GetComponent<BoxCollider>().size = new Vector3(3f, 1f, 3f);
            Shown("HotKeyStone", pad, pads[p]);
            pad.SetActive(false);
            TowerBuilder builder = builders[p] = pad.AddComponent<TowerBuilder>();
            builder.towerID = p;
            builder.hotKeyStone = pad.transform.Find("HotKeyStone").gameObject;
            builder.hasHotKey = true;
            builder.HotKeyAssigned = p + 1;
            pad.SetActive(true);
        }
        TowerPrefabs(builders);

        // The in-level interface: build and upgrade menus the pads open, the end-of-level screen.
        GameObject hud = Make("UserInterface", null);
        hud.transform.position = LevelUI;
        hud.SetActive(false);
        UserInterface ui = hud.AddComponent<UserInterface>();
        ui.BuildDialog = Dialog("BuildMenu", hud, LevelUI);
        GameButton("BuildGrouper", ui.BuildDialog.gameObject, LevelUI + new Vector3(-6f, -3f, 0f), GamePushButton.ButtonAction.CreateGrouper);
        GameButton("BuildOctopus", ui.BuildDialog.gameObject, LevelUI + new Vector3(-3f, -3f, 0f), GamePushButton.ButtonAction.CreateOctopus);
        GameButton("BuildPuffer", ui.BuildDialog.gameObject, LevelUI + new Vector3(0f, -3f, 0f), GamePushButton.ButtonAction.CreatePuffer);
        GameButton("BuildLongnose", ui.BuildDialog.gameObject, LevelUI + new Vector3(3f, -3f, 0f), GamePushButton.ButtonAction.CreateLongnose);
        GameButton("BuildLionfish", ui.BuildDialog.gameObject, LevelUI + new Vector3(6f, -3f, 0f), GamePushButton.ButtonAction.CreateLionfish);
        GameButton("Buy", ui.BuildDialog.gameObject, LevelUI + new Vector3(6f, -1.5f, 0f), GamePushButton.ButtonAction.Buy);
        InfoBar(ui.BuildDialog);
        ui.UpgradeDialog = Dialog("UpgradeMenu", hud, LevelUI);
        InfoBar(ui.UpgradeDialog);
        GameButton("Upgrade", ui.UpgradeDialog.gameObject, LevelUI + new Vector3(-3f, -3f, 0f), GamePushButton.ButtonAction.UpgradeTower);
        GameButton("Sell", ui.UpgradeDialog.gameObject, LevelUI + new Vector3(3f, -3f, 0f), GamePushButton.ButtonAction.SellTower);
        GameButton("Special2", ui.UpgradeDialog.gameObject, LevelUI + new Vector3(-3f, -4.2f, 0f), GamePushButton.ButtonAction.SpecialAttack2);
        GameButton("Special3", ui.UpgradeDialog.gameObject, LevelUI + new Vector3(3f, -4.2f, 0f), GamePushButton.ButtonAction.SpecialAttack3);
        ui.StoreUIPrefab = Engine.NewPrefab("StoreUI");
        ui.MetaGameView = MetaGameViewPrefab();
        ui.EndGamePrefab = EndGamePrefab();
        ui.EscMenuPrefab = PauseMenu();
        OpenDialogButton pause = Pressable<OpenDialogButton>("Pause", hud, LevelUI + new Vector3(-7.5f, 3f, 0f));
        pause.dialog = ui.EscMenuPrefab;
        pause.create = true;
        Pressable<SpeedControlButton>("Speed", hud, LevelUI + new Vector3(-7.5f, 1.8f, 0f));
        SpeedDial(hud, LevelUI + new Vector3(7.5f, 2.3f, 0f));
        LevelHud(hud, ui);
        hud.SetActive(true);
        LevelParts(builders, pause.gameObject);

        LobsterTrap(new Vector3(-15f, 0f, -12f));
        // Where the trap may be dropped (the layer TrapIndicator looks for): around the crabs' way home.
        GameObject zone = Make("TrapZone", null, typeof(BoxCollider));
        zone.layer = LayerMask.NameToLayer("AllowTraps");
        zone.transform.position = new Vector3(0f, -0.4f, 2f);
        zone.GetComponent<BoxCollider>().size = new Vector3(6f, 0.2f, 6f);
        LevelArt(gui, cam3D.camera, emitterPos);
    }

    /// <summary>The level's music: its four layers (blank clips), mixed over two looping sources, silent at first, by the crabs and the eggs taken.</summary>
    static void LevelMusic()
    {
        GameObject music = Make("Music", null, typeof(AudioSource), typeof(AudioSource));
        AudioSource[] sources = music.GetComponents<AudioSource>();
        sources[0].loop = sources[1].loop = true;
        sources[0].volume = sources[1].volume = 0f; // silent at first: the layers fade in
        AudioLevelIntensity layers = music.AddComponent<AudioLevelIntensity>();
        layers.currentClip = sources[0];
        layers.transitionClip = sources[1];
        layers.noIntensity = new AudioClip { name = "music_calm" };
        layers.lowIntensity = new AudioClip { name = "music_low" };
        layers.mediumIntensity = new AudioClip { name = "music_medium" };
        layers.highIntensity = new AudioClip { name = "music_high" };
    }

    /// <summary>
    /// The level's collectibles (metagame data: one object per "<name>_count" entry, named so) in a row beyond the
    /// pads, and the HUD's controller: its five slots, the scene objects it fills itself, an icon per slot.
    /// </summary>
    static void Collectibles()
    {
        Database items = MetaGameController.LevelDB.GetSubDB("collectible", false);
        for (int i = 0; items != null && i < items.NumIntEntries; i++)
        {
            string key;
            int count;
            items.EnumIntEntries(i, out key, out count);
            if (key.ToLower().EndsWith("_count"))
            {
                string item = key.ToLower().Substring(0, key.Length - 6);
                MetaGameCollectible collectible = Shown(item, null, new Vector3(-6f + 4f * i, 0.5f, 12f), typeof(MetaGameCollectible)).GetComponent<MetaGameCollectible>();
                collectible.emptyMaterial = new Material(Shader.Find("Diffuse")) { name = item + "_empty" };
                collectible.collectedMaterial = new Material(Shader.Find("Diffuse")) { name = item };
            }
        }
        GameObject hud = Make("MetaGame", null);
        hud.SetActive(false);
        MetaGameController meta = hud.AddComponent<MetaGameController>();
        meta.sceneObjects = new MetaGameCollectible[0];
        meta.spriteImages = new MetaGameIcon[meta.slots.Length];
        for (int i = 0; i < meta.slots.Length; i++)
        {
            meta.slots[i] = new MetaGameSlot(string.Empty, true);
            Vector3 at = LevelUI + new Vector3(2f + i, 3.5f, 0f);
            MetaGameIcon icon = Shown("MetaIcon" + i, hud, at, typeof(MetaGameIcon)).GetComponent<MetaGameIcon>();
            icon.anim = Shown("MetaIconFly" + i, icon.gameObject, at, typeof(MultiStateAnimation)).GetComponent<MultiStateAnimation>();
            meta.spriteImages[i] = icon;
        }
        hud.SetActive(true);
    }

    /// <summary>
    /// The level's useables (metagame data: one object per "useable" entry, named and numbered so) in a row behind the
    /// collectibles; and the treasure chest that the old key opens and the pole the pirate flag is raised on (no level
    /// of the data names theirs: every level holds them; their own code asks whether the key or the flag was found).
    /// </summary>
    static void Useables()
    {
        Database useables = MetaGameController.LevelDB.GetSubDB("useable", false);
        for (int i = 0; useables != null && i < useables.NumSubDB; i++)
        {
            string item = useables.GetSubDB(i).Name;
            MetaGameUseable useable = Shown(item, null, new Vector3(-6f + 4f * i, 0.5f, 16f), typeof(MetaGameUseable)).GetComponent<MetaGameUseable>();
            useable.useableName = item;
            useable.myID = i;
        }

        // The chest's second material is its lid, lit while the pointer is over it.
        Vector3 at = new Vector3(10f, 0.5f, 12f);
        GameObject chest = Shown("TreasureChest", null, at, typeof(BoxCollider), typeof(Animator));
        chest.layer = Layers.UI;
        UseOldKey key = chest.AddComponent<UseOldKey>();
        key.normalMaterial = new Material(Shader.Find("Diffuse")) { name = "ChestLid" };
        key.hoverMaterial = new Material(Shader.Find("Diffuse")) { name = "ChestHover" };
        chest.renderer.materials = new[] { chest.renderer.sharedMaterial, key.normalMaterial };
        key.anim = chest.GetComponent<Animator>();
        key.chestObject = chest;
        key.chestObject2 = Shown("ChestLock", chest, at);
        key.coinPrefab = Part("Coin", typeof(CoinBounce));
        key.emitPoint = chest;
        key.awardClip = new AudioClip { name = "chestaward", length = 1f };

        GameObject pole = Shown("FlagPole", null, new Vector3(14f, 1f, 12f), typeof(BoxCollider));
        pole.layer = Layers.UI;
        UsePirateFlag flag = pole.AddComponent<UsePirateFlag>();
        flag.flagObject = Shown("Flag", pole, pole.transform.position, typeof(RaiseTheFlag));
        flag.PirateFlagMaterial = new Material(Shader.Find("Diffuse")) { name = "PirateFlag" };
        flag.GhostFlagMaterial = new Material(Shader.Find("Diffuse")) { name = "GhostFlag" };
        flag.HoverMaterial = new Material(Shader.Find("Diffuse")) { name = "FlagHover" };
        flag.awardClip = new AudioClip { name = "flagaward", length = 1f };
    }

    /// <summary>The pause menu (Escape, the pause button, focus loss): it pauses the game while open; Resume closes it.</summary>
    static GameObject PauseMenu()
    {
        GameObject prefab = Engine.NewPrefab("PauseMenu");
        // DialogAutoPause first: it listens for the open the dialog does at its own start.
        prefab.AddComponent<DialogAutoPause>();
        // It opens where the scene's centre dialog is, on the level's UI plane.
        prefab.AddComponent<DialogController>().localPos = true;
        MakeLabel(prefab, "options").transform.localPosition = new Vector3(0f, 2f, -0.5f);
        MakeButton<CloseDialogButton>("Resume", prefab, -1.5f, -1f, "continue");
        MakeButton<GamePushButton>("Quit", prefab, 1.5f, -1f, "mainmenu").buttonAction = GamePushButton.ButtonAction.MainMenu;
        return prefab;
    }

    /// <summary>The speed dial: a quad whose touched point (texture coordinate) sets the speed, and its needle.</summary>
    static void SpeedDial(GameObject parent, Vector3 position)
    {
        GameObject dial = Shown("SpeedDial", parent, position, typeof(MeshCollider));
        dial.layer = Layers.UI;
        dial.GetComponent<MeshFilter>().sharedMesh = dial.GetComponent<MeshCollider>().sharedMesh = Quad(1.5f, 1.5f);
        GameObject needle = Shown("SpeedNeedle", dial, position + new Vector3(0f, 0f, -0.1f), typeof(SpeedController));
        dial.AddComponent<SpeedControl>().controller = needle.GetComponent<SpeedController>();
    }

    /// <summary>
    /// The lobster trap beside the path: its indicator is pressed, dragged and released to drop it; the waypoint under
    /// the trap takes the crabs that walk into it.
    /// </summary>
    static void LobsterTrap(Vector3 position)
    {
        GameObject indicator = Shown("TrapIndicator", null, position + Vector3.up, typeof(BoxCollider));
        indicator.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
        indicator.SetActive(false);
        GameObject trap = Shown("LobsterTrap", indicator, position + Vector3.up, typeof(BoxCollider), typeof(Rigidbody));
        GameObject waypoint = Make("TrapWaypoint", trap, typeof(SphereCollider), typeof(Rigidbody), typeof(Waypoint));
        waypoint.transform.position = position + Vector3.up;
        waypoint.layer = 2; // Ignore Raycast: a press finds the indicator, not the waypoint around it
        waypoint.GetComponent<SphereCollider>().radius = 1.5f;
        trap.AddComponent<LobsterTrap>().waypoints = new[] { waypoint.GetComponent<Waypoint>() };
        indicator.AddComponent<TrapIndicator>().trap = trap;
        indicator.SetActive(true);
    }

    /// <summary>The end-of-level screen: title, score and award pages, the buttons its code toggles, the video offer.</summary>
    static GameObject EndGamePrefab()
    {
        GameObject prefab = Engine.NewPrefab("EndGame");
        EndGameUI end = prefab.AddComponent<EndGameUI>();
        end.title = Label("Title", prefab, new Vector3(0f, 3f, 0f), null);
        end.scoreBackground = Make("Scores", prefab);
        Label("Score", end.scoreBackground, new Vector3(0f, 1.5f, 0f), "%TotalPoints%");
        Label("HighScore", end.scoreBackground, new Vector3(0f, 0.5f, 0f), "%HighScore%");
        Label("CoinAward", end.scoreBackground, new Vector3(0f, -0.5f, 0f), "coinaward");
        end.awardBackground = Make("Awards", prefab);
        // Next leads to the awards page (EndGameUI removes it where there are none), where a logged-in player may post them.
        AwardViewerButton next = Pressable<AwardViewerButton>("Next", prefab, new Vector3(4f, -3f, 0f));
        next.endGameUI = end;
        end.nextButton = next.gameObject;
        end.resetButton = GameButton("Replay", prefab, new Vector3(-4f, -3f, 0f), GamePushButton.ButtonAction.Replay).gameObject;
        end.reefButton = GameButton("HomeReef", prefab, new Vector3(0f, -1.5f, 0f), GamePushButton.ButtonAction.HomeReef).gameObject;
        end.facebookButton = Pressable<PostAchievementButton>("Post", prefab, new Vector3(-4f, -3f, 0f)).gameObject;
        GameButton("KeepSearching", prefab, new Vector3(4f, -1.5f, 0f), GamePushButton.ButtonAction.KeepSearching);
        // Offered where a video is ready; with no ad provider the button removes itself.
        Pressable<WatchVideoButton>("WatchVideo", prefab, new Vector3(-4f, -1.5f, 0f));
        end.secondPageControllerFocus = GameButton("Continue", prefab, new Vector3(0f, -3f, 0f), GamePushButton.ButtonAction.MainMenu).gameObject;
        end.align = prefab.AddComponent<AutoAlign>();
        end.awards = AwardSlots(end.awardBackground);
        return prefab;
    }
}
