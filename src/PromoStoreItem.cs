/*
 * A free promotional store item that registers itself with the Store when constructed, takes its
 * title and description keys from the product ID (for example "x" becomes "xtitle" and "xdesc"),
 * and is visible only once Validated.
 */
using UnityEngine;

public class PromoStoreItem : StoreItem
{
	public Material iconMaterial;
	
	public PromoStoreItem(
		string    productID,
		bool active,
		Material icon
		) : base(
            Store.SurfaceType.Store,
			productID,
			productID + "title",
			productID + "desc",
			"FREE",
			0.0f,
			1,
			StoreItem.CurrencyType.Promotional,
			active,
			false
		)
    {
		iconMaterial = icon;
		Store.Instance.AddStoreItem(this);
	}
    
	public Material Icon
	{
		get
		{
			return iconMaterial;
		}
	}
	
	public override bool IsVisible
	{
		get {
			return Validated;
		}
	}
    
}
