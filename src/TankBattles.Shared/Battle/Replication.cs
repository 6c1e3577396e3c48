namespace TankBattles.Shared.Battle;

using System;
using System.Collections.Generic;
using System.Numerics;
using LiteNetLib.Utils;
using TankBattles.Shared.Combat;
using TankBattles.Shared.Content;

/// <summary>Snapshot bandwidth rule (docs/BATTLE_FEATURES.md): a vehicle goes out every 2nd snapshot only when
/// nobody in the receiver's team is engaged with it.</summary>
public static class SnapshotRate
{
    /// <summary>Distance from the receiver's own vehicle that always counts as engaged.</summary>
    public const float FarDistance = 150f;
    /// <summary>Distance from the point the receiver is aiming at that always counts as engaged.</summary>
    public const float AimRadius = 30f;
    /// <summary>Vehicles that are not engaged go out every this many snapshots.</summary>
    public const int FarEveryNth = 2;

    /// <summary>Whether a remote vehicle goes into one team snapshot: always when engaged, otherwise on every
    /// <see cref="FarEveryNth"/>th snapshot, staggered by slot.</summary>
    public static bool Send(float distance, float aimDistance, bool fullRate, uint snapshotIndex, int slot)
        => fullRate || distance <= FarDistance || aimDistance <= AimRadius
           || (snapshotIndex + (uint)slot) % FarEveryNth == 0;
}

public struct ConnectRequest
{
    public int ProtocolVersion;   // client protocol version
    public string JoinToken;      // join reservation token

    public void Write(NetDataWriter w)
    {
        w.Put("TankBattles/1");
        w.Put(ProtocolVersion);
        w.Put(JoinToken ?? "");
    }

    public static bool TryRead(NetDataReader r, out ConnectRequest request)
    {
        request = default;
        if (!r.TryGetString(out var app) || app != "TankBattles/1") return false;
        if (!r.TryGetInt(out request.ProtocolVersion)) return false;
        if (!r.TryGetString(out request.JoinToken)) return false;
        return true;
    }
}

public struct BattlePlayerInfo
{
    public long AccountId;
    public byte Slot;
    public string? Nickname;
    public byte Team;            // BattleTeam
    public string? VehicleId;    // VehicleDef id (fallback when Setup is empty)
    public bool Connected;
    public VehicleSetup Setup;   // equipped setup: turret, gun, engine, chassis, radio, equipment, consumables, camo
    public CrewSkills Crew;      // crew skills of that player's vehicle
    /// <summary>Maximum HP of the vehicle as sent by the server.</summary>
    public ushort MaxHp;

    public void Write(NetDataWriter w)
    {
        w.Put(AccountId);
        w.Put(Slot);
        w.Put(Nickname ?? "");
        w.Put(Team);
        w.Put(VehicleId ?? "");
        w.Put(Connected);
        w.Put(MaxHp);
        var s = Setup ?? new VehicleSetup();
        w.Put(s.Turret ?? "");
        w.Put(s.Gun ?? "");
        w.Put(s.Engine ?? "");
        w.Put(s.Chassis ?? "");
        w.Put(s.Radio ?? "");
        for (int i = 0; i < 3; i++) w.Put(s.Equipment != null && i < s.Equipment.Length ? s.Equipment[i] ?? "" : "");
        for (int i = 0; i < 3; i++) w.Put(s.Consumables != null && i < s.Consumables.Length ? s.Consumables[i] ?? "" : "");
        w.Put(s.Camo ?? "");
        var c = Crew ?? CrewSkills.Nominal;
        w.Put(c.Commander);
        w.Put(c.Gunner);
        w.Put(c.Driver);
        w.Put(c.Radio);
        w.Put(c.Loader);
        var skills = c.Skills ?? new Dictionary<string, float>();
        w.Put((byte)Math.Min(255, skills.Count));
        foreach (var kv in skills)
        {
            w.Put(kv.Key);
            w.Put(kv.Value);
        }
    }

