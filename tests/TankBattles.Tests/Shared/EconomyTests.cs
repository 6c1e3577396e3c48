/*
 * Checks the shared economy rules through their public calls: research checks and XP spending,
 * crew skill and training maths, and battle rewards with repair and ammo costs. Each test builds
 * its state by hand, then asserts exact numbers. The research test mutates one ResearchState step
 * by step, so each assertion depends on the additions and XP values set before it. The crew and
 * reward tests take vehicles from VehicleTrees and VehicleData and pass the results on to
 * VehicleConfig.Build. That shows the computed skills reach the built vehicle.
 */
using TankBattles.Shared.Combat;
using TankBattles.Shared.Content;
using TankBattles.Shared.Economy;
using Xunit;

namespace TankBattles.Tests.Shared;

/// <summary>Research, crew and rewards (shared.md §6, jobs 3, 8, 9).</summary>
public class EconomyTests
{
    // Job 3
    [Fact]
    public void Research_VerdictsXpOrderEliteAndGrants()
    {
        var ms1 = VehicleTrees.Find("ussr:ms1");
        var s = new ResearchState();
        // Seeding with the items granted alongside the starter vehicle yields six ids, and the
        // stock gun is among them.
        s.Researched.UnionWith(ResearchRules.GrantedWithVehicle(ms1));   // a new account's starter
        Assert.Equal(6, s.Researched.Count);
        Assert.Contains(ms1.Stock.Gun, s.Researched);

        const string turret = "ussr:ms1:turret:ms_1_modernized";       // 45 XP, after the stock turret
        Assert.Equal(ResearchCheck.NotEnoughXp, ResearchRules.CanResearchItem(ms1, turret, s));
        // The two pools together are 30 + 15 = 45, exactly the turret's cost, so the check below
        // shows that an exact match passes.
        s.Xp["ussr:ms1"] = 30; s.Free = 15;                              // vehicle XP plus free XP
        Assert.Equal(ResearchCheck.Ok, ResearchRules.CanResearchItem(ms1, turret, s));
        // The gun depends on an item not yet researched, so its parent blocks it before XP is even
        // considered.
        Assert.Equal(ResearchCheck.ParentLocked, ResearchRules.CanResearchItem(ms1, "ussr:gun:20_mm_tnsh", s));
        // Stock modules are already in the set from the grant above, so they cannot be researched
        // again.
        Assert.Equal(ResearchCheck.AlreadyResearched, ResearchRules.CanResearchItem(ms1, ms1.Stock.Engine, s));
        Assert.Equal(ResearchCheck.Unknown, ResearchRules.CanResearchItem(ms1, "nope", s));
        var bt2 = VehicleTrees.Find("ussr:bt2");
        // A non-stock item of a vehicle that is itself not researched is reported as
        // VehicleLocked, whatever the XP.
        Assert.Equal(ResearchCheck.VehicleLocked,
            ResearchRules.CanResearchItem(bt2, bt2.Items.First(i => !bt2.IsStock(i.Id)).Id, s));

        // the next vehicle: through the modernized turret, 120 XP
        Assert.Equal(ResearchCheck.ParentLocked, ResearchRules.CanResearchVehicle(ms1, "ussr:bt2", s));
        // With the turret researched, the parent rule is met and only XP is lacking: 30 + 15 = 45
        // is below 120.
        s.Researched.Add(turret);
        Assert.Equal(ResearchCheck.NotEnoughXp, ResearchRules.CanResearchVehicle(ms1, "ussr:bt2", s));
        // 30 vehicle XP plus 90 free XP now covers the 120 exactly.
        s.Free = 90;
        Assert.Equal(ResearchCheck.Ok, ResearchRules.CanResearchVehicle(ms1, "ussr:bt2", s));
        // The KV is not a successor of the MS-1, and a null vehicle is rejected in the same way.
        Assert.Equal(ResearchCheck.Unknown, ResearchRules.CanResearchVehicle(ms1, "ussr:kv", s));
        Assert.Equal(ResearchCheck.Unknown, ResearchRules.CanResearchVehicle(null, "ussr:bt2", s));

        // vehicle XP is spent before free XP
        Assert.Equal((30L, 90L), ResearchRules.Spend(120, 30, 500));
        // With 200 vehicle XP, the whole 120 comes from it and no free XP is touched.
        Assert.Equal((120L, 0L), ResearchRules.Spend(120, 200, 500));
        // When both pools together hold less than the cost, all of each pool is taken: 10 and 20.
        Assert.Equal((10L, 20L), ResearchRules.Spend(120, 10, 20));

        // elite once every module and every next vehicle is researched
        Assert.False(ResearchRules.IsElite(ms1, s));
        // Every module alone is not enough, because the successor vehicle is still missing.
        s.Researched.UnionWith(ms1.Items.Select(i => i.Id));
        Assert.False(ResearchRules.IsElite(ms1, s));
        s.Researched.Add("ussr:bt2");
        Assert.True(ResearchRules.IsElite(ms1, s));
        // Once the successor is in the set, the vehicle check reports it as already researched.
        Assert.Equal(ResearchCheck.AlreadyResearched, ResearchRules.CanResearchVehicle(ms1, "ussr:bt2", s));
    }

