/*
 * Places URP decal projectors for two uses: seeded bulk decoration of a map (ground marks on flat
 * terrain, soot on ruin walls) and single impact marks sized from shell caliber. All three entry
 * points share one lazily filled material table indexed by Kind. Each returns early without a
 * decal when its material failed to load. Decoration decals are parented to the given root and
 * live with it. Impact decals either follow a parent or join a world queue capped at
 * MaxWorldDecals, where the oldest is destroyed first.
 */
using System.Collections.Generic;
using TankBattles.Simulation;
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace TankBattles.Client.Battle
{
    /// <summary>
    /// Следы: пробоина / вмятина / рикошет / закопчение, а также грунтовые пятна. Decal Projector (URP) проектирует
    /// текстуру вглубь вдоль локальной оси Z.
    /// </summary>
    public static class HitDecals
    {
        public enum Kind { Penetration, Dent, Ricochet, Scorch, Crater, Dirt, Puddle, Cracks }

        /// <summary>
        /// One slot per Kind value, indexed by the enum's integer value; the array length and the
        /// load lines below must cover every Kind.
        /// </summary>
        private static readonly Material[] Materials = new Material[8];

        private static Material MaterialOf(Kind kind)
        {
            // The flag is set before loading, so a missing resource leaves its slot null for good
            // and is never retried; every caller treats null as "no decal".
            if (!_loaded)
            {
                _loaded = true;
                Materials[(int)Kind.Penetration] = Resources.Load<Material>("Fx/Materials/DecalPenetration");
                Materials[(int)Kind.Dent] = Resources.Load<Material>("Fx/Materials/DecalDent");
                Materials[(int)Kind.Ricochet] = Resources.Load<Material>("Fx/Materials/DecalRicochet");
                Materials[(int)Kind.Scorch] = Resources.Load<Material>("Fx/Materials/DecalScorch");
                Materials[(int)Kind.Crater] = Resources.Load<Material>("Fx/Materials/DecalCrater");
                Materials[(int)Kind.Dirt] = Resources.Load<Material>("Fx/Materials/DecalDirt");
                Materials[(int)Kind.Puddle] = Resources.Load<Material>("Fx/Materials/DecalPuddle");
                Materials[(int)Kind.Cracks] = Resources.Load<Material>("Fx/Materials/DecalCracks");
            }
            return Materials[(int)kind];
        }

        private static bool _loaded;
        /// <summary>
        /// Holds only decals spawned without a parent, oldest at the head.
        /// </summary>
        private static readonly Queue<GameObject> World = new Queue<GameObject>();
        private const int MaxWorldDecals = 120;
        private const int GroundMask = GameLayers.WorldMask;

        /// <summary>
        /// Грунт: пятна грязи, воронки, лужи и трещины, разложенные детерминированно по seed.
        /// Только на ровной земле; рядом с не-грунтовыми коллайдерами (руины) — свой набор.
        /// </summary>
        public static void DecorateStreets(Transform root, float halfSize, int seed)
        {
            // All placement randomness comes from this seeded generator in a fixed call order, so
            // the same seed and the same colliders give the same layout; adding or removing an rng
            // call shifts every later decal.
            System.Random rng = new System.Random(seed);
            Collider[] near = new Collider[8];
            int spawned = 0;
            // Stops after 2200 decals or 40000 samples, whichever comes first, so sparse terrain
            // cannot loop forever.
            for (int tries = 0; spawned < 2200 && tries < 40000; tries++)
            {
                // Samples stay 10 units inside the map edge, e.g. halfSize 100 gives x and z in
                // [-90, 90].
                float x = (float)(rng.NextDouble() * 2.0 - 1.0) * (halfSize - 10f);
                float z = (float)(rng.NextDouble() * 2.0 - 1.0) * (halfSize - 10f);
                // The ray runs from height 80 down to -80; a spot is kept only on a ground
                // collider whose normal has y of at least 0.9, a slope of about 26 degrees or
                // less.
                if (!Physics.Raycast(new Vector3(x, 80f, z), Vector3.down, out RaycastHit hit, 160f, GroundMask)
                    || !VehicleSim.GroundColliders.Contains(hit.collider) || hit.normal.y < 0.9f)
                    continue;
                // Any non-ground collider within 3.2 units of a point 1.5 above the hit marks the
                // spot as next to ruins; the buffer takes at most 8 results.
                int n = Physics.OverlapSphereNonAlloc(hit.point + Vector3.up * 1.5f, 3.2f, near, GroundMask);
                bool underRuin = false;
                for (int i = 0; i < n; i++) underRuin |= !VehicleSim.GroundColliders.Contains(near[i]);
                // draw is consumed even when the spot is then skipped, which keeps the sequence
                // fixed for a given seed.
                double draw = rng.NextDouble();
                Kind kind;
                float diameter;
                if (underRuin)
                {
                    // у руин: грязь, воронка, трещины
                    if (draw > 0.9) continue;
                    kind = draw < 0.62 ? Kind.Dirt : draw < 0.78 ? Kind.Crater : Kind.Cracks;
                    diameter = kind == Kind.Crater ? 0.9f + 0.8f * (float)rng.NextDouble()
                        : kind == Kind.Dirt ? 2.4f + 2.6f * (float)rng.NextDouble()
                        : 1.8f + 1.6f * (float)rng.NextDouble();
                }
                else
                {
                    // Open ground keeps only 42% of spots: below 0.18 Cracks, 0.18 to 0.29 Puddle,
                    // 0.29 to 0.37 Dirt, 0.37 to 0.42 Crater.
                    if (draw > 0.42) continue;
                    // трещины, лужи, грязь, воронки
                    kind = draw < 0.18 ? Kind.Cracks : draw < 0.29 ? Kind.Puddle : draw < 0.37 ? Kind.Dirt : Kind.Crater;
                    diameter = kind == Kind.Cracks ? 1.5f + 2f * (float)rng.NextDouble()
                        : kind == Kind.Puddle ? 1.4f + 2.6f * (float)rng.NextDouble()
                        : kind == Kind.Dirt ? 4f + 5f * (float)rng.NextDouble() : 0.7f + 0.9f * (float)rng.NextDouble();
                }
                Material material = MaterialOf(kind);
                // A missing material ends the whole decoration pass, not just this kind.
                if (material == null) return;
                GameObject decal = new GameObject("Street " + kind);
                decal.transform.SetParent(root, false);
                // Random heading in the surface plane; with the up hint below, LookRotation makes
                // the decal's local X equal to along.
                Vector3 along = Quaternion.AngleAxis((float)rng.NextDouble() * 360f, hit.normal) * Vector3.Cross(hit.normal, Vector3.right);
                decal.transform.SetPositionAndRotation(hit.point, Quaternion.LookRotation(-hit.normal, Vector3.Cross(-hit.normal, along)));
                DecalProjector projector = decal.AddComponent<DecalProjector>();
                projector.material = material;
                // Height is the diameter times 0.7 to 1.3, giving oval marks; depth 0.8 with a
                // zero pivot centres the box on the hit point, reaching 0.4 above and below the
                // ground.
                projector.size = new Vector3(diameter, diameter * (0.7f + 0.6f * (float)rng.NextDouble()), 0.8f);
                projector.pivot = Vector3.zero;
                projector.drawDistance = 110f;
                projector.fadeScale = 0.9f;
                spawned++;
            }
        }

        /// <summary>
        /// Копоть на стенах руин: луч к стене с одной из четырёх сторон, декаль вертикально по нормали попадания,
        /// в верхней части высоты. Раскладка детерминирована по seed.
        /// </summary>
        public static void DecorateRuins(Transform root, int seed, int count = 700)
        {
            Material material = MaterialOf(Kind.Scorch);
            if (material == null) return;
            // Only colliders named "Ruin wall" receive soot.
            List<Collider> walls = new List<Collider>();
            foreach (Collider collider in root.GetComponentsInChildren<Collider>())
                if (collider.name == "Ruin wall") walls.Add(collider);
            if (walls.Count == 0) return;
            System.Random rng = new System.Random(seed);
            Vector3[] outside = { Vector3.forward, Vector3.back, Vector3.left, Vector3.right };
            int spawned = 0;
            // At most count*3 attempts, so when many rays are rejected fewer than count decals are
            // made.
            for (int tries = 0; spawned < count && tries < count * 3; tries++)
            {
                Collider wall = walls[rng.Next(walls.Count)];
                Bounds b = wall.bounds;
                // Height lies in the upper 55% of the span from 1 above the wall's bottom to its
                // top, e.g. bounds 0 to 5 give y between 2.8 and 5.
                float y = Mathf.Lerp(b.min.y + 1f, b.max.y, 0.45f + 0.55f * (float)rng.NextDouble());
                Vector3 center = new Vector3(b.center.x, y, b.center.z);
                Vector3 direction = outside[rng.Next(4)];
                // The ray starts 4 units before the bounds centre on the chosen side and tests
                // only this wall over 4.5 units; hits with |normal.y| above 0.3, roofs and ledges,
                // are rejected.
                if (!wall.Raycast(new Ray(center - direction * 4f, direction), out RaycastHit hit, 4.5f)
                    || Mathf.Abs(hit.normal.y) > 0.3f)
                    continue;
                GameObject decal = new GameObject("Soot");
                decal.transform.SetParent(root, false);
                Vector3 up = Vector3.up;
                // World up as the hint keeps soot upright while it projects into the wall along
                // -normal.
                decal.transform.SetPositionAndRotation(hit.point, Quaternion.LookRotation(-hit.normal, up));
                DecalProjector projector = decal.AddComponent<DecalProjector>();
                projector.material = material;
                float width = 1.6f + 2.4f * (float)rng.NextDouble();
                projector.size = new Vector3(width, width * 1.4f, 0.7f);
                projector.pivot = Vector3.zero;
                projector.drawDistance = 120f;
                projector.fadeScale = 0.9f;
                spawned++;
            }
        }

        /// <summary>
        /// Проекция в нормаль попадания. Размер от калибра: пробоина 7.5·cal, вмятина 4·cal, рикошет — вытянутый след.
        /// </summary>
        public static GameObject Spawn(Kind kind, Vector3 point, Vector3 normal, Vector3 travel, float caliberMm,
            Transform parent, float scale = 1f)
        {
            Material material = MaterialOf(kind);
            if (material == null) return null;
            // Caliber is clamped to 20 to 155 mm and turned into metres; e.g. 100 mm gives cal
            // 0.1: penetration 0.75, dent 0.4, ricochet 1.1 by 0.36, scorch 1.4, other kinds 2.2.
            float cal = Mathf.Clamp(caliberMm, 20f, 155f) / 1000f;
            Vector2 diameterXY = kind switch
            {
                Kind.Penetration => Vector2.one * cal * 7.5f,
                Kind.Dent => Vector2.one * cal * 4f,
                Kind.Ricochet => new Vector2(cal * 11f, cal * 3.6f),
                Kind.Scorch => Vector2.one * Mathf.Clamp(cal * 14f, 0.6f, 2.4f),
                _ => Vector2.one * Mathf.Clamp(cal * 22f, 0.8f, 3.6f),
            };
            Vector2 diameter = diameterXY * scale;
            // A near-zero normal falls back to facing against the travel direction.
            normal = normal.sqrMagnitude > 1e-4f ? normal.normalized : -travel.normalized;
            // проекция вдоль локальной Z внутрь поверхности; у рикошета ось y — вдоль полёта
            Vector3 forward = -normal;
            Vector3 up = travel - normal * Vector3.Dot(travel, normal);
            // Non-ricochet marks, and ricochets hitting head-on, get a random in-plane heading
            // from UnityEngine.Random, so impact marks are not seeded; Vector3.right replaces up
            // for near-vertical normals to keep the cross product non-zero.
            if (kind != Kind.Ricochet || up.sqrMagnitude < 1e-4f)
                up = Quaternion.AngleAxis(Random.Range(0f, 360f), normal) * Vector3.Cross(normal, Mathf.Abs(normal.y) < 0.9f ? Vector3.up : Vector3.right);
            up.Normalize();

            GameObject decal = new GameObject("Decal " + kind);
            // With Cross(forward, up) as the hint the local X axis becomes up, so a ricochet's
            // 11·cal length lies along the travel projected onto the surface.
            decal.transform.SetPositionAndRotation(point, Quaternion.LookRotation(forward, Vector3.Cross(forward, up)));
            // Parenting keeps the world pose, so the mark stays where it was placed on a moving
            // object.
            if (parent != null) decal.transform.SetParent(parent, true);

            DecalProjector projector = decal.AddComponent<DecalProjector>();
            projector.material = material;
            // Scorch and Crater use a fixed 0.6 depth; others scale with caliber but not below
            // 0.12, e.g. 100 mm gives 0.3 and 20 mm gives 0.12.
            float depth = kind == Kind.Scorch || kind == Kind.Crater
                ? 0.6f
                : Mathf.Max(0.12f, cal * 3f);
            projector.size = new Vector3(diameter.x, diameter.y, depth);
            projector.pivot = Vector3.zero;
            projector.fadeFactor = 1f;
            projector.drawDistance = 260f;
            // The mark fades out on surfaces turned 75 to 88 degrees away from the projection
            // axis.
            projector.startAngleFade = 75f;
            projector.endAngleFade = 88f;

            // привязанные к объекту следы живут вместе с ним; свободные — в ограниченной очереди
            if (parent == null)
            {
                World.Enqueue(decal);
                // Beyond 120 free decals the oldest are destroyed; entries already destroyed
                // elsewhere compare equal to null in Unity and are skipped.
                while (World.Count > MaxWorldDecals)
                {
                    GameObject old = World.Dequeue();
                    if (old != null) Object.Destroy(old);
                }
            }
            return decal;
        }
    }
}
