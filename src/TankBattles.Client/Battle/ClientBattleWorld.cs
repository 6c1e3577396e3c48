/*
 * Builds the client side of a battle from the server welcome: the map, camera, sun, environment,
 * effects and audio, plus one simulated vehicle and one visual per player, all parented under a
 * single root. Server events (snapshots, shots, destructions, phase and player status) fill
 * per-vehicle snapshot buffers and the HUD lists. Update, called once per frame, turns keyboard
 * and mouse into fixed 20 ms input commands and predicts the own tank with them. It sends the
 * newest unacknowledged commands, interpolates other vehicles from their buffers and places the
 * camera. Each own snapshot drops acknowledged commands and replays the rest from the server
 * state, and a decaying offset hides the jump. The static TankVisual.Fx is swapped in by the
 * constructor and restored by Dispose, which also destroys the root.
 */
using System;
using System.Collections.Generic;
using TankBattles.Shared.Battle;
using TankBattles.Shared.Combat;
using TankBattles.Shared.Content;
using TankBattles.Simulation;
using TankBattles.Simulation.Maps;
using UnityEngine;
using UnityEngine.InputSystem;
using Object = UnityEngine.Object;
using Num = System.Numerics;

namespace TankBattles.Client.Battle
{
    /// <summary>Строка сообщений над прицелом.</summary>
    public struct HudMessage
    {
        /// <summary>
        /// Time is taken from Time.unscaledTime; Update drops entries older than MessageLife, and
        /// AddMessage keeps at most five.
        /// </summary>
        public string Text;
        public float Time;
        public ClientBattleWorld.HudTone Tone;
    }

    /// <summary>Всплывающий урон над машиной.</summary>
    public struct DamagePopup
    {
        /// <summary>
        /// Slot is the vehicle that was hit; a popup is only added when the shot end reports
        /// positive HP damage.
        /// </summary>
        public byte Slot;
        public int Amount;
        public float Time;
    }

    /// <summary>Попадание по своему танку: откуда прилетело.</summary>
    public struct HitIndicator
    {
        /// <summary>
        /// From is the muzzle of the recorded shot if its ShotFired was seen, otherwise the
        /// shooter's rendered position or the impact point.
        /// </summary>
        public Vector3 From;
        public bool Damaged;
        public float Time;
    }

    /// <summary>Строка журнала своих выстрелов (отладка, Ctrl+F3).</summary>
    public struct ShotLogEntry
    {
        /// <summary>
        /// One entry per armor contact of an own shot; the log keeps the last eight.
        /// </summary>
        public string Text;
    }

    /// <summary>
    /// Мир боя на клиенте: карта, машины, эффекты и звук. Собирается по приветствию сервера,
    /// питается событиями BattleClient; свой танк предсказывается той же симуляцией, что на сервере,
    /// по своим командам и сверяется по подтверждённому номеру команды. Команды уходят 50 раз в
    /// секунду, неподтверждённые — повторно. Остальные машины показываются с задержкой ~100 мс.
    /// Заполняет всё, что читает экран боя.
    /// </summary>
    public sealed class ClientBattleWorld : IDisposable
    {
        public enum HudTone { Neutral, Good, Warning, Bad }

        // Dev: автопилот, автоогонь, точка прицела, маршрут.
        public static bool DevDrive, DevDriveStraight, DevAutoFire, DevAutoFireTargetsOnly, DevAutoAim;
        /// <summary>
        /// Invoked for every ShotFired message with the shot and whether the own tank fired it.
        /// </summary>
        public static Action<ShotFiredMsg, bool> DevShot;
        /// <summary>
        /// When set, this point replaces the aim point after auto-aim has been applied, so it takes
        /// priority.
        /// </summary>
        public static Vector3? DevLookAt;
        /// <summary>
        /// Route waypoints in world X/Z; _waypoint advances when the predicted position comes
        /// within 5 units of the current one.
        /// </summary>
        public static List<Vector2> DevDriveTo;
        /// <summary>
        /// When positive, the autopilot stops steering and throttling this many seconds after the
        /// Playing phase began.
        /// </summary>
        public static float DevDriveSeconds;

        /// <summary>
        /// One input and simulation step; it also converts server ticks to seconds, e.g. tick 500 ×
        /// 0.02 = 10 s.
        /// </summary>
        private const float StepSec = 0.02f;
        /// <summary>
        /// Caps both the pending command list and the number of commands sent in one input packet.
        /// </summary>
        private const int MaxResend = 50;
        /// <summary>
        /// Other vehicles are drawn this far behind the estimated server time, so two buffered
        /// snapshots usually bracket the render time.
        /// </summary>
        private const float InterpolationDelay = 0.1f;
        /// <summary>
        /// Time scale of the correction decay: the offset shrinks by magnitude × dt / 0.1 per
        /// frame, e.g. 0.5 m at dt 0.02 moves 0.1 m.
        /// </summary>
        private const float CorrectionDecay = 0.1f;
        private const float MessageLife = 6f;
        private const float PopupLife = 1.6f;
        private const float HitLife = 3f;

        /// <summary>
        /// Index i names the module returned by VehicleStatusNet.Module(i); StatusMessages uses
        /// index 0 and 1 for voice cues.
        /// </summary>
        private static readonly string[] ModuleNames =
        {
            "Двигатель", "Боеукладка", "Топливные баки", "Рация", "Левая гусеница", "Правая гусеница",
            "Орудие", "Механизм поворота башни", "Приборы наблюдения",
        };

        /// <summary>
        /// Per-slot client record: the simulated vehicle with its collider, the visual, the
        /// snapshot buffer and the latest status.
        /// </summary>
        private sealed class Tank
        {
            public SimVehicle Vehicle;
            public TankVisual Visual;
            /// <summary>
            /// Server time in seconds with the state, in ascending time order, at most 12 entries,
            /// and cleared after a gap of more than 0.5 s.
            /// </summary>
            public readonly List<(float T, VehicleState S)> Buffer = new List<(float, VehicleState)>();
            /// <summary>
            /// State drawn this frame: the interpolated state for other vehicles, prediction plus
            /// correction for the own tank.
            /// </summary>
            public VehicleState Render;
            /// <summary>
            /// Set by the first snapshot entry for this slot; Visible and the remote getters
            /// require it.
            /// </summary>
            public bool HasState;
            public SnapshotVehicleFlags Flags;
            public VehicleStatusNet Status;
            /// <summary>
            /// Destroyed marks that the visual was switched to a wreck, whether by a snapshot or by
            /// the event. Reported makes each VehicleDestroyedMsg count only once.
            /// </summary>
            public bool Destroyed;
            public bool Reported;
            public int Kills;
        }

