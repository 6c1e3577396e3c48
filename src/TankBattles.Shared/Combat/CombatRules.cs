/*
 * Tuning constants and stateless formulas for resolving shell hits: penetration by distance, angle
 * normalization with overmatch, ricochet checks, line-of-sight armor, HE splash after armor
 * absorption, and module hit chances. The methods chain by their inputs and outputs: ImpactAngle
 * yields degrees for NormalizedAngle, whose angle and overmatch flag feed Ricochets and
 * EffectiveArmor. Roll turns a uniform draw from ICombatRandom into a multiplier around 1.
 * CombatRandom is the only part with state: a seeded generator supplying uniform and Gaussian
 * draws.
 */
using System;
using System.Numerics;
using TankBattles.Shared.Content;

namespace TankBattles.Shared.Combat
{
    // 装甲与攻击计算的常量和公式。
    public static class CombatRules
    {
        /// <summary>
        /// Degrees subtracted from the impact angle by NormalizedAngle; only AP and APCR get a
        /// nonzero value.
        /// </summary>
        public const float NormalizationAP = 5f;
        public const float NormalizationAPCR = 4f;
        public const float RicochetAngle = 70f;
        public const float OvermatchNormalizationFactor = 1.4f;
        public const float OvermatchNoRicochetRatio = 3f;
        public const float OvermatchNormalizationRatio = 2f;
        public const float CalibersAfterContact = 10f;
        public const float PenetrationRandom = 0.25f;
        public const float DamageRandom = 0.25f;
        public const float HeSplashFactor = 0.5f;
        public const float HeArmorAbsorption = 1.1f;
        public const float SpallLinerFactor = 1.15f;

        /// <summary>
        /// Per-module probabilities returned by HitChance; crew uses the lower explosion value when
        /// the hit comes from an explosion.
        /// </summary>
        public const float ChanceEngine = 0.45f;
        public const float ChanceFuel = 0.45f;
        public const float ChanceSurveying = 0.45f;
        public const float ChanceRadio = 0.45f;
        public const float ChanceRotator = 0.45f;
        public const float ChanceGun = 0.33f;
        public const float ChanceAmmoRack = 0.27f;
        public const float ChanceCrew = 0.33f;
        public const float ChanceCrewExplosion = 0.10f;

        // 边缘容差：caliber*0.5/1000 钳制在 [0.01, 0.06]。
        public static float EdgeTolerance(float caliberMm) =>
            Math.Max(0.01f, Math.Min(0.06f, caliberMm * 0.5f / 1000f));

        /// <summary>
        /// Tracks always register (1), and any module kind not listed here yields 0, so it is never
        /// hit.
        /// </summary>
        public static float HitChance(ModuleKind kind, bool explosion) => kind switch
        {
            ModuleKind.Engine => ChanceEngine,
            ModuleKind.FuelTank => ChanceFuel,
            ModuleKind.Surveying => ChanceSurveying,
            ModuleKind.Radio => ChanceRadio,
            ModuleKind.TurretRotator => ChanceRotator,
            ModuleKind.Gun => ChanceGun,
            ModuleKind.AmmoRack => ChanceAmmoRack,
            ModuleKind.Crew => explosion ? ChanceCrewExplosion : ChanceCrew,
            ModuleKind.TrackLeft or ModuleKind.TrackRight => 1f,
            _ => 0f,
        };

        public static float Normalization(ShellKind kind) => kind switch
        {
            ShellKind.AP => NormalizationAP,
            ShellKind.APCR => NormalizationAPCR,
            _ => 0f,
        };

        public static bool CanRicochet(ShellKind kind) =>
            kind == ShellKind.AP || kind == ShellKind.APCR;

        // 100 m 内及 HE/HEAT 取 100 m 穿深；之外在 100 m 与 500 m 穿深间线性插值。
        public static float PenetrationAt(ShellDef shell, float distance)
        {
            // At or beyond MaxDistance there is no penetration at all. Past 500 m the line keeps
            // extrapolating, clamped at zero. Example: Pen100 200 and Pen500 160 at 300 m give 200
            // − 40·200/400 = 180.
            if (distance >= shell.MaxDistance) return 0f;
            if (shell.Kind == ShellKind.HE || shell.Kind == ShellKind.HEAT || distance <= 100f)
                return shell.Pen100;
            return Math.Max(0f, shell.Pen100 + (shell.Pen500 - shell.Pen100) * (distance - 100f) / 400f);
        }