    private static string? NullIfEmpty(string? s) => string.IsNullOrEmpty(s) ? null : s;

    public static BattlePlayerInfo Read(NetDataReader r)
    {
        var p = new BattlePlayerInfo
        {
            AccountId = r.GetLong(),
            Slot = r.GetByte(),
            Nickname = r.GetString(),
            Team = r.GetByte(),
            VehicleId = r.GetString(),
            Connected = r.GetBool(),
            MaxHp = r.GetUShort(),
            Setup = new VehicleSetup { Turret = r.GetString(), Gun = r.GetString(), Engine = r.GetString(),
                                       Chassis = r.GetString(), Radio = r.GetString() },
        };
        p.Setup.Equipment = new string[3];
        for (int i = 0; i < 3; i++) p.Setup.Equipment[i] = NullIfEmpty(r.GetString());
        p.Setup.Consumables = new string[3];
        for (int i = 0; i < 3; i++) p.Setup.Consumables[i] = NullIfEmpty(r.GetString());
        p.Setup.Camo = NullIfEmpty(r.GetString());
        p.Crew = new CrewSkills { Commander = r.GetFloat(), Gunner = r.GetFloat(), Driver = r.GetFloat(),
                                  Radio = r.GetFloat(), Loader = r.GetFloat() };
        {
            int n = r.GetByte();
            for (int i = 0; i < n; i++) p.Crew.Skills[r.GetString()] = r.GetFloat();
        }
        return p;
    }

    /// <summary>Def for this player's vehicle: built from the setup and crew, falling back to the plain
    /// VehicleId and then to the first vehicle.</summary>
    public VehicleDef BuildDef() => VehicleConfig.Build(VehicleId, Setup, Crew)
                                    ?? VehicleData.Find(VehicleId) ?? VehicleData.All[0];
}

/// <summary>Match-phase transition message.</summary>
public struct PhaseUpdateMsg
{
    public BattlePhase Phase;
    public float TimeLeft;
    public byte WinnerTeam;

    public void Write(NetDataWriter w)
    {
        w.Put((byte)BattleMsg.PhaseUpdate);
        WriteBody(w);
    }

    public void WriteBody(NetDataWriter w)
    {
        w.Put((byte)Phase);
        w.Put(TimeLeft);
        w.Put(WinnerTeam);
    }

    public static PhaseUpdateMsg Read(NetDataReader r) => new()
    {
        Phase = (BattlePhase)r.GetByte(),
        TimeLeft = r.GetFloat(),
        WinnerTeam = r.GetByte(),
    };
}

public struct ServerWelcomeMsg
{
    public string BattleId;
    public string MapId;
    public string Mode;
    public long YourAccountId;
    public byte YourSlot;
    public uint ServerTick;
    public float PositionHalfSize;
    public PhaseUpdateMsg Phase;   // current match phase
    public List<BattlePlayerInfo> Players;

    public void Write(NetDataWriter w)
    {
        w.Put((byte)BattleMsg.ServerWelcome);
        w.Put(BattleId ?? "");
        w.Put(MapId ?? "");
        w.Put(Mode ?? "");
        w.Put(YourAccountId);
        w.Put(YourSlot);
        w.Put(ServerTick);
        w.Put(PositionHalfSize);
        Phase.WriteBody(w);
        w.Put((ushort)Players.Count);
        foreach (var p in Players) p.Write(w);
    }

    public static ServerWelcomeMsg Read(NetDataReader r)
    {
        var m = new ServerWelcomeMsg
        {
            BattleId = r.GetString(),  MapId = r.GetString(),   Mode = r.GetString(),
            YourAccountId = r.GetLong(), YourSlot = r.GetByte(), ServerTick = r.GetUInt(),
            PositionHalfSize = r.GetFloat(),
            Phase = PhaseUpdateMsg.Read(r),
        };
        int n = r.GetUShort();
        m.Players = new List<BattlePlayerInfo>(n);
        for (int i = 0; i < n; i++) m.Players.Add(BattlePlayerInfo.Read(r));
        return m;
    }
}

