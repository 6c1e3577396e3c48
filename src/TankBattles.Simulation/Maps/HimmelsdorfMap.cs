/*
 * Builds the Himmelsdorf battlefield under a given parent and returns a MapLayout holding bases,
 * spawn points and fire or smoke points. Build calls the builders in a fixed order: a terrain
 * height field split into surface-typed ground chunks, the city blocks, the railway and its yard,
 * the castle wall, and the park. Trees and the off-map backdrop are added only when a palette was
 * loaded, and border colliders come last. Colliders are always made, while render meshes go
 * through a MeshBuilder only when visuals are on. Static fields carry state between the builders
 * (_fires, _fireRng, _yards), and fixed random seeds make placement repeat from one build to the
 * next.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TankBattles.Simulation.Maps
{
    /// <summary>
    /// Карта Химмельсдорф: городские кварталы, железнодорожная станция с арочным мостом на западе,
    /// холм с замком и городской стеной на востоке, парк с монументом в центре.
    /// Физика строится всегда, визуальная часть — только при наличии палитры.
    /// </summary>
    public static class HimmelsdorfMap
    {
        /// <summary>
        /// Filled while the map is built (burning ruins, yard wrecks, smoking cars), cleared at the
        /// start of each Build and then copied into the layout.
        /// </summary>
        private static readonly List<FirePoint> _fires = new List<FirePoint>();

        /// <summary>Квартал: многоугольник и стиль застройки.</summary>
        private struct BlockDef
        {
            public Vector2[] Poly;
            public BlockStyle Style;
            /// <summary>
            /// The params array lets each entry list its outline inline. Outline points are (x, z)
            /// map coordinates, and their winding order is not fixed.
            /// </summary>
            public BlockDef(BlockStyle style, params Vector2[] poly) { Style = style; Poly = poly; }
        }

        /// <summary>
        /// BuildGround reads these outlines to cut courtyard polygons, for styles whose Depth is
        /// positive, and BuildBlocks reads them to split into lots and houses. Editing an entry
        /// changes both the terrain surface and the buildings.
        /// </summary>
        private static readonly BlockDef[] Blocks =
        {
            new BlockDef(BlockStyle.Solid(3, 4, 2, 8, 15), V(-44, 350), V(188, 350), V(188, 337), V(-44, 337)),
            new BlockDef(BlockStyle.Solid(3, 3, 0, 8, 15), V(-162, 350), V(-148, 350), V(-130, 312), V(-144, 305)),
            new BlockDef(BlockStyle.Solid(3, 3, 0, 8, 15), V(-144, 305), V(-130, 312), V(-100, 298), V(-100, 284)),
            new BlockDef(BlockStyle.Solid(3, 4, 2, 8, 15), V(-128, 265), V(-60, 265), V(-60, 246), V(-128, 246)),
            new BlockDef(BlockStyle.Solid(3, 4, 2, 8, 15), V(-170, 218), V(-156, 210), V(-114, 252), V(-128, 263)),
            new BlockDef(BlockStyle.Solid(4, 5, 3, 12, 20), V(-58, 258), V(-40, 258), V(-40, 182), V(-58, 182)),
            new BlockDef(BlockStyle.Solid(2, 2, 2, 8, 15), V(-95, 236), V(-72, 236), V(-72, 224), V(-95, 224)),
            new BlockDef(BlockStyle.Ring(17, 3, 5, 2),
                V(-167, 212), V(-62, 212), V(-62, 188), V(-22, 188), V(-22, 114), V(-167, 114)),
            new BlockDef(BlockStyle.Ring(13, 3, 4, 2),
                V(-171, 106), V(-18, 106), V(-18, 74), V(-171, 78)),
            new BlockDef(BlockStyle.Solid(3, 3, 3, 20, 32), V(-212, 184), V(-192, 184), V(-192, 92), V(-212, 92)),
            new BlockDef(BlockStyle.Ring(14, 3, 4, 2), V(0, 265), V(54, 265), V(54, 218), V(0, 218)),
            new BlockDef(BlockStyle.Ring(15, 3, 5, 2), V(0, 205), V(54, 205), V(54, 96), V(0, 96)),
            // Центр.
            new BlockDef(BlockStyle.Ring(15, 3, 5, 2), V(56, 314), V(171, 314), V(171, 256), V(56, 256)),
            new BlockDef(BlockStyle.Ring(14, 3, 4, 2), V(99, 245), V(163, 229), V(144, 170), V(89, 188)),
            new BlockDef(BlockStyle.Ring(15, 3, 5, 2), V(62, 166), V(130, 166), V(120, 79), V(62, 79)),
            new BlockDef(BlockStyle.Solid(4, 5, 3, 8, 15), V(188, 302), V(210, 302), V(210, 253), V(188, 253)),
            new BlockDef(BlockStyle.Solid(3, 3, 2, 8, 15), V(214, 320), V(302, 320), V(302, 297), V(214, 297)),
            new BlockDef(BlockStyle.Solid(2, 3, 2, 8, 15), V(214, 282), V(302, 282), V(302, 258), V(214, 258)),
            new BlockDef(BlockStyle.Solid(2, 3, 2, 8, 15), V(214, 240), V(298, 240), V(298, 222), V(214, 222)),
            new BlockDef(BlockStyle.Solid(2, 3, 2, 8, 15), V(178, 240), V(203, 240), V(198, 152), V(170, 152)),
            new BlockDef(BlockStyle.Solid(2, 3, 2, 8, 15), V(147, 146), V(163, 146), V(163, 6), V(147, 6)),
            new BlockDef(BlockStyle.Solid(2, 3, 2, 8, 15), V(144, -2), V(158, -2), V(158, -148), V(144, -148)),
            new BlockDef(BlockStyle.Solid(2, 2, 2, 8, 15), V(286, 121), V(314, 121), V(314, 108), V(286, 108)),
            new BlockDef(BlockStyle.Solid(3, 4, 2, 8, 15), V(334, 344), V(350, 344), V(350, 100), V(334, 100)),
            new BlockDef(BlockStyle.Solid(3, 4, 2, 8, 15), V(334, -110), V(350, -110), V(350, -344), V(334, -344)),
            new BlockDef(BlockStyle.Solid(2, 3, 2, 8, 15), V(-186, 58), V(-170, 58), V(-170, -66), V(-186, -66)),
            new BlockDef(BlockStyle.Solid(3, 4, 2, 8, 15), V(-180, -82), V(-30, -82), V(-30, -103), V(-180, -103)),
            new BlockDef(BlockStyle.Solid(3, 4, 2, 8, 15), V(-12, -82), V(108, -82), V(108, -103), V(-12, -103)),
            new BlockDef(BlockStyle.Ring(12, 3, 4, 2), V(-214, -112), V(-186, -112), V(-186, -226), V(-214, -226)),
            new BlockDef(BlockStyle.Solid(1, 2, 3, 18, 28), V(-234, -66), V(-220, -66), V(-220, -238), V(-234, -238)),
            new BlockDef(BlockStyle.Ring(17, 3, 5, 2), V(-173, -121), V(-101, -121), V(-101, -258), V(-173, -258)),
            new BlockDef(BlockStyle.Ring(15, 3, 4, 2), V(-91, -121), V(-25, -121), V(-25, -194), V(-91, -194)),
            new BlockDef(BlockStyle.Ring(13, 3, 4, 2), V(-89, -206), V(-27, -206), V(-27, -259), V(-89, -259)),
            new BlockDef(BlockStyle.Ring(15, 3, 4, 2), V(-222, -263), V(-163, -232), V(-103, -283), V(-110, -336), V(-210, -336)),
            new BlockDef(BlockStyle.Solid(3, 3, 2, 8, 15), V(8, -121), V(104, -121), V(104, -137), V(8, -137)),
            new BlockDef(BlockStyle.Ring(13, 2, 3, 2), V(8, -146), V(98, -146), V(58, -198), V(8, -162)),
            new BlockDef(BlockStyle.Ring(14, 3, 4, 2), V(110, -170), V(136, -170), V(136, -322), V(42, -322)),
            new BlockDef(BlockStyle.Ring(13, 2, 3, 2), V(-18, -210), V(24, -238), V(8, -340), V(-18, -340)),
            new BlockDef(BlockStyle.Solid(2, 3, 2, 8, 15), V(142, -166), V(160, -166), V(160, -322), V(142, -322)),
            new BlockDef(BlockStyle.Ring(13, 2, 3, 2), V(168, -168), V(214, -168), V(214, -300), V(168, -322)),
            new BlockDef(BlockStyle.Ring(12, 3, 4, 2), V(296, -152), V(326, -152), V(326, -330), V(296, -330)),
            new BlockDef(BlockStyle.Solid(3, 4, 2, 8, 15), V(-6, -344), V(330, -344), V(330, -350), V(-6, -350)),
            new BlockDef(BlockStyle.Solid(6, 7, 3, 24, 30), V(-62, -320), V(-38, -320), V(-38, -350), V(-62, -350)),
        };

        // Парк с монументом в центре карты.
        private static readonly Vector2 ParkMin = V(-166, -66), ParkMax = V(66, 60);
        /// <summary>
        /// The trees leave a cross-shaped band clear around this point, and two park paths run
        /// through it.
        /// </summary>
        private static readonly Vector2 Monument = V(-35, -14);
        // Городская стена: ломаная вдоль холма; сегмент 1 выпал целиком.
        private static readonly Vector2[] Wall =
        {
            V(296, 123), V(270, 118), V(255, 115), V(218, 107), V(202, 67), V(167, 38), V(183, 2),
            V(210, -101), V(272, -146),
        };
        /// <summary>
        /// Only Seg is read. BuildWallAndCastle skips any segment listed here, so the piece from
        /// Wall[1] to Wall[2] is never built, whatever From and To say.
        /// </summary>
        private static readonly (int Seg, float From, float To)[] WallGaps = { (1, 0, 1) };

        // Осевшие после обстрела участки: (сегмент, начало 0..1, конец 0..1) по длине сегмента.
        private static readonly (int Seg, float Low, float High)[] WallLow =
        {
            (3, 0.40f, 0.62f), (4, 0.28f, 0.44f), (4, 0.70f, 0.84f),
            (5, 0.45f, 0.68f), (6, 0.16f, 0.24f), (6, 0.52f, 0.60f), (7, 0.30f, 0.40f),
        };
        /// <summary>
        /// Centre of the castle tower. Hill trees keep 18 units away from it.
        /// </summary>
        private static readonly Vector2 Castle = V(257, -14);

        /// <summary>Центр северной базы.</summary>
        public static readonly Vector2 BaseNorth = V(5, 300);
        /// <summary>Центр южной базы.</summary>
        public static readonly Vector2 BaseSouth = V(-55, -312);
        /// <summary>Нейтральная база для режимов, где она нужна.</summary>
        public static readonly Vector2 BaseNeutral = V(-90, 30);

        /// <summary>
        /// The playable square spans -350..350 on X and Z. The ground chunk count, the border walls
        /// and the backdrop patches all derive from this value.
        /// </summary>
        public const float HalfSize = 350f;
        /// <summary>Максимальная высота холма у замка.</summary>
        public const float HillHeight = 16f;
        /// <summary>
        /// Spacing of ground vertices. With ChunkCells = 40 one chunk is 100 units wide, so 700 /
        /// 100 gives 7 chunks per side and 49 in all.
        /// </summary>
        private const float GridStep = 2.5f;
        private const int ChunkCells = 40; // 41x41 вершин на чанк
        // Западнее этой линии — железнодорожные пути.
        private const float RailEast = -236f;

        /// <summary>
        /// Created on the first Build and reused afterwards. Street ground and all solids use _hard
        /// (friction 0.9), and other ground uses _medium (0.8).
        /// </summary>
        private static PhysicsMaterial _hard, _medium;
        /// <summary>
        /// Reseeded to 1945 on every Build. Ruin fires in BuildBlocks draw from it first and the
        /// four off-map smokes draw after them, so changing how many ruins get rolled shifts the
        /// smoke positions too.
        /// </summary>
        private static System.Random _fireRng;
        /// <summary>
        /// Inset courtyard polygons. BuildGround fills the list and SurfaceAt and BuildTrees read
        /// it. Before the first BuildGround it is null, and SurfaceAt would throw on it.
        /// </summary>
        private static List<List<Vector2>> _yards;

        /// <summary>
        /// Each ground chunk gets one mesh per surface type that occurs in it, and the type picks
        /// both the physics and the render material.
        /// </summary>
        private enum Surface { Street, Park, Hill, Rail, Yard }

        /// <summary>
        /// The Vector2 y component holds map Z throughout this class.
        /// </summary>
        private static Vector2 V(float x, float z) => new Vector2(x, z);

        /// <summary>Высота рельефа: холм с замком у восточной стены, к югу сходит на нет.</summary>
        public static float Height(float x, float z)
        {
            // Terrain is flat (0) everywhere except east of x = 150 within the band -305 < z <=
            // 240.
            if (x < 150f || z > 240f || z < -305f) return 0f;
            // The slope climbs toward the wall line: the west factor goes from 0 at wallX - 7 to 1
            // at wallX, so the full rise happens over 7 units.
            float wallX = WallX(z);
            // Крутой западный откос у стены.
            float west = Smooth((x - (wallX - 7f)) / 7f);
            // The hill is 1 for z <= 172 and 0 for z >= 236. For example z = 204 gives t = 0.5,
            // and Smooth gives 0.5.
            float fromNorth = Smooth((236f - z) / 64f);
            float fade;
            // Past x = 278 the hill fades over 150 units of z, from -302 up to -152.
            if (x >= 278f) {
                // За стеной склон спускается к югу плавно.
                fade = Smooth((z + 302f) / 150f);
            }
            else {
                // West of x = 278 the southern edge is a steep 9-unit step, from 0 at z = -156 to
                // full height at z = -147.
                fade = Smooth((z + 156f) / 9f);
            }
            // All three factors lie in 0..1, so the result lies in 0..16. For example x = 260, z =
            // 0: WallX gives about 183.5, west = 1, fromNorth = 1 and fade = 1, so the height is
            // 16.
            return HillHeight * west * fromNorth * fade;
        }

        private static float Smooth(float t)
        {
            // Clamping first makes inputs outside 0..1 return exactly 0 or 1, which turns each
            // factor into a plateau with a smooth ramp.
            t = Mathf.Clamp01(t);
            // Smoothstep 3t² − 2t³ has zero slope at both ends. For example t = 0.25 gives
            // 0.15625.
            return t * t * (3f - 2f * t);
        }

        private static float WallX(float z)
        {
            // North of the wall's kink the wall line is treated as a fixed x = 214.
            if (z >= 107f) return 214f;
            // Starting at index 3 uses only the southern run of the polyline, from (218, 107)
            // onward. There z strictly decreases, which the range test below relies on.
            for (int i = 3; i < Wall.Length - 1; i++)
            {
                Vector2 a = Wall[i], b = Wall[i + 1];
                // A segment matches when z lies between its two ends. Linear interpolation on z
                // then gives x: for z = 0 on (183, 2)→(210, -101), t ≈ 0.019 and x ≈ 183.5. The
                // Max keeps the divisor from reaching zero on a level segment.
                if (z <= a.y && z >= b.y)
                    return Mathf.Lerp(a.x, b.x, (a.y - z) / Mathf.Max(0.01f, a.y - b.y));
            }
            // South of the last wall point (z < -146) the line stays at that point's x.
            return 272f;
        }

        /// <param name="mode">Режим матча; от него зависит набор баз.</param>
        public static MapLayout Build(Transform parent, bool visuals, string mode = "standard")
        {
            // The physics materials are created lazily once and shared by every later Build.
            if (_hard is null)
                _hard = new PhysicsMaterial("Hard") { dynamicFriction = 0.9f, staticFriction = 0.9f };
            if (_medium is null)
                _medium = new PhysicsMaterial("Medium") { dynamicFriction = 0.8f, staticFriction = 0.8f };

            var root = new GameObject("Map: Himmelsdorf");
            root.transform.SetParent(parent, false);
            var layout = new MapLayout { Root = root, Name = "Химмельсдорф", HalfSize = HalfSize };

            // With no palette every builder gets a null MeshBuilder and creates colliders only.
            MapPalette pal = visuals ? MapPalette.Load() : null;
            // One seeded generator is handed through the builders in call order. Reordering the
            // calls or adding draws changes every placement made afterwards.
            var rng = new System.Random(1946);
            // Clearing keeps fires from an earlier Build out of this layout.
            _fires.Clear();
            _fireRng = new System.Random(1945);

            // Runs first: it rebuilds _yards before SurfaceAt reads them, and BuildTrees needs
            // them later.
            BuildGround(root.transform, pal);
            BuildBlocks(root.transform, pal, rng);
            BuildRailway(root.transform, pal, rng);
            BuildWallAndCastle(root.transform, pal);
            BuildPark(root.transform, pal, rng);
            // Trees and backdrop are render-only, so they are skipped without a palette. They run
            // last, so their draws from rng come after those of the collider-building steps.
            if (pal != null)
            {
                BuildTrees(root.transform, pal, rng);
                BuildSurroundings(root.transform, pal, rng);
            }
            BuildBorders(root.transform);
            // Flushes the new transforms to the physics scene so the spawn raycasts in AddSpawns
            // hit the just-created colliders.
            Physics.SyncTransforms();

            // BasesFor chooses which bases the mode uses. Each pos is an (x, z) pair.
            foreach (var (team, pos) in MapBuilder.BasesFor(mode, BaseNorth, BaseSouth, BaseNeutral))
            {
                // Base centres sit on the terrain height, with a fixed capture radius of 45.
                var c = new Vector3(pos.x, Height(pos.x, pos.y), pos.y);
                layout.Bases.Add(new BaseZone { Team = team, Center = c, Radius = 45f });
                if (pal != null) BaseMarker(root.transform, pal, c, 45f, team);
            }

            // Spawns are placed for teams 0 and 1 only, whatever mode is chosen.
            AddSpawns(layout);
            layout.Fires.AddRange(_fires);
            // Дымы за пределами карты, видные издали.
            for (int i = 0; i < 4; i++)
            {
                // Four angles, one per quarter of the circle, each jittered by up to 0.3 of a
                // quarter and turned by 0.6 rad. For example i = 0 with no jitter gives 0.6 rad.
                float a = (i + 0.3f * (float)_fireRng.NextDouble()) / 4f * Mathf.PI * 2f + 0.6f;
                // The radius is 390..480, beyond the 350 half-size, so these smokes stand outside
                // the playable area.
                float r = 390f + 90f * (float)_fireRng.NextDouble();
                // Flames = false marks a smoke-only point.
                layout.Fires.Add(new FirePoint
                {
                    Position = new Vector3(Mathf.Cos(a) * r, 0f, Mathf.Sin(a) * r),
                    Scale = 2f + 1.5f * (float)_fireRng.NextDouble(),
                    Flames = false
                });
            }
            return layout;
        }

        // ---- Ландшафт: высотное поле чанками по типу покрытия ----

        private static Surface SurfaceAt(float x, float z)
        {
            // Checks run in priority order: rail west of x = -236, then park, hill, courtyard, and
            // street as the fallback.
            if (x < RailEast) return Surface.Rail;
            // Strict comparisons, so a point exactly on the park edge counts as street.
            if (x > ParkMin.x && x < ParkMax.x && z > ParkMin.y && z < ParkMax.y) return Surface.Park;
            // Ground is hill only where it is raised above 0.4. The strip 278 < x < 334 is
            // excluded even when raised, and falls through to the courtyard or street checks.
            if (Height(x, z) > 0.4f && !(x > 278f && x < 334f)) return Surface.Hill;
            // _yards must already be built. A point inside any courtyard polygon is a yard.
            foreach (var yard in _yards)
                if (CityKit.Inside(yard, new Vector2(x, z))) return Surface.Yard;
            return Surface.Street;
        }

        private static void BuildGround(Transform parent, MapPalette pal)
        {
            // The courtyards are rebuilt on every call. Outlines are made counter-clockwise before
            // insetting, because the block definitions mix winding orders.
            _yards = new List<List<Vector2>>();
            foreach (var b in Blocks)
                if (b.Style.Depth > 0) _yards.Add(CityKit.Inset(CityKit.EnsureCcw(b.Poly), b.Style.Depth));

            // Chunk count per side, ceil(700 / 100) = 7.
            int n = Mathf.CeilToInt(HalfSize * 2f / (ChunkCells * GridStep));
            for (int tx = 0; tx < n; tx++)
            for (int tz = 0; tz < n; tz++)
            {
                // Bottom-left corner of chunk (tx, tz). Chunks tile from -350 in steps of 100.
                var origin = new Vector2(-HalfSize + tx * ChunkCells * GridStep, -HalfSize + tz * ChunkCells * GridStep);
                var tris = new Dictionary<Surface, List<int>>();
                // 41 vertices per side. Edge vertices are repeated in neighbouring chunks at the
                // same positions, so their heights match.
                int S = ChunkCells + 1;
                var verts = new Vector3[S * S];
                var uvs = new Vector2[S * S];
                for (int iz = 0; iz < S; iz++)
                for (int ix = 0; ix < S; ix++)
                {
                    float x = origin.x + ix * GridStep, z = origin.y + iz * GridStep;
                    verts[iz * S + ix] = new Vector3(x, Height(x, z), z);
                    // UVs come from world position at 0.25 per unit, so textures repeat every 4
                    // units and line up across chunk borders.
                    uvs[iz * S + ix] = new Vector2(x, z) * 0.25f;
                }
                for (int iz = 0; iz < ChunkCells; iz++)
                for (int ix = 0; ix < ChunkCells; ix++)
                {
                    // Each cell is classified by its centre point, so surface borders follow the
                    // 2.5-unit grid.
                    var surface = SurfaceAt(origin.x + (ix + 0.5f) * GridStep, origin.y + (iz + 0.5f) * GridStep);
                    if (!tris.TryGetValue(surface, out var list)) tris[surface] = list = new List<int>();
                    // i10 is the vertex one row further along +z.
                    int i00 = iz * S + ix, i10 = i00 + S;
                    // Two triangles per cell, wound clockwise as seen from above. Unity treats
                    // that as the front face, so the normals point up.
                    list.AddRange(new[] { i00, i10, i00 + 1, i00 + 1, i10, i10 + 1 });
                }
                // Every per-surface mesh gets the full vertex array and indexes only its own
                // cells.
                foreach (var kv in tris)
                {
                    var mesh = new Mesh { name = $"Ground {kv.Key}" };
                    mesh.vertices = verts;
                    mesh.uv = uvs;
                    mesh.triangles = kv.Value.ToArray();
                    mesh.RecalculateNormals();
                    mesh.RecalculateTangents();
                    mesh.RecalculateBounds();

                    var part = new GameObject($"Ground {kv.Key} {tx},{tz}");
                    part.transform.SetParent(parent, false);
                    var col = part.AddComponent<MeshCollider>();
                    col.sharedMesh = mesh;
                    // Only street ground gets the harder, higher-friction material.
                    col.sharedMaterial = kv.Key == Surface.Street ? _hard : _medium;
                    // Each ground collider is added to VehicleSim.GroundColliders.
                    VehicleSim.GroundColliders.Add(col);
                    if (pal != null)
                    {
                        part.AddComponent<MeshFilter>().sharedMesh = mesh;
                        var renderer = part.AddComponent<MeshRenderer>();
                        // Street falls to the default arm and is drawn as cobble.
                        renderer.sharedMaterial = kv.Key switch
                        {
                            Surface.Park => pal.Grass,
                            Surface.Hill => pal.HillGrass,
                            Surface.Rail => pal.Ballast,
                            Surface.Yard => pal.Yard,
                            _ => pal.Cobble
                        };
                    }
                }
            }
        }

        // ---- Кварталы ----

        private static void BuildBlocks(Transform parent, MapPalette pal, System.Random rng)
        {
            var houses = new GameObject("Houses").transform;
            houses.SetParent(parent, false);
            for (int b = 0; b < Blocks.Length; b++)
            {
                var block = Blocks[b];
                var part = new GameObject($"Block {b}").transform;
                part.SetParent(houses, false);
                // One MeshBuilder per block, so each block becomes one attached render object.
                MeshBuilder mb = pal != null ? new MeshBuilder() : null;
                // CityKit splits the outline into lots using the block's style and the shared rng.
                var lots = CityKit.Lots(block.Poly, block.Style, rng);
                foreach (var lot in lots)
                {
                    // Passing Height lets houses follow the terrain. Their colliders use the hard
                    // material.
                    CityKit.House(lot, Height, part, _hard, mb, rng);
                    // Изредка руины ещё горят.
                    if (lot.Kind == LotKind.Ruin && _fireRng.NextDouble() < 0.04)
                    {
                        // Only ruins, with a 4% chance on _fireRng. The fire sits at the mean of
                        // the lot's four corners, 0.5 above the ground.
                        Vector2 c = (lot.O0 + lot.O1 + lot.I0 + lot.I1) * 0.25f;
                        _fires.Add(new FirePoint
                        {
                            Position = new Vector3(c.x, Height(c.x, c.y) + 0.5f, c.y),
                            Scale = 0.8f + (float)_fireRng.NextDouble() * 0.6f,
                            Flames = true
                        });
                    }
                }
                if (mb != null) pal.Attach(part.gameObject, mb, $"Block {b}");
            }
        }

        // ---- Железная дорога и арочный мост ----

        private static void BuildRailway(Transform parent, MapPalette pal, System.Random rng)
        {
            var rail = new GameObject("Railway").transform;
            rail.SetParent(parent, false);
            MeshBuilder mb = pal != null ? new MeshBuilder() : null;

            // Параллельные пути вдоль западного края карты.
            var tracks = new List<float>();
            // Tracks start at -343 every 5.4 while x < -239, which gives 20 tracks (indices
            // 0..19), the last at -240.4. Train entries refer to tracks by these indices.
            for (float x = -343f; x < -239f; x += 5.4f) tracks.Add(x);
            if (mb != null)
                foreach (float x in tracks)
                {
                    // Rails sit ±0.75 from the track centre and run 700 long, centred on z = 0, so
                    // they cover the whole map length.
                    mb.Box(MapPalette.MatRail, new Vector3(x - 0.75f, 0.08f, 0), new Vector3(0.08f, 0.16f, 700), Quaternion.identity, 4f);
                    mb.Box(MapPalette.MatRail, new Vector3(x + 0.75f, 0.08f, 0), new Vector3(0.08f, 0.16f, 700), Quaternion.identity, 4f);
                    mb.Box(MapPalette.MatSleepers, new Vector3(x, 0.03f, 0), new Vector3(2.6f, 0.06f, 700), Quaternion.identity, 2.6f);
                }

            // The bridge spans x from w to e (54 wide) and z from 188 to 338, with its deck at
            // height 12.
            float w = -292f, e = -238f, h0 = 188f, h1 = 338f, deck = 12f;
            // Each side wall is solid only between its openings. The openings (206–226, 255–275,
            // 304–322) get a visual lintel from 8 to 12 high and no collider, so units can pass
            // under the bridge there.
            foreach (float side in new[] { w, e })
            {
                // Сплошные участки боковых стен моста.
                foreach (var (a, z) in new[] { (h0, 206f), (226f, 255f), (275f, 304f), (322f, h1) })
                    Solid(rail, mb, MapPalette.MatStationWall, new Vector3(side, deck * 0.5f, (a + z) * 0.5f),
                        new Vector3(1.6f, deck, z - a), Quaternion.identity, _hard);
                // В проёмах — только перемычка под настилом.
                foreach (var (a, z) in new[] { (206f, 226f), (255f, 275f), (304f, 322f) })
                    Visual(mb, MapPalette.MatStationWall, new Vector3(side, deck - 2f, (a + z) * 0.5f), new Vector3(1.6f, 4f, z - a));
            }
            // Опоры под мостом.
            for (float z = h0 + 10f; z < h1 - 5f; z += 15f)
                foreach (float x in new[] { -279f, -265f, -251f })
                    Solid(rail, mb, MapPalette.MatIron, new Vector3(x, 6f, z), new Vector3(0.7f, 12f, 0.7f), Quaternion.identity, _hard);

            // Пролёт: полуциркульная арка от деки до деки.
            if (mb != null)
            {
                // The arch is a half-ellipse, 27 across half its width and 14 high, rising from
                // deck height.
                float span = e - w;
                for (int i = 0; i < 14; i++)
                {
                    // Fourteen strips sweep a from 0 to π. At a = 0 the point is at x = w and y =
                    // 12, and at a = π/2 it is at mid-span, x = -265, y = 26.
                    float a0 = Mathf.PI * i / 14, a1 = Mathf.PI * (i + 1) / 14;
                    var p0 = new Vector3((w + e) * 0.5f - Mathf.Cos(a0) * span * 0.5f, deck + Mathf.Sin(a0) * 14, 0);
                    var p1 = new Vector3((w + e) * 0.5f - Mathf.Cos(a1) * span * 0.5f, deck + Mathf.Sin(a1) * 14, 0);
                    // Strips alternate glass roof and iron. V runs along z, repeating every 4
                    // units.
                    mb.Face(i % 2 == 0 ? MapPalette.MatGlassRoof : MapPalette.MatIron, new[]
                    {
                        new Vector3(p0.x, p0.y, h0), new Vector3(p0.x, p0.y, h1),
                        new Vector3(p1.x, p1.y, h1), new Vector3(p1.x, p1.y, h0)
                    }, new[] { new Vector2(0, 0), new Vector2(0, (h1 - h0) / 4), new Vector2(1, (h1 - h0) / 4), new Vector2(1, 0) }, Vector3.up);
                }
                // Nine ribs at each end of the span follow the arch.
                foreach (float z in new[] { h0, h1 })
                    for (int i = 0; i <= 8; i++)
                    {
                        float a = Mathf.PI * i / 8;
                        var p = new Vector3((w + e) * 0.5f - Mathf.Cos(a) * span * 0.5f, deck + Mathf.Sin(a) * 14, z);
                        // Each rib is 6.75 long. The roll angle is the arch tangent atan2(14·cos
                        // a, 27·sin a), which is 90° at the springing and 0° at the crown.
                        mb.Box(MapPalette.MatIron, p, new Vector3(span / 8, 0.6f, 0.6f),
                            Quaternion.Euler(0, 0, Mathf.Rad2Deg * Mathf.Atan2(Mathf.Cos(a) * 14, Mathf.Sin(a) * span * 0.5f)), 2f);
                    }
            }

            // Платформы со столбами и навесами.
            foreach (float x in new[] { -272f, -257f, -244f })
            {
                // Platforms are visual only, covering z 123..189.
                Visual(mb, MapPalette.MatConcrete, new Vector3(x, 0.15f, 156), new Vector3(4f, 0.3f, 66));
                // Posts at z 128, 140, 152, 164, 176 have colliders. The canopy above them does
                // not.
                for (float z = 128f; z < 188f; z += 12f)
                    Solid(rail, mb, MapPalette.MatIron, new Vector3(x, 2.2f, z), new Vector3(0.3f, 4.4f, 0.3f), Quaternion.identity, _hard);
                Visual(mb, CityKit.MatRoofDark, new Vector3(x, 4.5f, 156), new Vector3(6f, 0.25f, 64));
            }

            // Составы на путях: (путь, начало, число вагонов).
            foreach (var (track, z0, count) in new[] { (2, 150f, 9), (5, -40f, 12), (8, 120f, 6), (11, -210f, 10), (14, 60f, 5), (3, -300f, 4), (16, -120f, 7), (1, 300f, 5) })
            {
                // Entries whose track index is beyond the generated tracks are skipped.
                if (track >= tracks.Count) continue;
                float x = tracks[track];
                for (int i = 0; i < count; i++)
                {
                    // Cars run south from z0 at a pitch of 15.2 (a 14-long body plus a 1.2 gap).
                    float z = z0 - i * 15.2f;
                    // Type 0 is a wagon, 1 a flatcar and 2 a tank car. Each car draws from rng
                    // whether or not visuals are on.
                    int type = rng.Next(0, 3);
                    // Flatcars are 1.4 high and other cars 3.9.
                    float len = type == 1 ? 1.4f : 3.9f;
                    int mat = type == 2 ? MapPalette.MatTank : (type == 1 ? MapPalette.MatFlatcar : MapPalette.MatWagon);
                    // The body starts at y = 0.9, above the chassis drawn below it (0.2..0.9).
                    Solid(rail, mb, mat, new Vector3(x, 0.9f + len * 0.5f, z), new Vector3(3f, len, 14), Quaternion.identity, _hard);
                    if (mb != null)
                    {
                        mb.Box(MapPalette.MatIron, new Vector3(x, 0.55f, z), new Vector3(2.6f, 0.7f, 13.5f), Quaternion.identity, 2f);
                        // Flatcars carry a crate-sized box as load, render-only.
                        if (type == 1) mb.Box(MapPalette.MatCrate, new Vector3(x, 2.6f, z + 2f), new Vector3(2.4f, 2f, 5f), Quaternion.identity, 1.5f);
                    }
                }
            }

            // The yard uses its own generator, so it does not depend on how many numbers rng has
            // given out before this point.
            BuildRailYard(rail, mb, tracks);

            // The whole railway, yard included, becomes one attached render object.
            if (mb != null) pal.Attach(rail.gameObject, mb, "Railway");
        }

        /// <summary>
        /// Станционная застройка, ещё несколько составов, разбитые вагоны, груды обломков
        /// и мусор между путями (шпалы, погнутые рельсы).
        /// </summary>
        private static void BuildRailYard(Transform rail, MeshBuilder mb, List<float> tracks)
        {
            // Fixed seed 1947, independent of the shared rng.
            var rng = new System.Random(1947);
            // Reserved rectangles. Rubble and scattered junk are placed only where Free finds no
            // overlap.
            var occupied = new List<Rect>();
            float X(int t) => tracks[t];

            // Builds one house from a rectangle x0..x1 by z0..z1, outer corners on the x1 side,
            // and reserves the rectangle padded by 3.
            void Building(float x0, float x1, float z0, float z1, int floors, int facade, LotKind kind)
            {
                CityKit.House(new Lot { O0 = V(x1, z0), O1 = V(x1, z1), I0 = V(x0, z0), I1 = V(x0, z1),
                    Floors = floors, Facade = facade, Roof = CityKit.MatRoofDark, Kind = kind, Seed = rng.Next() },
                    Height, rail, _hard, mb, rng);
                occupied.Add(Rect.MinMaxRect(x0 - 3, z0 - 3, x1 + 3, z1 + 3));
            }
            // Places a rotated box collider and reserves a 12 × 18 area around it. Smoke is
            // optional.
            void Wreck(float x, float z, Vector3 euler, Vector3 size, float y, int mat, bool smoke)
            {
                Solid(rail, mb, mat, new Vector3(x, y, z), size, Quaternion.Euler(euler), _hard);
                occupied.Add(Rect.MinMaxRect(x - 6, z - 9, x + 6, z + 9));
                if (smoke) _fires.Add(new FirePoint { Position = new Vector3(x, 1.2f, z), Scale = 0.7f, Flames = true });
            }
            // A point is free inside the yard bounds, away from the bridge approach and outside
            // every reserved rectangle.
            bool Free(float x, float z)
            {
                if (x < -343 || x > -240 || Mathf.Abs(z) > 330) return false;      // вне станции
                if (x > -294 && x < RailEast && z > 120) return false;              // у моста
                foreach (var r in occupied) if (r.Contains(new Vector2(x, z))) return false;
                return true;
            }

            // Станционные постройки.
            Building(-347, -329, -208, -176, 2, 4, LotKind.Intact);
            // These fixed buildings are reserved before any random placement, so rubble never
            // lands on them.
            Building(-347, -329, -240, -208, 2, 4, LotKind.Ruin);
            Building(-313, -303, 40, 64, 1, 5, LotKind.Intact);
            Building(-281, -270, -150, -130, 1, 5, LotKind.Ruin);
            Building(-250, -241, -80, -54, 1, 4, LotKind.Ruin);
            Building(-324, -318, 90, 97, 2, 4, LotKind.Intact);

            // Ещё составы; часть вагонов — особые, над некоторыми дым.
            foreach (var (track, z0, count) in new (int, float, int)[]
                { (15, 330, 7), (10, 320, 5), (6, -150, 9), (4, 250, 5), (19, -150, 7) })
            {
                // X has no range check. Every track index used here is below 20.
                float x = X(track);
                for (int i = 0; i < count; i++)
                {
                    float z = z0 - i * 15.2f;
                    // A quarter of the cars are special (type 3). They use the tank material and
                    // are the only cars that may smoke.
                    var special = rng.NextDouble() < .25;
                    int type = special ? 3 : rng.Next(0, 3);
                    float len = type == 1 ? 1.4f : 3.9f;
                    int mat = type == 3 || type == 2 ? MapPalette.MatTank : (type == 1 ? MapPalette.MatFlatcar : MapPalette.MatWagon);
                    Solid(rail, mb, mat, new Vector3(x, 0.9f + len * 0.5f, z), new Vector3(3f, len, 14), Quaternion.identity, _hard);
                    mb?.Box(MapPalette.MatIron, new Vector3(x, 0.55f, z), new Vector3(2.6f, 0.7f, 13.5f), Quaternion.identity, 2f);
                    // Special cars smoke with 15% chance, so about 3.75% of all cars do.
                    if (special && rng.NextDouble() < .15) _fires.Add(new FirePoint { Position = new Vector3(x, 4.8f, z), Scale = 0.5f, Flames = false });
                }
                // Reserves the strip the whole train covers. For example track 15, z0 = 330, 7
                // cars reserves z from 222.6 to 338.
                occupied.Add(Rect.MinMaxRect(x - 3f, z0 - count * 15.2f - 1f, x + 3f, z0 + 8f));
            }

            // Сошедший с рельсов горящий вагон.
            Wreck(X(10) + .7f, -60, new Vector3(0, 6, 17), new Vector3(3f, 3.9f, 14), 2.7f, MapPalette.MatTank, true);
            // A tilted chassis under the derailed car, render-only.
            mb?.Box(MapPalette.MatIron, new Vector3(X(10) + .4f, .45f, -60), new Vector3(2.6f, .7f, 13.5f), Quaternion.Euler(0, 6, 8), 2);
            // Опрокинутые вагоны.
            Wreck(X(17) - 1.6f, 30, new Vector3(0, -5, 90), new Vector3(3f, 3.9f, 14), 1.55f, MapPalette.MatTank, false);
            // An overturned car, rolled 78° and lying on its side at y = 1.6.
            Wreck(X(13) + 1.5f, 110, new Vector3(0, 24, 78), new Vector3(3f, 3.9f, 13), 1.6f, MapPalette.MatTank, false);
            // Перекошенная платформа с рассыпанным грузом.
            Wreck(X(9), -255, new Vector3(4, -3, 6), new Vector3(2.7f, .8f, 13.5f), 1, MapPalette.MatIron, false);
            // Four loose loads beside the tilted flatcar, render-only, with random yaw and roll.
            if (mb != null)
                for (int i = 0; i < 4; i++)
                    mb.Box(MapPalette.MatTank, new Vector3(X(9) + 2.6f + (float)rng.NextDouble(), .55f, -258 + i * 2.3f), new Vector3(1.6f, 1.1f, 1.8f),
                        Quaternion.Euler(0, (float)rng.NextDouble() * 40 - 20, (float)rng.NextDouble() * 20 - 10), 1);

            // Груды обломков между путями.
            int placed = 0;
            // Up to 400 tries to place 26 heaps. When space runs out, fewer are placed.
            for (int attempt = 0; attempt < 400 && placed < 26; attempt++)
            {
                // A uniform sample over the yard rectangle. Free rejects points outside it or
                // reserved.
                float x = Mathf.Lerp(-343, -240, (float)rng.NextDouble()), z = Mathf.Lerp(-330, 330, (float)rng.NextDouble());
                if (!Free(x, z)) continue;
                // Rubble gets colliders, so heaps are placed even without visuals.
                CityKit.Rubble(rail, _hard, mb, new Vector3(x, 0, z), 1.6f + 1.2f * (float)rng.NextDouble(), .30f + .15f * (float)rng.NextDouble(), rng);
                // Each heap reserves an 8 × 8 square centred on it.
                occupied.Add(new Rect(x - 4, z - 4, 8, 8)); placed++;
            }
            // Everything below is render-only, so without a mesh builder the method returns early.
            if (mb == null) return;
            // Штабели шпал и погнутые рельсы.
            for (int i = 0; i < 40; i++)
            {
                float x = Mathf.Lerp(-343, -240, (float)rng.NextDouble()), z = Mathf.Lerp(-330, 330, (float)rng.NextDouble());
                if (!Free(x, z)) continue;
                // Random yaw 0..180 for the whole item.
                float yaw = (float)rng.NextDouble() * 180;
                // Even iterations make sleeper stacks and odd ones make bent rails. Rejected
                // points leave no item.
                if (i % 2 == 0)
                {
                    // One to three layers.
                    int n = 1 + rng.Next(3);
                    for (int s = 0; s < n; s++)
                        for (int k = 0; k < 4; k++)
                        {
                            // Each layer is turned 90° from the one below, with up to 8° of
                            // jitter.
                            var q = Quaternion.Euler(0, yaw + s % 2 * 90 + (float)rng.NextDouble() * 8, 0);
                            // Four sleepers per layer, offset -0.9..0.9 along the layer's local x,
                            // with layers 0.24 apart.
                            mb.Box(MapPalette.MatSleepers, new Vector3(x, .12f + s * .24f, z) + q * new Vector3((k - 1.5f) * .6f, 0, 0),
                                new Vector3(.24f, .22f, 2.6f), q, 2.6f);
                        }
                }
                else
                {
                    var q = Quaternion.Euler(0, yaw, 0);
                    var p = new Vector3(x, .10f, z);
                    // Pitch builds up over three pieces, 8..18° more each time. A negative X
                    // rotation tilts the far end up.
                    float bend = 0;
                    for (int k = 0; k < 3; k++)
                    {
                        bend -= 8f + 10f * (float)rng.NextDouble();
                        var qq = q * Quaternion.Euler(bend, 0, 0);
                        mb.Box(MapPalette.MatRail, p + qq * new Vector3(0, 0, 1.6f), new Vector3(.10f, .16f, 3.2f), qq, 4);
                        // The next piece starts 3.1 along the current one. Pieces are 3.2 long, so
                        // they overlap by 0.1 at the joints.
                        p += qq * new Vector3(0, 0, 3.1f);
                    }
                }
            }
        }

        // ---- Городская стена с разрушенными участками и сохранившимся замком ----

        private static void BuildWallAndCastle(Transform parent, MapPalette pal)
        {
            var part = new GameObject("Castle hill").transform;
            part.SetParent(parent, false);
            MeshBuilder mb = pal != null ? new MeshBuilder() : null;
            // Full wall height. Slumped parts are 16.9.
            float wall = 19.5f;

            // Each consecutive pair of points is one segment, except those listed in WallGaps.
            for (int i = 0; i < Wall.Length - 1; i++)
            {
                var a = Wall[i]; var b = Wall[i + 1];
                bool gap = false;
                foreach (var g in WallGaps) if (g.Seg == i) gap = true;
                if (gap) continue;
                var dir = b - a; float len = dir.magnitude;
                // The box's local z runs along the segment, so the size's z component is the
                // segment length.
                var rot = Quaternion.LookRotation(new Vector3(dir.x, 0, dir.y));
                // Сегмент делится на целые и осевшие участки; осевшие ниже и без зубцов.
                var intervals = new List<(float a, float b, bool rubble)>();
                // Fraction of the segment already covered by intervals.
                float cur = 0f;
                // WallLow entries for one segment are read in array order and must be ascending
                // and non-overlapping. Segment 4 gives intact 0–0.28, low 0.28–0.44, intact
                // 0.44–0.70, low 0.70–0.84, intact 0.84–1.
                foreach (var lo in WallLow)
                {
                    if (lo.Seg != i) continue;
                    if (lo.Low > cur) intervals.Add((cur, lo.Low, false));
                    intervals.Add((lo.Low, lo.High, true));
                    cur = lo.High;
                }
                // The remaining stretch after the last slumped part is intact.
                intervals.Add((cur, 1f, false));
                foreach (var (f0, f1, low) in intervals)
                {
                    Vector2 p0 = Vector2.Lerp(a, b, f0), p1 = Vector2.Lerp(a, b, f1);
                    Vector2 mid = (p0 + p1) * 0.5f;
                    // Intact pieces are 1.2 longer, so they reach 0.6 past each end into their
                    // neighbours.
                    float seg = (p1 - p0).magnitude + (low ? 0f : 1.2f);
                    float height = low ? 16.9f : wall;
                    // The box spans world y from -2 up to its height. It is not offset by the
                    // terrain under it.
                    Solid(part, mb, MapPalette.MatCastleStone, new Vector3(mid.x, height * 0.5f - 1f, mid.y), new Vector3(2.2f, height + 2f, seg), rot, _hard);
                    // Зубцы только на целых участках.
                    if (mb != null && !low)
                        for (float t = (p1 - p0).magnitude, o = 1.2f; o < t - 0.6f; o += 2.4f)
                        {
                            var c = p0 + dir.normalized * o;
                            mb.Box(MapPalette.MatCastleStone, new Vector3(c.x, wall + 0.6f, c.y), new Vector3(2.2f, 1.2f, 1.2f), rot, 1f);
                        }
                }
            }

            float castleY = Height(Castle.x, Castle.y);
            var tower = new GameObject("Castle tower");
            tower.transform.SetParent(part, false);
            // The capsule is centred 8 above the ground. With height 20 it spans castleY - 2 to
            // castleY + 18, at radius 9.
            tower.transform.position = new Vector3(Castle.x, castleY + 8, Castle.y);
            var cap = tower.AddComponent<CapsuleCollider>();
            cap.radius = 9f;
            cap.height = 20f;
            cap.sharedMaterial = _hard;
            if (mb != null)
            {
                // The visual tower uses the capsule's radius and height. The smaller turret beside
                // it has no collider.
                mb.Cylinder(MapPalette.MatCastleStone, new Vector3(Castle.x, castleY - 2, Castle.y), 9f, 20f, 18, true, 3f);
                mb.Cylinder(MapPalette.MatCastleStone, new Vector3(Castle.x + 3f, castleY + 18, Castle.y - 2f), 4.5f, 5f, 10, true, 3f);
            }
            // Отдельно стоящие участки стен на склоне.
            foreach (var (a, b) in new[] { (V(228, -30), V(250, -48)), (V(275, 5), V(300, -10)), (V(240, 20), V(262, 28)) })
            {
                // Free-standing wall pieces are 6 high, centred on the terrain height at their
                // midpoint.
                var d = b - a; var m = (a + b) * 0.5f;
                float y = Height(m.x, m.y);
                Solid(part, mb, MapPalette.MatCastleStone, new Vector3(m.x, y + 3, m.y), new Vector3(1.8f, 6, d.magnitude),
                    Quaternion.LookRotation(new Vector3(d.x, 0, d.y)), _hard);
            }
            if (mb != null) pal.Attach(part.gameObject, mb, "Castle");
        }


        // ---- Парк с монументом ----

        private static void BuildPark(Transform parent, MapPalette pal, System.Random rng)
        {
            var part = new GameObject("Park").transform;
            part.SetParent(parent, false);
            MeshBuilder mb = pal != null ? new MeshBuilder() : null;

            // Uses mb without a null check, so it is only called inside the mb != null branch.
            void Path(Vector2 a, Vector2 b, float width)
            {
                var d = b - a; var m = (a + b) * 0.5f;
                // Gravel strips are 0.06 thick and rotated to run from a to b.
                mb.Box(MapPalette.MatGravel, new Vector3(m.x, 0.03f, m.y), new Vector3(width, 0.06f, d.magnitude),
                    Quaternion.LookRotation(new Vector3(d.x, 0, d.y)), 3f);
            }

            // Монумент.
            Solid(part, mb, MapPalette.MatMonument, new Vector3(Monument.x, 1.5f, Monument.y), new Vector3(6, 3, 6), Quaternion.identity, _hard);
            // The column stands on the pedestal (which spans 0..3) from 3 to 7. The bronze figure
            // above (7..9.4) has no collider.
            Solid(part, mb, MapPalette.MatMonument, new Vector3(Monument.x, 5, Monument.y), new Vector3(2.2f, 4, 2.2f), Quaternion.identity, _hard);
            if (mb != null) mb.Box(MapPalette.MatBronze, new Vector3(Monument.x, 8.2f, Monument.y), new Vector3(1.4f, 2.4f, 2.2f), Quaternion.identity, 1f);

            if (mb != null)
            {
                // Дорожки по диагоналям и через монумент.
                var c = (ParkMin + ParkMax) * 0.5f;
                // Both diagonals are 6 wide. The cross through the monument is 7 wide.
                Path(ParkMin, ParkMax, 6f);
                Path(new Vector2(ParkMin.x, ParkMax.y), new Vector2(ParkMax.x, ParkMin.y), 6f);
                Path(new Vector2(ParkMin.x, Monument.y), new Vector2(ParkMax.x, Monument.y), 7f);
                Path(new Vector2(Monument.x, ParkMin.y), new Vector2(Monument.x, ParkMax.y), 7f);
                // Низкий бордюр по периметру парка.
                mb.Box(MapPalette.MatConcrete, new Vector3(c.x, 0.12f, ParkMin.y), new Vector3(ParkMax.x - ParkMin.x, 0.24f, 0.4f), Quaternion.identity, 2f);
                mb.Box(MapPalette.MatConcrete, new Vector3(c.x, 0.12f, ParkMax.y), new Vector3(ParkMax.x - ParkMin.x, 0.24f, 0.4f), Quaternion.identity, 2f);
                mb.Box(MapPalette.MatConcrete, new Vector3(ParkMin.x, 0.12f, c.y), new Vector3(0.4f, 0.24f, ParkMax.y - ParkMin.y), Quaternion.identity, 2f);
                mb.Box(MapPalette.MatConcrete, new Vector3(ParkMax.x, 0.12f, c.y), new Vector3(0.4f, 0.24f, ParkMax.y - ParkMin.y), Quaternion.identity, 2f);
                pal.Attach(part.gameObject, mb, "Park");
            }
        }

        // ---- Деревья ----

        private static void BuildTrees(Transform parent, MapPalette pal, System.Random rng)
        {
            // Copies the material and tints _BaseColor, so the loaded asset is left unchanged. A
            // missing material stays null.
            static Material Tinted(Material m, Color tint)
            {
                if (m == null) return null;
                var t = new Material(m) { name = m.name + " (dry)" };
                t.SetColor("_BaseColor", tint);
                return t;
            }

            var root = new GameObject("Trees").transform;
            root.SetParent(parent, false);

            // The index into kinds is the kind argument of Tree. Kind 3 is the conifer and is
            // handled separately.
            string[] kinds = { "Linden", "Chestnut", "Birch", "Pine" };
            var prefabs = new GameObject[kinds.Length];
            for (int i = 0; i < kinds.Length; i++)
                prefabs[i] = Resources.Load<GameObject>("Maps/Trees/" + kinds[i]);
            var bark = Resources.Load<Material>("Maps/Trees/Bark");
            var leaves = Resources.Load<Material>("Maps/Trees/Leaves");
            var needles = Resources.Load<Material>("Maps/Trees/Needles");
            var dryLeaves = Tinted(leaves, new Color(0.95f, 0.95f, 0.68f));    // пожухлая листва
            var dryNeedles = Tinted(needles, new Color(0.85f, 0.88f, 0.76f));

            // Большинство лиственных деревьев — сухие.
            string[] deadKinds = { "DeadA", "DeadB", "DeadSnag" };
            var deadPrefabs = new GameObject[deadKinds.Length];
            for (int i = 0; i < deadKinds.Length; i++)
                deadPrefabs[i] = Resources.Load<GameObject>("Maps/Trees/" + deadKinds[i]);
            void Tree(int kind, float x, float z, float scale)
            {
                // Conifers are never dead. Other kinds are dead with 78% chance.
                bool dead = kind != 3 && rng.NextDouble() < 0.78;
                var prefab = prefabs[kind];
                // Dead shapes are picked 42% / 42% / 16%. If that dead prefab is missing, the live
                // prefab is used.
                if (dead) { double p = rng.NextDouble(); prefab = deadPrefabs[p < 0.42 ? 0 : (p < 0.84 ? 1 : 2)] ?? prefab; }
                if (prefab == null) return;
                var t = Object.Instantiate(prefab, root).transform;
                // Trees sink 0.1 into the terrain and get a random yaw.
                t.SetPositionAndRotation(new Vector3(x, Height(x, z) - 0.1f, z), Quaternion.Euler(0, (float)rng.NextDouble() * 360f, 0));
                t.localScale = Vector3.one * scale;
                foreach (var mr in t.GetComponentsInChildren<MeshRenderer>())
                {
                    var m = mr.sharedMaterials;
                    // Slot 0 of every renderer gets bark and the other slots get the dry tint, so
                    // live deciduous trees also show dry leaves.
                    for (int k = 0; k < m.Length; k++) m[k] = k == 0 ? bark : (kind == 3 ? dryNeedles : dryLeaves);
                    mr.sharedMaterials = m;
                }
            }

            // Липы вдоль южной и северной кромок парка.
            for (float x = ParkMin.x + 6; x < ParkMax.x - 4; x += 13)
            {
                // South edge row. The north row is shifted 6 along x so the two rows do not line
                // up.
                Tree(0, x, ParkMin.y + 5, 0.9f + (float)rng.NextDouble() * 0.2f);
                Tree(0, x + 6, ParkMax.y - 5, 0.9f + (float)rng.NextDouble() * 0.2f);
            }
            // Thirty-four tries. Rejected samples add no tree, so fewer chestnuts may appear.
            for (int i = 0; i < 34; i++)
            {
                float x = Mathf.Lerp(ParkMin.x + 10, ParkMax.x - 10, (float)rng.NextDouble());
                float z = Mathf.Lerp(ParkMin.y + 10, ParkMax.y - 10, (float)rng.NextDouble());
                // Keeps clear of the cross paths through the monument (|dx| < 13 or |dz| < 9) and
                // of the diagonal paths.
                if (Mathf.Abs(x - Monument.x) < 13f || Mathf.Abs(z - Monument.y) < 9f || NearDiagonal(x, z)) continue;
                Tree(1, x, z, 0.85f + (float)rng.NextDouble() * 0.35f); // каштаны вне дорожек
            }
            // Лес на холме за стеной.
            for (int i = 0; i < 150; i++)
            {
                // Samples over the eastern hill area.
                float x = Mathf.Lerp(200, 330, (float)rng.NextDouble()), z = Mathf.Lerp(-150, 225, (float)rng.NextDouble());
                // Skips the same strip that SurfaceAt keeps out of the hill surface.
                if (x > 278 && x < 334) continue;
                // && binds tighter than ||: skip when within 18 of the castle, or when the ground
                // is nearly flat and z < 100.
                if (Vector2.Distance(new Vector2(x, z), Castle) < 18f || Height(x, z) < 0.5f && z < 100) continue;
                // Requires the tree to stand at least 4 east of the wall line.
                if (x < WallX(z) + 4) continue; // только за стеной
                double r = rng.NextDouble();
                // 45% pine, 30% birch, 25% linden.
                Tree(r < 0.45 ? 3 : (r < 0.75 ? 2 : 0), x, z, 0.8f + (float)rng.NextDouble() * 0.5f);
            }
            // По дереву в части дворов.
            foreach (var yard in _yards)
            {
                var c = Vector2.zero;
                foreach (var p in yard) c += p;
                // The centroid is the plain average of the polygon vertices.
                c /= yard.Count;
                // On a concave yard that average can fall outside. Those yards get no tree, and
                // the rest get one with 70% chance.
                if (!CityKit.Inside(yard, c) || rng.NextDouble() >= 0.7) continue;
                Tree(rng.NextDouble() < 0.5 ? 0 : 2, c.x, c.y, 0.75f + (float)rng.NextDouble() * 0.3f);
            }
        }

        private static bool NearDiagonal(float x, float z)
        {
            // Distance from (x, z) to segment p0→p1, with the projection clamped to the segment
            // ends.
            float Dist(Vector2 p0, Vector2 p1) { var d = p1 - p0; float t = Mathf.Clamp01(Vector2.Dot(new Vector2(x, z) - p0, d) / d.sqrMagnitude); return Vector2.Distance(new Vector2(x, z), p0 + d * t); }
            Vector2 a = ParkMin, b = ParkMax;
            // Within 6 of either park diagonal. The paths there are 6 wide.
            return Dist(a, b) < 6f || Dist(new Vector2(a.x, b.y), new Vector2(b.x, a.y)) < 6f;
        }

        // ---- Окружение за кромкой, без проезда ----

        private static void BuildSurroundings(Transform parent, MapPalette pal, System.Random rng)
        {
            var root = new GameObject("Surroundings").transform;
            root.SetParent(parent, false);

            // Внешняя территория: грунт до горизонта.
            var ground = new MeshBuilder();
            // Flat quads at y = -0.05, just under the map ground, with UVs at the same 0.25 scale.
            void Patch(float x0, float z0, float x1, float z1, int mat)
            {
                ground.Face(mat, new[] { new Vector3(x0, -0.05f, z0), new Vector3(x0, -0.05f, z1),
                    new Vector3(x1, -0.05f, z1), new Vector3(x1, -0.05f, z0) },
                    new[] { new Vector2(x0, z0) * 0.25f, new Vector2(x0, z1) * 0.25f,
                        new Vector2(x1, z1) * 0.25f, new Vector2(x1, z0) * 0.25f }, Vector3.up);
            }
            // North and south patches span the full width out to ±1500. West and east fill the
            // band between them. The west patch uses material 1 (ballast), next to the rail side.
            Patch(-1500, HalfSize, 1500, 1500, 0);
            Patch(-1500, -1500, 1500, -HalfSize, 0);
            Patch(-1500, -HalfSize, -HalfSize, HalfSize, 1);
            Patch(HalfSize, -HalfSize, 1500, HalfSize, 0);
            var go = new GameObject("Outer ground");
            go.transform.SetParent(root, false);
            var mesh = ground.ToMesh("Outer ground");
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            var mats = ground.Materials;
            // Material index 0 becomes cobble and every other index becomes ballast.
            go.AddComponent<MeshRenderer>().sharedMaterials = System.Array.ConvertAll(mats, m => m == 0 ? pal.Cobble : pal.Ballast);

            // Ряды домов-декораций за кромкой карты, без коллайдеров.
            var mb = new MeshBuilder();
            void Ridge(Vector2 a, Vector2 b, float depth)
            {
                var dir = (b - a).normalized;
                // The left normal of a→b scaled by depth. Each call below passes a and b so that
                // it points away from the map.
                var step = new Vector2(-dir.y, dir.x) * depth;
                var q = new[] { a, b, b + step, a + step };
                var style = BlockStyle.Solid(3, 5, 2, 8, 15);
                foreach (var lot in CityKit.Lots(q, style, rng))
                    CityKit.House(lot, (float x, float z) => 0f, null, null, mb, rng);
            }
            for (int i = 0; i < 3; i++)
            {
                // Three rows at 372, 420 and 468, all beyond the 350 edge. There are rows north,
                // south and east, and none on the west rail side.
                float o = 372f + i * 48f;
                Ridge(V(-330, o), V(330, o), 18f);
                Ridge(V(330, -o), V(-330, -o), 18f);
                Ridge(V(o, 330), V(o, -330), 18f);
            }
            pal.Attach(root.gameObject, mb, "Backdrop");
        }

        // ---- Границы, базы, точки появления ----

        private static void BuildBorders(Transform parent)
        {
            for (int i = 0; i < 4; i++)
            {
                // i = 0 and 1 are the north and south walls, 2 and 3 the east and west walls.
                bool ns = i < 2;
                float s = i % 2 == 0 ? 1f : -1f;
                // Centred 2 beyond the edge and 4 thick, so the inner face lies exactly at ±350.
                // They are 40 high, from 0 to 40.
                var pos = ns ? new Vector3(0, 20, s * (HalfSize + 2)) : new Vector3(s * (HalfSize + 2), 20, 0);
                // Long walls are 708 long, so they overlap at the corners.
                var size = ns ? new Vector3(HalfSize * 2 + 8, 40, 4) : new Vector3(4, 40, HalfSize * 2 + 8);
                var go = new GameObject("Border");
                go.transform.SetParent(parent, false);
                go.transform.position = pos;
                go.AddComponent<BoxCollider>().size = size;
            }
        }

        private static void BaseMarker(Transform parent, MapPalette pal, Vector3 center, float radius, int team)
        {
            var go = new GameObject($"Base {team}");
            go.transform.SetParent(parent, false);
            var mb = new MeshBuilder();
            // A thin pole 9 tall at the base centre carries the flag.
            mb.Cylinder(MapPalette.MatIron, center, 0.12f, 9f, 8, true, 1f);
            // Teams 1 and 2 have flag materials. Any other team id uses the trim material.
            int t = team == 2 ? MapPalette.MatFlagTeam2 : (team == 1 ? MapPalette.MatFlagTeam1 : CityKit.MatTrim);
            mb.Box(t, center + new Vector3(0.95f, 8.2f, 0), new Vector3(1.7f, 1.1f, 0.05f), Quaternion.identity, 1);
            for (int i = 0; i < 28; i++) // столбики по окружности базы
            {
                float a = i / 28f * Mathf.PI * 2;
                // Posts are spaced evenly every 360/28 degrees, each set 0.3 above the terrain.
                var p = center + new Vector3(Mathf.Sin(a) * radius, 0, Mathf.Cos(a) * radius);
                p.y = Height(p.x, p.z) + 0.3f;
                mb.Box(t, p, new Vector3(0.3f, 0.6f, 0.3f), Quaternion.identity, 1);
            }
            pal.Attach(go, mb, $"Base {team}");
        }

        private static void AddSpawns(MapLayout layout)
        {
            // Team 0 spawns at the north base facing yaw 180, team 1 at the south base facing yaw
            // 0.
            foreach (var (team, basePos, yaw) in new[]
            {
                (0, BaseNorth, 180f), (1, BaseSouth, 0f),
            })
            {
                for (int i = 0; i < 15; i++)
                {
                    int row = i / 5, col = i % 5; // 3 ряда по 5 точек
                    // Columns sit at -24, -12, 0, 12 and 24 from the base x.
                    float x = basePos.x + (col - 2) * 12f;
                    // Team 0 rows step south from the base and team 1 rows step north. For example
                    // BaseNorth gives z = 312, 299, 286 and BaseSouth gives -300, -287, -274.
                    float z = basePos.y + (team == 0 ? 12f - row * 13f : 12f + row * 13f);
                    // Casts down from 200 over 400 units against the world layers. A miss puts the
                    // spawn at height 0.
                    float y = Physics.Raycast(new Vector3(x, 200, z), Vector3.down, out var hit, 400, GameLayers.WorldMask) ? hit.point.y : 0f;
                    // Lifted 0.15 above the hit point. Spawns must already have lists for teams 0
                    // and 1.
                    layout.Spawns[team].Add(new SpawnPoint { Position = new Vector3(x, y + 0.15f, z), Yaw = yaw });
                }
            }
        }

        /// <summary>
        /// Always creates a box collider. A matching render box is added only when mb is non-null.
        /// </summary>
        private static void Solid(Transform parent, MeshBuilder mb, int material, Vector3 center, Vector3 size,
            Quaternion rot, PhysicsMaterial physics)
        {
            var go = new GameObject("Solid");
            go.transform.SetParent(parent, false);
            go.transform.SetPositionAndRotation(center, rot);
            var box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.sharedMaterial = physics;
            mb?.Box(material, center, size, rot, 2f);
        }

        /// <summary>
        /// Render-only and axis-aligned: no collider, no rotation.
        /// </summary>
        private static void Visual(MeshBuilder mb, int material, Vector3 center, Vector3 size)
        {
            mb?.Box(material, center, size, Quaternion.identity, 2f);
        }
    }
}
