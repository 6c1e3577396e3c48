/*
 * Builds the Leichttraktor and PzII entries of the Germany light-tank line as VehicleTree objects.
 * Each tree comes from one object initializer holding turrets, guns, engines, chassis, radios, the
 * stock layout, crew, unlock pairs and the next vehicle. The sections are tied together only by id
 * strings: turret GunMounts, the Stock setup, ItemUnlock pairs and NextVehicle all name Ids
 * declared in the lists, so renaming an Id means changing every string that refers to it. Shared
 * modules such as the 2 cm KwK 38 or FuG 2 are written out again in each tree, and their copies
 * need not agree. LTraktor's Next names germany:pz2, the VehicleId that Pz2 builds, and Pz2's Next
 * points on to germany:pz3a.
 */
using TankBattles.Shared.Combat;

// Data-driven vehicle trees for the Germany light-tank line.
// Weights are in kilograms, angles in degrees.

namespace TankBattles.Shared.Content
{
    public static partial class VehicleTrees
    {
        // -------------------------------------------------------------- LtTraktor ----------
        // Germany:LtTraktor (Leichttraktor). Battle tiers 1-2, hull weight 4 499 kg, no repair cost.
        // Turrets: Turm Schwedisch Bofors (tier 1) with upgrade Verbesserter Turm (tier 2).
        // Crew 3: Commander / Driver / Loader.
        private static VehicleTree LTraktor()
        {
            // Price and RepairPerHp are both zero here. Summing the stock layout named under Stock
            // gives 4 499 hull + 700 turret + 100 gun + 200 engine + 2 000 chassis + 1 radio = 7
            // 500 kg, which fits inside the 9.2 t LoadLimitT of the stock chassis. The heaviest
            // fit in this tree uses Verbesserter Turm 950, the 3,7 cm gun 100, Maybach 500 and FuG
            // 2 40, and it reaches 8 089 kg, still under that limit.
            VehicleTree t = new VehicleTree
            {
                VehicleId = "germany:ltraktor",
                Price = 0,
                HullWeightKg = 4499,
                RepairPerHp = 0f,
                BattleTierMin = 1, BattleTierMax = 2,
                // ======= TURRETS =======
                Turrets = new[]
                {
                    new TurretItem
                    {
                        // Each TurretItem lists the guns it can carry as GunMounts. Reload,
                        // dispersion, aim time, ammo, elevation and depression belong to the
                        // mount, not to the gun. The 3,7 cm gun has identical mount values on both
                        // turrets here, while the 2 cm KwK 38 L/55 appears only on Verbesserter
                        // Turm. Every Gun string must match an Id in the Guns list of the same
                        // tree, and both turrets here list only such Ids.
                        Id = "germany:ltraktor:turret:turm_schwedisch_bofors",
                        Name = "Turm Schwedisch Bofors", Tier = 1, Xp = 0, Price = 0,
                        WeightKg = 700, Hp = 110, TurretHp = 30,
                        TraverseDegS = 44, ViewRangeM = 260,
                        ArmorFront = 14, ArmorSide = 12, ArmorRear = 12,
                        Guns = new[]
                        {
                            new GunMount { Gun = "germany:gun:3_7_cm_kwk_36_l_46_5", ReloadS = 2.3f, Dispersion100 = 0.46f, AimTimeS = 1.71f, Ammo = 150, ElevationDeg = 25, DepressionDeg = 7 },
                            new GunMount { Gun = "germany:gun:2_cm_breda",           ReloadS = 0.61f, Dispersion100 = 0.53f, AimTimeS = 1.83f, Ammo = 420, ElevationDeg = 30, DepressionDeg = 10 },
                        }
                    },
                    // Tier II: upgrade "Verbesserter Turm", adds the 2 cm KwK 38 L/55.
                    new TurretItem
                    {
                        Id = "germany:ltraktor:turret:verbesserter_turm",
                        Name = "Verbesserter Turm", Tier = 2, Xp = 50, Price = 280,
                        WeightKg = 950, Hp = 130, TurretHp = 50,
                        TraverseDegS = 39, ViewRangeM = 310,
                        ArmorFront = 14, ArmorSide = 14, ArmorRear = 14,
                        Guns = new[]
                        {
                            new GunMount { Gun = "germany:gun:3_7_cm_kwk_36_l_46_5", ReloadS = 2.3f, Dispersion100 = 0.46f, AimTimeS = 1.71f, Ammo = 150, ElevationDeg = 25, DepressionDeg = 7 },
                            new GunMount { Gun = "germany:gun:2_cm_kwk_38_l_55",     ReloadS = 0.52f, Dispersion100 = 0.57f, AimTimeS = 1.71f, Ammo = 420, ElevationDeg = 30, DepressionDeg = 10 },
                            new GunMount { Gun = "germany:gun:2_cm_breda",           ReloadS = 0.515f,Dispersion100 = 0.53f, AimTimeS = 1.83f, Ammo = 420, ElevationDeg = 30, DepressionDeg = 10 },
                        }
                    },
                },
                // ======= GUNS =======
                // 3,7 cm KwK 36 L/46.5: default load AP (0.8), APCR (0), HE (0.2).
                // 2 cm Breda and 2 cm KwK 38: AP 100 %.
                Guns = new[]
                {
                    new GunItem
                    {
                        // GunItem holds the gun's own stats and its shells. The same Id is defined
                        // again in the Pz3A tree with ModuleHp 74 instead of 58, so each tree's
                        // copy is separate and an edit here does not reach the others. Each shell
                        // gives penetration at two ranges, Pen100 and Pen500, for example AP 40
                        // then 35. Only the HE shell sets ExplosionRadius; the AP and APCR entries
                        // leave it at its default. Between the two 2 cm guns below, the Breda has
                        // ModuleHp 15 against 17 and AP Pen100 29 against 23.
                        Id = "germany:gun:3_7_cm_kwk_36_l_46_5", Name = "3,7 cm KwK 36 L/46.5",
                        Tier = 1, Xp = 0, Price = 1000, WeightKg = 100,
                        CaliberMm = 37, ModuleHp = 58, ArmorMm = 10,
                        ElevationSpeedDegS = 45, TurretRotationFactor = 0.16f,
                        AfterShotFactor = 4, WhileGunDamagedFactor = 2,
                        Shells = new[]
                        {
                            new ShellDef { Name = "3,7 cm KwK 36 L/46.5 AP",   Kind = ShellKind.AP,   CaliberMm = 37, Damage = 36, DamageModules = 32, Pen100 = 40,  Pen500 = 35,  Speed = 434f,    MaxDistance = 720, Gold = false, Price = 20, DefaultShare = 0.8f },
                            new ShellDef { Name = "3,7 cm KwK 36 L/46.5 APCR", Kind = ShellKind.APCR, CaliberMm = 37, Damage = 36, DamageModules = 32, Pen100 = 74,  Pen500 = 56,  Speed = 542.5f,  MaxDistance = 720, Gold = true,  Price = 5,  DefaultShare = 0f  },
                            new ShellDef { Name = "3,7 cm KwK 36 L/46.5 HE",   Kind = ShellKind.HE,   CaliberMm = 37, Damage = 42, DamageModules = 38, Pen100 = 18,  Pen500 = 18,  Speed = 434f,    MaxDistance = 720, Gold = false, Price = 18, DefaultShare = 0.2f,  ExplosionRadius = 0.246f },
                        }
                    },
                    new GunItem
                    {
                        Id = "germany:gun:2_cm_breda", Name = "2 cm Breda",
                        Tier = 1, Xp = 35, Price = 1970, WeightKg = 70,
                        CaliberMm = 20, ModuleHp = 15, ArmorMm = 10,
                        ElevationSpeedDegS = 50, TurretRotationFactor = 0.08f,
                        AfterShotFactor = 1, WhileGunDamagedFactor = 2,
                        Shells = new[]
                        {
                            new ShellDef { Name = "20 mm Pzgr39", Kind = ShellKind.AP,   CaliberMm = 20, Damage = 11, DamageModules = 20, Pen100 = 29, Pen500 = 16, Speed = 664, MaxDistance = 350, Gold = false, Price = 4, DefaultShare = 1.0f },
                            new ShellDef { Name = "20cm Pzgr40", Kind = ShellKind.APCR, CaliberMm = 20, Damage = 11, DamageModules = 22, Pen100 = 47, Pen500 = 18, Speed = 830.4f,MaxDistance = 350, Gold = true,  Price = 1, DefaultShare = 0f   },
                        }
                    },
                    new GunItem
                    {
                        Id = "germany:gun:2_cm_kwk_38_l_55", Name = "2 cm KwK 38 L/55",
                        Tier = 1, Xp = 35, Price = 1920, WeightKg = 70,
                        CaliberMm = 20, ModuleHp = 17, ArmorMm = 10,
                        ElevationSpeedDegS = 50, TurretRotationFactor = 0.08f,
                        AfterShotFactor = 1, WhileGunDamagedFactor = 2,
                        Shells = new[]
                        {
                            new ShellDef { Name = "20 mm Pzgr39", Kind = ShellKind.AP,   CaliberMm = 20, Damage = 11, DamageModules = 20, Pen100 = 23, Pen500 = 18, Speed = 624,   MaxDistance = 350, Gold = false, Price = 4, DefaultShare = 1.0f },
                            new ShellDef { Name = "20cm Pzgr40", Kind = ShellKind.APCR, CaliberMm = 20, Damage = 11, DamageModules = 22, Pen100 = 40, Pen500 = 19, Speed = 780,   MaxDistance = 350, Gold = true,  Price = 1, DefaultShare = 0f   },
                        }
                    },
                },
                // ======= ENGINES =======
                Engines = new[]
                {
                    new EngineItem { Id = "germany:engine:krupp_m301",      Name = "Krupp M301",      Tier = 1, Xp = 0,   Price = 0,   WeightKg = 200, PowerHp = 51 , FireChance = 0.20f, ModuleHp = 25, Petrol = true },
                    new EngineItem { Id = "germany:engine:krupp_m311",      Name = "Krupp M311",      Tier = 2, Xp = 50,  Price = 400, WeightKg = 300, PowerHp = 85 , FireChance = 0.20f, ModuleHp = 38, Petrol = true },
                    new EngineItem { Id = "germany:engine:maybach_hl_38_tr",Name = "Maybach HL 38 TR",Tier = 2, Xp = 80,  Price = 700, WeightKg = 500, PowerHp = 100,FireChance = 0.20f, ModuleHp = 78, Petrol = true },
                },
                // ======= CHASSIS =======
                Chassis = new[]
                {
                    new ChassisItem
                    {
                        // Both chassis weigh 2 000 kg. Ausf. B raises LoadLimitT from 9.2 to 9.5,
                        // traverse from 36 to 40 and TrackHp from 40 to 50. It lowers the second
                        // of the three TerrainResistance values from 1.275 to 1.1, and lowers
                        // MoveFactor and RotationFactor from 0.42 to 0.38. It is reached from the
                        // stock chassis through its pair in Unlocks.
                        Id = "germany:ltraktor:chassis:leichttraktorketten", Name = "Leichttraktorketten",
                        Tier = 1, Xp = 0, Price = 0, WeightKg = 2000,
                        LoadLimitT = 9.2f, TraverseDegS = 36,
                        TerrainResistance = new[] { 1f, 1.275f, 2.0f }, BrakeForce = 35500, MaxClimbDeg = 25,
                        MoveFactor = 0.42f, RotationFactor = 0.42f,
                        TrackHp = 40, TrackArmor = 10
                    },
                    new ChassisItem
                    {
                        Id = "germany:ltraktor:chassis:leichttraktorketten_ausf_b", Name = "Leichttraktorketten Ausf. B",
                        Tier = 2, Xp = 70, Price = 540, WeightKg = 2000,
                        LoadLimitT = 9.5f, TraverseDegS = 40,
                        TerrainResistance = new[] { 1f, 1.1f, 2.0f },  BrakeForce = 35500, MaxClimbDeg = 25,
                        MoveFactor = 0.38f, RotationFactor = 0.38f,
                        TrackHp = 50, TrackArmor = 10
                    },
                },
                // ======= RADIOS =======
                Radios = new[]
                {
                    new RadioItem { Id = "germany:radio:signal_flags", Name = "Signal Flags", Tier = 1, Xp = 0,  Price = 0,   WeightKg = 1,  RangeM = 90 },
                    new RadioItem { Id = "germany:radio:fug_2",        Name = "FuG 2",        Tier = 2, Xp = 30, Price = 180, WeightKg = 40, RangeM = 265 },
                },
                // ======= DEFAULT LAYOUT + UNLOCKS =======
                Stock = new VehicleSetup
                {
                    Turret = "germany:ltraktor:turret:turm_schwedisch_bofors",
                    Gun    = "germany:gun:3_7_cm_kwk_36_l_46_5",
                    Engine = "germany:engine:krupp_m301",
                    Chassis= "germany:ltraktor:chassis:leichttraktorketten",
                    Radio  = "germany:radio:signal_flags"
                },
                // Leichttraktor crew: Commander, Driver, Loader.
                CrewPrimary = new[] { CrewRoles.Commander, CrewRoles.Driver, CrewRoles.Loader },
                Unlocks = new[]
                {
                    new ItemUnlock("germany:ltraktor:turret:verbesserter_turm", "germany:ltraktor:turret:turm_schwedisch_bofors"),
                    new ItemUnlock("germany:engine:krupp_m311",   "germany:engine:krupp_m301"),
                    new ItemUnlock("germany:engine:maybach_hl_38_tr",   "germany:engine:krupp_m311"),
                    new ItemUnlock("germany:ltraktor:chassis:leichttraktorketten_ausf_b", "germany:ltraktor:chassis:leichttraktorketten"),
                    new ItemUnlock("germany:radio:fug_2",        "germany:radio:signal_flags"),
                    new ItemUnlock("germany:gun:2_cm_breda",     "germany:gun:3_7_cm_kwk_36_l_46_5"),
                    new ItemUnlock("germany:gun:2_cm_kwk_38_l_55", "germany:ltraktor:turret:verbesserter_turm"),
                },
                Next = new[] { new NextVehicle("germany:pz2", 100, "germany:ltraktor:turret:verbesserter_turm") },
            };
            // Every call allocates new arrays and items, so a caller that changes the returned
            // tree does not change what the next call returns. Each Unlocks pair above names a
            // later item first and an earlier one second. The Maybach HL 38 TR follows the Krupp
            // M311, not the stock M301. The 2 cm KwK 38 hangs from Verbesserter Turm, the only
            // turret that mounts it, while the 2 cm Breda hangs from the 3,7 cm gun.
            return t;
        }

