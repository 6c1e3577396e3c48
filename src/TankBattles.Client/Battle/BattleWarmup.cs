/*
 * Builds a temporary scene in front of the camera before a battle: one live tank and one wreck for
 * each distinct model-and-camo signature, one play of each listed effect, one decal of every kind
 * and a tracer line. It times each phase and logs the total. Everything is parented under one
 * container attached to the camera. The caller then calls Step once per frame until Done, or calls
 * Cancel earlier; either way the container is destroyed and Done becomes true.
 */
using System.Collections.Generic;
using System.Text;
using TankBattles.Shared.Combat;
using TankBattles.Shared.Content;
using TankBattles.Simulation;
using UnityEngine;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace TankBattles.Client.Battle
{
    /// <summary>
    /// Pays one-time costs before the battle: spawns every distinct tank model,
    /// a wreck of it, every effect and every decal kind in front of the camera,
    /// keeps them for a few frames, then removes them.
    /// </summary>
    public sealed class BattleWarmup
    {
        /// <summary>
        /// When set, the constructor spawns nothing and sets Done, so Step and Cancel return at
        /// once.
        /// </summary>
        public static bool Disabled;
        public bool Done { get; private set; }

        private const int Frames = 3;

        private readonly GameObject _container;
        private readonly List<TankVisual> _visuals = new List<TankVisual>();
        /// <summary>
        /// Counts down in Step. With a start of 3, the fourth Step call removes everything.
        /// </summary>
        private int _framesLeft = Frames;

        public BattleWarmup(Camera camera, IEnumerable<VehicleDef> defs)
        {
            if (Disabled) { Done = true; return; }
            // t0 times the whole set-up. lap times each phase, and each phase's time is appended
            // to laps for the final log line.
            float t0 = Time.realtimeSinceStartup;
            var laps = new StringBuilder();
            var lap = Stopwatch.StartNew();

            _container = new GameObject("Warmup");
            var anchor = camera.transform;
            // Passing false keeps local coordinates, so later positions such as (x, -1.5, 14) are
            // in camera space, in front of the lens.
            _container.transform.SetParent(anchor, false);

            // Disposable effects, used only while warming.
            var fx = new FxLibrary(_container.transform);

            // One spawn per draw signature.
            var done = new HashSet<string>();
            var sampled = new List<VehicleDef>();
            foreach (var def in defs)
            {
                // Runs for every definition, including those whose signature repeats.
                ArmorModel.For(def);
                // Models with the same name and camo share a signature; definitions without a
                // model fall back to their Id. HashSet.Add returns false on a repeat, so only the
                // first definition of each signature is sampled.
                string sig = def.Model != null ? def.Model.Name + "|" + def.Setup?.Camo : def.Id;
                if (done.Add(sig)) sampled.Add(def);
            }
            laps.Append($" armor {lap.Elapsed.TotalMilliseconds:0}");
            lap.Restart();

            // TankVisual.Fx is static. It is swapped so these visuals use the disposable library,
            // and finally restores it even if a constructor throws.
            var previousFx = TankVisual.Fx;
            TankVisual.Fx = fx;
            try
            {
                for (int i = 0; i < sampled.Count; i++)
                {
                    var geometry = new VehicleGeometry(sampled[i]);
                    // Centres the row on zero, 5 units apart: with 3 models, x is -5, 0 and 5.
                    float x = (i - (sampled.Count - 1) * 0.5f) * 5f;
                    var visual = Place(new TankVisual(geometry, _container.transform, "Warmup " + sampled[i].Id),
                        new Vector3(x, -1.5f, 14f));
                    visual.SetBurning(true);
                    // The same point, 60% of roof height and 45% of length forward, gets one mark
                    // for each contact result, the last with he set.
                    visual.AddHitMark(new Vector3(0, geometry.Layout.RoofY * 0.6f, geometry.Length * 0.45f),
                        ContactResult.Ricochet, anchor.forward, 85f, false);
                    visual.AddHitMark(new Vector3(0, geometry.Layout.RoofY * 0.6f, geometry.Length * 0.45f),
                        ContactResult.NoPenetration, anchor.forward, 85f, false);
                    visual.AddHitMark(new Vector3(0, geometry.Layout.RoofY * 0.6f, geometry.Length * 0.45f),
                        ContactResult.Penetration, anchor.forward, 85f, he: true);

                    // Only the first live tank is outlined; Step reapplies it each frame.
                    if (i == 0)
                        TargetOutline.Set(this, visual.Renderers, TargetOutline.Enemy);

                    // The wreck stands 8 units behind its live twin.
                    Place(new TankVisual(geometry, _container.transform, "Warmup wreck " + sampled[i].Id),
                        new Vector3(x, -1.5f, 22f)).SetDestroyed(true);
                }
            }
            finally { TankVisual.Fx = previousFx; }
            laps.Append($" visuals {lap.Elapsed.TotalMilliseconds:0}");
            lap.Restart();

            if (fx.Ready)
            {
                var origin = anchor.position + anchor.forward * 10f;
                fx.Muzzle(origin, anchor.forward, 85f, groundY: origin.y - 1f);
                fx.Sparks(origin + anchor.right * 2f, anchor.up, ricochet: true);
                fx.Penetration(origin - anchor.right * 2f, anchor.forward);
                fx.Explosion(origin + anchor.forward * 6f, 122f);
                fx.GroundHit(origin + anchor.forward * 3f, 85f, building: false);
            }
            laps.Append($" fx {lap.Elapsed.TotalMilliseconds:0}");
            lap.Restart();

            // Stamp one decal of every kind.
            var hitPoint = anchor.position + anchor.forward * 8f;
            // Enumerates the enum at run time, so every kind is stamped, including any added
            // later.
            foreach (HitDecals.Kind kind in System.Enum.GetValues(typeof(HitDecals.Kind)))
                HitDecals.Spawn(kind, hitPoint, -anchor.forward, anchor.forward, 85f, _container.transform);
            laps.Append($" decals {lap.Elapsed.TotalMilliseconds:0}");
            lap.Restart();

            var tracerGo = new GameObject("Tracer");
            var tracerLine = tracerGo.AddComponent<LineRenderer>();
            tracerGo.transform.SetParent(_container.transform, false);
            tracerLine.sharedMaterial = Resources.Load<Material>("Materials/Tracer");
            tracerLine.positionCount = 2;
            tracerLine.SetPosition(0, anchor.position + anchor.forward * 6f);
            tracerLine.SetPosition(1, anchor.position + anchor.forward * 16f);

            Debug.Log($"[Perf] warmup: {sampled.Count} models, set up in " +
                      $"{(Time.realtimeSinceStartup - t0) * 1000f:0} ms:{laps}");
        }

        private TankVisual Place(TankVisual visual, Vector3 local)
        {
            var t = visual.Root.transform;
            t.SetParent(_container.transform, false);
            t.localPosition = local;
            // A yaw of 150 degrees turns each tank partly toward the camera.
            t.localRotation = Quaternion.Euler(0f, 150f, 0f); // back toward the player
            _visuals.Add(visual);
            return visual;
        }

        public void Step()
        {
            if (Done) return;
            // Post-decrement: values 3, 2 and 1 keep the scene alive, and the call that sees 0
            // falls through to Cancel.
            if (_framesLeft-- > 0)
            {
                if (_visuals.Count > 0)
                    TargetOutline.Set(this, _visuals[0].Renderers, TargetOutline.Enemy);
                return;
            }
            Cancel();
        }

        /// <summary>Removes everything spawned for the warm-up.</summary>
        public void Cancel()
        {
            // Repeat calls, and calls after a disabled warm-up, do nothing.
            if (Done) return;
            TargetOutline.Clear(); // keep no cached arrays of a dead renderer
            if (_container != null) Object.Destroy(_container);
            _visuals.Clear();
            Done = true;
        }
    }
}
