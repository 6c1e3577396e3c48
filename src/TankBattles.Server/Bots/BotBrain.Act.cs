using TankBattles.Shared.Battle;
using TankBattles.Shared.Combat;
using TankBattles.Shared.Content;
using TankBattles.Simulation;
using UnityEngine;

namespace TankBattles.Server.Bots
{
    /// <summary>The per-tick half of the bot: aiming and firing, driving along the steer point,
    /// and the consumables. Goals, paths and the target pick live in BotBrain.cs.</summary>
    public sealed partial class BotBrain
    {
        const float TickDt = 0.02f;                      // one server tick
        const float YieldLimit = 2.5f;                   // s an ally ahead may hold the bot
        const float StuckWindow = 20f;                   // s within which repeated sticking calls a detour

        // ---------------------------------------------------------------- Aim
        /// <summary>Aim at the current target with lead and aim error; pull the trigger once
        /// the reaction time has passed, the gun has settled on it and the line is clear.</summary>
        bool AimAndFire(float now, ServerCombat.Combatant me, IBotSenses senses, ref InputCommand input, bool battleActive)
        {
            if (_target < 0 || !senses.TryGet(Slot, (byte)_target, out var contact) || !contact.Alive) return false;
            var v = me.Vehicle;
            v.Sim.GunPose(in v.State, out Vector3 gun, out Vector3 gunDir);

            Vector3 body = contact.Position + Vector3.up * 1.4f;
            float distance = Vector3.Distance(gun, body);
            float speed = ServerCombat.BallisticSpeedOf(me);
            float flight = speed > 1f ? distance / speed : 0f;
            if (now >= _aimErrorUntil)
            {
                // a fresh wobble every second or so; skilled bots wobble less
                _aimError = new Vector3(Gauss(), Gauss() * 0.5f, Gauss()) * Lerp(1.6f, 0.25f);
                _aimErrorUntil = now + 0.6f + Rand() * 0.8f;
            }
            Vector3 aim = body + contact.Velocity * (flight * (1f + _leadError)) + _aimError;
            input.AimPoint = MathConversions.ToNumerics(aim);

            ChooseShell(me.State, contact, distance);
            input.Shell = _shell;

            // the deliberate aim: the barrel must stay on the aim point for a while
            float tolerance = Lerp(3f, 1f);
            bool aligned = Vector3.Angle(Flat(gunDir), Flat(aim - gun)) <= tolerance;
            if (!aligned) _alignedSince = -1f;
            else if (_alignedSince < 0f) _alignedSince = now;

            if (!battleActive || now < _targetSince || _alignedSince < 0f) return true;
            if (now - _alignedSince < Lerp(0.9f, 0.25f)) return true;
            if (!_targetClear || !me.State.ReadyToFire) return true;
            if (!senses.ClearShot(gun, aim) || VehicleInLine(gun, aim, senses, _target)) return true;
            input.Flags |= InputFlags.Fire;
            return true;
        }

