/*
 * Holds the built-in tank catalogue and the lookups over it. Twenty-one factory methods, ten with
 * "ussr:" ids and eleven with "germany:" ids, each return one fully populated VehicleDef, and
 * Build collects them into the array that becomes Base when the class is first used. BaseById
 * indexes those built-in definitions. All asks VehicleConfig.Stock for each id and keeps the
 * built-in definition whenever that call returns null. ById indexes All, so Find answers with the
 * possibly replaced definition and FindBase with the built-in one; the static fields read each
 * other and must run in the order written.
 */
using System.Collections.Generic;
using System.Linq;
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content;

/// <summary>
/// The class keeps all of its state in the four readonly fields at the bottom, filled by the type
/// initializer on first use. Any exception while building them, such as a duplicate Id reaching
/// ToDictionary, surfaces as a TypeInitializationException from whichever member is touched first.
/// After that the class stays unusable for the rest of the process.
/// </summary>
public static class VehicleData
{
    /// <summary>
    /// The order here is the order of Base and of All, so All[0] is the MS1 definition and All[20]
    /// the E100 one. A factory that is not listed is never called and its vehicle cannot be found.
    /// Each factory runs once and builds its own GunDef, ShellDef, armour and array objects with
    /// new, so no two vehicles share an instance even when their numbers match. In every definition
    /// here the shell with Gold = true has DefaultShare 0.
    /// </summary>
    private static VehicleDef[] Build() => new[]
    {
        MS1(), BT2(), BT7(), T28(), KV(), KV3(), IS(), IS3(), IS4(), IS7(),
        LTraktor(), Pz2(), Pz3A(), Pz3(), Pz3_4(), Pz4(), VK3601H(), Tiger(), Tiger2(), E75(), E100(),
    };

    /// <summary>
    /// This is the lightest entry: MassT 4.69 against 43 hp gives about 9.2 hp per tonne, and 25
    /// module health for the engine is the lowest of the Soviet entries. The Crew array has only
    /// two entries, and the first ORs four roles into one flag value, so counting entries gives 2
    /// while counting roles gives 5. The gun block is repeated field for field in BT2 except Ammo,
    /// which is 96 here and 92 there. DefaultShare splits 0.8 AP, 0 HEAT and 0.2 HE, and CamoStill
    /// equals CamoMoving at 0.249.
    /// </summary>
    private static VehicleDef MS1() => new()
    {
        Id = "ussr:ms1", HpStock = 90, MassT = 4.69f,
        EnginePowerHp = 43f, MaxSpeedForwardKmh = 32f, MaxSpeedReverseKmh = 7f,
        HullTraverseDegS = 34f,
        TerrainResistance = new[] { 1.0f, 1.35f, 1.95f }, BrakeForceN = 35500f,
        MaxClimbDeg = 25f, Pivot = false, TurretTraverseDegS = 39f, TurretPositionFromNose = 0.4f,
        GunName = "37 mm Hotchkiss", GunCaliberMm = 37f, GunElevationDeg = 25f, GunDepressionDeg = 8f,
        GunElevationSpeedDegS = 45f,
        LengthM = 3.5f, WidthM = 1.76f, HeightM = 2.12f,
        ClearanceM = 0.315f, TrackWidthM = 0.3f,
        RoadWheels = 7, RoadWheelDiameterM = 0.3f, SprocketFront = false,
        TurretHp = 30f,
        Gun = new GunDef
        {
            Name = "37 mm Hotchkiss", ReloadS = 2.5f, Dispersion100 = 0.54f, AimTimeS = 2.51f, Ammo = 96,
            TurretRotationFactor = 0.16f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
            Shells = new[]
            {
                new ShellDef { Name = "37 mm Hotchkiss AP", Kind = ShellKind.AP, CaliberMm = 37f, Damage = 30f, DamageModules = 27f,
                    Pen100 = 34f, Pen500 = 30f, Speed = 434f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = false, DefaultShare = 0.8f },
                new ShellDef { Name = "37 mm Hotchkiss HEAT", Kind = ShellKind.HEAT, CaliberMm = 37f, Damage = 30f, DamageModules = 27f,
                    Pen100 = 44f, Pen500 = 44f, Speed = 347.2f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = true, DefaultShare = 0f },
                new ShellDef { Name = "37 mm Hotchkiss HE", Kind = ShellKind.HE, CaliberMm = 37f, Damage = 36f, DamageModules = 32f,
                    Pen100 = 19f, Pen500 = 19f, Speed = 434f, MaxDistance = 720f, ExplosionRadius = 0.246f, Gold = false, DefaultShare = 0.2f },
            },
        },
        ChassisMoveFactor = 0.42f, ChassisRotationFactor = 0.42f,
        Armor = new ArmorLayoutDef
        {
            UpperFront = new ArmorPlateSpec(18f, 20f), LowerFront = new ArmorPlateSpec(18f, 30f),
            Side = new ArmorPlateSpec(16f, 0f), SideLower = 16f, Rear = new ArmorPlateSpec(16f, 10f),
            Roof = 8f, Floor = 8f, TurretShape = TurretShape.Hex,
            TurretFront = new ArmorPlateSpec(18f, 0f), TurretSide = new ArmorPlateSpec(16f, 0f), TurretRear = 16f, TurretRoof = 8f,
            Mantlet = 18f, GunArmor = 10f, Track = 5f,
        },
        Modules = new ModuleHealthDef { Engine = 25f, EngineFireChance = 0.2f, AmmoRack = 70f, FuelTank = 100f, Track = 40f, Gun = 58f },
        Crew = new[] { CrewRoles.Commander | CrewRoles.Gunner | CrewRoles.RadioOperator | CrewRoles.Loader, CrewRoles.Driver },
        ViewRangeM = 240f, RadioRangeM = 90f,
        CamoStill = 0.249f, CamoMoving = 0.249f, CamoAtShot = 0.45f,
    };

    /// <summary>
    /// EnginePowerHp 400 on MassT 10.26 gives about 39 hp per tonne, roughly four times the MS1
    /// figure, with the same 37 mm gun numbers as MS1. UpperFront and LowerFront carry second
    /// arguments 72 and 60, the same pair BT7 uses. TurretFront's first argument is 26 and Mantlet
    /// repeats it. The three Crew entries combine Commander with RadioOperator and Gunner with
    /// Loader. RadioRangeM 265 is also the Pz2 value, and camouflage is the same whether still or
    /// moving (0.244).
    /// </summary>
    private static VehicleDef BT2() => new()
    {
        Id = "ussr:bt2", HpStock = 140, MassT = 10.26f,
        EnginePowerHp = 400f, MaxSpeedForwardKmh = 55f, MaxSpeedReverseKmh = 20f,
        HullTraverseDegS = 36f,
        TerrainResistance = new[] { 0.8f, 1.3f, 3.0f }, BrakeForceN = 34500f,
        MaxClimbDeg = 25f, Pivot = false, TurretTraverseDegS = 32f, TurretPositionFromNose = 0.37f,
        GunName = "37 mm Hotchkiss", GunCaliberMm = 37f, GunElevationDeg = 25f, GunDepressionDeg = 8f,
        GunElevationSpeedDegS = 45f,
        LengthM = 5.35f, WidthM = 2.23f, HeightM = 2.16f,
        ClearanceM = 0.35f, TrackWidthM = 0.26f,
        RoadWheels = 4, RoadWheelDiameterM = 0.82f, SprocketFront = false,
        TurretHp = 30f,
        Gun = new GunDef
        {
            Name = "37 mm Hotchkiss", ReloadS = 2.5f, Dispersion100 = 0.54f, AimTimeS = 2.51f, Ammo = 92,
            TurretRotationFactor = 0.16f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
            Shells = new[]
            {
                new ShellDef { Name = "37 mm Hotchkiss AP", Kind = ShellKind.AP, CaliberMm = 37f, Damage = 30f, DamageModules = 27f,
                    Pen100 = 34f, Pen500 = 30f, Speed = 434f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = false, DefaultShare = 0.8f },
                new ShellDef { Name = "37 mm Hotchkiss HEAT", Kind = ShellKind.HEAT, CaliberMm = 37f, Damage = 30f, DamageModules = 27f,
                    Pen100 = 44f, Pen500 = 44f, Speed = 347.2f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = true, DefaultShare = 0f },
                new ShellDef { Name = "37 mm Hotchkiss HE", Kind = ShellKind.HE, CaliberMm = 37f, Damage = 36f, DamageModules = 32f,
                    Pen100 = 19f, Pen500 = 19f, Speed = 434f, MaxDistance = 720f, ExplosionRadius = 0.246f, Gold = false, DefaultShare = 0.2f },
            },
        },
        ChassisMoveFactor = 0.30f, ChassisRotationFactor = 0.30f,
        Armor = new ArmorLayoutDef
        {
            UpperFront = new ArmorPlateSpec(15f, 72f), LowerFront = new ArmorPlateSpec(15f, 60f),
            Side = new ArmorPlateSpec(13f, 0f), SideLower = 13f, Rear = new ArmorPlateSpec(10f, 30f),
            Roof = 10f, Floor = 6f, TurretShape = TurretShape.Round,
            TurretFront = new ArmorPlateSpec(26f, 0f), TurretSide = new ArmorPlateSpec(13f, 0f), TurretRear = 13f, TurretRoof = 10f,
            Mantlet = 26f, GunArmor = 10f, Track = 6f,
        },
        Modules = new ModuleHealthDef { Engine = 85f, EngineFireChance = 0.2f, AmmoRack = 100f, FuelTank = 100f, Track = 50f, Gun = 66f },
        Crew = new[] { CrewRoles.Commander | CrewRoles.RadioOperator, CrewRoles.Driver, CrewRoles.Gunner | CrewRoles.Loader },
        ViewRangeM = 240f, RadioRangeM = 265f,
        CamoStill = 0.244f, CamoMoving = 0.244f, CamoAtShot = 0.45f,
    };

