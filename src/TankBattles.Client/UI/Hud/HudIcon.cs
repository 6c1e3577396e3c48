/*
 * Paints small vector HUD glyphs and hosts them in a UI Toolkit element. HudIcon registers a
 * generateVisualContent callback that wraps the frame's Painter2D and its own content rectangle in
 * a Pen, then hands that Pen, the current glyph and the tint to HudPaint.Draw. Draw picks a
 * per-glyph routine, and each routine issues a fixed sequence of Pen calls with coordinates
 * between 0 and 1. Shapes are painted in call order, so later calls cover earlier ones and the
 * half-transparent black overlays darken whatever lies beneath them. Changing HudIcon's Glyph or
 * Tint requests a repaint, and the next callback redraws with the new values.
 */
using UnityEngine;
using UnityEngine.UIElements;

namespace TankBattles.Client.UI.Hud
{
    /// <summary>
    /// Stateless painter: every routine takes the Pen from the caller, keeps nothing between calls,
    /// and rebuilds the whole glyph on each repaint.
    /// </summary>
    public static class HudPaint
    {
        /// <summary>
        /// Fixed palette for the shell, consumable, fire and extinguisher glyphs, whose routines
        /// take no tint and ignore the colour passed to Draw.
        /// </summary>
        public static readonly Color Brass = new Color32(200, 154, 72, 255);
        public static readonly Color BrassDark = new Color32(122, 88, 34, 255);
        public static readonly Color Steel = new Color32(106, 110, 112, 255);
        public static readonly Color SteelLight = new Color32(184, 188, 188, 255);
        public static readonly Color Olive = new Color32(108, 112, 60, 255);
        public static readonly Color Dark = new Color32(28, 26, 22, 255);
        public static readonly Color FireOrange = new Color32(255, 138, 28, 255);
        public static readonly Color FireYellow = new Color32(255, 216, 90, 255);
        public static readonly Color Red = new Color32(216, 44, 28, 255);

        /// <summary>
        /// Selects which nose Shell draws over the shared casing; it is private because only Draw
        /// maps the four shell glyphs onto it.
        /// </summary>
        private enum ShellShape { Ap, Apcr, Heat, He }

        /// <summary>
        /// Routes a glyph to its routine. Glyph.None, or any value with no case here, falls through
        /// the switch and draws nothing. Tint reaches only the component, crew, class and utility
        /// routines.
        /// </summary>
        public static void Draw(Pen p, Glyph g, Color tint)
        {
            switch (g)
            {
                case Glyph.Engine: Engine(p, tint); break;
                case Glyph.AmmoRack: AmmoRack(p, tint); break;
                case Glyph.FuelTank: Canister(p, tint); break;
                case Glyph.Radio: Radio(p, tint); break;
                // Both track glyphs share one routine, so left and right tracks look identical and
                // only the tint can tell them apart.
                case Glyph.TrackLeft: case Glyph.TrackRight: Track(p, tint); break;
                case Glyph.Gun: Gun(p, tint); break;
                case Glyph.TurretRotator: Rotator(p, tint); break;
                case Glyph.Optics: Periscope(p, tint); break;
                case Glyph.Commander: Binoculars(p, tint); break;
                case Glyph.Gunner: Sight(p, tint); break;
                case Glyph.Driver: Wheel(p, tint); break;
                case Glyph.RadioOperator: Headphones(p, tint); break;
                case Glyph.Loader: Loader(p, tint); break;
                case Glyph.ShellAp: Shell(p, ShellShape.Ap); break;
                case Glyph.ShellApcr: Shell(p, ShellShape.Apcr); break;
                case Glyph.ShellHeat: Shell(p, ShellShape.Heat); break;
                case Glyph.ShellHe: Shell(p, ShellShape.He); break;
                case Glyph.RepairKit: RepairKit(p); break;
                case Glyph.FirstAid: FirstAid(p); break;
                case Glyph.Extinguisher: Extinguisher(p, false); break;
                case Glyph.ExtinguisherAuto: Extinguisher(p, true); break;
                case Glyph.Fuel: FuelCan(p); break;
                case Glyph.Oil: OilCan(p); break;
                case Glyph.Ration: Ration(p); break;
                case Glyph.Governor: Governor(p); break;
                // The stripe count picks the marking: 0 gives a hollow centre, 1 gives one
                // diagonal bar and 2 gives two bars.
                case Glyph.ClassLight: Diamond(p, tint, 0); break;
                case Glyph.ClassMedium: Diamond(p, tint, 1); break;
                case Glyph.ClassHeavy: Diamond(p, tint, 2); break;
                case Glyph.ClassTd: TdTriangle(p, tint); break;
                case Glyph.ClassSpg: SpgSquare(p, tint); break;
                case Glyph.Fire: Fire(p); break;
                case Glyph.Bulb: Bulb(p, tint); break;
                case Glyph.Cross: Cross(p, tint); break;
                case Glyph.Speed: SpeedArrows(p, tint); break;
            }
        }

