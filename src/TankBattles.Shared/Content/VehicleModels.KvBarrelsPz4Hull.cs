/*
 * Builds ArmorBodyDef values from literal numbers: seven barrel bodies tagged ArmorKind.GunModule
 * and ArmorFrame.Gun, two hull bodies tagged ArmorKind.Primary, and a left track body tagged
 * ArmorKind.Track. Each body is a vertex array plus plates. Each plate gives a label, a number, a
 * unit normal n and an offset d for the plane n·p = d. In every case traced below, a face's own
 * vertices satisfy n·p = d and the body's other vertices give a smaller n·p, so normals point out
 * of the body. The methods are private, share no state, and each call allocates new arrays.
 */
using System.Numerics;
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content;

public static partial class VehicleModels
{
    // ----- Gun module bodies -----
    private static ArmorBodyDef KvS54Barrel()
    {
        // Octagonal prism around the axis x = 0, y = 0.139, with circumradius 0.07614623, running
        // from z = 0.45 to z = 2.79. Points 0–7 form the near ring, starting at 45°, then 0°, then
        // 90° onward. Points 8–15 repeat that ring at the far end in the same order. The two end
        // caps come first: n = (0, 0, −1) with d = −0.45 is the face z = 0.45. The eight sides
        // follow, with normals stepping by 45° from 22.5°. Each side offset is d = R·cos 22.5° +
        // n·centre. For the first side that is 0.07614623·0.9238796 + 0.3826834·0.139 ≈ 0.07035 +
        // 0.05319 = 0.12354.
        return new ArmorBodyDef
        {
            Name = "Barrel", Kind = ArmorKind.GunModule,
            Frame = ArmorFrame.Gun, Linked = ModuleKind.Gun,
            Points = new Vector3[]
            {
                new Vector3(0.05384414f, 0.1928426f, 0.45f),
                new Vector3(0.07614623f, 0.139f, 0.45f),
                new Vector3(0f, 0.2151465f, 0.45f),
                new Vector3(-0.05384414f, 0.1928426f, 0.45f),
                new Vector3(-0.07614623f, 0.139f, 0.45f),
                new Vector3(-0.05384414f, 0.085156f, 0.45f),
                new Vector3(0f, 0.062854f, 0.45f),
                new Vector3(0.05384414f, 0.085156f, 0.45f),
                new Vector3(0.05384414f, 0.1928426f, 2.79f),
                new Vector3(0.07614623f, 0.139f, 2.79f),
                new Vector3(0f, 0.2151465f, 2.79f),
                new Vector3(-0.05384414f, 0.1928426f, 2.79f),
                new Vector3(-0.07614623f, 0.139f, 2.79f),
                new Vector3(-0.05384414f, 0.085156f, 2.79f),
                new Vector3(0f, 0.062854f, 2.79f),
                new Vector3(0.05384414f, 0.085156f, 2.79f),
            },
            Plates = new[]
            {
new ArmorPlateDef("Ствол", 20f, new(0f, 0f, -1f), -0.45f),
new ArmorPlateDef("Ствол", 20f, new(0f, 0f, 1f), 2.79f),
new ArmorPlateDef("Ствол", 20f, new(0.9238796f, 0.3826834f, 0f), 0.1235434f),
new ArmorPlateDef("Ствол", 20f, new(0.3826834f, 0.9238796f, 0f), 0.198769f),
new ArmorPlateDef("Ствол", 20f, new(-0.3826834f, 0.9238796f, 0f), 0.198769f),
new ArmorPlateDef("Ствол", 20f, new(-0.9238796f, 0.3826834f, 0f), 0.1235434f),
new ArmorPlateDef("Ствол", 20f, new(-0.9238796f, -0.3826834f, 0f), 0.01715693f),
new ArmorPlateDef("Ствол", 20f, new(-0.3826834f, -0.9238796f, 0f), -0.05806917f),
new ArmorPlateDef("Ствол", 20f, new(0.3826834f, -0.9238796f, 0f), -0.05806917f),
new ArmorPlateDef("Ствол", 20f, new(0.9238796f, -0.3826834f, 0f), 0.01715693f),
            },
        };
    }

