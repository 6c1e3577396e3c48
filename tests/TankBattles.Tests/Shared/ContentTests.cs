/*
 * Checks the static game content and the rules that turn a tree and a setup into a vehicle.
 * Catalog, VehicleData and VehicleTrees must agree on every vehicle, and unlock and next-vehicle
 * edges must resolve both ways. Prices, sell values and ammo costs follow fixed rules.
 * VehicleConfig normalizes, checks, fits, weighs and builds setups, and the tests confirm each
 * outfit item changes only its own stat. Equipment and consumables fit only matching vehicles and
 * calibres, and Normalize drops those that don't.
 */
using TankBattles.Shared.Combat;
using TankBattles.Shared.Content;
using TankBattles.Shared.Economy;
using Xunit;

namespace TankBattles.Tests.Shared;

/// <summary>Catalogue, trees, prices, setups, composed vehicles and outfit (shared.md §6, jobs 1, 2, 4–7).</summary>
public class ContentTests
{
    // Job 1
    [Fact]
    public void Catalogue_FindsEveryVehicleAndTheFreeStarters()
    {
        // The starters come in this order: the Soviet one first, then the German one.
        Assert.Equal(new[] { Nation.Ussr, Nation.Germany },
            Catalog.StarterVehicles.Select(id => Catalog.FindVehicle(id).Nation).ToArray());
        foreach (var id in Catalog.StarterVehicles)
        {
            Assert.Equal(1, Catalog.FindVehicle(id).Tier);
            Assert.Equal(0, VehicleTrees.Find(id).Price);
            // Find must return the very instance held in All, not a copy.
            Assert.Same(VehicleData.Find(id), VehicleData.All.First(v => v.Id == id));
        }
        foreach (var v in Catalog.Vehicles)
        {
            Assert.NotNull(VehicleTrees.Find(v.Id));
            Assert.Equal(v.Id, VehicleData.Find(v.Id).Id);
        }
        // Unknown and null ids give null instead of throwing.
        Assert.Null(Catalog.FindVehicle("ussr:nope"));
        Assert.Null(Catalog.FindVehicle(null));
        Assert.Null(VehicleData.Find(null));
        Assert.Equal(1000, Catalog.FindMap("malinovka").Size);
        Assert.Null(Catalog.FindMap("nowhere"));
    }

    // Job 2
    [Fact]
    public void Trees_UnlocksEdgesAndStockResolve_AndStockGunsMount()
    {
        // There is exactly one tree per catalogued vehicle.
        Assert.Equal(Catalog.Vehicles.Count, VehicleTrees.All.Count);
        foreach (var tree in VehicleTrees.All)
        {
            foreach (var u in tree.Unlocks)
            {
                // Both ends of every unlock edge are items of this tree, and RequiredFor gives the
                // same prerequisite back.
                Assert.NotNull(tree.Item(u.Item));
                Assert.NotNull(tree.Item(u.Requires));
                Assert.Equal(u.Requires, tree.RequiredFor(u.Item));
            }
            foreach (var n in tree.Next)
            {
                Assert.NotNull(Catalog.FindVehicle(n.VehicleId));
                // Every next-vehicle link must show up in reverse through ParentsOf. Via is either
                // absent or an item of this tree.
                Assert.Contains(VehicleTrees.ParentsOf(n.VehicleId), p => p.Tree == tree);
                Assert.True(n.Via == null || tree.Item(n.Via) != null, n.Via);
            }
            foreach (var type in VehicleSetup.Slots)
            {
                // Each slot of the stock setup holds an item of that slot's type, and the global
                // item lookup reports the same type.
                var item = tree.Item(tree.Stock.Get(type));
                Assert.Equal(type, item.Type);
                Assert.Equal(type, VehicleTrees.FindItem(item.Id).Type);
            }
            foreach (var turret in tree.Turrets)
                foreach (var mount in turret.Guns)
                    Assert.NotNull(tree.Item<GunItem>(mount.Gun));
            // The stock turret can mount the stock gun, and the stock setup passes every check.
            Assert.NotNull(tree.Item<TurretItem>(tree.Stock.Turret).Mount(tree.Stock.Gun));
            Assert.Equal(SetupProblem.None, VehicleConfig.Check(tree, tree.Stock));
        }
        // ms1 is a tree root with no parents.
        Assert.Empty(VehicleTrees.ParentsOf("ussr:ms1"));
        Assert.Null(VehicleTrees.Find("ussr:nope"));
        Assert.Null(VehicleTrees.FindItem("ussr:gun:nope"));
    }

