/*
 * Builds the kv3, is3 and is4 vehicle descriptions. Each builder creates an empty
 * VehicleModelSource, assigns every field in turn and returns it. Kv3 and Is3 properties cache the
 * result: the Kv3 property runs BuildKv3, and Is3, Is4 and Is7 use ??= in the same way. The fields
 * match those set by the object initializers for IS and Tiger: hull sizes, wheel stations, hull
 * bodies and module boxes, crew slots, turret and gun variants, and id-to-key maps. These
 * dictionaries use the Add form of collection initializer, so a repeated key throws when the
 * builder runs.
 */
using System.Collections.Generic;
using System.Numerics;
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content;

public static partial class VehicleModels
{
    /// <summary>
    /// The Kv3 property calls this builder and keeps what it returns. This method itself stores
    /// nothing.
    /// </summary>
    static VehicleModelSource BuildKv3()
    {
        // All fields are filled on this local before it is returned, so the caching property never
        // stores a half-built object. If any body builder throws, nothing is cached.
        var s = new VehicleModelSource();
        s.Name = "kv3";
        s.TurretPivot = new Vector3(0f, 1.6666f, 0.3761f);
        s.WheelZ = new[] { -2.5333f, -1.8011f, -0.714f, 0.2143f, 0.9469f, 1.6882f, 2.604f };
        s.WheelRadius = 0.349f;
        s.TrackGauge = 2.7192f;
        s.TrackWidth = 0.611f;
        s.TrackHeight = 1.2936f;
        s.RoofY = 1.676f;
        s.SponsonY = 1.34f;
        // Both half-widths are 0.983. In IS the lower and hull half-widths differ (0.832 against
        // 1.315).
        s.LowerHalfWidth = 0.983f;
        s.HullHalfWidth = 0.983f;
        s.Bodies = new[] { Kv3HullLower(), Kv3HullUpper(), Kv3HullRearOverhang(), Kv3TrackLeft(), Kv3TrackRight() };
        // The rotator box spans z −0.4739…1.2261, so it centres on TurretPivot z 0.3761 with
        // half-length 0.85. Its top, 1.656, is 0.02 below RoofY 1.676, the same clearance as IS
        // and Tiger. Unlike IS, kv3 keeps its Radio box in the hull, at x 0.3…0.8. As in IS, the
        // second Engine box extends the first rearward from the shared face at z = −3.2.
        s.Modules = new[]
        {
            new ModuleBoxDef(ModuleKind.Engine, ArmorFrame.Hull, new Vector3(-0.75f, 0.5794f, -3.2f), new Vector3(0.75f, 1.55f, -1.4f)),
            new ModuleBoxDef(ModuleKind.Engine, ArmorFrame.Hull, new Vector3(-0.75f, 0.6194f, -3.62f), new Vector3(0.75f, 1.1f, -3.2f)),
            new ModuleBoxDef(ModuleKind.FuelTank, ArmorFrame.Hull, new Vector3(-0.903f, 0.5794f, -1.3f), new Vector3(-0.583f, 1.26f, -0.05f)),
            new ModuleBoxDef(ModuleKind.FuelTank, ArmorFrame.Hull, new Vector3(0.583f, 0.5794f, -1.3f), new Vector3(0.903f, 1.26f, -0.05f)),
            new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(-0.6f, 0.5594f, -0.9f), new Vector3(0.6f, 0.8794f, 1.2f)),
            new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(-0.903f, 0.9494f, 0.05f), new Vector3(-0.683f, 1.26f, 1.25f)),
            new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(0.683f, 0.9494f, 0.05f), new Vector3(0.903f, 1.26f, 1.25f)),
            new ModuleBoxDef(ModuleKind.Radio, ArmorFrame.Hull, new Vector3(0.3f, 1.05f, 2f), new Vector3(0.8f, 1.45f, 2.45f)),
            new ModuleBoxDef(ModuleKind.TurretRotator, ArmorFrame.Hull, new Vector3(-0.85f, 1.516f, -0.4739f), new Vector3(0.85f, 1.656f, 1.2261f)),
        };
        s.DriverSlot = new Vector3(0f, 1.05f, 2.45f);
        s.RadioSlot = new Vector3(-0.45f, 1.05f, 2.4f);
        s.Turrets = new[]
        {
            new TurretVariantDef {
                // KV220 adds a bustle body and uses TurretRadius 1.0, against 1.1 for KV3. Each
                // turret carries only Surveying and Gun boxes. GunPivotInTurret z sits ahead of
                // the Gun box front by 0.0868 here (1.1107 − 1.0239) and by 0.0328 on KV3 (1.1567
                // − 1.1239).
                Key = "KV220", Node = "Turret@KV220", GunNode = "Gun@KV220",
                GunPivotInTurret = new Vector3(0f, 0.5834f, 1.1107f),
                TurretHeight = 1.0484f, TurretRadius = 1.0f,
                TurretSlots = new[] { new Vector3(-0.42f, 0.3834f, 0.2739f), new Vector3(0.42f, 0.3834f, 0.1739f), new Vector3(-0.4f, 0.4834f, -0.5261f), new Vector3(0.4f, 0.4834f, -0.6261f) },
                Bodies = new[] { Kv3KV220Turret(), Kv3KV220TurretBustle(), Kv3KV220TurretCheekLeft(), Kv3KV220TurretCheekRight(), Kv3KV220TurretEmbrasure(), Kv3KV220Mantlet(), Kv3KV220CupolaZone() },
                Modules = new[]
                {
                    new ModuleBoxDef(ModuleKind.Surveying, ArmorFrame.Turret, new Vector3(-0.65f, 0.7334f, -0.7261f), new Vector3(-0.25f, 1.0334f, -0.2261f)),
                    new ModuleBoxDef(ModuleKind.Gun, ArmorFrame.Turret, new Vector3(-0.2f, 0.3834f, 0.1239f), new Vector3(0.2f, 0.7834f, 1.0239f)),
                },
            },
            new TurretVariantDef {
                Key = "KV3", Node = "Turret@KV3", GunNode = "Gun@KV3",
                GunPivotInTurret = new Vector3(0f, 0.5093f, 1.1567f),
                TurretHeight = 1.0684f, TurretRadius = 1.1f,
                TurretSlots = new[] { new Vector3(-0.42f, 0.3334f, 0.3739f), new Vector3(0.42f, 0.3334f, 0.1739f), new Vector3(-0.35f, 0.4334f, -0.6261f), new Vector3(0.4f, 0.4334f, -0.6761f) },
                Bodies = new[] { Kv3KV3Turret(), Kv3KV3TurretCheekLeft(), Kv3KV3TurretCheekRight(), Kv3KV3TurretEmbrasure(), Kv3KV3Mantlet(), Kv3KV3CupolaZone() },
                Modules = new[]
                {
                    new ModuleBoxDef(ModuleKind.Surveying, ArmorFrame.Turret, new Vector3(-0.55f, 0.7834f, -0.9261f), new Vector3(-0.05f, 1.0534f, -0.4261f)),
                    new ModuleBoxDef(ModuleKind.Gun, ArmorFrame.Turret, new Vector3(-0.2f, 0.3334f, 0.1739f), new Vector3(0.2f, 0.7134f, 1.1239f)),
                },
            },
        };
        // Each gun that fits both turrets has two variants: a plain one for KV220 and a K3 one for
        // KV3. The K3 barrel is slightly longer, for example F30 3.228 against F30K3 3.268, with
        // the same radius. D10T, D25 and D25T have one variant each.
        s.Guns = new[]
        {
            new GunVariantDef { Key = "F30", Node = "Barrel@F30", Muzzle = "Muzzle@F30", BarrelLength = 3.228f, BarrelRadius = 0.083f,
                Bodies = new[] { Kv3F30Barrel() } },
            new GunVariantDef { Key = "ZiS6", Node = "Barrel@ZiS6", Muzzle = "Muzzle@ZiS6", BarrelLength = 4.031f, BarrelRadius = 0.0945f,
                Bodies = new[] { Kv3ZiS6Barrel() } },
            new GunVariantDef { Key = "S31", Node = "Barrel@S31", Muzzle = "Muzzle@S31", BarrelLength = 3.567f, BarrelRadius = 0.0851f,
                Bodies = new[] { Kv3S31Barrel() } },
            new GunVariantDef { Key = "F30K3", Node = "Barrel@F30K3", Muzzle = "Muzzle@F30K3", BarrelLength = 3.268f, BarrelRadius = 0.083f,
                Bodies = new[] { Kv3F30K3Barrel() } },
            new GunVariantDef { Key = "ZiS6K3", Node = "Barrel@ZiS6K3", Muzzle = "Muzzle@ZiS6K3", BarrelLength = 4.045f, BarrelRadius = 0.0945f,
                Bodies = new[] { Kv3ZiS6K3Barrel() } },
            new GunVariantDef { Key = "S31K3", Node = "Barrel@S31K3", Muzzle = "Muzzle@S31K3", BarrelLength = 3.624f, BarrelRadius = 0.0851f,
                Bodies = new[] { Kv3S31K3Barrel() } },
            new GunVariantDef { Key = "D10T", Node = "Barrel@D10T", Muzzle = "Muzzle@D10T", BarrelLength = 4.309f, BarrelRadius = 0.1166f,
                Bodies = new[] { Kv3D10TBarrel() } },
            new GunVariantDef { Key = "D25", Node = "Barrel@D25", Muzzle = "Muzzle@D25", BarrelLength = 4.585f, BarrelRadius = 0.1061f,
                Bodies = new[] { Kv3D25Barrel() } },
            new GunVariantDef { Key = "D25T", Node = "Barrel@D25T", Muzzle = "Muzzle@D25T", BarrelLength = 4.576f, BarrelRadius = 0.1061f,
                Bodies = new[] { Kv3D25TBarrel() } },
        };
        // With the Add form, a duplicated id throws ArgumentException when BuildKv3 runs. That
        // would leave Kv3 uncached and make every read throw.
        s.TurretKeys = new Dictionary<string, string>
        {
            { "ussr:kv3:turret:mod_kv_220", "KV220" },
            { "ussr:kv3:turret:kv_3", "KV3" },
        };
        // A composite 'turret/gun' id selects the KV3-specific K3 barrel. The bare gun id maps to
        // the KV220 variant, the same as the mod_kv_220 composite. D10T, D25 and D25T have only
        // bare ids, so they resolve to one barrel on either turret.
        s.GunKeys = new Dictionary<string, string>
        {
            { "ussr:kv3:turret:mod_kv_220/ussr:gun:85_mm_f_30", "F30" },
            { "ussr:kv3:turret:kv_3/ussr:gun:85_mm_f_30", "F30K3" },
            { "ussr:gun:85_mm_f_30", "F30" },
            { "ussr:kv3:turret:mod_kv_220/ussr:gun:85_mm_s_31", "S31" },
            { "ussr:kv3:turret:kv_3/ussr:gun:85_mm_s_31", "S31K3" },
            { "ussr:gun:85_mm_s_31", "S31" },
            { "ussr:kv3:turret:mod_kv_220/ussr:gun:107_mm_zis_6", "ZiS6" },
            { "ussr:kv3:turret:kv_3/ussr:gun:107_mm_zis_6", "ZiS6K3" },
            { "ussr:gun:107_mm_zis_6", "ZiS6" },
            { "ussr:gun:100_mm_d10t", "D10T" },
            { "ussr:gun:122_mm_d_2_5t", "D25" },
            { "ussr:gun:122_mm_d_25t", "D25T" },
        };
        return s;
    }

    /// <summary>
    /// ??= assigns only while _is3 is null. BuildIs3 therefore runs on the first read, and again
    /// only if an earlier build threw.
    /// </summary>
    public static VehicleModelSource Is3 => _is3 ??= BuildIs3();

    /// <summary>
    /// Follows the same sequence as BuildKv3. Here TurretPivot y, 1.6278, sits 0.0978 above RoofY
    /// 1.53, and the hull has no Radio box.
    /// </summary>
    static VehicleModelSource BuildIs3()
    {
        var s = new VehicleModelSource();
        s.Name = "is3";
        s.TurretPivot = new Vector3(0f, 1.6278f, 0.769f);
        s.WheelZ = new[] { -2.146f, -1.4106f, -0.4638f, 0.3932f, 1.3049f, 2.1797f };
        s.WheelRadius = 0.3296f;
        s.TrackGauge = 2.568f;
        s.TrackWidth = 0.6847f;
        s.TrackHeight = 1.0186f;
        s.RoofY = 1.53f;
        s.SponsonY = 1.17f;
        s.LowerHalfWidth = 0.87f;
        s.HullHalfWidth = 1.585f;
        s.Bodies = new[] { Is3HullLower(), Is3HullUpper(), Is3EngineDeck(), Is3TrackLeft(), Is3TrackRight() };
        // The rotator box spans z −0.131…1.669, so it centres on TurretPivot z 0.769 with
        // half-length 0.9. Its top, 1.51, is again 0.02 below RoofY. The FuelTank and upper
        // AmmoRack boxes are mirrored pairs in x.
        s.Modules = new[]
        {
            new ModuleBoxDef(ModuleKind.Engine, ArmorFrame.Hull, new Vector3(-0.72f, 0.49f, -2.7f), new Vector3(0.72f, 1.45f, -1.0f)),
            new ModuleBoxDef(ModuleKind.Engine, ArmorFrame.Hull, new Vector3(-0.72f, 0.53f, -3.05f), new Vector3(0.72f, 0.95f, -2.7f)),
            new ModuleBoxDef(ModuleKind.FuelTank, ArmorFrame.Hull, new Vector3(-0.79f, 0.49f, -0.95f), new Vector3(-0.49f, 1.12f, 0.2f)),
            new ModuleBoxDef(ModuleKind.FuelTank, ArmorFrame.Hull, new Vector3(0.49f, 0.49f, -0.95f), new Vector3(0.79f, 1.12f, 0.2f)),
            new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(-0.62f, 0.47f, -0.7f), new Vector3(0.62f, 0.77f, 1.2f)),
            new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(-0.79f, 0.83f, 0.25f), new Vector3(-0.59f, 1.09f, 1.3f)),
            new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(0.59f, 0.83f, 0.25f), new Vector3(0.79f, 1.09f, 1.3f)),
            new ModuleBoxDef(ModuleKind.TurretRotator, ArmorFrame.Hull, new Vector3(-0.9f, 1.37f, -0.131f), new Vector3(0.9f, 1.51f, 1.669f)),
        };
        s.DriverSlot = new Vector3(0f, 0.95f, 2.35f);
        s.RadioSlot = new Vector3(0.45f, 0.95f, 2.1f);
        s.Turrets = new[]
        {
            new TurretVariantDef {
                // KIR1 and IS3 share pivot, slots and modules. They differ in TurretHeight (0.6602
                // against 0.6372), node names and body builders, and they list TurretRing and
                // CupolaZone in opposite order. The Gun box front, at z 1.131, lies 0.1949 behind
                // GunPivotInTurret z 1.3259.
                Key = "KIR1", Node = "Turret@KIR1", GunNode = "Gun@KIR1",
                GunPivotInTurret = new Vector3(0f, 0.1704f, 1.3259f),
                TurretHeight = 0.6602f, TurretRadius = 1.35f,
                TurretSlots = new[] { new Vector3(-0.45f, 0.1222f, 0.231f), new Vector3(0.45f, 0.1222f, 0.131f), new Vector3(-0.45f, 0.2222f, -0.419f), new Vector3(0.45f, 0.2222f, -0.519f) },
                Bodies = new[] { Is3KIR1Turret(), Is3KIR1TurretRoof(), Is3KIR1Mantlet(), Is3KIR1TurretRing(), Is3KIR1CupolaZone() },
                Modules = new[]
                {
                    new ModuleBoxDef(ModuleKind.Surveying, ArmorFrame.Turret, new Vector3(-0.65f, 0.3222f, -0.519f), new Vector3(-0.25f, 0.5922f, -0.119f)),
                    new ModuleBoxDef(ModuleKind.Gun, ArmorFrame.Turret, new Vector3(-0.2f, 0.0522f, 0.131f), new Vector3(0.2f, 0.3522f, 1.131f)),
                },
            },
            new TurretVariantDef {
                Key = "IS3", Node = "Turret@IS3", GunNode = "Gun@IS3",
                GunPivotInTurret = new Vector3(0f, 0.1704f, 1.3259f),
                TurretHeight = 0.6372f, TurretRadius = 1.35f,
                TurretSlots = new[] { new Vector3(-0.45f, 0.1222f, 0.231f), new Vector3(0.45f, 0.1222f, 0.131f), new Vector3(-0.45f, 0.2222f, -0.419f), new Vector3(0.45f, 0.2222f, -0.519f) },
                Bodies = new[] { Is3IS3Turret(), Is3IS3TurretRoof(), Is3IS3Mantlet(), Is3IS3CupolaZone(), Is3IS3TurretRing() },
                Modules = new[]
                {
                    new ModuleBoxDef(ModuleKind.Surveying, ArmorFrame.Turret, new Vector3(-0.65f, 0.3222f, -0.519f), new Vector3(-0.25f, 0.5922f, -0.119f)),
                    new ModuleBoxDef(ModuleKind.Gun, ArmorFrame.Turret, new Vector3(-0.2f, 0.0522f, 0.131f), new Vector3(0.2f, 0.3522f, 1.131f)),
                },
            },
        };
        s.Guns = new[]
        {
            new GunVariantDef { Key = "D10T", Node = "Barrel@D10T", Muzzle = "Muzzle@D10T", BarrelLength = 4.093f, BarrelRadius = 0.1092f,
                Bodies = new[] { Is3D10TBarrel() } },
            new GunVariantDef { Key = "D25", Node = "Barrel@D25", Muzzle = "Muzzle@D25", BarrelLength = 4.335f, BarrelRadius = 0.1019f,
                Bodies = new[] { Is3D25Barrel() } },
            new GunVariantDef { Key = "D25T", Node = "Barrel@D25T", Muzzle = "Muzzle@D25T", BarrelLength = 4.338f, BarrelRadius = 0.1019f,
                Bodies = new[] { Is3D25TBarrel() } },
            new GunVariantDef { Key = "BL9", Node = "Barrel@BL9", Muzzle = "Muzzle@BL9", BarrelLength = 5.006f, BarrelRadius = 0.126f,
                Bodies = new[] { Is3BL9Barrel() } },
        };
        s.TurretKeys = new Dictionary<string, string>
        {
            { "ussr:is3:turret:kirovets_1", "KIR1" },
            { "ussr:is3:turret:is_3", "IS3" },
        };
        // Only bare gun ids are listed, so each gun maps to one barrel whichever turret is fitted.
        // Entry order does not matter, because lookup is by key.
        s.GunKeys = new Dictionary<string, string>
        {
            { "ussr:gun:122_mm_d_2_5t", "D25" },
            { "ussr:gun:100_mm_d10t", "D10T" },
            { "ussr:gun:122_mm_d_25t", "D25T" },
            { "ussr:gun:122_mm_bl_9", "BL9" },
        };
        return s;
    }

    /// <summary>
    /// Uses the same ??= caching as Is3, backed by _is4.
    /// </summary>
    public static VehicleModelSource Is4 => _is4 ??= BuildIs4();

    /// <summary>
    /// Builds a single turret variant. The hull list adds two side skirt bodies to the lower hull,
    /// upper hull, engine deck and track bodies.
    /// </summary>
    static VehicleModelSource BuildIs4()
    {
        var s = new VehicleModelSource();
        s.Name = "is4";
        s.TurretPivot = new Vector3(0f, 1.5433f, 0.7898f);
        s.WheelZ = new[] { -2.1655f, -1.4424f, -0.6878f, -0.0121f, 0.6624f, 1.3344f, 2.0191f };
        s.WheelRadius = 0.3413f;
        s.TrackGauge = 2.4608f;
        s.TrackWidth = 0.7146f;
        s.TrackHeight = 1.0273f;
        s.RoofY = 1.54f;
        s.SponsonY = 1.06f;
        s.LowerHalfWidth = 0.83f;
        s.HullHalfWidth = 1.6f;
        s.Bodies = new[] { Is4HullLower(), Is4HullUpper(), Is4EngineDeck(), Is4SideSkirtLeft(), Is4SideSkirtRight(), Is4TrackLeft(), Is4TrackRight() };
        // Four of the six Engine boxes form mirrored pairs beside the centre: x ±0.84…±1.45 low
        // and ±0.84…±1.4 above. They lie outside LowerHalfWidth 0.83 but inside HullHalfWidth 1.6,
        // starting at y 1.09, above SponsonY 1.06. The rotator centres on TurretPivot z: (−0.1102
        // + 1.6898) / 2 = 0.7898. Its top, 1.52, is 0.02 below RoofY 1.54.
        s.Modules = new[]
        {
            new ModuleBoxDef(ModuleKind.Engine, ArmorFrame.Hull, new Vector3(-0.78f, 0.547f, -2.7f), new Vector3(0.78f, 1.4f, -0.95f)),
            new ModuleBoxDef(ModuleKind.Engine, ArmorFrame.Hull, new Vector3(-1.45f, 1.09f, -2.85f), new Vector3(-0.84f, 1.18f, -1.0f)),
            new ModuleBoxDef(ModuleKind.Engine, ArmorFrame.Hull, new Vector3(-1.4f, 1.18f, -2.1f), new Vector3(-0.84f, 1.44f, -1.0f)),
            new ModuleBoxDef(ModuleKind.Engine, ArmorFrame.Hull, new Vector3(0.84f, 1.09f, -2.85f), new Vector3(1.45f, 1.18f, -1.0f)),
            new ModuleBoxDef(ModuleKind.Engine, ArmorFrame.Hull, new Vector3(0.84f, 1.18f, -2.1f), new Vector3(1.4f, 1.44f, -1.0f)),
            new ModuleBoxDef(ModuleKind.Engine, ArmorFrame.Hull, new Vector3(-0.78f, 0.587f, -2.95f), new Vector3(0.78f, 1.12f, -2.7f)),
            new ModuleBoxDef(ModuleKind.FuelTank, ArmorFrame.Hull, new Vector3(-0.75f, 0.547f, -0.9f), new Vector3(-0.45f, 1.01f, 0.25f)),
            new ModuleBoxDef(ModuleKind.FuelTank, ArmorFrame.Hull, new Vector3(0.45f, 0.547f, -0.9f), new Vector3(0.75f, 1.01f, 0.25f)),
            new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(-0.62f, 0.527f, -0.7f), new Vector3(0.62f, 0.827f, 1.2f)),
            new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(-0.75f, 0.887f, 0.3f), new Vector3(-0.55f, 0.98f, 1.3f)),
            new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(0.55f, 0.887f, 0.3f), new Vector3(0.75f, 0.98f, 1.3f)),
            new ModuleBoxDef(ModuleKind.TurretRotator, ArmorFrame.Hull, new Vector3(-0.9f, 1.38f, -0.1102f), new Vector3(0.9f, 1.52f, 1.6898f)),
        };
        s.DriverSlot = new Vector3(0f, 0.95f, 2.3f);
        s.RadioSlot = new Vector3(0.45f, 0.95f, 2.1f);
        s.Turrets = new[]
        {
            new TurretVariantDef {
                // T701 is the only turret, so TurretKeys holds one id. Its body list adds a shield
                // beside the two cheeks. GunPivotInTurret z, 1.1059, is 0.0457 ahead of the Gun
                // box front at 1.0602.
                Key = "T701", Node = "Turret@T701", GunNode = "Gun@T701",
                GunPivotInTurret = new Vector3(0f, 0.3569f, 1.1059f),
                TurretHeight = 0.8367f, TurretRadius = 1.2f,
                TurretSlots = new[] { new Vector3(-0.45f, 0.2567f, 0.2102f), new Vector3(0.45f, 0.2567f, 0.1102f), new Vector3(-0.5f, 0.3567f, -0.5898f), new Vector3(0.45f, 0.3567f, -0.5398f) },
                Bodies = new[] { Is4T701Turret(), Is4T701TurretRing(), Is4T701TurretCheekLeft(), Is4T701TurretCheekRight(), Is4T701TurretShield(), Is4T701Mantlet(), Is4T701CupolaZone() },
                Modules = new[]
                {
                    new ModuleBoxDef(ModuleKind.Surveying, ArmorFrame.Turret, new Vector3(-0.75f, 0.5067f, -0.7898f), new Vector3(-0.25f, 0.7867f, -0.3398f)),
                    new ModuleBoxDef(ModuleKind.Gun, ArmorFrame.Turret, new Vector3(-0.2f, 0.1767f, 0.1102f), new Vector3(0.2f, 0.5067f, 1.0602f)),
                },
            },
        };
        s.Guns = new[]
        {
            new GunVariantDef { Key = "D25T", Node = "Barrel@D25T", Muzzle = "Muzzle@D25T", BarrelLength = 4.29f, BarrelRadius = 0.1019f,
                Bodies = new[] { Is4D25TBarrel() } },
            new GunVariantDef { Key = "M62", Node = "Barrel@M62", Muzzle = "Muzzle@M62", BarrelLength = 5.146f, BarrelRadius = 0.147f,
                Bodies = new[] { Is4M62Barrel() } },
        };
        s.TurretKeys = new Dictionary<string, string>
        {
            { "ussr:is4:turret:mod_701_no_5", "T701" },
        };
        // The id for D25T also appears in the IS, kv3 and is3 maps. Each builder creates its own
        // dictionary, though, so the same id resolves to that vehicle's own barrel variant.
        s.GunKeys = new Dictionary<string, string>
        {
            { "ussr:gun:122_mm_d_25t", "D25T" },
            { "ussr:gun:122_mm_m62_t2", "M62" },
        };
        return s;
    }

    /// <summary>
    /// Uses the same ??= caching as Is3 and Is4, backed by _is7 and BuildIs7.
    /// </summary>
    public static VehicleModelSource Is7 => _is7 ??= BuildIs7();
}