    /// <summary>
    /// The axis is off-centre in x. The ring's 0° and 180° points, (0.08128636, 0.015) and
    /// (−0.123286, 0.015), put the centre at x = −0.021, y = 0.015 with radius 0.10228636. Because
    /// of that shift, the eight side offsets all differ.
    /// </summary>
    private static ArmorBodyDef KvU11Barrel()
    {
        // Trace of the first side plate: R·cos 22.5° = 0.10228636·0.9238796 ≈ 0.094500, and
        // n·centre = 0.9238796·(−0.021) + 0.3826834·0.015 ≈ −0.013661. Their sum, 0.080839, is the
        // listed 0.0808394. If the ring vertices move, every side offset has to be recomputed this
        // way, or the planes stop passing through the ring's edges. The span is z = 0.4 to 1.707.
        return new ArmorBodyDef
        {
            Name = "Barrel", Kind = ArmorKind.GunModule,
            Frame = ArmorFrame.Gun, Linked = ModuleKind.Gun,
            Points = new Vector3[]
            {
                new Vector3(0.05132731f, 0.0873268f, 0.4f),
                new Vector3(0.08128636f, 0.015f, 0.4f),
                new Vector3(-0.021f, 0.1172864f, 0.4f),
                new Vector3(-0.09332731f, 0.0873268f, 0.4f),
                new Vector3(-0.123286f, 0.015f, 0.4f),
                new Vector3(-0.09332731f, -0.05732681f, 0.4f),
                new Vector3(-0.021f, -0.08728637f, 0.4f),
                new Vector3(0.05132731f, -0.05732681f, 0.4f),
                new Vector3(0.05132731f, 0.0873268f, 1.707f),
                new Vector3(0.08128636f, 0.015f, 1.707f),
                new Vector3(-0.021f, 0.1172864f, 1.707f),
                new Vector3(-0.09332731f, 0.0873268f, 1.707f),
                new Vector3(-0.123286f, 0.015f, 1.707f),
                new Vector3(-0.09332731f, -0.05732681f, 1.707f),
                new Vector3(-0.021f, -0.08728637f, 1.707f),
                new Vector3(0.05132731f, -0.05732681f, 1.707f),
            },
            Plates = new[]
            {
new ArmorPlateDef("Ствол", 20f, new(0f, 0f, -1f), -0.4f),
new ArmorPlateDef("Ствол", 20f, new(0f, 0f, 1f), 1.707f),
new ArmorPlateDef("Ствол", 20f, new(0.9238796f, 0.3826834f, 0f), 0.0808394f),
new ArmorPlateDef("Ствол", 20f, new(0.3826834f, 0.9238796f, 0f), 0.1003225f),
new ArmorPlateDef("Ствол", 20f, new(-0.3826834f, 0.9238796f, 0f), 0.1163945f),
new ArmorPlateDef("Ствол", 20f, new(-0.9238796f, 0.3826834f, 0f), 0.1196421f),
new ArmorPlateDef("Ствол", 20f, new(-0.9238796f, -0.3826834f, 0f), 0.1081612f),
new ArmorPlateDef("Ствол", 20f, new(-0.3826834f, -0.9238796f, 0f), 0.08867828f),
new ArmorPlateDef("Ствол", 20f, new(0.3826834f, -0.9238796f, 0f), 0.07260542f),
new ArmorPlateDef("Ствол", 20f, new(0.9238796f, -0.3826834f, 0f), 0.06935818f),
            },
        };
    }

