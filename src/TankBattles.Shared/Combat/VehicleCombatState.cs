using System;
using System.Collections.Generic;
using Content = TankBattles.Shared.Content;

namespace TankBattles.Shared.Combat
{
    /// <summary>
    /// Complete combat state of one vehicle: the armour model, module health, crew, the fire,
    /// gun ammo (kept per shell type) and the aiming model.
    /// </summary>
    /// <remarks>
    /// One HP pool; when <see cref="Hp"/> hits zero the vehicle is destroyed. The key modules —
    /// engine, ammo rack, fuel tank, radio, tracks, gun, turret rotator, surveying — have their
    /// own health: a module whose health is spent breaks and repairs over time to half its
    /// health. A broken engine or track immobilizes the vehicle, a broken rotator jams the turret
    /// and a broken gun cannot fire. A broken ammo rack detonates (instant kill), a broken fuel
    /// tank starts a fire.
    /// Not thread-safe — the simulation is driven by one tick.
    /// </remarks>
    public sealed class VehicleCombatState
    {
        public const float TrackRepairTime = 8f;
        public const float ModuleRepairTime = 11f;
        public const float RegenFraction = 0.5f;
        public const float MinFireStartingDamage = 8f;
        public const float FireBurnFractionPerSec = 0.03f;
        public const float FireDecayMin = 7f;
        public const float FireDecayMax = 11f;

        public readonly Content.VehicleDef Def;
        public readonly ArmorModel Model;
        public readonly AimingModel Aiming;
        public readonly ModuleState[] Modules;   // ModuleKind .. Surveying (Crew is not a module)
        public readonly CrewMember[] Crew;

        /// <summary>The shells unspent in the ammunition rack, per shell index of the gun.</summary>
        public readonly int[] Ammo;

        private readonly List<CombatEvent> _events = new List<CombatEvent>();
        private float _fireStrength;
        private float _fireDecay;
        private float _fireTime;
        private bool _intuitionReady = true;

        /// <summary>Random source for the intuition trait; null disables it.</summary>
        public ICombatRandom IntuitionRng;

        /// <summary>The index of the shell in the breech, or -1 when the breech is empty.</summary>
        public int LoadedShell { get; private set; } = -1;

        /// <summary>The vehicle's hit points; at zero the vehicle is destroyed.</summary>
        public float MaxHp { get; }
        public float Hp { get; private set; }
        public DestroyReason Destroyed { get; private set; }

        /// <summary>
        /// The consumable slots; an empty slot is null.
        /// </summary>
        public readonly ConsumableState[] Consumables = new ConsumableState[3];

        public bool IsDestroyed => Destroyed != DestroyReason.NotDestroyed;
        public bool OnFire => _fireStrength > 0;
        public bool AmmoRackExploded { get; private set; }

        /// <summary>The shell selected for loading; reloads chamber it.</summary>
        public int SelectedShell { get; private set; }

        /// <summary>Simulation-seconds until the breech is loaded and the reload indicator shows 0.</summary>
        public float ReloadLeft { get; private set; }
        public float ReloadTotal { get; private set; }

        // === Module impairment modifiers (recomputed on every module transition) ===
        public float EnginePowerFactor { get; private set; } = 1f;
        public float HullTraverseFactor { get; private set; } = 1f;
        public float TurretTraverseFactor { get; private set; } = 1f;
        public bool CanFire { get; private set; } = true;       // Gun not destroyed
        public float ReloadFactor { get; private set; } = 1f;   // loader skill
        public IReadOnlyList<CombatEvent> PendingEvents => _events;

