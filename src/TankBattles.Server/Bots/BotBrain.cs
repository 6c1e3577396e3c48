using System;
using System.Collections.Generic;
using TankBattles.Shared.Battle;
using TankBattles.Shared.Combat;
using TankBattles.Shared.Content;
using TankBattles.Shared.Protocol;
using TankBattles.Simulation;
using UnityEngine;

namespace TankBattles.Server.Bots
{
    /// <summary>One bot's decisions for its whole match. Lives on the server — clients only see
    /// the resulting inputs, exactly like a human client's.
    ///
    /// Every <see cref="DecisionEveryTicks"/> it re-decides WHAT to do (engage, push to a target,
    /// head for a base, take a lane); every tick it aims, and drives while the battle runs.</summary>
    public sealed partial class BotBrain
    {
        /// <summary>How often goals are re-decided.</summary>
        public const int DecisionEveryTicks = 10;
        const int FieldLookCells = 40; // cells a goal's direction field is sampled ahead over
        const float ChaseRange = 220f;
        const float ChaseOnLane = 110f;
        const float ArriveRadius = 6f;
        const float StuckSpeed = 0.7f, StuckAfter = 1.6f;

        public readonly byte Slot;
        public readonly int Team;
        public readonly float Skill;                    // 0–1
        readonly System.Random _rng;
        uint _seq;

        byte _shell;                                     // chosen by ChooseShell, re-chosen on reload or when out of it
        bool _shellInit;
        int _target = -1;
        float _targetSince;                              // Quick peek first — see Decide()
        float _alignedSince = -1f;
        bool _targetClear;                               // line of fire open on the current pick (updated each decision)
        Vector3 _aimError;                               // per-bot aim error
        float _aimErrorUntil;
        float _leadError;                                // fraction of lead time guessed wrong (rolled per target)
        BotMap.Lane _lane;

        // current path and the goal it leads to
        readonly List<Vector3> _path = new List<Vector3>();
        Vector3 _goalPoint;
        float _enemyPathAt = -10f;                       // last enemy-goal A*, so a slow target isn't re-solved every decision
        Vector3 _enemyPathGoal;
        float _sidestepAt = -10f;
        int _pathIndex;
        public System.Func<bool> PathBudget;             // one shared A* per server tick
        Vector3 _steerPoint;
        bool _hasSteer;
        float _stuckTime;
        float _unstuckUntil;
        int _unstuckThrottle, _unstuckSteer;

        int _stuckCount;
        float _stuckWindowStart;
        float _detourUntil;
        float _yieldTime;
        float _noShotTime;
        float _ignoreEnemyUntil;
        readonly List<(float distance, int slot)> _near = new List<(float distance, int slot)>(); // enemies in range, nearest first, refreshed in Decide()
        bool _willRepair;
        float _trackBrokenAt = -1f, _crewHurtAt = -1f;
        float _fireAt = -1f;

        InputCommand _last;    // previous tick's inputs
        string _why = "";                                // per-tick selector note (diagnostics)

        public GoalKind Goal { get; private set; }
        public int Target => _target;
        public int StuckCount => _stuckCount;
        public Vector3 SteerPoint => _steerPoint;
        public IReadOnlyList<Vector3> Path => _path;

        public string Describe() =>
            $"{Goal}{(_target >= 0 ? $" t{_target}{(_targetClear ? "" : "?")}" : "")} path {_pathIndex}/{_path.Count} thr {_last.Throttle} st {_last.Steer}{(_why.Length > 0 ? " " + _why : "")}";

        public BotBrain(byte slot, int team, float skill, int seed)
        {
            Slot = slot;
            Team = team;
            Skill = Mathf.Clamp01(skill);
            _rng = new System.Random(seed);
        }

        float Lerp(float worst, float best) => Mathf.Lerp(worst, best, Skill);

        float Rand() => (float)_rng.NextDouble();
        float Gauss()
        {
            double u1 = 1.0 - _rng.NextDouble(), u0 = _rng.NextDouble();
            return (float)(Math.Sqrt(-2.0 * Math.Log(u1)) * Math.Cos(2.0 * Math.PI * u0));
        }

