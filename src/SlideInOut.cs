/*
 * Slides the object's local x and y between an out position and an in position over Rate seconds,
 * timed by a Timer component, and can slide back out on its own after Delay seconds. SlideIn and
 * SlideOut only record the start time and set a flag. Update then moves the object each frame from
 * the time elapsed since that start.
 */
using UnityEngine;

[AddComponentMenu("RENVEVIA Standard Utils/Slide In-Out")]
public class SlideInOut : MonoBehaviour {
	public enum Alignment { None = 0, AlignCameraX = 1, AlignCameraY = 2 };

	public float InX;
	public float InY;
	public float OutX;
	public float OutY;
	public bool StartOut = true;
	public float Rate = 0.5f;
	public float Delay = 2.0f;
	/// <summary>
	/// Defaults to true, so unless changed the first Update starts sliding in, measured from a
	/// StartTime of 0.
	/// </summary>
	public bool MoveIn = true;
	public bool MoveOut = false;
	public bool UseDelay = false;
	public Timer timer;
	public Alignment cameraAlignment = Alignment.None;
	public bool DeactivateOnOut = true;
	
	private bool IsIn = false;
	private bool DelayStart = false;
	private bool IsOut = true;
	private float StartTime = 0;
	
	void Start () {
		Vector3 localPosition = transform.localPosition;
		
		IsIn = !StartOut;
		IsOut = StartOut;
		if(StartOut) {
			localPosition.x = OutX;
			localPosition.y = OutY;
		}
		else {
			localPosition.x = InX;
			localPosition.y = InY;
		}
		transform.localPosition = localPosition;
		
		// Get a timer if none available
		if(!timer) {
			timer = GetComponent(typeof(Timer)) as Timer;
			if(!timer) {
				// Pop out an error if it can't find the timer, this is also null if the internal code doesn't init the timer 
				Utils.LogError("Timer not available for "+this.name+" ( " + this.gameObject.name + " ) ");
			}
		}
		timer.StartTimer();
	}
	
	public void SlideIn() {
		StartTime = timer.SmoothTime();
		MoveIn = true;
		gameObject.active = true;
	}
	
	public void SlideOut() {
		StartTime = timer.SmoothTime();		
		MoveOut = true;
	}
	
	public bool IsObjectIn() {
		return IsIn;
	}
	
	public bool IsObjectOut() {
		return IsOut;
	}
	
	public bool IsMoving() {
		return (MoveIn || MoveOut);
	}

	private void SlideObjectIn() {
		// p is the fraction of the slide done, clamped at 1; e.g. Rate 0.5 with 0.25 seconds
		// elapsed gives p 0.5, halfway between out and in.
		float p = Mathf.Min(1.0f, (timer.SmoothTime() - StartTime)/Rate);
		Vector3 localPosition = transform.localPosition;
		
		localPosition.x = Mathf.Lerp(OutX, InX, p);
		localPosition.y = Mathf.Lerp(OutY, InY, p);
		// Camera alignment replaces one local axis with the main camera's world position on that
		// axis.
		if(cameraAlignment == Alignment.AlignCameraX) {
			localPosition.x = Camera.mainCamera.transform.position.x;
		}
		else if(cameraAlignment == Alignment.AlignCameraY) {
			localPosition.y = Camera.mainCamera.transform.position.y;
		}
		transform.localPosition = localPosition;
		
		if(p == 1.0f) {
			MoveIn = false;
			IsIn = true;
		}
		// Clearing MoveOut cancels any slide out, and because Update checks MoveIn first, a slide
		// in wins when both were requested.
		IsOut = false;
		MoveOut = false;
	}
	
	private void SlideObjectOut() {
		float p = Mathf.Min(1.0f, (timer.SmoothTime() - StartTime)/Rate);
		Vector3 localPosition = transform.localPosition;
		
		localPosition.x = Mathf.Lerp(InX, OutX, p);
		localPosition.y = Mathf.Lerp(InY, OutY, p);
		if(cameraAlignment == Alignment.AlignCameraX) {
			localPosition.x = Camera.mainCamera.transform.position.x;
		}
		else if(cameraAlignment == Alignment.AlignCameraY) {
			localPosition.y = Camera.mainCamera.transform.position.y;
		}
		transform.localPosition = localPosition;
		
		if(p == 1.0f) {
			MoveOut = false;
			IsOut = true;
			if(DeactivateOnOut) {
				gameObject.active = false;
			}
		}
		IsIn = false;
		MoveIn = false;
	}
	
	private void Update () {		
		// Timer.ManualTimerTick only advances the clock while the Timer allows manual mode; once
		// the Timer's own Start has turned that off, the Timer ticks itself in its Update.
		timer.ManualTimerTick();
		
		if(MoveIn) {
			SlideObjectIn();
		}
		if(MoveOut) {
			SlideObjectOut();
		}
		
		if(UseDelay) {
			// If way in, wait T, and then slide out (MILD assumption here is that we are slide_in)
			if(IsIn) {
				// The delay reuses StartTime, taken once when the object is first found fully in;
				// SlideOut then resets it for the slide out.
				if(!DelayStart) {
					DelayStart = true;
					StartTime = timer.SmoothTime();
				}
				
				float p = Mathf.Min(1.0f, (timer.SmoothTime() - StartTime)/Delay);				
				if(p == 1.0f) {					
					SlideOut();
				}
			}
		}
	}
}
