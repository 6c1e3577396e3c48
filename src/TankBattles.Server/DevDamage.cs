/*
 * Runs a time-ordered damage script for testing, read once from an environment variable, against
 * the live combatants. FromEnvironment parses and sorts the plan, and Update is then called with
 * the current battle time. Update fires every entry that is due, exactly once, by advancing a
 * shared cursor, so entries already passed never re-fire if time goes backwards. Each fired entry
 * reaches every matching non-destroyed combatant through Apply, which turns the hit name into a
 * single-module TraceResult and hands it to the vehicle's own ApplyTrace.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using TankBattles.Shared.Combat;

namespace TankBattles.Server
{
    /// <summary>
    /// Deterministic damage injector for scene testing: TB_DEV_DAMAGE="3:track_l,6:crew0,9:fire"
    /// Applies the named hit directly to each combatant's model at the given battle second
    /// (all combatants — a table battle has several bots). Suffix "!" means fatal to the
    /// module ("track_l!").
    /// </summary>
    public sealed class DevDamage
    {
        public const string EnvVar = "TB_DEV_DAMAGE";

        /// <summary>
        /// Sorted ascending by time once parsing is done, and _next points at the first entry not
        /// yet fired.
        /// </summary>
        private readonly List<(float time, string what)> _plan = new List<(float, string)>();
        private int _next;

        public static DevDamage FromEnvironment()
        {
            string spec = Environment.GetEnvironmentVariable(EnvVar);
            // With no variable set, the caller gets null rather than an empty injector.
            if (string.IsNullOrWhiteSpace(spec))
                return null;
            var d = new DevDamage();
            foreach (string item in spec.Split(','))
            {
                // An item without exactly one colon, or with a time that is not a number, is
                // dropped silently, so "3:track_l,oops,9:fire" keeps two entries.
                string[] p = item.Split(':');
                if (p.Length == 2 && float.TryParse(p[0], NumberStyles.Float,
                        CultureInfo.InvariantCulture, out float t))
                    d._plan.Add((t, p[1].Trim()));
            }
            // Sorting lets Update stop at the first entry that is still in the future.
            d._plan.Sort((a, b) => a.time.CompareTo(b.time));
            return d;
        }

        /// <summary>The hit may name an "@slot" combatant: "10:turret@1" wrecks bot #1 instead.</summary>
        public void Update(float battleTime, IReadOnlyList<ServerCombat.Combatant> combatants,
                           Action<string> log)
        {
            // A long frame can make several entries due at once, and all of them fire in one call.
            while (_next < _plan.Count && _plan[_next].time <= battleTime)
            {
                string what = _plan[_next++].what;
                int slot = -1;
                int at = what.IndexOf('@');
                // Requiring at > 0 means a name must come before '@'. "turret@1" yields slot 1 and
                // the hit "turret". A non-integer suffix leaves the whole text as the hit name,
                // which then matches nothing in Apply.
                if (at > 0 && int.TryParse(what.Substring(at + 1), out int s))
                { slot = s; what = what.Substring(0, at); }
                foreach (var c in combatants)
                {
                    if (c.State.IsDestroyed) continue;
                    if (slot >= 0 && c.Slot != slot) continue;
                    Apply(c.State, what);
                }
                // The log is written even when no combatant matched the slot.
                log?.Invoke("dev damage: " + what);
            }
        }

        private static void Apply(VehicleCombatState s, string what)
        {
            bool fatal = what.EndsWith("!");
            string name = what.TrimEnd('!');
            var trace = new TraceResult();
            // "fire" ignores the '!' suffix and always sends an overwhelming fuel hit.
            if (name == "fire")
            {
                trace.ModuleDamages.Add(new ModuleDamage
                    { Kind = ModuleKind.Fuel, CrewIndex = -1, Damage = 100000f });
                s.ApplyTrace(trace, new CombatRandom(1));
                return;
            }
            ModuleKind kind;
            int crew = -1;
            switch (name)
            {
                case "engine":  kind = ModuleKind.Engine; break;
                case "ammo":    kind = ModuleKind.Ammo; break;
                case "fuel":    kind = ModuleKind.Fuel; break;
                case "radio":   kind = ModuleKind.Radio; break;
                case "track_l": kind = ModuleKind.TrackLeft; break;
                case "track_r": kind = ModuleKind.TrackRight; break;
                case "gun":     kind = ModuleKind.Gun; break;
                case "turret":  kind = ModuleKind.TurretRing; break;
                case "optics":  kind = ModuleKind.Optics; break;
                default:
                    // "crew2" parses to crew index 2. Any unknown name returns without applying
                    // anything.
                    if (name.StartsWith("crew") && int.TryParse(name.Substring(4), out crew))
                    { kind = ModuleKind.Crew; break; }
                    return;
            }
            ModuleState m = kind == ModuleKind.Crew ? null : s.Module(kind);
            // Crew hits deal 1, and a missing module takes 0. Otherwise a module with health 200
            // takes 201 when fatal, or 120 (60%) when not.
            float dmg = kind == ModuleKind.Crew ? 1f
                      : m == null ? 0f : fatal ? m.Health + 1f : m.Health * 0.6f;
            trace.ModuleDamages.Add(new ModuleDamage { Kind = kind, CrewIndex = crew, Damage = dmg });
            // The fixed random seed makes each scripted hit resolve the same way on every run.
            s.ApplyTrace(trace, new CombatRandom(1));
        }
    }
}