        // ---------------------------------------------------------------- Think
        public InputCommand Think(uint tick, float now, ServerCombat.Combatant me,
            IBotSenses senses, BotMap map, bool battleActive)
        {
            var input = new InputCommand { Seq = ++_seq };
            var state = me.State;
            if (!_shellInit)
            {
                _shell = (byte)Mathf.Max(0, state.SelectedShell);
                _shellInit = true;
            }
            input.Shell = _shell;
            var v = me.Vehicle;
            Vector3 myPos = v.State.Position;

            if (state.IsDestroyed)
            {
                // the sim ignores inputs of a destroyed vehicle anyway — keep the command neutral
                input.AimPoint = MathConversions.ToNumerics(myPos + v.State.Rotation * new Vector3(0f, 2f, 100f));
                return input;
            }

            // Per-slot phase: bots are not all re-decided on the same tick.
            if ((tick + Slot) % DecisionEveryTicks == 0) Decide(now, me, senses, map, battleActive);

            if (!AimAndFire(now, me, senses, ref input, battleActive))
                input.AimPoint = MathConversions.ToNumerics(DefaultAim(v));
            if (battleActive)
            {
                _why = "";
                Drive(now, me, senses, map, ref input);
                UseConsumables(now, state, ref input);
            }
            _last = input;
            return input;
        }

        void Decide(float now, ServerCombat.Combatant me, IBotSenses senses, BotMap map, bool battleActive)
        {
            Vector3 myPos = me.Vehicle.State.Position;
            // the gun POSE, not the hull's: the range/LOS below are those of the shot the bot fires
            me.Vehicle.Sim.GunPose(in me.Vehicle.State, out Vector3 gun, out Vector3 gunDir);
            // target pick: the three nearest living enemies in range, scored by distance — the
            // current target and an open line of fire both weigh in a contact's favour
            _near.Clear();
            for (int i = 0; i < senses.SlotCount; i++)
            {
                if (i == Slot || senses.TeamOf((byte)i) == Team) continue;
                if (!senses.TryGet(Slot, (byte)i, out var c) || !c.Alive) continue;
                float d = Vector3.Distance(myPos, c.Position);
                if (d <= 495f) _near.Add((d, i));
            }
            _near.Sort((a, b) => a.distance.CompareTo(b.distance));
            int target = -1; float targetScore = float.PositiveInfinity; bool targetLos = false;
            for (int k = 0; k < _near.Count && k < 3; k++)
            {
                var (d, o) = _near[k];
                senses.TryGet(Slot, (byte)o, out var c);
                Vector3 aim = c.Position + Vector3.up * 1.4f;
                bool los = senses.ClearShot(gun, aim) && !VehicleInLine(gun, aim, senses, o);
                float score = d * (o == _target ? 0.7f : 1f) * (los ? 0.5f : 1f);
                if (score < targetScore) { targetScore = score; target = o; targetLos = los; }
            }
            if (target != _target)
            {
                _target = target;
                _targetSince = now + Lerp(1.3f, 0.25f) * (0.7f + 0.6f * Rand()); // quick peek
                _alignedSince = -1f;                      // the deliberate aim starts for the new target
                _leadError = Gauss() * Lerp(0.3f, 0.04f); // some bots lead better than others
            }
            _targetClear = target >= 0 && targetLos;
            // a target without a line of fire for too long is ignored for a while
            _noShotTime = target >= 0 && !targetLos ? _noShotTime + DecisionEveryTicks * TickDt : 0f;
            if (_noShotTime > 15f) { _noShotTime = 0f; _ignoreEnemyUntil = now + 15f; }

            if (!battleActive || map == null || map.Nav == null) return;

            // a detour runs until it's walked out or out of patience
            if (Goal == GoalKind.Detour)
            {
                if (now < _detourUntil && _pathIndex < _path.Count - 1) { UpdateSteerPoint(me.Vehicle.State.Position, map.Nav); return; }
                Goal = GoalKind.None;
                _enemyPathAt = -10f;                     // force a fresh chase route after the sidestep
            }

            ChooseGoal(now, me, senses, map);
            PlanPath(now, me, map);
        }

