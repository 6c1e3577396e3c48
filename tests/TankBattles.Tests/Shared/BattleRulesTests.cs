/*
 * Exercises the runtime combat rules on stock KV vehicles built by helpers. VehicleCombatState
 * takes synthetic traces, ticks and consumable use through module damage, fire, crew loss,
 * reloading and each kind of destruction. AimingModel and Ballistics are checked for dispersion
 * decay and elevation. DetectionRules and SpotTracker are checked for view, camouflage, radio
 * relay and lingering sight. BaseCapture and CollisionDamage are checked for capture rates, resets
 * and ram and fall damage. Fixed random sources make every probabilistic roll either always pass
 * or always fail.
 */
using System.Numerics;
using TankBattles.Shared.Combat;
using TankBattles.Shared.Content;
using Xunit;

namespace TankBattles.Tests.Shared;

/// <summary>Combat state, aiming and ballistics, detection, base capture and collisions (shared.md §6, jobs 12–15).</summary>
public class BattleRulesTests
{
    /// <summary>
    /// Always (0) makes every chance roll succeed and Never (0.99) makes them fail, so a test can
    /// force a fire or rule one out.
    /// </summary>
    static readonly FixedRandom Always = new(0f), Never = new(0.99f);

    /// <summary>
    /// The consumable ids fill slots in order, and UseConsumable later refers to them by that slot
    /// index.
    /// </summary>
    static VehicleCombatState Kv(params string[] consumables)
    {
        var tree = VehicleTrees.Find("ussr:kv");
        return new VehicleCombatState(VehicleConfig.Build(tree.VehicleId, Kit.With(tree, null, consumables), null));
    }

    /// <summary>
    /// A trace holding one module hit. The crew index defaults to −1 for non-crew modules.
    /// </summary>
    static TraceResult Hit(ModuleKind kind, float damage, int crew = -1)
    {
        var t = new TraceResult();
        t.ModuleDamages.Add(new ModuleDamage { Kind = kind, Damage = damage, CrewIndex = crew });
        return t;
    }

