/*
 * Builds the hangar screen's UI Toolkit widgets from room, account and catalog data: the room
 * strip, the crew panel with skill badges, the stats panel, the status and service buttons, the
 * slot row and the carousel strip. Each builder returns a fresh element tree. Its buttons and
 * cards call other screen methods (ShowTab, ShowHire, ShowTankman, ShowService, ShowModules,
 * ShowCamo, Act, Rebuild) instead of changing data here. Two kinds of state are shared between
 * calls. The caption label in _slotCaption is created by BuildSlots and rewritten by every Slot
 * hover handler. The carousel filters live in _filterNation and _filterClass, and Rebuild redraws
 * the screen after they change.
 */
using System.Collections.Generic;
using System.Linq;
using TankBattles.Client.UI.Hud;
using TankBattles.Shared.Combat;
using TankBattles.Shared.Content;
using TankBattles.Shared.Economy;
using TankBattles.Shared.Protocol;
using UnityEngine;
using UnityEngine.UIElements;

namespace TankBattles.Client.UI
{
    // ---------------- Комната: строка с составом команд. ----------------
    public sealed partial class HangarScreen
    {
        /// <summary>
        /// Draws one line per room: the title, then map, mode and size, with TeamSize used twice (5
        /// gives "5 на 5"), then a column of members for each team, then a button that opens the
        /// rooms tab.
        /// </summary>
        private VisualElement BuildRoomStrip(RoomDto room)
        {
            VisualElement strip = UiKit.Row("room-strip");
            strip.Add(UiKit.Label("КОМНАТА «" + room.Name + "»", "caps-title"));
            strip.Add(UiKit.Label(string.Format("  {0} · {1} · {2} на {3}",
                UiKit.MapName(room.MapId), BattleModes.Name(room.Mode), room.TeamSize, room.TeamSize), "text-2"));
            strip.Add(UiKit.Spacer());
            // Only teams 1 and 2 get a column, so a member with any other Team value is not
            // listed.
            foreach (int team in new[] { 1, 2 })
            {
                var crew = room.Members.Where(m => m.Team == team).ToList();
                VisualElement side = UiKit.Col("room-strip__team");
                foreach (RoomMemberDto member in crew)
                {
                    VehicleInfo? info = Catalog.FindVehicle(member.VehicleId);
                    // Owner status wins over readiness: the owner gets "»" even when ready, other
                    // ready members get "✓", and the rest get "·".
                    string mark = member.AccountId == room.OwnerId ? "»" : member.Ready ? "✓" : "·";
                    // An unknown vehicle id shows "—" instead of a short name; team 1 is coloured
                    // as ok and team 2 as error.
                    side.Add(UiKit.Label(mark + " " + member.Nickname + " — " + (info?.ShortName ?? "—"),
                        team == 1 ? "text-ok" : "text-error"));
                }
                strip.Add(side);
            }
            strip.Add(UiKit.Button("КОМНАТА", () => ShowTab(Tab.Rooms), "btn--small"));
            return strip;
        }
    }

