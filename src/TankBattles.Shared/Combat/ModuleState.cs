/*
 * Tracks a module's health and breakage, deriving its condition and repair time left.
 */
using System;

namespace TankBattles.Shared.Combat
{
    public sealed class ModuleState
    {
        public ModuleKind Kind;
        public float MaxHealth;
        public float RegenHealth;
        public float RepairPerSec;
        public float Health;
        public bool Broken;

        /// <summary>
        /// Broken takes precedence over health, and health at or below RegenHealth counts as
        /// Damaged.
        /// </summary>
        public ModuleCondition Condition
            => Broken ? ModuleCondition.Destroyed
             : Health <= RegenHealth ? ModuleCondition.Damaged
             : ModuleCondition.Normal;

        /// <summary>
        /// Seconds to climb back to RegenHealth: regen 50, health 20, rate 10 gives 3; zero unless
        /// broken with a positive rate.
        /// </summary>
        public float RepairLeft => Broken && RepairPerSec > 0 ? Math.Max(0, RegenHealth - Health) / RepairPerSec : 0;
    }
}
