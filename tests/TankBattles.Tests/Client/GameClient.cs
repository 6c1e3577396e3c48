using System.Reflection;
using TankBattles.Client;
using TankBattles.Core;
using TankBattles.MetaServer;
using TankBattles.Shared.Protocol;
using TankBattles.Tests.Meta;
using UnityEngine.UIElements;
using UnityStandIn;
using Xunit;

namespace TankBattles.Tests.Client;

/// <summary>Client tests drive the one static engine and share one meta stand-in: they run one at a time.</summary>
[CollectionDefinition(Name, DisableParallelization = true)]
public sealed class ClientCollection : ICollectionFixture<ClientMeta>
{
    public const string Name = "Client";
}

/// <summary>The meta stand-in for the client tests: battles start the host program; new accounts get free XP so research can be paid.</summary>
public sealed class ClientMeta : IAsyncLifetime
{
    public MetaTestServer Server { get; private set; }
    public MetaOptions Options { get; private set; }
    public string Url => Server.Url;

    public async Task InitializeAsync() => Server = await MetaTestServer.Start(o =>
    {
        Options = o;
        o.StartFreeXp = 200_000;
        o.BattleServerPath = Path.Combine(AppContext.BaseDirectory, "UnityPlayer.dll");
    });
    public async Task DisposeAsync() => await Server.DisposeAsync();
}

/// <summary>
/// The client as the host program starts it (UnityPlayer's scene: Bootstrap → GameApp) with <c>-server</c> set,
/// in the stand-in's frame loop on the manual clock; input goes through the UI injection.
/// </summary>
public sealed class GameClient : IDisposable
{
    static readonly string Prefs = Path.Combine(Path.GetTempPath(), "tb-client-tests-" + Environment.ProcessId + ".json");

    public GameApp App { get; private set; }
    public VisualElement Root => App.UiRoot;

    /// <summary>Starts the client; <paramref name="keepPrefs"/> = a later start on the same machine.</summary>
    public static GameClient Start(string metaUrl, bool keepPrefs = false)
    {
        SetServerArgument(metaUrl);
        Player.Start(FrameMode.Fixed);
        UnityEngine.Screen.SetResolution(1920, 1080, UnityEngine.FullScreenMode.Windowed); // a test before may have left another size
        Player.PrefsFile = Prefs;
        if (!keepPrefs) UnityEngine.PlayerPrefs.DeleteAll();
        UnityPlayer.Program.LoadScene();
        var client = new GameClient { App = UnityEngine.Object.FindObjectsByType<GameApp>()[0] };
        client.Frames(2);
        return client;
    }

