/*
 * Draws a tank gun aiming marker as a full-size overlay that ignores pointer input. Set stores the
 * aim state, moves the three text labels next to the ring and asks for a repaint. Draw runs on
 * generateVisualContent and rebuilds every shape from the stored fields. The static ShowArcs flag
 * is shared by all instances and enlarges the label radius. Changing it moves nothing until the
 * next Set call.
 */
using UnityEngine;
using UnityEngine.UIElements;

namespace TankBattles.Client.UI
{
    /// <summary>
    /// Фигурка прицела: кольцо радиуса разброса, дуга перезарядки снаружи кольца,
    /// вертикальные засечки, крест в центре и точка, куда смотрит башня. Штрихованные
    /// дуги рисуются только при включённом <see cref="ShowArcs"/>.
    /// </summary>
    public sealed class GunMarker : VisualElement
    {
        /// <summary>
        /// Static, so one switch affects every marker at once. It triggers no repaint by itself.
        /// </summary>
        public static bool ShowArcs = false;

        static readonly Color Ring = new Color32(204, 212, 188, 230);      // кольцо заряженного орудия
        static readonly Color Arc = new Color32(70, 124, 34, 250);          // перезарядка и подсвеченные штрихи
        static readonly Color ArcShadow = new Color(0, 0, 0, 0.5f);
        static readonly Color NotLoaded = new Color32(160, 48, 26, 240);    // орудие не заряжено
        static readonly Color CameraDot = new Color32(216, 216, 208, 208);  // куда смотрит башня
        static readonly Color CrossNone = new Color32(12, 12, 10, 240);     // нет данных — почти чёрный
        static readonly Color CrossLow = new Color32(176, 34, 18, 255);     // низкая вероятность — красный
        static readonly Color CrossMid = new Color32(200, 160, 24, 255);    // средняя — жёлтый
        static readonly Color CrossHigh = new Color32(62, 154, 34, 255);    // высокая — зелёный
        static readonly Color CrossOutline = new Color(0.85f, 0.85f, 0.8f, 0.45f);
        static readonly Color Ruler = new Color(0.05f, 0.05f, 0.04f, 0.85f);

        Vector2 _center;
        Vector2 _camera;
        bool _hasCamera;
        /// <summary>
        /// Start values of a loaded gun with an unknown penetration chance (-1), used until Set is
        /// called.
        /// </summary>
        float _radius = 20f;
        float _reload = 1f;
        bool _loaded = true;
        bool _sniper;
        float _chance = -1f;
        readonly Label _distance;
        readonly Label _ammo;
        readonly Label _zoom;

        public GunMarker()
        {
            // Stretches to all four edges of the parent so that center and camera coordinates are
            // in the parent's space. Ignore lets clicks pass through.
            pickingMode = PickingMode.Ignore;
            style.position = Position.Absolute;
            style.left = 0;
            style.top = 0;
            style.right = 0;
            style.bottom = 0;

            _distance = NewLabel("gun-marker__distance");
            _ammo = NewLabel("gun-marker__ammo");
            _zoom = NewLabel("gun-marker__zoom");

            // Draw is the only painting path. It runs whenever the element is marked dirty, which
            // Set does.
            generateVisualContent += Draw;
        }

        Label NewLabel(string cls)
        {
            // Each label is absolutely positioned so that Set can place it by left/top. The CSS
            // class supplies its look.
            var label = new Label { pickingMode = PickingMode.Ignore };
            label.AddToClassList(cls);
            label.style.position = Position.Absolute;
            Add(label);
            return label;
        }

