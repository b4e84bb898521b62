using UnityEngine;

/// <summary>
/// Day or night for the sky dome's day and night parts (RenderAtDay, RenderAtNight). The game's
/// light comes from the scene depth (EnvironmentManager.sceneDepth, which ReefDayNight cycles
/// between 45 at noon and 200 at midnight), so it is night while the scene is deeper than
/// nightDepth, and day when there is no environment.
/// </summary>
public class Sky : MonoBehaviour
{
    /// <summary>
    /// Depth at which night begins: halfway through ReefDayNight's range.
    /// </summary>
    public float nightDepth = 122.5f;

    public bool IsNight
    {
        get { return EnvironmentManager.Instance != null && EnvironmentManager.Instance.sceneDepth > nightDepth; }
    }

    public bool IsDay
    {
        get { return !IsNight; }
    }
}