        private readonly BattleClient _client;
        private readonly GameObject _root;
        private readonly MapLayout _layout;
        private readonly Dictionary<byte, BattlePlayerInfo> _players = new Dictionary<byte, BattlePlayerInfo>();
        private readonly Dictionary<byte, Tank> _tanks = new Dictionary<byte, Tank>();
        private readonly BattleEffects _effects;
        private readonly BattleAudio _audio;
        private readonly MapBorder _border;
        private readonly BattleWarmup _warmup;
        private readonly Camera _unityCamera;
        private readonly GameObject _environment;
        /// <summary>
        /// Restored into TankVisual.Fx by Dispose, since the constructor overwrites that static
        /// with this battle's effects.
        /// </summary>
        private readonly FxLibrary _previousFx;
        private readonly string _mapId;
        private BattleCamera _camera;
        private BattlePhase _phase;

        // Свой танк: предсказание и неподтверждённые команды.
        private VehicleState _predicted;
        /// <summary>
        /// False until the first snapshot carrying own state; the camera is created at that moment.
        /// </summary>
        private bool _hasOwn;
        /// <summary>
        /// Offset added to the predicted position when rendering, so a reconciliation does not snap
        /// the tank; Update decays it toward zero.
        /// </summary>
        private Vector3 _correction;
        /// <summary>
        /// Commands sent but not yet acknowledged, in ascending Seq order and capped at MaxResend.
        /// They are replayed on every own snapshot.
        /// </summary>
        private readonly List<InputCommand> _pending = new List<InputCommand>();
        /// <summary>
        /// Reused buffer holding pending commands newest first for SendInput.
        /// </summary>
        private readonly List<InputCommand> _newestFirst = new List<InputCommand>();
        /// <summary>
        /// Last issued command number; it is reset to the server's acknowledged number when own
        /// state first arrives.
        /// </summary>
        private uint _seq;
        /// <summary>
        /// Number of the command that carries a local shell change. The server's SelectedShell is
        /// ignored until the acknowledgment reaches it, so a stale snapshot cannot undo the choice.
        /// </summary>
        private uint _shellChangeSeq;
        /// <summary>
        /// Frame time not yet consumed by 20 ms steps; capped at 0.25 s, so one frame runs at most
        /// 12 steps.
        /// </summary>
        private float _accumulator;
        /// <summary>
        /// Consumable key presses gathered between steps and sent in exactly one command.
        /// </summary>
        private InputFlags _oneShotFlags;
        /// <summary>
        /// Start of autopilot timing; negative until first set by DevPilot.
        /// </summary>
        private float _playingSince = -1f;
        private int _waypoint;

        // Снимки.
        private uint _frameTick;
        /// <summary>
        /// One bit per slot (slot &amp; 31) for vehicles present in the current snapshot.
        /// </summary>
        private uint _presentMask;
        /// <summary>
        /// Estimated local time minus server time; NaN until the first snapshot arrives.
        /// </summary>
        private float _clockOffset = float.NaN;
        private readonly List<BaseNet> _bases = new List<BaseNet>();
        /// <summary>
        /// Copied from each own snapshot and counted down locally every frame in between.
        /// </summary>
        private float _reloadLeft;
        private bool _wasLoaded;
        private bool _ownDestroyed;

        // Выстрелы в полёте: дуло и калибр по номеру выстрела.
        private readonly Dictionary<uint, ShotFiredMsg> _shots = new Dictionary<uint, ShotFiredMsg>();
        /// <summary>
        /// Reused trace buffers for the penetration estimate, so TryPenetrationChance does not
        /// allocate them per call.
        /// </summary>
        private readonly TraceResult _probe = new TraceResult();
        private readonly TraceResult _scratch = new TraceResult();

        private readonly List<HudMessage> _messages = new List<HudMessage>();
        private readonly List<DamagePopup> _popups = new List<DamagePopup>();
        private readonly List<HitIndicator> _hits = new List<HitIndicator>();
        private readonly List<string> _killFeed = new List<string>();
        private readonly List<ShotLogEntry> _shotLog = new List<ShotLogEntry>();
        /// <summary>
        /// Reused list of living, known allies passed to SpectatorTargets.Pick.
        /// </summary>
        private readonly List<(byte Id, string Name, Vector3 Pos)> _allies = new List<(byte, string, Vector3)>();

        public ClientBattleWorld(ServerWelcomeMsg welcome, BattleClient client)
        {
            _client = client;
            _mapId = welcome.MapId;
            OwnSlot = welcome.YourSlot;
            _phase = welcome.Phase.Phase;
            foreach (var p in welcome.Players) _players[p.Slot] = p;

            // Everything the battle creates is parented here, so Dispose can remove it with one
            // Destroy.
            _root = new GameObject("Battle");
            _layout = MapBuilder.Build(welcome.MapId, _root.transform, visuals: true, welcome.Mode);

            // Reuses the scene's main camera when there is one; otherwise a camera is created
            // under the root and destroyed with it.
            _unityCamera = UnityEngine.Camera.main;
            if (_unityCamera == null)
            {
                var camGo = new GameObject("Main Camera");
                camGo.transform.SetParent(_root.transform, false);
                _unityCamera = camGo.AddComponent<UnityEngine.Camera>();
            }
            Light sun = null;
            // The first directional light found serves as the sun; if none exists, one is created
            // under the root.
            foreach (var light in Object.FindObjectsByType<Light>(FindObjectsSortMode.None))
                if (light.type == LightType.Directional) { sun = light; break; }
            if (sun == null)
            {
                var sunGo = new GameObject("Sun");
                sunGo.transform.SetParent(_root.transform, false);
                sun = sunGo.AddComponent<Light>();
                sun.type = LightType.Directional;
            }
            _environment = BattleEnvironment.Apply(_mapId, _unityCamera, sun);

            _effects = new BattleEffects(_root.transform);
            // From here until Dispose, any code that draws through TankVisual.Fx uses this
            // battle's effect library.
            _previousFx = TankVisual.Fx;
            TankVisual.Fx = _effects.Fx;
            _audio = new BattleAudio(_root.transform);
            // The ambient flag is true only for one specific map id.
            _audio.StartAmbient(_mapId == "himmelsdorf");
            _effects.OnImpact = OnImpact;

            _border = MapBorder.Create(_root.transform, _layout);
            // The seed depends only on the map id, so decals are laid out the same way every time
            // a map loads.
            int seed = StableSeed(_mapId);
            HitDecals.DecorateStreets(_root.transform, _layout.HalfSize, seed);
            HitDecals.DecorateRuins(_root.transform, seed);
            foreach (var f in _layout.Fires) _effects.Fx.SmokeColumn(_root.transform, f.Position, f.Scale, f.Flames);

            var defs = new List<VehicleDef>();
            foreach (var p in _players.Values)
            {
                var def = p.BuildDef();
                defs.Add(def);
                // Each vehicle starts at the origin and hidden; its real state arrives with
                // snapshots.
                var tank = new Tank { Vehicle = new SimVehicle(p.Slot, def, _root.transform, VehicleState.At(Vector3.zero, 0f)) };
                tank.Visual = new TankVisual(tank.Vehicle.Geometry, _root.transform, $"{p.Nickname} ({def.Id})");
                tank.Visual.Sound = _audio.AttachTank(tank.Visual.Root.transform, def.Id.StartsWith("ussr"), p.Slot == OwnSlot);
                tank.Visual.SetVisible(false);
                // HP shows as full until a snapshot supplies the real status.
                tank.Status.MaxHp = tank.Status.Hp = p.MaxHp;
                _tanks[p.Slot] = tank;
            }
            // Warms up using the defs of all vehicles; Ready stays false until it reports Done.
            _warmup = new BattleWarmup(_unityCamera, defs);
            MinimapTexture = BuildMinimap(_layout.HalfSize);
        }

