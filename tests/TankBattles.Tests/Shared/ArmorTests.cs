/*
 * Builds armour models from vehicle definitions and fires traced shells at them. Every shot goes
 * through Shoot, which starts 30 m before the target point and traces 60 m with a fixed random
 * roll. The tests cover model structure (faces, crew and module placement, bounding radius),
 * penetration against bounce, ricochet, overmatch and the edge rule, spaced armour, module and
 * track damage, and HE bursts and splash. Hull points computed with the Origin pose double as
 * world points because that pose has no offset or rotation.
 */
using System.Numerics;
using TankBattles.Shared.Combat;
using TankBattles.Shared.Content;
using Xunit;

namespace TankBattles.Tests.Shared;

/// <summary>The armour model and shot resolution (shared.md §6, jobs 10 and 11).</summary>
public class ArmorTests
{
    /// <summary>
    /// Zero position, identity rotation and both trailing angles zero, so the hull frame and the
    /// world frame coincide.
    /// </summary>
    static readonly VehiclePose Origin = new VehiclePose(Vector3.Zero, Quaternion.Identity, 0f, 0f);

    static VehicleDef Stock(string id) => VehicleConfig.Stock(id);

    /// <summary>
    /// Pen100 equals Pen500, so the shell's penetration does not change with distance.
    /// </summary>
    static ShellDef Ap(float caliber, float pen) => new ShellDef
    {
        Name = "AP", Kind = ShellKind.AP, CaliberMm = caliber, Damage = 200, DamageModules = 100,
        Pen100 = pen, Pen500 = pen, Speed = 800, MaxDistance = 720,
    };

    /// <summary>Centre of the first face of a body whose plate name starts so, in the hull frame, and its normal.</summary>
    static (Vector3 Point, Vector3 Normal) FaceOf(ArmorModel m, string body, string plate)
    {
        var b = m.Bodies.First(x => x.Name == body);
        var f = b.Faces.First(x => x.Name.StartsWith(plate));
        var c = f.Polygon.Aggregate(Vector3.Zero, (a, p) => a + p) / f.Polygon.Length;
        return (Origin.FrameToHull(m.Layout, b.Frame, c), Origin.FrameDirToHull(b.Frame, f.Normal));
    }

    /// <summary>
    /// The direction is normalized first so the 30 m back-off is exact. The start point sits 30 m
    /// behind the target and the trace runs 60 m, which puts the target mid-path. The penetration
    /// defaults to the shell's Pen100, and the default roll of 0.99 is the high end of FixedRandom.
    /// </summary>
    static TraceResult Shoot(ArmorModel m, Vector3 at, Vector3 dir, ShellDef shell, float? pen = null, float rng = 0.99f)
    {
        var r = new TraceResult();
        dir = Vector3.Normalize(dir);
        ShellTracer.Trace(m, Origin, at - dir * 30f, dir, 60f, shell, pen ?? shell.Pen100, 1f, new FixedRandom(rng), r);
        return r;
    }

