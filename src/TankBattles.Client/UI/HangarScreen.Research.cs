/*
 * Builds the hangar's crew-skill panel, the research tree nodes for modules and vehicles, and the
 * dialogs for buying modules and vehicles. Each node takes its look from AccountResearch and
 * ResearchRules. Clicks lead either to a confirm dialog that sends a HangarRequest through Act, or
 * to ModuleAction, which installs directly or falls through to ShowBuyModule. ModuleStatus, FitOf
 * and FitProblem share one rule: a module is usable if it is researched or shipped with the tree,
 * and it is installable without buying if it is stock or the depot holds a spare. Successful
 * research and install requests call ShowResearch again for the same vehicle, so the tree is
 * rebuilt.
 */
using System.Linq;
using TankBattles.Shared.Content;
using TankBattles.Shared.Economy;
using TankBattles.Shared.Protocol;
using UnityEngine;
using UnityEngine.UIElements;

namespace TankBattles.Client.UI
{
    public sealed partial class HangarScreen
    {
        /// <summary>
        /// Lists the tankman's skills with progress bars. It offers new skills only to a tankman at
        /// 100% speciality with no skill still below 100, and offers reset buttons when any skill
        /// exists. Example: Level 100 with skills A at 100 and B at 40 sets learning to true, so no
        /// skill grid is shown until B reaches 100.
        /// </summary>
        VisualElement BuildSkills(TankmanDto t)
        {
            var box = UiKit.Col();
            box.Add(UiKit.Label("Навыки и умения", "field-label"));
            // The text for an empty list depends on the speciality level: below 100 it says skills
            // unlock later, otherwise it asks for a first choice.
            if (t.Skills.Count == 0)
                box.Add(UiKit.Label(t.Level < 100
                    ? "Навыки открываются после 100% специальности."
                    : "Навыков нет — выберите первый.", "text-dim"));
            foreach (var st in t.Skills)
            {
                var skill = Skills.Find(st.Id);
                // Skill ids that Skills.Find cannot resolve are skipped without a row.
                if (skill == null) continue;
                var row = UiKit.Row("skill-row");
                row.Add(UiKit.Label((skill.Perk ? "◆ " : "● ") + skill.Name, "fill"));
                var lvl = st.Level;
                var barWrap = new VisualElement(); barWrap.AddToClassList("skill-row__bar");
                var fill = new VisualElement(); fill.AddToClassList("skill-row__fill");
                // The level maps straight to a percent width, so level 40 fills 40% of the bar.
                fill.style.width = new Length(lvl, LengthUnit.Percent);
                barWrap.Add(fill); row.Add(barWrap);
                row.Add(UiKit.Label(lvl + "%", "skill-row__level"));
                row.tooltip = skill.Effect + (skill.Perk ? " (работает на 100%)" : " (растёт с уровнем)");
                box.Add(row);
            }
            // Unspent experience is shown only for tankmen at full speciality.
            if (t.Xp > 0 && t.Level >= 100)
                box.Add(UiKit.Label("Нераспределённый опыт: " + UiKit.FormatNumber(t.Xp), "text-accent"));

            // Выбор нового навыка: только специалист со 100% и без недоученного навыка
            bool learning = t.Skills.Any(x => x.Level < 100);
            if (t.Level >= 100 && !learning)
            {
                box.Add(UiKit.Label("Изучить новый навык (◆ — работает только на 100%)", "field-label"));
                var grid = UiKit.Row("skill-grid");
                // Candidates must be available for the tankman's role and not already known, so a
                // skill cannot be offered twice.
                foreach (var s in Skills.All.Where(s => Skills.Available(s, t.Role)
                             && t.Skills.All(x => x.Id != s.Id)))
                {
                    // Each button's closure captures its own id; a successful learnSkill request
                    // closes the modal.
                    string sid = s.Id;
                    var b = UiKit.Button((s.Perk ? "◆ " : "") + s.Name, () => Act(
                        new HangarRequest { Action = "learnSkill", TankmanId = t.Id, ItemId = sid }, CloseModal), "btn--small");
                    b.tooltip = s.Effect;
                    grid.Add(b);
                }
                box.Add(grid);
            }

            if (t.Skills.Count > 0)
            {
                var res = UiKit.Row();
                res.style.marginTop = 6;
                res.Add(UiKit.Label("Сброс навыков:", "text-2"));
                // The button captions are fixed strings. The percentage in the confirm text comes
                // from CrewRules.ResetRefund, multiplied by 100 and truncated to an int.
                foreach (TrainingCourse c in new[] { TrainingCourse.Base, TrainingCourse.Premium, TrainingCourse.Gold })
                {
                    string cost = c switch { TrainingCourse.Premium => "90% · 20 000 кр.", TrainingCourse.Gold => "100% · 200 зол.", _ => "80% · бесплатно" };
                    var cc = c;
                    res.Add(UiKit.Button(cost, () => Confirm(
                        "Сброс навыков",
                        $"Сбросить навыки {t.LastName}? Вернётся {(int)(CrewRules.ResetRefund(cc) * 100)}% опыта.",
                        "СБРОСИТЬ", () => Act(new HangarRequest { Action = "resetSkills", TankmanId = t.Id, Course = cc }, CloseModal)), "btn--small"));
                }
                box.Add(res);
            }
            return box;
        }
        /// <summary>
        /// Returns without opening anything when the vehicle has no tree. It is also the refresh
        /// path after research and install, because it rebuilds the whole modal.
        /// </summary>
        void ShowResearch(string vehicleId)
        {
            var tree = VehicleTrees.Find(vehicleId);
            var info = Catalog.FindVehicle(vehicleId);
            if (tree == null) return;
            OpenModal("Исследование: " + info.Name, body => HangarResearch(body, info, vehicleId, tree), 1180);
        }
        /// <summary>
        /// Places a module node absolutely at p. The node is done when the module is researched or
        /// stock, available when CanResearchItem returns Ok, and locked otherwise. A done node
        /// shows install status and an optional action. Any other node shows its XP cost, and it is
        /// clickable only when research is allowed.
        /// </summary>
        VisualElement ModuleNode(VehicleTree tree, ItemDef item, Vector2 p, AccountResearch research)
        {
            var n = UiKit.Col("rnode");
            n.style.position = Position.Absolute;
            n.style.left = p.x; n.style.top = p.y;
            n.style.width = NodeW; n.style.height = NodeH;
            bool stock = research.IsResearched(item.Id) || tree.IsStock(item.Id);
            var check = ResearchRules.CanResearchItem(tree, item.Id, research);
            n.AddToClassList(stock ? "rnode--done" : check == ResearchCheck.Ok ? "rnode--available" : "rnode--locked");

            var top = UiKit.Row();
            top.Add(UiKit.Label(TypeBadge(item.Type), "rnode__type"));
            top.Add(UiKit.Label(UiKit.TierRoman(item.Tier), "rnode__tier"));
            n.Add(top);
            n.Add(UiKit.Label(item.Name, "rnode__name"));
            if (stock)
            {
                var mod = ModuleStatus(tree, item);
                var bottom = UiKit.Row("rnode__bottom");
                bottom.Add(UiKit.Label(mod.Status, mod.Installed ? "rnode__installed" : "rnode__state"));
                bottom.Add(UiKit.Spacer());
                if (mod.Action != null)
                {
                    var b = UiKit.Button(mod.Action, () => ModuleAction(tree, item), "rnode__btn");
                    b.tooltip = mod.Hint;
                    bottom.Add(b);
                    n.AddToClassList("rnode--action");
                    // The node-wide handler ignores clicks whose target is a Button, so pressing
                    // the inner action button does not run ModuleAction a second time.
                    n.RegisterCallback<ClickEvent>(e =>
                    {
                        if (!(e.target is Button)) ModuleAction(tree, item);
                    });
                }
                if (mod.Installed) n.AddToClassList("rnode--installed");
                n.Add(bottom);
                n.tooltip = mod.Hint;
            }
            else
            {
                n.Add(UiKit.Label(UiKit.FormatNumber(item.Xp) + " оп.", "rnode__xp"));
                if (check == ResearchCheck.Ok) n.RegisterCallback<ClickEvent>(_ =>
                {
                    // Spend splits item.Xp between this vehicle's XP and free XP. The split is
                    // only displayed, because the researchItem request carries no amounts.
                    var (fromVehicle, fromFree) = ResearchRules.Spend(item.Xp, research.VehicleXp(tree.VehicleId), research.FreeXp);
                    Confirm("Исследование", $"Исследовать «{item.Name}» за {UiKit.FormatNumber(item.Xp)} опыта?\n" +
                        $"С машины: {UiKit.FormatNumber(fromVehicle)}, свободного: {UiKit.FormatNumber(fromFree)}.",
                        "ИССЛЕДОВАТЬ", () => Act(new HangarRequest { Action = "researchItem", VehicleId = tree.VehicleId, ItemId = item.Id },
                            () => ShowResearch(tree.VehicleId)));
                });
                else n.tooltip = ResearchHint(check);
            }
            return n;
        }
        /// <summary>
        /// Returns null when the account does not own the vehicle; callers treat null as "not in
        /// garage".
        /// </summary>
        OwnedVehicleDto OwnedOf(string vehicleId)
            => _app.Account.Vehicles.FirstOrDefault(v => v.VehicleId == vehicleId);
        /// <summary>
        /// A missing depot or a missing key both count as zero spares.
        /// </summary>
        int DepotCount(string itemId)
            => _app.Account.Depot != null && _app.Account.Depot.TryGetValue(itemId, out var c) ? c : 0;
        /// <summary>
        /// Fits against the owned setup, or the tree's stock setup when nothing is owned. Any id
        /// that is researched or stock counts as usable. A fresh AccountResearch is built from the
        /// current account on each call.
        /// </summary>
        ModuleFit FitOf(VehicleTree tree, ItemDef item, OwnedVehicleDto owned)
        {
            var research = new AccountResearch(_app.Account);
            return VehicleConfig.Fit(tree, owned?.Setup ?? tree.Stock, item.Id, id => research.IsResearched(id) || tree.IsStock(id));
        }

