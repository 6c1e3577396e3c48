/*
 * Turns what a player did in one battle into experience and credits, recording each part as a
 * named line. BattleStats is filled by the caller; RewardRules.Compute reads it once and builds a
 * BattleReward. Compute sums lines, scales by win, subtracts friendly-fire penalties, then applies
 * premium and first-win multipliers. ServiceRules prices repairs and ammunition restocking from
 * given unit prices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TankBattles.Shared.Combat;
using TankBattles.Shared.Content;

namespace TankBattles.Shared.Economy
{
    /// <summary>Что игрок сделал в бою — основа подсчёта наград.</summary>
    public sealed class BattleStats
    {
        public int Tier;
        public VehicleClass Class;
        public bool Won;
        public bool Survived;
        public float CapturePoints;
        public float DefensePoints;
        /// <summary>
        /// Player's share of capture, multiplied by CaptureCreditsPerTier and tier for the capture
        /// credits.
        /// </summary>
        public float CaptureShare;
        public bool FirstWinToday;
        public bool Premium;

        // Урон по своему засвету: (уровень цели, повреждение)
        public readonly List<(int Tier, float Damage)> OwnSpotDamage = new();
        // Урон по засвету союзников: (уровень цели, повреждение)
        public readonly List<(int Tier, float Damage)> TeamSpotDamage = new();
        // Урон союзников по вашему засвету: (уровень цели, повреждение)
        public readonly List<(int Tier, float Damage)> AssistDamage = new();

        public readonly List<int> SpottedTiers = new();   // обнаруженные противники
        public readonly List<int> KilledTiers = new();    // уничтоженные противники
        public readonly List<int> CritTiers = new();      // критические повреждения (нанесённые противнику)

        // Урон по своим: (уровень, чужое повреждение, собственная доля 0..1)
        public readonly List<(int Tier, float Damage, float HpShare)> TeamDamage = new();
    }

    /// <summary>Итог боя: опыт, кредиты и строки расчёта.</summary>
    public sealed class BattleReward
    {
        /// <summary>
        /// Rounded experience before premium, first-win and caller multipliers, never negative.
        /// </summary>
        public long XpBase;
        public long Xp;
        public long FreeXp;
        public long CreditsBase;
        public long Credits;
        /// <summary>
        /// Rounded friendly-fire credit penalty after clamping to the credits earned.
        /// </summary>
        public long TeamDamagePenalty;
        public bool FirstWinBonus;

        // Строки расчёта: (название, опыт, кредиты)
        public readonly List<(string What, long Xp, long Credits)> Lines = new();
    }

    /// <summary>
    /// Подсчёт опыта и кредитов за бой.
    /// </summary>
    public static class RewardRules
    {
        /// <summary>Кредиты за участие: уровень × 450, × 1,85 за победу.</summary>
        public const float ParticipationPerTier = 450f;
        /// <summary>
        /// Example: a won tier 5 battle pays 450 × 5 × 1.85 = 4162.5 credits for participation.
        /// </summary>
        public const float WinParticipationFactor = 1.85f;


        public const float CreditsPerDamage = 8f;
        public const float CreditsPerSpotTier = 30f;
        public const float CaptureCreditsPerTier = 1000f;


        public const float XpPerDamage = .5f;
        public const float XpPerSpot = 15;
        public const float XpPerCrit = 3;
        public const float XpPerKill = 12;
        public const float XpPerCapturePoint = 1f;
        public const float XpPerDefensePoint = 1f;
        public const float XpSurvive = 10;
        public const float WinXpFactor = 1.5f;
        public const float FirstWinXpFactor = 2.0f;
        public const float PremiumFactor = 1.5f;

        /// <summary>Множитель штрафа опытом за урон по своим.</summary>
        public const float TeamDamageXpFactor = 2;
        /// <summary>Кредиты штрафуются ремонтом: урон × 4 × доля здоровья союзника.</summary>
        public const float TeamDamageRepairFactor = 4;

        /// <summary>Множитель от разницы уровней: от 0,5 (цель ниже) до 1,5 (цель выше).</summary>
        public static float TierFactor(int ownTier, int targetTier)
            => Math.Max(.5f, Math.Min(1.5f, 1 + .1f * (targetTier - ownTier)));

        /// <summary>
        /// Currently 1 for every class, so damage experience is not scaled by class.
        /// </summary>
        public static float ClassXpFactor(VehicleClass cls) => 1f;

        public static BattleReward Compute(BattleStats s, double xpMultiplier = 1, double creditsMultiplier = 1)
        {
            var r = new BattleReward();
            double xp = 0, cr = 0;

            // A line rounding to zero in both currencies is dropped, and its amounts are not added
            // to the running totals either.
            void Line(string what, double lineXp, double lineCredits)
            {
                if (Math.Abs(lineXp) < .5 && Math.Abs(lineCredits) < .5) return;
                r.Lines.Add((what, (long)Math.Round(lineXp), (long)Math.Round(lineCredits)));
                xp += lineXp; cr += lineCredits;
            }

            double b = ParticipationPerTier * s.Tier * (s.Won ? WinParticipationFactor : 1);
            Line("Участие в бою", 0, b);

            double dmgXp = 0, dmgCr = 0;
            // Example at own tier 5: 100 damage to a tier 7 target gives 100 × 0.5 × 1.2 = 60 xp
            // and 100 × 8 × 1.2 = 960 credits. Lower-tier targets cut experience but not credits.
            foreach (var (t, d) in s.OwnSpotDamage)
            {
                dmgXp += d * XpPerDamage * TierFactor(s.Tier, t);
                dmgCr += d * CreditsPerDamage * (1 + 0.1f * Math.Max(0, t - s.Tier));
            }
            // Damage on an ally's spotting counts half: 0.25 xp per point with tier factor, and 4
            // credits per point.
            foreach (var (t, d) in s.TeamSpotDamage)
            {
                dmgXp += .5 * d * .5f * TierFactor(s.Tier, t);
                dmgCr += .5 * d * CreditsPerDamage;
            }
            Line("Урон", dmgXp * ClassXpFactor(s.Class), dmgCr);

            double assXp = 0, assCr = 0;
            foreach (var (t, d) in s.AssistDamage)
            {
                assXp += .5 * d * .5f * TierFactor(s.Tier, t);
                assCr += .5 * d * CreditsPerDamage;
            }
            Line("Урон по вашему засвету", assXp, assCr);

            double spotXp = 0, spotCr = 0;
            // Each spotted enemy gives a flat 15 xp and 30 credits per target tier.
            foreach (var t in s.SpottedTiers) { spotXp += XpPerSpot; spotCr += CreditsPerSpotTier * t; }
            Line("Обнаружение противника", spotXp, spotCr);

            double critXp = 0;
            foreach (var t in s.CritTiers) critXp += XpPerCrit * TierFactor(s.Tier, t);
            Line("Критические повреждения", critXp, 0);

            double killXp = 0;
            foreach (var t in s.KilledTiers) killXp += XpPerKill * TierFactor(s.Tier, t);
            Line("Уничтожение", killXp, 0);

            Line("Захват базы", s.CapturePoints * XpPerCapturePoint, s.CaptureShare * CaptureCreditsPerTier * s.Tier);
            Line("Защита базы", s.DefensePoints * XpPerDefensePoint, 0);

            if (s.Survived) Line("Выживание", XpSurvive, 0);
            // Adds half of the experience summed so far, so only lines above this one are boosted.
            // With 400 xp this adds 200; the penalty below is not scaled.
            if (s.Won) Line("Победа", xp * (WinXpFactor - 1), 0);

            // Урон по своим вычитается строкой отдельно, с указанием суммы.
            double penaltyXp = 0, penaltyCr = 0;
            // The experience penalty equals damage × tier factor (0.5 × 2). The credit penalty is
            // damage × ally health share × 4.
            foreach (var (t, dmg, hpShare) in s.TeamDamage)
            {
                penaltyXp += dmg * .5f * TierFactor(s.Tier, t) * TeamDamageXpFactor;
                penaltyCr += dmg * hpShare * TeamDamageRepairFactor;
            }
            // Penalties are clamped to the positive totals, so friendly fire cannot push either
            // total below zero.
            penaltyCr = Math.Min(penaltyCr, Math.Max(0, cr));
            penaltyXp = Math.Min(penaltyXp, Math.Max(0, xp));
            if (penaltyCr > 0 || penaltyXp > 0)
                Line("Урон союзникам", -penaltyXp, -penaltyCr);
            r.TeamDamagePenalty = (long)Math.Round(penaltyCr);

            // Base values are captured after the penalty but before premium and first-win
            // multipliers.
            r.XpBase = (long)Math.Round(Math.Max(0, xp));
            r.CreditsBase = (long)Math.Round(Math.Max(0, cr));

            // Множители: премиум-счёт, первая победа за день.
            double total = Math.Max(0, xp) * (s.Premium ? PremiumFactor : 1);
            // The first-win bonus needs a win and applies to experience only, not credits.
            if (s.Won && s.FirstWinToday) { total *= FirstWinXpFactor; r.FirstWinBonus = true; }

            r.Xp = (long)Math.Round(total * xpMultiplier);
            // Credits get premium and the caller's multiplier but no first-win doubling.
            r.Credits = (long)Math.Round(Math.Max(0, cr) * (s.Premium ? PremiumFactor : 1) * creditsMultiplier);
            // Free experience is 5% of the final experience. Example: 1000 base xp with premium
            // and first win gives 3000 xp and 150 free xp.
            r.FreeXp = (long)Math.Round(r.Xp * Prices.FreeXpShare);
            return r;
        }
    }

    /// <summary>Ремонт и пополнение боезапаса за кредиты.</summary>
    public static class ServiceRules
    {
        /// <summary>Цена ремонта корпуса и модулей по цене единицы прочности.</summary>
        public static long RepairCost(float maxHp, float hpLeft, float repairPerHp, float moduleHpLost = 0)
            => (long)Math.Round(Math.Max(0, maxHp - Math.Max(0, hpLeft)) * repairPerHp
                              + moduleHpLost * repairPerHp * .5f);

        /// <summary>Цена добрать снаряды до нужного заряда.</summary>
        public static (long Credits, long Gold) AmmoCost(
            ShellDef[] shells, int[] have, int[] want)
        {
            long cr = 0, gold = 0;
            // Only indexes present in both shells and want are priced.
            for (int i = 0; i < shells.Length && i < want.Length; i++)
            {
                // A missing or short have array counts as 0. Surplus shells never reduce the cost,
                // since the shortfall is clamped at 0. Example: want 30, have 20 at price 5 gives
                // 50.
                int n = Math.Max(0, want[i] - (have != null && i < have.Length ? have[i] : 0));
                // Gold shells add to the gold total, and all others to credits, each as count ×
                // unit price.
                if (shells[i].Gold) gold += (long)n * shells[i].Price;
                else cr += (long)n * shells[i].Price;
            }
            return (cr, gold);
        }
    }
}
