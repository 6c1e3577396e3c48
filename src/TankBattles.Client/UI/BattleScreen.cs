/*
 * Builds and runs the in-battle HUD: the score, timer, vehicle markers, ammo bar, chat, kill feed,
 * capture bars, Tab stats, loading screen and the in-battle menu. Build creates one element tree
 * per battle. Server messages (OnWelcome, OnPlayerStatus, OnPhase, OnChat) update the cached
 * roster and phase. Tick is called each frame with the current ClientBattleWorld and refreshes
 * every widget from that world, in a fixed order. Chat input, the menu and the leave confirmation
 * are modal layers pushed onto _app.Windows, each with a close callback. Most animations are
 * computed from how long ago something happened, measured in Time.unscaledTime, so they keep
 * running when the game's time scale changes.
 */
using System.Collections.Generic;
using System.Linq;
using TankBattles.Client.Battle;
using TankBattles.Shared.Battle;
using TankBattles.Shared.Combat;
using TankBattles.Shared.Content;
using TankBattles.Shared.Protocol;
using TankBattles.Simulation;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;
using UnityEngine.UIElements.Experimental;
using Catalog = TankBattles.Shared.Content.Catalog;

namespace TankBattles.Client.UI
{
    /// <summary>
    /// Holds the per-battle HUD state: element references, pooled labels and timestamps. Build must
    /// run before Tick can draw anything, because Tick stops at the _timer null check until then.
    /// </summary>
    public sealed class BattleScreen
    {
        /// <summary>
        /// The application object this screen uses for the battle connection, the window stack,
        /// sounds, escape handling and leaving the battle.
        /// </summary>
        private readonly GameApp _app;
        /// <summary>
        /// The last world passed to Tick. OnChat and OnMinimapClick fire outside Tick and read this
        /// field instead, so they do nothing before the first Tick.
        /// </summary>
        private ClientBattleWorld _world;
        private VisualElement _root;
        private Label _timer, _phase, _scoreOurs, _scoreEnemy, _center;
        /// <summary>
        /// Time the centre text last changed; SetCenter measures its pop-in animation from this
        /// moment.
        /// </summary>
        private float _centerChangedAt;

        private Label _debug;
        private Label _perf;
        /// <summary>
        /// Frame count, summed frame time and worst frame time for the current half-second window.
        /// UpdatePerf resets all three whenever it prints.
        /// </summary>
        private int _perfFrames;
        private float _perfTime, _perfWorst;
        private VisualElement _left, _right;
        private GunMarker _gunMarker;
        private VisualElement _menu;
        private VisualElement _ammoPanel;
        private Hud.DamagePanel _damagePanel;
        private VisualElement _messages;
        private Hud.HitIndicatorView _hitView;
        private VisualElement _markersLayer;
        /// <summary>
        /// One marker per other player, keyed by slot. UpdateMarkers creates each marker the first
        /// time that slot is seen. The dictionary is cleared only in Build.
        /// </summary>
        private readonly Dictionary<byte, Marker> _markers = new();
        /// <summary>
        /// Pool of damage-popup labels reused by index. The pool grows to the largest popup count
        /// seen and never shrinks.
        /// </summary>
        private readonly List<Label> _popupLabels = new();
        /// <summary>
        /// One entry per shell type of the own gun. UpdateAmmo rebuilds the list whenever the shell
        /// count differs from the list's count.
        /// </summary>
        private readonly List<(VisualElement Root, Label Count, Hud.HudIcon Icon)> _ammoSlots = new();
        /// <summary>
        /// Always three consumable slots once built; Def is null for a slot with nothing fitted.
        /// </summary>
        private readonly List<(VisualElement Root, ConsumableDef Def)> _consSlots = new();
        private VisualElement _killFeed;
        /// <summary>
        /// Kill-feed labels paired with the time they were added, used for fading and expiry.
        /// </summary>
        private readonly List<(Label Line, float Time)> _killLines = new();
        private readonly List<Label> _messageLabels = new();
        private Minimap _minimap;
        /// <summary>
        /// Container whose child bars UpdateCapture reuses by index and hides when there are more
        /// bars than active bases.
        /// </summary>
        private VisualElement _captureBars;
        private VisualElement _tab;
        /// <summary>
        /// True while the Tab table has already been built for the current key hold, so it is
        /// filled only once per press.
        /// </summary>
        private bool _tabShown;
        private VisualElement _loading;
        /// <summary>
        /// -1 never equals a real shell index, so the first UpdateAmmo call always registers a
        /// selection change.
        /// </summary>
        private int _lastSelected = -1;
        /// <summary>
        /// Starting at -100 makes every age-based animation read as long finished until a real
        /// event sets these times.
        /// </summary>
        private float _selectedAt = -100f;
        private float _spottedAt = -100f;

        private readonly List<ChatLine> _chatLines = new();
        /// <summary>
        /// Slot of each player named in an "attack target" command, mapped to the time of the
        /// command. UpdateChat blinks that player's marker for TargetMarkLife seconds.
        /// </summary>
        private readonly Dictionary<byte, float> _targetMarks = new();

        /// <summary>
        /// Time the last hint was shown; the hint stays visible for two seconds after this.
        /// </summary>
        private float _hintAt = -100f;

        private VisualElement _chat, _chatLog, _chatInputRow;
        private Label _chatChannel;
        private TextField _chatInput;
        private ChatChannel _channel;
        private Label _spectate;
        private VisualElement _confirm;
        private Label _hint;

        /// <summary>
        /// Most chat lines kept on screen; OnChat removes the oldest line once this count is
        /// exceeded.
        /// </summary>
        const int ChatLines = 8;
        /// <summary>
        /// Seconds after which a chat line is fully transparent while chat is closed. The fade
        /// starts three seconds earlier.
        /// </summary>
        const float ChatLineLife = 25f;
        const float PingLife = 3f;
        /// <summary>
        /// Seconds a player's marker keeps blinking after an "attack target" command names that
        /// player.
        /// </summary>
        const float TargetMarkLife = 6f;

        /// <summary>
        /// Creates the chat log, the hidden input row, the spectate label and the hint label, and
        /// resets chat state. Build calls it once per battle.
        /// </summary>
        private void BuildChat(VisualElement screen)
        {
            _chatLines.Clear();
            _targetMarks.Clear();
            ChatOpen = false;

            _chat = UiKit.Col("battle-chat");
            _chatLog = UiKit.Col("battle-chat__log");
            _chat.Add(_chatLog);

            _chatInputRow = UiKit.Row("battle-chat__input");
            _chatChannel = UiKit.Label("", "battle-chat__channel");
            _chatInputRow.Add(_chatChannel);

            // Input is capped at 100 characters before BattleChat.Sanitize runs on send.
            _chatInput = new TextField { maxLength = 100 };
            _chatInput.AddToClassList("battle-chat__field");
            // Navigation-move events are stopped in the trickle-down phase and ignored by the
            // focus controller, so arrow and navigation input typed into the field does not move
            // focus to other HUD elements.
            _chatInput.RegisterCallback<NavigationMoveEvent>(e =>
            {
                e.StopPropagation();
                _chatInput.focusController?.IgnoreEvent(e);
            }, TrickleDown.TrickleDown);
            _chatInputRow.Add(_chatInput);

            _chat.Add(_chatInputRow);
            // The input row stays hidden until OpenChat; the log itself is always shown.
            UiKit.SetVisible(_chatInputRow, false);
            screen.Add(_chat);

            _spectate = UiKit.Label("", "spectate-label");
            UiKit.SetVisible(_spectate, false);
            screen.Add(_spectate);

            _hint = UiKit.Label("", "battle-hint");
            UiKit.SetVisible(_hint, false);
            screen.Add(_hint);
        }

        #region Ввод чата

        /// <summary>
        /// True from OpenChat until CloseChat. UpdateChat and UpdateTab use it to keep lines fully
        /// visible and to suppress the Tab table.
        /// </summary>
        public bool ChatOpen { get; private set; }

        /// <summary>
        /// Enter works as a toggle: the first press opens input, the second sends and closes.
        /// Nothing happens while the menu or the leave confirmation is open.
        /// </summary>
        public void OnEnter()
        {
            if (MenuOpen || ConfirmOpen) return;
            if (!ChatOpen)
            {
                OpenChat();
                return;
            }

            // If the text is empty after sanitizing, or there is no battle connection, nothing is
            // sent but the chat still closes.
            string text = BattleChat.Sanitize(_chatInput.value);
            if (text.Length > 0 && _app.Battle is { } battle)
            {
                // A value of 255 in Target and Cell means "no target" and "no map square"; other
                // code checks for this same value.
                battle.SendChat(new ChatSendMsg
                {
                    Channel = _channel,
                    Kind = ChatKind.Text,
                    Target = 255,
                    Cell = 255,
                    Text = text,
                });
            }
            CloseChat();
        }

        /// <summary>
        /// Switches between team and all chat, only while input is open. Any tab characters already
        /// in the field are removed, because the Tab key is also the channel switch.
        /// </summary>
        public void ToggleChatChannel()
        {
            if (!ChatOpen) return;
            _channel = _channel == ChatChannel.Team ? ChatChannel.All : ChatChannel.Team;
            _chatInput.value = (_chatInput.value ?? "").Replace("\t", "");
            UpdateChannelLabel();
        }

        /// <summary>
        /// Pushes the input row onto the window stack with CloseChat as its close action, so the
        /// stack can close chat. Focus is scheduled for later instead of applied at once, since the
        /// row has only just been made visible.
        /// </summary>
        private void OpenChat()
        {
            ChatOpen = true;
            _chatInput.value = "";
            UpdateChannelLabel();
            UiKit.SetVisible(_chatInputRow, true);
            _chat.AddToClassList("battle-chat--open");
            _app.Windows.Push(_chatInputRow, CloseChat);
            _chatInput.schedule.Execute(() => _chatInput.Focus());
        }

