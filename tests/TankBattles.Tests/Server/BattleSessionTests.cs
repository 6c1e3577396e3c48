/*
 * Exercises BattleSession directly and over loopback UDP: bot battles played to a result,
 * admission of clients by join token and protocol, reconnects, game modes, shooting, module crits,
 * spotting, base capture, scripted dev damage, bot consumables and chat routing. Headless tests
 * step the session with TestBattle.TickUntil. Networked tests connect TestClients through Loopback
 * and decode the stored messages with the protocol's Read methods. Place teleports vehicles onto
 * the ground, and some tests call it on every tick to hold a scene still. The tests share the one
 * physics scene, so they run in the serialized Battles collection.
 */
using LiteNetLib;
using TankBattles.Server;
using TankBattles.Shared.Battle;
using TankBattles.Shared.Combat;
using TankBattles.Shared.Content;
using TankBattles.Simulation;
using TankBattles.Simulation.Maps;
using UnityEngine;
using Xunit;
using static TankBattles.Tests.Server.TestBattle;

namespace TankBattles.Tests.Server;

[Collection(BattleCollection.Name)]
public sealed class BattleSessionTests
{
    [Theory]
    [InlineData("polygon", 60, true)]      // the Polygon's teams meet within a minute
    [InlineData("himmelsdorf", 20, false)]
    public void BotBattle_PlaysToAResult(string mapId, int durationSec, bool meet)
    {
        // Three bots per team; the bots' own play must end the battle by timeout, destruction or
        // capture.
        using var battle = new TestBattle(Roster(mapId, durationSec, Bot(-1, 1), Bot(-2, 1), Bot(-3, 1), Bot(-4, 2), Bot(-5, 2), Bot(-6, 2)));
        var spawns = battle.Session.Combatants.Select(c => c.Vehicle.State.Position).ToArray();
        float driven = 0f;

        // The budget is 50 ticks per second of battle plus 5 s of slack, e.g. 60 s on the Polygon
        // gives 50 × 65 = 3250 ticks. Each tick records the farthest any vehicle has moved from
        // its spawn.
        Assert.True(battle.TickUntil(() => battle.Session.Phase == BattlePhase.Finished, 50 * (durationSec + 5), () =>
        {
            foreach (var c in battle.Session.Combatants)
                driven = Math.Max(driven, Vector3.Distance(c.Vehicle.State.Position, spawns[c.Slot]));
        }));

        var result = battle.Session.Result;
        Assert.Equal("test-" + mapId, result.BattleId);
        Assert.Contains(result.Reason, new[] { "timeout", "destroyed", "captured" });
        Assert.Equal(new long[] { -6, -5, -4, -3, -2, -1 }, result.Players.Select(p => p.AccountId).OrderBy(id => id));
        Assert.True(driven > 10f, $"the bots drove {driven} m");
        // Only the Polygon case is required to produce hits; the 20 s Himmelsdorf battle only has
        // to move and finish.
        if (meet) Assert.Contains(result.Players, p => p.Hits > 0);
    }

    [Fact]
    public void HumanSlot_OverLoopback_GetsWelcomeAndSnapshots()
    {
        using var battle = new TestBattle(Roster("polygon", 60, Human(7, 1), Bot(-1, 2)));
        using var net = new Loopback(battle);
        var client = net.Connect("token-7");

        Assert.True(net.RunUntil(() => client.Of(BattleMsg.ServerWelcome).Any()));
        var welcome = ServerWelcomeMsg.Read(client.Of(BattleMsg.ServerWelcome).First());
        Assert.Equal(7, welcome.YourAccountId);
        // The lone human is the first roster entry, so it holds slot 0.
        Assert.Equal(0, welcome.YourSlot);
        Assert.Equal(2, welcome.Players.Count);
        Assert.Contains(client.Of(BattleMsg.PlayerStatus), r => PlayerStatusMsg.Read(r) is { AccountId: 7, Connected: true });

        // full throttle once the battle is on; the snapshots ack the inputs and show the tank moving
        var start = battle.Slot(0).Vehicle.State.Position;
        // Commands are kept newest first, and each packet carries the three newest.
        var sent = new List<InputCommand>();
        uint seq = 0;
        SnapshotMsg last = default;
        Assert.True(net.RunUntil(() =>
        {
            // Snapshots are decoded with the welcome's PositionHalfSize, and only the newest is
            // kept. Snapshot messages are removed on each pass, so the next pass reads only new
            // ones.
            foreach (var r in client.Of(BattleMsg.Snapshot)) last = SnapshotMsg.Read(r, welcome.PositionHalfSize, new List<SnapshotVehicle>());
            client.Messages.RemoveAll(m => m[0] == (byte)BattleMsg.Snapshot);
            // Success needs the own vehicle in the snapshot, at least one acknowledged input and a
            // move of over 3 m from the start.
            return last.HasOwn && last.AckInputSeq > 0 && Vector3.Distance(last.Own.Position.ToUnity(), start) > 3f;
        }, 15, () =>
        {
            // Throttle stays 0 until the session reaches Playing; only then is full forward sent.
            sbyte throttle = battle.Session.Phase == BattlePhase.Playing ? (sbyte)1 : (sbyte)0;
            // The aim point is 100 m ahead along +z and 2 m up, so the turret has a fixed target
            // while driving.
            sent.Insert(0, new InputCommand { Seq = ++seq, Throttle = throttle, AimPoint = (start + new Vector3(0f, 2f, 100f)).ToNumerics() });
            client.Send(w => ClientInputMsg.Write(w, sent.Take(3).ToList()));
        }));
    }

