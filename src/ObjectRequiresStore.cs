/*
 * Destroys its game object at start unless the store supports at least one of the listed
 * capabilities.
 */
using UnityEngine;

public class ObjectRequiresStore : MonoBehaviour
{
	public Store.StoreCapabilities[] usesCaps;

	private void Start()
	{
		bool state = false;
		// A null or empty list leaves state false, so the object is destroyed.
		if (usesCaps != null)
		{
			for (int i = 0; i < usesCaps.Length; i++)
			{
				if (Store.Instance.CanSupportFeature(usesCaps[i]))
				{
					state = true;
					break;
				}
			}
		}
		if (!state)
		{
			Object.DestroyObject(base.gameObject);
		}
	}
}
