/*
 * Feeds one command into an InputBuffer and checks the rule for ticks with no new input. A command
 * whose Seq was already handed out is dropped. The last command is then repeated for
 * NeutralAfterStarvedTicks ticks with only GunLocked and CruiseHalf kept. After that it goes
 * neutral, and a newer Seq resumes normal flow.
 */
using TankBattles.Server;
using TankBattles.Shared.Battle;
using Xunit;

namespace TankBattles.Tests.Server;

public sealed class InputBufferTests
{
    [Fact]
    public void Starved_RepeatsTheLastCommand_ThenGoesNeutral()
    {
        var buffer = new InputBuffer();
        var command = new InputCommand
        {
            Seq = 1, Throttle = 1, Steer = -1, Shell = 2, AimPoint = new System.Numerics.Vector3(1f, 2f, 3f),
            Flags = InputFlags.Fire | InputFlags.GunLocked | InputFlags.CruiseHalf | InputFlags.Consumable2,
        };
        buffer.Add(new List<InputCommand> { command });
        Assert.Equal(command, buffer.Next());
        // Seq 1 was already returned by Next, so adding it again must not queue it a second time.
        buffer.Add(new List<InputCommand> { command }); // already processed: dropped

        for (int i = 0; i < InputBuffer.NeutralAfterStarvedTicks; i++)
        {
            var repeated = buffer.Next();
            // Fire and Consumable2 are removed from the repeats while throttle, steer and the two
            // held flags stay, so a starved tick never fires or uses a consumable again.
            Assert.Equal((1, -1, InputFlags.GunLocked | InputFlags.CruiseHalf), (repeated.Throttle, repeated.Steer, repeated.Flags));
        }
        var neutral = buffer.Next();
        // The neutral command keeps Seq, Shell, AimPoint and GunLocked but zeroes movement and
        // drops CruiseHalf.
        Assert.Equal((0, 0, InputFlags.GunLocked), (neutral.Throttle, neutral.Steer, neutral.Flags));
        Assert.Equal((1u, (byte)2, command.AimPoint), (neutral.Seq, neutral.Shell, neutral.AimPoint));
        // Starved counts every tick with no fresh input, the repeats plus the neutral one, so 11
        // holds only while NeutralAfterStarvedTicks is 10.
        Assert.Equal(11, buffer.Starved);

        buffer.Add(new List<InputCommand> { command with { Seq = 2, Flags = InputFlags.None } });
        Assert.Equal(2u, buffer.Next().Seq);
    }
}
