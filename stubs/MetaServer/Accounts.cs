// Stand-in for the meta server (not part of this project): accounts, tokens and the shared state.
using System.Security.Cryptography;
using TankBattles.Client.UI;
using TankBattles.Shared.Content;
using TankBattles.Shared.Economy;
using TankBattles.Shared.Protocol;

namespace TankBattles.MetaServer;

/// <summary>Аккаунт в памяти: DTO клиента и хэш пароля.</summary>
internal sealed class Account
{
    public AccountDto Dto;
    public byte[] Salt;
    public byte[] Hash;
}

/// <summary>Всё состояние заглушки; все изменения — под одной блокировкой.</summary>
public sealed partial class Meta
{
    private readonly object _gate = new object();
    private readonly MetaOptions _options;
    private readonly ILogger _log;
    private readonly Func<string> _selfUrl;
    private readonly Random _rng = new Random();
    private readonly Dictionary<long, Account> _accounts = new();
    private readonly Dictionary<string, long> _tokens = new();
    private long _nextAccountId, _nextTankmanId;

    internal Meta(MetaOptions options, ILogger log, Func<string> selfUrl)
    {
        _options = options;
        _log = log;
        _selfUrl = selfUrl;
    }

    internal T Locked<T>(Func<T> work) { lock (_gate) return work(); }

    internal static string NewSecret() => Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();

    internal bool TryAuth(string token, out long accountId)
    {
        accountId = 0;
        lock (_gate) return token != null && _tokens.TryGetValue(token, out accountId);
    }

    // ----- Вход -----

    internal AuthResponse Register(RegisterRequest r)
    {
        if (r.ProtocolVersion != 2)
            throw new MetaError(400, "protocol_mismatch", "Версия клиента не поддерживается сервером");
        if (!AccountRules.IsValidNickname(r.Nickname))
            throw new MetaError(400, "invalid_nickname",
                $"Имя: {AccountRules.NicknameMin}–{AccountRules.NicknameMax} символов, латиница, цифры и _");
        if (!AccountRules.IsValidPassword(r.Password))
            throw new MetaError(400, "invalid_password",
                $"Пароль: {AccountRules.PasswordMin}–{AccountRules.PasswordMax} символов");
        if (Find(r.Nickname) != null)
            throw new MetaError(409, "nickname_taken", "Это имя уже занято");

        var a = new Account { Salt = RandomNumberGenerator.GetBytes(16) };
        a.Hash = HashOf(r.Password, a.Salt);
        a.Dto = new AccountDto
        {
            Id = ++_nextAccountId,
            Nickname = r.Nickname,
            Credits = _options.StartCredits,
            Gold = _options.StartGold,
            FreeXp = _options.StartFreeXp,
            IsAdmin = _options.Admins.Contains(r.Nickname),
            Slots = Prices.StartSlots,
            BarracksCapacity = Prices.StartBarracks,
        };
        foreach (var id in Catalog.StarterVehicles)
            AddVehicle(a.Dto, VehicleTrees.Find(id), CrewRules.MaxLevel);
        _accounts[a.Dto.Id] = a;
        return Issue(a);
    }

    internal AuthResponse Login(LoginRequest r)
    {
        var a = Find(r.Nickname);
        if (a == null || r.Password == null || !CryptographicOperations.FixedTimeEquals(a.Hash, HashOf(r.Password, a.Salt)))
            throw new MetaError(401, "invalid_credentials", "Неверное имя или пароль");
        return Issue(a);
    }

    internal AccountDto AccountOf(long id) => _accounts[id].Dto;

    internal object Logout(string token)
    {
        _tokens.Remove(token);
        return new object();
    }

    internal AccountDto Grant(long id, GrantRequest g)
    {
        var a = _accounts[id].Dto;
        if (!a.IsAdmin)
            throw new MetaError(403, "forbidden", "Недостаточно прав");
        a.Credits += g.Credits ?? 0;
        a.Gold += g.Gold ?? 0;
        a.FreeXp += g.FreeXp ?? 0;
        return a;
    }

    private Account Find(string nickname) =>
        nickname == null ? null : _accounts.Values.FirstOrDefault(a => string.Equals(a.Dto.Nickname, nickname, StringComparison.OrdinalIgnoreCase));

    private AuthResponse Issue(Account a)
    {
        var token = NewSecret();
        _tokens[token] = a.Dto.Id;
        return new AuthResponse { Token = token, Account = a.Dto };
    }

    private static byte[] HashOf(string password, byte[] salt) =>
        Rfc2898DeriveBytes.Pbkdf2(password, salt, 10_000, HashAlgorithmName.SHA256, 32);

    // ----- Машины и экипаж -----

    /// <summary>Новая машина в ангаре: стоковая комплектация, полный экипаж, опыт машины.</summary>
    private OwnedVehicleDto AddVehicle(AccountDto a, VehicleTree tree, int crewLevel)
    {
        var setup = VehicleConfig.Normalize(tree, tree.Stock);
        var v = new OwnedVehicleDto
        {
            VehicleId = tree.VehicleId,
            Setup = setup,
            AmmoStock = (int[])setup.Ammo.Clone(),
            Crew = new long[tree.CrewPrimary.Length],
            FirstWinAvailable = true,
            AutoRepair = true,
            AutoResupply = true,
        };
        a.Vehicles.Add(v);
        for (int slot = 0; slot < v.Crew.Length; slot++)
            v.Crew[slot] = NewTankman(a, tree, slot, crewLevel).Id;
        foreach (var id in ResearchRules.GrantedWithVehicle(tree))
            if (!a.Researched.Contains(id)) a.Researched.Add(id);
        XpEntry(a, tree.VehicleId);
        Sync(a);
        return v;
    }

    private TankmanDto NewTankman(AccountDto a, VehicleTree tree, int slot, int level)
    {
        var nation = Catalog.FindVehicle(tree.VehicleId).Nation;
        var (first, last) = CrewRules.RandomName(nation, _rng);
        var t = new TankmanDto
        {
            Id = ++_nextTankmanId,
            FirstName = first,
            LastName = last,
            Nation = nation,
            Role = tree.CrewPrimary[slot],
            Level = level,
            TrainedFor = tree.VehicleId,
            Vehicle = tree.VehicleId,
            Slot = slot,
        };
        a.Tankmen.Add(t);
        return t;
    }

    private static VehicleXpDto XpEntry(AccountDto a, string vehicleId)
    {
        var e = a.VehicleXp.FirstOrDefault(x => x.VehicleId == vehicleId);
        if (e == null) a.VehicleXp.Add(e = new VehicleXpDto { VehicleId = vehicleId });
        return e;
    }

    /// <summary>Опыт/бои/победы машины — из записи VehicleXp; элитность — по правилам исследования.</summary>
    private static void Sync(AccountDto a)
    {
        var research = new AccountResearch(a);
        foreach (var v in a.Vehicles)
        {
            var e = XpEntry(a, v.VehicleId);
            v.Xp = e.Xp; v.Battles = e.Battles; v.Wins = e.Wins;
            v.Elite = ResearchRules.IsElite(VehicleTrees.Find(v.VehicleId), research);
        }
        foreach (var k in a.Depot.Where(kv => kv.Value <= 0).Select(kv => kv.Key).ToList())
            a.Depot.Remove(k);
    }
}