        (string Status, string Action, string Hint, bool Installed) ModuleStatus(VehicleTree tree, ItemDef item)
        {
            // Returns the status text, an action label (null means no button), a tooltip and an
            // installed flag, checked in order. Example: when the vehicle is not owned and the
            // depot holds 2 spares, the status is "на складе: 2" with no action. When it is owned
            // and the module is not fitted, the action is УСТАНОВИТЬ if the module is stock or a
            // spare exists, and КУПИТЬ otherwise.
            var owned = OwnedOf(tree.VehicleId);
            int spare = DepotCount(item.Id);
            bool stock = tree.IsStock(item.Id) || spare > 0;
            string cost = spare > 0 ? $"на складе: {spare}" : tree.IsStock(item.Id) ? "сток" : UiKit.FormatNumber(item.Price) + " кр.";
            if (owned == null) return (cost, spare > 0 ? null : "КУПИТЬ", "Машины нет в гараже — модуль можно купить на склад", false);
            if (VehicleConfig.Normalize(tree, owned.Setup).Get(item.Type) == item.Id) return ("установлено", null, "Установлено на машину", true);
            var fit = FitOf(tree, item, owned);
            // A fit problem takes precedence in the tooltip; otherwise the tooltip lists the
            // companion modules that would go on together.
            string hint = FitProblem(tree, item, fit) ?? (fit.With.Count > 0
                ? "Ставится вместе с: " + string.Join(", ", fit.With.Select(id => tree.Item(id).Name)) : null);
            return (cost, stock ? "УСТАНОВИТЬ" : "КУПИТЬ", hint, false);
        }
        /// <summary>
        /// Returns null when the module fits as is. Otherwise it lists the companions that are
        /// neither researched nor stock, joined with " и ", with a plural suffix when more than
        /// one. A gun whose missing companions include a turret gets the prefix about needing
        /// another turret. A null fit means the module does not go on this vehicle at all.
        /// </summary>
        string FitProblem(VehicleTree tree, ItemDef item, ModuleFit fit)
        {
            if (fit == null) return "Модуль не ставится на эту машину";
            if (fit.Available) return null;
            var research = new AccountResearch(_app.Account);
            var missing = fit.With.Select(tree.Item).Where(i => !research.IsResearched(i.Id) && !tree.IsStock(i.Id)).ToList();
            string needs = string.Join(" и ", missing.Select(i => TypeName(i.Type) + " «" + i.Name + "»"));
            string the = missing.Count > 1 ? " — сначала исследуйте их" : " — сначала исследуйте её";
            if (item.Type != ItemType.Gun || !missing.Any(i => i.Type == ItemType.Turret)) return "Нужна " + needs + the;
            return "Орудие ставится только в другую башню: нужна " + needs + the;
        }
        static string TypeName(ItemType t) => t switch { ItemType.Gun => "орудие", ItemType.Turret => "башня",
            ItemType.Engine => "двигатель", ItemType.Chassis => "ходовая", _ => "рация" };
        /// <summary>
        /// Does nothing if the module is already fitted. It installs directly only when the vehicle
        /// is owned and not in battle, the module is stock or spare, the fit is available and no
        /// companions are needed. Every other case opens ShowBuyModule.
        /// </summary>
        void ModuleAction(VehicleTree tree, ItemDef item)
        {
            var owned = OwnedOf(tree.VehicleId);
            if (owned != null && VehicleConfig.Normalize(tree, owned.Setup).Get(item.Type) == item.Id) return;
            var fit = owned != null ? FitOf(tree, item, owned) : null;
            bool stock = tree.IsStock(item.Id) || DepotCount(item.Id) > 0;
            if (owned != null && !owned.InBattle && stock && fit != null && fit.Available && fit.With.Count == 0)
            {
                Act(new HangarRequest { Action = "installItem", VehicleId = tree.VehicleId, ItemId = item.Id },
                    () => ShowResearch(tree.VehicleId));
                return;
            }
            ShowBuyModule(tree, item, owned, fit);
        }

