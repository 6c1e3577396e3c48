/*
 * Builds the module tree for the vehicle "ussr:kv": hull figures, the turrets with the guns each
 * can mount, the guns with their shells, engines, chassis and radios, then the stock setup, the
 * unlock links and the vehicle that follows. Items are tied together only by string Ids. A
 * GunMount names a GunItem by Id, Stock names one item of each kind, and ItemUnlock and
 * NextVehicle entries name Ids declared in the arrays above them. The method creates the tree
 * first and then assigns one property after another; none of those assignments reads another, and
 * each call returns a new instance.
 */
namespace TankBattles.Shared.Content;

public static partial class VehicleTrees
{
    /// <summary>
    /// Takes no input and uses only literal values, so every call yields an equal tree.
    /// </summary>
    private static VehicleTree KV()
    {
        // Hull-level figures for the whole vehicle. With the stock parts added, the weight comes
        // to 28015 + 7020 (KV-1 turret) + 1155 (ZiS-5) + 610 (M-17F) + 10600 (KV-1 chassis) + 100
        // (10R) = 47,500 kg. BattleTierMin and BattleTierMax give a span of 5 to 7, two below the
        // KV-3 tree's 7 to 9.
        var tree = new VehicleTree
        {
            VehicleId = "ussr:kv",
            Price = 410000,
            HullWeightKg = 28015,
            RepairPerHp = 3.17f,
            BattleTierMin = 5,
            BattleTierMax = 7
        };
        // Each turret carries its own GunMount list. A mount holds values that sit on the mount
        // rather than on the GunItem, so one gun can differ by turret. The 122 mm U-11 has ReloadS
        // 11.41, Ammo 50, ElevationDeg 25 and DepressionDeg 7 on the KV-1 turret, but 11.01, 80,
        // 18 and 5 on the KV-2. Every Gun string here matches an Id in tree.Guns below. The 152 mm
        // M-10 and the 107 mm ZiS-6 appear only under the KV-2 turret.
        tree.Turrets = new TurretItem[]
        {
            new TurretItem { Id = "ussr:kv:turret:kv_1", Name = "KV-1", Tier = 5, Xp = 0,
                Price = 9380, WeightKg = 7020, Hp = 560, TurretHp = 190, TraverseDegS = 22,
                ViewRangeM = 310, ArmorFront = 90, ArmorSide = 75, ArmorRear = 75,
                Guns = new GunMount[]
                {
                    new GunMount { Gun = "ussr:gun:76_mm_zis_5", ReloadS = 4.00f, Dispersion100 = 0.46f,
                        AimTimeS = 2.30f, Ammo = 114, ElevationDeg = 25, DepressionDeg = 7 },
                    new GunMount { Gun = "ussr:gun:76_mm_s_54", ReloadS = 4.60f, Dispersion100 = 0.41f,
                        AimTimeS = 2.86f, Ammo = 94, ElevationDeg = 25, DepressionDeg = 5 },
                    new GunMount { Gun = "ussr:gun:122_mm_u_11", ReloadS = 11.41f, Dispersion100 = 0.57f,
                        AimTimeS = 2.90f, Ammo = 50, ElevationDeg = 25, DepressionDeg = 7 }
                }},
            new TurretItem { Id = "ussr:kv:turret:kv_2", Name = "KV-2", Tier = 6, Xp = 6200,
                Price = 9380, WeightKg = 11050, Hp = 660, TurretHp = 290, TraverseDegS = 13,
                ViewRangeM = 310, ArmorFront = 90, ArmorSide = 75, ArmorRear = 70,
                Guns = new GunMount[]
                {
                    new GunMount { Gun = "ussr:gun:76_mm_zis_5", ReloadS = 4.00f, Dispersion100 = 0.46f,
                        AimTimeS = 2.30f, Ammo = 114, ElevationDeg = 25, DepressionDeg = 7 },
                    new GunMount { Gun = "ussr:gun:76_mm_s_54", ReloadS = 4.60f, Dispersion100 = 0.41f,
                        AimTimeS = 2.86f, Ammo = 94, ElevationDeg = 25, DepressionDeg = 5 },
                    new GunMount { Gun = "ussr:gun:122_mm_u_11", ReloadS = 11.01f, Dispersion100 = 0.57f,
                        AimTimeS = 2.90f, Ammo = 80, ElevationDeg = 18, DepressionDeg = 5 },
                    new GunMount { Gun = "ussr:gun:152_mm_m_10", ReloadS = 24.00f, Dispersion100 = 0.60f,
                        AimTimeS = 4.00f, Ammo = 36, ElevationDeg = 12, DepressionDeg = 5 },
                    new GunMount { Gun = "ussr:gun:107_mm_zis_6", ReloadS = 9.69f, Dispersion100 = 0.45f,
                        AimTimeS = 3.40f, Ammo = 50, ElevationDeg = 18, DepressionDeg = 5 }
                }}
        };
        // These are the gun definitions the mounts above refer to, each with its shell list. In
        // this list, the shells marked Gold = true are exactly the ones with DefaultShare 0, and
        // ExplosionRadius is nonzero only on HE shells, from 1.04 up to 3.67. Pen100 and Pen500
        // are equal for HE and HEAT but fall for AP and APCR, as with 86 to 75 for UBR-354A. The
        // 107 mm ZiS-6 entry is declared again in the KV-3 tree as a separate object, so editing
        // one leaves the other unchanged.
        tree.Guns = new GunItem[]
        {
            new GunItem { Id = "ussr:gun:76_mm_zis_5", Name = "76 mm ZiS-5", Tier = 5, Xp = 0,
                Price = 33400, WeightKg = 1155, CaliberMm = 76, ModuleHp = 70, ArmorMm = 20,
                ElevationSpeedDegS = 45, TurretRotationFactor = 0.16f, AfterShotFactor = 4,
                WhileGunDamagedFactor = 2,
                Shells = new TankBattles.Shared.Combat.ShellDef[]
                {
                    new TankBattles.Shared.Combat.ShellDef { Name = "76 mm UBR-354A", Kind = TankBattles.Shared.Combat.ShellKind.AP, CaliberMm = 76, Damage = 110, DamageModules = 105, Pen100 = 86, Pen500 = 75, Speed = 544, MaxDistance = 720, ExplosionRadius = 0, Gold = false, Price = 56, DefaultShare = 0.8f },
                    new TankBattles.Shared.Combat.ShellDef { Name = "76 mm UBR-354MP", Kind = TankBattles.Shared.Combat.ShellKind.APCR, CaliberMm = 76, Damage = 110, DamageModules = 115, Pen100 = 102, Pen500 = 92, Speed = 680, MaxDistance = 720, ExplosionRadius = 0, Gold = true, Price = 5, DefaultShare = 0f },
                    new TankBattles.Shared.Combat.ShellDef { Name = "76 mm UOF-354", Kind = TankBattles.Shared.Combat.ShellKind.HE, CaliberMm = 76, Damage = 156, DamageModules = 105, Pen100 = 38, Pen500 = 38, Speed = 544, MaxDistance = 720, ExplosionRadius = 1.04f, Gold = false, Price = 56, DefaultShare = 0.2f },
                }},
            new GunItem { Id = "ussr:gun:122_mm_u_11", Name = "122 mm U-11", Tier = 5, Xp = 3750,
                Price = 59920, WeightKg = 1600, CaliberMm = 122, ModuleHp = 90, ArmorMm = 10,
                ElevationSpeedDegS = 45, TurretRotationFactor = 0.16f, AfterShotFactor = 4,
                WhileGunDamagedFactor = 2,
                Shells = new TankBattles.Shared.Combat.ShellDef[]
                {
                    new TankBattles.Shared.Combat.ShellDef { Name = "122 mm U-11 HEAT", Kind = TankBattles.Shared.Combat.ShellKind.HEAT, CaliberMm = 122, Damage = 370, DamageModules = 333, Pen100 = 160, Pen500 = 160, Speed = 384, MaxDistance = 720, ExplosionRadius = 0, Gold = true, Price = 12, DefaultShare = 0f },
                    new TankBattles.Shared.Combat.ShellDef { Name = "122 mm U-11 HE", Kind = TankBattles.Shared.Combat.ShellKind.HE, CaliberMm = 122, Damage = 450, DamageModules = 405, Pen100 = 61, Pen500 = 61, Speed = 480, MaxDistance = 720, ExplosionRadius = 2.679f, Gold = false, Price = 922, DefaultShare = 0.2f },
                }},
            new GunItem { Id = "ussr:gun:76_mm_s_54", Name = "76 mm S-54", Tier = 5, Xp = 4300,
                Price = 41480, WeightKg = 1390, CaliberMm = 76, ModuleHp = 90, ArmorMm = 20,
                ElevationSpeedDegS = 45, TurretRotationFactor = 0.16f, AfterShotFactor = 4,
                WhileGunDamagedFactor = 2,
                Shells = new TankBattles.Shared.Combat.ShellDef[]
                {
                    new TankBattles.Shared.Combat.ShellDef { Name = "76 mm UBR-354MA", Kind = TankBattles.Shared.Combat.ShellKind.AP, CaliberMm = 76, Damage = 115, DamageModules = 115, Pen100 = 109, Pen500 = 99, Speed = 652.8f, MaxDistance = 720, ExplosionRadius = 0, Gold = false, Price = 56, DefaultShare = 0.8f },
                    new TankBattles.Shared.Combat.ShellDef { Name = "76 mm UBR-354MP", Kind = TankBattles.Shared.Combat.ShellKind.APCR, CaliberMm = 76, Damage = 110, DamageModules = 115, Pen100 = 156, Pen500 = 140, Speed = 816, MaxDistance = 720, ExplosionRadius = 0, Gold = true, Price = 5, DefaultShare = 0f },
                    new TankBattles.Shared.Combat.ShellDef { Name = "76 mm UOF-354M", Kind = TankBattles.Shared.Combat.ShellKind.HE, CaliberMm = 76, Damage = 165, DamageModules = 115, Pen100 = 39, Pen500 = 39, Speed = 652.8f, MaxDistance = 720, ExplosionRadius = 1.04f, Gold = false, Price = 24, DefaultShare = 0.2f },
                }},
            new GunItem { Id = "ussr:gun:152_mm_m_10", Name = "152 mm M-10", Tier = 6, Xp = 5800,
                Price = 60000, WeightKg = 2300, CaliberMm = 152, ModuleHp = 200, ArmorMm = 70,
                ElevationSpeedDegS = 27, TurretRotationFactor = 0.16f, AfterShotFactor = 4,
                WhileGunDamagedFactor = 2,
                Shells = new TankBattles.Shared.Combat.ShellDef[]
                {
                    new TankBattles.Shared.Combat.ShellDef { Name = "152 mm 53-G-530", Kind = TankBattles.Shared.Combat.ShellKind.AP, CaliberMm = 152, Damage = 700, DamageModules = 203, Pen100 = 110, Pen500 = 66, Speed = 420, MaxDistance = 720, ExplosionRadius = 0, Gold = false, Price = 725, DefaultShare = 0.3f },
                    new TankBattles.Shared.Combat.ShellDef { Name = "152 mm 53BP540", Kind = TankBattles.Shared.Combat.ShellKind.HEAT, CaliberMm = 152, Damage = 700, DamageModules = 203, Pen100 = 206, Pen500 = 206, Speed = 524.8f, MaxDistance = 720, ExplosionRadius = 0, Gold = true, Price = 12, DefaultShare = 0f },
                    new TankBattles.Shared.Combat.ShellDef { Name = "152 mm 53-OF-530", Kind = TankBattles.Shared.Combat.ShellKind.HE, CaliberMm = 152, Damage = 910, DamageModules = 203, Pen100 = 86, Pen500 = 86, Speed = 420, MaxDistance = 720, ExplosionRadius = 3.67f, Gold = false, Price = 810, DefaultShare = 0.7f },
                }},
            new GunItem { Id = "ussr:gun:107_mm_zis_6", Name = "107 mm ZiS-6", Tier = 7, Xp = 14400,
                Price = 68290, WeightKg = 2400, CaliberMm = 107, ModuleHp = 170, ArmorMm = 40,
                ElevationSpeedDegS = 30, TurretRotationFactor = 0.16f, AfterShotFactor = 4,
                WhileGunDamagedFactor = 2,
                Shells = new TankBattles.Shared.Combat.ShellDef[]
                {
                    new TankBattles.Shared.Combat.ShellDef { Name = "107 mm UBR-420", Kind = TankBattles.Shared.Combat.ShellKind.AP, CaliberMm = 107, Damage = 300, DamageModules = 150, Pen100 = 167, Pen500 = 140, Speed = 664, MaxDistance = 720, ExplosionRadius = 0, Gold = false, Price = 270, DefaultShare = 0.8f },
                    new TankBattles.Shared.Combat.ShellDef { Name = "107 mm UBR-420P", Kind = TankBattles.Shared.Combat.ShellKind.APCR, CaliberMm = 107, Damage = 300, DamageModules = 140, Pen100 = 219, Pen500 = 184, Speed = 830.4f, MaxDistance = 720, ExplosionRadius = 0, Gold = true, Price = 10, DefaultShare = 0f },
                    new TankBattles.Shared.Combat.ShellDef { Name = "107 mm UOF-420", Kind = TankBattles.Shared.Combat.ShellKind.HE, CaliberMm = 107, Damage = 360, DamageModules = 150, Pen100 = 54, Pen500 = 54, Speed = 664, MaxDistance = 720, ExplosionRadius = 2.07f, Gold = false, Price = 280, DefaultShare = 0.2f },
                }}
        };
        // The engine choices. Each tree holds its own EngineItem objects, so the ussr:engine:v_5
        // entry has Xp 5500 here but Xp 0 in the KV-3 tree, where it is stock. Petrol is set on
        // all three engines and is true only for the stock M-17F. That engine also has the highest
        // FireChance, 0.2 against 0.15.
        tree.Engines = new EngineItem[]
        {
            new EngineItem { Id = "ussr:engine:m_17f", Name = "M-17F", Tier = 4, Xp = 0,
                Price = 13460, WeightKg = 610, PowerHp = 500, FireChance = 0.2f, ModuleHp = 90, Petrol = true },
            new EngineItem { Id = "ussr:engine:v_2k", Name = "V-2K", Tier = 6, Xp = 5100,
                Price = 23050, WeightKg = 750, PowerHp = 500, FireChance = 0.15f, ModuleHp = 145, Petrol = false },
            new EngineItem { Id = "ussr:engine:v_5", Name = "V-5", Tier = 6, Xp = 5500,
                Price = 27860, WeightKg = 700, PowerHp = 560, FireChance = 0.15f, ModuleHp = 120, Petrol = false },
        };
        // Both chassis weigh 10600 kg. The KV-2 chassis raises LoadLimitT from 47.8 to 58.3 and
        // TraverseDegS from 17 to 20. It also lowers the second and third TerrainResistance
        // entries, from 1.5 to 1.2 and from 2.7 to 2.2. Each TerrainResistance array holds three
        // values, and the first is 1.0 on both.
        tree.Chassis = new ChassisItem[]
        {
            new ChassisItem { Id = "ussr:kv:chassis:kv_1", Name = "KV-1", Tier = 4, Xp = 0,
                Price = 4020, WeightKg = 10600, LoadLimitT = 47.8f, TraverseDegS = 17,
                TerrainResistance = new float[] { 1.0f, 1.5f, 2.7f }, BrakeForce = 37500,
                MaxClimbDeg = 25, MoveFactor = 0.28f, RotationFactor = 0.28f, TrackHp = 130, TrackArmor = 20 },
            new ChassisItem { Id = "ussr:kv:chassis:kv_2", Name = "KV-2", Tier = 5, Xp = 2325,
                Price = 9550, WeightKg = 10600, LoadLimitT = 58.3f, TraverseDegS = 20,
                TerrainResistance = new float[] { 1.0f, 1.2f, 2.2f }, BrakeForce = 37500,
                MaxClimbDeg = 25, MoveFactor = 0.28f, RotationFactor = 0.28f, TrackHp = 130, TrackArmor = 20 }
        };
        // The same two radio Ids, with the same figures, are declared again in the KV-3 tree,
        // which adds two higher-tier radios after them.
        tree.Radios = new RadioItem[]
        {
            new RadioItem { Id = "ussr:radio:10r", Name = "10R", Tier = 5, Xp = 0, Price = 3660, WeightKg = 100, RangeM = 360 },
            new RadioItem { Id = "ussr:radio:10rk", Name = "10RK", Tier = 7, Xp = 3100, Price = 18600, WeightKg = 100, RangeM = 440 }
        };
        // Stock setup, one Id per module kind. Each names the item with Xp 0 in its array, and
        // none of these five Ids is the first argument of an ItemUnlock below.
        tree.Stock = new VehicleSetup
        {
            Turret = "ussr:kv:turret:kv_1",
            Gun = "ussr:gun:76_mm_zis_5",
            Engine = "ussr:engine:m_17f",
            Chassis = "ussr:kv:chassis:kv_1",
            Radio = "ussr:radio:10r"
        };
        // The crew has five roles here, each listed once; the KV-3 tree lists Loader twice.
        tree.CrewPrimary = new TankBattles.Shared.Combat.CrewRoles[]
        {
            TankBattles.Shared.Combat.CrewRoles.Commander, TankBattles.Shared.Combat.CrewRoles.Gunner,
            TankBattles.Shared.Combat.CrewRoles.RadioOperator, TankBattles.Shared.Combat.CrewRoles.Driver,
            TankBattles.Shared.Combat.CrewRoles.Loader
        };
        // Unlock links are pairs of Ids from this tree. The second Id of each pair is either a
        // stock Id or the first Id of another pair, so the pairs form chains back to stock.
        // Examples are ZiS-5, then U-11, then S-54, and M-17F, then V-2K, then V-5. A pair may mix
        // module kinds: both the M-10 and the ZiS-6 name the KV-2 turret, the only turret that
        // mounts them.
        tree.Unlocks = new ItemUnlock[]
        {
            new ItemUnlock("ussr:kv:turret:kv_2", "ussr:kv:turret:kv_1"),
            new ItemUnlock("ussr:engine:v_2k", "ussr:engine:m_17f"),
            new ItemUnlock("ussr:engine:v_5", "ussr:engine:v_2k"),
            new ItemUnlock("ussr:kv:chassis:kv_2", "ussr:kv:chassis:kv_1"),
            new ItemUnlock("ussr:radio:10rk", "ussr:radio:10r"),
            new ItemUnlock("ussr:gun:122_mm_u_11", "ussr:gun:76_mm_zis_5"),
            new ItemUnlock("ussr:gun:76_mm_s_54", "ussr:gun:122_mm_u_11"),
            new ItemUnlock("ussr:gun:152_mm_m_10", "ussr:kv:turret:kv_2"),
            new ItemUnlock("ussr:gun:107_mm_zis_6", "ussr:kv:turret:kv_2"),
        };
        // Link to the next vehicle. It gives that vehicle's Id, a number passed as given, and an
        // Id from this tree, here the V-5 engine at the end of the engine chain. "ussr:kv3" is the
        // VehicleId set by KV3().
        tree.Next = new NextVehicle[]
        {
            new NextVehicle("ussr:kv3", 21330, "ussr:engine:v_5"),
        };
        // The tree is returned as built, with all the cross-references still plain strings.
        return tree;
    }
}
