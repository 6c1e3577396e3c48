using UnityEngine;
using System.Collections.Generic;
using TankBattles.Shared.Battle;
using TankBattles.Shared.Content;
using TankBattles.Shared.Combat;

namespace TankBattles.Simulation
{
    // =====================================================================
    // State transitions
    // =====================================================================

    /// <summary>Mutable pose of one vehicle. Reused buffer; no per-tick alloc.</summary>
    public struct VehicleState
    {
        public Vector3 Position;       // world, hull frame origin
        public Quaternion Rotation;    // hull orientation
        public Vector3 Velocity;       // world, m/s
        public Vector3 AngularVelocity;// world, rad/s
        public float TurretYaw;        // deg, relative to hull
        public float GunPitch;         // deg, +up

        public static VehicleState At(Vector3 position, float yawDeg) => new() {
            Position = position,
            Rotation = Quaternion.Euler(0f, yawDeg, 0f),
        };

        public VehicleNetState ToNet() => new() {
            Position = this.Position.ToNumerics(),
            Rotation = this.Rotation.ToNumerics(),
            Velocity = this.Velocity.ToNumerics(),
            AngularVelocity = this.AngularVelocity.ToNumerics(),
            TurretYaw = TurretYaw,
            GunPitch = GunPitch,
        };

        public static VehicleState FromNet(in VehicleNetState s) => new() {
            Position = s.Position.ToUnity(),
            Rotation = s.Rotation.ToUnity(),
            Velocity = s.Velocity.ToUnity(),
            AngularVelocity = s.AngularVelocity.ToUnity(),
            TurretYaw = s.TurretYaw,
            GunPitch = s.GunPitch,
        };
    }

    /// <summary>Control inputs for one tick, taken from an input command.</summary>
    public struct VehicleControls
    {
        public int Throttle;
        public int Steer;
        public Vector3 AimPoint;
        public bool GunLocked;
        public float SpeedFactor;

        public static VehicleControls From(in InputCommand c) => new() {
            Throttle = c.Throttle,
            Steer = c.Steer,
            AimPoint = c.AimPoint.ToUnity(),
            GunLocked = c.GunLocked,
            SpeedFactor = CruiseControl.SpeedFactor(c.Flags),
        };
    }

    /// <summary>Component health outputs consumed by the sim.</summary>
    public struct VehicleModifiers
    {
        public float PowerFactor;
        public float HullTraverseFactor;
        public float TurretTraverseFactor;
        public bool Immobilized;
        public bool TurretJammed;
        public bool Dead;

        public static readonly VehicleModifiers None = new() {
            PowerFactor = 1f, HullTraverseFactor = 1f, TurretTraverseFactor = 1f,
        };
    }

    public static class MathConversions
    {
        public static System.Numerics.Vector3 ToNumerics(this UnityEngine.Vector3 v) => new(v.x, v.y, v.z);
        public static UnityEngine.Vector3 ToUnity(this System.Numerics.Vector3 v) => new(v.X, v.Y, v.Z);
        public static System.Numerics.Quaternion ToNumerics(this UnityEngine.Quaternion q) => new(q.x, q.y, q.z, q.w);
        public static UnityEngine.Quaternion ToUnity(this System.Numerics.Quaternion q)
            => new(q.X, q.Y, q.Z, q.W);
    }

    // =====================================================================
    // Vehicle instance
    // =====================================================================

    /// <summary>
    /// One physical vehicle: state + geometry + its simulation, and a GameObject carrying the
    /// hull box collider used for physics queries. Forces are integrated manually by VehicleSim.
    /// </summary>
    public sealed class SimVehicle
    {
        private const int VehicleLayer = GameLayers.Vehicle;

        public readonly byte Slot;
        public readonly VehicleDef Def;
        public readonly VehicleGeometry Geometry;
        public readonly VehicleSim Sim;
        public readonly GameObject Body;
        public readonly BoxCollider Hull;
        public VehicleState State;

        public SimVehicle(byte slot, VehicleDef def, Transform parent, VehicleState initial)
        {
            Slot = slot;
            Def = def;
            Geometry = new VehicleGeometry(def);
            Sim = new VehicleSim(Geometry);

            Body = new GameObject($"Vehicle {slot} ({def.Id})") { layer = VehicleLayer };
            Body.transform.SetParent(parent, false);
            Hull = Body.AddComponent<BoxCollider>();
            Hull.center = Geometry.HullCenter;
            Hull.size = Geometry.HullHalfExtents * 2f;

            State = initial;
            SyncCollider();
        }

