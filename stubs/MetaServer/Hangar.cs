// Stand-in for the meta server (not part of this project): hangar actions (POST /api/hangar),
// each computed with the Shared rules (ResearchRules, Prices, ServiceRules, CrewRules, Outfit, VehicleConfig).
using TankBattles.Client.UI;
using TankBattles.Shared.Combat;
using TankBattles.Shared.Content;
using TankBattles.Shared.Economy;
using TankBattles.Shared.Protocol;

namespace TankBattles.MetaServer;

public sealed partial class Meta
{
    internal HangarResponse Hangar(long accountId, HangarRequest r)
    {
        var a = _accounts[accountId].Dto;
        string message = r.Action switch
        {
            "researchItem" => ResearchItem(a, r),
            "researchVehicle" => ResearchVehicle(a, r),
            "buyVehicle" => BuyVehicle(a, r),
            "sellVehicle" => SellVehicle(a, r),
            "buySlot" => BuySlot(a),
            "buyBarracks" => BuyBarracks(a),
            "exchangeGold" => ExchangeGold(a, r),
            "convertXp" => ConvertXp(a, r),
            "buyItem" => BuyItem(a, r),
            "installItem" => InstallItem(a, r),
            "sellItem" => SellItem(a, r),
            "repair" => Repair(a, r),
            "setAmmo" => SetAmmo(a, r),
            "setService" => SetService(a, r),
            "setEquipment" => SetEquipment(a, r),
            "setConsumable" => SetConsumable(a, r),
            "buyCamo" => BuyCamo(a, r),
            "hireTankman" => HireTankman(a, r),
            "assignTankman" => AssignTankman(a, r),
            "unassignTankman" => UnassignTankman(a, r),
            "dismissTankman" => DismissTankman(a, r),
            "trainTankman" => TrainTankman(a, r),
            "learnSkill" => LearnSkill(a, r),
            "resetSkills" => ResetSkills(a, r),
            _ => throw Refuse("unknown_action", "Неизвестное действие"),
        };
        Sync(a);
        return new HangarResponse { Account = a, Message = message };
    }

    // ----- Общее -----

    private static MetaError Refuse(string code, string message) => new MetaError(400, code, message);

    private static VehicleTree Tree(string vehicleId) =>
        VehicleTrees.Find(vehicleId) ?? throw new MetaError(404, "not_found", "Машина не найдена");

    /// <summary>Своя машина, не в бою.</summary>
    private static OwnedVehicleDto Own(AccountDto a, string vehicleId)
    {
        var v = a.Vehicles.FirstOrDefault(x => x.VehicleId == vehicleId)
            ?? throw new MetaError(404, "not_found", "Машины нет в ангаре");
        if (v.InBattle)
            throw new MetaError(409, "vehicle_in_battle", "Машина в бою");
        return v;
    }

    private static TankmanDto Tankman(AccountDto a, long id)
    {
        var t = a.Tankmen.FirstOrDefault(x => x.Id == id) ?? throw new MetaError(404, "not_found", "Танкист не найден");
        if (t.Vehicle != null) Own(a, t.Vehicle);
        return t;
    }

    private static void Pay(AccountDto a, long credits, long gold)
    {
        if (a.Credits < credits) throw Refuse("not_enough_credits", "Недостаточно кредитов");
        if (a.Gold < gold) throw Refuse("not_enough_gold", "Недостаточно золота");
        a.Credits -= credits;
        a.Gold -= gold;
    }

    private static void PayCourse(AccountDto a, TrainingCourse course, int people = 1) =>
        Pay(a, (long)CrewRules.CourseCredits(course) * people, (long)CrewRules.CourseGold(course) * people);

    private static void ToDepot(AccountDto a, string id, int n = 1)
    {
        if (id != null) a.Depot[id] = a.Depot.GetValueOrDefault(id) + n;
    }

    private static bool FromDepot(AccountDto a, string id)
    {
        if (a.Depot.GetValueOrDefault(id) <= 0) return false;
        a.Depot[id]--;
        return true;
    }

    /// <summary>Выручка за снаряды: обычные за ½ цены, золотые — цена × курс продажи.</summary>
    private static long SellShells(ShellDef[] shells, int[] counts)
    {
        long sum = 0;
        for (int i = 0; counts != null && i < shells.Length && i < counts.Length; i++)
            sum += (long)Math.Max(0, counts[i]) * (shells[i].Gold ? shells[i].Price * Prices.SellCreditsPerGold : Prices.Sell(shells[i].Price));
        return sum;
    }

