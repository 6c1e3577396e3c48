/*
 * Builds the garage widgets around the selected vehicle: the carousel of owned vehicles with its
 * empty and buy-slot tiles, the module picker, the sell confirmation, the equipment and consumable
 * slot rows with their pickers, and the camouflage choice used for the preview. Every change goes
 * out through Act as a HangarRequest; most pickers pass CloseModal as its onDone, so a window
 * closes only after the server accepts. StageCamo is where the page-only camouflage choice in
 * _previewCamo meets the camouflages the account really owns.
 */
using System;
using System.Linq;
using TankBattles.Client.UI.Hud;
using TankBattles.Shared.Content;
using TankBattles.Shared.Economy;
using TankBattles.Shared.Protocol;
using UnityEngine;
using UnityEngine.UIElements;

namespace TankBattles.Client.UI
{
    public sealed partial class HangarScreen
    {
        // ---- Карусель --------------------------------------------------------------------------------------
        private ScrollView BuildCarousel()
        {
            // Both scrollers are hidden, so the strip scrolls horizontally without visible bars.
            var c = new ScrollView(ScrollViewMode.Horizontal)
            {
                horizontalScrollerVisibility = ScrollerVisibility.Hidden,
                verticalScrollerVisibility = ScrollerVisibility.Hidden
            };
            c.AddToClassList("carousel");
            // The click handlers below capture this account object, so their checks (such as the
            // vehicle count for selling) see the account as it was when the carousel was built.
            var a = _app.Account;
            foreach (var h in a.Vehicles)
            {
                var info = Catalog.FindVehicle(h.VehicleId);
                // A vehicle missing from the catalog gets no tile, but it still counts in
                // a.Vehicles.Count, which sets how many empty-slot tiles are drawn below.
                if (info is null) continue;
                // The filters are static, so a nation or class filter persists across screen
                // instances; a null filter lets every value through.
                if (_filterNation.HasValue && info.Nation != _filterNation) continue;
                if (_filterClass.HasValue && info.Class != _filterClass) continue;
                // Any nation other than Ussr gets the germany tile style.
                var tile = UiKit.Col("carousel-tile", info.Nation == Nation.Ussr ? "carousel-tile--ussr" : "carousel-tile--germany");
                if (h.VehicleId == _app.SelectedVehicleId) tile.AddToClassList("carousel-tile--selected");
                // The icon path replaces ':' in the id with '_': "ussr:t34" loads
                // "UI/TankIcons/ussr_t34". If there is no such texture, the tile simply has no
                // render layer.
                var icon = Resources.Load<Texture2D>("UI/TankIcons/" + h.VehicleId.Replace(':', '_'));
                if (icon != null)
                {
                    // Ignore picking so clicks on the picture fall through to the tile's own click
                    // and pointer handlers.
                    var render = new VisualElement { pickingMode = PickingMode.Ignore };
                    render.AddToClassList("carousel-tile__render");
                    render.style.backgroundImage = icon;
                    tile.Add(render);
                }
                var top = UiKit.Row();
                top.Add(UiKit.Label(UiKit.TierRoman(info.Tier), "carousel-tile__tier"));
                top.Add(new HudIcon(ClassGlyph(info.Class), new Color(0.95f, 0.92f, 0.82f, 0.95f), 14f));
                top.Add(UiKit.Spacer());
                if (h.FirstWinAvailable) top.Add(UiKit.Label("×2", "carousel-tile__x2"));
                tile.Add(top);
                tile.Add(UiKit.Spacer());
                // Only one status is shown, in priority order: in battle, then repair due, then a
                // crew entry of 0 (an empty seat). A vehicle in battle that also needs repair
                // shows only "В БОЮ".
                var status = h.InBattle ? "В БОЮ" : h.RepairCost > 0 ? "РЕМОНТ" : h.Crew.Any(m => m == 0) ? "НЕТ ЭКИПАЖА" : "";
                if (status != "") tile.Add(UiKit.Label(status, "carousel-tile__status"));
                tile.Add(UiKit.Label(info.ShortName, "carousel-tile__name"));
                // Per-tile copies for the handlers, so each tile selects or sells its own vehicle.
                var id = h.VehicleId;
                var owned = h;
                tile.RegisterCallback<ClickEvent>(_ => SelectVehicle(id));
                tile.RegisterCallback<PointerDownEvent>(e =>
                {
                    // Button 1 is the right mouse button. Selling is offered only when the account
                    // has more than one vehicle and this one is not in battle.
                    if (e.button == 1 && a.Vehicles.Count > 1 && !owned.InBattle) ConfirmSell(owned);
                });
                c.Add(tile);
            }
            // One empty tile per unused slot: with 3 vehicles and 5 slots, s takes the values 3
            // and 4, giving two tiles. With no free slots, none are drawn.
            for (int s = a.Vehicles.Count; s < a.Slots; s++)
            {
                var empty = UiKit.Col("carousel-tile", "carousel-tile--empty");
                empty.Add(UiKit.Spacer());
                empty.Add(UiKit.Label("Купить танк", "carousel-tile__empty-name"));
                empty.RegisterCallback<ClickEvent>(_ => ShowShop());
                c.Add(empty);
            }
            // The buy-slot tile is always appended last. Its purchase runs only from the
            // confirmation's OK button, and Act gets no onDone callback.
            const int slotPrice = Prices.SlotGold;
            var buySlot = UiKit.Col("carousel-tile", "carousel-tile--empty");
            buySlot.Add(UiKit.Label($"{slotPrice}", "carousel-tile__price"));
            buySlot.Add(UiKit.Spacer());
            buySlot.Add(UiKit.Label("Купить слот", "carousel-tile__empty-name"));
            buySlot.RegisterCallback<ClickEvent>(_ =>
                Confirm("Слот в гараже", $"Купить дополнительный слот за {slotPrice} золота?", "Купить",
                    () => Act(new HangarRequest { Action = "buySlot" }, null), "Отмена"));
            c.Add(buySlot);
            return c;
        }

