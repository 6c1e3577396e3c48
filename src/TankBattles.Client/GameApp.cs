/*
 * Runs the client outside battle: Init builds the UI root with a toast layer, creates the lobby
 * client, shows login and may resume a saved token. Login, registration and resume all end in
 * EnterLobby, which sets the account, connects the lobby and shows the hangar. OnLobbyMessage
 * switches on the message type to update account, rooms, room chat and battle assignment, then
 * refreshes the hangar. Each frame Update drains the main-thread queue, runs the battle frame,
 * handles Esc and removes expired toasts. A lobby disconnect ends any battle, clears lobby state
 * and returns to login with the reason.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TankBattles.Client.Audio;
using TankBattles.Client.UI;
using TankBattles.Core;
using TankBattles.Shared.Protocol;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;

namespace TankBattles.Client
{
    /// <summary>
    /// Клиент целиком: экран входа, ангар с комнатами и бой. Держит аккаунт, комнату и чат лобби,
    /// разбирает сообщения лобби на главном потоке и переключает экраны. Бой — во второй половине класса.
    /// </summary>
    public sealed partial class GameApp : MonoBehaviour
    {
        /// <summary>
        /// Cap on the kept lobby chat lines; OnLobbyMessage drops the oldest once a new line
        /// exceeds it.
        /// </summary>
        private const int ChatLimit = 200;

        private readonly List<ChatEvent> _chat = new List<ChatEvent>();
        /// <summary>
        /// Each toast paired with the unscaled time it expires; Update removes it once that time
        /// passes.
        /// </summary>
        private readonly List<(Label label, float until)> _toastItems = new List<(Label, float)>();
        private MainThread _mainThread;
        private VisualElement _screen;
        private VisualElement _toasts;
        private LoginScreen _login;
        private HangarScreen _hangar;
        /// <summary>
        /// Assignment to the current battle; kept after leaving so RejoinBattle can reconnect,
        /// cleared when that battle finishes or the lobby is lost.
        /// </summary>
        private BattleAssignmentDto _assignment;
        /// <summary>
        /// Created on the first chat sound and reused after that.
        /// </summary>
        private AudioSource _uiAudio;

        public VisualElement UiRoot { get; private set; }
        public ClientSettings Settings { get; private set; }
        public MetaClient Meta { get; private set; }
        public WindowStack Windows { get; } = new WindowStack();

        /// <summary>Аккаунт игрока; null до входа.</summary>
        public AccountDto Account { get; private set; }
        /// <summary>
        /// Restored from settings on entering the lobby; SetAccount replaces it when the account
        /// does not own that vehicle.
        /// </summary>
        public string SelectedVehicleId { get; private set; }
        public RoomDto Room { get; private set; }
        public List<RoomSummaryDto> Rooms { get; private set; } = new List<RoomSummaryDto>();
        public IEnumerable<ChatEvent> ChatHistory => _chat;

        /// <summary>Есть назначение на идущий бой (в него можно вернуться).</summary>
        public bool HasAssignment => _assignment != null;
        /// <summary>Показан экран боя.</summary>
        public bool InBattle { get; private set; }

        public void Init(UIDocument doc)
        {
            UiRoot = doc.rootVisualElement;
            // PickingMode.Ignore lets clicks pass through the toast layer; screens and windows are
            // inserted beneath it.
            _toasts = new VisualElement { pickingMode = PickingMode.Ignore };
            _toasts.AddToClassList("toasts");
            UiRoot.Add(_toasts);

            Settings = new ClientSettings();
            _mainThread = new MainThread();
            // MetaClient receives the queue that Update drains at the start of every frame.
            Meta = new MetaClient(_mainThread);
            Meta.LobbyMessageReceived += OnLobbyMessage;
            Meta.LobbyDisconnected += OnLobbyDisconnected;

            gameObject.AddComponent<DevAutomation>().Init(this);
            ShowLogin();
            Debug.Log("Экран входа, сервер " + Settings.ServerAddress);
            // Auto-resume needs dev automation not requested, remembering turned on and a
            // non-empty saved token.
            if (!DevAutomation.Requested && Settings.RememberLogin && Settings.SavedToken != "") Resume(Settings.SavedToken);
        }

        // ----------------------------------------------------------- вход

        private async void Resume(string token)
        {
            _login.SetBusy(true);
            try
            {
                Meta.SetServer(Settings.ServerAddress);
                await EnterLobby(await Meta.Resume(token));
            }
            catch (MetaException ex)
            {
                // A failed resume forgets the token so the next start does not retry it, and frees
                // the login screen again.
                Settings.SavedToken = "";
                Settings.Save();
                _login?.SetStatus(ex.Message);
                _login?.SetBusy(false);
            }
        }

        public async void SubmitLogin(string server, string nick, string password, bool remember, bool register)
        {
            // Format is checked locally before any request; the messages state the allowed lengths
            // from AccountRules.
            if (!AccountRules.IsValidNickname(nick))
            {
                _login.SetStatus($"Ник: от {AccountRules.NicknameMin} до {AccountRules.NicknameMax} символов — латинские буквы, цифры и «_»");
                return;
            }
            if (!AccountRules.IsValidPassword(password))
            {
                _login.SetStatus($"Пароль: от {AccountRules.PasswordMin} до {AccountRules.PasswordMax} символов");
                return;
            }
            _login.SetBusy(true);
            try
            {
                Meta.SetServer(server);
                var resp = await (register ? Meta.Register(nick, password) : Meta.Login(nick, password));
                Settings.LastNickname = nick;
                Settings.RememberLogin = remember;
                // The token is stored only when remember is on; an empty token turns auto-resume
                // off.
                Settings.SavedToken = remember ? resp.Token : "";
                Settings.Save();
                await EnterLobby(resp.Account);
            }
            catch (MetaException ex)
            {
                _login?.SetStatus(ex.Message);
                // The null checks cover the login screen having been replaced during the await.
                _login?.SetBusy(false);
            }
        }

        /// <summary>После входа: аккаунт, последняя машина, лобби — и ангар.</summary>
        private async Task EnterLobby(AccountDto account)
        {
            // The vehicle is restored before SetAccount, which checks it against the vehicles the
            // account owns.
            SelectedVehicleId = Settings.LastVehicle;
            SetAccount(account);
            // The hangar appears only after the lobby connection succeeds; a MetaException here
            // reaches the caller's catch.
            await Meta.ConnectLobby();
            ShowHangar();
            Debug.Log("Вход выполнен: " + account.Nickname);
        }

        public async void Logout()
        {
            await Meta.Logout();
            Settings.SavedToken = "";
            Settings.Save();
            // Lobby state is cleared before the login screen appears, so nothing from the old
            // account stays visible.
            ClearLobby();
            ShowLogin();
        }

        public static void QuitGame() => Application.Quit();

        // ----------------------------------------------------------- экраны

        /// <summary>Один экран под слоем всплывающих сообщений; окна прежнего экрана забываются вместе с ним.</summary>
        private void SetScreen(VisualElement screen)
        {
            // Windows belong to the screen being replaced, so the stack is emptied before the
            // swap.
            Windows.Clear();
            _screen?.RemoveFromHierarchy();
            _screen = screen;
            // Placed just under the toast layer so toasts remain above the screen.
            UiRoot.Insert(UiRoot.IndexOf(_toasts), screen);
        }

        private void ShowLogin(string status = null)
        {
            // Returning to login drops the hangar; the next login builds a new one.
            _hangar?.DetachStage();
            _hangar = null;
            _login = new LoginScreen(this);
            SetScreen(_login.Build());
            if (status != null) _login.SetStatus(status);
        }

        private void ShowHangar()
        {
            _login = null;
            // The hangar object is reused between battles and only its UI is rebuilt.
            _hangar ??= new HangarScreen(this);
            SetScreen(_hangar.Build());
            _hangar.AttachStage();
        }

        // ----------------------------------------------------------- аккаунт и машина

        public void SetAccount(AccountDto account)
        {
            Account = account;
            // An unowned selection falls back to the first owned vehicle, or null when there are
            // none; for example, saved "x" with vehicles [a, b] selects a.
            if (account != null && account.Vehicles.All(v => v.VehicleId != SelectedVehicleId))
                SelectVehicle(account.Vehicles.FirstOrDefault()?.VehicleId);
            _hangar?.Refresh();
        }

        /// <summary>Только состояние: экран, из которого выбрали, обновляется сам.</summary>
        public void SelectVehicle(string vehicleId)
        {
            SelectedVehicleId = vehicleId;
            Settings.LastVehicle = vehicleId;
            Settings.Save();
            // setVehicle goes out only when the player is in a room and the room's record differs,
            // so choosing the same vehicle again sends nothing.
            var me = Room?.Members.FirstOrDefault(m => m.AccountId == Account?.Id);
            if (me != null && vehicleId != null && me.VehicleId != vehicleId)
                Meta.SendLobby("setVehicle", new SetVehicleRequest { VehicleId = vehicleId });
        }

        // ----------------------------------------------------------- лобби

        private void OnLobbyMessage(LobbyMessage message)
        {
            switch (message.Type)
            {
                case "welcome":
                    SetAccount(message.DataAs<WelcomeEvent>().Account);
                    break;
                case "account":
                    SetAccount(message.DataAs<AccountDto>());
                    break;
                case "roomList":
                    // A missing list becomes empty, so the rooms view never reads null.
                    Rooms = message.DataAs<RoomListEvent>().Rooms ?? new List<RoomSummaryDto>();
                    _hangar?.Rooms.Refresh();
                    break;
                case "room":
                    SetRoom(message.DataAs<RoomDto>());
                    break;
                case "roomLeft":
                {
                    var left = message.DataAs<RoomLeftEvent>();
                    SetRoom(null);
                    // «left» — свой выход, сообщать не о чем.
                    if (left.Reason == "kicked") ShowToast("Создатель комнаты исключил вас из неё", 4);
                    break;
                }
                case "chat":
                {
                    var chat = message.DataAs<ChatEvent>();
                    _chat.Add(chat);
                    if (_chat.Count > ChatLimit) _chat.RemoveAt(0);
                    _hangar?.Rooms.AppendChatLine(chat);
                    ChatSound();
                    break;
                }
                case "battleStarting":
                    ShowToast("Бой начинается: " + UiKit.MapName(message.DataAs<BattleStartingEvent>().MapId));
                    _hangar?.RefreshAccount();
                    break;
                case "battleAssignment":
                {
                    var assignment = message.DataAs<BattleAssignmentDto>();
                    // A repeated assignment for the battle already shown only replaces the stored
                    // one; any other starts a battle, which first closes the current one.
                    bool same = InBattle && _assignment?.BattleId == assignment.BattleId;
                    _assignment = assignment;
                    if (!same) StartBattle(assignment);
                    break;
                }
                case "battleFinished":
                {
                    var finished = message.DataAs<BattleFinishedEvent>();
                    // Only the matching assignment is cleared, so results of an older battle leave
                    // a newer assignment in place.
                    if (finished.BattleId == _assignment?.BattleId) _assignment = null;
                    OnBattleFinished(finished);
                    _hangar?.RefreshAccount();
                    break;
                }
                case "error":
                    ShowToast(message.DataAs<ErrorResponse>().Message, 4);
                    break;
            }
        }

        private void SetRoom(RoomDto room)
        {
            // True on joining, switching or leaving a room; chat belongs to one room, so it is
            // reset then.
            bool entered = room?.Id != Room?.Id;
            if (entered)
            {
                _chat.Clear();
                _hangar?.Rooms.ClearChat();
            }
            Room = room;
            var me = room?.Members.FirstOrDefault(m => m.AccountId == Account?.Id);
            // On entering a room the vehicle recorded there is brought in line with the local
            // selection.
            if (entered && me != null && SelectedVehicleId != null && me.VehicleId != SelectedVehicleId)
                Meta.SendLobby("setVehicle", new SetVehicleRequest { VehicleId = SelectedVehicleId });
            if (_hangar == null) return;
            // Пересборка вкладки комнат стёрла бы набранный текст чата.
            if (_hangar.CurrentTab == HangarScreen.Tab.Garage) _hangar.Refresh();
            else
            {
                // Away from the garage, only the rooms view and the account panel are refreshed.
                _hangar.Rooms.Refresh();
                _hangar.RefreshAccount();
            }
        }

        private void OnLobbyDisconnected(string reason)
        {
            // Lobby loss ends the battle directly, bypassing the hangar return, since the account
            // is gone.
            EndBattle();
            ClearLobby();
            ShowLogin(reason);
        }

        private void ClearLobby()
        {
            Account = null;
            Room = null;
            Rooms = new List<RoomSummaryDto>();
            _chat.Clear();
            // Dropping the assignment means no rejoin is offered after signing in again.
            _assignment = null;
        }

        // ----------------------------------------------------------- бой (вторая половина класса)

        public void RejoinBattle()
        {
            // StartBattle closes any battle in progress before connecting again.
            if (_assignment != null) StartBattle(_assignment);
        }

        /// <summary>Экран боя и подключение к серверу боя по назначению.</summary>
        partial void StartBattle(BattleAssignmentDto assignment);
        /// <summary>Кадр боя: сеть, мир, экран, клавиши боя.</summary>
        partial void UpdateBattle();
        /// <summary>Esc без открытых окон в бою.</summary>
        partial void EscapeBattle(ref bool handled);
        /// <summary>Бой закрывается без возврата в ангар (лобби потеряно, выход).</summary>
        partial void EndBattle();
        /// <summary>Итоги боя: в ангаре сразу, из боя — по возвращении.</summary>
        partial void OnBattleFinished(BattleFinishedEvent finished);

        // ----------------------------------------------------------- кадр

        private void Update()
        {
            // Queued lobby work runs first, so the battle frame and Esc handling see this frame's
            // lobby state.
            _mainThread.Drain();
            UpdateBattle();
            var keys = Keyboard.current;
            if (keys != null && keys.escapeKey.wasPressedThisFrame) OnEscape();
            // Walking backwards lets expired toasts be removed by index without skipping the next
            // one.
            for (int i = _toastItems.Count - 1; i >= 0; i--)
            {
                // Unscaled time keeps toasts expiring even while Time.timeScale is zero.
                if (Time.unscaledTime < _toastItems[i].until) continue;
                _toastItems[i].label.RemoveFromHierarchy();
                _toastItems.RemoveAt(i);
            }
        }

        /// <summary>Одно нажатие Esc: верхнее окно, иначе отступ текущего экрана.</summary>
        public void OnEscape()
        {
            // Esc goes in order to the top window, the login screen, the battle menu and finally
            // the hangar.
            if (Windows.CloseTop()) return;
            if (_login != null)
            {
                _login.OnEscape();
                return;
            }
            bool handled = false;
            EscapeBattle(ref handled);
            if (!handled) _hangar?.OnEscape();
        }

        public void ShowToast(string text, float seconds = 3)
        {
            var label = UiKit.Label(text, "toast");
            _toasts.Add(label);
            _toastItems.Add((label, Time.unscaledTime + seconds));
        }

        public void ChatSound()
        {
            var clip = Resources.Load<AudioClip>("Audio/Chat");
            // Without the clip in Resources no sound plays and no AudioSource is created.
            if (clip == null) return;
            if (_uiAudio == null) _uiAudio = gameObject.AddComponent<AudioSource>();
            // Volume is read from the UI group on every play, so gain changes apply to the next
            // sound.
            _uiAudio.volume = AudioBus.Gain(AudioBus.Group.Ui);
            _uiAudio.PlayOneShot(clip);
        }

        private void OnDestroy()
        {
            // Closes the battle connection, the lobby client and the hangar stage when the
            // component is destroyed.
            EndBattle();
            Meta?.Dispose();
            _hangar?.DetachStage();
        }
    }
}
