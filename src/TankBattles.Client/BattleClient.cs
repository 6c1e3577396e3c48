/*
 * Wraps a LiteNetLib connection to the battle server. Each incoming packet becomes a typed C#
 * event, and the class also sends the join request, input batches, chat and a leave notice.
 * Packets arrive through the listener built in the constructor and are dispatched by Handle on
 * their leading message-type byte. Handlers run synchronously inside Poll, so Connect must come
 * first and Poll must then be called regularly. Both the library's events and the delayed items of
 * the simulated lag queue are only processed there. Snapshots cannot be decoded until the welcome
 * message has supplied the position scale.
 */
using System;
using System.Collections.Generic;
using LiteNetLib;
using LiteNetLib.Utils;
using TankBattles.Shared.Battle;
using TankBattles.Shared.Protocol;
using UnityEngine;

namespace TankBattles.Client
{
    /// <summary>
    /// Клиент боевого сервера: входящие снимки -> события для интерполяции,
    /// исходящие команды управления (команда + номер тика).
    /// </summary>
    public sealed class BattleClient : IDisposable
    {
        private readonly NetManager _net;
        /// <summary>
        /// Connect, SendChat and Leave all use this writer and reset it before writing, so a
        /// message built here is only valid until the next of these calls.
        /// </summary>
        private readonly NetDataWriter _writer = new NetDataWriter();
        /// <summary>
        /// The same two list instances are handed to SnapshotMsg.Read for every snapshot, so
        /// decoding reuses them instead of allocating new lists per packet.
        /// </summary>
        private readonly List<SnapshotVehicle> _snapshotOthers = new List<SnapshotVehicle>();
        private readonly List<BaseNet> _snapshotBases = new List<BaseNet>();
        /// <summary>
        /// Input has its own writer, so SendInput never overwrites a connect, chat or leave message
        /// being built in _writer.
        /// </summary>
        private readonly NetDataWriter _inputWriter = new NetDataWriter();

        /// <summary>
        /// Set when the connection is established and cleared on disconnect; every send method
        /// returns without doing anything while it is null.
        /// </summary>
        private NetPeer _server;
        /// <summary>
        /// Lets OnDisconnected tell a requested leave from a lost or refused connection.
        /// </summary>
        private bool _leaving;
        /// <summary>
        /// Scale for decoding snapshot positions, taken from ServerWelcome; while it is still zero,
        /// snapshots are discarded.
        /// </summary>
        private float _positionHalfSize;

        public event Action<ServerWelcomeMsg> Welcome;
        public event Action<PlayerStatusMsg> PlayerStatus;
        public event Action<PhaseUpdateMsg> PhaseUpdate;
        public event Action<SnapshotMsg> Snapshot;
        public event Action<ShotFiredMsg> ShotFired;
        public event Action<ShotEndMsg> ShotEnded;
        public event Action<VehicleDestroyedMsg> VehicleDestroyed;
        public event Action<ChatMsg> Chat;
        public event Action<string> Disconnected;

        public bool IsConnected => _server != null && _server.ConnectionState == ConnectionState.Connected;
        /// <summary>
        /// Reports 0 while there is no server peer.
        /// </summary>
        public int RoundTripMs => _server?.RoundTripTime ?? 0;

        // Имитация плохой сети (dev: -devLag / -devLoss): исходящие и входящие
        // сообщения задерживаются в очереди до наступления срока доставки.
        public static int DevLagMs;
        /// <summary>
        /// Probability from 0 to 1 that a packet is dropped; for example, 0.25 drops about one in
        /// four.
        /// </summary>
        public static float DevLoss;
        /// <summary>
        /// Both directions share this queue. DevLagMs is constant and the clock only grows, so
        /// entries are appended in due-time order and Poll only needs to look at the front.
        /// </summary>
        private readonly List<(float due, byte[] data, bool incoming)> _lagQueue =
            new List<(float, byte[], bool)>();
        /// <summary>
        /// The fixed seed makes the sequence of simulated drops repeat from run to run.
        /// </summary>
        private readonly System.Random _lossRng = new System.Random(7);
        private readonly NetDataReader _lagReader = new NetDataReader();

