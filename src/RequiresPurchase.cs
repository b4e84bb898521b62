/*
 * Shows its GameObject only once the store product productID is purchased. An unknown product
 * destroys the object at start. Until the purchase is made, CheckPurchase re-queues itself every 5
 * seconds and hides or destroys the object.
 */
using UnityEngine;

public class RequiresPurchase : MonoBehaviour 
{
	public string productID = string.Empty;
	public bool destroy = false;
	private StoreItem item;
	
	void CheckPurchase()
	{
		if(!item.IsPurchased)
		{
			LevelState.Instance.AddEvent(5.0f, CheckPurchase);
			if(destroy)
			{
				DestroyObject(gameObject);
			}
			else
			{
				gameObject.SetActive(false);
			}
			
		}
		else
		{
			gameObject.SetActive(true);
		}
	}
	
	void Start ()
	{
		item = Store.Instance.FindStoreItem(productID);
		if(item == null)
		{
			DestroyObject(gameObject);
			return;
		}
		CheckPurchase();
	}
}
