/*
 * Runs the battle half of GameApp. StartBattle first closes any earlier battle, then builds the
 * battle screen and a BattleClient, routes each client event to the world and the screen, and
 * connects. UpdateBattle polls the client every frame, advances the world and the screen, and
 * routes battle keys. Leaving by button and a disconnect both go through EndBattleScreen, which
 * calls EndBattle to drop the world and the connection, returns to the hangar and shows any
 * results held back during the fight. The _battleEnded flag, set by the Ended phase, decides
 * whether the assignment is kept for rejoining.
 */
using TankBattles.Client.Battle;
using TankBattles.Client.UI;
using TankBattles.Shared.Battle;
using TankBattles.Shared.Protocol;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;

namespace TankBattles.Client
{
    /// <summary>
    /// Бой: экран боя и клиент боевого сервера по назначению, мир боя по приветствию,
    /// возврат в ангар при выходе или разрыве, итоги боя поверх ангара, возвращение в идущий бой.
    /// </summary>
    public sealed partial class GameApp
    {
        /// <summary>
        /// Null outside a battle; UpdateBattle compares against it to notice that the battle closed
        /// during this frame.
        /// </summary>
        private BattleScreen _battleScreen;
        private ClientBattleWorld _world;
        /// <summary>
        /// Results that arrived while the battle screen was shown; EndBattleScreen shows them over
        /// the hangar and then clears them.
        /// </summary>
        private BattleResultDto _pendingResult;
        /// <summary>
        /// Set by the Ended phase so EndBattleScreen drops the assignment and the hangar stops
        /// offering a rejoin.
        /// </summary>
        private bool _battleEnded;

        /// <summary>Клиент боевого сервера; null вне боя.</summary>
        public BattleClient Battle { get; private set; }

        partial void StartBattle(BattleAssignmentDto assignment)
        {
            // Clears the world and connection of any previous battle (a rejoin or a new
            // assignment) before the new ones are made.
            EndBattle();
            // The battle screen replaces the hangar's stage; ShowHangar attaches it again on
            // return.
            _hangar?.DetachStage();
            _battleEnded = false;
            _battleScreen = new BattleScreen(this);
            SetScreen(_battleScreen.Build(assignment.MapId, assignment.Mode));

            // Handlers capture this local so they can tell their own client apart from a newer one
            // stored in Battle.
            var battle = new BattleClient();
            Battle = battle;
            battle.Welcome += msg =>
            {
                // A repeated welcome rebuilds the world, disposing the old one first.
                _world?.Dispose();
                _world = new ClientBattleWorld(msg, battle);
                _battleScreen?.OnWelcome(msg);
            };
            battle.PlayerStatus += msg =>
            {
                _world?.OnPlayerStatus(msg);
                _battleScreen?.OnPlayerStatus(msg);
            };
            battle.PhaseUpdate += msg =>
            {
                // Recorded before world and screen react, so a disconnect that follows already
                // knows the battle is over.
                if (msg.Phase == BattlePhase.Ended) _battleEnded = true;
                _world?.OnPhase(msg);
                _battleScreen?.OnPhase(msg);
            };
            battle.Chat += msg => _battleScreen?.OnChat(msg);
            battle.Snapshot += msg => _world?.OnSnapshot(msg);
            battle.ShotFired += msg => _world?.OnShotFired(msg);
            battle.ShotEnded += msg => _world?.OnShotEnded(msg);
            battle.VehicleDestroyed += msg => _world?.OnVehicleDestroyed(msg);
            battle.Disconnected += reason =>
            {
                // After LeaveBattle, EndBattle or a newer StartBattle, Battle is null or another
                // client, and this stale disconnect must not close the current screen.
                if (Battle != battle) return; // уже покинули бой сами
                if (reason != null) ShowToast(reason, 4);
                EndBattleScreen();
            };
            battle.Connect(assignment);
            // OnBattleFinished reads InBattle to decide whether results wait for the return to the
            // hangar.
            InBattle = true;
            Debug.Log($"Бой {assignment.BattleId}: подключение к {assignment.Host}:{assignment.Port}");
        }

