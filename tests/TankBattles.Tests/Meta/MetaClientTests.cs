/*
 * Drives the game's MetaClient against the meta server running in this process on loopback,
 * covering registration, hangar actions, lobby rooms and a full battle from launch to result. Each
 * test starts its own server and disposes it at the end. TestPlayer wraps one client and its
 * main-thread queue, and its Wait reads lobby events in arrival order, removing the matched one
 * and everything before it. The battle test then acts as the battle server through
 * MetaInternalClient. It uses the id, meta URL and secret that the server hands to its
 * LaunchBattle hook to fetch the roster, report readiness and post a result, then checks that the
 * player's account changed accordingly.
 */
using TankBattles.Core;
using TankBattles.Server;
using TankBattles.Shared.Content;
using TankBattles.Shared.Economy;
using TankBattles.Shared.Protocol;
using Xunit;

namespace TankBattles.Tests.Meta;

/// <summary>The game's MetaClient and MetaInternalClient against the meta-server stand-in.</summary>
public sealed class MetaClientTests
{
    [Fact]
    public async Task RegisterLoginResumeAndLogout()
    {
        await using var server = await MetaTestServer.Start();
        using var p = new TestPlayer(server.Url);

        // A two-letter nickname is refused with a coded MetaException before any account is
        // created, so the later registration of "Tanker_1" is the first one that succeeds.
        var refused = await Assert.ThrowsAsync<MetaException>(() => p.Meta.Register("no", "secret1"));
        Assert.Equal("invalid_nickname", refused.Code);

        var reg = await p.Meta.Register("Tanker_1", "secret1");
        // A new account holds exactly the catalog's starter vehicles, in catalog order, and no
        // crew entry of any of them is 0.
        Assert.Equal(Catalog.StarterVehicles, reg.Account.Vehicles.Select(v => v.VehicleId));
        Assert.All(reg.Account.Vehicles, v => Assert.DoesNotContain(0L, v.Crew));
        // "tanker_1" differs from the registered "Tanker_1" only in letter case, so the uniqueness
        // check on nicknames ignores case.
        Assert.Equal("nickname_taken", (await Assert.ThrowsAsync<MetaException>(() => p.Meta.Register("tanker_1", "secret1"))).Code);
        Assert.Equal("invalid_credentials", (await Assert.ThrowsAsync<MetaException>(() => p.Meta.Login("Tanker_1", "wrong12"))).Code);

        var login = await p.Meta.Login("Tanker_1", "secret1");
        Assert.Equal(reg.Account.Id, login.Account.Id);
        // Resume takes only the token from Login and yields the same account, with no nickname or
        // password.
        Assert.Equal(reg.Account.Id, (await p.Meta.Resume(login.Token)).Id);

        // After Logout the same token no longer resumes; Resume then fails with unauthorized.
        await p.Meta.Logout();
        Assert.Equal("unauthorized", (await Assert.ThrowsAsync<MetaException>(() => p.Meta.Resume(login.Token))).Code);
    }

    [Fact]
    public async Task ResearchSpendsXpAndInstallBuysWithCredits()
    {
        // The options hook puts "Boss" among the admins, which is what lets this account call
        // AdminGrant below.
        await using var server = await MetaTestServer.Start(o => o.Admins.Add("Boss"));
        using var p = new TestPlayer(server.Url);
        var start = (await p.Meta.Register("Boss", "secret1")).Account;
        var tree = VehicleTrees.Find("ussr:ms1");
        var radio = tree.Item("ussr:radio:71_tk_1");

        var none = await Assert.ThrowsAsync<MetaException>(() => p.Meta.Hangar(
            new HangarRequest { Action = "researchItem", VehicleId = tree.VehicleId, ItemId = radio.Id }));
        Assert.Equal("not_enough_xp", none.Code);

        // The grant is 5 more free XP than the radio costs, so after research the balance is
        // radio.Xp + 5 − radio.Xp = 5. This shows research takes exactly the item's Xp from free
        // XP.
        await p.Meta.AdminGrant(new { freeXp = radio.Xp + 5 });
        var researched = (await p.Meta.Hangar(new HangarRequest { Action = "researchItem", VehicleId = tree.VehicleId, ItemId = radio.Id })).Account;
        Assert.Equal(5, researched.FreeXp);
        Assert.Contains(radio.Id, researched.Researched);

        // A researched item is not owned: installing it without Buy fails because no copy sits in
        // the depot.
        var notInDepot = await Assert.ThrowsAsync<MetaException>(() => p.Meta.Hangar(
            new HangarRequest { Action = "installItem", VehicleId = tree.VehicleId, ItemId = radio.Id }));
        Assert.Equal("not_in_depot", notInDepot.Code);

        // With Buy set, the item is bought and installed in one call, and credits drop by exactly
        // radio.Price.
        var installed = (await p.Meta.Hangar(new HangarRequest { Action = "installItem", VehicleId = tree.VehicleId, ItemId = radio.Id, Buy = true })).Account;
        Assert.Equal(start.Credits - radio.Price, installed.Credits);
        Assert.Equal(radio.Id, installed.Vehicles.First(v => v.VehicleId == tree.VehicleId).Setup.Radio);
        Assert.Empty(installed.Depot);   // the replaced stock radio is not stored
    }

