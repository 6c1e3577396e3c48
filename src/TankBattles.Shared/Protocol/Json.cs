/*
 * Defines one set of JSON settings and the lobby message envelope and payload classes built on it.
 * The settings use camelCase names, omit null values, ignore unknown members and write enums as
 * camelCase strings. Both the string helpers and LobbyMessage use these settings. A sender wraps a
 * payload with LobbyMessage.Create, which turns it into a JToken under Type. A receiver reads Type
 * to choose the payload class, then calls DataAs to convert Data back with the same serializer.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace TankBattles.Shared.Protocol;

public static class Json
{
    public static readonly JsonSerializerSettings Settings = CreateSettings();
    /// <summary>
    /// Static field initializers run in textual order, so Settings is already built when Serializer
    /// is created from it.
    /// </summary>
    public static readonly JsonSerializer Serializer = JsonSerializer.Create(Settings);

    private static JsonSerializerSettings CreateSettings()
    {
        var settings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore
        };
        // Enum values are written as camelCase names. Because integer values are allowed, numeric
        // enum values in incoming JSON still deserialize.
        settings.Converters.Add(new StringEnumConverter(new CamelCaseNamingStrategy(), allowIntegerValues: true));
        return settings;
    }

    public static string Serialize(object value) => JsonConvert.SerializeObject(value, Settings);

    /// <summary>
    /// Returns null for a reference type when the text is the JSON literal null.
    /// </summary>
    public static T? Deserialize<T>(string json) => JsonConvert.DeserializeObject<T>(json, Settings);
}

public class LobbyMessage
{
    public string Type { get; set; }
    public JToken? Data { get; set; }

    public static LobbyMessage Create(string type, object? data = null)
        => new() { Type = type, Data = data is null ? null : JToken.FromObject(data, Json.Serializer) };

    /// <summary>
    /// Returns null when no payload was sent. The class constraint lets null be returned.
    /// </summary>
    public T? DataAs<T>() where T : class
        => Data is null ? null : Data.ToObject<T>(Json.Serializer);
}

// === Payloads sent over the lobby connection ===

public class RoomSummaryDto
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string OwnerNickname { get; set; }
    public string MapId { get; set; }
    /// <summary>Режим боя комнаты.</summary>
    public string Mode { get; set; } = BattleModes.Standard;
    public int TeamSize { get; set; }
    public int Players { get; set; }
    public bool HasPassword { get; set; }
    public RoomState State { get; set; }
    /// <summary>Боты включены.</summary>
    public bool Bots { get; set; }
}

public class RoomDto
{
    public string Id { get; set; }
    public string Name { get; set; }
    public long OwnerId { get; set; }
    public string MapId { get; set; }
    /// <summary>Режим боя комнаты.</summary>
    public string Mode { get; set; } = BattleModes.Standard;
    public int TeamSize { get; set; }
    public bool HasPassword { get; set; }
    public RoomState State { get; set; }
    /// <summary>Боты включены.</summary>
    public bool Bots { get; set; }
    /// <summary>Скилл ботов: 0 — новички, 1 — снайперы.</summary>
    public float BotSkill { get; set; }
    /// <summary>
    /// Starts as an empty list, so a room deserialized without members has an empty list.
    /// </summary>
    public List<RoomMemberDto> Members { get; set; } = new();
}

public class RoomMemberDto
{
    public long AccountId { get; set; }
    public string Nickname { get; set; }
    public int Team { get; set; }
    public string VehicleId { get; set; }
    public bool Ready { get; set; }
}

public class CreateRoomRequest
{
    public string Name { get; set; }
    public string MapId { get; set; }
    /// <summary>
    /// When left null, Mode is omitted from the serialized request.
    /// </summary>
    public string? Mode { get; set; }
    public int TeamSize { get; set; }
    public string Password { get; set; }
    /// <summary>Боты в комнате.</summary>
    public bool Bots { get; set; }
    /// <summary>Скилл ботов: 0 — новички, 1 — снайперы.</summary>
    public float? BotSkill { get; set; }
}

public class JoinRoomRequest
{
    public string RoomId { get; set; }
    public string Password { get; set; }
}

public class SetTeamRequest
{
    public int Team { get; set; }
}

public class SetVehicleRequest
{
    public string VehicleId { get; set; }
}

public class SetReadyRequest
{
    public bool Ready { get; set; }
}

public class UpdateRoomSettingsRequest
{
    /// <summary>
    /// Each field is nullable, so fields left null are omitted from the serialized request.
    /// </summary>
    public string? MapId { get; set; }
    public string? Mode { get; set; }
    public int? TeamSize { get; set; }
    /// <summary>Включить/выключить ботов.</summary>
    public bool? Bots { get; set; }
    /// <summary>Скилл ботов: 0 — новички, 1 — снайперы.</summary>
    public float? BotSkill { get; set; }
}

public class KickMemberRequest
{
    public long AccountId { get; set; }
}

public class ChatRequest
{
    public string Text { get; set; }
}

public class WelcomeEvent
{
    public AccountDto Account { get; set; }
    public int ProtocolVersion { get; set; }
}

public class RoomListEvent
{
    public List<RoomSummaryDto> Rooms { get; set; } = new();
}

public class RoomLeftEvent
{
    public string RoomId { get; set; }
    public string Reason { get; set; }
}

public class BattleStartingEvent
{
    public string BattleId { get; set; }
    public string MapId { get; set; }
}

public class BattleFinishedEvent
{
    public string BattleId { get; set; }
    public BattleResultDto Result { get; set; }
}

public class ChatEvent
{
    public string Nickname { get; set; }
    public string Text { get; set; }
    /// <summary>"lobby" or "room:&lt;id&gt;"</summary>
    public string RoomId { get; set; }
}