/// <summary>Connection state of one player.</summary>
public struct PlayerStatusMsg
{
    public long AccountId;
    public bool Connected;

    public void Write(NetDataWriter w)
    {
        w.Put((byte)BattleMsg.PlayerStatus);
        w.Put(AccountId);
        w.Put(Connected);
    }

    public static PlayerStatusMsg Read(NetDataReader r) => new()
    {
        AccountId = r.GetLong(),
        Connected = r.GetBool(),
    };
}

/// <summary>Client input command: drive, aim and fire.</summary>
public struct InputCommand
{
    public uint Seq;          // per-client monotonic
    public sbyte Throttle;    // -1, 0, 1
    public sbyte Steer;       // -1, 0, 1
    public InputFlags Flags;
    public Vector3 AimPoint;  // world-space aim target
    public byte Shell;        // index of the selected shell

    public bool GunLocked => (Flags & InputFlags.GunLocked) != 0;
    public bool Fire => (Flags & InputFlags.Fire) != 0;
}

public static class ClientInputMsg
{
    /// <summary>Client packet: type, the newest seq (0 when there are no commands), the command count, then
    /// the commands newest-first.</summary>
    public static void Write(NetDataWriter w, IReadOnlyList<InputCommand> newestFirst)
    {
        w.Put((byte)BattleMsg.ClientInput);
        int count = Math.Min(newestFirst.Count, 255);
        w.Put(count == 0 ? 0u : newestFirst[0].Seq);
        w.Put((byte)count);
        for (int i = 0; i < count; i++)
        {
            var c = newestFirst[i];
            w.Put(c.Throttle);
            w.Put(c.Steer);
            w.Put((byte)c.Flags);
            w.Put(c.Shell);
            NetMath.Put(w, c.AimPoint);
        }
    }

    /// <summary>Fills <paramref name="into"/> with the packet's commands, newest first.</summary>
    public static void Read(NetDataReader r, List<InputCommand> into)
    {
        into.Clear();
        uint newest = r.GetUInt();
        int count = r.GetByte();
        for (int i = 0; i < count; i++)
            into.Add(new InputCommand
            {
                Seq = newest - (uint)i,
                Throttle = (sbyte)Math.Sign(r.GetSByte()),
                Steer = (sbyte)Math.Sign(r.GetSByte()),
                Flags = (InputFlags)r.GetByte(),
                Shell = r.GetByte(),
                AimPoint = NetMath.GetVector3(r),
            });
    }
}

/// <summary>Authoritative simulation state of one vehicle as carried by a snapshot.</summary>
public struct VehicleNetState
{
    public Vector3 Position;
    public Quaternion Rotation;
    public Vector3 Velocity;
    public Vector3 AngularVelocity;
    public float TurretYaw;
    public float GunPitch;

    /// <summary>Own vehicle: full precision.</summary>
    public const int FullSize = 12 * 3 + 16 + 8;
    /// <summary>A remote vehicle compressed for snapshots: position 56 bits, rotation 48 bits, velocity 32 bits,
    /// turret yaw u16, gun pitch i16 in 1/100 steps — 21 bytes instead of 60.</summary>
    public const int RemoteSize = 7 + 6 + 4 + 2 + 2;

    public void WriteFull(NetDataWriter w)
    {
        NetMath.Put(w, Position);
        NetMath.Put(w, Rotation);
        NetMath.Put(w, Velocity);
        NetMath.Put(w, AngularVelocity);
        w.Put(TurretYaw);
        w.Put(GunPitch);
    }

    public static VehicleNetState ReadFull(NetDataReader r) => new()
    {
        Position = NetMath.GetVector3(r),
        Rotation = NetMath.GetQuaternion(r),
        Velocity = NetMath.GetVector3(r),
        AngularVelocity = NetMath.GetVector3(r),
        TurretYaw = r.GetFloat(),
        GunPitch = r.GetFloat(),
    };

