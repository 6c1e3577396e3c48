// Stand-in for UnityEngine.PhysicsMaterial (Unity 6 API): a named store of friction values.
// Only the name is read (VehicleSim.TerrainOf); nothing simulates friction.
namespace UnityEngine
{
    public class PhysicsMaterial : Object
    {
        public PhysicsMaterial(string name) { this.name = name; }

        public float dynamicFriction { get; set; }
        public float staticFriction { get; set; }
    }
}