        /// <summary>
        /// camera — экранная точка, куда смотрит башня; без значения точка не рисуется.
        /// penetrationChance меньше нуля — вероятность пробития неизвестна.
        /// </summary>
        public void Set(Vector2 center, float radius, float reloadProgress, bool loaded, bool sniper,
            float distance, int ammo, float zoom, Vector2? camera = null, float penetrationChance = -1f)
        {
            _chance = penetrationChance;
            _center = center;
            // The radius is held to 8..600, so one bad value cannot shrink the ring to nothing or
            // blow it past the screen.
            _radius = Mathf.Clamp(radius, 8f, 600f);
            _reload = reloadProgress;
            _loaded = loaded;
            _sniper = sniper;
            _hasCamera = camera.HasValue;
            _camera = camera ?? Vector2.zero;

            // Read only after _radius and _sniper are assigned, because LabelRadius depends on
            // both.
            float labelRadius = LabelRadius;

            // Non-positive distances hide the text. 347.6 becomes "348м". The label's left edge
            // sits 40 px left of the center.
            _distance.text = distance > 0 ? $"{Mathf.RoundToInt(distance)}м" : "";
            _distance.style.left = center.x - 40;
            _distance.style.top = center.y - labelRadius - 24;

            // A negative ammo count hides the label. Exactly zero adds the empty modifier class so
            // styles can flag it.
            _ammo.text = ammo >= 0 ? ammo.ToString() : "";
            _ammo.style.left = center.x - 40;
            _ammo.style.top = center.y + labelRadius + 4;
            _ammo.EnableInClassList("gun-marker__ammo--empty", ammo == 0);

            // The zoom is shown only in sniper mode and formatted without decimals, e.g. 8.0 gives
            // "×8".
            _zoom.text = sniper ? $"×{zoom:0}" : "";
            _zoom.style.left = center.x + labelRadius + 14;
            _zoom.style.top = center.y - 10;

            MarkDirtyRepaint();
        }

        /// <summary>
        /// Sets the gap between the labels and the ring. With ShowArcs off, radius 10 gives max(18,
        /// 22) = 22 and radius 30 gives 38. With ShowArcs on in sniper mode, radius 40 gives
        /// max(56, 92) = 92.
        /// </summary>
        float LabelRadius => ShowArcs
            ? Mathf.Max(_radius + 16f, _sniper ? 92f : 58f)
            : Mathf.Max(_radius + 8f, 22f);

