// Stand-in for UnityEngine.Collider, BoxCollider, CapsuleCollider, MeshCollider and TerrainCollider
// (Unity 6 API), limited to the members TankBattles calls. Each collider is a static Jitter2 body
// (PhysicsWorld.cs) whose shapes follow the collider's size, its mesh and the transform's scale.
using System;
using System.Collections.Generic;
using Jitter2.Collision.Shapes;
using Jitter2.LinearMath;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal Jitter2.Dynamics.RigidBody Body;
        internal Vector3 Scale = Vector3.one;
        internal bool Registered;
        internal int Index = -1;
        internal long PoseStamp;

        public PhysicsMaterial sharedMaterial { get; set; }

        /// <summary>The world-space bounding box of the collider.</summary>
        public Bounds bounds => PhysicsWorld.BoundsOf(this);

        /// <summary>A ray cast against this collider alone; layers are ignored.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) =>
            PhysicsWorld.RaycastOne(this, ray.origin, ray.direction, out hitInfo, maxDistance);

        /// <summary>Offset of the shapes' origin from the transform, in the object's scaled axes.</summary>
        internal virtual Vector3 ShapeOffset => Vector3.zero;

        /// <summary>The Jitter2 shapes of this collider at the given lossy scale, in the body's frame.</summary>
        internal virtual IEnumerable<RigidBodyShape> CreateShapes(Vector3 scale) => Array.Empty<RigidBodyShape>();

        /// <summary>True for a triangle-mesh (non-convex) collider.</summary>
        internal virtual bool IsMesh => false;

        internal void ShapeChanged() => PhysicsWorld.ShapeChanged(this);

        internal override void OnStandInAttach() => PhysicsWorld.Add(this);
        internal override void OnStandInDestroy() => PhysicsWorld.Remove(this);

        internal static Vector3 Abs(Vector3 a) => new Vector3(Mathf.Abs(a.x), Mathf.Abs(a.y), Mathf.Abs(a.z));
    }

    public class BoxCollider : Collider
    {
        private Vector3 _center;
        private Vector3 _size = Vector3.one;

        public Vector3 center { get => _center; set { _center = value; ShapeChanged(); } }
        public Vector3 size { get => _size; set { _size = value; ShapeChanged(); } }

        internal override Vector3 ShapeOffset => Vector3.Scale(_center, Scale);

        internal override IEnumerable<RigidBodyShape> CreateShapes(Vector3 scale)
        {
            Vector3 s = Abs(Vector3.Scale(_size, scale));
            // Jitter2 rejects sizes <= 0.
            yield return new BoxShape(Mathf.Max(s.x, 1e-3f), Mathf.Max(s.y, 1e-3f), Mathf.Max(s.z, 1e-3f));
        }
    }

    public class CapsuleCollider : Collider
    {
        private float _radius = 0.5f;
        private float _height = 2f;

        public float radius { get => _radius; set { _radius = value; ShapeChanged(); } }
        /// <summary>Total height along Y, caps included.</summary>
        public float height { get => _height; set { _height = value; ShapeChanged(); } }

        internal override IEnumerable<RigidBodyShape> CreateShapes(Vector3 scale)
        {
            float r = Mathf.Max(Mathf.Abs(_radius) * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.z)), 1e-3f);
            float length = Mathf.Abs(_height * scale.y) - 2f * r;
            // Jitter2's capsule lies along its Y axis; its length is the cylinder between the caps.
            yield return length > 1e-3f ? new CapsuleShape(r, length) : new SphereShape(r);
        }
    }

    public class MeshCollider : Collider
    {
        private Mesh _mesh;
        private bool _convex;

        /// <summary>Convex: the convex hull of the mesh's vertices, as Unity cooks it.</summary>
        public bool convex { get => _convex; set { _convex = value; ShapeChanged(); } }
        public Mesh sharedMesh { get => _mesh; set { _mesh = value; ShapeChanged(); } }

        internal override bool IsMesh => !_convex;

        internal override IEnumerable<RigidBodyShape> CreateShapes(Vector3 scale)
        {
            Vector3[] vertices = _mesh != null ? _mesh.vertices : null;
            if (vertices == null || vertices.Length == 0) return Array.Empty<RigidBodyShape>();
            var points = new JVector[vertices.Length];
            for (int i = 0; i < points.Length; i++) points[i] = PhysicsWorld.ToJitter(Vector3.Scale(vertices[i], scale));
            if (_convex) return new[] { PhysicsWorld.Hull(points) };
            int[] triangles = _mesh.triangles;
            if (triangles == null || triangles.Length < 3) return Array.Empty<RigidBodyShape>();
            // Ground meshes may share a vertex array with other meshes: only the triangles count.
            var mesh = new TriangleMesh(points, triangles, true);
            var shapes = new RigidBodyShape[mesh.Indices.Length];
            for (int i = 0; i < shapes.Length; i++) shapes[i] = new MeshTriangle(mesh, i);
            return shapes;
        }
    }

    /// <summary>
    /// A mesh triangle whose ray test counts points on its edges and corners as inside. Jitter2's own
    /// test leaves them out on both neighbouring triangles, so rays along grid lines of a
    /// heightfield (spawn heights, the bots' navigation grid) fell through the ground.
    /// Back faces are not hit, as in Unity.
    /// </summary>
    internal sealed class MeshTriangle : TriangleShape
    {
        public MeshTriangle(TriangleMesh mesh, int index) : base(mesh, index) { }

        public override bool LocalRayCast(in JVector origin, in JVector direction, out JVector normal, out float lambda)
        {
            TriangleMesh.Triangle t = Mesh.Indices[Index];
            ReadOnlySpan<JVector> v = Mesh.Vertices;
            JVector a = v[t.IndexA], b = v[t.IndexB], c = v[t.IndexC];
            normal = t.Normal;
            lambda = 0f;
            float dn = JVector.Dot(direction, normal);
            if (dn >= 0f) return false;
            float hit = JVector.Dot(a - origin, normal) / dn;
            if (hit < 0f) return false;
            JVector p = origin + direction * hit;
            if (Outside(a, b, p, normal) || Outside(b, c, p, normal) || Outside(c, a, p, normal)) return false;
            lambda = hit;
            return true;
        }

        // Beyond the edge from e0 to e1 by more than 0.1 mm.
        private static bool Outside(JVector e0, JVector e1, JVector p, JVector n)
        {
            JVector edge = e1 - e0;
            return JVector.Dot(JVector.Cross(edge, p - e0), n) < -1e-4f * edge.Length();
        }
    }

    /// <summary>Type only: the code tests `is TerrainCollider`; none is created.</summary>
    public class TerrainCollider : Collider
    {
    }
}
