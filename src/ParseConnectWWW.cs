/*
 * Demonstrates the networking helper: on the first Update it requests a profile image and sends an
 * authentication request, with callbacks that log the outcome or apply the image. The Init flag
 * keeps these requests from being sent again on later frames.
 */
using UnityEngine;
using System;

/**
 * Demo usage of ParseRequest
 */
public class ParseConnectWWW : MonoBehaviour
{
    private bool Init;
	// Callback for login authentication
	private void LoginCallback(WWW wwwResult)
	{
		// Only a null error counts as success here, while GrabFacebookImage also treats an empty
		// error string as success.
		if (wwwResult.error != null)
		{
			Debug.Log("Parse error: " + wwwResult.error);
		}
		else if (wwwResult.text != null)
		{
			Debug.Log("Parse response received (" + wwwResult.text.Length + " characters)");
		}
		else
		{
			Debug.Log("Parse succeeded but didn't respond");
		}
	}
	
	// Callback for the profile image
	private void GrabFacebookImage(WWW wwwResult)
	{
		if (!String.IsNullOrEmpty(wwwResult.error))
		{
			Debug.Log("Unable to retrieve image: " + wwwResult.error);
		}
		else if (wwwResult.texture != null)
		{
			// The downloaded image replaces the main texture of this object's material.
			renderer.material.mainTexture = wwwResult.texture;
		}
	}
	
	void  Update () 
	{
        if ( !Init ) {
            RENVEVIANetworking.Instance.Get("http://graph.facebook.com/100000000000000/picture?type=large", null, GrabFacebookImage );
    		
    		// Connect a user
    		RENVEVIANetworking.Instance.ParseAuthenticate("demo_user", "PASSWORD_PLACEHOLDER", LoginCallback);
            Init = true;
        }
	}
}
