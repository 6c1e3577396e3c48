/*
 * Builds the contents of three hangar pop-up windows for one vehicle, plus a helper object for the
 * module purchase window. One window lists equipment for a single slot, one offers a camouflage
 * for each season, and one lays out the vehicle's module research tree. Each button sends a
 * HangarRequest through Act. When the request succeeds, the callback either closes the modal or
 * rebuilds the window so it shows the new account state. ModulePurchase keeps the selected item,
 * the install flag and the running total between redraws, and recomputes them in Summary whenever
 * the install toggle changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using TankBattles.Shared.Content;
using TankBattles.Shared.Economy;
using TankBattles.Shared.Protocol;

namespace TankBattles.Client.UI
{
    public sealed partial class HangarScreen
    {
        /// <summary>
        /// Shows the equipment in the given slot, if any, then lists every catalogue item that fits
        /// this vehicle and its gun calibre. Each row carries its own buy or install button.
        /// </summary>
        VisualElement HangarInstall(VisualElement body, OwnedVehicleDto v, VehicleInfo info, GunItem gun, VehicleSetup setup, VehicleTree tree, int slot, EquipmentDef current)
        {
            var box = UiKit.Col();
            // Every action on the current piece is a setEquipment request for this slot with no
            // ItemId. The gold demount button adds Buy = true. The destroy button sends the same
            // request, but only after a confirmation dialog.
            if (current != null)
            {
                var head = UiKit.Row("module-list__row", "module-list__row--installed");
                var labels = UiKit.Col("fill");
                labels.Add(UiKit.Label("Установлено: " + current.Name, "module-list__name"));
                labels.Add(UiKit.Label(current.Effect + (current.Removable ? " · съёмное" : " · несъёмное"), "text-2"));
                head.Add(labels);
                if (current.Removable)
                    head.Add(UiKit.Button("СНЯТЬ", () => Act(new HangarRequest { Action = "setEquipment", VehicleId = v.VehicleId, Slot = slot }, CloseModal), "btn--small"));
                else
                {
                    head.Add(UiKit.Button($"ДЕМОНТИРОВАТЬ · {Outfit.DemountGold} ЗОЛ.", () => Act(new HangarRequest { Action = "setEquipment", VehicleId = v.VehicleId, Slot = slot, Buy = true }, CloseModal), "btn--small"));
                    head.Add(UiKit.Button("УНИЧТОЖИТЬ", () => Confirm("Несъёмное оборудование", $"Уничтожить «{current.Name}» без компенсации?",
                        "УНИЧТОЖИТЬ", () => Act(new HangarRequest { Action = "setEquipment", VehicleId = v.VehicleId, Slot = slot }, CloseModal), "Отмена"), "btn--small"));
                }
                box.Add(head);
            }

            // The candidate list scrolls once it is taller than 480 pixels.
            var scroll = new ScrollView(ScrollViewMode.Vertical) { style = { maxHeight = 480 } };
            foreach (var e in Outfit.Equipment.Where(e => e.Fits(info, gun.CaliberMm)))
            {
                // The piece already in the slot is not offered again.
                if (current != null && e.Id == current.Id) continue;
                // Only the other slots are checked, by index, for a piece of the same Kind. An id
                // that FindEquipment cannot resolve gives a null Kind, so it never counts as a
                // match. For example, if slot 0 holds a piece of this Kind and we are filling slot
                // 1, this row is marked as already installed and its button is disabled.
                bool siblingInstalled = setup.Equipment.Where((_, i) => i != slot)
                    .Any(id => Outfit.FindEquipment(id)?.Kind == e.Kind);
                var row = UiKit.Row("module-list__row");
                var left = UiKit.Col("fill");
                left.Add(UiKit.Label(e.Name + (e.Removable ? "" : "  ·  несъёмное"), "module-list__name"));
                // The piece's weight depends on the vehicle mass computed from the current setup,
                // not from the setup after the change.
                int weight = e.WeightFor(VehicleConfig.MassKg(tree, setup));
                left.Add(UiKit.Label($"{e.Effect} · {weight} кг", "text-2"));
                row.Add(left);
                // Items missing from the depot count as 0. Such rows show the price and a "buy and
                // install" label instead of the stock count.
                int onDepot = _app.Account.Depot.TryGetValue(e.Id, out int n) ? n : 0;
                var status = UiKit.Col("module-list__status");
                status.Add(UiKit.Label(onDepot > 0 ? $"на складе: {onDepot}" : UiKit.FormatNumber(e.Price) + " кр.", "text-2"));
                // The candidate is placed in this slot of a cloned setup. That trial setup is
                // checked for a chassis overload before anything is sent.
                var after = setup.Clone();
                after.Equipment[slot] = e.Id;
                bool overlimit = VehicleConfig.Check(tree, after) == SetupProblem.Overlimit;
                if (overlimit) status.Add(UiKit.Label("ПЕРЕГРУЗ ХОДОВОЙ", "text-error"));
                if (siblingInstalled) status.Add(UiKit.Label("УЖЕ УСТАНОВЛЕНО", "text-dim"));
                // The id is copied into a local so the Replace closure below captures this row's
                // item.
                string id = e.Id;
                var inst = UiKit.Button(onDepot > 0 ? "УСТАНОВИТЬ" : "КУПИТЬ И УСТАНОВИТЬ", () =>
                    {
                        // If the piece being replaced cannot be removed, the player must confirm
                        // first, because the dialog warns that it will be destroyed.
                        if (current != null && !current.Removable)
                            Confirm("Несъёмное оборудование", $"«{current.Name}» будет уничтожено. Продолжить?",
                                "ПРОДОЛЖИТЬ", () => Replace(), "Отмена");
                        else Replace();
                    }, "btn--small");
                void Replace()
                {
                    Act(new HangarRequest { Action = "setEquipment", VehicleId = v.VehicleId, Slot = slot, ItemId = id }, CloseModal);
                }
                // The button is disabled if the change would overload the chassis, if another slot
                // already holds this Kind, or if the vehicle is in battle.
                inst.SetEnabled(!overlimit && !siblingInstalled && !v.InBattle);
                status.Add(inst);
                row.Add(status);
                scroll.Add(row);
            }
            box.Add(scroll);
            return box;
        }
        /// <summary>
        /// Lists one row per camouflage season, with a try-on toggle and purchase buttons. After a
        /// purchase, ShowCamo redraws the window.
        /// </summary>
        VisualElement HangarCamo(VisualElement body, OwnedVehicleDto v, VehicleInfo info)
        {
            var box = UiKit.Col();
            box.Add(UiKit.Label("Камуфляж 0.8.0: у каждого сезона свой; на карте этого сезона маскировка машины +5%. Обе карты — летние.", "text-2"));
            foreach (string season in Outfit.CamoSeasons)
            {
                var row = UiKit.Row("module-list__row");
                var left = UiKit.Col("fill");
                left.Add(UiKit.Label(Outfit.SeasonName(season) + " камуфляж", "module-list__name"));
                // A season with no entry is treated as DateTime.MinValue, which means already
                // expired. A null value means the camouflage was bought permanently.
                var until = v.Camos != null && v.Camos.TryGetValue(season, out var u) ? u : (DateTime?)DateTime.MinValue;
                // The camouflage is active if it is permanent or if its expiry time is still in
                // the future.
                bool active = until == null || until > DateTime.UtcNow;
                left.Add(UiKit.Label(until == null ? "куплен навсегда" : active ? $"до {until:dd.MM.yyyy}" : "не куплен",
                    active ? "text-ok" : "text-dim"));
                row.Add(left);
                var preview = UiKit.Button(_previewCamo == season ? "СНЯТЬ ПРИМЕРКУ" : "ПРИМЕРИТЬ", () =>
                {
                    // The try-on toggles _previewCamo between this season and an empty string. The
                    // stage and the window are then redrawn so the button label flips.
                    _previewCamo = _previewCamo == season ? "" : season;
                    UpdateStage(); ShowCamo(v);
                }, "btn--small");
                row.Add(preview);
                // Purchase buttons are hidden only for a permanent camouflage. An expired or timed
                // one can be bought again.
                if (until != null)
                {
                    // The credit price is shown in thousands with at most one decimal, so 45000
                    // shows as 45 and 12500 as 12.5. The Course field picks the payment: Standard
                    // for the timed credit option, Intensive for the permanent gold option.
                    row.Add(UiKit.Button($"{Outfit.CamoCredits(info.Tier) / 1000f:0.#} ТЫС. КР. / {Outfit.CamoCreditsDays} ДН.",
                        () => Act(new HangarRequest { Action = "buyCamo", VehicleId = v.VehicleId, Season = season, Course = TrainingCourse.Standard }, () => ShowCamo(v)), "btn--small"));
                    row.Add(UiKit.Button($"НАВСЕГДА · {Outfit.CamoGold(info.Tier)} ЗОЛ.",
                        () => Act(new HangarRequest { Action = "buyCamo", VehicleId = v.VehicleId, Season = season, Course = TrainingCourse.Intensive }, () => ShowCamo(v)), "btn--small"));
                }
                box.Add(row);
            }
            return box;
        }
        /// <summary>
        /// Lays out a grid for this vehicle's research tree. Module types form horizontal bands,
        /// and the depth in the requirement chain gives the column. The next vehicles go in a
        /// column to the right, and arrows link each requirement to what it unlocks.
        /// </summary>
        VisualElement HangarResearch(VisualElement body, VehicleInfo info, string vehicleId, VehicleTree tree)
        {
            var a = _app.Account;
            var acc = new AccountResearch(a);
            var box = UiKit.Col();
            var head = UiKit.Row();
            head.Add(UiKit.Label($"{UiKit.TierRoman(info.Tier)}  {UiKit.ClassBadge(info.Class)}  {info.Name}", "caps-title"));
            head.Add(UiKit.Spacer());
            head.Add(UiKit.Label("опыт машины: " + UiKit.FormatNumber(acc.VehicleXp(vehicleId)), "text-accent"));
            head.Add(UiKit.Label("   свободный: " + UiKit.FormatNumber(a.FreeXp), "text-accent"));
            box.Add(head);

            var columns = new[] { ItemType.Chassis, ItemType.Turret, ItemType.Engine, ItemType.Gun, ItemType.Radio };
            var column = new Dictionary<string, int>();
            // Depth of an item in its requirement chain, memoised in the column dictionary. An
            // item with no parent, or whose parent is not in the tree, gets 0. For example, with
            // stock A, B requiring A and C requiring B, the columns are 0, 1 and 2.
            int Column(ItemDef item)
            {
                if (column.TryGetValue(item.Id, out int c)) return c;
                string parent = tree.RequiredFor(item.Id);
                c = parent == null || tree.Item(parent) == null ? 0 : Column(tree.Item(parent)) + 1;
                return column[item.Id] = c;
            }
            var pos = new Dictionary<string, Vector2>();
            var taken = new Dictionary<(int, int), int>();
            int y = 0;
            // Each module type starts its own band at row y. Inside a band, an item goes to its
            // column in the first row not already taken. The band height is the deepest row offset
            // used, and the next band starts below it.
            foreach (var type in columns)
            {
                var items = tree.ItemsOf(type).OrderBy(Column).ThenBy(i => i.Xp).ToList();
                int height = 0;
                foreach (var item in items)
                {
                    int c = Column(item);
                    int row = y;
                    while (taken.ContainsKey((c, row))) row++;
                    taken[(c, row)] = 1;
                    // For example, two guns both in column 1 take rows y and y+1. The height
                    // becomes 1, so the next type starts at y+2.
                    height = Mathf.Max(height, row - y);
                    pos[item.Id] = new Vector2(c * ColStep, row * RowStep);
                }
                y += 1 + height;
            }
            // Next vehicles sit one column right of the deepest module, shifted 20 pixels, on
            // every second row starting at row 1. Their keys are prefixed with "veh:" so they
            // cannot clash with item ids.
            int vehColumn = column.Values.DefaultIfEmpty(0).Max() + 1;
            for (int i = 0; i < tree.Next.Length; i++)
                pos["veh:" + tree.Next[i].VehicleId] = new Vector2(vehColumn * ColStep + 20, (1 + i * 2) * RowStep);

            var canvas = new VisualElement();
            canvas.AddToClassList("research-canvas");
            // The canvas is sized from the furthest node position plus one node size and a
            // 20-pixel margin, so every node stays inside the scrollable area.
            float w = pos.Values.Max(p => p.x) + NodeW + 20;
            float h = pos.Values.Max(p => p.y) + NodeH + 20;
            canvas.style.width = w; canvas.style.height = h;
            var arrows = new List<(Vector2, Vector2, bool)>();
            // Arrows run from the right edge of the required node to the left edge of the unlocked
            // one, 31 pixels down. An unlock whose ends have no position is skipped. An arrow is
            // lit when its requirement is researched or is a stock module.
            foreach (var unlock in tree.Unlocks)
                if (pos.TryGetValue(unlock.Item, out var centre) && pos.TryGetValue(unlock.Requires, out var req))
                    arrows.Add((req + new Vector2(NodeW, 31), centre + new Vector2(0, 31), acc.IsResearched(unlock.Requires) || tree.IsStock(unlock.Requires)));
            foreach (var n in tree.Next)
                if (pos.TryGetValue(n.Via, out var req))
                    arrows.Add((req + new Vector2(NodeW, 31), pos["veh:" + n.VehicleId] + new Vector2(0, 31), acc.IsResearched(n.Via) || tree.IsStock(n.Via)));
            // The arrow layer is added before the nodes, so the nodes are drawn over it.
            canvas.Add(new ArrowLayer(arrows));
            foreach (var item in tree.Items) canvas.Add(ModuleNode(tree, item, pos[item.Id], acc));
            foreach (var n in tree.Next) canvas.Add(VehicleNode(tree, n, pos["veh:" + n.VehicleId], acc));

            // The view grows with the canvas plus 30 pixels, up to 560 pixels high.
            var scroll = new ScrollView(ScrollViewMode.VerticalAndHorizontal) { style = { height = Mathf.Min(h + 30, 560) } };
            scroll.Add(canvas);
            box.Add(scroll);
            box.Add(UiKit.Label("Модуль открывается от предыдущего по стрелке; опыт списывается сначала с машины, затем свободный. Исследованный модуль доступен на всех машинах нации.", "text-dim"));
            return box;
        }

        /// <summary>
        /// Holds the state of the module purchase window between redraws. Summary rebuilds the
        /// price lines and the OK button from item, install and fit. OnInstallChanged re-runs
        /// Summary when the install toggle flips. Submit sends either an install or a plain
        /// purchase, then reloads the research window.
        /// </summary>
        sealed class ModulePurchase
        {
            public ItemDef item;
            public VehicleTree tree;
            public OwnedVehicleDto owned;
            public VisualElement lines;
            public long total;
            public bool install;
            public ModuleFit fit;
            public HangarScreen screen;
            public AccountDto account;
            public Button ok;

            /// <summary>
            /// If the vehicle is not owned, the tree's stock setup is used for the item summary.
            /// </summary>
            internal VisualElement Header(VisualElement body)
            {
                var buyBox = UiKit.Col("buy-module");
                buyBox.Add(UiKit.Label(TypeBadge(item.Type) + "  ·  " + UiKit.TierRoman(item.Tier), "rnode__type"));
                buyBox.Add(UiKit.Label(item.Name, "caps-title"));
                buyBox.Add(UiKit.Label(ItemSummary(tree, item, owned?.Setup ?? tree.Stock), "text-2"));
                return buyBox;
            }

            internal void Summary()
            {
                // The lines are cleared and the total reset, so calling Summary again after a
                // toggle does not add the prices twice.
                lines.Clear(); total = 0;
                var rows = new List<string> { item.Id };
                // When installing, the modules listed in fit.With are shown and charged along with
                // the chosen item.
                if (install) rows.AddRange(fit.With);
                foreach (var id in rows)
                {
                    var m = tree.Item(id);
                    int heldById = screen.DepotCount(id);
                    // A plain purchase pays for every row. When installing, a row is paid only if
                    // it is not a stock module and none are held in the depot. For example, a
                    // stock radio in With shows "stock" and costs nothing.
                    bool paid = !install || !tree.IsStock(id) && heldById <= 0;
                    var r = UiKit.Row("buy-module__row");
                    r.Add(UiKit.Label(id == item.Id ? m.Name : $"+ {TypeName(m.Type)} «{m.Name}»", "fill"));
                    r.Add(UiKit.Label(paid ? UiKit.FormatNumber(m.Price) + " кр." : heldById > 0 ? "со склада" : "сток", "text-2"));
                    lines.Add(r);
                    if (paid) total += m.Price;
                }
                // A negative remainder shows the shortfall in the error style and disables the OK
                // button.
                long left = account.Credits - total;
                var rest = UiKit.Row("buy-module__row", "buy-module__total");
                rest.Add(UiKit.Label("Итого", "fill"));
                rest.Add(UiKit.Label(UiKit.FormatNumber(total) + " кр.", "text-accent"));
                lines.Add(rest);
                var leftRow = UiKit.Row("buy-module__row");
                leftRow.Add(UiKit.Label("Останется кредитов", "fill"));
                leftRow.Add(UiKit.Label(left >= 0 ? UiKit.FormatNumber(left) : "не хватает " + UiKit.FormatNumber(-left), left >= 0 ? "text-2" : "text-error"));
                lines.Add(leftRow);
                if (install && item is GunItem) lines.Add(UiKit.Label("Снаряды прежнего орудия продаются за ½, боекомплект нового докупается автоматически.", "text-dim"));
                // The label reads "buy and install" when installing with a cost, "install" when
                // installing for free, and "buy" otherwise.
                ok.text = install ? total > 0 ? "Купить и установить" : "Установить" : "Купить";
                ok.SetEnabled(left >= 0);
            }

            internal void OnInstallChanged(ChangeEvent<bool> e)
            {
                install = e.newValue;
                Summary();
            }

            internal void Submit()
            {
                // Installing sends installItem with Buy = true and the extra modules in With.
                // Buying sends buyItem for a single item. Both reload the research window when
                // they succeed.
                screen.Act(install
                        ? new HangarRequest { Action = "installItem", VehicleId = tree.VehicleId, ItemId = item.Id, Buy = true, With = fit.With.ToArray() }
                        : new HangarRequest { Action = "buyItem", VehicleId = tree.VehicleId, ItemId = item.Id, Count = 1 },
                    Reload);
            }

            internal void Reload()
            {
                screen.ShowResearch(tree.VehicleId);
            }
        }
    }
}
