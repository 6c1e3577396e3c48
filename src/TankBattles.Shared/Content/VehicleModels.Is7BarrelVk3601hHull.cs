/*
 * Defines the armor bodies for the IS-7's S70 barrel and for the vk3601h hull, tracks, standard
 * turret and its cupola. Each factory fills a new ArmorBodyDef. Points are the shape's vertices.
 * Plates are planes whose offset equals the normal dotted with the vertices on that face. Optional
 * Patches are quads lying on the plane of an existing plate, each with its own name and value.
 * Frame is Gun for the barrel, Turret for the turret and cupola, and Hull for the rest.
 */
using System.Numerics;
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content;

public static partial class VehicleModels
{
    /// <summary>
    /// An octagonal prism along +z from 0.75 to 5.992001, built from two rings of eight vertices.
    /// The ring's centre sits at y -0.011, halfway between the top vertex at 0.133337 and the
    /// bottom vertex at -0.155337.
    /// </summary>
    private static ArmorBodyDef Is7S70Barrel()
    {
        var b = new ArmorBodyDef();
        b.Name = "Barrel";
        b.Kind = ArmorKind.GunModule;
        b.Frame = ArmorFrame.Gun;
        b.Linked = ModuleKind.Gun;
        // Both rings list their corners in the same order, so vertex i and vertex i + 8 form one
        // lengthwise edge.
        b.Points = new[] {
            new Vector3(0.102062f, 0.091061f, 0.75f),
            new Vector3(0.144337f, -0.011f, 0.75f),
            new Vector3(0f, 0.133337f, 0.75f),
            new Vector3(-0.102062f, 0.091061f, 0.75f),
            new Vector3(-0.144337f, -0.011f, 0.75f),
            new Vector3(-0.102062f, -0.113062f, 0.75f),
            new Vector3(0f, -0.155337f, 0.75f),
            new Vector3(0.102062f, -0.113062f, 0.75f),
            new Vector3(0.102062f, 0.091061f, 5.992001f),
            new Vector3(0.144337f, -0.011f, 5.992001f),
            new Vector3(0f, 0.133337f, 5.992001f),
            new Vector3(-0.102062f, 0.091061f, 5.992001f),
            new Vector3(-0.144337f, -0.011f, 5.992001f),
            new Vector3(-0.102062f, -0.113062f, 5.992001f),
            new Vector3(0f, -0.155337f, 5.992001f),
            new Vector3(0.102062f, -0.113062f, 5.992001f)
        };
        // The eight side offsets differ because the axis is lowered by 0.011. The face distance
        // 0.144337·0.92388 ≈ 0.13335 becomes 0.13335 - 0.382683·0.011 ≈ 0.12914 for faces tilted
        // upward and 0.13756 for faces tilted downward. The rear cap uses normal -z, so its offset
        // is -0.75.
        b.Plates = new[] {
            new ArmorPlateDef("Ствол", 40f, new Vector3(0f, 0f, -1f), -0.75f),
            new ArmorPlateDef("Ствол", 40f, new Vector3(0f, 0f, 1f), 5.992f),
            new ArmorPlateDef("Ствол", 40f, new Vector3(0.92388f, 0.382683f, 0f), 0.12914f),
            new ArmorPlateDef("Ствол", 40f, new Vector3(0.382683f, 0.92388f, 0f), 0.123187f),
            new ArmorPlateDef("Ствол", 40f, new Vector3(-0.382683f, 0.92388f, 0f), 0.123187f),
            new ArmorPlateDef("Ствол", 40f, new Vector3(-0.92388f, 0.382683f, 0f), 0.12914f),
            new ArmorPlateDef("Ствол", 40f, new Vector3(-0.92388f, -0.382683f, 0f), 0.13756f),
            new ArmorPlateDef("Ствол", 40f, new Vector3(-0.382683f, -0.92388f, 0f), 0.143513f),
            new ArmorPlateDef("Ствол", 40f, new Vector3(0.382683f, -0.92388f, 0f), 0.143513f),
            new ArmorPlateDef("Ствол", 40f, new Vector3(0.92388f, -0.382683f, 0f), 0.13756f)
        };
        return b;
    }

