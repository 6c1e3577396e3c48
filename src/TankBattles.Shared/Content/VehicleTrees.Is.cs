/*
 * Builds the module tree for the ussr:is vehicle as one object initializer: two turrets, five guns
 * with their shell sets, two engines, two chassis and two radios, plus the Stock setup, the
 * ItemUnlock pairs and one NextVehicle link to ussr:is3. The turrets are built first as locals and
 * then placed into Turrets. Every other cross-reference (GunMount.Gun, Stock, ItemUnlock,
 * NextVehicle) is a plain id string that has to match an Id defined in this same literal. Renaming
 * an Id therefore means updating each string that repeats it.
 */
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content
{
    public static partial class VehicleTrees
    {
        /// <summary>
        /// Returns a new VehicleTree on each call, with every module and array freshly allocated,
        /// so edits a caller makes to one result do not reach later results. The tree keeps a
        /// pattern. Each item with Xp 0 is exactly the item named in Stock: turret is_85, gun
        /// 85_mm_d_5t, engine v_2is, chassis is_1 and radio 10rk. Each item with nonzero Xp appears
        /// exactly once as the first id of an ItemUnlock. To keep that pattern, a new module goes
        /// into its array and into Unlocks, and a new gun also needs a GunMount on at least one
        /// turret.
        /// </summary>
        private static VehicleTree IS()
        {
            // This is the stock turret (Xp 0, the Id named in Stock.Turret). Its GunMount entries
            // refer by id to GunItem entries below and carry per-turret firing values, so the same
            // gun can differ between turrets. For example, 85_mm_d5t_85bm has Ammo 68 here but 59
            // on turret122. Neither 122 mm gun has a mount here; their ItemUnlock entries name the
            // IS-122 turret, the only turret that mounts them. Hp exceeds TurretHp by 900 on both
            // turrets of this tree (1130 − 230, 1230 − 330).
            var turret85 = new TurretItem
            {
                Id = "ussr:is:turret:is_85",
                Name = "IS-85",
                Tier = 6,
                Xp = 0,
                Price = 15_000,
                WeightKg = 7200,
                Hp = 1130,
                TurretHp = 230,
                TraverseDegS = 38,
                ViewRangeM = 330,
                ArmorFront = 100,
                ArmorSide = 100,
                ArmorRear = 100,
                Guns = new[]
                {
                    new GunMount { Gun = "ussr:gun:85_mm_d_5t", ReloadS = 4.9f, Dispersion100 = 0.46f, AimTimeS = 2.86f, Ammo = 68, ElevationDeg = 22, DepressionDeg = 5 },
                    new GunMount { Gun = "ussr:gun:85_mm_d5t_85bm", ReloadS = 5.8f, Dispersion100 = 0.37f, AimTimeS = 2.86f, Ammo = 68, ElevationDeg = 25, DepressionDeg = 7 },
                    new GunMount { Gun = "ussr:gun:100_mm_d10t", ReloadS = 8.6f, Dispersion100 = 0.42f, AimTimeS = 2.86f, Ammo = 36, ElevationDeg = 20, DepressionDeg = 7 },
                }
            };
            // This turret is the first id of the first ItemUnlock, paired with turret85, and it is
            // also the third argument of the NextVehicle entry, so a rename must reach both
            // places. It mounts all five guns: the three from turret85 with the same values except
            // the 85_mm_d5t_85bm ammo, plus the two 122 mm guns. Those two reload more slowly
            // (14.71 s and 12.3 s against 4.9 to 8.6 s) and aim in 3.43 s against 2.86 s.
            var turret122 = new TurretItem
            {
                Id = "ussr:is:turret:is_122",
                Name = "IS-122",
                Tier = 7,
                Xp = 12200,
                Price = 26300,
                WeightKg = 7500,
                Hp = 1230,
                TurretHp = 330,
                TraverseDegS = 28,
                ViewRangeM = 350,
                ArmorFront = 100,
                ArmorSide = 100,
                ArmorRear = 100,
                Guns = new[]
                {
                    new GunMount { Gun = "ussr:gun:85_mm_d_5t", ReloadS = 4.9f, Dispersion100 = 0.46f, AimTimeS = 2.86f, Ammo = 68, ElevationDeg = 22, DepressionDeg = 5 },
                    new GunMount { Gun = "ussr:gun:85_mm_d5t_85bm", ReloadS = 5.8f, Dispersion100 = 0.37f, AimTimeS = 2.86f, Ammo = 59, ElevationDeg = 25, DepressionDeg = 7 },
                    new GunMount { Gun = "ussr:gun:100_mm_d10t", ReloadS = 8.6f, Dispersion100 = 0.42f, AimTimeS = 2.86f, Ammo = 36, ElevationDeg = 20, DepressionDeg = 7 },
                    new GunMount { Gun = "ussr:gun:122_mm_d_2_5t", ReloadS = 14.71f, Dispersion100 = 0.46f, AimTimeS = 3.43f, Ammo = 26, ElevationDeg = 25, DepressionDeg = 6 },
                    new GunMount { Gun = "ussr:gun:122_mm_d_25t", ReloadS = 12.3f, Dispersion100 = 0.46f, AimTimeS = 3.43f, Ammo = 26, ElevationDeg = 25, DepressionDeg = 6 },
                }
            };

            // Hull-level values. BattleTierMin 7 to BattleTierMax 9 spans three values, as do the
            // IS3, IS4 and IS7 ranges (8 to 10, 10 to 12, 10 to 12). As a weight check,
            // HullWeightKg plus the WeightKg of each Stock item gives 23,830 + 7,200 + 1,500 + 750
            // + 11,500 + 100 = 44,880. The heaviest build (IS-122 turret, 122 mm D-2-5T, V-2IS,
            // either chassis, 12RT) gives 46,290. For comparison, the two chassis have LoadLimitT
            // 47.5 and 48.4. CrewPrimary lists four roles.
            return new VehicleTree
            {
                VehicleId = "ussr:is",
                Price = 1_424_000,
                HullWeightKg = 23830,
                RepairPerHp = 5.95f,
                BattleTierMin = 7,
                BattleTierMax = 9,
                Turrets = new[] { turret85, turret122 },
                Guns = new[]
                {
                    new GunItem
                    {
                        // This is the stock gun (Xp 0). Every gun in this tree follows one shell
                        // layout: an AP, an APCR and an HE entry with DefaultShare 0.8, 0 and 0.2,
                        // which sum to 1. The APCR entry is the only one with Gold true, and only
                        // HE has a nonzero ExplosionRadius. HE keeps Pen100 equal to Pen500 (43
                        // here), while AP and APCR drop from 100 to 500, for example 120 to 108
                        // for UBR-365K.
                        Id = "ussr:gun:85_mm_d_5t",
                        Name = "85 mm D-5T",
                        Tier = 6,
                        Xp = 0,
                        Price = 61_530,
                        WeightKg = 1500,
                        CaliberMm = 85,
                        ModuleHp = 100,
                        ArmorMm = 30,
                        ElevationSpeedDegS = 45,
                        TurretRotationFactor = 0.16f,
                        AfterShotFactor = 4,
                        WhileGunDamagedFactor = 2,
                        Shells = new[]
                        {
                            new ShellDef { Name = "85 mm UBR-365K", Kind = ShellKind.AP, CaliberMm = 85, Damage = 160, DamageModules = 130, Pen100 = 120, Pen500 = 108, Speed = 633.6f, MaxDistance = 720, ExplosionRadius = 0f, Gold = false, Price = 109, DefaultShare = 0.8f },
                            new ShellDef { Name = "85 mm UBR-365P", Kind = ShellKind.APCR, CaliberMm = 85, Damage = 160, DamageModules = 120, Pen100 = 161, Pen500 = 140, Speed = 792.0f, MaxDistance = 720, ExplosionRadius = 0f, Gold = true, Price = 7, DefaultShare = 0f },
                            new ShellDef { Name = "85 mm UOF-365K", Kind = ShellKind.HE, CaliberMm = 85, Damage = 280, DamageModules = 130, Pen100 = 43, Pen500 = 43, Speed = 633.6f, MaxDistance = 720, ExplosionRadius = 1.31f, Gold = false, Price = 98, DefaultShare = 0.2f },
                        }
                    },
                    new GunItem
                    {
                        Id = "ussr:gun:85_mm_d5t_85bm",
                        Name = "85 mm D5T-85BM",
                        Tier = 7,
                        Xp = 15_500,
                        Price = 73_600,
                        WeightKg = 1850,
                        CaliberMm = 85,
                        ModuleHp = 150,
                        ArmorMm = 40,
                        ElevationSpeedDegS = 45,
                        TurretRotationFactor = 0.16f,
                        AfterShotFactor = 4,
                        WhileGunDamagedFactor = 2,
                        Shells = new[]
                        {
                            new ShellDef { Name = "85 mm UBR-365KBM", Kind = ShellKind.AP, CaliberMm = 85, Damage = 165, DamageModules = 130, Pen100 = 144, Pen500 = 125, Speed = 760, MaxDistance = 720, ExplosionRadius = 0f, Gold = false, Price = 150, DefaultShare = 0.8f },
                            new ShellDef { Name = "85 mm UBR-365PBM", Kind = ShellKind.APCR, CaliberMm = 85, Damage = 165, DamageModules = 120, Pen100 = 194, Pen500 = 168, Speed = 950.4f, MaxDistance = 720, ExplosionRadius = 0f, Gold = true, Price = 7, DefaultShare = 0f },
                            new ShellDef { Name = "85 mm UOF-365BM", Kind = ShellKind.HE, CaliberMm = 85, Damage = 290, DamageModules = 130, Pen100 = 44, Pen500 = 44, Speed = 760, MaxDistance = 720, ExplosionRadius = 1.31f, Gold = false, Price = 139, DefaultShare = 0.2f },
                        }
                    },
                    new GunItem
                    {
                        Id = "ussr:gun:100_mm_d10t",
                        Name = "100 mm D10T",
                        Tier = 7,
                        Xp = 16_500,
                        Price = 78_180,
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
                            new ShellDef { Name = "100 mm UBR-412", Kind = ShellKind.AP, CaliberMm = 100, Damage = 230, DamageModules = 150, Pen100 = 175, Pen500 = 155, Speed = 716, MaxDistance = 720, ExplosionRadius = 0f, Gold = false, Price = 252, DefaultShare = 0.8f },
                            new ShellDef { Name = "100 mm UBR-412P", Kind = ShellKind.APCR, CaliberMm = 100, Damage = 230, DamageModules = 140, Pen100 = 235, Pen500 = 208, Speed = 895.2f, MaxDistance = 720, ExplosionRadius = 0f, Gold = true, Price = 10, DefaultShare = 0f },
                            new ShellDef { Name = "100 mm UOF-412", Kind = ShellKind.HE, CaliberMm = 100, Damage = 330, DamageModules = 150, Pen100 = 50, Pen500 = 50, Speed = 716, MaxDistance = 720, ExplosionRadius = 1.81f, Gold = false, Price = 252, DefaultShare = 0.2f },
                        }
                    },
                    new GunItem
                    {
                        Id = "ussr:gun:122_mm_d_2_5t",
                        Name = "122 mm D-2-5T",
                        Tier = 7,
                        Xp = 17_000,
                        Price = 84_980,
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
                            new ShellDef { Name = "122 mm D-2-5T AP", Kind = ShellKind.AP, CaliberMm = 122, Damage = 390, DamageModules = 351, Pen100 = 175, Pen500 = 154, Speed = 480, MaxDistance = 720, ExplosionRadius = 0f, Gold = false, Price = 1025, DefaultShare = 0.8f },
                            new ShellDef { Name = "122 mm D-2-5T APCR", Kind = ShellKind.APCR, CaliberMm = 122, Damage = 390, DamageModules = 351, Pen100 = 217, Pen500 = 163, Speed = 600, MaxDistance = 720, ExplosionRadius = 0f, Gold = true, Price = 12, DefaultShare = 0f },
                            new ShellDef { Name = "122 mm D-2-5T HE", Kind = ShellKind.HE, CaliberMm = 122, Damage = 465, DamageModules = 418, Pen100 = 61, Pen500 = 61, Speed = 480, MaxDistance = 720, ExplosionRadius = 2.679f, Gold = false, Price = 922, DefaultShare = 0.2f },
                        }
                    },
                    new GunItem
                    {
                        Id = "ussr:gun:122_mm_d_25t",
                        Name = "122 mm D-25T",
                        Tier = 8,
                        Xp = 19_000,
                        Price = 125_140,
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
                            new ShellDef { Name = "122 mm D-25T AP", Kind = ShellKind.AP, CaliberMm = 122, Damage = 390, DamageModules = 351, Pen100 = 175, Pen500 = 154, Speed = 480, MaxDistance = 720, ExplosionRadius = 0f, Gold = false, Price = 1025, DefaultShare = 0.8f },
                            new ShellDef { Name = "122 mm D-25T APCR", Kind = ShellKind.APCR, CaliberMm = 122, Damage = 390, DamageModules = 351, Pen100 = 217, Pen500 = 163, Speed = 600, MaxDistance = 720, ExplosionRadius = 0f, Gold = true, Price = 12, DefaultShare = 0f },
                            new ShellDef { Name = "122 mm D-25T HE", Kind = ShellKind.HE, CaliberMm = 122, Damage = 465, DamageModules = 418, Pen100 = 61, Pen500 = 61, Speed = 480, MaxDistance = 720, ExplosionRadius = 2.679f, Gold = false, Price = 922, DefaultShare = 0.2f },
                        }
                    },
                },
                Engines = new[]
                {
                    new EngineItem { Id = "ussr:engine:v_2is", Name = "V-2IS", Tier = 7, Xp = 0, Price = 36_000, WeightKg = 750, PowerHp = 600, FireChance = 0.15f, ModuleHp = 190, Petrol = false },
                    new EngineItem { Id = "ussr:engine:v_2_54is", Name = "V-2-54IS", Tier = 9, Xp = 26_000, Price = 79_290, WeightKg = 700, PowerHp = 700, FireChance = 0.12f, ModuleHp = 370, Petrol = false },
                },
                Chassis = new[]
                {
                    new ChassisItem
                    {
                        // This is the stock chassis. TerrainResistance holds three ascending
                        // values: 1.0, 1.5, 2.25 here, and 1.0, 1.2, 2.0 on IS-2M, so the second
                        // chassis lowers only the last two entries. IS-2M differs in LoadLimitT,
                        // traverse, resistance, MoveFactor, RotationFactor and TrackHp, but keeps
                        // the same weight, brake force, climb angle and track armor. Chassis and
                        // turret ids carry the ussr:is: prefix. Engine, gun and radio ids carry no
                        // vehicle part and reappear in the IS3 tree.
                        Id = "ussr:is:chassis:is_1",
                        Name = "IS-1",
                        Tier = 6,
                        Xp = 0,
                        Price = 12_990,
                        WeightKg = 11500,
                        LoadLimitT = 47.5f,
                        TraverseDegS = 32f,
                        TerrainResistance = new[] { 1.0f, 1.5f, 2.25f },
                        BrakeForce = 34500f,
                        MaxClimbDeg = 25f,
                        MoveFactor = 0.23f,
                        RotationFactor = 0.23f,
                        TrackHp = 170,
                        TrackArmor = 20,
                    },
                    new ChassisItem
                    {
                        Id = "ussr:is:chassis:is_2m",
                        Name = "IS-2M",
                        Tier = 7,
                        Xp = 8125,
                        Price = 18_080,
                        WeightKg = 11500,
                        LoadLimitT = 48.4f,
                        TraverseDegS = 35f,
                        TerrainResistance = new[] { 1.0f, 1.2f, 2.0f },
                        BrakeForce = 34500f,
                        MaxClimbDeg = 25f,
                        MoveFactor = 0.21f,
                        RotationFactor = 0.21f,
                        TrackHp = 190,
                        TrackArmor = 20,
                    },
                },
                Radios = new[]
                {
                    new RadioItem { Id = "ussr:radio:10rk", Name = "10RK", Tier = 7, Xp = 0, Price = 18_600, WeightKg = 100, RangeM = 440 },
                    new RadioItem { Id = "ussr:radio:12rt", Name = "12RT", Tier = 9, Xp = 5_600, Price = 33_600, WeightKg = 110, RangeM = 625 },
                },
                Stock = new VehicleSetup
                {
                    Turret = "ussr:is:turret:is_85",
                    Gun = "ussr:gun:85_mm_d_5t",
                    Engine = "ussr:engine:v_2is",
                    Chassis = "ussr:is:chassis:is_1",
                    Radio = "ussr:radio:10rk"
                },
                CrewPrimary = new[] { CrewRoles.Commander, CrewRoles.Gunner, CrewRoles.Driver, CrewRoles.Loader },
                Unlocks = new[]
                {
                    new ItemUnlock("ussr:is:turret:is_122", "ussr:is:turret:is_85"),
                    new ItemUnlock("ussr:engine:v_2_54is", "ussr:engine:v_2is"),
                    new ItemUnlock("ussr:is:chassis:is_2m", "ussr:is:chassis:is_1"),
                    new ItemUnlock("ussr:radio:12rt", "ussr:radio:10rk"),
                    new ItemUnlock("ussr:gun:85_mm_d5t_85bm", "ussr:gun:85_mm_d_5t"),
                    new ItemUnlock("ussr:gun:100_mm_d10t", "ussr:gun:85_mm_d5t_85bm"),
                    new ItemUnlock("ussr:gun:122_mm_d_2_5t", "ussr:is:turret:is_122"),
                    new ItemUnlock("ussr:gun:122_mm_d_25t", "ussr:is:turret:is_122"),
                },
                Next = new[] { new NextVehicle("ussr:is3", 77_000, "ussr:is:turret:is_122") }
            };
        }
    }
}
