// Stand-in for the Unity engine: ParticleSystem, its modules and ParticleSystemRenderer (Unity 6 API), limited to the members
// TankBattles calls. Only stored: no particle is simulated. Modules are structs that write through to their system.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Circle = 10 }
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
    public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }
    public enum ParticleSystemRenderMode { Billboard = 0, Stretch = 1, HorizontalBillboard = 2, VerticalBillboard = 3, Mesh = 4 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemAnimationType { WholeSheet = 0, SingleRow = 1 }
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }

    public class ParticleSystem : Component
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        bool playing;

        internal void Set(string key, object value) => values[key] = value;
        internal T Get<T>(string key, T def) => values.TryGetValue(key, out var v) && v is T t ? t : def;

        internal override void OnStandInAttach()
        {
            if (GetComponent<ParticleSystemRenderer>() == null) gameObject.AddComponent<ParticleSystemRenderer>();
            // Always starts playing, whatever main.playOnAwake holds; Unity only starts a system
            // on awake when playOnAwake is true.
            playing = true; // playOnAwake
        }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);
        public SizeOverLifetimeModule sizeOverLifetime => new SizeOverLifetimeModule(this);
        public ForceOverLifetimeModule forceOverLifetime => new ForceOverLifetimeModule(this);
        public LimitVelocityOverLifetimeModule limitVelocityOverLifetime => new LimitVelocityOverLifetimeModule(this);
        public RotationOverLifetimeModule rotationOverLifetime => new RotationOverLifetimeModule(this);
        public TextureSheetAnimationModule textureSheetAnimation => new TextureSheetAnimationModule(this);

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            playing = true;
            if (withChildren) foreach (var ps in GetComponentsInChildren<ParticleSystem>()) if (ps != this) ps.playing = true;
        }

        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            // The stop behaviour is ignored, since no particles exist to clear; in Unity,
            // StopEmittingAndClear also removes the live particles at once.
            playing = false;
            if (withChildren) foreach (var ps in GetComponentsInChildren<ParticleSystem>(true)) if (ps != this) ps.playing = false;
        }

        /// <summary>
        /// Does nothing: time, children and restart are ignored; in Unity this advances or restarts
        /// the simulation by t seconds.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart) { }

        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constant, constantMin, constantMax, curveMultiplier;
            public AnimationCurve curve;

            public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; this.constant = constantMin = constantMax = constant; }
            public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; constant = max; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) : this() { mode = ParticleSystemCurveMode.Curve; curveMultiplier = multiplier; this.curve = curve; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            public Color color;
            public Gradient gradient;

            public MinMaxGradient(Color color) { this.color = color; gradient = null; }
            public MinMaxGradient(Gradient gradient) { color = Color.white; this.gradient = gradient; }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
            public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient(gradient);
        }

        public struct Burst
        {
            public float time;
            public MinMaxCurve count;
            public Burst(float time, short count) { this.time = time; this.count = count; }
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get => ps.Get("main.duration", 5f); set => ps.Set("main.duration", value); }
            public bool loop { get => ps.Get("main.loop", true); set => ps.Set("main.loop", value); }
            public bool playOnAwake { get => ps.Get("main.playOnAwake", true); set => ps.Set("main.playOnAwake", value); }
            public int maxParticles { get => ps.Get("main.maxParticles", 1000); set => ps.Set("main.maxParticles", value); }
            public MinMaxCurve startLifetime { get => ps.Get("main.startLifetime", new MinMaxCurve(5f)); set => ps.Set("main.startLifetime", value); }
            public MinMaxCurve startSpeed { get => ps.Get("main.startSpeed", new MinMaxCurve(5f)); set => ps.Set("main.startSpeed", value); }
            public MinMaxCurve startSize { get => ps.Get("main.startSize", new MinMaxCurve(1f)); set => ps.Set("main.startSize", value); }
            public MinMaxCurve startRotation { get => ps.Get("main.startRotation", new MinMaxCurve(0f)); set => ps.Set("main.startRotation", value); }
            public MinMaxGradient startColor { get => ps.Get("main.startColor", new MinMaxGradient(Color.white)); set => ps.Set("main.startColor", value); }
            public MinMaxCurve gravityModifier { get => ps.Get("main.gravityModifier", new MinMaxCurve(0f)); set => ps.Set("main.gravityModifier", value); }
            public ParticleSystemSimulationSpace simulationSpace { get => ps.Get("main.simulationSpace", ParticleSystemSimulationSpace.Local); set => ps.Set("main.simulationSpace", value); }
            public ParticleSystemScalingMode scalingMode { get => ps.Get("main.scalingMode", ParticleSystemScalingMode.Local); set => ps.Set("main.scalingMode", value); }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve rateOverTime { get => ps.Get("emission.rateOverTime", new MinMaxCurve(10f)); set => ps.Set("emission.rateOverTime", value); }
            public void SetBursts(Burst[] bursts) => ps.Set("emission.bursts", bursts);
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.Get("shape.enabled", true); set => ps.Set("shape.enabled", value); }
            public ParticleSystemShapeType shapeType { get => ps.Get("shape.shapeType", ParticleSystemShapeType.Cone); set => ps.Set("shape.shapeType", value); }
            public float angle { get => ps.Get("shape.angle", 25f); set => ps.Set("shape.angle", value); }
            public float radius { get => ps.Get("shape.radius", 1f); set => ps.Set("shape.radius", value); }
            public Vector3 rotation { get => ps.Get("shape.rotation", Vector3.zero); set => ps.Set("shape.rotation", value); }
            public Vector3 scale { get => ps.Get("shape.scale", Vector3.one); set => ps.Set("shape.scale", value); }
        }

        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal ColorOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.Get("col.enabled", false); set => ps.Set("col.enabled", value); }
            public MinMaxGradient color { get => ps.Get("col.color", new MinMaxGradient(Color.white)); set => ps.Set("col.color", value); }
        }

        public struct SizeOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal SizeOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.Get("sol.enabled", false); set => ps.Set("sol.enabled", value); }
            public MinMaxCurve size { get => ps.Get("sol.size", new MinMaxCurve(1f)); set => ps.Set("sol.size", value); }
        }

        public struct ForceOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal ForceOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.Get("fol.enabled", false); set => ps.Set("fol.enabled", value); }
            public ParticleSystemSimulationSpace space { get => ps.Get("fol.space", ParticleSystemSimulationSpace.Local); set => ps.Set("fol.space", value); }
            public MinMaxCurve x { get => ps.Get("fol.x", new MinMaxCurve(0f)); set => ps.Set("fol.x", value); }
            public MinMaxCurve y { get => ps.Get("fol.y", new MinMaxCurve(0f)); set => ps.Set("fol.y", value); }
            public MinMaxCurve z { get => ps.Get("fol.z", new MinMaxCurve(0f)); set => ps.Set("fol.z", value); }
        }

        public struct LimitVelocityOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal LimitVelocityOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.Get("lvol.enabled", false); set => ps.Set("lvol.enabled", value); }
            public MinMaxCurve drag { get => ps.Get("lvol.drag", new MinMaxCurve(0f)); set => ps.Set("lvol.drag", value); }
            public bool multiplyDragByParticleSize { get => ps.Get("lvol.mdbps", true); set => ps.Set("lvol.mdbps", value); }
        }

        public struct RotationOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal RotationOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.Get("rol.enabled", false); set => ps.Set("rol.enabled", value); }
            public MinMaxCurve z { get => ps.Get("rol.z", new MinMaxCurve(0f)); set => ps.Set("rol.z", value); }
        }

        public struct TextureSheetAnimationModule
        {
            readonly ParticleSystem ps;
            internal TextureSheetAnimationModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.Get("tsa.enabled", false); set => ps.Set("tsa.enabled", value); }
            public int numTilesX { get => ps.Get("tsa.numTilesX", 1); set => ps.Set("tsa.numTilesX", value); }
            public int numTilesY { get => ps.Get("tsa.numTilesY", 1); set => ps.Set("tsa.numTilesY", value); }
            public ParticleSystemAnimationType animation { get => ps.Get("tsa.animation", ParticleSystemAnimationType.WholeSheet); set => ps.Set("tsa.animation", value); }
            public MinMaxCurve frameOverTime { get => ps.Get("tsa.frameOverTime", new MinMaxCurve(0f)); set => ps.Set("tsa.frameOverTime", value); }
            public MinMaxCurve startFrame { get => ps.Get("tsa.startFrame", new MinMaxCurve(0f)); set => ps.Set("tsa.startFrame", value); }
            public int cycleCount { get => ps.Get("tsa.cycleCount", 1); set => ps.Set("tsa.cycleCount", value); }
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode { get; set; } = ParticleSystemRenderMode.Billboard;
        public float sortingFudge { get; set; }
        public float velocityScale { get; set; }
        public float lengthScale { get; set; } = 2f;
    }
}
