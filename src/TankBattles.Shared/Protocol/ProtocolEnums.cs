/*
 * Lobby room states; Open and InProgress alias Waiting and InBattle.
 */
namespace TankBattles.Shared.Protocol;

/// <summary>Состояние комнаты лобби.</summary>
public enum RoomState
{
    Waiting,
    Starting,
    InBattle,
    Open = Waiting,
    InProgress = InBattle,
}
