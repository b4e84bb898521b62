/*
 * Destroys its object unless the build is a demo and not pre-release.
 */
using UnityEngine;

public class DemoOnly : MonoBehaviour {

	// Use this for initialization
	void Start () {
	    if(!ApplicationState.IsPreRelease && ApplicationState.IsDemoBuild)
			return;
		
		DestroyObject(gameObject);
	}
}
