/*
 * Draws a 300-unit square minimap: a labelled 10×10 grid over the map texture, base circles, the
 * own tank with a look ray, and markers for the other players. The constructor builds the grid,
 * the labels and the own-tank elements once. Refresh is meant to run repeatedly. On its first call
 * where the world has a texture, it sets the background and adds the base badges; on every call it
 * ages the pings added by Ping, flashes markers recorded by Blink, and repositions all markers.
 * EnableClicks turns on pointer input so that a left click reports cell index row*10+column.
 */
using System;
using System.Collections.Generic;
using TankBattles.Client.Battle;
using TankBattles.Shared.Battle;
using TankBattles.Shared.Content;
using UnityEngine;
using UnityEngine.UIElements;

namespace TankBattles.Client.UI
{
    /// <summary>
    /// Миникарта-сетка 300×300: базы, свой танк с направлением камеры и остальные танки.
    /// ЛКМ по клетке передаёт её номер (маркер ping).
    /// </summary>
    public sealed class Minimap : VisualElement
    {
        public const float Size = 300f;
        /// <summary>
        /// Index i gives the letter for grid row i; the list has no "I".
        /// </summary>
        private static readonly string[] Rows = { "A", "B", "C", "D", "E", "F", "G", "H", "J", "K" };

        private readonly VisualElement _map;
        /// <summary>
        /// One marker per other player slot. It is created the first time Refresh sees the slot and
        /// afterwards only shown or hidden through display.
        /// </summary>
        private readonly Dictionary<byte, VisualElement> _markers = new Dictionary<byte, VisualElement>();
        private readonly List<VisualElement> _bases = new List<VisualElement>();
        private readonly VisualElement _own;
        private readonly VisualElement _ownLook;
        /// <summary>
        /// Becomes true on the first Refresh where the world supplies a minimap texture, so the
        /// base badges are built only once.
        /// </summary>
        private bool _initialized;

        public Minimap()
        {
            // Ignore keeps the minimap from taking pointer input until EnableClicks switches it to
            // Position.
            pickingMode = PickingMode.Ignore;
            AddToClassList("minimap");

            _map = new VisualElement { pickingMode = PickingMode.Ignore };
            _map.AddToClassList("minimap__map");
            Add(_map);

            // сетка и подписи клеток
            for (var i = 1; i < 10; i++)
            {
                // i runs from 1 to 9, so this draws nine inner lines each way, 30 units apart; the
                // outer edges get no line.
                _map.Add(Line(i * Size / 10f, 0, 1, Size));
                _map.Add(Line(0, i * Size / 10f, Size, 1));
            }
            for (var i = 0; i < 10; i++)
            {
                // Columns are numbered 1 to 9, and the tenth column is labelled "0".
                var columnLabel = new Label(i == 9 ? "0" : (i + 1).ToString()) { pickingMode = PickingMode.Ignore };
                columnLabel.AddToClassList("minimap__label");
                columnLabel.style.left = i * Size / 10f + 3;
                columnLabel.style.top = 1;
                _map.Add(columnLabel);
                var rowLabel = new Label(Rows[i]) { pickingMode = PickingMode.Ignore };
                rowLabel.AddToClassList("minimap__label");
                rowLabel.style.left = 2;
                // The extra 12 units push row labels below the column labels at the top.
                rowLabel.style.top = i * Size / 10f + 12;
                _map.Add(rowLabel);
            }

            // «луч взгляда» — полоска от своего танка в сторону камеры
            _ownLook = new VisualElement { pickingMode = PickingMode.Ignore };
            _ownLook.AddToClassList("minimap__look");
            _own = new VisualElement { pickingMode = PickingMode.Ignore };
            _own.AddToClassList("minimap__own");
            // The look ray is added before the tank mark so that the tank is drawn on top of it.
            _map.Add(_ownLook);
            _map.Add(_own);
        }

        /// <summary>
        /// Each ping keeps the time passed to Ping. Refresh compares that time with
        /// Time.unscaledTime, so ages are only meaningful when callers pass that clock.
        /// </summary>
        private readonly List<(VisualElement marker, float time)> _pings = new List<(VisualElement, float)>();
        private const float PingLife = 3f;