    /// <summary>
    /// Uses the same radius as KvU11Barrel, 0.1022864, but a different centre, (0.001, −0.019), and
    /// a span of z = 0.55 to 1.854.
    /// </summary>
    private static ArmorBodyDef KvU11K2Barrel()
    {
        // Because the axis sits below y = 0, the −y faces lie farther out. For n = (−0.3826834,
        // −0.9238796, 0), the offset is 0.0945 + (−0.000383 + 0.017554) ≈ 0.111671, listed as
        // 0.1116712. The opposite face, (0.3826834, 0.9238796), gets 0.0945 − 0.017171 ≈ 0.07733,
        // listed as 0.07732907.
        return new ArmorBodyDef
        {
            Name = "Barrel", Kind = ArmorKind.GunModule,
            Frame = ArmorFrame.Gun, Linked = ModuleKind.Gun,
            Points = new Vector3[]
            {
                new Vector3(0.07332731f, 0.05332731f, 0.55f),
                new Vector3(0.1032864f, -0.019f, 0.55f),
                new Vector3(0.001f, 0.08328637f, 0.55f),
                new Vector3(-0.07132731f, 0.05332731f, 0.55f),
                new Vector3(-0.1012864f, -0.019f, 0.55f),
                new Vector3(-0.07132731f, -0.09132731f, 0.55f),
                new Vector3(0.001f, -0.1212864f, 0.55f),
                new Vector3(0.07332731f, -0.09132731f, 0.55f),
                new Vector3(0.07332731f, 0.05332731f, 1.854f),
                new Vector3(0.1032864f, -0.019f, 1.854f),
                new Vector3(0.001f, 0.08328637f, 1.854f),
                new Vector3(-0.07132731f, 0.05332731f, 1.854f),
                new Vector3(-0.1012864f, -0.019f, 1.854f),
                new Vector3(-0.07132731f, -0.09132731f, 1.854f),
                new Vector3(0.001f, -0.1212864f, 1.854f),
                new Vector3(0.07332731f, -0.09132731f, 1.854f),
            },
            Plates = new[]
            {
new ArmorPlateDef("Ствол", 20f, new(0f, 0f, -1f), -0.55f),
new ArmorPlateDef("Ствол", 20f, new(0f, 0f, 1f), 1.854f),
new ArmorPlateDef("Ствол", 20f, new(0.9238796f, 0.3826834f, 0f), 0.0881531f),
new ArmorPlateDef("Ствол", 20f, new(0.3826834f, 0.9238796f, 0f), 0.07732907f),
new ArmorPlateDef("Ствол", 20f, new(-0.3826834f, 0.9238796f, 0f), 0.07656381f),
new ArmorPlateDef("Ствол", 20f, new(-0.9238796f, 0.3826834f, 0f), 0.08630544f),
new ArmorPlateDef("Ствол", 20f, new(-0.9238796f, -0.3826834f, 0f), 0.1008472f),
new ArmorPlateDef("Ствол", 20f, new(-0.3826834f, -0.9238796f, 0f), 0.1116712f),
new ArmorPlateDef("Ствол", 20f, new(0.3826834f, -0.9238796f, 0f), 0.1124358f),
new ArmorPlateDef("Ствол", 20f, new(0.9238796f, -0.3826834f, 0f), 0.1026946f),
            },
        };
    }

    /// <summary>
    /// Has the largest barrel radius in this file: centre (−0.002, 0.001), radius 0.13979082, span
    /// z = 0.8 to 2.231. Its plates carry 30f, where the other barrels here use 20f or 25f.
    /// </summary>
    private static ArmorBodyDef KvM10Barrel()
    {
        // The centre is nearly on the z axis, so the side offsets stay between 0.1269196 and
        // 0.1313798, close to R·cos 22.5° ≈ 0.129150. For example, n = (−0.9238796, 0.3826834)
        // gives 0.129150 + 0.0018478 + 0.0003827 ≈ 0.131380.
        return new ArmorBodyDef
        {
            Name = "Barrel", Kind = ArmorKind.GunModule,
            Frame = ArmorFrame.Gun, Linked = ModuleKind.Gun,
            Points = new Vector3[]
            {
                new Vector3(0.09684729f, 0.09984729f, 0.8f),
                new Vector3(0.13779082f, 0.001f, 0.8f),
                new Vector3(-0.002f, 0.14079081f, 0.8f),
                new Vector3(-0.10084729f, 0.09984729f, 0.8f),
                new Vector3(-0.14179081f, 0.001f, 0.8f),
                new Vector3(-0.10084729f, -0.09784729f, 0.8f),
                new Vector3(-0.002f, -0.13879082f, 0.8f),
                new Vector3(0.09684729f, -0.09784729f, 0.8f),
                new Vector3(0.09684729f, 0.09984729f, 2.231f),
                new Vector3(0.13779082f, 0.001f, 2.231f),
                new Vector3(-0.002f, 0.14079081f, 2.231f),
                new Vector3(-0.10084729f, 0.09984729f, 2.231f),
                new Vector3(-0.14179081f, 0.001f, 2.231f),
                new Vector3(-0.10084729f, -0.09784729f, 2.231f),
                new Vector3(-0.002f, -0.13879082f, 2.231f),
                new Vector3(0.09684729f, -0.09784729f, 2.231f),
            },
            Plates = new[]
            {
new ArmorPlateDef("Ствол", 30f, new(0f, 0f, -1f), -0.8f),
new ArmorPlateDef("Ствол", 30f, new(0f, 0f, 1f), 2.231f),
new ArmorPlateDef("Ствол", 30f, new(0.9238796f, 0.3826834f, 0f), 0.1276845f),
new ArmorPlateDef("Ствол", 30f, new(0.3826834f, 0.9238796f, 0f), 0.1293075f),
new ArmorPlateDef("Ствол", 30f, new(-0.3826834f, 0.9238796f, 0f), 0.1308389f),
new ArmorPlateDef("Ствол", 30f, new(-0.9238796f, 0.3826834f, 0f), 0.1313798f),
new ArmorPlateDef("Ствол", 30f, new(-0.9238796f, -0.3826834f, 0f), 0.1306149f),
new ArmorPlateDef("Ствол", 30f, new(-0.3826834f, -0.9238796f, 0f), 0.1289919f),
new ArmorPlateDef("Ствол", 30f, new(0.3826834f, -0.9238796f, 0f), 0.1274605f),
new ArmorPlateDef("Ствол", 30f, new(0.9238796f, -0.3826834f, 0f), 0.1269196f),
            },
        };
    }

