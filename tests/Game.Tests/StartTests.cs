/*
 * Boots the player on a new temporary data folder and runs engine frames to check that the splash
 * scene hands over to the main menu. One test lets the splash run to its end, and the other holds
 * the left button from the first frame to skip it.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The start: the player boots the splash scene, which runs and hands over to the main menu.
public class StartTests
{
    [Fact]
    public void SplashEndsInTheMainMenu()
    {
        // A GUID-named folder gives each run its own save data, so nothing is shared between runs.
        string data = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
        Program.Boot(data);
        Assert.Equal("Splash", Application.loadedLevelName);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(SelviroSplash)));

        // 400 frames is the time the splash is given to finish and load the main menu.
        Engine.RunFrames(400);

        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(MainMenuUI)));
        Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(SelviroSplash)));
        // The dump shows the Play object at four spaces with its Label child two spaces deeper.
        Assert.Contains("    Play\n      Label \"Play\"", Program.Dump());
    }

    [Fact]
    public void AClickFromTheFirstFrameSkipsTheSplashToTheMainMenu()
    {
        Program.Boot(Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N")));
        // The button is held for 30 frames and then released, and only 60 more frames run, far
        // fewer than the 400 the unskipped splash gets.
        Engine.SetMouseButton(0, true);
        Engine.RunFrames(30);
        Engine.SetMouseButton(0, false);
        Engine.RunFrames(60);

        Assert.Equal("MainMenu", Application.loadedLevelName);
    }
}
