/*
 * Defines the IS and Tiger vehicle descriptions, each as one VehicleModelSource filled by an
 * object initializer. Each description holds hull dimensions, wheel stations, hull armor bodies,
 * module boxes, crew slots, turret and gun variants, and maps from external string ids to variant
 * keys. Turret variants carry their own bodies and turret-frame modules, and gun variants carry
 * barrel bodies. All body lists come from calls to per-part builder methods of this partial class.
 * Tiger and Kv3 are exposed through static properties that run their builder on first read and
 * keep the result.
 */
using System.Numerics;
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content {
/// <summary>
/// Per-vehicle construction geometry in renderer-space coordinates.
/// </summary>
public static partial class VehicleModels {

    // ---------------------------------------------------------------------
    // IS (6 wheels). Two turret variants (IS85, IS122) and five gun variants
    // (D5T, D5TBM, D10T, D25, D25T).
    // ---------------------------------------------------------------------

    // Hull cross-section: sponson plane at y=1.191, hull-top at y=1.536,
    // lower hull half-width 0.832 and hull half-width 1.315 at the fenders.
    private static VehicleModelSource BuildIs() {
        // In every module box here, the first corner is the lower one on each axis. The
        // TurretRotator box is centred on TurretPivot: its z span −0.061…1.639 has midpoint 0.789
        // and half-length 0.85. Its top, 1.516, stays 0.02 under RoofY 1.536. The second Engine
        // box continues the first rearward from the shared face at z = −2.72. The FuelTank boxes
        // and the two upper AmmoRack boxes come as pairs mirrored in x. WheelZ lists six stations
        // in ascending z, spaced between 0.758 and 0.923 apart.
        return new VehicleModelSource {
            Name = "is",
            TurretPivot = new Vector3(0f, 1.536f, 0.789f),
            WheelZ = new[]{-2.132f, -1.374f, -0.451f, 0.431f, 1.305f, 2.173f},
            WheelRadius = 0.325f,
            TrackGauge = 2.39f,
            TrackWidth = 0.61f,
            TrackHeight = 1.053f,
            RoofY = 1.536f,
            SponsonY = 1.191f,
            LowerHalfWidth = 0.832f,
            HullHalfWidth = 1.315f,
            Bodies = new[]{
                IsHullLower(), IsHullUpper(), IsEngineDeck(), IsTrackLeft(), IsTrackRight()
            },
            Modules = new[]{
                new ModuleBoxDef(ModuleKind.Engine, ArmorFrame.Hull, new Vector3(-0.74f, 0.5f, -2.72f), new Vector3(0.74f, 1.291f, -1.05f)),
                new ModuleBoxDef(ModuleKind.Engine, ArmorFrame.Hull, new Vector3(-0.74f, 0.54f, -2.96f), new Vector3(0.74f, 1.04f, -2.72f)),
                new ModuleBoxDef(ModuleKind.FuelTank, ArmorFrame.Hull, new Vector3(-0.752f, 0.5f, -0.95f), new Vector3(-0.452f, 1.141f, 0.2f)),
                new ModuleBoxDef(ModuleKind.FuelTank, ArmorFrame.Hull, new Vector3(0.452f, 0.5f, -0.95f), new Vector3(0.752f, 1.141f, 0.2f)),
                new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(-0.62f, 0.48f, -0.70f), new Vector3(0.62f, 0.78f, 1.20f)),
                new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(-0.752f, 0.84f, 0.25f), new Vector3(-0.552f, 1.111f, 1.20f)),
                new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(0.552f, 0.84f, 0.25f), new Vector3(0.752f, 1.111f, 1.20f)),
                new ModuleBoxDef(ModuleKind.TurretRotator, ArmorFrame.Hull, new Vector3(-0.85f, 1.376f, -0.061f), new Vector3(0.85f, 1.516f, 1.639f))
            },
            DriverSlot = new Vector3(0f, 0.95f, 2.30f),
            RadioSlot = new Vector3(0.45f, 0.95f, 2.10f),
            Turrets = new[]{
                new TurretVariantDef
                {
                    // IS85 and IS122 share pivot, height, radius, slots and modules. They differ
                    // only in node names and body builders. The Surveying box spans x −0.66…−0.26
                    // and z −0.789…−0.389, so it is centred on (−0.46, −0.589). That is the third
                    // slot's x and z and the centre of the octagon in IsIS85CupolaZone.
                    // GunPivotInTurret z = 1.253 lies 0.042 ahead of the Gun box's front face at
                    // 1.211. GunKeys below holds only bare gun ids, so each gun maps to the same
                    // barrel on either turret.
                    Key = "IS85", Node = "Turret@IS85", GunNode = "Gun@IS85",
                    GunPivotInTurret = new Vector3(0f, 0.366f, 1.253f),
                    TurretHeight = 0.819f, TurretRadius = 1.1f,
                    TurretSlots = new[]{
                        new Vector3(-0.42f, 0.214f, 0.211f),
                        new Vector3(0.42f, 0.214f, 0.111f),
                        new Vector3(-0.46f, 0.314f, -0.589f),
                        new Vector3(0.4f, 0.314f, -0.589f)
                    },
                    Bodies = new[]{ IsIS85TurretRing(), IsIS85Turret(), IsIS85Mantlet(), IsIS85CupolaZone() },
                    Modules = new[]{
                        new ModuleBoxDef(ModuleKind.Radio, ArmorFrame.Turret, new Vector3(-0.3f, 0.264f, -1.589f), new Vector3(0.3f, 0.564f, -1.289f)),
                        new ModuleBoxDef(ModuleKind.Surveying, ArmorFrame.Turret, new Vector3(-0.66f, 0.664f, -0.789f), new Vector3(-0.26f, 1.014f, -0.389f)),
                        new ModuleBoxDef(ModuleKind.Gun, ArmorFrame.Turret, new Vector3(-0.18f, 0.214f, 0.111f), new Vector3(0.18f, 0.564f, 1.211f))
                    }
                },
                new TurretVariantDef
                {
                    Key = "IS122", Node = "Turret@IS122", GunNode = "Gun@IS122",
                    GunPivotInTurret = new Vector3(0f, 0.366f, 1.253f),
                    TurretHeight = 0.819f, TurretRadius = 1.1f,
                    TurretSlots = new[]{
                        new Vector3(-0.42f, 0.214f, 0.211f),
                        new Vector3(0.42f, 0.214f, 0.111f),
                        new Vector3(-0.46f, 0.314f, -0.589f),
                        new Vector3(0.4f, 0.314f, -0.589f)
                    },
                    Bodies = new[]{ IsIS122TurretRing(), IsIS122Turret(), IsIS122Mantlet(), IsIS122CupolaZone() },
                    Modules = new[]{
                        new ModuleBoxDef(ModuleKind.Radio, ArmorFrame.Turret, new Vector3(-0.3f, 0.264f, -1.589f), new Vector3(0.3f, 0.564f, -1.289f)),
                        new ModuleBoxDef(ModuleKind.Surveying, ArmorFrame.Turret, new Vector3(-0.66f, 0.664f, -0.789f), new Vector3(-0.26f, 1.014f, -0.389f)),
                        new ModuleBoxDef(ModuleKind.Gun, ArmorFrame.Turret, new Vector3(-0.18f, 0.214f, 0.111f), new Vector3(0.18f, 0.564f, 1.211f))
                    }
                }
            },
            Guns = new[]{
                new GunVariantDef { Key = "D5T", Node = "Barrel@D5T", Muzzle = "Muzzle@D5T", BarrelLength = 3.327f, BarrelRadius = 0.0766f, Bodies = new[]{ IsD5TBarrel() } },
                new GunVariantDef { Key = "D5TBM", Node = "Barrel@D5TBM", Muzzle = "Muzzle@D5TBM", BarrelLength = 4.007f, BarrelRadius = 0.0945f, Bodies = new[]{ IsD5TBMBarrel() } },
                new GunVariantDef { Key = "D10T", Node = "Barrel@D10T", Muzzle = "Muzzle@D10T", BarrelLength = 4.178f, BarrelRadius = 0.1575f, Bodies = new[]{ IsD10TBarrel() } },
                new GunVariantDef { Key = "D25", Node = "Barrel@D25", Muzzle = "Muzzle@D25", BarrelLength = 4.478f, BarrelRadius = 0.104f, Bodies = new[]{ IsD25Barrel() } },
                new GunVariantDef { Key = "D25T", Node = "Barrel@D25T", Muzzle = "Muzzle@D25T", BarrelLength = 4.509f, BarrelRadius = 0.104f, Bodies = new[]{ IsD25TBarrel() } }
            },
            TurretKeys = new()
            {
                ["ussr:is:turret:is_85"] = "IS85",
                ["ussr:is:turret:is_122"] = "IS122"
            },
            GunKeys = new()
            {
                ["ussr:gun:85_mm_d_5t"] = "D5T",
                ["ussr:gun:85_mm_d5t_85bm"] = "D5TBM",
                ["ussr:gun:100_mm_d10t"] = "D10T",
                ["ussr:gun:122_mm_d_2_5t"] = "D25",
                ["ussr:gun:122_mm_d_25t"] = "D25T"
            }
        };
    }
    /// <summary>
    /// The first read runs BuildTiger and stores the result in _tiger. Later reads return that same
    /// instance while the field is non-null. If BuildTiger throws, nothing is stored, and the next
    /// read tries again.
    /// </summary>
    public static VehicleModelSource Tiger => _tiger ?? (_tiger = BuildTiger());

    /// <summary>
    /// Follows the same layout as BuildIs, with eight wheel stations and two turret variants that
    /// get separate barrel variants. The sponson FuelTank and AmmoRack boxes run from x = ±1.00 to
    /// ±1.522. That is 0.08 inside HullHalfWidth 1.602 and outside LowerHalfWidth 0.960. The fuel
    /// tanks start at y = 1.16, just above TrackHeight 1.159.
    /// </summary>
    private static VehicleModelSource BuildTiger()
    {
        // The TurretRotator box again centres on TurretPivot z: (−1.0747 + 0.7253) / 2 = −0.1747,
        // with half-length 0.90. Its top, 1.757, sits 0.02 below RoofY 1.777. TurretPivot y (1.77)
        // is 0.007 below RoofY here, whereas in BuildIs the two values are equal.
        return new VehicleModelSource
        {
            Name = "tiger",
            TurretPivot = new Vector3(0f, 1.77f, -0.1747f),
            WheelZ = new[]{-1.7813f, -1.2819f, -0.7638f, -0.2644f, 0.2658f, 0.7652f, 1.3067f, 1.8061f},
            WheelRadius = 0.477f,
            TrackGauge = 2.848f,
            TrackWidth = 0.725f,
            TrackHeight = 1.159f,
            RoofY = 1.777f,
            SponsonY = 1.390f,
            LowerHalfWidth = 0.960f,
            HullHalfWidth = 1.602f,
            Bodies = new[]
            {
                TigerHullLower(), TigerHullUpper(), TigerTrackLeft(), TigerTrackRight()
            },
            Modules = new[] {
                new ModuleBoxDef(ModuleKind.Engine, ArmorFrame.Hull, new Vector3(-0.75f, 0.522f, -2.62f), new Vector3(0.75f, 1.55f, -1.2f)),
                new ModuleBoxDef(ModuleKind.Engine, ArmorFrame.Hull, new Vector3(-0.70f, 0.62f, 2.05f), new Vector3(0.70f, 1.22f, 2.60f)),
                new ModuleBoxDef(ModuleKind.FuelTank, ArmorFrame.Hull, new Vector3(-1.522f, 1.16f, -2.60f), new Vector3(-1.00f, 1.62f, -1.50f)),
                new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(-1.522f, 1.25f, -0.90f), new Vector3(-1.00f, 1.68f, 1.30f)),
                new ModuleBoxDef(ModuleKind.FuelTank, ArmorFrame.Hull, new Vector3(1.00f, 1.16f, -2.60f), new Vector3(1.522f, 1.62f, -1.50f)),
                new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(1.00f, 1.25f, -0.90f), new Vector3(1.522f, 1.68f, 1.30f)),
                new ModuleBoxDef(ModuleKind.Radio, ArmorFrame.Hull, new Vector3(0.30f, 1.35f, 1.45f), new Vector3(0.80f, 1.65f, 1.90f)),
                new ModuleBoxDef(ModuleKind.TurretRotator, ArmorFrame.Hull, new Vector3(-0.90f, 1.627f, -1.0747f), new Vector3(0.90f, 1.757f, 0.7253f)),
            },
            DriverSlot = new Vector3(-0.55f, 1.20f, 1.85f),
            RadioSlot = new Vector3(0.55f, 1.20f, 1.85f),
            Turrets = new[]
            {
                new TurretVariantDef
                {
                    // H2 has four bodies, and P adds a bustle and a mantlet nose for six. Their
                    // gun pivot heights differ (0.4772 against 0.4161), while both use z = 1.10
                    // and radius 1.10. GunKeys joins a turret id and a gun id with '/', so one gun
                    // resolves to an H2 barrel (L70) or a P barrel (L70P). Each bare gun id maps
                    // to the same value as its H2 pair, and KwK43 has only a bare id. This
                    // indexer-style initializer keeps the last value when a key repeats, rather
                    // than throwing.
                    Key = "H2", Node = "Turret@H2", GunNode = "Gun@H2",
                    GunPivotInTurret = new Vector3(0f, 0.4772f, 1.10f),
                    TurretHeight = 0.901f, TurretRadius = 1.10f,
                    TurretSlots = new[]{
                        new Vector3(-0.45f, 0.20f, 0.3747f),
                        new Vector3(0.45f, 0.20f, 0.1747f),
                        new Vector3(-0.25f, 0.33f, -0.3253f),
                        new Vector3(0.40f, 0.23f, -0.4253f)
                    },
                    Bodies = new[]{ TigerH2Turret(), TigerH2TurretFront(), TigerH2Cupola(), TigerH2Mantlet() },
                    Modules = new[]{
                        new ModuleBoxDef(ModuleKind.Surveying, ArmorFrame.Turret, new Vector3(-0.50f, 0.63f, -0.5753f), new Vector3(0.08f, 0.98f, -0.0753f)),
                        new ModuleBoxDef(ModuleKind.Gun, ArmorFrame.Turret, new Vector3(-0.20f, 0.25f, -0.0253f), new Vector3(0.20f, 0.65f, 1.0347f)),
                    }
                },
                new TurretVariantDef
                {
                    Key = "P", Node = "Turret@P", GunNode = "Gun@P",
                    GunPivotInTurret = new Vector3(0f, 0.4161f, 1.10f),
                    TurretHeight = 0.839f, TurretRadius = 1.10f,
                    TurretSlots = new[]{
                        new Vector3(-0.45f, 0.20f, 0.4247f),
                        new Vector3(0.45f, 0.20f, 0.2247f),
                        new Vector3(-0.55f, 0.33f, -0.3253f),
                        new Vector3(0.40f, 0.23f, -0.5253f)
                    },
                    Bodies = new[]{ TigerPTurret(), TigerPTurretFront(), TigerPTurretBustle(), TigerPCupola(), TigerPMantlet(), TigerPMantletNose() },
                    Modules = new[]{
                        new ModuleBoxDef(ModuleKind.Surveying, ArmorFrame.Turret, new Vector3(-0.85f, 0.68f, -0.6253f), new Vector3(-0.25f, 1.03f, -0.0253f)),
                        new ModuleBoxDef(ModuleKind.Gun, ArmorFrame.Turret, new Vector3(-0.20f, 0.21f, -0.1253f), new Vector3(0.20f, 0.61f, 1.1747f)),
                    }
                }
            },
            Guns = new[] {
                new GunVariantDef { Key = "L70", Node = "Barrel@L70", Muzzle = "Muzzle@L70", BarrelLength = 4.375f, BarrelRadius = 0.084f, Bodies = new[]{ TigerL70Barrel() } },
                new GunVariantDef { Key = "L28", Node = "Barrel@L28", Muzzle = "Muzzle@L28", BarrelLength = 1.974f, BarrelRadius = 0.0987f, Bodies = new[]{ TigerL28Barrel() } },
                new GunVariantDef { Key = "KwK36", Node = "Barrel@KwK36", Muzzle = "Muzzle@KwK36", BarrelLength = 4.034f, BarrelRadius = 0.080f, Bodies = new[]{ TigerKwK36Barrel() } },
                new GunVariantDef { Key = "L70P", Node = "Barrel@L70P", Muzzle = "Muzzle@L70P", BarrelLength = 4.635f, BarrelRadius = 0.1061f, Bodies = new[]{ TigerL70PBarrel() } },
                new GunVariantDef { Key = "L28P", Node = "Barrel@L28P", Muzzle = "Muzzle@L28P", BarrelLength = 2.097f, BarrelRadius = 0.0987f, Bodies = new[]{ TigerL28PBarrel() } },
                new GunVariantDef { Key = "KwK36P", Node = "Barrel@KwK36P", Muzzle = "Muzzle@KwK36P", BarrelLength = 4.228f, BarrelRadius = 0.080f, Bodies = new[]{ TigerKwK36PBarrel() } },
                new GunVariantDef { Key = "KwK43", Node = "Barrel@KwK43", Muzzle = "Muzzle@KwK43", BarrelLength = 5.575f, BarrelRadius = 0.1743f, Bodies = new[]{ TigerKwK43Barrel() } }
            },
            TurretKeys = new()
            {
                ["germany:tiger:turret:pzkpfw_vi_tiger_i_turm_ausf_h2"] = "H2",
                ["germany:tiger:turret:pzkpfw_vi_tiger_i_porscheturm"] = "P"
            },
            GunKeys = new()
            {
                ["germany:tiger:turret:pzkpfw_vi_tiger_i_turm_ausf_h2/germany:gun:7_5_cm_kwk_42_l_70"] = "L70",
                ["germany:tiger:turret:pzkpfw_vi_tiger_i_porscheturm/germany:gun:7_5_cm_kwk_42_l_70"] = "L70P",
                ["germany:gun:7_5_cm_kwk_42_l_70"] = "L70",
                ["germany:tiger:turret:pzkpfw_vi_tiger_i_turm_ausf_h2/germany:gun:10_5_cm_kwk_42_l_28"] = "L28",
                ["germany:tiger:turret:pzkpfw_vi_tiger_i_porscheturm/germany:gun:10_5_cm_kwk_42_l_28"] = "L28P",
                ["germany:gun:10_5_cm_kwk_42_l_28"] = "L28",
                ["germany:tiger:turret:pzkpfw_vi_tiger_i_turm_ausf_h2/germany:gun:8_8_cm_kwk_36_l_56"] = "KwK36",
                ["germany:tiger:turret:pzkpfw_vi_tiger_i_porscheturm/germany:gun:8_8_cm_kwk_36_l_56"] = "KwK36P",
                ["germany:gun:8_8_cm_kwk_36_l_56"] = "KwK36",
                ["germany:gun:8_8_cm_kwk_43_l_71"] = "KwK43"
            }
        };
    }

    /// <summary>
    /// Uses the same lazy pattern as Tiger, backed by _kv3. BuildKv3 runs on the first read, and
    /// its finished result is stored.
    /// </summary>
    public static VehicleModelSource Kv3 => _kv3 ?? (_kv3 = BuildKv3());
}

}
