using System.Collections.Generic;
using TankBattles.Shared.Combat;
using TankBattles.Shared.Content;
using UnityEngine;
using UnityEngine.UIElements;
using Color = UnityEngine.Color;

namespace TankBattles.Client.UI.Hud
{
    /// <summary>
    /// A short, faint silhouette of a vehicle: hull polygon, turret plate, gun barrel stub.
    ///
    /// Uses the pre-rendered contour image when one exists; otherwise the proportions come from the
    /// <see cref="VehicleLayout"/> and the silhouette is drawn with the painter, fitted to the control.
    /// </summary>
    public sealed class TankContour : VisualElement
    {
        static readonly Dictionary<string, VehicleLayout> Layouts = new Dictionary<string, VehicleLayout>();
        static readonly Dictionary<string, Texture2D> Silhouettes = new Dictionary<string, Texture2D>();

        VehicleLayout _layout;
        /// <summary>The pre-rendered silhouette, when the project has one.</summary>
        readonly VisualElement _image;
        Color _color;
        readonly bool _mirror;

        static readonly CustomStyleProperty<Color> ContourColor = new CustomStyleProperty<Color>("--contour-color");

        /// <summary>White, so the stylesheet's <c>--contour-color</c> tints it; set <see cref="Color"/>
        /// to override.</summary>
        public TankContour(string vehicleId, bool mirror) : this(vehicleId, Color.white, mirror, false) { }

        public TankContour(string vehicleId, Color color, bool mirror) : this(vehicleId, color, mirror, true) { }

        TankContour(string vehicleId, Color color, bool mirror, bool explicitColor)
        {
            pickingMode = PickingMode.Ignore;
            AddToClassList("tank-contour");
            _color = color;
            _mirror = mirror;
            var sprite = SilhouetteOf(vehicleId);
            if (sprite != null)
            {
                _image = new VisualElement { pickingMode = PickingMode.Ignore };
                _image.AddToClassList("tank-contour__image");
                _image.style.backgroundImage = new StyleBackground(sprite);
                _image.style.unityBackgroundImageTintColor = color;
                if (mirror) _image.style.scale = new Scale(new Vector3(-1f, 1f, 1f));
                Add(_image);
            }
            else
            {
                _layout = LayoutOf(vehicleId);
                generateVisualContent += Draw;
            }
            // `--contour-color` resolves after construction, so take it from the style system —
            // a constructor color always wins.
            if (!explicitColor)
                RegisterCallback<CustomStyleResolvedEvent>(e =>
                {
                    if (e.customStyle.TryGetValue(ContourColor, out var c)) Apply(c);
                });
        }

        /// <summary>Recolor. Adding/removing a class doesn't repaint, so this has to dirty it.</summary>
        public Color Color { get => _color; set => Apply(value); }

        void Apply(Color value)
        {
            if (_color == value) return;
            _color = value;
            if (_image != null) _image.style.unityBackgroundImageTintColor = value;
            else MarkDirtyRepaint();
        }

        /// <summary>
        /// The pre-rendered contour for this vehicle from Resources,
        /// or null when there is none and the vector silhouette is the fallback.
        /// </summary>
        public static Texture2D SilhouetteOf(string vehicleId)
        {
            if (vehicleId == null) return null;
            if (!Silhouettes.TryGetValue(vehicleId, out var tex))
                Silhouettes[vehicleId] = tex = Resources.Load<Texture2D>("UI/TankContours/" + vehicleId.Replace(':', '_'));
            return tex;
        }

        /// <summary>
        /// Memoised per vehicleId.
        /// </summary>
        public static VehicleLayout LayoutOf(string vehicleId)
        {
            if (vehicleId == null) return null;
            if (!Layouts.TryGetValue(vehicleId, out var layout))
                Layouts[vehicleId] = layout = VehicleData.Find(vehicleId) is VehicleDef def ? new VehicleLayout(def) : null;
            return layout;
        }

        void Draw(MeshGenerationContext ctx)
        {
            var l = _layout;
            if (l == null) return;
            var rect = contentRect;
            var p = ctx.painter2D;

            // Vehicle z (rear negative) and y (up) → pixels. Fitted to
            // the control; the view includes the barrel so a long-barreled gun isn't cut off.
            float rear = -l.Length * 0.5f;
            float muzzle = Mathf.Max(l.Length * 0.5f, l.TurretPivot.Z + l.GunPivotInTurret.Z + l.BarrelLength);
            float top = l.RoofY + l.TurretHeight;
            float worldW = muzzle - rear;
            float scale = Mathf.Min(rect.width / worldW, rect.height / top);
            float ox = rect.x + (rect.width - worldW * scale) * 0.5f;
            float oy = rect.y + rect.height - (rect.height - top * scale) * 0.5f;
            Vector2 V(float z, float y) => _mirror
                ? new Vector2(ox + (muzzle - z) * scale, oy - y * scale)
                : new Vector2(ox + (z - rear) * scale, oy - y * scale);

            p.fillColor = _color;

            // Hull: tracks and lower hull.
            float len = l.Length * 0.5f, halfLower = l.LowerHalfWidth;
            float sponson = Mathf.Min(l.TrackHeight, l.SponsonY);
            Poly(p,
                V(-len + 0.25f, 0.02f), V(len - 0.25f, 0.02f),             // bottom
                V(len, sponson * 0.55f), V(len - 0.1f, sponson),           // nose
                V(-len + 0.1f, sponson), V(-len, sponson * 0.55f));        // top deck at the tracks
            // Upper glacis up to the roof line.
            float roof = l.RoofY;
            Poly(p,
                V(-len, sponson), V(len, sponson), V(len - 0.05f, sponson + (roof - sponson) * 0.3f),
                V(len - (roof - sponson) * 0.9f, roof), V(-len + 0.15f, roof), V(-len, roof - 0.15f));

            // Turret.
            float tcZ = l.TurretPivot.Z;
            float tr = l.TurretRadius;
            float th = l.TurretHeight;
            Poly(p,
                V(tcZ - tr * 1.05f, roof - 0.02f), V(tcZ + tr * 0.95f, roof - 0.02f),
                V(tcZ + tr * 0.8f, roof + th * 0.85f), V(tcZ + tr * 0.55f, roof + th),
                V(tcZ - tr * 0.8f, roof + th), V(tcZ - tr * 1.1f, roof + th * 0.6f));

            // Barrel, raised by the gun-pivot height.
            float gy = roof + l.GunPivotInTurret.Y;
            float gz = tcZ + l.GunPivotInTurret.Z;
            float br = Mathf.Max(0.06f, l.BarrelRadius * 1.2f);
            Poly(p,
                V(gz - 0.1f, gy - br), V(gz + l.BarrelLength, gy - br * 0.8f),
                V(gz + l.BarrelLength, gy + br * 0.8f), V(gz - 0.1f, gy + br));
        }

        static void Poly(Painter2D p, params Vector2[] pts)
        {
            p.BeginPath();
            p.MoveTo(pts[0]);
            for (int i = 1; i < pts.Length; i++) p.LineTo(pts[i]);
            p.ClosePath();
            p.Fill();
        }
    }
}
