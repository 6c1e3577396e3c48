using System;
using System.Collections.Generic;
using System.Numerics;
using System.Runtime.CompilerServices;

namespace TankBattles.Shared.Combat
{
    /// <summary>
    /// A convex armor region: the convex hull of its points, held as planar faces.
    /// Each face owns its polygon, so a ray resolves to the specific face it crosses.
    /// The region must be convex; this code assumes it.
    /// </summary>
    public sealed class ArmorBody
    {
        public string Name;
        public ArmorKind Kind;
        public ArmorFrame Frame;
        public ArmorFace[] Faces;
        /// <summary>Hull vertices (for rendering the wireframe outline).</summary>
        public Vector3[] Vertices;
        public Vector3 Center;
        public float Radius;
        public ModuleKind LinkedModule;

        /// <summary>Below this, a ray counts as parallel to a face plane.</summary>
        public const float ParallelEpsilon = 1.0e-7f;

        /// <summary>Numerical floor for "this point lies on the plane" — well under 1 mm.</summary>
        private const float OnPlaneEps = 1.0e-5f;

        /// <summary>
        /// Directions along which <see cref="ExtremesFirst"/> picks extreme points:
        /// the three axes, then face-diagonal and body-diagonal directions.
        /// </summary>
        private static readonly Vector3[] ExtremeAxes =
        {
            Vector3.UnitX, Vector3.UnitY, Vector3.UnitZ,
            new Vector3(1, 1, 0), new Vector3(1, -1, 0), new Vector3(1, 0, 1), new Vector3(1, 0, -1),
            new Vector3(0, 1, 1), new Vector3(0, 1, -1),
            new Vector3(1, 1, 1), new Vector3(1, 1, -1), new Vector3(1, -1, 1), new Vector3(-1, 1, 1),
        };

        /// <summary>
        /// Indices ordered for hulling: the extreme points along the candidate axes
        /// first, everything else after.
        /// </summary>
        private static int[] ExtremesFirst(IReadOnlyList<Vector3> points)
        {
            int n = points.Count;
            var order = new int[n];
            var used = new bool[n];
            int k = 0;
            foreach (var axis in ExtremeAxes)
            {
                int lo = 0, hi = 0;
                for (int i = 1; i < n; i++)
                {
                    float p = Vector3.Dot(points[i], axis);
                    if (p < Vector3.Dot(points[lo], axis)) lo = i;
                    if (p > Vector3.Dot(points[hi], axis)) hi = i;
                }

                foreach (int i in new[] { lo, hi })
                    if (!used[i]) { used[i] = true; order[k++] = i; }
            }
            for (int i = 0; i < n; i++)
                if (!used[i]) order[k++] = i;
            return order;
        }

        public bool Intersect(
            Vector3 o,
            Vector3 d,
            out float tIn,
            out int faceIn,
            out float tOut,
            out int faceOut)
        {
            tIn = float.NegativeInfinity;
            tOut = float.PositiveInfinity;
            faceIn = faceOut = -1;
            for (int i = 0; i < Faces.Length; i++)
            {
                ArmorFace f = Faces[i];
                float denom = Vector3.Dot(f.Normal, d);
                float s0 = f.SignedDistance(o);
                if (Math.Abs(denom) < ParallelEpsilon)
                {
                    if (s0 > 0f)
                        return false;
                    continue;
                }

                float t = -s0 / denom;
                if (denom < 0f)
                {
                    if (t > tIn)
                    {
                        tIn = t;
                        faceIn = i;
                    }
                }
                else if (t < tOut)
                {
                    tOut = t;
                    faceOut = i;
                }

                if (tIn > tOut)
                    return false;
            }

            return faceIn >= 0 || tIn == float.NegativeInfinity;
        }

        public bool Contains(Vector3 p, float epsilon = 0f)
        {
            foreach (ArmorFace f in Faces)
                if (f.SignedDistance(p) > epsilon)
                    return false;
            return true;
        }