    /// <summary>
    /// The longest barrel in this file, from z = 0.4 to 4.496, a 4.096 span. Its centre is (0.001,
    /// 0.002), its radius 0.1034234, and its plates use 25f.
    /// </summary>
    private static ArmorBodyDef KvZiS6Barrel()
    {
        // The two rings differ only in z, so the length is set entirely by the end caps at d =
        // −0.4 and d = 4.496. Editing the length alone leaves the side planes valid. First side:
        // 0.1034234·0.9238796 ≈ 0.095551, plus n·centre ≈ 0.001689, gives 0.097240, listed as
        // 0.09723882.
        return new ArmorBodyDef
        {
            Name = "Barrel", Kind = ArmorKind.GunModule,
            Frame = ArmorFrame.Gun, Linked = ModuleKind.Gun,
            Points = new Vector3[]
            {
                new Vector3(0.07413135f, 0.07513135f, 0.4f),
                new Vector3(0.1044234f, 0.002f, 0.4f),
                new Vector3(0.001f, 0.1054234f, 0.4f),
                new Vector3(-0.07213134f, 0.07513135f, 0.4f),
                new Vector3(-0.1024234f, 0.002f, 0.4f),
                new Vector3(-0.07213134f, -0.07113135f, 0.4f),
                new Vector3(0.001f, -0.1014234f, 0.4f),
                new Vector3(0.07413135f, -0.07113135f, 0.4f),
                new Vector3(0.07413135f, 0.07513135f, 4.496f),
                new Vector3(0.1044234f, 0.002f, 4.496f),
                new Vector3(0.001f, 0.1054234f, 4.496f),
                new Vector3(-0.07213134f, 0.07513135f, 4.496f),
                new Vector3(-0.1024234f, 0.002f, 4.496f),
                new Vector3(-0.07213134f, -0.07113135f, 4.496f),
                new Vector3(0.001f, -0.1014234f, 4.496f),
                new Vector3(0.07413135f, -0.07113135f, 4.496f),
            },
            Plates = new[]
            {
new ArmorPlateDef("Ствол", 25f, new(0f, 0f, -1f), -0.4f),
new ArmorPlateDef("Ствол", 25f, new(0f, 0f, 1f), 4.496f),
new ArmorPlateDef("Ствол", 25f, new(0.9238796f, 0.3826834f, 0f), 0.09723882f),
new ArmorPlateDef("Ствол", 25f, new(0.3826834f, 0.9238796f, 0f), 0.09777998f),
new ArmorPlateDef("Ствол", 25f, new(-0.3826834f, 0.9238796f, 0f), 0.09701484f),
new ArmorPlateDef("Ствол", 25f, new(-0.9238796f, 0.3826834f, 0f), 0.0953911f),
new ArmorPlateDef("Ствол", 25f, new(-0.9238796f, -0.3826834f, 0f), 0.09386096f),
new ArmorPlateDef("Ствол", 25f, new(-0.3826834f, -0.9238796f, 0f), 0.09332f),
new ArmorPlateDef("Ствол", 25f, new(0.3826834f, -0.9238796f, 0f), 0.09408528f),
new ArmorPlateDef("Ствол", 25f, new(0.9238796f, -0.3826834f, 0f), 0.09570762f),
            },
        };
    }

