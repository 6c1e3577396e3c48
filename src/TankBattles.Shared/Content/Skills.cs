/*
 * Static catalogs of crew skills, equipment and consumables, each built once as a read-only list
 * when its class is first used. Each list is then indexed by Id into a private dictionary, so
 * lookups by string return the shared definition, or null. Eligibility lives on each definition as
 * a delegate. Equipment rules receive the vehicle and a gun calibre; consumable rules receive only
 * the vehicle. Static initializers run in textual order, so each list must stay declared above the
 * dictionary built from it. Small helpers supply camouflage prices, season display names and the
 * regional name of the ration consumable.
 */
using System.Collections.Generic;
using System.Linq;
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content;

/// <summary>
/// Навыки экипажа (wiki.wargaming.net/en/Crew). Тренировка — 0…100%.
/// Базовые навыки (repair, camouflage, firefighting, brothersInArms) — без
/// привязки к роли; остальные действуют только у бойца своей роли.
/// </summary>
public sealed class SkillDef
{
    /// <summary>
    /// Key for the ById index and the value passed to Skills.Find. It must be non-null and unique
    /// across Skills.All, because ToDictionary throws on a null or repeated key.
    /// </summary>
    public string Id;
    public string Name;
    /// <summary>
    /// Left at CrewRoles.None, the skill counts as basic: Skills.Available then accepts it for any
    /// role. Otherwise Available accepts it only when the role matches exactly.
    /// </summary>
    public CrewRoles Role;   // кем нужно быть, чтобы действовать
    public bool Perk;
    public string Effect;
}

/// <summary>
/// Crew skill registry. The string constants are the canonical ids, All is the definition list, and
/// Find resolves an id back to its shared SkillDef instance.
/// </summary>
public static class Skills
{
    /// <summary>
    /// These constants are the Id values used in All. Callers passing them to Find get a match; any
    /// other spelling or casing returns null.
    /// </summary>
    public const string Repair = "repair";
    public const string Camouflage = "camouflage";
    public const string Firefighting = "firefighting";
    public const string BrothersInArms = "brothersInArms";
    public const string Mentor = "mentor";
    public const string JackOfAllTrades = "jackOfAllTrades";
    public const string EagleEye = "eagleEye";
    public const string SixthSense = "sixthSense";
    public const string Expert = "expert";
    public const string Armorer = "armorer";
    public const string SnapShot = "snapShot";
    public const string Deadeye = "deadeye";
    public const string DesignatedTarget = "designatedTarget";
    public const string ClutchBraking = "clutchBraking";
    public const string OffRoad = "offRoad";
    public const string SmoothRide = "smoothRide";
    public const string ControlledImpact = "controlledImpact";
    public const string PreventiveMaintenance = "preventiveMaintenance";
    public const string SignalBoosting = "signalBoosting";
    public const string SituationalAwareness = "situationalAwareness";
    public const string Relaying = "relaying";
    public const string LastDitch = "lastDitch";
    public const string SafeStowage = "safeStowage";
    public const string Intuition = "intuition";
    public const string AdrenalineRush = "adrenalineRush";

    /// <summary>
    /// The null check must come first, because Dictionary.TryGetValue throws on a null key. An
    /// unknown id also returns null. Matching uses the dictionary's default ordinal comparer, so
    /// "Repair" does not find "repair".
    /// </summary>
    public static SkillDef Find(string id) =>
        id != null && ById.TryGetValue(id, out var s) ? s : null;

    /// <summary>Доступен ли навык экипажу этой роли по идее WoT.</summary>
    public static bool Available(SkillDef s, CrewRoles role) =>
        s.Role == CrewRoles.None || s.Role == role;

