/*
 * Builds the Tiger and Tiger2 upgrade trees in the same shape as the Pz4 tree. Each is a single
 * VehicleTree initializer whose items are linked only by string ids through GunMount.Gun, Stock,
 * Unlocks and Next. The using directive lets ShellDef, ShellKind and CrewRoles appear unqualified.
 * The two trees chain: Tiger's Next names germany:tiger2, the id Tiger2() builds, and Tiger2
 * starts with the 8,8 cm KwK 43 L/71 that Tiger unlocks through the Porscheturm. Shared ids such
 * as that gun, the Maybach engines and the FuG radios are written out again in each tree rather
 * than referenced, and some copies differ.
 */
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content
{
    /// <summary>
    /// Хардкод-деревья прокачки техники.
    /// </summary>
    public static partial class VehicleTrees
    {
        /// <summary>
        /// Returns a new VehicleTree built from literals on every call, so edits to one result do
        /// not carry into the next call. Battle tiers run 7 to 9. Every Stock item has Xp 0 and
        /// every other item a positive Xp. Each of the nine non-stock items appears once as the
        /// first id of an Unlocks pair. Xp is stored per tree rather than per item id. FuG 7 has Xp
        /// 0 here because it is stock, but 1360 in the Pz4 tree. Two trees can therefore price the
        /// same module differently without either affecting the other.
        /// </summary>
        private static VehicleTree Tiger()
        {
            // Unlocks form chains back to Stock. The engines run HL 174, then HL 210 P 30, then HL
            // 230 P 45, then HL 234. The guns run 7,5 cm L/70, then 10,5 cm L/28, then 8,8 cm
            // L/56. The 8,8 cm L/71 hangs off the Porscheturm, the only turret with a mount for
            // it. The 10,5 cm gun is Tier 5 yet follows the Tier 6 stock gun, so Tier order and
            // unlock order need not agree here. Next pairs germany:tiger2 with 78000 and the
            // Porscheturm id.
            return new VehicleTree
            {
                VehicleId = "germany:tiger",
                Price = 1390000,
                HullWeightKg = 26300,
                RepairPerHp = 5.95f,
                BattleTierMin = 7,
                BattleTierMax = 9,
                Turrets = new TurretItem[]
                {
                    new TurretItem
                    {
                        // On the Turm Ausf. H2 and the Porscheturm, the 10,5 cm and 7,5 cm L/70
                        // mounts are identical: 8 s and 4.6 s reload, 60 and 110 rounds. Only the
                        // 8,8 cm L/56 mount differs, reloading in 7.43 s here and 6.63 s on the
                        // Porscheturm. From this turret to the Porscheturm, Hp rises from 1350 to
                        // 1450 and TurretHp from 400 to 500. ArmorFront rises from 82 to 100 and
                        // ArmorRear from 65 to 82, while ArmorSide stays 82 and TraverseDegS stays
                        // 23.
                        Id = "germany:tiger:turret:pzkpfw_vi_tiger_i_turm_ausf_h2",
                        Name = "PzKpfw-VI-Tiger-I-Turm Ausf. H2",
                        Tier = 7,
                        Xp = 0,
                        Price = 15820,
                        WeightKg = 8200,
                        Hp = 1350,
                        TurretHp = 400f,
                        TraverseDegS = 23,
                        ViewRangeM = 350,
                        ArmorFront = 82,
                        ArmorSide = 82,
                        ArmorRear = 65,
                        Guns = new GunMount[]
                        {
                            new GunMount
                            {
                                // A GunMount carries no shells or module stats; it names a GunItem
                                // in this tree's Guns list and adds the turret-specific values.
                                // Ammo belongs to the mount. The 10,5 cm gun holds 60 rounds on
                                // both Tiger turrets but 42 on the Pz4's Turm Ausf. H. With that
                                // gun's DefaultShare values of 0.8, 0 and 0.2, 60 rounds would
                                // split 48 AP, 0 HEAT and 12 HE. Every mount in the Tiger tree has
                                // ElevationDeg 17 and DepressionDeg 6.
                                Gun = "germany:gun:10_5_cm_kwk_42_l_28",
                                ReloadS = 8f,
                                Dispersion100 = 0.55f,
                                AimTimeS = 2.29f,
                                Ammo = 60,
                                ElevationDeg = 17f,
                                DepressionDeg = 6f,
                            },
                            new GunMount
                            {
                                Gun = "germany:gun:7_5_cm_kwk_42_l_70",
                                ReloadS = 4.6f,
                                Dispersion100 = 0.35f,
                                AimTimeS = 2.29f,
                                Ammo = 110,
                                ElevationDeg = 17f,
                                DepressionDeg = 6f,
                            },
                            new GunMount
                            {
                                Gun = "germany:gun:8_8_cm_kwk_36_l_56",
                                ReloadS = 7.43f,
                                Dispersion100 = 0.38f,
                                AimTimeS = 2.29f,
                                Ammo = 92,
                                ElevationDeg = 17f,
                                DepressionDeg = 6f,
                            },
                        },
                    },
                    new TurretItem
                    {
                        Id = "germany:tiger:turret:pzkpfw_vi_tiger_i_porscheturm",
                        Name = "PzKpfw-VI-Tiger-I-Porscheturm",
                        Tier = 8,
                        Xp = 11130,
                        Price = 33220,
                        WeightKg = 9000,
                        Hp = 1450,
                        TurretHp = 500f,
                        TraverseDegS = 23,
                        ViewRangeM = 370,
                        ArmorFront = 100,
                        ArmorSide = 82,
                        ArmorRear = 82,
                        Guns = new GunMount[]
                        {
                            new GunMount
                            {
                                // The Porscheturm's mount list repeats the Turm Ausf. H2's three
                                // guns and adds the 8,8 cm KwK 43 L/71 as a fourth. That fourth
                                // mount is the only one in this tree with AimTimeS 2.86 rather
                                // than 2.29. Its 8.6 s reload is the longest in the tree and its
                                // 72 rounds sit between the other guns' counts. Because the mount
                                // exists only on this turret, the matching Unlocks pair names the
                                // Porscheturm as the second id rather than a gun.
                                Gun = "germany:gun:10_5_cm_kwk_42_l_28",
                                ReloadS = 8f,
                                Dispersion100 = 0.55f,
                                AimTimeS = 2.29f,
                                Ammo = 60,
                                ElevationDeg = 17f,
                                DepressionDeg = 6f,
                            },
                            new GunMount
                            {
                                Gun = "germany:gun:7_5_cm_kwk_42_l_70",
                                ReloadS = 4.6f,
                                Dispersion100 = 0.35f,
                                AimTimeS = 2.29f,
                                Ammo = 110,
                                ElevationDeg = 17f,
                                DepressionDeg = 6f,
                            },
                            new GunMount
                            {
                                Gun = "germany:gun:8_8_cm_kwk_36_l_56",
                                ReloadS = 6.63f,
                                Dispersion100 = 0.38f,
                                AimTimeS = 2.29f,
                                Ammo = 92,
                                ElevationDeg = 17f,
                                DepressionDeg = 6f,
                            },
                            new GunMount
                            {
                                Gun = "germany:gun:8_8_cm_kwk_43_l_71",
                                ReloadS = 8.6f,
                                Dispersion100 = 0.34f,
                                AimTimeS = 2.86f,
                                Ammo = 72,
                                ElevationDeg = 17f,
                                DepressionDeg = 6f,
                            },
                        },
                    },
                },
                Guns = new GunItem[]
                {
                    new GunItem
                    {
                        // The stock gun with Xp 0 comes first in Guns; the others follow by rising
                        // Xp: 3800, 9500, 16500. The 10,5 cm L/28 record below repeats the Pz4
                        // tree's id, Tier, Xp, Price, weight and shells, but has ModuleHp 106 and
                        // ArmorMm 20 instead of 90 and 10. The two records are separate literals,
                        // so editing one leaves the other as it is. In all four guns the shells
                        // run a standard round, then a Gold round with DefaultShare 0, then HE,
                        // and the shares add up to 1. Only the 8,8 cm L/56 uses
                        // TurretRotationFactor 0.14.
                        Id = "germany:gun:7_5_cm_kwk_42_l_70",
                        Name = "7,5 cm KwK 42 L/70",
                        Tier = 6,
                        Xp = 0,
                        Price = 53000,
                        WeightKg = 1740,
                        CaliberMm = 75f,
                        ModuleHp = 106,
                        ArmorMm = 20,
                        ElevationSpeedDegS = 45f,
                        TurretRotationFactor = 0.16f,
                        AfterShotFactor = 4f,
                        WhileGunDamagedFactor = 2f,
                        Shells = new ShellDef[]
                        {
                            new ShellDef
                            { Name="7,5 cm KwK 42 L/70 AP", Kind=ShellKind.AP, CaliberMm=75, Damage=135, DamageModules=122, Pen100=150, Pen500=132, Speed=510, MaxDistance=720, ExplosionRadius=0f, Gold=false, Price=40,  DefaultShare=0.8f },
                            new ShellDef
                            { Name="7,5 cm KwK 42 L/70 APCR", Kind=ShellKind.APCR, CaliberMm=75, Damage=135, DamageModules=122, Pen100=194, Pen500=146, Speed=637.5f, MaxDistance=720, ExplosionRadius=0f, Gold=true, Price=5,  DefaultShare=0f },
                            new ShellDef
                            { Name="7,5 cm KwK 42 L/70 HE", Kind=ShellKind.HE, CaliberMm=75, Damage=175, DamageModules=158, Pen100=38, Pen500=38, Speed=510, MaxDistance=720, ExplosionRadius=1.013f, Gold=false, Price=36,  DefaultShare=0.2f },
                        },
                    },
                    new GunItem
                    {
                        Id = "germany:gun:10_5_cm_kwk_42_l_28",
                        Name = "10,5 cm KwK 42 L/28",
                        Tier = 5,
                        Xp = 3800,
                        Price = 28000,
                        WeightKg = 2100,
                        CaliberMm = 105f,
                        ModuleHp = 106,
                        ArmorMm = 20,
                        ElevationSpeedDegS = 45f,
                        TurretRotationFactor = 0.16f,
                        AfterShotFactor = 4f,
                        WhileGunDamagedFactor = 2f,
                        Shells = new ShellDef[]
                        {
                            new ShellDef
                            { Name="10,5 cm KwK 42 L/28 AP", Kind=ShellKind.AP, CaliberMm=105, Damage=350, DamageModules=315, Pen100=64, Pen500=56, Speed=480, MaxDistance=720, ExplosionRadius=0f, Gold=false, Price=650,  DefaultShare=0.8f },
                            new ShellDef
                            { Name="10,5 cm KwK 42 L/28 HEAT", Kind=ShellKind.HEAT, CaliberMm=105, Damage=350, DamageModules=315, Pen100=150, Pen500=150, Speed=384, MaxDistance=720, ExplosionRadius=0f, Gold=true, Price=10,  DefaultShare=0f },
                            new ShellDef
                            { Name="10,5 cm KwK 42 L/28 HE", Kind=ShellKind.HE, CaliberMm=105, Damage=410, DamageModules=369, Pen100=53, Pen500=53, Speed=480, MaxDistance=720, ExplosionRadius=1.985f, Gold=false, Price=585,  DefaultShare=0.2f },
                        },
                    },
                    new GunItem
                    {
                        Id = "germany:gun:8_8_cm_kwk_36_l_56",
                        Name = "8,8 cm KwK 36 L/56",
                        Tier = 7,
                        Xp = 9500,
                        Price = 66000,
                        WeightKg = 2050,
                        CaliberMm = 88f,
                        ModuleHp = 160,
                        ArmorMm = 35,
                        ElevationSpeedDegS = 40f,
                        TurretRotationFactor = 0.14f,
                        AfterShotFactor = 4f,
                        WhileGunDamagedFactor = 2f,
                        Shells = new ShellDef[]
                        {
                            new ShellDef
                            { Name="88 mm Pzgr39", Kind=ShellKind.AP, CaliberMm=88, Damage=220, DamageModules=150, Pen100=132, Pen500=117, Speed=618.4f, MaxDistance=720, ExplosionRadius=0f, Gold=false, Price=252,  DefaultShare=0.8f },
                            new ShellDef
                            { Name="88 mm Pzgr.40", Kind=ShellKind.APCR, CaliberMm=88, Damage=220, DamageModules=140, Pen100=171, Pen500=156, Speed=772.8f, MaxDistance=720, ExplosionRadius=0f, Gold=true, Price=10,  DefaultShare=0f },
                            new ShellDef
                            { Name="88 mm Sprg.18", Kind=ShellKind.HE, CaliberMm=88, Damage=270, DamageModules=130, Pen100=44, Pen500=44, Speed=618.4f, MaxDistance=720, ExplosionRadius=1.4f, Gold=false, Price=252,  DefaultShare=0.2f },
                        },
                    },
                    new GunItem
                    {
                        Id = "germany:gun:8_8_cm_kwk_43_l_71",
                        Name = "8,8 cm KwK 43 L/71",
                        Tier = 8,
                        Xp = 16500,
                        Price = 112180,
                        WeightKg = 2562,
                        CaliberMm = 88f,
                        ModuleHp = 200,
                        ArmorMm = 35,
                        ElevationSpeedDegS = 35f,
                        TurretRotationFactor = 0.16f,
                        AfterShotFactor = 4f,
                        WhileGunDamagedFactor = 2f,
                        Shells = new ShellDef[]
                        {
                            new ShellDef
                            { Name="88 mm Pzgr39 43", Kind=ShellKind.AP, CaliberMm=88, Damage=240, DamageModules=117f, Pen100=203, Pen500=185, Speed=800, MaxDistance=720, ExplosionRadius=0f, Gold=false, Price=252,  DefaultShare=0.8f },
                            new ShellDef
                            { Name="88 mm Pzgr.40 43", Kind=ShellKind.APCR, CaliberMm=88, Damage=240, DamageModules=140, Pen100=237, Pen500=217, Speed=1000, MaxDistance=720, ExplosionRadius=0f, Gold=true, Price=10,  DefaultShare=0f },
                            new ShellDef
                            { Name="88 mm Sprg.43", Kind=ShellKind.HE, CaliberMm=88, Damage=295, DamageModules=117f, Pen100=44, Pen500=44, Speed=800, MaxDistance=720, ExplosionRadius=1.4f, Gold=false, Price=252,  DefaultShare=0.2f },
                        },
                    },
                },
                Engines = new EngineItem[]
                {
                    new EngineItem { Id="germany:engine:maybach_hl_174", Name="Maybach HL 174", Tier=6, Xp=0, Price=26250, WeightKg=670, PowerHp=610f, FireChance=0.20f, ModuleHp=145, Petrol=true },
                    new EngineItem { Id="germany:engine:maybach_hl_210_p_30", Name="Maybach HL 210 P 30", Tier=7, Xp=11000, Price=36000, WeightKg=720, PowerHp=650f, FireChance=0.20f, ModuleHp=200, Petrol=true },
                    new EngineItem { Id="germany:engine:maybach_hl_230_p_45", Name="Maybach HL 230 P 45", Tier=8, Xp=18800, Price=55000, WeightKg=750, PowerHp=750f, FireChance=0.20f, ModuleHp=260, Petrol=true },
                    new EngineItem { Id="germany:engine:maybach_hl_234", Name="Maybach HL 234", Tier=9, Xp=25100, Price=80000, WeightKg=750, PowerHp=870f, FireChance=0.20f, ModuleHp=186, Petrol=true },
                },
                Chassis = new ChassisItem[]
                {
                    new ChassisItem
                    {
                        // The stock fit sums to 54980 kg: 26300 hull, 8200 turret, 1740 gun, 670
                        // engine, 18000 chassis and 70 radio. That is against LoadLimitT 58.9. The
                        // heaviest items (Porscheturm 9000, 8,8 cm L/71 2562, any 750 kg engine,
                        // FuG 12 150) total 56762 kg even on this chassis, still under 58.9.
                        // Breitketten weighs the same 18000 kg and raises the limit only to 59.2.
                        // It lowers TerrainResistance from 1.5 and 3 to 1.2 and 2.4, with the
                        // first entry kept at 1. It also lowers MoveFactor and RotationFactor
                        // together from 0.21 to 0.19, and raises TrackHp from 190 to 210.
                        Id = "germany:tiger:chassis:transportketten",
                        Name = "Transportketten",
                        Tier = 6,
                        Xp = 0,
                        Price = 15000,
                        WeightKg = 18000,
                        LoadLimitT = 58.9f,
                        TraverseDegS = 22f,
                        TerrainResistance = new float[] { 1f, 1.5f, 3f },
                        BrakeForce = 36500f,
                        MaxClimbDeg = 25f,
                        MoveFactor = 0.21f,
                        RotationFactor = 0.21f,
                        TrackHp = 190f,
                        TrackArmor = 40f,
                    },
                    new ChassisItem
                    {
                        Id = "germany:tiger:chassis:breitketten",
                        Name = "Breitketten",
                        Tier = 7,
                        Xp = 9705,
                        Price = 21600,
                        WeightKg = 18000,
                        LoadLimitT = 59.2f,
                        TraverseDegS = 24f,
                        TerrainResistance = new float[] { 1f, 1.2f, 2.4f },
                        BrakeForce = 36500f,
                        MaxClimbDeg = 25f,
                        MoveFactor = 0.19f,
                        RotationFactor = 0.19f,
                        TrackHp = 210f,
                        TrackArmor = 40f,
                    },
                },
                Radios = new RadioItem[]
                {
                    new RadioItem { Id="germany:radio:fug_7", Name="FuG 7", Tier=6, Xp=0, Price=8160, WeightKg=70, RangeM=415 },
                    new RadioItem { Id="germany:radio:fug_12", Name="FuG 12", Tier=9, Xp=7200, Price=43200, WeightKg=150, RangeM=710 },
                },
                Stock = new VehicleSetup
                {
                    Turret = "germany:tiger:turret:pzkpfw_vi_tiger_i_turm_ausf_h2",
                    Gun = "germany:gun:7_5_cm_kwk_42_l_70",
                    Engine = "germany:engine:maybach_hl_174",
                    Chassis = "germany:tiger:chassis:transportketten",
                    Radio = "germany:radio:fug_7",
                },
                CrewPrimary = new[]
                {
                    CrewRoles.Commander, CrewRoles.Gunner, CrewRoles.Driver,
                    CrewRoles.RadioOperator, CrewRoles.Loader,
                },
                Unlocks = new[]
                {
                    new ItemUnlock("germany:tiger:turret:pzkpfw_vi_tiger_i_porscheturm", "germany:tiger:turret:pzkpfw_vi_tiger_i_turm_ausf_h2"),
                    new ItemUnlock("germany:engine:maybach_hl_210_p_30", "germany:engine:maybach_hl_174"),
                    new ItemUnlock("germany:engine:maybach_hl_230_p_45", "germany:engine:maybach_hl_210_p_30"),
                    new ItemUnlock("germany:engine:maybach_hl_234", "germany:engine:maybach_hl_230_p_45"),
                    new ItemUnlock("germany:tiger:chassis:breitketten", "germany:tiger:chassis:transportketten"),
                    new ItemUnlock("germany:radio:fug_12", "germany:radio:fug_7"),
                    new ItemUnlock("germany:gun:10_5_cm_kwk_42_l_28", "germany:gun:7_5_cm_kwk_42_l_70"),
                    new ItemUnlock("germany:gun:8_8_cm_kwk_36_l_56", "germany:gun:10_5_cm_kwk_42_l_28"),
                    new ItemUnlock("germany:gun:8_8_cm_kwk_43_l_71", "germany:tiger:turret:pzkpfw_vi_tiger_i_porscheturm"),
                },
                Next = new[]
                {
                   new NextVehicle("germany:tiger2", 78000, "germany:tiger:turret:pzkpfw_vi_tiger_i_porscheturm"),
                }
            };
        }


        /// <summary>
        /// Builds the germany:tiger2 tree that Tiger's Next entry names, as a new object graph on
        /// each call. Battle tiers run 8 to 10. Stock items again carry Xp 0, including the 8,8 cm
        /// KwK 43 L/71 and HL 210 P 30, which have Xp 16500 and 11000 in the Tiger tree. HL 234
        /// likewise has ModuleHp 204 here and 186 there. Each of the seven non-stock items is the
        /// first id of exactly one Unlocks pair. Unlike the Pz4 and Tiger trees, every pair here
        /// links two items of the same kind, so no gun is gated by a turret.
        /// </summary>
        private static VehicleTree Tiger2()
        {
            // Next names germany:e75 with 154000 and the Henschel turret id. Across the three
            // trees, the third NextVehicle argument is always a non-stock turret from that tree:
            // Turm Ausf. H, the Porscheturm and the Henschel turret, with Xp 4015, 11130 and
            // 22260. The number grows from 27200 to 78000 to 154000. Stock keeps the same
            // five-slot shape as the other trees, and CrewPrimary lists the same five roles in the
            // same order.
            return new VehicleTree
            {
                VehicleId = "germany:tiger2",
                Price = 2450000,
                HullWeightKg = 33698,
                RepairPerHp = 7.92f,
                BattleTierMin = 8,
                BattleTierMax = 10,
                Turrets = new TurretItem[]
                {
                    new TurretItem
                    {
                        // Both Tiger2 turrets mount the same three guns, so switching turret never
                        // removes a gun here. From this Porsche turret to the Henschel turret,
                        // TraverseDegS drops from 30 to 25 and WeightKg rises from 11200 to 13520.
                        // ArmorFront rises from 100 to 185, every reload gets shorter, Hp goes
                        // from 1500 to 1600 and TurretHp from 600 to 700. ViewRangeM stays 400 and
                        // the side and rear armor stay 80.
                        Id = "germany:tiger2:turret:pzkpfw_vib_porsche_turm",
                        Name = "PzKpfw-VIB-Porsche-Turm",
                        Tier = 8,
                        Xp = 0,
                        Price = 28320,
                        WeightKg = 11200,
                        Hp = 1500,
                        TurretHp = 600f,
                        TraverseDegS = 30,
                        ViewRangeM = 400,
                        ArmorFront = 100,
                        ArmorSide = 80,
                        ArmorRear = 80,
                        Guns = new GunMount[]
                        {
                            new GunMount
                            {
                                // This turret's reloads are the longer ones: 8.23, 10.85 and 12.58
                                // s, against 7.65, 10.05 and 11.43 s on the Henschel turret.
                                // Dispersion100, AimTimeS and Ammo match between the two turrets
                                // for each gun. The 8,8 cm and 10,5 cm L/68 mounts have
                                // DepressionDeg 7, while the 10,5 cm L/52 has 6 on either turret.
                                // These are the only mounts in the document with a depression
                                // other than 6.
                                Gun = "germany:gun:8_8_cm_kwk_43_l_71",
                                ReloadS = 8.23f,
                                Dispersion100 = 0.34f,
                                AimTimeS = 2.86f,
                                Ammo = 72,
                                ElevationDeg = 17f,
                                DepressionDeg = 7f,
                            },
                            new GunMount
                            {
                                Gun = "germany:gun:10_5_cm_kwk_45_l_52",
                                ReloadS = 10.85f,
                                Dispersion100 = 0.37f,
                                AimTimeS = 2.29f,
                                Ammo = 42,
                                ElevationDeg = 17f,
                                DepressionDeg = 6f,
                            },
                             new GunMount
                            {
                                Gun = "germany:gun:10_5_cm_kwk_46_l_68",
                                ReloadS = 12.58f,
                                Dispersion100 = 0.34f,
                                AimTimeS = 2.29f,
                                Ammo = 36,
                                ElevationDeg = 17f,
                                DepressionDeg = 7f,
                            },
                        },
                    },

                    new TurretItem
                    {
                        Id = "germany:tiger2:turret:pzkpfw_vib_henschel_turm",
                        Name = "PzKpfw-VIB-Henschel-Turm",
                        Tier = 9,
                        Xp = 22260,
                        Price = 52370,
                        WeightKg = 13520,
                        Hp = 1600,
                        TurretHp = 700f,
                        TraverseDegS = 25,
                        ViewRangeM = 400,
                        ArmorFront = 185,
                        ArmorSide = 80,
                        ArmorRear = 80,
                        Guns = new GunMount[]
                        {
                            new GunMount
                            {
                                // Across the document, the 8,8 cm KwK 43 L/71 reloads in 7.65 s
                                // here, 8.23 s on the Porsche turret and 8.6 s on the Tiger's
                                // Porscheturm. Its GunItem has no reload field, so the reload time
                                // for a gun is read from whichever mount it sits on. Ammo stays 72
                                // and AimTimeS 2.86 on all three turrets.
                                Gun = "germany:gun:8_8_cm_kwk_43_l_71",
                                ReloadS = 7.65f,
                                Dispersion100 = 0.34f,
                                AimTimeS = 2.86f,
                                Ammo = 72,
                                ElevationDeg = 17f,
                                DepressionDeg = 7f,
                            },
                            new GunMount
                            {
                                Gun = "germany:gun:10_5_cm_kwk_45_l_52",
                                ReloadS = 10.05f,
                                Dispersion100 = 0.37f,
                                AimTimeS = 2.29f,
                                Ammo = 42,
                                ElevationDeg = 17f,
                                DepressionDeg = 6f,
                            },
                             new GunMount
                            {
                                Gun = "germany:gun:10_5_cm_kwk_46_l_68",
                                ReloadS = 11.43f,
                                Dispersion100 = 0.34f,
                                AimTimeS = 2.29f,
                                Ammo = 36,
                                ElevationDeg = 17f,
                                DepressionDeg = 7f,
                            },
                        },
                    },
                },
                Guns = new GunItem[]
                {
                    new GunItem
                    {
                        // This record matches the Tiger tree's 8,8 cm KwK 43 L/71 field for field
                        // except Xp: 0 here as the stock gun and 16500 there. The two are separate
                        // literals, so a change to one does not reach the other. Compared with
                        // this gun, both 10,5 cm guns have AfterShotFactor 3 instead of 4,
                        // TurretRotationFactor 0.12 instead of 0.16 and ElevationSpeedDegS 25
                        // instead of 35. Their DefaultShare is 0.6 AP and 0.4 HE instead of 0.8
                        // and 0.2. Their shares still add up to 1, with the Gold APCR round at 0.
                        Id = "germany:gun:8_8_cm_kwk_43_l_71",
                        Name = "8,8 cm KwK 43 L/71",
                        Tier = 8,
                        Xp = 0,
                        Price = 112180,
                        WeightKg = 2562,
                        CaliberMm = 88f,
                        ModuleHp = 200,
                        ArmorMm = 35,
                        ElevationSpeedDegS = 35f,
                        TurretRotationFactor = 0.16f,
                        AfterShotFactor = 4f,
                        WhileGunDamagedFactor = 2f,
                        Shells = new ShellDef[]
                        {
                            new ShellDef
                            { Name="88 mm Pzgr39 43", Kind=ShellKind.AP, CaliberMm=88, Damage=240, DamageModules=117f, Pen100=203, Pen500=185, Speed=800, MaxDistance=720, ExplosionRadius=0f, Gold=false, Price=252,  DefaultShare=0.8f },
                            new ShellDef
                            { Name="88 mm Pzgr.40 43", Kind=ShellKind.APCR, CaliberMm=88, Damage=240, DamageModules=140, Pen100=237, Pen500=217, Speed=1000, MaxDistance=720, ExplosionRadius=0f, Gold=true, Price=10,  DefaultShare=0f },
                            new ShellDef
                            { Name="88 mm Sprg.43", Kind=ShellKind.HE, CaliberMm=88, Damage=295, DamageModules=117f, Pen100=44, Pen500=44, Speed=800, MaxDistance=720, ExplosionRadius=1.4f, Gold=false, Price=252,  DefaultShare=0.2f },
                        },
                    },
                    new GunItem
                    {
                        Id = "germany:gun:10_5_cm_kwk_45_l_52",
                        Name = "10,5 cm KwK 45 L/52",
                        Tier = 8,
                        Xp = 16800,
                        Price = 116490,
                        WeightKg = 3000,
                        CaliberMm = 105f,
                        ModuleHp = 190,
                        ArmorMm = 40,
                        ElevationSpeedDegS = 25f,
                        TurretRotationFactor = 0.12f,
                        AfterShotFactor = 3f,
                        WhileGunDamagedFactor = 2f,
                        Shells = new ShellDef[]
                        {
                            new ShellDef
                            { Name="105 mm PzGr39L", Kind=ShellKind.AP, CaliberMm=105, Damage=320, DamageModules=165f, Pen100=200f, Pen500=183f, Speed=760, MaxDistance=720, ExplosionRadius=0f, Gold=false, Price=1030,  DefaultShare=0.6f },
                            new ShellDef
                            { Name="105 mm Pzgr.40", Kind=ShellKind.APCR, CaliberMm=105, Damage=320, DamageModules=165f, Pen100=244f, Pen500=229f, Speed=950.4f, MaxDistance=720, ExplosionRadius=0f, Gold=true, Price=10,  DefaultShare=0f },
                            new ShellDef
                            { Name="105 mm Sprg L", Kind=ShellKind.HE, CaliberMm=105, Damage=420, DamageModules=155f, Pen100=60f, Pen500=60f, Speed=760, MaxDistance=720, ExplosionRadius=1.99f, Gold=false, Price=650,  DefaultShare=0.4f },
                        },
                    },
                    new GunItem
                    {
                        Id = "germany:gun:10_5_cm_kwk_46_l_68",
                        Name = "10,5 cm KwK 46 L/68",
                        Tier = 9,
                        Xp = 46000,
                        Price = 178500,
                        WeightKg = 3600,
                        CaliberMm = 105f,
                        ModuleHp = 190,
                        ArmorMm = 40,
                        ElevationSpeedDegS = 25f,
                        TurretRotationFactor = 0.12f,
                        AfterShotFactor = 3f,
                        WhileGunDamagedFactor = 2f,
                        Shells = new ShellDef[]
                        {
                            new ShellDef
                            { Name="105 mm PzGr39L", Kind=ShellKind.AP, CaliberMm=105, Damage=320, DamageModules=165f, Pen100=225f, Pen500=195f, Speed=880, MaxDistance=720, ExplosionRadius=0f, Gold=false, Price=1030,  DefaultShare=0.6f },
                            new ShellDef
                            { Name="105 mm Pzgr.40", Kind=ShellKind.APCR, CaliberMm=105, Damage=320, DamageModules=165f, Pen100=285f, Pen500=249f, Speed=1100f, MaxDistance=720, ExplosionRadius=0f, Gold=true, Price=10,  DefaultShare=0f },
                            new ShellDef
                            { Name="105 mm Sprg L", Kind=ShellKind.HE, CaliberMm=105, Damage=420, DamageModules=155f, Pen100=60f, Pen500=60f, Speed=880, MaxDistance=720, ExplosionRadius=1.99f, Gold=false, Price=650,  DefaultShare=0.4f },
                        },
                    },
                },
                Engines = new EngineItem[]
                {
                    new EngineItem { Id="germany:engine:maybach_hl_210_p_30", Name="Maybach HL 210 P 30", Tier=7, Xp=0, Price=36000, WeightKg=720, PowerHp=650f, FireChance=0.20f, ModuleHp=200, Petrol=true },
                    new EngineItem { Id="germany:engine:maybach_hl_230_p_45", Name="Maybach HL 230 P 45", Tier=8, Xp=18800, Price=55000, WeightKg=750, PowerHp=750f, FireChance=0.20f, ModuleHp=260, Petrol=true },
                    new EngineItem { Id="germany:engine:maybach_hl_234", Name="Maybach HL 234", Tier=9, Xp=25100, Price=80000, WeightKg=750, PowerHp=870f, FireChance=0.20f, ModuleHp=204, Petrol=true },
                },
                Chassis = new ChassisItem[]
                {
                    new ChassisItem
                    {
                        // The stock fit sums to 67250 kg: 33698 hull, 11200 turret, 2562 gun, 720
                        // engine, 19000 chassis and 70 radio. That is under LoadLimitT 68.5. The
                        // heaviest items (Henschel turret 13520, 10,5 cm L/68 3600, a 750 kg
                        // engine, FuG 12 150) total 70718 kg on this chassis, above 68.5. They fit
                        // under the 72.97 of the verstärkte Ketten, which weighs the same 19000
                        // kg. That chassis also lowers TerrainResistance from 1.5 and 3 to 1.2 and
                        // 2, and MoveFactor and RotationFactor from 0.21 to 0.19.
                        Id = "germany:tiger2:chassis:pzkpfw_vib_standardketten",
                        Name = "PzKpfw-VIB-Standardketten",
                        Tier = 7,
                        Xp = 0,
                        Price = 20080,
                        WeightKg = 19000,
                        LoadLimitT = 68.5f,
                        TraverseDegS = 23f,
                        TerrainResistance = new float[] { 1f, 1.5f, 3f },
                        BrakeForce = 36500f,
                        MaxClimbDeg = 25f,
                        MoveFactor = 0.21f,
                        RotationFactor = 0.21f,
                        TrackHp = 220f,
                        TrackArmor = 40f,
                    },
                    new ChassisItem
                    {
                        Id = "germany:tiger2:chassis:pzkpfw_vib_verst_rkte_ketten",
                        Name = "PzKpfw VIB verstärkte Ketten",
                        Tier = 8,
                        Xp = 16940,
                        Price = 37520,
                        WeightKg = 19000,
                        LoadLimitT = 72.97f,
                        TraverseDegS = 26f,
                        TerrainResistance = new float[] { 1f, 1.2f, 2f },
                        BrakeForce = 36500f,
                        MaxClimbDeg = 25f,
                        MoveFactor = 0.19f,
                        RotationFactor = 0.19f,
                        TrackHp = 240f,
                        TrackArmor = 40f,
                    },
                },
                Radios = new RadioItem[]
                {
                    new RadioItem { Id="germany:radio:fug_7", Name="FuG 7", Tier=6, Xp=0, Price=8160, WeightKg=70, RangeM=415 },
                    new RadioItem { Id="germany:radio:fug_12", Name="FuG 12", Tier=9, Xp=7200, Price=43200, WeightKg=150, RangeM=710 },
                },
                Stock = new VehicleSetup
                {
                    Turret = "germany:tiger2:turret:pzkpfw_vib_porsche_turm",
                    Gun = "germany:gun:8_8_cm_kwk_43_l_71",
                    Engine = "germany:engine:maybach_hl_210_p_30",
                    Chassis = "germany:tiger2:chassis:pzkpfw_vib_standardketten",
                    Radio = "germany:radio:fug_7",
                },
                CrewPrimary = new[]
                {
                    CrewRoles.Commander, CrewRoles.Gunner, CrewRoles.Driver,
                    CrewRoles.RadioOperator, CrewRoles.Loader,
                },
                Unlocks = new[]
                {
                    new ItemUnlock("germany:tiger2:turret:pzkpfw_vib_henschel_turm", "germany:tiger2:turret:pzkpfw_vib_porsche_turm"),
                    new ItemUnlock("germany:engine:maybach_hl_230_p_45", "germany:engine:maybach_hl_210_p_30"),
                    new ItemUnlock("germany:engine:maybach_hl_234", "germany:engine:maybach_hl_230_p_45"),
                    new ItemUnlock("germany:tiger2:chassis:pzkpfw_vib_verst_rkte_ketten", "germany:tiger2:chassis:pzkpfw_vib_standardketten"),
                    new ItemUnlock("germany:radio:fug_12", "germany:radio:fug_7"),
                    new ItemUnlock("germany:gun:10_5_cm_kwk_45_l_52", "germany:gun:8_8_cm_kwk_43_l_71"),
                    new ItemUnlock("germany:gun:10_5_cm_kwk_46_l_68", "germany:gun:10_5_cm_kwk_45_l_52"),
                },
                Next = new[]
                {
                   new NextVehicle("germany:e75", 154000, "germany:tiger2:turret:pzkpfw_vib_henschel_turm"),
                }
            };
        }
    }
}