        void ChooseGoal(float now, ServerCombat.Combatant me, IBotSenses senses, BotMap map)
        {
            Vector3 myPos = me.Vehicle.State.Position;
            BotMap.Base ourBase = null, enemyBase = null;
            foreach (var b in map.Bases) if (b.Team == Team) ourBase = b; else enemyBase = b;
            // assault: team 1 defends its own base
            bool objective = map.Mode == BattleModes.Assault && Team == 1;

            if (_target >= 0 && senses.TryGet(Slot, (byte)_target, out var target))
            {
                float d = Vector3.Distance(myPos, target.Position);
                float wantRange = PreferredRange(me.Vehicle.Def);
                // too close without a shot — sidestep briefly
                if (d < 45f && !_targetClear && map.Nav != null && now - _sidestepAt > 6f)
                {
                    _sidestepAt = now;
                    Detour(now, me.Vehicle.State, map.Nav, 12f);
                    _detourUntil = now + 3f;
                    return;
                }
                if (d <= wantRange && _targetClear) { Goal = GoalKind.Hold; return; }
                float chase = _lane != null ? ChaseOnLane : ChaseRange;
                if (d < chase && now >= _ignoreEnemyUntil) { Goal = GoalKind.Enemy; _goalPoint = target.Position; return; }
            }
            // somebody capturing our base nearby: we ARE the base defence
            if (ourBase != null && ourBase.CapturingTeam != 0 && ourBase.CapturingTeam != Team
                && Vector3.Distance(myPos, ourBase.Center) < 250f)
            { Goal = GoalKind.Base; _goalPoint = ourBase.Center; return; }
            if (objective && ourBase != null)
            {
                Goal = GoalKind.Base;
                _goalPoint = ourBase.Center;
                return;
            }

            if (_lane == null && Goal == GoalKind.None)
                _lane = PickLane(map);

            // lane: push to the lane's pivot until you arrive
            if (_lane != null && Goal != GoalKind.Base)
            {
                if (Flat(myPos - _lane.Point).magnitude < 30f) _lane = null;
                else { Goal = GoalKind.Lane; _goalPoint = _lane.Point; return; }
            }

            // fallback: push to the enemy base
            if (enemyBase != null) { Goal = GoalKind.Base; _goalPoint = enemyBase.Center; return; }

            Goal = GoalKind.Hold;
        }

        BotMap.Lane PickLane(BotMap map)
        {
            int count = 0;
            foreach (var l in map.Lanes) if (l.Team == Team) count++;
            if (count == 0) return null;
            int pick = Slot % count;
            foreach (var l in map.Lanes)
                if (l.Team == Team && pick-- == 0) return l;
            return null;
        }

        static float PreferredRange(VehicleDef def) =>
            Catalog.FindVehicle(def.Id)?.Class switch { VehicleClass.Tank => 260f, VehicleClass.Heavy => 160f, _ => ChaseRange };

        void PlanPath(float now, ServerCombat.Combatant me, BotMap map)
        {
            Vector3 myPos = me.Vehicle.State.Position;
            NavGrid nav = map.Nav;
            switch (Goal)
            {
                case GoalKind.Lane:
                    nav.FollowField(_lane.Field, myPos, _path, FieldLookCells);
                    _pathIndex = 0;
                    break;
                case GoalKind.Base:
                    BotMap.Base goalBase = null;
                    foreach (var b in map.Bases) if (Flat(b.Center - _goalPoint).sqrMagnitude < 1f) goalBase = b;
                    if (goalBase?.Field == null) break;
                    if (Flat(myPos - goalBase.Center).magnitude < goalBase.Radius * 0.55f) { _path.Clear(); break; }
                    nav.FollowField(goalBase.Field, myPos, _path, FieldLookCells);
                    _pathIndex = 0;
                    break;
                case GoalKind.Enemy:
                    // re-solve only when the goal drifted or the last route is stale
                    float goalDrift = Flat(_enemyPathGoal - _goalPoint).magnitude;
                    if (now - _enemyPathAt < 2f && goalDrift < 20f && _path.Count > 0) break;
                    if (PathBudget != null && !PathBudget()) break;
                    nav.FindPath(myPos, _goalPoint, _path, 4000);
                    _pathIndex = 0;
                    _enemyPathAt = now;
                    _enemyPathGoal = _goalPoint;
                    break;
                case GoalKind.Detour:
                    break;
                default:
                    _path.Clear();
                    break;
            }
            UpdateSteerPoint(myPos, nav);
        }

        /// <summary>Advance along the path past reached cells; steer at the farthest later cell
        /// that a straight walk still reaches (string-pull).</summary>
        void UpdateSteerPoint(Vector3 pos, NavGrid nav)
        {
            _hasSteer = false;
            if (_path.Count == 0) return;
            while (_pathIndex < _path.Count - 1)
            {
                Vector3 toCell = Flat(_path[_pathIndex] - pos);
                if (toCell.magnitude < ArriveRadius) _pathIndex++;
                else break;
            }
            int far = _pathIndex;
            for (int i = _pathIndex + 1; i < _path.Count; i++)
            {
                if ((Flat(_path[i] - pos)).magnitude >= 45f) break;
                if (nav.StraightLine(pos, _path[i], 1)) far = i;
            }
            _steerPoint = _path[far];
            _hasSteer = true;
        }

        /// <summary>Head for a random point a few grid cells away (and re-path there).</summary>
        void Detour(float now, in VehicleState s, NavGrid nav, float distance)
        {
            float yaw = Rand() * 360f;
            Vector3 target = s.Position + Quaternion.Euler(0f, yaw, 0f) * Vector3.forward * (distance + Rand() * distance);
            if (!nav.FindPath(s.Position, target, _path, 1500)) return;
            _pathIndex = 0;
            Goal = GoalKind.Detour;
            _detourUntil = now + 8f;
            UpdateSteerPoint(s.Position, nav);
        }

