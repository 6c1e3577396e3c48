namespace TankBattles.Shared.Battle;

using System;
using System.Collections.Generic;
using System.Numerics;
using System.Text;

/// <summary>Text messaging rules (docs/BATTLE_FEATURES.md). Pure, shared by client and server.</summary>
public static class BattleChat
{
    /// <summary>Maximum message length; longer text is truncated.</summary>
    public const int MaxLength = 100;

    /// <summary>Rate limit: a burst of this many messages, refilled at one per <see cref="RefillSec"/>.</summary>
    public const int Burst = 4;
    public const float RefillSec = 2f;

    /// <summary>Letter rows of the cell code, top to bottom.</summary>
    public const string Rows = "ABCDEFGHJK";

    public static readonly QuickCommand[] FunctionKeys =
    {
        QuickCommand.Attack,      // F2
        QuickCommand.BackToBase,  // F3
        QuickCommand.FollowMe,    // F4
        QuickCommand.Positive,    // F5
        QuickCommand.Negative,    // F6
        QuickCommand.HelpMe,      // F7
        QuickCommand.Reloading,   // F8
    };

    /// <summary>Strips control characters, collapses whitespace and truncates to <see cref="MaxLength"/>.</summary>
    public static string Sanitize(string? text)
    {
        if (string.IsNullOrEmpty(text)) return "";
        var sb = new StringBuilder(Math.Min(text.Length, MaxLength));
        bool pendingSpace = false;
        foreach (char c in text)
        {
            if (char.IsWhiteSpace(c) || char.IsControl(c))
            {
                pendingSpace = sb.Length > 0;
                continue;
            }
            if (char.IsSurrogate(c)) continue; // never split an emoji across the cap
            if (pendingSpace)
            {
                if (sb.Length + 1 >= MaxLength) break;
                sb.Append(' ');
                pendingSpace = false;
            }
            if (sb.Length >= MaxLength) break;
            sb.Append(c);
        }
        return sb.ToString();
    }

    /// <summary>The chat text of a quick command (empty for any other command).</summary>
    public static string CommandText(QuickCommand c) => c switch
    {
        QuickCommand.Attack => "Атакую!",
        QuickCommand.BackToBase => "Назад на базу!",
        QuickCommand.FollowMe => "Следуй за мной!",
        QuickCommand.Positive => "Так точно!",
        QuickCommand.Negative => "Никак нет!",
        QuickCommand.HelpMe => "Нужна помощь!",
        QuickCommand.Reloading => "Перезаряжаюсь!",
        QuickCommand.AttackTarget => "Атакую цель!",
        _ => "",
    };

    /// <summary>
    /// Cell code of a world point on the 10×10 grid: columns 0-9 left → right, rows A…K top (+Z) →
    /// bottom; cell 0 is column 0 of row A, cell 99 is column 9 of row K. Points outside clamp to the border.
    /// </summary>
    public static byte CellAt(float x, float z, float halfSize)
    {
        float size = halfSize * 2f;
        int col = (int)Math.Floor((x + halfSize) / size * 10f);
        int row = (int)Math.Floor((halfSize - z) / size * 10f);
        col = Math.Max(0, Math.Min(9, col));
        row = Math.Max(0, Math.Min(9, row));
        return (byte)(row * 10 + col);
    }

    /// <summary>Cell label: letter row then column number 1…9, and 0 for the tenth column.</summary>
    public static string CellName(byte cell)
    {
        if (cell >= Rows.Length * 10) return "";
        int row = cell / 10, col = cell % 10;
        return Rows[row] + (col == 9 ? "0" : (col + 1).ToString());
    }
}

/// <summary>Server-side spam protection: a token bucket per sender — a burst of
/// <see cref="BattleChat.Burst"/> messages then one every <see cref="BattleChat.RefillSec"/>.</summary>
public sealed class ChatRateLimiter
{
    private readonly int _burst;
    private readonly float _refill;
    private readonly Dictionary<int, (float Tokens, float LastTime)> _state = new();

    public ChatRateLimiter(int burst = BattleChat.Burst, float refillSec = BattleChat.RefillSec)
    {
        _burst = Math.Max(1, burst);
        _refill = Math.Max(0.01f, refillSec);
    }

    /// <summary>True if the sender may send now (the bucket is refilled first); false = drop.</summary>
    public bool TryConsume(int sender, float now)
    {
        float tokens = _burst;
        if (_state.TryGetValue(sender, out var s))
            tokens = Math.Min(_burst, s.Tokens + Math.Max(0f, now - s.LastTime) / _refill);
        if (tokens < 1f)
        {
            _state[sender] = (tokens, now);
            return false;
        }
        _state[sender] = (tokens - 1f, now);
        return true;
    }
}
