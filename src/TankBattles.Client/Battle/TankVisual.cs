/*
 * Builds and animates the on-screen model of one vehicle. The constructor either instantiates a
 * prefab model or, when none loads, assembles meshes from the vehicle's armor bodies; both sit
 * under a sway pivot that tilts the hull. Each frame the caller passes simulation state to Apply,
 * which places the root, aims turret and gun, sets wheel heights and drives tracks, exhaust, dust
 * and sound. Animate then steps hull sway, barrel recoil and the flight of a blown-off turret.
 * Recoil, SetBurning, SetDestroyed and AddHitMark respond to events, and SetDestroyed sets a
 * one-way wreck flag that later calls check. Materials and generated meshes are static and shared
 * by all instances.
 */
using System.Collections.Generic;
using TankBattles.Shared.Combat;
using TankBattles.Shared.Content;
using TankBattles.Simulation;
using UnityEngine;
using Object = UnityEngine.Object;
using MathNet = System.Numerics;

namespace TankBattles.Client.Battle
{
    /// <summary>
    /// Визуальная модель машины: корпус с раскачкой, поворотная башня, пушка с откатом,
    /// катки и гусеницы, выхлоп и пыль, пожар, гибель и следы попаданий.
    /// Если готовой модели машины нет, меш собирается из плит ее бронемодели.
    /// </summary>
    public sealed class TankVisual
    {
        /// <summary>
        /// Top object; Apply sets its world position and rotation from the simulation each frame.
        /// </summary>
        public readonly GameObject Root;
        private readonly Transform _turret;
        private readonly Transform _gun;
        private readonly Transform _barrel;
        private readonly Transform[] _wheels;
        private readonly VehicleGeometry _geo;
        private readonly Transform _marks;
        /// <summary>
        /// Child of Root that tilts with hull pitch and roll; the model, turret, wheels and hit
        /// marks all hang under it.
        /// </summary>
        private readonly Transform _sway;
        private bool _destroyed;
        private Vector3 _turretFlightVelocity;
        private Vector3 _turretSpin;
        private Vector3 _lastPosition;
        private Quaternion _lastRotation;
        private bool _hasLast;
        /// <summary>
        /// Barrel's local z at rest, which recoil offsets from; in the built-mesh path it stays 0
        /// because the barrel node is created at the gun origin.
        /// </summary>
        private float _barrelRest;
        private float _recoilStroke;
        private float _recoilBack;
        private float _recoilReturn;
        /// <summary>
        /// x is pitch and y is roll, both in degrees; _swayRate holds their rates in degrees per
        /// second.
        /// </summary>
        private Vector2 _swayAngle;
        private Vector2 _swayRate;
        private Material _body;
        private Material _bodyBurnt;
        private Material _trackMat;
        private Material _trackBurnt;
        private MaterialPropertyBlock _mpb;
        public static bool DevTrace;
        public static FxLibrary Fx;
        private GameObject _fire;
        private float _lastSpeed;
        public TankSound Sound;
        private static Mesh _cylinder;
        private static Material _paintUssr;
        private static Material _paintGermany;
        private static Material _track;
        private static Material _metal;
        private static Material _burnt;
        private static Material _markPen;
        private static Material _markHit;
        /// <summary>
        /// Sway acts as a damped spring: natural frequency 8 rad/s, damping ratio 0.4, at most 4
        /// degrees per shot, with roll scaled by 0.6 against pitch.
        /// </summary>
        private const float SwayOmega = 8f;
        private const float SwayDamping = 0.4f;
        private const float SwayDegPerKick = 3f;
        private const float SwayMaxDeg = 4f;
        private const float SwayRollShare = 0.6f;
        /// <summary>
        /// Last applied turret yaw and gun pitch; AddHitMark uses them to rebuild the pose when it
        /// looks up the armor face that was hit.
        /// </summary>
        private float _turretYaw;
        private float _gunPitch;
        private ArmorModel _armor;
        private int _decals;

        public Transform Muzzle { get; }

