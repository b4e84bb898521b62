/*
 * A real-money store item. It registers itself with the Store when it is constructed. On a
 * successful purchase it grants by ProductID: purchased coins, premium unlock, the coin doubler,
 * fish collections with their reef items, or a god-mode toggle. It then flushes the database and
 * notifies GameState. The chargeback, restore, fail and cancel handlers set or clear the unlock
 * and doubler flags before deferring to the base class.
 */
using UnityEngine;

public class IAPStoreItem : StoreItem 
{
	public Material iconMaterial;
	
	/// <summary>
	/// Fixed to tab 1, price 0, quantity 1 and the IAP currency. Each construction adds the new
	/// item to Store.Instance.
	/// </summary>
	public IAPStoreItem(string productID, string priceString, bool active, Material icon, bool consumable = true)
		: base(1, productID, productID + "title", productID + "desc", priceString, // title and description are never used for IAP items. the actual title and descs are in the database
			   0, 1, CurrencyType.IAP, active, consumable)
	{
		iconMaterial = icon;
		Store.Instance.AddStoreItem( this );
	}
	
	public Material Icon
	{
		get { return iconMaterial; }
	}
	
	public override bool CanPurchaseItem {
		get {
			// Hidden items cannot be bought even when the base class allows it.
			return base.CanPurchaseItem && IsVisible;
		}
	}
	
	public override void NotifySuccessfulPurchase()
	{
		base.NotifySuccessfulPurchase();
		
		if ( CurrencyType.IAP == Currency )
		{
			// An unknown ProductID grants nothing here, but the database is still flushed and
			// GameState still notified.
			GameDatabase.Instance.SessionsSincePurchase = 0; // whenever we make a purchase, reset this to 0 to get our dialog settings back
			switch (ProductID) {
			case "buy1k":
				// Coin packs add to PurchasedCoins; for example, buy5k adds 5000.
				Wallet.Instance.PurchasedCoins += 1000.0f;
				break;
			case "buy5k":
				Wallet.Instance.PurchasedCoins += 5000.0f;
				break;
			case "buy10k":
				Wallet.Instance.PurchasedCoins += 10000.0f;
				break;
			case "buy15k":
				Wallet.Instance.PurchasedCoins += 15000.0f;
				break;
			case "buy25k":
				Wallet.Instance.PurchasedCoins += 25000.0f;
				break;
			case "buy50k":
				Wallet.Instance.PurchasedCoins += 50000.0f;
				break;
			case "unlock":
				// Premium is set both in the saved database and in ApplicationState.
				GameDatabase.Instance.IsGamePremium = true;
				ApplicationState.IsPremium = true;
				break;
			case "doubler":
				GameDatabase.Instance.HasCoinDoubler = true;
				break;
			case "fishcol1":
				GameDatabase.Instance.SetFishCollection(1, true);
				// Each reef item is unlocked and one copy is added. The product ID is then stored
				// as true in TrapDB.
				GameDatabase.Instance.UnlockReefItem("f", "21"); GameDatabase.Instance.AddReefItem("f", "21", 1);
				GameDatabase.Instance.UnlockReefItem("f", "22"); GameDatabase.Instance.AddReefItem("f", "22", 1);
				GameDatabase.Instance.UnlockReefItem("f", "31"); GameDatabase.Instance.AddReefItem("f", "31", 1);
				GameDatabase.Instance.UnlockReefItem("i", "16"); GameDatabase.Instance.AddReefItem("i", "16", 1);
				GameDatabase.Instance.UnlockReefItem("f", "40"); GameDatabase.Instance.AddReefItem("f", "40", 1);
				GameDatabase.Instance.TrapDB.SetBoolValue(ProductID, true);
				break;
			case "fishcol2":
				GameDatabase.Instance.SetFishCollection(2, true);
				// The second collection also sets the first.
				GameDatabase.Instance.SetFishCollection(1, true);
				GameDatabase.Instance.UnlockReefItem("f", "5"); GameDatabase.Instance.AddReefItem("f", "5", 1);
				GameDatabase.Instance.UnlockReefItem("f", "19"); GameDatabase.Instance.AddReefItem("f", "19", 1);
				GameDatabase.Instance.UnlockReefItem("f", "51"); GameDatabase.Instance.AddReefItem("f", "51", 1);
				GameDatabase.Instance.UnlockReefItem("i", "52"); GameDatabase.Instance.AddReefItem("i", "52", 1);
				GameDatabase.Instance.UnlockReefItem("i", "10"); GameDatabase.Instance.AddReefItem("i", "10", 1);
				GameDatabase.Instance.TrapDB.SetBoolValue(ProductID, true);
				break;
			case "fishcol3":
				GameDatabase.Instance.SetFishCollection(3, true);
				break;
			case "fishcol4":
				GameDatabase.Instance.SetFishCollection(4, true);
				break;
			case "fishcol5":
				GameDatabase.Instance.SetFishCollection(5, true);
				break;
			case "godmode":
				// Toggles rather than sets, so a second grant turns god mode off.
				UserPreferences.Instance.GodMode = !UserPreferences.Instance.GodMode;
				break;
			}
			
			
			// Saves the grant before GameState reacts to the purchase.
			GameDatabase.Instance.ForceFlushDatabase();
			GameState.Instance.NotifyPurchaseSuccess(this);
		}
	}
	
	public override void NotifyChargeback()
	{
		// Only the unlock and doubler flags are cleared on a chargeback.
		if (ProductID == "unlock") GameDatabase.Instance.IsGamePremium = false;
		if (ProductID == "doubler") GameDatabase.Instance.HasCoinDoubler = false;
		
		base.NotifyChargeback();
	}
	
	public override void NotifyRestoreItem()
	{
		// Only the unlock and doubler flags are set again on restore.
		if (ProductID == "unlock") GameDatabase.Instance.IsGamePremium = true;
		if (ProductID == "doubler") GameDatabase.Instance.HasCoinDoubler = true; 
		
		base.NotifyRestoreItem();
	}
	
	public override void NotifyFailPurchase(string error)
	{
		if (ProductID == "unlock") GameDatabase.Instance.IsGamePremium = false;
		if (ProductID == "doubler") GameDatabase.Instance.HasCoinDoubler = false;
		
		// GameState is told before the base class handles the failure.
		GameState.Instance.NotifyPurchaseFail( this, error );
		base.NotifyFailPurchase(error);
	}
	
	
	public override void NotifyCancelPurchase(string error)
	{
		if (ProductID == "unlock") GameDatabase.Instance.IsGamePremium = false;
		if (ProductID == "doubler") GameDatabase.Instance.HasCoinDoubler = false;
		
		// GameState is told before the base class handles the cancel.
		GameState.Instance.NotifyPurchaseCancel( this, error );
		base.NotifyCancelPurchase(error);
	}
}