    [Fact]
    public async Task RoomCreatedJoinedAndChattedByTwoClients()
    {
        await using var server = await MetaTestServer.Start();
        using var a = new TestPlayer(server.Url);
        using var b = new TestPlayer(server.Url);
        await a.Meta.Register("Alpha", "secret1");
        await b.Meta.Register("Bravo", "secret1");
        await a.Meta.ConnectLobby();
        await b.Meta.ConnectLobby();
        // Both clients must have their lobby connections open before the room exists, so b can see
        // it in a room list. The welcome event reports lobby protocol version 2.
        Assert.Equal(2, (await a.Wait<WelcomeEvent>("welcome")).ProtocolVersion);

        a.Meta.SendLobby("createRoom", new CreateRoomRequest { Name = "Тест", MapId = Catalog.Maps[0].Id, TeamSize = 2, Password = "pw" });
        var created = await a.Wait<RoomDto>("room");
        Assert.Equal(RoomState.Waiting, created.State);
        // b waits for a roomList that contains this room flagged as password-protected; lists
        // without it are skipped.
        await b.Wait<RoomListEvent>("roomList", l => l.Rooms.Any(r => r.Id == created.Id && r.HasPassword));

        b.Meta.SendLobby("joinRoom", new JoinRoomRequest { RoomId = created.Id, Password = "bad" });
        // The wrong password is answered with an error event on b's own connection.
        Assert.Equal("wrong_password", (await b.Wait<ErrorResponse>("error")).Code);
        b.Meta.SendLobby("joinRoom", new JoinRoomRequest { RoomId = created.Id, Password = "pw" });
        // The creator's room updates include the joiner, and teams come out as 1 and 2 in join
        // order.
        var joined = await a.Wait<RoomDto>("room", r => r.Members.Count == 2);
        Assert.Equal(new[] { 1, 2 }, joined.Members.Select(m => m.Team));

        // The leading and trailing spaces are trimmed on delivery. The event carries the sender's
        // nickname and a room channel formed as "room:" plus the room id.
        b.Meta.SendLobby("chat", new ChatRequest { Text = "  привет  " });
        var chat = await a.Wait<ChatEvent>("chat");
        Assert.Equal(("Bravo", "привет", "room:" + created.Id), (chat.Nickname, chat.Text, chat.RoomId));
    }