    // Порядок условен (UI): базовые (без роли) — первыми, далее — по ролям.
    public static readonly IReadOnlyList<SkillDef> All = new SkillDef[]
    {
        new() { Id = Repair, Name = "Ремонт", Effect =
            "до +100% к скорости ремонта модулей (среднее по экипажу)" },
        new() { Id = Camouflage, Name = "Маскировка", Effect =
            "до +100% к базовой маскировке машины (среднее по экипажу)" },
        new() { Id = Firefighting, Name = "Пожаротушение", Effect =
            "до +80% к скорости тушения (среднее по экипажу)" },
        new() { Id = BrothersInArms, Name = "Боевое братство", Perk = true, Effect =
            "+5% к специальности и общим умениям, если навык у всего экипажа" },
        new() { Id = Mentor, Name = "Наставник", Role = CrewRoles.Commander, Effect =
            "до +10% опыта остальному экипажу" },
        new() { Id = JackOfAllTrades, Name = "Мастер на все руки", Role = CrewRoles.Commander, Effect =
            "заменяет выбывших: до 50% их уровня" },
        new() { Id = EagleEye, Name = "Орлиный глаз", Role = CrewRoles.Commander, Effect =
            "+2% к обзору, при повреждённых приборах наблюдения +20%" },
        new() { Id = SixthSense, Name = "Шестое чувство", Role = CrewRoles.Commander, Perk = true, Effect =
            "лампа «вас обнаружили» через 3 с после засвета" },
        new() { Id = Expert, Name = "Эксперт", Role = CrewRoles.Commander, Perk = true, Effect =
            "повреждения цели после 4 с прицеливания" },
        new() { Id = Armorer, Name = "Мастер-оружейник", Role = CrewRoles.Gunner, Effect =
            "до −20% к разбросу повреждённого орудия" },
        new() { Id = SnapShot, Name = "Плавный поворот башни", Role = CrewRoles.Gunner, Effect =
            "до −7.5% к разбросу при повороте башни" },
        new() { Id = Deadeye, Name = "Снайпер", Role = CrewRoles.Gunner, Perk = true, Effect =
            "+3% к шансу крита модулей и экипажа (не ОФ)" },
        new() { Id = DesignatedTarget, Name = "Злопамятный", Role = CrewRoles.Gunner, Perk = true, Effect =
            "цель в секторе 10° от прицела видна ещё 2 с" },
        new() { Id = ClutchBraking, Name = "Виртуоз", Role = CrewRoles.Driver, Effect =
            "до +5% к скорости поворота корпуса" },
        new() { Id = OffRoad, Name = "Король бездорожья", Role = CrewRoles.Driver, Effect =
            "до −10% сопротивления мягкого грунта, −2.5% среднего" },
        new() { Id = SmoothRide, Name = "Плавный ход", Role = CrewRoles.Driver, Effect =
            "до −4% к разбросу в движении" },
        new() { Id = ControlledImpact, Name = "Мастер тарана", Role = CrewRoles.Driver, Effect =
            "до +15% урона тараном врагу и −15% себе" },
        new() { Id = PreventiveMaintenance, Name = "Чистота и порядок", Role = CrewRoles.Driver, Perk = true, Effect =
            "−25% к шансу пожара двигателя" },
        new() { Id = SignalBoosting, Name = "Изобретатель", Role = CrewRoles.RadioOperator, Effect =
            "до +20% к дальности связи" },
        new() { Id = SituationalAwareness, Name = "Радиоперехват", Role = CrewRoles.RadioOperator, Effect =
            "до +3% к обзору" },
        new() { Id = Relaying, Name = "Ретранслятор", Role = CrewRoles.RadioOperator, Effect =
            "до +10% к дальности связи союзников в радиусе рации" },
        new() { Id = LastDitch, Name = "Из последних сил", Role = CrewRoles.RadioOperator, Perk = true, Effect =
            "уничтоженная машина ещё 2 с передаёт засвет" },
        new() { Id = SafeStowage, Name = "Бесконтактная боеукладка", Role = CrewRoles.Loader, Perk = true, Effect =
            "+12.5% к прочности боеукладки" },
        new() { Id = Intuition, Name = "Интуиция", Role = CrewRoles.Loader, Perk = true, Effect =
            "17% шанс мгновенной смены снаряда" },
        new() { Id = AdrenalineRush, Name = "Отчаянный", Role = CrewRoles.Loader, Perk = true, Effect =
            "−9.1% времени перезарядки при прочности ниже 10%" },
    };

    /// <summary>
    /// Built from All during type initialization, which works only because All is declared earlier
    /// in the class. A duplicate Id in All would throw here. That would surface as a
    /// TypeInitializationException on every later use of Skills.
    /// </summary>
    private static readonly Dictionary<string, SkillDef> ById =
        All.ToDictionary(s => s.Id);
}

/// <summary>
/// Equipment and consumable catalogs with id lookups, plus camouflage pricing and season helpers.
/// Both catalogs are read-only lists indexed by private dictionaries, declared after the lists for
/// initialization order.
/// </summary>
public static class Outfit
{
    public const int CamoCreditsDays = 30;
    /// <summary>
    /// Stored as a fraction, so 0.05 corresponds to the +5% the kit gives.
    /// </summary>
    public const float CamoBonus = 0.05f;   // Кит маскировки, wiki.wargaming.net/ru/Camouflage_kit_ru
    public const int DemountGold = 10;