    // ---------------- Экипаж и значки навыков. ----------------
    public sealed partial class HangarScreen
    {
        /// <summary>
        /// Makes one card per seat in tree.CrewPrimary, so the seat count follows the vehicle tree
        /// and not the length of v.Crew; an unknown vehicle yields an empty panel.
        /// </summary>
        private VisualElement BuildCrewPanel(OwnedVehicleDto v)
        {
            VisualElement panel = UiKit.Col("hangar-crew");
            VehicleTree? tree = VehicleTrees.Find(v.VehicleId);
            if (tree == null) return panel;
            for (int slot = 0; slot < tree.CrewPrimary.Length; slot++)
            {
                // Seats past the end of v.Crew are looked up as id 0; when no tankman matches the
                // id, the card is drawn as a free seat with a hire button.
                long id = slot < v.Crew.Length ? v.Crew[slot] : 0;
                TankmanDto? tankman = _app.Account.Tankmen.FirstOrDefault(x => x.Id == id);
                CrewRoles role = tree.CrewPrimary[slot];
                VisualElement card = UiKit.Row("crew-card");
                card.style.backgroundImage = UiKit.CrewShade;
                var portrait = new VisualElement(); portrait.AddToClassList("crew-card__portrait");
                portrait.Add(new HudIcon(RoleGlyph(role), new Color(0.92f, 0.88f, 0.76f, 0.95f), 16f) { name = "role" });
                card.Add(portrait);
                VisualElement text = UiKit.Col("fill", "crew-card__text");
                // The for-loop variable is shared by all iterations, so the hire lambda captures
                // this per-iteration copy; without it every button would open the hire dialog for
                // the last seat.
                int slotIndex = slot;
                if (tankman == null)
                {
                    portrait.AddToClassList("crew-card__portrait--empty");
                    text.Add(UiKit.Label("Место свободно", "crew-card__name", "text-error"));
                    text.Add(UiKit.Label(CrewRules.RoleName(role), "crew-card__role"));
                    card.Add(text);
                    card.Add(UiKit.Button("НАБРАТЬ", () => ShowHire(v, slotIndex), "btn--small"));
                }
                else
                {
                    card.Add(UiKit.Label($"{tankman.Level}%", "crew-card__level"));
                    text.Add(UiKit.Label(CrewRules.Rank(tankman.Nation, tankman.Role,
                        tankman.Level, 0) + " " + tankman.LastName, "crew-card__name"));
                    // A tankman trained for another vehicle is marked in red and shows that
                    // vehicle's short name, which prints empty when the catalog has no such
                    // vehicle.
                    bool retrained = tankman.TrainedFor != v.VehicleId;
                    string line = CrewRules.RoleName(role);
                    if (retrained)
                        line += " · обучен: " + Catalog.FindVehicle(tankman.TrainedFor)?.ShortName;
                    text.Add(UiKit.Label(line, retrained ? "text-error" : "crew-card__role"));
                    text.Add(BuildSkillBadges(tankman));
                    card.Add(text);
                    TankmanDto who = tankman;
                    // Clicking anywhere on a filled card opens the tankman view for that tankman
                    // and vehicle.
                    card.RegisterCallback<ClickEvent>(_ => ShowTankman(who, v));
                }
                panel.Add(card);
            }
            return panel;
        }

        /// <summary>Значки навыков: первые буквы слов названия.</summary>
        private static VisualElement BuildSkillBadges(TankmanDto t)
        {
            VisualElement row = UiKit.Row("crew-card__skills");
            foreach (SkillLevelDto s in t.Skills)
            {
                // Skills missing from the Skills table are skipped and get no badge.
                SkillDef? def = Skills.Find(s.Id);
                if (def == null) continue;
                Label badge = UiKit.Label(SkillInitials(def.Name), "skill-badge");
                if (def.Perk) badge.AddToClassList("skill-badge--perk");
                // Any level under 100 counts as still training: the badge gets the training class
                // and is followed by its percentage, e.g. 40 shows "40%".
                bool training = s.Level < 100;
                if (training) badge.AddToClassList("skill-badge--training");
                row.Add(badge);
                if (training) row.Add(UiKit.Label(s.Level + "%", "crew-card__skill-level"));
            }
            // The "+" badge appears only when the tankman is at 100 and every skill is at 100;
            // with no skills at all, All is true, so a tankman at 100 gets "+".
            if (t.Level >= 100 && t.Skills.All(x => x.Level >= 100))
                row.Add(UiKit.Label("+", "skill-badge", "skill-badge--new"));
            return row;
        }

        private static string SkillInitials(string name)
        {
            // Splits on spaces, hyphens and guillemets, dropping empty pieces, then uppercases the
            // first letter of at most two words: "Мастер-оружейник" gives "МО". A name with no
            // words gives an empty string.
            string[] words = name.Split(new[] { ' ', '-', '«', '»' }, System.StringSplitOptions.RemoveEmptyEntries);
            return string.Concat(words.Take(2).Select(w => char.ToUpperInvariant(w[0])));
        }

        /// <summary>
        /// Any role not listed here, including Loader itself, gets the loader glyph.
        /// </summary>
        private static Glyph RoleGlyph(CrewRoles role) => role switch
        {
            CrewRoles.Commander => Glyph.Commander,
            CrewRoles.Gunner => Glyph.Gunner,
            CrewRoles.Driver => Glyph.Driver,
            CrewRoles.RadioOperator => Glyph.RadioOperator,
            _ => Glyph.Loader,
        };
    }

