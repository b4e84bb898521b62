using UnityEngine;
using Xunit;

// The old key in the level where its objective sets it (island 3 level 2): reached through the level select's
// progression, found there, and then opening the treasure chest.
public class TreasureTests
{
    [Fact]
    public void TheOldKeyFoundOnIsland3Level2OpensTheTreasureChest()
    {
        ProgressionTests.Boot();
        // Earlier runs won every level before island 3 level 2 in turn; the level select opens on the last one played.
        Database user = GameDatabase.Instance.UserDB;
        for (int island = 1; island <= 3; island++)
        {
            for (int level = 1; level <= (island < 3 ? 8 : 1); level++)
            {
                user.SetBoolValue(GameDatabase.GetLevelCompleteString(island, level), true);
            }
        }
        user.SetIntValue(LevelSelectUI.lastIsland, 3);
        user.SetIntValue(LevelSelectUI.lastLevel, 1);
        Application.LoadLevel("SelectLevel");
        Engine.RunFrames(60);
        LevelPartsTests.Tap("Next", 30);
        Assert.Equal(2, LevelSelectUI.Instance.CurrentLevel.LevelNumber);
        LevelPartsTests.Tap("Play", 200);
        Assert.Equal("Island3Level2", Application.loadedLevelName);

        // The chest stays shut until the key is found.
        float sandDollars = Wallet.Instance.PurchasedCoins;
        LevelPartsTests.Tap("TreasureChest", 30);
        Assert.Equal(sandDollars, Wallet.Instance.PurchasedCoins);
        LevelPartsTests.Tap("key", 30);
        Assert.True(SelviroObjectives.FindObjective("obj_key").IsCompleted);

        // Left through the pause menu and played again: the key is kept, and the chest pays out.
        LevelPartsTests.Tap("Pause", 30);
        LevelPartsTests.Tap("Quit", 120);
        LevelPartsTests.Tap("Play", 200);
        Assert.Equal("Island3Level2", Application.loadedLevelName);
        Assert.Null(GameObject.Find("key"));
        sandDollars = Wallet.Instance.PurchasedCoins;
        LevelPartsTests.Tap("TreasureChest", 2);
        Assert.Equal("chestaward", GameObject.Find("One shot audio").audio.clip.name);
        Engine.RunFrames(28);
        Assert.Equal(sandDollars + 10, Wallet.Instance.PurchasedCoins);
        Assert.True(SelviroAchievements.Instance.TreasureChest.IsAwarded);
    }
}
