/*
 * Drives one of three simple animations from a Timers lerp timer: Pulse scales the transform
 * between two sizes, ProjectorPulse changes an attached Projector's orthographic size, and Slide
 * moves the object from an offset origin back to where it was placed. Setup runs in DelayedStart,
 * called from Start, or from the first Update when an AutoPosition component is present. Play and
 * PlayReverse build a fresh timer on each call, and LateUpdate copies the timer's current value
 * onto the transform or projector every frame.
 */
using UnityEngine;

/* When in doubt, always make the most manual animator this long */
[AddComponentMenu("RENVEVIA Standard Utils/Animation/Simple Animations")]
public class SimpleAnimations : MonoBehaviour
{
	/// <summary>
	/// None creates no timer and changes nothing, and IsDone reports true for it.
	/// </summary>
	public enum AnimationType { None=0, Pulse=1, ProjectorPulse=2, Slide=3 };
	
	public AnimationType animationType;		
	public Timers.InterpolationStyle defaultInterpolation;
	public Timers.TimeDirection defaultDirection;	
	public float animDuration = 1.0f;
	public bool playOnStart = true;
	
	// For pulse type animations mainly
	public Vector3		pulseMinSize;
	public Vector3		pulseMaxSize;
	
	// For Projector Animations, it is this
	public float		projectorMinSize;
	public float		projectorMaxSize;
	
	private Projector	projector;
	private Timers.LerpVector		vectorTimer;
	private Timers.LerpFloat		floatTimer;
	
	// For slide animations, it's this
	private Vector3		startPosition = Vector3.zero;
	private Vector3		endPosition = Vector3.zero;
	public Vector3		slideOriginOffset = Vector3.zero;
	
	/// <summary>
	/// Set in Start; when true, Update runs DelayedStart once and clears it, so the setup happens
	/// one frame after Start.
	/// </summary>
	private bool		callStart = true;	
	
	public	void Start()
	{		
		// With an AutoPosition component present, setup waits for the first Update, so the Slide
		// endpoints come from the local position the object has at that point rather than at
		// Start.
		if( GetComponent<AutoPosition>() != null )
		{
			this.callStart = true;
			return;
		}
		
		this.callStart = false;
		DelayedStart();
	}
	
	public void DelayedStart()
	{
		switch(animationType)
		{
		case AnimationType.Pulse:
			break;
		case AnimationType.ProjectorPulse:
			break;
		case AnimationType.Slide:
			// The slide runs from the placed position plus slideOriginOffset back to the placed
			// position; e.g. placed at (0,0,0) with offset (0,-5,0) it starts at (0,-5,0) and ends
			// at (0,0,0). The object is moved to the start at once so it is not shown at its end
			// point first.
			startPosition = transform.localPosition + slideOriginOffset;
			endPosition = transform.localPosition;
			transform.localPosition = startPosition;
			break;
		}
		
		if( playOnStart )
		{
			Play ();
		}
	}
	
	/// <summary>
	/// Reports true when the type has no timer yet, as well as when its timer has finished.
	/// </summary>
	public bool IsDone {
		get { 
			switch(animationType)
			{
			case AnimationType.Pulse:
				if( vectorTimer != null )
				{
					return vectorTimer.IsDone;
				}
				break;
			case AnimationType.ProjectorPulse:
				if( floatTimer != null )
				{
					return floatTimer.IsDone;
				}
				break;
			case AnimationType.Slide:
				if( vectorTimer != null )
				{
					return vectorTimer.IsDone;
				}
				break;
			default:
				return true;
			}
			return true;
		}
	}
	
	public void Play()
	{
		// No matter what, ReInit the timer if need be
		switch( animationType )
		{
		case AnimationType.Pulse:
			{
				vectorTimer = new Timers.LerpVector(pulseMinSize, pulseMaxSize, animDuration);
				vectorTimer.SetInterpolationStyle(defaultInterpolation);
				vectorTimer.SetTimerDirection(defaultDirection);
				vectorTimer.StartTimer();
			}
			break;
		case AnimationType.ProjectorPulse:
			{
				// The Projector is looked up again on every Play; if none is attached, the timer
				// still runs but LateUpdate does not apply it.
				projector = GetComponent(typeof(Projector)) as Projector;
				floatTimer = new Timers.LerpFloat(projectorMinSize, projectorMaxSize, animDuration);
				floatTimer.SetInterpolationStyle(defaultInterpolation);
				floatTimer.SetTimerDirection(defaultDirection);
				floatTimer.StartTimer();			
			}
			break;
		case AnimationType.Slide:
			{
				vectorTimer = new Timers.LerpVector(startPosition, endPosition, animDuration);
				vectorTimer.SetInterpolationStyle(defaultInterpolation);
				vectorTimer.SetTimerDirection(defaultDirection);
				vectorTimer.StartTimer();				
			}
			break;
		}	
	}
	
