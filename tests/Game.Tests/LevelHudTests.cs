using System;
using System.IO;
using UnityEngine;
using Xunit;

// The level's counters, ready prompt and sand-dollar build, and the eel, frog and cannon the player taps.
public class LevelHudTests
{
    static void LoadLevel1()
    {
        Program.Boot(Path.Combine(Path.GetTempPath(), "hud-" + Guid.NewGuid().ToString("N")));
        Engine.RunFrames(5);
        GameState.Instance.CurrentIsland = 1;
        GameState.Instance.CurrentLevel = 1;
        Application.LoadLevel("Island1Level1");
        Engine.RunFrames(60);
    }

    static string Shown(string name)
    {
        return GameObject.Find(name).GetComponent<CCText>().Text;
    }

    static void Tap(string name, int frames)
    {
        Assert.Equal(string.Empty, Program.Tap(name));
        Engine.RunFrames(frames);
    }

    [Fact]
    public void CountersFollowTheWalletAndTheWavesAndThePromptGoesWithTheFirstFish()
    {
        LoadLevel1();
        Assert.Equal("500", Shown("Shells"));
        Assert.Equal("1,000", Shown("SandDollars"));
        Assert.Equal("Wave 0/2", Shown("WaveCounter"));
        Assert.NotNull(GameObject.Find("ReadyToBegin"));

        // The spot above a pad opens the pad's build menu as the pad does.
        Tap("PadRelay4", 30);
        Tap("BuildGrouper", 10);
        Assert.Equal(Tower.TowerType.Grouper, GameObject.Find("BuildPad4").GetComponent<TowerBuilder>().TowerType);
        Assert.Equal("350", Shown("Shells"));
        Assert.Null(GameObject.Find("ReadyToBegin"));
        Assert.Equal("Next wave in 20", Shown("WaveTimer"));
        Assert.True(GameObject.Find("WaveTimer").renderer.enabled);

        Engine.RunFrames(20 * 30);
        Assert.Equal("Wave 1/2", Shown("WaveCounter"));
    }

    [Fact]
    public void ShortShellsAreMadeUpWithSandDollarsAndTooFewAreRefused()
    {
        LoadLevel1();
        Wallet.Instance.InGameCoins = 50f;
        Wallet.Instance.PurchasedCoins = 60f;
        // The build menu offers the fish built last (at first the octopus, 200 shells): 150 shells short, made up with 75
        // sand dollars, where the wallet holds at least half the price in them (100). 60 are too few.
        Tap("BuildPad0", 30);
        TowerBuilder pad = GameObject.Find("BuildPad0").GetComponent<TowerBuilder>();
        Assert.Equal("Not enough sand dollars", Shown("NoSandDollars"));
        Assert.StartsWith("no active object", Program.Tap("BuildNow"));
        Assert.Null(pad.CurrentTower);
        Assert.Equal(60f, Wallet.Instance.PurchasedCoins);

        // As a purchase would have: enough sand dollars.
        Wallet.Instance.PurchasedCoins = 200f;
        Engine.RunFrames(2);
        Assert.Null(GameObject.Find("NoSandDollars"));
        Assert.Equal("Build now for 75 sand dollars", Shown("PremiumCost"));
        Tap("BuildNow", 10);
        Assert.Equal(Tower.TowerType.Octopus, pad.TowerType);
        Assert.Equal(125f, Wallet.Instance.PurchasedCoins);
        Assert.Equal(0f, Wallet.Instance.InGameCoins);
    }

    [Fact]
    public void TheEelFrogAndCannonCountForTheirAchievementsAndTheEelsCoinFliesToTheCounterAndTheFrogDropsShells()
    {
        LoadLevel1();
        SelviroAchievements achievements = SelviroAchievements.Instance;
        float sandDollars = Wallet.Instance.PurchasedCoins;

        Tap("Eel", 5);
        Assert.Equal(1, achievements.EelBop.Count);
        Assert.Equal(sandDollars + 1, Wallet.Instance.PurchasedCoins);
        Assert.Null(GameObject.Find("GoldCoin"));
        // Its coin bounces for two seconds, then a collector's coin carries it to the counter (paid already).
        Engine.RunFrames(65);
        Assert.NotNull(GameObject.Find("GoldCoin"));
        Engine.RunFrames(60);
        Assert.Null(GameObject.Find("BopCoin(Clone)"));
        Assert.Equal(sandDollars + 1, Wallet.Instance.PurchasedCoins);
        Assert.Equal("1,001", Shown("SandDollars"));
        Assert.Null(GameObject.Find("Eel"));

        Tap("Cannon", 2);
        Assert.Equal(1, achievements.CannonBlast.Count);
        Assert.NotNull(GameObject.Find("CannonSmoke(Clone)"));
        Assert.Equal("cannonblast", GameObject.Find("One shot audio").audio.clip.name);

        Tap("Frogfish", 2);
        Assert.Equal(1, achievements.FrogBop.Count);
        // It swims off, dropping a shell every two seconds.
        Engine.RunFrames(65);
        Assert.NotNull(GameObject.Find("Shell(Clone)"));
    }
}