        /// <summary>
        /// Any class other than Light or Medium gets the heavy glyph.
        /// </summary>
        internal static Glyph ClassGlyph(VehicleClass cls) => cls switch
        {
            VehicleClass.Light => Glyph.ClassLight,
            VehicleClass.Medium => Glyph.ClassMedium,
            _ => Glyph.ClassHeavy
        };

        // ---- Конструктор модулей ---------------------------------------------------------------------------
        private void ShowModules(OwnedVehicleDto v, ItemType type)
        {
            // A vehicle with no tree gets no module window at all.
            var tree = VehicleTrees.Find(v.VehicleId);
            if (tree == null) return;
            // First throws if the type has no row in SlotCaptions. The table covers gun, turret,
            // engine, chassis and radio.
            var (_, caption, _) = SlotCaptions.First(s => s.type == type);
            OpenModal(caption + ": " + Catalog.FindVehicle(v.VehicleId)?.Name, body =>
            {
                var col = UiKit.Col();
                // Research state is built from the account when the modal body is built, so a
                // later account change is not reflected in this open window.
                var research = new AccountResearch(_app.Account);
                // Modules are listed cheapest tier first, and by price within a tier.
                foreach (var item in tree.ItemsOf(type).OrderBy(i => i.Tier).ThenBy(i => i.Price))
                {
                    var row = UiKit.Row("module-list__row");
                    var left = UiKit.Col("fill");
                    left.Add(UiKit.Label(item.Name, "module-list__name"));
                    // Stats are computed against the vehicle's setup, or against the tree's stock
                    // setup when it has none. This matters for guns, whose rate of fire depends on
                    // the turret.
                    left.Add(UiKit.Label(ItemSummary(tree, item, v.Setup ?? tree.Stock), "text-2"));
                    row.Add(left);
                    // Stock modules count as known without research. Unknown modules get only a
                    // hint explaining why they cannot be researched yet, and no action button.
                    bool known = research.IsResearched(item.Id) || tree.IsStock(item.Id);
                    if (!known) row.Add(UiKit.Label(ResearchHint(ResearchRules.CanResearchItem(tree, item.Id, research)), "text-dim"));
                    else
                    {
                        // ModuleStatus supplies the status text, whether the module is installed
                        // (drawn with the accent style), and an optional action caption. With no
                        // caption, no button is drawn.
                        var st = ModuleStatus(tree, item);
                        row.Add(UiKit.Label(st.Status, st.Installed ? "text-accent" : "text-2"));
                        if (st.Action != null) row.Add(UiKit.Button(st.Action, () => ModuleAction(tree, item), "btn--small"));
                    }
                    col.Add(row);
                }
                return col;
            }, 720, false);
        }

