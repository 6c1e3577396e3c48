/*
 * Test harness for the battle server. TestBattle builds a BattleSession from a roster under a root
 * object it destroys on dispose, and steps it tick by tick without any network. Loopback attaches
 * the session's connection, disconnect and receive handlers to a LiteNetLib server on a free port.
 * It then runs socket polling, session ticks and client polling in one loop on the test thread.
 * TestClient connects with a ConnectRequest and stores each raw message, which can later be
 * filtered by its leading type byte.
 */
using System.Diagnostics;
using LiteNetLib;
using LiteNetLib.Utils;
using TankBattles.Server;
using TankBattles.Shared.Battle;
using TankBattles.Shared.Protocol;
using UnityEngine;
using Xunit;

namespace TankBattles.Tests.Server;

/// <summary>Battles build their map in the one physics scene: they run one at a time, apart from other worlds.</summary>
[CollectionDefinition(Name, DisableParallelization = true)]
public sealed class BattleCollection
{
    /// <summary>
    /// Shared by this definition and by every [Collection] attribute that must not run in parallel
    /// with other battles.
    /// </summary>
    public const string Name = "Battles";
}

/// <summary>One BattleSession under its own world root, ticked as fast as it goes.</summary>
public sealed class TestBattle : IDisposable
{
    /// <summary>
    /// Every object the session builds for its map hangs under this root, so destroying it removes
    /// the whole world.
    /// </summary>
    public readonly GameObject Root = new GameObject("Test battle");
    public readonly BattleSession Session;
    public readonly List<string> Log = new List<string>();

    public TestBattle(BattleRosterDto roster)
    {
        // Log writes take a lock on the list, so any reader should lock it too.
        Session = new BattleSession(roster, Root.transform, line => { lock (Log) Log.Add(line); });
    }

    /// <summary>
    /// A countdown of 1 s keeps the wait for battle start short. The id "test-" + mapId is what
    /// BotBattle_PlaysToAResult asserts.
    /// </summary>
    public static BattleRosterDto Roster(string mapId, int durationSec, params BattlePlayerDto[] players) => new BattleRosterDto
    {
        BattleId = "test-" + mapId, MapId = mapId, Mode = "standard",
        DurationSec = durationSec, CountdownSec = 1, Players = players.ToList(),
    };

    /// <summary>
    /// Bots carry no join token, so no client can connect to their slots.
    /// </summary>
    public static BattlePlayerDto Bot(long id, int team, string vehicle = "germany:pz4", float skill = 0.9f) => new BattlePlayerDto
    { AccountId = id, Nickname = "bot" + id, Team = team, VehicleId = vehicle, Bot = true, BotSkill = skill };

    /// <summary>
    /// The token is "token-" + id, which is the string a Loopback client must present to take this
    /// slot, e.g. Connect("token-7") for Human(7, …).
    /// </summary>
    public static BattlePlayerDto Human(long id, int team, string vehicle = "germany:pz4") => new BattlePlayerDto
    { AccountId = id, Nickname = "player" + id, Team = team, VehicleId = vehicle, JoinToken = "token-" + id };

    /// <summary>Ticks until the condition holds; false when maxTicks ran out first.</summary>
    public bool TickUntil(Func<bool> done, int maxTicks, Action everyTick = null)
    {
        // The condition is checked before every tick, so a condition already true costs no ticks,
        // and maxTicks 0 only evaluates it.
        for (int i = 0; i < maxTicks && !done(); i++)
        {
            Session.FixedTick();
            everyTick?.Invoke();
        }
        return done();
    }

    public ServerCombat.Combatant Slot(int slot) => Session.Combatants[slot];

    public void Dispose()
    {
        // DestroyImmediate removes the map at once rather than at frame end. SyncTransforms then
        // updates physics, so the next battle's raycasts cannot hit this map's colliders.
        UnityEngine.Object.DestroyImmediate(Root);
        Physics.SyncTransforms();
    }
}

/// <summary>The session's UDP side, wired as BattleServerHost wires it, plus clients on loopback.</summary>
public sealed class Loopback : IDisposable
{
    private readonly TestBattle _battle;
    public readonly NetManager Server;
    private readonly List<TestClient> _clients = new List<TestClient>();

