/*
 * Builds a modal results screen from a BattleResultDto. It finds the local player's entry by
 * account id and uses that entry's team to decide the headline, the reason text and which list
 * counts as allies. The personal stats and economy sections appear only when that entry exists.
 * The element returned is the backdrop with the window inside it, and the close button only calls
 * the supplied onClose callback.
 */
namespace TankBattles.Client.UI;

using System.Linq;
using TankBattles.Shared.Content;
using TankBattles.Shared.Protocol;
using UnityEngine.UIElements;

/// <summary>Окно итогов боя: результат, личные цифры, два списка команд, экономика.</summary>
public static class BattleResultsWindow
{
    public static VisualElement Build(BattleResultDto result, long myAccountId, System.Action onClose)
    {
        var backdrop = UiKit.Col("modal-backdrop");
        // With PickingMode.Position the backdrop receives pointer events itself, so clicks over it
        // do not reach the elements beneath.
        backdrop.pickingMode = PickingMode.Position;

        var me = result.Players?.FirstOrDefault(p => p.AccountId == myAccountId);
        // If the account has no entry in Players, team 1 is used for all team comparisons.
        int myTeam = me?.Team ?? 1;
        // An aborted battle takes precedence over any winner. WinnerTeam 0 means a draw, so
        // WinnerTeam 2 with myTeam 2 gives "Победа!".
        string headline = result.Reason == "aborted" ? "Бой прерван"
            : result.WinnerTeam == 0 ? "Ничья"
            : result.WinnerTeam == myTeam ? "Победа!" : "Поражение";

        var window = UiKit.Window(
            $"Итоги боя · {UiKit.MapName(result.MapId)} · {BattleModes.Name(result.Mode)}", out var content);
        window.style.width = 900;
        window.style.maxHeight = Length.Percent(90);

        // Результат боя.
        var head = UiKit.Row();
        var big = UiKit.Label(headline.ToUpperInvariant(), "battle-big");
        big.style.fontSize = 36;
        head.Add(big);
        head.Add(UiKit.Spacer());
        int dur = result.DurationSec;
        // Duration is shown as minutes and zero-padded seconds, so 125 seconds becomes "2:05".
        head.Add(UiKit.Label($"{ReasonText(result, myTeam)}  ·  {dur / 60}:{dur % 60:00}", "text-2"));
        content.Add(head);

        if (me != null)
        {
            // Личный итог.
            var personal = UiKit.Row("results-personal");
            personal.Add(Stat("Машина", UiKit.VehicleTitle(me.VehicleId)));
            personal.Add(Stat("Урон", UiKit.FormatNumber(me.DamageDealt)));
            personal.Add(Stat("Уничтожено", me.Kills.ToString()));
            personal.Add(Stat("Состояние", me.Survived ? "уцелела" : "уничтожена"));
            // The ×2 marker is only a label; XpEarned is shown exactly as the server sent it.
            personal.Add(Stat("Опыт", UiKit.FormatNumber(me.XpEarned) + (me.FirstWin ? "  (×2)" : "")));
            personal.Add(Stat("Кредиты", UiKit.FormatNumber(me.CreditsEarned)));
            content.Add(personal);

            content.Add(Economy(me));
        }

        // Два списка: союзники слева, противники справа.
        var teams = UiKit.Row();
        teams.style.alignItems = Align.FlexStart;
        teams.style.marginTop = 10;
        // The player's own team is listed first and the other of teams 1 and 2 second. Players
        // with any other team number are not listed.
        foreach (int teamBlock in new[] { myTeam, myTeam == 1 ? 2 : 1 })
        {
            var list = UiKit.Col("team", "list");
            // The "--1" header style marks the allied list whatever its actual team number is.
            var header = UiKit.Row("team__header", teamBlock == myTeam ? "team__header--1" : "team__header--2");
            header.Add(UiKit.Label(teamBlock == myTeam ? "СОЮЗНИКИ" : "ПРОТИВНИКИ", "caps-title"));
            header.Add(UiKit.Spacer());
            header.Add(UiKit.Label("УРОН   УНИЧТ.", "text-dim"));
            list.Add(header);
            // OrderByDescending is a stable sort, so players with equal damage keep the order the
            // server sent.
            foreach (var p in (result.Players ?? new System.Collections.Generic.List<BattlePlayerResultDto>())
                     .Where(p => p.Team == teamBlock).OrderByDescending(p => p.DamageDealt))
            {
                var row = UiKit.Row("list-row");
                if (p.AccountId == myAccountId) row.AddToClassList("list-row--me");
                var vehicle = Catalog.FindVehicle(p.VehicleId);
                // An unknown vehicle id gives an empty tier cell here and an empty short name
                // below.
                row.Add(UiKit.Label(vehicle == null ? "" : UiKit.TierRoman(vehicle.Tier), "tier"));
                // A missing nickname falls back to the account id, e.g. "#42".
                var name = UiKit.Label(p.Nickname ?? $"#{p.AccountId}");
                name.style.flexGrow = 1;
                if (!p.Survived) name.AddToClassList("text-dim");
                row.Add(name);
                row.Add(UiKit.Label(vehicle?.ShortName ?? "", "text-2"));
                var dmg = UiKit.Label(p.DamageDealt.ToString(), "results-num");
                row.Add(dmg);
                row.Add(UiKit.Label(p.Kills.ToString(), "results-num"));
                list.Add(row);
            }
            teams.Add(list);
        }
        content.Add(teams);

        var ok = UiKit.Button("ЗАКРЫТЬ", onClose, "btn--selected");
        ok.style.marginTop = 14;
        ok.style.alignSelf = Align.FlexEnd;
        content.Add(ok);

        backdrop.Add(window);
        return backdrop;
    }

