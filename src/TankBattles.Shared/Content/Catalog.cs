/*
 * Holds the fixed lists of vehicles and maps as immutable records, plus dictionaries keyed by id
 * that are built once from those lists when the class is first used. FindVehicle and FindMap
 * search these dictionaries and return null for a null or unknown id rather than throwing.
 */
using System.Collections.Generic;
using System.Linq;

namespace TankBattles.Shared.Content
{
    /// <summary>
    /// Описание машины в каталоге.
    /// </summary>
    public sealed class VehicleInfo
    {
        /// <summary>
        /// Catalog ids take the form "nation:name", such as "ussr:kv". The lookup dictionary uses
        /// this value as its key, so it must be unique across the whole list.
        /// </summary>
        public string Id { get; }
        public Nation Nation { get; }
        /// <summary>
        /// Catalog tiers run from 1 to 10. A nation can have more than one vehicle on the same
        /// tier: Germany has both "germany:pz3_4" and "germany:pz4" at tier 5.
        /// </summary>
        public int Tier { get; }
        public VehicleClass Class { get; }
        public string Name { get; }
        public string ShortName { get; }

        /// <summary>
        /// Does no validation, so null names or an out-of-range tier are stored unchanged.
        /// </summary>
        public VehicleInfo(string id, Nation nation, int tier, VehicleClass cls, string name, string shortName)
        {
            Id = id; Nation = nation; Tier = tier; Class = cls; Name = name; ShortName = shortName;
        }
    }

    public sealed class MapInfo
    {
        public string Id { get; }
        public string Name { get; }
        public int Size { get; }

        /// <summary>
        /// Map ids are used as dictionary keys in the same way as vehicle ids, so they must also be
        /// unique.
        /// </summary>
        public MapInfo(string id, string name, int size) { Id = id; Name = name; Size = size; }
    }

    /// <summary>Техника и карты игры. Один источник для сервера и клиента.</summary>
    public static class Catalog
    {
        // Состав техники по нациям и уровням.
        public static readonly IReadOnlyList<VehicleInfo> Vehicles = new[]
        {
            new VehicleInfo("ussr:ms1",      Nation.Ussr,    1, VehicleClass.LightTank,   "МС-1",      "МС-1"),
            new VehicleInfo("ussr:bt2",      Nation.Ussr,    2, VehicleClass.LightTank,   "БТ-2",      "БТ-2"),
            new VehicleInfo("ussr:bt7",      Nation.Ussr,    3, VehicleClass.LightTank,   "БТ-7",      "БТ-7"),
            new VehicleInfo("ussr:t28",      Nation.Ussr,    4, VehicleClass.MediumTank,  "Т-28",      "Т-28"),
            new VehicleInfo("ussr:kv",       Nation.Ussr,    5, VehicleClass.HeavyTank,   "КВ",        "КВ"),
            new VehicleInfo("ussr:kv3",      Nation.Ussr,    6, VehicleClass.HeavyTank,   "КВ-3",      "КВ-3"),
            new VehicleInfo("ussr:is",       Nation.Ussr,    7, VehicleClass.HeavyTank,   "ИС",        "ИС"),
            new VehicleInfo("ussr:is3",      Nation.Ussr,    8, VehicleClass.HeavyTank,   "ИС-3",      "ИС-3"),
            new VehicleInfo("ussr:is4",      Nation.Ussr,    9, VehicleClass.HeavyTank,   "ИС-4",      "ИС-4"),
            new VehicleInfo("ussr:is7",      Nation.Ussr,   10, VehicleClass.HeavyTank,   "ИС-7",      "ИС-7"),

            new VehicleInfo("germany:ltraktor", Nation.Germany, 1, VehicleClass.LightTank,  "Leichttraktor", "LTraktor"),
            new VehicleInfo("germany:pz2",      Nation.Germany, 2, VehicleClass.LightTank,  "Pz.Kpfw. II",   "Pz.II"),
            new VehicleInfo("germany:pz3a",     Nation.Germany, 3, VehicleClass.LightTank,  "Pz.Kpfw. III Ausf. A", "Pz.III A"),
            new VehicleInfo("germany:pz3",      Nation.Germany, 4, VehicleClass.MediumTank, "Pz.Kpfw. III",  "Pz.III"),
            new VehicleInfo("germany:pz3_4",    Nation.Germany, 5, VehicleClass.MediumTank, "Pz.Kpfw. III/IV", "Pz.III/IV"),
            new VehicleInfo("germany:pz4",      Nation.Germany, 5, VehicleClass.MediumTank, "Pz.Kpfw. IV",   "Pz.IV"),
            new VehicleInfo("germany:vk3601h",  Nation.Germany, 6, VehicleClass.MediumTank, "VK 36.01 (H)",  "VK 36.01 H"),
            new VehicleInfo("germany:tiger",    Nation.Germany, 7, VehicleClass.HeavyTank,  "Pz.Kpfw. VI Tiger", "Tiger"),
            new VehicleInfo("germany:tiger2",   Nation.Germany, 8, VehicleClass.HeavyTank,  "Pz.Kpfw. VIB Tiger II", "Tiger II"),
            new VehicleInfo("germany:e75",      Nation.Germany, 9, VehicleClass.HeavyTank,  "E-75",        "E-75"),
            new VehicleInfo("germany:e100",     Nation.Germany,10, VehicleClass.HeavyTank,  "E-100",       "E-100"),
        };

        public static readonly IReadOnlyList<MapInfo> Maps = new[]
        {
            new MapInfo("himmelsdorf", "Химмельсдорф",       700),
            new MapInfo("malinovka",   "Малиновка",        1000),
            new MapInfo("polygon",     "Полигон",           600),
        };

        /// <summary>Машины, выдаваемые бесплатно новому игроку. По одной каждой нации.</summary>
        public static readonly IReadOnlyList<string> StarterVehicles = new[]
        {
            "ussr:ms1", "germany:ltraktor",
        };

        /// <summary>
        /// Static field initializers run in the order they are written, so this must stay below
        /// Vehicles. If it came first, Vehicles would still be null here and the initializer would
        /// throw. ToDictionary also throws on a duplicate Id, which would make the whole Catalog
        /// type fail to initialize.
        /// </summary>
        static readonly Dictionary<string, VehicleInfo> VehicleById
            = Vehicles.ToDictionary(v => v.Id);
        /// <summary>
        /// Follows the same ordering and uniqueness rules as VehicleById, but applied to Maps.
        /// </summary>
        static readonly Dictionary<string, MapInfo> MapById
            = Maps.ToDictionary(m => m.Id);

        /// <summary>
        /// The null check comes first because Dictionary.TryGetValue throws on a null key. Matching
        /// uses the default case-sensitive string comparison: "ussr:kv" returns the tier-5 KV,
        /// while "USSR:KV" returns null.
        /// </summary>
        public static VehicleInfo FindVehicle(string id)
            => id != null && VehicleById.TryGetValue(id, out var v) ? v : null;
        /// <summary>
        /// Behaves like FindVehicle. For example, FindMap("polygon") returns the map with size 600,
        /// and FindMap(null) returns null.
        /// </summary>
        public static MapInfo FindMap(string id)
            => id != null && MapById.TryGetValue(id, out var m) ? m : null;
    }
}
