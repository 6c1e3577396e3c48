using System.Collections.Generic;
using TankBattles.Client.Battle;
using TankBattles.Shared.Battle;
using TankBattles.Shared.Combat;
using UnityEngine;
using UnityEngine.UIElements;
namespace TankBattles.Client.UI.Hud;

/// <summary>Own tank state HUD: nickname and vehicle name, hull HP as a bar with a damage lag, a
/// plan view of the own tank (turret following the actual turret yaw, tracks and gun coloured by
/// condition), module and crew glyphs that react to state changes, speed, the cruise-control
/// readout and a fire indicator.</summary>
public sealed class DamagePanel : VisualElement
{
    public static readonly Color IdleColor = new(0.78f, 0.77f, 0.70f, 0.32f);
    public static readonly Color DamagedColor = new Color32(176, 116, 20, 255);
    public static readonly Color DestroyedColor = new Color32(150, 32, 16, 255);

    // Module glyphs of the left and right columns.
    private static readonly Glyph[] Left = { Glyph.Engine, Glyph.AmmoRack, Glyph.FuelTank, Glyph.Radio };
    private static readonly Glyph[] Right = { Glyph.Gun, Glyph.TurretRotator, Glyph.Optics };
    private static readonly Color SchematicColor = new(0.86f, 0.84f, 0.76f, 0.8f);

    private sealed class Indicator { public HudIcon? Icon; public int State; public float ChangedAt = -100f; }

    private readonly Label _nick;
    private readonly Label _vehicle;
    private readonly VisualElement _hpFill;
    private readonly VisualElement _hpLag;
    private readonly Label _hpText;
    private readonly Label _speed;
    private readonly VisualElement _cruise;
    private readonly VisualElement[] _cruiseForward = new VisualElement[3];
    private readonly VisualElement[] _cruiseBack = new VisualElement[2];
    private readonly Label _cruiseText;
    private readonly HudIcon _fire;
    private readonly VisualElement _body;
    private TankSchematic? _schematic;
    private readonly Indicator[] _modules = new Indicator[9]; // 7 logical + 2 track halves
    private readonly List<Indicator> _crew = new();
    private readonly VisualElement _crewRow;
    private string? _builtFor;

    // HP presentation state: smoothed fill (reacts to regen) + a damage "lag" bar that holds the
    // previous value for a moment after a hit.
    private float _lagFraction = 1f;
    private float _lastHpFraction = 1f;
    private float _hpDropAt = -100f;

    public DamagePanel()
    {
        // Purely informational — never steals the pointer from the world (aiming, camera drag).
        pickingMode = PickingMode.Ignore;
        AddToClassList("dmg");

        // --- header: nickname (left) + vehicle name (right), over everything ---
        var head = new VisualElement();
        head.AddToClassList("dmg__head");
        _nick = new Label();
        _nick.AddToClassList("dmg__nick");
        _vehicle = new Label();
        _vehicle.AddToClassList("dmg__vehicle");
        head.Add(_nick);
        head.Add(_vehicle);
        Add(head);

        // --- hull strip: HP bar across the top ---
        var hpRow = new VisualElement();
        hpRow.AddToClassList("dmg__hp");
        _hpLag = new VisualElement();
        _hpLag.AddToClassList("dmg__hp-lag");
        _hpFill = new VisualElement();
        _hpFill.AddToClassList("dmg__hp-fill");
        var gloss = new VisualElement();
        gloss.AddToClassList("dmg__hp-gloss");
        _hpText = new Label();
        _hpText.AddToClassList("dmg__hp-text");
        hpRow.Add(_hpLag);
        hpRow.Add(_hpFill);
        hpRow.Add(gloss);
        hpRow.Add(_hpText);
        Add(hpRow);

        // --- body: the schematic with the module columns ---
        _body = new VisualElement();
        _body.AddToClassList("dmg__body");
        Add(_body);

        var left = new VisualElement();
        left.AddToClassList("dmg__col");
        left.AddToClassList("dmg__col--left");
        var right = new VisualElement();
        right.AddToClassList("dmg__col");
        right.AddToClassList("dmg__col--right");
        // Schematic is inserted at index 0 once the vehicle is known.

        foreach (var g in Left) left.Add(NewModule(g));
        foreach (var g in Right) right.Add(NewModule(g));
        _body.Add(left);
        _body.Add(right);

        // --- speed cluster: a small arrow icon, the unit and the value ---
        var speed = new VisualElement();
        speed.AddToClassList("dmg__speed");
        speed.Add(new HudIcon(Glyph.Speed, new Color(0.8f, 0.78f, 0.7f, 0.6f), 12f));
        var speedMeasure = new VisualElement();
        var unit = new Label("км/ч");
        unit.AddToClassList("dmg__speed-unit");
        _speed = new Label("0");
        _speed.AddToClassList("dmg__speed-value");
        speedMeasure.Add(unit);
        speedMeasure.Add(_speed);
        speed.Add(speedMeasure);
        _body.Add(speed);

        // --- cruise chip: stacked up chevrons per forward gear (two down ones when backing),
        // "¼"/"½" for a partial throttle cap ---
        _cruise = new VisualElement();
        _cruise.AddToClassList("dmg__cruise");
        for (var i = 2; i >= 0; i--) _cruise.Add(_cruiseForward[i] = Chevron(true));
        for (var i = 0; i < 2; i++) _cruise.Add(_cruiseBack[i] = Chevron(false));
        _cruiseText = new Label();
        _cruiseText.AddToClassList("dmg__cruise-text");
        _cruise.Add(_cruiseText);
        _body.Add(_cruise);

        // Overlays (added last so they paint on top).
        _fire = new HudIcon(Glyph.Fire, Color.white, 0f);
        _fire.AddToClassList("dmg__fire");
        _body.Add(_fire);

        // --- crew row: one glyph per crew role ---
        _crewRow = new VisualElement();
        _crewRow.AddToClassList("dmg__crew");
        Add(_crewRow);
    }