    public void WriteRemote(NetDataWriter w, float positionHalfSize)
    {
        NetMath.PutPosition56(w, Position, positionHalfSize);
        NetMath.PutRotation48(w, Rotation);
        NetMath.PutVelocity32(w, Velocity);
        w.Put(NetMath.AngleToUShort(TurretYaw));
        w.Put((short)Math.Max(short.MinValue, Math.Min(short.MaxValue, Math.Round(GunPitch * 100f))));
    }

    public static VehicleNetState ReadRemote(NetDataReader r, float positionHalfSize) => new()
    {
        Position = NetMath.GetPosition56(r, positionHalfSize),
        Rotation = NetMath.GetRotation48(r),
        Velocity = NetMath.GetVelocity32(r),
        TurretYaw = NetMath.UShortToAngle(r.GetUShort()),
        GunPitch = r.GetShort() / 100f,
    };
}

/// <summary>A vehicle state inside a player's team snapshot (own vehicle excluded).</summary>
public struct SnapshotVehicle
{
    public byte Slot;
    /// <summary>Flags of this vehicle (<see cref="SnapshotVehicleFlags"/>), two bits on the wire.</summary>
    public SnapshotVehicleFlags Flags;
    public VehicleNetState State;
    /// <summary>Hull HP and status flags of the vehicle.</summary>
    public VehicleStatusNet Status;

    /// <summary>One vehicle: slot+flags byte, 2-byte status, then <see cref="VehicleNetState.RemoteSize"/>.
    /// The flags ride the slot byte's spare top bits.</summary>
    public const int Size = 1 + 2 + VehicleNetState.RemoteSize;
    public const int MaxSlots = 32;
    private const int HpBits = 13;   // 13 bits → 8191 HP max
    private const int HpMax = (1 << HpBits) - 1;

    public void Write(NetDataWriter w, float positionHalfSize)
    {
        w.Put((byte)((Slot & (MaxSlots - 1)) | (((byte)Flags & 0b11) << 5)));
        // Hull HP rides in 13 bits, plus 3 bits of VehicleStatusFlags above it.
        w.Put((ushort)(Math.Min((int)Status.Hp, HpMax) | (((byte)Status.Flags & 0b111) << HpBits)));
        State.WriteRemote(w, positionHalfSize);
    }

    public static SnapshotVehicle Read(NetDataReader r, float positionHalfSize)
    {
        byte slotFlags = r.GetByte();
        ushort status = r.GetUShort();
        return new SnapshotVehicle
        {
            Slot = (byte)(slotFlags & (MaxSlots - 1)),
            Flags = (SnapshotVehicleFlags)((slotFlags >> 5) & 0b11),
            Status = new VehicleStatusNet { Hp = (ushort)(status & HpMax), Flags = (VehicleStatusFlags)(status >> HpBits) },
            State = VehicleNetState.ReadRemote(r, positionHalfSize),
        };
    }
}

/// <summary>Team state replication: a team snapshot is cut into at most <see cref="MaxParts"/> datagrams; the
/// receiver's own state and the team's bases travel in part 0, the other vehicles are sliced over the parts.</summary>
public struct SnapshotMsg
{
    /// <summary>The part count travels in 4 bits, so one team snapshot is at most this many datagrams.</summary>
    public const int MaxParts = 15;
    /// <summary>Fixed bytes of every part: type, tick, part byte, present mask, flags and the vehicle count.</summary>
    public const int PartHeaderSize = 4 + 1 + 1 + 4 + 1 + 1;
    private const byte FlagOwn = 0b01;
    private const byte FlagBases = 0b10;
    private const int BaseSize = 1 + 4 + 1 + 1 + 1;   // team, points, capturers, capturing team, paused
    public uint ServerTick;
    public byte Part;               // 0-based part index
    public byte PartCount;          // parts of this tick's team snapshot (1-15)
    public uint PresentMask;        // slot bits of every vehicle carried by any part of the snapshot
    public uint AckInputSeq;        // last input seq processed for the receiving player
    public bool HasOwn;             // own vehicle state travels in part 0 only
    public VehicleNetState Own;
    public VehicleStatusNet OwnStatus;
    public OwnCombatNet OwnCombat;
    public List<SnapshotVehicle> Others;  // this part's slice (every team vehicle but the receiver's own)
    public bool HasBases;           // the bases travel in part 0 only
    public List<BaseNet> Bases;     // this team's points (part 0 only)