    /// <summary>
    /// Centred on the z axis, so all eight side offsets equal R·cos 22.5° = 0.07046443·0.9238796 ≈
    /// 0.0651. That is the value repeated on every side plate.
    /// </summary>
    private static ArmorBodyDef KvZiS5K2Barrel()
    {
        // The diagonal points sit at about R·sin 45° in both x and y, roughly 0.0498 from the
        // axis. The span runs z = 0.597 to 2.425.
        return new ArmorBodyDef
        {
            Name = "Barrel", Kind = ArmorKind.GunModule,
            Frame = ArmorFrame.Gun, Linked = ModuleKind.Gun,
            Points = new Vector3[]
            {
                new Vector3(0.04982521f, 0.04982522f, 0.597f),
                new Vector3(0.07046443f, 0f, 0.597f),
                new Vector3(0f, 0.07046443f, 0.597f),
                new Vector3(-0.04982521f, 0.04982522f, 0.597f),
                new Vector3(-0.07046443f, 0f, 0.597f),
                new Vector3(-0.04982521f, -0.04982521f, 0.597f),
                new Vector3(0f, -0.07046443f, 0.597f),
                new Vector3(0.04982521f, -0.04982521f, 0.597f),
                new Vector3(0.04982521f, 0.04982522f, 2.425f),
                new Vector3(0.07046443f, 0f, 2.425f),
                new Vector3(0f, 0.07046443f, 2.425f),
                new Vector3(-0.04982521f, 0.04982522f, 2.425f),
                new Vector3(-0.07046443f, 0f, 2.425f),
                new Vector3(-0.04982521f, -0.04982521f, 2.425f),
                new Vector3(0f, -0.07046443f, 2.425f),
                new Vector3(0.04982521f, -0.04982521f, 2.425f),
            },
            Plates = new[]
            {
new ArmorPlateDef("Ствол", 20f, new(0f, 0f, -1f), -0.597f),
new ArmorPlateDef("Ствол", 20f, new(0f, 0f, 1f), 2.425f),
new ArmorPlateDef("Ствол", 20f, new(0.9238796f, 0.3826834f, 0f), 0.0651f),
new ArmorPlateDef("Ствол", 20f, new(0.3826834f, 0.9238796f, 0f), 0.0651f),
new ArmorPlateDef("Ствол", 20f, new(-0.3826834f, 0.9238796f, 0f), 0.0651f),
new ArmorPlateDef("Ствол", 20f, new(-0.9238796f, 0.3826834f, 0f), 0.0651f),
new ArmorPlateDef("Ствол", 20f, new(-0.9238796f, -0.3826834f, 0f), 0.0651f),
new ArmorPlateDef("Ствол", 20f, new(-0.3826834f, -0.9238796f, 0f), 0.0651f),
new ArmorPlateDef("Ствол", 20f, new(0.3826834f, -0.9238796f, 0f), 0.0651f),
new ArmorPlateDef("Ствол", 20f, new(0.9238796f, -0.3826834f, 0f), 0.0651f),
            },
        };
    }

