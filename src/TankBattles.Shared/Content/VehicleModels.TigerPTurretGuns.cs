/*
 * Builds the armor bodies for one turret's bustle, cupola and two mantlet parts, plus five gun
 * barrels. Each one comes back as an ArmorBodyDef holding a vertex array and a set of face planes.
 * Every method is a private static factory that allocates a new object and new arrays on each
 * call, so no state is shared between calls or between bodies. Each plate pairs a label and a
 * value with an outward unit normal and an offset, and the offset equals the dot product of that
 * normal with any vertex lying on the face. Turret pieces use the turret frame with no linked
 * module, while mantlet and barrel pieces use the gun frame and link to the gun module.
 */
using System.Numerics;
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content;

public static partial class VehicleModels
{
    /// <summary>Turret bustle.</summary>
    private static ArmorBodyDef TigerPTurretBustle()
    {
        var d = new ArmorBodyDef();
        // Name is one English label for the whole body, and each plate below carries its own
        // separate Russian label.
        d.Name = "Turret bustle";
        // Primary kind, turret frame and no linked module together mark plain turret armor. The
        // mantlet and barrel methods below change all three settings.
        d.Kind = ArmorKind.Primary;
        d.Frame = ArmorFrame.Turret;
        d.Linked = ModuleKind.None;
        // Thirty vertices form fifteen bottom/top pairs at y = 0.174 and y = 0.83, so the body is
        // a vertical prism. In plan it is a straight front edge at z = -0.8253 followed by a rear
        // arc, mirrored about x = -0.02 rather than x = 0: 0.557381 + 0.02 and -0.597381 + 0.02
        // are both 0.577381 in size.
        d.Points = new Vector3[] {
            new Vector3(0.557381f, 0.174f, -0.8253f),
            new Vector3(0.557381f, 0.83f, -0.8253f),
            new Vector3(0.675f, 0.174f, -1.355343f),
            new Vector3(0.675f, 0.83f, -1.355343f),
            new Vector3(0.566084f, 0.174f, -1.406579f),
            new Vector3(0.566084f, 0.83f, -1.406579f),
            new Vector3(0.453424f, 0.174f, -1.448952f),
            new Vector3(0.453424f, 0.83f, -1.448952f),
            new Vector3(0.33774f, 0.174f, -1.482194f),
            new Vector3(0.33774f, 0.83f, -1.482194f),
            new Vector3(0.21977f, 0.174f, -1.506091f),
            new Vector3(0.21977f, 0.83f, -1.506091f),
            new Vector3(0.100269f, 0.174f, -1.52049f),
            new Vector3(0.100269f, 0.83f, -1.52049f),
            new Vector3(-0.02f, 0.174f, -1.5253f),
            new Vector3(-0.02f, 0.83f, -1.5253f),
            new Vector3(-0.140269f, 0.174f, -1.52049f),
            new Vector3(-0.140269f, 0.83f, -1.52049f),
            new Vector3(-0.25977f, 0.174f, -1.506091f),
            new Vector3(-0.25977f, 0.83f, -1.506091f),
            new Vector3(-0.37774f, 0.174f, -1.482194f),
            new Vector3(-0.37774f, 0.83f, -1.482194f),
            new Vector3(-0.493424f, 0.174f, -1.448952f),
            new Vector3(-0.493424f, 0.83f, -1.448952f),
            new Vector3(-0.606084f, 0.174f, -1.406579f),
            new Vector3(-0.606084f, 0.83f, -1.406579f),
            new Vector3(-0.715f, 0.174f, -1.355343f),
            new Vector3(-0.715f, 0.83f, -1.355343f),
            new Vector3(-0.597381f, 0.174f, -0.8253f),
            new Vector3(-0.597381f, 0.83f, -0.8253f)
        };
        // Seventeen faces: roof, floor, front, two sides and twelve rear facets following the arc.
        // Roof and floor carry 28 and the walls carry 82. The side normal (0.976253, 0, 0.216635)
        // dotted with vertex (0.557381, y, -0.8253) gives 0.544148 - 0.178788 = 0.36536, which
        // matches its offset. Because the mirror line is x = -0.02, mirrored rear facets differ
        // slightly in offset, for example 1.524881 - 1.523282 = 0.0016 = 2 × 0.02 × 0.039962. The
        // plates are not grouped by label.
        d.Plates = new ArmorPlateDef[] {
            new ArmorPlateDef("Корма башни", 82f, new Vector3(0.198535f, 0f, -0.980094f), 1.519742f),
            new ArmorPlateDef("Корма башни", 82f, new Vector3(0.352043f, 0f, -0.935984f), 1.515821f),
            new ArmorPlateDef("Крыша башни", 28f, new Vector3(-0f, 1f, 0f), 0.83f),
            new ArmorPlateDef("Корма башни", 82f, new Vector3(0.039962f, 0f, -0.999201f), 1.523282f),
            new ArmorPlateDef("Днище башни", 28f, new Vector3(-0f, -1f, 0f), -0.174f),
            new ArmorPlateDef("Корма башни", 82f, new Vector3(0.276172f, 0f, -0.961108f), 1.517823f),
            new ArmorPlateDef("Борт башни", 82f, new Vector3(0.976253f, 0f, 0.216635f), 0.365356f),
            new ArmorPlateDef("Лоб башни", 82f, new Vector3(0f, -0f, 1f), -0.8253f),
            new ArmorPlateDef("Корма башни", 82f, new Vector3(-0.352043f, 0f, -0.935984f), 1.529902f),
            new ArmorPlateDef("Корма башни", 82f, new Vector3(-0.276172f, 0f, -0.961108f), 1.52887f),
            new ArmorPlateDef("Корма башни", 82f, new Vector3(0.425667f, 0f, -0.90488f), 1.513748f),
            new ArmorPlateDef("Корма башни", 82f, new Vector3(-0.039962f, 0f, -0.999201f), 1.524881f),
            new ArmorPlateDef("Корма башни", 82f, new Vector3(-0.119631f, 0f, -0.992819f), 1.526351f),
            new ArmorPlateDef("Борт башни", 82f, new Vector3(-0.976253f, 0f, 0.216635f), 0.404406f),
            new ArmorPlateDef("Корма башни", 82f, new Vector3(0.119631f, 0f, -0.992818f), 1.521566f),
            new ArmorPlateDef("Корма башни", 82f, new Vector3(-0.425667f, 0f, -0.90488f), 1.530774f),
            new ArmorPlateDef("Корма башни", 82f, new Vector3(-0.198535f, 0f, -0.980094f), 1.527684f)
        };
        return d;
    }

