using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using TankBattles.Shared.Content;
using TankBattles.Shared.Protocol;
using TankBattles.Shared.Economy;

namespace TankBattles.Client.UI
{
    public sealed class AccountResearch : IResearchState
    {
        readonly HashSet<string> _done;
        readonly AccountDto _a;
        public AccountResearch(AccountDto a) { _a = a; _done = new(a.Researched); }
        public bool IsResearched(string id) => _done.Contains(id);
        public long VehicleXp(string vehicleId) => _a.VehicleXp.FirstOrDefault(x => x.VehicleId == vehicleId)?.Xp ?? 0;
        public long FreeXp => _a.FreeXp;
    }

    public sealed class ArrowLayer : VisualElement
    {
        readonly List<(Vector2 from, Vector2 to, bool unlocked)> _lines;
        public ArrowLayer(List<(Vector2 from, Vector2 to, bool unlocked)> lines)
        {
            _lines = lines;
            pickingMode = PickingMode.Ignore;
            style.position = Position.Absolute;
            style.left = 0; style.top = 0; style.right = 0; style.bottom = 0;
            generateVisualContent += Draw;
        }
        void Draw(MeshGenerationContext ctx)
        {
            var p = ctx.painter2D;
            p.lineWidth = 2f;
            foreach (var ln in _lines)
            {
                p.strokeColor = ln.unlocked ? new Color32(200, 191, 158, 255) : new Color32(74, 68, 54, 255);
                var mid = ln.from.x + Mathf.Max(12f, (ln.to.x - ln.from.x) * 0.5f);
                p.BeginPath(); p.MoveTo(ln.from); p.LineTo(new Vector2(mid, ln.from.y));
                p.LineTo(new Vector2(mid, ln.to.y)); p.LineTo(ln.to); p.Stroke();
                p.BeginPath(); p.MoveTo(ln.to + new Vector2(-7, -5)); p.LineTo(ln.to); p.LineTo(ln.to + new Vector2(-7, 5)); p.Stroke();
            }
        }
    }

    /// <summary>Ангар: гараж, дерево, казарма, склад, комната.</summary>
    public sealed partial class HangarScreen
    {
        public enum Tab { Garage, TechTree, Barracks, Depot, Rooms }

        // ── Ручная раскладка укладки
        void ShowManualCompose(AccountDto a, OwnedVehicleDto v)
        {
            var tree = VehicleTrees.Find(v.VehicleId);
            var gun = tree.Item<GunItem>(VehicleConfig.Normalize(tree, v.Setup).Gun);
            int cap = RollRules.Capacity(gun.AutoloaderCapacity, 0);
            var want = VehicleConfig.Normalize(tree, v.Setup).Ammo;   // черновик = текущая укладка
            var have = new int[gun.Shells.Length];
            if (v.Kit is { } k && k.Gun == v.Setup.Gun) Array.Copy(k.Ammo, have, have.Length);  // что НА самом деле в укладке сейчас
            ShowModal(body =>
            {
                var col = UiKit.Col();
                col.Add(UiKit.Label($"{gun.Name} · боекомплект {cap}", "caps-title"));
                var total = UiKit.Label("", "text-2");
                var cost = UiKit.Label("", "text-accent");
                var counts = new Label[want.Length];
                void refresh()
                {
                    for (int i = 0; i < counts.Length; i++) counts[i].text = $"{want[i]}  (в укладке {have[i]})";
                    total.text = $"Всего: {VehicleConfig.Sum(want)} / {cap}";
                    var (cr, gold) = ServiceRules.AmmoCost(gun.Shells, have, want);
                    cost.text = $"Докупить: {UiKit.FormatNumber(cr)} кр." + (gold > 0 ? $" и {UiKit.FormatNumber(gold)} зол." : "");
                }
                for (int i = 0; i < gun.Shells.Length; i++)
                {
                    int idx = i; var s = gun.Shells[i];
                    var row = UiKit.Row("module-list__row");
                    var col2 = UiKit.Col("fill");
                    col2.Add(UiKit.Label(ShellKindName(s.Kind) + "  " + s.Name, s.Gold ? "text-accent" : "module-list__name"));
                    col2.Add(UiKit.Label($"урон {s.Damage:0} · пробитие {s.Pen100:0}/{s.Pen500:0} мм · {s.Speed / 0.8f:0} м/с · {s.Price} {(s.Gold ? "зол." : "кр.")}", "text-2"));
                    row.Add(col2);
                    void add(int d) { var free = cap - VehicleConfig.Sum(want); want[idx] = Mathf.Clamp(want[idx] + Mathf.Min(d, free), 0, cap); refresh(); }
                    row.Add(UiKit.Button("−10", () => add(-10), "btn--small"));
                    row.Add(UiKit.Button("−", () => add(-1), "btn--small"));
                    counts[i] = UiKit.Label("", "ammo-count"); row.Add(counts[i]);
                    row.Add(UiKit.Button("+", () => add(1), "btn--small"));
                    row.Add(UiKit.Button("+10", () => add(10), "btn--small"));
                    col.Add(row);
                }
                col.Add(total); col.Add(cost);
                var buttons = UiKit.Row();
                buttons.style.marginTop = 8;
                buttons.Add(UiKit.Button("ПО УМОЛЧАНИЮ", () => { Array.Copy(VehicleConfig.DefaultAmmo(gun, cap), want, want.Length); refresh(); }, "btn--small"));
                buttons.Add(UiKit.Spacer());
                var apply = UiKit.Button("ПРИМЕНИТЬ", () =>
                    Act(new HangarRequest { Action = "setAmmo", VehicleId = v.VehicleId, Ammo = want }, CloseModal), "btn--selected");
                apply.SetEnabled(!v.InBattle);
                buttons.Add(apply);
                col.Add(buttons);
                col.Add(UiKit.Label("Автоматическое обслуживание после боя", "field-label"));
                var repair = new Toggle("Автоматический ремонт") { value = v.AutoRepair };
                var resupply = new Toggle("Автопополнение боекомплекта (в т.ч. «золотых» снарядов)") { value = v.AutoResupply };
                void applyService() => Act(new HangarRequest { Action = "setService", VehicleId = v.VehicleId, AutoRepair = repair.value, AutoResupply = resupply.value }, null);
                repair.RegisterValueChangedCallback(_ => applyService());          // сразу
                resupply.RegisterValueChangedCallback(_ => applyService());
                col.Add(repair); col.Add(resupply);
                if (v.RepairCost > 0)
                {
                    var repairButton = UiKit.Button($"ОТРЕМОНТИРОВАТЬ · {UiKit.FormatNumber(v.RepairCost)} кр.", () =>
                        Act(new HangarRequest { Action = "repair", VehicleId = v.VehicleId }, CloseModal), "btn--selected");
                    repairButton.style.marginTop = 10;
                    col.Add(repairButton);
                }
                refresh();
                return col;
            });
        }

