/*
 * A push button whose inspector-chosen ButtonAction is dispatched to the game's singletons:
 * towers, the in-game store, the map camera, tutorials, and level loading. DoButtonAction runs on
 * a click. DoUpdateButtonState refreshes IsActive from the current TowerBuilder and the level
 * state. InitializeButtonState applies the level's build restrictions once. The hover and press
 * handlers preview builds and repeat camera rotation while the button is held. Buying always works
 * through GameCurrencyStore's current item: SetCurrentItem must be called before PurchaseSelected,
 * which then acts on that selection.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

[AddComponentMenu("User Interfaces/SelviRo/In-Game/Push Button")]
public class GamePushButton : PushButton 
{
	public enum ButtonAction {
		None,
		MainMenu,
		Options,
		UpgradeTower,
		SellTower,
		Buy,
		SpecialAttack1,
		SpecialAttack2,
		SpecialAttack3,
		ToggleCamera,
		CreateGrouper,
		CreateOctopus,
		CreatePuffer,
		UseLobsterTrap,
		RotateLeft,
		RotateRight,
		OpenStore,
		CloseStore,
		ZoomIn,
		ZoomOut,
		CreateLongnose,
		CreateLionfish,
		FishFrenzy,
		Continue,
		Replay,
		KeepSearching,
		MetaGameClose,
		MetaGameOpen,
		FinishSearching,
		EndGameNextTab,
		NextLevel,
		HomeReef,
	};
	
	/// <summary>
	/// Can be reset to None by InitializeButtonState when the level restricts it, after which every
	/// handler in this class treats the button as doing nothing.
	/// </summary>
	public ButtonAction buttonAction = ButtonAction.None;
	/// <summary>
	/// Becomes InactiveMaterial when the level restricts this button.
	/// </summary>
	public Material restrictedImage;

	#region InheritedPushButton
	
	/// <summary>
	/// A click on a build or special button only selects the item. The purchase happens here at
	/// once in one-click mode; otherwise it waits for a separate Buy button, whose case runs only
	/// when one-click mode is off. Either way, each purchase path fires once.
	/// </summary>
	public override void DoButtonAction()
	{
		switch ( this.buttonAction )
		{
		case ButtonAction.UpgradeTower:
		case ButtonAction.SellTower:
			// The upgrade or sale is selected and bought in one click, whatever the one-click
			// setting.
			GameCurrencyStore.Instance.SetCurrentItem(buttonAction);
			GameCurrencyStore.Instance.PurchaseSelected();
			// Ends the builder's hover preview once the upgrade or sale has gone through.
			if (TowerBuilder.Current)
			{
				TowerBuilder.Current.OnHoverEnd();
			}
			break;

		// SpecialAttack2 and SpecialAttack3 have no body of their own, so they fall through into
		// the build group below.
		case ButtonAction.SpecialAttack2:
		case ButtonAction.SpecialAttack3:
			
		case ButtonAction.CreateGrouper:
		case ButtonAction.CreateOctopus:
		case ButtonAction.CreatePuffer:
		case ButtonAction.UseLobsterTrap:
		case ButtonAction.CreateLongnose:
		case ButtonAction.CreateLionfish:
		case ButtonAction.FishFrenzy:
			GameCurrencyStore.Instance.SetCurrentItem(buttonAction);
			// Records the selection so the UI knows the last build item, even when nothing is
			// bought yet.
			UserInterface.Instance.SetLastBuildItem(buttonAction);
			if (GameState.Instance.OneClickBuy)
			{
				GameCurrencyStore.Instance.PurchaseSelected();
				// Lets the tutorial dialog be closed now that a purchase was made, then marks
				// tutorial steps as done.
				TutorialUI.Instance.DlgController.IsOkToClose = true;
				
				SelviroTutorial.Instance.TutorialComplete("c6");
				SelviroTutorial.Instance.TutorialComplete("m5");
				SelviroTutorial.Instance.TutorialComplete("t5");
				
				// The extra tutorial step is marked only when more than one Octopus object is
				// found in the scene.
				Octopus[] octopi = (Octopus[]) FindObjectsOfType(typeof(Octopus));
				if ( null != octopi && octopi.Length > 1 )
				{
					SelviroTutorial.Instance.TutorialComplete("tut7");
				}
			}
			break;

		case ButtonAction.Buy:
			// Only acts in two-step mode. In one-click mode the build buttons have already bought
			// the item, so Buy does nothing.
			if (!GameState.Instance.OneClickBuy)
			{
				GameCurrencyStore.Instance.PurchaseSelected();
				TutorialUI.Instance.DlgController.IsOkToClose = true;
				
				SelviroTutorial.Instance.TutorialComplete("c6");
				SelviroTutorial.Instance.TutorialComplete("m5");
				SelviroTutorial.Instance.TutorialComplete("t6");
				
				if (TowerBuilder.Current)
				{
					TowerBuilder.Current.OnHoverEnd();
				}
			}
			break;
			
		case ButtonAction.ToggleCamera:
			MapNavigation.Instance.Toggle3DState();
			break;
				
		case ButtonAction.MainMenu:
			this.LoadMenu();
			break;

		case ButtonAction.HomeReef:
			this.LoadReef();
			break;
			
		case ButtonAction.RotateLeft:
			// A single tap turns the map by 90 degrees. While the button is held and repeating,
			// OnInputPress turns it by 10 degrees per repeat instead.
			if (DidRepeat == false)
			{
				MapNavigation.Instance.RotateLeft(90.0f);
			}
			break;
						
		case ButtonAction.RotateRight:
			if (DidRepeat == false)
			{
				MapNavigation.Instance.RotateRight(90.0f);
			}
			break;
			
		case ButtonAction.OpenStore:
			// The game is paused before the store UI is shown.
			GameState.Instance.PauseGame = true;
			UserInterface.Instance.ShowStoreUI();
			break;
		
		case ButtonAction.Replay:
			// Reloads the scene that is running now, which restarts the current level.
			LevelLoader.Instance.LoadLevel(Application.loadedLevelName, 0.5f);
			break;
		
		case ButtonAction.Continue:
			break;
		
		case ButtonAction.KeepSearching:
			LevelState.Instance.KeepSearching();
			break;
		
		case ButtonAction.MetaGameClose:
			UserInterface.Instance.HideMetaGameProgress();
			break;
		
		case ButtonAction.MetaGameOpen:
			UserInterface.Instance.ShowMetaGameProgress();
			break;
		
		case ButtonAction.FinishSearching:
			UserInterface.Instance.ShowEndGameMetaUI();
			break;
		
		// Goes back to level select exactly as MainMenu does.
		case ButtonAction.EndGameNextTab:
			this.LoadMenu();
			break;
		
		case ButtonAction.NextLevel:
			break;
		
		default:
			break;
		}
	}
		
	
	/// <summary>
	/// Returns before either switch when there is no TowerBuilder, so in that case even
	/// FinishSearching keeps its old IsActive.
	/// </summary>
	public override void DoUpdateButtonState() 
	{
		if (null == TowerBuilder.Current)
			return;
		
		switch ( buttonAction )
		{
		case ButtonAction.CreateGrouper:
			IsActive = TowerBuilder.Current.CanBuildTower(Tower.TowerType.Grouper);
			break;
			
		case ButtonAction.CreateOctopus:
			IsActive = TowerBuilder.Current.CanBuildTower(Tower.TowerType.Octopus);
			break;
			
		case ButtonAction.CreatePuffer:
			IsActive = TowerBuilder.Current.CanBuildTower(Tower.TowerType.Puffer);
			break;
		
		case ButtonAction.CreateLongnose:
			IsActive = TowerBuilder.Current.CanBuildTower(Tower.TowerType.Longnose);
			break;
			
		case ButtonAction.CreateLionfish:
			IsActive = TowerBuilder.Current.CanBuildTower(Tower.TowerType.Lionfish);
			break;
			
		case ButtonAction.SpecialAttack2:	
			// The null check short-circuits, so with no tower selected the special button is
			// inactive and CanCastSpecial is not called.
			IsActive = TowerBuilder.Current.currentTower != null && TowerBuilder.Current.CanCastSpecial(TowerBuilder.Current.currentTower.TypeOfTower, 2);
			break;

		case ButtonAction.SpecialAttack3:
			IsActive = TowerBuilder.Current.currentTower != null && TowerBuilder.Current.CanCastSpecial(TowerBuilder.Current.currentTower.TypeOfTower, 3);
			break;
		
		case ButtonAction.UpgradeTower:
			// Upgrade is clickable only if it is possible without purchased coins. When purchased
			// coins would be needed, the renderer is hidden. The last call leaves the GameObject
			// itself active whatever SetObjectActive did to it.
			IsActive = (TowerBuilder.Current.CanUpgradeTower() && !TowerBuilder.Current.UpgradeNeedsPurchasedCoins());
			renderer.enabled = !TowerBuilder.Current.UpgradeNeedsPurchasedCoins();
			Utils.SetObjectActive(gameObject, renderer.enabled, true);
			gameObject.SetActive(true);
			
			break;
		}
		
		switch(buttonAction)
		{
		case ButtonAction.FinishSearching:
			// Finish is clickable only while the level state is SearchingReef.
			IsActive = LevelState.Instance.state == LevelState.State.SearchingReef;
			break;
		}
	}

	/// <summary>
	/// Reads the level's Restrictions sub-database, where a missing key counts as allowed (default
	/// true). Without that sub-database, IsActive is left as it was and no action is cleared.
	/// </summary>
	public override void InitializeButtonState()
	{
		Database restrictions = GameState.Instance.CurrentLevelDB.GetSubDB("Restrictions");
		
		if(restrictions != null)
		{
			switch(buttonAction)
			{
			case ButtonAction.CreateGrouper:
				IsActive = restrictions.GetBoolValue("grouper", true);
				break;
			case ButtonAction.CreateOctopus:
				IsActive = restrictions.GetBoolValue("octopus", true);
				break;
			case ButtonAction.CreateLionfish:
				IsActive = restrictions.GetBoolValue("lionfish", true);
				break;
			case ButtonAction.CreatePuffer:
				IsActive = restrictions.GetBoolValue("puffer", true);
				break;
			case ButtonAction.CreateLongnose:
				IsActive = restrictions.GetBoolValue("longnose", true);
				break;
					
			
			}
			
			// Checked for every action, not only the build ones. Any button inactive at this point
			// loses its action and shows restrictedImage.
			if(!IsActive)
			{
				buttonAction = ButtonAction.None;
				InactiveMaterial = restrictedImage;	
			}
		}
		
		// Applies materials after the possible switch to restrictedImage, then lets the base class
		// finish initialising.
		MaterialChange();
		
		base.InitializeButtonState();
	}

	
	#endregion

	
	#region Hover and Input Handlers
	
	/// <summary>
	/// Previews a build or special item only while a dialog is open. In one-click mode, an item
	/// that cannot be bought is not previewed, and the previous selection is restored. A null item
	/// is still previewed.
	/// </summary>
	public override void OnHoverStart()
	{
		base.OnHoverStart();
	
		switch( buttonAction )
		{
		case GamePushButton.ButtonAction.UpgradeTower:
		case GamePushButton.ButtonAction.SpecialAttack2:
		case GamePushButton.ButtonAction.SpecialAttack3:
		case GamePushButton.ButtonAction.CreateGrouper:
		case GamePushButton.ButtonAction.CreateOctopus:
		case GamePushButton.ButtonAction.CreatePuffer:
		case GamePushButton.ButtonAction.UseLobsterTrap:
		case GamePushButton.ButtonAction.CreateLongnose:
		case GamePushButton.ButtonAction.CreateLionfish:
		case GamePushButton.ButtonAction.FishFrenzy:
			
			// start hovering, but also check if dialog is open
			if ( DialogController.IsADialogOpen )
			{
				ButtonAction previousButton = GameCurrencyStore.Instance.CurrentButton;
				GameCurrencyStore.Instance.SetCurrentItem(buttonAction);
				if (GameState.Instance.OneClickBuy) 	// check for one click purchase
				{	
					InGameStoreItem item = GameCurrencyStore.Instance.CurrentItem;
					if (item != null && !item.CanPurchaseItem)	// can't buy it, don't preview it
					{
						GameCurrencyStore.Instance.SetCurrentItem(previousButton);
						// Leaves the switch, which skips the preview below.
						break;
					}
				}
				
				// The preview needs a TowerBuilder. Without one, the store selection made above
				// stays changed.
				if (TowerBuilder.Current)
				{
					UserInterface.Instance.SetLastBuildItem(buttonAction);
					TowerBuilder.Current.OnHoverEnter(buttonAction);
				}
			}
			break;
		}
	}
	
	
	public override void OnHoverEnd()
	{
		base.OnHoverEnd();
	}
	
	
	/// <summary>
	/// Zoom acts on every press event this handler receives, while rotation here acts only on
	/// repeats (10 degrees). The base handler runs after the action.
	/// </summary>
	public override void OnInputPress() 
	{
		switch ( buttonAction )
		{
		case GamePushButton.ButtonAction.ZoomIn:
			MapNavigation.Instance.ZoomIn();
			break;
			
		case GamePushButton.ButtonAction.ZoomOut:
			MapNavigation.Instance.ZoomOut();
			break;	
		
		case GamePushButton.ButtonAction.RotateLeft:
			if (DidRepeat)
			{
				MapNavigation.Instance.RotateLeft(10.0f);
			}
			break;
						
		case GamePushButton.ButtonAction.RotateRight:
			if (DidRepeat)
			{
				MapNavigation.Instance.RotateRight(10.0f);
			}
			break;
		}
		
		base.OnInputPress();
	}
	#endregion
	
	
	
	#region Button Action Handling
	
	/// <summary>
	/// Closes the dialog this button sits in and removes any EndGameUI component. It updates flag
	/// state only when a LevelState exists, then loads the SelectLevel scene.
	/// </summary>
	private void LoadMenu()
	{
		DialogController.CloseParentDialog(gameObject);
		EndGameUI endEGameUI = FindObjectOfType( typeof(EndGameUI) ) as EndGameUI;
		if ( null != endEGameUI )
		{
			DestroyObject( endEGameUI );
		}
		
		if ( null != LevelState.Instance )
		{
			LevelState.Instance.UpdateFlagState();
		}
		LevelLoader.Instance.LoadLevel("SelectLevel", 0.5f);
	}
	
	/// <summary>
	/// Same steps as LoadMenu, but loads the MainMenu scene.
	/// </summary>
	private void LoadReef()
	{
		DialogController.CloseParentDialog(gameObject);
		EndGameUI endEGameUI = FindObjectOfType( typeof(EndGameUI) ) as EndGameUI;
		if ( null != endEGameUI )
		{
			DestroyObject( endEGameUI );
		}
		
		if ( null != LevelState.Instance )
		{
			LevelState.Instance.UpdateFlagState();
		}
		LevelLoader.Instance.LoadLevel("MainMenu", 0.5f);
	}
	
	#endregion
}
