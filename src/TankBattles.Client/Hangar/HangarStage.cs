using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using TankBattles.Client.Battle;
using TankBattles.Shared.Content;
using TankBattles.Simulation;
using TankBattles.Simulation.Maps;

namespace TankBattles.Client.Hangar
{
    /// <summary>The hangar: a vaulted room with a lit platform at its centre, where the
    /// selected vehicle is shown and the camera orbits it. Choosing a vehicle changes the
    /// model on the platform.</summary>
    public sealed class HangarStage : MonoBehaviour
    {
        private const float Width = 30f, Depth = 44f, WallHeight = 9f;

        private const float VaultHeight = 15f;

        // Height of the platform's top face.
        public const float PlatformTop = 0.12f;

        private float _yaw = 148f, _pitch = 11f, _distance = 9.5f;
        private float _targetYaw = 148f, _targetPitch = 11f, _targetDistance = 9.5f;
        private Vector3 _focus = new(0f, 1.3f, 0f);

        private Camera _camera;
        private GameObject _room;
        private GameObject _volume;
        private TankVisual _tank;
        private string _tankKey;
        private Vector3 _savedCamPos;
        private Quaternion _savedCamRot;
        private float _savedFov;

        // The scene's directional light, borrowed for the hangar and put back on destroy.
        private Light _sun;
        private Quaternion _sunRot;
        private float _sunIntensity;
        private Color _sunColor;
        private Cubemap _reflection;
        private const int Steel = 30, Hazard = 31, Glow = 32;

        public static HangarStage Create()
        {
            var go = new GameObject("Hangar");
            return go.AddComponent<HangarStage>();
        }

        private void Awake()
        {
            _camera = Camera.main;
            if (_camera != null)
            {
                _savedCamPos = _camera.transform.position;
                _savedCamRot = _camera.transform.rotation;
                _savedFov = _camera.fieldOfView;
            }
            BuildRoom();
            SetupAtmosphere();
        }

        public void Show(VehicleDef def)
        {
            var key = def?.ConfigKey ?? def?.Id;
            if (key == _tankKey && _tank != null) return;

            _tank?.Destroy();
            _tank = null;
            _tankKey = key;
            if (def == null) return;

            var geo = new VehicleGeometry(def);
            _tank = new TankVisual(geo, transform, "Hangar tank");
            PlaceAtRest(_tank, geo, PlatformTop);

            // Frame the vehicle by its height and length.
            _focus = new Vector3(0f, Mathf.Clamp(def.HeightM * 0.5f, 0.9f, 1.8f), 0f);
            _targetDistance = Mathf.Clamp(def.LengthM * 1.45f + 2.5f, 7f, 14f);
        }

        /// <summary>Set a vehicle model on the floor face, centred at the origin.</summary>
        /// <param name="floorY">World height of the floor the model rests on.</param>
        /// <remarks>
        /// The vehicle is first placed at the floor height. A rig without a model is then
        /// measured by the lowest point of its renderers and moved by the gap between that
        /// point and the floor, so it rests on the floor instead of floating or sinking.
        /// </remarks>
        public static void PlaceAtRest(TankVisual tank, VehicleGeometry geo, float floorY)
        {
            tank.Apply(VehicleState.At(new Vector3(0f, floorY, 0f), 0f), new float[geo.Wheels.Length]);
            if (geo.Def.Model != null) return;

            float bottom = float.MaxValue;
            foreach (var r in tank.Renderers) bottom = Mathf.Min(bottom, r.bounds.min.y);
            if (bottom == float.MaxValue) return;

            tank.Apply(VehicleState.At(new Vector3(0f, floorY + (floorY - bottom), 0f), 0f),
                       new float[geo.Wheels.Length]);
        }

        public void Orbit(float dx, float dy)
        {
            _targetYaw += dx * 0.3f;
            _targetPitch = Mathf.Clamp(_targetPitch + dy * 0.2f, 2f, 35f);
        }

        public void Zoom(float delta)
        {
            _targetDistance = Mathf.Clamp(_targetDistance * (1f + delta * 0.1f), 5f, 16f);
        }