    [Fact]
    public void WrongTokenOrProtocol_IsRejected()
    {
        using var battle = new TestBattle(Roster("polygon", 60, Human(7, 1), Human(9, 2)));
        using var net = new Loopback(battle);
        // token-8 is on no roster slot, and token-7 is valid but comes with protocol 4.
        var stranger = net.Connect("token-8");
        var oldClient = net.Connect("token-7", protocol: 4);

        Assert.True(net.RunUntil(() => stranger.Disconnected != null && oldClient.Disconnected != null));
        Assert.Equal(DisconnectReason.ConnectionRejected, stranger.Disconnected);
        Assert.Equal(DisconnectReason.ConnectionRejected, oldClient.Disconnected);
        // With no client admitted, the battle never leaves Loading.
        Assert.Equal(BattlePhase.Loading, battle.Session.Phase);
    }

    [Fact]
    public void Reconnect_WithTheSameToken_TakesOverTheSlot()
    {
        using var battle = new TestBattle(Roster("polygon", 60, Human(7, 1), Human(9, 2)));
        using var net = new Loopback(battle);
        var first = net.Connect("token-7");
        Assert.True(net.RunUntil(() => first.Of(BattleMsg.ServerWelcome).Any()));

        var second = net.Connect("token-7");
        // Connecting again with the same token disconnects the first client and welcomes the
        // second into the same slot 0.
        Assert.True(net.RunUntil(() => second.Of(BattleMsg.ServerWelcome).Any() && first.Disconnected != null));
        Assert.Equal(0, ServerWelcomeMsg.Read(second.Of(BattleMsg.ServerWelcome).First()).YourSlot);
        // Running 0.3 s more checks that the new connection is not dropped afterwards.
        net.RunUntil(() => false, 0.3);
        Assert.Null(second.Disconnected);
    }

    [Theory]
    [InlineData("assault", 1, 1)]
    [InlineData("encounter", 1, 0)]
    [InlineData("no-such-mode", 2, 0)]
    public void Modes_SetTheBasesAndTheTimeoutWinner(string mode, int bases, int winner)
    {
        // A 1-second battle with both humans connected goes straight to its timeout outcome.
        var roster = Roster("polygon", 1, Human(1, 1), Human(2, 2));
        roster.Mode = mode;
        using var battle = new TestBattle(roster);
        using var net = new Loopback(battle);
        net.Connect("token-1");
        net.Connect("token-2");

        Assert.True(net.RunUntil(() => battle.Session.Phase == BattlePhase.Finished));
        Assert.Equal(bases, battle.Session.Map.Bases.Count);
        // Assault has one base and team 1 wins on timeout. Encounter has one base and gives winner
        // 0. An unknown mode ends with two bases and winner 0.
        Assert.Equal(("timeout", winner), (battle.Session.Result.Reason, battle.Session.Result.WinnerTeam));
    }