    // Job 10
    [Fact]
    public void ArmorModel_EveryVehicle_HasNamedFacesCrewModulesAndABoundingRadius()
    {
        // Every setup the kit can produce is built with no crew skills (null), so each turret and
        // gun combination gets its own model.
        var defs = Kit.AllSetups().Select(x => VehicleConfig.Build(x.Tree.VehicleId, x.Setup, null)).ToList();
        var poses = new[] { Origin, new VehiclePose(Vector3.Zero, Quaternion.Identity, 135f, 20f),
                            new VehiclePose(Vector3.Zero, Quaternion.Identity, 270f, -8f) };
        foreach (var d in defs)
        {
            var m = ArmorModel.For(d);
            // For caches per definition, so asking twice must return the same instance.
            Assert.Same(m, ArmorModel.For(d));
            Assert.Equal(d.Crew, m.Crew);
            // Each crew seat gets exactly one crew module, so the sorted indices must be 0 to
            // Crew.Length − 1 with no gaps or duplicates.
            Assert.Equal(Enumerable.Range(0, d.Crew.Length),
                m.Modules.Where(x => x.Kind == ModuleKind.Crew).Select(x => x.CrewIndex).OrderBy(i => i));
            Assert.All(m.Modules.Where(x => x.Kind != ModuleKind.Crew), x => Assert.Equal(-1, x.CrewIndex));
            foreach (var kind in new[] { ModuleKind.Engine, ModuleKind.AmmoRack, ModuleKind.FuelTank, ModuleKind.Gun,
                                         ModuleKind.TurretRotator, ModuleKind.Surveying })
                Assert.Contains(m.Modules, x => x.Kind == kind);
            Assert.Contains(m.Bodies, b => b.Kind == ArmorKind.Track && b.LinkedModule == ModuleKind.TrackLeft);
            Assert.Contains(m.Bodies, b => b.Kind == ArmorKind.Track && b.LinkedModule == ModuleKind.TrackRight);
            Assert.Contains(m.Bodies, b => b.Kind == ArmorKind.Primary && b.Frame == ArmorFrame.Turret);
            foreach (var b in m.Bodies)
                foreach (var f in b.Faces)
                    Assert.True(!string.IsNullOrEmpty(f.Name) && f.Thickness > 0f, $"{d.ConfigKey} {b.Name}");
            // Patches are merged into the faces they lie on rather than dropped or duplicated, so
            // the total patch count stays the same.
            if (d.Model != null)   // every patch joins the face on its plane
                Assert.Equal(d.Model.Bodies.Sum(b => b.Patches?.Length ?? 0), m.Bodies.Sum(b => b.Faces.Sum(f => f.Patches?.Length ?? 0)));
            // The bounding radius must enclose every vertex with the turret and gun turned as well
            // as at rest. Three poses are checked with a 1 mm tolerance.
            foreach (var pose in poses)
                foreach (var b in m.Bodies)
                    foreach (var v in b.Vertices)
                        Assert.True(pose.FrameToHull(m.Layout, b.Frame, v).Length() <= m.BoundingRadius + 1e-3f, $"{d.ConfigKey} {b.Name}");
        }
        var kv = ArmorModel.For(Stock("ussr:kv"));
        Assert.Equal(Stock("ussr:kv").Model.Bodies.Length, kv.Bodies.Count);
        // a vehicle without a model gets the layout's boxes
        var ms1 = ArmorModel.For(Stock("ussr:ms1"));
        // ms1 has no model, so its bodies come from the layout in this fixed order.
        Assert.Equal(new[] { "Hull lower", "Hull upper", "Track left", "Track right", "Turret", "Mantlet", "Barrel" },
            ms1.Bodies.Select(b => b.Name));
        // Subtracting the top and bottom faces leaves six side faces.
        Assert.Equal(6, ms1.Bodies.First(b => b.Name == "Turret").Faces.Length - 2);   // a hexagonal turret
    }

    // Job 11
    [Fact]
    public void Shot_AtABuiltVehicle_PenetratesOrBouncesByItsArmour()
    {
        var kv = Stock("ussr:kv");
        var m = ArmorModel.For(kv);
        var shell = kv.Gun.Shells.First(s => s.Kind == ShellKind.AP);
        // Aims 0.4 m off the centreline, halfway between sponson and roof height, at Z equal to
        // the layout length. The shot travels along −Z, so it enters through the plate at that
        // end.
        var at = new Vector3(0.4f, (m.Layout.SponsonY + m.Layout.RoofY) / 2f, m.Layout.Length);
        var dir = -Vector3.UnitZ;
        // Penetration of 1000 is far above any plate here, so the first contact must be a
        // penetration.
        var pen = Shoot(m, at, dir, shell, 1000f);
        Assert.Equal(ShotOutcome.Penetration, pen.Outcome);
        Assert.Equal(shell.Damage, pen.HpDamage);
        var c = pen.Contacts[0];
        Assert.Equal(ContactResult.Penetration, c.Result);
        // Effective armour can only grow from the line-of-sight thickness, and the first contact
        // still sees the full 1000.
        Assert.True(c.Thickness > 0 && c.EffectiveArmor >= c.Thickness && c.PenetrationBefore == 1000f);
        Assert.False(string.IsNullOrEmpty(c.PlateName));
        // The trace starts 30 m beyond `at` along +Z, so the first contact lies 30 + (at.Z −
        // contact Z) along the ray. For a contact 0.1 m inside at.Z that gives 30.1.
        float first = ShotPath.FirstContact(m, Origin, at + Vector3.UnitZ * 30f, dir, 60f, shell, new TraceResult());
        Assert.Equal(30f + at.Z - c.HullPoint.Z, first, 3);

        var bounce = Shoot(m, at, dir, shell, 10f);
        Assert.Equal(ShotOutcome.NoPenetration, bounce.Outcome);
        Assert.Equal(0f, bounce.HpDamage);
        // With penetration far below or far above the armour, the chance is exactly 0 or exactly 1
        // rather than something in between.
        Assert.Equal(0f, ShotPath.PenetrationChance(m, Origin, at + Vector3.UnitZ * 30f, dir, first, 0f, Ap(76, 10), new TraceResult()));
        Assert.Equal(1f, ShotPath.PenetrationChance(m, Origin, at + Vector3.UnitZ * 30f, dir, first, 0f, Ap(76, 1000), new TraceResult()));

        // inside a patch the patch's own plate and thickness count
        var (visorBody, visor) = m.Bodies.SelectMany(b => b.Faces.Where(f => f.Patches != null).Select(f => (b, f.Patches[0]))).First();
        var visorCentre = visor.Polygon.Aggregate(Vector3.Zero, (a, p) => a + p) / visor.Polygon.Length;
        var atVisor = Shoot(m, Origin.FrameToHull(m.Layout, visorBody.Frame, visorCentre), dir, shell, 1000f).Contacts[0];
        Assert.True(atVisor.InZone);
        Assert.Equal((visor.Name, visor.Thickness), (atVisor.PlateName, atVisor.Thickness));

        // Raised 10 m, the ray passes over the vehicle.
        var miss = Shoot(m, at + new Vector3(0, 10, 0), dir, shell);
        Assert.Equal(ShotOutcome.Miss, miss.Outcome);

        // the damage reaches the vehicle's HP pool
        var state = new VehicleCombatState(kv);
        // The trace's HP damage is taken straight off the vehicle's HP pool.
        state.ApplyTrace(pen, new FixedRandom(0.99f));
        Assert.Equal(state.MaxHp - shell.Damage, state.Hp);
    }

