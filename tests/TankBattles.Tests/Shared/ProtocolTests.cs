/*
 * Checks the wire formats end to end: battle chat helpers, each battle message written with
 * LiteNetLib's NetDataWriter and read back, NetMath's packing of positions and angles, and the
 * lobby's JSON DTOs. The Wire helper writes a message, checks its leading id byte, and hands the
 * reader on so that each message's static Read starts at its body. The snapshot check splits one
 * message into size-limited parts and joins the vehicles read from each part. Some values are
 * written under one enum name and read back under another, and the assertions fix those pairs.
 */
using System.Numerics;
using LiteNetLib.Utils;
using Newtonsoft.Json.Linq;
using TankBattles.Shared.Battle;
using TankBattles.Shared.Combat;
using TankBattles.Shared.Content;
using TankBattles.Shared.Economy;
using TankBattles.Shared.Protocol;
using Xunit;

namespace TankBattles.Tests.Shared;

/// <summary>Battle chat, the battle protocol and the lobby protocol (shared.md §6, jobs 16–18).</summary>
public class ProtocolTests
{
    /// <summary>Writes a message, checks its wire id, and hands the reader on past the id.</summary>
    static NetDataReader Wire(Action<NetDataWriter> write, BattleMsg id, out int length)
    {
        var w = new NetDataWriter();
        write(w);
        // The length is taken from the writer before reading, so callers can check a part against
        // its byte budget.
        length = w.Length;
        var r = new NetDataReader(w.CopyData());
        // The id byte is consumed here, so the Read methods get a reader already past it.
        Assert.Equal((byte)id, r.GetByte());
        return r;
    }

    // Job 16
    [Fact]
    public void BattleChat_SanitizeTextsCellsAndRateLimit()
    {
        // Edge whitespace is trimmed, runs of tabs and newlines become one space, and the bell
        // control character disappears.
        Assert.Equal("привет всем", BattleChat.Sanitize("  привет \t\n\u0007 всем  "));
        Assert.Equal("", BattleChat.Sanitize(null));
        Assert.Equal(BattleChat.MaxLength, BattleChat.Sanitize(new string('a', 500)).Length);
        // The surrogate pair between the letters is dropped entirely.
        Assert.Equal("ok", BattleChat.Sanitize("o\uD83D\uDE00k"));
        Assert.Equal(7, BattleChat.FunctionKeys.Length);
        // Each function key maps to non-empty text, while QuickCommand.None gives an empty string.
        Assert.All(BattleChat.FunctionKeys, k => Assert.NotEqual("", BattleChat.CommandText(k)));
        Assert.NotEqual(QuickCommand.Attack, QuickCommand.AttackTarget);
        Assert.NotEqual(BattleChat.CommandText(QuickCommand.Attack), BattleChat.CommandText(QuickCommand.AttackTarget));
        Assert.Equal("", BattleChat.CommandText(QuickCommand.None));

        // With a half-size of 500, the map is a 10 × 10 grid of 100 m cells. The cell index is row
        // × 10 + column, where the row counts down from the positive second coordinate. For (10,
        // 10), the row is (500 − 10) / 100, which is 4, and the column is (10 + 500) / 100, which
        // is 5, giving 45.
        Assert.Equal(0, BattleChat.CellAt(-500f, 500f, 500f));
        Assert.Equal(99, BattleChat.CellAt(499f, -499f, 500f));
        Assert.Equal(99, BattleChat.CellAt(9000f, -9000f, 500f));          // clamped to the border
        Assert.Equal(45, BattleChat.CellAt(10f, 10f, 500f));
        // The name is a row letter plus a column digit. Cell 45 is row E, column 6. In cell 99 the
        // tenth row letter is K and the tenth column prints as 0. Out-of-range cells give an empty
        // string.
        Assert.Equal("A1", BattleChat.CellName(0));
        Assert.Equal("E6", BattleChat.CellName(45));
        Assert.Equal("K0", BattleChat.CellName(99));
        Assert.Equal("", BattleChat.CellName(100));
        Assert.Equal("", BattleChat.CellName(ChatMsg.NoCell));

        var limiter = new ChatRateLimiter();
        // One sender gets four messages at time 0, and the fifth is refused.
        Assert.Equal(new[] { true, true, true, true, false },
            Enumerable.Range(0, 5).Select(_ => limiter.TryConsume(1, 0f)).ToArray());
        Assert.True(limiter.TryConsume(2, 0f));                             // per sender
        Assert.False(limiter.TryConsume(1, 1f));
        // Limits are kept per sender. At 1 s sender 1 is still refused, by 2.1 s one more message
        // is allowed, and a second is refused at 2.2 s.
        Assert.True(limiter.TryConsume(1, 2.1f));
        Assert.False(limiter.TryConsume(1, 2.2f));
    }

