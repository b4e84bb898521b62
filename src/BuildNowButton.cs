/*
 * Builds the current item with premium currency. It takes PremiumBuildValue from purchased coins
 * and credits that value, converted to shells, to in-game coins. It also raises the current
 * tower's InvalidCoinValue by the same amount before purchasing.
 */
using UnityEngine;

public class BuildNowButton : PushButton {

	public override void DoButtonAction()
	{
		InGameStoreItem item = GameCurrencyStore.Instance.CurrentItem;
		// With no current item nothing is charged.
		if(item == null) return;
		
		// Cost increase by being premium
		if(TowerBuilder.Current != null && TowerBuilder.Current.CurrentTower != null)
			TowerBuilder.Current.CurrentTower.InvalidCoinValue += GameState.Instance.ConvertCoinsToShells(FishVsCrabFormatter.Instance.PremiumBuildValue);
		
		Wallet.Instance.InGameCoins += (GameState.Instance.ConvertCoinsToShells(FishVsCrabFormatter.Instance.PremiumBuildValue));
		Wallet.Instance.PurchasedCoins -= FishVsCrabFormatter.Instance.PremiumBuildValue;
		item.PurchaseItem();

		base.DoButtonAction();
	}
	
}