    // Job 12
    [Fact]
    public void CombatState_HpModulesFireAmmoRackCrewReloadAndConsumables()
    {
        // Slot 0 is the repair kit, slot 1 first aid and slot 2 the manual extinguisher.
        var s = Kv("repairSmall", "aidSmall", "extManual");
        Assert.True(s.ReadyToFire);
        int ammo = s.Ammo.Sum();
        // The first shot comes out of the breech, so the rack count changes only after the reload
        // draws a new shell.
        Assert.True(s.TryFire(out var shell));
        Assert.Same(s.Def.Gun.Shells[0], shell);
        Assert.False(s.ReadyToFire);
        Assert.Equal(s.Def.Gun.ReloadS, s.ReloadTotal, 3);
        s.Tick(s.ReloadTotal + 0.01f, 0, 0, 0);
        Assert.True(s.ReadyToFire);
        // After the reload completes, the racks hold one shell less than before firing.
        Assert.Equal(ammo - 1, s.Ammo.Sum());

        // nothing to mend: the repair kit stays in its slot
        Assert.False(s.UseConsumable(0));
        // a broken engine immobilizes and starts to mend itself; the kit repairs it fully
        s.ApplyTrace(Hit(ModuleKind.Engine, 10_000f), Never);
        Assert.True(s.Immobilized);
        Assert.Equal(ModuleCondition.Destroyed, s.Module(ModuleKind.Engine).Condition);
        Assert.Contains(s.PendingEvents, e => e.Kind == CombatEventKind.ModuleDestroyed && e.Module == ModuleKind.Engine);
        // After ModuleRepairTime the engine comes back as Damaged rather than Normal, at half
        // power.
        s.Tick(VehicleCombatState.ModuleRepairTime + 0.1f, 0, 0, 0);
        Assert.False(s.Immobilized);
        Assert.Equal(ModuleCondition.Damaged, s.Module(ModuleKind.Engine).Condition);
        Assert.Equal(0.5f, s.EnginePowerFactor, 3);
        Assert.True(s.UseConsumable(0));
        Assert.Equal(ModuleCondition.Normal, s.Module(ModuleKind.Engine).Condition);
        Assert.False(s.UseConsumable(0));                                  // spent

        // a destroyed fuel tank burns the HP pool until the extinguisher
        s.ClearEvents();
        s.ApplyTrace(Hit(ModuleKind.FuelTank, 10_000f), Never);
        Assert.True(s.OnFire);
        Assert.Contains(s.PendingEvents, e => e.Kind == CombatEventKind.FireStarted);
        float hp = s.Hp;
        s.Tick(1f, 0, 0, 0);
        // One second of fire costs MaxHp × FireBurnFractionPerSec.
        Assert.Equal(hp - s.MaxHp * VehicleCombatState.FireBurnFractionPerSec, s.Hp, 2);
        Assert.True(s.UseConsumable(2));
        Assert.False(s.OnFire);

        // crew: a knocked-out gunner is revived by the first-aid kit
        int gunner = Array.FindIndex(s.Crew, c => (c.Roles & CrewRoles.Gunner) != 0);
        // 50 damage to the gunner's crew module knocks him out, which slows aiming (AimTimeFactor
        // above 1).
        s.ApplyTrace(Hit(ModuleKind.Crew, 50f, gunner), Never);
        Assert.True(s.Crew[gunner].KnockedOut);
        Assert.True(s.Aiming.AimTimeFactor > 1f);
        Assert.True(s.UseConsumable(1));
        Assert.False(s.Crew[gunner].KnockedOut);
        // ConsumedInBattle gives one flag per slot, and all three have now been used.
        Assert.Equal(new[] { true, true, true }, s.ConsumedInBattle());

        // a broken gun cannot fire; a shell in the HP pool; the ammo rack detonates
        s.ApplyTrace(Hit(ModuleKind.Gun, 10_000f), Never);
        Assert.False(s.CanFire);
        s.ApplyTrace(new TraceResult { HpDamage = 100f }, Never);
        // HP is now the earlier value minus one second of burning minus the 100 just dealt, so the
        // extinguisher stopped the burn.
        Assert.Equal(hp - s.MaxHp * VehicleCombatState.FireBurnFractionPerSec - 100f, s.Hp, 2);
        s.ClearEvents();
        s.ApplyTrace(Hit(ModuleKind.AmmoRack, 10_000f), Never);
        Assert.True(s.IsDestroyed && s.AmmoRackExploded);
        Assert.Equal(DestroyReason.AmmoRackExplosion, s.Destroyed);
        // The Destroyed event carries its DestroyReason cast to float in Amount.
        Assert.Contains(s.PendingEvents, e => e.Kind == CombatEventKind.Destroyed && e.Amount == (float)DestroyReason.AmmoRackExplosion);
        Assert.False(s.UseConsumable(0));
    }