    private static long SellPrice(string id)
    {
        var item = VehicleTrees.FindItem(id);
        if (item != null) return Prices.Sell(item.Price);
        var eq = Outfit.FindEquipment(id);
        if (eq != null) return Prices.Sell(eq.Price);
        var c = Outfit.FindConsumable(id);
        if (c != null) return c.Gold ? (long)c.Price * Prices.SellCreditsPerGold : Prices.Sell(c.Price);
        throw new MetaError(404, "not_found", "Предмет не найден");
    }

    private static void Seat(AccountDto a, TankmanDto t, string vehicleId, int slot)
    {
        if (t.Vehicle != null)
        {
            var old = a.Vehicles.FirstOrDefault(x => x.VehicleId == t.Vehicle);
            if (old != null && t.Slot < old.Crew.Length && old.Crew[t.Slot] == t.Id) old.Crew[t.Slot] = 0;
        }
        t.Vehicle = vehicleId;
        t.Slot = vehicleId == null ? 0 : slot;
        if (vehicleId != null) a.Vehicles.First(x => x.VehicleId == vehicleId).Crew[slot] = t.Id;
    }

    private static int InBarracks(AccountDto a) => a.Tankmen.Count(t => t.Vehicle == null);

    private static string ResearchRefusal(ResearchCheck c) => c switch
    {
        ResearchCheck.NotEnoughXp => "not_enough_xp",
        ResearchCheck.AlreadyResearched => "already_researched",
        ResearchCheck.VehicleLocked => "vehicle_locked",
        ResearchCheck.ParentLocked => "parent_locked",
        _ => "not_found",
    };

    private static void SpendXp(AccountDto a, string vehicleId, long cost)
    {
        var e = XpEntry(a, vehicleId);
        var (fromVehicle, fromFree) = ResearchRules.Spend(cost, e.Xp, a.FreeXp);
        e.Xp -= fromVehicle;
        a.FreeXp -= fromFree;
    }

    // ----- Исследование и покупка -----

    private string ResearchItem(AccountDto a, HangarRequest r)
    {
        var tree = Tree(r.VehicleId);
        var check = ResearchRules.CanResearchItem(tree, r.ItemId, new AccountResearch(a));
        if (check != ResearchCheck.Ok) throw Refuse(ResearchRefusal(check), "Исследование недоступно: " + check);
        var item = tree.Item(r.ItemId);
        SpendXp(a, tree.VehicleId, item.Xp);
        a.Researched.Add(item.Id);
        return "Исследовано: " + item.Name;
    }

    private string ResearchVehicle(AccountDto a, HangarRequest r)
    {
        var parent = Tree(r.VehicleId);
        var check = ResearchRules.CanResearchVehicle(parent, r.TargetVehicleId, new AccountResearch(a));
        if (check != ResearchCheck.Ok) throw Refuse(ResearchRefusal(check), "Исследование недоступно: " + check);
        SpendXp(a, parent.VehicleId, ResearchRules.Edge(parent, r.TargetVehicleId).Value.Xp);
        a.Researched.Add(r.TargetVehicleId);
        return "Исследовано: " + Catalog.FindVehicle(r.TargetVehicleId)?.Name;
    }

    private string BuyVehicle(AccountDto a, HangarRequest r)
    {
        var tree = Tree(r.VehicleId);
        if (!a.Researched.Contains(tree.VehicleId)) throw Refuse("not_researched", "Машина не исследована");
        if (a.Vehicles.Any(x => x.VehicleId == tree.VehicleId)) throw new MetaError(409, "already_owned", "Машина уже в ангаре");
        if (a.Vehicles.Count >= a.Slots) throw Refuse("no_free_slot", "Нет свободного слота в ангаре");
        var course = r.Course ?? TrainingCourse.None;
        int seats = tree.CrewPrimary.Length;
        Pay(a, tree.Price + (long)CrewRules.CourseCredits(course) * seats, (long)CrewRules.CourseGold(course) * seats);
        AddVehicle(a, tree, CrewRules.CourseLevel(course));
        return "Куплено: " + Catalog.FindVehicle(tree.VehicleId).Name;
    }

