using System;
using System.Numerics;
using TankBattles.Shared.Content;

namespace TankBattles.Shared.Combat
{
    public static class ShotPath
    {
        /// <summary>Trace length past the contact: ten calibres plus 5 cm.</summary>
        public static float HitTraceLength(float contactDistance, ShellDef shell)
            => contactDistance + CombatRules.CalibersAfterContact * shell.CaliberMm / 1000f + 0.05f;

        public sealed class NoCrits : ICombatRandom
        {
            public static readonly NoCrits Instance = new NoCrits();
            public float Next01() => 0.9999f; // >= HitChance → no crit
            public float NextGaussian() => 0f;
        }

        /// <summary>
        /// Distance to the first armour contact along the ray (bounded); +Inf if nothing was contacted.
        /// </summary>
        public static float FirstContact(ArmorModel model, in VehiclePose pose,
            Vector3 p0, Vector3 dir, float length,
            ShellDef shell, TraceResult probe)
        {
            ShellTracer.Trace(model, pose, p0, dir, length, shell,
                shell.Pen100, 1f, NoCrits.Instance, probe, 0f);
            return probe.Contacts.Count > 0 ? probe.FirstContactDistance : float.PositiveInfinity;
        }

        /// <summary>
        /// p(pen): binary search for the smallest penetration multiplier in
        /// [1−half, 1+half] that still penetrates, assuming a uniform spread.
        /// </summary>
        public static float PenetrationChance(ArmorModel model, in VehiclePose pose,
            Vector3 p0, Vector3 dir, float contactDistance, float travelled,
            ShellDef shell, TraceResult scratch)
        {
            float basePenetration = CombatRules.PenetrationAt(shell, travelled + contactDistance);
            float trace = HitTraceLength(contactDistance, shell);
            const float half = CombatRules.PenetrationRandom;   // [×0.75, ×1.25]

            float lo = 1f - half, hi = 1f + half;
            if (!Penetrates(model, pose, p0, dir, trace, shell, basePenetration * hi, scratch))
                return 0f;                              // even at max — no
            if (Penetrates(model, pose, p0, dir, trace, shell, basePenetration * lo, scratch))
                return 1f;                              // even at min — yes
            for (int s = 0; s < 12; s++)
            {
                float mid = (lo + hi) * 0.5f;
                if (Penetrates(model, pose, p0, dir, trace, shell, basePenetration * mid, scratch))
                    hi = mid;
                else
                    lo = mid;
            }
            return Math.Max(0f, Math.Min(1f, (1f + half - hi) / (2f * half)));
        }

        private static bool Penetrates(ArmorModel model, in VehiclePose pose, Vector3 p0, Vector3 dir,
            float length, ShellDef shell, float penetration, TraceResult scratch)
        {
            ShellTracer.Trace(model, pose, p0, dir, length, shell, penetration,
                1f, NoCrits.Instance, scratch, 0f);
            return scratch.PrimaryPenetrated;
        }
    }
}