    /// <summary>
    /// Has the same radius and the same 2.34 length as KvS54Barrel (0.07614631 vs 0.07614623; 2.937
    /// − 0.597 vs 2.79 − 0.45). It differs in being centred on the z axis and starting at z = 0.597
    /// rather than 0.45.
    /// </summary>
    private static ArmorBodyDef KvS54K2Barrel()
    {
        // With the centre at the origin, every side offset is 0.07614631·0.9238796 ≈ 0.07035. In
        // KvS54Barrel, the y = 0.139 shift of the axis adds n·centre to each side, which is why
        // its offsets vary per face.
        return new ArmorBodyDef
        {
            Name = "Barrel", Kind = ArmorKind.GunModule,
            Frame = ArmorFrame.Gun, Linked = ModuleKind.Gun,
            Points = new Vector3[]
            {
                new Vector3(0.05384423f, 0.053843f, 0.597f),
                new Vector3(0.07614631f, 0f, 0.597f),
                new Vector3(0f, 0.07614631f, 0.597f),
                new Vector3(-0.05384423f, 0.053843f, 0.597f),
                new Vector3(-0.07614631f, 0f, 0.597f),
                new Vector3(-0.05384423f, -0.053843f, 0.597f),
                new Vector3(0f, -0.07614631f, 0.597f),
                new Vector3(0.05384423f, -0.053843f, 0.597f),
                new Vector3(0.05384423f, 0.053843f, 2.937f),
                new Vector3(0.07614631f, 0f, 2.937f),
                new Vector3(0f, 0.07614631f, 2.937f),
                new Vector3(-0.05384423f, 0.053843f, 2.937f),
                new Vector3(-0.07614631f, 0f, 2.937f),
                new Vector3(-0.05384423f, -0.053843f, 2.937f),
                new Vector3(0f, -0.07614631f, 2.937f),
                new Vector3(0.05384423f, -0.053843f, 2.937f),
            },
            Plates = new[]
            {
new ArmorPlateDef("Ствол", 20f, new(0f, 0f, -1f), -0.597f),
new ArmorPlateDef("Ствол", 20f, new(0f, 0f, 1f), 2.937f),
new ArmorPlateDef("Ствол", 20f, new(0.9238796f, 0.3826834f, 0f), 0.07034996f),
new ArmorPlateDef("Ствол", 20f, new(0.3826834f, 0.9238796f, 0f), 0.07034996f),
new ArmorPlateDef("Ствол", 20f, new(-0.3826834f, 0.9238796f, 0f), 0.07034996f),
new ArmorPlateDef("Ствол", 20f, new(-0.9238796f, 0.3826834f, 0f), 0.07034996f),
new ArmorPlateDef("Ствол", 20f, new(-0.9238796f, -0.3826834f, 0f), 0.07034996f),
new ArmorPlateDef("Ствол", 20f, new(-0.3826834f, -0.9238796f, 0f), 0.07034996f),
new ArmorPlateDef("Ствол", 20f, new(0.3826834f, -0.9238796f, 0f), 0.07034996f),
new ArmorPlateDef("Ствол", 20f, new(0.9238796f, -0.3826834f, 0f), 0.07034996f),
            },
        };
    }

    // ----- Panzer IV hull bodies -----
    private static ArmorBodyDef Pz4HullLower()
    {
        // A y–z profile extruded between x = 0.95 and x = −0.95. Points 0–6 are the profile at x =
        // 0.95, and points 7–13 repeat them at x = −0.95 in the same order. The sides, the bottom
        // (y = 0.39) and the inner roof (y = 1.31) are axis-aligned. Each of the other five plates
        // has an x = 0 normal and passes through two profile corners. For example, the lower front
        // plane n = (0, −0.242536, 0.970143), d = 2.500057 holds for (0.574, 2.7205): −0.13922 +
        // 2.63927 ≈ 2.50006. It holds likewise for (0.94, 2.812).
        return new ArmorBodyDef
        {
            Name = "Hull lower", Kind = ArmorKind.Primary,
            Frame = ArmorFrame.Hull, Linked = ModuleKind.None,
            Points = new Vector3[]
            {
                new Vector3(0.95f, 0.39f, 2.485f),
                new Vector3(0.95f, 0.39f, -1.94f),
                new Vector3(0.95f, 1.31f, 1.437752f),
                new Vector3(0.95f, 1.31f, -2.427733f),
                new Vector3(0.95f, 0.94f, 2.812f),
                new Vector3(0.95f, 0.574f, 2.7205f),
                new Vector3(0.95f, 0.491993f, -2.299406f),
                new Vector3(-0.95f, 0.39f, 2.485f),
                new Vector3(-0.95f, 0.39f, -1.94f),
                new Vector3(-0.95f, 1.31f, 1.437752f),
                new Vector3(-0.95f, 1.31f, -2.427733f),
                new Vector3(-0.95f, 0.94f, 2.812f),
                new Vector3(-0.95f, 0.574f, 2.7205f),
                new Vector3(-0.95f, 0.491993f, -2.299406f),
            },
            Plates = new[]
            {
new ArmorPlateDef("Борт за гусеницей", 30f, new(1f, 0f, 0f), 0.95f),
new ArmorPlateDef("Борт за гусеницей", 30f, new(-1f, 0f, 0f), 0.95f),
new ArmorPlateDef("Днище", 10f, new(0f, -1f, 0f), -0.39f),
new ArmorPlateDef("Крыша (внутр.)", 20f, new(0f, 1f, 0f), 1.31f),
new ArmorPlateDef("Наклонный лобовой", 25f, new(-0f, 0.9656143f, 0.2599801f), 1.638741f),
new ArmorPlateDef("Нижний лобовой", 80f, new(-0f, -0.242536f, 0.970143f), 2.500057f),
new ArmorPlateDef("Лоб корпуса (низ)", 30f, new(-0f, -0.787999f, 0.6156767f), 1.222636f),
new ArmorPlateDef("Корма", 20f, new(0f, -0.1549834f, -0.9879174f), 2.195372f),
new ArmorPlateDef("Нижняя корма", 20f, new(0f, -0.9620134f, -0.273004f), 0.1544418f),
            },
        };
    }