        public BattleClient()
        {
            var listener = new EventBasedNetListener();
            listener.PeerConnectedEvent += peer => _server = peer;
            listener.PeerDisconnectedEvent += OnDisconnected;
            // Runs inside PollEvents, so handlers are called from the thread that calls Poll.
            listener.NetworkReceiveEvent += (peer, reader, _, method) =>
            {
                // While lag or loss simulation is active, the packet is not handled now but copied
                // into the queue with a due time DevLagMs later. For example, 150 ms of lag at
                // time 10.0 s gives a due time of 10.15 s.
                if (DevLagMs > 0 || DevLoss > 0)
                {
                    // Теряться могут только пакеты с ненадёжной доставкой.
                    bool unreliable = method == DeliveryMethod.Unreliable
                                      || method == DeliveryMethod.Sequenced;
                    bool drop = unreliable && _lossRng.NextDouble() < DevLoss;
                    // Only Unreliable and Sequenced packets can be dropped; reliable ones are only
                    // delayed.
                    if (!drop)
                        _lagQueue.Add((Time.unscaledTime + DevLagMs / 1000f,
                            reader.GetRemainingBytes(), true));
                    // The bytes have already been taken out of the reader, so it can go back to
                    // the pool before the queued copy is handled.
                    reader.Recycle();
                    return;
                }
                Handle(reader);
                reader.Recycle();
            };
            _net = new NetManager(listener);
            // Пулинг пакетов выключен намеренно: большие сообщения (roster в ServerWelcome)
            // LiteNetLib восстанавливает частями в переиспользуемый пул-массив, и если
            // листенер обработает событие позже (в очереди Unity и Task), массив успеет
            // перезаписаться под снимки и приветствие придёт в роли снимка.
            _net.AutoRecycle = false;
            _net.UpdateTime = 10; // опрашивать события сразу, не дожидаясь 15 мс цикла
            _net.DisconnectTimeout = 10000; // боевой сервер может думать секунды (пик GC)
        }

        public void Connect(BattleAssignmentDto assignment)
        {
            // The manager is started on the first call only; later calls reuse the running
            // instance.
            if (!_net.IsRunning) _net.Start();

            // The connect request travels as the handshake payload, so the join token reaches the
            // server together with the connection attempt.
            _writer.Reset();
            new ConnectRequest
            {
                ProtocolVersion = 5,
                JoinToken = assignment.JoinToken
            }.Write(_writer);

            // The -devBattlePort argument overrides the assigned port; without it, the port from
            // the assignment is used.
            int port = Core.AppArgs.GetInt("-devBattlePort", assignment.Port);
            _net.Connect(assignment.Host, port, _writer);
        }

        /// <summary>
        /// Delivers library events first, then releases queued items whose due time has passed, in
        /// queue order.
        /// </summary>
        public void Poll()
        {
            _net.PollEvents();
            if (_lagQueue.Count == 0) return;
            float now = Time.unscaledTime;
            // Due items leave from the front, and the loop stops at the first item still in the
            // future, relying on the queue's time order.
            while (_lagQueue.Count > 0 && _lagQueue[0].due <= now)
            {
                var item = _lagQueue[0];
                _lagQueue.RemoveAt(0);
                // Delayed incoming data goes through the same Handle path as live packets. Delayed
                // outgoing input is sent now, or skipped if the server peer has gone in the
                // meantime.
                if (item.incoming)
                {
                    _lagReader.SetSource(item.data);
                    Handle(_lagReader);
                }
                else _server?.Send(item.data, DeliveryMethod.Unreliable);
            }
        }