    // Job 4
    [Fact]
    public void Prices_VehiclesModulesOutfitCamo_AndSellPrice()
    {
        foreach (var tree in VehicleTrees.All)
        {
            bool starter = Catalog.StarterVehicles.Contains(tree.VehicleId);
            // The price is zero for the starters and for no other vehicle.
            Assert.Equal(starter, tree.Price == 0);
            Assert.Equal(tree.Price / 2, Prices.Sell(tree.Price));
            foreach (var item in tree.Items.Where(i => !tree.IsStock(i.Id) && i.Xp > 0))
                Assert.True(item.Price > 0, item.Id);
        }
        // Sell halves with integer division, so 5 gives 2.
        Assert.Equal(2, Prices.Sell(5));          // rounds down
        Assert.All(Outfit.Equipment, e => Assert.True(e.Price > 0));
        Assert.All(Outfit.Consumables, c => Assert.True(c.Price > 0));
        int tier = Catalog.FindVehicle("germany:tiger").Tier;
        // Camo prices grow linearly with tier. For example, tier 7 would cost 175 gold or 17,500
        // credits.
        Assert.Equal(25 * tier, Outfit.CamoGold(tier));
        Assert.Equal(2_500 * tier, Outfit.CamoCredits(tier));
        // a shell's price is paid per piece, in gold for premium shells
        var shells = VehicleData.Find("ussr:ms1").Gun.Shells;
        // The counts 2, 3 and 1 are charged per piece against each shell's price. Shell 1 is paid
        // in gold and shells 0 and 2 in credits.
        var (credits, gold) = ServiceRules.AmmoCost(shells, new[] { 0, 0, 0 }, new[] { 2, 3, 1 });
        Assert.Equal(2L * shells[0].Price + shells[2].Price, credits);
        Assert.Equal(3L * shells[1].Price, gold);
    }

