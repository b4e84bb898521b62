/*
 * Buys the item currently selected in GameCurrencyStore when pressed, and stays active only while
 * that purchase is possible.
 */
using UnityEngine;

public class UpgradeCurrentTowerButton : PushButton {
	public override void DoButtonAction() {
        GameCurrencyStore.Instance.PurchaseSelected();

		base.DoButtonAction();
	}

	public override void DoUpdateButtonState() {
		Active = GameCurrencyStore.Instance.CanPurchaseSelected();
		
		base.DoUpdateButtonState();
	}
}