        /// <summary>
        /// The problem text is chosen in order: not owned, in battle, then the fit problem. Install
        /// starts on, and the toggle is enabled, only when there is no problem. The buy-module
        /// panel is looked up inside the window that p.Header built. Summary runs after p.lines and
        /// p.ok are assigned, so it can use both.
        /// </summary>
        void ShowBuyModule(VehicleTree tree, ItemDef item, OwnedVehicleDto owned, ModuleFit fit)
        {
            var info = Catalog.FindVehicle(tree.VehicleId);
            string problem = owned == null ? info.Name + " нет в гараже — модуль будет куплен на склад."
                : owned.InBattle ? info.Name + " сейчас в бою — модуль можно только купить на склад."
                : FitProblem(tree, item, fit);
            var p = new ModulePurchase { item = item, tree = tree, owned = owned, fit = fit, screen = this, account = _app.Account, install = problem == null };
            var window = OpenModal(p.install ? "Установка модуля" : "Покупка модуля", p.Header, 520, true);
            var panel = window.Q(className: "buy-module");
            p.lines = UiKit.Col("buy-module__lines"); panel.Add(p.lines);
            var toggle = new Toggle("Установить на машину: " + info.Name) { value = p.install };
            toggle.SetEnabled(problem == null);
            toggle.AddToClassList("buy-module__install");
            toggle.RegisterValueChangedCallback(p.OnInstallChanged);
            panel.Add(toggle);
            if (problem != null) panel.Add(UiKit.Label(problem, "text-error"));
            var buttons = UiKit.WindowFooter(window);
            p.ok = UiKit.Button("", p.Submit, "btn--footer");
            buttons.Add(p.ok);
            buttons.Add(UiKit.Button("Отмена", CloseTop, "btn--footer"));
            p.Summary();
        }

