/*
 * Builds the lobby screen with UI Toolkit: a content row above a chat window. The content row
 * shows either the room list and a create-room form, or the current room with its teams and a
 * readiness panel. BuildContent builds the root once. Refresh clears and rebuilds only the content
 * row from the GameApp state (Room, Rooms, Account), so it must run after BuildContent and again
 * whenever that state changes. User actions never change local state; they are sent as lobby
 * requests through _app.Meta.SendLobby, and the result shows up only after new state arrives and
 * the screen is refreshed. Form controls are kept in fields so that each rebuild can seed the new
 * controls with the previous values.
 */
using System.Linq;
using TankBattles.Shared.Content;
using TankBattles.Shared.Protocol;
using UnityEngine;
using UnityEngine.UIElements;

namespace TankBattles.Client.UI
{
    /// <summary>Лобби: список комнат и создание новой либо собственная комната с подготовкой к бою, общий канал — внизу.</summary>
    public sealed class LobbyScreen
    {
        /// <summary>
        /// Source of all displayed state (Room, Rooms, Account, ChatHistory) and of the Meta
        /// channel that every request goes through.
        /// </summary>
        readonly GameApp _app;

        /// <summary>
        /// The only part Refresh clears and refills. It stays null until BuildContent runs, and
        /// Refresh does nothing while it is null.
        /// </summary>
        VisualElement _content;
        ScrollView _chatLog;
        TextField _chatInput;
        Label _chatTitle;
        /// <summary>
        /// Selection survives rebuilds because the id is kept here rather than in the rows.
        /// BuildRoomList resets it to null once the room is no longer listed.
        /// </summary>
        string _selectedRoomId;

        /// <summary>
        /// These create-form controls are replaced on every rebuild. Each new control copies its
        /// value or index from the old one, and falls back to a default on the first build when the
        /// field is still null.
        /// </summary>
        TextField _roomName;
        DropdownField _roomMap;
        DropdownField _roomMode;
        DropdownField _roomTeamSize;
        Toggle _roomBots;
        TextField _roomPassword;
        /// <summary>
        /// Reset to null when another room is selected, so the next rebuild starts with an empty
        /// password field instead of carrying the old text over.
        /// </summary>
        TextField _joinPassword;

        public LobbyScreen(GameApp app) => _app = app;

        public VisualElement BuildContent()
        {
            var root = UiKit.Col("fill", "page");
            _content = UiKit.Row("fill");
            _content.style.alignItems = Align.Stretch;
            root.Add(_content);
            // The chat must be built before Refresh runs, because BuildChat assigns _chatTitle and
            // Refresh writes to its text.
            root.Add(BuildChat());
            Refresh();
            return root;
        }

        // ----------------------------------------------------------- chat

        VisualElement BuildChat()
        {
            var chat = UiKit.Window("Общий канал", out var body, out _chatTitle);
            chat.AddToClassList("chat");
            chat.style.marginLeft = 16;
            chat.style.marginRight = 16;
            chat.style.marginTop = 10;
            chat.style.marginBottom = 14;
            body.style.paddingTop = 6;
            body.style.paddingBottom = 6;

            _chatLog = new ScrollView(ScrollViewMode.Vertical);
            _chatLog.AddToClassList("chat__log");
            body.Add(_chatLog);

            var input = UiKit.Row();
            input.style.marginTop = 6;
            // If the chat is rebuilt, the new field keeps whatever unsent text the old field held.
            _chatInput = new TextField { maxLength = 200, value = _chatInput?.value ?? "" };
            _chatInput.style.flexGrow = 1;
            // Registered for the trickle-down phase, so Enter is handled on the way down to the
            // field's inner elements, before they process the key.
            _chatInput.RegisterCallback<KeyDownEvent>(e =>
            {
                if (e.keyCode == KeyCode.Return || e.keyCode == KeyCode.KeypadEnter) SendChat();
            }, TrickleDown.TrickleDown);
            input.Add(_chatInput);
            input.Add(UiKit.Button("ОТПРАВИТЬ", SendChat, "btn--small"));
            body.Add(input);

            // Replays the stored history so a freshly built log shows earlier messages.
            foreach (var chatLine in _app.ChatHistory) AppendChatLine(chatLine);
            return chat;
        }

