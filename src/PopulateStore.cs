/*
 * Fills a store panel with one cloned button per visible in-app-purchase or promotional item. A
 * first pass over the store counts matching items to size the array; with none, the template is
 * hidden and nothing else happens. Two later passes add IAP items and then promotional items, so
 * IAP buttons always come first. The clones are then aligned, and the parent dialog's events (or
 * this object's own) are used to realign the scroll area when the dialog opens and to mark its
 * window dirty while it animates.
 */
using UnityEngine;

public class PopulateStore : MonoBehaviour
{
    public AutoAlign align;
    public GameObject button;
    public ScrollArea scrollArea;
    public LocalizeText validationErrorText;

    // Use this for initialization
	void Start () {
	    int totalItems = 0;
	    
		// The error key comes from config, with a built-in key as the default.
		if(validationErrorText != null)
		    validationErrorText.SetTextID(Config.GetString("ConnectStoreError", "ConnectToGenericStoreError").Value);
	    
        // This count uses the same visibility and currency filter as the two fill passes, which
        // keeps index below totalItems when the array is written.
        Store.Instance.EnumStoreItems(Store.SurfaceType.Store, delegate(StoreItem item) {
		    if( item.IsVisible && ( item.Currency == StoreItem.CurrencyType.IAP || 
					item.Currency == StoreItem.CurrencyType.Promotional ) ) {
                totalItems++;
            }
        });

        if ( totalItems == 0 ) {
            button.SetActive( false );
            return;
        }
        
        GameObject[] objList = new GameObject[totalItems];

        int index = 0;
        Store.Instance.EnumStoreItems(Store.SurfaceType.Store, delegate(StoreItem item)
        {
			if( !item.IsVisible )
				return;
			
            if (item.Currency == StoreItem.CurrencyType.IAP)
            {
                objList[index] = Utils.InstantiateAsChild(button, Vector3.zero, gameObject, false);

                StorePushButton storeButton = objList[index].GetComponent<StorePushButton>();
                if (storeButton != null)
                {
                    storeButton.SetupButton(item as IAPStoreItem);
                }
                // Hack to fix dumb scale issue
                objList[index].transform.localScale = button.transform.localScale;
                ++index;
            }
        });

        Store.Instance.EnumStoreItems(Store.SurfaceType.Store, delegate(StoreItem item)
        {
			if( !item.IsVisible )
				return;
			
            if (item.Currency == StoreItem.CurrencyType.Promotional)
            {
                objList[index] = Utils.InstantiateAsChild(button, Vector3.zero, gameObject, false);
                
                StorePushButton storeButton = objList[index].GetComponent<StorePushButton>();
                if (storeButton != null)
                {
                    storeButton.SetupButton(item as PromoStoreItem );
                }
                // Hack to fix dumb scale issue
                objList[index].transform.localScale = button.transform.localScale;
                ++index;
            }
        });



        // The template is deactivated only after every clone has been made, so the clones, copied
        // while it was active, stay visible.
        button.SetActive(false);

        align.AlignDyanmicObjects(ref objList);
		// A parent dialog takes precedence; this object's own DialogController is used only when
		// there is no parent.
		if(DialogController.GetParentDialog(gameObject) != null)
		{
	       	DialogController.GetParentDialog(gameObject).DialogOpenEvent += AlignScrollArea;
	       	DialogController.GetParentDialog(gameObject).DialogAnimatingEvent += DirtyCamera;
		}
		else if(GetComponent<DialogController>() != null )
		{
	       	GetComponent<DialogController>().DialogOpenEvent += AlignScrollArea;
	       	GetComponent<DialogController>().DialogAnimatingEvent += DirtyCamera;
		}
	}
	void DirtyCamera() {
		scrollArea.IsVirtualWindowDirty = true;
	}
	
	/// <summary>
	/// On dialog open, the items are re-laid out first so that the scroll range is computed from
	/// their final positions.
	/// </summary>
	void AlignScrollArea() {
		Debug.Log("Align scroll area of store");
		align.AlignItems();
		scrollArea.CalculateScrollRange(align);
	}
}
