// Stand-in for the Unity engine: Resources and ScreenCapture (Unity 6 API), limited to the members TankBattles calls.
// No art ships (D8): Load returns a blank placeholder named after its path (a prefab, Load<GameObject>, returns null);
// screenshots are blank PNGs of the screen size.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(Type, string), Object> cache = new Dictionary<(Type, string), Object>();

        /// <summary>A blank placeholder of type T named after the path, cached per (type, path); null for a prefab.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject)) return null;
            var key = (typeof(T), path ?? "");
            if (cache.TryGetValue(key, out var o) && o != null) return (T)o;
            var made = Make(typeof(T), path ?? "");
            if (made == null) return null;
            made.name = path ?? "";
            cache[key] = made;
            return (T)made;
        }

        static Object Make(Type t, string path)
        {
            if (t == typeof(Material)) return new Material((Shader)null);
            if (t == typeof(Texture2D) || t == typeof(Texture))
            {
                var tex = new Texture2D(1, 1, TextureFormat.RGBA32, false);
                tex.SetPixel(0, 0, Color.clear);
                return tex;
            }
            if (t == typeof(Shader)) return Shader.Placeholder(path);
            if (t == typeof(TextAsset)) return new TextAsset("");
            if (t == typeof(Font)) return new Font();
            if (t == typeof(Mesh)) return new Mesh();
            if (t == typeof(AudioClip)) return new AudioClip();
            if (t == typeof(Object)) return new Object();
            if (typeof(ScriptableObject).IsAssignableFrom(t)) return (Object)Activator.CreateInstance(t, nonPublic: true);
            return null;
        }

        /// <summary>Empty: no assets ship.</summary>
        public static T[] LoadAll<T>(string path) where T : Object => new T[0];

        static readonly Dictionary<string, Mesh> builtins = new Dictionary<string, Mesh>();

        /// <summary>"Cube.fbx" (1 m cube), "Sphere.fbx" (diameter 1), "Cylinder.fbx" (2 high, 1 wide, along Y).</summary>
        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            if (typeof(T) != typeof(Mesh)) return Load<T>(path);
            if (!builtins.TryGetValue(path, out var m) || m == null)
            {
                // Any other name gives null here. Unity's built-in set also has "Capsule.fbx",
                // "Plane.fbx" and "Quad.fbx".
                m = path switch
                {
                    "Cube.fbx" => Primitives.Cube(),
                    "Sphere.fbx" => Primitives.Sphere(),
                    "Cylinder.fbx" => Primitives.Cylinder(),
                    _ => null,
                };
                if (m == null) return null;
                m.name = Path.GetFileNameWithoutExtension(path);
                builtins[path] = m;
            }
            return m as T;
        }
    }

    internal static class Primitives
    {
        internal static Mesh Cube()
        {
            var v = new List<Vector3>(); var t = new List<int>();
            // six faces, outward, clockwise seen from outside (Unity's front faces)
            void Face(Vector3 n, Vector3 u, Vector3 w)
            {
                int b = v.Count;
                Vector3 c = n * 0.5f;
                v.Add(c - u * 0.5f - w * 0.5f); v.Add(c - u * 0.5f + w * 0.5f); v.Add(c + u * 0.5f + w * 0.5f); v.Add(c + u * 0.5f - w * 0.5f);
                t.AddRange(new[] { b, b + 1, b + 2, b, b + 2, b + 3 });
            }
            Face(Vector3.up, Vector3.right, Vector3.forward);
            Face(Vector3.down, Vector3.forward, Vector3.right);
            Face(Vector3.right, Vector3.forward, Vector3.up);
            Face(Vector3.left, Vector3.up, Vector3.forward);
            Face(Vector3.forward, Vector3.up, Vector3.right);
            Face(Vector3.back, Vector3.right, Vector3.up);
            return Build(v, t);
        }

        internal static Mesh Sphere(int rings = 12, int segments = 24)
        {
            var v = new List<Vector3>(); var t = new List<int>();
            for (int r = 0; r <= rings; r++)
            {
                float th = Mathf.PI * r / rings;
                for (int s = 0; s <= segments; s++)
                {
                    float ph = 2f * Mathf.PI * s / segments;
                    v.Add(new Vector3(Mathf.Sin(th) * Mathf.Cos(ph), Mathf.Cos(th), Mathf.Sin(th) * Mathf.Sin(ph)) * 0.5f);
                }
            }
            for (int r = 0; r < rings; r++)
                for (int s = 0; s < segments; s++)
                {
                    int a = r * (segments + 1) + s, b = a + segments + 1;
                    t.AddRange(new[] { a, a + 1, b, a + 1, b + 1, b });
                }
            return Build(v, t);
        }

        internal static Mesh Cylinder(int segments = 20)
        {
            var v = new List<Vector3>(); var t = new List<int>();
            for (int s = 0; s <= segments; s++)
            {
                float ph = 2f * Mathf.PI * s / segments;
                float x = Mathf.Cos(ph) * 0.5f, z = Mathf.Sin(ph) * 0.5f;
                v.Add(new Vector3(x, -1f, z)); v.Add(new Vector3(x, 1f, z));
            }
            for (int s = 0; s < segments; s++)
            {
                int a = s * 2;
                t.AddRange(new[] { a, a + 1, a + 2, a + 1, a + 3, a + 2 });
            }
            int top = v.Count; v.Add(new Vector3(0f, 1f, 0f));
            int bottom = v.Count; v.Add(new Vector3(0f, -1f, 0f));
            for (int s = 0; s < segments; s++)
            {
                int a = s * 2;
                t.AddRange(new[] { top, a + 3, a + 1 });
                t.AddRange(new[] { bottom, a, a + 2 });
            }
            return Build(v, t);
        }

        /// <summary>
        /// The meshes built here carry only vertex positions, one triangle list and bounds. They
        /// have no normals or UVs, unlike Unity's built-in primitives, which have both.
        /// </summary>
        static Mesh Build(List<Vector3> v, List<int> t)
        {
            var m = new Mesh();
            m.SetVertices(v);
            m.SetTriangles(t, 0);
            m.RecalculateBounds();
            return m;
        }
    }

    public static class ScreenCapture
    {
        static readonly List<string> pending = new List<string>();

        /// <summary>At the end of the frame, writes an opaque black PNG of Screen.width × Screen.height to the path.</summary>
        public static void CaptureScreenshot(string filename) { lock (pending) pending.Add(filename); }

        internal static void Reset() { lock (pending) pending.Clear(); }

        internal static void WritePending()
        {
            string[] files;
            lock (pending) { if (pending.Count == 0) return; files = pending.ToArray(); pending.Clear(); }
            foreach (var f in files)
            {
                try
                {
                    var dir = Path.GetDirectoryName(Path.GetFullPath(f));
                    if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                    File.WriteAllBytes(f, BlackPng(Screen.width, Screen.height));
                }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static byte[] BlackPng(int w, int h)
        {
            // RGB, 8 bits; every row is filter byte 0 followed by zeros
            var raw = new byte[(w * 3 + 1) * h];
            byte[] idat;
            using (var ms = new MemoryStream())
            {
                using (var z = new ZLibStream(ms, CompressionLevel.Fastest, true)) z.Write(raw, 0, raw.Length);
                idat = ms.ToArray();
            }
            using var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            WriteBE(ihdr, 0, (uint)w); WriteBE(ihdr, 4, (uint)h);
            ihdr[8] = 8; ihdr[9] = 2; ihdr[10] = 0; ihdr[11] = 0; ihdr[12] = 0;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", idat);
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4]; WriteBE(len, 0, (uint)data.Length); s.Write(len);
            var td = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) td[i] = (byte)type[i];
            Buffer.BlockCopy(data, 0, td, 4, data.Length);
            s.Write(td);
            var crc = new byte[4]; WriteBE(crc, 0, Crc(td)); s.Write(crc);
        }

        static void WriteBE(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }

        static uint[] crcTable;
        static uint Crc(byte[] data)
        {
            if (crcTable == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; t[n] = c; }
                crcTable = t;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (var b in data) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }
    }
}
