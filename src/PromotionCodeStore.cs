/*
 * Handles promotional codes for the store as a single persistent instance: at start it hooks store
 * validation and purchase events, opens a code entry dialog when the promo code item is purchased,
 * and redeems codes typed there. A code is tried against every store item's product ID with
 * KeyBuilder; the first valid or expired match decides which result dialog appears, and redeemed
 * codes are remembered in the player profile.
 */
using UnityEngine;

public class PromotionCodeStore : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance's Awake; later instances destroy themselves.
	/// </summary>
	public static PromotionCodeStore s_Store;

	public GameObject promotionalCodeEntryPrefab;

	public GameObject successPrefab;

	public GameObject invalidPrefab;

	public GameObject expiredPrefab;

	public GameObject usedPrefab;

	public static PromotionCodeStore Instance
	{
		get
		{
			return s_Store;
		}
	}

	/// <summary>
	/// The dialog is created through CenterDialogController, and the item, when given, is handed to
	/// any StoreItemInfo on the new object.
	/// </summary>
	private void ShowPrefab(GameObject prefab, StoreItem item)
	{
		CenterDialogController.Instance.Instantiate(prefab, delegate(GameObject obj)
		{
			if (item != null)
			{
				StoreItemInfo component = obj.GetComponent<StoreItemInfo>();
				if (component != null)
				{
					component.Item = item;
				}
			}
		});
	}

	/// <summary>
	/// Items are checked in store order and the first Valid or Expired result ends the search, so a
	/// code matching several product IDs redeems only the first.
	/// </summary>
	public KeyBuilder.ValidateResult RedeemCode(string code)
	{
		StoreItem[] allStoreItems = Store.Instance.GetAllStoreItems();
		if (allStoreItems == null)
		{
			return KeyBuilder.ValidateResult.Invalid;
		}
		foreach (StoreItem storeItem in allStoreItems)
		{
			KeyBuilder.ValidateResult validateResult = KeyBuilder.IsKeyValid(storeItem.ProductID, code);
			if (validateResult == KeyBuilder.ValidateResult.Valid)
			{
				// The code string itself is the profile key that marks it as used; without a
				// profile, a code can be redeemed any number of times.
				bool profileBool = false;
				if (PlayerProfile.Instance != null)
				{
					profileBool = PlayerProfile.Instance.GetProfileBool(code, false, false);
				}
				if (profileBool)
				{
					ShowPrefab(usedPrefab, storeItem);
					return validateResult;
				}
				if (PlayerProfile.Instance != null)
				{
					// Marked as used before the purchase is granted.
					PlayerProfile.Instance.SetProfileBool(code, true, false);
				}
				Store.Instance.NotifyPurchaseSuccess(storeItem);
				ShowPrefab(successPrefab, storeItem);
				return validateResult;
			}
			if (validateResult == KeyBuilder.ValidateResult.Expired)
			{
				ShowPrefab(expiredPrefab, storeItem);
				return validateResult;
			}
		}
		// Reached when no item gives Valid or Expired, including when the store has no items.
		Utils.Log(code + " is invalid");
		ShowPrefab(invalidPrefab, null);
		return KeyBuilder.ValidateResult.Invalid;
	}

	/// <summary>
	/// Marks the promo code item as validated and, in the editor, logs a non-expiring test key for
	/// each item with its check result.
	/// </summary>
	private void ValidatePromoCodes()
	{
		StoreItem[] allStoreItems = Store.Instance.GetAllStoreItems();
		if (allStoreItems == null)
		{
			return;
		}
		for (int i = 0; i < allStoreItems.Length; i++)
		{
			if (allStoreItems[i].Currency == StoreItem.CurrencyType.Promotional && allStoreItems[i].ProductID == "PROMOCODE")
			{
				StoreItem storeItem = allStoreItems[i];
				storeItem.Validated = true;
			}
			if (Utils.IsUnityEditor)
			{
				Debug.Log("Product ID: " + allStoreItems[i].ProductID + " Test Key: " + KeyBuilder.EncodeKey(allStoreItems[i].ProductID, System.DateTime.MaxValue) + " validated: " + KeyBuilder.IsKeyValid(allStoreItems[i].ProductID, KeyBuilder.EncodeKey(allStoreItems[i].ProductID, System.DateTime.MaxValue)));
			}
		}
	}

	private void PurchasePromoCode(StoreItem item)
	{
		// Only the item whose product ID is exactly "PROMOCODE" opens the entry dialog, and only
		// when a prefab is assigned.
		if (!(item.ProductID != "PROMOCODE") && !(promotionalCodeEntryPrefab == null))
		{
			if (CenterDialogController.Instance != null)
			{
				Utils.Log("Initantiate promotion store code entry prefab on CenterDialogController");
				CenterDialogController.Instance.Instantiate(promotionalCodeEntryPrefab, null);
			}
			else
			{
				Utils.Log("Initantiate promotion store code entry prefab at default location");
				Object.Instantiate(promotionalCodeEntryPrefab);
			}
		}
	}

	/// <summary>
	/// Keeps one instance alive across scene loads.
	/// </summary>
	private void Awake()
	{
		if (s_Store != null)
		{
			Object.DestroyObject(base.gameObject);
			return;
		}
		s_Store = this;
		Object.DontDestroyOnLoad(this);
	}

	/// <summary>
	/// Runs after Awake; Store.Instance creates the store if it does not yet exist.
	/// </summary>
	private void Start()
	{
		Store.Instance.RegisterValidateStoreEvent(ValidatePromoCodes);
		Store.Instance.RegisterPurchaseEvent(PurchasePromoCode);
	}
}
