/*
 * Runs server-side combat: registered combatants fire shells that are stepped along analytic
 * ballistic paths, checked against terrain and vehicles, and resolved into HP loss, module crits
 * and deaths. Each server tick the host feeds inputs through ApplyInput (which may call Fire),
 * then calls Tick, which advances projectiles before ticking every combatant's combat state. Ram
 * and fall damage enter through ApplyRam and ApplyFall. Results pile up in Fired, Ended, Destroyed
 * and Damaged until ClearOutputs, and the DamageDone, CritsDone and Killed callbacks fire as
 * damage lands. One seeded random source feeds every roll, so the order of calls decides the
 * outcome.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using TankBattles.Simulation;
using TankBattles.Shared.Battle;
using TankBattles.Shared.Combat;

namespace TankBattles.Server
{
    /// <summary>
    /// Server authority over HP, shots and enemy crits. Per combatant a
    /// <see cref="VehicleCombatState"/> mirrors the interim <see cref="SimVehicle"/> (per-tick
    /// kinematics in) and returns modifiers (power/traverse out). Projectiles use the SAME
    /// <see cref="ShotPath"/>/<see cref="ShellTracer"/> the client world replay uses, so visuals
    /// and damage can never disagree. One shared <see cref="ICombatRandom"/> drives dispersion,
    /// intuition, crit placement and calibre rolls — deterministic battle + test seam.
    /// </summary>
    public sealed class ServerCombat
    {
        /// <summary>
        /// One entry per battle slot: Vehicle supplies kinematics and pose, State holds HP,
        /// modules, ammo and aiming, and the remaining fields are per-battle statistics.
        /// </summary>
        public sealed class Combatant
        {
            public byte Slot;
            public int Team;
            public SimVehicle Vehicle;
            public VehicleCombatState State;
            public float DamageDealt;
            public int Kills;
            /// <summary>Per-battle shot counters.</summary>
            public int Shots, Hits, Penetrations;
            public float DamageReceived;
            public int LastAttacker = -1;             // slot of the last attacker, for kill credit
            public float LastShotTime = float.NegativeInfinity;    // combat clock of the last shot
            /// <summary>
            /// Set by ReportDeath so a destroyed combatant is reported, credited and announced only
            /// once, even though several paths call ReportDeath.
            /// </summary>
            public bool DeathReported;
        }

        /// <summary>
        /// Time is seconds since firing and positions are re-evaluated from Origin and Velocity at
        /// that time. Travelled sums the segment lengths of ticks that hit nothing. Both rolls are
        /// fixed when the shot is fired.
        /// </summary>
        private sealed class Projectile
        {
            public uint Id;
            public Combatant Shooter;
            public ShellDef Shell;
            public Vector3 Origin, Velocity;
            public float Time, Travelled;
            public float PenetrationRoll, DamageRoll;
        }

        /// <summary>
        /// A shot whose end-of-tick position drops below this height ends as Passed, even if
        /// MaxDistance has not been reached.
        /// </summary>
        private const float KillHeight = -50f;

        private readonly List<Combatant> _combatants = new List<Combatant>();
        private readonly List<Projectile> _flying = new List<Projectile>();
        /// <summary>
        /// Scratch result for the current vehicle hit. Splash reads its PrimaryPenetrated right
        /// after HitVehicle fills it, so the two must run in that order.
        /// </summary>
        private readonly TraceResult _trace = new TraceResult();
        /// <summary>
        /// Scratch buffer for ShotPath.FirstContact during the nearest-vehicle search, kept apart
        /// from _trace so the search does not overwrite the last hit's result.
        /// </summary>
        private readonly TraceResult _probe = new TraceResult();
        /// <summary>
        /// Reused for each splash victim; cleared before every SplashDamage call.
        /// </summary>
        private readonly List<ModuleDamage> _splashTracks = new List<ModuleDamage>();
        private readonly ICombatRandom _rng;
        /// <summary>
        /// Shot ids start at 1 and increase by one per fired shell.
        /// </summary>
        private uint _nextShotId = 1;

        /// <summary>
        /// Combat clock, advanced only by Tick; Fire stamps it into LastShotTime.
        /// </summary>
        public float Now { get; private set; }

        // outputs of the current tick (cleared by ClearOutputs)
        public readonly List<ShotFiredMsg> Fired = new List<ShotFiredMsg>();
        public readonly List<ShotEndMsg> Ended = new List<ShotEndMsg>();
        public readonly List<VehicleDestroyedMsg> Destroyed = new List<VehicleDestroyedMsg>();
        /// <summary>
        /// Slots that lost HP or took crits since the last ClearOutputs; the set keeps each slot
        /// once.
        /// </summary>
        public readonly HashSet<byte> Damaged = new HashSet<byte>();

        public IReadOnlyList<Combatant> Combatants => _combatants;
        public int FlyingCount => _flying.Count;

        /// <summary>
        /// The same seed and the same sequence of calls reproduce the same dispersion, rolls and
        /// crits.
        /// </summary>
        public ServerCombat(int seed)
        {
            _rng = new CombatRandom(seed);
        }

        /// <summary>
        /// Slots are not checked for uniqueness here; ReportDeath resolves a killer slot with Find,
        /// which returns the first match.
        /// </summary>
        public Combatant Add(byte slot, int team, SimVehicle vehicle)
        {
            var def = vehicle.Def;
            var c = new Combatant
            {
                Slot = slot, Team = team, Vehicle = vehicle,
                State = new VehicleCombatState(def),
            };
            // The shared battle rng also drives the intuition rolls, keeping the battle deterministic.
            c.State.IntuitionRng = _rng;
            _combatants.Add(c);
            return c;
        }

        /// <summary>
        /// The host must call this after sending a tick's outputs, otherwise messages accumulate
        /// across ticks.
        /// </summary>
        public void ClearOutputs()
        {
            Fired.Clear();
            Ended.Clear();
            Destroyed.Clear();
            Damaged.Clear();
        }

        public static float BallisticSpeedOf(Combatant c)
        {
            return Ballistics.AimSpeed(c.State.Def, c.State.LoadedShell, c.State.SelectedShell);
        }

        /// <summary>
        /// Packs the combat state's penalties into the modifiers the vehicle simulation consumes,
        /// so crits such as engine or track damage reach movement.
        /// </summary>
        public static VehicleModifiers ModifiersOf(VehicleCombatState s)
        {
            return new VehicleModifiers
            {
                PowerFactor = s.EnginePowerFactor,
                HullTraverseFactor = s.HullTraverseFactor,
                TurretTraverseFactor = s.TurretTraverseFactor,
                Immobilized = s.Immobilized,
                TurretJammed = s.TurretJammed,
                Dead = s.IsDestroyed,
            };
        }

        /// <summary>
        /// A destroyed combatant ignores input entirely. Shell selection works before the battle
        /// starts, but firing and consumables need battleActive.
        /// </summary>
        public void ApplyInput(Combatant c, in InputCommand command, bool battleActive)
        {
            var st = c.State;
            if (st.IsDestroyed) return;
            // Only switches when the requested index differs and lies inside the ammo array;
            // out-of-range requests are silently ignored.
            if (command.Shell != st.SelectedShell && command.Shell < st.Ammo.Length)
                st.SelectShell(command.Shell);
            if (command.Fire && battleActive) Fire(c);
            if (battleActive)
            {
                if ((command.Flags & InputFlags.Consumable1) != 0) st.UseConsumable(0);
                if ((command.Flags & InputFlags.Consumable2) != 0) st.UseConsumable(1);
                if ((command.Flags & InputFlags.Consumable3) != 0) st.UseConsumable(2);
            }
        }

        /// <summary>Fire the current gun and spawn the projectile.</summary>
        public bool Fire(Combatant c)
        {
            var st = c.State;
            // When TryFire refuses, no projectile, message or counter change is produced here.
            if (!st.TryFire(out ShellDef shell)) return false;
            var pose = PoseOf(c.Vehicle.State);
            pose.Gun(st.Model.Layout, out Vector3 origin, out Vector3 intended);
            // Deviate uses the dispersion as it stands before OnShot records this shot, so the
            // shot's own movement penalty applies from the next one on.
            Vector3 dir = AimingModel.Deviate(intended, st.Aiming.DispersionAngle, _rng);
            var kin = Kinematics(c);
            st.Aiming.OnShot(kin.speedKph, kin.hullRate, kin.turretRate);
            c.LastShotTime = Now;
            c.Shots++;
            // The penetration roll is drawn before the damage roll on the shared rng; reordering
            // these draws changes every later random outcome.
            var p = new Projectile
            {
                Id = _nextShotId++, Shooter = c, Shell = shell,
                Origin = origin, Velocity = dir * shell.Speed,
                PenetrationRoll = CombatRules.Roll(_rng, CombatRules.PenetrationRandom),
                DamageRoll = CombatRules.Roll(_rng, CombatRules.DamageRandom),
            };
            _flying.Add(p);
            // The message places the muzzle one barrel length along the deviated direction, while
            // the simulated projectile starts at the gun origin.
            Fired.Add(new ShotFiredMsg
            {
                ShotId = p.Id, Shooter = c.Slot,
                Muzzle = origin + dir * st.Model.Layout.BarrelLength,
                Velocity = p.Velocity, Kind = shell.Kind, CaliberMm = shell.CaliberMm,
            });
            return true;
        }

        /// <summary>
        /// Projectiles move before combat states tick, so hits this tick are applied before reload,
        /// repair and crit timers advance. The backward loop keeps RemoveAt from skipping entries.
        /// </summary>
        public void Tick(float dt)
        {
            Now += dt;
            for (int i = _flying.Count - 1; i >= 0; i--)
            {
                bool ended = StepProjectile(_flying[i], dt);
                if (ended) _flying.RemoveAt(i);
            }
            foreach (var c in _combatants)
            {
                var kin = Kinematics(c);
                c.State.Tick(dt, kin.speedKph, kin.hullRate, kin.turretRate);
                foreach (var ev in c.State.PendingEvents)
                {
                    // Relies on the enum order: every kind up to and including ModuleDamage, plus
                    // CrewIncapacitated, marks the slot as damaged.
                    if (ev.Kind <= CombatEventKind.ModuleDamage
                        || ev.Kind == CombatEventKind.CrewIncapacitated)
                    {
                        Damaged.Add(c.Slot);
                        // One matching event is enough to mark the slot.
                        break;
                    }
                }
                // Runs before ClearEvents so destruction that happened inside State.Tick is still
                // reported this tick.
                ReportDeath(c);
                // Clearing here makes PendingEvents hold only the current tick's events, which is
                // what Crits' before/after counting depends on.
                c.State.ClearEvents();
            }
        }

        // -- projectiles ---------------------------------------------------

        private bool StepProjectile(Projectile p, float dt)
        {
            // Both endpoints are computed from the start state and elapsed time rather than
            // integrated, so the path matches the client replay tick for tick.
            var p0 = Ballistics.PositionAt(p.Origin, p.Velocity, p.Time);
            var p1 = Ballistics.PositionAt(p.Origin, p.Velocity, p.Time + dt);
            p.Time += dt;
            Vector3 delta = p1 - p0;
            float segmentLength = delta.Length();
            // A near-zero segment keeps the shot alive with Time already advanced, but Travelled
            // unchanged.
            if (segmentLength < 1e-6f) return false;
            Vector3 dir = delta / segmentLength;

            // terrain first
            float terrainDistance = float.PositiveInfinity;
            // The terrain ray covers only this tick's segment, only the world layers, and ignores
            // triggers.
            if (UnityEngine.Physics.Raycast(ToUnity(p0), ToUnity(dir), out UnityEngine.RaycastHit hit,
                    segmentLength, GameLayers.WorldMask, UnityEngine.QueryTriggerInteraction.Ignore))
                terrainDistance = hit.distance;

            // nearest vehicle (bounding-sphere gate, then exact path test)
            Combatant target = null;
            float best = float.PositiveInfinity;
            foreach (var c in _combatants)
            {
                if (c == p.Shooter) continue;
                var pose = PoseOf(c.Vehicle.State);
                // Cheap gate: the distance from the vehicle's position to the segment must be
                // within its bounding radius before the exact hull test runs.
                float boundsDistance = DistanceToSegment(pose.Position, p0, dir, segmentLength);
                if (boundsDistance > c.State.Model.BoundingRadius) continue;
                float d = ShotPath.FirstContact(c.State.Model, pose, p0, dir, segmentLength,
                    p.Shell, _probe);
                if (d < best)
                {
                    best = d;
                    target = c;
                }
            }

            // A vehicle wins a tie with terrain. A same-team contact stops the shot through
            // HitAlly without damage.
            if (target != null && best <= terrainDistance)
            {
                if (target.Team == p.Shooter.Team) HitAlly(p, target, p0 + dir * best);
                else HitVehicle(p, target, p0, dir, best);
                return true;
            }
            if (!float.IsPositiveInfinity(terrainDistance))
            {
                var point = p0 + dir * terrainDistance;
                bool explode = p.Shell.Kind == ShellKind.HighExplosive;
                if (explode) Splash(p, point, null);
                Ended.Add(new ShotEndMsg { ShotId = p.Id, Shooter = p.Shooter.Slot,
                    Point = point, Target = ShotEndMsg.NoTarget, Outcome = ShotOutcome.Passed,
                    Exploded = explode });
                return true;
            }
            // Only ticks without a hit add their length, so HitVehicle adds the contact distance
            // itself.
            p.Travelled += segmentLength;
            // The shot ends at p1 once the summed path length reaches the shell's MaxDistance or
            // p1 falls below KillHeight.
            if (p.Travelled >= p.Shell.MaxDistance || p1.Y < KillHeight)
            {
                Ended.Add(new ShotEndMsg { ShotId = p.Id, Shooter = p.Shooter.Slot,
                    Point = p1, Target = ShotEndMsg.NoTarget, Outcome = ShotOutcome.Passed });
                return true;
            }
            return false;
        }

        private void HitVehicle(Projectile p, Combatant target, Vector3 p0, Vector3 dir,
            float contactDistance)
        {
            var pose = PoseOf(target.Vehicle.State);
            // Travelled excludes the current segment. For example, 300 already travelled plus a
            // contact 4.5 into this tick gives 304.5 for the falloff lookup.
            float impactDistance = p.Travelled + contactDistance;
            float penetration = CombatRules.PenetrationAt(p.Shell, impactDistance) * p.PenetrationRoll;
            // HP and crit count are snapshot before ApplyTrace so Credit and CreditCrits can work
            // from the differences.
            float hpBefore = target.State.Hp;
            ShellTracer.Trace(target.State.Model, pose, p0, dir,
                ShotPath.HitTraceLength(contactDistance, p.Shell),
                p.Shell, penetration, p.DamageRoll, _rng, _trace,
                p.Shooter.Vehicle.Def.Traits?.Deadeye ?? 0f);
            int critsBefore = Crits(target.State);
            target.State.ApplyTrace(_trace, _rng);
            Credit(p.Shooter, target, hpBefore);
            CreditCrits(p.Shooter, target, critsBefore);
            p.Shooter.Hits++;
            if (_trace.PrimaryPenetrated) p.Shooter.Penetrations++;

            // The reported point is the first armour contact in world space, or the path point at
            // contact distance, and an explosion point overrides both.
            Vector3 point = _trace.Contacts.Count > 0
                ? pose.HullToWorld(_trace.Contacts[0].HullPoint)
                : p0 + dir * contactDistance;
            if (_trace.ExplosionPoint.HasValue)
            {
                point = _trace.ExplosionPoint.Value;
                // Splash runs after ApplyTrace and reads the fresh _trace, so a penetrated direct
                // target does not also take splash.
                Splash(p, point, target);
            }

            var contacts = new List<ShotContactNet>();
            foreach (var ts in _trace.Contacts)
            {
                contacts.Add(new ShotContactNet
                {
                    Result = ts.Result, HullPoint = ts.HullPoint, Thickness = ts.Thickness,
                    ImpactAngle = ts.ImpactAngle,
                    EffectiveArmor = ts.EffectiveArmor, Penetration = ts.PenetrationBefore,
                });
            }
            Ended.Add(new ShotEndMsg
            {
                ShotId = p.Id, Shooter = p.Shooter.Slot, Point = point,
                Target = target.Slot, Outcome = _trace.Outcome,
                Exploded = _trace.ExplosionPoint.HasValue
                    || (p.Shell.Kind == ShellKind.HighExplosive && _trace.PrimaryPenetrated),
                HpDamage = (ushort)Clamp(hpBefore - target.State.Hp),
                Contacts = contacts,
            });
            ReportDeath(target);
        }

        /// <summary>
        /// Allies take no damage. An HE shell still splashes, but Splash skips the shooter's team,
        /// so only nearby enemies can be hurt.
        /// </summary>
        private void HitAlly(Projectile p, Combatant ally, Vector3 point)
        {
            bool explode = p.Shell.Kind == ShellKind.HighExplosive;
            if (explode) Splash(p, point, null);
            Ended.Add(new ShotEndMsg
            {
                ShotId = p.Id, Shooter = p.Shooter.Slot, Point = point,
                Target = ally.Slot,
                Outcome = explode ? ShotOutcome.ExplosionOnArmor : ShotOutcome.Ricochet,
                Exploded = explode, Contacts = new List<ShotContactNet>(),
            });
        }

        private void Splash(Projectile p, Vector3 point, Combatant directTarget)
        {
            foreach (var c in _combatants)
            {
                // The shooter's team is never damaged by splash, which also protects the shooter.
                if (c.Team == p.Shooter.Team) continue;
                if (c == directTarget && _trace.PrimaryPenetrated) continue;
                var tracks = _splashTracks;
                tracks.Clear();
                // A SpallLiner factor above 1 counts as a liner; a missing trait defaults to 1,
                // meaning none.
                bool spallLiner = (c.Vehicle.Def.Traits?.SpallLiner ?? 1f) > 1f;
                var pose = PoseOf(c.Vehicle.State);
                float damage = ShellTracer.SplashDamage(c.State.Model, pose, point,
                    p.Shell, p.DamageRoll, spallLiner, tracks, _rng);
                // Combatants untouched by the blast get no credit, events or death check.
                if (damage <= 0f && tracks.Count == 0) continue;
                float hp0 = c.State.Hp;
                int crits0 = Crits(c.State);
                c.State.ApplySplash(damage, tracks, _rng);
                Credit(p.Shooter, c, hp0);
                CreditCrits(p.Shooter, c, crits0);
                ReportDeath(c);
            }
        }

        /// <summary>Vehicle-to-vehicle impact: both sides take damage from mass and closing
        /// speed, softened by each hull's side armour scaled by its spall liner. The faster
        /// vehicle's controlled-impact trait shifts that share of damage from itself onto its
        /// opponent. Each side is credited with the damage it dealt.</summary>
        public void ApplyRam(Combatant a, Combatant b, float closingSpeed)
        {
            // Same-team collisions deal no damage at all.
            if (a.Team == b.Team) return;
            float baseThickA = a.Vehicle.Def.Armor?.Side.Thickness ?? 30f;
            // Effective side thickness is the side armour, or 30 when no armour is defined, times
            // the spall liner factor; for example, 40 × 1.25 gives 50.
            float linerA = baseThickA * (a.Vehicle.Def.Traits?.SpallLiner ?? 1f);
            float baseThickB = b.Vehicle.Def.Armor?.Side.Thickness ?? 30f;
            float linerB = baseThickB * (b.Vehicle.Def.Traits?.SpallLiner ?? 1f);
            var (dmgA, dmgB) = CollisionDamage.Ram(a.Vehicle.Mass, b.Vehicle.Mass, closingSpeed,
                linerA, linerB);
            float speedA = UnityEngine.Mathf.Abs(a.Vehicle.Sim.ForwardSpeed);
            float speedB = UnityEngine.Mathf.Abs(b.Vehicle.Sim.ForwardSpeed);
            // The faster vehicle by absolute forward speed is the aggressor; on equal speeds that
            // is a.
            Combatant aggressor = speedA >= speedB ? a : b;
            float controlled = aggressor.Vehicle.Def.Traits?.ControlledImpact ?? 0f;
            // The trait applies only when positive and the aggressor moves faster than 1. With 0.2
            // the opponent's damage is multiplied by 1.2 and the aggressor's by 0.8.
            if (controlled > 0f && UnityEngine.Mathf.Abs(aggressor.Vehicle.Sim.ForwardSpeed) > 1f)
            {
                if (aggressor == a)
                {
                    dmgB *= 1f + controlled;
                    dmgA *= 1f - controlled;
                }
                else
                {
                    dmgA *= 1f + controlled;
                    dmgB *= 1f - controlled;
                }
            }
            if (dmgA <= 0f && dmgB <= 0f) return;
            float hpA = a.State.Hp, hpB = b.State.Hp;
            a.State.ApplyDirectDamage(dmgA, DestroyReason.RamDeath);
            b.State.ApplyDirectDamage(dmgB, DestroyReason.RamDeath);
            // Each side is credited with the HP the other lost; Credit ignores non-positive
            // changes.
            Credit(b, a, hpA);
            Credit(a, b, hpB);
            ReportDeath(a); ReportDeath(b);
        }

        /// <summary>Uncontrolled fall: damage from the impact speed.</summary>
        public void ApplyFall(Combatant c, float impactSpeed)
        {
            // No attacker is credited, so a death here goes to whoever last set LastAttacker, or
            // to nobody.
            float damage = CollisionDamage.Fall(c.State.MaxHp, impactSpeed);
            if (damage <= 0f) return;
            c.State.ApplyDirectDamage(damage, DestroyReason.FallDeath);
            ReportDeath(c);
        }

        /// <summary>
        /// Only a positive HP drop counts, and it sets LastAttacker, which ReportDeath later uses
        /// for kill credit.
        /// </summary>
        private void Credit(Combatant shooter, Combatant target, float hpBefore)
        {
            float done = hpBefore - target.State.Hp;
            if (done <= 0f) return;
            Damaged.Add(target.Slot);
            target.LastAttacker = shooter.Slot;
            target.DamageReceived += done;
            shooter.DamageDealt += done;
            DamageDone?.Invoke(shooter, target, done);
        }

        /// <summary>
        /// Optional hooks, invoked synchronously while damage and deaths are being applied.
        /// </summary>
        public Action<Combatant, Combatant, float> DamageDone;
        public Action<Combatant, Combatant, int> CritsDone;
        public Action<Combatant, Combatant> Killed;

        /// <summary>Counts the pending module-damage, module-destroyed and crew-incapacitated events.</summary>
        private static int Crits(VehicleCombatState s)
        {
            // Because PendingEvents is cleared each Tick, comparing counts before and after one
            // application isolates the crits that application caused.
            int n = 0;
            foreach (var ev in s.PendingEvents)
            {
                if (ev.Kind == CombatEventKind.ModuleDamage || ev.Kind == CombatEventKind.ModuleDestroyed
                    || ev.Kind == CombatEventKind.CrewIncapacitated) n++;
            }
            return n;
        }

        private void CreditCrits(Combatant shooter, Combatant target, int before)
        {
            int after = Crits(target.State);
            int n = after - before;
            if (n <= 0) return;
            Damaged.Add(target.Slot);
            CritsDone?.Invoke(shooter, target, n);
        }

        /// <summary>
        /// The kill goes to the last attacker only when that combatant exists and is on the other
        /// team. Otherwise Killed receives null as the killer, while the message still carries the
        /// raw killer slot.
        /// </summary>
        private void ReportDeath(Combatant c)
        {
            if (!c.State.IsDestroyed || c.DeathReported) return;
            c.DeathReported = true;
            byte killer = c.LastAttacker >= 0 ? (byte)c.LastAttacker : VehicleDestroyedMsg.NoKiller;
            // Find returns the first combatant with that slot, or null when none matches.
            var killerCombatant = _combatants.Find(x => x.Slot == killer);
            if (killerCombatant != null && killerCombatant.Team != c.Team)
                killerCombatant.Kills++;
            Killed?.Invoke(killerCombatant != null && killerCombatant.Team != c.Team ? killerCombatant : null, c);
            Destroyed.Add(new VehicleDestroyedMsg
            {
                Slot = c.Slot,
                Killer = killer,
                Reason = c.State.Destroyed,
            });
        }

        // -- mapping to the interim vehicle ---------------------------------

        private static (float speedKph, float hullRate, float turretRate) Kinematics(Combatant c)
        {
            // ForwardSpeed times 3.6 gives km/h (10 becomes 36), and the hull yaw rate is
            // converted from radians to degrees per second. The turret rate is passed unchanged.
            return (UnityEngine.Mathf.Abs(c.Vehicle.Sim.ForwardSpeed) * 3.6f,
                    UnityEngine.Mathf.Abs(c.Vehicle.State.AngularVelocity.y) * UnityEngine.Mathf.Rad2Deg,
                    c.Vehicle.Sim.TurretYawRate);
        }

        /// <summary>
        /// Converts the Unity-typed vehicle state into the System.Numerics pose used by the shared
        /// combat code.
        /// </summary>
        public static VehiclePose PoseOf(in VehicleState s)
        {
            return new VehiclePose(
                MathConversions.ToNumerics(s.Position),
                MathConversions.ToNumerics(s.Rotation),
                s.TurretYaw, s.GunPitch);
        }

        private static float DistanceToSegment(Vector3 point, Vector3 origin, Vector3 dir, float length)
        {
            // Projects the point onto the ray and clamps to the segment. With origin 0, dir +X,
            // length 10 and point (12, 3, 0), t = 10 and the distance is about 3.6.
            float t = Math.Max(0f, Math.Min(length, Vector3.Dot(point - origin, dir)));
            return (origin + dir * t - point).Length();
        }

        private static UnityEngine.Vector3 ToUnity(Vector3 v) => new UnityEngine.Vector3(v.X, v.Y, v.Z);
        /// <summary>
        /// Rounds to the nearest integer, then clamps to 0..65535 so the ushort cast cannot wrap.
        /// </summary>
        private static int Clamp(float value) => UnityEngine.Mathf.Clamp(UnityEngine.Mathf.RoundToInt(value), 0, 65535);
    }
}
