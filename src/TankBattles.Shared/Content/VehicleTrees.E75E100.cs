/*
 * Two private static factory methods each build a fresh VehicleTree from literal data. Parts refer
 * to each other only by string Id: turret mounts name guns, Stock names one item per slot, and
 * Unlocks and Next name items and vehicles. In both trees the stock items are exactly those whose
 * Xp is left unset. The 12,8 cm gun Id appears in both trees as separate GunItem objects with
 * different values, so editing one copy does not change the other.
 */
using System.Linq;
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content
{
    /// <summary>
    /// Ветка Германии, тяжёлые танки E 75 и E 100: модули, боекомплект, стоковая
    /// комплектация, порядок открытия модулей и переход к следующему танку (E 75 → E 100).
    /// </summary>
    public static partial class VehicleTrees
    {
        /// <summary>
        /// No access modifier is given, so the method is private to VehicleTrees. Besides the five
        /// stock items there are nine others, and each is the first Id of exactly one of the nine
        /// ItemUnlock pairs. The second Id of every pair is also an item in this tree.
        /// </summary>
        static VehicleTree E75()
        {
            // The engines form a four-step chain, from HL 210 P 30 to HL 230 P 45, then HL 234,
            // then HL 295 Ausf. A. The two 10,5 cm guns chain off the 8,8 cm gun. Next names
            // "germany:e100", the VehicleId that E100 returns, and passes the Ausf. F turret Id,
            // which is an item of this tree.
            return new VehicleTree
            {
                VehicleId = "germany:e75",
                Price = 3480000,
                HullWeightKg = 53598,
                RepairPerHp = 8.56f,
                BattleTierMin = 9,
                BattleTierMax = 11,
                Turrets = new[]
                {
                    new TurretItem
                    {
                        // Xp is not set on this turret, unlike the Ausf. F turret, so it takes
                        // TurretItem's own default, just as the other stock items do. Mount values
                        // depend on the turret: the 10,5 cm KwK 45 reloads in 10.05 s here and in
                        // 8.92 s on the Ausf. F, and its elevation and depression change from 17/6
                        // to 18/5. The 12,8 cm gun is mounted only on the Ausf. F, and its unlock
                        // pair names that turret.
                        Id = "germany:e75:turret:e_75_turm_ausf_a", Name = "E-75-Turm Ausf. A", Tier = 8, Price = 28000, WeightKg = 13520,
                        Hp = 1820, TurretHp = 650, TraverseDegS = 25f, ViewRangeM = 400,
                        ArmorFront = 185, ArmorSide = 80, ArmorRear = 80,
                        Guns = new[]
                        {
                            new GunMount { Gun = "germany:gun:8_8_cm_kwk_43_l_71", ReloadS = 7.65f,  Dispersion100 = 0.34f, AimTimeS = 2.86f, Ammo = 92, ElevationDeg = 18f, DepressionDeg = 5f },
                            new GunMount { Gun = "germany:gun:10_5_cm_kwk_45_l_52", ReloadS = 10.05f, Dispersion100 = 0.37f, AimTimeS = 2.29f, Ammo = 56, ElevationDeg = 17f, DepressionDeg = 6f },
                            new GunMount { Gun = "germany:gun:10_5_cm_kwk_46_l_68", ReloadS = 10.29f, Dispersion100 = 0.34f, AimTimeS = 2.29f, Ammo = 42, ElevationDeg = 17f, DepressionDeg = 8f },
                        },
                    },
                    new TurretItem
                    {
                        Id = "germany:e75:turret:e_75_turm_ausf_f", Name = "E-75-Turm Ausf. F", Tier = 9, Xp = 24450, Price = 59500, WeightKg = 18520,
                        Hp = 1920, TurretHp = 750, TraverseDegS = 18f, ViewRangeM = 400,
                        ArmorFront = 252, ArmorSide = 160, ArmorRear = 160,
                        Guns = new[]
                        {
                            new GunMount { Gun = "germany:gun:8_8_cm_kwk_43_l_71", ReloadS = 7.32f,  Dispersion100 = 0.34f, AimTimeS = 2.86f, Ammo = 92, ElevationDeg = 18f, DepressionDeg = 5f },
                            new GunMount { Gun = "germany:gun:10_5_cm_kwk_45_l_52", ReloadS = 8.92f,  Dispersion100 = 0.37f, AimTimeS = 2.29f, Ammo = 56, ElevationDeg = 18f, DepressionDeg = 5f },
                            new GunMount { Gun = "germany:gun:10_5_cm_kwk_46_l_68", ReloadS = 9.15f,  Dispersion100 = 0.34f, AimTimeS = 2.29f, Ammo = 42, ElevationDeg = 17f, DepressionDeg = 8f },
                            new GunMount { Gun = "germany:gun:12_8_cm_kwk_44_l_55", ReloadS = 15.71f, Dispersion100 = 0.38f, AimTimeS = 2.86f, Ammo = 36, ElevationDeg = 24f, DepressionDeg = 8f },
                        },
                    },
                },
                Guns = new[]
                {
                    new GunItem
                    {
                        // The DefaultShare values of each gun's shells add up to 1 here (0.8 AP +
                        // 0.2 HE) and on the other guns (0.6 + 0.4). The Gold APCR shell sets no
                        // share. For the AP and APCR shells Pen100 is at least Pen500 (203 vs
                        // 185), while for HE the two are equal (44 and 44). Gold is only set to
                        // true, so shells that omit it take ShellDef's default.
                        Id = "germany:gun:8_8_cm_kwk_43_l_71", Name = "8,8 cm KwK 43 L/71", Tier = 8, Price = 112180, WeightKg = 2562,
                        CaliberMm = 88, ModuleHp = 200, ArmorMm = 40, ElevationSpeedDegS = 35,
                        TurretRotationFactor = 0.12f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
                        Shells = new[]
                        {
                            new ShellDef { Name = "88 mm Pzgr39 43",  Kind = ShellKind.AP,   CaliberMm = 88, Damage = 240, DamageModules = 117, Pen100 = 203, Pen500 = 185, Speed = 800, MaxDistance = 720, Price = 252, DefaultShare = 0.8f },
                            new ShellDef { Name = "88 mm Pzgr.40 43", Kind = ShellKind.APCR, CaliberMm = 88, Damage = 240, DamageModules = 140, Pen100 = 237, Pen500 = 217, Speed = 1000, MaxDistance = 720, Gold = true, Price = 10 },
                            new ShellDef { Name = "88 mm Sprg.43",    Kind = ShellKind.HE,   CaliberMm = 88, Damage = 295, DamageModules = 117, Pen100 = 44, Pen500 = 44, Speed = 800, MaxDistance = 720, ExplosionRadius = 1.4f, Price = 252, DefaultShare = 0.2f },
                        },
                    },
                    new GunItem
                    {
                        Id = "germany:gun:10_5_cm_kwk_45_l_52", Name = "10,5 cm KwK 45 L/52", Tier = 8, Xp = 16800, Price = 116490, WeightKg = 3000,
                        CaliberMm = 105, ModuleHp = 190, ArmorMm = 40, ElevationSpeedDegS = 25,
                        TurretRotationFactor = 0.12f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
                        Shells = new[]
                        {
                            new ShellDef { Name = "105 mm PzGr39L",  Kind = ShellKind.AP,   CaliberMm = 105, Damage = 320, DamageModules = 165, Pen100 = 200, Pen500 = 183, Speed = 760, MaxDistance = 720, Price = 1030, DefaultShare = 0.6f },
                            new ShellDef { Name = "105 mm Pzgr.40",  Kind = ShellKind.APCR, CaliberMm = 105, Damage = 320, DamageModules = 165, Pen100 = 244, Pen500 = 229, Speed = 950.4f, MaxDistance = 720, Gold = true, Price = 10 },
                            new ShellDef { Name = "105 mm Sprg L",   Kind = ShellKind.HE,   CaliberMm = 105, Damage = 420, DamageModules = 155, Pen100 = 60, Pen500 = 60, Speed = 760, MaxDistance = 720, ExplosionRadius = 1.99f, Price = 650, DefaultShare = 0.4f },
                        },
                    },
                    new GunItem
                    {
                        Id = "germany:gun:10_5_cm_kwk_46_l_68", Name = "10,5 cm KwK 46 L/68", Tier = 9, Xp = 46000, Price = 178500, WeightKg = 3600,
                        CaliberMm = 105, ModuleHp = 190, ArmorMm = 40, ElevationSpeedDegS = 25,
                        TurretRotationFactor = 0.12f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
                        Shells = new[]
                        {
                            new ShellDef { Name = "105 mm PzGr39L",  Kind = ShellKind.AP,   CaliberMm = 105, Damage = 320, DamageModules = 165, Pen100 = 225, Pen500 = 195, Speed = 880, MaxDistance = 720, Price = 1030, DefaultShare = 0.6f },
                            new ShellDef { Name = "105 mm Pzgr.40",  Kind = ShellKind.APCR, CaliberMm = 105, Damage = 320, DamageModules = 165, Pen100 = 285, Pen500 = 249, Speed = 1100, MaxDistance = 720, Gold = true, Price = 10 },
                            new ShellDef { Name = "105 mm Sprg L",   Kind = ShellKind.HE,   CaliberMm = 105, Damage = 420, DamageModules = 155, Pen100 = 60, Pen500 = 60, Speed = 880, MaxDistance = 720, ExplosionRadius = 1.99f, Price = 650, DefaultShare = 0.4f },
                        },
                    },
                    new GunItem
                    {
                        Id = "germany:gun:12_8_cm_kwk_44_l_55", Name = "12,8 cm KwK 44 L/55", Tier = 10, Xp = 63000, Price = 310000, WeightKg = 3480,
                        CaliberMm = 128, ModuleHp = 200, ArmorMm = 40, ElevationSpeedDegS = 30,
                        TurretRotationFactor = 0.18f, AfterShotFactor = 3f, WhileGunDamagedFactor = 2f,
                        Shells = new[]
                        {
                            new ShellDef { Name = "128 mm PzGr39",  Kind = ShellKind.AP,   CaliberMm = 128, Damage = 490, DamageModules = 175, Pen100 = 246, Pen500 = 241, Speed = 736, MaxDistance = 720, Price = 1070, DefaultShare = 0.6f },
                            new ShellDef { Name = "128 mm PzGr40",  Kind = ShellKind.APCR, CaliberMm = 128, Damage = 490, DamageModules = 185, Pen100 = 311, Pen500 = 263, Speed = 920, MaxDistance = 720, Gold = true, Price = 10 },
                            new ShellDef { Name = "128 mm SprG18",  Kind = ShellKind.HE,   CaliberMm = 128, Damage = 630, DamageModules = 175, Pen100 = 65, Pen500 = 65, Speed = 736, MaxDistance = 720, ExplosionRadius = 2.95f, Price = 935, DefaultShare = 0.4f },
                        },
                    },
                },
                Engines = new[]
                {
                    new EngineItem { Id = "germany:engine:maybach_hl_210_p_30", Name = "Maybach HL 210 P 30",      Tier = 7,  PowerHp = 650,  WeightKg = 720, Price = 36000,  FireChance = 0.2f, ModuleHp = 200, Petrol = true },
                    new EngineItem { Id = "germany:engine:maybach_hl_230_p_45", Name = "Maybach HL 230 P 45",      Tier = 8,  Xp = 18800, PowerHp = 750,  WeightKg = 750, Price = 55000,  FireChance = 0.2f, ModuleHp = 260, Petrol = true },
                    new EngineItem { Id = "germany:engine:maybach_hl_234",       Name = "Maybach HL 234",            Tier = 9,  Xp = 25100, PowerHp = 870,  WeightKg = 750, Price = 80000,  FireChance = 0.2f, ModuleHp = 222, Petrol = true },
                    new EngineItem { Id = "germany:engine:maybach_hl_295_ausf_a", Name = "Maybach HL 295 Ausf. A", Tier = 10, Xp = 50000, PowerHp = 1200, WeightKg = 750, Price = 123000, FireChance = 0.15f, ModuleHp = 222, Petrol = true },
                },
                Chassis = new[]
                {
                    new ChassisItem
                    {
                        // TerrainResistance holds three values per chassis, and the Ausf. B lowers
                        // the second and third values (1.8 to 1.5, 3 to 2.4) while keeping the
                        // first. The stock parts plus the hull weigh 85,470 kg (53598 + 13520 +
                        // 2562 + 720 + 15000 + 70), against this chassis's LoadLimitT of 87.5. The
                        // Ausf. F turret, 12,8 cm gun, HL 295, Ausf. B chassis and FuG 12 come to
                        // 91,498 kg, which is above 87.5 but below the Ausf. B's 94.5.
                        Id = "germany:e75:chassis:man_ketten_ausf_a", Name = "MAN-Ketten Ausf. A", Tier = 8, Price = 28000, WeightKg = 15000,
                        LoadLimitT = 87.5f, TraverseDegS = 18f, TerrainResistance = new[] { 1.1f, 1.8f, 3f }, BrakeForce = 39500f, MaxClimbDeg = 25f,
                        MoveFactor = 0.24f, RotationFactor = 0.24f, TrackHp = 240, TrackArmor = 40,
                    },
                    new ChassisItem
                    {
                        Id = "germany:e75:chassis:man_ketten_ausf_b", Name = "MAN-Ketten Ausf. B", Tier = 9, Xp = 25300, Price = 60150, WeightKg = 15000,
                        LoadLimitT = 94.5f, TraverseDegS = 21f, TerrainResistance = new[] { 1.1f, 1.5f, 2.4f }, BrakeForce = 41500f, MaxClimbDeg = 25f,
                        MoveFactor = 0.22f, RotationFactor = 0.22f, TrackHp = 250, TrackArmor = 40,
                    },
                },
                Radios = new[]
                {
                    new RadioItem { Id = "germany:radio:fug_7",  Name = "FuG 7",  Tier = 6, Price = 8160,  WeightKg = 70,  RangeM = 415 },
                    new RadioItem { Id = "germany:radio:fug_12", Name = "FuG 12", Tier = 9, Xp = 7200, Price = 43200, WeightKg = 150, RangeM = 710 },
                },
                Stock = new VehicleSetup
                {
                    Turret = "germany:e75:turret:e_75_turm_ausf_a", Gun = "germany:gun:8_8_cm_kwk_43_l_71",
                    Engine = "germany:engine:maybach_hl_210_p_30", Chassis = "germany:e75:chassis:man_ketten_ausf_a", Radio = "germany:radio:fug_7",
                },
                CrewPrimary = new[] { CrewRoles.Commander, CrewRoles.Gunner, CrewRoles.Driver, CrewRoles.RadioOperator, CrewRoles.Loader },
                Unlocks = new[]
                {
                    new ItemUnlock("germany:e75:turret:e_75_turm_ausf_f", "germany:e75:turret:e_75_turm_ausf_a"),
                    new ItemUnlock("germany:engine:maybach_hl_230_p_45", "germany:engine:maybach_hl_210_p_30"),
                    new ItemUnlock("germany:engine:maybach_hl_234", "germany:engine:maybach_hl_230_p_45"),
                    new ItemUnlock("germany:engine:maybach_hl_295_ausf_a", "germany:engine:maybach_hl_234"),
                    new ItemUnlock("germany:e75:chassis:man_ketten_ausf_b", "germany:e75:chassis:man_ketten_ausf_a"),
                    new ItemUnlock("germany:radio:fug_12", "germany:radio:fug_7"),
                    new ItemUnlock("germany:gun:10_5_cm_kwk_45_l_52", "germany:gun:8_8_cm_kwk_43_l_71"),
                    new ItemUnlock("germany:gun:10_5_cm_kwk_46_l_68", "germany:gun:10_5_cm_kwk_45_l_52"),
                    new ItemUnlock("germany:gun:12_8_cm_kwk_44_l_55", "germany:e75:turret:e_75_turm_ausf_f"),
                },
                Next = new[] { new NextVehicle("germany:e100", 183010, "germany:e75:turret:e_75_turm_ausf_f") },
            };
        }

        /// <summary>
        /// Every slot except the gun has a single item, so the one ItemUnlock pair, the 15 cm gun
        /// paired with the 12,8 cm gun, is the only upgrade. Next is an empty array rather than
        /// null, so code that loops over it finds no entries.
        /// </summary>
        static VehicleTree E100()
        {
            // CrewPrimary lists Loader twice, which gives six entries. Code that counts roles sees
            // two loaders, and code that builds a set of roles sees one. The stock parts plus the
            // hull weigh 129,690 kg (67500 + 27800 + 3480 + 750 + 30000 + 160). With the 15 cm gun
            // in place of the 12,8 cm one the total is 129,860 kg, both against a LoadLimitT of
            // 150.
            return new VehicleTree
            {
                VehicleId = "germany:e100",
                Price = 6100000,
                HullWeightKg = 67500,
                RepairPerHp = 11.6f,
                BattleTierMin = 10,
                BattleTierMax = 12,
                Turrets = new[]
                {
                    new TurretItem
                    {
                        // This turret mounts the 12,8 cm gun with a 14.29 s reload and 42 rounds.
                        // E75's Ausf. F mounts the same gun Id with 15.71 s and 36 rounds, because
                        // mount values belong to each turret entry. The 15 cm gun has the longest
                        // reload in the file, at 20 s.
                        Id = "germany:e100:turret:e_100_turm_ausf_b", Name = "E-100-Turm Ausf. B", Tier = 10, Price = 66000, WeightKg = 27800,
                        Hp = 2700, TurretHp = 750, TraverseDegS = 20f, ViewRangeM = 400,
                        ArmorFront = 250, ArmorSide = 150, ArmorRear = 150,
                        Guns = new[]
                        {
                            new GunMount { Gun = "germany:gun:12_8_cm_kwk_44_l_55", ReloadS = 14.29f, Dispersion100 = 0.38f, AimTimeS = 2.86f, Ammo = 42, ElevationDeg = 24f, DepressionDeg = 8f },
                            new GunMount { Gun = "germany:gun:15_cm_kwk_44_l_38", ReloadS = 20f,    Dispersion100 = 0.40f, AimTimeS = 2.86f, Ammo = 28, ElevationDeg = 23f, DepressionDeg = 7f },
                        },
                    },
                },
                Guns = new[]
                {
                    new GunItem
                    {
                        // This copy of the 12,8 cm gun differs from E75's: ArmorMm is 60 instead
                        // of 40, TurretRotationFactor is 0.12 instead of 0.18, and Xp is unset
                        // because the gun is stock here, while E75 sets it to 63000. The shell
                        // definitions are identical in both copies.
                        Id = "germany:gun:12_8_cm_kwk_44_l_55", Name = "12,8 cm KwK 44 L/55", Tier = 10, Price = 310000, WeightKg = 3480,
                        CaliberMm = 128, ModuleHp = 200, ArmorMm = 60, ElevationSpeedDegS = 30,
                        TurretRotationFactor = 0.12f, AfterShotFactor = 3f, WhileGunDamagedFactor = 2f,
                        Shells = new[]
                        {
                            new ShellDef { Name = "128 mm PzGr39",    Kind = ShellKind.AP,   CaliberMm = 128, Damage = 490, DamageModules = 175, Pen100 = 246, Pen500 = 241, Speed = 736, MaxDistance = 720, Price = 1070, DefaultShare = 0.6f },
                            new ShellDef { Name = "128 mm PzGr40",    Kind = ShellKind.APCR, CaliberMm = 128, Damage = 490, DamageModules = 185, Pen100 = 311, Pen500 = 263, Speed = 920, MaxDistance = 720, Gold = true, Price = 10 },
                            new ShellDef { Name = "128 mm SprG18",    Kind = ShellKind.HE,   CaliberMm = 128, Damage = 630, DamageModules = 175, Pen100 = 65, Pen500 = 65, Speed = 736, MaxDistance = 720, ExplosionRadius = 2.95f, Price = 935, DefaultShare = 0.4f },
                        },
                    },
                    new GunItem
                    {
                        Id = "germany:gun:15_cm_kwk_44_l_38", Name = "15 cm KwK 44 L/38", Tier = 10, Xp = 64800, Price = 340000, WeightKg = 3650,
                        CaliberMm = 150, ModuleHp = 200, ArmorMm = 70, ElevationSpeedDegS = 27,
                        TurretRotationFactor = 0.12f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
                        Shells = new[]
                        {
                            new ShellDef { Name = "150 mm PzGr42",      Kind = ShellKind.AP,   CaliberMm = 150, Damage = 750, DamageModules = 203, Pen100 = 235, Pen500 = 220, Speed = 605.6f, MaxDistance = 720, Price = 1260, DefaultShare = 0.6f },
                            new ShellDef { Name = "150mmGr 39H3A G",     Kind = ShellKind.HEAT, CaliberMm = 150, Damage = 750, DamageModules = 203, Pen100 = 334, Pen500 = 334, Speed = 484.8f, MaxDistance = 720, Gold = true, Price = 12 },
                            new ShellDef { Name = "150 mm SprgG ausf 45", Kind = ShellKind.HE,   CaliberMm = 150, Damage = 950, DamageModules = 203, Pen100 = 85, Pen500 = 85, Speed = 605.6f, MaxDistance = 720, ExplosionRadius = 3.57f, Price = 1120, DefaultShare = 0.4f },
                        },
                    },
                },
                Engines = new[] { new EngineItem { Id = "germany:engine:maybach_hl_295_ausf_b", Name = "Maybach HL 295 Ausf. B", Tier = 10, Price = 135000, WeightKg = 750, PowerHp = 1200, FireChance = 0.15f, ModuleHp = 240, Petrol = true } },
                Chassis = new[]
                {
                    new ChassisItem
                    {
                        // This is the only chassis, and Stock names it. Its TerrainResistance
                        // values (1, 1.1, 1.8) are all lower than the matching values of either
                        // E75 chassis.
                        Id = "germany:e100:chassis:e_100_ketten", Name = "E-100-Ketten", Tier = 10, Price = 82500, WeightKg = 30000,
                        LoadLimitT = 150f, TraverseDegS = 22f, TerrainResistance = new[] { 1f, 1.1f, 1.8f }, BrakeForce = 50200f, MaxClimbDeg = 25f,
                        MoveFactor = 0.21f, RotationFactor = 0.21f, TrackHp = 300, TrackArmor = 40,
                    },
                },
                Radios = new[] { new RadioItem { Id = "germany:radio:10wsc", Name = "10WSc", Tier = 10, Price = 51600, WeightKg = 160, RangeM = 720 } },
                Stock = new VehicleSetup
                {
                    Turret = "germany:e100:turret:e_100_turm_ausf_b", Gun = "germany:gun:12_8_cm_kwk_44_l_55",
                    Engine = "germany:engine:maybach_hl_295_ausf_b", Chassis = "germany:e100:chassis:e_100_ketten", Radio = "germany:radio:10wsc",
                },
                CrewPrimary = new[] { CrewRoles.Commander, CrewRoles.Gunner, CrewRoles.Driver, CrewRoles.RadioOperator, CrewRoles.Loader, CrewRoles.Loader },
                Unlocks = new[] { new ItemUnlock("germany:gun:15_cm_kwk_44_l_38", "germany:gun:12_8_cm_kwk_44_l_55") },
                Next = new NextVehicle[0],
            };
        }
    }
}
