/*
 * Converts points and directions between world space, the hull frame and the turret and gun frames
 * of one vehicle snapshot. World and hull space differ by the hull position and rotation. The
 * turret frame yaws about the hull's Y axis at the turret pivot, and the gun frame nests inside
 * it, pitching about X at its own pivot. Hull-to-frame methods undo the turret step and then the
 * gun step, while frame-to-hull methods apply them in reverse order.
 */
using System;
using System.Numerics;

namespace TankBattles.Shared.Combat
{
    /// <summary>
    /// Snapshot of a vehicle for armour computation: the hull's world pose plus the turret yaw
    /// and gun pitch — everything the armour computation needs.
    /// </summary>
    public readonly struct VehiclePose
    {
        public readonly Vector3 Position;
        public readonly Quaternion Rotation;
        public readonly float TurretYawDeg;
        public readonly float GunPitchDeg;

        public VehiclePose(Vector3 position, Quaternion rotation, float turretYawDeg, float gunPitchDeg)
        {
            Position = position;
            // Normalizing keeps the conjugate used by the hull conversions equal to the inverse
            // rotation.
            Rotation = Quaternion.Normalize(rotation);
            TurretYawDeg = turretYawDeg;
            GunPitchDeg = gunPitchDeg;
        }

        /// <summary>
        /// Yaw turns about the hull's Y axis, with degrees converted to radians.
        /// </summary>
        public Quaternion TurretRotation => Quaternion.CreateFromAxisAngle(
            Vector3.UnitY, TurretYawDeg * MathF.PI / 180f);

        /// <summary>Gun pitch rotation about X: positive pitch raises the gun.</summary>
        public Quaternion GunRotation => Quaternion.CreateFromAxisAngle(
            Vector3.UnitX, -GunPitchDeg * MathF.PI / 180f);

        public Vector3 WorldToHull(Vector3 p) => Vector3.Transform(p - Position, Quaternion.Conjugate(Rotation));
        /// <summary>
        /// Directions skip the position offset, so where the hull stands does not affect them.
        /// </summary>
        public Vector3 WorldDirToHull(Vector3 d) => Vector3.Transform(d, Quaternion.Conjugate(Rotation));
        public Vector3 HullToWorld(Vector3 p) => Position + Vector3.Transform(p, Rotation);
        public Vector3 HullDirToWorld(Vector3 d) => Vector3.Transform(d, Rotation);

        /// <summary>Hull frame → a module frame's local space (turret, then gun).</summary>
        public Vector3 HullToFrame(VehicleLayout l, ArmorFrame frame, Vector3 p)
        {
            if (frame == ArmorFrame.Hull) return p;
            Vector3 t = Vector3.Transform(p - l.TurretPivot, Quaternion.Conjugate(TurretRotation));
            if (frame == ArmorFrame.Turret) return t;
            // Any frame other than Hull or Turret is treated as the gun frame, which sits at the
            // gun pivot inside the turret.
            return Vector3.Transform(t - l.GunPivotInTurret, Quaternion.Conjugate(GunRotation));
        }

        public Vector3 HullDirToFrame(ArmorFrame frame, Vector3 d)
        {
            if (frame == ArmorFrame.Hull) return d;
            Vector3 t = Vector3.Transform(d, Quaternion.Conjugate(TurretRotation));
            return frame == ArmorFrame.Turret ? t : Vector3.Transform(t, Quaternion.Conjugate(GunRotation));
        }

        /// <summary>Module frame → hull space.</summary>
        public Vector3 FrameToHull(VehicleLayout l, ArmorFrame frame, Vector3 p)
        {
            if (frame == ArmorFrame.Hull) return p;
            Vector3 inTurret = frame == ArmorFrame.Gun
                               ? Vector3.Transform(p, GunRotation) + l.GunPivotInTurret
                               : p;
            // The gun step runs first, so for the same layout this undoes HullToFrame.
            return Vector3.Transform(inTurret, TurretRotation) + l.TurretPivot;
        }

        public Vector3 FrameDirToHull(ArmorFrame frame, Vector3 d)
        {
            if (frame == ArmorFrame.Hull) return d;
            Vector3 inTurret = frame == ArmorFrame.Gun ? Vector3.Transform(d, GunRotation) : d;
            return Vector3.Transform(inTurret, TurretRotation);
        }

        /// <summary>Gun pivot and unit bore direction in world space.</summary>
        public void Gun(VehicleLayout l, out Vector3 pivot, out Vector3 direction)
        {
            pivot = HullToWorld(FrameToHull(l, ArmorFrame.Gun, Vector3.Zero));
            // The bore is the gun frame's +Z axis. For example, with identity hull rotation, 90°
            // turret yaw and 0° pitch, +Z maps to world +X.
            direction = Vector3.Normalize(HullDirToWorld(FrameDirToHull(ArmorFrame.Gun, Vector3.UnitZ)));
        }
    }
}
