/*
 * Builds the armor geometry for one tank's parts as private factory methods on the shared
 * VehicleModels class: two barrel variants, a lower and an upper hull, left and right track boxes
 * and a turret. Each method fills a fresh ArmorBodyDef with a name, an armor kind, a reference
 * frame and a linked module, then a vertex list and a set of plates. Each plate is a label, a
 * thickness value, a unit normal n and an offset d, chosen so that a point p lies on the face when
 * n·p = d. Some bodies add patches, which are labeled polygons lying on one plate's plane with
 * their own thickness value. The methods share no state and each call builds new objects, so they
 * can be called in any order.
 */
using System.Numerics;
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content
{
    /// <summary>
    /// Player tank models.
    /// Meters; hull +Z = forward, +X = right, +Y = up.
    /// </summary>
    public static partial class VehicleModels
    {
        /// <summary>
        /// Returns a barrel shaped as an octagonal prism along +Z, running from z 0.3 to 4.478
        /// (length 4.178). The cross-section vertices sit about 0.1125 from the axis, on the axes
        /// and on the diagonals. Each side face is therefore 0.1125 × cos 22.5° ≈ 0.10395 from the
        /// axis, which is the offset of all eight side plates.
        /// </summary>
        private static ArmorBodyDef IsD25Barrel()
        {
            // A new definition is built on every call, so changing one returned body does not
            // change the result of later calls.
            var b = new ArmorBodyDef();
            b.Name = "Barrel";
            b.Kind = ArmorKind.GunModule;
            // The barrel axis runs along x = y = 0 of this frame and starts 0.3 ahead of its
            // origin, so these points are not hull or turret positions.
            b.Frame = ArmorFrame.Gun;
            b.Linked = ModuleKind.Gun;
            // Two rings of eight points: the rear ring at z 0.3 and the front ring at z 4.478.
            // Vertex i and vertex i+8 differ only in z.
            b.Points = new[] {
            new Vector3(0.07956f, 0.07956f, 0.300000f),
            new Vector3(0.112515f, 0.0000000f, 0.300000f),
            new Vector3(0.0000000f, 0.112514f, 0.300000f),
            new Vector3(-0.07956f, 0.07956f, 0.300000f),
            new Vector3(-0.112515f, 0.0000000f, 0.300000f),
            new Vector3(-0.07956f, -0.07956f, 0.300000f),
            new Vector3(0.0000000f, -0.112515f, 0.300000f),
            new Vector3(0.07956f, -0.07956f, 0.300000f),
            new Vector3(0.07956f, 0.07956f, 4.478001f),
            new Vector3(0.112515f, 0.0000000f, 4.478001f),
            new Vector3(0.0000000f, 0.112514f, 4.478001f),
            new Vector3(-0.07956f, 0.07956f, 4.478001f),
            new Vector3(-0.112515f, 0.0000000f, 4.478001f),
            new Vector3(-0.07956f, -0.07956f, 4.478001f),
            new Vector3(0.0000000f, -0.112515f, 4.478001f),
            new Vector3(0.07956f, -0.07956f, 4.478001f),
            };
            // Plate rule used by every body here: a face point satisfies n·p = d, and the vertices
            // give n·p ≤ d. The rear cap has n = (0,0,-1) and d = -0.3, so a point at z 0.3 gives
            // -0.3. The side normal (0.92388, 0.382683, 0) at vertex (0.07956, 0.07956) gives
            // 1.30656 × 0.07956 ≈ 0.10395. All ten plates carry the thickness value 30.
            b.Plates = new[] {
            new ArmorPlateDef("Ствол", 30.0000f, new Vector3(0.000000f, 0.000000f, -1.000000f), -0.3000f),
            new ArmorPlateDef("Ствол", 30.0000f, new Vector3(0.000000f, 0.000000f, 1.000000f), 4.4780f),
            new ArmorPlateDef("Ствол", 30.0000f, new Vector3(0.923880f, 0.382683f, 0.000000f), 0.10395f),
            new ArmorPlateDef("Ствол", 30.0000f, new Vector3(0.382683f, 0.923880f, 0.000000f), 0.10395f),
            new ArmorPlateDef("Ствол", 30.0000f, new Vector3(-0.382683f, 0.923880f, 0.000000f), 0.10395f),
            new ArmorPlateDef("Ствол", 30.0000f, new Vector3(-0.923880f, 0.382683f, 0.000000f), 0.10395f),
            new ArmorPlateDef("Ствол", 30.0000f, new Vector3(-0.923880f, -0.382683f, 0.000000f), 0.10395f),
            new ArmorPlateDef("Ствол", 30.0000f, new Vector3(-0.382683f, -0.923880f, 0.000000f), 0.10395f),
            new ArmorPlateDef("Ствол", 30.0000f, new Vector3(0.382683f, -0.923880f, 0.000000f), 0.10395f),
            new ArmorPlateDef("Ствол", 30.0000f, new Vector3(0.923880f, -0.382683f, 0.000000f), 0.10395f),
            };
            return b;
        }

        /// <summary>
        /// Same octagonal barrel as IsD25Barrel, except that the front ring and the front cap move
        /// from z 4.478 to 4.509. This makes it 0.031 longer, 4.209 in all.
        /// </summary>
        private static ArmorBodyDef IsD25TBarrel()
        {
            var b = new ArmorBodyDef();
            b.Name = "Barrel";
            b.Kind = ArmorKind.GunModule;
            b.Frame = ArmorFrame.Gun;
            b.Linked = ModuleKind.Gun;
            // Only the z of vertices 8–15 differs from IsD25Barrel. It must stay equal to the
            // front cap's offset so that the cap passes through the ring.
            b.Points = new[] {
            new Vector3(0.07956f, 0.07956f, 0.300000f),
            new Vector3(0.112515f, 0.0000000f, 0.300000f),
            new Vector3(0.0000000f, 0.112514f, 0.300000f),
            new Vector3(-0.07956f, 0.07956f, 0.300000f),
            new Vector3(-0.112515f, 0.0000000f, 0.300000f),
            new Vector3(-0.07956f, -0.07956f, 0.300000f),
            new Vector3(0.0000000f, -0.112515f, 0.300000f),
            new Vector3(0.07956f, -0.07956f, 0.300000f),
            new Vector3(0.07956f, 0.07956f, 4.509000f),
            new Vector3(0.112515f, 0.0000000f, 4.509000f),
            new Vector3(0.0000000f, 0.112514f, 4.509000f),
            new Vector3(-0.07956f, 0.07956f, 4.509000f),
            new Vector3(-0.112515f, 0.0000000f, 4.509000f),
            new Vector3(-0.07956f, -0.07956f, 4.509000f),
            new Vector3(0.0000000f, -0.112515f, 4.509000f),
            new Vector3(0.07956f, -0.07956f, 4.509000f),
            };
            // The front cap offset 4.5090 equals the front ring's z, because n = (0,0,1) reduces
            // n·p to z.
            b.Plates = new[] {
            new ArmorPlateDef("Ствол", 30.0000f, new Vector3(0.000000f, 0.000000f, -1.000000f), -0.3000f),
            new ArmorPlateDef("Ствол", 30.0000f, new Vector3(0.000000f, 0.000000f, 1.000000f), 4.5090f),
            new ArmorPlateDef("Ствол", 30.0000f, new Vector3(0.923880f, 0.382683f, 0.000000f), 0.10395f),
            new ArmorPlateDef("Ствол", 30.0000f, new Vector3(0.382683f, 0.923880f, 0.000000f), 0.10395f),
            new ArmorPlateDef("Ствол", 30.0000f, new Vector3(-0.382683f, 0.923880f, 0.000000f), 0.10395f),
            new ArmorPlateDef("Ствол", 30.0000f, new Vector3(-0.923880f, 0.382683f, 0.000000f), 0.10395f),
            new ArmorPlateDef("Ствол", 30.0000f, new Vector3(-0.923880f, -0.382683f, 0.000000f), 0.10395f),
            new ArmorPlateDef("Ствол", 30.0000f, new Vector3(-0.382683f, -0.923880f, 0.000000f), 0.10395f),
            new ArmorPlateDef("Ствол", 30.0000f, new Vector3(0.382683f, -0.923880f, 0.000000f), 0.10395f),
            new ArmorPlateDef("Ствол", 30.0000f, new Vector3(0.923880f, -0.382683f, 0.000000f), 0.10395f),
            };
            return b;
        }

        /// <summary>
        /// Builds the lower hull tub as a prism. Seven profile points in the y–z plane sit at x =
        /// +0.96 and are repeated at x = -0.96, so vertex i and vertex i+7 mirror each other. The
        /// profile runs from a floor at y 0.422 to a roof at y 1.4, with three sloped faces at the
        /// nose and two at the tail. The wider body above it comes from TigerHullUpper.
        /// </summary>
        private static ArmorBodyDef TigerHullLower()
        {
            var b = new ArmorBodyDef();
            b.Name = "Hull lower";
            b.Kind = ArmorKind.Primary;
            b.Frame = ArmorFrame.Hull;
            // None here means this body is plain armor, whereas the barrels and tracks each name a
            // module.
            b.Linked = ModuleKind.None;
            // Profile order on each side: floor front (y 0.422, z 2.341), floor rear (z -2.612),
            // roof front (y 1.4, z 2.162), roof rear (z -2.850), nose tip (y 1.223, z 3.047), nose
            // lower corner (0.663, 2.823), tail corner (0.5808, -2.720).
            b.Points = new[] {
            new Vector3(0.9600f, 0.4220f, 2.3410f),
            new Vector3(0.9600f, 0.4220f, -2.6120f),
            new Vector3(0.9600f, 1.4000f, 2.162001f),
            new Vector3(0.9600f, 1.4000f, -2.850103f),
            new Vector3(0.9600f, 1.2230f, 3.0470f),
            new Vector3(0.9600f, 0.6630f, 2.8230f),
            new Vector3(0.9600f, 0.580802f, -2.71995f),
            new Vector3(-0.9600f, 0.4220f, 2.3410f),
            new Vector3(-0.9600f, 0.4220f, -2.6120f),
            new Vector3(-0.9600f, 1.4000f, 2.162001f),
            new Vector3(-0.9600f, 1.4000f, -2.850103f),
            new Vector3(-0.9600f, 1.2230f, 3.0470f),
            new Vector3(-0.9600f, 0.6630f, 2.8230f),
            new Vector3(-0.9600f, 0.580802f, -2.71995f),
            };
            // The sloped top front normal (0, 0.980581, 0.196116) is (0,5,1)/√26. At the roof
            // front corner (y 1.4, z 2.162) it gives 1.3728 + 0.4240 = 1.7968 = d. At the nose tip
            // (1.223, 3.047) it gives 1.1993 + 0.5976 = 1.7968, so this face spans those two
            // vertices. The floor offset is -0.422 because its normal points down.
            b.Plates = new[] {
            new ArmorPlateDef("Борт за гусеницей", 62.0000f, new Vector3(1.000000f, 0.000000f, 0.000000f), 0.9600f),
            new ArmorPlateDef("Борт за гусеницей", 62.0000f, new Vector3(-1.000000f, 0.000000f, 0.000000f), 0.9600f),
            new ArmorPlateDef("Днище", 28.0000f, new Vector3(0.000000f, -1.000000f, 0.000000f), -0.4220f),
            new ArmorPlateDef("Крыша (внутр.)", 28.0000f, new Vector3(0.000000f, 1.000000f, 0.000000f), 1.4000f),
            new ArmorPlateDef("Наклонный лобовой", 60.0000f, new Vector3(0.000000f, 0.980581f, 0.196116f), 1.796816f),
            new ArmorPlateDef("Нижний лобовой", 100.0000f, new Vector3(-0.000000f, -0.371391f, 0.928477f), 2.374857f),
            new ArmorPlateDef("Днище носа", 60.0000f, new Vector3(-0.000000f, -0.894427f, 0.447214f), 0.669479f),
            new ArmorPlateDef("Нижняя корма", 82.0000f, new Vector3(0.000000f, -0.562183f, -0.827013f), 1.922917f),
            new ArmorPlateDef("Корма", 82.0000f, new Vector3(0.000000f, -0.156910f, -0.987613f), 2.595124f),
            };
            return b;
        }

        /// <summary>
        /// Builds the wide upper hull that sits over the tracks. A four-point side profile at x =
        /// +1.602 is mirrored to x = -1.602. It has a flat roof at y 1.777, a sloped front, a
        /// slanted rear and an underside that climbs from y 1.042 at the rear to y 1.296 at the
        /// front. Two patches mark regions of the upper front plate that carry their own thickness.
        /// </summary>
        private static ArmorBodyDef TigerHullUpper()
        {
            var b = new ArmorBodyDef();
            b.Name = "Hull upper";
            b.Kind = ArmorKind.Primary;
            b.Frame = ArmorFrame.Hull;
            b.Linked = ModuleKind.None;
            // Profile on each side: roof front (1.777, 2.127), roof rear (1.777, -2.92), underside
            // front (1.2958, 2.2147), underside rear (1.0424, -2.8033).
            b.Points = new[] {
            new Vector3(1.6020f, 1.7770f, 2.1270f),
            new Vector3(1.6020f, 1.7770f, -2.9200f),
            new Vector3(1.6020f, 1.295843f, 2.214711f),
            new Vector3(1.6020f, 1.042434f, -2.803294f),
            new Vector3(-1.6020f, 1.7770f, 2.1270f),
            new Vector3(-1.6020f, 1.7770f, -2.9200f),
            new Vector3(-1.6020f, 1.295843f, 2.214711f),
            new Vector3(-1.6020f, 1.042434f, -2.803294f),
            };
            // The underside normal (0, -0.998727, 0.050436) at (y 1.295843, z 2.214711) gives
            // -1.29419 + 0.11170 = -1.18249, which matches d. The rear plate here has the same
            // normal as the lower hull's rear plate but offset 2.605 instead of 2.595124, so the
            // two faces are parallel and 0.0099 apart.
            b.Plates = new[] {
            new ArmorPlateDef("Борт", 82.0000f, new Vector3(1.000000f, 0.000000f, 0.000000f), 1.6020f),
            new ArmorPlateDef("Борт", 82.0000f, new Vector3(-1.000000f, 0.000000f, 0.000000f), 1.6020f),
            new ArmorPlateDef("Крыша", 28.0000f, new Vector3(0.000000f, 1.000000f, 0.000000f), 1.7770f),
            new ArmorPlateDef("Днище полок", 28.0000f, new Vector3(0.000000f, -0.998727f, 0.050436f), -1.182493f),
            new ArmorPlateDef("Верхний лобовой", 100.0000f, new Vector3(-0.000000f, 0.179336f, 0.983788f), 2.411197f),
            new ArmorPlateDef("Корма", 82.0000f, new Vector3(0.000000f, -0.156910f, -0.987613f), 2.6050f),
            };
            // Both patches copy the normal and offset of the upper front plate, so their outline
            // points satisfy that plate's equation. For example, (y 1.452027, z 2.18624) gives
            // 0.26040 + 2.15079 ≈ 2.4112. The first patch is a four-point rectangle from x -0.18
            // to -0.84 with value 20. The second is a sixteen-point ring around (0.57, 1.585,
            // 2.162), spanning x 0.41–0.73, with value 82 against the plate's 100.
            b.Patches = new[] {
            new ArmorPatchDef("Смотровой прибор", 20.0000f, new Vector3(-0.000000f, 0.179336f, 0.983788f), 2.411197f,
                               new[] {
            new Vector3(-0.1800f, 1.452027f, 2.18624f),
            new Vector3(-0.8400f, 1.452027f, 2.18624f),
            new Vector3(-0.8400f, 1.697973f, 2.141406f),
            new Vector3(-0.1800f, 1.697973f, 2.141406f),
            }),
            new ArmorPatchDef("Шаровая установка", 82.0000f, new Vector3(-0.000000f, 0.179336f, 0.983788f), 2.411197f,
                               new[] {
            new Vector3(0.4100f, 1.5850f, 2.1620f),
            new Vector3(0.422179f, 1.64426f, 2.151197f),
            new Vector3(0.456863f, 1.694499f, 2.14204f),
            new Vector3(0.508771f, 1.728067f, 2.13592f),
            new Vector3(0.5700f, 1.739854f, 2.133771f),
            new Vector3(0.631229f, 1.728067f, 2.13592f),
            new Vector3(0.683137f, 1.694499f, 2.14204f),
            new Vector3(0.717821f, 1.64426f, 2.151197f),
            new Vector3(0.7300f, 1.5850f, 2.1620f),
            new Vector3(0.717821f, 1.52574f, 2.172803f),
            new Vector3(0.683137f, 1.475502f, 2.181961f),
            new Vector3(0.631229f, 1.441934f, 2.18808f),
            new Vector3(0.5700f, 1.430146f, 2.190229f),
            new Vector3(0.508771f, 1.441934f, 2.18808f),
            new Vector3(0.456863f, 1.475502f, 2.181961f),
            new Vector3(0.422179f, 1.52574f, 2.172803f),
            }),
            };
            return b;
        }

        /// <summary>
        /// Builds the left track as an axis-aligned box. It spans x -1.7865 to -1.0615 (0.725
        /// wide), y 0.02 to 1.158688 and z -2.9249 to 2.921402. Its inner face sits 0.1015 outside
        /// the lower hull side at x -0.96. Its outer face reaches 0.1845 beyond the upper hull side
        /// at x -1.602.
        /// </summary>
        private static ArmorBodyDef TigerTrackLeft()
        {
            var b = new ArmorBodyDef();
            b.Name = "Track left";
            b.Kind = ArmorKind.Track;
            // The coordinates share the hull frame, so these bounds can be compared directly with
            // the hull bodies' x ±0.96 and ±1.602.
            b.Frame = ArmorFrame.Hull;
            b.Linked = ModuleKind.TrackLeft;
            b.Points = new[] {
            new Vector3(-1.0615f, 1.158688f, 2.921402f),
            new Vector3(-1.0615f, 0.0200f, 2.921402f),
            new Vector3(-1.0615f, 1.158688f, -2.9249f),
            new Vector3(-1.0615f, 0.0200f, -2.9249f),
            new Vector3(-1.7865f, 1.158688f, 2.921402f),
            new Vector3(-1.7865f, 0.0200f, 2.921402f),
            new Vector3(-1.7865f, 1.158688f, -2.9249f),
            new Vector3(-1.7865f, 0.0200f, -2.9249f),
            };
            // Box faces follow the plate rule with signed offsets. The inner face has n = (1,0,0)
            // at x -1.0615, so d = -1.0615. The outer face has n = (-1,0,0) at x -1.7865, so d =
            // +1.7865. The rear face uses d 2.9249 for z -2.9249, and the floor uses d -0.02 for y
            // 0.02. Every face carries value 20.
            b.Plates = new[] {
            new ArmorPlateDef("Гусеница", 20.0000f, new Vector3(1.000000f, 0.000000f, 0.000000f), -1.0615f),
            new ArmorPlateDef("Гусеница", 20.0000f, new Vector3(-1.000000f, 0.000000f, 0.000000f), 1.7865f),
            new ArmorPlateDef("Гусеница", 20.0000f, new Vector3(0.000000f, 0.000000f, 1.000000f), 2.921402f),
            new ArmorPlateDef("Гусеница", 20.0000f, new Vector3(0.000000f, 0.000000f, -1.000000f), 2.9249f),
            new ArmorPlateDef("Гусеница", 20.0000f, new Vector3(0.000000f, 1.000000f, 0.000000f), 1.158688f),
            new ArmorPlateDef("Гусеница", 20.0000f, new Vector3(0.000000f, -1.000000f, 0.000000f), -0.0200f),
            };
            return b;
        }

        /// <summary>
        /// Mirror of TigerTrackLeft across x = 0, with the same y and z bounds and x from 1.0615 to
        /// 1.7865. Its points list the outer x first, whereas the left track lists its inner x
        /// first, so vertex indices do not correspond one to one between the two.
        /// </summary>
        private static ArmorBodyDef TigerTrackRight()
        {
            var b = new ArmorBodyDef();
            b.Name = "Track right";
            b.Kind = ArmorKind.Track;
            b.Frame = ArmorFrame.Hull;
            b.Linked = ModuleKind.TrackRight;
            b.Points = new[] {
            new Vector3(1.7865f, 1.158688f, 2.921402f),
            new Vector3(1.7865f, 0.0200f, 2.921402f),
            new Vector3(1.7865f, 1.158688f, -2.9249f),
            new Vector3(1.7865f, 0.0200f, -2.9249f),
            new Vector3(1.0615f, 1.158688f, 2.921402f),
            new Vector3(1.0615f, 0.0200f, 2.921402f),
            new Vector3(1.0615f, 1.158688f, -2.9249f),
            new Vector3(1.0615f, 0.0200f, -2.9249f),
            };
            // The outer face is n = (1,0,0) with d = 1.7865, and the inner face is n = (-1,0,0)
            // with d = -1.0615. Both signs are swapped relative to the left track because this box
            // sits on positive x.
            b.Plates = new[] {
            new ArmorPlateDef("Гусеница", 20.0000f, new Vector3(1.000000f, 0.000000f, 0.000000f), 1.7865f),
            new ArmorPlateDef("Гусеница", 20.0000f, new Vector3(-1.000000f, 0.000000f, 0.000000f), -1.0615f),
            new ArmorPlateDef("Гусеница", 20.0000f, new Vector3(0.000000f, 0.000000f, 1.000000f), 2.921402f),
            new ArmorPlateDef("Гусеница", 20.0000f, new Vector3(0.000000f, 0.000000f, -1.000000f), 2.9249f),
            new ArmorPlateDef("Гусеница", 20.0000f, new Vector3(0.000000f, 1.000000f, 0.000000f), 1.158688f),
            new ArmorPlateDef("Гусеница", 20.0000f, new Vector3(0.000000f, -1.000000f, 0.000000f), -0.0200f),
            };
            return b;
        }

        /// <summary>
        /// Builds the turret, with its base at y -0.06 and its roof at y 0.901. The lower part is a
        /// band 0.064 tall, traced at eight z stations from the front at 1.0677 to the rear tip at
        /// -1.1743. The band is widest (±1.078) at z 0.4232. Above it the walls lean inward to a
        /// narrower roof outline. The rounded rear is approximated by many narrow facets, which is
        /// why the plate list is long and labels repeat.
        /// </summary>
        private static ArmorBodyDef TigerH2Turret()
        {
            var b = new ArmorBodyDef();
            b.Name = "Turret";
            b.Kind = ArmorKind.Primary;
            // Turret-frame coordinates: the base height and the rear tip position are measured
            // from this frame's origin, not from the hull's.
            b.Frame = ArmorFrame.Turret;
            b.Linked = ModuleKind.None;
            // Points 0–31 form the base band, four per z station (left and right, bottom and top).
            // Points 32–51 are the upper outline in ±x pairs: front chamfer rows at y 0.78 and
            // 0.85, then eight pairs at y 0.901. The rear tip pairs use x = -0.0 and 0.0, which
            // are equal, so each pair holds coincident vertices.
            b.Points = new[] {
            new Vector3(-0.9470f, -0.0600f, 1.0677f),
            new Vector3(-0.9470f, 0.0040f, 1.0677f),
            new Vector3(0.9470f, -0.0600f, 1.0677f),
            new Vector3(0.9470f, 0.0040f, 1.0677f),
            new Vector3(-1.0780f, -0.0600f, 0.4232f),
            new Vector3(-1.0780f, 0.0040f, 0.4232f),
            new Vector3(1.0780f, -0.0600f, 0.4232f),
            new Vector3(1.0780f, 0.0040f, 0.4232f),
            new Vector3(-0.7870f, -0.0600f, -0.9113f),
            new Vector3(-0.7870f, 0.0040f, -0.9113f),
            new Vector3(0.7870f, -0.0600f, -0.9113f),
            new Vector3(0.7870f, 0.0040f, -0.9113f),
            new Vector3(-0.7620f, -0.0600f, -0.9613f),
            new Vector3(-0.7620f, 0.0040f, -0.9613f),
            new Vector3(0.7620f, -0.0600f, -0.9613f),
            new Vector3(0.7620f, 0.0040f, -0.9613f),
            new Vector3(-0.5600f, -0.0600f, -1.0613f),
            new Vector3(-0.5600f, 0.0040f, -1.0613f),
            new Vector3(0.5600f, -0.0600f, -1.0613f),
            new Vector3(0.5600f, 0.0040f, -1.0613f),
            new Vector3(-0.4180f, -0.0600f, -1.1113f),
            new Vector3(-0.4180f, 0.0040f, -1.1113f),
            new Vector3(0.4180f, -0.0600f, -1.1113f),
            new Vector3(0.4180f, 0.0040f, -1.1113f),
            new Vector3(-0.2000f, -0.0600f, -1.1613f),
            new Vector3(-0.2000f, 0.0040f, -1.1613f),
            new Vector3(0.2000f, -0.0600f, -1.1613f),
            new Vector3(0.2000f, 0.0040f, -1.1613f),
            new Vector3(-0.0000f, -0.0600f, -1.1743f),
            new Vector3(-0.0000f, 0.0040f, -1.1743f),
            new Vector3(0.0000f, -0.0600f, -1.1743f),
            new Vector3(0.0000f, 0.0040f, -1.1743f),
            new Vector3(-0.7760f, 0.7800f, 0.9337f),
            new Vector3(0.7760f, 0.7800f, 0.9337f),
            new Vector3(-0.8000f, 0.8500f, 0.8747f),
            new Vector3(0.8000f, 0.8500f, 0.8747f),
            new Vector3(-0.8620f, 0.9010f, 0.3387f),
            new Vector3(0.8620f, 0.9010f, 0.3387f),
            new Vector3(-0.59025f, 0.9010f, -0.7483f),
            new Vector3(0.59025f, 0.9010f, -0.7483f),
            new Vector3(-0.5715f, 0.9010f, -0.7983f),
            new Vector3(0.5715f, 0.9010f, -0.7983f),
            new Vector3(-0.4965f, 0.9010f, -0.8483f),
            new Vector3(0.4965f, 0.9010f, -0.8483f),
            new Vector3(-0.4200f, 0.9010f, -0.8983f),
            new Vector3(0.4200f, 0.9010f, -0.8983f),
            new Vector3(-0.3135f, 0.9010f, -0.9483f),
            new Vector3(0.3135f, 0.9010f, -0.9483f),
            new Vector3(-0.1500f, 0.9010f, -0.9983f),
            new Vector3(0.1500f, 0.9010f, -0.9983f),
            new Vector3(-0.0000f, 0.9010f, -1.0113f),
            new Vector3(0.0000f, 0.9010f, -1.0113f),
            };
            // Plates are not ordered by position. Most appear as a mirrored pair whose normals
            // differ only in the sign of x and which share an offset. Values are 82 for front and
            // side faces, 65 for the rear and 28 for the roof and floor. For example, the side
            // face with n = (0.979962, 0, 0.199185) and d = 1.140694 passes through the front
            // corner (0.947, 1.0677), giving 0.92802 + 0.21267, and through the widest corner
            // (1.078, 0.4232), giving 1.05640 + 0.08430.
            b.Plates = new[] {
            new ArmorPlateDef("Корма башни", 65.0000f, new Vector3(0.443660f, 0.000000f, -0.896195f), 1.199582f),
            new ArmorPlateDef("Лоб башни", 82.0000f, new Vector3(0.000000f, 0.000000f, 1.000000f), 1.0677f),
            new ArmorPlateDef("Корма башни", 65.0000f, new Vector3(0.223553f, 0.000000f, -0.974692f), 1.17662f),
            new ArmorPlateDef("Днище башни", 28.0000f, new Vector3(-0.000000f, -1.000000f, 0.000000f), 0.0600f),
            new ArmorPlateDef("Корма башни", 65.0000f, new Vector3(0.064863f, 0.000000f, -0.997894f), 1.171827f),
            new ArmorPlateDef("Борт башни", 82.0000f, new Vector3(-0.957927f, 0.210867f, 0.194707f), 1.115889f),
            new ArmorPlateDef("Борт башни", 82.0000f, new Vector3(-0.955173f, 0.210387f, -0.208284f), 0.942372f),
            new ArmorPlateDef("Борт башни", 82.0000f, new Vector3(-0.960448f, 0.243930f, 0.134306f), 1.093177f),
            new ArmorPlateDef("Корма башни", 65.0000f, new Vector3(-0.332126f, 0.000000f, -0.943235f), 1.187046f),
            new ArmorPlateDef("Корма башни", 65.0000f, new Vector3(-0.223553f, 0.000000f, -0.974692f), 1.17662f),
            new ArmorPlateDef("Крыша башни", 28.0000f, new Vector3(0.000000f, 0.995504f, 0.094722f), 0.929031f),
            new ArmorPlateDef("Борт башни", 82.0000f, new Vector3(-0.737240f, 0.269447f, 0.619577f), 1.360766f),
            new ArmorPlateDef("Лоб башни", 82.0000f, new Vector3(0.000000f, 0.644473f, 0.764628f), 1.216621f),
            new ArmorPlateDef("Борт башни", 82.0000f, new Vector3(-0.904145f, 0.259929f, -0.339055f), 1.021583f),
            new ArmorPlateDef("Борт башни", 82.0000f, new Vector3(-0.939639f, 0.248790f, -0.234910f), 0.954564f),
            new ArmorPlateDef("Борт башни", 82.0000f, new Vector3(-0.863241f, 0.261763f, -0.431619f), 1.073752f),
            new ArmorPlateDef("Борт башни", 82.0000f, new Vector3(0.979962f, 0.000000f, 0.199185f), 1.140694f),
            new ArmorPlateDef("Корма башни", 65.0000f, new Vector3(0.332126f, 0.000000f, -0.943235f), 1.187046f),
            new ArmorPlateDef("Борт башни", 82.0000f, new Vector3(-0.894428f, 0.000000f, -0.447213f), 1.111459f),
            new ArmorPlateDef("Борт башни", 82.0000f, new Vector3(-0.979962f, 0.000000f, 0.199185f), 1.140694f),
            new ArmorPlateDef("Крыша башни", 28.0000f, new Vector3(-0.000000f, 1.000000f, 0.000000f), 0.9010f),
            new ArmorPlateDef("Корма башни", 65.0000f, new Vector3(-0.432173f, 0.226089f, -0.872990f), 1.169425f),
            new ArmorPlateDef("Борт башни", 82.0000f, new Vector3(0.737240f, 0.269448f, 0.619577f), 1.360766f),
            new ArmorPlateDef("Борт башни", 82.0000f, new Vector3(0.960448f, 0.243930f, 0.134306f), 1.093177f),
            new ArmorPlateDef("Борт башни", 82.0000f, new Vector3(0.957927f, 0.210867f, 0.194707f), 1.115889f),
            new ArmorPlateDef("Корма башни", 65.0000f, new Vector3(-0.535658f, 0.259767f, -0.803487f), 1.181603f),
            new ArmorPlateDef("Корма башни", 65.0000f, new Vector3(0.432173f, 0.226089f, -0.872990f), 1.169425f),
            new ArmorPlateDef("Корма башни", 65.0000f, new Vector3(-0.528534f, 0.258310f, -0.808658f), 1.181139f),
            new ArmorPlateDef("Борт башни", 82.0000f, new Vector3(0.939639f, 0.248789f, -0.234910f), 0.954564f),
            new ArmorPlateDef("Борт башни", 82.0000f, new Vector3(0.955173f, 0.210387f, -0.208284f), 0.942372f),
            new ArmorPlateDef("Борт башни", 82.0000f, new Vector3(-0.977041f, 0.000000f, -0.213053f), 0.963086f),
            new ArmorPlateDef("Корма башни", 65.0000f, new Vector3(-0.414091f, 0.224906f, -0.882013f), 1.16887f),
            new ArmorPlateDef("Борт башни", 82.0000f, new Vector3(0.904145f, 0.259929f, -0.339055f), 1.021583f),
            new ArmorPlateDef("Борт башни", 82.0000f, new Vector3(0.863241f, 0.261763f, -0.431619f), 1.073753f),
            new ArmorPlateDef("Борт башни", 82.0000f, new Vector3(0.894428f, 0.000000f, -0.447213f), 1.111459f),
            new ArmorPlateDef("Корма башни", 65.0000f, new Vector3(-0.325030f, 0.205605f, -0.923083f), 1.162507f),
            new ArmorPlateDef("Корма башни", 65.0000f, new Vector3(-0.286322f, 0.203493f, -0.936275f), 1.160979f),
            new ArmorPlateDef("Корма башни", 65.0000f, new Vector3(0.535658f, 0.259767f, -0.803487f), 1.181603f),
            new ArmorPlateDef("Корма башни", 65.0000f, new Vector3(0.528534f, 0.258310f, -0.808658f), 1.181139f),
            new ArmorPlateDef("Корма башни", 65.0000f, new Vector3(-0.443660f, 0.000000f, -0.896195f), 1.199582f),
            new ArmorPlateDef("Корма башни", 65.0000f, new Vector3(-0.219641f, 0.186261f, -0.957635f), 1.156775f),
            new ArmorPlateDef("Корма башни", 65.0000f, new Vector3(-0.084889f, 0.182722f, -0.979493f), 1.155194f),
            new ArmorPlateDef("Корма башни", 65.0000f, new Vector3(0.414091f, 0.224906f, -0.882013f), 1.16887f),
            new ArmorPlateDef("Лоб башни", 82.0000f, new Vector3(0.000000f, 0.170162f, 0.985416f), 1.05281f),
            new ArmorPlateDef("Корма башни", 65.0000f, new Vector3(-0.063822f, 0.178424f, -0.981882f), 1.153737f),
            new ArmorPlateDef("Корма башни", 65.0000f, new Vector3(0.063822f, 0.178424f, -0.981882f), 1.153737f),
            new ArmorPlateDef("Корма башни", 65.0000f, new Vector3(0.084889f, 0.182722f, -0.979493f), 1.155194f),
            new ArmorPlateDef("Корма башни", 65.0000f, new Vector3(0.325030f, 0.205605f, -0.923083f), 1.162507f),
            new ArmorPlateDef("Корма башни", 65.0000f, new Vector3(0.286322f, 0.203493f, -0.936275f), 1.160979f),
            new ArmorPlateDef("Корма башни", 65.0000f, new Vector3(-0.064863f, 0.000000f, -0.997894f), 1.171827f),
            new ArmorPlateDef("Корма башни", 65.0000f, new Vector3(0.219641f, 0.186261f, -0.957635f), 1.156775f),
            new ArmorPlateDef("Борт башни", 82.0000f, new Vector3(0.977041f, 0.000000f, -0.213053f), 0.963086f),
            };
            // Four patches, each with value 50, sit on four of the rear facets on the +x side,
            // around x 0.13–0.36 and y 0.48–0.72. Each copies its facet's normal and offset, so
            // its points satisfy that facet's equation. For example, (0.353734, 0.595251,
            // -1.002235) on n = (0.32503, 0.205605, -0.923083) gives 0.11498 + 0.12239 + 0.92515 ≈
            // 1.16251. The first patch has only three points.
            b.Patches = new[] {
            new ArmorPatchDef("Шаровая установка", 50.0000f, new Vector3(0.325030f, 0.205605f, -0.923083f), 1.162507f,
                               new[] {
            new Vector3(0.353734f, 0.595251f, -1.002235f),
            new Vector3(0.345354f, 0.627571f, -0.997987f),
            new Vector3(0.351362f, 0.575999f, -1.007358f),
            }),
            new ArmorPatchDef("Шаровая установка", 50.0000f, new Vector3(0.084889f, 0.182722f, -0.979493f), 1.155194f,
                               new[] {
            new Vector3(0.162172f, 0.682638f, -1.03798f),
            new Vector3(0.137622f, 0.645967f, -1.046949f),
            new Vector3(0.12924f, 0.601524f, -1.055966f),
            new Vector3(0.139047f, 0.55719f, -1.063386f),
            new Vector3(0.16555f, 0.519713f, -1.068081f),
            new Vector3(0.171463f, 0.515951f, -1.06827f),
            }),
            new ArmorPatchDef("Шаровая установка", 50.0000f, new Vector3(0.286322f, 0.203493f, -0.936275f), 1.160979f,
                               new[] {
            new Vector3(0.343855f, 0.64044f, -0.995648f),
            new Vector3(0.317536f, 0.677975f, -0.995539f),
            new Vector3(0.279292f, 0.704279f, -1.001517f),
            new Vector3(0.235436f, 0.714649f, -1.012675f),
            new Vector3(0.20709f, 0.709918f, -1.022372f),
            new Vector3(0.273226f, 0.488561f, -1.050257f),
            new Vector3(0.292211f, 0.491729f, -1.043763f),
            new Vector3(0.327423f, 0.515297f, -1.027872f),
            new Vector3(0.349696f, 0.551701f, -1.013149f),
            new Vector3(0.352118f, 0.569513f, -1.008537f),
            }),
            new ArmorPatchDef("Шаровая установка", 50.0000f, new Vector3(0.219641f, 0.186261f, -0.957635f), 1.156775f,
                               new[] {
            new Vector3(0.207019f, 0.710156f, -1.022342f),
            new Vector3(0.195163f, 0.708028f, -1.025475f),
            new Vector3(0.161984f, 0.686008f, -1.037368f),
            new Vector3(0.171471f, 0.515813f, -1.068295f),
            new Vector3(0.204234f, 0.493989f, -1.065025f),
            new Vector3(0.249154f, 0.484282f, -1.05661f),
            new Vector3(0.273214f, 0.488601f, -1.050252f),
            }),
            };
            return b;
        }
    }
}
