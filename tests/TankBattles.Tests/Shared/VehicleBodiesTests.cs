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
        "KvB4", "KvB5", "KvB6", "KvB7", "KvB8", "KvB9", "KvB10", "KvB11", "KvB12", "IsB55", "IsB59", "IsB60",
        "Is3B121", "Is3B122", "Is3B123", "Is3B124", "Is3B130", "Is3B131", "Is3B132", "Is3B133", "Is3B134",
        "Is4B135", "Is4B136", "Is4B137", "Is4B138",
    };

    [Fact]
    public void EachBuiltBodyHullsToOneFacePerPlate()
    {
        foreach (var name in Builders)
        {
            var def = (ArmorBodyDef)typeof(VehicleModels).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            var body = ArmorBody.FromPoints(def.Name, def.Kind, def.Frame, def.Points);
            Assert.True(def.Plates.Length == body.Faces.Length, name);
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
                var setup = tree.Stock.Clone();
                setup.Turret = turret.Id;
                setup.Gun = mount.Gun;
                var def = VehicleConfig.Build(vehicleId, setup, null);
                Assert.Equal(mount.Gun, def.Setup.Gun);
                var src = VehicleModels.Source(vehicleId);
                Assert.Equal("Turret@" + src.TurretKeys[turret.Id], def.Model.TurretNode);
                Assert.Equal("Barrel@" + VehicleModels.GunKey(src, turret.Id, mount.Gun), def.Model.BarrelNode);
                Assert.Equal(def.Model.Bodies.Length, ArmorModel.For(def).Bodies.Count);
            }
    }
}
