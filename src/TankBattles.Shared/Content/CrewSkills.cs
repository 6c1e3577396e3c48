using System.Collections.Generic;

namespace TankBattles.Shared.Content;

/// <summary>
/// Экипаж: уровни тренировки по ролям (%) и изученные навыки.
/// CrewSkills.Nominal — 100% у всех ролей, без навыков.
/// </summary>
public sealed class CrewSkills
{
    public float Commander = 100f;
    public float Gunner = 100f;
    public float Driver = 100f;
    public float Radio = 100f;
    public float Loader = 100f;

    /// <summary>id навыка → тренировка 0–100 (нет ключа = 0).</summary>
    public Dictionary<string, float> Skills = new();

    public static readonly CrewSkills Nominal = new();

    public float Skill(string id) =>
        Skills != null && Skills.TryGetValue(id, out var v) ? v : 0f;

    /// <summary>Эффективная доля навыка 0..1 (кап 100%).</summary>
    public float S(string id) => System.Math.Min(100f, Skill(id)) / 100f;

    /// <summary>Перк активен только на 100% тренировке.</summary>
    public bool Perk(string id) => Skill(id) >= 99.999f;

    /// <summary>Эффективный множитель: 1.0 на 100%, линейно по проценту.</summary>
    public static float Eff(float k) => (0.00375f * k + 0.5f) / 0.875f;

    public bool IsNominal =>
        Commander == 100 && Gunner == 100 && Driver == 100 && Radio == 100 && Loader == 100
        && (Skills == null || Skills.Count == 0);

    public override string ToString() =>
        $"{Commander:0.#}/{Gunner:0.#}/{Driver:0.#}/{Radio:0.#}/{Loader:0.#}";
}

public sealed class ModuleFit
{
    public List<string> With;
    public bool Available;
    public VehicleSetup Setup;       // собранная конфигурация машины
}
