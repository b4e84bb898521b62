using UnityEngine;

/// <summary>
/// Store entry for a reef item sold for money: its product ID is the reef item's "store" key.
/// Each purchase unlocks the reef item and adds one to the player's reef inventory.
/// </summary>
public class ReefStoreItem : StoreItem
{
	string tabName;
	string itemName;

	public ReefStoreItem(string storeKey, string title, string desc, string tabName, string itemName)
		: base(Store.SurfaceType.ReefBuilder, storeKey, title, desc, string.Empty, 0, 1, CurrencyType.IAP, true, true)
	{
		this.tabName = tabName;
		this.itemName = itemName;
	}

	public Material Icon
	{
		get { return GameDatabase.Instance.ReefItemMaterial(tabName, itemName); }
	}

	public override void NotifySuccessfulPurchase()
	{
		base.NotifySuccessfulPurchase();
		GameDatabase.Instance.UnlockReefItem(tabName, itemName);
		GameDatabase.Instance.AddReefItem(tabName, itemName, 1);
	}
}
