/*
 * A store item priced in in-game coins. Affordability is checked against the wallet, and a
 * successful purchase is passed to GameCurrencyStore.
 */
using UnityEngine;

public class InGameStoreItem : StoreItem 
{
	public InGameStoreItem(int tab, string productID, string title, string description,
						   string priceString, float price, int quantity, CurrencyType currency, bool active = true)
		: base(tab, productID, title, description, priceString, price, quantity, currency, active)
	{
		
	}
	
	public override bool CanPurchaseItem {
		get {
			if (ProductID.ToLower().Contains("sell")) // quick hack to let us always sell the towers
			{
				return true;
			}
			// Equal is enough: 100 coins buys an item priced 100, while 99 does not.
			return (Wallet.Instance.InGameCoins >= this.GetPrice);
		}
	}
	
	public override void NotifySuccessfulPurchase()
	{
		// The currency is checked again after the assert, so PurchaseSuccessful is reached only
		// for in-game currency. The base method is not called here.
		Utils.Assert( ( CurrencyType.InGameCurrency == Currency ), "Incorrect store class for currency type. In Game currency expected." );
		if ( CurrencyType.InGameCurrency == Currency )
		{
			GameCurrencyStore.Instance.PurchaseSuccessful( this );
		}
	}
	
	public override void NotifyRestoreItem()
	{
		// In Game store items can't be restored
		base.NotifyRestoreItem();
	}
	
	public override void NotifyFailPurchase(string error)
	{
		base.NotifyFailPurchase(error);
	}
	
	
	public override void NotifyCancelPurchase(string error)
	{
		base.NotifyCancelPurchase(error);
	}
}
