/*
 * Activates its GameObject only when the "profiles" config flag is set. If "inheritprofile" is
 * also set, it additionally requires a social network that reports a logged-in user.
 */
using UnityEngine;

public class RequiresProfiles : MonoBehaviour 
{
	void Start () 
	{
		if( Config.GetBool("profiles", false).Value == true )
		{
			if(Config.GetBool("inheritprofile", false).Value == true)
			{
				if( SocialNetworking.Instance == null || !SocialNetworking.Instance.CanSupportFeature( SocialNetworking.Capabilities.IsLoggedIn ) )
				{
					gameObject.SetActive(false);
					return;
				}
			}
			
			gameObject.SetActive(true);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}