    [Fact]
    public void CombatState_DeathsByHpFireCrewAndAutoExtinguisher()
    {
        var shot = Kv();
        // Overkill damage clamps HP at 0 rather than going negative.
        shot.ApplyTrace(new TraceResult { HpDamage = 1e6f }, Never);
        Assert.Equal(DestroyReason.Shot, shot.Destroyed);
        Assert.Equal(0f, shot.Hp);

        var crew = Kv();
        // 1 damage to each crew member in turn kills the whole crew, which destroys the vehicle.
        for (int i = 0; i < crew.Crew.Length; i++) crew.ApplyTrace(Hit(ModuleKind.Crew, 1f, i), Never);
        Assert.Equal(DestroyReason.CrewKilled, crew.Destroyed);

        var fire = Kv();
        fire.ApplyTrace(Hit(ModuleKind.FuelTank, 10_000f), Never);
        // At most 200 ticks of 0.1 s, which is 20 s. The loop stops once the fire ends or the
        // vehicle dies.
        for (int i = 0; i < 200 && !fire.IsDestroyed && fire.OnFire; i++) fire.Tick(0.1f, 0, 0, 0);
        Assert.False(fire.OnFire);                                       // burnt out by itself, about 9 s
        Assert.Contains(fire.PendingEvents, e => e.Kind == CombatEventKind.FireExtinguished);
        Assert.InRange(fire.Hp / fire.MaxHp, 0.7f, 0.76f);
        var weak = Kv();
        // Starting at 5 % HP, the fire burns the rest, so Fire is recorded as the reason.
        weak.ApplyDirectDamage(weak.MaxHp * 0.95f, DestroyReason.Shot);
        weak.ApplyTrace(Hit(ModuleKind.FuelTank, 10_000f), Never);
        for (int i = 0; i < 50 && !weak.IsDestroyed; i++) weak.Tick(0.1f, 0, 0, 0);
        Assert.Equal(DestroyReason.Fire, weak.Destroyed);

        // a heavy engine hit may start a fire; the automatic extinguisher puts it out after half a second
        var auto = Kv("extAuto");
        // 20 damage with the Always roll starts an engine fire. The automatic extinguisher counts
        // as consumed only once it acts, after 0.6 s of ticking.
        auto.ApplyTrace(Hit(ModuleKind.Engine, 20f), Always);
        Assert.True(auto.OnFire);
        Assert.Equal(new[] { false, false, false }, auto.ConsumedInBattle());
        auto.Tick(0.6f, 0, 0, 0);
        Assert.False(auto.OnFire);
        Assert.Equal(new[] { true, false, false }, auto.ConsumedInBattle());

        // shells: selecting another type sends the loaded one back and reloads
        var s = Kv();
        int before = s.Ammo[0];
        // Slot 1 holds the gold shell, and the default load carries none, so selecting it changes
        // nothing.
        s.SelectShell(1);                                                // no gold shells aboard: refused
        Assert.Equal(0, s.SelectedShell);
        s.SelectShell(2);
        // The loaded shell goes back to its rack, and nothing is loaded until the next reload
        // finishes.
        Assert.Equal(before + 1, s.Ammo[0]);
        Assert.Equal(-1, s.LoadedShell);
        s.Tick(s.ReloadTotal + 0.01f, 0, 0, 0);
        Assert.Equal(2, s.LoadedShell);
    }

    // Job 13
    [Fact]
    public void Aiming_DispersionAimTimeDeviation_AndBallistics()
    {
        var s = Kv();
        var a = s.Aiming;
        var g = s.Def.Gun;
        // Dispersion100 is the spread at 100 m, so the base angle is atan(Dispersion100 / 100).
        // For example, 0.4 gives about 0.004 rad.
        Assert.Equal(Math.Atan(g.Dispersion100 / 100f), a.BaseAngle, 5);
        s.Tick(30f, 0, 0, 0);
        Assert.Equal(1f, a.Factor, 3);                                   // converged, nominal crew
        a.OnShot(0, 0, 0);
        // A shot raises the factor to √(1 + f²). For f = 4 that is √17 ≈ 4.12.
        float afterShot = (float)Math.Sqrt(1 + g.AfterShotFactor * g.AfterShotFactor);
        Assert.Equal(afterShot, a.Factor, 3);
        s.Tick(g.AimTimeS, 0, 0, 0);
        // One aim time divides the factor by e, so 4.12 becomes about 1.52.
        Assert.Equal(afterShot / MathF.E, a.Factor, 3);                  // e-fold per aim time
        s.Tick(30f, 30f, 0, 0);
        Assert.True(a.Factor > 1.5f);                                    // moving spreads the aim
        // The dispersion angle is the base angle times the current factor.
        Assert.Equal(a.BaseAngle * a.Factor, a.DispersionAngle, 5);

        var dir = Vector3.UnitZ;
        // With 0 as the second random value the direction is unchanged. With 9 the deviation
        // clamps to the 0.01 rad dispersion.
        Assert.Equal(dir, AimingModel.Deviate(dir, 0.01f, new FixedRandom(0.3f, 0f)));
        var far = AimingModel.Deviate(dir, 0.01f, new FixedRandom(0.3f, 9f));
        Assert.Equal(0.01f, MathF.Acos(Vector3.Dot(far, dir)), 3);       // capped at the dispersion

        // the elevation sends the shell through the aimed point
        float speed = g.Shells[0].Speed;
        Assert.Equal(speed, Ballistics.AimSpeed(s.Def, s.LoadedShell, s.SelectedShell));
        // The elevation for a point 400 m away and 5 m up is checked by flying the shell for 400 /
        // v.Z seconds and reading its height.
        float deg = Ballistics.ElevationDeg(400f, 5f, speed);
        var v = new Vector3(0, MathF.Sin(deg * MathF.PI / 180f), MathF.Cos(deg * MathF.PI / 180f)) * speed;
        var p = Ballistics.PositionAt(Vector3.Zero, v, 400f / v.Z);
        Assert.Equal(5f, p.Y, 1);
        // A target out of reach gets 45°.
        Assert.Equal(45f, Ballistics.ElevationDeg(100_000f, 0f, speed));  // out of reach
        // Over 2 s the vertical velocity drops by exactly 2 × ShellGravity, with no drag on that
        // axis.
        Assert.Equal(-Ballistics.ShellGravity * 2f, Ballistics.VelocityAt(v, 2f).Y - v.Y, 3);
    }

