/*
 * Holds the static research-tree catalog and its lookups. The first use of VehicleTrees runs
 * Build, which calls one builder per tree, such as MS1. Each builder fills a VehicleTree with hull
 * data, module lists, the stock setup, crew roles, module unlock edges and the Next edges to
 * follow-up vehicles. The resulting list is indexed by VehicleId for Find, while ParentsOf and
 * FindItem scan every tree in Build order. Nothing in this class writes to the trees after they
 * are built.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TankBattles.Shared.Content
{
    /// <summary>
    /// Research trees: which tank leads to which. One entry per tree — the root is the vehicle every
    /// other tank in that tree is researched from, `Next` lists the directly researchable follow-ups
    /// and what each costs, and the node subtypes hold the tank's modules and the stock setup it starts with.
    /// </summary>
    public static partial class VehicleTrees
    {
        /// <summary>All research trees.</summary>
        public static readonly IReadOnlyList<VehicleTree> All = Build();

        /// <summary>
        /// Must stay below All, because static fields in one file initialize in text order. If the
        /// two were swapped, All would still be null here, ToDictionary would throw and the type
        /// initializer would fail. ToDictionary also throws on a repeated VehicleId, so two trees
        /// with the same root id make every use of VehicleTrees fail with a
        /// TypeInitializationException. Find tests for null first because Dictionary.TryGetValue
        /// throws on a null key. Keys use the default ordinal, case-sensitive comparison, so
        /// "USSR:MS1" finds nothing.
        /// </summary>
        static readonly Dictionary<string, VehicleTree> ById = All.ToDictionary(t => t.VehicleId);

        /// <summary>The <see cref="VehicleTree"/> of a catalog vehicle, or null when it has none.</summary>
        public static VehicleTree Find(string vehicleId) =>
            vehicleId != null && ById.TryGetValue(vehicleId, out var tree) ? tree : null;

        /// <summary>Every (root, edge) where the given vehicle is researched from that root — its parents in the tree(s) (a tank can be the target of several trees).</summary>
        public static IEnumerable<(VehicleTree Tree, NextVehicle Edge)> ParentsOf(string vehicleId)
        {
            // Scans every tree's Next list and yields lazily in Build order. A vehicle that no
            // tree lists gives an empty sequence, and a tree that lists the same target twice
            // yields it twice. Example: ParentsOf("ussr:bt2") yields the MS-1 tree with its single
            // Next edge.
            foreach (var t in All) foreach (var n in t.Next) if (n.VehicleId == vehicleId) yield return (t, n);
        }

        /// <summary>Looks up any module node (turret/gun/engine/chassis/radio) in any tree.</summary>
        public static ItemDef FindItem(string itemId)
        {
            // Returns the first hit in Build order. Turret and chassis ids carry the tree's
            // vehicle id (ussr:ms1:...), but gun, engine and radio ids do not (ussr:gun:...). If
            // one of those ids is defined in several trees, the definition from the earliest tree
            // is the one returned, even if later copies have different stats.
            foreach (var t in All) { var i = t.Item(itemId); if (i != null) return i; }
            // An id that no tree knows gives null, but only after every tree has been searched.
            return null;
        }

        // --- the trees -----------------------------------------------------------------

        static VehicleTree[] Build() => new[] { MS1(), BT2(), BT7(), T28(), KV(), KV3(), IS(), IS3(), IS4(), IS7(), LTraktor(), Pz2(), Pz3A(), Pz3(), Pz3_4(), Pz4(), VK3601H(), Tiger(), Tiger2(), E75(), E100() };

        /// <summary>
        /// Builds the MS-1 tree. The ids used in Stock, Unlocks, Next and every GunMount refer to
        /// the module lists filled here. Renaming a module id therefore means changing it in all of
        /// those places.
        /// </summary>
        static VehicleTree MS1()
        {
            // BattleTierMin and BattleTierMax bound this vehicle's battle tiers to 1–2. Price and
            // RepairPerHp are both zero for this root.
            var v = new VehicleTree { VehicleId = "ussr:ms1", Price = 0, HullWeightKg = 2949, RepairPerHp = 0.0f, BattleTierMin = 1, BattleTierMax = 2 };
            // Mount values belong to the turret–gun pair, not to the gun. The 37 mm Hotchkiss
            // carries 96 rounds in the hexagonal turret but 104 in the modernized one. The 45 mm
            // mod. 1932 is listed only under the modernized turret, with 30° of elevation instead
            // of 25°. Each GunMount.Gun must match an Id in Guns below.
            v.Turrets = new TurretItem[]
                {
                new TurretItem { Id = "ussr:ms1:turret:ms_1_hexagonal", Name = "MS-1 hexagonal", Tier = 1, Xp = 0, Price = 0, WeightKg = 170, Hp = 90, TurretHp = 30f, TraverseDegS = 39f, ViewRangeM = 240f, ArmorFront = 18f, ArmorSide = 16f, ArmorRear = 16f, Guns = new GunMount[] { new GunMount { Gun = "ussr:gun:37_mm_hotchkiss", ReloadS = 2.5f, Dispersion100 = 0.54f, AimTimeS = 2.51f, Ammo = 96, ElevationDeg = 25f, DepressionDeg = 8f }, new GunMount { Gun = "ussr:gun:37_mm_b_3", ReloadS = 2.5f, Dispersion100 = 0.46f, AimTimeS = 2.51f, Ammo = 67, ElevationDeg = 25f, DepressionDeg = 8f }, new GunMount { Gun = "ussr:gun:20_mm_tnsh", ReloadS = 0.666f, Dispersion100 = 0.53f, AimTimeS = 1.94f, Ammo = 320, ElevationDeg = 25f, DepressionDeg = 8f }, new GunMount { Gun = "ussr:gun:23_mm_vja", ReloadS = 0.635f, Dispersion100 = 0.54f, AimTimeS = 1.94f, Ammo = 225, ElevationDeg = 25f, DepressionDeg = 8f } } },
                new TurretItem { Id = "ussr:ms1:turret:ms_1_modernized", Name = "MS-1 modernized", Tier = 2, Xp = 45, Price = 250, WeightKg = 240, Hp = 100, TurretHp = 40f, TraverseDegS = 35f, ViewRangeM = 280f, ArmorFront = 18f, ArmorSide = 16f, ArmorRear = 16f, Guns = new GunMount[] { new GunMount { Gun = "ussr:gun:37_mm_hotchkiss", ReloadS = 2.5f, Dispersion100 = 0.54f, AimTimeS = 2.51f, Ammo = 104, ElevationDeg = 25f, DepressionDeg = 8f }, new GunMount { Gun = "ussr:gun:37_mm_b_3", ReloadS = 2.5f, Dispersion100 = 0.46f, AimTimeS = 2.51f, Ammo = 80, ElevationDeg = 25f, DepressionDeg = 8f }, new GunMount { Gun = "ussr:gun:20_mm_tnsh", ReloadS = 0.666f, Dispersion100 = 0.53f, AimTimeS = 1.94f, Ammo = 360, ElevationDeg = 25f, DepressionDeg = 8f }, new GunMount { Gun = "ussr:gun:45_mm_mod_1932", ReloadS = 2.9f, Dispersion100 = 0.46f, AimTimeS = 2.51f, Ammo = 54, ElevationDeg = 30f, DepressionDeg = 8f }, new GunMount { Gun = "ussr:gun:23_mm_vja", ReloadS = 0.635f, Dispersion100 = 0.54f, AimTimeS = 1.94f, Ammo = 270, ElevationDeg = 25f, DepressionDeg = 8f } } } };
                // Holds gun-wide data and shell types. For every gun here the DefaultShare values
                // add up to 1 (Hotchkiss: 0.8 AP + 0.2 HE), and each Gold shell has a share of 0.
                // Pen100 equals Pen500 only for the HEAT and HE shells; every AP and APCR shell
                // has a lower Pen500.
                v.Guns = new GunItem[]
                {
                new GunItem {
                        // The modules with Xp = 0 are exactly the five named in Stock. The other
                        // stock modules cost nothing, but this stock gun has Price 1000.
                        Id = "ussr:gun:37_mm_hotchkiss", Name = "37 mm Hotchkiss", Tier = 1, Xp = 0, Price = 1000, WeightKg = 104,
                        CaliberMm = 37f, ModuleHp = 58f, ArmorMm = 10f,
                        ElevationSpeedDegS = 45f, TurretRotationFactor = 0.16f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
                        Shells = new TankBattles.Shared.Combat.ShellDef[] {
                            new TankBattles.Shared.Combat.ShellDef { Name = "37 mm Hotchkiss AP", Kind = TankBattles.Shared.Combat.ShellKind.AP, CaliberMm = 37f, Damage = 30f, DamageModules = 27f, Pen100 = 34f, Pen500 = 30f, Speed = 434f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = false, Price = 20, DefaultShare = 0.8f },
                            new TankBattles.Shared.Combat.ShellDef { Name = "37 mm Hotchkiss HEAT", Kind = TankBattles.Shared.Combat.ShellKind.HEAT, CaliberMm = 37f, Damage = 30f, DamageModules = 27f, Pen100 = 44f, Pen500 = 44f, Speed = 347.2f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = true, Price = 5, DefaultShare = 0f },
                            new TankBattles.Shared.Combat.ShellDef { Name = "37 mm Hotchkiss HE", Kind = TankBattles.Shared.Combat.ShellKind.HE, CaliberMm = 37f, Damage = 36f, DamageModules = 32f, Pen100 = 19f, Pen500 = 19f, Speed = 434f, MaxDistance = 720f, ExplosionRadius = 0.246f, Gold = false, Price = 18, DefaultShare = 0.2f }
                        }
                    },
                new GunItem {
                        Id = "ussr:gun:37_mm_b_3", Name = "37 mm B-3", Tier = 1, Xp = 30, Price = 1950, WeightKg = 77,
                        CaliberMm = 37f, ModuleHp = 26f, ArmorMm = 10f,
                        ElevationSpeedDegS = 50f, TurretRotationFactor = 0.16f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
                        Shells = new TankBattles.Shared.Combat.ShellDef[] {
                            new TankBattles.Shared.Combat.ShellDef { Name = "37 mm UBR-160", Kind = TankBattles.Shared.Combat.ShellKind.AP, CaliberMm = 37f, Damage = 36f, DamageModules = 50f, Pen100 = 34f, Pen500 = 29f, Speed = 536f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = false, Price = 8, DefaultShare = 1f },
                            new TankBattles.Shared.Combat.ShellDef { Name = "37 mm UBR-160P", Kind = TankBattles.Shared.Combat.ShellKind.APCR, CaliberMm = 37f, Damage = 36f, DamageModules = 50f, Pen100 = 64f, Pen500 = 32f, Speed = 670.4f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = true, Price = 2, DefaultShare = 0f },
                            new TankBattles.Shared.Combat.ShellDef { Name = "37 mm UOF-160", Kind = TankBattles.Shared.Combat.ShellKind.HE, CaliberMm = 37f, Damage = 40f, DamageModules = 50f, Pen100 = 19f, Pen500 = 19f, Speed = 536f, MaxDistance = 720f, ExplosionRadius = 0.25f, Gold = false, Price = 8, DefaultShare = 0f }
                        }
                    },
                new GunItem {
                        Id = "ussr:gun:20_mm_tnsh", Name = "20 mm TNSh", Tier = 1, Xp = 35, Price = 2380, WeightKg = 68,
                        CaliberMm = 20f, ModuleHp = 15f, ArmorMm = 10f,
                        ElevationSpeedDegS = 50f, TurretRotationFactor = 0.08f, AfterShotFactor = 1f, WhileGunDamagedFactor = 2f,
                        Shells = new TankBattles.Shared.Combat.ShellDef[] {
                            new TankBattles.Shared.Combat.ShellDef { Name = "20 mm BC-20", Kind = TankBattles.Shared.Combat.ShellKind.AP, CaliberMm = 20f, Damage = 10f, DamageModules = 20f, Pen100 = 25f, Pen500 = 12f, Speed = 653.6f, MaxDistance = 360f, ExplosionRadius = 0f, Gold = false, Price = 2, DefaultShare = 1f },
                            new TankBattles.Shared.Combat.ShellDef { Name = "20 mm UBR-20", Kind = TankBattles.Shared.Combat.ShellKind.APCR, CaliberMm = 20f, Damage = 10f, DamageModules = 20f, Pen100 = 39f, Pen500 = 11f, Speed = 816.8f, MaxDistance = 380f, ExplosionRadius = 0f, Gold = true, Price = 1, DefaultShare = 0f }
                        }
                    },
                new GunItem {
                        Id = "ussr:gun:45_mm_mod_1932", Name = "45 mm mod. 1932", Tier = 2, Xp = 40, Price = 2000, WeightKg = 240,
                        CaliberMm = 45f, ModuleHp = 30f, ArmorMm = 10f,
                        ElevationSpeedDegS = 50f, TurretRotationFactor = 0.16f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
                        Shells = new TankBattles.Shared.Combat.ShellDef[] {
                            new TankBattles.Shared.Combat.ShellDef { Name = "45 mm UBR-240A", Kind = TankBattles.Shared.Combat.ShellKind.AP, CaliberMm = 45f, Damage = 47f, DamageModules = 71f, Pen100 = 50f, Pen500 = 36f, Speed = 605.6f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = false, Price = 14, DefaultShare = 1f },
                            new TankBattles.Shared.Combat.ShellDef { Name = "45 mm UBR-240PA", Kind = TankBattles.Shared.Combat.ShellKind.APCR, CaliberMm = 45f, Damage = 47f, DamageModules = 71f, Pen100 = 84f, Pen500 = 45f, Speed = 764.8f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = true, Price = 2, DefaultShare = 0f },
                            new TankBattles.Shared.Combat.ShellDef { Name = "45 mm UOF-240A", Kind = TankBattles.Shared.Combat.ShellKind.HE, CaliberMm = 45f, Damage = 62f, DamageModules = 71f, Pen100 = 23f, Pen500 = 23f, Speed = 605.6f, MaxDistance = 720f, ExplosionRadius = 0.37f, Gold = false, Price = 14, DefaultShare = 0f }
                        }
                    },
                new GunItem {
                        Id = "ussr:gun:23_mm_vja", Name = "23 mm VJa", Tier = 2, Xp = 140, Price = 2750, WeightKg = 71,
                        CaliberMm = 23f, ModuleHp = 30f, ArmorMm = 10f,
                        ElevationSpeedDegS = 50f, TurretRotationFactor = 0.08f, AfterShotFactor = 1f, WhileGunDamagedFactor = 2f,
                        Shells = new TankBattles.Shared.Combat.ShellDef[] {
                            new TankBattles.Shared.Combat.ShellDef { Name = "23 mm BC-23", Kind = TankBattles.Shared.Combat.ShellKind.AP, CaliberMm = 23f, Damage = 12f, DamageModules = 30f, Pen100 = 32f, Pen500 = 13f, Speed = 724f, MaxDistance = 390f, ExplosionRadius = 0f, Gold = false, Price = 4, DefaultShare = 1f },
                            new TankBattles.Shared.Combat.ShellDef { Name = "23 mm UBR-23", Kind = TankBattles.Shared.Combat.ShellKind.APCR, CaliberMm = 23f, Damage = 12f, DamageModules = 30f, Pen100 = 42f, Pen500 = 13f, Speed = 904.8f, MaxDistance = 390f, ExplosionRadius = 0f, Gold = true, Price = 2, DefaultShare = 0f }
                        }
                    }
                };
                // Engine ids have no vehicle part, so FindItem returns whichever tree defines them
                // first. The AMO-3 weighs 920 kg, against 266 kg for the stock MS-1 engine.
                v.Engines = new EngineItem[]
                {
                new EngineItem { Id = "ussr:engine:ms_1", Name = "MS-1", Tier = 1, Xp = 0, Price = 0, WeightKg = 266, PowerHp = 43f, FireChance = 0.2f, ModuleHp = 25f, Petrol = true },
                new EngineItem { Id = "ussr:engine:gaz_m1", Name = "GAZ-M1", Tier = 1, Xp = 35, Price = 310, WeightKg = 215, PowerHp = 55f, FireChance = 0.2f, ModuleHp = 30f, Petrol = true },
                new EngineItem { Id = "ussr:engine:amo_3", Name = "AMO-3", Tier = 1, Xp = 40, Price = 340, WeightKg = 920, PowerHp = 70f, FireChance = 0.2f, ModuleHp = 35f, Petrol = true }
                };
                // Each chassis holds three TerrainResistance values; the T-18 lowers only the
                // second one, from 1.35 to 1.1. The stock hull and modules weigh 2949 + 170 + 104
                // + 266 + 1200 + 1 = 4690 kg, below the MS-1 chassis LoadLimitT of 4.89. The
                // heaviest mix (modernized turret, 45 mm gun, AMO-3 and 71-TK-1) reaches 2949 +
                // 240 + 240 + 920 + 1200 + 50 = 5599 kg, which is above 4.89 t and below the
                // T-18's 6.5 t.
                v.Chassis = new ChassisItem[]
                {
                new ChassisItem { Id = "ussr:ms1:chassis:ms_1", Name = "MS-1", Tier = 1, Xp = 0, Price = 0, WeightKg = 1200, LoadLimitT = 4.89f, TraverseDegS = 34f, TerrainResistance = new float[] { 1f, 1.35f, 1.95f }, BrakeForce = 35500f, MaxClimbDeg = 25f, MoveFactor = 0.42f, RotationFactor = 0.42f, TrackHp = 40f, TrackArmor = 5f },
                new ChassisItem { Id = "ussr:ms1:chassis:t_18", Name = "T-18", Tier = 2, Xp = 45, Price = 480, WeightKg = 1200, LoadLimitT = 6.5f, TraverseDegS = 38f, TerrainResistance = new float[] { 1f, 1.1f, 1.95f }, BrakeForce = 35500f, MaxClimbDeg = 25f, MoveFactor = 0.38f, RotationFactor = 0.38f, TrackHp = 50f, TrackArmor = 5f }
                };
                // Radio ids, like gun and engine ids, are not tied to this vehicle.
                v.Radios = new RadioItem[]
                {
                new RadioItem { Id = "ussr:radio:signal_flags", Name = "Signal Flags", Tier = 1, Xp = 0, Price = 0, WeightKg = 1, RangeM = 90f },
                new RadioItem { Id = "ussr:radio:71_tk_1", Name = "71-TK-1", Tier = 2, Xp = 30, Price = 180, WeightKg = 50, RangeM = 265f }
                };
                // Every id here must name an item in the lists above, and each one is the Xp = 0
                // module of its kind.
                v.Stock = new VehicleSetup { Turret = "ussr:ms1:turret:ms_1_hexagonal", Gun = "ussr:gun:37_mm_hotchkiss", Engine = "ussr:engine:ms_1", Chassis = "ussr:ms1:chassis:ms_1", Radio = "ussr:radio:signal_flags" };
                // Lists two roles in seat order: Commander, then Driver.
                v.CrewPrimary = new TankBattles.Shared.Combat.CrewRoles[] { TankBattles.Shared.Combat.CrewRoles.Commander, TankBattles.Shared.Combat.CrewRoles.Driver };
                // Each ItemUnlock gives the unlocked item first and its source second. The five
                // stock modules appear only as sources, and each of the nine other modules appears
                // exactly once as a target. The guns form a chain, Hotchkiss → B-3 → TNSh → VJa,
                // but the 45 mm mod. 1932 is unlocked from the modernized turret, the only turret
                // that mounts it.
                v.Unlocks = new ItemUnlock[] { new ItemUnlock("ussr:ms1:turret:ms_1_modernized", "ussr:ms1:turret:ms_1_hexagonal"), new ItemUnlock("ussr:engine:gaz_m1", "ussr:engine:ms_1"), new ItemUnlock("ussr:engine:amo_3", "ussr:engine:gaz_m1"), new ItemUnlock("ussr:ms1:chassis:t_18", "ussr:ms1:chassis:ms_1"), new ItemUnlock("ussr:radio:71_tk_1", "ussr:radio:signal_flags"), new ItemUnlock("ussr:gun:37_mm_b_3", "ussr:gun:37_mm_hotchkiss"), new ItemUnlock("ussr:gun:20_mm_tnsh", "ussr:gun:37_mm_b_3"), new ItemUnlock("ussr:gun:45_mm_mod_1932", "ussr:ms1:turret:ms_1_modernized"), new ItemUnlock("ussr:gun:23_mm_vja", "ussr:gun:20_mm_tnsh") };
                // This is the one edge that ParentsOf("ussr:bt2") finds in this tree: BT-2 at a
                // cost of 120, tied to the modernized turret.
                v.Next = new NextVehicle[] {
                new NextVehicle("ussr:bt2", 120, "ussr:ms1:turret:ms_1_modernized") };
                return v;
        }
    }
}