        /// <summary>
        /// Closes chat both from OnEnter and when the window stack closes the row. It also clears
        /// the text, so the next OpenChat starts empty.
        /// </summary>
        private void CloseChat()
        {
            ChatOpen = false;
            _app.Windows.Remove(_chatInputRow);
            _chatInput.value = "";
            _chatInput.Blur();
            UiKit.SetVisible(_chatInputRow, false);
            _chat.RemoveFromClassList("battle-chat--open");
        }

        private void UpdateChannelLabel()
        {
            _chatChannel.text = _channel == ChatChannel.Team ? "Команде:" : "Всем:";
            // The extra class lets the stylesheet mark the row differently when a message will go
            // to everyone.
            _chatInputRow.EnableInClassList("battle-chat__input--all", _channel == ChatChannel.All);
        }

        #endregion

        #region Горячие клавиши команд

        /// <summary>
        /// Does nothing until the world is ready, and nothing at all while Ctrl is held, which
        /// leaves Ctrl+F-key combinations to other handlers.
        /// </summary>
        public void HandleHotkeys(ClientBattleWorld world, Keyboard keys)
        {
            if (world == null || !world.Ready || keys == null) return;
            if (keys.ctrlKey.isPressed) return;

            // Key index i maps to BattleChat.FunctionKeys[i], so F2 sends the first entry and F8
            // the seventh. DevAction's "cmd" verb uses the same mapping.
            Key[] macros = { Key.F2, Key.F3, Key.F4, Key.F5, Key.F6, Key.F7, Key.F8 };
            for (int i = 0; i < macros.Length; i++)
            {
                if (keys[macros[i]].wasPressedThisFrame)
                    SendCommand(world, BattleChat.FunctionKeys[i], 255);
            }

            if (keys.tKey.wasPressedThisFrame)
            {
                byte target = world.TargetSlot;
                // Sends only when the crosshair target exists (not 255) and is on the other team;
                // otherwise a hint is shown.
                if (target != 255 && world.TeamOf(target) != world.TeamOf(world.OwnSlot))
                    SendCommand(world, QuickCommand.AttackTarget, target);
                else
                    ShowHint("Наведите прицел на противника");
            }
        }

        /// <summary>
        /// Every quick command goes to the team channel. Nothing is sent after the own tank is
        /// destroyed or when there is no battle connection.
        /// </summary>
        private void SendCommand(ClientBattleWorld world, QuickCommand command, byte target)
        {
            if (world.OwnDestroyed) return;
            if (_app.Battle is not { } battle) return;
            battle.SendChat(new ChatSendMsg
            {
                Channel = ChatChannel.Team,
                Kind = ChatKind.Command,
                Command = command,
                Target = target,
                Cell = 255,
                Text = "",
            });
        }

        /// <summary>
        /// Build registers this as the minimap click handler. Cells run from 0 to 99, a 10 by 10
        /// grid.
        /// </summary>
        private void OnMinimapClick(byte cell)
        {
            var world = _world;
            // Rejected when there is no world yet, the own tank is destroyed, or the cell is
            // outside the grid.
            if (world == null || world.OwnDestroyed || cell >= 100) return;
            if (_app.Battle is not { } battle) return;
            battle.SendChat(new ChatSendMsg
            {
                Channel = ChatChannel.Team,
                Kind = ChatKind.Position,
                Target = 255,
                Cell = cell,
                Text = "",
            });
        }

        /// <summary>
        /// UpdateChat shows the hint for two seconds from _hintAt and fades it out over the last
        /// half second.
        /// </summary>
        private void ShowHint(string text)
        {
            _hint.text = text;
            _hintAt = Time.unscaledTime;
        }

        /// <summary>
        /// Turns one server chat message into a coloured log line. Command and position messages
        /// also trigger minimap blinks or pings.
        /// </summary>
        public void OnChat(ChatMsg msg)
        {
            var world = _world;
            if (world == null || _chatLog == null) return;

            byte senderSlot = msg.Sender;
            // An unknown sender slot falls back to a default player entry, so the line still
            // shows, with empty names.
            var sender = world.Players.TryGetValue(senderSlot, out var p) ? p : default;
            bool ally = sender.Team == world.TeamOf(world.OwnSlot);
            bool me = senderSlot == world.OwnSlot;
            string vehicle = Catalog.FindVehicle(sender.VehicleId)?.ShortName ?? sender.VehicleId ?? "";

            string body;
            switch (msg.Kind)
            {
                case ChatKind.Command:
                    body = BattleChat.CommandText(msg.Command);
                    // A reload command that carries a positive Value replaces the stock text with
                    // the seconds remaining.
                    if (msg.Command == QuickCommand.Reloading && msg.Value > 0)
                        body = $"Перезаряжаюсь! (осталось {msg.Value} с)";
                    if (msg.Command == QuickCommand.AttackTarget && msg.Target != 255)
                    {
                        var target = world.Players.TryGetValue(msg.Target, out var tp) ? tp : default;
                        body = $"Атакую: {target.Nickname} ({Catalog.FindVehicle(target.VehicleId)?.ShortName ?? target.VehicleId})!";
                        // Records the named target so UpdateChat can blink its marker, and also
                        // blinks it on the minimap.
                        _targetMarks[msg.Target] = Time.unscaledTime;
                        _minimap.Blink(msg.Target, Time.unscaledTime);
                    }
                    // The sender of any command is blinked on the minimap, whether or not a target
                    // was named.
                    _minimap.Blink(senderSlot, Time.unscaledTime);
                    break;

                case ChatKind.Position:
                    // Position messages ping the square on the minimap and blink the sender.
                    body = "Внимание на квадрат " + BattleChat.CellName(msg.Cell) + "!";
                    _minimap.Ping(msg.Cell, Time.unscaledTime);
                    _minimap.Blink(senderSlot, Time.unscaledTime);
                    break;

                default:
                    body = msg.Text ?? "";
                    break;
            }

            var line = UiKit.Row("battle-chat__line");
            line.EnableInClassList("battle-chat__line--all", msg.Channel == ChatChannel.All);
            line.EnableInClassList("battle-chat__line--command", msg.Kind != ChatKind.Text);

            var name = UiKit.Label($"{sender.Nickname} ({vehicle}):", "battle-chat__name");
            name.EnableInClassList("battle-chat__name--ally", ally && !me);
            name.EnableInClassList("battle-chat__name--enemy", !ally);
            name.EnableInClassList("battle-chat__name--me", me);

            // The "all" prefix is added only to typed text on the all channel; commands and
            // positions never get it.
            var text = UiKit.Label(msg.Channel == ChatChannel.All && msg.Kind == ChatKind.Text ? $"[Всем] {body}" : body, "battle-chat__text");
            text.enableRichText = false; // сообщения приходят с сервера — в них могут быть спецсимволы
            text.style.whiteSpace = WhiteSpace.Normal;

            line.Add(name);
            line.Add(text);
            // Every part of the line ignores the pointer, so chat text never takes clicks meant
            // for the battle view.
            foreach (var child in line.Query<VisualElement>().ToList())
                child.pickingMode = PickingMode.Ignore;
            line.pickingMode = PickingMode.Ignore;

            _chatLog.Add(line);
            _chatLines.Add(new ChatLine { Row = line, Time = Time.unscaledTime });
            // Drops the oldest lines until at most ChatLines remain; a ninth line removes the
            // first.
            while (_chatLines.Count > ChatLines)
            {
                _chatLines[0].Row.RemoveFromHierarchy();
                _chatLines.RemoveAt(0);
            }

            _app.ChatSound();
        }

        /// <summary>
        /// Runs each ready frame. It fades chat lines, keeps the input focused, shows the hint and
        /// the spectate text, and blinks markers of targeted players.
        /// </summary>
        private void UpdateChat(ClientBattleWorld world)
        {
            float now = Time.unscaledTime;

            foreach (var l in _chatLines)
            {
                float age = now - l.Time;
                // While chat is open every line is fully visible. Otherwise opacity is 1 up to 22
                // s, then falls linearly to 0 at 25 s: a line aged 23.5 s gets (25 − 23.5) / 3 =
                // 0.5.
                float alpha = ChatOpen ? 1f :
                    age > ChatLineLife ? 0f :
                    age > ChatLineLife - 3f ? (ChatLineLife - age) / 3f : 1f;
                l.Row.style.opacity = alpha;
                // New lines slide in from 30 px to the left over 0.2 s: at 0.1 s the offset is −15
                // px.
                l.Row.style.translate = new StyleTranslate(
                    new Translate(age < 0.2f ? -30f * (1f - age / 0.2f) : 0f, 0f));
            }

            // If focus has moved away while chat is open, it is taken back every frame.
            if (ChatOpen && _chatInput.focusController != null && _chatInput.focusController.focusedElement != _chatInput)
                _chatInput.Focus();

            float hintAge = now - _hintAt;
            UiKit.SetVisible(_hint, hintAge < 2f);
            if (hintAge < 2f)
                _hint.style.opacity = hintAge > 1.5f ? (2f - hintAge) / 0.5f : 1f;

            bool spectating = world.Spectating;
            // The spectate banner shows only after the own tank is destroyed and while the battle
            // is still active.
            UiKit.SetVisible(_spectate, world.OwnDestroyed && _phaseMsg.Phase == BattlePhase.Active);
            if (world.OwnDestroyed)
            {
                // Names the spectated ally when the world is spectating and knows that slot;
                // otherwise it shows the plain destroyed message.
                if (spectating && world.Players.TryGetValue(world.SpectatedSlot, out var p))
                {
                    var vehicle = Catalog.FindVehicle(p.VehicleId)?.ShortName ?? p.VehicleId;
                    _spectate.text = $"НАБЛЮДЕНИЕ: {p.Nickname} ({vehicle})   ·   ЛКМ / ПКМ или ← / → — другой союзник";
                }
                else
                {
                    _spectate.text = "ВАШ ТАНК УНИЧТОЖЕН";
                }
            }

            foreach (var kv in _markers)
            {
                // The marker blinks for TargetMarkLife seconds. (int)(age × 4) % 2 switches state
                // every 0.25 s: at 0.3 s the value is 1 (off), at 0.6 s it is 2 (on).
                bool highlighted = _targetMarks.TryGetValue(kv.Key, out float t) && now - t < TargetMarkLife;
                kv.Value.Root.EnableInClassList("vehicle-marker--target",
                    highlighted && (int)((now - t) * 4f) % 2 == 0);
            }
        }