    /// <summary>
    /// This is the only definition whose AP shell has DefaultShare 1.0 and whose HE shell has 0, so
    /// the default shares put all of the load on AP. HullTraverseDegS 48 is the highest in the
    /// catalogue, and MaxSpeedForwardKmh 66 is second only to Pz3A's 68. Gun module health 32 is
    /// the lowest of all entries. TurretFront and TurretSide both take 18 as second argument,
    /// whereas BT2 uses 0 there. The APCR shell reaches Pen100 84 but falls to Pen500 45, a wider
    /// gap than the AP's 51 to 38.
    /// </summary>
    private static VehicleDef BT7() => new()
    {
        Id = "ussr:bt7", HpStock = 200, MassT = 14.11f,
        EnginePowerHp = 450f, MaxSpeedForwardKmh = 66f, MaxSpeedReverseKmh = 20f,
        HullTraverseDegS = 48f,
        TerrainResistance = new[] { 0.8f, 1.2f, 3.0f }, BrakeForceN = 31000f,
        MaxClimbDeg = 25f, Pivot = false, TurretTraverseDegS = 44f, TurretPositionFromNose = 0.37f,
        GunName = "45 mm 20K", GunCaliberMm = 45f, GunElevationDeg = 25f, GunDepressionDeg = 8f,
        GunElevationSpeedDegS = 50f,
        LengthM = 5.66f, WidthM = 2.29f, HeightM = 2.417f,
        ClearanceM = 0.4f, TrackWidthM = 0.26f,
        RoadWheels = 4, RoadWheelDiameterM = 0.83f, SprocketFront = false,
        TurretHp = 50f,
        Gun = new GunDef
        {
            Name = "45 mm 20K", ReloadS = 2.3f, Dispersion100 = 0.46f, AimTimeS = 1.9f, Ammo = 84,
            TurretRotationFactor = 0.16f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
            Shells = new[]
            {
                new ShellDef { Name = "45 mm UBR-240A", Kind = ShellKind.AP, CaliberMm = 45f, Damage = 47f, DamageModules = 71f,
                    Pen100 = 51f, Pen500 = 38f, Speed = 605.6f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = false, DefaultShare = 1.0f },
                new ShellDef { Name = "45 mm UBR-240PA", Kind = ShellKind.APCR, CaliberMm = 45f, Damage = 47f, DamageModules = 71f,
                    Pen100 = 84f, Pen500 = 45f, Speed = 756.8f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = true, DefaultShare = 0f },
                new ShellDef { Name = "45 mm UOF-240A", Kind = ShellKind.HE, CaliberMm = 45f, Damage = 62f, DamageModules = 71f,
                    Pen100 = 23f, Pen500 = 23f, Speed = 605.6f, MaxDistance = 720f, ExplosionRadius = 0.37f, Gold = false, DefaultShare = 0f },
            },
        },
        ChassisMoveFactor = 0.30f, ChassisRotationFactor = 0.30f,
        Armor = new ArmorLayoutDef
        {
            UpperFront = new ArmorPlateSpec(20f, 72f), LowerFront = new ArmorPlateSpec(20f, 60f),
            Side = new ArmorPlateSpec(15f, 0f), SideLower = 15f, Rear = new ArmorPlateSpec(13f, 30f),
            Roof = 10f, Floor = 6f, TurretShape = TurretShape.Round,
            TurretFront = new ArmorPlateSpec(20f, 18f), TurretSide = new ArmorPlateSpec(15f, 18f), TurretRear = 15f, TurretRoof = 10f,
            Mantlet = 20f, GunArmor = 10f, Track = 7f,
        },
        Modules = new ModuleHealthDef { Engine = 85f, EngineFireChance = 0.2f, AmmoRack = 100f, FuelTank = 100f, Track = 60f, Gun = 32f },
        Crew = new[] { CrewRoles.Commander | CrewRoles.RadioOperator, CrewRoles.Driver, CrewRoles.Gunner | CrewRoles.Loader },
        ViewRangeM = 260f, RadioRangeM = 300f,
        CamoStill = 0.218f, CamoMoving = 0.218f, CamoAtShot = 0.35f,
    };

    /// <summary>
    /// The Crew array has six entries and RadioOperator appears in two of them, so looking up a
    /// role can match more than one entry. MaxDistance is set per shell, not per gun: the AP shell
    /// stops at 390 while HEAT and HE reach 400. Those values are well below the 720 used by most
    /// other shells. The HEAT shell is the slowest here at 244 but keeps Pen100 and Pen500 both at
    /// 100. RoadWheels 12 matches only LTraktor. CamoMoving 0.103 is about three quarters of
    /// CamoStill 0.137, unlike the lighter entries above, where the two are equal.
    /// </summary>
    private static VehicleDef T28() => new()
    {
        Id = "ussr:t28", HpStock = 320, MassT = 16.04f,
        EnginePowerHp = 400f, MaxSpeedForwardKmh = 45f, MaxSpeedReverseKmh = 20f,
        HullTraverseDegS = 35f,
        TerrainResistance = new[] { 1.0f, 1.35f, 2.0f }, BrakeForceN = 34500f,
        MaxClimbDeg = 25f, Pivot = false, TurretTraverseDegS = 46f, TurretPositionFromNose = 0.42f,
        GunName = "76 mm KT-28", GunCaliberMm = 76f, GunElevationDeg = 25f, GunDepressionDeg = 6f,
        GunElevationSpeedDegS = 50f,
        LengthM = 7.4f, WidthM = 2.84f, HeightM = 2.625f,
        ClearanceM = 0.5f, TrackWidthM = 0.38f,
        RoadWheels = 12, RoadWheelDiameterM = 0.4f, SprocketFront = false,
        TurretHp = 80f,
        Gun = new GunDef
        {
            Name = "76 mm KT-28", ReloadS = 4.6f, Dispersion100 = 0.61f, AimTimeS = 2.29f, Ammo = 69,
            TurretRotationFactor = 0.16f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
            Shells = new[]
            {
                new ShellDef { Name = "76 mm UBR-354KA", Kind = ShellKind.AP, CaliberMm = 76f, Damage = 105f, DamageModules = 105f,
                    Pen100 = 37f, Pen500 = 31f, Speed = 304.8f, MaxDistance = 390f, ExplosionRadius = 0f, Gold = false, DefaultShare = 0.8f },
                new ShellDef { Name = "76 mm BP-354", Kind = ShellKind.HEAT, CaliberMm = 76f, Damage = 110f, DamageModules = 115f,
                    Pen100 = 100f, Pen500 = 100f, Speed = 244f, MaxDistance = 400f, ExplosionRadius = 0f, Gold = true, DefaultShare = 0f },
                new ShellDef { Name = "76 mm UOF-354K", Kind = ShellKind.HE, CaliberMm = 76f, Damage = 164f, DamageModules = 105f,
                    Pen100 = 38f, Pen500 = 38f, Speed = 304.8f, MaxDistance = 400f, ExplosionRadius = 0.92f, Gold = false, DefaultShare = 0.2f },
            },
        },
        ChassisMoveFactor = 0.25f, ChassisRotationFactor = 0.25f,
        Armor = new ArmorLayoutDef
        {
            UpperFront = new ArmorPlateSpec(30f, 30f), LowerFront = new ArmorPlateSpec(30f, 20f),
            Side = new ArmorPlateSpec(20f, 0f), SideLower = 20f, Rear = new ArmorPlateSpec(20f, 20f),
            Roof = 15f, Floor = 15f, TurretShape = TurretShape.Box,
            TurretFront = new ArmorPlateSpec(20f, 0f), TurretSide = new ArmorPlateSpec(20f, 0f), TurretRear = 20f, TurretRoof = 15f,
            Mantlet = 20f, GunArmor = 15f, Track = 20f,
        },
        Modules = new ModuleHealthDef { Engine = 85f, EngineFireChance = 0.2f, AmmoRack = 120f, FuelTank = 150f, Track = 70f, Gun = 60f },
        Crew = new[] { CrewRoles.Commander, CrewRoles.Gunner, CrewRoles.RadioOperator, CrewRoles.Driver, CrewRoles.Loader, CrewRoles.RadioOperator },
        ViewRangeM = 320f, RadioRangeM = 300f,
        CamoStill = 0.137f, CamoMoving = 0.103f, CamoAtShot = 0.25f,
    };

    /// <summary>
    /// MassT 47.41 against 500 hp gives about 10.5 hp per tonne, and HullTraverseDegS 18 is tied
    /// with E75 for the second slowest. UpperFront and LowerFront use non-round second arguments
    /// (31.33 and 21.18), as most heavy entries after this one do. Copy those values exactly when
    /// editing. Side's first argument equals SideLower at 75, and Mantlet equals TurretFront's
    /// first argument at 90. CamoMoving 0.04 is exactly half of CamoStill 0.08. Ammo 114 is the
    /// largest stock among guns above 37 mm.
    /// </summary>
    private static VehicleDef KV() => new()
    {
        Id = "ussr:kv", HpStock = 560, MassT = 47.41f,
        EnginePowerHp = 500f, MaxSpeedForwardKmh = 34f, MaxSpeedReverseKmh = 10f,
        HullTraverseDegS = 18f,
        TerrainResistance = new[] { 1.0f, 1.5f, 2.7f }, BrakeForceN = 37500f,
        MaxClimbDeg = 25f, Pivot = false, TurretTraverseDegS = 24f, TurretPositionFromNose = 0.43f,
        GunName = "76 mm ZiS-5", GunCaliberMm = 76f, GunElevationDeg = 25f, GunDepressionDeg = 7f,
        GunElevationSpeedDegS = 45f,
        LengthM = 6.675f, WidthM = 3.32f, HeightM = 2.71f,
        ClearanceM = 0.43f, TrackWidthM = 0.7f,
        RoadWheels = 6, RoadWheelDiameterM = 0.6f, SprocketFront = false,
        TurretHp = 190f,
        Gun = new GunDef
        {
            Name = "76 mm ZiS-5", ReloadS = 4f, Dispersion100 = 0.46f, AimTimeS = 2.3f, Ammo = 114,
            TurretRotationFactor = 0.16f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
            Shells = new[]
            {
                new ShellDef { Name = "76 mm UBR-354A", Kind = ShellKind.AP, CaliberMm = 76f, Damage = 110f, DamageModules = 105f,
                    Pen100 = 86f, Pen500 = 75f, Speed = 544f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = false, DefaultShare = 0.8f },
                new ShellDef { Name = "76 mm UBR-354MP", Kind = ShellKind.APCR, CaliberMm = 76f, Damage = 110f, DamageModules = 115f,
                    Pen100 = 102f, Pen500 = 92f, Speed = 680f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = true, DefaultShare = 0f },
                new ShellDef { Name = "76 mm UOF-354", Kind = ShellKind.HE, CaliberMm = 76f, Damage = 156f, DamageModules = 105f,
                    Pen100 = 38f, Pen500 = 38f, Speed = 544f, MaxDistance = 720f, ExplosionRadius = 1.04f, Gold = false, DefaultShare = 0.2f },
            },
        },
        ChassisMoveFactor = 0.28f, ChassisRotationFactor = 0.28f,
        Armor = new ArmorLayoutDef
        {
            UpperFront = new ArmorPlateSpec(75f, 31.33f), LowerFront = new ArmorPlateSpec(75f, 21.18f),
            Side = new ArmorPlateSpec(75f, 0f), SideLower = 75f, Rear = new ArmorPlateSpec(70f, 50f),
            Roof = 40f, Floor = 30f, TurretShape = TurretShape.Box,
            TurretFront = new ArmorPlateSpec(90f, 15f), TurretSide = new ArmorPlateSpec(75f, 15f), TurretRear = 75f, TurretRoof = 40f,
            Mantlet = 90f, GunArmor = 20f, Track = 20f,
        },
        Modules = new ModuleHealthDef { Engine = 150f, EngineFireChance = 0.2f, AmmoRack = 150f, FuelTank = 150f, Track = 130f, Gun = 70f },
        Crew = new[] { CrewRoles.Commander, CrewRoles.Gunner, CrewRoles.RadioOperator, CrewRoles.Driver, CrewRoles.Loader },
        ViewRangeM = 310f, RadioRangeM = 360f,
        CamoStill = 0.08f, CamoMoving = 0.04f, CamoAtShot = 0.25f,
    };

