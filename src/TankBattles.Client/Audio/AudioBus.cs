using UnityEngine;

namespace TankBattles.Client.Audio
{
    /// <summary>
    /// Громкость по группам звуков: общая, пользовательская по группе и приглушение
    /// на время выстрела. Пользовательские значения хранятся в PlayerPrefs
    /// (сохраняет вызывающий — PlayerPrefs.Save()).
    /// </summary>
    public static class AudioBus
    {
        public enum Group { Music, Engines, Combat, Ambient, Ui, Voice }

        private const string Prefix = "tb.audio.";

        private static float _duckLevel = 1f;
        private static float _duckFrom;
        private static float _duckSeconds;

        public static float Master
        {
            get => PlayerPrefs.GetFloat(Prefix + "master", 1f);
            set => PlayerPrefs.SetFloat(Prefix + "master", Mathf.Clamp01(value));
        }

        public static bool CrewVoice
        {
            get => PlayerPrefs.GetInt(Prefix + "crewVoice", 1) == 1;
            set => PlayerPrefs.SetInt(Prefix + "crewVoice", value ? 1 : 0);
        }

        public static float UserVolume(Group group) => PlayerPrefs.GetFloat(Prefix + group.ToString().ToLowerInvariant(), 1f);

        public static void SetUserVolume(Group group, float volume)
            => PlayerPrefs.SetFloat(Prefix + group.ToString().ToLowerInvariant(), Mathf.Clamp01(volume));

        /// <summary>Итоговое усиление группы: общая × групповая × приглушение (интерфейс не приглушается).</summary>
        public static float Gain(Group group) => Master * UserVolume(group) * (group == Group.Ui ? 1f : DuckFactor());

        /// <summary>Приглушить всё, кроме интерфейса, до <paramref name="level"/> и вернуть за <paramref name="seconds"/>.</summary>
        public static void Duck(float level, float seconds)
        {
            _duckLevel = Mathf.Min(DuckFactor(), Mathf.Clamp01(level));
            _duckFrom = Time.unscaledTime;
            _duckSeconds = Mathf.Max(seconds, 0.01f);
        }

        private static float DuckFactor()
        {
            if (_duckLevel >= 1f) return 1f;
            float t = (Time.unscaledTime - _duckFrom) / _duckSeconds;
            return t >= 1f ? 1f : Mathf.Lerp(_duckLevel, 1f, t);
        }
    }
}
