/*
 * Registers five sand-dollar in-app purchase items with the shared Store on Start and caches its
 * DialogController. Instance finds the component in the scene on first use.
 */
using UnityEngine;

[AddComponentMenu("SelviRo/Misc/Store"),
	RequireComponent(typeof(DialogController))]
public class FishVsCrabsStore : MonoBehaviour {

	private static FishVsCrabsStore m_store;
	/// <summary>
	/// The first lookup searches the scene and caches the result. If none exists, it logs an error
	/// and returns null, and the search is repeated on the next access.
	/// </summary>
	public static FishVsCrabsStore Instance {
		get {
			if (m_store != null)
				return m_store;
			// check scene
			m_store = FindObjectOfType(typeof(FishVsCrabsStore)) as FishVsCrabsStore;
			if (m_store != null)
				return m_store;
			
			Debug.LogError("Cannot find an instance of the FishVsCrabsStore in the scene.");
			return null;
		}
		
	}
	
	public DialogController dialogController = null;

	void Start () {	
		// The component is guaranteed by RequireComponent, so this lookup finds the same object's
		// controller.
		dialogController = GetComponent(typeof(DialogController)) as DialogController;
		
		
		// add the iTunes and android sand dollar purchases
		StoreItem sd1 = new StoreItem(1,
			"SandDollar1",
			"1000 Sand Dollars",
			"1000 Sand Dollars",
			"$0.99",
			0.99f,
			1,
			StoreItem.CurrencyType.IAP,
			true,
			true);
		
		StoreItem sd2 = new StoreItem(1,
			"SandDollar2",
			"5000 Sand Dollars",
			"5000 Sand Dollars",
			"$1.99",
			0.99f,
			1,
			StoreItem.CurrencyType.IAP,
			true,
			true);
		
		StoreItem sd3 = new StoreItem(1,
			"SandDollar3",
			"10000 Sand Dollars",
			"10000 Sand Dollars",
			"$2.99",
			0.99f,
			1,
			StoreItem.CurrencyType.IAP,
			true,
			true);
		
		
		StoreItem sd4 = new StoreItem(1,
			"SandDollar4",
			"15000 Sand Dollars",
			"15000 Sand Dollars",
			"$3.99",
			0.99f,
			1,
			StoreItem.CurrencyType.IAP,
			true,
			true);
		StoreItem sd5 = new StoreItem(1,
			"SandDollar5",
			"20000 Sand Dollars",
			"20000 Sand Dollars",
			"$4.99",
			0.99f,
			1,
			StoreItem.CurrencyType.IAP,
			true,
			true);
		
		
		// Each item is added once per Start, so a second instance would register them again.
		Store.Instance.AddStoreItem(sd1);
		Store.Instance.AddStoreItem(sd2);
		Store.Instance.AddStoreItem(sd3);
		Store.Instance.AddStoreItem(sd4);
		Store.Instance.AddStoreItem(sd5);
	}
	
}
