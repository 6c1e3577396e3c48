/*
 * Runs a headless battle as stages driven from Update. Start only sends the roster request. Update
 * polls it, and once it completes, Begin builds the session, opens the UDP socket and reports the
 * port. After that, each frame pumps network events, runs fixed ticks from a time accumulator and
 * logs statistics every 10 s. Once the session is finished with a result, Finish reports that
 * result across several frames with retries and lingers before Quit exits with a code. Session
 * work runs only on the main thread; the tasks are polled, and the one continuation only logs.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using LiteNetLib;
using TankBattles.Core;
using TankBattles.Shared.Battle;
using TankBattles.Shared.Protocol;
using UnityEngine;

namespace TankBattles.Server
{
    /// <summary>
    /// Headless battle host, added by Bootstrap on a launch with -battleId. Fetches the roster
    /// from meta, builds the <see cref="BattleSession"/>, serves it over LiteNetLib and ticks it
    /// at 50 Hz, then reports the result to meta and quits.
    /// Flags: -battleId id, -meta url (http://127.0.0.1:5080), -secret s, -port n (0: any free port).
    /// Exit codes: 0 result accepted, 1 no roster or no battle, 2 no socket, 3 result refused.
    /// </summary>
    public sealed class BattleServerHost : MonoBehaviour
    {
        /// <summary>
        /// One FixedTick per 0.02 s of Stopwatch time, which is 50 ticks a second.
        /// </summary>
        public const float TickSec = 0.02f;
        /// <summary>
        /// Caps the catch-up after a stall: 0.25 s allows 12 ticks in one frame, and the rest of
        /// the stall is dropped.
        /// </summary>
        private const float MaxBacklogSec = 0.25f;
        private const float StatsEverySec = 10f;
        private const float LingerSec = 5f;
        /// <summary>
        /// Total number of report attempts before exit code 3.
        /// </summary>
        private const int ResultAttempts = 3;
        private const float ResultRetrySec = 2f;

        public static bool IsServerLaunch => AppArgs.Get("-battleId") != null;

        private string _battleId;
        private MetaInternalClient _meta;
        private Task<BattleRosterDto> _roster;
        private BattleSession _session;
        private NetManager _net;
        private readonly Stopwatch _clock = new Stopwatch();
        private double _lastFrame;
        private float _accumulator;
        private double _statsAt;
        /// <summary>
        /// -1 means the session has not finished yet; _exitCode uses -1 for "not decided".
        /// </summary>
        private double _finishedAt = -1;
        private Task _result;
        private int _resultAttempts;
        /// <summary>
        /// Starts at 0, so the first result report is sent at once.
        /// </summary>
        private double _retryAt;
        private int _exitCode = -1;
        private bool _quitting;

        private void Start()
        {
            Application.targetFrameRate = 100;
            _battleId = AppArgs.Get("-battleId");
            string meta = AppArgs.Get("-meta", "http://127.0.0.1:5080");
            _meta = new MetaInternalClient(meta, _battleId, AppArgs.Get("-secret", ""));
            Log($"Battle server starting, roster from {meta}");
            _roster = _meta.GetRoster();
            // The Stopwatch is the only time source for ticks, stats and lingering.
            _clock.Start();
        }

        private void Update()
        {
            if (_quitting) return;
            if (_session == null)
            {
                // the roster task is only polled: nothing of the battle runs off the main thread
                if (_roster != null && _roster.IsCompleted) Begin();
                return;
            }

            // Dispatches received packets and connection events on this thread before the ticks,
            // so the session's handlers and FixedTick never run at the same time.
            _net.PollEvents();
            double now = _clock.Elapsed.TotalSeconds;
            // Example: 0.01 s left over plus a 0.05 s frame gives 0.06 s, which runs three ticks;
            // a 1 s hitch is cut to 0.25 s.
            _accumulator = Math.Min(_accumulator + (float)(now - _lastFrame), MaxBacklogSec);
            _lastFrame = now;
            while (_accumulator >= TickSec)
            {
                _accumulator -= TickSec;
                _session.FixedTick();
            }

            if (now >= _statsAt)
            {
                _statsAt = now + StatsEverySec;
                Log(_session.NetLine());
                var bots = _session.BotLine();
                if (bots != null) Log(bots);
            }

            // Called on every frame after the end, while the session keeps polling and ticking
            // during the linger.
            if (_session.Phase == BattlePhase.Finished && _session.Result != null) Finish(now);
        }

        private void Begin()
        {
            // A faulted or cancelled request counts as no roster and is logged as "request
            // failed".
            var roster = _roster.Status == TaskStatus.RanToCompletion ? _roster.Result : null;
            _roster = null;
            if (roster?.Players == null || roster.Players.Count == 0)
            {
                Log("No roster: " + (roster == null ? "request failed" : "no players"));
                Quit(1);
                return;
            }

            try
            {
                _session = new BattleSession(roster, transform, Log);
            }
            catch (Exception e)
            {
                Log("Battle not built: " + e);
                Quit(1);
                return;
            }

            var listener = new EventBasedNetListener();
            listener.ConnectionRequestEvent += _session.OnConnectionRequest;
            listener.PeerDisconnectedEvent += (peer, _) => _session.OnPeerDisconnected(peer);
            listener.NetworkReceiveEvent += (peer, reader, _, _) =>
            {
                _session.OnReceive(peer, reader);
                // With AutoRecycle off, the reader is recycled here once OnReceive returns, so
                // OnReceive must not keep it.
                reader.Recycle();
            };
            // UpdateTime is in milliseconds (10) and DisconnectTimeout is 10 000 ms, which is 10
            // s.
            _net = new NetManager(listener) { AutoRecycle = false, UpdateTime = 10, DisconnectTimeout = 10000 };
            // Port 0 lets the OS choose; LocalPort below gives the port actually bound.
            if (!_net.Start(AppArgs.GetInt("-port", 0)))
            {
                Log("UDP socket not opened");
                // Cleared so Quit does not disconnect or stop a manager that never started.
                _net = null;
                Quit(2);
                return;
            }

            int port = _net.LocalPort;
            Log($"Battle {roster.MapId}/{_session.Mode} with {roster.Players.Count} players on UDP port {port}");
            // Not awaited: a failed ready report is only logged and the battle goes on; the
            // continuation runs off the main thread and only logs.
            _meta.ReportReady(port).ContinueWith(t =>
            {
                if (t.IsFaulted) Log("Ready not reported: " + t.Exception?.GetBaseException().Message);
            });
            // Resets the frame time so the wait for the roster is not counted as backlog; the
            // first stats line comes 10 s after this point.
            _lastFrame = _clock.Elapsed.TotalSeconds;
            _statsAt = _lastFrame + StatsEverySec;
        }

        /// <summary>Reports the result (with retries) and lingers so the final phase reaches the clients.</summary>
        private void Finish(double now)
        {
            // Set only on the first call, so the linger is measured from the end of the battle
            // even while reporting continues.
            if (_finishedAt < 0) _finishedAt = now;
            if (_exitCode < 0)
            {
                // A new attempt starts only when no request is in flight and the retry delay has
                // passed.
                if (_result == null && now >= _retryAt)
                {
                    _resultAttempts++;
                    _result = _meta.ReportResult(_session.Result);
                }
                else if (_result != null && _result.IsCompleted)
                {
                    if (_result.Status == TaskStatus.RanToCompletion) _exitCode = 0;
                    else
                    {
                        Log("Result not accepted: " + _result.Exception?.GetBaseException().Message);
                        // Attempts 1 and 2 failing each schedule a retry 2 s later; a third
                        // failure sets exit code 3.
                        if (_resultAttempts >= ResultAttempts) _exitCode = 3;
                        _retryAt = now + ResultRetrySec;
                    }
                    _result = null;
                }
            }
            // Accepted 1 s after the end, the server still quits at 5 s; accepted at 7 s, it quits
            // on that same frame.
            if (_exitCode >= 0 && now - _finishedAt >= LingerSec) Quit(_exitCode);
        }

        private void Quit(int code)
        {
            // From here on, Update returns at once for any frames left before the application
            // stops.
            _quitting = true;
            if (_net != null)
            {
                _net.DisconnectAll();
                _net.Stop();
            }
            _meta?.Dispose();
            Log($"Battle server exits with code {code}");
            Application.Quit(code);
        }

        /// <summary>
        /// Every line goes to standard output, prefixed with the battle id.
        /// </summary>
        private void Log(string line) => Console.WriteLine($"[{_battleId}] {line}");
    }
}