	public void PlayReverse()
	{
		// Each direction is swapped for its opposite, the looping ones included; any other value
		// is kept as it is.
		Timers.TimeDirection direction = Timers.TimeDirection.Forward;
		switch( defaultDirection )
		{
		case Timers.TimeDirection.Forward:
			direction = Timers.TimeDirection.Reverse;
			break;
		case Timers.TimeDirection.Reverse:
			direction = Timers.TimeDirection.Forward;
			break;
		case Timers.TimeDirection.LoopForward:
			direction = Timers.TimeDirection.LoopReverse;
			break;
		case Timers.TimeDirection.LoopReverse:
			direction = Timers.TimeDirection.LoopForward;
			break;
		default:
			direction = defaultDirection;
			break;
		}
		
		switch( animationType )
		{
		case AnimationType.Pulse:
			{
				vectorTimer = new Timers.LerpVector(pulseMinSize, pulseMaxSize, animDuration);
				vectorTimer.SetInterpolationStyle(defaultInterpolation);
				vectorTimer.SetTimerDirection(direction);
				vectorTimer.StartTimer();
			}
			break;
		case AnimationType.ProjectorPulse:
			{
				projector = GetComponent(typeof(Projector)) as Projector;
				floatTimer = new Timers.LerpFloat(projectorMinSize, projectorMaxSize, animDuration);
				floatTimer.SetInterpolationStyle(defaultInterpolation);
				floatTimer.SetTimerDirection(direction);
				floatTimer.StartTimer();
			}
			break;
		case AnimationType.Slide:
			{
				// For Slide the reversal comes from swapping the endpoints, so the timer keeps
				// defaultDirection and the object moves from its placed position back to the
				// offset origin.
				vectorTimer = new Timers.LerpVector(endPosition, startPosition, animDuration);
				vectorTimer.SetInterpolationStyle(defaultInterpolation);
				vectorTimer.SetTimerDirection(defaultDirection);
				vectorTimer.StartTimer();
			}
			break;
		}		
	}
		
	public void Stop()
	{
		// No matter what, ReInit the timer if need be
		switch( animationType )
		{
		case AnimationType.Pulse:
			{
				transform.localScale = pulseMinSize;
				if( vectorTimer != null )
				{
					// Only sets the direction to Forward and does not call StopTimer, unlike
					// StopImmediate.
					vectorTimer.SetTimerDirection(Timers.TimeDirection.Forward);
				}
			}
			break;
		case AnimationType.ProjectorPulse:
			{
				if( floatTimer != null )
				{
					floatTimer.SetTimerDirection(Timers.TimeDirection.Forward);
				}
			}
			break;
		case AnimationType.Slide:
			{
				if( vectorTimer != null )
				{
					vectorTimer.SetTimerDirection(Timers.TimeDirection.Forward);
				}
			}
			break;
		}		
	}
	
	public void StopImmediate()
	{
		// No matter what, ReInit the timer if need be
		switch( animationType )
		{
		case AnimationType.Pulse:
			{
				transform.localScale = pulseMinSize;
				if( vectorTimer != null )
				{
					vectorTimer.StopTimer();
				}
			}
			break;
		case AnimationType.ProjectorPulse:
			{
				if( projector )
				{
					projector.orthographicSize = projectorMinSize;
				}
				if( floatTimer != null )
				{
					floatTimer.StopTimer();
				}
			}
			break;
		case AnimationType.Slide:
			{
				// Slide snaps to endPosition, the placed position, not to the offset origin.
				transform.localPosition = endPosition;
				if( vectorTimer != null )
				{
					vectorTimer.StopTimer();
				}
			}
			break;
		}		
	}
	
	public void Update()
	{
		if( callStart == true )
		{
			callStart = false;
			DelayedStart();
		}
	}
	
	public void LateUpdate () 
	{ 		
		// Runs every frame after Update, so while a timer exists its value replaces any scale,
		// position or projector size set elsewhere during Update.
		switch( animationType )
		{
		case AnimationType.Pulse:
			{
				if( vectorTimer == null )
				{
					// Not valid
					break;
				}
				transform.localScale = vectorTimer.Position;
			}
			break;
		case AnimationType.ProjectorPulse:
			{
				if( floatTimer == null || projector == null)
				{
					// Not Valid
					break;
				}
				projector.orthographicSize = floatTimer.Position;
			}
			break;
		case AnimationType.Slide:
			{
				if( vectorTimer == null )
				{
					// With no timer yet, the object is held at the slide origin, so before Play it
					// stays at the offset position.
					transform.localPosition = startPosition;
				}
				else
				{
					transform.localPosition = vectorTimer.Position;
				}
			}
			break;
		}
	}
}