        private readonly List<Renderer> _renderers = new List<Renderer>();
        /// <summary>
        /// -1 while the turret is attached; otherwise the seconds since an ammo-rack explosion
        /// threw it off.
        /// </summary>
        private float _turretFlight = -1f;
        /// <summary>
        /// Each entry is a spinning part, its rolling radius in meters, and its side (0 left, 1
        /// right).
        /// </summary>
        private readonly List<(Transform, float, int)> _spinners = new List<(Transform, float, int)>();
        /// <summary>
        /// Each entry is a track renderer, its texture repeats per meter of travel, and its side (0
        /// left, 1 right).
        /// </summary>
        private readonly List<(Renderer, float, int)> _tracks = new List<(Renderer, float, int)>();
        /// <summary>
        /// Meters each track has rolled forward since the first Apply; negative when reversing.
        /// </summary>
        private readonly float[] _sideDistance = new float[2];
        /// <summary>
        /// -1 when the barrel is at rest; otherwise the seconds since the last shot.
        /// </summary>
        private float _recoil = -1f;
        private float _traceAt = -1f;
        private readonly List<ParticleSystem> _exhaust = new List<ParticleSystem>();
        private readonly ParticleSystem[] _dust = new ParticleSystem[2];
        /// <summary>
        /// Shared by all instances and keyed by vehicle id plus body name, so each armor body is
        /// meshed once per process.
        /// </summary>
        private static readonly Dictionary<string, Mesh> MeshCache = new Dictionary<string, Mesh>();

