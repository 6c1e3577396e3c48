namespace TankBattles.Simulation
{
    /// <summary>
    /// Номера слоёв и маски для лучей. <see cref="WorldMask"/> исключает слои
    /// 2, 4 (вода), 5 и 8 (техника).
    /// </summary>
    public static class GameLayers
    {
        public const int Vehicle = 8;
        public const int Water = 4;
        public const int WorldMask = ~(1 << 2 | 1 << Water | 1 << 5 | 1 << Vehicle);
        public const int VehicleMask = 1 << Vehicle;
    }
}
