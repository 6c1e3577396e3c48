/*
 * Builds five armor bodies for another vehicle: a spaced gun mantlet and four turret pieces (main
 * shell, cheeks, front block and cupola). Each is returned as a freshly allocated ArmorBodyDef.
 * Each plate's fourth argument is the dot product of its outward unit normal with the vertices on
 * that face, so vertices and plates must be edited together. The turret shell also carries one
 * ArmorPatchDef, an outline laid on one of its rear faces with its own label and value. Most of
 * the geometry is mirrored about x = 0, so left and right plates come in pairs with equal offsets,
 * while the cupola sits off-centre.
 */
using System.Numerics;
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content
{
    public static partial class VehicleModels
    {
        /// <summary>
        /// Spaced gun-frame body whose rounded front is approximated by many narrow facets rather
        /// than a single curved surface.
        /// </summary>
        private static ArmorBodyDef Vk3601hSMantlet()
        {
            var d = new ArmorBodyDef();
            d.Name = "Mantlet";
            // Spaced kind, gun frame and gun link, the same three settings every mantlet body in
            // this class uses.
            d.Kind = ArmorKind.Spaced;
            d.Frame = ArmorFrame.Gun;
            d.Linked = ModuleKind.Gun;
            // Fifty-four vertices. Twenty-five pairs mirrored across x = 0 trace the curved
            // profile in y-z from y = -0.251147 to 0.275806, and four corners at z = 0.085 close
            // the back.
            d.Points = new[] { new Vector3(-0.63525f, -0.251147f, 0.145000f), new Vector3(0.63525f, -0.251147f, 0.145000f), new Vector3(-0.634635f, -0.236094f, 0.168404f), new Vector3(0.634635f, -0.236094f, 0.168404f), new Vector3(-0.633777f, -0.218866f, 0.190257f), new Vector3(0.633777f, -0.218866f, 0.190257f), new Vector3(-0.632678f, -0.199623f, 0.210359f), new Vector3(0.632678f, -0.199623f, 0.210359f), new Vector3(-0.631373f, -0.178542f, 0.228523f), new Vector3(0.631373f, -0.178542f, 0.228523f), new Vector3(-0.629928f, -0.155817f, 0.244583f), new Vector3(0.629928f, -0.155817f, 0.244583f), new Vector3(-0.628437f, -0.131657f, 0.258392f), new Vector3(0.628437f, -0.131657f, 0.258392f), new Vector3(-0.627007f, -0.106285f, 0.269821f), new Vector3(0.627007f, -0.106285f, 0.269821f), new Vector3(-0.625754f, -0.079935f, 0.275000f), new Vector3(0.625754f, -0.079935f, 0.275000f), new Vector3(-0.624784f, -0.052848f, 0.275000f), new Vector3(0.624784f, -0.052848f, 0.275000f), new Vector3(-0.624182f, -0.025275f, 0.275000f), new Vector3(0.624182f, -0.025275f, 0.275000f), new Vector3(-0.624002f, 0.002531f, 0.275000f), new Vector3(0.624002f, 0.002531f, 0.275000f), new Vector3(-0.624261f, 0.030313f, 0.275000f), new Vector3(0.624261f, 0.030313f, 0.275000f), new Vector3(-0.624935f, 0.057817f, 0.275000f), new Vector3(0.624935f, 0.057817f, 0.275000f), new Vector3(-0.625964f, 0.084788f, 0.275000f), new Vector3(0.625964f, 0.084788f, 0.275000f), new Vector3(-0.627257f, 0.110978f, 0.267925f), new Vector3(0.627257f, 0.110978f, 0.267925f), new Vector3(-0.628707f, 0.136147f, 0.256055f), new Vector3(0.628707f, 0.136147f, 0.256055f), new Vector3(-0.630198f, 0.160062f, 0.241827f), new Vector3(0.630198f, 0.160062f, 0.241827f), new Vector3(-0.631623f, 0.182503f, 0.225372f), new Vector3(0.631623f, 0.182503f, 0.225372f), new Vector3(-0.632894f, 0.203264f, 0.206843f), new Vector3(0.632894f, 0.203264f, 0.206843f), new Vector3(-0.633951f, 0.222153f, 0.186408f), new Vector3(0.633951f, 0.222153f, 0.186408f), new Vector3(-0.634765f, 0.238997f, 0.164258f), new Vector3(0.634765f, 0.238997f, 0.164258f), new Vector3(-0.635337f, 0.25364f, 0.140595f), new Vector3(0.635337f, 0.25364f, 0.140595f), new Vector3(-0.635697f, 0.265947f, 0.115637f), new Vector3(0.635697f, 0.265947f, 0.115637f), new Vector3(-0.635891f, 0.275806f, 0.089615f), new Vector3(0.635891f, 0.275806f, 0.089615f), new Vector3(-0.636f, -0.251147f, 0.085f), new Vector3(-0.636f, 0.275806f, 0.085f), new Vector3(0.636f, -0.251147f, 0.085f), new Vector3(0.636f, 0.275806f, 0.085f) };
            // Forty-four faces, each carrying 100. A plane with no x component lies |offset| from
            // the x axis, so most faces with normal (0, ±s, c) and offset 0.289666 wrap a cylinder
            // of that radius. The near-±x faces bevel the ends. Flat faces close the body at y =
            // -0.251147, y = 0.275806, z = 0.275 and z = 0.085 (normal -z, offset -0.085).
            d.Plates = new[]
            {
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.999926f, -0.000090f, 0.012193f), 0.636997f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.999682f, -0.000001f, 0.025204f), 0.638691f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.000000f, -0.496216f, 0.868199f), 0.289666f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.000000f, 0.426567f, 0.904456f), 0.289666f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.998802f, 0.042830f, 0.023672f), 0.649063f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.000000f, -0.577145f, 0.816642f), 0.289666f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.000000f, -1.000000f, -0.000000f), 0.251147f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.000000f, 0.796005f, 0.605290f), 0.289666f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.999279f, -0.000000f, 0.037970f), 0.640558f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.000000f, 0.896874f, 0.442286f), 0.289666f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.997544f, 0.000002f, 0.070042f), 0.645843f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.998802f, 0.042830f, 0.023672f), 0.649063f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.000000f, 1.000000f, 0.000000f), 0.275806f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.999279f, -0.000000f, 0.037970f), 0.640558f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.000000f, 0.665881f, 0.746058f), 0.289666f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.000000f, -0.192851f, 0.981228f), 0.285253f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.999682f, -0.000001f, 0.025204f), 0.638691f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.999926f, -0.000090f, 0.012193f), 0.636997f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.000000f, -0.841039f, 0.540974f), 0.289666f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.992452f, 0.000006f, 0.122631f), 0.655371f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.000000f, 0.850350f, 0.526217f), 0.289666f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.997544f, 0.000002f, 0.070042f), 0.645843f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.998588f, 0.000001f, 0.053116f), 0.642973f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.000000f, -0.722367f, 0.691510f), 0.289666f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.994389f, 0.000005f, 0.105783f), 0.652255f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.996128f, 0.000003f, 0.087915f), 0.649005f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.000000f, 0.511291f, 0.859408f), 0.289666f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.000000f, 0.591311f, 0.806444f), 0.289666f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.994389f, 0.000005f, 0.105783f), 0.652255f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.000000f, 0.000000f, -1.000000f), -0.085000f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.000000f, 0.000000f, 1.000000f), 0.275000f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.996128f, 0.000003f, 0.087915f), 0.649005f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.992452f, 0.000006f, 0.122631f), 0.655371f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.000000f, 0.935133f, 0.354296f), 0.289666f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.000000f, -0.652757f, 0.757567f), 0.289666f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.998588f, 0.000001f, 0.053116f), 0.642973f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.983398f, 0.000452f, 0.181462f), 0.665512f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.000000f, -0.410718f, 0.911762f), 0.289666f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(-0.970499f, -0.001235f, 0.241103f), 0.673696f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.000000f, 0.260789f, 0.965396f), 0.287596f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.983398f, 0.000452f, 0.181462f), 0.665512f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.000000f, -0.785315f, 0.619096f), 0.289666f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.970499f, -0.001235f, 0.241103f), 0.673696f),
                new ArmorPlateDef("Маска орудия", 100f, new Vector3(0.000000f, 0.734323f, 0.678800f), 0.289666f),
            };
            return d;
        }

        /// <summary>
        /// Main turret shell, mirrored across x = 0, rising from y = -0.06 to 0.8963 with walls
        /// that lean inward as they rise.
        /// </summary>
        private static ArmorBodyDef Vk3601hGTurret()
        {
            var d = new ArmorBodyDef();
            d.Name = "Turret";
            // Primary kind, turret frame and no linked module, shared by the cheeks, front block
            // and cupola below.
            d.Kind = ArmorKind.Primary;
            d.Frame = ArmorFrame.Turret;
            d.Linked = ModuleKind.None;
            // Twenty-six vertices, thirteen on each side of x = 0. Base corners sit at y = -0.06
            // and most upper corners at y = 0.8963. The rear upper centre dips to y = 0.368518 and
            // the front upper corners sit at 0.84708.
            d.Points = new[] { new Vector3(0.192938f, 0.368518f, -0.973120f), new Vector3(0.491853f, -0.060000f, -0.984725f), new Vector3(0.201150f, -0.060000f, -1.048680f), new Vector3(0.508092f, 0.896300f, -0.682342f), new Vector3(0.630691f, -0.060000f, -0.928547f), new Vector3(0.019453f, 0.896300f, -0.880058f), new Vector3(0.601300f, 0.896300f, -0.626530f), new Vector3(0.802632f, -0.060000f, -0.825589f), new Vector3(0.827252f, 0.896300f, 0.432620f), new Vector3(1.094785f, -0.060000f, 0.543881f), new Vector3(0.281108f, 0.847080f, 1.072851f), new Vector3(0.515504f, -0.060000f, 1.200333f), new Vector3(0.779348f, 0.896300f, 0.486905f), new Vector3(-0.281108f, 0.847080f, 1.072851f), new Vector3(-0.515504f, -0.060000f, 1.200333f), new Vector3(-0.827252f, 0.896300f, 0.432620f), new Vector3(-1.094785f, -0.060000f, 0.543881f), new Vector3(-0.779348f, 0.896300f, 0.486905f), new Vector3(-0.601300f, 0.896300f, -0.626530f), new Vector3(-0.802632f, -0.060000f, -0.825589f), new Vector3(-0.508092f, 0.896300f, -0.682342f), new Vector3(-0.630691f, -0.060000f, -0.928547f), new Vector3(-0.192938f, 0.368518f, -0.973120f), new Vector3(-0.491853f, -0.060000f, -0.984725f), new Vector3(-0.019453f, 0.896300f, -0.880058f), new Vector3(-0.201150f, -0.060000f, -1.048680f) };
            // Fifteen faces: twelve walls with upward-tilted normals, two roof faces and the
            // floor. The front wall carries 100, the other walls 80, and roof and floor 28. The
            // front offset fits base vertex (0.515504, -0.06, 1.200333): 0.139173 × -0.06 +
            // 0.990268 × 1.200333 = -0.00835 + 1.18865 = 1.1803.
            d.Plates = new[]
            {
                new ArmorPlateDef("Корма башни", 80f, new Vector3(0.211598f, 0.173648f, -0.961807f), 1.040771f),
                new ArmorPlateDef("Корма башни", 80f, new Vector3(0.360553f, 0.275637f, -0.891081f), 1.038271f),
                new ArmorPlateDef("Корма башни", 80f, new Vector3(0.493839f, 0.275637f, -0.824711f), 1.060705f),
                new ArmorPlateDef("Борт башни", 80f, new Vector3(0.948942f, 0.241922f, -0.202441f), 0.914269f),
                new ArmorPlateDef("Борт башни", 80f, new Vector3(0.720758f, 0.275637f, 0.636028f), 1.118461f),
                new ArmorPlateDef("Лоб башни", 100f, new Vector3(0.000000f, 0.139173f, 0.990268f), 1.180300f),
                new ArmorPlateDef("Борт башни", 80f, new Vector3(-0.720758f, 0.275637f, 0.636028f), 1.118461f),
                new ArmorPlateDef("Борт башни", 80f, new Vector3(-0.948942f, 0.241922f, -0.202441f), 0.914269f),
                new ArmorPlateDef("Корма башни", 80f, new Vector3(-0.493839f, 0.275637f, -0.824711f), 1.060705f),
                new ArmorPlateDef("Корма башни", 80f, new Vector3(-0.360553f, 0.275637f, -0.891081f), 1.038271f),
                new ArmorPlateDef("Корма башни", 80f, new Vector3(-0.211598f, 0.173648f, -0.961807f), 1.040771f),
                new ArmorPlateDef("Корма башни", 80f, new Vector3(0.000000f, 0.173648f, -0.984808f), 1.022329f),
                new ArmorPlateDef("Крыша башни", 28f, new Vector3(0.000000f, 1.000000f, 0.000000f), 0.896300f),
                new ArmorPlateDef("Крыша башни", 28f, new Vector3(0.000000f, 0.996491f, 0.083705f), 0.933911f),
                new ArmorPlateDef("Днище башни", 28f, new Vector3(0.000000f, -1.000000f, 0.000000f), 0.060000f),
            };
            // The single patch reuses the plane of the second rear face, with normal and offset
            // agreeing to about 0.000002. It adds a sixteen-point outline on that face with its
            // own label and a value of 60 against the face's 80. One outline point checks:
            // 0.360551 × 0.354976 + 0.275636 × 0.600305 + 0.891082 × 0.835858 = 0.127987 +
            // 0.165466 + 0.744819 ≈ 1.0383.
            d.Patches = new[] { new ArmorPatchDef("Шаровая установка", 60f, new Vector3(0.360551f, 0.275636f, -0.891082f), 1.038269f, new[] { new Vector3(0.354976f, 0.600305f, -0.835858f), new Vector3(0.342862f, 0.640769f, -0.828242f), new Vector3(0.317069f, 0.675074f, -0.828068f), new Vector3(0.281523f, 0.697995f, -0.835360f), new Vector3(0.241635f, 0.706044f, -0.849010f), new Vector3(0.203479f, 0.697995f, -0.866938f), new Vector3(0.172863f, 0.675074f, -0.886416f), new Vector3(0.154448f, 0.640770f, -0.904479f), new Vector3(0.151038f, 0.600306f, -0.918375f), new Vector3(0.163151f, 0.559841f, -0.925991f), new Vector3(0.188945f, 0.525537f, -0.926165f), new Vector3(0.224491f, 0.502616f, -0.918873f), new Vector3(0.264379f, 0.494567f, -0.905223f), new Vector3(0.302535f, 0.502615f, -0.887295f), new Vector3(0.333151f, 0.525536f, -0.867817f), new Vector3(0.351566f, 0.559840f, -0.849754f) }) };
            return d;
        }

        /// <summary>
        /// Cheek block in front of the main shell, mirrored across x = 0.
        /// </summary>
        private static ArmorBodyDef Vk3601hGTurretCheeks()
        {
            var d = new ArmorBodyDef();
            d.Name = "Turret cheeks";
            d.Kind = ArmorKind.Primary;
            d.Frame = ArmorFrame.Turret;
            d.Linked = ModuleKind.None;
            // Eight vertices, four per side: two at y = 0.1003 and two higher, running from z =
            // 0.5569 at the back to about 1.175 at the front.
            d.Points = new[] { new Vector3(-0.903347f, 0.100300f, 1.174957f), new Vector3(-0.765311f, 0.847697f, 0.946455f), new Vector3(-1.047560f, 0.100300f, 0.556900f), new Vector3(-0.847830f, 0.880420f, 0.556900f), new Vector3(0.903347f, 0.100300f, 1.174957f), new Vector3(0.765311f, 0.847697f, 0.946455f), new Vector3(1.047560f, 0.100300f, 0.556900f), new Vector3(0.847830f, 0.880420f, 0.556900f) };
            // Six faces: two angled outer cheeks, a front face, a back face at z = 0.5569 (normal
            // -z, offset -0.5569), a floor and a roof. Floor and roof carry 25 and the rest carry
            // 100. The roof normal matches the shell's second roof face, but its offset is
            // 0.923946 against 0.933911, so the two planes are parallel and about 0.01 apart.
            d.Plates = new[] { new ArmorPlateDef("Лоб башни", 100f, new Vector3(-0.944914f, 0.241922f, 0.220480f), 1.136904f), new ArmorPlateDef("Лоб башни", 100f, new Vector3(0.944914f, 0.241922f, 0.220480f), 1.136904f), new ArmorPlateDef("Лоб башни", 100f, new Vector3(0.000000f, 0.292372f, 0.956305f), 1.152942f), new ArmorPlateDef("Днище башни", 25f, new Vector3(0.000000f, -1.000000f, 0.000000f), -0.100300f), new ArmorPlateDef("Лоб башни", 100f, new Vector3(0.000000f, -0.000000f, -1.000000f), -0.556900f), new ArmorPlateDef("Крыша башни", 25f, new Vector3(0.000000f, 0.996491f, 0.083705f), 0.923946f) };
            return d;
        }

        /// <summary>
        /// Front block extruded along x between x = -0.698 and 0.698.
        /// </summary>
        private static ArmorBodyDef Vk3601hGTurretFront()
        {
            var d = new ArmorBodyDef();
            d.Name = "Turret front";
            d.Kind = ArmorKind.Primary;
            d.Frame = ArmorFrame.Turret;
            d.Linked = ModuleKind.None;
            // Eighteen vertices: nine y-z profile points, each copied at both x limits. They run
            // from y = 0.0503 up to 0.7803 and bulge forward to z = 1.4699 at y = 0.4503.
            d.Points = new[] { new Vector3(-0.698000f, 0.050300f, 1.116900f), new Vector3(0.698000f, 0.050300f, 1.116900f), new Vector3(-0.698000f, 0.120300f, 1.186900f), new Vector3(0.698000f, 0.120300f, 1.186900f), new Vector3(-0.698000f, 0.190300f, 1.336900f), new Vector3(0.698000f, 0.190300f, 1.336900f), new Vector3(-0.698000f, 0.320300f, 1.436900f), new Vector3(0.698000f, 0.320300f, 1.436900f), new Vector3(-0.698000f, 0.450300f, 1.469900f), new Vector3(0.698000f, 0.450300f, 1.469900f), new Vector3(-0.698000f, 0.610300f, 1.436900f), new Vector3(0.698000f, 0.610300f, 1.436900f), new Vector3(-0.698000f, 0.690300f, 1.386900f), new Vector3(0.698000f, 0.690300f, 1.386900f), new Vector3(-0.698000f, 0.750300f, 1.236900f), new Vector3(0.698000f, 0.750300f, 1.236900f), new Vector3(-0.698000f, 0.780300f, 1.086900f), new Vector3(0.698000f, 0.780300f, 1.086900f) };
            // Ten faces: five with the front label, one with the rear label, two sides and two
            // roof facets. The front-labelled faces carry 100, the sides and the rear-labelled
            // face 82, and the roof facets 60. The rear-labelled face has normal (0, -0.041061,
            // -0.999157) and offset -1.118023. For vertex (x, 0.0503, 1.1169) this is -0.002065 -
            // 1.115958, so that face lies at the block's own back near z = 1.117.
            d.Plates = new[] { new ArmorPlateDef("Лоб башни", 100f, new Vector3(0.000000f, -0.246042f, 0.969259f), 1.313921f), new ArmorPlateDef("Лоб башни", 100f, new Vector3(0.000000f, -0.609711f, 0.792624f), 0.943630f), new ArmorPlateDef("Лоб башни", 100f, new Vector3(0.000000f, 0.201998f, 0.979386f), 1.530559f), new ArmorPlateDef("Лоб башни", 100f, new Vector3(0.000000f, -0.843661f, 0.536876f), 0.557200f), new ArmorPlateDef("Борт башни", 82f, new Vector3(1.000000f, 0.000000f, 0.000000f), 0.698000f), new ArmorPlateDef("Крыша башни (по эталону)", 60f, new Vector3(0.000000f, 0.928477f, 0.371390f), 1.156009f), new ArmorPlateDef("Борт башни", 82f, new Vector3(-1.000000f, 0.000000f, 0.000000f), 0.698000f), new ArmorPlateDef("Корма башни", 82f, new Vector3(0.000000f, -0.041061f, -0.999157f), -1.118023f), new ArmorPlateDef("Крыша башни (по эталону)", 60f, new Vector3(0.000000f, 0.980581f, 0.196116f), 0.978306f), new ArmorPlateDef("Лоб башни", 100f, new Vector3(0.000000f, 0.529998f, 0.847999f), 1.541947f) };
            return d;
        }

        /// <summary>
        /// Cupola: a sixteen-sided prism from y = 0.8463 to 1.1443, centred at x = -0.21, z =
        /// -0.2131 with corner radius 0.383. It is therefore not mirrored across x = 0.
        /// </summary>
        private static ArmorBodyDef Vk3601hGCupola()
        {
            var d = new ArmorBodyDef();
            d.Name = "Cupola";
            d.Kind = ArmorKind.Primary;
            d.Frame = ArmorFrame.Turret;
            d.Linked = ModuleKind.None;
            d.Points = new[] { new Vector3(0.173000f, 0.846300f, -0.213100f), new Vector3(0.173000f, 1.144300f, -0.213100f), new Vector3(0.143846f, 0.846300f, -0.066532f), new Vector3(0.143846f, 1.144300f, -0.066532f), new Vector3(0.060822f, 0.846300f, 0.057722f), new Vector3(0.060822f, 1.144300f, 0.057722f), new Vector3(-0.063432f, 0.846300f, 0.140746f), new Vector3(-0.063432f, 1.144300f, 0.140746f), new Vector3(-0.210000f, 0.846300f, 0.169900f), new Vector3(-0.210000f, 1.144300f, 0.169900f), new Vector3(-0.356568f, 0.846300f, 0.140746f), new Vector3(-0.356568f, 1.144300f, 0.140746f), new Vector3(-0.480822f, 0.846300f, 0.057722f), new Vector3(-0.480822f, 1.144300f, 0.057722f), new Vector3(-0.563846f, 0.846300f, -0.066532f), new Vector3(-0.563846f, 1.144300f, -0.066532f), new Vector3(-0.593000f, 0.846300f, -0.213100f), new Vector3(-0.593000f, 1.144300f, -0.213100f), new Vector3(-0.563846f, 0.846300f, -0.359668f), new Vector3(-0.563846f, 1.144300f, -0.359668f), new Vector3(-0.480822f, 0.846300f, -0.483922f), new Vector3(-0.480822f, 1.144300f, -0.483922f), new Vector3(-0.356568f, 0.846300f, -0.566946f), new Vector3(-0.356568f, 1.144300f, -0.566946f), new Vector3(-0.210000f, 0.846300f, -0.596100f), new Vector3(-0.210000f, 1.144300f, -0.596100f), new Vector3(-0.063432f, 0.846300f, -0.566946f), new Vector3(-0.063432f, 1.144300f, -0.566946f), new Vector3(0.060822f, 0.846300f, -0.483922f), new Vector3(0.060822f, 1.144300f, -0.483922f), new Vector3(0.143846f, 0.846300f, -0.359668f), new Vector3(0.143846f, 1.144300f, -0.359668f) };
            // Eighteen faces: sixteen sides, roof and floor. Each side offset is the centre's dot
            // product plus the apothem 0.383 × 0.980785 = 0.375641. For normal (0.980785, 0,
            // 0.19509) that gives -0.205965 - 0.041574 + 0.375641 = 0.128102. The roof carries 26
            // with offset 1.144301, 0.000001 above the top vertices, and the sides and floor carry
            // 80.
            d.Plates = new[] { new ArmorPlateDef("Командирская башенка", 80f, new Vector3(0.980785f, 0.000000f, 0.195090f), 0.128102f), new ArmorPlateDef("Командирская башенка", 80f, new Vector3(-0.195090f, 0.000000f, -0.980785f), 0.625615f), new ArmorPlateDef("Командирская башенка", 80f, new Vector3(-0.195090f, 0.000000f, 0.980785f), 0.207604f), new ArmorPlateDef("Командирская башенка", 80f, new Vector3(0.831470f, 0.000000f, -0.555570f), 0.319424f), new ArmorPlateDef("Командирская башенка", 80f, new Vector3(0.195090f, 0.000000f, 0.980785f), 0.125666f), new ArmorPlateDef("Командирская башенка", 80f, new Vector3(0.555570f, 0.000000f, -0.831470f), 0.436157f), new ArmorPlateDef("Командирская башенка", 80f, new Vector3(-0.555570f, 0.000000f, 0.831470f), 0.315124f), new ArmorPlateDef("Командирская башенка", 80f, new Vector3(-0.831470f, 0.000000f, -0.555570f), 0.668641f), new ArmorPlateDef("Командирская башенка", 80f, new Vector3(0.831470f, 0.000000f, 0.555570f), 0.082640f), new ArmorPlateDef("Крыша башенки", 26f, new Vector3(-0.000000f, 1.000000f, 0.000000f), 1.144301f), new ArmorPlateDef("Командирская башенка", 80f, new Vector3(0.000000f, -1.000000f, 0.000000f), -0.846300f), new ArmorPlateDef("Командирская башенка", 80f, new Vector3(0.555570f, 0.000000f, 0.831470f), 0.081785f), new ArmorPlateDef("Командирская башенка", 80f, new Vector3(0.980785f, 0.000000f, -0.195090f), 0.211250f), new ArmorPlateDef("Командирская башенка", 80f, new Vector3(-0.831470f, 0.000000f, 0.555570f), 0.431857f), new ArmorPlateDef("Командирская башенка", 80f, new Vector3(-0.980785f, 0.000000f, 0.195090f), 0.540032f), new ArmorPlateDef("Командирская башенка", 80f, new Vector3(-0.555570f, 0.000000f, -0.831470f), 0.669497f), new ArmorPlateDef("Командирская башенка", 80f, new Vector3(-0.980785f, 0.000000f, -0.195090f), 0.623179f), new ArmorPlateDef("Командирская башенка", 80f, new Vector3(0.195090f, 0.000000f, -0.980785f), 0.543677f) };
            return d;
        }
    }
}