    [Fact]
    public void Shot_RicochetOvermatchAndEdgeRule()
    {
        var m = ArmorModel.For(Stock("ussr:ms1"));   // layout boxes: side 16 mm, upper front 18 mm at 20°
        var (side, n) = FaceOf(m, "Hull upper", "Борт");
        Assert.Equal(1f, Math.Abs(n.X), 3);
        // tan 85° ≈ 11.4 ≈ 1 / 0.087, so a small push into the plate against a unit Z component
        // gives the grazing angle.
        var graze = -n * 0.087f + new Vector3(0, 0, -1);                          // 85° off the normal
        var ric = Shoot(m, side, graze, Ap(37, 200));
        Assert.Equal(ContactResult.Ricochet, ric.Contacts[0].Result);
        Assert.Equal(1, ric.Ricochets);
        Assert.Equal(ShotOutcome.Ricochet, ric.Outcome);
        Assert.Equal(0f, ric.HpDamage);
        // 57 mm is at least 3 × 16 = 48 mm, so the ricochet rule is skipped. The 37 mm shell above
        // stays under 48 mm and ricochets.
        var over = Shoot(m, side, graze, Ap(57, 200));                            // ≥ 3 × 16 mm: no ricochet
        Assert.Equal(ShotOutcome.Penetration, over.Outcome);
        // The same grazing shot with a HEAT shell counts no ricochets.
        var heat = Shoot(m, side, graze, new ShellDef { Kind = ShellKind.HEAT, CaliberMm = 37, Damage = 30, Pen100 = 1000, Pen500 = 1000, MaxDistance = 720 });
        Assert.Equal(0, heat.Ricochets);

        // near the edge of the front plate a shot from the side takes the side plate
        var front = m.Bodies.First(b => b.Name == "Hull upper").Faces.First(f => f.Name == "Верхний лобовой");
        // Places the point 2 cm inside the plate's highest-X edge at its mean height. Z comes from
        // solving Ny·y + Nz·z = Offset, treating the front plate's normal as lying in the Y–Z
        // plane.
        float edgeX = front.Polygon.Max(p => p.X);
        var nearEdge = new Vector3(edgeX - 0.02f, front.Polygon.Average(p => p.Y), 0f);
        nearEdge.Z = (front.Offset - front.Normal.Y * nearEdge.Y) / front.Normal.Z;
        // Mostly sideways with a little −Z, so the ray reaches the front plate near the edge where
        // the side plate meets it.
        var fromSide = new Vector3(-1f, 0f, -0.3f);
        var edge = Shoot(m, nearEdge, fromSide, Ap(122, 1000));
        Assert.True(edge.Contacts[0].EdgeRuleApplied);
        Assert.Equal("Борт", edge.Contacts[0].PlateName);
        // Straight down the plate normal the edge rule does not apply, and the impact angle is 0.
        var square = Shoot(m, nearEdge, -front.Normal, Ap(122, 1000));
        Assert.False(square.Contacts[0].EdgeRuleApplied);
        Assert.Equal("Верхний лобовой", square.Contacts[0].PlateName);
        Assert.Equal(0f, square.Contacts[0].ImpactAngle, 1);
    }

