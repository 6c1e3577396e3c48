/*
 * Builds the IS-7 upper hull and its two track boxes as hull-frame armor bodies, each method
 * returning a new ArmorBodyDef from one object initializer. A plate's offset is its normal dotted
 * with any vertex on that face. The upper hull's side, roof and bottom planes at 1.64, 1.58 and
 * 1.13 match HullHalfWidth, RoofY and SponsonY in BuildIs7. The track boxes' width and gauge
 * likewise match TrackWidth and TrackGauge there.
 */
using System.Numerics;
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content
{
    public static partial class VehicleModels
    {
        /// <summary>
        /// Eighteen vertices make up the shape. A band 1.64 wide spans y 1.13 to 1.38, and a
        /// narrower band at x ±1.42 sits at the 1.58 roof. A nose vertex on the centreline appears
        /// at the roof and at y 1.13, and the rear corners lie at x ±0.933 and ±1.243.
        /// </summary>
        private static ArmorBodyDef Is7HullUpper()
        {
            // The sloped side plates join the 1.64 sides at y 1.38 to the 1.42 roof edge:
            // 0.672673·1.64 + 0.73994·1.38 ≈ 2.1243 and 0.672673·1.42 + 0.73994·1.58 ≈ 2.1243. The
            // two forward plates mirror each other in x. Both nose points give 0.866437·y +
            // 0.416556·z ≈ 2.4260, so both plates pass through that centreline ridge. The rear is
            // closed by one centre plane and two angled planes.
            return new ArmorBodyDef
            {
                Name = "Hull upper",
                Kind = ArmorKind.Primary,
                Frame = ArmorFrame.Hull,
                Linked = ModuleKind.None,
                Points = new System.Numerics.Vector3[]
                {
                    new System.Numerics.Vector3(1.64000f, 1.38000f, 1.869888f),
                    new System.Numerics.Vector3(1.64000f, 1.38000f, -2.258481f),
                    new System.Numerics.Vector3(1.64000f, 1.13000f, 2.389888f),
                    new System.Numerics.Vector3(1.64000f, 1.13000f, -2.81448f),
                    new System.Numerics.Vector3(-1.64000f, 1.38000f, 1.869888f),
                    new System.Numerics.Vector3(-1.64000f, 1.38000f, -2.258481f),
                    new System.Numerics.Vector3(-1.64000f, 1.13000f, 2.389888f),
                    new System.Numerics.Vector3(-1.64000f, 1.13000f, -2.81448f),
                    new System.Numerics.Vector3(1.42000f, 1.58000f, 1.599263f),
                    new System.Numerics.Vector3(1.42000f, 1.58000f, -2.10848f),
                    new System.Numerics.Vector3(-1.42000f, 1.58000f, 1.599263f),
                    new System.Numerics.Vector3(-1.42000f, 1.58000f, -2.10848f),
                    new System.Numerics.Vector3(0.00000f, 1.58000f, 2.53760f),
                    new System.Numerics.Vector3(0.933063f, 1.58000f, -2.760976f),
                    new System.Numerics.Vector3(-0.933063f, 1.58000f, -2.760976f),
                    new System.Numerics.Vector3(0.00000f, 1.13000f, 3.47360f),
                    new System.Numerics.Vector3(1.243088f, 1.13000f, -3.346342f),
                    new System.Numerics.Vector3(-1.243088f, 1.13000f, -3.346342f)
                },
                Plates = new ArmorPlateDef[]
                {
                    new ArmorPlateDef("Борт", 150.00000f, new System.Numerics.Vector3(1.00000f, 0.00000f, 0.00000f), 1.64000f),
                    new ArmorPlateDef("Борт", 150.00000f, new System.Numerics.Vector3(-1.00000f, 0.00000f, 0.00000f), 1.64000f),
                    new ArmorPlateDef("Борт рубки", 150.00000f, new System.Numerics.Vector3(0.672673f, 0.73994f, 0.00000f), 2.124301f),
                    new ArmorPlateDef("Борт рубки", 150.00000f, new System.Numerics.Vector3(-0.672673f, 0.73994f, 0.00000f), 2.124301f),
                    new ArmorPlateDef("Крыша", 30.00000f, new System.Numerics.Vector3(0.00000f, 1.00000f, 0.00000f), 1.58000f),
                    new ArmorPlateDef("Днище надгусеничное (по эталону)", 100.00000f, new System.Numerics.Vector3(0.00000f, -1.00000f, 0.00000f), -1.13000f),
                    new ArmorPlateDef("Верхний лобовой", 150.00000f, new System.Numerics.Vector3(0.27526f, 0.866437f, 0.416556f), 2.426023f),
                    new ArmorPlateDef("Верхний лобовой (левый)", 150.00000f, new System.Numerics.Vector3(-0.27526f, 0.866437f, 0.416556f), 2.426023f),
                    new ArmorPlateDef("Корма", 70.00000f, new System.Numerics.Vector3(0.00000f, 0.792808f, -0.609471f), 2.935372f),
                    new ArmorPlateDef("Корма", 70.00000f, new System.Numerics.Vector3(0.481598f, 0.799309f, -0.359401f), 2.704567f),
                    new ArmorPlateDef("Корма", 70.00000f, new System.Numerics.Vector3(-0.481598f, 0.799309f, -0.359401f), 2.704567f)
                },
            };
        }
        /// <summary>
        /// Axis-aligned box from x -1.64685 to -0.96075 and y 0.02 to 1.007721. Its width 0.6861
        /// and top match TrackWidth 0.6861 and TrackHeight 1.0079 in BuildIs7.
        /// </summary>
        private static ArmorBodyDef Is7TrackLeft()
        {
            // The inner face's normal is +x, so its offset is 1·(-0.96075) = -0.96075. The bottom
            // at y 0.02 likewise gets offset -0.02 under normal -y.
            return new ArmorBodyDef
            {
                Name = "Track left",
                Kind = ArmorKind.Track,
                Frame = ArmorFrame.Hull,
                Linked = ModuleKind.TrackLeft,
                Points = new System.Numerics.Vector3[]
                {
                    new System.Numerics.Vector3(-0.96075f, 1.007721f, 3.586353f),
                    new System.Numerics.Vector3(-0.96075f, 0.02000f, 3.586353f),
                    new System.Numerics.Vector3(-0.96075f, 1.007721f, -3.48986f),
                    new System.Numerics.Vector3(-0.96075f, 0.02000f, -3.48986f),
                    new System.Numerics.Vector3(-1.64685f, 1.007721f, 3.586353f),
                    new System.Numerics.Vector3(-1.64685f, 0.02000f, 3.586353f),
                    new System.Numerics.Vector3(-1.64685f, 1.007721f, -3.48986f),
                    new System.Numerics.Vector3(-1.64685f, 0.02000f, -3.48986f)
                },
                Plates = new ArmorPlateDef[]
                {
                    new ArmorPlateDef("Гусеница", 20.00000f, new System.Numerics.Vector3(1.00000f, 0.00000f, 0.00000f), -0.96075f),
                    new ArmorPlateDef("Гусеница", 20.00000f, new System.Numerics.Vector3(-1.00000f, 0.00000f, 0.00000f), 1.64685f),
                    new ArmorPlateDef("Гусеница", 20.00000f, new System.Numerics.Vector3(0.00000f, 0.00000f, 1.00000f), 3.586353f),
                    new ArmorPlateDef("Гусеница", 20.00000f, new System.Numerics.Vector3(0.00000f, 0.00000f, -1.00000f), 3.48986f),
                    new ArmorPlateDef("Гусеница", 20.00000f, new System.Numerics.Vector3(0.00000f, 1.00000f, 0.00000f), 1.007721f),
                    new ArmorPlateDef("Гусеница", 20.00000f, new System.Numerics.Vector3(0.00000f, -1.00000f, 0.00000f), -0.02000f)
                },
            };
        }
        /// <summary>
        /// Mirror of the left box at x 0.96075 to 1.64685, with the same y and z extents. The
        /// centres at x ±1.3038 are 2.6076 apart, which is TrackGauge in BuildIs7.
        /// </summary>
        private static ArmorBodyDef Is7TrackRight()
        {
            // With the box mirrored, the outer +x face has offset 1.64685 and the inner -x face
            // has offset -0.96075.
            return new ArmorBodyDef
            {
                Name = "Track right",
                Kind = ArmorKind.Track,
                Frame = ArmorFrame.Hull,
                Linked = ModuleKind.TrackRight,
                Points = new System.Numerics.Vector3[]
                {
                    new System.Numerics.Vector3(1.64685f, 1.007721f, 3.586353f),
                    new System.Numerics.Vector3(1.64685f, 0.02000f, 3.586353f),
                    new System.Numerics.Vector3(1.64685f, 1.007721f, -3.48986f),
                    new System.Numerics.Vector3(1.64685f, 0.02000f, -3.48986f),
                    new System.Numerics.Vector3(0.96075f, 1.007721f, 3.586353f),
                    new System.Numerics.Vector3(0.96075f, 0.02000f, 3.586353f),
                    new System.Numerics.Vector3(0.96075f, 1.007721f, -3.48986f),
                    new System.Numerics.Vector3(0.96075f, 0.02000f, -3.48986f)
                },
                Plates = new ArmorPlateDef[]
                {
                    new ArmorPlateDef("Гусеница", 20.00000f, new System.Numerics.Vector3(1.00000f, 0.00000f, 0.00000f), 1.64685f),
                    new ArmorPlateDef("Гусеница", 20.00000f, new System.Numerics.Vector3(-1.00000f, 0.00000f, 0.00000f), -0.96075f),
                    new ArmorPlateDef("Гусеница", 20.00000f, new System.Numerics.Vector3(0.00000f, 0.00000f, 1.00000f), 3.586353f),
                    new ArmorPlateDef("Гусеница", 20.00000f, new System.Numerics.Vector3(0.00000f, 0.00000f, -1.00000f), 3.48986f),
                    new ArmorPlateDef("Гусеница", 20.00000f, new System.Numerics.Vector3(0.00000f, 1.00000f, 0.00000f), 1.007721f),
                    new ArmorPlateDef("Гусеница", 20.00000f, new System.Numerics.Vector3(0.00000f, -1.00000f, 0.00000f), -0.02000f)
                },
            };
        }
    }
}
