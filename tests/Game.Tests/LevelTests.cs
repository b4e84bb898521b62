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
}
