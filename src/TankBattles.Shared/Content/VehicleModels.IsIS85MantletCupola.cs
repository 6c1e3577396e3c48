/*
 * Builds two armor bodies for the IS85 turret variant: a curved mantlet in the gun frame and an
 * octagonal cupola zone in the turret frame. Each method returns a new ArmorBodyDef that holds a
 * point cloud and a list of plates. Each plate is a plane given by a normal and an offset, and the
 * offset equals the normal's dot product with the points lying on that face. BuildIs lists both
 * methods in the IS85 Bodies array, after IsIS85TurretRing and IsIS85Turret, so these shapes take
 * part only when that turret variant is chosen.
 */
using System.Numerics;
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content
{
    public static partial class VehicleModels
    {
        /// <summary>
        /// The point grid has seven columns, at x = ±0.31, ±0.2325, ±0.124 and 0. Each column uses
        /// the same eleven y samples, from −0.278 to 0.324, and four rear corner points at z =
        /// 0.038 follow the grid. Each column's z profile is the outer column's profile lifted by
        /// 0.03·(1 − (x/0.31)²), so the front crowns in x as well as in y. For x = 0.124 the lift
        /// is 0.03·(1 − 0.16) = 0.0252, which turns the outer 0.158 into 0.1832. The front peaks at
        /// z = 0.36, at x = 0 and y = −0.002.
        /// </summary>
        private static ArmorBodyDef IsIS85Mantlet()
        {
            // Five plates are flat faces: the sides x = ±0.31 with offset 0.31, the bottom y =
            // −0.278, the top y = 0.324, and the rear with normal (0, 0, −1) and offset −0.038.
            // The rest tile the curved front. Each tilted plate has a partner whose normal differs
            // only in the sign of x, such as (±0.033175, −0.514214, 0.85702), both at offset
            // 0.350693. That plate checks against the front point (0, −0.152, 0.318): 0.0782 +
            // 0.2725 = 0.3507. Every plate carries the same label and the value 100. This body
            // alone is Spaced and linked to the Gun module kind.
            return new ArmorBodyDef { Name = "Mantlet", Kind = ArmorKind.Spaced, Frame = ArmorFrame.Gun, Linked = ModuleKind.Gun,
                Points = new Vector3[]{new Vector3(-0.31f,-0.278f,0.158f),new Vector3(-0.31f,-0.202f,0.233f),new Vector3(-0.31f,-0.152f,0.288f),new Vector3(-0.31f,-0.102f,0.318f),new Vector3(-0.31f,-0.002f,0.33f),new Vector3(-0.31f,0.098f,0.318f),new Vector3(-0.31f,0.148f,0.303f),new Vector3(-0.31f,0.198f,0.278f),new Vector3(-0.31f,0.248f,0.233f),new Vector3(-0.31f,0.298f,0.185f),new Vector3(-0.31f,0.324f,0.158f),new Vector3(-0.2325f,-0.278f,0.171125f),new Vector3(-0.2325f,-0.202f,0.246125f),new Vector3(-0.2325f,-0.152f,0.301125f),new Vector3(-0.2325f,-0.102f,0.331125f),new Vector3(-0.2325f,-0.002f,0.343125f),new Vector3(-0.2325f,0.098f,0.331125f),new Vector3(-0.2325f,0.148f,0.316125f),new Vector3(-0.2325f,0.198f,0.291125f),new Vector3(-0.2325f,0.248f,0.246125f),new Vector3(-0.2325f,0.298f,0.198125f),new Vector3(-0.2325f,0.324f,0.171125f),new Vector3(-0.124f,-0.278f,0.1832f),new Vector3(-0.124f,-0.202f,0.2582f),new Vector3(-0.124f,-0.152f,0.3132f),new Vector3(-0.124f,-0.102f,0.3432f),new Vector3(-0.124f,-0.002f,0.3552f),new Vector3(-0.124f,0.098f,0.3432f),new Vector3(-0.124f,0.148f,0.3282f),new Vector3(-0.124f,0.198f,0.3032f),new Vector3(-0.124f,0.248f,0.2582f),new Vector3(-0.124f,0.298f,0.2102f),new Vector3(-0.124f,0.324f,0.1832f),new Vector3(0f,-0.278f,0.188f),new Vector3(0f,-0.202f,0.263f),new Vector3(0f,-0.152f,0.318f),new Vector3(0f,-0.102f,0.348f),new Vector3(0f,-0.002f,0.36f),new Vector3(0f,0.098f,0.348f),new Vector3(0f,0.148f,0.333f),new Vector3(0f,0.198f,0.308f),new Vector3(0f,0.248f,0.263f),new Vector3(0f,0.298f,0.215f),new Vector3(0f,0.324f,0.188f),new Vector3(0.124f,-0.278f,0.1832f),new Vector3(0.124f,-0.202f,0.2582f),new Vector3(0.124f,-0.152f,0.3132f),new Vector3(0.124f,-0.102f,0.3432f),new Vector3(0.124f,-0.002f,0.3552f),new Vector3(0.124f,0.098f,0.3432f),new Vector3(0.124f,0.148f,0.3282f),new Vector3(0.124f,0.198f,0.3032f),new Vector3(0.124f,0.248f,0.2582f),new Vector3(0.124f,0.298f,0.2102f),new Vector3(0.124f,0.324f,0.1832f),new Vector3(0.2325f,-0.278f,0.171125f),new Vector3(0.2325f,-0.202f,0.246125f),new Vector3(0.2325f,-0.152f,0.301125f),new Vector3(0.2325f,-0.102f,0.331125f),new Vector3(0.2325f,-0.002f,0.343125f),new Vector3(0.2325f,0.098f,0.331125f),new Vector3(0.2325f,0.148f,0.316125f),new Vector3(0.2325f,0.198f,0.291125f),new Vector3(0.2325f,0.248f,0.246125f),new Vector3(0.2325f,0.298f,0.198125f),new Vector3(0.2325f,0.324f,0.171125f),new Vector3(0.31f,-0.278f,0.158f),new Vector3(0.31f,-0.202f,0.233f),new Vector3(0.31f,-0.152f,0.288f),new Vector3(0.31f,-0.102f,0.318f),new Vector3(0.31f,-0.002f,0.33f),new Vector3(0.31f,0.098f,0.318f),new Vector3(0.31f,0.148f,0.303f),new Vector3(0.31f,0.198f,0.278f),new Vector3(0.31f,0.248f,0.233f),new Vector3(0.31f,0.298f,0.185f),new Vector3(0.31f,0.324f,0.158f),new Vector3(-0.31f,-0.278f,0.038f),new Vector3(-0.31f,0.324f,0.038f),new Vector3(0.31f,-0.278f,0.038f),new Vector3(0.31f,0.324f,0.038f)},
                Plates = new[]{
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(0.033175f,-0.514214f,0.85702f),0.350693f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-0.165821f,-0.117495f,0.979131f),0.374753f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-0.034602f,0.446946f,0.893892f),0.363814f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-1f,0f,-0f),0.31f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-0.028761f,0.668686f,0.742988f),0.36124f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-0.10983f,-0.118424f,0.98687f),0.364392f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-0f,-1f,0f),0.278f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-0.077223f,-0.715924f,0.693895f),0.335724f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(0f,1f,0f),0.324f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(0.10983f,0.118424f,0.98687f),0.363918f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-0.16012f,0.28364f,0.945468f),0.378093f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(0.034602f,0.446946f,0.893892f),0.363814f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(0.149768f,0.44217f,0.884339f),0.379824f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(0.027914f,0.692263f,0.721105f),0.361332f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(0.094999f,-0.512169f,0.853615f),0.356981f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(0.124896f,0.663725f,0.737476f),0.375153f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(1f,0f,-0f),0.31f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-0.10983f,0.118424f,0.98687f),0.363918f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-0.038405f,0.119057f,0.992144f),0.356934f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(0.080025f,0.690312f,0.719073f),0.366785f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(0.028761f,0.668686f,0.742988f),0.36124f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-0.143715f,-0.509155f,0.848591f),0.366337f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-0.124896f,0.663725f,0.737476f),0.375153f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-0.165821f,0.117495f,0.979131f),0.374283f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(0.10983f,-0.118424f,0.98687f),0.364392f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(0.16012f,0.28364f,0.945468f),0.378093f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(0.143715f,-0.509155f,0.848591f),0.366337f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(0.077223f,-0.715924f,0.693895f),0.335724f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-0.08244f,0.666687f,0.740765f),0.366826f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-0f,0f,-1f),-0.038f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(0.121268f,0.687422f,0.716062f),0.374917f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(0.08244f,0.666687f,0.740765f),0.366826f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-0.037052f,0.287153f,0.957168f),0.361235f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-0.105996f,0.285731f,0.95243f),0.368019f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(0.026931f,-0.717807f,0.695721f),0.330346f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-0.038405f,-0.119057f,0.992144f),0.35741f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(0.038405f,-0.119057f,0.992144f),0.35741f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-0.080025f,0.690312f,0.719073f),0.366785f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(0.026841f,0.72006f,0.693393f),0.363657f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-0.116669f,0.7154f,0.688906f),0.376804f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-0.121268f,0.687422f,0.716062f),0.374916f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(0.117057f,-0.713131f,0.691189f),0.343746f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-0.099051f,0.445013f,0.89003f),0.370252f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-0.149768f,0.44217f,0.884339f),0.379824f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-0.094999f,-0.512169f,0.853615f),0.356981f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-0.117057f,-0.713131f,0.691189f),0.343746f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-0.076966f,0.718183f,0.691585f),0.368933f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-0.033175f,-0.514214f,0.85702f),0.350693f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(0.165821f,-0.117495f,0.979131f),0.374753f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-0.027914f,0.692263f,0.721105f),0.361332f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(0.038405f,0.119057f,0.992144f),0.356934f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(0.116669f,0.7154f,0.688906f),0.376804f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-0.026931f,-0.717807f,0.695721f),0.330346f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(0.165821f,0.117495f,0.979131f),0.374283f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(-0.026841f,0.72006f,0.693393f),0.363657f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(0.076966f,0.718183f,0.691585f),0.368933f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(0.099051f,0.445013f,0.89003f),0.370252f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(0.037052f,0.287153f,0.957168f),0.361235f),
                    new ArmorPlateDef("Маска орудия",100f,new Vector3(0.105996f,0.285731f,0.95243f),0.368019f)
                }
            };
        }

        /// <summary>
        /// The points form four rings of eight vertices. Three identical rings sit at y = 0.739,
        /// 0.799 and 1.0252, and a smaller ring sits at y = 1.089. Every ring is centred on x =
        /// −0.46, z = −0.589. These are the same x and z as the third IS85 turret slot and the
        /// centre of the IS85 Surveying box. The lower rings reach 0.434223 from the centre, with
        /// corner offsets of 0.179861. That ratio is tan 22.5° ≈ 0.4142, so each octagon is
        /// regular. The top ring shrinks to 0.369552, which gives the sloped band under the roof.
        /// </summary>
        private static ArmorBodyDef IsIS85CupolaZone()
        {
            // Each offset is the normal's dot product with a vertex on that face. For example,
            // normal (0.707107, 0, −0.707107) with (−0.025777, y, −0.768861) gives −0.0182 +
            // 0.5437 = 0.5254. Normals with y = 0.711888 bound the band between y = 1.0252 and the
            // roof at 1.089. The ring at 0.799 lies on the same vertical faces as the rings at
            // 0.739 and 1.0252, so no plate bounds it on its own. The roof plate uses 30 where the
            // side and bottom plates use 90. The single patch reuses the roof plane (normal up,
            // offset 1.089) and marks a 0.12 × 0.07 rectangle inside the top octagon.
            return new ArmorBodyDef { Name = "Cupola zone", Kind = ArmorKind.Primary, Frame = ArmorFrame.Turret, Linked = ModuleKind.None,
                Points = new Vector3[]{new Vector3(-0.025777f,0.739f,-0.409139f),new Vector3(-0.280139f,0.739f,-0.154777f),new Vector3(-0.639861f,0.739f,-0.154777f),new Vector3(-0.894223f,0.739f,-0.409139f),new Vector3(-0.894223f,0.739f,-0.768861f),new Vector3(-0.639861f,0.739f,-1.023223f),new Vector3(-0.280139f,0.739f,-1.023223f),new Vector3(-0.025777f,0.739f,-0.768861f),new Vector3(-0.025777f,0.799f,-0.409139f),new Vector3(-0.280139f,0.799f,-0.154777f),new Vector3(-0.639861f,0.799f,-0.154777f),new Vector3(-0.894223f,0.799f,-0.409139f),new Vector3(-0.894223f,0.799f,-0.768861f),new Vector3(-0.639861f,0.799f,-1.023223f),new Vector3(-0.280139f,0.799f,-1.023223f),new Vector3(-0.025777f,0.799f,-0.768861f),new Vector3(-0.025777f,1.0252f,-0.409139f),new Vector3(-0.280139f,1.0252f,-0.154777f),new Vector3(-0.639861f,1.0252f,-0.154777f),new Vector3(-0.894223f,1.0252f,-0.409139f),new Vector3(-0.894223f,1.0252f,-0.768861f),new Vector3(-0.639861f,1.0252f,-1.023223f),new Vector3(-0.280139f,1.0252f,-1.023223f),new Vector3(-0.025777f,1.0252f,-0.768861f),new Vector3(-0.090448f,1.089f,-0.435927f),new Vector3(-0.306927f,1.089f,-0.219448f),new Vector3(-0.613073f,1.089f,-0.219448f),new Vector3(-0.829552f,1.089f,-0.435927f),new Vector3(-0.829552f,1.089f,-0.742073f),new Vector3(-0.613073f,1.089f,-0.958552f),new Vector3(-0.306927f,1.089f,-0.958552f),new Vector3(-0.090448f,1.089f,-0.742073f)},
                Plates = new[]{
                    new ArmorPlateDef("Командирская башенка",90f,new Vector3(0.707107f,0f,-0.707107f),0.52544f),
                    new ArmorPlateDef("Крыша башенки",30f,new Vector3(-0f,1f,0f),1.089f),
                    new ArmorPlateDef("Командирская башенка",90f,new Vector3(0.702293f,0.711888f,0f),0.711725f),
                    new ArmorPlateDef("Командирская башенка",90f,new Vector3(0f,0f,1f),-0.154777f),
                    new ArmorPlateDef("Командирская башенка",90f,new Vector3(-0f,0f,-1f),1.023223f),
                    new ArmorPlateDef("Командирская башенка",90f,new Vector3(-1f,-0f,0f),0.894223f),
                    new ArmorPlateDef("Командирская башенка",90f,new Vector3(0.496596f,0.711888f,-0.496596f),1.098841f),
                    new ArmorPlateDef("Командирская башенка",90f,new Vector3(1f,0f,0f),-0.025777f),
                    new ArmorPlateDef("Командирская башенка",90f,new Vector3(-0.707107f,0f,-0.707107f),1.175978f),
                    new ArmorPlateDef("Командирская башенка",90f,new Vector3(0.496596f,0.711888f,0.496596f),0.513851f),
                    new ArmorPlateDef("Командирская башенка",90f,new Vector3(-0.702293f,0.711888f,0f),1.357835f),
                    new ArmorPlateDef("Командирская башенка",90f,new Vector3(-0.496596f,0.711888f,-0.496596f),1.555709f),
                    new ArmorPlateDef("Командирская башенка",90f,new Vector3(-0f,-1f,0f),-0.739f),
                    new ArmorPlateDef("Командирская башенка",90f,new Vector3(0f,0.711888f,0.702293f),0.62113f),
                    new ArmorPlateDef("Командирская башенка",90f,new Vector3(-0.707107f,0f,0.707107f),0.343007f),
                    new ArmorPlateDef("Командирская башенка",90f,new Vector3(0f,0.711888f,-0.702293f),1.44843f),
                    new ArmorPlateDef("Командирская башенка",90f,new Vector3(-0.496596f,0.711888f,0.496596f),0.970719f),
                    new ArmorPlateDef("Командирская башенка",90f,new Vector3(0.707107f,0f,0.707107f),-0.307532f)
                },
                Patches = new[]{ new ArmorPatchDef("Прибор наблюдения",25f,new Vector3(0f,1f,0f),1.089f,
                    new[]{new Vector3(-0.52f,1.089f,-0.524f),new Vector3(-0.4f,1.089f,-0.524f),
                        new Vector3(-0.4f,1.089f,-0.454f),new Vector3(-0.52f,1.089f,-0.454f)}) }
            };
        }
    }
}