    /// <summary>
    /// Builds two side-by-side lists: credit and XP entries with deductions and totals, then combat
    /// efficiency figures.
    /// </summary>
    private static VisualElement Economy(BattlePlayerResultDto me)
    {
        var economy = UiKit.Row();
        economy.style.alignItems = Align.FlexStart;
        economy.style.marginTop = 8;

        var lines = UiKit.Col("list", "results-lines");
        var lineHeader = UiKit.Row("list-header");
        lineHeader.Add(UiKit.Label("НАЧИСЛЕНИЯ", "fill"));
        lineHeader.Add(UiKit.Label("ОПЫТ", "results-num"));
        lineHeader.Add(UiKit.Label("КРЕДИТЫ", "results-num-wide"));
        lines.Add(lineHeader);
        void LineRow(string what, string xp, string credits, string cls = null)
        {
            var row = UiKit.Row("list-row");
            row.Add(UiKit.Label(what, "fill"));
            row.Add(UiKit.Label(xp, "results-num"));
            var c = UiKit.Label(credits, "results-num-wide");
            if (cls != null) c.AddToClassList(cls);
            row.Add(c);
            lines.Add(row);
        }
        // A zero XP or credit value leaves its cell blank instead of showing "0".
        foreach (var line in me.Lines ?? new System.Collections.Generic.List<RewardLineDto>())
            LineRow(line.What, line.Xp == 0 ? "" : UiKit.FormatNumber(line.Xp),
                line.Credits == 0 ? "" : UiKit.FormatNumber(line.Credits));
        if (me.FirstWin) LineRow("Первая победа за день", "×2", "");
        // The totals come from the server's own fields and are not summed from the lines above,
        // because server multipliers apply.
        LineRow("Итого (с множителями сервера)", UiKit.FormatNumber(me.XpEarned),
            UiKit.FormatNumber(me.CreditsEarned), "text-accent");
        LineRow("Свободный опыт", UiKit.FormatNumber(me.FreeXpEarned), "");
        // A zero cost shows "0"; any other cost gets a leading minus sign. For ammo, a gold cost
        // is appended in parentheses, e.g. "−1 200  (−5 зол.)" if FormatNumber groups digits that
        // way.
        LineRow("Ремонт", "", me.RepairCost == 0 ? "0" : "−" + UiKit.FormatNumber(me.RepairCost), "text-error");
        LineRow("Пополнение боекомплекта", "", (me.AmmoCredits == 0 ? "0" : "−" + UiKit.FormatNumber(me.AmmoCredits))
            + (me.AmmoGold > 0 ? $"  (−{me.AmmoGold} зол.)" : ""), "text-error");
        // The equipment row appears only when some credits or gold were spent.
        if (me.ConsumablesCredits > 0 || me.ConsumablesGold > 0)
            LineRow("Пополнение снаряжения", "", (me.ConsumablesCredits == 0 ? "0" : "−" + UiKit.FormatNumber(me.ConsumablesCredits))
                + (me.ConsumablesGold > 0 ? $"  (−{me.ConsumablesGold} зол.)" : ""), "text-error");
        // The net figure is green when zero or positive and red when negative.
        LineRow("Итог по кредитам", "", UiKit.FormatNumber(me.NetCredits),
            me.NetCredits >= 0 ? "text-ok" : "text-error");
        economy.Add(lines);

        var eff = UiKit.Col("list", "results-eff");
        var effHeader = UiKit.Row("list-header");
        effHeader.Add(UiKit.Label("ЭФФЕКТИВНОСТЬ", "fill"));
        eff.Add(effHeader);
        void EffRow(string what, string value)
        {
            var row = UiKit.Row("list-row");
            row.Add(UiKit.Label(what, "fill"));
            row.Add(UiKit.Label(value, "results-num-wide"));
            eff.Add(row);
        }
        EffRow("Выстрелы / попадания / пробития", $"{me.Shots} / {me.Hits} / {me.Penetrations}");
        EffRow("Нанесённый урон", UiKit.FormatNumber(me.DamageDealt));
        // A null Assist list counts as zero assisted damage.
        EffRow("Урон по вашему засвету", UiKit.FormatNumber((long)(me.Assist?.Sum(a => a.Damage) ?? 0)));
        EffRow("Полученный урон", UiKit.FormatNumber(me.DamageReceived));
        EffRow("Обнаружено", me.Spotted.ToString());
        // This is the number of entries in CritTargets, with null counted as zero.
        EffRow("Критические повреждения", (me.CritTargets?.Count ?? 0).ToString());
        EffRow("Очки захвата / защиты", $"{me.CapturePoints} / {me.DefensePoints}");
        economy.Add(eff);
        return economy;
    }

