using System;
using System.Linq;
using TankBattles.Client.UI.Hud;
using TankBattles.Core;
using TankBattles.Shared.Combat;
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
        /// Собрать машину для превью. Раскраска подставляется в копию экипировки
        /// отдельно (<see cref="StageCamo"/>): выбранная в ангаре <see cref="_previewCamo"/>
        /// лежит в памяти страницы и на сервер отправится только вместе с покупкой.
        /// </summary>
        VehicleDef SelectedDef()
        {
            var v = Selected;
            if (v is null) return null;
            var setup = v.Setup?.Clone();
            if (setup is not null) setup.Camo = StageCamo(v);
            var def = VehicleConfig.Build(v.VehicleId, setup, LobbyCrew(v));
            // Раскраска входит в ключ конфига: стоковая и выбранная — это разные машины.
            if (def is not null) def.ConfigKey += "|" + (setup?.Camo);
            return def;
        }

        // ---- вкладки ----

        /// <summary>
        /// Сменить машину в гараже. Выбор раскраски живёт только в памяти открытого
        /// экрана (<see cref="_previewCamo"/>) и на сервер уходит вместе с покупкой —
        /// поэтому смена машины обязана его сбросить, иначе чужой рисунок тихо перейдёт
        /// на другой танк.
        /// </summary>
        void SelectVehicle(string vehicleId)
        {
            _previewCamo = null;
            _app.SelectVehicle(vehicleId);
            Refresh();
        }

        /// <summary>
        /// HTTP-действие ангара: сервер присылает свежий аккаунт и тост. Ошибки сервера
        /// становятся тостом — молча проглоченная сетевая ошибка ни разу не оправдалась.
        ///
        /// <paramref name="onDone"/> выполняется только после успеха: окно закрывают им, а
        /// не сразу — иначе нажатие «Купить» выкидывало бы игрока из ангара до ответа
        /// сервера. При ошибке окно остаётся открытым, чтобы можно было поправить ввод.
        /// </summary>
        internal async void Act(HangarRequest request, System.Action onDone = null)
        {
            if (_busy) return;
            _busy = true;
            try
            {
                var resp = await _app.Meta.Hangar(request);
                _app.SetAccount(resp.Account);
                if (!string.IsNullOrEmpty(resp.Message)) _app.ShowToast(resp.Message);
                onDone?.Invoke();
            }
            catch (MetaException ex) { _app.ShowToast(ex.Message, 4); }
            finally { _busy = false; }
        }

        /// <summary>
        /// Отладочный переход: <c>TANKS_SHOW=0.8.0:research:pzgr2</c>. Одна команда
        /// открывает нужную страницу ангара вместо проверки каждой страницы вручную.
        /// </summary>
        public void DevShow(string spec)
        {
            var colon = spec.IndexOf(':');
            var key = colon < 0 ? spec : spec[..colon];
            var arg = colon < 0 ? null : spec[(colon + 1)..];
            if (arg is not null && _app.Account.Vehicles.Any(v => v.VehicleId == arg))
                _app.SelectVehicle(arg);
            RefreshAccount();

            switch (key)
            {
                case "tree":     ShowTab(Tab.TechTree); break;
                case "barracks": ShowTab(Tab.Barracks); break;
                case "depot":    ShowTab(Tab.Depot); break;
                case "rooms":    ShowTab(Tab.Rooms); break;
                case "research": ShowTab(Tab.TechTree); ShowResearch(arg); break;
                case "modules":  ShowTab(Tab.Garage); ShowModules(Selected, ItemType.Gun); break;
                case "service":  ShowTab(Tab.Garage); ShowService(Selected); break;
                case "buy":      ShowTab(Tab.TechTree); ShowBuyVehicle(arg); break;
                case "sound":    ShowTab(Tab.Garage); OpenModal("Звук", _ => AudioSettingsPanel.Build(), 480); break;
                case "xp":       ShowTab(Tab.Garage); ShowConvertXp(); break;
                case "gold":     ShowTab(Tab.Garage); ShowExchangeGold(); break;
                case "menu":     ShowTab(Tab.Garage); ShowMenu(); break;
                case "esc":      _app.OnEscape(); break;

                // Формат: «машина|ключ модуля»; ключ — точный id модуля или его суффикс.
                case "module":
                {
                    var half = arg?.IndexOf('|') ?? -1;
                    if (half < 0) break;
                    var vehicleId = arg[..half];
                    var itemKey = arg[(half + 1)..];
                    if (_app.Account.Vehicles.Any(v => v.VehicleId == vehicleId))
                        _app.SelectVehicle(vehicleId);
                    RefreshAccount();
                    ShowTab(Tab.TechTree);
                    ShowResearch(vehicleId);
                    var tree = VehicleTrees.Find(vehicleId);
                    // Сначала точное совпадение id, затем первый модуль с таким суффиксом.
                    var item = tree?.Item(itemKey) ?? tree?.Items.FirstOrDefault(i => i.Id.EndsWith(itemKey));
                    if (item is null) break;
                    ModuleAction(tree, item);
                    break;
                }
                default:         ShowTab(Tab.Garage); break;
            }
        }

        internal VisualElement OpenModal(string title, Func<VisualElement, VisualElement> body,
                                         float width = 520, bool child = false)
            => _modals.Open(title, body, width, child);
        internal void CloseModal() => _modals?.CloseAll();
        internal void CloseTop() => _modals?.CloseTop();
        internal void Confirm(string title, string text, string ok, System.Action onOk, string cancel = "Отмена")
            => _modals.Confirm(title, text, ok, onOk, cancel);

        // ---- страницы окон: заголовок · тело · подвал ----

        void ShowBuyGold()
        {
            UiKit.WindowFooter(OpenModal("Купить золото", _ =>
            {
                var b = UiKit.Col();
                b.Add(UiKit.Label("Функционал в разработке.", "dialog-text"));
                return b;
            }, 420)).Add(UiKit.Button("Закрыть", CloseModal, "btn--footer"));
        }

        void ShowExchangeGold()
        {
            OpenModal("Обмен золота", body =>
            {
                var b = UiKit.Col();
                b.Add(UiKit.Label("Курс 0.8.0: 1 золото = 400 кредитов.", "text-2"));
                var field = UiKit.Field(b, "Золото", "10");
                var result = UiKit.Label("", "text-accent");
                result.style.marginTop = 6;
                b.Add(result);
                void refresh()
                {
                    result.text = long.TryParse(field.value, out var n) && n > 0
                        ? "= " + UiKit.FormatNumber(n * Prices.CreditsPerGold) + " кредитов" : "";
                }
                field.RegisterValueChangedCallback(_ => refresh());
                refresh();
                var row = UiKit.Row();
                row.style.marginTop = 12;
                row.Add(UiKit.Spacer());
                row.Add(UiKit.Button("ОБМЕНЯТЬ", () =>
                {
                    if (long.TryParse(field.value, out var n) && n > 0)
                        Act(new HangarRequest { Action = "exchangeGold", Gold = n }, CloseModal);
                }, "btn--selected"));
                b.Add(row);
                return b;
            }, 420);
        }

        /// <summary>
        /// Перевести собранный на элитных машинах опыт в свободный: 25 опыта за 1 золото.
        /// </summary>
        void ShowConvertXp()
        {
            var me = _app.Account;
            var elite = me.Vehicles.Where(v => v.Elite).Sum(v => v.Xp);
            OpenModal("Перевод опыта", body =>
            {
                var b = UiKit.Col();
                b.Add(UiKit.Label("Опыт элитных машин переводится в свободный: 25 опыта за 1 золото.", "text-2"));
                b.Add(UiKit.Label("Доступно на элитных машинах: " + UiKit.FormatNumber(elite), "text-accent"));
                var field = UiKit.Field(b, "Опыт", Math.Min(elite, 1000).ToString());
                var row = UiKit.Row();
                row.style.marginTop = 12;
                row.Add(UiKit.Spacer());
                var go = UiKit.Button("ПЕРЕВЕСТИ", () =>
                {
                    if (long.TryParse(field.value, out var n) && n > 0)
                        Act(new HangarRequest { Action = "convertXp", Xp = n }, CloseModal);
                }, "btn--selected");
                go.SetEnabled(elite >= Prices.XpPerGold);
                row.Add(go);
                b.Add(row);
                return b;
            }, 440);
        }

        // ---- модули ----

        static readonly (ItemType type, string caption, Glyph glyph)[] SlotCaptions =
        {
            (ItemType.Gun, "Орудие", Glyph.Gun),
            (ItemType.Turret, "Башня", Glyph.TurretRotator),
            (ItemType.Engine, "Двигатель", Glyph.Engine),
            (ItemType.Chassis, "Ходовая", Glyph.TrackLeft),
            (ItemType.Radio, "Радиостанция", Glyph.Radio),
        };
    }
}
