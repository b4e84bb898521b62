/*
 * Activates or deactivates its object by the same hardware test used for material choice; setting
 * HDActive false inverts it, so the object shows only on lesser hardware.
 */
using UnityEngine;

public class HDObjectResolver : MonoBehaviour {
    public bool HDActive = true;
	// Use this for initialization
	void Start () {
	    if (SystemInfo.graphicsShaderLevel >= 20 && QualitySettings.pixelLightCount > 0) {
            gameObject.active = HDActive;
        }
        else {
            gameObject.active = !HDActive;
        }
	}
}