    /// <summary>
    /// HpStock 1300 is higher than that of IS, which comes after it in Build, so list position does
    /// not follow any stat. The three 85 mm shells match the IS shells in every name and number,
    /// but they are separate objects, so an edit here does not reach IS. The guns differ in ReloadS
    /// (5.1 here, 4.9 there), AimTimeS and Ammo. Crew lists Loader twice, giving six entries.
    /// BrakeForceN 45500 is second only to E100's 50200, and EngineFireChance is 0.15 rather than
    /// the 0.2 of the earlier Soviet entries.
    /// </summary>
    private static VehicleDef KV3() => new()
    {
        Id = "ussr:kv3", HpStock = 1300, MassT = 64.83f,
        EnginePowerHp = 560f, MaxSpeedForwardKmh = 32f, MaxSpeedReverseKmh = 10f,
        HullTraverseDegS = 16f,
        TerrainResistance = new[] { 1.0f, 1.3f, 2.2f }, BrakeForceN = 45500f,
        MaxClimbDeg = 25f, Pivot = false, TurretTraverseDegS = 24f, TurretPositionFromNose = 0.42f,
        GunName = "85 mm F-30", GunCaliberMm = 85f, GunElevationDeg = 20f, GunDepressionDeg = 7f,
        GunElevationSpeedDegS = 45f,
        LengthM = 7.85f, WidthM = 3.41f, HeightM = 2.95f,
        ClearanceM = 0.45f, TrackWidthM = 0.7f,
        RoadWheels = 7, RoadWheelDiameterM = 0.6f, SprocketFront = false,
        TurretHp = 240f,
        Gun = new GunDef
        {
            Name = "85 mm F-30", ReloadS = 5.1f, Dispersion100 = 0.42f, AimTimeS = 3.4f, Ammo = 91,
            TurretRotationFactor = 0.16f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
            Shells = new[]
            {
                new ShellDef { Name = "85 mm UBR-365K", Kind = ShellKind.AP, CaliberMm = 85f, Damage = 160f, DamageModules = 130f,
                    Pen100 = 120f, Pen500 = 108f, Speed = 633.6f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = false, DefaultShare = 0.8f },
                new ShellDef { Name = "85 mm UBR-365P", Kind = ShellKind.APCR, CaliberMm = 85f, Damage = 160f, DamageModules = 120f,
                    Pen100 = 161f, Pen500 = 140f, Speed = 792f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = true, DefaultShare = 0f },
                new ShellDef { Name = "85 mm UOF-365K", Kind = ShellKind.HE, CaliberMm = 85f, Damage = 280f, DamageModules = 130f,
                    Pen100 = 43f, Pen500 = 43f, Speed = 633.6f, MaxDistance = 720f, ExplosionRadius = 1.31f, Gold = false, DefaultShare = 0.2f },
            },
        },
        ChassisMoveFactor = 0.25f, ChassisRotationFactor = 0.25f,
        Armor = new ArmorLayoutDef
        {
            UpperFront = new ArmorPlateSpec(120f, 32.61f), LowerFront = new ArmorPlateSpec(120f, 26.83f),
            Side = new ArmorPlateSpec(90f, 0f), SideLower = 90f, Rear = new ArmorPlateSpec(80f, 45f),
            Roof = 40f, Floor = 30f, TurretShape = TurretShape.Box,
            TurretFront = new ArmorPlateSpec(100f, 20f), TurretSide = new ArmorPlateSpec(100f, 20f), TurretRear = 100f, TurretRoof = 40f,
            Mantlet = 100f, GunArmor = 25f, Track = 20f,
        },
        Modules = new ModuleHealthDef { Engine = 120f, EngineFireChance = 0.15f, AmmoRack = 170f, FuelTank = 150f, Track = 140f, Gun = 105f },
        Crew = new[] { CrewRoles.Commander, CrewRoles.Gunner, CrewRoles.RadioOperator, CrewRoles.Driver, CrewRoles.Loader, CrewRoles.Loader },
        ViewRangeM = 330f, RadioRangeM = 360f,
        CamoStill = 0.073f, CamoMoving = 0.037f, CamoAtShot = 0.25f,
    };

    /// <summary>
    /// The four-entry Crew merges Commander and RadioOperator into one flag value, a layout that
    /// IS3 and IS4 repeat. UpperFront and LowerFront differ in their first argument (120 and 100),
    /// so the front plates are not one thickness. Rear's second argument is 49. TurretFront's
    /// second argument is 0, while TurretSide's is 20. Mantlet repeats TurretFront's 100.
    /// ChassisMoveFactor and ChassisRotationFactor are equal here, as in every definition in this
    /// class, at 0.23.
    /// </summary>
    private static VehicleDef IS() => new()
    {
        Id = "ussr:is", HpStock = 1130, MassT = 44.88f,
        EnginePowerHp = 600f, MaxSpeedForwardKmh = 34f, MaxSpeedReverseKmh = 14f,
        HullTraverseDegS = 32f,
        TerrainResistance = new[] { 1.0f, 1.5f, 2.25f }, BrakeForceN = 34500f,
        MaxClimbDeg = 25f, Pivot = false, TurretTraverseDegS = 38f, TurretPositionFromNose = 0.4f,
        GunName = "85 mm D-5T", GunCaliberMm = 85f, GunElevationDeg = 22f, GunDepressionDeg = 5f,
        GunElevationSpeedDegS = 45f,
        LengthM = 6.77f, WidthM = 3.07f, HeightM = 2.63f,
        ClearanceM = 0.42f, TrackWidthM = 0.65f,
        RoadWheels = 6, RoadWheelDiameterM = 0.55f, SprocketFront = false,
        TurretHp = 230f,
        Gun = new GunDef
        {
            Name = "85 mm D-5T", ReloadS = 4.9f, Dispersion100 = 0.46f, AimTimeS = 2.86f, Ammo = 68,
            TurretRotationFactor = 0.16f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
            Shells = new[]
            {
                new ShellDef { Name = "85 mm UBR-365K", Kind = ShellKind.AP, CaliberMm = 85f, Damage = 160f, DamageModules = 130f,
                    Pen100 = 120f, Pen500 = 108f, Speed = 633.6f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = false, DefaultShare = 0.8f },
                new ShellDef { Name = "85 mm UBR-365P", Kind = ShellKind.APCR, CaliberMm = 85f, Damage = 160f, DamageModules = 120f,
                    Pen100 = 161f, Pen500 = 140f, Speed = 792f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = true, DefaultShare = 0f },
                new ShellDef { Name = "85 mm UOF-365K", Kind = ShellKind.HE, CaliberMm = 85f, Damage = 280f, DamageModules = 130f,
                    Pen100 = 43f, Pen500 = 43f, Speed = 633.6f, MaxDistance = 720f, ExplosionRadius = 1.31f, Gold = false, DefaultShare = 0.2f },
            },
        },
        ChassisMoveFactor = 0.23f, ChassisRotationFactor = 0.23f,
        Armor = new ArmorLayoutDef
        {
            UpperFront = new ArmorPlateSpec(120f, 33.69f), LowerFront = new ArmorPlateSpec(100f, 26.83f),
            Side = new ArmorPlateSpec(90f, 0f), SideLower = 90f, Rear = new ArmorPlateSpec(60f, 49f),
            Roof = 30f, Floor = 20f, TurretShape = TurretShape.Round,
            TurretFront = new ArmorPlateSpec(100f, 0f), TurretSide = new ArmorPlateSpec(90f, 20f), TurretRear = 90f, TurretRoof = 30f,
            Mantlet = 100f, GunArmor = 30f, Track = 20f,
        },
        Modules = new ModuleHealthDef { Engine = 190f, EngineFireChance = 0.15f, AmmoRack = 200f, FuelTank = 175f, Track = 170f, Gun = 100f },
        Crew = new[] { CrewRoles.Commander | CrewRoles.RadioOperator, CrewRoles.Gunner, CrewRoles.Driver, CrewRoles.Loader },
        ViewRangeM = 330f, RadioRangeM = 440f,
        CamoStill = 0.082f, CamoMoving = 0.041f, CamoAtShot = 0.25f,
    };

    /// <summary>
    /// ReloadS 14.71 is the longest in the catalogue and Ammo 28 the smallest. At full load that is
    /// 28 shots, about 6.9 minutes of firing at 14.71 s per shot. Side has a non-zero second
    /// argument (25), which only IS7 and Tiger2 also use. The HE shell's ExplosionRadius of 2.679
    /// is repeated in IS4. Mantlet and TurretFront's first argument are both 150. CamoAtShot drops
    /// to 0.12, against the 0.25 of the earlier heavies.
    /// </summary>
    private static VehicleDef IS3() => new()
    {
        Id = "ussr:is3", HpStock = 1450, MassT = 48.67f,
        EnginePowerHp = 650f, MaxSpeedForwardKmh = 38f, MaxSpeedReverseKmh = 15f,
        HullTraverseDegS = 27f,
        TerrainResistance = new[] { 1.0f, 1.5f, 2.2f }, BrakeForceN = 34500f,
        MaxClimbDeg = 25f, Pivot = false, TurretTraverseDegS = 28f, TurretPositionFromNose = 0.45f,
        GunName = "122 mm D-2-5T", GunCaliberMm = 122f, GunElevationDeg = 23f, GunDepressionDeg = 5f,
        GunElevationSpeedDegS = 45f,
        LengthM = 6.9f, WidthM = 3.2f, HeightM = 2.45f,
        ClearanceM = 0.45f, TrackWidthM = 0.65f,
        RoadWheels = 6, RoadWheelDiameterM = 0.55f, SprocketFront = false,
        TurretHp = 450f,
        Gun = new GunDef
        {
            Name = "122 mm D-2-5T", ReloadS = 14.71f, Dispersion100 = 0.46f, AimTimeS = 3.43f, Ammo = 28,
            TurretRotationFactor = 0.16f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
            Shells = new[]
            {
                new ShellDef { Name = "122 mm D-2-5T AP", Kind = ShellKind.AP, CaliberMm = 122f, Damage = 390f, DamageModules = 351f,
                    Pen100 = 175f, Pen500 = 154f, Speed = 480f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = false, DefaultShare = 0.8f },
                new ShellDef { Name = "122 mm D-2-5T APCR", Kind = ShellKind.APCR, CaliberMm = 122f, Damage = 390f, DamageModules = 351f,
                    Pen100 = 217f, Pen500 = 163f, Speed = 600f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = true, DefaultShare = 0f },
                new ShellDef { Name = "122 mm D-2-5T HE", Kind = ShellKind.HE, CaliberMm = 122f, Damage = 465f, DamageModules = 418f,
                    Pen100 = 61f, Pen500 = 61f, Speed = 480f, MaxDistance = 720f, ExplosionRadius = 2.679f, Gold = false, DefaultShare = 0.2f },
            },
        },
        ChassisMoveFactor = 0.23f, ChassisRotationFactor = 0.23f,
        Armor = new ArmorLayoutDef
        {
            UpperFront = new ArmorPlateSpec(110f, 55.33f), LowerFront = new ArmorPlateSpec(110f, 51.22f),
            Side = new ArmorPlateSpec(90f, 25f), SideLower = 90f, Rear = new ArmorPlateSpec(60f, 45f),
            Roof = 30f, Floor = 20f, TurretShape = TurretShape.Round,
            TurretFront = new ArmorPlateSpec(150f, 30f), TurretSide = new ArmorPlateSpec(90f, 30f), TurretRear = 80f, TurretRoof = 30f,
            Mantlet = 150f, GunArmor = 30f, Track = 20f,
        },
        Modules = new ModuleHealthDef { Engine = 260f, EngineFireChance = 0.15f, AmmoRack = 200f, FuelTank = 175f, Track = 200f, Gun = 114f },
        Crew = new[] { CrewRoles.Commander | CrewRoles.RadioOperator, CrewRoles.Gunner, CrewRoles.Driver, CrewRoles.Loader },
        ViewRangeM = 330f, RadioRangeM = 440f,
        CamoStill = 0.088f, CamoMoving = 0.044f, CamoAtShot = 0.12f,
    };

