/*
 * Steps a ScrollArea on the same object by fixed intervals of its normalized position T.
 * ScrollForward and ScrollBackward set a new target and start a RampUp timer; Update lerps T from
 * startT to targetT along that timer, and otherwise holds T at targetT.
 */
using UnityEngine;

public class ScrollController : MonoBehaviour 
{
	private ScrollArea scrollArea;
	public float scrollInterval = 0.0f;
	public float scrollTime = 0.0f;
	
	[HideInInspector]
	public float startT = 0.0f;
	[HideInInspector]
	public float targetT = 0.0f;
	
	private Timers.Interval scrollTimer;
	
	void Awake () 
	{
		scrollArea = GetComponent<ScrollArea> ();
		if ( !scrollArea ) 
		{
			Debug.LogError("ScrollController should be attached to the same object as a scrollArea, but can't find one.");
			return;
		}
		
		// Momentum is disabled and the target starts at the area's current position, so T is
		// driven only from this component.
		scrollArea.useMomentum = false;
		targetT = scrollArea.T;
	}
	
	void Update()
	{
		if( scrollTimer != null && scrollTimer.IsTimerRunning )
		{
			scrollArea.T = Mathf.Lerp(startT, targetT, scrollTimer.T);
			// Once the timer reaches 1 it is stopped, and later frames hold T at targetT.
			if( Mathf.Approximately(scrollTimer.T, 1.0f))
			{
				scrollTimer.StopTimer();
			}
		}
		else
		{
			scrollArea.T = targetT;
		}
	}
	
	public void ScrollForward()
	{
		// Steps only when a full interval fits; for example, with an interval of 0.25 and T at
		// 0.8, nothing happens.
		if(scrollArea.T + scrollInterval <= 1.0f)
		{
			startT = scrollArea.T;
			targetT += scrollInterval;
			targetT = Mathf.Clamp01(targetT);
			scrollTimer = new Timers.Interval(scrollTime);
			scrollTimer.SetInterpolationStyle (Timers.InterpolationStyle.RampUp);
			scrollTimer.StartTimer();
		}
	}
	public void ScrollBackward()
	{
		if(scrollArea.t - scrollInterval >= 0.0f)
		{
			startT = scrollArea.T;
			targetT -= scrollInterval;
			targetT = Mathf.Clamp01(targetT);
			scrollTimer = new Timers.Interval(scrollTime);
			scrollTimer.SetInterpolationStyle (Timers.InterpolationStyle.RampUp);
			scrollTimer.StartTimer();
		}
	}
	
	public bool IsScrolling
	{
		get
		{
			if(scrollTimer == null)
			{
				return false;
			}
			return scrollTimer.IsTimerRunning;
		}
	}
}
