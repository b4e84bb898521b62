/*
 * Picks one of three materials at start: the standalone one when shader level is at least 20 and
 * pixel lights are enabled, otherwise a mobile HD or plain mobile material by screen width. For
 * example, a 1024-pixel-wide screen without pixel lights gets the mobile HD material.
 */
using UnityEngine;

public class HDMaterialResolver : MonoBehaviour {
    public Material mobileMaterial;
    public Material mobileHDMaterial;
    public Material standaloneMaterial;
	// Use this for initialization
	void Start () {
        if (SystemInfo.graphicsShaderLevel >= 20 && QualitySettings.pixelLightCount > 0) {
            renderer.material = standaloneMaterial;
        }
        else if (Screen.width > 800) {
            renderer.material = mobileHDMaterial;
        }
        else {
            renderer.material = mobileMaterial;
        }
        
	}
}
