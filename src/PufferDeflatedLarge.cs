/*
 * Partial MeshBuilder subclass holding a private Unity Mesh field; the constructor does nothing.
 */
using UnityEngine;


public partial class PufferDeflatedLarge : MeshBuilder
{
	private Mesh mesh;

	public PufferDeflatedLarge()  {

	}

}