    // Job 17
    [Fact]
    public void BattleProtocol_EveryMessageRoundTrips_WithItsId()
    {
        var tree = VehicleTrees.Find("ussr:kv");
        var crew = new CrewSkills { Gunner = 90f };
        crew.Skills["repair"] = 50f;
        var player = new BattlePlayerInfo { AccountId = 7, Slot = 3, Nickname = "Иван", Team = 2, VehicleId = tree.VehicleId,
            Connected = true, MaxHp = 640, Setup = Kit.With(tree, new[] { "toolbox" }, new[] { "repairSmall" }), Crew = crew };
        // The half-size from PositionHalfSizeFor(500) is at least 516, leaving a margin around the
        // map.
        var welcome = new ServerWelcomeMsg { BattleId = "b1", MapId = "malinovka", Mode = BattleModes.Encounter, YourAccountId = 7,
            YourSlot = 3, ServerTick = 99, PositionHalfSize = NetMath.PositionHalfSizeFor(500f),
            Phase = new PhaseUpdateMsg { Phase = BattlePhase.Playing, TimeLeft = 300f, WinnerTeam = 0 },
            Players = new List<BattlePlayerInfo> { player } };
        var w1 = ServerWelcomeMsg.Read(Wire(welcome.Write, BattleMsg.ServerWelcome, out _));
        Assert.Equal(("b1", "malinovka", "encounter", 7L, (byte)3, 99u), (w1.BattleId, w1.MapId, w1.Mode, w1.YourAccountId, w1.YourSlot, w1.ServerTick));
        Assert.True(w1.PositionHalfSize >= 500f + 16f);
        Assert.Equal(BattlePhase.Playing, w1.Phase.Phase);
        var p1 = w1.Players[0];
        // Setups are compared by their string form, and the equipment array reads back padded to
        // three slots with nulls.
        Assert.Equal(player.Setup.ToString(), p1.Setup.ToString());
        Assert.Equal(new[] { "toolbox", null, null }, p1.Setup.Equipment);
        Assert.Equal((90f, 50f), (p1.Crew.Gunner, p1.Crew.Skill("repair")));
        // BuildDef rebuilds the vehicle from the transmitted setup and crew, so its reload matches
        // a direct build.
        Assert.Equal(VehicleConfig.Build(tree.VehicleId, player.Setup, crew).Gun.ReloadS, p1.BuildDef().Gun.ReloadS);
        // An unknown vehicle id builds the MS-1 instead.
        Assert.Equal("ussr:ms1", new BattlePlayerInfo { VehicleId = "nope" }.BuildDef().Id);

        var st = PlayerStatusMsg.Read(Wire(new PlayerStatusMsg { AccountId = 7, Connected = true }.Write, BattleMsg.PlayerStatus, out _));
        Assert.True(st.Connected && st.AccountId == 7);
        var ph = PhaseUpdateMsg.Read(Wire(new PhaseUpdateMsg { Phase = BattlePhase.Finished, TimeLeft = 1.5f, WinnerTeam = 2 }.Write, BattleMsg.PhaseUpdate, out _));
        // Finished is written and reads back as Ended.
        Assert.Equal((BattlePhase.Ended, 1.5f, (byte)2), (ph.Phase, ph.TimeLeft, ph.WinnerTeam));

        // a snapshot: own state, a base and the team's vehicles, read back through NetMath
        var combat = new VehicleCombatState(VehicleConfig.Build(tree.VehicleId, tree.Stock, null));
        // FixedRandom pins any random draw during the hit, so the resulting state is the same on
        // every run.
        combat.ApplyTrace(new TraceResult { HpDamage = 100.4f }, new FixedRandom(0.5f));
        var own = new VehicleNetState { Position = new Vector3(100.5f, 12.25f, -300.75f), Rotation = Quaternion.CreateFromYawPitchRoll(1f, 0.1f, -0.05f),
            Velocity = new Vector3(3f, -1f, 10f), AngularVelocity = new Vector3(0, 0.5f, 0), TurretYaw = 370f, GunPitch = -4.5f };
        // Twenty other vehicles with slots 4 to 23, each offset by i metres in X, are enough to
        // overflow one part.
        var others = Enumerable.Range(0, 20).Select(i => new SnapshotVehicle { Slot = (byte)(i + 4), Flags = SnapshotVehicleFlags.Spotted | SnapshotVehicleFlags.Tracked,
            State = own with { Position = own.Position + new Vector3(i, 0, 0) }, Status = VehicleStatusNet.From(combat) }).ToList();
        var snap = new SnapshotMsg { ServerTick = 500, PresentMask = SnapshotMsg.MaskOf(others), AckInputSeq = 41, HasOwn = true, Own = own,
            OwnStatus = VehicleStatusNet.From(combat), OwnCombat = OwnCombatNet.From(combat), Others = others,
            Bases = new List<BaseNet> { new BaseNet { Team = 1, Points = 42.5f, Capturers = 2, CapturingTeam = 2, Paused = true } } };
        // PlanParts returns the part count for a 400-byte budget, with first vehicles in part 0
        // and per vehicles in each later part.
        int parts = snap.PlanParts(400, out int first, out int per);
        Assert.Equal(2, parts);
        var got = new List<SnapshotVehicle>();
        for (int part = 0; part < parts; part++)
        {
            var r = Wire(w => snap.WritePart(w, part, parts, first, per, welcome.PositionHalfSize), BattleMsg.Snapshot, out int len);
            Assert.True(len <= 400);
            // Each part is read with a fresh list, so the test gathers the vehicles itself. Only
            // part 0 carries the own state, the ack, the status and the bases.
            var m = SnapshotMsg.Read(r, welcome.PositionHalfSize, new List<SnapshotVehicle>());
            Assert.Equal((byte)part, m.Part);
            Assert.Equal(part == 0, m.HasOwn);
            Assert.Equal(snap.PresentMask, m.PresentMask);
            got.AddRange(m.Others);
            if (part != 0) continue;
            Assert.Equal(41u, m.AckInputSeq);
            Assert.Equal(own.Position, m.Own.Position);
            Assert.Equal(own.Rotation, m.Own.Rotation);
            Assert.Equal(370f, m.Own.TurretYaw);
            // HP is sent rounded up, so 100.4 damage leaves a ceiling value.
            Assert.Equal(((ushort)Math.Ceiling(combat.Hp), (ushort)combat.MaxHp), (m.OwnStatus.Hp, m.OwnStatus.MaxHp));
            Assert.Equal(combat.Ammo.Select(a => (ushort)a), m.OwnCombat.Ammo);
            Assert.Equal(42.5f, m.Bases[0].Points);
            Assert.True(m.Bases[0].Paused);
        }
        Assert.Equal(others.Select(o => o.Slot), got.Select(o => o.Slot));
        var v = got[5];
        // Spotted | Tracked is written and reads back as Spotted | Detected.
        Assert.Equal(SnapshotVehicleFlags.Spotted | SnapshotVehicleFlags.Detected, v.Flags);
        Assert.Equal(others[5].Status.Hp, v.Status.Hp);
        // Remote positions are quantized, so only closeness within 0.02 m is checked.
        Assert.True(Vector3.Distance(others[5].State.Position, v.State.Position) < 0.02f);
        Assert.Equal(10f, v.State.TurretYaw, 2);                           // 370° wraps
        Assert.Equal(-4.5f, v.State.GunPitch, 2);
        // A 20-byte budget cannot hold even one part, so planning throws.
        Assert.Throws<ArgumentException>(() => snap.PlanParts(20, out _, out _));

        var shot = ShotFiredMsg.Read(Wire(new ShotFiredMsg { ShotId = 9, Shooter = 3, Muzzle = own.Position, Velocity = own.Velocity,
            Kind = ShellKind.APCR, CaliberMm = 76.2f }.Write, BattleMsg.ShotFired, out _));
        // APCR is written and reads back as Apcr.
        Assert.Equal((9u, ShellKind.Apcr, 76.2f, own.Velocity), (shot.ShotId, shot.Kind, shot.CaliberMm, shot.Velocity));
        var contact = new ShotContactNet { Result = ContactResult.Ricochet, HullPoint = Vector3.One, Thickness = 75, ImpactAngle = 80, EffectiveArmor = 300, Penetration = 110 };
        var end = ShotEndMsg.Read(Wire(new ShotEndMsg { ShotId = 9, Shooter = 3, Point = Vector3.UnitY, Target = 4, Outcome = ShotOutcome.Ricochet,
            HpDamage = 0, Contacts = Enumerable.Repeat(contact, 8).ToList() }.Write, BattleMsg.ShotEnded, out _));
        // Eight contacts are sent but only six are read back, and the last kept one still matches.
        Assert.Equal(6, end.Contacts.Count);                                // at most six contacts
        Assert.Equal(contact, end.Contacts[5]);
        Assert.Equal(ShotOutcome.Ricochet, end.Outcome);
        var dead = VehicleDestroyedMsg.Read(Wire(new VehicleDestroyedMsg { Slot = 4, Killer = VehicleDestroyedMsg.NoKiller, Reason = DestroyReason.AmmoRackExplosion }.Write,
            BattleMsg.VehicleDestroyed, out _));
        Assert.Equal(DestroyReason.AmmoRackExplosion, dead.Reason);

        var chat = ChatMsg.Read(Wire(new ChatMsg { Sender = 3, Channel = ChatChannel.Team, Kind = ChatKind.Quick, Command = QuickCommand.AttackTarget,
            Target = 5, Cell = 45, Value = 300, Text = "вперёд" }.Write, BattleMsg.Chat, out _));
        // A Quick message reads back with kind Command.
        Assert.Equal((ChatKind.Command, QuickCommand.AttackTarget, (byte)5, (byte)45, (ushort)300, "вперёд"), (chat.Kind, chat.Command, chat.Target, chat.Cell, chat.Value, chat.Text));
        Assert.True(ChatSendMsg.TryRead(Wire(new ChatSendMsg { Channel = ChatChannel.All, Kind = ChatKind.Text, Text = "gg" }.Write, BattleMsg.ChatSend, out _), out var send));
        Assert.Equal((ChatChannel.All, "gg"), (send.Channel, send.Text));
        // Two arbitrary bytes are not a valid send, so TryRead reports false instead of throwing.
        Assert.False(ChatSendMsg.TryRead(new NetDataReader(new byte[] { 1, 2 }), out _));

        // The commands are in descending Seq order, and the read list must keep that order and
        // every field.
        var cmds = new List<InputCommand> { new() { Seq = 12, Throttle = 1, Steer = -1, Flags = InputFlags.Fire | InputFlags.CruiseHalf, AimPoint = own.Position, Shell = 2 },
                                            new() { Seq = 11, Throttle = 0, Steer = 1, Flags = InputFlags.GunLocked } };
        var read = new List<InputCommand>();
        ClientInputMsg.Read(Wire(w => ClientInputMsg.Write(w, cmds), BattleMsg.ClientInput, out _), read);
        Assert.Equal(cmds, read);
        Assert.True(read[0].Fire && !read[0].GunLocked && read[1].GunLocked);

        // A connect request is written without a BattleMsg id byte, so it is read straight from
        // the start of the buffer.
        var connect = new NetDataWriter();
        new ConnectRequest { ProtocolVersion = 2, JoinToken = "t" }.Write(connect);
        Assert.True(ConnectRequest.TryRead(new NetDataReader(connect.CopyData()), out var req) && req.JoinToken == "t" && req.ProtocolVersion == 2);
        // A buffer holding some other leading string is rejected.
        var wrong = new NetDataWriter(); wrong.Put("Other/1");
        Assert.False(ConnectRequest.TryRead(new NetDataReader(wrong.CopyData()), out _));
    }

