/*
 * Enumerations for game content: tree module types, nations, vehicle classes, equipment,
 * consumables and reasons a setup is refused. Many members are aliases. A member set equal to
 * another member takes that member's value, so both names compare equal and cannot be told apart
 * at run time.
 */
namespace TankBattles.Shared.Content
{
    /// <summary>Тип модуля дерева (порядок слотов <see cref="VehicleSetup.Slots"/>).</summary>
    public enum ItemType
    {
        /// <summary>
        /// Members without explicit values count up from 0 in the order they are written, so Gun is
        /// 0 and Radio is 4. Inserting or reordering a member shifts every later value.
        /// </summary>
        Gun,
        Turret,
        Engine,
        Chassis,
        Radio,
        /// <summary>
        /// Undercarriage is a second name for Chassis (value 3), not a sixth type.
        /// </summary>
        Undercarriage = Chassis,
    }

    /// <summary>Нация машины.</summary>
    public enum Nation
    {
        /// <summary>
        /// USSR has the same value 0 as Ussr, so both spellings parse and compare equal.
        /// </summary>
        Ussr = 0,
        Germany = 1,
        USSR = Ussr,
    }

    /// <summary>Класс машины.</summary>
    public enum VehicleClass
    {
        LightTank,
        MediumTank,
        HeavyTank,
        Spg,
        Light = LightTank,
        Lt = LightTank,
        Medium = MediumTank,
        Mt = MediumTank,
        Tank = MediumTank,
        Heavy = HeavyTank,
        Ht = HeavyTank,
    }

    /// <summary>Оборудование — в порядке каталога <see cref="Outfit.Equipment"/>.</summary>
    public enum EquipmentKind
    {
        /// <summary>
        /// CamoNet through Vents3 take the values 0 to 20 from their position.
        /// </summary>
        CamoNet,
        Binoculars,
        Toolbox,
        SpallLinerSmall,
        SpallLinerMedium,
        SpallLinerLarge,
        WetAmmoRack1,
        WetAmmoRack2,
        CycloneFilter,
        Co2Tanks,
        EnhancedSuspension,
        RammerMedium,
        RammerLarge,
        GunLayingDrive,
        StabilizerMk1,
        StabilizerMk2,
        CoatedOptics,
        Grousers,
        Vents1,
        Vents2,
        Vents3,
        /// <summary>
        /// Each alias takes the value of the member it names, so HuntsmanAuto is 11. A plain member
        /// written after an alias continues from that alias's value. After SpallLiner it would get
        /// 6, which is already WetAmmoRack1's value.
        /// </summary>
        HuntsmanAuto = RammerMedium,
        HuntsmanAutoLarge = RammerLarge,
        ErgonomicGuns = GunLayingDrive,
        EngineBooster = CycloneFilter,
        StowageEnlargingKit = WetAmmoRack1,
        StowageConvertingKit = WetAmmoRack2,
        FuelTankSafetyKit = Co2Tanks,
        TrackHardeningKit = EnhancedSuspension,
        ImprovedSuspension = EnhancedSuspension,
        ToolsAndDrill = Toolbox,
        AntiReflective = CoatedOptics,
        SplinterFreeLining = SpallLinerSmall,
        FreonGeneratorLining = SpallLinerMedium,
        SpallLiner = SpallLinerLarge,
    }

    /// <summary>Снаряжение — в порядке каталога <see cref="Outfit.Consumables"/>.</summary>
    public enum ConsumableKind
    {
        /// <summary>
        /// RepairKitSmall through Ration get the values 0 to 10. The aliases below only add names:
        /// Optics and Coldpack are both Fuel100 (6).
        /// </summary>
        RepairKitSmall,
        RepairKitLarge,
        FirstAidSmall,
        FirstAidLarge,
        ExtinguisherManual,
        ExtinguisherAuto,
        Fuel100,
        Fuel105,
        LendLeaseOil,
        SpeedGovernor,
        Ration,
        Optics = Fuel100,
        EnhancedCombatRation = Fuel105,
        LightningLoaderOptics = LendLeaseOil,
        DoubleRationPure = SpeedGovernor,
        AutoFireExtinguisher = ExtinguisherAuto,
        EnhancedRepairKit = RepairKitLarge,
        ChemicalProtection = FirstAidLarge,
        SmallRepair = RepairKitSmall,
        LargeRepair = RepairKitLarge,
        SmallFirstAid = FirstAidSmall,
        LargeFirstAid = FirstAidLarge,
        Extinguisher = ExtinguisherManual,
        ExtinguisherAutoStart = ExtinguisherAuto,
        Coldpack = Fuel100,
        Increased = Fuel105,
        ImprovedOil = LendLeaseOil,
        ImprovedGovernor = SpeedGovernor,
        CrewRation = Ration,
        RepairSlow = RepairKitSmall,
        RepairFast = RepairKitLarge,
        FirstAidSlow = FirstAidSmall,
        FirstAidFast = FirstAidLarge,
        BenzinSlow = Fuel100,
        BenzinFast = Fuel105,
        Oil = LendLeaseOil,
        Governor = SpeedGovernor,
    }

    /// <summary>Почему комплект модулей нельзя установить.</summary>
    public enum SetupProblem
    {
        /// <summary>
        /// None is 0, the value of an unset SetupProblem. Overlimit is the same value as Overweight
        /// (3).
        /// </summary>
        None = 0,
        UnknownItem,
        GunNotMountable,
        Overweight,
        Overlimit = Overweight,
    }
}
