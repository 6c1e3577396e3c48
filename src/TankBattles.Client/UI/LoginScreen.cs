/*
 * Builds the login and registration screen as a UI Toolkit tree and passes the entered credentials
 * to GameApp.SubmitLogin. The saved settings supply the starting nickname and the remember flag.
 * Both buttons, and Enter in the password field, go through Submit, which differs only in the
 * register flag. Build must run first. SetStatus and SetBusy do nothing before it, but OnEscape
 * and Submit use _modals and the fields directly.
 */
using System;
using TankBattles.Shared.Protocol;
using UnityEngine;
using UnityEngine.UIElements;
using TextField = UnityEngine.UIElements.TextField;

namespace TankBattles.Client.UI
{
    /// <summary>Вход/регистрация. ESC просит подтвердить выход.</summary>
    public sealed class LoginScreen
    {
        private readonly GameApp _app;
        private TextField _nickname;
        private TextField _password;
        private Toggle _remember;
        private Label _status;
        private Button _login;
        private Button _register;
        private ModalLayer _modals;

        public LoginScreen(GameApp app) { _app = app; }

        public VisualElement Build()
        {
            var root = UiKit.Screen();
            var center = UiKit.Col();
            center.style.position = Position.Absolute;
            // The column is stretched over the whole root so that its centering places the logo
            // and the window in the middle of the screen.
            center.style.left = center.style.right = center.style.top = center.style.bottom = 0;
            center.style.alignItems = Align.Center;
            center.style.justifyContent = Justify.Center;
            root.Add(center);

            var logo = UiKit.Label("VIBE OF TANKS", "logo", "logo--big");
            center.Add(logo);
            var subtitle = UiKit.Label("ТАНКОВЫЕ СРАЖЕНИЯ  ·  1941–1945", "subtitle");
            subtitle.style.marginBottom = 34;
            center.Add(subtitle);

            var window = UiKit.Window("Вход в игру", out var body);
            window.style.width = 420;
            center.Add(window);

            // The field is prefilled with the last used nickname, and its length is capped by
            // AccountRules.NicknameMax.
            _nickname = UiKit.Field(body, "Ник", _app.Settings.LastNickname, false, AccountRules.NicknameMax);
            _password = UiKit.Field(body, "Пароль", "", true, AccountRules.PasswordMax);
            // Enter in the password field always submits as a login, never as a registration.
            _password.RegisterCallback<KeyDownEvent>(e =>
            {
                if (e.keyCode == KeyCode.Return || e.keyCode == KeyCode.KeypadEnter) { Submit(false); }
            });

            _remember = new Toggle("Запомнить вход") { value = _app.Settings.RememberLogin };
            _remember.style.marginTop = 10;
            body.Add(_remember);

            _status = UiKit.Label("", "text-error");
            _status.style.marginTop = 8;
            _status.style.minHeight = 20;
            body.Add(_status);

            var row = UiKit.Row();
            row.style.marginTop = 6;
            _register = UiKit.Button("РЕГИСТРАЦИЯ", () => Submit(true));
            _login = UiKit.Button("ВОЙТИ", () => Submit(false), "btn--selected");
            _login.style.minWidth = 140;
            row.Add(_register);
            row.Add(UiKit.Spacer());
            row.Add(_login);
            body.Add(row);

            var credit = UiKit.Label("Фанатский проект. Не связан с Wargaming.  ·  Музыка: Kevin MacLeod (incompetech.com), CC BY 4.0", "text-dim");
            credit.style.position = Position.Absolute;
            credit.style.bottom = 12;
            credit.style.right = 16;
            credit.style.fontSize = 12;
            root.Add(credit);

            // The modal layer is added after everything else, so it is drawn on top of the
            // screen's other elements.
            _modals = new ModalLayer(_app.Windows);
            root.Add(_modals.Element);

            // Focus is deferred so it runs once the tree is attached. An empty saved nickname
            // focuses the nickname field; otherwise the password field gets focus.
            root.schedule.Execute(() => (_app.Settings.LastNickname == "" ? (Focusable)_nickname : _password).Focus());
            return root;
        }

        public bool OnEscape()
        {
            // The quit action is handed to the confirmation modal rather than run here.
            _modals.Confirm("Выход из игры", "Закрыть игру?", "Выйти", GameApp.QuitGame, "Нет");
            // Always true, so the caller treats Escape as handled.
            return true;
        }

        public void SetStatus(string text, bool error = true)
        {
            // A call before Build is ignored.
            if (_status == null) { return; }
            _status.text = text ?? "";
            // The two classes are swapped, so the same label shows either an error or neutral
            // text.
            _status.EnableInClassList("text-error", error);
            _status.EnableInClassList("text-2", !error);
        }

        public void SetBusy(bool busy)
        {
            _login?.SetEnabled(!busy);
            _register?.SetEnabled(!busy);
        }

        private void Submit(bool register)
        {
            // Only the nickname is trimmed, so "  " counts as empty. The password is checked and
            // sent as typed, so a single space passes.
            var nick = _nickname.value.Trim();
            if (nick.Length == 0 || _password.value.Length == 0)
            {
                SetStatus("Введите ник и пароль");
                return;
            }
            // The server address comes from settings; this screen has no field for it.
            _app.SubmitLogin(_app.Settings.ServerAddress, nick, _password.value, _remember.value, register);
        }
    }
}
