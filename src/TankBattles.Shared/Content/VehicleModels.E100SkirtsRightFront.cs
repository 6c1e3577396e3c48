/*
 * Defines three adjoining spaced-armor skirt bodies in the hull frame as literal point and plate
 * lists. Each method fills a new ArmorBodyDef with a name, kind Spaced, hull frame and no linked
 * module, then assigns points and one plate per face in the normal-and-offset form Prism in
 * VehicleModels.Bodies.cs produces. All three lie at positive x between z 2.986 and 4.26. Their
 * cross-sections pair outer and inner points 0.06 apart, and each body shares vertices with the
 * next along their seam. No method calls another.
 */
using System.Numerics;
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content
{
    public static partial class VehicleModels
    {
        /// <summary>
        /// Outermost of the three strips. Its z = 2.986 section runs from (2.2393, 0.971) to
        /// (2.0657, 1.4819), with partner points at (2.18249, 0.951696) and (2.00889, 1.462596).
        /// The partners differ by (0.0568, 0.0193), and √(0.0568² + 0.0193²) ≈ 0.060 matches the 60
        /// given to every plate.
        /// </summary>
        private static ArmorBodyDef E100SkirtR0F() {
            
            // A new instance is made on each call, so changing the result does not affect later
            // calls.
            ArmorBodyDef a = new ArmorBodyDef();
            a.Name = "Skirt R0F";
            // Spaced is also the kind Mantlet in VehicleModels.Bodies.cs uses, and Hull is the
            // frame the IS-4 hull bodies use, unlike the turret and gun bodies.
            a.Kind = ArmorKind.Spaced;
            a.Frame = ArmorFrame.Hull;
            // The mantlet and barrels set Linked to Gun, but the skirts link no module.
            a.Linked = ModuleKind.None;
            // The points run in stations along z from 2.986 to 4.26, several of them in pairs 0.01
            // apart, such as 3.39 and 3.40 or 3.59 and 3.60. The strip moves inward toward the z =
            // 4.26 end, where x falls to about 1.59.
            a.Points = new System.Numerics.Vector3[]{
            new Vector3(2.239300f,0.971000f,2.986000f),new Vector3(2.182490f,0.951696f,2.986000f),new Vector3(2.065700f,1.481900f,2.986000f),new Vector3(2.008890f,1.462596f,2.986000f),new Vector3(2.064011f,1.412723f,3.400000f),new Vector3(2.008143f,1.390844f,3.400000f),new Vector3(2.237000f,0.971000f,3.390000f),new Vector3(2.181131f,0.949121f,3.390000f),new Vector3(2.064011f,1.412723f,3.390000f),new Vector3(2.008143f,1.390844f,3.390000f),
            new Vector3(2.228000f,0.971000f,3.600000f),new Vector3(2.173111f,0.946768f,3.600000f),new Vector3(2.057403f,1.357431f,3.600000f),new Vector3(2.002514f,1.333199f,3.600000f),new Vector3(2.228000f,0.971000f,3.590000f),new Vector3(2.173111f,0.946768f,3.590000f),new Vector3(2.057403f,1.357431f,3.590000f),new Vector3(2.002514f,1.333199f,3.590000f),new Vector3(2.180000f,1.014000f,3.800000f),new Vector3(2.126956f,0.985958f,3.800000f),
            new Vector3(2.022158f,1.312578f,3.800000f),new Vector3(1.969114f,1.284536f,3.800000f),new Vector3(2.180000f,1.014000f,3.790000f),new Vector3(2.126956f,0.985958f,3.790000f),new Vector3(2.022158f,1.312578f,3.790000f),new Vector3(1.969114f,1.284536f,3.790000f),new Vector3(2.060000f,1.114000f,4.000000f),new Vector3(2.011835f,1.078222f,4.000000f),new Vector3(1.885880f,1.247784f,4.000000f),new Vector3(2.060000f,1.114000f,3.990000f),
            new Vector3(2.011835f,1.078222f,3.990000f),new Vector3(1.934045f,1.283563f,3.990000f),new Vector3(1.885880f,1.247784f,3.990000f),new Vector3(1.762024f,1.124967f,4.200000f),new Vector3(1.750477f,1.240252f,4.200000f),new Vector3(1.702501f,1.204220f,4.200000f),new Vector3(1.810000f,1.161000f,4.190000f),new Vector3(1.762024f,1.124967f,4.190000f),new Vector3(1.750477f,1.240252f,4.190000f),new Vector3(1.702501f,1.204220f,4.190000f),
            new Vector3(1.660000f,1.200000f,4.260000f),new Vector3(1.607062f,1.171760f,4.260000f),new Vector3(1.640336f,1.236861f,4.260000f),new Vector3(1.587398f,1.208621f,4.260000f),
            };
            // The first row, (0, 0, −1) with offset −2.986, is the cap through the z = 2.986
            // station, since −z = −2.986 there. (0, 0, 1) with 4.26 closes the far end. The other
            // rows each hold one face plane of the strip, and all 28 carry the same name and 60.
            a.Plates = new ArmorPlateDef[]{
            new ArmorPlateDef("Экран", 60f, new Vector3(-0f,-0f,-1f), -2.986f),
            new ArmorPlateDef("Экран", 60f, new Vector3(-0.841010f,-0.448641f,-0.302364f), -3.165324f),
            new ArmorPlateDef("Экран", 60f, new Vector3(-0.885849f,-0.301005f,-0.353082f), -3.274126f),
            new ArmorPlateDef("Экран", 60f, new Vector3(-0.470574f,0.882130f,0.020169f), 0.405094f),
            new ArmorPlateDef("Экран", 60f, new Vector3(-0.320833f,0.944202f,0.074486f), 0.958885f),
            new ArmorPlateDef("Экран", 60f, new Vector3(-0.075287f,0.983576f,0.164042f), 1.791870f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.218881f,-0.410308f,0.885290f), 3.642308f),
            new ArmorPlateDef("Экран", 60f, new Vector3(-0.244885f,-0.962341f,0.118032f), -1.018360f),
            new ArmorPlateDef("Экран", 60f, new Vector3(-0.369368f,-0.929283f,0f), -1.682494f),
            new ArmorPlateDef("Экран", 60f, new Vector3(-0.383078f,-0.923618f,-0.013485f), -1.755332f),
            
            new ArmorPlateDef("Экран", 60f, new Vector3(0.145070f,-0.989404f,-0.005820f), -0.642379f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.321723f,-0.946821f,-0.004955f), -0.213722f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.437006f,-0.585067f,0.683170f), 2.981092f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.946820f,0.321722f,0.005260f), 2.448312f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.925278f,0.373472f,0.066179f), 2.662406f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.330567f,0.906798f,0.261617f), 2.852847f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.908126f,0.397159f,0.132560f), 2.886163f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.903239f,0.405027f,0.141820f), 2.918672f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.271941f,-0.804692f,0.527749f), 1.790459f),
            new ArmorPlateDef("Экран", 60f, new Vector3(-0.214956f,-0.966567f,0.139793f), -0.878981f),
            
            new ArmorPlateDef("Экран", 60f, new Vector3(0f,0f,1f), 4.26f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.389661f,-0.882643f,0.262879f), 0.957481f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.847535f,0.448047f,0.284498f), 3.383038f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.855494f,0.452254f,0.252184f), 3.281861f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.474948f,-0.639383f,0.604660f), 2.684761f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.447373f,-0.846259f,0.289315f), 1.216564f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.387039f,-0.732129f,0.560525f), 2.231361f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.281454f,-0.959575f,0f), -0.296863f),
            };
            return a;
        }
        /// <summary>
        /// Middle strip. Its first point (2.0657, 1.4819, 2.986) is the upper outer point of
        /// E100SkirtR0F's first station, and (2.064011, 1.412723, 3.4) also appears in both bodies,
        /// so the two share an edge. From that edge the strip climbs to (1.937, 1.597) at z 2.986.
        /// </summary>
        private static ArmorBodyDef E100SkirtR1F() {
            
            // Built the same way as E100SkirtR0F: a fresh instance filled property by property.
            ArmorBodyDef a = new ArmorBodyDef();
            a.Name = "Skirt R1F";
            a.Kind = ArmorKind.Spaced;
            a.Frame = ArmorFrame.Hull;
            a.Linked = ModuleKind.None;
            // The cross-sections pair points again: (2.0657, 1.4819) and (2.025702, 1.437176)
            // differ by (0.04, 0.0447), length √(0.0016 + 0.0020) = 0.06. The z = 4.26 station
            // includes (1.640336, 1.236861), a point E100SkirtR0F also lists.
            a.Points = new System.Numerics.Vector3[]{
            new Vector3(2.065700f,1.481900f,2.986000f),new Vector3(2.025702f,1.437176f,2.986000f),new Vector3(1.937000f,1.597000f,2.986000f),new Vector3(1.897002f,1.552276f,2.986000f),new Vector3(2.064011f,1.412723f,3.400000f),new Vector3(2.027228f,1.365321f,3.400000f),new Vector3(1.935764f,1.512239f,3.400000f),new Vector3(1.898981f,1.464836f,3.400000f),new Vector3(2.064011f,1.412723f,3.390000f),new Vector3(2.027228f,1.365321f,3.390000f),
            new Vector3(1.935764f,1.512239f,3.390000f),new Vector3(1.898981f,1.464836f,3.390000f),new Vector3(2.057403f,1.357431f,3.600000f),new Vector3(2.023382f,1.308008f,3.600000f),new Vector3(1.930929f,1.444490f,3.600000f),new Vector3(1.896909f,1.395067f,3.600000f),new Vector3(2.057403f,1.357431f,3.590000f),new Vector3(2.023382f,1.308008f,3.590000f),new Vector3(1.930929f,1.444490f,3.590000f),new Vector3(1.896909f,1.395067f,3.590000f),
            new Vector3(2.022158f,1.312578f,3.800000f),new Vector3(1.992256f,1.260560f,3.800000f),new Vector3(1.905140f,1.379844f,3.800000f),new Vector3(1.875238f,1.327826f,3.800000f),new Vector3(2.022158f,1.312578f,3.790000f),new Vector3(1.992256f,1.260560f,3.790000f),new Vector3(1.905140f,1.379844f,3.790000f),new Vector3(1.875238f,1.327826f,3.790000f),new Vector3(1.934045f,1.283563f,4.000000f),
            new Vector3(1.911327f,1.228030f,4.000000f),new Vector3(1.840667f,1.321763f,4.000000f),new Vector3(1.817949f,1.266231f,4.000000f),new Vector3(1.934045f,1.283563f,3.990000f),new Vector3(1.911327f,1.228030f,3.990000f),new Vector3(1.840667f,1.321763f,3.990000f),new Vector3(1.817949f,1.266231f,3.990000f),new Vector3(1.750477f,1.240252f,4.200000f),new Vector3(1.727973f,1.184632f,4.200000f),
            new Vector3(1.706349f,1.258107f,4.200000f),new Vector3(1.683845f,1.202487f,4.200000f),new Vector3(1.750477f,1.240252f,4.190000f),new Vector3(1.727973f,1.184632f,4.190000f),new Vector3(1.706349f,1.258107f,4.190000f),new Vector3(1.683845f,1.202487f,4.190000f),new Vector3(1.640336f,1.236861f,4.260000f),new Vector3(1.610637f,1.184727f,4.260000f),
            new Vector3(1.625758f,1.245166f,4.260000f),new Vector3(1.596059f,1.193032f,4.260000f),
            };
            // Holds 41 plates, more than either neighbour, all with one name and 60. The −z cap
            // (0, 0, −1) at −2.986 sits in the third group of rows rather than first, and the +z
            // cap opens the fourth group, so a cap's index differs from skirt to skirt.
            a.Plates = new ArmorPlateDef[]{
            
            new ArmorPlateDef("Экран", 60f, new Vector3(0.230324f,-0.973114f,0f), -0.754788f),
            new ArmorPlateDef("Экран", 60f, new Vector3(-0.469562f,-0.824290f,-0.316319f), -3.080371f),
            new ArmorPlateDef("Экран", 60f, new Vector3(-0.625679f,-0.699607f,-0.345074f), -3.303288f),
            new ArmorPlateDef("Экран", 60f, new Vector3(-0.867037f,0.493915f,-0.065536f), -1.073768f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.139439f,0.912685f,0.384138f), 2.999568f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.306735f,0.758096f,0.575503f), 3.894277f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.357479f,0.627531f,0.691674f), 4.309087f),
            new ArmorPlateDef("Экран", 60f, new Vector3(-0.745390f,0.666625f,0.001997f), -0.373257f),
            new ArmorPlateDef("Экран", 60f, new Vector3(-0.278545f,0.941069f,0.191841f), 1.536181f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.032536f,0.951121f,0.307099f), 2.545439f),
            
            new ArmorPlateDef("Экран", 60f, new Vector3(0.440554f,-0.250966f,0.861933f), 4.084082f),
            new ArmorPlateDef("Экран", 60f, new Vector3(-0.000808f,-1f,0f), -1.186028f),
            new ArmorPlateDef("Экран", 60f, new Vector3(-0.141998f,-0.961146f,-0.236718f), -2.375823f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.148999f,-0.967090f,-0.206244f), -1.703897f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.738223f,-0.660215f,-0.138355f), 0.133448f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.471128f,0.819586f,0.326063f), 3.267466f),
            new ArmorPlateDef("Экран", 60f, new Vector3(-0.047026f,-0.975219f,-0.216185f), -2.142351f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.352659f,0.862043f,0.364025f), 3.244644f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.734628f,-0.298884f,0.609089f), 3.473478f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.148265f,0.935572f,0.320505f), 2.791530f),
            
            new ArmorPlateDef("Экран", 60f, new Vector3(0.158394f,0.933357f,0.322111f), 2.813671f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.474047f,-0.191805f,0.859354f), 4.201212f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.661291f,0.739428f,0.126251f), 2.838775f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.605008f,0.779682f,0.161436f), 2.899100f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.596300f,0.768460f,0.232153f), 3.105712f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.551991f,0.787581f,0.273902f), 3.190800f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.532705f,0.797564f,0.283050f), 3.199668f),
            new ArmorPlateDef("Экран", 60f, new Vector3(-0f,-0f,-1f), -2.986000f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.104773f,-0.987446f,-0.118211f), -1.484020f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.823699f,-0.566992f,-0.006319f), 0.902341f),
            
            new ArmorPlateDef("Экран", 60f, new Vector3(0f,0f,1f), 4.260000f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.372954f,-0.927850f,0f), -0.426591f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.819167f,-0.563873f,-0.104946f), 0.543180f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.999702f,-0.024408f,0f), 2.028915f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.963566f,-0.264276f,-0.041224f), 1.475714f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.331098f,0.812196f,0.480325f), 3.604217f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.872811f,-0.357063f,0.332727f), 2.560651f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.829806f,-0.558053f,0f), 0.949726f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.866239f,-0.497946f,0.040981f), 1.253806f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.837047f,-0.481165f,0.260446f), 2.050770f),
            
            new ArmorPlateDef("Экран", 60f, new Vector3(0.992933f,-0.118675f,0f), 1.881771f),
            };
            return a;
        }
        /// <summary>
        /// Innermost strip. It starts on E100SkirtR1F's upper edge at (1.937, 1.597, 2.986) and
        /// (1.935764, 1.512239, 3.4). Its uppermost points all lie at x = 1.586, with y falling
        /// station by station from 1.8026 at z 2.986 to 1.26 at z 4.26.
        /// </summary>
        private static ArmorBodyDef E100SkirtR2F() {
            
            ArmorBodyDef a = new ArmorBodyDef();
            // Among Name, Kind, Frame and Linked, the three skirts differ only in Name.
            a.Name = "Skirt R2F";
            a.Kind = ArmorKind.Spaced;
            a.Frame = ArmorFrame.Hull;
            a.Linked = ModuleKind.None;
            // The pairing holds here as well: (1.937, 1.597) and (1.906674, 1.545228) differ by
            // (0.0303, 0.0518), about 0.06. The z = 3.6 station lists two points, next to four at
            // z 3.59.
            a.Points = new System.Numerics.Vector3[]{
            new Vector3(1.937000f,1.597000f,2.986000f),new Vector3(1.906674f,1.545228f,2.986000f),new Vector3(1.586000f,1.802600f,2.986000f),new Vector3(1.555674f,1.750828f,2.986000f),new Vector3(1.935764f,1.512239f,3.400000f),new Vector3(1.908580f,1.458750f,3.400000f),new Vector3(1.586000f,1.690000f,3.400000f),new Vector3(1.558815f,1.636512f,3.400000f),new Vector3(1.935764f,1.512239f,3.390000f),new Vector3(1.908580f,1.458750f,3.390000f),
            new Vector3(1.586000f,1.690000f,3.390000f),new Vector3(1.558815f,1.636512f,3.390000f),new Vector3(1.930929f,1.444490f,3.600000f),new Vector3(1.906268f,1.389792f,3.600000f),new Vector3(1.930929f,1.444490f,3.590000f),new Vector3(1.906268f,1.389792f,3.590000f),new Vector3(1.586000f,1.600000f,3.590000f),new Vector3(1.561340f,1.545302f,3.590000f),new Vector3(1.905140f,1.379844f,3.800000f),new Vector3(1.883999f,1.323692f,3.800000f),
            new Vector3(1.586000f,1.500000f,3.800000f),new Vector3(1.564859f,1.443848f,3.800000f),new Vector3(1.905140f,1.379844f,3.790000f),new Vector3(1.883999f,1.323692f,3.790000f),new Vector3(1.586000f,1.500000f,3.790000f),new Vector3(1.564859f,1.443848f,3.790000f),new Vector3(1.840667f,1.321763f,4.000000f),new Vector3(1.825138f,1.263808f,4.000000f),
            new Vector3(1.586000f,1.390000f,4.000000f),new Vector3(1.570471f,1.332044f,4.000000f),new Vector3(1.840667f,1.321763f,3.990000f),new Vector3(1.825138f,1.263808f,3.990000f),new Vector3(1.586000f,1.390000f,3.990000f),new Vector3(1.570471f,1.332044f,3.990000f),new Vector3(1.706349f,1.258107f,4.200000f),new Vector3(1.690979f,1.200109f,4.200000f),
            new Vector3(1.586000f,1.290000f,4.200000f),new Vector3(1.570630f,1.232002f,4.200000f),new Vector3(1.706349f,1.258107f,4.190000f),new Vector3(1.690979f,1.200109f,4.190000f),new Vector3(1.586000f,1.290000f,4.190000f),new Vector3(1.570630f,1.232002f,4.190000f),new Vector3(1.625758f,1.245166f,4.260000f),new Vector3(1.604784f,1.188951f,4.260000f),
            new Vector3(1.586000f,1.260000f,4.260000f),new Vector3(1.565026f,1.203785f,4.260000f),
            };
            // Worked check of the offset rule. Row one, (0.997463, −0.071193, 0), at point
            // (1.935764, 1.512239) gives 1.930853 − 0.107661 = 1.823192, as listed. Row six,
            // (−0.999967, 0.001613, 0.008033), at (1.558815, 1.636512, 3.4) gives −1.558764 +
            // 0.002640 + 0.027312 ≈ −1.528812, matching −1.528813; that face points almost
            // straight along −x.
            a.Plates = new ArmorPlateDef[]{
            
            new ArmorPlateDef("Экран", 60f, new Vector3(0.997463f,-0.071193f,0f), 1.823192f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.497593f,0.849490f,0.175408f), 2.844241f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.440317f,0.866370f,0.235636f), 2.963669f),
            new ArmorPlateDef("Экран", 60f, new Vector3(-0.854829f,0.500720f,0.136186f), -0.046508f),
            new ArmorPlateDef("Экран", 60f, new Vector3(-0.883821f,0.449186f,0.130738f), -0.198107f),
            new ArmorPlateDef("Экран", 60f, new Vector3(-0.999967f,0.001613f,0.008033f), -1.528813f),
            new ArmorPlateDef("Экран", 60f, new Vector3(-0.474516f,-0.810092f,-0.344362f), -3.184790f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.999894f,-0.014577f,0f), 1.913514f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.855724f,-0.501244f,-0.128418f), 0.473595f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.907579f,-0.409180f,-0.094195f), 0.823252f),
            
            new ArmorPlateDef("Экран", 60f, new Vector3(0.986380f,-0.161557f,-0.030879f), 1.560408f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.840717f,-0.224030f,0.492955f), 3.223150f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.432397f,0.850787f,0.298654f), 3.139035f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.414241f,0.849067f,0.327856f), 3.206620f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.369575f,0.853638f,0.367037f), 3.276721f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.062344f,-0.962321f,-0.264674f), -2.158453f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.086248f,-0.961100f,-0.262391f), -2.104169f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.539158f,-0.815717f,-0.209558f), -0.858210f),
            new ArmorPlateDef("Экран", 60f, new Vector3(-0.330471f,-0.885726f,-0.326004f), -2.972198f),
            new ArmorPlateDef("Экран", 60f, new Vector3(-0.114805f,-0.949295f,-0.292677f), -2.559705f),
            
            new ArmorPlateDef("Экран", 60f, new Vector3(0f,0f,-1f), -2.986f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.911095f,-0.410765f,-0.034307f), 1.042750f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.713178f,-0.700983f,0f), 0.415742f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.935845f,-0.352346f,0.006785f), 1.322515f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.922641f,-0.347375f,0.167523f), 1.915025f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.940056f,-0.251883f,0.229892f), 2.316966f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.253224f,0.859666f,0.443680f), 3.377097f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.128374f,-0.991726f,0f), -0.973102f),
            
            new ArmorPlateDef("Экран", 60f, new Vector3(0f,0f,1f), 4.26f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.428911f,-0.903347f,0f), -0.358835f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.576541f,-0.215112f,0.788243f), 4.027382f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.237559f,0.861205f,0.449324f), 3.376007f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.290195f,0.777781f,0.557534f), 3.815347f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.605887f,-0.160564f,0.779179f), 4.104401f),
            new ArmorPlateDef("Экран", 60f, new Vector3(0.932126f,-0.362134f,0f), 1.276769f),
            };
            // Returns the finished strip, whose 35 plates all carry the same name and 60.
            return a;
        }
    }
}
