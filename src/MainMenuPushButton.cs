/*
 * Maps one configured action per button to main menu, build mode, reef editing, store and friend
 * list operations. Most actions run in DoButtonAction, zoom runs when the press begins in
 * OnInputPress, and object rotation is issued from both. DoUpdateButtonState keeps per-frame state
 * for a few actions, such as controller exit from build mode and the active state of the build and
 * store buttons. Selling goes through a confirmation prompt that calls SellCallback.
 */
using UnityEngine;

[AddComponentMenu("User Interfaces/SelviRo/Main Menu/Push Button")]
public class MainMenuPushButton : PushButton
{
	/// <summary>
	/// Unity stores the chosen value in scenes and prefabs as its integer, so inserting or
	/// reordering entries changes which action existing buttons perform; new entries belong at the
	/// end.
	/// </summary>
	public enum ButtonAction
	{
		None,
        Play,
        Options,
        Exit,
        HideTitle,
        Build,
        ZoomIn,
        ZoomOut,
        RotateRight,
        RotateLeft,
        OpenStore,
        ReefBuilderLock,
        ScrollLeft,
        ScrollRight,
        BuildTab0,
        BuildTab1,
        BuildTab2,
        BuildTab3,
        RotateObjectClockwise,
        RotateObjectCounterClockwise,
        SellObject,
        ConfirmPrompt,
        DenyPrompt,
        ExitBuildMode,
        ToggleUI,
        BuildTab_Decor,
        BuildTab_Fish,
        BuildTab_Crabs,
        BuildTab_Coral,
        BuildTab_Inv,
        BuildTab_Extras,
        InviteFriends,
        TestButton,
        ScrollUsersLeft,
        ScrollUsersRight,
        ScrollUsersEndLeft,
        ScrollUsersEndRight
	}
	
	/// <summary>
	/// Selects which branch of each handler this button takes; None does nothing.
	/// </summary>
	public ButtonAction buttonAction = ButtonAction.None;

    /// <summary>
    /// Used only by ScrollLeft and ScrollRight; when unset, those buttons do nothing.
    /// </summary>
    public ScrollController scrollController;
    private Transform prevParent;
	