        // ── Components ─────────────────────────────────────────────

        private static void Engine(Pen p, Color c)
        {
            // The block, its two raised tiers, the side parts and the feet are all drawn in the
            // tint before the slots, so the slots can darken the block.
            p.RoundRect(0.18f, 0.36f, 0.56f, 0.42f, 0.05f, c);
            p.Rect(0.24f, 0.24f, 0.44f, 0.10f, c);
            p.Rect(0.30f, 0.16f, 0.32f, 0.06f, c);
            // Half-transparent black shows the tint through it, so the slots read as recesses in
            // any tint instead of holes.
            var slot = new Color(0f, 0f, 0f, 0.55f);
            // With a step of 0.125 the slots start at x 0.24, 0.365, 0.49 and 0.615.
            for (int i = 0; i < 4; i++) p.Rect(0.24f + i * 0.125f, 0.44f, 0.06f, 0.26f, slot);
            p.Rect(0.06f, 0.48f, 0.12f, 0.18f, c);
            p.Rect(0.74f, 0.44f, 0.08f, 0.26f, c);
            p.Ring(0.86f, 0.57f, 0.08f, 0.05f, c);
            p.Rect(0.26f, 0.78f, 0.08f, 0.08f, c);
            p.Rect(0.58f, 0.78f, 0.08f, 0.08f, c);
        }

        private static void AmmoRack(Pen p, Color c)
        {
            for (int i = 0; i < 3; i++)
            {
                // Rounds start at x 0.20, 0.42 and 0.64.
                float x = 0.20f + i * 0.22f;
                p.Rect(x, 0.42f, 0.16f, 0.42f, c);
                // Each nose is a closed path: two quadratic curves from the body's top corners
                // meet at the point (x + 0.08, 0.10), and the path is filled in the same tint so
                // body and nose join.
                p.Begin();
                p.M(x, 0.42f);
                p.Q(x, 0.20f, x + 0.08f, 0.10f);
                p.Q(x + 0.16f, 0.20f, x + 0.16f, 0.42f);
                p.Close();
                p.Fill(c);
            }
            // The dark strap crosses all three rounds, so it has to come after the loop; the base
            // bar below it is solid tint.
            p.Rect(0.12f, 0.60f, 0.76f, 0.05f, new Color(0f, 0f, 0f, 0.5f));
            p.Rect(0.12f, 0.86f, 0.76f, 0.06f, c);
        }