    /// <summary>
    /// Fits takes the vehicle and a gun calibre in millimetres. Most rules read only one of the
    /// two. Spall liners overlap: a tier 2 heavy tank passes both the small rule (tier ≤ 3) and the
    /// large rule (any heavy). Wet ammo racks split cleanly at tier 6/7. Rammers split at 95: a 95
    /// mm gun fits only the large rammer, and a 44 mm gun fits neither. Stabilizers require tier ≥
    /// 8, split by heavy tank or not. Each vents class requires one vehicle class, so other classes
    /// match no vents. Only camoNet, binoculars and toolbox set Removable.
    /// </summary>
    public static readonly IReadOnlyList<EquipmentDef> Equipment = new EquipmentDef[]
    {
        new() { Id = "camoNet", Name = "Маскировочная сеть", Kind = EquipmentKind.CamoNet,
            Price = 100_000, WeightKg = 100, Removable = true,
            Effect = "+25% к маскировке, если корпус неподвижен 3 с", Fits = Any },
        new() { Id = "binoculars", Name = "Стереотруба", Kind = EquipmentKind.Binoculars,
            Price = 500_000, WeightKg = 50, Removable = true,
            Effect = "+25% к обзору, если корпус неподвижен 3 с", Fits = Any },
        new() { Id = "toolbox", Name = "Ящик с инструментами", Kind = EquipmentKind.Toolbox,
            Price = 500_000, WeightKg = 100, Removable = true,
            Effect = "+25% к скорости ремонта модулей", Fits = Any },
        new() { Id = "spallSmall", Name = "Противоосколочный подбой малый",
            Kind = EquipmentKind.SpallLinerSmall, Price = 50_000, WeightKg = 250,
            Effect = "+15% брони против разрыва ОФ и тарана",
            Fits = (v, _) => v.Class == VehicleClass.Spg || v.Tier <= 3 },
        new() { Id = "spallMedium", Name = "Противоосколочный подбой средний",
            Kind = EquipmentKind.SpallLinerMedium, Price = 200_000, WeightKg = 500,
            Effect = "+15% брони против разрыва ОФ и тарана",
            Fits = (v, _) => v.Class == VehicleClass.MediumTank && v.Tier > 3 },
        new() { Id = "spallLarge", Name = "Противоосколочный подбой большой",
            Kind = EquipmentKind.SpallLinerLarge, Price = 500_000, WeightKg = 1000,
            Effect = "+15% брони против разрыва ОФ и тарана",
            Fits = (v, _) => v.Class == VehicleClass.HeavyTank },
        new() { Id = "wetAmmo1", Name = "«Мокрая» боеукладка класс 1",
            Kind = EquipmentKind.WetAmmoRack1, Price = 200_000, WeightOfMass = 0.01f,
            Effect = "+50% к прочности боеукладки", Fits = (v, _) => v.Tier <= 6 },
        new() { Id = "wetAmmo2", Name = "«Мокрая» боеукладка класс 2",
            Kind = EquipmentKind.WetAmmoRack2, Price = 600_000, WeightOfMass = 0.01f,
            Effect = "+50% к прочности боеукладки", Fits = (v, _) => v.Tier >= 7 },
        new() { Id = "cyclone", Name = "Циклонный фильтр", Kind = EquipmentKind.CycloneFilter,
            Price = 500_000, WeightKg = 10,
            Effect = "+50% к прочности двигателя", Fits = (v, _) => v.Nation == Nation.Ussr },
        new() { Id = "co2", Name = "Заполнение баков CO₂", Kind = EquipmentKind.Co2Tanks,
            Price = 500_000, WeightKg = 50,
            Effect = "+50% к прочности топливных баков", Fits = (v, _) => v.Tier >= 6 },
        new() { Id = "suspension", Name = "Улучшенная ходовая", Kind = EquipmentKind.EnhancedSuspension,
            Price = 100_000, WeightKg = 0,
            Effect = "+10% к пределу нагрузки, +30% к прочности ходовой", Fits = Any },
        // spec-016 §11a: досылатели — калибровые ветки, как в WoT.
        new() { Id = "rammerMedium", Name = "Досылатель среднекалиберный", Kind = EquipmentKind.RammerMedium,
            Price = 200_000, WeightKg = 200,
            Effect = "−10% к времени перезарядки (орудия 45–95 мм)",
            Fits = (_, c) => c >= 45 && c < 95 },
        new() { Id = "rammerLarge", Name = "Досылатель крупнокалиберный", Kind = EquipmentKind.RammerLarge,
            Price = 500_000, WeightKg = 400,
            Effect = "−10% к времени перезарядки (орудия от 95 мм)",
            Fits = (_, c) => c >= 95 },
        new() { Id = "gld", Name = "Усиленные приводы наводки", Kind = EquipmentKind.GunLayingDrive,
            Price = 500_000, WeightKg = 100,
            Effect = "−9% к времени сведения", Fits = Any },
        new() { Id = "stabMk1", Name = "Стабилизатор вертикальной наводки Mk 1",
            Kind = EquipmentKind.StabilizerMk1, Price = 500_000, WeightKg = 100,
            Effect = "−20% к разбросу при движении и поворотах",
            Fits = (v, _) => v.Tier >= 8 && v.Class != VehicleClass.HeavyTank },
        new() { Id = "stabMk2", Name = "Стабилизатор вертикальной наводки Mk 2",
            Kind = EquipmentKind.StabilizerMk2, Price = 600_000, WeightKg = 200,
            Effect = "−20% к разбросу при движении и поворотах",
            Fits = (v, _) => v.Tier >= 8 && v.Class == VehicleClass.HeavyTank },
        new() { Id = "optics", Name = "Просветлённая оптика", Kind = EquipmentKind.CoatedOptics,
            Price = 500_000, WeightKg = 0,
            Effect = "+10% к обзору", Fits = Any },
        new() { Id = "grousers", Name = "Дополнительные грунтозацепы", Kind = EquipmentKind.Grousers,
            Price = 250_000, WeightKg = 1000,
            Effect = "−9.1% сопротивления мягкого и −4.8% среднего грунта",
            Fits = (v, _) => v.Nation == Nation.Germany && v.Tier >= 4 },
        new() { Id = "vents1", Name = "Улучшенная вентиляция класс 1", Kind = EquipmentKind.Vents1,
            Price = 50_000, WeightKg = 100,
            Effect = "+5% к уровню всего экипажа",
            Fits = (v, _) => v.Class == VehicleClass.LightTank },
        new() { Id = "vents2", Name = "Улучшенная вентиляция класс 2", Kind = EquipmentKind.Vents2,
            Price = 150_000, WeightKg = 150,
            Effect = "+5% к уровню всего экипажа",
            Fits = (v, _) => v.Class == VehicleClass.MediumTank },
        new() { Id = "vents3", Name = "Улучшенная вентиляция класс 3", Kind = EquipmentKind.Vents3,
            Price = 600_000, WeightKg = 200,
            Effect = "+5% к уровню всего экипажа",
            Fits = (v, _) => v.Class == VehicleClass.HeavyTank },
    };