    /// <summary>Part-0-only block: the owner's state plus the team's points.</summary>
    public int HeadExtraSize => (HasOwn ? 4 + VehicleNetState.FullSize + VehicleStatusNet.Size + OwnCombat.Size : 0)
                                + 1 + (Bases?.Count ?? 0) * BaseSize;

    /// <summary>Plans the part count, and how many of <see cref="Others"/> part 0 leaves room for so the owner's
    /// state and the bases are not pushed out of their own part; the rest is sliced evenly over the rest.
    /// Throws when one datagram cannot carry a vehicle or the snapshot needs too many parts.</summary>
    public int PlanParts(int maxPacketBytes, out int firstCount, out int perPart)
    {
        int total = Others?.Count ?? 0;
        firstCount = Math.Max(0, (maxPacketBytes - PartHeaderSize - HeadExtraSize) / SnapshotVehicle.Size);
        perPart = (maxPacketBytes - PartHeaderSize) / SnapshotVehicle.Size;
        if (perPart <= 0) throw new ArgumentException($"snapshot part limit {maxPacketBytes} B is too small");
        if (total <= firstCount)
        {
            firstCount = total;
            return 1;
        }
        int parts = 1 + (total - firstCount + perPart - 1) / perPart;
        if (parts > MaxParts) throw new ArgumentException($"snapshot needs {parts} parts at {maxPacketBytes} B");
        return parts;
    }

    /// <summary>The slot bitmask of a vehicle list: one bit per slot.</summary>
    public static uint MaskOf(List<SnapshotVehicle> others)
    {
        uint mask = 0;
        if (others != null) foreach (var v in others) mask |= 1u << (v.Slot & (SnapshotVehicle.MaxSlots - 1));
        return mask;
    }

    /// <summary>Writes part <paramref name="part"/> of the snapshot.</summary>
    public void WritePart(NetDataWriter w, int part, int partCount, int firstCount, int perPart, float positionHalfSize)
    {
        bool first = part == 0;
        w.Put((byte)BattleMsg.Snapshot);
        w.Put(ServerTick);
        w.Put((byte)((part << 4) | partCount));
        w.Put(PresentMask);
        int n = first && Bases != null ? Bases.Count : 0;
        w.Put((byte)((first && HasOwn ? FlagOwn : 0) | (first ? FlagBases : 0)));
        if (first && HasOwn)
        {
            w.Put(AckInputSeq);
            Own.WriteFull(w);
            OwnStatus.Write(w);
            OwnCombat.Write(w);
        }
        if (first)
        {
            w.Put((byte)n);
            for (int i = 0; i < n; i++)
            {
                w.Put(Bases[i].Team);
                w.Put(Bases[i].Points);
                w.Put(Bases[i].Capturers);
                w.Put(Bases[i].CapturingTeam);
                w.Put(Bases[i].Paused);
            }
        }
        int start = first ? 0 : firstCount + (part - 1) * perPart;
        int count = Math.Max(0, Math.Min(first ? firstCount : perPart, (Others?.Count ?? 0) - start));
        w.Put((byte)count);
        for (int i = 0; i < count; i++) Others[start + i].Write(w, positionHalfSize);
    }

