/*
 * Builds and caches the hull, turret, gun and armor layout for each vehicle model and composes
 * them into one VehicleModelDef per chosen turret and gun. Each VehicleModelSource is built on
 * first access through its property and kept in a static field. For turns external turret and gun
 * ids into variant keys through the source's TurretKeys and GunKeys maps, falling back to the
 * first variant. It then merges hull, turret and gun data into one definition and lists the
 * unselected variants' scene nodes as hidden. Composed results are cached by resolved key under a
 * lock.
 */
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content
{
public static partial class VehicleModels
{
    /// <summary>
    /// Each field stays null until its property getter first builds the source; after that the same
    /// instance is returned.
    /// </summary>
    static VehicleModelSource _kv, _pz4, _is, _tiger, _kv3, _is3, _is4, _is7, _vk3601h, _tiger2, _e75, _e100;

    /// <summary>
    /// Keyed by "vehicleId|turretKey|gunKey" built from resolved variant keys. It is only read or
    /// written inside lock (Composed), and no shown code removes entries.
    /// </summary>
    static readonly Dictionary<string, VehicleModelDef> Composed = new Dictionary<string, VehicleModelDef>();

    /// <summary>
    /// Returns null when Source finds nothing for vehicleId. Otherwise it returns the cached or
    /// newly composed definition for the resolved turret and gun, so equal inputs return the same
    /// instance.
    /// </summary>
    public static VehicleModelDef For(string vehicleId, string turretId, string gunId)
    {
        var src = Source(vehicleId);
        if (src == null) return null;
        // A null or unmapped turretId falls back to the first turret. For Kv,
        // "ussr:kv:turret:kv_2" gives "KV2", while null or an unknown id gives "KV1".
        string t; string tKey = (turretId != null && src.TurretKeys.TryGetValue(turretId, out t)) ? t : src.Turrets[0].Key;
        // GunKey receives the raw turretId, not tKey. A null turretId therefore skips the
        // turret-qualified lookup even though the first turret is used.
        string gKey = GunKey(src, turretId, gunId);
        // Built from resolved keys, so different ids that resolve to the same variants share one
        // cache entry. For example, For("kv") with no ids and an explicit kv_1 turret with zis_5
        // both end in "|KV1|ZiS5".
        string key = vehicleId + "|" + tKey + "|" + gKey;
        // Lookup and insert happen inside one lock, so concurrent callers compose each key at most
        // once and never write the dictionary at the same time.
        lock (Composed)
        {
            VehicleModelDef d; if (Composed.TryGetValue(key, out d)) return d;
            // First throws if no variant has this key. Every value in TurretKeys and GunKeys must
            // therefore match a Key in Turrets or Guns.
            var turret = src.Turrets.First(x => x.Key == tKey);
            var gun = src.Guns.First(x => x.Key == gKey);
            d = new VehicleModelDef
            {
                Name = src.Name,
                TurretNode = turret.Node, GunNode = turret.GunNode,
                BarrelNode = gun.Node, MuzzleNode = gun.Muzzle,
                HiddenNodes = src.Turrets.Where(x => x != turret).Select(x => x.Node)
                    .Concat(src.Guns.Where(x => x != gun).Select(x => x.Node)).ToArray(),
                TurretPivot = src.TurretPivot, GunPivotInTurret = turret.GunPivotInTurret,
                BarrelLength = gun.BarrelLength, BarrelRadius = gun.BarrelRadius,
                WheelZ = src.WheelZ, WheelRadius = src.WheelRadius,
                TrackGauge = src.TrackGauge, TrackWidth = src.TrackWidth, TrackHeight = src.TrackHeight,
                RoofY = src.RoofY, SponsonY = src.SponsonY, LowerHalfWidth = src.LowerHalfWidth, HullHalfWidth = src.HullHalfWidth,
                TurretHeight = turret.TurretHeight, TurretRadius = turret.TurretRadius,
                Bodies = src.Bodies.Concat(turret.Bodies).Concat(gun.Bodies).ToArray(),
                Modules = src.Modules.Concat(turret.Modules).ToArray(),
                DriverSlot = src.DriverSlot, RadioSlot = src.RadioSlot,
                TurretSlots = turret.TurretSlots
            };
            // The cached definition is shared by every later caller with the same key, so changing
            // its arrays or fields affects all of them.
            Composed[key] = d;
            return d;
        }
    }

    /// <summary>
    /// Resolution order: a null gunId gives the first gun; then "turretId/gunId" is tried, then the
    /// plain gunId; otherwise the first gun is used. For Kv, kv_2 with "ussr:gun:76_mm_zis_5"
    /// matches the qualified entry "ZiS5K2", while the same gun with a null turretId gives "ZiS5".
    /// </summary>
    public static string GunKey(VehicleModelSource src, string turretId, string gunId)
    {
        if (gunId == null) return src.Guns[0].Key;
        string k; if (turretId != null && src.GunKeys.TryGetValue(turretId + "/" + gunId, out k)) return k;
        string k2; return src.GunKeys.TryGetValue(gunId, out k2) ? k2 : src.Guns[0].Key;
    }
    /// <summary>
    /// Resolves to the first turret and first gun of the source.
    /// </summary>
    public static VehicleModelDef For(string vehicleId) { return For(vehicleId, null, null); }

    public static VehicleModelSource Kv
    {
        // The build is not under a lock, so simultaneous first reads can each build a source; the
        // last assignment is kept.
        get { return _kv ?? (_kv = BuildKv()); }
    }

    /// <summary>
    /// Hull-level data is shared by every turret and gun combination; per-variant data lives in
    /// Turrets and Guns.
    /// </summary>
    static VehicleModelSource BuildKv()
    {
        var s = new VehicleModelSource();
        s.Name = "kv";
        s.TurretPivot = new Vector3(0f, 1.6909f, 0.5362f);
        // Six road-wheel positions along Z, in ascending order.
        s.WheelZ = new float[] { -2.0528f, -1.2839f, -0.4478f, 0.4591f, 1.416f, 2.3263f };
        s.WheelRadius = 0.3563f;
        s.TrackGauge = 2.6286f;
        s.TrackWidth = 0.6837f;
        s.TrackHeight = 1.2374f;
        s.RoofY = 1.62f;
        s.SponsonY = 1.28f;
        s.LowerHalfWidth = 0.94f;
        s.HullHalfWidth = 0.94f;
        // Hull and track armor only; turret and gun bodies are appended per variant in For.
        s.Bodies = new ArmorBodyDef[] { KvHullLower(), KvHullUpper(), KvTrackLeft(), KvTrackRight() };
            // Each box takes a kind, a frame and two corners; in every entry here the first corner
            // is smaller on each axis. The TurretRotator box is centred on TurretPivot in X and Z:
            // (-0.2638 + 1.3362) / 2 = 0.5362.
            s.Modules = new ModuleBoxDef[] {
            new ModuleBoxDef(ModuleKind.Engine, ArmorFrame.Hull, new Vector3(-0.75f, 0.482f, -2.7f), new Vector3(0.75f, 1.5f, -1.15f)),
            new ModuleBoxDef(ModuleKind.Engine, ArmorFrame.Hull, new Vector3(-0.75f, 0.522f, -3.05f), new Vector3(0.75f, 1.05f, -2.7f)),
            new ModuleBoxDef(ModuleKind.FuelTank, ArmorFrame.Hull, new Vector3(-0.86f, 0.482f, -1.05f), new Vector3(-0.54f, 1.23f, 0.1f)),
            new ModuleBoxDef(ModuleKind.FuelTank, ArmorFrame.Hull, new Vector3(0.54f, 0.482f, -1.05f), new Vector3(0.86f, 1.23f, 0.1f)),
            new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(-0.6f, 0.462f, -0.6f), new Vector3(0.6f, 0.782f, 1.25f)),
            new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(-0.86f, 0.852f, 0.15f), new Vector3(-0.64f, 1.22f, 1.25f)),
            new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(0.64f, 0.852f, 0.15f), new Vector3(0.86f, 1.22f, 1.25f)),
            new ModuleBoxDef(ModuleKind.Radio, ArmorFrame.Hull, new Vector3(0.3f, 1.05f, 1.75f), new Vector3(0.8f, 1.45f, 2.2f)),
            new ModuleBoxDef(ModuleKind.TurretRotator, ArmorFrame.Hull, new Vector3(-0.8f, 1.46f, -0.2638f), new Vector3(0.8f, 1.6f, 1.3362f))
        };
        s.DriverSlot = new Vector3(-0.38f, 1f, 2.2f);
        s.RadioSlot = new Vector3(0.42f, 1f, 2.2f);
        // KV1 comes first and is the default turret. Each variant brings its own gun node, gun
        // pivot, crew slots, armor bodies and Turret-frame modules.
        s.Turrets = new TurretVariantDef[] {
            new TurretVariantDef { Key="KV1", Node="Turret@KV1", GunNode="Gun@KV1", GunPivotInTurret=new Vector3(0f,0.3933f,0.8146f), TurretHeight=0.8166f, TurretRadius=0.92f,
                TurretSlots=new Vector3[]{new Vector3(-0.42f,0.2591f,0.2138f),new Vector3(0.42f,0.2591f,0.0138f),new Vector3(-0.35f,0.3091f,-0.5862f),new Vector3(0.3f,0.3091f,-0.6362f)},
                Bodies=new ArmorBodyDef[]{ KvKV1Turret(), KvKV1TurretRing(), KvKV1Mantlet(), KvKV1CupolaZone() },
                Modules=new ModuleBoxDef[]{ new ModuleBoxDef(ModuleKind.Surveying, ArmorFrame.Turret, new Vector3(-0.6f,0.5091f,-0.2362f), new Vector3(-0.2f,0.7891f,0.2638f)),
                    new ModuleBoxDef(ModuleKind.Gun, ArmorFrame.Turret, new Vector3(-0.18f,0.2591f,-0.1362f), new Vector3(0.18f,0.6091f,0.8138f)) } },
            new TurretVariantDef { Key="KV2", Node="Turret@KV2", GunNode="Gun@KV2", GunPivotInTurret=new Vector3(0f,0.8711f,1.0236f), TurretHeight=1.3645f, TurretRadius=1f,
                TurretSlots=new Vector3[]{new Vector3(-0.45f,0.4091f,0.2138f),new Vector3(0.45f,0.4091f,0.0138f),new Vector3(-0.4f,0.5091f,-0.8362f),new Vector3(0.35f,0.5091f,-0.9362f)},
                Bodies=new ArmorBodyDef[]{ KvKV2Turret(), KvKV2TurretRing(), KvKV2Mantlet(), KvKV2CupolaZone() },
                Modules=new ModuleBoxDef[]{ new ModuleBoxDef(ModuleKind.Surveying, ArmorFrame.Turret, new Vector3(-0.65f,1.0591f,-0.4362f), new Vector3(-0.25f,1.3391f,0.0138f)),
                    new ModuleBoxDef(ModuleKind.Gun, ArmorFrame.Turret, new Vector3(-0.22f,0.6591f,0.0638f), new Vector3(0.22f,1.1091f,0.9138f)) } } };
        // ZiS5 comes first and is the default gun. The K2 entries are the ZiS5, S54 and U11 as
        // mounted in the KV2 turret, with longer barrels, such as ZiS5 2.278 against ZiS5K2 2.425.
        s.Guns = new GunVariantDef[] {
            new GunVariantDef { Key="ZiS5", Node="Barrel@ZiS5", Muzzle="Muzzle@ZiS5", BarrelLength=2.278f, BarrelRadius=0.0651f, Bodies=new ArmorBodyDef[]{ KvZiS5Barrel() } },
            new GunVariantDef { Key="S54", Node="Barrel@S54", Muzzle="Muzzle@S54", BarrelLength=2.79f, BarrelRadius=0.0704f, Bodies=new ArmorBodyDef[]{ KvS54Barrel() } },
            new GunVariantDef { Key="U11", Node="Barrel@U11", Muzzle="Muzzle@U11", BarrelLength=1.707f, BarrelRadius=0.0945f, Bodies=new ArmorBodyDef[]{ KvU11Barrel() } },
            new GunVariantDef { Key="U11K2", Node="Barrel@U11K2", Muzzle="Muzzle@U11K2", BarrelLength=1.854f, BarrelRadius=0.0945f, Bodies=new ArmorBodyDef[]{ KvU11K2Barrel() } },
            new GunVariantDef { Key="M10", Node="Barrel@M10", Muzzle="Muzzle@M10", BarrelLength=2.231f, BarrelRadius=0.1292f, Bodies=new ArmorBodyDef[]{ KvM10Barrel() } },
            new GunVariantDef { Key="ZiS6", Node="Barrel@ZiS6", Muzzle="Muzzle@ZiS6", BarrelLength=4.496f, BarrelRadius=0.0955f, Bodies=new ArmorBodyDef[]{ KvZiS6Barrel() } },
            new GunVariantDef { Key="ZiS5K2", Node="Barrel@ZiS5K2", Muzzle="Muzzle@ZiS5K2", BarrelLength=2.425f, BarrelRadius=0.0651f, Bodies=new ArmorBodyDef[]{ KvZiS5K2Barrel() } },
            new GunVariantDef { Key="S54K2", Node="Barrel@S54K2", Muzzle="Muzzle@S54K2", BarrelLength=2.937f, BarrelRadius=0.0704f, Bodies=new ArmorBodyDef[]{ KvS54K2Barrel() } } };
        // Maps external turret ids to the Key values used in Turrets.
        s.TurretKeys = new Dictionary<string,string> {
            {"ussr:kv:turret:kv_1","KV1"}, {"ussr:kv:turret:kv_2","KV2"} };
        // Guns that differ by turret have a "turret/gun" entry for each turret plus a plain
        // fallback that picks the KV1 version. M10 and ZiS6 have only plain entries, so they
        // resolve the same way in either turret.
        s.GunKeys = new Dictionary<string,string> {
            {"ussr:kv:turret:kv_1/ussr:gun:76_mm_zis_5","ZiS5"}, {"ussr:kv:turret:kv_2/ussr:gun:76_mm_zis_5","ZiS5K2"}, {"ussr:gun:76_mm_zis_5","ZiS5"},
            {"ussr:kv:turret:kv_1/ussr:gun:122_mm_u_11","U11"}, {"ussr:kv:turret:kv_2/ussr:gun:122_mm_u_11","U11K2"}, {"ussr:gun:122_mm_u_11","U11"},
            {"ussr:kv:turret:kv_1/ussr:gun:76_mm_s_54","S54"}, {"ussr:kv:turret:kv_2/ussr:gun:76_mm_s_54","S54K2"}, {"ussr:gun:76_mm_s_54","S54"},
            {"ussr:gun:152_mm_m_10","M10"}, {"ussr:gun:107_mm_zis_6","ZiS6"} };
        return s;
    }

    public static VehicleModelSource Pz4
    {
        get { return _pz4 ?? (_pz4 = BuildPz4()); }
    }

    /// <summary>
    /// Built the same way as Kv; only the data differs.
    /// </summary>
    static VehicleModelSource BuildPz4()
    {
        var s = new VehicleModelSource();
        s.Name = "pz4";
        s.TurretPivot = new Vector3(-0.07f, 1.7022f, -0.1704f);
        // Eight road-wheel positions along Z, in ascending order.
        s.WheelZ = new float[] { -1.7427f, -1.229f, -0.7086f, -0.1948f, 0.3473f, 0.8611f, 1.3695f, 1.8833f };
        s.WheelRadius = 0.2836f;
        s.TrackGauge = 2.41f;
        s.TrackWidth = 0.39f;
        s.TrackHeight = 1.1374f;
        s.RoofY = 1.702f;
        s.SponsonY = 1.25f;
        s.LowerHalfWidth = 0.95f;
        s.HullHalfWidth = 1.2335f;
        s.Bodies = new ArmorBodyDef[] { Pz4HullLower(), Pz4HullUpper(), Pz4TrackLeft(), Pz4TrackRight() };
        // The TurretRotator box is centred on TurretPivot in X and Z: (-0.82 + 0.68) / 2 = -0.07
        // and (-0.9204 + 0.5796) / 2 = -0.1704.
        s.Modules = new ModuleBoxDef[] {
            new ModuleBoxDef(ModuleKind.Engine, ArmorFrame.Hull, new Vector3(-0.7f, 0.47f, -2.2f), new Vector3(0.7f, 1.55f, -1.05f)),
            new ModuleBoxDef(ModuleKind.Engine, ArmorFrame.Hull, new Vector3(-0.6f, 0.51f, 1.95f), new Vector3(0.6f, 0.95f, 2.55f)),
            new ModuleBoxDef(ModuleKind.FuelTank, ArmorFrame.Hull, new Vector3(-0.89f, 0.45f, -1.05f), new Vector3(-0.3f, 1.2f, -0.6f)),
            new ModuleBoxDef(ModuleKind.FuelTank, ArmorFrame.Hull, new Vector3(0.3f, 0.45f, -1.05f), new Vector3(0.89f, 1.2f, -0.6f)),
            new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(-1.1735f, 1.28f, -0.55f), new Vector3(-0.97f, 1.63f, 0.4f)),
            new ModuleBoxDef(ModuleKind.AmmoRack, ArmorFrame.Hull, new Vector3(0.97f, 1.28f, -0.55f), new Vector3(1.1735f, 1.63f, 0.4f)),
            new ModuleBoxDef(ModuleKind.Radio, ArmorFrame.Hull, new Vector3(0.3f, 1.3f, 1.1f), new Vector3(0.75f, 1.55f, 1.5f)),
            new ModuleBoxDef(ModuleKind.TurretRotator, ArmorFrame.Hull, new Vector3(-0.82f, 1.5522f, -0.9204f), new Vector3(0.68f, 1.6822f, 0.5796f))
        };
        s.DriverSlot = new Vector3(-0.45f, 0.95f, 1.45f);
        s.RadioSlot = new Vector3(0.45f, 0.95f, 1.45f);
        // G comes first and is the default turret. G and H share the gun pivot, slots and modules
        // and differ only in armor bodies: H adds fifteen turret skirt bodies between its cupola
        // and mantlet.
        s.Turrets = new TurretVariantDef[] {
            new TurretVariantDef { Key="G", Node="Turret@G", GunNode="Gun@G", GunPivotInTurret=new Vector3(0.0007f,0.3113f,0.7177f), TurretHeight=0.6498f, TurretRadius=1f,
                TurretSlots=new Vector3[]{new Vector3(-0.4f,0.1478f,0.3204f),new Vector3(0.42f,0.1478f,0.1704f),new Vector3(0f,0.2478f,-0.5796f),new Vector3(0.3f,0.1978f,-0.2796f)},
                Bodies=new ArmorBodyDef[]{ Pz4GTurret(), Pz4GCupola(), Pz4GMantlet() },
                Modules=new ModuleBoxDef[]{ new ModuleBoxDef(ModuleKind.Surveying, ArmorFrame.Turret, new Vector3(-0.2f,0.5198f,-0.8146f), new Vector3(0.2f,0.8198f,-0.4146f)),
                    new ModuleBoxDef(ModuleKind.Gun, ArmorFrame.Turret, new Vector3(-0.2f,0.1778f,0.1704f), new Vector3(0.2f,0.4378f,0.8904f)) } },
            new TurretVariantDef { Key="H", Node="Turret@H", GunNode="Gun@H", GunPivotInTurret=new Vector3(0.0007f,0.3113f,0.7177f), TurretHeight=0.6498f, TurretRadius=1f,
                TurretSlots=new Vector3[]{new Vector3(-0.4f,0.1478f,0.3204f),new Vector3(0.42f,0.1478f,0.1704f),new Vector3(0f,0.2478f,-0.5796f),new Vector3(0.3f,0.1978f,-0.2796f)},
                Bodies=new ArmorBodyDef[]{ Pz4HTurret(), Pz4HCupola(), Pz4HTurretSkirt0(), Pz4HTurretSkirt1(), Pz4HTurretSkirt2(), Pz4HTurretSkirt3(), Pz4HTurretSkirt4(), Pz4HTurretSkirt5(), Pz4HTurretSkirt6(), Pz4HTurretSkirt7(), Pz4HTurretSkirt8(), Pz4HTurretSkirt9(), Pz4HTurretSkirt10(), Pz4HTurretSkirt11(), Pz4HTurretSkirt12(), Pz4HTurretSkirt13(), Pz4HTurretSkirt14(), Pz4HMantlet() },
                Modules=new ModuleBoxDef[]{ new ModuleBoxDef(ModuleKind.Surveying, ArmorFrame.Turret, new Vector3(-0.2f,0.5198f,-0.8146f), new Vector3(0.2f,0.8198f,-0.4146f)),
                    new ModuleBoxDef(ModuleKind.Gun, ArmorFrame.Turret, new Vector3(-0.2f,0.1778f,0.1704f), new Vector3(0.2f,0.4378f,0.8904f)) } } };
        // L24 comes first and is the default gun.
        s.Guns = new GunVariantDef[] {
            new GunVariantDef { Key="L24", Node="Barrel@L24", Muzzle="Muzzle@L24", BarrelLength=1.273f, BarrelRadius=0.0935f, Bodies=new ArmorBodyDef[]{ Pz4L24Barrel() } },
            new GunVariantDef { Key="L60", Node="Barrel@L60", Muzzle="Muzzle@L60", BarrelLength=2.698f, BarrelRadius=0.0945f, Bodies=new ArmorBodyDef[]{ Pz4L60Barrel() } },
            new GunVariantDef { Key="L43", Node="Barrel@L43", Muzzle="Muzzle@L43", BarrelLength=2.83f, BarrelRadius=0.0735f, Bodies=new ArmorBodyDef[]{ Pz4L43Barrel() } },
            new GunVariantDef { Key="L48", Node="Barrel@L48", Muzzle="Muzzle@L48", BarrelLength=3.074f, BarrelRadius=0.075f, Bodies=new ArmorBodyDef[]{ Pz4L48Barrel() } },
            new GunVariantDef { Key="L28", Node="Barrel@L28", Muzzle="Muzzle@L28", BarrelLength=1.574f, BarrelRadius=0.0919f, Bodies=new ArmorBodyDef[]{ Pz4L28Barrel() } } };
        s.TurretKeys = new Dictionary<string,string> {
            {"germany:pz4:turret:turm_ausf_g","G"}, {"germany:pz4:turret:turm_ausf_h","H"} };
        // No turret-qualified entries exist, so GunKey gives the same barrel in either turret, and
        // an unmapped gun id falls back to L24.
        s.GunKeys = new Dictionary<string,string> {
            {"germany:gun:7_5_cm_kwk_37_l_24","L24"}, {"germany:gun:5_cm_kwk_39_l_60","L60"}, {"germany:gun:7_5_cm_kwk_40_l_43","L43"},
            {"germany:gun:7_5_cm_kwk_40_l_48","L48"}, {"germany:gun:10_5_cm_kwk_42_l_28","L28"} };
        return s;
    }

    /// <summary>
    /// Built lazily, the same way as Kv and Pz4.
    /// </summary>
    public static VehicleModelSource Is
    {
        get { return _is ?? (_is = BuildIs()); }
    }
}
}
