using TankBattles.Shared.Battle;

namespace TankBattles.Client.Battle
{
    /// <summary>Ступени круиз-контроля: число — сколько шевронов горит вперёд (плюс) или назад (минус).</summary>
    public enum CruiseMode : sbyte
    {
        Reverse = -2,
        HalfReverse = -1,
        Off = 0,
        Slow = 1,
        Half = 2,
        Full = 3,
    }

    /// <summary>
    /// Круиз-контроль: R — ступень вперёд, F — ступень назад, повторное нажатие той же клавиши
    /// в течение 0.3 с — сразу полный ход / полный задний. W или S сбрасывает круиз.
    /// На сервер уходит знак ступени как газ и биты CruiseSlow / CruiseHalf.
    /// </summary>
    public sealed class CruiseController
    {
        public const float DoublePress = 0.3f;

        private float _lastUp = -100f;
        private float _lastDown = -100f;

        public CruiseMode Mode { get; private set; }

        public void Increment(float now)
        {
            Mode = now - _lastUp < DoublePress ? CruiseMode.Full
                : Mode == CruiseMode.Full ? CruiseMode.Full : (CruiseMode)((int)Mode + 1);
            _lastUp = Mode == CruiseMode.Full ? -100f : now;
            _lastDown = -100f;
        }

        public void Decrement(float now)
        {
            Mode = now - _lastDown < DoublePress ? CruiseMode.Reverse
                : Mode == CruiseMode.Reverse ? CruiseMode.Reverse : (CruiseMode)((int)Mode - 1);
            _lastDown = Mode == CruiseMode.Reverse ? -100f : now;
            _lastUp = -100f;
        }

        public void Cancel() => Mode = CruiseMode.Off;

        /// <summary>Газ при отпущенных W/S.</summary>
        public sbyte Throttle => (sbyte)System.Math.Sign((int)Mode);

        /// <summary>Биты ограничения скорости: ¼ и ½ хода; полный ход — без бита.</summary>
        public InputFlags Flags => Mode switch
        {
            CruiseMode.Slow => InputFlags.CruiseSlow,
            CruiseMode.Half or CruiseMode.HalfReverse => InputFlags.CruiseHalf,
            _ => InputFlags.None,
        };
    }
}