        private void LateUpdate()
        {
            if (_camera == null) return;

            float k = 1f - Mathf.Exp(-Time.unscaledDeltaTime * 8f);
            _yaw = Mathf.LerpAngle(_yaw, _targetYaw, k);
            _pitch = Mathf.Lerp(_pitch, _targetPitch, k);
            _distance = Mathf.Lerp(_distance, _targetDistance, k);

            var rot = Quaternion.Euler(_pitch, _yaw, 0f);
            var pos = _focus + rot * new Vector3(0f, 0f, -_distance);

            _camera.fieldOfView = 42f;
            _camera.transform.SetPositionAndRotation(pos, rot);

            _tank?.Animate(Time.deltaTime);
        }

        private void OnDestroy()
        {
            _tank?.Destroy();
            if (_room != null) Destroy(_room);
            if (_volume != null) Destroy(_volume);

            // Put the scene's light and camera back as they were found.
            RenderSettings.fog = false;
            RenderSettings.defaultReflectionMode = DefaultReflectionMode.Skybox;
            RenderSettings.reflectionIntensity = 1f;
            if (_sun != null)
            {
                _sun.transform.rotation = _sunRot;
                _sun.intensity = _sunIntensity;
                _sun.color = _sunColor;
            }

            if (_camera != null)
            {
                _camera.transform.SetPositionAndRotation(_savedCamPos, _savedCamRot);
                _camera.fieldOfView = _savedFov;
                _camera.clearFlags = CameraClearFlags.SolidColor;
                _camera.backgroundColor = new Color32(13, 11, 9, 255);
            }
        }

        // -----------------------------------------------------------------------------
        // Room
        // -----------------------------------------------------------------------------

        private void SetupAtmosphere()
        {
            RenderSettings.ambientMode = AmbientMode.Trilight;
            RenderSettings.ambientSkyColor = (Color)new Color32(156, 152, 142, 255) * Lighting.Ambient;
            RenderSettings.ambientEquatorColor = (Color)new Color32(128, 122, 110, 255) * Lighting.Ambient;
            RenderSettings.ambientGroundColor = (Color)new Color32(78, 72, 62, 255) * Lighting.Ambient;
            RenderSettings.ambientIntensity = 1f;

            RenderSettings.fog = true;
            RenderSettings.fogMode = FogMode.Linear;
            RenderSettings.fogColor = new Color32(74, 70, 62, 255);
            RenderSettings.fogStartDistance = 26f;
            RenderSettings.fogEndDistance = 90f;
            RenderSettings.skybox = null;

            // A custom reflection cube shaped like the room, in place of the skybox.
            _reflection = SolidCubemap(new Color(0.42f, 0.40f, 0.36f) * Lighting.ReflectionCube);
            RenderSettings.defaultReflectionMode = DefaultReflectionMode.Custom;
            RenderSettings.customReflectionTexture = _reflection;
            RenderSettings.reflectionIntensity = Lighting.Reflection;

            if (_camera != null)
            {
                _camera.clearFlags = CameraClearFlags.SolidColor;
                _camera.backgroundColor = new Color32(58, 55, 48, 255);

                var data = _camera.GetUniversalAdditionalCameraData();
                if (data != null)
                {
                    data.renderPostProcessing = true;
                    data.antialiasing = AntialiasingMode.SubpixelMorphologicalAntiAliasing;
                }
            }

            _sun = Array.Find(UnityEngine.Object.FindObjectsByType<Light>(FindObjectsSortMode.None),
                              l => l.type == LightType.Directional);
            if (_sun != null && _sun.type == LightType.Directional)
            {
                _sunRot = _sun.transform.rotation;
                _sunIntensity = _sun.intensity;
                _sunColor = _sun.color;
                _sun.transform.rotation = Quaternion.Euler(68f, 120f, 0f);
                _sun.intensity = Lighting.Key;
                _sun.color = new Color32(255, 240, 220, 255);
                _sun.shadows = LightShadows.Soft;
                _sun.shadowStrength = 0.72f;
                RenderSettings.sun = _sun;
            }
            else _sun = null;

            _volume = BattleEnvironment.CreateVolume(BattleEnvironment.Hangar, "Hangar Volume");
            if (_volume.GetComponent<Volume>().sharedProfile.TryGet(out ColorAdjustments grade))
                grade.postExposure.value = Lighting.Exposure;
        }

