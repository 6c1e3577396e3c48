namespace TankBattles.Client.UI.Hud
{
    /// <summary>Рисуемые значки HUD и ангара. Порядок важен: Engine…Radio — индексы модулей 0–3 (DamagePanel).</summary>
    public enum Glyph
    {
        None = 0,
        Engine = 1,
        AmmoRack = 2,
        FuelTank = 3,
        Radio = 4,
        TrackLeft,
        TrackRight,
        Gun,
        TurretRotator,
        Optics,
        Commander,
        Gunner,
        Driver,
        RadioOperator,
        Loader,
        ShellAp,
        ShellApcr,
        ShellHeat,
        ShellHe,
        RepairKit,
        FirstAid,
        Extinguisher,
        ExtinguisherAuto,
        Fuel,
        Oil,
        Ration,
        Governor,
        ClassLight,
        ClassMedium,
        ClassHeavy,
        ClassTd,
        ClassSpg,
        Fire,
        Bulb,
        Cross,
        Speed,

        // Второе имя того же значка.
        Track = TrackLeft,
        Turret = TurretRotator,
    }
}