        #endregion

        /// <summary>
        /// Runs a text command of the form "verb" or "verb:argument", split at the first colon;
        /// with no colon the argument is empty. Unknown verbs are ignored.
        /// </summary>
        public void DevAction(ClientBattleWorld world, string action)
        {
            int colon = action.IndexOf(':');
            string verb = colon < 0 ? action : action.Substring(0, colon);
            string arg = colon < 0 ? "" : action.Substring(colon + 1);

            switch (verb)
            {
                // «chat» — от команды, «chatall» — всем
                case "chat":
                case "chatall":
                    // Sends the argument as chat text without running BattleChat.Sanitize on it.
                    if (_app.Battle is not { } battle) return;
                    battle.SendChat(new ChatSendMsg
                    {
                        Channel = verb == "chat" ? ChatChannel.Team : ChatChannel.All,
                        Kind = ChatKind.Text,
                        Target = 255,
                        Cell = 255,
                        Text = arg,
                    });
                    break;

                case "type":
                    // Opens chat if needed and fills the field, without sending.
                    if (!ChatOpen) OpenChat();
                    _chatInput.value = arg;
                    break;

                // F2…F8 → cmd:2 … cmd:8
                case "cmd":
                    // Only arguments from 2 to 8 are accepted, mapped to FunctionKeys[slot − 2],
                    // the same as F2 to F8 in HandleHotkeys.
                    if (world != null && int.TryParse(arg, out int slot) && slot >= 2 && slot <= 8)
                        SendCommand(world, BattleChat.FunctionKeys[slot - 2], 255);
                    break;

                case "target":
                    // Picks the nearest visible enemy from the world, rather than the crosshair
                    // target that T uses.
                    if (world != null && world.TryNearestVisibleEnemy(out byte t))
                        SendCommand(world, QuickCommand.AttackTarget, t);
                    break;

                // «square:B5» — квадрат миникарты
                case "square":
                    if (arg.Length >= 2)
                    {
                        // The column letter's index in this ten-letter string gives x, so "B"
                        // gives 1.
                        int sx = "ABCDEFGHJK".IndexOf(char.ToUpperInvariant(arg[0]));
                        // The row digit gives z = number − 1, and "0" counts as the tenth row (9),
                        // so "B5" gives cell 1 × 10 + 4 = 14 and "K0" gives 99. "10" also gives 9.
                        // Letters that are not in the string, unreadable numbers, and rows such as
                        // 11 are rejected by the range check.
                        int sz = arg.Substring(1) == "0" ? 9 : int.TryParse(arg.Substring(1), out int n) ? n - 1 : -1;
                        if (sx >= 0 && sz >= 0 && sz < 10)
                            OnMinimapClick((byte)(sx * 10 + sz));
                    }
                    break;

                case "esc":
                    _app.OnEscape();
                    break;

                case "leave":
                    // The menu is opened first, so cancelling the confirmation returns to the
                    // menu, as it does when leaving through the menu button.
                    if (!MenuOpen) SetMenu(true);
                    AskLeave();
                    break;

                case "cruise+":
                    // The cruise calls get the current unscaled time.
                    world?.Cruise.Increment(Time.unscaledTime);
                    break;

                case "cruise-":
                    world?.Cruise.Decrement(Time.unscaledTime);
                    break;
            }
        }

        #region Подтверждение выхода

        /// <summary>
        /// True while the leave confirmation is shown. OnEnter is blocked while it is set, and
        /// SetMenu hides the menu beneath it.
        /// </summary>
        public bool ConfirmOpen { get; private set; }

        /// <summary>
        /// Builds the leave-confirmation modal. The leave button calls _app.LeaveBattle directly,
        /// and cancel only closes the modal.
        /// </summary>
        private VisualElement BuildConfirm()
        {
            var backdrop = UiKit.Col("modal-backdrop");
            var win = UiKit.Window("Покинуть бой?", out var body);
            win.style.width = 460;

            var text = UiKit.Label("Танк останется на поле боя до конца боя или до уничтожения. Награды начислятся по итогам боя.", "dialog-text");
            text.style.whiteSpace = WhiteSpace.Normal;
            body.Add(text);

            var footer = UiKit.WindowFooter(win);
            footer.Add(UiKit.Button("ПОКИНУТЬ", _app.LeaveBattle, "btn--footer"));
            footer.Add(UiKit.Button("Отмена", () => SetConfirm(false), "btn--footer"));

            backdrop.Add(win);
            return backdrop;
        }

        /// <summary>После окончания боя подтверждение не нужно.</summary>
        private void AskLeave()
        {
            // Once the battle has ended the player leaves at once; in any earlier phase the
            // confirmation is shown first.
            if (_phaseMsg.Phase == BattlePhase.Ended)
                _app.LeaveBattle();
            else
                SetConfirm(true);
        }

        /// <summary>
        /// Adds the confirmation to the window stack or removes it, with a close action that
        /// cancels it. While it is open the menu element is hidden; on close the menu becomes
        /// visible again only if MenuOpen is still set.
        /// </summary>
        private void SetConfirm(bool open)
        {
            ConfirmOpen = open;
            UiKit.SetVisible(_confirm, open);
            if (open) _app.Windows.Push(_confirm, () => SetConfirm(false));
            else _app.Windows.Remove(_confirm);

            // меню под окном подтверждения не нужно
            if (open) UiKit.SetVisible(_menu, false);
            else UiKit.SetVisible(_menu, MenuOpen);
        }

        #endregion

        #region Иконки

        /// <summary>
        /// Armour-piercing is the fallback glyph for any shell kind not listed.
        /// </summary>
        static Hud.Glyph ShellGlyph(ShellKind k) => k switch
        {
            ShellKind.Apcr => Hud.Glyph.ShellApcr,
            ShellKind.Heat => Hud.Glyph.ShellHeat,
            ShellKind.He => Hud.Glyph.ShellHe,
            _ => Hud.Glyph.ShellAp,
        };

        /// <summary>
        /// Small and large repair kits share a glyph, as do the two first-aid kits and the two fuel
        /// grades; unlisted kinds get Glyph.None.
        /// </summary>
        static Hud.Glyph ConsumableGlyph(ConsumableKind k) => k switch
        {
            ConsumableKind.SmallRepair or ConsumableKind.LargeRepair => Hud.Glyph.RepairKit,
            ConsumableKind.SmallFirstAid or ConsumableKind.LargeFirstAid => Hud.Glyph.FirstAid,
            ConsumableKind.Extinguisher => Hud.Glyph.Extinguisher,
            ConsumableKind.ExtinguisherAutoStart => Hud.Glyph.ExtinguisherAuto,
            ConsumableKind.Fuel100 or ConsumableKind.Fuel105 => Hud.Glyph.Fuel,
            ConsumableKind.ImprovedOil => Hud.Glyph.Oil,
            ConsumableKind.ImprovedGovernor => Hud.Glyph.Governor,
            ConsumableKind.CrewRation => Hud.Glyph.Ration,
            _ => Hud.Glyph.None,
        };

        #endregion

        #region Боезапас

        /// <summary>
        /// Does nothing until the world has own combat data. Slots are built when the shell count
        /// changes, including the first call, when no slots exist yet. Counts, states and the
        /// selection pop are refreshed on every call.
        /// </summary>
        private void UpdateAmmo(ClientBattleWorld world)
        {
            if (!world.HasOwnCombat) return;
            var shells = world.Own.Def.Gun.Shells;
            string[] consumables = world.Own.Def.Setup?.Consumables;

            if (_ammoSlots.Count != shells.Length)
            {
                // The whole panel is cleared and rebuilt, so consumable slots are recreated along
                // with the shell slots.
                _ammoPanel.Clear();
                _ammoSlots.Clear();
                _consSlots.Clear();
                for (int i = 0; i < shells.Length; i++)
                {
                    var slot = UiKit.Col("ammo-slot");
                    var icon = new Hud.HudIcon(ShellGlyph(shells[i].Kind), Color.white);
                    icon.AddToClassList("ammo-slot__icon");
                    slot.Add(icon);
                    slot.Add(UiKit.Label($"{i + 1}", "ammo-slot__key"));
                    var count = UiKit.Label("0", "ammo-slot__count");
                    slot.Add(count);
                    slot.EnableInClassList("ammo-slot--gold", shells[i].Gold);
                    slot.tooltip = shells[i].Name;
                    _ammoPanel.Add(slot);
                    _ammoSlots.Add((slot, count, icon));
                }

                // Exactly three consumable slots are made, labelled with keys 4 to 6. A slot is
                // empty when the setup lists fewer items or FindConsumable returns null.
                for (int i = 0; i < 3; i++)
                {
                    var def = consumables != null && i < consumables.Length ? Outfit.FindConsumable(consumables[i]) : null;
                    var slot = UiKit.Col("ammo-slot", "cons-slot");
                    if (i == 0) slot.AddToClassList("cons-slot--first");
                    if (def != null)
                    {
                        var icon = new Hud.HudIcon(ConsumableGlyph(def.Kind), Color.white);
                        icon.AddToClassList("ammo-slot__icon");
                        slot.Add(icon);
                        // большие комплекты помечены «+»
                        if (def.Kind is ConsumableKind.LargeRepair or ConsumableKind.LargeFirstAid)
                            slot.Add(UiKit.Label("+", "cons-slot__plus"));
                    }
                    slot.Add(UiKit.Label($"{i + 4}", "ammo-slot__key"));
                    slot.EnableInClassList("ammo-slot--empty", def == null);
                    slot.EnableInClassList("ammo-slot--gold", def != null && def.Gold);
                    _ammoPanel.Add(slot);
                    _consSlots.Add((slot, def));
                }

                // Build's picking pass ran before these slots existed, so new children are set to
                // ignore the pointer here.
                foreach (var child in _ammoPanel.Query<VisualElement>().ToList())
                    child.pickingMode = PickingMode.Ignore;
            }

            // ConsumablesUsed is a bitmask with bit i for slot i: 0b101 marks slots 0 and 2 as
            // spent. Passive consumables are never shown as used, only as passive.
            byte used = world.OwnCombat.ConsumablesUsed;
            for (int i = 0; i < _consSlots.Count; i++)
            {
                var (slot, def) = _consSlots[i];
                if (def == null) continue;
                bool spent = (used & (1 << i)) != 0;
                slot.EnableInClassList("cons-slot--used", spent && !def.Passive);
                slot.EnableInClassList("cons-slot--passive", def.Passive);
            }

            UpdateSixthSense(world.OwnCombat.Spotted);
            UpdateExpert(world);

            var c = world.OwnCombat;
            // A change of selection restarts the slot's pop animation.
            if (world.SelectedShell != _lastSelected)
            {
                _lastSelected = world.SelectedShell;
                _selectedAt = Time.unscaledTime;
            }
            float pop = Time.unscaledTime - _selectedAt;

            for (int i = 0; i < _ammoSlots.Count; i++)
            {
                var (slot, count, icon) = _ammoSlots[i];
                int have = c.Ammo != null && i < c.Ammo.Length ? c.Ammo[i] : 0;
                // The displayed count includes the shell already in the breech: 10 in stock plus
                // one loaded of that type shows 11.
                if (c.LoadedShell == i) have++;
                count.text = have.ToString();
                bool selected = world.SelectedShell == i;
                slot.EnableInClassList("ammo-slot--selected", selected);
                slot.EnableInClassList("ammo-slot--loaded", c.LoadedShell == i);
                slot.EnableInClassList("ammo-slot--empty", have == 0);
                // The selected slot starts at scale 1.12 and shrinks linearly to 1 over 0.25 s: at
                // 0.125 s it is 1.06.
                float s = selected && pop < 0.25f ? 1.12f - 0.12f * (pop / 0.25f) : 1f;
                slot.style.scale = new StyleScale(new Scale(new Vector3(s, s, 1f)));
            }
        }

