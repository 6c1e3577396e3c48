/*
 * Drives the client from command-line keys for scripted checks. Start copies dev switches into
 * static fields of battle, camera and network classes. It then optionally logs in, creates or
 * joins a room and starts a battle, and finally takes timed screenshots and quits. Side coroutines
 * run in parallel for hangar screens, battle HUD actions and a burst of frames after a shot.
 * Another runs a layout linter that captures each screen at several resolutions and writes a
 * markdown report. Init must supply the GameApp before any step that calls into it, and several
 * sequences end with Application.Quit(0) once their captures are written.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UIElements;
using TankBattles.Core;
using System.IO;
using System.Text;
using TankBattles.Client.UI;
using TankBattles.Shared.Protocol;

namespace TankBattles.Client
{
    /// <summary>
    /// Автоматика для просмотра экрана в dev-клиенте: вход по команде, создание комнаты,
    /// захват кадра в PNG. Без ключей командной строки ничего не делает, поставка не затрагивается.
    /// </summary>
    public sealed class DevAutomation : MonoBehaviour
    {
        private GameApp _app;

        public void Init(GameApp app) => _app = app;

        /// <summary>
        /// True when any of these four keys is present; the other dev keys are read in Start
        /// without being listed here.
        /// </summary>
        public static bool Requested => AppArgs.Has("-devLogin")
                                        || AppArgs.Has("-devScreenshot")
                                        || AppArgs.Has("-devShots")
                                        || AppArgs.Has("-devUiKit");

        /// <summary>
        /// Uses invariant culture, so "0.5" parses the same on machines with a comma decimal
        /// separator; anything unparsable becomes 0.
        /// </summary>
        private static float Parse(string s) => float.TryParse(s, System.Globalization.NumberStyles.Float,
            System.Globalization.CultureInfo.InvariantCulture, out float v) ? v : 0f;

        /// <summary>Последовательный показ экранов ангара: «экран@секунды;экран@секунды».</summary>
        private IEnumerator HangarSequence(string specs)
        {
            // Times in the spec are measured from this coroutine's start, not from app start.
            float start = Time.realtimeSinceStartup;
            var items = specs.Split(';');
            foreach (var item in items)
            {
                // The last '@' splits the screen from its time. With no '@', or one at the very
                // start, the whole item is the screen and it is shown at 0.5 s. For example,
                // "a@2;b@5" shows a at 2 s and b at 5 s. Items are not sorted, so a smaller time
                // after a larger one fires right after its predecessor.
                int at = item.LastIndexOf('@');
                string spec = at > 0 ? item.Substring(0, at) : item;
                float when = at > 0 ? Parse(item.Substring(at + 1)) : 0.5f;
                while (Time.realtimeSinceStartup - start < when) yield return null;
                _app.DevHangar(spec);
            }
        }

        /// <summary>
        /// The argument is an absolute time since app start; for example, 10 means ten seconds
        /// after launch. The screen shown at that moment is then linted under the name "screen".
        /// </summary>
        private IEnumerator LintAt(float at)
        {
            while (Time.realtimeSinceStartup < at) yield return null;
            yield return LintSequence(null);
        }

        /// <summary>Разрешения, на которых линтер снимает экраны.</summary>
        private static readonly Vector2Int[] LintResolutions =
        {
            new Vector2Int(1600, 900),
            new Vector2Int(1440, 900),
            new Vector2Int(1280, 1024),
            new Vector2Int(2560, 1080)
        };

        /// <summary>Прогон линтера вёрстки на всех разрешениях: снимки с разметкой замечаний
        /// и markdown-отчёт; без списка экранов проверяется текущий.</summary>
        private IEnumerator LintSequence(string specs)
        {
            // In the editor, the output folder is resolved relative to the data folder. In a
            // player build, that path is replaced by -devLintOut or by run/lint under the current
            // directory.
            string dir =
                Path.GetFullPath(Path.Combine(Application.dataPath,
                    Application.isEditor ? "../../run/lint" : "../../../../run/lint"));
            if (!Application.isEditor)
                dir = Path.GetFullPath(AppArgs.Get("-devLintOut",
                    Path.Combine(Environment.CurrentDirectory, "run/lint")));
            Directory.CreateDirectory(dir);
            var report = new StringBuilder("# Линтер вёрстки\n\n");
            int total = 0;
            foreach (var res in LintResolutions)
            {
                // The window is resized for each resolution and given 1.2 s to settle before any
                // screen is checked.
                Screen.SetResolution(res.x, res.y, FullScreenMode.Windowed);
                yield return new WaitForSecondsRealtime(1.2f);
                // Without a list, a single pass named "screen" checks whatever is on display,
                // without switching screens.
                foreach (string spec in specs == null ? new[] { "screen" } : specs.Split(';'))
                {
                    if (specs != null) _app.DevHangar(spec);
                    // Each screen gets 0.8 s to build its layout before linting.
                    yield return new WaitForSecondsRealtime(0.8f);
                    var issues = UiLinter.Lint(_app.UiRoot);
                    total += issues.Count;
                    // Colons become underscores, so spec "a:b" at 1600 wide gives a_b_1600.png.
                    // The width in the file name is the requested one, while the report uses the
                    // actual screen size.
                    string name = spec.Replace(':', '_');
                    report.AppendLine(UiLinter.Report(spec,
                        new Vector2Int(Screen.width, Screen.height), issues));
                    var overlay = UiLinter.Overlay(issues, _app.UiRoot);
                    _app.UiRoot.Add(overlay);
                    // Waiting one frame and then the end of the frame makes sure the overlay is
                    // drawn before the capture.
                    yield return null;
                    yield return new WaitForEndOfFrame();
                    ScreenCapture.CaptureScreenshot(Path.Combine(dir,
                        $"{name}_{res.x}.png"));
                    // The overlay stays one more frame so the capture, taken at the end of the
                    // frame, still includes it.
                    yield return null;
                    overlay.RemoveFromHierarchy();
                }
            }
            // The report is written only after all resolutions are done; the app quits with code 0
            // half a second later.
            File.WriteAllText(Path.Combine(dir, "report.md"), report.ToString());
            Debug.Log($"[Lint] замечаний {total} → {dir}");
            yield return new WaitForSecondsRealtime(0.5f);
            Application.Quit(0);
        }

        /// <summary>Расписание действий в бою для dev-проверки HUD: «секунды:действие;...».
        /// shot:путь делает снимок, quit завершает работу, прочее передаётся в DevBattle.</summary>
        private IEnumerator BattleUiSequence(string specs)
        {
            // Unlike HangarSequence, times here are absolute seconds since app start. Items
            // without a number before the first ':' are dropped.
            var plan = new System.Collections.Generic.List<(float, string)>();
            foreach (var item in specs.Split(';'))
            {
                int at = item.IndexOf(':');
                if (at > 0) plan.Add((Parse(item.Substring(0, at)), item.Substring(at + 1)));
            }
            // Sorting lets the spec list actions in any order. For example, "20:quit;5:shot:a.png"
            // captures a.png at 5 s and quits at 20 s.
            plan.Sort((a, b) => a.Item1.CompareTo(b.Item1));
            foreach (var (at, action) in plan)
            {
                while (Time.realtimeSinceStartup < at) yield return null;
                Debug.Log($"[Dev] battle ui: {action}");
                if (action.StartsWith("shot:"))
                {
                    string p = action.Substring(5);
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(p)));
                    ScreenCapture.CaptureScreenshot(p);
                }
                else if (action == "quit") Application.Quit(0);
                else _app.DevBattle(action);
            }
        }

        /// <summary>Мгновения (секунды после выстрела) для серии кадров -devShotSeries;
        /// имена файлов префикс_NN_ммммms.png.</summary>
        private static readonly float[] SeriesTimes = { 0f, .03f, .06f, .10f, .15f,
            .25f, .40f, .60f, .90f, 1.20f, 1.60f };

        /// <summary>
        /// Times count from the moment the triggering shot was seen. Each file name carries the
        /// index and the planned millisecond offset, for example p_03_0100ms.png for prefix p at
        /// index 3, while the log shows the actual offset.
        /// </summary>
        private IEnumerator ShotSeries(string prefix)
        {
            float started = Time.realtimeSinceStartup;
            for (int i = 0; i < SeriesTimes.Length; i++)
            {
                while (Time.realtimeSinceStartup - started < SeriesTimes[i])
                    yield return null;
                string path = $"{prefix}_{i:00}_{(int)(SeriesTimes[i] * 1000):0000}ms.png";
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                ScreenCapture.CaptureScreenshot(path);
                Debug.Log($"[Dev] Screenshot: {path} at +{Time.realtimeSinceStartup - started:0.000} s");
                yield return null;   // кадр должен успеть отрисоваться до следующего снимка
            }
            // Waits a second so the last PNG can be written, then quits.
            yield return new WaitForSecondsRealtime(1f);
            Application.Quit(0);
        }

        private IEnumerator Start()
        {
            // These flags are copied once here; the battle and camera classes read them later from
            // their static fields.
            Battle.ClientBattleWorld.DevDrive = AppArgs.Has("-devDrive") || AppArgs.Has("-devDriveStraight");
            Battle.ClientBattleWorld.DevDriveStraight = AppArgs.Has("-devDriveStraight");
            Battle.ClientBattleWorld.DevAutoFire = AppArgs.Has("-devAutoFire");
            Battle.ClientBattleWorld.DevAutoFireTargetsOnly = AppArgs.Has("-devAutoFireTargetsOnly");
            Battle.BattleWarmup.Disabled = AppArgs.Has("-devNoWarmup");
            Battle.ClientBattleWorld.DevAutoAim = AppArgs.Has("-devAutoAim");
            Battle.BattleCamera.DevSniperAt = Parse(AppArgs.Get("-devSniper", "0"));
            if (AppArgs.Has("-devUiKit"))
            {
                // Waits one frame so the normal UI is in place before it is cleared and replaced
                // by the UI kit preview.
                yield return null;
                _app.UiRoot.Clear();
                _app.UiRoot.Add(UiKitPreview.Build());
            }
            string series = AppArgs.Get("-devShotSeries", null);
            if (!string.IsNullOrEmpty(series))
            {
                Battle.TankVisual.DevTrace = true;
                bool remote = AppArgs.Has("-devShotSeriesRemote");
                int skip = (int)Parse(AppArgs.Get("-devShotSeriesSkip", "0"));
                bool running = false;
                // Shots are ignored while a series is running and when their owner does not match.
                // With -devShotSeriesRemote only other players' shots count; otherwise only own
                // shots do.
                Battle.ClientBattleWorld.DevShot = (shot, own) =>
                {
                    if (running || own == remote) return;
                    Debug.Log($"[Dev] Shot {shot.CaliberMm} mm, {shot.Velocity.Length():0} m/s, own {own}");
                    // The first -devShotSeriesSkip matching shots are only logged; with 2, the
                    // third matching shot starts the series. running is never cleared, so at most
                    // one series is recorded.
                    if (skip-- > 0) return;
                    running = true;
                    StartCoroutine(ShotSeries(series));
                };
            }
            string battleUi = AppArgs.Get("-devBattleUi", null);
            if (!string.IsNullOrEmpty(battleUi)) StartCoroutine(BattleUiSequence(battleUi));
            // Zero or a missing value means no timed lint run.
            float lintAt = Parse(AppArgs.Get("-devLintAt", "0"));
            if (lintAt > 0) StartCoroutine(LintAt(lintAt));
            // Камера/наблюдение: -devCam x,y,z,a,b (фиксированная камера); -devOrbit x,y,z;
            // -devLookAt x,y,z; -devDriveTo x,y;x,y (точки маршрута).
            string cam = AppArgs.Get("-devCam", null);
            // The value must hold five comma-separated numbers: a position followed by two further
            // numbers for the fixed camera.
            if (!string.IsNullOrEmpty(cam))
            {
                var p = cam.Split(',');
                Battle.BattleCamera.DevFixed = (
                    new Vector3(Parse(p[0]), Parse(p[1]), Parse(p[2])),
                    Parse(p[3]), Parse(p[4]));
            }
            string orbit = AppArgs.Get("-devOrbit", null);
            if (!string.IsNullOrEmpty(orbit))
            {
                var p = orbit.Split(',');
                Battle.BattleCamera.DevOrbit = new Vector3(Parse(p[0]), Parse(p[1]), Parse(p[2]));
            }
            string look = AppArgs.Get("-devLookAt", null);
            if (!string.IsNullOrEmpty(look))
            {
                var p = look.Split(',');
                Battle.ClientBattleWorld.DevLookAt = new Vector3(Parse(p[0]), Parse(p[1]), Parse(p[2]));
            }
            // Each ';'-separated item needs exactly two numbers, and malformed items are skipped.
            // For example, "10,20;x;30,40" gives two waypoints.
            string driveTo = AppArgs.Get("-devDriveTo", null);
            if (!string.IsNullOrEmpty(driveTo))
            {
                Battle.ClientBattleWorld.DevDriveTo = new System.Collections.Generic.List<Vector2>();
                foreach (var pair in driveTo.Split(';'))
                {
                    var p = pair.Split(',');
                    if (p.Length == 2)
                        Battle.ClientBattleWorld.DevDriveTo.Add(new Vector2(Parse(p[0]), Parse(p[1])));
                }
            }
            // Set only when the argument parses; otherwise the existing value stays.
            if (float.TryParse(AppArgs.Get("-devDriveSeconds", ""), System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out float ds))
                Battle.ClientBattleWorld.DevDriveSeconds = ds;
            UI.BattleScreen.DevShowDebug = AppArgs.Has("-devDebug");
            BattleClient.DevLagMs = AppArgs.GetInt("-devLag", 0);
            // The key is a whole percent, so -devLoss 25 becomes 0.25.
            BattleClient.DevLoss = AppArgs.GetInt("-devLoss", 0) / 100f;
            string login = AppArgs.Get("-devLogin", null); // ник:пароль
            if (!string.IsNullOrEmpty(login) && login.Contains(':'))
            {
                // Splits at the first colon only, so the password may itself contain colons.
                var p2 = login.Split(new[] { ':' }, 2);
                // The login task is polled each frame. Every following lobby step checks Account
                // and is skipped when it is null.
                var task = _app.DevLogin(AppArgs.Get("-devServer", "127.0.0.1:5080"), p2[0], p2[1]);
                while (!task.IsCompleted) yield return null;

                string vehicle = AppArgs.Get("-devVehicle", null);
                string hangar = AppArgs.Get("-devHangar", null);
                string lint = AppArgs.Get("-devLint", null);
                // Linting after login takes over this coroutine and then ends it, so the room
                // steps and the screenshot schedule below do not run.
                if (!string.IsNullOrEmpty(lint) && _app.Account != null)
                {
                    yield return LintSequence(lint);
                    yield break;
                }
                if (!string.IsNullOrEmpty(hangar) && _app.Account != null)
                    StartCoroutine(HangarSequence(hangar));
                if (AppArgs.Has("-devCreateRoom") && _app.Account != null)
                {
                    int bots = AppArgs.GetInt("-devBots", 0);
                    float skill = Parse(AppArgs.Get("-devBotSkill", ""));
                    // With bots, the team size equals their count clamped to 1..15, so 20 becomes
                    // 15. Without bots it is 7. BotSkill is sent only when -devBotSkill is given.
                    _app.Meta.SendLobby("createRoom", new CreateRoomRequest
                    {
                        Name = "Вечерний Химмельсдорф",
                        MapId = AppArgs.Get("-devMap", "himmelsdorf"),
                        // С ботами размер команды равен их числу (1..15), иначе 7.
                        TeamSize = bots > 0 ? Mathf.Clamp(bots, 1, 15) : 7,
                        Mode = AppArgs.Get("-devMode", "standard"),
                        Bots = bots > 0,
                        BotSkill = AppArgs.Has("-devBotSkill") ? skill : (float?)null
                    });
                    while (_app.Room == null) yield return null;
                    // After choosing the vehicle, this waits up to 3 s for the room roster to show
                    // it on this account, then continues either way.
                    if (vehicle != null)
                    {
                        _app.Meta.SendLobby("setVehicle", new SetVehicleRequest { VehicleId = vehicle });
                        float until = Time.realtimeSinceStartup + 3f;
                        while (Time.realtimeSinceStartup < until && _app.Room?.Members?.Find(m =>
                                   m.AccountId == _app.Account.Id)?.VehicleId != vehicle)
                            yield return null;
                    }
                    if (AppArgs.Has("-devStartBattle"))
                    {
                        while (_app.Room == null) yield return null;
                        // The battle starts only once at least -devPlayers members (default 1) are
                        // present and every member except the owner is ready.
                        int need = AppArgs.GetInt("-devPlayers", 1);
                        while (_app.Room.Members.Count < need
                               || _app.Room.Members.Exists(m =>
                                   m.AccountId != _app.Room.OwnerId && !m.Ready))
                            yield return null;
                        _app.Meta.SendLobby("startBattle", null);
                    }
                }
                else if (AppArgs.Has("-devJoinAny") && _app.Account != null)
                {
                    while (_app.Rooms.Count == 0) yield return null;
                    // Joins the first listed room. Vehicle and team are each followed by a
                    // half-second pause, and the ready flag goes out last.
                    _app.Meta.SendLobby("joinRoom", new JoinRoomRequest { RoomId = _app.Rooms[0].Id });
                    while (_app.Room == null) yield return null;
                    if (vehicle != null)
                    {
                        _app.Meta.SendLobby("setVehicle", new SetVehicleRequest { VehicleId = vehicle });
                        yield return new WaitForSecondsRealtime(0.5f);
                    }
                    int team = AppArgs.GetInt("-devTeam", 0);
                    if (team > 0)
                    {
                        _app.Meta.SendLobby("setTeam", new SetTeamRequest { Team = team });
                        yield return new WaitForSecondsRealtime(0.5f);
                    }
                    _app.Meta.SendLobby("setReady", new SetReadyRequest { Ready = true });
                }
            }

            // Расписание снимков: -devScreenshot одиночный (обратная совместимость)
            // или -devShots t:путь;t:путь с мгновениями в секундах (дробными, InvariantCulture).
            var shots = new System.Collections.Generic.List<(float t, string path)>();
            // The single capture uses -devDelay, which defaults to 3 s.
            string single = AppArgs.Get("-devScreenshot", null);
            if (!string.IsNullOrEmpty(single))
                shots.Add((Parse(AppArgs.Get("-devDelay", "3")), single));
            string many = AppArgs.Get("-devShots", null);
            if (!string.IsNullOrEmpty(many))
                foreach (var part in many.Split(';'))
                {
                    int i = part.IndexOf(':');
                    if (i > 0) shots.Add((Parse(part.Substring(0, i)), part.Substring(i + 1)));
                }
            // Without any capture request, the coroutine ends here and the app keeps running.
            if (shots.Count == 0) yield break;
            shots.Sort((a, b) => a.t.CompareTo(b.t));
            // Schedule times count from here, after the login and lobby steps, not from app start.
            // For example, "2:a.png;5:b.png" captures 2 s and 5 s after this point.
            float started = Time.realtimeSinceStartup;
            foreach (var (t, path) in shots)
            {
                while (Time.realtimeSinceStartup - started < t) yield return null;
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                ScreenCapture.CaptureScreenshot(path);
                Debug.Log($"[Dev] Screenshot: {path}");
                yield return null; // кадр должен успеть отрисоваться до следующего снимка
            }
            yield return new WaitForSecondsRealtime(1f); // дозаписать PNG на диск
            Application.Quit(0);
        }
    }
}