    /// <summary>
    /// Consumable Fits takes only the vehicle; the calibre matters only to equipment. The entries
    /// with Gold set all carry Price 50, while the rest cost 3 000 or 5 000. Both gasolines require
    /// Germany, and the lend-lease oil and speed governor require the USSR. The remaining seven fit
    /// any vehicle. The governor is the only entry with Permanent set. For the Ration entry, Name
    /// is bypassed by ConsumableName, which picks a per-nation label.
    /// </summary>
    public static readonly IReadOnlyList<ConsumableDef> Consumables = new ConsumableDef[]
    {
        new() { Id = "repairSmall", Name = "Малый ремкомплект", Kind = ConsumableKind.RepairKitSmall,
            Price = 3_000, Effect = "чинит повреждённый модуль (гусеницы — обе сразу)", Fits = _ => true },
        new() { Id = "repairLarge", Name = "Большой ремкомплект", Kind = ConsumableKind.RepairKitLarge,
            Price = 50, Gold = true, Effect = "чинит все модули; +10% к скорости ремонта до конца боя", Fits = _ => true },
        new() { Id = "aidSmall", Name = "Малая аптечка", Kind = ConsumableKind.FirstAidSmall,
            Price = 3_000, Effect = "лечит одного танкиста", Fits = _ => true },
        new() { Id = "aidLarge", Name = "Большая аптечка", Kind = ConsumableKind.FirstAidLarge,
            Price = 50, Gold = true, Effect = "лечит весь экипаж; −5% к шансу контузии до конца боя", Fits = _ => true },
        new() { Id = "extManual", Name = "Ручной огнетушитель", Kind = ConsumableKind.ExtinguisherManual,
            Price = 3_000, Effect = "тушит пожар", Fits = _ => true },
        new() { Id = "extAuto", Name = "Автоматический огнетушитель", Kind = ConsumableKind.ExtinguisherAuto,
            Price = 50, Gold = true, Passive = true, Effect = "тушит пожар сам через 0.5 с; −10% к шансу пожара", Fits = _ => true },
        new() { Id = "fuel100", Name = "100-октановый бензин", Kind = ConsumableKind.Fuel100,
            Price = 5_000, Passive = true, Effect = "+5% к мощности двигателя и скорости поворота башни", Fits = v => v.Nation == Nation.Germany },
        new() { Id = "fuel105", Name = "105-октановый бензин", Kind = ConsumableKind.Fuel105,
            Price = 50, Gold = true, Passive = true, Effect = "+10% к мощности двигателя и скорости поворота башни", Fits = v => v.Nation == Nation.Germany },
        new() { Id = "llOil", Name = "Ленд-лизное масло", Kind = ConsumableKind.LendLeaseOil,
            Price = 5_000, Passive = true, Effect = "+5% к мощности двигателя", Fits = v => v.Nation == Nation.Ussr },
        new() { Id = "governor", Name = "Подкрученный регулятор оборотов", Kind = ConsumableKind.SpeedGovernor,
            Price = 3_000, Passive = true, Permanent = true, Effect = "+10% к мощности двигателя (не расходуется)", Fits = v => v.Nation == Nation.Ussr },
        new() { Id = "ration", Name = "Доппаёк / Шоколад", Kind = ConsumableKind.Ration,
            Price = 50, Gold = true, Passive = true, Effect = "+10% к уровню всего экипажа на бой", Fits = _ => true },
    };