    private string SellVehicle(AccountDto a, HangarRequest r)
    {
        var v = Own(a, r.VehicleId);
        if (a.Vehicles.Count <= 1) throw Refuse("last_vehicle", "Нельзя продать последнюю машину");
        var tree = Tree(v.VehicleId);
        var s = v.Setup;
        long credits = Prices.Sell(tree.Price) + SellShells(tree.Item<GunItem>(s.Gun).Shells, v.AmmoStock);
        foreach (var type in VehicleSetup.Slots)
            if (!tree.IsStock(s.Get(type))) ToDepot(a, s.Get(type));
        foreach (var id in s.Equipment ?? new string[0])
        {
            var eq = Outfit.FindEquipment(id);
            if (eq == null) continue;
            if (eq.Removable) ToDepot(a, id);
            else credits += Prices.Sell(eq.Price);
        }
        foreach (var id in s.Consumables ?? new string[0])
            if (id != null) ToDepot(a, id);
        foreach (var t in a.Tankmen.Where(t => t.Vehicle == v.VehicleId))
            Seat(a, t, null, 0);
        a.Vehicles.Remove(v);
        a.Credits += credits;
        return $"Машина продана: +{credits} кр.";
    }

    private string BuySlot(AccountDto a)
    {
        Pay(a, 0, Prices.SlotGold);
        a.Slots++;
        return "Слот в ангаре куплен";
    }

    private string BuyBarracks(AccountDto a)
    {
        Pay(a, 0, Prices.BarracksGold);
        a.BarracksCapacity += Prices.BarracksStep;
        return $"Казарма расширена: +{Prices.BarracksStep} мест";
    }

    private string ExchangeGold(AccountDto a, HangarRequest r)
    {
        if (r.Gold <= 0) throw Refuse("invalid_amount", "Неверная сумма");
        Pay(a, 0, r.Gold);
        a.Credits += r.Gold * Prices.CreditsPerGold;
        return $"Обменено: +{r.Gold * Prices.CreditsPerGold} кр.";
    }

    private string ConvertXp(AccountDto a, HangarRequest r)
    {
        if (r.Xp <= 0) throw Refuse("invalid_amount", "Неверная сумма");
        var elite = a.Vehicles.Where(v => v.Elite).Select(v => XpEntry(a, v.VehicleId)).OrderByDescending(e => e.Xp).ToList();
        if (elite.Sum(e => e.Xp) < r.Xp) throw Refuse("not_enough_xp", "Недостаточно опыта на элитных машинах");
        Pay(a, 0, (r.Xp + Prices.XpPerGold - 1) / Prices.XpPerGold);
        long left = r.Xp;
        foreach (var e in elite)
        {
            long take = Math.Min(left, e.Xp);
            e.Xp -= take;
            left -= take;
        }
        a.FreeXp += r.Xp;
        return $"Переведено в свободный опыт: {r.Xp}";
    }

    private string BuyItem(AccountDto a, HangarRequest r)
    {
        var tree = Tree(r.VehicleId);
        var item = tree.Item(r.ItemId) ?? throw new MetaError(404, "not_found", "Модуль не найден");
        if (!tree.IsStock(item.Id) && !a.Researched.Contains(item.Id)) throw Refuse("not_researched", "Модуль не исследован");
        if (r.Count <= 0) throw Refuse("invalid_amount", "Неверное количество");
        Pay(a, (long)item.Price * r.Count, 0);
        ToDepot(a, item.Id, r.Count);
        return "Куплено на склад: " + item.Name;
    }