    /// <summary><paramref name="othersBuffer"/> is cleared and filled in place, so the receive side can reuse the
    /// same list every frame without per-snapshot allocations.</summary>
    public static SnapshotMsg Read(NetDataReader r, float positionHalfSize, List<SnapshotVehicle> othersBuffer,
                                   List<BaseNet>? basesBuffer = null)
    {
        var m = new SnapshotMsg
        {
            ServerTick = r.GetUInt(),
            Others = othersBuffer,
            Bases = basesBuffer ?? new List<BaseNet>(),
        };
        byte part = r.GetByte();
        m.Part = (byte)(part >> 4);
        m.PartCount = (byte)(part & 0x0F);
        m.PresentMask = r.GetUInt();
        byte flags = r.GetByte();
        m.HasOwn = (flags & FlagOwn) != 0;
        m.HasBases = (flags & FlagBases) != 0;
        if (m.HasOwn)
        {
            m.AckInputSeq = r.GetUInt();
            m.Own = VehicleNetState.ReadFull(r);
            m.OwnStatus = VehicleStatusNet.Read(r);
            m.OwnCombat = OwnCombatNet.Read(r);
        }
        m.Bases.Clear();
        if (m.HasBases)
        {
            int nb = r.GetByte();
            for (int i = 0; i < nb; i++)
                m.Bases.Add(new BaseNet
                {
                    Team = r.GetByte(),
                    Points = r.GetFloat(),
                    Capturers = r.GetByte(),
                    CapturingTeam = r.GetByte(),
                    Paused = r.GetBool(),
                });
        }
        othersBuffer.Clear();
        int n = r.GetByte();
        for (int i = 0; i < n; i++) othersBuffer.Add(SnapshotVehicle.Read(r, positionHalfSize));
        return m;
    }
}

/// <summary>Compact vehicle status. 10 bytes.</summary>
public struct VehicleStatusNet
{
    public ushort Hp;
    public ushort MaxHp;
    public VehicleStatusFlags Flags;
    /// <summary>2-bit ModuleCondition per module, index i in bits [2i .. 2i+1] (16 modules max = 32 bits).</summary>
    public uint Modules;
    /// <summary>Bit i set = crew member i knocked out (8 max).</summary>
    public byte CrewKnockedOut;

    public const int Size = 2 + 2 + 1 + 4 + 1;

    public bool Destroyed => (Flags & VehicleStatusFlags.Destroyed) != 0;
    public bool OnFire => (Flags & VehicleStatusFlags.OnFire) != 0;
    public ModuleCondition Module(int index) => (ModuleCondition)((Modules >> (index * 2)) & 0b11);

    public void Write(NetDataWriter w)
    {
        w.Put(Hp);
        w.Put(MaxHp);
        w.Put((byte)Flags);
        w.Put(Modules);
        w.Put(CrewKnockedOut);
    }

    public static VehicleStatusNet Read(NetDataReader r) => new()
    {
        Hp = r.GetUShort(),
        MaxHp = r.GetUShort(),
        Flags = (VehicleStatusFlags)r.GetByte(),
        Modules = r.GetUInt(),
        CrewKnockedOut = r.GetByte(),
    };

    /// <summary>Status of a vehicle from its combat state: HP and maximum HP rounded up, the status flags, the
    /// module conditions and the knocked-out crew.</summary>
    public static VehicleStatusNet From(VehicleCombatState s)
    {
        uint modules = 0;
        for (int i = 0; i < s.Modules.Length && i < 16; i++)
            modules |= (uint)s.Modules[i].Condition << (i * 2);
        byte crew = 0;
        for (int i = 0; i < s.Crew.Length && i < 8; i++)
            if (s.Crew[i].KnockedOut) crew |= (byte)(1 << i);
        var flags = VehicleStatusFlags.None;
        if (s.IsDestroyed) flags |= VehicleStatusFlags.Destroyed;
        if (s.OnFire) flags |= VehicleStatusFlags.OnFire;
        if (s.AmmoRackExploded) flags |= VehicleStatusFlags.AmmoRackExploded;
        return new VehicleStatusNet
        {
            Hp = (ushort)Math.Ceiling(Math.Max(0f, s.Hp)),
            MaxHp = (ushort)Math.Ceiling(s.MaxHp),
            Flags = flags,
            Modules = modules,
            CrewKnockedOut = crew,
        };
    }
}

