using System;
using System.Collections.Generic;

namespace TankBattles.Shared.Protocol;

/// <summary>Подсказки имени/пароля, дублирующие серверные правила (быстрый feedback в форме входа).</summary>
public static class AccountRules
{
    public const int NicknameMin = 3;
    public const int NicknameMax = 24;
    public const int PasswordMin = 6;
    public const int PasswordMax = 128;
    public const int RoomNameMax = 40;
    public const int ChatMax = 200;
    public const int MaxTeamSize = 15;

    private static readonly System.Text.RegularExpressions.Regex NicknameRegex =
        new(@"^[A-Za-z0-9_]+\z");

    public static bool IsValidNickname(string nickname)
        => nickname is not null
           && nickname.Length >= NicknameMin && nickname.Length <= NicknameMax
           && NicknameRegex.IsMatch(nickname);

    public static bool IsValidPassword(string password)
        => password is not null && password.Length >= PasswordMin && password.Length <= PasswordMax;
}

// === Request / response bodies (HTTP) ===

public class RegisterRequest
{
    public string Nickname { get; set; }
    public string Password { get; set; }
    public int ProtocolVersion { get; set; }
}

public class LoginRequest
{
    public string Nickname { get; set; }
    public string Password { get; set; }
    public int ProtocolVersion { get; set; }
}

public class AuthResponse
{
    public string Token { get; set; }
    public AccountDto Account { get; set; }
}

public class AccountDto
{
    public long Id { get; set; }
    public string Nickname { get; set; }
    public long Credits { get; set; }
    public long Gold { get; set; }
    public long FreeXp { get; set; }
    public bool IsAdmin { get; set; }
    public int Slots { get; set; }
    /// <summary>Вместимость казармы: макс. число танкистов.</summary>
    public int BarracksCapacity { get; set; }
    public List<OwnedVehicleDto> Vehicles { get; set; } = new();
    public List<VehicleXpDto> VehicleXp { get; set; } = new();
    /// <summary>Изученные узлы исследований.</summary>
    public List<string> Researched { get; set; } = new();
    /// <summary>Запас со склада сверх машин — боезапас и модули: itemId → количество.</summary>
    public Dictionary<string, int> Depot { get; set; } = new();
    public List<TankmanDto> Tankmen { get; set; } = new();
}

public class OwnedVehicleDto
{
    public string VehicleId { get; set; }
    public long Xp { get; set; }   // опыт машины (прокачка)
    public int Battles { get; set; }
    public int Wins { get; set; }
    /// <summary>Комплектация машины.</summary>
    public TankBattles.Shared.Content.VehicleSetup? Setup { get; set; }
    /// <summary>Запас боезапаса по типам снаряда.</summary>
    public int[]? AmmoStock { get; set; }
    /// <summary>Экипаж: id танкистов по местам.</summary>
    public long[]? Crew { get; set; }
    /// <summary>Стоимость полного ремонта, если сейчас машину надо чинить (иначе 0).</summary>
    public long RepairCost { get; set; }
    /// <summary>Первая победа дня на машине — положена двойная награда.</summary>
    public bool FirstWinAvailable { get; set; }
    public bool Elite { get; set; }
    /// <summary>Машина сейчас в бою.</summary>
    public bool InBattle { get; set; }
    /// <summary>Ремонт: авто (после боя) или вручную.</summary>
    public bool AutoRepair { get; set; } = true;
    /// <summary>Пополнение: авто (после боя) или вручную.</summary>
    public bool AutoResupply { get; set; } = true;
    /// <summary>Активные маскировки для машины: id → дата окончания (null — навсегда).</summary>
    public Dictionary<string, DateTime?> Camos { get; set; } = new();
}

public class VehicleXpDto
{
    public string VehicleId { get; set; }
    public long Xp { get; set; }
    public int Battles { get; set; }
    public int Wins { get; set; }
}

