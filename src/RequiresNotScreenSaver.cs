/*
 * Keeps its GameObject active only when the "screensaver" config flag is false.
 */
using UnityEngine;

public class RequiresNotScreenSaver : MonoBehaviour 
{
	void Start () 
	{
		gameObject.SetActive(!Config.GetBool("screensaver", false).Value);
	}
}
