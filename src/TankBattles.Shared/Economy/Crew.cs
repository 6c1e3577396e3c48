/*
 * Turns crew training choices and earned experience into levels, skills and per-role crew values,
 * and holds fixed prices and exchange rates. A course sets a starting level through CourseLevel,
 * which RetrainLevel builds on. AddXp, SkillXp and AddSkillXp all spend experience against the
 * same XpForLevel curve. Effective combines seat levels, vehicle competence and outfit bonuses
 * into one CrewSkills result. Both classes are static and hold no mutable state; the rank and name
 * tables are read-only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TankBattles.Shared.Combat;
using TankBattles.Shared.Content;

namespace TankBattles.Shared.Economy
{
    /// <summary>
    /// Правила экипажа: подготовка, натренированность, уровни, навыки
    /// и профессиональная натренированность.
    /// </summary>
    public static class CrewRules
    {
        /// <summary>
        /// Upper bound for crew and skill levels; level loops stop here, and skill checks treat
        /// reaching it as fully trained.
        /// </summary>
        public const int MaxLevel = 100;

        /// <summary>Доля умений особого члена экипажа, которая добавляется всем остальным.</summary>
        public const float CommanderBonusRatio = 0.1f;

        /// <summary>Уровень, который прямо присваивается бойцу на каждом курсе.</summary>
        public static int CourseLevel(TrainingCourse c) => c switch
        {
            TrainingCourse.Credits => 75,
            TrainingCourse.Gold => MaxLevel,
            _ => 50,
        };

        /// <summary>Цена курса в кредитах; если курс платный — золотом.</summary>
        public static int CourseCredits(TrainingCourse c) => c == TrainingCourse.Credits ? 20000 : 0;
        /// <summary>
        /// A course costs either credits or gold, never both: the free course returns zero from
        /// both methods.
        /// </summary>
        public static int CourseGold(TrainingCourse c) => c == TrainingCourse.Gold ? 200 : 0;

        /// <summary>Опыт, нужный первому навыку для перехода на уровень <paramref name="level"/>.</summary>
        public static long XpForLevel(int level, int skillIndex = 0)
            => (long)Math.Round(50.0 * Math.Pow(100, level / 100.0)) << skillIndex;

        /// <summary>
        /// Начисляет опыт навыку; уровни растут, пока опыта хватает.
        /// Возвращает новый уровень и остаток опыта.
        /// </summary>
        public static (int level, long xp) AddXp(int level, long xp, long gained)
        {
            // Negative gains are ignored, so this never lowers the level or the stored experience.
            xp += Math.Max(0, gained);
            // Any experience left over at MaxLevel stays in the returned xp instead of being
            // discarded.
            for (; level < MaxLevel; level++)
            {
                // The cost of the next level is round(50 × 100^(level/100)) at skill index 0.
                // Example with 120 gained from level 0: pay 50 (70 left), then 52 for level 1 (18
                // left). Level 2 needs 55, so the result is level 2 with 18 xp.
                long need = XpForLevel(level);
                if (xp < need) break;
                xp -= need;
            }
            return (level, xp);
        }

        /// <summary>
        /// Уровень после переобучения на новый курс/технику.
        /// На своей технике — не ниже уровня курса.
        /// </summary>
        public static int RetrainLevel(int current, TrainingCourse course, bool sameVehicle, bool sameClass)
        {
            // The target course's level acts as a floor in both branches below.
            int cap = CourseLevel(course);
            // On the same vehicle the current level is never lowered; for example, 80 on the
            // credits course becomes max(80, 75) = 80.
            if (sameVehicle) return Math.Max(current, cap);

            // The gold course always gives a full-level crew on another vehicle.
            if (course == TrainingCourse.Gold) return MaxLevel;
            // Share of the current level kept on another vehicle. It is 0.9 or 0.8 for the credits
            // course and 0.8 or 0.6 otherwise, with the higher value for the same class.
            float keep = course == TrainingCourse.Credits
                ? (sameClass ? 0.9f : 0.8f)
                : (sameClass ? 0.8f : 0.6f);
            // Example: 100 on the free course to another class keeps floor(60) = 60, while 80
            // gives 48, which is raised to the floor of 50.
            return Math.Max(cap, (int)Math.Floor(current * keep));
        }

        /// <summary>Насколько выученный навык применим к данной машине.</summary>
        public static float Competence(string trainedFor, string vehicleId)
        {
            // Same vehicle id gives full competence without a catalog lookup.
            if (trainedFor == vehicleId) return 1f;
            var a = Catalog.FindVehicle(trainedFor);
            var b = Catalog.FindVehicle(vehicleId);
            // Unknown vehicles or a different nation make the training useless.
            if (a == null || b == null || a.Nation != b.Nation) return 0f;
            // Same nation and class gives 0.75; same nation but a different class gives 0.5.
            return a.Class == b.Class ? .75f : .5f;
        }

        /// <summary>
        /// Набор действующих умений экипажа.
        /// </summary>
        public static CrewSkills Effective(string vehicleId, CrewRoles[] slots,
            IReadOnlyList<CrewSeat?> seats, VehicleSetup setup = null)
        {
            // Flat bonus added to every filled seat and to trained common skills. Vents and
            // rations count once each, however many are fitted.
            float addBonus = 0f;
            if (setup?.Equipment != null)
                if (setup.Equipment.Any(id =>
                {
                    var k = Outfit.FindEquipment(id)?.Kind;
                    return k == EquipmentKind.Vents1 || k == EquipmentKind.Vents2
                        || k == EquipmentKind.Vents3;
                })) addBonus += 5f;
            if (setup?.Consumables != null)
                if (setup.Consumables.Any(id =>
                {
                    var c = Outfit.FindConsumable(id);
                    return c != null && c.Kind == ConsumableKind.Ration;
                })) addBonus += 10f;

            // «Боевое братство»: если у всех членов полного экипажа оно выучено до конца — +5 к мастерству.
            var filled = new List<CrewSeat>();
            // Only seats up to slots.Length count, and null seats are skipped, so a seat list
            // longer than the slot list is truncated.
            for (int i = 0; i < slots.Length; i++)
                if (i < seats.Count && seats[i] != null) filled.Add(seats[i]!.Value);
            // Needs every slot filled and at least one slot, so an empty crew never gets this
            // bonus.
            if (filled.Count == slots.Length && filled.Count > 0
                && filled.All(x => x.SkillLevel("brothersInArms") >= MaxLevel))
                addBonus += 5f;

            var k = new float[slots.Length];
            float commander = 0f;
            for (int j = 0; j < slots.Length; j++)
            {
                var s = j < seats.Count ? seats[j] : null;
                // Empty seats give 0 and do not receive the bonus. Example: level 100 trained for
                // a same-nation, same-class vehicle with vents gives 75 + 5 = 80.
                k[j] = s == null ? 0 : s.Value.Level * Competence(s.Value.TrainedFor, vehicleId) + addBonus;
                // If several slots carry the Commander flag, the last one wins.
                if ((slots[j] & CrewRoles.Commander) != 0) commander = k[j];
            }
            // A commander value of 100 adds 10 to each non-commander slot.
            float add = commander * CommanderBonusRatio;
            float Role(CrewRoles role, bool isCommander)
            {
                float sum = 0.0f; int n = 0;
                for (int i = 0; i < slots.Length; i++)
                    if ((slots[i] & role) != 0)
                    {
                        bool own = (slots[i] & CrewRoles.Commander) != 0;
                        // A slot that itself holds the Commander flag gets no commander addition,
                        // even when averaged for another role it also covers.
                        sum += k[i] + (isCommander || own ? 0 : add);
                        n++;
                    }
                // A role averages every slot that covers it. A role no slot covers reports 100
                // instead of 0.
                return n > 0 ? sum / n : 100f;
            }

            var sk = new CrewSkills
            {
                Commander = Role(CrewRoles.Commander, true),
                Gunner = Role(CrewRoles.Gunner, false),
                Driver = Role(CrewRoles.Driver, false),
                Radio = Role(CrewRoles.RadioOperator, false),
                Loader = Role(CrewRoles.Loader, false),
            };

            // Common skills (Role None) average over all slots, so empty seats count as zero.
            // Intuition gives 100 per member with it fully trained. Every other skill takes the
            // best level among filled seats, whatever their roles.
            foreach (var skill in Skills.All)
            {
                float v;
                if (skill.Role == CrewRoles.None)
                {
                    // Non-perk common skills that are trained get the flat bonus too; perks and
                    // untrained skills do not.
                    float sum = 0; foreach (var s in filled) { int lv = s.SkillLevel(skill.Id); sum += (lv > 0 && !skill.Perk) ? lv + addBonus : lv; }
                    v = slots.Length == 0 ? 0 : sum / slots.Length;
                }
                else if (skill.Id == "intuition")
                    v = 100.0f * filled.Count(x => x.SkillLevel(skill.Id) >= MaxLevel);
                else
                    v = filled.Count == 0 ? 0 : filled.Max(x => x.SkillLevel(skill.Id));
                // Only positive values are stored, so absent keys mean the skill is not in effect.
                if (v > 0) sk.Skills[skill.Id] = v;
            }
            return sk;
        }

        /// <summary>Суммарный опыт до уровня <paramref name="level"/>.</summary>
        public static long SkillXp(int level, int skillIndex)
        {
            long total = 0;
            // Sums the costs of levels 0 to level−1, so level 0 gives 0. These are the same
            // per-level costs that AddXp and AddSkillXp pay.
            for (int i = 0; i < level; i++) total += XpForLevel(i, skillIndex);
            return total;
        }

        /// <summary>
        /// Начисляет опыт навыкам последовательно; каждый следующий навык вдвое дороже предыдущего.
        /// Изменяет список на месте, возвращает остаток, который ещё можно начислить.
        /// </summary>
        public static long AddSkillXp(List<(string Id, int Level)> skills, long xp)
        {
            // Skills are filled strictly in list order. An empty list returns xp unchanged.
            for (int n = 0; n < skills.Count; n++)
            {
                var s = skills[n];
                int lv = s.Level;
                for (; lv < MaxLevel; lv++) // Начисляем опыт, пока это возможно
                {
                    // The skill at list position n costs XpForLevel shifted by n+1, so the first
                    // listed skill already costs twice the base curve and each later one doubles
                    // again.
                    long need = XpForLevel(lv, n + 1);
                    // Получить этот уровень нельзя - опыта не хватает
                    if (xp < need) break;
                    xp -= need;
                }
                // The level is written back even when unchanged, because tuples in the list are
                // values.
                skills[n] = (s.Id, lv);
                // Пока этот навык не выучен до конца, следующие не растут
                if (lv < MaxLevel) break;
            }
            // Experience left once a skill stalls, or after all skills are maxed, goes back to the
            // caller.
            return xp;
        }

        /// <summary>Доля умений, уцелевших после сброса курса.</summary>
        public static float ResetRefund(TrainingCourse c) => c switch
        {
            TrainingCourse.Credits => .9f, TrainingCourse.Gold => 1f, _ => .8f
        };

        /// <summary>
        /// A combined or unknown flag value falls back to the enum's own text.
        /// </summary>
        public static string RoleName(CrewRoles role) => role switch
        {
            CrewRoles.Commander => "Командир",
            CrewRoles.Gunner => "Наводчик",
            CrewRoles.Driver => "Механик-водитель",
            CrewRoles.RadioOperator => "Радист",
            CrewRoles.Loader => "Заряжающий",
            _ => role.ToString(),
        };

        // Звания по уровню и странам
        static readonly string[] RanksUssr = {
            "Рядовой", "Ефрейтор", "Младший сержант", "Сержант", "Старший сержант", "Старшина",
            "Младший лейтенант", "Лейтенант", "Старший лейтенант", "Капитан", "Майор" };
        /// <summary>
        /// Both rank tables have 11 entries, so the commander cap of Length − 1 is index 10 for
        /// either nation.
        /// </summary>
        static readonly string[] RanksGermany = {
            "Panzerschütze", "Gefreiter", "Obergefreiter", "Unteroffizier", "Unterfeldwebel", "Feldwebel",
            "Oberfeldwebel", "Leutnant", "Oberleutnant", "Hauptmann", "Major" };

        /// <summary>
        /// Rank is taken from level plus skill percentage in steps of 50, capped by role.
        /// </summary>
        public static string Rank(Nation nation, CrewRoles role, int level, int skillsPercent = 0)
        {
            // Any nation other than Ussr uses the German table.
            var ranks = nation == Nation.Ussr ? RanksUssr : RanksGermany;
            // Only an exact single role matches here. A combined flag value gets the lowest cap of
            // 5.
            int maxRank = role switch
            {
                CrewRoles.Commander => ranks.Length - 1,
                CrewRoles.Driver or CrewRoles.Gunner => 7,
                _ => 5
            };
            // Integer division: level 100 with no skills gives index 2. A commander at 100 with
            // 400 skill percent reaches index 10.
            int index = Math.Min(maxRank, (level + skillsPercent) / 50);
            return ranks[index];
        }

        static readonly string[] FirstUssr = { "Иван", "Пётр", "Николай", "Алексей", "Сергей", "Михаил", "Василий", "Фёдор", "Григорий",
            "Андрей", "Дмитрий", "Павел", "Степан", "Тимофей", "Яков", "Захар" };
        static readonly string[] LastUssr = { "Кузнецов", "Смирнов", "Попов", "Лавриненко", "Колобанов", "Носков", "Усов",
            "Ковалёв", "Зайцев", "Беляев", "Морозов", "Ершов", "Гусев", "Тарасов", "Ефимов", "Демченко", "Родин",
            "Шалыгин" };
        static readonly string[] FirstGermany = { "Hans", "Karl", "Otto", "Fritz", "Walter", "Kurt", "Heinz",
            "Ernst", "Wilhelm", "Hermann", "Josef", "Paul", "Erich", "Gerhard", "Helmut", "Rudolf" };
        static readonly string[] LastGermany = { "Müller", "Schmidt", "Schneider", "Fischer", "Weber", "Becker", "Wagner",
            "Hoffmann", "Schulz", "Koch", "Richter", "Klein", "Wolf", "Neumann", "Krüger", "Braun", "Zimmermann", "Hartmann" };

        public static (string First, string Last) RandomName(Nation nation, Random rng)
        {
            var f = nation == Nation.Ussr ? FirstUssr : FirstGermany;
            var l = nation == Nation.Ussr ? LastUssr : LastGermany;
            // The first name is drawn before the last name, so a seeded Random gives a repeatable
            // pair.
            return (f[rng.Next(f.Length)], l[rng.Next(l.Length)]);
        }
    }

    /// <summary>Цены и курсы валют.</summary>
    public static class Prices
    {
        /// <summary>Курс золота: 1 золотой = 400 кредитов.</summary>
        public const int CreditsPerGold = 400;
        /// <summary>1 золотой = 25 свободного или дополнительного опыта.</summary>
        public const int XpPerGold = 25;

        /// <summary>
        /// Gold price of one extra vehicle slot beyond the starting count.
        /// </summary>
        public const int SlotGold = 300;
        public const int StartSlots = 5;

        /// <summary>
        /// Barracks space is bought in steps of this size at BarracksGold per step.
        /// </summary>
        public const int BarracksStep = 16;
        public const int BarracksGold = 300;
        public const int StartBarracks = 16;

        /// <summary>Коэффициент обратной скупки у игрока — от цены новой техники.</summary>
        public const float SellFactor = .5f;

        /// <summary>1 золотой = 200 кредитов при продаже техники или оборудования.</summary>
        public const int SellCreditsPerGold = 200;

        /// <summary>Доля опыта за бой, которая становится свободным опытом.</summary>
        public const float FreeXpShare = .05f;

        /// <summary>
        /// Rounds down: a price of 1001 sells for 500.
        /// </summary>
        public static int Sell(int price) => (int)Math.Floor(price * SellFactor);
    }
}