        /// <summary>Клик по клетке передаёт её номер; сам маркер рисует Ping.</summary>
        public void EnableClicks(Action<byte> onCell)
        {
            _onCell = onCell;
            pickingMode = PickingMode.Position;
            _map.pickingMode = PickingMode.Position;
            _map.RegisterCallback<PointerDownEvent>(e =>
            {
                if (e.button != 0 || _onCell == null) { return; }
                var pos = e.localPosition;
                // Position is converted to a cell. For example, x=157 gives 5.23, so column 5, and
                // y=42 gives row 1, so the cell is 15. Clamp keeps a click on the far edge (x=300)
                // in column 9.
                var col = Mathf.Clamp((int)(pos.x / Size * 10f), 0, 9);
                var rowIndex = Mathf.Clamp((int)(pos.y / Size * 10f), 0, 9);
                _onCell((byte)(rowIndex * 10 + col));
                e.StopPropagation();
            });
        }

        private System.Action<byte> _onCell;

        /// <summary>Показать маркер ping на клетке.</summary>
        public void Ping(byte cell, float now)
        {
            // Values of 100 or more fall outside the 10×10 grid and are ignored.
            if (cell >= 100) { return; }
            var marker = new VisualElement { pickingMode = PickingMode.Ignore };
            marker.AddToClassList("minimap__ping");
            // For cell 37 the marker goes at left 7*30=210 and top 3*30=90, and its 30×30 size
            // covers exactly that cell.
            marker.style.left = cell % 10 * Size / 10f;
            marker.style.top = cell / 10 * Size / 10f;
            marker.style.width = 30;
            marker.style.height = 30;
            _map.Add(marker);
            _pings.Add((marker, now));
        }

        /// <summary>
        /// Maps a slot to the time of its latest Blink call; Refresh measures blink age from it
        /// using Time.unscaledTime.
        /// </summary>
        private readonly Dictionary<byte, float> _blinks = new Dictionary<byte, float>();

        /// <summary>Мигнуть отметкой танка на миникарте.</summary>
        public void Blink(byte slot, float now) { _blinks[slot] = now; }

        private static VisualElement Line(float x, float y, float w, float h)
        {
            var line = new VisualElement { pickingMode = PickingMode.Ignore };
            line.AddToClassList("minimap__grid");
            line.style.left = x;
            line.style.top = y;
            line.style.width = w;
            line.style.height = h;
            return line;
        }

