// Stand-in for a desktop platform store's in-app billing plug-in: it takes no payment, so every purchase comes back failed.
using System.Collections.Generic;

public static class Billing
{
	static bool answerPaid;
	static readonly List<string> paidItems = new List<string>();

	/// <summary>
	/// Registers with the game's Store as the platform plug-in does at start. Registering again
	/// (a new boot in the same process) replaces the earlier registration.
	/// </summary>
	public static void Register()
	{
		Store store = Store.Instance;
		store.UnregisterPurchaseEvent(Purchase);
		store.RegisterPurchaseEvent(Purchase);
		store.UnregisterRestoreEvent(Restore);
		store.RegisterRestoreEvent(Restore);
		store.UnregisterCapabilitiesEvent(Capabilities);
		store.RegisterCapabilitiesEvent(Capabilities);
	}

	/// <summary>
	/// As a desktop app store: in-app purchases and restoring owned ones. No offer-wall promotions,
	/// no DRM unlock, and the game shows its own success and failure dialogs.
	/// </summary>
	static void Capabilities(Store.StoreCapabilities caps, ref bool state)
	{
		if (caps == Store.StoreCapabilities.IAP || caps == Store.StoreCapabilities.RestoreIAP)
		{
			state = true;
		}
	}

	/// <summary>
	/// Only IAP items are the platform's; promotional ones go to PromotionCodeStore.
	/// </summary>
	static void Purchase(StoreItem item)
	{
		if (item.Currency != StoreItem.CurrencyType.IAP)
		{
			return;
		}
		if (!answerPaid)
		{
			Store.Instance.NotifyPurchaseFailure(item, "No payment was taken.");
			return;
		}
		answerPaid = false;
		Store.Instance.NotifyPurchaseSuccess(item);
		if (item.IsPurchased && !paidItems.Contains(item.ProductID))
		{
			paidItems.Add(item.ProductID);
		}
	}

	/// <summary>
	/// Restores the owned (non-consumable) items this store was paid for, in the platform store's
	/// window, which closes when it is done.
	/// </summary>
	static void Restore()
	{
		Store.Instance.NotifyStoreOpened();
		foreach (string id in paidItems)
		{
			Store.Instance.NotifyPurchaseRestore(Store.Instance.FindStoreItem(id));
		}
		Store.Instance.NotifyStoreClosed();
	}

	/// <summary>
	/// For tests only: the next IAP purchase is answered paid. Nothing in the game or the player calls it.
	/// </summary>
	public static void AnswerNextPurchasePaid()
	{
		answerPaid = true;
	}
}
