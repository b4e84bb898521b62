/*
 * Spins the transform continuously about a fixed axis at Rotation degrees per second, starting
 * from a random angle, in world or local space.
 */
using UnityEngine;

public class SimpleRotations : MonoBehaviour {
	public enum rotationaxis { XAxis = 0, YAxis = 1, ZAxis = 2, Random };
			
	public float Rotation = 90.0f;
	public rotationaxis RotationAxis = rotationaxis.YAxis;
	public bool local = false;
	public bool realtimeTimer = false;

	private float CurrentRotation;
	private Quaternion startRotation;
	private Vector3 randomVector;
	private Timers.RealDelta realTime = new Timers.RealDelta();

	void Start () 
	{
		if( !transform )
		{
			return;
		}
		
		if( local ) {
			startRotation = transform.localRotation;
		}
		else {			
			startRotation = transform.rotation;
		}
		// The starting angle and the axis for Random mode are picked once here, so several copies
		// do not spin in step.
		CurrentRotation = Random.Range(0.0f, 360.0f);
		randomVector = Random.insideUnitSphere;
	}

	void Update () 
	{
		if( !transform )
		{
			return;
		}
		
		float deltaTime = (realtimeTimer) ? realTime.Delta : Time.deltaTime;
		// The angle accumulates in degrees; e.g. Rotation 90 with a 0.5 second frame adds 45.
		CurrentRotation += (Rotation * deltaTime);
		
		if(local == false) {
			if(RotationAxis == rotationaxis.YAxis) {
				// Each frame the rotation is rebuilt from the captured start rotation rather than
				// added to the current one, so no rounding error builds up and rotations set by
				// other code are replaced; multiplying on the left turns about the axis in the
				// parent or world frame.
				this.transform.rotation = Quaternion.AngleAxis(CurrentRotation, Vector3.up) * startRotation;
			}
			else if(RotationAxis == rotationaxis.XAxis) {			
				this.transform.rotation = Quaternion.AngleAxis(CurrentRotation, Vector3.forward) * startRotation;
			}
			else if(RotationAxis == rotationaxis.ZAxis) {
				this.transform.rotation = Quaternion.AngleAxis(CurrentRotation, Vector3.left) * startRotation;
			}
			else if(RotationAxis == rotationaxis.Random) {
				this.transform.rotation = Quaternion.AngleAxis(CurrentRotation, randomVector) * startRotation;
			}
		}
		else {
			if(RotationAxis == rotationaxis.YAxis) {
				this.transform.localRotation = Quaternion.AngleAxis(CurrentRotation, Vector3.up) * startRotation;
			}
			else if(RotationAxis == rotationaxis.XAxis) {			
				this.transform.localRotation = Quaternion.AngleAxis(CurrentRotation, Vector3.forward) * startRotation;
			}
			else if(RotationAxis == rotationaxis.ZAxis) {
				this.transform.localRotation = Quaternion.AngleAxis(CurrentRotation, Vector3.left) * startRotation;
			}
			else if(RotationAxis == rotationaxis.Random) {
				this.transform.localRotation = Quaternion.AngleAxis(CurrentRotation, randomVector) * startRotation;
			}
		}
	}
}
