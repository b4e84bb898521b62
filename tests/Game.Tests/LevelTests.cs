using System;
using System.IO;
using UnityEngine;
using Xunit;

// A level scene from the player's scene hook: build pads, the build menu, waves of crabs on the path.
public class LevelTests
{
    static void LoadLevel1()
    {
        Program.Boot(Path.Combine(Path.GetTempPath(), "level-" + Guid.NewGuid().ToString("N")));
        Engine.RunFrames(5);
        Application.LoadLevel("Island1Level1");
        Engine.RunFrames(60);
        Assert.Equal("Island1Level1", Application.loadedLevelName);
    }

    static void BuildGrouper(string pad)
    {
        Assert.Equal(string.Empty, Program.Tap(pad));
        Engine.RunFrames(30);
        Assert.Equal(string.Empty, Program.Tap("BuildGrouper"));
        Engine.RunFrames(10);
    }

    [Fact]
    public void BuildingATowerOnAPadSpendsItsCost()
    {
        LoadLevel1();
        float before = Wallet.Instance.InGameCoins;
        int cost = GameState.Instance.TowerDB.GetSubDB("grouper").GetIntValue("cost1", 0);

        // The build menu of an empty pad opens while the upgrade menu's special buttons stay in the scene.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            BuildGrouper("BuildPad0");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.DoesNotContain("Exception", log.ToString());

        Assert.Equal(150, cost);
        Assert.Equal(before - cost, Wallet.Instance.InGameCoins);
        TowerBuilder pad = GameObject.Find("BuildPad0").GetComponent<TowerBuilder>();
        Assert.Equal(Tower.TowerType.Grouper, pad.TowerType);
        Assert.True(LevelState.Instance.IsGameStarted);
    }

    [Fact]
    public void WavesEmitCrabsThatWalkThePath()
    {
        LoadLevel1();
        BuildGrouper("BuildPad4");
        for (int i = 0; i < 1200 && EnemyController.Instance.EnemyCount == 0; i++)
        {
            Engine.RunFrames(1);
        }
        Assert.True(EnemyController.Instance.currentWave >= 1);
        Enemy crab = (Enemy)UnityEngine.Object.FindObjectOfType(typeof(Enemy));
        Assert.Equal(EnemyController.enemyType.BoxCrab, crab.EnemyType);
        Vector3 start = crab.transform.position;

        Engine.RunFrames(90);

        Assert.Equal(Enemy.enemyState.Moving, crab.state);
        Assert.True(crab.transform.position.x > start.x + 2f, "crab at " + crab.transform.position + " from " + start);
    }

    // ---------------------------------------------------------------- playing a level

    /// <summary>A new start of the program, then the level loaded as the level select does it (island and level set first).</summary>
    static string LoadLevel(int level, string data = null, GameState.PlayMode mode = GameState.PlayMode.Standard)
    {
        data = data ?? Path.Combine(Path.GetTempPath(), "level-" + Guid.NewGuid().ToString("N"));
        Program.Boot(data);
        UnityEngine.Random.seed = 1;
        Engine.RunFrames(5);
        GameState.Instance.CurrentIsland = 1;
        GameState.Instance.CurrentLevel = level;
        GameState.Instance.CurrentPlayMode = mode;
        Application.LoadLevel("Island1Level" + level);
        Engine.RunFrames(60);
        Assert.Equal("Island1Level" + level, Application.loadedLevelName);
        return data;
    }

    static TowerBuilder Pad(int p)
    {
        return GameObject.Find("BuildPad" + p).GetComponent<TowerBuilder>();
    }

    /// <summary>Taps the pad, then the menu button, as the player does; then runs the frames.</summary>
    static void TapPad(int p, string button, int frames = 10)
    {
        Assert.Equal(string.Empty, Program.Tap("BuildPad" + p));
        Engine.RunFrames(30);
        Assert.Equal(string.Empty, Program.Tap(button));
        Engine.RunFrames(frames);
    }