        // 归一化角，口径达到装甲 2 倍时放大归一化修正；达到 3 倍即为超口径。
        public static float NormalizedAngle(ShellKind kind, float caliberMm, float thicknessMm,
            float impactDeg, out bool overmatched)
        {
            float norm = Normalization(kind);
            // Zero thickness never counts as overmatched.
            overmatched = thicknessMm > 0f && caliberMm >= OvermatchNoRicochetRatio * thicknessMm;
            // Example: AP, 100 mm caliber on 40 mm plate: 100 ≥ 80, so norm = 5·1.4·100/80 =
            // 8.75°, and a 60° impact becomes 51.25°. It is not overmatched, since 100 < 120.
            if (norm > 0f && thicknessMm > 0f && caliberMm >= OvermatchNormalizationRatio * thicknessMm)
                norm *= OvermatchNormalizationFactor * caliberMm / (OvermatchNormalizationRatio * thicknessMm);
            // A shell within norm degrees of the normal counts as 0°, not a negative angle.
            return Math.Max(0f, impactDeg - norm);
        }

        // 70° 跳弹门与超口径覆盖；曲面装甲传入 surfaceMayRicochet=false 取消角度跳弹。
        public static bool Ricochets(ShellKind kind, float normalizedDeg, bool overmatched, bool surfaceMayRicochet) =>
            surfaceMayRicochet && CanRicochet(kind) && !overmatched && normalizedDeg > RicochetAngle;

        // 等效装甲；接近 90° 时按 1000·t 计，避免除零。
        public static float EffectiveArmor(float thicknessMm, float normalizedDeg)
        {
            // Example: 100 mm at 60° gives cos 0.5 and 200 mm; at 90° the cosine is near zero, so
            // the result is 100 000.
            double cos = Math.Cos(normalizedDeg * Math.PI / 180.0);
            return cos < 0.001 ? thicknessMm * 1000f : (float)(thicknessMm / cos);
        }

        public static float HeSplashDamage(float damage, float distance, float radius,
            float nominalThicknessMm, bool spallLiner)
        {
            // There is no splash at zero radius or at or beyond the radius. The result is not
            // clamped and goes negative when absorption exceeds the splash. Example: damage 400,
            // distance 1, radius 2, 20 mm, no liner: 0.5·400·0.5 − 1.1·20 = 78. A spall liner
            // multiplies the absorption by 1.15.
            if (radius <= 0f || distance >= radius) return 0f;
            float absorption = spallLiner ? SpallLinerFactor : 1f;
            return HeSplashFactor * damage * (1f - distance / radius)
                 - HeArmorAbsorption * nominalThicknessMm * absorption;
        }

        // 弹丸方向 vs 外法线。
        public static float ImpactAngle(Vector3 dir, Vector3 outwardNormal)
        {
            // Only dir is normalized here, so outwardNormal must already be unit length. A shell
            // travelling straight into the plate gives u = 1 and 0°, a grazing one 90°. The clamp
            // keeps Acos defined when rounding pushes u slightly past ±1.
            float u = -Vector3.Dot(Vector3.Normalize(dir), outwardNormal);
            u = Math.Max(-1f, Math.Min(1f, u));
            return (float)(Math.Acos(u) * 180.0 / Math.PI);
        }

        // rng.Next01() ∈ [0,1)；spread=0.25 → 0.75..1.25。
        public static float Roll(ICombatRandom rng, float spread) => 1f + (rng.Next01() * 2f - 1f) * spread;
    }

    public sealed class CombatRandom : ICombatRandom
    {
        readonly System.Random _rng;
        /// <summary>
        /// The same seed reproduces the same sequence of rolls.
        /// </summary>
        public CombatRandom(int seed) => _rng = new System.Random(seed);
        public float Next01() => (float)_rng.NextDouble();
        public float NextGaussian()
        {
            // Box–Muller transform; taking 1 − NextDouble keeps u1 in (0, 1], so Log never sees
            // zero.
            double u1 = 1 - _rng.NextDouble();
            double u2 = _rng.NextDouble();
            return (float)(Math.Sqrt(-2 * Math.Log(u1)) * Math.Cos(2 * Math.PI * u2));
        }
    }
}