    /// <summary>
    /// Ignores both arguments. Its signature matches the equipment Fits delegate, so the list can
    /// assign it as a method group. That conversion does not depend on field initialization order,
    /// even though Any is declared below Equipment.
    /// </summary>
    private static bool Any(VehicleInfo v, float cal) => true;

    /// <summary>
    /// Initialized after Equipment in textual order, so the list is already populated. Repeated
    /// equipment ids would throw during Outfit's type initialization.
    /// </summary>
    private static readonly Dictionary<string, EquipmentDef> EqById =
        Equipment.ToDictionary(e => e.Id);

    /// <summary>
    /// A separate map from EqById, so an equipment item and a consumable could share an id without
    /// colliding. Within Consumables, ids must still be unique.
    /// </summary>
    private static readonly Dictionary<string, ConsumableDef> ConsById =
        Consumables.ToDictionary(c => c.Id);

    /// <summary>
    /// Returns null for a null or unknown id instead of throwing. The guard keeps TryGetValue from
    /// throwing ArgumentNullException. Matching is ordinal and case-sensitive.
    /// </summary>
    public static EquipmentDef FindEquipment(string id) =>
        id != null && EqById.TryGetValue(id, out var e) ? e : null;

    /// <summary>
    /// Same contract as FindEquipment, but looks only at the consumable catalog.
    /// </summary>
    public static ConsumableDef FindConsumable(string id) =>
        id != null && ConsById.TryGetValue(id, out var c) ? c : null;

    /// <summary>
    /// Only the Ration kind is renamed. Nation.Ussr gets "Доппаёк", and every other nation gets
    /// "Шоколад"; for example, Nation.Germany yields "Шоколад". Every other consumable returns its
    /// own Name for any nation. Passing a null definition throws, because c.Kind is read first.
    /// </summary>
    public static string ConsumableName(ConsumableDef c, Nation nation) =>
        c.Kind == ConsumableKind.Ration
            ? (nation != Nation.Ussr ? "Шоколад" : "Доппаёк")
            : c.Name;

    /// <summary>
    /// Season keys, each matching a case in SeasonName. MapSeason also returns one of these keys,
    /// "summer", for any map id.
    /// </summary>
    public static readonly string[] CamoSeasons = { "summer", "winter", "desert" };

    /// <summary>
    /// Unknown keys fall through to the discard arm and are returned unchanged, so "spring" yields
    /// "spring". A null season also matches the discard arm and comes back as null.
    /// </summary>
    public static string SeasonName(string season) => season switch
    {
        "summer" => "Летний",
        "winter" => "Зимний",
        "desert" => "Пустынный",
        _ => season,
    };

    /// <summary>Цена камуфляжа: 25 золота × уровень или 2 500 кредитов × уровень.</summary>
    public static int CamoGold(int tier) => 25 * tier;
    /// <summary>
    /// Price grows linearly with tier, with no table or cap. Tier 5 costs 12 500 credits here, or
    /// 125 gold through CamoGold. The two prices stay in a fixed 100:1 ratio at every tier.
    /// </summary>
    public static int CamoCredits(int tier) => 2_500 * tier;

    /// <summary>Сезон карты — лето.</summary>
    public static string MapSeason(string mapId) => "summer";
}
