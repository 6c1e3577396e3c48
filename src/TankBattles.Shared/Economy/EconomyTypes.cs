/*
 * Defines economy enums and the research-state interface; several enum members are aliases that
 * share another member's value.
 */
namespace TankBattles.Shared.Economy
{
    /// <summary>Курс подготовки танкиста: бесплатный, за кредиты, за золото.</summary>
    public enum TrainingCourse
    {
        None = 0,
        Credits = 1,
        Gold = 2,
        /// <summary>
        /// Base and Basic equal None, Premium and Standard equal Credits, and Advanced and
        /// Intensive equal Gold, so each group compares equal.
        /// </summary>
        Base = None,
        Basic = None,
        Premium = Credits,
        Standard = Credits,
        Advanced = Gold,
        Intensive = Gold,
    }

    /// <summary>Результат проверки исследования.</summary>
    public enum ResearchCheck
    {
        Ok = 0,
        Unknown,
        AlreadyResearched,
        VehicleLocked,
        ParentLocked,
        NotEnoughXp,
        /// <summary>
        /// Aliases: ParentMissing is ParentLocked, and VehicleNotBought is VehicleLocked.
        /// </summary>
        ParentMissing = ParentLocked,
        VehicleNotBought = VehicleLocked,
    }

    /// <summary>Исследованное игроком и его опыт.</summary>
    public interface IResearchState
    {
        bool IsResearched(string id);
        long VehicleXp(string vehicleId);
        long FreeXp { get; }
    }
}