        private static string ItemSummary(VehicleTree tree, ItemDef item, VehicleSetup setup)
        {
            var weight = $"{item.WeightKg} кг";
            switch (item)
            {
                case GunItem g:
                    // Reload comes from the turret mount: first the mount on the installed turret,
                    // otherwise the first turret in the tree that mounts this gun. If no mount is
                    // found, the rate shows 0.0.
                    var mount = tree.Item<TurretItem>(setup.Turret)?.Mount(g.Id)
                             ?? tree.Turrets.Select(t => t.Mount(g.Id)).FirstOrDefault(m => m is not null);
                    // Shots per minute equal 60 divided by the reload time: a 7.5 s reload gives
                    // 8.0.
                    var rate = mount is not null ? 60f / mount.ReloadS : 0f;
                    // Values are listed per shell, joined by "/": three shells might read
                    // "110/110/175".
                    return $"урон {string.Join("/", g.Shells.Select(s => s.Damage.ToString("0")))} · " +
                           $"пробитие {string.Join("/", g.Shells.Select(s => s.Pen100.ToString("0")))} мм · " +
                           $"{rate:0.0} выстр./мин · {weight}";
                case TurretItem t:
                    return $"прочность {t.Hp} · обзор {t.ViewRangeM:0} м · поворот {t.TraverseDegS:0} °/с · " +
                           $"броня {t.ArmorFront:0}/{t.ArmorSide:0}/{t.ArmorRear:0} · {weight}";
                case EngineItem eng:
                    // FireChance is a fraction: 0.2 shows as "20%".
                    return $"{eng.PowerHp:0} л.с. · пожар {eng.FireChance * 100:0}% · {weight}";
                case ChassisItem ch:
                    // The "0.##" format drops trailing zeros: 25 shows as "25" and 25.5 as "25.5".
                    return $"предел {ch.LoadLimitT:0.##} т · поворот {ch.TraverseDegS:0} °/с · {weight}";
                case RadioItem rd:
                    return $"дальность {rd.RangeM:0} м · {weight}";
                default:
                    return weight;
            }
        }

        /// <summary>
        /// Any other check result, including one that allows research, gives an empty hint.
        /// </summary>
        private static string ResearchHint(ResearchCheck check) => check switch
        {
            ResearchCheck.ParentLocked => "Сначала исследуйте предыдущий модуль",
            ResearchCheck.NotEnoughXp => "Недостаточно опыта",
            ResearchCheck.VehicleLocked => "Машина не исследована",
            _ => ""
        };

        // ---- Продажа ---------------------------------------------------------------------------------------
        private void ConfirmSell(OwnedVehicleDto v)
        {
            var tree = VehicleTrees.Find(v.VehicleId);
            var info = Catalog.FindVehicle(v.VehicleId);
            // The offered price is Prices.Sell of the tree's catalogue price. The sale is sent
            // only after this confirmation is accepted.
            Confirm("Продажа машины",
                $"Продать {info.Name} за {UiKit.FormatNumber(Prices.Sell(tree.Price))} кредитов (+ снаряды за ½)?\n" +
                "Экипаж отправится в казарму, снятые модули — на склад. Исследование и опыт машины сохранятся.",
                "ПРОДАТЬ", () =>
                {
                    Act(new HangarRequest { Action = "sellVehicle", VehicleId = v.VehicleId }, () =>
                    {
                        // On success, every open modal, this confirmation included, is closed
                        // before Refresh.
                        CloseModal();
                        Refresh();
                    });
                }, "Отмена");
        }

        // ---- Оборудование и экипировка танка ---------------------------------------------------------------
        private void AddOutfitSlots(VisualElement row, OwnedVehicleDto v, VehicleSetup setup)
        {
            // Each setup is expected to have three equipment entries. An empty slot gets no glyph
            // and no abbreviation, only the "пусто" tooltip.
            for (int i = 0; i < 3; i++)
            {
                var installed = Outfit.FindEquipment(setup.Equipment[i]);
                // The loop variable is shared by all iterations, so without this copy every slot's
                // click handler would see i == 3.
                int slot = i;
                row.Add(Slot(installed is null ? Glyph.None : EquipmentGlyph(installed.Kind), null, null,
                             installed is null ? "Оборудование: пусто" : "Оборудование: " + installed.Name,
                             () => ShowEquipment(v, slot), false, installed is null ? (string)null : Abbrev(installed.Name)));
            }
        }

