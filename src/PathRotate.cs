/*
 * Runs the same looping cycle as PathFollow each frame: the Timer's time over rate, clamped at 1,
 * restarting the Timer whenever the value passes 1.
 */
using UnityEngine;

public class PathRotate : MonoBehaviour 
{	
	private Timer timer;
	public int path = 0;
	public float rate = 10f;
	
	private Vector3 lastHeading;
	
	void Start()
	{
		// Without a Timer on the object, Start logs an error and Update returns early every frame.
		timer = GetComponent(typeof(Timer)) as Timer;
		if(!timer)
		{
			Debug.LogError("Timer was not found");
			return;
		}
		
		timer.Reset();
		timer.StartTimer();
	}
	
	void Update()
	{
		if(!timer)
		{
			return;
		}

		float positionT = timer.StandardTime() / rate;
		if(positionT > 1)
		{
			positionT = 1;
			timer.Reset();
			timer.StartTimer();
		}
	}

	public void SetPath(int p)
	{
		path = p;
	}

}
