using UnityEngine;

public class GuiTabSocial : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		// Hidden when the Profiles config flag is false; the flag defaults to true.
		gameObject.SetActive(Config.GetBool("Profiles", true).Value);
	}
}
