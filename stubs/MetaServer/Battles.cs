// Stand-in for the meta server (not part of this project): battle start (roster, the battle server
// as the project's host program with -battleId/-meta/-secret), the internal endpoints of
// MetaInternalClient, result completion with the Shared economy rules, and timeouts.
using System.Diagnostics;
using TankBattles.Shared.Combat;
using TankBattles.Shared.Content;
using TankBattles.Shared.Economy;
using TankBattles.Shared.Protocol;

namespace TankBattles.MetaServer;

internal enum BattleStage { Spawned, Ready, Done }

internal sealed class Battle
{
    public string Id, Secret;
    public Room Room;
    public BattleRosterDto Roster;
    public BattleStage Stage;
    public int Port;
    public Process Process;
    public CancellationTokenSource Timer = new();

    public BattleAssignmentDto Assignment(long accountId) => new BattleAssignmentDto
    {
        BattleId = Id, MapId = Roster.MapId, Mode = Roster.Mode, Host = "127.0.0.1", Port = Port,
        JoinToken = Roster.Players.First(p => p.AccountId == accountId).JoinToken,
    };
}

public sealed partial class Meta
{
    /// <summary>Нет `ready` столько секунд после запуска — бой отменяется (карта и сетка ботов строятся долго).</summary>
    public const int ReadyTimeoutSec = 180;

    private readonly Dictionary<string, Battle> _battles = new();

    // ----- Старт -----

    private void StartBattle(Room room)
    {
        foreach (var m in room.Members)
        {
            var a = _accounts[m.AccountId].Dto;
            if (m.AccountId != room.OwnerId && !m.Ready) throw Refuse("not_ready", $"{m.Nickname} не готов");
            var v = a.Vehicles.FirstOrDefault(x => x.VehicleId == m.VehicleId)
                ?? throw Refuse("no_vehicle", $"{m.Nickname}: машина не выбрана");
            if (v.InBattle) throw Refuse("vehicle_in_battle", $"{m.Nickname}: машина уже в бою");
            if (v.Crew.Any(id => id == 0)) throw Refuse("crew_incomplete", $"{m.Nickname}: неполный экипаж");
            if (v.RepairCost > 0) throw Refuse("needs_repair", $"{m.Nickname}: машине нужен ремонт");
        }

        var b = new Battle { Id = NewSecret().Substring(0, 12), Secret = NewSecret(), Room = room };
        b.Roster = BuildRoster(b.Id, room);
        room.Battle = b;
        room.State = RoomState.Starting;
        _battles[b.Id] = b;
        foreach (var m in room.Members)
        {
            _accounts[m.AccountId].Dto.Vehicles.First(x => x.VehicleId == m.VehicleId).InBattle = true;
            Send(m.AccountId, "battleStarting", new BattleStartingEvent { BattleId = b.Id, MapId = room.MapId });
            Send(m.AccountId, "account", _accounts[m.AccountId].Dto);
        }
        Changed(room);
        Launch(b);
        Timeout(b, ReadyTimeoutSec);
    }

    private BattleRosterDto BuildRoster(string battleId, Room room)
    {
        var roster = new BattleRosterDto
        {
            BattleId = battleId, MapId = room.MapId, Mode = room.Mode,
            DurationSec = BattleModes.DurationSec(room.Mode), CountdownSec = 10,
        };
        foreach (var m in room.Members)
        {
            var a = _accounts[m.AccountId].Dto;
            var v = a.Vehicles.First(x => x.VehicleId == m.VehicleId);
            var setup = v.Setup.Clone();
            for (int i = 0; i < setup.Ammo.Length; i++)
                setup.Ammo[i] = Math.Min(setup.Ammo[i], i < v.AmmoStock.Length ? v.AmmoStock[i] : 0);
            var season = Outfit.MapSeason(room.MapId);
            setup.Camo = v.Camos.TryGetValue(season, out var until) && (until == null || until > DateTime.UtcNow) ? season : null;
            // Как HangarScreen.LobbyCrew: места по экипажу машины, пустое — null.
            var seats = v.Crew.Select(id =>
            {
                var t = a.Tankmen.FirstOrDefault(x => x.Id == id);
                return t == null ? (CrewSeat?)null : new CrewSeat(t.Level, t.TrainedFor, t.Skills.Select(x => (x.Id, x.Level)).ToList());
            }).ToList();
            roster.Players.Add(new BattlePlayerDto
            {
                AccountId = m.AccountId, Nickname = m.Nickname, Team = m.Team, VehicleId = v.VehicleId, Setup = setup,
                Crew = CrewRules.Effective(v.VehicleId, VehicleData.FindBase(v.VehicleId).Crew, seats, setup),
                JoinToken = NewSecret(),
            });
        }
        if (room.Bots)
        {
            int tier = roster.Players.Max(p => Catalog.FindVehicle(p.VehicleId).Tier);
            var pool = Catalog.Vehicles.Where(x => x.Tier == tier).ToList();
            int n = 0;
            for (int team = 1; team <= 2; team++)
                for (int have = roster.Players.Count(p => p.Team == team); have < room.TeamSize; have++)
                {
                    var info = pool[n % pool.Count];
                    var tree = VehicleTrees.Find(info.Id);
                    n++;
                    roster.Players.Add(new BattlePlayerDto
                    {
                        AccountId = -n, Nickname = "Бот " + n, Team = team, VehicleId = info.Id, Bot = true, BotSkill = room.BotSkill,
                        Setup = VehicleConfig.Normalize(tree, tree.Stock),
                    });
                }
        }
        return roster;
    }

