/*
 * Exercises vehicle movement and contact on the built maps. The tests share the map-world
 * collection, so they run one at a time against one physics scene. Each test creates vehicles
 * through SimWorlds and steps them with SimWorlds.Run in 0.02 s ticks. Each removes its vehicles
 * in a finally block, so no leftover hull collides with the next test. Grounding, driving, cruise
 * control and house collisions are stepped through VehicleSim. Vehicle-to-vehicle pushing goes
 * through VehicleCollisions.ResolveAll directly.
 */
using TankBattles.Shared.Battle;
using TankBattles.Simulation;
using TankBattles.Simulation.Maps;
using UnityEngine;
using Xunit;

namespace TankBattles.Tests.Simulation;

[Collection(WorldCollection.Name)]
public sealed class VehicleSimTests
{
    /// <summary>
    /// All tests drive this vehicle, except the second vehicle in the push test.
    /// </summary>
    private const string Tank = "germany:pz4";
    private readonly SimWorlds _worlds;

    public VehicleSimTests(SimWorlds worlds) => _worlds = worlds;

    [Theory]
    [InlineData("polygon")]
    [InlineData("himmelsdorf")]
    public void Vehicle_StandsOnTheGround(string mapId)
    {
        var spawn = _worlds.Map(mapId).SpawnFor(1, 7);
        var v = _worlds.Vehicle(0, Tank, spawn.Position, spawn.Yaw);
        try
        {
            // Three seconds with no input is 150 ticks of 0.02 s, enough for the vehicle to
            // settle.
            SimWorlds.Run(v, 3f);

            float ground = SimWorlds.GroundY(spawn.Position.x, spawn.Position.z);
            Assert.True(v.Sim.Grounded);
            // Height is compared with the ground at the spawn's x and z, allowing 0.3 below to 0.6
            // above.
            Assert.InRange(v.State.Position.y, ground - 0.3f, ground + 0.6f);
            Assert.InRange(v.State.Velocity.magnitude, 0f, 0.2f);
        }
        finally { SimWorlds.Remove(v); }
    }

    [Fact]
    public void Vehicle_DrivesUnderThrottleAndTurnsUnderSteer()
    {
        var spawn = _worlds.Map("polygon").SpawnFor(1, 2);
        var v = _worlds.Vehicle(0, Tank, spawn.Position, spawn.Yaw);
        try
        {
            // An idle second first keeps the settling drop out of the distance measured.
            SimWorlds.Run(v, 1f);
            var start = v.State.Position;
            var heading = v.State.Rotation * Vector3.forward;

            SimWorlds.Run(v, 4f, throttle: 1);
            // Travel along the starting heading must exceed 15 m in 4 s, an average above 3.75
            // m/s.
            Assert.True(Vector3.Dot(v.State.Position - start, heading) > 15f);
            Assert.True(v.Sim.ForwardSpeed > 5f);

            SimWorlds.Run(v, 1f);
            float yaw = v.State.Rotation.eulerAngles.y;
            SimWorlds.Run(v, 2f, steer: 1);
            // DeltaAngle handles the 360-degree wrap, so a change from 350 to 15 counts as +25.
            Assert.True(Mathf.DeltaAngle(yaw, v.State.Rotation.eulerAngles.y) > 20f);
        }
        finally { SimWorlds.Remove(v); }
    }

    [Fact]
    public void Cruise_HoldsAQuarterOfTopSpeed()
    {
        var spawn = _worlds.Map("polygon").SpawnFor(2, 2);
        var v = _worlds.Vehicle(0, Tank, spawn.Position, spawn.Yaw);
        try
        {
            SimWorlds.Run(v, 5f, throttle: 1, flags: InputFlags.CruiseSlow);

            // ForwardSpeed times 3.6 converts m/s to km/h. It must land between 20% and 27% of top
            // speed: for a 40 km/h top speed, between 8 and 10.8 km/h.
            Assert.InRange(v.Sim.ForwardSpeed * 3.6f, 0.2f * v.Def.MaxSpeedForwardKmh, 0.27f * v.Def.MaxSpeedForwardKmh);
        }
        finally { SimWorlds.Remove(v); }
    }

