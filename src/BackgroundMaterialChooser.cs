/*
 * Picks the renderer's material on start: normalMaterial by default, replaced by IAPMaterial in
 * free-to-play builds whose store supports in-app purchases.
 */
using UnityEngine;

public class BackgroundMaterialChooser : MonoBehaviour {
	
	public Material IAPMaterial;
	
	public Material normalMaterial;
	
	private void Start()
	{
		if (normalMaterial != null)
		{
			renderer.material = normalMaterial;
		}
		
		if (IAPMaterial != null && ApplicationState.IsFreeToPlay)
		{
            if (Store.Instance.CanSupportFeature(Store.StoreCapabilities.IAP))
            {
                renderer.material = IAPMaterial;
            }
		}
	}
}