        // ── Покупка готовой машины из дерева
        void ShowPurchase(AccountDto a, string vehicleId)
        {
            var tree = VehicleTrees.Find(vehicleId);
            var info = Catalog.FindVehicle(vehicleId)!;
            ShowModal(body =>
            {
                var col = UiKit.Col();
                var stock = VehicleConfig.Normalize(tree, tree.Stock);
                var gun = tree.Item<GunItem>(stock.Gun);
                var (ammoCr, ammoGold) = ServiceRules.AmmoCost(gun.Shells, null, stock.Ammo);
                int crew = tree.CrewPrimary.Length;
                col.Add(UiKit.Label($"{UiKit.TierRoman(info.Tier)}  {UiKit.ClassBadge(info.Class)}  {info.Name}  —  {UiKit.FormatNumber(tree.Price)} кредитов", "caps-title"));
                col.Add(UiKit.Label($"Стоковая комплектация: {gun.Name}, {tree.Item(stock.Turret).Name}.", "text-2"));
                col.Add(UiKit.Label("Подготовка экипажа", "field-label"));
                var course = TrainingCourse.None;
                var withAmmo = true;
                var total = UiKit.Label("", "text-accent");
                var options = new List<Button>();
                void refresh()
                {
                    long cr = tree.Price + (withAmmo ? ammoCr : 0) + (long)CrewRules.CourseCredits(course) * crew;
                    long gold = (withAmmo ? ammoGold : 0) + (long)CrewRules.CourseGold(course) * crew;
                    total.text = $"Итого: {UiKit.FormatNumber(cr)} кредитов" + (gold > 0 ? $" и {UiKit.FormatNumber(gold)} золота" : "");
                    for (int i = 0; i < options.Count; i++) options[i].EnableInClassList("btn--selected", i == (int)course);
                }
                var courses = UiKit.Row();
                foreach (var opt in new[] { TrainingCourse.None, TrainingCourse.Basic, TrainingCourse.Advanced })
                {
                    var c = opt;
                    string label = opt == TrainingCourse.None ? "50% · бесплатно"
                        : opt == TrainingCourse.Basic ? $"75% · {UiKit.FormatNumber(20000L * crew)} кр."
                        : $"100% · {200 * crew} зол.";
                    var b = UiKit.Button(label, () => { course = c; refresh(); }, "btn--small");
                    options.Add(b);
                    courses.Add(b);
                }
                col.Add(courses);
                var ammo = new Toggle($"Полный боекомплект ({UiKit.FormatNumber(ammoCr)} кр.)") { value = true };
                ammo.style.marginTop = 8;
                ammo.RegisterValueChangedCallback(e => { withAmmo = e.newValue; refresh(); });
                col.Add(ammo);
                total.style.marginTop = 10;
                col.Add(total);
                int free = a.Slots - a.Vehicles.Count;
                col.Add(UiKit.Label(free > 0 ? $"Свободных слотов: {free}" : "Нет свободных слотов — купите слот за 300 золота.", free > 0 ? "text-2" : "text-error"));
                var row = UiKit.Row();
                row.style.marginTop = 12;
                row.Add(UiKit.Spacer());
                var buy = UiKit.Button("КУПИТЬ", () =>
                    Act(new HangarRequest { Action = "buyVehicle", VehicleId = vehicleId, Course = course, WithAmmo = withAmmo },
                        () => { CloseModal(); _app.SelectVehicle(vehicleId); ShowTab(Tab.Garage); }), "btn--selected");
                buy.SetEnabled(free > 0);
                row.Add(buy);
                col.Add(row);
                refresh();
                return col;
            });
        }

