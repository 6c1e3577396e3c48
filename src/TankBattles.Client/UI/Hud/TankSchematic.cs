using TankBattles.Shared.Combat;
using UnityEngine;
using UnityEngine.UIElements;
using Color = UnityEngine.Color;

namespace TankBattles.Client.UI.Hud
{
    /// <summary>
    /// Stroked top-down schematic of a vehicle from its <see cref="VehicleLayout"/>:
    /// both tracks with their links, the hull outline, the turret ring rotated by the
    /// turret yaw, and the gun tube. Tracks, hull and turret each take a status color.
    ///
    /// Front end is +Z, drawn upwards.
    /// </summary>
    public sealed class TankSchematic : VisualElement
    {
        readonly VehicleLayout _layout;
        float _turretYaw;                       // degrees
        Color _trackLeft, _trackRight, _turret; // status-driven
        Color _hull = new Color(0.82f, 0.80f, 0.72f, 0.85f);

        public TankSchematic(VehicleLayout layout)
        {
            _layout = layout;
            _trackLeft = _trackRight = _turret = _hull;
            pickingMode = PickingMode.Ignore;
            AddToClassList("tank-schematic");
            generateVisualContent += Draw;
        }

        /// <summary>Set the turret yaw and per-part status colors; repaints once.</summary>
        public void Set(float turretYawDeg, Color hull, Color trackLeft, Color trackRight, Color turret)
        {
            if (Mathf.Abs(turretYawDeg - _turretYaw) < 0.2f && hull == _hull
                && trackLeft == _trackLeft && trackRight == _trackRight && turret == _turret)
                return;
            _turretYaw = turretYawDeg;
            _hull = hull; _trackLeft = trackLeft; _trackRight = trackRight; _turret = turret;
            MarkDirtyRepaint();
        }

        void Draw(MeshGenerationContext ctx)
        {
            var l = _layout;
            if (l == null) return;
            var rect = contentRect;
            var p = ctx.painter2D;

            // World (x right, z down-range) → local pixels; the turret is drawn around its
            // own ring center (0, pivot.z) rotated by the yaw.
            float half = Mathf.Max(l.Length * 0.5f, Mathf.Abs(l.TurretPivot.Z) + l.GunPivotInTurret.Z + l.BarrelLength);
            float scale = Mathf.Min(rect.width / (half * 2f), rect.height / (half * 2f)) * 0.98f;
            Vector2 c = rect.center;                        // local space, bow up
            Vector2 V(float x, float z) => new Vector2(c.x + x * scale, c.y - z * scale);
            Vector2 pivot; float yaw;                       // turret-local rotation
            Vector2 R(float lx, float lz)
            {
                float cs = Mathf.Cos(yaw), sn = Mathf.Sin(yaw);
                return V(pivot.x + lx * cs + lz * sn, pivot.y - lx * sn + lz * cs);
            }

            float lw = Mathf.Max(1.5f, scale * 0.06f);
            p.lineWidth = lw;
            p.lineJoin = LineJoin.Round;
            p.lineCap = LineCap.Round;

            float len = l.Length * 0.5f, w = l.Width * 0.5f, tw = l.TrackWidth;

            // Tracks: outline with link lines along Z.
            foreach (float side in new[] { -1f, 1f })
            {
                float xo = side * w, xi = side * (w - tw);
                p.strokeColor = side < 0f ? _trackLeft : _trackRight;
                StrokePoly(p, V(xo, -len + 0.15f), V(xo, len - 0.15f), V(xi, len), V(xi, -len));
                for (float z = -len + 0.35f; z < len - 0.2f; z += 0.45f) // track links
                {
                    p.BeginPath(); p.MoveTo(V(xo, z)); p.LineTo(V(xi, z)); p.Stroke();
                }
            }

            // Hull outline between the tracks, narrowing at the bow.
            float half1 = Mathf.Min(l.LowerHalfWidth + 0.08f, w - tw * 0.5f);
            p.strokeColor = _hull;
            StrokePoly(p, V(-half1, -len + 0.05f), V(half1, -len + 0.05f), V(half1, len - 0.35f),
                          V(half1 * 0.7f, len - 0.05f), V(-half1 * 0.7f, len - 0.05f), V(-half1, len - 0.35f));

            // Turret ring, filled and stroked.
            pivot = new Vector2(0f, l.TurretPivot.Z); yaw = _turretYaw * Mathf.Deg2Rad;
            float tr = l.TurretRadius;
            p.strokeColor = _turret; p.fillColor = new Color(0.08f, 0.08f, 0.06f, 0.75f);
            p.BeginPath();
            for (int i = 0; i <= 20; i++)
            {
                float a = i / 20f * Mathf.PI * 2f;
                Vector2 v = R(Mathf.Sin(a) * tr * 0.92f, Mathf.Cos(a) * tr * (Mathf.Cos(a) < 0 ? 1.1f : 0.95f));
                if (i == 0) p.MoveTo(v); else p.LineTo(v);
            }
            p.ClosePath(); p.Fill(); p.Stroke();

            // Gun tube from the gun pivot along the turret's facing.
            float gy = l.GunPivotInTurret.Z;
            float br = Mathf.Max(0.05f, l.BarrelRadius);
            p.BeginPath();
            p.MoveTo(R(-br, gy)); p.LineTo(R(-br, gy + l.BarrelLength));
            p.LineTo(R(br, gy + l.BarrelLength)); p.LineTo(R(br, gy));
            p.Stroke();
        }

        static void StrokePoly(Painter2D p, params Vector2[] pts)
        {
            p.BeginPath(); p.MoveTo(pts[0]);
            for (int i = 1; i < pts.Length; i++) p.LineTo(pts[i]);
            p.ClosePath(); p.Stroke();
        }
    }
}
