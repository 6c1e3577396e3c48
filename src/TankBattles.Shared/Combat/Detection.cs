/*
 * Turns vehicle definitions and crew skill into camouflage, spotting, view and radio ranges, and
 * tracks on the server which unit can see which enemy. DetectionRules holds only arithmetic with
 * no state. SpotTracker.Update must run each tick with every unit and a line-of-sight callback. It
 * rechecks each enemy pair on a distance-based schedule and stores a "visible until" time per
 * pair. Spotted, VisibleTo and SpottedByTeam then read those times against the Now set by the last
 * Update. Slots index square arrays sized at construction, so each Unit.Slot must be below that
 * count.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using TankBattles.Shared.Content;

namespace TankBattles.Shared.Combat
{
    // 侦测与暴露，以及无线电通讯范围：自动侦测 50 m、最大 445 m、
    // 发现后保持 5–10 s、静止 3 s 后双筒生效。
    // 盟友视野只在无线电范围内共享。
    public static class DetectionRules
    {
        public const float MaxSpotRange = 445f;
        public const float AutoSpotRange = 50f;

        // 发现后保持可见的时间。
        public const float LingerMin = 5f;
        public const float LingerMax = 10f;
        public const float ShotDemaskTime = 5f;
        public const float StillTime = 3f;

        // 隐蔽系数：按移动/静止取车辆基值，乘迷彩训练校正与开火系数，再加环境，钳制在 [0, 1]。
        public static float CamoFactor(VehicleDef def, bool moving, bool shotRecently,
            float camoSkill = 0f, float environment = 0f)
        {
            // Example: CamoStill 0.2 and camoSkill 100 give 0.2 × (0.375 + 0.5) = 0.175. A recent
            // shot with CamoAtShot 0.5 halves that to 0.0875, and environment is then added before
            // clamping.
            float f = (moving ? def.CamoMoving : def.CamoStill) * (0.00375f * camoSkill + 0.5f)
                * (shotRecently ? def.CamoAtShot : 1f) + environment;
            return Math.Min(1f, Math.Max(0f, f));
        }

        // viewRange(camoFactor)，再夹在 [50, 445]。自动侦测 50 m 不受隐蔽影响。
        public static float SpottingRange(float viewRange, float camoFactor)
        {
            // Linear blend: camoFactor 0 keeps the full viewRange and 1 shrinks it to 50 m. For
            // viewRange 400 and camo 0.3: 400 − 350 × 0.3 = 295. Any view range above 445 is
            // capped.
            float r = viewRange - (viewRange - AutoSpotRange) * camoFactor;
            return Math.Min(MaxSpotRange, Math.Max(AutoSpotRange, r));
        }

        // 复核周期：≤150 m 每 0.1 s，≤270 m 每 0.25 s，之外 0.5 s。
        public static float CheckInterval(float distance) =>
            distance <= 150f ? 0.1f : (distance <= 270f ? 0.25f : 0.5f);

        // 无线电通讯：距离在双方半径之和内。
        public static bool InRadioContact(float distance, float radioA, float radioB) =>
            distance <= radioA + radioB;

        /// <summary>
        /// Multiplier for a module's state; any condition other than Damaged or Destroyed counts as
        /// full strength.
        /// </summary>
        public static float ConditionFactor(ModuleCondition c) => c switch
        {
            ModuleCondition.Damaged => 0.5f,
            ModuleCondition.Destroyed => 0.25f,
            _ => 1f,
        };

        // 视野：基值 × 车长系数 × 观察设备状态系数；观察设备受损时加鹰眼加成，静止够久时加双筒。
        public static float ViewRange(VehicleCombatState s, float stillFor = 0f)
        {
            var t = s.Def.Traits;
            var cond = s.Module(ModuleKind.Surveying).Condition;
            float v = s.Def.ViewRangeM *
                      VehicleCombatState.ProgressiveFactor(s.RoleSkill(CrewRoles.Commander)) *
                      ConditionFactor(cond);
            if (t != null)
            {
                // The eagle-eye bonus applies only while the surveying module is not intact,
                // partly offsetting the 0.5 or 0.25 condition penalty.
                if (cond != ModuleCondition.Intact) v *= 1f + t.EagleEyeDamaged;
                // Binoculars give ×1.25 after StillTime seconds stationary, reduced to about
                // ×1.136 when coated optics are also fitted.
                if (t.Binoculars && stillFor >= StillTime) v *= 1.25f / (t.CoatedOptics ? 1.1f : 1f);
            }
            return v;
        }

        // 战斗中遮蔽系数：并入迷彩训练与车辆遮蔽系数；静止够久时伪装网加成。
        public static float CamoFactorInBattle(VehicleDef def, bool moving,
            bool shotRecently, float stillFor)
        {
            // 未加载特性时缺省即 1。
            var t = def.Traits ?? new VehicleTraits();
            float f = CamoFactor(def, moving, shotRecently, t.CamoSkill, 0f) * t.CamoFactor;
            if (t.CamoNet && stillFor >= StillTime) f *= 1.25f;
            return Math.Min(1f, f);
        }

        // 无线电范围：基值 × 报务员系数 × 电台状态系数。
        public static float RadioRange(VehicleCombatState s) =>
            s.Def.RadioRangeM * VehicleCombatState.ProgressiveFactor(s.RoleSkill(CrewRoles.RadioOperator)) *
            ConditionFactor(s.Module(ModuleKind.Radio).Condition);
    }

    // 服务端侦测状态机：每个观察者-目标对独立的可见排程。
    public sealed class SpotTracker
    {
        public sealed class Unit
        {
            public int Slot;
            public int Team;
            public Vector3 Position;
            public bool Alive;
            public float ViewRange;
            public float RadioRange;
            public float CamoFactor;
            public bool Observing;
            public Vector3 AimDirection; // 炮口世界朝向
            public bool DesignatedTarget;
        }

        readonly int _count;
        /// <summary>
        /// All four arrays are indexed [observer slot, target slot], and each direction of a pair
        /// is tracked separately.
        /// </summary>
        readonly float[,] _nextCheck;
        readonly float[,] _visibleUntil;
        readonly bool[,] _condition;   // 上次复核时判定可见
        readonly bool[,] _scheduled;   // 已过（被扰动的）初始排程
        readonly ICombatRandom _rng;

        public SpotTracker(int slots, ICombatRandom rng)
        {
            _count = slots;
            _nextCheck = new float[slots, slots];
            _visibleUntil = new float[slots, slots];
            _condition = new bool[slots, slots];
            _scheduled = new bool[slots, slots];
            _rng = rng;
            // Negative infinity keeps Spotted false for every pair until a check first sees the
            // target.
            for (int o = 0; o < slots; o++)
            for (int t = 0; t < slots; t++)
                _visibleUntil[o, t] = float.NegativeInfinity;
        }

        public float Now { get; private set; }

        // 摄入一次位置/状态快照。同队排除。
        public void Update(float now, IReadOnlyList<Unit> units, Func<Unit, Unit, bool> lineOfSight)
        {
            Now = now;
            for (int i = 0; i < units.Count; i++)
            for (int j = 0; j < units.Count; j++)
            {
                var o = units[i]; var t = units[j];
                if (o.Team == t.Team) continue;
                int oi = o.Slot, ti = t.Slot;
                // 死亡观察者停止新增/重排（已可见目标照常保留）。
                if ((!o.Alive && !o.Observing) || !t.Alive)
                {
                    // A dead, non-observing observer loses sight of a living target through a
                    // linger window instead of instantly.
                    if (_condition[oi, ti] && t.Alive) _visibleUntil[oi, ti] = now + Linger();
                    _condition[oi, ti] = false;
                    continue;
                }
                // Between scheduled checks the pair keeps its last decision and its visibility
                // time.
                if (now < _nextCheck[oi, ti]) continue;
                float d = Vector3.Distance(o.Position, t.Position);
                float interval = DetectionRules.CheckInterval(d);
                if (!_scheduled[oi, ti])
                {
                    // 初始排程按槽位交错扰动。
                    _scheduled[oi, ti] = true;
                    // Phase spreads first checks across 1/16 to 16/16 of the interval. For slots 1
                    // and 2: (7 + 26) % 16 + 1 = 2, so 2/16 of 0.1 s = 0.0125 s.
                    interval *= Phase(oi, ti);
                }
                _nextCheck[oi, ti] = now + interval;
                bool visNow;
                if (d <= DetectionRules.AutoSpotRange) visNow = true; // ≤50 m 无视线与隐蔽
                else if (d > DetectionRules.MaxSpotRange) visNow = false;
                else
                    visNow = d <= DetectionRules.SpottingRange(o.ViewRange, t.CamoFactor) &&
                             lineOfSight(o, t);

                // While seen, infinity keeps Spotted true until a later check fails.
                if (visNow) _visibleUntil[oi, ti] = float.PositiveInfinity;
                else if (_condition[oi, ti])
                {
                    _visibleUntil[oi, ti] = now + Linger();
                    // The 0.5 squared-length test ensures the aim vector is non-zero before
                    // Normalize. The dot product against cos 10° (about 0.985) accepts targets
                    // within 10° of the barrel.
                    if (o.DesignatedTarget && o.AimDirection.LengthSquared() > 0.5f &&
                        Vector3.Dot(Vector3.Normalize(t.Position - o.Position),
                            Vector3.Normalize(o.AimDirection)) >= (float)Math.Cos(10.0 * Math.PI / 180.0))
                        // 瞄准方向偏差 <10° 的指定目标多保持 2 s
                        _visibleUntil[oi, ti] += 2f;
                }
                _condition[oi, ti] = visNow;
            }
        }

        /// <summary>
        /// Random hold time between LingerMin and LingerMax; for example, Next01 returning 0.4
        /// gives 5 + 5 × 0.4 = 7 s.
        /// </summary>
        float Linger() => DetectionRules.LingerMin + (DetectionRules.LingerMax - DetectionRules.LingerMin) * _rng.Next01();

        static float Phase(int obs, int target) =>
            ((obs * 7 + target * 13) % 16 + 1) / 16f;

        /// <summary>
        /// Compares against the time of the most recent Update, not the wall clock.
        /// </summary>
        public bool Spotted(int observer, int target) => Now <= _visibleUntil[observer, target];

        // 某接收方视角下，目标坐标/状态是否应同步（同队一律同步；敌方经无线电范围内的队友中转）。
        public bool VisibleTo(IReadOnlyList<Unit> units, Unit recipient, Unit target)
        {
            // Teammates and dead targets are always sent to the recipient.
            if (target.Team == recipient.Team || !target.Alive) return true;
            if (Spotted(recipient.Slot, target.Slot)) return true;
            foreach (var u in units)
            {
                // Only other teammates can relay, and dead ones only while still observing.
                if (u.Team != recipient.Team || u.Slot == recipient.Slot) continue;
                if (!u.Alive && !u.Observing) continue;
                // A relay counts only when that teammate is within radio contact of the recipient
                // itself.
                if (InContact(recipient, u) && Spotted(u.Slot, target.Slot)) return true;
            }
            return false;
        }

        // 目标是否被该队任一成员发现。
        public bool SpottedByTeam(IReadOnlyList<Unit> units, int team, Unit target)
        {
            // Unlike VisibleTo, this ignores radio range and includes dead team members.
            foreach (var u in units)
                if (u.Team == team && Spotted(u.Slot, target.Slot)) return true;
            return false;
        }

        /// <summary>
        /// Contact holds when the distance is within the sum of both radio ranges; for example, 300
        /// m and 250 m reach 550 m.
        /// </summary>
        public static bool InContact(Unit a, Unit b) =>
            DetectionRules.InRadioContact(Vector3.Distance(a.Position, b.Position), a.RadioRange, b.RadioRange);
    }
}