    /// <summary>
    /// The shell numbers equal those of IS3 under different names, but the gun block differs:
    /// ReloadS 11.01 against 14.71, AimTimeS 2.9 against 3.43, and Ammo 30. GunElevationDeg 16 is
    /// the smallest in the catalogue. Side's first argument, 160, exceeds UpperFront's 140, and
    /// TurretFront's 250 matches only E100. HpStock 2500 is second only to E100's 2700, and
    /// TurretHp is 700. RadioRangeM 720 is shared only with IS7 and E100.
    /// </summary>
    private static VehicleDef IS4() => new()
    {
        Id = "ussr:is4", HpStock = 2500, MassT = 60.02f,
        EnginePowerHp = 750f, MaxSpeedForwardKmh = 43f, MaxSpeedReverseKmh = 14f,
        HullTraverseDegS = 26f,
        TerrainResistance = new[] { 1.0f, 1.38f, 2.2f }, BrakeForceN = 39500f,
        MaxClimbDeg = 25f, Pivot = false, TurretTraverseDegS = 22f, TurretPositionFromNose = 0.45f,
        GunName = "122 mm D-25T", GunCaliberMm = 122f, GunElevationDeg = 16f, GunDepressionDeg = 6f,
        GunElevationSpeedDegS = 45f,
        LengthM = 6.6f, WidthM = 3.26f, HeightM = 2.48f,
        ClearanceM = 0.41f, TrackWidthM = 0.72f,
        RoadWheels = 7, RoadWheelDiameterM = 0.58f, SprocketFront = false,
        TurretHp = 700f,
        Gun = new GunDef
        {
            Name = "122 mm D-25T", ReloadS = 11.01f, Dispersion100 = 0.46f, AimTimeS = 2.9f, Ammo = 30,
            TurretRotationFactor = 0.16f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
            Shells = new[]
            {
                new ShellDef { Name = "122 mm D-25T AP", Kind = ShellKind.AP, CaliberMm = 122f, Damage = 390f, DamageModules = 351f,
                    Pen100 = 175f, Pen500 = 154f, Speed = 480f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = false, DefaultShare = 0.8f },
                new ShellDef { Name = "122 mm D-25T APCR", Kind = ShellKind.APCR, CaliberMm = 122f, Damage = 390f, DamageModules = 351f,
                    Pen100 = 217f, Pen500 = 163f, Speed = 600f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = true, DefaultShare = 0f },
                new ShellDef { Name = "122 mm D-25T HE", Kind = ShellKind.HE, CaliberMm = 122f, Damage = 465f, DamageModules = 418f,
                    Pen100 = 61f, Pen500 = 61f, Speed = 480f, MaxDistance = 720f, ExplosionRadius = 2.679f, Gold = false, DefaultShare = 0.2f },
            },
        },
        ChassisMoveFactor = 0.22f, ChassisRotationFactor = 0.22f,
        Armor = new ArmorLayoutDef
        {
            UpperFront = new ArmorPlateSpec(140f, 60.26f), LowerFront = new ArmorPlateSpec(140f, 37.86f),
            Side = new ArmorPlateSpec(160f, 0f), SideLower = 160f, Rear = new ArmorPlateSpec(100f, 30f),
            Roof = 30f, Floor = 30f, TurretShape = TurretShape.Round,
            TurretFront = new ArmorPlateSpec(250f, 30f), TurretSide = new ArmorPlateSpec(200f, 25f), TurretRear = 170f, TurretRoof = 40f,
            Mantlet = 250f, GunArmor = 40f, Track = 20f,
        },
        Modules = new ModuleHealthDef { Engine = 370f, EngineFireChance = 0.15f, AmmoRack = 200f, FuelTank = 200f, Track = 240f, Gun = 130f },
        Crew = new[] { CrewRoles.Commander | CrewRoles.RadioOperator, CrewRoles.Gunner, CrewRoles.Driver, CrewRoles.Loader },
        ViewRangeM = 400f, RadioRangeM = 720f,
        CamoStill = 0.087f, CamoMoving = 0.044f, CamoAtShot = 0.12f,
    };

    /// <summary>
    /// EnginePowerHp 1050 on MassT 68.19 gives about 15.4 hp per tonne, the highest among the heavy
    /// entries. TurretRotationFactor 0.08 is the lowest value in the catalogue; most entries use
    /// 0.16. DefaultShare splits 0.6 AP, 0 APCR and 0.4 HE, the same split E100 uses. The last Crew
    /// entry ORs RadioOperator with Loader, so Loader appears in two entries without a duplicated
    /// single-role entry. GunElevationSpeedDegS 30 is tied with E100 for the lowest.
    /// </summary>
    private static VehicleDef IS7() => new()
    {
        Id = "ussr:is7", HpStock = 2150, MassT = 68.19f,
        EnginePowerHp = 1050f, MaxSpeedForwardKmh = 50f, MaxSpeedReverseKmh = 15f,
        HullTraverseDegS = 28f,
        TerrainResistance = new[] { 1.1f, 1.58f, 2.7f }, BrakeForceN = 39500f,
        MaxClimbDeg = 25f, Pivot = false, TurretTraverseDegS = 25f, TurretPositionFromNose = 0.45f,
        GunName = "130 mm S-70", GunCaliberMm = 130f, GunElevationDeg = 18f, GunDepressionDeg = 6f,
        GunElevationSpeedDegS = 30f,
        LengthM = 7.38f, WidthM = 3.44f, HeightM = 2.48f,
        ClearanceM = 0.41f, TrackWidthM = 0.71f,
        RoadWheels = 7, RoadWheelDiameterM = 0.75f, SprocketFront = false,
        TurretHp = 1000f,
        Gun = new GunDef
        {
            Name = "130 mm S-70", ReloadS = 13.7f, Dispersion100 = 0.4f, AimTimeS = 3.43f, Ammo = 30,
            TurretRotationFactor = 0.08f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
            Shells = new[]
            {
                new ShellDef { Name = "130 mm UBR-482", Kind = ShellKind.AP, CaliberMm = 130f, Damage = 490f, DamageModules = 175f,
                    Pen100 = 260f, Pen500 = 250f, Speed = 720f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = false, DefaultShare = 0.6f },
                new ShellDef { Name = "130 mm UBR-482P", Kind = ShellKind.APCR, CaliberMm = 130f, Damage = 490f, DamageModules = 185f,
                    Pen100 = 303f, Pen500 = 263f, Speed = 900f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = true, DefaultShare = 0f },
                new ShellDef { Name = "130 mm UOF-482", Kind = ShellKind.HE, CaliberMm = 130f, Damage = 640f, DamageModules = 175f,
                    Pen100 = 68f, Pen500 = 68f, Speed = 720f, MaxDistance = 720f, ExplosionRadius = 3.05f, Gold = false, DefaultShare = 0.4f },
            },
        },
        ChassisMoveFactor = 0.21f, ChassisRotationFactor = 0.21f,
        Armor = new ArmorLayoutDef
        {
            UpperFront = new ArmorPlateSpec(150f, 60.05f), LowerFront = new ArmorPlateSpec(150f, 50.54f),
            Side = new ArmorPlateSpec(150f, 25f), SideLower = 150f, Rear = new ArmorPlateSpec(70f, 30f),
            Roof = 30f, Floor = 30f, TurretShape = TurretShape.Round,
            TurretFront = new ArmorPlateSpec(240f, 30f), TurretSide = new ArmorPlateSpec(185f, 30f), TurretRear = 94f, TurretRoof = 40f,
            Mantlet = 240f, GunArmor = 40f, Track = 20f,
        },
        Modules = new ModuleHealthDef { Engine = 360f, EngineFireChance = 0.15f, AmmoRack = 200f, FuelTank = 200f, Track = 250f, Gun = 200f },
        Crew = new[] { CrewRoles.Commander, CrewRoles.Gunner, CrewRoles.Driver, CrewRoles.Loader, CrewRoles.RadioOperator | CrewRoles.Loader },
        ViewRangeM = 400f, RadioRangeM = 720f,
        CamoStill = 0.087f, CamoMoving = 0.044f, CamoAtShot = 0.12f,
    };

    /// <summary>
    /// This is the first German entry, and every Id from here on starts with "germany:".
    /// TurretPositionFromNose 0.62 is the largest in the catalogue; every other entry lies between
    /// 0.37 and 0.48. GunName uses a comma as the decimal mark ("3,7 cm"), which does not matter
    /// for lookups, since Find and FindBase use only Id. Its three shells carry the same names and
    /// numbers as those of Pz3A and Pz3. The Crew has three entries, the first combining Commander,
    /// Gunner and RadioOperator.
    /// </summary>
    private static VehicleDef LTraktor() => new()
    {
        Id = "germany:ltraktor", HpStock = 110, MassT = 7.5f,
        EnginePowerHp = 51f, MaxSpeedForwardKmh = 36f, MaxSpeedReverseKmh = 8f,
        HullTraverseDegS = 36f,
        TerrainResistance = new[] { 1.0f, 1.275f, 2.0f }, BrakeForceN = 35500f,
        MaxClimbDeg = 25f, Pivot = false, TurretTraverseDegS = 44f, TurretPositionFromNose = 0.62f,
        GunName = "3,7 cm KwK 36 L/46.5", GunCaliberMm = 37f, GunElevationDeg = 25f, GunDepressionDeg = 7f,
        GunElevationSpeedDegS = 45f,
        LengthM = 4.89f, WidthM = 2.37f, HeightM = 2.35f,
        ClearanceM = 0.3f, TrackWidthM = 0.28f,
        RoadWheels = 12, RoadWheelDiameterM = 0.28f, SprocketFront = false,
        TurretHp = 30f,
        Gun = new GunDef
        {
            Name = "3,7 cm KwK 36 L/46.5", ReloadS = 2.3f, Dispersion100 = 0.46f, AimTimeS = 1.71f, Ammo = 150,
            TurretRotationFactor = 0.16f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
            Shells = new[]
            {
                new ShellDef { Name = "3,7 cm KwK 36 L/46.5 AP", Kind = ShellKind.AP, CaliberMm = 37f, Damage = 36f, DamageModules = 32f,
                    Pen100 = 40f, Pen500 = 35f, Speed = 434f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = false, DefaultShare = 0.8f },
                new ShellDef { Name = "3,7 cm KwK 36 L/46.5 APCR", Kind = ShellKind.APCR, CaliberMm = 37f, Damage = 36f, DamageModules = 32f,
                    Pen100 = 74f, Pen500 = 56f, Speed = 542.5f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = true, DefaultShare = 0f },
                new ShellDef { Name = "3,7 cm KwK 36 L/46.5 HE", Kind = ShellKind.HE, CaliberMm = 37f, Damage = 42f, DamageModules = 38f,
                    Pen100 = 18f, Pen500 = 18f, Speed = 434f, MaxDistance = 720f, ExplosionRadius = 0.246f, Gold = false, DefaultShare = 0.2f },
            },
        },
        ChassisMoveFactor = 0.42f, ChassisRotationFactor = 0.42f,
        Armor = new ArmorLayoutDef
        {
            UpperFront = new ArmorPlateSpec(14f, 20f), LowerFront = new ArmorPlateSpec(14f, 30f),
            Side = new ArmorPlateSpec(12f, 0f), SideLower = 12f, Rear = new ArmorPlateSpec(12f, 10f),
            Roof = 8f, Floor = 8f, TurretShape = TurretShape.Round,
            TurretFront = new ArmorPlateSpec(14f, 0f), TurretSide = new ArmorPlateSpec(12f, 0f), TurretRear = 12f, TurretRoof = 8f,
            Mantlet = 14f, GunArmor = 10f, Track = 10f,
        },
        Modules = new ModuleHealthDef { Engine = 25f, EngineFireChance = 0.2f, AmmoRack = 60f, FuelTank = 100f, Track = 40f, Gun = 58f },
        Crew = new[] { CrewRoles.Commander | CrewRoles.Gunner | CrewRoles.RadioOperator, CrewRoles.Driver, CrewRoles.Loader },
        ViewRangeM = 260f, RadioRangeM = 90f,
        CamoStill = 0.225f, CamoMoving = 0.225f, CamoAtShot = 0.45f,
    };