    // Job 5
    [Fact]
    public void Setup_NormalizeCheckFitMassAndAmmo()
    {
        var tree = VehicleTrees.Find("ussr:ms1");
        // junk and empty slots fall back to the stock items, the ammo to the default load
        var junk = new VehicleSetup { Turret = "x", Gun = "y", Engine = null, Chassis = "", Radio = "z",
            Ammo = new[] { 999, 0, 0 }, Equipment = new[] { "toolbox", "toolbox", "nope" } };
        var s = VehicleConfig.Normalize(tree, junk);
        // Compared through ToString, every item slot has fallen back to stock.
        Assert.Equal(tree.Stock.ToString(), s.ToString());
        var gun = tree.Item<GunItem>(s.Gun);
        int capacity = tree.Item<TurretItem>(s.Turret).Mount(s.Gun).Ammo;
        // The 999 load is replaced by the default load, which fills the mount's capacity exactly.
        Assert.Equal(VehicleConfig.DefaultAmmo(gun, capacity), s.Ammo);
        Assert.Equal(capacity, VehicleConfig.Sum(s.Ammo));
        Assert.Equal(0, s.Ammo[Array.FindIndex(gun.Shells, x => x.Gold)]);   // no gold shells by default
        // The duplicate toolbox and the unknown id are cleared, leaving nulls in their slots.
        Assert.Equal(new[] { "toolbox", null, null }, s.Equipment);            // one per kind, known only
        // A load of 5, 0, 1 is kept unchanged.
        Assert.Equal(new[] { 5, 0, 1 }, VehicleConfig.Normalize(tree, new VehicleSetup { Ammo = new[] { 5, 0, 1 } }).Ammo);

        // mass: hull plus the installed items plus equipment
        float items = tree.HullWeightKg + VehicleSetup.Slots.Sum(t => tree.Item(tree.Stock.Get(t)).WeightKg);
        Assert.Equal(items, VehicleConfig.MassKg(tree, tree.Stock));
        // The toolbox adds 100 kg, and the suspension raises the load limit by 10 %.
        Assert.Equal(items + 100, VehicleConfig.MassKg(tree, Kit.With(tree, new[] { "toolbox" })));
        Assert.Equal(VehicleConfig.LoadLimitKg(tree, tree.Stock) * 1.1f,
            VehicleConfig.LoadLimitKg(tree, Kit.With(tree, new[] { "suspension" })), 3);

        // the check order: unknown item, then gun fit, then mass
        var bad = tree.Stock.Clone(); bad.Radio = "nope";
        Assert.Equal(SetupProblem.UnknownItem, VehicleConfig.Check(tree, bad));
        Assert.Equal(SetupProblem.GunNotMountable,
            VehicleConfig.Check(tree, VehicleConfig.WithItems(tree, tree.Stock, "ussr:gun:45_mm_mod_1932")));
        Assert.Equal(SetupProblem.Overweight,
            VehicleConfig.Check(tree, VehicleConfig.WithItems(tree, tree.Stock, "ussr:engine:amo_3")));

        // Fit brings the turret and the chassis the item needs; owned items are preferred
        var fit = VehicleConfig.Fit(tree, tree.Stock, "ussr:gun:45_mm_mod_1932", id => tree.IsStock(id));
        Assert.Equal(new[] { "ussr:ms1:turret:ms_1_modernized", "ussr:ms1:chassis:t_18" }, fit.With);
        Assert.False(fit.Available);
        Assert.Equal("ussr:gun:45_mm_mod_1932", fit.Setup.Gun);
        Assert.Equal(SetupProblem.None, VehicleConfig.Check(tree, fit.Setup));
        // The amo_3 engine fits once owning is no barrier, and an unknown item gives null.
        Assert.True(VehicleConfig.Fit(tree, tree.Stock, "ussr:engine:amo_3", _ => true).Available);
        Assert.Null(VehicleConfig.Fit(tree, tree.Stock, "nope", _ => true));
    }

    // Job 6
    [Fact]
    public void Build_EveryTurretAndGun_ComposesAFightingVehicle()
    {
        // Collects config keys, so that two setups sharing a key fail the test.
        var keys = new HashSet<string>();
        foreach (var (tree, setup) in Kit.AllSetups())
        {
            var d = VehicleConfig.Build(tree.VehicleId, setup, null);
            var turret = tree.Item<TurretItem>(setup.Turret);
            var mount = turret.Mount(setup.Gun);
            Assert.Equal(setup.Gun, d.Setup.Gun);
            Assert.Equal(turret.Hp, d.HpStock);
            // The built gun shares the tree item's shell array instead of copying it. Reload time
            // and ammo come from the turret's mount for that gun.
            Assert.Same(tree.Item<GunItem>(setup.Gun).Shells, d.Gun.Shells);
            Assert.Equal(mount.ReloadS, d.Gun.ReloadS, 3);
            Assert.Equal(mount.Ammo, d.Gun.Ammo);
            // MassT is MassKg of the normalized setup divided by 1000.
            Assert.Equal(VehicleConfig.MassKg(tree, d.Setup) / 1000f, d.MassT, 3);
            Assert.Equal(turret.ArmorFront, d.Armor.TurretFront.Thickness);
            Assert.True(keys.Add(d.ConfigKey), d.ConfigKey);
            bool modelled = VehicleModels.For(tree.VehicleId) != null;
            Assert.Equal(modelled, d.Model != null);
            // A modelled vehicle picks the model for its exact turret and gun.
            if (modelled) Assert.Same(VehicleModels.For(tree.VehicleId, setup.Turret, setup.Gun), d.Model);
            var state = new VehicleCombatState(d);
            Assert.Equal(turret.Hp, state.MaxHp);
            // The combat state keeps one shell in the breech, so the racks start with one less
            // than the mount's ammo.
            Assert.Equal(mount.Ammo - 1, state.Ammo.Sum());   // one in the breech
        }
        // a skilled crew: faster reload, untrained one slower
        var kv = VehicleTrees.Find("ussr:kv");
        float nominal = VehicleConfig.Build(kv.VehicleId, kv.Stock, null).Gun.ReloadS;
        var green = new CrewSkills { Loader = 50f };
        // A loader skill of 50 makes reloading slower than with no skills passed (null). An
        // unknown vehicle id builds nothing.
        Assert.True(VehicleConfig.Build(kv.VehicleId, kv.Stock, green).Gun.ReloadS > nominal);
        Assert.Null(VehicleConfig.Build("ussr:nope", kv.Stock, null));
    }