        /// <summary>Визуальная модель машины. Устанавливает <see cref="Fx"/>-эффекты, если они заданы.</summary>
        public TankVisual(VehicleGeometry geo, Transform parent, string name)
        {
            _geo = geo;
            // Static materials and the cylinder mesh must be loaded before the built-mesh path
            // below uses them.
            LoadAssets();
            var def = geo.Def;
            Root = new GameObject(name);
            Root.transform.SetParent(parent, false);
            _sway = new GameObject("Sway").transform;
            _sway.SetParent(Root.transform, false);
            _marks = new GameObject("Hit marks").transform;
            _marks.SetParent(_sway, false);
            var prefab = def.Model != null ? Resources.Load<GameObject>("Vehicles/" + def.Model.Name + "/Model") : null;
            // Built-mesh path: only the transforms, renderers and wheels are set up here, with no
            // per-model materials, tracks, spinners or effects.
            if (prefab == null)
            {
                // Ids that start with "ussr" get the USSR paint; every other id gets the German
                // paint.
                var paint = def.Id.StartsWith("ussr") ? _paintUssr : _paintGermany;
                var armor = ArmorModel.For(def);
                var hullPivot = _sway;
                _turret = new GameObject("Turret").transform; _turret.SetParent(hullPivot, false);
                _turret.localPosition = _geo.TurretPivot;
                _gun = new GameObject("Gun").transform; _gun.SetParent(_turret, false);
                _gun.localPosition = _geo.GunPivotInTurret;
                var muzzle = new GameObject("Muzzle").transform; muzzle.SetParent(_gun, false);
                muzzle.localPosition = new Vector3(0f, 0f, _geo.BarrelLength); Muzzle = muzzle;
                _barrel = new GameObject("Barrel").transform; _barrel.SetParent(_gun, false);
                foreach (var body in armor.Bodies)
                {
                    // Turret bodies follow the turret, gun-module barrel bodies follow the
                    // recoiling barrel, other barrel bodies follow the gun, and everything else
                    // stays on the hull.
                    var holder = body.Frame == ArmorFrame.Turret ? _turret
                        : body.Frame == ArmorFrame.Barrel ? (body.Kind == ArmorKind.GunModule ? _barrel : _gun)
                        : hullPivot;
                    var mat = body.Kind == ArmorKind.Track ? _track : body.Kind == ArmorKind.GunModule ? _metal : paint;
                    AddMesh(holder, BodyMesh(def.Id, body), mat, body.Name);
                }
                var wheelR = _geo.WheelRadius;
                var gauge = _geo.Layout.TrackWidth;
                _wheels = new Transform[_geo.Wheels.Length];
                for (var i = 0; i < _geo.Wheels.Length; i++)
                {
                    var wheel = _geo.Wheels[i];
                    // Moves each wheel outward by its side; with a gauge of 2.4, a wheel at x =
                    // -1.0 ends at -1.0 - 1.215 * 0.6 = -1.729.
                    var outboard = Mathf.Sign(wheel.x) * (gauge * 0.5f + 0.015f);
                    var cylinder = AddMesh(hullPivot, _cylinder, _metal, "Wheel");
                    cylinder.transform.localPosition = new Vector3(wheel.x + outboard * SwayRollShare, wheelR, wheel.y);
                    // Unity's built-in cylinder stands on its y axis; turning it 90 degrees about
                    // z lays the axle sideways, along x.
                    cylinder.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
                    // The built-in cylinder is 1 unit wide and 2 units tall, so this gives a wheel
                    // 1.9 radii across and 0.4 gauges wide.
                    cylinder.transform.localScale = new Vector3(wheelR * 1.9f, gauge * 0.2f, wheelR * 1.9f);
                    _wheels[i] = cylinder.transform;
                }
                // From here on _body stays null, so SetDestroyed paints every renderer with the
                // shared burnt material.
                return;
            }

            var model = Object.Instantiate(prefab, _sway, worldPositionStays: false);
            model.name = "Model";
            var nodes = new Dictionary<string, Transform>();
            // Looks up nodes by name; if two nodes share a name, the last one found wins.
            foreach (var node in model.GetComponentsInChildren<Transform>(true)) nodes[node.name] = node;
            var parts = def.Model;
            foreach (var hidden in parts.HiddenNodes)
                if (nodes.TryGetValue(hidden, out var trimmed)) trimmed.gameObject.SetActive(false);
            // Turret and gun nodes are required: the dictionary indexer throws if the prefab lacks
            // them, while barrel and muzzle are optional.
            _turret = nodes[parts.TurretNode];
            _gun = nodes[parts.GunNode];
            _barrel = nodes.TryGetValue(parts.BarrelNode, out var bar) ? bar : null;
            // Reparents the barrel under the gun so recoil moves it along the gun's own z axis.
            if (_barrel != null && _barrel.parent != _gun)
            {
                _barrel.SetParent(_gun, false);
                _barrel.localPosition = Vector3.zero; _barrel.localRotation = Quaternion.identity;
            }
            _barrelRest = _barrel != null ? _barrel.localPosition.z : 0f;
            // Without a muzzle node, shots come from the gun's pivot.
            Muzzle = nodes.TryGetValue(parts.MuzzleNode, out var mz) ? mz : _gun;

            var folder = "Vehicles/" + def.Model.Name + "/";
            _body = Resources.Load<Material>(folder + "Body");
            // With a camo set for this vehicle, the body material is swapped for a painted one
            // chosen by model, nation and camo.
            if (!string.IsNullOrEmpty(def.Setup?.Camo))
                _body = CamoPainter.Paint(_body, def.Model.Name, def.Id.StartsWith("ussr") ? Nation.Ussr : Nation.Germany, def.Setup.Camo);
            _bodyBurnt = Resources.Load<Material>(folder + "BodyBurnt");
            _trackMat = Resources.Load<Material>(folder + "Track");
            _trackBurnt = Resources.Load<Material>(folder + "TrackBurnt");
            _mpb = new MaterialPropertyBlock();
            // Left wheels fill the first half of the array and right wheels the second, and Apply
            // indexes wheelOffsets in that same order.
            var perSide = geo.WheelsPerSide;
            _wheels = new Transform[perSide * 2];
            for (var i = 0; i < perSide; i++)
            {
                _wheels[i] = nodes[$"Susp_L_{i}"];
                _wheels[perSide + i] = nodes[$"Susp_R_{i}"];
            }
            foreach (var r in model.GetComponentsInChildren<Renderer>(true))
            {
                _renderers.Add(r);
                var info = r.GetComponent<VehiclePartInfo>();
                var materials = r.sharedMaterials;
                var isTrack = r.gameObject.name.StartsWith("Track_");
                // Track renderers get the track material in every slot; on other renderers slot 1
                // gets the track material and all other slots get the body material.
                for (var i = 0; i < materials.Length; i++) materials[i] = isTrack || i == 1 ? _trackMat : _body;
                r.sharedMaterials = materials;
                // Track side comes from the name suffix: "_L" is left and anything else is right.
                if (isTrack && info != null) _tracks.Add((r, info.UvPerMeter, r.gameObject.name.EndsWith("_L") ? 0 : 1));
            }
            foreach (var info in model.GetComponentsInChildren<VehiclePartInfo>(true))
                if (info.SpinRadius > 0f) _spinners.Add((info.transform, info.SpinRadius, info.name.Contains("_L") ? 0 : 1));
            // Exhaust and dust are created only when the effect library is set and ready; without
            // it the lists stay empty and the updates that use them do nothing.
            if (Fx != null && Fx.Ready)
            {
                foreach (var tube in new[] { "Exhaust_L", "Exhaust_R" })
                    if (nodes.TryGetValue(tube, out var pipe)) _exhaust.Add(Fx.Exhaust(pipe, Vector3.zero));
                var halfGauge = geo.Layout.TrackGauge * 0.5f;
                for (var side = 0; side < 2; side++)
                    _dust[side] = Fx.TrackDust(Root.transform, new Vector3(side == 0 ? -halfGauge : halfGauge, 0.2f, -geo.Length * 0.45f));
            }
        }

        public Transform Turret => _turret;

        public IReadOnlyList<Renderer> Renderers => _renderers;

