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
            var c = new ScrollView(ScrollViewMode.Horizontal)
            {
                horizontalScrollerVisibility = ScrollerVisibility.Hidden,
                verticalScrollerVisibility = ScrollerVisibility.Hidden
            };
            c.AddToClassList("carousel");
            var a = _app.Account;
            foreach (var h in a.Vehicles)
            {
                var info = Catalog.FindVehicle(h.VehicleId);
                if (info is null) continue;
                if (_filterNation.HasValue && info.Nation != _filterNation) continue;
                if (_filterClass.HasValue && info.Class != _filterClass) continue;
                var tile = UiKit.Col("carousel-tile", info.Nation == Nation.Ussr ? "carousel-tile--ussr" : "carousel-tile--germany");
                if (h.VehicleId == _app.SelectedVehicleId) tile.AddToClassList("carousel-tile--selected");
                var icon = Resources.Load<Texture2D>("UI/TankIcons/" + h.VehicleId.Replace(':', '_'));
                if (icon != null)
                {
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
                var status = h.InBattle ? "В БОЮ" : h.RepairCost > 0 ? "РЕМОНТ" : h.Crew.Any(m => m == 0) ? "НЕТ ЭКИПАЖА" : "";
                if (status != "") tile.Add(UiKit.Label(status, "carousel-tile__status"));
                tile.Add(UiKit.Label(info.ShortName, "carousel-tile__name"));
                var id = h.VehicleId;
                var owned = h;
                tile.RegisterCallback<ClickEvent>(_ => SelectVehicle(id));
                tile.RegisterCallback<PointerDownEvent>(e =>
                {
                    if (e.button == 1 && a.Vehicles.Count > 1 && !owned.InBattle) ConfirmSell(owned);
                });
                c.Add(tile);
            }
            for (int s = a.Vehicles.Count; s < a.Slots; s++)
            {
                var empty = UiKit.Col("carousel-tile", "carousel-tile--empty");
                empty.Add(UiKit.Spacer());
                empty.Add(UiKit.Label("Купить танк", "carousel-tile__empty-name"));
                empty.RegisterCallback<ClickEvent>(_ => ShowShop());
                c.Add(empty);
            }
            const int slotPrice = 300;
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

        internal static Glyph ClassGlyph(VehicleClass cls) => cls switch
        {
            VehicleClass.Light => Glyph.ClassLight,
            VehicleClass.Medium => Glyph.ClassMedium,
            _ => Glyph.ClassHeavy
        };

        // ---- Конструктор модулей ---------------------------------------------------------------------------
        private void ShowModules(OwnedVehicleDto v, ItemType type)
        {
            var tree = VehicleTrees.Find(v.VehicleId);
            if (tree == null) return;
            var (_, caption, _) = SlotCaptions.First(s => s.Item1 == type);
            OpenModal(caption + ": " + Catalog.FindVehicle(v.VehicleId)?.Name, body =>
            {
                var content = UiKit.Row();
                var (_, def) = CurrentItem(tree, VehicleConfig.Normalize(tree, v.Setup), type);
                if (def is null) return content;
                var left = UiKit.Col("fill");
                left.Add(UiKit.Label("Установлено", "text-3"));
                left.Add(ModuleRow(def, null, null, new InstallState(true, false, null), null));
                content.Add(left);
                left.style.maxWidth = 240;
                var col = UiKit.Col("fill");
                col.Add(UiKit.Label("Другие модули", "text-3"));
                var alts = tree.Items(type);
                var possible = alts.Where(it =>
                    Research.Check(_app.Account.Economy, tree.VehicleId, def.Name, it) == ResearchCheck.Ok);
                var locked = alts.Where(it =>
                    Research.Check(_app.Account.Economy, tree.VehicleId, def.Name, it) != ResearchCheck.Ok);
                foreach (var item in possible.OrderByDescending(it => it.IsControlPath).ThenBy(it => it.Price))
                {
                    var installed = item.Id == def.Id;
                    var equippable = ModuleCompatibility.Check(tree, v.Setup, item) is null;
                    col.Add(ModuleRow(item, null, null,
                        new InstallState(installed, !equippable, installed ? "Установлено" : ModuleCompatibility.Check(tree, v.Setup, item)),
                        () => { Act(new HangarRequest { Action = "setModule", VehicleId = v.VehicleId, Slot = (int)type, ItemId = item.Id }, CloseModal); }));
                }
                if (locked.Any())
                {
                    col.Add(UiKit.Label("Надо исследовать полностью", "text-3"));
                    foreach (var item in locked.OrderBy(it => it.Name))
                    {
                        var check = Research.Check(_app.Account.Economy, tree.VehicleId, def.Name, item);
                        col.Add(ModuleRow(item, ResearchHint(check), Research.Percent(_app.Account.Economy, tree.VehicleId, item.Name),
                                          null, null));
                    }
                }
                var sc = new ScrollView(ScrollViewMode.Vertical) { style = { maxHeight = 640 } };
                sc.Add(col);
                content.Add(sc);
                return content;
            }, 720, false);
        }

        private static string ItemSummary(VehicleTree tree, ItemDef item, VehicleSetup setup)
        {
            var weight = $"{item.WeightKg} кг";
            switch (item)
            {
                case GunItem g:
                    var mount = tree.Item<TurretItem>(setup.Turret)?.Mount(g.Id)
                             ?? tree.Turrets.Select(t => t.Mount(g.Id)).FirstOrDefault(m => m is not null);
                    var rate = mount is not null ? 60f / mount.ReloadS : 0f;
                    return $"урон {string.Join("/", g.Shells.Select(s => s.Damage.ToString("0")))} · " +
                           $"пробитие {string.Join("/", g.Shells.Select(s => s.Pen100.ToString("0")))} мм · " +
                           $"{rate:0.0} выстр./мин · {weight}";
                case TurretItem t:
                    return $"прочность {t.Hp} · обзор {t.ViewRangeM:0} м · поворот {t.TraverseDegS:0} °/с · " +
                           $"броня {t.ArmorFront:0}/{t.ArmorSide:0}/{t.ArmorRear:0} · {weight}";
                case EngineItem eng:
                    return $"{eng.PowerHp:0} л.с. · пожар {eng.FireChance * 100:0}% · {weight}";
                case ChassisItem ch:
                    return $"предел {ch.LoadLimitT:0.##} т · поворот {ch.TraverseDegS:0} °/с · {weight}";
                case RadioItem rd:
                    return $"дальность {rd.RangeM:0} м · {weight}";
                default:
                    return weight;
            }
        }

        private static string ResearchHint(ResearchCheck check) => check switch
        {
            ResearchCheck.ParentMissing => "Сначала исследуйте предыдущий модуль",
            ResearchCheck.NotEnoughXp => "Недостаточно опыта",
            ResearchCheck.VehicleNotBought => "Машина не исследована",
            _ => ""
        };

        // ---- Продажа ---------------------------------------------------------------------------------------
        private void ConfirmSell(OwnedVehicleDto v)
        {
            var tree = VehicleTrees.Find(v.VehicleId);
            var info = Catalog.FindVehicle(v.VehicleId);
            Confirm("Продажа машины",
                $"Продать {info.Name} за {UiKit.FormatNumber(Prices.Sell(tree.Price))} кредитов (+ снаряды за ½)?\n" +
                "Экипаж отправится в казарму, снятые модули — на склад. Исследование и опыт машины сохранятся.",
                "ПРОДАТЬ", () =>
                {
                    Act(new HangarRequest { Action = "sellVehicle", VehicleId = v.VehicleId }, () =>
                    {
                        CloseModal();
                        _app.SelectVehicle(_app.Account.Vehicles.FirstOrDefault()?.VehicleId);
                        Refresh();
                    });
                }, "Отмена");
        }

        // ---- Оборудование и экипировка танка ---------------------------------------------------------------
        private void AddOutfitSlots(VisualElement row, OwnedVehicleDto v, VehicleSetup setup)
        {
            for (int i = 0; i < 3; i++)
            {
                var installed = Outfit.FindEquipment(setup.Equipment[i]);
                int slot = i;
                row.Add(Slot(installed is null ? Glyph.None : EquipmentGlyph(installed.Kind), null, null,
                             installed is null ? "Оборудование: пусто" : "Оборудование: " + installed.Name,
                             () => ShowEquipment(v, slot), false, installed is null ? (string)null : Abbrev(installed.Name)));
            }
        }

        // Снаряжение — клавиши 4..6 в бою.
        private void AddConsumableSlots(VisualElement row, OwnedVehicleDto v, VehicleSetup setup)
        {
            var nation = Catalog.FindVehicle(v.VehicleId).Nation;
            row.Add(UiKit.Label("", "hangar-slots__gap"));
            for (int i = 0; i < 3; i++)
            {
                var installed = Outfit.FindConsumable(setup.Consumables[i]);
                int slot = i;
                row.Add(Slot(installed is null ? Glyph.None : ConsumableGlyph(installed.Kind), null, null,
                             installed is null ? $"Снаряжение · {slot + 4}: пусто"
                                               : $"Снаряжение · {slot + 4}: {Outfit.ConsumableName(installed, nation)}",
                             () => ShowConsumable(v, slot), installed is not null && installed.Gold, null));
            }
        }

        private static Glyph EquipmentGlyph(EquipmentKind kind) => kind switch
        {
            EquipmentKind.VisionBinoculars or EquipmentKind.VisionStereotube => Glyph.Optics,
            EquipmentKind.RepairSet => Glyph.RepairKit,
            EquipmentKind.AmmoRackImproved or EquipmentKind.AmmoRackEnlarged => Glyph.AmmoRack,
            EquipmentKind.EngineReinforced => Glyph.Engine,
            EquipmentKind.FuelTankKit => Glyph.FuelTank,
            EquipmentKind.TracksChains or EquipmentKind.TransmissionImproved => Glyph.TrackLeft,
            EquipmentKind.GunLaying or EquipmentKind.GunLoader or EquipmentKind.GunAiming or
            EquipmentKind.GunBrake or EquipmentKind.GunChamber => Glyph.Gun,
            EquipmentKind.ExtinguisherNewSystem or EquipmentKind.ArmorKitStatic or EquipmentKind.ArmorKitReactive => Glyph.Commander,
            _ => Glyph.None
        };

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
            var setup = VehicleConfig.Normalize(tree, v.Setup);
            var gun = tree.Item<GunItem>(setup.Gun);
            var current = Outfit.FindEquipment(setup.Equipment[slot]);
            OpenModal($"Оборудование · слот {slot + 1}", body =>
            {
                var col = UiKit.Col();
                col.Add(UiKit.Label("Один слот — написано на каждого. Золотистое — только за золото (2.1.1); вид установленного — в «Обмундировании».", "text-2"));
                void Row(EquipmentDef d, bool installed)
                {
                    var fits = d.Fits(tree, info, gun);
                    var row = UiKit.Row("module-list__row");
                    var left = UiKit.Col("fill");
                    left.Add(UiKit.Label(d.Name, installed ? "module-list__name" : (!fits ? "module-list__name module-list__name--bad" : (d.Gold ? "text-accent" : "module-list__name"))));
                    left.Add(UiKit.Label(d.Effect, "text-2"));
                    row.Add(left);
                    if (installed) row.Add(UiKit.Label("УСТАНОВЛЕНО", "text-accent"));
                    else if (!fits) row.Add(UiKit.Label(d.IncompatibilityText, "text-dim"));
                    else if (d.Gold) { var b = UiKit.Button($"{d.Price} зол.", () => Act(new HangarRequest { Action = "setEquipment", VehicleId = v.VehicleId, Slot = slot, ItemId = d.Id }, CloseModal), "btn--small"); b.SetEnabled(!v.InBattle); row.Add(b); }
                    col.Add(row);
                }
                if (current is not null) Row(current, true);
                var twin = current is null ? null : Outfit.EquipmentAlternatives(tree, info, gun, current);
                foreach (var d in Outfit.Equipment.Where(x => x.Id != current?.Id && x.Fits(tree, info, gun)))
                {
                    var alt = twin?.Iterate(d);
                    var row = UiKit.Row("module-list__row");
                    var left = UiKit.Col("fill");
                    left.Add(UiKit.Label(d.Name, d.Gold ? "text-accent" : "module-list__name"));
                    left.Add(UiKit.Label(alt is null ? d.Effect : $"{d.Effect} · {alt}", "text-2"));
                    row.Add(left);
                    if (alt is not null) row.Add(UiKit.Label(alt.Value.Better ? "лучше" : "хуже", alt.Value.Better ? "text-positive" : "text-warning"));
                    var b = UiKit.Button(d.Gold ? $"{d.Price} зол." : "УСТАНОВИТЬ", () => Act(new HangarRequest { Action = "setEquipment", VehicleId = v.VehicleId, Slot = slot, ItemId = d.Id }, CloseModal), "btn--small");
                    b.SetEnabled(!v.InBattle);
                    row.Add(b);
                    col.Add(row);
                }
                var sc = new ScrollView(ScrollViewMode.Vertical) { style = { maxHeight = 520 } };
                sc.Add(col);
                return sc;
            }, 760, false);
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
                if (current is not null)
                {
                    var row = UiKit.Row("module-list__row", "module-list__row--installed");
                    row.Add(UiKit.Label("Установлено: " + Outfit.ConsumableName(current, info.Nation), "fill"));
                    row.Add(UiKit.Button("СНЯТЬ НА СКЛАД", () => Act(new HangarRequest { Action = "setConsumable", VehicleId = v.VehicleId, Slot = slot }, CloseModal), "btn--small"));
                    col.Add(row);
                }
                foreach (var s in Outfit.Consumables.Where(s => s.Fits(info)))
                {
                    if (current is not null && s.Id == current.Id) continue;
                    var sameKind = setup.Consumables.Where((_, i) => i != slot).Any(h => Outfit.FindConsumable(h)?.Kind == s.Kind);
                    var row = UiKit.Row("module-list__row");
                    var left = UiKit.Col("fill");
                    left.Add(UiKit.Label(Outfit.ConsumableName(s, info.Nation) + (s.Passive ? "  ·  пассивное" : ""), s.Gold ? "text-accent" : "module-list__name"));
                    left.Add(UiKit.Label(s.Effect, "text-2"));
                    row.Add(left);
                    var n = _app.Account.Depot.TryGetValue(s.Id, out var have) ? have : 0;
                    var right = UiKit.Col("module-list__status");
                    right.Add(UiKit.Label(n > 0 ? $"на складе: {n}" : s.Gold ? $"{s.Price} зол." : $"{UiKit.FormatNumber(s.Price)} кр.", s.Gold ? "text-accent" : "text-2"));
                    if (sameKind) right.Add(UiKit.Label("УЖЕ УСТАНОВЛЕНО", "text-dim"));
                    var id = s.Id;
                    var b = UiKit.Button(n > 0 ? "УСТАНОВИТЬ" : "КУПИТЬ И УСТАНОВИТЬ", () => Act(new HangarRequest { Action = "setConsumable", VehicleId = v.VehicleId, Slot = slot, ItemId = id }, CloseModal), "btn--small");
                    b.SetEnabled(!sameKind && !v.InBattle);
                    right.Add(b);
                    row.Add(right);
                    col.Add(row);
                }
                var sc = new ScrollView(ScrollViewMode.Vertical) { style = { maxHeight = 520 } };
                sc.Add(col);
                return sc;
            }, 720, false);
        }

        // ---- Камуфляжи -------------------------------------------------------------------------------------
        private void ShowCamo(OwnedVehicleDto v)
        {
            var info = Catalog.FindVehicle(v.VehicleId);
            OpenModal("Внешний вид", body =>
            {
                var content = UiKit.Col();
                const int icon = 80;
                var table = UiKit.Col();
                void Row(string id, string name, string help, bool follows, bool frozen)
                {
                    var row = UiKit.Row("camo-row");
                    var face = new VisualElement { pickingMode = PickingMode.Ignore, style = { width = icon, height = icon } };
                    face.AddToClassList("camo-row__face");
                    var byCountry = TankFaces.Particular(info.Country);
                    if (byCountry is not null) face.style.backgroundImage = byCountry;
                    var col = UiKit.Col("fill");
                    col.Add(UiKit.Label(name, "camo__name"));
                    col.Add(UiKit.Label(StageCamo(v) == id
                        ? "На танке " + Pluralizer.Minutes(CamoTiming.ExpiresMinutes(v.Camos))
                        : help, "camo__help"));
                    if (id != "summer")
                    {
                        var turn = new Button(() => { _previewCamo = id; Refresh(); })
                            { text = follows ? "БАШНЯ — К ЭКИПАЖУ" : "БАШНЯ В УРОВЕНЬ ОБВОДКИ", style = { alignSelf = Align.FlexStart } };
                        turn.AddToClassList("btn"); turn.AddToClassList("btn--small");
                        if (frozen) turn.SetEnabled(false);
                        col.Add(turn);
                    }
                    row.Add(face);
                    row.Add(col);
                    col.style.alignSelf = Align.Auto;
                    table.Add(row);
                }
                Row("summer", "Летний", "Возвращает обычную окраску.", false, false);
                foreach (var c in Outfit.Camos)
                    Row(c.Id, c.Name, "Действует " + Pluralizer.Days(Camouflages.DurationDays(c)) + ".",
                        v.CamoFollowsTurret, StageCamo(v)?.Length > 0);
                var footer = PanelBadge.IsDark() ? "#FFE082" : "#6A5A00";
                table.Add(UiKit.Label("При покупке согласованного камуфляжа — выгода: «Проспекта» добавляет до 10 к урону всем снарядам (калибр — de-fact прошлого), «степной» до 3 — к пробитию. Эффект цельный — один на всех снарядах выбранного орудия.", "text-2"));
                var critical = new VisualElement { pickingMode = PickingMode.Ignore, style = { fontSize = 11, opacity = 0.9f, borderTopWidth = 1, borderTopColor = new Color(1, 1, 1, 0.55f), borderRightWidth = 1, borderRightColor = new Color(1, 1, 1, 0.55f), borderBottomWidth = 1, borderBottomColor = new Color(1, 1, 1, 0.55f), borderLeftWidth = 1, borderLeftColor = new Color(1, 1, 1, 0.55f), borderTopLeftRadius = 2, borderTopRightRadius = 2, borderBottomLeftRadius = 2, borderBottomRightRadius = 2 } };
                foreach (var (i, r, g) in new (int, int, int)[] { (0, 255, 0), (215, 160, 70), (255, 255, 255), (134, 88, 46), (46, 52, 97) })
                {
                    var dot = new VisualElement { pickingMode = PickingMode.Ignore, style = { width = 13, height = 13 } };
                    dot.style.backgroundColor = CritDots.Swatch(i, r, g);
                    critical.Add(dot);
                }
                var columns = UiKit.Row("compact");
                columns.Add(UiKit.Col("fill"));
                columns.Add(table);
                columns.Add(critical);
                columns.Add(UiKit.Col("fill"));
                critical.style.marginTop = 8;
                critical.style.marginBottom = 8;
                content.Add(columns);
                columns.Add(UiKit.Label("Точки гарантированного попадания", "camo-critical"));
                content.Add(UiKit.Label("! Орнаментная «кляксовая» маскировка на башне (зелёная) даёт запрет рикошета в запасе, белая и цвета земли — к лобовой броне; запас рассчитан против намеренного попадания по башне (спокойные 131, раскачка 91, качка 237 мм). Рыже-коричневая и тёмно-синяя дают рикошет ≈8 и 24 мм при красных запасах 155 и 85 мм — астра (96/161) надёжно, сирень (94/71) слабее рыже-коричневой. Номер — учёт выдачи.", footer));
                content.Add(UiKit.Label("∠ Угол на башне и попадание по межбашенному балансиру: из правил поворота «в уровень обводки», «к экипажу» и «в зону прицела» пропало — которыми попадания по нему считались штатными (2.1.0 — от закрытых глаз наводчика).",
                    footer));
                return content;
            }, 760, false);
        }

        private string StageCamo(OwnedVehicleDto v)
        {
            if (_previewCamo is not null) return _previewCamo == "" ? null : _previewCamo;
            if (v?.Camos is null || !v.Camos.TryGetValue("summer", out var until) || until.HasValue && until.Value <= DateTime.UtcNow)
                return null;
            return "summer";
        }
    }
}
