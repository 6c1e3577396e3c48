/*
 * Drives the hangar screen: the top bar with resources and the battle button, section tabs with a
 * back history, the nation tech tree page and the main menu. Build has to run first, because it
 * creates the labels and content container that RefreshAccount and Rebuild rely on. Each tab
 * switch closes any modal, rebuilds the content area and updates the 3D stage. The stage is shown
 * only on the garage tab. The battle button's label, enabled state and hint are worked out from
 * the current room, the player's role in it and the selected vehicle's condition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TankBattles.Client.Hangar;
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
		/// <summary>
		/// The buttons are indexed by the integer value of Tab, in the same order as the tab names
		/// built in BuildTopBar.
		/// </summary>
		readonly Button[] _tabButtons = new Button[5];
		/// <summary>
		/// Previously visited tabs, most recent last. ShowTab keeps each tab in the list at most
		/// once.
		/// </summary>
		readonly List<Tab> _tabHistory = new List<Tab>();

		public HangarScreen(GameApp app)
		{
			_app = app;
			_rooms = new LobbyScreen(app);
		}

		public LobbyScreen Rooms => _rooms;
		public Tab CurrentTab => _tab;

		/// <summary>
		/// The top bar is built first so its labels exist before RefreshAccount fills them. The
		/// modal layer is added last so it sits above the content.
		/// </summary>
		public VisualElement Build()
		{
			_root = new VisualElement();
			_root.AddToClassList("screen");
			_root.AddToClassList("hangar");
			_root.style.backgroundColor = Color.clear;

			_root.Add(BuildTopBar());

			_content = UiKit.Col("fill");
			_content.style.position = Position.Relative;
			_root.Add(_content);

			_modals = new ModalLayer(_app.Windows);
			_root.Add(_modals.Element);

			ShowTab(_tab);
			return _root;
		}

		/// <summary>Вьюпорт 3D-ангара.</summary>
		public void AttachStage()
		{
			// The stage is created on first attach and reused afterwards. UpdateStage then sets
			// whether it is visible and which vehicle it shows.
			if (_stage == null)
			{
				_stage = HangarStage.Create();
			}
			UpdateStage();
		}

		public void DetachStage()
		{
			if (_stage != null)
			{
				// After the object is destroyed, the reference is cleared so UpdateStage and the
				// next AttachStage see no stage.
				UnityEngine.Object.DestroyImmediate(_stage.gameObject);
			}
			_stage = null;
		}

		/// <summary>3D-машина и схемы — только на главной.</summary>
		void UpdateStage()
		{
			if (_stage == null)
			{
				return;
			}
			// The stage is hidden on every tab except the garage, but it is still given the
			// selected vehicle so it is ready when the player returns.
			_stage.gameObject.SetActive(_tab == Tab.Garage);
			_stage.Show(SelectedDef());
		}

		// ===== Верхняя панель =====
		VisualElement BuildTopBar()
		{
			// Металлическая пластина командного пункта: своя дуга лотка, снизу приваренные вкладки.
			var bar = new VisualElement();
			// The header shade is stretched over the whole bar, with cover sizing.
			bar.AddToClassList("hangar-top");
			bar.style.backgroundImage = UiKit.HeaderShade;
			bar.style.backgroundSize = new StyleBackgroundSize(new BackgroundSize(BackgroundSizeType.Cover));

			var art = new VisualElement { pickingMode = PickingMode.Ignore };
			art.AddToClassList("hangar-top__art");
			bar.Add(art);

			var row = UiKit.Row("hangar-top__row");

			var side = UiKit.Row("hangar-top__side");
			var menu = UiKit.Button("МЕНЮ", ShowMenu, "btn--small", "hangar-top__menu");
			side.Add(menu);
			side.Add(UiKit.Spacer());

			var title = UiKit.Col("hangar-top__title");
			_vehicleTitle = UiKit.Label("", "hangar-top__vehicle");
			_vehicleClass = UiKit.Label("", "hangar-top__class");
			title.Add(_vehicleTitle);
			title.Add(_vehicleClass);
			side.Add(title);
			row.Add(side);

			var center = UiKit.Col("hangar-top__center");
			_battleButton = UiKit.Button("В бой!", OnBattleButton, "btn--battle");
			center.Add(_battleButton);
			var mode = UiKit.Row("hangar-top__mode");
			_battleHint = UiKit.Label("", "hangar-top__hint");
			mode.Add(_battleHint);
			mode.Add(UiKit.Label("▾", "hangar-top__mode-arrow"));
			// Режим боя и комнаты — одно понятие; строка режима ведёт в комнаты.
			mode.RegisterCallback<ClickEvent>(_ => ShowTab(Tab.Rooms));
			center.Add(mode);
			row.Add(center);

			var aside = UiKit.Row("hangar-top__side");
			_nickname = UiKit.Label("", "nickname");
			aside.Add(_nickname);
			aside.Add(UiKit.Spacer());

			var resources = UiKit.Col("hangar-res");
			_gold = Resource(resources, ResourceIcon.Kind.Gold, "КУПИТЬ ЗОЛОТО", ShowBuyGold);
			_credits = Resource(resources, ResourceIcon.Kind.Credits, "ОБМЕН ВАЛЮТЫ", ShowExchangeGold);
			_freeXp = Resource(resources, ResourceIcon.Kind.FreeXp, "ПЕРЕВОД ОПЫТА", ShowConvertXp);
			// The research shortcut does nothing while no vehicle is selected.
			_vehicleXp = Resource(resources, ResourceIcon.Kind.VehicleXp, "ИССЛЕДОВАТЬ", () =>
			{
				if (_app.SelectedVehicleId != null)
				{
					ShowResearch(_app.SelectedVehicleId);
				}
			});
			aside.Add(resources);
			row.Add(aside);

			bar.Add(row);

			// Вкладки разделов — вмонтированная плита под пластиной.
			var nav = UiKit.Row("hangar-nav");
			var tabs = UiKit.Row("hangar-nav__plate");
			var tabNames = new[] { "АНГАР", "ИССЛЕДОВАНИЯ", "КАЗАРМА", "СКЛАД", "КОМНАТЫ" };
			// The loop index is cast to Tab, so the order of the names must match the Tab values.
			for (var i = 0; i < tabNames.Length; i++)
			{
				// The tab is copied into a local because every lambda would otherwise capture the
				// same loop variable.
				var tab = (Tab)i;
				var b = UiKit.Button(tabNames[i], () => ShowTab(tab), "hangar-nav__tab");
				_tabButtons[i] = b;
				tabs.Add(b);
			}
			nav.Add(tabs);
			bar.Add(nav);

			// Fills in the resource and title labels just created.
			RefreshAccount();
			return bar;
		}

		/// <summary>
		/// Adds one resource row and returns its value label, which RefreshAccount later updates. A
		/// null action text adds an empty gap instead of a button.
		/// </summary>
		static Label Resource(VisualElement parent, ResourceIcon.Kind kind, string actionText, Action action)
		{
			var row = UiKit.Row("hangar-res__row");
			var value = UiKit.Label("0", "resource__value",
				kind == ResourceIcon.Kind.Gold ? "resource__value--gold" : "resource__value--plain");
			row.Add(value);
			row.Add(new ResourceIcon(kind));
			if (actionText != null)
			{
				row.Add(UiKit.Button(actionText, action, "btn--res"));
			}
			else
			{
				var gap = new VisualElement();
				gap.AddToClassList("hangar-res__gap");
				row.Add(gap);
			}
			parent.Add(row);
			return value;
		}

		// ===== Исследования =====
		VisualElement BuildTechTree()
		{
			// Builds the tech tree for the chosen nation. X is set by tier and Y by a row from a
			// depth-first walk over the next-vehicle links, starting from that nation's starter
			// vehicles.
			var page = UiKit.Col("fill", "page");
			var head = UiKit.Row("page__head");
			foreach (var nation in new[] { Nation.Ussr, Nation.Germany })
			{
				var b = UiKit.Button(nation == Nation.Ussr ? "СССР" : "ГЕРМАНИЯ", () =>
				{
					_treeNation = nation;
					Rebuild();
				}, nation == _treeNation ? "btn--selected" : "btn");
				head.Add(b);
			}
			head.Add(UiKit.Spacer());
			head.Add(UiKit.Label("Свободный опыт: " + UiKit.FormatNumber(_app.Account.FreeXp), "text-accent"));
			page.Add(head);

			var vehicles = Catalog.Vehicles.Where(v => v.Nation == _treeNation).ToList();
			var research = new AccountResearch(_app.Account);
			var rows = new Dictionary<string, int>();
			var nextRow = 0;

			// Rows are placed depth-first. The first successor stays in its parent's row, and each
			// later successor opens a new row below everything placed so far. A vehicle reached
			// twice keeps its first row. For example, with A in row 0 leading to B and C, and B's
			// chain using only row 0, B gets row 0 and C gets row 1.
			void Place(string id, int r)
			{
				if (rows.ContainsKey(id))
				{
					return;
				}
				rows[id] = r;
				nextRow = Mathf.Max(nextRow, r + 1);
				var tree = VehicleTrees.Find(id);
				if (tree == null)
				{
					return;
				}
				var first = true;
				foreach (var next in tree.Next)
				{
					Place(next.VehicleId, first ? r : nextRow);
					first = false;
				}
			}

			Vector2 At(VehicleInfo v)
			{
				var r = rows.TryGetValue(v.Id, out var found) ? found : 0;
				// The step is 152 pixels per tier and 110 per row. A vehicle that was never placed
				// falls back to row 0.
				return new Vector2(20f + (v.Tier - 1) * 152f, 40f + r * 110f);
			}

			foreach (var id in Catalog.StarterVehicles.Where(s => Catalog.FindVehicle(s)?.Nation == _treeNation))
			{
				Place(id, nextRow);
			}

			var canvas = new VisualElement();
			canvas.AddToClassList("research-canvas");
			canvas.style.width = 1560f;
			// The height covers at least one row, plus 60 pixels for the tier labels and margin.
			canvas.style.height = Mathf.Max(1, nextRow) * 110f + 60f;

			for (var tier = 1; tier <= 10; tier++)
			{
				var label = UiKit.Label(UiKit.TierRoman(tier), "tree-tier");
				label.style.position = Position.Absolute;
				label.style.left = 20f + (tier - 1) * 152f;
				label.style.top = 4f;
				label.style.width = 128f;
				canvas.Add(label);
			}

			var arrows = new List<(Vector2, Vector2, bool)>();
			foreach (var v in vehicles)
			{
				foreach (var next in VehicleTrees.Find(v.Id).Next)
				{
					var to = Catalog.FindVehicle(next.VehicleId);
					// Each arrow goes from the right edge of a node to the left edge of its
					// successor, 37 pixels down. It is lit once the successor is researched.
					arrows.Add((At(v) + new Vector2(128f, 37f), At(to) + new Vector2(0f, 37f), research.IsResearched(next.VehicleId)));
				}
			}
			canvas.Add(new ArrowLayer(arrows));

			foreach (var v in vehicles)
			{
				var pos = At(v);
				var node = UiKit.Col("tnode");
				node.style.position = Position.Absolute;
				node.style.left = pos.x;
				node.style.top = pos.y;
				node.style.width = 128f;
				node.style.height = 74f;

				var owned = _app.Account.Vehicles.Any(o => o.VehicleId == v.Id);
				var researched = research.IsResearched(v.Id);
				// A vehicle counts as available when any parent vehicle that leads to it is
				// researched.
				var available = VehicleTrees.ParentsOf(v.Id).Any(p => research.IsResearched(p.Item1.VehicleId));
				// Only one state style is applied, checked in this order: owned, researched,
				// available, locked.
				node.AddToClassList(owned ? "tnode--owned" : researched ? "tnode--done" : available ? "tnode--available" : "tnode--locked");

				// The icon resource name is the vehicle id with ':' replaced by '_'. If no texture
				// is found, the node has no picture.
				var icon = Resources.Load<Texture2D>("UI/TankIcons/" + v.Id.Replace(':', '_'));
				if (icon != null)
				{
					var render = new VisualElement { pickingMode = PickingMode.Ignore };
					render.AddToClassList("tnode__render");
					render.style.backgroundImage = icon;
					node.Add(render);
				}

				var top = UiKit.Row("tnode__top");
				top.Add(UiKit.Label(v.ShortName, "tnode__name"));
				top.Add(UiKit.Spacer());
				var vehicleTree = VehicleTrees.Find(v.Id);
				if (vehicleTree != null && researched && ResearchRules.IsElite(vehicleTree, research))
				{
					top.Add(UiKit.Label("★", "tnode__elite"));
				}
				top.Add(new HudIcon(ClassGlyph(v.Class), new Color(0.92f, 0.88f, 0.76f, 0.9f), 12f));
				node.Add(top);
				node.Add(UiKit.Spacer());

				var xp = research.VehicleXp(v.Id);
				string state;
				if (owned)
				{
					state = "в гараже";
				}
				else if (researched)
				{
					state = UiKit.FormatNumber(VehicleTrees.Find(v.Id).Price) + " кр.";
				}
				else
				{
					// An unresearched vehicle shows the smallest XP cost among the links that lead
					// to it, or 0 if it has none.
					state = UiKit.FormatNumber(VehicleTrees.ParentsOf(v.Id).Select(p => p.Item2.Xp).DefaultIfEmpty(0).Min()) + " оп.";
				}

				var bottom = UiKit.Row("tnode__bottom");
				bottom.Add(UiKit.Label(state, researched || owned ? "rnode__state" : "rnode__xp"));
				bottom.Add(UiKit.Spacer());
				if (xp > 0)
				{
					bottom.Add(UiKit.Label(UiKit.FormatNumber(xp) + " оп.", "tnode__xp"));
				}
				node.Add(bottom);

				// The id is copied into a local so the click handler opens this node's vehicle.
				var vehicleId = v.Id;
				node.RegisterCallback<ClickEvent>(_ => ShowResearch(vehicleId));
				canvas.Add(node);
			}

			var scroll = new ScrollView(ScrollViewMode.VerticalAndHorizontal);
			scroll.style.flexGrow = 1f;
			scroll.Add(canvas);
			page.Add(scroll);
			page.Add(UiKit.Label("Щелчок по машине — окно её модулей и следующих машин. Зелёная рамка — можно исследовать, жёлтая — исследовано, в гараже — подсвечено.", "text-dim"));
			return page;
		}

		// ===== Меню =====
		void ShowMenu()
		{
			// A 320-pixel modal. Settings open in a 480-pixel modal, and both exit entries ask for
			// confirmation first.
			OpenModal("Меню", _ =>
			{
				var list = UiKit.Col("menu-list");
				list.Add(UiKit.Button("Продолжить", CloseModal, "btn--wide"));
				list.Add(UiKit.Button("Настройки", () =>
					OpenModal("Настройки", __ => AudioSettingsPanel.Build(), 480, true), "btn--wide"));
				list.Add(UiKit.Button("Выход из аккаунта", () =>
					Confirm("Выход из аккаунта", "Выйти из аккаунта и вернуться к экрану входа?", "Выйти", _app.Logout, "Нет"), "btn--wide"));
				list.Add(UiKit.Button("Выход из игры", () =>
					Confirm("Выход из игры", "Закрыть игру?", "Выйти", GameApp.QuitGame, "Нет"), "btn--wide"));
				return list;
			}, 320, false);
		}

		/// <summary>Клавиша отката: раздел назад, на главной — меню. Возвращает обработку.</summary>
		public bool OnEscape()
		{
			// On the garage tab Escape opens the menu. Otherwise the history is popped until it
			// finds a tab other than the current one, falling back to the garage. For example,
			// with history [TechTree, Depot] on Rooms, Escape goes to Depot and leaves [TechTree].
			if (_tab == Tab.Garage)
			{
				ShowMenu();
				return true;
			}
			var target = Tab.Garage;
			while (_tabHistory.Count > 0)
			{
				target = _tabHistory[_tabHistory.Count - 1];
				_tabHistory.RemoveAt(_tabHistory.Count - 1);
				if (target != _tab)
				{
					break;
				}
				target = Tab.Garage;
			}
			// remember is false so that going back does not push the current tab onto the history
			// again.
			ShowTab(target, remember: false);
			return true;
		}

		public void ShowTab(Tab tab)
		{
			ShowTab(tab, remember: true);
		}

		void ShowTab(Tab tab, bool remember)
		{
			// Going to the garage empties the history. Any other switch moves the tab being left
			// to the end of the list, removing any earlier copy so it appears once.
			if (tab == Tab.Garage)
			{
				_tabHistory.Clear();
			}
			else if (remember && tab != _tab)
			{
				_tabHistory.Remove(_tab);
				_tabHistory.Add(_tab);
			}
			_tab = tab;
			for (var i = 0; i < _tabButtons.Length; i++)
			{
				// The null check covers the time before BuildTopBar has filled the array.
				_tabButtons[i]?.EnableInClassList("hangar-nav__tab--active", i == (int)tab);
			}
			// Any open modal is closed before the content under it is rebuilt.
			CloseModal();
			Rebuild();
			UpdateStage(); // 3D-машина видна только на главной
		}

		public void Refresh()
		{
			RefreshAccount();
			Rebuild();
			UpdateStage();
		}

		void Rebuild()
		{
			// Does nothing until Build has created the content container.
			if (_content == null)
			{
				return;
			}
			_content.Clear();
			// The garage keeps a transparent background so the 3D stage shows through. Every other
			// tab gets the opaque backdrop.
			_root.EnableInClassList("hangar--opaque", _tab != Tab.Garage);
			_root.style.backgroundImage = _tab == Tab.Garage ? null : UiKit.Backdrop;
			_root.style.backgroundSize = new StyleBackgroundSize(new BackgroundSize(BackgroundSizeType.Cover));
			switch (_tab)
			{
				case Tab.Garage: _content.Add(BuildGarage()); break;
				case Tab.TechTree: _content.Add(BuildTechTree()); break;
				case Tab.Barracks: _content.Add(BuildBarracks()); break;
				case Tab.Depot: _content.Add(BuildDepot()); break;
				case Tab.Rooms: _content.Add(_rooms.BuildContent()); break;
			}
		}

		public void RefreshAccount()
		{
			var a = _app.Account;
			// Returns early until both the account and the top bar exist.
			if (a == null || _nickname == null)
			{
				return;
			}
			_nickname.text = a.Nickname;
			_credits.text = UiKit.FormatNumber(a.Credits);
			_gold.text = UiKit.FormatNumber(a.Gold);
			_freeXp.text = UiKit.FormatNumber(a.FreeXp);
			var v = Catalog.FindVehicle(_app.SelectedVehicleId);
			var owned = a.Vehicles.FirstOrDefault(x => x.VehicleId == _app.SelectedVehicleId);
			_vehicleTitle.text = v == null ? "" : v.Name;
			// The class line adds "elite" only when the owned vehicle reports it. With no vehicle
			// selected, both title labels are empty.
			_vehicleClass.text = v == null ? "" : $"{UiKit.TierRoman(v.Tier)} · {UiKit.ClassName(v.Class)}{(owned?.Elite == true ? " · элитная" : "")}";
			_vehicleXp.text = UiKit.FormatNumber(owned?.Xp ?? 0);
			RefreshBattleButton();
		}

		// ===== Кнопка боя =====
		// Это единственный вход в бой. Кнопка показывает готовность и ждущих, а не меню.
		void RefreshBattleButton()
		{
			// The button has four states: no room, battle already running with an assignment, room
			// owner, and ordinary member.
			var room = _app.Room;
			var me = _app.Account;
			// Подпись вкладки скоростная, её пересборка не нужна.
			_tabButtons[(int)Tab.Rooms].text = room != null ? $"КОМНАТЫ ·{room.Members.Count}" : "КОМНАТЫ";
			var owned = me?.Vehicles.FirstOrDefault(x => x.VehicleId == _app.SelectedVehicleId);

			if (room == null)
			{
				_battleButton.text = "В бой!";
				_battleButton.SetEnabled(true);
				_battleHint.text = "КОМНАТА НЕ ВЫБРАНА";
				return;
			}
			var self = room.Members.FirstOrDefault(m => m.AccountId == me?.Id);
			var isOwner = room.OwnerId == me?.Id;

			// Бой идёт — кнопка ведёт обратно в него.
			if (room.State == RoomState.InProgress && _app.HasAssignment)
			{
				// While a battle the player is assigned to is running, the button stays enabled so
				// the player can rejoin it.
				_battleButton.text = "В бой!";
				_battleButton.SetEnabled(true);
				_battleHint.text = "БОЙ ИДЁТ — ВЕРНУТЬСЯ";
				return;
			}

			// Что мешает начать бой: гараж даёт причину, никаких молчаливых провалов.
			var blocker = owned == null ? "Машины нет в гараже"
				: owned.RepairCost > 0 ? "Требуется ремонт"
				: owned.Crew.Any(id => id == 0) ? "Неполный экипаж"
				: null;

			// The blocker is the first problem found: vehicle not owned, repair due, then a crew
			// slot with id 0. The owner can start only when the room is open, every other member
			// is ready and there is no blocker. The hint shows the blocker first, then the launch
			// state, then the ready count.
			if (isOwner)
			{
				var unready = room.Members.Count(m => m.AccountId != room.OwnerId && !m.Ready);
				_battleButton.text = "В бой!";
				_battleButton.SetEnabled(room.State == RoomState.Open && unready == 0 && blocker == null);
				_battleHint.text = (blocker ?? (room.State != RoomState.Open ? "Бой запускается…" :
					unready > 0 ? $"{room.Name} · не готовы: {unready}" : $"{room.Name} · все готовы")).ToUpperInvariant();
				return;
			}

			// A member who is already ready can always un-ready while the room is open. Becoming
			// ready also requires no blocker.
			var iAmReady = self?.Ready == true;
			_battleButton.text = iAmReady ? "Не готов" : "Готов!";
			_battleButton.SetEnabled(room.State == RoomState.Open && (iAmReady || blocker == null));
			_battleHint.text = (blocker ?? (room.State != RoomState.Open ? "Бой запускается…" :
				iAmReady ? $"Ждём создателя комнаты" : room.Name)).ToUpperInvariant();
		}

		/// <summary>
		/// Mirrors the states from RefreshBattleButton. With no room it opens the rooms tab with a
		/// four-second toast. During a running assigned battle it rejoins. Otherwise the owner
		/// sends startBattle and a member toggles their ready flag.
		/// </summary>
		void OnBattleButton()
		{
			var room = _app.Room;
			if (room == null)
			{
				ShowTab(Tab.Rooms);
				_app.ShowToast("Создайте комнату или войдите в комнату друзей", 4);
				return;
			}
			// Бой идёт — кнопка возвращает в него (так вошли — так и кнопка).
			if (room.State == RoomState.InProgress && _app.HasAssignment)
			{
				_app.RejoinBattle();
				return;
			}
			var me = _app.Account;
			if (room.OwnerId == me.Id)
			{
				_app.Meta.SendLobby("startBattle", null);
			}
			else
			{
				var self = room.Members.FirstOrDefault(m => m.AccountId == me.Id);
				_app.Meta.SendLobby("setReady", new SetReadyRequest { Ready = self?.Ready != true });
			}
		}

		OwnedVehicleDto Selected
		{
			get
			{
				// Null when there is no account or when the selected id matches no owned vehicle.
				var a = _app.Account;
				return a == null ? null : a.Vehicles.FirstOrDefault(v => v.VehicleId == _app.SelectedVehicleId);
			}
		}
	}
}
