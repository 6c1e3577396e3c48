/*
 * Builds more armor bodies on the same partial class: two gun barrels, a hull in three parts, and
 * a pair of tracks. Each private factory returns a new ArmorBodyDef with kind, frame and linked
 * module set, a point list, and plates given as label, number, outward normal and offset, with
 * dot(normal, point) = offset on the face. Only the upper hull adds patches. Both barrels here are
 * centred on the z axis, so within each barrel the eight side plates share one offset.
 */
using System.Numerics;
using TankBattles.Shared.Combat;


namespace TankBattles.Shared.Content;



public static partial class VehicleModels
{
    /// <summary>
    /// Slim octagonal barrel on the z axis from z = 0.4 to 4.228. Vertex radius 0.086591 gives the
    /// apothem 0.086591·cos 22.5° = 0.08, which is why all eight side offsets are 0.08.
    /// </summary>
    private static ArmorBodyDef TigerKwK36PBarrel()
    {
        var b = new ArmorBodyDef();
        b.Name = "Barrel";
        b.Kind = ArmorKind.GunModule;
        b.Frame = ArmorFrame.Gun;
        b.Linked = ModuleKind.Gun;
        // Vertex i + 8 repeats vertex i at the far end; the first eight form the ring at z = 0.4.
        b.Points = new Vector3[] {
            new Vector3(0.061229f, 0.061229f, 0.4f), new Vector3(0.086591f, 0, 0.4f), new Vector3(0, 0.086591f, 0.4f), new Vector3(-0.061229f, 0.061229f, 0.4f), new Vector3(-0.086591f, 0, 0.4f), new Vector3(-0.061229f, -0.061229f, 0.4f), new Vector3(0, -0.086591f, 0.4f), new Vector3(0.061229f, -0.061229f, 0.4f), new Vector3(0.061229f, 0.061229f, 4.228f), new Vector3(0.086591f, 0, 4.228f), new Vector3(0, 0.086591f, 4.228f), new Vector3(-0.061229f, 0.061229f, 4.228f), new Vector3(-0.086591f, 0, 4.228f), new Vector3(-0.061229f, -0.061229f, 4.228f), new Vector3(0, -0.086591f, 4.228f), new Vector3(0.061229f, -0.061229f, 4.228f)
        };
        // End caps first, with offsets -0.4 and 4.228, then the eight sides stepping 45° from
        // 22.5°. The second argument is written as the integer 20 for every plate.
        b.Plates = new ArmorPlateDef[] {
            new ArmorPlateDef("Ствол", 20, new Vector3(0, 0, -1f), -0.4f), new ArmorPlateDef("Ствол", 20, new Vector3(0, 0, 1), 4.228f), new ArmorPlateDef("Ствол", 20, new Vector3(0.92388f, 0.382683f, 0), 0.08f), new ArmorPlateDef("Ствол", 20, new Vector3(0.382683f, 0.92388f, 0), 0.08f), new ArmorPlateDef("Ствол", 20, new Vector3(-0.382683f, 0.92388f, 0), 0.08f), new ArmorPlateDef("Ствол", 20, new Vector3(-0.92388f, 0.382683f, 0), 0.08f), new ArmorPlateDef("Ствол", 20, new Vector3(-0.92388f, -0.382683f, 0), 0.08f), new ArmorPlateDef("Ствол", 20, new Vector3(-0.382683f, -0.92388f, 0), 0.08f), new ArmorPlateDef("Ствол", 20, new Vector3(0.382683f, -0.92388f, 0), 0.08f), new ArmorPlateDef("Ствол", 20, new Vector3(0.92388f, -0.382683f, 0), 0.08f)
        };
        return b;
    }

