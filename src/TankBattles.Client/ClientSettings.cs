/*
 * Keeps login and vehicle choices between launches in Unity PlayerPrefs under fixed keys, and
 * reads the server address from the -server argument with a built-in fallback. Values set here are
 * written to disk when Save is called.
 */
using UnityEngine;

namespace TankBattles.Client
{
    /// <summary>Сохранение между запусками: ник, флаг запоминания входа, токен и выбранная машина.
    /// Адрес сервера переопределяется ключом командной строки -server.</summary>
    public sealed class ClientSettings
    {
        private const string NicknameKey = "tb.nickname";
        private const string RememberKey = "tb.remember";
        private const string TokenKey = "tb.token";

        public const string DefaultServer = "https://tanks-server.example";
        private const string VehicleKey = "tb.vehicle";

        public string ServerAddress => Core.AppArgs.Get("-server", DefaultServer);

        public string LastNickname
        {
            get => PlayerPrefs.GetString(NicknameKey, "");
            set => PlayerPrefs.SetString(NicknameKey, value);
        }

        public bool RememberLogin
        {
            // Defaults to true when nothing has been stored yet, because the fallback value is 1.
            get => PlayerPrefs.GetInt(RememberKey, 1) == 1;
            set => PlayerPrefs.SetInt(RememberKey, value ? 1 : 0);
        }

        public string SavedToken
        {
            get => PlayerPrefs.GetString(TokenKey, "");
            // Null is stored as an empty string, so the getter returns an empty string rather than
            // null when there is no token.
            set => PlayerPrefs.SetString(TokenKey, value ?? "");
        }

        public string LastVehicle
        {
            get => PlayerPrefs.GetString(VehicleKey, "");
            set => PlayerPrefs.SetString(VehicleKey, value ?? "");
        }

        public void Save() => PlayerPrefs.Save();
    }
}