    // Job 7
    [Fact]
    public void Outfit_EachKindChangesItsCataloguedStat()
    {
        var tree = VehicleTrees.Find("ussr:kv");          // heavy, Soviet, tier 5, 76 mm stock gun
        var d0 = VehicleConfig.Build(tree.VehicleId, tree.Stock, null);
        VehicleDef With(params string[] eq) => VehicleConfig.Build(tree.VehicleId, Kit.With(tree, eq), null);
        VehicleDef Using(params string[] co) => VehicleConfig.Build(tree.VehicleId, Kit.With(tree, null, co), null);

        Assert.True(With("camoNet").Traits.CamoNet);
        Assert.True(With("binoculars").Traits.Binoculars);
        // Each assertion is a ratio against the stock build d0, so it holds whatever the base
        // values are.
        Assert.Equal(1.25f, With("toolbox").Traits.RepairSpeed / d0.Traits.RepairSpeed, 3);
        Assert.Equal(1.15f, With("spallLarge").Traits.SpallLiner, 3);
        Assert.Equal(1.5f, With("wetAmmo1").Modules.AmmoRack / d0.Modules.AmmoRack, 3);
        Assert.Equal(1.5f, With("cyclone").Modules.Engine / d0.Modules.Engine, 3);
        var susp = With("suspension");
        Assert.Equal(1.3f, susp.Modules.Track / d0.Modules.Track, 3);
        // The suspension strengthens the tracks but leaves ChassisMoveFactor untouched.
        Assert.Equal(d0.ChassisMoveFactor, susp.ChassisMoveFactor);
        Assert.Equal(0.9f, With("rammerMedium").Gun.ReloadS / d0.Gun.ReloadS, 3);
        Assert.Equal(1f / 1.1f, With("gld").Gun.AimTimeS / d0.Gun.AimTimeS, 3);
        var optics = With("optics");
        Assert.Equal(1.1f, optics.ViewRangeM / d0.ViewRangeM, 3);
        Assert.True(optics.Traits.CoatedOptics);
        // each leaves the others alone
        Assert.Equal(d0.Modules.Engine, With("wetAmmo1").Modules.Engine);
        Assert.Equal(d0.Gun.ReloadS, With("gld").Gun.ReloadS);

        Assert.Equal(1.05f, Using("llOil").EnginePowerHp / d0.EnginePowerHp, 3);
        Assert.Equal(1.1f, Using("governor").EnginePowerHp / d0.EnginePowerHp, 3);
        Assert.Equal(1.1f, Using("repairLarge").Traits.RepairSpeed / d0.Traits.RepairSpeed, 3);
        Assert.Equal(0.95f, Using("aidLarge").Traits.CrewProtection, 3);
        var ext = Using("extAuto");
        Assert.True(ext.Traits.AutoExtinguisher);
        Assert.Equal(0.9f, ext.Modules.EngineFireChance / d0.Modules.EngineFireChance, 3);
        // On pz4, fuel105 raises both engine power and turret traverse by 10 %.
        var pz4 = VehicleTrees.Find("germany:pz4");
        var p0 = VehicleConfig.Build(pz4.VehicleId, pz4.Stock, null);
        var fuel = VehicleConfig.Build(pz4.VehicleId, Kit.With(pz4, null, new[] { "fuel105" }), null);
        Assert.Equal(1.1f, fuel.EnginePowerHp / p0.EnginePowerHp, 3);
        Assert.Equal(1.1f, fuel.TurretTraverseDegS / p0.TurretTraverseDegS, 3);
        var grousers = VehicleConfig.Build(pz4.VehicleId, Kit.With(pz4, new[] { "grousers" }), null);
        // 0.909 ≈ 1 / 1.1, the grousers' effect on terrain resistance entry 2.
        Assert.Equal(0.909f, grousers.TerrainResistance[2] / p0.TerrainResistance[2], 3);
        var is3 = VehicleTrees.Find("ussr:is3");                 // heavy, tier 8
        var i0 = VehicleConfig.Build(is3.VehicleId, is3.Stock, null);
        var stab = VehicleConfig.Build(is3.VehicleId, Kit.With(is3, new[] { "stabMk2" }), null);
        // On is3, stabMk2 cuts both the chassis move factor and the gun's turret rotation factor
        // to 0.8.
        Assert.Equal(0.8f, stab.ChassisMoveFactor / i0.ChassisMoveFactor, 3);
        Assert.Equal(0.8f, stab.Gun.TurretRotationFactor / i0.Gun.TurretRotationFactor, 3);
    }