        public VehicleCombatState(Content.VehicleDef def)
        {
            Def = def;
            Model = ArmorModel.For(def);
            Aiming = new AimingModel(def);
            MaxHp = Math.Max(1, def.HpStock);
            Hp = MaxHp;

            ModuleHealthDef m = def.Modules ?? new ModuleHealthDef
            {
                Engine = 100f,
                AmmoRack = 100f,
                FuelTank = 100f,
                Track = 100f,
                Gun = 80f,
                EngineFireChance = 0.2f,
            };
            // radio, rotator and surveying health grow with the vehicle's tier
            float tierModuleHealth = 40f + 10f * (Content.Catalog.FindVehicle(def.Id)?.Tier ?? 5);
            Modules = new[]
            {
                NewModule(ModuleKind.Engine, m.Engine, ModuleRepairTime),
                NewModule(ModuleKind.AmmoRack, m.AmmoRack, ModuleRepairTime),
                NewModule(ModuleKind.FuelTank, m.FuelTank, ModuleRepairTime),
                NewModule(ModuleKind.Radio, tierModuleHealth, ModuleRepairTime),
                NewModule(ModuleKind.TrackLeft, m.Track, TrackRepairTime),
                NewModule(ModuleKind.TrackRight, m.Track, TrackRepairTime),
                NewModule(ModuleKind.Gun, m.Gun, ModuleRepairTime),
                NewModule(ModuleKind.TurretRotator, tierModuleHealth * 1.5f, ModuleRepairTime),
                NewModule(ModuleKind.Surveying, tierModuleHealth, ModuleRepairTime),
            };

            Crew = new CrewMember[Model.Crew.Length];
            for (int i = 0; i < Crew.Length; i++)
                Crew[i] = new CrewMember { Roles = Model.Crew[i] };

            var shells = def.Gun.Shells;
            Ammo = new int[shells.Length];
            int[] given = def.Setup?.Ammo;
            if (given != null && given.Length == shells.Length)
            {
                Array.Copy(given, Ammo, Ammo.Length);
            }
            else
            {
                // the gun's ammo capacity, split by the shells' default shares
                int total = def.Gun.Ammo, assigned = 0;
                for (int i = 0; i < shells.Length; i++)
                {
                    Ammo[i] = (int)Math.Floor(total * shells[i].DefaultShare);
                    assigned += Ammo[i];
                }
                if (assigned < total && shells.Length > 0) Ammo[0] += total - assigned;
            }
            // the consumable slots from the setup
            string[] slots = def.Setup?.Consumables;
            for (int i = 0; i < Consumables.Length; i++)
            {
                if (slots != null && i < slots.Length)
                {
                    Content.ConsumableDef c =
                        Content.Outfit.FindConsumable(slots[i]);
                    if (c != null) Consumables[i] = new ConsumableState { Def = c };
                }
            }
            // a starting load; the selection falls back when there is no ammunition
            SelectedShell = Math.Max(0, Array.FindIndex(Ammo, a => a > 0));
            LoadedShell = (Ammo.Length > 0 && Ammo[SelectedShell] > 0) ? SelectedShell : -1;
            if (LoadedShell >= 0) Ammo[LoadedShell]--;   // start loaded
            RecomputeModifiers();
        }

        private ModuleState NewModule(ModuleKind kind, float maxHealth, float repairTime)
        {
            float max = Math.Max(1f, maxHealth);
            float regen = max * RegenFraction;
            float repairSpeed = Def.Traits?.RepairSpeed ?? 1f;
            return new ModuleState
            {
                Kind = kind,
                MaxHealth = max,
                RegenHealth = regen,
                Health = max,
                RepairPerSec = regen / repairTime * repairSpeed,
            };
        }

        public ModuleState Module(ModuleKind kind)
        {
            foreach (ModuleState s in Modules) if (s.Kind == kind) return s;
            return null;
        }

        /// <summary>Clears the events that have just been drained (called by the battle).</summary>
        public void ClearEvents() => _events.Clear();

        // === Derived modifiers ===

        /// <summary>Engine or track destroyed, or the vehicle destroyed -> the vehicle can no longer move.</summary>
        public bool Immobilized { get; private set; }
        /// <summary>Turret rotator destroyed -> the turret is jammed on the spot.</summary>
        public bool TurretJammed { get; private set; }

        /// <summary>
        /// The mean skill of the crew members in a role, 0..100.
        /// </summary>
        /// <remarks>
        /// A role nobody holds works at 100%. A knocked-out member contributes nothing, or its
        /// share of the jack-of-all-trades trait while the commander is up; with the commander
        /// knocked out every other member works at 90%.
        /// </remarks>
        public float RoleSkill(CrewRoles role)
        {
            float sum = 0; int n = 0;
            bool commanderDown = false;
            for (int i = 0; i < Crew.Length; i++)
                if ((Crew[i].Roles & CrewRoles.Commander) != 0 && Crew[i].KnockedOut)
                    commanderDown = true;
            // the jack-of-all-trades relief spreads over the knocked-out members
            float relief = 0f;
            float jackOfAllTrades = Def.Traits?.JackOfAllTrades ?? 0f;
            if (jackOfAllTrades > 0 && !commanderDown)
            {
                int down = 0;
                for (int i = 0; i < Crew.Length; i++)
                    if (Crew[i].KnockedOut) down++;
                if (down > 0) relief = 100f * jackOfAllTrades / down;
            }
            for (int i = 0; i < Crew.Length; i++)
            {
                if ((Crew[i].Roles & role) == 0) continue;
                n++;
                if (Crew[i].KnockedOut)
                    sum += relief;
                else if (commanderDown && (Crew[i].Roles & CrewRoles.Commander) == 0)
                    sum += 90f;                                   // the commander's absence
                else
                    sum += 100f;
            }
            return n == 0 ? 100f : sum / n;
        }