    private string InstallItem(AccountDto a, HangarRequest r)
    {
        var tree = Tree(r.VehicleId);
        var v = Own(a, r.VehicleId);
        if (tree.Item(r.ItemId) == null) throw new MetaError(404, "not_found", "Модуль не найден");
        var old = v.Setup;
        var s = VehicleConfig.WithItems(tree, old, r.ItemId, r.With);
        var problem = VehicleConfig.Check(tree, s);
        if (problem != SetupProblem.None) throw Refuse("invalid_setup", "Модуль нельзя установить: " + problem);

        // Сначала всё считаем, потом платим и меняем.
        long credits = 0;
        var fromDepot = new List<string>();
        foreach (var type in VehicleSetup.Slots)
        {
            var id = s.Get(type);
            if (id == old.Get(type) || tree.IsStock(id)) continue;
            if (!a.Researched.Contains(id)) throw Refuse("not_researched", "Модуль не исследован: " + tree.Item(id).Name);
            if (a.Depot.GetValueOrDefault(id) > 0) fromDepot.Add(id);
            else if (r.Buy) credits += tree.Item(id).Price;
            else throw Refuse("not_in_depot", "Модуля нет на складе: " + tree.Item(id).Name);
        }
        bool gunChanged = s.Gun != old.Gun;
        var oldShells = tree.Item<GunItem>(old.Gun).Shells;
        if (gunChanged) s.Ammo = null;
        s = VehicleConfig.Normalize(tree, s);
        long sold = gunChanged ? SellShells(oldShells, v.AmmoStock) : 0;
        var ammo = gunChanged ? ServiceRules.AmmoCost(tree.Item<GunItem>(s.Gun).Shells, null, s.Ammo) : (0, 0);
        if (a.Credits + sold < credits + ammo.Credits) throw Refuse("not_enough_credits", "Недостаточно кредитов");
        a.Credits += sold;
        Pay(a, credits + ammo.Credits, ammo.Gold);

        foreach (var id in fromDepot) FromDepot(a, id);
        foreach (var type in VehicleSetup.Slots)
            if (old.Get(type) != s.Get(type) && !tree.IsStock(old.Get(type))) ToDepot(a, old.Get(type));
        foreach (var id in old.Equipment ?? new string[0])
            if (id != null && Array.IndexOf(s.Equipment, id) < 0 && Outfit.FindEquipment(id).Removable) ToDepot(a, id);
        if (gunChanged) v.AmmoStock = (int[])s.Ammo.Clone();
        v.Setup = s;
        return "Установлено: " + tree.Item(r.ItemId).Name;
    }

    private string SellItem(AccountDto a, HangarRequest r)
    {
        long price = SellPrice(r.ItemId);
        if (r.Count <= 0 || a.Depot.GetValueOrDefault(r.ItemId) < r.Count) throw Refuse("not_in_depot", "Столько нет на складе");
        a.Depot[r.ItemId] -= r.Count;
        a.Credits += price * r.Count;
        return $"Продано: +{price * r.Count} кр.";
    }

    // ----- Обслуживание -----

    private string Repair(AccountDto a, HangarRequest r)
    {
        var v = Own(a, r.VehicleId);
        Pay(a, v.RepairCost, 0);
        v.RepairCost = 0;
        return "Машина отремонтирована";
    }

    private string SetAmmo(AccountDto a, HangarRequest r)
    {
        var tree = Tree(r.VehicleId);
        var v = Own(a, r.VehicleId);
        var gun = tree.Item<GunItem>(v.Setup.Gun);
        int capacity = tree.Item<TurretItem>(v.Setup.Turret).Mount(gun.Id).Ammo;
        var want = r.Ammo;
        if (want == null || want.Length != gun.Shells.Length || want.Any(n => n < 0) || VehicleConfig.Sum(want) > capacity)
            throw Refuse("invalid_ammo", "Неверный боекомплект");
        var (credits, gold) = ServiceRules.AmmoCost(gun.Shells, v.AmmoStock, want);
        var surplus = new int[want.Length];
        for (int i = 0; i < want.Length; i++)
            surplus[i] = Math.Max(0, (i < v.AmmoStock.Length ? v.AmmoStock[i] : 0) - want[i]);
        Pay(a, credits, gold);
        a.Credits += SellShells(gun.Shells, surplus);
        v.AmmoStock = (int[])want.Clone();
        v.Setup.Ammo = (int[])want.Clone();
        return "Боекомплект обновлён";
    }

    private string SetService(AccountDto a, HangarRequest r)
    {
        var v = Own(a, r.VehicleId);
        v.AutoRepair = r.AutoRepair;
        v.AutoResupply = r.AutoResupply;
        return null;
    }