    /// <summary>The game reads <c>-server</c> through AppArgs from the process command line; the test host's own arguments are overwritten.</summary>
    static void SetServerArgument(string url)
    {
        var args = (string[])typeof(AppArgs).GetField("Args", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        int at = Array.IndexOf(args, "-server");
        if (at < 0) at = 1;
        args[at] = "-server";
        args[at + 1] = url;
    }

    public void Frames(int count) => Player.Step(count);

    /// <summary>Runs frames until the condition holds (network replies arrive in real time; a loaded machine may take seconds).</summary>
    public void Until(Func<bool> done, string what, double seconds = 60)
    {
        var deadline = DateTime.UtcNow.AddSeconds(seconds);
        while (!done())
        {
            if (DateTime.UtcNow > deadline) throw new TimeoutException(what + " (toasts: " + Toasts + ")");
            Player.Frame();
            Thread.Sleep(1);
        }
    }

    /// <summary>Waits for a task started off the main thread while the client keeps running.</summary>
    public T Await<T>(Func<Task<T>> start)
    {
        var task = Task.Run(start);
        Until(() => task.IsCompleted, "task");
        return task.GetAwaiter().GetResult();
    }

    public void Await(Func<Task> start)
    {
        var task = Task.Run(start);
        Until(() => task.IsCompleted, "task");
        task.GetAwaiter().GetResult();
    }

    public static bool Shown(VisualElement e)
    {
        if (e.panel == null) return false;
        for (var x = e; x != null; x = x.parent)
            if (x.ClassListContains("hidden")) return false;
        return true;
    }

    public List<T> All<T>(string className = null) where T : VisualElement
        => Root.Query<T>(className: className).ToList().Where(Shown).ToList();

    public bool HasText(string text) => All<TextElement>().Any(t => t.text == text);
    public bool HasTextStarting(string text) => All<TextElement>().Any(t => t.text != null && t.text.StartsWith(text));

    /// <summary>The last shown button with this text: modals are added after the screen, so it is the topmost.</summary>
    public Button Button(string text) => All<Button>().LastOrDefault(b => b.text == text);
    public Button ButtonStarting(string text) => All<Button>().LastOrDefault(b => b.text.StartsWith(text));

    public void Click(string text) => Click(Button(text) ?? throw new InvalidOperationException("no button " + text));

    public void Click(VisualElement element)
    {
        Assert.True(UiInput.Click(element), "click refused");
        Frames(1);
    }

    /// <summary>One Esc press, as GameApp handles it.</summary>
    public void OnEscape()
    {
        App.OnEscape();
        Frames(1);
    }

    public void Type(TextField field, string text)
    {
        Assert.True(UiInput.Type(field, text));
        Frames(1);
    }

    public string Toasts => string.Join(" | ", Root.Query<Label>(className: "toast").ToList().Select(l => l.text));
    public string Status => All<Label>("text-error").Select(l => l.text).LastOrDefault(t => t != "") ?? "";

    public bool OnLogin => Button("ВОЙТИ") != null;
    public bool InHangar => App.Account != null && App.Meta.LobbyConnected && Button("МЕНЮ") != null;

    /// <summary>Types the nickname and password into the login window and clicks its button.</summary>
    public void SubmitLogin(string nick, string password, bool register)
    {
        Until(() => OnLogin, "login screen");
        var nickField = All<TextField>().First(f => !f.isPasswordField);
        var passwordField = All<TextField>().First(f => f.isPasswordField);
        nickField.value = "";
        passwordField.value = "";
        Type(nickField, nick);
        Type(passwordField, password);
        Click(register ? "РЕГИСТРАЦИЯ" : "ВОЙТИ");
    }

    public AccountDto Register(string nick = null, string password = "secret1")
    {
        SubmitLogin(nick ?? NewNick(), password, register: true);
        Until(() => InHangar, "hangar");
        return App.Account;
    }

    public static string NewNick() => "t" + Guid.NewGuid().ToString("N")[..14];

    /// <summary>Clicks, then waits until a new account comes back from the server and passes the check.</summary>
    public AccountDto Act(Action click, Func<AccountDto, bool> check, string what)
    {
        var before = App.Account;
        click();
        Until(() => App.Account != before && check(App.Account), what);
        return App.Account;
    }

    public void Dispose() => Player.Shutdown();
}

/// <summary>A second player: the game's MetaClient on its own queue.</summary>
public sealed class OtherPlayer : IDisposable
{
    readonly GameClient _client;
    public readonly TestPlayer Player;
    public AccountDto Account;

    public OtherPlayer(GameClient client, string url)
    {
        _client = client;
        Player = new TestPlayer(url);
        var nick = GameClient.NewNick();
        Account = client.Await(() => Player.Meta.Register(nick, "secret1")).Account;
        client.Await(() => Player.Meta.ConnectLobby());
    }

    /// <summary>Runs the client's frames until this player got a lobby message of the type that matches.</summary>
    public T Wait<T>(string type, Func<T, bool> match = null) where T : class
    {
        T found = null;
        _client.Until(() =>
        {
            Player.MainThread.Drain();
            for (int i = 0; i < Player.Messages.Count; i++)
            {
                if (Player.Messages[i].Type != type) continue;
                var data = Player.Messages[i].DataAs<T>();
                if (match != null && !match(data)) continue;
                Player.Messages.RemoveRange(0, i + 1);
                found = data;
                return true;
            }
            return false;
        }, "lobby message " + type);
        return found;
    }

    public void Dispose() => Player.Dispose();
}