        /// <summary>
        /// When wheelOffsets is given, it must hold at least one entry per wheel; the offsets are
        /// added to the wheel radius.
        /// </summary>
        public void Apply(in VehicleState state, float[] wheelOffsets)
        {
            Root.transform.SetPositionAndRotation(state.Position, state.Rotation);
            // Once the turret is blown off, the flight counter never returns to -1, so the
            // simulation stops aiming the wreck's turret and gun.
            if (_turretFlight < 0f)
            {
                _turret.localRotation = Quaternion.Euler(0f, state.TurretYaw, 0f);
                _gun.localRotation = Quaternion.Euler(-state.GunPitch, 0f, 0f);
                _turretYaw = state.TurretYaw; _gunPitch = state.GunPitch;
            }
            if (wheelOffsets != null)
            {
                var pitch = Mathf.Sin(_swayAngle.x * Mathf.Deg2Rad);
                var roll = Mathf.Sin(_swayAngle.y * Mathf.Deg2Rad);
                var com = _geo.CenterOfMass;
                for (var i = 0; i < _wheels.Length; i++)
                {
                    var p = _wheels[i].localPosition;
                    // Shifts each wheel by its lever arm from the center of mass times the sine of
                    // the sway angle, to offset the tilt of the sway pivot; a wheel 2 m ahead
                    // under 2 degrees of pitch moves about 0.07 m.
                    var sus = (p.z - com.z) * pitch + (p.x - com.x) * roll;
                    // Droop is limited to 8 cm below the rest height.
                    p.y = _geo.WheelRadius + Mathf.Max(-0.08f, wheelOffsets[i]) - sus;
                    _wheels[i].localPosition = p;
                }
            }
            // Only the prefab path fills spinners or tracks, so exhaust, dust and sound are
            // updated only for prefab models.
            if (_spinners.Count > 0 || _tracks.Count > 0) AdvanceTracks(state);
        }
        private void AdvanceTracks(in VehicleState state)
        {
            if (_destroyed) return; // гусеница остановилась вместе с машиной
            // The first call only records the pose, because there is no earlier pose to measure a
            // step from.
            if (!_hasLast) { _lastPosition = state.Position; _lastRotation = state.Rotation; _hasLast = true; return; }
            var half = _geo.Layout.TrackGauge * 0.5f;
            var forward = state.Rotation * Vector3.forward;
            for (var side = 0; side < 2; side++)
            {
                var local = new Vector3(side == 0 ? -half : half, 0f, 0f);
                var now = state.Position + state.Rotation * local;
                var then = _lastPosition + _lastRotation * local;
                // Each track's travel is its contact point's movement along the hull's forward
                // axis, so turning in place moves the two sides in opposite directions.
                var step = Vector3.Dot(now - then, forward);
                // A jump of more than 2 m in one frame, such as a teleport, adds no travel.
                if (Mathf.Abs(step) > 2f) step = 0f;
                _sideDistance[side] += step;
            }
            var dt = Mathf.Max(0.001f, Time.deltaTime);
            // Speed uses the frame time, with a floor of 1 ms so a zero delta cannot divide by
            // zero.
            var speed = Vector3.Dot(state.Position - _lastPosition, forward) / dt;
            _lastPosition = state.Position;
            _lastRotation = state.Rotation;
            // Only growth in speed counts as acceleration; _lastSpeed is a smoothed value that
            // moves 20 percent toward the new speed each frame.
            var accel = Mathf.Max(0f, (Mathf.Abs(speed) - Mathf.Abs(_lastSpeed)) / dt);
            _lastSpeed = Mathf.Lerp(_lastSpeed, speed, 0.2f);
            foreach (var pipe in _exhaust)
            {
                var emission = pipe.emission;
                // Example: speed 10, smoothed speed 8 and a frame of 0.02 s give accel 100, so the
                // rate is 3 + 30 (capped) + 4 = 37 particles per second.
                emission.rateOverTime = 3f + Mathf.Clamp(accel * 6f, 0f, 30f) + Mathf.Abs(speed) * 0.4f;
            }
            Sound?.Update(speed, accel, _destroyed);
            for (var side = 0; side < 2; side++)
                if (_dust[side] != null)
                {
                    var emission = _dust[side].emission;
                    // No dust below 1.5 m/s; at 5 m/s the rate is 3.5 * 1.4 = 4.9, and it tops out
                    // at 19.6.
                    emission.rateOverTime = Mathf.Clamp(Mathf.Abs(speed) - 1.5f, 0f, 14f) * 1.4f;
                }
            foreach (var (wheel, radius, side) in _spinners)
                wheel.localRotation = Quaternion.Euler(_sideDistance[side] / radius * Mathf.Rad2Deg, 0f, 0f);
            foreach (var (renderer, uvPerMeter, side) in _tracks)
            {
                renderer.GetPropertyBlock(_mpb);
                // Scrolls the track texture's v offset by the distance rolled, wrapped into 0 to
                // 1.
                _mpb.SetVector("_BaseMap_ST", new Vector4(1f, 1f, 0f, Mathf.Repeat(_sideDistance[side] * uvPerMeter, 1f)));
                renderer.SetPropertyBlock(_mpb);
            }
        }

