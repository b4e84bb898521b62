/*
 * Builds a flag as a strip of quads and rebuilds it every frame, including in the editor. Start
 * creates the mesh and gives each flag a random time offset and scale jitter so that flags do not
 * wave in step. BuildMesh then sets the vertices. Vertices come in bottom/top pairs at y -0.5 and
 * 0.5, and each pair is the previous pair moved by a short vector whose direction sways with time.
 * When doubleSided is set, the second half of the arrays holds a copy of the front with reversed
 * triangle winding.
 */
using UnityEngine;

/// <summary>
/// Builds a dynamic flag mesh we can use for the final level completion.
/// </summary>
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
[ExecuteInEditMode]
public class Flag : MonoBehaviour
{
	public float scaleX = 1.0f;
	public float scaleY = 0.75f;
	public float rate = 1f;
	public float timeX = 1f;
	public float timeY = 1f;
	public int segments = 10;
	public bool perlin;
	public bool doubleSided;

	float timeOffset = 0;
	Vector3[] v;
	Vector2[] u;
	int[] faces;
	Mesh m;

	void BuildMesh()
	{
		doubleSided = true;
		
		// The arrays are reallocated only when they are missing or smaller than one side's
		// (segments + 1) * 2 vertices. The triangle indices and the first pair are set only at
		// that point. For 10 double-sided segments, that gives 44 vertices and 120 indices.
		if(v == null || v.Length < (segments + 1) * 2)
		{
			v = new Vector3[(segments + 1) * 2 * (doubleSided ? 2 : 1)];
			u = new Vector2[(segments + 1) * 2 * (doubleSided ? 2 : 1)];
			faces = new int[segments * 6 * (doubleSided ? 2 : 1)];
			
			int face = 0;
			int currentPoint = 0;
			for(int i = 0; i < segments; i ++)
			{
				faces[face++] = currentPoint;
				faces[face++] = currentPoint + 1;
				faces[face++] = currentPoint + 2;
				faces[face++] = currentPoint + 1;
				faces[face++] = currentPoint + 3;
				faces[face++] = currentPoint + 2;
				currentPoint+=2;
			}
			
			if(doubleSided)
			{
				// After the front loop, currentPoint is segments * 2. Adding 2 makes it (segments
				// + 1) * 2, which is the first copied back vertex, for example 22 when there are
				// 10 segments.
				currentPoint += 2;
				for(int i = 0; i < segments; i ++)
				{
					// This uses the front's indices in swapped order, so these triangles face the
					// other way.
					faces[face++] = currentPoint + 1;
					faces[face++] = currentPoint;
					faces[face++] = currentPoint + 2;
					faces[face++] = currentPoint + 3;
					faces[face++] = currentPoint + 1;
					faces[face++] = currentPoint + 2;
					currentPoint+=2;
				}
			}
			
			v[0].x = 0;
			v[0].y = -0.5f;
			v[0].z = 0;
			
			u[0].x = 0;
			u[0].y = 0;
			
			v[1].x = 0;
			v[1].y =  0.5f;
			v[1].z = 0;
			
			u[1].x = 0;
			u[1].y = 1;
		}
		
		// Now compute them...
		float step = 1.0f / segments;
		
		int cur = 2;
		for(int i = 0; i < segments; i ++)
		{
			// Adding i * step shifts the phase along the strip, so the sway travels from the pole
			// to the tip.
			float perlinPoint = (Time.timeSinceLevelLoad * rate + (i * step) + timeOffset) * timeX;
			float perlinPoint2 = (Time.timeSinceLevelLoad * rate + (i * step) + timeOffset) * timeY;
			
			
			// The vector is normalized and then scaled to step, so each segment is step long and
			// the whole strip stays one unit long.
			Vector3 p = new Vector3(1, Mathf.Sin(Mathf.PI * perlinPoint2), Mathf.Sin(Mathf.PI * perlinPoint));
			
			p.y *= scaleY;
			p.z *= scaleX;
			p.Normalize();
			p *= step;
			
			// Point one...
			
			v[cur] = v[cur - 2] + p;
			v[cur + 1] = v[cur - 1] + p;
			
			u[cur].x = step * (i + 1);
			u[cur].y = 0;

			u[cur+1].x = step * (i + 1);
			u[cur+1].y = 1;
			cur += 2;
		}
		
		
		if(doubleSided)
		{
			int idx2 = 0;
			// Copies the front vertices and UVs into the back half, starting at the same index
			// that the back triangles use.
			for(int i = cur; i < v.Length; i ++)
			{
				v[i] = v[idx2];
				u[i] = u[idx2];
				
				idx2++;
			}
		}
		
		// Vertices are assigned before triangles so that every index already points into the
		// vertex array.
		m.vertices = v;
		m.uv =u;
		m.triangles = faces;
		m.RecalculateBounds();
		m.RecalculateNormals();
	}
	
	void Start()
	{
		
		m = new Mesh();
		GetComponent<MeshFilter>().mesh = m;
		timeOffset = Random.Range(0.0f, 10.0f);
		scaleX += Random.Range(-0.2f, 0.2f);
		scaleY += Random.Range(-0.2f, 0.2f);
		BuildMesh();
	}
	
	// Update is called once per frame
	void Update ()
	{
		BuildMesh();
	}
}
