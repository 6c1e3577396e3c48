// Stand-in for the Unity engine: assets — Mesh, Texture, Texture2D, RenderTexture, Cubemap, Font, Material, Shader, TextAsset,
// AudioClip, ScriptableObject (Unity 6 API), limited to the members TankBattles calls. Mesh data is kept (physics and bounds read it);
// everything else is only stored, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector3[] m_Normals = new Vector3[0];
        Vector2[] m_UV = new Vector2[0];
        readonly List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
        Bounds m_Bounds;

        public Mesh() { }

        public IndexFormat indexFormat { get; set; } = IndexFormat.UInt16;

        public Vector3[] vertices
        {
            get => (Vector3[])m_Vertices.Clone();
            set { m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; RecalculateBounds(); }
        }

        public Vector2[] uv
        {
            get => (Vector2[])m_UV.Clone();
            set => m_UV = value != null ? (Vector2[])value.Clone() : new Vector2[0];
        }

        /// <summary>All submeshes' triangles, concatenated.</summary>
        public int[] triangles
        {
            get
            {
                var all = new List<int>();
                foreach (var s in m_SubMeshes) all.AddRange(s);
                return all.ToArray();
            }
            // Indices are stored without any check here, whereas Unity refuses, with an error,
            // triangles that reference vertices beyond the vertex array or whose index count is
            // not a multiple of three.
            set { m_SubMeshes.Clear(); m_SubMeshes.Add(value != null ? (int[])value.Clone() : new int[0]); }
        }

        public int subMeshCount
        {
            get => m_SubMeshes.Count;
            set
            {
                while (m_SubMeshes.Count < value) m_SubMeshes.Add(new int[0]);
                while (m_SubMeshes.Count > value && m_SubMeshes.Count > 1) m_SubMeshes.RemoveAt(m_SubMeshes.Count - 1);
            }
        }

        public Bounds bounds { get => m_Bounds; set => m_Bounds = value; }

        public void SetVertices(List<Vector3> inVertices) { m_Vertices = inVertices.ToArray(); RecalculateBounds(); }
        public void SetNormals(List<Vector3> inNormals) => m_Normals = inNormals.ToArray();
        /// <summary>
        /// Only channel 0 is kept. UVs for any other channel are dropped in this stub, while Unity
        /// stores each channel.
        /// </summary>
        public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) m_UV = uvs.ToArray(); }

        public void SetTriangles(List<int> tris, int submesh) => SetTriangles(tris.ToArray(), submesh);
        public void SetTriangles(int[] tris, int submesh)
        {
            while (m_SubMeshes.Count <= submesh) m_SubMeshes.Add(new int[0]);
            m_SubMeshes[submesh] = (int[])tris.Clone();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = default; return; }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (var v in m_Vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            var b = new Bounds(); b.SetMinMax(min, max); m_Bounds = b;
        }

        /// <summary>
        /// Both recalculations do nothing here, so normals stay as SetNormals last left them. Unity
        /// instead computes normals from the triangles and tangents from the normals and UVs.
        /// </summary>
        public void RecalculateNormals() { }
        public void RecalculateTangents() { }
    }

    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGBAHalf = 17, RGBAFloat = 20 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }
    public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }
    public enum CubemapFace { Unknown = -1, PositiveX = 0, NegativeX = 1, PositiveY = 2, NegativeY = 3, PositiveZ = 4, NegativeZ = 5 }

    public class Texture : Object
    {
        protected int m_Width, m_Height;

        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
        public int anisoLevel { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        Color[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = Math.Max(1, width); m_Height = Math.Max(1, height);
            format = textureFormat;
            m_Pixels = new Color[m_Width * m_Height];
        }

        public TextureFormat format { get; }

        static Texture2D s_White;
        public static Texture2D whiteTexture
        {
            get
            {
                if (s_White == null) { s_White = new Texture2D(4, 4) { name = "UnityWhite" }; var p = new Color[16]; for (int i = 0; i < 16; i++) p[i] = Color.white; s_White.SetPixels(p); }
                return s_White;
            }
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            m_Pixels[y * m_Width + x] = color;
        }

        public void SetPixels(Color[] colors) { if (colors != null) Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length)); }
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            m_Width = width; m_Height = height; this.depth = depth; this.format = format;
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; }
        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; } = true;
        bool created;
        public bool Create() { created = true; return true; }
    }

    public class Cubemap : Texture
    {
        readonly Dictionary<CubemapFace, Color[]> faces = new Dictionary<CubemapFace, Color[]>();

        public Cubemap(int width, TextureFormat textureFormat, bool mipChain) { m_Width = m_Height = width; }

        public void SetPixels(Color[] colors, CubemapFace face) => faces[face] = colors != null ? (Color[])colors.Clone() : null;
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
    }

    public class Font : Object
    {
        public Font() { }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text ?? ""; }
        public string text { get; }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<int, object> globals = new Dictionary<int, object>();

        Shader(string name) { this.name = name; }

        /// <summary>A placeholder shader named <paramref name="name"/>, never null.</summary>
        public static Shader Find(string name)
        {
            lock (found)
            {
                // Unity's Shader.Find gives null for a name that no shader has. Here any name
                // yields a cached placeholder, and a null name maps to the empty name.
                if (!found.TryGetValue(name ?? "", out var s) || s == null) found[name ?? ""] = s = new Shader(name ?? "");
                return s;
            }
        }

        internal static Shader Placeholder(string name) => new Shader(name);

        /// <summary>A stable id per property name.</summary>
        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
                return id;
            }
        }

        public static void SetGlobalFloat(int nameID, float value) { lock (globals) globals[nameID] = value; }
        public static void SetGlobalVector(int nameID, Vector4 value) { lock (globals) globals[nameID] = value; }
        public static void SetGlobalVector(string name, Vector4 value) => SetGlobalVector(PropertyToID(name), value);
    }

    public class Material : Object
    {
        readonly Dictionary<int, object> props = new Dictionary<int, object>();

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }

        /// <summary>Copies the name and properties.</summary>
        public Material(Material source)
        {
            if (source != null)
            {
                name = source.name; shader = source.shader;
                foreach (var kv in source.props) props[kv.Key] = kv.Value;
                renderQueue = source.renderQueue;
            }
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;

        public void SetColor(string n, Color value) => props[Shader.PropertyToID(n)] = value;
        public void SetFloat(string n, float value) => props[Shader.PropertyToID(n)] = value;
        public void SetTexture(string n, Texture value) => props[Shader.PropertyToID(n)] = value;
        public void SetVector(string n, Vector4 value) => props[Shader.PropertyToID(n)] = value;
        public void SetVector(int id, Vector4 value) => props[id] = value;

        /// <summary>Null unless set.</summary>
        public Texture GetTexture(string n) => props.TryGetValue(Shader.PropertyToID(n), out var v) ? v as Texture : null;
        /// <summary>True once the property was set on this material or its source.</summary>
        public bool HasProperty(string n) => props.ContainsKey(Shader.PropertyToID(n));

    }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<int, object> props = new Dictionary<int, object>();

        public void SetVector(string n, Vector4 value) => props[Shader.PropertyToID(n)] = value;
        public void Clear() => props.Clear();
        internal void CopyFrom(MaterialPropertyBlock other) { props.Clear(); foreach (var kv in other.props) props[kv.Key] = kv.Value; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var o = (T)Activator.CreateInstance(typeof(T), nonPublic: true);
            o.name = "";
            return o;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum IndexFormat { UInt16 = 0, UInt32 = 1 }
}