        /// <summary>
        /// The skill scaling: 0.875/(0.00375 × skill + 0.5) — 1.75 at 0 and 1 at 100, the
        /// coefficient for aiming time, aiming spread and reload; the progressive factor is its
        /// inverse.
        /// </summary>
        public static float DegradingFactor(float skill) => 0.875f / (0.00375f * skill + 0.5f);
        public static float ProgressiveFactor(float skill) => (0.00375f * skill + 0.5f) / 0.875f;

        private void RecomputeModifiers()
        {
            ModuleCondition engine = Module(ModuleKind.Engine).Condition;
            ModuleCondition gun = Module(ModuleKind.Gun).Condition;
            ModuleCondition rotator = Module(ModuleKind.TurretRotator).Condition;

            // the driver's skill directly scales engine power, and the
            // gunner's skill the turret traverse
            float driverFactor = ProgressiveFactor(RoleSkill(CrewRoles.Driver));
            float gunnerSkill = RoleSkill(CrewRoles.Gunner);
            EnginePowerFactor = (engine == ModuleCondition.Damaged ? 0.5f : 1f)
                                * driverFactor;
            HullTraverseFactor = driverFactor;
            Immobilized = IsDestroyed || engine == ModuleCondition.Destroyed
                          || Module(ModuleKind.TrackLeft).Condition == ModuleCondition.Destroyed
                          || Module(ModuleKind.TrackRight).Condition == ModuleCondition.Destroyed;
            TurretJammed = IsDestroyed || rotator == ModuleCondition.Destroyed;
            TurretTraverseFactor = (rotator == ModuleCondition.Damaged ? 0.5f : 1f)
                                   * ProgressiveFactor(gunnerSkill);
            CanFire = !IsDestroyed && gun != ModuleCondition.Destroyed;
            ReloadFactor = DegradingFactor(RoleSkill(CrewRoles.Loader));
            // a damaged gun further multiplies the aiming spread after the skill formula
            Aiming.MultFactor = DegradingFactor(gunnerSkill)
                                * (gun == ModuleCondition.Damaged ? Def.Gun.WhileGunDamagedFactor : 1f);
            Aiming.AimTimeFactor = DegradingFactor(gunnerSkill);
        }

        // === Gun, ammunition, reload ===

        /// <summary>A shell in the breech and a living gun: the trigger works.</summary>
        public bool ReadyToFire => CanFire && LoadedShell >= 0 && ReloadLeft <= 0f;

        /// <summary>The shell type now in the breech; null when empty.</summary>
        public ShellDef LoadedShellDef
            => LoadedShell < 0 ? null : Def.Gun.Shells[LoadedShell];

        /// <summary>Shoots: the breech empties and the reload begins.</summary>
        public bool TryFire(out ShellDef shell)
        {
            shell = null;
            if (!ReadyToFire) return false;
            shell = Def.Gun.Shells[LoadedShell];
            LoadedShell = -1;
            StartReload();
            return true;
        }

        /// <summary>
        /// The shell-select buttons and keys: selects another shell type.
        /// </summary>
        /// <remarks>
        /// A loaded shell of another type goes back to its rack and a fresh reload starts; the
        /// intuition trait may swap it instantly instead.
        /// </remarks>
        public void SelectShell(int index)
        {
            if (index < 0 || index >= Ammo.Length || index == SelectedShell || IsDestroyed) return;
            if (Ammo[index] <= 0 && LoadedShell != index) return;
            SelectedShell = index;
            if (LoadedShell >= 0 && LoadedShell != index)
            {
                // the intuition trait: sometimes the swap is instant — once per loading
                // of the breech
                float intuition = Def.Traits?.Intuition ?? 0f;
                if (intuition > 0f && _intuitionReady && Ammo[index] > 0 && IntuitionRng != null
                    && IntuitionRng.Next01() < intuition)
                {
                    Ammo[LoadedShell]++;
                    Ammo[index]--;
                    LoadedShell = index;
                    _intuitionReady = false;
                    return;
                }
                Ammo[LoadedShell]++;           // the chamber goes back to its rack
                LoadedShell = -1;
            }
            if (LoadedShell != index) StartReload();
        }

