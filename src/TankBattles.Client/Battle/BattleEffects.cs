/*
 * Draws shots on the client. OnShotFired creates a line tracer keyed by shot id and plays a muzzle
 * effect; OnShotEnded records where the shell lands and how long it takes to get there; Update
 * moves each tracer along a gravity arc and, when the shell arrives or after 4 seconds, removes it
 * and calls Impact. Impact leaves a world decal for shots that hit no target, then plays a
 * particle effect when Fx.Ready or spawns sphere flashes otherwise, and finally invokes OnImpact.
 * Update must run every frame with that frame's elapsed time, because it animates both tracers and
 * flashes.
 */
using System.Collections.Generic;
using TankBattles.Shared.Battle;
using TankBattles.Simulation;
using UnityEngine;

namespace TankBattles.Client.Battle
{
    /// <summary>
    /// Shot visuals: a tracer line following each shell along its ballistic
    /// arc, muzzle and impact effects from the particle library, ground
    /// decals, and simple sphere flashes while the library isn't ready.
    /// </summary>
    public sealed class BattleEffects
    {
        /// <summary>
        /// Live tracers by shot id, from OnShotFired until Update finishes them. A repeated id
        /// replaces the stored entry.
        /// </summary>
        private readonly Dictionary<uint, Tracer> _tracers = new();
        /// <summary>
        /// Active fallback flashes. Update walks this list backwards so that RemoveAt does not skip
        /// the next entry.
        /// </summary>
        private readonly List<Flash> _flashes = new();
        private readonly Transform _root;
        private readonly Material _tracer;
        private readonly Material _flash;
        private readonly Material _explosion;
        private readonly Material _smoke;
        private readonly Material _spark;
        private readonly Mesh _sphere;
        /// <summary>
        /// Length in world units of the drawn streak. Update turns it into a time lag by dividing
        /// by shell speed, and the fallback muzzle flash also scales with it.
        /// </summary>
        private const float TracerLength = 9f;

        /// <summary>Downward acceleration of the drawn shell arc.</summary>
        private const float Gravity = 6.2784f;

        /// <summary>What an impact hands to <see cref="OnImpact"/>.</summary>
        public struct ImpactInfo
        {
            /// <summary>
            /// Direction of travel at impact. Impact normalizes it before passing it on, and uses
            /// straight down when its squared length is 1 or less.
            /// </summary>
            public Vector3 Travel;
            public float CaliberMm;
            public TankBattles.Shared.Combat.ShellKind Kind;
        }

        /// <summary>
        /// Raised once per impact, after its effects are spawned, whether or not the particle
        /// library is ready.
        /// </summary>
        public System.Action<ShotEndMsg, ImpactInfo> OnImpact;

        public readonly FxLibrary Fx;

        public BattleEffects(Transform root)
        {
            _root = root;
            // The library's Ready flag is checked on every shot and decides between particle
            // effects and sphere flashes.
            Fx = new FxLibrary(root);
            _tracer = Resources.Load<Material>("Materials/Tracer");
            _flash = Resources.Load<Material>("Materials/Flash");
            _explosion = Resources.Load<Material>("Materials/Explosion");
            _smoke = Resources.Load<Material>("Materials/Smoke");
            _spark = Resources.Load<Material>("Materials/HitBounce");
            _sphere = Resources.GetBuiltinResource<Mesh>("Sphere.fbx");
        }