    /// <summary>Cupola.</summary>
    private static ArmorBodyDef TigerPCupola()
    {
        var d = new ArmorBodyDef();
        d.Name = "Cupola";
        d.Kind = ArmorKind.Primary;
        d.Frame = ArmorFrame.Turret;
        d.Linked = ModuleKind.None;
        // Thirty-two vertices make a sixteen-sided vertical prism from y = 0.779 to 1.094. It is
        // centred at x = -0.55, z = -0.3253 with a corner radius of 0.39 (-0.16 - (-0.55) = 0.39).
        d.Points = new Vector3[] {
            new Vector3(-0.16f, 0.779f, -0.3253f),
            new Vector3(-0.16f, 1.094f, -0.3253f),
            new Vector3(-0.189687f, 0.779f, -0.176053f),
            new Vector3(-0.189687f, 1.094f, -0.176053f),
            new Vector3(-0.274228f, 0.779f, -0.049528f),
            new Vector3(-0.274228f, 1.094f, -0.049528f),
            new Vector3(-0.400753f, 0.779f, 0.035013f),
            new Vector3(-0.400753f, 1.094f, 0.035013f),
            new Vector3(-0.55f, 0.779f, 0.0647f),
            new Vector3(-0.55f, 1.094f, 0.0647f),
            new Vector3(-0.699247f, 0.779f, 0.035013f),
            new Vector3(-0.699247f, 1.094f, 0.035013f),
            new Vector3(-0.825772f, 0.779f, -0.049528f),
            new Vector3(-0.825772f, 1.094f, -0.049528f),
            new Vector3(-0.910313f, 0.779f, -0.176053f),
            new Vector3(-0.910313f, 1.094f, -0.176053f),
            new Vector3(-0.94f, 0.779f, -0.3253f),
            new Vector3(-0.94f, 1.094f, -0.3253f),
            new Vector3(-0.910313f, 0.779f, -0.474546f),
            new Vector3(-0.910313f, 1.094f, -0.474546f),
            new Vector3(-0.825772f, 0.779f, -0.601072f),
            new Vector3(-0.825772f, 1.094f, -0.601072f),
            new Vector3(-0.699247f, 0.779f, -0.685613f),
            new Vector3(-0.699247f, 1.094f, -0.685613f),
            new Vector3(-0.55f, 0.779f, -0.7153f),
            new Vector3(-0.55f, 1.094f, -0.7153f),
            new Vector3(-0.400753f, 0.779f, -0.685613f),
            new Vector3(-0.400753f, 1.094f, -0.685613f),
            new Vector3(-0.274228f, 0.779f, -0.601072f),
            new Vector3(-0.274228f, 1.094f, -0.601072f),
            new Vector3(-0.189687f, 0.779f, -0.474546f),
            new Vector3(-0.189687f, 1.094f, -0.474546f)
        };
        // Sixteen side faces plus top and bottom, with side normals at 22.5° steps starting 11.25°
        // off the x axis (0.980785 is cos 11.25°). Each side offset is the centre's dot product
        // plus the apothem. For normal (0.980785, 0, 0.19509) the centre gives -0.539432 -
        // 0.063463 = -0.602895, and adding 0.39 × 0.980785 = 0.382506 yields -0.220389. The bottom
        // face carries the side label, and every face, roof included, carries 82.
        d.Plates = new ArmorPlateDef[] {
            new ArmorPlateDef("Командирская башенка", 82f, new Vector3(0.980785f, 0f, 0.19509f), -0.220389f),
            new ArmorPlateDef("Командирская башенка", 82f, new Vector3(-0f, -1f, 0f), -0.779f),
            new ArmorPlateDef("Командирская башенка", 82f, new Vector3(0.19509f, 0f, -0.980785f), 0.594256f),
            new ArmorPlateDef("Командирская башенка", 82f, new Vector3(0.83147f, 0f, 0.55557f), -0.255529f),
            new ArmorPlateDef("Крыша башенки", 82f, new Vector3(-0f, 1f, 0f), 1.094f),
            new ArmorPlateDef("Командирская башенка", 82f, new Vector3(-0.83147f, 0f, -0.55557f), 1.020541f),
            new ArmorPlateDef("Командирская башенка", 82f, new Vector3(0.980785f, 0f, -0.19509f), -0.093463f),
            new ArmorPlateDef("Командирская башенка", 82f, new Vector3(0.83147f, 0f, -0.55557f), 0.105925f),
            new ArmorPlateDef("Командирская башенка", 82f, new Vector3(-0.19509f, 0f, 0.980785f), 0.170757f),
            new ArmorPlateDef("Командирская башенка", 82f, new Vector3(-0.980785f, 0f, 0.19509f), 0.858475f),
            new ArmorPlateDef("Командирская башенка", 82f, new Vector3(-0.980785f, 0f, -0.19509f), 0.985401f),
            new ArmorPlateDef("Командирская башенка", 82f, new Vector3(0.19509f, 0f, 0.980785f), -0.043843f),
            new ArmorPlateDef("Командирская башенка", 82f, new Vector3(0.55557f, 0f, 0.83147f), -0.193534f),
            new ArmorPlateDef("Командирская башенка", 82f, new Vector3(-0.55557f, 0f, 0.83147f), 0.417593f),
            new ArmorPlateDef("Командирская башенка", 82f, new Vector3(-0.83147f, 0f, 0.55557f), 0.659088f),
            new ArmorPlateDef("Командирская башенка", 82f, new Vector3(0.55557f, 0f, -0.83147f), 0.34742f),
            new ArmorPlateDef("Командирская башенка", 82f, new Vector3(-0.19509f, 0f, -0.980785f), 0.808855f),
            new ArmorPlateDef("Командирская башенка", 82f, new Vector3(-0.55557f, 0f, -0.83147f), 0.958547f)
        };
        return d;
    }

