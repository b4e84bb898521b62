/*
 * Shows progress by setting the vertical UV of every mesh vertex; SetProgress clamps to 0–1 and
 * shows the object, ProgressComplete hides it and resets to 0.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour 
{
	public void SetProgress(float p)
	{
		progress = Mathf.Max(0, Mathf.Min(1, p));
		gameObject.active = true;
	}
	
	public void ProgressComplete()
	{
		gameObject.active = false;
		progress = 0;
	}
	
	public float progress = 1f;
	
	public Mesh mesh;
	private Vector2[] uv;
	
	void Start()
	{
		MeshFilter filter = GetComponent(typeof(MeshFilter)) as MeshFilter;
		mesh = filter.mesh;
		if(mesh)
		{
			uv = new Vector2[mesh.vertexCount];
			for(int i=0; i<mesh.vertexCount; i++)
			{
				uv[i] = mesh.uv[i];
			}
		}
	}
	
	void Update()
	{
		if(!mesh)
		{
			return;
		}


		for(int i=0; i<mesh.vertexCount; i++)
		{
			// Every vertex gets the same v of 1 - progress, so progress 0.25 samples texture v
			// 0.75.
			uv[i].y = 1 - progress;
		}
		mesh.uv = uv;
		
	}
}
