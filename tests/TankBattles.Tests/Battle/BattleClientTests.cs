using TankBattles.Client.Battle;
using TankBattles.Shared.Battle;
using TankBattles.Shared.Combat;
using TankBattles.Tests.Client;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;
using UnityStandIn;
using Xunit;

namespace TankBattles.Tests.Battle;

/// <summary>The battle jobs, through GameApp: a room with bots, the battle the meta stand-in launches, the battle screen.</summary>
[Collection(ClientCollection.Name)]
public sealed class BattleClientTests : IClassFixture<BattleMeta>
{
    private readonly BattleMeta _meta;

    public BattleClientTests(BattleMeta meta) => _meta = meta;

    private static List<string> Column(GameClient c, string team) =>
        c.Root.Query<VisualElement>(className: "loading__team--" + team).ToList()
            .SelectMany(col => col.Query<Label>(className: "loading__nick").ToList()).Select(l => l.text).ToList();

    [Fact]
    public void LoadingScreen_ListsBothTeams()
    {
        using var run = new BattleRun(_meta, teamSize: 2);
        var roster = run.Battle.Roster.Players;
        int myTeam = roster.First(p => p.AccountId == run.Me.Id).Team;
        var ours = roster.Where(p => p.Team == myTeam).Select(p => p.Nickname).OrderBy(n => n).ToList();
        var theirs = roster.Where(p => p.Team != myTeam).Select(p => p.Nickname).OrderBy(n => n).ToList();

        run.Run(() => Column(run.Client, "ours").Count == 2 && Column(run.Client, "enemy").Count == 2, "both teams listed");
        Assert.True(GameClient.Shown(run.Client.Root.Query<VisualElement>(className: "loading").First()));
        Assert.Equal(ours, Column(run.Client, "ours").OrderBy(n => n));
        Assert.Equal(theirs, Column(run.Client, "enemy").OrderBy(n => n));
    }

    [Fact]
    public void Driving_MovesTheOwnTank()
    {
        using var run = new BattleRun(_meta);
        run.UntilPlaying();
        var server = run.Battle.Slot(run.OwnSlot).Vehicle;
        var start = server.State.Position;

        InputInjection.Press(Key.W);
        run.Run(() => Vector3.Distance(server.State.Position, start) > 10f, "tank driven 10 m", 30);
        InputInjection.Release(Key.W);
        Assert.Equal(CruiseMode.Off, run.World.Cruise.Mode);

        // cruise control: R twice in a row is full speed ahead, F stops it
        InputInjection.Tap(Key.R);
        run.Run(() => run.World.Cruise.Mode == CruiseMode.Slow, "cruise ¼");
        InputInjection.Tap(Key.R);
        run.Run(() => run.World.Cruise.Mode == CruiseMode.Full, "cruise full");
        Assert.True(run.Client.All<VisualElement>("dmg__chevron--on").Count == 3);
        var cruising = server.State.Position;
        run.Run(() => Vector3.Distance(server.State.Position, cruising) > 10f, "driven on cruise", 30);

        var world = run.World;
        Assert.True(world.SpeedKmh > 5f, $"speed {world.SpeedKmh} km/h");
        // the prediction keeps up with the server's own tank
        Assert.True(Vector3.Distance(world.OwnRenderState.Position, server.State.Position) < 3f);
        Assert.True(world.LastServerTick > 0 && world.HasOwnCombat);
    }

    [Fact]
    public void FiringAtABot_ReportsAHitAndDamage()
    {
        using var run = new BattleRun(_meta);
        run.UntilPlaying();
        var target = run.PinEnemyAhead(35f);
        byte enemy = run.Enemy;
        var state = run.Battle.Slot(enemy).State;
        float hpBefore = state.Hp;
        ClientBattleWorld.DevLookAt = target + Vector3.up * 1.2f;

        InputInjection.PressMouse(0);
        run.Run(() => run.World.Popups.Any(p => p.Slot == enemy), "damage popup over the bot", 60);
        InputInjection.ReleaseMouse(0);
        // under load a second shell may land before the first popup arrives: wait until every hit is shown
        var popups = run.World.Popups.Where(p => p.Slot == enemy);
        run.Run(() => state.OnFire || hpBefore - state.Hp <= popups.Sum(p => p.Amount) + popups.Count(), "popups of every hit", 60);

        var popup = popups.First();
        // the server's hull points fell by the amounts shown (and by a fire's ticks since, if a shot set it alight)
        Assert.InRange(hpBefore - state.Hp, popups.Sum(p => p.Amount) - popups.Count(), state.OnFire ? hpBefore : popups.Sum(p => p.Amount) + popups.Count());
        Assert.Contains(run.World.Messages, m => m.Tone == ClientBattleWorld.HudTone.Good && m.Text.Contains($"−{popup.Amount}"));
        Assert.Contains(run.World.ShotLog, e => e.Text.Contains("пробитие"));
    }

