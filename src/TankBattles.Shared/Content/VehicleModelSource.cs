/*
 * Plain data classes with public mutable fields and no behavior describe a vehicle model: hull
 * dimensions and slots, armor bodies and module boxes, and arrays of turret and gun variants, each
 * carrying its own bodies.
 */
using System.Collections.Generic;
using System.Numerics;

namespace TankBattles.Shared.Content
{
    public sealed class VehicleModelSource
    {
        public string Name;
        public Vector3 TurretPivot;
        /// <summary>
        /// No field here is validated, so arrays may be null or of any length and callers must
        /// check them.
        /// </summary>
        public float[] WheelZ;
        public float WheelRadius, TrackGauge, TrackWidth, TrackHeight;
        public float RoofY, SponsonY, LowerHalfWidth, HullHalfWidth;
        public ArmorBodyDef[] Bodies;
        public ModuleBoxDef[] Modules;
        public Vector3 DriverSlot, RadioSlot;
        public TurretVariantDef[] Turrets;
        public GunVariantDef[] Guns;
        public Dictionary<string, string> TurretKeys;
        public Dictionary<string, string> GunKeys;
    }

    public sealed class TurretVariantDef
    {
        /// <summary>
        /// Nothing here enforces that Key is unique across variants.
        /// </summary>
        public string Key, Node, GunNode;
        public Vector3 GunPivotInTurret;
        public float TurretHeight, TurretRadius;
        public Vector3[] TurretSlots;
        public ArmorBodyDef[] Bodies;
        public ModuleBoxDef[] Modules;
    }

    public sealed class GunVariantDef
    {
        public string Key, Node, Muzzle;
        public float BarrelLength, BarrelRadius;
        public ArmorBodyDef[] Bodies;
    }
}