    /// <summary>
    /// Wider than the lower body (x = ±1.2335 against ±0.95). Its y range of 1.22 to 1.702 overlaps
    /// the lower body's 0.39 to 1.31 between 1.22 and 1.31. Its last rear plate reuses the lower
    /// body's rear normal (0, −0.1549834, −0.9879174) with d = 2.205372 instead of 2.195372. Those
    /// two planes are therefore parallel and 0.01 apart.
    /// </summary>
    private static ArmorBodyDef Pz4HullUpper()
    {
        // Points 0–5 and 6–11 are the two x = ±1.2335 sides. Points 12–17 are front corners on the
        // angled cheek plates with normals (±0.9741306, 0, 0.2259842). For example, (0.932523,
        // 1.22, 1.762481) gives 0.90840 + 0.39829 ≈ 1.30669 = d. Each patch has a label, a number,
        // a plane and a polygon lying on that plane. Both patches use the upper front plate's
        // plane, with the normal's y rounded to 0.175468 and d = 1.949208, and carry 25f and 50f
        // against that plate's 80f. The first patch is a rectangle, x −0.595 to −0.155. The second
        // is a 16-point ring centred at (0.6, 1.44) with half-width 0.15.
        return new ArmorBodyDef
        {
            Name = "Hull upper", Kind = ArmorKind.Primary,
            Frame = ArmorFrame.Hull, Linked = ModuleKind.None,
            Points = new Vector3[]
            {
                new Vector3(1.2335f, 1.702f, 0.465086f),
                new Vector3(1.2335f, 1.22f, 0.465086f),
                new Vector3(1.2335f, 1.702f, -1.594528f),
                new Vector3(1.2335f, 1.22f, -2.423736f),
                new Vector3(1.2335f, 1.644269f, -2.39394f),
                new Vector3(1.2335f, 1.390601f, -2.4505f),
                new Vector3(-1.2335f, 1.702f, 0.465086f),
                new Vector3(-1.2335f, 1.22f, 0.465086f),
                new Vector3(-1.2335f, 1.702f, -1.594528f),
                new Vector3(-1.2335f, 1.22f, -2.423736f),
                new Vector3(-1.2335f, 1.644269f, -2.39394f),
                new Vector3(-1.2335f, 1.390601f, -2.4505f),
                new Vector3(1.170377f, 1.702f, 0.737185f),
                new Vector3(0.932523f, 1.22f, 1.762481f),
                new Vector3(0.947946f, 1.593f, 1.696f),
                new Vector3(-1.170377f, 1.702f, 0.737185f),
                new Vector3(-0.932523f, 1.22f, 1.762481f),
                new Vector3(-0.947946f, 1.593f, 1.696f),
            },
            Plates = new[]
            {
new ArmorPlateDef("Борт", 30f, new(1f, 0f, 0f), 1.2335f),
new ArmorPlateDef("Борт", 30f, new(-1f, 0f, 0f), 1.2335f),
new ArmorPlateDef("Скуловой лист", 30f, new(0.9741306f, 0f, 0.2259842f), 1.306693f),
new ArmorPlateDef("Скуловой лист", 30f, new(-0.9741306f, 0f, 0.2259842f), 1.306693f),
new ArmorPlateDef("Крыша", 20f, new(0f, 1f, 0f), 1.702f),
new ArmorPlateDef("Днище полок", 10f, new(0f, -1f, 0f), -1.22f),
new ArmorPlateDef("Верхний лобовой", 80f, new(-0f, 0.1754687f, 0.9844851f), 1.949208f),
new ArmorPlateDef("Крыша", 20f, new(0f, 0.9935998f, 0.1129553f), 1.774376f),
new ArmorPlateDef("Крыша МТО", 20f, new(0f, 0.9974025f, -0.07202894f), 1.812431f),
new ArmorPlateDef("Корма", 20f, new(0f, 0.2176243f, -0.976033f), 2.694396f),
new ArmorPlateDef("Корма", 20f, new(0f, -0.1549834f, -0.9879174f), 2.205372f),
            },
            Patches = new[]
            {
                new ArmorPatchDef("Смотровой прибор", 25f, new(-0f, 0.175468f, 0.9844851f), 1.949208f,
                    new Vector3[]
                    {
                        new Vector3(-0.155f, 1.361086f, 1.737335f),
                        new Vector3(-0.595f, 1.361086f, 1.737335f),
                        new Vector3(-0.595f, 1.498914f, 1.712769f),
                        new Vector3(-0.155f, 1.498914f, 1.712769f),
                    }),
                new ArmorPatchDef("Шаровая установка", 50f, new(-0f, 0.175468f, 0.9844851f), 1.949208f,
                    new Vector3[]
                    {
                        new Vector3(0.45f, 1.44f, 1.72327f),
                        new Vector3(0.4614183f, 1.496512f, 1.713197f),
                        new Vector3(0.493934f, 1.54442f, 1.704658f),
                        new Vector3(0.5425976f, 1.576432f, 1.698953f),
                        new Vector3(0.6f, 1.587673f, 1.696949f),
                        new Vector3(0.6574032f, 1.576432f, 1.698953f),
                        new Vector3(0.7060665f, 1.54442f, 1.704658f),
                        new Vector3(0.7385822f, 1.496512f, 1.713197f),
                        new Vector3(0.75f, 1.44f, 1.72327f),
                        new Vector3(0.7385822f, 1.383488f, 1.733342f),
                        new Vector3(0.7060665f, 1.33558f, 1.741881f),
                        new Vector3(0.6574032f, 1.303568f, 1.747586f),
                        new Vector3(0.6f, 1.292327f, 1.74959f),
                        new Vector3(0.5425976f, 1.303568f, 1.747586f),
                        new Vector3(0.493934f, 1.33558f, 1.741881f),
                        new Vector3(0.4614183f, 1.383488f, 1.733342f),
                    }),
            },
        };
    }

