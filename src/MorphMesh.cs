/*
 * Blends between two shapes, meshA and meshB, that share vertex order and count. It interpolates
 * positions and normals linearly into a mesh it owns and shows through the MeshFilter. Start
 * caches both meshes' arrays and builds that mesh, and MorphManual then fills it for a given t.
 * Update drives it from a timer handed to MorphAutomatic, or from debugT when debugMorph is set.
 */
using System;
using UnityEngine;

public class MorphMesh : MonoBehaviour
{
	public Mesh meshA;

	public Mesh meshB;

	public float debugT;

	public bool debugMorph;

	private int[] triangleList;

	private Vector3[] meshAVertices;

	private Vector3[] meshBVertices;

	private Vector3[] morphVertices;

	private Vector3[] meshANormals;

	private Vector3[] meshBNormals;

	private Vector3[] morphNormals;

	private Mesh morphMesh;

	private bool isOkToMorph;

	private Timers.Interval timer;

	/// <summary>
	/// Called first in Start, so an override can assign meshA and meshB before they are checked.
	/// </summary>
	public virtual void InitializeMeshes()
	{
	}

	private void Start()
	{
		this.InitializeMeshes();
		Utils.Assert(this.meshA != null, "Mesh A is expected to not be null");
		Utils.Assert(this.meshB != null, "Mesh B is expected to not be null");
		if (this.meshA == null || this.meshB == null)
		{
			return;
		}
		// Arrays are copied once here and reused every frame; triangles, uv, uv1 and bone weights
		// come from meshA only.
		this.triangleList = this.meshA.triangles;
		this.meshAVertices = this.meshA.vertices;
		this.meshBVertices = this.meshB.vertices;
		Utils.Assert(this.meshAVertices.Length == this.meshBVertices.Length, "Mesh A and mesh B don't contain the same number of vertices");
		this.morphVertices = new Vector3[this.meshAVertices.Length];
		this.morphNormals = new Vector3[this.meshAVertices.Length];
		this.morphMesh = new Mesh();
		this.morphMesh.vertices = this.meshAVertices;
		this.morphMesh.uv = this.meshA.uv;
		this.morphMesh.uv1 = this.meshA.uv1;
		this.morphMesh.boneWeights = this.meshA.boneWeights;
		this.morphMesh.triangles = this.triangleList;
		this.morphMesh.RecalculateBounds();
		this.meshANormals = this.meshA.normals;
		this.meshBNormals = this.meshB.normals;
		Utils.Assert(base.GetComponent<MeshFilter>() != null, "How do you expect to render a morph without a mesh filter?");
		if (base.GetComponent<MeshFilter>())
		{
			base.GetComponent<MeshFilter>().mesh = this.morphMesh;
		}
		// Morphing stays disabled unless both meshes were present.
		this.isOkToMorph = true;
	}

	public void MorphManual(float t, bool forward)
	{
		if (!this.isOkToMorph)
		{
			return;
		}
		// At t near 0 the stored arrays of the start mesh (meshA forward, meshB backward) are used
		// directly and the blend is skipped.
		if (Mathf.Approximately(t, 0f))
		{
			this.morphMesh.vertices = forward ? this.meshAVertices : this.meshBVertices;
			this.morphMesh.normals = forward ? this.meshANormals : this.meshBNormals;
			this.morphMesh.triangles = this.triangleList;
			return;
		}
		int num = this.meshAVertices.Length;
		if (forward)
		{
			for (int i = 0; i < num; i++)
			{
				this.morphVertices[i] = Vector3.Lerp(this.meshAVertices[i], this.meshBVertices[i], t);
				// Blended normals are renormalized: halfway between two perpendicular unit
				// normals, the raw lerp has a length of about 0.707.
				this.morphNormals[i] = Vector3.Normalize(Vector3.Lerp(this.meshANormals[i], this.meshBNormals[i], t));
			}
		}
		else
		{
			for (int j = 0; j < num; j++)
			{
				// Backward goes from B to A, so t=0 here produces meshB through the
				// early return above.
				this.morphVertices[j] = Vector3.Lerp(this.meshBVertices[j], this.meshAVertices[j], t);
				this.morphNormals[j] = Vector3.Normalize(Vector3.Lerp(this.meshBNormals[j], this.meshANormals[j], t));
			}
		}
		this.morphMesh.vertices = this.morphVertices;
		this.morphMesh.normals = this.morphNormals;
		this.morphMesh.triangles = this.triangleList;
		this.morphMesh.RecalculateBounds();
	}

	public void MorphAutomatic(Timers.Interval timer)
	{
		this.timer = timer;
	}

	public void StopMorphing()
	{
		this.timer = null;
	}

	private void Update()
	{
		if (this.timer != null)
		{
			// Timer morphs run forward only; a finished non-looping timer is dropped after its
			// final value is applied.
			this.MorphManual(this.timer.T, true);
			if (this.timer.IsDone && !this.timer.IsLooping)
			{
				this.timer = null;
			}
		}
		// The debug morph runs after the timer, so when both are active it decides the frame's
		// shape.
		if (this.debugMorph)
		{
			this.debugT = Mathf.Clamp01(this.debugT);
			this.MorphManual(this.debugT, true);
		}
	}
}