        public void OnShotFired(in ShotFiredMsg shot)
        {
            Vector3 muzzle = new(shot.Muzzle.X, shot.Muzzle.Y, shot.Muzzle.Z);
            Vector3 velocity = new(shot.Velocity.X, shot.Velocity.Y, shot.Velocity.Z);

            var go = new GameObject($"Tracer {shot.ShotId}");
            go.transform.SetParent(_root, false);
            var line = go.AddComponent<LineRenderer>();
            line.sharedMaterial = _tracer;
            line.positionCount = 2;
            // Caliber in mm converted to metres, times 0.9, then clamped: 85 mm gives 0.0765,
            // while 20 mm rises to the 0.04 floor.
            float width = Mathf.Clamp(shot.CaliberMm / 1000f * 0.9f, 0.04f, 0.14f);
            line.startWidth = width;
            line.endWidth = width * 0.3f;
            line.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            line.receiveShadows = false;

            // Both ends start at the muzzle, so the line has zero length until the first Update.
            line.SetPosition(0, muzzle);
            line.SetPosition(1, muzzle);

            _tracers[shot.ShotId] = new Tracer
            {
                Line = line,
                Muzzle = muzzle,
                Velocity = velocity,
                Caliber = shot.CaliberMm,
                Kind = shot.Kind,
            };

            if (Fx.Ready)
            {
                // Ground height under the muzzle, or well below it if there is none.
                float groundY = Physics.Raycast(muzzle, Vector3.down, out RaycastHit shotGround, 8f, GameLayers.WorldMask)
                    ? shotGround.point.y
                    : muzzle.y - 10f;
                Fx.Muzzle(muzzle, velocity.normalized, shot.CaliberMm, groundY);
                // Returning here skips the fallback sphere flashes.
                return;
            }
            // Fallback flash size, for example 85 mm gives 0.085 × 9 = 0.765, clamped to 0.35–1.6.
            float scale = Mathf.Clamp(shot.CaliberMm / 1000f * TracerLength, 0.35f, 1.6f);
            SpawnFlash(muzzle, _flash, scale, scale * 1.6f, 0.08f, Vector3.zero, emissive: true);
            SpawnFlash(muzzle, _smoke, scale * 0.6f, scale * 2.2f, 0.9f, Vector3.up * 0.8f);
        }

        public void OnShotEnded(in ShotEndMsg end)
        {
            if (!_tracers.TryGetValue(end.ShotId, out Tracer tracer))
            {
                // No tracer for this shot; land the effect where it happened.
                Impact(end, new ImpactInfo
                {
                    Travel = Vector3.down,
                    CaliberMm = 85f,
                    Kind = end.Exploded
                        ? TankBattles.Shared.Combat.ShellKind.FragExplosive
                        : TankBattles.Shared.Combat.ShellKind.APCR,
                });
                return;
            }

            Vector3 endPoint = new(end.Point.X, end.Point.Y, end.Point.Z);
            // The shell visually arrives at the end point; the impact effect
            // waits until it gets there.
            tracer.End = endPoint;
            tracer.PendingEnd = end;
            float speed = Mathf.Max(1f, tracer.Velocity.magnitude);
            // Arrival time is straight-line distance over launch speed, ignoring the arc. For
            // example, 300 units at 1000 units/s gives 0.3 s. Speed is floored at 1 so the
            // division stays finite.
            tracer.EndTime = Vector3.Distance(tracer.Muzzle, endPoint) / speed;
        }

        private sealed class Tracer
        {
            public LineRenderer Line;
            public Vector3 Muzzle;
            public Vector3 Velocity;
            public float Time;
            /// <summary>Set at impact; null while still flying.</summary>
            public Vector3? End;
            /// <summary>
            /// Infinite while the shell has no end yet, so only the 4-second cap in Update can
            /// finish it.
            /// </summary>
            public float EndTime = float.PositiveInfinity;
            public ShotEndMsg? PendingEnd;
            public float Caliber;
            public TankBattles.Shared.Combat.ShellKind Kind;
        }

        /// <summary>A short-lived sphere flash, used while the particle library isn't ready.</summary>
        private sealed class Flash
        {
            public Transform Transform;
            public float Age;
            public float Duration;
            public float StartScale;
            public float EndScale;
            public Vector3 Drift;
            public Light Light;
        }

