// Stand-in for Unity's physics scene (no simulation, queries only): every Collider is a static
// body in one Jitter2 World, whose DynamicTree is the broad phase and whose shapes and NarrowPhase
// do the geometry. The adapter keeps bodies on their transforms, converts types and conventions,
// applies layer masks, merges per-triangle hits per collider and sweeps spheres against triangles.
using System;
using System.Collections.Generic;
using Jitter2;
using Jitter2.Collision;
using Jitter2.Collision.Shapes;
using Jitter2.Dynamics;
using Jitter2.LinearMath;

namespace UnityEngine
{
    internal static class PhysicsWorld
    {
        private static readonly World World = new World();
        private static DynamicTree Tree => World.DynamicTree;

        private static readonly List<Collider> All = new List<Collider>();
        private static readonly HashSet<Collider> Reshape = new HashSet<Collider>(ReferenceEqualityComparer.Instance);
        private static long _stamp;
        private static int _addedSinceOptimize;

        // Per-query state (the API is main-thread only, as in Unity).
        private static int _mask;
        private static RaycastHit[] _hits;
        private static int _hitCount;
        private static Vector3 _origin, _direction;
        private static float _max;
        private static readonly List<IDynamicTreeProxy> Candidates = new List<IDynamicTreeProxy>();
        private static readonly HashSet<Collider> Seen = new HashSet<Collider>(ReferenceEqualityComparer.Instance);
        private static readonly List<Collider> Found = new List<Collider>();
        private static readonly List<Collider> FoundMeshes = new List<Collider>();

        private static readonly DynamicTree.RayCastFilterPre Pre = proxy => Accept(proxy);
        // A ray starting inside a box, capsule or hull does not hit it (Jitter2 reports a zero normal).
        private static readonly DynamicTree.RayCastFilterPost NotInside = r => r.Normal != JVector.Zero;
        private static readonly DynamicTree.RayCastFilterPost CollectAll = r => { Collect(r); return false; };

        // ---- registration and poses -------------------------------------------------------

        internal static void Add(Collider c)
        {
            if (c.Registered) return;
            c.Registered = true;
            c.Index = All.Count;
            All.Add(c);
            Reshape.Add(c);
        }

        internal static void Remove(Collider c)
        {
            if (!c.Registered) return;
            c.Registered = false;
            Collider last = All[All.Count - 1];
            All[c.Index] = last;
            last.Index = c.Index;
            All.RemoveAt(All.Count - 1);
            c.Index = -1;
            Reshape.Remove(c);
            if (c.Body != null) World.Remove(c.Body);
            c.Body = null;
        }

        internal static void ShapeChanged(Collider c)
        {
            if (c.Registered) Reshape.Add(c);
        }

        /// <summary>Brings bodies up to date with moved transforms and changed shapes.</summary>
        internal static void Refresh()
        {
            // Transforms stamp every change; a collider whose chain of transforms changed is placed anew.
            if (_stamp != Transform.s_ChangeStamp)
            {
                _stamp = Transform.s_ChangeStamp;
                for (int i = All.Count - 1; i >= 0; i--)
                {
                    Collider c = All[i];
                    // A reset engine (tests) marks objects destroyed without the destroy hook.
                    if (c.m_Destroyed) { Remove(c); continue; }
                    long stamp = PoseStamp(c.m_GameObject.transform);
                    if (stamp == c.PoseStamp) continue;
                    c.PoseStamp = stamp;
                    Place(c);
                }
            }
            if (Reshape.Count > 0)
            {
                foreach (Collider c in Reshape) Rebuild(c);
                Reshape.Clear();
            }
            // A freshly built map was inserted proxy by proxy; one rebuild of the tree makes every
            // later query cheaper.
            if (_addedSinceOptimize > 10000)
            {
                _addedSinceOptimize = 0;
                Tree.Optimize(1, 0.1f, false);
            }
        }

        /// <summary>Transform.poseStamp without the fake-null comparisons: this runs over every collider.</summary>
        private static long PoseStamp(Transform t)
        {
            long stamp = 0;
            for (; !ReferenceEquals(t, null); t = t.parentInternal) if (t.m_LocalStamp > stamp) stamp = t.m_LocalStamp;
            return stamp;
        }

        private static void Place(Collider c)
        {
            if (Reshape.Contains(c)) return;
            if ((c.transform.lossyScale - c.Scale).sqrMagnitude > 1e-10f) { Reshape.Add(c); return; }
            if (c.Body == null) return;
            Pose(c, out JVector position, out JQuaternion orientation);
            // Each setter refreshes the body's shapes in the tree.
            c.Body.Orientation = orientation;
            c.Body.Position = position;
        }