        #region Шестое чувство и «эксперт»

        private VisualElement _sixthSense;
        private bool _wasSpotted;
        private Label _expert;

        /// <summary>
        /// The animation restarts only when the flag changes from false to true. The icon scales
        /// from 1.6 to 1 over 0.3 s and its opacity pulses between 0.6 and 1 for 3 s, following
        /// |cos(5 × age)|.
        /// </summary>
        private void UpdateSixthSense(bool spotted)
        {
            if (spotted && !_wasSpotted) _spottedAt = Time.unscaledTime;
            _wasSpotted = spotted;
            UiKit.SetVisible(_sixthSense, spotted);
            if (!spotted) return;
            float age = Time.unscaledTime - _spottedAt;
            float s = age < 0.3f ? 1.6f - 0.6f * (age / 0.3f) : 1f;
            _sixthSense.style.scale = new StyleScale(new Scale(new Vector3(s, s, 1f)));
            _sixthSense.style.opacity = age < 3f ? 0.6f + 0.4f * Mathf.Abs(Mathf.Cos(age * 5f)) : 1f;
        }

        /// <summary>
        /// Name for each module bit: bit 1 uses entry 0, and so on up to bit 9. UpdateExpert
        /// reports bit 15 separately as crew.
        /// </summary>
        private readonly static string[] ModuleNames =
        {
            "двигатель", "боеукладка", "баки", "рация", "гусеница Л", "гусеница П",
            "орудие", "поворот башни", "приборы",
        };

        /// <summary>
        /// Lists the damaged modules of the current expert target. A target of 255 clears the text.
        /// With ExpertModules = (1&lt;&lt;1)|(1&lt;&lt;7)|(1&lt;&lt;15), the first and seventh
        /// names and then the crew entry are shown. Bit 0 and bits 10 to 14 are never reported.
        /// </summary>
        private void UpdateExpert(ClientBattleWorld world)
        {
            var c = world.OwnCombat;
            if (c.ExpertTarget == 255) { _expert.text = ""; return; }
            var parts = new List<string>();
            for (int bit = 1; bit <= ModuleNames.Length && bit < 15; bit++)
                if ((c.ExpertModules & (1 << bit)) != 0) parts.Add(ModuleNames[bit - 1]);
            if ((c.ExpertModules & (1 << 15)) != 0) parts.Add("экипаж");
            _expert.text = parts.Count == 0 ? "Цель: повреждений нет" : "Цель: " + string.Join(", ", parts);
        }

        #endregion

        #region Надпись выстрела

        /// <summary>
        /// Shows world.Messages by index in a label pool that only grows. Entries missing from the
        /// list, or older than 6 s, are hidden.
        /// </summary>
        private void UpdateMessages(ClientBattleWorld world)
        {
            float now = Time.unscaledTime;
            var list = world.Messages;
            while (_messageLabels.Count < list.Count)
            {
                var l = UiKit.Label("", "hud-message");
                l.pickingMode = PickingMode.Ignore;
                _messages.Add(l);
                _messageLabels.Add(l);
            }
            for (int i = 0; i < _messageLabels.Count; i++)
            {
                var l = _messageLabels[i];
                if (i >= list.Count || now - list[i].Time > 6f)
                {
                    UiKit.SetVisible(l, false);
                    continue;
                }
                var m = list[i];
                float age = now - m.Time;
                UiKit.SetVisible(l, true);
                l.text = m.Text;
                l.EnableInClassList("hud-message--good", m.Tone == ClientBattleWorld.HudTone.Good);
                l.EnableInClassList("hud-message--warn", m.Tone == ClientBattleWorld.HudTone.Warning);
                l.EnableInClassList("hud-message--bad", m.Tone == ClientBattleWorld.HudTone.Bad);
                // Messages fade from 4.5 s to 6 s: at 5.25 s opacity is 1 − 0.75 / 1.5 = 0.5. Over
                // the first 0.2 s they slide in from 40 px to the left.
                l.style.opacity = age > 4.5f ? 1f - (age - 4.5f) / 1.5f : 1f;
                l.style.translate = new StyleTranslate(
                    new Translate(age < 0.2f ? -40f * (1f - age / 0.2f) : 0f, 0f));
            }
        }

        #endregion

        #region Маркеры техники

        /// <summary>
        /// Public so other HUD pieces can share these team colours; the same values tint the
        /// markers, Tab rows and loading rows here.
        /// </summary>
        public static readonly Color AllyColor = new(82f / 255, 136f / 255, 42f / 255, 1f);
        public static readonly Color EnemyColor = new(164f / 255, 40f / 255, 22f / 255, 1f);
        public static readonly Color MeColor = new(196f / 255, 148f / 255, 52f / 255, 1f);
        public static readonly Color DeadColor = new(0.55f, 0.55f, 0.5f, 0.55f);
        const float MarkerLift = 0.4f; // маркер отображается над танком на чуть большей высоте
        /// <summary>
        /// Panel pixels between the projected point above the vehicle and the marker's top style
        /// value; popups also use it when no marker is shown.
        /// </summary>
        const float MarkerGap = 4f;

