/*
 * Every frame, in edit mode too, multiplies localScale up the parent chain and logs whether the
 * combined x and y scales agree within tollerance.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScaleChecker : MonoBehaviour {
	public float tollerance = float.Epsilon;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 scale = Vector3.one;
		// Example: an own scale of (2,1,1) under a parent of (1,2,1) gives (2,2,1), which is
		// reported as uniform.
		for( Transform t = gameObject.transform; t != null; t = t.parent ) {
			scale.x *= t.localScale.x;
			scale.y *= t.localScale.y;
			scale.z *= t.localScale.z;
		}
		
		if( Mathf.Abs(scale.x - scale.y) > tollerance ) {
			Utils.LogError( "The scalar on " + gameObject.name + " is non-uniform. " + scale.x + " x " + scale.y );
		} else {
			Utils.Log( "The scalar on " + gameObject.name + " is uniform. " + scale.x + " x " + scale.y );
		}
	}
}
