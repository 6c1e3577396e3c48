/*
 * Plain data classes that describe a fighting vehicle. VehicleDef holds its mobility, gun, size,
 * armor, crew and concealment figures, and links to nested definitions. VehicleModelDef gives the
 * 3D layout: armor bodies made of plates and patches, each set by a normal, an offset and a
 * thickness, plus module boxes and crew slot positions. The only computed values are two derived
 * properties, and the only behaviour is a copy method.
 */
using System.Numerics;
using TankBattles.Shared.Combat;

namespace TankBattles.Shared.Content
{
    // Static, data-driven description of a fighting vehicle.
    public sealed class VehicleDef
    {
        public string Id;
        public int HpStock;

        // ---------------------------------------------------------- mobility
        public float MassT; // battle mass, metric tonnes
        public float EnginePowerHp; // rated engine power

        /// <summary>
        /// Converts tonnes to kilograms on every read, so a 30 t vehicle reports 30000 kg; nothing
        /// is cached.
        /// </summary>
        public float MassKg => MassT * 1000f;
        /// <summary>
        /// Divides with no guard, so under float rules a MassT of 0 gives infinity, or NaN if
        /// EnginePowerHp is also 0. Example: 500 hp over 25 t gives 20 hp/t.
        /// </summary>
        public float SpecificPowerHpT => EnginePowerHp / MassT; // hp/t

        public float MaxSpeedForwardKmh;
        public float MaxSpeedReverseKmh;
        public float HullTraverseDegS;
        public float[] TerrainResistance;
        public float ChassisMoveFactor;
        public float ChassisRotationFactor;

        public float BrakeForceN;
        public float MaxClimbDeg;
        public bool Pivot; // both tracks driven forwards/backwards make the tank spin around its own axis.

        // ---------------------------------------------------------- turret
        public float TurretTraverseDegS;
        public float TurretPositionFromNose;

        // ---------------------------------------------------------- gun
        public string GunName;
        public float GunCaliberMm;
        public float GunElevationDeg; // maximum elevation
        public float GunDepressionDeg; // maximum depression (positive number)
        public float GunElevationSpeedDegS;

        public GunDef Gun;

        // ---------------------------------------------------------- silhouette
        public float LengthM;
        public float WidthM;
        public float HeightM;
        public float ClearanceM; // minimum ground clearance

        public float TrackWidthM;
        public int RoadWheels;
        public float RoadWheelDiameterM;
        public bool SprocketFront;

        public float TurretHp;

        // ---------------------------------------------------------- armor / modules / crew
        public ArmorLayoutDef Armor;

        public ModuleHealthDef Modules;
        public CrewRoles[] Crew;
        public float ViewRangeM; // view range in meters
        public float RadioRangeM;

        public float CamoStill; // concealment value when stationary
        public float CamoMoving;
        public float CamoAtShot; // concealment value right after firing

        public VehicleModelDef Model;

        // ---------------------------------------------------------- per-setup modifiers
        public VehicleSetup Setup;

        public string ConfigKey;
        public CrewSkills CrewSkills;
        /// <summary>
        /// Each new VehicleDef starts with its own VehicleTraits instance, but Clone copies only
        /// this reference, so a clone and its source share one traits object and changes through
        /// either are seen by both.
        /// </summary>
        public VehicleTraits Traits = new VehicleTraits();

        /// <summary>
        /// MemberwiseClone makes a shallow copy. Numbers, flags and struct fields are duplicated,
        /// while arrays such as TerrainResistance and Crew and class members such as Gun, Armor,
        /// Model and Traits stay the same instances in both copies.
        /// </summary>
        public VehicleDef Clone() => (VehicleDef)MemberwiseClone();
    }

