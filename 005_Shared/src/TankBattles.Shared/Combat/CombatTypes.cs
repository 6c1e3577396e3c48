using System.Numerics;

namespace TankBattles.Shared.Combat
{
    /// <summary>Источник случайных чисел боевых расчётов.</summary>
    public interface ICombatRandom
    {
        /// <summary>Равномерно в [0, 1).</summary>
        float Next01();
        /// <summary>Нормальное распределение N(0, 1).</summary>
        float NextGaussian();
    }

    /// <summary>Снаряд орудия.</summary>
    public sealed class ShellDef
    {
        public string Name;
        public ShellKind Kind;
        public float CaliberMm;
        public float Damage;
        public float DamageModules;
        public float Pen100;           // бронепробитие на 100 м, мм
        public float Pen500;           // бронепробитие на 500 м, мм
        public float Speed;            // м/с
        public float MaxDistance;      // м
        public float ExplosionRadius;  // м
        public float DefaultShare;     // доля в боекомплекте по умолчанию
        public bool Gold;
        public int Price;
    }

    /// <summary>Орудие машины с учётом экипажа и оборудования.</summary>
    public sealed class GunDef
    {
        public string Name;
        public float ReloadS;
        public float Dispersion100;
        public float AimTimeS;
        public float TurretRotationFactor;
        public float AfterShotFactor;
        public float WhileGunDamagedFactor;
        public int Ammo;
        public ShellDef[] Shells;
    }

    /// <summary>Бронелист: толщина (мм) и наклон от вертикали (градусы).</summary>
    public readonly struct ArmorPlateSpec
    {
        public readonly float Thickness;
        public readonly float AngleDeg;

        public ArmorPlateSpec(float thickness, float angleDeg)
        {
            Thickness = thickness;
            AngleDeg = angleDeg;
        }
    }

    /// <summary>Удар по модулю или по члену экипажа (CrewIndex).</summary>
    public struct ModuleDamage
    {
        public ModuleKind Kind;
        public int CrewIndex;
        public float Damage;
        public bool FromExplosion;
    }

    /// <summary>Событие боевого состояния; для Destroyed в Amount — (float)DestroyReason.</summary>
    public struct CombatEvent
    {
        public CombatEventKind Kind;
        public float Amount;
        public int CrewIndex;
        public ModuleKind Module;
    }

    /// <summary>Одно касание снаряда брони (в системе корпуса).</summary>
    public struct ShellContact
    {
        public ContactResult Result;
        public Vector3 HullPoint;
        public Vector3 HullNormal;
        public string PlateName;
        public float Thickness;
        public float ImpactAngle;
        public float NormalizedAngle;
        public float EffectiveArmor;
        public float PenetrationBefore;
        public bool EdgeRuleApplied;
        public bool InZone;
    }
}
