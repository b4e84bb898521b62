/*
 * Moves this object by the main camera's displacement since Start times scale, so with 0.5 it
 * travels half as far as the camera.
 */
using UnityEngine;

public class Parallax : MonoBehaviour {
	
	public float scale = 0.5f;
	
	private Vector3 startPos;
	private Vector3 cameraPos;
	
	void Start()
	{
		startPos = transform.position;
		cameraPos = Camera.mainCamera.transform.position;
	}
	
	void Update()
	{
		Vector3 pos = Camera.mainCamera.transform.position - cameraPos;
		float scalar = pos.magnitude * scale;
		pos.Normalize();
		
		transform.position = startPos + (pos * scalar);
	}
}
