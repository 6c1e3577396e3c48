using System;

namespace TankBattles.Shared.Content;

public sealed class EquipmentDef
{
    public string Id;
    public string Name;
    public EquipmentKind Kind;
    public int Price;          // фиксированная
    public int WeightKg;       // из карточки, кг
    public float WeightOfMass;   // доля от массы машины (Мокрая боеукладка — 1%)
    public bool Removable;
    public string Effect;      // описание
    public Func<VehicleInfo, float, bool> Fits; // (машина, калибра орудия, мм)

    public int WeightFor(float vehicleMassKg) =>
        WeightOfMass > 0f ? (int)Math.Round(vehicleMassKg * WeightOfMass) : WeightKg;
}

public sealed class ConsumableDef
{
    public string Id;
    public string Name;
    public ConsumableKind Kind;
    public int Price;          // за бой
    public bool Gold;          // цена в золоте
    public bool Passive;       // действует сам, без активации
    public bool Permanent;     // пассивный, не расходуется
    public string Effect;
    public Func<VehicleInfo, bool> Fits;
}