        /// <summary>
        /// Also used by FuelCan with a fixed colour. The outline is a five-point path whose cut-off
        /// top right corner runs from (0.62, 0.26) to (0.78, 0.38).
        /// </summary>
        private static void Canister(Pen p, Color c)
        {
            p.Begin();
            p.M(0.24f, 0.26f); p.L(0.62f, 0.26f); p.L(0.78f, 0.38f); p.L(0.78f, 0.88f); p.L(0.24f, 0.88f); p.Close();
            p.Fill(c);
            p.Rect(0.30f, 0.14f, 0.26f, 0.08f, c);
            p.Rect(0.62f, 0.16f, 0.10f, 0.12f, c);
            var notch = new Color(0f, 0f, 0f, 0.45f);
            // The two crossing strokes are drawn after the body and cap so the darkened X sits on
            // top of the fill.
            p.Line(0.32f, 0.40f, 0.70f, 0.80f, 0.05f, notch);
            p.Line(0.70f, 0.40f, 0.32f, 0.80f, 0.05f, notch);
        }

        private static void Radio(Pen p, Color c)
        {
            // The holes for dial and grille are painted in translucent black after the case, so
            // they only darken it.
            p.RoundRect(0.16f, 0.46f, 0.68f, 0.40f, 0.05f, c);
            var cut = new Color(0f, 0f, 0f, 0.55f);
            p.Circle(0.34f, 0.66f, 0.09f, cut);
            p.Rect(0.52f, 0.56f, 0.24f, 0.05f, cut);
            p.Rect(0.52f, 0.66f, 0.24f, 0.05f, cut);
            p.Rect(0.52f, 0.76f, 0.24f, 0.05f, cut);
            // The aerial rises from the top of the case to (0.82, 0.10), and both arcs are centred
            // on that tip with radii 0.10 and 0.18 to form the signal waves.
            p.Line(0.70f, 0.46f, 0.82f, 0.10f, 0.04f, c);
            p.ArcStroke(0.82f, 0.10f, 0.10f, 100f, 170f, 0.035f, c);
            p.ArcStroke(0.82f, 0.10f, 0.18f, 100f, 170f, 0.035f, c);
        }

        private static void Track(Pen p, Color c)
        {
            p.Begin();
            p.M(0.18f, 0.36f); p.L(0.82f, 0.36f); p.Q(0.96f, 0.36f, 0.96f, 0.52f);
            p.Q(0.96f, 0.70f, 0.80f, 0.72f); p.L(0.20f, 0.72f);
            p.Q(0.04f, 0.70f, 0.04f, 0.52f); p.Q(0.04f, 0.36f, 0.18f, 0.36f); p.Close();
            // The outline is stroked, not filled, so the wheels and teeth drawn next stay visible
            // inside and above the loop.
            p.Stroke(c, 0.07f);
            // Wheels sit at x 0.26, 0.42, 0.58 and 0.74; the seven teeth run from x 0.12 to 0.78
            // in steps of 0.11.
            for (int i = 0; i < 4; i++) p.Circle(0.26f + i * 0.16f, 0.56f, 0.065f, c);
            for (int i = 0; i < 7; i++) p.Rect(0.12f + i * 0.11f, 0.30f, 0.05f, 0.05f, c);
        }

        private static void Gun(Pen p, Color c)
        {
            p.Rect(0.06f, 0.42f, 0.24f, 0.20f, c);
            p.Rect(0.30f, 0.46f, 0.50f, 0.11f, c);
            p.Rect(0.78f, 0.42f, 0.14f, 0.19f, c);
            // The dark strip over the muzzle part is what marks the bore opening.
            p.Rect(0.84f, 0.44f, 0.03f, 0.15f, new Color(0f, 0f, 0f, 0.5f));
            p.Rect(0.12f, 0.62f, 0.10f, 0.12f, c);
        }

        private static void Rotator(Pen p, Color c)
        {
            // The arc runs from 200 to 470, a sweep of 270 that leaves a gap. The triangle after
            // it forms the arrowhead at the arc's start.
            p.ArcStroke(0.5f, 0.52f, 0.30f, 200f, 470f, 0.08f, c);
            p.Poly(c, 0.10f, 0.38f, 0.32f, 0.30f, 0.24f, 0.54f);
            p.Circle(0.5f, 0.52f, 0.1f, c);
            p.Rect(0.47f, 0.18f, 0.06f, 0.30f, c);
        }

