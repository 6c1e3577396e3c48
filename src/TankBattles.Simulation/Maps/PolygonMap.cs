/*
 * Builds a 600×600 training ground under a parent transform and returns a MapLayout with its spawn
 * points and bases. One function, Height, defines the terrain; the ground meshes, boxes, base
 * markers and spawn raycasts all rely on it, so everything sits on the same surface. Ground chunks
 * and the sand patch are mesh colliders added to VehicleSim.GroundColliders, while road, ramps,
 * cliff, houses, blocks and border are box colliders. When visuals is false no materials are
 * loaded and only colliders are made. Physics.SyncTransforms must run before AddSpawns so that its
 * raycasts see the new colliders.
 */
using System;
using TankBattles.Shared;
using UnityEngine;

namespace TankBattles.Simulation.Maps
{
    /// <summary>
    /// Учебный полигон (600×600): равнина с горками 10/20/30/40°, утёс с пологим спуском,
    /// сетка домов, россыпь блоков и ограждение по краю.
    ///
    /// Ландшафт — меш-коллайдеры чанками по 40×40 клеток, препятствия — коробки.
    /// </summary>
    public static class PolygonMap
    {
        /// <summary>
        /// The map spans -300..300 on both X and Z.
        /// </summary>
        public const float HalfSize = 300f;
        /// <summary>
        /// 600 m / 2.5 m gives 240 heightfield cells per side.
        /// </summary>
        private const float GridStep = 2.5f;
        /// <summary>
        /// 40 cells × 2.5 m makes each chunk 100 m wide, giving 6×6 chunks.
        /// </summary>
        private const int ChunkCells = 40;
        /// <summary>
        /// Also reused as a plain 40 m distance in Height and as the Z of the ramp feet.
        /// </summary>
        private const float RoadX = 40f; // дорога вдоль оси Z

        /// <summary>
        /// Static and created only on the first Build, so later builds reuse the same physics
        /// materials.
        /// </summary>
        private static PhysicsMaterial _hard, _soft, _medium;