    [Fact]
    public void FishAreBuiltUpgradedSoldAndFireSpecialsForTheirShells()
    {
        LoadLevel(3);
        Assert.False(LevelState.Instance.IsGameStarted);
        float shells = Wallet.Instance.InGameCoins;
        Assert.Equal(2000f, shells);

        // A grouper on the pad out of the crabs' reach (so no kill pays in): the first fish starts the game.
        TapPad(4, "BuildGrouper", 220);
        Assert.True(LevelState.Instance.IsGameStarted);
        Assert.Equal(shells -= 150, Wallet.Instance.InGameCoins);
        Assert.Equal(Tower.TowerState.Ready, Pad(4).CurrentTower.state);

        // Upgraded (cost2 200): stage 2 once its rebuild is over; its stage-2 special (tail slam, 100).
        TapPad(4, "Upgrade", 430);
        Assert.Equal(shells -= 200, Wallet.Instance.InGameCoins);
        Assert.Equal(2, Pad(4).TowerStage);
        TapPad(4, "Special2", 60);
        Assert.Equal(shells -= 100, Wallet.Instance.InGameCoins);

        // Sold at stage 2 for its sell-back (175).
        TapPad(4, "Sell", 240);
        Assert.Equal(shells += 175, Wallet.Instance.InGameCoins);
        Assert.Null(Pad(4).CurrentTower);

        // Without the shells nothing is built.
        Wallet.Instance.InGameCoins = 100;
        TapPad(0, "BuildGrouper");
        Assert.Null(Pad(0).CurrentTower);
        Assert.Equal(100f, Wallet.Instance.InGameCoins);
        Wallet.Instance.InGameCoins = shells;

        // The other four fish, each for its cost1.
        string[] fish = { "Octopus", "Puffer", "Longnose", "Lionfish" };
        int[] cost = { 200, 175, 125, 225 };
        for (int p = 0; p < fish.Length; p++)
        {
            TapPad(p, "Build" + fish[p]);
            Assert.Equal(shells -= cost[p], Wallet.Instance.InGameCoins);
            Assert.Equal(fish[p], Pad(p).TowerType.ToString());
        }

        // Hot key 5 selects the fifth pad: its build menu opens.
        Program.Execute("key Alpha5");
        Engine.RunFrames(20);
        Assert.Same(Pad(4), TowerBuilder.Current);
        Assert.True(UserInterface.Instance.BuildDialog.IsThisDialogOpen);
        // A fish built there closes the menu (it holds the level's input while open).
        Assert.Equal(string.Empty, Program.Tap("BuildLongnose"));
        Engine.RunFrames(10);

        // The octopus's stage-2 special sprays ink; a cloud without particles ends at once.
        TapPad(0, "Upgrade", 430);
        Assert.Equal(2, Pad(0).TowerStage);
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            TapPad(0, "Special2", 60);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.DoesNotContain("Exception", log.ToString());
        Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(Ink)));
    }

    [Fact]
    public void TheLevelsRestrictionsCapTheFishAndTheirStagesAndSpecialsWaitForTheirStage()
    {
        // Level 1: no puffer, grouper up to stage 2.
        LoadLevel(1);
        TapPad(4, "BuildPuffer");
        Assert.Null(Pad(4).CurrentTower);
        Assert.Equal(500f, Wallet.Instance.InGameCoins);

        TapPad(4, "BuildGrouper", 220);
        TapPad(4, "Special2", 30);
        Assert.Equal(350f, Wallet.Instance.InGameCoins);
        TapPad(4, "Upgrade", 430);
        Assert.Equal(2, Pad(4).TowerStage);
        Assert.True(Pad(4).IsFinalStage);
        Assert.False(Pad(4).CanUpgradeTower());
        TapPad(4, "Upgrade", 30);
        Assert.Equal(2, Pad(4).TowerStage);
        Assert.Equal(150f, Wallet.Instance.InGameCoins);
        // Nor with the shells for it: the level's cap holds.
        Wallet.Instance.InGameCoins = 1000f;
        Assert.False(Pad(4).CanUpgradeTower());
        TapPad(4, "Upgrade", 30);
        Assert.Equal(2, Pad(4).TowerStage);
        Assert.Equal(1000f, Wallet.Instance.InGameCoins);
    }

    [Fact]
    public void TowersKillTheCrabsOfTheWavesWhoPayIntoTheWalletAtTheChosenSpeed()
    {
        LoadLevel(1);
        Engine.RegisterResource("soundeffects/NewWave", new AudioClip { name = "NewWave" });
        TapPad(1, "BuildOctopus");
        Octopus octopus = (Octopus)Pad(1).CurrentTower;

        // The speed button steps the game speed 1, 2, 3.
        Assert.Equal(1f, GameState.Instance.GameSpeed);
        Program.Tap("Speed");
        Assert.Equal(2f, GameState.Instance.GameSpeed);
        Program.Tap("Speed");
        Assert.Equal(3f, GameState.Instance.GameSpeed);

        CCText eggs = GameObject.Find("Eggs").GetComponent<CCText>();
        Assert.Equal("10/10", eggs.Text);
        GameObject icon = Array.Find(TimelineController.Instance.waveIcons, i => i.activeSelf);
        Assert.NotNull(icon);
        float iconX = icon.transform.position.x;

        // The first wave: its sound, then a crab in the octopus's reach is hit, dies and pays its coins.
        bool cooling = false;
        float shells = Wallet.Instance.InGameCoins;
        for (int i = 0; i < 1500 && LevelState.Instance.NumberCrabsKilled == 0; i++)
        {
            Engine.RunFrames(1);
            cooling |= CooldownManager.Instance.IsOnCooldown(octopus, 0);
        }
        Assert.Equal(1, EnemyController.Instance.currentWave);
        Assert.NotEmpty(AudioManager.Instance.GetComponents<AudioSource>());
        Assert.Equal(1, LevelState.Instance.NumberCrabsKilled);
        Assert.True(cooling);
        Assert.True(Wallet.Instance.InGameCoins >= shells + 20, shells + " -> " + Wallet.Instance.InGameCoins);
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType(typeof(Shell)));
        Assert.NotEqual(iconX, icon.transform.position.x);

        // Crabs that get by carry eggs off; the counter follows.
        for (int i = 0; i < 3000 && LevelState.Instance.RemainingEggs == 10; i++)
        {
            Engine.RunFrames(1);
        }
        Engine.RunFrames(2);
        Assert.Equal(LevelState.Instance.RemainingEggs + "/10", eggs.Text);
    }

    [Fact]
    public void TheLobsterTrapDraggedOntoTheCrabsWayHomeCatchesThem()
    {
        LoadLevel(1);
        TapPad(4, "BuildGrouper", 90);
        Camera cam = MapNavigation.Instance.camera3D;
        Transform indicator = TrapIndicator.Instance.transform;
        Vector3 zone = GameObject.Find("TrapZone").transform.position;

        // Drag: the indicator follows the mouse's moves on the camera's ground plane (15 below the sea floor's origin).
        Vector3 from = cam.WorldToScreenPoint(indicator.position);
        Ray ray = cam.ScreenPointToRay(from);
        float along;
        new Plane(Vector3.up, Vector3.down * 15f).Raycast(ray, out along);
        Vector3 move = zone - indicator.position;
        move.y = 0f;
        Vector3 to = cam.WorldToScreenPoint(ray.GetPoint(along) + move);
        Engine.SetMousePosition(from);
        Engine.RunFrames(1);
        Engine.SetMouseButton(0, true);
        Engine.RunFrames(2);
        for (int k = 1; k <= 10; k++)
        {
            Engine.SetMousePosition(Vector3.Lerp(from, to, k / 10f));
            Engine.RunFrames(1);
        }
        Engine.SetMouseButton(0, false);
        Engine.RunFrames(2);

        LobsterTrap trap = LobsterTrap.Instance;
        Assert.True(TrapIndicator.Instance == null, indicator.position + " from " + from + " to " + to + " zone " + zone + " over " + CameraWorld.ActiveWorldCamera.CursorOverObject + " cam " + cam.transform.position);
        Assert.True(Vector2.Distance(new Vector2(zone.x, zone.z), new Vector2(trap.transform.position.x, trap.transform.position.z)) < 0.5f, trap.transform.position.ToString());

        // A crab carrying eggs home walks into it: taken out of play, its eggs float back.
        Enemy caught = null;
        for (int i = 0; i < 3000 && caught == null; i++)
        {
            Engine.RunFrames(1);
            caught = trap.GetComponentInChildren<Enemy>();
        }
        Assert.NotNull(caught);
        Assert.Equal(Enemy.enemyState.Removed, caught.state);
        Assert.Equal(1, LevelState.Instance.NumberCrabsKilled);
        Assert.Equal(10, LevelState.Instance.RemainingEggs);
    }

    [Fact]
    public void ALevelStartedAgainResumesFromTheCheckpointOfItsWave()
    {
        string data = LoadLevel(1);
        TapPad(4, "BuildGrouper");
        GameState.Instance.GameSpeed = 3f;

        // The second wave's checkpoint (2 s into it); crabs have carried eggs off by then.
        Database save = null;
        for (int i = 0; i < 1500 && (save == null || save.GetIntValue("wave", 0) < 2); i++)
        {
            Engine.RunFrames(1);
            save = GameDatabase.Instance.LevelSaveDB;
        }
        Assert.Equal(2, save.GetIntValue("wave", 0));
        int shells = save.GetIntValue("shells", -1);
        float time = save.GetFloatValue("gametime", 0f);
        int eggs = LevelState.Instance.RemainingEggs;
        int savedEggs = 0;
        while (save.GetStringValue("egg" + savedEggs, null) != null) savedEggs++;
        Assert.Equal(eggs, savedEggs);
        Assert.NotEmpty(Array.FindAll((Enemy[])UnityEngine.Object.FindObjectsOfType(typeof(Enemy)), e => e.eggs.Count > 0));

        // The player leaves (focus lost: the save is flushed); the program starts again and the level is loaded: it goes
        // on from the checkpoint.
        Engine.SetFocus(false);
        LoadLevel(1, data);
        Assert.True(EnemyController.Instance.IsGameRestored);
        Assert.True(LevelState.Instance.IsGameStarted);
        Assert.Equal(2, EnemyController.Instance.currentWave);
        Assert.Equal(Tower.TowerType.Grouper, Pad(4).TowerType);
        Assert.Equal((float)shells, Wallet.Instance.InGameCoins);
        Assert.True(LevelState.Instance.GameTime >= time, LevelState.Instance.GameTime + " < " + time);
        Assert.Equal(eggs, LevelState.Instance.RemainingEggs);
        Assert.Equal(eggs, UnityEngine.Object.FindObjectsOfType(typeof(Egg)).Length);
    }

    [Fact]
    public void ASeaStarTappedInTheLevelIsCountedAndSaved()
    {
        LoadLevel(1);
        MetaGameController meta = MetaGameController.Instance;
        GameObject star = GameObject.Find("seastar");
        Assert.Equal(Layers.UI, star.layer);
        Assert.Equal(Layers.UI, Pad(0).gameObject.layer);
        Assert.Equal(Layers.UI, GameObject.Find("Pause").layer);
        Assert.Equal(0, meta.ObjectivesCompleted);

        Assert.Equal(string.Empty, Program.Tap("seastar"));
        Engine.RunFrames(5);

        Assert.False(star.activeSelf);
        Assert.Equal(1, meta.ObjectivesCompleted);
        Assert.True(meta.LevelSaveDB.GetBoolValue("seastar", false));
        Assert.Equal("seastar", meta.spriteImages[0].collectedName);
    }

    /// <summary>Runs the level at the given game speed until it is over.</summary>
    static void PlayToTheEnd(float speed)
    {
        GameState.Instance.GameSpeed = speed;
        for (int i = 0; i < 4000 && !LevelState.Instance.IsGameDone; i++)
        {
            Engine.RunFrames(1);
        }
        Assert.True(LevelState.Instance.IsGameDone);
        Engine.RunFrames(5);
    }

    static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<CCText>().Text;
    }

    [Fact]
    public void AWonLevelIsScoredMarkedCompleteWithItsStarsAndTheSelectMovesOn()
    {
        LoadLevel(1);
        TapPad(1, "BuildOctopus");
        TapPad(2, "BuildOctopus");
        PlayToTheEnd(3f);

        LevelState level = LevelState.Instance;
        Assert.Equal(LevelState.WinState.Won, level.winState);
        Assert.Equal("Congratulations", Text("Title"));
        Assert.True(level.TotalPoints > 0);
        Assert.Equal(level.EggsRemainingValue + level.CrabsKilledValue + level.SandDollarsRemainingValue + level.TowerValue, level.TotalPoints);
        Assert.Equal(level.TotalPoints.ToString(), Text("Score"));
        Assert.Equal(level.TotalPoints.ToString(), Text("HighScore"));
        Assert.Equal(level.TotalPoints, GameDatabase.Instance.GetHighLevelScore(1, 1, GameState.PlayMode.Standard));
        Assert.True(GameDatabase.Instance.UserDB.GetBoolValue(GameDatabase.GetLevelCompleteString(1, 1), false));
        Assert.Null(GameDatabase.Instance.LevelSaveDB);
        int stars = level.RemainingEggs == level.StartingEggs ? 3 : (level.RemainingEggs * 2 >= level.StartingEggs ? 2 : 1);

        // Keep Searching: the end screen goes, the level stays open for the search.
        Assert.Equal(string.Empty, Program.Tap("KeepSearching"));
        Engine.RunFrames(5);
        Assert.Equal(LevelState.State.SearchingReef, level.state);
        Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(EndGameUI)));

        // Leaving through the pause menu: the flag's stars are saved, the level select raises the flag and moves on to
        // level 2.
        Assert.Equal(string.Empty, Program.Tap("Pause"));
        Engine.RunFrames(30);
        Assert.Equal(string.Empty, Program.Tap("Quit"));
        Engine.RunFrames(120);
        Assert.Equal("SelectLevel", Application.loadedLevelName);
        Assert.Equal(stars, GameDatabase.Instance.UserDB.GetIntValue(GameDatabase.GetLevelFlagString(1, 1), 0));
        Transform flag = GameObject.Find("Level1_1").GetComponent<SelectLevel>().flag.transform;
        Assert.Equal(5f, flag.localPosition.y, 3);
        Assert.Equal(2, LevelSelectUI.Instance.CurrentLevel.LevelNumber);
        Assert.Equal("Level 2", Text("ReefName"));

        // Back to the main menu (its first-start welcome and profile) and to the level select again: the flag shows its
        // stars.
        Assert.Equal(string.Empty, Program.Tap("MainMenu"));
        Engine.RunFrames(120);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        foreach (string button in new[] { "OK", "CreateProfile", "Play" })
        {
            Assert.Equal(string.Empty, Program.Tap(button));
            Engine.RunFrames(60);
        }
        Engine.RunFrames(60);
        Assert.Equal("SelectLevel", Application.loadedLevelName);
        string[] flags = { null, "OneStarFlag", "TwoStarFlag", "ThreeStarFlag" };
        Assert.Equal(flags[stars], GameObject.Find("Level1_1").GetComponent<SelectLevel>().flag.renderer.sharedMaterial.name);
        Assert.Equal("Level 2", Text("ReefName"));
    }

    [Fact]
    public void ALostLevelIsNotCompleteAndItsReplayStartsItAfresh()
    {
        LoadLevel(1);
        TapPad(4, "BuildGrouper");
        PlayToTheEnd(3f);

        Assert.Equal(LevelState.WinState.Lost, LevelState.Instance.winState);
        Assert.Equal(0, LevelState.Instance.RemainingEggs);
        Assert.Equal("Try Again", Text("Title"));
        Assert.Null(GameObject.Find("Next"));
        Assert.False(GameDatabase.Instance.UserDB.GetBoolValue(GameDatabase.GetLevelCompleteString(1, 1), false));
        Assert.Null(GameDatabase.Instance.LevelSaveDB);

        Assert.Equal(string.Empty, Program.Tap("Replay"));
        Engine.RunFrames(60);
        Assert.Equal("Island1Level1", Application.loadedLevelName);
        Assert.False(LevelState.Instance.IsGameStarted);
        Assert.Equal(10, LevelState.Instance.RemainingEggs);
        Assert.Equal(500f, Wallet.Instance.InGameCoins);
        Assert.Null(Pad(4).CurrentTower);
    }

    [Fact]
    public void ThePauseButtonEscapeOrFocusLossPauseTheLevelUntilResumed()
    {
        LoadLevel(1);
        // The pause menu GameState opens on focus loss (the splash scene's GameState should hold it).
        GameState.Instance.gamePausePrefab = UserInterface.Instance.EscMenuPrefab;
        TapPad(4, "BuildGrouper", 30);

        foreach (string how in new[] { "button", "Escape", "focus" })
        {
            if (how == "button") Assert.Equal(string.Empty, Program.Tap("Pause"));
            if (how == "Escape") Program.Execute("key Escape");
            if (how == "focus") Engine.SetFocus(false);
            Engine.RunFrames(10);
            float time = LevelState.Instance.GameTime;
            Engine.RunFrames(30);
            Assert.True(GameState.Instance.PauseGame, how);
            Assert.Equal(time, LevelState.Instance.GameTime);
            // It opens on the level's UI plane, where the centre dialog is.
            Assert.Equal(CenterDialogController.Instance.transform.position, GameObject.Find("PauseMenu(Clone)").transform.position);

            if (how == "focus") Engine.SetFocus(true);
            Assert.Equal(string.Empty, Program.Tap("Resume"));
            Engine.RunFrames(30);
            Assert.False(GameState.Instance.PauseGame, how);
            Assert.Null(GameObject.Find("PauseMenu(Clone)"));
            Assert.True(LevelState.Instance.GameTime > time);
        }
    }

    /// <summary>Runs frames until a crab carries an egg, then beats it (as a tower's hit would) and returns the egg.</summary>
    static Egg KillACrabCarryingAnEgg()
    {
        Enemy carrier = null;
        for (int i = 0; i < 3000 && carrier == null; i++)
        {
            Engine.RunFrames(1);
            carrier = Array.Find((Enemy[])UnityEngine.Object.FindObjectsOfType(typeof(Enemy)), e => e.eggs != null && e.eggs.Count > 0 && e.state == Enemy.enemyState.Moving);
        }
        // Once the egg is held (its pick-up move over), the crab is beaten.
        Engine.RunFrames(20);
        Egg egg = carrier.eggs[0].GetComponent<Egg>();
        carrier.DealDamage(1000);
        return egg;
    }

    [Fact]
    public void PlayModesBeyondTheStandardStayLockedAndSlackTideLetsDroppedEggsRest()
    {
        LoadLevel(1);
        Application.LoadLevel("SelectLevel");
        Engine.RunFrames(60);

        // Not premium: Davy Jones stays locked (its icon shows it) and the mode stays Standard.
        Assert.False(GameDatabase.Instance.IsGamePremium);
        Assert.Equal("Locked", GameObject.Find("ModeDavyJones").transform.Find("Icon").renderer.sharedMaterial.name);
        Assert.Equal(string.Empty, Program.Tap("ModeDavyJones"));
        Assert.Equal(GameState.PlayMode.Standard, GameState.Instance.CurrentPlayMode);

        // Slack Tide: an egg dropped by a crab beaten on its way rests where it fell.
        Assert.Equal(string.Empty, Program.Tap("SlackTide"));
        Assert.True(GameState.Instance.IsSlackTide);
        Assert.Equal(string.Empty, Program.Tap("Play"));
        Engine.RunFrames(120);
        Assert.Equal("Island1Level1", Application.loadedLevelName);
        TapPad(4, "BuildGrouper");
        GameState.Instance.GameSpeed = 3f;
        Egg egg = KillACrabCarryingAnEgg();
        Assert.Null(egg.transform.parent);
        Assert.Equal(FishBehavior.State.Rest, egg.GetComponent<FishBehavior>().state);
        Assert.True(egg.CanPickUp);
    }

    [Fact]
    public void WithoutSlackTideADroppedEggFloatsHome()
    {
        LoadLevel(1);
        TapPad(4, "BuildGrouper");
        Egg egg = KillACrabCarryingAnEgg();
        Assert.Null(egg.transform.parent);
        Assert.NotEqual(FishBehavior.State.Rest, egg.GetComponent<FishBehavior>().state);
        EggPatch patch = (EggPatch)UnityEngine.Object.FindObjectOfType(typeof(EggPatch));
        int inPatch = patch.GetNumEggsInPatch;
        for (int i = 0; i < 300 && patch.GetNumEggsInPatch == inPatch; i++)
        {
            Engine.RunFrames(1);
        }
        Assert.Equal(inPatch + 1, patch.GetNumEggsInPatch);
    }

    [Fact]
    public void EachPlayModeChangesTheLevelAsTheCodeReadsIt()
    {
        // Secure the Booty: the wallet starts with a quarter of the waves' coins (level 1: 390) on top of the level's
        // shells, and a beaten crab pays nothing.
        LoadLevel(1, null, GameState.PlayMode.SecureBooty);
        Assert.Equal(390 * 0.25f + 500, Wallet.Instance.InGameCoins);
        TapPad(4, "BuildGrouper");
        float shells = Wallet.Instance.InGameCoins;
        KillACrabCarryingAnEgg();
        Assert.Equal(shells, Wallet.Instance.InGameCoins);

        // Rough Seas: crabs are a tenth tougher (a box crab's 10 becomes 11).
        LoadLevel(1, null, GameState.PlayMode.RoughSeas);
        TapPad(4, "BuildGrouper");
        Enemy crab = null;
        for (int i = 0; i < 900 && crab == null; i++)
        {
            Engine.RunFrames(1);
            crab = (Enemy)UnityEngine.Object.FindObjectOfType(typeof(Enemy));
        }
        Assert.Equal(11, crab.baseHealth);
        Assert.Equal(11, crab.curHealth);

        // Green Seas: a built fish can't be upgraded.
        LoadLevel(1, null, GameState.PlayMode.GreenSeas);
        TapPad(0, "BuildGrouper", 250);
        Assert.Equal(Tower.TowerState.Ready, Pad(0).CurrentTower.state);
        Assert.False(Pad(0).CanUpgradeTower());
        TapPad(0, "Upgrade", 30);
        Assert.Equal(1, Pad(0).TowerStage);
    }

    [Fact]
    public void EachEggPatchHoldsTheEggsItsOwnEntryGives()
    {
        LoadLevel(3);
        EggPatch north = GameObject.Find("NorthPatch").GetComponent<EggPatch>();
        EggPatch south = GameObject.Find("SouthPatch").GetComponent<EggPatch>();
        Assert.Equal(9, north.GetTotalStartingEggs);
        Assert.Equal(6, south.GetTotalStartingEggs);
        Assert.Equal(15, LevelState.Instance.StartingEggs);
    }

    [Fact]
    public void TheSpeedDialSetsTheTimeScaleWhereItIsPressed()
    {
        LoadLevel(1);
        GameObject dial = GameObject.Find("SpeedDial");
        Transform needle = dial.transform.Find("SpeedNeedle");
        Camera gui = GuiManager.Instance.camera;
        Bounds b = dial.collider.bounds;

        // Pressed at its right edge: twice the speed; at its left edge: stopped. The needle follows.
        foreach (float side in new[] { 1f, -1f })
        {
            Engine.SetMousePosition(gui.WorldToScreenPoint(b.center + new Vector3(side * b.extents.x * 0.9f, 0f, 0f)));
            Engine.SetMouseButton(0, true);
            Engine.RunFrames(3);
            Engine.SetMouseButton(0, false);
            Engine.RunFrames(1);
            Assert.Equal(side > 0 ? 2f : 0f, Time.timeScale, 2);
            Assert.Equal(side > 0 ? 270f : 90f, needle.localEulerAngles.z, 0);
        }
    }

    // ---------------------------------------------------------------- level select and loading a level

    /// <summary>A new start of the program on the data folder, then the level select.</summary>
    static void LoadSelect(string data, Action<Database> before = null)
    {
        Program.Boot(data);
        UnityEngine.Random.seed = 1;
        Engine.RunFrames(5);
        if (before != null) before(GameDatabase.Instance.UserDB);
        Application.LoadLevel("SelectLevel");
        Engine.RunFrames(60);
        Assert.Equal("SelectLevel", Application.loadedLevelName);
    }

    static SelectLevel Marker(int level)
    {
        return GameObject.Find("Level1_" + level).GetComponent<SelectLevel>();
    }

    [Fact]
    public void TheLevelSelectOpensOnTheLastLevelAndMovesOnlyPastCompletedOnes()
    {
        LoadSelect(Path.Combine(Path.GetTempPath(), "level-" + Guid.NewGuid().ToString("N")), user =>
        {
            user.SetBoolValue(GameDatabase.GetLevelCompleteString(1, 1), true);
            user.SetIntValue(GameDatabase.GetLevelFlagString(1, 1), 2);
            user.SetIntValue(LevelSelectUI.lastIsland, 1);
            user.SetIntValue(LevelSelectUI.lastLevel, 2);
        });
        Database saved = GameDatabase.Instance.UserDB;

        // The last level chosen; the completed level's flag is up with its two stars, the others down.
        Assert.Same(Marker(2), LevelSelectUI.Instance.CurrentLevel);
        Assert.Equal("Level 2", Text("ReefName"));
        Assert.Equal("TwoStarFlag", Marker(1).flag.renderer.sharedMaterial.name);
        Assert.Equal(5f, Marker(1).flag.transform.localPosition.y, 3);
        Assert.Equal(0f, Marker(3).flag.transform.localPosition.y, 3);

        // Level 2 isn't complete: right (key or arrow) stays, and the right arrow is hidden.
        Program.Execute("key RightArrow");
        Assert.Same(Marker(2), LevelSelectUI.Instance.CurrentLevel);
        Assert.Null(GameObject.Find("Next"));

        // Left: level 1, saved, the camera moves to it.
        Program.Execute("key LeftArrow");
        Assert.Same(Marker(1), LevelSelectUI.Instance.CurrentLevel);
        Assert.Equal(1, saved.GetIntValue(LevelSelectUI.lastLevel, 0));
        CinematicCamera camera = CinematicCamera.Instance;
        Assert.Same(Marker(1), camera.CurrentLevel);
        Engine.RunFrames(120);
        Assert.True(Vector3.Distance(camera.cameraPos, camera.transform.position) < 1f);
        Vector3 atLevel1 = camera.transform.position;

        // Level 1 is complete: the right arrow takes to level 2 and the camera follows.
        Assert.Equal(string.Empty, Program.Tap("Next"));
        Assert.Same(Marker(2), LevelSelectUI.Instance.CurrentLevel);
        Assert.Equal(2, saved.GetIntValue(LevelSelectUI.lastLevel, 0));
        Engine.RunFrames(120);
        Assert.True(Vector3.Distance(atLevel1, camera.transform.position) > 1f);
        Assert.Same(Marker(2), camera.CurrentLevel);
    }

    [Fact]
    public void PastTheEighthLevelANonPremiumPlayerMeetsTheBuyWallOnlyWhereConfigShowsIt()
    {
        LoadSelect(Path.Combine(Path.GetTempPath(), "level-" + Guid.NewGuid().ToString("N")));
        GameObject eighth = new GameObject("Level1_8");
        eighth.transform.parent = GameObject.Find("Island1").transform;
        eighth.transform.localPosition = new Vector3(20f, 0f, 0f);
        SelectLevel level8 = eighth.AddComponent<SelectLevel>();
        level8.LevelNumber = 8;
        LevelSelectUI.Instance.CurrentLevel = level8;
        Engine.RunFrames(5);
        Assert.False(GameDatabase.Instance.IsGamePremium);

        // This build's config doesn't show the wall.
        Assert.False(Config.GetBool("ShowBuyWall", false).Value);
        Program.Execute("key RightArrow");
        Engine.RunFrames(30);
        Assert.Equal("SelectLevel", Application.loadedLevelName);

        // Where it shows it, going right from level 8 opens the buy wall.
        Config.Instance.DB.SetBoolValue("ShowBuyWall", true);
        Program.Execute("key RightArrow");
        Engine.RunFrames(30);
        Assert.Equal("BuyWall", Application.loadedLevelName);
        Assert.True(GameDatabase.Instance.IsShowBuyWall);
    }

    [Fact]
    public void PlayAsksToContinueWhereACheckpointIsAndLoadsTheLevelWithATip()
    {
        string data = LoadLevel(1);
        TapPad(4, "BuildGrouper");
        GameState.Instance.GameSpeed = 3f;
        for (int i = 0; i < 900 && GameDatabase.Instance.LevelSaveDB == null; i++)
        {
            Engine.RunFrames(1);
        }
        Assert.NotNull(GameDatabase.Instance.LevelSaveDB);
        Engine.SetFocus(false);

        // A new start: Play asks first, Continue loads the level behind the loading screen and its tip.
        LoadSelect(data);
        Assert.Equal(string.Empty, Program.Tap("Play"));
        Engine.RunFrames(40);
        Assert.NotNull(GameObject.Find("ReplayDialog(Clone)"));
        Assert.Equal(string.Empty, Program.Tap("ContinueLevel"));
        string tip = null;
        for (int i = 0; i < 90 && Application.loadedLevelName == "SelectLevel"; i++)
        {
            Engine.RunFrames(1);
            GameObject shown = GameObject.Find("Tip");
            if (shown != null && !string.IsNullOrEmpty(shown.GetComponent<CCText>().Text)) tip = shown.GetComponent<CCText>().Text;
        }
        Assert.False(string.IsNullOrEmpty(tip));
        Engine.RunFrames(30);
        Assert.Equal("Island1Level1", Application.loadedLevelName);
        Assert.True(EnemyController.Instance.IsGameRestored);
        Assert.Equal(Tower.TowerType.Grouper, Pad(4).TowerType);
    }

    [Fact]
    public void RestartDropsTheCheckpointAndTheMainMenuButtonGoesBack()
    {
        string data = LoadLevel(1);
        TapPad(4, "BuildGrouper");
        GameState.Instance.GameSpeed = 3f;
        for (int i = 0; i < 900 && GameDatabase.Instance.LevelSaveDB == null; i++)
        {
            Engine.RunFrames(1);
        }
        Engine.SetFocus(false);

        LoadSelect(data);
        Assert.Equal(string.Empty, Program.Tap("Play"));
        Engine.RunFrames(40);
        Assert.Equal(string.Empty, Program.Tap("RestartLevel"));
        Engine.RunFrames(90);
        Assert.Equal("Island1Level1", Application.loadedLevelName);
        Assert.Null(GameDatabase.Instance.LevelSaveDB);
        Assert.False(EnemyController.Instance.IsGameRestored);
        Assert.False(LevelState.Instance.IsGameStarted);
        Assert.Null(Pad(4).CurrentTower);

        LoadSelect(data);
        Assert.Equal(string.Empty, Program.Tap("MainMenu"));
        Engine.RunFrames(60);
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }
}