        void SendChat()
        {
            // Trimmed before the check, so whitespace-only input sends nothing and leaves the
            // field untouched.
            string text = _chatInput.value.Trim();
            if (text.Length == 0) return;
            _app.Meta.SendLobby("chat", new ChatRequest { Text = text });
            _chatInput.value = "";
            // Focus is scheduled instead of set directly, so it is applied after the current click
            // or key event has finished.
            _chatInput.schedule.Execute(() => _chatInput.Focus());
        }

        public void AppendChatLine(ChatEvent chat)
        {
            // Lines that arrive before BuildChat are ignored here. The log still gets lines from
            // _app.ChatHistory when BuildChat replays it.
            if (_chatLog == null) return;
            // Nickname and text are escaped before being placed into rich text, so only the colour
            // tag is read as markup.
            var line = new Label($"<color=#d9a45a>{Escape(chat.Nickname)}:</color> {Escape(chat.Text)}");
            line.AddToClassList("chat__line");
            line.enableRichText = true;
            _chatLog.Add(line);
            while (_chatLog.contentContainer.childCount > 200) _chatLog.contentContainer.RemoveAt(0);
            // Scrolling is scheduled so it runs after the new line is laid out. The largest
            // possible offset is requested so the view moves to the end.
            _chatLog.schedule.Execute(() => _chatLog.scrollOffset = new Vector2(0, float.MaxValue));
        }

        /// <summary>
        /// Clears only the visible log. _app.ChatHistory is not touched, so a later BuildChat
        /// replays it again.
        /// </summary>
        public void ClearChat() => _chatLog?.Clear();

        /// <summary>Угловые скобки заменяются похожими символами, чтобы текст игроков не читался как разметка.</summary>
        static string Escape(string s) => (s ?? "").Replace("<", "‹").Replace(">", "›");

        // ---------------------------------------------------------- rooms

        /// <summary>Список комнат и создание новой до входа в комнату, состав команд и подготовка к бою — после.</summary>
        public void Refresh()
        {
            // Does nothing before BuildContent has created the content row.
            if (_content == null) return;
            _content.Clear();
            // Being in a room takes priority. The list and the create form are shown only when
            // _app.Room is null.
            if (_app.Room != null)
            {
                _chatTitle.text = "КАНАЛ КОМНАТЫ";
                _content.Add(BuildRoom(_app.Room));
                return;
            }

            _chatTitle.text = "ОБЩИЙ КАНАЛ";
            _content.Add(BuildRoomList());
            _content.Add(BuildCreateRoom());
        }

