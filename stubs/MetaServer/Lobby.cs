// Stand-in for the meta server (not part of this project): the lobby WebSocket /ws/lobby —
// rooms, chat and battle start; one LobbyMessage { type, data } per text frame.
using System.Net.WebSockets;
using System.Text;
using System.Threading.Channels;
using TankBattles.Shared.Content;
using TankBattles.Shared.Protocol;

namespace TankBattles.MetaServer;

/// <summary>Сокет лобби: один писатель, очередь исходящих.</summary>
internal sealed class LobbyConnection
{
    public long AccountId;
    public WebSocket Socket;
    public readonly Channel<string> Outbox = Channel.CreateUnbounded<string>();
    public string CloseReason;
}

internal sealed class Room
{
    public string Id, Name, MapId, Mode, Password;
    public long OwnerId;
    public int TeamSize;
    public bool Bots;
    public float BotSkill;
    public RoomState State;
    public readonly List<RoomMemberDto> Members = new();
    public Battle Battle;
}

public sealed partial class Meta
{
    private readonly Dictionary<long, LobbyConnection> _lobby = new();
    private readonly Dictionary<string, Room> _rooms = new();
    private long _nextRoomId;

    internal async Task AcceptLobby(HttpContext ctx, string token)
    {
        if (!ctx.WebSockets.IsWebSocketRequest) { ctx.Response.StatusCode = 400; return; }
        if (!TryAuth(token, out var accountId)) { ctx.Response.StatusCode = 401; return; }
        var socket = await ctx.WebSockets.AcceptWebSocketAsync();
        var conn = new LobbyConnection { AccountId = accountId, Socket = socket };
        lock (_gate)
        {
            if (_lobby.TryGetValue(accountId, out var older)) Close(older, "replaced");
            _lobby[accountId] = conn;
            var a = _accounts[accountId].Dto;
            Send(conn, "welcome", new WelcomeEvent { Account = a, ProtocolVersion = 2 });
            Send(conn, "roomList", RoomList());
            var room = RoomOf(accountId);
            if (room != null) Send(conn, "room", Dto(room));
            if (room?.Battle != null && room.State == RoomState.InBattle) Send(conn, "battleAssignment", room.Battle.Assignment(accountId));
        }
        var writer = Task.Run(() => WriteLoop(conn));
        try
        {
            await ReadLoop(conn);
        }
        finally
        {
            lock (_gate)
            {
                if (_lobby.TryGetValue(accountId, out var current) && current == conn)
                {
                    _lobby.Remove(accountId);
                    var room = RoomOf(accountId);
                    if (room != null && room.State == RoomState.Waiting) Leave(room, accountId, null);
                }
            }
            conn.Outbox.Writer.TryComplete();
            await writer;
        }
    }

    private async Task ReadLoop(LobbyConnection conn)
    {
        var buffer = new byte[16 * 1024];
        var message = new MemoryStream();
        try
        {
            while (conn.Socket.State == WebSocketState.Open)
            {
                var r = await conn.Socket.ReceiveAsync(buffer, CancellationToken.None);
                if (r.MessageType == WebSocketMessageType.Close) break;
                message.Write(buffer, 0, r.Count);
                if (!r.EndOfMessage) continue;
                var text = Encoding.UTF8.GetString(message.GetBuffer(), 0, (int)message.Length);
                message.SetLength(0);
                LobbyMessage m;
                try { m = Json.Deserialize<LobbyMessage>(text); }
                catch (Newtonsoft.Json.JsonException) { continue; }
                if (m?.Type == null) continue;
                lock (_gate)
                {
                    if (!_lobby.TryGetValue(conn.AccountId, out var current) || current != conn) break;
                    try { OnLobby(conn.AccountId, m); }
                    catch (MetaError e) { Send(conn, "error", new ErrorResponse { Code = e.Code, Message = e.Message }); }
                    catch (Newtonsoft.Json.JsonException) { Send(conn, "error", new ErrorResponse { Code = "bad_request", Message = "Неверный формат запроса" }); }
                }
            }
        }
        catch (WebSocketException) { }
        catch (OperationCanceledException) { }
    }

