/*
 * Builds the module tree for "ussr:kv3", the vehicle the KV tree names in its Next entry. It does
 * this in one object initializer with every collection written inline. Importing
 * TankBattles.Shared.Combat lets ShellDef, ShellKind and CrewRoles be used without their
 * namespace, and each new[] takes its element type from the items inside it. As in the KV tree,
 * parts are linked only by string Ids: mounts name guns, Stock names one part of each kind,
 * Unlocks pair Ids, and Next names the following vehicle and an Id from this tree. Shells leave
 * Gold, ExplosionRadius or DefaultShare unset where they don't need them, so those keep ShellDef's
 * defaults.
 */
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content;

public static partial class VehicleTrees
{
    /// <summary>
    /// Like KV(), this is a parameterless builder that returns a new tree on each call. Only the
    /// Ids and figures differ, and some modules, such as the V-5 engine, the 10R and 10RK radios
    /// and the ZiS-6 gun, are declared again here as separate objects.
    /// </summary>
    private static VehicleTree KV3()
    {
        // Hull figures; BattleTierMin and BattleTierMax span 7 to 9. The stock set weighs 38280 +
        // 10000 + 1550 + 700 + 14200 + 100 = 64,830 kg with the hull. The heaviest set is the KV-3
        // turret, the D-2-5T, the V-2IS or V-2SN, the KV-3 bis chassis and the 12RT radio. It
        // comes to 38280 + 12300 + 2600 + 750 + 14200 + 110 = 68,240 kg.
        var tree = new VehicleTree
        {
            VehicleId = "ussr:kv3",
            Price = 1390000,
            HullWeightKg = 38280,
            RepairPerHp = 4.28f,
            BattleTierMin = 7,
            BattleTierMax = 9,
            Turrets = new[]
            {
                new TurretItem
                {
                    // This is the stock turret (Xp 0), with ArmorFront, ArmorSide and ArmorRear
                    // all 100. Its three mounts use ElevationDeg 20. The KV-3 turret below lists
                    // the same three guns with ElevationDeg 24 and fewer rounds: 91 to 79 for both
                    // 85 mm guns and 61 to 55 for the ZiS-6. It then adds the D10T and both 122 mm
                    // guns, which appear under no other turret. The two 122 mm mounts differ in
                    // ReloadS, 14.71 against 12.3, and share every other mount value.
                    Id = "ussr:kv3:turret:mod_kv_220",
                    Name = "Mod. KV-220",
                    Tier = 6,
                    Xp = 0,
                    Price = 10630,
                    WeightKg = 10000,
                    Hp = 1300,
                    TurretHp = 240,
                    TraverseDegS = 24f,
                    ViewRangeM = 330,
                    ArmorFront = 100,
                    ArmorSide = 100,
                    ArmorRear = 100,
                    Guns = new[]
                    {
                        new GunMount { Gun = "ussr:gun:85_mm_f_30", ReloadS = 5.1f, Dispersion100 = 0.42f, AimTimeS = 3.4f, Ammo = 91, ElevationDeg = 20, DepressionDeg = 7 },
                        new GunMount { Gun = "ussr:gun:85_mm_s_31", ReloadS = 5.1f, Dispersion100 = 0.42f, AimTimeS = 3.4f, Ammo = 91, ElevationDeg = 20, DepressionDeg = 7 },
                        new GunMount { Gun = "ussr:gun:107_mm_zis_6", ReloadS = 9.69f, Dispersion100 = 0.45f, AimTimeS = 3.4f, Ammo = 61, ElevationDeg = 20, DepressionDeg = 7 }
                    }
                },
                new TurretItem
                {
                    Id = "ussr:kv3:turret:kv_3",
                    Name = "KV-3",
                    Tier = 7,
                    Xp = 7120,
                    Price = 21930,
                    WeightKg = 12300,
                    Hp = 1400,
                    TurretHp = 270,
                    TraverseDegS = 22f,
                    ViewRangeM = 340,
                    ArmorFront = 130,
                    ArmorSide = 115,
                    ArmorRear = 115,
                    Guns = new[]
                    {
                        new GunMount { Gun = "ussr:gun:85_mm_f_30", ReloadS = 5.1f, Dispersion100 = 0.42f, AimTimeS = 3.4f, Ammo = 79, ElevationDeg = 24, DepressionDeg = 7 },
                        new GunMount { Gun = "ussr:gun:85_mm_s_31", ReloadS = 5.1f, Dispersion100 = 0.42f, AimTimeS = 3.4f, Ammo = 79, ElevationDeg = 24, DepressionDeg = 7 },
                        new GunMount { Gun = "ussr:gun:107_mm_zis_6", ReloadS = 9.69f, Dispersion100 = 0.45f, AimTimeS = 3.4f, Ammo = 55, ElevationDeg = 24, DepressionDeg = 7 },
                        new GunMount { Gun = "ussr:gun:100_mm_d10t", ReloadS = 8.6f, Dispersion100 = 0.42f, AimTimeS = 2.9f, Ammo = 47, ElevationDeg = 24, DepressionDeg = 7 },
                        new GunMount { Gun = "ussr:gun:122_mm_d_2_5t", ReloadS = 14.71f, Dispersion100 = 0.46f, AimTimeS = 3.4f, Ammo = 38, ElevationDeg = 24, DepressionDeg = 7 },
                        new GunMount { Gun = "ussr:gun:122_mm_d_25t", ReloadS = 12.3f, Dispersion100 = 0.46f, AimTimeS = 3.4f, Ammo = 38, ElevationDeg = 24, DepressionDeg = 7 }
                    }
                }
            },
            Guns = new[]
            {
                new GunItem
                {
                    // This is the stock gun. Every gun in this array follows the same three-shell
                    // pattern: AP with DefaultShare 0.8, a gold APCR with no share set, and HE
                    // with 0.2 and an ExplosionRadius. The ZiS-6 entry further down repeats every
                    // figure the KV tree gives it. The D-2-5T and D-25T carry identical shells
                    // apart from their names. The two GunItem entries differ only in Tier, Xp,
                    // Price and WeightKg (2600 against 2590).
                    Id = "ussr:gun:85_mm_f_30",
                    Name = "85 mm F-30",
                    Tier = 6,
                    Xp = 0,
                    Price = 41000,
                    WeightKg = 1550,
                    CaliberMm = 85,
                    ModuleHp = 105,
                    ArmorMm = 30,
                    ElevationSpeedDegS = 45,
                    TurretRotationFactor = 0.16f,
                    AfterShotFactor = 4,
                    WhileGunDamagedFactor = 2,
                    Shells = new[]
                    {
                        new ShellDef { Name = "85 mm UBR-365K", Kind = ShellKind.AP, CaliberMm = 85, Damage = 160, DamageModules = 130, Pen100 = 120, Pen500 = 108, Speed = 633.6f, MaxDistance = 720, Price = 109, DefaultShare = 0.8f },
                        new ShellDef { Name = "85 mm UBR-365P", Kind = ShellKind.APCR, CaliberMm = 85, Damage = 160, DamageModules = 120, Pen100 = 161, Pen500 = 140, Speed = 792, MaxDistance = 720, Gold = true, Price = 7 },
                        new ShellDef { Name = "85 mm UOF-365K", Kind = ShellKind.HE, CaliberMm = 85, Damage = 280, DamageModules = 130, Pen100 = 43, Pen500 = 43, Speed = 633.6f, MaxDistance = 720, ExplosionRadius = 1.31f, Price = 98, DefaultShare = 0.2f }
                    }
                },
                new GunItem
                {
                    Id = "ussr:gun:85_mm_s_31",
                    Name = "85 mm S-31",
                    Tier = 6,
                    Xp = 4350,
                    Price = 42200,
                    WeightKg = 1500,
                    CaliberMm = 85,
                    ModuleHp = 106,
                    ArmorMm = 20,
                    ElevationSpeedDegS = 45,
                    TurretRotationFactor = 0.16f,
                    AfterShotFactor = 4,
                    WhileGunDamagedFactor = 2,
                    Shells = new[]
                    {
                        new ShellDef { Name = "85 mm S-31 AP", Kind = ShellKind.AP, CaliberMm = 85, Damage = 160, DamageModules = 144, Pen100 = 119, Pen500 = 105, Speed = 530, MaxDistance = 720, Price = 130, DefaultShare = 0.8f },
                        new ShellDef { Name = "85 mm S-31 APCR", Kind = ShellKind.APCR, CaliberMm = 85, Damage = 160, DamageModules = 144, Pen100 = 159, Pen500 = 119, Speed = 662.5f, MaxDistance = 720, Gold = true, Price = 7 },
                        new ShellDef { Name = "85 mm S-31 HE", Kind = ShellKind.HE, CaliberMm = 85, Damage = 280, DamageModules = 252, Pen100 = 43, Pen500 = 43, Speed = 530, MaxDistance = 720, ExplosionRadius = 1.301f, Price = 117, DefaultShare = 0.2f }
                    }
                },
                new GunItem
                {
                    Id = "ussr:gun:107_mm_zis_6",
                    Name = "107 mm ZiS-6",
                    Tier = 7,
                    Xp = 14400,
                    Price = 68290,
                    WeightKg = 2400,
                    CaliberMm = 107,
                    ModuleHp = 170,
                    ArmorMm = 40,
                    ElevationSpeedDegS = 30,
                    TurretRotationFactor = 0.16f,
                    AfterShotFactor = 4,
                    WhileGunDamagedFactor = 2,
                    Shells = new[]
                    {
                        new ShellDef { Name = "107 mm UBR-420", Kind = ShellKind.AP, CaliberMm = 107, Damage = 300, DamageModules = 150, Pen100 = 167, Pen500 = 140, Speed = 664, MaxDistance = 720, Price = 270, DefaultShare = 0.8f },
                        new ShellDef { Name = "107 mm UBR-420P", Kind = ShellKind.APCR, CaliberMm = 107, Damage = 300, DamageModules = 140, Pen100 = 219, Pen500 = 184, Speed = 830.4f, MaxDistance = 720, Gold = true, Price = 10 },
                        new ShellDef { Name = "107 mm UOF-420", Kind = ShellKind.HE, CaliberMm = 107, Damage = 360, DamageModules = 150, Pen100 = 54, Pen500 = 54, Speed = 664, MaxDistance = 720, ExplosionRadius = 2.07f, Price = 280, DefaultShare = 0.2f }
                    }
                },
                new GunItem
                {
                    Id = "ussr:gun:100_mm_d10t",
                    Name = "100 mm D10T",
                    Tier = 7,
                    Xp = 16500,
                    Price = 78180,
                    WeightKg = 2257,
                    CaliberMm = 100,
                    ModuleHp = 160,
                    ArmorMm = 40,
                    ElevationSpeedDegS = 38,
                    TurretRotationFactor = 0.16f,
                    AfterShotFactor = 4,
                    WhileGunDamagedFactor = 2,
                    Shells = new[]
                    {
                        new ShellDef { Name = "100 mm UBR-412", Kind = ShellKind.AP, CaliberMm = 100, Damage = 230, DamageModules = 150, Pen100 = 175, Pen500 = 155, Speed = 716, MaxDistance = 720, Price = 252, DefaultShare = 0.8f },
                        new ShellDef { Name = "100 mm UBR-412P", Kind = ShellKind.APCR, CaliberMm = 100, Damage = 230, DamageModules = 140, Pen100 = 235, Pen500 = 208, Speed = 895.2f, MaxDistance = 720, Gold = true, Price = 10 },
                        new ShellDef { Name = "100 mm UOF-412", Kind = ShellKind.HE, CaliberMm = 100, Damage = 330, DamageModules = 150, Pen100 = 50, Pen500 = 50, Speed = 716, MaxDistance = 720, ExplosionRadius = 1.81f, Price = 252, DefaultShare = 0.2f }
                    }
                },
                new GunItem
                {
                    Id = "ussr:gun:122_mm_d_2_5t",
                    Name = "122 mm D-2-5T",
                    Tier = 7,
                    Xp = 17000,
                    Price = 84980,
                    WeightKg = 2600,
                    CaliberMm = 122,
                    ModuleHp = 106,
                    ArmorMm = 20,
                    ElevationSpeedDegS = 45,
                    TurretRotationFactor = 0.16f,
                    AfterShotFactor = 4,
                    WhileGunDamagedFactor = 2,
                    Shells = new[]
                    {
                        new ShellDef { Name = "122 mm D-2-5T AP", Kind = ShellKind.AP, CaliberMm = 122, Damage = 390, DamageModules = 351, Pen100 = 175, Pen500 = 154, Speed = 480, MaxDistance = 720, Price = 1025, DefaultShare = 0.8f },
                        new ShellDef { Name = "122 mm D-2-5T APCR", Kind = ShellKind.APCR, CaliberMm = 122, Damage = 390, DamageModules = 351, Pen100 = 217, Pen500 = 163, Speed = 600, MaxDistance = 720, Gold = true, Price = 12 },
                        new ShellDef { Name = "122 mm D-2-5T HE", Kind = ShellKind.HE, CaliberMm = 122, Damage = 465, DamageModules = 418, Pen100 = 61, Pen500 = 61, Speed = 480, MaxDistance = 720, ExplosionRadius = 2.679f, Price = 922, DefaultShare = 0.2f }
                    }
                },
                new GunItem
                {
                    Id = "ussr:gun:122_mm_d_25t",
                    Name = "122 mm D-25T",
                    Tier = 8,
                    Xp = 19000,
                    Price = 125140,
                    WeightKg = 2590,
                    CaliberMm = 122,
                    ModuleHp = 106,
                    ArmorMm = 20,
                    ElevationSpeedDegS = 45,
                    TurretRotationFactor = 0.16f,
                    AfterShotFactor = 4,
                    WhileGunDamagedFactor = 2,
                    Shells = new[]
                    {
                        new ShellDef { Name = "122 mm D-25T AP", Kind = ShellKind.AP, CaliberMm = 122, Damage = 390, DamageModules = 351, Pen100 = 175, Pen500 = 154, Speed = 480, MaxDistance = 720, Price = 1025, DefaultShare = 0.8f },
                        new ShellDef { Name = "122 mm D-25T APCR", Kind = ShellKind.APCR, CaliberMm = 122, Damage = 390, DamageModules = 351, Pen100 = 217, Pen500 = 163, Speed = 600, MaxDistance = 720, Gold = true, Price = 12 },
                        new ShellDef { Name = "122 mm D-25T HE", Kind = ShellKind.HE, CaliberMm = 122, Damage = 465, DamageModules = 418, Pen100 = 61, Pen500 = 61, Speed = 480, MaxDistance = 720, ExplosionRadius = 2.679f, Price = 922, DefaultShare = 0.2f }
                    }
                }
            },
            Engines = new[]
            {
                new EngineItem { Id = "ussr:engine:v_5", Name = "V-5", Tier = 6, Xp = 0, Price = 27860, WeightKg = 700, PowerHp = 560, FireChance = 0.15f, ModuleHp = 120 },
                new EngineItem { Id = "ussr:engine:v_2is", Name = "V-2IS", Tier = 7, Xp = 11000, Price = 36000, WeightKg = 750, PowerHp = 600, FireChance = 0.15f, ModuleHp = 190 },
                new EngineItem { Id = "ussr:engine:v_2sn", Name = "V-2SN", Tier = 8, Xp = 12000, Price = 17000, WeightKg = 750, PowerHp = 750, FireChance = 0.15f, ModuleHp = 186 }
            },
            Chassis = new[]
            {
                new ChassisItem
                {
                    // This is the stock chassis. The KV-3 bis after it keeps WeightKg at 14200 but
                    // raises LoadLimitT from 68.25 to 71.8 and TraverseDegS from 16 to 18. It
                    // lowers all three TerrainResistance values, to 0.9, 1.1 and 2.0, and drops
                    // MoveFactor and RotationFactor from 0.25 to 0.23. The engines above leave
                    // Petrol unset, while the KV tree sets it on each; V-5 has Xp 0 here because
                    // it is this tree's stock engine.
                    Id = "ussr:kv3:chassis:kv_3",
                    Name = "KV-3",
                    Tier = 6,
                    Xp = 0,
                    Price = 10720,
                    WeightKg = 14200,
                    LoadLimitT = 68.25f,
                    TraverseDegS = 16f,
                    TerrainResistance = new[] { 1.0f, 1.3f, 2.2f },
                    BrakeForce = 45500,
                    MaxClimbDeg = 25,
                    MoveFactor = 0.25f,
                    RotationFactor = 0.25f,
                    TrackHp = 140,
                    TrackArmor = 20,
                },
                new ChassisItem
                {
                    Id = "ussr:kv3:chassis:kv_3_bis",
                    Name = "KV-3 bis",
                    Tier = 7,
                    Xp = 6320,
                    Price = 18200,
                    WeightKg = 14200,
                    LoadLimitT = 71.8f,
                    TraverseDegS = 18f,
                    TerrainResistance = new[] { 0.9f, 1.1f, 2.0f },
                    BrakeForce = 45500,
                    MaxClimbDeg = 25,
                    MoveFactor = 0.23f,
                    RotationFactor = 0.23f,
                    TrackHp = 150,
                    TrackArmor = 20,
                }
            },
            Radios = new[]
            {
                new RadioItem { Id = "ussr:radio:10r", Name = "10R", Tier = 5, Xp = 0, Price = 3660, WeightKg = 100, RangeM = 360 },
                new RadioItem { Id = "ussr:radio:10rk", Name = "10RK", Tier = 7, Xp = 3100, Price = 18600, WeightKg = 100, RangeM = 440 },
                new RadioItem { Id = "ussr:radio:12rt", Name = "12RT", Tier = 9, Xp = 5600, Price = 33600, WeightKg = 110, RangeM = 625 },
                new RadioItem { Id = "ussr:radio:r113", Name = "R113", Tier = 10, Xp = 8700, Price = 52200, WeightKg = 80, RangeM = 730 },
            },
            Stock = new VehicleSetup
            {
                Turret = "ussr:kv3:turret:mod_kv_220",
                Gun = "ussr:gun:85_mm_f_30",
                Engine = "ussr:engine:v_5",
                Chassis = "ussr:kv3:chassis:kv_3",
                Radio = "ussr:radio:10r"
            },
            CrewPrimary = new[]
            {
                CrewRoles.Commander,
                CrewRoles.Gunner,
                CrewRoles.RadioOperator,
                CrewRoles.Driver,
                CrewRoles.Loader,
                CrewRoles.Loader
            },
            Unlocks = new[]
            {
                new ItemUnlock("ussr:kv3:turret:kv_3", "ussr:kv3:turret:mod_kv_220"),
                new ItemUnlock("ussr:engine:v_2is", "ussr:engine:v_5"),
                new ItemUnlock("ussr:engine:v_2sn", "ussr:engine:v_2is"),
                new ItemUnlock("ussr:kv3:chassis:kv_3_bis", "ussr:kv3:chassis:kv_3"),
                new ItemUnlock("ussr:radio:10rk", "ussr:radio:10r"),
                new ItemUnlock("ussr:radio:12rt", "ussr:radio:10rk"),
                new ItemUnlock("ussr:radio:r113", "ussr:radio:12rt"),
                new ItemUnlock("ussr:gun:85_mm_s_31", "ussr:gun:85_mm_f_30"),
                new ItemUnlock("ussr:gun:107_mm_zis_6", "ussr:gun:85_mm_s_31"),
                new ItemUnlock("ussr:gun:100_mm_d10t", "ussr:kv3:turret:kv_3"),
                new ItemUnlock("ussr:gun:122_mm_d_2_5t", "ussr:kv3:turret:kv_3"),
                new ItemUnlock("ussr:gun:122_mm_d_25t", "ussr:kv3:turret:kv_3"),
            },
            Next = new[]
            {
                new NextVehicle("ussr:is", 49480, "ussr:kv3:turret:kv_3")
            },
        };
        // In the returned tree, CrewPrimary lists Loader twice, so it holds six roles against the
        // KV's five. Its Unlocks chain back to stock the same way as in the KV tree. The radios
        // run in a line, 10R, 10RK, 12RT, R113, and so do the guns F-30, S-31, ZiS-6. The D10T and
        // both 122 mm guns each name the KV-3 turret, and the Next entry for "ussr:is" names that
        // turret as well.
        return tree;
    }
}
