using System.Collections.Generic;
using UnityEngine;

namespace TankBattles.Simulation.Maps
{
    // Small procedural mesh helpers for building block interiors. One MeshBuilder = one vertex buffer with
    // one submesh per building material.
    public sealed class MeshBuilder
    {
        private readonly List<Vector3> _v = new();
        private readonly List<Vector3> _n = new();
        private readonly List<Vector2> _uv = new();
        private readonly List<int> _order = new();
        private readonly Dictionary<int, List<int>> _tris = new();

        public int VertexCount => _v.Count;

        // A convex planar face given its corners in order; winding is flipped if it points away from
        // outward. Ceilings/floors/partitions all go through here.
        public void Face(int material, IReadOnlyList<Vector3> pts, IReadOnlyList<Vector2> uvs, Vector3 outward)
        {
            if (pts.Count < 3) return;
            var n = Vector3.Cross(pts[1] - pts[0], pts[2] - pts[0]);
            bool flip = Vector3.Dot(n, outward) < 0;
            if (n.sqrMagnitude < 1e-10f) return;
            n = n.normalized * (flip ? -1 : 1);
            int baseIndex = _v.Count;
            for (int i = 0; i < pts.Count; i++) { _v.Add(pts[i]); _n.Add(n); _uv.Add(uvs[i]); }
            if (!_tris.TryGetValue(material, out var tris)) { tris = new List<int>(); _tris[material] = tris; _order.Add(material); }
            for (int i = 1; i + 1 < pts.Count; i++)
            {
                tris.Add(baseIndex); tris.Add(flip ? baseIndex + i + 1 : baseIndex + i); tris.Add(flip ? baseIndex + i : baseIndex + i + 1);
            }
        }

        // Wall quad standing on the XZ footprint edge a->b; `outward` is the side the face points to.
        // uScale is metres covered by one texture repeat horizontally, vScale vertically; vBase is the UV
        // height this wall's base corresponds to, so an interior wall rising from a floor that sits lower
        // than the perimeter wall's base still tiles seamlessly instead of starting mid-texture.
        public void Wall(int material, Vector3 a, Vector3 b, float y0, float y1, Vector3 outward, float uScale, float vScale, float vBase, float u0 = 0)
        {
            float len = Vector3.Distance(new Vector3(a.x, 0, a.z), new Vector3(b.x, 0, b.z));
            var pts = new[] { new Vector3(a.x, y0, a.z), new Vector3(a.x, y1, a.z), new Vector3(b.x, y1, b.z), new Vector3(b.x, y0, b.z) };
            var uvs = new[] {
                new Vector2(u0 / uScale, (y0 - vBase) / vScale),
                new Vector2(u0 / uScale, (y1 - vBase) / vScale),
                new Vector2((u0 + len) / uScale, (y1 - vBase) / vScale),
                new Vector2((u0 + len) / uScale, (y0 - vBase) / vScale),
            };
            Face(material, pts, uvs, outward);
        }

        // Closed box, local-space center + orientation. uvScale: metres per texture repeat horizontally.
        public void Box(int material, Vector3 center, Vector3 size, Quaternion rotation, float uvScale = 1)
        {
            var h = size * 0.5f;
            Vector3 P(float x, float y, float z) => center + rotation * new Vector3(x * h.x, y * h.y, z * h.z);
            void F(Vector3 n, Vector3 o1, Vector3 o2, Vector3 o3, Vector3 o4, float w, float hgt)
            {
                Face(material, new[] { o1, o2, o3, o4 },
                    new[] { new Vector2(0, 0), new Vector2(0, hgt / uvScale), new Vector2(w / uvScale, hgt / uvScale), new Vector2(w / uvScale, 0) }, rotation * n);
            }
            F(Vector3.forward, P(1, -1, 1), P(1, 1, 1), P(-1, 1, 1), P(-1, -1, 1), size.x, size.y);
            F(Vector3.back, P(-1, -1, -1), P(-1, 1, -1), P(1, 1, -1), P(1, -1, -1), size.x, size.y);
            F(Vector3.right, P(1, -1, -1), P(1, 1, -1), P(1, 1, 1), P(1, -1, 1), size.z, size.y);
            F(Vector3.left, P(-1, -1, 1), P(-1, 1, 1), P(-1, 1, -1), P(-1, -1, -1), size.z, size.y);
            F(Vector3.up, P(-1, 1, -1), P(-1, 1, 1), P(1, 1, 1), P(1, 1, -1), size.x, size.z);
            F(Vector3.down, P(-1, -1, 1), P(-1, -1, -1), P(1, -1, -1), P(1, -1, 1), size.x, size.z);
        }

        // Cylinder wall: segment strips outward, plus optional cap.
        public void Cylinder(int material, Vector3 bottom, float radius, float height, int segments, bool cap = true, float uvScale = 2)
        {
            float ring = Mathf.PI * 2f * radius;
            for (int i = 0; i < segments; i++)
            {
                float a = Mathf.PI * 2f * i / segments, b = Mathf.PI * 2f * (i + 1) / segments;
                var p0 = bottom + new Vector3(Mathf.Cos(a), 0, Mathf.Sin(a)) * radius;
                var p1 = bottom + new Vector3(Mathf.Cos(b), 0, Mathf.Sin(b)) * radius;
                var outward = new Vector3(Mathf.Cos((a + b) * 0.5f), 0, Mathf.Sin((a + b) * 0.5f));
                // Each strip advances U along the ring and repeats V from the floor; passing u0 keeps
                // that aligned across strips so the texture is continuous around the cylinder.
                float u0 = ring * i / segments;
                Wall(material, p0, p1, bottom.y, bottom.y + height, outward, uvScale, uvScale, bottom.y, u0);
            }
            if (cap)
            {
                var pts = new List<Vector3>();
                var uvs = new List<Vector2>();
                for (int i = 0; i < segments; i++)
                {
                    float a = Mathf.PI * 2f * i / segments;
                    pts.Add(bottom + new Vector3(Mathf.Cos(a) * radius, height, Mathf.Sin(a) * radius));
                    uvs.Add(new Vector2(Mathf.Cos(a), Mathf.Sin(a)) * radius / uvScale);
                }
                Face(material, pts, uvs, Vector3.up);
            }
        }

        // Flatten into a Unity mesh with one submesh per used material, in stable material order.
        public Mesh ToMesh(string name)
        {
            var mesh = new Mesh { name = name };
            mesh.indexFormat = _v.Count > 65000 ? UnityEngine.Rendering.IndexFormat.UInt32 : UnityEngine.Rendering.IndexFormat.UInt16;
            mesh.SetVertices(_v);
            mesh.SetNormals(_n);
            mesh.SetUVs(0, _uv);
            mesh.subMeshCount = _order.Count;
            for (int i = 0; i < _order.Count; i++) mesh.SetTriangles(_tris[_order[i]], i);
            mesh.RecalculateTangents();
            mesh.RecalculateBounds();
            return mesh;
        }

        public int[] Materials => _order.ToArray();
    }
}