        public float Mass => Def.MassKg;

        /// <summary>Push the authoritative pose onto the body transform (query layer).</summary>
        public void SyncCollider()
            => Body.transform.SetPositionAndRotation(State.Position, State.Rotation);

        public void Destroy()
        {
            UnityEngine.Object.Destroy(Body);
        }
    }

    // =====================================================================
    // Vehicle↔vehicle collision
    // =====================================================================

    /// <summary>
    /// Impulse-based resolution of vehicle-to-vehicle contact, on the authoritative poses.
    /// Pairs whose centres are beyond their combined reach are skipped; overlapping hulls are
    /// pushed apart along the penetration normal, split by mass (p_a = depth·m_b/Σm), and a
    /// closing velocity along the normal gets the restitution impulse
    /// j = (1+e)·(−v_rel·n) / (1/m_a + 1/m_b). Each returned Impact carries the closing speed
    /// before resolution.
    /// </summary>
    public static class VehicleCollisions
    {
        public struct Impact
        {
            public SimVehicle A;
            public SimVehicle B;
            public float ClosingSpeed;
        }

        /// <summary>Coefficient of restitution.</summary>
        public const float Restitution = 0.1f;

        public static void ResolveAll(
            IReadOnlyList<SimVehicle> vehicles,
            List<Impact> impacts = null)
        {
            for (int a = 0; a < vehicles.Count; a++)
                for (int b = a + 1; b < vehicles.Count; b++)
                {
                    float closing = ResolvePair(vehicles[a], vehicles[b], bStatic: false);
                    if (closing > 0f && impacts != null)
                        impacts.Add(new Impact { A = vehicles[a], B = vehicles[b], ClosingSpeed = closing });
                }
        }

        /// <summary>Resolve one vehicle against the others, treating them as immovable.</summary>
        public static void ResolveAgainstStatic(SimVehicle self, IReadOnlyList<SimVehicle> others)
        {
            foreach (var other in others)
                if (other != self) ResolvePair(self, other, bStatic: true);
        }

        private static float ResolvePair(SimVehicle a, SimVehicle b, bool bStatic)
        {
            // Broad phase: sum of reaches (0.6·Length each); the penetration test runs only
            // on candidates.
            float reach = a.Geometry.Length * 0.6f + b.Geometry.Length * 0.6f;
            if ((a.State.Position - b.State.Position).sqrMagnitude > reach * reach) return 0f;

            if (!Physics.ComputePenetration(
                    a.Hull, a.State.Position, a.State.Rotation,
                    b.Hull, b.State.Position, b.State.Rotation,
                    out Vector3 n, out float depth))
                return 0f;

            // Mass-weighted split of the positional correction (p_a ∝ m_b). An immovable
            // counterpart takes no part.
            float ma = a.Mass;
            float mb = bStatic ? float.PositiveInfinity : b.Mass;
            float fa = bStatic ? 1f : mb / (ma + mb);
            a.State.Position += n * (depth * fa);
            if (!bStatic) b.State.Position -= n * (depth * (1f - fa));

            // Restitution impulse along n.
            Vector3 va = a.State.Velocity;
            Vector3 vb = bStatic ? Vector3.zero : b.State.Velocity;
            float vrn = Vector3.Dot(va - vb, n);
            if (vrn >= 0f) return 0f; // separating — position corrected, no kick

            float invB = bStatic ? 0f : 1f / mb;
            float jn = -(1f + Restitution) * vrn / (1f / ma + invB);
            a.State.Velocity += n * (jn / ma);
            if (!bStatic) b.State.Velocity -= n * (jn * invB);
            return -vrn;
        }
    }

