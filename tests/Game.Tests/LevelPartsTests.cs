using System;
using UnityEngine;
using Xunit;

// The level's parts that no scene held and the slips on their paths: the focus-loss pause dialog, the end screen's award
// slots, the level's tutorial steps, the sparkle's tap, the progress view, a checkpoint's lost eggs, the steal
// notifications' text.
public class LevelPartsTests
{
    internal static void Tap(string name, int frames)
    {
        Assert.Equal(string.Empty, Program.Tap(name));
        Engine.RunFrames(frames);
    }

    [Fact]
    public void FocusLossInALevelOpensTheSplashsPauseDialogUntilResumed()
    {
        ProgressionTests.Boot();
        ProgressionTests.LoadLevel(1);
        Tap("BuildPad4", 30);
        Tap("BuildGrouper", 10);

        Engine.SetFocus(false);
        Engine.RunFrames(30);
        float time = LevelState.Instance.GameTime;
        Engine.RunFrames(30);
        Assert.True(GameState.Instance.PauseGame);
        Assert.Equal(time, LevelState.Instance.GameTime);
        // It shows on the level's UI plane, where the centre dialog is.
        Assert.Equal(CenterDialogController.Instance.transform.position, GameObject.Find("GamePause(Clone)").transform.position);

        Engine.SetFocus(true);
        Tap("Resume", 30);
        Assert.False(GameState.Instance.PauseGame);
        Assert.Null(GameObject.Find("GamePause(Clone)"));
        Assert.True(LevelState.Instance.GameTime > time);
    }

    [Fact]
    public void TheAwardsPageShowsEachAchievementAndAwardInASlotAndDropsTheSpareSlots()
    {
        ProgressionTests.Boot();
        ProgressionTests.LoadLevel(1);
        LevelState.Instance.AddAward(SelviroAchievements.Instance.TreasureChest);
        LevelState.Instance.AddAward(new AwardItem(null, "obj_treasure", "obj_treasure_complete"));
        UserInterface.Instance.ShowEndGameUI();
        Engine.RunFrames(5);
        Tap("Next", 5);

        AwardViewer[] shown = GameObject.Find("Awards").GetComponentsInChildren<AwardViewer>();
        Assert.Equal(2, shown.Length);
        Assert.Equal(SelviroAchievements.Instance.TreasureChest.Title, shown[0].title.textID);
        Assert.Equal(SelviroAchievements.Instance.TreasureChest.Description, shown[0].description.textID);
        Assert.Equal("obj_treasure", shown[1].title.textID);
        Assert.Equal("obj_treasure_complete", shown[1].description.textID);
        // Neither pays coins: their coin pictures are gone.
        Assert.Null(GameObject.Find("AwardCoin"));
    }

    [Fact]
    public void ALevelShowsTheInputStylesTutorialStepsEachOnceTheOneBeforeIsDone()
    {
        ProgressionTests.Boot();
        // The main menu makes the reef's first step the current one.
        ProgressionTests.LoadMenu();
        Assert.Equal("b1", SelviroTutorial.Instance.GetCurrent().Name);

        ProgressionTests.LoadLevel(1);
        TutorialUI hint = TutorialUI.Instance;
        Assert.Equal("tut_m1", hint.text.textID);
        Assert.True(hint.DlgController.IsThisDialogOpen);

        // Panning completes the first step; the next shows.
        Engine.PressKey(KeyCode.D);
        Engine.RunFrames(10);
        Engine.ReleaseKey(KeyCode.D);
        Engine.RunFrames(2);
        Assert.Equal("tut_m2", hint.text.textID);

        // The close button completes the step it shows, and the next one follows.
        Tap("CloseTutorial", 30);
        Assert.True(SelviroTutorial.Instance.IsCompleted("m2"));
        Assert.Equal("tut_m3", hint.text.textID);
        Assert.True(hint.DlgController.IsThisDialogOpen);
    }