        private static void Periscope(Pen p, Color c)
        {
            // The three tint blocks form the upper head, the tube and the lower head; the
            // translucent lens marks are added last so they sit on top.
            p.Rect(0.36f, 0.12f, 0.36f, 0.18f, c);
            p.Rect(0.42f, 0.30f, 0.16f, 0.36f, c);
            p.Rect(0.24f, 0.66f, 0.36f, 0.20f, c);
            var lens = new Color(0f, 0f, 0f, 0.5f);
            p.Rect(0.60f, 0.16f, 0.08f, 0.10f, lens);
            p.Rect(0.28f, 0.70f, 0.08f, 0.12f, lens);
        }

        private static void Binoculars(Pen p, Color c)
        {
            p.RoundRect(0.12f, 0.30f, 0.30f, 0.50f, 0.12f, c);
            p.RoundRect(0.58f, 0.30f, 0.30f, 0.50f, 0.12f, c);
            p.Rect(0.40f, 0.40f, 0.20f, 0.14f, c);
            // The eyepieces are darkened circles placed at the lower centre of each barrel, over
            // the bridge and barrels drawn first.
            var cut = new Color(0f, 0f, 0f, 0.5f);
            p.Circle(0.27f, 0.68f, 0.09f, cut);
            p.Circle(0.73f, 0.68f, 0.09f, cut);
        }

        private static void Sight(Pen p, Color c)
        {
            // The ring is drawn first; the four crosshair strokes end at 0.36 and 0.64, short of
            // the centre, so only the small dot fills the middle.
            p.Ring(0.5f, 0.5f, 0.30f, 0.07f, c);
            p.Line(0.5f, 0.08f, 0.5f, 0.36f, 0.06f, c);
            p.Line(0.5f, 0.64f, 0.5f, 0.92f, 0.06f, c);
            p.Line(0.08f, 0.5f, 0.36f, 0.5f, 0.06f, c);
            p.Line(0.64f, 0.5f, 0.92f, 0.5f, 0.06f, c);
            p.Circle(0.5f, 0.5f, 0.05f, c);
        }

        private static void Wheel(Pen p, Color c)
        {
            p.Ring(0.5f, 0.5f, 0.34f, 0.08f, c);
            p.Circle(0.5f, 0.5f, 0.1f, c);
            // All three spokes start at the hub centre and end on the rim at (0.2, 0.42), (0.8,
            // 0.42) and (0.5, 0.84).
            p.Line(0.5f, 0.5f, 0.2f, 0.42f, 0.07f, c);
            p.Line(0.5f, 0.5f, 0.8f, 0.42f, 0.07f, c);
            p.Line(0.5f, 0.5f, 0.5f, 0.84f, 0.07f, c);
        }

        private static void Headphones(Pen p, Color c)
        {
            // The band is the upper half of a circle, from 180 to 360, and the two cups are placed
            // over its ends at the sides.
            p.ArcStroke(0.5f, 0.56f, 0.32f, 180f, 360f, 0.08f, c);
            p.RoundRect(0.12f, 0.50f, 0.16f, 0.32f, 0.06f, c);
            p.RoundRect(0.72f, 0.50f, 0.16f, 0.32f, 0.06f, c);
            p.Line(0.8f, 0.8f, 0.62f, 0.92f, 0.05f, c);
        }

        /// <summary>
        /// Same shape as AmmoRack, but with two wider rounds at x 0.26 and 0.54, noses peaking at
        /// 0.08, and a shorter strap.
        /// </summary>
        private static void Loader(Pen p, Color c)
        {
            for (int i = 0; i < 2; i++)
            {
                float x = 0.26f + i * 0.28f;
                p.Rect(x, 0.42f, 0.18f, 0.44f, c);
                p.Begin();
                p.M(x, 0.42f);
                p.Q(x, 0.18f, x + 0.09f, 0.08f);
                p.Q(x + 0.18f, 0.18f, x + 0.18f, 0.42f);
                p.Close();
                p.Fill(c);
            }
            p.Rect(0.2f, 0.56f, 0.6f, 0.05f, new Color(0f, 0f, 0f, 0.5f));
        }