    /// <summary>
    /// An axis-aligned box on the negative-x side: x from −1.4 to −1.01, y from 0.02 to 1.137204, z
    /// from −2.860857 to 2.811743. It is tied to ModuleKind.TrackLeft through Linked.
    /// </summary>
    private static ArmorBodyDef Pz4TrackLeft()
    {
        // Each face is written as n·p = d, so a face at a negative coordinate with a positive-axis
        // normal gets a negative d. The inner face (1, 0, 0) with d = −1.01 is x = −1.01, and the
        // bottom (0, −1, 0) with d = −0.02 is y = 0.02. Points 0–3 form the inner face and points
        // 4–7 the outer face at x = −1.4, in matching order.
        return new ArmorBodyDef
        {
            Name = "Track left", Kind = ArmorKind.Track,
            Frame = ArmorFrame.Hull, Linked = ModuleKind.TrackLeft,
            Points = new Vector3[]
            {
                new Vector3(-1.01f, 1.137204f, 2.811743f),
                new Vector3(-1.01f, 0.02f, 2.811743f),
                new Vector3(-1.01f, 1.137204f, -2.860857f),
                new Vector3(-1.01f, 0.02f, -2.860857f),
                new Vector3(-1.4f, 1.137204f, 2.811743f),
                new Vector3(-1.4f, 0.02f, 2.811743f),
                new Vector3(-1.4f, 1.137204f, -2.860857f),
                new Vector3(-1.4f, 0.02f, -2.860857f),
            },
            Plates = new[]
            {
new ArmorPlateDef("Гусеница", 20f, new(1f, 0f, 0f), -1.01f),
new ArmorPlateDef("Гусеница", 20f, new(-1f, 0f, 0f), 1.4f),
new ArmorPlateDef("Гусеница", 20f, new(0f, 0f, 1f), 2.811743f),
new ArmorPlateDef("Гусеница", 20f, new(0f, 0f, -1f), 2.860857f),
new ArmorPlateDef("Гусеница", 20f, new(0f, 1f, 0f), 1.137204f),
new ArmorPlateDef("Гусеница", 20f, new(0f, -1f, 0f), -0.02f),
            },
        };
    }
}