    /// <summary>
    /// This gun has only two shells and no HE, so Shells.Length is 2 here and 3 everywhere else.
    /// Indexing Shells[2] on this definition would throw IndexOutOfRangeException. ReloadS
    /// 0.6271558 gives about 95.7 shots per minute (60 / 0.6271558), and Ammo 260 is the largest
    /// stock. GunCaliberMm 20 and shell Damage 11 are the smallest values, and GunDepressionDeg 10
    /// is the largest. SprocketFront is true, as it is for the German entries up to Tiger2.
    /// </summary>
    private static VehicleDef Pz2() => new()
    {
        Id = "germany:pz2", HpStock = 145, MassT = 9.2f,
        EnginePowerHp = 130f, MaxSpeedForwardKmh = 40f, MaxSpeedReverseKmh = 15f,
        HullTraverseDegS = 35f,
        TerrainResistance = new[] { 1.0f, 1.5f, 2.5f }, BrakeForceN = 35500f,
        MaxClimbDeg = 25f, Pivot = false, TurretTraverseDegS = 39f, TurretPositionFromNose = 0.45f,
        GunName = "2 cm KwK 30 L/55", GunCaliberMm = 20f, GunElevationDeg = 20f, GunDepressionDeg = 10f,
        GunElevationSpeedDegS = 45f,
        LengthM = 4.81f, WidthM = 2.25f, HeightM = 2f,
        ClearanceM = 0.34f, TrackWidthM = 0.3f,
        RoadWheels = 5, RoadWheelDiameterM = 0.55f, SprocketFront = true,
        TurretHp = 40f,
        Gun = new GunDef
        {
            Name = "2 cm KwK 30 L/55", ReloadS = 0.6271558f, Dispersion100 = 0.59f, AimTimeS = 1.71f, Ammo = 260,
            TurretRotationFactor = 0.16f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
            Shells = new[]
            {
                new ShellDef { Name = "2 cm KwK 30 L/55 AP", Kind = ShellKind.AP, CaliberMm = 20f, Damage = 11f, DamageModules = 10f,
                    Pen100 = 23f, Pen500 = 20f, Speed = 400f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = false, DefaultShare = 0.8f },
                new ShellDef { Name = "2 cm KwK 30 L/55 APCR", Kind = ShellKind.APCR, CaliberMm = 20f, Damage = 11f, DamageModules = 10f,
                    Pen100 = 46f, Pen500 = 34f, Speed = 500f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = true, DefaultShare = 0f },
            },
        },
        ChassisMoveFactor = 0.31f, ChassisRotationFactor = 0.31f,
        Armor = new ArmorLayoutDef
        {
            UpperFront = new ArmorPlateSpec(30f, 20f), LowerFront = new ArmorPlateSpec(30f, 30f),
            Side = new ArmorPlateSpec(20f, 0f), SideLower = 20f, Rear = new ArmorPlateSpec(15f, 10f),
            Roof = 10f, Floor = 5f, TurretShape = TurretShape.Box,
            TurretFront = new ArmorPlateSpec(30f, 10f), TurretSide = new ArmorPlateSpec(20f, 22f), TurretRear = 20f, TurretRoof = 10f,
            Mantlet = 30f, GunArmor = 10f, Track = 10f,
        },
        Modules = new ModuleHealthDef { Engine = 55f, EngineFireChance = 0.2f, AmmoRack = 70f, FuelTank = 100f, Track = 50f, Gun = 66f },
        Crew = new[] { CrewRoles.Commander | CrewRoles.Gunner, CrewRoles.Driver, CrewRoles.RadioOperator | CrewRoles.Loader },
        ViewRangeM = 290f, RadioRangeM = 265f,
        CamoStill = 0.264f, CamoMoving = 0.264f, CamoAtShot = 0.45f,
    };

    /// <summary>
    /// MaxSpeedForwardKmh 68 is the highest in the catalogue. The gun block matches Pz3 field for
    /// field except Ammo, which is 156 here and 131 there. The hull plates are thin: UpperFront,
    /// LowerFront, Side, SideLower and Rear all take 15 as first argument. TurretSide's second
    /// argument of 25 is larger than TurretFront's 15. This is the first of several German entries
    /// with five single-role Crew entries, and CamoStill equals CamoMoving at 0.226.
    /// </summary>
    private static VehicleDef Pz3A() => new()
    {
        Id = "germany:pz3a", HpStock = 200, MassT = 14.65f,
        EnginePowerHp = 320f, MaxSpeedForwardKmh = 68f, MaxSpeedReverseKmh = 20f,
        HullTraverseDegS = 40f,
        TerrainResistance = new[] { 1.1f, 1.4f, 2.4f }, BrakeForceN = 33000f,
        MaxClimbDeg = 25f, Pivot = false, TurretTraverseDegS = 44f, TurretPositionFromNose = 0.45f,
        GunName = "3,7 cm KwK 36 L/46.5", GunCaliberMm = 37f, GunElevationDeg = 20f, GunDepressionDeg = 8f,
        GunElevationSpeedDegS = 45f,
        LengthM = 5.69f, WidthM = 2.81f, HeightM = 2.34f,
        ClearanceM = 0.38f, TrackWidthM = 0.36f,
        RoadWheels = 5, RoadWheelDiameterM = 0.68f, SprocketFront = true,
        TurretHp = 50f,
        Gun = new GunDef
        {
            Name = "3,7 cm KwK 36 L/46.5", ReloadS = 2.3f, Dispersion100 = 0.46f, AimTimeS = 1.71f, Ammo = 156,
            TurretRotationFactor = 0.16f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
            Shells = new[]
            {
                new ShellDef { Name = "3,7 cm KwK 36 L/46.5 AP", Kind = ShellKind.AP, CaliberMm = 37f, Damage = 36f, DamageModules = 32f,
                    Pen100 = 40f, Pen500 = 35f, Speed = 434f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = false, DefaultShare = 0.8f },
                new ShellDef { Name = "3,7 cm KwK 36 L/46.5 APCR", Kind = ShellKind.APCR, CaliberMm = 37f, Damage = 36f, DamageModules = 32f,
                    Pen100 = 74f, Pen500 = 56f, Speed = 542.5f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = true, DefaultShare = 0f },
                new ShellDef { Name = "3,7 cm KwK 36 L/46.5 HE", Kind = ShellKind.HE, CaliberMm = 37f, Damage = 42f, DamageModules = 38f,
                    Pen100 = 18f, Pen500 = 18f, Speed = 434f, MaxDistance = 720f, ExplosionRadius = 0.246f, Gold = false, DefaultShare = 0.2f },
            },
        },
        ChassisMoveFactor = 0.34f, ChassisRotationFactor = 0.34f,
        Armor = new ArmorLayoutDef
        {
            UpperFront = new ArmorPlateSpec(15f, 20f), LowerFront = new ArmorPlateSpec(15f, 30f),
            Side = new ArmorPlateSpec(15f, 0f), SideLower = 15f, Rear = new ArmorPlateSpec(15f, 10f),
            Roof = 10f, Floor = 5f, TurretShape = TurretShape.Box,
            TurretFront = new ArmorPlateSpec(20f, 15f), TurretSide = new ArmorPlateSpec(15f, 25f), TurretRear = 15f, TurretRoof = 10f,
            Mantlet = 20f, GunArmor = 10f, Track = 15f,
        },
        Modules = new ModuleHealthDef { Engine = 82f, EngineFireChance = 0.2f, AmmoRack = 100f, FuelTank = 125f, Track = 60f, Gun = 74f },
        Crew = new[] { CrewRoles.Commander, CrewRoles.Gunner, CrewRoles.Driver, CrewRoles.RadioOperator, CrewRoles.Loader },
        ViewRangeM = 320f, RadioRangeM = 310f,
        CamoStill = 0.226f, CamoMoving = 0.226f, CamoAtShot = 0.45f,
    };

