/*
 * Recalculates normals once at Start for this object's MeshFilter mesh and SkinnedMeshRenderer
 * shared mesh, whichever exist; the shared-mesh change reaches every renderer using that asset.
 */
using UnityEngine;

/// <summary>
/// Mesh tools.
/// </summary>

public class RecalculateNormals : MonoBehaviour
{
	
	
	// Use this for initialization
	void Start () {
	    MeshFilter mf = GetComponent<MeshFilter>();
        if (mf != null && mf.mesh != null) {
            mf.mesh.RecalculateNormals();
        }
        SkinnedMeshRenderer smr = GetComponent<SkinnedMeshRenderer>();
        if ( smr != null && smr.sharedMesh != null) {
            Debug.Log("Recalculate shared mesh normals");
            smr.sharedMesh.RecalculateNormals();
        }
    }
}