    /// <summary>
    /// Seven vertices per side, mirrored at x = ±0.963, outline the lower hull in side view. The
    /// body runs from the bottom plane at y 0.41 up to an inner roof at y 1.4, with a two-plane
    /// nose and two sloped rear planes.
    /// </summary>
    private static ArmorBodyDef Vk3601hHullLower()
    {
        var b = new ArmorBodyDef();
        b.Name = "Hull lower";
        b.Kind = ArmorKind.Primary;
        b.Frame = ArmorFrame.Hull;
        b.Linked = ModuleKind.None;
        b.Points = new[] {
            new Vector3(0.963f, 0.41f, 2.326f),
            new Vector3(0.963f, 0.41f, -2.265f),
            new Vector3(0.963f, 1.4f, 2.013862f),
            new Vector3(0.963f, 1.4f, -2.736905f),
            new Vector3(0.963f, 1.156f, 2.9825f),
            new Vector3(0.963f, 0.624f, 2.684f),
            new Vector3(0.963f, 0.574201f, -2.396362f),
            new Vector3(-0.963f, 0.41f, 2.326f),
            new Vector3(-0.963f, 0.41f, -2.265f),
            new Vector3(-0.963f, 1.4f, 2.013862f),
            new Vector3(-0.963f, 1.4f, -2.736905f),
            new Vector3(-0.963f, 1.156f, 2.9825f),
            new Vector3(-0.963f, 0.624f, 2.684f),
            new Vector3(-0.963f, 0.574201f, -2.396362f)
        };
        // The sloped upper nose plane passes through (y 1.156, z 2.9825) and (1.4, 2.013862):
        // 0.969707·1.156 + 0.244269·2.9825 ≈ 1.8495, and the same sum holds at the second point.
        // The steeper lower front plane meets it along the y 1.156 edge. Both side planes use
        // offset 0.963 because the sign is carried by the normal.
        b.Plates = new[] {
            new ArmorPlateDef("Борт", 60f, new Vector3(1f, 0f, 0f), 0.963f),
            new ArmorPlateDef("Борт", 60f, new Vector3(-1f, 0f, 0f), 0.963f),
            new ArmorPlateDef("Днище", 20f, new Vector3(0f, -1f, 0f), -0.41f),
            new ArmorPlateDef("Крыша (внутр.)", 20f, new Vector3(0f, 1f, 0f), 1.4f),
            new ArmorPlateDef("Наклонный лобовой", 50f, new Vector3(0f, 0.969707f, 0.244269f), 1.849515f),
            new ArmorPlateDef("Нижний лобовой", 100f, new Vector3(-0f, -0.489327f, 0.8721f), 2.035378f),
            new ArmorPlateDef("Днище носа", 50f, new Vector3(-0f, -0.858338f, 0.513085f), 0.841516f),
            new ArmorPlateDef("Нижняя корма", 60f, new Vector3(0f, -0.624695f, -0.780869f), 1.512543f),
            new ArmorPlateDef("Корма", 60f, new Vector3(0f, -0.381237f, -0.924477f), 1.996475f)
        };
        return b;
    }