    [Fact]
    public void Vehicle_StopsAgainstAHouse()
    {
        // the first house of the Polygon block stands at (-110, 120), 12 m square
        _worlds.Map("polygon");
        // At yaw 0 the vehicle faces +z. The house's near wall lies at z 114, which is 120 minus
        // half of 12.
        var v = _worlds.Vehicle(0, Tank, new Vector3(-110f, SimWorlds.GroundY(-110f, 92f) + 0.15f, 92f), 0f);
        try
        {
            SimWorlds.Run(v, 8f, throttle: 1);

            // With yaw 0, the vehicle's front lies half its length ahead along z. It must stop
            // between 110 and 114.5, no more than 0.5 past the wall.
            float front = v.State.Position.z + v.Geometry.Length * 0.5f;
            Assert.InRange(front, 110f, 114.5f);
            Assert.InRange(v.State.Velocity.magnitude, 0f, 1f);
        }
        finally { SimWorlds.Remove(v); }
    }

    [Fact]
    public void Vehicle_SunkIntoTheGround_IsLiftedOutByItsHullProbes()
    {
        _worlds.Map("polygon");
        // The vehicle starts 0.5 below the ground.
        var v = _worlds.Vehicle(0, Tank, new Vector3(0f, SimWorlds.GroundY(0f, -100f) - 0.5f, -100f), 0f);
        try
        {
            float y = v.State.Position.y;
            // One tick of 0.02 s.
            SimWorlds.Run(v, 0.02f);
            Assert.True(v.State.Position.y - y - v.State.Velocity.y * 0.02f > 0.02f);   // moved beyond its velocity
        }
        finally { SimWorlds.Remove(v); }
    }

    [Fact]
    public void Vehicles_ThatMeet_ArePushedApart()
    {
        _worlds.Map("polygon");
        float y = SimWorlds.GroundY(0f, -100f) + 0.2f;
        var a = _worlds.Vehicle(0, Tank, new Vector3(0f, y, -100f), 0f);
        // The second vehicle starts 5.4 ahead and 0.3 to the side, facing the first.
        var b = _worlds.Vehicle(1, "ussr:kv", new Vector3(0.3f, y, -94.6f), 180f);
        try
        {
            // Opposite 4 m/s velocities give a closing speed of 8, inside the expected 7.5 to 8.5.
            a.State.Velocity = new Vector3(0f, 0f, 4f);
            b.State.Velocity = new Vector3(0f, 0f, -4f);
            var impacts = new List<VehicleCollisions.Impact>();
            // All ten passes resolve the pair, but only the first pass gets the list.
            // Assert.Single therefore checks that exactly one impact was reported on that pass.
            for (int i = 0; i < 10; i++) VehicleCollisions.ResolveAll(new[] { a, b }, i == 0 ? impacts : null);

            Assert.Single(impacts);
            Assert.InRange(impacts[0].ClosingSpeed, 7.5f, 8.5f);
            bool overlap = Physics.ComputePenetration(a.Hull, a.State.Position, a.State.Rotation,
                b.Hull, b.State.Position, b.State.Rotation, out _, out float depth);
            // After the passes, the hulls must be apart or overlap by less than 0.01.
            Assert.True(!overlap || depth < 0.01f, $"still {depth} m deep");
            // The second vehicle is ahead in +z, so a non-negative difference means the pair is no
            // longer closing.
            Assert.True(b.State.Velocity.z - a.State.Velocity.z >= 0f);
            // the heavier KV gives way less than the Pz IV
            Assert.True((a.State.Position - new Vector3(0f, y, -100f)).magnitude > (b.State.Position - new Vector3(0.3f, y, -94.6f)).magnitude);
        }
        finally { SimWorlds.Remove(a, b); }
    }
}
