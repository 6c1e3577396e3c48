using UnityEngine;

namespace TankBattles.Client.Battle
{
    /// <summary>Метка детали готовой модели машины: развёртка гусеницы и радиус вращающихся колёс.</summary>
    public sealed class VehiclePartInfo : MonoBehaviour
    {
        public float UvPerMeter;
        public float SpinRadius;
    }
}