        VisualElement BuildRoomList()
        {
            var panel = UiKit.Window("Комнаты", out var body);
            panel.style.flexGrow = 1;
            panel.style.marginRight = 12;
            var list = UiKit.Col("list");

            var header = UiKit.Row("list-header");
            header.Add(UiKit.Label("НАЗВАНИЕ", "col-name"));
            header.Add(UiKit.Label("КАРТА", "col-map"));
            header.Add(UiKit.Label("ИГРОКИ", "col-players"));
            header.Add(UiKit.Label("СОСТОЯНИЕ", "col-state"));
            list.Add(header);

            var rows = new ScrollView(ScrollViewMode.Vertical) { style = { flexGrow = 1 } };
            list.Add(rows);

            // An empty list shows a hint, but the join row below is still built, with its button
            // disabled because nothing can be selected.
            var rooms = _app.Rooms;
            if (rooms.Count == 0)
                rows.Add(UiKit.Label("Комнат пока нет. Создайте свою и позовите друзей.", "list-empty"));
            // Drops a selection that points to a room no longer in the list.
            if (_selectedRoomId != null && rooms.All(r => r.Id != _selectedRoomId)) _selectedRoomId = null;

            foreach (var r in rooms)
            {
                var row = UiKit.Row("list-row");
                if (r.Id == _selectedRoomId) row.AddToClassList("list-row--selected");
                // For example, a room "Alpha" that has a password is shown as "Alpha  · с
                // паролем".
                string name = r.Name + (r.HasPassword ? "  · с паролем" : "");
                row.Add(UiKit.Label(name, "col-name"));
                // The mode name is appended only for modes other than "standard".
                row.Add(UiKit.Label(UiKit.MapName(r.MapId) + (r.Mode != "standard" ? " · " + BattleModes.Name(r.Mode) : ""), "col-map", "text-2"));
                // Capacity is two teams. For example, TeamSize 5 with 7 players shows "7/10".
                row.Add(UiKit.Label($"{r.Players}/{r.TeamSize * 2}", "col-players"));
                row.Add(UiKit.Label(StateText(r.State), "col-state", r.State == RoomState.Waiting ? "text-ok" : "text-dim"));
                // The id is copied so the click handler captures this room's id, not the loop
                // variable.
                string id = r.Id;
                row.RegisterCallback<ClickEvent>(e =>
                {
                    if (id != _selectedRoomId) _joinPassword = null;
                    _selectedRoomId = id;
                    // A double click joins at once with no password and skips the rebuild. A
                    // single click only rebuilds the list to show the highlight and the password
                    // field.
                    if (e.clickCount >= 2) { Join(id); return; }
                    Refresh();
                });
                rows.Add(row);
            }
            var joinRow = UiKit.Row();
            joinRow.style.marginTop = 10;
            // The new password field is stored in _joinPassword, so the next rebuild can copy its
            // text.
            var passwordField = _joinPassword = new TextField { isPasswordField = true, maxLength = 64, value = _joinPassword?.value ?? "" };
            passwordField.style.width = 180;
            var selected = rooms.FirstOrDefault(r => r.Id == _selectedRoomId);
            joinRow.Add(UiKit.Label("Пароль комнаты:", "text-2"));
            joinRow.Add(passwordField);
            passwordField.style.marginLeft = 8;
            // The password field and its label (joinRow[0]) are shown only when the selected room
            // has a password.
            UiKit.SetVisible(passwordField, selected?.HasPassword == true);
            UiKit.SetVisible(joinRow[0], selected?.HasPassword == true);
            joinRow.Add(UiKit.Spacer());
            // The selection and password are read when the button is clicked, not when the row is
            // built.
            var joinButton = UiKit.Button("ВОЙТИ В КОМНАТУ", () => Join(_selectedRoomId, passwordField.value));
            // Joining is allowed only for a selected room that is still Waiting.
            joinButton.SetEnabled(selected != null && selected.State == RoomState.Waiting);
            joinRow.Add(joinButton);

            body.Add(list);
            body.Add(joinRow);
            return panel;
        }

        void Join(string roomId, string password = null)
        {
            if (roomId == null) return;
            // An empty password is sent as null.
            _app.Meta.SendLobby("joinRoom", new JoinRoomRequest { RoomId = roomId, Password = string.IsNullOrEmpty(password) ? null : password });
        }

        VisualElement BuildCreateRoom()
        {
            var panel = UiKit.Window("Новая комната", out var body);
            panel.style.width = 360;
            // The default name is "Комната " plus the nickname. With no account, the nickname part
            // is empty.
            _roomName = UiKit.Field(body, "Название", _roomName?.value ?? "Комната " + _app.Account?.Nickname, maxLength: 40);
            body.Add(UiKit.Label("Карта", "field-label"));
            var mapIds = UiKit.MapIds();
            _roomMap = new DropdownField(mapIds.Select(UiKit.MapName).ToList(), _roomMap?.index ?? 0);
            body.Add(_roomMap);
            body.Add(UiKit.Label("Режим", "field-label"));
            _roomMode = new DropdownField(BattleModes.All.Select(BattleModes.Name).ToList(), _roomMode?.index ?? 0);
            body.Add(_roomMode);
            body.Add(UiKit.Label("Игроков в команде", "field-label"));
            // The choices are 1 to 15 players per team. The default index 14 means 15 per team.
            var sizes = Enumerable.Range(1, 15).Select(i => i.ToString()).ToList();
            _roomTeamSize = new DropdownField(sizes, _roomTeamSize?.index ?? 14);
            body.Add(_roomTeamSize);
            _roomBots = new Toggle("Добить команды ботами") { value = _roomBots?.value ?? false };
            body.Add(_roomBots);
            _roomPassword = UiKit.Field(body, "Пароль (необязательно)", _roomPassword?.value ?? "", password: true, maxLength: 64);
            body.Add(UiKit.Spacer());
            // Mathf.Max turns a -1 index (no selection) into the first map or mode. TeamSize is
            // index + 1, so index 4 sends 5.
            var create = UiKit.Button("СОЗДАТЬ", () => _app.Meta.SendLobby("createRoom", new CreateRoomRequest
            {
                Name = _roomName.value,
                MapId = mapIds[Mathf.Max(_roomMap.index, 0)],
                Mode = BattleModes.All[Mathf.Max(_roomMode.index, 0)],
                TeamSize = _roomTeamSize.index + 1,
                Bots = _roomBots.value,
                Password = string.IsNullOrEmpty(_roomPassword.value) ? null : _roomPassword.value
            }), "btn--selected");
            create.style.marginTop = 16;
            create.style.marginLeft = create.style.marginRight = 0;
            body.Add(create);
            return panel;
        }