        /// <summary>One-colour reflection cube, shaded per face: a bright ceiling with
        /// bands over the lamp rows, a dim floor, and walls that darken with height.</summary>
        private static Cubemap SolidCubemap(Color c)
        {
            const int size = 32;
            var cube = new Cubemap(size, TextureFormat.RGBAHalf, false);
            var pixels = new Color[size * size];
            foreach (CubemapFace face in Enum.GetValues(typeof(CubemapFace)))
            {
                if (face == CubemapFace.Unknown)
                    continue;
                for (int y = 0; y < size; y++)
                for (int x = 0; x < size; x++)
                {
                    float m;
                    if (face == CubemapFace.PositiveY)
                    {
                        // Ceiling: two bright bands where the lamp rows hang.
                        float arc = Mathf.Max(Mathf.Exp(-Mathf.Pow((x - 8.96f) / 2.2f, 2f)),
                                              Mathf.Exp(-Mathf.Pow((x - 23.04f) / 2.2f, 2f)));
                        m = 1.1f + 2.6f * arc;
                    }
                    else if (face == CubemapFace.NegativeY)
                    {
                        m = 0.45f; // floor
                    }
                    else
                    {
                        m = Mathf.Lerp(1.2f, 0.5f, y / (float)(size - 1)); // walls
                    }
                    pixels[y * size + x] = c * m;
                }
                cube.SetPixels(pixels, face);
            }
            cube.Apply(false, true);
            return cube;
        }