        private static void Shell(Pen p, ShellShape kind)
        {
            // The casing, rim, highlight and driving band are shared by every kind and drawn
            // first; the switch then adds the nose above the band's top edge at 0.43.
            p.Rect(0.36f, 0.48f, 0.28f, 0.42f, Brass);
            p.Rect(0.33f, 0.88f, 0.34f, 0.05f, BrassDark);
            p.Rect(0.39f, 0.50f, 0.05f, 0.36f, new Color(1f, 0.9f, 0.6f, 0.45f));
            p.Rect(0.36f, 0.43f, 0.28f, 0.05f, new Color32(168, 90, 48, 255));
            switch (kind)
            {
                case ShellShape.Ap:
                    p.Begin();
                    p.M(0.36f, 0.43f); p.L(0.36f, 0.30f); p.Q(0.36f, 0.12f, 0.50f, 0.05f);
                    p.Q(0.64f, 0.12f, 0.64f, 0.30f); p.L(0.64f, 0.43f); p.Close();
                    p.Fill(Steel);
                    p.Rect(0.39f, 0.22f, 0.04f, 0.18f, new Color(1f, 1f, 1f, 0.30f));
                    break;
                // APCR draws a light collar from 0.30 to 0.43, then a narrower dark core (x 0.44
                // to 0.56) above it, instead of a full-width nose.
                case ShellShape.Apcr:
                    p.Rect(0.36f, 0.30f, 0.28f, 0.13f, SteelLight);
                    p.Begin();
                    p.M(0.44f, 0.30f); p.L(0.44f, 0.18f); p.Q(0.44f, 0.06f, 0.50f, 0.03f);
                    p.Q(0.56f, 0.06f, 0.56f, 0.18f); p.L(0.56f, 0.30f); p.Close();
                    p.Fill(new Color32(48, 50, 52, 255));
                    break;
                // HEAT uses straight segments for a faceted point, then a steel tip and a red band
                // painted over the olive.
                case ShellShape.Heat:
                    p.Begin();
                    p.M(0.36f, 0.43f); p.L(0.36f, 0.32f); p.L(0.47f, 0.12f); p.L(0.53f, 0.12f);
                    p.L(0.64f, 0.32f); p.L(0.64f, 0.43f); p.Close();
                    p.Fill(Olive);
                    p.Rect(0.47f, 0.05f, 0.06f, 0.08f, Steel);
                    p.Rect(0.36f, 0.34f, 0.28f, 0.03f, Red);
                    break;
                // HE uses a rounded nose with a flat top from 0.46 to 0.54, then a brass cap and a
                // yellow band.
                case ShellShape.He:
                    p.Begin();
                    p.M(0.36f, 0.43f); p.L(0.36f, 0.30f); p.Q(0.36f, 0.16f, 0.46f, 0.12f);
                    p.L(0.54f, 0.12f); p.Q(0.64f, 0.16f, 0.64f, 0.30f); p.L(0.64f, 0.43f); p.Close();
                    p.Fill(Olive);
                    p.Rect(0.46f, 0.06f, 0.08f, 0.07f, Brass);
                    p.Rect(0.36f, 0.36f, 0.28f, 0.03f, FireYellow);
                    break;
            }
        }

