using Microsoft.AspNetCore.Builder;
using TankBattles.Core;
using TankBattles.MetaServer;
using TankBattles.Shared.Protocol;

namespace TankBattles.Tests.Meta;

/// <summary>
/// The meta-server stand-in in this process on a free loopback port. Battles are launched through
/// <see cref="MetaOptions.LaunchBattle"/> (battleId, metaUrl, secret) unless BattleServerPath is set.
/// </summary>
public sealed class MetaTestServer : IAsyncDisposable
{
    private readonly WebApplication _app;
    public string Url { get; }

    private MetaTestServer(WebApplication app)
    {
        _app = app;
        Url = app.Urls.First();
    }

    public static async Task<MetaTestServer> Start(Action<MetaOptions> configure = null)
    {
        var app = MetaServerApp.Build(new[] { "--urls", "http://127.0.0.1:0", "--hostBuilder:reloadConfigOnChange=false" }, configure);
        await app.StartAsync();
        return new MetaTestServer(app);
    }

    public async ValueTask DisposeAsync()
    {
        await _app.StopAsync();
        await _app.DisposeAsync();
    }
}

/// <summary>The game's MetaClient with its main-thread queue, and the lobby messages it got.</summary>
public sealed class TestPlayer : IDisposable
{
    public readonly MainThread MainThread = new MainThread();
    public readonly MetaClient Meta;
    public readonly List<LobbyMessage> Messages = new List<LobbyMessage>();

    public TestPlayer(string url)
    {
        Meta = new MetaClient(MainThread);
        Meta.SetServer(url);
        Meta.LobbyMessageReceived += m => Messages.Add(m);
    }

    /// <summary>Drains the main-thread queue until a lobby message of this type matches, or fails after 30 s.</summary>
    public async Task<T> Wait<T>(string type, Func<T, bool> match = null) where T : class
    {
        var deadline = DateTime.UtcNow.AddSeconds(30);
        int seen = 0;
        while (DateTime.UtcNow < deadline)
        {
            MainThread.Drain();
            for (; seen < Messages.Count; seen++)
            {
                if (Messages[seen].Type != type) continue;
                var data = Messages[seen].DataAs<T>();
                if (match == null || match(data)) { Messages.RemoveRange(0, seen + 1); return data; }
            }
            await Task.Delay(10);
        }
        throw new TimeoutException("no lobby message " + type);
    }

    public void Dispose() => Meta.Dispose();
}