    // ---------------- Показатели машины. ----------------
    public sealed partial class HangarScreen
    {
        /// <summary>Эффективные навыки экипажа машины; пустое место передаётся как null.</summary>
        private CrewSkills LobbyCrew(OwnedVehicleDto v)
        {
            VehicleDef def = VehicleData.FindBase(v.VehicleId);
            // Makes one seat per entry of v.Crew, keeping order; an id with no matching tankman
            // becomes a null seat, which CrewRules.Effective receives together with the base crew
            // layout and the setup.
            IReadOnlyList<CrewSeat?> seats = v.Crew.Select(id =>
            {
                TankmanDto? t = _app.Account.Tankmen.FirstOrDefault(x => x.Id == id);
                return t == null ? (CrewSeat?)null : new CrewSeat(t.Level, t.TrainedFor,
                    t.Skills.Select(x => (x.Id, x.Level)).ToList());
            }).ToList();
            return CrewRules.Effective(v.VehicleId, def.Crew, seats, v.Setup);
        }

        private VisualElement BuildStatsPanel(OwnedVehicleDto v)
        {
            var panel = UiKit.Col("hangar-stats");
            VehicleTree? tree = VehicleTrees.Find(v.VehicleId);
            // The config is built with the lobby crew, so the shown figures come from
            // VehicleConfig with that crew passed in. The panel stays empty if either the config
            // or the tree is missing.
            VehicleDef? config = VehicleConfig.Build(v.VehicleId, v.Setup, LobbyCrew(v));
            if (config == null || tree == null) return panel;
            ChassisItem chassis = tree.Item<ChassisItem>(config.Setup.Chassis);
            TurretItem turret = tree.Item<TurretItem>(config.Setup.Turret);
            // Kilograms are converted to tonnes to match LoadLimitT: 31250 kg prints "31.25". Any
            // mass above the limit is shown in red.
            float mass = VehicleConfig.MassKg(tree, config.Setup) / 1000f;
            // Hull armour comes from the base vehicle data, while turret armour comes from the
            // turret item in the current setup.
            ArmorLayoutDef armor = VehicleData.FindBase(v.VehicleId).Armor;
            void Row(string caption, string value, bool bad = false)
            {
                var row = UiKit.Row("hangar-stats__row");
                row.Add(UiKit.Label(caption, "fill", "hangar-stats__caption"));
                row.Add(UiKit.Label(value, bad ? "text-error" : "hangar-stats__value"));
                panel.Add(row);
            }
            Row("Прочность", $"{config.HpStock}");
            Row("Масса / предельная масса (т)", $"{mass:0.00} / {chassis.LoadLimitT:0.##}", mass > chassis.LoadLimitT);
            Row("Мощность двигателя (л.с.)", $"{config.EnginePowerHp:0}");
            Row("Удельная мощность (л.с./т)", $"{config.SpecificPowerHpT:0.0}");
            Row("Максимальная скорость (км/ч)", $"{config.MaxSpeedForwardKmh:0}");
            Row("Скорость поворота шасси (град/сек)", $"{config.HullTraverseDegS:0}");
            Row("Бронирование корпуса (лоб/борт/корма в мм)",
                $"{armor.UpperFront.Thickness:0}/{armor.Side.Thickness:0}/{armor.Rear.Thickness:0}");
            Row("Бронирование башни (лоб/борт/корма в мм)",
                $"{turret.ArmorFront:0}/{turret.ArmorSide:0}/{turret.ArmorRear:0}");
            // Damage and penetration list one value per shell of the gun, joined by "/", and both
            // rows are left out when the gun has no shells.
            if (config.Gun.Shells.Length > 0)
            {
                Row("Урон (мм)", string.Join("/", config.Gun.Shells.Select(s => $"{s.Damage:0}")));
                Row("Бронепробиваемость (мм)", string.Join("/", config.Gun.Shells.Select(s => $"{s.Pen100:0}")));
            }
            // Shots per minute equal 60 divided by reload seconds, so a 7.5 s reload prints
            // "8.00".
            Row("Скорострельность орудия (выстр/мин)", $"{60f / config.Gun.ReloadS:0.00}");
            Row("Время сведения (с)", $"{config.Gun.AimTimeS:0.00}");
            Row("Разброс на 100 м (м)", $"{config.Gun.Dispersion100:0.00}");
            // Depression is printed with a leading minus and elevation with a plus, e.g.
            // "−8°/+20°".
            Row("Углы вертикальной наводки", $"−{config.GunDepressionDeg:0}°/+{config.GunElevationDeg:0}°");
            Row("Скорость поворота башни (град/сек)", $"{config.TurretTraverseDegS:0}");
            Row("Обзор (м)", $"{config.ViewRangeM:0}");
            Row("Дальность связи (м)", $"{config.RadioRangeM:0}");
            return panel;
        }
    }

