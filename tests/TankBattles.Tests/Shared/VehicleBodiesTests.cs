/*
 * Checks the hand-built armour geometry. The first test calls each named private builder on
 * VehicleModels by reflection. It hulls the builder's points with ArmorBody.FromPoints and
 * requires the hull to have one face per declared plate, each face matching exactly one plate. The
 * second test composes every turret and gun of four trees through VehicleConfig.Build. It checks
 * the chosen gun, the turret and barrel node names derived from the model source, and the count of
 * armour bodies.
 */
using System.Numerics;
using System.Reflection;
using TankBattles.Shared.Combat;
using TankBattles.Shared.Content;
using Xunit;

namespace TankBattles.Tests.Shared;

public class VehicleBodiesTests
{
    // The builders that VehicleModels.Bodies.cs supplies (D7).
    static readonly string[] Builders =
    {
        "KvKV1Turret", "KvKV1TurretRing", "KvKV1Mantlet", "KvKV1CupolaZone", "KvKV2Turret", "KvKV2TurretRing", "KvKV2Mantlet", "KvKV2CupolaZone", "KvZiS5Barrel", "IsIS85TurretRing", "IsIS122TurretRing", "IsIS122Turret",
        "Is3KIR1Turret", "Is3KIR1TurretRoof", "Is3KIR1Mantlet", "Is3KIR1TurretRing", "Is3IS3TurretRing", "Is3D10TBarrel", "Is3D25Barrel", "Is3D25TBarrel", "Is3BL9Barrel",
        "Is4HullLower", "Is4HullUpper", "Is4EngineDeck", "Is4SideSkirtLeft",
    };

    [Fact]
    public void EachBuiltBodyHullsToOneFacePerPlate()
    {
        foreach (var name in Builders)
        {
            // The builders are non-public statics with no parameters. If a name is missing,
            // GetMethod returns null and the Invoke call throws, which fails the test.
            var def = (ArmorBodyDef)typeof(VehicleModels).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            var body = ArmorBody.FromPoints(def.Name, def.Kind, def.Frame, def.Points);
            // The face count must equal the plate count before each face is matched.
            Assert.True(def.Plates.Length == body.Faces.Length, name);
            // A plate matches a face when their normals have a dot product above 0.999, which is
            // within about 2.6 degrees, and their offsets differ by less than 0.005.
            foreach (var f in body.Faces)
                Assert.True(def.Plates.Count(p => Vector3.Dot(p.Normal, f.Normal) > 0.999f && MathF.Abs(p.Offset - f.Offset) < 0.005f) == 1, name);
        }
    }

    [Theory]
    [InlineData("ussr:kv")]
    [InlineData("ussr:is")]
    [InlineData("ussr:is3")]
    [InlineData("ussr:is4")]
    public void EveryTurretAndGunComposesAnArmourModel(string vehicleId)
    {
        var tree = VehicleTrees.Find(vehicleId);
        foreach (var turret in tree.Turrets)
            foreach (var mount in turret.Guns)
            {
                // This follows the same turret and gun composition as Kit.AllSetups.
                var setup = tree.Stock.Clone();
                setup.Turret = turret.Id;
                setup.Gun = mount.Gun;
                var def = VehicleConfig.Build(vehicleId, setup, null);
                Assert.Equal(mount.Gun, def.Setup.Gun);
                var src = VehicleModels.Source(vehicleId);
                // Node names are a fixed prefix plus the key the model source gives for the
                // turret. The barrel key depends on both the turret and the gun.
                Assert.Equal("Turret@" + src.TurretKeys[turret.Id], def.Model.TurretNode);
                Assert.Equal("Barrel@" + VehicleModels.GunKey(src, turret.Id, mount.Gun), def.Model.BarrelNode);
                // The armour model built from the composed definition must hold one body per body
                // listed in the model.
                Assert.Equal(def.Model.Bodies.Length, ArmorModel.For(def).Bodies.Count);
            }
    }
}
