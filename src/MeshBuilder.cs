/*
 * Base type whose GetMesh returns null unless a subclass overrides it.
 */
using UnityEngine;

public class MeshBuilder
{
	public virtual Mesh GetMesh
	{
		get
		{
			return null;
		}
	}
}