    public sealed class VehicleGeometry
    {
        public readonly VehicleDef Def;
        /// <summary>Physical layout the dimensions below are read from.</summary>
        public readonly VehicleLayout Layout;
        public readonly float Length, Width, Clearance;   // m (overall)
        public readonly float HullHeight, TurretHeight, TurretRadius;
        public readonly Vector3 HullCenter;               // local
        public readonly Vector3 HullHalfExtents;
        public readonly Vector3 CenterOfMass;             // local
        public readonly Vector3 Inertia;                  // diagonal, box approximation
        public readonly int WheelsPerSide;
        public readonly float WheelRadius;
        public readonly Vector2[] Wheels;                 // (local x, local z)
        public readonly float TrackGauge, ContactLength;
        public readonly Vector3 TurretPivot;              // hull-local
        public readonly Vector3 GunPivotInTurret;         // turret-local
        public readonly float BarrelLength;               // m

        /// <summary>Static spring sag under each wheel's share of the weight at rest.</summary>
        public const float StaticSag = 0.08f;
        /// <summary>Elastic travel above the static line — the compression stroke. Past it the
        /// spring stiffens sharply as a bump stop.</summary>
        public const float TravelUp = 0.18f;
        /// <summary>Damping ratio of the suspension relative to critical damping per wheel.</summary>
        public const float DampingRatio = 0.35f;

        public readonly float SpringK;                    // N/m at rest
        /// <summary>Vertical lift above the wheel top from which each suspension cast starts,
        /// so the probe begins above a kerb's top face.</summary>
        public const float CastLift = 0.60f;
        public readonly float SpringC;                    // N·s/m
        public readonly Vector3[] HullProbes;             // local, incl. turret roof

        public VehicleGeometry(VehicleDef def)
        {
            Def = def;
            Layout = new VehicleLayout(def);
            var L = Layout;
            Length = L.Length;
            Width = L.Width;
            Clearance = L.Clearance;
            HullHeight = L.HullHeight;
            TurretHeight = L.TurretHeight;
            TurretRadius = L.TurretRadius;
            HullCenter = L.HullCenter.ToUnity();
            HullHalfExtents = L.HullHalfExtents.ToUnity();
            CenterOfMass = L.CenterOfMass.ToUnity();
            float m = def.MassKg, h = HullHeight + TurretHeight * 0.5f;
            Inertia = new Vector3(
                m / 12f * (h * h + Length * Length),
                m / 12f * (Width * Width + Length * Length),
                m / 12f * (Width * Width + h * h));

            WheelsPerSide = L.WheelsPerSide;
            WheelRadius = L.WheelRadius;
            TrackGauge = L.TrackGauge;
            ContactLength = L.ContactLength;
            Wheels = new Vector2[WheelsPerSide * 2];
            for (int i = 0; i < WheelsPerSide; i++)
            {
                float z = L.WheelZ(i);
                Wheels[i] = new Vector2(-TrackGauge * 0.5f, z);
                Wheels[WheelsPerSide + i] = new Vector2(+TrackGauge * 0.5f, z);
            }

            float wheelLoad = m * VehicleSim.Gravity / (WheelsPerSide * 2);
            SpringK = wheelLoad / StaticSag;
            // Critical damping for each wheel's share of the mass, scaled by the damping ratio.
            SpringC = 2f * DampingRatio * Mathf.Sqrt(SpringK * m / (WheelsPerSide * 2));

            TurretPivot = L.TurretPivot.ToUnity();
            GunPivotInTurret = L.GunPivotInTurret.ToUnity();
            BarrelLength = L.BarrelLength;

            float y0 = Clearance, y1 = Clearance + HullHeight;
            float hx = HullHalfExtents.x, hz = HullHalfExtents.z;
            HullProbes = new[] {
                new Vector3(-hx, y0, +hz), new Vector3(+hx, y0, +hz),
                new Vector3(-hx, y0, -hz), new Vector3(+hx, y0, -hz),
                new Vector3(-hx, y1, +hz), new Vector3(+hx, y1, +hz),
                new Vector3(-hx, y1, -hz), new Vector3(+hx, y1, -hz),
                new Vector3(0f, y0, +hz), new Vector3(0f, y0, -hz),
                new Vector3(-hx, y0, 0f), new Vector3(+hx, y0, 0f),
                new Vector3(0f, y0, 0f),
                TurretPivot + new Vector3(0f, TurretHeight, 0f),
            };
        }

        public float WheelTopY => WheelRadius + TravelUp;
        /// <summary>Wheel-centre height at which the spring carries no load.</summary>
        public float WheelFreeY => WheelRadius - StaticSag;
    }