    /// <summary>Боевой сервер — та же программа-хост проекта с -battleId (путь из настроек).</summary>
    private void Launch(Battle b)
    {
        var meta = _selfUrl().Replace("localhost", "127.0.0.1");
        if (_options.LaunchBattle != null)
        {
            var launch = _options.LaunchBattle;
            Task.Run(() => launch(b.Id, meta, b.Secret));
            return;
        }
        try
        {
            var path = Path.GetFullPath(_options.BattleServerPath ?? throw new InvalidOperationException("Meta:BattleServerPath не задан"));
            var dll = path.EndsWith(".dll", StringComparison.OrdinalIgnoreCase);
            var psi = new ProcessStartInfo(dll ? "dotnet" : path)
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true,
                WorkingDirectory = Path.GetDirectoryName(path),
            };
            if (dll) psi.ArgumentList.Add(path);
            foreach (var arg in new[] { "-battleId", b.Id, "-meta", meta, "-secret", b.Secret, "-port", "0" })
                psi.ArgumentList.Add(arg);
            var p = new Process { StartInfo = psi, EnableRaisingEvents = true };
            p.OutputDataReceived += (_, e) => { if (e.Data != null) _log.LogInformation("[battle {Id}] {Line}", b.Id, e.Data); };
            p.ErrorDataReceived += (_, e) => { if (e.Data != null) _log.LogWarning("[battle {Id}] {Line}", b.Id, e.Data); };
            p.Exited += (_, _) => { lock (_gate) if (b.Stage != BattleStage.Done) Abort(b, "процесс завершился без результата"); };
            b.Process = p;
            p.Start();
            p.BeginOutputReadLine();
            p.BeginErrorReadLine();
            _log.LogInformation("Battle {Id}: started {Path} (pid {Pid})", b.Id, path, p.Id);
        }
        catch (Exception e) when (e is InvalidOperationException || e is System.ComponentModel.Win32Exception)
        {
            _log.LogError("Battle {Id}: cannot start the battle server: {Error}", b.Id, e.Message);
            Abort(b, e.Message);
        }
    }

    private void Timeout(Battle b, int seconds)
    {
        if (b.Stage == BattleStage.Done) return;
        b.Timer.Cancel();
        b.Timer = new CancellationTokenSource();
        var token = b.Timer.Token;
        var stage = b.Stage;
        Task.Delay(TimeSpan.FromSeconds(seconds), token).ContinueWith(t =>
        {
            if (t.IsCanceled) return;
            lock (_gate) if (b.Stage == stage) Abort(b, "таймаут");
        });
    }

    // ----- Внутренние запросы боевого сервера -----

    internal void CheckSecret(string id, string secret)
    {
        lock (_gate)
        {
            if (id == null || !_battles.TryGetValue(id, out var b)) throw new MetaError(404, "not_found", "Бой не найден");
            if (secret != b.Secret) throw new MetaError(401, "unauthorized", "Неверный ключ боя");
        }
    }

    internal BattleRosterDto Roster(string id) => _battles[id].Roster;

    internal object Ready(string id, BattleReadyRequest r)
    {
        var b = _battles[id];
        if (b.Stage != BattleStage.Spawned) throw new MetaError(409, "conflict", "Бой уже начат или завершён");
        b.Stage = BattleStage.Ready;
        b.Port = r.Port;
        b.Room.State = RoomState.InBattle;
        foreach (var p in b.Roster.Players.Where(p => !p.Bot))
            Send(p.AccountId, "battleAssignment", b.Assignment(p.AccountId));
        Changed(b.Room);
        Timeout(b, b.Roster.CountdownSec + b.Roster.DurationSec + 120 + 60);
        return new object();
    }

    internal object Result(string id, BattleResultDto result)
    {
        var b = _battles[id];
        if (b.Stage == BattleStage.Done) throw new MetaError(409, "conflict", "Результат уже получен");
        Complete(b, result);
        return new object();
    }

    private void Abort(Battle b, string why)
    {
        _log.LogWarning("Battle {Id} aborted: {Why}", b.Id, why);
        try { if (b.Process != null && !b.Process.HasExited) b.Process.Kill(true); }
        catch (InvalidOperationException) { }
        Complete(b, new BattleResultDto
        {
            BattleId = b.Id, WinnerTeam = 0, Reason = "aborted",
            Players = b.Roster.Players.Select(p => new BattlePlayerResultDto { AccountId = p.AccountId }).ToList(),
        });
    }

    internal void Shutdown()
    {
        lock (_gate)
        {
            foreach (var b in _battles.Values.Where(b => b.Stage != BattleStage.Done).ToList())
            {
                b.Timer.Cancel();
                try { if (b.Process != null && !b.Process.HasExited) b.Process.Kill(true); }
                catch (InvalidOperationException) { }
            }
            foreach (var conn in _lobby.Values) conn.Socket.Abort();
        }
    }

    // ----- Итог боя -----

    /// <summary>Дополняет итог боевого сервера: карта, имена, награды и обслуживание по правилам Shared.</summary>
    private void Complete(Battle b, BattleResultDto result)
    {
        b.Stage = BattleStage.Done;
        b.Timer.Cancel();
        var roster = b.Roster;
        var byId = roster.Players.ToDictionary(p => p.AccountId);
        result.BattleId = b.Id;
        result.MapId = roster.MapId;
        result.Mode = roster.Mode;
        result.Players ??= new List<BattlePlayerResultDto>();
        foreach (var p in result.Players.Where(p => byId.ContainsKey(p.AccountId)))
        {
            var info = byId[p.AccountId];
            p.Nickname = info.Nickname; p.VehicleId = info.VehicleId; p.Team = info.Team;
        }
        int TierOf(long accountId) => byId.TryGetValue(accountId, out var x) ? Catalog.FindVehicle(x.VehicleId)?.Tier ?? 1 : 1;
        float MaxHpOf(long accountId) => result.Players.FirstOrDefault(x => x.AccountId == accountId)?.MaxHp ?? 0;

        foreach (var p in result.Players.Where(p => byId.TryGetValue(p.AccountId, out var x) && !x.Bot))
        {
            var a = _accounts[p.AccountId].Dto;
            var v = a.Vehicles.FirstOrDefault(x => x.VehicleId == p.VehicleId);
            if (v == null || result.Reason == "aborted") continue;
            Reward(a, v, p, result.WinnerTeam, TierOf, MaxHpOf);
        }
        foreach (var p in roster.Players.Where(p => !p.Bot))
        {
            var v = _accounts[p.AccountId].Dto.Vehicles.FirstOrDefault(x => x.VehicleId == p.VehicleId);
            if (v != null) v.InBattle = false;
            Sync(_accounts[p.AccountId].Dto);
            Send(p.AccountId, "battleFinished", new BattleFinishedEvent { BattleId = b.Id, Result = result });
            Send(p.AccountId, "account", _accounts[p.AccountId].Dto);
        }
        var room = b.Room;
        room.Battle = null;
        room.State = RoomState.Waiting;
        foreach (var m in room.Members) m.Ready = false;
        Changed(room);
    }

    private static void Reward(AccountDto a, OwnedVehicleDto v, BattlePlayerResultDto p, int winnerTeam,
        Func<long, int> tierOf, Func<long, float> maxHpOf)
    {
        var info = Catalog.FindVehicle(v.VehicleId);
        var tree = VehicleTrees.Find(v.VehicleId);
        var stats = new BattleStats
        {
            Tier = info.Tier, Class = info.Class, Won = winnerTeam != 0 && winnerTeam == p.Team, Survived = p.Survived,
            CapturePoints = p.CapturePoints, DefensePoints = p.DefensePoints, CaptureShare = p.CaptureShare,
            FirstWinToday = v.FirstWinAvailable, Premium = false,
        };
        foreach (var d in p.Damage ?? new())
            (d.TeamSpotted ? stats.TeamSpotDamage : stats.OwnSpotDamage).Add((tierOf(d.TargetAccountId), d.Damage));
        foreach (var d in p.Assist ?? new()) stats.AssistDamage.Add((tierOf(d.TargetAccountId), d.Damage));
        foreach (var id in p.SpottedTargets ?? new()) stats.SpottedTiers.Add(tierOf(id));
        foreach (var id in p.KilledTargets ?? new()) stats.KilledTiers.Add(tierOf(id));
        foreach (var id in p.CritTargets ?? new()) stats.CritTiers.Add(tierOf(id));
        foreach (var d in p.TeamDamage ?? new())
        {
            float maxHp = maxHpOf(d.TargetAccountId);
            stats.TeamDamage.Add((tierOf(d.TargetAccountId), d.Damage, maxHp > 0 ? d.Damage / maxHp : 0));
        }
        var r = RewardRules.Compute(stats);
        p.XpEarned = r.Xp;
        p.CreditsEarned = r.Credits;
        p.FreeXpEarned = r.FreeXp;
        p.FirstWin = r.FirstWinBonus;
        p.CrewXpEarned = r.Xp;
        p.Lines = r.Lines.Select(l => new RewardLineDto { What = l.What, Xp = l.Xp, Credits = l.Credits }).ToList();

        // Обслуживание: ремонт, боезапас, расходники.
        a.Credits += p.CreditsEarned;
        p.RepairCost = ServiceRules.RepairCost(p.MaxHp, p.HpLeft, tree.RepairPerHp, p.ModuleHpLost);
        if (v.AutoRepair && a.Credits >= p.RepairCost) a.Credits -= p.RepairCost;
        else v.RepairCost += p.RepairCost;
        for (int i = 0; p.ShotsFired != null && i < p.ShotsFired.Length && i < v.AmmoStock.Length; i++)
            v.AmmoStock[i] = Math.Max(0, v.AmmoStock[i] - p.ShotsFired[i]);
        if (v.AutoResupply)
        {
            var (cr, gold) = ServiceRules.AmmoCost(tree.Item<GunItem>(v.Setup.Gun).Shells, v.AmmoStock, v.Setup.Ammo);
            if (a.Credits >= cr && a.Gold >= gold)
            {
                a.Credits -= cr; a.Gold -= gold;
                p.AmmoCredits = cr; p.AmmoGold = gold;
                v.AmmoStock = (int[])v.Setup.Ammo.Clone();
            }
        }
        for (int i = 0; p.ConsumablesUsed != null && i < p.ConsumablesUsed.Length && i < v.Setup.Consumables.Length; i++)
        {
            var c = Outfit.FindConsumable(v.Setup.Consumables[i]);
            if (!p.ConsumablesUsed[i] || c == null || c.Permanent) continue;
            long cr = c.Gold ? 0 : c.Price, gold = c.Gold ? c.Price : 0;
            if (v.AutoResupply && a.Credits >= cr && a.Gold >= gold)
            {
                a.Credits -= cr; a.Gold -= gold;
                p.ConsumablesCredits += cr; p.ConsumablesGold += gold;
            }
            else v.Setup.Consumables[i] = null;
        }
        p.NetCredits = p.CreditsEarned - p.RepairCost - p.AmmoCredits - p.ConsumablesCredits;

        // Опыт машины, свободный опыт, экипаж.
        var e = XpEntry(a, v.VehicleId);
        e.Xp += p.XpEarned;
        e.Battles++;
        if (stats.Won) e.Wins++;
        a.FreeXp += p.FreeXpEarned;
        if (r.FirstWinBonus) v.FirstWinAvailable = false;
        foreach (var t in a.Tankmen.Where(t => t.Vehicle == v.VehicleId))
        {
            if (t.Level < CrewRules.MaxLevel)
            {
                (t.Level, t.Xp) = CrewRules.AddXp(t.Level, t.Xp, p.CrewXpEarned);
                continue;
            }
            var list = t.Skills.Select(x => (x.Id, x.Level)).ToList();
            t.Xp = CrewRules.AddSkillXp(list, t.Xp + p.CrewXpEarned);
            t.Skills = list.Select(x => new SkillLevelDto { Id = x.Id, Level = x.Level }).ToList();
        }
    }
}