    // Job 14
    [Fact]
    public void Detection_ViewCamoRadioAndSpotting()
    {
        var s = Kv();
        var d = s.Def;
        Assert.Equal(d.ViewRangeM, DetectionRules.ViewRange(s), 2);
        s.ApplyTrace(Hit(ModuleKind.Surveying, 10_000f), Never);
        // A destroyed surveying module cuts the view range to a quarter, while the radio range
        // stays unchanged.
        Assert.Equal(d.ViewRangeM * 0.25f, DetectionRules.ViewRange(s), 2);
        Assert.Equal(d.RadioRangeM, DetectionRules.RadioRange(s), 2);

        float still = DetectionRules.CamoFactor(d, false, false);
        // Each of the two boolean arguments, set on its own, lowers the factor, and the third
        // gives a strictly smaller one.
        Assert.Equal(d.CamoStill * 0.5f, still, 4);                    // untrained camouflage
        Assert.True(DetectionRules.CamoFactor(d, true, false) <= still);
        Assert.True(DetectionRules.CamoFactor(d, false, true) < still);
        var net = VehicleConfig.Build("ussr:kv", Kit.With(VehicleTrees.Find("ussr:kv"), new[] { "camoNet" }), null);
        // With the camo net, the factor at 3 s is 1.25 times the factor at 0 s.
        Assert.Equal(1.25f * DetectionRules.CamoFactorInBattle(net, false, false, 0f),
            DetectionRules.CamoFactorInBattle(net, false, false, 3f), 4);
        // View ranges above 445 are cut to 445, and camouflage then scales linearly down to 50 m.
        // So 300 with camo 0.4 gives 300 − 250 × 0.4 = 200.
        Assert.Equal(445f, DetectionRules.SpottingRange(600f, 0f));
        Assert.Equal(50f, DetectionRules.SpottingRange(300f, 1f));
        Assert.Equal(300f - 250f * 0.4f, DetectionRules.SpottingRange(300f, 0.4f), 3);

        var eye = new SpotTracker.Unit { Slot = 0, Team = 1, Alive = true, ViewRange = 400f, RadioRange = 300f };
        // The enemy has no view range set, so its own sight falls to the 50 m floor. Camo 0 lets
        // the observer's full 400 m view reach 300 m.
        var enemy = new SpotTracker.Unit { Slot = 1, Team = 2, Alive = true, Position = new Vector3(0, 0, 300), CamoFactor = 0f };
        var ally = new SpotTracker.Unit { Slot = 2, Team = 1, Alive = true, Position = new Vector3(0, 0, -500), RadioRange = 300f };
        var units = new[] { eye, enemy, ally };
        var t = new SpotTracker(3, new FixedRandom(0f));
        bool los = true;
        // The callback answers line of sight for every pair. Flipping `los` later cuts all sight.
        t.Update(0f, units, (_, _) => los);
        Assert.True(t.Spotted(0, 1));
        Assert.False(t.Spotted(1, 0));                                   // the enemy sees no further than 50 m
        Assert.True(t.VisibleTo(units, ally, enemy));                    // relayed by radio (300 + 300 ≥ 500)
        Assert.True(t.SpottedByTeam(units, 1, enemy));
        los = false;
        // With sight lost at 1 s the enemy is still marked. By 6.1 s, more than 5 s after the last
        // sighting at 0, it is gone.
        t.Update(1f, units, (_, _) => los);
        Assert.True(t.Spotted(0, 1));                                    // lingers 5 s
        t.Update(6.1f, units, (_, _) => los);
        Assert.False(t.Spotted(0, 1));
        ally.Position = new Vector3(0, 0, -700);
        Assert.False(t.VisibleTo(units, ally, enemy));
        // At 40 m the enemy is inside the 50 m range, which needs no line of sight.
        enemy.Position = new Vector3(0, 0, 40);                          // within 50 m: seen without sight
        t.Update(7f, units, (_, _) => los);
        Assert.True(t.Spotted(0, 1));
        // The dead observer still marks the enemy at 8 s, and the mark is gone by 13.1 s.
        eye.Alive = false;                                               // a dead observer's sight lingers, then ends
        t.Update(8f, units, (_, _) => los);
        Assert.True(t.Spotted(0, 1));
        t.Update(13.1f, units, (_, _) => los);
        Assert.False(t.Spotted(0, 1));
    }