	/// <summary>
	/// Called by GuiManager's DoPush function to perform the button action
	/// </summary>
	public override void DoButtonAction()
	{
        switch (buttonAction)
        {
            case ButtonAction.InviteFriends:
                SocialNetworking.Instance.InviteFriends();
                break;
            case ButtonAction.TestButton:
                // Posts a fixed achievement message built from the current player's name.
                SocialNetworking.Instance.PostAchievement("Achievement Title",
                    SocialNetworking.Instance.Player.name + " completed a number of achievements in Fish vs. Crabs.", 
                    "https://www.gamestudio.example/GamesPages/images/icon2_512.png", 
                    "https://apps.facebook.com/fishvscrabs/");
                break;
            case ButtonAction.ScrollUsersRight:
                // Both friend-list scroll actions do nothing while no FriendList instance exists.
                if (FriendList.Instance != null)
                {
                    FriendList.Instance.NextButton();
                }
                break;
            case ButtonAction.ScrollUsersLeft:
                if (FriendList.Instance != null)
                {
                    FriendList.Instance.PrevButton();
                }
                break;

            case ButtonAction.Play:
                // User pressed the play button, start the game
                SelviroTutorial.Instance.TutorialComplete("r4");


				// The r4 tutorial step is marked complete on every press; then, if the buy wall
				// flag is set, Play loads DemoWall on demo builds or BuyWall otherwise instead of
				// level select.
				if (GameDatabase.Instance.IsShowBuyWall)
				{
		            if (ApplicationState.IsDemoBuild)
		            {
		                Application.LoadLevel("DemoWall");
		            }
					else
					{
						Application.LoadLevel("BuyWall");
					}
					break;
				}
                // Normal path: load the level select scene through LevelLoader.
                LevelLoader.Instance.LoadLevel("SelectLevel", 0.5f);
                break;
            case ButtonAction.Options:
                // User pressed the option menu
                break;
            case ButtonAction.ToggleUI:
                // Turns the button itself 180 degrees around z, in opposite directions depending
                // on whether the UI is shown, so the icon flips with each toggle.
                if (MainMenuUI.Instance != null)
                {
                    if (MainMenuUI.Instance.IsShown)
                    {
                        Vector3 euler = transform.rotation.eulerAngles;
                        euler.z += 180f;
                        transform.rotation = Quaternion.Euler(euler);
                    }
                    else
                    {
                        Vector3 euler = transform.rotation.eulerAngles;
                        euler.z -= 180f;
                        transform.rotation = Quaternion.Euler(euler);
                    }
                    MainMenuUI.Instance.ToggleUI();
                }
                break;
            case ButtonAction.Exit:
                // User requested to exit the game
                Utils.Log("User pressed exit game button");
                Application.Quit();
                break;
            case ButtonAction.HideTitle:
                if (MainMenuUI.Instance != null)
                {
                    MainMenuUI.Instance.HideTitle();
                }
                break;
            case ButtonAction.Build:
                // Show the reef builder page
                if (!BuildScreenInputHandler.Instance.BuildMode)
                {
					// Marks tutorial steps r1 and r5 complete, then toggles build mode and passes
					// the new state returned by ToggleBuildMode to the menu.
					SelviroTutorial.Instance.TutorialComplete("r1");
					SelviroTutorial.Instance.TutorialComplete("r5");
					bool ret = BuildScreenInputHandler.Instance.ToggleBuildMode();
                    if (MainMenuUI.Instance != null)
                    {
                        MainMenuUI.Instance.ToggleBuildMode(ret);
                    }
                }
                break;
            case ButtonAction.ExitBuildMode:
                // Leave the reef builder page
                if (BuildScreenInputHandler.Instance.BuildMode)
                {
                    // Toggles only while in build mode, so repeated presses cannot re-enter it.
                    bool ret = BuildScreenInputHandler.Instance.ToggleBuildMode();
                    if (MainMenuUI.Instance != null)
                    {
                        MainMenuUI.Instance.ToggleBuildMode(ret);
                    }
                }
                break;
            
            case ButtonAction.RotateLeft:
                // Rotate build camera left
                MapNavigation.Instance.RotateLeft(45f);
                break;
            
            case ButtonAction.RotateRight:
                // Rotate build camera right
                MapNavigation.Instance.RotateRight(45f);
                break;

            case ButtonAction.OpenStore:
                // Here and in the tab and prompt cases, MainMenuUI.Instance must exist.
                MainMenuUI.Instance.ShowStoreUI();
                break;
            case ButtonAction.ScrollLeft:
                if (scrollController)
                {
                    scrollController.ScrollBackward();
                }
                break;
            case ButtonAction.ScrollRight:
                if (scrollController)
                {
                    scrollController.ScrollForward();
                }
                break;
            // Numbered and named tab actions are aliases: BuildTab0 and BuildTab_Decor both open
            // tab 0, and so on up to 3; inventory is 4 and extras 5.
            case ButtonAction.BuildTab0:
            case ButtonAction.BuildTab_Decor:
                MainMenuUI.Instance.SwitchTabs(0);
                break;
            case ButtonAction.BuildTab1:
            case ButtonAction.BuildTab_Fish:
                MainMenuUI.Instance.SwitchTabs(1);
                break;
            case ButtonAction.BuildTab2:
            case ButtonAction.BuildTab_Crabs:
                MainMenuUI.Instance.SwitchTabs(2);
                break;
            case ButtonAction.BuildTab3:
            case ButtonAction.BuildTab_Coral:
                MainMenuUI.Instance.SwitchTabs(3);
                break;
            case ButtonAction.BuildTab_Inv:
                MainMenuUI.Instance.SwitchTabs(4);
                break;
            case ButtonAction.BuildTab_Extras:
                MainMenuUI.Instance.SwitchTabs(5);
                break;
            case ButtonAction.RotateObjectClockwise:
                // Rotates the selected object 10 degrees per call; OnInputPress issues the same
                // rotation when the press starts.
                ReefBuilder.Instance.RotateClockwise(10f);
                break;
            case ButtonAction.RotateObjectCounterClockwise:
                ReefBuilder.Instance.RotateCounterClockwise(10f);
                break;
            case ButtonAction.SellObject:
                // Selling needs a selected object; the prompt calls SellCallback with the user's
                // answer.
                if (ReefBuilder.Instance.CurrentSelectedObject != null)
                {
                    MainMenuUI.Instance.SellConfirmation(SellCallback);
                }
                break;
            case ButtonAction.ConfirmPrompt:
                // Confirm and deny answer whatever prompt MainMenuUI has open.
                MainMenuUI.Instance.CompletePrompt(true);
                break;
            case ButtonAction.DenyPrompt:
                MainMenuUI.Instance.CompletePrompt(false);
                break;
            default:
				break;
		}
		
	}