        public void Update(float dt)
        {
            var finished = new List<uint>();
            foreach (KeyValuePair<uint, Tracer> entry in _tracers)
            {
                Tracer tracer = entry.Value;
                tracer.Time += dt;
                // Once Time passes EndTime, the head stays at the landing point.
                float shownAt = Mathf.Min(tracer.Time, tracer.EndTime);
                Vector3 head = Evaluate(tracer, shownAt);
                // The tail trails the head by TracerLength/speed seconds, floored at zero so it
                // never goes behind the muzzle. At 1000 units/s that lag is 0.009 s.
                float tailTime = Mathf.Max(0f,
                    shownAt - TracerLength / Mathf.Max(1f, tracer.Velocity.magnitude));
                tracer.Line.SetPosition(0, Evaluate(tracer, tailTime));
                tracer.Line.SetPosition(1, head);

                // A tracer that reaches 4 s with no PendingEnd is removed without any impact
                // effect.
                if (tracer.Time >= tracer.EndTime || tracer.Time > 4f)
                {
                    finished.Add(entry.Key);
                    if (tracer.PendingEnd != null)
                    {
                        ShotEndMsg pending = tracer.PendingEnd.Value;
                        // Travel is the arc's velocity at EndTime, which is the time derivative of
                        // Evaluate.
                        Impact(pending, new ImpactInfo
                        {
                            Travel = tracer.Velocity + Vector3.down * Gravity * tracer.EndTime,
                            CaliberMm = tracer.Caliber,
                            Kind = tracer.Kind,
                        });
                    }
                }
            }
            // Removal waits until here because the dictionary cannot change while it is being
            // enumerated.
            foreach (uint shotId in finished)
            {
                Object.Destroy(_tracers[shotId].Line.gameObject);
                _tracers.Remove(shotId);
            }

            for (int i = _flashes.Count - 1; i >= 0; i--)
            {
                Flash flash = _flashes[i];
                flash.Age += dt;
                // Fraction of the flash's life used, from 0 up to 1.
                float k = flash.Age / flash.Duration;
                if (k >= 1f)
                {
                    Object.Destroy(flash.Transform.gameObject);
                    _flashes.RemoveAt(i);
                    continue;
                }
                // Size blends from start to end scale while a factor falls from 1 to 0.5. For
                // example, start 0.25, end 0.9 at k = 0.5 gives 0.575 × 0.75 ≈ 0.43.
                flash.Transform.localScale = Vector3.one * Mathf.Lerp(flash.StartScale, flash.EndScale, k) * (1f - k * 0.5f);
                flash.Transform.position += flash.Drift * dt;
                if (flash.Light != null)
                {
                    // Light intensity fades linearly from 4 to 0 over the flash's life.
                    flash.Light.intensity = 4f * (1f - k);
                }
            }
        }

        /// <summary>The shell's position on its ballistic arc at an elapsed time.</summary>
        private static Vector3 Evaluate(in Tracer tracer, float time)
        {
            // p = muzzle + v·t − ½·g·t² on the vertical axis, using this file's own Gravity.
            return tracer.Muzzle + tracer.Velocity * time + Vector3.down * (0.5f * Gravity * time * time);
        }

