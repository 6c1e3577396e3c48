/*
 * Builds the armor bodies for one vehicle's gun mantlet, commander's cupola and three barrels of
 * different size, as private static factory methods of the partial VehicleModels class. Each
 * method allocates a new ArmorBodyDef, tags it with a name, armor kind, frame and linked module,
 * and then fills a vertex array and a plate array. Each plate is a unit outward normal plus a
 * distance, so every vertex p on that face satisfies Dot(normal, p) = distance. A call creates
 * fresh arrays, so a caller may change its result without affecting later calls, and the methods
 * may be called in any order.
 */
using System.Numerics;
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content
{
    public static partial class VehicleModels
    {
        /// <summary>
        /// Builds the mantlet as a solid with a curved front face and a flat back. The vertex grid
        /// below gives the shape of the face, and the plate array gives one plane per facet plus
        /// the five flat sides. All values are in the Gun frame, with the face bulging toward +z.
        /// </summary>
        private static ArmorBodyDef IsIS122Mantlet()
        {
            ArmorBodyDef d = new ArmorBodyDef();
            d.Name = "Mantlet";
            // The mantlet is the only body in this set marked ArmorKind.Spaced; the cupola uses
            // Primary and the barrels use GunModule.
            d.Kind = ArmorKind.Spaced;
            // Shares the Gun frame and the ModuleKind.Gun link with the three barrels, while the
            // cupola uses the Turret frame and no link.
            d.Frame = ArmorFrame.Gun;
            d.Linked = ModuleKind.Gun;
            // The first 77 points form 7 columns in x (0, ±0.144667, ±0.27125, ±0.361667) by 11
            // rows in y (from -0.278 to 0.324), with z giving the bulge. Each inner column is the
            // outer column shifted forward by a constant: +0.013125 at ±0.27125, +0.0252 at
            // ±0.144667 and +0.03 at x = 0. For example, the front peak at x = 0, y = -0.002 is
            // 0.33 + 0.03 = 0.36. The last four points lie at z = 0.038, at the same x and y
            // limits, and form the rear corners that close the solid.
            d.Points = new Vector3[]
            {
                new Vector3(-0.361667f, -0.278f, 0.158f),
                new Vector3(-0.361667f, -0.202f, 0.233f),
                new Vector3(-0.361667f, -0.152f, 0.288f),
                new Vector3(-0.361667f, -0.102f, 0.318f),
                new Vector3(-0.361667f, -0.002f, 0.33f),
                new Vector3(-0.361667f, 0.098f, 0.318f),
                new Vector3(-0.361667f, 0.148f, 0.303f),
                new Vector3(-0.361667f, 0.198f, 0.278f),
                new Vector3(-0.361667f, 0.248f, 0.233f),
                new Vector3(-0.361667f, 0.298f, 0.185f),
                new Vector3(-0.361667f, 0.324f, 0.158f),
                new Vector3(-0.27125f, -0.278f, 0.171125f),
                new Vector3(-0.27125f, -0.202f, 0.246125f),
                new Vector3(-0.27125f, -0.152f, 0.301125f),
                new Vector3(-0.27125f, -0.102f, 0.331125f),
                new Vector3(-0.27125f, -0.002f, 0.343125f),
                new Vector3(-0.27125f, 0.098f, 0.331125f),
                new Vector3(-0.27125f, 0.148f, 0.316125f),
                new Vector3(-0.27125f, 0.198f, 0.291125f),
                new Vector3(-0.27125f, 0.248f, 0.246125f),
                new Vector3(-0.27125f, 0.298f, 0.198125f),
                new Vector3(-0.27125f, 0.324f, 0.171125f),
                new Vector3(-0.144667f, -0.278f, 0.1832f),
                new Vector3(-0.144667f, -0.202f, 0.2582f),
                new Vector3(-0.144667f, -0.152f, 0.3132f),
                new Vector3(-0.144667f, -0.102f, 0.3432f),
                new Vector3(-0.144667f, -0.002f, 0.3552f),
                new Vector3(-0.144667f, 0.098f, 0.3432f),
                new Vector3(-0.144667f, 0.148f, 0.3282f),
                new Vector3(-0.144667f, 0.198f, 0.3032f),
                new Vector3(-0.144667f, 0.248f, 0.2582f),
                new Vector3(-0.144667f, 0.298f, 0.2102f),
                new Vector3(-0.144667f, 0.324f, 0.1832f),
                new Vector3(0f, -0.278f, 0.188f),
                new Vector3(0f, -0.202f, 0.263f),
                new Vector3(0f, -0.152f, 0.318f),
                new Vector3(0f, -0.102f, 0.348f),
                new Vector3(0f, -0.002f, 0.36f),
                new Vector3(0f, 0.098f, 0.348f),
                new Vector3(0f, 0.148f, 0.333f),
                new Vector3(0f, 0.198f, 0.308f),
                new Vector3(0f, 0.248f, 0.263f),
                new Vector3(0f, 0.298f, 0.215f),
                new Vector3(0f, 0.324f, 0.188f),
                new Vector3(0.144667f, -0.278f, 0.1832f),
                new Vector3(0.144667f, -0.202f, 0.2582f),
                new Vector3(0.144667f, -0.152f, 0.3132f),
                new Vector3(0.144667f, -0.102f, 0.3432f),
                new Vector3(0.144667f, -0.002f, 0.3552f),
                new Vector3(0.144667f, 0.098f, 0.3432f),
                new Vector3(0.144667f, 0.148f, 0.3282f),
                new Vector3(0.144667f, 0.198f, 0.3032f),
                new Vector3(0.144667f, 0.248f, 0.2582f),
                new Vector3(0.144667f, 0.298f, 0.2102f),
                new Vector3(0.144667f, 0.324f, 0.1832f),
                new Vector3(0.27125f, -0.278f, 0.171125f),
                new Vector3(0.27125f, -0.202f, 0.246125f),
                new Vector3(0.27125f, -0.152f, 0.301125f),
                new Vector3(0.27125f, -0.102f, 0.331125f),
                new Vector3(0.27125f, -0.002f, 0.343125f),
                new Vector3(0.27125f, 0.098f, 0.331125f),
                new Vector3(0.27125f, 0.148f, 0.316125f),
                new Vector3(0.27125f, 0.198f, 0.291125f),
                new Vector3(0.27125f, 0.248f, 0.246125f),
                new Vector3(0.27125f, 0.298f, 0.198125f),
                new Vector3(0.27125f, 0.324f, 0.171125f),
                new Vector3(0.361667f, -0.278f, 0.158f),
                new Vector3(0.361667f, -0.202f, 0.233f),
                new Vector3(0.361667f, -0.152f, 0.288f),
                new Vector3(0.361667f, -0.102f, 0.318f),
                new Vector3(0.361667f, -0.002f, 0.33f),
                new Vector3(0.361667f, 0.098f, 0.318f),
                new Vector3(0.361667f, 0.148f, 0.303f),
                new Vector3(0.361667f, 0.198f, 0.278f),
                new Vector3(0.361667f, 0.248f, 0.233f),
                new Vector3(0.361667f, 0.298f, 0.185f),
                new Vector3(0.361667f, 0.324f, 0.158f),
                new Vector3(-0.361667f, -0.278f, 0.038f),
                new Vector3(-0.361667f, 0.324f, 0.038f),
                new Vector3(0.361667f, -0.278f, 0.038f),
                new Vector3(0.361667f, 0.324f, 0.038f)
            };
            // Every plate has the same name and 100 as its second argument. Five plates are the
            // flat box sides: x = ±0.361667, top y = 0.324, bottom y = -0.278 (normal (0,-1,0),
            // distance 0.278), and the back face at z = 0.038, written as normal (0,0,-1) with
            // distance -0.038 because Dot((0,0,-1),(x,y,0.038)) = -0.038. The others are front
            // facets. They come in mirror pairs whose normals differ only in the sign of x and
            // share a distance, for example (±0.142654, -0.117926, 0.982722) at 0.376127. This
            // matches the left-right symmetry of the point grid.
            d.Plates = new ArmorPlateDef[]
            {
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.128756f, 0.443491f, 0.886982f), 0.380959f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0f, -1f, 0f), 0.278f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.066244f, -0.716491f, 0.694444f), 0.33599f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.100517f, -0.714431f, 0.692449f), 0.344372f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-1f, 0f, -0f), 0.361667f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.142654f, -0.117926f, 0.982722f), 0.376127f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.090989f, 0.286158f, 0.953852f), 0.368569f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.032925f, 0.11908f, 0.992339f), 0.357004f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.100183f, 0.716695f, 0.690153f), 0.377487f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.066023f, 0.718748f, 0.692129f), 0.369224f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.024655f, 0.66876f, 0.74307f), 0.36128f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.107276f, 0.665103f, 0.739006f), 0.375932f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.142654f, -0.117926f, 0.982722f), 0.376127f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.107276f, 0.665103f, 0.739006f), 0.375932f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.142654f, 0.117926f, 0.982722f), 0.375656f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.094291f, 0.118614f, 0.988453f), 0.364502f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.137715f, 0.28461f, 0.9487f), 0.379385f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.068652f, 0.690899f, 0.719684f), 0.367097f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.032925f, -0.11908f, 0.992339f), 0.35748f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.104147f, 0.688767f, 0.717463f), 0.37565f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.094291f, -0.118614f, 0.988453f), 0.364977f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.070726f, 0.667289f, 0.741434f), 0.367158f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.094291f, -0.118614f, 0.988453f), 0.364976f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.100517f, -0.714431f, 0.692449f), 0.344372f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.023929f, 0.692335f, 0.72118f), 0.36137f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.123523f, -0.510556f, 0.850926f), 0.367345f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.104147f, 0.688767f, 0.717463f), 0.37565f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0f, 1f, 0f), 0.324f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0f, 0f, -1f), -0.038f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(1f, 0f, 0f), 0.361667f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.123523f, -0.510556f, 0.850926f), 0.367345f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.024655f, 0.66876f, 0.74307f), 0.36128f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.070726f, 0.667289f, 0.741434f), 0.367158f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.032925f, -0.11908f, 0.992339f), 0.35748f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.02844f, -0.514289f, 0.857145f), 0.350744f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.023929f, 0.692335f, 0.72118f), 0.361369f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.081525f, -0.512783f, 0.854639f), 0.35741f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.142654f, 0.117926f, 0.982722f), 0.375656f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.023009f, 0.720129f, 0.693459f), 0.363692f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.066244f, -0.716491f, 0.694444f), 0.33599f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.081525f, -0.512783f, 0.854639f), 0.35741f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.100183f, 0.716695f, 0.690153f), 0.377487f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.023086f, -0.717876f, 0.695788f), 0.330378f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.085012f, 0.445593f, 0.89119f), 0.370735f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.029664f, 0.447017f, 0.894034f), 0.363872f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.090989f, 0.286158f, 0.953852f), 0.368569f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.029664f, 0.447017f, 0.894034f), 0.363872f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.128756f, 0.443491f, 0.886982f), 0.380959f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.137715f, 0.28461f, 0.9487f), 0.379385f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.066023f, 0.718748f, 0.692129f), 0.369224f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.094291f, 0.118614f, 0.988453f), 0.364502f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.032925f, 0.11908f, 0.992339f), 0.357004f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.068652f, 0.690899f, 0.719684f), 0.367097f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.031765f, 0.287205f, 0.957342f), 0.361301f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.023086f, -0.717876f, 0.695788f), 0.330378f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.085012f, 0.445593f, 0.89119f), 0.370735f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.023009f, 0.720129f, 0.693459f), 0.363692f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.031765f, 0.287205f, 0.957342f), 0.361301f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.02844f, -0.514289f, 0.857145f), 0.350744f)
            };
            return d;
        }

        /// <summary>
        /// Builds the commander's cupola as an octagonal body in the Turret frame, centred at about
        /// x = -0.46, z = -0.589 (the midpoints of -0.025777 and -0.894223, and of -0.154777 and
        /// -1.023223). The walls are flat plates, a sloped band runs around the top, and a single
        /// vision patch sits on the roof.
        /// </summary>
        private static ArmorBodyDef IsIS122CupolaZone()
        {
            ArmorBodyDef d = new ArmorBodyDef();
            d.Name = "Cupola zone";
            d.Kind = ArmorKind.Primary;
            // Unlike the other four bodies, which use the Gun frame and ModuleKind.Gun, this body
            // uses the Turret frame and is linked to ModuleKind.None.
            d.Frame = ArmorFrame.Turret;
            d.Linked = ModuleKind.None;
            // There are four rings of eight points. The rings at y = 0.739, 0.799 and 1.0252 share
            // one octagon outline, so the walls are vertical over that span. The ring at y = 1.089
            // is pulled inward; for example, the x = -0.025777 edge moves to -0.090448. This forms
            // a sloped band from 1.0252 to 1.089 and a smaller flat roof.
            d.Points = new Vector3[]
            {
                new Vector3(-0.025777f, 0.739f, -0.409139f),
                new Vector3(-0.280139f, 0.739f, -0.154777f),
                new Vector3(-0.639861f, 0.739f, -0.154777f),
                new Vector3(-0.894223f, 0.739f, -0.409139f),
                new Vector3(-0.894223f, 0.739f, -0.768861f),
                new Vector3(-0.639861f, 0.739f, -1.023223f),
                new Vector3(-0.280139f, 0.739f, -1.023223f),
                new Vector3(-0.025777f, 0.739f, -0.768861f),
                new Vector3(-0.025777f, 0.799f, -0.409139f),
                new Vector3(-0.280139f, 0.799f, -0.154777f),
                new Vector3(-0.639861f, 0.799f, -0.154777f),
                new Vector3(-0.894223f, 0.799f, -0.409139f),
                new Vector3(-0.894223f, 0.799f, -0.768861f),
                new Vector3(-0.639861f, 0.799f, -1.023223f),
                new Vector3(-0.280139f, 0.799f, -1.023223f),
                new Vector3(-0.025777f, 0.799f, -0.768861f),
                new Vector3(-0.025777f, 1.0252f, -0.409139f),
                new Vector3(-0.280139f, 1.0252f, -0.154777f),
                new Vector3(-0.639861f, 1.0252f, -0.154777f),
                new Vector3(-0.894223f, 1.0252f, -0.409139f),
                new Vector3(-0.894223f, 1.0252f, -0.768861f),
                new Vector3(-0.639861f, 1.0252f, -1.023223f),
                new Vector3(-0.280139f, 1.0252f, -1.023223f),
                new Vector3(-0.025777f, 1.0252f, -0.768861f),
                new Vector3(-0.090448f, 1.089f, -0.435927f),
                new Vector3(-0.306927f, 1.089f, -0.219448f),
                new Vector3(-0.613073f, 1.089f, -0.219448f),
                new Vector3(-0.829552f, 1.089f, -0.435927f),
                new Vector3(-0.829552f, 1.089f, -0.742073f),
                new Vector3(-0.613073f, 1.089f, -0.958552f),
                new Vector3(-0.306927f, 1.089f, -0.958552f),
                new Vector3(-0.090448f, 1.089f, -0.742073f)
            };
            // There are 18 plates. The roof (normal (0,1,0), distance 1.089) has its own name and
            // 30 as its second argument. The floor at y = 0.739 (normal (0,-1,0), distance
            // -0.739), the eight vertical walls and the eight sloped plates all share the wall
            // name and 90. Because the octagon is off the origin, the wall distances are not all
            // equal. For example, (0.707107,0,0.707107) at (-0.025777, y, -0.409139) gives
            // 0.707107 × -0.434916 = -0.307532. For a sloped plate, (0, 0.711888, 0.702293) at
            // (-0.306927, 1.089, -0.219448) gives 0.775246 - 0.154117 = 0.62113.
            d.Plates = new ArmorPlateDef[]
            {
                new ArmorPlateDef("Командирская башенка", 90f, new Vector3(0.707107f, 0f, -0.707107f), 0.52544f),
                new ArmorPlateDef("Крыша башенки", 30f, new Vector3(-0f, 1f, 0f), 1.089f),
                new ArmorPlateDef("Командирская башенка", 90f, new Vector3(0.702293f, 0.711888f, 0f), 0.711725f),
                new ArmorPlateDef("Командирская башенка", 90f, new Vector3(0f, 0f, 1f), -0.154777f),
                new ArmorPlateDef("Командирская башенка", 90f, new Vector3(-0f, 0f, -1f), 1.023223f),
                new ArmorPlateDef("Командирская башенка", 90f, new Vector3(-1f, -0f, 0f), 0.894223f),
                new ArmorPlateDef("Командирская башенка", 90f, new Vector3(0.496596f, 0.711888f, -0.496596f), 1.098841f),
                new ArmorPlateDef("Командирская башенка", 90f, new Vector3(1f, 0f, 0f), -0.025777f),
                new ArmorPlateDef("Командирская башенка", 90f, new Vector3(-0.707107f, 0f, -0.707107f), 1.175978f),
                new ArmorPlateDef("Командирская башенка", 90f, new Vector3(0.496596f, 0.711888f, 0.496596f), 0.513851f),
                new ArmorPlateDef("Командирская башенка", 90f, new Vector3(-0.702293f, 0.711888f, 0f), 1.357835f),
                new ArmorPlateDef("Командирская башенка", 90f, new Vector3(-0.496596f, 0.711888f, -0.496596f), 1.555709f),
                new ArmorPlateDef("Командирская башенка", 90f, new Vector3(-0f, -1f, 0f), -0.739f),
                new ArmorPlateDef("Командирская башенка", 90f, new Vector3(0f, 0.711888f, 0.702293f), 0.62113f),
                new ArmorPlateDef("Командирская башенка", 90f, new Vector3(-0.707107f, 0f, 0.707107f), 0.343007f),
                new ArmorPlateDef("Командирская башенка", 90f, new Vector3(0f, 0.711888f, -0.702293f), 1.44843f),
                new ArmorPlateDef("Командирская башенка", 90f, new Vector3(-0.496596f, 0.711888f, 0.496596f), 0.970719f),
                new ArmorPlateDef("Командирская башенка", 90f, new Vector3(0.707107f, 0f, 0.707107f), -0.307532f)
            };
            // The patch is a single 0.12 by 0.07 rectangle lying in the roof plane. Its normal
            // (0,1,0) and distance 1.089 match the roof plate. Its corners span x from -0.52 to
            // -0.4 and z from -0.524 to -0.454, which is inside the top octagon's x range
            // (-0.829552 to -0.090448) and z range (-0.958552 to -0.219448). Its second argument
            // is 25, against the roof's 30.
            d.Patches = new ArmorPatchDef[]
            {
                new ArmorPatchDef("Прибор наблюдения", 25f, new Vector3(0f, 1f, 0f), 1.089f, new Vector3[]
                {
                    new Vector3(-0.52f, 1.089f, -0.524f),
                    new Vector3(-0.4f, 1.089f, -0.524f),
                    new Vector3(-0.4f, 1.089f, -0.454f),
                    new Vector3(-0.52f, 1.089f, -0.454f)
                })
            };
            return d;
        }

        /// <summary>
        /// Builds the D5T barrel as a regular octagonal prism along +z, from z = 0.3 to 3.327 (a
        /// length of 3.027). Its circumradius is 0.082965. The diagonal corners sit at 0.058665 =
        /// 0.082965 / √2 on each axis. Every plate has the same name and 30 as its second argument.
        /// </summary>
        private static ArmorBodyDef IsD5TBarrel()
        {
            ArmorBodyDef d = new ArmorBodyDef();
            d.Name = "Barrel";
            d.Kind = ArmorKind.GunModule;
            d.Frame = ArmorFrame.Gun;
            d.Linked = ModuleKind.Gun;
            // The first eight points are the ring at z = 0.3 and the next eight repeat it at z =
            // 3.327 in the same order, so points i and i + 8 form one lengthwise edge. Within a
            // ring the order runs 45°, 0°, 90°, then 135° through 315°, rather than strictly by
            // angle.
            d.Points = new Vector3[]
            {
                new Vector3(0.058665f, 0.058665f, 0.3f),
                new Vector3(0.082965f, -0f, 0.3f),
                new Vector3(0f, 0.082965f, 0.3f),
                new Vector3(-0.058665f, 0.058665f, 0.3f),
                new Vector3(-0.082965f, -0f, 0.3f),
                new Vector3(-0.058665f, -0.058666f, 0.3f),
                new Vector3(0f, -0.082965f, 0.3f),
                new Vector3(0.058665f, -0.058666f, 0.3f),
                new Vector3(0.058665f, 0.058665f, 3.327f),
                new Vector3(0.082965f, -0f, 3.327f),
                new Vector3(0f, 0.082965f, 3.327f),
                new Vector3(-0.058665f, 0.058665f, 3.327f),
                new Vector3(-0.082965f, -0f, 3.327f),
                new Vector3(-0.058665f, -0.058666f, 3.327f),
                new Vector3(0f, -0.082965f, 3.327f),
                new Vector3(0.058665f, -0.058666f, 3.327f)
            };
            // The first two plates are the end caps: (0,0,-1) at -0.3 for the z = 0.3 face, and
            // (0,0,1) at 3.327 for the z = 3.327 face. The eight side normals point at 22.5°,
            // 67.5° and so on, between the corners. Their shared distance is the apothem, 0.082965
            // × cos 22.5° = 0.082965 × 0.92388 = 0.07665. As a check, (0.92388, 0.382683, 0)
            // dotted with the 45° corner gives 0.058665 × 1.306563 ≈ 0.07665, so that plate spans
            // the 0° and 45° corners.
            d.Plates = new ArmorPlateDef[]
            {
                new ArmorPlateDef("Ствол", 30f, new Vector3(0f, 0f, -1f), -0.3f),
                new ArmorPlateDef("Ствол", 30f, new Vector3(0f, 0f, 1f), 3.327f),
                new ArmorPlateDef("Ствол", 30f, new Vector3(0.92388f, 0.382683f, 0f), 0.07665f),
                new ArmorPlateDef("Ствол", 30f, new Vector3(0.382683f, 0.92388f, 0f), 0.07665f),
                new ArmorPlateDef("Ствол", 30f, new Vector3(-0.382683f, 0.92388f, 0f), 0.07665f),
                new ArmorPlateDef("Ствол", 30f, new Vector3(-0.92388f, 0.382683f, 0f), 0.07665f),
                new ArmorPlateDef("Ствол", 30f, new Vector3(-0.92388f, -0.382683f, 0f), 0.07665f),
                new ArmorPlateDef("Ствол", 30f, new Vector3(-0.382683f, -0.92388f, 0f), 0.07665f),
                new ArmorPlateDef("Ствол", 30f, new Vector3(0.382683f, -0.92388f, 0f), 0.07665f),
                new ArmorPlateDef("Ствол", 30f, new Vector3(0.92388f, -0.382683f, 0f), 0.07665f)
            };
            return d;
        }

        /// <summary>
        /// Builds the D5T-BM barrel with the same octagonal layout as IsD5TBarrel, but wider and
        /// longer: circumradius 0.102286, diagonal corners at 0.072327, running from z = 0.3 to
        /// 4.007 (a length of 3.707). It has the same Name, "Barrel", so only the method that built
        /// a body tells these barrels apart.
        /// </summary>
        private static ArmorBodyDef IsD5TBMBarrel()
        {
            ArmorBodyDef d = new ArmorBodyDef();
            d.Name = "Barrel";
            d.Kind = ArmorKind.GunModule;
            d.Frame = ArmorFrame.Gun;
            d.Linked = ModuleKind.Gun;
            // The breech ring is at z = 0.3 and the muzzle ring at z = 4.007, in the same point
            // order as the D5T barrel, so points i and i + 8 again form one edge.
            d.Points = new Vector3[]
            {
                new Vector3(0.072327f, 0.072327f, 0.3f),
                new Vector3(0.102286f, -0f, 0.3f),
                new Vector3(0f, 0.102286f, 0.3f),
                new Vector3(-0.072327f, 0.072327f, 0.3f),
                new Vector3(-0.102286f, -0f, 0.3f),
                new Vector3(-0.072327f, -0.072327f, 0.3f),
                new Vector3(0f, -0.102286f, 0.3f),
                new Vector3(0.072327f, -0.072327f, 0.3f),
                new Vector3(0.072327f, 0.072327f, 4.007f),
                new Vector3(0.102286f, -0f, 4.007f),
                new Vector3(0f, 0.102286f, 4.007f),
                new Vector3(-0.072327f, 0.072327f, 4.007f),
                new Vector3(-0.102286f, -0f, 4.007f),
                new Vector3(-0.072327f, -0.072327f, 4.007f),
                new Vector3(0f, -0.102286f, 4.007f),
                new Vector3(0.072327f, -0.072327f, 4.007f)
            };
            // The side-plate distance 0.0945 is this barrel's apothem, 0.102286 × 0.92388. The
            // front cap's distance, 4.007, must match the z of the muzzle ring above; if only one
            // of them changes, the faces and vertices no longer agree.
            d.Plates = new ArmorPlateDef[]
            {
                new ArmorPlateDef("Ствол", 30f, new Vector3(0f, 0f, -1f), -0.3f),
                new ArmorPlateDef("Ствол", 30f, new Vector3(0f, 0f, 1f), 4.007f),
                new ArmorPlateDef("Ствол", 30f, new Vector3(0.92388f, 0.382683f, 0f), 0.0945f),
                new ArmorPlateDef("Ствол", 30f, new Vector3(0.382683f, 0.92388f, 0f), 0.0945f),
                new ArmorPlateDef("Ствол", 30f, new Vector3(-0.382683f, 0.92388f, 0f), 0.0945f),
                new ArmorPlateDef("Ствол", 30f, new Vector3(-0.92388f, 0.382683f, 0f), 0.0945f),
                new ArmorPlateDef("Ствол", 30f, new Vector3(-0.92388f, -0.382683f, 0f), 0.0945f),
                new ArmorPlateDef("Ствол", 30f, new Vector3(-0.382683f, -0.92388f, 0f), 0.0945f),
                new ArmorPlateDef("Ствол", 30f, new Vector3(0.382683f, -0.92388f, 0f), 0.0945f),
                new ArmorPlateDef("Ствол", 30f, new Vector3(0.92388f, -0.382683f, 0f), 0.0945f)
            };
            return d;
        }

        /// <summary>
        /// Builds the D10T barrel, the widest of the three, with the same octagonal layout:
        /// circumradius 0.170477, diagonal corners at 0.120545, running from z = 0.3 to 4.178 (a
        /// length of 3.878).
        /// </summary>
        private static ArmorBodyDef IsD10TBarrel()
        {
            ArmorBodyDef d = new ArmorBodyDef();
            d.Name = "Barrel";
            d.Kind = ArmorKind.GunModule;
            d.Frame = ArmorFrame.Gun;
            d.Linked = ModuleKind.Gun;
            // The eight points at z = 0.3 are repeated at z = 4.178 in the same order. The
            // -0.120546 entries differ from 0.120545 only in the last digit.
            d.Points = new Vector3[]
            {
                new Vector3(0.120545f, 0.120545f, 0.3f),
                new Vector3(0.170477f, 0f, 0.3f),
                new Vector3(0f, 0.170477f, 0.3f),
                new Vector3(-0.120545f, 0.120545f, 0.3f),
                new Vector3(-0.170477f, 0f, 0.3f),
                new Vector3(-0.120545f, -0.120546f, 0.3f),
                new Vector3(0f, -0.170477f, 0.3f),
                new Vector3(0.120545f, -0.120546f, 0.3f),
                new Vector3(0.120545f, 0.120545f, 4.178f),
                new Vector3(0.170477f, 0f, 4.178f),
                new Vector3(0f, 0.170477f, 4.178f),
                new Vector3(-0.120545f, 0.120545f, 4.178f),
                new Vector3(-0.170477f, 0f, 4.178f),
                new Vector3(-0.120545f, -0.120546f, 4.178f),
                new Vector3(0f, -0.170477f, 4.178f),
                new Vector3(0.120545f, -0.120546f, 4.178f)
            };
            // The side-plate distance 0.1575 equals 0.170477 × 0.92388, the apothem of this
            // octagon. The rear cap stays at -0.3 with normal (0,0,-1), so all three barrels share
            // the same breech plane at z = 0.3.
            d.Plates = new ArmorPlateDef[]
            {
                new ArmorPlateDef("Ствол", 30f, new Vector3(0f, 0f, -1f), -0.3f),
                new ArmorPlateDef("Ствол", 30f, new Vector3(0f, 0f, 1f), 4.178f),
                new ArmorPlateDef("Ствол", 30f, new Vector3(0.92388f, 0.382683f, 0f), 0.1575f),
                new ArmorPlateDef("Ствол", 30f, new Vector3(0.382683f, 0.92388f, 0f), 0.1575f),
                new ArmorPlateDef("Ствол", 30f, new Vector3(-0.382683f, 0.92388f, 0f), 0.1575f),
                new ArmorPlateDef("Ствол", 30f, new Vector3(-0.92388f, 0.382683f, 0f), 0.1575f),
                new ArmorPlateDef("Ствол", 30f, new Vector3(-0.92388f, -0.382683f, 0f), 0.1575f),
                new ArmorPlateDef("Ствол", 30f, new Vector3(-0.382683f, -0.92388f, 0f), 0.1575f),
                new ArmorPlateDef("Ствол", 30f, new Vector3(0.382683f, -0.92388f, 0f), 0.1575f),
                new ArmorPlateDef("Ствол", 30f, new Vector3(0.92388f, -0.382683f, 0f), 0.1575f)
            };
            return d;
        }
    }
}