    /// <summary>
    /// Rigid-body vehicle model. Wheels meet the ground through sphere-cast spring/damper
    /// contacts; drive, braking, skid steering and lateral grip act at the mean contact point;
    /// hull probes push back from geometry the hull runs into. The turret and gun are turned
    /// toward the aim point within their traverse and elevation rates.
    /// </summary>
    public sealed class VehicleSim
    {
        // Physical units throughout: m/s, m/s², N, N·m, W.
        public const float Gravity = 9.81f;
        public const float RollingResistance = 0.045f;
        public const float LateralFriction = 0.85f;
        public const float SkidSteerFriction = 0.4f;
        public const float LowSpeedForPower = 1f;   // m/s — below this power is speed-capped
        public const float SpeedGovernorTime = 0.25f;
        public const float YawResponseTime = 0.12f; // s — rate-loop bandwidth for hull turn
        public const float HullProbeStiffness = 300f; // multiples of mass
        public const float HullProbeDamping = 12f;
        /// <summary>Friction coefficient on hull-contact impulses.</summary>
        public const float HullFriction = 0.6f;
        /// <summary>Hull probe penetration taken by the spring before positional correction.</summary>
        public const float HullSlop = 0.12f; // m
        public const float WattsPerHp = 735.5f;

        // Every layer except Ignore Raycast, Water, UI and vehicles.
        private const int GroundMask = GameLayers.WorldMask;

        public readonly VehicleGeometry Geo;
        private readonly float _mass, _power, _maxFwd, _maxRev, _yawRate, _brakeDecel;
        private readonly float _maxWheelForce;   // progressive-shock cap

        public readonly float[] WheelOffset;     // measured per tick, local Y, contact probe
        public TerrainKind Terrain { get; private set; } = TerrainKind.Medium;
        public VehicleModifiers Modifiers = VehicleModifiers.None;

        public bool Grounded { get; private set; }
        public float ForwardSpeed { get; private set; }
        public float LastImpactSpeed { get; private set; } // peak downward speed at landing
        public float TurretYawRate { get; private set; }   // deg/s, last tick

        /// <summary>Muzzle speed used for ballistic gun elevation; zero aims along the straight
        /// line to the aim point.</summary>
        public float ShellSpeed;
        private float _airFallSpeed;

        public VehicleSim(VehicleGeometry geometry)
        {
            Geo = geometry;
            var d = geometry.Def;
            _mass = d.MassKg;
            _power = d.EnginePowerHp * WattsPerHp;
            _maxFwd = d.MaxSpeedForwardKmh / 3.6f;
            _maxRev = d.MaxSpeedReverseKmh / 3.6f;
            _yawRate = d.HullTraverseDegS * Mathf.Deg2Rad;
            _brakeDecel = Mathf.Clamp(d.BrakeForceN * 0.0001f, 2.5f, 6f);
            WheelOffset = new float[geometry.Wheels.Length];
            // Per-wheel force cap: 6 g of the whole weight spread over all wheels.
            _maxWheelForce = 6f * _mass * Gravity / geometry.Wheels.Length;
        }

        // ------------------------------------------------------------------
        #region Per-tick integration

