/*
 * Each frame, even in edit mode, shows this object's renderer only while the assigned sky reports
 * day.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RenderAtDay : MonoBehaviour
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
        renderer.enabled = sky.IsDay;
    }
}