    /// <summary>
    /// The gun is identical to Pz3A's, but UpperFront's first argument rises from 15 to 70 with a
    /// second argument of only 9, and Rear rises to 50. This shows that the armour fields vary
    /// independently of the gun. HpStock grows from 200 to 310 and TurretHp from 50 to 100. Unlike
    /// Pz3A, camouflage now drops when moving, from 0.146 to 0.109. TerrainResistance is { 1.0,
    /// 1.3, 2.3 } against Pz3A's { 1.1, 1.4, 2.4 }.
    /// </summary>
    private static VehicleDef Pz3() => new()
    {
        Id = "germany:pz3", HpStock = 310, MassT = 18.05f,
        EnginePowerHp = 320f, MaxSpeedForwardKmh = 64f, MaxSpeedReverseKmh = 20f,
        HullTraverseDegS = 40f,
        TerrainResistance = new[] { 1.0f, 1.3f, 2.3f }, BrakeForceN = 33000f,
        MaxClimbDeg = 25f, Pivot = false, TurretTraverseDegS = 46f, TurretPositionFromNose = 0.45f,
        GunName = "3,7 cm KwK 36 L/46.5", GunCaliberMm = 37f, GunElevationDeg = 20f, GunDepressionDeg = 8f,
        GunElevationSpeedDegS = 45f,
        LengthM = 5.45f, WidthM = 2.93f, HeightM = 2.47f,
        ClearanceM = 0.385f, TrackWidthM = 0.38f,
        RoadWheels = 6, RoadWheelDiameterM = 0.52f, SprocketFront = true,
        TurretHp = 100f,
        Gun = new GunDef
        {
            Name = "3,7 cm KwK 36 L/46.5", ReloadS = 2.3f, Dispersion100 = 0.46f, AimTimeS = 1.71f, Ammo = 131,
            TurretRotationFactor = 0.16f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
            Shells = new[]
            {
                new ShellDef { Name = "3,7 cm KwK 36 L/46.5 AP", Kind = ShellKind.AP, CaliberMm = 37f, Damage = 36f, DamageModules = 32f,
                    Pen100 = 40f, Pen500 = 35f, Speed = 434f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = false, DefaultShare = 0.8f },
                new ShellDef { Name = "3,7 cm KwK 36 L/46.5 APCR", Kind = ShellKind.APCR, CaliberMm = 37f, Damage = 36f, DamageModules = 32f,
                    Pen100 = 74f, Pen500 = 56f, Speed = 542.5f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = true, DefaultShare = 0f },
                new ShellDef { Name = "3,7 cm KwK 36 L/46.5 HE", Kind = ShellKind.HE, CaliberMm = 37f, Damage = 42f, DamageModules = 38f,
                    Pen100 = 18f, Pen500 = 18f, Speed = 434f, MaxDistance = 720f, ExplosionRadius = 0.246f, Gold = false, DefaultShare = 0.2f },
            },
        },
        ChassisMoveFactor = 0.25f, ChassisRotationFactor = 0.25f,
        Armor = new ArmorLayoutDef
        {
            UpperFront = new ArmorPlateSpec(70f, 9f), LowerFront = new ArmorPlateSpec(70f, 20f),
            Side = new ArmorPlateSpec(30f, 0f), SideLower = 30f, Rear = new ArmorPlateSpec(50f, 10f),
            Roof = 15f, Floor = 15f, TurretShape = TurretShape.Box,
            TurretFront = new ArmorPlateSpec(30f, 15f), TurretSide = new ArmorPlateSpec(30f, 25f), TurretRear = 30f, TurretRoof = 10f,
            Mantlet = 30f, GunArmor = 10f, Track = 10f,
        },
        Modules = new ModuleHealthDef { Engine = 82f, EngineFireChance = 0.2f, AmmoRack = 100f, FuelTank = 125f, Track = 70f, Gun = 82f },
        Crew = new[] { CrewRoles.Commander, CrewRoles.Gunner, CrewRoles.Driver, CrewRoles.RadioOperator, CrewRoles.Loader },
        ViewRangeM = 330f, RadioRangeM = 310f,
        CamoStill = 0.146f, CamoMoving = 0.109f, CamoAtShot = 0.45f,
    };

    /// <summary>
    /// The 75 mm shell names reappear in VK3601H with different numbers (Pen100 98 here, 106 there;
    /// Speed 592 against 632). A shell name therefore does not identify its stats. LowerFront's
    /// second argument, 60, is larger than UpperFront's 45. Side has second argument 20 while
    /// SideLower is 60. TrackWidthM 0.54 is wider than that of the other medium Germans.
    /// GunElevationSpeedDegS is 46, just off the common 45.
    /// </summary>
    private static VehicleDef Pz3_4() => new()
    {
        Id = "germany:pz3_4", HpStock = 380, MassT = 23.82f,
        EnginePowerHp = 350f, MaxSpeedForwardKmh = 55f, MaxSpeedReverseKmh = 18f,
        HullTraverseDegS = 34f,
        TerrainResistance = new[] { 1.0f, 1.4f, 2.4f }, BrakeForceN = 33000f,
        MaxClimbDeg = 25f, Pivot = false, TurretTraverseDegS = 44f, TurretPositionFromNose = 0.45f,
        GunName = "7,5 cm KwK 40 L/43", GunCaliberMm = 75f, GunElevationDeg = 17f, GunDepressionDeg = 6f,
        GunElevationSpeedDegS = 46f,
        LengthM = 5.9f, WidthM = 2.9f, HeightM = 2.65f,
        ClearanceM = 0.4f, TrackWidthM = 0.54f,
        RoadWheels = 6, RoadWheelDiameterM = 0.66f, SprocketFront = true,
        TurretHp = 100f,
        Gun = new GunDef
        {
            Name = "7,5 cm KwK 40 L/43", ReloadS = 4.3f, Dispersion100 = 0.41f, AimTimeS = 2.29f, Ammo = 87,
            TurretRotationFactor = 0.16f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
            Shells = new[]
            {
                new ShellDef { Name = "75 mm Pzgr39", Kind = ShellKind.AP, CaliberMm = 75f, Damage = 110f, DamageModules = 100f,
                    Pen100 = 98f, Pen500 = 91f, Speed = 592f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = false, DefaultShare = 0.8f },
                new ShellDef { Name = "75 mm Pzgr.40", Kind = ShellKind.APCR, CaliberMm = 75f, Damage = 110f, DamageModules = 110f,
                    Pen100 = 126f, Pen500 = 108f, Speed = 740f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = true, DefaultShare = 0f },
                new ShellDef { Name = "75 mm Sprg.18", Kind = ShellKind.HE, CaliberMm = 75f, Damage = 175f, DamageModules = 100f,
                    Pen100 = 38f, Pen500 = 38f, Speed = 592f, MaxDistance = 720f, ExplosionRadius = 1.02f, Gold = false, DefaultShare = 0.2f },
            },
        },
        ChassisMoveFactor = 0.23f, ChassisRotationFactor = 0.23f,
        Armor = new ArmorLayoutDef
        {
            UpperFront = new ArmorPlateSpec(60f, 45f), LowerFront = new ArmorPlateSpec(60f, 60f),
            Side = new ArmorPlateSpec(60f, 20f), SideLower = 60f, Rear = new ArmorPlateSpec(40f, 10f),
            Roof = 20f, Floor = 10f, TurretShape = TurretShape.Box,
            TurretFront = new ArmorPlateSpec(50f, 10f), TurretSide = new ArmorPlateSpec(30f, 25f), TurretRear = 30f, TurretRoof = 10f,
            Mantlet = 50f, GunArmor = 10f, Track = 15f,
        },
        Modules = new ModuleHealthDef { Engine = 84f, EngineFireChance = 0.2f, AmmoRack = 140f, FuelTank = 150f, Track = 90f, Gun = 95f },
        Crew = new[] { CrewRoles.Commander, CrewRoles.Gunner, CrewRoles.Driver, CrewRoles.RadioOperator, CrewRoles.Loader },
        ViewRangeM = 320f, RadioRangeM = 310f,
        CamoStill = 0.136f, CamoMoving = 0.102f, CamoAtShot = 0.25f,
    };

    /// <summary>
    /// The AP shell is slow and short-ranged: Speed 308 and MaxDistance 400, while the HEAT and HE
    /// shells of the same gun reach 720. This shows again that range is a per-shell value. The AP
    /// reaches only Pen100 43, below the HEAT's flat 100, which equals the T28 HEAT values.
    /// Dispersion100 0.55 is higher than the 0.41 of the Pz3_4 gun. UpperFront and LowerFront take
    /// small non-round second arguments (10.11 and 14.04). Track module health 140 equals that of
    /// KV3.
    /// </summary>
    private static VehicleDef Pz4() => new()
    {
        Id = "germany:pz4", HpStock = 420, MassT = 23.9f,
        EnginePowerHp = 320f, MaxSpeedForwardKmh = 48f, MaxSpeedReverseKmh = 18f,
        HullTraverseDegS = 30f,
        TerrainResistance = new[] { 1.0f, 1.4f, 2.4f }, BrakeForceN = 33000f,
        MaxClimbDeg = 25f, Pivot = false, TurretTraverseDegS = 44f, TurretPositionFromNose = 0.45f,
        GunName = "7,5 cm KwK 37 L/24", GunCaliberMm = 75f, GunElevationDeg = 17f, GunDepressionDeg = 6f,
        GunElevationSpeedDegS = 47f,
        LengthM = 5.9f, WidthM = 2.88f, HeightM = 2.68f,
        ClearanceM = 0.4f, TrackWidthM = 0.4f,
        RoadWheels = 8, RoadWheelDiameterM = 0.47f, SprocketFront = true,
        TurretHp = 130f,
        Gun = new GunDef
        {
            Name = "7,5 cm KwK 37 L/24", ReloadS = 4.29f, Dispersion100 = 0.55f, AimTimeS = 2.29f, Ammo = 80,
            TurretRotationFactor = 0.16f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
            Shells = new[]
            {
                new ShellDef { Name = "75 mm APCBC", Kind = ShellKind.AP, CaliberMm = 75f, Damage = 110f, DamageModules = 100f,
                    Pen100 = 43f, Pen500 = 39f, Speed = 308f, MaxDistance = 400f, ExplosionRadius = 0f, Gold = false, DefaultShare = 0.8f },
                new ShellDef { Name = "Gr 38 HL A", Kind = ShellKind.HEAT, CaliberMm = 75f, Damage = 110f, DamageModules = 110f,
                    Pen100 = 100f, Pen500 = 100f, Speed = 246.4f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = true, DefaultShare = 0f },
                new ShellDef { Name = "75 mm Sprg.18", Kind = ShellKind.HE, CaliberMm = 75f, Damage = 175f, DamageModules = 100f,
                    Pen100 = 38f, Pen500 = 38f, Speed = 308f, MaxDistance = 720f, ExplosionRadius = 1.02f, Gold = false, DefaultShare = 0.2f },
            },
        },
        ChassisMoveFactor = 0.23f, ChassisRotationFactor = 0.23f,
        Armor = new ArmorLayoutDef
        {
            UpperFront = new ArmorPlateSpec(80f, 10.11f), LowerFront = new ArmorPlateSpec(80f, 14.04f),
            Side = new ArmorPlateSpec(30f, 0f), SideLower = 30f, Rear = new ArmorPlateSpec(20f, 10f),
            Roof = 20f, Floor = 10f, TurretShape = TurretShape.Box,
            TurretFront = new ArmorPlateSpec(50f, 11f), TurretSide = new ArmorPlateSpec(30f, 25f), TurretRear = 30f, TurretRoof = 10f,
            Mantlet = 50f, GunArmor = 10f, Track = 20f,
        },
        Modules = new ModuleHealthDef { Engine = 82f, EngineFireChance = 0.2f, AmmoRack = 140f, FuelTank = 150f, Track = 140f, Gun = 65f },
        Crew = new[] { CrewRoles.Commander, CrewRoles.Gunner, CrewRoles.Driver, CrewRoles.RadioOperator, CrewRoles.Loader },
        ViewRangeM = 330f, RadioRangeM = 310f,
        CamoStill = 0.134f, CamoMoving = 0.101f, CamoAtShot = 0.25f,
    };

