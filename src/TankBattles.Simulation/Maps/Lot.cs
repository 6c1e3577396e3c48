using UnityEngine;

namespace TankBattles.Simulation.Maps
{
    /// <summary>Участок застройки: внешний и внутренний контур, этажность и вид фасада и крыши.</summary>
    public struct Lot
    {
        public Vector2 O0;
        public Vector2 O1;
        public Vector2 I0;
        public Vector2 I1;
        public int Floors;
        public int Facade;
        public int Roof;
        public LotKind Kind;
        public int Seed;
    }

    /// <summary>Состояние здания на участке.</summary>
    public enum LotKind : byte
    {
        Intact = 0,
        Ruin = 1,
        FiringPoint = 2,
    }
}
