// Stand-in for Unity 4's rendering state holders (Renderer, Material, Shader, Mesh, Light, ...): keep their fields, draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] shared = new Material[0];

        public bool enabled { get; set; } = true;
        public bool useLightProbes { get; set; }
        // World-space box of the mesh filter's mesh (empty at the object's position without one).
        public virtual Bounds bounds { get { MeshFilter mf = GetComponent<MeshFilter>(); return World(mf != null ? mf.sharedMesh : null); } }
        /// <summary>
        /// The mesh box is scaled and its centre moved, but it is not rotated, so for a rotated
        /// object this differs from Unity, whose renderer bounds enclose the rotated mesh box along
        /// the world axes.
        /// </summary>
        internal Bounds World(Mesh mesh)
        {
            Bounds b = mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
            Vector3 s = Vector3.Scale(b.size, transform.lossyScale);
            return new Bounds(transform.TransformPoint(b.center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { Material[] m = shared.Length == 0 ? new Material[1] : (Material[])shared.Clone(); m[0] = value; shared = m; }
        }
        // Like Unity: reading material(s) swaps in this renderer's own copies of materials it doesn't own yet;
        // materials hands out a copied array.
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { sharedMaterial = value; }
        }
        public Material[] materials
        {
            get { Instance(); return (Material[])shared.Clone(); }
            set { shared = value == null ? new Material[0] : (Material[])value.Clone(); }
        }
        void Instance()
        {
            Material[] m = (Material[])shared.Clone();
            for (int i = 0; i < m.Length; i++)
                if (m[i] != null && m[i].owner != this)
                    m[i] = new Material(m[i]) { name = m[i].name + " (Instance)", owner = this };
            shared = m;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public override Bounds bounds { get { return World(sharedMesh); } }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        internal Renderer owner;

        public Material(Shader shader) { this.shader = shader; name = ""; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
            foreach (var kv in source.floats) floats[kv.Key] = kv.Value;
            foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
            foreach (var kv in source.offsets) offsets[kv.Key] = kv.Value;
            foreach (var kv in source.scales) scales[kv.Key] = kv.Value;
        }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        static T Get<T>(Dictionary<string, T> d, string key, T def) { T v; return d.TryGetValue(key, out v) ? v : def; }
        public Color GetColor(string propertyName) { return Get(colors, propertyName, Color.white); }
        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
        public float GetFloat(string propertyName) { return Get(floats, propertyName, 0f); }
        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
        public Texture GetTexture(string propertyName) { return Get(textures, propertyName, null); }
        public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }
        public Vector2 GetTextureOffset(string propertyName) { return Get(offsets, propertyName, Vector2.zero); }
        public void SetTextureOffset(string propertyName, Vector2 value) { offsets[propertyName] = value; }
        public Vector2 GetTextureScale(string propertyName) { return Get(scales, propertyName, new Vector2(1f, 1f)); }
        public void SetTextureScale(string propertyName, Vector2 value) { scales[propertyName] = value; }
    }

    public class Shader : Object
    {
        public static int globalMaximumLOD { get; set; } = int.MaxValue;
        // Any well-formed name finds a shader; a name with a backslash is no shader path.
        public static Shader Find(string name)
        {
            // Unity instead returns null for any name that matches no shader in the build.
            if (string.IsNullOrEmpty(name) || name.Contains("\\")) return null;
            return new Shader { name = name };
        }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class Texture2D : Texture { }

    public class RenderTexture : Texture
    {
        bool created;
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.ARGB32) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width; this.height = height; this.depth = depth; this.format = format;
        }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool isCubemap { get; set; }
        public bool isPowerOfTwo { get; set; }
        public bool useMipMap { get; set; }
        /// <summary>
        /// Creation always succeeds and allocates nothing; IsCreated only tracks the last Create or
        /// Release, whereas in Unity Create can fail.
        /// </summary>
        public bool Create() { created = true; return true; }
        public bool IsCreated() { return created; }
        public void Release() { created = false; }
    }

    public class MovieTexture : Texture
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public struct RenderBuffer { }

    public class Mesh : Object
    {
        internal MeshFilter owner;
        int[] tri = new int[0];
        Vector3[] v = new Vector3[0], n = new Vector3[0];
        Vector2[] t1 = new Vector2[0], t2 = new Vector2[0];
        Color[] col = new Color[0];
        BoneWeight[] bw = new BoneWeight[0];

        public Mesh() { name = ""; }
        // Like Unity, the array properties hand out and take in copies.
        static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
        public Vector3[] vertices { get { return Copy(v); } set { v = Copy(value); } }
        public Vector3[] normals { get { return Copy(n); } set { n = Copy(value); } }
        public Vector2[] uv { get { return Copy(t1); } set { t1 = Copy(value); } }
        public Vector2[] uv2 { get { return Copy(t2); } set { t2 = Copy(value); } }
        public Vector2[] uv1 { get { return uv2; } set { uv2 = value; } }
        public Color[] colors { get { return Copy(col); } set { col = Copy(value); } }
        public BoneWeight[] boneWeights { get { return Copy(bw); } set { bw = Copy(value); } }
        public Bounds bounds { get; set; }
        public int vertexCount { get { return v.Length; } }
        /// <summary>
        /// Assigning triangles leaves bounds unchanged, unlike Unity, which recalculates them on
        /// assignment and reports indices past the vertex count; call RecalculateBounds after
        /// setting vertices here.
        /// </summary>
        public int[] triangles { get { return Copy(tri); } set { tri = Copy(value); } }
        public void Clear()
        {
            v = new Vector3[0]; n = new Vector3[0]; t1 = new Vector2[0]; t2 = new Vector2[0];
            col = new Color[0]; bw = new BoneWeight[0]; tri = new int[0];
        }
        public void RecalculateBounds()
        {
            if (v.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            Vector3 min = v[0], max = v[0];
            foreach (Vector3 p in v) { min = Vector3.Min(min, p); max = Vector3.Max(max, p); }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }
        // Area-weighted face normals summed per vertex, normalised.
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[v.Length];
            int[] t = tri;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 f = Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]);
                n[t[i]] += f; n[t[i + 1]] += f; n[t[i + 2]] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            this.n = n;
        }
    }

    public struct BoneWeight { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        // Like Unity: reading mesh gives this filter its own copy of a mesh it doesn't own (a new mesh if it has none).
        public Mesh mesh
        {
            get
            {
                Mesh s = sharedMesh;
                if (s != null && s.owner == this) return s;
                Mesh m = s == null ? new Mesh() : new Mesh { name = s.name + " Instance", vertices = s.vertices, normals = s.normals, uv = s.uv, uv2 = s.uv2, colors = s.colors, boneWeights = s.boneWeights, triangles = s.triangles, bounds = s.bounds };
                m.owner = this;
                return sharedMesh = m;
            }
            set { if (value != null) value.owner = this; sharedMesh = value; }
        }
    }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float shadowStrength { get; set; } = 1f;
    }

    public class Projector : Behaviour
    {
        public Material material { get; set; }
        public bool isOrthoGraphic { get; set; }
        public float orthographicSize { get; set; } = 10f;
    }

    // Emits from Play until Stop; alive while emitting or while the last particles live out startLifetime.
    public class ParticleSystem : Component
    {
        bool playing;
        float stoppedAt = float.MinValue;

        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5f;
        public bool enableEmission { get; set; } = true;
        public float startLifetime { get; set; } = 5f;
        public int particleCount { get; private set; }
        public void Play() { playing = true; stoppedAt = loop ? float.MaxValue : Time.time + duration; }
        public void Stop() { playing = false; stoppedAt = Mathf.Min(stoppedAt, Time.time); }
        public void Clear() { particleCount = 0; stoppedAt = playing ? stoppedAt : float.MinValue; }
        public void Emit(int count) { particleCount += count; stoppedAt = Mathf.Max(stoppedAt, Time.time); }
        public bool IsAlive() { return Time.time < stoppedAt + startLifetime; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    // Gizmos are editor drawings: the calls only keep the current colour and matrix.
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawIcon(Vector3 center, string name) { }
    }

    public sealed class RenderSettings
    {
        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static Color fogColor { get; set; } = Color.gray;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
    }

    public sealed class QualitySettings
    {
        static int level = 3;
        /// <summary>
        /// Quality levels and names are fixed here, unlike Unity, which takes both from the
        /// project's quality settings.
        /// </summary>
        public static string[] names { get; } = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        public static int pixelLightCount { get; set; } = 2;
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, names.Length - 1); }
    }

    // The graphics of a plain desktop PC.
    public sealed class SystemInfo
    {
        public static int graphicsMemorySize { get { return 1024; } }
        public static int graphicsShaderLevel { get { return 30; } }
    }

    public class Display
    {
        public static Display[] displays { get; } = { new Display() };
        public static Display main { get { return displays[0]; } }
        public int systemWidth { get { return Screen.width; } }
        public int systemHeight { get { return Screen.height; } }
        public int renderingWidth { get; private set; }
        public int renderingHeight { get; private set; }
        public RenderBuffer colorBuffer { get { return new RenderBuffer(); } }
        public RenderBuffer depthBuffer { get { return new RenderBuffer(); } }
        public void SetRenderingResolution(int w, int h) { renderingWidth = w; renderingHeight = h; }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }
}
