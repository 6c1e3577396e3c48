namespace TankBattles.Client.UI.Hud
{
    /// <summary>Icons drawn in the HUD and the hangar. The order matters: Engine…Radio are module indices 0–3 (DamagePanel).</summary>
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

        // Second names of the same icon.
        Track = TrackLeft,
        Turret = TurretRotator,
    }
}
