using UnityEngine;

/* Useful accurate timer */
/* Note : Two different timings, to simulate accurate in-game animation versus real-world time */
[AddComponentMenu("RENVEVIA Standard Utils/Timer")]
public class Timer : MonoBehaviour {

	public enum States
	{
		Undefined = 0,
		Wait = 1,
		SlideIn = 2,
		SlideOut = 3,
		RotateX = 4,
		RotateY = 5,
		RotateZ = 6,
		RotateClockwise = 7,
		RotateCounterClockWise = 8,
		RotateStart = 9,
		RotateEnd = 10,
		ShowTitle = 11
	};

	public bool	startTimer = true;
	public float normalTime = 0;
	public float smoothTime = 0;
	public States state = States.Undefined;
	public bool manualTimerAllowed = true;

	public States GetState() { return state; }
	public void SetState(States newState) { state = newState; }
	
	
	/* This will reset the timer, and cause it to stop
	   counting */
	public void Reset() {
		startTimer = false;
		normalTime = 0;
		smoothTime = 0;
	}

	public float StandardTime() { return normalTime; }
	
	public float SmoothTime() {
		return smoothTime;
	}
	
	public void StartTimer() { startTimer = true; }
	
	public void StopTimer() { startTimer = false; }
	
	public bool IsTimerRunning() { return startTimer; }
	
	public void ManualTimerTick()
	{
		if( manualTimerAllowed == true )
		{
			TimerTick();
		}
	}
	
	public void SetManualTimerMode(bool manualState)
	{
		manualTimerAllowed = manualState;
	}
	
	public void SetCurrentTime(float time) 
	{
		normalTime = time;
		smoothTime = time;
	}
	
	private void TimerTick() {
		if( startTimer == false)
			return;
			
		// Two clocks are kept: normalTime follows raw frame time and smoothTime the smoothed frame
		// time, so they drift apart over a run.
		normalTime += Time.deltaTime;
		smoothTime += Time.smoothDeltaTime;
	}

	private void Start() {
		// If this script is running, defer to this timer
		// version to prevent race conditions which tick the
		// timer too quickly, or lower the update frequency relative
		// to the game
		manualTimerAllowed = false;
	}

	private void Update() {
		if( manualTimerAllowed == false )
		{
			TimerTick();
		}
	}
}
