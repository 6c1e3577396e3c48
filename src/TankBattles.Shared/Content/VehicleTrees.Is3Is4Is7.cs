/*
 * Defines the module trees for ussr:is3, ussr:is4 and ussr:is7, continuing the chain the IS tree
 * starts. Each tree's Next entry names the VehicleId built by the following method, and IS7 closes
 * the chain with empty Unlocks and Next. Each method returns one object initializer whose turrets
 * mount guns by id string, and whose Stock, ItemUnlock and NextVehicle entries also refer to ids
 * inside the same literal. Guns, engines and radios that share an id with another tree are
 * separate objects here, and several of their values differ per tree, so editing one copy leaves
 * the others unchanged.
 */
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content;

public static partial class VehicleTrees
{
    /// <summary>
    /// Returns a fresh VehicleTree for ussr:is3 on each call. As in the IS tree, each item with Xp
    /// 0 is the one named in Stock. Each of the eight other items appears once as the first id of
    /// an ItemUnlock: one turret, one engine, one chassis, two radios and three guns. The guns
    /// unlock in a straight line, from D-2-5T to D10T to D-25T to BL-9, and so do the radios, from
    /// 10RK to 12RT to R113.
    /// </summary>
    private static VehicleTree IS3()
    {
        // Hull values, with battle tiers 8 to 10. HullWeightKg plus the stock items' WeightKg
        // gives 24,020 + 11,200 + 2,600 + 750 + 10,000 + 100 = 48,670. The heaviest build (IS-3
        // turret, BL-9, V-11, either chassis, 12RT) gives 49,170. For comparison, the chassis have
        // LoadLimitT 50.56 and 53.90. Both chassis weigh 10,000, so swapping chassis does not
        // change the total.
        return new VehicleTree
        {
            VehicleId = "ussr:is3",
            Price = 2568500,
            HullWeightKg = 24020,
            RepairPerHp = 7.07f,
            BattleTierMin = 8,
            BattleTierMax = 10,
            Engines = new[]
            {
                new EngineItem { Id = "ussr:engine:v_11", Name = "V-11", Tier = 8, Xp = 0, Price = 55270, WeightKg = 750, PowerHp = 650, FireChance = 0.15f, ModuleHp = 260, Petrol = false },
                new EngineItem { Id = "ussr:engine:v_2_54is", Name = "V-2-54IS", Tier = 9, Xp = 26000, Price = 79290, WeightKg = 700, PowerHp = 700, FireChance = 0.12f, ModuleHp = 370, Petrol = false },
            },
            Guns = new[]
            {
                new GunItem
                {
                    // This is the stock gun here, so Xp is 0. The same id in the IS tree has Xp
                    // 17,000 and ModuleHp 106 against 114 here, with an identical shell set. D-25T
                    // below likewise has ModuleHp 114 here, 106 in IS and 130 in IS4. BL-9,
                    // further down, uses DefaultShare 0.6, 0 and 0.4 (still summing to 1) instead
                    // of 0.8, 0 and 0.2. It also has TurretRotationFactor 0.08 and AfterShotFactor
                    // 3, where the other guns here have 0.16 and 4.
                    Id = "ussr:gun:122_mm_d_2_5t", Name = "122 mm D-2-5T", Tier = 7,
                    Xp = 0, Price = 84980, WeightKg = 2600, CaliberMm = 122,
                    ModuleHp = 114, ArmorMm = 20,
                    ElevationSpeedDegS = 45, TurretRotationFactor = 0.16f,
                    AfterShotFactor = 4, WhileGunDamagedFactor = 2,
                    Shells = new[]
                    {
                        new ShellDef { Name = "122 mm D-2-5T AP", Kind = ShellKind.AP, CaliberMm = 122, Damage = 390, DamageModules = 351, Pen100 = 175, Pen500 = 154, Speed = 480, MaxDistance = 720, ExplosionRadius = 0, Gold = false, Price = 1025, DefaultShare = 0.8f },
                        new ShellDef { Name = "122 mm D-2-5T APCR", Kind = ShellKind.APCR, CaliberMm = 122, Damage = 390, DamageModules = 351, Pen100 = 217, Pen500 = 163, Speed = 600, MaxDistance = 720, ExplosionRadius = 0, Gold = true, Price = 12, DefaultShare = 0 },
                        new ShellDef { Name = "122 mm D-2-5T HE",  Kind = ShellKind.HE, CaliberMm = 122, Damage = 465, DamageModules = 418, Pen100 = 61, Pen500 = 61, Speed = 480, MaxDistance = 720, ExplosionRadius = 2.679f, Gold = false, Price = 922, DefaultShare = 0.2f },
                    },
                },
                new GunItem
                {
                    Id = "ussr:gun:100_mm_d10t", Name = "100 mm D10T", Tier = 7,
                    Xp = 16500, Price = 78180, WeightKg = 2257, CaliberMm = 100,
                    ModuleHp = 160, ArmorMm = 40,
                    ElevationSpeedDegS = 38, TurretRotationFactor = 0.16f,
                    AfterShotFactor = 4, WhileGunDamagedFactor = 2,
                    Shells = new[]
                    {
                        new ShellDef { Name = "100 mm UBR-412", Kind = ShellKind.AP, CaliberMm = 100, Damage = 230, DamageModules = 150, Pen100 = 175, Pen500 = 155, Speed = 716, MaxDistance = 720, ExplosionRadius = 0, Gold = false, Price = 252, DefaultShare = 0.8f },
                        new ShellDef { Name = "100 mm UBR-412P", Kind = ShellKind.APCR, CaliberMm = 100, Damage = 230, DamageModules = 140, Pen100 = 235, Pen500 = 208, Speed = 895.2f, MaxDistance = 720, ExplosionRadius = 0, Gold = true, Price = 10, DefaultShare = 0 },
                        new ShellDef { Name = "100 mm UOF-412", Kind = ShellKind.HE, CaliberMm = 100, Damage = 330, DamageModules = 150, Pen100 = 50, Pen500 = 50, Speed = 716, MaxDistance = 720, ExplosionRadius = 1.81f, Gold = false, Price = 252, DefaultShare = 0.2f },
                    },
                },
                new GunItem
                {
                    Id = "ussr:gun:122_mm_d_25t", Name = "122 mm D-25T", Tier = 8,
                    Xp = 19000, Price = 125140, WeightKg = 2590, CaliberMm = 122,
                    ModuleHp = 114, ArmorMm = 20,
                    ElevationSpeedDegS = 45, TurretRotationFactor = 0.16f,
                    AfterShotFactor = 4, WhileGunDamagedFactor = 2,
                    Shells = new[]
                    {
                        new ShellDef { Name = "122 mm D-25T AP", Kind = ShellKind.AP, CaliberMm = 122, Damage = 390, DamageModules = 351, Pen100 = 175, Pen500 = 154, Speed = 480, MaxDistance = 720, ExplosionRadius = 0, Gold = false, Price = 1025, DefaultShare = 0.8f },
                        new ShellDef { Name = "122 mm D-25T APCR", Kind = ShellKind.APCR, CaliberMm = 122, Damage = 390, DamageModules = 351, Pen100 = 217, Pen500 = 163, Speed = 600, MaxDistance = 720, ExplosionRadius = 0, Gold = true, Price = 12, DefaultShare = 0 },
                        new ShellDef { Name = "122 mm D-25T HE",  Kind = ShellKind.HE, CaliberMm = 122, Damage = 465, DamageModules = 418, Pen100 = 61, Pen500 = 61, Speed = 480, MaxDistance = 720, ExplosionRadius = 2.679f, Gold = false, Price = 922, DefaultShare = 0.2f },
                    },
                },
                new GunItem
                {
                    Id = "ussr:gun:122_mm_bl_9", Name = "122 mm BL-9", Tier = 9,
                    Xp = 44000, Price = 178500, WeightKg = 2790, CaliberMm = 122,
                    ModuleHp = 180, ArmorMm = 50,
                    ElevationSpeedDegS = 30, TurretRotationFactor = 0.08f,
                    AfterShotFactor = 3, WhileGunDamagedFactor = 2,
                    Shells = new[]
                    {
                        new ShellDef { Name = "122 mm UBR-471", Kind = ShellKind.AP, CaliberMm = 122, Damage = 390, DamageModules = 165, Pen100 = 225, Pen500 = 204, Speed = 805.6f, MaxDistance = 720, ExplosionRadius = 0, Gold = false, Price = 1025, DefaultShare = 0.6f },
                        new ShellDef { Name = "122 mm UBR-471P", Kind = ShellKind.APCR, CaliberMm = 122, Damage = 390, DamageModules = 160, Pen100 = 265, Pen500 = 250, Speed = 1007.2f, MaxDistance = 720, ExplosionRadius = 0, Gold = true, Price = 12, DefaultShare = 0 },
                        new ShellDef { Name = "122 mm UOF-471", Kind = ShellKind.HE, CaliberMm = 122, Damage = 465, DamageModules = 165, Pen100 = 68, Pen500 = 68, Speed = 805.6f, MaxDistance = 720, ExplosionRadius = 2.36f, Gold = false, Price = 608, DefaultShare = 0.4f },
                    },
                },
            },
            Chassis = new[]
            {
                new ChassisItem { Id = "ussr:is3:chassis:is_3", Name = "IS-3", Tier = 7, Xp = 0, Price = 17780, WeightKg = 10000, LoadLimitT = 50.56f, TraverseDegS = 27, TerrainResistance = new[] { 1.00f, 1.50f, 2.20f }, BrakeForce = 34500, MaxClimbDeg = 25, MoveFactor = 0.23f, RotationFactor = 0.23f, TrackHp = 200, TrackArmor = 20 },
                new ChassisItem { Id = "ussr:is3:chassis:is_3m", Name = "IS-3M", Tier = 8, Xp = 14200, Price = 31450, WeightKg = 10000, LoadLimitT = 53.90f, TraverseDegS = 30, TerrainResistance = new[] { 0.90f, 1.20f, 1.80f }, BrakeForce = 34500, MaxClimbDeg = 25, MoveFactor = 0.21f, RotationFactor = 0.21f, TrackHp = 220, TrackArmor = 20 },
            },
            Radios = new[]
            {
                new RadioItem { Id = "ussr:radio:10rk", Name = "10RK", Tier = 7, Xp = 0, Price = 18600, WeightKg = 100, RangeM = 440 },
                new RadioItem { Id = "ussr:radio:12rt", Name = "12RT", Tier = 9, Xp = 5600, Price = 33600, WeightKg = 110, RangeM = 625 },
                new RadioItem { Id = "ussr:radio:r113", Name = "R113", Tier = 10, Xp = 8700, Price = 52200, WeightKg = 80, RangeM = 730 },
            },
            Turrets = new[]
            {
                new TurretItem
                {
                    // This is the stock turret. Both IS3 turrets mount the same four guns with
                    // identical GunMount values, so moving to the IS-3 turret changes only turret
                    // figures. Hp and TurretHp each rise by 50 (Hp − TurretHp stays 1,000), view
                    // range goes from 330 to 350, traverse drops from 28 to 26, and armor rises to
                    // 220/110/110. D10T reloads in 8.1 s here against 8.6 s on the IS turrets,
                    // another per-mount value. The IS-3 turret id is also the third argument of
                    // NextVehicle.
                    Id = "ussr:is3:turret:kirovets_1", Name = "Kirovets-1", Tier = 8,
                    Xp = 0, Price = 30000, WeightKg = 11200, Hp = 1450, TurretHp = 450,
                    TraverseDegS = 28, ViewRangeM = 330,
                    ArmorFront = 150, ArmorSide = 90, ArmorRear = 80,
                    Guns = new[]
                    {
                        new GunMount { Gun = "ussr:gun:100_mm_d10t", ReloadS = 8.1f, Dispersion100 = 0.42f, AimTimeS = 2.86f, Ammo = 50, ElevationDeg = 23, DepressionDeg = 5 },
                        new GunMount { Gun = "ussr:gun:122_mm_d_2_5t", ReloadS = 14.71f, Dispersion100 = 0.46f, AimTimeS = 3.43f, Ammo = 28, ElevationDeg = 23, DepressionDeg = 5 },
                        new GunMount { Gun = "ussr:gun:122_mm_d_25t", ReloadS = 12.3f, Dispersion100 = 0.46f, AimTimeS = 3.43f, Ammo = 28, ElevationDeg = 23, DepressionDeg = 5 },
                        new GunMount { Gun = "ussr:gun:122_mm_bl_9", ReloadS = 13.3f, Dispersion100 = 0.4f, AimTimeS = 3.43f, Ammo = 28, ElevationDeg = 23, DepressionDeg = 5 },
                    },
                },
                new TurretItem
                {
                    Id = "ussr:is3:turret:is_3", Name = "IS-3", Tier = 8,
                    Xp = 14625, Price = 31500, WeightKg = 11500, Hp = 1500, TurretHp = 500,
                    TraverseDegS = 26, ViewRangeM = 350,
                    ArmorFront = 220, ArmorSide = 110, ArmorRear = 110,
                    Guns = new[]
                    {
                        new GunMount { Gun = "ussr:gun:100_mm_d10t", ReloadS = 8.1f, Dispersion100 = 0.42f, AimTimeS = 2.86f, Ammo = 50, ElevationDeg = 23, DepressionDeg = 5 },
                        new GunMount { Gun = "ussr:gun:122_mm_d_2_5t", ReloadS = 14.71f, Dispersion100 = 0.46f, AimTimeS = 3.43f, Ammo = 28, ElevationDeg = 23, DepressionDeg = 5 },
                        new GunMount { Gun = "ussr:gun:122_mm_d_25t", ReloadS = 12.3f, Dispersion100 = 0.46f, AimTimeS = 3.43f, Ammo = 28, ElevationDeg = 23, DepressionDeg = 5 },
                        new GunMount { Gun = "ussr:gun:122_mm_bl_9", ReloadS = 13.3f, Dispersion100 = 0.4f, AimTimeS = 3.43f, Ammo = 28, ElevationDeg = 23, DepressionDeg = 5 },
                    },
                },
            },
            Stock = new VehicleSetup
            {
                Turret = "ussr:is3:turret:kirovets_1",
                Gun = "ussr:gun:122_mm_d_2_5t",
                Engine = "ussr:engine:v_11",
                Chassis = "ussr:is3:chassis:is_3",
                Radio = "ussr:radio:10rk",
            },
            CrewPrimary = new[] { CrewRoles.Commander, CrewRoles.Gunner, CrewRoles.Driver, CrewRoles.Loader },
            Unlocks = new[]
            {
                new ItemUnlock("ussr:is3:turret:is_3", "ussr:is3:turret:kirovets_1"),
                new ItemUnlock("ussr:engine:v_2_54is", "ussr:engine:v_11"),
                new ItemUnlock("ussr:is3:chassis:is_3m", "ussr:is3:chassis:is_3"),
                new ItemUnlock("ussr:radio:12rt", "ussr:radio:10rk"),
                new ItemUnlock("ussr:radio:r113", "ussr:radio:12rt"),
                new ItemUnlock("ussr:gun:100_mm_d10t", "ussr:gun:122_mm_d_2_5t"),
                new ItemUnlock("ussr:gun:122_mm_d_25t", "ussr:gun:100_mm_d10t"),
                new ItemUnlock("ussr:gun:122_mm_bl_9", "ussr:gun:122_mm_d_25t"),
            },
            Next = new[] { new NextVehicle("ussr:is4", 164700, "ussr:is3:turret:is_3") },
        };
    }

