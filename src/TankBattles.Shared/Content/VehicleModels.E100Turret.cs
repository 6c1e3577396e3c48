/*
 * Builds five armor bodies as new ArmorBodyDef objects. Three are spaced hull-frame segments whose
 * vertices sit at x between about 1.55 and 2.24 and at z between -3.186 and -3.97. The other two
 * are turret-frame bodies: the primary turret body of variant B and a spaced mantlet collar. Each
 * method allocates one object per call, sets its name, kind, frame and linked module, then fills a
 * vertex array and a plate array; only the turret body also gets a patch. BuildE100 puts the three
 * segments into its hull Bodies list and the two turret-frame bodies into turret variant B. The
 * methods share no state and can be called in any order.
 */
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content;

public static partial class VehicleModels
	{
		/// <summary>
		/// Builds a spaced hull-frame segment with 29 vertices and 23 plates, all plates carrying
		/// the same label and the same second argument, 60. Its vertices are reused exactly by
		/// E100SkirtR1B, so the two bodies fit edge to edge.
		/// </summary>
		private static ArmorBodyDef E100SkirtR0B( )
		{
			// A new object on every call, so a caller that edits the returned body does not change
			// what later calls return.
			ArmorBodyDef body = new ArmorBodyDef( );
			body.Name = "Skirt R0B";
			// Spaced, like the other two segments and the mantlet collar; the turret body further
			// down is the only Primary body built here.
			body.Kind = ArmorKind.Spaced;
			// Hull frame, so these coordinates share a space with the hull bodies listed in
			// BuildE100, not with the two Turret-frame bodies below.
			body.Frame = ArmorFrame.Hull;
			// None, so this body is linked to no module, unlike the track bodies in BuildE100's
			// list, which link TrackLeft or TrackRight.
			body.Linked = ModuleKind.None;
			// Vertices form slices of constant z: 3 at -3.186, then 4 at -3.4 and the same 4 x,y
			// pairs again at -3.39, 3 at -3.6 and at -3.59, 4 at -3.8 and at -3.79, and 4 at
			// -3.97. Each doubled slice repeats one outline 0.01 apart. (2.058871, 1.495397, -3.4)
			// and the last vertex, (1.706421, 1.770746, -3.97), also appear in E100SkirtR1B, so
			// the two segments share those points.
			body.Points = new System.Numerics.Vector3[ ]
			{
				new System.Numerics.Vector3( 2.2393f, 0.971f, -3.186f ),
				new System.Numerics.Vector3( 2.18249f, 0.951696f, -3.186f ),
				new System.Numerics.Vector3( 2.00889f, 1.462596f, -3.186f ),
				new System.Numerics.Vector3( 2.23f, 1.006f, -3.4f ),
				new System.Numerics.Vector3( 2.173363f, 0.986196f, -3.4f ),
				new System.Numerics.Vector3( 2.058871f, 1.495397f, -3.4f ),
				new System.Numerics.Vector3( 2.002234f, 1.475593f, -3.4f ),
				new System.Numerics.Vector3( 2.23f, 1.006f, -3.39f ),
				new System.Numerics.Vector3( 2.173363f, 0.986196f, -3.39f ),
				new System.Numerics.Vector3( 2.058871f, 1.495397f, -3.39f ),
				new System.Numerics.Vector3( 2.002234f, 1.475593f, -3.39f ),
				new System.Numerics.Vector3( 2.132036f, 1.107367f, -3.6f ),
				new System.Numerics.Vector3( 2.028032f, 1.542831f, -3.6f ),
				new System.Numerics.Vector3( 1.972067f, 1.521198f, -3.6f ),
				new System.Numerics.Vector3( 2.132036f, 1.107367f, -3.59f ),
				new System.Numerics.Vector3( 2.028032f, 1.542831f, -3.59f ),
				new System.Numerics.Vector3( 1.972067f, 1.521198f, -3.59f ),
				new System.Numerics.Vector3( 2.083f, 1.429f, -3.8f ),
				new System.Numerics.Vector3( 2.030994f, 1.399076f, -3.8f ),
				new System.Numerics.Vector3( 1.950933f, 1.658524f, -3.8f ),
				new System.Numerics.Vector3( 1.898928f, 1.6286f, -3.8f ),
				new System.Numerics.Vector3( 2.083f, 1.429f, -3.79f ),
				new System.Numerics.Vector3( 2.030994f, 1.399076f, -3.79f ),
				new System.Numerics.Vector3( 1.950933f, 1.658524f, -3.79f ),
				new System.Numerics.Vector3( 1.898928f, 1.6286f, -3.79f ),
				new System.Numerics.Vector3( 1.75f, 1.72f, -3.97f ),
				new System.Numerics.Vector3( 1.704481f, 1.68091f, -3.97f ),
				new System.Numerics.Vector3( 1.706421f, 1.770746f, -3.97f ),
				new System.Numerics.Vector3( 1.660902f, 1.731656f, -3.97f )
			};
			// Each plate is a plane given by a unit normal and an offset equal to the dot product
			// of that normal with the points on the face. The (0, 0, 1) plate at -3.186 holds the
			// z = -3.186 slice, and the (0, 0, -1) plate at 3.97 holds z = -3.97; these two cap
			// both ends. As a slanted example, (0.417126, 0.908848, 0) at 2.321133 holds
			// (1.706421, 1.770746): 0.711793 + 1.609340 = 2.321133.
			body.Plates = new ArmorPlateDef[ ]
			{
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( -0.747915f, -0.642291f, -0.167587f ), -1.689118f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( -0.678584f, -0.681932f, -0.272934f ), -1.219353f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( -0.08205f, -0.582742f, -0.808505f ), 2.090375f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.192171f, -0.333981f, -0.922782f ), 3.429606f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.235867f, -0.274655f, -0.932165f ), 3.641056f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.662335f, 0.381103f, -0.645037f ), 4.375382f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.632855f, 0.54348f, -0.551475f ), 4.231636f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( -0.570971f, 0.664867f, 0.481606f ), -1.708984f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( -0.904412f, -0.307312f, 0.295969f ), -3.209296f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( -0.799641f, -0.59725f, -0.062177f ), -2.115513f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.317365f, -0.933996f, -0.164106f ), 0.326609f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.325475f, -0.930798f, -0.166378f ), 0.355111f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.278f, -0.795027f, -0.539118f ), 1.653141f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.927612f, 0.373497f, -0.006043f ), 2.488906f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.882539f, 0.469589f, -0.024713f ), 2.60328f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.865858f, 0.498209f, -0.045586f ), 2.68875f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.417126f, 0.908848f, 0f ), 2.321133f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( -0f, 0f, -1f ), 3.97f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.966464f, 0.256803f, -0f ), 2.413558f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.832149f, 0.554552f, 0f ), 2.543205f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0f, 0f, 1f ), -3.186f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.827798f, 0.561001f, 0.005408f ), 2.524913f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.838384f, 0.54508f, 0f ), 2.541236f )
			};
			// Patches is never assigned here; of the five builders only E100BTurret sets one.
			return body;
		}

		/// <summary>
		/// Builds the segment next to E100SkirtR0B in the same layout, with 32 vertices and 29
		/// plates, all with one label and second argument 60. It is built the same way but with
		/// different numbers.
		/// </summary>
		private static ArmorBodyDef E100SkirtR1B( )
		{
			ArmorBodyDef body = new ArmorBodyDef( );
			body.Name = "Skirt R1B";
			body.Kind = ArmorKind.Spaced;
			body.Frame = ArmorFrame.Hull;
			body.Linked = ModuleKind.None;
			// Every slice here has exactly four vertices, at the same depths as R0B. From -3.4
			// down to -3.97, one edge reuses R0B's vertices: (2.058871, 1.495397, -3.4),
			// (2.028032, 1.542831, -3.6), (1.950933, 1.658524, -3.8) and (1.706421, 1.770746,
			// -3.97) occur in both. The other edge, for example (1.937, 1.597, -3.186) and
			// (1.932003, 1.605653, -3.4), reappears in E100SkirtR2B at every slice depth.
			body.Points = new System.Numerics.Vector3[ ]
			{
				new System.Numerics.Vector3( 2.0657f, 1.4819f, -3.186f ),
				new System.Numerics.Vector3( 2.025702f, 1.437176f, -3.186f ),
				new System.Numerics.Vector3( 1.937f, 1.597f, -3.186f ),
				new System.Numerics.Vector3( 1.897002f, 1.552276f, -3.186f ),
				new System.Numerics.Vector3( 2.058871f, 1.495397f, -3.4f ),
				new System.Numerics.Vector3( 2.019514f, 1.45011f, -3.4f ),
				new System.Numerics.Vector3( 1.932003f, 1.605653f, -3.4f ),
				new System.Numerics.Vector3( 1.892646f, 1.560366f, -3.4f ),
				new System.Numerics.Vector3( 2.058871f, 1.495397f, -3.39f ),
				new System.Numerics.Vector3( 2.019514f, 1.45011f, -3.39f ),
				new System.Numerics.Vector3( 1.932003f, 1.605653f, -3.39f ),
				new System.Numerics.Vector3( 1.892646f, 1.560366f, -3.39f ),
				new System.Numerics.Vector3( 2.028032f, 1.542831f, -3.6f ),
				new System.Numerics.Vector3( 1.99095f, 1.495662f, -3.6f ),
				new System.Numerics.Vector3( 1.909438f, 1.636063f, -3.6f ),
				new System.Numerics.Vector3( 1.872356f, 1.588894f, -3.6f ),
				new System.Numerics.Vector3( 2.028032f, 1.542831f, -3.59f ),
				new System.Numerics.Vector3( 1.99095f, 1.495662f, -3.59f ),
				new System.Numerics.Vector3( 1.909438f, 1.636063f, -3.59f ),
				new System.Numerics.Vector3( 1.872356f, 1.588894f, -3.59f ),
				new System.Numerics.Vector3( 1.950933f, 1.658524f, -3.8f ),
				new System.Numerics.Vector3( 1.922913f, 1.605469f, -3.8f ),
				new System.Numerics.Vector3( 1.853024f, 1.710233f, -3.8f ),
				new System.Numerics.Vector3( 1.825004f, 1.657178f, -3.8f ),
				new System.Numerics.Vector3( 1.950933f, 1.658524f, -3.79f ),
				new System.Numerics.Vector3( 1.922913f, 1.605469f, -3.79f ),
				new System.Numerics.Vector3( 1.853024f, 1.710233f, -3.79f ),
				new System.Numerics.Vector3( 1.825004f, 1.657178f, -3.79f ),
				new System.Numerics.Vector3( 1.706421f, 1.770746f, -3.97f ),
				new System.Numerics.Vector3( 1.686405f, 1.714183f, -3.97f ),
				new System.Numerics.Vector3( 1.674113f, 1.782178f, -3.97f ),
				new System.Numerics.Vector3( 1.654097f, 1.725615f, -3.97f )
			};
			// The end caps are again (0, 0, 1) at -3.186 and (0, 0, -1) at 3.97, so all three
			// segments end at the same two depths. Two plates, (0.832149, 0.554552, 0) at 2.543205
			// and (0.838384, 0.54508, 0) at 2.541236, also appear unchanged in R0B's list, on the
			// side where the two segments share vertices.
			body.Plates = new ArmorPlateDef[ ]
			{
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( -0.321053f, -0.907286f, -0.271583f ), -1.018494f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0f, 0f, 1f ), -3.186f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( -0.885333f, 0.313285f, 0.343567f ), -2.287778f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( -0.666046f, -0.744744f, 0.0417f ), -2.552396f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( -0.56808f, -0.822301f, -0.033268f ), -2.22656f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( -0.452151f, -0.881482f, -0.136193f ), -1.728317f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.672111f, -0.528373f, -0.518737f ), 2.415326f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( -0.076146f, -0.88473f, -0.459843f ), 0.180573f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.731003f, -0.635285f, -0.249094f ), 1.401955f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.759396f, -0.596992f, -0.258686f ), 1.550289f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.484035f, -0.255635f, -0.836876f ), 3.700472f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.505046f, -0.178716f, -0.844387f ), 3.897577f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.333247f, 0.941756f, 0.045183f ), 2.056895f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.238312f, 0.960023f, 0.146845f ), 1.526921f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( -0.690304f, 0.61736f, 0.377288f ), -1.553237f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.832149f, 0.554552f, 0f ), 2.543205f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.743971f, -0.665355f, -0.061727f ), 0.747493f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.753182f, -0.654561f, -0.065319f ), 0.793961f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.75455f, -0.398503f, -0.521393f ), 2.792442f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( -0f, 0f, -1f ), 3.97f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.8923f, 0.451442f, -0f ), 2.512217f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.465209f, 0.880852f, -0.08764f ), 2.701536f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.381539f, 0.924353f, 0f ), 2.28786f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.838384f, 0.54508f, 0f ), 2.541236f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.46465f, 0.879792f, 0.100335f ), 1.985386f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.663864f, 0.742305f, 0.090926f ), 2.181675f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.822328f, 0.568924f, 0.010115f ), 2.509544f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.827798f, 0.561001f, 0.005408f ), 2.524914f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.467006f, 0.884254f, 0f ), 2.377655f )
			};
			return body;
		}

		/// <summary>
		/// Builds the third segment with 30 vertices and 29 plates, again one label and second
		/// argument 60. It adjoins E100SkirtR1B through the vertices both lists hold.
		/// </summary>
		private static ArmorBodyDef E100SkirtR2B( )
		{
			ArmorBodyDef body = new ArmorBodyDef( );
			body.Name = "Skirt R2B";
			body.Kind = ArmorKind.Spaced;
			body.Frame = ArmorFrame.Hull;
			body.Linked = ModuleKind.None;
			// Each slice contains the vertex (1.586, 1.8026), so the segment narrows at that x and
			// y along its whole length. The -3.8 and -3.79 slices have three vertices where the
			// others have four. The depths match R0B and R1B: -3.186, the doubled pairs at -3.4,
			// -3.6 and -3.8, and -3.97.
			body.Points = new System.Numerics.Vector3[ ]
			{
				new System.Numerics.Vector3( 1.937f, 1.597f, -3.186f ),
				new System.Numerics.Vector3( 1.906674f, 1.545228f, -3.186f ),
				new System.Numerics.Vector3( 1.586f, 1.8026f, -3.186f ),
				new System.Numerics.Vector3( 1.555674f, 1.750828f, -3.186f ),
				new System.Numerics.Vector3( 1.932003f, 1.605653f, -3.4f ),
				new System.Numerics.Vector3( 1.902323f, 1.553509f, -3.4f ),
				new System.Numerics.Vector3( 1.586f, 1.8026f, -3.4f ),
				new System.Numerics.Vector3( 1.556319f, 1.750455f, -3.4f ),
				new System.Numerics.Vector3( 1.932003f, 1.605653f, -3.39f ),
				new System.Numerics.Vector3( 1.902323f, 1.553509f, -3.39f ),
				new System.Numerics.Vector3( 1.586f, 1.8026f, -3.39f ),
				new System.Numerics.Vector3( 1.556319f, 1.750455f, -3.39f ),
				new System.Numerics.Vector3( 1.909438f, 1.636063f, -3.6f ),
				new System.Numerics.Vector3( 1.881971f, 1.582719f, -3.6f ),
				new System.Numerics.Vector3( 1.586f, 1.8026f, -3.6f ),
				new System.Numerics.Vector3( 1.558533f, 1.749256f, -3.6f ),
				new System.Numerics.Vector3( 1.909438f, 1.636063f, -3.59f ),
				new System.Numerics.Vector3( 1.881971f, 1.582719f, -3.59f ),
				new System.Numerics.Vector3( 1.586f, 1.8026f, -3.59f ),
				new System.Numerics.Vector3( 1.558533f, 1.749256f, -3.59f ),
				new System.Numerics.Vector3( 1.853024f, 1.710233f, -3.8f ),
				new System.Numerics.Vector3( 1.83341f, 1.65353f, -3.8f ),
				new System.Numerics.Vector3( 1.586f, 1.8026f, -3.8f ),
				new System.Numerics.Vector3( 1.853024f, 1.710233f, -3.79f ),
				new System.Numerics.Vector3( 1.83341f, 1.65353f, -3.79f ),
				new System.Numerics.Vector3( 1.586f, 1.8026f, -3.79f ),
				new System.Numerics.Vector3( 1.674113f, 1.782178f, -3.97f ),
				new System.Numerics.Vector3( 1.660566f, 1.723728f, -3.97f ),
				new System.Numerics.Vector3( 1.586f, 1.8026f, -3.97f ),
				new System.Numerics.Vector3( 1.572453f, 1.744149f, -3.97f )
			};
			// The same two end caps appear, (0, 0, 1) at -3.186 and (0, 0, -1) at 3.97, here with
			// an exact 0f x component. The remaining plates have nonzero x and y components and
			// run between the slice outlines; several, such as (0.795934, 0.605383, 0) and
			// (0.803056, 0.595904, 0), have no z component and so are parallel to the z axis.
			body.Plates = new ArmorPlateDef[ ]
			{
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.795934f, 0.605383f, 0f ), 2.510232f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0f, 0f, 1f ), -3.186f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( -0.884937f, 0.465698f, -0.003477f ), -0.550238f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( -0.862868f, 0.505429f, 0f ), -0.457422f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.225782f, 0.974178f, 0f ), 2.114144f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.359099f, 0.933161f, 0.016052f ), 2.200507f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.503327f, 0.859279f, 0.091112f ), 2.056929f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.862275f, -0.505082f, -0.037079f ), 0.981745f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( -0.467927f, -0.883423f, -0.024669f ), -2.178677f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( -0.921709f, 0.38768f, -0.012529f ), -0.713257f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( -0.973409f, 0.225602f, -0.039734f ), -0.97941f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.803056f, 0.595904f, 0f ), 2.508322f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.865993f, 0.500056f, -0f ), 2.476018f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.86837f, -0.49428f, -0.040262f ), 1.020941f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.784805f, 0.619702f, 0.007064f ), 2.487328f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.648561f, -0.150315f, -0.746173f ), 3.780183f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.373091f, 0.927795f, 0f ), 2.278092f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0f, 0f, -1f ), 3.97f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.79099f, 0.611818f, 0.003781f ), 2.497745f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.858068f, -0.488416f, -0.158648f ), 1.412965f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( -0.365621f, -0.925592f, -0.09798f ), -1.800314f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( -0.219737f, -0.948099f, -0.229836f ), -1.086704f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( -0.499543f, -0.866262f, -0.006837f ), -2.269254f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.876504f, -0.451309f, -0.167515f ), 1.538314f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( -0.071933f, -0.945585f, -0.317323f ), -0.489609f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.637027f, -0.220354f, -0.738675f ), 3.610534f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.88112f, -0.304789f, -0.361567f ), 2.485432f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( 0.83165f, -0.428214f, -0.353541f ), 2.160146f ),
				new ArmorPlateDef( "Экран", 60f, new System.Numerics.Vector3( -0.505342f, -0.862919f, -0.000214f ), -2.29627f )
			};
			return body;
		}

		/// <summary>
		/// Builds the primary turret-frame body of variant B: 18 vertices, 11 labelled plates and
		/// one patch. The plates use four second-argument values, 250, 150, 65 and 55, according to
		/// their label.
		/// </summary>
		private static ArmorBodyDef E100BTurret( )
		{
			ArmorBodyDef body = new ArmorBodyDef( );
			body.Name = "Turret";
			body.Kind = ArmorKind.Primary;
			body.Frame = ArmorFrame.Turret;
			body.Linked = ModuleKind.None;
			// Vertices come in pairs mirrored across x = 0, for example (1.501732, 0.148103,
			// 1.7427) and (-1.501732, 0.148103, 1.7427). z runs from 1.7427 at the front face back
			// to -2.340485, and y runs from -0.06 up to 1.3242. Near-duplicate points such as
			// (1.502, 0.147611, 1.7427) and (1.501732, 0.148103, 1.7427) sit a fraction of a
			// millimetre apart where faces meet.
			body.Points = new System.Numerics.Vector3[ ]
			{
				new System.Numerics.Vector3( 1.501732f, 0.148103f, 1.7427f ),
				new System.Numerics.Vector3( -1.501732f, 0.148103f, 1.7427f ),
				new System.Numerics.Vector3( 1.502f, 0.147611f, 1.7427f ),
				new System.Numerics.Vector3( 1.502f, -0.06f, 1.7427f ),
				new System.Numerics.Vector3( -1.502f, 0.147611f, 1.7427f ),
				new System.Numerics.Vector3( -1.502f, -0.06f, 1.7427f ),
				new System.Numerics.Vector3( 0.860102f, 1.3242f, 1.03237f ),
				new System.Numerics.Vector3( -0.860102f, 1.3242f, 1.03237f ),
				new System.Numerics.Vector3( 1.502f, 0.147611f, -2.282833f ),
				new System.Numerics.Vector3( 1.502f, 0.147128f, -2.282547f ),
				new System.Numerics.Vector3( 1.502f, -0.06f, -0.715644f ),
				new System.Numerics.Vector3( -1.502f, 0.147611f, -2.282833f ),
				new System.Numerics.Vector3( -1.502f, 0.147128f, -2.282547f ),
				new System.Numerics.Vector3( -1.502f, -0.06f, -0.715644f ),
				new System.Numerics.Vector3( 0.860102f, 1.3242f, -2.04377f ),
				new System.Numerics.Vector3( 1.448962f, 0.244828f, -2.340485f ),
				new System.Numerics.Vector3( -0.860102f, 1.3242f, -2.04377f ),
				new System.Numerics.Vector3( -1.448962f, 0.244828f, -2.340485f )
			};
			// Offsets match the vertices. The (0, 0, 1) front plate at 1.7427 holds z = 1.7427,
			// the (±1, 0, 0) sides at 1.502 hold x = ±1.502, the (0, 1, 0) roof holds y = 1.3242,
			// and the (0, -1, 0) bottom at 0.06 holds y = -0.06, since -1 × -0.06 = 0.06. The
			// sloped front (0, 0.516994, 0.855989) at 1.568301 holds (0.860102, 1.3242, 1.03237):
			// 0.684604 + 0.883697 ≈ 1.568301.
			body.Plates = new ArmorPlateDef[ ]
			{
				new ArmorPlateDef( "Лоб башни", 250f, new System.Numerics.Vector3( 0f, 0f, 1f ), 1.7427f ),
				new ArmorPlateDef( "Лоб башни", 250f, new System.Numerics.Vector3( 0f, 0.516994f, 0.855989f ), 1.568301f ),
				new ArmorPlateDef( "Борт башни", 150f, new System.Numerics.Vector3( 1f, 0f, 0f ), 1.502f ),
				new ArmorPlateDef( "Борт башни", 150f, new System.Numerics.Vector3( -1f, 0f, 0f ), 1.502f ),
				new ArmorPlateDef( "Борт башни", 150f, new System.Numerics.Vector3( 0.877857f, 0.478922f, 0f ), 1.389236f ),
				new ArmorPlateDef( "Борт башни", 150f, new System.Numerics.Vector3( -0.877857f, 0.478922f, 0f ), 1.389236f ),
				new ArmorPlateDef( "Крыша башни", 65f, new System.Numerics.Vector3( 0f, 1f, 0f ), 1.3242f ),
				new ArmorPlateDef( "Корма башни", 150f, new System.Numerics.Vector3( 0f, 0.265063f, -0.964231f ), 2.321663f ),
				new ArmorPlateDef( "Корма башни", 150f, new System.Numerics.Vector3( 0f, -0.510077f, -0.860129f ), 1.888238f ),
				new ArmorPlateDef( "Днище башни", 55f, new System.Numerics.Vector3( 0f, -1f, 0f ), 0.06f ),
				new ArmorPlateDef( "Днище башни", 55f, new System.Numerics.Vector3( 0f, -0.991376f, -0.13105f ), 0.153267f )
			};
			// The patch plane repeats the upper rear plate, (0, 0.265063, -0.964231) at 2.321663,
			// to within the last normal digit, and its 16-point outline lies in that plane. For
			// (0.22, 0.7802, -2.193313): 0.265064×0.7802 + 0.964231×2.193313 ≈ 0.2068 + 2.1149 =
			// 2.3217. The ring is mirrored in x around (0, 0.7802) with half-width 0.22. Its
			// second argument is 100, against 150 on the plate.
			body.Patches = new ArmorPatchDef[ ]
			{
				new ArmorPatchDef( "Люк", 100f, new System.Numerics.Vector3( 0f, 0.265064f, -0.964231f ), 2.321663f, new System.Numerics.Vector3[ ]
				{
					new System.Numerics.Vector3( 0.22f, 0.7802f, -2.193313f ),
					new System.Numerics.Vector3( 0.203253f, 0.861379f, -2.170997f ),
					new System.Numerics.Vector3( 0.155563f, 0.930199f, -2.152079f ),
					new System.Numerics.Vector3( 0.08419f, 0.976183f, -2.139438f ),
					new System.Numerics.Vector3( 0f, 0.992331f, -2.134999f ),
					new System.Numerics.Vector3( -0.08419f, 0.976183f, -2.139438f ),
					new System.Numerics.Vector3( -0.155563f, 0.930199f, -2.152079f ),
					new System.Numerics.Vector3( -0.203253f, 0.861379f, -2.170997f ),
					new System.Numerics.Vector3( -0.22f, 0.7802f, -2.193313f ),
					new System.Numerics.Vector3( -0.203253f, 0.699021f, -2.215629f ),
					new System.Numerics.Vector3( -0.155563f, 0.630201f, -2.234548f ),
					new System.Numerics.Vector3( -0.08419f, 0.584216f, -2.247188f ),
					new System.Numerics.Vector3( -0f, 0.568069f, -2.251627f ),
					new System.Numerics.Vector3( 0.08419f, 0.584216f, -2.247188f ),
					new System.Numerics.Vector3( 0.155563f, 0.630201f, -2.234548f ),
					new System.Numerics.Vector3( 0.203253f, 0.699021f, -2.215629f )
				} )
			};
			return body;
		}

		/// <summary>
		/// Builds a spaced turret-frame body with 16 vertices and 10 plates, all with the same
		/// label and second argument 210.
		/// </summary>
		private static ArmorBodyDef E100BMantletCollar( )
		{
			ArmorBodyDef body = new ArmorBodyDef( );
			body.Name = "Mantlet collar";
			body.Kind = ArmorKind.Spaced;
			body.Frame = ArmorFrame.Turret;
			body.Linked = ModuleKind.None;
			// Every vertex has x = -0.52 or 0.52 with the same y and z, so the body is one y-z
			// profile extruded across a width of 1.04. The profile runs from (y 1.1602, z 1.1237)
			// forward and down to (0.4102, 1.5637), with its front-most point at z = 1.6787.
			body.Points = new System.Numerics.Vector3[ ]
			{
				new System.Numerics.Vector3( -0.52f, 1.1602f, 1.1237f ),
				new System.Numerics.Vector3( 0.52f, 1.1602f, 1.1237f ),
				new System.Numerics.Vector3( -0.52f, 1.1402f, 1.3237f ),
				new System.Numerics.Vector3( 0.52f, 1.1402f, 1.3237f ),
				new System.Numerics.Vector3( -0.52f, 1.1202f, 1.3937f ),
				new System.Numerics.Vector3( 0.52f, 1.1202f, 1.3937f ),
				new System.Numerics.Vector3( -0.52f, 0.8602f, 1.6237f ),
				new System.Numerics.Vector3( 0.52f, 0.8602f, 1.6237f ),
				new System.Numerics.Vector3( -0.52f, 0.7502f, 1.6787f ),
				new System.Numerics.Vector3( 0.52f, 0.7502f, 1.6787f ),
				new System.Numerics.Vector3( -0.52f, 0.5102f, 1.6737f ),
				new System.Numerics.Vector3( 0.52f, 0.5102f, 1.6737f ),
				new System.Numerics.Vector3( -0.52f, 0.4102f, 1.6137f ),
				new System.Numerics.Vector3( 0.52f, 0.4102f, 1.6137f ),
				new System.Numerics.Vector3( -0.52f, 0.4102f, 1.5637f ),
				new System.Numerics.Vector3( 0.52f, 0.4102f, 1.5637f )
			};
			// The (±1, 0, 0) plates at 0.52 close the two ends of the extrusion; the rest have
			// zero x component and follow the profile. For example, (0, -1, 0) at -0.4102 is the
			// downward-facing bottom at y = 0.4102, since -1 × 0.4102 = -0.4102. (0, 0.447213,
			// 0.894428) at 1.836974 holds (0.8602, 1.6237): 0.384693 + 1.452293 ≈ 1.836986.
			body.Plates = new ArmorPlateDef[ ]
			{
				new ArmorPlateDef( "Короб маски", 210f, new System.Numerics.Vector3( 0f, 0.961524f, 0.274721f ), 1.459978f ),
				new ArmorPlateDef( "Короб маски", 210f, new System.Numerics.Vector3( -1f, 0f, -0f ), 0.52f ),
				new ArmorPlateDef( "Короб маски", 210f, new System.Numerics.Vector3( 0f, 0.995037f, 0.099504f ), 1.266254f ),
				new ArmorPlateDef( "Короб маски", 210f, new System.Numerics.Vector3( 0f, -1f, -0f ), -0.4102f ),
				new ArmorPlateDef( "Короб маски", 210f, new System.Numerics.Vector3( 1f, 0f, -0f ), 0.52f ),
				new ArmorPlateDef( "Короб маски", 210f, new System.Numerics.Vector3( 0f, 0.662574f, 0.748997f ), 1.786092f ),
				new ArmorPlateDef( "Короб маски", 210f, new System.Numerics.Vector3( 0f, -0.506015f, -0.862525f ), -1.556297f ),
				new ArmorPlateDef( "Короб маски", 210f, new System.Numerics.Vector3( 0f, -0.514496f, 0.857493f ), 1.17269f ),
				new ArmorPlateDef( "Короб маски", 210f, new System.Numerics.Vector3( 0f, -0.020829f, 0.999783f ), 1.66271f ),
				new ArmorPlateDef( "Короб маски", 210f, new System.Numerics.Vector3( 0f, 0.447213f, 0.894428f ), 1.836974f )
			};
			return body;
		}
	}
