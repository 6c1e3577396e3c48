using System;
using System.Collections.Generic;
using TankBattles.Simulation;
using TankBattles.Shared.Combat;
using UnityEngine;

namespace TankBattles.Server
{
    /// <summary>
    /// Owns the spotting system's clock. Each update it copies every vehicle's state into its spotting unit, computes
    /// the view and radio ranges, and steps the tracker, so the tracker's answers are the same for every recipient
    /// within a tick. Line of sight is answered with raycasts against per-tick cached vehicle geometry.
    /// </summary>
    public sealed class SpottingSystem
    {
        public const int TicksPerUpdate = 1;
        const float StillSpeed = 0.3f; // same thresholds the firing code uses

        readonly IReadOnlyList<ServerCombat.Combatant> _combatants;
        public readonly SpotTracker Tracker;
        float _now;
        float _lastUpdate;
        readonly float[] _stillFor;

        public float StillFor(int slot) => _stillFor[slot];

        public IReadOnlyList<SpotTracker.Unit> Units => _units;

        readonly List<SpotTracker.Unit> _units = new List<SpotTracker.Unit>();
        readonly Func<SpotTracker.Unit, SpotTracker.Unit, bool> _lineOfSight;

        public SpottingSystem(IReadOnlyList<ServerCombat.Combatant> combatants, ICombatRandom rng)
        {
            _combatants = combatants;
            foreach (var c in combatants)
                _units.Add(new SpotTracker.Unit { Slot = c.Slot, Team = c.Team });
            Tracker = new SpotTracker(combatants.Count, rng);
            _stillFor = new float[combatants.Count];
            _deathTime = new float[combatants.Count];
            Aim = new Vector3[combatants.Count];
            _boost = new float[combatants.Count];
            _lineOfSight = LineOfSight;
            for (int i = 0; i < _deathTime.Length; i++) _deathTime[i] = float.PositiveInfinity;
        }
        readonly float[] _deathTime;

        /// <summary>
        /// Aim points per slot, set by the caller; each unit's aim direction is taken from these.
        /// </summary>
        public readonly Vector3[] Aim;
        readonly float[] _boost;

        public void Update(float now)
        {
            float dt = Mathf.Max(0f, now - _lastUpdate);
            _lastUpdate = now;
            _now = now;

            for (int i = 0; i < _combatants.Count; i++)
            {
                var c = _combatants[i];
                var u = _units[i];
                var v = c.Vehicle;
                var traits = v.Def.Traits;
                u.Position = MathConversions.ToNumerics(v.State.Position);
                u.Alive = !c.State.IsDestroyed;

                if (c.State.IsDestroyed && float.IsPositiveInfinity(_deathTime[i])) _deathTime[i] = now;
                u.Observing = c.State.IsDestroyed && traits != null && traits.LastDitch && now - _deathTime[i] < 2f;

                bool moving = v.State.Velocity.magnitude > StillSpeed ||
                              Mathf.Abs(v.State.AngularVelocity.y) * Mathf.Rad2Deg > 1f;
                _stillFor[i] = moving ? 0f : _stillFor[i] + dt;

                u.ViewRange = DetectionRules.ViewRange(c.State, _stillFor[i]);
                u.RadioRange = DetectionRules.RadioRange(c.State);
                bool recentShot = now - c.LastShotTime < 5f;
                u.CamoFactor = DetectionRules.CamoFactorInBattle(c.Vehicle.Def, moving, recentShot, _stillFor[i]);
                u.DesignatedTarget = traits != null && traits.DesignatedTarget;
                var aim = Aim[i] - v.State.Position;
                u.AimDirection = aim.sqrMagnitude > 1f ? MathConversions.ToNumerics(aim.normalized) : System.Numerics.Vector3.Zero;
            }

            // Relayed radio: allied tanks within a relaying tank's radio range get their own range extended.
            // Uses the unboosted range so the effect is a single extra hop, not a chain.
            var boost = _boost;
            Array.Clear(boost, 0, boost.Length);
            for (int a = 0; a < _units.Count; a++)
            {
                float relay = _combatants[a].Vehicle.Def.Traits?.Relaying ?? 0f;
                if (relay <= 0f) continue;
                var ru = _units[a];
                if (!ru.Alive) continue;
                for (int b = 0; b < _units.Count; b++)
                {
                    if (b == a || _units[b].Team != ru.Team) continue;
                    if (System.Numerics.Vector3.Distance(ru.Position, _units[b].Position) > ru.RadioRange) continue;
                    if (relay > boost[b]) boost[b] = relay;
                }
            }
            for (int b = 0; b < _units.Count; b++)
                _units[b].RadioRange *= 1f + boost[b];

            _stamp++; // new geometry; last tick's cached rays are no longer valid
            Tracker.Update(now, _units, _lineOfSight);
        }