    /// <summary>
    /// RepairSpeed, FireExtinguishSpeed, CamoFactor, SpallLiner and CrewProtection start at 1.
    /// Every other field starts at zero or false until it is assigned.
    /// </summary>
    public sealed class VehicleTraits
    {
        public float RepairSpeed = 1f;
        public float FireExtinguishSpeed = 1f;
        public float CamoFactor = 1f;
        public float CamoSkill;
        public bool CamoNet;
        public bool Binoculars;
        public bool CoatedOptics;
        public float EagleEyeDamaged;
        public float SpallLiner = 1f;
        public float JackOfAllTrades;
        public bool SixthSense;
        public bool Expert;
        public float Deadeye;
        public bool DesignatedTarget;
        public float CrewProtection = 1f;
        public float ControlledImpact;
        public float Relaying;
        public bool LastDitch;
        public float Intuition;
        public bool AdrenalineRush;
        public bool AutoExtinguisher;
    }

    public sealed class VehicleModelDef
    {
        public string Name;
        public Vector3 TurretPivot;
        public Vector3 GunPivotInTurret; // relative to the turret pivot
        /// <summary>
        /// These four node names are defaults that a model can overwrite with its own names.
        /// </summary>
        public string TurretNode = "Turret";
        public string GunNode = "Gun";
        public string BarrelNode = "Barrel";
        public string MuzzleNode = "Muzzle";
        public float BarrelLength, BarrelRadius;
        public float[] WheelZ;
        public float WheelRadius, TrackGauge, TrackWidth, TrackHeight;
        public float RoofY, SponsonY, LowerHalfWidth, HullHalfWidth;
        public float TurretHeight, TurretRadius;
        /// <summary>
        /// Starts as an empty array rather than null, so a loop over HiddenNodes runs zero times
        /// when nothing was set.
        /// </summary>
        public string[] HiddenNodes = new string[0];

        public ArmorBodyDef[] Bodies;
        public ModuleBoxDef[] Modules;
        public Vector3 DriverSlot;
        public Vector3 RadioSlot;
        public Vector3[] TurretSlots;
    }

    public sealed class ArmorBodyDef
    {
        public string Name;
        public ArmorKind Kind;
        public ArmorFrame Frame;
        public ModuleKind Linked;
        public Vector3[] Points;
        public ArmorPlateDef[] Plates;
        public ArmorPatchDef[] Patches;
    }

    /// <summary>
    /// A class whose fields are readonly, so a patch can't be reassigned after construction and is
    /// shared by reference. The contents of the Polygon array can still be changed.
    /// </summary>
    public sealed class ArmorPatchDef
    {
        public readonly string Name;
        public readonly float Thickness;
        public readonly Vector3 Normal;
        public readonly float Offset;
        public readonly Vector3[] Polygon;
        public ArmorPatchDef(string name, float thickness, Vector3 normal, float offset, Vector3[] polygon) { Name = name; Thickness = thickness; Normal = normal; Offset = offset; Polygon = polygon; }
    }

    /// <summary>
    /// A plane given by Normal and Offset, with a thickness. The constructor parameters mm and
    /// planeOffset map onto Thickness and Offset.
    /// </summary>
    public readonly struct ArmorPlateDef
    {
        public readonly string Name;
        public readonly float Thickness;
        public readonly Vector3 Normal;
        public readonly float Offset;
        public ArmorPlateDef(string name, float mm, Vector3 normal, float planeOffset) { Name = name; Thickness = mm; Normal = normal; Offset = planeOffset; }
    }

    /// <summary>
    /// Min and Max are box corners in the frame named by Frame. The constructor does not check that
    /// Min is below Max on each axis.
    /// </summary>
    public readonly struct ModuleBoxDef
    {
        public readonly ModuleKind Kind;
        public readonly ArmorFrame Frame;
        public readonly Vector3 Min, Max;
        public ModuleBoxDef(ModuleKind kind, ArmorFrame frame, Vector3 min, Vector3 max) { Kind = kind; Frame = frame; Min = min; Max = max; }
    }
}
