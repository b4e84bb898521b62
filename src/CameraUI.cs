using UnityEngine;

/// <summary>
/// Sits on the UI camera and picks the UI object under the cursor or the first touch, the UI
/// counterpart of CameraWorld. Only the layers this camera draws can be picked.
/// </summary>
public class CameraUI : MonoBehaviour
{
	private static CameraUI s_CameraUI;

	public static CameraUI Instance
	{
		get { return s_CameraUI; }
	}

	/// <summary>
	/// The object under the mouse, or null.
	/// </summary>
	public GameObject CursorOverObject
	{
		get { return Pick(Input.mousePosition); }
	}

	/// <summary>
	/// The object under the first touch, or null when nothing touches the screen.
	/// </summary>
	public GameObject TouchOverObject
	{
		get
		{
			if (Input.touchCount == 0)
				return null;
			return Pick(Input.touches[0].position);
		}
	}

	GameObject Pick(Vector3 screenPosition)
	{
		Ray ray = camera.ScreenPointToRay(screenPosition);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, Mathf.Infinity, camera.cullingMask))
		{
			return hit.collider.gameObject;
		}
		return null;
	}

	void Awake()
	{
		s_CameraUI = this;
	}

	void OnDestroy()
	{
		if (s_CameraUI == this)
			s_CameraUI = null;
	}
}
