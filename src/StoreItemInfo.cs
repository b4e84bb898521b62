/*
 * Fills a store entry's icon, title, description, error notice and price from the StoreItem
 * assigned to Item; the error notice is rebuilt with Parse as its custom parser.
 */
using UnityEngine;

public class StoreItemInfo : MonoBehaviour {

  public GameObject image;
  public LocalizeText title;
  public LocalizeText description;
  public LocalizeText errorNotice;
  public CCText price;
  StoreItem item;
  public string Error;

  /// <summary>
  /// Supplies values for %storeitem% and %error%. For any other key it returns null, which in
  /// StringFormatter.FormatString falls through to the registered parsers.
  /// </summary>
  private string Parse(ref string key) {
    if (key == "%storeitem%") {
      return Localize.GetString(item.Title);
    }
    else if (key == "%error%") {
      return Error;
    }
    return null;
  }

  public StoreItem Item {
    get { return item; }
    set {
      item = value;
      if (item == null) return;

      if (image != null) {
        ReefStoreItem RS = item as ReefStoreItem;
        IAPStoreItem IS = item as IAPStoreItem;
        if (IS != null) {
          image.renderer.sharedMaterial = IS.Icon;
        }
        if (RS != null) {
          image.renderer.sharedMaterial = RS.Icon;
        }
      }
      if (title != null) {
        title.SetTextID(item.Title);
      }
      if (description != null) {
        description.SetTextID(item.Description);
      }
      // The notice text is rebuilt only in this setter.
      if (errorNotice != null) {
        errorNotice.CustomParser = new StringFormatter.ParseString(Parse);
        errorNotice.RebuildText();
      }
      if (price != null) {
        price.Text = item.GetPriceString;
      }
    }
  }
}