        VisualElement BuildRoom(RoomDto room)
        {
            var me = _app.Account;
            // isOwner decides whether settings and the start button are shown. myMember, found
            // below, decides the vehicle choice and the ready button.
            bool isOwner = me != null && room.OwnerId == me.Id;
            var myMember = room.Members.FirstOrDefault(m => me != null && m.AccountId == me.Id);
            // While the room is not Waiting, every editing control on this screen is disabled.
            bool open = room.State == RoomState.Waiting;

            var panel = UiKit.Window("Комната: " + room.Name, out var body);
            panel.style.flexGrow = 1;
            panel.style.marginRight = 12;

            var header = UiKit.Row();
            header.style.marginBottom = 10;
            header.Add(UiKit.Label("Карта: " + UiKit.MapName(room.MapId), "caps-title"));
            header.Add(UiKit.Label("   ·   " + BattleModes.Name(room.Mode), "caps-title"));
            // For example, TeamSize 5 with bots shows "5 на 5 · с ботами".
            header.Add(UiKit.Label($"   ·   {room.TeamSize} на {room.TeamSize}{(room.Bots ? " · с ботами" : "")}", "caps-title"));
            header.Add(UiKit.Spacer());
            header.Add(UiKit.Label(StateText(room.State), room.State == RoomState.Waiting ? "text-ok" : "text-accent"));

            var teams = UiKit.Row("fill");
            teams.style.alignItems = Align.Stretch;
            teams.Add(BuildTeam(room, 1, myMember, open));
            teams.Add(BuildTeam(room, 2, myMember, open));

            body.Add(header);
            body.Add(teams);

            var ready = UiKit.Window("Подготовка к бою", out var readyPanel);
            ready.style.width = 360;

            if (myMember != null)
            {
                readyPanel.Add(UiKit.Label("Ваша машина", "field-label"));
                // Only vehicles the catalog knows are offered, sorted by tier and then by id.
                var owned = _app.Account.Vehicles.Select(v => v.VehicleId)
                    .Where(id => Catalog.FindVehicle(id) != null)
                    .OrderBy(id => Catalog.FindVehicle(id).Tier).ThenBy(id => id).ToList();
                // If the current vehicle is not in the list, IndexOf gives -1 and the dropdown
                // starts with no selection.
                var vehicleDropdown = new DropdownField(owned.Select(UiKit.VehicleTitle).ToList(), owned.IndexOf(myMember.VehicleId));
                vehicleDropdown.RegisterValueChangedCallback(_ =>
                {
                    int index = vehicleDropdown.index;
                    // A request is sent only when the choice differs from the room's current
                    // vehicle, so selecting the same vehicle again sends nothing.
                    if (index >= 0 && owned[index] != myMember.VehicleId) _app.SelectVehicle(owned[index]);
                });
                vehicleDropdown.SetEnabled(open);
                readyPanel.Add(vehicleDropdown);
            }
            if (isOwner)
            {
                readyPanel.Add(UiKit.Label("Карта", "field-label"));
                var mapIds = UiKit.MapIds();
                // A map id missing from MapIds gives index -1, which leaves the dropdown empty.
                var mapDropdown = new DropdownField(mapIds.Select(UiKit.MapName).ToList(), mapIds.IndexOf(room.MapId));
                mapDropdown.RegisterValueChangedCallback(_ =>
                {
                    // Each setting is sent in its own request carrying only the changed field.
                    if (mapDropdown.index >= 0 && mapIds[mapDropdown.index] != room.MapId)
                        _app.Meta.SendLobby("updateRoomSettings", new UpdateRoomSettingsRequest { MapId = mapIds[mapDropdown.index] });
                });
                mapDropdown.SetEnabled(open);
                readyPanel.Add(mapDropdown);

                readyPanel.Add(UiKit.Label("Режим", "field-label"));
                var modes = BattleModes.All.ToList();
                // An unknown mode falls back to the first mode in the list.
                var modeDropdown = new DropdownField(modes.Select(BattleModes.Name).ToList(), Mathf.Max(0, modes.IndexOf(room.Mode)));
                modeDropdown.RegisterValueChangedCallback(_ =>
                {
                    if (modeDropdown.index >= 0 && modes[modeDropdown.index] != room.Mode)
                        _app.Meta.SendLobby("updateRoomSettings", new UpdateRoomSettingsRequest { Mode = modes[modeDropdown.index] });
                });
                modeDropdown.SetEnabled(open);
                readyPanel.Add(modeDropdown);

                readyPanel.Add(UiKit.Label("Игроков в команде", "field-label"));
                var sizes = Enumerable.Range(1, 15).Select(i => i.ToString()).ToList();
                // The team size maps to index TeamSize - 1. For example, 5 players selects index
                // 4.
                var sizeDropdown = new DropdownField(sizes, room.TeamSize - 1);
                sizeDropdown.RegisterValueChangedCallback(_ =>
                {
                    // Nothing is sent when the chosen size equals the room's current size.
                    if (sizeDropdown.index + 1 != room.TeamSize)
                        _app.Meta.SendLobby("updateRoomSettings", new UpdateRoomSettingsRequest { TeamSize = sizeDropdown.index + 1 });
                });
                sizeDropdown.SetEnabled(open);
                readyPanel.Add(sizeDropdown);

                var fill = new Toggle("Добить команды ботами") { value = room.Bots };
                fill.RegisterValueChangedCallback(e =>
                {
                    if (e.newValue != room.Bots)
                        _app.Meta.SendLobby("updateRoomSettings", new UpdateRoomSettingsRequest { Bots = e.newValue });
                });
                fill.SetEnabled(open);
                readyPanel.Add(fill);
            }
            readyPanel.Add(UiKit.Spacer());

            // The rejoin button replaces the start and ready controls while the battle runs for a
            // player who has an assignment but is not in the battle.
            if (room.State == RoomState.InBattle && _app.HasAssignment && !_app.InBattle)
            {
                var rejoin = UiKit.Button("ВЕРНУТЬСЯ В БОЙ", _app.RejoinBattle, "btn--battle");
                rejoin.style.fontSize = 20;
                readyPanel.Add(rejoin);
            }
            else if (isOwner)
            {
                // The owner is not counted. For example, an owner plus two members with one ready
                // gives "Не готовы: 1", and the start button stays disabled.
                int notReady = room.Members.Count(m => m.AccountId != room.OwnerId && !m.Ready);
                string status = notReady > 0 ? $"Не готовы: {notReady}" : "Все готовы";
                readyPanel.Add(UiKit.Label(open ? status : "Бой запускается…", "text-2"));
                var start = UiKit.Button("В БОЙ!", () => _app.Meta.SendLobby("startBattle", null), "btn--battle");
                start.style.marginTop = 6;
                start.style.marginLeft = start.style.marginRight = 0;
                start.SetEnabled(open && notReady == 0);
                readyPanel.Add(start);
            }
            else if (myMember != null)
            {
                bool iAmReady = myMember.Ready;
                // iAmReady is captured when the panel is built, so the click sends its opposite.
                // The button changes only after the room is refreshed.
                var readyButton = UiKit.Button(iAmReady ? "НЕ ГОТОВ" : "ГОТОВ!", () => _app.Meta.SendLobby("setReady", new SetReadyRequest { Ready = !iAmReady }), iAmReady ? "btn" : "btn--battle");
                readyButton.style.marginLeft = 0;
                readyButton.style.marginRight = 0;
                readyButton.SetEnabled(open);
                readyPanel.Add(UiKit.Label(open ? "Ожидание создателя комнаты" : "Бой запускается…", "text-2"));
                readyPanel.Add(readyButton);
            }

            var leave = UiKit.Button("ПОКИНУТЬ КОМНАТУ", () => _app.Meta.SendLobby("leaveRoom", null));
            leave.style.marginTop = 10;
            leave.style.marginLeft = leave.style.marginRight = 0;
            // Leaving is possible only while the room is Waiting.
            leave.SetEnabled(open);
            readyPanel.Add(leave);

            var layout = UiKit.Row("fill");
            layout.style.alignItems = Align.Stretch;
            layout.Add(panel);
            layout.Add(ready);
            return layout;
        }

