/*
 * Runs the client's -dev automation end to end. It overwrites the command-line arguments that
 * AppArgs keeps in a private static array, loads the game scene, and steps frames until the
 * expected outcome appears. DevClient saves the array in its constructor and copies it back on
 * Dispose, so every test must dispose it for later tests to see the original command line.
 * DevClient.Start also fixes the frame mode, a per-process prefs file and a 1600×900 window before
 * the scene loads.
 */
using System.Reflection;
using TankBattles.Client;
using TankBattles.Core;
using TankBattles.Shared.Battle;
using TankBattles.Tests.Client;
using UnityEngine.UIElements;
using UnityStandIn;
using Xunit;

namespace TankBattles.Tests.Dev;

/// <summary>
/// The dev jobs as the host program runs them: GameApp adds DevAutomation at Init, and DevAutomation reads its
/// -dev flags from the command line (written over the test host's own arguments for the length of a test).
/// </summary>
[Collection(ClientCollection.Name)]
public sealed class DevAutomationTests
{
    readonly ClientMeta _meta;
    public DevAutomationTests(ClientMeta meta) => _meta = meta;

    [Fact]
    public void LoginRoomAndStartBattle_ReachTheBattle()
    {
        // The flags log in with a nick:password pair, create a room with one bot and a chosen
        // vehicle, then start the battle.
        using var dev = DevClient.Start("-devLogin", GameClient.NewNick() + ":secret1", "-devServer", _meta.Url,
            "-devCreateRoom", "-devBots", "1", "-devVehicle", "germany:ltraktor", "-devStartBattle");
        dev.Until(() => dev.App.InBattle, "battle screen", 90);
        ServerWelcomeMsg? welcome = null;
        // ServerWelcomeMsg is a struct, so the nullable wrapper records whether it arrived. The
        // player's own entry is found by YourAccountId.
        dev.App.Battle.Welcome += m => welcome = m;
        dev.Until(() => welcome != null, "welcome from the battle server", 30);
        Assert.Equal("himmelsdorf", welcome.Value.MapId);
        var me = welcome.Value.Players.Single(p => p.AccountId == welcome.Value.YourAccountId);
        Assert.Equal("germany:ltraktor", me.VehicleId);
    }

    [Fact]
    public void HangarSpec_OpensItsDialog()
    {
        using var dev = DevClient.Start("-devLogin", GameClient.NewNick() + ":secret1", "-devServer", _meta.Url,
            "-devHangar", "gold@0.5");
        // The spec must open the gold exchange dialog as the only window.
        dev.Until(() => dev.App.Root().Query<Label>().ToList().Any(l => l.text == "Обмен золота"), "gold exchange dialog");
        Assert.Equal(1, dev.App.Windows.Count);
    }

    [Fact]
    public void Lint_ReportsAnElementOutsideThePanel_AndWritesItsReport()
    {
        // A unique temporary directory per run, deleted in finally whatever the assertions do.
        string dir = Path.Combine(Path.GetTempPath(), "tb-lint-" + Guid.NewGuid().ToString("N")[..8]);
        using var dev = DevClient.Start("-devLogin", GameClient.NewNick() + ":secret1", "-devServer", _meta.Url,
            "-devLint", "garage", "-devLintOut", dir);
        dev.Until(() => dev.App.Account != null, "login");
        var stray = new VisualElement { name = "stray" };
        stray.style.position = Position.Absolute;
        stray.style.left = 1500;
        stray.style.top = 10;
        stray.style.width = 300;
        stray.style.height = 40;
        // Added after login, before the lint run ends with a quit request, so the garage pass
        // measures it.
        dev.App.UiRoot.Add(stray);
        dev.Until(() => Player.QuitRequested, "lint run", 60);
        try
        {
            string report = File.ReadAllText(Path.Combine(dir, "report.md"));
            // 1500 + 300 leaves the 1600, 1440 and 1280 wide panels and fits the 2560 wide one.
            Assert.Contains("## garage — 1600×900", report);
            var outside = report.Split('\n').Where(l => l.Contains("вне панели") && l.Contains("#stray")).ToList();
            // Lines are matched by the element's #stray selector and the outside-panel wording.
            Assert.Equal(3, outside.Count);
            Assert.True(File.Exists(Path.Combine(dir, "garage_2560.png")));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}

/// <summary>The client started as GameClient does, with the given -dev flags on the command line.</summary>
sealed class DevClient : IDisposable
{
    /// <summary>
    /// Reflection reads and writes AppArgs' non-public static array in place.
    /// </summary>
    static readonly FieldInfo ArgsField = typeof(AppArgs).GetField("Args", BindingFlags.NonPublic | BindingFlags.Static);
    readonly string[] _saved;
    public GameApp App { get; private set; }

    DevClient(string[] flags)
    {
        var args = (string[])ArgsField.GetValue(null);
        // Flags overwrite the array in place, keeping index 0. Slots after the flags become empty
        // strings: with six host arguments and three flags the result is [args[0], f0, f1, f2, "",
        // ""].
        Assert.True(args.Length > flags.Length, "the test host's command line is too short for the flags");
        // Kept so Dispose can copy the original values back into the same array.
        _saved = (string[])args.Clone();
        for (int i = 1; i < args.Length; i++) args[i] = i - 1 < flags.Length ? flags[i - 1] : "";
    }

    public static DevClient Start(params string[] flags)
    {
        var dev = new DevClient(flags);
        // Prefs go to a per-process temporary file and are wiped, so no saved login or setting
        // from another test carries over.
        Player.Start(FrameMode.Fixed);
        Player.PrefsFile = Path.Combine(Path.GetTempPath(), "tb-dev-tests-" + Environment.ProcessId + ".json");
        UnityEngine.PlayerPrefs.DeleteAll();
        UnityEngine.Screen.SetResolution(1600, 900, UnityEngine.FullScreenMode.Windowed);
        // Loading the scene creates GameApp, which reads the overwritten arguments; the first
        // GameApp found is used.
        UnityPlayer.Program.LoadScene();
        dev.App = UnityEngine.Object.FindObjectsByType<GameApp>()[0];
        return dev;
    }

    /// <summary>Frames on the manual clock until the condition holds (network replies arrive in real time).</summary>
    public void Until(Func<bool> done, string what, double seconds = 60)
    {
        var deadline = DateTime.UtcNow.AddSeconds(seconds);
        // Fails at once if the app asks to quit, so a dev job that exits early is not mistaken for
        // a slow one. The 1 ms sleep yields between frames.
        while (!done())
        {
            if (DateTime.UtcNow > deadline) throw new TimeoutException(what);
            if (Player.QuitRequested) throw new InvalidOperationException("quit before: " + what);
            Player.Frame();
            Thread.Sleep(1);
        }
    }

    public void Dispose()
    {
        // Shuts the player down before the saved arguments go back into the very array AppArgs
        // holds.
        Player.Shutdown();
        _saved.CopyTo((string[])ArgsField.GetValue(null), 0);
    }
}

static class DevClientExtensions
{
    /// <summary>
    /// Exposes the app's UI root to tests under the name Root.
    /// </summary>
    public static VisualElement Root(this GameApp app) => app.UiRoot;
}