        public SpotTracker.Unit UnitOf(byte slot) => _units[slot];
        public bool VisibleTo(byte recipient, byte target) => Tracker.VisibleTo(_units, _units[recipient], _units[target]);
        public bool InContact(byte a, byte b) => SpotTracker.InContact(_units[a], _units[b]);

        // -------------------------------------------------------------------------------------
        // Line of sight
        // -------------------------------------------------------------------------------------
        //
        // The fixed geometry of a vehicle is captured once a tick, whichever observer asks first.
        //
        // Each pair tests eyes in order: turret top, mantlet, then the two roof corners nearest the target. The corner
        // farthest from the target is skipped.
        //
        // The remembered eye and point for each pair are tried first: the pair that saw the target last time will
        // usually still see them.

        /// <summary>
        /// How many rays the line of sight queries have cast in total.
        /// </summary>
        public long RayCount { get; private set; }

        /// <summary>An explicit line of sight query between two slots, against current geometry.</summary>
        public bool HasLineOfSight(byte observer, byte target)
        {
            _stamp++; // an explicit query wants current geometry, not last tick's cache
            return LineOfSight(_units[observer], _units[target]);
        }

        Cache CacheOf(int slot)
        {
            _cache ??= new Cache[_combatants.Count];
            ref var slotRef = ref _cache[slot];
            var c = slotRef ??= new Cache();
            if (c.Stamp == _stamp) return c;
            c.Stamp = _stamp;
            c.CornerChecked = c.CornerFree = 0;

            var v = _combatants[slot].Vehicle;
            var g = v.Geometry;
            var s = v.State;
            float highY = (g.Layout.SponsonY + g.Layout.RoofY) * 0.5f;
            float dx = g.HullHalfExtents.x * PointInset;
            float dz = g.HullHalfExtents.z * PointInset;
            var towerRot = s.Rotation * Quaternion.Euler(0f, s.TurretYaw, 0f);
            var pivot = s.Position + s.Rotation * g.TurretPivot;
            var center = pivot + Vector3.up * (g.TurretHeight * 0.5f);
            c.TurretTop = TurretTop(v);
            c.Mantlet = Mantlet(v);
            var p = c.Points;
            p[0] = c.TurretTop;
            p[1] = c.Mantlet;
            p[2] = center + towerRot * Vector3.left * g.TurretRadius;
            p[3] = center + towerRot * Vector3.right * g.TurretRadius;
            p[4] = s.Position + s.Rotation * new Vector3(0f, highY, g.Length * 0.5f);
            p[5] = s.Position + s.Rotation * new Vector3(0f, highY, -g.Length * 0.5f);
            p[6] = s.Position + s.Rotation * new Vector3(-dx, highY, dz);
            p[7] = s.Position + s.Rotation * new Vector3(dx, highY, dz);
            p[8] = s.Position + s.Rotation * new Vector3(-dx, highY, -dz);
            p[9] = s.Position + s.Rotation * new Vector3(dx, highY, -dz);

            // The roof corners, walked inward.
            float ey = g.Layout.RoofY;
            float ex = g.HullHalfExtents.x * EyeInset;
            float ez = g.HullHalfExtents.z * EyeInset;
            c.Corners[0] = s.Position + s.Rotation * new Vector3(-ex, ey,  ez);
            c.Corners[1] = s.Position + s.Rotation * new Vector3( ex, ey,  ez);
            c.Corners[2] = s.Position + s.Rotation * new Vector3(-ex, ey, -ez);
            c.Corners[3] = s.Position + s.Rotation * new Vector3( ex, ey, -ez);
            return c;
        }

        const int Occluders = GameLayers.WorldMask;
        int _stamp;

