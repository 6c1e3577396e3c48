// Stand-in for UnityEngine.RaycastHit and QueryTriggerInteraction (Unity 6 API), limited to the
// members TankBattles calls. Filled by the physics queries in Physics.cs.
namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Vector3 m_Point;
        internal Vector3 m_Normal;
        internal float m_Distance;
        internal Collider m_Collider;

        public Vector3 point { get => m_Point; set => m_Point = value; }
        public Vector3 normal { get => m_Normal; set => m_Normal = value; }
        public float distance { get => m_Distance; set => m_Distance = value; }
        public Collider collider => m_Collider;
    }

    /// <summary>No trigger colliders exist in the project, so every value behaves the same.</summary>
    public enum QueryTriggerInteraction
    {
        Ignore = 1,
    }
}