    [Fact]
    public async Task BattleRosterFetchedAndResultReported()
    {
        // The launch hook only records its arguments, so no battle process starts. TrySetResult
        // keeps a repeated call from throwing.
        var launched = new TaskCompletionSource<(string Id, string Meta, string Secret)>();
        await using var server = await MetaTestServer.Start(o => o.LaunchBattle = (id, meta, secret) => launched.TrySetResult((id, meta, secret)));
        using var a = new TestPlayer(server.Url);
        using var b = new TestPlayer(server.Url);
        var before = (await a.Meta.Register("Alpha", "secret1")).Account;
        await b.Meta.Register("Bravo", "secret1");
        await a.Meta.ConnectLobby();
        await b.Meta.ConnectLobby();

        // Two humans in a team-size-2 room with Bots set give a four-player roster, as asserted
        // below, so bots fill the two remaining places.
        a.Meta.SendLobby("createRoom", new CreateRoomRequest { Name = "Бой", MapId = Catalog.Maps[0].Id, TeamSize = 2, Bots = true });
        var room = await a.Wait<RoomDto>("room");
        b.Meta.SendLobby("joinRoom", new JoinRoomRequest { RoomId = room.Id });
        await a.Wait<RoomDto>("room", r => r.Members.Count == 2);
        a.Meta.SendLobby("startBattle");
        // Starting while b is not ready fails with not_ready. The wait below shows that the
        // owner's own ready flag is not required.
        Assert.Equal("not_ready", (await a.Wait<ErrorResponse>("error")).Code);
        b.Meta.SendLobby("setReady", new SetReadyRequest { Ready = true });
        await a.Wait<RoomDto>("room", r => r.Members.All(m => m.Ready || m.AccountId == r.OwnerId));
        a.Meta.SendLobby("startBattle");
        await a.Wait<BattleStartingEvent>("battleStarting");

        // The test fails if the server has not launched the battle within 10 seconds.
        var launch = await launched.Task.WaitAsync(TimeSpan.FromSeconds(10));
        // Battle-server calls carry the battle id and the secret from the launch, as a real battle
        // server would send them.
        using var meta = new MetaInternalClient(launch.Meta, launch.Id, launch.Secret);
        var roster = await meta.GetRoster();
        Assert.Equal(4, roster.Players.Count);
        Assert.Equal(4, roster.Players.Select(p => p.AccountId).Distinct().Count());
        // Bots get negative account ids, and every id in the roster is distinct.
        Assert.All(roster.Players.Where(p => p.Bot), p => Assert.True(p.AccountId < 0));
        var alpha = roster.Players.Single(p => p.AccountId == before.Id);
        Assert.NotNull(alpha.Crew);

        // While the battle is pending, Alpha's vehicle is locked against hangar actions such as
        // repair.
        var inBattle = await Assert.ThrowsAsync<MetaException>(() => a.Meta.Hangar(new HangarRequest { Action = "repair", VehicleId = alpha.VehicleId }));
        Assert.Equal("vehicle_in_battle", inBattle.Code);

        // Reporting the UDP port makes the server send each player a battleAssignment with host,
        // port and that player's own join token from the roster.
        await meta.ReportReady(40123);
        var assignment = await a.Wait<BattleAssignmentDto>("battleAssignment");
        Assert.Equal((launch.Id, "127.0.0.1", 40123, alpha.JoinToken), (assignment.BattleId, assignment.Host, assignment.Port, assignment.JoinToken));

        var enemy = roster.Players.First(p => p.Team == 2);
        // Team 1 wins. Only Alpha fires, with five shots in the first ShotsFired entry, and deals
        // 100 damage to one team-2 player, who is also listed as killed.
        await meta.ReportResult(new BattleResultDto
        {
            BattleId = launch.Id, WinnerTeam = 1, Reason = "destroyed", DurationSec = 300,
            Players = roster.Players.Select(p => new BattlePlayerResultDto
            {
                AccountId = p.AccountId, Survived = p.Team == 1, MaxHp = 100, HpLeft = p.Team == 1 ? 60 : 0,
                ShotsFired = p == alpha ? new[] { 5, 0, 0 } : null,
                Damage = p == alpha ? new List<DamageEntryDto> { new DamageEntryDto { TargetAccountId = enemy.AccountId, Damage = 100 } } : new(),
                KilledTargets = p == alpha ? new List<long> { enemy.AccountId } : new(),
            }).ToList(),
        });
        var finished = await a.Wait<BattleFinishedEvent>("battleFinished");
        var mine = finished.Result.Players.Single(p => p.AccountId == before.Id);
        Assert.Equal((room.MapId, "Alpha", alpha.VehicleId), (finished.Result.MapId, mine.Nickname, mine.VehicleId));
        // The first win is flagged. AmmoCredits is positive because Alpha fired shots.
        Assert.True(mine.FirstWin && mine.XpEarned > 0 && mine.AmmoCredits > 0);

        // The updated account arrives on the lobby connection after the battleFinished event.
        var after = await a.Wait<AccountDto>("account");
        var vehicle = after.Vehicles.Single(v => v.VehicleId == alpha.VehicleId);
        // Credits change by exactly NetCredits from the result, so every charge and reward is
        // already netted into that one figure.
        Assert.Equal(before.Credits + mine.NetCredits, after.Credits);
        // After one battle and one win, the vehicle is released from battle, and the first-win
        // bonus is no longer available.
        Assert.Equal((mine.XpEarned, 1, 1, false, false), (vehicle.Xp, vehicle.Battles, vehicle.Wins, vehicle.InBattle, vehicle.FirstWinAvailable));
        // The vehicle's ammo stock afterwards equals the loadout the roster carried into battle.
        Assert.Equal(alpha.Setup.Ammo, vehicle.AmmoStock);
        Assert.Equal(mine.FreeXpEarned, after.FreeXp);
        // A second result for the same battle id makes the internal client throw
        // HttpRequestException.
        await Assert.ThrowsAsync<HttpRequestException>(() => meta.ReportResult(new BattleResultDto { BattleId = launch.Id }));
    }
}