        public static MapLayout Build(Transform parent, bool visuals, string mode = "standard")
        {
            _hard ??= new PhysicsMaterial("Hard") { dynamicFriction = 0.9f, staticFriction = 0.9f };
            _soft ??= new PhysicsMaterial("Soft") { dynamicFriction = 0.6f, staticFriction = 0.6f };
            _medium ??= new PhysicsMaterial("Medium") { dynamicFriction = 0.8f, staticFriction = 0.8f };

            var root = new GameObject("Map: Polygon");
            root.transform.SetParent(parent, false);

            var layout = new MapLayout { Root = root, Name = "Полигон", HalfSize = HalfSize };
            // A null here is checked by every helper before it adds renderers, and BaseMarker is
            // skipped entirely.
            var mats = visuals ? MapMaterials.Load() : null;

            // --- ландшафт: 240×240 клеток, 6×6 чанков мешей+коллайдеров ----------
            BuildGround(root.transform, mats);
            // A 70 m square of sand centered at (-130, -130), i.e. round(70 / 2.5) = 28 cells per
            // side.
            BuildSand(root.transform, mats, new Vector2(-130f, -130f), 70f);

            // --- прямая асфальтовая полоса вдоль Z ---
            Box(root.transform, "Road", new Vector3(RoadX, Height(RoadX, 0f) + 0.05f, 0f),
                new Vector3(10f, 0.3f, 580f), Quaternion.identity, mats != null ? mats.Asphalt : null, _hard, centerAtTop: true);

            // --- 4 горки с уклонами 10/20/30/40° ---
            float[] angles = { 10f, 20f, 30f, 40f };
            // Ramp feet sit at x = -220, -190, -160, -130 with z = 40; for 30° and 22 m, rise is
            // 11 m and run is about 19.05 m.
            for (var i = 0; i < angles.Length; i++)
                Ramp(root.transform, mats, new Vector3(-220f + i * 30f, 0f, RoadX), angles[i], length: 22f, width: 12f);

            // --- утёс с длинным пологим спуском ---
            var cliff = new Vector3(190f, 0f, -90f);
            // A 6 m tall box centered 3 m up, so its base is at y = 0 and its top at y = 6; it
            // spans z = -110..-70.
            Box(root.transform, "Cliff", cliff + Vector3.up * 3f, new Vector3(40f, 6f, 40f), Quaternion.identity,
                mats != null ? mats.Concrete : null, _hard);
            // Horizontal length of a 15° slope that climbs 6 m: 6 / tan 15° ≈ 22.39 m.
            var run = 6f / Mathf.Tan(15f * Mathf.Deg2Rad);
            // The foot lands at z ≈ -132.39, so the slope climbs along +Z and ends right at the
            // cliff's south face at z = -110.
            RampFrom(root.transform, mats, cliff + new Vector3(0f, 0f, -20f - run), 6f, angle: 15f, width: 14f);

            // --- сетка домов и блоков ------------------------------------------------
            for (var gx = 0; gx < 4; gx++)
            for (var gz = 0; gz < 3; gz++)
            {
                // A 4×3 grid with 26 m spacing: centers run from x = -110..-32 and z = 120..172.
                var c = new Vector3(-110f + gx * 26f, 0f, 120f + gz * 26f);
                // (gx*7 + gz*3) % 4 picks 0..3, giving heights 7, 9.5, 12 or 14.5; for example gx
                // = 1, gz = 2 gives 13 % 4 = 1, so 9.5 m.
                var h = 7f + ((gx * 7 + gz * 3) % 4) * 2.5f;
                // Lifted by half the height plus the ground height, then lowered 0.5 m so the
                // house base sinks half a meter into the terrain.
                Box(root.transform, "House", c + Vector3.up * (h * 0.5f + Height(c.x, c.z) - 0.5f), new Vector3(12f, h, 12f),
                    Quaternion.identity, (gx + gz) % 2 == 0 ? mats?.Brick : mats?.Plaster, _hard);
            }
            // A fixed seed gives the same block scatter on every build.
            var rng = new System.Random(80);
            for (var i = 0; i < 26; i++)
            {
                // x is in -240..240 and z is in -160..160.
                var x = (float)(rng.NextDouble() * 2 - 1) * 240f;
                var z = (float)(rng.NextDouble() * 2 - 1) * 160f;
                // Blocks within 12 m of the road centerline are skipped rather than redrawn, so
                // fewer than 26 may be placed.
                if (Mathf.Abs(x - RoadX) < 12f) continue;
                // Footprint 1..4 m on each side and height 0.6..2 m.
                var size = new Vector3(1f + (float)rng.NextDouble() * 3f, 0.6f + (float)rng.NextDouble() * 1.4f,
                    1f + (float)rng.NextDouble() * 3f);
                var rot = Quaternion.Euler(0f, (float)rng.NextDouble() * 90f, 0f);
                // Centering at 0.4 of the height leaves the bottom 10% of the block below the
                // ground height.
                Box(root.transform, "Block", new Vector3(x, Height(x, z) + size.y * 0.4f, z),
                    size, rot, mats != null ? mats.Concrete : null, _hard);
            }

            // --- кольцо из 4 массивных бордюров-ограждений -------------------------
            for (var i = 0; i < 4; i++)
            {
                // i = 0, 1 give walls along X at z = ±302; i = 2, 3 give walls along Z at x =
                // ±302.
                var along = i / 2 == 0; // два вдоль X и два вдоль Z
                var sideSign = i % 2 == 0 ? 1f : -1f;
                var p = along
                    ? new Vector3(0f, 10f, sideSign * (HalfSize + 2f))
                    : new Vector3(sideSign * (HalfSize + 2f), 10f, 0f);
                // 608 m long, 20 m tall and 4 m thick; centered at y = 10, so each wall spans
                // 0..20 m and its inner face lies at ±300.
                var size = along ? new Vector3(HalfSize * 2 + 8f, 20f, 4f) : new Vector3(4f, 20f, HalfSize * 2 + 8f);
                // A null material makes the border collider-only even when visuals are on.
                Box(root.transform, "Border", p, size, Quaternion.identity, null, _hard);
            }

            // Newly created colliders only become visible to queries after this, so the spawn
            // raycasts would miss them without it.
            Physics.SyncTransforms();
            AddSpawns(layout);
            // Base positions arrive as (x, z) pairs, and the height is sampled from the terrain
            // function.
            foreach (var (team, at) in MapBuilder.BasesFor(mode, new Vector2(-20f, -215f), new Vector2(-20f, 215f), new Vector2(-20f, 0f)))
            {
                var baseCenter = new Vector3(at.x, Height(at.x, at.y), at.y);
                layout.Bases.Add(new BaseZone { Team = team, Center = baseCenter, Radius = 50f });
                if (mats != null) BaseMarker(root.transform, mats, baseCenter, 50f, team);
            }
            return layout;
        }

