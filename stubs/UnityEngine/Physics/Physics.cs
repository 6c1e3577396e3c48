// Stand-in for UnityEngine.Physics (Unity 6 API), limited to the queries TankBattles calls. There is
// no simulation step; the queries answer from the colliders' current shapes and poses (PhysicsWorld.cs).
// A collider takes part when (layerMask & (1 << layer)) != 0 and its object is active. No trigger
// colliders exist, so QueryTriggerInteraction changes nothing.
namespace UnityEngine
{
    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            PhysicsWorld.Raycast(origin, direction, out hitInfo, maxDistance, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask,
            QueryTriggerInteraction queryTriggerInteraction) =>
            PhysicsWorld.Raycast(origin, direction, out hitInfo, maxDistance, layerMask);

        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance, int layerMask,
            QueryTriggerInteraction queryTriggerInteraction) =>
            PhysicsWorld.RaycastAll(ray.origin, ray.direction, results, maxDistance, layerMask);

        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance,
            int layerMask, QueryTriggerInteraction queryTriggerInteraction) =>
            PhysicsWorld.RaycastAll(origin, direction, results, maxDistance, layerMask);

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask, QueryTriggerInteraction queryTriggerInteraction) =>
            PhysicsWorld.Raycast(start, end - start, out _, (end - start).magnitude, layerMask);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance,
            int layerMask, QueryTriggerInteraction queryTriggerInteraction) =>
            PhysicsWorld.SphereCast(origin, radius, direction, out hitInfo, maxDistance, layerMask);

        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation,
            int mask, QueryTriggerInteraction queryTriggerInteraction) =>
            PhysicsWorld.OverlapBox(center, halfExtents, results, orientation, mask);

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask) =>
            PhysicsWorld.OverlapSphere(position, radius, results, layerMask);

        /// <summary>Penetration of A into B at the given poses: the unit direction that moves A out of
        /// B and the depth along it; false when they do not overlap.</summary>
        public static bool ComputePenetration(Collider colliderA, Vector3 positionA, Quaternion rotationA,
            Collider colliderB, Vector3 positionB, Quaternion rotationB, out Vector3 direction, out float distance) =>
            PhysicsWorld.ComputePenetration(colliderA, positionA, rotationA, colliderB, positionB, rotationB,
                out direction, out distance);

        /// <summary>Applies pending transform and collider changes now (queries also do it first).</summary>
        public static void SyncTransforms() => PhysicsWorld.Refresh();
    }
}