    private string SetEquipment(AccountDto a, HangarRequest r)
    {
        var tree = Tree(r.VehicleId);
        var v = Own(a, r.VehicleId);
        if (r.Slot < 0 || r.Slot >= VehicleSetup.OutfitSlots) throw Refuse("invalid_slot", "Неверный слот");
        var s = v.Setup;
        var current = Outfit.FindEquipment(s.Equipment[r.Slot]);
        if (r.ItemId == null)
        {
            if (current == null) return null;
            if (current.Removable) ToDepot(a, current.Id);
            else if (r.Buy) { Pay(a, 0, Outfit.DemountGold); ToDepot(a, current.Id); }
            s.Equipment[r.Slot] = null;
            return current.Removable || r.Buy ? "Оборудование снято на склад" : "Оборудование уничтожено";
        }
        var eq = Outfit.FindEquipment(r.ItemId) ?? throw new MetaError(404, "not_found", "Оборудование не найдено");
        if (!eq.Fits(Catalog.FindVehicle(v.VehicleId), tree.Item<GunItem>(s.Gun).CaliberMm))
            throw Refuse("not_fits", "Оборудование не подходит к машине");
        for (int i = 0; i < s.Equipment.Length; i++)
            if (i != r.Slot && Outfit.FindEquipment(s.Equipment[i])?.Kind == eq.Kind)
                throw Refuse("same_kind", "Такое оборудование уже установлено");
        var test = s.Clone();
        test.Equipment[r.Slot] = eq.Id;
        if (VehicleConfig.Check(tree, test) != SetupProblem.None) throw Refuse("invalid_setup", "Перегруз: ходовая не выдержит");
        bool fromDepot = a.Depot.GetValueOrDefault(eq.Id) > 0;
        if (!fromDepot) Pay(a, eq.Price, 0);
        else FromDepot(a, eq.Id);
        if (current != null && current.Removable) ToDepot(a, current.Id);
        s.Equipment[r.Slot] = eq.Id;
        return "Установлено: " + eq.Name;
    }

    private string SetConsumable(AccountDto a, HangarRequest r)
    {
        var v = Own(a, r.VehicleId);
        if (r.Slot < 0 || r.Slot >= VehicleSetup.OutfitSlots) throw Refuse("invalid_slot", "Неверный слот");
        var s = v.Setup;
        var current = s.Consumables[r.Slot];
        if (r.ItemId == null)
        {
            ToDepot(a, current);
            s.Consumables[r.Slot] = null;
            return current == null ? null : "Снаряжение снято на склад";
        }
        var c = Outfit.FindConsumable(r.ItemId) ?? throw new MetaError(404, "not_found", "Снаряжение не найдено");
        if (!c.Fits(Catalog.FindVehicle(v.VehicleId))) throw Refuse("not_fits", "Снаряжение не подходит к машине");
        for (int i = 0; i < s.Consumables.Length; i++)
            if (i != r.Slot && Outfit.FindConsumable(s.Consumables[i])?.Kind == c.Kind)
                throw Refuse("same_kind", "Такое снаряжение уже установлено");
        if (!FromDepot(a, c.Id)) Pay(a, c.Gold ? 0 : c.Price, c.Gold ? c.Price : 0);
        ToDepot(a, current);
        s.Consumables[r.Slot] = c.Id;
        return "Установлено: " + c.Name;
    }

    private string BuyCamo(AccountDto a, HangarRequest r)
    {
        var v = Own(a, r.VehicleId);
        if (Array.IndexOf(Outfit.CamoSeasons, r.Season) < 0) throw Refuse("invalid_season", "Неизвестная маскировка");
        int tier = Catalog.FindVehicle(v.VehicleId).Tier;
        bool has = v.Camos.TryGetValue(r.Season, out var expiry);
        if (has && expiry == null) throw new MetaError(409, "already_owned", "Маскировка уже куплена навсегда");
        if (r.Course == TrainingCourse.Gold)
        {
            Pay(a, 0, Outfit.CamoGold(tier));
            v.Camos[r.Season] = null;
            return "Маскировка куплена навсегда";
        }
        Pay(a, Outfit.CamoCredits(tier), 0);
        var now = DateTime.UtcNow;
        v.Camos[r.Season] = (has && expiry > now ? expiry.Value : now).AddDays(Outfit.CamoCreditsDays);
        return $"Маскировка куплена на {Outfit.CamoCreditsDays} дней";
    }

    // ----- Экипаж -----