    [Fact]
    public void Outfit_FitsByClassTierNationAndCalibre_AndNormalizeDropsWhatDoesNotFit()
    {
        var kv = Catalog.FindVehicle("ussr:kv");
        var pz4 = Catalog.FindVehicle("germany:pz4");
        var ms1 = Catalog.FindVehicle("ussr:ms1");
        // Asks whether the equipment fits the vehicle info with the given gun calibre.
        bool Eq(string id, VehicleInfo v, float cal) => Outfit.FindEquipment(id).Fits(v, cal);
        Assert.True(Eq("spallSmall", ms1, 37) && !Eq("spallSmall", kv, 76));
        Assert.True(Eq("spallLarge", kv, 76) && !Eq("spallLarge", pz4, 75));
        // The rammers split by calibre. The medium one fits the KV at 76 mm but not at 122 mm,
        // where the large one fits.
        Assert.True(Eq("rammerMedium", kv, 76) && !Eq("rammerMedium", kv, 122) && Eq("rammerLarge", kv, 122));
        Assert.True(Eq("grousers", pz4, 75) && !Eq("grousers", kv, 76));
        Assert.True(Eq("vents3", kv, 76) && !Eq("vents3", pz4, 75) && Eq("vents2", pz4, 75));
        Assert.True(Eq("wetAmmo1", kv, 76) && !Eq("wetAmmo2", kv, 76));
        // The two oil and fuel consumables each fit only one of the two vehicles, in opposite
        // ways.
        Assert.True(Outfit.FindConsumable("llOil").Fits(kv) && !Outfit.FindConsumable("llOil").Fits(pz4));
        Assert.True(Outfit.FindConsumable("fuel100").Fits(pz4) && !Outfit.FindConsumable("fuel100").Fits(kv));
        Assert.Null(Outfit.FindEquipment(null));

        var tree = VehicleTrees.Find("ussr:kv");
        // The grousers and fuel100 don't fit the KV. The second llOil duplicates the first.
        var s = VehicleConfig.Normalize(tree, Kit.With(tree, new[] { "grousers", "vents3", "spallLarge" },
            new[] { "fuel100", "llOil", "llOil" }));
        // Slots keep their positions. Dropped items leave nulls rather than shifting the others
        // forward.
        Assert.Equal(new[] { null, "vents3", "spallLarge" }, s.Equipment);
        Assert.Equal(new[] { null, "llOil", null }, s.Consumables);
    }
}
