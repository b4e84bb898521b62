/*
 * Pulses the material alpha from minAlpha up to maxAlpha and back over looptime seconds of real
 * time, then holds minAlpha through pauseTimeBetweenLoops before the next pulse starts.
 */
using UnityEngine;

// \ingroup Rendering
public class AlphaPulse : MonoBehaviour 
{
	public float
		minAlpha = 0.02f,
		maxAlpha = 0.08f,
		looptime = 4.0f,
		pauseTimeBetweenLoops = 4.0f;
	
	private float
		nextLoopStart = 0;
	private float?
		startTime;
	
	public void Update()
	{
		if(renderer == null)
			return;
		
        if (Time.realtimeSinceStartup > nextLoopStart)
        {
			// start my timer
			startTime = Time.realtimeSinceStartup;
			nextLoopStart = (float)startTime + looptime + pauseTimeBetweenLoops;
		}

		if(startTime.HasValue)
		{
			// Once the pulse time is over, alpha is pinned to minAlpha and startTime is cleared,
			// so nothing changes until the next loop.
			if(startTime + looptime < Time.realtimeSinceStartup)
			{
				Color color = renderer.material.color;
				color.a = minAlpha;
				renderer.material.color = color;
				startTime = null;
				return;
			}

			// Doubling makes t run from 0 to 2, which PingPong folds into 0 to 1 and back; with
			// looptime 4, one second in gives t = 0.5.
			float t = (Time.realtimeSinceStartup - (float)startTime) / looptime * 2.0f;
			t = Mathf.PingPong(t, 1);
			
			Color c = renderer.material.color;
			c.a = (maxAlpha - minAlpha) * t + minAlpha;
			renderer.material.color = c;
		}
	}
}