    /// <summary>
    /// Wider barrel of the same form from z = 0.4 to 5.575. Vertex radius 0.188661 times cos 22.5°
    /// gives 0.1743, the shared side offset.
    /// </summary>
    private static ArmorBodyDef TigerKwK43Barrel()
    {
        var b = new ArmorBodyDef();
        b.Name = "Barrel";
        b.Kind = ArmorKind.GunModule;
        b.Frame = ArmorFrame.Gun;
        b.Linked = ModuleKind.Gun;
        // Some coordinates are written -0, which compares equal to 0 in every plane test.
        b.Points = new Vector3[] {
            new Vector3(0.133403f, 0.133403f, 0.4f), new Vector3(0.188661f, -0, 0.4f), new Vector3(0, 0.188661f, 0.4f), new Vector3(-0.133403f, 0.133403f, 0.4f), new Vector3(-0.188661f, -0, 0.4f), new Vector3(-0.133403f, -0.133404f, 0.4f), new Vector3(0, -0.188661f, 0.4f), new Vector3(0.133403f, -0.133404f, 0.4f), new Vector3(0.133403f, 0.133403f, 5.575f), new Vector3(0.188661f, -0, 5.575f), new Vector3(0, 0.188661f, 5.575f), new Vector3(-0.133403f, 0.133403f, 5.575f), new Vector3(-0.188661f, -0, 5.575f), new Vector3(-0.133403f, -0.133404f, 5.575f), new Vector3(0, -0.188661f, 5.575f), new Vector3(0.133403f, -0.133404f, 5.575f)
        };
        // Resizing the ring means changing the 0.1743 on all eight sides together with the sixteen
        // points.
        b.Plates = new ArmorPlateDef[] {
            new ArmorPlateDef("Ствол", 20, new Vector3(0, 0, -1f), -0.4f), new ArmorPlateDef("Ствол", 20, new Vector3(0, 0, 1), 5.575f), new ArmorPlateDef("Ствол", 20, new Vector3(0.92388f, 0.382683f, 0), 0.1743f), new ArmorPlateDef("Ствол", 20, new Vector3(0.382683f, 0.92388f, 0), 0.1743f), new ArmorPlateDef("Ствол", 20, new Vector3(-0.382683f, 0.92388f, 0), 0.1743f), new ArmorPlateDef("Ствол", 20, new Vector3(-0.92388f, 0.382683f, 0), 0.1743f), new ArmorPlateDef("Ствол", 20, new Vector3(-0.92388f, -0.382683f, 0), 0.1743f), new ArmorPlateDef("Ствол", 20, new Vector3(-0.382683f, -0.92388f, 0), 0.1743f), new ArmorPlateDef("Ствол", 20, new Vector3(0.382683f, -0.92388f, 0), 0.1743f), new ArmorPlateDef("Ствол", 20, new Vector3(0.92388f, -0.382683f, 0), 0.1743f)
        };
        return b;
    }

    /// <summary>
    /// Lower hull prism between flat sides at x = ±0.973, with eight points per side in the y–z
    /// profile. Several sloped plates close the front and rear.
    /// </summary>
    private static ArmorBodyDef Kv3HullLower()
    {
        var b = new ArmorBodyDef();
        b.Name = "Hull lower";
        b.Kind = ArmorKind.Primary;
        b.Frame = ArmorFrame.Hull;
        b.Linked = ModuleKind.None;
        // Points 0–7 are at x = 0.973 and points 8–15 repeat the same profile at x = -0.973. The
        // profile runs from z = -3.772 at the rear to 3.495 at the front, and from the bottom at y
        // = 0.4994 to the inner roof at y = 1.4.
        b.Points = new Vector3[] {
            new Vector3(0.973f, 0.4994f, 3.09f), new Vector3(0.973f, 0.4994f, -3.612f), new Vector3(0.973f, 1.4f, 2.498888f), new Vector3(0.973f, 1.4f, -3.772f), new Vector3(0.973f, 0.645f, 3.28f), new Vector3(0.973f, 1.07f, 3.495f), new Vector3(0.973f, 0.6f, -3.698f), new Vector3(0.973f, 0.860001f, -3.772f), new Vector3(-0.973f, 0.4994f, 3.09f), new Vector3(-0.973f, 0.4994f, -3.612f), new Vector3(-0.973f, 1.4f, 2.498888f), new Vector3(-0.973f, 1.4f, -3.772f), new Vector3(-0.973f, 0.645f, 3.28f), new Vector3(-0.973f, 1.07f, 3.495f), new Vector3(-0.973f, 0.6f, -3.698f), new Vector3(-0.973f, 0.860001f, -3.772f)
        };
        // Ten plates: two sides, the bottom, the flat inner roof, three front planes and three
        // rear planes, one per profile edge. For the front plane with normal (0, 0.949264,
        // 0.31448), point (0.973, 1.4, 2.498888) gives 1.32897 + 0.78585 = 2.11482, and (0.973,
        // 1.07, 3.495) gives 1.01571 + 1.09911 = 2.11482.
        b.Plates = new ArmorPlateDef[] {
            new ArmorPlateDef("Борт", 90, new Vector3(1f, 0, 0), 0.973f), new ArmorPlateDef("Борт", 90, new Vector3(-1f, 0, 0), 0.973f), new ArmorPlateDef("Днище", 30, new Vector3(0, -1f, 0), -0.4994f), new ArmorPlateDef("Крыша (внутр.)", 40, new Vector3(0, 1f, 0), 1.4f), new ArmorPlateDef("Лоб корпуса (низ)", 100, new Vector3(-0, -0.793741f, 0.608256f), 1.483117f), new ArmorPlateDef("Нижний лобовой", 120, new Vector3(-0, -0.451408f, 0.892318f), 2.635644f), new ArmorPlateDef("Средний лобовой", 120, new Vector3(-0, 0.949264f, 0.31448f), 2.114821f), new ArmorPlateDef("Нижняя корма", 80, new Vector3(0, -0.649795f, -0.760109f), 2.421007f), new ArmorPlateDef("Корма", 80, new Vector3(0, -0.273744f, -0.961803f), 3.3925f), new ArmorPlateDef("Корма", 80, new Vector3(0, 0, -1f), 3.772f)
        };
        return b;
    }

