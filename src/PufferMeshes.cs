using UnityEngine;

// The puffer's morph meshes (Puffer.SetUpMorph: stage 0 small, 1 medium, 2 large; MorphMesh blends
// deflated into inflated). The art for them is missing from the project, so every stage builds the
// same blank placeholder: a small ellipsoid with one vertex count and order for all six meshes, so
// MorphMesh can blend them vertex for vertex. Deflated is a slim body, inflated a ball; the size of
// each stage comes from the transform Puffer gives the morph object.

/// <summary>
/// Builds the placeholder body shared by the puffer mesh builders.
/// </summary>
static class PufferPlaceholderMesh
{
    const int Rings = 4;
    const int Segments = 8;

    public static Mesh Deflated()
    {
        return Create(new Vector3(0.5f, 0.5f, 1.0f));
    }

    public static Mesh Inflated()
    {
        return Create(Vector3.one);
    }

    /// <summary>
    /// Ellipsoid with the given radii along x, y and z; rings run from top to bottom.
    /// </summary>
    static Mesh Create(Vector3 radius)
    {
        Vector3[] vertices = new Vector3[(Rings + 1) * (Segments + 1)];
        Vector3[] normals = new Vector3[vertices.Length];
        Vector2[] uv = new Vector2[vertices.Length];
        for (int i = 0; i <= Rings; i++)
        {
            float theta = Mathf.PI * i / Rings;
            for (int j = 0; j <= Segments; j++)
            {
                float phi = 2 * Mathf.PI * j / Segments;
                Vector3 d = new Vector3(Mathf.Sin(theta) * Mathf.Cos(phi), Mathf.Cos(theta), Mathf.Sin(theta) * Mathf.Sin(phi));
                int v = i * (Segments + 1) + j;
                vertices[v] = Vector3.Scale(d, radius);
                normals[v] = new Vector3(d.x / radius.x, d.y / radius.y, d.z / radius.z).normalized;
                uv[v] = new Vector2((float)j / Segments, 1 - (float)i / Rings);
            }
        }

        int[] triangles = new int[Rings * Segments * 6];
        int k = 0;
        for (int i = 0; i < Rings; i++)
        {
            for (int j = 0; j < Segments; j++)
            {
                // Clockwise seen from outside.
                int a = i * (Segments + 1) + j;
                int b = a + Segments + 1;
                triangles[k++] = a;
                triangles[k++] = a + 1;
                triangles[k++] = b;
                triangles[k++] = a + 1;
                triangles[k++] = b + 1;
                triangles[k++] = b;
            }
        }

        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.normals = normals;
        mesh.uv = uv;
        mesh.triangles = triangles;
        mesh.RecalculateBounds();
        return mesh;
    }
}

public class PufferDeflatedMedium : MeshBuilder
{
    private Mesh mesh;

    public override Mesh GetMesh
    {
        get
        {
            if (mesh == null)
            {
                mesh = PufferPlaceholderMesh.Deflated();
            }
            return mesh;
        }
    }
}

public class PufferInflatedSmall : MeshBuilder
{
    private Mesh mesh;

    public override Mesh GetMesh
    {
        get
        {
            if (mesh == null)
            {
                mesh = PufferPlaceholderMesh.Inflated();
            }
            return mesh;
        }
    }
}

public class PufferInflatedMedium : MeshBuilder
{
    private Mesh mesh;

    public override Mesh GetMesh
    {
        get
        {
            if (mesh == null)
            {
                mesh = PufferPlaceholderMesh.Inflated();
            }
            return mesh;
        }
    }
}

// Data halves of the partial builders: their mesh field is declared in their own files.

public partial class PufferDeflatedSmall
{
    public override Mesh GetMesh
    {
        get
        {
            if (mesh == null)
            {
                mesh = PufferPlaceholderMesh.Deflated();
            }
            return mesh;
        }
    }
}

public partial class PufferDeflatedLarge
{
    public override Mesh GetMesh
    {
        get
        {
            if (mesh == null)
            {
                mesh = PufferPlaceholderMesh.Deflated();
            }
            return mesh;
        }
    }
}

public partial class PufferInflatedLarge
{
    public override Mesh GetMesh
    {
        get
        {
            if (mesh == null)
            {
                mesh = PufferPlaceholderMesh.Inflated();
            }
            return mesh;
        }
    }
}