    // Job 8
    [Fact]
    public void Crew_EffectiveSkillsFeedTheBuiltVehicle_WithVentsAndRation()
    {
        var tree = VehicleTrees.Find("ussr:kv");
        var slots = VehicleData.FindBase(tree.VehicleId).Crew;
        // Every seat holds a member at 100 trained for this same vehicle, so no competence loss
        // applies.
        var seats = slots.Select(_ => (CrewSeat?)new CrewSeat(100, tree.VehicleId)).ToList();

        var plain = CrewRules.Effective(tree.VehicleId, slots, seats, tree.Stock);
        Assert.Equal(100f, plain.Commander, 3);
        // The commander adds a tenth of his own skill to the others: 100 + 100 / 10 = 110.
        Assert.Equal(110f, plain.Gunner, 3);                            // + a tenth of the commander's
        var vents = CrewRules.Effective(tree.VehicleId, slots, seats, Kit.With(tree, new[] { "vents3" }));
        Assert.Equal(105f, vents.Commander, 3);
        // Vents add 5 to everyone, and the commander's bonus is taken from the boosted value: 105
        // + 105 / 10 = 115.5.
        Assert.Equal(115.5f, vents.Loader, 3);
        var ration = CrewRules.Effective(tree.VehicleId, slots, seats, Kit.With(tree, null, new[] { "ration" }));
        // The ration adds 10 to the commander, twice the vents' bonus.
        Assert.Equal(110f, ration.Commander, 3);
        // Equipment that does not touch the crew leaves the skills unchanged.
        var other = CrewRules.Effective(tree.VehicleId, slots, seats, Kit.With(tree, new[] { "toolbox" }));
        Assert.Equal(plain.Gunner, other.Gunner);

        // the skills reach the battle vehicle: a better loader reloads faster
        float Reload(CrewSkills c) => VehicleConfig.Build(tree.VehicleId, tree.Stock, c).Gun.ReloadS;
        Assert.True(Reload(vents) < Reload(plain));
        // The nominal crew reloads slower than this crew with its commander bonus.
        Assert.True(Reload(plain) < Reload(CrewSkills.Nominal));

        // a missing member and a member trained for another tank
        var partial = seats.ToList(); partial[1] = null;
        // With the gunner's seat empty, only the commander's tenth remains: 100 / 10 = 10.
        Assert.Equal(10f, CrewRules.Effective(tree.VehicleId, slots, partial).Gunner, 3);
        var foreign = slots.Select(_ => (CrewSeat?)new CrewSeat(100, "ussr:kv3")).ToList();
        // A member trained for another vehicle is scaled down, here 100 to 75.
        Assert.Equal(75f, CrewRules.Effective(tree.VehicleId, slots, foreign).Commander, 3);
    }

    [Fact]
    public void Crew_CoursesRetrainingXpAndCompetence()
    {
        // Basic, Premium and Intensive set the trained level to 50, 75 and 100.
        Assert.Equal(new[] { 50, 75, 100 },
            new[] { TrainingCourse.Basic, TrainingCourse.Premium, TrainingCourse.Intensive }.Select(CrewRules.CourseLevel).ToArray());
        Assert.Equal((0, 0), (CrewRules.CourseCredits(TrainingCourse.None), CrewRules.CourseGold(TrainingCourse.None)));
        Assert.Equal((20000, 0), (CrewRules.CourseCredits(TrainingCourse.Credits), CrewRules.CourseGold(TrainingCourse.Credits)));
        Assert.Equal((0, 200), (CrewRules.CourseCredits(TrainingCourse.Gold), CrewRules.CourseGold(TrainingCourse.Gold)));

        // The arguments after the course are two flags. With both true, a member keeps his level,
        // or rises to the course's level if that is higher.
        Assert.Equal(90, CrewRules.RetrainLevel(90, TrainingCourse.None, true, true));     // own tank: kept
        Assert.Equal(75, CrewRules.RetrainLevel(40, TrainingCourse.Credits, true, true));   // own tank: the course's floor
        // Traced: 90 becomes 72 (80 percent) with the third flag false, 54 (60 percent) with both
        // flags false, and 81 (90 percent) with the credits course. The gold course lifts 60
        // straight to 100.
        Assert.Equal(72, CrewRules.RetrainLevel(90, TrainingCourse.None, false, true));
        Assert.Equal(54, CrewRules.RetrainLevel(90, TrainingCourse.None, false, false));
        Assert.Equal(81, CrewRules.RetrainLevel(90, TrainingCourse.Credits, false, true));
        Assert.Equal(100, CrewRules.RetrainLevel(60, TrainingCourse.Gold, false, false));

        // Exactly the XP for levels 50 and 51, plus 7, gives level 52 with 7 left over.
        long need = CrewRules.XpForLevel(50) + CrewRules.XpForLevel(51);
        Assert.Equal((52, 7L), CrewRules.AddXp(50, 0, need + 7));
        // The level stops at 100, and the surplus 5 is returned.
        Assert.Equal((100, 5L), CrewRules.AddXp(99, 0, CrewRules.XpForLevel(99) + 5));
        Assert.Equal(2 * CrewRules.XpForLevel(30), CrewRules.XpForLevel(30, 1));             // the next skill costs double
        var skills = new List<(string Id, int Level)> { ("repair", 99), ("camouflage", 0) };
        // The second argument of XpForLevel is the skill's position plus one. Repair at index 0
        // costs XpForLevel(99, 1), and camouflage at index 1 costs XpForLevel(0, 2). AddSkillXp
        // raises the list in place and returns what is left.
        long left = CrewRules.AddSkillXp(skills, CrewRules.XpForLevel(99, 1) + CrewRules.XpForLevel(0, 2));
        Assert.Equal(new List<(string, int)> { ("repair", 100), ("camouflage", 1) }, skills);
        Assert.Equal(0, left);

        // Competence is 1 for the same vehicle, 0.75 and 0.5 for the other vehicles shown, and 0
        // for another nation or an unknown id.
        Assert.Equal(1f, CrewRules.Competence("ussr:kv", "ussr:kv"));
        Assert.Equal(.75f, CrewRules.Competence("ussr:kv", "ussr:is"));
        Assert.Equal(.5f, CrewRules.Competence("ussr:kv", "ussr:t28"));
        Assert.Equal(0f, CrewRules.Competence("ussr:kv", "germany:tiger"));
        Assert.Equal(0f, CrewRules.Competence("nope", "ussr:kv"));
    }

