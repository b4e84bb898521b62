using UnityEngine;

public class TipShowStoreItem : MonoBehaviour {
    public StoreButton storeButton;
    public LocalizeText title, description;
    public CCText priceText;
    public GameObject image;

	// Use this for initialization
	void Start () {
        TipManager.Tip curTip = TipManager.Instance.CurrentTip;
        image.renderer.material = MaterialManagement.Instance.FindMaterial(curTip.Material);
        storeButton.ProductID = curTip.ProductID;
        title.SetTextID(curTip.Title);
        description.SetTextID(curTip.Description);

        // The price comes from the store entry for the tip's product ID, when that entry exists.
        StoreItem storeItem = Store.Instance.FindStoreItem(curTip.ProductID);

        if (storeItem != null)
            priceText.Text = storeItem.GetPriceString;
	}
}