        public void Step(ref VehicleState s, in VehicleControls c, float dt,
                         bool movementLocked, BoxCollider hull)
        {
            Quaternion r = s.Rotation;
            Vector3 up = r * Vector3.up, fwd = r * Vector3.forward;
            Vector3 com = s.Position + r * Geo.CenterOfMass;

            // ---- external forces on the rigid body --------------------
            Vector3 force = Vector3.down * (_mass * Gravity);
            Vector3 torque = Vector3.zero;

            // ---- wheel contacts (suspension) --------------------------
            float normalSum = 0f;
            int contacts = 0;
            float resistance = 0f, gripSum = 0f;
            Vector3 contactNormalSum = Vector3.zero;
            Vector3 contactPointSum = Vector3.zero;

            float restT = Geo.WheelTopY, freeT = Geo.WheelFreeY;
            float castHeight = restT + VehicleGeometry.CastLift;
            float castDist = castHeight - freeT + 0.1f;
            var td = Geo.Def;
            for (int i = 0; i < Geo.Wheels.Length; i++)
            {
                Vector2 w = Geo.Wheels[i];
                Vector3 anchor = s.Position + r * new Vector3(w.x, castHeight, w.y);
                WheelOffset[i] = -0.1f;

                if (!Physics.SphereCast(anchor, Geo.WheelRadius, -up,
                        out RaycastHit hit, castDist,
                        GroundMask, QueryTriggerInteraction.Ignore)) continue;

                float travel = castHeight - hit.distance;
                float compression = travel - freeT;
                WheelOffset[i] = Mathf.Min(travel, restT) - Geo.WheelRadius;
                if (compression <= 0f) continue;

                Vector3 contact = hit.point;
                Vector3 rv = anchor - up * hit.distance - com;
                Vector3 pointVel = s.Velocity + Vector3.Cross(s.AngularVelocity, rv);
                float relVel = -Vector3.Dot(pointVel, up);
                float normalForce = Geo.SpringK * compression + Geo.SpringC * relVel;
                if (normalForce <= 0f) continue;
                // Past the full stroke the spring stiffens sharply as a bump stop.
                if (compression > restT - freeT)
                    normalForce += Geo.SpringK * 8f * (compression - (restT - freeT));
                normalForce = Mathf.Min(normalForce, _maxWheelForce);

                AddForceAtPoint(ref force, ref torque, up * normalForce, contact, com);

                normalSum += normalForce;
                contacts++;
                int tier = (int)TerrainOf(hit.collider);
                resistance += td.TerrainResistance[tier];
                gripSum += TractionByTerrain[tier];
                contactNormalSum += hit.normal;
                contactPointSum += contact;
            }

            Grounded = contacts > 0;
            if (Grounded)
            {
                float meanResistance = resistance / contacts;
                float meanGrip = gripSum / contacts;
                contactNormalSum.Normalize();
                Vector3 contactPoint = contactPointSum / contacts;
                // Terrain tier from the mean rolling resistance against the vehicle's table.
                Terrain = meanResistance <= td.TerrainResistance[0] + 0.01f ? TerrainKind.Hard
                    : meanResistance >= td.TerrainResistance[2] - 0.01f ? TerrainKind.Soft
                    : TerrainKind.Medium;

                // ---- planar drive + lateral friction ------------------
                Vector3 fwdPlane = Vector3.ProjectOnPlane(fwd, contactNormalSum).normalized;
                Vector3 lat = Vector3.Cross(contactNormalSum, fwdPlane);

                bool controlsLocked = movementLocked || Modifiers.Immobilized || Modifiers.Dead;
                int throttle = controlsLocked ? 0 : c.Throttle;
                int steer = controlsLocked ? 0 : c.Steer;
                float power = _power * Modifiers.PowerFactor;

                // Yaw: rate loop toward the commanded turn rate, limited by the skid-steer
                // resistance the engine can overcome and by ground grip.
                Vector3 yawAxis = up;
                float yawRate0 = Vector3.Dot(s.AngularVelocity, yawAxis);
                float squeal = SkidSteerFriction * normalSum * Geo.ContactLength * 0.25f * meanResistance;
                float yawCap = squeal > 1f ? power * 0.8f / squeal : _yawRate;
                float yawTarget = steer * Mathf.Min(_yawRate * Modifiers.HullTraverseFactor, yawCap);
                float yawLimit = meanGrip * normalSum * Geo.ContactLength * 0.5f;
                float torqueY = Mathf.Clamp((yawTarget - yawRate0) * Geo.Inertia.y / YawResponseTime, -yawLimit, yawLimit);
                torque += yawAxis * torqueY;

                // Longitudinal: drive & brake
                float slipSpeed = Mathf.Abs(yawRate0) * squeal;
                float progress = Vector3.Dot(s.Velocity, fwdPlane);
                float gravForwardForce = Vector3.Dot(Vector3.down * (_mass * Gravity), fwdPlane);
                float maxLongForce = meanGrip * normalSum;

                float driveCap = Mathf.Min(Mathf.Max(power * 0.3f, power - slipSpeed) / Mathf.Max(Mathf.Abs(progress), LowSpeedForPower), maxLongForce);
                float brakeCap = Mathf.Min(_brakeDecel * _mass, maxLongForce);
                float driveForce;

                if (throttle != 0 && progress * throttle >= -0.5f)
                {
                    // Driving: proportional loop to the governed speed, capped by engine power
                    // and grip; easing off uses the brakes.
                    float goal = (throttle > 0 ? _maxFwd : -_maxRev) * (c.SpeedFactor > 0f ? Mathf.Min(1f, c.SpeedFactor) : 1f);
                    float want = (goal - progress) * _mass / SpeedGovernorTime;
                    if (want * throttle > 0f)
                        driveForce = Mathf.Clamp(want, -driveCap, driveCap);
                    else
                        driveForce = Mathf.Clamp(want - gravForwardForce, -brakeCap, brakeCap);
                }
                else if (throttle != 0)
                {
                    driveForce = throttle * Mathf.Max(brakeCap, driveCap);
                }
                else
                {
                    // Coast to a stop under full brake authority, holding against the slope.
                    driveForce = Mathf.Clamp(-(progress * _mass / dt + gravForwardForce), -brakeCap, brakeCap);
                }

                // Rolling resistance, never enough to reverse the motion within one tick.
                float rollingForce = RollingResistance * meanResistance * normalSum;
                if (throttle != 0 || Mathf.Abs(progress) > 0.05f)
                    driveForce -= Mathf.Sign(progress) * Mathf.Min(rollingForce, Mathf.Abs(progress) * _mass / dt);

                // Lateral friction + apply the ground reaction to the body
                float lateralVelocity = Vector3.Dot(s.Velocity, lat);
                float gravLatForce = Vector3.Dot(Vector3.down * (_mass * Gravity), lat);
                float lateralLimit = LateralFriction * normalSum * (meanGrip / 0.8f);
                float lateralForce = Mathf.Clamp(-(lateralVelocity * _mass / dt * HullFriction + gravLatForce), -lateralLimit, lateralLimit);

                AddForceAtPoint(ref force, ref torque, fwdPlane * driveForce + lat * lateralForce, contactPoint, com);
            }

            // ---- hull corner contacts ---------------------------------
            HullContacts(ref s, ref force, ref torque, com, dt);

            // ---- integrate --------------------------------------------
            s.Velocity += force / _mass * dt;
            var localTorque = Quaternion.Inverse(r) * torque;
            var angAccel = new Vector3(localTorque.x / Geo.Inertia.x,
                                       localTorque.y / Geo.Inertia.y,
                                       localTorque.z / Geo.Inertia.z);
            s.AngularVelocity += r * angAccel * dt;
            s.AngularVelocity *= 1f - HullFriction * dt;   // bulk friction on spin

            s.Velocity = Vector3.ClampMagnitude(s.Velocity, 80f);
            s.AngularVelocity = Vector3.ClampMagnitude(s.AngularVelocity, 8f);

            Vector3 priorCom = s.Position + r * Geo.CenterOfMass;
            float angle = s.AngularVelocity.magnitude * dt;
            if (angle > 1e-7f)
                r = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, s.AngularVelocity.normalized) * r;
            r = Normalize(r);
            Vector3 nextCom = priorCom + s.Velocity * dt;