    [Fact]
    public void TappingTheSparkleThrowsItsShellsOnceButADragOverItDoesNot()
    {
        ProgressionTests.Boot();
        ProgressionTests.LoadLevel(1);
        GameObject shell = EnemyController.Instance.Shell;
        int shells = CountShells(shell);

        Assert.Equal(string.Empty, Program.Drag("sparkle seastar"));
        Engine.RunFrames(15);
        Assert.Equal(shells, CountShells(shell));

        Tap("sparkle", 15);
        Assert.Equal(shells + 5, CountShells(shell));
        Tap("sparkle", 15);
        Assert.Equal(shells + 5, CountShells(shell));
    }

    [Fact]
    public void TheProgressViewNamesTheLevelsCollectiblesAndChecksEachOnceFound()
    {
        ProgressionTests.Boot();
        ProgressionTests.LoadLevel(1);
        Tap("seastar", 60);
        Tap("sparkle", 60);
        Program.Execute("key M");
        Engine.RunFrames(40);

        MetaGameCompletionItem[] rows = PlayerSession.Find<MetaGameCompletionUI>().GetComponentsInChildren<MetaGameCompletionItem>();
        Assert.Equal(new[] { "Sparkle", "Sea Star" }, Array.ConvertAll(rows, r => r.titleText.Text));
        Assert.All(rows, r => Assert.Equal("Checked", r.checkBox.sharedMaterial.name));
    }

    static int CountShells(GameObject prefab)
    {
        return Array.FindAll((GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject)), g => g.name.StartsWith(prefab.name + "(Clone)")).Length;
    }

    [Fact]
    public void ACheckpointTakenAfterAnEggWasLostRestoresOnlyTheSavedEggs()
    {
        string data = ProgressionTests.Boot();
        ProgressionTests.LoadLevel(1);
        Tap("BuildPad4", 30);
        Tap("BuildGrouper", 10);
        GameState.Instance.GameSpeed = 3f;

        // A crab carries an egg off the map (as reaching its edge does), then the next wave's checkpoint is taken.
        Enemy carrier = null;
        for (int i = 0; i < 3000 && carrier == null; i++)
        {
            Engine.RunFrames(1);
            carrier = Array.Find((Enemy[])UnityEngine.Object.FindObjectsOfType(typeof(Enemy)), e => e.eggs != null && e.eggs.Count > 0);
        }
        EnemyController.Instance.CrabEscape(carrier);
        int wave = EnemyController.Instance.currentWave;
        Database save = null;
        for (int i = 0; i < 3000 && (save == null || save.GetIntValue("wave", 0) <= wave); i++)
        {
            Engine.RunFrames(1);
            save = GameDatabase.Instance.LevelSaveDB;
        }
        int saved = 0;
        while (save.GetStringValue("egg" + saved, null) != null) saved++;
        Assert.True(saved < LevelState.Instance.StartingEggs);

        // The player leaves and comes back: the level goes on from the checkpoint with the saved eggs only.
        Engine.SetFocus(false);
        ProgressionTests.Boot(data);
        ProgressionTests.LoadLevel(1);
        Assert.True(EnemyController.Instance.IsGameRestored);
        Engine.RunFrames(2);
        Assert.Equal(saved, LevelState.Instance.RemainingEggs);
        Assert.Equal(saved, UnityEngine.Object.FindObjectsOfType(typeof(Egg)).Length);
        Assert.Equal(saved + "/" + LevelState.Instance.StartingEggs, GameObject.Find("Eggs").GetComponent<CCText>().Text);
    }

    [Fact]
    public void TheStealAndAdvanceNotificationsHaveEnglishText()
    {
        ProgressionTests.Boot();
        foreach (string id in new[] { "tutstealcrab", "tutstealshrimp", "tutadvancing" })
        {
            Assert.True(Localize.HasString(id), id);
        }
    }
}