    /// <summary>
    /// Sits on top of the lower hull body. Its bottom plane at y 1.34 is 0.06 below the lower
    /// body's inner roof at 1.4, so the two bodies overlap in that band.
    /// </summary>
    private static ArmorBodyDef Vk3601hHullUpper()
    {
        var b = new ArmorBodyDef();
        b.Name = "Hull upper";
        b.Kind = ArmorKind.Primary;
        b.Frame = ArmorFrame.Hull;
        b.Linked = ModuleKind.None;
        b.Points = new[] {
            new Vector3(0.963f, 1.749f, 2.191f),
            new Vector3(0.963f, 1.749f, -1.96f),
            new Vector3(0.963f, 1.34f, 2.258519f),
            new Vector3(0.963f, 1.34f, -2.722162f),
            new Vector3(0.963f, 1.636668f, -2.844502f),
            new Vector3(-0.963f, 1.749f, 2.191f),
            new Vector3(-0.963f, 1.749f, -1.96f),
            new Vector3(-0.963f, 1.34f, 2.258519f),
            new Vector3(-0.963f, 1.34f, -2.722162f),
            new Vector3(-0.963f, 1.636668f, -2.844502f)
        };
        // The forward plate's offset holds at both of its edges: 0.162879·1.749 + 0.986646·2.191 ≈
        // 2.4466 and 0.162879·1.34 + 0.986646·2.258519 ≈ 2.4466. The rear plate has the same
        // normal as the lower body's rear plate, with offset 2.00572 instead of 1.996475.
        b.Plates = new[] {
            new ArmorPlateDef("Борт", 60f, new Vector3(1f, 0f, 0f), 0.963f),
            new ArmorPlateDef("Борт", 60f, new Vector3(-1f, 0f, 0f), 0.963f),
            new ArmorPlateDef("Крыша", 25f, new Vector3(0f, 1f, 0f), 1.749f),
            new ArmorPlateDef("Днище рубки", 25f, new Vector3(0f, -1f, 0f), -1.34f),
            new ArmorPlateDef("Верхний лобовой", 100f, new Vector3(-0f, 0.162879f, 0.986646f), 2.446618f),
            new ArmorPlateDef("Крыша МТО", 25f, new Vector3(-0f, 0.992032f, -0.125988f), 1.982f),
            new ArmorPlateDef("Корма", 60f, new Vector3(0f, -0.381237f, -0.924477f), 2.00572f)
        };
        // The patch reuses the forward plate's normal and offset, so its corners lie on that
        // plate: 0.162879·1.431536 + 0.986646·2.243408 ≈ 2.4466. It covers x -0.8 to -0.2 and
        // carries its own name and a value of 50, where the plate itself has 100.
        b.Patches = new[] {
            new ArmorPatchDef("Смотровой прибор", 50f, new Vector3(-0f, 0.162879f, 0.986646f), 2.446618f, new Vector3[] {
                    new Vector3(-0.2f, 1.431536f, 2.243408f),
                    new Vector3(-0.8f, 1.431536f, 2.243408f),
                    new Vector3(-0.8f, 1.658464f, 2.205946f),
                    new Vector3(-0.2f, 1.658464f, 2.205946f)
                })
        };
        return b;
    }

    /// <summary>
    /// Axis-aligned box from x -1.5594 to -1.0524, y 0.02 to 1.229187 and z -2.695957 to 2.937357.
    /// Its width 0.507 and its top match TrackWidth and TrackHeight in BuildVk3601h.
    /// </summary>
    private static ArmorBodyDef Vk3601hTrackLeft()
    {
        var b = new ArmorBodyDef();
        b.Name = "Track left";
        b.Kind = ArmorKind.Track;
        b.Frame = ArmorFrame.Hull;
        b.Linked = ModuleKind.TrackLeft;
        b.Points = new[] {
            new Vector3(-1.0524f, 1.229187f, 2.937357f),
            new Vector3(-1.0524f, 0.02f, 2.937357f),
            new Vector3(-1.0524f, 1.229187f, -2.695957f),
            new Vector3(-1.0524f, 0.02f, -2.695957f),
            new Vector3(-1.5594f, 1.229187f, 2.937357f),
            new Vector3(-1.5594f, 0.02f, 2.937357f),
            new Vector3(-1.5594f, 1.229187f, -2.695957f),
            new Vector3(-1.5594f, 0.02f, -2.695957f)
        };
        // Normal +x with offset -1.0524 puts the inner face at x = -1.0524. Normal -x with offset
        // 1.5594 puts the outer face at x = -1.5594.
        b.Plates = new[] {
            new ArmorPlateDef("Гусеница", 20f, new Vector3(1f, 0f, 0f), -1.0524f),
            new ArmorPlateDef("Гусеница", 20f, new Vector3(-1f, 0f, 0f), 1.5594f),
            new ArmorPlateDef("Гусеница", 20f, new Vector3(0f, 0f, 1f), 2.937357f),
            new ArmorPlateDef("Гусеница", 20f, new Vector3(0f, 0f, -1f), 2.695957f),
            new ArmorPlateDef("Гусеница", 20f, new Vector3(0f, 1f, 0f), 1.229187f),
            new ArmorPlateDef("Гусеница", 20f, new Vector3(0f, -1f, 0f), -0.02f)
        };
        return b;
    }

