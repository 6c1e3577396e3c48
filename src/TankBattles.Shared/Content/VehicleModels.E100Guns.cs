/*
 * Holds the E100's gun bodies as literal point and plate lists, and maps a source id string to a
 * vehicle model source. The mantlet and both barrels use the gun frame and link the Gun module.
 * Each plate is an outward normal plus an offset equal to that normal dotted with any point on its
 * face, the form Prism in VehicleModels.Bodies.cs computes. Source is the one public member here:
 * it takes an id and returns one of the static sources or null.
 */
using System.Collections.Generic;
using System.Numerics;
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content
{
    public static partial class VehicleModels
    {
        /// <summary>
        /// The mantlet is four nine-point profiles in x planes. The inner pair, at x −0.2196 and
        /// 0.3804, reaches z 0.5328, and the outer pair, at −0.4996 and 0.6604, stops at z 0.3728.
        /// All 17 plates share one name and 250. The rows match the points: normal (−1, 0, 0) with
        /// offset 0.4996 holds every point at x = −0.4996, and (0, 0, 1) with 0.5328 holds the
        /// inner profiles' front points.
        /// </summary>
        private static ArmorBodyDef E100BMantlet() => new ArmorBodyDef
        {
            Name = "Mantlet",
            Kind = ArmorKind.Spaced,
            Frame = ArmorFrame.Gun,
            Linked = ModuleKind.Gun,
            Points = new[]
            {
                new Vector3(-0.2196f, 0.559f, 0.0728f), new Vector3(-0.2196f, 0.439f, 0.0728f),
                new Vector3(-0.2196f, 0.229f, 0.2528f), new Vector3(-0.2196f, -0.276f, 0.2628f),
                new Vector3(-0.2196f, -0.276f, 0.5028f), new Vector3(-0.2196f, -0.211f, 0.5328f),
                new Vector3(-0.2196f, 0.449f, 0.5328f), new Vector3(-0.2196f, 0.484f, 0.4928f),
                new Vector3(-0.2196f, 0.499f, 0.2828f),
                new Vector3(0.3804f, 0.559f, 0.0728f), new Vector3(0.3804f, 0.439f, 0.0728f),
                new Vector3(0.3804f, 0.229f, 0.2528f), new Vector3(0.3804f, -0.276f, 0.2628f),
                new Vector3(0.3804f, -0.276f, 0.5028f), new Vector3(0.3804f, -0.211f, 0.5328f),
                new Vector3(0.3804f, 0.449f, 0.5328f), new Vector3(0.3804f, 0.484f, 0.4928f),
                new Vector3(0.3804f, 0.499f, 0.2828f),
                new Vector3(-0.4996f, 0.559f, 0.0728f), new Vector3(-0.4996f, 0.439f, 0.0728f),
                new Vector3(-0.4996f, 0.229f, 0.2528f), new Vector3(-0.4996f, -0.276f, 0.2628f),
                new Vector3(-0.4996f, -0.276f, 0.3728f), new Vector3(-0.4996f, -0.211f, 0.3728f),
                new Vector3(-0.4996f, 0.449f, 0.3728f), new Vector3(-0.4996f, 0.484f, 0.3728f),
                new Vector3(-0.4996f, 0.499f, 0.2828f),
                new Vector3(0.6604f, 0.559f, 0.0728f), new Vector3(0.6604f, 0.439f, 0.0728f),
                new Vector3(0.6604f, 0.229f, 0.2528f), new Vector3(0.6604f, -0.276f, 0.2628f),
                new Vector3(0.6604f, -0.276f, 0.3728f), new Vector3(0.6604f, -0.211f, 0.3728f),
                new Vector3(0.6604f, 0.449f, 0.3728f), new Vector3(0.6604f, 0.484f, 0.3728f),
                new Vector3(0.6604f, 0.499f, 0.2828f)
            },
            Plates = new[]
            {
                new ArmorPlateDef("Маска орудия", 250f, new Vector3(0f, -0.256821f, -0.966459f), -0.183103f),
                new ArmorPlateDef("Маска орудия", 250f, new Vector3(-0.496139f, 0f, 0.868243f), 0.571552f),
                new ArmorPlateDef("Маска орудия", 250f, new Vector3(-0f, -1f, 0f), 0.276f),
                new ArmorPlateDef("Маска орудия", 250f, new Vector3(-1f, 0f, -0f), 0.4996f),
                new ArmorPlateDef("Маска орудия", 250f, new Vector3(0f, 0.984428f, 0.175791f), 0.563092f),
                new ArmorPlateDef("Маска орудия", 250f, new Vector3(-0f, 0f, -1f), -0.0728f),
                new ArmorPlateDef("Маска орудия", 250f, new Vector3(-0.388448f, -0.38615f, 0.836658f), 0.612552f),
                new ArmorPlateDef("Маска орудия", 250f, new Vector3(-0.103387f, 0.964944f, 0.241236f), 0.608618f),
                new ArmorPlateDef("Маска орудия", 250f, new Vector3(0.496139f, 0f, 0.868243f), 0.651331f),
                new ArmorPlateDef("Маска орудия", 250f, new Vector3(-0.271606f, 0.724288f, 0.633748f), 0.722511f),
                new ArmorPlateDef("Маска орудия", 250f, new Vector3(0f, 0f, 1f), 0.5328f),
                new ArmorPlateDef("Маска орудия", 250f, new Vector3(0.388448f, -0.38615f, 0.836658f), 0.675015f),
                new ArmorPlateDef("Маска орудия", 250f, new Vector3(0f, 0.752579f, 0.658502f), 0.688758f),
                new ArmorPlateDef("Маска орудия", 250f, new Vector3(1f, 0f, 0f), 0.6604f),
                new ArmorPlateDef("Маска орудия", 250f, new Vector3(0.103387f, 0.964944f, 0.241236f), 0.625242f),
                new ArmorPlateDef("Маска орудия", 250f, new Vector3(0.271606f, 0.724288f, 0.633748f), 0.766186f),
                new ArmorPlateDef("Маска орудия", 250f, new Vector3(0f, -0.419059f, 0.907959f), 0.572182f)
            }
        };

        /// <summary>
        /// An octagonal prism along z from 0.45 to 5.9663 with 40 on every face, in the plate order
        /// Prism gives: −z cap, +z cap, then eight sides. Its axis runs through (0.08, −0.013),
        /// since x spans −0.154121 to 0.314121 and y spans −0.247122 to 0.221121. Check on the
        /// first side: circumradius 0.234121 × cos 22.5° gives apothem 0.2163, and n·centre ≈
        /// 0.0739 − 0.0050 = 0.0689, so the offset is about 0.2852, as listed.
        /// </summary>
        private static ArmorBodyDef E100KwK44Barrel() => new ArmorBodyDef
        {
            Name = "Barrel",
            Kind = ArmorKind.GunModule,
            Frame = ArmorFrame.Gun,
            Linked = ModuleKind.Gun,
            Points = new[]
            {
                new Vector3(0.245549f, 0.152549f, 0.45f), new Vector3(0.314121f, -0.013f, 0.45f),
                new Vector3(0.08f, 0.221121f, 0.45f), new Vector3(-0.085549f, 0.152549f, 0.45f),
                new Vector3(-0.154121f, -0.013f, 0.45f), new Vector3(-0.085549f, -0.178549f, 0.45f),
                new Vector3(0.08f, -0.247122f, 0.45f), new Vector3(0.245549f, -0.178549f, 0.45f),
                new Vector3(0.245549f, 0.152549f, 5.9663f), new Vector3(0.314121f, -0.013f, 5.9663f),
                new Vector3(0.08f, 0.221121f, 5.9663f), new Vector3(-0.085549f, 0.152549f, 5.9663f),
                new Vector3(-0.154121f, -0.013f, 5.9663f), new Vector3(-0.085549f, -0.178549f, 5.9663f),
                new Vector3(0.08f, -0.247122f, 5.9663f), new Vector3(0.245549f, -0.178549f, 5.9663f)
            },
            Plates = new[]
            {
                new ArmorPlateDef("Ствол", 40f, new Vector3(0f, 0f, -1f), -0.45f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(0f, 0f, 1f), 5.9663f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(0.92388f, 0.382683f, 0f), 0.285235f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(0.382683f, 0.92388f, 0f), 0.234904f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(-0.382683f, 0.92388f, 0f), 0.173675f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(-0.92388f, 0.382683f, 0f), 0.137415f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(-0.92388f, -0.382683f, 0f), 0.147364f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(-0.382683f, -0.92388f, 0f), 0.197696f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(0.382683f, -0.92388f, 0f), 0.258925f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(0.92388f, -0.382683f, 0f), 0.295185f)
            }
        };

        /// <summary>
        /// Matches E100KwK44Barrel except that the prism ends at z 4.8526, so only the far points
        /// and the +z cap offset change; the side offsets depend only on the axis position and
        /// size, which are the same.
        /// </summary>
        private static ArmorBodyDef E100KwK44L38Barrel() => new ArmorBodyDef
        {
            Name = "Barrel",
            Kind = ArmorKind.GunModule,
            Frame = ArmorFrame.Gun,
            Linked = ModuleKind.Gun,
            Points = new[]
            {
                new Vector3(0.245549f, 0.152549f, 0.45f), new Vector3(0.314121f, -0.013f, 0.45f),
                new Vector3(0.08f, 0.221121f, 0.45f), new Vector3(-0.085549f, 0.152549f, 0.45f),
                new Vector3(-0.154121f, -0.013f, 0.45f), new Vector3(-0.085549f, -0.178549f, 0.45f),
                new Vector3(0.08f, -0.247122f, 0.45f), new Vector3(0.245549f, -0.178549f, 0.45f),
                new Vector3(0.245549f, 0.152549f, 4.8526f), new Vector3(0.314121f, -0.013f, 4.8526f),
                new Vector3(0.08f, 0.221121f, 4.8526f), new Vector3(-0.085549f, 0.152549f, 4.8526f),
                new Vector3(-0.154121f, -0.013f, 4.8526f), new Vector3(-0.085549f, -0.178549f, 4.8526f),
                new Vector3(0.08f, -0.247122f, 4.8526f), new Vector3(0.245549f, -0.178549f, 4.8526f)
            },
            Plates = new[]
            {
                new ArmorPlateDef("Ствол", 40f, new Vector3(0f, 0f, -1f), -0.45f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(0f, 0f, 1f), 4.8526f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(0.92388f, 0.382683f, 0f), 0.285235f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(0.382683f, 0.92388f, 0f), 0.234904f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(-0.382683f, 0.92388f, 0f), 0.173675f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(-0.92388f, 0.382683f, 0f), 0.137415f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(-0.92388f, -0.382683f, 0f), 0.147364f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(-0.382683f, -0.92388f, 0f), 0.197696f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(0.382683f, -0.92388f, 0f), 0.258925f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(0.92388f, -0.382683f, 0f), 0.295185f)
            }
        };

        /// <summary>
        /// Picks the case by exact, case-sensitive comparison of the id, as a C# string switch
        /// does. Any other id, null included, falls to the discard and yields null, so the result
        /// can be null.
        /// </summary>
        public static VehicleModelSource Source(string id)
        {
            // Each of the twelve arms returns a static member of this partial class, so a source
            // without an arm here cannot be reached through Source.
            return id switch
            {
                "ussr:kv" => Kv,
                "germany:pz4" => Pz4,
                "ussr:is" => Is,
                "germany:tiger" => Tiger,
                "ussr:kv3" => Kv3,
                "ussr:is3" => Is3,
                "ussr:is4" => Is4,
                "ussr:is7" => Is7,
                "germany:vk3601h" => Vk3601h,
                "germany:tiger2" => Tiger2,
                "germany:e75" => E75,
                "germany:e100" => E100,
                _ => null
            };
        }
    }
}
