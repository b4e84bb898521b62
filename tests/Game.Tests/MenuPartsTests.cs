/*
 * Drives the menu and level-select scenes through PlayerSession, Program and Engine, and checks
 * what each small part shows or hands on after taps, clicks and frames. Most tests begin through
 * Load or Menu. These clear the Billing's private paid list by reflection and boot on a new data
 * folder, so no purchase or save carries over from an earlier test. The frame counts after each
 * tap give scenes and dialogs time to load or animate before the check. Tests that change the play
 * mode or the premium flag set them back at the end.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The menu's and the level select's smaller parts in the player's scenes: the store's product list and restore button,
// the purchase-gated mark and fish, the cloud's connecting bar, the level select's map and play mode, the walls' way
// back, the focus helpers, and the objectives after a restart.
public class MenuPartsTests
{
    /// <summary>A new start on a new data folder, its splash managers made, then the named scene (the menu's welcome left open).</summary>
    static void Load(string scene)
    {
        ((System.Collections.IList)typeof(Billing).GetField("paidItems", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        // A fresh data folder per call keeps one test's saved progress out of the next, and the
        // five frames let the boot's splash managers come up before the scene change.
        Program.Boot(PlayerSession.NewDataFolder());
        Engine.RunFrames(5);
        Application.LoadLevel(scene);
        // Sixty frames give the scene time to load, and the assert fails the test at once if the
        // level name did not change.
        Engine.RunFrames(60);
        Assert.Equal(scene, Application.loadedLevelName);
    }

    static GameObject Menu()
    {
        Load("MainMenu");
        // Closing every dialog clears the welcome that Load leaves open, so later taps reach the
        // menu itself.
        DialogController.CloseAllDialogs();
        PlayerSession.WaitForMenu();
        return GameObject.Find("MainMenuUI");
    }

    static void OpenCloud()
    {
        // Goes through the Cloud object's login button, then steps frames until the
        // profile-creation dialog is shown, so callers can use its fields straight away.
        PlayerSession.Tap(GameObject.Find("Cloud").GetComponent<ParseLoginButton>());
        PlayerSession.RunUntil(() => PlayerSession.Shown(PlayerSession.Find<CreateParseProfile>()));
    }

    [Fact]
    public void ASecondStartListsTheObjectivesStillToDo()
    {
        string data = PlayerSession.NewDataFolder();
        // Starting twice on one folder means the second start finds a folder the first has already
        // used.
        PlayerSession.Start(data);
        PlayerSession.Start(data);
        PlayerSession.DismissWelcome();
        PlayerSession.WaitForMenu();
        Assert.Equal(string.Empty, Program.Tap("Objectives"));
        Engine.RunFrames(30);
        // After 30 frames of layout, the first viewer's text id is checked against the expected
        // first objective.
        Assert.Equal("obj_defendEggs", GameObject.Find("Objective0").GetComponent<ObjectiveViewer>().description.textID);
    }

    [Fact]
    public void TheStoreMapsItsProductsAndItsRestoreButtonAsksTheBillingAndCloses()
    {
        Menu();
        StoreItem unlock = Store.Instance.FindStoreItem("unlock");
        // Both the item's own id and its platform SKU must find the same object.
        Assert.Equal("reef.unlock", unlock.PlatformSKU);
        Assert.Same(unlock, Store.Instance.FindStoreItem("reef.unlock"));

        Assert.Equal(string.Empty, Program.Tap("Store"));
        Engine.RunFrames(40);
        RestorePurchasesButton restore = PlayerSession.Find<RestorePurchasesButton>();
        UiRig.Point(restore.gameObject);
        Engine.RunFrames(1);
        // Pointing without clicking must swap the picture to its hover material within one frame.
        Assert.Equal("RestoreHover", restore.transform.Find("Picture").renderer.sharedMaterial.name);
        // The click goes to the screen point of the collider's centre as the GUI camera sees it,
        // so it lands on the button as a player's would.
        Program.Click(GuiManager.Instance.camera.WorldToScreenPoint(restore.collider.bounds.center));
        Engine.RunFrames(40);
        Assert.Null(PlayerSession.Find<RestorePurchasesButton>());
        // The button is gone once the store closes, and because Load emptied the paid list, the
        // restore leaves the unlock unbought.
        Assert.False(unlock.IsPurchased);
    }

    [Fact]
    public void AfterARestoreTheNextFocusLossStillPausesTheGame()
    {
        Menu();
        Assert.Equal(string.Empty, Program.Tap("Store"));
        Engine.RunFrames(40);
        Assert.Equal(string.Empty, Program.Tap("Restore"));
        Engine.RunFrames(40);
        // The restore must leave no purchase pending before focus is taken away.
        Assert.False(Store.Instance.IsPurchasePending);

        Engine.SetFocus(false);
        Engine.RunFrames(10);
        // Ten frames after focus is lost, a cloned pause object must exist.
        Assert.NotNull(GameObject.Find("GamePause(Clone)"));
    }

    [Fact]
    public void TheFullVersionMarkAndTheCollectionFishWaitForThePurchase()
    {
        GameObject menu = Menu();
        GameObject mark = menu.transform.Find("Title/FullVersion").gameObject;
        Assert.False(mark.activeSelf);
        Assert.Null(GameObject.Find("DamselAzure"));

        // The next purchase answers as paid, so PurchaseItem makes the game premium at once, while
        // the mark shows only after 160 frames.
        Billing.AnswerNextPurchasePaid();
        Store.Instance.FindStoreItem("unlock").PurchaseItem();
        Assert.True(GameDatabase.Instance.IsGamePremium);
        Engine.RunFrames(160);
        Assert.True(mark.activeSelf);
        // The collection fish appears only when the menu is loaded again after the purchase.
        Application.LoadLevel("MainMenu");
        Engine.RunFrames(5);
        Assert.NotNull(GameObject.Find("DamselAzure"));
        // The flag is held on the type and outlives this test, so it is set back here.
        ApplicationState.IsPremium = false;
    }

    [Fact]
    public void CreatingACloudAccountShowsALoopingBarWhileItWaits()
    {
        PlayerSession.Start(PlayerSession.NewDataFolder());
        PlayerSession.DismissWelcome();
        PlayerSession.WaitForMenu();
        OpenCloud();
        foreach (string field in new[] { "CloudLogin", "CloudPassword", "CloudPasswordVerify" })
        {
            PlayerSession.ClearField(GameObject.Find(field).GetComponent<GuiTextEntry>());
            // The login gets one value and both password fields share another, so the verify field
            // matches.
            PlayerSession.Type(field == "CloudLogin" ? "loopingbar" : "pearl42");
        }
        Program.Execute("tap CreateAccount");
        ConnectServerAnimation connecting = PlayerSession.Find<ConnectServerAnimation>();
        Assert.NotNull(connecting);
        // The bar's progress must differ two frames later, which shows it moves while the account
        // request waits.
        float before = connecting.progressBar.Progress;
        Engine.RunFrames(2);
        Assert.NotEqual(before, connecting.progressBar.Progress);
    }

    [Fact]
    public void TheLevelSelectShowsTheSelectedIslandsMapAndThePlayMode()
    {
        Load("SelectLevel");
        Assert.Equal("Map1", GameObject.Find("Map").renderer.sharedMaterial.name);
        Assert.Equal("clearsailing", GameObject.Find("PlayStyleName").GetComponent<LocalizeText>().textID);
        // The mode change shows on the next frame, in both the name's text id and the icon's
        // material.
        GameState.Instance.CurrentPlayMode = GameState.PlayMode.RoughSeas;
        Engine.RunFrames(1);
        Assert.Equal("rough", GameObject.Find("PlayStyleName").GetComponent<LocalizeText>().textID);
        Assert.Equal("RoughSeas", GameObject.Find("PlayStyleIcon").renderer.sharedMaterial.name);
        // Resets the shared mode so later tests start in the standard one.
        GameState.Instance.CurrentPlayMode = GameState.PlayMode.Standard;
    }

    [Fact]
    public void TheBuyWallLeadsBackToTheLevelSelect()
    {
        Load("BuyWall");
        Assert.Equal(string.Empty, Program.Tap("LevelSelect"));
        Engine.RunFrames(30);
        Assert.Equal("SelectLevel", Application.loadedLevelName);
    }

    [Fact]
    public void TheBuildPageTheCloudNameBoxAndTheAchievementsBarHandOnFocusAndPresses()
    {
        Menu();
        // The build page gives the controller's focus to its first tab while open.
        Assert.Equal(string.Empty, Program.Tap("Build"));
        Engine.RunFrames(30);
        Assert.Equal("BuildTab_Decor", GuiManager.Instance.ControllerFocus.name);
        Assert.Equal(string.Empty, Program.Tap("ExitBuild"));
        Engine.RunFrames(30);
        // Leaving the build page must clear the focus rather than leave it on the tab.
        Assert.Null(GuiManager.Instance.ControllerFocus);

        // A click on the box behind the cloud's name field gives the field the keys.
        OpenCloud();
        // The login field takes the keys first, so the check below shows the box moving them to
        // the name field.
        PlayerSession.Tap(GameObject.Find("CloudLogin").GetComponent<GuiTextEntry>());
        Assert.Equal(string.Empty, Program.Tap("CloudProfileNameBox"));
        Assert.Same(GameObject.Find("CloudProfileName").GetComponent<GuiTextEntry>(), GuiManager.Instance.TextFocus);
        DialogController.CloseAllDialogs();
        Engine.RunFrames(30);

        // A press on the achievements' scroll bar scrolls the list.
        Assert.Equal(string.Empty, Program.Tap("Achievements"));
        PlayerSession.RunUntil(() => PlayerSession.Shown(PlayerSession.Find<ScrollThumbArea>()));
        ScrollThumbArea thumb = PlayerSession.Find<ScrollThumbArea>();
        Assert.True(thumb.scrollArea.IsScrollable);
        float top = thumb.scrollArea.T;
        // Sliding the thumb to half way must move the list away from its starting position.
        PlayerSession.Slide(thumb, 0.5f);
        Assert.NotEqual(top, thumb.scrollArea.T);
    }
}
