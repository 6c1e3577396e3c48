/*
 * Builds armor bodies for several vehicle sources from a few sizes and thicknesses instead of
 * literal point and plate lists. Each body method passes dimensions to Ring, Mantlet, Cupola,
 * Barrel or Box, and each of these ends in Prism. Prism extrudes a convex outline along an axis
 * into two end caps plus one side face per outline edge. It turns each face's outward unit normal
 * into a plate by asking a classifier delegate (TurretPlates, HullPlates or a lambda) for the
 * plate's name and thickness. It stores the offset as the normal dotted with a point on the face,
 * and it builds a new ArmorBodyDef on every call.
 */
using System;
using System.Linq;
using System.Numerics;
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content;

/// <summary>
/// Bodies the vehicle sources call but no generated file holds: plain convex prisms,
/// one plate per face (outward unit normal n, Offset = n·p), sized from each source.
/// </summary>
public static partial class VehicleModels
{
    // ----- KV: turrets KV-1 / KV-2, gun ZiS-5 -----
    private static ArmorBodyDef KvKV1Turret() => Box("Turret", ArmorKind.Primary, ArmorFrame.Turret, ModuleKind.None,
        new Vector3(-0.92f, -0.05f, -0.92f), new Vector3(0.92f, 0.8166f, 0.92f), TurretPlates(90f, 75f, 75f, 40f, 40f));
    /// <summary>
    /// The ring spans y −0.07 to 0 and the KV-1 turret starts at −0.05, so the two overlap between
    /// −0.05 and 0. It reuses the turret's thickness set, so each ring face gets what a turret face
    /// with the same normal would get.
    /// </summary>
    private static ArmorBodyDef KvKV1TurretRing() => Ring(0.8f, TurretPlates(90f, 75f, 75f, 40f, 40f));
    private static ArmorBodyDef KvKV1Mantlet() => Mantlet(new Vector3(-0.3f, -0.25f, 0f), new Vector3(0.3f, 0.25f, 0.35f), 90f);
    private static ArmorBodyDef KvKV1CupolaZone() => Cupola(new Vector3(-0.35f, 0.8166f, -0.5862f));
    private static ArmorBodyDef KvKV2Turret() => Box("Turret", ArmorKind.Primary, ArmorFrame.Turret, ModuleKind.None,
        new Vector3(-1f, -0.05f, -1f), new Vector3(1f, 1.3645f, 1f), TurretPlates(90f, 75f, 70f, 40f, 40f));
    private static ArmorBodyDef KvKV2TurretRing() => Ring(0.8f, TurretPlates(90f, 75f, 70f, 40f, 40f));
    private static ArmorBodyDef KvKV2Mantlet() => Mantlet(new Vector3(-0.3f, -0.25f, 0f), new Vector3(0.3f, 0.25f, 0.35f), 90f);
    private static ArmorBodyDef KvKV2CupolaZone() => Cupola(new Vector3(-0.4f, 1.3645f, -0.8362f));
    private static ArmorBodyDef KvZiS5Barrel() => Barrel(0.0651f, 0.597f, 2.278f, 20f);

    // ----- IS: turret rings IS-85 / IS-122, turret IS-122 -----
    private static ArmorBodyDef IsIS85TurretRing() => Ring(0.85f, TurretPlates(100f, 90f, 90f, 30f, 30f));
    private static ArmorBodyDef IsIS122TurretRing() => Ring(0.85f, TurretPlates(100f, 90f, 90f, 30f, 30f));
    /// <summary>
    /// Octagon puts vertices at multiples of 45°, so the side normals lie at 22.5° + k·45° and have
    /// |n.Z| of about 0.924 or 0.383. TurretPlates therefore gives two faces the front 100, two the
    /// rear 90 and four the side 90, while the caps at y −0.05 and 0.819 take floor and roof.
    /// </summary>
    private static ArmorBodyDef IsIS122Turret() => Prism("Turret", ArmorKind.Primary, ArmorFrame.Turret, ModuleKind.None,
        Octagon(1.1f, Vector3.Zero, Vector3.UnitX, Vector3.UnitZ), Vector3.UnitY, -0.05f, 0.819f, TurretPlates(100f, 90f, 90f, 30f, 30f));