        #region Что читает экран

        /// <summary>
        /// Ready needs own state, a camera and a finished warmup; Camera returns null until then.
        /// </summary>
        public bool Ready => _hasOwn && _camera != null && _warmup.Done;
        public BattleCamera Camera => Ready ? _camera : null;
        public byte OwnSlot { get; }
        public IReadOnlyDictionary<byte, BattlePlayerInfo> Players => _players;
        public int TeamOf(byte slot) => _players.TryGetValue(slot, out var p) ? p.Team : 0;
        public string Name(byte slot) => _players.TryGetValue(slot, out var p) ? p.Nickname : "";

        public SimVehicle Own => _tanks.TryGetValue(OwnSlot, out var t) ? t.Vehicle : null;
        public bool HasOwnCombat { get; private set; }
        public OwnCombatNet OwnCombat { get; private set; }
        public VehicleStatusNet OwnStatus { get; private set; }
        /// <summary>
        /// True once the own destroy event arrived or the latest own status is flagged destroyed.
        /// </summary>
        public bool OwnDestroyed => _ownDestroyed || (HasOwnCombat && OwnStatus.Destroyed);
        /// <summary>
        /// Prediction plus the decaying correction; this is what is rendered and what the camera
        /// follows.
        /// </summary>
        public VehicleState OwnRenderState
        {
            get
            {
                var s = _predicted;
                s.Position += _correction;
                return s;
            }
        }
        /// <summary>
        /// Multiplying by 3.6 turns metres per second into km/h, e.g. 10 → 36.
        /// </summary>
        public float SpeedKmh => Own != null ? Own.Sim.ForwardSpeed * 3.6f : 0f;
        public CruiseController Cruise { get; } = new CruiseController();
        public int SelectedShell { get; private set; }
        /// <summary>
        /// Fraction of the reload done, e.g. total 8 s with 2 s left → 0.75. It is 1 without combat
        /// data or when the total is zero.
        /// </summary>
        public float ReloadProgress => HasOwnCombat && OwnCombat.ReloadTotal > 0f
            ? Mathf.Clamp01(1f - _reloadLeft / OwnCombat.ReloadTotal) : 1f;
        public bool Loaded => HasOwnCombat && OwnCombat.LoadedShell >= 0;
        /// <summary>
        /// Atan of spread per 100 units gives the cone angle in radians, e.g. 0.4 → about 0.004. It
        /// is scaled by the server's AimFactor only when that is positive.
        /// </summary>
        public float DispersionAngle => Own == null ? 0f
            : Mathf.Atan(Own.Def.Gun.Dispersion100 / 100f) * (HasOwnCombat && OwnCombat.AimFactor > 0f ? OwnCombat.AimFactor : 1f);

        /// <summary>
        /// 255 means no slot; the same sentinel is used for the spectated slot and the search
        /// results.
        /// </summary>
        public byte TargetSlot { get; private set; } = 255;
        public bool Spectating => SpectatedSlot != 255;
        public byte SpectatedSlot { get; private set; } = 255;
        public string DeathMessage { get; private set; }

        public IReadOnlyList<HudMessage> Messages => _messages;
        public IReadOnlyList<DamagePopup> Popups => _popups;
        public IEnumerable<HitIndicator> Hits => _hits;
        public float LastDamagedAt { get; private set; } = -100f;
        public IReadOnlyList<string> KillFeed => _killFeed;
        public int KillFeedTotal { get; private set; }
        public int KillsOf(byte slot) => _tanks.TryGetValue(slot, out var t) ? t.Kills : 0;
        public IEnumerable<BaseNet> Bases => _bases;
        public IEnumerable<BaseZone> BaseZones => _layout.Bases;
        public float MapHalfSize => _layout.HalfSize;
        public string MapName => _layout.Name;
        public Texture2D MinimapTexture { get; }
        public IEnumerable<ShotLogEntry> ShotLog => _shotLog;
        public uint LastServerTick => _frameTick;
        public int ReplayCount { get; private set; }
        public float LastCorrection { get; private set; }

        /// <summary>
        /// Needs Own and the camera; it casts from the gun pivot along the barrel direction of the
        /// rendered own state.
        /// </summary>
        public Vector3 GunAimPoint()
        {
            var state = OwnRenderState;
            Own.Sim.GunPose(in state, out var pivot, out var direction);
            return _camera.CastAim(pivot, direction, Own.Hull);
        }

        /// <summary>
        /// Aims from the gun pivot toward the camera's aim point against the target's interpolated
        /// pose. It returns false when nothing is hit within MaxAimDistance or the selected shell
        /// is out of range.
        /// </summary>
        public bool TryPenetrationChance(out float chance)
        {
            chance = 0f;
            if (_camera == null || Own == null || TargetSlot == 255 || !_tanks.TryGetValue(TargetSlot, out var target)) return false;
            var shells = Own.Def.Gun.Shells;
            if (shells == null || SelectedShell >= shells.Length) return false;
            var state = OwnRenderState;
            Own.Sim.GunPose(in state, out var pivot, out _);
            var dir = (_camera.AimPoint - pivot).normalized;
            var model = ArmorModel.For(target.Vehicle.Def);
            var pose = PoseOf(target.Render);
            float contact = ShotPath.FirstContact(model, pose, pivot.ToNumerics(), dir.ToNumerics(),
                BattleCamera.MaxAimDistance, shells[SelectedShell], _probe);
            if (float.IsInfinity(contact)) return false;
            chance = ShotPath.PenetrationChance(model, pose, pivot.ToNumerics(), dir.ToNumerics(), contact, 0f,
                shells[SelectedShell], _scratch);
            return true;
        }

        /// <summary>
        /// Compares squared distances from the camera aim point, or from the predicted position
        /// while there is no camera; skips allies, hidden and destroyed vehicles.
        /// </summary>
        public bool TryNearestVisibleEnemy(out byte slot)
        {
            slot = 255;
            var from = _camera != null ? _camera.AimPoint : _predicted.Position;
            float best = float.MaxValue;
            int team = TeamOf(OwnSlot);
            foreach (var kv in _tanks)
            {
                if (kv.Key == OwnSlot || TeamOf(kv.Key) == team || !Visible(kv.Key, kv.Value) || kv.Value.Destroyed) continue;
                float d = (kv.Value.Render.Position - from).sqrMagnitude;
                if (d < best) { best = d; slot = kv.Key; }
            }
            return slot != 255;
        }

