using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Re-orders the polygons of a mesh so they're in a more optimal order for drawing.
///
/// If a curved mesh passes behind one of it own faces we have to
/// make sure that we draw the nearest bit last.
/// </summary>

public class FishTransSort : MonoBehaviour
{
	public bool flip = false;
	
	
	// Use this for initialization
	void Start () {
		Mesh mesh = null;
		if (GetComponent<MeshFilter>() != null)
			mesh = GetComponent<MeshFilter>().mesh;

		if (GetComponent<SkinnedMeshRenderer>() !=null)
			mesh = GetComponent<SkinnedMeshRenderer>().sharedMesh;

		if (mesh == null) {
			Debug.LogError("There is no mesh to sort");
			return;
		}

		ArrayList list = new ArrayList();

		for (int i=0; i<mesh.triangles.Length; i+=3) {
			TriList add = new TriList();
			
			add.i1 = mesh.triangles[i];
			// flip swaps the last two indices, reversing each triangle's winding.
			if (flip) {
				add.i2 = mesh.triangles[i+2];
				add.i3 = mesh.triangles[i+1];
			}
			else {
				add.i2 = mesh.triangles[i+1];
				add.i3 = mesh.triangles[i+2];
			}

			// The vertex sum is three times the centroid, and y is kept. A sum of (1,2,0) becomes
			// (3,2,0) after scaling x, so dist is 13.
			Vector3 v = mesh.vertices[add.i1] + mesh.vertices[add.i2] + mesh.vertices[add.i3];
			v.x *= 3.0f;

			add.dist = v.sqrMagnitude;
			list.Add(add);
			
		}
		
		// Ascending order: the smallest weighted distance is drawn first and the largest last.
		list.Sort(new TriList());
		
		
		int[] newTris = new int[mesh.triangles.Length];
		int jj = 0;
		
		for (int i = 0; i<mesh.triangles.Length; i+=3) {
			TriList add = list[jj++] as TriList;
			newTris[i] = add.i1;
			newTris[i+1] = add.i2;
			newTris[i+2] = add.i3;
		}
		
		mesh.triangles = newTris;		
	}
	
	
	
	
	//Distance to a tri is defined by mid point of the three vertices
	
	class TriList : IComparer {
		public int i1, i2, i3;
		public float dist;
		
		public int Compare (object o1, object o2)
		{
			TriList t1 = o1 as TriList;
			TriList t2 = o2 as TriList;
			float f = t1.dist-t2.dist;
			if (f>0) return 1;	// Swap
			if (f<0) return -1;
			return 0;		// Don't swap
		}

	}
}