    public Loopback(TestBattle battle)
    {
        _battle = battle;
        var session = battle.Session;
        var listener = new EventBasedNetListener();
        listener.ConnectionRequestEvent += session.OnConnectionRequest;
        listener.PeerDisconnectedEvent += (peer, _) => session.OnPeerDisconnected(peer);
        // With AutoRecycle off, the reader stays valid while the session reads it and is recycled
        // only after the handler returns.
        listener.NetworkReceiveEvent += (peer, reader, _, _) => { session.OnReceive(peer, reader); reader.Recycle(); };
        Server = new NetManager(listener) { AutoRecycle = false, UpdateTime = 10, DisconnectTimeout = 10000 };
        // Port 0 picks a free port, which clients read back through LocalPort.
        Assert.True(Server.Start(0));
    }

    /// <summary>
    /// Protocol 5 is the version these tests expect to be accepted; WrongTokenOrProtocol shows 4
    /// being rejected.
    /// </summary>
    public TestClient Connect(string token, int protocol = 5)
    {
        var client = new TestClient(Server.LocalPort, token, protocol);
        _clients.Add(client);
        return client;
    }

    /// <summary>Polls the sockets and ticks the battle (about a tick per millisecond) until the condition holds.</summary>
    public bool RunUntil(Func<bool> done, double seconds = 10, Action everyTick = null)
    {
        var clock = Stopwatch.StartNew();
        bool ok;
        // The condition is tested before each pass and once more when time runs out, so the result
        // reflects the last check.
        while (!(ok = done()) && clock.Elapsed.TotalSeconds < seconds)
        {
            Server.PollEvents();
            _battle.Session.FixedTick();
            everyTick?.Invoke();
            foreach (var c in _clients) c.Poll();
            // Sleeping 1 ms per pass ticks the battle far faster than real time, roughly a tick
            // per millisecond.
            Thread.Sleep(1);
        }
        return ok;
    }

    public void Dispose()
    {
        foreach (var c in _clients) c.Dispose();
        Server.Stop();
    }
}

/// <summary>A bare battle client: sends the connect request, keeps every message it gets by type.</summary>
public sealed class TestClient : IDisposable
{
    private readonly NetManager _net;
    private readonly NetDataWriter _writer = new NetDataWriter();
    public NetPeer Peer { get; private set; }
    public DisconnectReason? Disconnected { get; private set; }
    public readonly List<byte[]> Messages = new List<byte[]>();

    public TestClient(int port, string token, int protocol)
    {
        var listener = new EventBasedNetListener();
        listener.PeerConnectedEvent += peer => Peer = peer;
        listener.PeerDisconnectedEvent += (_, info) => Disconnected = info.Reason;
        // The payload is copied out before the reader is recycled, so stored messages stay intact.
        listener.NetworkReceiveEvent += (_, reader, _, _) => { Messages.Add(reader.GetRemainingBytes()); reader.Recycle(); };
        _net = new NetManager(listener) { AutoRecycle = false, UpdateTime = 10 };
        _net.Start();
        // The connect request travels as the connection data, which the session checks in
        // OnConnectionRequest.
        new ConnectRequest { ProtocolVersion = protocol, JoinToken = token }.Write(_writer);
        _net.Connect("127.0.0.1", port, _writer);
    }

    public IEnumerable<NetDataReader> Of(BattleMsg type)
    {
        // Iterating a copy lets callers remove messages, or polling add them, while results are
        // still being read. Each reader skips the type byte before it is returned.
        foreach (var m in Messages.ToList())
            if (m.Length > 0 && m[0] == (byte)type)
            {
                var r = new NetDataReader(m);
                r.GetByte();
                yield return r;
            }
    }

    public void Send(Action<NetDataWriter> write)
    {
        _writer.Reset();
        write(_writer);
        // Peer is set only by the connected event, so Send may be called only after a Poll has
        // seen the connection.
        Peer.Send(_writer, DeliveryMethod.ReliableOrdered);
    }

    public void Poll() => _net.PollEvents();

    public void Dispose() => _net.Stop();
}
