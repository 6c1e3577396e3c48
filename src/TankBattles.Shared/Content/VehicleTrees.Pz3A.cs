/*
 * Builds the Pz.III Ausf. A tree, the VehicleId that the PzII tree's Next names. It sets the
 * scalar fields in an initializer and then assigns each list, the stock setup, the crew, the
 * unlocks and Next as separate statements on t, so the tree is complete only at the return.
 * Several Ids are defined again here rather than shared with the other trees, among them the 3,7
 * cm and 2 cm guns and the FuG 7 and FuG Spr. 1 radios.
 */
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content
{
    public static partial class VehicleTrees
    {
        // ---- Pz.III Ausf. A ----
        private static VehicleTree Pz3A()
        {
            // The stock layout weighs 6 250 hull + 800 turret + 100 gun + 450 engine + 7 000
            // chassis + 50 radio = 14 650 kg, against the 15.45 t LoadLimitT of the stock chassis.
            var t = new VehicleTree { VehicleId = "germany:pz3a", Price = 35000, HullWeightKg = 6250,
                RepairPerHp = 3.15f, BattleTierMin = 3, BattleTierMax = 5 };
            // Ausf. A mounts only the 3,7 cm gun and the KwK 38. Ausf. C adds the Flak 38 and the
            // 5 cm gun, which is why those two unlock from turret C. The 5 cm mount alone allows
            // 10 degrees of depression instead of 8.
            t.Turrets = new[]
            {
                new TurretItem { Id = "germany:pz3a:turret:pzkpfw_iii_turm_ausf_a", Name = "PzKpfw-III-Turm Ausf. A", Tier = 2,
                    Price = 720, WeightKg = 800, Hp = 200, TurretHp = 50f, TraverseDegS = 44f, ViewRangeM = 320, ArmorFront = 20, ArmorSide = 15, ArmorRear = 15,
                    Guns = new[] { new GunMount { Gun = "germany:gun:3_7_cm_kwk_36_l_46_5", ReloadS = 2.3f, Dispersion100 = 0.46f, AimTimeS = 1.71f, Ammo = 156, ElevationDeg = 20, DepressionDeg = 8 },
                                   new GunMount { Gun = "germany:gun:2_cm_kwk_38_l_55", ReloadS = 0.509f, Dispersion100 = 0.57f, AimTimeS = 1.60f, Ammo = 400, ElevationDeg = 20, DepressionDeg = 8 } } },
                new TurretItem { Id = "germany:pz3a:turret:pzkpfw_iii_turm_ausf_c", Name = "PzKpfw-III-Turm Ausf. C", Tier = 3, Xp = 400,
                    Price = 2000, WeightKg = 2200, Hp = 240, TurretHp = 90f, TraverseDegS = 35f, ViewRangeM = 320, ArmorFront = 30, ArmorSide = 30, ArmorRear = 30,
                    Guns = new[] { new GunMount { Gun = "germany:gun:3_7_cm_kwk_36_l_46_5", ReloadS = 2.3f, Dispersion100 = 0.46f, AimTimeS = 1.71f, Ammo = 156, ElevationDeg = 20, DepressionDeg = 8 },
                                   new GunMount { Gun = "germany:gun:2_cm_kwk_38_l_55", ReloadS = 0.463f, Dispersion100 = 0.57f, AimTimeS = 1.37f, Ammo = 400, ElevationDeg = 20, DepressionDeg = 8 },
                                   new GunMount { Gun = "germany:gun:2_cm_flak_38_l_112", ReloadS = 0.463f, Dispersion100 = 0.45f, AimTimeS = 1.37f, Ammo = 400, ElevationDeg = 20, DepressionDeg = 8 },
                                   new GunMount { Gun = "germany:gun:5_cm_kwk_38_l_42", ReloadS = 2.5f, Dispersion100 = 0.48f, AimTimeS = 2.29f, Ammo = 76, ElevationDeg = 20, DepressionDeg = 10 } } },
            };
            // These are per-tree copies: the 3,7 cm gun carries ModuleHp 74 here against 58 in the
            // LTraktor tree. ExplosionRadius is written out as 0 on the non-HE shells. The 5 cm HE
            // shell has DefaultShare 0, so its default load is all AP.
            t.Guns = new[]
            {
                new GunItem { Id = "germany:gun:3_7_cm_kwk_36_l_46_5", Name = "3,7 cm KwK 36 L/46.5", Tier = 1, Price = 1000, WeightKg = 100, CaliberMm = 37, ModuleHp = 74, ArmorMm = 10,
                    ElevationSpeedDegS = 45f, TurretRotationFactor = 0.16f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
                    Shells = new[] {
                        new ShellDef { Name = "3,7 cm KwK 36 L/46.5 AP", Kind = ShellKind.AP, CaliberMm = 37, Damage = 36, DamageModules = 32, Pen100 = 40, Pen500 = 35, Speed = 434, MaxDistance = 720, ExplosionRadius = 0, Gold = false, Price = 20, DefaultShare = 0.8f },
                        new ShellDef { Name = "3,7 cm KwK 36 L/46.5 APCR", Kind = ShellKind.APCR, CaliberMm = 37, Damage = 36, DamageModules = 32, Pen100 = 74, Pen500 = 56, Speed = 542.5f, MaxDistance = 720, ExplosionRadius = 0, Gold = true, Price = 5, DefaultShare = 0f },
                        new ShellDef { Name = "3,7 cm KwK 36 L/46.5 HE", Kind = ShellKind.HE, CaliberMm = 37, Damage = 42, DamageModules = 38, Pen100 = 18, Pen500 = 18, Speed = 434, MaxDistance = 720, ExplosionRadius = 0.246f, Gold = false, Price = 18, DefaultShare = 0.2f } } },
                new GunItem { Id = "germany:gun:2_cm_kwk_38_l_55", Name = "2 cm KwK 38 L/55", Tier = 1, Xp = 35, Price = 1920, WeightKg = 70, CaliberMm = 20, ModuleHp = 17, ArmorMm = 10,
                    ElevationSpeedDegS = 50f, TurretRotationFactor = 0.08f, AfterShotFactor = 1f, WhileGunDamagedFactor = 2f,
                    Shells = new[] {
                        new ShellDef { Name = "20 mm Pzgr39", Kind = ShellKind.AP, CaliberMm = 20, Damage = 11, DamageModules = 20, Pen100 = 23, Pen500 = 18, Speed = 624, MaxDistance = 350, ExplosionRadius = 0, Gold = false, Price = 4, DefaultShare = 1f },
                        new ShellDef { Name = "20cm Pzgr40", Kind = ShellKind.APCR, CaliberMm = 20, Damage = 11, DamageModules = 22, Pen100 = 40, Pen500 = 19, Speed = 780, MaxDistance = 350, ExplosionRadius = 0, Gold = true, Price = 1, DefaultShare = 0f } } },
                new GunItem { Id = "germany:gun:2_cm_flak_38_l_112", Name = "2 cm Flak 38 L/112", Tier = 2, Xp = 160, Price = 3160, WeightKg = 110, CaliberMm = 20, ModuleHp = 14, ArmorMm = 10,
                    ElevationSpeedDegS = 50f, TurretRotationFactor = 0.08f, AfterShotFactor = 1f, WhileGunDamagedFactor = 2f,
                    Shells = new[] {
                        new ShellDef { Name = "20 mm Pzgr39", Kind = ShellKind.AP, CaliberMm = 20, Damage = 11, DamageModules = 20, Pen100 = 39, Pen500 = 18, Speed = 720, MaxDistance = 380, ExplosionRadius = 0, Gold = false, Price = 4, DefaultShare = 1f },
                        new ShellDef { Name = "20cm Pzgr40", Kind = ShellKind.APCR, CaliberMm = 20, Damage = 11, DamageModules = 22, Pen100 = 51, Pen500 = 13, Speed = 900, MaxDistance = 380, ExplosionRadius = 0, Gold = true, Price = 1, DefaultShare = 0f } } },
                new GunItem { Id = "germany:gun:5_cm_kwk_38_l_42", Name = "5 cm KwK 38 L/42", Tier = 3, Xp = 500, Price = 8570, WeightKg = 700, CaliberMm = 50, ModuleHp = 60, ArmorMm = 10,
                    ElevationSpeedDegS = 45f, TurretRotationFactor = 0.16f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
                    Shells = new[] {
                        new ShellDef { Name = "50 mm Pzgr39", Kind = ShellKind.AP, CaliberMm = 50, Damage = 70, DamageModules = 79, Pen100 = 60, Pen500 = 47, Speed = 548, MaxDistance = 720, ExplosionRadius = 0, Gold = false, Price = 19, DefaultShare = 1f },
                        new ShellDef { Name = "50 mm Pzgr40", Kind = ShellKind.APCR, CaliberMm = 50, Damage = 70, DamageModules = 80, Pen100 = 96, Pen500 = 58, Speed = 684.8f, MaxDistance = 720, ExplosionRadius = 0, Gold = true, Price = 5, DefaultShare = 0f },
                        new ShellDef { Name = "50 mm Sprg.18", Kind = ShellKind.HE, CaliberMm = 50, Damage = 90, DamageModules = 79, Pen100 = 25, Pen500 = 25, Speed = 548, MaxDistance = 720, ExplosionRadius = 0.46f, Gold = false, Price = 18, DefaultShare = 0f } } }
            };
            // The stock HL 108 TR has no Xp set. Unlocks chain the engines HL 108 TR to HL 120 TR
            // to HL 120 TRM.
            t.Engines = new[]
            {
                new EngineItem { Id = "germany:engine:maybach_hl_108_tr", Name = "Maybach HL 108 TR", Tier = 4, Price = 9460, WeightKg = 450, PowerHp = 320, FireChance = 0.2f, ModuleHp = 82, Petrol = true },
                new EngineItem { Id = "germany:engine:maybach_hl_120_tr", Name = "Maybach HL 120 TR", Tier = 4, Xp = 710, Price = 10430, WeightKg = 465, PowerHp = 350, FireChance = 0.2f, ModuleHp = 84, Petrol = true },
                new EngineItem { Id = "germany:engine:maybach_hl_120_trm", Name = "Maybach HL 120 TRM", Tier = 4, Xp = 1500, Price = 19900, WeightKg = 510, PowerHp = 440, FireChance = 0.2f, ModuleHp = 86, Petrol = true } };
            // Ausf. B raises LoadLimitT from 15.45 to 19.35 t. With turret C 2 200, the 5 cm gun
            // 700, HL 120 TRM 510, FuG Spr. 1 150 and the 6 250 kg hull, a 7 000 kg chassis gives
            // 16 810 kg. That is over the stock limit but under Ausf. B's.
            t.Chassis = new[]
            {
                new ChassisItem { Id = "germany:pz3a:chassis:pzkpfw_iii_ketten_ausf_a", Name = "PzKpfw-III-Ketten Ausf. A", Tier = 2,
                    Price = 660, WeightKg = 7000, LoadLimitT = 15.45f, TraverseDegS = 40f,
                    TerrainResistance = new[] { 1.1f, 1.4f, 2.4f }, BrakeForce = 33000, MaxClimbDeg = 25,
                    MoveFactor = 0.34f, RotationFactor = 0.34f,
                    TrackHp = 60, TrackArmor = 15 },
                new ChassisItem { Id = "germany:pz3a:chassis:pzkpfw_iii_ketten_ausf_b", Name = "PzKpfw-III-Ketten Ausf. B", Tier = 3, Xp = 375,
                    Price = 2050, WeightKg = 7000, LoadLimitT = 19.35f, TraverseDegS = 44f,
                    TerrainResistance = new[] { 1.0f, 1.2f, 2.0f }, BrakeForce = 33000, MaxClimbDeg = 25,
                    MoveFactor = 0.31f, RotationFactor = 0.31f,
                    TrackHp = 70, TrackArmor = 15 }
            };
            // FuG 5 is the stock radio. The FuG 7 and FuG Spr. 1 entries carry the same values as
            // the PzII tree's copies.
            t.Radios = new[]
            {
                new RadioItem { Id = "germany:radio:fug_5", Name = "FuG 5", Tier = 3, Price = 630, WeightKg = 50, RangeM = 310 },
                new RadioItem { Id = "germany:radio:fug_7", Name = "FuG 7", Tier = 6, Xp = 1360, Price = 8160, WeightKg = 70, RangeM = 415 },
                new RadioItem { Id = "germany:radio:fug_spr_1", Name = "FuG Spr. 1", Tier = 7, Xp = 3600, Price = 21600, WeightKg = 150, RangeM = 455 } };
            // Each stock Id is the first entry of its list above and carries no Xp.
            t.Stock = new VehicleSetup { Turret = "germany:pz3a:turret:pzkpfw_iii_turm_ausf_a", Gun = "germany:gun:3_7_cm_kwk_36_l_46_5",
                Engine = "germany:engine:maybach_hl_108_tr", Chassis = "germany:pz3a:chassis:pzkpfw_iii_ketten_ausf_a",
                Radio = "germany:radio:fug_5" };
            // The crew has five roles here, adding Gunner and RadioOperator to the three-role
            // crews of the earlier trees.
            t.CrewPrimary = new[] { CrewRoles.Commander, CrewRoles.Gunner, CrewRoles.Driver, CrewRoles.RadioOperator, CrewRoles.Loader };
            // The KwK 38 hangs from the stock 3,7 cm gun. The Flak 38 and 5 cm gun both hang from
            // turret C, the only turret that mounts them.
            t.Unlocks = new[] { new ItemUnlock("germany:pz3a:turret:pzkpfw_iii_turm_ausf_c", "germany:pz3a:turret:pzkpfw_iii_turm_ausf_a"),
                new ItemUnlock("germany:engine:maybach_hl_120_tr", "germany:engine:maybach_hl_108_tr"),
                new ItemUnlock("germany:engine:maybach_hl_120_trm", "germany:engine:maybach_hl_120_tr"),
                new ItemUnlock("germany:pz3a:chassis:pzkpfw_iii_ketten_ausf_b", "germany:pz3a:chassis:pzkpfw_iii_ketten_ausf_a"),
                new ItemUnlock("germany:radio:fug_7", "germany:radio:fug_5"),
                new ItemUnlock("germany:radio:fug_spr_1", "germany:radio:fug_7"),
                new ItemUnlock("germany:gun:2_cm_kwk_38_l_55", "germany:gun:3_7_cm_kwk_36_l_46_5"),
                new ItemUnlock("germany:gun:2_cm_flak_38_l_112", "germany:pz3a:turret:pzkpfw_iii_turm_ausf_c"),
                new ItemUnlock("germany:gun:5_cm_kwk_38_l_42", "germany:pz3a:turret:pzkpfw_iii_turm_ausf_c") };
            // Next pairs germany:pz3 with the number 3800 and this tree's top turret Id.
            t.Next = new[] { new NextVehicle("germany:pz3", 3800, "germany:pz3a:turret:pzkpfw_iii_turm_ausf_c") };
            // Every list, the stock setup, crew, unlocks and Next have been assigned by this
            // point, and each call builds a fresh tree.
            return t;
        }
    }
}
