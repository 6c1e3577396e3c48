using UnityEngine;

namespace TankBattles.Client.Battle
{
    /// <summary>
    /// Глобальные параметры шейдеров прицела:
    ///   _TB_Scope — степень режима прицела (0..1);
    ///   _TB_Hit — сила эффекта попадания (0..1).
    /// </summary>
    public static class ScopeLens
    {
        private static readonly int ScopeId = Shader.PropertyToID("_TB_Scope");
        private static readonly int HitId = Shader.PropertyToID("_TB_Hit");

        public static void Set(float scope, float hit)
        {
            Shader.SetGlobalFloat(ScopeId, Mathf.Clamp01(scope));
            Shader.SetGlobalFloat(HitId, Mathf.Clamp01(hit));
        }
    }
}
