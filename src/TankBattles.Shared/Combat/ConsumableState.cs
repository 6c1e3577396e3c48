/*
 * Pairs a consumable definition with a flag marking it spent.
 */
using TankBattles.Shared.Content;

namespace TankBattles.Shared.Combat
{
    public sealed class ConsumableState
    {
        public ConsumableDef Def;
        public bool Used;
    }
}