        private void BuildRoom()
        {
            _room = new GameObject("Hangar room");
            _room.transform.SetParent(transform, false);

            var palette = MapPalette.Load();
            var mats = new List<Material>(palette.Materials) { SteelMaterial(), HazardMaterial(), GlowMaterial() };
            palette.Materials = mats.ToArray();

            var shell = new MeshBuilder();   // floor, walls, vault and lamp glow: casts no shadows
            var props = new MeshBuilder();   // ribs, gallery, crates and other props

            // Half the room's width and half its depth.
            float hw = VaultHeight, hd = 22f;

            // A side wall at x=to along the whole depth: a dark base to 1.6 m, then steel
            // up to the wall height.
            void SideWall(float to, Vector3 outward)
            {
                shell.Wall(17, new Vector3(to, 0f, -hd), new Vector3(to, 0f, hd), 0f, 1.6f, outward, 3f, 3f, 0f, 0f);
                shell.Wall(Steel, new Vector3(to, 0f, -hd), new Vector3(to, 0f, hd), 1.6f, 9f, outward,
                    4f, 4f, 1.6f, 0f);
            }

            Vector3 Arc(int up, float z) => // up 0..16: one side (-hw, 9) -> crown (0, 15) -> other side (hw, 9)
                new(-Mathf.Cos(up * Mathf.PI / 16) * hw, WallHeight + Mathf.Sin(up * Mathf.PI / 16) * 6f, z);

            // Floor.
            shell.Box(17, new Vector3(0, -0.1f, 0), new Vector3(Width, 0.2f, Depth), Quaternion.identity, 4f);

            // Platform: two discs and a ring of hazard tiles around them.
            props.Cylinder(15, new Vector3(0, 0, 0), 4.75f, 0.07f, 48, true, 3f);
            props.Cylinder(17, new Vector3(0, 0.07f, 0), 4.5f, 0.05f, 48, true, 2.5f);
            for (int i = 0; i < 40; i++)
            {
                float a = (i + 0.5f) / 40f * Mathf.PI * 2f;
                var d = new Vector3(Mathf.Cos(a), 0, Mathf.Sin(a));
                shell.Box(Hazard, d * 5.25f + Vector3.up * 0.005f, new Vector3(0.82f, 0.012f, 0.38f),
                          Quaternion.LookRotation(d), 0.8f);
            }

            // Two hazard guide lines down the floor, either side of the platform.
            foreach (float xg in new[] { -8.5f, 8.5f })
                shell.Box(Hazard, new Vector3(xg, 0.006f, 0f), new Vector3(0.4f, 0.012f, 40f), Quaternion.identity, 0.8f);

            // Side walls.
            SideWall(-hw, Vector3.right);
            SideWall(hw, Vector3.left);

            // End walls, built like the side walls.
            foreach (float to in new[] { -hd, hd })
            {
                var outv = to < 0 ? Vector3.forward : Vector3.back;
                shell.Wall(17, new Vector3(-hw, 0, to), new Vector3(hw, 0, to), 0f, 1.6f, outv, 3f, 3f, 0f, 0f);
                shell.Wall(Steel, new Vector3(-hw, 0, to), new Vector3(hw, 0, to), 1.6f, 9f, outv,
                    4f, 4f, 1.6f, 0f);
            }

            // The vault: 16 curved strips along the full depth, and the end faces closing each strip.
            for (int up = 0; up < 16; up++)
            {
                var a = Arc(up, -hd);
                var b = Arc(up + 1, -hd);
                var a2 = Arc(up, hd);
                var b2 = Arc(up + 1, hd);

                var mid = (a + b) * 0.5f;
                var outv = new Vector3(0, WallHeight, 0) - new Vector3(mid.x, mid.y, 0);
                float lenv = Vector3.Distance(a, b);
                shell.Face(Steel, new[] { a, a2, b2, b },
                    new[] { new Vector2(0f, 0f), new Vector2(11f, 0f), new Vector2(11f, lenv / 4f), new Vector2(0f, lenv / 4f) },
                    outv);

                // End faces: a fan from the centre of the wall top.
                foreach (float to in new[] { -hd, hd })
                {
                    var outv2 = to < 0 ? Vector3.forward : Vector3.back;
                    var apex = new Vector3(0, WallHeight, to);
                    shell.Face(Steel, new[] { apex, Arc(up, to), Arc(up + 1, to) },
                        new[] { new Vector2(3.75f, 0f), new Vector2((Arc(up, to).x + hw) / 4f, (Arc(up, to).y - 9f) / 4f),
                                new Vector2((Arc(up + 1, to).x + hw) / 4f, (Arc(up + 1, to).y - 9f) / 4f) },
                        outv2);
                }
            }

            // Ribs: arch fins every 5.5 m along the vault, each on a pair of pillars.
            for (float z = -hd + 3f; z < hd - 1f; z += 5.5f)
            {
                for (int up = 0; up < 16; up++)
                {
                    var a = Arc(up, z);
                    var b = Arc(up + 1, z);
                    var d = b - a;
                    var outv = (new Vector3(0, WallHeight, z) - (a + b) * 0.5f).normalized;
                    props.Box(15, (a + b) * 0.5f + outv * 0.25f, new Vector3(0.3f, 0.45f, d.magnitude + 0.05f),
                              Quaternion.LookRotation(d, outv), 2f);
                }
                foreach (var sgn in new[] { -1f, 1f })
                    props.Box(15, new Vector3(sgn * (hw - 0.3f), WallHeight / 2, z), new Vector3(0.45f, WallHeight, 0.45f), Quaternion.identity, 1f);
            }

            // The door at the far end: a lintel, two jambs and seven steel leaves.
            props.Box(15, new Vector3(0, 5.4f, hd - 0.15f), new Vector3(14.6f, 0.4f, 0.4f), Quaternion.identity, 1f);
            props.Box(15, new Vector3(-7.3f, 2.6f, hd - 0.15f), new Vector3(0.4f, 5.6f, 0.4f), Quaternion.identity, 1f);
            props.Box(15, new Vector3(7.3f, 2.6f, hd - 0.15f), new Vector3(0.4f, 5.6f, 0.4f), Quaternion.identity, 1f);
            for (int d = 0; d < 7; d++)
                props.Box(Steel, new Vector3(-6.1f + d * 2.03f, 2.6f, hd - 0.06f), new Vector3(1.96f, 5.2f, 0.08f), Quaternion.identity, 2f);

            // A gallery along the -x wall: deck, rail posts and legs, hand rail and stair.
            props.Box(15, new Vector3(-hw + 1.6f, 3.6f, 4f), new Vector3(3.2f, 0.15f, 26f), Quaternion.identity, 2f); // deck
            for (float z = -8.5f; z <= 16.5f; z += 2.5f)
            {
                props.Box(15, new Vector3(-hw + 3.1f, 4.15f, z), new Vector3(0.06f, 1f, 0.06f), Quaternion.identity, 1f);   // rail post
                props.Box(15, new Vector3(-hw + 3.1f, 1.8f, z), new Vector3(0.18f, 3.6f, 0.18f), Quaternion.identity, 1f);  // leg
            }
            props.Box(15, new Vector3(-hw + 3.1f, 4.62f, 4f), new Vector3(0.06f, 0.06f, 26f), Quaternion.identity, 1f);
            for (int k = 0; k < 12; k++)
                props.Box(15, new Vector3(-hw + 1.6f, 0.15f + k * 0.30f, -9.5f - k * 0.28f), new Vector3(1.0f, 0.05f, 0.30f), Quaternion.identity, 1f); // treads

            // Crates along the +x wall, some stacked two high.
            var rnd = new System.Random(80);
            for (int k = 0; k < 7; k++)
            {
                float x = hw - 1.2f - (float)rnd.NextDouble() * 1.6f;
                float z = -10f + k * 2.6f + (float)rnd.NextDouble() * 0.6f;
                float h = 0.8f + (float)rnd.NextDouble() * 0.5f;
                props.Box(21, new Vector3(x, h * 0.5f, z), new Vector3(h, h, h), Quaternion.Euler(0, (float)rnd.NextDouble() * 20 - 10, 0), 1.2f);
                if (rnd.NextDouble() < 0.4)
                    props.Box(21, new Vector3(x, h + 0.35f, z), new Vector3(0.7f, 0.7f, 0.7f), Quaternion.Euler(0, (float)rnd.NextDouble() * 40, 0), 1.2f);
            }
            for (int k = 0; k < 7; k++)
                props.Cylinder(15, new Vector3(-hw + 4.2f + (k % 3) * 0.7f, 0, -14f + (k / 3) * 0.7f), 0.3f, 0.9f, 14, true, 1.5f); // drums
            // A table by the +x wall with a leg at each end.
            props.Box(15, new Vector3(hw - 1f, 0.9f, 14f), new Vector3(1.2f, 0.08f, 4f), Quaternion.identity, 1f);               // top
            props.Box(15, new Vector3(hw - 1f, 0.45f, 12.2f), new Vector3(1.0f, 0.9f, 0.08f), Quaternion.identity, 1f);          // legs
            props.Box(15, new Vector3(hw - 1f, 0.45f, 15.8f), new Vector3(1.0f, 0.9f, 0.08f), Quaternion.identity, 1f);          // legs

            // Two rows of hanging lamps: a shade, a wire and a glowing disc each.
            var lampAt = new List<Vector3>();
            foreach (float sgn in new[] { -1f, 1f })
                for (float z = -11f; z <= 11f; z += 11f)
                    lampAt.Add(new Vector3(sgn * 6.5f, WallHeight + 1.6f, z));
            foreach (var lp in lampAt)
            {
                props.Cylinder(15, lp + Vector3.up * 0.05f, 0.75f, 0.25f, 16, true, 1f);
                props.Box(15, lp + Vector3.up * 1.2f, new Vector3(0.04f, 2f, 0.04f), Quaternion.identity, 1f); // wire
                shell.Cylinder(Glow, lp - Vector3.up * 0.02f, 0.6f, 0.06f, 16, true, 1f);
            }

            var wrapper = new GameObject("Shell");
            wrapper.transform.SetParent(_room.transform, false);
            palette.Attach(wrapper, shell, "Hangar shell");
            foreach (var r in wrapper.GetComponentsInChildren<MeshRenderer>())
                r.shadowCastingMode = ShadowCastingMode.Off;

            palette.Attach(_room, props, "Hangar props");

            // A point light under each lamp.
            foreach (var lp in lampAt)
            {
                var l = new GameObject("Lamp light").AddComponent<Light>();
                l.transform.SetParent(_room.transform, false);
                l.transform.localPosition = lp - Vector3.up * 0.4f;
                l.type = LightType.Point;
                l.range = VaultHeight;
                l.intensity = Lighting.Lamps;
                l.color = new Color32(255, 212, 160, 255);
                l.shadows = LightShadows.None;
            }
        }

