using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reflection;
using LiteNetLib;
using TankBattles.Client;
using TankBattles.Client.Battle;
using TankBattles.Server;
using TankBattles.Shared.Battle;
using TankBattles.Shared.Protocol;
using TankBattles.Simulation;
using TankBattles.Tests.Client;
using TankBattles.Tests.Meta;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace TankBattles.Tests.Battle;

/// <summary>A meta stand-in whose battle launches are queued for the test to host, instead of starting a process.</summary>
public sealed class BattleMeta : IAsyncLifetime
{
    public readonly ConcurrentQueue<(string Id, string Url, string Secret)> Launches = new();
    public MetaTestServer Server { get; private set; }
    public string Url => Server.Url;

    public async Task InitializeAsync() =>
        Server = await MetaTestServer.Start(o => o.LaunchBattle = (id, url, secret) => Launches.Enqueue((id, url, secret)));

    public async Task DisposeAsync() => await Server.DisposeAsync();
}

/// <summary>
/// The battle server the meta stand-in launched, hosted on the test's main thread as BattleServerHost hosts it:
/// roster from meta, the session on a loopback UDP port, ready, 50 Hz ticks on the engine clock, the result
/// to meta and the clients let go. The roster's times are cut so a test battle is short.
/// </summary>
public sealed class HostedBattle : IDisposable
{
    public readonly BattleRosterDto Roster;
    public readonly BattleSession Session;
    public readonly List<string> Log = new();
    private readonly GameObject _root = new GameObject("Hosted battle");
    private readonly MetaInternalClient _meta;
    private readonly NetManager _net;
    private float _accumulator;
    private Task _result;

    /// <summary>Runs every server tick before the session steps (tests pin vehicles with it).</summary>
    public Action EveryTick;

    public HostedBattle((string Id, string Url, string Secret) launch, int durationSec)
    {
        _meta = new MetaInternalClient(launch.Url, launch.Id, launch.Secret);
        Roster = Task.Run(() => _meta.GetRoster()).GetAwaiter().GetResult();
        Roster.CountdownSec = 1;
        Roster.DurationSec = durationSec;
        Session = new BattleSession(Roster, _root.transform, line => Log.Add(line));
        var listener = new EventBasedNetListener();
        listener.ConnectionRequestEvent += Session.OnConnectionRequest;
        listener.PeerDisconnectedEvent += (peer, _) => Session.OnPeerDisconnected(peer);
        listener.NetworkReceiveEvent += (peer, reader, _, _) => { Session.OnReceive(peer, reader); reader.Recycle(); };
        _net = new NetManager(listener) { AutoRecycle = false, UpdateTime = 10, DisconnectTimeout = 10000 };
        Assert.True(_net.Start(0));
        int port = _net.LocalPort;
        Task.Run(() => _meta.ReportReady(port)).GetAwaiter().GetResult();
    }

    public void Pump(float dt)
    {
        _net.PollEvents();
        _accumulator += dt;
        while (_accumulator >= BattleServerHost.TickSec)
        {
            _accumulator -= BattleServerHost.TickSec;
            EveryTick?.Invoke();
            Session.FixedTick();
        }
        if (Session.Phase == BattlePhase.Finished && Session.Result != null && _result == null)
            _result = Task.Run(() => _meta.ReportResult(Session.Result)).ContinueWith(t => _net.DisconnectAll());
    }

    public ServerCombat.Combatant Slot(int slot) => Session.Combatants[slot];

    /// <summary>Puts a vehicle on the ground at a point, facing <paramref name="yaw"/>, at rest.</summary>
    public void Place(int slot, Vector3 at, float yaw)
    {
        var v = Slot(slot).Vehicle;
        float ground = Physics.Raycast(at + Vector3.up * 200f, Vector3.down, out var hit, 400f, GameLayers.WorldMask) ? hit.point.y : at.y;
        v.State = VehicleState.At(new Vector3(at.x, ground + 0.1f, at.z), yaw);
        v.SyncCollider();
    }