        /// <summary>Пачка уже произошедших управляющих тиков (новейший - первым).</summary>
        public void SendInput(IReadOnlyList<InputCommand> newestFirst)
        {
            // Input is discarded rather than buffered while there is no server peer.
            if (_server == null) return;
            _inputWriter.Reset();
            ClientInputMsg.Write(_inputWriter, newestFirst);
            // Under simulation, outgoing input is either dropped with probability DevLoss or
            // queued. CopyData is needed because _inputWriter is reset on the next call.
            if (DevLagMs > 0 || DevLoss > 0)
            {
                if (_lossRng.NextDouble() >= DevLoss)
                    _lagQueue.Add((Time.unscaledTime + DevLagMs / 1000f, _inputWriter.CopyData(), false));
                return;
            }
            // Input is sent unreliable, with no ordering or resending by the library.
            _server.Send(_inputWriter, DeliveryMethod.Unreliable);
        }

        /// <summary>
        /// Chat is sent reliable and ordered, so messages arrive once and in the order they were
        /// sent.
        /// </summary>
        public void SendChat(in ChatSendMsg msg)
        {
            if (_server == null) return;
            _writer.Reset();
            msg.Write(_writer);
            _server.Send(_writer, DeliveryMethod.ReliableOrdered);
        }

        /// <summary>
        /// The flag is set before disconnecting, so the resulting disconnect event carries no error
        /// text.
        /// </summary>
        public void Leave()
        {
            _leaving = true;
            if (_server != null)
            {
                _writer.Reset();
                _writer.Put((byte)BattleMsg.Leave);
                _server.Send(_writer, DeliveryMethod.ReliableOrdered);
                // The leave message is queued before Disconnect is called.
                _server.Disconnect();
            }
        }

        private void Handle(NetDataReader reader)
        {
            // An empty packet is ignored. Otherwise the first byte selects the message type, and
            // any type not listed in the switch is skipped.
            if (reader.AvailableBytes < 1) return;
            switch ((BattleMsg)reader.GetByte())
            {
                case BattleMsg.ServerWelcome:
                    var welcome = ServerWelcomeMsg.Read(reader);
                    _positionHalfSize = welcome.PositionHalfSize;
                    Welcome?.Invoke(welcome);
                    break;
                case BattleMsg.PlayerStatus:
                    PlayerStatus?.Invoke(PlayerStatusMsg.Read(reader));
                    break;
                case BattleMsg.PhaseUpdate:
                    PhaseUpdate?.Invoke(PhaseUpdateMsg.Read(reader));
                    break;
                case BattleMsg.Snapshot:
                    // Snapshots that arrive before the welcome are dropped, because their
                    // positions cannot be scaled without PositionHalfSize.
                    if (_positionHalfSize > 0)
                        Snapshot?.Invoke(SnapshotMsg.Read(reader, _positionHalfSize, _snapshotOthers, _snapshotBases));
                    break;
                case BattleMsg.ShotFired:
                    ShotFired?.Invoke(ShotFiredMsg.Read(reader));
                    break;
                case BattleMsg.ShotEnded:
                    ShotEnded?.Invoke(ShotEndMsg.Read(reader));
                    break;
                case BattleMsg.VehicleDestroyed:
                    VehicleDestroyed?.Invoke(VehicleDestroyedMsg.Read(reader));
                    break;
                case BattleMsg.Chat:
                    Chat?.Invoke(ChatMsg.Read(reader));
                    break;
            }
        }

        private void OnDisconnected(NetPeer peer, DisconnectInfo info)
        {
            // Cleared first, so sends stop and IsConnected reads false before subscribers run.
            _server = null;
            if (_leaving)
            {
                // A null reason marks a requested leave; every other disconnect carries a readable
                // message chosen from the library's reason code.
                Disconnected?.Invoke(null);
                return;
            }
            string reason = info.Reason switch
            {
                DisconnectReason.ConnectionFailed => "Не удалось подключиться к боевому серверу",
                DisconnectReason.ConnectionRejected => "Боевой сервер отклонил подключение",
                DisconnectReason.Timeout => "Потеряно соединение с боевым сервером",
                DisconnectReason.RemoteConnectionClose => "Боевой сервер завершил бой",
                _ => "Соединение с боем закрыто"
            };
            Disconnected?.Invoke(reason);
        }

        /// <summary>
        /// Stopping the manager ends any remaining connection and network activity.
        /// </summary>
        public void Dispose() => _net.Stop();
    }
}