    [Fact]
    public void Shot_PenetratesAndDamages()
    {
        using var battle = new TestBattle(Roster("polygon", 60, Human(1, 1, "germany:tiger"), Human(2, 2, "ussr:ms1")));
        using var net = new Loopback(battle);
        var shooter = net.Connect("token-1");
        var target = net.Connect("token-2");
        Assert.True(net.RunUntil(() => battle.Session.Phase == BattlePhase.Playing));

        // face to face, 40 m apart on the flat
        Place(battle.Slot(0), 0f, -100f, 0f);
        // The target is 40 m ahead on the same x, turned 180° to face the shooter.
        Place(battle.Slot(1), 0f, -60f, 180f);
        // The aim point is 1.2 m above the target's position.
        var aim = (battle.Slot(1).Vehicle.State.Position + Vector3.up * 1.2f).ToNumerics();
        var hp = battle.Slot(1).State.Hp;
        uint seq = 0;
        var sent = new List<InputCommand>();

        Assert.True(net.RunUntil(() => target.Of(BattleMsg.ShotEnded).Any(), 10, () =>
        {
            // let the gun settle on the target for a second before pulling the trigger, once
            var flags = seq > 50 && battle.Slot(0).Shots == 0 ? InputFlags.Fire : InputFlags.None;
            // Fire goes out only once seq passes 50 and slot 0 has not fired, so exactly one shot
            // leaves after about a second of aiming.
            sent.Insert(0, new InputCommand { Seq = ++seq, Flags = flags, AimPoint = aim });
            shooter.Send(w => ClientInputMsg.Write(w, sent.Take(3).ToList()));
        }));

        var end = ShotEndMsg.Read(target.Of(BattleMsg.ShotEnded).First());
        // Target is the hit combatant's slot, here 1.
        Assert.Equal(1, end.Target);
        Assert.Equal(ShotOutcome.Penetration, end.Outcome);
        Assert.True(end.HpDamage > 0);
        Assert.True(battle.Slot(1).State.Hp < hp);
        Assert.Equal(1, battle.Slot(0).Penetrations);
    }

    [Fact]
    public void Hit_ThatBreaksATrackOutright_IsCreditedAsACrit()
    {
        var root = new GameObject("Crit test");
        try
        {
            var combat = new ServerCombat(1);
            // The Tiger sits at the origin heading 90°, and the MS-1 sits 12 m along +x heading
            // 0°, so its left track faces the Tiger.
            var tiger = combat.Add(0, 1, new SimVehicle(0, VehicleData.Find("germany:tiger"), root.transform, VehicleState.At(Vector3.zero, 90f)));
            var ms1 = combat.Add(1, 2, new SimVehicle(1, VehicleData.Find("ussr:ms1"), root.transform, VehicleState.At(new Vector3(12f, 0f, 0f), 0f)));
            int crits = 0;
            // CritsDone adds its third argument, the number of crits, to a running total.
            combat.CritsDone = (_, _, n) => crits += n;
            // the gun laid on the middle of the MS-1's left track, which faces the Tiger
            var pose = ServerCombat.PoseOf(ms1.Vehicle.State);
            var track = ms1.State.Model.Bodies.First(b => b.LinkedModule == ModuleKind.TrackLeft);
            // The track body's centre is turned from its frame into hull space and then into world
            // space, giving the aim point.
            var aim = pose.HullToWorld(pose.FrameToHull(ms1.State.Model.Layout, track.Frame, track.Center));
            ServerCombat.PoseOf(tiger.Vehicle.State).Gun(tiger.State.Model.Layout, out var pivot, out _);
            // Pitch is the angle from the gun pivot down to the aim point along +x, in degrees and
            // negated. E.g. an aim point 1 m below the pivot at 12 m gives atan2(1, 12) ≈ 4.76°,
            // so the pitch is about −4.76.
            tiger.Vehicle.State.GunPitch = -MathF.Atan2(pivot.Y - aim.Y, aim.X - pivot.X) * 180f / MathF.PI;

            Assert.True(combat.Fire(tiger));
            // Up to 50 steps of 0.02 s, i.e. one second of flight, stopping as soon as no shell is
            // flying.
            for (int i = 0; i < 50 && combat.FlyingCount > 0; i++) combat.Tick(0.02f);

            Assert.True(ms1.State.Module(ModuleKind.TrackLeft).Broken);
            // The crit total must equal the count of modules not in normal condition plus
            // knocked-out crew members, so each damaged part counts exactly once.
            Assert.Equal(ms1.State.Modules.Count(m => m.Condition != ModuleCondition.Normal) + ms1.State.Crew.Count(c => c.KnockedOut), crits);
        }
        finally { UnityEngine.Object.DestroyImmediate(root); }
    }

