using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Ads and the small screens: video buttons and tips without a ready video, and in the menu scene: links, more games,
// the trailer scene, quit, and screen saver mode.
public class ScreenTests : IDisposable
{
    // Settings changed here are not left to the next tests.
    public void Dispose() { Program.ForgetGameState(); }

    [Fact]
    public void WithoutAReadyVideoTheVideoButtonAndTipAreGone()
    {
        UiRig.Start();
        WatchVideoButton watch = UiRig.Button<WatchVideoButton>("WatchVideo", null, 0f, 0f);
        Engine.RunFrames(2);
        Assert.False(watch);
        Assert.False(new VideoTip("TipInformation", "tipvideo", "tipvideodesc").IsEnabled);
    }

    [Fact]
    public void LinksOpenOrHideMoreGamesIsGoneTheTrailerPlaysAndQuitQuits()
    {
        // The menu's link buttons, with an address for one of them only.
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

        // The options dialog: no provider of more games, so that button is gone; the trailer plays and the menu is
        // loaded once after it.
        GameObject options = PlayerSession.OpenOptions();
        Assert.Null(options.transform.Find("MoreGames"));
        List<string> loaded = new List<string>();
        Action<string> build = Engine.SceneHook;
        Engine.SceneHook = name => { loaded.Add(name); build(name); };
        PlayerSession.Tap(PlayerSession.Control<PlayMovieButton>(options, "Trailer"));
        PlayerSession.RunUntil(() => PlayerSession.Find<PlayMovie>() != null);
        PlayMovie movie = PlayerSession.Find<PlayMovie>();
        PlayerSession.RunUntil(() => PlayerSession.Find<MainMenuUI>() != null);
        Assert.Same(movie.clip, movie.source.clip);
        Assert.False(movie.source.isPlaying);
        Engine.RunFrames(60);
        Assert.Equal(new[] { "PlayMovie", "MainMenu" }, loaded.ToArray());

        Assert.False(Engine.QuitRequested);
        PlayerSession.Tap(PlayerSession.Control<QuitGameButton>(PlayerSession.OpenOptions(), "QuitGame"));
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void ScreenSaverModeQuitsOnAKeyAndHidesTheMenu()
    {
        PlayerSession.Start(PlayerSession.NewDataFolder());
        MainMenuUI menu = MainMenuUI.Instance;
        Engine.RunFrames(2);
        Assert.False(menu.GetComponent<ScreenSaver>().enabled);
        Assert.True(menu.currentNormalButtonBar.gameObject.activeSelf);
        PlayerSession.Key(KeyCode.Space);
        Assert.False(Engine.QuitRequested);

        Config.Instance.DB.SetBoolValue("screensaver", true);
        Application.LoadLevel(Application.loadedLevelName);
        PlayerSession.RunUntil(() => MainMenuUI.Instance != menu && GameObject.Find("ButtonBar") == null);
        menu = MainMenuUI.Instance;
        Assert.True(menu.GetComponent<ScreenSaver>().enabled);
        Assert.True(Screen.fullScreen);
        Assert.False(menu.currentTitleObject.gameObject.activeSelf);
        PlayerSession.Key(KeyCode.Space);
        Assert.True(Engine.QuitRequested);
    }
}
