/*
 * Builds and shows a translucent wall around the square map edge. Create loads the shader, samples
 * ground height along the perimeter through GroundHeight, bakes one closed strip mesh and gives it
 * its own material instance. The renderer starts disabled. Each SetFocus call turns it on only
 * while the focus point is within LineFar of the nearest edge, and passes that point to the
 * shader, which does the distance fade. OnDestroy releases the mesh and material made in Create.
 */
using System;
using TankBattles.Simulation;
using TankBattles.Simulation.Maps;
using UnityEngine;
using UnityEngine.Rendering;

namespace TankBattles.Client.Battle
{
    /// <summary>
    /// Силовое поле по периметру карты: стена, повторяющая высоту грунта вдоль границы.
    /// Видна только вблизи границы; прозрачность по расстоянию до точки фокуса считает шейдер.
    /// </summary>
    public sealed class MapBorder : MonoBehaviour
    {
        /// <summary>Шаг сетки вдоль периметра.</summary>
        public const float Step = 1f;
        public const float WallHeight = 3f;
        /// <summary>Насколько низ стены уходит под грунт.</summary>
        public const float Sink = 0.5f;

        /// <summary>Параметры затухания для шейдера.</summary>
        public const float WallNear = 25f;
        public const float WallFar = 70f;
        /// <summary>Дальность, начиная с которой поле выключается целиком.</summary>
        public const float LineFar = 160f;
        /// <summary>
        /// Keeps height probes just inside the edge, so rays still hit terrain that ends exactly at
        /// halfSize.
        /// </summary>
        private const float ProbeInset = 0.05f;
        private const int GroundMask = GameLayers.WorldMask;

        private static readonly int FocusId = Shader.PropertyToID("_Focus");

        private MeshRenderer _renderer;
        private Material _material;
        private Mesh _mesh;
        private float _half;

        /// <returns>null при отсутствии шейдера — поле не ставится</returns>
        public static MapBorder Create(Transform parent, MapLayout layout)
        {
            Shader shader = Resources.Load<Shader>("Shaders/MapBorder");
            if (shader == null)
            {
                Debug.LogWarning("MapBorder: нет шейдера Shaders/MapBorder");
                return null;
            }
            // высота берётся лучами к коллайдерам грунта: их позиции должны быть актуальны
            Physics.SyncTransforms();
            GameObject go = new GameObject("Map border");
            go.transform.SetParent(parent, false);
            MapBorder border = go.AddComponent<MapBorder>();
            border._half = layout.HalfSize;
            border._mesh = BuildMesh(layout.HalfSize, GroundHeight);
            border._material = new Material(shader);
            // x, y and z carry WallNear, WallFar and LineFar to the shader.
            border._material.SetVector("_Fade", new Vector4(WallNear, WallFar, LineFar, 3f));
            go.AddComponent<MeshFilter>().sharedMesh = border._mesh;
            border._renderer = go.AddComponent<MeshRenderer>();
            border._renderer.sharedMaterial = border._material;
            border._renderer.shadowCastingMode = ShadowCastingMode.Off;
            border._renderer.receiveShadows = false;
            border._renderer.lightProbeUsage = LightProbeUsage.Off;
            border._renderer.reflectionProbeUsage = ReflectionProbeUsage.Off;
            // Hidden until the first SetFocus.
            border._renderer.enabled = false;
            return border;
        }

        /// <summary>Точка фокуса: поле включается, только когда она ближе LineFar к границе.</summary>
        public void SetFocus(Vector3 position)
        {
            // Distance to the nearest edge of the square: half 200 and focus (150, 0, -30) give
            // 50, so the wall shows; positions outside the map give negative values and also show
            // it.
            float spanX = _half - Mathf.Max(Mathf.Abs(position.x), Mathf.Abs(position.z));
            _renderer.enabled = spanX < LineFar;
            // The focus is uploaded only while visible; a hidden wall keeps its last value.
            if (_renderer.enabled) _material.SetVector(FocusId, position);
        }

        private void OnDestroy()
        {
            Destroy(_material);
            Destroy(_mesh);
        }