        /// <summary>
        /// Here the parameter me is a room member, compared by AccountId, unlike the account object
        /// used in BuildRoom.
        /// </summary>
        VisualElement BuildTeam(RoomDto room, int team, RoomMemberDto me, bool open)
        {
            var panel = UiKit.Col("team", "list");
            var header = UiKit.Row("team__header", $"team__header--{team}");
            var members = room.Members.Where(m => m.Team == team).ToList();
            header.Add(UiKit.Label($"КОМАНДА {team}", "caps-title"));
            // For example, 3 of 5 places taken shows "  3/5".
            header.Add(UiKit.Label($"  {members.Count}/{room.TeamSize}", "text-dim"));
            header.Add(UiKit.Spacer());
            // The switch button appears only on the other team, and only while the room is open.
            // It is disabled when that team is full.
            if (me != null && me.Team != team && open)
            {
                var join = UiKit.Button("ПЕРЕЙТИ", () => _app.Meta.SendLobby("setTeam", new SetTeamRequest { Team = team }), "btn--small");
                join.SetEnabled(members.Count < room.TeamSize);
                header.Add(join);
            }
            panel.Add(header);

            var rows = new ScrollView(ScrollViewMode.Vertical) { style = { flexGrow = 1 } };
            foreach (var m in members)
            {
                var row = UiKit.Row("list-row");
                if (me != null && m.AccountId == me.AccountId) row.AddToClassList("list-row--me");
                row.Add(UiKit.Label(m.AccountId == room.OwnerId ? "»" : "", "owner-mark"));
                var vehicle = Catalog.FindVehicle(m.VehicleId);
                // A vehicle the catalog does not know leaves tier and class blank and shows "—" as
                // its name.
                row.Add(UiKit.Label(vehicle == null ? "" : UiKit.TierRoman(vehicle.Tier), "tier"));
                row.Add(UiKit.Label(vehicle == null ? "" : UiKit.ClassBadge(vehicle.Class), "class-badge"));
                var nick = UiKit.Label(m.Nickname);
                nick.style.flexGrow = 1;
                nick.style.marginLeft = 8;
                row.Add(nick);
                row.Add(UiKit.Label(vehicle?.ShortName ?? "—", "text-2"));
                // The owner has no ready mark because the owner starts the battle instead.
                var status = m.AccountId == room.OwnerId ? "" : (m.Ready ? "ГОТОВ" : "НЕ ГОТОВ");
                row.Add(UiKit.Label(status, "ready-mark", m.Ready ? "text-ok" : "text-dim"));
                // Kick buttons appear only for the owner, on other members' rows, while the room
                // is open.
                if (me != null && room.OwnerId == me.AccountId && m.AccountId != me.AccountId && open)
                {
                    // The id is copied so each button captures its own member's id.
                    long memberId = m.AccountId;
                    var kick = UiKit.Button("×", () => _app.Meta.SendLobby("kickMember", new KickMemberRequest { AccountId = memberId }), "btn--small");
                    kick.tooltip = "Исключить";
                    row.Add(kick);
                }
                rows.Add(row);
            }
            panel.Add(rows);
            return panel;
        }

        /// <summary>
        /// Any state other than these three shows as an empty string.
        /// </summary>
        static string StateText(RoomState state) => state switch
        {
            RoomState.Waiting => "ОЖИДАНИЕ",
            RoomState.Starting => "ЗАПУСК БОЯ",
            RoomState.InBattle => "В БОЮ",
            _ => ""
        };
    }
}