        // ------------------------------------------------------------------
        //  Высота полигона: мелкие волны и два холма, сглаженные до нуля у
        //  дороги, горок, утёса, квартала домов и полос спавна.
        // ------------------------------------------------------------------
        public static float Height(float x, float z)
        {
            // Small waves with a combined amplitude of at most 0.55 m.
            var bumps = 0.35f * Mathf.Sin(x * 0.045f) * Mathf.Cos(z * 0.038f)
                        + 0.2f * Mathf.Sin((x + z) * 0.11f);
            // A 16 m hill at (120, 140) with a 55 m radius, plus a 3.5 m dip at (-60, -200) with a
            // 40 m radius.
            var hills = 16f * Gauss(x - 120f, z - 140f, 55f) - 3.5f * Gauss(x + 60f, z + 200f, RoadX);
            // Each Flatten gives 0 inside its zone and rises linearly to 1 at the outer distance;
            // at x = 50 the road term is (10 - 9) / 9 ≈ 0.11. The rectangle terms use the larger
            // of the two per-axis overshoots, so they are 0 anywhere inside the rectangle.
            var flatten = Flatten(Mathf.Abs(x - RoadX), 9f, 18f)
                          * Flatten(Mathf.Max(Mathf.Abs(x + 175f) - 70f, Mathf.Abs(z - 60f) - RoadX), 0f, 15f)
                          * Flatten(Mathf.Max(Mathf.Abs(x - 190f) - 30f, Mathf.Abs(z + 100f) - RoadX), 0f, 15f)
                          * Flatten(Mathf.Max(Mathf.Abs(x + 71f) - 60f, Mathf.Abs(z - 146f) - 50f), 0f, 15f)
                          * Flatten(Mathf.Abs(Mathf.Abs(z) - 240f) - 25f, 0f, 15f); // полосы спавна
            // Because the factors are multiplied, any single zone that returns 0 forces the height
            // to exactly 0.
            return (bumps + hills) * flatten;
        }

        /// <summary>
        /// Equals 1 at the center and e^-1 ≈ 0.37 at distance r.
        /// </summary>
        private static float Gauss(float dx, float dz, float r) =>
            Mathf.Exp(-(dx * dx + dz * dz) / (r * r));

        private static float Flatten(float distance, float inner, float outer) =>
            Mathf.Clamp01((distance - inner) / (outer - inner));

        // ------------------------------------------------------------------
        private static void BuildGround(Transform parent, MapMaterials mats)
        {
            // 600 / (40 × 2.5) = 6; rounding up would overshoot the edge rather than leave a gap.
            var chunks = Mathf.CeilToInt(HalfSize * 2f / (ChunkCells * GridStep));
            for (var cx = 0; cx < chunks; cx++)
            for (var cz = 0; cz < chunks; cz++)
            {
                // Neighboring chunks sample Height at the same world points along their shared
                // edge, so their edge vertices coincide.
                var mesh = HeightfieldMesh(
                    new Vector2(-HalfSize + cx * ChunkCells * GridStep, -HalfSize + cz * ChunkCells * GridStep),
                    ChunkCells, GridStep, lift: 0f);
                var go = new GameObject($"Ground {cx},{cz}");
                go.transform.SetParent(parent, false);
                var collider = go.AddComponent<MeshCollider>();
                collider.sharedMesh = mesh;
                collider.sharedMaterial = _medium;
                VehicleSim.GroundColliders.Add(collider);
                if (mats != null)
                {
                    go.AddComponent<MeshFilter>().sharedMesh = mesh;
                    go.AddComponent<MeshRenderer>().sharedMaterial = mats.Ground;
                }
            }
        }

        private static void BuildSand(Transform parent, MapMaterials mats, Vector2 center, float size)
        {
            var cells = Mathf.RoundToInt(size / GridStep);
            // Lifted 6 cm so the sand surface lies just above the ground mesh beneath it.
            var mesh = HeightfieldMesh(center - Vector2.one * (size * 0.5f), cells, GridStep, lift: 0.06f);
            var go = new GameObject("Sand");
            go.transform.SetParent(parent, false);
            var collider = go.AddComponent<MeshCollider>();
            collider.sharedMesh = mesh;
            collider.sharedMaterial = _soft;
            VehicleSim.GroundColliders.Add(collider);
            if (mats != null)
            {
                go.AddComponent<MeshFilter>().sharedMesh = mesh;
                go.AddComponent<MeshRenderer>().sharedMaterial = mats.Sand;
            }
        }

