using UnityEngine;

public partial class PufferInflatedLarge : MeshBuilder
{
    private Mesh mesh;

	/// <summary>
	/// Takes no arguments and runs no setup, so mesh starts null.
	/// </summary>
	public PufferInflatedLarge()
    {
    }
}
