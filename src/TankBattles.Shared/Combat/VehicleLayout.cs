using System;
using System.Numerics;
using Content = TankBattles.Shared.Content;

namespace TankBattles.Shared.Combat
{
    /// <summary>
    /// Geometry of a vehicle for the armour model: hull/turret boxes, undercarriage, tracks and
    /// the gun — in metres.
    /// </summary>
    /// <remarks>
    /// The local frame is the hull's: X to the gunner's right, Y up, Z forward. Vehicles without
    /// a <c>model</c> get boxes derived from the shared length/width/height with the standard
    /// proportions, so every vehicle has a computable shape; per-model templates override them.
    /// </remarks>
    public sealed class VehicleLayout
    {
        public readonly Content.VehicleDef Def;
        public readonly float Length, Width, Clearance, HullHeight, TurretHeight, TurretRadius;

        /// <summary>The hull top above the clearance — where the turret ring stands.</summary>
        public float RoofY => Clearance + HullHeight;

        /// <summary>Upper-hull box.</summary>
        public readonly Vector3 HullCenter, HullHalfExtents;
        public readonly Vector3 CenterOfMass;

        public readonly int WheelsPerSide;
        public readonly float WheelRadius, TrackWidth, TrackGauge, ContactLength;

        /// <summary>Height of the track band (template value, or derived).</summary>
        public readonly float TrackHeight;
        /// <summary>Lower-plate half width and the sponson top (upper-hull side box bottom).</summary>
        public readonly float LowerHalfWidth, SponsonY;

        /// <summary>Where the turret ring stands on the hull roof.</summary>
        public readonly Vector3 TurretPivot;
        public readonly Vector3 GunPivotInTurret;
        public readonly float BarrelLength, BarrelRadius;

        public readonly Content.VehicleModelDef Model;

        public VehicleLayout(Content.VehicleDef def)
        {
            Def = def;
            Model = def.Model;
            Content.VehicleModelDef m = Model;
            Length = Math.Max(2.5f, def.LengthM);
            Width = Math.Max(1.5f, def.WidthM);
            Clearance = Clamp(def.ClearanceM, 0.25f, 0.6f);
            float bodyTotal = Math.Max(1.0f, def.HeightM - Clearance);   // hull + turret = body height
            // a template gives the roof height and the turret size directly
            HullHeight = m != null ? m.RoofY - Clearance : Clamp(bodyTotal * 0.55f, 0.6f, 1.9f);
            TurretHeight = m != null ? m.TurretHeight : Math.Max(0.4f, bodyTotal - HullHeight);
            TurretRadius = m != null ? m.TurretRadius : Math.Min(Width * 0.33f, Length * 0.24f);

            HullCenter = new Vector3(0f, Clearance + HullHeight * 0.5f, 0f);
            HullHalfExtents = new Vector3(Width * 0.49f, HullHeight * 0.5f, Length * 0.5f);
            CenterOfMass = new Vector3(0f, Clearance + HullHeight * 0.42f, 0f);

            if (m != null)
            {
                // the per-model template's geometry
                WheelsPerSide = m.WheelZ.Length;
                WheelRadius = m.WheelRadius;
                TrackWidth = m.TrackWidth;
                TrackGauge = m.TrackGauge;
                ContactLength = m.WheelZ[m.WheelZ.Length - 1] - m.WheelZ[0];
                TrackHeight = m.TrackHeight;
                LowerHalfWidth = m.LowerHalfWidth;
                SponsonY = m.SponsonY;
                TurretPivot = m.TurretPivot;
                GunPivotInTurret = m.GunPivotInTurret;
                BarrelLength = m.BarrelLength;
                BarrelRadius = m.BarrelRadius;
                return;
            }

            // derived: the standard proportions
            WheelsPerSide = Math.Max(3, Math.Min(9, def.RoadWheels));
            WheelRadius = Clamp(def.RoadWheelDiameterM * 0.5f, 0.15f, 0.48f);
            TrackWidth = Clamp(def.TrackWidthM, 0.20f, 1.0f);
            TrackGauge = Width - TrackWidth;
            ContactLength = Length * 0.84f;
            TrackHeight = WheelRadius * 2f + 0.12f;
            LowerHalfWidth = Math.Max(0.3f, (TrackGauge - TrackWidth) * 0.5f);
            SponsonY = Clamp(TrackHeight + 0.05f, Clearance + 0.25f * HullHeight,
                             Clearance + 0.60f * HullHeight);
            TurretPivot = new Vector3(0f, RoofY,
                                      Length * 0.5f - def.TurretPositionFromNose * Length);
            GunPivotInTurret = new Vector3(0f, TurretHeight * 0.45f, TurretRadius * 0.75f);
            BarrelLength = Clamp(def.GunCaliberMm * 0.045f, 1.2f, 7.0f);
            BarrelRadius = Math.Max(0.03f, def.GunCaliberMm / 1000f) * 1.6f;
        }

        /// <summary>Wheel axle Z (hull frame); wheel 0 is the rearmost. The derived layout uses a ramp; per-model templates use their drawing positions.</summary>
        public float WheelZ(int i)
            => Model == null
                ? -ContactLength * 0.5f + ContactLength * i / (WheelsPerSide - 1)
                : Model.WheelZ[i];

        private static float Clamp(float v, float min, float max)
            => v < min ? min : (v > max ? max : v);
    }
}
