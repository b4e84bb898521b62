using UnityEngine;

/// <summary>
/// Defines animated textured planes which are meant to simulate 
/// real caustics moving above a surface.
/// </summary>
public class RayAnimation : MonoBehaviour 
{	
	/// <summary>
	/// Describes magnitude of distance to place the planes above the origin
	/// where <see cref="cameraObject"/> is set.
	/// </summary>
	public float distance = 25.0f;
	
	/// <summary>
	/// Indicates the camera to use as the orign of where objects 
	/// are placed in the scene.
	/// </summary>
	public GameObject cameraObject;

	/// <summary>
	/// The array of textures which contain the actual animation.
	/// </summary>
	public Texture[] rays;
	
	/// <summary>
	/// Describes in seconds when to swap out textures (animate).
	/// </summary>
	public float rate = 0.5f;
	
	float lastSwapTime = 0;
	int index = 0;

	/// <summary>
	/// Used to setup the initial orientation of the planes.
	/// </summary>
	void OrientRayPlane()
	{
		Vector3 pos = cameraObject.transform.position;
		Vector3 direction = cameraObject.transform.TransformDirection(Vector3.forward);
		
		// Remove vertical offset
		direction.y = 0;
		
		// Normalize after removing base height...
		direction.Normalize();
		
		// The plane sits distance units ahead of the camera on the horizontal plane; zeroing y
		// stops it tilting with the camera pitch.
		gameObject.transform.position = pos + (direction * distance);
		gameObject.transform.rotation = Quaternion.LookRotation(direction);
		
		// Now just check if we need to swap texture...
		float diff = Time.timeSinceLevelLoad - lastSwapTime;
		
		if(diff >= rate)
		{
			lastSwapTime = Time.timeSinceLevelLoad;
			
			// Texture swapping wraps through rays in order, one step per rate seconds.
			index ++;
			
			if(index >= rays.Length)
				index = 0;
			
			renderer.material.mainTexture = rays[index];
		}
	}

	
	void Start()
	{
		OrientRayPlane();
	}
	
	void Update ()
	{
		OrientRayPlane();
	}
}