/// <summary>Own-vehicle combat state carried by the snapshot.</summary>
public struct OwnCombatNet
{
    public sbyte LoadedShell;
    public byte SelectedShell;
    public float ReloadLeft;
    public float ReloadTotal;
    public ushort[] Ammo;
    public float AimFactor;
    public float AimMultFactor;
    public float AimTimeFactor;
    public float EnginePowerFactor;
    public float HullTraverseFactor;
    public float TurretTraverseFactor;
    public bool Immobilized;
    public bool TurretJammed;
    public bool CanFire;
    public byte ConsumablesUsed;
    public bool Spotted;
    public byte ExpertTarget;          // 255 = none
    public ushort ExpertModules;

    public void Write(NetDataWriter w)
    {
        w.Put(LoadedShell);
        w.Put(SelectedShell);
        w.Put(ReloadLeft);
        w.Put(ReloadTotal);
        int n = Ammo?.Length ?? 0;
        w.Put((byte)n);
        for (int i = 0; i < n; i++) w.Put(Ammo[i]);
        w.Put(AimFactor);
        w.Put(AimMultFactor);
        w.Put(AimTimeFactor);
        w.Put(EnginePowerFactor);
        w.Put(HullTraverseFactor);
        w.Put(TurretTraverseFactor);
        byte flags = 0;
        if (Immobilized) flags |= 0b0001;
        if (TurretJammed) flags |= 0b0010;
        if (CanFire) flags |= 0b0100;
        if (Spotted) flags |= 0b1000;
        w.Put(flags);
        w.Put(ConsumablesUsed);
        w.Put(ExpertTarget);
        w.Put(ExpertModules);
    }

    public int Size => 1 + 1 + 4 + 4 + 1 + 2 * (Ammo?.Length ?? 0) + 4 * 6 + 1 + 1 + 1 + 2;

    public static OwnCombatNet Read(NetDataReader r)
    {
        var o = new OwnCombatNet
        {
            LoadedShell = r.GetSByte(),
            SelectedShell = r.GetByte(),
            ReloadLeft = r.GetFloat(),
            ReloadTotal = r.GetFloat(),
        };
        int n = r.GetByte();
        o.Ammo = new ushort[n];
        for (int i = 0; i < n; i++) o.Ammo[i] = r.GetUShort();
        o.AimFactor = r.GetFloat();
        o.AimMultFactor = r.GetFloat();
        o.AimTimeFactor = r.GetFloat();
        o.EnginePowerFactor = r.GetFloat();
        o.HullTraverseFactor = r.GetFloat();
        o.TurretTraverseFactor = r.GetFloat();
        byte flags = r.GetByte();
        o.Immobilized = (flags & 0b0001) != 0;
        o.TurretJammed = (flags & 0b0010) != 0;
        o.CanFire = (flags & 0b0100) != 0;
        o.Spotted = (flags & 0b1000) != 0;
        o.ConsumablesUsed = r.GetByte();
        o.ExpertTarget = r.GetByte();
        o.ExpertModules = r.GetUShort();
        return o;
    }

    public static OwnCombatNet From(VehicleCombatState s) => new()
    {
        LoadedShell = (sbyte)s.LoadedShell,
        SelectedShell = (byte)s.SelectedShell,
        ReloadLeft = s.ReloadLeft,
        ReloadTotal = s.ReloadTotal,
        Ammo = Array.ConvertAll(s.Ammo, a => (ushort)Math.Max(0, a)),
        AimFactor = s.Aiming.Factor,
        AimMultFactor = s.Aiming.MultFactor,
        AimTimeFactor = s.Aiming.AimTimeFactor,
        EnginePowerFactor = s.EnginePowerFactor,
        HullTraverseFactor = s.HullTraverseFactor,
        TurretTraverseFactor = s.TurretTraverseFactor,
        Immobilized = s.Immobilized,
        TurretJammed = s.TurretJammed,
        CanFire = s.CanFire,
        ConsumablesUsed = s.ConsumablesUsedMask,
        ExpertTarget = 255,
    };
}

