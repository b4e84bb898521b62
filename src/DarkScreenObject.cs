/*
 * Each frame, while a DarkScreenManager exists, asks for the dark screen to sit Depth beyond this
 * object's z.
 */
using UnityEngine;

public class DarkScreenObject : MonoBehaviour
{
	public float Depth = 0.1f;

	private void Start()
	{
	}

	private void Update()
	{
		if (DarkScreenManager.Instance == null)
		{
			return;
		}
		Vector3 position = base.gameObject.transform.position;
		DarkScreenManager.Instance.DarkScreenDepth = position.z + this.Depth;
	}
}