            s.Rotation = r;
            s.Position = nextCom - r * Geo.CenterOfMass;

            // ---- depenetrate static geometry (hull box) ---------------
            // The hull collider doubles as the world-blocking volume; OverlapBox finds static
            // geometry it has been driven into and ejects it along the minimum penetration axis.
            // Body-vs-body contact is resolved by VehicleCollisions.
            if (hull != null) DepenetrateWorld(ref s, hull);

            LastImpactSpeed = 0f;
            if (!Grounded) _airFallSpeed = Mathf.Max(_airFallSpeed, -s.Velocity.y);
            else if (_airFallSpeed > 0f) { LastImpactSpeed = _airFallSpeed; _airFallSpeed = 0f; }
            ForwardSpeed = Vector3.Dot(s.Velocity, s.Rotation * Vector3.forward);

            // ---- turret aim -------------------------------------------
            float yawBefore = s.TurretYaw;
            StepTurret(ref s, in c, dt);
            TurretYawRate = Mathf.Abs(Mathf.DeltaAngle(yawBefore, s.TurretYaw)) / dt;
        }

        private void HullContacts(ref VehicleState s, ref Vector3 force, ref Vector3 torque,
                                  Vector3 com, float dt)
        {
            float k = HullProbeStiffness * _mass;
            float b = HullProbeDamping * _mass;
            float maxNormal = 2.5f * _mass * Gravity;

            // Every hull probe casts from the CoM outward; geometry met before the probe point
            // pushes back with a spring/damper capped at 2.5 g, plus friction. Depth beyond the
            // slop is also corrected positionally, averaged over the probes in contact.
            Vector3 nearCorrection = Vector3.zero;
            int nearCount = 0;
            foreach (var lp in Geo.HullProbes)
            {
                Vector3 point = s.Position + s.Rotation * lp;
                Vector3 ray = point - com;
                float dist = ray.magnitude;
                if (dist < 1e-3f) continue;
                Vector3 dir = ray / dist;

                if (!Physics.Raycast(com, dir, out RaycastHit hit, dist,
                        GroundMask, QueryTriggerInteraction.Ignore)) continue;
                float compression = dist - hit.distance;
                Vector3 rawNormal = hit.normal;
                Vector3 armR = point - com;
                Vector3 vel = s.Velocity + Vector3.Cross(s.AngularVelocity, armR);
                float rel = Vector3.Dot(vel, rawNormal);
                float impulse = Mathf.Min(k * Mathf.Min(compression, HullSlop) - b * rel, maxNormal);
                if (compression > HullSlop)
                {
                    nearCorrection += rawNormal * ((compression - HullSlop) * Mathf.Max(0f, -Vector3.Dot(rawNormal, dir)));
                    nearCount++;
                }

                if (impulse <= 0f) continue;
                Vector3 tangential = vel - rawNormal * rel;
                Vector3 friction = tangential.sqrMagnitude > 1e-6f
                    ? -tangential.normalized * Mathf.Min(HullFriction * impulse, tangential.magnitude * _mass / dt * 0.2f)
                    : Vector3.zero;
                AddForceAtPoint(ref force, ref torque, rawNormal * impulse + friction,
                                point, com);
            }

            if (nearCount > 0)
            {
                Vector3 restore = nearCorrection / nearCount * 0.5f;
                s.Position += restore;

                Vector3 n = restore.normalized;
                float vn = Vector3.Dot(s.Velocity, n);
                if (vn < 0f)
                {
                    s.Velocity -= n * vn;
                }
            }
        }

