/*
 * Generates street-block buildings from a 2D plan whose y axis becomes world Z. Lots rewinds a
 * block polygon counter-clockwise and finds rear lines, either by insetting it or, at zero depth,
 * by spanning the longest edge to the one opposite. It then cuts each edge into lots with random
 * width, floors, materials and kind. House takes one lot and a terrain height callback, seats it
 * between its lowest and highest corner heights, and emits convex MeshCollider objects under a
 * parent and geometry into a MeshBuilder, skipping either output when it is null. Ruin lots go to
 * a generator reseeded from the lot's Seed that builds broken wall prisms and rubble, and
 * FiringPoint lots get an open ground-storey recess instead of a solid ground wall.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TankBattles.Simulation.Maps
{
    /// <summary>
    /// Building kit for street-block maps: parcels blocks into lots and builds houses, open-fronted
    /// firing points, ruins and rubble. Everything seats relative to heightmap sampling so buildings
    /// follow the terrain.
    /// </summary>
    public static class CityKit
    {
        /// <summary>
        /// Storey height in metres; eave height adds Floors of these to the plinth, and the
        /// firing-point opening is one storey tall.
        /// </summary>
        public const float FloorHeight = 3.4f;
        public const float BaseHeight = 0.6f;                 // plinth above terrain
        public const float BayWidth = 3.6f;                   // window bay width

        /// <summary>
        /// Material slot indices handed to MeshBuilder calls; Lot.Facade and Lot.Roof each hold one
        /// of these.
        /// </summary>
        public const int MatPlasterA = 0;
        public const int MatPlasterB = 1;
        public const int MatPlasterC = 2;
        public const int MatPlasterD = 3;
        public const int MatBrickA = 4;
        public const int MatBrickB = 5;
        public const int MatRoofRed = 6;
        public const int MatRoofDark = 7;
        public const int MatStone = 8;
        public const int MatTrim = 9;
        public const int MatGroundFloor = 10;
        public const int MatFirewall = 11;

        /// <summary>
        /// At the 8 m minimum frontage Lots demands for a firing point, this leaves 1.2 m of wall
        /// on each side of the opening.
        /// </summary>
        private const float OpeningWidth = 5.6f;              // firing point opening along the street
        private const float InteriorDepth = 0.72f;            // open-fronted bay depth, fraction of lot depth (FiringPoint)

        // ------------------------------------------------------------------
        // Parcellation
        // ------------------------------------------------------------------

        /// <summary>
        /// Divide a block polygon into buildable lots.
        /// Depth==0  -> one lot spanning the whole footprint: a warehouse / industrial building.
        /// Depth>0   -> terrace of plots along each edge, rear yard behind.
        /// </summary>
        public static List<Lot> Lots(IReadOnlyList<Vector2> polygon, BlockStyle style, System.Random rng)
        {
            var lots = new List<Lot>();
            // Work on a counter-clockwise copy so Inset's left-hand normals point into the block
            // and the caller's list is left untouched.
            List<Vector2> poly = EnsureCcw(polygon);
            // Any Depth at or below zero takes the single-span branch.
            if (style.Depth <= 0f)
            {
                // Single-span warehouse: the longest edge is the street front, the opposite edge the rear.
                int wi = 0;
                float wbest = 0f;
                // Pick the longest edge; ties keep the earlier index because the comparison is
                // strict.
                for (int i = 0; i < poly.Count; i++)
                {
                    float l = (poly[(i + 1) % poly.Count] - poly[i]).magnitude;
                    if (l > wbest) { wbest = l; wi = i; }
                }
                // The rear corners are read two and three vertices on, so o0 lies opposite a and
                // o1 opposite b on a four-sided block; the whole footprint goes through one Split
                // call.
                Vector2 a = poly[wi];
                Vector2 b = poly[(wi + 1) % poly.Count];
                Vector2 o1 = poly[(wi + 2) % poly.Count];
                Vector2 o0 = poly[(wi + 3) % poly.Count];
                Split(lots, a, b, o0, o1, style, rng);
                return lots;
            }

            // first pass: inset the whole polygon by Depth for rear boundaries
            List<Vector2> rear = Inset(poly, style.Depth);
            // Inset returns one vertex per input vertex, so rear[i] is the rear corner behind
            // poly[i] and each edge becomes a strip of lots. Example: the square (0,0)-(10,10)
            // with Depth 2 gives rear corners (2,2), (8,2), (8,8), (2,8), so neighbouring strips
            // meet on mitred diagonals.
            for (int i = 0; i < poly.Count; i++)
            {
                int i2 = (i + 1) % poly.Count;
                // outer edge: poly[i]->poly[i2], inner: rear[i]->rear[i2]
                Split(lots, poly[i], poly[i2], rear[i], rear[i2], style, rng);
            }
            return lots;
        }

        /// <summary>
        /// Walks the street edge o0→o1 as a parameter t from 0 to 1, cutting a lot LotMin–LotMax
        /// metres wide each step. The same t is mapped onto the rear edge i0→i1, so each lot side
        /// is a straight line between matching points. Edge length is floored at 1 m in the
        /// divisions so degenerate edges do not divide by zero.
        /// </summary>
        private static void Split(List<Lot> lots, Vector2 o0, Vector2 o1, Vector2 i0, Vector2 i1,
                                  BlockStyle style, System.Random rng)
        {
            Vector2 e = o1 - o0;
            float len = e.magnitude;
            float t = 0f;
            while (t < 0.999f)
            {
                float w = Mathf.Lerp(style.LotMin, style.LotMax, (float)rng.NextDouble());
                // Example: on a 30 m edge with LotMin 6 and LotMax 10, a draw of 8 m gives frac
                // 0.267.
                float frac = Mathf.Min(1f - t, w / Mathf.Max(1f, len));
                // don't leave a sliver smaller than min
                if ((1f - (t + frac)) < style.LotMin * BaseHeight / Mathf.Max(1f, len)) frac = 1f - t;
                float t2 = t + frac;
                Vector2 p0 = Vector2.Lerp(o0, o1, t);
                Vector2 q0 = Vector2.Lerp(o0, o1, t2);
                Vector2 p1 = Vector2.Lerp(i0, i1, t);
                Vector2 q1 = Vector2.Lerp(i0, i1, t2);

                // Random draws happen in a fixed order per lot: width, floors, facade, roof, seed,
                // kind. Adding or reordering a draw shifts every later lot made from the same rng.
                // Floors includes FloorsMax, and roofs are red with probability 0.72.
                var lot = new Lot
                {
                    O0 = p0, O1 = q0, I0 = p1, I1 = q1,
                    Floors = rng.Next(style.FloorsMin, style.FloorsMax + 1),
                    Facade = PickFacade(style.Palette, rng),
                    Roof = rng.NextDouble() < 0.72 ? MatRoofRed : MatRoofDark,
                    Seed = rng.Next()
                };
                // Decide the kind: firing points need a wide, deep lot with at least two floors.
                double r = rng.NextDouble();
                lots.Add(lot);
                Lot k = lots[lots.Count - 1];
                // lotW is the frontage; lotD sums both side lengths, so halfD is their mean depth.
                float lotW = (k.O1 - k.O0).magnitude;
                float lotD = (k.I0 - k.O0).magnitude + (k.I1 - k.O1).magnitude;
                float halfD = lotD * 0.5f;
                // Both kinds share one draw r. Below FiringPoints, a lot that fails the size test
                // falls to the next branch, where r < FiringPoints + Ruins holds whenever Ruins is
                // not negative, so it becomes a ruin. Example with FiringPoints 0.1 and Ruins
                // 0.05: r = 0.07 on a 6 m frontage gives a ruin. Lots matching neither keep
                // whatever Kind the new Lot starts with.
                if (r < style.FiringPoints && lotW >= 8f && halfD >= 9f && k.Floors >= 2)
                    k.Kind = LotKind.FiringPoint;
                else if (r < style.FiringPoints + style.Ruins)
                    k.Kind = LotKind.Ruin;
                lots[lots.Count - 1] = k;
                t = t2;
            }
        }

        /// <summary>
        /// Palette 0 maps to plaster only (30/25/25/20 %), 1 to brick A or B (60/40 %) and 3 to
        /// stone or plaster D evenly; any other value, including 2, gives a mix of all six facades.
        /// </summary>
        private static int PickFacade(int palette, System.Random rng)
        {
            double r = rng.NextDouble();
            switch (palette)
            {
                case 0: return r < 0.3 ? MatPlasterA : r < 0.55 ? MatPlasterB : r < 0.8 ? MatPlasterC : MatPlasterD;
                case 1: return r < 0.6 ? MatBrickA : MatBrickB;
                case 3: return r < 0.5 ? MatStone : MatPlasterD;
                default:
                    return r < 0.22 ? MatPlasterA : r < 0.42 ? MatPlasterB : r < 0.6 ? MatPlasterC :
                           r < 0.72 ? MatPlasterD : r < 0.88 ? MatBrickA : MatBrickB;
            }
        }

        // ------------------------------------------------------------------
        // Polygon helpers
        // ------------------------------------------------------------------

        /// <summary>Counter-clockwise winding by the sign of the shoelace area.</summary>
        public static List<Vector2> EnsureCcw(IReadOnlyList<Vector2> p)
        {
            // Accumulates twice the signed shoelace area; a negative sum means clockwise in the
            // x-y plan, so the copy is reversed. The input list is never modified.
            float area = 0f;
            for (int i = 0; i < p.Count; i++)
            {
                Vector2 a = p[i], b = p[(i + 1) % p.Count];
                area += a.x * b.y - b.x * a.y;
            }
            var list = new List<Vector2>(p);
            if (area < 0f) list.Reverse();
            return list;
        }

        /// <summary>Naive parallel-edge offset; adequate for near-convex street blocks.</summary>
        public static List<Vector2> Inset(List<Vector2> poly, float d)
        {
            // Shifts each edge by d along its left normal, which points inward on a
            // counter-clockwise polygon, then intersects consecutive shifted edges. Output vertex
            // i is where shifted edges i-1 and i meet, so indices stay aligned with the input.
            int n = poly.Count;
            var lines = new (Vector2 p, Vector2 dir)[n];
            for (int i = 0; i < n; i++)
            {
                Vector2 a = poly[i];
                Vector2 dir = (poly[(i + 1) % n] - a).normalized;
                Vector2 inN = new Vector2(-dir.y, dir.x);
                lines[i] = (a + inN * d, dir);
            }
            var outp = new List<Vector2>();
            for (int i = 0; i < n; i++)
            {
                var l0 = lines[(i + n - 1) % n];
                var l1 = lines[i];
                // cross is the 2D cross product of the two edge directions. Near zero the edges
                // are parallel and have no single meeting point, so the shifted start of edge i is
                // used.
                float cross = l0.dir.x * l1.dir.y - l0.dir.y * l1.dir.x;
                if (Mathf.Abs(cross) < 1e-4f) { outp.Add(l1.p); continue; }
                Vector2 dp = l1.p - l0.p;
                // Solves l0.p + l0.dir·s = l1.p + l1.dir·t by crossing both sides with l1.dir,
                // which removes t.
                float s = (dp.x * l1.dir.y - dp.y * l1.dir.x) / cross;
                outp.Add(l0.p + l0.dir * s);
            }
            return outp;
        }

        /// <summary>
        /// Even-odd test: a ray toward +x toggles the result at each edge it crosses. The strict y
        /// comparison skips horizontal edges, so the denominator is never zero; points exactly on
        /// an edge can land either way.
        /// </summary>
        public static bool Inside(IReadOnlyList<Vector2> poly, Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = poly.Count - 1; i < poly.Count; j = i++)
            {
                Vector2 pi = poly[i], pj = poly[j];
                if ((pi.y > p.y) != (pj.y > p.y) &&
                    p.x < (pj.x - pi.x) * (p.y - pi.y) / (pj.y - pi.y) + pi.x)
                    inside = !inside;
            }
            return inside;
        }

        // ------------------------------------------------------------------
        // Building generation
        // ------------------------------------------------------------------

        /// <summary>
        /// Build one lot as a multi-storey house seated on the terrain: colliders under parent (if any),
        /// visuals into mb (if any). O0/O1 are street-front corners, I0/I1 the rear.
        /// </summary>
        public static void House(Lot lot, Func<float, float, float> height, Transform parent,
                                 PhysicsMaterial physics, MeshBuilder mb, System.Random rng)
        {
            // Lifts a plan point to world space, with plan y becoming Z.
            Vector3 P(Vector2 p, float y) => new Vector3(p.x, y, p.y);

            Vector2 O0 = lot.O0, O1 = lot.O1, I0 = lot.I0, I1 = lot.I1;
            // Samples terrain height at the four corners, passing plan x and y as the callback's
            // two arguments.
            float hO0 = height(O0.x, O0.y), hO1 = height(O1.x, O1.y);
            float hI0 = height(I0.x, I0.y), hI1 = height(I1.x, I1.y);
            float hLo = Mathf.Min(Mathf.Min(hO0, hO1), Mathf.Min(hI0, hI1));
            float hHi = Mathf.Max(Mathf.Max(hO0, hO1), Mathf.Max(hI0, hI1));

            // embed 1.5 m below the lowest corner so the walls never float on a slope
            float ground = hLo - 1.5f;
            // The eave clears the highest corner while the ground storey starts from the lowest,
            // so a slope stretches the walls rather than tilting them. Example: corners at 10, 11,
            // 10.5 and 12 with three floors give ground 8.5, top 14.0 and eave 22.8.
            float eave = hHi + BaseHeight + lot.Floors * FloorHeight;
            float depth = (Vector2.Distance(O0, I0) + Vector2.Distance(O1, I1)) * 0.5f;
            // Ridge rise is 0.42 of the mean depth, capped at 5.5 m. A 12 m deep lot rises 5.04 m,
            // and anything deeper than about 13.1 m is capped.
            float ridge = Mathf.Min(depth * 0.42f, 5.5f);
            Vector2 stN = (O1 - O0).normalized;    // direction along the street front

            // Ruins build their own colliders and visuals, receiving hLo as their terrain level
            // and ground as their wall base.
            if (lot.Kind == LotKind.Ruin) { Ruin(lot, hLo, ground, eave, parent, physics, mb); return; }

            Vector2 mid = (O0 + I0) * 0.5f;       // left side midpoint: ridge end
            Vector2 mr = (O1 + I1) * 0.5f;        // right side midpoint: ridge end
            float top = hLo + BaseHeight + FloorHeight;

            // Each house collider is one convex hull over the box corners and the two ridge ends,
            // so the gable is part of it.
            if (parent != null)
            {
                // For firing points the hull starts at top, one storey above the lowest corner,
                // and the ground storey is left to the blocks around the recess.
                if (lot.Kind == LotKind.FiringPoint)
                {
                    // open ground storey: solid blocks around the opening, upper storeys above it
                    FiringPointColliders(lot, ground, top, parent, physics);
                    ConvexCollider(parent, "House",physics,
                        P3(O0,top), P3(O1,top), P3(I1,top), P3(I0,top),
                        P3(O0,eave), P3(O1,eave), P3(I1,eave), P3(I0,eave),
                        P3(mid, eave+ridge), P3(mr, eave+ridge));
                }
                else
                    ConvexCollider(parent, "House",physics,
                        P3(O0,ground), P3(O1,ground), P3(I1,ground), P3(I0,ground),
                        P3(O0,eave), P3(O1,eave), P3(I1,eave), P3(I0,eave),
                        P3(mid, eave+ridge), P3(mr, eave+ridge));
            }
            // Without a MeshBuilder only colliders are produced.
            if (mb == null) return;

            // ------- visuals -------
            Vector3 nFront = Normal(O0, O1, I0);
            // nFront is the street-edge normal turned away from I0, so it faces the street; the
            // rear wall uses its negation.
            Vector3 nBack = -nFront;

            // ground storey open bay (FiringPoint) or plain wall
            float base_ = hLo + BaseHeight;
            // base_ + FloorHeight equals top, so the ground-storey wall or firing-point bay ends
            // where the upper facade starts.
            if (lot.Kind == LotKind.FiringPoint)
            {
                FiringPointVisual(in lot, ground, top, nFront, mb);
            }
            else
                mb.Wall(MatGroundFloor, P(O0, 0), P(O1, 0), ground, base_ + FloorHeight, nFront, 7.2f, 4f, hLo, 0);

            // upper storeys on the street front, full height at the rear
            mb.Wall(lot.Facade, P(O0, 0), P(O1, 0), base_ + FloorHeight, eave, nFront,
                    BayWidth, FloorHeight, base_ + FloorHeight, 0);
            // The rear wall is wound I1→I0 and the side walls I0→O0 and O1→I1, continuing the
            // perimeter order O0→O1→I1→I0. Each side normal is turned away from a corner across
            // the lot.
            mb.Wall(lot.Facade, P(I1, 0), P(I0, 0), ground, eave, nBack, BayWidth, FloorHeight, base_, 0);
            // side walls - firewalls
            Vector3 nL = Normal(I0, O0, O1);
            Vector3 nR = Normal(O1, I1, I0);
            mb.Wall(MatFirewall, P(I0, 0), P(O0, 0), ground, eave, nL, 4f, 4f, 0, 0);
            mb.Wall(MatFirewall, P(O1, 0), P(I1, 0), ground, eave, nR, 4f, 4f, 0, 0);

            // trim band along the street front at the eave
            Vector2 bandP0 = (O0 + O1) * 0.5f;
            // The band centre is pushed 0.25 m streetward and sits 0.15 m below the eave. The
            // extra -90° yaw turns the box's local x axis onto the street direction, so its width
            // follows the frontage.
            float bandW = Vector2.Distance(O0, O1);
            mb.Box(MatTrim, P(bandP0 + Normal2D(O0, O1, I0) * 0.25f, eave - 0.15f),
                   new Vector3(bandW, 0.35f, 0.5f),
                   Quaternion.LookRotation(new Vector3(stN.x, 0, stN.y)) * Quaternion.Euler(0, -90, 0), 1f);

            // gabled roof: ridge parallel to the street, gable triangles on the side walls
            float ridgeY = eave + ridge;
            // slope is the rafter length from eave to ridge over half the depth; with depth 12 and
            // ridge 5.04 it is about 7.84 m. UVs divide lengths by 4, giving one texture repeat
            // per 4 m.
            float slope = Mathf.Sqrt(ridge * ridge + depth * depth * 0.25f);
            float run = Vector2.Distance(O0, O1);
            mb.Face(lot.Roof, new[] { P(O0, eave), P(mid, ridgeY), P(mr, ridgeY), P(O1, eave) },
                    new[] { new Vector2(0f, 0f), new Vector2(0f, slope / 4f), new Vector2(run / 4f, slope / 4f), new Vector2(run / 4f, 0f) },
                    new Vector3(nFront.x, 1f, nFront.z));
            mb.Face(lot.Roof, new[] { P(I1, eave), P(mr, ridgeY), P(mid, ridgeY), P(I0, eave) },
                    new[] { new Vector2(0f, 0f), new Vector2(0f, slope / 4f), new Vector2(run / 4f, slope / 4f), new Vector2(run / 4f, 0f) },
                    new Vector3(nBack.x, 1f, nBack.z));
            // Gable triangles close the roof ends over each side wall, with the apex UV at half
            // the depth.
            mb.Face(MatFirewall, new[] { P(O0, eave), P(I0, eave), P(mid, ridgeY) },
                    new[] { new Vector2(0f, 0f), new Vector2(depth / 4f, 0f), new Vector2(depth / 8f, ridge / 4f) }, nL);
            mb.Face(MatFirewall, new[] { P(I1, eave), P(O1, eave), P(mr, ridgeY) },
                    new[] { new Vector2(0f, 0f), new Vector2(depth / 4f, 0f), new Vector2(depth / 8f, ridge / 4f) }, nR);

            // chimney stacks along the ridge
            int chimneys = rng.Next(0, 3);
            // Places zero to two chimneys, each 0.2–0.8 of the way along the ridge and 1.2 m
            // toward the rear. The 1.8 m box is centred 0.5 m above the ridge, so its base sits
            // 0.4 m below it.
            for (int i = 0; i < chimneys; i++)
            {
                float t = 0.2f + (float)rng.NextDouble() * BaseHeight;
                Vector2 p = Vector2.Lerp(mid, mr, t) + (I0 - O0).normalized * 1.2f;
                mb.Box(MatFirewall, P(p, ridgeY - 0.4f + 0.9f), new Vector3(0.9f, 1.8f, 0.9f),
                       Quaternion.LookRotation(new Vector3(stN.x, 0, stN.y)), 4f);
            }
        }

        /// <summary>
        /// Same lift as House's local P, usable from the other static helpers.
        /// </summary>
        private static Vector3 P3(Vector2 p, float y) => new Vector3(p.x, y, p.y);

        /// <summary>Lot-local (u along street frontage, v front->rear) to world XZ.</summary>
        private static Vector2 At(in Lot lot, float u, float v) =>
            Vector2.Lerp(Vector2.Lerp(lot.O0, lot.O1, u), Vector2.Lerp(lot.I0, lot.I1, u), v);

        /// <summary>
        /// Creates a child object at the centroid of the points and a mesh whose vertices are the
        /// points relative to it. The triangles are a fan from vertex 0 that references every
        /// vertex. With convex set, Unity builds a hull around the vertices, so point order does
        /// not shape the collider.
        /// </summary>
        public static GameObject ConvexCollider(Transform parent, string name, PhysicsMaterial physics, params Vector3[] points)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            Vector3 centre = Vector3.zero;
            foreach (var p in points) centre += p;
            centre /= points.Length;
            go.transform.position = centre;
            var local = new Vector3[points.Length];
            for (int i = 0; i < points.Length; i++) local[i] = points[i] - centre;
            var tris = new List<int>();
            for (int i = 1; i + 1 < local.Length; ++i)
            { tris.Add(0); tris.Add(i); tris.Add(i + 1); }
            Mesh m = new Mesh { name = name + " hull", vertices = local, triangles = tris.ToArray() };
            MeshCollider mc = go.AddComponent<MeshCollider>();
            mc.convex = true;
            mc.sharedMesh = m;
            mc.sharedMaterial = physics;
            return go;
        }

        /// <summary>
        /// Builds one wall segment from quad q lifted between y0 and y1: a collider over its eight
        /// corners, a wall on each edge and a top cap. Edge outerEdge gets outerMat with BayWidth
        /// and FloorHeight as Wall arguments, and the others get innerMat with 3 and 3. Each edge
        /// normal runs from the quad centroid to the edge midpoint.
        /// </summary>
        private static void Prism(Transform parent, PhysicsMaterial physics, MeshBuilder mb, Vector2[] q,
                                  float y0, float y1, int outerMat, int innerMat, int outerEdge, int topMat)
        {
            // quad corners: q0=(0,0) q1=(1,0) q2=(1,1) q3=(0,1)   (u,v)
            if (parent != null)
                ConvexCollider(parent, "Ruin wall", physics,
                    P3(q[0], y0), P3(q[1], y0), P3(q[2], y0), P3(q[3], y0),
                    P3(q[0], y1), P3(q[1], y1), P3(q[2], y1), P3(q[3], y1));
            if (mb == null) return;
            Vector2 centroid = (q[0] + q[1] + q[2] + q[3]) * 0.25f;
            for (int i = 0; i < 4; i++)
            {
                Vector2 a = q[i], b = q[(i + 1) % 4];
                Vector2 outN = (a + b) * 0.5f;
                Vector3 n = new Vector3(outN.x - centroid.x, 0, outN.y - centroid.y);
                mb.Wall(i == outerEdge ? outerMat : innerMat, P3(a, 0), P3(b, 0), y0, y1, n,
                        i == outerEdge ? BayWidth : 3f, i == outerEdge ? FloorHeight : 3f, y0, 0);
            }
            mb.Face(topMat, new[] { P3(q[0], y1), P3(q[1], y1), P3(q[2], y1), P3(q[3], y1) },
                    new[] { q[0] / 3f, q[1] / 3f, q[2] / 3f, q[3] / 3f }, Vector3.up);
        }

        // ------------------------------------------------------------------
        // Ruined houses - broken wall segments of random height, collapsed sections
        // replaced by rubble, plus loose heaps inside the footprint.
        // ------------------------------------------------------------------

        private static void Ruin(Lot lot, float lo, float y0, float eave, Transform parent, PhysicsMaterial physics, MeshBuilder mb)
        {
            // Seeding from lot.Seed makes the same lot give the same ruin whatever the caller's
            // rng has done.
            System.Random rng = new System.Random(lot.Seed);
            float len = (lot.O1 - lot.O0).magnitude;
            float dep = ((lot.I0 - lot.O0).magnitude + (lot.I1 - lot.O1).magnitude) * 0.5f;
            float span = eave - lo;
            // Walls are 0.55 m thick. The thickness is expressed as a fraction of depth for front
            // and rear walls and of frontage for side walls, so it can be added to lot-local
            // (u,v).
            float fFall = 0.55f / Mathf.Max(1f, dep);
            float eFall = 0.55f / Mathf.Max(1f, len);

            // {start (u,v), end (u,v), wall thickness offset (u,v), edge length, material}
            var sides = new (Vector2 a, Vector2 b, Vector2 n, float w, int mat)[]
            {
                (new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, fFall), len, lot.Facade),
                (new Vector2(1, 1), new Vector2(0, 1), new Vector2(0, -fFall), len, lot.Facade),
                (new Vector2(0, 1), new Vector2(0, 0), new Vector2(eFall, 0), dep, MatFirewall),
                (new Vector2(1, 0), new Vector2(1, 1), new Vector2(-eFall, 0), dep, MatFirewall),
            };
            // damage is a random walk carried from segment to segment and from side to side. It
            // starts at 0.4–0.9, moves up to ±0.175 per segment and stays within 0.18–0.97. Wall
            // tops sit at lo + span × damage, so 0.5 of a 12 m span is 6 m above lo.
            float damage = 0.4f + 0.5f * (float)rng.NextDouble();
            foreach (var s in sides)
            {
                float t = 0f;
                while (t < 0.999f)
                {
                    // Segments are 1.6–3.0 m long; a remainder under 1 m merges into the current
                    // segment, and the last one is clamped to the corner.
                    float step = Mathf.Lerp(1.6f, 3.0f, (float)rng.NextDouble()) / Mathf.Max(1f, s.w);
                    float t2 = Mathf.Min(1f, t + step);
                    if (1f - t2 < 1f / Mathf.Max(1f, s.w)) t2 = 1f;
                    damage = Mathf.Clamp(damage + ((float)rng.NextDouble() - 0.5f) * 0.35f, 0.18f, 0.97f);
                    Vector2 p = Vector2.Lerp(s.a, s.b, t), nP = Vector2.Lerp(s.a, s.b, t2);
                    // q runs along the lot edge from p to nP, then back along the inner face
                    // offset by s.n, so edge 0 of the quad is the outside face handed to Prism.
                    Vector2[] q = { At(lot, p.x, p.y), At(lot, nP.x, nP.y), At(lot, nP.x + s.n.x, nP.y + s.n.y), At(lot, p.x + s.n.x, p.y + s.n.y) };
                    // the lowest segments have collapsed completely: a rubble mound pushed inwards instead
                    if (damage < 0.24f)
                    {
                        // Only damage between 0.18 and 0.24 collapses a segment. The mound radius
                        // is 0.7 of the segment length, clamped to 1.4–2.2 m, and the mound moves
                        // 0.7 of that toward the lot centre. A 2.5 m segment gives a 1.75 m mound
                        // shifted 1.225 m inward.
                        Vector2 cp = (q[0] + q[1] + q[2] + q[3]) * 0.25f;
                        float ww = Mathf.Clamp((t2 - t) * s.w * 0.7f, 1.4f, 2.2f);
                        Vector2 inward = At(lot, 0.5f, 0.5f);
                        cp += (inward - cp).normalized * ww * 0.7f;
                        Rubble(parent, physics, mb, P3(cp, lo), ww, 2.6f, rng);
                    }
                    else
                        Prism(parent, physics, mb, q, y0, lo + span * damage, s.mat, MatFirewall, 0, MatFirewall);
                    t = t2;
                }
            }

            // 1-3 loose heaps around the footprint
            int heaps = 1 + rng.Next(0, 3);
            // Places one to three heaps within the middle half of the frontage and 0.3–0.7 of the
            // depth. Each has a radius of 0.25–0.4 of the lot's shorter dimension and a height of
            // 1.2–2.8 m.
            for (int i = 0; i < heaps; i++)
            {
                Vector2 p = At(lot, 0.25f + 0.5f * (float)rng.NextDouble(), 0.3f + 0.4f * (float)rng.NextDouble());
                Rubble(parent, physics, mb, P3(p, lo), Mathf.Min(len, dep) * (0.25f + 0.15f * (float)rng.NextDouble()), 1.2f + 1.6f * (float)rng.NextDouble(), rng);
            }
        }

        /// <summary>Rubble mound: three jittered rings stepping up and inward, capped by a peak.</summary>
        public static void Rubble(Transform parent, PhysicsMaterial physics, MeshBuilder mb, Vector3 centre, float radius, float height, System.Random rng)
        {
            // Points are stored ring by ring, nine per ring, so ring ri, vertex i is pts[ri * 9 +
            // i], and the peak is the last of 28 points.
            const int sides = 9;
            // lowest ring (outer foot) drops below terrain to hide the seam
            var rings = new[] { (h: 0f, r: 1f), (h: 0.45f, r: 0.8f), (h: 0.8f, r: 0.45f) };
            var pts = new List<Vector3>();
            foreach (var (h, r) in rings)
            {
                // Each ring gets its own random phase and radii jittered to 0.8–1.1 of nominal, so
                // ring vertices do not line up vertically.
                float phase = (float)rng.NextDouble() * Mathf.PI * 2f;
                for (int i = 0; i < sides; i++)
                {
                    float a = phase + i * Mathf.PI * 2f / sides;
                    float rr = radius * r * (0.8f + 0.3f * (float)rng.NextDouble());
                    pts.Add(centre + new Vector3(Mathf.Cos(a) * rr, h * height - (h == 0f ? 0.4f : 0f), Mathf.Sin(a) * rr));
                }
            }
            // The peak sits at full height, shifted up to ±0.15 of the radius horizontally.
            Vector3 top = centre + new Vector3(((float)rng.NextDouble() - 0.5f) * radius * 0.3f, height, ((float)rng.NextDouble() - 0.5f) * radius * 0.3f);
            pts.Add(top);
            // The collider hull covers every ring point and the peak.
            if (parent != null) ConvexCollider(parent, "Rubble", physics, pts.ToArray());
            if (mb == null) return;
            for (int ri = 0; ri < rings.Length; ri++)
                for (int i = 0; i < sides; i++)
                {
                    int j = (i + 1) % sides;
                    Vector3 a0 = pts[ri * sides + i], a1 = pts[ri * sides + j];
                    // Adjacent rings are joined by quads and the top ring is fanned to the peak.
                    // Normals point from the centre to each face's centroid and are not normalised
                    // here.
                    if (ri + 1 < rings.Length)
                    {
                        Vector3 b1 = pts[(ri + 1) * sides + j], b0 = pts[(ri + 1) * sides + i];
                        Vector3 n = ((a0 + a1 + b1 + b0) * 0.25f - centre);
                        mb.Face(MatFirewall, new[] { a0, b0, b1, a1 }, new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) }, n);
                    }
                    else
                        mb.Face(MatFirewall, new[] { a0, top, a1 }, new[] { new Vector2(0, 0), new Vector2(0.5f, 1), new Vector2(1, 0) }, (a0 + a1 + top) / 3f - centre);
                }
        }

        // ------------------------------------------------------------------
        // FiringPoint bay - open ground storey with a recessed opening
        // ------------------------------------------------------------------

        /// <summary>The opening's extent along the street frontage, as fractions of its width.</summary>
        private static (float a, float b) Opening(in Lot lot)
        {
            // One opening, OpeningWidth wide, centred on the frontage.
            float width = (lot.O1 - lot.O0).magnitude;
            // Half the opening as a fraction of frontage: a 10 m frontage gives half 0.28 and the
            // span 0.22–0.78.
            float half = OpeningWidth / 2f / Mathf.Max(1f, width);
            return (0.5f - half, 0.5f + half);
        }

        /// <summary>
        /// Ground-storey colliders around the opening: solid blocks either side of it and behind the recess.
        /// </summary>
        private static void FiringPointColliders(Lot lot, float y0, float openTop, Transform parent, PhysicsMaterial physics)
        {
            // Each block is a rectangle in lot-local (u,v), mapped through At and extruded from y0
            // to openTop.
            void Quad(float u0, float v0, float u1, float v1) =>
                ConvexCollider(parent, "House ground floor", physics,
                    P3(At(lot, u0, v0), y0), P3(At(lot, u1, v0), y0), P3(At(lot, u1, v1), y0), P3(At(lot, u0, v1), y0),
                    P3(At(lot, u0, v0), openTop), P3(At(lot, u1, v0), openTop), P3(At(lot, u1, v1), openTop), P3(At(lot, u0, v1), openTop));

            (float a, float b) = Opening(in lot);
            // The blocks left and right of the opening run the full depth, and the third spans the
            // opening's width from InteriorDepth to the rear. This leaves an open recess from the
            // street to 0.72 of the depth.
            Quad(0f, 0f, a, 1f);
            Quad(b, 0f, 1f, 1f);
            Quad(a, InteriorDepth, b, 1f);
        }

        /// <summary>
        /// The open-fronted bay's visible parts: ground-floor walls either side of the opening, the
        /// recess's side and back walls, its ceiling and a band above the opening.
        /// </summary>
        private static void FiringPointVisual(in Lot lot, float y0, float openTop, Vector3 streetN, MeshBuilder mb)
        {
            (float a, float b) = Opening(in lot);
            float c = InteriorDepth;
            Vector2 o0 = lot.O0, o1 = lot.O1;

            // ground-floor wall either side of the opening
            mb.Wall(MatGroundFloor, P3(o0, 0f), P3(At(lot, a, 0f), 0f), y0, openTop, streetN,
                    7.2f, 4f, y0 + 1.5f, 0f);
            mb.Wall(MatGroundFloor, P3(At(lot, b, 0f), 0f), P3(o1, 0f), y0, openTop, streetN,
                    7.2f, 4f, y0 + 1.5f, 0f);

            // recess walls: two sides facing into the opening, back wall facing the street
            Vector3 along = new Vector3((o1 - o0).x, 0f, (o1 - o0).y).normalized;
            // along points from O0 to O1, so the side at u = a faces +along and the side at u = b
            // faces -along, both into the opening; the back wall at v = InteriorDepth faces the
            // street.
            mb.Wall(MatFirewall, P3(At(lot, a, 0f), 0f), P3(At(lot, a, c), 0f), y0, openTop, along, 3f, 3f, y0, 0f);
            mb.Wall(MatFirewall, P3(At(lot, b, c), 0f), P3(At(lot, b, 0f), 0f), y0, openTop, -along, 3f, 3f, y0, 0f);
            mb.Wall(MatFirewall, P3(At(lot, a, c), 0f), P3(At(lot, b, c), 0f), y0, openTop, streetN, 3f, 3f, y0, 0f);

            // ceiling of the recess (normal faces down into it)
            Vector2 pl = At(lot, a, 0f), pr = At(lot, b, 0f), qr = At(lot, b, c), ql = At(lot, a, c);
            // The ceiling sits at openTop, the height where FiringPointColliders stop and House's
            // upper hull begins.
            mb.Face(MatFirewall, new[] { P3(pl, openTop), P3(pr, openTop), P3(qr, openTop), P3(ql, openTop) },
                    new[] { pl / 3f, pr / 3f, qr / 3f, ql / 3f }, Vector3.down);
            // band above the opening
            Vector2 mp = (pl + pr) * 0.5f;
            // The 6.2 m band is 0.6 m wider than the opening and sits 0.15 m above it, centred on
            // the frontage line.
            mb.Box(MatRoofDark, P3(mp, openTop + 0.15f), new Vector3(6.2f, 0.3f, 0.35f),
                   Quaternion.LookRotation(along) * Quaternion.Euler(0, -90, 0), 1f);
        }

        /// <summary>
        /// Takes the perpendicular to a→b in the plan and flips it when it points toward inside,
        /// then lifts it to XZ with y 0.
        /// </summary>
        private static Vector3 Normal(Vector2 a, Vector2 b, Vector2 inside)
        {
            Vector2 d = (b - a).normalized;
            Vector2 n = new Vector2(d.y, -d.x);
            if (Vector2.Dot(n, inside - a) > 0) n = -n;
            return new Vector3(n.x, 0, n.y);
        }
        /// <summary>
        /// The same outward normal, returned as a plan vector.
        /// </summary>
        private static Vector2 Normal2D(Vector2 a, Vector2 b, Vector2 inside)
        {
            Vector3 n = Normal(a, b, inside);
            return new Vector2(n.x, n.z);
        }
    }
}