    // ---------------- Статус под машиной и слоты. ----------------
    public sealed partial class HangarScreen
    {
        private VisualElement BuildUnderTank(OwnedVehicleDto v)
        {
            VisualElement under = UiKit.Col("hangar-under");
            // The crew counts as full when no seat id is 0; an empty Crew array also counts as
            // full.
            bool crewFull = v.Crew.All(id => id != 0);
            string status;
            bool ready;
            // Status precedence is battle, then repair, then incomplete crew, and only when none
            // apply is the vehicle ready.
            if (v.InBattle) { status = "Машина в бою"; ready = false; }
            else if (v.RepairCost > 0) { status = "Требуется ремонт"; ready = false; }
            else if (!crewFull) { status = "Неполный экипаж"; ready = false; }
            else { status = "К бою готов!"; ready = true; }
            under.Add(UiKit.Label(status, "hangar-under__status",
                ready ? "hangar-under__status--ok" : "hangar-under__status--bad"));

            VisualElement buttons = UiKit.Row("hangar-under__buttons");
            // The repair button exists only while RepairCost is positive and sends a "repair"
            // HangarRequest through Act.
            if (v.RepairCost > 0)
                buttons.Add(UiKit.Button("РЕМОНТ · " + UiKit.FormatNumber(v.RepairCost) + " кр.",
                    () => Act(new HangarRequest { Action = "repair", VehicleId = v.VehicleId }), "btn--icon"));
            var service = UiKit.Button("", () => ShowService(v), "btn--icon");
            service.Add(new HudIcon(Glyph.RepairKit, new Color(1, 1, 1, 0.9f), 18f));
            service.Add(UiKit.Label("ОБСЛУЖИВАНИЕ", "btn__label"));
            buttons.Add(service);
            var paint = UiKit.Button("ВНЕШНИЙ ВИД", () => ShowCamo(v), "btn--icon");
            buttons.Add(paint);
            under.Add(buttons);
            return under;
        }

        private VisualElement BuildSlots(OwnedVehicleDto v)
        {
            var slots = UiKit.Col("hangar-slots");
            // The caption label is replaced on every build, and hover handlers of slots made
            // afterwards write into this new label.
            _slotCaption = UiKit.Label(" ", "hangar-slots__caption");
            slots.Add(_slotCaption);
            VisualElement row = UiKit.Row("hangar-slots__row");
            VehicleTree? tree = VehicleTrees.Find(v.VehicleId);
            // Without a tree, only the caption is returned; the slot row is never attached.
            if (tree == null) return slots;
            // Slots are read from the normalized setup, not from v.Setup directly, and that same
            // setup is passed to the outfit and consumable builders.
            VehicleSetup s = VehicleConfig.Normalize(tree, v.Setup);
            foreach ((ItemType type, string caption, Glyph glyph) in SlotCaptions)
            {
                // Each module slot shows the item tier in Roman numerals as its corner mark and
                // has no counter; an empty module slot shows "—" in its caption.
                ItemDef? item = tree.Item(s.Get(type));
                ItemType t = type;
                row.Add(Slot(glyph,
                    item == null ? "" : UiKit.TierRoman(item.Tier),
                    null,
                    $"{caption}: {item?.Name ?? "—"}", () => ShowModules(v, t),
                    false));
            }
            row.Add(UiKit.Label("", "hangar-slots__gap"));
            AddOutfitSlots(row, v, s);
            GunItem gun = tree.Item<GunItem>(s.Gun);
            row.Add(UiKit.Label("", "hangar-slots__gap"));
            // One slot per gun shell: ammo stock is matched by index, and a missing AmmoStock
            // array or a shorter one gives 0, which Slot styles as a zero count.
            for (int a = 0; a < gun.Shells.Length; a++)
            {
                ShellDef shell = gun.Shells[a];
                int stock = v.AmmoStock != null && a < v.AmmoStock.Length ? v.AmmoStock[a] : 0;
                row.Add(Slot(ShellGlyph(shell.Kind), ShellKindName(shell.Kind), $"{stock}",
                    $"{ShellKindName(shell.Kind)} {shell.Name} · в укладке {stock}",
                    () => ShowService(v), shell.Gold));
            }
            AddConsumableSlots(row, v, s);
            slots.Add(row);
            return slots;
        }