        private static Mesh HeightfieldMesh(Vector2 origin, int cells, float step, float lift)
        {
            // A grid of cells needs one more vertex per side than cells; 40 cells give 41×41 =
            // 1681 vertices.
            var n = cells + 1;
            var verts = new Vector3[n * n];
            var uvs = new Vector2[n * n];
            for (var z = 0; z < n; z++)
            for (var x = 0; x < n; x++)
            {
                var wx = origin.x + x * step;
                var wz = origin.y + z * step;
                // Map coordinates are used directly as mesh-local vertex positions.
                verts[z * n + x] = new Vector3(wx, Height(wx, wz) + lift, wz);
                // Scaling by 0.1 makes one UV unit span 10 m.
                uvs[z * n + x] = new Vector2(wx, wz) * 0.1f; // 10 м — один тайл текстуры
            }
            // Two triangles per cell, three indices each.
            var tris = new int[cells * cells * 6];
            var i = 0;
            for (var z = 0; z < cells; z++)
            for (var x = 0; x < cells; x++)
            {
                var v = z * n + x;
                tris[i++] = v; tris[i++] = v + n; tris[i++] = v + 1;
                tris[i++] = v + 1; tris[i++] = v + n; tris[i++] = v + n + 1;
            }
            // 16-bit indices can address at most 65535 vertices, so larger grids switch to 32-bit
            // indices.
            var mesh = new Mesh { name = "Heightfield", indexFormat = verts.Length > 65000 ? UnityEngine.Rendering.IndexFormat.UInt32 : UnityEngine.Rendering.IndexFormat.UInt16 };
            mesh.vertices = verts;
            mesh.uv = uvs;
            mesh.triangles = tris;
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            return mesh;
        }

        /// <summary>
        /// Горка: уклон длиной <paramref name="length"/> и шириной <paramref name="width"/>,
        /// на вершине — плато длиной 20 м.
        /// </summary>
        private static void Ramp(Transform parent, MapMaterials mats, Vector3 foot, float angle,
            float length, float width)
        {
            // For 20° and 22 m: rise ≈ 7.52 m and run ≈ 20.67 m.
            var rise = Mathf.Sin(angle * Mathf.Deg2Rad) * length;
            var run = Mathf.Cos(angle * Mathf.Deg2Rad) * length;
            // RampFrom recomputes the length as rise / sin(angle), which gives back the 22 m.
            RampFrom(parent, mats, foot, rise, angle, width);
            // A 20 m deep plateau centered at run + 10 begins where the slope ends; its height
            // equals rise and it is centered at rise / 2, so its top is level with the slope's
            // top.
            Box(parent, $"Plateau {angle}°",
                foot + new Vector3(0f, rise * 0.5f, run + 10f), new Vector3(width, rise, 20f),
                Quaternion.identity, mats != null ? mats.Concrete : null, _hard);
        }

        /// <summary>Уклон длиной <c>rise / sin(angle)</c>, стартующий из точки <paramref name="foot"/>.</summary>
        private static void RampFrom(Transform parent, MapMaterials mats, Vector3 foot,
            float rise, float angle, float width)
        {
            var length = rise / Mathf.Sin(angle * Mathf.Deg2Rad);
            var run = Mathf.Cos(angle * Mathf.Deg2Rad) * length;
            // A negative X rotation tilts the box's +Z end upward.
            var rotation = Quaternion.Euler(-angle, 0f, 0f); // +Z коробки поднимается вверх по склону
            // Start at the slope's midpoint, then move down along the tilted up axis by half the 1
            // m thickness so the top face lies on the line from foot to top.
            var center = foot + new Vector3(0f, rise * 0.5f, run * 0.5f) - rotation * Vector3.up * 0.5f;
            Box(parent, $"Slope {angle}°", center, new Vector3(width, 1f, length),
                rotation, mats != null ? mats.Concrete : null, _hard);
        }

