/*
 * Toggles a tubeworm's Animator between in and out on random timers. The first switch follows a
 * delay of 0 to 5 seconds. The worm then stays in for 5 to 15 seconds and out for 3 to 10 seconds.
 */
using UnityEngine;

public class TubewormBehavior : MonoBehaviour {
		private Timers.Interval interval;
		private Animator animator;
		private Animation anim;

		void Start () {
				interval = new Timers.Interval (Random.Range (0.0f, 5.0f));
				interval.TimerState = Timers.State.Out;
				interval.StartTimer ();
				animator = GetComponent<Animator> ();
		}
	
		void Update () {
				// Both flags are cleared every frame, so a flag set below stays true only until
				// the next Update.
				animator.SetBool ("Animate In", false);
				animator.SetBool ("Animate Out", false);
				if (interval.IsDone) {
						if (interval.TimerState == Timers.State.Out) {
								interval.StartTimer (Random.Range (5.0f, 15.0f), Timers.State.In);
								animator.SetBool ("Animate In", true);
						} else if (interval.TimerState == Timers.State.In) {
								interval.StartTimer (Random.Range (3.0f, 10.0f), Timers.State.Out);
								animator.SetBool ("Animate Out", true);
						}
				}	
		}
}
