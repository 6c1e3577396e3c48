namespace TankBattles.Shared.Battle;

using System;
using System.Numerics;
using TankBattles.Shared.Combat;

/// <summary>Wire ids of the battle messages: the first byte of every datagram.</summary>
public enum BattleMsg : byte
{
    ServerWelcome = 1,
    PlayerStatus = 2,
    PhaseUpdate = 3,
    Snapshot = 4,
    ShotFired = 5,
    ShotEnded = 6,
    VehicleDestroyed = 7,
    Chat = 8,
    ClientInput = 101,
    ChatSend = 102,
    LeaveRequest = 103,
    Leave = LeaveRequest,
}

/// <summary>Match phase.</summary>
public enum BattlePhase : byte
{
    Loading = 0,
    Preview,
    Playing,
    Finished,
    Lobby = Loading,
    Prestart = Preview,
    Active = Playing,
    Ended = Finished,
}

/// <summary>Client input bits of <see cref="InputCommand"/>.</summary>
[Flags]
public enum InputFlags : byte
{
    None = 0,
    Fire = 1,
    GunLocked = 2,
    Consumable1 = 4,
    Consumable2 = 8,
    Consumable3 = 16,
    /// <summary>Cruise control at a quarter of the top speed.</summary>
    CruiseSlow = 32,
    /// <summary>Cruise control at half the top speed.</summary>
    CruiseHalf = 64,
}

/// <summary>Per-receiver flags of a vehicle in a team snapshot (two bits on the wire).</summary>
[Flags]
public enum SnapshotVehicleFlags : byte
{
    None = 0,
    Spotted = 1,
    Tracked = 2,
    Detected = Tracked,
}

/// <summary>Vehicle status bits (three bits on the wire).</summary>
[Flags]
public enum VehicleStatusFlags : byte
{
    None = 0,
    Destroyed = 1,
    OnFire = 2,
    AmmoRackExploded = 4,
}

/// <summary>Chat channel: own team or everybody.</summary>
public enum ChatChannel : byte
{
    Team,
    All,
}

/// <summary>What a chat message carries.</summary>
public enum ChatKind : byte
{
    Text = 0,
    Quick = 1,
    MapPing = 2,
    Command = Quick,
    Position = MapPing,
}

/// <summary>Quick commands (F2–F8 and the targeted command).</summary>
public enum QuickCommand : byte
{
    None = 0,
    Attack,
    BackToBase,
    FollowMe,
    Positive,
    Negative,
    HelpMe,
    Reloading,
    AttackTarget,
    Reload = Reloading,
}

/// <summary>One armour contact of a shot as sent to the clients.</summary>
public struct ShotContactNet
{
    public ContactResult Result;
    public Vector3 HullPoint;
    public float Thickness;
    public float ImpactAngle;
    public float EffectiveArmor;
    public float Penetration;
}

/// <summary>A base's capture state in the team snapshot.</summary>
public struct BaseNet
{
    public byte Team;
    public float Points;
    public byte Capturers;
    public byte CapturingTeam;
    public bool Paused;
}