public class TankmanDto
{
    public long Id { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public TankBattles.Shared.Content.Nation Nation { get; set; }
    public TankBattles.Shared.Combat.CrewRoles Role { get; set; }
    public int Level { get; set; }
    public long Xp { get; set; }
    public string TrainedFor { get; set; }
    public string Vehicle { get; set; }
    public int Slot { get; set; }
    public List<SkillLevelDto> Skills { get; set; } = new();
}

public class SkillLevelDto
{
    public string Id { get; set; }
    public int Level { get; set; }
}

public class ErrorResponse
{
    public string Code { get; set; }
    public string Message { get; set; }
}

public class BattleAssignmentDto
{
    public string BattleId { get; set; }
    public string MapId { get; set; }
    /// <summary>Режим боя: «standard» / «encounter» / «assault».</summary>
    public string Mode { get; set; } = BattleModes.Standard;
    public string Host { get; set; }
    public int Port { get; set; }
    public string JoinToken { get; set; }
}

public class BattleRosterDto
{
    public string BattleId { get; set; }
    public string MapId { get; set; }
    public string Mode { get; set; } = BattleModes.Standard;
    public int DurationSec { get; set; } = 900;
    public int CountdownSec { get; set; } = 10;
    public List<BattlePlayerDto> Players { get; set; } = new();
}

public class BattlePlayerDto
{
    public long AccountId { get; set; }
    public string Nickname { get; set; }
    public int Team { get; set; }
    public string VehicleId { get; set; }
    public TankBattles.Shared.Content.VehicleSetup? Setup { get; set; }
    public TankBattles.Shared.Content.CrewSkills? Crew { get; set; }
    public string JoinToken { get; set; }
    /// <summary>Этот игрок — бот.</summary>
    public bool Bot { get; set; }
    /// <summary>Скилл бота 0…1.</summary>
    public float BotSkill { get; set; }
}

/// <summary>Режимы боя: меняют только победные условия и длину боя.</summary>
public static class BattleModes
{
    public const string Standard = "standard";
    // Встречный (encounter): нейтральная база; победа — захватить её или уничтожить всю технику противника.
    public const string Encounter = "encounter";
    // Штурм (assault): команда 1 удерживает базу до конца боя, другая её захватывает; бой короче.
    public const string Assault = "assault";
    public static readonly string[] All = { Standard, Encounter, Assault };
    public static string Name(string mode) => mode switch
    {
        Encounter => "Встречный бой",
        Assault => "Штурм",
        _ => "Стандартный бой",
    };
    /// <summary>Задача боя для команды — одной короткой надписью.</summary>
    public static string Task(string mode, int team) => mode switch
    {
        Encounter => "Задача: захватить нейтральную базу или уничтожить всю технику противника.",
        Assault when team == 1 => "Задача: удержать базу до конца боя или уничтожить всю технику противника.",
        Assault => "Задача: захватить базу противника или уничтожить всю технику противника.",
        _ => "Задача: захватить вражескую базу или уничтожить всю технику противника.",
    };

