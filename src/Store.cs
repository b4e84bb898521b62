/*
 * Central store model shared through a lazily created singleton: it holds the list of store items
 * and passes purchase, restore, DRM unlock and validation requests to whatever platform handlers
 * have registered for them. Platform code reports results back through the Notify methods, which
 * clear the pending flag, raise the matching notification event and update the item. Capability
 * questions are answered by registered handlers, with checks that a claimed capability has a
 * handler behind it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Store
{
	public delegate void RestorePurchasesCallback();

	public delegate void PurchaseFailedCallback(StoreItem item, string s);

	public delegate void StoreItemCallback(StoreItem item);

	public delegate void UnlockDRMCallback();

	public delegate void ValidateStoreCallback();

	/// <summary>
	/// Handlers receive the state by reference, so each can set or clear it and the last one to run
	/// decides the result.
	/// </summary>
	public delegate void CanSupportFeatureCallback(StoreCapabilities caps, ref bool state);

	/// <summary>
	/// Store tabs (the int tab of StoreItem).
	/// </summary>
	public static class SurfaceType
	{
		public const int Store = 1;
		public const int ReefBuilder = 2;
	}

	public enum StoreCapabilities
	{
		IAP,
		Promotions,
		RestoreIAP,
		DisplayIAPFailure,
		DisplayIAPSuccess,
		UnlockDRM,
		IsValidated
	}

	private static Store s_store;

	/// <summary>
	/// Set by purchase and restore requests, cleared by any Notify result or by closing the store.
	/// </summary>
	private bool purchasePending;

	private bool storeWindowOpen;

	private StringMapper productMapper;

	private List<StoreItem> itemList = new List<StoreItem>();

	/// <summary>
	/// GUI enabled state saved when the store opens, restored when it closes.
	/// </summary>
	private bool guiEnabledState = true;

	private event RestorePurchasesCallback restoreEvent;

	private event StoreItemCallback purchaseEvent;

	private event StoreItemCallback notifyRestoreEvent;

	private event StoreItemCallback notifyPurchaseSuccessEvent;

	private event PurchaseFailedCallback notifyPurchaseFailedEvent;

	private event PurchaseFailedCallback notifyPurchaseCancelledEvent;

	private event CanSupportFeatureCallback capabilitiesEvent;

	private event ValidateStoreCallback validateCallback;

	private event UnlockDRMCallback unlockDRMCallback;

	private event UnlockDRMCallback notifyUnlockCallback;

	/// <summary>
	/// Created on first use; it is a plain class, not a scene object.
	/// </summary>
	public static Store Instance
	{
		get
		{
			if (s_store == null)
			{
				Utils.Log("Create a new store instance");
				s_store = new Store();
			}
			return s_store;
		}
	}

	public StoreItem AddStoreItem(StoreItem item)
	{
		itemList.Add(item);
		return item;
	}

	public int GetNumStoreItemsPerTab(int tab, bool includeInActive)
	{
		int num = 0;
		foreach (StoreItem item in itemList)
		{
			if (item.Tab == tab && (item.IsActive || includeInActive))
			{
				num++;
			}
		}
		return num;
	}

	public StoreItem[] GetAllStoreItems()
	{
		return itemList.ToArray();
	}

	/// <summary>
	/// Returns null, not an empty array, when no item has the currency.
	/// </summary>
	public StoreItem[] GetAllStoreItemsOfType(StoreItem.CurrencyType currency)
	{
		int num = 0;
		foreach (StoreItem item in itemList)
		{
			if (item.Currency == currency)
			{
				num++;
			}
		}
		if (num == 0)
		{
			return null;
		}
		StoreItem[] array = new StoreItem[num];
		num = 0;
		foreach (StoreItem item2 in itemList)
		{
			if (item2.Currency == currency)
			{
				array[num++] = item2;
			}
		}
		return array;
	}

	public int StoreItemCount
	{
		get
		{
			return itemList.Count;
		}
	}

	public bool IsPurchasePending
	{
		get
		{
			return purchasePending;
		}
	}

	public bool IsStoreWindowOpen
	{
		get
		{
			return storeWindowOpen;
		}
	}

	/// <summary>
	/// Loads the product list once, maps each IAP item's product ID to its platform SKU and to a
	/// sale SKU when an "_sale" entry exists, then raises the validate event.
	/// </summary>
	public void ValidateStore()
	{
		Utils.Log("Store.ValidateStore()");
		if (productMapper == null)
		{
			Utils.Log("Load product list");
			productMapper = Config.GetStringTable("ProductList");
		}
		if (productMapper != null)
		{
			Utils.Log("Map product SKUs to Product IDs");
			foreach (StoreItem item in itemList)
			{
				if (item.Currency == StoreItem.CurrencyType.IAP)
				{
					item.PlatformSKU = productMapper.MapString(item.ProductID);
					if (productMapper.HasString(item.ProductID + "_sale"))
					{
						item.PlatformSaleSKU = productMapper.MapString(item.ProductID + "_sale");
					}
				}
			}
		}
		else
		{
			Utils.LogError("tried to load the product list but couldn't find it");
		}
		if (validateCallback != null)
		{
			validateCallback();
		}
		else
		{
			Utils.LogError("Validated the store but nobody is listening");
		}
	}

	public StoreItem[] GetTabItems(int tab, bool includeInActive)
	{
		// Sized by the same tab and active test used in the loop below, so every slot is filled.
		StoreItem[] array = new StoreItem[GetNumStoreItemsPerTab(tab, includeInActive)];
		int num = 0;
		foreach (StoreItem item in itemList)
		{
			if (item.Tab != tab)
			{
				continue;
			}
			if (item.IsActive || includeInActive)
			{
				array[num++] = item;
			}
		}
		return array;
	}

	/// <summary>
	/// Matches case-insensitively against the product ID, then the base SKU, then the sale SKU for
	/// items that can go on sale; the first item matching any of these wins.
	/// </summary>
	public StoreItem FindStoreItem(string productID)
	{
		if (string.IsNullOrEmpty(productID))
		{
			return null;
		}
		foreach (StoreItem item in itemList)
		{
			if (item.ProductID.ToLower() == productID.ToLower())
			{
				return item;
			}
			if (item.PlatformBaseSKU.ToLower() == productID.ToLower())
			{
				return item;
			}
			if (item.CanPlaceOnSale && item.PlatformSaleSKU.ToLower() == productID.ToLower())
			{
				return item;
			}
		}
		return null;
	}

	public void EnumStoreItems(int tab, StoreItemCallback callback)
	{
		if (callback == null)
		{
			return;
		}
		foreach (StoreItem item in itemList)
		{
			if (item.Tab == tab)
			{
				callback(item);
			}
		}
	}

	/// <summary>
	/// The pending flag is set before the handler runs; it is cleared only by a later Notify call
	/// or NotifyStoreClosed.
	/// </summary>
	public void PurchaseItem(StoreItem item)
	{
		purchasePending = true;
		if (productMapper != null)
		{
			// Remaps the SKU on every purchase so it reflects the product list loaded in
			// ValidateStore.
			item.PlatformSKU = productMapper.MapString(item.ProductID);
		}
		if (item.PlatformSKU != null)
		{
			Analytics.LogEvent("Purchase Attempt " + item.PlatformSKU + " (" + item.Title + ")");
		}
		else
		{
			Analytics.LogEvent("Purchase Attempt " + item.Title);
		}
		if (purchaseEvent != null)
		{
			purchaseEvent(item);
		}
		else
		{
			Utils.LogError("Attempted In-App purchase but no purchase controller is available.");
		}
	}

	public void RestorePurchases()
	{
		// Asserts support first, then proceeds either way.
		Utils.Assert(CanSupportFeature(StoreCapabilities.RestoreIAP), "Restore called on store type that doesn't support it");
		purchasePending = true;
		if (restoreEvent != null)
		{
			restoreEvent();
		}
		else
		{
			Utils.LogError("RestorePurchases called but no purchase controller is available.");
		}
	}

	/// <summary>
	/// Saves the current GUI state before disabling it; calling this twice without closing would
	/// save the disabled state.
	/// </summary>
	public void NotifyStoreOpened()
	{
		storeWindowOpen = true;
		if (GuiManager.Instance != null)
		{
			guiEnabledState = GuiManager.Instance.GuiEnabled;
			GuiManager.Instance.GuiEnabled = false;
		}
	}

	public void NotifyStoreClosed()
	{
		purchasePending = false;
		storeWindowOpen = false;
		if (GuiManager.Instance != null)
		{
			GuiManager.Instance.GuiEnabled = guiEnabledState;
		}
	}

	public void RegisterPurchaseEvent(StoreItemCallback callback)
	{
		purchaseEvent += callback;
	}

	public void RegisterUnlockDRMEvent(UnlockDRMCallback callback)
	{
		unlockDRMCallback += callback;
	}

	public void RegisterNotifyUnlockDRMEvent(UnlockDRMCallback callback)
	{
		notifyUnlockCallback += callback;
	}

	public void RegisterRestoreEvent(RestorePurchasesCallback callback)
	{
		restoreEvent += callback;
	}

	public void RegisterNotifyRestoreEvent(StoreItemCallback callback)
	{
		notifyRestoreEvent += callback;
	}

	public void RegisterNotifyPurchaseSuccessEvent(StoreItemCallback callback)
	{
		notifyPurchaseSuccessEvent += callback;
	}

	public void RegisterNotifyPurchaseFailureEvent(PurchaseFailedCallback callback)
	{
		notifyPurchaseFailedEvent += callback;
	}

	public void RegisterNotifyPurchaseCancelledEvent(PurchaseFailedCallback callback)
	{
		notifyPurchaseCancelledEvent += callback;
	}

	public void RegisterValidateStoreEvent(ValidateStoreCallback callback)
	{
		Utils.Log("Register Validate Store Event");
		validateCallback += callback;
	}

	public void RegisterCapabilitiesEvent(CanSupportFeatureCallback callback)
	{
		capabilitiesEvent += callback;
	}

	public void UnregisterPurchaseEvent(StoreItemCallback callback)
	{
		purchaseEvent -= callback;
	}

	public void UnregisterUnlockDRMEvent(UnlockDRMCallback callback)
	{
		unlockDRMCallback -= callback;
	}

	public void UnregisterNotifyUnlockDRMEvent(UnlockDRMCallback callback)
	{
		notifyUnlockCallback -= callback;
	}

	public void UnregisterRestoreEvent(RestorePurchasesCallback callback)
	{
		restoreEvent -= callback;
	}

	public void UnregisterNotifyRestoreEvent(StoreItemCallback callback)
	{
		notifyRestoreEvent -= callback;
	}

	public void UnregisterNotifyPurchaseSuccessEvent(StoreItemCallback callback)
	{
		notifyPurchaseSuccessEvent -= callback;
	}

	public void UnregisterNotifyPurchaseFailureEvent(PurchaseFailedCallback callback)
	{
		notifyPurchaseFailedEvent -= callback;
	}

	public void UnregisterNotifyPurchaseCancelledEvent(PurchaseFailedCallback callback)
	{
		notifyPurchaseCancelledEvent -= callback;
	}

	public void UnregisterValidateStoreEvent(ValidateStoreCallback callback)
	{
		validateCallback -= callback;
	}

	public void UnregisterCapabilitiesEvent(CanSupportFeatureCallback callback)
	{
		capabilitiesEvent -= callback;
	}

	/// <summary>
	/// Subscribers hear of the failure before the item itself is told.
	/// </summary>
	public void NotifyPurchaseFailure(StoreItem item, string error)
	{
		purchasePending = false;
		if (item != null)
		{
			if (notifyPurchaseFailedEvent != null)
			{
				notifyPurchaseFailedEvent(item, error);
			}
			item.NotifyFailPurchase(error);
		}
	}

	/// <summary>
	/// Does not change the pending flag; subscribers see the refund through the cancelled event.
	/// </summary>
	public void NotifyChargeback(StoreItem item)
	{
		if (item != null)
		{
			item.NotifyChargeback();
			if (notifyPurchaseCancelledEvent != null)
			{
				notifyPurchaseCancelledEvent(item, "The item was refunded");
			}
		}
	}

	public void NotifyPurchaseCancelled(StoreItem item, string error)
	{
		purchasePending = false;
		if (item != null)
		{
			if (notifyPurchaseCancelledEvent != null)
			{
				notifyPurchaseCancelledEvent(item, error);
			}
			item.NotifyCancelPurchase(error);
		}
	}

	public void NotifyPurchaseSuccess(StoreItem item)
	{
		purchasePending = false;
		if (item != null)
		{
			if (notifyPurchaseSuccessEvent != null)
			{
				notifyPurchaseSuccessEvent(item);
			}
			if (item.PlatformSKU != null)
			{
				Analytics.LogEvent("Purchased " + item.PlatformSKU + " (" + item.Title + ")");
			}
			else
			{
				Analytics.LogEvent("Purchased " + item.Title);
			}
			item.NotifySuccessfulPurchase();
		}
	}

	/// <summary>
	/// Items already purchased are skipped without raising the restore event.
	/// </summary>
	public void NotifyPurchaseRestore(StoreItem item)
	{
		purchasePending = false;
		if (item != null)
		{
			if (item.IsPurchased)
			{
				return;
			}
			if (notifyRestoreEvent != null)
			{
				notifyRestoreEvent(item);
			}
			item.NotifyRestoreItem();
		}
	}

	public void NotifyUnlock()
	{
		if (notifyUnlockCallback != null)
		{
			notifyUnlockCallback();
		}
	}

	public void UnlockDRM()
	{
		if (unlockDRMCallback != null)
		{
			unlockDRMCallback();
		}
	}

	/// <summary>
	/// A registered handler decides first; IAP and RestoreIAP are then forced false when their
	/// request handler is missing, and IsValidated is forced true when nothing listens for
	/// validation.
	/// </summary>
	public bool CanSupportFeature(StoreCapabilities caps)
	{
		bool state = false;
		if (capabilitiesEvent != null)
		{
			capabilitiesEvent(caps, ref state);
		}
		if (caps == StoreCapabilities.IAP && state && purchaseEvent == null)
		{
			Utils.LogError("Store said it could handle IAP but didn't provide a purchase event");
			state = false;
		}
		if (caps == StoreCapabilities.RestoreIAP && state && restoreEvent == null)
		{
			Utils.LogError("Store said it could restore purchases but didn't provide a restore event");
			state = false;
		}
		if (caps == StoreCapabilities.IsValidated && validateCallback == null)
		{
			state = true;
		}
		return state;
	}

	/// <summary>
	/// Asks each item to refresh its own state.
	/// </summary>
	public void UpdateAllItems()
	{
		if (itemList != null)
		{
			foreach (StoreItem item in itemList)
			{
				item.UpdateState();
			}
		}
	}
}
