/*
 * Produces a looping 0-to-1 value from a Timer component on the same object; GetPositionT divides
 * the timer's time by rate and restarts the timer once the value passes 1.
 */
using UnityEngine;

public class PathFollow : MonoBehaviour 
{	
	private Timer timer;
	public int path = 0;
	public float rate = 10f;
	
	private Vector3 lastHeading;
	private float pathPos = 0f;
	
	void Start()
	{
		timer = GetComponent(typeof(Timer)) as Timer;
		if(!timer)
		{
			Debug.LogError("Timer was not found");
			return;
		}
		
		timer.Reset();
		timer.StartTimer();
	}
	
	#region - Path Accessors -

	public void SetPathPosition(float pos)
	{
		pathPos = pos;
	}

	public void SetPath(int p)
	{
		path = p;
	}

	public float GetPositionT()
	{
		if(!timer)
		{
			return 0;
		}

		// With rate 10, a StandardTime of 5 gives 0.5; past 10 the value clamps to 1 and the timer
		// restarts.
		float positionT = timer.StandardTime() / rate;
		if(positionT > 1)
		{
			positionT = 1;
			timer.Reset();
			timer.StartTimer();
		}
		return positionT;
	}
	#endregion
	
	void Update()
	{
	}
}
