/*
 * Holds one crew seat's level, training target and skill list as an immutable value, and looks up
 * a skill's level by id.
 */
using System;
using System.Collections.Generic;

namespace TankBattles.Shared.Economy;

/// <summary>Одно место экипажа для расчёта эффекта навыков (без владельца).</summary>
public readonly struct CrewSeat
{
    public readonly int Level;
    public readonly string TrainedFor;
    /// <summary>Навыки: (id, уровень).</summary>
    public readonly IReadOnlyList<(string Id, int Level)> Skills;

    public CrewSeat(int level, string trainedFor, IReadOnlyList<(string Id, int Level)>? skills = null)
    {
        Level = level;
        TrainedFor = trainedFor;
        // A null skill list becomes an empty array, so Skills is never null and SkillLevel can
        // loop without checks.
        Skills = skills ?? Array.Empty<(string, int)>();
    }

    /// <summary>
    /// Returns the level of the first entry whose id matches, or 0 when none does.
    /// </summary>
    public int SkillLevel(string id)
    {
        foreach (var (sid, lvl) in Skills)
            if (sid == id) return lvl;
        return 0;
    }
}
