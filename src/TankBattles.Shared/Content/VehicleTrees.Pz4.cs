/*
 * Builds the Pz4 upgrade tree as a single nested object initializer: a VehicleTree holding the
 * fittable modules of each kind, a stock setup, the crew roles, unlock pairs and a follow-on
 * vehicle. Items refer to each other only through string ids. Each GunMount names a GunItem in
 * Guns, Stock names one entry from each module list, and ItemUnlock and NextVehicle pair ids drawn
 * from those lists. Some ids recur in the Tiger tree, such as the 10,5 cm gun and the FuG radios.
 * Renaming an id therefore means finding every string that spells it, across both files.
 */
namespace TankBattles.Shared.Content
{
    public static partial class VehicleTrees
    {
        /// <summary>
        /// Takes no arguments and returns a result built from literals only. Each call evaluates
        /// the initializer afresh and returns a new VehicleTree with new arrays and item objects,
        /// so a caller that edits one result does not change what the next call returns.
        /// BattleTierMin and BattleTierMax bound the tree at 5 to 7. Its items span Tier 3, the 5
        /// cm gun and FuG 5, to Tier 9, FuG 12. Every item named in Stock has Xp 0, and every other
        /// item has a positive Xp, from 350 for the 5 cm gun up to 7200 for FuG 12.
        /// </summary>
        private static VehicleTree Pz4()
        {
            // The five Stock ids each match an Id in Turrets, Guns, Engines, Chassis and Radios.
            // Every non-stock item, ten in all, appears exactly once as the first id of an Unlocks
            // pair. Every second id is either a stock item or the first id of another pair, so
            // each chain leads back to stock; for example, 5 cm, then L/43, then L/48, starting
            // from the stock L/24. The last pair ties the 10,5 cm gun to Turm Ausf. H rather than
            // to a gun, which matches that only that turret has a mount for it.
            return new VehicleTree {
            VehicleId = "germany:pz4",
            Price = 373000,
            HullWeightKg = 11820,
            RepairPerHp = 5.66f,
            BattleTierMin = 5,
            BattleTierMax = 7,
            Turrets = new[] {
                new TurretItem {
                    // A TurretItem lists the guns it can carry as GunMount records. The mounts
                    // hold the per-turret handling values, while shells and module stats stay in
                    // the GunItem whose Id the mount names. The same gun therefore handles
                    // differently per turret. On Turm Ausf. G the 7,5 cm KwK 37 L/24 reloads in
                    // 4.29 s and the 5 cm gun in 2.51 s; on Turm Ausf. H they take 4.03 s and 2.29
                    // s. Dispersion100, AimTimeS, Ammo and the 17 and 6 degree limits are the same
                    // on both turrets. Turm Ausf. H adds a fifth mount, the 10,5 cm gun with 42
                    // rounds.
                    Id = "germany:pz4:turret:turm_ausf_g",
                    Name = "Turm Ausf. G",
                    Tier = 5,
                    Xp = 0,
                    Price = 8500,
                    WeightKg = 3000,
                    Hp = 420,
                    TurretHp = 130f,
                    TraverseDegS = 44f,
                    ViewRangeM = 330f,
                    ArmorFront = 50f,
                    ArmorSide = 30f,
                    ArmorRear = 30f,
                    Guns = new[] {
                        new GunMount { Gun = "germany:gun:5_cm_kwk_39_l_60", ReloadS = 2.51f, Dispersion100 = 0.4f, AimTimeS = 2.29f, Ammo = 120, ElevationDeg = 17f, DepressionDeg = 6f },
                        new GunMount { Gun = "germany:gun:7_5_cm_kwk_37_l_24", ReloadS = 4.29f, Dispersion100 = 0.55f, AimTimeS = 2.29f, Ammo = 80, ElevationDeg = 17f, DepressionDeg = 6f },
                        new GunMount { Gun = "germany:gun:7_5_cm_kwk_40_l_43", ReloadS = 4.29f, Dispersion100 = 0.43f, AimTimeS = 2.29f, Ammo = 87, ElevationDeg = 17f, DepressionDeg = 6f },
                        new GunMount { Gun = "germany:gun:7_5_cm_kwk_40_l_48", ReloadS = 4.29f, Dispersion100 = 0.42f, AimTimeS = 2.29f, Ammo = 87, ElevationDeg = 17f, DepressionDeg = 6f },
                    }
                },
                new TurretItem {
                    Id = "germany:pz4:turret:turm_ausf_h",
                    Name = "Turm Ausf. H",
                    Tier = 6,
                    Xp = 4015,
                    Price = 13240,
                    WeightKg = 3400,
                    Hp = 460,
                    TurretHp = 0f,
                    TraverseDegS = 44f,
                    ViewRangeM = 350f,
                    ArmorFront = 50f,
                    ArmorSide = 30f,
                    ArmorRear = 30f,
                    Guns = new[] {
                        new GunMount { Gun = "germany:gun:5_cm_kwk_39_l_60", ReloadS = 2.29f, Dispersion100 = 0.4f, AimTimeS = 2.29f, Ammo = 120, ElevationDeg = 17f, DepressionDeg = 6f },
                        new GunMount { Gun = "germany:gun:7_5_cm_kwk_37_l_24", ReloadS = 4.03f, Dispersion100 = 0.55f, AimTimeS = 2.29f, Ammo = 80, ElevationDeg = 17f, DepressionDeg = 6f },
                        new GunMount { Gun = "germany:gun:7_5_cm_kwk_40_l_43", ReloadS = 4.03f, Dispersion100 = 0.43f, AimTimeS = 2.29f, Ammo = 87, ElevationDeg = 17f, DepressionDeg = 6f },
                        new GunMount { Gun = "germany:gun:7_5_cm_kwk_40_l_48", ReloadS = 4.03f, Dispersion100 = 0.42f, AimTimeS = 2.29f, Ammo = 87, ElevationDeg = 17f, DepressionDeg = 6f },
                        new GunMount { Gun = "germany:gun:10_5_cm_kwk_42_l_28", ReloadS = 8f, Dispersion100 = 0.55f, AimTimeS = 2.29f, Ammo = 42, ElevationDeg = 17f, DepressionDeg = 6f },
                    }
                }
            },
            Guns = new[] {
                new GunItem {
                    // This first GunItem is the stock gun with Xp 0; the rest follow in rising Xp
                    // order: 350, 2140, 3400, 3800. In each gun the Shells run a standard AP
                    // round, a Gold round (APCR or HEAT) with DefaultShare 0, then HE, and the
                    // three shares add up to 1. For example, 0.8 + 0 + 0.2 here, or 1 + 0 + 0 for
                    // the 5 cm gun. ExplosionRadius is nonzero only for HE rounds. AP and APCR
                    // lose penetration from Pen100 to Pen500, for example 43 to 39 here, while HE
                    // and HEAT keep both equal. Only this gun's APCBC round has MaxDistance 400
                    // rather than 720.
                    Id = "germany:gun:7_5_cm_kwk_37_l_24",
                    Name = "7,5 cm KwK 37 L/24",
                    Tier = 4,
                    Xp = 0,
                    Price = 10450,
                    WeightKg = 780,
                    CaliberMm = 75f,
                    ModuleHp = 65f,
                    ArmorMm = 20f,
                    ElevationSpeedDegS = 47f,
                    TurretRotationFactor = 0.16f,
                    AfterShotFactor = 4f,
                    WhileGunDamagedFactor = 2f,
                    Shells = new[] {
                        new TankBattles.Shared.Combat.ShellDef { Name = "75 mm APCBC", Kind = TankBattles.Shared.Combat.ShellKind.AP, CaliberMm = 75f, Damage = 110f, DamageModules = 100f, Pen100 = 43f, Pen500 = 39f, Speed = 308f, MaxDistance = 400f, ExplosionRadius = 0f, Gold = false, Price = 19, DefaultShare = 0.8f },
                        new TankBattles.Shared.Combat.ShellDef { Name = "Gr 38 HL A", Kind = TankBattles.Shared.Combat.ShellKind.HEAT, CaliberMm = 75f, Damage = 110f, DamageModules = 110f, Pen100 = 100f, Pen500 = 100f, Speed = 246.4f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = true, Price = 5, DefaultShare = 0f },
                        new TankBattles.Shared.Combat.ShellDef { Name = "75 mm Sprg.18", Kind = TankBattles.Shared.Combat.ShellKind.HE, CaliberMm = 75f, Damage = 175f, DamageModules = 100f, Pen100 = 38f, Pen500 = 38f, Speed = 308f, MaxDistance = 720f, ExplosionRadius = 1.02f, Gold = false, Price = 19, DefaultShare = 0.2f },
                    }
                },
                new GunItem {
                    Id = "germany:gun:5_cm_kwk_39_l_60",
                    Name = "5 cm KwK 39 L/60",
                    Tier = 3,
                    Xp = 350,
                    Price = 9970,
                    WeightKg = 700,
                    CaliberMm = 50f,
                    ModuleHp = 60f,
                    ArmorMm = 10f,
                    ElevationSpeedDegS = 45f,
                    TurretRotationFactor = 0.16f,
                    AfterShotFactor = 4f,
                    WhileGunDamagedFactor = 2f,
                    Shells = new[] {
                        new TankBattles.Shared.Combat.ShellDef { Name = "50 mm Pzgr39", Kind = TankBattles.Shared.Combat.ShellKind.AP, CaliberMm = 50f, Damage = 70f, DamageModules = 79f, Pen100 = 67f, Pen500 = 57f, Speed = 668f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = false, Price = 19, DefaultShare = 1f },
                        new TankBattles.Shared.Combat.ShellDef { Name = "50 mm Pzgr40", Kind = TankBattles.Shared.Combat.ShellKind.APCR, CaliberMm = 50f, Damage = 70f, DamageModules = 80f, Pen100 = 130f, Pen500 = 72f, Speed = 835.2f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = true, Price = 5, DefaultShare = 0f },
                        new TankBattles.Shared.Combat.ShellDef { Name = "50 mm Sprg.18", Kind = TankBattles.Shared.Combat.ShellKind.HE, CaliberMm = 50f, Damage = 90f, DamageModules = 79f, Pen100 = 25f, Pen500 = 25f, Speed = 668f, MaxDistance = 720f, ExplosionRadius = 0.46f, Gold = false, Price = 18, DefaultShare = 0f },
                    }
                },
                new GunItem {
                    Id = "germany:gun:7_5_cm_kwk_40_l_43",
                    Name = "7,5 cm KwK 40 L/43",
                    Tier = 4,
                    Xp = 2140,
                    Price = 25000,
                    WeightKg = 1437,
                    CaliberMm = 75f,
                    ModuleHp = 95f,
                    ArmorMm = 20f,
                    ElevationSpeedDegS = 46f,
                    TurretRotationFactor = 0.16f,
                    AfterShotFactor = 4f,
                    WhileGunDamagedFactor = 2f,
                    Shells = new[] {
                        new TankBattles.Shared.Combat.ShellDef { Name = "75 mm Pzgr39", Kind = TankBattles.Shared.Combat.ShellKind.AP, CaliberMm = 75f, Damage = 110f, DamageModules = 100f, Pen100 = 98f, Pen500 = 91f, Speed = 592f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = false, Price = 46, DefaultShare = 0.8f },
                        new TankBattles.Shared.Combat.ShellDef { Name = "75 mm Pzgr.40", Kind = TankBattles.Shared.Combat.ShellKind.APCR, CaliberMm = 75f, Damage = 110f, DamageModules = 110f, Pen100 = 126f, Pen500 = 108f, Speed = 740f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = true, Price = 5, DefaultShare = 0f },
                        new TankBattles.Shared.Combat.ShellDef { Name = "75 mm Sprg.18", Kind = TankBattles.Shared.Combat.ShellKind.HE, CaliberMm = 75f, Damage = 175f, DamageModules = 100f, Pen100 = 38f, Pen500 = 38f, Speed = 592f, MaxDistance = 720f, ExplosionRadius = 1.02f, Gold = false, Price = 19, DefaultShare = 0.2f },
                    }
                },
                new GunItem {
                    Id = "germany:gun:7_5_cm_kwk_40_l_48",
                    Name = "7,5 cm KwK 40 L/48",
                    Tier = 5,
                    Xp = 3400,
                    Price = 27380,
                    WeightKg = 1520,
                    CaliberMm = 75f,
                    ModuleHp = 120f,
                    ArmorMm = 20f,
                    ElevationSpeedDegS = 40f,
                    TurretRotationFactor = 0.16f,
                    AfterShotFactor = 4f,
                    WhileGunDamagedFactor = 2f,
                    Shells = new[] {
                        new TankBattles.Shared.Combat.ShellDef { Name = "75 mm Pzgr39", Kind = TankBattles.Shared.Combat.ShellKind.AP, CaliberMm = 75f, Damage = 110f, DamageModules = 100f, Pen100 = 106f, Pen500 = 96f, Speed = 632f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = false, Price = 46, DefaultShare = 0.8f },
                        new TankBattles.Shared.Combat.ShellDef { Name = "75 mm Pzgr.40", Kind = TankBattles.Shared.Combat.ShellKind.APCR, CaliberMm = 75f, Damage = 110f, DamageModules = 110f, Pen100 = 143f, Pen500 = 120f, Speed = 790.4f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = true, Price = 5, DefaultShare = 0f },
                        new TankBattles.Shared.Combat.ShellDef { Name = "75 mm Sprg.18", Kind = TankBattles.Shared.Combat.ShellKind.HE, CaliberMm = 75f, Damage = 175f, DamageModules = 100f, Pen100 = 38f, Pen500 = 38f, Speed = 632f, MaxDistance = 720f, ExplosionRadius = 1.02f, Gold = false, Price = 19, DefaultShare = 0.2f },
                    }
                },
                new GunItem {
                    Id = "germany:gun:10_5_cm_kwk_42_l_28",
                    Name = "10,5 cm KwK 42 L/28",
                    Tier = 5,
                    Xp = 3800,
                    Price = 28000,
                    WeightKg = 2100,
                    CaliberMm = 105f,
                    ModuleHp = 90f,
                    ArmorMm = 10f,
                    ElevationSpeedDegS = 45f,
                    TurretRotationFactor = 0.16f,
                    AfterShotFactor = 4f,
                    WhileGunDamagedFactor = 2f,
                    Shells = new[] {
                        new TankBattles.Shared.Combat.ShellDef { Name = "10,5 cm KwK 42 L/28 AP", Kind = TankBattles.Shared.Combat.ShellKind.AP, CaliberMm = 105f, Damage = 350f, DamageModules = 315f, Pen100 = 64f, Pen500 = 56f, Speed = 480f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = false, Price = 650, DefaultShare = 0.8f },
                        new TankBattles.Shared.Combat.ShellDef { Name = "10,5 cm KwK 42 L/28 HEAT", Kind = TankBattles.Shared.Combat.ShellKind.HEAT, CaliberMm = 105f, Damage = 350f, DamageModules = 315f, Pen100 = 150f, Pen500 = 150f, Speed = 384f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = true, Price = 10, DefaultShare = 0f },
                        new TankBattles.Shared.Combat.ShellDef { Name = "10,5 cm KwK 42 L/28 HE", Kind = TankBattles.Shared.Combat.ShellKind.HE, CaliberMm = 105f, Damage = 410f, DamageModules = 369f, Pen100 = 53f, Pen500 = 53f, Speed = 480f, MaxDistance = 720f, ExplosionRadius = 1.985f, Gold = false, Price = 585, DefaultShare = 0.2f },
                    }
                }
            },
            Engines = new[] {
                new EngineItem { Id = "germany:engine:maybach_hl_108_tr", Name = "Maybach HL 108 TR", Tier = 4, Xp = 0, Price = 9460, WeightKg = 450, PowerHp = 320f, FireChance = 0.2f, ModuleHp = 82f, Petrol = true },
                new EngineItem { Id = "germany:engine:maybach_hl_120_tr", Name = "Maybach HL 120 TR", Tier = 4, Xp = 710, Price = 10430, WeightKg = 465, PowerHp = 350f, FireChance = 0.2f, ModuleHp = 84f, Petrol = true },
                new EngineItem { Id = "germany:engine:maybach_hl_120_trm", Name = "Maybach HL 120 TRM", Tier = 4, Xp = 1500, Price = 19900, WeightKg = 510, PowerHp = 440f, FireChance = 0.2f, ModuleHp = 86f, Petrol = true },
            },
            Chassis = new[] {
                new ChassisItem {
                    // LoadLimitT reads as tonnes, against WeightKg in kilograms. The stock fit
                    // sums to 23900 kg: 11820 hull, 3000 turret, 780 gun, 450 engine, 7800 chassis
                    // and 50 radio. That is under this chassis's 25.4 t. The heaviest items (Turm
                    // Ausf. H at 3400, the 10,5 cm gun at 2100, HL 120 TRM at 510 and FuG 12 at
                    // 150) total 25780 kg on this chassis, which is above 25.4 t. On BW Ausf. H,
                    // at 8000 kg with a 27.5 t limit, the same items total 25980 kg and fit. The
                    // two chassis share TerrainResistance, BrakeForce, the factors and track
                    // values.
                    Id = "germany:pz4:chassis:bw_ausf_g",
                    Name = "BW Ausf. G",
                    Tier = 4,
                    Xp = 0,
                    Price = 4510,
                    WeightKg = 7800,
                    LoadLimitT = 25.4f,
                    TraverseDegS = 30f,
                    TerrainResistance = new[] { 1f, 1.4f, 2.4f },
                    BrakeForce = 33000f,
                    MaxClimbDeg = 25f,
                    MoveFactor = 0.23f,
                    RotationFactor = 0.23f,
                    TrackHp = 140f,
                    TrackArmor = 20f
                },
                new ChassisItem {
                    Id = "germany:pz4:chassis:bw_ausf_h",
                    Name = "BW Ausf. Н",
                    Tier = 5,
                    Xp = 1930,
                    Price = 7910,
                    WeightKg = 8000,
                    LoadLimitT = 27.5f,
                    TraverseDegS = 32f,
                    TerrainResistance = new[] { 1f, 1.4f, 2.4f },
                    BrakeForce = 33000f,
                    MaxClimbDeg = 25f,
                    MoveFactor = 0.23f,
                    RotationFactor = 0.23f,
                    TrackHp = 140f,
                    TrackArmor = 20f
                }
            },
            Radios = new[] {
                new RadioItem { Id = "germany:radio:fug_5", Name = "FuG 5", Tier = 3, Xp = 0, Price = 630, WeightKg = 50, RangeM = 310f },
                new RadioItem { Id = "germany:radio:fug_7", Name = "FuG 7", Tier = 6, Xp = 1360, Price = 8160, WeightKg = 70, RangeM = 415f },
                new RadioItem { Id = "germany:radio:fug_12", Name = "FuG 12", Tier = 9, Xp = 7200, Price = 43200, WeightKg = 150, RangeM = 710f },
            },
            Stock = new VehicleSetup { Turret = "germany:pz4:turret:turm_ausf_g", Gun = "germany:gun:7_5_cm_kwk_37_l_24", Engine = "germany:engine:maybach_hl_108_tr", Chassis = "germany:pz4:chassis:bw_ausf_g", Radio = "germany:radio:fug_5" },
            CrewPrimary = new[]{ TankBattles.Shared.Combat.CrewRoles.Commander, TankBattles.Shared.Combat.CrewRoles.Gunner, TankBattles.Shared.Combat.CrewRoles.Driver, TankBattles.Shared.Combat.CrewRoles.RadioOperator, TankBattles.Shared.Combat.CrewRoles.Loader },
            Unlocks = new[] {
                new ItemUnlock("germany:pz4:turret:turm_ausf_h", "germany:pz4:turret:turm_ausf_g"),
                new ItemUnlock("germany:engine:maybach_hl_120_tr", "germany:engine:maybach_hl_108_tr"),
                new ItemUnlock("germany:engine:maybach_hl_120_trm", "germany:engine:maybach_hl_120_tr"),
                new ItemUnlock("germany:pz4:chassis:bw_ausf_h", "germany:pz4:chassis:bw_ausf_g"),
                new ItemUnlock("germany:radio:fug_7", "germany:radio:fug_5"),
                new ItemUnlock("germany:radio:fug_12", "germany:radio:fug_7"),
                new ItemUnlock("germany:gun:5_cm_kwk_39_l_60", "germany:gun:7_5_cm_kwk_37_l_24"),
                new ItemUnlock("germany:gun:7_5_cm_kwk_40_l_43", "germany:gun:5_cm_kwk_39_l_60"),
                new ItemUnlock("germany:gun:7_5_cm_kwk_40_l_48", "germany:gun:7_5_cm_kwk_40_l_43"),
                new ItemUnlock("germany:gun:10_5_cm_kwk_42_l_28", "germany:pz4:turret:turm_ausf_h")
            },
            Next = new[] {
                new NextVehicle("germany:vk3601h", 27200, "germany:pz4:turret:turm_ausf_h"),
            },
            };
        }
    }
}