        // Brushed steel panels: vertical bands, fine grain and faint streaks.
        private static Material SteelMaterial()
        {
            var tex = new Texture2D(128, 128, TextureFormat.RGBA32, true)
            {
                wrapMode = TextureWrapMode.Repeat,
                filterMode = FilterMode.Trilinear,
                anisoLevel = 4
            };
            var rnd = new System.Random(48);
            var pixels = new Color[128 * 128];
            var baseColor = new Color(0.44f, 0.46f, 0.42f);
            for (int y = 0; y < 128; y++)
            for (int x = 0; x < 128; x++)
            {
                float bands = 0.88f + 0.12f * Mathf.Cos(x / 128f * Mathf.PI * 2f * 8f);
                float grain = 0.92f + 0.08f * Mathf.PerlinNoise(x * 0.05f, y * 0.03f) + (float)(rnd.NextDouble() - 0.5) * 0.04f;
                float streak = 1f - 0.12f * Mathf.Clamp01(Mathf.PerlinNoise(x * 0.3f, 3.7f) - 0.55f) * 3f;
                var col = baseColor * bands * grain * streak;
                col.a = 1f;
                pixels[y * 128 + x] = col;
            }
            tex.SetPixels(pixels);
            tex.Apply(true, true);

            var mat = new Material(Shader.Find("Universal Render Pipeline/Lit")) { name = "Hangar steel" };
            mat.SetTexture("_BaseMap", tex);
            mat.SetColor("_BaseColor", Color.white);
            mat.SetFloat("_Smoothness", 0.32f);
            mat.SetFloat("_Metallic", 0.25f);
            return mat;
        }