    /// <summary>
    /// Upper hull between x = ±0.983, from its floor at y = 1.34 to the roof at y = 1.676. It has a
    /// sloped front plate and three rear planes, and it carries three patches.
    /// </summary>
    private static ArmorBodyDef Kv3HullUpper()
    {
        var b = new ArmorBodyDef();
        b.Name = "Hull upper";
        b.Kind = ArmorKind.Primary;
        b.Frame = ArmorFrame.Hull;
        b.Linked = ModuleKind.None;
        // Seven profile points at x = 0.983, then the same seven at x = -0.983.
        b.Points = new Vector3[] {
            new Vector3(0.983f, 1.676f, -2.450001f), new Vector3(0.983f, 1.676f, 2.465f), new Vector3(0.983f, 1.34f, 2.68f), new Vector3(0.983f, 1.34f, -3.953f), new Vector3(0.983f, 1.64f, -3.72f), new Vector3(0.983f, 1.4f, -3.953f), new Vector3(0.983f, 1.54f, -3.883f), new Vector3(-0.983f, 1.676f, -2.450001f), new Vector3(-0.983f, 1.676f, 2.465f), new Vector3(-0.983f, 1.34f, 2.68f), new Vector3(-0.983f, 1.34f, -3.953f), new Vector3(-0.983f, 1.64f, -3.72f), new Vector3(-0.983f, 1.4f, -3.953f), new Vector3(-0.983f, 1.54f, -3.883f)
        };
        // Nine plates, including a second roof plane tilted slightly back (normal z -0.028335)
        // beside the flat one at y = 1.676. For the front plate at (0.983, 1.34, 2.68):
        // 0.538983·1.34 + 0.842317·2.68 = 0.72224 + 2.25741 = 2.97965.
        b.Plates = new ArmorPlateDef[] {
            new ArmorPlateDef("Борт", 90, new Vector3(1f, 0, 0), 0.983f), new ArmorPlateDef("Борт", 90, new Vector3(-1f, 0, 0), 0.983f), new ArmorPlateDef("Крыша", 40, new Vector3(0, 1f, 0), 1.676f), new ArmorPlateDef("Днище (внутр.)", 30, new Vector3(0, -1f, 0), -1.34f), new ArmorPlateDef("Крыша", 40, new Vector3(0, 0.999598f, -0.028335f), 1.744748f), new ArmorPlateDef("Верхний лобовой", 120, new Vector3(-0, 0.538983f, 0.842317f), 2.979646f), new ArmorPlateDef("Корма", 80, new Vector3(0, 0, -1f), 3.953f), new ArmorPlateDef("Корма", 80, new Vector3(0, 0.447214f, -0.894427f), 4.16177f), new ArmorPlateDef("Корма", 80, new Vector3(0, 0.852376f, -0.52293f), 3.343196f)
        };
        // The first two patches are a rectangle and a 16-point ring centred at x = -0.47 (x -0.61
        // to -0.33) on the front plane. The third is a 16-point circle of radius 0.2 around (x, z)
        // = (-0.38, 2.02) on the roof at y = 1.676. Each patch's normal and offset repeat those of
        // the plate it lies on, so its polygon must be recomputed if that plate moves.
        b.Patches = new ArmorPatchDef[] {
            new ArmorPatchDef("Смотровой прибор", 100, new Vector3(0, 0.538982f, 0.842317f), 2.979646f, new Vector3[]{new Vector3(0.15f, 1.391038f, 2.647342f), new Vector3(-0.15f, 1.391038f, 2.647342f), new Vector3(-0.15f, 1.508962f, 2.571884f), new Vector3(0.15f, 1.508962f, 2.571884f)}), new ArmorPatchDef("Шаровая установка", 100, new Vector3(0, 0.538982f, 0.842317f), 2.979646f, new Vector3[]{new Vector3(-0.61f, 1.47f, 2.596815f), new Vector3(-0.599343f, 1.508012f, 2.572492f), new Vector3(-0.568995f, 1.540237f, 2.551872f), new Vector3(-0.523576f, 1.561769f, 2.538094f), new Vector3(-0.47f, 1.56933f, 2.533256f), new Vector3(-0.416424f, 1.561769f, 2.538094f), new Vector3(-0.371005f, 1.540237f, 2.551872f), new Vector3(-0.340657f, 1.508012f, 2.572492f), new Vector3(-0.33f, 1.47f, 2.596815f), new Vector3(-0.340657f, 1.431988f, 2.621138f), new Vector3(-0.371005f, 1.399763f, 2.641758f), new Vector3(-0.416424f, 1.378231f, 2.655536f), new Vector3(-0.47f, 1.37067f, 2.660375f), new Vector3(-0.523576f, 1.378231f, 2.655536f), new Vector3(-0.568995f, 1.399763f, 2.641758f), new Vector3(-0.599343f, 1.431988f, 2.621138f)}), new ArmorPatchDef("Люк", 30, new Vector3(0, 1f, 0), 1.676f, new Vector3[]{new Vector3(-0.18f, 1.676f, 2.02f), new Vector3(-0.195224f, 1.676f, 2.096537f), new Vector3(-0.238579f, 1.676f, 2.161421f), new Vector3(-0.303463f, 1.676f, 2.204776f), new Vector3(-0.38f, 1.676f, 2.22f), new Vector3(-0.456537f, 1.676f, 2.204776f), new Vector3(-0.521421f, 1.676f, 2.161421f), new Vector3(-0.564776f, 1.676f, 2.096537f), new Vector3(-0.58f, 1.676f, 2.02f), new Vector3(-0.564776f, 1.676f, 1.943463f), new Vector3(-0.521421f, 1.676f, 1.878579f), new Vector3(-0.456537f, 1.676f, 1.835224f), new Vector3(-0.38f, 1.676f, 1.82f), new Vector3(-0.303463f, 1.676f, 1.835224f), new Vector3(-0.238579f, 1.676f, 1.878579f), new Vector3(-0.195224f, 1.676f, 1.943463f)})
        };
        return b;
    }