        private static void Rebuild(Collider c)
        {
            if (c.Body != null) World.Remove(c.Body);
            c.Body = null;
            c.PoseStamp = PoseStamp(c.transform);
            c.Scale = c.transform.lossyScale;
            var shapes = new List<RigidBodyShape>(c.CreateShapes(c.Scale));
            if (shapes.Count == 0) return;
            RigidBody body = World.CreateRigidBody();
            body.MotionType = MotionType.Static;
            body.Tag = c;
            Pose(c, out JVector position, out JQuaternion orientation);
            body.Position = position;
            body.Orientation = orientation;
            body.AddShapes(shapes, MassInertiaUpdateMode.Preserve);
            c.Body = body;
            _addedSinceOptimize += shapes.Count;
        }

        private static void Pose(Collider c, out JVector position, out JQuaternion orientation)
        {
            Transform t = c.transform;
            Quaternion r = t.rotation;
            position = ToJitter(t.position + r * c.ShapeOffset);
            orientation = ToJitter(r);
        }

        // ---- conversions and filters ------------------------------------------------------

        internal static JVector ToJitter(Vector3 v) => new JVector(v.x, v.y, v.z);
        internal static JQuaternion ToJitter(Quaternion q) => new JQuaternion(q.x, q.y, q.z, q.w);
        internal static Vector3 ToUnity(in JVector v) => new Vector3(v.X, v.Y, v.Z);

        /// <summary>Limits an unbounded distance so that Jitter2's ray-box arithmetic stays finite.</summary>
        private static float LimitDistance(float max) => Math.Min(max, 1e6f);

        private static Collider ColliderOf(IDynamicTreeProxy proxy) =>
            (proxy as RigidBodyShape)?.RigidBody?.Tag as Collider;

        private static bool Accept(IDynamicTreeProxy proxy)
        {
            Collider c = ColliderOf(proxy);
            if (c == null) return false;
            GameObject go = c.gameObject;
            return (_mask & (1 << go.layer)) != 0 && go.activeInHierarchy;
        }

        private static RaycastHit Hit(Collider c, Vector3 point, Vector3 normal, float distance) =>
            new RaycastHit { m_Collider = c, m_Point = point, m_Normal = normal, m_Distance = distance };

        private static bool Direction(Vector3 direction, out Vector3 unit)
        {
            float length = direction.magnitude;
            unit = length > 1e-9f ? direction / length : Vector3.zero;
            return length > 1e-9f;
        }

        internal static RigidBodyShape Hull(JVector[] points)
        {
            try
            {
                return new PointCloudShape(points);
            }
            catch (Exception e) when (e is InvalidOperationException || e is ArgumentException)
            {
                // Jitter2 rejects flat point clouds: a thin box around them stands in.
                JVector min = points[0], max = points[0];
                foreach (JVector p in points) { min = JVector.Min(min, p); max = JVector.Max(max, p); }
                JVector size = JVector.Max(max - min, new JVector(0.01f));
                return new TransformedShape(new BoxShape(size), (min + max) * 0.5f);
            }
        }

        // ---- queries ----------------------------------------------------------------------

        internal static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float max, int mask)
        {
            Refresh();
            hit = default;
            if (!Direction(direction, out Vector3 d) || !(max >= 0f)) return false;
            _mask = mask;
            // LimitDistance caps the cast at 1e6 units, so a collider farther along the ray is not
            // found. Unity's casts take an infinite maxDistance with no such limit. RaycastAll,
            // RaycastOne and SphereCast cap their distance the same way.
            if (!Tree.RayCast(ToJitter(origin), ToJitter(d), LimitDistance(max), Pre, NotInside, out IDynamicTreeProxy proxy,
                    out JVector normal, out float lambda))
                return false;
            hit = Hit(ColliderOf(proxy), origin + d * lambda, ToUnity(JVector.Normalize(normal)), lambda);
            return true;
        }

        /// <summary>One hit per collider (its nearest), unordered, up to the buffer's length.</summary>
        internal static int RaycastAll(Vector3 origin, Vector3 direction, RaycastHit[] results, float max, int mask)
        {
            Refresh();
            if (!Direction(direction, out Vector3 d) || !(max >= 0f) || results.Length == 0) return 0;
            _mask = mask;
            _hits = results;
            _hitCount = 0;
            _origin = origin;
            _direction = d;
            _max = LimitDistance(max);
            Tree.RayCast(ToJitter(origin), ToJitter(d), _max, Pre, CollectAll, out _, out _, out _);
            _hits = null;
            return _hitCount;
        }