    /// <summary>One chevron pointing up (forward gear) or down (backing); lit via the `--on` class.</summary>
    private static VisualElement Chevron(bool up)
    {
        var el = new VisualElement();
        el.AddToClassList("dmg__chevron");
        el.AddToClassList(up ? "dmg__chevron--up" : "dmg__chevron--down");
        return el;
    }

    private void RefreshCruise(CruiseMode mode)
    {
        UiKit.SetVisible(_cruise, mode != CruiseMode.Off);
        for (var i = 0; i < _cruiseForward.Length; i++)
            _cruiseForward[i].EnableInClassList("dmg__chevron--on", (int)mode > i);
        for (var i = 0; i < _cruiseBack.Length; i++)
            _cruiseBack[i].EnableInClassList("dmg__chevron--on", -(int)mode > i);
        _cruiseText.text = mode switch { CruiseMode.Slow => "¼", CruiseMode.Half or CruiseMode.HalfReverse => "½", _ => "" };
    }

    private VisualElement NewModule(Glyph g)
    {
        var icon = new HudIcon(g, IdleColor, 0f);
        icon.AddToClassList("dmg__module");
        var index = g switch
        {
            Glyph.Optics => 8,
            Glyph.TurretRotator => 7,
            Glyph.Gun => 6,
            _ => (int)g - 1,
        };
        _modules[index] = new Indicator { Icon = icon };
        return icon;
    }

    private void Rebuild(ClientBattleWorld world)
    {
        var def = world.Own!.Def;
        _builtFor = def.Id + world.OwnSlot;
        _nick.text = world.Name(world.OwnSlot);
        _vehicle.text = TankBattles.Shared.Content.Catalog.FindVehicle(def.Id)?.ShortName ?? def.Id;

        // Top-down tank schematic built from the vehicle's layout.
        _schematic?.RemoveFromHierarchy();
        _schematic = new TankSchematic(new VehicleLayout(def));
        _body.Insert(0, _schematic);
        _modules[4] = new Indicator();
        _modules[5] = new Indicator();

        _crewRow.Clear();
        _crew.Clear();
        foreach (var role in def.Crew ?? new CrewRoles[0])
        {
            var icon = new HudIcon(CrewGlyph(role), IdleColor, 0f);
            icon.AddToClassList("dmg__crew-icon");
            _crewRow.Add(icon);
            _crew.Add(new Indicator { Icon = icon });
        }
    }

    /// <summary>One glyph per crew role; the first matching flag wins, anything else gets the
    /// radio operator glyph.</summary>
    public static Glyph CrewGlyph(CrewRoles r)
    {
        if ((r & CrewRoles.Commander) != 0) return Glyph.Commander;
        if ((r & CrewRoles.Gunner) != 0) return Glyph.Gunner;
        if ((r & CrewRoles.Driver) != 0) return Glyph.Driver;
        if ((r & CrewRoles.Loader) != 0) return Glyph.Loader;
        return Glyph.RadioOperator;
    }