    public static int DurationSec(string mode) => mode == Assault ? 600 : 900;
    public static bool IsKnown(string mode) => Array.IndexOf(All, mode) >= 0;
}

public class BattleReadyRequest
{
    public int Port { get; set; }
}

// === Battle result (sent by battle server to Hub) ===

public class BattleResultDto
{
    public string BattleId { get; set; }
    public string MapId { get; set; }
    public string Mode { get; set; }
    /// <summary>0 — ничья, 1 — победа первой команды, 2 — второй.</summary>
    public int WinnerTeam { get; set; }
    /// <summary>Elimination, Capture, Timeout.</summary>
    public string Reason { get; set; }
    public int DurationSec { get; set; }
    public List<BattlePlayerResultDto> Players { get; set; } = new();
}

public class BattlePlayerResultDto
{
    public long AccountId { get; set; }
    public string Nickname { get; set; }
    public string VehicleId { get; set; }
    public int Team { get; set; }
    public bool Survived { get; set; }
    public int DamageDealt { get; set; }
    public int Kills { get; set; }
    public int Spotted { get; set; }
    public int CapturePoints { get; set; }
    public int DefensePoints { get; set; }
    public float CaptureShare { get; set; }
    /// <summary>Сколько выстрелов сделано каждым типом снаряда за бой.</summary>
    public int[]? ShotsFired { get; set; }
    /// <summary>Уцелевшее здоровье в конце боя.</summary>
    public float HpLeft { get; set; }
    public float MaxHp { get; set; }
    /// <summary>Суммарный урон по модулям за бой.</summary>
    public float ModuleHpLost { get; set; }
    /// <summary>Урон, полученный от врагов за бой.</summary>
    public int DamageReceived { get; set; }
    public int Shots { get; set; }
    public int Hits { get; set; }
    public int Penetrations { get; set; }
    /// <summary>Какие расходники по слотам использованы за бой.</summary>
    public bool[]? ConsumablesUsed { get; set; }
    public long XpEarned { get; set; }
    public long CreditsEarned { get; set; }
    public long FreeXpEarned { get; set; }
    public long CrewXpEarned { get; set; }
    public long RepairCost { get; set; }
    public long AmmoCredits { get; set; }
    public long AmmoGold { get; set; }
    public long ConsumablesCredits { get; set; }
    public long ConsumablesGold { get; set; }
    /// <summary>Чистый кошелёк за бой (награда − ремонт − расход).</summary>
    public long NetCredits { get; set; }
    public bool FirstWin { get; set; }
    public List<DamageEntryDto> Damage { get; set; } = new();
    public List<DamageEntryDto> Assist { get; set; } = new();
    /// <summary>Урон по своим.</summary>
    public List<DamageEntryDto> TeamDamage { get; set; } = new();
    public List<long> SpottedTargets { get; set; } = new();
    public List<long> KilledTargets { get; set; } = new();
    /// <summary>Цели, у которых игрок повредил модули.</summary>
    public List<long> CritTargets { get; set; } = new();
    public List<RewardLineDto> Lines { get; set; } = new();
}

public class DamageEntryDto
{
    public long TargetAccountId { get; set; }
    public float Damage { get; set; }
    public bool TeamSpotted { get; set; }
}

public class RewardLineDto
{
    public string What { get; set; }
    public long Xp { get; set; }
    public long Credits { get; set; }
}

// === Hangar maintenance (HTTP) ===

public class HangarRequest
{
    public string Action { get; set; }
    public string VehicleId { get; set; }
    public bool Buy { get; set; }
    public string[]? With { get; set; }
    public string TargetVehicleId { get; set; }
    public string ItemId { get; set; }
    /// <summary>"crew": на какое место сажается танкист.</summary>
    public int Slot { get; set; }
    /// <summary>"sell"/"sellmodule": сколько штук.</summary>
    public int Count { get; set; } = 1;
    /// <summary>"sell": продать вместе с боезапасом.</summary>
    public bool WithAmmo { get; set; } = true;
    public bool AutoRepair { get; set; } = true;
    public bool AutoResupply { get; set; } = true;
    public TankBattles.Shared.Economy.TrainingCourse? Course { get; set; }
    /// <summary>"ammo": итоговый запас по типам снарядов.</summary>
    public int[]? Ammo { get; set; }
    /// <summary>"repair": сумма, которую клиент показал игроку; "ammo": цена, которую он видел, открывая диалог боезапаса.</summary>
    public long Gold { get; set; }
    /// <summary>"crew" action="recruit": XP, показанные клиентом; сервер отказывает, если ситуация изменилась.</summary>
    public long Xp { get; set; }
    public long TankmanId { get; set; }
    /// <summary>"camo": id маскировки.</summary>
    public string Season { get; set; }
}

public class HangarResponse
{
    public AccountDto Account { get; set; }
    public string? Message { get; set; }
}
