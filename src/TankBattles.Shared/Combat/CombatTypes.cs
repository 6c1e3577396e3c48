using System.Numerics;

namespace TankBattles.Shared.Combat
{
    /// <summary>Random source of the combat rules.</summary>
    public interface ICombatRandom
    {
        /// <summary>Uniform in [0, 1).</summary>
        float Next01();
        /// <summary>Normal distribution N(0, 1).</summary>
        float NextGaussian();
    }

    /// <summary>A gun's shell.</summary>
    public sealed class ShellDef
    {
        public string Name;
        public ShellKind Kind;
        public float CaliberMm;
        public float Damage;
        public float DamageModules;
        public float Pen100;           // penetration at 100 m, mm
        public float Pen500;           // penetration at 500 m, mm
        public float Speed;            // m/s
        public float MaxDistance;      // m
        public float ExplosionRadius;  // m
        public float DefaultShare;     // default share of the ammo load
        public bool Gold;
        public int Price;
    }

    /// <summary>The vehicle's gun with crew and equipment applied.</summary>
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

    /// <summary>Armour plate: thickness (mm) and slope from the vertical (degrees).</summary>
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

    /// <summary>A hit on a module or on a crew member (CrewIndex).</summary>
    public struct ModuleDamage
    {
        public ModuleKind Kind;
        public int CrewIndex;
        public float Damage;
        public bool FromExplosion;
    }

    /// <summary>A combat state event; for Destroyed, Amount holds (float)DestroyReason.</summary>
    public struct CombatEvent
    {
        public CombatEventKind Kind;
        public float Amount;
        public int CrewIndex;
        public ModuleKind Module;
    }

    /// <summary>One shell contact with armour (hull frame).</summary>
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