    /// <summary>
    /// Small box behind the hull: x = ±0.978, y from 1.17 to 1.4, z from -3.963 to -3.707.
    /// </summary>
    private static ArmorBodyDef Kv3HullRearOverhang()
    {
        var b = new ArmorBodyDef();
        b.Name = "Hull rear overhang";
        b.Kind = ArmorKind.Primary;
        b.Frame = ArmorFrame.Hull;
        b.Linked = ModuleKind.None;
        // Points 0–3 are at positive x and points 4–7 at negative x; each group covers the two y
        // values and the two z values.
        b.Points = new Vector3[] {
            new Vector3(0.978f, 1.17f, -3.963f), new Vector3(0.978f, 1.17f, -3.707f), new Vector3(0.978f, 1.4f, -3.963f), new Vector3(0.978f, 1.4f, -3.707f), new Vector3(-0.978f, 1.17f, -3.963f), new Vector3(-0.978f, 1.17f, -3.707f), new Vector3(-0.978f, 1.4f, -3.963f), new Vector3(-0.978f, 1.4f, -3.707f)
        };
        // Six planes. The front face at z = -3.707 has normal +z, so its offset is -3.707. The
        // rear face has normal -z, so its offset is +3.963.
        b.Plates = new ArmorPlateDef[] {
            new ArmorPlateDef("Борт", 90, new Vector3(1f, 0, 0), 0.978f), new ArmorPlateDef("Борт", 90, new Vector3(-1f, 0, 0), 0.978f), new ArmorPlateDef("Днище", 30, new Vector3(0, -1f, 0), -1.17f), new ArmorPlateDef("Крыша (внутр.)", 40, new Vector3(0, 1f, 0), 1.4f), new ArmorPlateDef("Корма", 80, new Vector3(0, 0, -1f), 3.963f), new ArmorPlateDef("Перегородка", 30, new Vector3(0, 0, 1), -3.707f)
        };
        return b;
    }