        /// <summary>
        /// Draws a follow-up vehicle node. A click on an owned vehicle closes the modal, selects it
        /// and switches to the garage tab. A click on a researched vehicle opens the purchase
        /// dialog as a child. A click on an available vehicle asks to confirm research, and a click
        /// on a locked one does nothing beyond its tooltip.
        /// </summary>
        VisualElement VehicleNode(VehicleTree tree, NextVehicle n, Vector2 p, AccountResearch research)
        {
            var info = Catalog.FindVehicle(n.VehicleId);
            var v = UiKit.Col("rnode", "rnode--vehicle");
            v.style.position = Position.Absolute;
            v.style.left = p.x; v.style.top = p.y;
            v.style.width = NodeW; v.style.height = NodeH;
            bool researched = research.IsResearched(n.VehicleId);
            bool owned = _app.Account.Vehicles.Any(x => x.VehicleId == n.VehicleId);
            var check = ResearchRules.CanResearchVehicle(tree, n.VehicleId, research);
            v.AddToClassList(researched ? "rnode--done" : check == ResearchCheck.Ok ? "rnode--available" : "rnode--locked");

            var top = UiKit.Row();
            top.Add(UiKit.Label(UiKit.ClassBadge(info.Class), "rnode__type"));
            top.Add(UiKit.Label(UiKit.TierRoman(info.Tier), "rnode__tier"));
            v.Add(top);
            v.Add(UiKit.Label(info.Name, "rnode__name"));
            // The caption shows the garage state first, then the purchase price once researched,
            // and otherwise the XP cost.
            v.Add(UiKit.Label(owned ? "в гараже"
                : researched ? "купить: " + UiKit.FormatNumber(VehicleTrees.Find(n.VehicleId).Price) + " кр."
                : UiKit.FormatNumber(n.Xp) + " оп.", researched ? "rnode__state" : "rnode__xp"));
            v.RegisterCallback<ClickEvent>(_ =>
            {
                if (owned)
                {
                    CloseModal();
                    _app.SelectVehicle(n.VehicleId);
                    ShowTab(Tab.Garage);
                }
                else if (researched) ShowBuyVehicle(n.VehicleId, true);
                else if (check == ResearchCheck.Ok)
                    Confirm("Исследование машины", $"Исследовать {info.Name} за {UiKit.FormatNumber(n.Xp)} опыта?", "ИССЛЕДОВАТЬ",
                        () => Act(new HangarRequest { Action = "researchVehicle", VehicleId = tree.VehicleId, TargetVehicleId = n.VehicleId },
                            () => ShowResearch(tree.VehicleId)));
            });
            if (!researched && check != ResearchCheck.Ok) v.tooltip = ResearchHint(check);
            return v;
        }