        void Draw(MeshGenerationContext ctx)
        {
            var p = ctx.painter2D;
            Vector2 c = _center;

            // Butt caps keep each dash and tick ending exactly at its end points.
            p.lineCap = LineCap.Butt;

            // Дальномерная линейка — только в прицельном режиме, по центру экрана.
            if (_sniper)
                DrawRuler(p, new Vector2(contentRect.width * 0.5f, contentRect.height * 0.5f));

            // The dot is drawn before the ring so the ring strokes lie on top of it.
            if (_hasCamera)
                DrawCameraDot(p, _camera);

            // Кольцо разброса — штрихи с тёмной подложкой; красное, пока орудие не заряжено.
            Color ringC = _loaded ? Ring : NotLoaded;
            // The dash count grows with the radius: radius 20 gives 18 dashes, radius 8 gives 7,
            // which is raised to 16, and very large rings stop at 96. Each dash fills 45% of its
            // slot. The wide dark stroke goes first so the thin colored one sits on it.
            int dashes = Mathf.Clamp(Mathf.RoundToInt(_radius * 0.9f), 16, 96);
            for (int i = 0; i < dashes; i++)
            {
                float a0 = (float)i / dashes * 360f;
                float a1 = a0 + (360f / dashes) * 0.45f;
                p.strokeColor = ArcShadow; p.lineWidth = 3.2f;
                p.BeginPath(); p.Arc(c, _radius, Angle.Degrees(a0), Angle.Degrees(a1), ArcDirection.Clockwise); p.Stroke();
                p.strokeColor = ringC; p.lineWidth = 1.6f;
                p.BeginPath(); p.Arc(c, _radius, Angle.Degrees(a0), Angle.Degrees(a1), ArcDirection.Clockwise); p.Stroke();
            }

            // Перезарядка — дуга снаружи кольца от верхней точки по часовой стрелке.
            if (!_loaded && _reload > 0.001f)
            {
                // The 3.5 px offset places the arc just outside the ring. -90 degrees is the top
                // because screen y grows downward. A progress of 0.25 sweeps from the top to the
                // right-hand side.
                float arcR = _radius + 3.5f;
                float sweep = 360f * Mathf.Clamp01(_reload);
                p.strokeColor = ArcShadow; p.lineWidth = 5f;
                p.BeginPath(); p.Arc(c, arcR, Angle.Degrees(-90), Angle.Degrees(-90 + sweep), ArcDirection.Clockwise); p.Stroke();
                p.strokeColor = Arc; p.lineWidth = 3f;
                p.BeginPath(); p.Arc(c, arcR, Angle.Degrees(-90), Angle.Degrees(-90 + sweep), ArcDirection.Clockwise); p.Stroke();
            }

            // Штрихованные дуги слева сверху и справа снизу заполняются по мере перезарядки.
            if (ShowArcs)
            {
                float arcR = LabelRadius;
                // A loaded gun shows both arcs fully lit. Otherwise they follow reload progress.
                float axisFill = _loaded ? 1f : Mathf.Clamp01(_reload);
                // Starting at 180 degrees and sweeping 90 with y pointing down covers the
                // upper-left quarter. The next call, from 0 degrees, covers the lower-right.
                DrawHatchedArc(p, c, arcR, 180f, 90f, axisFill, Arc);
                DrawHatchedArc(p, c, arcR, 0f, 90f, axisFill, Arc);
            }

            // Вертикальные засечки над и под кольцом.
            foreach (float s in new[] { -1f, 1f })
            {
                // Each tick runs from 1 to 8 px outside the ring, shadow first, with s = -1 above
                // and s = 1 below.
                Line(p, c + new Vector2(0, s * (_radius + 1f)), c + new Vector2(0, s * (_radius + 8f)), 3.6f, ArcShadow);
                Line(p, c + new Vector2(0, s * (_radius + 1f)), c + new Vector2(0, s * (_radius + 8f)), 1.5f, ringC);
            }

            // Крест в центре. Цвет — вероятность пробития: чёрный — нет данных, красный —
            // ниже 0.35, жёлтый — до 0.65, зелёный — выше. У чёрного креста светлая обводка,
            // чтобы он не сливался с тёмным фоном.
            Color cross = _chance < 0f ? CrossNone
                : _chance < 0.35f ? CrossLow
                : _chance <= 0.65f ? CrossMid : CrossHigh;
            // With the color picked as above, a chance of exactly 0.65 is still yellow and 0.66 is
            // green.
            var crossDirs = new[] { Vector2.up, Vector2.down, Vector2.left, Vector2.right };
            foreach (var dir in crossDirs)
            {
                // A wider underlay stroke reaching 0.8 px past both ends of the arm gives each arm
                // its outline or shadow.
                Line(p, c + dir * 2.2f, c + dir * 10.8f, 4.2f, _chance < 0f ? CrossOutline : ArcShadow);
                Line(p, c + dir * 3f,   c + dir * 10f,   2f,   cross);
            }
        }

        /// <summary>
        /// Точка, куда смотрит башня, на тёмной подложке.
        /// </summary>
        static void DrawCameraDot(Painter2D p, Vector2 c)
        {
            p.fillColor = ArcShadow;
            // A 3 px dark disc under a 1.8 px light one leaves a thin dark rim.
            p.BeginPath(); p.Arc(c, 3f, Angle.Degrees(0), Angle.Degrees(360), ArcDirection.Clockwise); p.Fill();
            p.fillColor = CameraDot;
            p.BeginPath(); p.Arc(c, 1.8f, Angle.Degrees(0), Angle.Degrees(360), ArcDirection.Clockwise); p.Fill();
        }