        /// <summary>
        /// Scales as caliber cubed times speed: 100 mm at 800 m/s gives 13 * 1 * 800 = 10400.
        /// </summary>
        public static float ShotImpulse(float caliberMm, float speed) => 13f * Mathf.Pow(caliberMm / 100f, 3f) * speed;
        /// <summary>
        /// 10400 impulse on a 30 t vehicle gives about 1032 / 2.34 / 600 = 0.73; masses under 1 t
        /// count as 1 t.
        /// </summary>
        public static float ShotKick(float caliberMm, float speed, float massT)
            => Mathf.Pow(ShotImpulse(caliberMm, speed), 0.75f) / Mathf.Pow(Mathf.Max(1f, massT), 0.25f) / 600f;

        /// <summary>
        /// Откат ствола: длина хода, время отката и время наката в зависимости от калибра и длины ствола.
        /// </summary>
        public static void BarrelRecoil(float caliberMm, float barrelLength,
            out float stroke, out float back, out float ret)
        {
            // Size runs from 0 at 30 mm to 1 at 152 mm and stops at 1.2; a 152 mm gun with a 4.9 m
            // barrel gives a stroke of about 0.53 m, 0.11 s back and 1.1 s return.
            var size = Mathf.Clamp((caliberMm - 30f) / 122f, 0f, 1.2f);
            var length = barrelLength / Mathf.Max(0.01f, caliberMm * 0.001f);
            stroke = (0.10f + 0.45f * size) * Mathf.Lerp(0.9f, 1.15f, Mathf.InverseLerp(20f, 70f, length));
            back = Mathf.Lerp(0.05f, 0.11f, size);
            ret = Mathf.Lerp(0.35f, 1.1f, size);
        }
        /// <summary>
        /// Peak of a damped oscillator's impulse response relative to an undamped one; for 0.4 it
        /// is about 0.60, and it needs zeta below 1 or the square root is invalid.
        /// </summary>
        public static float ImpulsePeak(float zeta)
        {
            var radical = Mathf.Sqrt(1f - zeta * zeta);
            return Mathf.Exp(-zeta / radical * Mathf.Atan2(radical, zeta));
        }

        public void Recoil(float caliberMm, Vector3 velocity)
        {
            BarrelRecoil(caliberMm, _geo.BarrelLength, out _recoilStroke, out _recoilBack, out _recoilReturn);
            // Barrel recoil starts even on a wreck; only hull sway is skipped after destruction.
            _recoil = 0f;
            if (_destroyed) return;
            // Turns the shell velocity into the hull frame, so its x is sideways and its z is
            // along the hull.
            var local = Quaternion.Inverse(Root.transform.rotation) * velocity;
            var lateral = new Vector2(local.x, local.z);
            var speed = velocity.magnitude;
            // Shots that are almost vertical, or slower than 1 m/s, cause no sway.
            if (lateral.sqrMagnitude < 1e-4f || speed < 1f) return;
            // The kick is scaled by the horizontal share of the velocity, so a shot angled steeply
            // down rocks the hull less.
            var amplitude = Mathf.Min(SwayMaxDeg, SwayDegPerKick * ShotKick(caliberMm, speed, _geo.Def.MassT) * lateral.magnitude / speed);
            var direction = lateral.normalized;
            // Divides by the impulse peak so that the hull's first swing reaches exactly the
            // chosen amplitude.
            var scale = amplitude * SwayOmega / ImpulsePeak(SwayDamping);
            // The along-hull part of the shot drives pitch and the sideways part drives roll,
            // reduced by the roll share.
            _swayRate += new Vector2(direction.y, direction.x * SwayRollShare) * scale;
            if (DevTrace)
                Debug.Log($"[Recoil] {Root.name}: {caliberMm} mm {speed:0} m/s, {_geo.Def.MassT:0.0} t, kick {ShotKick(caliberMm, speed, _geo.Def.MassT):0.000}, "
                    + $"sway peak {amplitude:0.00}°, stroke {_recoilStroke:0.00} m ({_recoilBack:0.00}+{_recoilReturn:0.00} s), barrel {_geo.BarrelLength:0.00} m");
            // Starts the timer for the per-frame recoil log that Animate prints while DevTrace is
            // on.
            _traceAt = 0f;
        }