    [Fact]
    public void Spotting_HidesAnEnemyBehindAHouse()
    {
        // only player 1 connects: the battle stays in Loading, with the vehicles held still
        using var battle = new TestBattle(Roster("polygon", 60, Human(1, 1), Human(2, 2)));
        using var net = new Loopback(battle);
        var observer = net.Connect("token-1");
        Assert.True(net.RunUntil(() => observer.Of(BattleMsg.ServerWelcome).Any()));
        float halfSize = ServerWelcomeMsg.Read(observer.Of(BattleMsg.ServerWelcome).First()).PositionHalfSize;
        // Only the newest snapshot is read, and all stored messages are cleared. Bit value 2 in
        // PresentMask is slot 1, the enemy.
        bool EnemyPresent()
        {
            var snapshots = observer.Of(BattleMsg.Snapshot).ToList();
            observer.Messages.Clear();
            return snapshots.Count > 0 && (SnapshotMsg.Read(snapshots[^1], halfSize, new List<SnapshotVehicle>()).PresentMask & 2u) != 0;
        }

        // 73 m apart, the first house of the Polygon block (x -110, z 120, 12 m square) between them
        Place(battle.Slot(0), -110f, 60f, 0f);
        // The enemy is 73 m north of the observer, turned to face it, with the house between them.
        Place(battle.Slot(1), -110f, 133f, 180f);
        // The loop runs 1.5 s, long enough for the session to send fresh snapshots for the new
        // positions.
        net.RunUntil(() => false, 1.5);
        Assert.False(EnemyPresent());

        // Moving the enemy 30 m west takes it out from behind the house, and it must then appear.
        Place(battle.Slot(1), -140f, 133f, 180f);
        Assert.True(net.RunUntil(EnemyPresent));
    }

    [Fact]
    public void Capture_EndsTheBattle()
    {
        using var battle = new TestBattle(Roster("polygon", 120, Bot(-1, 1), Bot(-2, 1), Bot(-3, 1), Bot(-4, 2)));
        var enemyBase = battle.Session.Map.Bases.Single(b => b.Team == 2).Center;

        // three capturers held in team 2's base, the defender held far out of sight
        Assert.True(battle.TickUntil(() => battle.Session.Phase == BattlePhase.Finished, 50 * 60, () =>
        {
            // Positions are reset on every tick so the bots cannot drive away. Three capturers
            // stand 10 m apart across the base centre, and the lone defender is held at (250,
            // −250).
            for (int i = 0; i < 3; i++) Place(battle.Slot(i), enemyBase.x - 10f + i * 10f, enemyBase.z, 0f);
            Place(battle.Slot(3), 250f, -250f, 0f);
        }));

        var result = battle.Session.Result;
        Assert.Equal("captured", result.Reason);
        Assert.Equal(1, result.WinnerTeam);
        // Each capturer ends with 30 to 34 capture points; the defender, −4, is left out.
        Assert.All(result.Players.Where(p => p.AccountId != -4), p => Assert.InRange(p.CapturePoints, 30, 34));
    }

    [Fact]
    public void DevDamage_AppliesItsScriptedHits()
    {
        // The variable is set only while the session is built and cleared in finally, so the
        // scripted damage cannot reach later tests.
        Environment.SetEnvironmentVariable(DevDamage.EnvVar, "1:track_l!@0,1:gun");
        TestBattle battle;
        try { battle = new TestBattle(Roster("polygon", 60, Bot(-1, 1), Bot(-2, 2))); }
        finally { Environment.SetEnvironmentVariable(DevDamage.EnvVar, null); }
        using (battle)
        {
            Assert.True(battle.TickUntil(() => battle.Session.Phase == BattlePhase.Playing, 200));
            // The track must still be whole 45 ticks into Playing and broken by tick 55, so the
            // scripted timing falls between the two.
            battle.TickUntil(() => false, 45);
            Assert.False(battle.Slot(0).State.Module(ModuleKind.TrackLeft).Broken);
            battle.TickUntil(() => false, 10);

            Assert.True(battle.Slot(0).State.Module(ModuleKind.TrackLeft).Broken);
            Assert.False(battle.Slot(1).State.Module(ModuleKind.TrackLeft).Broken);
            // Both combatants' guns end at 40% of their maximum health, within 1 point.
            Assert.All(battle.Session.Combatants, c => Assert.Equal(0.4f * c.State.Module(ModuleKind.Gun).MaxHealth, c.State.Module(ModuleKind.Gun).Health, 1f));
        }
    }

