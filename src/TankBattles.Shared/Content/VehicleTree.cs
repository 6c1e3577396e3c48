/*
 * Holds the static content of one vehicle's research tree. Module kinds share a common base, a
 * loadout names one module per slot plus ammo and outfit, and the tree owns the module arrays, the
 * unlock requirements and the follow-on vehicles. VehicleTree finds modules by id through a
 * dictionary it builds on the first lookup from all five arrays. The arrays must therefore be
 * filled before the first Item call, and ids must be unique across every module kind. VehicleSetup
 * maps an ItemType to its slot through Get and Set.
 */
using System.Collections.Generic;
using System.Linq;

namespace TankBattles.Shared.Content
{
    public abstract class ItemDef
    {
        public string Id;
        public string Name;
        public int Tier;
        public int Xp;
        public int Price;
        public int WeightKg;

        /// <summary>
        /// Each subclass fixes this to its own kind, so a module's slot can be read from a base
        /// reference.
        /// </summary>
        public abstract ItemType Type { get; }
    }

    public sealed class GunItem : ItemDef
    {
        public float CaliberMm;
        public float ModuleHp;
        public float ArmorMm;
        public float ElevationSpeedDegS;
        public float TurretRotationFactor;
        public float AfterShotFactor;
        public float WhileGunDamagedFactor;
        public Combat.ShellDef[] Shells;

        public override ItemType Type => ItemType.Gun;
    }

    /// <summary>
    /// Per-turret settings for one gun, matched to a GunItem by the id in Gun, so the same gun can
    /// have different reload, aim and arcs on different turrets.
    /// </summary>
    public sealed class GunMount
    {
        public string Gun;
        public float ReloadS;
        public float Dispersion100;
        public float AimTimeS;
        public int Ammo;
        public float ElevationDeg;
        public float DepressionDeg;
    }

    public sealed class TurretItem : ItemDef
    {
        public int Hp;
        public float TurretHp;
        public float TraverseDegS;
        public float ViewRangeM;
        public float ArmorFront;
        public float ArmorSide;
        public float ArmorRear;
        public GunMount[] Guns;

        public override ItemType Type => ItemType.Turret;

        /// <summary>
        /// Linear search that returns the first mount whose Gun equals gunId, or null when this
        /// turret has no mount for that gun; Guns must not be null.
        /// </summary>
        public GunMount Mount(string gunId)
        {
            foreach (var mount in Guns)
                if (mount.Gun == gunId) return mount;
            return null;
        }
    }

    public sealed class EngineItem : ItemDef
    {
        public float PowerHp;
        public float FireChance;
        public float ModuleHp;
        public bool Petrol;

        public override ItemType Type => ItemType.Engine;
    }

    public sealed class ChassisItem : ItemDef
    {
        public float LoadLimitT;
        public float TraverseDegS;
        public float[] TerrainResistance;
        public float BrakeForce;
        public float MaxClimbDeg;
        public float MoveFactor;
        public float RotationFactor;
        public float TrackHp;
        public float TrackArmor;

        public override ItemType Type => ItemType.Chassis;
    }

    public sealed class RadioItem : ItemDef
    {
        public float RangeM;

        public override ItemType Type => ItemType.Radio;
    }

    /// <summary>
    /// Pairs a module id with the id held in Requires, which RequiredFor returns for that module.
    /// </summary>
    public readonly struct ItemUnlock
    {
        public readonly string Item;
        public readonly string Requires;

        public ItemUnlock(string item, string requires)
        {
            Item = item;
            Requires = requires;
        }
    }

    public readonly struct NextVehicle
    {
        public readonly string VehicleId;
        public readonly int Xp;
        public readonly string Via;

        public NextVehicle(string vehicleId, int xp, string via)
        {
            VehicleId = vehicleId;
            Xp = xp;
            Via = via;
        }
    }

    public sealed class VehicleSetup
    {
        public string Turret;
        public string Gun;
        public string Engine;
        public string Chassis;
        public string Radio;

        /// <summary>Боекомплект.</summary>
        public int[] Ammo;

        /// <summary>Оборудование, поставленное в бой.</summary>
        public string[] Equipment;

        /// <summary>Расходники.</summary>
        public string[] Consumables;

        /// <summary>Маскировка — один комплект на танк.</summary>
        public string Camo;

        /// <summary>Сколько слотов под оборудование и расходники в бою.</summary>
        public const int OutfitSlots = 3;

