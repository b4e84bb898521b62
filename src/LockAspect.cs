using UnityEngine;

/// <summary>
/// Utility class to force the FOV of the camera for the background scrolling levels
/// </summary>
public class LockAspect : MonoBehaviour
{
    /// <summary>
    /// The aspect.
    /// </summary>
    public float aspect = 1.0f;

    /// <summary>
    /// Fire at edit time
    /// </summary>
    [ExecuteInEditMode]
    void OnEnable()
    {
        // The aspect is reapplied every frame and on each render, so any other change to
        // camera.aspect is overwritten.
        LockTheAspect();
    }

    /// <summary>
    /// fire at edit time
    /// </summary>
    [ExecuteInEditMode]
    void Start()
    {
        LockTheAspect();
    }

    /// <summary>
    /// fire at edit time
    /// </summary>
    [ExecuteInEditMode]
    void Update()
    {
        LockTheAspect();
    }

    /// <summary>
    /// fire at edit time
    /// </summary>
    [ExecuteInEditMode]
    void OnRenderObject()
    {
        LockTheAspect();
    }

    /// <summary>
    /// Draw a gizmo
    /// </summary>
    void OnDrawGizmos()
    {
        if (camera == null)
        {
            Debug.LogError("Aspect Visualizer should be attached to a camera.");
            return;
        }

        Gizmos.color = Color.blue;
        // The box is the orthographic view: height is twice orthographicSize and width is height
        // times aspect. For example, size 5 and aspect 1.5 give 10 by 15.
        Vector3 drawCube = new Vector3(1, 1, 1);
        drawCube.y = camera.orthographicSize * 2f;
        drawCube.x = drawCube.y * camera.aspect;

        Gizmos.DrawWireCube(transform.position, drawCube);
    }

    /// <summary>
    /// fire at edit time
    /// </summary>
    public void LockTheAspect()
    {
        if (camera)
        {
            camera.aspect = aspect;
        }
    }
}
