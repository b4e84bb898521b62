using UnityEngine;

/// <summary>
/// Shows the pirate flag once its metagame item has been collected.
/// </summary>
public class ShowPirateFlag : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Try Active the billboard
		gameObject.SetActive(GameDatabase.Instance.IsMetagameItemCollected("pirateflag"));
	}
}