    /// <summary>
    /// Returns a fresh VehicleTree for ussr:is4. The engine, chassis, radio and turret arrays each
    /// hold one entry with Xp 0, and each is named in Stock. The only ItemUnlock therefore pairs
    /// the M62-T2 (Xp 59,300) with the stock D-25T. That gun's id is the third argument of the Next
    /// link to ussr:is7, whereas the Next entries of IS and IS3 name a turret.
    /// </summary>
    private static VehicleTree IS4()
    {
        // Hull values: Price 6,100,000, the same as IS7, and battle tiers 10 to 12. The stock
        // weight sums to 31,046 + 14,200 + 2,590 + 1,024 + 11,000 + 160 = 60,020, or 60,827 with
        // the M62-T2 (3,397 instead of 2,590). For comparison, the single chassis has LoadLimitT
        // 66.30.
        return new VehicleTree
        {
            VehicleId = "ussr:is4",
            Price = 6100000,
            HullWeightKg = 31046,
            RepairPerHp = 9.18f,
            BattleTierMin = 10,
            BattleTierMax = 12,
            Engines = new[]
            {
                new EngineItem { Id = "ussr:engine:v_12", Name = "V-12", Tier = 10, Xp = 0, Price = 128000, WeightKg = 1024, PowerHp = 750, FireChance = 0.15f, ModuleHp = 370, Petrol = false },
            },
            Guns = new[]
            {
                new GunItem
                {
                    // This is the stock gun here (Xp 0, ModuleHp 130). The M62-T2 below puts a
                    // HEAT shell where the other guns have APCR. It is still the Gold entry with
                    // DefaultShare 0, but it has Pen100 and Pen500 both at 400 and Speed 384,
                    // below the 480 of its AP and HE. So not every shell set follows the
                    // AP/APCR/HE layout.
                    Id = "ussr:gun:122_mm_d_25t", Name = "122 mm D-25T", Tier = 8,
                    Xp = 0, Price = 125140, WeightKg = 2590, CaliberMm = 122,
                    ModuleHp = 130, ArmorMm = 20,
                    ElevationSpeedDegS = 45, TurretRotationFactor = 0.16f,
                    AfterShotFactor = 4, WhileGunDamagedFactor = 2,
                    Shells = new[]
                    {
                        new ShellDef { Name = "122 mm D-25T AP", Kind = ShellKind.AP, CaliberMm = 122, Damage = 390, DamageModules = 351, Pen100 = 175, Pen500 = 154, Speed = 480, MaxDistance = 720, ExplosionRadius = 0, Gold = false, Price = 1025, DefaultShare = 0.8f },
                        new ShellDef { Name = "122 mm D-25T APCR", Kind = ShellKind.APCR, CaliberMm = 122, Damage = 390, DamageModules = 351, Pen100 = 217, Pen500 = 163, Speed = 600, MaxDistance = 720, ExplosionRadius = 0, Gold = true, Price = 12, DefaultShare = 0 },
                        new ShellDef { Name = "122 mm D-25T HE",  Kind = ShellKind.HE, CaliberMm = 122, Damage = 465, DamageModules = 418, Pen100 = 61, Pen500 = 61, Speed = 480, MaxDistance = 720, ExplosionRadius = 2.679f, Gold = false, Price = 922, DefaultShare = 0.2f },
                    },
                },
                new GunItem
                {
                    Id = "ussr:gun:122_mm_m62_t2", Name = "122 mm M62-T2", Tier = 10,
                    Xp = 59300, Price = 295500, WeightKg = 3397, CaliberMm = 122,
                    ModuleHp = 130, ArmorMm = 20,
                    ElevationSpeedDegS = 45, TurretRotationFactor = 0.16f,
                    AfterShotFactor = 4, WhileGunDamagedFactor = 2,
                    Shells = new[]
                    {
                    new ShellDef { Name = "122 mm M62-T2 AP", Kind = ShellKind.AP, CaliberMm = 122, Damage = 440, DamageModules = 396, Pen100 = 268, Pen500 = 236, Speed = 480, MaxDistance = 720, ExplosionRadius = 0, Gold = false, Price = 1025, DefaultShare = 0.8f },
                    new ShellDef { Name = "122 mm M62-T2 HEAT", Kind = ShellKind.HEAT, CaliberMm = 122, Damage = 440, DamageModules = 396, Pen100 = 400, Pen500 = 400, Speed = 384, MaxDistance = 720, ExplosionRadius = 0, Gold = true, Price = 12, DefaultShare = 0 },
                    new ShellDef { Name = "122 mm M62-T2 HE",  Kind = ShellKind.HE, CaliberMm = 122, Damage = 530, DamageModules = 477, Pen100 = 68, Pen500 = 68, Speed = 480, MaxDistance = 720, ExplosionRadius = 2.679f, Gold = false, Price = 922, DefaultShare = 0.2f },
                    },
                },
            },
            Chassis = new[]
            {
                new ChassisItem { Id = "ussr:is4:chassis:is_4", Name = "IS-4", Tier = 10, Xp = 0, Price = 61350, WeightKg = 11000, LoadLimitT = 66.30f, TraverseDegS = 26, TerrainResistance = new[] { 1.00f, 1.38f, 2.20f }, BrakeForce = 39500, MaxClimbDeg = 25, MoveFactor = 0.22f, RotationFactor = 0.22f, TrackHp = 240, TrackArmor = 20 },
            },
            Radios = new[]
            {
                new RadioItem { Id = "ussr:radio:10rk_26", Name = "10RK-26", Tier = 10, Xp = 0, Price = 51600, WeightKg = 160, RangeM = 720 },
            },
            Turrets = new[]
            {
                new TurretItem
                {
                    // This is the only turret. Its two mounts share AimTimeS, Ammo, elevation and
                    // depression and differ in reload and dispersion: D-25T has 11.01 s at 0.46,
                    // and M62-T2 has 12 s at 0.38. The D-25T reload is 12.3 s on the IS-122 turret
                    // and on both IS3 turrets. ElevationDeg 16 is below the 20 to 25 of the IS and
                    // IS3 mounts.
                    Id = "ussr:is4:turret:mod_701_no_5", Name = "Mod.701 No 5", Tier = 10,
                    Xp = 0, Price = 61100, WeightKg = 14200, Hp = 2500, TurretHp = 700,
                    TraverseDegS = 22, ViewRangeM = 400,
                    ArmorFront = 250, ArmorSide = 200, ArmorRear = 170,
                    Guns = new[]
                    {
                        new GunMount { Gun = "ussr:gun:122_mm_d_25t", ReloadS = 11.01f, Dispersion100 = 0.46f, AimTimeS = 2.9f, Ammo = 30, ElevationDeg = 16, DepressionDeg = 6 },
                        new GunMount { Gun = "ussr:gun:122_mm_m62_t2", ReloadS = 12f, Dispersion100 = 0.38f, AimTimeS = 2.9f, Ammo = 30, ElevationDeg = 16, DepressionDeg = 6 },
                    },
                },
            },
            Stock = new VehicleSetup
            {
                Turret = "ussr:is4:turret:mod_701_no_5",
                Gun = "ussr:gun:122_mm_d_25t",
                Engine = "ussr:engine:v_12",
                Chassis = "ussr:is4:chassis:is_4",
                Radio = "ussr:radio:10rk_26",
            },
            CrewPrimary = new[] { CrewRoles.Commander, CrewRoles.Gunner, CrewRoles.Driver, CrewRoles.Loader },
            Unlocks = new[]
            {
                new ItemUnlock("ussr:gun:122_mm_m62_t2", "ussr:gun:122_mm_d_25t"),
            },
            Next = new[] { new NextVehicle("ussr:is7", 189200, "ussr:gun:122_mm_m62_t2") },
        };
    }

