/*
 * Checks each map built by the shared world fixture. It expects the given half size, two bases for
 * teams 1 then 2 at the given z, and 15 spawns per team lying on the ground. It also expects spawn
 * slots past 15 to wrap around.
 */
using TankBattles.Simulation.Maps;
using Xunit;

namespace TankBattles.Tests.Simulation;

[Collection(WorldCollection.Name)]
public sealed class MapLayoutTests
{
    private readonly SimWorlds _worlds;

    public MapLayoutTests(SimWorlds worlds) => _worlds = worlds;

    [Theory]
    [InlineData("polygon", 300f, -215f, 215f)]
    [InlineData("himmelsdorf", 350f, 300f, -312f)]
    public void EachMap_BuildsItsSpawnsAndBases(string mapId, float halfSize, float base1Z, float base2Z)
    {
        var map = _worlds.Map(mapId);

        Assert.Equal(halfSize, map.HalfSize);
        Assert.Equal(new[] { 1, 2 }, map.Bases.Select(b => b.Team));
        // The third argument is a tolerance, so each base centre z must lie within 1 of the
        // expected value.
        Assert.Equal(base1Z, map.Bases[0].Center.z, 1f);
        Assert.Equal(base2Z, map.Bases[1].Center.z, 1f);
        foreach (var team in map.Spawns)
        {
            Assert.Equal(15, team.Count);
            foreach (var s in team)
                Assert.InRange(s.Position.y - SimWorlds.GroundY(s.Position.x, s.Position.z), 0f, 0.5f);
        }
        // Slot 18 of team 1 must resolve to Spawns[0][3], which is 18 wrapped past the 15 spawns.
        Assert.Equal(map.Spawns[0][3].Position, map.SpawnFor(1, 18).Position);
    }
}
