using System.Collections.Generic;
using TankBattles.Shared.Content;
using UnityEngine;

namespace TankBattles.Client.Battle
{
    /// <summary>
    /// Repaints a body material's OWN base texture through the pattern blend, so
    /// the sheet's PBR/normal/emission setup is kept and only the base map
    /// carries the camouflage colours.
    /// </summary>
    public static class CamoPainter
    {
        private static Material _blend;
        private static readonly Dictionary<string, Material> Cache = new Dictionary<string, Material>();

        public static Material Paint(Material body, string modelName, Nation nation, string season)
        {
            if (body == null || string.IsNullOrEmpty(season)) return body;
            string key = modelName + "|" + season;
            if (Cache.TryGetValue(key, out var cached) && cached != null) return cached;

            if (_blend is null)
            {
                var sh = Resources.Load<Shader>("Shaders/CamoBlend");
                _blend = sh != null ? new Material(sh) : null;
            }
            var tex = body.GetTexture("_BaseMap");
            if (_blend == null || tex == null) return body;

            var pair = Palette(nation, season);
            Color a = pair.a, b = pair.b;
            float cover = pair.c;

            _blend.SetColor("_ColorA", a);
            _blend.SetColor("_ColorB", b);
            _blend.SetFloat("_Cover", cover);
            _blend.SetFloat("_Seed", modelName.GetHashCode() % 97);
            _blend.SetFloat("_Scale", 10f);
            // Per-model camo mask: which surfaces carry the pattern
            var maskTex = Resources.Load<Texture2D>("Vehicles/" + modelName + "/Mask");
            _blend.SetTexture("_MaskTex", maskTex != null ? (Texture)maskTex : Texture2D.whiteTexture);

            var dst = new RenderTexture(tex.width, tex.height, 0, RenderTextureFormat.ARGB32,
                RenderTextureReadWrite.sRGB) { name = "Camo " + key, useMipMap = true, autoGenerateMips = true, anisoLevel = 4, wrapMode = TextureWrapMode.Clamp };
            dst.Create();
            Graphics.Blit(tex, dst, _blend);

            // Instance, don't retarget: only the base map moves to the camo,
            // everything else (normal, PBR maps, emission) stays as it was.
            var instance = new Material(body)
            {
                name = body.name + " " + season
            };
            instance.SetTexture("_BaseMap", dst);
            Cache[key] = instance;
            return instance;
        }

        private static (Color a, Color b, float c) Palette(Nation nation, string season) => season switch
        {
            "winter" => (new Color(0.78f, 0.79f, 0.76f), new Color(0.66f, 0.67f, 0.64f), 0.42f),
            "desert" => (new Color(0.62f, 0.53f, 0.36f), new Color(0.44f, 0.34f, 0.22f), 0.50f),
            _       => nation == Nation.Ussr
                ? (new Color(0.22f, 0.25f, 0.15f), new Color(0.48f, 0.43f, 0.29f), 0.52f)  // olive + khaki
                : (new Color(0.36f, 0.40f, 0.24f), new Color(0.50f, 0.38f, 0.22f), 0.46f)
        };
    }
}