        private static void BaseMarker(Transform parent, MapMaterials mats, Vector3 center, float radius, int team)
        {
            var go = new GameObject($"Base {team}");

            // Closes over go, so every post becomes a child of the base marker.
            void Post(Vector3 p, Vector3 size, Material m)
            {
                var seg = new GameObject("Post");
                seg.transform.SetParent(go.transform, false);
                seg.transform.position = p;
                seg.transform.localScale = size;
                seg.AddComponent<MeshFilter>().sharedMesh = MapMaterials.CubeMesh;
                seg.AddComponent<MeshRenderer>().sharedMaterial = m;
            }

            go.transform.SetParent(parent, false);
            Post(center + Vector3.up * 4f, new Vector3(0.2f, 8f, 0.2f), mats.Concrete); // флагшток
            // Teams 1 and 2 get their flag materials, and any other team value gets plaster.
            var emblem = team == 2 ? mats.FlagTeam2
                : team == 1 ? mats.FlagTeam1
                : mats.Plaster; // нейтральная — штукатурка
            Post(center + new Vector3(0.9f, 7.2f, 0f), new Vector3(1.6f, 1f, 0.05f), emblem); // флажок
            // 24 posts spaced 15° apart around the circle, each at ground height + 0.35, half of
            // its 0.7 m height, so it stands on the terrain.
            for (var i = 0; i < 24; i++)
            {
                var a = i / 24f * Mathf.PI * 2f;
                var p = center + new Vector3(Mathf.Sin(a) * radius, 0f, Mathf.Cos(a) * radius);
                p.y = Height(p.x, p.z) + 0.35f;
                Post(p, new Vector3(0.35f, 0.7f, 0.35f), emblem);
            }
        }

        /// <summary>
        /// Коробка раскладки: коллайдер — BoxCollider, вид — масштабированный куб.
        /// <paramref name="centerAtTop"/> опускает коробку так, чтобы верхняя грань оказалась в позиции.
        /// </summary>
        private static GameObject Box(Transform parent, string name, Vector3 position, Vector3 size,
            Quaternion rotation, Material material, PhysicsMaterial physics, bool centerAtTop = false)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            // For the road: the target y is Height + 0.05 and the box is 0.3 tall, so the center
            // drops 0.15 and the top face ends up at Height + 0.05.
            if (centerAtTop) position -= Vector3.up * (size.y * 0.5f);
            go.transform.SetPositionAndRotation(position, rotation);
            var collider = go.AddComponent<BoxCollider>();
            collider.size = size;
            collider.sharedMaterial = physics;
            // With visuals the collider is a unit box scaled by the transform, and without them it
            // is sized directly, so both cases give the same physical extent.
            if (material != null)
            {
                go.AddComponent<MeshFilter>().sharedMesh = MapMaterials.CubeMesh;
                go.AddComponent<MeshRenderer>().sharedMaterial = material;
                collider.size = Vector3.one;
                go.transform.localScale = size;
            }
            return go;
        }

        private static void AddSpawns(MapLayout layout)
        {
            // по 3 ряда из 5 мест у южного и северного края, корпуса смотрят к центру
            for (var t = 0; t < 2; t++)
            {
                // nearZ is ±240, and rows step 14 m outward: z = -240, -254, -268 for the south
                // team and 240, 254, 268 for the north team, with x = -60..4 in 16 m steps.
                var nearZ = t == 0 ? -HalfSize * 0.8f : HalfSize * 0.8f;
                // Yaw 0 faces +Z and 180 faces -Z, so both teams face the center.
                var yaw = t == 0 ? 0f : 180f;
                for (var i = 0; i < 15; i++)
                {
                    var row = i / 5;
                    var col = i % 5;
                    var x = -60f + col * 16f;
                    var z = nearZ + (t == 0 ? -row * 14f : row * 14f);
                    // Casts 400 m down from y = 200 against the world layers and falls back to 0
                    // if nothing is hit.
                    var y = Physics.Raycast(new Vector3(x, 200f, z), Vector3.down, out var hit, 400f, GameLayers.WorldMask)
                        ? hit.point.y
                        : 0f;
                    // Raised 0.15 m above the hit point; Spawns[0] holds the south team and
                    // Spawns[1] the north team.
                    layout.Spawns[t].Add(new SpawnPoint { Position = new Vector3(x, y + 0.15f, z), Yaw = yaw });
                }
            }
        }
    }
}