        private void Impact(in ShotEndMsg end, ImpactInfo info)
        {
            Vector3 point = new(end.Point.X, end.Point.Y, end.Point.Z);
            Vector3 travel = info.Travel;
            Vector3 direction = travel.sqrMagnitude > 1f ? travel.normalized : Vector3.down;
            info.Travel = direction;
            // A caliber of zero or less falls back to 85 mm.
            float caliber = info.CaliberMm > 0f ? info.CaliberMm : DefaultCaliberMm;
            // Only shots that ended on no target mark the world.
            if (end.Target == ShotEndMsg.NoTarget)
            {
                WorldDecal(end, point, direction, caliber);
            }
            if (Fx.Ready)
            {
                if (end.Exploded)
                {
                    Fx.Explosion(point, caliber);
                }
                else if (end.Target == ShotEndMsg.NoTarget)
                {
                    // Fires a 1.5-unit probe from half a unit before the point along the travel
                    // direction. The shot counts as planted only if it hits world geometry that is
                    // not in the ground collider set.
                    bool planted = Physics.Raycast(
                        point - direction * 0.5f, direction, out RaycastHit stepFloor, 1.5f, GameLayers.WorldMask)
                        && !VehicleSim.GroundColliders.Contains(stepFloor.collider);
                    Fx.GroundHit(point, caliber, planted);
                }
                else if (end.Outcome == TankBattles.Shared.Combat.ShotOutcome.Pen)
                {
                    Fx.Penetration(point, direction);
                }
                else
                {
                    // Spark direction is the travel reflected off a horizontal plane and halved,
                    // plus an upward half, minus 0.4 of the travel. The final flag is set for
                    // ricochets.
                    Fx.Sparks(point, Vector3.Reflect(direction, Vector3.up) * 0.5f + Vector3.up * 0.5f - direction * 0.4f, end.Outcome == TankBattles.Shared.Combat.ShotOutcome.Ric);
                }
                OnImpact?.Invoke(end, info);
                return;
            }
            // Fallback with no particle library: sphere flashes only.
            if (end.Exploded)
            {
                SpawnFlash(point, _explosion, 0.6f, 3.2f, 0.35f, Vector3.zero, emissive: true);
                SpawnFlash(point, _smoke, 1f, 4.5f, 2.2f, Vector3.up * 1.2f);
            }
            else
            {
                bool pen = end.Outcome == TankBattles.Shared.Combat.ShotOutcome.Pen;
                // Penetrations use the flash material with a light and grow to 0.9; other hits use
                // sparks with no light and grow to 0.6.
                SpawnFlash(point, pen ? _flash : _spark, 0.25f, pen ? 0.9f : 0.6f, 0.12f, Vector3.zero, pen);
                if (end.Target == ShotEndMsg.NoTarget)
                {
                    SpawnFlash(point, _smoke, 0.4f, 1.6f, 0.9f, Vector3.up * 0.5f);
                }
            }
            OnImpact?.Invoke(end, info);
        }


        /// <summary>Marks the world where a shot landed: a crater on ground, a scorch elsewhere.</summary>
        private static void WorldDecal(in ShotEndMsg end, Vector3 point, Vector3 dir, float caliber)
        {
            // First probes 2 units along the travel from 0.6 before the point, then straight down
            // from half a unit above it. With neither hit the collider stays null and no decal is
            // placed.
            Physics.Raycast(point - dir * 0.6f, dir, out RaycastHit hit, 2f, GameLayers.WorldMask);
            if (hit.collider == null)
            {
                Physics.Raycast(point + Vector3.up * 0.5f, Vector3.down, out hit, 2f, GameLayers.WorldMask);
            }
            if (hit.collider == null)
            {
                return;
            }
            // A crater needs a ground collider or a normal with y above 0.8, i.e. within about 37°
            // of straight up; anything else gets a scorch.
            bool crater = VehicleSim.GroundColliders.Contains(hit.collider) || hit.normal.y > 0.8f;
            HitDecals.Spawn(
                crater ? HitDecals.Kind.Crater : HitDecals.Kind.Scorch,
                hit.point,
                hit.normal,
                dir,
                caliber,
                null,
                end.Exploded ? 1f : (crater ? 0.35f : 0.4f));
        }

        private const float DefaultCaliberMm = 85;

        /// <summary>
        /// Creates a built-in sphere under the root and registers it, so Update can animate it and
        /// destroy it once its duration ends.
        /// </summary>
        private void SpawnFlash(Vector3 position, Material material, float startScale, float endScale, float duration, Vector3 drift, bool emissive = false)
        {
            var go = new GameObject("Fx");
            go.transform.SetParent(_root, false);
            go.transform.position = position;
            go.transform.localScale = Vector3.one * startScale;

            go.AddComponent<MeshFilter>().sharedMesh = _sphere;
            MeshRenderer mr = go.AddComponent<MeshRenderer>();
            mr.sharedMaterial = material;
            mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;

            Light light = null;
            if (emissive)
            {
                light = go.AddComponent<Light>();
                light.type = LightType.Point;
                light.color = new Color32(255, 184, 96, 255);
                // The light reaches six times the flash's final size.
                light.range = endScale * 6f;
                light.intensity = 4f;
            }

            _flashes.Add(new Flash
            {
                Transform = go.transform,
                Duration = duration,
                StartScale = startScale,
                EndScale = endScale,
                Drift = drift,
                Light = light,
            });
        }
    }
}
