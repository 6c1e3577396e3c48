/*
 * Holds rules for base capture, ram and fall damage, and a container for one shot's results.
 * BaseCapture keeps per-vehicle contributions keyed by slot. Each Tick, given a vehicle snapshot,
 * adds to or withdraws these and derives Points from their sum, while OnDamaged strips a damaged
 * capturer's share between ticks. Once Captured, only the capture timer advances, and VictoryReady
 * turns true after VictoryDelay seconds. CollisionDamage is stateless arithmetic, and TraceResult
 * is reset with Clear for reuse.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

namespace TankBattles.Shared.Combat
{
    // 基地攻占：非本方车辆在圈内累积贡献，总分封顶 100 即占领；离开者撤回贡献。
    public sealed class BaseCapture
    {
        public const float PointsToCapture = 100f;
        /// <summary>
        /// Caps the combined rate at three tanks' worth; see Tick.
        /// </summary>
        public const float MaxRate = 3f;
        public const float VictoryDelay = 5f;
        public const float EncounterRate = 0.4f;

        public readonly int OwnerTeam;
        public readonly Vector3 Center;
        public readonly float Radius;
        public readonly float RatePerTank;
        public float Points { get; private set; }
        public int Capturers => _contribution.Count;
        public bool Captured { get; private set; }
        public float CapturedFor { get; private set; }
        public int CapturingTeam { get; private set; }
        public bool Paused { get; private set; }
        readonly Dictionary<int, float> _contribution = new Dictionary<int, float>();

        public BaseCapture(int ownerTeam, Vector3 center, float radius, float ratePerTank = 1f)
        { OwnerTeam = ownerTeam; Center = center; Radius = radius; RatePerTank = ratePerTank; }

        /// <summary>
        /// Uses horizontal X/Z distance only, so height does not matter; the boundary counts as
        /// inside.
        /// </summary>
        public bool Inside(Vector3 p) { float dx = p.X - Center.X, dz = p.Z - Center.Z; return dx * dx + dz * dz <= Radius * Radius; }

        // dt 秒；vehicles: (slot,team,pos,alive) 快照。
        public void Tick(float dt, IEnumerable<(int Slot, int Team, Vector3 Pos, bool Alive)> vehicles)
        {
            // After capture, Points and contributions stay frozen and only the timer runs.
            if (Captured) { CapturedFor += dt; return; }
            var inside = new List<(int Slot, int Team)>();
            foreach (var v in vehicles)
                if (v.Alive && v.Team != OwnerTeam && Inside(v.Pos)) inside.Add((v.Slot, v.Team));
            Paused = false;
            // Team 0 marks a neutral base; an owned base is always attacked by the other of teams
            // 1 and 2.
            if (OwnerTeam == 0)
            {
                // 中立点按先踏入者锁定攻方；攻方与其他方同时在场时暂停
                var present = new HashSet<int>();
                foreach (var p in inside) present.Add(p.Team);
                if (CapturingTeam == 0 && present.Count == 1)
                    foreach (var t in present) CapturingTeam = t;
                // If the locked team is absent and another team is alone in the circle, there is
                // no pause. The filter below empties inside, every contribution is dropped,
                // CapturingTeam resets to 0, and the newcomer locks on the next tick.
                if (present.Count > 1 || (present.Count == 1 && !present.Contains(CapturingTeam)))
                {
                    // Returning early also skips the withdrawal step, so contributions and Points
                    // hold steady while the base is contested.
                    Paused = present.Contains(CapturingTeam);
                    if (Paused) return;   // 存在另一方：点数不涨
                }
                inside.RemoveAll(x => x.Team != CapturingTeam);
            }
            else CapturingTeam = OwnerTeam == 1 ? 2 : 1;
            // 离开者撤回贡献
            foreach (int slot in new List<int>(_contribution.Keys))
                if (!inside.Exists(x => x.Slot == slot)) _contribution.Remove(slot);
            // Keys were copied into a list before removal because a Dictionary cannot be modified
            // while it is enumerated.
            if (inside.Count > 0)
            {
                // Each tank earns RatePerTank per second until more than MaxRate tanks share the
                // circle. Example: rate 1 with five tanks gives min(1, 3/5) = 0.6 each, 3 points
                // per second in total.
                float per = Math.Min(RatePerTank, MaxRate * RatePerTank / inside.Count) * dt;
                foreach (var p in inside)
                    _contribution[p.Slot] = (_contribution.TryGetValue(p.Slot, out var c) ? c : 0f) + per;
            }
            float total = 0f;
            foreach (float v in _contribution.Values) total += v;
            // Points is recomputed from the remaining contributions each tick, so withdrawals
            // lower it at once.
            Points = Math.Min(PointsToCapture, total);
            if (OwnerTeam == 0 && _contribution.Count == 0) CapturingTeam = 0;
            if (Points >= PointsToCapture) Captured = true;
        }

        // 攻方车辆受击即撤回贡献
        public float OnDamaged(int slot)
        {
            // Returns the withdrawn amount, or 0 when already captured or when the slot has no
            // contribution.
            if (Captured || !_contribution.TryGetValue(slot, out float c)) return 0f;
            _contribution.Remove(slot);
            return c;
        }

        public IReadOnlyDictionary<int, float> Contributions => _contribution;
        // 封顶后满 5 秒判胜
        public bool VictoryReady => Captured && CapturedFor >= VictoryDelay;
    }

    // 碰撞伤害 / 摔落伤害。
    public static class CollisionDamage
    {
        /// <summary>
        /// Below MinRamSpeed a collision does nothing, and the armor reduction in Ram never exceeds
        /// 60%.
        /// </summary>
        public const float MinRamSpeed = 3f, RamEnergyToDamage = 0.00012f, RamArmorDivisor = 300f;
        // 低于此速度着陆不受摔落伤害
        public const float SafeLandingSpeed = 8f;

        // 返回 (战损A, 战损B)，按质量比分配并按各自装甲缩放
        public static (float A, float B) Ram(float massA, float massB, float vRel, float armorA, float armorB)
        {
            // Example: masses 40000 and 20000 at 5 m/s give energy 0.5·60000·25·0.00012 = 90. A
            // takes 90·(1/3) = 30 and B takes 90·(2/3) = 60, so the lighter vehicle takes more.
            // With armorA 60, A's share is cut by 20% to 24.
            if (vRel < MinRamSpeed) return (0, 0);
            float energy = 0.5f * (massA + massB) * vRel * vRel * RamEnergyToDamage;
            float sum = massA + massB;
            float dA = energy * (1f - massA / sum) * (1f - Math.Min(0.6f, armorA / RamArmorDivisor));
            float dB = energy * (1f - massB / sum) * (1f - Math.Min(0.6f, armorB / RamArmorDivisor));
            return (dA, dB);
        }

        // 摔落伤害：低于安全着陆速度不伤，超出 25 即满额
        public static float Fall(float maxHp, float impactSpeed) =>
            impactSpeed <= SafeLandingSpeed ? 0f : maxHp * Math.Min(1f, (impactSpeed - SafeLandingSpeed) / 25f);
    }

    public sealed class TraceResult
    {
        public ShotOutcome Outcome;
        /// <summary>
        /// Infinity means no contact has been recorded.
        /// </summary>
        public float FirstContactDistance = float.PositiveInfinity;
        public float HpDamage;
        public bool PrimaryPenetrated;
        public readonly List<ShellContact> Contacts = new List<ShellContact>();
        public readonly List<ModuleDamage> ModuleDamages = new List<ModuleDamage>();
        public Vector3? ExplosionPoint;
        public int Ricochets;

        public void Clear()
        {
            // Resets every field and empties both lists, so one instance can be reused across
            // shots.
            Outcome = ShotOutcome.Miss; FirstContactDistance = float.PositiveInfinity;
            HpDamage = 0; PrimaryPenetrated = false; Contacts.Clear(); ModuleDamages.Clear();
            ExplosionPoint = null; Ricochets = 0;
        }
    }
}