    /// <summary>
    /// This is the first entry in Build order with Pivot = true; the others are Tiger, Tiger2, E75
    /// and E100, and every Soviet entry is false. The shells reuse the Pz3_4 names with higher
    /// numbers, for example AP Pen100 106 against 98 and APCR Speed 790.4. TurretFront and
    /// TurretSide take 0 as second argument, and Mantlet equals TurretFront's 100. Rear's second
    /// argument of 8 is the smallest non-zero one used for Rear. ViewRangeM 370 is between the
    /// medium and heavy values.
    /// </summary>
    private static VehicleDef VK3601H() => new()
    {
        Id = "germany:vk3601h", HpStock = 760, MassT = 39.56f,
        EnginePowerHp = 610f, MaxSpeedForwardKmh = 40f, MaxSpeedReverseKmh = 16f,
        HullTraverseDegS = 24f,
        TerrainResistance = new[] { 1.0f, 1.5f, 3.0f }, BrakeForceN = 37000f,
        MaxClimbDeg = 25f, Pivot = true, TurretTraverseDegS = 42f, TurretPositionFromNose = 0.45f,
        GunName = "7,5 cm KwK 40 L/48", GunCaliberMm = 75f, GunElevationDeg = 17f, GunDepressionDeg = 6f,
        GunElevationSpeedDegS = 40f,
        LengthM = 6.05f, WidthM = 3.14f, HeightM = 2.7f,
        ClearanceM = 0.45f, TrackWidthM = 0.52f,
        RoadWheels = 8, RoadWheelDiameterM = 0.8f, SprocketFront = true,
        TurretHp = 210f,
        Gun = new GunDef
        {
            Name = "7,5 cm KwK 40 L/48", ReloadS = 4.3f, Dispersion100 = 0.39f, AimTimeS = 2.29f, Ammo = 87,
            TurretRotationFactor = 0.16f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
            Shells = new[]
            {
                new ShellDef { Name = "75 mm Pzgr39", Kind = ShellKind.AP, CaliberMm = 75f, Damage = 110f, DamageModules = 100f,
                    Pen100 = 106f, Pen500 = 96f, Speed = 632f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = false, DefaultShare = 0.8f },
                new ShellDef { Name = "75 mm Pzgr.40", Kind = ShellKind.APCR, CaliberMm = 75f, Damage = 110f, DamageModules = 110f,
                    Pen100 = 143f, Pen500 = 120f, Speed = 790.4f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = true, DefaultShare = 0f },
                new ShellDef { Name = "75 mm Sprg.18", Kind = ShellKind.HE, CaliberMm = 75f, Damage = 175f, DamageModules = 100f,
                    Pen100 = 38f, Pen500 = 38f, Speed = 632f, MaxDistance = 720f, ExplosionRadius = 1.02f, Gold = false, DefaultShare = 0.2f },
            },
        },
        ChassisMoveFactor = 0.25f, ChassisRotationFactor = 0.25f,
        Armor = new ArmorLayoutDef
        {
            UpperFront = new ArmorPlateSpec(100f, 9.37f), LowerFront = new ArmorPlateSpec(100f, 29.3f),
            Side = new ArmorPlateSpec(60f, 0f), SideLower = 60f, Rear = new ArmorPlateSpec(60f, 8f),
            Roof = 25f, Floor = 20f, TurretShape = TurretShape.Box,
            TurretFront = new ArmorPlateSpec(100f, 0f), TurretSide = new ArmorPlateSpec(80f, 0f), TurretRear = 80f, TurretRoof = 25f,
            Mantlet = 100f, GunArmor = 20f, Track = 20f,
        },
        Modules = new ModuleHealthDef { Engine = 145f, EngineFireChance = 0.2f, AmmoRack = 160f, FuelTank = 175f, Track = 130f, Gun = 120f },
        Crew = new[] { CrewRoles.Commander, CrewRoles.Gunner, CrewRoles.Driver, CrewRoles.RadioOperator, CrewRoles.Loader },
        ViewRangeM = 370f, RadioRangeM = 310f,
        CamoStill = 0.133f, CamoMoving = 0.1f, CamoAtShot = 0.25f,
    };

    /// <summary>
    /// Unlike most entries, Mantlet (100) differs from TurretFront's first argument (82), and Side
    /// (82) differs from SideLower (62). Code reading one of these values cannot stand in for the
    /// other. Dispersion100 0.35 is among the lowest, beaten only by the 0.34 of the 88 mm gun.
    /// Ammo is 110. TurretTraverseDegS 23 is low for a German entry. CamoMoving 0.036 is half of
    /// CamoStill 0.072.
    /// </summary>
    private static VehicleDef Tiger() => new()
    {
        Id = "germany:tiger", HpStock = 1350, MassT = 54.98f,
        EnginePowerHp = 610f, MaxSpeedForwardKmh = 30f, MaxSpeedReverseKmh = 10f,
        HullTraverseDegS = 22f,
        TerrainResistance = new[] { 1.0f, 1.5f, 3.0f }, BrakeForceN = 36500f,
        MaxClimbDeg = 25f, Pivot = true, TurretTraverseDegS = 23f, TurretPositionFromNose = 0.47f,
        GunName = "7,5 cm KwK 42 L/70", GunCaliberMm = 75f, GunElevationDeg = 17f, GunDepressionDeg = 6f,
        GunElevationSpeedDegS = 45f,
        LengthM = 6.316f, WidthM = 3.705f, HeightM = 3f,
        ClearanceM = 0.45f, TrackWidthM = 0.725f,
        RoadWheels = 8, RoadWheelDiameterM = 0.8f, SprocketFront = true,
        TurretHp = 400f,
        Gun = new GunDef
        {
            Name = "7,5 cm KwK 42 L/70", ReloadS = 4.6f, Dispersion100 = 0.35f, AimTimeS = 2.29f, Ammo = 110,
            TurretRotationFactor = 0.16f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
            Shells = new[]
            {
                new ShellDef { Name = "7,5 cm KwK 42 L/70 AP", Kind = ShellKind.AP, CaliberMm = 75f, Damage = 135f, DamageModules = 122f,
                    Pen100 = 150f, Pen500 = 132f, Speed = 510f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = false, DefaultShare = 0.8f },
                new ShellDef { Name = "7,5 cm KwK 42 L/70 APCR", Kind = ShellKind.APCR, CaliberMm = 75f, Damage = 135f, DamageModules = 122f,
                    Pen100 = 194f, Pen500 = 146f, Speed = 637.5f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = true, DefaultShare = 0f },
                new ShellDef { Name = "7,5 cm KwK 42 L/70 HE", Kind = ShellKind.HE, CaliberMm = 75f, Damage = 175f, DamageModules = 158f,
                    Pen100 = 38f, Pen500 = 38f, Speed = 510f, MaxDistance = 720f, ExplosionRadius = 1.013f, Gold = false, DefaultShare = 0.2f },
            },
        },
        ChassisMoveFactor = 0.21f, ChassisRotationFactor = 0.21f,
        Armor = new ArmorLayoutDef
        {
            UpperFront = new ArmorPlateSpec(100f, 10.33f), LowerFront = new ArmorPlateSpec(100f, 21.8f),
            Side = new ArmorPlateSpec(82f, 0f), SideLower = 62f, Rear = new ArmorPlateSpec(82f, 9f),
            Roof = 28f, Floor = 28f, TurretShape = TurretShape.Round,
            TurretFront = new ArmorPlateSpec(82f, 0f), TurretSide = new ArmorPlateSpec(82f, 0f), TurretRear = 65f, TurretRoof = 28f,
            Mantlet = 100f, GunArmor = 20f, Track = 40f,
        },
        Modules = new ModuleHealthDef { Engine = 145f, EngineFireChance = 0.2f, AmmoRack = 250f, FuelTank = 200f, Track = 190f, Gun = 106f },
        Crew = new[] { CrewRoles.Commander, CrewRoles.Gunner, CrewRoles.Driver, CrewRoles.RadioOperator, CrewRoles.Loader },
        ViewRangeM = 350f, RadioRangeM = 415f,
        CamoStill = 0.072f, CamoMoving = 0.036f, CamoAtShot = 0.25f,
    };

    /// <summary>
    /// The three 88 mm shells match E75's in every name and number. The APCR Speed of 1000 is the
    /// highest value here. The two guns differ in ReloadS (8.23 against 7.65), TurretRotationFactor
    /// (0.16 against 0.12) and Ammo. UpperFront's first argument (150) is above LowerFront's 100.
    /// Side carries a non-zero second argument of 25. MaxSpeedForwardKmh 28 is the lowest in the
    /// catalogue, and GunElevationSpeedDegS 35 matches E75.
    /// </summary>
    private static VehicleDef Tiger2() => new()
    {
        Id = "germany:tiger2", HpStock = 1500, MassT = 67.25f,
        EnginePowerHp = 650f, MaxSpeedForwardKmh = 28f, MaxSpeedReverseKmh = 12f,
        HullTraverseDegS = 23f,
        TerrainResistance = new[] { 1.0f, 1.5f, 3.0f }, BrakeForceN = 36500f,
        MaxClimbDeg = 25f, Pivot = true, TurretTraverseDegS = 30f, TurretPositionFromNose = 0.45f,
        GunName = "8,8 cm KwK 43 L/71", GunCaliberMm = 88f, GunElevationDeg = 17f, GunDepressionDeg = 7f,
        GunElevationSpeedDegS = 35f,
        LengthM = 7.38f, WidthM = 3.755f, HeightM = 3.09f,
        ClearanceM = 0.49f, TrackWidthM = 0.8f,
        RoadWheels = 9, RoadWheelDiameterM = 0.8f, SprocketFront = true,
        TurretHp = 600f,
        Gun = new GunDef
        {
            Name = "8,8 cm KwK 43 L/71", ReloadS = 8.23f, Dispersion100 = 0.34f, AimTimeS = 2.86f, Ammo = 72,
            TurretRotationFactor = 0.16f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
            Shells = new[]
            {
                new ShellDef { Name = "88 mm Pzgr39 43", Kind = ShellKind.AP, CaliberMm = 88f, Damage = 240f, DamageModules = 117f,
                    Pen100 = 203f, Pen500 = 185f, Speed = 800f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = false, DefaultShare = 0.8f },
                new ShellDef { Name = "88 mm Pzgr.40 43", Kind = ShellKind.APCR, CaliberMm = 88f, Damage = 240f, DamageModules = 140f,
                    Pen100 = 237f, Pen500 = 217f, Speed = 1000f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = true, DefaultShare = 0f },
                new ShellDef { Name = "88 mm Sprg.43", Kind = ShellKind.HE, CaliberMm = 88f, Damage = 295f, DamageModules = 117f,
                    Pen100 = 44f, Pen500 = 44f, Speed = 800f, MaxDistance = 720f, ExplosionRadius = 1.4f, Gold = false, DefaultShare = 0.2f },
            },
        },
        ChassisMoveFactor = 0.21f, ChassisRotationFactor = 0.21f,
        Armor = new ArmorLayoutDef
        {
            UpperFront = new ArmorPlateSpec(150f, 49.83f), LowerFront = new ArmorPlateSpec(100f, 48.05f),
            Side = new ArmorPlateSpec(80f, 25f), SideLower = 80f, Rear = new ArmorPlateSpec(80f, 30f),
            Roof = 40f, Floor = 25f, TurretShape = TurretShape.Round,
            TurretFront = new ArmorPlateSpec(100f, 30f), TurretSide = new ArmorPlateSpec(80f, 30f), TurretRear = 80f, TurretRoof = 40f,
            Mantlet = 100f, GunArmor = 30f, Track = 40f,
        },
        Modules = new ModuleHealthDef { Engine = 200f, EngineFireChance = 0.2f, AmmoRack = 250f, FuelTank = 200f, Track = 220f, Gun = 200f },
        Crew = new[] { CrewRoles.Commander, CrewRoles.Gunner, CrewRoles.Driver, CrewRoles.RadioOperator, CrewRoles.Loader },
        ViewRangeM = 400f, RadioRangeM = 415f,
        CamoStill = 0.07f, CamoMoving = 0.035f, CamoAtShot = 0.25f,
    };