        /// <summary>
        /// Arrays are cloned so that editing ammo, equipment or consumables on the copy leaves the
        /// original untouched; null arrays stay null, and the slot strings are shared because
        /// strings are immutable.
        /// </summary>
        public VehicleSetup Clone() => new VehicleSetup
        {
            Turret = Turret, Gun = Gun, Engine = Engine, Chassis = Chassis, Radio = Radio,
            Ammo = Ammo == null ? null : (int[])Ammo.Clone(),
            Equipment = Equipment == null ? null : (string[])Equipment.Clone(),
            Consumables = Consumables == null ? null : (string[])Consumables.Clone(),
            Camo = Camo
        };

        /// <summary>
        /// Gun comes first here, unlike the field order, so loops over Slots visit the gun before
        /// the turret.
        /// </summary>
        public static readonly ItemType[] Slots =
        {
            ItemType.Gun, ItemType.Turret, ItemType.Engine, ItemType.Chassis, ItemType.Radio
        };

        /// <summary>
        /// Any type other than the four named cases, including Radio itself, reads the Radio slot.
        /// </summary>
        public string Get(ItemType type) => type switch
        {
            ItemType.Gun => Gun,
            ItemType.Turret => Turret,
            ItemType.Engine => Engine,
            ItemType.Chassis => Chassis,
            _ => Radio
        };

        /// <summary>
        /// Like Get, any type outside the four named cases writes Radio.
        /// </summary>
        public void Set(ItemType type, string id)
        {
            switch (type)
            {
                case ItemType.Gun: Gun = id; break;
                case ItemType.Turret: Turret = id; break;
                case ItemType.Engine: Engine = id; break;
                case ItemType.Chassis: Chassis = id; break;
                default: Radio = id; break;
            }
        }

        /// <summary>
        /// Only the five module ids are joined, in turret, gun, engine, chassis, radio order; ammo,
        /// equipment, consumables and camo are left out, so setups differing only there print the
        /// same.
        /// </summary>
        public override string ToString() => $"{Turret}|{Gun}|{Engine}|{Chassis}|{Radio}";
    }

    public sealed class VehicleTree
    {
        public string VehicleId;
        public int Price;
        public int HullWeightKg;
        public float RepairPerHp;
        public int BattleTierMin;
        public int BattleTierMax;
        public TurretItem[] Turrets;
        public GunItem[] Guns;
        public EngineItem[] Engines;
        public ChassisItem[] Chassis;
        public RadioItem[] Radios;
        public VehicleSetup Stock;

        /// <summary>Роли экипажа в стоковой компоновке (первичная квалификация).</summary>
        public Combat.CrewRoles[] CrewPrimary;

        public ItemUnlock[] Unlocks;
        public NextVehicle[] Next;

        /// <summary>
        /// Concatenates in turret, gun, engine, chassis, radio order; enumerating throws if any
        /// array is null.
        /// </summary>
        public IEnumerable<ItemDef> Items =>
            Turrets.Concat<ItemDef>(Guns).Concat(Engines).Concat(Chassis).Concat(Radios);

        private Dictionary<string, ItemDef> _items;

        public ItemDef Item(string id)
        {
            // Built once and then reused, so modules added to the arrays afterwards are not found;
            // ToDictionary throws if two modules share an id or an id is null.
            if (_items == null) _items = Items.ToDictionary(i => i.Id);
            // A null id returns null before the lookup, since the dictionary would throw on a null
            // key.
            return id != null && _items.TryGetValue(id, out var item) ? item : null;
        }

        /// <summary>
        /// Returns null both for an unknown id and for a kind mismatch, e.g. Item&lt;GunItem&gt;
        /// given a turret's id.
        /// </summary>
        public T Item<T>(string id) where T : ItemDef => Item(id) as T;

        public IEnumerable<ItemDef> ItemsOf(ItemType type) => type switch
        {
            ItemType.Gun => Guns,
            ItemType.Turret => Turrets,
            ItemType.Engine => Engines,
            ItemType.Chassis => Chassis,
            _ => Radios
        };

        /// <summary>
        /// Returns Requires of the first unlock naming itemId, or null when no unlock lists it;
        /// Unlocks must not be null.
        /// </summary>
        public string RequiredFor(string itemId)
        {
            foreach (var unlock in Unlocks)
                if (unlock.Item == itemId) return unlock.Requires;
            return null;
        }

        /// <summary>
        /// True when the id fills any of the stock's five module slots; a null id matches any stock
        /// slot left null.
        /// </summary>
        public bool IsStock(string itemId) =>
            Stock.Turret == itemId || Stock.Gun == itemId || Stock.Engine == itemId
            || Stock.Chassis == itemId || Stock.Radio == itemId;
    }
}
