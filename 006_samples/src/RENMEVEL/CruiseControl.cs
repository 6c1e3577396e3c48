using TankBattles.Shared.Battle;

namespace TankBattles.Simulation
{
    /// <summary>
    /// Круиз-контроль: ограничение скорости долей от максимальной по битам команды.
    /// ¼ и ½ хода в обе стороны; полный ход и задний — без бита (0 = без ограничения).
    /// </summary>
    public static class CruiseControl
    {
        public static float SpeedFactor(InputFlags flags)
        {
            if ((flags & InputFlags.CruiseSlow) != 0) return 0.25f;
            if ((flags & InputFlags.CruiseHalf) != 0) return 0.5f;
            return 0f;
        }
    }
}
