/*
 * Steps an 8-by-8 caustic atlas one cell every rate seconds by writing the material's _X and _Y
 * floats in eighths.
 */
using UnityEngine;

public class AnimateCaustic : MonoBehaviour 
{
	public GameObject	obj = null;
	public Material		caustic = null;
	public float		rate = 0.1f;
	private float		t;
	private Vector2		offset;

	private bool		dir = true;

	// Use this for initialization
	void Start () 
	{
		t = Time.timeSinceLevelLoad;

		// When no material is assigned, the shared material of obj is used, and obj defaults to
		// this GameObject.
		if(caustic == null)
		{
			if(obj == null)
				obj = gameObject;
			
			if(obj != null && obj.renderer.material != null)
				caustic = obj.renderer.sharedMaterial;
		}

		// Without a material there is nothing to animate, so the object removes itself.
		if(caustic == null)
		{
			DestroyObject(gameObject);
			return;
		}
		
		offset = caustic.GetTextureOffset("_Caustic");
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Time.timeSinceLevelLoad - t < rate)
			return;
		t = Time.timeSinceLevelLoad;

		offset.x++;
		// x runs from 0 to 7 and then wraps to 0 on the row above; y wraps from 0 back to 7.
		if(offset.x >= 8)
		{
			offset.x = 0;
			offset.y--;
			if(offset.y < 0)
				offset.y = 7;
		}

		caustic.SetFloat("_X", 0.125f * offset.x);
		caustic.SetFloat("_Y", 0.125f * offset.y);
	}
}
