/*
 * Runs server-side bots: each bot slot gets a BotBrain, and this class turns it into an
 * InputCommand each tick using a navigation map built once for the match. The constructor creates
 * brains only for the listed slots and builds the map only when at least one bot exists.
 * UpdateBases copies capture progress into that map, and Think times each brain call per tick. A
 * single path-search allowance per tick is shared by all brains, and PerfLine reports timing and
 * path counts, then clears them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using TankBattles.Shared.Battle;
using TankBattles.Shared.Combat;
using TankBattles.Simulation.Maps;
using UnityEngine;

namespace TankBattles.Server.Bots
{
    /// <summary>Server-side bot player. Produces each bot's inputs every tick — bots live
    /// entirely on the server, so they cost clients nothing. Per-bot decision logic lives in
    /// <see cref="BotBrain"/>; this class owns the shared nav map and the tick budget plumbing.</summary>
    public sealed class BotDirector
    {
        const float LaneSpread = 0.45f;                 // normalized ⊥ offset of the side lane pivots
        readonly IReadOnlyList<ServerCombat.Combatant> _combatants;
        readonly IBotSenses _senses;
        readonly BotBrain[] _brains;

        // tick profiling: time spent in Think() summed per server tick (avg + max), reported by PerfLine
        double _tickMs, _tickMax, _sumMs;
        /// <summary>
        /// _ticks counts ticks whose time has been folded into _sumMs and _tickMax; _paths counts
        /// path allowances granted.
        /// </summary>
        int _ticks, _paths;

        public int Count { get; }
        public readonly BotMap Map;
        public float SetupMs { get; }

        public BotDirector(MapLayout layout, string mode,
            IReadOnlyList<ServerCombat.Combatant> combatants,
            IBotSenses senses,
            IEnumerable<(byte slot, float skill)> bots, int seed, Action<string> log)
        {
            _combatants = combatants;
            _senses = senses;
            // Indexed by slot, so every bot slot must be below combatants.Count; slots with no bot
            // stay null.
            _brains = new BotBrain[combatants.Count];
            foreach (var (slot, skill) in bots)
            {
                // Each brain gets its own seed, e.g. seed 7 and slot 3 give 7*31+3 = 220.
                var brain = new BotBrain(slot, combatants[slot].Team, skill, seed * 31 + slot);
                brain.PathBudget = TakePathBudget;
                _brains[slot] = brain;
                Count++;
            }
            // With no bots, Map stays null and SetupMs stays 0, and UpdateBases does nothing.
            if (Count == 0) return;
            var watch = Stopwatch.StartNew();
            Map = BuildMap(layout, mode);
            watch.Stop();
            SetupMs = (float)watch.Elapsed.TotalMilliseconds;
            log?.Invoke($"Bots: {Count}, nav grid {Map.Nav.Size}×{Map.Nav.Size} ({Map.Nav.WalkableCount} walkable) in {Map.Nav.BuildMs:0} ms, " +
                $"{Map.Bases.Count} bases + {Map.Lanes.Count} lanes, total setup {SetupMs:0} ms");
        }

        public static BotMap BuildMap(MapLayout layout, string mode)
        {
            var nav = NavGrid.Build(layout.HalfSize, 2f);
            var map = new BotMap { Nav = nav, Mode = mode };
            foreach (var zone in layout.Bases)
                map.Bases.Add(new BotMap.Base { Team = zone.Team, Center = zone.Center, Radius = zone.Radius,
                    Field = nav.BuildField(zone.Center) });

            // Builds up to three lanes per team from the average of its spawn points toward the
            // enemy base.
            for (int team = 1; team <= 2; team++)
            {
                var list = layout.Spawns[team - 1];
                if (list.Count == 0) continue;
                Vector3 spawn = Vector3.zero;
                foreach (var p in list) spawn += p.Position;
                spawn /= list.Count;
                BotMap.Base enemyBase = null;
                // If several bases belong to other teams, the last one in the list is used.
                foreach (var b in map.Bases) if (b.Team != team) enemyBase = b;
                if (enemyBase == null) continue;
                Vector3 dir = enemyBase.Center - spawn;
                dir.y = 0;
                // Skips a team whose averaged spawn sits within 1 unit of the enemy base on the
                // ground plane, where a direction would be meaningless.
                if (dir.sqrMagnitude < 1f) continue;
                Vector3 right = Vector3.Cross(Vector3.up, dir.normalized);
                Vector3 mid = (spawn + enemyBase.Center) * 0.5f;
                for (int offset = -1; offset <= 1; offset++)
                {
                    // Pivots lie on the perpendicular through the midpoint; with HalfSize 100 they
                    // sit at -45, 0 and +45 units.
                    Vector3 p = mid + right * (offset * LaneSpread * layout.HalfSize);
                    int cell = nav.NearestWalkable(p, 60);
                    // Drops a pivot with no walkable cell nearby or one from which the enemy
                    // base's field cannot be reached.
                    if (cell < 0 || !enemyBase.Field.Reaches(cell)) continue;
                    Vector3 pivot = nav.Center(cell);
                    map.Lanes.Add(new BotMap.Lane { Team = team, Point = pivot, Field = nav.BuildField(pivot) });
                }
            }
            return map;
        }

        public bool IsBot(byte slot) => slot < _brains.Length && _brains[slot] != null;
        public BotBrain Brain(byte slot) => _brains[slot];

        /// <summary>Keep the shared base-capture state current (call once per server tick).</summary>
        public void UpdateBases(IReadOnlyList<BaseCapture> bases)
        {
            if (Map == null) return;
            // Pairs capture states with map bases by index and stops at the shorter list.
            for (int i = 0; i < bases.Count && i < Map.Bases.Count; i++)
            {
                // No points means no team is treated as capturing.
                Map.Bases[i].CapturingTeam = bases[i].Points > 0f ? bases[i].CapturingTeam : 0;
                Map.Bases[i].Points = bases[i].Points;
            }
        }

        public InputCommand Think(byte slot, uint tick, float now, bool battleActive)
        {
            // On the first call of a new tick, the previous tick's total is folded into the stats;
            // the uint.MaxValue start value skips this on the very first call.
            if (tick != _currentTick)
            {
                if (_currentTick != uint.MaxValue) { _tickMax = Math.Max(_tickMax, _tickMs); _sumMs += _tickMs; _ticks++; }
                _currentTick = tick;
                _tickMs = 0;
            }
            _watch.Restart();
            var brain = _brains[slot];
            var input = brain.Think(tick, now, _combatants[slot], _senses, Map, battleActive);
            _watch.Stop();
            _tickMs += _watch.Elapsed.TotalMilliseconds;
            return input;
        }

        readonly Stopwatch _watch = new Stopwatch();
        uint _budgetTick = uint.MaxValue;
        uint _currentTick = uint.MaxValue;
        /// <summary>
        /// Grants one path search per tick across all brains: the first brain to ask in a tick gets
        /// true, and every later request that tick gets false.
        /// </summary>
        bool TakePathBudget()
        {
            if (_budgetTick == _currentTick) return false;
            _budgetTick = _currentTick;
            _paths++;
            return true;
        }

        /// <summary>Bots' Think() cost per server tick since the last call (avg / max, ms).</summary>
        public string PerfLine()
        {
            // The tick still being accumulated is not included until the next tick begins.
            string line = $"bots {Count}: avg {(_ticks > 0 ? _sumMs / _ticks : 0):0.000} ms/tick, max {_tickMax:0.00} ms, A* {_paths}";
            _sumMs = _tickMax = 0; _ticks = _paths = 0;
            return line;
        }
    }
}