        /// <summary>
        /// Height is clearance plus hull plus turret height. The own tank needs own state; other
        /// vehicles must be visible.
        /// </summary>
        public bool TryGetVehiclePosition(byte slot, out Vector3 pos, out float height)
        {
            pos = default;
            height = 0f;
            if (!_tanks.TryGetValue(slot, out var t)) return false;
            if (slot == OwnSlot)
            {
                if (!_hasOwn) return false;
                pos = OwnRenderState.Position;
            }
            else
            {
                if (!Visible(slot, t)) return false;
                pos = t.Render.Position;
            }
            var g = t.Vehicle.Geometry;
            height = g.Clearance + g.HullHeight + g.TurretHeight;
            return true;
        }

        public bool TryGetRemoteStatus(byte slot, out VehicleStatusNet status)
        {
            status = default;
            // Only vehicles other than the own one, with a state received from snapshots.
            if (slot == OwnSlot || !_tanks.TryGetValue(slot, out var t) || !t.HasState) return false;
            status = t.Status;
            return true;
        }

        public bool TryGetRemote(byte slot, out Vector3 pos, out float yaw, out SnapshotVehicleFlags flags)
        {
            pos = default;
            yaw = 0f;
            flags = SnapshotVehicleFlags.None;
            if (slot == OwnSlot || !_tanks.TryGetValue(slot, out var t) || !Visible(slot, t)) return false;
            pos = t.Render.Position;
            // Yaw is the hull's Euler Y angle in degrees.
            yaw = t.Render.Rotation.eulerAngles.y;
            flags = t.Flags;
            return true;
        }

        public void VoiceOutcome(bool victory) => _audio.Voice(victory ? "Victory" : "Defeat");

        #endregion

        #region События сервера

        /// <summary>
        /// Matches by account id; the struct is copied, changed and written back because dictionary
        /// values cannot be changed in place.
        /// </summary>
        public void OnPlayerStatus(PlayerStatusMsg msg)
        {
            foreach (var kv in _players)
            {
                if (kv.Value.AccountId != msg.AccountId) continue;
                var p = kv.Value;
                p.Connected = msg.Connected;
                _players[kv.Key] = p;
                break;
            }
        }

        public void OnPhase(PhaseUpdateMsg msg) => _phase = msg.Phase;

        /// <summary>
        /// A snapshot can arrive in several parts with the same tick; only the first part of a
        /// newer tick updates the present mask and the clock.
        /// </summary>
        public void OnSnapshot(SnapshotMsg msg)
        {
            if (msg.ServerTick < _frameTick) return; // опоздавшая часть старого снимка
            float now = Time.unscaledTime;
            float serverTime = msg.ServerTick * StepSec;
            if (msg.ServerTick > _frameTick)
            {
                _frameTick = msg.ServerTick;
                _presentMask = msg.PresentMask;
                float offset = now - serverTime;
                // A smaller offset (a faster packet) is adopted at once; a larger one moves the
                // estimate only 5%. E.g. 10.25 then 10.40 → 10.2575.
                _clockOffset = float.IsNaN(_clockOffset) || offset < _clockOffset ? offset : Mathf.Lerp(_clockOffset, offset, 0.05f);
            }

            if (msg.Others != null)
                foreach (var v in msg.Others)
                {
                    if (v.Slot == OwnSlot || !_tanks.TryGetValue(v.Slot, out var t)) continue;
                    var buffer = t.Buffer;
                    // Entries not newer than the last buffered one are skipped, keeping the buffer
                    // in ascending time order.
                    if (buffer.Count > 0 && buffer[buffer.Count - 1].T >= serverTime) continue;
                    if (buffer.Count > 0 && serverTime - buffer[buffer.Count - 1].T > 0.5f) buffer.Clear(); // снова в снимке после пропажи
                    buffer.Add((serverTime, VehicleState.FromNet(v.State)));
                    // Keeps only the newest 12 states.
                    if (buffer.Count > 12) buffer.RemoveAt(0);
                    // The first state received also seeds Render, so the vehicle has a pose before
                    // interpolation runs.
                    if (!t.HasState) t.Render = buffer[0].S;
                    t.HasState = true;
                    t.Flags = v.Flags;
                    t.Status = v.Status;
                    // MaxHp comes from the player list, or 0 for an unknown slot.
                    t.Status.MaxHp = _players.TryGetValue(v.Slot, out var info) ? info.MaxHp : (ushort)0;
                    t.Visual.SetBurning(v.Status.OnFire);
                    if (v.Status.Destroyed && !t.Destroyed) // уничтожен до нашего подключения
                    {
                        t.Destroyed = true;
                        t.Visual.SetDestroyed((v.Status.Flags & VehicleStatusFlags.AmmoRackExploded) != 0);
                    }
                }

            if (msg.HasBases)
            {
                _bases.Clear();
                _bases.AddRange(msg.Bases);
            }
            if (msg.HasOwn) OnOwn(msg);
        }

        /// <summary>
        /// Applies own status and combat data, then reconciles the predicted tank with the server
        /// state.
        /// </summary>
        private void OnOwn(in SnapshotMsg msg)
        {
            var previous = OwnStatus;
            bool had = HasOwnCombat;
            OwnStatus = msg.OwnStatus;
            OwnCombat = msg.OwnCombat;
            HasOwnCombat = true;
            _reloadLeft = msg.OwnCombat.ReloadLeft;
            // The server's shell choice is adopted only once it has acknowledged the command that
            // carried the local change.
            if (_shellChangeSeq <= msg.AckInputSeq) SelectedShell = msg.OwnCombat.SelectedShell;
            // The reload cue plays only on a change from unloaded to loaded, and not on the first
            // own snapshot.
            if (Loaded && !_wasLoaded && had) _audio.Reloaded();
            _wasLoaded = Loaded;
            if (had) StatusMessages(previous, msg.OwnStatus);
            var own = _tanks[OwnSlot];
            own.Visual.SetBurning(msg.OwnStatus.OnFire);
            if (msg.OwnStatus.Destroyed && !own.Destroyed)
            {
                own.Destroyed = true;
                own.Visual.SetDestroyed((msg.OwnStatus.Flags & VehicleStatusFlags.AmmoRackExploded) != 0);
            }

            var server = VehicleState.FromNet(msg.Own);
            uint ack = msg.AckInputSeq;
            // Commands up to the acknowledged number are already applied in the server state and
            // must not be replayed.
            _pending.RemoveAll(c => c.Seq <= ack);
            if (!_hasOwn)
            {
                _hasOwn = true;
                // _seq continues from the acknowledged number, so new commands follow those the
                // server has already processed.
                _seq = ack;   // при возвращении в бой сервер уже обработал команды до этого номера
                _predicted = server;
                own.Vehicle.State = server;
                own.Vehicle.SyncCollider();
                own.Visual.SetVisible(true);
                _camera = new BattleCamera(_unityCamera, server.Rotation.eulerAngles.y);
                return;
            }
            // Position shown before reconciliation, so the correction can keep the view
            // continuous.
            Vector3 before = _predicted.Position + _correction;
            var s = server;
            // Modifiers are set before the replay so it uses the latest damage, as InputStep does.
            ApplyModifiers();
            foreach (var c in _pending) StepOwn(ref s, c);
            ReplayCount = _pending.Count;
            LastCorrection = Vector3.Distance(_predicted.Position, s.Position);
            _predicted = s;
            // Keeps the drawn position unchanged this frame, e.g. shown at x=10, replay gives 10.3
            // → correction −0.3, which Update then decays.
            _correction = before - s.Position;
            own.Vehicle.State = s;
            own.Vehicle.SyncCollider();
        }