        private void StartReload()
        {
            if (Ammo[SelectedShell] <= 0)      // chambering from the next shell type with ammo
            {
                int next = Array.FindIndex(Ammo, a => a > 0);
                if (next < 0) { ReloadLeft = ReloadTotal = 0f; return; }
                SelectedShell = next;
            }
            // adrenaline rush: a faster reload below 10% HP
            float rush = Def.Traits != null && Def.Traits.AdrenalineRush
                         && Hp < MaxHp * 0.10f ? 0.909f : 1f;
            ReloadTotal = Def.Gun.ReloadS * ReloadFactor * rush;
            ReloadLeft = ReloadTotal;
            _intuitionReady = true;            // a fresh loading of the breech
        }

        // === Damage (the HP scheme) ===

        /// <summary>
        /// Applies the result of a shot through the armour model: the penetrator's HP damage and
        /// its module strikes.
        /// </summary>
        public void ApplyTrace(TraceResult trace, ICombatRandom rng)
        {
            if (IsDestroyed) return;
            if (trace.HpDamage > 0f) DamageHp(trace.HpDamage, DestroyReason.Shot);
            foreach (ModuleDamage md in trace.ModuleDamages)
                ApplyModuleDamage(md, rng);
            RecomputeModifiers();
        }

        /// <summary>
        /// Splash damage: HP damage to the pool and strikes to the tracks.
        /// </summary>
        public void ApplySplash(float hpDamage, List<ModuleDamage> trackDamages, ICombatRandom rng)
        {
            if (IsDestroyed) return;
            if (hpDamage > 0f) DamageHp(hpDamage, DestroyReason.Shot);
            if (trackDamages != null)
                foreach (ModuleDamage md in trackDamages) ApplyModuleDamage(md, rng);
            RecomputeModifiers();
        }

        /// <summary>Reduces the HP pool; records an event for the battle.</summary>
        private void DamageHp(float amount, DestroyReason reason)
        {
            if (IsDestroyed || amount <= 0f) return;
            float dealt = Math.Min(Hp, amount);
            Hp -= dealt;
            _events.Add(new CombatEvent { Kind = CombatEventKind.HpDamage, Amount = dealt });
            if (Hp <= 0f) Destroy(reason);
        }

        /// <summary>
        /// Applies one module strike, or knocks out a crew member.
        /// </summary>
        private void ApplyModuleDamage(ModuleDamage md, ICombatRandom rng)
        {
            if (IsDestroyed || md.Damage <= 0f) return;
            if (md.Kind == ModuleKind.Crew)
            {
                if (md.CrewIndex < 0 || md.CrewIndex >= Crew.Length || Crew[md.CrewIndex].KnockedOut)
                    return;
                // the crew protection trait: sometimes the blow passes
                float crewProtection = Def.Traits?.CrewProtection ?? 1f;
                if (crewProtection < 1f && rng.Next01() > crewProtection) return;
                Crew[md.CrewIndex].KnockedOut = true;
                _events.Add(new CombatEvent
                {
                    Kind = CombatEventKind.CrewKnockedOut,
                    CrewIndex = md.CrewIndex,
                });
                // the whole crew knocked out destroys the vehicle
                if (Array.TrueForAll(Crew, c => c.KnockedOut))
                    Destroy(DestroyReason.CrewKilled);
                return;
            }
            ModuleState m = Module(md.Kind);
            if (m == null) return;
            bool wasDead = m.Broken;
            ModuleCondition old = m.Condition;
            m.Health = Math.Max(0f, m.Health - md.Damage);
            if (m.Health <= 0f) m.Broken = true;
            // a heavy engine hit may start a fire
            if (md.Kind == ModuleKind.Engine && md.Damage >= MinFireStartingDamage && !OnFire
                && rng.Next01() < (Def.Modules?.EngineFireChance ?? 0.20f))
                StartFire(rng);

            if (m.Broken && !wasDead)
            {
                _events.Add(new CombatEvent { Kind = CombatEventKind.ModuleDestroyed, Module = md.Kind });
                if (md.Kind == ModuleKind.AmmoRack)
                {
                    // the ammo rack detonates
                    AmmoRackExploded = true;
                    Destroy(DestroyReason.AmmoRackExplosion);
                }
                else if (md.Kind == ModuleKind.FuelTank && !OnFire)
                    StartFire(rng);   // fuel burns from a destroyed fuel tank
            }
            else if (m.Condition != old)
            {
                _events.Add(new CombatEvent { Kind = CombatEventKind.ModuleDamaged, Module = md.Kind });
            }
        }

