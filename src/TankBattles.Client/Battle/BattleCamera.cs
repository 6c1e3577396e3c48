using TankBattles.Simulation;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TankBattles.Client.Battle
{
    /// <summary>Third-person orbit camera; the wheel zooms, with a 2x/4x/8x stepped sniper zoom.</summary>
    public sealed class BattleCamera
    {
        /// <summary>How far the aim point is assumed to be when nothing is hit.</summary>
        public const float MaxAimDistance = 720f;

        /// <summary>Layers that push the chase camera in towards the tank.</summary>
        private const int CameraBlockMask = GameLayers.WorldMask;

        /// <summary>Layers the aim ray can hit.</summary>
        private const int AimMask = GameLayers.WorldMask | GameLayers.VehicleMask;

        private readonly RaycastHit[] _hits = new RaycastHit[16];

        private readonly Camera _camera;
        private float _yaw;
        private float _pitch = 10f;
        private float _distance = 15f;
        private static readonly float[] SniperZoom = { 2f, 4f, 8f };

        private int _zoomIndex;

        public bool Sniper { get; private set; }

        public float Magnification => Sniper ? SniperZoom[_zoomIndex] : 1f;

        public Vector3 AimPoint { get; private set; }

        public Ray AimRay { get; private set; }

        /// <summary>Horizontal look direction in degrees.</summary>
        public float Yaw => _yaw;

        /// <summary>The rendering camera.</summary>
        public Camera Camera => _camera;

        // Dev: orbit around the hull (yaw offset, pitch, distance).
        public static Vector3? DevOrbit;

        // Dev: fixed world pose.
        public static (Vector3 pos, float yaw, float pitch)? DevFixed;

        /// <summary>Dev: switch to sniper mode this many seconds into the fight.</summary>
        public static float DevSniperAt;

        private bool _devSniperDone;

        /// <summary>Angular frequency of the spring that jolts the camera on a hit.</summary>
        private const float KickOmega = 20f;

        /// <summary>Damping ratio of the jolt spring.</summary>
        private const float KickDamping = 0.5f;

        private Vector3 _kick;
        private Vector3 _kickRate;

        /// <summary>An aim point to keep when the view switches, once; see <see cref="Place"/>.</summary>
        private Vector3? _retarget;

        /// <summary>Whether sniper mode may be entered.</summary>
        public bool SniperAllowed = true;

        public BattleCamera(Camera camera, float initialYaw)
        {
            _camera = camera;
            _yaw = initialYaw;
            _camera.nearClipPlane = 0.2f;
            _camera.farClipPlane = 1500f;
            _camera.fieldOfView = ArcadeFov;
        }

        public const float ArcadeFov = 60f;

        public const float ArcadeMinDistance = 4f;
        public const float ArcadeMaxDistance = 25f;

        public const float MouseSensitivity = 0.11f;

        public void HandleInput(bool inputEnabled)
        {
            if (!SniperAllowed && Sniper)
            {
                SetSniper(false);
            }
            if (!inputEnabled)
            {
                return;
            }
            var mouse = Mouse.current;
            if (mouse != null)
            {
                float sens = MouseSensitivity * (Sniper ? 1f / SniperZoom[_zoomIndex] : 1f);
                Vector2 look = mouse.delta.ReadValue() * sens;
                _yaw = Mathf.Repeat(_yaw + look.x, 360f);
                _pitch = Mathf.Clamp(_pitch - look.y,
                    Sniper ? -25f : -20f, Sniper ? 30f : 70f);

                float scroll = mouse.scroll.ReadValue().y;
                if (scroll > 0.01f) { ZoomIn(); }
                else if (scroll < -0.01f) { ZoomOut(); }
            }

            var key = Keyboard.current;
            if (key != null && (key.leftShiftKey.wasPressedThisFrame
                || key.rightShiftKey.wasPressedThisFrame))
            {
                if (SniperAllowed) { SetSniper(!Sniper); }
            }
        }

        /// <summary>Orients the rig to look at a world point (the tank, while spawning).</summary>
        public void LookAt(Vector3 target)
        {
            Vector3 to = target - _camera.transform.position;
            _yaw = Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg;
            float horizontal = new Vector2(to.x, to.z).magnitude;
            float pitch = -Mathf.Atan2(to.y, horizontal) * Mathf.Rad2Deg;
            _pitch = Mathf.Clamp(pitch, Sniper ? -25f : -20f, Sniper ? 30f : 70f);
        }

        /// <summary>
        /// A hit jolts the camera's aim through a damped spring: mostly in
        /// pitch, a random share in yaw and, outside the sniper sight, a
        /// push back along the view. In the sniper sight the jolt shrinks
        /// with the magnification.
        /// </summary>
        public void Kick(float shotKick)
        {
            float severity = Mathf.Clamp01(shotKick);
            float s = Sniper
                ? Mathf.Lerp(0.15f, 0.8f, severity) / Mathf.Sqrt(Magnification)
                : Mathf.Lerp(0.2f, 1.8f, severity);
            float along = Sniper ? 0f : Mathf.Lerp(0.05f, 0.35f, severity);
            _kickRate += new Vector3(s, s * Random.Range(-0.3f, 0.3f), along) * (KickOmega / TankVisual.ImpulsePeak(KickDamping));
        }

        /// <summary>
        /// Advances the kick spring over the frame and offsets the placed
        /// camera by it.
        /// </summary>
        private void ApplyKick()
        {
            // Sub-step the frame dt so the spring settles at the same rate at
            // any frame rate.
            const float SettleDt = 0.005f;
            float dt = Time.deltaTime;
            int steps = Mathf.CeilToInt(dt / SettleDt);
            float step = dt / Mathf.Max(1, steps);
            for (int i = 0; i < steps; i++)
            {
                _kickRate += (-KickOmega * KickOmega * _kick - 2f * KickOmega * KickDamping * _kickRate) * step;
                _kick += _kickRate * step;
            }
            if (_kickRate.sqrMagnitude < 0.0001f && _kick.sqrMagnitude < 0.000001f)
            {
                _kick = _kickRate = Vector3.zero;
            }
            if (_kick == Vector3.zero)
            {
                return;
            }
            // Moves it along its own axes; the sniper sight only turns.
            var cam = _camera.transform;
            if (TankVisual.DevTrace)
            {
                Debug.Log($"[Kick] dt {dt:0.000}: pitch {_kick.x:0.00}°, yaw {_kick.y:0.00}°, back {_kick.z:0.00} m, sniper {Sniper}, fov {_camera.fieldOfView:0.0}");
            }
            Vector3 back = Sniper ? Vector3.zero : -cam.forward * _kick.z;
            cam.SetPositionAndRotation(cam.position + back,
                cam.rotation * Quaternion.Euler(-_kick.x, _kick.y, 0f));
        }

        private void ZoomIn()
        {
            if (Sniper)
            {
                _zoomIndex = Mathf.Min(_zoomIndex + 1, SniperZoom.Length - 1);
                return;
            }
            if (_distance <= ArcadeMinDistance + 0.01f && SniperAllowed)
            {
                SetSniper(true);
                return;
            }
            _distance = Mathf.Max(ArcadeMinDistance, _distance - 1.5f);
        }

        private void ZoomOut()
        {
            if (Sniper)
            {
                if (_zoomIndex > 0) { _zoomIndex--; return; }
                SetSniper(false);
                return;
            }
            _distance = Mathf.Min(ArcadeMaxDistance, _distance + 1.5f);
        }

        private void SetSniper(bool sniper)
        {
            if (Sniper == sniper)
            {
                return;
            }
            Sniper = sniper;
            _zoomIndex = 0;
            _retarget = AimPoint;
        }

        /// <summary>
        /// The yaw/pitch from <paramref name="from"/> at
        /// <paramref name="target"/> — the inverse of the camera's own
        /// orientation.
        /// </summary>
        private static void YawPitchTo(Vector3 from, Vector3 target,
            out float yaw, out float pitch)
        {
            Vector3 dir = target - from;
            yaw = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
            pitch = -Mathf.Atan2(dir.y, new Vector2(dir.x, dir.z).magnitude) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// Positions the camera from the rig state and casts the aim ray
        /// once, so sight, reticle and result all agree.
        /// </summary>
        public void Place(in VehicleState renderState, VehicleSim sim, Collider ownHull)
        {
            if (DevSniperAt > 0f && !_devSniperDone && Time.realtimeSinceStartup >= DevSniperAt && SniperAllowed)
            {
                _devSniperDone = true;
                SetSniper(true);
            }
            VehicleGeometry geo = sim.Geo;
            if (DevFixed is { } fixedView)
            {
                _camera.transform.SetPositionAndRotation(fixedView.pos,
                    Quaternion.Euler(fixedView.pitch, fixedView.yaw, 0f));
                _camera.fieldOfView = 55f;
                AimPoint = renderState.Position + renderState.Rotation * new Vector3(0f, 2f, 200f);
                AimRay = new Ray(_camera.transform.position, _camera.transform.forward);
                return;
            }
            if (DevOrbit is { } orbit)
            {
                Vector3 hullCenter = renderState.Position
                    + Vector3.up * (geo.Clearance + geo.HullHeight * 0.6f);
                float hullForward = renderState.Rotation.eulerAngles.y;
                Quaternion at = Quaternion.Euler(orbit.y, hullForward + orbit.x, 0f);
                _camera.transform.SetPositionAndRotation(
                    hullCenter - at * Vector3.forward * orbit.z, at);
                _camera.fieldOfView = 40f;
                AimPoint = renderState.Position + renderState.Rotation * new Vector3(0f, 2f, 200f);
                AimRay = new Ray(_camera.transform.position, _camera.transform.forward);
                return;
            }

            Quaternion look = Quaternion.Euler(_pitch, _yaw, 0f);

            // After a view switch, turn the new rig onto the point the old
            // one was aiming at.
            if (_retarget is { } carry)
            {
                _retarget = null;
                if (Sniper)
                {
                    sim.GunPose(in renderState, out Vector3 pivot, out _);
                    YawPitchTo(pivot + Vector3.up * 0.25f, carry, out _yaw, out float atGun);
                    _pitch = Mathf.Clamp(atGun, -25f, 30f);
                }
                else
                {
                    // The chase eye and its pitch depend on each other; iterate.
                    Vector3 eye = renderState.Position
                        + Vector3.up * (geo.Clearance + geo.HullHeight + geo.TurretHeight + 1.8f);
                    for (int pass = 0; pass < 4; pass++)
                    {
                        YawPitchTo(eye + Quaternion.Euler(_pitch, _yaw, 0f) * Vector3.back * _distance,
                            carry, out _yaw, out float level);
                        _pitch = Mathf.Clamp(level, -20f, 70f);
                    }
                }
                look = Quaternion.Euler(_pitch, _yaw, 0f);
            }
            if (Sniper)
            {
                // The sight sits just above the gun's pivot.
                sim.GunPose(in renderState, out Vector3 pivotPosition, out _);
                Vector3 gunPosition = pivotPosition + Vector3.up * 0.25f;
                _camera.transform.SetPositionAndRotation(gunPosition, look);
                _camera.fieldOfView = ArcadeFov / SniperZoom[_zoomIndex];
            }
            else
            {
                Vector3 eye = renderState.Position
                    + Vector3.up * (geo.Clearance + geo.HullHeight + geo.TurretHeight + 1.8f);
                Vector3 dir = look * Vector3.back;
                float distance = _distance;
                if (Physics.SphereCast(eye, 0.35f, dir, out RaycastHit hit, distance, CameraBlockMask, QueryTriggerInteraction.Ignore))
                {
                    distance = Mathf.Max(1.5f, hit.distance - 0.2f);
                }
                _camera.transform.SetPositionAndRotation(eye + dir * distance, look);
                _camera.fieldOfView = ArcadeFov;
            }
            AimRay = new Ray(_camera.transform.position, _camera.transform.forward);
            AimPoint = CastAim(AimRay.origin, AimRay.direction, ownHull);
            ApplyKick();
        }

        /// <summary>Casts the aim mask, skipping the given collider (the own hull).</summary>
        public Vector3 CastAim(Vector3 origin, Vector3 direction, Collider ignore)
        {
            int count = Physics.RaycastNonAlloc(origin, direction, _hits, MaxAimDistance, AimMask, QueryTriggerInteraction.Ignore);
            float best = MaxAimDistance;
            for (int i = 0; i < count; i++)
            {
                if (_hits[i].collider == ignore)
                {
                    continue;
                }
                if (_hits[i].distance < best)
                {
                    best = _hits[i].distance;
                }
            }
            return origin + direction * best;
        }
    }
}
