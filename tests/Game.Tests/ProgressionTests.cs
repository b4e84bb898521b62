using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Achievements, objectives, metagame collectibles, tutorial, tips and notifications, in the player's scenes: the
// splash's persistent managers, the main menu's dialogs and the level scenes' collectibles and HUD.
public class ProgressionTests
{
    /// <summary>A new start of the program on the data folder (a new one if none); the splash has made its managers.</summary>
    internal static string Boot(string data = null)
    {
        data ??= Path.Combine(Path.GetTempPath(), "progress-" + Guid.NewGuid().ToString("N"));
        Program.Boot(data);
        Engine.RunFrames(5);
        return data;
    }

    /// <summary>A first run on a new data folder: the progress made there is saved as the game saves; returns the folder.</summary>
    static string EarlierRun(Action progress)
    {
        string data = Boot();
        progress();
        GameDatabase.Instance.Save(true);
        return data;
    }

    /// <summary>An island 1 level, loaded as the level select does it (island and level set first).</summary>
    internal static MetaGameController LoadLevel(int level)
    {
        GameState.Instance.CurrentIsland = 1;
        GameState.Instance.CurrentLevel = level;
        Application.LoadLevel("Island1Level" + level);
        Engine.RunFrames(60);
        Assert.Equal("Island1Level" + level, Application.loadedLevelName);
        return MetaGameController.Instance;
    }

    /// <summary>The main menu; a new player's welcome and profile dialogs are closed as the player does.</summary>
    internal static void LoadMenu()
    {
        bool welcome = GameDatabase.Instance.UserDB.GetBoolValue("Welcome", true);
        Application.LoadLevel("MainMenu");
        Engine.RunFrames(60);
        if (welcome)
        {
            Assert.Equal(string.Empty, Program.Tap("OK"));
            Engine.RunFrames(30);
            Assert.Equal(string.Empty, Program.Tap("Cancel"));
            Engine.RunFrames(30);
        }
    }

