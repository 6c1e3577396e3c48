using UnityEngine;

namespace TankBattles.Client.Battle
{
    /// <summary>
    /// Дрожание яркости у огня на шуме Перлина.
    /// Fade: линейное угасание от исходной яркости до нуля за заданное время.
    /// </summary>
    public sealed class FireFlicker : MonoBehaviour
    {
        public Light Light;
        private float _fade = -1f;
        private float _age, _base;

        public void Fade(Light l, float duration) { Light = l; _fade = duration; _base = l.intensity; }

        private void Update()
        {
            if (Light == null) return;
            _age += Time.deltaTime;
            if (_fade > 0f)
            {
                Light.intensity = _base * Mathf.Clamp01(1f - _age / _fade);
                return;
            }
            Light.intensity = 1.8f + Mathf.PerlinNoise(_age * 7f, 0.3f) * 1.4f;
        }
    }
}