    [Fact]
    public void NetMath_PacksExactlyTheCountedBytes_WithinItsPrecision()
    {
        var state = new VehicleNetState { Position = new Vector3(-812.3f, 40.7f, 655.1f), Rotation = Quaternion.Normalize(new Quaternion(0.3f, -0.6f, 0.1f, -0.7f)),
            Velocity = new Vector3(70f, -3.3f, -12.5f), AngularVelocity = Vector3.UnitY, TurretYaw = -90f, GunPitch = 12.34f };
        const float h = 1016f;
        var w = new NetDataWriter();
        state.WriteFull(w);
        // WriteFull and WriteRemote each write exactly the byte count their size constant
        // declares.
        Assert.Equal(VehicleNetState.FullSize, w.Length);
        w.Reset();
        state.WriteRemote(w, h);
        Assert.Equal(VehicleNetState.RemoteSize, w.Length);
        var back = VehicleNetState.ReadRemote(new NetDataReader(w.CopyData()), h);
        // h / 32768 is one quantization step when ±h is spread over 65536 values. The factor 1.8
        // allows about one step on each of three axes, since √3 ≈ 1.73.
        Assert.InRange(Vector3.Distance(back.Position, state.Position), 0f, h / 32768f * 1.8f);
        // The absolute dot product is used because q and −q are the same rotation. The angle
        // 2·acos(dot) must stay under 0.01°.
        float dot = Math.Abs(Quaternion.Dot(back.Rotation, state.Rotation));
        Assert.True(2 * Math.Acos(Math.Min(1.0, dot)) * 180 / Math.PI < 0.01, $"{dot}");
        Assert.Equal(64f, back.Velocity.X, 1);                             // clamped to ±64 m/s
        Assert.Equal(-12.5f, back.Velocity.Z, 0);
        // Negative yaw is stored in [0, 360), so −90 reads back as 270.
        Assert.Equal(270f, back.TurretYaw, 2);
        Assert.Equal(12.34f, back.GunPitch, 2);

        w.Reset();
        NetMath.PutPosition56(w, new Vector3(5000f, -5000f, 0f), h);          // outside the range: clamped
        var edge = NetMath.GetPosition56(new NetDataReader(w.CopyData()), h);
        Assert.Equal(h, edge.X, 1);
        Assert.Equal(-h, edge.Y, 1);
        // From −720° to 720° in steps of 37.5°, every angle returns inside [0, 360) and equals its
        // value modulo 360 to one decimal.
        for (float deg = -720f; deg <= 720f; deg += 37.5f)
        {
            float a = NetMath.UShortToAngle(NetMath.AngleToUShort(deg));
            Assert.InRange(a, 0f, 359.999f);
            Assert.Equal(((deg % 360f) + 360f) % 360f, a, 1);
        }
        // An angle just below 360 rounds to the same value as 0.
        Assert.Equal(0, NetMath.AngleToUShort(359.999f));
    }