        // Diagonal yellow and black hazard stripes, worn in places.
        private static Material HazardMaterial()
        {
            var tex = new Texture2D(64, 16, TextureFormat.RGBA32, true)
            {
                wrapMode = TextureWrapMode.Repeat,
                filterMode = FilterMode.Bilinear
            };
            var rnd = new System.Random(11);
            var pixels = new Color[64 * 16];
            for (int y = 0; y < 16; y++)
            for (int x = 0; x < 64; x++)
            {
                var col = (x + y) / 8 % 2 == 0 ? new Color(0.78f, 0.6f, 0.12f) : new Color(0.1f, 0.09f, 0.08f);
                col *= 0.85f + 0.15f * (float)rnd.NextDouble();
                if (rnd.NextDouble() < 0.06)
                    col = Color.Lerp(col, new Color(0.4f, 0.38f, 0.34f), 0.6f);
                col.a = 1f;
                pixels[y * 64 + x] = col;
            }
            tex.SetPixels(pixels);
            tex.Apply(true, true);

            var mat = new Material(Shader.Find("Universal Render Pipeline/Lit")) { name = "Hangar hazard" };
            mat.SetTexture("_BaseMap", tex);
            mat.SetColor("_BaseColor", Color.white);
            mat.SetFloat("_Smoothness", 0.2f);
            return mat;
        }

        // Unlit warm glow for the lamp discs.
        private static Material GlowMaterial()
        {
            var mat = new Material(Shader.Find("Universal Render Pipeline/Unlit")) { name = "Hangar lamp glow" };
            mat.SetColor("_BaseColor", new Color(2.4f, 2f, 1.45f));
            return mat;
        }

        // -----------------------------------------------------------------------------

        /// <summary>
        /// The hangar's light levels in one place.
        /// </summary>
        public static class Lighting
        {
            /// <summary>Intensity of the directional key light.</summary>
            public const float Key = 1.4f;

            /// <summary>Multiplier on the trilight ambient colours.</summary>
            public const float Ambient = 1.15f;

            /// <summary>Intensity of each lamp's point light.</summary>
            public const float Lamps = 2.4f;

            /// <summary>Reflection intensity.</summary>
            public const float Reflection = 1.0f;

            /// <summary>Brightness of the reflection cube.</summary>
            public const float ReflectionCube = 1.7f;

            /// <summary>Post-exposure of the hangar's colour grading.</summary>
            public const float Exposure = 0.55f;
        }
    }
}