        private readonly Collider[] _overlap = new Collider[16];
        public static readonly HashSet<Collider> GroundColliders = new HashSet<Collider>();

        /// <summary>Eject the hull box from overlapping static geometry other than terrain and
        /// registered ground colliders, removing inbound velocity along each correction.</summary>
        private void DepenetrateWorld(ref VehicleState s, BoxCollider hull)
        {
            int n = Physics.OverlapBoxNonAlloc(
                s.Position + s.Rotation * Geo.HullCenter, Geo.HullHalfExtents,
                _overlap, s.Rotation, GroundMask, QueryTriggerInteraction.Ignore);
            for (int i = 0; i < n; i++)
            {
                var other = _overlap[i];
                if (other is TerrainCollider || GroundColliders.Contains(other)) continue;
                if (Physics.ComputePenetration(
                        hull, s.Position, s.Rotation,
                        other, other.transform.position, other.transform.rotation,
                        out Vector3 dir, out float dist))
                {
                    s.Position += dir * dist;
                    float into = Vector3.Dot(s.Velocity, dir);
                    if (into < 0f) s.Velocity -= dir * into;
                }
            }
        }

        private void StepTurret(ref VehicleState s, in VehicleControls c, float dt)
        {
            if (c.GunLocked || Modifiers.Dead) return;
            var def = Geo.Def;

            Vector3 pivotWorld = s.Position + s.Rotation * Geo.TurretPivot;
            Vector3 toTarget = Quaternion.Inverse(s.Rotation) * (c.AimPoint - pivotWorld);
            var flat = new Vector2(toTarget.x, toTarget.z);
            if (flat.sqrMagnitude < 0.25f) return;

            float desiredYaw = Mathf.Atan2(toTarget.x, toTarget.z) * Mathf.Rad2Deg;
            float diff = Mathf.DeltaAngle(s.TurretYaw, desiredYaw);
            float maxTravel = Modifiers.TurretJammed
                ? 0f : def.TurretTraverseDegS * Modifiers.TurretTraverseFactor * dt;
            s.TurretYaw = Mathf.Repeat(s.TurretYaw + Mathf.Clamp(diff, -maxTravel, maxTravel) + 180f, 360f) - 180f;

            // With a known shell speed, lay the gun at the ballistic elevation for the
            // horizontal range instead of the straight line. The pitch clamp is the gun
            // mount's own envelope.
            Quaternion hullYawed = s.Rotation * Quaternion.Euler(0f, s.TurretYaw, 0f);
            Quaternion gunYaw = hullYawed;
            Vector3 pivot2 = pivotWorld + hullYawed * Geo.GunPivotInTurret;
            Vector3 toAim = c.AimPoint - pivot2;
            if (ShellSpeed > 0f)
            {
                var horizontal = new Vector3(toAim.x, 0f, toAim.z);
                float range = horizontal.magnitude;
                if (range > 0.01f)
                {
                    float level = Ballistics.ElevationDeg(range, toAim.y, ShellSpeed) * Mathf.Deg2Rad;
                    toAim = horizontal / range * Mathf.Cos(level) + Vector3.up * Mathf.Sin(level);
                }
            }

            Vector3 local = Quaternion.Inverse(gunYaw) * toAim;
            float desiredPitch = Mathf.Atan2(local.y, new Vector2(local.x, local.z).magnitude) * Mathf.Rad2Deg;
            desiredPitch = Mathf.Clamp(desiredPitch, -def.GunDepressionDeg, def.GunElevationDeg);
            float maxRise = def.GunElevationSpeedDegS * dt;
            s.GunPitch += Mathf.Clamp(desiredPitch - s.GunPitch, -maxRise, maxRise);
        }
        #endregion