        /// <summary>Выход из боя по кнопке меню: сервер узнаёт сразу, экран сменяется ангаром.</summary>
        public void LeaveBattle()
        {
            // Leave must come first: EndBattleScreen sets Battle to null, after which this call
            // would do nothing.
            Battle?.Leave();
            EndBattleScreen();
        }

        partial void UpdateBattle()
        {
            Battle?.Poll();
            var screen = _battleScreen;
            if (screen == null) return;
            // The world gets control input only while no chat, menu or confirmation is open, so
            // typing does not drive the vehicle.
            _world?.Update(Time.deltaTime, !(screen.ChatOpen || screen.MenuOpen || screen.ConfirmOpen));
            if (_battleScreen != screen) return; // бой закрылся в этом кадре
            screen.Tick(_world);

            // Keyboard.current is null when no keyboard is present; battle hotkeys are then
            // skipped.
            var keys = Keyboard.current;
            if (keys == null) return;
            // Exactly one branch runs: Enter first, Tab switches channel only with chat open,
            // Ctrl+F3 toggles debug, and other hotkeys reach the screen only with chat and menu
            // closed.
            if (keys.enterKey.wasPressedThisFrame || keys.numpadEnterKey.wasPressedThisFrame) screen.OnEnter();
            else if (keys.tabKey.wasPressedThisFrame && screen.ChatOpen) screen.ToggleChatChannel();
            else if (keys.ctrlKey.isPressed && keys.f3Key.wasPressedThisFrame) screen.ToggleDebug();
            else if (!screen.ChatOpen && !screen.MenuOpen) screen.HandleHotkeys(_world, keys);
        }

        partial void EscapeBattle(ref bool handled)
        {
            if (_battleScreen == null) return;
            // In battle, Esc with no window open opens the battle menu; setting handled keeps
            // OnEscape from passing it to the hangar.
            _battleScreen.SetMenu(true);
            handled = true;
        }

        /// <summary>Мир и соединение закрываются; экран не меняется.</summary>
        partial void EndBattle()
        {
            // Each step tolerates missing parts, so StartBattle, OnLobbyDisconnected and OnDestroy
            // can call this with no battle running.
            _world?.Dispose();
            _world = null;
            var battle = Battle;
            // Battle is cleared before Dispose, so a Disconnected raised by this client afterwards
            // fails the handler's identity check.
            Battle = null;
            battle?.Dispose();
            _battleScreen = null;
            InBattle = false;
        }

        /// <summary>Из боя в ангар; назначение остаётся, пока бой идёт, — в него можно вернуться.</summary>
        private void EndBattleScreen()
        {
            // An ongoing battle keeps its assignment for RejoinBattle; after the Ended phase it is
            // dropped.
            if (_battleEnded) _assignment = null;
            EndBattle();
            if (Account == null) return; // лобби потеряно — экран входа ставит своё
            ShowHangar();
            _hangar.Refresh();
            // Results are shown after ShowHangar because SetScreen clears the window stack and
            // would forget this window.
            if (_pendingResult != null) ShowResults(_pendingResult);
            _pendingResult = null;
        }

        partial void OnBattleFinished(BattleFinishedEvent finished)
        {
            // Events without results are ignored; in battle they wait, in the hangar they show at
            // once, and with no hangar (login screen) they are dropped.
            if (finished.Result == null) return;
            if (InBattle) _pendingResult = finished.Result;
            else if (_hangar != null) ShowResults(finished.Result);
        }

        /// <summary>Итоги боя поверх экрана; закрываются кнопкой окна или Esc.</summary>
        private void ShowResults(BattleResultDto result)
        {
            // Declared before Close so the local function can capture it before Build returns the
            // window.
            VisualElement window = null;
            void Close()
            {
                Windows.Remove(window);
                window.RemoveFromHierarchy();
            }
            window = BattleResultsWindow.Build(result, Account?.Id ?? 0, Close);
            // Inserted just below the toast layer so toasts stay on top.
            UiRoot.Insert(UiRoot.IndexOf(_toasts), window);
            Windows.Push(window, Close);
        }
    }
}