    [Fact]
    public void Bot_HealsItsCrewAndPutsOutAFire()
    {
        // The bot's setup is normalized from the tree and given three consumables, with skill 1.
        var setup = VehicleConfig.Normalize(VehicleTrees.Find("germany:pz4"), null);
        setup.Consumables = new[] { "repairSmall", "aidSmall", "extManual" };
        var bot = Bot(-1, 1, skill: 1f);
        bot.Setup = setup;
        Environment.SetEnvironmentVariable(DevDamage.EnvVar, "1:crew0@0,1:fire@0");
        TestBattle battle;
        try { battle = new TestBattle(Roster("polygon", 60, bot, Bot(-2, 2))); }
        finally { Environment.SetEnvironmentVariable(DevDamage.EnvVar, null); }
        using (battle)
        {
            var state = battle.Slot(0).State;
            // Both scripted harms, a fire and a knocked-out first crew member, must land within
            // 200 ticks. The bot then has 3 s (150 ticks) to undo both.
            Assert.True(battle.TickUntil(() => state.OnFire && state.Crew[0].KnockedOut, 200));
            Assert.True(battle.TickUntil(() => !state.OnFire && !state.Crew[0].KnockedOut, 50 * 3));
            // Only the second and third consumables are spent; the first stays unused.
            Assert.Equal(new[] { false, true, true }, state.Consumables.Select(c => c.Used));
        }
    }

    [Fact]
    public void ChatAndQuickCommands_ReachTheRightTeam()
    {
        using var battle = new TestBattle(Roster("polygon", 60, Human(1, 1), Human(2, 1), Human(3, 2)));
        using var net = new Loopback(battle);
        var a = net.Connect("token-1");
        var b = net.Connect("token-2");
        var c = net.Connect("token-3");
        Assert.True(net.RunUntil(() => battle.Session.Phase == BattlePhase.Playing));

        // Every message goes from player 1 on team 1. Player 2 is its teammate, and player 3 is
        // the enemy.
        void Say(ChatSendMsg m) => a.Send(m.Write);
        Say(new ChatSendMsg { Kind = ChatKind.Text, Channel = ChatChannel.Team, Text = "за мной", Target = ChatMsg.NoTarget, Cell = ChatMsg.NoCell });
        // the enemy is 480 m away and unseen: a targeted attack on it is dropped
        Say(new ChatSendMsg { Kind = ChatKind.Quick, Command = QuickCommand.AttackTarget, Target = 2, Cell = ChatMsg.NoCell });
        Say(new ChatSendMsg { Kind = ChatKind.Quick, Command = QuickCommand.Attack, Target = ChatMsg.NoTarget, Cell = ChatMsg.NoCell });
        Say(new ChatSendMsg { Kind = ChatKind.Text, Channel = ChatChannel.All, Text = "всем привет", Target = ChatMsg.NoTarget, Cell = ChatMsg.NoCell });

        List<ChatMsg> Chat(TestClient client) => client.Of(BattleMsg.Chat).Select(ChatMsg.Read).ToList();
        // The wait ends once the teammate has at least three messages and the enemy at least one.
        Assert.True(net.RunUntil(() => Chat(b).Count >= 3 && Chat(c).Count >= 1));
        // The extra 0.3 s would let any message that should have been dropped arrive before the
        // counts are checked.
        net.RunUntil(() => false, 0.3);

        // The teammate gets the team text, the quick Attack with empty text, and the all-chat
        // line; the targeted attack never arrives.
        Assert.Equal(new[] { "за мной", "", "всем привет" }, Chat(b).Select(m => m.Text));
        Assert.Equal(QuickCommand.Attack, Chat(b)[1].Command);
        Assert.Equal(new[] { "всем привет" }, Chat(c).Select(m => m.Text));
        // The sender also receives its own three messages.
        Assert.Equal(3, Chat(a).Count);
    }

    /// <summary>Sets a vehicle down at rest on the ground at (x, z), heading yaw.</summary>
    private static void Place(ServerCombat.Combatant c, float x, float z, float yaw)
    {
        // A ray cast down from 300 m over 600 m against the world layers finds the ground; with no
        // hit, y is 0.
        float y = Physics.Raycast(new Vector3(x, 300f, z), Vector3.down, out var hit, 600f, GameLayers.WorldMask) ? hit.point.y : 0f;
        // The vehicle is set 0.15 m above the ground and its state is replaced outright, which
        // also discards any motion it had.
        c.Vehicle.State = VehicleState.At(new Vector3(x, y + 0.15f, z), yaw);
        // The collider is synced at once, so physics queries in the same tick see the new pose.
        c.Vehicle.SyncCollider();
    }
}
