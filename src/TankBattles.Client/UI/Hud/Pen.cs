/*
 * Maps normalized 0..1 coordinates into the largest square centred in a rect, then issues
 * Painter2D path calls there. Each shape helper opens its own path with Begin and finishes it with
 * Fill or Stroke, so shapes can be drawn in any order. The raw M, L, Q and C builders need the
 * caller to call Begin first and Fill or Stroke afterwards. Stroke widths scale with the same
 * square size.
 */
using UnityEngine;
using UnityEngine.UIElements;
namespace TankBattles.Client.UI.Hud;

/// <summary>Shape-drawing helpers over Painter2D for the in-world HUD: normalized (0..1) coordinates
/// mapped into an element's content rect, preserving aspect (so vector shapes drawn in a square
/// area are genuinely square).</summary>
public readonly struct Pen
{
    public readonly Painter2D P;
    private readonly Vector2 _origin;
    private readonly float _size;

    public Pen(Painter2D painter, Rect rect)
    {
        P = painter;
        // Example: a 200x100 rect at (0,0) gives size 100 and origin (50,0), so V(1,1) lands at
        // (150,100).
        _size = Mathf.Min(rect.width, rect.height);
        _origin = new Vector2(rect.x + (rect.width - _size) * 0.5f, rect.y + (rect.height - _size) * 0.5f);
    }

    public Vector2 V(float x, float y) => _origin + new Vector2(x, y) * _size;
    public float S(float v) => v * _size; // scale a normalized length

    public void Begin() => P.BeginPath();
    public void M(float x, float y) => P.MoveTo(V(x, y));
    public void L(float x, float y) => P.LineTo(V(x, y));
    public void Q(float cx, float cy, float x, float y) => P.QuadraticCurveTo(V(cx, cy), V(x, y));
    public void C(float c1x, float c1y, float c2x, float c2y, float x, float y)
        => P.BezierCurveTo(V(c1x, c1y), V(c2x, c2y), V(x, y));
    public void Close() => P.ClosePath();

    public void Fill(Color c)
    {
        P.fillColor = c;
        P.Fill();
    }

    public void Stroke(Color c, float width)
    {
        P.strokeColor = c;
        // A normalized width of 0.005 in a 100-pixel square scales to 0.5, which is raised to the
        // 1-pixel floor.
        P.lineWidth = Mathf.Max(1f, S(width));
        P.lineJoin = LineJoin.Round;
        P.lineCap = LineCap.Round;
        P.Stroke();
    }

    public void Poly(Color c, params float[] xy)
    {
        Begin();
        // The array needs at least two values, because the first point is read unconditionally.
        M(xy[0], xy[1]);
        // Each remaining x,y pair adds a line segment, and a trailing unpaired value is ignored.
        for (var i = 2; i + 1 < xy.Length; i += 2) L(xy[i], xy[i + 1]);
        Close();
        Fill(c);
    }

    public void Rect(float x, float y, float w, float h, Color c)
        => Poly(c, x, y, x + w, y, x + w, y + h, x, y + h);

    public void RoundRect(float x, float y, float w, float h, float r, Color c)
    {
        // Clamping to half the shorter side keeps opposite corner curves from overlapping. Each
        // corner is a quadratic curve whose control point is the square corner.
        r = Mathf.Min(r, Mathf.Min(w, h) * 0.5f);
        Begin();
        M(x + r, y); L(x + w - r, y); Q(x + w, y, x + w, y + r); L(x + w, y + h - r);
        Q(x + w, y + h, x + w - r, y + h); L(x + r, y + h); Q(x, y + h, x, y + h - r);
        L(x, y + r); Q(x, y, x + r, y); Close();
        Fill(c);
    }

    public void Circle(float x, float y, float r, Color c)
    {
        Begin();
        P.Arc(V(x, y), S(r), Angle.Degrees(0), Angle.Degrees(360));
        Close();
        Fill(c);
    }

    public void Ring(float x, float y, float r, float width, Color c)
    {
        Begin();
        P.Arc(V(x, y), S(r), Angle.Degrees(0), Angle.Degrees(360));
        Close();
        Stroke(c, width);
    }

    public void ArcStroke(float x, float y, float r, float from, float to, float width, Color c)
    {
        Begin();
        // There is no Close here, so the arc stays open instead of gaining a chord between its
        // ends.
        P.Arc(V(x, y), S(r), Angle.Degrees(from), Angle.Degrees(to));
        Stroke(c, width);
    }

    public void Line(float x0, float y0, float x1, float y1, float width, Color c)
    {
        Begin();
        M(x0, y0);
        L(x1, y1);
        Stroke(c, width);
    }
}