    // Job 15
    [Fact]
    public void BaseCapture_AndRamAndFallDamage()
    {
        // A base with owner argument 1, centred at the origin with a 50 m radius. Units are passed
        // as (Slot, Team, Pos, Alive) tuples.
        var b = new BaseCapture(1, Vector3.Zero, 50f);
        var inside = (Slot: 3, Team: 2, Pos: new Vector3(10, 0, 0), Alive: true);
        var other = (Slot: 4, Team: 2, Pos: new Vector3(0, 0, 10), Alive: true);
        // One tank for 50 one-second ticks gives 50 points, so a single capturer earns 1 point per
        // second.
        for (int i = 0; i < 50; i++) b.Tick(1f, new[] { inside });
        Assert.Equal(50f, b.Points, 2);
        Assert.Equal(2, b.CapturingTeam);
        // Hitting slot 3 returns the 50 points removed. Then two capturers in one second leave the
        // base at 2.
        Assert.Equal(50f, b.OnDamaged(3), 2);                           // a hit resets the attacker
        b.Tick(1f, new[] { inside, other });
        Assert.Equal(2f, b.Points, 2);
        int ticks = 0;
        for (; !b.Captured && ticks < 100; ticks++) b.Tick(1f, new[] { inside, other, inside with { Slot = 5 }, inside with { Slot = 6 } });
        // From 2 points at 3 per second, 32 ticks reach 98 and the 33rd hits 100, clamped from
        // 101.
        Assert.Equal(33, ticks);                                         // four tanks cap at 3 points/s
        Assert.Equal(100f, b.Points);
        Assert.False(b.VictoryReady);
        b.Tick(5f, Array.Empty<(int, int, Vector3, bool)>());
        // Victory is reported only after a further 5 s tick. Once captured, a hit takes nothing
        // away.
        Assert.True(b.VictoryReady);
        Assert.Equal(0f, b.OnDamaged(3));

        // With owner 0, a second team entering pauses the capture and keeps the points. With the
        // capturer moved to 60 m, outside the 50 m radius, the capturing team returns to 0.
        var neutral = new BaseCapture(0, Vector3.Zero, 50f);
        neutral.Tick(1f, new[] { inside });
        neutral.Tick(1f, new[] { inside, (Slot: 7, Team: 1, Pos: Vector3.Zero, Alive: true) });
        Assert.True(neutral.Paused);
        Assert.Equal(1f, neutral.Points, 2);
        neutral.Tick(1f, new[] { inside with { Pos = new Vector3(60, 0, 0) } });
        Assert.Equal(0, neutral.CapturingTeam);

        // At 2.9 speed neither vehicle takes damage.
        Assert.Equal((0f, 0f), CollisionDamage.Ram(30_000, 50_000, 2.9f, 0, 0));
        var (light, heavy) = CollisionDamage.Ram(10_000, 50_000, 10f, 0, 0);
        // The lighter vehicle takes more than the heavier one. A non-zero fourth argument lowers
        // the first result.
        Assert.True(light > heavy && heavy > 0);
        Assert.True(CollisionDamage.Ram(10_000, 50_000, 10f, 200, 0).A < light);
        // A drop of 8 gives no damage, while 40 gives the full first argument. Passing MaxHp
        // therefore destroys the vehicle with FallDeath.
        Assert.Equal(0f, CollisionDamage.Fall(1000, 8f));
        Assert.Equal(1000f, CollisionDamage.Fall(1000, 40f));
        var s = Kv();
        s.ApplyDirectDamage(CollisionDamage.Fall(s.MaxHp, 40f), DestroyReason.FallDeath);
        Assert.Equal(DestroyReason.FallDeath, s.Destroyed);
    }
}
