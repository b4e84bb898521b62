/*
 * Shows social bar variants and slides the bar according to login state and display style. Each
 * frame it enables the AutoPosition only when logged in. It activates the large bar for the
 * Landscape1610, Landscape169 and Landscape32 styles and the small bar for Landscape43 and
 * Landscape54. It then eases the local position toward the positioner's position when logged in,
 * or toward zero when logged out or in build mode.
 */
using UnityEngine;

public class SocialBarPosition : MonoBehaviour 
{
	public AutoPosition	positioner;
	public GameObject socialBar;
	public GameObject socialBarSmall;
	public GameObject socialBarLarge;
	
	void Start () 
	{
		bool canAccessUser = SocialNetworking.Instance != null && SocialNetworking.Instance.IsLoggedIn;
		if(!canAccessUser)
		{
			// When not logged in at start, the bar jumps to the positioner's position first, so it
			// visibly eases back to zero.
			transform.localPosition = positioner.GetPosition();
		}
		Update();
	}
	
	void Update ()
	{
		bool canAccessUser = SocialNetworking.Instance != null && SocialNetworking.Instance.IsLoggedIn;
		
		if( positioner != null )
		{
			positioner.enabled = canAccessUser;
		}
	
	
		bool isWideScreen = canAccessUser && (ScreenManager.GetDisplayStyle == ScreenManager.DisplayStyle.Landscape1610 ||
			ScreenManager.GetDisplayStyle == ScreenManager.DisplayStyle.Landscape169 ||
			ScreenManager.GetDisplayStyle == ScreenManager.DisplayStyle.Landscape32);
			
		bool isMediumScreen = canAccessUser && (ScreenManager.GetDisplayStyle == ScreenManager.DisplayStyle.Landscape43 ||
			ScreenManager.GetDisplayStyle == ScreenManager.DisplayStyle.Landscape54);
			
		if(socialBar != null)
		{
			socialBar.SetActive(canAccessUser);
		}
		if(socialBarLarge != null)
		{
			socialBarLarge.SetActive(isWideScreen);
		}
		if(socialBarSmall != null)
		{
			socialBarSmall.SetActive(isMediumScreen);
		}
		
		// Build mode only changes the slide target, not which bars are active.
		if(BuildScreenInputHandler.Instance != null)
		{
			if(BuildScreenInputHandler.Instance.BuildMode)
			{
				canAccessUser = false;
			}
		}
		
			
		if(!canAccessUser)
		{
			// The lerp factor scales with frame time; at 60 fps, 8 per second moves about 13% of
			// the remaining distance each frame.
			transform.localPosition = Vector3.Lerp(transform.localPosition, Vector3.zero, Time.deltaTime * 8);
		}
		else
		{
			transform.localPosition = Vector3.Lerp(transform.localPosition, positioner.GetPosition(), Time.deltaTime * 12);
		}
	}
	
}