    /// <summary>
    /// The same box mirrored to x 1.0524 to 1.5594, so the offsets of the x faces swap: +x now uses
    /// 1.5594 and -x uses -1.0524.
    /// </summary>
    private static ArmorBodyDef Vk3601hTrackRight()
    {
        var b = new ArmorBodyDef();
        b.Name = "Track right";
        b.Kind = ArmorKind.Track;
        b.Frame = ArmorFrame.Hull;
        b.Linked = ModuleKind.TrackRight;
        b.Points = new[] {
            new Vector3(1.5594f, 1.229187f, 2.937357f),
            new Vector3(1.5594f, 0.02f, 2.937357f),
            new Vector3(1.5594f, 1.229187f, -2.695957f),
            new Vector3(1.5594f, 0.02f, -2.695957f),
            new Vector3(1.0524f, 1.229187f, 2.937357f),
            new Vector3(1.0524f, 0.02f, 2.937357f),
            new Vector3(1.0524f, 1.229187f, -2.695957f),
            new Vector3(1.0524f, 0.02f, -2.695957f)
        };
        b.Plates = new[] {
            new ArmorPlateDef("Гусеница", 20f, new Vector3(1f, 0f, 0f), 1.5594f),
            new ArmorPlateDef("Гусеница", 20f, new Vector3(-1f, 0f, 0f), -1.0524f),
            new ArmorPlateDef("Гусеница", 20f, new Vector3(0f, 0f, 1f), 2.937357f),
            new ArmorPlateDef("Гусеница", 20f, new Vector3(0f, 0f, -1f), 2.695957f),
            new ArmorPlateDef("Гусеница", 20f, new Vector3(0f, 1f, 0f), 1.229187f),
            new ArmorPlateDef("Гусеница", 20f, new Vector3(0f, -1f, 0f), -0.02f)
        };
        return b;
    }

    /// <summary>
    /// The turret's height runs from its bottom plane at y -0.06 to the roof at 0.7193, which
    /// equals TurretHeight of the S variant in BuildVk3601h.
    /// </summary>
    private static ArmorBodyDef Vk3601hSTurret()
    {
        var b = new ArmorBodyDef();
        b.Name = "Turret";
        b.Kind = ArmorKind.Primary;
        b.Frame = ArmorFrame.Turret;
        b.Linked = ModuleKind.None;
        // Most vertices come in pairs: a corner at or near roof height and a matching base corner
        // at y -0.06. Each pair is mirrored across x = 0 by another pair.
        b.Points = new[] {
            new Vector3(0.67285f, 0.7193f, -0.581429f),
            new Vector3(0.871277f, -0.06f, -0.7295f),
            new Vector3(0f, 0.586803f, -0.932647f),
            new Vector3(0f, 0.7193f, -0.891904f),
            new Vector3(0.143292f, -0.06f, -1.065416f),
            new Vector3(0.756315f, 0.718731f, -0.005654f),
            new Vector3(0.974837f, -0.06f, -0.013722f),
            new Vector3(0.755077f, 0.7193f, -0.013101f),
            new Vector3(0.738713f, 0.691034f, 0.356533f),
            new Vector3(0.946609f, -0.06f, 0.389538f),
            new Vector3(0.641225f, 0.658336f, 0.784128f),
            new Vector3(0.814471f, -0.06f, 0.918089f),
            new Vector3(0.520304f, 0.653166f, 0.851729f),
            new Vector3(0.705588f, -0.06f, 0.97748f),
            new Vector3(-0.520304f, 0.653166f, 0.851729f),
            new Vector3(-0.705588f, -0.06f, 0.97748f),
            new Vector3(-0.641225f, 0.658336f, 0.784128f),
            new Vector3(-0.814471f, -0.06f, 0.918089f),
            new Vector3(-0.738713f, 0.691034f, 0.356533f),
            new Vector3(-0.946609f, -0.06f, 0.389538f),
            new Vector3(-0.756315f, 0.718731f, -0.005654f),
            new Vector3(-0.974837f, -0.06f, -0.013722f),
            new Vector3(-0.67285f, 0.7193f, -0.581429f),
            new Vector3(-0.871277f, -0.06f, -0.7295f),
            new Vector3(-0.755077f, 0.7193f, -0.013101f),
            new Vector3(-0.143292f, -0.06f, -1.065416f)
        };
        // The sloped side and rear plates all share a y component of 0.26892 and come in mirrored
        // pairs with x negated. The centre front plate is tilted back 10°, since sin 10° =
        // 0.173648. The second roof plate falls slightly toward +z: 0.997089·0.718731 -
        // 0.076248·0.005654 ≈ 0.7162.
        b.Plates = new[] {
            new ArmorPlateDef("Корма башни", 80f, new Vector3(0.403545f, 0.26892f, -0.874548f), 0.973447f),
            new ArmorPlateDef("Борт башни", 80f, new Vector3(0.953237f, 0.26892f, -0.137915f), 0.915008f),
            new ArmorPlateDef("Борт башни", 80f, new Vector3(0.960811f, 0.26892f, 0.067257f), 0.919576f),
            new ArmorPlateDef("Борт башни", 80f, new Vector3(0.934405f, 0.26892f, 0.233601f), 0.959377f),
            new ArmorPlateDef("Лоб башни", 100f, new Vector3(0.461212f, 0.26892f, 0.845556f), 1.135805f),
            new ArmorPlateDef("Лоб башни", 100f, new Vector3(0f, 0.173648f, 0.984808f), 0.952211f),
            new ArmorPlateDef("Лоб башни", 100f, new Vector3(-0.461212f, 0.26892f, 0.845556f), 1.135805f),
            new ArmorPlateDef("Борт башни", 80f, new Vector3(-0.934405f, 0.26892f, 0.233601f), 0.959377f),
            new ArmorPlateDef("Борт башни", 80f, new Vector3(-0.960811f, 0.26892f, 0.067257f), 0.919576f),
            new ArmorPlateDef("Борт башни", 80f, new Vector3(-0.953237f, 0.26892f, -0.137915f), 0.915008f),
            new ArmorPlateDef("Корма башни", 80f, new Vector3(-0.403545f, 0.26892f, -0.874548f), 0.973447f),
            new ArmorPlateDef("Корма башни", 80f, new Vector3(0f, 0.201078f, -0.979575f), 1.031591f),
            new ArmorPlateDef("Крыша башни", 28f, new Vector3(0f, 1f, 0f), 0.7193f),
            new ArmorPlateDef("Крыша башни", 28f, new Vector3(0f, 0.997089f, 0.076248f), 0.716208f),
            new ArmorPlateDef("Днище башни", 28f, new Vector3(0f, -1f, 0f), 0.06f)
        };
        // Each Люк patch copies the plane of one middle side plate, so its quad lies on that face.
        // The two patches mirror each other in x, and their corners are listed in swapped pairs so
        // the winding stays the same after mirroring.
        b.Patches = new[] {
            new ArmorPatchDef("Люк", 60f, new Vector3(-0.960811f, 0.26892f, 0.067257f), 0.919576f, new Vector3[] {
                    new Vector3(-0.857633f, 0.31356f, 0.166978f),
                    new Vector3(-0.867972f, 0.316454f, 0.007702f),
                    new Vector3(-0.824848f, 0.470533f, 0.007695f),
                    new Vector3(-0.814508f, 0.467639f, 0.166972f)
                }),
            new ArmorPatchDef("Люк", 60f, new Vector3(0.960811f, 0.26892f, 0.067257f), 0.919576f, new Vector3[] {
                    new Vector3(0.867972f, 0.316454f, 0.007702f),
                    new Vector3(0.857633f, 0.31356f, 0.166978f),
                    new Vector3(0.814508f, 0.467639f, 0.166972f),
                    new Vector3(0.824848f, 0.470533f, 0.007695f)
                })
        };
        return b;
    }

