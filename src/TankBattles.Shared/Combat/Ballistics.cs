using System;
using System.Numerics;
using TankBattles.Shared.Content;

namespace TankBattles.Shared.Combat
{
    /// <summary>
    /// Баллистика снаряда: полёт с постоянным ускорением свободного падения и угол возвышения
    /// для попадания в точку. Скорость снаряда постоянна → закрытая форма.
    /// </summary>
    public static class Ballistics
    {
        public const float ShellGravity = 6.2784f;

        public static Vector3 PositionAt(Vector3 origin, Vector3 velocity, float t) =>
            origin + velocity * t + new Vector3(0f, -(ShellGravity * 0.5f) * t * t, 0f);

        public static Vector3 VelocityAt(Vector3 velocity, float t) =>
            velocity + new Vector3(0f, -ShellGravity * t, 0f);

        /// <summary>Скорость снаряда танка по выбранному слоту заряжания.</summary>
        public static float AimSpeed(VehicleDef def, int loadedShell, int selectedShell)
        {
            var shells = def?.Gun?.Shells;
            if (shells == null || shells.Length == 0) return 0f;
            int idx = loadedShell >= 0 ? loadedShell : selectedShell;
            return shells[Math.Max(0, Math.Min(idx, shells.Length - 1))].Speed;
        }

        /// <summary>
        /// Угол прицела возвышения (градусы, +вверх) по горизонтали/высоте и скорости:
        /// vx·t=horizontal, vy·t − g t²/2 = height → tan θ = (v² − √(v⁴ − g(g·horizontal² + 2·height·v²)))/(g·horizontal).
        /// На малых дистанциях — почти тангенс (выстрел минимальной дугой).
        /// </summary>
        public static float ElevationDeg(float horizontal, float height, float speed)
        {
            if (speed <= 0f || horizontal < 0.01f)
                return (float)(Math.Atan2(height, Math.Max(horizontal, 0.01f)) * 180.0 / Math.PI);
            double v2 = (double)speed * speed, g = ShellGravity, x = horizontal, h = height;
            double d = v2 * v2 - g * (g * x * x + 2 * h * v2);
            if (d < 0) return 45f; // вне дальности
            double tan = (v2 - Math.Sqrt(d)) / (g * x);
            return (float)(Math.Atan(tan) * 180.0 / Math.PI);
        }
    }
}
