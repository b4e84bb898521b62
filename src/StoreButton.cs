/*
 * A push button that buys the store item named by its product ID and, when it is missing or
 * inactive, dims itself by darkening its starting colour.
 */
using UnityEngine;

public class StoreButton : PushButton
{
	public string ProductID;

	public bool closeDialog;

	private Color initialColor;

	public override void DoButtonAction()
	{
		StoreItem storeItem = Store.Instance.FindStoreItem(ProductID);
		if (storeItem != null)
		{
			storeItem.PurchaseItem();
			// Closes the parent dialog only when requested and when one exists.
			if (closeDialog && DialogController.GetParentDialog(base.gameObject) != null)
			{
				DialogController.CloseParentDialog(base.gameObject);
			}
		}
		base.DoButtonAction();
	}

	public override void DoUpdateButtonState()
	{
		StoreItem storeItem = Store.Instance.FindStoreItem(ProductID);
		base.Active = storeItem != null && storeItem.IsActive;
		// The darkening is skipped when an inactive material is set, e.g. a colour of 1.0 per
		// channel becomes 0.7.
		if (!base.Active && InactiveMaterial == null)
		{
			Color color = initialColor;
			color.r *= 0.7f;
			color.b *= 0.7f;
			color.g *= 0.7f;
			base.renderer.material.color = color;
		}
		base.DoUpdateButtonState();
	}

	public override void InitializeButtonState()
	{
		// Stored here so dimming always starts from the original colour and does not compound on
		// repeated updates.
		initialColor = base.renderer.material.color;
		base.InitializeButtonState();
	}
}
