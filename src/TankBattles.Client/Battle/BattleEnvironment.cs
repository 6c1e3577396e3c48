/*
 * Sets up a battle map's lighting and post-processing in Unity's Universal Render Pipeline. For
 * maps a map id to one of the preset Looks. Apply writes that Look into the global ambient, fog,
 * skybox, camera and sun settings, then returns a new global Volume built by BuildProfile.
 * CreateVolume builds only that Volume, for any Look given. Each call creates new objects that the
 * caller owns.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace TankBattles.Client.Battle
{
    /// <summary>
    /// Per-map lighting profile: ambient, fog, sun, sky and colour grading.
    /// </summary>
    public static class BattleEnvironment
    {
        /// <summary>
        /// Plain bag of tuning values. Any field a preset leaves unset keeps its default of zero or
        /// transparent black.
        /// </summary>
        public sealed class Look
        {
            /// <summary>
            /// Trilight ambient colours for light from above, from the sides and from below.
            /// </summary>
            public Color AmbientSky, AmbientEquator, AmbientGround;
            public Color FogColor;
            /// <summary>
            /// Linear fog distances in world units. Fog is clear up to FogStart and fully
            /// fog-coloured at FogEnd.
            /// </summary>
            public float FogStart, FogEnd;
            /// <summary>
            /// Euler angles in degrees for the sun light. An X of 50 tilts its forward direction
            /// 50° below horizontal.
            /// </summary>
            public Vector3 SunEuler;
            public float SunIntensity;
            public Color SunColor;
            public float ShadowStrength;
            /// <summary>
            /// Used only when the loaded sky material has a _Coverage property.
            /// </summary>
            public float SkyCoverage;
            public Color SkyZenith, SkyHorizon, CloudLight, CloudDark;

            // colour grading
            public float PostExposure, Contrast, Saturation;
            public Color ColorFilter;
            /// <summary>
            /// XYZ is the tint and W the offset. City's Highlights offset of 0.05 lifts highlights,
            /// while Range's -0.05 lowers them.
            /// </summary>
            public Vector4 Shadows, Midtones, Highlights;
            public float Bloom;
            public float Vignette, Grain;
        }

        /// <summary>City map.</summary>
        public static readonly Look City = new Look
        {
            AmbientSky = new Color32(140, 142, 142, 255),
            AmbientEquator = new Color32(124, 122, 114, 255),
            AmbientGround = new Color32(74, 70, 62, 255),
            FogColor = new Color32(126, 122, 114, 255),
            FogStart = 60f, FogEnd = 520f,
            SunEuler = new Vector3(50f, -52f, 0f),
            SunIntensity = 1.0f,
            SunColor = new Color32(230, 228, 222, 255),
            ShadowStrength = 0.55f,
            SkyCoverage = 0.22f,
            SkyZenith = new Color(0.25f, 0.26f, 0.27f),
            SkyHorizon = new Color(0.52f, 0.51f, 0.48f),
            CloudLight = new Color(0.58f, 0.57f, 0.54f),
            CloudDark = new Color(0.22f, 0.22f, 0.22f),
            PostExposure = 0.20f,
            Contrast = 22f,
            Saturation = -45f,
            ColorFilter = new Color(1.00f, 0.985f, 0.96f),
            Shadows = new Vector4(1.00f, 0.99f, 0.97f, -0.02f),
            Midtones = new Vector4(1.00f, 1.00f, 1.00f, 0f),
            Highlights = new Vector4(0.99f, 0.99f, 1.00f, 0.05f),
            Bloom = 0.05f,
            Vignette = 0.28f,
            Grain = 0.18f
        };

        /// <summary>Every other map: looser and a little brighter.</summary>
        public static readonly Look Range = new Look
        {
            AmbientSky = new Color32(150, 152, 152, 255),
            AmbientEquator = new Color32(132, 130, 122, 255),
            AmbientGround = new Color32(80, 76, 66, 255),
            FogColor = new Color32(142, 140, 132, 255),
            FogStart = 90f, FogEnd = 800f,
            SunEuler = new Vector3(50f, -40f, 0f),
            SunIntensity = 0.95f,
            SunColor = new Color32(236, 234, 226, 255),
            ShadowStrength = 0.6f,
            SkyCoverage = 0.32f,
            SkyZenith = new Color(0.30f, 0.33f, 0.36f),
            SkyHorizon = new Color(0.60f, 0.60f, 0.57f),
            CloudLight = new Color(0.68f, 0.67f, 0.64f),
            CloudDark = new Color(0.30f, 0.30f, 0.30f),
            PostExposure = 0.25f,
            Contrast = -8f,
            Saturation = -40f,
            ColorFilter = new Color(1.00f, 0.99f, 0.96f),
            Shadows = new Vector4(1.00f, 1.00f, 0.98f, 0.03f),
            Midtones = new Vector4(1.00f, 1.00f, 1.00f, 0f),
            Highlights = new Vector4(1.00f, 1.00f, 1.00f, -0.05f),
            Bloom = 0.05f,
            Vignette = 0.25f,
            Grain = 0.15f
        };

        /// <summary>Hangar: colour grading only.</summary>
        public static readonly Look Hangar = new Look
        {
            PostExposure = 0.10f,
            Contrast = 10f,
            Saturation = -18f,
            ColorFilter = new Color(1.00f, 0.98f, 0.94f),
            Shadows = new Vector4(1.00f, 0.99f, 0.96f, 0.02f),
            Midtones = new Vector4(1.00f, 1.00f, 1.00f, 0f),
            Highlights = new Vector4(1.00f, 0.99f, 0.97f, 0f),
            Bloom = 0.35f,
            Vignette = 0.30f,
            Grain = 0.10f
        };

        /// <summary>
        /// Exact, case-sensitive match. A null or unknown id falls through to Range. This never
        /// returns Hangar, so Hangar reaches the screen only through CreateVolume.
        /// </summary>
        public static Look For(string mapId) => mapId switch
        {
            "himmelsdorf" => City,
            _ => Range
        };

        public static GameObject Apply(string mapId, Camera cam, Light sun)
        {
            var look = For(mapId);
            RenderSettings.ambientMode = AmbientMode.Trilight;
            RenderSettings.ambientSkyColor = look.AmbientSky;
            RenderSettings.ambientEquatorColor = look.AmbientEquator;
            RenderSettings.ambientGroundColor = look.AmbientGround;
            // Trilight mode makes the scene's ambient light come from these three colours rather
            // than from the skybox.
            RenderSettings.ambientIntensity = 1.0f;

            RenderSettings.fog = true;
            RenderSettings.fogMode = FogMode.Linear;
            RenderSettings.fogColor = look.FogColor;
            RenderSettings.fogStartDistance = look.FogStart;
            RenderSettings.fogEndDistance = look.FogEnd;

            // Sky material: a tunable copy when it exposes the overcast parameters.
            var skyMat = Resources.Load<Material>("Rendering/OvercastSky")
                         ?? Resources.Load<Material>("Rendering/Sky");
            // When neither material loads, or the one that loads lacks _Coverage, it is used as is
            // or left null.
            if (skyMat != null && skyMat.HasProperty("_Coverage"))
            {
                // Tunes a copy so the shared asset stays unchanged. Every Apply call makes a new
                // copy.
                skyMat = new Material(skyMat);
                skyMat.SetFloat("_Coverage", look.SkyCoverage);
                skyMat.SetColor("_Zenith", look.SkyZenith);
                skyMat.SetColor("_Horizon", look.SkyHorizon);
                skyMat.SetColor("_CloudLight", look.CloudLight);
                skyMat.SetColor("_CloudDark", look.CloudDark);
                // Multiplying a Color by a float also scales alpha. City's fog gives roughly
                // (0.30, 0.29, 0.27, 0.6).
                skyMat.SetColor("_Ground", look.FogColor * 0.6f);
                skyMat.SetColor("_SunTint", look.SunColor * 0.35f);
            }
            RenderSettings.skybox = skyMat;

            if (cam != null)
            {
                // With no sky material, the camera clears to the fog colour, so the background
                // matches fully fogged distance.
                cam.clearFlags = skyMat != null ? CameraClearFlags.Skybox : CameraClearFlags.SolidColor;
                cam.backgroundColor = look.FogColor;

                var data = cam.GetUniversalAdditionalCameraData();
                // Without this the camera ignores the Volume returned below.
                data.renderPostProcessing = true;
                data.antialiasing = AntialiasingMode.SubpixelMorphologicalAntiAliasing;
            }

            if (sun != null)
            {
                sun.transform.rotation = Quaternion.Euler(look.SunEuler);
                sun.intensity = look.SunIntensity;
                sun.color = look.SunColor;
                sun.shadows = LightShadows.Soft;
                sun.shadowStrength = look.ShadowStrength;
                RenderSettings.sun = sun;

                // shaders read the direction towards the sun from a global
                var dir = -sun.transform.forward;
                Shader.SetGlobalVector("_TB_SunDir", new Vector4(dir.x, dir.y, dir.z, 0f));
            }
            // Bake the sky into the ambient probe.
            DynamicGI.UpdateEnvironment();

            // The caller must keep this object alive for the grade to show and must destroy it
            // when leaving the map.
            var go = new GameObject("Battle Volume");
            var volume = go.AddComponent<Volume>();
            volume.isGlobal = true;
            volume.priority = 10f; // above the pipeline asset's shared Volume Profile
            volume.sharedProfile = BuildProfile(look);
            return go;
        }

        /// <summary>Global post-processing volume for the given look.</summary>
        public static GameObject CreateVolume(Look look, string name)
        {
            var go = new GameObject(name);
            var volume = go.AddComponent<Volume>();
            volume.isGlobal = true;
            // Same priority as Apply's volume. If both exist at once, neither clearly outranks the
            // other.
            volume.priority = 10f;
            volume.sharedProfile = BuildProfile(look);
            return go;
        }

        private static VolumeProfile BuildProfile(Look l)
        {
            // A new profile asset per call, not saved to disk.
            var profile = ScriptableObject.CreateInstance<VolumeProfile>();

            var tone = profile.Add<Tonemapping>(true);
            // Neutral tonemapping comes first in the profile. The grading values below were chosen
            // against it.
            tone.mode.value = TonemappingMode.Neutral;

            var grade = profile.Add<ColorAdjustments>(true);
            grade.postExposure.value = l.PostExposure;
            grade.contrast.value = l.Contrast;
            // Contrast and saturation use the -100 to 100 scale. City's -45 removes nearly half
            // the colour.
            grade.saturation.value = l.Saturation;
            grade.colorFilter.value = l.ColorFilter;

            var swatches = profile.Add<ShadowsMidtonesHighlights>(true);
            swatches.shadows.value = l.Shadows;
            swatches.midtones.value = l.Midtones;
            swatches.highlights.value = l.Highlights;

            var bloom = profile.Add<Bloom>(true);
            bloom.intensity.value = l.Bloom;
            // Reference comparison: only the Hangar instance gets the lower threshold. A separate
            // Look with identical values still gets 1.2.
            bloom.threshold.value = l == Hangar ? 0.95f : 1.2f;
            bloom.scatter.value = 0.5f;
            // Turning overrides off leaves lens dirt to whatever lower-priority profile or default
            // applies.
            bloom.dirtTexture.overrideState = false;
            bloom.dirtIntensity.overrideState = false;

            var vignette = profile.Add<Vignette>(true);
            vignette.intensity.value = l.Vignette;
            vignette.smoothness.value = 0.55f;
            // Near-black rather than pure black, darkening the corners without crushing them.
            vignette.color.value = new Color(0.02f, 0.02f, 0.02f);
            vignette.center.value = new Vector2(0.5f, 0.5f);

            var grain = profile.Add<FilmGrain>(true);
            grain.type.value = FilmGrainLookup.Thin1;
            grain.intensity.value = l.Grain;
            grain.response.value = 0.85f;
            // With the override off, Thin1 supplies the grain pattern.
            grain.texture.overrideState = false;

            return profile;
        }
    }
}
