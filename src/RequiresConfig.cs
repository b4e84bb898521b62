/*
 * Deactivates its GameObject at start when the config flag named by ConfigKey is true, with
 * defaultValue as the fallback.
 */
using UnityEngine;

public class RequiresConfig : MonoBehaviour 
{
	public string ConfigKey = string.Empty;
	public bool defaultValue = false;
	
	void Start () 
	{
		if(Config.GetBool(ConfigKey, defaultValue).Value)
		{
			gameObject.SetActive(false);
		}
	}
}
