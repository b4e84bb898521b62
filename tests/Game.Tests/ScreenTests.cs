using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Ads and the small screens: video buttons and tips without a ready video, screen saver mode, links, more games,
// quit, and the trailer scene.
public class ScreenTests : IDisposable
{
    // Settings changed here are not left to the next tests.
    public void Dispose() { Program.ForgetGameState(); }

    [Fact]
    public void WithoutAReadyVideoTheVideoButtonAndTipAreGone()
    {
        UiRig.Start();
        WatchVideoButton watch = UiRig.Button<WatchVideoButton>("WatchVideo", null, 0f, 0f);
        MoreGamesButton more = UiRig.Button<MoreGamesButton>("MoreGames", null, 2f, 0f);
        Engine.RunFrames(2);
        Assert.False(watch);
        Assert.False(more);
        Assert.False(new VideoTip("TipInformation", "tipvideo", "tipvideodesc").IsEnabled);
    }

    [Fact]
    public void LinkButtonsOpenTheirAddressOrHideAndTheQuitButtonQuits()
    {
        // The menu's link buttons, with an address for one of them only; the options dialog's quit button.
        Program.Boot(PlayerSession.NewDataFolder());
        Config.Instance.DB.SetStringValue("FacebookURL", "https://social.example/reef");
        PlayerSession.RunUntil(() => PlayerSession.Find<MainMenuUI>() != null, 900);
        PlayerSession.DismissWelcome();
        PlayerSession.WaitForMenu();
        Assert.Null(GameObject.Find("Twitter"));

        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            PlayerSession.Tap(GameObject.Find("Facebook").GetComponent<OpenURLButton>());
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("Application.OpenURL: https://social.example/reef", log.ToString());
        Assert.False(Engine.QuitRequested);
        PlayerSession.Tap(PlayerSession.Control<QuitGameButton>(PlayerSession.OpenOptions(), "QuitGame"));
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void ScreenSaverModeQuitsOnAKeyAndHidesTheMenuObjects()
    {
        UiRig.Start();
        GameObject saver = UiRig.Make("ScreenSaver", null, typeof(ScreenSaver));
        GameObject menu = UiRig.Make("Menu", null, typeof(RequiresNotScreenSaver));
        Engine.RunFrames(2);
        Assert.False(saver.GetComponent<ScreenSaver>().enabled);
        Assert.True(menu.activeSelf);
        UiRig.Key(KeyCode.Space);
        Assert.False(Engine.QuitRequested);

        UiRig.Start();
        Config.Instance.DB.SetBoolValue("screensaver", true);
        saver = UiRig.Make("ScreenSaver", null, typeof(ScreenSaver));
        menu = UiRig.Make("Menu", null, typeof(RequiresNotScreenSaver));
        Engine.RunFrames(2);
        Assert.True(saver.GetComponent<ScreenSaver>().enabled);
        Assert.True(Screen.fullScreen);
        Assert.False(menu.activeSelf);
        UiRig.Key(KeyCode.Space);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void TrailerPlaysFromItsButtonAndReturnsToTheMenu()
    {
        UiRig.Start();
        List<string> loaded = new List<string>();
        GameObject progress = Engine.NewPrefab("LevelLoadProgress");
        progress.AddComponent<LoadLevelAsync>().runAutomatically = true;
        Engine.SceneHook = name =>
        {
            loaded.Add(name);
            if (name != "PlayMovie")
            {
                return;
            }
            UiRig.Make("LevelLoader", null, typeof(LevelLoader)).GetComponent<LevelLoader>().LevelLoadProgressPrefab = progress;
            PlayMovie movie = UiRig.Drawn("Movie", null, typeof(AudioSource), typeof(PlayMovie)).GetComponent<PlayMovie>();
            movie.texture = new MovieTexture { name = "trailer" };
            movie.source = movie.audio;
            movie.length = 2f;
        };
        PlayMovieButton trailer = UiRig.Button<PlayMovieButton>("Trailer", null, 0f, 0f);
        Engine.RunFrames(1);

        UiRig.Tap(trailer.gameObject);
        Engine.RunFrames(2);
        Assert.Equal("PlayMovie", Application.loadedLevelName);
        PlayMovie playing = (PlayMovie)UnityEngine.Object.FindObjectOfType(typeof(PlayMovie));
        Assert.True(playing.texture.isPlaying);
        Assert.True(playing.source.isPlaying);

        // The movie ends after its length; the menu is loaded once.
        Engine.RunFrames(120);
        Assert.Equal(new[] { "PlayMovie", "MainMenu" }, loaded.ToArray());
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }
}