        /// <summary>
        /// Uppercase badge for the node header; any type not listed falls to the radio badge, as in
        /// TypeName.
        /// </summary>
        static string TypeBadge(ItemType t) => t switch { ItemType.Gun=>"ОРУДИЕ", ItemType.Turret=>"БАШНЯ",
            ItemType.Engine=>"ДВИГАТЕЛЬ", ItemType.Chassis=>"ХОДОВАЯ", _=>"РАЦИЯ" };

        /// <summary>
        /// Describes the stock turret, gun, engine and chassis that come with a purchase. The child
        /// flag is passed to OpenModal, so the dialog can open over another modal.
        /// </summary>
        void ShowBuyVehicle(string vehicleId, bool child = false)
        {
            var a = _app.Account;
            var tree = VehicleTrees.Find(vehicleId);
            var info = Catalog.FindVehicle(vehicleId);
            OpenModal("Покупка: " + info.Name, body =>
            {
                var box = UiKit.Col();
                box.Add(UiKit.Label($"{UiKit.TierRoman(info.Tier)} {UiKit.ClassBadge(info.Class)} {info.Name}", "modal__subtitle"));
                box.Add(UiKit.Label("Экипаж получает 50% мастерства от экипажа вашей платформы, базовые машины — 33%.", "text-dim"));
                box.Add(UiKit.Label("Куплена будет: " + tree.Item(tree.Stock.Get(ItemType.Turret)).Name
                    + " + " + tree.Item(tree.Stock.Get(ItemType.Gun)).Name
                    + ", двигатель: " + tree.Item(tree.Stock.Get(ItemType.Engine)).Name
                    + ", ходовая: " + tree.Item(tree.Stock.Get(ItemType.Chassis)).Name, "text-2"));
                var actions = UiKit.WindowFooter(box);
                var buy = UiKit.Button("КУПИТЬ ЗА " + UiKit.FormatNumber(tree.Price) + " кр.", () => Confirm("Покупка машины",
                    $"Купить {info.Name} за {UiKit.FormatNumber(tree.Price)} кредитов?", "КУПИТЬ",
                    () => Act(new HangarRequest { Action = "buyVehicle", VehicleId = vehicleId }, CloseModal)), "btn--footer");
                // Buying is enabled when credits are at least the price, so an exact balance is
                // enough.
                buy.SetEnabled(a.Credits >= tree.Price);
                actions.Add(buy);
                actions.Add(UiKit.Button("Отмена", CloseTop, "btn--footer"));
                return box;
            }, 600, child);
        }

        /// <summary>
        /// Candidates are computed once when the shop opens: researched vehicles that are not yet
        /// in the garage. Each buy opens ShowBuyVehicle as a child modal.
        /// </summary>
        void ShowShop()
        {
            var a = _app.Account;
            var research = new AccountResearch(a);
            var candidates = Catalog.Vehicles.Where(v => research.IsResearched(v.Id)
                && a.Vehicles.All(o => o.VehicleId != v.Id)).ToList();
            OpenModal("Магазин: исследованные машины", body =>
            {
                var box = UiKit.Col();
                if (candidates.Count == 0)
                    box.Add(UiKit.Label("Все исследованные машины уже в гараже. Новые открываются во вкладке «Исследования».", "text-2"));
                foreach (var v in candidates)
                {
                    var row = UiKit.Row("module-list__row");
                    row.Add(UiKit.Label($"{UiKit.TierRoman(v.Tier)}  {UiKit.ClassBadge(v.Class)}  {v.Name}", "fill"));
                    row.Add(UiKit.Label(UiKit.FormatNumber(VehicleTrees.Find(v.Id).Price) + " кр.", "text-2"));
                    string vid = v.Id;
                    row.Add(UiKit.Button("КУПИТЬ", () => ShowBuyVehicle(vid, true), "btn--small"));
                    box.Add(row);
                }
                return box;
            }, 560);
        }
    }
}
