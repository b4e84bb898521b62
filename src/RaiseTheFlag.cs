/*
 * Raises an object from startY to endY in local space over the given number of seconds. If unfold
 * is set, it also grows the object's scale from zero X and Y back to its original scale. Two
 * interpolators are built in Start, started by BeginRaise, and read on each frame. RaiseNow jumps
 * both to their end values. When a camera is set, it is moved to the flag's height and turned to
 * face the flag.
 */
using UnityEngine;

/// <summary>
/// Raises a mesh flag
/// </summary>
public class RaiseTheFlag : MonoBehaviour {
	public float startY = 0.0f;
	public float endY = 5.0f;
	public float time = 1.0f;
	public bool unfold = false;
	
	Timers.LerpVector raise;
	Timers.LerpVector unfoldFlag;
	
	public Camera viewCamera;
	float scaleX = 0;
	
	public bool automaticallyRaise = false;
	bool raiseNow = false;

	public void BeginRaise()
	{
		raise.StartTimer();
		unfoldFlag.StartTimer();
	}

	public void RaiseNow()
	{
		raiseNow = true;
	}
	
	void Start()
	{
		// Startup Transforms
		Vector3 localPos = transform.localPosition;
		localPos.y = startY;
		
		Vector3 endPos = localPos;
		endPos.y = endY;
		
		Vector3 localScale = transform.localScale;
		
		// The unfold start keeps only the z scale, so the flag grows out from a line.
		Vector3 foldPos = unfold ? new Vector3(0, 0, localScale.z) : localScale;
		
		// Setup animation timers to do our work...
		raise = new Timers.LerpVector(localPos, endPos, time);
		unfoldFlag = new Timers.LerpVector(foldPos, localScale, time);
		
		if(automaticallyRaise) BeginRaise();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Update transforms
		if(raiseNow)
		{
			transform.localPosition = raise.End;
		}
		else
		{
			transform.localPosition = raise.Position;	
		}
		
		if(unfold) {
			
			if(raiseNow)
			{
				transform.localScale = unfoldFlag.End;
			}
			else
			{
				transform.localScale = unfoldFlag.Position;
			}	
		}
		
		// The camera code below runs on every frame while a camera is set.
		if(viewCamera == null)
			return;
		
		MapNavigation.Instance.IsUsingEffectCamera = true;
		
		// Orient the camera
		
		Vector3 tmp = viewCamera.transform.position;

		// The world height is matched to the flag first, and then the local offsets below are
		// applied.
		tmp.y = gameObject.transform.position.y;

		viewCamera.transform.position = tmp;

		// Focus it on the camera..
		tmp = viewCamera.transform.localPosition;

		tmp.x = -27;
		tmp.y += 10;
		tmp.z = 38;

		viewCamera.transform.localPosition = tmp;
		viewCamera.transform.LookAt(transform.position, Vector3.up);
	}
}