        /// <summary>
        /// Places one marker per other player above their vehicle, with a health bar that has a
        /// delayed "lag" part, and then positions the damage popups.
        /// </summary>
        private void UpdateMarkers(ClientBattleWorld world, Camera cam, IPanel panel)
        {
            float now = Time.unscaledTime;

            foreach (var kv in world.Players)
            {
                byte slot = kv.Key;
                if (slot == world.OwnSlot) continue; // свой танк маркером не отмечается
                if (!_markers.TryGetValue(slot, out var m))
                {
                    m = NewMarker(world, kv.Value);
                    _markers[slot] = m;
                }

                // A slot without a known position or remote status keeps its marker but hides it.
                if (!world.TryGetVehiclePosition(slot, out var pos, out float height) ||
                    !world.TryGetRemoteStatus(slot, out var status))
                {
                    UiKit.SetVisible(m.Root, false);
                    continue;
                }

                bool spec = slot == world.SpectatedSlot;
                var screen = cam.WorldToScreenPoint(pos + Vector3.up * (height + MarkerLift));
                // Depth of zero or less means behind the camera; 700 or more is treated as too far
                // away to mark. The spectated vehicle never gets a marker.
                bool behind = screen.z <= 0f || screen.z >= 700f;
                UiKit.SetVisible(m.Root, !spec && !behind);
                if (!(!spec && !behind)) continue;

                float h = Screen.height;
                // Screen coordinates count y from the bottom and panel coordinates from the top,
                // so y is flipped before conversion.
                var panelPos = RuntimePanelUtils.ScreenToPanel(panel, new Vector2(screen.x, h - screen.y));
                m.Root.style.left = panelPos.x;
                m.Root.style.top = panelPos.y - MarkerGap;
                // The marker's top edge in panel space is cached for popups that need to appear
                // above it. It uses the previous frame's layout height.
                m.Top = panelPos.y - MarkerGap - m.Root.layout.height;

                // Health fraction is clamped to 0..1 and is 0 when MaxHp is 0. Any drop stamps
                // DropAt.
                float fraction = status.MaxHp > 0 ? Mathf.Clamp01((float)status.Hp / status.MaxHp) : 0f;
                if (fraction < m.LastFraction - 0.0001f) m.DropAt = now;
                m.LastFraction = fraction;
                if (now - m.DropAt > 0.4f)
                    m.LagFraction = Mathf.MoveTowards(m.LagFraction, fraction, Time.unscaledDeltaTime * 0.9f);
                m.LagFraction = Mathf.Max(m.LagFraction, fraction);

                m.Fill.style.width = Length.Percent(fraction * 100f);
                m.Lag.style.width = Length.Percent(m.LagFraction * 100f);
                m.Hp.text = $"{status.Hp} / {status.MaxHp}";
                bool dead = status.Destroyed;
                m.Root.EnableInClassList("vehicle-marker--dead", dead);
                m.Icon.Tint = dead ? DeadColor : (m.Ally ? AllyColor : EnemyColor);

                float age = now - m.DropAt;
                // Each drop also pops the marker from scale 1.15 down to 1 over 0.25 s.
                float s = age < 0.25f ? 1.15f - 0.15f * (age / 0.25f) : 1f;
                m.Root.style.scale = new StyleScale(new Scale(new Vector3(s, s, 1f)));
            }

            // Popup labels go into the markers layer and are reused by index, like the message
            // pool.
            while (_popupLabels.Count < world.Popups.Count)
            {
                var l = UiKit.Label("", "damage-popup");
                l.pickingMode = PickingMode.Ignore;
                _markersLayer.Add(l);
                _popupLabels.Add(l);
            }
            for (int i = 0; i < _popupLabels.Count; i++)
            {
                var l = _popupLabels[i];
                if (i >= world.Popups.Count) { UiKit.SetVisible(l, false); continue; }
                var p = world.Popups[i];
                if (!world.TryGetVehiclePosition(p.Slot, out var pos, out float height))
                { UiKit.SetVisible(l, false); continue; }

                float age = now - p.Time;
                var screen = cam.WorldToScreenPoint(pos + Vector3.up * (height + 0.4f));
                if (screen.z <= 0f) { UiKit.SetVisible(l, false); continue; }
                UiKit.SetVisible(l, true);
                var panelPos = RuntimePanelUtils.ScreenToPanel(panel, new Vector2(screen.x, Screen.height - screen.y));
                l.text = $"−{p.Amount}";
                l.EnableInClassList("damage-popup--own", p.Slot == world.OwnSlot);
                // A popup sits above a visible marker's cached top, or else just above the vehicle
                // point. It rises 38 px per second and fades to nothing at 1.6 s.
                float top = _markers.TryGetValue(p.Slot, out var m) && m.Root.resolvedStyle.display == DisplayStyle.Flex ? m.Top : panelPos.y - MarkerGap;
                l.style.left = panelPos.x - 40f;
                l.style.top = top - 28f - age * 38f;
                l.style.opacity = 1f - age / 1.6f;
                // Popups start at scale 1.4 and shrink to 1 by 0.15 s; MarkerLift's 0.4 supplies
                // the shrink amount.
                float s = age < 0.15f ? 1.4f - MarkerLift * (age / 0.15f) : 1f;
                l.style.scale = new StyleScale(new Scale(new Vector3(s, s, 1f)));
            }
        }

        /// <summary>
        /// Builds one marker: tier, class icon, short vehicle name, nickname, and a bar with lag,
        /// fill and hp text. Ally or enemy is fixed from teams at creation, and all parts ignore
        /// the pointer.
        /// </summary>
        private Marker NewMarker(ClientBattleWorld world, BattlePlayerInfo info)
        {
            bool ally = info.Team == world.TeamOf(world.OwnSlot);
            var vi = Catalog.FindVehicle(info.VehicleId);
            var root = UiKit.Col("vehicle-marker", ally ? "vehicle-marker--ally" : "vehicle-marker--enemy");
            var icon = new Hud.HudIcon(ClassGlyph(vi?.Class), ally ? AllyColor : EnemyColor);
            icon.AddToClassList("vehicle-marker__icon");
            var tier = UiKit.Label(vi == null ? "" : UiKit.TierRoman(vi.Tier), "vehicle-marker__tier");
            var name = UiKit.Label(vi?.ShortName ?? info.VehicleId ?? "", "vehicle-marker__name");
            var nick = UiKit.Label(info.Nickname, "vehicle-marker__nick");
            var bar = new VisualElement();
            bar.AddToClassList("vehicle-marker__bar");
            var lag = new VisualElement();
            lag.AddToClassList("vehicle-marker__lag");
            var fill = new VisualElement();
            fill.AddToClassList("vehicle-marker__fill");
            bar.Add(lag);
            bar.Add(fill);
            var hp = UiKit.Label("", "vehicle-marker__hp");
            bar.Add(hp);
            root.Add(tier);
            root.Add(icon);
            root.Add(name);
            root.Add(nick);
            root.Add(bar);
            foreach (var child in root.Query<VisualElement>().ToList())
                child.pickingMode = PickingMode.Ignore;
            _markersLayer.Add(root);
            return new Marker { Root = root, Icon = icon, Name = name, Fill = fill, Lag = lag, Hp = hp, Ally = ally };
        }

        #endregion

        /// <summary>
        /// KillFeedTotal counts every entry ever reported, so its difference from _killFeedCount
        /// gives the new entries, capped at the retained list length. With a total of 12, 10 seen
        /// and 5 retained, indices 3 and 4 are added.
        /// </summary>
        private void UpdateKillFeed(ClientBattleWorld world)
        {
            float now = Time.unscaledTime;
            int added = Mathf.Min(world.KillFeedTotal - _killFeedCount, world.KillFeed.Count);
            for (int i = world.KillFeed.Count - added; i < world.KillFeed.Count; i++)
            {
                string text = world.KillFeed[i];
                var line = UiKit.Label(text, "kill-feed__line");
                line.pickingMode = PickingMode.Ignore;
                string myNick = world.Name(world.OwnSlot);
                // Own-kill and own-death highlighting is found by matching the own nickname as
                // text inside the line.
                line.EnableInClassList("kill-feed__line--mine", text.StartsWith(myNick + " "));
                line.EnableInClassList("kill-feed__line--me-killed", text.Contains(" " + myNick + " (") || text.StartsWith(myNick + ":"));
                _killFeed.Add(line);
                _killLines.Add((line, now));
            }
            _killFeedCount = world.KillFeedTotal;
            for (int i = _killLines.Count - 1; i >= 0; i--)
            {
                var (line, born) = _killLines[i];
                float age = now - born;
                // Lines are removed after 10 s, or once six newer lines exist, since Count − i > 6
                // means the line is older than the newest six.
                if (age > 10f || _killLines.Count - i > 6)
                {
                    line.RemoveFromHierarchy();
                    _killLines.RemoveAt(i);
                }
                else
                {
                    // Lines fade between 8 s and 10 s and slide in from 60 px to the right over
                    // 0.25 s.
                    line.style.opacity = age > 8f ? 1f - (age - 8f) / 2f : 1f;
                    line.style.translate = new StyleTranslate(
                        new Translate(age < 0.25f ? 60f * (1f - age / 0.25f) : 0f, 0f));
                }
            }
        }

        #region Захват базы

        /// <summary>
        /// Shows one bar for each base with more than 0.01 capture points, reusing bars by index
        /// and hiding any left over.
        /// </summary>
        private void UpdateCapture(ClientBattleWorld world)
        {
            int team = world.TeamOf(world.OwnSlot);
            int used = 0;
            foreach (var b in world.Bases)
            {
                if (b.Points <= 0.01f) continue;
                VisualElement bar;
                if (used < _captureBars.childCount)
                {
                    bar = _captureBars[used];
                }
                else
                {
                    bar = UiKit.Col("capture-bar");
                    bar.Add(UiKit.Label("", "capture-bar__title"));
                    var track = new VisualElement();
                    track.AddToClassList("capture-bar__track");
                    var fillBar = new VisualElement();
                    fillBar.AddToClassList("capture-bar__fill");
                    track.Add(fillBar);
                    bar.Add(track);
                    _captureBars.Add(bar);
                }
                // A neutral base (Team 0) counts as hostile when the team capturing it is not
                // ours. An owned base counts as hostile when it is ours, because someone is taking
                // it.
                bool hostile = b.Team == 0 ? b.CapturingTeam != team : b.Team == team;
                bar.style.display = DisplayStyle.Flex;
                string suffix = b.Paused ? " (ПАУЗА)" : "";
                ((Label)bar[0]).text = b.Team == 0
                    ? (hostile ? $"ПРОТИВНИК ЗАХВАТЫВАЕТ БАЗУ: {b.Points:0}{suffix}" : $"ЗАХВАТ НЕЙТРАЛЬНОЙ БАЗЫ: {b.Points:0}{suffix}")
                    : (hostile ? $"НАШУ БАЗУ ЗАХВАТЫВАЮТ: {b.Points:0}" : $"ЗАХВАТ БАЗЫ ПРОТИВНИКА: {b.Points:0}");
                // bar[1][0] is the fill inside the track, which depends on the order the bar was
                // built in. Points is used directly as a percent width, so 37.5 points fills
                // 37.5%.
                var fill = bar[1][0];
                fill.style.width = Length.Percent(b.Points);
                fill.EnableInClassList("capture-bar__fill--enemy", hostile);
                used++;
            }
            for (int i = used; i < _captureBars.childCount; i++)
                _captureBars[i].style.display = DisplayStyle.None;
        }

        #endregion