        bool Blocked(Vector3 from, Vector3 to)
        {
            RayCount++;
            return Physics.Linecast(from, to, Occluders, QueryTriggerInteraction.Ignore);
        }

        bool CornerUsable(Cache c, int corner)
        {
            int bit = 1 << corner;
            if ((c.CornerChecked & bit) == 0)
            {
                c.CornerChecked |= bit;
                if (!Blocked(c.TurretTop, c.Corners[corner])) c.CornerFree |= bit;
            }
            return (c.CornerFree & bit) != 0;
        }

        /// <summary>
        /// The two corners closest to the target in the observer's frame.
        /// </summary>
        static void PickCorners(SimVehicle observer, Vector3 target, out int nearest, out int second)
        {
            var local = Quaternion.Inverse(observer.State.Rotation) * (target - observer.State.Position);
            var g = observer.Geometry;
            bool right = local.x >= 0f, front = local.z >= 0f;
            nearest = (front ? 0 : 2) + (right ? 1 : 0);
            second = Mathf.Abs(local.z) * g.HullHalfExtents.z >= Mathf.Abs(local.x) * g.HullHalfExtents.x
                ? (front ? 0 : 2) + (right ? 0 : 1)
                : (front ? 2 : 0) + (right ? 1 : 0);
        }

        bool Eye(Cache c, int eye, int nearest, int second, out Vector3 from)
        {
            switch (eye)
            {
                case 0:
                    from = c.TurretTop;
                    return true;
                case 1:
                    from = c.Mantlet;
                    return true;
                default:
                    int corner = eye == 2 ? nearest : second;
                    from = c.Corners[corner];
                    return CornerUsable(c, corner);
            }
        }

        bool LineOfSight(SpotTracker.Unit observerUnit, SpotTracker.Unit targetUnit)
        {
            int o = observerUnit.Slot, t = targetUnit.Slot;
            _lastPair ??= NewPairs(_combatants.Count);
            var co = CacheOf(o);
            var ct = CacheOf(t);
            PickCorners(_combatants[o].Vehicle, _combatants[t].Vehicle.State.Position, out int nearest, out int second);
            int last = _lastPair[o, t];

            if (last >= 0 && Eye(co, last / PointCount, nearest, second, out var from)
                && !Blocked(from, ct.Points[last % PointCount])) return true;

            // Turret top, then mantlet, then the nearest corner, then the second corner.
            for (int e = 0; e < EyeCount; e++)
            {
                if (!Eye(co, e, nearest, second, out var src)) continue;
                for (int p = 0; p < PointCount; p++)
                {
                    if (e * PointCount + p == last) continue; // just tried
                    if (!Blocked(src, ct.Points[p]))
                    {
                        _lastPair[o, t] = (sbyte)(e * PointCount + p);
                        return true;
                    }
                }
            }
            return false;
        }

        static sbyte[,] NewPairs(int n)
        {
            var a = new sbyte[n, n];
            for (int i = 0; i < n; i++)
                for (int j = 0; j < n; j++) a[i, j] = -1;
            return a;
        }

        static Vector3 TurretTop(SimVehicle v) =>
            v.State.Position + v.State.Rotation * (v.Geometry.TurretPivot + Vector3.up * v.Geometry.TurretHeight);

        static Vector3 Mantlet(SimVehicle v)
        {
            v.Sim.GunPose(ref v.State, out var gunPos, out var gunDir);
            return gunPos + gunDir * 0.4f;
        }

        // -------------------------------------------------------------------------------------
        // Geometry cache
        // -------------------------------------------------------------------------------------

        sealed class Cache
        {
            public int Stamp = -1;
            public Vector3[] Points;
            public Vector3 TurretTop;
            public Vector3 Mantlet;
            public Vector3[] Corners;
            public int CornerChecked;
            public int CornerFree;
            public Cache()
            {
                Points = new Vector3[PointCount];
                Corners = new Vector3[4];
            }
        }

        Cache[] _cache;
        sbyte[,] _lastPair;

        const int EyeCount = 4;
        const int PointCount = 10;
        const float EyeInset = 0.9f;      // walked in from the corner towards the centre
        const float PointInset = 0.98f;   // skirts just inside the bounding box
    }
}
