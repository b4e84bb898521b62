/*
 * On Awake, destroys its GameObject unless requireMobileScreen matches Utils.IsMobileDisplay.
 */
using UnityEngine;

public class ScreenRequire : MonoBehaviour {

	public bool requireMobileScreen = false;
	
	// Use this for initialization
	void Awake () {
		if( requireMobileScreen && Utils.IsMobileDisplay )
			return;
		if( !requireMobileScreen && !Utils.IsMobileDisplay )
			return;
		
		Object.Destroy( gameObject );
	}
}