    // ----- IS-3: turret Kirovets-1, ring IS-3, guns -----
    private static ArmorBodyDef Is3KIR1Turret() => Prism("Turret", ArmorKind.Primary, ArmorFrame.Turret, ModuleKind.None,
        Octagon(1.35f, Vector3.Zero, Vector3.UnitX, Vector3.UnitZ), Vector3.UnitY, -0.05f, 0.6602f, TurretPlates(150f, 90f, 80f, 30f, 30f));
    private static ArmorBodyDef Is3KIR1TurretRoof() => Prism("Turret roof", ArmorKind.Primary, ArmorFrame.Turret, ModuleKind.None,
        Octagon(0.8f, Vector3.Zero, Vector3.UnitX, Vector3.UnitZ), Vector3.UnitY, 0.44f, 0.6602f, TurretPlates(150f, 90f, 80f, 30f, 30f));
    private static ArmorBodyDef Is3KIR1Mantlet() => Mantlet(new Vector3(-0.32f, -0.26f, -0.05f), new Vector3(0.32f, 0.26f, 0.465f), 150f);
    private static ArmorBodyDef Is3KIR1TurretRing() => Ring(0.9f, TurretPlates(150f, 90f, 80f, 30f, 30f));
    private static ArmorBodyDef Is3IS3TurretRing() => Ring(0.9f, TurretPlates(220f, 110f, 110f, 30f, 60f));
    private static ArmorBodyDef Is3D10TBarrel() => Barrel(0.1092f, 0.465f, 4.093f, 30f);
    private static ArmorBodyDef Is3D25Barrel() => Barrel(0.1019f, 0.465f, 4.335f, 30f);
    private static ArmorBodyDef Is3D25TBarrel() => Barrel(0.1019f, 0.465f, 4.338f, 30f);
    private static ArmorBodyDef Is3BL9Barrel() => Barrel(0.126f, 0.465f, 5.006f, 30f);

    // ----- IS-4: hull (side profiles extruded in x), engine deck, left side skirt -----
    private static ArmorBodyDef Is4HullLower() => Prism("Hull lower", ArmorKind.Primary, ArmorFrame.Hull, ModuleKind.None,
        new[] { new Vector3(0f, 0.41f, -3.175f), new Vector3(0f, 1.06f, -3.175f), new Vector3(0f, 1.06f, 3.065f),
            new Vector3(0f, 0.41f, 3.065f - 0.65f * MathF.Tan(37.86f * MathF.PI / 180f)) },
        Vector3.UnitX, -0.83f, 0.83f, HullPlates("Нижний лобовой", 140f, "Борт", 160f, 100f, "Крыша (внутр.)", 30f, "Днище", 30f));
    /// <summary>
    /// The third outline point sets the top of the front edge back by 0.48·tan 60.26° ≈ 0.84, so
    /// Prism's normal for that edge is about (0, 0.87, 0.50). HullPlates still calls this face
    /// front because n.Z exceeds 0.1. Is4HullLower does the same with 37.86° and gets about (0,
    /// −0.61, 0.79) for its lower front face.
    /// </summary>
    private static ArmorBodyDef Is4HullUpper() => Prism("Hull upper", ArmorKind.Primary, ArmorFrame.Hull, ModuleKind.None,
        new[] { new Vector3(0f, 1.06f, -3.175f), new Vector3(0f, 1.54f, -3.175f),
            new Vector3(0f, 1.54f, 3.065f - 0.48f * MathF.Tan(60.26f * MathF.PI / 180f)), new Vector3(0f, 1.06f, 3.065f) },
        Vector3.UnitX, -1.6f, 1.6f, HullPlates("Верхний лобовой", 140f, "Борт рубки", 160f, 100f, "Крыша", 30f, "Днище надгусеничное", 30f));
    /// <summary>
    /// The lambda ignores the normal, so caps and sides all get one name and 30; the deck's base at
    /// y 1.54 is the upper hull's top.
    /// </summary>
    private static ArmorBodyDef Is4EngineDeck() => Box("Engine deck", ArmorKind.Primary, ArmorFrame.Hull, ModuleKind.None,
        new Vector3(-1f, 1.54f, -2.85f), new Vector3(1f, 1.64f, -0.95f), n => ("Крыша МТО", 30f));
    /// <summary>
    /// Mirrors the right skirt across x = 0 by negating X in every point and every plate normal.
    /// Each offset stays valid because (−n.X)(−p.X) = n.X·p.X leaves n·p unchanged. The other
    /// fields keep what Is4SideSkirtRight set.
    /// </summary>
    private static ArmorBodyDef Is4SideSkirtLeft()
    {
        var b = Is4SideSkirtRight();
        b.Points = b.Points.Select(p => new Vector3(-p.X, p.Y, p.Z)).ToArray();
        b.Plates = b.Plates.Select(p => new ArmorPlateDef(p.Name, p.Thickness, new Vector3(-p.Normal.X, p.Normal.Y, p.Normal.Z), p.Offset)).ToArray();
        return b;
    }

