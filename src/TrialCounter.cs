using UnityEngine;

// Destroy the counter if the user has already upgraded.
public class TrialCounter : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// The counter is removed for premium users, or when no buy wall is shown.
		if (GameDatabase.Instance.IsGamePremium || !GameDatabase.Instance.IsShowBuyWall) 
		{
			GameObject.DestroyObject(gameObject);
		}
	}
}