    /// <summary>Mantlet.</summary>
    private static ArmorBodyDef TigerPMantlet()
    {
        var d = new ArmorBodyDef();
        d.Name = "Mantlet";
        // Spaced kind with the gun frame and a gun link, unlike the turret bodies above. The
        // mantlet nose uses the same three settings.
        d.Kind = ArmorKind.Spaced;
        d.Frame = ArmorFrame.Gun;
        d.Linked = ModuleKind.Gun;
        // Twelve vertices: a six-point cross-section in the y-z plane copied at x = -0.853 and x =
        // 0.735. The body is therefore a prism extruded along x and is not centred on x = 0.
        d.Points = new Vector3[] {
            new Vector3(-0.853f, -0.17f, 0.25f),
            new Vector3(-0.853f, 0.17f, 0.25f),
            new Vector3(-0.853f, -0.28f, 0.29f),
            new Vector3(-0.853f, 0.28f, 0.29f),
            new Vector3(-0.853f, -0.272f, 0.355f),
            new Vector3(-0.853f, 0.272f, 0.355f),
            new Vector3(0.735f, -0.17f, 0.25f),
            new Vector3(0.735f, 0.17f, 0.25f),
            new Vector3(0.735f, -0.28f, 0.29f),
            new Vector3(0.735f, 0.28f, 0.29f),
            new Vector3(0.735f, -0.272f, 0.355f),
            new Vector3(0.735f, 0.272f, 0.355f)
        };
        // Eight faces, all carrying 100: two x end caps, a back face at z = 0.25 (normal -z,
        // offset -0.25), a front at z = 0.355, and two pairs of slanted faces mirrored in y. The
        // upper slanted face checks against vertex (x, 0.28, 0.29): 0.992511 × 0.28 + 0.122154 ×
        // 0.29 = 0.277903 + 0.035425 = 0.313328.
        d.Plates = new ArmorPlateDef[] {
            new ArmorPlateDef("Маска орудия", 100f, new Vector3(1f, 0f, 0f), 0.735f),
            new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0f, 0f, -1f), -0.25f),
            new ArmorPlateDef("Маска орудия", 100f, new Vector3(0f, 0f, 1f), 0.355f),
            new ArmorPlateDef("Маска орудия", 100f, new Vector3(0f, 0.992511f, 0.122154f), 0.313328f),
            new ArmorPlateDef("Маска орудия", 100f, new Vector3(-1f, 0f, 0f), 0.853f),
            new ArmorPlateDef("Маска орудия", 100f, new Vector3(0f, -0.992511f, 0.122155f), 0.313328f),
            new ArmorPlateDef("Маска орудия", 100f, new Vector3(0f, -0.341743f, -0.939793f), -0.176852f),
            new ArmorPlateDef("Маска орудия", 100f, new Vector3(0f, 0.341743f, -0.939793f), -0.176852f)
        };
        return d;
    }

    /// <summary>Mantlet nose.</summary>
    private static ArmorBodyDef TigerPMantletNose()
    {
        var d = new ArmorBodyDef();
        d.Name = "Mantlet nose";
        d.Kind = ArmorKind.Spaced;
        d.Frame = ArmorFrame.Gun;
        d.Linked = ModuleKind.Gun;
        // Eight vertices: a four-point y-z section (y ±0.262 at z = 0.33, y ±0.23 at z = 0.47)
        // extruded along x from -0.363 to 0.39. Its z range overlaps the mantlet's, whose front
        // face is at z = 0.355.
        d.Points = new Vector3[] {
            new Vector3(-0.363f, -0.262f, 0.33f),
            new Vector3(-0.363f, 0.262f, 0.33f),
            new Vector3(-0.363f, -0.23f, 0.47f),
            new Vector3(-0.363f, 0.23f, 0.47f),
            new Vector3(0.39f, -0.262f, 0.33f),
            new Vector3(0.39f, 0.262f, 0.33f),
            new Vector3(0.39f, -0.23f, 0.47f),
            new Vector3(0.39f, 0.23f, 0.47f)
        };
        // Six faces, each carrying 100. The upper slanted face fits vertex (x, 0.23, 0.47):
        // 0.974858 × 0.23 + 0.222825 × 0.47 = 0.224217 + 0.104728 = 0.328945.
        d.Plates = new ArmorPlateDef[] {
            new ArmorPlateDef("Маска орудия", 100f, new Vector3(-1f, -0f, 0f), 0.363f),
            new ArmorPlateDef("Маска орудия", 100f, new Vector3(0f, 0.974858f, 0.222825f), 0.328945f),
            new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0f, 0f, -1f), -0.33f),
            new ArmorPlateDef("Маска орудия", 100f, new Vector3(0f, -0.974859f, 0.222824f), 0.328945f),
            new ArmorPlateDef("Маска орудия", 100f, new Vector3(0f, 0f, 1f), 0.47f),
            new ArmorPlateDef("Маска орудия", 100f, new Vector3(1f, 0f, 0f), 0.39f)
        };
        return d;
    }

    /// <summary>Barrel.</summary>
    private static ArmorBodyDef TigerL70Barrel()
    {
        var d = new ArmorBodyDef();
        // All five barrel methods here set this same Name, so only the geometry tells the barrels
        // apart.
        d.Name = "Barrel";
        // GunModule kind sets the barrels apart from the spaced mantlet pieces that share the gun
        // frame and link.
        d.Kind = ArmorKind.GunModule;
        d.Frame = ArmorFrame.Gun;
        d.Linked = ModuleKind.Gun;
        // Sixteen vertices: a regular octagon of corner radius 0.090921 around the z axis at z =
        // 0.26, copied at z = 4.375. The diagonal corners sit at 0.090921 / √2 = 0.064291.
        d.Points = new Vector3[] {
            new Vector3(0.064291f, 0.064291f, 0.26f),
            new Vector3(0.090921f, 0f, 0.26f),
            new Vector3(0f, 0.090921f, 0.26f),
            new Vector3(-0.064291f, 0.064291f, 0.26f),
            new Vector3(-0.090921f, 0f, 0.26f),
            new Vector3(-0.064291f, -0.064291f, 0.26f),
            new Vector3(0f, -0.090921f, 0.26f),
            new Vector3(0.064291f, -0.064291f, 0.26f),
            new Vector3(0.064291f, 0.064291f, 4.375f),
            new Vector3(0.090921f, 0f, 4.375f),
            new Vector3(0f, 0.090921f, 4.375f),
            new Vector3(-0.064291f, 0.064291f, 4.375f),
            new Vector3(-0.090921f, 0f, 4.375f),
            new Vector3(-0.064291f, -0.064291f, 4.375f),
            new Vector3(0f, -0.090921f, 4.375f),
            new Vector3(0.064291f, -0.064291f, 4.375f)
        };
        // Ten faces, each carrying 20: a back cap, a front cap and eight sides whose normals sit
        // 22.5° off the axes (0.92388 is cos 22.5°). The side offset is the octagon's apothem,
        // 0.090921 × 0.92388 = 0.084. If the vertex radius changes, this offset must change with
        // it or faces and vertices fall out of step.
        d.Plates = new ArmorPlateDef[] {
            new ArmorPlateDef("Ствол", 20f, new Vector3(0f, 0f, -1f), -0.26f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(0f, 0f, 1f), 4.375f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(0.92388f, 0.382683f, 0f), 0.084f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(0.382683f, 0.92388f, 0f), 0.084f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(-0.382683f, 0.92388f, 0f), 0.084f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(-0.92388f, 0.382683f, 0f), 0.084f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(-0.92388f, -0.382683f, 0f), 0.084f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(-0.382683f, -0.92388f, 0f), 0.084f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(0.382683f, -0.92388f, 0f), 0.084f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(0.92388f, -0.382683f, 0f), 0.084f)
        };
        return d;
    }

    /// <summary>Barrel.</summary>
    private static ArmorBodyDef TigerL28Barrel()
    {
        var d = new ArmorBodyDef();
        d.Name = "Barrel";
        d.Kind = ArmorKind.GunModule;
        d.Frame = ArmorFrame.Gun;
        d.Linked = ModuleKind.Gun;
        // Same octagonal layout as TigerL70Barrel, with a wider corner radius of 0.106832 and a
        // shorter span, z = 0.26 to 1.974.
        d.Points = new Vector3[] {
            new Vector3(0.075542f, 0.075541f, 0.26f),
            new Vector3(0.106832f, 0f, 0.26f),
            new Vector3(0f, 0.106832f, 0.26f),
            new Vector3(-0.075542f, 0.075541f, 0.26f),
            new Vector3(-0.106832f, 0f, 0.26f),
            new Vector3(-0.075542f, -0.075542f, 0.26f),
            new Vector3(0f, -0.106832f, 0.26f),
            new Vector3(0.075542f, -0.075542f, 0.26f),
            new Vector3(0.075542f, 0.075541f, 1.974f),
            new Vector3(0.106832f, 0f, 1.974f),
            new Vector3(0f, 0.106832f, 1.974f),
            new Vector3(-0.075542f, 0.075541f, 1.974f),
            new Vector3(-0.106832f, 0f, 1.974f),
            new Vector3(-0.075542f, -0.075542f, 1.974f),
            new Vector3(0f, -0.106832f, 1.974f),
            new Vector3(0.075542f, -0.075542f, 1.974f)
        };
        // Side offset 0.0987 is the apothem 0.106832 × 0.92388, and the cap offsets -0.26 and
        // 1.974 match the vertex z range.
        d.Plates = new ArmorPlateDef[] {
            new ArmorPlateDef("Ствол", 20f, new Vector3(0f, 0f, -1f), -0.26f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(0f, 0f, 1f), 1.974f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(0.92388f, 0.382683f, 0f), 0.0987f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(0.382683f, 0.92388f, 0f), 0.0987f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(-0.382683f, 0.92388f, 0f), 0.0987f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(-0.92388f, 0.382683f, 0f), 0.0987f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(-0.92388f, -0.382683f, 0f), 0.0987f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(-0.382683f, -0.92388f, 0f), 0.0987f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(0.382683f, -0.92388f, 0f), 0.0987f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(0.92388f, -0.382683f, 0f), 0.0987f)
        };
        return d;
    }

    /// <summary>Barrel.</summary>
    private static ArmorBodyDef TigerKwK36Barrel()
    {
        var d = new ArmorBodyDef();
        d.Name = "Barrel";
        d.Kind = ArmorKind.GunModule;
        d.Frame = ArmorFrame.Gun;
        d.Linked = ModuleKind.Gun;
        // Corner radius 0.086591, spanning z = 0.26 to 4.034.
        d.Points = new Vector3[] {
            new Vector3(0.061229f, 0.061229f, 0.26f),
            new Vector3(0.086591f, 0f, 0.26f),
            new Vector3(0f, 0.086591f, 0.26f),
            new Vector3(-0.061229f, 0.061229f, 0.26f),
            new Vector3(-0.086591f, 0f, 0.26f),
            new Vector3(-0.061229f, -0.061229f, 0.26f),
            new Vector3(0f, -0.086591f, 0.26f),
            new Vector3(0.061229f, -0.061229f, 0.26f),
            new Vector3(0.061229f, 0.061229f, 4.034f),
            new Vector3(0.086591f, 0f, 4.034f),
            new Vector3(0f, 0.086591f, 4.034f),
            new Vector3(-0.061229f, 0.061229f, 4.034f),
            new Vector3(-0.086591f, 0f, 4.034f),
            new Vector3(-0.061229f, -0.061229f, 4.034f),
            new Vector3(0f, -0.086591f, 4.034f),
            new Vector3(0.061229f, -0.061229f, 4.034f)
        };
        // The shared side offset comes from the apothem 0.086591 × 0.92388 = 0.08.
        d.Plates = new ArmorPlateDef[] {
            new ArmorPlateDef("Ствол", 20f, new Vector3(0f, 0f, -1f), -0.26f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(0f, 0f, 1f), 4.034f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(0.92388f, 0.382683f, 0f), 0.08f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(0.382683f, 0.92388f, 0f), 0.08f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(-0.382683f, 0.92388f, 0f), 0.08f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(-0.92388f, 0.382683f, 0f), 0.08f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(-0.92388f, -0.382683f, 0f), 0.08f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(-0.382683f, -0.92388f, 0f), 0.08f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(0.382683f, -0.92388f, 0f), 0.08f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(0.92388f, -0.382683f, 0f), 0.08f)
        };
        return d;
    }

    /// <summary>Barrel.</summary>
    private static ArmorBodyDef TigerL70PBarrel()
    {
        var d = new ArmorBodyDef();
        d.Name = "Barrel";
        d.Kind = ArmorKind.GunModule;
        d.Frame = ArmorFrame.Gun;
        d.Linked = ModuleKind.Gun;
        // Corner radius 0.114788, spanning z = 0.4 to 4.635. This barrel starts at 0.4 rather than
        // the 0.26 used by the first three barrels.
        d.Points = new Vector3[] {
            new Vector3(0.081167f, 0.081167f, 0.4f),
            new Vector3(0.114788f, -0f, 0.4f),
            new Vector3(0f, 0.114787f, 0.4f),
            new Vector3(-0.081167f, 0.081167f, 0.4f),
            new Vector3(-0.114788f, -0f, 0.4f),
            new Vector3(-0.081167f, -0.081167f, 0.4f),
            new Vector3(0f, -0.114788f, 0.4f),
            new Vector3(0.081167f, -0.081167f, 0.4f),
            new Vector3(0.081167f, 0.081167f, 4.635f),
            new Vector3(0.114788f, -0f, 4.635f),
            new Vector3(0f, 0.114787f, 4.635f),
            new Vector3(-0.081167f, 0.081167f, 4.635f),
            new Vector3(-0.114788f, -0f, 4.635f),
            new Vector3(-0.081167f, -0.081167f, 4.635f),
            new Vector3(0f, -0.114788f, 4.635f),
            new Vector3(0.081167f, -0.081167f, 4.635f)
        };
        // Back cap offset -0.4 follows the later start, and the side offset is 0.114788 × 0.92388
        // = 0.10605.
        d.Plates = new ArmorPlateDef[] {
            new ArmorPlateDef("Ствол", 20f, new Vector3(0f, 0f, -1f), -0.4f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(0f, 0f, 1f), 4.635f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(0.92388f, 0.382683f, 0f), 0.10605f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(0.382683f, 0.92388f, 0f), 0.10605f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(-0.382683f, 0.92388f, 0f), 0.10605f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(-0.92388f, 0.382683f, 0f), 0.10605f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(-0.92388f, -0.382683f, 0f), 0.10605f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(-0.382683f, -0.92388f, 0f), 0.10605f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(0.382683f, -0.92388f, 0f), 0.10605f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(0.92388f, -0.382683f, 0f), 0.10605f)
        };
        return d;
    }

    /// <summary>Barrel.</summary>
    private static ArmorBodyDef TigerL28PBarrel()
    {
        var d = new ArmorBodyDef();
        d.Name = "Barrel";
        d.Kind = ArmorKind.GunModule;
        d.Frame = ArmorFrame.Gun;
        d.Linked = ModuleKind.Gun;
        // Same cross-section as TigerL28Barrel (radius 0.106832) but spanning z = 0.4 to 2.097
        // instead of 0.26 to 1.974. That gives a length of 1.697 against 1.714.
        d.Points = new Vector3[] {
            new Vector3(0.075542f, 0.075541f, 0.4f),
            new Vector3(0.106832f, 0f, 0.4f),
            new Vector3(0f, 0.106832f, 0.4f),
            new Vector3(-0.075542f, 0.075541f, 0.4f),
            new Vector3(-0.106832f, 0f, 0.4f),
            new Vector3(-0.075542f, -0.075542f, 0.4f),
            new Vector3(0f, -0.106832f, 0.4f),
            new Vector3(0.075542f, -0.075542f, 0.4f),
            new Vector3(0.075542f, 0.075541f, 2.097f),
            new Vector3(0.106832f, 0f, 2.097f),
            new Vector3(0f, 0.106832f, 2.097f),
            new Vector3(-0.075542f, 0.075541f, 2.097f),
            new Vector3(-0.106832f, 0f, 2.097f),
            new Vector3(-0.075542f, -0.075542f, 2.097f),
            new Vector3(0f, -0.106832f, 2.097f),
            new Vector3(0.075542f, -0.075542f, 2.097f)
        };
        // Offsets track that range: back cap -0.4, front cap 2.097, and sides 0.0987 as in
        // TigerL28Barrel.
        d.Plates = new ArmorPlateDef[] {
            new ArmorPlateDef("Ствол", 20f, new Vector3(0f, 0f, -1f), -0.4f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(0f, 0f, 1f), 2.097f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(0.92388f, 0.382683f, 0f), 0.0987f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(0.382683f, 0.92388f, 0f), 0.0987f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(-0.382683f, 0.92388f, 0f), 0.0987f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(-0.92388f, 0.382683f, 0f), 0.0987f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(-0.92388f, -0.382683f, 0f), 0.0987f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(-0.382683f, -0.92388f, 0f), 0.0987f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(0.382683f, -0.92388f, 0f), 0.0987f),
            new ArmorPlateDef("Ствол", 20f, new Vector3(0.92388f, -0.382683f, 0f), 0.0987f)
        };
        return d;
    }
}
