namespace TankBattles.Shared.Protocol;

/// <summary>Wire id of a battle message from the server to the clients.</summary>
public enum S2C : byte
{
    Chat = 8,
}

/// <summary>Wire id of a battle message from a client to the server.</summary>
public enum C2S : byte
{
    Chat = 102,
}

/// <summary>Состояние комнаты лобби.</summary>
public enum RoomState
{
    Waiting,
    Starting,
    InBattle,
    Open = Waiting,
    InProgress = InBattle,
}