    // Job 9
    [Fact]
    public void Rewards_XpCreditsFreeXp_AndServiceCosts()
    {
        var s = new BattleStats { Tier = 5, Class = VehicleClass.HeavyTank, Won = true, Survived = true };
        s.OwnSpotDamage.Add((5, 1000f));
        s.SpottedTiers.Add(5);
        s.KilledTiers.Add(6);
        var r = RewardRules.Compute(s);
        double xp = 1000 * .5 + 15 + 12 * 1.1 + 10;                 // damage, spotting, kill, survival
        // Traced: (500 + 15 + 13.2 + 10) × 1.5 = 807.3, rounded to 807.
        Assert.Equal(Math.Round(xp * 1.5), r.XpBase);                // victory ×1.5
        Assert.Equal(r.XpBase, r.Xp);
        // The credits come to 450 × 5 × 1.85 + 8000 + 150 = 12312.5.
        Assert.Equal(450 * 5 * 1.85 + 1000 * 8 + 30 * 5, r.Credits, 0);
        Assert.Equal(Math.Round(r.Xp * .05), r.FreeXp);
        Assert.Contains(r.Lines, l => l.What == "Победа");
        // Extra factors of 1 leave the result as it was.
        Assert.Equal(r.Xp, RewardRules.Compute(s, 1, 1).Xp);

        // Together, the first win of the day and premium multiply XP by a further 3 and credits by
        // 1.5.
        s.FirstWinToday = true; s.Premium = true;
        var bonus = RewardRules.Compute(s);
        Assert.True(bonus.FirstWinBonus);
        Assert.Equal(Math.Round(xp * 1.5 * 1.5 * 2), bonus.Xp, 0);
        Assert.Equal((450 * 5 * 1.85 + 1000 * 8 + 30 * 5) * 1.5, bonus.Credits, 0);

        // damage to allies is fined, but never below zero
        var loss = new BattleStats { Tier = 5 };
        // Each team-damage entry is a tier, the damage and a factor. The fine of 450 × 5 exceeds
        // the earnings, so XP and credits stop at 0.
        loss.TeamDamage.Add((5, 5000f, 1f));
        var fined = RewardRules.Compute(loss);
        Assert.Equal(0, fined.Xp);
        Assert.Equal(0, fined.Credits);
        Assert.Equal(450 * 5, fined.TeamDamagePenalty);
        // The factor is 1.5 against a much higher tier and 0.5 against a much lower one.
        Assert.Equal(1.5f, RewardRules.TierFactor(1, 10));
        Assert.Equal(.5f, RewardRules.TierFactor(10, 1));

        // Traced: (1000 − 400) × 2 = 1200, and an extra 100 gives 1300. A negative remainder is
        // taken as 0, so the full 1000 × 2 = 2000 is charged.
        Assert.Equal(1200, ServiceRules.RepairCost(1000, 400, 2f));
        Assert.Equal(1300, ServiceRules.RepairCost(1000, 400, 2f, 100));
        Assert.Equal(2000, ServiceRules.RepairCost(1000, -50, 2f));
        var shells = VehicleData.Find("ussr:kv").Gun.Shells;
        // When every stock count already meets the wanted count, nothing is bought.
        Assert.Equal((0L, 0L), ServiceRules.AmmoCost(shells, new[] { 9, 9, 9 }, new[] { 5, 5, 5 }));
        // Holding 1 and wanting 5 buys 4 shells of the first type at its price.
        Assert.Equal(4L * shells[0].Price, ServiceRules.AmmoCost(shells, new[] { 1 }, new[] { 5 }).Credits);
    }
}