        void AnimateSway(float dt)
        {
            // Skips integration and the pivot update while the hull is at rest.
            if (_swayRate.sqrMagnitude < 1e-6f && _swayAngle.sqrMagnitude < 1e-6f) return;
            // Splits the frame into steps of at most 10 ms for stability; a 0.033 s frame becomes
            // 4 steps of 0.00825 s, and a zero frame runs none.
            var steps = Mathf.CeilToInt(dt / 0.01f);
            var h = dt / Mathf.Max(1, steps);
            for (var i = 0; i < steps; i++)
            {
                // Semi-implicit Euler: the rate is updated first, and the angle then uses the new
                // rate.
                _swayRate += (-SwayOmega * SwayOmega * _swayAngle - 2f * SwayDamping * SwayOmega * _swayRate) * h;
                _swayAngle += _swayRate * h;
            }
            // Snaps tiny leftover motion to exact zero so the early return above can take over.
            if (_swayRate.sqrMagnitude < 1e-4f && _swayAngle.sqrMagnitude < 1e-6f) _swayAngle = _swayRate = Vector2.zero;
            var turn = Quaternion.Euler(-_swayAngle.x, 0f, _swayAngle.y);
            var com = _geo.CenterOfMass;
            _sway.localRotation = turn;
            // Offsetting by com minus the turned com makes the rotation pivot about the center of
            // mass, not the root origin.
            _sway.localPosition = com - turn * com;
        }

        public void Animate(float dt)
        {
            AnimateSway(dt);
            if (DevTrace && _traceAt >= 0f)
            {
                _traceAt += dt;
                var lag = _barrel != null ? _barrelRest - _barrel.localPosition.z : 0f;
                Debug.Log($"[Recoil] {Root.name} +{_traceAt:0.000} s: barrel {lag:0.000} m, pitch {_swayAngle.x:0.00}°, roll {_swayAngle.y:0.00}°");
                if (_traceAt > 1.8f) _traceAt = -1f;
            }
            if (_recoil >= 0f && _barrel != null)
            {
                _recoil += dt;
                // The barrel moves back linearly over the back time, then eases home with
                // smoothstep; with 0.11 s back and 1.1 s return it is halfway back at 0.055 s and
                // halfway home at 0.66 s.
                var t = _recoil < _recoilBack
                    ? _recoil / _recoilBack
                    : 1f - Mathf.SmoothStep(0f, 1f, (_recoil - _recoilBack) / _recoilReturn);
                var position = _barrel.localPosition;
                position.z = _barrelRest - _recoilStroke * Mathf.Clamp01(t);
                _barrel.localPosition = position;
                if (_recoil > _recoilBack + _recoilReturn) _recoil = -1f; // остался в положении до следующего выстрела
            }
            // The blown-off turret is simulated for only 3 seconds and then stays where it is.
            if (_turretFlight < 0f || _turretFlight > 3f) return;
            _turretFlight += dt;
            var turret = _turret;
            _turretFlightVelocity += Vector3.down * 9.81f * dt;
            // Gravity acts on a world-space velocity, which is turned by the inverse root rotation
            // before it moves the turret's local position.
            var next = turret.localPosition + Quaternion.Inverse(Root.transform.rotation) * (_turretFlightVelocity * dt);
            var floor = _geo.TurretPivot.y - _geo.Layout.RoofY + 0.05f;
            // When the turret drops below the landing height while falling, it is held there and
            // its velocity and spin are cleared, so it comes to rest.
            if (next.y < floor && _turretFlightVelocity.y < 0f)
            {
                next.y = floor;
                _turretFlightVelocity = Vector3.zero; _turretSpin = Vector3.zero;
            }
            turret.localPosition = next;
            turret.localRotation = Quaternion.Euler(_turretSpin * dt) * turret.localRotation;
        }

