/*
 * Builds three armour bodies for the Kv3KV220 vehicle model from literal geometry: a turret cheek
 * lying wholly at positive x, a turret embrasure spanning both sides, and a gun mantlet. Each
 * method creates a new ArmorBodyDef, sets its name, kind, frame and linked module, fills a point
 * array and a plate array, and returns the body. The methods read no shared state, so they can be
 * called in any order. Each plate gives a label, a number that is 100 or 40 here, a unit-length
 * normal and an offset. For the faces worked through below, the offset equals the normal's dot
 * product with the points on that face, and the rest of the body gives a smaller product, so those
 * normals face outward.
 */
using System.Numerics;
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content
{
    public static partial class VehicleModels
    {
        /// <summary>
        /// Returns the cheek as 52 points and 46 plates. Both arrays are literal data, so reshaping
        /// the cheek means editing points and plates together: a plate whose offset no longer
        /// matches its points no longer lies on the surface they describe.
        /// </summary>
        private static ArmorBodyDef Kv3KV220TurretCheekRight()
        {
            // Each call builds a fresh body and fresh arrays, so a caller that edits one result
            // does not change what a later call returns.
            ArmorBodyDef body = new ArmorBodyDef();
            body.Name = "Turret cheek";
            // Primary kind, Turret frame and no linked module are shared with the embrasure below;
            // the mantlet uses Spaced, Gun and ModuleKind.Gun instead.
            body.Kind = ArmorKind.Primary;
            body.Frame = ArmorFrame.Turret;
            body.Linked = ModuleKind.None;
            // The points are three profiles of one curved front taken at x = 0.37, 0.4 and 0.5,
            // followed by four rear corners. The first two profiles match point for point with 17
            // points each; the x = 0.5 profile has 14 and sits further back, cresting at z 1.4639
            // against 1.5439, so the front narrows as x grows. The last four points, at x 0.37 or
            // 0.53 and y 0.1334 or 1.0434, all have z = 0.9839 and close the back of the shape.
            body.Points = new Vector3[]
            {
                new Vector3(0.37f, 0.1534f, 1.1239f),
                new Vector3(0.37f, 0.1834f, 1.2339f),
                new Vector3(0.37f, 0.2334f, 1.3439f),
                new Vector3(0.37f, 0.2834f, 1.4139f),
                new Vector3(0.37f, 0.3334f, 1.4539f),
                new Vector3(0.37f, 0.3834f, 1.4839f),
                new Vector3(0.37f, 0.4334f, 1.5139f),
                new Vector3(0.37f, 0.5334f, 1.5339f),
                new Vector3(0.37f, 0.5834f, 1.5439f),
                new Vector3(0.37f, 0.6334f, 1.5339f),
                new Vector3(0.37f, 0.7334f, 1.5139f),
                new Vector3(0.37f, 0.7834f, 1.4939f),
                new Vector3(0.37f, 0.8334f, 1.4539f),
                new Vector3(0.37f, 0.8834f, 1.4239f),
                new Vector3(0.37f, 0.9334f, 1.3539f),
                new Vector3(0.37f, 0.9834f, 1.2739f),
                new Vector3(0.37f, 1.0334f, 1.0739f),
                new Vector3(0.4f, 0.1534f, 1.1239f),
                new Vector3(0.4f, 0.1834f, 1.2339f),
                new Vector3(0.4f, 0.2334f, 1.3439f),
                new Vector3(0.4f, 0.2834f, 1.4139f),
                new Vector3(0.4f, 0.3334f, 1.4539f),
                new Vector3(0.4f, 0.3834f, 1.4839f),
                new Vector3(0.4f, 0.4334f, 1.5139f),
                new Vector3(0.4f, 0.5334f, 1.5339f),
                new Vector3(0.4f, 0.5834f, 1.5439f),
                new Vector3(0.4f, 0.6334f, 1.5339f),
                new Vector3(0.4f, 0.7334f, 1.5139f),
                new Vector3(0.4f, 0.7834f, 1.4939f),
                new Vector3(0.4f, 0.8334f, 1.4539f),
                new Vector3(0.4f, 0.8834f, 1.4239f),
                new Vector3(0.4f, 0.9334f, 1.3539f),
                new Vector3(0.4f, 0.9834f, 1.2739f),
                new Vector3(0.4f, 1.0334f, 1.0739f),
                new Vector3(0.5f, 0.1834f, 1.0439f),
                new Vector3(0.5f, 0.2334f, 1.1439f),
                new Vector3(0.5f, 0.2834f, 1.2839f),
                new Vector3(0.5f, 0.3334f, 1.3639f),
                new Vector3(0.5f, 0.3834f, 1.3939f),
                new Vector3(0.5f, 0.4334f, 1.4339f),
                new Vector3(0.5f, 0.5334f, 1.4539f),
                new Vector3(0.5f, 0.6334f, 1.4639f),
                new Vector3(0.5f, 0.7334f, 1.4439f),
                new Vector3(0.5f, 0.7834f, 1.4139f),
                new Vector3(0.5f, 0.8334f, 1.3739f),
                new Vector3(0.5f, 0.8834f, 1.3239f),
                new Vector3(0.5f, 0.9334f, 1.2439f),
                new Vector3(0.5f, 0.9834f, 1.0439f),
                new Vector3(0.37f, 0.1334f, 0.9839f),
                new Vector3(0.37f, 1.0434f, 0.9839f),
                new Vector3(0.53f, 0.1334f, 0.9839f),
                new Vector3(0.53f, 1.0434f, 0.9839f)
            };
            // Worked example: the front plate with normal (0, 0.196116, 0.980581) and offset
            // 1.628333 passes through the profile points (y 0.5834, z 1.5439) and (y 0.6334, z
            // 1.5339), since 0.196116 × 0.5834 + 0.980581 × 1.5439 ≈ 1.628333 and the second pair
            // gives the same. The rear plate (0, 0, -1) with -0.9839 matches the four corners at z
            // 0.9839, and the side plate (-1, 0, 0) with -0.37 matches the inner face at x 0.37,
            // whose points give -0.37. The outer side plate (0.998053, 0, 0.062378) with 0.590342
            // reaches the corner at x 0.53, z 0.9839.
            body.Plates = new ArmorPlateDef[]
            {
                new ArmorPlateDef("Борт башни", 100f, new Vector3(0.503656f, 0.732589f, 0.457869f), 1.50517f),
                new ArmorPlateDef("Лоб башни", 100f, new Vector3(0.565916f, 0.16169f, 0.808452f), 1.568866f),
                new ArmorPlateDef("Лоб башни", 100f, new Vector3(0.617213f, -0.154303f, 0.771517f), 1.348009f),
                new ArmorPlateDef("Лоб башни", 100f, new Vector3(0f, 0.847997f, 0.53f), 1.509088f),
                new ArmorPlateDef("Лоб башни", 100f, new Vector3(0f, 0.371391f, 0.928477f), 1.677999f),
                new ArmorPlateDef("Корма башни", 100f, new Vector3(-0f, 0f, -1f), -0.9839f),
                new ArmorPlateDef("Борт башни", 100f, new Vector3(-1f, 0f, -0f), -0.37f),
                new ArmorPlateDef("Лоб башни", 100f, new Vector3(0f, -0.624696f, 0.780868f), 0.92703f),
                new ArmorPlateDef("Днище башни (по эталону)", 100f, new Vector3(0.133719f, -0.9561f, 0.260754f), 0.199883f),
                new ArmorPlateDef("Борт башни", 100f, new Vector3(0.407045f, -0.831536f, 0.377971f), 0.476692f),
                new ArmorPlateDef("Борт башни", 100f, new Vector3(0.592009f, -0.695609f, 0.407006f), 0.621423f),
                new ArmorPlateDef("Борт башни", 100f, new Vector3(0.72739f, -0.581918f, 0.363698f), 0.665731f),
                new ArmorPlateDef("Борт башни", 100f, new Vector3(0.988559f, -0.086499f, 0.12357f), 0.633977f),
                new ArmorPlateDef("Борт башни", 100f, new Vector3(0.996937f, -0.015338f, 0.076687f), 0.601783f),
                new ArmorPlateDef("Борт башни", 100f, new Vector3(0.997551f, -0.00696f, 0.069597f), 0.59625f),
                new ArmorPlateDef("Борт башни", 100f, new Vector3(0.998053f, -0f, 0.062378f), 0.590342f),
                new ArmorPlateDef("Лоб башни", 100f, new Vector3(0f, -0.813733f, 0.581239f), 0.591202f),
                new ArmorPlateDef("Борт башни", 100f, new Vector3(0.572077f, -0.667423f, 0.476732f), 0.713735f),
                new ArmorPlateDef("Борт башни", 100f, new Vector3(0.59588f, -0.681005f, 0.425628f), 0.651406f),
                new ArmorPlateDef("Лоб башни", 100f, new Vector3(0f, -0.196116f, 0.980581f), 1.399505f),
                new ArmorPlateDef("Лоб башни", 100f, new Vector3(0.593443f, -0.461566f, 0.65938f), 1.042164f),
                new ArmorPlateDef("Лоб башни", 100f, new Vector3(0.574989f, -0.511102f, 0.638876f), 0.988456f),
                new ArmorPlateDef("Лоб башни", 100f, new Vector3(0.565686f, -0.424264f, 0.707107f), 1.112887f),
                new ArmorPlateDef("Лоб башни", 100f, new Vector3(0.645776f, -0.075974f, 0.759737f), 1.386946f),
                new ArmorPlateDef("Борт башни", 100f, new Vector3(0.997059f, 0.015031f, 0.075155f), 0.618069f),
                new ArmorPlateDef("Борт башни", 100f, new Vector3(0.991947f, 0.065165f, 0.108607f), 0.700583f),
                new ArmorPlateDef("Борт башни", 100f, new Vector3(0.985354f, 0.106525f, 0.133156f), 0.764397f),
                new ArmorPlateDef("Борт башни", 100f, new Vector3(0.973329f, 0.162221f, 0.162221f), 0.844735f),
                new ArmorPlateDef("Борт башни", 100f, new Vector3(0.829287f, 0.473881f, 0.296175f), 1.225377f),
                new ArmorPlateDef("Борт башни", 100f, new Vector3(0.502564f, 0.773884f, 0.385401f), 1.453025f),
                new ArmorPlateDef("Крыша башни (по эталону)", 100f, new Vector3(0.09288f, 0.965949f, 0.241487f), 1.294697f),
                new ArmorPlateDef("Крыша башни", 40f, new Vector3(0f, 0.993884f, 0.110431f), 1.145672f),
                new ArmorPlateDef("Лоб башни", 100f, new Vector3(0f, 0.573463f, 0.819232f), 1.673101f),
                new ArmorPlateDef("Лоб башни", 100f, new Vector3(0f, 0.196116f, 0.980581f), 1.628333f),
                new ArmorPlateDef("Лоб башни", 100f, new Vector3(0f, 0.813734f, 0.581238f), 1.546477f),
                new ArmorPlateDef("Лоб башни", 100f, new Vector3(0.544949f, 0.3114f, 0.778499f), 1.62493f),
                new ArmorPlateDef("Лоб башни", 100f, new Vector3(0.565685f, 0.424265f, 0.707106f), 1.614989f),
                new ArmorPlateDef("Лоб башни", 100f, new Vector3(0.548151f, 0.479633f, 0.685188f), 1.618608f),
                new ArmorPlateDef("Лоб башни", 100f, new Vector3(0.574989f, 0.511101f, 0.638877f), 1.591199f),
                new ArmorPlateDef("Лоб башни", 100f, new Vector3(0.57735f, 0.57735f, 0.57735f), 1.563061f),
                new ArmorPlateDef("Лоб башни", 100f, new Vector3(0.502519f, 0.703527f, 0.502519f), 1.53804f),
                new ArmorPlateDef("Днище башни", 40f, new Vector3(0f, -0.910367f, 0.413803f), 0.34363f),
                new ArmorPlateDef("Днище башни (по эталону)", 100f, new Vector3(0f, -0.989949f, 0.141422f), 0.007086f),
                new ArmorPlateDef("Крыша башни", 40f, new Vector3(0f, 0.970143f, 0.242535f), 1.263004f),
                new ArmorPlateDef("Днище башни", 40f, new Vector3(0f, -0.964764f, 0.263117f), 0.147723f),
                new ArmorPlateDef("Лоб башни", 100f, new Vector3(0f, -0.514496f, 0.857493f), 1.075176f)
            };
            // The caller receives the body with both arrays filled; nothing here checks that the
            // plates close the point set.
            return body;
        }

        /// <summary>
        /// Returns the embrasure as 32 points and 12 plates, mirrored across x = 0 so one profile
        /// serves both sides.
        /// </summary>
        private static ArmorBodyDef Kv3KV220TurretEmbrasure()
        {
            ArmorBodyDef body = new ArmorBodyDef();
            body.Name = "Turret embrasure";
            body.Kind = ArmorKind.Primary;
            body.Frame = ArmorFrame.Turret;
            body.Linked = ModuleKind.None;
            // One profile of 14 points is listed at x = -0.378 and again at x = 0.378 with the
            // same y and z. Its z dips to 1.3239 at y 0.8334 before rising to 1.4539, so the front
            // is not a single smooth curve. The last four points are the rear corners at z 0.9839,
            // the same rear depth as the cheek.
            body.Points = new Vector3[]
            {
                new Vector3(-0.378f, 0.1334f, 0.9839f),
                new Vector3(-0.378f, 0.2534f, 1.0239f),
                new Vector3(-0.378f, 0.2834f, 1.1739f),
                new Vector3(-0.378f, 0.3334f, 1.2939f),
                new Vector3(-0.378f, 0.4334f, 1.3739f),
                new Vector3(-0.378f, 0.5834f, 1.4339f),
                new Vector3(-0.378f, 0.7334f, 1.4039f),
                new Vector3(-0.378f, 0.8334f, 1.3239f),
                new Vector3(-0.378f, 0.8834f, 1.4539f),
                new Vector3(-0.378f, 0.9334f, 1.4539f),
                new Vector3(-0.378f, 0.9834f, 1.4039f),
                new Vector3(-0.378f, 1.0334f, 1.3039f),
                new Vector3(-0.378f, 1.0434f, 1.1739f),
                new Vector3(-0.378f, 1.0434f, 0.9839f),
                new Vector3(0.378f, 0.1334f, 0.9839f),
                new Vector3(0.378f, 0.2534f, 1.0239f),
                new Vector3(0.378f, 0.2834f, 1.1739f),
                new Vector3(0.378f, 0.3334f, 1.2939f),
                new Vector3(0.378f, 0.4334f, 1.3739f),
                new Vector3(0.378f, 0.5834f, 1.4339f),
                new Vector3(0.378f, 0.7334f, 1.4039f),
                new Vector3(0.378f, 0.8334f, 1.3239f),
                new Vector3(0.378f, 0.8834f, 1.4539f),
                new Vector3(0.378f, 0.9334f, 1.4539f),
                new Vector3(0.378f, 0.9834f, 1.4039f),
                new Vector3(0.378f, 1.0334f, 1.3039f),
                new Vector3(0.378f, 1.0434f, 1.1739f),
                new Vector3(0.378f, 1.0434f, 0.9839f),
                new Vector3(-0.378f, 0.1334f, 0.9839f),
                new Vector3(-0.378f, 1.0434f, 0.9839f),
                new Vector3(0.378f, 0.1334f, 0.9839f),
                new Vector3(0.378f, 1.0434f, 0.9839f)
            };
            // Worked example: the plate (0, 0.707106, 0.707108) with 1.688076 is the 45-degree
            // chamfer between the points (y 0.9334, z 1.4539) and (y 0.9834, z 1.4039); both give
            // about 1.68808. The side plates use normal (1, 0, 0) and (-1, 0, 0) with offset 0.378
            // each, matching x = 0.378 and x = -0.378 because -1 × -0.378 = 0.378. The plate (0,
            // -0.066519, 0.997785) with 1.391917 passes through (y 0.5834, z 1.4339).
            body.Plates = new ArmorPlateDef[]
            {
                new ArmorPlateDef("Лоб башни", 100f, new Vector3(0f, -0.624696f, 0.780868f), 0.802092f),
                new ArmorPlateDef("Лоб башни", 100f, new Vector3(0f, -0.066519f, 0.997785f), 1.391917f),
                new ArmorPlateDef("Крыша башни", 40f, new Vector3(0f, 0.894427f, 0.447213f), 1.507423f),
                new ArmorPlateDef("Борт башни", 100f, new Vector3(1f, 0f, -0f), 0.378f),
                new ArmorPlateDef("Корма башни", 100f, new Vector3(0f, 0f, -1f), -0.9839f),
                new ArmorPlateDef("Лоб башни", 100f, new Vector3(0f, -0f, 1f), 1.4539f),
                new ArmorPlateDef("Борт башни", 100f, new Vector3(-1f, 0f, -0f), 0.378f),
                new ArmorPlateDef("Лоб башни", 100f, new Vector3(0f, 0.707106f, 0.707108f), 1.688076f),
                new ArmorPlateDef("Крыша башни", 40f, new Vector3(0f, 0.997055f, 0.076696f), 1.13036f),
                new ArmorPlateDef("Крыша башни", 40f, new Vector3(-0f, 1f, 0f), 1.0434f),
                new ArmorPlateDef("Лоб башни", 100f, new Vector3(0f, -0.840297f, 0.542127f), 0.421303f),
                new ArmorPlateDef("Лоб башни", 100f, new Vector3(0f, -0.37139f, 0.928477f), 1.114674f)
            };
            // The embrasure is returned as a separate body from the cheek, so each can be changed
            // without touching the other's arrays.
            return body;
        }

        /// <summary>
        /// Returns the mantlet as 52 points and 38 plates, attached to the gun rather than the
        /// turret.
        /// </summary>
        private static ArmorBodyDef Kv3KV220Mantlet()
        {
            ArmorBodyDef body = new ArmorBodyDef();
            body.Name = "Mantlet";
            // Spaced kind, Gun frame and a Gun link set the mantlet apart from the two turret
            // bodies, which use Primary, Turret and None.
            body.Kind = ArmorKind.Spaced;
            body.Frame = ArmorFrame.Gun;
            body.Linked = ModuleKind.Gun;
            // The points form an inner profile at x = ±0.308 and an outer profile at x = ±0.368
            // across the same 12 y levels; the outer z values are 0.015 smaller, e.g. 0.4752
            // against 0.4602 at y -0.05. Four back corners at z 0.1132 close the shape. The
            // coordinates span y -0.395 to 0.354 and z 0.1132 to 0.4752, near zero, unlike the
            // turret bodies, whose y runs about 0.13 to 1.04.
            body.Points = new Vector3[]
            {
                new Vector3(-0.308f, -0.395f, 0.2532f),
                new Vector3(0.308f, -0.395f, 0.2532f),
                new Vector3(-0.308f, -0.37f, 0.3112f),
                new Vector3(0.308f, -0.37f, 0.3112f),
                new Vector3(-0.308f, -0.33f, 0.3882f),
                new Vector3(0.308f, -0.33f, 0.3882f),
                new Vector3(-0.308f, -0.29f, 0.4392f),
                new Vector3(0.308f, -0.29f, 0.4392f),
                new Vector3(-0.308f, -0.25f, 0.4592f),
                new Vector3(0.308f, -0.25f, 0.4592f),
                new Vector3(-0.308f, -0.21f, 0.4692f),
                new Vector3(0.308f, -0.21f, 0.4692f),
                new Vector3(-0.308f, -0.05f, 0.4752f),
                new Vector3(0.308f, -0.05f, 0.4752f),
                new Vector3(-0.308f, 0.07f, 0.4642f),
                new Vector3(0.308f, 0.07f, 0.4642f),
                new Vector3(-0.308f, 0.15f, 0.4482f),
                new Vector3(0.308f, 0.15f, 0.4482f),
                new Vector3(-0.308f, 0.19f, 0.4352f),
                new Vector3(0.308f, 0.19f, 0.4352f),
                new Vector3(-0.308f, 0.31f, 0.3472f),
                new Vector3(0.308f, 0.31f, 0.3472f),
                new Vector3(-0.308f, 0.354f, 0.3082f),
                new Vector3(0.308f, 0.354f, 0.3082f),
                new Vector3(-0.368f, -0.395f, 0.2382f),
                new Vector3(0.368f, -0.395f, 0.2382f),
                new Vector3(-0.368f, -0.37f, 0.2962f),
                new Vector3(0.368f, -0.37f, 0.2962f),
                new Vector3(-0.368f, -0.33f, 0.3732f),
                new Vector3(0.368f, -0.33f, 0.3732f),
                new Vector3(-0.368f, -0.29f, 0.4242f),
                new Vector3(0.368f, -0.29f, 0.4242f),
                new Vector3(-0.368f, -0.25f, 0.4442f),
                new Vector3(0.368f, -0.25f, 0.4442f),
                new Vector3(-0.368f, -0.21f, 0.4542f),
                new Vector3(0.368f, -0.21f, 0.4542f),
                new Vector3(-0.368f, -0.05f, 0.4602f),
                new Vector3(0.368f, -0.05f, 0.4602f),
                new Vector3(-0.368f, 0.07f, 0.4492f),
                new Vector3(0.368f, 0.07f, 0.4492f),
                new Vector3(-0.368f, 0.15f, 0.4332f),
                new Vector3(0.368f, 0.15f, 0.4332f),
                new Vector3(-0.368f, 0.19f, 0.4202f),
                new Vector3(0.368f, 0.19f, 0.4202f),
                new Vector3(-0.368f, 0.31f, 0.3322f),
                new Vector3(0.368f, 0.31f, 0.3322f),
                new Vector3(-0.368f, 0.354f, 0.2932f),
                new Vector3(0.368f, 0.354f, 0.2932f),
                new Vector3(-0.368f, -0.395f, 0.1132f),
                new Vector3(-0.368f, 0.354f, 0.1132f),
                new Vector3(0.368f, -0.395f, 0.1132f),
                new Vector3(0.368f, 0.354f, 0.1132f)
            };
            // Worked example: the first plate (0, -0.037474, 0.999298) with 0.47674 passes through
            // (0.308, -0.05, 0.4752), as -0.037474 × -0.05 + 0.999298 × 0.4752 ≈ 0.47674. The
            // nearby point (0.308, 0.07, 0.4642) gives about 0.46125, below the offset, so it lies
            // inside. Many plates come in pairs that differ only in the sign of the normal's x,
            // such as ±0.238095 with 0.528762, keeping the mantlet symmetric. Every mantlet plate
            // takes 100.
            body.Plates = new ArmorPlateDef[]
            {
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0f, -0.037474f, 0.999298f), 0.47674f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0f, 0f, -1f), -0.1132f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.238095f, 0.190476f, 0.952381f), 0.528762f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.231311f, 0.300703f, 0.925242f), 0.531043f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0f, -0.786853f, 0.617141f), 0.499236f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0f, -0.918324f, 0.395829f), 0.462962f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0f, -1f, 0f), 0.395f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.242375f, -0.036357f, 0.969501f), 0.537176f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0f, 0.196116f, 0.980581f), 0.468914f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.114489f, -0.881571f, 0.457958f), 0.50396f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.152481f, -0.777652f, 0.609924f), 0.540362f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-1f, 0f, -0f), 0.368f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0f, 0.091284f, 0.995825f), 0.468652f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.235702f, -0.235702f, 0.942809f), 0.56446f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.183896f, 0.651994f, 0.735585f), 0.514154f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0f, -0.242536f, 0.970143f), 0.506123f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.238095f, 0.190476f, 0.952381f), 0.528762f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0f, 1f, 0f), 0.354f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(1f, 0f, -0f), 0.368f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.197626f, 0.579701f, 0.7905f), 0.515038f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.231311f, 0.300703f, 0.925242f), 0.531043f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.098476f, -0.913861f, 0.393905f), 0.491042f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.114489f, -0.881571f, 0.457958f), 0.50396f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.152481f, -0.777652f, 0.609924f), 0.540362f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0f, 0.309084f, 0.951035f), 0.472616f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.197626f, 0.579701f, 0.7905f), 0.515038f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.183896f, 0.651994f, 0.735585f), 0.514153f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.098476f, -0.913861f, 0.393905f), 0.491042f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0f, -0.887406f, 0.460989f), 0.4718f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0f, -0.447214f, 0.894427f), 0.522524f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.218218f, -0.436436f, 0.872872f), 0.577143f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.218218f, -0.436436f, 0.872872f), 0.577143f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.241582f, 0.088581f, 0.966329f), 0.529178f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.242375f, -0.036357f, 0.969501f), 0.537176f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0f, 0.663307f, 0.748348f), 0.465451f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.235702f, -0.235702f, 0.942809f), 0.56446f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.241582f, 0.088581f, 0.966329f), 0.529178f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0f, 0.591364f, 0.806405f), 0.463307f)
            };
            // The mantlet's points and plates are fixed literals, so changing its width or depth
            // means recomputing the offsets of the plates that touch the moved points.
            return body;
        }
    }
}
