using UnityEngine;

/// <summary>
/// Shader quality utility. Currently PC game only. Allows the user to
/// scale shader quality linearly. Highest shader quality supported is
/// Unity's 600.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("Common/Shader Quality")]
public class ShaderQuality : MonoBehaviour {
    private int mCurrent = 600;

    void Update () {
        // Quality level 0 gives LOD 100 and level 5 gives 600. Starting at 600 means level 5 never
        // writes the global.
        int max = (QualitySettings.GetQualityLevel()+1)*100;
        if(mCurrent != max) {
            mCurrent = max;
            Shader.globalMaximumLOD = mCurrent;
        }
    }
}
