/*
 * Each frame copies ReefBuilder's current selection into selectedObject, even when it is null,
 * then turns this object to face the selection if one exists.
 */
using UnityEngine;

public class FollowSelectedObject : MonoBehaviour {

	public GameObject selectedObject;
	
	void Update()
	{
		if(ReefBuilder.Instance == null)
			return;
		selectedObject = ReefBuilder.Instance.CurrentSelectedObject;
		if(ReefBuilder.Instance.CurrentSelectedObject== null)
			return;
		gameObject.transform.LookAt(ReefBuilder.Instance.CurrentSelectedObject.transform.position, Vector3.up);
	}

}
