/*
 * Plain data holders with no logic: ArmorLayoutDef gives per-zone armor for hull, turret and
 * tracks in vehicle-local axes, and ModuleHealthDef gives module health values plus an engine fire
 * chance. Upper/lower front, side, rear and turret front/side use ArmorPlateSpec, while the other
 * zones are single floats.
 */
using System.Numerics;
using TankBattles.Shared.Content;

namespace TankBattles.Shared.Combat
{
    // 车辆局部坐标：+Z 机头 +X 右 +Y 上。
    public sealed class ArmorLayoutDef
    {
        public ArmorPlateSpec UpperFront;
        public ArmorPlateSpec LowerFront;
        public ArmorPlateSpec Side;
        public float SideLower;
        public ArmorPlateSpec Rear;
        public float Roof;
        public float Floor;
        public TurretShape TurretShape;
        public ArmorPlateSpec TurretFront;
        public ArmorPlateSpec TurretSide;
        public float TurretRear;
        public float TurretRoof;
        public float Mantlet;            // 0 表示没有独立防盾
        public float GunArmor;           // 0 表示无独立炮闩装甲
        public float Track;
    }

    public sealed class ModuleHealthDef
    {
        public float Engine;
        public float EngineFireChance;
        public float AmmoRack;
        public float FuelTank;
        public float Track;
        public float Gun;
    }
}