    /// <summary>
    /// A 16-sided prism centred at x -0.44, z -0.3931, with corner radius 0.33 (0.77 - 0.44),
    /// running from y 0.6693 to 0.8863. Its base is 0.05 below the turret roof at 0.7193, so it
    /// rises out of the turret body.
    /// </summary>
    private static ArmorBodyDef Vk3601hSCupola()
    {
        var b = new ArmorBodyDef();
        b.Name = "Cupola";
        b.Kind = ArmorKind.Primary;
        b.Frame = ArmorFrame.Turret;
        b.Linked = ModuleKind.None;
        // For each corner around the ring, the list gives the base vertex then the top vertex, so
        // even indices sit at y 0.6693 and odd indices at 0.8863.
        b.Points = new[] {
            new Vector3(-0.11f, 0.6693f, -0.3931f),
            new Vector3(-0.11f, 0.8863f, -0.3931f),
            new Vector3(-0.13512f, 0.6693f, -0.266814f),
            new Vector3(-0.13512f, 0.8863f, -0.266814f),
            new Vector3(-0.206655f, 0.6693f, -0.159755f),
            new Vector3(-0.206655f, 0.8863f, -0.159755f),
            new Vector3(-0.313714f, 0.6693f, -0.08822f),
            new Vector3(-0.313714f, 0.8863f, -0.08822f),
            new Vector3(-0.44f, 0.6693f, -0.0631f),
            new Vector3(-0.44f, 0.8863f, -0.0631f),
            new Vector3(-0.566286f, 0.6693f, -0.08822f),
            new Vector3(-0.566286f, 0.8863f, -0.08822f),
            new Vector3(-0.673345f, 0.6693f, -0.159755f),
            new Vector3(-0.673345f, 0.8863f, -0.159755f),
            new Vector3(-0.74488f, 0.6693f, -0.266814f),
            new Vector3(-0.74488f, 0.8863f, -0.266814f),
            new Vector3(-0.77f, 0.6693f, -0.3931f),
            new Vector3(-0.77f, 0.8863f, -0.3931f),
            new Vector3(-0.74488f, 0.6693f, -0.519386f),
            new Vector3(-0.74488f, 0.8863f, -0.519386f),
            new Vector3(-0.673345f, 0.6693f, -0.626445f),
            new Vector3(-0.673345f, 0.8863f, -0.626445f),
            new Vector3(-0.566286f, 0.6693f, -0.69798f),
            new Vector3(-0.566286f, 0.8863f, -0.69798f),
            new Vector3(-0.44f, 0.6693f, -0.7231f),
            new Vector3(-0.44f, 0.8863f, -0.7231f),
            new Vector3(-0.313714f, 0.6693f, -0.69798f),
            new Vector3(-0.313714f, 0.8863f, -0.69798f),
            new Vector3(-0.206655f, 0.6693f, -0.626445f),
            new Vector3(-0.206655f, 0.8863f, -0.626445f),
            new Vector3(-0.13512f, 0.6693f, -0.519386f),
            new Vector3(-0.13512f, 0.8863f, -0.519386f)
        };
        // The side plates are not in angular order. Each offset is the normal dotted with the ring
        // centre plus the face distance 0.33·cos 11.25° ≈ 0.32366. For normal (-0.831469, 0,
        // 0.55557): 0.365846 - 0.218395 + 0.32366 ≈ 0.47111.
        b.Plates = new[] {
            new ArmorPlateDef("Командирская башенка", 80f, new Vector3(-0.831469f, 0f, 0.55557f), 0.471111f),
            new ArmorPlateDef("Командирская башенка", 80f, new Vector3(0.19509f, 0f, 0.980785f), -0.147727f),
            new ArmorPlateDef("Командирская башенка", 80f, new Vector3(0f, -1f, 0f), -0.6693f),
            new ArmorPlateDef("Командирская башенка", 80f, new Vector3(0.195091f, 0f, -0.980785f), 0.623366f),
            new ArmorPlateDef("Командирская башенка", 80f, new Vector3(-0.55557f, 0f, 0.831469f), 0.241259f),
            new ArmorPlateDef("Командирская башенка", 80f, new Vector3(0.980785f, 0f, -0.19509f), -0.031196f),
            new ArmorPlateDef("Крыша башенки", 26f, new Vector3(-0f, 1f, 0f), 0.8863f),
            new ArmorPlateDef("Командирская башенка", 80f, new Vector3(0.83147f, 0f, 0.55557f), -0.260582f),
            new ArmorPlateDef("Командирская башенка", 80f, new Vector3(-0.19509f, 0f, 0.980785f), 0.023952f),
            new ArmorPlateDef("Командирская башенка", 80f, new Vector3(-0.831469f, 0f, -0.55557f), 0.9079f),
            new ArmorPlateDef("Командирская башенка", 80f, new Vector3(-0.980785f, 0f, 0.19509f), 0.678515f),
            new ArmorPlateDef("Командирская башенка", 80f, new Vector3(-0.55557f, 0f, -0.83147f), 0.894961f),
            new ArmorPlateDef("Командирская башенка", 80f, new Vector3(-0.195091f, 0f, -0.980785f), 0.795046f),
            new ArmorPlateDef("Командирская башенка", 80f, new Vector3(0.980785f, 0f, 0.19509f), -0.184576f),
            new ArmorPlateDef("Командирская башенка", 80f, new Vector3(-0.980785f, 0f, -0.19509f), 0.831895f),
            new ArmorPlateDef("Командирская башенка", 80f, new Vector3(0.55557f, 0f, 0.83147f), -0.247642f),
            new ArmorPlateDef("Командирская башенка", 80f, new Vector3(0.55557f, 0f, -0.83147f), 0.406059f),
            new ArmorPlateDef("Командирская башенка", 80f, new Vector3(0.83147f, 0f, -0.55557f), 0.176207f)
        };
        return b;
    }
}