    // ----- shapes -----
    private static ArmorBodyDef Ring(float apothem, Func<Vector3, (string, float)> plate) => Prism("Turret ring", ArmorKind.Primary, ArmorFrame.Turret, ModuleKind.None,
        Octagon(apothem, Vector3.Zero, Vector3.UnitX, Vector3.UnitZ), Vector3.UnitY, -0.07f, 0f, plate);

    private static ArmorBodyDef Mantlet(Vector3 min, Vector3 max, float mm) =>
        Box("Mantlet", ArmorKind.Spaced, ArmorFrame.Gun, ModuleKind.Gun, min, max, n => ("Маска орудия", mm));

    /// <summary>
    /// Only the top cap has n.Y above 0.5 and takes 40; every other face, the bottom cap included,
    /// takes 75.
    /// </summary>
    private static ArmorBodyDef Cupola(Vector3 bottom) => Prism("Cupola zone", ArmorKind.Primary, ArmorFrame.Turret, ModuleKind.None,
        Octagon(0.3f, new Vector3(bottom.X, 0f, bottom.Z), Vector3.UnitX, Vector3.UnitZ), Vector3.UnitY, bottom.Y, bottom.Y + 0.25f,
        n => n.Y > 0.5f ? ("Крыша башенки", 40f) : ("Командирская башенка", 75f));

    // As KvZiS5K2Barrel: octagon of the given apothem, vertices at k·45°, along z in the gun frame.
    private static ArmorBodyDef Barrel(float apothem, float z0, float z1, float mm) => Prism("Barrel", ArmorKind.GunModule, ArmorFrame.Gun, ModuleKind.Gun,
        Octagon(apothem, Vector3.Zero, Vector3.UnitX, Vector3.UnitY), Vector3.UnitZ, z0, z1, n => ("Ствол", mm));

    /// <summary>
    /// Lays the rectangle in the y = 0 plane with its corners in order around it, then extrudes
    /// along +Y from min.Y to max.Y into six plates. For the KV-1 turret, the first edge lies at z
    /// −0.92, so its normal is −Z with offset 0.92, which TurretPlates reads as rear.
    /// </summary>
    private static ArmorBodyDef Box(string name, ArmorKind kind, ArmorFrame frame, ModuleKind linked, Vector3 min, Vector3 max, Func<Vector3, (string, float)> plate) =>
        Prism(name, kind, frame, linked, new[] { new Vector3(min.X, 0f, min.Z), new Vector3(max.X, 0f, min.Z), new Vector3(max.X, 0f, max.Z), new Vector3(min.X, 0f, max.Z) },
            Vector3.UnitY, min.Y, max.Y, plate);

