using TankBattles.Shared.Battle;

namespace TankBattles.Server
{
    public sealed partial class InputBuffer
    {
        /// <summary>
        /// Nothing usable queued: repeat the last command without its one-shot flags; after
        /// NeutralAfterStarvedTicks in a row the vehicle gets a neutral command instead.
        /// </summary>
        private InputCommand Repeat()
        {
            Starved++;
            _starvedInRow++;
            const InputFlags oneShot = InputFlags.Fire | InputFlags.Consumable1 | InputFlags.Consumable2 | InputFlags.Consumable3;
            var command = _last;
            if (_starvedInRow <= NeutralAfterStarvedTicks)
            {
                command.Flags &= ~oneShot;
                return command;
            }
            command.Throttle = 0;
            command.Steer = 0;
            command.Flags &= InputFlags.GunLocked;
            return command;
        }
    }
}