    /// <summary>
    /// Track box linked to the left track module: x from -1.6651 to -1.0541, y from 0.02 to
    /// 1.293447, z from -3.795 to 3.606563.
    /// </summary>
    private static ArmorBodyDef Kv3TrackLeft()
    {
        var b = new ArmorBodyDef();
        b.Name = "Track left";
        b.Kind = ArmorKind.Track;
        b.Frame = ArmorFrame.Hull;
        b.Linked = ModuleKind.TrackLeft;
        // Inner face corners first (x = -1.0541), then the outer face (x = -1.6651).
        b.Points = new Vector3[] {
            new Vector3(-1.0541f, 1.293447f, 3.606563f), new Vector3(-1.0541f, 0.02f, 3.606563f), new Vector3(-1.0541f, 1.293447f, -3.795f), new Vector3(-1.0541f, 0.02f, -3.795f), new Vector3(-1.6651f, 1.293447f, 3.606563f), new Vector3(-1.6651f, 0.02f, 3.606563f), new Vector3(-1.6651f, 1.293447f, -3.795f), new Vector3(-1.6651f, 0.02f, -3.795f)
        };
        // The +x normal on the inner face gives a negative offset, -1.0541. The bottom faces -y at
        // y = 0.02, which gives -0.02.
        b.Plates = new ArmorPlateDef[] {
            new ArmorPlateDef("Гусеница", 20, new Vector3(1f, 0, 0), -1.0541f), new ArmorPlateDef("Гусеница", 20, new Vector3(-1f, 0, 0), 1.6651f), new ArmorPlateDef("Гусеница", 20, new Vector3(0, 0, 1), 3.606563f), new ArmorPlateDef("Гусеница", 20, new Vector3(0, 0, -1f), 3.795f), new ArmorPlateDef("Гусеница", 20, new Vector3(0, 1f, 0), 1.293447f), new ArmorPlateDef("Гусеница", 20, new Vector3(0, -1f, 0), -0.02f)
        };
        return b;
    }

    /// <summary>
    /// Right track box, the x-mirror of the left one, with its top at y = 1.29343 and its front at
    /// z = 3.606659.
    /// </summary>
    private static ArmorBodyDef Kv3TrackRight()
    {
        var b = new ArmorBodyDef();
        b.Name = "Track right";
        b.Kind = ArmorKind.Track;
        b.Frame = ArmorFrame.Hull;
        b.Linked = ModuleKind.TrackRight;
        // Outer face corners first (x = 1.6651), then the inner face (x = 1.0541).
        b.Points = new Vector3[] {
            new Vector3(1.6651f, 1.29343f, 3.606659f), new Vector3(1.6651f, 0.02f, 3.606659f), new Vector3(1.6651f, 1.29343f, -3.795f), new Vector3(1.6651f, 0.02f, -3.795f), new Vector3(1.0541f, 1.29343f, 3.606659f), new Vector3(1.0541f, 0.02f, 3.606659f), new Vector3(1.0541f, 1.29343f, -3.795f), new Vector3(1.0541f, 0.02f, -3.795f)
        };
        // The x plates swap signs relative to the left track: +x carries 1.6651 and -x carries
        // -1.0541. The top and front offsets repeat the corner values 1.29343 and 3.606659.
        b.Plates = new ArmorPlateDef[] {
            new ArmorPlateDef("Гусеница", 20, new Vector3(1f, 0, 0), 1.6651f), new ArmorPlateDef("Гусеница", 20, new Vector3(-1f, 0, 0), -1.0541f), new ArmorPlateDef("Гусеница", 20, new Vector3(0, 0, 1), 3.606659f), new ArmorPlateDef("Гусеница", 20, new Vector3(0, 0, -1f), 3.795f), new ArmorPlateDef("Гусеница", 20, new Vector3(0, 1f, 0), 1.29343f), new ArmorPlateDef("Гусеница", 20, new Vector3(0, -1f, 0), -0.02f)
        };
        return b;
    }

}