        /// <summary>Слот: глиф или текст, угловая метка и счётчик; при наведении показывает подпись.</summary>
        internal VisualElement Slot(Glyph glyph, string corner, string? count, string caption,
            System.Action onClick, bool gold, string? fallback = null)
        {
            VisualElement slot = new VisualElement();
            slot.AddToClassList("slot");
            if (gold) slot.AddToClassList("slot--gold");
            if (glyph != Glyph.None)
                slot.Add(new HudIcon(glyph, new Color(0.90f, 0.88f, 0.80f, 1f), 0f) { name = "icon" });
            else if (!string.IsNullOrEmpty(fallback))
                slot.Add(UiKit.Label(fallback, "slot__text"));
            else
                slot.AddToClassList("slot--empty");
            if (!string.IsNullOrEmpty(corner)) slot.Add(UiKit.Label(corner, "slot__corner"));
            if (!string.IsNullOrEmpty(count))
                slot.Add(UiKit.Label(count, "slot__count", count == "0" ? "slot__count--zero" : "slot__count--some"));
            slot.RegisterCallback<PointerEnterEvent>(_ => { if (_slotCaption != null) _slotCaption.text = caption; });
            slot.RegisterCallback<PointerLeaveEvent>(_ => { if (_slotCaption != null) _slotCaption.text = " "; });
            slot.RegisterCallback<ClickEvent>(_ => onClick());
            return slot;
        }

        /// <summary>
        /// Any kind not listed, including ArmorPiercing, gets the AP glyph.
        /// </summary>
        private static Glyph ShellGlyph(ShellKind kind) => kind switch
        {
            ShellKind.APCR => Glyph.ShellApcr,
            ShellKind.HeatFs => Glyph.ShellHeat,
            ShellKind.HighExplosive => Glyph.ShellHe,
            _ => Glyph.ShellAp,
        };

        /// <summary>
        /// Kinds outside the four listed print "?".
        /// </summary>
        public static string ShellKindName(ShellKind kind) => kind switch
        {
            ShellKind.ArmorPiercing => "ББ",
            ShellKind.APCR => "БП",
            ShellKind.HeatFs => "КС",
            ShellKind.HighExplosive => "ОФ",
            _ => "?",
        };
    }

    // ---------------- Лента-карусель техники. ----------------
    public sealed partial class HangarScreen
    {
        private VisualElement BuildCarouselStrip()
        {
            VisualElement strip = UiKit.Row("hangar-carousel");
            VisualElement filters = UiKit.Col("hangar-carousel__filters");
            // The nation button cycles all nations, then USSR, then Germany, then back to all, and
            // rebuilds the screen; any non-null nation other than USSR is labelled as Germany.
            filters.Add(UiKit.Button(_filterNation == Nation.Ussr
                    ? "СССР" : _filterNation != null ? "ГЕРМАНИЯ" : "ВСЕ НАЦИИ",
                () => { _filterNation = _filterNation == null ? Nation.Ussr
                        : _filterNation == Nation.Ussr ? Nation.Germany : null; Rebuild(); },
                "btn--filter"));
            // The class button cycles all classes, then Lt, Mt and Ht, then back to all; any other
            // stored class also resets to all.
            filters.Add(UiKit.Button(_filterClass == null ? "ВСЕ КЛАССЫ" : UiKit.ClassBadge(_filterClass.Value),
                () => { _filterClass = _filterClass == null ? VehicleClass.Lt
                        : _filterClass == VehicleClass.Lt ? VehicleClass.Mt
                        : _filterClass == VehicleClass.Mt ? VehicleClass.Ht : null; Rebuild(); },
                "btn--filter"));
            strip.Add(filters);
            ScrollView row = BuildCarousel();
            // The arrows move the carousel's horizontal scroll offset by 498 in either direction;
            // both lambdas capture the same ScrollView.
            strip.Add(UiKit.Button("‹", () => row.scrollOffset -=
                new Vector2(498f, 0f), "carousel-arrow"));
            strip.Add(row);
            strip.Add(UiKit.Button("›", () => row.scrollOffset +=
                new Vector2(498f, 0f), "carousel-arrow"));
            return strip;
        }
    }
}