    private string HireTankman(AccountDto a, HangarRequest r)
    {
        var tree = Tree(r.VehicleId);
        var v = Own(a, r.VehicleId);
        if (r.Slot < 0 || r.Slot >= v.Crew.Length) throw Refuse("invalid_slot", "Неверное место");
        if (v.Crew[r.Slot] != 0) throw new MetaError(409, "seat_taken", "Место уже занято");
        var course = r.Course ?? TrainingCourse.None;
        PayCourse(a, course);
        var t = NewTankman(a, tree, r.Slot, CrewRules.CourseLevel(course));
        v.Crew[r.Slot] = t.Id;
        return $"Нанят: {t.FirstName} {t.LastName}";
    }

    private string AssignTankman(AccountDto a, HangarRequest r)
    {
        var t = Tankman(a, r.TankmanId);
        var tree = Tree(r.VehicleId);
        var v = Own(a, r.VehicleId);
        if (r.Slot < 0 || r.Slot >= v.Crew.Length) throw Refuse("invalid_slot", "Неверное место");
        if (Catalog.FindVehicle(v.VehicleId).Nation != t.Nation) throw Refuse("wrong_nation", "Танкист другой нации");
        if (tree.CrewPrimary[r.Slot] != t.Role) throw Refuse("wrong_role", "Танкист другой специальности");
        var occupant = a.Tankmen.FirstOrDefault(x => x.Id == v.Crew[r.Slot]);
        if (occupant == t) return null;
        if (occupant != null) Seat(a, occupant, null, 0);
        Seat(a, t, v.VehicleId, r.Slot);
        return null;
    }

    private string UnassignTankman(AccountDto a, HangarRequest r)
    {
        var t = Tankman(a, r.TankmanId);
        if (t.Vehicle == null) return null;
        if (InBarracks(a) >= a.BarracksCapacity) throw Refuse("barracks_full", "В казарме нет мест");
        Seat(a, t, null, 0);
        return "Танкист отправлен в казарму";
    }

    private string DismissTankman(AccountDto a, HangarRequest r)
    {
        var t = Tankman(a, r.TankmanId);
        Seat(a, t, null, 0);
        a.Tankmen.Remove(t);
        return "Танкист уволен";
    }

    private string TrainTankman(AccountDto a, HangarRequest r)
    {
        var t = Tankman(a, r.TankmanId);
        var target = Catalog.FindVehicle(r.TargetVehicleId) ?? throw new MetaError(404, "not_found", "Машина не найдена");
        if (target.Nation != t.Nation) throw Refuse("wrong_nation", "Машина другой нации");
        var course = r.Course ?? TrainingCourse.None;
        PayCourse(a, course);
        t.Level = CrewRules.RetrainLevel(t.Level, course, target.Id == t.TrainedFor,
            Catalog.FindVehicle(t.TrainedFor)?.Class == target.Class);
        t.TrainedFor = target.Id;
        return "Танкист переобучен: " + target.Name;
    }

    private string LearnSkill(AccountDto a, HangarRequest r)
    {
        var t = Tankman(a, r.TankmanId);
        var skill = Skills.Find(r.ItemId) ?? throw new MetaError(404, "not_found", "Навык не найден");
        if (t.Level < CrewRules.MaxLevel) throw Refuse("not_trained", "Сначала доведите специальность до 100%");
        if (t.Skills.Any(x => x.Level < CrewRules.MaxLevel)) throw Refuse("skill_in_progress", "Сначала изучите текущий навык");
        if (!Skills.Available(skill, t.Role)) throw Refuse("wrong_role", "Навык недоступен этой специальности");
        if (t.Skills.Any(x => x.Id == skill.Id)) throw new MetaError(409, "already_learned", "Навык уже изучен");
        var list = t.Skills.Select(x => (x.Id, x.Level)).ToList();
        list.Add((skill.Id, 0));
        t.Xp = CrewRules.AddSkillXp(list, t.Xp);
        t.Skills = list.Select(x => new SkillLevelDto { Id = x.Id, Level = x.Level }).ToList();
        return "Изучается: " + skill.Name;
    }

    private string ResetSkills(AccountDto a, HangarRequest r)
    {
        var t = Tankman(a, r.TankmanId);
        var course = r.Course ?? TrainingCourse.None;
        PayCourse(a, course);
        long spent = 0;
        for (int i = 0; i < t.Skills.Count; i++) spent += CrewRules.SkillXp(t.Skills[i].Level, i + 1);
        t.Xp += (long)Math.Floor(CrewRules.ResetRefund(course) * spent);
        t.Skills.Clear();
        return "Навыки сброшены";
    }
}