        // ----------------------------------------------------------- PzII (Ausf. A) --------
        // Germany:PzII. Battle tiers 2-3, hull weight 4 800 kg, repair 4.58 silver/hp.
        // Turrets: PzKpfw-II-Turm Ausf. B (tier 2) with upgrade PzKpfw-II-Turm Ausf. F (tier 3, armour 30/15/15).
        // Guns: 2 cm KwK 30 L/55 -> 2 cm KwK 38 L/55 -> 2 cm Flak 38 L/112.
        private static VehicleTree Pz2()
        {
            // This VehicleId matches the germany:pz2 named in the LTraktor tree's Next. Its stock
            // weight is 4 800 hull + 950 turret + 70 gun + 540 engine + 2 800 chassis + 40 radio =
            // 9 200 kg, against the 9.5 t LoadLimitT of the stock chassis.
            VehicleTree t = new VehicleTree
            {
                VehicleId = "germany:pz2",
                Price = 3000,
                HullWeightKg = 4800,
                RepairPerHp = 4.58f,
                BattleTierMin = 2, BattleTierMax = 3,
                // ======= TURRETS =======
                Turrets = new[]
                {
                    // PzKpfw-II-Turm Ausf. B (tier 2): armour 30/20/20, 145 hp.
                    new TurretItem
                    {
                        // Both PzII turrets mount the same three guns, so changing turret keeps
                        // any gun choice. Ausf. F shortens the reload on each gun (KwK 38 from
                        // 0.554 to 0.509 s, KwK 30 from 0.627 to 0.581 s) and raises Ammo from 260
                        // to 320, while dispersion, elevation and depression stay the same. Mount
                        // values also differ from other trees: the same KwK 38 reloads in 0.52 s
                        // on Verbesserter Turm.
                        Id = "germany:pz2:turret:pzkpfw_ii_turm_ausf_b",
                        Name = "PzKpfw-II-Turm Ausf. B", Tier = 2, Xp = 0, Price = 640,
                        WeightKg = 950, Hp = 145, TurretHp = 40,
                        TraverseDegS = 39, ViewRangeM = 290,
                        ArmorFront = 30, ArmorSide = 20, ArmorRear = 20,
                        Guns = new[]
                        {
                            new GunMount { Gun = "germany:gun:2_cm_kwk_30_l_55", ReloadS = 0.627f, Dispersion100 = 0.59f, AimTimeS = 1.71f, Ammo = 260, ElevationDeg = 20, DepressionDeg = 10 },
                            new GunMount { Gun = "germany:gun:2_cm_kwk_38_l_55", ReloadS = 0.554f, Dispersion100 = 0.57f, AimTimeS = 1.6f,  Ammo = 260, ElevationDeg = 20, DepressionDeg = 10 },
                            new GunMount { Gun = "germany:gun:2_cm_flak_38_l_112", ReloadS = 0.554f, Dispersion100 = 0.45f, AimTimeS = 1.6f,  Ammo = 260, ElevationDeg = 20, DepressionDeg = 10 },
                        }
                    },
                    // PzKpfw-II-Turm Ausf. F (tier 3): armour 30/15/15, 170 hp, view range 320 m.
                    new TurretItem
                    {
                        Id = "germany:pz2:turret:pzkpfw_ii_turm_ausf_f",
                        Name = "PzKpfw-II-Turm Ausf. F", Tier = 3, Xp = 320, Price = 1700,
                        WeightKg = 950, Hp = 170, TurretHp = 65,
                        TraverseDegS = 44, ViewRangeM = 320,
                        ArmorFront = 30, ArmorSide = 15, ArmorRear = 15,
                        Guns = new[]
                        {
                            new GunMount { Gun = "germany:gun:2_cm_kwk_30_l_55", ReloadS = 0.581f, Dispersion100 = 0.59f, AimTimeS = 1.71f, Ammo = 320, ElevationDeg = 20, DepressionDeg = 10 },
                            new GunMount { Gun = "germany:gun:2_cm_kwk_38_l_55", ReloadS = 0.509f, Dispersion100 = 0.57f, AimTimeS = 1.6f,  Ammo = 320, ElevationDeg = 20, DepressionDeg = 10 },
                            new GunMount { Gun = "germany:gun:2_cm_flak_38_l_112", ReloadS = 0.509f, Dispersion100 = 0.45f, AimTimeS = 1.6f,  Ammo = 320, ElevationDeg = 20, DepressionDeg = 10 },
                        }
                    },
                },
                // ======= GUNS =======
                Guns = new[]
                {
                    // KwK 30 L/55: tier 1, 20 mm AP/APCR, default load AP 0.8.
                    new GunItem
                    {
                        // KwK 30 L/55 is the stock gun and is defined only in this tree. The KwK
                        // 38 L/55 entry below repeats the LTraktor and Pz3A copies value for
                        // value, and the Flak 38 entry repeats the Pz3A copy, so a balance change
                        // has to be made in each place. Through Unlocks the guns form a chain from
                        // KwK 30 to KwK 38 to Flak 38, each hanging from the gun before it rather
                        // than from a turret.
                        Id = "germany:gun:2_cm_kwk_30_l_55", Name = "2 cm KwK 30 L/55",
                        Tier = 1, Xp = 0, Price = 2130, WeightKg = 70,
                        CaliberMm = 20, ModuleHp = 66, ArmorMm = 10,
                        ElevationSpeedDegS = 45, TurretRotationFactor = 0.16f,
                        AfterShotFactor = 4, WhileGunDamagedFactor = 2,
                        Shells = new[]
                        {
                            new ShellDef { Name = "2 cm KwK 30 L/55 AP",   Kind = ShellKind.AP,   CaliberMm = 20, Damage = 11, DamageModules = 10, Pen100 = 23, Pen500 = 20, Speed = 400, MaxDistance = 720, Gold = false, Price = 3, DefaultShare = 0.8f },
                            new ShellDef { Name = "2 cm KwK 30 L/55 APCR", Kind = ShellKind.APCR, CaliberMm = 20, Damage = 11, DamageModules = 10, Pen100 = 46, Pen500 = 34, Speed = 500, MaxDistance = 720, Gold = true,  Price = 2, DefaultShare = 0f  },
                        }
                    },
                    // KwK 38 L/55: default load AP 100 %.
                    new GunItem
                    {
                        Id = "germany:gun:2_cm_kwk_38_l_55", Name = "2 cm KwK 38 L/55",
                        Tier = 1, Xp = 35, Price = 1920, WeightKg = 70,
                        CaliberMm = 20, ModuleHp = 17, ArmorMm = 10,
                        ElevationSpeedDegS = 50, TurretRotationFactor = 0.08f,
                        AfterShotFactor = 1, WhileGunDamagedFactor = 2,
                        Shells = new[]
                        {
                            new ShellDef { Name = "20 mm Pzgr39", Kind = ShellKind.AP,   CaliberMm = 20, Damage = 11, DamageModules = 20, Pen100 = 23, Pen500 = 18, Speed = 624,   MaxDistance = 350, Gold = false, Price = 4, DefaultShare = 1.0f },
                            new ShellDef { Name = "20cm Pzgr40", Kind = ShellKind.APCR, CaliberMm = 20, Damage = 11, DamageModules = 22, Pen100 = 40, Pen500 = 19, Speed = 780,   MaxDistance = 350, Gold = true,  Price = 1, DefaultShare = 0f   },
                        }
                    },
                    // 2 cm Flak 38 L/112: tier 2, AP 39 mm, APCR 51 mm at 900 m/s.
                    new GunItem
                    {
                        Id = "germany:gun:2_cm_flak_38_l_112", Name = "2 cm Flak 38 L/112",
                        Tier = 2, Xp = 160, Price = 3160, WeightKg = 110,
                        CaliberMm = 20, ModuleHp = 14, ArmorMm = 10,
                        ElevationSpeedDegS = 50, TurretRotationFactor = 0.08f,
                        AfterShotFactor = 1, WhileGunDamagedFactor = 2,
                        Shells = new[]
                        {
                            new ShellDef { Name = "20 mm Pzgr39", Kind = ShellKind.AP,   CaliberMm = 20, Damage = 11, DamageModules = 20, Pen100 = 39, Pen500 = 18, Speed = 720,  MaxDistance = 380, Gold = false, Price = 4, DefaultShare = 1.0f },
                            new ShellDef { Name = "20cm Pzgr40", Kind = ShellKind.APCR, CaliberMm = 20, Damage = 11, DamageModules = 22, Pen100 = 51, Pen500 = 13, Speed = 900,  MaxDistance = 380, Gold = true,  Price = 1, DefaultShare = 0f   },
                        }
                    },
                },
                // ======= ENGINES =======
                Engines = new[]
                {
                    new EngineItem { Id = "germany:engine:maybach_hl_57_tr", Name = "Maybach HL 57 TR", Tier = 2, Xp = 0,  Price = 1120, WeightKg = 540, PowerHp = 130, FireChance = 0.20f, ModuleHp = 55, Petrol = true },
                    new EngineItem { Id = "germany:engine:maybach_hl_62_tr", Name = "Maybach HL 62 TR", Tier = 3, Xp = 145,Price = 4220, WeightKg = 550, PowerHp = 140, FireChance = 0.20f, ModuleHp = 55, Petrol = true },
                    new EngineItem { Id = "germany:engine:maybach_hl_62_trm", Name = "Maybach HL 62 TRM", Tier = 3, Xp = 180, Price = 5000, WeightKg = 550, PowerHp = 160, FireChance = 0.20f, ModuleHp = 65, Petrol = true },
                },
                // ======= CHASSIS =======
                Chassis = new[]
                {
                    new ChassisItem
                    {
                        // Ausf. B is 100 kg heavier, but it raises LoadLimitT from 9.5 to 10.8 t
                        // and TrackArmor from 10 to 15. The heaviest fit in this tree uses the
                        // Ausf. F turret 950, Flak 38 110, HL 62 TRM 550 and FuG Spr. 1 150. On
                        // the 2 800 kg stock chassis with the 4 800 kg hull, it sums to 9 360 kg,
                        // under the 9.5 t stock limit.
                        Id = "germany:pz2:chassis:pzkpfw_ii_ketten_ausf_a", Name = "PzKpfw-II-Ketten Ausf. A",
                        Tier = 1, Xp = 0, Price = 300, WeightKg = 2800,
                        LoadLimitT = 9.5f, TraverseDegS = 35,
                        TerrainResistance = new[] { 1f, 1.5f, 2.5f }, BrakeForce = 35500, MaxClimbDeg = 25,
                        MoveFactor = 0.31f, RotationFactor = 0.31f, TrackHp = 50, TrackArmor = 10
                    },
                    new ChassisItem
                    {
                        Id = "germany:pz2:chassis:pzkpfw_ii_ketten_ausf_b", Name = "PzKpfw-II-Ketten Ausf. B",
                        Tier = 2, Xp = 100, Price = 600, WeightKg = 2900,
                        LoadLimitT = 10.8f, TraverseDegS = 40,
                        TerrainResistance = new[] { 1f, 1.2f, 2.0f }, BrakeForce = 35500, MaxClimbDeg = 25,
                        MoveFactor = 0.28f, RotationFactor = 0.28f, TrackHp = 60, TrackArmor = 15
                    },
                },
                // ======= RADIOS =======
                Radios = new[]
                {
                    // FuG 2 (265 m), FuG 7 (415 m) tier 6, FuG Spr. 1 (455 m) tier 7.
                    new RadioItem { Id = "germany:radio:fug_2", Name = "FuG 2", Tier = 2, Xp = 0,   Price = 180, WeightKg = 40,  RangeM = 265 },
                    new RadioItem { Id = "germany:radio:fug_7", Name = "FuG 7", Tier = 6, Xp = 1360,Price = 8160, WeightKg = 70,  RangeM = 415 },
                    new RadioItem { Id = "germany:radio:fug_spr_1", Name = "FuG Spr. 1", Tier = 7, Xp = 3600, Price = 21600, WeightKg = 150, RangeM = 455 },
                },
                // ======= DEFAULT LAYOUT + UNLOCKS =======
                Stock = new VehicleSetup
                {
                    Turret = "germany:pz2:turret:pzkpfw_ii_turm_ausf_b",
                    Gun    = "germany:gun:2_cm_kwk_30_l_55",
                    Engine = "germany:engine:maybach_hl_57_tr",
                    Chassis= "germany:pz2:chassis:pzkpfw_ii_ketten_ausf_a",
                    Radio  = "germany:radio:fug_2"
                },
                // PzII crew: Commander, Driver, Loader.
                CrewPrimary = new[] { CrewRoles.Commander, CrewRoles.Driver, CrewRoles.Loader },
                Unlocks = new[]
                {
                    new ItemUnlock("germany:pz2:turret:pzkpfw_ii_turm_ausf_f", "germany:pz2:turret:pzkpfw_ii_turm_ausf_b"),
                    new ItemUnlock("germany:engine:maybach_hl_62_tr",   "germany:engine:maybach_hl_57_tr"),
                    new ItemUnlock("germany:engine:maybach_hl_62_trm",  "germany:engine:maybach_hl_62_tr"),
                    new ItemUnlock("germany:pz2:chassis:pzkpfw_ii_ketten_ausf_b", "germany:pz2:chassis:pzkpfw_ii_ketten_ausf_a"),
                    new ItemUnlock("germany:radio:fug_7", "germany:radio:fug_2"),
                    new ItemUnlock("germany:radio:fug_spr_1", "germany:radio:fug_7"),
                    new ItemUnlock("germany:gun:2_cm_kwk_38_l_55", "germany:gun:2_cm_kwk_30_l_55"),
                    new ItemUnlock("germany:gun:2_cm_flak_38_l_112", "germany:gun:2_cm_kwk_38_l_55"),
                },
                Next = new[] { new NextVehicle("germany:pz3a", 1500, "germany:pz2:turret:pzkpfw_ii_turm_ausf_f") },
            };
            // The radio unlocks run from FuG 2 to FuG 7 to FuG Spr. 1. This tree's FuG 2 has Xp 0
            // where the LTraktor copy has Xp 30, another case of a shared Id carrying per-tree
            // values. Next pairs germany:pz3a with the number 1500 and the Ausf. F turret Id, the
            // tier 3 turret, just as LTraktor's Next names its tier 2 turret.
            return t;
        }
    }
}