        public void OnShotFired(ShotFiredMsg shot)
        {
            bool own = shot.Shooter == OwnSlot;
            _shots[shot.ShotId] = shot;
            // Bounds the map when ShotEnd messages go missing, at the cost of dropping muzzle data
            // for shots still in flight.
            if (_shots.Count > 256) _shots.Clear();
            _effects.OnShotFired(shot);
            _audio.ShotFired(shot, own);
            if (_tanks.TryGetValue(shot.Shooter, out var t))
                t.Visual.Recoil(shot.CaliberMm, shot.Velocity.ToUnity());
            DevShot?.Invoke(shot, own);
        }

        public void OnShotEnded(ShotEndMsg end)
        {
            float now = Time.unscaledTime;
            _effects.OnShotEnded(end);
            // Whether the ShotFired was seen decides the hit origin and the recoil values below.
            bool fired = _shots.TryGetValue(end.ShotId, out var shot);
            _shots.Remove(end.ShotId);
            if (end.Target != ShotEndMsg.NoTarget && end.HpDamage > 0)
            {
                _popups.Add(new DamagePopup { Slot = end.Target, Amount = end.HpDamage, Time = now });
            }

            if (end.Shooter == OwnSlot)
            {
                if (end.Target != ShotEndMsg.NoTarget) ShotMessage(end, now);
                if (end.Contacts != null)
                    foreach (var c in end.Contacts)
                    {
                        _shotLog.Add(new ShotLogEntry { Text = $"{Name(end.Target)}: {c.Result}, {c.Thickness:0} мм под {c.ImpactAngle:0}° → {c.EffectiveArmor:0} мм, пробитие {c.Penetration:0} мм" });
                        if (_shotLog.Count > 8) _shotLog.RemoveAt(0);
                    }
            }

            if (end.Target == OwnSlot)
            {
                Vector3 from = fired ? shot.Muzzle.ToUnity()
                    : _tanks.TryGetValue(end.Shooter, out var shooter) ? shooter.Render.Position : end.Point.ToUnity();
                _hits.Add(new HitIndicator { From = from, Damaged = end.HpDamage > 0, Time = now });
                LastDamagedAt = now;
                if (_camera != null && Own != null)
                    _camera.Kick(TankVisual.ShotKick(fired ? shot.CaliberMm : 85f, fired ? shot.Velocity.Length() : 800f, Own.Def.MassKg / 1000f));
                if (end.HpDamage > 0) AddMessage($"Попадание по нам: −{end.HpDamage}", HudTone.Bad);
                else if (end.Outcome == ShotOutcome.Ricochet) AddMessage("Рикошет от брони", HudTone.Neutral);
                else AddMessage("Броня выдержала", HudTone.Neutral);
            }
        }

        public void OnVehicleDestroyed(VehicleDestroyedMsg msg)
        {
            // Each destruction is handled only once per slot, even if the message repeats.
            if (!_tanks.TryGetValue(msg.Slot, out var t) || t.Reported) return;
            t.Reported = true;
            if (!t.Destroyed)
            {
                t.Destroyed = true;
                // Own flags come from OwnStatus, because the own tank's status is not updated from
                // snapshot entries.
                var flags = msg.Slot == OwnSlot ? OwnStatus.Flags : t.Status.Flags;
                t.Visual.SetDestroyed(msg.Reason == DestroyReason.AmmoRackExplosion || (flags & VehicleStatusFlags.AmmoRackExploded) != 0);
            }
            t.Status.Flags |= VehicleStatusFlags.Destroyed;
            t.Status.Hp = 0;
            _audio.VehicleExploded(msg.Slot == OwnSlot ? OwnRenderState.Position : t.Render.Position);
            if (msg.Killer != VehicleDestroyedMsg.NoKiller && _tanks.TryGetValue(msg.Killer, out var killer)) killer.Kills++;

            string victim = $"{Name(msg.Slot)} ({VehicleName(msg.Slot)})";
            _killFeed.Add(msg.Killer != VehicleDestroyedMsg.NoKiller
                ? $"{Name(msg.Killer)} ({VehicleName(msg.Killer)}) уничтожил {victim}"
                : $"{Name(msg.Slot)}: {ReasonText(msg.Reason)}");
            if (_killFeed.Count > 10) _killFeed.RemoveAt(0);
            KillFeedTotal++;

            if (msg.Slot == OwnSlot)
            {
                _ownDestroyed = true;
                Cruise.Cancel();
                // Prediction stops once the own tank is destroyed, so unacknowledged commands are
                // dropped.
                _pending.Clear();
                DeathMessage = msg.Killer != VehicleDestroyedMsg.NoKiller
                    ? $"ВАС УНИЧТОЖИЛ {Name(msg.Killer)} ({VehicleName(msg.Killer)})"
                    : $"ТАНК УНИЧТОЖЕН: {ReasonText(msg.Reason)}";
                _audio.Voice("Destroyed");
            }
            // If the watched ally dies, spectating restarts from no slot on the next
            // UpdateSpectating.
            if (msg.Slot == SpectatedSlot) SpectatedSlot = 255;
        }

        #endregion

        #region Кадр

