using UnityEngine;

/// <summary>
/// A flat ribbon mesh laid along a spline through the control points (local space, ribbon facing
/// up). Only the part from the start up to meshEnd (0..1) is built, so raising meshEnd grows the
/// path (DrawFlightPath); the mesh is rebuilt on the next Update after rebuild is set.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
public class BSplineObject : MonoBehaviour
{
    public Vector3[] controlPoints;
    public float width = 1.0f;
    /// <summary>
    /// Quads over the whole spline; a partial mesh gets its share of them.
    /// </summary>
    public int segments = 64;
    public float meshEnd = 1.0f;
    public bool rebuild = true;

    private Mesh mesh;

    void Update()
    {
        if (!rebuild)
        {
            return;
        }
        rebuild = false;
        BuildMesh();
    }

    void BuildMesh()
    {
        if (mesh == null)
        {
            mesh = new Mesh();
            GetComponent<MeshFilter>().mesh = mesh;
        }
        mesh.Clear();

        float end = Mathf.Clamp01(meshEnd);
        if (controlPoints == null || controlPoints.Length < 2 || end <= 0)
        {
            return;
        }

        int count = Mathf.Max(1, (int)(segments * end + 0.999f));
        Vector3[] vertices = new Vector3[(count + 1) * 2];
        Vector2[] uv = new Vector2[vertices.Length];
        int[] triangles = new int[count * 6];
        for (int i = 0; i <= count; i++)
        {
            float t = end * i / count;
            Vector3 point = GetPoint(controlPoints, t);
            Vector3 tangent = GetPoint(controlPoints, Mathf.Min(t + 0.01f, 1)) - GetPoint(controlPoints, Mathf.Max(t - 0.01f, 0));
            Vector3 side = Vector3.Cross(Vector3.up, tangent).normalized * (width * 0.5f);
            vertices[i * 2] = point - side;
            vertices[i * 2 + 1] = point + side;
            uv[i * 2] = new Vector2(t, 0);
            uv[i * 2 + 1] = new Vector2(t, 1);
            if (i < count)
            {
                // Clockwise seen from above: left, next left, right; right, next left, next right.
                int v = i * 2;
                int k = i * 6;
                triangles[k] = v;
                triangles[k + 1] = v + 2;
                triangles[k + 2] = v + 1;
                triangles[k + 3] = v + 1;
                triangles[k + 4] = v + 2;
                triangles[k + 5] = v + 3;
            }
        }
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
    }

    /// <summary>
    /// Point at t (0..1) on the uniform Catmull-Rom spline through the points: the curve passes
    /// through every point, each span between two points takes an equal share of t, and the end
    /// points are repeated to close the first and last spans.
    /// </summary>
    public static Vector3 GetPoint(Vector3[] points, float t)
    {
        if (points == null || points.Length == 0)
        {
            return Vector3.zero;
        }
        if (points.Length == 1)
        {
            return points[0];
        }

        float s = Mathf.Clamp01(t) * (points.Length - 1);
        int i = Mathf.Min((int)s, points.Length - 2);
        float u = s - i;
        Vector3 p0 = points[Mathf.Max(i - 1, 0)];
        Vector3 p1 = points[i];
        Vector3 p2 = points[i + 1];
        Vector3 p3 = points[Mathf.Min(i + 2, points.Length - 1)];
        return 0.5f * (2f * p1
            + (p2 - p0) * u
            + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u)
            + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
    }
}
