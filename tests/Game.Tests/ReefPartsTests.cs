/*
 * Drives the game through scripted commands and simulated taps and keys, then checks the state
 * those inputs leave in the reef, the menus and the levels. The helpers are shared by every test:
 * Run feeds a multi-line command script to Program.Execute, StartMenu brings a session to the main
 * menu, Active looks an object up by name, and TapAndWait taps only once the target is shown. Each
 * test begins in a new data folder, and Dispose clears game state after every test.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The parts of the home reef, the menu and the levels that no scene held before: the selected fish's name and feeding,
/// the reef's life, the social bar and tab, the levels' collectibles view and ambience, the options' tabs.
/// </summary>
public class ReefPartsTests : IDisposable
{
    // Settings changed here are not left to the next tests.
    public void Dispose() { Program.ForgetGameState(); }

    /// <summary>
    /// Executes one command per line of the script, in order, and joins whatever each command
    /// prints; callers assert an empty result, so any printed output fails the test.
    /// </summary>
    static string Run(string commands)
    {
        string printed = string.Empty;
        foreach (string line in commands.Split('\n')) printed += Program.Execute(line);
        return printed;
    }

    /// <summary>
    /// The order matters: the session starts on the given folder, the welcome is dismissed, and
    /// only then is the menu awaited.
    /// </summary>
    static void StartMenu(string folder)
    {
        PlayerSession.Start(folder);
        PlayerSession.DismissWelcome();
        PlayerSession.WaitForMenu();
    }

    static GameObject Active(string name)
    {
        // Searches every loaded GameObject but keeps only active ones, so an inactive object with
        // the same name is ignored; returns the first match, or null if none.
        return ((GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject))).FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    /// <summary>Taps the named object once its dialog is open, then waits for the dialog that the tap opens (or closes).</summary>
    static void TapAndWait(string name, Func<bool> then)
    {
        // The predicate looks the object up again on each check, because it may not exist yet when
        // waiting begins.
        PlayerSession.RunUntil(() => Active(name) != null && PlayerSession.Shown(Active(name).transform));
        Assert.Equal(string.Empty, Program.Tap(name));
        PlayerSession.RunUntil(then);
    }

    static FishBehavior PlacedFish()
    {
        // Takes the first build object found, so it is only meaningful when one object has been
        // placed; it gives null when nothing is placed or the object has no FishBehavior.
        ReefBuildObject placed = PlayerSession.Find<ReefBuildObject>();
        return placed != null ? placed.GetComponent<FishBehavior>() : null;
    }

    [Fact]
    public void ABoughtFishIsNamedAndFedAndItsNameAndFeedingsAreSavedAndCounted()
    {
        // The folder is kept so the session can be restarted on the same saved data further down.
        string folder = PlayerSession.NewDataFolder();
        StartMenu(folder);
        Assert.Equal(string.Empty, Run("tap Build\nframes 30\ntap BuildTab_Fish\nframes 10\ndrag \"Build button Butterfly\" DamselHotspot1\nframes 10"));
        FishBehavior fish = PlacedFish();
        // Dropping the fish selects it, which is why the name label already shows the unnamed
        // text.
        Assert.Equal(fish.gameObject, ReefBuilder.Instance.CurrentSelectedObject);
        Assert.Equal("No name", Active("FishName").GetComponent<CCText>().Text);

        // An empty name is kept as none and not counted; the first name counts, and is saved with the fish.
        TapAndWait("Name", () => PlayerSession.Shown(PlayerSession.Find<NameFishButton>()));
        Assert.True(DarkScreenManager.Instance.renderer.enabled);
        // Pressing Return with nothing typed submits the empty name.
        PlayerSession.Key(KeyCode.Return);
        PlayerSession.RunUntil(() => PlayerSession.Find<NameFishButton>() == null);
        Assert.Equal(0, SelviroAchievements.Instance.Name5Fish.Count);
        Assert.Null(PlayerSession.Find<FishNameTracker>());
        TapAndWait("Name", () => PlayerSession.Shown(PlayerSession.Find<NameFishButton>()));
        PlayerSession.Type("Bubbles");
        PlayerSession.Key(KeyCode.Return);
        PlayerSession.RunUntil(() => PlayerSession.Find<NameFishButton>() == null);
        Assert.Equal("Bubbles", fish.FishName);
        Assert.Equal("Bubbles", Active("FishName").GetComponent<CCText>().Text);
        Assert.Equal(1, SelviroAchievements.Instance.Name5Fish.Count);

        // Ten feedings fill the fish: the tenth counts toward Feed5 and the Feed button goes; each costs 25.
        float coins = Wallet.Instance.PurchasedCoins;
        // Each pass opens the feed dialog and then confirms it; Feed5Fish stays at 0 before every
        // confirmation, so only the tenth can raise it.
        for (int i = 0; i < 10; i++)
        {
            TapAndWait("Feed", () => PlayerSession.Shown(PlayerSession.Find<FeedFishButton>()));
            Assert.Equal(0, SelviroAchievements.Instance.Feed5Fish.Count);
            TapAndWait("FeedFish", () => PlayerSession.Find<FeedFishButton>() == null);
        }
        Assert.Equal(1, SelviroAchievements.Instance.Feed5Fish.Count);
        // At 25 coins a feeding, ten feedings cost 10 × 25 = 250.
        Assert.Equal(coins - 250f, Wallet.Instance.PurchasedCoins);
        Engine.RunFrames(2);
        Assert.Null(Active("Feed"));

        // Waiting for the save before restarting on the same folder is what lets the name and the
        // feed count be reloaded.
        PlayerSession.WaitForSave();
        PlayerSession.Start(folder);
        // The fish and its name tracker may appear on different frames, so the wait covers both.
        PlayerSession.RunUntil(() => PlacedFish() != null && PlayerSession.Find<FishNameTracker>() != null);
        Assert.Equal("Bubbles", PlacedFish().FishName);
        Assert.Equal(10, PlacedFish().FeedFish);
        Engine.RunFrames(2);
        Assert.Equal("Bubbles", PlayerSession.Find<FishNameTracker>().text.Text);
    }

    [Fact]
    public void TheReefShowsAFailedPurchaseVisitsItsPointsOfInterestAndItsCrabsHideInTheBarrel()
    {
        StartMenu(PlayerSession.NewDataFolder());
        // Away from building, the camera visits the points of interest (a new profile's camera style).
        PlayerSession.RunUntil(() => BuildScreenInputHandler.Instance.currentPOI != null);
        Assert.NotNull(BuildScreenInputHandler.Instance.currentPOI.GetComponent<FishHotspot>());

        // The billing stand-in answers unpaid: GameState's dialog names the item and the error.
        StoreItem unlock = Store.Instance.FindStoreItem("unlock");
        unlock.PurchaseItem();
        PlayerSession.RunUntil(() => PlayerSession.Shown(PlayerSession.Find<StoreItemInfo>()));
        StoreItemInfo info = PlayerSession.Find<StoreItemInfo>();
        // The "(Clone)" suffix shows the dialog is an instantiated copy of the failure prefab.
        Assert.Equal("PurchaseFailed(Clone)", info.name);
        Assert.Equal(unlock.Title, info.title.textID);
        Assert.NotEmpty(info.Error);
        Assert.Equal(info.Error, info.errorNotice.Text);
        TapAndWait("PurchaseFailedClose", () => PlayerSession.Find<StoreItemInfo>() == null);

        // The build page opens on the fish tab whichever tab it was left on.
        Run("tap Build\nframes 30\ntap BuildTab_Extras\nframes 10\ntap ExitBuild\nframes 30\ntap Build\nframes 30");
        // The page was left on the Extras tab, yet it reopens on tab 1.
        Assert.Equal(1, BuildTab.Instance.CurrentTab);

        GameDatabase.Instance.UnlockReefItem("c", "0");
        // Refreshing the buttons after the unlock makes the newly unlocked item's build button
        // available before it is dragged.
        MainMenuUI.Instance.UpdateBuildButtons();
        Run("tap BuildTab_Decor\nframes 10\ndrag \"Build button Barrel\" DamselHotspot1\nframes 10");
        // The barrel's hideout is captured before the crab is placed, because afterwards the
        // lookup could return the crab instead.
        Transform inside = PlayerSession.Find<ReefBuildObject>().transform.Find("Hideout");
        Run("tap BuildTab_Crabs\nframes 10\ndrag \"Build button Reef Box Crab\" DamselHotspot1\nframes 10");
        ReefInvertBehavior crab = PlayerSession.Find<ReefInvertBehavior>();
        Transform light = GameObject.Find("SelectionLight").transform;
        // The selection light turns to the newly placed crab, within one degree.
        Assert.True(Vector3.Angle(light.forward, crab.transform.position - light.position) < 1f);
        PlayerSession.RunUntil(() => crab.currentState == ReefInvertBehavior.WalkState.Hiding);
        // A hiding crab sits exactly at the barrel's hideout position.
        Assert.Equal(inside.position, crab.transform.position);
    }

    [Fact]
    public void LevelSelectAndLevelPlayTheirAmbienceAndALevelListsItsCollectiblesProgress()
    {
        StartMenu(PlayerSession.NewDataFolder());
        Assert.Equal(string.Empty, Program.Tap("Play"));
        // The first Play opens level select, whose ambience must be active and playing before the
        // level is chosen.
        PlayerSession.RunUntil(() => Active("Island1Ambience") != null);
        PlayerSession.RunUntil(() => Active("Island1Ambience").audio.isPlaying);
        PlayerSession.RunUntil(() => Active("Play") != null && PlayerSession.Find<LevelSelectUI>().CurrentLevel != null);
        Engine.RunFrames(30);
        Assert.Equal(string.Empty, Program.Tap("Play"));
        PlayerSession.RunUntil(() => PlayerSession.Find<UserInterface>() != null, 900);
        Engine.RunFrames(5);

        // The sunken ship's slots (6 to 10) sound only from island 3's fourth level on.
        AudioAmbience ambience = AudioAmbience.Instance;
        // Eleven sources: slots 0 to 5 play on island 1, level 1, and the ship slots 6 to 10 stay
        // silent.
        Assert.Equal(new[] { true, true, true, true, true, true, false, false, false, false, false }, ambience.ambientSources.Select(s => s.isPlaying).ToArray());
        GameState.Instance.CurrentIsland = 3;
        GameState.Instance.CurrentLevel = 4;
        // Disabling and re-enabling the component makes it choose its sources again for island 3,
        // level 4.
        ambience.enabled = false;
        ambience.enabled = true;
        Engine.RunFrames(2);
        Assert.All(ambience.ambientSources, s => Assert.True(s.isPlaying));
        // Restored so the rest of the test matches the level that is actually loaded.
        GameState.Instance.CurrentIsland = 1;
        GameState.Instance.CurrentLevel = 1;

        Assert.Equal(GameObject.Find("Pause"), GuiManager.Instance.ControllerFocus);
        // Every tower placement in the level's hierarchy must be reachable by controller, so each
        // one carries a SelectableObject.
        Assert.All(PlayerSession.Find<UserInterface>().transform.root.GetComponentsInChildren<TowerBuilder>(), p => Assert.NotNull(p.GetComponent<SelectableObject>()));

        PlayerSession.Key(KeyCode.M);
        PlayerSession.RunUntil(() => PlayerSession.Find<MetaGameCompletionUI>() != null);
        Engine.RunFrames(2);
        // One item per metagame object, in the same order; a name X gives the title ID
        // "metagame_X_title".
        Assert.Equal(MetaGameController.Instance.MetagameObjects.Select(m => "metagame_" + m.MetagameName + "_title"),
            PlayerSession.Find<MetaGameCompletionUI>().GetComponentsInChildren<MetaGameCompletionItem>().Select(i => i.titleText.textID));
        TapAndWait("MetaGameClose", () => PlayerSession.Find<MetaGameCompletionUI>() == null);
    }

    [Fact]
    public void TheSocialTabAndBarFollowTheLogInAndThePlayerNameFollowsTheUser()
    {
        string folder = PlayerSession.NewDataFolder();
        StartMenu(folder);
        Assert.Equal("Player", Active("CurrentPlayer").GetComponent<CCText>().Text);
        Assert.Null(Active("SocialPlayer"));
        PlayerSession.OpenOptions();
        TapAndWait("SocialTab", () => Active("SocialConnect") != null);
        Assert.Null(Active("DisplayPage"));

        File.WriteAllText(Path.Combine(folder, "social.txt"), "user { id = \"1001\" name = \"Ann\" male = false score = 1200 }\n");
        TapAndWait("SocialConnect", () => Active("SocialPlayer") != null);
        Engine.RunFrames(1);
        Assert.True(SocialNetworking.Instance.IsLoggedIn);
        // The bar shows the player's coins truncated to an int and formatted by Localize.
        Assert.Equal(Localize.FormatInt((int)Wallet.Instance.PurchasedCoins), Active("SocialPlayer").GetComponent<FacebookPlayerViewer>().coins.Text);
        // The menu's player label switches to the user's ID, not the user's name.
        PlayerSession.RunUntil(() => Active("CurrentPlayer").GetComponent<CCText>().Text == "1001");

        // Connecting closes the options dialog, so it is awaited before options are opened again.
        PlayerSession.RunUntil(() => PlayerSession.Find<SaveUserOptions>() == null);
        PlayerSession.OpenOptions();
        TapAndWait("SocialTab", () => Active("SocialLogOut") != null);
        Assert.Null(Active("SocialConnect"));
        // Logging out also closes the options dialog, which is why the wait targets
        // SaveUserOptions.
        TapAndWait("SocialLogOut", () => PlayerSession.Find<SaveUserOptions>() == null);
        Assert.False(SocialNetworking.Instance.IsLoggedIn);
        Engine.RunFrames(2);
        Assert.Null(Active("SocialPlayer"));
    }
}