        /// <summary>
        /// Runs once per frame: input steps and sending, local timers, vehicle rendering,
        /// spectating, camera, target, effects and expiry of HUD entries.
        /// </summary>
        public void Update(float dt, bool inputEnabled)
        {
            float now = Time.unscaledTime;
            if (!_warmup.Done) _warmup.Step();
            var keys = Keyboard.current;
            var mouse = Mouse.current;

            if (_hasOwn && !OwnDestroyed)
            {
                if (inputEnabled && keys != null)
                {
                    if (keys.rKey.wasPressedThisFrame) Cruise.Increment(now);
                    if (keys.fKey.wasPressedThisFrame) Cruise.Decrement(now);
                    if (keys.wKey.wasPressedThisFrame || keys.sKey.wasPressedThisFrame) Cruise.Cancel();
                    var shells = Own.Def.Gun.Shells;
                    // Digits 1–3 pick shell 0–2 only if it exists and differs. The change is tied
                    // to the next command number, which InputStep will issue.
                    for (int i = 0; i < 3; i++)
                        if (keys[Key.Digit1 + i].wasPressedThisFrame && shells != null && i < shells.Length && i != SelectedShell)
                        {
                            SelectedShell = i;
                            _shellChangeSeq = _seq + 1;
                        }
                    if (keys.digit4Key.wasPressedThisFrame) _oneShotFlags |= InputFlags.Consumable1;
                    if (keys.digit5Key.wasPressedThisFrame) _oneShotFlags |= InputFlags.Consumable2;
                    if (keys[Key.Digit6].wasPressedThisFrame) _oneShotFlags |= InputFlags.Consumable3;
                }
                // The cap stops a long frame from running a burst of steps; the extra time is
                // dropped.
                _accumulator = Mathf.Min(_accumulator + dt, 0.25f);
                bool stepped = false;
                while (_accumulator >= StepSec)
                {
                    _accumulator -= StepSec;
                    InputStep(inputEnabled, keys, mouse);
                    stepped = true;
                }
                if (stepped)
                {
                    _newestFirst.Clear();
                    // Sends up to 50 pending commands newest first, so a lost packet is covered by
                    // the next one.
                    for (int i = _pending.Count - 1; i >= 0 && _newestFirst.Count < MaxResend; i--) _newestFirst.Add(_pending[i]);
                    _client.SendInput(_newestFirst);
                }
            }
            if (HasOwnCombat) _reloadLeft = Mathf.Max(0f, _reloadLeft - dt);
            // The minimum step of 0.001 makes the correction reach exactly zero instead of
            // shrinking forever.
            _correction = Vector3.MoveTowards(_correction, Vector3.zero,
                Mathf.Max(_correction.magnitude * dt / CorrectionDecay, 0.001f));

            // Машины: своя по предсказанию, чужие с задержкой интерполяции.
            float renderTime = now - (float.IsNaN(_clockOffset) ? now : _clockOffset) - InterpolationDelay;
            foreach (var kv in _tanks)
            {
                var t = kv.Value;
                bool own = kv.Key == OwnSlot;
                bool visible = own ? _hasOwn : Visible(kv.Key, t);
                if (!own)
                {
                    // Vehicles missing from the latest snapshot have their body and visual hidden
                    // and are skipped.
                    t.Vehicle.Body.SetActive(visible);
                    t.Visual.SetVisible(visible);
                    if (!visible) continue;
                    t.Render = Interpolate(t.Buffer, renderTime);
                    t.Vehicle.State = t.Render;
                    t.Vehicle.SyncCollider();
                }
                else
                {
                    if (!visible) continue;
                    t.Render = OwnRenderState;
                }
                // Wheel probing uses the rendered state, so wheels follow what is drawn.
                t.Vehicle.Sim.ProbeWheels(t.Render);
                t.Visual.Apply(t.Render, t.Vehicle.Sim.WheelOffset);
                t.Visual.Animate(dt);
            }

            // Runs before the camera is placed, so a newly chosen spectated slot takes effect this
            // frame.
            UpdateSpectating(inputEnabled, keys, mouse);
            if (_camera != null)
            {
                _camera.HandleInput(inputEnabled);
                if (Spectating && _tanks.TryGetValue(SpectatedSlot, out var watched))
                    _camera.Place(watched.Render, watched.Vehicle.Sim, watched.Vehicle.Hull);
                else
                    _camera.Place(OwnRenderState, Own.Sim, Own.Hull);
                UpdateTarget();
            }
            _border?.SetFocus(_hasOwn ? OwnRenderState.Position : Vector3.zero);
            _effects.Update(dt);
            _audio.Update();

            // Expiry is measured with unscaled time, matching the time stamps of the entries.
            _messages.RemoveAll(m => now - m.Time > MessageLife);
            _popups.RemoveAll(p => now - p.Time > PopupLife);
            _hits.RemoveAll(h => now - h.Time > HitLife);
        }

        /// <summary>Один шаг управления (20 мс): команда, предсказание своего танка.</summary>
        private void InputStep(bool inputEnabled, Keyboard keys, Mouse mouse)
        {
            // Throttle and steer are −1, 0 or 1 from the opposing keys; cruise supplies throttle
            // only while neither W nor S is held.
            int throttle = 0, steer = 0;
            var flags = InputFlags.None;
            if (inputEnabled && keys != null)
            {
                throttle = (keys.wKey.isPressed ? 1 : 0) - (keys.sKey.isPressed ? 1 : 0);
                steer = (keys.dKey.isPressed ? 1 : 0) - (keys.aKey.isPressed ? 1 : 0);
                if (!keys.wKey.isPressed && !keys.sKey.isPressed && Cruise.Mode != CruiseMode.Off)
                {
                    throttle = Cruise.Throttle;
                    flags |= Cruise.Flags;
                }
            }
            if (inputEnabled && mouse != null)
            {
                if (mouse.leftButton.isPressed) flags |= InputFlags.Fire;
                if (mouse.rightButton.isPressed) flags |= InputFlags.GunLocked;
            }
            // One-shot flags are consumed only while input is enabled; otherwise they wait for a
            // step where it is.
            if (inputEnabled)
            {
                flags |= _oneShotFlags;
                _oneShotFlags = InputFlags.None;
            }

            // Without a camera, aims 100 units ahead and 2 up in the predicted tank's frame.
            Vector3 aim = _camera != null ? _camera.AimPoint
                : _predicted.Position + _predicted.Rotation * new Vector3(0f, 2f, 100f);
            if (DevAutoAim && TryNearestVisibleEnemy(out byte enemy))
                aim = _tanks[enemy].Render.Position + Vector3.up * 1.5f;
            if (DevLookAt is { } look) aim = look;
            DevPilot(ref throttle, ref steer, ref flags);

            // The command number is pre-incremented, so numbers start one above the resynced
            // acknowledgment.
            var cmd = new InputCommand
            {
                Seq = ++_seq,
                Throttle = (sbyte)throttle,
                Steer = (sbyte)steer,
                Flags = flags,
                AimPoint = aim.ToNumerics(),
                Shell = (byte)SelectedShell,
            };
            _pending.Add(cmd);
            // Beyond the cap the oldest command is dropped and can no longer be resent or
            // replayed.
            if (_pending.Count > MaxResend) _pending.RemoveAt(0);

            ApplyModifiers();
            StepOwn(ref _predicted, cmd);
            var own = _tanks[OwnSlot].Vehicle;
            own.State = _predicted;
            own.SyncCollider();
        }

        /// <summary>
        /// In Preview the gun is locked for the prediction. The step also passes whether the phase
        /// is anything but Playing.
        /// </summary>
        private void StepOwn(ref VehicleState s, in InputCommand cmd)
        {
            var own = Own;
            var ctrl = VehicleControls.From(cmd);
            if (_phase == BattlePhase.Preview) ctrl.GunLocked = true; // до начала боя орудие в походном
            own.Sim.Step(ref s, in ctrl, StepSec, _phase != BattlePhase.Playing, own.Hull);
        }

        /// <summary>Повреждения модулей из последнего снимка — как их выставляет сервер.</summary>
        private void ApplyModifiers()
        {
            // Without combat data, the modifiers already on the simulation stay unchanged.
            if (!HasOwnCombat) return;
            var c = OwnCombat;
            var own = Own;
            own.Sim.Modifiers = new VehicleModifiers
            {
                PowerFactor = c.EnginePowerFactor,
                HullTraverseFactor = c.HullTraverseFactor,
                TurretTraverseFactor = c.TurretTraverseFactor,
                Immobilized = c.Immobilized,
                TurretJammed = c.TurretJammed,
                Dead = OwnStatus.Destroyed,
            };
            // The aim speed for the simulation comes from the loaded and the selected shell.
            own.Sim.ShellSpeed = Ballistics.AimSpeed(own.Def, c.LoadedShell, SelectedShell);
        }