        public void Refresh(ClientBattleWorld world)
        {
            // half is half the map side in world units; ToMap and the base sizes divide by half*2.
            var half = world.MapHalfSize;
            if (!_initialized && world.MinimapTexture != null)
            {
                _initialized = true;
                _map.style.backgroundImage = new StyleBackground(world.MinimapTexture);

                // базы на карте
                var team = world.TeamOf(world.OwnSlot);
                foreach (var zone in world.BaseZones)
                {
                    var badge = new VisualElement { pickingMode = PickingMode.Ignore };
                    badge.AddToClassList("minimap__base");
                    // Team 0 marks a neutral base; any other team is coloured own or enemy
                    // relative to the player's team.
                    badge.AddToClassList(zone.Team == 0 ? "minimap__base--neutral" : zone.Team == team ? "minimap__base--own" : "minimap__base--enemy");
                    // The radius is converted to minimap units. With half=500 and radius=50, size
                    // = 50/1000*300 = 15, so the badge is 30×30, centred on the zone, and its
                    // corner radii of 15 make it a circle.
                    var size = zone.Radius / (half * 2f) * Size;
                    var center = ToMap(zone.Center, half);
                    badge.style.left = center.x - size;
                    badge.style.top = center.y - size;
                    badge.style.width = size * 2f;
                    badge.style.height = size * 2f;
                    badge.style.borderTopLeftRadius = size;
                    badge.style.borderTopRightRadius = size;
                    badge.style.borderBottomLeftRadius = size;
                    badge.style.borderBottomRightRadius = size;
                    // Inserting at index 0 puts the bases beneath the grid lines and every marker.
                    _map.Insert(0, badge);
                    _bases.Add(badge);
                }
            }

            var now = Time.unscaledTime;
            // Iterating backwards lets RemoveAt drop expired pings without skipping the next
            // entry.
            for (var i = _pings.Count - 1; i >= 0; i--)
            {
                var (marker, time) = _pings[i];
                var age = now - time;
                // A live ping flips between 0.85 and 0.35 opacity every quarter second (age 0.1
                // gives 0.85, age 0.3 gives 0.35) until it is 3 seconds old.
                if (age > PingLife) { marker.RemoveFromHierarchy(); _pings.RemoveAt(i); }
                else { marker.style.opacity = ((int)(age * 4f) & 1) == 0 ? 0.85f : 0.35f; }
            }
            var own = world.OwnRenderState;
            var ownPoint = ToMap(world.OwnRenderState.Position, half);
            // The own mark turns with the hull yaw plus 45 degrees, while other markers keep a
            // fixed 45.
            Place(_own, ownPoint, 10f, own.Rotation.eulerAngles.y + 45f);

            // Without a camera, the ray follows the hull yaw instead.
            var aimYaw = world.Camera != null ? world.Camera.Yaw : own.Rotation.eulerAngles.y;
            _ownLook.style.left = ownPoint.x - 0.5f;
            // The ray is a 1×40 bar whose bottom end sits on the tank. Its pivot at bottom centre
            // swings it around the tank, so yaw 0 points up the map.
            _ownLook.style.top = ownPoint.y - 40f;
            _ownLook.style.width = 1;
            _ownLook.style.height = 40;
            _ownLook.style.transformOrigin = new TransformOrigin(Length.Percent(50), Length.Percent(100));
            _ownLook.style.rotate = new Rotate(new Angle(aimYaw, AngleUnit.Degree));

            var ownTeam = world.TeamOf(world.OwnSlot);
            foreach (var kv in world.Players)
            {
                // The player's own slot is skipped here because _own and _ownLook already draw it.
                if (kv.Key == world.OwnSlot) { continue; }
                if (!_markers.TryGetValue(kv.Key, out var marker))
                {
                    marker = new VisualElement { pickingMode = PickingMode.Ignore };
                    marker.AddToClassList("minimap__vehicle");
                    marker.AddToClassList(kv.Value.Team == ownTeam ? "minimap__vehicle--ally" : "minimap__vehicle--enemy");
                    _map.Add(marker);
                    _markers[kv.Key] = marker;
                }
                var ally = kv.Value.Team == ownTeam;
                // Enemies show whenever remote data exists. Allies show only if they carry the
                // Detected flag or are destroyed.
                var has = world.TryGetRemote(kv.Key, out var p, out var yaw, out var flags)
                    && (!ally || (flags & SnapshotVehicleFlags.Detected) != 0 || IsDead(world, kv.Key));
                marker.style.display = has ? DisplayStyle.Flex : DisplayStyle.None;
                if (has)
                {
                    var vehicle = Catalog.FindVehicle(kv.Value.VehicleId);
                    // A vehicle id missing from the catalog is sized as Medium.
                    var classSize = ClassSize(vehicle != null ? vehicle.Class : VehicleClass.Medium);
                    // свежая отметка мигает
                    var age = _blinks.TryGetValue(kv.Key, out var lit) ? now - lit : float.PositiveInfinity;
                    // Flashes toggle every 0.2 seconds during the first 3 seconds: age 0.1 is lit,
                    // age 0.25 is not. A lit heavy marker grows from 11 to 18.7 units.
                    var lit2 = age < 3f && ((int)(age * 5f) & 1) == 0;
                    Place(marker, ToMap(p, half), lit2 ? classSize * 1.7f : classSize, 45f);
                    marker.EnableInClassList("minimap__vehicle--dead", IsDead(world, kv.Key));
                    marker.EnableInClassList("minimap__vehicle--blink", lit2);
                    marker.EnableInClassList("minimap__vehicle--watched", kv.Key == world.SpectatedSlot);
                }
            }
        }

        private static bool IsDead(ClientBattleWorld world, byte slot)
        {
            return world.TryGetRemoteStatus(slot, out var status) && status.Destroyed;
        }

        private static float ClassSize(VehicleClass c)
        {
            // Light vehicles get 7 units, Heavy get 11, and every other class gets 9.
            return c == VehicleClass.Light ? 7f : c == VehicleClass.Heavy ? 11f : 9f;
        }

        private static void Place(VisualElement e, Vector2 p, float size, float rotationDeg)
        {
            // Offsetting by half the size centres the square element on p.
            e.style.left = p.x - size * 0.5f;
            e.style.top = p.y - size * 0.5f;
            e.style.width = size;
            e.style.height = size;
            e.style.rotate = new Rotate(new Angle(rotationDeg, AngleUnit.Degree));
        }

        private static Vector2 ToMap(Vector3 world, float half)
        {
            // The map spans -half..half on both axes, with x growing right and z growing up. With
            // half=500, the world origin maps to (150,150) and (500, y, 500) maps to (300,0).
            return new Vector2((world.x + half) / (half * 2f) * Size, (half - world.z) / (half * 2f) * Size);
        }
    }
}