        // Снаряжение — клавиши 4..6 в бою.
        private void AddConsumableSlots(VisualElement row, OwnedVehicleDto v, VehicleSetup setup)
        {
            // The consumable names shown depend on the vehicle's nation.
            var nation = Catalog.FindVehicle(v.VehicleId).Nation;
            row.Add(UiKit.Label("", "hangar-slots__gap"));
            for (int i = 0; i < 3; i++)
            {
                // Slot index 0..2 maps to battle keys 4..6, hence slot + 4 in the captions.
                var installed = Outfit.FindConsumable(setup.Consumables[i]);
                int slot = i;
                row.Add(Slot(installed is null ? Glyph.None : ConsumableGlyph(installed.Kind), null, null,
                             installed is null ? $"Снаряжение · {slot + 4}: пусто"
                                               : $"Снаряжение · {slot + 4}: {Outfit.ConsumableName(installed, nation)}",
                             () => ShowConsumable(v, slot), installed is not null && installed.Gold, null));
            }
        }

        /// <summary>
        /// Several equipment kinds share a glyph. Kinds not listed show no glyph.
        /// </summary>
        private static Glyph EquipmentGlyph(EquipmentKind kind) => kind switch
        {
            EquipmentKind.Binoculars or EquipmentKind.CoatedOptics => Glyph.Optics,
            EquipmentKind.Toolbox => Glyph.RepairKit,
            EquipmentKind.WetAmmoRack1 or EquipmentKind.WetAmmoRack2 => Glyph.AmmoRack,
            EquipmentKind.CycloneFilter => Glyph.Engine,
            EquipmentKind.Co2Tanks => Glyph.FuelTank,
            EquipmentKind.EnhancedSuspension or EquipmentKind.Grousers => Glyph.TrackLeft,
            EquipmentKind.RammerMedium or EquipmentKind.RammerLarge or EquipmentKind.GunLayingDrive or
            EquipmentKind.StabilizerMk1 or EquipmentKind.StabilizerMk2 => Glyph.Gun,
            EquipmentKind.SpallLinerSmall or EquipmentKind.SpallLinerMedium or EquipmentKind.SpallLinerLarge or
            EquipmentKind.Vents1 or EquipmentKind.Vents2 or EquipmentKind.Vents3 => Glyph.Commander,
            _ => Glyph.None
        };

        /// <summary>
        /// Any consumable kind not listed, rations included, falls back to the ration glyph.
        /// </summary>
        private static Glyph ConsumableGlyph(ConsumableKind kind) => kind switch
        {
            ConsumableKind.RepairSlow or ConsumableKind.RepairFast => Glyph.RepairKit,
            ConsumableKind.FirstAidSlow or ConsumableKind.FirstAidFast => Glyph.FirstAid,
            ConsumableKind.Extinguisher => Glyph.Extinguisher,
            ConsumableKind.ExtinguisherAuto => Glyph.ExtinguisherAuto,
            ConsumableKind.BenzinFast or ConsumableKind.BenzinSlow => Glyph.Fuel,
            ConsumableKind.Oil => Glyph.Oil,
            ConsumableKind.Governor => Glyph.Governor,
            _ => Glyph.Ration
        };

        /// <summary>«Передовые наработки» → «ПН».</summary>
        private static string Abbrev(string name)
            => string.Concat(name.Split(new[] { ' ', '-', '«', '»' })
                                 .Where(w => w.Length > 0).Take(3).Select(w => char.ToUpperInvariant(w[0])));

        private void ShowEquipment(OwnedVehicleDto v, int slot)
        {
            var tree = VehicleTrees.Find(v.VehicleId);
            var info = Catalog.FindVehicle(v.VehicleId);
            // The equipment window works from the setup normalized against the tree, not from
            // v.Setup itself; the gun is read from that normalized setup.
            var setup = VehicleConfig.Normalize(tree, v.Setup);
            var gun = tree.Item<GunItem>(setup.Gun);
            var current = Outfit.FindEquipment(setup.Equipment[slot]);
            OpenModal($"Оборудование · слот {slot + 1}", body => HangarInstall(body, v, info, gun, setup, tree, slot, current), 760, false);
        }