    public void Refresh(ClientBattleWorld world)
    {
        if (world.Own is null) return;
        if (_builtFor != world.Own.Def.Id + world.OwnSlot) Rebuild(world);
        var now = Time.unscaledTime;

        _speed.text = Mathf.RoundToInt(Mathf.Abs(world.SpeedKmh)).ToString();
        RefreshCruise(world.Cruise.Mode);

        if (!world.HasOwnCombat) return;

        var s = world.OwnStatus;
        var hp = s.MaxHp > 0 ? Mathf.Clamp01(s.Hp / (float)s.MaxHp) : 1f;
        if (hp < _lastHpFraction - 0.0001f) _hpDropAt = now;
        _lastHpFraction = hp;
        // Hold the pre-damage value briefly, then ease it down; upward regen snaps immediately.
        if (now - _hpDropAt > 0.5f) _lagFraction = Mathf.MoveTowards(_lagFraction, hp, Time.unscaledDeltaTime * 0.8f);
        _lagFraction = Mathf.Max(_lagFraction, hp);

        _hpFill.style.width = Length.Percent(hp * 100f);
        _hpLag.style.width = Length.Percent(_lagFraction * 100f);
        _hpFill.EnableInClassList("dmg__hp-fill--mid", hp is < 0.6f and >= 0.3f);
        _hpFill.EnableInClassList("dmg__hp-fill--low", hp < 0.3f);
        _hpText.text = $"{s.Hp}/{s.MaxHp}";

        for (var i = 0; i < _modules.Length; i++) Animate(_modules[i], (int)s.Module(i), now);
        for (var i = 0; i < _crew.Count; i++)
            Animate(_crew[i], (s.CrewKnockedOut & (1 << i)) != 0 ? 2 : 0, now);

        // Top-down schematic: each track coloured by its condition, the gun by whether it is
        // destroyed; the turret follows its actual yaw.
        var leftTrack = TrackColor(s.Module(4));
        var rightTrack = TrackColor(s.Module(5));
        var cannon = s.Module(6) == ModuleCondition.Destroyed ? DestroyedColor : SchematicColor;
        _schematic!.Set(world.OwnRenderState.TurretYaw,
            s.Destroyed ? DestroyedColor : SchematicColor, leftTrack, rightTrack, cannon);
        // A destroyed track makes the schematic flicker.
        if (s.Module(4) == ModuleCondition.Destroyed || s.Module(5) == ModuleCondition.Destroyed)
            _schematic!.style.opacity = 0.75f + 0.25f * Mathf.Abs(Mathf.Sin(now * 5f));
        else _schematic!.style.opacity = 1f;

        // Fire: flame icon pulsing while burning.
        var burning = s.OnFire;
        UiKit.SetVisible(_fire, burning);
        EnableInClassList("dmg--burning", burning);
        if (burning)
        {
            var scale = 1f + 0.10f * Mathf.Sin(now * 14f);
            _fire.style.scale = new Scale(new Vector3(scale, scale, 1f));
            _fire.style.opacity = 0.8f + 0.2f * Mathf.Sin(now * 9f);
        }

        // Whole panel marked while the tank is destroyed.
        EnableInClassList("dmg--dead", s.Destroyed);
    }

    private static Color TrackColor(ModuleCondition condition) => condition switch
    {
        ModuleCondition.Damaged => DamagedColor,
        ModuleCondition.Destroyed => DestroyedColor,
        _ => SchematicColor,
    };

    /// <summary>State → tint/scale/opacity, shared by module and crew glyphs. A change to a
    /// damaged or destroyed state starts a short scale kick; a destroyed one pulses for a few
    /// seconds.</summary>
    private static void Animate(Indicator ind, int state, float now)
    {
        if (ind?.Icon is null) return;
        if (state != ind.State)
        {
            ind.State = state;
            ind.ChangedAt = now;
            ind.Icon.Tint = state == 2 ? DestroyedColor : state == 1 ? DamagedColor : IdleColor;
        }
        var since = now - ind.ChangedAt;
        // 0.4s scale impulse after a change into a damaged or destroyed state.
        var kick = since < 0.4f && state != 0 ? 1f + 0.6f * (1f - since / 0.4f) : 1f;
        ind.Icon.style.scale = new Scale(new Vector3(kick, kick, 1f));
        // A freshly destroyed module pulses for three seconds.
        ind.Icon.style.opacity = state == 2 && since < 3f
            ? 0.55f + 0.45f * Mathf.Abs(Mathf.Cos(since * 6f))
            : 1f;
    }
}