    private static async Task WriteLoop(LobbyConnection conn)
    {
        try
        {
            await foreach (var text in conn.Outbox.Reader.ReadAllAsync())
                await conn.Socket.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, CancellationToken.None);
            if (conn.Socket.State == WebSocketState.Open || conn.Socket.State == WebSocketState.CloseReceived)
                await conn.Socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, conn.CloseReason ?? "bye", CancellationToken.None);
            // Старый сокет (вход с другого клиента) клиент сам не закрывает: обрываем чуть позже.
            if (conn.CloseReason != null)
            {
                await Task.Delay(2000);
                conn.Socket.Abort();
            }
        }
        catch (WebSocketException) { }
        catch (ObjectDisposedException) { }
    }

    private static void Close(LobbyConnection conn, string reason)
    {
        conn.CloseReason = reason;
        conn.Outbox.Writer.TryComplete();
    }

    private static void Send(LobbyConnection conn, string type, object data) =>
        conn.Outbox.Writer.TryWrite(Json.Serialize(LobbyMessage.Create(type, data)));

    private void Send(long accountId, string type, object data)
    {
        if (_lobby.TryGetValue(accountId, out var conn)) Send(conn, type, data);
    }

    // ----- Комнаты -----

    private Room RoomOf(long accountId) => _rooms.Values.FirstOrDefault(r => r.Members.Any(m => m.AccountId == accountId));

    private RoomListEvent RoomList() => new RoomListEvent
    {
        Rooms = _rooms.Values.Select(r => new RoomSummaryDto
        {
            Id = r.Id, Name = r.Name, MapId = r.MapId, Mode = r.Mode, TeamSize = r.TeamSize,
            OwnerNickname = _accounts[r.OwnerId].Dto.Nickname, Players = r.Members.Count,
            HasPassword = r.Password != null, State = r.State, Bots = r.Bots,
        }).ToList()
    };

    private static RoomDto Dto(Room r) => new RoomDto
    {
        Id = r.Id, Name = r.Name, OwnerId = r.OwnerId, MapId = r.MapId, Mode = r.Mode, TeamSize = r.TeamSize,
        HasPassword = r.Password != null, State = r.State, Bots = r.Bots, BotSkill = r.BotSkill,
        Members = r.Members.Select(m => new RoomMemberDto
        { AccountId = m.AccountId, Nickname = m.Nickname, Team = m.Team, VehicleId = m.VehicleId, Ready = m.Ready }).ToList(),
    };

    /// <summary>Комната изменилась: `room` участникам, `roomList` всем.</summary>
    private void Changed(Room room)
    {
        if (room != null && _rooms.ContainsKey(room.Id))
        {
            var dto = Dto(room);
            foreach (var m in room.Members) Send(m.AccountId, "room", dto);
        }
        var list = RoomList();
        foreach (var conn in _lobby.Values) Send(conn, "roomList", list);
    }

    private void Leave(Room room, long accountId, string reason)
    {
        room.Members.RemoveAll(m => m.AccountId == accountId);
        if (reason != null) Send(accountId, "roomLeft", new RoomLeftEvent { RoomId = room.Id, Reason = reason });
        if (room.Members.Count == 0) _rooms.Remove(room.Id);
        else if (room.OwnerId == accountId) { room.OwnerId = room.Members[0].AccountId; room.Members[0].Ready = false; }
        Changed(room);
    }

    private static T Data<T>(LobbyMessage m) where T : class, new() => m.DataAs<T>() ?? new T();

    private void CheckSettings(string mapId, string mode, int teamSize, float botSkill)
    {
        if (Catalog.FindMap(mapId) == null) throw Refuse("invalid_map", "Неизвестная карта");
        if (!BattleModes.IsKnown(mode)) throw Refuse("invalid_mode", "Неизвестный режим боя");
        if (teamSize < 1 || teamSize > AccountRules.MaxTeamSize)
            throw Refuse("invalid_team_size", $"Размер команды: 1–{AccountRules.MaxTeamSize}");
        if (botSkill < 0 || botSkill > 1) throw Refuse("invalid_bot_skill", "Скилл ботов: 0…1");
    }

    private void OnLobby(long accountId, LobbyMessage m)
    {
        var a = _accounts[accountId].Dto;
        var room = RoomOf(accountId);
        var me = room?.Members.First(x => x.AccountId == accountId);

        Room Mine(bool owner, bool waiting = true)
        {
            if (room == null) throw Refuse("not_in_room", "Вы не в комнате");
            if (owner && room.OwnerId != accountId) throw Refuse("not_owner", "Это может только создатель комнаты");
            if (waiting && room.State != RoomState.Waiting) throw Refuse("room_busy", "Комната в бою");
            return room;
        }

        switch (m.Type)
        {
            case "chat":
            {
                var text = Data<ChatRequest>(m).Text?.Trim();
                if (string.IsNullOrEmpty(text) || text.Length > AccountRules.ChatMax)
                    throw Refuse("invalid_chat", $"Сообщение: 1–{AccountRules.ChatMax} символов");
                var e = new ChatEvent { Nickname = a.Nickname, Text = text, RoomId = room == null ? "lobby" : "room:" + room.Id };
                var to = room != null ? room.Members.Select(x => x.AccountId)
                    : _lobby.Keys.Where(id => RoomOf(id) == null);
                foreach (var id in to.ToList()) Send(id, "chat", e);
                break;
            }
            case "createRoom":
            {
                if (room != null) throw Refuse("already_in_room", "Вы уже в комнате");
                var r = Data<CreateRoomRequest>(m);
                var name = r.Name?.Trim();
                if (string.IsNullOrEmpty(name) || name.Length > AccountRules.RoomNameMax)
                    throw Refuse("invalid_name", $"Название: 1–{AccountRules.RoomNameMax} символов");
                var mode = r.Mode ?? BattleModes.Standard;
                CheckSettings(r.MapId, mode, r.TeamSize, r.BotSkill ?? 0.5f);
                room = new Room
                {
                    Id = (++_nextRoomId).ToString(), Name = name, MapId = r.MapId, Mode = mode, TeamSize = r.TeamSize,
                    Password = string.IsNullOrEmpty(r.Password) ? null : r.Password, Bots = r.Bots,
                    BotSkill = r.BotSkill ?? 0.5f, OwnerId = accountId, State = RoomState.Waiting,
                };
                room.Members.Add(new RoomMemberDto { AccountId = accountId, Nickname = a.Nickname, Team = 1, VehicleId = a.Vehicles.FirstOrDefault()?.VehicleId });
                _rooms[room.Id] = room;
                Changed(room);
                break;
            }
            case "joinRoom":
            {
                var r = Data<JoinRoomRequest>(m);
                if (room != null) throw Refuse("already_in_room", "Вы уже в комнате");
                if (r.RoomId == null || !_rooms.TryGetValue(r.RoomId, out room)) throw new MetaError(404, "not_found", "Комната не найдена");
                if (room.Password != null && room.Password != r.Password) throw Refuse("wrong_password", "Неверный пароль");
                if (room.State != RoomState.Waiting) throw Refuse("room_busy", "Комната в бою");
                int t1 = room.Members.Count(x => x.Team == 1), t2 = room.Members.Count(x => x.Team == 2);
                if (Math.Min(t1, t2) >= room.TeamSize) throw Refuse("room_full", "Комната заполнена");
                room.Members.Add(new RoomMemberDto { AccountId = accountId, Nickname = a.Nickname, Team = t1 <= t2 ? 1 : 2, VehicleId = a.Vehicles.FirstOrDefault()?.VehicleId });
                Changed(room);
                break;
            }
            case "leaveRoom":
                Leave(Mine(false, false), accountId, "left");
                break;
            case "setTeam":
            {
                var team = Data<SetTeamRequest>(m).Team;
                Mine(false);
                if (team != 1 && team != 2) throw Refuse("invalid_team", "Неверная команда");
                if (team != me.Team && room.Members.Count(x => x.Team == team) >= room.TeamSize) throw Refuse("team_full", "Команда заполнена");
                me.Team = team;
                Changed(room);
                break;
            }
            case "setVehicle":
            {
                var id = Data<SetVehicleRequest>(m).VehicleId;
                Mine(false);
                if (a.Vehicles.All(v => v.VehicleId != id)) throw new MetaError(404, "not_found", "Машины нет в ангаре");
                me.VehicleId = id;
                Changed(room);
                break;
            }
            case "setReady":
            {
                var ready = Data<SetReadyRequest>(m).Ready;
                Mine(false);
                if (room.OwnerId == accountId) throw Refuse("owner_ready", "Создатель комнаты начинает бой сам");
                me.Ready = ready;
                Changed(room);
                break;
            }
            case "updateRoomSettings":
            {
                var r = Data<UpdateRoomSettingsRequest>(m);
                Mine(true);
                string map = r.MapId ?? room.MapId, mode = r.Mode ?? room.Mode;
                int size = r.TeamSize ?? room.TeamSize;
                float skill = r.BotSkill ?? room.BotSkill;
                CheckSettings(map, mode, size, skill);
                if (room.Members.Count(x => x.Team == 1) > size || room.Members.Count(x => x.Team == 2) > size)
                    throw Refuse("invalid_team_size", "В командах больше игроков");
                room.MapId = map; room.Mode = mode; room.TeamSize = size; room.BotSkill = skill;
                room.Bots = r.Bots ?? room.Bots;
                Changed(room);
                break;
            }
            case "kickMember":
            {
                var id = Data<KickMemberRequest>(m).AccountId;
                Mine(true);
                if (id == accountId || room.Members.All(x => x.AccountId != id)) throw new MetaError(404, "not_found", "Игрок не в комнате");
                Leave(room, id, "kicked");
                break;
            }
            case "startBattle":
                StartBattle(Mine(true));
                break;
            default:
                throw Refuse("unknown_type", "Неизвестный запрос: " + m.Type);
        }
    }
}