    static GameObject Drawn(string name, GameObject parent, params Type[] components)
    {
        GameObject g = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer));
        if (parent != null) g.transform.parent = parent.transform;
        g.renderer.sharedMaterial = new Material(Shader.Find("Diffuse")) { name = name };
        foreach (Type t in components) g.AddComponent(t);
        return g;
    }

    static EelBop MakeEel()
    {
        EelBop bop = Drawn("Eel", null, typeof(BoxCollider), typeof(EelBop)).GetComponent<EelBop>();
        bop.coinPrefab = Engine.NewPrefab("Coin");
        bop.emitPoint = bop.gameObject;
        return bop;
    }

    [Fact]
    public void BoppingTheFifthEelAwardsItsAchievementOnceWithNotificationReefItemAndSave()
    {
        // An earlier run bopped four eels.
        Boot(EarlierRun(() => SelviroAchievements.Instance.EelBop.Count = 4));
        Assert.Equal(4, SelviroAchievements.Instance.EelBop.Count);
        Assert.True(GameDatabase.Instance.IsReefItemLocked("F", "7", true));
        LoadLevel(2);
        NotificationDialogController note = NotificationDialogController.Instance;
        EelBop eel = MakeEel();
        Engine.RunFrames(2);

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
        LoadLevel(3);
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
        Boot();
        LoadMenu();
        SelviroAchievements.Instance.SeaStarCollector.Count = 12;
        SelviroAchievements.Instance.TreasureChest.Count = 1;

        // No platform achievement screen: the menu's button opens the game's own dialog, which lists them all.
        Assert.Equal(string.Empty, Program.Tap("Achievements"));
        Engine.RunFrames(30);
        AchievementListViewer list = (AchievementListViewer)UnityEngine.Object.FindObjectOfType(typeof(AchievementListViewer));
        Assert.True(GameObject.Find("AchievementsDialog(Clone)").GetComponent<DialogController>().IsThisDialogOpen);
        GameObject template = list.achievementItem;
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

        // At a level's end the awards page shows the award, but without a social network offers no post.
        LoadLevel(1);
        LevelState.Instance.AddAward(SelviroAchievements.Instance.TreasureChest);
        UserInterface.Instance.ShowEndGameUI();
        Engine.RunFrames(5);
        Assert.Equal(string.Empty, Program.Tap("Next"));
        Assert.NotNull(GameObject.Find("Awards"));
        Assert.Null(GameObject.Find("Post"));
    }

    [Fact]
    public void TheTenthSeaStarCompletesItsObjectiveWhichPaysNotifiesSavesAndActivatesTheNextSet()
    {
        Boot();
        // Nine gold sea stars were found in earlier levels.
        GameDatabase.Instance.UserDB.GetSubDB("obj", true).SetIntValue("obj_collect10gold", 9);
        LoadLevel(1);
        NotificationDialogController note = NotificationDialogController.Instance;
        Assert.Equal(2, MissionManager.Instance.GetNumActiveMissions());
        Assert.Same(SelviroObjectives.DefendEggs, MissionManager.Instance.GetActiveMissionByIndex(0));
        Assert.Same(SelviroObjectives.Collect10Stars_1, MissionManager.Instance.GetActiveMissionByIndex(1));

        float sandDollars = Wallet.Instance.PurchasedCoins;
        Assert.Equal(string.Empty, Program.Tap("seastar"));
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
        Time.timeScale = 1f;
        LoadLevel(3);
        Assert.False(gold.IsActive);
        Assert.True(SelviroObjectives.Collect10Stars_2.IsActive);

        // The menu's objectives dialog shows the active ones, one per slot.
        LoadMenu();
        Assert.Equal(string.Empty, Program.Tap("Objectives"));
        Engine.RunFrames(30);
        GameObject dialog = GameObject.Find("ObjectivesDialog");
        Assert.True(dialog.GetComponent<DialogController>().IsThisDialogOpen);
        ObjectiveViewer[] slots = dialog.GetComponentsInChildren<ObjectiveViewer>();
        Assert.Equal(MissionManager.Instance.GetNumActiveMissions(), slots.Length);
        for (int i = 0; i < slots.Length; i++)
        {
            Assert.Equal(MissionManager.Instance.GetActiveMissionByIndex(i).Title, slots[i].description.textID);
        }
        Assert.Contains("obj_collect10purple", Array.ConvertAll(slots, s => s.description.textID));

        // With the option turned off, the dialog removes itself.
        GameDatabase.Instance.SetUserOption("showobjectives", false);
        LoadMenu();
        Assert.Null(GameObject.Find("ObjectivesDialog"));
    }

    [Fact]
    public void TappedCollectiblesAreCountedForTheLevelSavedFlownToTheHudAndListedInTheAlbum()
    {
        Boot();
        MetaGameController meta = LoadLevel(2);
        // The HUD shows the sea star first, then the finds of the level's objectives.
        Assert.Equal(new[] { "seastar", "cowry1", "giantclam" }, Array.ConvertAll(meta.spriteImages, i => i.collectedName)[..3]);
        Assert.Equal(3, meta.ObjectivesTotal);
        float xp = GameDatabase.Instance.XP;

        GameObject cowry = GameObject.Find("cowry1");
        Assert.Equal(string.Empty, Program.Tap("cowry1"));
        Assert.Equal(string.Empty, Program.Tap("seastar"));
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
        LoadLevel(2);
        Assert.Null(GameObject.Find("cowry1"));
        Assert.Null(GameObject.Find("seastar"));
        Assert.NotNull(GameObject.Find("giantclam"));
        Assert.Equal(2, MetaGameController.Instance.ObjectivesCompleted);

        LoadMenu();
        Assert.Equal(string.Empty, Program.Tap("Album"));
        Engine.RunFrames(30);
        MetagameListViewer album = (MetagameListViewer)UnityEngine.Object.FindObjectOfType(typeof(MetagameListViewer));
        MetagameViewer[] pages = Array.FindAll(album.GetComponentsInChildren<MetagameViewer>(), v => v.gameObject.activeSelf);
        Assert.Equal(new[] { "metagame_conch_title", "metagame_treasure_title" }, Array.ConvertAll(pages, p => p.title.textID));
        Shader found = pages[0].collectedShader, hidden = pages[0].notCollectedShader;
        Assert.NotSame(found, hidden);
        Assert.Same(found, pages[0].image[0].renderer.sharedMaterial.shader);
        Assert.Same(hidden, pages[0].image[1].renderer.sharedMaterial.shader);
        Assert.Same(hidden, pages[1].image[0].renderer.sharedMaterial.shader);
    }

    [Fact]
    public void TheChestTheFlagAndTheSparklePayOutOnceAfterTheirItemsAreFound()
    {
        Boot();
        // The key and the pirate flag were found on earlier islands.
        Database found = GameDatabase.Instance.UserDB.GetSubDB("Meta", true);
        found.GetSubDB("Island3", true).GetSubDB("Level2", true).SetBoolValue("key", true);
        found.GetSubDB("Island2", true).GetSubDB("Level8", true).SetBoolValue("pirateflag", true);
        LoadLevel(1);
        GameObject shell = EnemyController.Instance.Shell;
        UseOldKey key = GameObject.Find("TreasureChest").GetComponent<UseOldKey>();
        UsePirateFlag flag = GameObject.Find("FlagPole").GetComponent<UsePirateFlag>();
        MetaGameUseable sparkle = GameObject.Find("sparkle").GetComponent<MetaGameUseable>();

        // Hovering lights the chest's lid.
        RaycastHit hit = new RaycastHit();
        key.OnInputEnter(ref hit);
        Assert.StartsWith("ChestHover", key.chestObject.renderer.materials[1].name);
        key.OnInputLeave();
        Assert.StartsWith("ChestLid", key.chestObject.renderer.materials[1].name);

        float sandDollars = Wallet.Instance.PurchasedCoins;
        Assert.Equal(string.Empty, Program.Tap("TreasureChest"));
        Engine.RunFrames(30);
        Assert.Equal(sandDollars + 10, Wallet.Instance.PurchasedCoins);
        Assert.Equal(10, Array.FindAll((CoinBounce[])UnityEngine.Object.FindObjectsOfType(typeof(CoinBounce)), c => c.gameObject.activeInHierarchy).Length);
        Assert.True(SelviroObjectives.FindObjective("obj_treasure").IsCompleted);
        Assert.True(SelviroAchievements.Instance.TreasureChest.IsAwarded);
        Assert.False(GameDatabase.Instance.IsReefItemLocked("D", "10", true));
        key.OnInputRelease(true);
        // The award's and the objective's notifications come and go (a closing dialog drops a press in its frame).
        Engine.RunFrames(200);
        Assert.Equal(sandDollars + 10, Wallet.Instance.PurchasedCoins);

        Assert.Equal(string.Empty, Program.Tap("FlagPole"));
        Assert.True(SelviroAchievements.Instance.FlyColors.IsAwarded);
        Assert.False(GameDatabase.Instance.IsReefItemLocked("F", "15", true));
        Assert.Same(flag.PirateFlagMaterial, flag.flagObject.renderer.sharedMaterial);
        flag.OnInputRelease(true);
        Assert.Equal(1, GameDatabase.Instance.ReefItemCount("F", "15"));

        // The sparkle, tapped on a touch screen (the mouse stays where the touch is): once only.
        int shells = CountShells(shell);
        Vector3 at = CameraWorld.ActiveWorldCamera.camera.WorldToScreenPoint(sparkle.collider.bounds.center);
        Engine.SetMousePosition(at);
        Engine.RunFrames(1);
        UserPreferences.Instance.inputStyleOverride = UserPreferences.InputStyle.RealTouch;
        Engine.SetTouches(new Touch { position = at, phase = TouchPhase.Began });
        Engine.RunFrames(1);
        Engine.SetTouches(new Touch { position = at, phase = TouchPhase.Ended });
        Engine.RunFrames(1);
        Engine.SetTouches();
        Engine.RunFrames(15);
        Assert.Equal(shells + 5, CountShells(shell));
        sparkle.Use();
        Engine.RunFrames(15);
        Assert.Equal(shells + 5, CountShells(shell));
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

    [Fact]
    public void TutorialFollowsTheInputStyleCompletesStepsOnTheirActionsAndKeepsItsPlaceAcrossRestarts()
    {
        // Mouse and keyboard: the first mouse step, not the controller's or the touch screen's.
        string data = Boot();
        Assert.Equal("m1", SelviroTutorial.Instance.GetCurrent().Name);
        Assert.True(SelviroTutorial.Instance.InTutorial);

        // In a level, turning the camera reports m2, which is not the current step; panning it reports m1.
        LoadLevel(1);
        Program.Execute("key Q");
        Assert.Equal(45f, MapNavigation.Instance.SaveRotation);
        Assert.Equal("m1", SelviroTutorial.Instance.GetCurrent().Name);
        Engine.PressKey(KeyCode.D);
        Engine.RunFrames(10);
        Engine.ReleaseKey(KeyCode.D);
        Assert.Equal("m2", SelviroTutorial.Instance.GetCurrent().Name);
        Assert.True(SelviroTutorial.Instance.IsCompleted("m1"));

        // The game saves on its own within 15 seconds; the next start goes on at m2.
        Engine.RunFrames(16 * 30);
        Boot(data);
        Assert.Equal("m2", SelviroTutorial.Instance.GetCurrent().Name);
        Assert.False(SelviroTutorial.Instance.IsCompleted("m2"));

        // The home reef's hint: its first step while level 1-1 is not won, two seconds after the menu opens.
        LoadMenu();
        Engine.RunFrames(70);
        Assert.Equal("tut_b1", TutorialUI.Instance.text.textID);
        Assert.True(TutorialUI.Instance.DlgController.IsThisDialogOpen);

        // The hint's close button completes the step and closes it.
        Assert.Equal(string.Empty, Program.Tap("CloseTutorial"));
        Engine.RunFrames(30);
        Assert.False(TutorialUI.Instance.DlgController.IsThisDialogOpen);
        Assert.True(SelviroTutorial.Instance.IsCompleted("b1"));
        Assert.False(SelviroTutorial.Instance.InTutorial);

        // Once level 1-1 is won, the reef's own steps follow the next time the menu opens.
        GameDatabase.Instance.UserDB.SetBoolValue(GameDatabase.GetLevelCompleteString(1, 1), true);
        LoadMenu();
        Engine.RunFrames(70);
        Assert.Equal("tut_r1", TutorialUI.Instance.text.textID);
        Assert.True(TutorialUI.Instance.DlgController.IsThisDialogOpen);
    }

    [Fact]
    public void TimedTipsComeThroughTheCentreDialogWithTheirPrefabAndSkipTipsThatDoNotApply()
    {
        Boot();
        LoadMenu();
        // The dolphins have been seen, so their tip is done; no fish is named, so the feeding tip waits; the tip
        // interval of an earlier run has run out.
        SelviroAchievements.Instance.Dolphins.Count = SelviroAchievements.Instance.Dolphins.Total;
        PlayerPrefs.SetString("showtips", DateTime.UtcNow.AddSeconds(-1).Ticks.ToString());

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
        Boot();
        Application.LoadLevel("SelectLevel");
        Engine.RunFrames(60);

        // The loading screen's tip, shown for level 3 (it has no tip of its own) again and again: not logged in to a
        // social network, the tips about friend invites and posts are not drawn.
        GameObject tip = LevelLoader.Instance.LevelLoadProgressPrefab.transform.Find("Tip").gameObject;
        GameState.Instance.CurrentLevel = 3;
        HashSet<string> shown = new HashSet<string>();
        for (int i = 0; i < 60; i++)
        {
            GameObject viewer = (GameObject)UnityEngine.Object.Instantiate(tip);
            Engine.RunFrames(2);
            shown.Add(viewer.GetComponent<LocalizeText>().textID);
            UnityEngine.Object.Destroy(viewer);
        }
        Assert.DoesNotContain("tip5", shown);
        Assert.DoesNotContain("tip6", shown);
        Assert.Contains("tip0", shown);
        Assert.All(shown, t => Assert.True(Localize.HasString(t)));

        // Playing level 1-1 from the level select: the loading screen shows the level's own tip.
        Assert.Equal(string.Empty, Program.Tap("Play"));
        string text = null;
        for (int i = 0; i < 90 && Application.loadedLevelName == "SelectLevel"; i++)
        {
            Engine.RunFrames(1);
            GameObject loading = GameObject.Find("Tip");
            if (loading != null) text = loading.GetComponent<LocalizeText>().textID;
        }
        Assert.Equal("tip1_1", text);
    }

    [Fact]
    public void NotificationsQueueAndShowOneAfterAnother()
    {
        Boot();
        LoadMenu();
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
        // An earlier run completed the first six sets.
        Boot(EarlierRun(() =>
        {
            foreach (string set in new[] { "gold", "purple", "blue", "lava", "spec", "Choc" })
            {
                GameDatabase.Instance.UserDB.GetSubDB("obj", true).SetIntValue("obj_collect10" + set, 10);
            }
        }));
        LoadLevel(1);
        SelviroObjectiveItem seventh = SelviroObjectives.Collect10Stars_7;
        Assert.False(seventh.IsCompleted);
        Assert.True(seventh.IsActive);
        GameObject star = GameObject.Find("seastar");
        Assert.Equal("seaStarMat7", star.renderer.sharedMaterial.name);

        Assert.Equal(string.Empty, Program.Tap("seastar"));
        Assert.Equal(1, seventh.ProgressCount);
        Assert.Equal(10, SelviroObjectives.FindObjective("obj_collect10Choc").ProgressCount);
        Assert.Same(SelviroObjectives.Collect10Stars_6, SelviroObjectives.FindObjective("obj_collect10Choc"));
    }
}