        /// <summary>
        /// Дуга из радиальных штрихов. <paramref name="fill"/> — доля подсвеченных штрихов,
        /// остальные рисуются короче и бледнее.
        /// </summary>
        static void DrawHatchedArc(Painter2D p, Vector2 c, float r, float start, float sweep, float fill, Color color)
        {
            // A bar counts as lit when its mid position t is at most fill. With fill 0.5, bars
            // 0..8 light up (t up to 0.472) and bar 9 does not (t = 0.528). Fill 0 lights none.
            const int bars = 18;
            Color pale = new Color(color.r, color.g, color.b, 0.3f);
            for (int i = 0; i < bars; i++)
            {
                float t = (i + 0.5f) / bars;
                float a = (start + sweep * t) * Mathf.Deg2Rad;
                var dir = new Vector2(Mathf.Cos(a), Mathf.Sin(a));
                bool lit = t <= fill;
                // Lit bars reach 5 px on each side of the radius, unlit ones 2 px.
                Vector2 a0b = c + dir * (r - (lit ? 5f : 2f));
                Vector2 a1b = c + dir * (r + (lit ? 5f : 2f));
                Line(p, a0b, a1b, lit ? 4.5f : 3f, ArcShadow);
                Line(p, a0b, a1b, lit ? 2.4f : 1.4f, lit ? color : pale);
            }
        }

        /// <summary>
        /// Дальномерная линейка: горизонталь с засечками, вертикаль и окружность вокруг центра.
        /// </summary>
        void DrawRuler(Painter2D p, Vector2 c)
        {
            // The ruler is centered on the screen, not on _center. On a 1920 px wide element, end
            // = min(614.4, 620) = 614.4.
            float end = Mathf.Min(contentRect.width * 0.32f, 620f);
            float start = 26f;

            Line(p, c + new Vector2(-end, 0), c + new Vector2(-start, 0), 1.4f, Ruler);
            Line(p, c + new Vector2(start, 0), c + new Vector2(end, 0), 1.4f, Ruler);

            for (int k = 1; k <= 8; k++)
            {
                // Ticks divide the span by 8.5, not 8, so the eighth tick stops short of the
                // line's end.
                float dx = start + (end - start) * k / 8.5f;
                foreach (float sign in new[] { -1f, 1f })
                {
                    Vector2 t = c + new Vector2(sign * dx, 0);
                    float len = k % 2 == 0 ? 7f : 5f;
                    // The two strokes form an upward-pointing chevron whose peak sits on the line.
                    // Even-numbered ticks are wider (7 px) than odd ones (5 px).
                    Line(p, t + new Vector2(-len, 8), t, 1.4f, Ruler);
                    Line(p, t, t + new Vector2(len, 8), 1.4f, Ruler);
                }
            }

            // The vertical arms leave a gap of twice start (52 px) around the center and reach 45%
            // of end.
            Line(p, c + new Vector2(0, -end * 0.45f), c + new Vector2(0, -start * 2f), 1.4f, Ruler);
            Line(p, c + new Vector2(0, start * 2f), c + new Vector2(0, end * 0.45f), 1.4f, Ruler);

            p.strokeColor = new Color(0.05f, 0.05f, 0.04f, 0.5f);
            p.lineWidth = 1.2f;
            p.BeginPath();
            // The circle is limited by both the element's height and the horizontal span of the
            // ruler.
            p.Arc(c, Mathf.Min(contentRect.height * 0.43f, end * 0.95f), Angle.Degrees(0), Angle.Degrees(360), ArcDirection.Clockwise);
            p.Stroke();
        }

        static void Line(Painter2D p, Vector2 a, Vector2 b, float width, Color color)
        {
            // Stroke color and width are set again on every call, since other drawing code changes
            // the painter's state between lines.
            p.strokeColor = color;
            p.lineWidth = width;
            p.BeginPath();
            p.MoveTo(a);
            p.LineTo(b);
            p.Stroke();
        }
    }
}