    private static VisualElement Stat(string caption, string value)
    {
        var cell = UiKit.Col("results-stat");
        cell.Add(UiKit.Label(caption, "field-label"));
        cell.Add(UiKit.Label(value, "results-stat__value"));
        return cell;
    }

    /// <summary>
    /// Maps the end reason to a sentence from the local team's viewpoint. The mode-specific
    /// "captured" and "timeout" arms must come before the general ones, because the first matching
    /// arm wins. For example, "captured" in "assault" mode with another team winning gives "оборона
    /// прорвана, база захвачена". An unrecognised reason is shown as it is, and a null reason shows
    /// as an empty string.
    /// </summary>
    private static string ReasonText(BattleResultDto r, int myTeam) => r.Reason switch
    {
        "destroyed" => r.WinnerTeam == myTeam ? "вся техника противника уничтожена"
            : r.WinnerTeam != 0 ? "вся наша техника уничтожена" : "уничтожены все",
        "captured" when r.Mode == "encounter" =>
            r.WinnerTeam == myTeam ? "нейтральная база захвачена нами" : "нейтральную базу захватил противник",
        "captured" when r.Mode == "assault" =>
            r.WinnerTeam == myTeam ? "база обороны захвачена" : "оборона прорвана, база захвачена",
        "captured" =>
            r.WinnerTeam == myTeam ? "база противника захвачена"
            : r.WinnerTeam == 0 ? "обе базы захвачены" : "наша база захвачена",
        "timeout" when r.Mode == "assault" =>
            r.WinnerTeam == myTeam ? "время истекло — база удержана" : "время истекло — атака не удалась",
        "timeout" => "время боя истекло",
        "aborted" => "бой прерван",
        _ => r.Reason ?? ""
    };
}
