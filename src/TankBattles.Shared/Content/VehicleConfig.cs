/*
 * Builds a tree tank's effective stats from its chosen modules, crew and outfit, and keeps module
 * setups consistent. Build first normalizes the setup so every slot holds a usable item. It then
 * reads turret, gun, mount, engine, chassis and radio values into a clone of the base definition,
 * scaling them by crew efficiency. ApplyOutfit then multiplies equipment, consumable and perk
 * bonuses on top. Normalize, Check, WithItems and Fit repair, validate and search setups, with
 * MassKg and LoadLimitKg deciding the weight limit; all methods are static and share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content
{
    public static class VehicleConfig
    {
        // ---------------------------------------------------------------- stock
        /// <summary>The catalog's installed equipment for a tree tank.</summary>
        public static VehicleDef Stock(string vehicleId)
        {
            var tree = VehicleTrees.Find(vehicleId);
            // A vehicle that is not in any tree gets its base definition unchanged, with no crew
            // or outfit applied.
            if (tree == null) return VehicleData.FindBase(vehicleId);
            return Build(vehicleId, tree.Stock, null);
        }
        /// <summary>
        /// Composes the fully-derived <see cref="VehicleDef"/> of a tree tank from
        /// its installed modules, then applies crew skills and perks on top.
        /// A null crew means a nominal (untrained) crew.
        /// </summary>
        public static VehicleDef Build(string vehicleId, VehicleSetup setup, CrewSkills crew)
        {
            var baseV = VehicleData.FindBase(vehicleId);
            var tree = VehicleTrees.Find(vehicleId);
            // Unknown or non-tree vehicles return the base value, which may be null, without crew
            // scaling.
            if (baseV == null || tree == null) return baseV;
            if (crew == null) crew = CrewSkills.Nominal;

            // Normalize replaces unknown ids with stock ones, which is why the item lookups below
            // are used without null checks.
            setup = Normalize(tree, setup);
            var turret = tree.Item<TurretItem>(setup.Turret);
            var gun = tree.Item<GunItem>(setup.Gun);
            // The mount holds the values that depend on the turret and gun pair: reload,
            // dispersion, aim time, ammo capacity and elevation limits.
            var mount = turret.Mount(gun.Id);
            var engine = tree.Item<EngineItem>(setup.Engine);
            var chassis = tree.Item<ChassisItem>(setup.Chassis);
            var radio = tree.Item<RadioItem>(setup.Radio);
            // Crew efficiencies multiply speeds and ranges and divide times; for example, a gunner
            // efficiency of 1.1 turns a 0.40 dispersion into about 0.364.
            float commander = CrewSkills.Eff(crew.Commander), gunner = CrewSkills.Eff(crew.Gunner);
            float driver = CrewSkills.Eff(crew.Driver), radioEff = CrewSkills.Eff(crew.Radio);
            float loader = CrewSkills.Eff(crew.Loader);

            // The arrays and sub-objects set below are new instances, so scaling them never edits
            // the catalog's base data or the module items.
            var d = baseV.Clone();
            d.Setup = setup;
            d.Crew = baseV.Crew;
            d.HpStock = turret.Hp;
            d.TurretHp = turret.TurretHp;
            // MassKg includes equipment weight and returns kilograms, so dividing by 1000 gives
            // tonnes.
            d.MassT = MassKg(tree, setup) / 1000f;
            d.EnginePowerHp = engine.PowerHp;
            d.HullTraverseDegS = chassis.TraverseDegS * driver;
            // A fresh array is needed because ApplyOutfit later scales its entries in place;
            // writing into the chassis item's array would corrupt the shared catalog.
            d.TerrainResistance = new float[chassis.TerrainResistance.Length];
            for (int i = 0; i < d.TerrainResistance.Length; i++)
                d.TerrainResistance[i] = chassis.TerrainResistance[i] / driver;
            d.BrakeForceN = chassis.BrakeForce;
            d.MaxClimbDeg = chassis.MaxClimbDeg;
            d.TurretTraverseDegS = turret.TraverseDegS * gunner;
            d.GunName = gun.Name; d.GunCaliberMm = gun.CaliberMm;
            d.GunElevationDeg = mount.ElevationDeg; d.GunDepressionDeg = mount.DepressionDeg;
            d.GunElevationSpeedDegS = gun.ElevationSpeedDegS;
            // Reload is divided by loader efficiency: an 8 s reload with efficiency 1.1 becomes
            // about 7.27 s.
            d.Gun = new GunDef
            {
                Name = gun.Name, ReloadS = mount.ReloadS / loader,
                Dispersion100 = mount.Dispersion100 / gunner, AimTimeS = mount.AimTimeS / gunner,
                Ammo = mount.Ammo, TurretRotationFactor = gun.TurretRotationFactor,
                AfterShotFactor = gun.AfterShotFactor,
                WhileGunDamagedFactor = gun.WhileGunDamagedFactor, Shells = gun.Shells,
            };
            d.ChassisMoveFactor = chassis.MoveFactor; d.ChassisRotationFactor = chassis.RotationFactor;
            var a = baseV.Armor;
            // Hull plates come from the base layout, while turret plates take the turret's
            // thickness at the base plate angles. The mantlet is the thicker of the base mantlet
            // and the turret front.
            d.Armor = new ArmorLayoutDef
            {
                UpperFront = a.UpperFront, LowerFront = a.LowerFront,
                Side = a.Side, SideLower = a.SideLower, Rear = a.Rear, Roof = a.Roof, Floor = a.Floor,
                TurretShape = a.TurretShape,
                TurretFront = new ArmorPlateSpec(turret.ArmorFront, a.TurretFront.AngleDeg),
                TurretSide = new ArmorPlateSpec(turret.ArmorSide, a.TurretSide.AngleDeg),
                TurretRear = turret.ArmorRear, TurretRoof = a.TurretRoof,
                Mantlet = Math.Max(a.Mantlet, turret.ArmorFront),
                GunArmor = gun.ArmorMm,
                Track = chassis.TrackArmor,
            };
            // Engine, track and gun health come from the installed items, while ammo rack and fuel
            // tank health stay at base values.
            var m = baseV.Modules;
            d.Modules = new ModuleHealthDef
            {
                Engine = engine.ModuleHp, EngineFireChance = engine.FireChance,
                AmmoRack = m.AmmoRack, FuelTank = m.FuelTank, Track = chassis.TrackHp,
                Gun = gun.ModuleHp,
            };
            // Commander efficiency scales view range, and radio operator efficiency scales radio
            // range.
            d.ViewRangeM = turret.ViewRangeM * commander;
            d.RadioRangeM = radio.RangeM * radioEff;
            d.CamoAtShot = CamoAtShot(gun.CaliberMm);
            d.Model = VehicleModels.For(vehicleId, turret.Id, gun.Id);
            // The key joins the vehicle, turret, gun and chassis ids with '|', for example
            // "id|turret|gun|chassis".
            d.ConfigKey = vehicleId + "|" + turret.Id + "|" + gun.Id + "|" + chassis.Id;
            d.CrewSkills = crew;
            // The outfit is applied last, so its multipliers act on values that are already
            // crew-scaled.
            ApplyOutfit(d, setup, crew);
            return d;
        }
        private static void ApplyOutfit(VehicleDef d, TankBattles.Shared.Content.VehicleSetup s, CrewSkills crew)
        {
            // Ids are reduced to kinds and unknown ids are skipped, so two items of the same kind
            // count once.
            var eq = new HashSet<EquipmentKind>();
            foreach (var id in s.Equipment ?? new string[0]) { var e = Outfit.FindEquipment(id); if (e != null) eq.Add(e.Kind); }
            var co = new HashSet<ConsumableKind>();
            foreach (var id in s.Consumables ?? new string[0]) { var c = Outfit.FindConsumable(id); if (c != null) co.Add(c.Kind); }
            var tr = new VehicleTraits();
            d.Traits = tr;

            // Power and traverse.
            float powerMul = 1f;
            // Fuel100 and LendLeaseOil share one 5% bonus. Fuel105 and the governor each add 10%,
            // and the bonuses multiply: all three give 1.05 × 1.1 × 1.1 ≈ 1.27.
            if (co.Contains(ConsumableKind.Fuel100) || co.Contains(ConsumableKind.LendLeaseOil)) powerMul *= 1.05f;
            if (co.Contains(ConsumableKind.Fuel105)) powerMul *= 1.1f;
            if (co.Contains(ConsumableKind.SpeedGovernor)) powerMul *= 1.1f;
            d.EnginePowerHp = d.EnginePowerHp * powerMul;
            // Only the fuel consumables raise turret traverse; the governor does not.
            if (co.Contains(ConsumableKind.Fuel100)) d.TurretTraverseDegS = d.TurretTraverseDegS * 1.05f;
            if (co.Contains(ConsumableKind.Fuel105)) d.TurretTraverseDegS = d.TurretTraverseDegS * 1.1f;
            // At S = 1, clutch braking raises hull traverse by 5%.
            d.HullTraverseDegS = d.HullTraverseDegS * (1f + 0.05f * crew.S("clutchBraking"));

            // Suspension and grousers.
            if (d.TerrainResistance.Length >= 3)
            {
                // Only entries 1 and 2 are reduced, and entry 0 is left alone. With S = 1 and
                // grousers, entry 1 becomes 0.975 × 0.952 ≈ 0.928 of its value.
                d.TerrainResistance[1] = d.TerrainResistance[1] * (1f - 0.025f * crew.S("offRoad")) * (eq.Contains(EquipmentKind.Grousers) ? 0.952f : 1f);
                d.TerrainResistance[2] = d.TerrainResistance[2] * (1f - 0.1f * crew.S("offRoad")) * (eq.Contains(EquipmentKind.Grousers) ? 0.909f : 1f);
            }
            // Either stabilizer gives the same 0.8 factor, applied to move, hull rotation and
            // turret rotation dispersion.
            float tune = eq.Contains(EquipmentKind.StabilizerMk1) || eq.Contains(EquipmentKind.StabilizerMk2) ? 0.8f : 1f;
            d.ChassisMoveFactor = d.ChassisMoveFactor * tune * (1f - 0.04f * crew.S("smoothRide"));
            d.ChassisRotationFactor = d.ChassisRotationFactor * tune;

            // Gunsight attachments, then the crew's gunnery.
            var g = d.Gun;
            // Rammers only count in their caliber band: medium for 45 to under 95 mm, large from
            // 95 mm. A 90 mm gun with only a large rammer gets no reload bonus.
            bool rammer = (eq.Contains(EquipmentKind.RammerMedium) && d.GunCaliberMm >= 45f && d.GunCaliberMm < 95f)
                         || (eq.Contains(EquipmentKind.RammerLarge) && d.GunCaliberMm >= 95f);
            // Dispersion and the after-shot factor pass through unchanged; the laying drive turns
            // a 2.2 s aim time into 2.0 s.
            d.Gun = new GunDef
            {
                Name = g.Name, Ammo = g.Ammo, Shells = g.Shells,
                Dispersion100 = g.Dispersion100, AfterShotFactor = g.AfterShotFactor,
                ReloadS = g.ReloadS * (rammer ? 0.9f : 1f),
                AimTimeS = g.AimTimeS / (eq.Contains(EquipmentKind.GunLayingDrive) ? 1.1f : 1f),
                TurretRotationFactor = g.TurretRotationFactor * tune * (1f - 0.075f * crew.S("snapShot")),
                WhileGunDamagedFactor = g.WhileGunDamagedFactor * (1f - 0.2f * crew.S("armorer")),
            };
            // The view bonuses add before multiplying: both skills at S = 1 plus coated optics
            // give ×1.15.
            d.ViewRangeM = d.ViewRangeM * (1f + 0.02f * crew.S("eagleEye") + 0.03f * crew.S("situationalAwareness")
                + (eq.Contains(EquipmentKind.CoatedOptics) ? 0.1f : 0f));
            d.RadioRangeM = d.RadioRangeM * (1f + 0.2f * crew.S("signalBoosting"));

            // Module health: boosters, maintenance and the fuel customs kit.
            var m = d.Modules;
            // Bonuses within a module multiply. A wet ammo rack with safe stowage gives 1.5 ×
            // 1.125 = 1.6875, and preventive maintenance with the automatic extinguisher cuts fire
            // chance to 0.675 of base.
            d.Modules = new ModuleHealthDef
            {
                Engine = m.Engine * (eq.Contains(EquipmentKind.CycloneFilter) ? 1.5f : 1f),
                EngineFireChance = m.EngineFireChance * (crew.Perk("preventiveMaintenance") ? 0.75f : 1f) * (co.Contains(ConsumableKind.ExtinguisherAuto) ? 0.9f : 1f),
                AmmoRack = m.AmmoRack * ((eq.Contains(EquipmentKind.WetAmmoRack1) || eq.Contains(EquipmentKind.WetAmmoRack2)) ? 1.5f : 1f) * (crew.Perk("safeStowage") ? 1.125f : 1f),
                FuelTank = m.FuelTank * (eq.Contains(EquipmentKind.Co2Tanks) ? 1.5f : 1f),
                Track = m.Track * (eq.Contains(EquipmentKind.EnhancedSuspension) ? 1.3f : 1f),
                Gun = m.Gun,
            };

            // Consumables, equipment and perks expressed as combat modifiers.
            tr.RepairSpeed = (1f + crew.S("repair"))
                * (eq.Contains(EquipmentKind.Toolbox) ? 1.25f : 1f)
                * (co.Contains(ConsumableKind.RepairKitLarge) ? 1.1f : 1f);
            tr.FireExtinguishSpeed = 1f + 0.8f * crew.S("firefighting");
            tr.CamoSkill = crew.Skill("camouflage");
            // Any non-null camo selection grants the same Outfit.CamoBonus.
            tr.CamoFactor = s.Camo != null ? 1f + Outfit.CamoBonus : 1f;
            tr.CamoNet = eq.Contains(EquipmentKind.CamoNet);
            tr.Binoculars = eq.Contains(EquipmentKind.Binoculars);
            tr.CoatedOptics = eq.Contains(EquipmentKind.CoatedOptics);
            tr.EagleEyeDamaged = 0.2f * crew.S("eagleEye");
            tr.JackOfAllTrades = 0.5f * crew.S("jackOfAllTrades");
            tr.SixthSense = crew.Perk("sixthSense");
            tr.Expert = crew.Perk("expert");
            tr.Deadeye = crew.Perk("deadeye") ? 0.03f : 0f;
            tr.DesignatedTarget = crew.Perk("designatedTarget");
            tr.ControlledImpact = 0.15f * crew.S("controlledImpact");
            tr.Relaying = 0.10f * crew.S("relaying");
            tr.LastDitch = crew.Perk("lastDitch");
            // Only whole hundreds of skill count: 100 gives 0.17, 99 gives 0 and 200 gives 0.34.
            // The 0.001 keeps a value just under a whole number from truncating down.
            tr.Intuition = 0.17f * (int)(crew.Skill("intuition") / 100f + 0.001f);
            tr.AdrenalineRush = crew.Perk("adrenalineRush");
            // Spall liners of every size give the same 1.15 factor.
            tr.SpallLiner = (eq.Contains(EquipmentKind.SpallLinerSmall) || eq.Contains(EquipmentKind.SpallLinerMedium) || eq.Contains(EquipmentKind.SpallLinerLarge)) ? 1.15f : 1f;
            tr.CrewProtection = co.Contains(ConsumableKind.FirstAidLarge) ? 0.95f : 1f;
            tr.AutoExtinguisher = co.Contains(ConsumableKind.ExtinguisherAuto);
        }

        // --------------------------------------------------------------- setup

        /// <summary>Fills junk/empty slots with the tank's stock item.</summary>
        public static VehicleSetup Normalize(VehicleTree tree, VehicleSetup setup)
        {
            // A null setup starts from stock, and the clone leaves the caller's setup untouched.
            var s = (setup ?? tree.Stock).Clone();
            if (tree.Item<TurretItem>(s.Turret) == null) s.Turret = tree.Stock.Turret;
            var turret = tree.Item<TurretItem>(s.Turret);
            // The gun is reset if it is unknown or cannot be mounted on the corrected turret. The
            // stock gun is preferred when it fits; otherwise the turret's first listed gun is
            // used.
            if (tree.Item<GunItem>(s.Gun) == null || turret.Mount(s.Gun) == null)
                s.Gun = turret.Mount(tree.Stock.Gun) != null ? tree.Stock.Gun : turret.Guns[0].Gun;
            if (tree.Item<EngineItem>(s.Engine) == null) s.Engine = tree.Stock.Engine;
            if (tree.Item<ChassisItem>(s.Chassis) == null) s.Chassis = tree.Stock.Chassis;
            if (tree.Item<RadioItem>(s.Radio) == null) s.Radio = tree.Stock.Radio;
            var gun = tree.Item<GunItem>(s.Gun);
            int capacity = turret.Mount(s.Gun).Ammo;
            // If catalog info is missing, every equipment and consumable id is rejected.
            var info = Catalog.FindVehicle(tree.VehicleId);
            // The kind selector runs only after the validity check passes, so FindEquipment is
            // non-null there.
            s.Equipment = NormalizeSlots(s.Equipment, id =>
            {
                var e = Outfit.FindEquipment(id);
                return e != null && info != null && e.Fits(info, gun.CaliberMm);
            }, id => Outfit.FindEquipment(id).Kind.ToString());
            s.Consumables = NormalizeSlots(s.Consumables, id =>
            {
                var c = Outfit.FindConsumable(id);
                return c != null && info != null && c.Fits(info);
            }, id => Outfit.FindConsumable(id).Kind.ToString());
            // The ammo loadout is reset when its length does not match the shells, when it exceeds
            // capacity or when it has a negative count; an underfilled loadout is kept.
            if (s.Ammo == null || s.Ammo.Length != gun.Shells.Length
                || Sum(s.Ammo) > capacity || Array.Exists(s.Ammo, x => x < 0))
                s.Ammo = DefaultAmmo(gun, capacity);
            return s;
        }

        /// <summary>
        /// Returns three slots, each at its original position. Entries past the third are dropped,
        /// and a later id of a kind already seen is cleared: for ["a", "b", "a2"], where a2 shares
        /// a's kind, the result is [a, b, null].
        /// </summary>
        private static string[] NormalizeSlots(string[] slots, Func<string, bool> valid, Func<string, string> kind)
        {
            var o = new string[3]; var kinds = new HashSet<string>();
            for (int i = 0; i < o.Length && slots != null && i < slots.Length; i++)
            {
                var id = slots[i];
                if (!string.IsNullOrEmpty(id) && valid(id) && kinds.Add(kind(id))) o[i] = id;
            }
            return o;
        }

        /// <summary>Decision order: unknown item → gun fit → mass.</summary>
        public static SetupProblem Check(VehicleTree tree, VehicleSetup s)
        {
            // Checks run in order, so an unknown item is reported before any mount or weight
            // problem.
            var turret = tree.Item<TurretItem>(s.Turret);
            if (turret == null || tree.Item<GunItem>(s.Gun) == null || tree.Item<EngineItem>(s.Engine) == null
             || tree.Item<ChassisItem>(s.Chassis) == null || tree.Item<RadioItem>(s.Radio) == null)
                return SetupProblem.UnknownItem;
            if (turret.Mount(s.Gun) == null) return SetupProblem.GunNotMountable;
            // The 0.5 kg tolerance absorbs float rounding in the mass sums.
            if (MassKg(tree, s) > LoadLimitKg(tree, s) + 0.5f) return SetupProblem.Overweight;
            return SetupProblem.None;
        }

        /// <summary>
        /// Returns a setup with the listed items installed first, then the
        /// requested item. When none of them is a gun and the resulting turret
        /// cannot mount the current gun, the stock gun (or the turret's first
        /// gun) is installed instead.
        /// </summary>
        public static VehicleSetup WithItems(VehicleTree tree, VehicleSetup current, string itemId,
            IEnumerable<string> with = null)
        {
            // Items are set by type in order, so the requested item is applied last and overrides
            // any item of the same type in the list; unknown ids are ignored.
            var s = Normalize(tree, current).Clone();
            foreach (var id in (with ?? Enumerable.Empty<string>()).Concat(new[] { itemId }))
            {
                var it = tree.Item(id);
                if (it != null) s.Set(it.Type, it.Id);
            }
            // When a gun is among the items, it is kept even if the turret cannot mount it, and
            // Check reports that case.
            if (!(with ?? Enumerable.Empty<string>()).Concat(new[] { itemId })
                .Any(id => { var it = tree.Item(id); return it != null && it.Type == ItemType.Gun; }))
            {
                var turret = tree.Item<TurretItem>(s.Turret);
                if (turret != null && turret.Mount(s.Gun) == null)
                    s.Gun = turret.Mount(tree.Stock.Gun) != null ? tree.Stock.Gun : turret.Guns[0].Gun;
            }
            return s;
        }

        /// <summary>
        /// Finds a valid setup that installs the requested item, trying the
        /// turrets and chassis it may need. Setups needing only owned items are
        /// preferred, then the fewest extra items, then the cheapest. Returns
        /// null when no combination passes <see cref="Check"/>.
        /// </summary>
        public static ModuleFit Fit(VehicleTree tree, VehicleSetup current, string itemId, Func<string, bool> available)
        {
            var item = tree.Item(itemId);
            if (item == null) return null;
            var s = Normalize(tree, current);
            // Turret candidates are the turret itself, every turret mounting the requested gun
            // with the current one first, or just the current turret.
            var turrets = item.Type == ItemType.Turret
                ? new[] { (TurretItem)item }
                : item.Type == ItemType.Gun ? tree.Turrets.Where(t => t.Mount(item.Id) != null).OrderBy(t => t.Id == s.Turret ? 0 : 1).ToArray()
                                            : new[] { tree.Item<TurretItem>(s.Turret) };
            var chassis = item.Type == ItemType.Chassis
                ? new[] { (ChassisItem)item }
                : tree.Chassis.OrderBy(c => c.Id == s.Chassis ? 0 : 1).ThenBy(c => c.LoadLimitT).ToArray();
            ModuleFit best = null;
            (int, int, long) bestKey = default;
            foreach (var turret in turrets)
                foreach (var ch in chassis)
                {
                    var extraItems = new List<string>();
                    // Only a turret or chassis that differs from the current one counts as an
                    // extra item.
                    if (item.Type != ItemType.Turret && turret.Id != s.Turret) extraItems.Add(turret.Id);
                    if (item.Type != ItemType.Chassis && ch.Id != s.Chassis) extraItems.Add(ch.Id);
                    var fitted = WithItems(tree, s, itemId, extraItems);
                    if (Check(tree, fitted) != SetupProblem.None) continue;
                    var ownedOnly = extraItems.All(available);
                    // Keys compare in order: owned-only, then extra count, then total price. With
                    // no extras All is true, so the key is (0, 0, 0), and an owned turret beats a
                    // cheaper unowned one. Because the comparison is strict, a tie keeps the
                    // earlier candidate.
                    var key = (ownedOnly ? 0 : 1, extraItems.Count, extraItems.Sum(id => (long)tree.Item(id).Price));
                    if (best == null || key.CompareTo(bestKey) < 0)
                    {
                        best = new ModuleFit { With = extraItems, Available = ownedOnly, Setup = fitted };
                        bestKey = key;
                    }
                }
            return best;
        }

        // -------------------------------------------------------- derivations

        public static float MassKg(VehicleTree tree, VehicleSetup s)
        {
            // An unknown id weighs 0.
            float W(string id) { var it = tree.Item(id); return it == null ? 0 : it.WeightKg; }
            float hull = tree.HullWeightKg + W(s.Turret) + W(s.Gun) + W(s.Engine) + W(s.Chassis) + W(s.Radio);
            float extra = 0;
            // Equipment weight is computed from the mass of the hull plus modules, before any
            // equipment is added.
            foreach (var id in s.Equipment ?? new string[0])
            { var e = Outfit.FindEquipment(id); if (e != null) extra += e.WeightFor(hull); }
            return hull + extra;
        }
        public static float LoadLimitKg(VehicleTree tree, VehicleSetup s)
        {
            // Enhanced suspension raises the limit by 10%: a 20 t chassis allows 22,000 kg.
            float kg = tree.Item<ChassisItem>(s.Chassis).LoadLimitT * 1000f;
            if (s.Equipment != null && s.Equipment.Any(id =>
            { var e = Outfit.FindEquipment(id); return e != null && e.Kind == EquipmentKind.EnhancedSuspension; }))
                kg *= 1.1f;
            return kg;
        }
        /// <summary>
        /// Non-gold shells split the capacity by share, rounding down, and the first non-gold shell
        /// gets the remainder. For capacity 10 and three equal shares, the result is 4, 3, 3. If
        /// all shells are gold, index 0 gets everything; no shells gives an empty array.
        /// </summary>
        public static int[] DefaultAmmo(GunItem gun, int capacity)
        {
            var sh = gun.Shells; var o = new int[sh.Length];
            float wsum = 0; foreach (var x in sh) if (!x.Gold) wsum += x.DefaultShare;
            int used = 0, main = Array.FindIndex(sh, x => !x.Gold);
            for (int i = 0; i < sh.Length; i++)
                if (!sh[i].Gold && wsum > 0) { o[i] = (int)Math.Floor(capacity * sh[i].DefaultShare / wsum); used += o[i]; }
            if (main < 0) main = 0;
            if (sh.Length > 0) o[main] += capacity - used;
            return o;
        }
        public static int Sum(int[] a) { int t = 0; foreach (var x in a) t += x; return t; }
        /// <summary>Camouflage kept when firing: the bigger the gun, the less.</summary>
        public static float CamoAtShot(float caliber)
        {
            // Bands are half-open: an 88 mm gun keeps 0.25 and a 90 mm gun keeps 0.18.
            if (caliber < 40f) return 0.45f;
            if (caliber < 60f) return 0.35f;
            if (caliber < 90f) return 0.25f;
            if (caliber < 110f) return 0.18f;
            return 0.12f;
        }
    }
}
