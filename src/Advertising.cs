using UnityEngine;

/// <summary>
/// Facade over the video-ad provider. No ad provider is present in this build, so no video is
/// ever ready and nothing is shown.
/// </summary>
public class Advertising
{
	public enum Feature
	{
		HasVideoReady
	}

	static Advertising s_ads = null;

	public static Advertising Instance
	{
		get
		{
			if (s_ads == null)
			{
				s_ads = new Advertising();
			}
			return s_ads;
		}
	}

	public bool CanSupportFeature(Feature feature)
	{
		return false;
	}

	public void OpenVideo()
	{
		Utils.Log("Advertising: no ad provider, no video to open");
	}
}