        public void SetBurning(bool burning)
        {
            // Fire sound follows the burning state only while the vehicle is alive, because
            // SetDestroyed keeps it on.
            if (!_destroyed) Sound?.SetFire(burning);
            if (_destroyed || Fx == null || !Fx.Ready) return;
            // A flame effect is created only once per fire, above the roof and 32 percent of the
            // length behind center, and is removed when the fire goes out.
            if (burning && _fire == null) _fire = Fx.EngineFire(Root.transform, new Vector3(0f, _geo.Layout.RoofY + 0.1f, -_geo.Length * 0.32f));
            else if (!burning && _fire != null) { Object.Destroy(_fire); _fire = null; }
        }
        public void SetDestroyed(bool ammoRackExploded)
        {
            // Runs once; later calls do nothing, so the turret can be thrown only once.
            if (_destroyed) return;
            _destroyed = true;
            if (_fire != null) Object.Destroy(_fire);
            if (Sound != null)
            {
                Sound.StopEngine();
                Sound.SetFire(true);
                // The fire sound and the wreck flames are each removed after a random 25 to 40
                // seconds.
                if (Sound.Fire != null) Object.Destroy(Sound.Fire, Random.Range(25f, 40f));
            }
            foreach (var pipe in _exhaust) pipe.Stop();
            foreach (var dust in _dust) if (dust != null) dust.Stop();
            if (Fx != null && Fx.Ready)
            {
                var wreck = Fx.Wreck(Root.transform, new Vector3(0f, _geo.Layout.RoofY, -_geo.Length * 0.2f), ammoRackExploded);
                var flames = wreck.transform.Find("Flames");
                if (flames != null) Object.Destroy(flames.gameObject, Random.Range(25f, 40f));
            }
            foreach (var renderer in _renderers)
                if (_body == null) renderer.sharedMaterial = _burnt;
                else
                {
                    var materials = renderer.sharedMaterials;
                    for (var i = 0; i < materials.Length; i++)
                        materials[i] = materials[i] == _trackMat ? _trackBurnt ?? _burnt : _bodyBurnt ?? _burnt;
                    renderer.sharedMaterials = materials;
                }
            if (ammoRackExploded)
            {
                _turretFlight = 0f;
                // Launches the turret 6 to 9 m/s upward with up to 1.5 m/s of drift, given in hull
                // axes and turned to world; spin is in degrees per second.
                _turretFlightVelocity = Root.transform.rotation * new Vector3(Random.Range(-1.5f, 1.5f), Random.Range(6f, 9f), Random.Range(-1.5f, 1.5f));
                _turretSpin = new Vector3(Random.Range(-90f, 90f), Random.Range(-160f, 160f), Random.Range(-90f, 90f));
            }
        }

        public void AddHitMark(Vector3 hullPoint, ContactResult result, Vector3 travelWorld, float caliberMm, bool he)
        {
            // The armor model is built on the first hit and reused after that.
            _armor ??= ArmorModel.For(_geo.Def);
            var hull = hullPoint.ToNumerics();
            // A pose at the origin with the last applied turret and gun angles keeps the point in
            // hull coordinates while it is mapped into each body's frame.
            var pose = new VehiclePose(MathNet.Vector3.Zero, MathNet.Quaternion.Identity, _turretYaw, _gunPitch);
            var best = float.MaxValue;
            var normal = Vector3.up;
            var frame = ArmorFrame.Hull;
            foreach (var body in _armor.Bodies)
            {
                var local = pose.HullToFrame(_armor.Layout, body.Frame, hull);
                // Skips bodies whose bounding sphere, widened by 0.3 m, is too far from the point.
                if (MathNet.Vector3.Distance(local, body.Center) > body.Radius + 0.3f) continue;
                foreach (var face in body.Faces)
                {
                    // The face closest to the point, measured by absolute plane distance, sets the
                    // decal's normal and the frame it attaches to; with no face near, it stays on
                    // the hull facing up.
                    var distance = Mathf.Abs(face.SignedDistance(local));
                    if (distance >= best) continue;
                    best = distance;
                    normal = pose.FrameDirToHull(body.Frame, face.Normal).ToUnity();
                    frame = body.Frame;
                }
            }
            // High-explosive hits always leave scorch marks; other hits are picked by the contact
            // result, with a dent as the default.
            var kind = he ? HitDecals.Kind.Scorch
                : result == ContactResult.Penetrated ? HitDecals.Kind.Penetration
                : result == ContactResult.Ricochet ? HitDecals.Kind.Ricochet
                : HitDecals.Kind.Dent;
            var parent = frame == ArmorFrame.Turret && _turret != null ? _turret
                : frame == ArmorFrame.Barrel && _gun != null ? _gun : _marks;
            var position = _marks.TransformPoint(hullPoint);
            var up = _marks.TransformDirection(normal);
            // Only decals that actually spawn are counted; the 41st removes the oldest, so about
            // 40 stay.
            if (HitDecals.Spawn(kind, position, up, travelWorld, caliberMm, parent) != null && ++_decals > 40)
            {
                var oldest = FindOldestDecal();
                if (oldest != null) Object.Destroy(oldest);
                _decals--;
            }
        }

        /// <summary>
        /// Searches hull marks, then turret, then gun, and returns the first child named "Decal";
        /// in each layer children keep creation order, so that is the oldest there.
        /// </summary>
        GameObject FindOldestDecal()
        {
            foreach (var layer in new[] { _marks, _turret, _gun })
            {
                if (layer == null) continue;
                for (var i = 0; i < layer.childCount; i++)
                    if (layer.GetChild(i).name.StartsWith("Decal")) return layer.GetChild(i).gameObject;
            }
            return null;
        }