        /// <summary>
        /// Builds the convex hull of <paramref name="points"/> by halfspaces:
        /// for every triple, if all points lie on one side of their plane that
        /// plane is an outer plane of the hull; the face polygons fall out as the points
        /// lying on each plane, ordered around it.
        ///
        /// The hull is memoized by the identity of <paramref name="points"/>; each call
        /// returns a copy of the cached geometry.
        /// </summary>
        public static ArmorBody FromPoints(
            string name,
            ArmorKind kind,
            ArmorFrame frame,
            IReadOnlyList<Vector3> points)
        {
            // Returned as a clone, so callers cannot corrupt the memoized original.
            var cached = Hulls.GetValue(points, p => BuildHull(name, kind, frame, p));
            var faces = new ArmorFace[cached.Faces.Length];
            for (int i = 0; i < faces.Length; i++)
            {
                ArmorFace f = cached.Faces[i];
                faces[i] = new ArmorFace
                {
                    Normal = f.Normal,
                    Offset = f.Offset,
                    Polygon = (Vector3[])f.Polygon.Clone(),
                    Thickness = f.Thickness,
                    Name = f.Name,
                };
            }

            return new ArmorBody
            {
                Name = name,
                Kind = kind,
                Frame = frame,
                Faces = faces,
                Vertices = (Vector3[])cached.Vertices.Clone(),
                Center = cached.Center,
                Radius = cached.Radius,
            };
        }

        private static readonly ConditionalWeakTable<IReadOnlyList<Vector3>, ArmorBody> Hulls = new();

        private static ArmorBody BuildHull(
            string name,
            ArmorKind kind,
            ArmorFrame frame,
            IReadOnlyList<Vector3> points)
        {
            Vector3 center = Vector3.Zero;
            foreach (Vector3 p in points)
                center += p;
            center /= points.Count;
            float radius = 0f;
            foreach (Vector3 p in points)
                radius = Math.Max(radius, (p - center).Length());
            float eps = Math.Max(OnPlaneEps, radius * 1.0e-5f);

            var faces = new List<ArmorFace>();
            // Testing the extreme points first lets a plane that cuts through
            // the points find points on both sides early.
            int n = points.Count;
            int[] order = ExtremesFirst(points);
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    for (int k = j + 1; k < n; k++)
                    {
                        Vector3 e = points[j] - points[i];
                        Vector3 g = points[k] - points[i];
                        Vector3 cn = Vector3.Cross(e, g);
                        float cnLen = cn.Length();
                        if (cnLen < 1e-9f)
                            continue;
                        cn /= cnLen;
                        float offset = Vector3.Dot(cn, points[i]);
                        int above = 0, below = 0;
                        for (int m = 0; m < n && (above == 0 || below == 0); m++)
                        {
                            float s = Vector3.Dot(cn, points[order[m]]) - offset;
                            if (s > eps)
                                above++;
                            else if (s < -eps)
                                below++;
                        }

                        if (above > 0 && below > 0)
                            continue; // the plane cuts through the points
                        if (above > 0)
                        {
                            cn = -cn;
                            offset = -offset;
                        }

                        if (Vector3.Dot(cn, center) - offset > 0f)
                            continue; // degenerate
                        bool dupe = false;
                        foreach (ArmorFace existing in faces)
                        {
                            if (Vector3.Dot(existing.Normal, cn) > 0.999999f
                                && Math.Abs(existing.Offset - offset) < eps * 4f)
                            {
                                dupe = true;
                                break;
                            }
                        }
                        if (!dupe)
                            faces.Add(new ArmorFace { Normal = cn, Offset = offset });
                    }
                }
            }

            // Per-face polygon: every vertex that lies on the face's plane,
            // ordered angularly. Shared vertices simply appear on several faces.
            foreach (ArmorFace face in faces)
            {
                var onPlane = new List<Vector3>();
                foreach (Vector3 p in points)
                {
                    if (Math.Abs(face.SignedDistance(p)) > eps * 4f)
                        continue;
                    if (!ContainsPoint(onPlane, p, eps))
                        onPlane.Add(p);
                }

                face.Polygon = OrderAround(onPlane, face.Normal);
            }

            // Unique vertices, for the wireframe outline.
            var verts = new List<Vector3>();
            foreach (Vector3 p in points)
            {
                if (!ContainsPoint(verts, p, eps))
                    verts.Add(p);
            }

