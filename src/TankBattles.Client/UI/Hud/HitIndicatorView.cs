using TankBattles.Client.Battle;
using UnityEngine;
using UnityEngine.UIElements;
namespace TankBattles.Client.UI.Hud;

/// <summary>Directional hit indicators: arcs around the center of the screen pointing where each
/// incoming shot came from — dark red when it did damage, pale when it didn't — fading over
/// ~3 seconds.</summary>
public sealed class HitIndicatorView : VisualElement
{
    private const float Life = 3f;
    private ClientBattleWorld? _world;

    public HitIndicatorView()
    {
        pickingMode = PickingMode.Ignore; // world aiming must not be stolen by the overlay
        style.position = Position.Absolute;
        style.left = 0;
        style.top = 0;
        style.right = 0;
        style.bottom = 0;
        generateVisualContent += Draw;
    }

    public void Refresh(ClientBattleWorld world)
    {
        _world = world;
        MarkDirtyRepaint();
    }

    private void Draw(MeshGenerationContext ctx)
    {
        var world = _world;
        if (world == null || world.Camera == null) return;
        var now = Time.unscaledTime;
        var painter = ctx.painter2D;
        var center = contentRect.center;
        var radius = Mathf.Min(contentRect.width, contentRect.height) * 0.30f;
        var state = world.OwnRenderState;
        var camAngle = world.Camera.Camera.transform.eulerAngles.y;
        painter.lineCap = LineCap.Round;
        foreach (var hit in world.Hits)
        {
            var age = now - hit.Time;
            if (age > Life) continue;
            var dir = hit.From - state.Position;
            var world0 = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg; // world bearing, clockwise from north
            var angle = world0 - camAngle - 90f;                     // camera-relative, screen-space
            var fade = age < 0.1f ? age / 0.1f : 1f - Mathf.Clamp01((age - 1.5f) / 1.5f);
            var main = hit.Damaged
                ? new Color(0.6f, 0.08f, 0.03f, 0.88f * fade)
                : new Color(0.9f, 0.86f, 0.78f, 0.55f * fade);
            var glow = new Color(main.r, main.g, main.b, main.a * 0.35f);
            // Wide translucent glow behind a sharper stroke — layered strokes, no shader.
            painter.strokeColor = glow;
            painter.lineWidth = 22f;
            painter.BeginPath();
            painter.Arc(center, radius, Angle.Degrees(angle - 22f), Angle.Degrees(angle + 22f));
            painter.Stroke();
            painter.strokeColor = main;
            painter.lineWidth = 9f;
            painter.BeginPath();
            painter.Arc(center, radius, Angle.Degrees(angle - 20f), Angle.Degrees(angle + 20f));
            painter.Stroke();
            // Little arrowhead pointing at the originating direction.
            var tip = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
            var normal = new Vector2(-tip.y, tip.x);
            painter.fillColor = main;
            painter.BeginPath();
            painter.MoveTo(center + tip * (radius - 22f));
            painter.LineTo(center + tip * (radius - 4f) + normal * 12f);
            painter.LineTo(center + tip * (radius - 4f) - normal * 12f);
            painter.ClosePath();
            painter.Fill();
        }
    }
}