        // ---------------------------------------------------------------- Drive
        /// <summary>Steer for the steer point of the current path; yield to allies ahead, and
        /// back out with a turn when stuck (a detour when it keeps happening).</summary>
        void Drive(float now, ServerCombat.Combatant me, IBotSenses senses, BotMap map, ref InputCommand input)
        {
            if (map?.Nav == null) { _why = "no nav"; return; }
            var s = me.Vehicle.State;

            if (now < _unstuckUntil)
            {
                input.Throttle = (sbyte)_unstuckThrottle;
                input.Steer = (sbyte)_unstuckSteer;
                _why = "unstuck";
                return;
            }

            if (!_hasSteer || Goal == GoalKind.Hold || Goal == GoalKind.None)
            {
                // stand; a holding bot turns its front toward the target
                input.Throttle = 0;
                if (Goal == GoalKind.Hold && _target >= 0 && senses.TryGet(Slot, (byte)_target, out var t))
                {
                    float toTarget = SignedAngle(in s, t.Position);
                    if (Mathf.Abs(toTarget) > 25f) input.Steer = (sbyte)(toTarget > 0f ? 1 : -1);
                }
                _stuckTime = 0f;
                _why = "hold";
                return;
            }

            float angle = SignedAngle(in s, _steerPoint);
            int steer = Mathf.Abs(angle) > 6f ? (angle > 0f ? 1 : -1) : 0;
            int throttle = Mathf.Abs(angle) < 60f ? 1 : 0; // far off-axis: pivot first

            if (throttle != 0 && AllyAhead(in s, senses))
            {
                _yieldTime += TickDt;
                if (_yieldTime < YieldLimit) { throttle = 0; _why = "yield"; }
            }
            else _yieldTime = 0f;

            if (throttle != 0 && Mathf.Abs(me.Vehicle.Sim.ForwardSpeed) < StuckSpeed) _stuckTime += TickDt;
            else _stuckTime = 0f;
            if (_stuckTime > StuckAfter)
            {
                _stuckTime = 0f;
                if (now - _stuckWindowStart > StuckWindow) { _stuckWindowStart = now; _stuckCount = 0; }
                _stuckCount++;
                _unstuckThrottle = -1;
                _unstuckSteer = Rand() < 0.5f ? -1 : 1;
                _unstuckUntil = now + 1.2f + Rand() * 0.8f;
                if (_stuckCount >= 3)
                {
                    Detour(now, in s, map.Nav, 14f);
                    _stuckCount = 0;
                    _stuckWindowStart = now;
                }
                _why = "stuck";
                throttle = _unstuckThrottle;
                steer = _unstuckSteer;
            }

            input.Throttle = (sbyte)throttle;
            input.Steer = (sbyte)steer;
            if (_why.Length == 0) _why = throttle == 0 ? "pivot" : "drive";
        }

        /// <summary>A living ally close ahead of the hull.</summary>
        bool AllyAhead(in VehicleState s, IBotSenses senses)
        {
            for (int i = 0; i < senses.SlotCount; i++)
            {
                if (i == Slot || senses.TeamOf((byte)i) != Team) continue;
                if (!senses.TryGet(Slot, (byte)i, out var c) || !c.Alive) continue;
                Vector3 local = Quaternion.Inverse(s.Rotation) * (c.Position - s.Position);
                if (local.z > 0f && local.z < c.Radius + 8f && Mathf.Abs(local.x) < c.Radius * 0.5f + 2f) return true;
            }
            return false;
        }

        // ---------------------------------------------------------------- Consumables
        /// <summary>Repair a broken track, heal knocked-out crew and put out a fire after a
        /// reaction delay; whether a track is repaired at all is decided once per break.</summary>
        void UseConsumables(float now, VehicleCombatState state, ref InputCommand input)
        {
            bool track = (state.Module(ModuleKind.TrackLeft)?.Broken ?? false) || (state.Module(ModuleKind.TrackRight)?.Broken ?? false);
            if (!track) _trackBrokenAt = -1f;
            else
            {
                if (_trackBrokenAt < 0f) { _trackBrokenAt = now; _willRepair = Rand() < Lerp(0.4f, 0.95f); }
                if (_willRepair && now - _trackBrokenAt >= Lerp(3f, 0.6f))
                    input.Flags |= SlotFlag(state, ConsumableKind.RepairKitSmall, ConsumableKind.RepairKitLarge);
            }

            bool crew = false;
            foreach (var c in state.Crew) if (c.KnockedOut) crew = true;
            if (!crew) _crewHurtAt = -1f;
            else
            {
                if (_crewHurtAt < 0f) _crewHurtAt = now;
                if (now - _crewHurtAt >= Lerp(4f, 1f))
                    input.Flags |= SlotFlag(state, ConsumableKind.FirstAidSmall, ConsumableKind.FirstAidLarge);
            }

            if (!state.OnFire) _fireAt = -1f;
            else
            {
                if (_fireAt < 0f) _fireAt = now;
                if (now - _fireAt >= Lerp(1.2f, 0.3f))
                    input.Flags |= SlotFlag(state, ConsumableKind.ExtinguisherManual, ConsumableKind.ExtinguisherAuto);
            }
        }
    }
}