    /// <summary>
    /// Among the five Pivot entries, E75 and E100 are the two with SprocketFront = false, so the
    /// two flags do not move together. The second TerrainResistance element, 1.8, is the highest in
    /// the catalogue. HullTraverseDegS 18 is tied with KV for the second slowest. TurretFront's
    /// first argument of 185 pairs with a small second argument of 9. TurretSide's second argument
    /// is 21. Ammo is 92, ReloadS 7.65 and MassT 85.47.
    /// </summary>
    private static VehicleDef E75() => new()
    {
        Id = "germany:e75", HpStock = 1820, MassT = 85.47f,
        EnginePowerHp = 650f, MaxSpeedForwardKmh = 30f, MaxSpeedReverseKmh = 15f,
        HullTraverseDegS = 18f,
        TerrainResistance = new[] { 1.1f, 1.8f, 3.0f }, BrakeForceN = 39500f,
        MaxClimbDeg = 25f, Pivot = true, TurretTraverseDegS = 25f, TurretPositionFromNose = 0.45f,
        GunName = "8,8 cm KwK 43 L/71", GunCaliberMm = 88f, GunElevationDeg = 18f, GunDepressionDeg = 5f,
        GunElevationSpeedDegS = 35f,
        LengthM = 7.27f, WidthM = 3.88f, HeightM = 3.15f,
        ClearanceM = 0.5f, TrackWidthM = 0.8f,
        RoadWheels = 8, RoadWheelDiameterM = 0.9f, SprocketFront = false,
        TurretHp = 650f,
        Gun = new GunDef
        {
            Name = "8,8 cm KwK 43 L/71", ReloadS = 7.65f, Dispersion100 = 0.34f, AimTimeS = 2.86f, Ammo = 92,
            TurretRotationFactor = 0.12f, AfterShotFactor = 4f, WhileGunDamagedFactor = 2f,
            Shells = new[]
            {
                new ShellDef { Name = "88 mm Pzgr39 43", Kind = ShellKind.AP, CaliberMm = 88f, Damage = 240f, DamageModules = 117f,
                    Pen100 = 203f, Pen500 = 185f, Speed = 800f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = false, DefaultShare = 0.8f },
                new ShellDef { Name = "88 mm Pzgr.40 43", Kind = ShellKind.APCR, CaliberMm = 88f, Damage = 240f, DamageModules = 140f,
                    Pen100 = 237f, Pen500 = 217f, Speed = 1000f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = true, DefaultShare = 0f },
                new ShellDef { Name = "88 mm Sprg.43", Kind = ShellKind.HE, CaliberMm = 88f, Damage = 295f, DamageModules = 117f,
                    Pen100 = 44f, Pen500 = 44f, Speed = 800f, MaxDistance = 720f, ExplosionRadius = 1.4f, Gold = false, DefaultShare = 0.2f },
            },
        },
        ChassisMoveFactor = 0.24f, ChassisRotationFactor = 0.24f,
        Armor = new ArmorLayoutDef
        {
            UpperFront = new ArmorPlateSpec(160f, 62.4f), LowerFront = new ArmorPlateSpec(120f, 55.39f),
            Side = new ArmorPlateSpec(120f, 0f), SideLower = 120f, Rear = new ArmorPlateSpec(120f, 30f),
            Roof = 40f, Floor = 30f, TurretShape = TurretShape.Box,
            TurretFront = new ArmorPlateSpec(185f, 9f), TurretSide = new ArmorPlateSpec(80f, 21f), TurretRear = 80f, TurretRoof = 40f,
            Mantlet = 185f, GunArmor = 40f, Track = 40f,
        },
        Modules = new ModuleHealthDef { Engine = 200f, EngineFireChance = 0.2f, AmmoRack = 250f, FuelTank = 200f, Track = 240f, Gun = 200f },
        Crew = new[] { CrewRoles.Commander, CrewRoles.Gunner, CrewRoles.Driver, CrewRoles.RadioOperator, CrewRoles.Loader },
        ViewRangeM = 400f, RadioRangeM = 415f,
        CamoStill = 0.069f, CamoMoving = 0.034f, CamoAtShot = 0.25f,
    };

    /// <summary>
    /// This is the last entry in Build and holds most of the extremes: MassT 129.69, HpStock 2700,
    /// BrakeForceN 50200, AmmoRack 315, TrackWidthM 1. It is also the widest hull at 4.48 m.
    /// AfterShotFactor 3 is the only value other than 4. Yet the second TerrainResistance element,
    /// 1.1, is the lowest, so the terrain values do not scale with mass. Side (130) and SideLower
    /// (120) differ. Crew lists Loader twice. DefaultShare splits 0.6 AP and 0.4 HE as in IS7.
    /// </summary>
    private static VehicleDef E100() => new()
    {
        Id = "germany:e100", HpStock = 2700, MassT = 129.69f,
        EnginePowerHp = 1200f, MaxSpeedForwardKmh = 30f, MaxSpeedReverseKmh = 15f,
        HullTraverseDegS = 22f,
        TerrainResistance = new[] { 1.0f, 1.1f, 1.8f }, BrakeForceN = 50200f,
        MaxClimbDeg = 25f, Pivot = true, TurretTraverseDegS = 20f, TurretPositionFromNose = 0.48f,
        GunName = "12,8 cm KwK 44 L/55", GunCaliberMm = 128f, GunElevationDeg = 24f, GunDepressionDeg = 8f,
        GunElevationSpeedDegS = 30f,
        LengthM = 8.73f, WidthM = 4.48f, HeightM = 3.29f,
        ClearanceM = 0.5f, TrackWidthM = 1f,
        RoadWheels = 8, RoadWheelDiameterM = 0.9f, SprocketFront = false,
        TurretHp = 750f,
        Gun = new GunDef
        {
            Name = "12,8 cm KwK 44 L/55", ReloadS = 14.29f, Dispersion100 = 0.38f, AimTimeS = 2.86f, Ammo = 42,
            TurretRotationFactor = 0.12f, AfterShotFactor = 3f, WhileGunDamagedFactor = 2f,
            Shells = new[]
            {
                new ShellDef { Name = "128 mm PzGr39", Kind = ShellKind.AP, CaliberMm = 128f, Damage = 490f, DamageModules = 175f,
                    Pen100 = 246f, Pen500 = 241f, Speed = 736f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = false, DefaultShare = 0.6f },
                new ShellDef { Name = "128 mm PzGr40", Kind = ShellKind.APCR, CaliberMm = 128f, Damage = 490f, DamageModules = 185f,
                    Pen100 = 311f, Pen500 = 263f, Speed = 920f, MaxDistance = 720f, ExplosionRadius = 0f, Gold = true, DefaultShare = 0f },
                new ShellDef { Name = "128 mm SprG18", Kind = ShellKind.HE, CaliberMm = 128f, Damage = 630f, DamageModules = 175f,
                    Pen100 = 65f, Pen500 = 65f, Speed = 736f, MaxDistance = 720f, ExplosionRadius = 2.95f, Gold = false, DefaultShare = 0.4f },
            },
        },
        ChassisMoveFactor = 0.21f, ChassisRotationFactor = 0.21f,
        Armor = new ArmorLayoutDef
        {
            UpperFront = new ArmorPlateSpec(200f, 62.57f), LowerFront = new ArmorPlateSpec(150f, 48.73f),
            Side = new ArmorPlateSpec(130f, 0f), SideLower = 120f, Rear = new ArmorPlateSpec(150f, 30f),
            Roof = 40f, Floor = 40f, TurretShape = TurretShape.Box,
            TurretFront = new ArmorPlateSpec(250f, 30f), TurretSide = new ArmorPlateSpec(150f, 30f), TurretRear = 150f, TurretRoof = 40f,
            Mantlet = 250f, GunArmor = 40f, Track = 40f,
        },
        Modules = new ModuleHealthDef { Engine = 240f, EngineFireChance = 0.15f, AmmoRack = 315f, FuelTank = 200f, Track = 300f, Gun = 200f },
        Crew = new[] { CrewRoles.Commander, CrewRoles.Gunner, CrewRoles.Driver, CrewRoles.RadioOperator, CrewRoles.Loader, CrewRoles.Loader },
        ViewRangeM = 400f, RadioRangeM = 720f,
        CamoStill = 0.066f, CamoMoving = 0.033f, CamoAtShot = 0.12f,
    };

    /// <summary>
    /// Static field initializers run in the order they are written, and the three fields below all
    /// read this one. If Base were moved below them, it would still be null when they run. The
    /// Select and ToDictionary calls would then throw ArgumentNullException inside the type
    /// initializer. The array stays private, so the public view of the catalogue is All, not this
    /// one.
    /// </summary>
    private static readonly VehicleDef[] Base = Build();
    /// <summary>
    /// Keys use the default string comparer, which is ordinal and case-sensitive: "ussr:kv" matches
    /// and "USSR:KV" does not. ToDictionary throws ArgumentException on a repeated key, so two
    /// factories that return the same Id make the whole class fail to initialize. These entries are
    /// always the objects from Build, never replacements.
    /// </summary>
    private static readonly Dictionary<string, VehicleDef> BaseById = Base.ToDictionary(v => v.Id);
    /// <summary>
    /// For each built-in entry, in Build order, VehicleConfig.Stock is called once with its Id. A
    /// non-null result takes that slot, and null keeps the built-in definition, so All always has
    /// 21 entries in the same order as Base. For example, if Stock("ussr:kv") returned a
    /// definition, All[4] would hold it instead of the KV() result. The calls happen once, during
    /// type initialization, and ToArray captures the results; All does not call Stock again
    /// afterwards.
    /// </summary>
    public static readonly IReadOnlyList<VehicleDef> All = Base.Select(b => VehicleConfig.Stock(b.Id) ?? b).ToArray();
    /// <summary>
    /// The key is each All entry's own Id, not the Id of the built-in entry it came from. A
    /// replacement returned by Stock with a different Id is therefore found under that new Id, and
    /// the old Id then misses. If a replacement's Id equals another entry's, ToDictionary throws
    /// and the class fails to initialize.
    /// </summary>
    private static readonly Dictionary<string, VehicleDef> ById = All.ToDictionary(v => v.Id);

    /// <summary>
    /// A null id or an unknown id returns null instead of throwing, so callers must check the
    /// result. The match is exact and case-sensitive. When Stock supplied a replacement for this
    /// id, the result is that replacement, the same object stored in All.
    /// </summary>
    public static VehicleDef Find(string? id) => id != null && ById.TryGetValue(id, out var d) ? d : null;

    /// <summary>
    /// This method ignores VehicleConfig and returns the object built by the factory methods. For
    /// an id where Stock returned null it returns the very same object as Find; otherwise the two
    /// differ, which lets callers compare a replaced definition with the built-in one. A null id or
    /// an unknown id gives null, as in Find.
    /// </summary>
    public static VehicleDef FindBase(string? id) => id != null && BaseById.TryGetValue(id, out var d) ? d : null;
}
