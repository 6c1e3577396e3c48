using TankBattles.Shared.Battle;
using TankBattles.Shared.Content;
using TankBattles.Simulation;
using TankBattles.Simulation.Maps;
using UnityEngine;
using Xunit;

namespace TankBattles.Tests.Simulation;

/// <summary>Map worlds share one physics scene at the origin: the tests that build them run one at a time.</summary>
[CollectionDefinition(Name, DisableParallelization = true)]
public sealed class WorldCollection : ICollectionFixture<SimWorlds>
{
    public const string Name = "Map worlds";
}

/// <summary>Polygon and Himmelsdorf, each built once (server build, no visuals) and destroyed after the collection.</summary>
public sealed class SimWorlds : IDisposable
{
    private readonly GameObject _root = new GameObject("Test worlds");
    private readonly Dictionary<string, MapLayout> _maps = new Dictionary<string, MapLayout>();

    /// <summary>The named map, built on first use; any other map is taken down first.</summary>
    public MapLayout Map(string id)
    {
        if (_maps.TryGetValue(id, out var layout)) return layout;
        foreach (var other in _maps.Values) UnityEngine.Object.DestroyImmediate(other.Root);
        _maps.Clear();
        layout = MapBuilder.Build(id, _root.transform, false);
        Physics.SyncTransforms();
        return _maps[id] = layout;
    }

    public SimVehicle Vehicle(byte slot, string vehicleId, Vector3 position, float yaw)
        => new SimVehicle(slot, VehicleData.Find(vehicleId), _root.transform, VehicleState.At(position, yaw));

    public static float GroundY(float x, float z)
        => Physics.Raycast(new Vector3(x, 300f, z), Vector3.down, out var hit, 600f, GameLayers.WorldMask) ? hit.point.y : float.NaN;

    /// <summary>Steps the vehicle as the battle does (movement unlocked), then syncs its hull collider.</summary>
    public static void Run(SimVehicle v, float seconds, int throttle = 0, int steer = 0, InputFlags flags = InputFlags.None)
    {
        var controls = VehicleControls.From(new InputCommand
        {
            Throttle = (sbyte)throttle, Steer = (sbyte)steer, Flags = flags,
            AimPoint = (v.State.Position + v.State.Rotation * new Vector3(0f, 2f, 100f)).ToNumerics(),
        });
        for (int i = 0; i < seconds / 0.02f; i++)
        {
            v.Sim.Step(ref v.State, in controls, 0.02f, false, v.Hull);
            v.SyncCollider();
            Physics.SyncTransforms();
        }
    }

    public static void Remove(params SimVehicle[] vehicles)
    {
        foreach (var v in vehicles) UnityEngine.Object.DestroyImmediate(v.Body);
        Physics.SyncTransforms();
    }

    public void Dispose() => UnityEngine.Object.DestroyImmediate(_root);
}
