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

        BuildGrouper("BuildPad0");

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

    // ---------------------------------------------------------------- playing a level (issue 12)

    /// <summary>A new start of the program, then the level loaded as the level select does it (island and level set first).</summary>
    static void LoadLevel(int level)
    {
        Program.Boot(Path.Combine(Path.GetTempPath(), "j12-" + Guid.NewGuid().ToString("N")));
        Engine.RunFrames(5);
        GameState.Instance.CurrentIsland = 1;
        GameState.Instance.CurrentLevel = level;
        Application.LoadLevel("Island1Level" + level);
        Engine.RunFrames(60);
        Assert.Equal("Island1Level" + level, Application.loadedLevelName);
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

        string[] fish = { "Grouper", "Octopus", "Puffer", "Longnose", "Lionfish" };
        int[] cost = { 150, 200, 175, 125, 225 };
        for (int p = 0; p < fish.Length; p++)
        {
            TapPad(p, "Build" + fish[p]);
            shells -= cost[p];
            Assert.Equal(shells, Wallet.Instance.InGameCoins);
            Assert.Equal(fish[p], Pad(p).TowerType.ToString());
            // The first fish built starts the game.
            Assert.True(LevelState.Instance.IsGameStarted);
        }
        Engine.RunFrames(220);
        Assert.Equal(Tower.TowerState.Ready, Pad(0).CurrentTower.state);

        // Upgrade the grouper (cost2 200): stage 2 once its rebuild is over.
        TapPad(0, "Upgrade", 450);
        shells -= 200;
        Assert.Equal(shells, Wallet.Instance.InGameCoins);
        Assert.Equal(2, Pad(0).TowerStage);

        // Its stage-2 special (tail slam, 100), then sold at stage 2 for sellback2 (175).
        TapPad(0, "Special2");
        shells -= 100;
        Assert.Equal(shells, Wallet.Instance.InGameCoins);
        Engine.RunFrames(60);
        TapPad(0, "Sell", 240);
        shells += 175;
        Assert.Equal(shells, Wallet.Instance.InGameCoins);
        Assert.Null(Pad(0).CurrentTower);

        // Without the shells nothing is built.
        Wallet.Instance.InGameCoins = 100;
        TapPad(0, "BuildGrouper");
        Assert.Null(Pad(0).CurrentTower);
        Assert.Equal(100f, Wallet.Instance.InGameCoins);

        // Hot key 2 selects the second pad: the octopus's upgrade menu opens.
        Program.Execute("key Escape");
        Program.Execute("key Alpha2");
        Engine.RunFrames(20);
        Assert.Same(Pad(1), TowerBuilder.Current);
        Assert.True(UserInterface.Instance.UpgradeDialog.IsThisDialogOpen);
    }
}
