/*
 * Destroys its GameObject at start unless the build is pre-release and is also a demo or public
 * build.
 */
using UnityEngine;

public class PreReleaseOnly : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        if (!ApplicationState.IsPreRelease || (!ApplicationState.IsDemoBuild && !ApplicationState.IsPublic))
        {
            DestroyObject(this.gameObject);
        }
    }
}