        /// <summary>Замкнутая лента стены по четырём сторонам квадрата; высота каждой пары вершин — groundHeight
        /// в точке, слегка сдвинутой внутрь карты.</summary>
        public static Mesh BuildMesh(float halfSize, Func<float, float, float> groundHeight)
        {
            // Samples per side; rounding up can make the real spacing slightly below Step, e.g.
            // halfSize 100.3 gives 201 samples about 0.998 apart.
            int span = Mathf.CeilToInt(halfSize * 2f / Step);
            int count = span * 4 + 1;     // последняя пара совпадает с первой: контур замкнут без стыка
            Vector3[] vertices = new Vector3[count * 2];
            Vector2[] uv = new Vector2[count * 2];
            Vector2[] corners =
            {
                new Vector2(-halfSize, -halfSize), new Vector2(halfSize, -halfSize),
                new Vector2(halfSize, halfSize), new Vector2(-halfSize, halfSize),
            };
            float probeMax = halfSize - ProbeInset;
            for (int i = 0; i < count; i++)
            {
                // Clamping the side to 3 maps the extra last index 4·span onto corner 0 at t = 1,
                // which closes the loop.
                int side = Mathf.Min(i / span, 3);
                float t = (i - side * span) / (float)span;
                Vector2 point = Vector2.Lerp(corners[side], corners[(side + 1) % 4], t);
                float ground = groundHeight(
                    Mathf.Clamp(point.x, -probeMax, probeMax),
                    Mathf.Clamp(point.y, -probeMax, probeMax));
                // U is the distance walked along the perimeter, so the shader pattern runs on
                // around corners; V is the height above ground in units.
                float distance = (side + t) * halfSize * 2f;
                vertices[i * 2] = new Vector3(point.x, ground - Sink, point.y);
                vertices[i * 2 + 1] = new Vector3(point.x, ground + WallHeight, point.y);
                uv[i * 2] = new Vector2(distance, -Sink);
                uv[i * 2 + 1] = new Vector2(distance, WallHeight);
            }

            // One quad per pair of neighbouring columns, two triangles each, sharing the column
            // vertices.
            int[] triangles = new int[(count - 1) * 6];
            for (int i = 0; i < count - 1; i++)
            {
                int low0 = i * 2, top0 = i * 2 + 1, low1 = i * 2 + 2, top1 = i * 2 + 3;
                int o = i * 6;
                triangles[o] = low0; triangles[o + 1] = top0; triangles[o + 2] = top1;
                triangles[o + 3] = low0; triangles[o + 4] = top1; triangles[o + 5] = low1;
            }

            Mesh mesh = new Mesh();
            mesh.name = "Map border";
            mesh.vertices = vertices;
            mesh.uv = uv;
            mesh.triangles = triangles;
            mesh.RecalculateBounds();
            return mesh;
        }

        /// <summary>
        /// Shared hit buffer reused by every GroundHeight call; hits beyond 32 on one ray are
        /// dropped.
        /// </summary>
        private static readonly RaycastHit[] Hits = new RaycastHit[32];

        public static float GroundHeight(float x, float z)
        {
            // Высшая точка среди коллайдеров грунта; иначе — низшая из прочих (кроме самой границы); иначе 0.
            int count = Physics.RaycastNonAlloc(new Ray(new Vector3(x, 1000f, z), Vector3.down), Hits, 2000f,
                GroundMask, QueryTriggerInteraction.Ignore);
            float support = float.NegativeInfinity;
            float skyScrap = float.PositiveInfinity;
            for (int i = 0; i < count; i++)
            {
                RaycastHit hit = Hits[i];
                if (VehicleSim.GroundColliders.Contains(hit.collider))
                    support = Mathf.Max(support, hit.point.y);
                else if (hit.collider.name != "Border")   // коллайдер границы — не поверхность
                    skyScrap = Mathf.Min(skyScrap, hit.point.y);
            }
            // E.g. hits on terrain at 2.1 and a roof at 6 give 2.1; hits only on a roof at 6 and a
            // crate top at 1 give 1.
            return !float.IsNegativeInfinity(support) ? support : float.IsPositiveInfinity(skyScrap) ? 0f : skyScrap;
        }
    }
}
