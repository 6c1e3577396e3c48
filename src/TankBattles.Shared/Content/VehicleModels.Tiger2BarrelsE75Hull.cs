/*
 * Builds armor geometry as static factories on a partial class: two gun barrels, a lower and an
 * upper hull, a pair of tracks, a turret and a cupola. Each factory allocates a new ArmorBodyDef
 * and new arrays on every call, so a caller can change the result without affecting later calls.
 * Each body gets a kind, a frame and a linked module, then a vertex list and a list of plates. A
 * plate is a label, a number, a unit normal pointing out of the body, and an offset such that
 * points on that face satisfy dot(normal, point) = offset. The upper hull and the turret also
 * carry patches: polygons lying on one of the body's plate planes that give that region its own
 * label and number.
 */
using System.Numerics;
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content
{
    // Bundled armor layouts.
    public static partial class VehicleModels
    {
        /// <summary>
        /// Octagonal prism for a barrel running along +z from 0.25 to 5.16, with its axis at x =
        /// -0.012, y = -0.025 rather than at the origin. Because of that offset the eight side
        /// plates have different offsets, each equal to dot(normal, axis) + apothem. For normal
        /// (0.92388, 0.382683, 0): -0.011087 - 0.009567 + 0.2037 = 0.18305, matching 0.183046,
        /// where 0.2037 is the vertex radius 0.220483 times cos 22.5°.
        /// </summary>
        private static ArmorBodyDef Tiger2KwK45HBarrel()
        {
            var d = new ArmorBodyDef();
            d.Name = "Barrel";
            // Kind, frame and link are set as one group; every barrel in this file uses the gun
            // values for all three.
            d.Kind = ArmorKind.GunModule;
            d.Frame = ArmorFrame.Gun;
            d.Linked = ModuleKind.Gun;
            // Vertices i and i + 8 share x and y: the first eight form the octagon at the near end
            // (z = 0.25) and the last eight the same octagon at the far end (z = 5.16). The
            // octagon vertices are not listed in angular order.
            d.Points = new[]
            {
                new Vector3(0.1439050f, 0.1309050f, 0.25f),
                new Vector3(0.208483f, -0.025f, 0.25f),
                new Vector3(-0.012f, 0.195483f, 0.25f),
                new Vector3(-0.1679050f, 0.1309050f, 0.25f),
                new Vector3(-0.232483f, -0.025f, 0.25f),
                new Vector3(-0.1679050f, -0.180906f, 0.25f),
                new Vector3(-0.012f, -0.245483f, 0.25f),
                new Vector3(0.1439050f, -0.180906f, 0.25f),
                new Vector3(0.1439050f, 0.1309050f, 5.16f),
                new Vector3(0.208483f, -0.025f, 5.16f),
                new Vector3(-0.012f, 0.195483f, 5.16f),
                new Vector3(-0.1679050f, 0.1309050f, 5.16f),
                new Vector3(-0.232483f, -0.025f, 5.16f),
                new Vector3(-0.1679050f, -0.180906f, 5.16f),
                new Vector3(-0.012f, -0.245483f, 5.16f),
                new Vector3(0.1439050f, -0.180906f, 5.16f)
            };
            // Ten planes, all with the same label and the number 40. The two end caps come first:
            // the normals (0, 0, -1) and (0, 0, 1) dotted with the end z values give -0.25 and
            // 5.16. The eight sides follow, with normals at 22.5° to 337.5° in 45° steps in the xy
            // plane.
            d.Plates = new[]
            {
                new ArmorPlateDef("Ствол", 40f, new Vector3(0f, 0f, -1f), -0.25f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(0f, 0f, 1f), 5.16f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(0.92388f, 0.382683f, 0f), 0.183046f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(0.382683f, 0.92388f, 0f), 0.176011f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(-0.382683f, 0.92388f, 0f), 0.185195f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(-0.92388f, 0.382683f, 0f), 0.205219f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(-0.92388f, -0.382683f, 0f), 0.224354f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(-0.382683f, -0.92388f, 0f), 0.231389f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(0.382683f, -0.92388f, 0f), 0.222205f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(0.92388f, -0.382683f, 0f), 0.202181f)
            };
            return d;
        }

        /// <summary>
        /// Same construction as the previous barrel with a wider ring and a longer body: same axis
        /// at (-0.012, -0.025), vertex radius 0.24435, far end at 6.4448. Each side offset is
        /// 0.02205 larger than in the previous barrel, e.g. 0.183046 → 0.205096. That equals the
        /// apothem difference 0.24435·cos 22.5° − 0.220483·cos 22.5°.
        /// </summary>
        private static ArmorBodyDef Tiger2KwK46HBarrel()
        {
            var d = new ArmorBodyDef();
            d.Name = "Barrel";
            d.Kind = ArmorKind.GunModule;
            d.Frame = ArmorFrame.Gun;
            d.Linked = ModuleKind.Gun;
            // Near ring at z = 0.25, far ring at z = 6.4448. The far cap plate below repeats
            // 6.4448, so keep the two equal when changing the length.
            d.Points = new[]
            {
                new Vector3(0.160782f, 0.147781f, 0.25f),
                new Vector3(0.23235f, -0.025f, 0.25f),
                new Vector3(-0.012f, 0.21935f, 0.25f),
                new Vector3(-0.184782f, 0.147781f, 0.25f),
                new Vector3(-0.25635f, -0.025f, 0.25f),
                new Vector3(-0.184782f, -0.197782f, 0.25f),
                new Vector3(-0.012f, -0.26935f, 0.25f),
                new Vector3(0.160782f, -0.197782f, 0.25f),
                new Vector3(0.160782f, 0.147781f, 6.4448f),
                new Vector3(0.23235f, -0.025f, 6.4448f),
                new Vector3(-0.012f, 0.21935f, 6.4448f),
                new Vector3(-0.184782f, 0.147781f, 6.4448f),
                new Vector3(-0.25635f, -0.025f, 6.4448f),
                new Vector3(-0.184782f, -0.197782f, 6.4448f),
                new Vector3(-0.012f, -0.26935f, 6.4448f),
                new Vector3(0.160782f, -0.197782f, 6.4448f)
            };
            // Side offsets follow the dot(normal, axis) + apothem rule. Moving the axis or
            // resizing the ring means recomputing all eight offsets together with the sixteen
            // points.
            d.Plates = new[]
            {
                new ArmorPlateDef("Ствол", 40f, new Vector3(0f, 0f, -1f), -0.25f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(0f, 0f, 1f), 6.4448f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(0.92388f, 0.382683f, 0f), 0.205096f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(0.382683f, 0.92388f, 0f), 0.198061f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(-0.382683f, 0.92388f, 0f), 0.207245f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(-0.92388f, 0.382683f, 0f), 0.227269f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(-0.92388f, -0.382683f, 0f), 0.246404f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(-0.382683f, -0.92388f, 0f), 0.253439f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(0.382683f, -0.92388f, 0f), 0.244255f),
                new ArmorPlateDef("Ствол", 40f, new Vector3(0.92388f, -0.382683f, 0f), 0.224231f)
            };
            return d;
        }

        /// <summary>
        /// Lower hull prism extruded across x between flat sides at x = ±0.944. The five points on
        /// each side trace one profile in the y–z plane. The five profile edges give the bottom,
        /// the tilted inner roof, two front plates and the rear plate.
        /// </summary>
        private static ArmorBodyDef E75HullLower()
        {
            var d = new ArmorBodyDef();
            d.Name = "Hull lower";
            // A primary body with no linked module, unlike the barrels and tracks.
            d.Kind = ArmorKind.Primary;
            d.Frame = ArmorFrame.Hull;
            d.Linked = ModuleKind.None;
            // Points 0–4 are at x = 0.944 and points 5–9 repeat them at x = -0.944 in the same
            // order. In y–z the profile has the bottom edge at y = 0.5615 from z = -2.8656 to
            // 2.4527, the roof edge from (1.508882, 2.964041) to (1.229865, -3.236337), and the
            // front tip at (1.252631, 3.454228).
            d.Points = new[]
            {
                new Vector3(0.944f, 0.5615f, 2.4527f),
                new Vector3(0.944f, 0.5615f, -2.8656f),
                new Vector3(0.944f, 1.508882f, 2.964041f),
                new Vector3(0.944f, 1.229865f, -3.236337f),
                new Vector3(0.944f, 1.252631f, 3.454228f),
                new Vector3(-0.944f, 0.5615f, 2.4527f),
                new Vector3(-0.944f, 0.5615f, -2.8656f),
                new Vector3(-0.944f, 1.508882f, 2.964041f),
                new Vector3(-0.944f, 1.229865f, -3.236337f),
                new Vector3(-0.944f, 1.252631f, 3.454228f)
            };
            // Both side plates use offset +0.944, since dot((-1, 0, 0), (-0.944, y, z)) is also
            // 0.944. At the tip point the normal (0, 0.886212, 0.463279) gives 0.886212·1.252631 +
            // 0.463279·3.454228 = 1.11009 + 1.60027 = 2.71036. The inner roof is tilted because
            // its two roof points differ in height. Its normal is the exact negation of the upper
            // hull's bottom normal.
            d.Plates = new[]
            {
                new ArmorPlateDef("Борт за гусеницей", 120f, new Vector3(1f, 0f, 0f), 0.944f),
                new ArmorPlateDef("Борт за гусеницей", 120f, new Vector3(-1f, 0f, 0f), 0.944f),
                new ArmorPlateDef("Днище", 30f, new Vector3(0f, -1f, 0f), -0.5615f),
                new ArmorPlateDef("Крыша (внутр.)", 30f, new Vector3(-0f, 0.998989f, -0.044955f), 1.374109f),
                new ArmorPlateDef("Нижний лобовой", 120f, new Vector3(-0f, -0.823051f, 0.567968f), 0.930912f),
                new ArmorPlateDef("Верхний лобовой", 160f, new Vector3(-0f, 0.886212f, 0.463279f), 2.710368f),
                new ArmorPlateDef("Корма", 120f, new Vector3(0f, -0.485066f, -0.874478f), 2.233538f)
            };
            return d;
        }

        /// <summary>
        /// Upper hull whose side plates lean inward: x is ±1.605422 at y = 1.170887 and ±1.297405
        /// at the roof, y = 1.8685. It is therefore wider than the lower hull's x = ±0.944 and
        /// reaches over the tracks' x range of 0.985 to 1.7668.
        /// </summary>
        private static ArmorBodyDef E75HullUpper()
        {
            var d = new ArmorBodyDef();
            d.Name = "Hull upper";
            d.Kind = ArmorKind.Primary;
            d.Frame = ArmorFrame.Hull;
            d.Linked = ModuleKind.None;
            // Four points on the positive-x side, then the same four mirrored to negative x in the
            // same order.
            d.Points = new[]
            {
                new Vector3(1.297405f, 1.8685f, 2.288123f),
                new Vector3(1.297405f, 1.8685f, -3.600583f),
                new Vector3(1.48036f, 1.454135f, 3.080768f),
                new Vector3(1.605422f, 1.170887f, -3.213623f),
                new Vector3(-1.297405f, 1.8685f, 2.288123f),
                new Vector3(-1.297405f, 1.8685f, -3.600583f),
                new Vector3(-1.48036f, 1.454135f, 3.080768f),
                new Vector3(-1.605422f, 1.170887f, -3.213623f)
            };
            // The sloped sides share offset 1.941572. For (1.605422, 1.170887, z) the dot with
            // (0.914798, 0.403911, 0) is 1.46862 + 0.47294 = 1.94156, and the mirrored normal
            // gives the same value at negative x. The bottom plate is tilted, with offset -1.31417
            // checked at that same point: -1.16970 - 0.14447.
            d.Plates = new[]
            {
                new ArmorPlateDef("Борт", 120f, new Vector3(0.914798f, 0.403911f, 0f), 1.941572f),
                new ArmorPlateDef("Борт", 120f, new Vector3(-0.914798f, 0.403911f, 0f), 1.941572f),
                new ArmorPlateDef("Крыша", 40f, new Vector3(0f, 1f, 0f), 1.8685f),
                new ArmorPlateDef("Днище полок", 30f, new Vector3(0f, -0.998989f, 0.044955f), -1.31417f),
                new ArmorPlateDef("Верхний лобовой", 160f, new Vector3(-0f, 0.886213f, 0.463279f), 2.715927f),
                new ArmorPlateDef("Корма", 120f, new Vector3(0f, -0.485066f, -0.874478f), 2.242283f)
            };
            // One patch: a 0.16 by 0.07 rectangle on the roof, x 0.72–0.88 and z 2.015–2.085. Its
            // normal and offset repeat the roof plate's, and all its corners sit at y = 1.8685, so
            // the patch stays on that plane. Change the patch and the roof plate together.
            d.Patches = new[]
            {
                new ArmorPatchDef("Прибор наблюдения", 30f, new Vector3(-0f, 1f, 0f), 1.8685f, new[]
                {
                    new Vector3(0.72f, 1.8685f, 2.015f),
                    new Vector3(0.88f, 1.8685f, 2.015f),
                    new Vector3(0.88f, 1.8685f, 2.085f),
                    new Vector3(0.72f, 1.8685f, 2.085f)
                })
            };
            return d;
        }

        /// <summary>
        /// Axis-aligned box at negative x, linked to the left track module: x from -1.7668 to
        /// -0.985, y from 0.02 to 1.408755, z from -3.2788 to 3.255671.
        /// </summary>
        private static ArmorBodyDef E75TrackLeft()
        {
            var d = new ArmorBodyDef();
            d.Name = "Track left";
            d.Kind = ArmorKind.Track;
            d.Frame = ArmorFrame.Hull;
            d.Linked = ModuleKind.TrackLeft;
            // Eight corners: the first four at the inner face x = -0.985, the last four at the
            // outer face x = -1.7668. Each group is ordered top-front, bottom-front, top-rear,
            // bottom-rear.
            d.Points = new[]
            {
                new Vector3(-0.985f, 1.408755f, 3.255671f),
                new Vector3(-0.985f, 0.02f, 3.255671f),
                new Vector3(-0.985f, 1.408755f, -3.2788f),
                new Vector3(-0.985f, 0.02f, -3.2788f),
                new Vector3(-1.7668f, 1.408755f, 3.255671f),
                new Vector3(-1.7668f, 0.02f, 3.255671f),
                new Vector3(-1.7668f, 1.408755f, -3.2788f),
                new Vector3(-1.7668f, 0.02f, -3.2788f)
            };
            // Six axis-aligned planes whose offset signs follow their normals. The inner face has
            // normal +x and offset -0.985, and the outer face has normal -x and offset +1.7668;
            // both equal dot(normal, corner).
            d.Plates = new[]
            {
                new ArmorPlateDef("Гусеница", 25f, new Vector3(1f, 0f, 0f), -0.985f),
                new ArmorPlateDef("Гусеница", 25f, new Vector3(-1f, 0f, 0f), 1.7668f),
                new ArmorPlateDef("Гусеница", 25f, new Vector3(0f, 0f, 1f), 3.255671f),
                new ArmorPlateDef("Гусеница", 25f, new Vector3(0f, 0f, -1f), 3.2788f),
                new ArmorPlateDef("Гусеница", 25f, new Vector3(0f, 1f, 0f), 1.408755f),
                new ArmorPlateDef("Гусеница", 25f, new Vector3(0f, -1f, 0f), -0.02f)
            };
            return d;
        }

        /// <summary>
        /// Mirror of the left track across x = 0, linked to the right track module.
        /// </summary>
        private static ArmorBodyDef E75TrackRight()
        {
            var d = new ArmorBodyDef();
            d.Name = "Track right";
            d.Kind = ArmorKind.Track;
            d.Frame = ArmorFrame.Hull;
            d.Linked = ModuleKind.TrackRight;
            // Corners are listed outer face first (x = 1.7668), then the inner face (x = 0.985),
            // the reverse of the left track's order.
            d.Points = new[]
            {
                new Vector3(1.7668f, 1.408755f, 3.255671f),
                new Vector3(1.7668f, 0.02f, 3.255671f),
                new Vector3(1.7668f, 1.408755f, -3.2788f),
                new Vector3(1.7668f, 0.02f, -3.2788f),
                new Vector3(0.985f, 1.408755f, 3.255671f),
                new Vector3(0.985f, 0.02f, 3.255671f),
                new Vector3(0.985f, 1.408755f, -3.2788f),
                new Vector3(0.985f, 0.02f, -3.2788f)
            };
            // Compared with the left track, the x plates swap offset signs: +x now carries 1.7668
            // and -x carries -0.985. The y and z plates are identical.
            d.Plates = new[]
            {
                new ArmorPlateDef("Гусеница", 25f, new Vector3(1f, 0f, 0f), 1.7668f),
                new ArmorPlateDef("Гусеница", 25f, new Vector3(-1f, 0f, 0f), -0.985f),
                new ArmorPlateDef("Гусеница", 25f, new Vector3(0f, 0f, 1f), 3.255671f),
                new ArmorPlateDef("Гусеница", 25f, new Vector3(0f, 0f, -1f), 3.2788f),
                new ArmorPlateDef("Гусеница", 25f, new Vector3(0f, 1f, 0f), 1.408755f),
                new ArmorPlateDef("Гусеница", 25f, new Vector3(0f, -1f, 0f), -0.02f)
            };
            return d;
        }

        /// <summary>
        /// Turret body in the turret frame with 37 points and 22 plates, plus one patch on the
        /// rear. Its points run from y = -0.06 to 1.0031 and from z = -2.154942 to 1.559189. The
        /// left and right points mirror about x ≈ 0.0104, not x = 0, e.g. -0.506395 and 0.527196.
        /// </summary>
        private static ArmorBodyDef E75ATurret()
        {
            var d = new ArmorBodyDef();
            d.Name = "Turret";
            d.Kind = ArmorKind.Primary;
            d.Frame = ArmorFrame.Turret;
            d.Linked = ModuleKind.None;
            // Points 0–18 lie at negative x and points 19–36 at positive x.
            d.Points = new[]
            {
                new Vector3(-0.506395f, 0.79112f, 1.206032f),
                new Vector3(-0.784182f, -0.06f, 1.492387f),
                new Vector3(-0.296229f, 0.747584f, 1.397818f),
                new Vector3(-0.699566f, -0.06f, 1.559189f),
                new Vector3(-0.683081f, 0.848274f, 0.954256f),
                new Vector3(-0.860308f, -0.06f, 1.401761f),
                new Vector3(-0.786617f, 0.917889f, 0.647585f),
                new Vector3(-0.947612f, 1.0031f, 0.091161f),
                new Vector3(-1.338671f, -0.06f, 0.177046f),
                new Vector3(-0.884248f, 1.0031f, 0.272199f),
                new Vector3(-0.985561f, 1.0031f, -0.304144f),
                new Vector3(-1.387272f, -0.06f, -0.329215f),
                new Vector3(-0.89036f, 1.002846f, -0.729586f),
                new Vector3(-1.274273f, -0.06f, -0.833675f),
                new Vector3(-0.890662f, 1.0031f, -0.7278f),
                new Vector3(-0.771024f, 0.146966f, -2.154942f),
                new Vector3(-0.701532f, 0.337589f, -2.138264f),
                new Vector3(-0.586408f, 0.839152f, -1.882365f),
                new Vector3(-1.248625f, -0.06f, -0.913976f),
                new Vector3(0.791824f, 0.146966f, -2.154942f),
                new Vector3(0.722332f, 0.337589f, -2.138264f),
                new Vector3(0.91116f, 1.002846f, -0.729586f),
                new Vector3(1.295073f, -0.06f, -0.833675f),
                new Vector3(0.607208f, 0.839152f, -1.882365f),
                new Vector3(1.269425f, -0.06f, -0.913976f),
                new Vector3(1.006361f, 1.0031f, -0.304145f),
                new Vector3(1.408072f, -0.06f, -0.329215f),
                new Vector3(0.911462f, 1.0031f, -0.7278f),
                new Vector3(0.968412f, 1.0031f, 0.091161f),
                new Vector3(1.359471f, -0.06f, 0.177046f),
                new Vector3(0.905048f, 1.0031f, 0.272199f),
                new Vector3(0.703881f, 0.848273f, 0.954258f),
                new Vector3(0.881107f, -0.06f, 1.401762f),
                new Vector3(0.527196f, 0.79112f, 1.206032f),
                new Vector3(0.804983f, -0.06f, 1.492386f),
                new Vector3(0.317029f, 0.747584f, 1.397818f),
                new Vector3(0.720366f, -0.06f, 1.559189f)
            };
            // Side plates come in pairs whose normals differ only in the sign of x. Because the
            // body is centred at x ≈ 0.0104, the two offsets in a pair differ by
            // 2·0.0104·|normal.x|. For normal x ±0.561588 that is 0.01168, matching 1.488314 −
            // 1.476633. The bottom is the plane y = -0.06, written as normal (0, -1, 0) with
            // offset 0.06.
            d.Plates = new[]
            {
                new ArmorPlateDef("Борт башни", 80f, new Vector3(-0.561588f, 0.422618f, 0.711345f), 1.476633f),
                new ArmorPlateDef("Борт башни", 80f, new Vector3(-0.693964f, 0.422618f, 0.58293f), 1.388795f),
                new ArmorPlateDef("Борт башни", 80f, new Vector3(-0.860492f, 0.350207f, 0.370012f), 1.237943f),
                new ArmorPlateDef("Борт башни", 80f, new Vector3(-0.860492f, 0.350207f, 0.370012f), 1.237943f),
                new ArmorPlateDef("Борт башни", 80f, new Vector3(-0.884086f, 0.350207f, 0.30943f), 1.217271f),
                new ArmorPlateDef("Борт башни", 80f, new Vector3(-0.932386f, 0.350207f, 0.089509f), 1.242992f),
                new ArmorPlateDef("Борт башни", 80f, new Vector3(-0.914022f, 0.350207f, -0.204741f), 1.314388f),
                new ArmorPlateDef("Борт башни", 80f, new Vector3(-0.892264f, 0.350207f, -0.284992f), 1.353566f),
                new ArmorPlateDef("Корма башни", 80f, new Vector3(0f, 0.087156f, -0.996195f), 2.159551f),
                new ArmorPlateDef("Борт башни", 80f, new Vector3(0.892264f, 0.350207f, -0.284992f), 1.372125f),
                new ArmorPlateDef("Борт башни", 80f, new Vector3(0.914022f, 0.350207f, -0.204741f), 1.3334f),
                new ArmorPlateDef("Борт башни", 80f, new Vector3(0.932386f, 0.350207f, 0.089509f), 1.262386f),
                new ArmorPlateDef("Борт башни", 80f, new Vector3(0.884086f, 0.350207f, 0.30943f), 1.23566f),
                new ArmorPlateDef("Борт башни", 80f, new Vector3(0.693964f, 0.422618f, 0.58293f), 1.403229f),
                new ArmorPlateDef("Борт башни", 80f, new Vector3(0.561588f, 0.422618f, 0.711345f), 1.488314f),
                new ArmorPlateDef("Лоб башни", 180f, new Vector3(0f, 0.195946f, 0.980615f), 1.517207f),
                new ArmorPlateDef("Крыша башни", 40f, new Vector3(0f, 1f, 0f), 1.0031f),
                new ArmorPlateDef("Крыша башни", 40f, new Vector3(0f, 0.97519f, 0.221368f), 1.03847f),
                new ArmorPlateDef("Крыша башни", 40f, new Vector3(0f, 0.990068f, -0.14059f), 1.095458f),
                new ArmorPlateDef("Днище башни", 40f, new Vector3(0f, -1f, 0f), 0.06f),
                new ArmorPlateDef("Днище башни", 40f, new Vector3(0f, -0.986376f, -0.164506f), 0.209537f),
                new ArmorPlateDef("Корма башни", 80f, new Vector3(0f, 0.45447f, -0.890762f), 2.058109f)
            };
            // Rear patch: a quadrilateral whose normal and offset repeat the last rear plate. At
            // corner (-0.2696, 0.400281, -2.106279): 0.45447·0.400281 + 0.890762·2.106279 =
            // 0.18192 + 1.87619 = 2.05811.
            d.Patches = new[]
            {
                new ArmorPatchDef("Люк", 70f, new Vector3(0f, 0.45447f, -0.890762f), 2.058109f, new[]
                {
                    new Vector3(-0.2696f, 0.400281f, -2.106279f),
                    new Vector3(0.2904f, 0.400281f, -2.106279f),
                    new Vector3(0.2904f, 0.682529f, -1.962275f),
                    new Vector3(-0.2696f, 0.682529f, -1.962275f)
                })
            };
            return d;
        }

        /// <summary>
        /// Sixteen-sided prism in the turret frame: a ring of vertex radius 0.43 around (x, z) =
        /// (-0.4646, -0.2278), between y = 0.6181 and y = 1.1731.
        /// </summary>
        private static ArmorBodyDef E75ACupola()
        {
            var d = new ArmorBodyDef();
            d.Name = "Cupola";
            d.Kind = ArmorKind.Primary;
            d.Frame = ArmorFrame.Turret;
            d.Linked = ModuleKind.None;
            // Points alternate low and high: index 2k is at y = 0.6181 and 2k + 1 at y = 1.1731,
            // with the same x and z. The ring steps 22.5° starting at (-0.0346, -0.2278), which is
            // the centre plus 0.43 in x.
            d.Points = new[]
            {
                new Vector3(-0.0346f, 0.6181f, -0.2278f),
                new Vector3(-0.0346f, 1.1731f, -0.2278f),
                new Vector3(-0.067332f, 0.6181f, -0.063246f),
                new Vector3(-0.067332f, 1.1731f, -0.063246f),
                new Vector3(-0.160544f, 0.6181f, 0.076256f),
                new Vector3(-0.160544f, 1.1731f, 0.076256f),
                new Vector3(-0.300046f, 0.6181f, 0.169468f),
                new Vector3(-0.300046f, 1.1731f, 0.169468f),
                new Vector3(-0.4646f, 0.6181f, 0.2022f),
                new Vector3(-0.4646f, 1.1731f, 0.2022f),
                new Vector3(-0.629154f, 0.6181f, 0.169468f),
                new Vector3(-0.629154f, 1.1731f, 0.169468f),
                new Vector3(-0.768656f, 0.6181f, 0.076256f),
                new Vector3(-0.768656f, 1.1731f, 0.076256f),
                new Vector3(-0.861868f, 0.6181f, -0.063246f),
                new Vector3(-0.861868f, 1.1731f, -0.063246f),
                new Vector3(-0.8946f, 0.6181f, -0.2278f),
                new Vector3(-0.8946f, 1.1731f, -0.2278f),
                new Vector3(-0.861868f, 0.6181f, -0.392354f),
                new Vector3(-0.861868f, 1.1731f, -0.392354f),
                new Vector3(-0.768656f, 0.6181f, -0.531856f),
                new Vector3(-0.768656f, 1.1731f, -0.531856f),
                new Vector3(-0.629154f, 0.6181f, -0.625068f),
                new Vector3(-0.629154f, 1.1731f, -0.625068f),
                new Vector3(-0.4646f, 0.6181f, -0.6578f),
                new Vector3(-0.4646f, 1.1731f, -0.6578f),
                new Vector3(-0.300046f, 0.6181f, -0.625068f),
                new Vector3(-0.300046f, 1.1731f, -0.625068f),
                new Vector3(-0.160544f, 0.6181f, -0.531856f),
                new Vector3(-0.160544f, 1.1731f, -0.531856f),
                new Vector3(-0.067332f, 0.6181f, -0.392354f),
                new Vector3(-0.067332f, 1.1731f, -0.392354f)
            };
            // Sixteen side planes plus the roof and the bottom, listed in no angular order. Side
            // normals point between vertices, so each offset is dot(normal, centre) + 0.43·cos
            // 11.25°. For normal (0.980785, 0, 0.19509): -0.45567 − 0.04444 + 0.42174 = -0.07837,
            // matching -0.078377. The bottom plate carries 100 while the sides carry 80.
            d.Plates = new[]
            {
                new ArmorPlateDef("Крыша башенки", 40f, new Vector3(0f, 1f, 0f), 1.1731f),
                new ArmorPlateDef("Командирская башенка", 80f, new Vector3(-0.980785f, 0f, 0.19509f), 0.832969f),
                new ArmorPlateDef("Командирская башенка", 80f, new Vector3(-0.19509f, 0f, 0.980785f), 0.288954f),
                new ArmorPlateDef("Командирская башенка", 80f, new Vector3(0.980785f, 0f, 0.19509f), -0.078377f),
                new ArmorPlateDef("Командирская башенка", 80f, new Vector3(0.83147f, 0f, -0.55557f), 0.161996f),
                new ArmorPlateDef("Командирская башенка", 80f, new Vector3(-0.83147f, 0f, -0.55557f), 0.934597f),
                new ArmorPlateDef("Командирская башенка", 80f, new Vector3(-0.55557f, 0f, -0.83147f), 0.869264f),
                new ArmorPlateDef("Командирская башенка", 100f, new Vector3(0f, -1f, 0f), -0.6181f),
                new ArmorPlateDef("Командирская башенка", 80f, new Vector3(0.55557f, 0f, -0.83147f), 0.353028f),
                new ArmorPlateDef("Командирская башенка", 80f, new Vector3(0.55557f, 0f, 0.83147f), -0.025789f),
                new ArmorPlateDef("Командирская башенка", 80f, new Vector3(0.19509f, 0f, -0.980785f), 0.554522f),
                new ArmorPlateDef("Командирская башенка", 80f, new Vector3(0.19509f, 0f, 0.980785f), 0.107676f),
                new ArmorPlateDef("Командирская башенка", 80f, new Vector3(-0.55557f, 0f, 0.83147f), 0.490447f),
                new ArmorPlateDef("Командирская башенка", 80f, new Vector3(0.980785f, 0f, -0.19509f), 0.010506f),
                new ArmorPlateDef("Командирская башенка", 80f, new Vector3(-0.83147f, 0f, 0.55557f), 0.681479f),
                new ArmorPlateDef("Командирская башенка", 80f, new Vector3(0.83147f, 0f, 0.55557f), -0.091122f),
                new ArmorPlateDef("Командирская башенка", 80f, new Vector3(-0.980785f, 0f, -0.19509f), 0.921852f),
                new ArmorPlateDef("Командирская башенка", 80f, new Vector3(-0.19509f, 0f, -0.980785f), 0.735799f)
            };
            return d;
        }
    }
}