    /// <summary>
    /// Returns a regular octagon around centre in the plane of u and v, starting on u and turning
    /// toward v; every caller passes orthogonal unit axes. The circumradius r = apothem / cos 22.5°
    /// puts each edge midpoint at apothem from centre: for apothem 1, r ≈ 1.082 and 1.082·cos 22.5°
    /// = 1.
    /// </summary>
    private static Vector3[] Octagon(float apothem, Vector3 centre, Vector3 u, Vector3 v)
    {
        float r = apothem / MathF.Cos(MathF.PI / 8f);
        return Enumerable.Range(0, 8).Select(k => centre + r * (MathF.Cos(k * MathF.PI / 4f) * u + MathF.Sin(k * MathF.PI / 4f) * v)).ToArray();
    }

    // Face within 45° of +Z: front; of −Z: rear; else side; top: roof; bottom: floor.
    private static Func<Vector3, (string, float)> TurretPlates(float front, float side, float rear, float roof, float floor) => n =>
        n.Y > 0.5f ? ("Крыша башни", roof) : n.Y < -0.5f ? ("Днище башни", floor)
        : n.Z >= 0.7071f ? ("Лоб башни", front) : n.Z <= -0.7071f ? ("Корма башни", rear) : ("Борт башни", side);

    /// <summary>
    /// The tests run in order, so |n.X| above 0.5 makes a side even when the face leans forward. A
    /// face counts as front from n.Z above 0.1, while rear needs n.Z below −0.5. What remains is
    /// top if n.Y is positive and bottom otherwise.
    /// </summary>
    private static Func<Vector3, (string, float)> HullPlates(string front, float frontMm, string side, float sideMm, float rearMm,
        string top, float topMm, string bottom, float bottomMm) => n =>
        MathF.Abs(n.X) > 0.5f ? (side, sideMm) : n.Z > 0.1f ? (front, frontMm) : n.Z < -0.5f ? ("Корма", rearMm)
        : n.Y > 0f ? (top, topMm) : (bottom, bottomMm);

    /// <summary>
    /// Convex outline (no component along <paramref name="axis"/>) extruded along it from a to b;
    /// one plate per face, named and thick as <paramref name="plate"/> gives for its outward normal.
    /// </summary>
    private static ArmorBodyDef Prism(string name, ArmorKind kind, ArmorFrame frame, ModuleKind linked,
        Vector3[] outline, Vector3 axis, float a, float b, Func<Vector3, (string, float)> plate)
    {
        // The mean of the outline points lies inside a convex outline and is used only to orient
        // the side normals.
        var centre = outline.Aggregate(Vector3.Zero, (s, p) => s + p) / outline.Length;
        var plates = new ArmorPlateDef[outline.Length + 2];
        // The caps are the planes axis·p = a and axis·p = b. Writing the lower one with normal
        // −axis gives offset −a, so both caps face outward when a < b.
        plates[0] = Plate(-axis, -a, plate);
        plates[1] = Plate(axis, b, plate);
        for (int i = 0; i < outline.Length; i++)
        {
            // The edge crossed with the axis lies in the outline plane, across the edge.
            // Consecutive outline points must differ, or the zero edge makes Normalize return NaN
            // components.
            var n = Vector3.Normalize(Vector3.Cross(outline[(i + 1) % outline.Length] - outline[i], axis));
            if (Vector3.Dot(n, outline[i] - centre) < 0f) n = -n;
            plates[i + 2] = Plate(n, Vector3.Dot(n, outline[i]), plate);
        }
        return new ArmorBodyDef
        {
            Name = name, Kind = kind, Frame = frame, Linked = linked,
            Points = outline.Select(p => p + a * axis).Concat(outline.Select(p => p + b * axis)).ToArray(),
            Plates = plates,
        };
    }

    private static ArmorPlateDef Plate(Vector3 n, float offset, Func<Vector3, (string, float)> plate)
    {
        var (name, mm) = plate(n);
        return new ArmorPlateDef(name, mm, n, offset);
    }
}