    [Fact]
    public void Shot_SpacedArmourModulesTracksAndHe()
    {
        var e100 = Stock("germany:e100");
        var m = ArmorModel.For(e100);
        // Picks the right-hand hull skirt and shoots it along −X, coming in from the +X side.
        var skirt = m.Bodies.First(b => b.Kind == ArmorKind.Spaced && b.Frame == ArmorFrame.Hull && b.Name.StartsWith("Skirt R"));
        var at = skirt.Center;
        var dir = -Vector3.UnitX;
        // 5 mm cannot get through the skirt, so the shell stops there without reaching the main
        // armour.
        var stopped = Shoot(m, at, dir, Ap(128, 5));
        Assert.Equal(ContactResult.SpacedStopped, stopped.Contacts[0].Result);
        Assert.Equal(ShotOutcome.HitSpacedOnly, stopped.Outcome);
        var through = Shoot(m, at, dir, Ap(128, 1000));
        Assert.Equal(ContactResult.SpacedPenetrated, through.Contacts[0].Result);
        Assert.Equal(ShotOutcome.Penetration, through.Outcome);
        // The second contact sees less than 1000 because passing the skirt already used some up.
        Assert.True(through.Contacts[1].PenetrationBefore < 1000f);              // the skirt took its share

        // behind the armour the shell strikes modules and crew (every roll a hit here)
        var kv = Stock("ussr:kv");
        var km = ArmorModel.For(kv);
        var engine = km.Modules.First(x => x.Kind == ModuleKind.Engine);
        // Roll 0 makes every module roll a hit and 0.99 makes none, so the engine is damaged only
        // in the first shot. The shot runs along +Z and enters from −Z.
        var rear = Shoot(km, engine.Center, Vector3.UnitZ, Ap(122, 1000), rng: 0f);
        Assert.Contains(rear.ModuleDamages, d => d.Kind == ModuleKind.Engine && d.Damage == 75f);
        Assert.Empty(Shoot(km, engine.Center, Vector3.UnitZ, Ap(122, 1000), rng: 0.99f).ModuleDamages);
        var driver = km.Modules.First(x => x.Kind == ModuleKind.Crew && (kv.Crew[x.CrewIndex] & CrewRoles.Driver) != 0);
        // The driver is found through the crew role bits, and this shot runs along −Z, entering
        // from the +Z end.
        var front = Shoot(km, driver.Center, -Vector3.UnitZ, Ap(122, 1000), rng: 0f);
        Assert.Contains(front.ModuleDamages, d => d.Kind == ModuleKind.Crew && d.CrewIndex == driver.CrewIndex);

        // a track takes the hit as module damage
        var track = km.Bodies.First(b => b.LinkedModule == ModuleKind.TrackLeft);
        // Even 1 mm penetration leaves the track with module damage, recorded with no crew index.
        // The point is shifted 0.5 m along Z, and the shot comes from −X.
        var trackHit = Shoot(km, track.Center + new Vector3(0, 0, 0.5f), Vector3.UnitX, Ap(122, 1), rng: 0f);
        Assert.Contains(trackHit.ModuleDamages, d => d.Kind == ModuleKind.TrackLeft && d.CrewIndex == -1);

        // HE: bursts on armour it cannot defeat and splashes; or explodes inside
        var ms1 = ArmorModel.For(Stock("ussr:ms1"));
        // 38 mm of penetration with a 1 m explosion radius serves both cases: too little for the
        // KV turret, enough for the 16 mm side of ms1.
        var he = new ShellDef { Kind = ShellKind.HE, CaliberMm = 76, Damage = 300, DamageModules = 150, Pen100 = 38, Pen500 = 38,
            MaxDistance = 720, ExplosionRadius = 1f };
        var (roofPoint, up) = FaceOf(km, "Turret", "Лоб башни");
        var burst = Shoot(km, roofPoint, -up, he);
        Assert.Equal(ShotOutcome.ExplosionOnArmor, burst.Outcome);
        Assert.NotNull(burst.ExplosionPoint);
        Assert.Equal(0f, burst.HpDamage);
        var (msSide, msN) = FaceOf(ms1, "Hull upper", "Борт");
        // Burst 0.3 m off the ms1 side. The result must equal CombatRules.HeSplashDamage with the
        // 16 mm side thickness and the 1 m radius. Setting the boolean argument lowers it, and at
        // 5 m, well outside the radius, it is 0.
        float splash = ShellTracer.SplashDamage(ms1, Origin, msSide + msN * 0.3f, he, 1f, false, null, new FixedRandom(0f));
        Assert.Equal(CombatRules.HeSplashDamage(300f, 0.3f, 1f, 16f, false), splash, 2);
        Assert.True(ShellTracer.SplashDamage(ms1, Origin, msSide + msN * 0.3f, he, 1f, true, null, new FixedRandom(0f)) < splash);
        Assert.Equal(0f, ShellTracer.SplashDamage(ms1, Origin, msSide + msN * 5f, he, 1f, false, null, new FixedRandom(0f)));
        // Once through the 16 mm side the HE explodes inside. It deals its full 300 to HP and
        // marks its module hits as from the explosion.
        var inside = Shoot(ms1, msSide, -msN, he, rng: 0f);
        Assert.Equal(ShotOutcome.Penetration, inside.Outcome);
        Assert.Equal(300f, inside.HpDamage);
        Assert.Contains(inside.ModuleDamages, d => d.FromExplosion);
    }
}
