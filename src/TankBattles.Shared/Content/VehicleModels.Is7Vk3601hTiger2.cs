/*
 * Assembles complete vehicle descriptions: each builder returns one VehicleModelSource holding
 * hull measurements, hull armor bodies, internal module boxes, turret variants and gun variants.
 * Vk3601h, Tiger2 and E75 are properties that build on first read and keep the result in a static
 * field. Within a source, TurretKeys and GunKeys map external identifiers to the Key of a turret
 * or gun variant. Each variant's node names put that Key after "@".
 */
using System.Collections.Generic;
using System.Numerics;
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content;

public static partial class VehicleModels
{
    /// <summary>
    /// The null-coalescing assignment calls BuildVk3601h only while _vk3601h is null and stores the
    /// result, so later reads return the same instance.
    /// </summary>
    public static VehicleModelSource Vk3601h => _vk3601h ?? (_vk3601h = BuildVk3601h());
    /// <summary>
    /// The hull numbers line up with the IS-7 armor bodies. TrackGauge 2.6076 is 0.96075 + 1.64685,
    /// the distance between the track box centres. TrackWidth 0.6861 is 1.64685 - 0.96075. RoofY
    /// 1.58, SponsonY 1.13 and HullHalfWidth 1.64 are the upper hull's roof, bottom and side plane
    /// offsets.
    /// </summary>
    static VehicleModelSource BuildIs7()
    {
        // Module boxes are given as a lower and an upper corner in the named frame, and a kind may
        // repeat, as the two Engine and three AmmoRack boxes do. TurretPivot z 0.4677 is the
        // centre of the TurretRotator box, (-0.4323 + 1.3677) / 2, and its y 1.6019 sits above
        // that box's top at 1.56. WheelZ lists seven positions roughly 0.78 to 0.85 apart.
        var data = new VehicleModelSource
        {
            Name = "is7",
            TurretPivot = new Vector3(0.0f, 1.6019f, 0.4677f),
            WheelZ = new[] { -2.3967f, -1.5874f, -0.7443f, 0.0378f, 0.8199f, 1.602f, 2.3926f },
            WheelRadius = 0.4261f,
            TrackGauge = 2.6076f,
            TrackWidth = 0.6861f,
            TrackHeight = 1.0079f,
            RoofY = 1.58f,
            SponsonY = 1.13f,
            LowerHalfWidth = 0.89f,
            HullHalfWidth = 1.64f,
            Bodies = new[]
            {
                Is7HullLower(),
                Is7HullUpper(),
                Is7TrackLeft(),
                Is7TrackRight(),
            },
            Modules = new[]
            {
                new ModuleBoxDef(ModuleKind.Engine, ArmorFrame.Hull, new Vector3(-0.75f, 0.576f, -3.0f), new Vector3(0.75f, 1.45f, -1.25f)),
                new ModuleBoxDef(ModuleKind.Engine, ArmorFrame.Hull, new Vector3(-0.75f, 0.616f, -3.35f), new Vector3(0.75f, 0.95f, -3.0f)),
                new ModuleBoxDef(ModuleKind.FuelTank, ArmorFrame.Hull, new Vector3(-0.81f, 0.576f, -1.2f), new Vector3(-0.51f, 1.08f, 0.0f)),
                new ModuleBoxDef(ModuleKind.FuelTank, ArmorFrame.Hull, new Vector3(0.51f, 0.576f, -1.2f), new Vector3(0.81f, 1.08f, 0.0f)),
                new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(-0.62f, 0.556f, -1.0f), new Vector3(0.62f, 0.856f, 1.0f)),
                new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(-0.81f, 0.916f, 0.05f), new Vector3(-0.61f, 1.05f, 1.2f)),
                new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(0.61f, 0.916f, 0.05f), new Vector3(0.81f, 1.05f, 1.2f)),
                new ModuleBoxDef(ModuleKind.TurretRotator, ArmorFrame.Hull, new Vector3(-0.9f, 1.42f, -0.4323f), new Vector3(0.9f, 1.56f, 1.3677f)),
            },
            DriverSlot = new Vector3(0.0f, 0.95f, 2.4f),
            RadioSlot = new Vector3(0.45f, 0.95f, 2.2f),
            Turrets = new[]
            {
                new TurretVariantDef
                {
                    // Key is what TurretKeys maps to, and Node and GunNode reuse it after "@". The
                    // module boxes here use the turret frame. The Gun box reaches z 1.0823, just
                    // past the gun pivot at z 1.0785.
                    Key = "IS7",
                    Node = "Turret@IS7",
                    GunNode = "Gun@IS7",
                    GunPivotInTurret = new Vector3(0.0f, 0.2503f, 1.0785f),
                    TurretHeight = 0.7581f,
                    TurretRadius = 1.25f,
                    TurretSlots = new[] { new Vector3(-0.45f, 0.1981f, 0.4323f), new Vector3(0.45f, 0.1981f, 0.3323f), new Vector3(-0.48f, 0.2981f, 0.2723f), new Vector3(0.45f, 0.2981f, -0.7177f) },
                    Bodies = new[]
                    {
                        Is7IS7Turret(),
                        Is7IS7TurretRing(),
                        Is7IS7Mantlet(),
                        Is7IS7CupolaZone(),
                    },
                    Modules = new[]
                    {
                        new ModuleBoxDef(ModuleKind.Surveying, ArmorFrame.Turret, new Vector3(-0.75f, 0.4481f, 0.0323f), new Vector3(-0.25f, 0.6781f, 0.5323f)),
                        new ModuleBoxDef(ModuleKind.Gun, ArmorFrame.Turret, new Vector3(-0.2f, 0.0981f, 0.1323f), new Vector3(0.2f, 0.4481f, 1.0823f)),
                    },
                },
            },
            Guns = new[]
            {
                new GunVariantDef
                {
                    // BarrelLength 5.992 equals the front cap plane of Is7S70Barrel. BarrelRadius
                    // 0.1333 matches the flat-to-centre distance of that octagonal barrel,
                    // 0.144337·cos 22.5° ≈ 0.1333.
                    Key = "S70",
                    Node = "Barrel@S70",
                    Muzzle = "Muzzle@S70",
                    BarrelLength = 5.992f,
                    BarrelRadius = 0.1333f,
                    Bodies = new[]
                    {
                        Is7S70Barrel(),
                    },
                },
            },
            TurretKeys = new Dictionary<string, string>{ { "ussr:is7:turret:is_7", "IS7" } },
            GunKeys = new Dictionary<string, string> { { "ussr:gun:130_mm_s_70", "S70" } },
        };
        return data;
    }

    /// <summary>
    /// LowerHalfWidth and HullHalfWidth are both 0.963 because the lower and upper hull bodies
    /// share side planes at x ±0.963. TrackGauge 2.6118 is 1.0524 + 1.5594 and TrackWidth 0.507 is
    /// 1.5594 - 1.0524, matching the track boxes. RoofY 1.749 is the upper hull's roof plane.
    /// </summary>
    private static VehicleModelSource BuildVk3601h()
    {
        // TurretPivot z 0.0631 is the centre of the TurretRotator box, (-0.7869 + 0.9131) / 2.
        // Besides the rear Engine box, a second Engine-kind box sits at the front, z 1.95 to 2.45.
        // The fuel and ammo boxes come in mirrored pairs at x ±0.78 to ±0.903, just inside the
        // 0.963 side planes.
        var data = new VehicleModelSource
        {
            Name = "vk3601h",
            TurretPivot = new Vector3(0.0f, 1.7497f, 0.0631f),
            WheelZ = new[] { -1.7534f, -1.242f, -0.7398f, -0.2239f, 0.2838f, 0.8035f, 1.3158f, 1.8422f },
            WheelRadius = 0.45f,
            TrackGauge = 2.6118f,
            TrackWidth = 0.507f,
            TrackHeight = 1.2293f,
            RoofY = 1.749f,
            SponsonY = 1.3353f,
            LowerHalfWidth = 0.963f,
            HullHalfWidth = 0.963f,
            Bodies = new[]
            {
                Vk3601hHullLower(),
                Vk3601hHullUpper(),
                Vk3601hTrackLeft(),
                Vk3601hTrackRight(),
            },
            Modules = new[]
            {
                new ModuleBoxDef(ModuleKind.Engine, ArmorFrame.Hull, new Vector3(-0.75f, 0.49f, -2.25f), new Vector3(0.75f, 1.55f, -1.0f)),
                new ModuleBoxDef(ModuleKind.Engine, ArmorFrame.Hull, new Vector3(-0.7f, 0.5f, 1.95f), new Vector3(0.7f, 1.2f, 2.45f)),
                new ModuleBoxDef(ModuleKind.FuelTank, ArmorFrame.Hull, new Vector3(-0.903f, 0.55f, -2.15f), new Vector3(-0.78f, 1.45f, -1.1f)),
                new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(-0.903f, 0.5f, -0.85f), new Vector3(-0.78f, 1.25f, 0.85f)),
                new ModuleBoxDef(ModuleKind.FuelTank, ArmorFrame.Hull, new Vector3(0.78f, 0.55f, -2.15f), new Vector3(0.903f, 1.45f, -1.1f)),
                new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(0.78f, 0.5f, -0.85f), new Vector3(0.903f, 1.25f, 0.85f)),
                new ModuleBoxDef(ModuleKind.Radio, ArmorFrame.Hull, new Vector3(0.3f, 1.3f, 1.45f), new Vector3(0.8f, 1.62f, 1.9f)),
                new ModuleBoxDef(ModuleKind.TurretRotator, ArmorFrame.Hull, new Vector3(-0.85f, 1.599f, -0.7869f), new Vector3(0.85f, 1.729f, 0.9131f)),
            },
            DriverSlot = new Vector3(-0.5f, 1.1f, 1.75f),
            RadioSlot = new Vector3(0.5f, 1.1f, 1.75f),
            Turrets = new[]
            {
                new TurretVariantDef
                {
                    // TurretHeight 0.7193 equals the roof plane of Vk3601hSTurret. The S and G
                    // variants share the hull, but each has its own armor bodies, module boxes,
                    // gun pivot, radius and slot positions.
                    Key = "S",
                    Node = "Turret@S",
                    GunNode = "Gun@S",
                    GunPivotInTurret = new Vector3(0.0f, 0.3221f, 0.9182f),
                    TurretHeight = 0.7193f,
                    TurretRadius = 1.0f,
                    TurretSlots = new[] { new Vector3(-0.4f, 0.2003f, 0.2369f), new Vector3(0.42f, 0.2003f, 0.0369f), new Vector3(-0.4f, 0.3003f, -0.4131f) },
                    Bodies = new[]
                    {
                        Vk3601hSTurret(),
                        Vk3601hSCupola(),
                        Vk3601hSMantlet(),
                    },
                    Modules = new[]
                    {
                        new ModuleBoxDef(ModuleKind.Surveying, ArmorFrame.Turret, new Vector3(-0.7f, 0.5003f, -0.6631f), new Vector3(-0.18f, 0.8003f, -0.1431f)),
                        new ModuleBoxDef(ModuleKind.Gun, ArmorFrame.Turret, new Vector3(-0.25f, 0.1003f, -0.3631f), new Vector3(0.25f, 0.5503f, 0.8869f)),
                    },
                },
                new TurretVariantDef
                {
                    Key = "G",
                    Node = "Turret@G",
                    GunNode = "Gun@G",
                    GunPivotInTurret = new Vector3(0.0f, 0.4607f, 1.2098f),
                    TurretHeight = 0.8963f,
                    TurretRadius = 1.1f,
                    TurretSlots = new[] { new Vector3(-0.45f, 0.2503f, 0.3369f), new Vector3(0.45f, 0.2503f, 0.1369f), new Vector3(-0.21f, 0.4003f, -0.3131f) },
                    Bodies = new[]
                    {
                        Vk3601hGTurret(),
                        Vk3601hGTurretCheeks(),
                        Vk3601hGTurretFront(),
                        Vk3601hGCupola(),
                        Vk3601hGMantlet(),
                    },
                    Modules = new[]
                    {
                        new ModuleBoxDef(ModuleKind.Surveying, ArmorFrame.Turret, new Vector3(-0.55f, 0.6503f, -0.5131f), new Vector3(0.12f, 1.1003f, 0.0869f)),
                        new ModuleBoxDef(ModuleKind.Gun, ArmorFrame.Turret, new Vector3(-0.25f, 0.2303f, -0.2631f), new Vector3(0.25f, 0.7003f, 1.1369f)),
                    },
                },
            },
            Guns = new[]
            {
                new GunVariantDef
                {
                    // Barrel length and radius differ for the same gun in different turrets, for
                    // example 2.885 for L48S against 3.0076 for L48G. Each turret and gun pairing
                    // therefore gets its own variant and its own barrel body.
                    Key = "L48S",
                    Node = "Barrel@L48S",
                    Muzzle = "Muzzle@L48S",
                    BarrelLength = 2.885f,
                    BarrelRadius = 0.075f,
                    Bodies = new[]
                    {
                        Vk3601hL48SBarrel(),
                    },
                },
                new GunVariantDef
                {
                    Key = "KwK41S",
                    Node = "Barrel@KwK41S",
                    Muzzle = "Muzzle@KwK41S",
                    BarrelLength = 2.9495f,
                    BarrelRadius = 0.095f,
                    Bodies = new[]
                    {
                        Vk3601hKwK41SBarrel(),
                    },
                },
                new GunVariantDef
                {
                    Key = "L28S",
                    Node = "Barrel@L28S",
                    Muzzle = "Muzzle@L28S",
                    BarrelLength = 2.1999f,
                    BarrelRadius = 0.1601f,
                    Bodies = new[]
                    {
                        Vk3601hL28SBarrel(),
                    },
                },
                new GunVariantDef
                {
                    Key = "L48G",
                    Node = "Barrel@L48G",
                    Muzzle = "Muzzle@L48G",
                    BarrelLength = 3.0076f,
                    BarrelRadius = 0.075f,
                    Bodies = new[]
                    {
                        Vk3601hL48GBarrel(),
                    },
                },
                new GunVariantDef
                {
                    Key = "KwK41G",
                    Node = "Barrel@KwK41G",
                    Muzzle = "Muzzle@KwK41G",
                    BarrelLength = 3.053f,
                    BarrelRadius = 0.095f,
                    Bodies = new[]
                    {
                        Vk3601hKwK41GBarrel(),
                    },
                },
                new GunVariantDef
                {
                    Key = "L70",
                    Node = "Barrel@L70",
                    Muzzle = "Muzzle@L70",
                    BarrelLength = 4.2738f,
                    BarrelRadius = 0.084f,
                    Bodies = new[]
                    {
                        Vk3601hL70Barrel(),
                    },
                },
                new GunVariantDef
                {
                    Key = "KwK36",
                    Node = "Barrel@KwK36",
                    Muzzle = "Muzzle@KwK36",
                    BarrelLength = 4.3011f,
                    BarrelRadius = 0.08f,
                    Bodies = new[]
                    {
                        Vk3601hKwK36Barrel(),
                    },
                },
                new GunVariantDef
                {
                    Key = "L28G",
                    Node = "Barrel@L28G",
                    Muzzle = "Muzzle@L28G",
                    BarrelLength = 2.0473f,
                    BarrelRadius = 0.0935f,
                    Bodies = new[]
                    {
                        Vk3601hL28GBarrel(),
                    },
                },
            },
            TurretKeys = new Dictionary<string, string>
            {
                { "germany:vk3601h:turret:vk_3601_h_standardturm", "S" },
                { "germany:vk3601h:turret:vk_3601_h_gro_turm", "G" },
            },
            GunKeys = new Dictionary<string, string>
            {
                { "germany:vk3601h:turret:vk_3601_h_standardturm/germany:gun:7_5_cm_kwk_40_l_48", "L48S" },
                { "germany:vk3601h:turret:vk_3601_h_gro_turm/germany:gun:7_5_cm_kwk_40_l_48", "L48G" },
                { "germany:gun:7_5_cm_kwk_40_l_48", "L48S" },
                { "germany:vk3601h:turret:vk_3601_h_standardturm/germany:gun:10_5_cm_kwk_42_l_28", "L28S" },
                { "germany:vk3601h:turret:vk_3601_h_gro_turm/germany:gun:10_5_cm_kwk_42_l_28", "L28G" },
                { "germany:gun:10_5_cm_kwk_42_l_28", "L28S" },
                { "germany:gun:7_5_cm_kwk_42_l_70", "L70" },
                { "germany:gun:8_8_cm_kwk_36_l_56", "KwK36" },
                { "germany:vk3601h:turret:vk_3601_h_standardturm/germany:gun:7_5_cm_kwk_41_l_58_konisch", "KwK41S" },
                { "germany:vk3601h:turret:vk_3601_h_gro_turm/germany:gun:7_5_cm_kwk_41_l_58_konisch", "KwK41G" },
                { "germany:gun:7_5_cm_kwk_41_l_58_konisch", "KwK41S" },
            },
        };
        // For a gun offered in both turrets, GunKeys holds a "turretId/gunId" key for each turret
        // plus a bare gunId key, and the bare key maps to the S barrel. L70 and KwK36 appear only
        // under bare gun identifiers.
        return data;
    }

    /// <summary>
    /// Same build-once pattern as Vk3601h, with the result kept in _tiger2.
    /// </summary>
    public static VehicleModelSource Tiger2 => _tiger2 ?? (_tiger2 = BuildTiger2());
    /// <summary>
    /// HullHalfWidth 1.6064 is wider than LowerHalfWidth 0.985 here, unlike Vk3601h. TurretPivot is
    /// shifted by -0.0108 in x, and the turret slots and boxes carry the same shift. Slot x values
    /// -0.4892 and 0.5108 are -0.5 and 0.5 plus 0.0108, and the Surveying box starts at -0.8 +
    /// 0.0108.
    /// </summary>
    static VehicleModelSource BuildTiger2()
    {
        // TurretPivot z -0.1652 is again the TurretRotator box centre, (-1.1152 + 0.7848) / 2. The
        // nine WheelZ entries are about 0.50 to 0.54 apart. The side fuel and ammo boxes at x
        // ±1.025 to ±1.45 lie outside LowerHalfWidth 0.985 but inside HullHalfWidth 1.6064.
        var data = new VehicleModelSource
        {
            Name = "tiger2",
            TurretPivot = new Vector3(-0.0108f, 1.8323f, -0.1652f),
            WheelZ = new[] { -2.0122f, -1.4779f, -0.9537f, -0.4194f, 0.0952f, 0.629f, 1.1512f, 1.6867f, 2.1847f },
            WheelRadius = 0.51f,
            TrackGauge = 2.8622f,
            TrackWidth = 0.784f,
            TrackHeight = 1.3784f,
            RoofY = 1.836f,
            SponsonY = 1.452f,
            LowerHalfWidth = 0.985f,
            HullHalfWidth = 1.6064f,
            Bodies = new[]
            {
                Tiger2HullLower(),
                Tiger2HullUpper(),
                Tiger2TrackLeft(),
                Tiger2TrackRight(),
            },
            Modules = new[]
            {
                new ModuleBoxDef(ModuleKind.Engine, ArmorFrame.Hull, new Vector3(-0.94f, 0.418f, -2.84f), new Vector3(0.94f, 1.78f, -1.7f)),
                new ModuleBoxDef(ModuleKind.Engine, ArmorFrame.Hull, new Vector3(-0.9f, 0.418f, 2.0f), new Vector3(0.9f, 1.3f, 2.6f)),
                new ModuleBoxDef(ModuleKind.FuelTank, ArmorFrame.Hull, new Vector3(-1.45f, 1.3f, -3.0f), new Vector3(-1.025f, 1.7f, -1.9f)),
                new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(-1.45f, 1.3f, -1.6f), new Vector3(-1.025f, 1.7f, 1.0f)),
                new ModuleBoxDef(ModuleKind.FuelTank, ArmorFrame.Hull, new Vector3(1.025f, 1.3f, -3.0f), new Vector3(1.45f, 1.7f, -1.9f)),
                new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(1.025f, 1.3f, -1.6f), new Vector3(1.45f, 1.7f, 1.0f)),
                new ModuleBoxDef(ModuleKind.Radio, ArmorFrame.Hull, new Vector3(0.3f, 1.45f, 1.5f), new Vector3(0.8f, 1.75f, 2.0f)),
                new ModuleBoxDef(ModuleKind.TurretRotator, ArmorFrame.Hull, new Vector3(-0.95f, 1.686f, -1.1152f), new Vector3(0.95f, 1.816f, 0.7848f)),
            },
            DriverSlot = new Vector3(-0.55f, 1.25f, 1.95f),
            RadioSlot = new Vector3(0.55f, 1.25f, 1.95f),
            Turrets = new[]
            {
                new TurretVariantDef
                {
                    // Both Tiger2 turrets use TurretRadius 1.3 and the same first two slots. They
                    // differ in gun pivot (z 1.2823 against 1.4214), in height and in the third
                    // slot.
                    Key = "P",
                    Node = "Turret@P",
                    GunNode = "Gun@P",
                    GunPivotInTurret = new Vector3(0.033f, 0.4356f, 1.2823f),
                    TurretHeight = 1.0417f,
                    TurretRadius = 1.3f,
                    TurretSlots = new[] { new Vector3(-0.4892f, 0.2177f, 0.4652f), new Vector3(0.5108f, 0.2177f, 0.2652f), new Vector3(-0.4592f, 0.3677f, -0.2348f) },
                    Bodies = new[]
                    {
                        Tiger2PTurret(),
                        Tiger2PCupola(),
                        Tiger2PMantlet(),
                    },
                    Modules = new[]
                    {
                        new ModuleBoxDef(ModuleKind.Surveying, ArmorFrame.Turret, new Vector3(-0.7892f, 0.7177f, -0.4848f), new Vector3(-0.1392f, 1.1177f, 0.2152f)),
                        new ModuleBoxDef(ModuleKind.Gun, ArmorFrame.Turret, new Vector3(-0.2392f, 0.2177f, -0.4348f), new Vector3(0.3108f, 0.6677f, 1.2152f)),
                    },
                },
                new TurretVariantDef
                {
                    Key = "H",
                    Node = "Turret@H",
                    GunNode = "Gun@H",
                    GunPivotInTurret = new Vector3(0.0647f, 0.4356f, 1.4214f),
                    TurretHeight = 1.0387f,
                    TurretRadius = 1.3f,
                    TurretSlots = new[] { new Vector3(-0.4892f, 0.2177f, 0.4652f), new Vector3(0.5108f, 0.2177f, 0.2652f), new Vector3(-0.4392f, 0.3677f, -0.3348f) },
                    Bodies = new[]
                    {
                        Tiger2HTurret(),
                        Tiger2HCupola(),
                        Tiger2HMantlet(),
                    },
                    Modules = new[]
                    {
                        new ModuleBoxDef(ModuleKind.Surveying, ArmorFrame.Turret, new Vector3(-0.7892f, 0.7177f, -0.5848f), new Vector3(-0.0892f, 1.1177f, 0.1152f)),
                        new ModuleBoxDef(ModuleKind.Gun, ArmorFrame.Turret, new Vector3(-0.2392f, 0.2177f, -0.4348f), new Vector3(0.3108f, 0.6677f, 1.3652f)),
                    },
                },
            },
            Guns = new[]
            {
                new GunVariantDef
                {
                    // The three P barrels share BarrelRadius 0.1837, while the H barrels grow from
                    // 0.1869 to 0.2258. Lengths also differ by turret, for example 5.4802 for
                    // KwK43P against 5.1098 for KwK43H.
                    Key = "KwK43P",
                    Node = "Barrel@KwK43P",
                    Muzzle = "Muzzle@KwK43P",
                    BarrelLength = 5.4802f,
                    BarrelRadius = 0.1837f,
                    Bodies = new[]
                    {
                        Tiger2KwK43PBarrel(),
                    },
                },
                new GunVariantDef
                {
                    Key = "KwK45P",
                    Node = "Barrel@KwK45P",
                    Muzzle = "Muzzle@KwK45P",
                    BarrelLength = 5.531f,
                    BarrelRadius = 0.1837f,
                    Bodies = new[]
                    {
                        Tiger2KwK45PBarrel(),
                    },
                },
                new GunVariantDef
                {
                    Key = "KwK46P",
                    Node = "Barrel@KwK46P",
                    Muzzle = "Muzzle@KwK46P",
                    BarrelLength = 6.822f,
                    BarrelRadius = 0.1837f,
                    Bodies = new[]
                    {
                        Tiger2KwK46PBarrel(),
                    },
                },
                new GunVariantDef
                {
                    Key = "KwK43H",
                    Node = "Barrel@KwK43H",
                    Muzzle = "Muzzle@KwK43H",
                    BarrelLength = 5.1098f,
                    BarrelRadius = 0.1869f,
                    Bodies = new[]
                    {
                        Tiger2KwK43HBarrel(),
                    },
                },
                new GunVariantDef
                {
                    Key = "KwK45H",
                    Node = "Barrel@KwK45H",
                    Muzzle = "Muzzle@KwK45H",
                    BarrelLength = 5.16f,
                    BarrelRadius = 0.2037f,
                    Bodies = new[]
                    {
                        Tiger2KwK45HBarrel(),
                    },
                },
                new GunVariantDef
                {
                    Key = "KwK46H",
                    Node = "Barrel@KwK46H",
                    Muzzle = "Muzzle@KwK46H",
                    BarrelLength = 6.4448f,
                    BarrelRadius = 0.2258f,
                    Bodies = new[]
                    {
                        Tiger2KwK46HBarrel(),
                    },
                },
            },
            TurretKeys = new Dictionary<string, string>
            {
                { "germany:tiger2:turret:pzkpfw_vib_porsche_turm", "P" },
                { "germany:tiger2:turret:pzkpfw_vib_henschel_turm", "H" },
            },
            GunKeys = new Dictionary<string, string>
            {
                { "germany:tiger2:turret:pzkpfw_vib_porsche_turm/germany:gun:8_8_cm_kwk_43_l_71", "KwK43P" },
                { "germany:tiger2:turret:pzkpfw_vib_henschel_turm/germany:gun:8_8_cm_kwk_43_l_71", "KwK43H" },
                { "germany:gun:8_8_cm_kwk_43_l_71", "KwK43P" },
                { "germany:tiger2:turret:pzkpfw_vib_porsche_turm/germany:gun:10_5_cm_kwk_45_l_52", "KwK45P" },
                { "germany:tiger2:turret:pzkpfw_vib_henschel_turm/germany:gun:10_5_cm_kwk_45_l_52", "KwK45H" },
                { "germany:gun:10_5_cm_kwk_45_l_52", "KwK45P" },
                { "germany:tiger2:turret:pzkpfw_vib_porsche_turm/germany:gun:10_5_cm_kwk_46_l_68", "KwK46P" },
                { "germany:tiger2:turret:pzkpfw_vib_henschel_turm/germany:gun:10_5_cm_kwk_46_l_68", "KwK46H" },
                { "germany:gun:10_5_cm_kwk_46_l_68", "KwK46P" },
            },
        };
        // Each of the three guns has two turret-qualified GunKeys entries plus a bare gun key,
        // which maps to its P barrel.
        return data;
    }

    /// <summary>
    /// Same build-once pattern, with the result kept in _e75 and produced by BuildE75.
    /// </summary>
    public static VehicleModelSource E75 => _e75 ?? (_e75 = BuildE75());
}
