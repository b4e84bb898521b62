/*
 * Shows either an in-app store item or a promo on a push button, and buys it when pressed.
 * SetupButton stores one of the two. InitializeButtonState copies its icon, title, description,
 * price and active flag onto the assigned renderer and text fields. A press closes the parent
 * dialog and then calls PurchaseItem.
 */
using UnityEngine;

[AddComponentMenu("User Interfaces/SelviRo/Store/Push Button")]
public class StorePushButton : PushButton {
    public MeshRenderer hoverRenderer;
    public IAPStoreItem item;
    public PromoStoreItem promo;
    public LocalizeText title;
    public LocalizeText desc;
    public CCText cost;

    public void SetupButton(IAPStoreItem i) {
        item = i;
        IsActive = i.IsActive;
    }
    public void SetupButton(PromoStoreItem i) {
        promo = i;
        IsActive = i.IsActive;
    }

    public override void InitializeButtonState() {
        if (item != null) {
            hoverRenderer.sharedMaterial = item.Icon;
            title.SetTextID(item.Title);
            desc.SetTextID(item.Description);
            cost.Text = item.GetPriceString;
            IsActive = item.IsActive;
        }
        // When both item and promo are set, the promo's values are written last, so they are the
        // ones shown.
        if (promo != null) {
            hoverRenderer.sharedMaterial = promo.Icon;
            title.SetTextID(promo.Title);
            desc.SetTextID(promo.Description);
            cost.Text = promo.GetPriceString;
            IsActive = promo.IsActive;
        }

        base.InitializeButtonState();
    }

    public override void DoButtonAction() {
        DialogController.CloseParentDialog(this.gameObject);
        if (MainMenuUI.Instance != null) {
            MainMenuUI.Instance.HidingStoreUI();
        }

        if (item != null)
            item.PurchaseItem();

        if (promo != null)
            promo.PurchaseItem();

        // The game is unpaused after the purchase call, whichever of the two was bought.
        GameState.Instance.PauseGame = false;
        base.DoButtonAction();
    }
}