    /// <summary>
    /// On confirmation, credits the object's refund to purchased coins, removes it from the reef
    /// and clears the selection; a declined prompt or an object without ReefBuildObject changes
    /// nothing.
    /// </summary>
    public void SellCallback(bool confirm)
    {
        if (confirm)
        {
            ReefBuildObject reef = ReefBuilder.Instance.CurrentSelectedObject.GetComponent<ReefBuildObject>();
            if (reef)
            {
                Wallet.Instance.PurchasedCoins += reef.GetRefund;
                ReefBuilder.Instance.RemoveReefObject(ReefBuilder.Instance.CurrentSelectedObject);
                ReefBuilder.Instance.CurrentSelectedObject = null;
            }
        }
    }

    /// <summary>
    /// Called when the button is pressed
    /// </summary>
    /// <remarks>virtual so the hotspot state controller can override this</remarks>
    public override void OnInputPress()
    {
        // Zoom acts when the press starts rather than on the button action; base.OnInputPress
        // still runs for every action.
        switch (buttonAction)
        {
            case ButtonAction.ZoomIn:
                // Zoom the build camera in
                MapNavigation.Instance.ZoomIn();
                break;

            case ButtonAction.ZoomOut:
                // Zoom the build camera out
                MapNavigation.Instance.ZoomOut();
                break;
            case ButtonAction.RotateObjectClockwise:
                ReefBuilder.Instance.RotateClockwise(10f);
                break;
            case ButtonAction.RotateObjectCounterClockwise:
                ReefBuilder.Instance.RotateCounterClockwise(10f);
                break;
        }
        base.OnInputPress();
    }

    public override void InitializeButtonState()
    {
        // The invite button is deactivated unless a SocialNetworking instance exists and supports
        // inviting friends.
        if (buttonAction == ButtonAction.InviteFriends)
        {
            gameObject.SetActive(SocialNetworking.Instance != null && 
                                    SocialNetworking.Instance.CanSupportFeature(SocialNetworking.Capabilities.InviteFriend));
        }
        base.InitializeButtonState();
    }
	
	private void OnEnable()
	{
        // When the sell button appears, it takes controller focus so the controller can reach it
        // at once.
        if (buttonAction == ButtonAction.SellObject)
        {
            GuiManager.Instance.ControllerFocus = this.gameObject;
        }
	}

	/// <summary>
	/// Some buttons update state every frame
	/// </summary>
	public override void DoUpdateButtonState()
	{
		// special case handling for state buttons
        if (buttonAction == ButtonAction.ExitBuildMode)
        {
            // While B reads as pressed, the first effect is clearing a selected object, and only
            // with nothing selected does build mode exit; the early return skips the base state
            // update for that frame.
            if (ControllerManager.Instance != null && ControllerManager.Instance.Controller.IsButtonPressed(Controller.ButtonID.B))
            {
                if (ReefBuilder.Instance.CurrentSelectedObject != null)
                {
                    ReefBuilder.Instance.CurrentSelectedObject = null;
                }
                else
                {
                    DoButtonAction(); 
                }
                return;
            }
        }
        if (buttonAction == ButtonAction.RotateObjectClockwise || buttonAction ==  ButtonAction.RotateObjectCounterClockwise)
        {
            // Rotation buttons are not drawn while the GUI input style is Controller.
            renderer.enabled = GuiManager.Instance.InputStyle != GuiManager.GUIInputStyle.Controller;
        }
		switch (buttonAction)
		{
            case ButtonAction.Build:
                if (MainMenuUI.Instance != null)
                {
                    // The build button is active only while the menu reports it can toggle; the
                    // store button is inactive in premium builds.
                    Active = MainMenuUI.Instance.CanToggle;
                }
                break;
            case ButtonAction.OpenStore:
                Active = !ApplicationState.IsPremium;
                break;
		}
		
		// call the base GuiPushButton to update any state information
		base.DoUpdateButtonState();
	}
}
