/*
 * Holds the screen's shared state (account access through _app, the modal layer, the busy flag,
 * the static filters, the camouflage preview, the drag state) and builds the crew and page views:
 * a tankman's personal file, hiring into a seat, the barracks list, the depot list, the service
 * sheet and the garage layout. Every button sends a HangarRequest through Act; most modals close
 * only when that succeeds. The garage page selects the first vehicle if none is selected, and
 * turns pointer drags and wheel steps into orbit and zoom calls on _stage.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using TankBattles.Client.Hangar;
using TankBattles.Shared.Combat;
using TankBattles.Shared.Content;
using TankBattles.Shared.Economy;
using TankBattles.Shared.Protocol;

namespace TankBattles.Client.UI
{
    /// <summary>Hangar screen: the 3D model in the centre, the crew panel on the left and the
    /// characteristics panel on the right.</summary>
    public sealed partial class HangarScreen
    {
        private const float NodeW = 170f;
        private const float NodeH = 62f;
        private const float ColStep = 205f;
        private const float RowStep = 78f;

        private readonly GameApp _app;
        private readonly LobbyScreen _rooms;
        private VisualElement _root, _content;
        private ModalLayer _modals;
        private Label _credits, _gold, _freeXp, _vehicleXp, _nickname,
                      _vehicleTitle, _vehicleClass, _slotCaption;
        private Button _battleButton;
        private Label _battleHint;
        private Tab _tab = Tab.Garage;
        private Hangar.HangarStage _stage;

        /// <summary>
        /// Static, so the carousel filters survive the screen being rebuilt or reopened.
        /// </summary>
        private static Nation? _filterNation;
        private static VehicleClass? _filterClass;
        private Nation _treeNation;
        /// <summary>
        /// Set by Act while a request is in flight; clicks that arrive meanwhile are dropped, not
        /// queued.
        /// </summary>
        private bool _busy;
        /// <summary>
        /// null means nothing was chosen on this page, and "" means "no camouflage" was chosen.
        /// SelectVehicle clears it so a choice does not carry over to another vehicle.
        /// </summary>
        private string _previewCamo;

        /// <summary>
        /// Drag state for orbiting the model: set on pointer down, cleared on pointer up.
        /// </summary>
        private bool _dragging;
        private Vector2 _dragFrom;

        #region Tankmen: personal files

        private void ShowTankman(TankmanDto t, OwnedVehicleDto v)
        {
            // v is null for a tankman in the barracks; then training targets the vehicle he is
            // trained for.
            OpenModal($"{CrewRules.Rank(t.Nation, t.Role, t.Level)} {t.FirstName} {t.LastName}", body =>
            {
                var col = UiKit.Col();
                var trained = Catalog.FindVehicle(t.TrainedFor);
                col.Add(UiKit.Label($"{CrewRules.RoleName(t.Role)} · {t.Level}% · обучен на {trained?.Name}", "caps-title"));
                // Experience to the next percent is XpForLevel(Level) minus current Xp: 5000
                // needed and 3200 held shows 1800. Nothing is shown at 100%.
                if (t.Level < 100)
                    col.Add(UiKit.Label($"До {t.Level + 1}%: {UiKit.FormatNumber(CrewRules.XpForLevel(t.Level) - t.Xp)} опыта", "text-2"));

                if (v is not null && t.TrainedFor != v.VehicleId)
                {
                    // On a vehicle other than the one he is trained for, the effective level is
                    // Level × k: 80% with k = 0.75 shows 60%.
                    float k = CrewRules.Competence(t.TrainedFor, v.VehicleId);
                    col.Add(UiKit.Label($"На {Catalog.FindVehicle(v.VehicleId)?.Name} работает на {t.Level * k:0}% (чужая машина ×{k:0.##}).", "text-error"));
                }

                string target = v?.VehicleId ?? t.TrainedFor;
                var targetInfo = Catalog.FindVehicle(target);
                // Same vehicle means plain training; a different target means retraining, and the
                // resulting level also depends on whether the class matches.
                bool sameVehicle = target == t.TrainedFor;
                bool sameClass = trained?.Class == targetInfo?.Class;
                col.Add(UiKit.Label(sameVehicle ? $"Обучение на {targetInfo?.Name}" : $"Переобучение на {targetInfo?.Name}", "field-label"));

                var courses = UiKit.Row();
                foreach (var c in new[] { TrainingCourse.Basic, TrainingCourse.Standard, TrainingCourse.Advanced })
                {
                    int to = CrewRules.RetrainLevel(t.Level, c, sameVehicle, sameClass);
                    // The price captions are literal text, not read from Prices.
                    string price = c == TrainingCourse.Standard ? "20 000 кр."
                        : c == TrainingCourse.Advanced ? "200 зол." : "бесплатно";
                    var btn = UiKit.Button($"{to}% · {price}", () =>
                        Act(new HangarRequest { Action = "trainTankman", TankmanId = t.Id, TargetVehicleId = target, Course = c }, CloseModal), "btn--small");
                    // When training on the same vehicle, a course that would not raise the level
                    // is disabled; retraining courses always stay enabled.
                    btn.SetEnabled(!sameVehicle || to > t.Level);
                    courses.Add(btn);
                }
                col.Add(courses);

                col.Add(BuildSkills(t));

                var act = UiKit.Row(); act.style.marginTop = 14;
                // The "to barracks" button appears only for a tankman who is seated in a vehicle.
                if (t.Vehicle is not null)
                    act.Add(UiKit.Button("В КАЗАРМУ", () =>
                        Act(new HangarRequest { Action = "unassignTankman", TankmanId = t.Id }, CloseModal)));
                act.Add(UiKit.Spacer());
                // Dismissal goes through a confirmation, and only its OK button sends the request.
                act.Add(UiKit.Button("ДЕМОБИЛИЗОВАТЬ", () =>
                    Confirm("Демобилизация", $"Уволить {t.FirstName} {t.LastName}? Опыт танкиста пропадёт.",
                        "УВОЛИТЬ", () => Act(new HangarRequest { Action = "dismissTankman", TankmanId = t.Id }, CloseModal), "Отмена"), "btn--small"));
                col.Add(act);
                return col;
            }, width: 560);
        }

        private void ShowHire(OwnedVehicleDto v, int slot)
        {
            var tree = VehicleTrees.Find(v.VehicleId);
            // The seat's role comes from the tree's crew layout at this slot index.
            var role = tree.CrewPrimary[slot];
            var info = Catalog.FindVehicle(v.VehicleId);
            OpenModal($"Место: {CrewRules.RoleName(role)}", body =>
            {
                var col = UiKit.Col();
                col.Add(UiKit.Label("Набрать нового танкиста", "field-label"));
                var row = UiKit.Row();
                foreach (var c in new[] { TrainingCourse.Basic, TrainingCourse.Standard, TrainingCourse.Advanced })
                    row.Add(UiKit.Button(c == TrainingCourse.Standard ? "75% · 20 000 кр."
                        : c == TrainingCourse.Advanced ? "100% · 200 зол." : "50% · бесплатно",
                        () => Act(new HangarRequest { Action = "hireTankman", VehicleId = v.VehicleId, Slot = slot, Course = c }, CloseModal), "btn--small"));
                col.Add(row);

                // Or transfer an unassigned tanker, of the right nation and specialisation.
                var pool = _app.Account.Tankmen.Where(t => t.Vehicle is null && t.Role == role && t.Nation == info.Nation)
                    .OrderByDescending(t => t.TrainedFor == v.VehicleId).ThenByDescending(t => t.Level).ToList();
                col.Add(UiKit.Label(pool.Count > 0 ? "Или взять из казармы" : "В казарме нет танкистов этой специальности", "field-label"));
                foreach (var t in pool)
                {
                    var line = UiKit.Row("module-list__row");
                    float k = CrewRules.Competence(t.TrainedFor, v.VehicleId);
                    line.Add(UiKit.Label($"{t.FirstName} {t.LastName} · {t.Level}% · {Catalog.FindVehicle(t.TrainedFor)?.ShortName}"
                        + (k < 1 ? $" (×{k:0.##})" : ""), "fill"));
                    var tankman = t;
                    line.Add(UiKit.Button("В ЭКИПАЖ", () => Act(new HangarRequest
                        { Action = "assignTankman", TankmanId = tankman.Id, VehicleId = v.VehicleId, Slot = slot }, CloseModal), "btn--small"));
                    col.Add(line);
                }
                return col;
            }, width: 560);
        }

        // The barracks: tankmen not aboard a vehicle — or, behind the toggle, everyone.
        private bool _barracksAll;

        private VisualElement BuildBarracks()
        {
            var page = UiKit.Col("fill", "page");
            var account = _app.Account;
            var head = UiKit.Row("page__head");
            head.Add(UiKit.Label("КАЗАРМА", "caps-title"));
            // Occupied bunks count only tankmen not seated in a vehicle. The counter turns to the
            // error style at or above capacity.
            int occupied = account.Tankmen.Count(t => t.Vehicle is null);
            head.Add(UiKit.Label($"   коек: {occupied} / {account.BarracksCapacity}", occupied >= account.BarracksCapacity ? "text-error" : "text-2"));
            head.Add(UiKit.Spacer());
            var toggle = new Toggle("Показать всех танкистов") { value = _barracksAll };
            // The toggle stores its flag in a field and rebuilds the page, so the filter below is
            // applied again.
            toggle.RegisterValueChangedCallback(e => { _barracksAll = e.newValue; Rebuild(); });
            head.Add(toggle);
            head.Add(UiKit.Button($"+{Prices.BarracksStep} КОЕК · {Prices.BarracksGold} ЗОЛ.", () => Act(new HangarRequest { Action = "buyBarracks" }, null), "btn--small"));
            page.Add(head);

            var list = UiKit.Col("list");
            var header = UiKit.Row("list-header");
            header.Add(UiKit.Label("ТАНКИСТ", "col-wide"));
            header.Add(UiKit.Label("СПЕЦИАЛЬНОСТЬ", "col-mid"));
            header.Add(UiKit.Label("УРОВЕНЬ", "col-narrow"));
            header.Add(UiKit.Label("ОБУЧЕН НА", "col-mid"));
            header.Add(UiKit.Label("ГДЕ", "col-mid"));
            list.Add(header);

            var scroll = new ScrollView(ScrollViewMode.Vertical);
            scroll.style.flexGrow = 1;
            var selected = Selected;
            // Barracks tankmen come first (false sorts before true), then tankmen are ordered by
            // nation and role.
            var crew = account.Tankmen
                .Where(t => _barracksAll || t.Vehicle is null)
                .OrderBy(t => t.Vehicle is not null).ThenBy(t => t.Nation).ThenBy(t => t.Role).ToList();
            if (crew.Count == 0) scroll.Add(UiKit.Label(
                "Казарма пуста. Сюда попадают танкисты проданных машин и снятые с машин.", "list-empty"));
            foreach (var t in crew)
            {
                var row = UiKit.Row("list-row");
                row.Add(UiKit.Label(CrewRules.Rank(t.Nation, t.Role, t.Level) + " " + t.FirstName + " " + t.LastName, "col-wide"));
                row.Add(UiKit.Label(CrewRules.RoleName(t.Role), "col-mid", "text-2"));
                row.Add(UiKit.Label($"{t.Level}%", "col-narrow"));
                row.Add(UiKit.Label(Catalog.FindVehicle(t.TrainedFor)?.ShortName ?? "", "col-mid", "text-2"));
                row.Add(UiKit.Label(t.Vehicle is not null ? Catalog.FindVehicle(t.Vehicle)?.ShortName ?? "" : "казарма",
                    "col-mid", t.Vehicle is null ? "text-accent" : "text-dim"));
                row.Add(UiKit.Spacer());
                var tankman = t;
                // A direct-assign button is offered only for an unassigned tankman when a vehicle
                // is selected and it has the same nation.
                if (t.Vehicle is null && selected is not null)
                {
                    if (Catalog.FindVehicle(selected.VehicleId)?.Nation == t.Nation)
                    {
                        var tree = VehicleTrees.Find(selected.VehicleId);
                        // A tankman fits any seat of his role — take the first that is still empty.
                        int slot = Array.IndexOf(tree.CrewPrimary, t.Role);
                        for (int s = 0; s < tree.CrewPrimary.Length; s++)
                            if (tree.CrewPrimary[s] == t.Role && (s >= selected.Crew.Length || selected.Crew[s] == 0))
                            { slot = s; break; }
                        if (slot >= 0)
                        {
                            int to = slot;
                            row.Add(UiKit.Button("В " + Catalog.FindVehicle(selected.VehicleId)?.ShortName, () => Act(new HangarRequest
                                { Action = "assignTankman", TankmanId = tankman.Id, VehicleId = selected.VehicleId, Slot = to }, null), "btn--small"));
                        }
                    }
                }
                // The personal file receives the tankman's vehicle when he is seated, so it can
                // show the competence penalty and target training at that vehicle.
                row.Add(UiKit.Button("ЛИЧНОЕ ДЕЛО", () => ShowTankman(tankman,
                    tankman.Vehicle is null ? null : account.Vehicles.FirstOrDefault(v => v.VehicleId == tankman.Vehicle)), "btn--small"));
                scroll.Add(row);
            }
            list.Add(scroll);
            page.Add(list);
            return page;
        }

        #endregion

        #region Модули — склад и продажа

        // The depot: whatever came off vehicles and was not put back. Selling returns half the
        // catalogue price.
        private VisualElement BuildDepot()
        {
            var page = UiKit.Col("fill", "page");
            var account = _app.Account;
            var head = UiKit.Row("page__head");
            head.Add(UiKit.Label("СКЛАД", "caps-title"));
            head.Add(UiKit.Label("   снятые и купленные модули; продажа — за половину цены", "text-2"));
            page.Add(head);

            var list = UiKit.Col("list");
            var header = UiKit.Row("list-header");
            header.Add(UiKit.Label("МОДУЛЬ", "col-wide")); header.Add(UiKit.Label("ТИП", "col-mid"));
            header.Add(UiKit.Label("КОЛ-ВО", "col-narrow")); header.Add(UiKit.Label("ПРОДАЖА", "col-mid"));
            list.Add(header);
            var scroll = new ScrollView(ScrollViewMode.Vertical);
            scroll.style.flexGrow = 1;
            if (account.Depot.Count == 0)
                scroll.Add(UiKit.Label("Склад пуст.", "list-empty"));

            // Ids are resolved first as tree modules, then as equipment, then as consumables. An
            // id matching none of them is skipped without a row.
            foreach (var kv in account.Depot.OrderBy(k => k.Key))
            {
                var item = VehicleTrees.FindItem(kv.Key);
                string name, kind; long money;
                if (item is not null) { name = UiKit.TierRoman(item.Tier) + "  " + item.Name; kind = TypeBadge(item.Type); money = Prices.Sell(item.Price); }
                else
                {
                    var eq = Outfit.FindEquipment(kv.Key);
                    if (eq is not null) { name = eq.Name; kind = "ОБОРУДОВАНИЕ"; money = Prices.Sell(eq.Price); }
                    else
                    {
                        var cons = Outfit.FindConsumable(kv.Key);
                        if (cons is null) continue;
                        name = cons.Name; kind = "СНАРЯЖЕНИЕ";
                        // Gold consumables sell for price × SellCreditsPerGold credits; the cast
                        // makes the multiplication long. Everything else sells for Prices.Sell of
                        // its price.
                        money = cons.Gold ? cons.Price * (long)Prices.SellCreditsPerGold : Prices.Sell(cons.Price);
                    }
                }
                var row = UiKit.Row("list-row");
                row.Add(UiKit.Label(name, "col-wide"));
                row.Add(UiKit.Label(kind, "col-mid", "text-2"));
                row.Add(UiKit.Label($"{kv.Value}", "col-narrow"));
                row.Add(UiKit.Label(UiKit.FormatNumber(money) + " кр.", "col-mid", "text-2"));
                row.Add(UiKit.Spacer());
                string id = kv.Key; int count = kv.Value;
                // "ПРОДАТЬ" sells one unit. "ВСЕ" appears only when more than one is held and
                // sends the count shown when the page was built.
                row.Add(UiKit.Button("ПРОДАТЬ", () => Act(new HangarRequest { Action = "sellItem", ItemId = id, Count = 1 }, null), "btn--small"));
                if (count > 1)
                    row.Add(UiKit.Button("ВСЕ", () => Act(new HangarRequest { Action = "sellItem", ItemId = id, Count = count }, null), "btn--small"));
                scroll.Add(row);
            }
            list.Add(scroll);
            page.Add(list);
            return page;
        }

        #endregion

        #region Обслуживание

        // The maintenance sheet: the ammunition load, per shell, against what the hangar holds.
        private void ShowService(OwnedVehicleDto v) => ShowManualCompose(_app.Account, v);

        #endregion

        #region Garage

        private VisualElement BuildGarage()
        {
            var root = UiKit.Col("fill");
            var account = _app.Account;
            var selected = Selected;
            // With no selection and at least one vehicle, the first vehicle is selected, so the
            // garage shows a vehicle whenever the account has one.
            if (selected is null && account.Vehicles.Count > 0) { _app.SelectVehicle(account.Vehicles[0].VehicleId); selected = Selected; }

            var layout = UiKit.Row("fill");
            layout.style.alignItems = Align.Stretch;

            // An empty element stands in for a missing side panel so the three-column row keeps
            // its shape.
            layout.Add(selected is not null ? BuildCrewPanel(selected) : new VisualElement());

            // Drag the 3D field to turn the model.
            var view = UiKit.Col("fill", "hangar-view");
            // Capturing the pointer keeps move and up events coming to this element even when the
            // cursor leaves it during a drag.
            view.RegisterCallback<PointerDownEvent>(e =>
            {
                _dragging = true; _dragFrom = e.position;
                view.CapturePointer(e.pointerId);
            });
            view.RegisterCallback<PointerMoveEvent>(e =>
            {
                if (!_dragging || _stage == null) return;
                // The delta is measured from the previous move event, not from where the drag
                // started, so each event orbits the model only by the latest movement.
                var delta = (Vector2)e.position - _dragFrom; _dragFrom = e.position;
                _stage.Orbit(delta.x, delta.y);
            });
            view.RegisterCallback<PointerUpEvent>(e => { _dragging = false; view.ReleasePointer(e.pointerId); });
            // Only the sign of the wheel delta is used, so every wheel event zooms exactly one
            // step whatever its size.
            view.RegisterCallback<WheelEvent>(e => _stage?.Zoom(Mathf.Sign(e.delta.y)));

            // The room strip is added only while the app has a room.
            if (_app.Room is not null) view.Add(BuildRoomStrip(_app.Room));
            view.Add(UiKit.Spacer());
            if (selected is not null) view.Add(BuildUnderTank(selected));
            layout.Add(view);

            layout.Add(selected is not null ? BuildStatsPanel(selected) : new VisualElement());
            root.Add(layout);
            if (selected is not null) root.Add(BuildSlots(selected));
            root.Add(BuildCarouselStrip());
            return root;
        }

        #endregion
    }
}
