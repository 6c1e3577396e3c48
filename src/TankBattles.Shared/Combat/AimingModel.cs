using System;
using System.Numerics;
using TankBattles.Shared.Content;

namespace TankBattles.Shared.Combat
{
    /// <summary>
    /// Фактор прицела орудия и его разброс: ideal = mult·sqrt(1 + (moveFactor·v)² +
    /// (rotFactor·ω_hull)² + (turretFactor·ω_turret)²); factor ≥ ideal и экспоненциально сводится
    /// со временем aimTime (после выстрела factor ≥ mult·sqrt(…+afterShot²)); угол рассеивания
    /// = atan(dispersion100/100) · factor.
    /// </summary>
    public sealed class AimingModel
    {
        readonly VehicleDef _def;
        public float Factor { get; private set; } = 1f;
        public float IdealFactor { get; private set; } = 1f;
        /// <summary>Множитель фактора прицела.</summary>
        public float MultFactor = 1f;
        public float AimTimeFactor = 1f;

        public AimingModel(VehicleDef def) { _def = def; Factor = 1f; }

        public float BaseAngle => (float)Math.Atan(_def.Gun.Dispersion100 / 100f);
        public float DispersionAngle => BaseAngle * Factor;

        public void Update(float dt, float speedKmh, float hullYawDegS, float turretYawDegS)
        {
            float dyn = Sq(_def.ChassisMoveFactor * speedKmh)
                      + Sq(_def.ChassisRotationFactor * hullYawDegS)
                      + Sq(_def.Gun.TurretRotationFactor * turretYawDegS);
            IdealFactor = MultFactor * (float)Math.Sqrt(1f + dyn);
            float t = Math.Max(0.1f, _def.Gun.AimTimeS * AimTimeFactor);
            // экспоненциальное сведение со временем t, но не ниже ideal
            float converged = Factor * (float)Math.Exp(-dt / t);
            Factor = Math.Max(IdealFactor, converged);
        }

        public void OnShot(float speedKmh, float hullYawDegS, float turretYawDegS)
        {
            float dyn = Sq(_def.ChassisMoveFactor * speedKmh)
                      + Sq(_def.ChassisRotationFactor * hullYawDegS)
                      + Sq(_def.Gun.TurretRotationFactor * turretYawDegS)
                      + Sq(_def.Gun.AfterShotFactor);
            Factor = Math.Max(Factor, MultFactor * (float)Math.Sqrt(1f + dyn));
        }

        /// <summary>Задаёт фактор прицела, но не ниже MultFactor.</summary>
        public void SetFactor(float factor) => Factor = Math.Max(MultFactor, factor);

        /// <summary>
        /// Отклонение выстрела от направления ствола: наклон оси на гауссов угол
        /// (σ = разброс / 1.3, не больше разброса) в случайном азимуте.
        /// </summary>
        public static Vector3 Deviate(Vector3 gunDirection, float dispersionAngle, ICombatRandom rng)
        {
            float theta = Math.Min(Math.Abs(rng.NextGaussian()) * (dispersionAngle / 1.3f), dispersionAngle);
            float phi = rng.Next01() * 2f * (float)Math.PI;
            Vector3 up = Math.Abs(gunDirection.Y) < 0.95f ? Vector3.UnitY : Vector3.UnitX;
            var u = Vector3.Normalize(Vector3.Cross(gunDirection, up));
            var v = Vector3.Cross(gunDirection, u);
            var az = u * (float)Math.Cos(phi) + v * (float)Math.Sin(phi);
            return Vector3.Normalize(gunDirection * (float)Math.Cos(theta) + az * (float)Math.Sin(theta));
        }

        static float Sq(float x) => x * x;
    }
}