        /// <summary>
        /// The table is visible while Tab is held and chat is closed. It is built once per hold, so
        /// its contents stay frozen until Tab is released.
        /// </summary>
        private void UpdateTab(ClientBattleWorld world)
        {
            bool show = !ChatOpen && Keyboard.current != null && Keyboard.current.tabKey.isPressed;
            UiKit.SetVisible(_tab, show);
            if (!show) { _tabShown = false; return; }
            if (_tabShown) return;
            _tabShown = true;
            _tab.Clear();
            int team = world.TeamOf(world.OwnSlot);
            // Own team comes first; the other team is 2 when ours is 1, and 1 otherwise. Players
            // are sorted by nickname.
            int[] order = { team, team == 1 ? 2 : 1 };
            foreach (int t in order)
            {
                var col = UiKit.Col("tab-stats__team");
                col.Add(UiKit.Label(t == team ? "СОЮЗНИКИ" : "ПРОТИВНИКИ", "caps-title"));
                foreach (var p in world.Players.Values.Where(p => p.Team == t).OrderBy(p => p.Nickname))
                {
                    var row = UiKit.Row("tab-stats__row");
                    // The own tank's state comes from its own status; every other player's comes
                    // from remote status.
                    bool dead = p.Slot == world.OwnSlot ? world.HasOwnCombat && world.OwnStatus.Destroyed
                        : world.TryGetRemoteStatus(p.Slot, out var st) && st.Destroyed;
                    if (dead) row.AddToClassList("tab-stats__row--dead");
                    if (p.Slot == world.OwnSlot) row.AddToClassList("tab-stats__row--me");
                    var vi = Catalog.FindVehicle(p.VehicleId);
                    row.Add(UiKit.Label(vi == null ? "" : UiKit.TierRoman(vi.Tier), "tier"));
                    row.Add(new Hud.HudIcon(ClassGlyph(vi?.Class), dead ? DeadColor : (t == team ? AllyColor : EnemyColor), 16));
                    var nick = UiKit.Label(p.Nickname);
                    nick.style.flexGrow = 1;
                    row.Add(nick);
                    var contour = new Hud.TankContour(p.VehicleId, dead ? DeadColor : (t == team ? AllyColor : EnemyColor), t != team);
                    contour.AddToClassList("tab-stats__contour");
                    row.Add(contour);
                    row.Add(UiKit.Label(vi?.ShortName ?? "", "text-2"));
                    row.Add(UiKit.Label(world.KillsOf(p.Slot).ToString(), "tab-stats__kills"));
                    col.Add(row);
                }
                _tab.Add(col);
            }
        }

        #endregion

        #region Меню

        public bool MenuOpen { get; private set; }

        public BattlePhase Phase => _phaseMsg.Phase;

        /// <summary>
        /// A WinnerTeam of 0 means a draw, so it never counts as a victory.
        /// </summary>
        public bool Victory => _phaseMsg.WinnerTeam != 0 && _phaseMsg.WinnerTeam == _myTeam;

        /// <summary>
        /// Roster keyed by account id, taken from the welcome message. It feeds the score, the side
        /// lists and the loading screen, separately from the slot-keyed world.Players.
        /// </summary>
        private readonly Dictionary<long, BattlePlayerInfo> _players = new();
        private string _mode;
        private long _myAccountId;
        /// <summary>
        /// Team 1 is assumed until OnWelcome finds the own entry.
        /// </summary>
        private int _myTeam = 1;
        private PhaseUpdateMsg _phaseMsg;
        /// <summary>
        /// Local time at which the phase message arrived; Tick counts TimeLeft down from this
        /// moment.
        /// </summary>
        private float _phaseReceivedAt;
        private bool _showDebug;
        /// <summary>
        /// Makes the outcome voice line play only once per battle; Build resets it.
        /// </summary>
        private bool _outcomeVoiced;

        /// <summary>
        /// Initial state of the debug overlay for each newly built screen; ToggleDebug changes only
        /// the current screen.
        /// </summary>
        public static bool DevShowDebug;

        public BattleScreen(GameApp app)
        {
            _app = app;
        }

        /// <summary>
        /// Resets per-battle pools and counters and builds the tree. Elements added later are drawn
        /// on top, so the loading screen, menu and confirmation end up above the HUD.
        /// </summary>
        public VisualElement Build(string mapId, string mode)
        {
            _mode = mode;
            var root = new VisualElement();
            root.AddToClassList("screen");
            root.AddToClassList("hud");
            root.style.backgroundColor = new Color(0, 0, 0, 0);
            _root = root;
            _markers.Clear();
            _popupLabels.Clear();
            _ammoSlots.Clear();
            _consSlots.Clear();
            _killLines.Clear();
            _messageLabels.Clear();
            _killFeedCount = 0;
            _earsHash = 0;
            _outcomeVoiced = false;
            _markersLayer = Layer();
            root.Add(_markersLayer);
            _hitView = new Hud.HitIndicatorView();
            root.Add(_hitView);

            var top = UiKit.Col("hud-top");
            var score = UiKit.Row("hud-score");
            score.Add(UiKit.Label("Наши", "hud-score__team"));
            _scoreOurs = UiKit.Label("0", "hud-score__value", "hud-score__value--ours");
            score.Add(_scoreOurs);
            score.Add(UiKit.Label(":", "hud-score__sep"));
            _scoreEnemy = UiKit.Label("0", "hud-score__value", "hud-score__value--enemy");
            score.Add(_scoreEnemy);
            score.Add(UiKit.Label("Враги", "hud-score__team"));
            top.Add(score);
            _phase = UiKit.Label(UiKit.MapName(mapId).ToUpperInvariant(), "hud-phase");
            top.Add(_phase);
            root.Add(top);

            _timer = UiKit.Label("--:--", "hud-timer");
            root.Add(_timer);

            var center = UiKit.Col("battle-center");
            _center = UiKit.Label("ПОДКЛЮЧЕНИЕ К БОЮ…", "battle-big");
            center.Add(_center);
            root.Add(center);

            _left = UiKit.Col("ears", "ears--left");
            _right = UiKit.Col("ears", "ears--right");
            root.Add(_left);
            root.Add(_right);

            _gunMarker = new GunMarker();
            root.Add(_gunMarker);
            _damagePanel = new Hud.DamagePanel();
            root.Add(_damagePanel);

            _messages = UiKit.Col("hud-messages");
            root.Add(_messages);

            BuildChat(root);

            _ammoPanel = UiKit.Row("ammo-bar");
            root.Add(_ammoPanel);

            _sixthSense = UiKit.Col("sixth-sense");
            _sixthSense.Add(new Hud.HudIcon(Hud.Glyph.Bulb, new Color32(0xC8, 0x90, 0x26, 0xFF)) { name = "bulb" });
            _sixthSense.Add(UiKit.Label("ВАС ЗАМЕТИЛИ", "sixth-sense__text"));
            UiKit.SetVisible(_sixthSense, false);
            root.Add(_sixthSense);
            _expert = UiKit.Label("", "expert-info");
            root.Add(_expert);

            _killFeed = UiKit.Col("kill-feed");
            root.Add(_killFeed);
            _minimap = new Minimap();
            root.Add(_minimap);
            _captureBars = UiKit.Col("capture-bars");
            root.Add(_captureBars);
            _tab = UiKit.Row("tab-stats");
            UiKit.SetVisible(_tab, false);
            root.Add(_tab);
            _perf = UiKit.Label("", "battle-perf");
            _perf.pickingMode = PickingMode.Ignore;
            root.Add(_perf);
            _debug = UiKit.Label("", "battle-debug");
            _showDebug = DevShowDebug;
            UiKit.SetVisible(_debug, _showDebug);
            root.Add(_debug);

            _loading = BuildLoading(mapId);
            root.Add(_loading);

            _menu = BuildMenu();
            root.Add(_menu);
            _confirm = BuildConfirm();
            root.Add(_confirm);
            // Both modals start hidden and are not on the window stack.
            SetMenu(false);
            SetConfirm(false);

            // интерфейс под курсором не должен забирать выстрелы
            foreach (var child in root.Query<VisualElement>().ToList())
            {
                // Descendants of the menu, the confirmation and the chat input row keep pointer
                // input; everything else ignores it.
                if (!IsInside(child, _menu) && !IsInside(child, _confirm) && !IsInside(child, _chatInputRow))
                    child.pickingMode = PickingMode.Ignore;
            }
            // Called after the picking pass, so whatever EnableClicks sets on the minimap is not
            // overwritten by that pass.
            _minimap.EnableClicks(OnMinimapClick);
            return root;
        }

        /// <summary>
        /// A full-screen absolute layer that ignores the pointer; markers and popups are placed
        /// inside it in panel coordinates.
        /// </summary>
        private static VisualElement Layer()
        {
            var layer = new VisualElement { pickingMode = PickingMode.Ignore };
            layer.style.position = Position.Absolute;
            layer.style.left = 0;
            layer.style.top = 0;
            layer.style.right = 0;
            layer.style.bottom = 0;
            return layer;
        }

        #region Экран загрузки

        private VisualElement _loadingTeams;
        private Label _loadingTask;

        static readonly string[] LoadingTips =
        {
            "Любое укрытие перестаёт быть надёжным, как только вы открываете из него огонь.",
            "Борт и корма почти всегда тоньше лба. Подставляйте лобовую броню под углом.",
            "Стоящий танк заметить труднее, чем движущийся. Кусты помогают, пока вы не выстрелили.",
            "Сведение важнее скорострельности: дождитесь, пока круг прицела сожмётся.",
            "Сбитую гусеницу чинит ремкомплект — клавиши 4, 5, 6.",
            "Захват базы сбрасывается попаданием по захватчику.",
            "Двигатель обычно в корме: попадание в моторное отделение может поджечь танк.",
            "Огнетушитель гасит пожар сразу. Без него пожар горит 10–15 секунд и съедает прочность.",
        };

        /// <summary>Экран загрузки: карта, режим, задача, составы команд и совет.</summary>
        private VisualElement BuildLoading(string mapId)
        {
            var screen = UiKit.Col("loading");
            var line = UiKit.Col("loading__head");
            line.Add(UiKit.Label(UiKit.MapName(mapId).ToUpperInvariant(), "loading__map"));
            line.Add(UiKit.Label(BattleModes.Name(_mode), "loading__mode"));
            // _myTeam may still be the default here, so RebuildLoadingTeams sets this text again
            // once the roster arrives.
            _loadingTask = UiKit.Label(BattleModes.Task(_mode, _myTeam), "loading__task");
            line.Add(_loadingTask);
            screen.Add(line);

            _loadingTeams = UiKit.Row("loading__teams");
            screen.Add(_loadingTeams);

            // One tip is chosen at random each time the loading screen is built.
            var tip = UiKit.Label(LoadingTips[UnityEngine.Random.Range(0, LoadingTips.Length)], "loading__tip");
            tip.style.whiteSpace = WhiteSpace.Normal;
            screen.Add(tip);
            return screen;
        }

