/*
 * Builds three armor bodies for one turret: a left cheek, a right cheek and a central embrasure,
 * each as an ArmorBodyDef holding a point cloud and a list of bounding plates. Each plate pairs a
 * label and a second numeric argument with a unit normal and an offset, and the listed points sit
 * on the side of each plate where the normal dotted with the point is at most the offset. The
 * right cheek is the left cheek mirrored across x = 0, and the embrasure spans the gap between the
 * cheeks. The methods share no state and take no input; each call builds its arrays anew, so the
 * order of calls doesn't matter.
 */
using System.Numerics;
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content
{
    /// <summary>
    /// Armor body/plate point clouds for the KV-3 turret.
    /// </summary>
    public static partial class VehicleModels
    {
        /// <summary>
        /// Left cheek, with every point at negative x; Kv3KV3TurretCheekRight builds the mirror
        /// image, so any change to a point or plate here must be made, with x negated, there too.
        /// </summary>
        private static ArmorBodyDef Kv3KV3TurretCheekLeft()
        {
            // Each call allocates a new body and new arrays, so two calls never hand out the same
            // Points or Plates array and a caller may change its copy without touching later
            // results.
            var body = new ArmorBodyDef();
            // Both cheek methods set this same name, so the name alone doesn't tell the two bodies
            // apart; only the sign of the x coordinates does.
            body.Name = "Turret cheek";
            // Kind, Frame and Linked take the same values in all three methods of this file.
            body.Kind = ArmorKind.Primary;
            body.Frame = ArmorFrame.Turret;
            body.Linked = ModuleKind.None;
            // 48 points in four groups: 16 at x = -0.344 and the same 16 y/z pairs at x = -0.4,
            // then a shorter profile of 12 at x = -0.5 that ends at y 0.8834, then four corners at
            // z 1.2639 (x -0.344 or -0.53, y 0.0534 or 1.0334) that reach the embrasure's rear
            // face.
            body.Points = new Vector3[]
            {
                new Vector3(-0.344f, 0.0534f, 1.1239f),
                new Vector3(-0.344f, 0.0834f, 1.3739f),
                new Vector3(-0.344f, 0.1334f, 1.4439f),
                new Vector3(-0.344f, 0.1834f, 1.4939f),
                new Vector3(-0.344f, 0.2334f, 1.5239f),
                new Vector3(-0.344f, 0.2834f, 1.5639f),
                new Vector3(-0.344f, 0.3334f, 1.5839f),
                new Vector3(-0.344f, 0.4334f, 1.6039f),
                new Vector3(-0.344f, 0.5334f, 1.6139f),
                new Vector3(-0.344f, 0.6334f, 1.5939f),
                new Vector3(-0.344f, 0.7334f, 1.5539f),
                new Vector3(-0.344f, 0.7834f, 1.5239f),
                new Vector3(-0.344f, 0.8334f, 1.4839f),
                new Vector3(-0.344f, 0.8834f, 1.4039f),
                new Vector3(-0.344f, 0.9334f, 1.3139f),
                new Vector3(-0.344f, 0.9834f, 1.1239f),
                new Vector3(-0.4f, 0.0534f, 1.1239f),
                new Vector3(-0.4f, 0.0834f, 1.3739f),
                new Vector3(-0.4f, 0.1334f, 1.4439f),
                new Vector3(-0.4f, 0.1834f, 1.4939f),
                new Vector3(-0.4f, 0.2334f, 1.5239f),
                new Vector3(-0.4f, 0.2834f, 1.5639f),
                new Vector3(-0.4f, 0.3334f, 1.5839f),
                new Vector3(-0.4f, 0.4334f, 1.6039f),
                new Vector3(-0.4f, 0.5334f, 1.6139f),
                new Vector3(-0.4f, 0.6334f, 1.5939f),
                new Vector3(-0.4f, 0.7334f, 1.5539f),
                new Vector3(-0.4f, 0.7834f, 1.5239f),
                new Vector3(-0.4f, 0.8334f, 1.4839f),
                new Vector3(-0.4f, 0.8834f, 1.4039f),
                new Vector3(-0.4f, 0.9334f, 1.3139f),
                new Vector3(-0.4f, 0.9834f, 1.1239f),
                new Vector3(-0.5f, 0.0534f, 1.1239f),
                new Vector3(-0.5f, 0.0834f, 1.3539f),
                new Vector3(-0.5f, 0.1334f, 1.4239f),
                new Vector3(-0.5f, 0.1834f, 1.4639f),
                new Vector3(-0.5f, 0.2834f, 1.4939f),
                new Vector3(-0.5f, 0.3334f, 1.5039f),
                new Vector3(-0.5f, 0.4334f, 1.4839f),
                new Vector3(-0.5f, 0.5334f, 1.4639f),
                new Vector3(-0.5f, 0.7334f, 1.3739f),
                new Vector3(-0.5f, 0.7834f, 1.3139f),
                new Vector3(-0.5f, 0.8334f, 1.2239f),
                new Vector3(-0.5f, 0.8834f, 1.0739f),
                new Vector3(-0.344f, 0.0534f, 1.2639f),
                new Vector3(-0.344f, 1.0334f, 1.2639f),
                new Vector3(-0.53f, 0.0534f, 1.2639f),
                new Vector3(-0.53f, 1.0334f, 1.2639f)
            };
            // 41 plates. Each offset matches the normal dotted with points on that plate: the side
            // normal (-0.987763, 0, -0.155962) with the corner (-0.53, 0.0534, 1.2639) gives
            // 0.5235 - 0.1971 = 0.3264, the listed 0.326393. The plate with normal (1, 0, 0) and
            // offset -0.344 is the inner face x = -0.344; every other point has smaller x, so the
            // points lie where normal·point ≤ offset. Labels repeat across many plates, and the
            // second argument is 100 on most, 40 on some, and 130 on one.
            body.Plates = new ArmorPlateDef[]
            {
                new ArmorPlateDef("Корма башни", 100.0f, new Vector3(0f, 0.447213f, -0.894428f), -0.565458f),
                new ArmorPlateDef("Корма башни", 100.0f, new Vector3(-0.388439f, 0.692433f, -0.60799f), 0.152994f),
                new ArmorPlateDef("Борт башни", 100.0f, new Vector3(-0.987763f, 0f, -0.155962f), 0.326393f),
                new ArmorPlateDef("Борт башни", 100.0f, new Vector3(-0.977725f, -0.012621f, -0.209512f), 0.252718f),
                new ArmorPlateDef("Корма башни", 100.0f, new Vector3(-0f, -0.060132f, -0.99819f), -1.125077f),
                new ArmorPlateDef("Корма башни", 100.0f, new Vector3(0.305218f, 0f, -0.952282f), -1.175265f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0f, 0.371391f, 0.928477f), 1.715138f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0f, 0.73994f, 0.672673f), 1.614845f),
                new ArmorPlateDef("Днище башни", 40.0f, new Vector3(0f, -0.964764f, 0.263117f), 0.281035f),
                new ArmorPlateDef("Борт башни", 100.0f, new Vector3(1f, 0f, -0f), -0.344f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(-0.11547f, -0.808291f, 0.57735f), 0.771998f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0f, -0.813734f, 0.581238f), 0.730697f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(-0.339053f, 0.587693f, 0.734616f), 1.715501f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(-0.58727f, 0.416428f, 0.694047f), 1.618796f),
                new ArmorPlateDef("Борт башни", 100.0f, new Vector3(-0.771898f, 0.23611f, 0.590275f), 1.399152f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0f, -0.573462f, 0.819232f), 1.118677f),
                new ArmorPlateDef("Борт башни", 100.0f, new Vector3(-0.992278f, 0f, 0.124035f), 0.682675f),
                new ArmorPlateDef("Борт башни", 100.0f, new Vector3(-0.986457f, -0.032167f, 0.160835f), 0.724384f),
                new ArmorPlateDef("Борт башни", 100.0f, new Vector3(-0.981598f, -0.054872f, 0.182906f), 0.748492f),
                new ArmorPlateDef("Борт башни", 100.0f, new Vector3(-0.928414f, -0.232104f, 0.290129f), 0.846359f),
                new ArmorPlateDef("Борт башни", 100.0f, new Vector3(-0.681006f, -0.595879f, 0.425628f), 0.867064f),
                new ArmorPlateDef("Днище башни (по эталону)", 130.0f, new Vector3(-0.067115f, -0.939619f, 0.335578f), 0.409532f),
                new ArmorPlateDef("Борт башни", 100.0f, new Vector3(-0.826977f, 0.110264f, 0.551318f), 1.279377f),
                new ArmorPlateDef("Борт башни", 100.0f, new Vector3(-0.956249f, 0.057375f, 0.286874f), 0.928683f),
                new ArmorPlateDef("Днище башни", 40.0f, new Vector3(-0f, -1f, 0f), -0.0534f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0f, 0.514496f, 0.857493f), 1.709789f),
                new ArmorPlateDef("Борт башни", 100.0f, new Vector3(-0.837806f, 0.15869f, 0.522397f), 1.268285f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(-0.667125f, -0.074125f, 0.741249f), 1.423614f),
                new ArmorPlateDef("Крыша башни", 40.0f, new Vector3(0f, 0.941742f, -0.336336f), 0.548101f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(-0.583433f, -0.233373f, 0.77791f), 1.387698f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(-0.486664f, -0.324443f, 0.811107f), 1.371209f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(-0.238667f, -0.55689f, 0.795557f), 1.181816f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(-0.228086f, -0.608229f, 0.760286f), 1.115476f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(-0.140029f, -0.700139f, 0.700141f), 0.973546f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0f, -0.099503f, 0.995037f), 1.552815f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0f, 0.624695f, 0.780869f), 1.679352f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(-0.617214f, -0.154303f, 0.771517f), 1.417446f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0f, -0.196116f, 0.980581f), 1.487757f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0f, -0.371391f, 0.928477f), 1.346793f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0f, 0.196116f, 0.980581f), 1.687167f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0f, -0.707106f, 0.707108f), 0.926665f)
            };
            // The body is returned fully filled; nothing in this method keeps a reference to it.
            return body;
        }

        /// <summary>
        /// Mirror of Kv3KV3TurretCheekLeft across x = 0: points and plate normals have x negated,
        /// while names, tags, labels, second arguments and offsets stay the same.
        /// </summary>
        private static ArmorBodyDef Kv3KV3TurretCheekRight()
        {
            // As on the left, a fresh body and fresh arrays are built per call.
            var body = new ArmorBodyDef();
            body.Name = "Turret cheek";
            body.Kind = ArmorKind.Primary;
            body.Frame = ArmorFrame.Turret;
            body.Linked = ModuleKind.None;
            // Same 48 points in the same order as the left cheek with x negated, so index i here
            // is the mirror of index i there: (-0.344, 0.0534, 1.1239) on the left becomes (0.344,
            // 0.0534, 1.1239).
            body.Points = new Vector3[]
            {
                new Vector3(0.344f, 0.0534f, 1.1239f),
                new Vector3(0.344f, 0.0834f, 1.3739f),
                new Vector3(0.344f, 0.1334f, 1.4439f),
                new Vector3(0.344f, 0.1834f, 1.4939f),
                new Vector3(0.344f, 0.2334f, 1.5239f),
                new Vector3(0.344f, 0.2834f, 1.5639f),
                new Vector3(0.344f, 0.3334f, 1.5839f),
                new Vector3(0.344f, 0.4334f, 1.6039f),
                new Vector3(0.344f, 0.5334f, 1.6139f),
                new Vector3(0.344f, 0.6334f, 1.5939f),
                new Vector3(0.344f, 0.7334f, 1.5539f),
                new Vector3(0.344f, 0.7834f, 1.5239f),
                new Vector3(0.344f, 0.8334f, 1.4839f),
                new Vector3(0.344f, 0.8834f, 1.4039f),
                new Vector3(0.344f, 0.9334f, 1.3139f),
                new Vector3(0.344f, 0.9834f, 1.1239f),
                new Vector3(0.4f, 0.0534f, 1.1239f),
                new Vector3(0.4f, 0.0834f, 1.3739f),
                new Vector3(0.4f, 0.1334f, 1.4439f),
                new Vector3(0.4f, 0.1834f, 1.4939f),
                new Vector3(0.4f, 0.2334f, 1.5239f),
                new Vector3(0.4f, 0.2834f, 1.5639f),
                new Vector3(0.4f, 0.3334f, 1.5839f),
                new Vector3(0.4f, 0.4334f, 1.6039f),
                new Vector3(0.4f, 0.5334f, 1.6139f),
                new Vector3(0.4f, 0.6334f, 1.5939f),
                new Vector3(0.4f, 0.7334f, 1.5539f),
                new Vector3(0.4f, 0.7834f, 1.5239f),
                new Vector3(0.4f, 0.8334f, 1.4839f),
                new Vector3(0.4f, 0.8834f, 1.4039f),
                new Vector3(0.4f, 0.9334f, 1.3139f),
                new Vector3(0.4f, 0.9834f, 1.1239f),
                new Vector3(0.5f, 0.0534f, 1.1239f),
                new Vector3(0.5f, 0.0834f, 1.3539f),
                new Vector3(0.5f, 0.1334f, 1.4239f),
                new Vector3(0.5f, 0.1834f, 1.4639f),
                new Vector3(0.5f, 0.2834f, 1.4939f),
                new Vector3(0.5f, 0.3334f, 1.5039f),
                new Vector3(0.5f, 0.4334f, 1.4839f),
                new Vector3(0.5f, 0.5334f, 1.4639f),
                new Vector3(0.5f, 0.7334f, 1.3739f),
                new Vector3(0.5f, 0.7834f, 1.3139f),
                new Vector3(0.5f, 0.8334f, 1.2239f),
                new Vector3(0.5f, 0.8834f, 1.0739f),
                new Vector3(0.344f, 0.0534f, 1.2639f),
                new Vector3(0.344f, 1.0334f, 1.2639f),
                new Vector3(0.53f, 0.0534f, 1.2639f),
                new Vector3(0.53f, 1.0334f, 1.2639f)
            };
            // Same 41 plates as the left cheek, but not in the same order, so plate i here is not
            // the mirror of plate i there. Each normal has its x negated and the offset is kept,
            // which holds because negating x in both normal and point leaves their dot product
            // unchanged: normal (0.987763, 0, -0.155962) with the corner (0.53, 0.0534, 1.2639)
            // gives 0.3264, the same offset 0.326393 as the left side. The inner face becomes
            // normal (-1, 0, 0) with offset -0.344, that is -x ≤ -0.344, so x ≥ 0.344.
            body.Plates = new ArmorPlateDef[]
            {
                new ArmorPlateDef("Корма башни", 100.0f, new Vector3(0.388439f, 0.692433f, -0.60799f), 0.152994f),
                new ArmorPlateDef("Корма башни", 100.0f, new Vector3(0f, 0.447213f, -0.894428f), -0.565458f),
                new ArmorPlateDef("Корма башни", 100.0f, new Vector3(-0.305218f, 0f, -0.952282f), -1.175265f),
                new ArmorPlateDef("Корма башни", 100.0f, new Vector3(-0f, -0.060132f, -0.99819f), -1.125077f),
                new ArmorPlateDef("Борт башни", 100.0f, new Vector3(0.977725f, -0.012621f, -0.209512f), 0.252718f),
                new ArmorPlateDef("Борт башни", 100.0f, new Vector3(0.987763f, 0f, -0.155962f), 0.326393f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0.339053f, 0.587693f, 0.734616f), 1.715501f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0f, -0.707106f, 0.707108f), 0.926665f),
                new ArmorPlateDef("Борт башни", 100.0f, new Vector3(0.992278f, 0f, 0.124035f), 0.682675f),
                new ArmorPlateDef("Днище башни", 40.0f, new Vector3(0f, -1f, -0f), -0.0534f),
                new ArmorPlateDef("Борт башни", 100.0f, new Vector3(0.771898f, 0.23611f, 0.590275f), 1.399152f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0.58727f, 0.416428f, 0.694047f), 1.618796f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0f, -0.099503f, 0.995037f), 1.552815f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0f, 0.73994f, 0.672673f), 1.614845f),
                new ArmorPlateDef("Борт башни", 100.0f, new Vector3(0.956249f, 0.057375f, 0.286874f), 0.928683f),
                new ArmorPlateDef("Борт башни", 100.0f, new Vector3(-1f, 0f, -0f), -0.344f),
                new ArmorPlateDef("Днище башни", 40.0f, new Vector3(0f, -0.964764f, 0.263117f), 0.281035f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0f, 0.624695f, 0.780869f), 1.679352f),
                new ArmorPlateDef("Днище башни (по эталону)", 130.0f, new Vector3(0.067115f, -0.939619f, 0.335578f), 0.409532f),
                new ArmorPlateDef("Борт башни", 100.0f, new Vector3(0.681006f, -0.595879f, 0.425628f), 0.867064f),
                new ArmorPlateDef("Борт башни", 100.0f, new Vector3(0.928414f, -0.232104f, 0.290129f), 0.846359f),
                new ArmorPlateDef("Борт башни", 100.0f, new Vector3(0.981598f, -0.054872f, 0.182906f), 0.748492f),
                new ArmorPlateDef("Борт башни", 100.0f, new Vector3(0.986457f, -0.032167f, 0.160835f), 0.724384f),
                new ArmorPlateDef("Крыша башни", 40.0f, new Vector3(0f, 0.941742f, -0.336336f), 0.548101f),
                new ArmorPlateDef("Борт башни", 100.0f, new Vector3(0.837806f, 0.15869f, 0.522397f), 1.268285f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0.667125f, -0.074125f, 0.741249f), 1.423614f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0.11547f, -0.808291f, 0.57735f), 0.771998f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0f, -0.813734f, 0.581238f), 0.730697f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0.617214f, -0.154303f, 0.771517f), 1.417446f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0f, 0.371391f, 0.928477f), 1.715138f),
                new ArmorPlateDef("Борт башни", 100.0f, new Vector3(0.826977f, 0.110264f, 0.551318f), 1.279377f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0.140029f, -0.700139f, 0.700141f), 0.973546f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0.228086f, -0.608229f, 0.760286f), 1.115476f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0.238667f, -0.55689f, 0.795557f), 1.181816f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0.486664f, -0.324443f, 0.811107f), 1.371209f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0.583433f, -0.233373f, 0.77791f), 1.387698f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0f, 0.196116f, 0.980581f), 1.687167f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0f, -0.371391f, 0.928477f), 1.346793f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0f, -0.196116f, 0.980581f), 1.487757f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0f, 0.514496f, 0.857493f), 1.709789f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0f, -0.573462f, 0.819232f), 1.118677f)
            };
            // The returned body shares no array with the left cheek's body.
            return body;
        }

        /// <summary>
        /// Central body between the cheeks, symmetric about x = 0 in one body instead of a
        /// left/right pair. Its x range reaches ±0.352, past the cheeks' inner faces at ±0.344, so
        /// the embrasure and each cheek overlap over 0.008 in x.
        /// </summary>
        private static ArmorBodyDef Kv3KV3TurretEmbrasure()
        {
            // Built fresh per call, like the cheeks.
            var body = new ArmorBodyDef();
            // Same Kind, Frame and Linked values as the cheeks; only the name differs.
            body.Name = "Turret embrasure";
            body.Kind = ArmorKind.Primary;
            body.Frame = ArmorFrame.Turret;
            body.Linked = ModuleKind.None;
            // 30 points: a 13-point profile at x = -0.352, the same y/z profile at x = 0.352, then
            // four rear corners at z 1.2639 with y 0.0534 or 1.0684, which repeat the first and
            // last point of each profile. The top reaches y 1.0684, above the cheeks' 1.0334, and
            // the foremost point is z 1.5439 at y 0.8834.
            body.Points = new Vector3[]
            {
                new Vector3(-0.352f, 0.0534f, 1.2639f),
                new Vector3(-0.352f, 0.1834f, 1.2839f),
                new Vector3(-0.352f, 0.2334f, 1.3539f),
                new Vector3(-0.352f, 0.2834f, 1.4339f),
                new Vector3(-0.352f, 0.3834f, 1.5039f),
                new Vector3(-0.352f, 0.5334f, 1.5339f),
                new Vector3(-0.352f, 0.6834f, 1.5039f),
                new Vector3(-0.352f, 0.7834f, 1.4839f),
                new Vector3(-0.352f, 0.8834f, 1.5439f),
                new Vector3(-0.352f, 0.9334f, 1.4939f),
                new Vector3(-0.352f, 0.9834f, 1.4239f),
                new Vector3(-0.352f, 1.0334f, 1.3139f),
                new Vector3(-0.352f, 1.0684f, 1.2639f),
                new Vector3(0.352f, 0.0534f, 1.2639f),
                new Vector3(0.352f, 0.1834f, 1.2839f),
                new Vector3(0.352f, 0.2334f, 1.3539f),
                new Vector3(0.352f, 0.2834f, 1.4339f),
                new Vector3(0.352f, 0.3834f, 1.5039f),
                new Vector3(0.352f, 0.5334f, 1.5339f),
                new Vector3(0.352f, 0.6834f, 1.5039f),
                new Vector3(0.352f, 0.7834f, 1.4839f),
                new Vector3(0.352f, 0.8834f, 1.5439f),
                new Vector3(0.352f, 0.9334f, 1.4939f),
                new Vector3(0.352f, 0.9834f, 1.4239f),
                new Vector3(0.352f, 1.0334f, 1.3139f),
                new Vector3(0.352f, 1.0684f, 1.2639f),
                new Vector3(-0.352f, 0.0534f, 1.2639f),
                new Vector3(-0.352f, 1.0684f, 1.2639f),
                new Vector3(0.352f, 0.0534f, 1.2639f),
                new Vector3(0.352f, 1.0684f, 1.2639f)
            };
            // 10 plates. The pair with normals (1, 0, 0) and (-1, 0, 0), both with offset 0.352,
            // bound x to -0.352..0.352; the rear plate (0, 0, -1) with offset -1.2639 means -z ≤
            // -1.2639, so z ≥ 1.2639, the plane that also holds the cheeks' four rear corners.
            // Worked check: the first plate, normal (0, 0.707107, 0.707107), with the point y
            // 0.8834, z 1.5439 gives 0.6247 + 1.0917 = 1.7164, its offset 1.71636. The plate with
            // normal (0, 0.883116, 0.469154) passes through y 1.0684, z 1.2639: 0.9435 + 0.5930 =
            // 1.5365.
            body.Plates = new ArmorPlateDef[]
            {
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0f, 0.707107f, 0.707107f), 1.71636f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0f, -0.573463f, 0.819231f), 1.012176f),
                new ArmorPlateDef("Борт башни", 100.0f, new Vector3(1f, 0f, 0f), 0.352f),
                new ArmorPlateDef("Корма башни", 100.0f, new Vector3(0f, 0f, -1f), -1.2639f),
                new ArmorPlateDef("Крыша башни", 40.0f, new Vector3(0f, 0.883116f, 0.469154f), 1.536486f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0f, 0.813733f, 0.581239f), 1.627851f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0f, -0.196116f, 0.980581f), 1.399505f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0f, -0.594391f, 0.804176f), 0.984658f),
                new ArmorPlateDef("Борт башни", 100.0f, new Vector3(-1f, 0f, 0f), 0.352f),
                new ArmorPlateDef("Лоб башни", 100.0f, new Vector3(0f, -0.02856f, 0.999592f), 1.518041f)
            };
            // The embrasure body is returned with both arrays set, like the two cheek bodies.
            return body;
        }
    }
}
