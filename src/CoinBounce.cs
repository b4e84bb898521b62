/*
 * Moves a coin under downward acceleration and bounces it off nearby surfaces; after life seconds
 * it hands itself to a pooled collection animation, or is destroyed when no collector exists.
 */
using UnityEngine;

public class CoinBounce : MonoBehaviour {
	public Vector3 startVelocity = Vector3.zero;
	public float acceleration = 1;
	public float radius = .75f;
	public float life = 2;
	
	public Vector3 velocity;
	
	private float createTime;
	
	// Use this for initialization
	void Start () 
	{
		velocity = startVelocity;
		createTime = Time.timeSinceLevelLoad;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Time.timeSinceLevelLoad - createTime > life)
		{
			if(CoinCollectorAnimator.Instance != null)
			{
				CollectCoins c = CoinCollectorAnimator.Instance.Allocate(false);
				if(c != null)
				{
					c.BeginCollection(gameObject);
					// Disabling stops this Update while the collection animation takes over; that
					// animation destroys the coin at its end.
					enabled = false;
				}
			}
			else
				DestroyObject(gameObject);
			return;
		}
		// accelerate
		velocity += Time.deltaTime * Vector3.down * acceleration;
		
		// move
		transform.position += Time.deltaTime * velocity;
		
		RaycastHit surface;
		Vector3[] checkDirections = new Vector3[2];
		checkDirections[0] = velocity;
		checkDirections [0].Normalize ();
		
		checkDirections [1] = transform.TransformDirection (Vector3.down);
		
		// bounce
		for( int i = 0; i < checkDirections.Length; ++ i )
		{			
			// Probes first along the travel direction and then along local down; the first hit
			// nearer than radius bounces the coin and ends the checks.
			if( Physics.Raycast( transform.position, checkDirections[i], out surface, 2048f ) )
			{
				if( surface.distance < radius )
				{
					// Each axis with a notable normal component is scaled by -0.9 times that
					// component, so on a flat floor with normal (0,1,0) a velocity.y of -5 becomes
					// 4.5.
					Vector3 normal = surface.normal * -0.9f;
					if(Mathf.Abs(normal.x) > .01f) velocity.x *= normal.x;
					if(Mathf.Abs(normal.y) > .01f) velocity.y *= normal.y;
					if(Mathf.Abs(normal.z) > .01f) velocity.z *= normal.z;
					break;
				}
			}
		}
	}
}
