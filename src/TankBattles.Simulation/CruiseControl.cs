using TankBattles.Shared.Battle;

namespace TankBattles.Simulation
{
    /// <summary>
    /// Cruise control: the command's bits cap the speed at a share of the maximum,
    /// ¼ or ½ in either direction; full speed and reverse have no bit (0 = no cap).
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