        private void StartFire(ICombatRandom rng)
        {
            _fireStrength = 100f;
            _fireDecay = (FireDecayMin + (FireDecayMax - FireDecayMin) * rng.Next01())
                         * (Def.Traits?.FireExtinguishSpeed ?? 1f);
            _fireTime = 0f;
            _events.Add(new CombatEvent { Kind = CombatEventKind.FireStarted });
        }

        /// <summary>
        /// Puts the fire out and records the event.
        /// </summary>
        private void Extinguish()
        {
            if (_fireStrength <= 0f) return;
            _fireStrength = 0f;
            _events.Add(new CombatEvent { Kind = CombatEventKind.FireExtinguished });
        }

        private void Destroy(DestroyReason reason)
        {
            if (IsDestroyed) return;
            Destroyed = reason;
            _fireStrength = 0f;
            LoadedShell = -1;
            ReloadLeft = 0f;
            _events.Add(new CombatEvent { Kind = CombatEventKind.Destroyed, Amount = (float)reason });
            RecomputeModifiers();
        }

        // === Effects and ticks ===

        /// <summary>
        /// Applies damage to the vehicle's HP pool outside the armour model, through the same
        /// path as a penetrator's HP damage.
        /// </summary>
        public void ApplyDirectDamage(float amount, DestroyReason reason)
        {
            DamageHp(amount, reason);
            RecomputeModifiers();
        }

        /// <summary>
        /// Simulation-second tick: the burning HP drain and its extinguishing, module repair over
        /// time, the reload clock and the aiming model under the current motion.
        /// </summary>
        public void Tick(float dt, float speedKmh, float hullYawDegS, float turretYawDegS)
        {
            if (IsDestroyed) return;

            // fire: an auto extinguisher puts it out after half a second, otherwise it burns
            // the HP pool until its strength decays
            if (_fireStrength > 0f)
            {
                _fireTime += dt;
                if (_fireTime >= 0.5f && UseAutoExtinguisher())
                {
                    Extinguish();
                }
                else
                {
                    DamageHp(MaxHp * FireBurnFractionPerSec * dt, DestroyReason.Fire);
                    _fireStrength -= _fireDecay * dt;
                    if (_fireStrength <= 0f && !IsDestroyed)
                    {
                        _fireStrength = 0f;               // burns out
                        _events.Add(new CombatEvent { Kind = CombatEventKind.FireExtinguished });
                    }
                    if (IsDestroyed) return;
                }
            }

            // module repair-over-time up to the regen health
            bool repaired = false;
            foreach (ModuleState s in Modules)
            {
                if (!s.Broken) continue;   // only broken modules repair
                s.Health = Math.Min(s.RegenHealth, s.Health + s.RepairPerSec * dt);
                if (s.Health >= s.RegenHealth)
                {
                    s.Broken = false;
                    repaired = true;
                    _events.Add(new CombatEvent { Kind = CombatEventKind.ModuleRepaired, Module = s.Kind });
                }
            }
            if (repaired) RecomputeModifiers();

            // reload clock; the breech loads the selected shell when the reload ends
            if (ReloadLeft > 0f)
            {
                ReloadLeft = Math.Max(0f, ReloadLeft - dt);
                if (ReloadLeft <= 0f && LoadedShell < 0 && Ammo[SelectedShell] > 0)
                {
                    LoadedShell = SelectedShell;
                    Ammo[SelectedShell]--;
                }
            }

            // aiming drive: the turret drive is cut with a jammed rotator
            Aiming.Update(dt, speedKmh, hullYawDegS, TurretJammed ? 0f : turretYawDegS);
        }

        /// <summary>HP fraction of the vehicle for the battle.</summary>
        public float HpFraction => Hp / MaxHp;

        /// <summary>Bit mask of the slots whose consumable was used or is passive.</summary>
        public byte ConsumablesUsedMask
        {
            get
            {
                byte mask = 0;
                for (int i = 0; i < Consumables.Length; i++)
                    if (Consumables[i] != null && (Consumables[i].Used || Consumables[i].Def.Passive))
                        mask |= (byte)(1 << i);
                return mask;
            }
        }

