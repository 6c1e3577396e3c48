/*
 * Supplies AccountResearch, a read-only view of an account's research state that the rules query.
 * It also supplies ArrowLayer, which draws the tree's connector lines, and the ammo and service
 * dialog. In the dialog the buttons edit the draft array want in place, and a local refresh
 * recomputes the labels and the cost. Apply sends the draft, while each service toggle sends
 * setService as soon as it changes.
 */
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
    /// <summary>
    /// Copies the researched ids into a set at construction, so later changes to the account's list
    /// are not seen. VehicleXp returns 0 when the vehicle has no XP entry.
    /// </summary>
    public sealed class AccountResearch : IResearchState
    {
        readonly HashSet<string> _done;
        readonly AccountDto _a;
        public AccountResearch(AccountDto a) { _a = a; _done = new(a.Researched); }
        public bool IsResearched(string id) => _done.Contains(id);
        public long VehicleXp(string vehicleId) => _a.VehicleXp.FirstOrDefault(x => x.VehicleId == vehicleId)?.Xp ?? 0;
        public long FreeXp => _a.FreeXp;
    }

    /// <summary>
    /// Stretches over its parent and ignores picking, so clicks pass through to the nodes beneath.
    /// Lines are drawn whenever the element generates its visual content.
    /// </summary>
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
        /// <summary>
        /// Each line is an elbow: horizontal to mid, vertical to the target row, horizontal into
        /// the target, then a right-pointing arrowhead. mid sits at least 12 px right of the start.
        /// Example: from.x 100 and to.x 300 give mid 200, while to.x 105 gives mid 112.
        /// </summary>
        void Draw(MeshGenerationContext ctx)
        {
            var p = ctx.painter2D;
            p.lineWidth = 2f;
            foreach (var ln in _lines)
            {
                // A light stroke marks unlocked links and a dark stroke marks locked ones.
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
            // Capacity comes from the current turret's mount for the current gun.
            var tree = VehicleTrees.Find(v.VehicleId);
            var gun = tree.Item<GunItem>(VehicleConfig.Normalize(tree, v.Setup).Gun);
            int cap = tree.Item<TurretItem>(VehicleConfig.Normalize(tree, v.Setup).Turret).Mount(gun.Id).Ammo;
            // The buttons edit want in place, and the same array is sent with setAmmo.
            var want = VehicleConfig.Normalize(tree, v.Setup).Ammo;   // черновик = текущая укладка
            // have is sized to the gun's shell count. It stays zero past the end of AmmoStock, or
            // everywhere when AmmoStock is null.
            var have = new int[gun.Shells.Length];
            if (v.AmmoStock != null) Array.Copy(v.AmmoStock, have, Math.Min(have.Length, v.AmmoStock.Length));  // что НА самом деле в укладке сейчас
            OpenModal($"Обслуживание: {Catalog.FindVehicle(v.VehicleId)?.Name}", body =>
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
                    // A positive step is limited to the free capacity. Example: cap 30 with 28
                    // loaded turns +10 into +2. A negative step is clamped at 0, so 3 shells minus
                    // 10 gives 0.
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
                // Only apply is blocked while in battle; the service toggles and the repair button
                // are not.
                apply.SetEnabled(!v.InBattle);
                buttons.Add(apply);
                col.Add(buttons);
                col.Add(UiKit.Label("Автоматическое обслуживание после боя", "field-label"));
                var repair = new Toggle("Автоматический ремонт") { value = v.AutoRepair };
                var resupply = new Toggle("Автопополнение боекомплекта (в т.ч. «золотых» снарядов)") { value = v.AutoResupply };
                // Sends both flags on every change with no callback, so the dialog stays open.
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
                // The first refresh fills the count, total and cost labels, which start empty.
                refresh();
                return col;
            }, 760);
        }
    }
}
