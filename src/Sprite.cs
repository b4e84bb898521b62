/*
 * Gives each object one unit quad shared by all instances. The quad is centred on the origin in
 * the XY plane, with normals along +Z and UVs covering the whole texture. The mesh is built on the
 * first Update of any instance. Every Update assigns it to the MeshFilter and, if present, a
 * MeshCollider, also in the editor.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
public class Sprite : MonoBehaviour
{
	static Mesh mesh = null;

	MeshFilter filter = null;
	MeshCollider mCollider = null;

	private void Update()
	{
		if(mesh == null)
		{
			mesh = new Mesh();
			
			Vector3[] vertice = new Vector3 [4];
			Vector2[] uv = new Vector2[4];
			// Vertices 0 to 3 are bottom-left, bottom-right, top-left and top-right, so the
			// triangles are 1-0-2 and 3-1-2.
			int[] triangles = new int[ 6 ] { 1, 0, 2, 3, 1, 2 };
			Vector3[] normals = new Vector3 [4];
			
			vertice[ 0 ] = new Vector3(-0.5f, -0.5f, 0);
			vertice[ 1 ] = new Vector3(0.5f, -0.5f, 0);
			vertice[ 2 ] = new Vector3(-0.5f, 0.5f, 0);
			vertice[ 3 ] = new Vector3(0.5f, 0.5f, 0);
			

			uv[0] = new Vector2(0f, 0f);
			uv[1] = new Vector2(1f, 0f);
			uv[2] = new Vector2(0, 1f);
			uv[3] = new Vector2(1f, 1f);

			normals [ 0 ] = Vector3.forward;
			normals [ 1 ] = Vector3.forward;
			normals [ 2 ] = Vector3.forward;
			normals [ 3 ] = Vector3.forward;
			
			mesh.vertices = vertice;
			mesh.normals = normals;
			mesh.uv = uv;
			mesh.triangles = triangles;
			mesh.RecalculateBounds();
		}


		if(filter == null)
		{
			filter = (MeshFilter)GetComponent(typeof(MeshFilter));
		}
		if(mCollider == null)
		{
			mCollider = (MeshCollider)GetComponent(typeof(MeshCollider));
		}

		if(filter != null)
		{
			filter.sharedMesh = mesh;
		}
		if(mCollider != null)
		{
			mCollider.sharedMesh = mesh;
		}
	}
}
