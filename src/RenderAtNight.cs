/*
 * Each frame, even in edit mode, shows this object's renderer only while the assigned sky reports
 * night.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RenderAtNight : MonoBehaviour
{
    public Sky sky;

    /// Called when enabled.
    protected void OnEnable()
    {
        if (!sky)
        {
            Debug.LogError("Sky instance reference not set. Disabling script.");
            // Disabling stops Update from reading a missing sky.
            enabled = false;
        }
    }

    protected void Update()
    {
        renderer.enabled = sky.IsNight;
    }
}
