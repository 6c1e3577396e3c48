using System;

namespace TankBattles.Shared.Combat
{
    /// <summary>Frame of an armour body: hull, turret or gun.</summary>
    public enum ArmorFrame
    {
        Hull,
        Turret,
        Gun,
        Barrel = Gun,
    }

    /// <summary>Kind of an armour body.</summary>
    public enum ArmorKind
    {
        Primary,
        Spaced,
        GunModule,
        Track,
        GunShield = GunModule,
    }

    /// <summary>Vehicle modules; the value is the bit number in the masks and the module name index (n−1).</summary>
    public enum ModuleKind
    {
        None = 0,
        Engine = 1,
        AmmoRack = 2,
        FuelTank = 3,
        Radio = 4,
        TrackLeft = 5,
        TrackRight = 6,
        Gun = 7,
        TurretRotator = 8,
        Surveying = 9,
        Crew = 10,
        Ammo = AmmoRack,
        Fuel = FuelTank,
        TurretRing = TurretRotator,
        Optics = Surveying,
    }

    /// <summary>Crew duties (one tankman may hold several).</summary>
    [Flags]
    public enum CrewRoles
    {
        None = 0,
        Commander = 1,
        Gunner = 2,
        Driver = 4,
        RadioOperator = 8,
        Loader = 16,
    }

    /// <summary>Shell type.</summary>
    public enum ShellKind : byte
    {
        AP,
        APCR,
        HEAT,
        HE,
        ArmorPiercing = AP,
        Armor = APCR,
        Undercaliber = APCR,
        Apcr = APCR,
        HeatFs = HEAT,
        HighExplosiveAntiTank = HEAT,
        Heat = HEAT,
        HighExplosive = HE,
        He = HE,
        FragExplosive = HE,
    }

    /// <summary>Why a vehicle was destroyed.</summary>
    public enum DestroyReason : byte
    {
        NotDestroyed = 0,
        Shot,
        Fire,
        AmmoRackExplosion,
        CrewKilled,
        RamDeath,
        FallDeath,
    }

    /// <summary>Module condition (2 bits in the vehicle status).</summary>
    public enum ModuleCondition : byte
    {
        Normal = 0,
        Damaged = 1,
        Destroyed = 2,
        Working = Normal,
        Intact = Normal,
    }

    /// <summary>Outcome of a shot at a vehicle.</summary>
    public enum ShotOutcome : byte
    {
        Miss = 0,
        Penetration,
        NoPenetration,
        Ricochet,
        ExplosionOnArmor,
        HitSpacedOnly,
        Passed = Miss,
        RearArmor = ExplosionOnArmor,
        Pen = Penetration,
        Ric = Ricochet,
    }

    /// <summary>Outcome of one armour contact.</summary>
    public enum ContactResult : byte
    {
        Penetration,
        NoPenetration,
        Ricochet,
        SpacedPenetrated,
        SpacedStopped,
        Explosion,
        ModuleHit,
        Penetrated = Penetration,
    }

    /// <summary>Combat state events of a vehicle; kinds up to ModuleDamage are damage.</summary>
    public enum CombatEventKind
    {
        HpDamage = 0,
        ModuleDestroyed = 1,
        ModuleDamaged = 2,
        CrewKnockedOut = 3,
        FireStarted = 4,
        FireExtinguished = 5,
        ModuleRepaired = 6,
        Destroyed = 7,
        ModuleDamage = ModuleDamaged,
        CrewIncapacitated = CrewKnockedOut,
    }

    /// <summary>Turret shape of a vehicle without a model: 4, 8 or 6 sides.</summary>
    public enum TurretShape
    {
        Box,
        Round,
        Hex,
    }
}