        private void DevPilot(ref int throttle, ref int steer, ref InputFlags flags)
        {
            // Auto-fire needs a loaded gun; with targets-only, it also needs a target under the
            // crosshair or a visible enemy when auto-aim is on.
            if (DevAutoFire && Loaded && (!DevAutoFireTargetsOnly || TargetSlot != 255 || (DevAutoAim && TryNearestVisibleEnemy(out _))))
                flags |= InputFlags.Fire;
            bool route = DevDriveTo != null && _waypoint < DevDriveTo.Count;
            if (!DevDrive && !route) return;
            // Время езды считается с начала боя: на отсчёте танк стоит.
            if (_phase != BattlePhase.Playing || _playingSince < 0f) _playingSince = Time.unscaledTime;
            if (DevDriveSeconds > 0f && Time.unscaledTime - _playingSince > DevDriveSeconds) return;
            throttle = 1;
            if (DevDriveStraight && !route) { steer = 0; return; }
            Vector3 goal;
            if (route)
            {
                var w = DevDriveTo[_waypoint];
                goal = new Vector3(w.x, _predicted.Position.y, w.y);
                // A waypoint counts as reached within 5 units on X/Z; after the last one, throttle
                // drops to zero.
                if (Vector2.Distance(new Vector2(_predicted.Position.x, _predicted.Position.z), w) < 5f)
                {
                    _waypoint++;
                    if (_waypoint >= DevDriveTo.Count) { throttle = 0; return; }
                }
            }
            else goal = EnemyBase();
            // Steers toward the goal in local space with a ±5° dead zone, e.g. local (3, 0, 10) →
            // about 16.7° → steer right.
            Vector3 local = Quaternion.Inverse(_predicted.Rotation) * (goal - _predicted.Position);
            float angle = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
            steer = angle > 5f ? 1 : angle < -5f ? -1 : 0;
        }

        private Vector3 EnemyBase()
        {
            int team = TeamOf(OwnSlot);
            // Prefers a base of another team, then a neutral one, then the map origin.
            foreach (var b in _layout.Bases) if (b.Team != 0 && b.Team != team) return b.Center;
            foreach (var b in _layout.Bases) if (b.Team == 0) return b.Center;
            return Vector3.zero;
        }

        private void UpdateSpectating(bool inputEnabled, Keyboard keys, Mouse mouse)
        {
            if (!OwnDestroyed) { SpectatedSlot = 255; return; }
            _allies.Clear();
            int team = TeamOf(OwnSlot);
            foreach (var kv in _tanks)
                if (kv.Key != OwnSlot && TeamOf(kv.Key) == team && !kv.Value.Destroyed && kv.Value.HasState)
                    _allies.Add((kv.Key, Name(kv.Key), kv.Value.Render.Position));
            int step = 0;
            if (inputEnabled)
            {
                if (mouse != null && mouse.leftButton.wasPressedThisFrame) step = 1;
                if (mouse != null && mouse.rightButton.wasPressedThisFrame) step = -1;
                if (keys != null && keys.rightArrowKey.wasPressedThisFrame) step = 1;
                if (keys != null && keys.leftArrowKey.wasPressedThisFrame) step = -1;
            }
            // Only allies that are alive and have received state are candidates; the latest input
            // chooses the step direction.
            SpectatedSlot = SpectatorTargets.Pick(_allies, SpectatedSlot, step, _predicted.Position);
        }

        /// <summary>Цель под прицелом: ближайший живой противник, чей силуэт луч прицела задевает раньше мира.</summary>
        private void UpdateTarget()
        {
            byte target = 255;
            if (!OwnDestroyed)
            {
                var ray = _camera.AimRay;
                // A vehicle hit farther than the world surface the aim ray reaches, plus 1 unit,
                // is behind cover and is ignored.
                float world = Vector3.Distance(ray.origin, _camera.AimPoint) + 1f;
                float best = float.MaxValue;
                int team = TeamOf(OwnSlot);
                foreach (var kv in _tanks)
                {
                    var t = kv.Value;
                    if (kv.Key == OwnSlot || TeamOf(kv.Key) == team || t.Destroyed || !Visible(kv.Key, t)) continue;
                    if (t.Visual.Raycast(ray.origin, ray.direction, BattleCamera.MaxAimDistance, out float d) && d < world && d < best)
                    {
                        best = d;
                        target = kv.Key;
                    }
                }
            }
            // The outline is touched only when the target changes; it is cleared only if this
            // world owns it.
            if (target == TargetSlot) return;
            TargetSlot = target;
            if (target != 255) TargetOutline.Set(this, _tanks[target].Visual.Renderers, TargetOutline.Enemy);
            else if (TargetOutline.Owner == this) TargetOutline.Clear();
        }

        #endregion

        #region Сообщения

        private void AddMessage(string text, HudTone tone)
        {
            _messages.Add(new HudMessage { Text = text, Time = Time.unscaledTime, Tone = tone });
            // Oldest message is dropped beyond five.
            if (_messages.Count > 5) _messages.RemoveAt(0);
        }

        private void ShotMessage(in ShotEndMsg end, float now)
        {
            string who = Name(end.Target);
            // Only own shots with a target get here; unknown outcomes show a message only if they
            // did damage.
            switch (end.Outcome)
            {
                case ShotOutcome.Penetration:
                    AddMessage(end.HpDamage > 0 ? $"Пробитие! {who}: −{end.HpDamage}" : $"Пробитие без урона: {who}",
                        end.HpDamage > 0 ? HudTone.Good : HudTone.Warning);
                    break;
                case ShotOutcome.Ricochet:
                    AddMessage($"Рикошет: {who}", HudTone.Warning);
                    break;
                case ShotOutcome.NoPenetration:
                    AddMessage($"Не пробил: {who}", HudTone.Warning);
                    break;
                case ShotOutcome.HitSpacedOnly:
                    AddMessage($"Попадание в экран: {who}", HudTone.Warning);
                    break;
                case ShotOutcome.ExplosionOnArmor:
                    AddMessage(end.HpDamage > 0 ? $"Разрыв на броне: {who}: −{end.HpDamage}" : $"Разрыв на броне: {who}",
                        end.HpDamage > 0 ? HudTone.Good : HudTone.Warning);
                    break;
                default:
                    if (end.HpDamage > 0) AddMessage($"Попадание: {who}: −{end.HpDamage}", HudTone.Good);
                    break;
            }
        }

