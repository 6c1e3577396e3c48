/*
 * Assembles full vehicle descriptions as VehicleModelSource objects and builds four armor bodies
 * for another hull. BuildE75 and BuildE100 each fill one object with hull placement figures, an
 * ordered list of hull armor bodies from factory methods in this partial class, and hull and
 * turret module boxes. They also set crew slot positions, turret and gun variants, and two
 * dictionaries that map long identifier strings to variant keys. E100 builds its model on first
 * read and returns the stored object afterwards. The Kv methods build hull and track bodies in the
 * same vertex, plate and patch layout as the E100 parts.
 */
using System.Collections.Generic;
using System.Numerics;
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content
{
    public static partial class VehicleModels
    {
        /// <summary>
        /// Builds a new E75 description on every call; unlike E100 below, nothing here stores the
        /// result.
        /// </summary>
        private static VehicleModelSource BuildE75()
        {
            // WheelZ holds eight z positions in ascending order, from -2.0325 to 2.0893. Each
            // ModuleBoxDef gives a lower corner then an upper corner, and every coordinate of the
            // first vector is below the matching one of the second. The fuel tank and ammo rack
            // boxes come in pairs mirrored across x = 0, with x from -1.4 to -0.984 on one side
            // and 0.984 to 1.4 on the other. The two Engine boxes sit at opposite ends of the hull
            // along z.
            var s = new VehicleModelSource
            {
                Name = "e75",
                TurretPivot = new Vector3(-0.0104195762f, 1.88188944f, -0.17222175f),
                WheelZ = new[] { -2.0325f, -1.3783f, -0.8803f, -0.2261f, 0.271f, 0.9286f, 1.4472f, 2.0893f },
                WheelRadius = 0.49f,
                TrackGauge = 2.7517943f, TrackWidth = 0.7818073f, TrackHeight = 1.4088926f, RoofY = 1.8685275f, SponsonY = 1.45114f,
                LowerHalfWidth = 0.9440001f, HullHalfWidth = 1.5416f,
                Bodies = new[] { E75HullLower(), E75HullUpper(), E75TrackLeft(), E75TrackRight() },
                Modules = new[]
                {
                    new ModuleBoxDef(ModuleKind.Engine, ArmorFrame.Hull, new Vector3(-0.9f, 0.661499977f, -2.84999f), new Vector3(0.9f, 1.8f, -1.7f)),
                    new ModuleBoxDef(ModuleKind.Engine, ArmorFrame.Hull, new Vector3(-0.860000014f, 0.661499977f, 1.9f), new Vector3(0.860000014f, 1.29999948f, 2.45f)),
                    new ModuleBoxDef(ModuleKind.FuelTank, ArmorFrame.Hull, new Vector3(-1.39999926f, 1.35999942f, -2.99999952f), new Vector3(-0.984f, 1.75f, -1.89999950f)),
                    new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(-1.39999926f, 1.35999942f, -1.60000491f), new Vector3(-0.984f, 1.75f, 1)),
                    new ModuleBoxDef(ModuleKind.FuelTank, ArmorFrame.Hull, new Vector3(0.984f, 1.35999942f, -2.99999952f), new Vector3(1.39999926f, 1.75f, -1.89999950f)),
                    new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(0.984f, 1.35999942f, -1.60000491f), new Vector3(1.39999926f, 1.75f, 1)),
                    new ModuleBoxDef(ModuleKind.Radio, ArmorFrame.Hull, new Vector3(0.3f, 1.45f, 1.5f), new Vector3(0.8f, 1.78f, 2f)),
                    new ModuleBoxDef(ModuleKind.TurretRotator, ArmorFrame.Hull, new Vector3(-0.95f, 1.71849442f, -1.12223387f), new Vector3(0.95f, 1.8484945f, 0.777765f)),
                },
                DriverSlot = new Vector3(-0.55f, 1.3f, 1.95f), RadioSlot = new Vector3(0.55f, 1.3f, 1.95f),
                Turrets = new[]
                {
                    new TurretVariantDef
                    {
                        // Both turret variants share the gun pivot, the radius of 1.35, the three
                        // turret slots and the two module boxes. They differ only in TurretHeight
                        // (1.00306535 against 1.01611018) and in their three armor bodies. Node
                        // and GunNode are a prefix, '@' and the Key, and TurretKeys below maps
                        // each long turret identifier to "A" or "F".
                        Key = "A", Node = "Turret@A", GunNode = "Gun@A",
                        GunPivotInTurret = new Vector3(0.0627314448f, 0.415681541f, 1.45302391f),
                        TurretHeight = 1.00306535f, TurretRadius = 1.35f,
                        TurretSlots = new Vector3[] { new Vector3(-0.489606738f, 0.2181406f, 0.472222328f), new Vector3(0.510393232f, 0.218140602f, 0.272222161f), new Vector3(-0.439606726f, 0.3681f, -0.327777684f) },
                        Bodies = new[] { E75ATurret(), E75ACupola(), E75AMantlet() },
                        Modules = new[] { new ModuleBoxDef(ModuleKind.Surveying, ArmorFrame.Turret, new Vector3(-0.789606738f, 0.718140244f, -0.577776849f), new Vector3(-0.0896068215f, 1.11814022f, 0.122222471f)), new ModuleBoxDef(ModuleKind.Gun, ArmorFrame.Turret, new Vector3(-0.23960653f, 0.218140602f, -0.427777827f), new Vector3(0.3103934f, 0.6681406f, 1.37222207f)) },
                    },
                    new TurretVariantDef
                    {
                        Key = "F", Node = "Turret@F", GunNode = "Gun@F",
                        GunPivotInTurret = new Vector3(0.0627314448f, 0.415681541f, 1.45302391f),
                        TurretHeight = 1.01611018f, TurretRadius = 1.35f,
                        TurretSlots = new Vector3[] { new Vector3(-0.489606738f, 0.2181406f, 0.472222328f), new Vector3(0.510393232f, 0.218140602f, 0.272222161f), new Vector3(-0.439606726f, 0.3681f, -0.327777684f) },
                        Bodies = new[] { E75FTurret(), E75FCupola(), E75FMantlet() },
                        Modules = new[] { new ModuleBoxDef(ModuleKind.Surveying, ArmorFrame.Turret, new Vector3(-0.789606738f, 0.718140244f, -0.577776849f), new Vector3(-0.0896068215f, 1.11814022f, 0.122222471f)), new ModuleBoxDef(ModuleKind.Gun, ArmorFrame.Turret, new Vector3(-0.23960653f, 0.218140602f, -0.427777827f), new Vector3(0.3103934f, 0.6681406f, 1.37222207f)) },
                    },
                },
                Guns = new[]
                {
                    new GunVariantDef
                    {
                        // Six barrels, each with Node "Barrel@" plus Key and Muzzle "Muzzle@" plus
                        // Key. The KwK43 and KwK45 guns each have an A and an F barrel with one
                        // shared radius and slightly different lengths, for example 4.875696
                        // against 4.926267 for KwK43. GunKeys chooses between them through
                        // compound "turret id/gun id" keys. A bare KwK43 or KwK45 id maps to the A
                        // barrel, while KwK46 and KwK44 have only bare entries.
                        Key = "KwK43A", Node = "Barrel@KwK43A", Muzzle = "Muzzle@KwK43A",
                        BarrelLength = 4.875696f, BarrelRadius = 0.179630607f,
                        Bodies = new[] { E75KwK43ABarrel() },
                    },
                    new GunVariantDef
                    {
                        Key = "KwK43F", Node = "Barrel@KwK43F", Muzzle = "Muzzle@KwK43F",
                        BarrelLength = 4.926267f, BarrelRadius = 0.179630607f,
                        Bodies = new[] { E75KwK43FBarrel() },
                    },
                    new GunVariantDef
                    {
                        Key = "KwK45A", Node = "Barrel@KwK45A", Muzzle = "Muzzle@KwK45A",
                        BarrelLength = 5.184486f, BarrelRadius = 0.1851361f,
                        Bodies = new[] { E75KwK45ABarrel() },
                    },
                    new GunVariantDef
                    {
                        Key = "KwK45F", Node = "Barrel@KwK45F", Muzzle = "Muzzle@KwK45F",
                        BarrelLength = 5.233033f, BarrelRadius = 0.1851361f,
                        Bodies = new[] { E75KwK45FBarrel() },
                    },
                    new GunVariantDef
                    {
                        Key = "KwK46", Node = "Barrel@KwK46", Muzzle = "Muzzle@KwK46",
                        BarrelLength = 6.12450361f, BarrelRadius = 0.225826472f,
                        Bodies = new[] { E75KwK46Barrel() },
                    },
                    new GunVariantDef
                    {
                        Key = "KwK44", Node = "Barrel@KwK44", Muzzle = "Muzzle@KwK44",
                        BarrelLength = 5.46331072f, BarrelRadius = 0.2047652f,
                        Bodies = new[] { E75KwK44Barrel() },
                    },
                },
                TurretKeys = new Dictionary<string, string>
                {
                    { "germany:e75:turret:e_75_turm_ausf_a", "A" },
                    { "germany:e75:turret:e_75_turm_ausf_f", "F" },
                },
                GunKeys = new Dictionary<string, string>
                {
                    { "germany:e75:turret:e_75_turm_ausf_a/germany:gun:8_8_cm_kwk_43_l_71", "KwK43A" },
                    { "germany:e75:turret:e_75_turm_ausf_f/germany:gun:8_8_cm_kwk_43_l_71", "KwK43F" },
                    { "germany:gun:8_8_cm_kwk_43_l_71", "KwK43A" },
                    { "germany:e75:turret:e_75_turm_ausf_a/germany:gun:10_5_cm_kwk_45_l_52", "KwK45A" },
                    { "germany:e75:turret:e_75_turm_ausf_f/germany:gun:10_5_cm_kwk_45_l_52", "KwK45F" },
                    { "germany:gun:10_5_cm_kwk_45_l_52", "KwK45A" },
                    { "germany:gun:10_5_cm_kwk_46_l_68", "KwK46" },
                    { "germany:gun:12_8_cm_kwk_44_l_55", "KwK44" },
                },
            };
            // Every value in TurretKeys and GunKeys matches a Key declared in Turrets or Guns
            // above. Adding or renaming a variant therefore needs both the variant and its
            // dictionary entries changed together.
            return s;
        }

        /// <summary>
        /// Built on first read: BuildE100 runs once and its result is kept in _e100. Later reads
        /// return that same object, so any change made to it is seen by every later caller.
        /// </summary>
        public static VehicleModelSource E100 => _e100 ?? (_e100 = BuildE100());

        /// <summary>
        /// Builds the E100 description in the same shape as BuildE75, but with one turret variant
        /// and two guns.
        /// </summary>
        private static VehicleModelSource BuildE100()
        {
            // Bodies lists 23 entries: lower hull, upper hull, nose and both tracks, then eighteen
            // skirt segments. The segments run left side first, each side ordered 0, 1, 2, then 0F
            // to 2F, then 0B to 2B; R0B, R1B and R2B are built by E100SkirtR0B, E100SkirtR1B and
            // E100SkirtR2B. The module boxes follow the lower-corner-first rule, with tanks and
            // racks mirrored at x from -1.5 to -1.04 and from 1.04 to 1.5.
            var s = new VehicleModelSource
            {
                Name = "e100",
                TurretPivot = new Vector3(0f, 1.79981828f, -0.1236608f),
                WheelZ = new[] { -2.2939f, -1.5983f, -0.9069f, -0.2214f, 0.473f, 1.1614f, 1.8646f, 2.5592f },
                WheelRadius = 0.539f,
                TrackGauge = 3.05339813f, TrackWidth = 0.9907318f, TrackHeight = 1.377918f, RoofY = 1.80257595f, SponsonY = 1.44492543f,
                LowerHalfWidth = 0.999999f, HullHalfWidth = 1.58550823f,
                Bodies = new[] { E100HullLower(), E100HullUpper(), E100HullNose(), E100TrackLeft(), E100TrackRight(), E100SkirtL0(), E100SkirtL1(), E100SkirtL2(), E100SkirtL0F(), E100SkirtL1F(), E100SkirtL2F(), E100SkirtL0B(), E100SkirtL1B(), E100SkirtL2B(), E100SkirtR0(), E100SkirtR1(), E100SkirtR2(), E100SkirtR0F(), E100SkirtR1F(), E100SkirtR2F(), E100SkirtR0B(), E100SkirtR1B(), E100SkirtR2B() },
                Modules = new[]
                {
                    new ModuleBoxDef(ModuleKind.Engine, ArmorFrame.Hull, new Vector3(-0.9500005f, 0.5519979f, -3.0500313f), new Vector3(0.9500005f, 1.74999094f, -1.80002952f)),
                    new ModuleBoxDef(ModuleKind.Engine, ArmorFrame.Hull, new Vector3(-0.9500005f, 0.5519979f, 2.69996929f), new Vector3(0.9500005f, 1.25f, 3.30000949f)),
                    new ModuleBoxDef(ModuleKind.FuelTank, ArmorFrame.Hull, new Vector3(-1.5f, 1.32f, -2.99999952f), new Vector3(-1.04f, 1.75f, -1.89999950f)),
                    new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(-1.5f, 1.32f, -1.60000253f), new Vector3(-1.04f, 1.75f, 1.20000243f)),
                    new ModuleBoxDef(ModuleKind.FuelTank, ArmorFrame.Hull, new Vector3(1.04f, 1.32f, -2.99999952f), new Vector3(1.5f, 1.75f, -1.89999950f)),
                    new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(1.04f, 1.32f, -1.60000253f), new Vector3(1.5f, 1.75f, 1.20000243f)),
                    new ModuleBoxDef(ModuleKind.Radio, ArmorFrame.Hull, new Vector3(0.4f, 1.45f, 1.8f), new Vector3(0.9f, 1.78f, 2.3f)),
                    new ModuleBoxDef(ModuleKind.TurretRotator, ArmorFrame.Hull, new Vector3(-1.1f, 1.65264928f, -1.2237f), new Vector3(1.1f, 1.7826494f, 0.9763f)),
                },
                DriverSlot = new Vector3(-0.7f, 1.2f, 2.35f), RadioSlot = new Vector3(0.7f, 1.2f, 2.35f),
                Turrets = new[]
                {
                    new TurretVariantDef
                    {
                        // The single variant B has four turret slots where each E75 turret has
                        // three. Its bodies come from E100BTurret, E100BMantletCollar and
                        // E100BMantlet. GunPivotInTurret sits at x = -0.08044642, just off the x =
                        // 0 plane across which E100BTurret's vertices are mirrored.
                        Key = "B", Node = "Turret@B", GunNode = "Gun@B",
                        GunPivotInTurret = new Vector3(-0.08044642f, 0.631221843f, 1.2908926f),
                        TurretHeight = 1.32421994f, TurretRadius = 1.5f,
                        TurretSlots = new Vector3[] { new Vector3(-0.850000143f, 0.4502195f, 0.423692942f), new Vector3(0.850000143f, 0.450219542f, 0.223692924f), new Vector3(-0.800000131f, 0.550219536f, -0.576307118f), new Vector3(0.850000143f, 0.4502195f, -0.776307166f) },
                        Bodies = new[] { E100BTurret(), E100BMantletCollar(), E100BMantlet() },
                        Modules = new[] { new ModuleBoxDef(ModuleKind.Surveying, ArmorFrame.Turret, new Vector3(-0.8f, 0.900219679f, -0.626307607f), new Vector3(-0.100000069f, 1.25021958f, 0.0736924112f)), new ModuleBoxDef(ModuleKind.Gun, ArmorFrame.Turret, new Vector3(-0.300000042f, 0.400219917f, -0.476307631f), new Vector3(0.399999976f, 0.850219727f, 1.32369232f)) },
                    },
                },
                Guns = new[]
                {
                    new GunVariantDef
                    {
                        // The two barrels share a radius. KwK44L38 is 1.113676 shorter than KwK44
                        // (4.8526 against 5.966276). Unlike the E75, GunKeys here holds only bare
                        // gun ids, with no turret prefix. The KwK44 key also exists in the E75
                        // model with another barrel length, because each model keeps its own
                        // variant lists.
                        Key = "KwK44", Node = "Barrel@KwK44", Muzzle = "Muzzle@KwK44",
                        BarrelLength = 5.966276f, BarrelRadius = 0.2162889f,
                        Bodies = new[] { E100KwK44Barrel() },
                    },
                    new GunVariantDef
                    {
                        Key = "KwK44L38", Node = "Barrel@KwK44L38", Muzzle = "Muzzle@KwK44L38",
                        BarrelLength = 4.8526f, BarrelRadius = 0.2162889f,
                        Bodies = new[] { E100KwK44L38Barrel() },
                    },
                },
                TurretKeys = new Dictionary<string, string>
                {
                    { "germany:e100:turret:e_100_turm_ausf_b", "B" },
                },
                GunKeys = new Dictionary<string, string>
                {
                    { "germany:gun:12_8_cm_kwk_44_l_55", "KwK44" },
                    { "germany:gun:15_cm_kwk_44_l_38", "KwK44L38" },
                },
            };
            return s;
        }

        /// <summary>
        /// Builds a primary hull-frame body whose 16 vertices are eight profile points repeated at
        /// x = 0.93 and x = -0.93, so the body is that profile extruded across a width of 1.86.
        /// </summary>
        private static ArmorBodyDef KvHullLower()
        {
            var b = new ArmorBodyDef();
            b.Name = "Hull lower"; b.Kind = ArmorKind.Primary; b.Frame = ArmorFrame.Hull; b.Linked = ModuleKind.None;
            b.Points = new Vector3[]
            {
                new Vector3(0.93f, 0.402f, 2.8381683f), new Vector3(0.93f, 0.402f, -2.992f), new Vector3(0.93f, 1.34f, 2.29075f), new Vector3(0.93f, 1.34f, -3.2257f), new Vector3(0.93f, 0.6f, 3.131f), new Vector3(0.93f, 1.0010535f, 3.2864077f), new Vector3(0.93f, 0.58f, -3.144f), new Vector3(0.93f, 1.1927488f, -3.2257f),
                new Vector3(-0.93f, 0.402f, 2.8381683f), new Vector3(-0.93f, 0.402f, -2.992f), new Vector3(-0.93f, 1.34f, 2.29075f), new Vector3(-0.93f, 1.34f, -3.2257f), new Vector3(-0.93f, 0.6f, 3.131f), new Vector3(-0.93f, 1.0010535f, 3.2864077f), new Vector3(-0.93f, 0.58f, -3.144f), new Vector3(-0.93f, 1.1927488f, -3.2257f)
            };
            // The (±1, 0, 0) plates at 0.93 close the sides. The (0, -1, 0) bottom at -0.402 holds
            // the y = 0.402 vertices, since -1 × 0.402 = -0.402, and (0, 1, 0) at 1.34 is the top
            // at y = 1.34. The (0, 0, -1) plate at 3.2257 holds the vertices at z = -3.2257.
            b.Plates = new[]
            {
                new ArmorPlateDef("Борт", 75, new Vector3(1f, 0f, 0f), 0.93f), new ArmorPlateDef("Борт", 75, new Vector3(-1f, 0f, 0f), 0.93f), new ArmorPlateDef("Днище", 30, new Vector3(0f, -1f, 0f), -0.402f),
                new ArmorPlateDef("Крыша (внутр.)", 40, new Vector3(0f, 1f, 0f), 1.34f), new ArmorPlateDef("Лоб корпуса (низ)", 75, new Vector3(-0f, -0.828403831f, 0.5601308f), 1.256727f), new ArmorPlateDef("Нижний лобовой", 75, new Vector3(-0f, -0.3613209f, 0.9324423f), 2.702682f),
                new ArmorPlateDef("Средний лобовой", 75, new Vector3(-0f, 0.94665f, 0.322264046f), 2.00673676f), new ArmorPlateDef("Нижняя корма", 70, new Vector3(0f, -0.6493827f, -0.7604619f), 2.01425f), new ArmorPlateDef("Корма", 70, new Vector3(0f, -0.132164419f, -0.9912276f), 3.0397663f), new ArmorPlateDef("Корма", 70, new Vector3(0f, 0f, -1f), 3.2257f)
            };
            return b;
        }

        /// <summary>
        /// Builds the upper hull with 14 vertices mirrored at x = ±0.94, 9 plates and one patch.
        /// Its downward plate at y = 1.28 lies below the lower hull's top at y = 1.34, so the two
        /// hull bodies overlap by 0.06 in height. They also differ in half-width, 0.94 against
        /// 0.93.
        /// </summary>
        private static ArmorBodyDef KvHullUpper()
        {
            var b = new ArmorBodyDef();
            b.Name = "Hull upper"; b.Kind = ArmorKind.Primary; b.Frame = ArmorFrame.Hull; b.Linked = ModuleKind.None;
            b.Points = new Vector3[]
            {
                new Vector3(0.94f, 1.62f, -1.5999907f), new Vector3(0.94f, 1.62f, 2.26f), new Vector3(0.94f, 1.28f, 2.467f), new Vector3(0.94f, 1.28f, -3.2357f), new Vector3(0.94f, 1.5891285f, -3.040644f), new Vector3(0.94f, 1.34909546f, -3.2357f), new Vector3(0.94f, 1.5030179f, -3.167738f),
                new Vector3(-0.94f, 1.62f, -1.5999907f), new Vector3(-0.94f, 1.62f, 2.26f), new Vector3(-0.94f, 1.28f, 2.467f), new Vector3(-0.94f, 1.28f, -3.2357f), new Vector3(-0.94f, 1.5891285f, -3.040644f), new Vector3(-0.94f, 1.34909546f, -3.2357f), new Vector3(-0.94f, 1.5030179f, -3.167738f)
            };
            b.Plates = new[]
            {
                new ArmorPlateDef("Борт", 75, new Vector3(1f, 0f, 0f), 0.94f), new ArmorPlateDef("Борт", 75, new Vector3(-1f, 0f, 0f), 0.94f), new ArmorPlateDef("Крыша", 40, new Vector3(0f, 1f, 0f), 1.62f),
                new ArmorPlateDef("Днище (внутр.)", 30, new Vector3(0f, -1f, 0f), -1.28f), new ArmorPlateDef("Крыша", 40, new Vector3(-0f, 0.9997708f, -0.0214243531f), 1.65390563f), new ArmorPlateDef("Верхний лобовой", 75, new Vector3(-0f, 0.520027041f, 0.8541498f), 2.77282167f),
                new ArmorPlateDef("Корма", 70, new Vector3(0f, 0f, -1f), 3.2357f), new ArmorPlateDef("Корма", 70, new Vector3(0f, 0.403910816f, -0.9147977f), 3.50492668f), new ArmorPlateDef("Корма корпуса (верх)", 60, new Vector3(0f, 0.827873766f, -0.560913742f), 3.021139f)
            };
            // The patch reuses the upper front plate's normal and offset, and its four corners lie
            // in that plane. For (0.13, 1.36875, 2.41297): 0.520027×1.36875 + 0.8541498×2.41297 ≈
            // 0.7118 + 2.0610 = 2.7728. The outline is a rectangle 0.26 wide, centred on x = 0.
            b.Patches = new[]
            {
                new ArmorPatchDef("Смотровой прибор", 60, new Vector3(0f, 0.520027041f, 0.8541498f), 2.77282167f, new Vector3[] { new Vector3(0.130000082f, 1.36875086f, 2.41296649f), new Vector3(-0.130000126f, 1.36875105f, 2.41296649f), new Vector3(-0.130000126f, 1.471249f, 2.35056305f), new Vector3(0.130000082f, 1.471249f, 2.35056305f) })
            };
            return b;
        }

        /// <summary>
        /// Builds the left track as an axis-aligned box linked to ModuleKind.TrackLeft, bounded by
        /// six plates with the same label and value 20. The box spans x from -1.65615 to -0.97245,
        /// y from 0.02 to 1.2374 and z from -3.24648 to 3.421165.
        /// </summary>
        private static ArmorBodyDef KvTrackLeft()
        {
            var b = new ArmorBodyDef();
            b.Name = "Track left"; b.Kind = ArmorKind.Track; b.Frame = ArmorFrame.Hull; b.Linked = ModuleKind.TrackLeft;
            b.Points = new Vector3[]
            {
                new Vector3(-0.9724503f, 1.2374f, 3.421165f), new Vector3(-0.9724503f, 0.0199999735f, 3.421165f), new Vector3(-0.9724503f, 1.2374f, -3.24648f), new Vector3(-0.9724503f, 0.0199999735f, -3.24648f), new Vector3(-1.65615f, 1.2374f, 3.421165f), new Vector3(-1.65615f, 0.0199999735f, 3.421165f), new Vector3(-1.65615f, 1.2374f, -3.24648f), new Vector3(-1.65615f, 0.0199999735f, -3.24648f)
            };
            // Each offset equals the box coordinate multiplied by the normal's sign. The inner
            // face (1, 0, 0) at -0.97245 holds x = -0.9724503, and the outer face (-1, 0, 0) at
            // 1.65615 holds x = -1.65615.
            b.Plates = new[]
            {
                new ArmorPlateDef("Гусеница", 20, new Vector3(1f, 0f, 0f), -0.97245f), new ArmorPlateDef("Гусеница", 20, new Vector3(-1f, 0f, 0f), 1.65615f), new ArmorPlateDef("Гусеница", 20, new Vector3(0f, 0f, 1f), 3.421165f),
                new ArmorPlateDef("Гусеница", 20, new Vector3(0f, 0f, -1f), 3.24648f), new ArmorPlateDef("Гусеница", 20, new Vector3(0f, 1f, 0f), 1.2374f), new ArmorPlateDef("Гусеница", 20, new Vector3(0f, -1f, 0f), -0.0199999734f)
            };
            return b;
        }

        /// <summary>
        /// Builds the right track as the left box mirrored across x = 0 and linked to
        /// ModuleKind.TrackRight, with the same six-plate layout.
        /// </summary>
        private static ArmorBodyDef KvTrackRight()
        {
            var b = new ArmorBodyDef();
            b.Name = "Track right"; b.Kind = ArmorKind.Track; b.Frame = ArmorFrame.Hull; b.Linked = ModuleKind.TrackRight;
            b.Points = new Vector3[]
            {
                new Vector3(1.65615f, 1.2374f, 3.42110634f), new Vector3(1.65615f, 0.0199999735f, 3.42110634f), new Vector3(1.65615f, 1.2374f, -3.24648f), new Vector3(1.65615f, 0.0199999735f, -3.24648f), new Vector3(0.9724503f, 1.2374f, 3.42110634f), new Vector3(0.9724503f, 0.0199999735f, 3.42110634f), new Vector3(0.9724503f, 1.2374f, -3.24648f), new Vector3(0.9724503f, 0.0199999735f, -3.24648f)
            };
            // The faces swap roles: the outer face is now (1, 0, 0) at 1.65615, and the inner face
            // (-1, 0, 0) at -0.9724501 holds x = 0.9724503, since -1 × 0.9724503 ≈ -0.97245.
            b.Plates = new[]
            {
                new ArmorPlateDef("Гусеница", 20, new Vector3(1f, 0f, 0f), 1.65615f), new ArmorPlateDef("Гусеница", 20, new Vector3(-1f, 0f, 0f), -0.9724501f), new ArmorPlateDef("Гусеница", 20, new Vector3(0f, 0f, 1f), 3.42110634f),
                new ArmorPlateDef("Гусеница", 20, new Vector3(0f, 0f, -1f), 3.24648f), new ArmorPlateDef("Гусеница", 20, new Vector3(0f, 1f, 0f), 1.2374f), new ArmorPlateDef("Гусеница", 20, new Vector3(0f, -1f, 0f), -0.0199999734f)
            };
            return b;
        }
    }
}
