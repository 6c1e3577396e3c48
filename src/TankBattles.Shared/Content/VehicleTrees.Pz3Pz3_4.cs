/*
 * Builds, in two private methods, the full module catalogue of two vehicles as VehicleTree
 * objects: price, hull weight and battle tier range, then arrays of turrets, guns, engines,
 * chassis and radios, a stock setup, a crew list, unlock pairs and follow-on vehicles. Nothing is
 * computed, since every value is a literal. The pieces are tied together only by matching string
 * ids, so each GunMount.Gun, each Stock field and each ItemUnlock argument must spell an Id
 * present in the same tree. Each call returns a newly allocated tree. The first tree's Next list
 * names the id that the second method sets as its VehicleId.
 */
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content
{
    public static partial class VehicleTrees
    {
        /// <summary>
        /// Returns a new tree for germany:pz3 with two turrets, five guns, three engines, two
        /// chassis and three radios. In this tree, every item with Xp = 0 is exactly the one named
        /// in Stock. Every other item appears once as the first argument of an ItemUnlock. Adding a
        /// module therefore means adding both its array entry and its unlock pair.
        /// </summary>
        private static VehicleTree Pz3()
        {
            VehicleTree tree = new VehicleTree();
            // Every module Id below shares the germany: prefix, and the turret and chassis Ids
            // also extend this VehicleId, as in germany:pz3:turret:...
            tree.VehicleId = "germany:pz3";
            tree.Price = 138000;
            tree.HullWeightKg = 8250;
            tree.RepairPerHp = 4.17f;
            tree.BattleTierMin = 4;
            tree.BattleTierMax = 6;
            // The length is fixed at 2. Assigning a third turret without raising it throws
            // IndexOutOfRangeException, and raising it without assigning a slot leaves that slot
            // null.
            TurretItem[] turrets = new TurretItem[2];
            // Stock turret (Xp = 0) with three mounts whose Gun strings must match GunItem Ids
            // below. Reload, dispersion, aim time, ammo and elevation limits live on the mount
            // rather than the gun, so the same gun can behave differently on each turret.
            turrets[0] = new TurretItem
            {
                Id = "germany:pz3:turret:pzkpfw_iii_turm_ausf_e",
                Name = "PzKpfw-III-Turm Ausf. E",
                Tier = 3,
                Xp = 0,
                Price = 2290,
                WeightKg = 2200,
                Hp = 310,
                TurretHp = 100,
                TraverseDegS = 46,
                ViewRangeM = 330,
                ArmorFront = 30,
                ArmorSide = 30,
                ArmorRear = 30,
                Guns = new GunMount[] { new GunMount { Gun = "germany:gun:3_7_cm_kwk_36_l_46_5", ReloadS = 2.3f, Dispersion100 = 0.46f, AimTimeS = 1.71f, Ammo = 131, ElevationDeg = 20f, DepressionDeg = 8f }, new GunMount { Gun = "germany:gun:2_cm_flak_38_l_112", ReloadS = 0.371f, Dispersion100 = 0.45f, AimTimeS = 1.37f, Ammo = 400, ElevationDeg = 20f, DepressionDeg = 8f }, new GunMount { Gun = "germany:gun:5_cm_kwk_38_l_42", ReloadS = 2.5f, Dispersion100 = 0.48f, AimTimeS = 2.29f, Ammo = 76, ElevationDeg = 20f, DepressionDeg = 10f } }
            };
            // Upgraded turret. It repeats the stock turret's three guns with its own mount values:
            // the 3,7 cm gun carries 156 rounds here against 131, and the 5 cm KwK 38 gets
            // ElevationDeg 17 instead of 20. It also adds the 5 cm KwK 39 and the 7,5 cm KwK 37,
            // which the stock turret does not mount. Those two guns are the ones whose ItemUnlock
            // pairs name this turret.
            turrets[1] = new TurretItem
            {
                Id = "germany:pz3:turret:pzkpfw_iii_turm_ausf_m",
                Name = "PzKpfw-III-Turm Ausf. M",
                Tier = 4,
                Xp = 1175,
                Price = 5000,
                WeightKg = 3200,
                Hp = 350,
                TurretHp = 140,
                TraverseDegS = 44,
                ViewRangeM = 330,
                ArmorFront = 30,
                ArmorSide = 30,
                ArmorRear = 30,
                Guns = new GunMount[] { new GunMount { Gun = "germany:gun:3_7_cm_kwk_36_l_46_5", ReloadS = 2.3f, Dispersion100 = 0.46f, AimTimeS = 1.71f, Ammo = 156, ElevationDeg = 20f, DepressionDeg = 8f }, new GunMount { Gun = "germany:gun:2_cm_flak_38_l_112", ReloadS = 0.371f, Dispersion100 = 0.45f, AimTimeS = 1.37f, Ammo = 600, ElevationDeg = 20f, DepressionDeg = 8f }, new GunMount { Gun = "germany:gun:5_cm_kwk_38_l_42", ReloadS = 2.5f, Dispersion100 = 0.48f, AimTimeS = 2.29f, Ammo = 93, ElevationDeg = 17f, DepressionDeg = 10f }, new GunMount { Gun = "germany:gun:5_cm_kwk_39_l_60", ReloadS = 2.5f, Dispersion100 = 0.4f, AimTimeS = 2.29f, Ammo = 93, ElevationDeg = 20f, DepressionDeg = 6f }, new GunMount { Gun = "germany:gun:7_5_cm_kwk_37_l_24", ReloadS = 4.3f, Dispersion100 = 0.55f, AimTimeS = 2.29f, Ammo = 70, ElevationDeg = 20f, DepressionDeg = 10f } }
            };
            // Arrays are reference types, so the tree holds the same array that was just filled,
            // not a copy of it.
            tree.Turrets = turrets;
            // The order here differs from the mount order: the KwK 39 sits at index 2 and the KwK
            // 38 at 3, while the turret lists the KwK 38 first. Mounts and guns therefore line up
            // only by Id, not by position.
            GunItem[] guns = new GunItem[5];
            // Stock gun. Each ShellDef repeats the gun's CaliberMm of 37. The DefaultShare values
            // of its shells add up to 1 (0.8 + 0 + 0.2). That sum holds for every gun in this
            // file, and each Gold shell has a DefaultShare of 0.
            guns[0] = new GunItem
            {
                Id = "germany:gun:3_7_cm_kwk_36_l_46_5",
                Name = "3,7 cm KwK 36 L/46.5",
                Tier = 1,
                Xp = 0,
                Price = 1000,
                WeightKg = 100,
                CaliberMm = 37,
                ModuleHp = 82,
                ArmorMm = 10,
                ElevationSpeedDegS = 45,
                TurretRotationFactor = 0.16f,
                AfterShotFactor = 4,
                WhileGunDamagedFactor = 2,
                Shells = new ShellDef[] { new ShellDef
                {
                    // Across this file, an APCR Speed is about 1.25 times the AP Speed of the same
                    // gun (434 × 1.25 = 542.5 here). Only HE shells have a non-zero
                    // ExplosionRadius. HE keeps Pen100 equal to Pen500, while AP and APCR values
                    // fall from Pen100 to Pen500.
                    Name = "3,7 cm KwK 36 L/46.5 AP",
                    Kind = ShellKind.AP,
                    CaliberMm = 37,
                    Damage = 36,
                    DamageModules = 32,
                    Pen100 = 40,
                    Pen500 = 35,
                    Speed = 434,
                    MaxDistance = 720,
                    ExplosionRadius = 0,
                    Gold = false,
                    Price = 20,
                    DefaultShare = 0.8f
                }, new ShellDef
                {
                    Name = "3,7 cm KwK 36 L/46.5 APCR",
                    Kind = ShellKind.APCR,
                    CaliberMm = 37,
                    Damage = 36,
                    DamageModules = 32,
                    Pen100 = 74,
                    Pen500 = 56,
                    Speed = 542.5f,
                    MaxDistance = 720,
                    ExplosionRadius = 0,
                    Gold = true,
                    Price = 5,
                    DefaultShare = 0
                }, new ShellDef
                {
                    Name = "3,7 cm KwK 36 L/46.5 HE",
                    Kind = ShellKind.HE,
                    CaliberMm = 37,
                    Damage = 42,
                    DamageModules = 38,
                    Pen100 = 18,
                    Pen500 = 18,
                    Speed = 434,
                    MaxDistance = 720,
                    ExplosionRadius = 0.246f,
                    Gold = false,
                    Price = 18,
                    DefaultShare = 0.2f
                } }
            };
            // Unlike the other guns, this one has two shells and no HE, so its regular shell takes
            // the whole DefaultShare of 1. Its AfterShotFactor is 1 where every other gun here
            // uses 4. Its shells' MaxDistance of 380 is the lowest in the file.
            guns[1] = new GunItem
            {
                Id = "germany:gun:2_cm_flak_38_l_112",
                Name = "2 cm Flak 38 L/112",
                Tier = 2,
                Xp = 160,
                Price = 3160,
                WeightKg = 110,
                CaliberMm = 20,
                ModuleHp = 14,
                ArmorMm = 10,
                ElevationSpeedDegS = 50,
                TurretRotationFactor = 0.08f,
                AfterShotFactor = 1,
                WhileGunDamagedFactor = 2,
                Shells = new ShellDef[] { new ShellDef
                {
                    // The APCR shell below has a Speed of 900, which is exactly 720 × 1.25, the
                    // same ratio the 3,7 cm gun uses.
                    Name = "20 mm Pzgr39",
                    Kind = ShellKind.AP,
                    CaliberMm = 20,
                    Damage = 11,
                    DamageModules = 20,
                    Pen100 = 39,
                    Pen500 = 18,
                    Speed = 720,
                    MaxDistance = 380,
                    ExplosionRadius = 0,
                    Gold = false,
                    Price = 4,
                    DefaultShare = 1
                }, new ShellDef
                {
                    Name = "20cm Pzgr40",
                    Kind = ShellKind.APCR,
                    CaliberMm = 20,
                    Damage = 11,
                    DamageModules = 22,
                    Pen100 = 51,
                    Pen500 = 13,
                    Speed = 900,
                    MaxDistance = 380,
                    ExplosionRadius = 0,
                    Gold = true,
                    Price = 1,
                    DefaultShare = 0
                } }
            };
            // Its ItemUnlock pair names the upgraded turret rather than another gun, and only that
            // turret mounts it. It uses the same three shell Names as the KwK 38 below but with
            // higher Pen100, Pen500 and Speed values. Shells therefore cannot be told apart by
            // Name alone, only by the gun that holds them.
            guns[2] = new GunItem
            {
                Id = "germany:gun:5_cm_kwk_39_l_60",
                Name = "5 cm KwK 39 L/60",
                Tier = 3,
                Xp = 350,
                Price = 9970,
                WeightKg = 700,
                CaliberMm = 50,
                ModuleHp = 60,
                ArmorMm = 10,
                ElevationSpeedDegS = 45,
                TurretRotationFactor = 0.16f,
                AfterShotFactor = 4,
                WhileGunDamagedFactor = 2,
                Shells = new ShellDef[] { new ShellDef
                {
                    Name = "50 mm Pzgr39",
                    Kind = ShellKind.AP,
                    CaliberMm = 50,
                    Damage = 70,
                    DamageModules = 79,
                    Pen100 = 67,
                    Pen500 = 57,
                    Speed = 668,
                    MaxDistance = 720,
                    ExplosionRadius = 0,
                    Gold = false,
                    Price = 19,
                    DefaultShare = 1
                }, new ShellDef
                {
                    Name = "50 mm Pzgr40",
                    Kind = ShellKind.APCR,
                    CaliberMm = 50,
                    Damage = 70,
                    DamageModules = 80,
                    Pen100 = 130,
                    Pen500 = 72,
                    Speed = 835.2f,
                    MaxDistance = 720,
                    ExplosionRadius = 0,
                    Gold = true,
                    Price = 5,
                    DefaultShare = 0
                }, new ShellDef
                {
                    Name = "50 mm Sprg.18",
                    Kind = ShellKind.HE,
                    CaliberMm = 50,
                    Damage = 90,
                    DamageModules = 79,
                    Pen100 = 25,
                    Pen500 = 25,
                    Speed = 668,
                    MaxDistance = 720,
                    ExplosionRadius = 0.46f,
                    Gold = false,
                    Price = 18,
                    DefaultShare = 0
                } }
            };
            // The unlock pairs reach this gun through the 2 cm Flak 38, so its chain runs back to
            // the stock 3,7 cm gun. Unlike the KwK 39, both turrets mount it, with 76 rounds on
            // the stock turret and 93 on the upgraded one. Its APCR Speed of 684.8 is close to 548
            // × 1.25 = 685.
            guns[3] = new GunItem
            {
                Id = "germany:gun:5_cm_kwk_38_l_42",
                Name = "5 cm KwK 38 L/42",
                Tier = 3,
                Xp = 500,
                Price = 8570,
                WeightKg = 700,
                CaliberMm = 50,
                ModuleHp = 60,
                ArmorMm = 10,
                ElevationSpeedDegS = 45,
                TurretRotationFactor = 0.16f,
                AfterShotFactor = 4,
                WhileGunDamagedFactor = 2,
                Shells = new ShellDef[] { new ShellDef
                {
                    Name = "50 mm Pzgr39",
                    Kind = ShellKind.AP,
                    CaliberMm = 50,
                    Damage = 70,
                    DamageModules = 79,
                    Pen100 = 60,
                    Pen500 = 47,
                    Speed = 548,
                    MaxDistance = 720,
                    ExplosionRadius = 0,
                    Gold = false,
                    Price = 19,
                    DefaultShare = 1
                }, new ShellDef
                {
                    Name = "50 mm Pzgr40",
                    Kind = ShellKind.APCR,
                    CaliberMm = 50,
                    Damage = 70,
                    DamageModules = 80,
                    Pen100 = 96,
                    Pen500 = 58,
                    Speed = 684.8f,
                    MaxDistance = 720,
                    ExplosionRadius = 0,
                    Gold = true,
                    Price = 5,
                    DefaultShare = 0
                }, new ShellDef
                {
                    Name = "50 mm Sprg.18",
                    Kind = ShellKind.HE,
                    CaliberMm = 50,
                    Damage = 90,
                    DamageModules = 79,
                    Pen100 = 25,
                    Pen500 = 25,
                    Speed = 548,
                    MaxDistance = 720,
                    ExplosionRadius = 0.46f,
                    Gold = false,
                    Price = 18,
                    DefaultShare = 0
                } }
            };
            // The only gun in Pz3 with a HEAT shell, and that shell is the Gold one. Its Speed of
            // 246.4 is 0.8 times the 308 of the other two shells, and its Pen100 and Pen500 are
            // both 100. The AP shell's MaxDistance is 400, while the HE and HEAT shells reach 720.
            guns[4] = new GunItem
            {
                Id = "germany:gun:7_5_cm_kwk_37_l_24",
                Name = "7,5 cm KwK 37 L/24",
                Tier = 4,
                Xp = 800,
                Price = 10450,
                WeightKg = 780,
                CaliberMm = 75,
                ModuleHp = 65,
                ArmorMm = 10,
                ElevationSpeedDegS = 47,
                TurretRotationFactor = 0.16f,
                AfterShotFactor = 4,
                WhileGunDamagedFactor = 2,
                Shells = new ShellDef[] { new ShellDef
                {
                    // DefaultShare gives 0.8 to this AP shell, 0.2 to the HE shell and 0 to the
                    // Gold HEAT shell, the same split as on the stock 3,7 cm gun.
                    Name = "75 mm APCBC",
                    Kind = ShellKind.AP,
                    CaliberMm = 75,
                    Damage = 110,
                    DamageModules = 100,
                    Pen100 = 43,
                    Pen500 = 39,
                    Speed = 308,
                    MaxDistance = 400,
                    ExplosionRadius = 0,
                    Gold = false,
                    Price = 19,
                    DefaultShare = 0.8f
                }, new ShellDef
                {
                    Name = "Gr 38 HL A",
                    Kind = ShellKind.HEAT,
                    CaliberMm = 75,
                    Damage = 110,
                    DamageModules = 110,
                    Pen100 = 100,
                    Pen500 = 100,
                    Speed = 246.4f,
                    MaxDistance = 720,
                    ExplosionRadius = 0,
                    Gold = true,
                    Price = 5,
                    DefaultShare = 0
                }, new ShellDef
                {
                    Name = "75 mm Sprg.18",
                    Kind = ShellKind.HE,
                    CaliberMm = 75,
                    Damage = 175,
                    DamageModules = 100,
                    Pen100 = 38,
                    Pen500 = 38,
                    Speed = 308,
                    MaxDistance = 720,
                    ExplosionRadius = 1.02f,
                    Gold = false,
                    Price = 19,
                    DefaultShare = 0.2f
                } }
            };
            // Engine, radio and gun Ids carry no vehicle prefix, unlike turret and chassis Ids.
            // The same engine and radio entries reappear in Pz3_4 with identical stats except Xp:
            // the Maybach HL 120 TR is 710 here and 0 there. A shared module's stats have to be
            // edited in both trees to stay in step.
            tree.Guns = guns;
            tree.Engines = new EngineItem[]{new EngineItem {
                Id="germany:engine:maybach_hl_108_tr", Name="Maybach HL 108 TR", Tier=4, Xp=0, Price=9460, WeightKg=450, PowerHp=320, FireChance=0.2f, ModuleHp=82, Petrol=true
            }, new EngineItem {
                Id="germany:engine:maybach_hl_120_tr", Name="Maybach HL 120 TR", Tier=4, Xp=710, Price=10430, WeightKg=465, PowerHp=350, FireChance=0.2f, ModuleHp=84, Petrol=true
            }, new EngineItem {
                Id="germany:engine:maybach_hl_120_trm", Name="Maybach HL 120 TRM", Tier=4, Xp=1500, Price=19900, WeightKg=510, PowerHp=440, FireChance=0.2f, ModuleHp=86, Petrol=true
            }};
            // Both chassis have the same WeightKg of 7000. The upgrade raises LoadLimitT from
            // 19.25 to 22.65 and TraverseDegS from 40 to 45. It lowers every TerrainResistance
            // entry, from {1, 1.3, 2.3} to {0.9, 1, 1.5}, and drops both Move and Rotation factors
            // from 0.25 to 0.2.
            ChassisItem[] chassis = new ChassisItem[2];
            chassis[0] = new ChassisItem
            {
                Id = "germany:pz3:chassis:pzkpfw_iii_ketten_ausf_j",
                Name = "PzKpfw-III-Ketten Ausf. J",
                Tier = 3,
                Xp = 0,
                Price = 1900,
                WeightKg = 7000,
                LoadLimitT = 19.25f,
                TraverseDegS = 40,
                TerrainResistance = new float[] { 1, 1.3f, 2.3f },
                BrakeForce = 33000,
                MaxClimbDeg = 25,
                MoveFactor = 0.25f,
                RotationFactor = 0.25f,
                TrackHp = 70,
                TrackArmor = 10
            };
            chassis[1] = new ChassisItem
            {
                Id = "germany:pz3:chassis:pzkpfw_iii_ostketten",
                Name = "PzKpfw-III-Ostketten",
                Tier = 4,
                Xp = 1095,
                Price = 4650,
                WeightKg = 7000,
                LoadLimitT = 22.65f,
                TraverseDegS = 45,
                TerrainResistance = new float[] { 0.9f, 1, 1.5f },
                BrakeForce = 33000,
                MaxClimbDeg = 25,
                MoveFactor = 0.2f,
                RotationFactor = 0.2f,
                TrackHp = 80,
                TrackArmor = 15
            };
            tree.Chassis = chassis;
            // The three radios form one unlock chain, FuG 5 to FuG 7 to FuG 12, with Tier values
            // 3, 6 and 9.
            tree.Radios = new RadioItem[]{new RadioItem {
                Id="germany:radio:fug_5", Name="FuG 5", Tier=3, Xp=0, Price=630, WeightKg=50, RangeM=310
            }, new RadioItem {
                Id="germany:radio:fug_7", Name="FuG 7", Tier=6, Xp=1360, Price=8160, WeightKg=70, RangeM=415
            }, new RadioItem {
                Id="germany:radio:fug_12", Name="FuG 12", Tier=9, Xp=7200, Price=43200, WeightKg=150, RangeM=710
            }};
            // Each field is the Xp = 0 entry of its kind, and the stock gun appears in the stock
            // turret's mount list. By the WeightKg fields, hull plus stock modules come to 8250 +
            // 2200 + 100 + 450 + 7000 + 50 = 18050 kg.
            tree.Stock = new VehicleSetup
            {
                Turret = "germany:pz3:turret:pzkpfw_iii_turm_ausf_e",
                Gun = "germany:gun:3_7_cm_kwk_36_l_46_5",
                Engine = "germany:engine:maybach_hl_108_tr",
                Chassis = "germany:pz3:chassis:pzkpfw_iii_ketten_ausf_j",
                Radio = "germany:radio:fug_5"
            };
            // An explicit length of 5 with an initializer must match the five listed roles or the
            // code does not compile. The trailing comma is allowed in C#.
            tree.CrewPrimary = new CrewRoles[5]
            {
                CrewRoles.Commander, CrewRoles.Gunner, CrewRoles.Driver,
                CrewRoles.RadioOperator, CrewRoles.Loader,
            };
            // Each pair puts a non-stock Id first and another Id from this tree second. Following
            // the second Ids always ends at a Stock Id, for example Maybach HL 120 TRM → HL 120 TR
            // → HL 108 TR, or KwK 39 → turret Ausf. M → turret Ausf. E. The ten non-stock modules
            // each appear exactly once as a first argument, and no stock module does.
            tree.Unlocks = new ItemUnlock[]{
                new ItemUnlock("germany:pz3:turret:pzkpfw_iii_turm_ausf_m", "germany:pz3:turret:pzkpfw_iii_turm_ausf_e"),
                new ItemUnlock("germany:engine:maybach_hl_120_tr", "germany:engine:maybach_hl_108_tr"),
                new ItemUnlock("germany:engine:maybach_hl_120_trm", "germany:engine:maybach_hl_120_tr"),
                new ItemUnlock("germany:pz3:chassis:pzkpfw_iii_ostketten", "germany:pz3:chassis:pzkpfw_iii_ketten_ausf_j"),
                new ItemUnlock("germany:radio:fug_7", "germany:radio:fug_5"),
                new ItemUnlock("germany:radio:fug_12", "germany:radio:fug_7"),
                new ItemUnlock("germany:gun:2_cm_flak_38_l_112", "germany:gun:3_7_cm_kwk_36_l_46_5"),
                new ItemUnlock("germany:gun:5_cm_kwk_39_l_60", "germany:pz3:turret:pzkpfw_iii_turm_ausf_m"),
                new ItemUnlock("germany:gun:5_cm_kwk_38_l_42", "germany:gun:2_cm_flak_38_l_112"),
                new ItemUnlock("germany:gun:7_5_cm_kwk_37_l_24", "germany:pz3:turret:pzkpfw_iii_turm_ausf_m")
            };
            // Two follow-on entries, each made of a vehicle id, a number and the upgraded turret's
            // Id. The first names germany:pz3_4, which is the VehicleId that Pz3_4 below sets.
            tree.Next = new NextVehicle[]{
                new NextVehicle("germany:pz3_4", 13480, "germany:pz3:turret:pzkpfw_iii_turm_ausf_m"),
                new NextVehicle("germany:pz4", 15000, "germany:pz3:turret:pzkpfw_iii_turm_ausf_m")
            };
            return tree;
        }

        /// <summary>
        /// Returns a new tree for germany:pz3_4, built in the same order and under the same id
        /// rules as Pz3. It has two turrets, two guns, three engines, two chassis, three radios,
        /// seven unlock pairs for the seven non-stock modules, and one follow-on vehicle. Unlike
        /// Pz3, both turrets offer the same two guns with identical mount values.
        /// </summary>
        private static VehicleTree Pz3_4()
        {
            VehicleTree tree = new VehicleTree();
            tree.VehicleId = "germany:pz3_4";
            tree.Price = 315000;
            tree.HullWeightKg = 13868;
            tree.RepairPerHp = 6.62f;
            tree.BattleTierMin = 5;
            tree.BattleTierMax = 7;
            TurretItem[] turrets = new TurretItem[2];
            // The stock turret already mounts the KwK 40 L/48. Its two mounts match the Ausf. H
            // turret's mounts value for value. The two turrets differ only in their own fields,
            // such as Hp, TurretHp, TraverseDegS, WeightKg and Price.
            turrets[0] = new TurretItem
            {
                Id = "germany:pz3_4:turret:pzkpfw_iv_turm_ausf_f",
                Name = "PzKpfw-IV-Turm Ausf. F",
                Tier = 4,
                Xp = 0,
                Price = 5370,
                WeightKg = 3000,
                Hp = 380,
                TurretHp = 100,
                TraverseDegS = 44,
                ViewRangeM = 320,
                ArmorFront = 50,
                ArmorSide = 30,
                ArmorRear = 30,
                Guns = new GunMount[] { new GunMount { Gun = "germany:gun:7_5_cm_kwk_40_l_43", ReloadS = 4.3f, Dispersion100 = 0.41f, AimTimeS = 2.29f, Ammo = 87, ElevationDeg = 17f, DepressionDeg = 6f }, new GunMount { Gun = "germany:gun:7_5_cm_kwk_40_l_48", ReloadS = 4.3f, Dispersion100 = 0.39f, AimTimeS = 2.29f, Ammo = 87, ElevationDeg = 17f, DepressionDeg = 6f } }
            };
            turrets[1] = new TurretItem
            {
                Id = "germany:pz3_4:turret:pzkpfw_iv_turm_ausf_h",
                Name = "PzKpfw-IV-Turm Ausf. H",
                Tier = 5,
                Xp = 2690,
                Price = 11330,
                WeightKg = 4000,
                Hp = 440,
                TurretHp = 160,
                TraverseDegS = 53,
                ViewRangeM = 320,
                ArmorFront = 50,
                ArmorSide = 30,
                ArmorRear = 30,
                Guns = new GunMount[] { new GunMount { Gun = "germany:gun:7_5_cm_kwk_40_l_43", ReloadS = 4.3f, Dispersion100 = 0.41f, AimTimeS = 2.29f, Ammo = 87, ElevationDeg = 17f, DepressionDeg = 6f }, new GunMount { Gun = "germany:gun:7_5_cm_kwk_40_l_48", ReloadS = 4.3f, Dispersion100 = 0.39f, AimTimeS = 2.29f, Ammo = 87, ElevationDeg = 17f, DepressionDeg = 6f } }
            };
            tree.Turrets = turrets;
            // The two guns are in the same order as the mount lists. Both carry the same three
            // shell Names, and the L/48 raises the AP and APCR Pen values and the Speed (632
            // against 592).
            GunItem[] guns = new GunItem[2];
            guns[0] = new GunItem
            {
                Id = "germany:gun:7_5_cm_kwk_40_l_43",
                Name = "7,5 cm KwK 40 L/43",
                Tier = 4,
                Xp = 0,
                Price = 25000,
                WeightKg = 1437,
                CaliberMm = 75,
                ModuleHp = 95,
                ArmorMm = 20,
                ElevationSpeedDegS = 46,
                TurretRotationFactor = 0.16f,
                AfterShotFactor = 4,
                WhileGunDamagedFactor = 2,
                Shells = new ShellDef[] { new ShellDef
                {
                    // The APCR Speed of 740 below is exactly 592 × 1.25. The HE shell here carries
                    // the same Damage of 175, Pen of 38 and ExplosionRadius of 1.02 as the 7,5 cm
                    // KwK 37 HE in Pz3.
                    Name = "75 mm Pzgr39",
                    Kind = ShellKind.AP,
                    CaliberMm = 75,
                    Damage = 110,
                    DamageModules = 100,
                    Pen100 = 98,
                    Pen500 = 91,
                    Speed = 592,
                    MaxDistance = 720,
                    ExplosionRadius = 0,
                    Gold = false,
                    Price = 46,
                    DefaultShare = 0.8f
                }, new ShellDef
                {
                    Name = "75 mm Pzgr.40",
                    Kind = ShellKind.APCR,
                    CaliberMm = 75,
                    Damage = 110,
                    DamageModules = 110,
                    Pen100 = 126,
                    Pen500 = 108,
                    Speed = 740,
                    MaxDistance = 720,
                    ExplosionRadius = 0,
                    Gold = true,
                    Price = 5,
                    DefaultShare = 0
                }, new ShellDef
                {
                    Name = "75 mm Sprg.18",
                    Kind = ShellKind.HE,
                    CaliberMm = 75,
                    Damage = 175,
                    DamageModules = 100,
                    Pen100 = 38,
                    Pen500 = 38,
                    Speed = 592,
                    MaxDistance = 720,
                    ExplosionRadius = 1.02f,
                    Gold = false,
                    Price = 19,
                    DefaultShare = 0.2f
                } }
            };
            // Its unlock pair names the L/43 gun, not a turret, which fits its being mounted on
            // the stock turret as well. The APCR Speed of 790.4 is close to 632 × 1.25 = 790.
            guns[1] = new GunItem
            {
                Id = "germany:gun:7_5_cm_kwk_40_l_48",
                Name = "7,5 cm KwK 40 L/48",
                Tier = 5,
                Xp = 3400,
                Price = 27380,
                WeightKg = 1520,
                CaliberMm = 75,
                ModuleHp = 120,
                ArmorMm = 20,
                ElevationSpeedDegS = 40,
                TurretRotationFactor = 0.16f,
                AfterShotFactor = 4,
                WhileGunDamagedFactor = 2,
                Shells = new ShellDef[] { new ShellDef
                {
                    Name = "75 mm Pzgr39",
                    Kind = ShellKind.AP,
                    CaliberMm = 75,
                    Damage = 110,
                    DamageModules = 100,
                    Pen100 = 106,
                    Pen500 = 96,
                    Speed = 632,
                    MaxDistance = 720,
                    ExplosionRadius = 0,
                    Gold = false,
                    Price = 46,
                    DefaultShare = 0.8f
                }, new ShellDef
                {
                    Name = "75 mm Pzgr.40",
                    Kind = ShellKind.APCR,
                    CaliberMm = 75,
                    Damage = 110,
                    DamageModules = 110,
                    Pen100 = 143,
                    Pen500 = 120,
                    Speed = 790.4f,
                    MaxDistance = 720,
                    ExplosionRadius = 0,
                    Gold = true,
                    Price = 5,
                    DefaultShare = 0
                }, new ShellDef
                {
                    Name = "75 mm Sprg.18",
                    Kind = ShellKind.HE,
                    CaliberMm = 75,
                    Damage = 175,
                    DamageModules = 100,
                    Pen100 = 38,
                    Pen500 = 38,
                    Speed = 632,
                    MaxDistance = 720,
                    ExplosionRadius = 1.02f,
                    Gold = false,
                    Price = 19,
                    DefaultShare = 0.2f
                } }
            };
            tree.Guns = guns;
            // The Maybach HL 120 TR becomes the stock engine here with Xp 0, although Pz3 lists it
            // at 710. The HL 120 TRM repeats its Pz3 values exactly, and the HL 157 P appears only
            // in this tree.
            tree.Engines = new EngineItem[]{new EngineItem {
                Id="germany:engine:maybach_hl_120_tr", Name="Maybach HL 120 TR", Tier=4, Xp=0, Price=10430, WeightKg=465, PowerHp=350, FireChance=0.2f, ModuleHp=84, Petrol=true
            }, new EngineItem {
                Id="germany:engine:maybach_hl_120_trm", Name="Maybach HL 120 TRM", Tier=4, Xp=1500, Price=19900, WeightKg=510, PowerHp=440, FireChance=0.2f, ModuleHp=86, Petrol=true
            }, new EngineItem {
                Id="germany:engine:maybach_hl_157_p", Name="Maybach HL 157 P", Tier=5, Xp=2400, Price=20000, WeightKg=580, PowerHp=585, FireChance=0.2f, ModuleHp=105, Petrol=true
            }};
            // As in Pz3, both chassis weigh the same, here 5000 kg. The upgrade raises LoadLimitT
            // from 24.95 to 27.8 and TrackHp from 90 to 100, and lowers TerrainResistance from {1,
            // 1.4, 2.4} to {0.9, 1, 2}.
            ChassisItem[] chassis = new ChassisItem[2];
            chassis[0] = new ChassisItem
            {
                Id = "germany:pz3_4:chassis:pzkpfw_iii_iv",
                Name = "PzKpfw III-IV",
                Tier = 4,
                Xp = 0,
                Price = 4430,
                WeightKg = 5000,
                LoadLimitT = 24.95f,
                TraverseDegS = 34,
                TerrainResistance = new float[] { 1, 1.4f, 2.4f },
                BrakeForce = 33000,
                MaxClimbDeg = 25,
                MoveFactor = 0.23f,
                RotationFactor = 0.23f,
                TrackHp = 90,
                TrackArmor = 15
            };
            chassis[1] = new ChassisItem
            {
                Id = "germany:pz3_4:chassis:pzkpfw_iii_iv_ausf_b",
                Name = "PzKpfw III IV Ausf. B",
                Tier = 5,
                Xp = 2025,
                Price = 8310,
                WeightKg = 5000,
                LoadLimitT = 27.8f,
                TraverseDegS = 36,
                TerrainResistance = new float[] { 0.9f, 1, 2 },
                BrakeForce = 33000,
                MaxClimbDeg = 25,
                MoveFactor = 0.2f,
                RotationFactor = 0.2f,
                TrackHp = 100,
                TrackArmor = 15
            };
            tree.Chassis = chassis;
            // Identical to the Pz3 radio array entry for entry, including Xp and Price, so a
            // change to one copy needs the same change in the other.
            tree.Radios = new RadioItem[]{new RadioItem {
                Id="germany:radio:fug_5", Name="FuG 5", Tier=3, Xp=0, Price=630, WeightKg=50, RangeM=310
            }, new RadioItem {
                Id="germany:radio:fug_7", Name="FuG 7", Tier=6, Xp=1360, Price=8160, WeightKg=70, RangeM=415
            }, new RadioItem {
                Id="germany:radio:fug_12", Name="FuG 12", Tier=9, Xp=7200, Price=43200, WeightKg=150, RangeM=710
            }};
            // All five Ids are the Xp = 0 entries above. By WeightKg, hull plus stock modules come
            // to 13868 + 3000 + 1437 + 465 + 5000 + 50 = 23820 kg.
            tree.Stock = new VehicleSetup
            {
                Turret = "germany:pz3_4:turret:pzkpfw_iv_turm_ausf_f",
                Gun = "germany:gun:7_5_cm_kwk_40_l_43",
                Engine = "germany:engine:maybach_hl_120_tr",
                Chassis = "germany:pz3_4:chassis:pzkpfw_iii_iv",
                Radio = "germany:radio:fug_5"
            };
            // The same five roles in the same order as Pz3.
            tree.CrewPrimary = new CrewRoles[5]
            {
                CrewRoles.Commander, CrewRoles.Gunner, CrewRoles.Driver,
                CrewRoles.RadioOperator, CrewRoles.Loader,
            };
            // Seven pairs, one for each non-stock module. Chains such as HL 157 P → HL 120 TRM →
            // HL 120 TR and FuG 12 → FuG 7 → FuG 5 end at Stock Ids.
            tree.Unlocks = new ItemUnlock[]{
                new ItemUnlock("germany:pz3_4:turret:pzkpfw_iv_turm_ausf_h", "germany:pz3_4:turret:pzkpfw_iv_turm_ausf_f"),
                new ItemUnlock("germany:engine:maybach_hl_120_trm", "germany:engine:maybach_hl_120_tr"),
                new ItemUnlock("germany:engine:maybach_hl_157_p", "germany:engine:maybach_hl_120_trm"),
                new ItemUnlock("germany:pz3_4:chassis:pzkpfw_iii_iv_ausf_b", "germany:pz3_4:chassis:pzkpfw_iii_iv"),
                new ItemUnlock("germany:radio:fug_7", "germany:radio:fug_5"),
                new ItemUnlock("germany:radio:fug_12", "germany:radio:fug_7"),
                new ItemUnlock("germany:gun:7_5_cm_kwk_40_l_48", "germany:gun:7_5_cm_kwk_40_l_43")
            };
            // A single follow-on vehicle, whose third argument is the upgraded turret Ausf. H Id,
            // just as the Pz3 entries use that tree's upgraded turret.
            tree.Next = new NextVehicle[]{
                new NextVehicle("germany:vk3601h", 28460, "germany:pz3_4:turret:pzkpfw_iv_turm_ausf_h")
            };
            return tree;
        }
    }
}