        // ── Дерево исследований
        void ShowTechTree(AccountDto a)
        {
            ShowModal(body =>
            {
                var root = UiKit.Col();
                var research = new AccountResearch(a);
                var country = new EnumField(_treeNation);
                country.RegisterValueChangedCallback(e => { _treeNation = (Nation)e.newValue; Rebuild(); });
                root.Add(country);
                const float colW = 152f, rowH = 110f, nodeW = 140f, nodeH = 64f;
                var scroll = UiKit.Scroll();
                var vehicles = Catalog.Vehicles.Where(v => v.Nation == _treeNation).ToList();
                var row = new Dictionary<string, int>();      // vehicleId → ряд
                int nextRow = 0;
                void place(string id, int r)
                {
                    if (row.ContainsKey(id)) return;
                    row[id] = r;
                    nextRow = Mathf.Max(nextRow, r + 1);
                    var t = VehicleTrees.Find(id);
                    bool first = true;
                    foreach (var nxt in t.Next)   // первый (левый) наследник — в тот же ряд; остальные — новые ряды
                    { place(nxt.VehicleId, first ? r : nextRow); first = false; }
                }
                bool isRootOfNation(string s) => Catalog.FindVehicle(s)?.Nation == _treeNation;
                foreach (var v in vehicles.Where(v => !VehicleTrees.ParentsOf(v.Id).Select(p => p.Item1.VehicleId).Any(isRootOfNation)))
                    place(v.Id, 0);
                Vector2 slot(VehicleInfo v) => new(20 + (v.Tier - 1) * colW, 40 + row.GetValueOrDefault(v.Id) * rowH);
                var node = new VisualElement();
                node.style.width = (vehicles.Max(v => v.Tier) + 1) * colW + 40;
                node.style.height = nextRow * rowH + 80;
                scroll.Add(node);
                // Стрелки прогрессии ПОД узлами.
                var arrows = new List<(Vector2 from, Vector2 to, bool unlocked)>();
                foreach (var v in vehicles)
                    foreach (var nxt in VehicleTrees.Find(v.Id).Next)
                    {
                        var target = Catalog.FindVehicle(nxt.VehicleId);
                        if (target == null || target.Nation != _treeNation) continue;
                        var f = slot(v); var to = slot(target);
                        arrows.Add((new Vector2(f.x + nodeW, f.y + nodeH / 2f), new Vector2(to.x, to.y + nodeH / 2f),
                            research.IsResearched(nxt.VehicleId)));
                    }
                node.Add(new ArrowLayer(arrows));
                foreach (var v in vehicles)
                {
                    var p = slot(v);
                    bool owned = a.Vehicles.Any(o => o.VehicleId == v.Id);
                    bool isResearched = research.IsResearched(v.Id);
                    bool researchable = VehicleTrees.ParentsOf(v.Id).Any(pe => ResearchRules.CanResearchVehicle(pe.Item1, v.Id, research) == ResearchCheck.Ok);
                    var card = UiKit.Col(owned ? "node-owned" : isResearched ? "node-researched" : researchable ? "node-researchable" : "node-locked");
                    card.style.left = p.x; card.style.top = p.y; card.style.width = nodeW; card.style.height = nodeH;
                    card.Add(UiKit.Label($"{UiKit.TierRoman(v.Tier)}  {UiKit.ClassBadge(v.Class)}", "caps-text--small"));
                    card.Add(UiKit.Label(v.Name, "node-name"));
                    card.Add(UiKit.Label(owned ? "В ангаре" : isResearched ? "Изучено" : researchable ? "Исследовать" : "Закрыто", "text-2"));
                    bool researched = isResearched || owned;
                    string id = v.Id;
                    card.RegisterCallback<ClickEvent>(_ =>
                    {
                        if (researched) ShowResearch(id);
                        else
                        {
                            // иначе — окно родителя, из которого машину можно исследовать (если такой есть — первым).
                            var parent = VehicleTrees.ParentsOf(id)
                                .OrderByDescending(pe => ResearchRules.CanResearchVehicle(pe.Item1, id, research) == ResearchCheck.Ok)
                                .FirstOrDefault();
                            if (parent.Item1 != null) ShowResearch(parent.Item1.VehicleId);
                        }
                    });
                    node.Add(card);
                }
                root.Add(scroll);
                root.Add(UiKit.Label($"Свободный опыт: {UiKit.FormatNumber(a.FreeXp)}", "caps-text--small"));
                return root;
            });
        }
    }
}
