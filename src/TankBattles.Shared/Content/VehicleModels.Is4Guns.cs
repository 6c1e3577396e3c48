/*
 * Builds armor body definitions for a gun mantlet, a cupola zone, two gun barrels and a lower
 * hull. Each body is a point list plus a plate list. Each plate pairs a text label and a thickness
 * value with a unit normal and an offset. In the shown data, the offset equals the dot product of
 * the normal with the points on that plate's face, and the body's other points give smaller
 * values. The methods share no state, and each call allocates a new body and new arrays, so
 * callers can change one result without affecting another.
 */
using System.Numerics;
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content
{
	public static partial class VehicleModels
	{
		/// <summary>
		/// Mantlet body in the gun frame, linked to the gun module. All of its plates carry the
		/// same label and a thickness of 250, so the offsets and normals alone set the shape.
		/// </summary>
		private static ArmorBodyDef Is4T701Mantlet()
		{
			// A new instance is built on every call, so nothing is cached between calls.
			ArmorBodyDef b = new ArmorBodyDef();
			b.Name = "Mantlet";
			b.Kind = ArmorKind.Spaced;
			b.Frame = ArmorFrame.Gun;
			b.Linked = ModuleKind.Gun;
			// Points are laid out in rows of fixed y, from -0.2602 up to 0.2498. Each row samples
			// x at 0, ±0.2, 0.31 or -0.38, and 0.4 or -0.5, so the body is wider on the negative x
			// side. The z value peaks near x = 0 (0.5343 in the middle rows) and falls off toward
			// the edges and the top and bottom rows. The last four points sit at z = 0.0543 and
			// close the back.
			b.Points = new Vector3[]
			{
				new Vector3(0f, -0.2602f, 0.2043f), new Vector3(0.2f, -0.2602f, 0.2043f), new Vector3(0.31f, -0.2602f, 0.2043f), new Vector3(0.4f, -0.2602f, 0.1543f),
				new Vector3(-0.2f, -0.2602f, 0.2043f), new Vector3(-0.38f, -0.2602f, 0.2043f), new Vector3(-0.5f, -0.2602f, 0.1543f), new Vector3(0f, -0.2202f, 0.3443f),
				new Vector3(0.2f, -0.2202f, 0.3243f), new Vector3(0.31f, -0.2202f, 0.2743f), new Vector3(0.4f, -0.2202f, 0.2243f), new Vector3(-0.2f, -0.2202f, 0.3243f),
				new Vector3(-0.38f, -0.2202f, 0.2743f), new Vector3(-0.5f, -0.2202f, 0.2243f), new Vector3(0f, -0.1802f, 0.5043f), new Vector3(0.2f, -0.1802f, 0.4243f),
				new Vector3(0.31f, -0.1802f, 0.3143f), new Vector3(0.4f, -0.1802f, 0.2643f), new Vector3(-0.2f, -0.1802f, 0.4243f), new Vector3(-0.38f, -0.1802f, 0.3143f),
				new Vector3(-0.5f, -0.1802f, 0.2643f), new Vector3(0f, -0.1002f, 0.5343f), new Vector3(0.2f, -0.1002f, 0.4543f), new Vector3(0.31f, -0.1002f, 0.3543f),
				new Vector3(0.4f, -0.1002f, 0.3043f), new Vector3(-0.2f, -0.1002f, 0.4543f), new Vector3(-0.38f, -0.1002f, 0.3543f), new Vector3(-0.5f, -0.1002f, 0.3043f),
				new Vector3(0f, 0.0198f, 0.5343f), new Vector3(0.2f, 0.0198f, 0.4643f), new Vector3(0.31f, 0.0198f, 0.3643f), new Vector3(0.4f, 0.0198f, 0.3143f),
				new Vector3(-0.2f, 0.0198f, 0.4643f), new Vector3(-0.38f, 0.0198f, 0.3643f), new Vector3(-0.5f, 0.0198f, 0.3143f), new Vector3(0f, 0.1398f, 0.5343f),
				new Vector3(0.2f, 0.1398f, 0.4243f), new Vector3(0.31f, 0.1398f, 0.3443f), new Vector3(0.4f, 0.1398f, 0.2943f), new Vector3(-0.2f, 0.1398f, 0.4243f),
				new Vector3(-0.38f, 0.1398f, 0.3443f), new Vector3(-0.5f, 0.1398f, 0.2943f), new Vector3(0f, 0.1798f, 0.5243f), new Vector3(0.2f, 0.1798f, 0.3943f),
				new Vector3(0.31f, 0.1798f, 0.3243f), new Vector3(0.4f, 0.1798f, 0.2743f), new Vector3(-0.2f, 0.1798f, 0.3943f), new Vector3(-0.38f, 0.1798f, 0.3243f),
				new Vector3(-0.5f, 0.1798f, 0.2743f), new Vector3(0.2f, 0.2198f, 0.3443f), new Vector3(0.31f, 0.2198f, 0.3043f), new Vector3(0.4f, 0.2198f, 0.2543f),
				new Vector3(-0.2f, 0.2198f, 0.3443f), new Vector3(-0.38f, 0.2198f, 0.3043f), new Vector3(-0.5f, 0.2198f, 0.2543f), new Vector3(0f, 0.2498f, 0.2243f),
				new Vector3(0.2f, 0.2498f, 0.2243f), new Vector3(0.31f, 0.2498f, 0.2243f), new Vector3(0.4f, 0.2498f, 0.1743f), new Vector3(-0.2f, 0.2498f, 0.2243f),
				new Vector3(-0.38f, 0.2498f, 0.2243f), new Vector3(-0.5f, 0.2498f, 0.1743f), new Vector3(-0.31f, -0.2602f, 0.0543f), new Vector3(-0.31f, 0.2498f, 0.0543f),
				new Vector3(0.31f, -0.2602f, 0.0543f), new Vector3(0.31f, 0.2498f, 0.0543f)
			};
			// The axis-aligned plates bound the body. The normal (0,-1,0) with offset 0.2602 gives
			// the floor y = -0.2602, and (0,1,0) with 0.2498 gives the top. The normals (1,0,0)
			// with 0.4 and (-1,0,0) with 0.5 give x from -0.5 to 0.4. The normal (0,0,-1) with
			// -0.0543 is the back face at z = 0.0543; its offset is negative because the normal
			// points toward -z while the face lies at positive z. The sloped plates cover the
			// curved front between those limits.
			b.Plates = new ArmorPlateDef[]
			{
				new ArmorPlateDef("Маска орудия", 250, new Vector3(-0.210191f, -0.848847f, 0.485055f), 0.400809f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(-0.197324f, -0.858362f, 0.473579f), 0.395081f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(-0f, -1f, 0f), 0.2602f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(-0.465746f, -0f, -0.884918f), 0.09633f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(-0.533699f, 0.033138f, -0.845025f), 0.12784f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(-0.352864f, -0.661623f, 0.661621f), 0.470523f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(1f, 0f, -0f), 0.4f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(-0.186857f, -0.864212f, 0.467142f), 0.391311f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(-0.430549f, -0.40364f, 0.807281f), 0.501375f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(-0.423999f, -0.317999f, 0.847998f), 0.501909f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(0f, -0.966235f, 0.257663f), 0.304055f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(-1f, 0f, 0f), 0.5f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(0.191461f, 0.919007f, 0.344629f), 0.366221f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(0.35074f, -0.328818f, 0.876847f), 0.501447f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(-0.370285f, -0.077142f, 0.92571f), 0.502337f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(-0f, 0f, -1f), -0.0543f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(0.1633f, -0.898146f, 0.408249f), 0.367726f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(0.242388f, -0.866539f, 0.4363f), 0.38975f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(0.743294f, 0f, -0.668965f), 0.194096f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(0.799778f, 0.023523f, -0.599834f), 0.221236f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(-0.221132f, 0.818193f, 0.530718f), 0.425366f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(-0.144761f, 0.926466f, 0.347426f), 0.364368f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(0f, 0.973841f, 0.22723f), 0.294233f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(-0.104153f, 0.931236f, 0.349215f), 0.35053f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(-0.442326f, 0.147442f, 0.884652f), 0.502128f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(-0.424705f, 0.191706f, 0.884802f), 0.49955f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(-0.330351f, 0f, 0.943858f), 0.504304f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(0.330351f, 0f, 0.943858f), 0.504304f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(0.370285f, -0.077142f, 0.92571f), 0.502337f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(0.574695f, -0.287348f, 0.766261f), 0.491844f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(0.581914f, -0.363697f, 0.727393f), 0.490554f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(0.492365f, -0.615459f, 0.615457f), 0.470517f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(0.306925f, -0.826336f, 0.472192f), 0.410642f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(0.502609f, 0.386622f, 0.773245f), 0.482659f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(-0.35074f, -0.328818f, 0.876847f), 0.501447f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(-0.445976f, -0.074329f, 0.891953f), 0.501857f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(0.473503f, 0.278531f, 0.835593f), 0.488181f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(0.436436f, 0.218218f, 0.872871f), 0.496882f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(-0.422142f, 0.219866f, 0.879463f), 0.500634f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(0.127324f, 0.928708f, 0.348267f), 0.349578f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(0.335908f, 0.722207f, 0.604635f), 0.446863f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(0.470128f, 0.444714f, 0.76237f), 0.47967f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(0.524874f, 0.269166f, 0.8075f), 0.485227f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(0.594736f, 0.132164f, 0.792983f), 0.489746f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(-0f, 1f, 0f), 0.2498f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(0.598671f, -0.066519f, 0.798228f), 0.489035f),
				new ArmorPlateDef("Маска орудия", 250, new Vector3(-0.408248f, 0.408248f, 0.816497f), 0.501492f)
			};
			return b;
		}

		/// <summary>
		/// Cupola zone in the turret frame with no linked module. It is a twelve-sided prism with a
		/// slightly smaller twelve-sided top ring.
		/// </summary>
		private static ArmorBodyDef Is4T701CupolaZone()
		{
			ArmorBodyDef b = new ArmorBodyDef();
			b.Name = "Cupola zone";
			b.Kind = ArmorKind.Primary;
			b.Frame = ArmorFrame.Turret;
			b.Linked = ModuleKind.None;
			// Rings at y = 0.7267, 0.7867 and 0.8617 are centered on x = -0.52, z = -0.6098 with
			// radius 0.24. For example, the point (-0.288178, -0.547683) is 0.231822 in x and
			// 0.062117 in z from the center, which is 0.24 in total. The last ring, at y = 0.8867,
			// has radius 0.21 and forms the roof edge.
			b.Points = new Vector3[]
			{
				new Vector3(-0.28817800f, 0.72670000f, -0.54768300f), new Vector3(-0.35029400f, 0.72670000f, -0.44009400f), new Vector3(-0.45788300f, 0.72670000f, -0.37797800f), new Vector3(-0.58211700f, 0.72670000f, -0.37797800f),
				new Vector3(-0.68970600f, 0.72670000f, -0.44009400f), new Vector3(-0.75182200f, 0.72670000f, -0.54768300f), new Vector3(-0.75182200f, 0.72670000f, -0.67191700f), new Vector3(-0.68970600f, 0.72670000f, -0.77950600f),
				new Vector3(-0.58211700f, 0.72670000f, -0.84162200f), new Vector3(-0.45788300f, 0.72670000f, -0.84162200f), new Vector3(-0.35029400f, 0.72670000f, -0.77950600f), new Vector3(-0.28817800f, 0.72670000f, -0.67191700f),
				new Vector3(-0.28817800f, 0.78670000f, -0.54768300f), new Vector3(-0.35029400f, 0.78670000f, -0.44009400f), new Vector3(-0.45788300f, 0.78670000f, -0.37797800f), new Vector3(-0.58211700f, 0.78670000f, -0.37797800f),
				new Vector3(-0.68970600f, 0.78670000f, -0.44009400f), new Vector3(-0.75182200f, 0.78670000f, -0.54768300f), new Vector3(-0.75182200f, 0.78670000f, -0.67191700f), new Vector3(-0.68970600f, 0.78670000f, -0.77950600f),
				new Vector3(-0.58211700f, 0.78670000f, -0.84162200f), new Vector3(-0.45788300f, 0.78670000f, -0.84162200f), new Vector3(-0.35029400f, 0.78670000f, -0.77950600f), new Vector3(-0.28817800f, 0.78670000f, -0.67191700f),
				new Vector3(-0.28817800f, 0.86170000f, -0.54768300f), new Vector3(-0.35029400f, 0.86170000f, -0.44009400f), new Vector3(-0.45788300f, 0.86170000f, -0.37797800f), new Vector3(-0.58211700f, 0.86170000f, -0.37797800f),
				new Vector3(-0.68970600f, 0.86170000f, -0.44009400f), new Vector3(-0.75182200f, 0.86170000f, -0.54768300f), new Vector3(-0.75182200f, 0.86170000f, -0.67191700f), new Vector3(-0.68970600f, 0.86170000f, -0.77950600f),
				new Vector3(-0.58211700f, 0.86170000f, -0.84162200f), new Vector3(-0.45788300f, 0.86170000f, -0.84162200f), new Vector3(-0.35029400f, 0.86170000f, -0.77950600f), new Vector3(-0.28817800f, 0.86170000f, -0.67191700f),
				new Vector3(-0.31715600f, 0.88670000f, -0.55544800f), new Vector3(-0.37150800f, 0.88670000f, -0.46130800f), new Vector3(-0.46564800f, 0.88670000f, -0.40695600f), new Vector3(-0.57435200f, 0.88670000f, -0.40695600f),
				new Vector3(-0.66849200f, 0.88670000f, -0.46130800f), new Vector3(-0.72284400f, 0.88670000f, -0.55544800f), new Vector3(-0.72284400f, 0.88670000f, -0.66415200f), new Vector3(-0.66849200f, 0.88670000f, -0.75829200f),
				new Vector3(-0.57435200f, 0.88670000f, -0.81264400f), new Vector3(-0.46564800f, 0.88670000f, -0.81264400f), new Vector3(-0.37150800f, 0.88670000f, -0.75829200f), new Vector3(-0.31715600f, 0.88670000f, -0.66415200f)
			};
			// The plates are 12 vertical walls (normal y = 0), 12 sloped plates (normal y =
			// 0.757164) joining the 0.8617 ring to the 0.8867 ring, a roof with its own label and
			// thickness 30, and a bottom at y = 0.726701. Each wall offset is the normal dotted
			// with the ring center plus the apothem 0.24 × cos 15° ≈ 0.231822. For normal (1,0,0)
			// that gives -0.52 + 0.231822 = -0.288178, and -0.288178 is the x shared by the two
			// vertices on that face. The plates are not sorted by direction, so matching a plate
			// to a face needs its normal, not its position in the array.
			b.Plates = new ArmorPlateDef[]
			{
				new ArmorPlateDef("Командирская башенка", 140, new Vector3(0.5f, 0f, -0.866026f), 0.499925f),
				new ArmorPlateDef("Командирская башенка", 140, new Vector3(-1f, -0f, 0f), 0.751822f),
				new ArmorPlateDef("Командирская башенка", 140, new Vector3(0f, -1f, 0f), -0.726701f),
				new ArmorPlateDef("Командирская башенка", 140, new Vector3(-0.866026f, 0f, 0.5f), 0.377255f),
				new ArmorPlateDef("Командирская башенка", 140, new Vector3(0.653225f, 0.757164f, 0f), 0.464204f),
				new ArmorPlateDef("Командирская башенка", 140, new Vector3(-0.5f, 0f, 0.866026f), -0.03628f),
				new ArmorPlateDef("Командирская башенка", 140, new Vector3(-0.326612f, 0.757164f, 0.565709f), 0.628749f),
				new ArmorPlateDef("Командирская башенка", 140, new Vector3(-0.866026f, 0f, -0.5f), 0.987055f),
				new ArmorPlateDef("Командирская башенка", 140, new Vector3(0.565709f, 0.757164f, -0.326612f), 0.70888f),
				new ArmorPlateDef("Командирская башенка", 140, new Vector3(-0.653225f, 0.757164f, 0f), 1.143557f),
				new ArmorPlateDef("Крыша башенки", 30, new Vector3(0f, 1f, 0f), 0.8867f),
				new ArmorPlateDef("Командирская башенка", 140, new Vector3(0.866026f, 0f, -0.5f), 0.086389f),
				new ArmorPlateDef("Командирская башенка", 140, new Vector3(-0.5f, 0f, -0.866026f), 1.019925f),
				new ArmorPlateDef("Командирская башенка", 140, new Vector3(0f, 0.757164f, -0.653225f), 1.202217f),
				new ArmorPlateDef("Командирская башенка", 140, new Vector3(0f, 0.757164f, 0.653225f), 0.405544f),
				new ArmorPlateDef("Командирская башенка", 140, new Vector3(1f, 0f, 0f), -0.288178f),
				new ArmorPlateDef("Командирская башенка", 140, new Vector3(-0.565709f, 0.757164f, -0.326612f), 1.297217f),
				new ArmorPlateDef("Командирская башенка", 140, new Vector3(-0.565709f, 0.757164f, 0.326612f), 0.898881f),
				new ArmorPlateDef("Командирская башенка", 140, new Vector3(-0f, 0f, -1f), 0.841622f),
				new ArmorPlateDef("Командирская башенка", 140, new Vector3(0.866026f, 0f, 0.5f), -0.523411f),
				new ArmorPlateDef("Командирская башенка", 140, new Vector3(0.5f, 0f, 0.866026f), -0.55628f),
				new ArmorPlateDef("Командирская башенка", 140, new Vector3(0.565709f, 0.757164f, 0.326612f), 0.310544f),
				new ArmorPlateDef("Командирская башенка", 140, new Vector3(0.326612f, 0.757164f, -0.565709f), 0.979012f),
				new ArmorPlateDef("Командирская башенка", 140, new Vector3(0f, 0f, 1f), -0.377978f),
				new ArmorPlateDef("Командирская башенка", 140, new Vector3(0.326612f, 0.757164f, 0.565709f), 0.289073f),
				new ArmorPlateDef("Командирская башенка", 140, new Vector3(-0.326612f, 0.757164f, -0.565709f), 1.318688f)
			};
			return b;
		}

		/// <summary>
		/// Barrel body for the gun module in the gun frame. It is an octagonal prism along z from
		/// 0.539 to 4.29, with thickness 30 on every plate.
		/// </summary>
		private static ArmorBodyDef Is4D25TBarrel()
		{
			ArmorBodyDef b = new ArmorBodyDef();
			b.Name = "Barrel";
			b.Kind = ArmorKind.GunModule;
			b.Frame = ArmorFrame.Gun;
			b.Linked = ModuleKind.Gun;
			// Each octagon is centered on x = 0.004, y = -0.015, not on the axis, with
			// circumradius 0.110242; for example, 0.114242 - 0.004 = 0.110242. The first eight
			// points are the near ring and the last eight repeat them at the far end.
			b.Points = new Vector3[]
			{
				new Vector3(0.081953f, 0.062953f, 0.539f), new Vector3(0.114242f, -0.015f, 0.539f), new Vector3(0.00400f, 0.095242f, 0.539f), new Vector3(-0.073953f, 0.062953f, 0.539f),
				new Vector3(-0.106242f, -0.015f, 0.539f), new Vector3(-0.073953f, -0.092953f, 0.539f), new Vector3(0.00400f, -0.125242f, 0.539f), new Vector3(0.081953f, -0.092953f, 0.539f),
				new Vector3(0.081953f, 0.062953f, 4.29f), new Vector3(0.114242f, -0.015f, 4.29f), new Vector3(0.00400f, 0.095242f, 4.29f), new Vector3(-0.073953f, 0.062953f, 4.29f),
				new Vector3(-0.106242f, -0.015f, 4.29f), new Vector3(-0.073953f, -0.092953f, 4.29f), new Vector3(0.00400f, -0.125242f, 4.29f), new Vector3(0.081953f, -0.092953f, 4.29f)
			};
			// The two end caps are z = 0.539 (written as normal -z with offset -0.539) and z =
			// 4.29. Because the octagon is off center, the side offsets differ: each is the
			// center's dot product with the normal plus the apothem 0.110242 × 0.92388 ≈ 0.10185.
			// For normal (0.92388, 0.382683, 0), the center gives 0.003695 - 0.00574 = -0.002045,
			// so the offset is 0.10185 - 0.002045 = 0.099805. Changing the center or radius means
			// recomputing all eight side offsets this way.
			b.Plates = new ArmorPlateDef[]
			{
				new ArmorPlateDef("Ствол", 30, new Vector3(0f, 0f, -1f), -0.539f),
				new ArmorPlateDef("Ствол", 30, new Vector3(0f, 0f, 1f), 4.29f),
				new ArmorPlateDef("Ствол", 30, new Vector3(0.92388f, 0.382683f, 0f), 0.099805f),
				new ArmorPlateDef("Ствол", 30, new Vector3(0.382683f, 0.92388f, 0f), 0.089523f),
				new ArmorPlateDef("Ствол", 30, new Vector3(-0.382683f, 0.92388f, 0f), 0.086461f),
				new ArmorPlateDef("Ствол", 30, new Vector3(-0.92388f, 0.382683f, 0f), 0.092414f),
				new ArmorPlateDef("Ствол", 30, new Vector3(-0.92388f, -0.382683f, 0f), 0.103895f),
				new ArmorPlateDef("Ствол", 30, new Vector3(-0.382683f, -0.92388f, 0f), 0.114177f),
				new ArmorPlateDef("Ствол", 30, new Vector3(0.382683f, -0.92388f, 0f), 0.117239f),
				new ArmorPlateDef("Ствол", 30, new Vector3(0.92388f, -0.382683f, 0f), 0.111286f)
			};
			return b;
		}

		/// <summary>
		/// Barrel body built the same way as the preceding one, with thickness 40. It is a longer,
		/// thicker octagonal prism from z = 0.54 to 5.146.
		/// </summary>
		private static ArmorBodyDef Is4M62Barrel()
		{
			ArmorBodyDef b = new ArmorBodyDef();
			b.Name = "Barrel";
			b.Kind = ArmorKind.GunModule;
			b.Frame = ArmorFrame.Gun;
			b.Linked = ModuleKind.Gun;
			// The octagon uses the same center (0.004, -0.015) with circumradius 0.159112, giving
			// an apothem of about 0.147. The ring order matches the other barrel: the near ring
			// first, then the far ring.
			b.Points = new Vector3[]
			{
				new Vector3(0.116509f, 0.097509f, 0.540f), new Vector3(0.163112f, -0.0150f, 0.540f), new Vector3(0.00400f, 0.144112f, 0.540f), new Vector3(-0.108509f, 0.097509f, 0.540f),
				new Vector3(-0.155112f, -0.0150f, 0.540f), new Vector3(-0.108509f, -0.127509f, 0.540f), new Vector3(0.00400f, -0.174112f, 0.540f), new Vector3(0.116509f, -0.127509f, 0.540f),
				new Vector3(0.116509f, 0.097509f, 5.146f), new Vector3(0.163112f, -0.0150f, 5.146f), new Vector3(0.00400f, 0.144112f, 5.146f), new Vector3(-0.108509f, 0.097509f, 5.146f),
				new Vector3(-0.155112f, -0.0150f, 5.146f), new Vector3(-0.108509f, -0.127509f, 5.146f), new Vector3(0.00400f, -0.174112f, 5.146f), new Vector3(0.116509f, -0.127509f, 5.146f)
			};
			// The side offsets follow the same rule, center dot normal plus apothem. For normal
			// (0.92388, 0.382683, 0) that is -0.002045 + 0.147 ≈ 0.144955. Each side offset is
			// larger than its counterpart in the other barrel by the difference in apothem.
			b.Plates = new ArmorPlateDef[]
			{
				new ArmorPlateDef("Ствол", 40, new Vector3(0f, 0f, -1f), -0.54f),
				new ArmorPlateDef("Ствол", 40, new Vector3(0f, 0f, 1f), 5.146f),
				new ArmorPlateDef("Ствол", 40, new Vector3(0.92388f, 0.382683f, 0f), 0.144955f),
				new ArmorPlateDef("Ствол", 40, new Vector3(0.382683f, 0.92388f, 0f), 0.134673f),
				new ArmorPlateDef("Ствол", 40, new Vector3(-0.382683f, 0.92388f, 0f), 0.131611f),
				new ArmorPlateDef("Ствол", 40, new Vector3(-0.92388f, 0.382683f, 0f), 0.137564f),
				new ArmorPlateDef("Ствол", 40, new Vector3(-0.92388f, -0.382683f, 0f), 0.149045f),
				new ArmorPlateDef("Ствол", 40, new Vector3(-0.382683f, -0.92388f, 0f), 0.159327f),
				new ArmorPlateDef("Ствол", 40, new Vector3(0.382683f, -0.92388f, 0f), 0.162389f),
				new ArmorPlateDef("Ствол", 40, new Vector3(0.92388f, -0.382683f, 0f), 0.156436f)
			};
			return b;
		}

		/// <summary>
		/// Lower hull body in the hull frame with no linked module. It is mirrored about x = 0:
		/// sides at x = ±0.89, floor at y = 0.496, inner roof at y = 1.19, a sloped front and a
		/// two-plate rear.
		/// </summary>
		private static ArmorBodyDef Is7HullLower()
		{
			ArmorBodyDef b = new ArmorBodyDef();
			b.Name = "Hull lower";
			b.Kind = ArmorKind.Primary;
			b.Frame = ArmorFrame.Hull;
			b.Linked = ModuleKind.None;
			// The first seven points are on the x = 0.89 side and the next seven repeat them at x
			// = -0.89. The last three points lie on the x = 0 centerline, where the mirrored front
			// plates meet in a ridge.
			b.Points = new Vector3[]
			{
				new Vector3(0.89f, 0.496f, 3.01f), new Vector3(0.89f, 0.496f, -3.365f), new Vector3(0.89f, 1.19f, 2.745687f), new Vector3(0.89f, 1.19f, -3.265216f),
				new Vector3(0.89f, 0.819295f, 3.402703f), new Vector3(0.89f, 0.996998f, 3.195384f), new Vector3(0.89f, 0.940298f, -3.602836f), new Vector3(-0.89f, 0.496f, 3.01f),
				new Vector3(-0.89f, 0.496f, -3.365f), new Vector3(-0.89f, 1.19f, 2.745687f), new Vector3(-0.89f, 1.19f, -3.265216f), new Vector3(-0.89f, 0.819295f, 3.402703f),
				new Vector3(-0.89f, 0.996998f, 3.195384f), new Vector3(-0.89f, 0.940298f, -3.602836f), new Vector3(0f, 1.19f, 3.3338f), new Vector3(0f, 1.031969f, 3.661036f),
				new Vector3(0f, 1.067192f, 3.619944f)
			};
			// The plate offsets are consistent with the points. For the lower front plate, normal
			// (0, -0.772034, 0.635581) dotted with (0.89, 0.496, 3.01) gives -0.38293 + 1.91310 =
			// 1.53017. Each mirrored front pair differs only in the sign of the normal's x, so
			// both keep the same offset. For example, the lower pair with offset 2.969043 passes
			// through both (0.89, 0.819295, 3.402703) and the centerline point (0, 1.031969,
			// 3.661036). The rear plates carry thickness 70, against 150 for the sides and front.
			b.Plates = new ArmorPlateDef[]
			{
				new ArmorPlateDef("Борт", 150, new Vector3(1.0000000f, 0f, -0f), 0.89f),
				new ArmorPlateDef("Борт", 150, new Vector3(-1.0000000f, 0f, 0f), 0.89f),
				new ArmorPlateDef("Днище", 30, new Vector3(0f, -1.0000000f, 0f), -0.496f),
				new ArmorPlateDef("Крыша (внутр.)", 30, new Vector3(0f, 1.0000000f, 0f), 1.19f),
				new ArmorPlateDef("Нижний лобовой", 150, new Vector3(-0f, -0.772034f, 0.635581f), 1.530171f),
				new ArmorPlateDef("Нижний носовой лист", 150, new Vector3(0.34728200f, 0.71200100f, 0.61028600f), 2.969043f),
				new ArmorPlateDef("Нижний носовой лист", 150, new Vector3(-0.34728200f, 0.71200100f, 0.61028600f), 2.969043f),
				new ArmorPlateDef("Носовой лист", 150, new Vector3(0.25219200f, 0.88923800f, 0.38164700f), 2.330528f),
				new ArmorPlateDef("Носовой лист", 150, new Vector3(-0.25219200f, 0.88923800f, 0.38164700f), 2.330528f),
				new ArmorPlateDef("Нижняя корма", 70, new Vector3(0f, -0.471943f, -0.88162900f), 2.732599f),
				new ArmorPlateDef("Корма", 70, new Vector3(0f, 0.80399800f, -0.59463200f), 2.898358f)
			};
			return b;
		}
	}
}
