using System;
using System.Collections.Generic;
using System.Linq;
using TankBattles.Shared.Content;

namespace TankBattles.Shared.Economy
{
    /// <summary>Исследование модулей и машин в дереве техники.</summary>
    public static class ResearchRules
    {
        /// <summary>
        /// Можно ли исследовать модуль. <see cref="ResearchCheck.ParentLocked"/> — последовательность шагов нарушена.
        /// </summary>
        public static ResearchCheck CanResearchItem(VehicleTree tree, string itemId, IResearchState s)
        {
            var item = tree?.Item(itemId);
            if (item == null) return ResearchCheck.Unknown;
            if (s.IsResearched(itemId) || tree.IsStock(itemId)) return ResearchCheck.AlreadyResearched;
            if (!s.IsResearched(tree.VehicleId)) return ResearchCheck.VehicleLocked;
            var req = tree.RequiredFor(itemId);
            if (req != null && !s.IsResearched(req) && !tree.IsStock(req)) return ResearchCheck.ParentLocked;
            if (Available(tree.VehicleId, s) < item.Xp) return ResearchCheck.NotEnoughXp;
            return ResearchCheck.Ok;
        }

        /// <summary>Доступный на машине опыт — свой плюс свободный.</summary>
        public static long Available(string vehicleId, IResearchState s)
            => s.VehicleXp(vehicleId) + s.FreeXp;

        /// <summary>Можно ли исследовать машину — условие техники, стоимость пути XP.</summary>
        public static ResearchCheck CanResearchVehicle(VehicleTree parent, string vehicleId, IResearchState s)
        {
            if (parent == null) return ResearchCheck.Unknown;
            var edge = Edge(parent, vehicleId);
            if (edge == null) return ResearchCheck.Unknown;
            if (s.IsResearched(vehicleId)) return ResearchCheck.AlreadyResearched;
            if (!s.IsResearched(parent.VehicleId)) return ResearchCheck.VehicleLocked;
            var via = edge.Value.Via;
            if (via != null && !s.IsResearched(via) && !parent.IsStock(via)) return ResearchCheck.ParentLocked;
            if (Available(parent.VehicleId, s) < edge.Value.Xp) return ResearchCheck.NotEnoughXp;
            return ResearchCheck.Ok;
        }

        /// <summary>Стоимость пути из <paramref name="parent"/> к машине — null, если пути нет.</summary>
        public static NextVehicle? Edge(VehicleTree parent, string vehicleId)
        {
            foreach (var n in parent.Next) if (n.VehicleId == vehicleId) return n;
            return null;
        }

        /// <summary>
        /// Списание опыта: сначала опыт машины, остаток — свободный опыт.
        /// </summary>
        public static (long FromVehicle, long FromFree) Spend(long cost, long vehicleXp, long freeXp)
            { long a = Math.Min(cost, Math.Max(0, vehicleXp)); return (a, Math.Min(freeXp, cost - a)); }

        /// <summary>Машина элитная, если исследованы все её модули и все следующие машины.</summary>
        public static bool IsElite(VehicleTree tree, IResearchState s)
        {
            foreach (var it in tree.Items)
                if (!tree.IsStock(it.Id) && !s.IsResearched(it.Id)) return false;
            foreach (var n in tree.Next)
                if (!s.IsResearched(n.VehicleId)) return false;
            return true;
        }

        /// <summary>ID всего, что даётся с машиной сразу: сама машина + её комплект.</summary>
        public static IEnumerable<string> GrantedWithVehicle(VehicleTree tree)
        {
            yield return tree.VehicleId;
            yield return tree.Stock.Turret;
            yield return tree.Stock.Gun;
            yield return tree.Stock.Engine;
            yield return tree.Stock.Chassis;
            yield return tree.Stock.Radio;
        }
    }
}