        private static void RepairKit(Pen p)
        {
            // A repair kit is a toolbox with a spanner through it.
            Color box = new Color32(110, 106, 58, 255);
            p.RoundRect(0.14f, 0.42f, 0.72f, 0.44f, 0.04f, box);
            p.Rect(0.14f, 0.52f, 0.72f, 0.04f, new Color(0f, 0f, 0f, 0.40f));
            Color s = SteelLight;
            // The spanner shaft is drawn after the toolbox so it crosses over it; its head is the
            // circle at its upper end.
            p.Line(0.28f, 0.72f, 0.70f, 0.22f, 0.09f, s);
            p.Circle(0.74f, 0.18f, 0.10f, s);
            p.Circle(0.78f, 0.13f, 0.045f, box);           // spanner bite
        }

        private static void FirstAid(Pen p)
        {
            // Off-white case and darker handle; the red cross is two overlapping bars, one tall
            // and one wide.
            p.RoundRect(0.14f, 0.26f, 0.72f, 0.58f, 0.06f, new Color32(216, 210, 192, 255));
            p.Rect(0.40f, 0.18f, 0.20f, 0.10f, new Color32(122, 116, 96, 255));
            p.Rect(0.43f, 0.36f, 0.14f, 0.38f, Red);
            p.Rect(0.31f, 0.48f, 0.38f, 0.14f, Red);
        }

        private static void Extinguisher(Pen p, bool auto)
        {
            p.RoundRect(0.34f, 0.30f, 0.30f, 0.60f, 0.10f, Red);
            p.Rect(0.42f, 0.18f, 0.14f, 0.12f, Dark);
            // The hose path is stroked without Close, so it stays an open curve from the valve to
            // (0.80, 0.44).
            p.Begin();
            p.M(0.56f, 0.22f);
            p.Q(0.78f, 0.18f, 0.80f, 0.44f);
            p.Stroke(Dark, 0.05f);
            p.Rect(0.38f, 0.42f, 0.05f, 0.36f, new Color(1f, 1f, 1f, 0.35f));
            // The automatic variant adds a yellow badge at the lower left with a dark triangle on
            // it; the manual one stops after the highlight.
            if (auto)
            {
                p.Circle(0.26f, 0.74f, 0.13f, FireYellow);
                p.Poly(Dark, 0.21f, 0.82f, 0.26f, 0.66f, 0.31f, 0.82f);
            }
        }

        private static void FuelCan(Pen p)
        {
            Color jerry = new Color32(92, 108, 58, 255);
            // Reuses the canister shape in a fixed colour and adds a yellow dot in the middle, so
            // it never follows the tint.
            Canister(p, jerry);
            p.Circle(0.5f, 0.6f, 0.1f, FireYellow);
        }

        private static void OilCan(Pen p)
        {
            Color body = new Color32(62, 82, 106, 255);
            p.RoundRect(0.20f, 0.40f, 0.48f, 0.46f, 0.06f, body);
            p.Line(0.66f, 0.50f, 0.88f, 0.26f, 0.06f, Steel);   // spout
            p.Rect(0.30f, 0.30f, 0.20f, 0.10f, Steel);          // cap
            // The small brass dot sits below the spout's end at (0.88, 0.26).
            p.Circle(0.88f, 0.40f, 0.04f, new Color32(200, 154, 48, 255));
        }

        private static void Ration(Pen p)
        {
            Color box = new Color32(106, 64, 34, 255);
            p.RoundRect(0.18f, 0.30f, 0.64f, 0.50f, 0.05f, box);
            Color band = new Color(0f, 0f, 0f, 0.45f);
            // The loop starts at 1, giving three vertical bands at x 0.34, 0.50 and 0.66 inside
            // the box, without duplicating its edges.
            for (int i = 1; i < 4; i++) p.Line(0.18f + i * 0.16f, 0.30f, 0.18f + i * 0.16f, 0.80f, 0.03f, band);
            p.Line(0.18f, 0.55f, 0.82f, 0.55f, 0.03f, band);
            // The light lid strip is drawn after the bands, covering their tops and the upper edge
            // of the box.
            p.Rect(0.18f, 0.30f, 0.64f, 0.12f, new Color32(200, 180, 128, 255));
        }