    /// <summary>
    /// Returns a fresh VehicleTree for ussr:is7. Every module array holds exactly one entry, with
    /// Xp 0, and each is named in Stock. With nothing to unlock and no Next entry, this tree ends
    /// the chain of Next links that runs from IS through IS3 and IS4.
    /// </summary>
    private static VehicleTree IS7()
    {
        // Hull values: the same Price and battle tiers as IS4. RepairPerHp rises along the chain
        // (5.95, 7.07, 9.18, 11.76). The stock weight sums to 39,150 + 14,200 + 2,980 + 700 +
        // 11,000 + 160 = 68,190; for comparison, LoadLimitT is 70.95. M-50T is the only engine in
        // these trees with Petrol true. The IS-7 chassis TerrainResistance starts at 1.10, where
        // the others start between 0.90 and 1.00.
        return new VehicleTree
        {
            VehicleId = "ussr:is7",
            Price = 6100000,
            HullWeightKg = 39150,
            RepairPerHp = 11.76f,
            BattleTierMin = 10,
            BattleTierMax = 12,
            Engines = new[]
            {
                new EngineItem { Id = "ussr:engine:m_50t", Name = "M-50T", Tier = 10, Xp = 0, Price = 132000, WeightKg = 700, PowerHp = 1050, FireChance = 0.15f, ModuleHp = 360, Petrol = true },
            },
            Guns = new[]
            {
                new GunItem
                {
                    // This is the stock gun and the only gun. Like BL-9, its shell set uses
                    // DefaultShare 0.6, 0 and 0.4, summing to 1. It shares BL-9's
                    // TurretRotationFactor 0.08 and ElevationSpeedDegS 30 but keeps
                    // AfterShotFactor 4 where BL-9 has 3.
                    Id = "ussr:gun:130_mm_s_70", Name = "130 mm S-70", Tier = 10,
                    Xp = 0, Price = 297000, WeightKg = 2980, CaliberMm = 130,
                    ModuleHp = 200, ArmorMm = 60,
                    ElevationSpeedDegS = 30, TurretRotationFactor = 0.08f,
                    AfterShotFactor = 4, WhileGunDamagedFactor = 2,
                    Shells = new[]
                    {
                    new ShellDef { Name = "130 mm UBR-482", Kind = ShellKind.AP, CaliberMm = 130, Damage = 490, DamageModules = 175, Pen100 = 260, Pen500 = 250, Speed = 720, MaxDistance = 720, ExplosionRadius = 0, Gold = false, Price = 1118, DefaultShare = 0.6f },
                    new ShellDef { Name = "130 mm UBR-482P", Kind = ShellKind.APCR, CaliberMm = 130, Damage = 490, DamageModules = 185, Pen100 = 303, Pen500 = 263, Speed = 900, MaxDistance = 720, ExplosionRadius = 0, Gold = true, Price = 10, DefaultShare = 0 },
                    new ShellDef { Name = "130 mm UOF-482", Kind = ShellKind.HE, CaliberMm = 130, Damage = 640, DamageModules = 175, Pen100 = 68, Pen500 = 68, Speed = 720, MaxDistance = 720, ExplosionRadius = 3.05f, Gold = false, Price = 978, DefaultShare = 0.4f },
                    },
                },
            },
            Chassis = new[]
            {
                new ChassisItem { Id = "ussr:is7:chassis:is_7", Name = "IS-7", Tier = 10, Xp = 0, Price = 82500, WeightKg = 11000, LoadLimitT = 70.95f, TraverseDegS = 28, TerrainResistance = new[] { 1.10f, 1.58f, 2.70f }, BrakeForce = 39500, MaxClimbDeg = 25, MoveFactor = 0.21f, RotationFactor = 0.21f, TrackHp = 250, TrackArmor = 20 },
            },
            Radios = new[]
            {
                new RadioItem { Id = "ussr:radio:10rk_26", Name = "10RK-26", Tier = 10, Xp = 0, Price = 51600, WeightKg = 160, RangeM = 720 },
            },
            Turrets = new[]
            {
                new TurretItem
                {
                    // This is the only turret, with one mount. Hp minus TurretHp is 1,150 here
                    // (2,150 − 1,000) against 1,800 on IS4 (2,500 − 700), so Hp is not a fixed
                    // offset from TurretHp across trees. Further down, CrewPrimary lists Loader
                    // twice, giving five entries, one more than the other trees, so the roles in
                    // that array are not unique. Unlocks and Next are empty arrays rather than
                    // null.
                    Id = "ussr:is7:turret:is_7", Name = "IS-7", Tier = 10,
                    Xp = 0, Price = 66000, WeightKg = 14200, Hp = 2150, TurretHp = 1000,
                    TraverseDegS = 25, ViewRangeM = 400,
                    ArmorFront = 240, ArmorSide = 185, ArmorRear = 94,
                    Guns = new[]
                    {
                        new GunMount { Gun = "ussr:gun:130_mm_s_70", ReloadS = 13.7f, Dispersion100 = 0.4f, AimTimeS = 3.43f, Ammo = 30, ElevationDeg = 18, DepressionDeg = 6 },
                    },
                },
            },
            Stock = new VehicleSetup
            {
                Turret = "ussr:is7:turret:is_7",
                Gun = "ussr:gun:130_mm_s_70",
                Engine = "ussr:engine:m_50t",
                Chassis = "ussr:is7:chassis:is_7",
                Radio = "ussr:radio:10rk_26",
            },
            CrewPrimary = new[] { CrewRoles.Commander, CrewRoles.Gunner, CrewRoles.Driver, CrewRoles.Loader, CrewRoles.Loader },
            Unlocks = new ItemUnlock[0],
            Next = new NextVehicle[0],
        };
    }
}