        /// <summary>Uses the consumable in a slot; false when it had nothing to do.</summary>
        public bool UseConsumable(int slot)
        {
            if (IsDestroyed || slot < 0 || slot >= Consumables.Length) return false;
            ConsumableState c = Consumables[slot];
            if (c == null || c.Used || c.Def.Passive) return false;
            bool applied = false;
            switch (c.Def.Kind)
            {
                case Content.ConsumableKind.RepairKitSmall:
                {   // tracks first when broken, then the first impaired module in repair order
                    ModuleState l = Module(ModuleKind.TrackLeft), r = Module(ModuleKind.TrackRight);
                    if (l.Broken || r.Broken) { applied |= RepairFully(l); applied |= RepairFully(r); }
                    else
                    {
                        foreach (ModuleKind k in RepairOrder)
                        {
                            ModuleState m = Module(k);
                            if (m != null && m.Condition != ModuleCondition.Working)
                            { applied = RepairFully(m); break; }
                        }
                    }
                    break;
                }
                case Content.ConsumableKind.RepairKitLarge:
                    foreach (ModuleState m in Modules)
                        if (m.Condition != ModuleCondition.Working) applied |= RepairFully(m);
                    break;
                case Content.ConsumableKind.FirstAidSmall:
                {   // one crewman revived: driver, gunner, loader, commander, radio operator
                    foreach (CrewRoles role in HealOrder)
                    {
                        int i = Array.FindIndex(Crew, x => x.KnockedOut && (x.Roles & role) != 0);
                        if (i >= 0) { Crew[i].KnockedOut = false; applied = true; break; }
                    }
                    break;
                }
                case Content.ConsumableKind.FirstAidLarge:
                    foreach (CrewMember cm in Crew)
                        if (cm.KnockedOut) { cm.KnockedOut = false; applied = true; }
                    break;
                case Content.ConsumableKind.ExtinguisherManual:
                    if (OnFire) { Extinguish(); applied = true; }
                    break;
            }
            if (!applied) return false;
            c.Used = true;
            RecomputeModifiers();
            return true;
        }

        private bool RepairFully(ModuleState m)
        {
            if (m == null || (m.Condition == ModuleCondition.Working && m.Health >= m.MaxHealth))
                return false;
            m.Health = m.MaxHealth;
            m.Broken = false;
            _events.Add(new CombatEvent { Kind = CombatEventKind.ModuleRepaired, Module = m.Kind });
            return true;
        }

        /// <summary>Debug mid-battle restore: full health, crew revived, fire out.</summary>
        public void DebugRestore()
        {
            if (IsDestroyed) return;
            Hp = MaxHp;
            _fireStrength = 0f;
            foreach (ModuleState m in Modules) { m.Health = m.MaxHealth; m.Broken = false; }
            foreach (CrewMember cm in Crew) cm.KnockedOut = false;
            RecomputeModifiers();
        }

        /// <summary>Spends the unused auto-extinguisher; true when one was there.</summary>
        private bool UseAutoExtinguisher()
        {
            foreach (ConsumableState c in Consumables)
                if (c != null && !c.Used && c.Def.Kind == Content.ConsumableKind.ExtinguisherAuto)
                { c.Used = true; return true; }
            return false;
        }

        /// <summary>
        /// Per slot, whether the battle spent the consumable: used ones, and passive ones other
        /// than the auto-extinguisher — permanent ones never.
        /// </summary>
        public bool[] ConsumedInBattle()
        {
            bool[] used = new bool[Consumables.Length];
            for (int i = 0; i < used.Length; i++)
            {
                ConsumableState c = Consumables[i];
                if (c != null)
                    used[i] = !c.Def.Permanent
                              && ((c.Def.Passive && c.Def.Kind != Content.ConsumableKind.ExtinguisherAuto)
                                  || c.Used);
            }
            return used;
        }
        private static readonly ModuleKind[] RepairOrder = {
            ModuleKind.Engine, ModuleKind.Gun, ModuleKind.TurretRotator,
            ModuleKind.AmmoRack, ModuleKind.FuelTank, ModuleKind.Radio, ModuleKind.Surveying };
        private static readonly CrewRoles[] HealOrder = {
            CrewRoles.Driver, CrewRoles.Gunner, CrewRoles.Loader, CrewRoles.Commander, CrewRoles.RadioOperator };
    }
}
