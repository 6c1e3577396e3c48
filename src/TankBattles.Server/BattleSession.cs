/*
 * Runs one server-side battle from a roster. The constructor builds the map, one vehicle and
 * combatant per roster entry, spotting, base captures and the bot director. The network callbacks
 * accept peers by join token, queue their inputs and route chat. FixedTick then advances each 0.02
 * s step in a fixed order: phase, vehicle simulation, combat, capture, spotting, event broadcast
 * and victory check. Snapshots go out every second tick. Every outgoing message is built in the
 * single shared _writer, which is reset and then sent before the next message is written. Finish
 * fills Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LiteNetLib;
using LiteNetLib.Utils;
using TankBattles.Shared.Battle;
using TankBattles.Shared.Combat;
using TankBattles.Shared.Content;
using TankBattles.Shared.Protocol;
using TankBattles.Simulation;
using TankBattles.Simulation.Maps;
using static TankBattles.Simulation.VehicleCollisions;
using UnityEngine;

namespace TankBattles.Server
{
    /// <summary>One battle: simulation, player management and state transitions.</summary>
    public sealed class BattleSession
    {
        private readonly BattleRosterDto _roster;
        /// <summary>
        /// Holds human players only, keyed by join token; ToDictionary throws if two humans share a
        /// token.
        /// </summary>
        private readonly Dictionary<string, Player> _byToken;
        /// <summary>
        /// Index equals slot, because slots are handed out in the same order players are added, so
        /// _players[slot] is used everywhere to map a combatant back to its player.
        /// </summary>
        private readonly List<Player> _players;
        private readonly Action<string> _log;
        private readonly ServerCombat _combat;
        private readonly List<SimVehicle> _vehicles = new List<SimVehicle>();
        private readonly SpottingSystem _spotting;
        /// <summary>
        /// Shared by every send in the session; each sender resets it, writes one message and sends
        /// it before anything else touches it.
        /// </summary>
        private readonly NetDataWriter _writer = new NetDataWriter();
        private readonly List<InputCommand> _inputScratch = new List<InputCommand>();
        private readonly List<SnapshotVehicle> _snapshotScratch = new List<SnapshotVehicle>();
        private readonly List<BaseCapture> _bases = new List<BaseCapture>();
        private readonly List<Impact> _impacts = new List<Impact>();
        /// <summary>
        /// For each live shot id, a bitmask of the slots that received its ShotFired, so the
        /// matching ShotEnd reaches the same players.
        /// </summary>
        private readonly Dictionary<uint, ulong> _shotRecipients = new Dictionary<uint, ulong>();

        /// <summary>
        /// Largest angle between a player's line of aim and the muzzle of a shooter it does not see
        /// at which the shot is still sent to that player.
        /// </summary>
        public const float UnspottedTracerAngle = 25f;
        /// <summary>
        /// Loading moves on after this long if at least one player is present, and aborts the
        /// battle after twice this long.
        /// </summary>
        public const float LoadingTimeoutSec = 60f;
        public const float EmptyBattleTimeoutSec = 30f;
        private readonly List<BaseNet> _baseScratch = new List<BaseNet>();
        /// <summary>
        /// Reset by SetPhase and Finish; _elapsed below keeps running, feeds the chat limiter and
        /// becomes the result's duration.
        /// </summary>
        private float _phaseTime;
        private float _elapsed;
        /// <summary>
        /// Pairs of (spotting team, spotted slot), so an enemy is credited to a scout only the
        /// first time its team discovers it.
        /// </summary>
        private readonly HashSet<(int, byte)> _discovered = new HashSet<(int, byte)>();

        public BattleSession(BattleRosterDto roster, Transform worldRoot, Action<string> log)
        {
            _roster = roster;
            // A null logger becomes a no-op, so later _log calls need no null check.
            _log = log ?? (_ => { });
            // An unknown mode falls back to Standard, and that resolved mode, not the roster's,
            // drives map building, capture rate and timeout winner.
            Mode = BattleModes.IsKnown(roster.Mode) ? roster.Mode : BattleModes.Standard;
            Map = MapBuilder.Build(roster.MapId, worldRoot, false, Mode);
            _combat = new ServerCombat(roster.BattleId?.GetHashCode() ?? 1);
            _players = new List<Player>();
            // Spawn counter per team index 0–2; Clamp keeps any other team value inside the array.
            // Two team-1 players get spawn indices 0 and 1.
            var counters = new int[3];
            byte slot = 0;
            // Sorting by team and then account id makes slot assignment deterministic: lower team
            // numbers get the lower slots, numbered consecutively from 0.
            foreach (var p in roster.Players.OrderBy(p => p.Team).ThenBy(p => p.AccountId))
            {
                // If Build returns null, the first starter vehicle's definition is used instead.
                var def = VehicleConfig.Build(p.VehicleId, p.Setup, p.Crew) ?? VehicleData.Find(Catalog.StarterVehicles[0]);
                var spawn = Map.SpawnFor(p.Team, counters[Mathf.Clamp(p.Team, 0, 2)]++);
                var vehicle = new SimVehicle(slot, def, worldRoot, VehicleState.At(spawn.Position, spawn.Yaw));
                _vehicles.Add(vehicle);
                var player = new Player
                {
                    Info = p,
                    Slot = slot,
                    Vehicle = vehicle,
                    Combat = _combat.Add(slot, p.Team, vehicle),
                };
                // The starting ammo count includes the shell already in the breech, so ResultOf
                // can subtract both rack and loaded shell. 30 in the rack plus one loaded gives
                // 31.
                player.AmmoAtStart = (int[])player.Combat.State.Ammo.Clone();
                if (player.Combat.State.LoadedShell >= 0) player.AmmoAtStart[player.Combat.State.LoadedShell]++;
                _players.Add(player);
                slot++;
            }

            _combat.DamageDone = OnDamage;
            _combat.CritsDone = (shooter, target, n) =>
            {
                // One entry is added per critical hit, so a target can appear several times in
                // Crits.
                for (int i = 0; i < n; i++) _players[shooter.Slot].Stats.Crits.Add(_players[target.Slot].Info.AccountId);
            };
            _combat.Killed = (killer, target) =>
            {
                // A kill with no killer records nothing.
                if (killer != null) _players[killer.Slot].Stats.Killed.Add(_players[target.Slot].Info.AccountId);
            };

            // Spotting uses its own generator, seeded from the same battle hash XORed with a fixed
            // constant, so its draws differ from the combat generator's.
            _spotting = new SpottingSystem(_combat.Combatants, new CombatRandom((roster.BattleId?.GetHashCode() ?? 1) ^ 0x5eed));
            foreach (var zone in Map.Bases)
                _bases.Add(new BaseCapture(zone.Team, zone.Center.ToNumerics(), zone.Radius,
                    Mode == BattleModes.Encounter ? BaseCapture.EncounterRate : 1f));
            _byToken = _players.Where(p => !p.Bot).ToDictionary(p => p.Info.JoinToken);

            // Flushes the spawned vehicles' transforms to physics before the bot director is
            // created, so physics queries see them at their spawns.
            Physics.SyncTransforms();
            // Bots perceive the battle only through Senses, which applies the same visibility
            // rules as human players.
            _bots = new Bots.BotDirector(Map, Mode, _combat.Combatants, new Senses(this),
                _players.Where(p => p.Bot).Select(p => (p.Slot, p.Info.BotSkill)), roster.BattleId?.GetHashCode() ?? 1, _log);
        }

        public BattlePhase Phase { get; private set; }
        public string Mode { get; }
        public uint Tick { get; private set; }
        public MapLayout Map { get; }
        /// <summary>Half size used to quantize positions, derived from the map's extent.</summary>
        private float PositionHalfSize => NetMath.PositionHalfSizeFor(Map.HalfSize);
        public BattleResultDto Result { get; private set; }

        public void OnConnectionRequest(ConnectionRequest request)
        {
            // Rejects unreadable requests, any protocol version other than 5, a finished battle,
            // and tokens that are missing or not in _byToken, which also excludes every bot.
            if (!ConnectRequest.TryRead(request.Data, out var data)
                || data.ProtocolVersion != 5
                || Phase == BattlePhase.Finished
                || data.JoinToken == null || !_byToken.TryGetValue(data.JoinToken, out var player))
            {
                _log($"Rejected connection from {request.RemoteEndPoint}");
                request.Reject();
                return;
            }
            // A reconnecting player's earlier peer is dropped; OnPeerDisconnected then ignores it
            // because it is no longer player.Peer.
            player.Peer?.Disconnect();
            player.Peer = request.Accept();
            // The Tag is how OnReceive and OnPeerDisconnected find the player for a peer.
            player.Peer.Tag = player;
            _log($"{player.Info.Nickname} connected from {request.RemoteEndPoint}");

            // The welcome carries the whole roster and the current phase with its time left, so a
            // player joining mid-battle can rebuild the state.
            var welcome = new ServerWelcomeMsg
            {
                BattleId = _roster.BattleId,
                MapId = _roster.MapId,
                Mode = Mode,
                YourAccountId = player.Info.AccountId,
                YourSlot = player.Slot,
                ServerTick = Tick,
                PositionHalfSize = PositionHalfSize,
                Phase = CurrentPhaseMsg(),
                Players = _players.Select(ToInfo).ToList(),
            };
            _writer.Reset();
            welcome.Write(_writer);
            player.Peer.Send(_writer, DeliveryMethod.ReliableOrdered);

            // Sent to every connected player, including the one that just joined.
            BroadcastStatus(player);
        }

        public void OnPeerDisconnected(NetPeer peer)
        {
            // Ignores peers without a player and peers replaced by a reconnect, so a stale
            // disconnect cannot clear the new connection.
            if (peer.Tag is not Player player || player.Peer != peer) return;
            player.Peer = null;
            _log($"{player.Info.Nickname} disconnected");
            // The vehicle stays in the battle; only the connection flag changes, which Present and
            // the empty-battle timer read.
            BroadcastStatus(player);
        }

        public void OnReceive(NetPeer peer, NetPacketReader reader)
        {
            // Stale peers and empty packets are dropped before the type byte is read.
            if (peer.Tag is not Player player || player.Peer != peer || reader.AvailableBytes < 1) return;
            var type = (BattleMsg)reader.GetByte();
            // Unknown message types, and chat messages that fail to parse, fall through and are
            // ignored.
            switch (type)
            {
                case BattleMsg.ClientInput:
                    ClientInputMsg.Read(reader, _inputScratch);
                    player.Input.Add(_inputScratch);
                    break;
                case BattleMsg.LeaveRequest:
                    // A deliberate leave drops the connection at once; a lost one is left
                    // to the timeout, so the player can come back into the same battle.
                    peer.Disconnect();
                    break;
                case BattleMsg.ChatSend when ChatSendMsg.TryRead(reader, out var chat):
                    OnChat(player, chat);
                    break;
            }
        }

        // ---- Chat -----------------------------------------------------------

        private void OnChat(Player sender, ChatSendMsg m)
        {
            // No chat is relayed once the battle has finished.
            if (Phase == BattlePhase.Finished) return;
            bool alive = !sender.Combat.State.IsDestroyed;
            // Defaults to the team channel with no target, no cell and empty text; each kind below
            // fills in only its own fields.
            var msg = new ChatMsg { Sender = sender.Slot, Channel = ChatChannel.Team, Kind = m.Kind, Target = ChatMsg.NoTarget, Cell = ChatMsg.NoCell, Text = "" };
            switch (m.Kind)
            {
                case ChatKind.Text:
                    msg.Text = BattleChat.Sanitize(m.Text);
                    // Text that sanitises to nothing is dropped, and any channel other than All
                    // becomes Team.
                    if (msg.Text.Length == 0) return;
                    msg.Channel = m.Channel == ChatChannel.All ? ChatChannel.All : ChatChannel.Team;
                    break;
                case ChatKind.Quick:
                    // Destroyed senders cannot send quick commands; None and anything past
                    // AttackTarget are rejected.
                    if (!alive || m.Command == QuickCommand.None || m.Command > QuickCommand.AttackTarget) return;
                    msg.Command = m.Command;
                    if (m.Command == QuickCommand.Reload)
                        msg.Value = (ushort)Math.Ceiling(Math.Max(0f, sender.Combat.State.ReloadLeft));
                    if (m.Command == QuickCommand.AttackTarget)
                    {
                        if (m.Target >= _players.Count) return;
                        var other = _players[m.Target];
                        // AttackTarget is only relayed for a living enemy that the sender
                        // currently sees.
                        if (other.Info.Team == sender.Info.Team || other.Combat.State.IsDestroyed || !Sees(sender, other)) return;
                        msg.Target = m.Target;
                    }
                    break;
                case ChatKind.MapPing:
                    // Pings need a living sender and a cell index from 0 to 99.
                    if (!alive || m.Cell >= 100) return;
                    msg.Cell = m.Cell;
                    break;
                default:
                    return;
            }
            // The rate limit is checked only after validation, so rejected messages return before
            // they reach the limiter.
            if (!_chatLimiter.TryConsume(sender.Slot, _elapsed)) return;
            _writer.Reset();
            msg.Write(_writer);
            // All-channel messages go to everyone; team messages go to the sender's team, the
            // sender included.
            foreach (var p in _players)
                if (msg.Channel == ChatChannel.All || p.Info.Team == sender.Info.Team)
                    p.Peer?.Send(_writer, DeliveryMethod.ReliableOrdered);
            if (m.Kind == ChatKind.Text) _log($"chat [{msg.Channel}] {sender.Info.Nickname}: {msg.Text}");
        }

        private readonly ChatRateLimiter _chatLimiter = new ChatRateLimiter();
        private readonly List<InputCommand> _botCommand = new List<InputCommand>(1);
        private readonly DevDamage _devDamage = DevDamage.FromEnvironment();

        /// <summary>
        /// Allies are always visible. A destroyed recipient sees destroyed enemies and those
        /// spotted by its team. A living one uses its own per-slot visibility.
        /// </summary>
        private bool Sees(Player recipient, Player other)
        {
            if (other.Info.Team == recipient.Info.Team) return true;
            if (recipient.Combat.State.IsDestroyed)
                return other.Combat.State.IsDestroyed || _spotting.Tracker.SpottedByTeam(_spotting.Units, recipient.Info.Team, _spotting.UnitOf(other.Slot));
            return _spotting.VisibleTo(recipient.Slot, other.Slot);
        }

        // ---- Simulation -----------------------------------------------------

        public void FixedTick()
        {
            // A fixed step of 0.02 s means 50 ticks per second and, with the even-tick test below,
            // 25 snapshot rounds per second.
            float dt = 0.02f;
            Tick++;

            if (Phase != BattlePhase.Finished)
            {
                // The phase updates first, so a phase change already applies to this tick's
                // movement, firing and capture.
                UpdatePhase(dt);
                SimulateVehicles(dt);
                if (Phase == BattlePhase.Playing) _devDamage?.Update(_phaseTime, _combat.Combatants, _log);
                _combat.Tick(dt);
                UpdateCapture(dt);
                // Spotting is recomputed only every TicksPerUpdate ticks, and discovery credit is
                // taken right after each update.
                if (Tick % SpottingSystem.TicksPerUpdate == 0) { _spotting.Update(_combat.Now); CreditSpotting(); }
                BroadcastCombatEvents();
                CheckVictory();
            }

            // Snapshots continue after the battle finishes, so clients keep receiving the final
            // state.
            if (Tick % 2 == 0)
                SendSnapshots();
        }

        private void SimulateVehicles(float dt)
        {
            bool active = Phase == BattlePhase.Playing;
            bool preview = Phase == BattlePhase.Preview;
            // Bots get the current base states before any of them thinks this tick.
            _bots.UpdateBases(_bases);
            foreach (var player in _players)
            {
                if (player.Bot)
                {
                    // A bot's single command goes through the same input buffer as a human's, so
                    // both are consumed identically by Next.
                    _botCommand.Clear();
                    _botCommand.Add(_bots.Think(player.Slot, Tick, _combat.Now, Phase == BattlePhase.Playing));
                    player.Input.Add(_botCommand);
                }
                var cmd = player.Input.Next();
                var ctrl = VehicleControls.From(cmd);
                if (preview) ctrl.GunLocked = true; // the gun rests in the hull until the battle starts
                // A command with sequence 0 gets an aim point 100 units ahead and 2 up along the
                // hull's facing.
                if (cmd.Seq == 0) ctrl.AimPoint = player.Vehicle.State.Position + player.Vehicle.State.Rotation * new Vector3(0f, 2f, 100f);
                // Firing is allowed only in the Playing phase.
                _combat.ApplyInput(player.Combat, cmd, Phase == BattlePhase.Playing);
                player.Aim = ctrl.AimPoint;
                _spotting.Aim[player.Slot] = player.Aim;
                // The combatant's current modifiers and ballistic speed are handed to the vehicle
                // simulation before it steps.
                player.Vehicle.Sim.Modifiers = ServerCombat.ModifiersOf(player.Combat.State);
                player.Vehicle.Sim.ShellSpeed = ServerCombat.BallisticSpeedOf(player.Combat);
                player.Vehicle.Sim.Step(ref player.Vehicle.State, in ctrl, dt, !active, player.Vehicle.Hull);
                // A landing impact reported by the step becomes fall damage.
                if (player.Vehicle.Sim.LastImpactSpeed > 0f) _combat.ApplyFall(player.Combat, player.Vehicle.Sim.LastImpactSpeed);
            }

            _impacts.Clear();
            // Collisions are resolved only after every vehicle has moved, and each impact becomes
            // ram damage between the two combatants.
            VehicleCollisions.ResolveAll(_vehicles, _impacts);
            foreach (var impact in _impacts)
                _combat.ApplyRam(_players[impact.A.Slot].Combat, _players[impact.B.Slot].Combat, impact.ClosingSpeed);
            foreach (var v in _vehicles) v.SyncCollider();
            // Colliders and transforms are flushed so later physics queries this tick use the new
            // positions.
            Physics.SyncTransforms();
        }

        /// <summary>Sent every second tick; distant vehicles are thinned further through SnapshotRate.</summary>
        private void SendSnapshots()
        {
            // Base states are built once per round and shared by every recipient's snapshot.
            _baseScratch.Clear();
            foreach (var b in _bases) _baseScratch.Add(new BaseNet
            {
                Team = (byte)b.OwnerTeam, Points = b.Points, Capturers = (byte)b.Capturers,
                CapturingTeam = (byte)b.CapturingTeam, Paused = b.Paused,
            });

            // The round counter lets SnapshotRate spread thinned vehicles over different rounds by
            // slot.
            uint cycle = Tick / 2;
            foreach (var player in _players)
            {
                if (player.Bot) continue;
                if (player.Peer == null) continue; // a vanished player needs nothing

                _snapshotScratch.Clear();
                uint present = 0;
                Vector3 me = player.Vehicle.State.Position;
                // a destroyed player spectates: everything goes out every cycle regardless of distance
                bool near = FullRateSnapshots || player.Combat.State.IsDestroyed;
                foreach (var other in _players)
                {
                    if (other == player) continue;
                    bool allied = other.Info.Team == player.Info.Team;
                    // Enemies the recipient cannot see are left out entirely and get no presence
                    // bit.
                    if (!allied && !Sees(player, other)) continue;
                    var flags = SnapshotVehicleFlags.None;
                    // Allies are always marked spotted; an enemy is marked when the recipient's
                    // team spots it.
                    if (allied || _spotting.Tracker.SpottedByTeam(_spotting.Units, player.Info.Team, _spotting.UnitOf(other.Slot))) flags |= SnapshotVehicleFlags.Spotted;
                    // Allies are marked tracked when the recipient is destroyed or in contact with
                    // them.
                    if (allied && (player.Combat.State.IsDestroyed || _spotting.InContact(player.Slot, other.Slot))) flags |= SnapshotVehicleFlags.Tracked;
                    present |= 1u << other.Slot;

                    // A distant vehicle goes out at a lower rate; its presence bit is set regardless.
                    Vector3 otherPos = other.Vehicle.State.Position;
                    // A thinned vehicle keeps its presence bit but sends no state this round; the
                    // count feeds NetLine.
                    if (!SnapshotRate.Send(Vector3.Distance(me, otherPos), Vector3.Distance(player.Aim, otherPos), near, cycle, other.Slot)) { _snapshotThinned++; continue; }

                    _snapshotScratch.Add(new SnapshotVehicle { Slot = other.Slot, Flags = flags,
                        State = other.Vehicle.State.ToNet(), Status = VehicleStatusNet.From(other.Combat.State) });
                }

                var snapshot = new SnapshotMsg
                {
                    ServerTick = Tick,
                    PresentMask = present,
                    AckInputSeq = player.Input.LastProcessed,
                    HasOwn = true,
                    Own = player.Vehicle.State.ToNet(),
                    OwnStatus = VehicleStatusNet.From(player.Combat.State),
                    OwnCombat = OwnCombatOf(player),
                    Others = _snapshotScratch,
                    Bases = _baseScratch,
                };
                int limit = player.Peer.GetMaxSinglePacketSize(DeliveryMethod.Unreliable);
                // The snapshot is split into as many parts as the peer's unreliable packet limit
                // requires, and each part is written and sent separately.
                int parts = snapshot.PlanParts(limit, out int kept, out int share);
                for (var idx = 0; idx < parts; idx++)
                {
                    _writer.Reset();
                    snapshot.WritePart(_writer, idx, parts, kept, share, PositionHalfSize);
                    player.Peer.Send(_writer, DeliveryMethod.Unreliable);
                    _snapshotMax = Math.Max(_snapshotMax, _writer.Length);
                    _snapshotBytes += _writer.Length;
                    _snapshotPackets++;
                }
                _snapshotCount++;
                _snapshotPartsMax = Math.Max(_snapshotPartsMax, parts);
                _snapshotLimit = limit;
            }
        }

        /// <summary>
        /// Static, so it affects every session in the process.
        /// </summary>
        public static bool FullRateSnapshots;
        private int _snapshotMax;
        private int _snapshotCount;
        private int _snapshotPackets;
        private int _snapshotPartsMax;
        private int _snapshotLimit;
        private int _snapshotThinned;
        private long _snapshotBytes;

        /// <summary>Snapshot traffic since the last call; the counters are reset afterwards.</summary>
        public string NetLine()
        {
            // The average is an integer division and is 0 when no packets were sent.
            var line = $"snapshots {_snapshotCount} in {_snapshotPackets} packets, avg {(_snapshotPackets > 0 ? _snapshotBytes / _snapshotPackets : 0)} B, max {_snapshotMax} B, parts max {_snapshotPartsMax}, limit {_snapshotLimit} B, far skipped {_snapshotThinned}";
            _snapshotMax = _snapshotCount = _snapshotPackets = _snapshotPartsMax = _snapshotThinned = 0;
            _snapshotBytes = 0;
            return line;
        }

        /// <summary>Shots in this battle that ended on a vehicle of the shooter's own team.</summary>
        public int AllyHits { get; private set; }

        private void BroadcastCombatEvents()
        {
            // Each shot is serialised once and sent only to players that SeesShot accepts, and
            // their slots are remembered for the shot's end.
            foreach (var shot in _combat.Fired)
            {
                _writer.Reset();
                shot.Write(_writer);
                ulong recipients = 0;
                foreach (var player in _players)
                    if (SeesShot(player, shot))
                    {
                        recipients |= 1UL << player.Slot;
                        player.Peer?.Send(_writer, DeliveryMethod.ReliableOrdered);
                    }
                _shotRecipients[shot.ShotId] = recipients;
            }
            foreach (var end in _combat.Ended)
            {
                // Counts hits on a valid target of the shooter's own team.
                if (end.Target != ShotEndMsg.NoTarget && end.Target < _players.Count
                    && _players[end.Target].Info.Team == _players[end.Shooter].Info.Team) AllyHits++;
                _writer.Reset();
                end.Write(_writer);
                // An unknown shot id leaves the mask at 0, so only the target and shooter get its
                // end; removing the entry keeps the map from growing.
                _shotRecipients.TryGetValue(end.ShotId, out var recipients);
                _shotRecipients.Remove(end.ShotId);
                foreach (var player in _players) // those who got the shot, plus its target and shooter
                    if ((recipients & (1UL << player.Slot)) != 0 || player.Slot == end.Target || player.Slot == end.Shooter)
                        player.Peer?.Send(_writer, DeliveryMethod.ReliableOrdered);
            }
            // Destructions go to everyone, whatever their visibility.
            foreach (var destroyed in _combat.Destroyed)
            {
                _writer.Reset();
                destroyed.Write(_writer);
                SendToAll(DeliveryMethod.ReliableOrdered);
                _log($"Vehicle {destroyed.Slot} destroyed ({destroyed.Reason}) by {destroyed.Killer}");
            }
            // Clears this tick's event lists so no event is broadcast twice.
            _combat.ClearOutputs();
        }

        /// <summary>
        /// Whether a player gets the shot: it fired it, it sees the shooter, or — while alive — the
        /// muzzle is within optics range and close to its line of aim.
        /// </summary>
        private bool SeesShot(Player p, in ShotFiredMsg shot)
        {
            if (p.Slot == shot.Shooter) return true;
            var shooter = _players[shot.Shooter];
            if (Sees(p, shooter)) return true;
            if (p.Combat.State.IsDestroyed) return false; // no optics left
            var muzzle = new Vector3(shot.Muzzle.X, shot.Muzzle.Y, shot.Muzzle.Z);
            // Distances and angles are measured from a point 2 units above the vehicle's position.
            var eye = p.Vehicle.State.Position + Vector3.up * 2f;
            var toShell = muzzle - eye;
            // A muzzle more than 445 units from that point is never shown.
            if (toShell.magnitude > 445f) return false; // beyond its optics
            var toAim = p.Aim - eye;
            // The aim vector must be longer than 1 unit. A muzzle 20° off the line of aim is sent;
            // one 30° off is not.
            return toAim.sqrMagnitude > 1f && Vector3.Angle(toAim, toShell) <= UnspottedTracerAngle;
        }

        /// <summary>
        /// Base capture while the battle is on: defence points for damage dealt to capturers,
        /// capture points once a base has been taken.
        /// </summary>
        private void UpdateCapture(float dt)
        {
            if (Phase != BattlePhase.Playing) return;
            foreach (var b in _bases)
            {
                // Damage to a capturer earns defence points for the attacker, if it belongs to the defending team.
                foreach (var slot in _combat.Damaged)
                {
                    // The points each base returns for this damaged slot are credited below.
                    float defended = b.OnDamaged(slot);
                    int by = _players[slot].Combat.LastAttacker;
                    // A neutral base is defended by the team opposing the damaged vehicle: damage
                    // to a team-1 vehicle there counts for team 2.
                    int defends = b.OwnerTeam != 0 ? b.OwnerTeam : (_players[slot].Info.Team == 1 ? 2 : 1);
                    if (defended > 0f && by >= 0 && _players[by].Info.Team == defends)
                        _players[by].Stats.DefensePoints += defended;
                }
                // Contributions are copied before Tick, because after a capture the live
                // collection may be empty and the copy is then credited instead.
                var already = new Dictionary<int, float>(b.Contributions);
                b.Tick(dt, _players.Select(p => ((int)p.Slot, p.Info.Team, p.Vehicle.State.Position.ToNumerics(), !p.Combat.State.IsDestroyed)));

                // Capture points are credited once per base.
                if (b.Captured && _captureCredited.Add(b))
                {
                    var finished = b.Contributions.Count > 0 ? b.Contributions : already;
                    foreach (var (slot, points) in finished)
                    {
                        _players[slot].Stats.CapturePoints += points;
                        // Share is one over the number of capturers, never below one capturer:
                        // three capturers give 0.333. A later captured base overwrites it.
                        _players[slot].Stats.CaptureShare = 1f / Math.Max(1, b.Capturers);
                    }
                }
            }
        }

        private readonly HashSet<BaseCapture> _captureCredited = new HashSet<BaseCapture>();

        private OwnCombatNet OwnCombatOf(Player p)
        {
            var own = OwnCombatNet.From(p.Combat.State);
            var traits = p.Vehicle.Def.Traits;
            float now = _combat.Now;
            // The sixth sense lights up after three seconds of being spotted.
            if (traits != null && traits.SixthSense)
            {
                // Spotted means at least one living enemy currently spots this player.
                bool spotted = _players.Exists(e => e.Info.Team != p.Info.Team && !e.Combat.State.IsDestroyed
                    && _spotting.Tracker.Spotted(e.Slot, p.Slot));
                // SpottedSince is infinite while unspotted and set on the first spotted tick.
                // Spotted at 10.0 s, the sense lights at 13.0 s; a gap before then restarts the
                // clock.
                if (!spotted) p.SpottedSince = float.PositiveInfinity;
                else if (float.IsPositiveInfinity(p.SpottedSince)) p.SpottedSince = now;
                own.Spotted = spotted && now - p.SpottedSince >= 3f;
            }
            if (traits != null && traits.Expert && !p.Combat.State.IsDestroyed)
            {
                // the spotted enemy closest to the line of aim
                var eye = p.Vehicle.State.Position + Vector3.up * 2f;
                var dir = (p.Aim - eye).normalized;
                Player locked = null;
                // Only enemies within 3° of the aim line qualify, each measured at 1 unit above
                // its position, and the nearest angle wins.
                float best = 3f;
                foreach (var e in _players)
                {
                    // Only enemies this player itself spots, not ones spotted by its team, can be
                    // locked.
                    if (e.Info.Team == p.Info.Team || e.Combat.State.IsDestroyed || !_spotting.Tracker.Spotted(p.Slot, e.Slot)) continue;
                    float a = Vector3.Angle(dir, e.Vehicle.State.Position + Vector3.up - eye);
                    if (a < best) { best = a; locked = e; }
                }
                int held = locked?.Slot ?? -1;
                // Changing or losing the target restarts the timer; -1 means no target.
                if (held != p.ExpertTarget) { p.ExpertTarget = held; p.ExpertSince = now; }
                // a target held for four seconds reveals its damaged modules and knocked-out crew
                if (locked != null && now - p.ExpertSince >= 4f)
                {
                    ushort mask = 0;
                    // One bit per module kind whose condition differs from its default value; bit
                    // 15 is set if any crew member is knocked out.
                    foreach (var m in locked.Combat.State.Modules) if (m.Condition != default(ModuleCondition)) mask |= (ushort)(1 << (int)m.Kind);
                    foreach (var c in locked.Combat.State.Crew) if (c.KnockedOut) mask |= 1 << 15;
                    own.ExpertTarget = locked.Slot;
                    own.ExpertModules = mask;
                }
            }
            return own;
        }

        // ---- Scoring --------------------------------------------------------

        /// <summary>
        /// Damage on a target the shooter spotted itself is its own. Otherwise it is marked as
        /// team-spotted, and the living allies that spotted the target share it as assist.
        /// </summary>
        private void OnDamage(ServerCombat.Combatant shooter, ServerCombat.Combatant target, float dealt)
        {
            var shooterPlayer = _players[shooter.Slot];
            long targetId = _players[target.Slot].Info.AccountId;
            var tracker = _spotting.Tracker;
            // Damage on a target the shooter spots itself is recorded under the not-team-spotted
            // key, with no assist.
            if (tracker.Spotted(shooter.Slot, target.Slot)) { Ledger.Add(shooterPlayer.Stats.Damage, (targetId, false), dealt); return; }

            // Spotters are living teammates other than the shooter that spot the target; if there
            // are none, the damage is still recorded with the flag false.
            var spotters = _players.Where(p => p != shooterPlayer && p.Info.Team == shooter.Team && !p.Combat.State.IsDestroyed && tracker.Spotted(p.Slot, target.Slot)).ToList();
            Ledger.Add(shooterPlayer.Stats.Damage, (targetId, spotters.Count > 0), dealt);
            // Assist is split evenly: 300 damage with three spotters gives each 100.
            foreach (var p in spotters) Ledger.Add(p.Stats.Assist, targetId, dealt / spotters.Count);
        }

        /// <summary>
        /// Records each enemy a player spots, once per team: an enemy already discovered by the
        /// player's team is not counted again.
        /// </summary>
        private void CreditSpotting()
        {
            foreach (var spotted in _players)
            {
                // Only living vehicles can be discovered, and only by living scouts of another
                // team.
                if (spotted.Combat.State.IsDestroyed) continue;
                foreach (var scout in _players)
                    if (scout.Info.Team != spotted.Info.Team && !scout.Combat.State.IsDestroyed
                        && !_discovered.Contains((scout.Info.Team, spotted.Slot))
                        && _spotting.Tracker.Spotted(scout.Slot, spotted.Slot))
                    {
                        _discovered.Add((scout.Info.Team, spotted.Slot));
                        scout.Stats.Spotted.Add(spotted.Info.AccountId);
                    }
            }
        }

        // ---- State ----------------------------------------------------------

        private BattlePlayerResultDto ResultOf(Player p)
        {
            var s = p.Combat.State;
            var shotsFired = new int[p.AmmoAtStart.Length];
            // Shots fired per shell type are starting ammo minus rack minus the loaded shell,
            // floored at 0: 31 − 25 − 1 gives 5.
            for (int i = 0; i < shotsFired.Length; i++) shotsFired[i] = Math.Max(0, p.AmmoAtStart[i] - s.Ammo[i] - (s.LoadedShell == i ? 1 : 0));
            float hpLost = 0f;
            // Sums the health missing from every module.
            foreach (var m in s.Modules) hpLost += Math.Max(0f, m.MaxHealth - m.Health);
            var stats = p.Stats;
            return new BattlePlayerResultDto
            {
                AccountId = p.Info.AccountId,
                Survived = !s.IsDestroyed,
                DamageDealt = (int)Math.Round(p.Combat.DamageDealt),
                Kills = p.Combat.Kills,
                // Unique vehicles: each counts once, whether it is seen continuously or again and again.
                Spotted = stats.Spotted.Count,
                CapturePoints = (int)Math.Round(stats.CapturePoints),
                DefensePoints = (int)Math.Round(stats.DefensePoints),
                Damage = stats.Damage.Select(kv => new DamageEntryDto { TargetAccountId = kv.Key.Id, TeamSpotted = kv.Key.TeamSpotted, Damage = kv.Value }).ToList(),
                Assist = stats.Assist.Select(kv => new DamageEntryDto { TargetAccountId = kv.Key, Damage = kv.Value }).ToList(),
                TeamDamage = stats.TeamDamage.Select(kv => new DamageEntryDto { TargetAccountId = kv.Key, Damage = kv.Value }).ToList(),
                SpottedTargets = stats.Spotted.ToList(),
                KilledTargets = stats.Killed.ToList(),
                CritTargets = stats.Crits.ToList(),
                CaptureShare = stats.CaptureShare,
                ShotsFired = shotsFired, HpLeft = Math.Max(0f, s.Hp), MaxHp = s.MaxHp,
                ModuleHpLost = hpLost, DamageReceived = (int)Math.Round(p.Combat.DamageReceived),
                Shots = p.Combat.Shots, Hits = p.Combat.Hits, Penetrations = p.Combat.Penetrations,
                ConsumablesUsed = s.ConsumedInBattle(),
            };
        }

        /// <summary>
        /// Per-player statistics gathered during the battle and turned into the result by ResultOf.
        /// </summary>
        private sealed class Ledger
        {
            /// <summary>
            /// Keyed by target and team-spotted flag, so damage to one target can appear as two
            /// entries.
            /// </summary>
            public readonly Dictionary<(long Id, bool TeamSpotted), float> Damage = new Dictionary<(long, bool), float>();
            public readonly Dictionary<long, float> Assist = new Dictionary<long, float>();
            public readonly Dictionary<long, float> TeamDamage = new Dictionary<long, float>();
            public readonly List<long> Spotted = new List<long>();
            public readonly List<long> Killed = new List<long>();
            public readonly List<long> Crits = new List<long>();
            public float CapturePoints, DefensePoints, CaptureShare;
            /// <summary>
            /// Adds to the existing value, or to 0 for a new key.
            /// </summary>
            public static void Add<TKey>(Dictionary<TKey, float> d, TKey key, float v) => d[key] = (d.TryGetValue(key, out var c) ? c : 0f) + v;
        }

        private void CheckVictory()
        {
            if (Phase != BattlePhase.Playing) return;
            // Only bases whose capture has reached victory count.
            var captured = _bases.Where(b => b.VictoryReady).ToList();

            bool Alive(int team) => _players.Exists(p => p.Info.Team == team && !p.Combat.State.IsDestroyed);
            bool Present(int team) => _players.Exists(p => p.Info.Team == team);

            if (captured.Count > 0)
            {
                var takers = captured.Select(b => b.CapturingTeam).Distinct().ToList();
                // If every ready base was taken by the same team, that team wins; otherwise the
                // winner is 0.
                Finish(takers.Count == 1 ? takers[0] : 0, "captured");
            }
            else if (Present(1) && Present(2))
            {
                bool red = Alive(1), blue = Alive(2);
                if (red && blue) return;
                // The surviving team wins; if both are wiped out, the winner is 0.
                Finish(red ? 1 : blue ? 2 : 0, "destroyed");
            }
        }

        private void UpdatePhase(float dt)
        {
            _elapsed += dt;
            _phaseTime += dt;
            // Present counts connected humans plus every bot.
            int present = _players.Count(p => p.Present);
            int humans = _players.Count(p => !p.Bot);

            switch (Phase)
            {
                case BattlePhase.Loading:
                    // Preview begins once everyone is present, or after 60 s with at least one
                    // present; with nobody present at 120 s the battle is aborted.
                    if (present == _players.Count || (_phaseTime >= LoadingTimeoutSec && present > 0))
                        SetPhase(BattlePhase.Preview);
                    else if (_phaseTime >= LoadingTimeoutSec * 2)
                        Finish(0, "aborted");
                    break;
                case BattlePhase.Preview:
                    if (_phaseTime >= _roster.CountdownSec) SetPhase(BattlePhase.Playing);
                    break;
                case BattlePhase.Playing:
                    // On timeout, Assault mode gives the win to team 1; every other mode ends with
                    // winner 0.
                    if (_phaseTime >= _roster.DurationSec) Finish(Mode == BattleModes.Assault ? 1 : 0, "timeout");
                    break;
            }

            // No human connected any more: the battle is aborted after a grace period.
            if (Phase != BattlePhase.Finished && Phase != BattlePhase.Loading)
            {
                int atGates = _players.Count(p => p.Peer != null);
                _emptyTime = humans > 0 && atGates == 0 ? _emptyTime + dt : 0f;
                if (_emptyTime >= EmptyBattleTimeoutSec) Finish(0, "aborted");
            }
        }

        /// <summary>Seconds for which no human player has been connected.</summary>
        private float _emptyTime;

        private void SetPhase(BattlePhase phase)
        {
            Phase = phase;
            _phaseTime = 0f;
            _log($"Phase → {phase}");
            BroadcastPhase();
        }

        /// <summary>
        /// Sets the phase directly rather than through SetPhase and builds Result before
        /// broadcasting, so WinnerTeam is already in the phase message.
        /// </summary>
        private void Finish(int winnerTeam, string reason)
        {
            Phase = BattlePhase.Finished;
            _phaseTime = 0f;
            Result = new BattleResultDto
            {
                BattleId = _roster.BattleId,
                WinnerTeam = winnerTeam,
                Reason = reason,
                DurationSec = (int)_elapsed,
                Players = _players.Select(ResultOf).ToList(),
            };
            _log($"Battle finished: winner {winnerTeam}, reason {reason}");
            BroadcastPhase();
        }

        private PhaseUpdateMsg CurrentPhaseMsg()
        {
            float timeLeft = 0f;
            // Time left applies only to Preview and Playing, and it is never negative.
            if (Phase == BattlePhase.Preview) timeLeft = _roster.CountdownSec - _phaseTime;
            else if (Phase == BattlePhase.Playing) timeLeft = _roster.DurationSec - _phaseTime;
            return new PhaseUpdateMsg
            {
                Phase = Phase,
                TimeLeft = Math.Max(0f, timeLeft),
                WinnerTeam = (byte)(Result?.WinnerTeam ?? 0),
            };
        }

        private void BroadcastPhase()
        {
            _writer.Reset();
            CurrentPhaseMsg().Write(_writer);
            SendToAll(DeliveryMethod.ReliableOrdered);
        }

        private void BroadcastStatus(Player player)
        {
            _writer.Reset();
            // Goes to every connected player, including the one it describes when connected.
            new PlayerStatusMsg { AccountId = player.Info.AccountId, Connected = player.Peer != null }.Write(_writer);
            SendToAll(DeliveryMethod.ReliableOrdered);
        }

        private void SendToAll(DeliveryMethod method)
        {
            foreach (var p in _players) p.Peer?.Send(_writer, method);
        }

        private static BattlePlayerInfo ToInfo(Player p) => new BattlePlayerInfo
        {
            AccountId = p.Info.AccountId,
            Slot = p.Slot,
            Nickname = p.Info.Nickname,
            Team = (byte)p.Info.Team,
            VehicleId = p.Info.VehicleId,
            Connected = p.Present,
            Setup = p.Vehicle.Def.Setup,
            Crew = p.Vehicle.Def.CrewSkills,
            MaxHp = (ushort)Math.Ceiling(p.Combat.State.MaxHp),
        };

        /// <summary>One status entry per player, for diagnostics.</summary>
        public string DebugLine()
        {
            return string.Join(" | ", _players.Select(p =>
                $"{p.Info.Nickname}: ack {p.Input.LastProcessed} depth {p.Input.Depth} starved {p.Input.Starved} trimmed {p.Input.Trimmed} at {p.Vehicle.State.Position.x:0},{p.Vehicle.State.Position.z:0} v {p.Vehicle.Sim.ForwardSpeed * 3.6f:0.0} км/ч hp {p.Combat.State.Hp:0}/{p.Combat.State.MaxHp:0} dmg {p.Combat.DamageDealt:0}{(p.Bot ? " · " + _bots.Brain(p.Slot).Describe() : "")}"));
        }

        /// <summary>Performance line of the bot director; null if there are no bots.</summary>
        public string BotLine() => _bots.Count > 0 ? _bots.PerfLine() : null;

        public IReadOnlyList<ServerCombat.Combatant> Combatants => _combat.Combatants;
        public Bots.BotDirector Bots => _bots;
        private readonly Bots.BotDirector _bots;

        private sealed class Senses : Bots.IBotSenses
        {
            private readonly BattleSession _s;
            public Senses(BattleSession s) { _s = s; }
            public int SlotCount => _s._players.Count;
            /// <summary>
            /// Out-of-range slots report team 0.
            /// </summary>
            public int TeamOf(byte slot) => slot < _s._players.Count ? _s._players[slot].Info.Team : 0;
            public bool TryGet(byte observer, byte slot, out Bots.BotContact contact)
            {
                contact = default;
                if (slot >= _s._players.Count || observer >= _s._players.Count) return false;
                var p = _s._players[slot];
                var o = _s._players[observer];
                // Allies are always available; enemies only when the observer sees them under the
                // same rules as a human player.
                if (p.Info.Team != o.Info.Team && !_s.Sees(o, p)) return false;
                var v = p.Vehicle;
                contact = new Bots.BotContact
                {
                    Slot = slot, Team = p.Info.Team, Alive = !p.Combat.State.IsDestroyed,
                    Position = v.State.Position, Rotation = v.State.Rotation, Velocity = v.State.Velocity,
                    Def = v.Def, Radius = v.Geometry.Length * 0.5f,
                };
                return true;
            }
            public bool ClearShot(Vector3 from, Vector3 to)
            {
                // The line check skips four fixed layers and all triggers; the shot is clear when
                // nothing is hit.
                const int mask = ~((1 << 2) | (1 << 4) | (1 << 5) | (1 << 8));
                return !Physics.Linecast(from, to, mask, QueryTriggerInteraction.Ignore);
            }
        }

        /// <summary>
        /// Per-slot server state; its Slot equals its index in _players.
        /// </summary>
        private sealed class Player
        {
            public BattlePlayerDto Info;
            public byte Slot;
            public bool Bot => Info.Bot;
            public NetPeer Peer;
            public SimVehicle Vehicle;
            public ServerCombat.Combatant Combat;
            public bool Present => Peer != null || Info.Bot;
            public readonly InputBuffer Input = new InputBuffer();
            public Vector3 Aim;
            /// <summary>
            /// Infinity means not currently spotted; OwnCombatOf sets it and reads it.
            /// </summary>
            public float SpottedSince = float.PositiveInfinity;
            public int[] AmmoAtStart;
            /// <summary>
            /// The slot held by the expert lock, or -1; ExpertSince is when the lock started.
            /// </summary>
            public int ExpertTarget = -1;
            public float ExpertSince;
            public readonly Ledger Stats = new Ledger();
        }
    }
}
