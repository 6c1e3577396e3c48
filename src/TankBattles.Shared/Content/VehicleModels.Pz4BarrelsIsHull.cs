/*
 * Defines four more barrel bodies and five hull-frame bodies in the same form as the other
 * VehicleModels factories. Each is a vertex array plus plates, with each plate given as a label, a
 * number, a unit normal n and an offset d for the plane n·p = d, with n pointing away from the
 * body. The barrels are eight-sided prisms along z, and all their plates use 10f. IsHullLower and
 * IsHullUpper are symmetric about x = 0. IsEngineDeck is a five-sided prism along z, and the two
 * track bodies are boxes mirrored across x = 0. Every method is expression-bodied, so each call
 * builds a new object and new arrays.
 */
namespace TankBattles.Shared.Content;

using System.Numerics;
using TankBattles.Shared.Combat;

public static partial class VehicleModels
{
    /// <summary>
    /// The 0° and 180° points, (0.121286, −0.001) and (−0.083286, −0.001), give a centre of (0.019,
    /// −0.001) and a radius of 0.102286. The span is z = 0.62 to 2.698. For the first side,
    /// 0.102286·0.92388 ≈ 0.094500, plus n·centre = 0.017554 − 0.000383 = 0.017171, gives 0.111671
    /// as listed. The opposite face (−0.92388, −0.382683) gets 0.0945 − 0.017171 = 0.077329. Moving
    /// the axis means recomputing all eight side offsets. Changing only the z values touches just
    /// the two caps.
    /// </summary>
    private static ArmorBodyDef Pz4L60Barrel() => new()
    {
        Name = "Barrel", Kind = ArmorKind.GunModule, Frame = ArmorFrame.Gun, Linked = ModuleKind.Gun,
        Points = new[]
        {
            new Vector3(0.091327f, 0.071327f, 0.620000f), new Vector3(0.121286f, -0.001000f, 0.620000f), new Vector3(0.019000f, 0.101286f, 0.620000f), new Vector3(-0.053327f, 0.071327f, 0.620000f), new Vector3(-0.083286f, -0.001000f, 0.620000f), new Vector3(-0.053327f, -0.073327f, 0.620000f), new Vector3(0.019000f, -0.103286f, 0.620000f), new Vector3(0.091327f, -0.073327f, 0.620000f),
            new Vector3(0.091327f, 0.071327f, 2.698000f), new Vector3(0.121286f, -0.001000f, 2.698000f), new Vector3(0.019000f, 0.101286f, 2.698000f), new Vector3(-0.053327f, 0.071327f, 2.698000f), new Vector3(-0.083286f, -0.001000f, 2.698000f), new Vector3(-0.053327f, -0.073327f, 2.698000f), new Vector3(0.019000f, -0.103286f, 2.698000f), new Vector3(0.091327f, -0.073327f, 2.698000f)
        },
        Plates = new[]
        {
            new ArmorPlateDef("Ствол", 10f, new Vector3(0.000000f, 0.000000f, -1.000000f), -0.620000f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(0.000000f, 0.000000f, 1.000000f), 2.698000f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(0.923880f, 0.382683f, 0.000000f), 0.111671f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(0.382683f, 0.923880f, 0.000000f), 0.100847f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(-0.382683f, 0.923880f, 0.000000f), 0.086305f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(-0.923880f, 0.382683f, 0.000000f), 0.076564f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(-0.923880f, -0.382683f, 0.000000f), 0.077329f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(-0.382683f, -0.923880f, 0.000000f), 0.088153f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(0.382683f, -0.923880f, 0.000000f), 0.102695f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(0.923880f, -0.382683f, 0.000000f), 0.112436f),
        },
    };
    /// <summary>
    /// Centred on the z axis with radius 0.079556, so all eight side offsets are 0.079556·0.92388 ≈
    /// 0.0735. The diagonal vertices sit at 0.079556·0.707107 ≈ 0.056254 in x and y. The span is z
    /// = 0.7 to 2.83. The −0.000000f entries are negative zero, which adds and multiplies like 0,
    /// so they do not change any n·p.
    /// </summary>
    private static ArmorBodyDef Pz4L43Barrel() => new()
    {
        Name = "Barrel", Kind = ArmorKind.GunModule, Frame = ArmorFrame.Gun, Linked = ModuleKind.Gun,
        Points = new[]
        {
            new Vector3(0.056254f, 0.056254f, 0.700000f), new Vector3(0.079556f, -0.000000f, 0.700000f), new Vector3(0.000000f, 0.079556f, 0.700000f), new Vector3(-0.056254f, 0.056254f, 0.700000f), new Vector3(-0.079556f, -0.000000f, 0.700000f), new Vector3(-0.056254f, -0.056255f, 0.700000f), new Vector3(0.000000f, -0.079556f, 0.700000f), new Vector3(0.056254f, -0.056255f, 0.700000f),
            new Vector3(0.056254f, 0.056254f, 2.830000f), new Vector3(0.079556f, -0.000000f, 2.830000f), new Vector3(0.000000f, 0.079556f, 2.830000f), new Vector3(-0.056254f, 0.056254f, 2.830000f), new Vector3(-0.079556f, -0.000000f, 2.830000f), new Vector3(-0.056254f, -0.056255f, 2.830000f), new Vector3(0.000000f, -0.079556f, 2.830000f), new Vector3(0.056254f, -0.056255f, 2.830000f)
        },
        Plates = new[]
        {
            new ArmorPlateDef("Ствол", 10f, new Vector3(0.000000f, 0.000000f, -1.000000f), -0.700000f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(0.000000f, 0.000000f, 1.000000f), 2.830000f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(0.923880f, 0.382683f, 0.000000f), 0.073500f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(0.382683f, 0.923880f, 0.000000f), 0.073500f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(-0.382683f, 0.923880f, 0.000000f), 0.073500f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(-0.923880f, 0.382683f, 0.000000f), 0.073500f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(-0.923880f, -0.382683f, 0.000000f), 0.073500f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(-0.382683f, -0.923880f, 0.000000f), 0.073500f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(0.382683f, -0.923880f, 0.000000f), 0.073500f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(0.923880f, -0.382683f, 0.000000f), 0.073500f),
        },
    };
    /// <summary>
    /// The axis is at x = 0, y = −0.015, with radius 0.081179, and the span z = 0.7 to 3.074 is the
    /// longest of the four barrels here. Faces mirrored across x = 0 share d, because the centre
    /// has no x shift. The offset depends on y alone: 0.081179·0.92388 ≈ 0.075000. The upper face
    /// (0.92388, 0.382683) gets 0.075 − 0.382683·0.015 ≈ 0.06926. Its mirror below, (0.92388,
    /// −0.382683), gets 0.075 + 0.00574 = 0.08074.
    /// </summary>
    private static ArmorBodyDef Pz4L48Barrel() => new()
    {
        Name = "Barrel", Kind = ArmorKind.GunModule, Frame = ArmorFrame.Gun, Linked = ModuleKind.Gun,
        Points = new[]
        {
            new Vector3(0.057403f, 0.042402f, 0.700000f), new Vector3(0.081179f, -0.015000f, 0.700000f), new Vector3(0.000000f, 0.066179f, 0.700000f), new Vector3(-0.057403f, 0.042402f, 0.700000f), new Vector3(-0.081179f, -0.015000f, 0.700000f), new Vector3(-0.057402f, -0.072403f, 0.700000f), new Vector3(0.000000f, -0.096179f, 0.700000f), new Vector3(0.057403f, -0.072403f, 0.700000f),
            new Vector3(0.057403f, 0.042402f, 3.074000f), new Vector3(0.081179f, -0.015000f, 3.074000f), new Vector3(0.000000f, 0.066179f, 3.074000f), new Vector3(-0.057403f, 0.042402f, 3.074000f), new Vector3(-0.081179f, -0.015000f, 3.074000f), new Vector3(-0.057402f, -0.072403f, 3.074000f), new Vector3(0.000000f, -0.096179f, 3.074000f), new Vector3(0.057403f, -0.072403f, 3.074000f)
        },
        Plates = new[]
        {
            new ArmorPlateDef("Ствол", 10f, new Vector3(0.000000f, 0.000000f, -1.000000f), -0.700000f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(0.000000f, 0.000000f, 1.000000f), 3.074000f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(0.923880f, 0.382683f, 0.000000f), 0.069260f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(0.382683f, 0.923880f, 0.000000f), 0.061142f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(-0.382683f, 0.923880f, 0.000000f), 0.061142f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(-0.923880f, 0.382683f, 0.000000f), 0.069260f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(-0.923880f, -0.382683f, 0.000000f), 0.080740f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(-0.382683f, -0.923880f, 0.000000f), 0.088858f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(0.382683f, -0.923880f, 0.000000f), 0.088858f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(0.923880f, -0.382683f, 0.000000f), 0.080740f),
        },
    };
    /// <summary>
    /// The shortest barrel in this file, from z = 0.47 to 1.574, with axis (0, −0.009) and radius
    /// 0.099445. As in Pz4L48Barrel, only the y shift changes the offsets. The first side is
    /// 0.099445·0.92388 ≈ 0.091875, minus 0.382683·0.009 ≈ 0.003444, giving 0.088431. The steep
    /// lower faces get 0.091875 + 0.92388·0.009 ≈ 0.100190.
    /// </summary>
    private static ArmorBodyDef Pz4L28Barrel() => new()
    {
        Name = "Barrel", Kind = ArmorKind.GunModule, Frame = ArmorFrame.Gun, Linked = ModuleKind.Gun,
        Points = new[]
        {
            new Vector3(0.070318f, 0.061318f, 0.470000f), new Vector3(0.099445f, -0.009000f, 0.470000f), new Vector3(0.000000f, 0.090445f, 0.470000f), new Vector3(-0.070318f, 0.061318f, 0.470000f), new Vector3(-0.099445f, -0.009000f, 0.470000f), new Vector3(-0.070318f, -0.079318f, 0.470000f), new Vector3(0.000000f, -0.108445f, 0.470000f), new Vector3(0.070318f, -0.079318f, 0.470000f),
            new Vector3(0.070318f, 0.061318f, 1.574000f), new Vector3(0.099445f, -0.009000f, 1.574000f), new Vector3(0.000000f, 0.090445f, 1.574000f), new Vector3(-0.070318f, 0.061318f, 1.574000f), new Vector3(-0.099445f, -0.009000f, 1.574000f), new Vector3(-0.070318f, -0.079318f, 1.574000f), new Vector3(0.000000f, -0.108445f, 1.574000f), new Vector3(0.070318f, -0.079318f, 1.574000f)
        },
        Plates = new[]
        {
            new ArmorPlateDef("Ствол", 10f, new Vector3(0.000000f, 0.000000f, -1.000000f), -0.470000f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(0.000000f, 0.000000f, 1.000000f), 1.574000f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(0.923880f, 0.382683f, 0.000000f), 0.088431f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(0.382683f, 0.923880f, 0.000000f), 0.083560f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(-0.382683f, 0.923880f, 0.000000f), 0.083560f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(-0.923880f, 0.382683f, 0.000000f), 0.088431f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(-0.923880f, -0.382683f, 0.000000f), 0.095319f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(-0.382683f, -0.923880f, 0.000000f), 0.100190f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(0.382683f, -0.923880f, 0.000000f), 0.100190f),
            new ArmorPlateDef("Ствол", 10f, new Vector3(0.923880f, -0.382683f, 0.000000f), 0.095319f),
        },
    };
    /// <summary>
    /// A y–z profile extruded between x = ±0.832; points 0–5 and 6–11 are the same six profile
    /// corners at the two sides. The eight plates are two sides, the bottom y = 0.42, the inner
    /// roof y = 1.251, and four sloped faces with x = 0 normals: two at +z and two at −z. Each
    /// sloped plane passes through two corners. For the upper nose, n = (0, 0.944159, 0.32949) and
    /// d = 1.924426. The corner (1.251, 2.255858) gives 1.18114 + 0.74328 ≈ 1.92442, and (0.91,
    /// 3.233) gives 0.85918 + 1.06524 ≈ 1.92442. So the two front planes meet along the edge at z =
    /// 3.233.
    /// </summary>
    private static ArmorBodyDef IsHullLower() => new()
    {
        Name = "Hull lower", Kind = ArmorKind.Primary, Frame = ArmorFrame.Hull, Linked = ModuleKind.None,
        Points = new[]
        {
            new Vector3(0.832000f, 0.420000f, 2.985117f), new Vector3(0.832000f, 0.420000f, -2.930000f), new Vector3(0.832000f, 1.251000f, 2.255858f), new Vector3(0.832000f, 1.251000f, -2.850800f), new Vector3(0.832000f, 0.910000f, 3.233000f), new Vector3(0.832000f, 0.900000f, -3.326000f), new Vector3(-0.832000f, 0.420000f, 2.985117f), new Vector3(-0.832000f, 0.420000f, -2.930000f), new Vector3(-0.832000f, 1.251000f, 2.255858f), new Vector3(-0.832000f, 1.251000f, -2.850800f), new Vector3(-0.832000f, 0.910000f, 3.233000f), new Vector3(-0.832000f, 0.900000f, -3.326000f)
        },
        Plates = new[]
        {
            new ArmorPlateDef("Борт", 90f, new Vector3(1.000000f, 0.000000f, 0.000000f), 0.832000f),
            new ArmorPlateDef("Борт", 90f, new Vector3(-1.000000f, 0.000000f, 0.000000f), 0.832000f),
            new ArmorPlateDef("Днище", 20f, new Vector3(0.000000f, -1.000000f, 0.000000f), -0.420000f),
            new ArmorPlateDef("Крыша (внутр.)", 30f, new Vector3(0.000000f, 1.000000f, 0.000000f), 1.251000f),
            new ArmorPlateDef("Нижний лобовой", 100f, new Vector3(-0.000000f, -0.451408f, 0.892318f), 2.474082f),
            new ArmorPlateDef("Верхний носовой", 120f, new Vector3(-0.000000f, 0.944159f, 0.329490f), 1.924426f),
            new ArmorPlateDef("Нижняя корма", 60f, new Vector3(0.000000f, -0.636383f, -0.771373f), 1.992843f),
            new ArmorPlateDef("Корма", 60f, new Vector3(0.000000f, 0.804366f, -0.594134f), 2.700019f),
        },
    };
    /// <summary>
    /// The side plates lean inward, with n = (±0.948683, 0.316228, 0), a 3:1 ratio. They pass
    /// through x = 1.315 at y = 1.191 and x = 1.210333 at y = 1.505 (1.14822 + 0.47592 ≈ 1.62414).
    /// Above them, a second slope (±0.324592, 0.945854) rises to the flat roof y = 1.536 at x =
    /// ±1.12. The front plate is n = (0, 0.5547, 0.83205), a 2:3 ratio, flanked by two cheek
    /// plates. Those cheek normals are the only ones in this file with three nonzero components.
    /// For example, (−1.315, 1.191, 1.288917) gives 0.87623 + 0.69703 + 0.59553 ≈ 2.16879.
    /// </summary>
    private static ArmorBodyDef IsHullUpper() => new()
    {
        Name = "Hull upper", Kind = ArmorKind.Primary, Frame = ArmorFrame.Hull, Linked = ModuleKind.None,
        Points = new[]
        {
            new Vector3(1.210333f, 1.505000f, 1.042131f), new Vector3(1.210333f, 1.505000f, -2.529904f), new Vector3(1.315000f, 1.191000f, 1.288917f), new Vector3(1.315000f, 1.191000f, -2.934096f), new Vector3(-1.210333f, 1.505000f, 1.042131f), new Vector3(-1.210333f, 1.505000f, -2.529904f), new Vector3(-1.315000f, 1.191000f, 1.288917f), new Vector3(-1.315000f, 1.191000f, -2.934096f), new Vector3(1.120000f, 1.536000f, 1.133140f), new Vector3(1.120001f, 1.536000f, -2.490000f), new Vector3(-1.120000f, 1.536000f, 1.133140f), new Vector3(-1.120001f, 1.536000f, -2.490000f), new Vector3(-0.388097f, 1.536000f, 2.188667f), new Vector3(0.388097f, 1.536000f, 2.188667f), new Vector3(-0.531631f, 1.191000f, 2.418667f), new Vector3(0.531631f, 1.191000f, 2.418667f)
        },
        Plates = new[]
        {
            new ArmorPlateDef("Борт рубки", 90f, new Vector3(0.948683f, 0.316228f, 0.000000f), 1.624146f),
            new ArmorPlateDef("Борт рубки", 90f, new Vector3(-0.948683f, 0.316228f, 0.000000f), 1.624146f),
            new ArmorPlateDef("Крыша", 30f, new Vector3(0.324592f, 0.945854f, 0.000000f), 1.816375f),
            new ArmorPlateDef("Крыша", 30f, new Vector3(-0.324592f, 0.945854f, 0.000000f), 1.816375f),
            new ArmorPlateDef("Крыша", 30f, new Vector3(0.000000f, 1.000000f, 0.000000f), 1.536000f),
            new ArmorPlateDef("Днище надгусеничное", 20f, new Vector3(0.000000f, -1.000000f, 0.000000f), -1.191000f),
            new ArmorPlateDef("Верхний лобовой", 120f, new Vector3(-0.000000f, 0.554700f, 0.832050f), 2.673100f),
            new ArmorPlateDef("Скуловой лист", 120f, new Vector3(-0.666337f, 0.585249f, 0.462039f), 2.168793f),
            new ArmorPlateDef("Скуловой лист", 120f, new Vector3(0.666337f, 0.585249f, 0.462039f), 2.168793f),
            new ArmorPlateDef("Корма рубки", 60f, new Vector3(-0.000000f, 0.789704f, -0.613489f), 2.740571f),
        },
    };
    /// <summary>
    /// A body marked ArmorKind.Spaced: a five-sided prism along z between z = −2.46 and z = −1.62.
    /// Its cross-section is (±0.87, 1.486), (±0.87, 1.526) and (0, 1.671). Points 0–4 and 5–9 are
    /// that outline at the two ends, in the same order. The ridge plates have n = (±0.164399,
    /// 0.986394, 0) and d = 1.648264. The ridge point (0, 1.671) gives 0.986394·1.671 ≈ 1.64826,
    /// and (0.87, 1.526) gives 0.14303 + 1.50524 ≈ 1.64827. The plate n = (0, 0, 1) with d = −1.62
    /// is the face z = −1.62. All seven plates share one label and 20f.
    /// </summary>
    private static ArmorBodyDef IsEngineDeck() => new()
    {
        Name = "Engine deck", Kind = ArmorKind.Spaced, Frame = ArmorFrame.Hull, Linked = ModuleKind.None,
        Points = new[]
        {
            new Vector3(-0.870000f, 1.526000f, -2.460000f), new Vector3(0.000000f, 1.671000f, -2.460000f), new Vector3(0.870000f, 1.526000f, -2.460000f), new Vector3(-0.870000f, 1.486000f, -2.460000f), new Vector3(0.870000f, 1.486000f, -2.460000f), new Vector3(-0.870000f, 1.526000f, -1.620000f), new Vector3(0.000000f, 1.671000f, -1.620000f), new Vector3(0.870000f, 1.526000f, -1.620000f), new Vector3(-0.870000f, 1.486000f, -1.620000f), new Vector3(0.870000f, 1.486000f, -1.620000f)
        },
        Plates = new[]
        {
            new ArmorPlateDef("Крыша МТО", 20f, new Vector3(0.000000f, 0.000000f, -1.000000f), 2.460000f),
            new ArmorPlateDef("Крыша МТО", 20f, new Vector3(0.000000f, -1.000000f, 0.000000f), -1.486000f),
            new ArmorPlateDef("Крыша МТО", 20f, new Vector3(0.164399f, 0.986394f, 0.000000f), 1.648264f),
            new ArmorPlateDef("Крыша МТО", 20f, new Vector3(-1.000000f, 0.000000f, 0.000000f), 0.870000f),
            new ArmorPlateDef("Крыша МТО", 20f, new Vector3(0.000000f, 0.000000f, 1.000000f), -1.620000f),
            new ArmorPlateDef("Крыша МТО", 20f, new Vector3(1.000000f, 0.000000f, -0.000000f), 0.870000f),
            new ArmorPlateDef("Крыша МТО", 20f, new Vector3(-0.164399f, 0.986394f, 0.000000f), 1.648264f),
        },
    };
    /// <summary>
    /// A box on the negative-x side: x from −1.5 to −0.89, y from 0.02 to 1.072745, z from −3.14 to
    /// 3.275555. It is tied to ModuleKind.TrackLeft. Plates are listed in the normal order +x, −x,
    /// +z, −z, +y, −y. The +x plate with d = −0.89 is the inner face x = −0.89, and the −y plate
    /// with d = −0.02 is the bottom y = 0.02. Points 0–3 form the inner face and points 4–7 the
    /// outer face.
    /// </summary>
    private static ArmorBodyDef IsTrackLeft() => new()
    {
        Name = "Track left", Kind = ArmorKind.Track, Frame = ArmorFrame.Hull, Linked = ModuleKind.TrackLeft,
        Points = new[]
        {
            new Vector3(-0.890000f, 1.072745f, 3.275555f), new Vector3(-0.890000f, 0.020000f, 3.275555f), new Vector3(-0.890000f, 1.072745f, -3.140000f), new Vector3(-0.890000f, 0.020000f, -3.140000f), new Vector3(-1.500000f, 1.072745f, 3.275555f), new Vector3(-1.500000f, 0.020000f, 3.275555f), new Vector3(-1.500000f, 1.072745f, -3.140000f), new Vector3(-1.500000f, 0.020000f, -3.140000f)
        },
        Plates = new[]
        {
            new ArmorPlateDef("Гусеница", 20f, new Vector3(1.000000f, 0.000000f, 0.000000f), -0.890000f),
            new ArmorPlateDef("Гусеница", 20f, new Vector3(-1.000000f, 0.000000f, 0.000000f), 1.500000f),
            new ArmorPlateDef("Гусеница", 20f, new Vector3(0.000000f, 0.000000f, 1.000000f), 3.275555f),
            new ArmorPlateDef("Гусеница", 20f, new Vector3(0.000000f, 0.000000f, -1.000000f), 3.140000f),
            new ArmorPlateDef("Гусеница", 20f, new Vector3(0.000000f, 1.000000f, 0.000000f), 1.072745f),
            new ArmorPlateDef("Гусеница", 20f, new Vector3(0.000000f, -1.000000f, 0.000000f), -0.020000f),
        },
    };
    /// <summary>
    /// The mirror of IsTrackLeft across x = 0, with Linked set to ModuleKind.TrackRight. Plates
    /// keep the left track's normal order, so here the first (+x, d = 1.5) is the outer face and
    /// the second (−x, d = −0.89) is the inner face x = 0.89. The y and z planes are identical to
    /// the left track's. The points list the outer face x = 1.5 first, so point i here is not point
    /// i of the left track with x negated. The two bodies are separate literals, so an edit to one
    /// leaves the other unchanged.
    /// </summary>
    private static ArmorBodyDef IsTrackRight() => new()
    {
        Name = "Track right", Kind = ArmorKind.Track, Frame = ArmorFrame.Hull, Linked = ModuleKind.TrackRight,
        Points = new[]
        {
            new Vector3(1.500000f, 1.072745f, 3.275555f), new Vector3(1.500000f, 0.020000f, 3.275555f), new Vector3(1.500000f, 1.072745f, -3.140000f), new Vector3(1.500000f, 0.020000f, -3.140000f), new Vector3(0.890000f, 1.072745f, 3.275555f), new Vector3(0.890000f, 0.020000f, 3.275555f), new Vector3(0.890000f, 1.072745f, -3.140000f), new Vector3(0.890000f, 0.020000f, -3.140000f)
        },
        Plates = new[]
        {
            new ArmorPlateDef("Гусеница", 20f, new Vector3(1.000000f, 0.000000f, 0.000000f), 1.500000f),
            new ArmorPlateDef("Гусеница", 20f, new Vector3(-1.000000f, 0.000000f, 0.000000f), -0.890000f),
            new ArmorPlateDef("Гусеница", 20f, new Vector3(0.000000f, 0.000000f, 1.000000f), 3.275555f),
            new ArmorPlateDef("Гусеница", 20f, new Vector3(0.000000f, 0.000000f, -1.000000f), 3.140000f),
            new ArmorPlateDef("Гусеница", 20f, new Vector3(0.000000f, 1.000000f, 0.000000f), 1.072745f),
            new ArmorPlateDef("Гусеница", 20f, new Vector3(0.000000f, -1.000000f, 0.000000f), -0.020000f),
        },
    };
}