        private static void Governor(Pen p)
        {
            p.Circle(0.5f, 0.56f, 0.34f, new Color32(48, 46, 40, 255));
            // The scale arc sweeps 240, from 150 to 390, centred on the dial; the red needle
            // points up and to the right, and the hub is drawn last to cover where it starts.
            p.ArcStroke(0.5f, 0.56f, 0.26f, 150f, 390f, 0.05f, SteelLight);
            p.Line(0.5f, 0.56f, 0.70f, 0.38f, 0.06f, Red);
            p.Circle(0.5f, 0.56f, 0.06f, SteelLight);
        }

        private static void Diamond(Pen p, Color c, int stripes)
        {
            p.Poly(c, 0.5f, 0.06f, 0.94f, 0.5f, 0.5f, 0.94f, 0.06f, 0.5f);
            var cut = new Color(0f, 0f, 0f, 0.55f);
            if (stripes == 0)
            {
                p.Poly(cut, 0.5f, 0.30f, 0.70f, 0.5f, 0.5f, 0.70f, 0.30f, 0.5f);
            }
            else
            {
                // Any stripes value other than 0 or 1 takes the two-bar branch.
                int n = stripes == 1 ? 1 : 2;
                for (int i = 0; i < n; i++)
                {
                    // With 2 stripes the bars shift by -0.12 and 0.12 along both axes: the first
                    // runs from (0.18, 0.58) to (0.58, 0.18), the second from (0.42, 0.82) to
                    // (0.82, 0.42).
                    float off = stripes == 1 ? 0f : (i == 0 ? -0.12f : 0.12f);
                    p.Line(0.30f + off, 0.70f + off, 0.70f + off, 0.30f + off, 0.08f, cut);
                }
            }
        }

        private static void TdTriangle(Pen p, Color c)
        {
            p.Poly(c, 0.08f, 0.16f, 0.92f, 0.16f, 0.5f, 0.9f);
            // The darkened bar crosses the triangle near its wide edge, at height 0.30.
            p.Line(0.30f, 0.30f, 0.70f, 0.30f, 0.07f, new Color(0f, 0f, 0f, 0.55f));
        }

        private static void SpgSquare(Pen p, Color c)
        {
            p.Rect(0.14f, 0.14f, 0.72f, 0.72f, c);
            // The inner square is darkened, not cut out, so the outer frame keeps the tint.
            p.Rect(0.32f, 0.32f, 0.36f, 0.36f, new Color(0f, 0f, 0f, 0.55f));
        }

        /// <summary>
        /// The orange outer flame is six cubic segments from the tip at (0.5, 0.04) and back. The
        /// yellow core is filled second so it lies on top.
        /// </summary>
        private static void Fire(Pen p)
        {
            p.Begin();
            p.M(0.5f, 0.04f);
            p.C(0.62f, 0.26f, 0.86f, 0.38f, 0.84f, 0.62f);
            p.C(0.82f, 0.86f, 0.64f, 0.96f, 0.5f, 0.96f);
            p.C(0.30f, 0.96f, 0.14f, 0.84f, 0.16f, 0.60f);
            p.C(0.18f, 0.42f, 0.30f, 0.36f, 0.32f, 0.20f);
            p.C(0.40f, 0.30f, 0.42f, 0.40f, 0.44f, 0.46f);
            p.C(0.50f, 0.32f, 0.52f, 0.18f, 0.5f, 0.04f);
            p.Close();
            p.Fill(FireOrange);
            p.Begin();
            p.M(0.52f, 0.44f);
            p.C(0.60f, 0.58f, 0.70f, 0.66f, 0.68f, 0.78f);
            p.C(0.66f, 0.90f, 0.56f, 0.92f, 0.5f, 0.92f);
            p.C(0.40f, 0.92f, 0.32f, 0.86f, 0.33f, 0.76f);
            p.C(0.34f, 0.66f, 0.46f, 0.60f, 0.52f, 0.44f);
            p.Close();
            p.Fill(FireYellow);
        }

