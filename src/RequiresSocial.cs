/*
 * Each frame, combines the social config flag with the requested login and Facebook capabilities.
 * A passing object is moved to the UI layer, and a failing one is destroyed when destroyOnFail is
 * set.
 */
using UnityEngine;

public class RequiresSocial : MonoBehaviour 
{
	public bool socialAvailable = false;
	public bool requiresLogin = false;
	public bool requiresFacebook = false;
	public bool destroyOnFail = true;
	
	void Update () 
	{
		bool enable = socialAvailable;
		
		if(SocialNetworking.Instance == null)
		{
			enable = false;
		}
		else
		{
			if(requiresLogin)
			{
				// Each required capability can only clear the flag, never set it, so every
				// requested check must pass.
				enable &= SocialNetworking.Instance.CanSupportFeature(SocialNetworking.Capabilities.IsLoggedIn);
			}
			if(requiresFacebook)
			{
				enable &= SocialNetworking.Instance.CanSupportFeature(SocialNetworking.Capabilities.Facebook);
			}
		}
		
		
		
		if(enable)
		{
			// Objects that pass are moved to the UI layer.
			gameObject.layer = Layers.UI;
		}
		
		if(destroyOnFail)
		{
			if(!enable)
			{
				DestroyObject(gameObject);
			}
		}
	}
	
	void Start()
	{
		// Reads the "social" config flag (default true) and then runs Update at once, so the check
		// applies before the first frame.
		socialAvailable = Config.GetBool("social", true).Value;
		Update();
	}
}