        /// <summary>Луч против габаритов видимых частей машины; возвращает ближайшее расстояние до пересечения.</summary>
        public bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, out float distance)
        {
            distance = maxDistance;
            var found = false;
            foreach (var renderer in _renderers)
            {
                if (renderer == null || !renderer.enabled || !renderer.gameObject.activeInHierarchy) continue;
                var toLocal = renderer.transform.worldToLocalMatrix;
                var localOrigin = toLocal.MultiplyPoint3x4(origin);
                var localDirection = toLocal.MultiplyVector(direction);
                var bounds = renderer.localBounds;
                var near = 0f;
                // Starting far at the best hit so far rejects boxes that lie farther away.
                var far = distance;
                var hit = true;
                for (var axis = 0; axis < 3 && hit; axis++)
                {
                    var min = bounds.min[axis]; var max = bounds.max[axis];
                    // A ray parallel to this axis hits only if its origin lies between that axis's
                    // slabs.
                    if (Mathf.Abs(localDirection[axis]) < 1e-6f) { hit = localOrigin[axis] >= min && localOrigin[axis] <= max; continue; }
                    var t0 = (min - localOrigin[axis]) / localDirection[axis];
                    var t1 = (max - localOrigin[axis]) / localDirection[axis];
                    if (t0 > t1) (t0, t1) = (t1, t0);
                    near = Mathf.Max(near, t0); far = Mathf.Min(far, t1);
                    hit = near <= far;
                }
                // Near starts at 0, so a ray that starts inside a box reports a distance of 0.
                if (hit && near < distance) { distance = near; found = true; }
            }
            return found;
        }

        public void SetVisible(bool visible)
        {
            foreach (var r in _renderers) r.enabled = visible;
        }
        public void Destroy() => Object.Destroy(Root);

        GameObject AddMesh(Transform parent, Mesh mesh, Material material, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            var renderer = go.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = material;
            // Objects under the marks layer are left out of Renderers, so SetVisible, Raycast and
            // burning leave them alone.
            if (parent != _marks) _renderers.Add(renderer);
            return go;
        }

        /// <summary>Меш тела бронемодели из его граней; кэшируется по машине и имени тела.</summary>
        static Mesh BodyMesh(string vehicleId, ArmorBody body)
        {
            // The cache key joins vehicle id and body name with "/".
            var key = vehicleId + "/" + body.Name;
            if (MeshCache.TryGetValue(key, out var cached)) return cached;
            var vertices = new List<Vector3>(); var normals = new List<Vector3>();
            var uvs = new List<Vector2>(); var triangles = new List<int>();
            foreach (var face in body.Faces)
            {
                // Each face gets its own vertices with the face normal, so edges stay hard.
                var normal = new Vector3(face.Normal.X, face.Normal.Y, face.Normal.Z);
                var start = vertices.Count;
                foreach (var p in face.Polygon)
                {
                    var vertex = new Vector3(p.X, p.Y, p.Z);
                    vertices.Add(vertex); normals.Add(normal);
                    // Planar UV projection from position, at half scale.
                    uvs.Add(new Vector2(vertex.x + vertex.z, vertex.y + vertex.z) * 0.5f);
                }
                // Fans each polygon from its first vertex: n vertices give n - 2 triangles, so a
                // quad becomes (0,1,2) and (0,2,3).
                for (var i = 1; i + 1 < face.Polygon.Length; i++)
                {
                    triangles.Add(start); triangles.Add(start + i); triangles.Add(start + i + 1);
                }
            }
            var mesh = new Mesh { name = key };
            mesh.SetVertices(vertices); mesh.SetNormals(normals); mesh.SetUVs(0, uvs);
            mesh.SetTriangles(triangles, 0); mesh.RecalculateBounds();
            MeshCache[key] = mesh;
            return mesh;
        }

        static void LoadAssets()
        {
            // The cylinder doubles as the loaded flag, so the assets load once per process.
            if (_cylinder != null) return;
            _cylinder = Resources.GetBuiltinResource<Mesh>("Cylinder.fbx");
            _paintUssr = Resources.Load<Material>("Materials/TankPaintUSSR");
            _paintGermany = Resources.Load<Material>("Materials/TankPaintGermany");
            _track = Resources.Load<Material>("Materials/TankTrack");
            _metal = Resources.Load<Material>("Materials/TankMetal");
            _burnt = Resources.Load<Material>("Materials/TankBurnt");
            _markPen = Resources.Load<Material>("Materials/HitPenetration");
            _markHit = Resources.Load<Material>("Materials/HitBounce");
        }
    }
}