    [Fact]
    public void ChatAndQuickCommand_ReachTheTeam()
    {
        using var run = new BattleRun(_meta, teamSize: 2);
        run.UntilPlaying();
        var c = run.Client;

        InputInjection.Tap(Key.Enter);
        run.Run(() => c.All<TextField>("battle-chat__field").Any(), "chat input open");
        c.Type(c.All<TextField>("battle-chat__field").First(), "за мной");
        InputInjection.Tap(Key.Enter);
        run.Run(() => c.All<Label>("battle-chat__text").Any(l => l.text == "за мной"), "own line back from the server");
        Assert.Contains(run.Battle.Log, l => l.Contains($"{run.Me.Nickname}: за мной"));
        Assert.Empty(c.All<TextField>("battle-chat__field"));

        InputInjection.Tap(Key.F2);
        string command = BattleChat.CommandText(BattleChat.FunctionKeys[0]);
        run.Run(() => c.Root.Query<VisualElement>(className: "battle-chat__line--command").ToList()
            .Any(line => line.Query<Label>(className: "battle-chat__text").ToList().Any(l => l.text == command)), "quick command line");
    }

    [Fact]
    public void MinimapAndMarkers_ShowSpottedEnemies()
    {
        using var run = new BattleRun(_meta);
        run.UntilPlaying();
        run.PinEnemyAhead(60f);
        var c = run.Client;
        ushort maxHp = run.World.Players[run.Enemy].MaxHp;

        run.Run(() => c.All<VisualElement>("minimap__vehicle--enemy").Any(m => m.style.display.value == DisplayStyle.Flex)
                      && c.All<VisualElement>("vehicle-marker--enemy").Any(), "enemy on the minimap and marked");
        var hp = c.All<VisualElement>("vehicle-marker--enemy").First().Query<Label>(className: "vehicle-marker__hp").First();
        Assert.Equal($"{maxHp} / {maxHp}", hp.text);
        Assert.True(maxHp > 0);
        Assert.True(run.World.TryGetRemote(run.Enemy, out var pos, out _, out _));
        Assert.True(Vector3.Distance(pos, run.Battle.Slot(run.Enemy).Vehicle.State.Position) < 3f);
    }

    [Fact]
    public void Leaving_ReturnsToTheHangar_AndRejoinReturnsToTheBattle()
    {
        using var run = new BattleRun(_meta);
        run.UntilPlaying();
        var c = run.Client;
        double played = Time.realtimeSinceStartup + 8;
        run.Run(() => Time.realtimeSinceStartup > played, "8 s of the battle");

        InputInjection.Tap(Key.Escape);
        run.Run(() => c.Button("ПОКИНУТЬ БОЙ") != null, "menu");
        c.Click("ПОКИНУТЬ БОЙ");
        c.Click("ПОКИНУТЬ");
        run.Run(() => c.InHangar, "hangar");
        Assert.False(c.App.InBattle);
        Assert.Null(c.App.Battle);
        Assert.True(c.App.HasAssignment); // the battle goes on: it can be rejoined

        c.Click(c.ButtonStarting("КОМНАТЫ"));
        c.Click("ВЕРНУТЬСЯ В БОЙ");
        run.Run(() => c.App.InBattle && run.World is { Ready: true }, "back in the battle");
        Assert.Equal(run.Battle.Roster.Players.First(p => p.AccountId == run.Me.Id).Nickname, run.World.Name(run.OwnSlot));
        // the rejoined tank drives: its commands go on from what the server has processed
        var server = run.Battle.Slot(run.OwnSlot).Vehicle;
        var start = server.State.Position;
        InputInjection.Press(Key.W);
        run.Run(() => Vector3.Distance(server.State.Position, start) > 3f, "driven after the rejoin", 4);
        InputInjection.Release(Key.W);
    }

    [Fact]
    public void ResultsWindow_ShowsTheBattlesResult()
    {
        using var run = new BattleRun(_meta, durationSec: 3);
        var c = run.Client;
        run.Run(() => run.Battle.Session.Phase == BattlePhase.Finished, "battle over");
        run.Run(() => c.InHangar && c.HasTextStarting("Итоги боя"), "results over the hangar");
        Assert.Equal("timeout", run.Battle.Session.Result.Reason);
        Assert.True(c.HasText("НИЧЬЯ"));
        Assert.False(c.App.HasAssignment);
    }

    [Fact]
    public void AfterDeath_TheCameraFollowsALivingAlly()
    {
        using var run = new BattleRun(_meta, teamSize: 2);
        run.UntilPlaying();
        var c = run.Client;
        var own = run.Battle.Slot(run.OwnSlot);
        var ally = run.Battle.Session.Combatants.First(x => x.Team == own.Team && x != own);

        own.State.ApplyDirectDamage(100000f, DestroyReason.Fire);
        run.Run(() => run.World.Spectating, "spectating");
        Assert.Equal(ally.Slot, run.World.SpectatedSlot);
        run.Run(() => c.All<Label>("spectate-label").Any(l => l.text.StartsWith("НАБЛЮДЕНИЕ: " + run.World.Name(ally.Slot))), "spectate label");
        Assert.Contains(c.All<Label>("kill-feed__line--me-killed"), l => l.text == $"{run.Me.Nickname}: сгорел");
        Assert.False(GameClient.Shown(c.Root.Query<VisualElement>(className: "ammo-bar").First()));
        Assert.Equal(255, run.World.TargetSlot);
    }
}