    public void Dispose()
    {
        _net.Stop();
        _meta.Dispose();
        UnityEngine.Object.DestroyImmediate(_root);
        Physics.SyncTransforms();
    }
}

/// <summary>One player in a battle started from a room with bots: the client, the hosted server, and the frame loop of both.</summary>
public sealed class BattleRun : IDisposable
{
    public readonly GameClient Client;
    public readonly HostedBattle Battle;
    public readonly AccountDto Me;

    public BattleRun(BattleMeta meta, int teamSize = 1, int durationSec = 120)
    {
        while (meta.Launches.TryDequeue(out _)) { }
        Client = GameClient.Start(meta.Url);
        Me = Client.Register();
        Client.App.Meta.SendLobby("createRoom", new CreateRoomRequest
        { Name = "бой", MapId = "polygon", Mode = BattleModes.Standard, TeamSize = teamSize, Bots = true, BotSkill = 0f });
        Client.Until(() => Client.App.Room != null, "own room");
        Client.Click(Client.ButtonStarting("КОМНАТЫ"));
        Client.Click("В БОЙ!");
        (string, string, string) launch = default;
        Client.Until(() => meta.Launches.TryDequeue(out launch), "battle launched by meta");
        Battle = new HostedBattle(launch, durationSec);
        Run(() => Client.App.InBattle && World != null, "battle screen and world");
    }

    public ClientBattleWorld World =>
        (ClientBattleWorld)typeof(GameApp).GetField("_world", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Client.App);

    public byte OwnSlot => World.OwnSlot;

    /// <summary>Frames of the client and ticks of the server on the same engine clock until the condition holds.</summary>
    public void Run(Func<bool> done, string what, double gameSeconds = 60)
    {
        double until = Time.realtimeSinceStartup + gameSeconds;
        var wall = Stopwatch.StartNew();
        while (!done())
        {
            if (Time.realtimeSinceStartup > until || wall.Elapsed.TotalSeconds > 60)
                throw new TimeoutException(what + " (toasts: " + Client.Toasts + "; server: " + string.Join(" / ", Battle?.Log.TakeLast(3) ?? []) + ")");
            Player.Frame();
            Battle?.Pump((float)Player.FrameTime);
            Thread.Sleep(1);
        }
    }

    /// <summary>Ready to drive: the world shows the own tank and the server runs the battle.</summary>
    public void UntilPlaying() => Run(() => World is { Ready: true } && Battle.Session.Phase == BattlePhase.Playing, "battle on");

    /// <summary>The first enemy slot.</summary>
    public byte Enemy => (byte)Battle.Session.Combatants.First(c => c.Team != Battle.Slot(OwnSlot).Team).Slot;

    /// <summary>Keeps an enemy at rest, side on, <paramref name="distance"/> m from the own tank, ahead or to the
    /// nearest side where nothing of the map stands between them.</summary>
    public Vector3 PinEnemyAhead(float distance)
    {
        var own = Battle.Slot(OwnSlot).Vehicle.State;
        Vector3 eye = own.Position + Vector3.up * 2.2f, at = default;
        float yaw = 0f;
        for (int i = 0; i < 12; i++)
        {
            yaw = own.Rotation.eulerAngles.y + (i % 2 == 0 ? 1 : -1) * ((i + 1) / 2) * 30f;
            at = own.Position + Quaternion.Euler(0f, yaw, 0f) * Vector3.forward * distance;
            if (Physics.Raycast(at + Vector3.up * 200f, Vector3.down, out var hit, 400f, GameLayers.WorldMask)) at = hit.point;
            if (!Physics.Linecast(eye, at + Vector3.up * 1.2f, GameLayers.WorldMask, QueryTriggerInteraction.Ignore)) break;
        }
        yaw += 90f;
        byte enemy = Enemy;
        Battle.EveryTick = () => Battle.Place(enemy, at, yaw);
        Battle.Place(enemy, at, yaw);
        return Battle.Slot(enemy).Vehicle.State.Position;
    }

    public void Dispose()
    {
        ClientBattleWorld.DevLookAt = null;
        InputInjection.Clear();
        Battle?.Dispose();
        Client.Dispose();
    }
}
