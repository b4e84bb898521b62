/*
 * Queues one prefab and creates it on the next Update as a child of this object, placed at its
 * local origin. It then hands the new object to the caller's callback and disables itself until
 * the next request.
 */
using UnityEngine;

public class CenterDialogController : MonoBehaviour {

	static CenterDialogController s_ctrl;
	GameObject prefab;
	System.Action<GameObject> callback;

	public static CenterDialogController Instance {
		get { return s_ctrl; }
	}
	
	void DeferredCreate()
	{
		Debug.Log ( "Create center dialog " + prefab.name );
		GameObject go = Utils.InstantiateAsChild ( prefab, transform.position, gameObject, false );
		prefab = null;
		try {
			if ( go != null ) {
				go.transform.localPosition = Vector3.zero;
				if ( callback != null )
					callback(go);
			}
		} catch {}
		enabled = false;
	}

	void Awake ()
	{
		s_ctrl = this;
		enabled = false;
	}

	void Update ()
	{
		if ( prefab != null )
			DeferredCreate();
	}

	public void Instantiate ( GameObject prefab, System.Action<GameObject> callback = null )
	{
		// A request made while another is still pending is dropped.
		if ( prefab == null || this.prefab != null )
			return;
		this.prefab = prefab;
		this.callback = callback;
		enabled = true;
	}

}
