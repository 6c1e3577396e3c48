/*
 * Defines three hull-frame armor bodies: a thin spaced slab on the right side of the hull and a
 * box for each track. Each factory builds and returns a new ArmorBodyDef. Points holds the
 * vertices of the shape. Plates holds its bounding planes: a plate's offset is its normal dotted
 * with any vertex on that face, and the normal points out of the solid. The two track bodies carry
 * their own Linked module kind, while the skirt links to None.
 */
using System.Numerics;
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content
{
    public static partial class VehicleModels
    {
        /// <summary>
        /// Ten vertices at x = 1.595 and ten at x = 1.63 trace the same side profile, so the skirt
        /// is a slab 0.035 deep. Its twelve plates are the two flat faces plus one plane for each
        /// of the ten profile edges.
        /// </summary>
        private static ArmorBodyDef Is4SideSkirtRight() { var body = new ArmorBodyDef(); body.Name = "Side skirt";
            body.Kind = ArmorKind.Spaced;
            body.Frame = ArmorFrame.Hull;
            body.Linked = ModuleKind.None;
            // The profile runs from the top rear corner (y 1.22, z -2.9) forward along the top,
            // down the front curve to (0.85, 3.31), back along the bottom to (0.8, -3.48), and up
            // the rear curve, so vertex i and i + 10 form one edge across the slab.
            body.Points = new Vector3[]{new Vector3(1.595f, 1.22f, -2.9f), new Vector3(1.595f, 1.22f, 2.75f), new Vector3(1.595f, 1.17f, 2.95f), new Vector3(1.595f, 1.07f, 3.12f), new Vector3(1.595f, 0.96f, 3.25f), new Vector3(1.595f, 0.85f, 3.31f), new Vector3(1.595f, 0.8f, -3.48f), new Vector3(1.595f, 0.92f, -3.4f), new Vector3(1.595f, 1.06f, -3.25f), new Vector3(1.595f, 1.16f, -3.08f), new Vector3(1.63f, 1.22f, -2.9f), new Vector3(1.63f, 1.22f, 2.75f), new Vector3(1.63f, 1.17f, 2.95f), new Vector3(1.63f, 1.07f, 3.12f), new Vector3(1.63f, 0.96f, 3.25f), new Vector3(1.63f, 0.85f, 3.31f), new Vector3(1.63f, 0.8f, -3.48f), new Vector3(1.63f, 0.92f, -3.4f), new Vector3(1.63f, 1.06f, -3.25f), new Vector3(1.63f, 1.16f, -3.08f)};
            // The inner face uses normal -x, so its offset is -1.595. The last plate is the
            // slightly tilted bottom edge, and both bottom corners lie on it: -0.999973·0.85 +
            // 0.007364·3.31 ≈ -0.8256 and -0.999973·0.8 + 0.007364·(-3.48) ≈ -0.8256.
            body.Plates = new ArmorPlateDef[]{new ArmorPlateDef("Экран", 20f, new Vector3(-1f, 0f, 0f), -1.595f), new ArmorPlateDef("Экран", 20f, new Vector3(0f, 0.5547f, -0.832051f), 3.339296f), new ArmorPlateDef("Экран", 20f, new Vector3(0f, 0.970142f, 0.242536f), 1.850548f), new ArmorPlateDef("Экран", 20f, new Vector3(0f, 0.861934f, -0.50702f), 2.561465f), new ArmorPlateDef("Экран", 20f, new Vector3(0f, 0.478852f, 0.877896f), 3.312859f), new ArmorPlateDef("Экран", 20f, new Vector3(-0f, 1f, 0f), 1.22f), new ArmorPlateDef("Экран", 20f, new Vector3(0f, 0.763386f, 0.645942f), 2.832163f), new ArmorPlateDef("Экран", 20f, new Vector3(1f, 0f, 0f), 1.63f), new ArmorPlateDef("Экран", 20f, new Vector3(0f, 0.948683f, -0.316228f), 2.074456f), new ArmorPlateDef("Экран", 20f, new Vector3(0f, 0.861934f, 0.50702f), 2.504173f), new ArmorPlateDef("Экран", 20f, new Vector3(0f, 0.731056f, -0.682318f), 2.992452f), new ArmorPlateDef("Экран", 20f, new Vector3(0f, -0.999973f, 0.007364f), -0.825604f)}; return body; }
        /// <summary>
        /// Axis-aligned box spanning x -1.5877 to -0.8731 (width 0.7146), y 0.02 to 1.027131 and z
        /// -3.174763 to 3.065066.
        /// </summary>
        private static ArmorBodyDef Is4TrackLeft() { var body = new ArmorBodyDef(); body.Name = "Track left";
            body.Kind = ArmorKind.Track;
            body.Frame = ArmorFrame.Hull;
            body.Linked = ModuleKind.TrackLeft;
            body.Points = new Vector3[]{new Vector3(-0.8731f, 1.027131f, 3.065066f), new Vector3(-0.8731f, 0.02f, 3.065066f), new Vector3(-0.8731f, 1.027131f, -3.174763f), new Vector3(-0.8731f, 0.02f, -3.174763f), new Vector3(-1.5877f, 1.027131f, 3.065066f), new Vector3(-1.5877f, 0.02f, 3.065066f), new Vector3(-1.5877f, 1.027131f, -3.174763f), new Vector3(-1.5877f, 0.02f, -3.174763f)};
            // The inner face has normal +x and offset -0.8731, since 1·(-0.8731) = -0.8731. The
            // outer face uses -x with offset 1.5877, and the bottom at y 0.02 gets offset -0.02
            // under normal -y.
            body.Plates = new ArmorPlateDef[]{new ArmorPlateDef("Гусеница", 20f, new Vector3(1f, 0f, 0f), -0.8731f), new ArmorPlateDef("Гусеница", 20f, new Vector3(-1f, 0f, 0f), 1.5877f), new ArmorPlateDef("Гусеница", 20f, new Vector3(0f, 0f, 1f), 3.065066f), new ArmorPlateDef("Гусеница", 20f, new Vector3(0f, 0f, -1f), 3.174763f), new ArmorPlateDef("Гусеница", 20f, new Vector3(0f, 1f, 0f), 1.027131f), new ArmorPlateDef("Гусеница", 20f, new Vector3(0f, -1f, 0f), -0.02f)}; return body; }
        private static ArmorBodyDef Is4TrackRight() { var body = new ArmorBodyDef(); body.Name = "Track right";
            body.Kind = ArmorKind.Track;
            body.Frame = ArmorFrame.Hull;
            body.Linked = ModuleKind.TrackRight;
            // Same box with the x signs swapped; the front face here sits at z 3.065258.
            body.Points = new Vector3[]{new Vector3(1.5877f, 1.027132f, 3.065258f), new Vector3(1.5877f, 0.02f, 3.065258f), new Vector3(1.5877f, 1.027132f, -3.174763f), new Vector3(1.5877f, 0.02f, -3.174763f), new Vector3(0.8731f, 1.027132f, 3.065258f), new Vector3(0.8731f, 0.02f, 3.065258f), new Vector3(0.8731f, 1.027132f, -3.174763f), new Vector3(0.8731f, 0.02f, -3.174763f)};
            // With the box mirrored, the outer face is now the +x plane at 1.5877 and the inner
            // face is the -x plane at -0.8731.
            body.Plates = new ArmorPlateDef[]{new ArmorPlateDef("Гусеница", 20f, new Vector3(1f, 0f, 0f), 1.5877f), new ArmorPlateDef("Гусеница", 20f, new Vector3(-1f, 0f, 0f), -0.8731f), new ArmorPlateDef("Гусеница", 20f, new Vector3(0f, 0f, 1f), 3.065258f), new ArmorPlateDef("Гусеница", 20f, new Vector3(0f, 0f, -1f), 3.174763f), new ArmorPlateDef("Гусеница", 20f, new Vector3(0f, 1f, 0f), 1.027132f), new ArmorPlateDef("Гусеница", 20f, new Vector3(0f, -1f, 0f), -0.02f)}; return body; }
    }
}
