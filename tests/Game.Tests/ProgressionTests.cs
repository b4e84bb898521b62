using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// Achievements, objectives, metagame collectibles, tutorial, tips and notifications, driven through the game's own
// components as the splash's persistent managers and a level scene hold them.
public class ProgressionTests
{
    /// <summary>A new start of the program on the data folder: the game's singletons are gone, as in a new process.</summary>
    static string NewProcess(string data = null)
    {
        Engine.Reset();
        Program.ForgetGameState();
        data ??= Path.Combine(Path.GetTempPath(), "j14-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        Engine.SetDataPath(data);
        Engine.SetScreen(1280, 720);
        return data;
    }

    static GameObject Make(string name, GameObject parent, params Type[] components)
    {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.parent = parent.transform;
        foreach (Type t in components) g.AddComponent(t);
        return g;
    }

    static GameObject MakeDrawn(string name, GameObject parent, params Type[] components)
    {
        GameObject g = Make(name, parent, typeof(MeshFilter), typeof(MeshRenderer));
        g.renderer.sharedMaterial = new Material(Shader.Find("Diffuse")) { name = name };
        foreach (Type t in components) g.AddComponent(t);
        return g;
    }

    /// <summary>The splash scene's persistent managers that these jobs use (they stay through scene loads), and the
    /// scene's own GUI camera; saved is what an earlier run left in the player's profile.</summary>
    static void StartGame(Action<Database> saved = null)
    {
        Make("PlayerProfile", null, typeof(PlayerProfile));
        saved?.Invoke(GameDatabase.Instance.UserDB);
        SelviroObjectives objectives = Make("GameState", null, typeof(GameState), typeof(UserPreferences), typeof(SelviroAchievements), typeof(SelviroObjectives)).GetComponent<SelviroObjectives>();
        Material[] stars = new Material[9];
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i] = new Material(Shader.Find("Diffuse")) { name = "seastar" + (i + 1) };
        }
        objectives.seaStarMat1 = stars[0]; objectives.seaStarMat2 = stars[1]; objectives.seaStarMat3 = stars[2];
        objectives.seaStarMat4 = stars[3]; objectives.seaStarMat5 = stars[4]; objectives.seaStarMat6 = stars[5];
        objectives.seaStarMat7 = stars[6]; objectives.seaStarMat8 = stars[7]; objectives.seaStarMat9 = stars[8];
        Make("NotificationManager", null, typeof(NotificationManager));
        GameObject prefabs = Make("PrefabInit", null, typeof(PrefabInit), typeof(MaterialManagement));
        prefabs.SetActive(false);
        prefabs.AddComponent<PrefabManagement>().prefabList = new GameObject[0];
        prefabs.SetActive(true);
        Make("TipManager", null, typeof(TipManager));
        Make("SelviroTutorial", null, typeof(SelviroTutorial));
        MakeGui();
        Engine.RunFrames(3);
    }

    /// <summary>Every scene's GUI camera, sound effects and centre-dialog holder.</summary>
    static void MakeGui()
    {
        GameObject cam = Make("GUI Camera", null, typeof(Camera), typeof(GuiManager), typeof(SoundEffect));
        cam.transform.position = new Vector3(0f, 0f, -10f);
        cam.camera.orthographic = true;
        cam.camera.orthographicSize = 5f;
        cam.camera.depth = 10f;
        Make("CenterDialog", cam, typeof(CenterDialogController));
    }

    /// <summary>Loads a scene built by the given code, as Application.LoadLevel asks the player's scene hook.</summary>
    static void LoadScene(string name, Action build)
    {
        Engine.SceneHook = scene => { MakeGui(); build(); };
        Application.LoadLevel(name);
        Engine.RunFrames(3);
    }

    /// <summary>Loads the level scene of the island and level: its LevelState, world camera, the collectibles, the
    /// HUD collectible icons, the tutorial and notification dialogs.</summary>
    static MetaGameController LoadLevel(int island, int level, params string[] collectibles)
    {
        GameState.Instance.CurrentIsland = island;
        GameState.Instance.CurrentLevel = level;
        Engine.SceneHook = name =>
        {
            MakeGui();
            Art("objectives/collect_starfish");
            GameObject world = Make("Main Camera", null, typeof(Camera), typeof(CameraWorld));
            world.transform.position = new Vector3(0f, 10f, -20f);
            Make("LevelState", null, typeof(LevelState));
            foreach (string item in collectibles)
            {
                MetaGameCollectible collectible = MakeDrawn(item, null, typeof(MetaGameCollectible)).GetComponent<MetaGameCollectible>();
                collectible.emptyMaterial = Art(item + "_empty");
                collectible.collectedMaterial = Art(item);
            }
            GameObject hud = Make("MetaGame", null);
            hud.SetActive(false);
            MetaGameController meta = hud.AddComponent<MetaGameController>();
            // Serialized in the scene as an empty list; the controller fills it once the level has started.
            meta.sceneObjects = new MetaGameCollectible[0];
            meta.spriteImages = new MetaGameIcon[3];
            for (int i = 0; i < meta.slots.Length; i++)
            {
                meta.slots[i] = new MetaGameSlot(string.Empty, true);
            }
            for (int i = 0; i < meta.spriteImages.Length; i++)
            {
                MetaGameIcon icon = MakeDrawn("Icon" + i, hud, typeof(MetaGameIcon)).GetComponent<MetaGameIcon>();
                icon.anim = MakeDrawn("Fly" + i, icon.gameObject, typeof(MultiStateAnimation)).GetComponent<MultiStateAnimation>();
                meta.spriteImages[i] = icon;
            }
            hud.SetActive(true);
            GameObject tutorial = Make("TutorialUI", null, typeof(TutorialUI));
            tutorial.GetComponent<TutorialUI>().text = Text<LocalizeText>("TutorialText", tutorial);
            Make("TutorialDialog", tutorial, typeof(DialogController)).GetComponent<DialogController>().persistent = true;
            GameObject dialog = Make("NotificationDialog", null);
            dialog.SetActive(false);
            NotificationDialogController note = dialog.AddComponent<NotificationDialogController>();
            note.persistent = true;
            note.titleText = Text<LocalizeText>("Title", dialog);
            note.description = Text<LocalizeText>("Description", dialog);
            note.image = MakeDrawn("Icon", dialog);
            dialog.SetActive(true);
        };
        // As LevelLoader does before it loads a level.
        SelviroObjectives.UpdateMissionList();
        Application.LoadLevel("Island" + island + "Level" + level);
        Engine.RunFrames(3);
        return MetaGameController.Instance;
    }

    /// <summary>The game's material resource of that name (the album and objective icons are looked up by name).</summary>
    static Material Art(string name)
    {
        Material m = Resources.Load(name, typeof(Material)) as Material;
        if (m == null)
        {
            m = new Material(Shader.Find("Diffuse")) { name = name.Substring(name.LastIndexOf('/') + 1) };
            Engine.RegisterResource(name, m);
        }
        return m;
    }

    static T Text<T>(string name, GameObject parent) where T : Component
    {
        return MakeDrawn(name, parent, typeof(T)).GetComponent<T>();
    }

    /// <summary>A scroll list of the main menu's dialogs: the list object with its aligner inside a virtual-window scroll area, and its item template.</summary>
    static GameObject MakeScrollList(string name, out ScrollArea area)
    {
        if (RenderTargetManager.Instance == null)
        {
            Make("RenderTargetManager", null, typeof(RenderTargetManager));
        }
        GameObject scroll = MakeDrawn(name + "Scroll", null, typeof(MeshCollider));
        scroll.SetActive(false);
        area = scroll.AddComponent<ScrollArea>();
        area.virtualWindow = true;
        scroll.SetActive(true);
        return Make(name, null, typeof(AutoAlign));
    }

    [Fact]
    public void BoppingTheFifthEelAwardsItsAchievementOnceWithNotificationReefItemAndSave()
    {
        NewProcess();
        // The saved game holds four eels bopped before.
        StartGame(user => user.GetSubDB("ach", true).SetIntValue("eelbop", 4));
        LoadLevel(1, 2);
        NotificationDialogController note = NotificationDialogController.Instance;
        EelBop eel = MakeEel();
        Engine.RunFrames(2);
        Assert.Equal(4, SelviroAchievements.Instance.EelBop.Count);
        Assert.True(GameDatabase.Instance.IsReefItemLocked("F", "7", true));

        eel.OnInputRelease(true);
        Engine.RunFrames(30);

        SelviroAchievementItem ach = SelviroAchievements.Instance.EelBop;
        Assert.True(ach.IsAwarded);
        Assert.Equal("achEelBoptitle", ach.Title);
        List<SelviroAchievementItem> medals = new List<SelviroAchievementItem>();
        LevelState.Instance.EnumAchievements(medals.Add);
        Assert.Equal(new[] { ach }, medals);
        // The zebra eel is unlocked with one in the inventory, and the narrator's two ships with it.
        Assert.False(GameDatabase.Instance.IsReefItemLocked("F", "7", true));
        Assert.Equal(1, GameDatabase.Instance.ReefItemCount("F", "7"));
        Assert.False(GameDatabase.Instance.IsReefItemLocked("F", "8", true));
        Assert.False(GameDatabase.Instance.IsReefItemLocked("F", "9", true));
        Assert.True(note.IsThisDialogOpen);
        Assert.Equal("achEelBoptitle", note.titleText.textID);
        Assert.Equal("achEelBopdesc", note.description.textID);

        // Leaving the game saves it; the count is in the saved data.
        Engine.SetFocus(false);
        Database saved = new Database();
        saved.LoadDatabase(GameSaver.Instance.CurrentData);
        Assert.Equal(5, saved.GetSubDB("user_Player").GetSubDB("ach").GetIntValue("eelbop", 0));

        // An eel in the next level counts no more: no second award, notification or reef item.
        Engine.SetFocus(true);
        Time.timeScale = 1f;
        Engine.RunFrames(120);
        Assert.False(note.IsThisDialogOpen);
        LoadLevel(1, 3);
        note = NotificationDialogController.Instance;
        MakeEel().OnInputRelease(true);
        Engine.RunFrames(60);
        Assert.Equal(5, ach.Count);
        Assert.False(note.IsThisDialogOpen);
        Assert.Equal(1, GameDatabase.Instance.ReefItemCount("F", "7"));
    }

    [Fact]
    public void AchievementListShowsEachWithProgressAndTheButtonsFallBackWithoutPlatformFeatures()
    {
        NewProcess();
        StartGame(user =>
        {
            user.GetSubDB("ach", true).SetIntValue("seastarcol", 12);
            user.GetSubDB("ach", true).SetIntValue("treasure", 1);
        });

        // The achievements dialog of the main menu: the list in its scroll area, and the button that opens it.
        GameObject dialog = Make("AchievementsDialog", null);
        dialog.SetActive(false);
        dialog.AddComponent<DialogController>().persistent = true;
        dialog.SetActive(true);
        GameObject list = MakeScrollList("AchievementList", out ScrollArea area);
        list.transform.parent = dialog.transform;
        GameObject template = Make("AchievementItem", list);
        template.SetActive(false);
        AchievementViewer viewer = template.AddComponent<AchievementViewer>();
        viewer.image = MakeDrawn("Image", template);
        viewer.title = Text<LocalizeText>("Title", template);
        viewer.description = Text<LocalizeText>("Description", template);
        viewer.progressCounter = Text<LocalizeText>("Counter", template);
        viewer.progressCounter.textID = "achievecount";
        viewer.progressBar = Text<ProgressBarMesh>("Bar", template);
        template.SetActive(true);
        list.SetActive(false);
        AchievementListViewer listViewer = list.AddComponent<AchievementListViewer>();
        listViewer.achievementItem = template;
        listViewer.scrollArea = area;
        list.SetActive(true);
        OpenAchievementsButton open = MakeDrawn("Achievements", null, typeof(BoxCollider), typeof(OpenAchievementsButton)).GetComponent<OpenAchievementsButton>();
        open.dialog = dialog;
        Engine.RunFrames(3);

        Assert.False(template.activeSelf);
        AchievementViewer[] shown = Array.FindAll(list.GetComponentsInChildren<AchievementViewer>(), v => v.gameObject != template);
        Assert.Equal(AchievementManager.Instance.GetNumAchievements(), shown.Length);
        // Awarded first, then by progress: the treasure chest, then 12 of 30 sea stars.
        Assert.Equal("achtreasuretitle", shown[0].title.textID);
        Assert.Equal(1f, shown[0].progressBar.Progress);
        Assert.Equal("achSeaStarCollockedtitle", shown[1].title.textID);
        Assert.Equal(0.4f, shown[1].progressBar.Progress, 3);
        Assert.Equal("achSeaStarCollockedDesc", shown[1].description.textID);
        Assert.Equal("12/30", shown[1].progressCounter.Text);
        // Each bar shows its picture unstretched: with caps as wide on the picture as on the bar, u follows x.
        foreach (AchievementViewer bar in new[] { shown[0], shown[1] })
        {
            Mesh mesh = bar.progressBar.GetComponent<MeshFilter>().sharedMesh;
            for (int i = 0; i < mesh.vertexCount; i++)
            {
                Assert.Equal(mesh.vertices[i].x, mesh.uv[i].x, 4);
            }
        }

        // No platform achievement screen: the button opens the game's own dialog.
        Assert.False(dialog.GetComponent<DialogController>().IsThisDialogOpen);
        open.OnInputRelease(true);
        Engine.RunFrames(30);
        Assert.True(dialog.GetComponent<DialogController>().IsThisDialogOpen);

        // At a level's end the award can be posted; with no social network the post goes nowhere and the button
        // turns off; without an award it stays on.
        LoadLevel(1, 1);
        PostAchievementButton post = MakeDrawn("Post", null, typeof(BoxCollider), typeof(PostAchievementButton)).GetComponent<PostAchievementButton>();
        Engine.RunFrames(2);
        post.OnInputRelease(true);
        Assert.True(post.IsActive);
        LevelState.Instance.AddAward(SelviroAchievements.Instance.TreasureChest);
        post.OnInputRelease(true);
        Assert.False(post.IsActive);
    }

    [Fact]
    public void TheTenthSeaStarCompletesItsObjectiveWhichPaysNotifiesSavesAndActivatesTheNextSet()
    {
        NewProcess();
        // Nine gold sea stars were found in earlier levels.
        StartGame(user => user.GetSubDB("obj", true).SetIntValue("obj_collect10gold", 9));
        MetaGameController meta = LoadLevel(1, 1, "seastar");
        NotificationDialogController note = NotificationDialogController.Instance;
        // The level's objectives dialog opens as the level starts and shows the active ones.
        GameObject dialog = MakeObjectivesDialog(out ObjectiveViewer[] viewers);
        Engine.RunFrames(30);

        Assert.Equal(2, MissionManager.Instance.GetNumActiveMissions());
        Assert.Same(SelviroObjectives.DefendEggs, MissionManager.Instance.GetActiveMissionByIndex(0));
        Assert.Same(SelviroObjectives.Collect10Stars_1, MissionManager.Instance.GetActiveMissionByIndex(1));
        Assert.Equal("obj_defendEggs", viewers[0].description.textID);
        Assert.Equal("obj_collect10gold", viewers[1].description.textID);
        Assert.False(viewers[2]);
        Assert.True(dialog.GetComponent<DialogController>().IsThisDialogOpen);
        dialog.GetComponent<DialogController>().CloseDialog();

        float sandDollars = Wallet.Instance.PurchasedCoins;
        GameObject.Find("seastar").GetComponent<MetaGameCollectible>().OnInputRelease(true);
        Engine.RunFrames(45);

        SelviroObjectiveItem gold = SelviroObjectives.Collect10Stars_1;
        Assert.True(gold.IsCompleted);
        Assert.Equal(10, gold.ProgressCount);
        Assert.Equal(sandDollars + 100, Wallet.Instance.PurchasedCoins);
        Assert.Equal(1, SelviroAchievements.Instance.SeaStarCollector.Count);
        List<AwardItem> awards = new List<AwardItem>();
        LevelState.Instance.EnumAwards(awards.Add);
        Assert.Single(awards);
        Assert.Equal("obj_collect10gold_complete", awards[0].description);
        Assert.True(note.IsThisDialogOpen);
        Assert.Equal("obj_collect10gold_complete", note.description.textID);
        Engine.SetFocus(false);
        Database saved = new Database();
        saved.LoadDatabase(GameSaver.Instance.CurrentData);
        Assert.Equal(10, saved.GetSubDB("user_Player").GetSubDB("obj").GetIntValue("obj_collect10gold", 0));

        // A later level with a sea star lists the purple set, which waited on the gold one (after the level's own
        // ship in a bottle and the eggs).
        Engine.SetFocus(true);
        LoadLevel(1, 3, "seastar");
        Assert.False(gold.IsActive);
        Assert.True(SelviroObjectives.Collect10Stars_2.IsActive);

        // With the option turned off, the level's objectives dialog removes itself.
        GameDatabase.Instance.SetUserOption("showobjectives", false);
        dialog = MakeObjectivesDialog(out viewers);
        Engine.RunFrames(2);
        Assert.False(dialog);
    }

    /// <summary>The level's objectives dialog (the user interface's Objectives) with its three objective slots.</summary>
    static GameObject MakeObjectivesDialog(out ObjectiveViewer[] viewers)
    {
        GameObject dialog = Make("Objectives", null);
        dialog.SetActive(false);
        viewers = new ObjectiveViewer[3];
        for (int i = 0; i < viewers.Length; i++)
        {
            viewers[i] = MakeDrawn("Objective" + i, dialog, typeof(ObjectiveViewer)).GetComponent<ObjectiveViewer>();
            viewers[i].objectiveID = i;
            viewers[i].description = Text<LocalizeText>("Text", viewers[i].gameObject);
            viewers[i].image = MakeDrawn("Image", viewers[i].gameObject);
        }
        dialog.AddComponent<ShowObjectivesDialog>();
        dialog.AddComponent<DialogController>();
        dialog.SetActive(true);
        return dialog;
    }

    [Fact]
    public void TappedCollectiblesAreCountedForTheLevelSavedFlownToTheHudAndListedInTheAlbum()
    {
        NewProcess();
        StartGame();
        MetaGameController meta = LoadLevel(1, 2, "seastar", "cowry1", "giantclam");
        // The HUD shows the sea star first, then the finds of the level's objectives.
        Assert.Equal(new[] { "seastar", "cowry1", "giantclam" }, Array.ConvertAll(meta.spriteImages, i => i.collectedName));
        Assert.Equal(3, meta.ObjectivesTotal);
        float xp = GameDatabase.Instance.XP;

        GameObject cowry = GameObject.Find("cowry1");
        cowry.GetComponent<MetaGameCollectible>().OnInputRelease(true);
        GameObject star = GameObject.Find("seastar");
        star.GetComponent<MetaGameCollectible>().OnInputRelease(true);
        Assert.False(cowry.activeSelf);
        Assert.True(GameDatabase.Instance.IsMetagameItemCollected("cowry1"));
        Assert.Equal(1, meta.LevelSaveDB.GetIntValue("cowry1_count", 0));
        Assert.Equal(xp + 20, GameDatabase.Instance.XP);
        Assert.Equal(2, meta.ObjectivesCompleted);
        Assert.False(meta.AllItemsFound);
        // The cowry's objective is met: its reef item is unlocked.
        Assert.True(SelviroObjectives.FindObjective("obj_cowry1").IsCompleted);
        Assert.False(GameDatabase.Instance.IsReefItemLocked("I", "11", true));
        // Each icon flies to its HUD slot and then shows the collected picture.
        MetaGameIcon starIcon = meta.spriteImages[0];
        Assert.True(starIcon.anim.gameObject.activeSelf);
        Engine.RunFrames(60);
        Assert.False(starIcon.anim.gameObject.activeSelf);
        Assert.Equal("collect_starfish", starIcon.renderer.sharedMaterial.name);
        Assert.Equal("cowry1", meta.spriteImages[1].renderer.sharedMaterial.name);
        Assert.Equal("giantclam_empty", meta.spriteImages[2].renderer.sharedMaterial.name);

        // Saved: the next visit finds both taken, and the main menu's album shows the cowry as found.
        Engine.SetFocus(false);
        Engine.SetFocus(true);
        Time.timeScale = 1f;
        Assert.Contains("cowry1_count=1", GameSaver.Instance.CurrentData);
        LoadLevel(1, 2, "seastar", "cowry1", "giantclam");
        Assert.False(GameObject.Find("cowry1"));
        Assert.False(GameObject.Find("seastar"));
        Assert.True(GameObject.Find("giantclam"));
        Assert.Equal(2, MetaGameController.Instance.ObjectivesCompleted);

        Shader found = Shader.Find("Diffuse"), hidden = Shader.Find("Transparent/Diffuse");
        GameObject album = null;
        LoadScene("MainMenu", () =>
        {
            GameObject list = MakeScrollList("MetagameList", out ScrollArea area);
            GameObject page = Make("MetagamePage", list);
            page.SetActive(false);
            MetagameViewer viewer = page.AddComponent<MetagameViewer>();
            viewer.title = Text<LocalizeText>("Title", page);
            viewer.reward = MakeDrawn("Reward", page);
            viewer.image = new GameObject[5];
            for (int i = 0; i < viewer.image.Length; i++)
            {
                viewer.image[i] = MakeDrawn("Image" + i, page);
            }
            viewer.collectedShader = found;
            viewer.notCollectedShader = hidden;
            page.SetActive(true);
            list.SetActive(false);
            MetagameListViewer lister = list.AddComponent<MetagameListViewer>();
            lister.prefab = page;
            lister.scrollArea = area;
            list.SetActive(true);
            album = list;
            foreach (string art in new[] { "cowry_1", "cowry_2", "hermit_1", "hermit_2", "scallup", "key", "pirateflag" })
            {
                Art("objectives/collect_" + art);
            }
        });
        MetagameViewer[] pages = Array.FindAll(album.GetComponentsInChildren<MetagameViewer>(), v => v.gameObject.activeSelf);
        Assert.Equal(new[] { "metagame_conch_title", "metagame_treasure_title" }, Array.ConvertAll(pages, p => p.title.textID));
        Assert.Same(found, pages[0].image[0].renderer.sharedMaterial.shader);
        Assert.Same(hidden, pages[0].image[1].renderer.sharedMaterial.shader);
        Assert.Same(hidden, pages[1].image[0].renderer.sharedMaterial.shader);
    }

    [Fact]
    public void TheChestTheFlagAndTheSparklePayOutOnceAfterTheirItemsAreFound()
    {
        NewProcess();
        // The key and the pirate flag were found on earlier islands.
        StartGame(user =>
        {
            Database meta = user.GetSubDB("Meta", true);
            meta.GetSubDB("Island3", true).GetSubDB("Level2", true).SetBoolValue("key", true);
            meta.GetSubDB("Island2", true).GetSubDB("Level8", true).SetBoolValue("pirateflag", true);
        });
        LoadLevel(1, 1, "seastar");
        GameObject shell = Engine.NewPrefab("Shell");
        Make("EnemyController", null, typeof(EnemyController)).GetComponent<EnemyController>().Shell = shell;

        Material lid = Art("chest_lid"), hover = Art("chest_hover");
        GameObject chest = MakeDrawn("Chest", null, typeof(BoxCollider), typeof(Animator));
        chest.renderer.materials = new[] { Art("chest_body"), lid };
        UseOldKey key = chest.AddComponent<UseOldKey>();
        key.anim = chest.GetComponent<Animator>();
        key.chestObject = chest;
        key.chestObject2 = MakeDrawn("ChestLock", chest);
        key.normalMaterial = lid;
        key.hoverMaterial = hover;
        key.coinPrefab = Engine.NewPrefab("Coin");
        key.coinPrefab.AddComponent<CoinBounce>();
        key.emitPoint = chest;
        key.numCoins = 10;

        GameObject pole = MakeDrawn("FlagPole", null, typeof(BoxCollider));
        UsePirateFlag flag = pole.AddComponent<UsePirateFlag>();
        flag.flagObject = MakeDrawn("Flag", pole, typeof(RaiseTheFlag));
        flag.PirateFlagMaterial = Art("pirate_flag");
        flag.GhostFlagMaterial = Art("ghost_flag");
        flag.HoverMaterial = Art("flag_hover");

        MetaGameUseable sparkle = MakeDrawn("Sparkle", null, typeof(MetaGameUseable)).GetComponent<MetaGameUseable>();
        sparkle.useableName = "sparkle";
        sparkle.myID = 0;
        Engine.RunFrames(3);

        // Hovering lights the chest's lid.
        RaycastHit hit = new RaycastHit();
        key.OnInputEnter(ref hit);
        Assert.StartsWith("chest_hover", chest.renderer.materials[1].name);
        key.OnInputLeave();
        Assert.StartsWith("chest_lid", chest.renderer.materials[1].name);

        float sandDollars = Wallet.Instance.PurchasedCoins;
        key.OnInputRelease(true);
        Engine.RunFrames(30);
        Assert.Equal(sandDollars + 10, Wallet.Instance.PurchasedCoins);
        Assert.Equal(10, Array.FindAll((CoinBounce[])UnityEngine.Object.FindObjectsOfType(typeof(CoinBounce)), c => c.gameObject.activeInHierarchy).Length);
        Assert.True(SelviroObjectives.FindObjective("obj_treasure").IsCompleted);
        Assert.True(SelviroAchievements.Instance.TreasureChest.IsAwarded);
        Assert.False(GameDatabase.Instance.IsReefItemLocked("D", "10", true));
        key.OnInputRelease(true);
        Engine.RunFrames(30);
        Assert.Equal(sandDollars + 10, Wallet.Instance.PurchasedCoins);

        flag.OnInputRelease(true);
        Assert.True(SelviroAchievements.Instance.FlyColors.IsAwarded);
        Assert.False(GameDatabase.Instance.IsReefItemLocked("F", "15", true));
        Assert.Same(flag.PirateFlagMaterial, flag.flagObject.renderer.sharedMaterial);
        flag.OnInputRelease(true);
        Assert.Equal(1, GameDatabase.Instance.ReefItemCount("F", "15"));

        sparkle.Use();
        Engine.RunFrames(15);
        Assert.Equal(5, CountShells(shell));
        sparkle.Use();
        Engine.RunFrames(15);
        Assert.Equal(5, CountShells(shell));
    }

    static int CountShells(GameObject prefab)
    {
        int n = 0;
        foreach (GameObject g in (GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
        {
            if (g.name.StartsWith(prefab.name + "(Clone)")) n++;
        }
        return n;
    }

    /// <summary>The main menu's tutorial hint: TutorialUI with its text and its dialog holding the close button.</summary>
    static CloseTutorial MakeTutorialUI()
    {
        GameObject tutorial = Make("TutorialUI", null);
        tutorial.SetActive(false);
        TutorialUI ui = tutorial.AddComponent<TutorialUI>();
        ui.text = Text<LocalizeText>("TutorialText", tutorial);
        ui.imageIcon = MakeDrawn("TutorialIcon", tutorial);
        DialogController dialog = Make("TutorialDialog", tutorial, typeof(DialogController)).GetComponent<DialogController>();
        dialog.persistent = true;
        CloseTutorial close = MakeDrawn("CloseTutorial", dialog.gameObject, typeof(BoxCollider), typeof(CloseTutorial)).GetComponent<CloseTutorial>();
        close.controller = dialog;
        tutorial.SetActive(true);
        return close;
    }

    /// <summary>What the main menu does two seconds after it opens (MainMenuUI.ShowTutorial).</summary>
    static void ShowTutorialAsTheMenuDoes()
    {
        SelviroTutorial.Instance.UpdateTutorialSettings();
        SelviroTutorial.Instance.ShowTutorial();
        Engine.RunFrames(30);
    }

    [Fact]
    public void TutorialShowsTheStepsOfTheInputStyleCompletesThemOnTheirActionsAndKeepsItsPlaceAcrossRestarts()
    {
        string data = NewProcess();
        StartGame();
        CloseTutorial close = null;
        LoadScene("MainMenu", () => close = MakeTutorialUI());
        ShowTutorialAsTheMenuDoes();
        // Mouse and keyboard: the first mouse step, not the controller's or the touch screen's.
        Assert.Equal("tut_m1", TutorialUI.Instance.text.textID);
        Assert.True(TutorialUI.Instance.DlgController.IsThisDialogOpen);
        Assert.True(SelviroTutorial.Instance.InTutorial);

        // Rotating the camera reports m2, which is not the current step; panning reports m1.
        SelviroTutorial.Instance.TutorialComplete("m2");
        Assert.Equal("m1", SelviroTutorial.Instance.GetCurrent().Name);
        SelviroTutorial.Instance.TutorialComplete("m1");
        Assert.Equal("m2", SelviroTutorial.Instance.GetCurrent().Name);
        Assert.True(SelviroTutorial.Instance.IsCompleted("m1"));

        // The game saves on its own within 15 seconds; the next start goes on at m2.
        Engine.RunFrames(16 * 30);
        NewProcess(data);
        StartGame();
        LoadScene("MainMenu", () => close = MakeTutorialUI());
        Assert.Equal("m2", SelviroTutorial.Instance.GetCurrent().Name);
        ShowTutorialAsTheMenuDoes();
        Assert.Equal("tut_m2", TutorialUI.Instance.text.textID);

        // The hint's close button completes the step and closes it; the next one shows next time.
        close.OnInputRelease(true);
        Engine.RunFrames(30);
        Assert.False(TutorialUI.Instance.DlgController.IsThisDialogOpen);
        Assert.True(SelviroTutorial.Instance.IsCompleted("m2"));
        Assert.Equal("m3", SelviroTutorial.Instance.GetCurrent().Name);
        ShowTutorialAsTheMenuDoes();
        Assert.Equal("tut_m3", TutorialUI.Instance.text.textID);
    }

    [Fact]
    public void TimedTipsComeThroughTheCentreDialogWithTheirPrefabAndSkipTipsThatDoNotApply()
    {
        NewProcess();
        // The tip interval of an earlier run has run out.
        PlayerPrefs.SetString("showtips", DateTime.UtcNow.AddSeconds(-1).Ticks.ToString());
        GameObject prefab = Engine.NewPrefab("TipInformation");
        Make("Title", prefab, typeof(LocalizeText));
        TipShowInformation info = prefab.AddComponent<TipShowInformation>();
        info.title = Text<LocalizeText>("Title", prefab);
        info.description = Text<LocalizeText>("Description", prefab);
        info.image = MakeDrawn("Image", prefab);
        prefab.AddComponent<DialogController>();
        Engine.RegisterResource("prefabs/TipInformation", prefab);
        // The dolphins have been seen, so their tip is done; no fish is named, so the feeding tip waits.
        StartGame(user => user.GetSubDB("ach", true).SetIntValue("dolphins", 75));
        LoadScene("MainMenu", () => { });

        TipManager.Instance.ShowTip();
        Engine.RunFrames(2);
        TipShowInformation[] shown = (TipShowInformation[])UnityEngine.Object.FindObjectsOfType(typeof(TipShowInformation));
        Assert.Single(shown);
        Assert.Same(CenterDialogController.Instance.transform, shown[0].transform.parent);
        Assert.Equal("DidYouknow", shown[0].title.textID);
        Assert.Equal(TipManager.Instance.CurrentTip.Description, shown[0].description.textID);
        // The next tip waits for the interval.
        TipManager.Instance.ShowTip();
        Engine.RunFrames(2);
        Assert.Single((TipShowInformation[])UnityEngine.Object.FindObjectsOfType(typeof(TipShowInformation)));

        HashSet<string> seen = new HashSet<string> { TipManager.Instance.CurrentTip.Description };
        // Each interval brings one not shown before, until every tip that applies has been shown.
        for (int i = 0; i < 5; i++)
        {
            PlayerPrefs.SetString("showtips", DateTime.UtcNow.AddSeconds(-1).Ticks.ToString());
            TipManager.Instance.ShowTip();
            seen.Add(TipManager.Instance.CurrentTip.Description);
        }
        Assert.Equal(new HashSet<string> { "tip0", "tip1", "tip3", "tip4", "tip2_1", "tip2_4" }, seen);
    }

    [Fact]
    public void LoadingScreenTipIsTheLevelsOwnOrARandomOneTheDeviceCanUse()
    {
        NewProcess();
        StartGame();
        TipViewer Loading(int island, int level)
        {
            GameState.Instance.CurrentIsland = island;
            GameState.Instance.CurrentLevel = level;
            TipViewer viewer = Make("Loading", null, typeof(TipViewer)).GetComponent<TipViewer>();
            viewer.text = Text<LocalizeText>("Tip", viewer.gameObject);
            viewer.imageIcon = MakeDrawn("TipIcon", viewer.gameObject);
            Engine.RunFrames(2);
            UnityEngine.Object.Destroy(viewer.gameObject);
            return viewer;
        }
        Assert.Equal("tip1_1", Loading(1, 1).text.textID);

        // Without a store, friend invites or posts, the tips about them are not drawn.
        HashSet<string> shown = new HashSet<string>();
        for (int i = 0; i < 60; i++)
        {
            shown.Add(Loading(1, 3).text.textID);
        }
        Assert.DoesNotContain("tip13", shown);
        Assert.DoesNotContain("tip5", shown);
        Assert.DoesNotContain("tip6", shown);
        Assert.Contains("tip0", shown);
        Assert.All(shown, tip => Assert.True(Localize.HasString(tip)));
    }

    [Fact]
    public void NotificationsQueueAndShowOneAfterAnother()
    {
        NewProcess();
        StartGame();
        LoadLevel(1, 1);
        NotificationDialogController note = NotificationDialogController.Instance;
        NotificationManager.Instance.AddNotification("achtreasuretitle", "achtreasuredesc", null);
        NotificationManager.Instance.AddNotification(null, "obj_treasure_complete", null);
        Engine.RunFrames(30);
        Assert.True(note.IsThisDialogOpen);
        Assert.Equal("achtreasuredesc", note.description.textID);
        // Shown for two seconds, then closed; the next one follows.
        Engine.RunFrames(40);
        Assert.False(note.IsThisDialogOpen);
        Assert.Equal("achtreasuredesc", note.description.textID);
        Engine.RunFrames(45);
        Assert.True(note.IsThisDialogOpen);
        Assert.Equal("obj_treasure_complete", note.description.textID);
        Engine.RunFrames(120);
        Assert.False(note.IsThisDialogOpen);
    }

    [Fact]
    public void TheSeventhSeaStarSetHasItsOwnProgressAndStarAfterTheSixth()
    {
        NewProcess();
        StartGame(user =>
        {
            foreach (string set in new[] { "gold", "purple", "blue", "lava", "spec", "Choc" })
            {
                user.GetSubDB("obj", true).SetIntValue("obj_collect10" + set, 10);
            }
        });
        MetaGameController meta = LoadLevel(1, 1, "seastar");
        SelviroObjectiveItem seventh = SelviroObjectives.Collect10Stars_7;
        Assert.False(seventh.IsCompleted);
        Assert.True(seventh.IsActive);
        GameObject star = GameObject.Find("seastar");
        Assert.Equal("seastar7", star.renderer.sharedMaterial.name);

        star.GetComponent<MetaGameCollectible>().OnInputRelease(true);
        Assert.Equal(1, seventh.ProgressCount);
        Assert.Equal(10, SelviroObjectives.FindObjective("obj_collect10Choc").ProgressCount);
        Assert.Same(SelviroObjectives.Collect10Stars_6, SelviroObjectives.FindObjective("obj_collect10Choc"));
    }

    static EelBop MakeEel()
    {
        GameObject eel = MakeDrawn("Eel", null, typeof(BoxCollider), typeof(EelBop));
        EelBop bop = eel.GetComponent<EelBop>();
        bop.coinPrefab = Engine.NewPrefab("Coin");
        bop.emitPoint = eel;
        return bop;
    }
}
