using UnityEngine;

/// <summary>
/// One sellable item and its purchase state. A non-consumable item that has been bought stays
/// owned: that is kept with the user (GameDatabase.TrapDB, keyed by product ID) and read again by
/// UpdateState when the user changes. Only the purchase notifications change it.
/// </summary>
public class StoreItem
{
	public enum CurrencyType
	{
		IAP,
		InGameCurrency,
		Promotional
	}

	int tab;
	string productID;
	string titleID;
	string descID;
	string priceString;
	float price;
	CurrencyType currency;
	bool active;
	bool consumable;

	bool purchased;
	bool validated;
	bool promoting;
	bool onSale;
	string platformSKU;
	string platformSaleSKU;

	public StoreItem(int tab, string productID, string titleID, string descID, string priceString, float price, int quantity,
					 CurrencyType currency, bool active, bool consumable = true)
	{
		this.tab = tab;
		this.productID = productID;
		this.titleID = titleID;
		this.descID = descID;
		this.priceString = priceString;
		this.price = price;
		this.currency = currency;
		this.active = active;
		this.consumable = consumable;
		UpdateState();
	}

	public string ProductID { get { return productID; } }

	/// <summary>
	/// Text ID of the title.
	/// </summary>
	public string Title { get { return titleID; } }

	/// <summary>
	/// Text ID of the description.
	/// </summary>
	public string Description { get { return descID; } }

	public int Tab { get { return tab; } }

	public CurrencyType Currency { get { return currency; } }

	public float GetPrice { get { return price; } }

	public string GetPriceString { get { return priceString; } }

	public bool IsActive { get { return active; } }

	bool IsOwned { get { return !consumable && purchased; } }

	/// <summary>
	/// Listed in the store: active and not already owned.
	/// </summary>
	public virtual bool IsVisible
	{
		get { return active && !IsOwned; }
	}

	/// <summary>
	/// Set once the platform store knows the item.
	/// </summary>
	public bool Validated
	{
		get { return validated; }
		set { validated = value; }
	}

	/// <summary>
	/// Always false for consumables.
	/// </summary>
	public bool IsPurchased
	{
		get { return IsOwned; }
	}

	public bool IsPromotingItem
	{
		get { return promoting; }
		set { promoting = value; }
	}

	/// <summary>
	/// Takes effect only when the item has a sale SKU.
	/// </summary>
	public bool IsOnSale
	{
		get { return onSale && CanPlaceOnSale; }
		set { onSale = value; }
	}

	public bool CanPlaceOnSale
	{
		get { return !string.IsNullOrEmpty(platformSaleSKU); }
	}

	/// <summary>
	/// The SKU a purchase goes to: the sale SKU while on sale, else the mapped SKU (null until the
	/// store maps it).
	/// </summary>
	public string PlatformSKU
	{
		get { return IsOnSale ? platformSaleSKU : platformSKU; }
		set { platformSKU = value; }
	}

	public string PlatformSaleSKU
	{
		get { return platformSaleSKU; }
		set { platformSaleSKU = value; }
	}

	/// <summary>
	/// The mapped SKU, or the product ID before mapping.
	/// </summary>
	public string PlatformBaseSKU
	{
		get { return platformSKU ?? productID; }
	}

	/// <summary>
	/// A non-consumable can be bought only once.
	/// </summary>
	public virtual bool CanPurchaseItem
	{
		get { return !IsOwned; }
	}

	/// <summary>
	/// Items priced in shells are settled in the game (InGameStoreItem spends the shells); the
	/// others go to the store's purchase handler, which reports back through the notifications.
	/// </summary>
	public void PurchaseItem()
	{
		if (currency == CurrencyType.InGameCurrency)
		{
			NotifySuccessfulPurchase();
			return;
		}
		Store.Instance.PurchaseItem(this);
	}

	/// <summary>
	/// Reads the owned state of the current user.
	/// </summary>
	public void UpdateState()
	{
		purchased = false;
		if (!consumable && GameDatabase.Instance.UserDB != null)
		{
			purchased = GameDatabase.Instance.TrapDB.GetBoolValue(productID, false);
		}
	}

	void SetPurchased(bool value)
	{
		if (consumable)
		{
			return;
		}
		purchased = value;
		if (GameDatabase.Instance.UserDB != null)
		{
			GameDatabase.Instance.TrapDB.SetBoolValue(productID, value);
			GameDatabase.Instance.Save(false);
		}
	}

	public virtual void NotifySuccessfulPurchase()
	{
		SetPurchased(true);
	}

	public virtual void NotifyFailPurchase(string error)
	{
		Utils.Log("Purchase of " + productID + " failed: " + error);
		SetPurchased(false);
	}

	public virtual void NotifyCancelPurchase(string error)
	{
		Utils.Log("Purchase of " + productID + " cancelled: " + error);
		SetPurchased(false);
	}

	public virtual void NotifyChargeback()
	{
		SetPurchased(false);
	}

	public virtual void NotifyRestoreItem()
	{
		SetPurchased(true);
	}
}
