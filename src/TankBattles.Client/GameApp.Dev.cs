using System.Threading.Tasks;
using TankBattles.Core;
using TankBattles.Shared.Protocol;
using UnityEngine;

namespace TankBattles.Client
{
    /// <summary>
    /// Входы для DevAutomation: вход без экрана входа, переходы по ангару и действия на экране боя.
    /// </summary>
    public sealed partial class GameApp
    {
        /// <summary>Вход по -devLogin: как SubmitLogin, без экрана; незнакомый ник регистрируется.</summary>
        public async Task DevLogin(string server, string nick, string password)
        {
            try
            {
                Meta.SetServer(server);
                AuthResponse resp;
                try
                {
                    resp = await Meta.Login(nick, password);
                }
                catch (MetaException ex) when (ex.Code == "invalid_credentials")
                {
                    // Имя занято — значит, неверен пароль: сообщается ошибка входа.
                    try { resp = await Meta.Register(nick, password); }
                    catch (MetaException taken) when (taken.Code == "nickname_taken") { throw ex; }
                }
                await EnterLobby(resp.Account);
            }
            catch (MetaException ex)
            {
                Debug.LogError($"[Dev] вход {nick}@{server}: {ex.Message}");
                _login?.SetStatus(ex.Message);
            }
        }

        /// <summary>Страница или окно ангара по ключу HangarScreen.DevShow.</summary>
        public void DevHangar(string spec) => _hangar?.DevShow(spec);

        /// <summary>Действие на экране боя (-devBattleUi), см. BattleScreen.DevAction.</summary>
        public void DevBattle(string action) => _battleScreen?.DevAction(_world, action);
    }
}
