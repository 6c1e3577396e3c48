/*
 * Builds the catalogue entry for one vehicle as a single object: hull figures, then the turrets,
 * guns, engines, chassis and radios it can fit, its stock setup, crew, research links and
 * successor. Everything is tied together by string ids. Each GunMount names a GunItem id, and the
 * stock setup and every ItemUnlock pair name ids from the arrays built here. Turret and chassis
 * ids carry the vehicle prefix, while gun, engine and radio ids do not. The method takes no input
 * and touches no shared state, so every call constructs a new tree.
 */
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content
{
    public static partial class VehicleTrees
    {
        /// <summary>
        /// Returns a VehicleTree filled entirely from literals, set property by property on one
        /// object, so changing this vehicle means editing these values and keeping the ids that
        /// refer to each other in step.
        /// </summary>
        private static VehicleTree VK3601H()
        {
            // BattleTierMin and BattleTierMax give a range of 6 to 8, while the modules below
            // carry their own Tier values from 3 up to 9; the two are separate fields.
            // HullWeightKg is one part of the weight total traced at the stock chassis.
            var tree = new VehicleTree
            {
                VehicleId = "germany:vk3601h",
                Price = 935000,
                HullWeightKg = 20270,
                RepairPerHp = 7.19f,
                BattleTierMin = 6,
                BattleTierMax = 8
            };

            // There are two turrets, and each lists the guns it can carry as GunMount entries.
            // Handling values (reload, dispersion, aim time, ammo, elevation and depression) sit
            // on the mount rather than on the GunItem, so the same gun can be tuned per turret.
            // Here the three guns that both turrets share carry identical mount values on each.
            tree.Turrets = new[]
            {
            new TurretItem
            {
                // This is the stock turret, with Xp 0, as is every item named in the Stock setup
                // and no other item in this tree. It mounts three guns. The 7,5 cm L/70 and 8,8 cm
                // guns appear only on the larger turret.
                Id = "germany:vk3601h:turret:vk_3601_h_standardturm",
                Name = "VK-3601-(H)-Standardturm",
                Tier = 5,
                Xp = 0,
                Price = 9680,
                WeightKg = 3800,
                Hp = 760,
                TurretHp = 210,
                TraverseDegS = 42,
                ViewRangeM = 370,
                ArmorFront = 100,
                ArmorSide = 80,
                ArmorRear = 80,
                Guns = new[]
                {
                    new GunMount
                    {
                        // Each Gun string must equal an Id in tree.Guns, where the gun's shells
                        // and module figures are kept; a string that matches none leaves the mount
                        // referring to a gun this tree does not define.
                        Gun = "germany:gun:7_5_cm_kwk_40_l_48",
                        ReloadS = 4.3f,
                        Dispersion100 = 0.39f,
                        AimTimeS = 2.29f,
                        Ammo = 87,
                        ElevationDeg = 17,
                        DepressionDeg = 6
                    },
                    new GunMount
                    {
                        Gun = "germany:gun:10_5_cm_kwk_42_l_28",
                        ReloadS = 8.6f,
                        Dispersion100 = 0.55f,
                        AimTimeS = 2.29f,
                        Ammo = 42,
                        ElevationDeg = 17,
                        DepressionDeg = 6
                    },
                    new GunMount
                    {
                        Gun = "germany:gun:7_5_cm_kwk_41_l_58_konisch",
                        ReloadS = 5.1f,
                        Dispersion100 = 0.34f,
                        AimTimeS = 2.29f,
                        Ammo = 68,
                        ElevationDeg = 16,
                        DepressionDeg = 6
                    }
                }
            },
            new TurretItem
            {
                Id = "germany:vk3601h:turret:vk_3601_h_gro_turm",
                Name = "VK-3601-(H)-Großturm",
                Tier = 6,
                Xp = 4415,
                Price = 14560,
                WeightKg = 4600,
                Hp = 850,
                TurretHp = 300,
                TraverseDegS = 26,
                ViewRangeM = 370,
                ArmorFront = 100,
                ArmorSide = 80,
                ArmorRear = 80,
                Guns = new[]
                {
                    new GunMount
                    {
                        // The Großturm mounts five guns, a superset of the stock turret's three.
                        // Its TraverseDegS of 26 is lower than the stock turret's 42, while its
                        // Hp, TurretHp and WeightKg are all higher (850, 300, 4600 against 760,
                        // 210, 3800). Armour and view range are unchanged.
                        Gun = "germany:gun:7_5_cm_kwk_40_l_48",
                        ReloadS = 4.3f,
                        Dispersion100 = 0.39f,
                        AimTimeS = 2.29f,
                        Ammo = 87,
                        ElevationDeg = 17,
                        DepressionDeg = 6
                    },
                    new GunMount
                    {
                        Gun = "germany:gun:10_5_cm_kwk_42_l_28",
                        ReloadS = 8.6f,
                        Dispersion100 = 0.55f,
                        AimTimeS = 2.29f,
                        Ammo = 42,
                        ElevationDeg = 17,
                        DepressionDeg = 6
                    },
                    new GunMount
                    {
                        Gun = "germany:gun:7_5_cm_kwk_42_l_70",
                        ReloadS = 4.6f,
                        Dispersion100 = 0.35f,
                        AimTimeS = 2.29f,
                        Ammo = 55,
                        ElevationDeg = 17,
                        DepressionDeg = 6
                    },
                    new GunMount
                    {
                        Gun = "germany:gun:8_8_cm_kwk_36_l_56",
                        ReloadS = 7.4f,
                        Dispersion100 = 0.38f,
                        AimTimeS = 2.29f,
                        Ammo = 62,
                        ElevationDeg = 17,
                        DepressionDeg = 6
                    },
                    new GunMount
                    {
                        Gun = "germany:gun:7_5_cm_kwk_41_l_58_konisch",
                        ReloadS = 5.1f,
                        Dispersion100 = 0.34f,
                        AimTimeS = 2.29f,
                        Ammo = 68,
                        ElevationDeg = 16,
                        DepressionDeg = 6
                    }
                }
            }
        };

            // Five guns, each with its own shell list. Within every gun the AP shell carries
            // DefaultShare 0.8 and, where there is one, the HE shell carries 0.2. Shells flagged
            // Gold carry no DefaultShare, and only HE shells set ExplosionRadius. Pen100 and
            // Pen500 are equal for HE and HEAT and fall for AP and APCR, for example from 106 to
            // 96 for the first AP round.
            tree.Guns = new[]
            {
            new GunItem
            {
                // This is the stock gun. TurretRotationFactor, AfterShotFactor and
                // WhileGunDamagedFactor are the same on all five guns (0.16, 4 and 2). The guns
                // differ in price, weight, caliber, module figures, elevation speed and shells.
                Id = "germany:gun:7_5_cm_kwk_40_l_48",
                Name = "7,5 cm KwK 40 L/48",
                Tier = 5,
                Xp = 0,
                Price = 27380,
                WeightKg = 1520,
                CaliberMm = 75,
                ModuleHp = 120,
                ArmorMm = 20,
                ElevationSpeedDegS = 40,
                TurretRotationFactor = 0.16f,
                AfterShotFactor = 4,
                WhileGunDamagedFactor = 2,
                Shells = new[]
                {
                    new ShellDef
                    {
                        // On every shell in this tree, CaliberMm repeats the owning gun's
                        // CaliberMm (75, 105, 75, 88 and 75), so changing a gun's caliber means
                        // changing each of its shells as well.
                        Name = "75 mm Pzgr39",
                        Kind = ShellKind.AP,
                        CaliberMm = 75,
                        Damage = 110,
                        DamageModules = 100,
                        Pen100 = 106,
                        Pen500 = 96,
                        Speed = 632,
                        MaxDistance = 720,
                        Price = 46,
                        DefaultShare = 0.8f
                    },
                    new ShellDef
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
                        Gold = true,
                        Price = 5
                    },
                    new ShellDef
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
                        Price = 19,
                        DefaultShare = 0.2f
                    }
                }
            },
            new GunItem
            {
                Id = "germany:gun:10_5_cm_kwk_42_l_28",
                Name = "10,5 cm KwK 42 L/28",
                Tier = 5,
                Xp = 3800,
                Price = 28000,
                WeightKg = 2100,
                CaliberMm = 105,
                ModuleHp = 98,
                ArmorMm = 20,
                ElevationSpeedDegS = 45,
                TurretRotationFactor = 0.16f,
                AfterShotFactor = 4,
                WhileGunDamagedFactor = 2,
                Shells = new[]
                {
                    new ShellDef
                    {
                        // The 105 mm HEAT shell keeps its penetration of 150 at both Pen100 and
                        // Pen500, while the AP round falls from 64 to 56. The HE round has the
                        // highest Damage in the tree at 410 and the largest ExplosionRadius at
                        // 1.985.
                        Name = "10,5 cm KwK 42 L/28 AP",
                        Kind = ShellKind.AP,
                        CaliberMm = 105,
                        Damage = 350,
                        DamageModules = 315,
                        Pen100 = 64,
                        Pen500 = 56,
                        Speed = 480,
                        MaxDistance = 720,
                        Price = 650,
                        DefaultShare = 0.8f
                    },
                    new ShellDef
                    {
                        Name = "10,5 cm KwK 42 L/28 HEAT",
                        Kind = ShellKind.HEAT,
                        CaliberMm = 105,
                        Damage = 350,
                        DamageModules = 315,
                        Pen100 = 150,
                        Pen500 = 150,
                        Speed = 384,
                        MaxDistance = 720,
                        Gold = true,
                        Price = 10
                    },
                    new ShellDef
                    {
                        Name = "10,5 cm KwK 42 L/28 HE",
                        Kind = ShellKind.HE,
                        CaliberMm = 105,
                        Damage = 410,
                        DamageModules = 369,
                        Pen100 = 53,
                        Pen500 = 53,
                        Speed = 480,
                        MaxDistance = 720,
                        ExplosionRadius = 1.985f,
                        Price = 585,
                        DefaultShare = 0.2f
                    }
                }
            },
            new GunItem
            {
                Id = "germany:gun:7_5_cm_kwk_42_l_70",
                Name = "7,5 cm KwK 42 L/70",
                Tier = 6,
                Xp = 4600,
                Price = 53000,
                WeightKg = 1740,
                CaliberMm = 75,
                ModuleHp = 98,
                ArmorMm = 20,
                ElevationSpeedDegS = 45,
                TurretRotationFactor = 0.16f,
                AfterShotFactor = 4,
                WhileGunDamagedFactor = 2,
                Shells = new[]
                {
                    new ShellDef
                    {
                        // The L/70 APCR Speed of 637.5 is exactly 1.25 times the AP Speed of 510;
                        // the Konisch gun uses the same pair of speeds.
                        Name = "7,5 cm KwK 42 L/70 AP",
                        Kind = ShellKind.AP,
                        CaliberMm = 75,
                        Damage = 135,
                        DamageModules = 122,
                        Pen100 = 150,
                        Pen500 = 132,
                        Speed = 510,
                        MaxDistance = 720,
                        Price = 40,
                        DefaultShare = 0.8f
                    },
                    new ShellDef
                    {
                        Name = "7,5 cm KwK 42 L/70 APCR",
                        Kind = ShellKind.APCR,
                        CaliberMm = 75,
                        Damage = 135,
                        DamageModules = 122,
                        Pen100 = 194,
                        Pen500 = 146,
                        Speed = 637.5f,
                        MaxDistance = 720,
                        Gold = true,
                        Price = 5
                    },
                    new ShellDef
                    {
                        Name = "7,5 cm KwK 42 L/70 HE",
                        Kind = ShellKind.HE,
                        CaliberMm = 75,
                        Damage = 175,
                        DamageModules = 158,
                        Pen100 = 38,
                        Pen500 = 38,
                        Speed = 510,
                        MaxDistance = 720,
                        ExplosionRadius = 1.013f,
                        Price = 36,
                        DefaultShare = 0.2f
                    }
                }
            },
            new GunItem
            {
                Id = "germany:gun:8_8_cm_kwk_36_l_56",
                Name = "8,8 cm KwK 36 L/56",
                Tier = 7,
                Xp = 9500,
                Price = 66000,
                WeightKg = 2050,
                CaliberMm = 88,
                ModuleHp = 160,
                ArmorMm = 35,
                ElevationSpeedDegS = 40,
                TurretRotationFactor = 0.16f,
                AfterShotFactor = 4,
                WhileGunDamagedFactor = 2,
                Shells = new[]
                {
                    new ShellDef
                    {
                        // The 8,8 cm gun is the only one with ArmorMm 35 and ModuleHp 160, against
                        // 20 and at most 120 on the others. Its AP and HE shells share a Price of
                        // 252.
                        Name = "88 mm Pzgr39",
                        Kind = ShellKind.AP,
                        CaliberMm = 88,
                        Damage = 220,
                        DamageModules = 150,
                        Pen100 = 132,
                        Pen500 = 117,
                        Speed = 618.4f,
                        MaxDistance = 720,
                        Price = 252,
                        DefaultShare = 0.8f
                    },
                    new ShellDef
                    {
                        Name = "88 mm Pzgr.40",
                        Kind = ShellKind.APCR,
                        CaliberMm = 88,
                        Damage = 220,
                        DamageModules = 140,
                        Pen100 = 171,
                        Pen500 = 156,
                        Speed = 772.8f,
                        MaxDistance = 720,
                        Gold = true,
                        Price = 10
                    },
                    new ShellDef
                    {
                        Name = "88 mm Sprg.18",
                        Kind = ShellKind.HE,
                        CaliberMm = 88,
                        Damage = 270,
                        DamageModules = 130,
                        Pen100 = 44,
                        Pen500 = 44,
                        Speed = 618.4f,
                        MaxDistance = 720,
                        ExplosionRadius = 1.4f,
                        Price = 252,
                        DefaultShare = 0.2f
                    }
                }
            },
            new GunItem
            {
                Id = "germany:gun:7_5_cm_kwk_41_l_58_konisch",
                Name = "7,5 cm KwK 41 L/58 Konisch",
                Tier = 8,
                Xp = 1500,
                Price = 9150,
                WeightKg = 1620,
                CaliberMm = 75,
                ModuleHp = 98,
                ArmorMm = 20,
                ElevationSpeedDegS = 45,
                TurretRotationFactor = 0.16f,
                AfterShotFactor = 4,
                WhileGunDamagedFactor = 2,
                Shells = new[]
                {
                    new ShellDef
                    {
                        // The Konisch gun defines no HE shell, so its only DefaultShare is the AP
                        // round's 0.8. Its APCR Damage of 165 differs from its AP Damage of 65,
                        // whereas the other guns give AP and APCR the same Damage, for example 110
                        // and 110. It is Tier 8 with Xp 1500 and Price 9150.
                        Name = "7,5 cm KwK 41 L/58 Konisch AP",
                        Kind = ShellKind.AP,
                        CaliberMm = 75,
                        Damage = 65,
                        DamageModules = 58,
                        Pen100 = 167,
                        Pen500 = 147,
                        Speed = 510,
                        MaxDistance = 720,
                        Price = 40,
                        DefaultShare = 0.8f
                    },
                    new ShellDef
                    {
                        Name = "7,5 cm KwK 41 L/58 Konisch APCR",
                        Kind = ShellKind.APCR,
                        CaliberMm = 75,
                        Damage = 165,
                        DamageModules = 148,
                        Pen100 = 225,
                        Pen500 = 169,
                        Speed = 637.5f,
                        MaxDistance = 720,
                        Gold = true,
                        Price = 5
                    }
                }
            }
        };

            // Three engines, all with FireChance 0.2 and Petrol true. With each step in Tier,
            // PowerHp rises through 610, 650 and 750, and ModuleHp through 145, 200 and 260.
            tree.Engines = new[]
            {
            new EngineItem
            {
                // This is the stock engine, with Xp 0. The engine chain runs from HL 174 to HL 210
                // P 30 to HL 230 P 45, with one ItemUnlock for each step.
                Id = "germany:engine:maybach_hl_174",
                Name = "Maybach HL 174",
                Tier = 6,
                Xp = 0,
                Price = 26250,
                WeightKg = 670,
                PowerHp = 610,
                FireChance = 0.2f,
                ModuleHp = 145,
                Petrol = true
            },
            new EngineItem
            {
                Id = "germany:engine:maybach_hl_210_p_30",
                Name = "Maybach HL 210 P 30",
                Tier = 7,
                Xp = 11000,
                Price = 36000,
                WeightKg = 720,
                PowerHp = 650,
                FireChance = 0.2f,
                ModuleHp = 200,
                Petrol = true
            },
            new EngineItem
            {
                Id = "germany:engine:maybach_hl_230_p_45",
                Name = "Maybach HL 230 P 45",
                Tier = 8,
                Xp = 18800,
                Price = 55000,
                WeightKg = 750,
                PowerHp = 750,
                FireChance = 0.2f,
                ModuleHp = 260,
                Petrol = true
            }
        };

            // Two chassis share the same WeightKg, BrakeForce, MaxClimbDeg and TrackArmor.
            // TerrainResistance holds three factors for each chassis in the same order. Ausf. B
            // lowers the second and third factors (1.5 to 1.2 and 3 to 2.4) and leaves the first
            // at 1.
            tree.Chassis = new[]
            {
            new ChassisItem
            {
                // LoadLimitT is given in tonnes while every WeightKg is in kilograms. The stock
                // set adds up to 20270 + 3800 + 1520 + 670 + 13250 + 50 = 39,560 kg, or 39.56 t,
                // under this 41.8. The heaviest mix of modules (Großturm, 10,5 cm gun, HL 230, FuG
                // 12) reaches 41.12 t.
                Id = "germany:vk3601h:chassis:vk_3601_h_ketten",
                Name = "VK-3601-(H)-Ketten",
                Tier = 5,
                Xp = 0,
                Price = 9970,
                WeightKg = 13250,
                LoadLimitT = 41.8f,
                TraverseDegS = 24,
                TerrainResistance = new[] { 1f, 1.5f, 3f },
                BrakeForce = 37000,
                MaxClimbDeg = 25,
                MoveFactor = 0.25f,
                RotationFactor = 0.25f,
                TrackHp = 130,
                TrackArmor = 20
            },
            new ChassisItem
            {
                Id = "germany:vk3601h:chassis:vk_3601_h_ketten_ausf_b",
                Name = "VK-3601-(H)-Ketten Ausf. B",
                Tier = 6,
                Xp = 4935,
                Price = 15440,
                WeightKg = 13250,
                LoadLimitT = 42.9f,
                TraverseDegS = 27,
                TerrainResistance = new[] { 1f, 1.2f, 2.4f },
                BrakeForce = 37000,
                MaxClimbDeg = 25,
                MoveFactor = 0.23f,
                RotationFactor = 0.23f,
                TrackHp = 140,
                TrackArmor = 20
            }
        };

            // Three radios at Tier 3, 6 and 9, with RangeM 310, 415 and 710. Only FuG 5 is in the
            // Stock setup, and FuG 12's Tier 9 is above this vehicle's BattleTierMax of 8.
            tree.Radios = new[]
            {
            new RadioItem
            {
                Id = "germany:radio:fug_5",
                Name = "FuG 5",
                Tier = 3,
                Xp = 0,
                Price = 630,
                WeightKg = 50,
                RangeM = 310
            },
            new RadioItem
            {
                Id = "germany:radio:fug_7",
                Name = "FuG 7",
                Tier = 6,
                Xp = 1360,
                Price = 8160,
                WeightKg = 70,
                RangeM = 415
            },
            new RadioItem
            {
                Id = "germany:radio:fug_12",
                Name = "FuG 12",
                Tier = 9,
                Xp = 7200,
                Price = 43200,
                WeightKg = 150,
                RangeM = 710
            }
        };

            // Stock names one id for each module slot, and each must match an Id in the matching
            // array above. All five are the items with Xp 0.
            tree.Stock = new VehicleSetup
            {
                Turret = "germany:vk3601h:turret:vk_3601_h_standardturm",
                Gun = "germany:gun:7_5_cm_kwk_40_l_48",
                Engine = "germany:engine:maybach_hl_174",
                Chassis = "germany:vk3601h:chassis:vk_3601_h_ketten",
                Radio = "germany:radio:fug_5"
            };
            // Five crew roles in this order, with each role listed once.
            tree.CrewPrimary = new[] { CrewRoles.Commander, CrewRoles.Gunner, CrewRoles.Driver, CrewRoles.RadioOperator, CrewRoles.Loader };
            // Each ItemUnlock pairs two ids, and each of the ten non-stock modules appears as the
            // first id in exactly one pair. In every pair the second id is either a stock item or
            // an id that is first in an earlier pair, so the links form chains that start from the
            // Stock setup. Turret, engine, chassis and radio links stay within their own kind. The
            // L/70 and 8,8 cm guns hang off the Großturm, and the Konisch gun hangs off the 10,5
            // cm gun.
            tree.Unlocks = new[]
            {
            new ItemUnlock(
                "germany:vk3601h:turret:vk_3601_h_gro_turm",
                "germany:vk3601h:turret:vk_3601_h_standardturm"
            ),
            new ItemUnlock(
                "germany:engine:maybach_hl_210_p_30",
                "germany:engine:maybach_hl_174"
            ),
            new ItemUnlock(
                "germany:engine:maybach_hl_230_p_45",
                "germany:engine:maybach_hl_210_p_30"
            ),
            new ItemUnlock(
                "germany:vk3601h:chassis:vk_3601_h_ketten_ausf_b",
                "germany:vk3601h:chassis:vk_3601_h_ketten"
            ),
            new ItemUnlock(
                "germany:radio:fug_7",
                "germany:radio:fug_5"
            ),
            new ItemUnlock(
                "germany:radio:fug_12",
                "germany:radio:fug_7"
            ),
            new ItemUnlock(
                "germany:gun:10_5_cm_kwk_42_l_28",
                "germany:gun:7_5_cm_kwk_40_l_48"
            ),
            new ItemUnlock(
                "germany:gun:7_5_cm_kwk_42_l_70",
                "germany:vk3601h:turret:vk_3601_h_gro_turm"
            ),
            new ItemUnlock(
                "germany:gun:8_8_cm_kwk_36_l_56",
                "germany:vk3601h:turret:vk_3601_h_gro_turm"
            ),
            new ItemUnlock(
                "germany:gun:7_5_cm_kwk_41_l_58_konisch",
                "germany:gun:10_5_cm_kwk_42_l_28"
            )
        };
            // A single successor entry made of another vehicle id, a number and the Großturm id.
            // The Großturm id is also the second id in the unlock pairs for the L/70 and 8,8 cm
            // guns.
            tree.Next = new[] { new NextVehicle("germany:tiger", 45050, "germany:vk3601h:turret:vk_3601_h_gro_turm") };
            // The returned tree and all of its arrays are newly created on each call, so a caller
            // that changes them does not affect what later calls return.
            return tree;
        }
    }
}