        private static void Bulb(Pen p, Color c)
        {
            // The glass circle and the neck are in the tint; the base rings use fixed greys so
            // they look alike under any tint.
            p.Circle(0.5f, 0.40f, 0.26f, c);
            p.Rect(0.38f, 0.56f, 0.24f, 0.16f, c);
            p.Rect(0.36f, 0.72f, 0.28f, 0.06f, new Color32(154, 150, 138, 255));
            p.Rect(0.38f, 0.80f, 0.24f, 0.06f, new Color32(154, 150, 138, 255));
            p.Rect(0.44f, 0.87f, 0.12f, 0.06f, new Color32(106, 102, 90, 255));
            // The filament strokes and the white highlight come last so they show over the glass.
            var spoke = new Color(0f, 0f, 0f, 0.5f);
            p.Line(0.44f, 0.54f, 0.48f, 0.34f, 0.03f, spoke);
            p.Line(0.56f, 0.54f, 0.52f, 0.34f, 0.03f, spoke);
            p.Circle(0.42f, 0.32f, 0.06f, new Color(1f, 1f, 1f, 0.55f));
        }

        private static void Cross(Pen p, Color c)
        {
            // The two strokes share width and colour, so their crossing point gets no extra
            // marking.
            p.Line(0.22f, 0.22f, 0.78f, 0.78f, 0.12f, c);
            p.Line(0.78f, 0.22f, 0.22f, 0.78f, 0.12f, c);
        }

        private static void SpeedArrows(Pen p, Color c)
        {
            // Two triangles mirrored about y 0.5, one pointing up and one down, with a gap between
            // 0.40 and 0.60.
            p.Poly(c, 0.5f, 0.06f, 0.82f, 0.40f, 0.18f, 0.40f);
            p.Poly(c, 0.5f, 0.94f, 0.82f, 0.60f, 0.18f, 0.60f);
        }
    }

    // ──────────────────────────────────────────────────────────────
    // HudIcon — the visual element that shows a painted glyph.
    // ──────────────────────────────────────────────────────────────

    /// <summary>A HUD glyph: one of the painted components, drawn in
    /// the given tint.</summary>
    public sealed class HudIcon : VisualElement
    {
        /// <summary>
        /// Read by the paint callback on every repaint, so the property setters only need to store
        /// a value and request a repaint.
        /// </summary>
        private Glyph _glyph;
        private Color _tint;

        /// <summary>
        /// A size of 0 or less leaves width and height to the stylesheet, for example rules on the
        /// "hud-icon" class.
        /// </summary>
        public HudIcon(Glyph glyph, Color tint, float size = 0f)
        {
            _glyph = glyph;
            _tint = tint;
            // Ignoring picking lets pointer events pass to the elements underneath, so an icon
            // never takes clicks or hover from its parent.
            pickingMode = PickingMode.Ignore;
            AddToClassList("hud-icon");
            if (size > 0f)
            {
                style.width = size;
                style.height = size;
            }
            // The callback reads _glyph and _tint when it runs, not when it is registered, so
            // later property changes show at the next repaint.
            generateVisualContent += ctx =>
            {
                if (_glyph == Glyph.None)
                {
                    return;
                }
                // contentRect is read at paint time, so the glyph follows the element's current
                // layout size.
                var p = new Pen(ctx.painter2D, contentRect);
                HudPaint.Draw(p, _glyph, _tint);
            };
        }

        public Glyph Glyph
        {
            get => _glyph;
            // Assigning the same glyph again returns early and requests no repaint.
            set { if (_glyph == value) return; _glyph = value; MarkDirtyRepaint(); }
        }

        public Color Tint
        {
            get => _tint;
            // Like Glyph, an unchanged tint skips the repaint request; a new tint only shows in
            // the glyphs that use it.
            set { if (_tint == value) return; _tint = value; MarkDirtyRepaint(); }
        }
    }
}
