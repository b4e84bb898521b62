/*
 * Drives the game as a player would: it boots the program on a fresh temporary data folder, steps
 * engine frames until a condition holds, taps objects by name, and presses or drags the mouse at
 * screen points worked out from the GUI, build-window and reef cameras. The helpers keep no state
 * of their own, because everything lives in the game's singletons and in the data folder. Checks
 * of saved data follow a fixed order: Flush so the database has written, Start again on the same
 * folder, then wait for the rebuilt objects.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The main menu and the home reef, played through the player: a start on a data folder, taps on the menu's objects
/// through their camera, presses and drags of the mouse over the screen.
/// </summary>
public class ReefTests
{
    // ---------------------------------------------------------------- the player at the keyboard

    static string NewFolder()
    {
        // A GUID in "N" format gives each test its own folder name, so runs never share saved
        // data; the folder itself is not created here.
        return Path.Combine(Path.GetTempPath(), "reef-" + Guid.NewGuid().ToString("N"));
    }

    /// <summary>A new start of the program on the folder, as a new process, up to the main menu.</summary>
    static void Start(string folder)
    {
        Program.Boot(folder);
        // Calling Start again on a folder that is already in use acts as a restart, which is how
        // the tests see what was saved; the menu gets up to 900 frames to appear.
        RunUntil(() => Find<MainMenuUI>() != null, 900);
    }

    static void RunUntil(Func<bool> done, int maxFrames = 600)
    {
        // The condition is checked before every frame, so the loop steps no frames when it already
        // holds and at most maxFrames otherwise. The assertion calls done once more, so done
        // should have no side effects.
        for (int i = 0; i < maxFrames && !done(); i++) Engine.RunFrames(1);
        Assert.True(done(), "never got there (scene " + Application.loadedLevelName + ")");
    }

    static T Find<T>() where T : Component
    {
        // FindObjectOfType yields null when there is no such component, and the cast passes that
        // null through.
        return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
    }

    static GameObject Named(string name)
    {
        // Only active objects match, and the first one in FindObjectsOfType order wins, so with
        // duplicate names which one is returned is not fixed.
        foreach (GameObject g in (GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
            if (g.name == name && g.activeInHierarchy) return g;
        return null;
    }

    /// <summary>True once there is such an object and its dialog has finished opening.</summary>
    static bool Shown<T>() where T : Component
    {
        T c = Find<T>();
        // An object outside any dialog has no parent dialog, so Shown stays false for it.
        return c != null && Open(DialogController.GetParentDialog(c.gameObject));
    }

    static bool Open(DialogController d)
    {
        return d != null && d.current == DialogController.state.Open;
    }

    /// <summary>Waits until the named object is there and its dialog (if any) is open, then taps it as the player does.</summary>
    static void Tap(string name)
    {
        // Waiting for the parent dialog to reach Open keeps the tap from landing while the dialog
        // is still opening. An empty string from Program.Tap counts as success; any other text
        // fails the assertion and shows that text.
        RunUntil(() => Named(name) != null && (DialogController.GetParentDialog(Named(name)) == null || Open(DialogController.GetParentDialog(Named(name)))));
        Assert.Equal(string.Empty, Program.Tap(name));
    }

    /// <summary>Closes the first visit's welcome and the profile dialog it leads to.</summary>
    static void DismissWelcome()
    {
        // The order matters: OK on the welcome opens the profile dialog, Cancel closes it, and the
        // final wait makes sure no dialog is left.
        Tap("OK");
        Tap("Cancel");
        RunUntil(() => !DialogController.IsADialogOpen);
    }

    /// <summary>The screen point of a world point seen by the GUI camera.</summary>
    static Vector3 Screen(Vector3 uiPoint)
    {
        Vector3 p = GuiManager.Instance.camera.WorldToScreenPoint(uiPoint);
        // WorldToScreenPoint puts depth in z, so z is cleared to give a flat screen point for
        // clicks and drags.
        p.z = 0f;
        return p;
    }

    /// <summary>The screen point at which the build window shows the button (the scroll area's quad, by its texture coordinate).</summary>
    static Vector3 ScreenOf(ReefBuilderPushButton button)
    {
        ScrollArea scroll = MainMenuUI.Instance.buildScroll;
        // Build buttons are drawn by a separate virtual-window camera onto the scroll area's mesh.
        // The button's viewport point (0 to 1) is mapped linearly onto the quad's local bounds and
        // then taken to the screen through the GUI camera. Example: uv (0.25, 0.5) on a quad with
        // min (-2, -1) and size (4, 2) gives the local point (-1, 0).
        Vector3 uv = scroll.virtualWindowCamera.WorldToViewportPoint(button.collider.bounds.center);
        Bounds quad = scroll.GetComponent<MeshFilter>().sharedMesh.bounds;
        Vector3 local = new Vector3(quad.min.x + uv.x * quad.size.x, quad.min.y + uv.y * quad.size.y, 0f);
        return Screen(scroll.transform.TransformPoint(local));
    }

    /// <summary>The screen point where the reef camera shows the object.</summary>
    static Vector3 OnReef(GameObject g)
    {
        // The reef is seen through the active world camera rather than the GUI camera, and the
        // object needs a collider to give a centre.
        Vector3 p = CameraWorld.ActiveWorldCamera.camera.WorldToScreenPoint(g.collider.bounds.center);
        p.z = 0f;
        return p;
    }

    static ReefBuilderPushButton BuildButton(string prefabName)
    {
        // Returns null until the build buttons have loaded, which EnterBuildMode uses as its "not
        // loaded yet" signal.
        foreach (ReefBuilderPushButton b in (ReefBuilderPushButton[])UnityEngine.Object.FindObjectsOfType(typeof(ReefBuilderPushButton)))
            if (b.PrefabName == prefabName) return b;
        return null;
    }

    /// <summary>Build mode with the build page open and every build button loaded.</summary>
    static void EnterBuildMode()
    {
        // The blacktip shark button stands for "all buttons loaded", and Build is only tapped once
        // the menu can toggle. The second wait needs both the open build dialog and game
        // interaction mode.
        RunUntil(() => BuildButton("BlacktipReefShark") != null && MainMenuUI.Instance.CanToggle);
        Tap("Build");
        RunUntil(() => Open(MainMenuUI.Instance.buildDialog) && GuiManager.Instance.InteractionMode == GuiManager.UIInteractionMode.GameInteraction);
    }

    static void SwitchTab(int tab)
    {
        // Tab buttons are named after ButtonAction values counted from BuildTab_Decor, so tab 5
        // taps the object named by BuildTab_Decor + 5.
        Tap(((MainMenuPushButton.ButtonAction)((int)MainMenuPushButton.ButtonAction.BuildTab_Decor + tab)).ToString());
    }

    /// <summary>A point on the right of the screen, away from the build page's controls, where the reef shows.</summary>
    static readonly Vector3 ReefSpot = new Vector3(900f, 420f, 0f);

    /// <summary>Drags the item's build button onto the reef at the screen point; returns the placed item, or null.</summary>
    static GameObject Place(string prefabName, Vector3 at)
    {
        ReefBuilderPushButton button = BuildButton(prefabName);
        // Switching to the button's tab first puts the button in the virtual window, so ScreenOf
        // maps a visible point. Two frames let the drop be handled, and the selection is null when
        // the placement was refused.
        SwitchTab(button.tab);
        Program.Drag(ScreenOf(button), at);
        Engine.RunFrames(2);
        return ReefBuilder.Instance.CurrentSelectedObject;
    }

    /// <summary>Waits until the game database has written its changes to the data folder.</summary>
    static void Flush()
    {
        // Save(true) starts the write, and the wait of up to 900 frames ends when IsDirty clears.
        GameDatabase.Instance.Save(true);
        RunUntil(() => !GameDatabase.Instance.IsDirty, 900);
    }

    /// <summary>A right click lets go of the selected item (which saves it if it was changed).</summary>
    static void Deselect()
    {
        // Mouse button 1 is the right button. Press and release each get their own frame, so the
        // game sees both states.
        Engine.SetMouseButton(1, true);
        Engine.RunFrames(1);
        Engine.SetMouseButton(1, false);
        Engine.RunFrames(1);
    }

    static ReefBuildObject[] Placed()
    {
        return (ReefBuildObject[])UnityEngine.Object.FindObjectsOfType(typeof(ReefBuildObject));
    }

    static int CatalogueItems()
    {
        int n = 0;
        // Adds up the entries of every top-level sub-database. For example, tabs holding 3 and 4
        // items give 7, the number of build buttons expected.
        for (int t = 0; t < ReefItemData.DB.NumSubDB; t++) n += ReefItemData.DB.GetSubDB(t).NumSubDB;
        return n;
    }

    // ---------------------------------------------------------------- the main menu

    [Fact]
    public void MainMenuWelcomesOnceSelectsATabLoadsTheBuildButtonsAndPlayGoesToLevelSelect()
    {
        // The first run on a fresh folder shows the welcome. After Flush and a restart on the same
        // folder, 30 frames pass without it, so the welcome is shown only once.
        string folder = NewFolder();
        Start(folder);
        RunUntil(() => Find<CloseWelcomeScreen>() != null);
        Tap("OK");
        RunUntil(() => Shown<CreateProfileButton>());
        Tap("Cancel");
        Assert.Equal(1, BuildTab.Instance.CurrentTab);
        RunUntil(() => ((ReefBuilderPushButton[])UnityEngine.Object.FindObjectsOfType(typeof(ReefBuilderPushButton))).Length == CatalogueItems());

        Flush();
        Start(folder);
        Engine.RunFrames(30);
        Assert.Null(Find<CloseWelcomeScreen>());
        RunUntil(() => MainMenuUI.Instance.CanToggle);
        Tap("Play");
        RunUntil(() => Application.loadedLevelName == "SelectLevel");
    }

    [Fact]
    public void AfterTwoIdleMinutesTheScreenSaverNotifiesAndHidesTheMenuUntilTheMouseMoves()
    {
        Start(NewFolder());
        DismissWelcome();
        Vector3 barShown = MainMenuUI.Instance.currentNormalButtonBar.transform.localPosition;
        // At 0.5 s a frame, 260 frames are 130 s, so the menu stays shown while the screen saver
        // option is off. Once it is on, 200 frames (100 s) keep the menu and 60 more (130 s in
        // all) hide it, counted from when the options were saved.
        Engine.FrameStep = 0.5f;
        Engine.RunFrames(260);
        Assert.True(MainMenuUI.Instance.IsShown);

        GameObject options = PlayerSession.OpenOptions();
        PlayerSession.Tap(PlayerSession.Control<StateButton>(options, "ScreenSaver"));
        PlayerSession.Tap(PlayerSession.Control<SaveUserOptions>(options, "SaveOptions"));
        RunUntil(() => !GuiManager.Instance.IsModal);
        Engine.RunFrames(200);
        Assert.True(MainMenuUI.Instance.IsShown);
        Engine.RunFrames(60);
        Assert.False(MainMenuUI.Instance.IsShown);
        Assert.Equal("Screen saver", NotificationDialogController.Instance.titleText.Text);
        Assert.True(MainMenuUI.Instance.currentNormalButtonBar.transform.localPosition.y < barShown.y - 2f);

        // Any mouse movement brings the menu back, with the button bar at exactly its earlier
        // position.
        Engine.SetMousePosition(new Vector3(100f, 100f, 0f));
        Engine.RunFrames(10);
        Assert.True(MainMenuUI.Instance.IsShown);
        Assert.Equal(barShown, MainMenuUI.Instance.currentNormalButtonBar.transform.localPosition);
    }

    [Fact]
    public void EscapeOpensTheEscMenuOnlyWhenNoModalDialogIsUpAndItsQuitEndsTheGame()
    {
        Start(NewFolder());
        RunUntil(() => Shown<CloseWelcomeScreen>());
        // Escape while the welcome dialog is up must not create an EscMenu.
        Program.Execute("key Escape");
        Engine.RunFrames(5);
        Assert.Null(Named("EscMenu(Clone)"));

        DismissWelcome();
        Program.Execute("key Escape");
        Tap("Quit");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void PlayGoesToTheBuyWallWhenTheGameSaysSoAndExitQuits()
    {
        Start(NewFolder());
        DismissWelcome();
        // Both the config value and the database flag are set before Play is tapped.
        Config.Instance.DB.SetBoolValue("ShowBuyWall", true);
        GameDatabase.Instance.IsShowBuyWall = true;
        RunUntil(() => MainMenuUI.Instance.CanToggle);
        Tap("Play");
        RunUntil(() => Application.loadedLevelName == "BuyWall");

        // A second boot on another folder checks Exit from a clean menu.
        Start(NewFolder());
        DismissWelcome();
        Tap("Exit");
        Assert.True(Engine.QuitRequested);
    }

    // ---------------------------------------------------------------- building the home reef

    [Fact]
    public void BuildModeListsTheCatalogueAndAnItemDraggedOntoTheReefIsPaidForSavedAndRebuilt()
    {
        string folder = NewFolder();
        Start(folder);
        DismissWelcome();
        EnterBuildMode();
        Assert.True(BuildScreenInputHandler.Instance.BuildMode);
        SwitchTab(5);
        // Names are sorted before comparing, so the order of the buttons in the align does not
        // matter.
        Assert.Equal(new[] { "Blacktip Reef Shark", "Green Sea Turtle", "Spotted Eagle Ray", "Stingray" },
            Array.ConvertAll(MainMenuUI.Instance.buildTabAligns[5].gameObjects, g => g.GetComponent<ReefBuilderPushButton>().nameText.Text).OrderBy(n => n).ToArray());

        GameObject barrel = Place("Barrel", ReefSpot);
        Assert.True(barrel != null);
        // A fresh profile holds 1000 coins, as the locked-item test asserts, so the barrel costs
        // 100.
        Assert.Equal(900f, Wallet.Instance.PurchasedCoins);
        Vector3 at = barrel.transform.position;
        Assert.InRange(at.x, Scenes.Reef.x - 50f, Scenes.Reef.x + 50f);

        Tap("ExitBuild");
        Assert.False(BuildScreenInputHandler.Instance.BuildMode);
        Flush();
        Start(folder);
        RunUntil(() => Placed().Length == 1);
        // The saved key "d0" matches the barrel's category "d" and id "0", which are the same
        // values used with AddReefItem below.
        Assert.Equal("d0", Placed()[0].Key);
        Assert.Equal(at, Placed()[0].transform.position);
        Assert.Equal(900f, Wallet.Instance.PurchasedCoins);
    }

    [Fact]
    public void PremiumOnlyAndPurchaseGatedItemsStayLockedShowTheirLabelAndCannotBeTakenOut()
    {
        Start(NewFolder());
        DismissWelcome();
        EnterBuildMode();
        foreach (string name in new[] { "BlacktipReefShark", "TubeSponge", "DamselAzure" })
        {
            ReefBuilderPushButton button = BuildButton(name);
            SwitchTab(button.tab);
            Assert.True(button.Locked, name);
            Assert.False(button.IsActive, name);
            // Locked items give nothing on a drag and leave the coins at 1000.
            Program.Drag(ScreenOf(button), ReefSpot);
            Engine.RunFrames(2);
            Assert.Empty(Placed());
            Assert.Equal(1000f, Wallet.Instance.PurchasedCoins);
        }
        // The premium label shows on a premium item, not on one that is found in the levels.
        SwitchTab(5);
        Assert.True(BuildButton("BlacktipReefShark").premiumText.renderer.enabled);
        SwitchTab(0);
        Assert.True(BuildButton("ShipsWheel").findText.renderer.enabled);
        Assert.False(BuildButton("ShipsWheel").premiumText.renderer.enabled);
    }

    [Fact]
    public void PlacingIsRefusedWithoutFundsAndTakesFromTheInventoryBeforeTheWallet()
    {
        Start(NewFolder());
        DismissWelcome();
        EnterBuildMode();
        // 99 coins are below the barrel's 100. UpdateBuildButtons is needed so IsActive reflects
        // the changed wallet.
        Wallet.Instance.PurchasedCoins = 99f;
        MainMenuUI.Instance.UpdateBuildButtons();
        Assert.False(BuildButton("Barrel").IsActive);
        Assert.True(Place("Barrel", ReefSpot) == null);
        Assert.Empty(Placed());
        Assert.Equal(99f, Wallet.Instance.PurchasedCoins);

        GameDatabase.Instance.AddReefItem("d", "0", 1);
        MainMenuUI.Instance.UpdateBuildButtons();
        // With one barrel in the inventory the cost label shows "x1". Placing uses that barrel, so
        // the coins stay 99 and the count drops to 0.
        Assert.Equal("x1", BuildButton("Barrel").costText.Text);
        Assert.True(Place("Barrel", ReefSpot) != null);
        Assert.Equal(99f, Wallet.Instance.PurchasedCoins);
        Assert.Equal(0, GameDatabase.Instance.ReefItemCount("d", "0"));

        // A fish counts for the Fish Collector when it is bought, not when it comes out of the inventory.
        int collected = SelviroAchievements.Instance.FishCollector.Count;
        Wallet.Instance.PurchasedCoins = 1000f;
        GameDatabase.Instance.AddReefItem("f", "5", 1);
        MainMenuUI.Instance.UpdateBuildButtons();
        // The first butterfly comes from the inventory. The second is bought: 1000 - 150 = 850,
        // and only that purchase raises the collector count.
        Assert.True(Place("Butterfly", ReefSpot + new Vector3(-150f, 0f, 0f)) != null);
        Assert.Equal(collected, SelviroAchievements.Instance.FishCollector.Count);
        Assert.True(Place("Butterfly", ReefSpot + new Vector3(150f, 0f, 0f)) != null);
        Assert.Equal(850f, Wallet.Instance.PurchasedCoins);
        Assert.Equal(collected + 1, SelviroAchievements.Instance.FishCollector.Count);
    }

    [Fact]
    public void ADropOverTheBuildPageIsCancelledWithoutCharge()
    {
        Start(NewFolder());
        DismissWelcome();
        EnterBuildMode();
        ReefBuilderPushButton button = BuildButton("Vase");
        // The drop point is the ExitBuild button, which lies over the build page.
        Program.Drag(ScreenOf(button), Screen(GameObject.Find("ExitBuild").collider.bounds.center));
        Engine.RunFrames(2);
        Assert.Empty(Placed());
        Assert.True(ReefBuilder.Instance.CurrentDragObject == null);
        Assert.Equal(1000f, Wallet.Instance.PurchasedCoins);
    }

    [Fact]
    public void APlacedItemIsSelectedMovedRotatedAndSoldForHalfItsPriceAfterTheConfirmation()
    {
        string folder = NewFolder();
        Start(folder);
        DismissWelcome();
        EnterBuildMode();
        Place("StatueTorso", ReefSpot);
        // The statue costs 300, so 1000 becomes 700.
        Assert.Equal(700f, Wallet.Instance.PurchasedCoins);
        Deselect();
        GameObject statue = Placed()[0].gameObject;

        Program.Click(OnReef(statue));
        Assert.Equal(statue, ReefBuilder.Instance.CurrentSelectedObject);
        Assert.True(MainMenuUI.Instance.selectionCursor.activeSelf);
        Engine.RunFrames(60);
        Vector3 from = statue.transform.position;
        // Dragging the selected statue 120 pixels down moves it at no charge.
        Program.Drag(OnReef(statue), OnReef(statue) + new Vector3(0f, -120f, 0f));
        Assert.True(statue != null);
        Assert.True((statue.transform.position - from).magnitude > 1f);
        Assert.Equal(700f, Wallet.Instance.PurchasedCoins);

        float turned = statue.GetComponent<ReefBuildObject>().Rotation;
        Tap("RotateClockwise");
        Assert.NotEqual(turned, statue.GetComponent<ReefBuildObject>().Rotation);
        Vector3 moved = statue.transform.position;
        Quaternion rotation = statue.transform.rotation;

        // Saved when let go, and rebuilt where it was left.
        Deselect();
        Assert.True(ReefBuilder.Instance.CurrentSelectedObject == null);
        Flush();
        Start(folder);
        EnterBuildMode();
        RunUntil(() => Placed().Length == 1);
        statue = Placed()[0].gameObject;
        Assert.True((statue.transform.position - moved).magnitude < 0.01f);
        Assert.True(Quaternion.Angle(statue.transform.rotation, rotation) < 0.1f);

        Program.Click(OnReef(statue));
        Assert.Equal(statue, ReefBuilder.Instance.CurrentSelectedObject);
        Tap("Sell");
        // Deny leaves the statue in place. Confirm removes it and refunds half its price: 700 +
        // 150 = 850, with the reef database emptied.
        Tap("Deny");
        Assert.True(statue != null);
        Assert.Equal(700f, Wallet.Instance.PurchasedCoins);
        Tap("Sell");
        Tap("Confirm");
        Engine.RunFrames(2);
        Assert.True(statue == null);
        Assert.Equal(850f, Wallet.Instance.PurchasedCoins);
        Assert.Equal(0, GameDatabase.Instance.CurrentReefDB.NumSubDB);
    }
}
