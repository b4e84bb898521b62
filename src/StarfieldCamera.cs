/*
 * Keeps a background camera matched to the main camera each frame, copying its projection and
 * rotation but scaling its x and y position for a slower parallax.
 */
using UnityEngine;

public class StarfieldCamera : MonoBehaviour {

    Camera cam;
    public float scalar = 0.5f ;
    void MirrorCamera() 
    {
        if (!cam) {
            Debug.LogError("Starfield Camera not found");
            return;
        }
        Vector3 camPos = Camera.mainCamera.transform.position;
        // With scalar 0.5, a main camera at (10, 4, -20) puts this camera at (5, 2, -20); z is
        // copied unchanged.
        camPos.x *= scalar;
        camPos.y *= scalar;
        transform.position = camPos;
        cam.orthographic = Camera.mainCamera.orthographic;
        cam.orthographicSize = Camera.mainCamera.orthographicSize;
        cam.fieldOfView = Camera.mainCamera.fieldOfView;
        cam.transform.rotation = Camera.mainCamera.transform.rotation;
        cam.transform.localRotation = Camera.mainCamera.transform.localRotation;
        
    }
	// Use this for initialization
	void Start () {
        cam = GetComponent(typeof(Camera)) as Camera ;
        MirrorCamera();
	}
	
	// Update is called once per frame
	void Update () {
        MirrorCamera();
	}
}