        /// <summary>Measure each wheel's offset for presentation from the given pose. Applies
        /// no forces; not part of the physics step.</summary>
        public void ProbeWheels(in VehicleState s)
        {
            Vector3 up = s.Rotation * Vector3.up;
            float restT = Geo.WheelTopY, freeT = Geo.WheelFreeY;
            float castHeight = restT + VehicleGeometry.CastLift, castDist = castHeight - freeT + 0.1f;
            for (int i = 0; i < Geo.Wheels.Length; i++)
            {
                Vector2 w = Geo.Wheels[i];
                Vector3 anchor = s.Position + s.Rotation * new Vector3(w.x, castHeight, w.y);
                WheelOffset[i] = Physics.SphereCast(anchor, Geo.WheelRadius, -up,
                        out RaycastHit hit, castDist, GroundMask, QueryTriggerInteraction.Ignore)
                    ? Mathf.Min(castHeight - hit.distance, restT) - Geo.WheelRadius
                    : -0.1f;
            }
        }

        /// <summary>World-space gun pivot and pitched barrel direction this tick, for the LoS
        /// and tracer probes.</summary>
        public void GunPose(in VehicleState s, out Vector3 pivot, out Vector3 direction)
        {
            Quaternion yaw = s.Rotation * Quaternion.Euler(0f, s.TurretYaw, 0f);
            pivot = s.Position + s.Rotation * Geo.TurretPivot + yaw * Geo.GunPivotInTurret;
            direction = yaw * Quaternion.Euler(-s.GunPitch, 0f, 0f) * Vector3.forward;
        }

        public static TerrainKind TerrainOf(Collider collider) =>
            (collider.sharedMaterial != null ? collider.sharedMaterial.name : null) is { } name
            ? name.StartsWith("Hard") ? TerrainKind.Hard
            : name.StartsWith("Soft") ? TerrainKind.Soft
            : TerrainKind.Medium
            : TerrainKind.Medium;

        private static void AddForceAtPoint(ref Vector3 force, ref Vector3 torque,
                                            Vector3 f, Vector3 point, Vector3 com)
        {
            force += f;
            torque += Vector3.Cross(point - com, f);
        }

        private static Quaternion Normalize(Quaternion q)
        {
            float m = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return m < 1e-6f ? Quaternion.identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }

        /// <summary>Ground traction coefficient, indexed by TerrainKind.</summary>
        public static readonly float[] TractionByTerrain = { 0.9f, 0.8f, 0.62f };
    }
}