        /// <summary>Изменения своих модулей, экипажа и пожара между снимками.</summary>
        private void StatusMessages(in VehicleStatusNet was, in VehicleStatusNet now)
        {
            // Reports only a worsening of each module; higher ModuleCondition values are treated
            // as worse.
            for (int i = 0; i < ModuleNames.Length; i++)
            {
                var before = was.Module(i);
                var after = now.Module(i);
                if (after <= before) continue;
                bool destroyed = after == ModuleCondition.Destroyed;
                AddMessage($"{ModuleNames[i]}: {(destroyed ? "уничтожен" : "повреждён")}", destroyed ? HudTone.Bad : HudTone.Warning);
                if (i == 0 && destroyed) _audio.Voice("EngineDestroyed");
                if (i == 1) _audio.Voice("Ammo");
            }
            var crew = Own.Def.Crew ?? Array.Empty<CrewRoles>();
            // Bit i of CrewKnockedOut matches crew member i; at most eight members are checked,
            // and only newly knocked-out ones are reported.
            for (int i = 0; i < crew.Length && i < 8; i++)
            {
                int bit = 1 << i;
                if ((now.CrewKnockedOut & bit) != 0 && (was.CrewKnockedOut & bit) == 0)
                    AddMessage($"{CrewName(crew[i])} выбыл", HudTone.Bad);
            }
            if (now.OnFire && !was.OnFire)
            {
                AddMessage("Пожар!", HudTone.Bad);
                _audio.Voice("Fire");
            }
        }

        /// <summary>
        /// The first matching role flag in this order names the member; no match falls back to the
        /// radio operator.
        /// </summary>
        private static string CrewName(CrewRoles r) =>
            (r & CrewRoles.Commander) != 0 ? "Командир"
            : (r & CrewRoles.Gunner) != 0 ? "Наводчик"
            : (r & CrewRoles.Driver) != 0 ? "Механик-водитель"
            : (r & CrewRoles.Loader) != 0 ? "Заряжающий"
            : "Радист";

        private static string ReasonText(DestroyReason reason) => reason switch
        {
            DestroyReason.Fire => "сгорел",
            DestroyReason.AmmoRackExplosion => "взрыв боеукладки",
            DestroyReason.CrewKilled => "экипаж выведен из строя",
            DestroyReason.RamDeath => "таран",
            DestroyReason.FallDeath => "падение",
            _ => "уничтожен",
        };

        private string VehicleName(byte slot)
        {
            if (!_players.TryGetValue(slot, out var p)) return "";
            // Prefers the catalog short name, then the raw vehicle id, then an empty string.
            return Catalog.FindVehicle(p.VehicleId)?.ShortName ?? p.VehicleId ?? "";
        }

        #endregion

        /// <summary>
        /// Plays the impact sound, then marks each armor contact on the target's model with the
        /// travel, caliber and whether the shell was HE.
        /// </summary>
        private void OnImpact(ShotEndMsg end, BattleEffects.ImpactInfo info)
        {
            _audio.Impact(end);
            if (end.Target == ShotEndMsg.NoTarget || end.Contacts == null || !_tanks.TryGetValue(end.Target, out var t)) return;
            foreach (var c in end.Contacts)
                t.Visual.AddHitMark(c.HullPoint.ToUnity(), c.Result, info.Travel, info.CaliberMm, info.Kind == ShellKind.HE);
        }

        /// <summary>Машина есть в последнем снимке (бит PresentMask) и её состояние известно.</summary>
        private bool Visible(byte slot, Tank t) => t.HasState && (_presentMask & (1u << (slot & 31))) != 0;

        /// <summary>
        /// Searches from the newest pair backward; e.g. times 9.80 and 9.84 with render time 9.82
        /// give k = 0.5. Times before the buffer clamp to the first state, times after it to the
        /// last.
        /// </summary>
        private static VehicleState Interpolate(List<(float T, VehicleState S)> buffer, float time)
        {
            if (buffer.Count == 0) return default;
            if (time <= buffer[0].T) return buffer[0].S;
            for (int i = buffer.Count - 1; i > 0; i--)
            {
                var (t0, a) = buffer[i - 1];
                var (t1, b) = buffer[i];
                if (time < t0) continue;
                if (time >= t1) return b;
                // The 1e-4 floor avoids dividing by zero when two entries share a time.
                float k = (time - t0) / Mathf.Max(1e-4f, t1 - t0);
                // Fields not blended here come from the newer state.
                var s = b;
                s.Position = Vector3.Lerp(a.Position, b.Position, k);
                s.Rotation = Quaternion.Slerp(a.Rotation, b.Rotation, k);
                s.Velocity = Vector3.Lerp(a.Velocity, b.Velocity, k);
                s.TurretYaw = Mathf.LerpAngle(a.TurretYaw, b.TurretYaw, k);
                s.GunPitch = Mathf.Lerp(a.GunPitch, b.GunPitch, k);
                return s;
            }
            return buffer[buffer.Count - 1].S;
        }

        private static VehiclePose PoseOf(in VehicleState s) =>
            new VehiclePose(s.Position.ToNumerics(), s.Rotation.ToNumerics(), s.TurretYaw, s.GunPitch);

        private static int StableSeed(string id)
        {
            // Integer multiply-add over the characters, e.g. "ab" → (17·31+97)·31+98 = 19442.
            // Unlike string.GetHashCode, it gives the same seed on every run.
            int h = 17;
            foreach (char c in id ?? "") h = h * 31 + c;
            return h;
        }

        /// <summary>Миникарта без отдельной камеры: лучи сверху по сетке, грунт по высоте, постройки серым.</summary>
        private static Texture2D BuildMinimap(float half)
        {
            // Each of the 64×64 pixels maps to its cell centre in world space, e.g. x=0 with half
            // 200 → −196.875. A ray is cast down from 300 over 600 units.
            const int size = 64;
            var texture = new Texture2D(size, size) { name = "Minimap" };
            var ground = new Color(0.36f, 0.40f, 0.26f);
            var high = new Color(0.55f, 0.52f, 0.38f);
            var building = new Color(0.42f, 0.41f, 0.40f);
            var empty = new Color(0.12f, 0.13f, 0.11f);
            for (int y = 0; y < size; y++)
                for (int x = 0; x < size; x++)
                {
                    float wx = ((x + 0.5f) / size * 2f - 1f) * half;
                    float wz = ((y + 0.5f) / size * 2f - 1f) * half;
                    Color c = empty;
                    // Ground colliders are tinted by height, full at 30 units; other hits are
                    // drawn as buildings; a miss stays the empty color.
                    if (Physics.Raycast(new Vector3(wx, 300f, wz), Vector3.down, out RaycastHit hit, 600f, GameLayers.WorldMask, QueryTriggerInteraction.Ignore))
                        c = VehicleSim.GroundColliders.Contains(hit.collider)
                            ? Color.Lerp(ground, high, Mathf.Clamp01(hit.point.y / 30f))
                            : building;
                    texture.SetPixel(x, y, c);
                }
            texture.Apply();
            return texture;
        }

        /// <summary>
        /// Cancels the warmup, releases the target outline if this world owns it and restores the
        /// previous Fx before destroying the environment and the root.
        /// </summary>
        public void Dispose()
        {
            _warmup.Cancel();
            if (TargetOutline.Owner == this) TargetOutline.Clear();
            TankVisual.Fx = _previousFx;
            if (_environment != null) Object.Destroy(_environment);
            Object.Destroy(_root);
        }
    }
}
