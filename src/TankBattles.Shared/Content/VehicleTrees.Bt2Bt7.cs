/*
 * Builds, on each call, a new VehicleTree for each of two light vehicles, with every part
 * described entirely by literal data. Turret entries list GunMount records that refer to GunItem
 * entries by string Id, so per-turret numbers such as ReloadS and AimTimeS sit on the mount, while
 * caliber and shells sit on the gun. Stock picks one Id per slot, and each ItemUnlock pairs a
 * non-stock Id with an Id already in the same tree. Next links trees by Id: BT2's entry names
 * "ussr:bt7", the VehicleId that BT7 returns. Ids are matched as plain strings, so a typo in any
 * reference breaks the link without a compile error.
 */
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content
{
    public static partial class VehicleTrees
    {
        /// <summary>
        /// Every call allocates fresh arrays and item objects, so a caller that changes the
        /// returned tree does not affect later calls. The items with Xp = 0 are exactly the five
        /// named in Stock. Each of the other nine items appears once as the first Id of an
        /// ItemUnlock, and there are nine such pairs. The stock parts' WeightKg values plus
        /// HullWeightKg come to 10,260 kg (5696 + 700 + 104 + 410 + 3300 + 50), against the stock
        /// chassis's LoadLimitT of 11.5.
        /// </summary>
        private static VehicleTree BT2()
        {
            // The same gun gets different mount values on different turrets: the 20 mm TNSh
            // reloads in 0.564 s on the Christie turret and in 0.524 s on the BT-2 turret. The 45
            // mm 20K and the 37 mm ZiS-19 are mounted only on the BT-2 turret, and their unlock
            // pairs name that turret rather than a gun. In each gun's shell list the DefaultShare
            // values add up to 1 (Hotchkiss: 0.8 AP + 0.2 HE). The Gold shells set no
            // DefaultShare.
            return new VehicleTree
            {
                VehicleId = "ussr:bt2", Price = 3500, HullWeightKg = 5696,
                RepairPerHp = 3f, BattleTierMin = 2, BattleTierMax = 3,
                Turrets = new[] {
                    new TurretItem { Id = "ussr:bt2:turret:christie", Name = "Christie", Tier = 1, Xp = 0, Price = 440, WeightKg = 700, Hp = 140,
                        TurretHp = 30f, TraverseDegS = 32f, ViewRangeM = 240f,
                        ArmorFront = 26f, ArmorSide = 13f, ArmorRear = 13f,
                        Guns = new[] {
                            new GunMount { Gun = "ussr:gun:37_mm_hotchkiss", ReloadS = 2.5f, Dispersion100 = 0.54f, AimTimeS = 2.51f, Ammo = 92, ElevationDeg = 25f, DepressionDeg = 8f },
                            new GunMount { Gun = "ussr:gun:37_mm_b_3", ReloadS = 2.5f, Dispersion100 = 0.46f, AimTimeS = 2.51f, Ammo = 92, ElevationDeg = 25f, DepressionDeg = 8f },
                            new GunMount { Gun = "ussr:gun:20_mm_tnsh", ReloadS = 0.564f, Dispersion100 = 0.53f, AimTimeS = 1.94f, Ammo = 420, ElevationDeg = 25f, DepressionDeg = 8f },
                            new GunMount { Gun = "ussr:gun:23_mm_vja", ReloadS = 0.602f, Dispersion100 = 0.54f, AimTimeS = 1.94f, Ammo = 360, ElevationDeg = 25f, DepressionDeg = 8f },
                        }},
                    new TurretItem { Id = "ussr:bt2:turret:bt_2", Name = "BT-2", Tier = 2, Xp = 85, Price = 500, WeightKg = 800, Hp = 160,
                        TurretHp = 50f, TraverseDegS = 35f, ViewRangeM = 280f,
                        ArmorFront = 26f, ArmorSide = 13f, ArmorRear = 13f,
                        Guns = new[] {
                            new GunMount { Gun = "ussr:gun:37_mm_hotchkiss", ReloadS = 2.5f, Dispersion100 = 0.54f, AimTimeS = 2.51f, Ammo = 92, ElevationDeg = 25f, DepressionDeg = 8f },
                            new GunMount { Gun = "ussr:gun:37_mm_b_3", ReloadS = 2.5f, Dispersion100 = 0.46f, AimTimeS = 2.51f, Ammo = 92, ElevationDeg = 25f, DepressionDeg = 8f },
                            new GunMount { Gun = "ussr:gun:20_mm_tnsh", ReloadS = 0.524f, Dispersion100 = 0.53f, AimTimeS = 1.94f, Ammo = 420, ElevationDeg = 25f, DepressionDeg = 8f },
                            new GunMount { Gun = "ussr:gun:45_mm_20k", ReloadS = 2.3f, Dispersion100 = 0.46f, AimTimeS = 2.29f, Ammo = 80, ElevationDeg = 25f, DepressionDeg = 8f },
                            new GunMount { Gun = "ussr:gun:23_mm_vja", ReloadS = 0.564f, Dispersion100 = 0.54f, AimTimeS = 1.94f, Ammo = 360, ElevationDeg = 25f, DepressionDeg = 8f },
                            new GunMount { Gun = "ussr:gun:37_mm_zis_19", ReloadS = 2.3f, Dispersion100 = 0.39f, AimTimeS = 2.29f, Ammo = 80, ElevationDeg = 25f, DepressionDeg = 8f },
                        }},
                },
                Guns = new[] {
                    new GunItem { Id = "ussr:gun:37_mm_hotchkiss", Name = "37 mm Hotchkiss", Tier = 1, Xp = 0, Price = 1000, WeightKg = 104, CaliberMm = 37f,
                        ModuleHp = 66f, ArmorMm = 10f, ElevationSpeedDegS = 45f,
                        TurretRotationFactor = 0.16f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
                        Shells = new[] {
                            new ShellDef { Name = "37 mm Hotchkiss AP", Kind = ShellKind.AP, CaliberMm = 37f, Damage = 30f, DamageModules = 27f, Pen100 = 34f, Pen500 = 30f, Speed = 434f, MaxDistance = 720f, Gold = false, Price = 20, DefaultShare = 0.8f },
                            new ShellDef { Name = "37 mm Hotchkiss HEAT", Kind = ShellKind.HEAT, CaliberMm = 37f, Damage = 30f, DamageModules = 27f, Pen100 = 44f, Pen500 = 44f, Speed = 347.2f, MaxDistance = 720f, Gold = true, Price = 5 },
                            new ShellDef { Name = "37 mm Hotchkiss HE", Kind = ShellKind.HE, CaliberMm = 37f, Damage = 36f, DamageModules = 32f, Pen100 = 19f, Pen500 = 19f, Speed = 434f, MaxDistance = 720f, ExplosionRadius = 0.246f, Gold = false, Price = 18, DefaultShare = 0.2f },
                        }},
                    new GunItem { Id = "ussr:gun:37_mm_b_3", Name = "37 mm B-3", Tier = 1, Xp = 30, Price = 1950, WeightKg = 77, CaliberMm = 37f,
                        ModuleHp = 26f, ArmorMm = 10f, ElevationSpeedDegS = 50f,
                        TurretRotationFactor = 0.16f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
                        Shells = new[] {
                            new ShellDef { Name = "37 mm UBR-160", Kind = ShellKind.AP, CaliberMm = 37f, Damage = 36f, DamageModules = 50f, Pen100 = 34f, Pen500 = 29f, Speed = 536f, MaxDistance = 720f, Gold = false, Price = 8, DefaultShare = 1f },
                            new ShellDef { Name = "37 mm UBR-160P", Kind = ShellKind.APCR, CaliberMm = 37f, Damage = 36f, DamageModules = 50f, Pen100 = 64f, Pen500 = 32f, Speed = 670.4f, MaxDistance = 720f, Gold = true, Price = 2 },
                            new ShellDef { Name = "37 mm UOF-160", Kind = ShellKind.HE, CaliberMm = 37f, Damage = 40f, DamageModules = 50f, Pen100 = 19f, Pen500 = 19f, Speed = 536f, MaxDistance = 720f, ExplosionRadius = 0.25f, Gold = false, Price = 8 },
                        }},
                    new GunItem { Id = "ussr:gun:20_mm_tnsh", Name = "20 mm TNSh", Tier = 1, Xp = 35, Price = 2380, WeightKg = 68, CaliberMm = 20f,
                        ModuleHp = 15f, ArmorMm = 10f, ElevationSpeedDegS = 50f,
                        TurretRotationFactor = 0.08f, AfterShotFactor = 1f, WhileGunDamagedFactor = 2f,
                        Shells = new[] {
                            new ShellDef { Name = "20 mm BC-20", Kind = ShellKind.AP, CaliberMm = 20f, Damage = 10f, DamageModules = 20f, Pen100 = 25f, Pen500 = 12f, Speed = 653.6f, MaxDistance = 360f, Gold = false, Price = 2, DefaultShare = 1f },
                            new ShellDef { Name = "20 mm UBR-20", Kind = ShellKind.APCR, CaliberMm = 20f, Damage = 10f, DamageModules = 20f, Pen100 = 39f, Pen500 = 11f, Speed = 816.8f, MaxDistance = 380f, Gold = true, Price = 1 },
                        }},
                    new GunItem { Id = "ussr:gun:45_mm_20k", Name = "45 mm 20K", Tier = 2, Xp = 125, Price = 2530, WeightKg = 250, CaliberMm = 45f,
                        ModuleHp = 32f, ArmorMm = 10f, ElevationSpeedDegS = 50f,
                        TurretRotationFactor = 0.16f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
                        Shells = new[] {
                            new ShellDef { Name = "45 mm UBR-240A", Kind = ShellKind.AP, CaliberMm = 45f, Damage = 47f, DamageModules = 71f, Pen100 = 51f, Pen500 = 38f, Speed = 605.6f, MaxDistance = 720f, Gold = false, Price = 14, DefaultShare = 1f },
                            new ShellDef { Name = "45 mm UBR-240PA", Kind = ShellKind.APCR, CaliberMm = 45f, Damage = 47f, DamageModules = 71f, Pen100 = 84f, Pen500 = 45f, Speed = 756.8f, MaxDistance = 720f, Gold = true, Price = 2 },
                            new ShellDef { Name = "45 mm UOF-240A", Kind = ShellKind.HE, CaliberMm = 45f, Damage = 62f, DamageModules = 71f, Pen100 = 23f, Pen500 = 23f, Speed = 605.6f, MaxDistance = 720f, ExplosionRadius = 0.37f, Gold = false, Price = 14 },
                        }},
                    new GunItem { Id = "ussr:gun:23_mm_vja", Name = "23 mm VJa", Tier = 2, Xp = 140, Price = 2750, WeightKg = 71, CaliberMm = 23f,
                        ModuleHp = 30f, ArmorMm = 10f, ElevationSpeedDegS = 50f,
                        TurretRotationFactor = 0.08f, AfterShotFactor = 1f, WhileGunDamagedFactor = 2f,
                        Shells = new[] {
                            new ShellDef { Name = "23 mm BC-23", Kind = ShellKind.AP, CaliberMm = 23f, Damage = 12f, DamageModules = 30f, Pen100 = 32f, Pen500 = 13f, Speed = 724f, MaxDistance = 390f, Gold = false, Price = 4, DefaultShare = 1f },
                            new ShellDef { Name = "23 mm UBR-23", Kind = ShellKind.APCR, CaliberMm = 23f, Damage = 12f, DamageModules = 30f, Pen100 = 42f, Pen500 = 13f, Speed = 904.8f, MaxDistance = 390f, Gold = true, Price = 2 },
                        }},
                    new GunItem { Id = "ussr:gun:37_mm_zis_19", Name = "37 mm ZiS-19", Tier = 3, Xp = 160, Price = 2560, WeightKg = 200, CaliberMm = 37f,
                        ModuleHp = 26f, ArmorMm = 10f, ElevationSpeedDegS = 50f,
                        TurretRotationFactor = 0.16f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
                        Shells = new[] {
                            new ShellDef { Name = "37 mm UBR160bis", Kind = ShellKind.AP, CaliberMm = 37f, Damage = 40f, DamageModules = 50f, Pen100 = 58f, Pen500 = 41f, Speed = 732f, MaxDistance = 720f, Gold = false, Price = 35, DefaultShare = 1f },
                            new ShellDef { Name = "37 mm UBR160PA", Kind = ShellKind.APCR, CaliberMm = 37f, Damage = 40f, DamageModules = 50f, Pen100 = 92f, Pen500 = 40f, Speed = 915.2f, MaxDistance = 720f, Gold = true, Price = 2 },
                            new ShellDef { Name = "37 mm UO160A", Kind = ShellKind.HE, CaliberMm = 37f, Damage = 50f, DamageModules = 50f, Pen100 = 19f, Pen500 = 19f, Speed = 732f, MaxDistance = 720f, ExplosionRadius = 0.25f, Gold = false, Price = 35 },
                        }},
                },
                Engines = new[] {
                    new EngineItem { Id = "ussr:engine:m_5_400", Name = "M-5-400", Tier = 4, Xp = 0, Price = 10230, WeightKg = 410, PowerHp = 400f, FireChance = 0.2f, ModuleHp = 85f, Petrol = true },
                    new EngineItem { Id = "ussr:engine:m_17t", Name = "M-17T", Tier = 4, Xp = 200, Price = 10770, WeightKg = 610, PowerHp = 450f, FireChance = 0.2f, ModuleHp = 85f, Petrol = true },
                },
                Chassis = new[] {
                    new ChassisItem { Id = "ussr:bt2:chassis:bt_2", Name = "BT-2", Tier = 2, Xp = 0, Price = 260, WeightKg = 3300,
                        LoadLimitT = 11.5f, TraverseDegS = 36f, TerrainResistance = new float[]{0.8f, 1.3f, 3f},
                        BrakeForce = 34500f, MaxClimbDeg = 25f, MoveFactor = 0.3f, RotationFactor = 0.3f,
                        TrackHp = 50f, TrackArmor = 6f },
                    new ChassisItem { Id = "ussr:bt2:chassis:bt_2_bis", Name = "BT-2 Bis", Tier = 2, Xp = 90, Price = 520, WeightKg = 3300,
                        LoadLimitT = 11.8f, TraverseDegS = 40f, TerrainResistance = new float[]{0.9f, 1.1f, 2.4f},
                        BrakeForce = 34500f, MaxClimbDeg = 25f, MoveFactor = 0.29f, RotationFactor = 0.29f,
                        TrackHp = 60f, TrackArmor = 10f },
                },
                Radios = new[] {
                    new RadioItem { Id = "ussr:radio:71_tk_1", Name = "71-TK-1", Tier = 2, Xp = 0, Price = 180, WeightKg = 50, RangeM = 265f },
                    new RadioItem { Id = "ussr:radio:71_tk_3", Name = "71-TK-3", Tier = 3, Xp = 95, Price = 570, WeightKg = 100, RangeM = 300f },
                },
                Stock = new VehicleSetup {
                    Turret = "ussr:bt2:turret:christie", Gun = "ussr:gun:37_mm_hotchkiss",
                    Engine = "ussr:engine:m_5_400", Chassis = "ussr:bt2:chassis:bt_2", Radio = "ussr:radio:71_tk_1",
                },
                CrewPrimary = new[] { CrewRoles.Commander, CrewRoles.Driver, CrewRoles.Gunner },
                Unlocks = new[] {
                    new ItemUnlock("ussr:bt2:turret:bt_2", "ussr:bt2:turret:christie"),
                    new ItemUnlock("ussr:engine:m_17t", "ussr:engine:m_5_400"),
                    new ItemUnlock("ussr:bt2:chassis:bt_2_bis", "ussr:bt2:chassis:bt_2"),
                    new ItemUnlock("ussr:radio:71_tk_3", "ussr:radio:71_tk_1"),
                    new ItemUnlock("ussr:gun:37_mm_b_3", "ussr:gun:37_mm_hotchkiss"),
                    new ItemUnlock("ussr:gun:20_mm_tnsh", "ussr:gun:37_mm_b_3"),
                    new ItemUnlock("ussr:gun:45_mm_20k", "ussr:bt2:turret:bt_2"),
                    new ItemUnlock("ussr:gun:23_mm_vja", "ussr:gun:20_mm_tnsh"),
                    new ItemUnlock("ussr:gun:37_mm_zis_19", "ussr:bt2:turret:bt_2"),
                },
                Next = new[] { new NextVehicle("ussr:bt7", 1500, "ussr:bt2:turret:bt_2") },
            };
        }

        /// <summary>
        /// Ids shared with BT2 are separate objects with their own values. For example, the 45 mm
        /// 20K has Xp 125 in BT2 but 0 here, where it is stock, and the M-17T and 71-TK-3 change in
        /// the same way. The ZiS-19 reloads in 2.1 s on the BT-7 conical turret against 2.3 s on
        /// BT2's turret. The five Xp = 0 items are again exactly the Stock set, with one unlock
        /// pair for each of the seven others. The stock weights sum to 14,110 kg (8200 + 950 + 250
        /// + 610 + 4000 + 100) against a LoadLimitT of 14.2.
        /// </summary>
        private static VehicleTree BT7()
        {
            // The engines form a chain of pairs, with M-17F paired to M-17T and V-2 paired to
            // M-17F, so the V-2 comes two steps from stock. The ZiS-19 is mounted only on the
            // conical turret and is paired with that turret. Here the 23 mm VJa is paired with the
            // 45 mm 20K, whereas in BT2 it was paired with the 20 mm TNSh. Next names "ussr:t28"
            // and reuses the conical turret Id as its third argument.
            return new VehicleTree
            {
                VehicleId = "ussr:bt7", Price = 37000, HullWeightKg = 8200,
                RepairPerHp = 4.7f, BattleTierMin = 3, BattleTierMax = 5,
                Turrets = new[] {
                    new TurretItem { Id = "ussr:bt7:turret:bt_5_cylindrical", Name = "BT-5 cylindrical", Tier = 2, Xp = 0, Price = 750, WeightKg = 950, Hp = 200,
                        TurretHp = 50f, TraverseDegS = 44f, ViewRangeM = 260f,
                        ArmorFront = 20f, ArmorSide = 15f, ArmorRear = 15f,
                        Guns = new[] {
                            new GunMount { Gun = "ussr:gun:45_mm_20k", ReloadS = 2.3f, Dispersion100 = 0.46f, AimTimeS = 1.9f, Ammo = 84, ElevationDeg = 25f, DepressionDeg = 8f },
                            new GunMount { Gun = "ussr:gun:23_mm_vja", ReloadS = 0.564f, Dispersion100 = 0.54f, AimTimeS = 1.71f, Ammo = 300, ElevationDeg = 25f, DepressionDeg = 8f },
                        }},
                    new TurretItem { Id = "ussr:bt7:turret:bt_7_conical", Name = "BT-7 conical", Tier = 3, Xp = 325, Price = 1730, WeightKg = 1050, Hp = 220,
                        TurretHp = 90f, TraverseDegS = 46f, ViewRangeM = 280f,
                        ArmorFront = 20f, ArmorSide = 15f, ArmorRear = 15f,
                        Guns = new[] {
                            new GunMount { Gun = "ussr:gun:45_mm_20k", ReloadS = 2.3f, Dispersion100 = 0.46f, AimTimeS = 1.9f, Ammo = 84, ElevationDeg = 25f, DepressionDeg = 8f },
                            new GunMount { Gun = "ussr:gun:23_mm_vja", ReloadS = 0.545f, Dispersion100 = 0.54f, AimTimeS = 1.6f, Ammo = 300, ElevationDeg = 25f, DepressionDeg = 8f },
                            new GunMount { Gun = "ussr:gun:37_mm_zis_19", ReloadS = 2.1f, Dispersion100 = 0.39f, AimTimeS = 1.9f, Ammo = 84, ElevationDeg = 25f, DepressionDeg = 8f },
                        }},
                },
                Guns = new[] {
                    new GunItem { Id = "ussr:gun:45_mm_20k", Name = "45 mm 20K", Tier = 2, Xp = 0, Price = 2530, WeightKg = 250, CaliberMm = 45f,
                        ModuleHp = 32f, ArmorMm = 10f, ElevationSpeedDegS = 50f,
                        TurretRotationFactor = 0.16f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
                        Shells = new[] {
                            new ShellDef { Name = "45 mm UBR-240A", Kind = ShellKind.AP, CaliberMm = 45f, Damage = 47f, DamageModules = 71f, Pen100 = 51f, Pen500 = 38f, Speed = 605.6f, MaxDistance = 720f, Gold = false, Price = 14, DefaultShare = 1f },
                            new ShellDef { Name = "45 mm UBR-240PA", Kind = ShellKind.APCR, CaliberMm = 45f, Damage = 47f, DamageModules = 71f, Pen100 = 84f, Pen500 = 45f, Speed = 756.8f, MaxDistance = 720f, Gold = true, Price = 2 },
                            new ShellDef { Name = "45 mm UOF-240A", Kind = ShellKind.HE, CaliberMm = 45f, Damage = 62f, DamageModules = 71f, Pen100 = 23f, Pen500 = 23f, Speed = 605.6f, MaxDistance = 720f, ExplosionRadius = 0.37f, Gold = false, Price = 14 },
                        }},
                    new GunItem { Id = "ussr:gun:23_mm_vja", Name = "23 mm VJa", Tier = 2, Xp = 140, Price = 2750, WeightKg = 71, CaliberMm = 23f,
                        ModuleHp = 30f, ArmorMm = 10f, ElevationSpeedDegS = 50f,
                        TurretRotationFactor = 0.08f, AfterShotFactor = 1f, WhileGunDamagedFactor = 2f,
                        Shells = new[] {
                            new ShellDef { Name = "23 mm BC-23", Kind = ShellKind.AP, CaliberMm = 23f, Damage = 12f, DamageModules = 30f, Pen100 = 32f, Pen500 = 13f, Speed = 724f, MaxDistance = 390f, Gold = false, Price = 4, DefaultShare = 1f },
                            new ShellDef { Name = "23 mm UBR-23", Kind = ShellKind.APCR, CaliberMm = 23f, Damage = 12f, DamageModules = 30f, Pen100 = 42f, Pen500 = 13f, Speed = 904.8f, MaxDistance = 390f, Gold = true, Price = 2 },
                        }},
                    new GunItem { Id = "ussr:gun:37_mm_zis_19", Name = "37 mm ZiS-19", Tier = 3, Xp = 160, Price = 2560, WeightKg = 200, CaliberMm = 37f,
                        ModuleHp = 26f, ArmorMm = 10f, ElevationSpeedDegS = 50f,
                        TurretRotationFactor = 0.16f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
                        Shells = new[] {
                            new ShellDef { Name = "37 mm UBR160bis", Kind = ShellKind.AP, CaliberMm = 37f, Damage = 40f, DamageModules = 50f, Pen100 = 58f, Pen500 = 41f, Speed = 732f, MaxDistance = 720f, Gold = false, Price = 35, DefaultShare = 1f },
                            new ShellDef { Name = "37 mm UBR160PA", Kind = ShellKind.APCR, CaliberMm = 37f, Damage = 40f, DamageModules = 50f, Pen100 = 92f, Pen500 = 40f, Speed = 915.2f, MaxDistance = 720f, Gold = true, Price = 2 },
                            new ShellDef { Name = "37 mm UO160A", Kind = ShellKind.HE, CaliberMm = 37f, Damage = 50f, DamageModules = 50f, Pen100 = 19f, Pen500 = 19f, Speed = 732f, MaxDistance = 720f, ExplosionRadius = 0.25f, Gold = false, Price = 35 },
                        }},
                },
                Engines = new[] {
                    new EngineItem { Id = "ussr:engine:m_17t", Name = "M-17T", Tier = 4, Xp = 0, Price = 10770, WeightKg = 610, PowerHp = 450f, FireChance = 0.2f, ModuleHp = 85f, Petrol = true },
                    new EngineItem { Id = "ussr:engine:m_17f", Name = "M-17F", Tier = 4, Xp = 850, Price = 13460, WeightKg = 610, PowerHp = 500f, FireChance = 0.2f, ModuleHp = 90f, Petrol = true },
                    new EngineItem { Id = "ussr:engine:v_2", Name = "V-2", Tier = 5, Xp = 1250, Price = 18750, WeightKg = 750, PowerHp = 480f, FireChance = 0.15f, ModuleHp = 105f, Petrol = false },
                },
                Chassis = new[] {
                    new ChassisItem { Id = "ussr:bt7:chassis:bt_5", Name = "BT-5", Tier = 2, Xp = 0, Price = 600, WeightKg = 4000,
                        LoadLimitT = 14.2f, TraverseDegS = 48f, TerrainResistance = new float[]{0.8f, 1.2f, 3f},
                        BrakeForce = 31000f, MaxClimbDeg = 25f, MoveFactor = 0.3f, RotationFactor = 0.3f,
                        TrackHp = 60f, TrackArmor = 7f },
                    new ChassisItem { Id = "ussr:bt7:chassis:bt_7", Name = "BT-7", Tier = 3, Xp = 315, Price = 1700, WeightKg = 4000,
                        LoadLimitT = 15.5f, TraverseDegS = 50f, TerrainResistance = new float[]{0.8f, 0.9f, 2.1f},
                        BrakeForce = 31000f, MaxClimbDeg = 25f, MoveFactor = 0.26f, RotationFactor = 0.26f,
                        TrackHp = 70f, TrackArmor = 10f },
                },
                Radios = new[] {
                    new RadioItem { Id = "ussr:radio:71_tk_3", Name = "71-TK-3", Tier = 3, Xp = 0, Price = 570, WeightKg = 100, RangeM = 300f },
                    new RadioItem { Id = "ussr:radio:12ll", Name = "12LL", Tier = 9, Xp = 5600, Price = 33600, WeightKg = 110, RangeM = 615f },
                },
                Stock = new VehicleSetup {
                    Turret = "ussr:bt7:turret:bt_5_cylindrical", Gun = "ussr:gun:45_mm_20k",
                    Engine = "ussr:engine:m_17t", Chassis = "ussr:bt7:chassis:bt_5", Radio = "ussr:radio:71_tk_3",
                },
                CrewPrimary = new[] { CrewRoles.Commander, CrewRoles.Driver, CrewRoles.Gunner },
                Unlocks = new[] {
                    new ItemUnlock("ussr:bt7:turret:bt_7_conical", "ussr:bt7:turret:bt_5_cylindrical"),
                    new ItemUnlock("ussr:engine:m_17f", "ussr:engine:m_17t"),
                    new ItemUnlock("ussr:engine:v_2", "ussr:engine:m_17f"),
                    new ItemUnlock("ussr:bt7:chassis:bt_7", "ussr:bt7:chassis:bt_5"),
                    new ItemUnlock("ussr:radio:12ll", "ussr:radio:71_tk_3"),
                    new ItemUnlock("ussr:gun:23_mm_vja", "ussr:gun:45_mm_20k"),
                    new ItemUnlock("ussr:gun:37_mm_zis_19", "ussr:bt7:turret:bt_7_conical"),
                },
                Next = new[] { new NextVehicle("ussr:t28", 3600, "ussr:bt7:turret:bt_7_conical") },
            };
        }
    }
}
