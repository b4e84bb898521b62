using UnityEngine;

/// <summary>
/// Provides a day night cycling of the sun depending on time.
/// </summary>
public class ReefDayNight : MonoBehaviour
{
	bool dir = false;
	float T = 0;

	public float dayNightRate = 15.0f;

	void Start()
	{
		// With no reef builder the component turns itself off, but the rest of Start still runs.
		if(ReefBuilder.Instance == null) {
			enabled = false;
		}
		
		if(PlayerProfile.Instance != null)
		{
			dayNightRate = Mathf.Lerp(1.0f, 60.0f, Mathf.Clamp01(PlayerProfile.Instance.GetProfilefloat("reefdaynightrate", 0.25f, false)));
		}
		else
		{
			dayNightRate = 0.25f;
		}
	}

	void Update()
	{		
		if(PlayerProfile.Instance != null && PlayerProfile.Instance.GetProfileBool("reefdaynightenabled", true, false) == false)
		{
			EnvironmentManager.Instance.sceneDepth = 45;
			return;
		}
		
		// Lets do something interesting, if the reeflandbuilder is active we should 
		// compress time...and do it in a short time, do a full day night cycle in 10s...
		if(BuildScreenInputHandler.Instance.BuildMode == true)
		{
			// Build mode speeds the cycle up to rate 1 and forces the direction to reverse.
			dayNightRate = 1.0f;
			dir = false;	
		}
		else
		{
			// The profile value 0..1 maps to a half-cycle lasting 60 to 600 seconds.
			dayNightRate = Mathf.Lerp(1.0f/60.0f, 1.0f/600.0f, Mathf.Clamp01(PlayerProfile.Instance != null ? PlayerProfile.Instance.GetProfilefloat("reefdaynightrate", 0.25f, false) : 0.25f));
		}
		
		if(dir == true)
			T += Time.deltaTime * dayNightRate;
		else
			T -= Time.deltaTime * dayNightRate;
		
		// T turns at either end and is kept in 0..1, so the cycle goes on after build mode has
		// held it at 0.
		if(T > 1 || T < 0)
			dir = !dir;
		T = Mathf.Clamp01(T);
		
		EnvironmentManager.Instance.sceneDepth = Mathf.Lerp(45, 200, Mathf.Clamp01(T));
	}
}