        private static void Collect(in DynamicTree.RayCastResult r)
        {
            if (r.Normal == JVector.Zero || !(r.Lambda < _max)) return;
            Collider c = ColliderOf(r.Entity);
            RaycastHit hit = Hit(c, _origin + _direction * r.Lambda, ToUnity(JVector.Normalize(r.Normal)), r.Lambda);
            for (int i = 0; i < _hitCount; i++)
            {
                if (!ReferenceEquals(_hits[i].m_Collider, c)) continue;
                if (r.Lambda < _hits[i].m_Distance) _hits[i] = hit;
                return;
            }
            if (_hitCount < _hits.Length) _hits[_hitCount++] = hit;
        }

        internal static bool RaycastOne(Collider c, Vector3 origin, Vector3 direction, out RaycastHit hit, float max)
        {
            Refresh();
            hit = default;
            if (c.Body == null || !Direction(direction, out Vector3 d)) return false;
            JVector o = ToJitter(origin), dir = ToJitter(d);
            bool found = false;
            float best = LimitDistance(max);
            foreach (RigidBodyShape s in c.Body.Shapes)
            {
                if (!s.RayCast(o, dir, out JVector normal, out float lambda) || normal == JVector.Zero || !(lambda < best))
                    continue;
                best = lambda;
                hit = Hit(c, origin + d * lambda, ToUnity(JVector.Normalize(normal)), lambda);
                found = true;
            }
            return found;
        }

