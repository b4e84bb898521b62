/*
 * Runs the in-game-currency shop for towers and power-ups. It builds a fixed set of priced items
 * from the store database and registers them with the global store. A button action goes into
 * SetCurrentItem, which combines it with the selected tower's type and stage to choose one item
 * and then refreshes the open purchase bar. PurchaseSelected and CanPurchaseSelected act on that
 * chosen item. PurchaseSuccessful takes a bought item, uses its product ID to create, upgrade,
 * sell or fire a special on the current tower, and then charges or credits the wallet.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds 42 items: each of the five tower types has three stage items, three sell items and two
/// special items, which gives 40, and there is one crab trap and one feeding frenzy. Every field is
/// filled once by SetUpStore, and the single shared instance comes from Instance.
/// </summary>
public class GameCurrencyStore
{
	// Store items
	private InGameStoreItem currentItem;
	
	/// <summary>
	/// The stage items for a tower type take their prices from the keys cost1, cost2 and cost3 of
	/// that type's sub-database. Stage 1 is picked by the Create actions, and stages 2 and 3 are
	/// picked as upgrades from the tower's current RealStage.
	/// </summary>
	private InGameStoreItem octopus1;
	private InGameStoreItem octopus2;
	private InGameStoreItem octopus3;
	
	/// <summary>
	/// The sell items take their amounts from sellback1 to sellback3. SetCurrentItem picks the one
	/// that matches the tower's current stage, and PurchaseSuccessful adds its price to the wallet
	/// instead of spending it.
	/// </summary>
	private InGameStoreItem octopusSell1;
	private InGameStoreItem octopusSell2;
	private InGameStoreItem octopusSell3;
	
	/// <summary>
	/// The numbering is off by one from the product IDs: octopusSpecial1 carries product ID
	/// "OctopusSpecial2" and the key specialattackcost2, while octopusSpecial2 carries
	/// "OctopusSpecial3" and specialattackcost3. The other four tower types use the same pattern.
	/// </summary>
	private InGameStoreItem octopusSpecial1;
	private InGameStoreItem octopusSpecial2;
	
	
	private InGameStoreItem puffer1;
	private InGameStoreItem puffer2;
	private InGameStoreItem puffer3;
	
	private InGameStoreItem pufferSell1;
	private InGameStoreItem pufferSell2;
	private InGameStoreItem pufferSell3;
	
	private InGameStoreItem pufferSpecial1;
	private InGameStoreItem pufferSpecial2;
	
	
	private InGameStoreItem grouper1;
	private InGameStoreItem grouper2;
	private InGameStoreItem grouper3;
	
	private InGameStoreItem grouperSell1;
	private InGameStoreItem grouperSell2;
	private InGameStoreItem grouperSell3;
	
	private InGameStoreItem grouperSpecial1;
	private InGameStoreItem grouperSpecial2;
	
	private InGameStoreItem longnose1;
	private InGameStoreItem longnose2;
	private InGameStoreItem longnose3;
	
	private InGameStoreItem longnoseSell1;
	private InGameStoreItem longnoseSell2;
	private InGameStoreItem longnoseSell3;
	
	private InGameStoreItem longnoseSpecial1;
	private InGameStoreItem longnoseSpecial2;
	
	private InGameStoreItem lionfish1;
	private InGameStoreItem lionfish2;
	private InGameStoreItem lionfish3;
	
	private InGameStoreItem lionfishSell1;
	private InGameStoreItem lionfishSell2;
	private InGameStoreItem lionfishSell3;
	
	private InGameStoreItem lionfishSpecial1;
	private InGameStoreItem lionfishSpecial2;
	
	/// <summary>
	/// The crab trap and feeding frenzy items are each priced from a single "cost" key.
	/// SetCurrentItem picks them without looking at any selected tower.
	/// </summary>
	private InGameStoreItem crabTrap;
	
	private InGameStoreItem feedingFrenzy;

	/// <summary>
	/// SetCurrentItem records this first, before any item is matched, so it holds the last action
	/// that was pressed even when that action chose no item or logged an error.
	/// </summary>
	private GamePushButton.ButtonAction currentButton;
	
	// Singleton
	static private GameCurrencyStore m_store;
	
	/// <summary>
	/// A direct new leaves every item field null, because only the Instance getter goes on to call
	/// SetUpStore.
	/// </summary>
	public GameCurrencyStore ()
	{
	
	}
	
	/// <summary>
	/// Built lazily on first access. Because SetUpStore reads GameState.Instance.StoreDB and writes
	/// to Store.Instance, both must be ready before this getter is first used. Every later access
	/// returns the same object without rebuilding it.
	/// </summary>
	static public GameCurrencyStore Instance
	{
		get
		{
			if (m_store != null)
			return m_store;
		
			m_store = new GameCurrencyStore ();
			m_store.SetUpStore ();
			return m_store;
		}
	}
	
	/// <summary>
	/// Returns the item chosen by the last SetCurrentItem, or null if no action has matched yet.
	/// </summary>
	public InGameStoreItem CurrentItem
	{
		get {
			return currentItem;
		}	
	}
	
	public GamePushButton.ButtonAction CurrentButton
	{
		get { return currentButton; }	
	}
	
	/// <summary>
	/// Applies the effect of a bought item and settles the wallet for it. The switch works only on
	/// the item's ProductID string, so an item whose ID matches no case does nothing to a tower but
	/// is still charged below. The purchase info bar is hidden at the end in every case.
	/// </summary>
	public void PurchaseSuccessful (InGameStoreItem item)
	{
		// Decides the direction of the wallet change further down: false means the price is spent,
		// and true means it is credited.
		bool sell = false;
		Utils.Log ("Purchase Successful: " + item.ProductID);
		switch (item.ProductID)
		{
			// Particular Tower Purchase Success
		case "Octopus1":
			// Each tower action is skipped when TowerBuilder.Current is null, but the wallet is
			// still charged for the item afterwards.
			if ( TowerBuilder.Current != null)
				TowerBuilder.Current.CreateTower (Tower.TowerType.Octopus );
			
			break;
		case "Puffer1":
			if (TowerBuilder.Current != null)
				TowerBuilder.Current.CreateTower (Tower.TowerType.Puffer);
			
			break;
		case "Grouper1":
			if (TowerBuilder.Current != null)
				TowerBuilder.Current.CreateTower (Tower.TowerType.Grouper);
			
			break;
		case "Longnose1":
			if (TowerBuilder.Current != null)
				TowerBuilder.Current.CreateTower (Tower.TowerType.Longnose);
			
			break;
		case "Lionfish1":
			if (TowerBuilder.Current != null)
				TowerBuilder.Current.CreateTower (Tower.TowerType.Lionfish );
			
			break;
		// Every stage 2 and stage 3 ID makes the same parameterless UpgradeTower call, so the
		// tower builder, not this ID, decides which stage comes next.
		case "Octopus2":
		case "Octopus3":
		case "Puffer2":
		case "Puffer3":
		case "Grouper2":
		case "Grouper3":
		case "Longnose2":
		case "Longnose3":
		case "Lionfish2":
		case "Lionfish3":
			if (TowerBuilder.Current != null)
				TowerBuilder.Current.UpgradeTower ();
			break;
			
		// All fifteen sell IDs share one path: sell the current tower and mark the transaction as
		// a credit.
		case "OctopusSell1":
		case "OctopusSell2":
		case "OctopusSell3":
		case "PufferSell1":
		case "PufferSell2":
		case "PufferSell3":
		case "GrouperSell1":
		case "GrouperSell2":
		case "GrouperSell3":
		case "LionfishSell1":
		case "LionfishSell2":
		case "LionfishSell3":
		case "LongnoseSell1":
		case "LongnoseSell2":
		case "LongnoseSell3":
			if (TowerBuilder.Current != null)
				TowerBuilder.Current.SellTower ();
			// This is set even when no TowerBuilder exists, so the price is credited whether or
			// not a tower was actually sold.
			sell = true;
			break;
		// These IDs belong to the fields named Special1. For example, buying pufferSpecial1, whose
		// ID is "PufferSpecial2", calls SpecialAttack(2).
		case "OctopusSpecial2":
		case "PufferSpecial2":
		case "GrouperSpecial2":
		case "LongnoseSpecial2":
		case "LionfishSpecial2":
			if ( TowerBuilder.Current != null)
				TowerBuilder.Current.SpecialAttack (2);
			break;
		case "OctopusSpecial3":
		case "PufferSpecial3":
		case "GrouperSpecial3":
		case "LongnoseSpecial3":
		case "LionfishSpecial3":
			TowerBuilder.Current.SpecialAttack (3);
			break;
		// The crab trap and feeding frenzy only write a log line here. The wallet is still charged
		// for them below.
		case "CrabTrap":
			Debug.Log ("Drop Trap");
			break;
		case "FeedingFrenzy":
			Debug.Log ("Feeding Frenzy");
			break;
		}
		
		// Charge or credit the wallet
		if (!UserPreferences.Instance.GodMode && !sell)
		{
			// Takes the full item price. For example, Octopus1 with cost1 set to 100 results in
			// Spend(100). This step is skipped while GodMode is on.
			Wallet.Instance.Spend (item.GetPrice);
		}
		else if (sell)
		{
			// Selling credits the price no matter what GodMode is. For example, GrouperSell2 with
			// sellback2 set to 60 adds 60 in-game coins.
			Wallet.Instance.InGameCoins += item.GetPrice;
		}
		
		// Hide current info bar
		PurchaseInfoBar.Instance.Hide();	
	}
	
	/// <summary>
	/// Turns a button action into the item to offer. Create, trap and frenzy actions map straight
	/// to a fixed item. Upgrade, sell and special actions need the tower on the selected object and
	/// pick an item by the tower's TypeOfTower and RealStage. The open build context's purchase bar
	/// is refreshed afterwards in every case, including the error paths.
	/// </summary>
	public void SetCurrentItem (GamePushButton.ButtonAction action)
	{
		// Both stay null when nothing is selected or the selected object has no TowerBuilder, and
		// the tower-dependent cases below check for that.
		TowerBuilder tower = null;
		Tower t = null;
		
		// Store currently selected button
		currentButton = action;
		
		// The selection is tested before asking it for a TowerBuilder component, so an empty
		// selection leaves tower as null.
		if (LevelState.Instance.GetSelectedObject ())
			tower = LevelState.Instance.GetSelectedObject ().GetComponent (typeof (TowerBuilder)) as TowerBuilder;
		
		// The tower comes from the builder's currentTower, and it can still be null when the
		// builder has no tower on it.
		if ( tower != null)
			t = tower.currentTower;
		
		switch (action)
		{
		// Creating a tower always offers the stage 1 item of that type, whatever is selected.
		case GamePushButton.ButtonAction.CreateGrouper:
			currentItem = grouper1;
			break;
		case GamePushButton.ButtonAction.CreateOctopus:
			currentItem = octopus1;
			break;
		case GamePushButton.ButtonAction.CreatePuffer:
			currentItem = puffer1;
			break;
		case GamePushButton.ButtonAction.CreateLionfish:
			currentItem = lionfish1;
			break;
		case GamePushButton.ButtonAction.CreateLongnose:
			currentItem = longnose1;
			break;
		case GamePushButton.ButtonAction.UpgradeTower:
			// Only stages 1 and 2 can be upgraded. A stage 3 tower, or no tower at all, logs an
			// error and leaves the previous currentItem in place.
			if (t == null ||(t.RealStage != 1 && t.RealStage != 2))
			{
				Debug.LogError ("Error upgrading tower, tower is null or stage is not valid.");
				break;
			}
			
			Utils.Log ("Upgrade tower: " + t.TypeOfTower);
			// A series of separate checks, one per tower type. Each assignment breaks out of the
			// switch. For example, a Puffer at RealStage 2 gets past the Octopus block and lands
			// on puffer3, which is priced from the puffer cost3 key.
			if (t.TypeOfTower == Tower.TowerType.Octopus)
			{
				if ( t.RealStage == 1)
				{
					currentItem = octopus2;	// Upgrade to stage 2
					break;
				}
				
				if ( t.RealStage == 2)
				{
					currentItem = octopus3;	// Upgrade to stage 3
					break;
				}
			}
			if (t.TypeOfTower == Tower.TowerType.Puffer)
			{
				if ( t.RealStage == 1)
				{
					currentItem = puffer2;	// Upgrade to stage 2
					break;
				}
				
				if (t.RealStage == 2)
				{
					currentItem = puffer3;	// Upgrade to stage 3
					break;
				}
				
			}
			if ( t.TypeOfTower == Tower.TowerType.Grouper)
			{
				if (t.RealStage == 1)
				{
					currentItem = grouper2;	// Upgrade to stage 2
					break;
				}
				
				if (t.RealStage == 2)
				{
					currentItem = grouper3;	// Upgrade to stage 3
					break;
				}
			}
			if (t.TypeOfTower == Tower.TowerType.Longnose)
			{
				if (t.RealStage == 1)
				{
					currentItem = longnose2;	// Upgrade to stage 2
					break;
				}
				
				if (t.RealStage == 2)
				{
					currentItem = longnose3;	// Upgrade to stage 3
					break;
				}
			}
			if (t.TypeOfTower == Tower.TowerType.Lionfish)
			{
				if (t.RealStage == 1)
				{
					currentItem = lionfish2;	// Upgrade to stage 2
					break;
				}
				
				if (t.RealStage == 2)
				{
					currentItem = lionfish3;	// Upgrade to stage 3
					break;
				}
			}
			// Reached when the type matches none of the five blocks, in which case currentItem is
			// left unchanged.
			break;
		case GamePushButton.ButtonAction.SellTower:
			// Selling needs a tower but accepts any stage. Only stages 1 to 3 assign an item, so
			// any other RealStage leaves currentItem unchanged.
			if (t == null)
				{
				Debug.LogError ("Error selling tower, tower is null");
				break;	
				}
			// The sell item follows the current stage. For example, a Grouper at RealStage 3 gets
			// grouperSell3, so the credit comes from its sellback3 value.
			if (t.TypeOfTower == Tower.TowerType.Octopus)
			{
				if ( t.RealStage == 1)
					currentItem = octopusSell1;
				else if ( t.RealStage == 2)
					currentItem = octopusSell2;
				else if ( t.RealStage == 3)
					currentItem = octopusSell3;
			}
			if (t.TypeOfTower == Tower.TowerType.Puffer)
			{
				if ( t.RealStage == 1)
					currentItem = pufferSell1;
				else if (t.RealStage == 2)
					currentItem = pufferSell2;
				else if (t.RealStage == 3)
					currentItem = pufferSell3;
			}
			if ( t.TypeOfTower == Tower.TowerType.Grouper)
			{	
				if ( t.RealStage == 1)
					currentItem = grouperSell1;
				else if (t.RealStage == 2)
					currentItem = grouperSell2;
				else if (t.RealStage == 3)
					currentItem = grouperSell3;
			}
			if ( t.TypeOfTower == Tower.TowerType.Lionfish)
			{
				if ( t.RealStage == 1)
					currentItem = lionfishSell1;
				else if (t.RealStage == 2)
					currentItem = lionfishSell2;
				else if (t.RealStage == 3)
					currentItem = lionfishSell3;
			}
			if ( t.TypeOfTower == Tower.TowerType.Longnose)
			{
				if ( t.RealStage == 1)
					currentItem = longnoseSell1;
				else if (t.RealStage == 2)
					currentItem = longnoseSell2;
				else if (t.RealStage == 3)
					currentItem = longnoseSell3;
			}
			break;
		case GamePushButton.ButtonAction.SpecialAttack2:
			// Maps to the Special1 fields, whose product IDs end in 2. For example, a selected
			// Lionfish gets lionfishSpecial1 with ID "LionfishSpecial2".
			if (t == null)
			{
				Debug.LogError ("Error using special, tower is null.");
				break;	
			}
			if ( t.TypeOfTower == Tower.TowerType.Octopus)
			{
				currentItem = octopusSpecial1;
			}
			if ( t.TypeOfTower == Tower.TowerType.Puffer)
			{
				currentItem = pufferSpecial1; // Special Attack 2
			}
			if (t.TypeOfTower == Tower.TowerType.Grouper)
			{
				currentItem = grouperSpecial1;
			}
			if (t.TypeOfTower == Tower.TowerType.Lionfish)
			{
				currentItem = lionfishSpecial1;
			}
			if (t.TypeOfTower == Tower.TowerType.Longnose)
			{
				currentItem = longnoseSpecial1;
			}
			break;
		case GamePushButton.ButtonAction.SpecialAttack3:
			// Maps to the Special2 fields, whose product IDs end in 3 and which are priced from
			// specialattackcost3.
			if ( t == null)
			{
				Debug.LogError ("Error using special, tower is null.");
				break;	
			}
			if ( t.TypeOfTower == Tower.TowerType.Octopus)
			{
				currentItem = octopusSpecial2;
			}
			if ( t.TypeOfTower == Tower.TowerType.Puffer)
			{
				currentItem = pufferSpecial2; // Special Attack 3
			}
			if (t.TypeOfTower == Tower.TowerType.Grouper)
			{
				currentItem = grouperSpecial2;
			}
			if (t.TypeOfTower == Tower.TowerType.Lionfish)
			{
				currentItem = lionfishSpecial2;
			}
			if (t.TypeOfTower == Tower.TowerType.Longnose)
			{
				currentItem = longnoseSpecial2;
			}
			break;
		// This action name differs from the item it selects: it picks the crabTrap item.
		case GamePushButton.ButtonAction.UseLobsterTrap:
			currentItem = crabTrap;
			break;
		// The FishFrenzy action selects the feedingFrenzy item.
		case GamePushButton.ButtonAction.FishFrenzy:
			currentItem = feedingFrenzy;
			break;
		}
		
		// Update the current open context menu
		if (UserInterface.Instance.CurrentBuildContext != null)
		{
			// Runs after every action so that a purchase bar already open on the build context can
			// show the item just chosen. When nothing is open, nothing is refreshed.
			PurchaseInfoBar b = UserInterface.Instance.CurrentBuildContext.GetComponent (typeof (PurchaseInfoBar)) as PurchaseInfoBar;
			if (b)
			{
				b.UpdateData ();
			}
		}
	
	}
	
	/// <summary>
	/// Expects SetCurrentItem to have chosen an item first, and leaves the purchase to that item
	/// only when its own CanPurchaseItem check allows it.
	/// </summary>
	public void PurchaseSelected ()
	{
		if (currentItem.CanPurchaseItem)
			currentItem.PurchaseItem ();
	}
	
	/// <summary>
	/// Returns false before any item has been chosen. Otherwise it passes on the chosen item's own
	/// answer.
	/// </summary>
	public bool CanPurchaseSelected ()
	{
		if (currentItem == null)
			return false;
		
		return currentItem.CanPurchaseItem;
	}
	
	private static Dictionary <string, int> fz;
	
	/// <summary>
	/// Builds every item from GameState.Instance.StoreDB, using one sub-database per tower type
	/// plus "crabtrap" and "feedingfrenzy". Each price is read twice with the same key: once turned
	/// into a string and once as the number. All 42 items are then added to Store.Instance.
	/// Instance runs this only once, which keeps items from being registered twice.
	/// </summary>
	private void SetUpStore ()
	{
		
		// Octopus Cost 1
		octopus1 = new InGameStoreItem (
			1,
			"Octopus1", 
			"Octopus Stage 1",
			"octopusdescription",
			GameState.Instance.StoreDB.GetSubDB ("octopus", false).GetIntValue ("cost1", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("octopus", false).GetIntValue ("cost1", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency );
		
		// Octopus Cost 2 (upgrade to Stage 2)
		octopus2 = new InGameStoreItem (
			1,
			"Octopus2", 
			"Octopus Stage 2",
			"octopusdescription",
			GameState.Instance.StoreDB.GetSubDB ("octopus", false).GetIntValue ("cost2", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("octopus", false).GetIntValue ("cost2", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency);
		
		// Octopus Cost 3 (upgrade from 2 to 3)
		octopus3 = new InGameStoreItem (
			1,
			"Octopus3", 
			"Octopus Stage 3",
			"octopusdescription",
			GameState.Instance.StoreDB.GetSubDB ("octopus", false).GetIntValue ("cost3", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("octopus", false).GetIntValue ("cost3", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency );
		
		// Sell 1
		octopusSell1 = new InGameStoreItem (
			1,
			"OctopusSell1",
			"Octopus Sell Stage 1",
			"selldescription",
			GameState.Instance.StoreDB.GetSubDB ("octopus", false).GetIntValue ("sellback1", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("octopus", false).GetIntValue ("sellback1", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency);
		
		// Sell 2
		octopusSell2 = new InGameStoreItem (
			1,
			"OctopusSell2",
			"Octopus Sell Stage 2",
			"selldescription",
			GameState.Instance.StoreDB.GetSubDB ("octopus", false).GetIntValue ("sellback2", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("octopus", false).GetIntValue ("sellback2", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency );
		
		// Sell 3
		octopusSell3 = new InGameStoreItem (
			1,
			"OctopusSell3",
			"Octopus Sell Stage 3",
			"selldescription",
			GameState.Instance.StoreDB.GetSubDB ("octopus", false).GetIntValue ("sellback3", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("octopus", false).GetIntValue ("sellback3", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency);
		
		// Octopus Special 2
		octopusSpecial1 = new InGameStoreItem (
			1,
			"OctopusSpecial2", 
			"Octopus Special 2",
			"octopusspecial2description",
			GameState.Instance.StoreDB.GetSubDB ("octopus", false).GetIntValue ("specialattackcost2", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("octopus", false).GetIntValue ("specialattackcost2", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency );
		
		// Octopus Special 3
		octopusSpecial2 = new InGameStoreItem (
			1,
			"OctopusSpecial3", 
			"Octopus Special 3",
			"octopusspecial3description",
			GameState.Instance.StoreDB.GetSubDB ("octopus", false).GetIntValue ("specialattackcost3", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("octopus", false).GetIntValue ("specialattackcost3", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency);
		
		// Puffer Cost 1
		puffer1 = new InGameStoreItem (
			1,
			"Puffer1", 
			"Puffer Stage 1",
			"pufferdescription",
			GameState.Instance.StoreDB.GetSubDB ("puffer", false).GetIntValue ("cost1", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("puffer", false).GetIntValue ("cost1", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency );
		
		// Puffer Cost 2
		puffer2 = new InGameStoreItem (
			1,
			"Puffer2", 
			"Puffer Stage 2",
			"pufferdescription",
			GameState.Instance.StoreDB.GetSubDB ("puffer", false).GetIntValue ("cost2", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("puffer", false).GetIntValue ("cost2", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency);
		
		// Puffer Cost 3
		puffer3 = new InGameStoreItem (
			1,
			"Puffer3", 
			"Puffer Stage 3",
			"pufferdescription",
			GameState.Instance.StoreDB.GetSubDB ("puffer", false).GetIntValue ("cost3", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("puffer", false).GetIntValue ("cost3", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency );
		
		// Puffer Sell 1
		pufferSell1 = new InGameStoreItem (
			1,
			"PufferSell1",
			"Puffer Sell Stage 1",
			"selldescription",
			GameState.Instance.StoreDB.GetSubDB ("puffer", false).GetIntValue ("sellback1", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("puffer", false).GetIntValue ("sellback1", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency);
		
		// Puffer Sell 2
		pufferSell2 = new InGameStoreItem (
			1,
			"PufferSell2",
			"Puffer Sell Stage 2",
			"selldescription",
			GameState.Instance.StoreDB.GetSubDB ("puffer", false).GetIntValue ("sellback2", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("puffer", false).GetIntValue ("sellback2", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency );
		
		// Puffer Sell 3
		pufferSell3 = new InGameStoreItem (
			1,
			"PufferSell3",
			"Puffer Sell Stage 3",
			"selldescription",
			GameState.Instance.StoreDB.GetSubDB ("puffer", false).GetIntValue ("sellback3", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("puffer", false).GetIntValue ("sellback3", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency);
		
		// Puffer Special 2
		pufferSpecial1 = new InGameStoreItem(
			1,
			"PufferSpecial2", 
			"Puffer Special 2",
			"pufferspecial2description",
			GameState.Instance.StoreDB.GetSubDB ("puffer", false).GetIntValue ("specialattackcost2", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("puffer", false).GetIntValue ("specialattackcost2", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency );
		
		// Puffer Special 3
		pufferSpecial2 = new InGameStoreItem (
			1,
			"PufferSpecial3", 
			"Puffer Special 3",
			"pufferspecial3description",
			GameState.Instance.StoreDB.GetSubDB ("puffer", false).GetIntValue ("specialattackcost3", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("puffer", false).GetIntValue ("specialattackcost3", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency );
		
		// Grouper Cost 1
		grouper1 = new InGameStoreItem (
			1,
			"Grouper1", 
			"Grouper Stage 1",
			"grouperdescription",
			GameState.Instance.StoreDB.GetSubDB ("grouper", false).GetIntValue ("cost1", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("grouper", false).GetIntValue ("cost1", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency );
		
		// Grouper Cost 2
		grouper2 = new InGameStoreItem (
			1,
			"Grouper2", 
			"Grouper Stage 2",
			"grouperdescription",
			GameState.Instance.StoreDB.GetSubDB ("grouper", false).GetIntValue ("cost2", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("grouper", false).GetIntValue ("cost2", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency);
		
		// Grouper Cost 3
		grouper3 = new InGameStoreItem (
			1,
			"Grouper3", 
			"Grouper Stage 3",
			"grouperdescription",
			GameState.Instance.StoreDB.GetSubDB ("grouper", false).GetIntValue ("cost3", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("grouper", false).GetIntValue ("cost3", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency );
		
		// Grouper Sell 1
		grouperSell1 = new InGameStoreItem (
			1,
			"GrouperSell1",
			"Grouper Sell Stage 1",
			"selldescription",
			GameState.Instance.StoreDB.GetSubDB ("grouper", false).GetIntValue ("sellback1", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("grouper", false).GetIntValue ("sellback1", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency);
		
		// Grouper Sell 2
		grouperSell2 = new InGameStoreItem (
			1,
			"GrouperSell2",
			"Grouper Sell Stage 2",
			"selldescription",
			GameState.Instance.StoreDB.GetSubDB ("grouper", false).GetIntValue ("sellback2", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("grouper", false).GetIntValue ("sellback2", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency );
		
		// Grouper Sell 3
		grouperSell3 = new InGameStoreItem (
			1,
			"GrouperSell3",
			"Grouper Sell Stage 3",
			"selldescription",
			GameState.Instance.StoreDB.GetSubDB ("grouper", false).GetIntValue ("sellback3", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("grouper", false).GetIntValue ("sellback3", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency);
		
		// Grouper Special 2
		grouperSpecial1 = new InGameStoreItem(
			1,
			"GrouperSpecial2", 
			"Grouper Special 2",
			"grouperspecial2description",
			GameState.Instance.StoreDB.GetSubDB ("grouper", false).GetIntValue ("specialattackcost2", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("grouper", false).GetIntValue ("specialattackcost2", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency );
		
		// Grouper Special 3
		grouperSpecial2 = new InGameStoreItem (
			1,
			"GrouperSpecial3", 
			"Grouper Special 3",
			"grouperspecial3description",
			GameState.Instance.StoreDB.GetSubDB ("grouper", false).GetIntValue ("specialattackcost3", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("grouper", false).GetIntValue ("specialattackcost3", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency );
		
		// Longnose Cost 1
		longnose1 = new InGameStoreItem (
			1,
			"Longnose1", 
			"Longnose Stage 1",
			"longnosedescription",
			GameState.Instance.StoreDB.GetSubDB ("longnose", false).GetIntValue ("cost1", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("longnose", false).GetIntValue ("cost1", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency );
		
		// Longnose Cost 2
		longnose2 = new InGameStoreItem (
			1,
			"Longnose2", 
			"Longnose Stage 2",
			"longnosedescription",
			GameState.Instance.StoreDB.GetSubDB ("longnose", false).GetIntValue ("cost2", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("longnose", false).GetIntValue ("cost2", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency);
		
		// Longnose Cost 3
		longnose3 = new InGameStoreItem (
			1,
			"Longnose3", 
			"Longnose Stage 3",
			"longnosedescription",
			GameState.Instance.StoreDB.GetSubDB ("longnose", false).GetIntValue ("cost3", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("longnose", false).GetIntValue ("cost3", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency );
		
		// Longnose Sell 1
		longnoseSell1 = new InGameStoreItem (
			1,
			"LongnoseSell1",
			"Longnose Sell Stage 1",
			"selldescription",
			GameState.Instance.StoreDB.GetSubDB ("longnose", false).GetIntValue ("sellback1", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("longnose", false).GetIntValue ("sellback1", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency);
		
		// Longnose Sell 2
		longnoseSell2 = new InGameStoreItem (
			1,
			"LongnoseSell2",
			"Longnose Sell Stage 2",
			"selldescription",
			GameState.Instance.StoreDB.GetSubDB ("longnose", false).GetIntValue ("sellback2", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("longnose", false).GetIntValue ("sellback2", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency );
		
		// Longnose Sell 3
		longnoseSell3 = new InGameStoreItem (
			1,
			"LongnoseSell3",
			"Longnose Sell Stage 3",
			"selldescription",
			GameState.Instance.StoreDB.GetSubDB ("longnose", false).GetIntValue ("sellback3", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("longnose", false).GetIntValue ("sellback3", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency);
		
		// Longnose Special 2
		longnoseSpecial1 = new InGameStoreItem(
			1,
			"LongnoseSpecial2", 
			"Longnose Special 2",
			"longnosespecial2description",
			GameState.Instance.StoreDB.GetSubDB ("longnose", false).GetIntValue ("specialattackcost2", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("longnose", false).GetIntValue ("specialattackcost2", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency );
		
		// Longnose Special 3
		longnoseSpecial2 = new InGameStoreItem (
			1,
			"LongnoseSpecial3", 
			"Longnose Special 3",
			"longnosespecial3description",
			GameState.Instance.StoreDB.GetSubDB ("longnose", false).GetIntValue ("specialattackcost3", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("longnose", false).GetIntValue ("specialattackcost3", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency );
		
		// Lionfish Cost 1
		lionfish1 = new InGameStoreItem (
			1,
			"Lionfish1", 
			"Lionfish Stage 1",
			"lionfishdescription",
			GameState.Instance.StoreDB.GetSubDB ("lionfish", false).GetIntValue ("cost1", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("lionfish", false).GetIntValue ("cost1", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency );
		
		// Lionfish Cost 2
		lionfish2 = new InGameStoreItem (
			1,
			"Lionfish2", 
			"Lionfish Stage 2",
			"lionfishdescription",
			GameState.Instance.StoreDB.GetSubDB ("lionfish", false).GetIntValue ("cost2", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("lionfish", false).GetIntValue ("cost2", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency);
		
		// Lionfish Cost 3
		lionfish3 = new InGameStoreItem (
			1,
			"Lionfish3", 
			"Lionfish Stage 3",
			"lionfishdescription",
			GameState.Instance.StoreDB.GetSubDB ("lionfish", false).GetIntValue ("cost3", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("lionfish", false).GetIntValue ("cost3", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency );
		
		// Lionfish Sell 1
		lionfishSell1 = new InGameStoreItem (
			1,
			"LionfishSell1",
			"Lionfish Sell Stage 1",
			"selldescription",
			GameState.Instance.StoreDB.GetSubDB ("lionfish", false).GetIntValue ("sellback1", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("lionfish", false).GetIntValue ("sellback1", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency);
		
		// Lionfish Sell 2
		lionfishSell2 = new InGameStoreItem (
			1,
			"LionfishSell2",
			"Lionfish Sell Stage 2",
			"selldescription",
			GameState.Instance.StoreDB.GetSubDB ("lionfish", false).GetIntValue ("sellback2", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("lionfish", false).GetIntValue ("sellback2", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency );
		
		// Lionfish Sell 3
		lionfishSell3 = new InGameStoreItem (
			1,
			"LionfishSell3",
			"Lionfish Sell Stage 3",
			"selldescription",
			GameState.Instance.StoreDB.GetSubDB ("lionfish", false).GetIntValue ("sellback3", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("lionfish", false).GetIntValue ("sellback3", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency);
		
		// Lionfish Special 2
		lionfishSpecial1 = new InGameStoreItem(
			1,
			"LionfishSpecial2", 
			"Lionfish Special 2",
			"lionfishspecial2description",
			GameState.Instance.StoreDB.GetSubDB ("lionfish", false).GetIntValue ("specialattackcost2", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("lionfish", false).GetIntValue ("specialattackcost2", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency );
		
		// Lionfish Special 3
		lionfishSpecial2 = new InGameStoreItem (
			1,
			"LionfishSpecial3", 
			"Lionfish Special 3",
			"lionfishspecial3description",
			GameState.Instance.StoreDB.GetSubDB ("lionfish", false).GetIntValue ("specialattackcost3", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("lionfish", false).GetIntValue ("specialattackcost3", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency );
		
		
		// CrabTrap
		crabTrap = new InGameStoreItem (
			1,
			"CrabTrap",
			"Crab Trap",
			"crabtrapdescription",
			GameState.Instance.StoreDB.GetSubDB ("crabtrap", false).GetIntValue ("cost", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("crabtrap", false).GetIntValue ("cost", 0),
			1,
			StoreItem.CurrencyType.InGameCurrency);
		
		// FeedingFrenzy
		feedingFrenzy = new InGameStoreItem (
			1,
			"FeedingFrenzt",
			"Feeding Frenzy",
			"feedingfrenzydescription",
			GameState.Instance.StoreDB.GetSubDB ("feedingfrenzy", false).GetIntValue ("cost", 0).ToString (),
			GameState.Instance.StoreDB.GetSubDB ("feedingfrenzy", false).GetIntValue ("cost", 0), 
			1,
			StoreItem.CurrencyType.InGameCurrency);
		
		// Add the items to the global store
		Store.Instance.AddStoreItem (octopus1);
		Store.Instance.AddStoreItem (octopus2);
		Store.Instance.AddStoreItem (octopus3);
		
		Store.Instance.AddStoreItem (octopusSell1);
		Store.Instance.AddStoreItem (octopusSell2);
		Store.Instance.AddStoreItem (octopusSell3);
		
		Store.Instance.AddStoreItem (octopusSpecial1);
		Store.Instance.AddStoreItem (octopusSpecial2);
		
		
		// Each tower type is registered in the same order: its three stage items, then its three
		// sell items, then its two specials.
		Store.Instance.AddStoreItem (puffer1);
		Store.Instance.AddStoreItem (puffer2);
		Store.Instance.AddStoreItem (puffer3);
		
		Store.Instance.AddStoreItem (pufferSell1);
		Store.Instance.AddStoreItem (pufferSell2);
		Store.Instance.AddStoreItem (pufferSell3);
		
		Store.Instance.AddStoreItem (pufferSpecial1);
		Store.Instance.AddStoreItem (pufferSpecial2);
		
		
		Store.Instance.AddStoreItem (grouper1);
		Store.Instance.AddStoreItem (grouper2);
		Store.Instance.AddStoreItem (grouper3);
		
		Store.Instance.AddStoreItem (grouperSell1);
		Store.Instance.AddStoreItem (grouperSell2);
		Store.Instance.AddStoreItem (grouperSell3);
		
		Store.Instance.AddStoreItem (grouperSpecial1);
		Store.Instance.AddStoreItem (grouperSpecial2);
		
		Store.Instance.AddStoreItem (longnose1);
		Store.Instance.AddStoreItem (longnose2);
		Store.Instance.AddStoreItem (longnose3);
		
		Store.Instance.AddStoreItem (longnoseSell1);
		Store.Instance.AddStoreItem (longnoseSell2);
		Store.Instance.AddStoreItem (longnoseSell3);
		
		Store.Instance.AddStoreItem (longnoseSpecial1);
		Store.Instance.AddStoreItem (longnoseSpecial2);
		
		Store.Instance.AddStoreItem (lionfish1);
		Store.Instance.AddStoreItem (lionfish2);
		Store.Instance.AddStoreItem (lionfish3);
		
		Store.Instance.AddStoreItem (lionfishSell1);
		Store.Instance.AddStoreItem (lionfishSell2);
		Store.Instance.AddStoreItem (lionfishSell3);
		
		Store.Instance.AddStoreItem (lionfishSpecial1);
		Store.Instance.AddStoreItem (lionfishSpecial2);
		
		// The two power-up items are registered last, one call each, after all forty tower items.
		Store.Instance.AddStoreItem (crabTrap);
		
		Store.Instance.AddStoreItem (feedingFrenzy);
		
		
	}
}