    // Job 18
    [Fact]
    public void LobbyProtocol_CamelCaseJsonStringEnumsAndRoundTrips()
    {
        var room = new RoomDto { Id = "r1", Name = "Танки", OwnerId = 5, MapId = "himmelsdorf", Mode = BattleModes.Assault, TeamSize = 7,
            State = RoomState.InBattle, Bots = true, BotSkill = 0.5f,
            Members = { new RoomMemberDto { AccountId = 5, Nickname = "Ivan", Team = 1, VehicleId = "ussr:kv", Ready = true } } };
        // Each lobby message is an envelope with camelCase "type" and "data", and enums are
        // written as camelCase strings.
        string json = Json.Serialize(LobbyMessage.Create("room", room));
        var o = JObject.Parse(json);
        Assert.Equal("room", (string)o["type"]);
        Assert.Equal("inBattle", (string)o["data"]["state"]);
        Assert.Equal("ussr:kv", (string)o["data"]["members"][0]["vehicleId"]);
        var back = Json.Deserialize<LobbyMessage>(json).DataAs<RoomDto>();
        Assert.Equal((room.Id, room.Name, room.Mode, room.TeamSize, room.State, room.BotSkill), (back.Id, back.Name, back.Mode, back.TeamSize, back.State, back.BotSkill));
        Assert.True(back.Members[0].Ready);
        // A message created without data leaves out the data field.
        Assert.DoesNotContain("data", Json.Serialize(LobbyMessage.Create("roomList")));   // nulls are left out

        // aliases read as the canonical value; numbers are accepted too
        Assert.Equal(RoomState.InBattle, Json.Deserialize<RoomSummaryDto>("{\"state\":\"inProgress\"}").State);
        // A numeric state is read as the enum value with that number.
        Assert.Equal(RoomState.Waiting, Json.Deserialize<RoomSummaryDto>("{\"state\":0}").State);
        var hangar = new HangarRequest { Action = "crew", Course = TrainingCourse.Intensive, Ammo = new[] { 1, 2 } };
        string hj = Json.Serialize(hangar);
        // Intensive is written as "gold" and read back as Gold, and "premium" reads as Credits.
        Assert.Contains("\"course\":\"gold\"", hj);
        Assert.Equal(TrainingCourse.Gold, Json.Deserialize<HangarRequest>(hj).Course);
        Assert.Equal(TrainingCourse.Credits, Json.Deserialize<HangarRequest>("{\"course\":\"premium\"}").Course);
        // A combination of role flags survives the round trip, and the nation is written in lower
        // case.
        var man = new TankmanDto { Nation = Nation.Germany, Role = CrewRoles.Commander | CrewRoles.Loader };
        var mj = JObject.Parse(Json.Serialize(man));
        Assert.Equal("germany", (string)mj["nation"]);
        Assert.Equal(man.Role, Json.Deserialize<TankmanDto>(mj.ToString()).Role);

        // the account with its vehicles, setups and camouflage dates
        var account = new AccountDto { Id = 1, Nickname = "Ivan", Credits = 1_000_000,
            Vehicles = { new OwnedVehicleDto { VehicleId = "ussr:kv", Setup = Kit.With(VehicleTrees.Find("ussr:kv"), new[] { "vents3" }),
                Camos = { ["summer"] = null, ["winter"] = new DateTime(2027, 1, 1, 0, 0, 0, DateTimeKind.Utc) } } },
            Depot = { ["ussr:gun:76_mm_zis_5"] = 2 } };
        var aj = Json.Serialize(LobbyMessage.Create("account", account));
        var a2 = Json.Deserialize<LobbyMessage>(aj).DataAs<AccountDto>();
        Assert.Equal(account.Vehicles[0].Setup.ToString(), a2.Vehicles[0].Setup.ToString());
        Assert.Equal("vents3", a2.Vehicles[0].Setup.Equipment[0]);
        Assert.Null(a2.Vehicles[0].Camos["summer"]);
        Assert.Equal(2027, a2.Vehicles[0].Camos["winter"].Value.Year);
        Assert.Equal(2, a2.Depot["ussr:gun:76_mm_zis_5"]);
        // Credits are written as a plain number.
        Assert.Contains("\"credits\":1000000", aj);

        // A nickname of "Tank_01" passes, but one that is too short, uses Cyrillic letters or ends
        // with a newline fails. A six-character password passes and a five-character one fails.
        Assert.True(AccountRules.IsValidNickname("Tank_01") && !AccountRules.IsValidNickname("ab") && !AccountRules.IsValidNickname("танк")
            && !AccountRules.IsValidNickname("Tank_01\n"));
        Assert.True(AccountRules.IsValidPassword("secret") && !AccountRules.IsValidPassword("12345"));
        // The assault mode lasts 600 seconds, and an unlisted mode name is not known.
        Assert.Equal(600, BattleModes.DurationSec(BattleModes.Assault));
        Assert.False(BattleModes.IsKnown("deathmatch"));
    }
}