        private void ShowConsumable(OwnedVehicleDto v, int slot)
        {
            var tree = VehicleTrees.Find(v.VehicleId);
            var info = Catalog.FindVehicle(v.VehicleId);
            var setup = VehicleConfig.Normalize(tree, v.Setup);
            var current = Outfit.FindConsumable(setup.Consumables[slot]);
            OpenModal($"Снаряжение · клавиша {slot + 4}", body =>
            {
                var col = UiKit.Col();
                col.Add(UiKit.Label("Активное — клавиша в бою; пассивное (бензин, масло, паёк) действует весь бой и расходуется всегда. «Золотое» — только за золото (0.8.0).", "text-2"));
                // The removal row appears only when something is installed. Its request carries no
                // ItemId, which is the form used to take the item off.
                if (current is not null)
                {
                    var row = UiKit.Row("module-list__row", "module-list__row--installed");
                    row.Add(UiKit.Label("Установлено: " + Outfit.ConsumableName(current, info.Nation), "fill"));
                    row.Add(UiKit.Button("СНЯТЬ НА СКЛАД", () => Act(new HangarRequest { Action = "setConsumable", VehicleId = v.VehicleId, Slot = slot }, CloseModal), "btn--small"));
                    col.Add(row);
                }
                // Only consumables that fit this vehicle are offered, and the one already in this
                // slot is skipped.
                foreach (var s in Outfit.Consumables.Where(s => s.Fits(info)))
                {
                    if (current is not null && s.Id == current.Id) continue;
                    // sameKind looks only at the other two slots. A slow repair kit can go next to
                    // a fast one because their kinds differ (RepairSlow and RepairFast), but a
                    // second item of the same kind is blocked.
                    var sameKind = setup.Consumables.Where((_, i) => i != slot).Any(h => Outfit.FindConsumable(h)?.Kind == s.Kind);
                    var row = UiKit.Row("module-list__row");
                    var left = UiKit.Col("fill");
                    left.Add(UiKit.Label(Outfit.ConsumableName(s, info.Nation) + (s.Passive ? "  ·  пассивное" : ""), s.Gold ? "text-accent" : "module-list__name"));
                    left.Add(UiKit.Label(s.Effect, "text-2"));
                    row.Add(left);
                    // The depot count defaults to 0. With stock in the depot, the button just
                    // installs; otherwise it shows the price in gold or credits and buys as it
                    // installs.
                    var n = _app.Account.Depot.TryGetValue(s.Id, out var have) ? have : 0;
                    var right = UiKit.Col("module-list__status");
                    right.Add(UiKit.Label(n > 0 ? $"на складе: {n}" : s.Gold ? $"{s.Price} зол." : $"{UiKit.FormatNumber(s.Price)} кр.", s.Gold ? "text-accent" : "text-2"));
                    if (sameKind) right.Add(UiKit.Label("УЖЕ УСТАНОВЛЕНО", "text-dim"));
                    var id = s.Id;
                    var b = UiKit.Button(n > 0 ? "УСТАНОВИТЬ" : "КУПИТЬ И УСТАНОВИТЬ", () => Act(new HangarRequest { Action = "setConsumable", VehicleId = v.VehicleId, Slot = slot, ItemId = id }, CloseModal), "btn--small");
                    // Installing is also blocked while the vehicle is in battle.
                    b.SetEnabled(!sameKind && !v.InBattle);
                    right.Add(b);
                    row.Add(right);
                    col.Add(row);
                }
                // The list scrolls once it grows taller than 520.
                var sc = new ScrollView(ScrollViewMode.Vertical) { style = { maxHeight = 520 } };
                sc.Add(col);
                return sc;
            }, 720, false);
        }

        // ---- Камуфляжи -------------------------------------------------------------------------------------
        private void ShowCamo(OwnedVehicleDto v)
        {
            // The vehicle is looked up again through OwnedOf by its id before the window is built.
            v = OwnedOf(v.VehicleId);
            var info = Catalog.FindVehicle(v.VehicleId);
            OpenModal("Внешний вид", body => HangarCamo(body, v, info), 760, false);
        }

        private string StageCamo(OwnedVehicleDto v)
        {
            // _previewCamo set to "" means "no camouflage" and returns null; null means no choice
            // was made. Only then does the owned "summer" camouflage apply, and only if its expiry
            // is null or still in the future. An expiry in the past gives null.
            if (_previewCamo is not null) return _previewCamo == "" ? null : _previewCamo;
            if (v?.Camos is null || !v.Camos.TryGetValue("summer", out var until) || until.HasValue && until.Value <= DateTime.UtcNow)
                return null;
            return "summer";
        }
    }
}
