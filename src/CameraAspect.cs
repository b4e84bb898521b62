/*
 * Every frame, in the editor as well as in play, picks one of four configurable aspect ratios from
 * orientation and display class and forces it onto the attached camera.
 */
using UnityEngine;


[ExecuteInEditMode]
[AddComponentMenu("User Interfaces/Camera Aspect")]
public class CameraAspect : MonoBehaviour {

	public float 	landscapeHD = 1.3f;
	public float 	landscapeSD = 1.5f;
	public float 	portraitHD = 1.5f;
	public float 	portraitSD = 1.5f;

	void SetAspect()
	{
		// Without an attached Camera nothing changes.
		if ( camera )
		{
			if ( Utils.IsLandscape ) {
				if ( Utils.IsHDDisplay )
					camera.aspect = landscapeHD;
				else
					camera.aspect = landscapeSD;

			} else {
				if ( Utils.IsHDDisplay )
					camera.aspect = portraitHD;
				else
					camera.aspect = portraitSD;
			}

		}

	}

	void Awake()
	{
		SetAspect ();
	}

	void Start () 
	{
		SetAspect ();
	}

	void Update () 
	{
		SetAspect ();
	}
}
