/*
 * Supplies fixed inputs for the shared combat and research rules and builds vehicle setups from
 * each tree's stock setup. FixedRandom returns the two values given at construction, so every roll
 * in a test is predictable. ResearchState answers from public collections that tests fill
 * directly. Kit clones the stock setup before changing it, so tests never alter a tree's own
 * stock.
 */
using TankBattles.Shared.Combat;
using TankBattles.Shared.Content;
using TankBattles.Shared.Economy;

namespace TankBattles.Tests.Shared;

/// <summary>Test helpers for the shared rules: a fixed random source, a research state, setups.</summary>
internal sealed class FixedRandom : ICombatRandom
{
    /// <summary>
    /// Next01 and NextGaussian return these on every call.
    /// </summary>
    private readonly float _value, _gaussian;
    public FixedRandom(float value, float gaussian = 0f) { _value = value; _gaussian = gaussian; }
    public float Next01() => _value;
    public float NextGaussian() => _gaussian;
}

internal sealed class ResearchState : IResearchState
{
    public readonly HashSet<string> Researched = new();
    public readonly Dictionary<string, long> Xp = new();
    public long Free;

    public bool IsResearched(string id) => Researched.Contains(id);
    /// <summary>
    /// A vehicle with no entry in Xp reports 0 rather than failing.
    /// </summary>
    public long VehicleXp(string vehicleId) => Xp.TryGetValue(vehicleId, out var x) ? x : 0;
    public long FreeXp => Free;
}

internal static class Kit
{
    /// <summary>Every turret × gun setup of every tree, as the hangar composes them.</summary>
    public static IEnumerable<(VehicleTree Tree, VehicleSetup Setup)> AllSetups()
    {
        foreach (var tree in VehicleTrees.All)
            foreach (var turret in tree.Turrets)
                foreach (var mount in turret.Guns)
                {
                    // Each yielded setup is a fresh clone. Only turret and gun differ from stock,
                    // so one tree yields one setup per gun mount across all its turrets.
                    var s = tree.Stock.Clone();
                    s.Turret = turret.Id;
                    s.Gun = mount.Gun;
                    yield return (tree, s);
                }
    }

    public static VehicleSetup With(VehicleTree tree, string[] equipment = null, string[] consumables = null)
    {
        var s = tree.Stock.Clone();
        // The arrays are assigned as passed, so an omitted argument sets the slot to null.
        s.Equipment = equipment;
        s.Consumables = consumables;
        return s;
    }
}
