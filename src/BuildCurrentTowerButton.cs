/*
 * Buys the selected store item, then ends hover on the selected tower base if there is one.
 */
using UnityEngine;

public class BuildCurrentTowerButton : PushButton {
	public override void DoButtonAction ()
	{
		GameCurrencyStore.Instance.PurchaseSelected();
		if(LevelState.Instance.GetSelectedObject() != null)
		{
			TowerBuilder tb = LevelState.Instance.GetSelectedObject().GetComponent(typeof(TowerBuilder)) as TowerBuilder;
			if(tb)
			{
				tb.OnHoverEnd();
			}
		}

		base.DoButtonAction ();
	}

	public override void DoUpdateButtonState ()
	{
		// Hidden entirely when one-click buying is on. Otherwise it is active and drawn only while
		// the selection is affordable.
		gameObject.SetActive(!GameState.Instance.OneClickBuy);
		IsActive = GameCurrencyStore.Instance.CanPurchaseSelected();
		renderer.enabled = IsActive;
		base.DoUpdateButtonState ();
	}
}