        internal static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float max, int mask)
        {
            Refresh();
            hit = default;
            if (!Direction(direction, out Vector3 d) || !(max >= 0f)) return false;
            _mask = mask;
            max = LimitDistance(max);
            Vector3 end = origin + d * max;
            Vector3 r = new Vector3(radius, radius, radius);
            var box = new JBoundingBox(ToJitter(Vector3.Min(origin, end) - r), ToJitter(Vector3.Max(origin, end) + r));
            Candidates.Clear();
            Tree.Query(Candidates, box);

            var sphere = new SphereSupport { Radius = radius };
            JVector o = ToJitter(origin), dir = ToJitter(d);
            JQuaternion identity = JQuaternion.Identity;
            bool found = false;
            float best = max;
            foreach (IDynamicTreeProxy proxy in Candidates)
            {
                if (!Accept(proxy)) continue;
                var s = (RigidBodyShape)proxy;
                JVector point, normal;
                float lambda;
                if (s is TriangleShape triangle)
                {
                    triangle.GetWorldVertices(out JVector a, out JVector b, out JVector c);
                    if (!SweepTriangle(o, radius, dir, best, a, b, c, out lambda, out point)) continue;
                    normal = JVector.NormalizeSafe(o + dir * lambda - point, 1e-12f);
                }
                else
                {
                    RigidBody body = s.RigidBody;
                    if (!NarrowPhase.Sweep(sphere, s, identity, body.Orientation, o, body.Position, dir, JVector.Zero,
                            out _, out point, out normal, out lambda))
                        continue;
                    // Colliders the sphere overlaps at its start are not reported, as in Unity.
                    if (!(lambda > 0f) || !(lambda <= best)) continue;
                    normal = -JVector.Normalize(normal);
                }
                best = lambda;
                hit = Hit(ColliderOf(proxy), ToUnity(point), ToUnity(normal), lambda);
                found = true;
            }
            return found;
        }

        internal static int OverlapBox(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int mask)
        {
            Vector3 h = Collider.Abs(halfExtents);
            Vector3 reach = Collider.Abs(orientation * new Vector3(h.x, 0, 0)) + Collider.Abs(orientation * new Vector3(0, h.y, 0))
                + Collider.Abs(orientation * new Vector3(0, 0, h.z));
            var box = new BoxSupport { Half = ToJitter(h) };
            return Overlap(box, ToJitter(orientation), center, reach, results, mask);
        }

        internal static int OverlapSphere(Vector3 position, float radius, Collider[] results, int mask) =>
            Overlap(new SphereSupport { Radius = radius }, JQuaternion.Identity, position,
                new Vector3(radius, radius, radius), results, mask);

        /// <summary>Every collider overlapping the shape, once; boxes, capsules and hulls first, so that
        /// ground meshes never crowd them out of a short buffer.</summary>
        private static int Overlap<T>(in T shape, JQuaternion orientation, Vector3 center, Vector3 reach,
            Collider[] results, int mask) where T : ISupportMappable
        {
            Refresh();
            _mask = mask;
            var aabb = new JBoundingBox(ToJitter(center - reach), ToJitter(center + reach));
            Candidates.Clear();
            Tree.Query(Candidates, aabb);
            Seen.Clear();
            Found.Clear();
            FoundMeshes.Clear();
            JVector position = ToJitter(center);
            foreach (IDynamicTreeProxy proxy in Candidates)
            {
                if (!Accept(proxy)) continue;
                var s = (RigidBodyShape)proxy;
                Collider c = (Collider)s.RigidBody.Tag;
                if (Seen.Contains(c)) continue;
                RigidBody body = s.RigidBody;
                if (!NarrowPhase.Overlap(shape, s, orientation, body.Orientation, position, body.Position)) continue;
                Seen.Add(c);
                (c.IsMesh ? FoundMeshes : Found).Add(c);
            }
            int n = 0;
            foreach (Collider c in Found) if (n < results.Length) results[n++] = c;
            foreach (Collider c in FoundMeshes) if (n < results.Length) results[n++] = c;
            return n;
        }

        internal static bool ComputePenetration(Collider a, Vector3 positionA, Quaternion rotationA,
            Collider b, Vector3 positionB, Quaternion rotationB, out Vector3 direction, out float distance)
        {
            Refresh();
            direction = Vector3.zero;
            distance = 0f;
            if (a.Body == null || b.Body == null) return false;
            JQuaternion qa = ToJitter(rotationA), qb = ToJitter(rotationB);
            JVector pa = ToJitter(positionA + rotationA * a.ShapeOffset), pb = ToJitter(positionB + rotationB * b.ShapeOffset);
            bool found = false;
            foreach (RigidBodyShape sa in a.Body.Shapes)
            foreach (RigidBodyShape sb in b.Body.Shapes)
            {
                // The normal points from B's deepest point toward A's: moving B along it separates
                // them, so A leaves along its opposite.
                if (!NarrowPhase.MprEpa(sa, sb, qa, qb, pa, pb, out _, out _, out JVector normal, out float depth, 0f)
                    || !(depth > distance))
                    continue;
                distance = depth;
                direction = ToUnity(-JVector.Normalize(normal));
                found = true;
            }
            return found;
        }

        internal static Bounds BoundsOf(Collider c)
        {
            Refresh();
            if (c.Body == null) return new Bounds(c.transform.position, Vector3.zero);
            JBoundingBox box = JBoundingBox.SmallBox;
            foreach (RigidBodyShape s in c.Body.Shapes) box = JBoundingBox.CreateMerged(box, s.WorldBoundingBox);
            return new Bounds(ToUnity(box.Center), ToUnity(box.Max - box.Min));
        }

        // ---- sphere against triangle ------------------------------------------------------

        /// <summary>
        /// First contact of a sphere (centre o, radius r) moving along the unit direction d with the
        /// front face of triangle abc (front: the side of (b−a)×(c−a), Jitter2's winding), within
        /// maxT. Jitter2's general sweep (conservative advancement over support maps) does this too,
        /// but at about ten times the cost per triangle, and the wheel casts test hundreds of ground
        /// triangles per tick. Triangles the sphere overlaps at its start are not hit, as in Unity.
        /// </summary>
        private static bool SweepTriangle(JVector o, float r, JVector d, float maxT, JVector a, JVector b, JVector c,
            out float t, out JVector point)
        {
            t = 0f;
            point = default;
            JVector n = JVector.Cross(b - a, c - a);
            float area = n.Length();
            if (area < 1e-12f) return false;
            n *= 1f / area;
            float dn = JVector.Dot(d, n);
            if (dn >= 0f) return false;                         // back face, or moving along the plane
            float dist = JVector.Dot(o - a, n);
            if (dist < -r) return false;                         // behind the plane
            if ((Closest(o, a, b, c) - o).LengthSquared() < r * r) return false;   // overlapping at start

            if (dist >= r)
            {
                float tp = (dist - r) / -dn;
                if (tp > maxT) return false;
                JVector p = o + d * tp - n * r;
                if (JVector.Dot(JVector.Cross(b - a, p - a), n) >= 0f && JVector.Dot(JVector.Cross(c - b, p - b), n) >= 0f
                    && JVector.Dot(JVector.Cross(a - c, p - c), n) >= 0f)
                {
                    t = tp;
                    point = p;
                    return true;
                }
            }

            // Otherwise the sphere first meets an edge or a corner.
            float best = maxT;
            bool found = false;
            SweepEdge(o, r, d, a, b, ref best, ref point, ref found);
            SweepEdge(o, r, d, b, c, ref best, ref point, ref found);
            SweepEdge(o, r, d, c, a, ref best, ref point, ref found);
            SweepCorner(o, r, d, a, ref best, ref point, ref found);
            SweepCorner(o, r, d, b, ref best, ref point, ref found);
            SweepCorner(o, r, d, c, ref best, ref point, ref found);
            t = best;
            return found;
        }

        private static void SweepEdge(JVector o, float r, JVector d, JVector e0, JVector e1,
            ref float best, ref JVector point, ref bool found)
        {
            JVector m = e1 - e0, w = o - e0;
            float mm = JVector.Dot(m, m);
            if (mm < 1e-12f) return;
            float md = JVector.Dot(m, d), mw = JVector.Dot(m, w);
            JVector dp = d - m * (md / mm), wp = w - m * (mw / mm);
            float qa = JVector.Dot(dp, dp);
            if (qa < 1e-12f) return;                             // parallel to the edge: corners decide
            float qb = JVector.Dot(dp, wp), qc = JVector.Dot(wp, wp) - r * r;
            float disc = qb * qb - qa * qc;
            if (disc < 0f) return;
            float t = (-qb - MathF.Sqrt(disc)) / qa;
            if (t < 0f || t >= best) return;
            float s = (mw + t * md) / mm;
            if (s < 0f || s > 1f) return;
            best = t;
            point = e0 + m * s;
            found = true;
        }

        private static void SweepCorner(JVector o, float r, JVector d, JVector v,
            ref float best, ref JVector point, ref bool found)
        {
            JVector w = o - v;
            float b = JVector.Dot(w, d), c = JVector.Dot(w, w) - r * r;
            float disc = b * b - c;
            if (disc < 0f) return;
            float t = -b - MathF.Sqrt(disc);
            if (t < 0f || t >= best) return;
            best = t;
            point = v;
            found = true;
        }

        /// <summary>Closest point of triangle abc to p (Voronoi regions of the corners and edges).</summary>
        private static JVector Closest(JVector p, JVector a, JVector b, JVector c)
        {
            JVector ab = b - a, ac = c - a, ap = p - a;
            float d1 = JVector.Dot(ab, ap), d2 = JVector.Dot(ac, ap);
            if (d1 <= 0f && d2 <= 0f) return a;
            JVector bp = p - b;
            float d3 = JVector.Dot(ab, bp), d4 = JVector.Dot(ac, bp);
            if (d3 >= 0f && d4 <= d3) return b;
            float vc = d1 * d4 - d3 * d2;
            if (vc <= 0f && d1 >= 0f && d3 <= 0f) return a + ab * (d1 / (d1 - d3));
            JVector cp = p - c;
            float d5 = JVector.Dot(ab, cp), d6 = JVector.Dot(ac, cp);
            if (d6 >= 0f && d5 <= d6) return c;
            float vb = d5 * d2 - d1 * d6;
            if (vb <= 0f && d2 >= 0f && d6 <= 0f) return a + ac * (d2 / (d2 - d6));
            float va = d3 * d6 - d5 * d4;
            if (va <= 0f && d4 - d3 >= 0f && d5 - d6 >= 0f) return b + (c - b) * ((d4 - d3) / (d4 - d3 + (d5 - d6)));
            float denom = 1f / (va + vb + vc);
            return a + ab * (vb * denom) + ac * (vc * denom);
        }

        // ---- query shapes -----------------------------------------------------------------

        private struct SphereSupport : ISupportMappable
        {
            public float Radius;

            public void SupportMap(in JVector direction, out JVector result)
            {
                float length = direction.Length();
                result = length > 1e-12f ? direction * (Radius / length) : new JVector(Radius, 0, 0);
            }

            public void GetCenter(out JVector point) => point = JVector.Zero;
        }

        private struct BoxSupport : ISupportMappable
        {
            public JVector Half;

            public void SupportMap(in JVector direction, out JVector result) =>
                result = new JVector(direction.X >= 0 ? Half.X : -Half.X, direction.Y >= 0 ? Half.Y : -Half.Y,
                    direction.Z >= 0 ? Half.Z : -Half.Z);

            public void GetCenter(out JVector point) => point = JVector.Zero;
        }
    }
}
