/*
 * Runs the battle host program as a separate dotnet process with -battleId, -meta and -secret,
 * against a small HttpListener that stands in for meta's internal endpoints. The listener answers
 * only requests for one battle id that carry the right secret header. It records each call name in
 * order, the reported port and the raw result body. One test lets a two-bot battle run to its
 * timeout and checks the roster, ready and result sequence. The other serves a different battle id
 * and expects exit code 1 with no call accepted.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using TankBattles.Shared.Protocol;
using Xunit;
using static TankBattles.Tests.Server.TestBattle;

namespace TankBattles.Tests.Server;

/// <summary>The battle server as it is started: the host program with -battleId, against a meta endpoint on loopback.</summary>
[Collection(BattleCollection.Name)]
public sealed class BattleServerHostTests
{
    [Fact]
    public void BotBattle_RunsFromRosterToReportedResult()
    {
        // A 2-second battle with one bot per side ends by timeout well within the 90 s process
        // limit.
        var roster = Roster("polygon", 2, Bot(-1, 1), Bot(-2, 2));
        // The id must match the one the endpoint serves and the -battleId argument.
        roster.BattleId = "host-test";
        using var meta = new MetaEndpoint("host-test", "s3cret", Json.Serialize(roster));

        // -port 0 lets the host pick its UDP port; the port it reports through the ready call must
        // be positive.
        var (code, output) = RunHost($"-battleId host-test -meta {meta.Url} -secret s3cret -port 0", 90);

        // The process output is passed as the failure message, so a failed run shows what the host
        // printed.
        Assert.True(code == 0, output);
        Assert.Equal("roster ready result", string.Join(" ", meta.Calls));
        Assert.True(meta.ReadyPort > 0, output);
        var result = Json.Deserialize<BattleResultDto>(meta.Result);
        Assert.Equal("host-test", result.BattleId);
        Assert.Equal("timeout", result.Reason);
        Assert.Equal(2, result.Players.Count);
    }

    [Fact]
    public void WithoutARoster_TheHostExitsWithOne()
    {
        // The endpoint serves only "other-battle", so the host's requests for host-test get 404
        // and are never recorded.
        using var meta = new MetaEndpoint("other-battle", "s3cret", "{}");

        var (code, output) = RunHost($"-battleId host-test -meta {meta.Url} -secret s3cret", 30);

        Assert.True(code == 1, output);
        Assert.Empty(meta.Calls);
    }

    /// <summary>Runs the host program (stubs/UnityPlayer) and returns its exit code and output.</summary>
    private static (int Code, string Output) RunHost(string args, int timeoutSec)
    {
        var dll = Path.Combine(AppContext.BaseDirectory, "UnityPlayer.dll"); // the host program, copied beside the tests
        var start = new ProcessStartInfo("dotnet", $"\"{dll}\" {args}")
        {
            RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
        };
        // TB_DEV_DAMAGE is removed so scripted damage in the test runner's environment cannot
        // reach the host.
        start.Environment.Remove("TB_DEV_DAMAGE");
        using var process = Process.Start(start);
        var output = new StringBuilder();
        process.OutputDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
        process.ErrorDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        if (!process.WaitForExit(timeoutSec * 1000))
        {
            // On timeout the whole process tree is killed before the test fails with the output
            // gathered so far.
            process.Kill(true);
            Assert.Fail("host did not exit:\n" + output);
        }
        // WaitForExit without a timeout also waits for the redirected output to finish, so the
        // returned text is complete.
        process.WaitForExit();
        lock (output) return (process.ExitCode, output.ToString());
    }

    /// <summary>The three internal calls of meta for one battle, checked against its secret.</summary>
    private sealed class MetaEndpoint : IDisposable
    {
        private readonly HttpListener _http = new HttpListener();
        private readonly string _prefix, _secret, _roster;
        public readonly List<string> Calls = new List<string>();
        public int ReadyPort;
        public string Result;
        public string Url { get; }

        public MetaEndpoint(string battleId, string secret, string rosterJson)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            // A free TCP port is found by binding port 0, and the probe is released so
            // HttpListener can bind the same port.
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = $"http://127.0.0.1:{port}";
            _prefix = "/internal/battles/" + battleId;
            _secret = secret;
            _roster = rosterJson;
            _http.Prefixes.Add(Url + "/");
            _http.Start();
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (_http.IsListening)
            {
                HttpListenerContext context;
                // Closing the listener makes GetContextAsync throw, which ends the loop.
                try { context = await _http.GetContextAsync(); }
                catch (Exception) { return; }
                var request = context.Request;
                string body = new StreamReader(request.InputStream).ReadToEnd();
                string path = request.Url.AbsolutePath;
                int status = 404;
                string reply = "";
                // A wrong secret or a path outside this battle gets 404 with an empty body and is
                // not recorded.
                if (request.Headers["X-Battle-Secret"] == _secret && path.StartsWith(_prefix + "/"))
                {
                    // The call name is the rest of the path, e.g.
                    // "/internal/battles/host-test/ready" gives "ready".
                    string call = path.Substring(_prefix.Length + 1);
                    lock (Calls) Calls.Add(call);
                    status = 200;
                    if (call == "roster") reply = _roster;
                    else if (call == "ready") ReadyPort = Json.Deserialize<BattleReadyRequest>(body).Port;
                    else if (call == "result") Result = body;
                }
                context.Response.StatusCode = status;
                var bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.OutputStream.Write(bytes);
                context.Response.Close();
            }
        }

        public void Dispose() => _http.Close();
    }
}
