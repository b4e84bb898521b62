using UnityEngine;

/// <summary>
/// Randomly plays an open/close animation on the game object is the Animation component is available.
/// </summary>
/// <remarks>
/// This is almost purely decoration and is planned to be used for 
/// the more interesting game objects in the game environments.
/// </remarks>
public class GiantClam : MonoBehaviour 
{
	bool open = false;
	float nextTime = -1;
	public ParticleSystem emitter;

	void Update()
	{
		if(nextTime > Time.timeSinceLevelLoad)
			return;

		// Each toggle waits a random 5 to 25 seconds, scheduled before the animation check so
		// missing animation does not trigger a retry every frame.
		nextTime = Time.timeSinceLevelLoad + Random.RandomRange(5f, 25f);

		if(animation == null)
			return;

		// The state is only flipped when there is something to animate.
		open = !open;
		animation.Play(open ? "Open" : "Close");

		if(emitter != null)
			emitter.enableEmission = open;
	}
}