        /// <summary>Составы с обеих сторон — как их видит сервер: кто подключён, кто ещё грузит мир.</summary>
        private void RebuildLoadingTeams()
        {
            // Roster messages can arrive before Build has run; in that case nothing is drawn.
            if (_loadingTeams == null) return;
            _loadingTeams.Clear();
            _loadingTask.text = BattleModes.Task(_mode, _myTeam);
            // Builds our column first, then the enemy column, each listing the roster entries
            // whose team matches; players who are not connected get a loading style.
            foreach (bool mine in new[] { true, false })
            {
                var column = UiKit.Col("loading__team", mine ? "loading__team--ours" : "loading__team--enemy");
                column.Add(UiKit.Label(mine ? "Наши" : "Враги", "loading__team-title"));
                foreach (var p in _players.Values)
                {
                    if ((p.Team == _myTeam) != mine) continue;
                    var row = UiKit.Row("loading__row");
                    if (p.AccountId == _myAccountId) row.AddToClassList("loading__row--me");
                    if (!p.Connected) row.AddToClassList("loading__row--loading");
                    var vi = Catalog.FindVehicle(p.VehicleId);
                    row.Add(new Hud.HudIcon(ClassGlyph(vi?.Class), mine ? AllyColor : EnemyColor, 16));
                    row.Add(UiKit.Label(p.Nickname, "loading__nick"));
                    row.Add(UiKit.Label(vi?.ShortName ?? p.VehicleId, "loading__vehicle"));
                    column.Add(row);
                }
                _loadingTeams.Add(column);
            }
        }

        #endregion

        /// <summary>
        /// Builds the pause-menu modal: resume, leave (through AskLeave), the audio panel and a
        /// static controls reference.
        /// </summary>
        private VisualElement BuildMenu()
        {
            var backdrop = UiKit.Col("modal-backdrop");
            var win = UiKit.Window("Меню", out var body);
            win.style.width = 460;
            var resume = UiKit.Button("ПРОДОЛЖИТЬ", () => SetMenu(false));
            resume.style.marginBottom = 8;
            body.Add(resume);
            body.Add(UiKit.Button("ПОКИНУТЬ БОЙ", AskLeave));
            body.Add(UiKit.Label("ЗВУК", "caps-title"));
            body.Add(AudioSettingsPanel.Build());
            var controls = UiKit.Label("WASD — движение · R / F — круиз-контроль вперёд / назад (двойное нажатие — полный ход) · мышь — прицел · ЛКМ — выстрел · ПКМ — фиксация орудия · 1–3 — снаряды · 4–6 — снаряжение · колесо / Shift — снайперский режим · Tab — счёт · Enter — чат (Tab — команде / всем) · F2–F8 — быстрые команды · T — «Атакую цель» · Ctrl + клик по миникарте — «Внимание на квадрат» · после гибели ЛКМ / ПКМ — другой союзник · Ctrl+F3 — сеть и журнал выстрелов", "text-dim");
            controls.style.marginTop = 12;
            controls.style.whiteSpace = WhiteSpace.Normal;
            body.Add(controls);
            backdrop.Add(win);
            return backdrop;
        }

        /// <summary>
        /// Walks up through the parents; an element counts as inside itself.
        /// </summary>
        private static bool IsInside(VisualElement e, VisualElement container)
        {
            for (var p = e; p != null; p = p.parent)
                if (p == container) return true;
            return false;
        }

        /// <summary>
        /// The menu stays hidden while the confirmation is open, even when MenuOpen is true;
        /// SetConfirm shows it again on close.
        /// </summary>
        public void SetMenu(bool open)
        {
            MenuOpen = open;
            UiKit.SetVisible(_menu, open && !ConfirmOpen);
            if (open) _app.Windows.Push(_menu, () => SetMenu(false));
            else _app.Windows.Remove(_menu);
        }

        public void ToggleDebug()
        {
            _showDebug = !_showDebug;
            UiKit.SetVisible(_debug, _showDebug);
        }

        /// <summary>
        /// Replaces the roster, finds the own team (1 if the own account is missing) and applies
        /// the phase. The side lists are forced to rebuild with no world, so every player shows as
        /// alive with zero kills until Tick rebuilds them.
        /// </summary>
        public void OnWelcome(ServerWelcomeMsg msg)
        {
            _players.Clear();
            foreach (var p in msg.Players) _players[p.AccountId] = p;
            _myAccountId = msg.YourAccountId;
            _myTeam = _players.TryGetValue(_myAccountId, out var me) ? me.Team : 1;
            OnPhase(msg.Phase);
            _earsHash = 0;
            RebuildEars(null);
            RebuildLoadingTeams();
        }

        public void OnPlayerStatus(PlayerStatusMsg msg)
        {
            // Status for an account not in the roster is ignored.
            if (!_players.TryGetValue(msg.AccountId, out var p)) return;
            p.Connected = msg.Connected;
            // Writes p back into the dictionary so the change is kept even when the entry is a
            // value type.
            _players[msg.AccountId] = p;
            // Zeroing the hash forces RebuildEars to rebuild instead of matching the old
            // fingerprint.
            _earsHash = 0;
            RebuildEars(null);
            RebuildLoadingTeams();
        }

        public void OnPhase(PhaseUpdateMsg msg)
        {
            _phaseMsg = msg;
            _phaseReceivedAt = Time.unscaledTime;
        }

        /// <summary>
        /// The per-frame entry point. It updates the timer and centre text from the phase, switches
        /// between loading and HUD, and refreshes each widget. Widgets that need the world run only
        /// once it is ready and has a camera.
        /// </summary>
        public void Tick(ClientBattleWorld world)
        {
            _world = world;
            UpdatePerf();
            if (_timer == null) return;
            // Remaining time is counted locally: a TimeLeft of 300 received 10 s ago gives 290.
            float left = _phaseMsg.TimeLeft - (Time.unscaledTime - _phaseReceivedAt);
            switch (_phaseMsg.Phase)
            {
                case BattlePhase.Lobby:
                    _timer.text = "--:--";
                    SetCenter("ОЖИДАНИЕ ИГРОКОВ…");
                    break;
                case BattlePhase.Prestart:
                    _timer.text = UiKit.FormatClock(left);
                    // The countdown rounds up and never goes below zero: 2.3 s shows 3.
                    SetCenter($"ДО НАЧАЛА БОЯ: {Mathf.CeilToInt(Mathf.Max(0f, left))}");
                    break;
                case BattlePhase.Active:
                    _timer.text = UiKit.FormatClock(left);
                    // During the battle the centre shows the death message, except while
                    // spectating.
                    SetCenter(world != null && world.Spectating ? "" : (world?.DeathMessage ?? ""));
                    break;
                default:
                    // Every phase other than Lobby, Prestart and Active is treated as finished.
                    // The outcome is voiced once, and only when there is a winner.
                    if (!_outcomeVoiced && _phaseMsg.WinnerTeam != 0)
                    {
                        _outcomeVoiced = true;
                        world?.VoiceOutcome(_phaseMsg.WinnerTeam == _myTeam);
                    }
                    _timer.text = "00:00";
                    SetCenter(_phaseMsg.WinnerTeam == 0 ? "НИЧЬЯ" : (_phaseMsg.WinnerTeam == _myTeam ? "ПОБЕДА!" : "ПОРАЖЕНИЕ"));
                    break;
            }

            // The timer switches to its low style under two minutes, only during the active phase.
            _timer.EnableInClassList("hud-timer--low", _phaseMsg.Phase == BattlePhase.Active && left < 120f);
            UiKit.SetVisible(_phase, _phaseMsg.Phase != BattlePhase.Active);

            bool ready = world != null && world.Ready && world.Camera != null;
            bool alive = ready && !world.OwnDestroyed;
            // The loading screen covers the HUD until the world is ready, and for the whole lobby
            // phase.
            UiKit.SetVisible(_loading, !ready || _phaseMsg.Phase == BattlePhase.Lobby);
            UiKit.SetVisible(_gunMarker, alive);
            UiKit.SetVisible(_damagePanel, ready);
            UiKit.SetVisible(_ammoPanel, alive);
            if (!ready)
            {
                // The scope effect is cleared while not ready, since UpdateLens is skipped.
                ScopeLens.Set(0f, 0f);
                return;
            }

            if (world.MapName != null) _phase.text = world.MapName.ToUpperInvariant();

            var cam = world.Camera.Camera;
            var panel = _root.panel;
            // The aiming circle is updated only while the own tank is alive, matching its
            // visibility.
            if (alive) UpdateGunMarker(world, cam, panel);
            UpdateAmmo(world);
            _damagePanel.Refresh(world);
            UpdateMessages(world);
            UpdateMarkers(world, cam, panel);
            UpdateKillFeed(world);
            RebuildEars(world);
            UpdateScore(world);
            _hitView.Refresh(world);
            _minimap.Refresh(world);
            UpdateCapture(world);
            UpdateTab(world);
            UpdateLens(world);
            UpdateChat(world);

            if (_showDebug)
            {
                // The emulation note appears only when either development lag or loss is set.
                string lag = BattleClient.DevLagMs > 0 || BattleClient.DevLoss > 0f
                    ? $" (+{BattleClient.DevLagMs * 2} мс, потери {BattleClient.DevLoss * 100f:0}% — эмуляция)"
                    : "";
                string shots = string.Join("\n", world.ShotLog.Select(e => e.Text));
                _debug.text =
                    $"ping {_app.Battle?.RoundTripMs ?? 0} мс{lag}   тик сервера {world.LastServerTick}\n" +
                    $"переигрывание {world.ReplayCount} тиков   поправка {world.LastCorrection * 100f:0.0} см\n" +
                    $"скорость {world.SpeedKmh:0.0} км/ч   {world.Own.Def.Id}   разброс {Mathf.Tan(world.DispersionAngle) * 100f:0.00} м на 100 м\n" +
                    (shots.Length > 0 ? "— выстрелы —\n" + shots : "");
            }
        }

