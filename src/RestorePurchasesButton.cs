/*
 * Button that removes itself when the store cannot restore purchases; otherwise pressing it starts
 * a restore and closes its parent dialog.
 */
using UnityEngine;

public class RestorePurchasesButton : PushButton {
 
	public override void InitializeButtonState()
	{
        if (Store.Instance == null || !Store.Instance.CanSupportFeature(Store.StoreCapabilities.RestoreIAP))
        {
            DestroyObject(this.gameObject);
        }
		base.InitializeButtonState ();
	}
	public override void DoButtonAction ()
	{
		if (Store.Instance != null)
		{
			Store.Instance.RestorePurchases();
		}
        DialogController.CloseParentDialog(gameObject);
		base.DoButtonAction ();
	}
}
