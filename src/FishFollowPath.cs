/*
 * Drives the object along a path through a BSplineFollowObject on the same object, restarting each
 * pass when loop is set. It also starts every child "idle" animation at a random offset. After
 * movement, each frame eases the rotation toward the direction from the last stored position to
 * the spline's current point.
 */
using UnityEngine;

public class FishFollowPath : MonoBehaviour {
	
	private BSplineFollowObject spline;

	public bool loop = true;
	
	//The time the fish takes to follow the path.
	public float time = 10.0f;

	public float animationSpeed =1.0f;

	 
	
	private float rotationSpeed = 6.0f;
	
	private Vector3? lastPos;
	private Quaternion? lastRot;
	
	void Start() {
		spline = GetComponent(typeof(BSplineFollowObject)) as BSplineFollowObject;
		
		if(spline != null) {
			spline.BeginFollowingSpline(time, Timers.TimeDirection.Forward);
		}
		
		Animation anim;
		foreach(Animation component0 in GetComponentsInChildren(typeof(Animation))) {
			anim = (Animation)component0;
			if(anim["idle"] != null) {
				//Set random start time
				float numSeconds = Random.Range(0, anim["idle"].length);
				anim["idle"].time = numSeconds;
				anim["idle"].speed  = animationSpeed;
				anim.Play("idle");
			}
		}
	}

	void Update () {

		if(spline != null) {
			if(loop && spline.IsDoneFollowing) {
				spline.BeginFollowingSpline(time, Timers.TimeDirection.Forward);
			}
		}
	}
	
	void LateUpdate() {
		if(spline != null) {
			SmoothRotateToTarget();
		}
	}

	
	private void SmoothRotateToTarget() {
		// The first call stores the current pose as the reference for the direction test below.
		if(!lastRot.HasValue) {
			lastRot = transform.rotation;
			lastPos = transform.position;
		}

		// A zero offset would give LookRotation no direction, so the stored rotation is held
		// instead.
		if (spline.GetPoint(spline.T) - lastPos.Value != Vector3.zero){

			Quaternion lookRotation = Quaternion.LookRotation(spline.GetPoint(spline.T) - lastPos.Value);
			// At 60 frames per second the factor is about 0.1, covering roughly a tenth of the
			// remaining turn each frame.
			Quaternion oldRotation = Quaternion.Lerp(lastRot.Value, lookRotation, Time.deltaTime * rotationSpeed);
			transform.rotation = oldRotation;
			
			lastRot = transform.rotation;
			lastPos = transform.position;
		} else {
			transform.rotation = lastRot.Value;
		}
	}
}