public struct ShotFiredMsg
{
    public uint ShotId;
    public byte Shooter;
    public Vector3 Muzzle;
    public Vector3 Velocity;
    public ShellKind Kind;
    public float CaliberMm;

    public void Write(NetDataWriter w)
    {
        w.Put((byte)BattleMsg.ShotFired);
        w.Put(ShotId);
        w.Put(Shooter);
        NetMath.Put(w, Muzzle);
        NetMath.Put(w, Velocity);
        w.Put((byte)Kind);
        w.Put(CaliberMm);
    }

    public static ShotFiredMsg Read(NetDataReader r) => new()
    {
        ShotId = r.GetUInt(),
        Shooter = r.GetByte(),
        Muzzle = NetMath.GetVector3(r),
        Velocity = NetMath.GetVector3(r),
        Kind = (ShellKind)r.GetByte(),
        CaliberMm = r.GetFloat(),
    };
}

public struct ShotEndMsg
{
    public const byte NoTarget = 255;   // "obstruction, no vehicle"

    public uint ShotId;
    public byte Shooter;
    public Vector3 Point;
    public byte Target;             // slot, or NoTarget
    public ShotOutcome Outcome;
    public bool Exploded;
    public ushort HpDamage; // HP damage dealt to the target
    public List<ShotContactNet> Contacts; // the shot's armour contacts, in order

    public void Write(NetDataWriter w)
    {
        w.Put((byte)BattleMsg.ShotEnded);
        w.Put(ShotId);
        w.Put(Shooter);
        NetMath.Put(w, Point);
        w.Put(Target);
        w.Put((byte)Outcome);
        w.Put(Exploded);
        w.Put(HpDamage);
        int n = Math.Min(Contacts?.Count ?? 0, 6);
        w.Put((byte)n);
        for (int i = 0; i < n; i++)
        {
            var c = Contacts[i];
            w.Put((byte)c.Result);
            NetMath.Put(w, c.HullPoint);
            w.Put(c.Thickness);
            w.Put(c.ImpactAngle);
            w.Put(c.EffectiveArmor);
            w.Put(c.Penetration);
        }
    }

    public static ShotEndMsg Read(NetDataReader r) => new()
    {
        ShotId = r.GetUInt(),
        Shooter = r.GetByte(),
        Point = NetMath.GetVector3(r),
        Target = r.GetByte(),
        Outcome = (ShotOutcome)r.GetByte(),
        Exploded = r.GetBool(),
        HpDamage = r.GetUShort(),
        Contacts = ReadContacts(r),
    };

    private static List<ShotContactNet> ReadContacts(NetDataReader r)
    {
        int n = r.GetByte();
        var list = new List<ShotContactNet>();
        for (int i = 0; i < n; i++)
        {
            var c = new ShotContactNet
            {
                Result = (ContactResult)r.GetByte(),
                HullPoint = NetMath.GetVector3(r),
                Thickness = r.GetFloat(),
                ImpactAngle = r.GetFloat(),
                EffectiveArmor = r.GetFloat(),
                Penetration = r.GetFloat(),
            };
            list.Add(c);
        }
        return list;
    }
}

public struct VehicleDestroyedMsg
{
    public const byte NoKiller = 255;   // no killer

    public byte Slot;
    public byte Killer;
    public DestroyReason Reason;

    public void Write(NetDataWriter w)
    {
        w.Put((byte)BattleMsg.VehicleDestroyed);
        w.Put(Slot);
        w.Put(Killer);
        w.Put((byte)Reason);
    }

    public static VehicleDestroyedMsg Read(NetDataReader r) => new()
    {
        Slot = r.GetByte(),
        Killer = r.GetByte(),
        Reason = (DestroyReason)r.GetByte(),
    };
}
