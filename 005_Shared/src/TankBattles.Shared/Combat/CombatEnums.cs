using System;

namespace TankBattles.Shared.Combat
{
    /// <summary>Система координат тела брони: корпус, башня или орудие.</summary>
    public enum ArmorFrame
    {
        Hull,
        Turret,
        Gun,
        Barrel = Gun,
    }

    /// <summary>Вид тела брони.</summary>
    public enum ArmorKind
    {
        Primary,
        Spaced,
        GunModule,
        Track,
        GunShield = GunModule,
    }

    /// <summary>Модули машины; значение — номер бита в масках и индекс имени модуля (n−1).</summary>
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

    /// <summary>Обязанности члена экипажа (один танкист может совмещать несколько).</summary>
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

    /// <summary>Тип снаряда.</summary>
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

    /// <summary>Причина уничтожения машины.</summary>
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

    /// <summary>Состояние модуля (2 бита в статусе машины).</summary>
    public enum ModuleCondition : byte
    {
        Normal = 0,
        Damaged = 1,
        Destroyed = 2,
        Working = Normal,
        Intact = Normal,
    }

    /// <summary>Итог выстрела по машине.</summary>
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

    /// <summary>Итог одного касания брони.</summary>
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

    /// <summary>События боевого состояния машины; вид не больше ModuleDamage — урон.</summary>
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

    /// <summary>Форма башни машины без модели: 4, 8 или 6 граней.</summary>
    public enum TurretShape
    {
        Box,
        Round,
        Hex,
    }
}