            return new ArmorBody
            {
                Name = name,
                Kind = kind,
                Frame = frame,
                Faces = faces.ToArray(),
                Vertices = verts.ToArray(),
                Center = center,
                Radius = radius,
            };
        }

        private static bool ContainsPoint(List<Vector3> list, Vector3 p, float eps)
        {
            foreach (Vector3 q in list)
            {
                if ((q - p).LengthSquared() < eps * eps)
                    return true;
            }

            return false;
        }

        private static Vector3[] OrderAround(List<Vector3> pts, Vector3 normal)
        {
            Vector3 c = Vector3.Zero;
            foreach (Vector3 p in pts)
                c += p;
            c /= Math.Max(1, pts.Count);
            Vector3 xAxis = Math.Abs(normal.X) < 0.9f
                ? Vector3.Normalize(Vector3.Cross(normal, Vector3.UnitX))
                : Vector3.Normalize(Vector3.Cross(normal, Vector3.UnitY));
            Vector3 yAxis = Vector3.Cross(normal, xAxis);
            pts.Sort((a, b) =>
                Math.Atan2(Vector3.Dot(a - c, yAxis), Vector3.Dot(a - c, xAxis))
                    .CompareTo(Math.Atan2(Vector3.Dot(b - c, yAxis), Vector3.Dot(b - c, xAxis))));
            return pts.ToArray();
        }

        /// <summary>
        /// Nearest point of a face's polygon to <paramref name="p"/>.
        /// </summary>
        public static Vector3 ClosestPointOnFace(ArmorFace face, Vector3 p)
        {
            float d = face.SignedDistance(p);
            return ClosestPointOnPolygon(face.Polygon, face.Normal, p, p - face.Normal * d);
        }

        public static Vector3 ClosestPointOnPolygon(Vector3[] poly, Vector3 normal, Vector3 p)
        {
            float d = Vector3.Dot(normal, p - poly[0]);
            return ClosestPointOnPolygon(poly, normal, p, p - normal * d);
        }

        /// <summary>
        /// Nearest point of a planar convex polygon, inside or on its rim.
        /// </summary>
        private static Vector3 ClosestPointOnPolygon(
            Vector3[] poly,
            Vector3 normal,
            Vector3 p,
            Vector3 projected)
        {
            bool inside = true;
            for (int i = 0; i < poly.Length; i++)
            {
                Vector3 a = poly[i];
                Vector3 edge = Vector3.Cross(poly[(i + 1) % poly.Length] - a, normal);
                if (Vector3.Dot(projected - a, edge) > 0f)
                {
                    inside = false;
                    break;
                }
            }

            if (inside)
                return projected;
            Vector3 best = poly[0];
            float bestD = float.PositiveInfinity;
            for (int i = 0; i < poly.Length; i++)
            {
                Vector3 a = poly[i];
                Vector3 e = poly[(i + 1) % poly.Length] - a;
                float u = Math.Max(
                    0f,
                    Math.Min(1f, Vector3.Dot(projected - a, e) / Math.Max(1.0e-9f, e.LengthSquared())));
                Vector3 q = a + e * u;
                float dd = (q - p).LengthSquared();
                if (dd < bestD)
                {
                    bestD = dd;
                    best = q;
                }
            }

            return best;
        }
    }

    /// <summary>
    /// Axis-aligned box volume of a module or an armored crew member.
    /// </summary>
    public sealed class ModuleVolume
    {
        public ModuleKind Kind;
        /// <summary>
        /// Frame the box is given in.
        /// </summary>
        public ArmorFrame Frame;
        public Vector3 Min;
        public Vector3 Max;
        public Vector3 Center => (Min + Max) * 0.5f;
        /// <summary>Index into the crew array for crew bodies; -1 otherwise.</summary>
        public int CrewIndex = -1;

        public bool Intersect(Vector3 o, Vector3 d, out float tIn, out float tOut)
        {
            tIn = float.NegativeInfinity;
            tOut = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float originAxis = i == 0 ? o.X : i == 1 ? o.Y : o.Z;
                float dirAxis = i == 0 ? d.X : i == 1 ? d.Y : d.Z;
                float min = i == 0
                    ? Min.X
                    : i == 1
                        ? Min.Y
                        : Min.Z;
                float max = i == 0
                    ? Max.X
                    : i == 1
                        ? Max.Y
                        : Max.Z;
                if (Math.Abs(dirAxis) < 1.0e-9f)
                {
                    if (originAxis < min || originAxis > max)
                        return false;
                    continue;
                }

                float t0 = (min - originAxis) / dirAxis;
                float t1 = (max - originAxis) / dirAxis;
                if (t0 > t1)
                    (t0, t1) = (t1, t0);
                tIn = Math.Max(tIn, t0);
                tOut = Math.Min(tOut, t1);
                if (tIn > tOut)
                    return false;
            }

            return true;
        }
    }
}