        /// <summary>Is a teammate or a wreck standing in this gun's line of fire?</summary>
        bool VehicleInLine(Vector3 from, Vector3 to, IBotSenses senses, int target)
        {
            Vector3 dir = to - from;
            float length = dir.magnitude;
            if (length < 0.1f) return false;
            dir /= length;
            for (int i = 0; i < senses.SlotCount; i++)
            {
                if (i == Slot || i == target) continue;
                if (!senses.TryGet(Slot, (byte)i, out var c)) continue;
                if (c.Alive && c.Team != Team) continue;
                Vector3 center = c.Position + Vector3.up * 1.2f;
                float along = Vector3.Dot(center - from, dir);
                if (along < 0f || along > length + c.Radius) continue;
                if ((from + dir * along - center).magnitude < c.Radius + 0.6f) return true;
            }
            return false;
        }

        void ChooseShell(VehicleCombatState state, in BotContact target, float distance)
        {
            var shells = state.Def.Gun?.Shells;
            if (shells == null || shells.Length == 0) return;
            bool justReloaded = state.LoadedShell < 0 && state.ReloadLeft > state.ReloadTotal - 0.4f;
            bool armed = state.Ammo[_shell] > 0 || state.LoadedShell == _shell;
            if (!justReloaded && armed) return;

            // target thickness: the upper front, or the turret front at 80 %, whichever is thicker
            var armor = target.Def?.Armor;
            float plate = armor == null ? 50f : Mathf.Max(armor.UpperFront.Thickness, armor.TurretFront.Thickness * 0.8f);
            int armorPiercing = -1, apcrOrHeat = -1, explosive = -1;
            for (int i = 0; i < shells.Length; i++)
            {
                if (state.Ammo[i] <= 0) continue;
                switch (shells[i].Kind)
                {
                    case ShellKind.ArmorPiercing: if (armorPiercing < 0 || !shells[i].Gold) armorPiercing = i; break;
                    case ShellKind.Undercaliber: case ShellKind.HighExplosiveAntiTank: apcrOrHeat = i; break;
                    case ShellKind.HighExplosive: explosive = i; break;
                }
            }
            int pick = armorPiercing >= 0 ? armorPiercing : apcrOrHeat >= 0 ? apcrOrHeat : explosive;
            if (armorPiercing >= 0 && CombatRules.PenetrationAt(shells[armorPiercing], distance) < plate * 1.1f)
            {
                // the armour-piercing shell can't beat this plate: a penetrating cheaper shell for
                // skilled bots, else a large-calibre HE shell
                if (apcrOrHeat >= 0 && Skill > 0.5f && CombatRules.PenetrationAt(shells[apcrOrHeat], distance) > plate) pick = apcrOrHeat;
                else if (explosive >= 0 && shells[explosive].CaliberMm >= 100f) pick = explosive;
            }
            if (pick >= 0) _shell = (byte)pick;
        }

        /// <summary>Default point to aim: 100 u out along the steering direction, or straight
        /// ahead of the hull when there is none.</summary>
        Vector3 DefaultAim(SimVehicle v)
        {
            Vector3 fwd = _hasSteer ? Flat(_steerPoint - v.State.Position) : Vector3.zero;
            if (fwd.sqrMagnitude < 4f) fwd = v.State.Rotation * Vector3.forward;
            return v.State.Position + fwd.normalized * 100f + Vector3.up * 2f;
        }

        /// <summary>Input flag of the first unused consumable slot holding either kind.</summary>
        static InputFlags SlotFlag(VehicleCombatState state, ConsumableKind kind, ConsumableKind alternative)
        {
            for (int i = 0; i < state.Consumables.Length; i++)
            {
                var consumable = state.Consumables[i];
                if (consumable == null || consumable.Used) continue;
                if (consumable.Def.Kind != kind && consumable.Def.Kind != alternative) continue;
                return i switch
                {
                    0 => InputFlags.Consumable1,
                    1 => InputFlags.Consumable2,
                    _ => InputFlags.Consumable3,
                };
            }
            return InputFlags.None;
        }

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0f, v.z);

        static float SignedAngle(in VehicleState s, Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(s.Rotation) * (point - s.Position);
            return Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
        }

        public enum GoalKind
        {
            None = 0,
            Lane = 1,
            Base = 2,
            Enemy = 3,
            Hold = 4,
            Detour = 5,
        }
    }
}