        /// <summary>
        /// Updates the FPS readout every half second: 30 frames in 0.5 s shows 60. It also shows
        /// the slowest frame of that window, then resets the window.
        /// </summary>
        private void UpdatePerf()
        {
            if (_perf == null) return;
            float delta = Time.unscaledDeltaTime;
            _perfFrames++;
            _perfTime += delta;
            _perfWorst = Mathf.Max(_perfWorst, delta);
            if (_perfTime < 0.5f) return;
            float fps = _perfFrames / _perfTime;
            int ping = _app.Battle?.RoundTripMs ?? 0;
            _perf.text = $"FPS {fps:0}   кадр до {_perfWorst * 1000f:0} мс   пинг {ping} мс";
            _perfFrames = 0;
            _perfTime = 0f;
            _perfWorst = 0f;
        }

        private string _centerText = "";

        /// <summary>
        /// Called every frame. The pop animation restarts only when the text actually changes:
        /// scale goes from 1.35 to 1 over 0.25 s and opacity from 0 to 1 over 0.15 s.
        /// </summary>
        private void SetCenter(string text)
        {
            if (text != _centerText) { _centerText = text; _center.text = text; _centerChangedAt = Time.unscaledTime; }
            float age = Time.unscaledTime - _centerChangedAt;
            float s = age < 0.25f ? 1.35f - 0.35f * (age / 0.25f) : 1f;
            _center.style.scale = new StyleScale(new Scale(new Vector3(s, s, 1f)));
            _center.style.opacity = Mathf.Clamp01(age / 0.15f);
        }

        private float _lens;

        /// <summary>
        /// The lens is fully on in sniper mode. Shake is 1 right after damage and fades to 0 over
        /// 0.6 s: 0.3 s after a hit it is 0.5.
        /// </summary>
        private void UpdateLens(ClientBattleWorld world)
        {
            _lens = world.Camera.Sniper ? 1f : 0f;
            float hit = Time.unscaledTime - world.LastDamagedAt;
            float shake = hit < 0.6f ? 1f - hit / 0.6f : 0f;
            ScopeLens.Set(_lens, shake);
        }

        /// <summary>
        /// Projects the gun aim point for the marker centre. The dispersion radius is the panel
        /// distance to a point tan(dispersion) × distance metres to the side, with distance at
        /// least 1 m: a spread tangent of 0.004 at 250 m gives a 1 m offset.
        /// </summary>
        private void UpdateGunMarker(ClientBattleWorld world, Camera cam, IPanel panel)
        {
            var aim = world.GunAimPoint();
            var center = cam.WorldToScreenPoint(aim);
            if (center.z <= 0f || panel == null) return;
            var centerPanel = RuntimePanelUtils.ScreenToPanel(panel, new Vector2(center.x, Screen.height - center.y));
            float distance = Vector3.Distance(cam.transform.position, aim);
            // The 1 m minimum keeps the circle from collapsing when the aim point is very close to
            // the camera.
            float half = Mathf.Tan(world.DispersionAngle) * Mathf.Max(1f, distance);
            var edge = cam.WorldToScreenPoint(aim + cam.transform.right * half);
            var edgePanel = RuntimePanelUtils.ScreenToPanel(panel, new Vector2(edge.x, Screen.height - edge.y));
            float rangeToTarget = Vector3.Distance(world.OwnRenderState.Position, aim);
            int loaded = -1;
            if (world.HasOwnCombat)
            {
                var c = world.OwnCombat;
                // Counts the selected shell type in stock, plus one when that type is in the
                // breech.
                int have = c.Ammo != null && world.SelectedShell < c.Ammo.Length ? c.Ammo[world.SelectedShell] : 0;
                if (c.LoadedShell == world.SelectedShell) have++;
                loaded = have;
            }
            // Stays null when the camera's aim point is behind the camera, so no second point is
            // drawn.
            Vector2? targetPanel = null;

            var exp = world.Camera.AimPoint;
            var expScreen = cam.WorldToScreenPoint(exp);
            if (expScreen.z > 0f)
                targetPanel = RuntimePanelUtils.ScreenToPanel(panel, new Vector2(expScreen.x, Screen.height - expScreen.y));

            // A range of 719 m or more is passed as 0, and the penetration chance as −1 when the
            // world has none.
            _gunMarker.Set(centerPanel, Vector2.Distance(centerPanel, edgePanel), world.ReloadProgress, world.Loaded,
                world.Camera.Sniper, rangeToTarget >= 719f ? 0f : rangeToTarget, loaded,
                world.Camera.Magnification, targetPanel,
                world.TryPenetrationChance(out float chance) ? chance : -1f);
        }

        /// <summary>
        /// Each side's score is the number of destroyed players on the other side: a dead enemy
        /// adds to ours and a dead ally adds to theirs.
        /// </summary>
        private void UpdateScore(ClientBattleWorld world)
        {
            int ours = 0, enemy = 0;
            foreach (var p in _players.Values)
            {
                if (!IsDead(world, p)) continue;
                if (p.Team == _myTeam) enemy++;
                else ours++;
            }
            _scoreOurs.text = ours.ToString();
            _scoreEnemy.text = enemy.ToString();
        }

        /// <summary>
        /// Hard and soft ground get their own labels; any other terrain kind reads as medium
        /// ground.
        /// </summary>
        private static string TerrainName(TerrainKind kind) => kind switch
        {
            TerrainKind.Hard => "твёрдый грунт",
            TerrainKind.Soft => "мягкий грунт",
            _ => "средний грунт",
        };

        /// <summary>
        /// Remote status is checked first, then the own status for the own slot. With no world
        /// every player counts as alive.
        /// </summary>
        private bool IsDead(ClientBattleWorld world, BattlePlayerInfo p)
        {
            if (world != null)
            {
                if (world.TryGetRemoteStatus(p.Slot, out var st) && st.Destroyed) return true;
                if (p.Slot == world.OwnSlot && world.HasOwnCombat) return world.OwnStatus.Destroyed;
                return false;
            }
            return false;
        }

        /// <summary>
        /// Null or unknown classes fall back to the heavy-tank glyph.
        /// </summary>
        public static Hud.Glyph ClassGlyph(VehicleClass? c) => c switch
        {
            VehicleClass.Light => Hud.Glyph.ClassLight,
            VehicleClass.Medium => Hud.Glyph.ClassMedium,
            _ => Hud.Glyph.ClassHeavy,
        };

        /// <summary>
        /// _earsHash fingerprints what the side lists show; 0 is used to force a rebuild.
        /// _killFeedCount is the number of kill-feed entries already shown.
        /// </summary>
        private int _earsHash, _killFeedCount;

        /// <summary>
        /// Rebuilds the ally (left) and enemy (right) side lists only when the fingerprint changes.
        /// The fingerprint covers each player's connection, destroyed state, slot and kills.
        /// </summary>
        private void RebuildEars(ClientBattleWorld world)
        {
            int hash = 17;
            foreach (var p in _players.Values)
                hash = hash * 31 + (p.Connected ? 1 : 0) + (IsDead(world, p) ? 2 : 0) + p.Slot * 7 + (world?.KillsOf(p.Slot) ?? 0) * 101;
            if (hash == _earsHash) return;
            _earsHash = hash;
            _left.Clear();
            _right.Clear();
            // Living players are listed first, then the dead, each group sorted by nickname.
            foreach (var p in _players.Values.OrderBy(p => IsDead(world, p)).ThenBy(p => p.Nickname))
            {
                bool ally = p.Team == _myTeam;
                bool me = p.AccountId == _myAccountId;
                bool dead = IsDead(world, p);

                var row = UiKit.Row("ear", ally ? "ear--ally" : "ear--enemy");
                row.EnableInClassList("ear--me", me);
                // Disconnected and destroyed players share the dimmed style; destroyed players
                // also get a cross over their contour.
                row.EnableInClassList("ear--off", !p.Connected || dead);
                var nick = UiKit.Label(p.Nickname, "ear__nick");
                var frags = UiKit.Label((world?.KillsOf(p.Slot) ?? 0).ToString(), "ear__frags");
                var icon = new Hud.TankContour(p.VehicleId, !ally);
                icon.AddToClassList("ear__contour");
                var vi = Catalog.FindVehicle(p.VehicleId);
                var tier = UiKit.Label(vi == null ? "" : UiKit.TierRoman(vi.Tier), "ear__tier");
                icon.Add(tier);
                if (dead)
                {
                    var cross = new Hud.HudIcon(Hud.Glyph.Cross, new Color(0.58f, 0.12f, 0.06f, 0.92f));
                    cross.AddToClassList("ear__cross");
                    icon.Add(cross);
                }
                var vehicle = UiKit.Label(vi?.ShortName ?? p.VehicleId, "ear__vehicle");
                // Ally rows read from nickname to contour; enemy rows use the mirrored order, so
                // the contours face the screen centre on both sides.
                if (ally)
                {
                    row.Add(nick);
                    row.Add(frags);
                    row.Add(vehicle);
                    row.Add(icon);
                    _left.Add(row);
                }
                else
                {
                    row.Add(icon);
                    row.Add(vehicle);
                    row.Add(frags);
                    row.Add(nick);
                    _right.Add(row);
                }
            }
        }

        #endregion

        /// <summary>
        /// One chat log row and the time it was added, used for fading and trimming.
        /// </summary>
        private sealed class ChatLine
        {
            public VisualElement Row;
            public float Time;
        }

        /// <summary>
        /// Elements and animation state of one vehicle marker. Fractions start at 1 (full health),
        /// and DropAt starts at −100 so no damage pop plays when the marker first appears.
        /// </summary>
        private sealed class Marker
        {
            public VisualElement Root;
            public Hud.HudIcon Icon;
            public Label Name;
            public VisualElement Fill;
            public VisualElement Lag;
            public Label Hp;
            public bool Ally;
            public float Top;
            public float LagFraction = 1f;
            public float LastFraction = 1f;
            public float DropAt = -100f;
        }
    }
}
