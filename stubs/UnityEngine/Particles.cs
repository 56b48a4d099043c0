// Stand-in for the engine's particle systems: module settings held as values and a particle count worked out from rate, bursts and lifetime; nothing is simulated or drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }
    internal enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }

    public sealed class ParticleSystem : Component
    {
        // ---- values -------------------------------------------------------------------------------
        public struct MinMaxCurve
        {
            ParticleSystemCurveMode m_Mode;
            float m_CurveMultiplier, m_ConstantMin, m_ConstantMax;
            AnimationCurve m_CurveMin, m_CurveMax;
            internal MinMaxCurve(float constant) : this() { m_Mode = ParticleSystemCurveMode.Constant; m_ConstantMin = m_ConstantMax = constant; m_CurveMultiplier = 1f; }
            internal MinMaxCurve(float min, float max) : this() { m_Mode = ParticleSystemCurveMode.TwoConstants; m_ConstantMin = min; m_ConstantMax = max; m_CurveMultiplier = 1f; }
            internal MinMaxCurve(float multiplier, AnimationCurve curve) : this() { m_Mode = ParticleSystemCurveMode.Curve; m_CurveMultiplier = multiplier; m_CurveMax = curve; }
            internal ParticleSystemCurveMode mode { get => m_Mode; set => m_Mode = value; }
            internal float curveMultiplier { get => m_CurveMultiplier; set => m_CurveMultiplier = value; }
            public float constant { get => m_ConstantMax; set => m_ConstantMax = value; }
            public float constantMin { get => m_ConstantMin; set => m_ConstantMin = value; }
            public float constantMax { get => m_ConstantMax; set => m_ConstantMax = value; }
            internal float Evaluate(float time, float lerpFactor)
            {
                switch (m_Mode)
                {
                    case ParticleSystemCurveMode.Constant: return m_ConstantMax;
                    case ParticleSystemCurveMode.TwoConstants: return Mathf.Lerp(m_ConstantMin, m_ConstantMax, lerpFactor);
                    case ParticleSystemCurveMode.Curve: return (m_CurveMax?.Evaluate(time) ?? 0f) * m_CurveMultiplier;
                    default: return Mathf.Lerp(m_CurveMin?.Evaluate(time) ?? 0f, m_CurveMax?.Evaluate(time) ?? 0f, lerpFactor) * m_CurveMultiplier;
                }
            }
            /// <summary>The largest value the curve can give (for counting particles).</summary>
            internal float Max
            {
                get
                {
                    switch (m_Mode)
                    {
                        case ParticleSystemCurveMode.Constant: return m_ConstantMax;
                        case ParticleSystemCurveMode.TwoConstants: return Math.Max(m_ConstantMin, m_ConstantMax);
                        default:
                            float m = 0f;
                            foreach (var c in new[] { m_CurveMin, m_CurveMax }) if (c != null) foreach (var k in c.keys) m = Math.Max(m, k.value);
                            return m * m_CurveMultiplier;
                    }
                }
            }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            ParticleSystemGradientMode m_Mode;
            Gradient m_GradientMin, m_GradientMax;
            Color m_ColorMin, m_ColorMax;
            internal MinMaxGradient(Color color) : this() { m_Mode = ParticleSystemGradientMode.Color; m_ColorMin = m_ColorMax = color; }
            internal MinMaxGradient(Gradient gradient) : this() { m_Mode = ParticleSystemGradientMode.Gradient; m_GradientMax = gradient; }
            internal ParticleSystemGradientMode mode { get => m_Mode; set => m_Mode = value; }
            public Color color { get => m_ColorMax; set => m_ColorMax = value; }
            public Color colorMin { get => m_ColorMin; set => m_ColorMin = value; }
            public Color colorMax { get => m_ColorMax; set => m_ColorMax = value; }
            internal Color Evaluate(float time, float lerpFactor)
            {
                switch (m_Mode)
                {
                    case ParticleSystemGradientMode.Color: return m_ColorMax;
                    case ParticleSystemGradientMode.TwoColors: return Color.Lerp(m_ColorMin, m_ColorMax, lerpFactor);
                    case ParticleSystemGradientMode.TwoGradients: return Color.Lerp(m_GradientMin?.Evaluate(time) ?? Color.white, m_GradientMax?.Evaluate(time) ?? Color.white, lerpFactor);
                    default: return m_GradientMax?.Evaluate(time) ?? Color.white;
                }
            }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct Burst
        {
            float m_Time, m_Probability, m_RepeatInterval;
            MinMaxCurve m_Count;
            int m_CycleCount;
            internal Burst(float _time, MinMaxCurve _count, int _cycleCount, float _repeatInterval) { m_Time = _time; m_Count = _count; m_CycleCount = _cycleCount; m_RepeatInterval = _repeatInterval; m_Probability = 1f; }
            internal float time { get => m_Time; set => m_Time = value; }
            public MinMaxCurve count { get => m_Count; set => m_Count = value; }
            internal int cycleCount { get => m_CycleCount; set => m_CycleCount = value; }
            internal float repeatInterval { get => m_RepeatInterval; set => m_RepeatInterval = value; }
        }

        // ---- the settings (one store of values per module property) -------------------------------
        internal sealed class Store
        {
            internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
            internal readonly List<Burst> bursts = new List<Burst>();
            internal Store Copy() { var s = new Store(); foreach (var kv in values) s.values[kv.Key] = kv.Value; s.bursts.AddRange(bursts); return s; }
        }
        sealed class Playback
        {
            internal float playStart = float.NaN, stopAt = float.NaN, pausedAt = float.NaN, pausedTotal, clearedAt = float.NegativeInfinity;
            internal readonly List<KeyValuePair<float, int>> emitted = new List<KeyValuePair<float, int>>();
            internal bool everStarted;
        }
        Owned<Store> m_store;
        Owned<Playback> m_play;
        internal Store Settings => Owned<Store>.Get(ref m_store, this, () => new Store(), s => s.Copy());
        Playback P => Owned<Playback>.Get(ref m_play, this, () => new Playback(), p => new Playback());
        internal T Get<T>(string key, T fallback) => Settings.values.TryGetValue(key, out var v) && v is T t ? t : fallback;
        internal void Put<T>(string key, T value) => Settings.values[key] = value;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);
        public SubEmittersModule subEmitters => new SubEmittersModule(this);

        // ---- legacy shortcuts onto the modules ----------------------------------------------------
        internal float startDelay { get => main.startDelay.constant; set { var m = main; m.startDelay = value; } }
        internal float startLifetime { get => main.startLifetime.constant; set { var m = main; m.startLifetime = value; } }

        // ---- playback -----------------------------------------------------------------------------
        float Clock => (main.useUnscaledTime ? Time.unscaledTime : Time.time);
        float Elapsed(Playback p) => float.IsNaN(p.playStart) ? 0f : ((float.IsNaN(p.pausedAt) ? Clock : p.pausedAt) - p.playStart - p.pausedTotal) * main.simulationSpeed;
        bool AutoStarted(Playback p)
        {
            if (!p.everStarted && main.playOnAwake && gameObject != null && gameObject.activeInHierarchy) { p.everStarted = true; p.playStart = Clock; }
            return p.everStarted;
        }
        float Lifetime => Math.Max(0f, main.startLifetime.Max);
        float EmitEnd(Playback p)
        {
            float end = float.PositiveInfinity;
            if (!main.loop) end = main.duration + main.startDelay.Max;
            if (!float.IsNaN(p.stopAt)) end = Math.Min(end, (p.stopAt - p.playStart - p.pausedTotal) * main.simulationSpeed);
            return end;
        }
        IEnumerable<ParticleSystem> Family(bool withChildren) => withChildren && gameObject != null
            ? gameObject.GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        internal bool isPlaying
        {
            get
            {
                var p = P;
                if (!AutoStarted(p) || float.IsNaN(p.playStart) || !float.IsNaN(p.pausedAt)) return false;
                float t = Elapsed(p);
                return t < EmitEnd(p) || CountAt(p, t) > 0;
            }
        }

        /// <summary>Particles alive at time t (seconds since play, simulation time): the rate over the last lifetime of
        /// the emission window, the bursts fired in it and the particles emitted by hand, at most maxParticles.</summary>
        int CountAt(Playback p, float t)
        {
            float life = Lifetime;
            if (life <= 0f) return 0;
            float from = Math.Max(Math.Max(0f, t - life), p.clearedAt), to = Math.Min(t, EmitEnd(p));
            double n = 0;
            var em = emission;
            if (em.enabled)
            {
                float delay = main.startDelay.Max;
                float a = Math.Max(from, delay), b = to;
                if (b > a) n += em.rateOverTime.Max * em.rateOverTimeMultiplierValue * (b - a);
                float d = main.duration;
                foreach (var burst in Settings.bursts)
                {
                    int cycles = burst.cycleCount <= 0 ? int.MaxValue : burst.cycleCount;
                    for (float loopStart = delay; loopStart <= to; loopStart += d > 0f ? d : float.PositiveInfinity)
                    {
                        for (int c = 0; c < cycles; c++)
                        {
                            float bt = loopStart + burst.time + c * Math.Max(0.01f, burst.repeatInterval);
                            if (bt > to || (d > 0f && bt >= loopStart + d)) break;
                            if (bt >= from) n += burst.count.Max;
                        }
                        if (!main.loop || d <= 0f) break;
                    }
                }
            }
            foreach (var kv in p.emitted) if (kv.Key > t - life && kv.Key >= p.clearedAt && kv.Key <= t) n += kv.Value;
            return (int)Math.Min(main.maxParticles, Math.Floor(n + 1e-4));
        }

        public void Play() => Play(true);
        internal void Play(bool withChildren)
        {
            foreach (var ps in Family(withChildren))
            {
                var p = ps.P;
                p.everStarted = true;
                if (!float.IsNaN(p.pausedAt)) { p.pausedTotal += ps.Clock - p.pausedAt; p.pausedAt = float.NaN; continue; }
                if (!float.IsNaN(p.playStart) && float.IsNaN(p.stopAt) && ps.isPlaying) continue;
                p.playStart = ps.Clock; p.stopAt = float.NaN; p.pausedTotal = 0f; p.emitted.Clear(); p.clearedAt = float.NegativeInfinity;
            }
        }
        internal void Stop(bool withChildren)
        {
            foreach (var ps in Family(withChildren))
            {
                var p = ps.P;
                p.everStarted = true;
                if (float.IsNaN(p.playStart)) continue;
                if (!float.IsNaN(p.pausedAt)) { p.pausedTotal += ps.Clock - p.pausedAt; p.pausedAt = float.NaN; }
                if (float.IsNaN(p.stopAt)) p.stopAt = ps.Clock;
            }
        }
        internal void Pause(bool withChildren)
        {
            foreach (var ps in Family(withChildren)) { var p = ps.P; if (ps.AutoStarted(p) && !float.IsNaN(p.playStart) && float.IsNaN(p.pausedAt)) p.pausedAt = ps.Clock; }
        }
        internal void Clear(bool withChildren)
        {
            foreach (var ps in Family(withChildren))
            {
                var p = ps.P;
                p.emitted.Clear();
                if (!float.IsNaN(p.playStart)) p.clearedAt = ps.Elapsed(p);
            }
        }
        internal void Emit(int count)
        {
            var p = P;
            p.everStarted = true;
            if (float.IsNaN(p.playStart)) { p.playStart = Clock; p.stopAt = Clock; }
            p.emitted.Add(new KeyValuePair<float, int>(Elapsed(p), count));
        }
        /// <summary>
        /// The fixedTimeStep argument is ignored here, since the count comes from elapsed time
        /// alone; Unity instead steps the simulation by the fixed delta time when it is true.
        /// </summary>
        internal void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
        {
            foreach (var ps in Family(withChildren))
            {
                var p = ps.P;
                p.everStarted = true;
                float now = ps.Clock;
                float elapsed = restart || float.IsNaN(p.playStart) ? 0f : ps.Elapsed(p);
                p.playStart = now - (elapsed + t) / Math.Max(1e-6f, ps.main.simulationSpeed); p.pausedTotal = 0f; p.pausedAt = now; p.stopAt = float.NaN;
                if (restart) { p.emitted.Clear(); p.clearedAt = float.NegativeInfinity; }
            }
        }

        // ---- modules ------------------------------------------------------------------------------
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            internal float duration { get => ps.Get("main.duration", 5f); set => ps.Put("main.duration", value); }
            public bool loop { get => ps.Get("main.loop", true); set => ps.Put("main.loop", value); }
            internal bool playOnAwake { get => ps.Get("main.playOnAwake", true); set => ps.Put("main.playOnAwake", value); }
            internal MinMaxCurve startDelay { get => ps.Get("main.startDelay", new MinMaxCurve(0f)); set => ps.Put("main.startDelay", value); }
            internal MinMaxCurve startLifetime { get => ps.Get("main.startLifetime", new MinMaxCurve(5f)); set => ps.Put("main.startLifetime", value); }
            /// <summary>
            /// Stored under its own key and not linked to startLifetime, so setting it changes no
            /// lifetime or particle count here, unlike Unity, where this multiplier scales
            /// startLifetime.
            /// </summary>
            public float startLifetimeMultiplier { get => ps.Get("main.startLifetimeMultiplier", 1f); set => ps.Put("main.startLifetimeMultiplier", value); }
            public MinMaxCurve startSpeed { get => ps.Get("main.startSpeed", new MinMaxCurve(5f)); set => ps.Put("main.startSpeed", value); }
            public MinMaxCurve startSize { get => ps.Get("main.startSize", new MinMaxCurve(1f)); set => ps.Put("main.startSize", value); }
            public MinMaxCurve startSizeX { get => ps.Get("main.startSize", new MinMaxCurve(1f)); set => ps.Put("main.startSize", value); }
            public MinMaxCurve startSizeY { get => ps.Get("main.startSizeY", new MinMaxCurve(1f)); set => ps.Put("main.startSizeY", value); }
            public MinMaxGradient startColor { get => ps.Get("main.startColor", new MinMaxGradient(Color.white)); set => ps.Put("main.startColor", value); }
            public MinMaxCurve gravityModifier { get => ps.Get("main.gravityModifier", new MinMaxCurve(0f)); set => ps.Put("main.gravityModifier", value); }
            internal float simulationSpeed { get => ps.Get("main.simulationSpeed", 1f); set => ps.Put("main.simulationSpeed", value); }
            internal bool useUnscaledTime { get => ps.Get("main.useUnscaledTime", false); set => ps.Put("main.useUnscaledTime", value); }
            public int maxParticles { get => ps.Get("main.maxParticles", 1000); set => ps.Put("main.maxParticles", value); }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.Get("emission.enabled", true); set => ps.Put("emission.enabled", value); }
            public MinMaxCurve rateOverTime { get => ps.Get("emission.rateOverTime", new MinMaxCurve(10f)); set => ps.Put("emission.rateOverTime", value); }
            public float rateOverTimeMultiplier { get => rateOverTime.constant; set { var c = rateOverTime; c.constant = value; if (c.mode == ParticleSystemCurveMode.TwoConstants) c.constantMin = value; else if (c.mode != ParticleSystemCurveMode.Constant) c.curveMultiplier = value; rateOverTime = c; } }
            internal float rateOverTimeMultiplierValue => 1f;
            public void SetBurst(int index, Burst burst) { var b = ps.Settings.bursts; if (index >= 0 && index < b.Count) b[index] = burst; else if (index == b.Count) b.Add(burst); }
            public Burst GetBurst(int index) { var b = ps.Settings.bursts; return index >= 0 && index < b.Count ? b[index] : default(Burst); }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public float angle { get => ps.Get("shape.angle", 25f); set => ps.Put("shape.angle", value); }
            public Vector3 scale { get => ps.Get("shape.scale", Vector3.one); set => ps.Put("shape.scale", value); }
        }

        public struct VelocityOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal VelocityOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            internal MinMaxCurve x { get => ps.Get("vol.x", new MinMaxCurve(0f)); set => ps.Put("vol.x", value); }
            internal MinMaxCurve y { get => ps.Get("vol.y", new MinMaxCurve(0f)); set => ps.Put("vol.y", value); }
            internal MinMaxCurve z { get => ps.Get("vol.z", new MinMaxCurve(0f)); set => ps.Put("vol.z", value); }
            public float xMultiplier { get => x.constant; set { var c = x; c.constant = value; x = c; } }
            public float yMultiplier { get => y.constant; set { var c = y; c.constant = value; y = c; } }
            public float zMultiplier { get => z.constant; set { var c = z; c.constant = value; z = c; } }
        }

        internal struct LimitVelocityOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal LimitVelocityOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.Get("lvol.enabled", false); set => ps.Put("lvol.enabled", value); }
            public float drag { get => ps.Get("lvol.drag", 0f); set => ps.Put("lvol.drag", value); }
        }

        internal struct ForceOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal ForceOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.Get("fol.enabled", false); set => ps.Put("fol.enabled", value); }
            public MinMaxCurve x { get => ps.Get("fol.x", new MinMaxCurve(0f)); set => ps.Put("fol.x", value); }
            public MinMaxCurve y { get => ps.Get("fol.y", new MinMaxCurve(0f)); set => ps.Put("fol.y", value); }
            public MinMaxCurve z { get => ps.Get("fol.z", new MinMaxCurve(0f)); set => ps.Put("fol.z", value); }
            public float xMultiplier { get => x.constant; set { var c = x; c.constant = value; x = c; } }
            public float yMultiplier { get => y.constant; set { var c = y; c.constant = value; y = c; } }
            public float zMultiplier { get => z.constant; set { var c = z; c.constant = value; z = c; } }
        }

        /// <summary>
        /// Empty body: this stub module holds no settings, and ParticleSystem has no accessor for
        /// it, unlike Unity, whose colorOverLifetime module exposes enabled and a color gradient.
        /// </summary>
        internal struct ColorOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal ColorOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
        }

        internal struct SizeOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal SizeOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.Get("sol.enabled", false); set => ps.Put("sol.enabled", value); }
            public MinMaxCurve size { get => ps.Get("sol.size", new MinMaxCurve(1f, AnimationCurve.Linear(0f, 0f, 1f, 1f))); set => ps.Put("sol.size", value); }
        }

        internal struct RotationOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal RotationOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.Get("rol.enabled", false); set => ps.Put("rol.enabled", value); }
            public MinMaxCurve x { get => ps.Get("rol.x", new MinMaxCurve(0f)); set => ps.Put("rol.x", value); }
            public MinMaxCurve y { get => ps.Get("rol.y", new MinMaxCurve(0f)); set => ps.Put("rol.y", value); }
            public MinMaxCurve z { get => ps.Get("rol.z", new MinMaxCurve(0.7853982f)); set => ps.Put("rol.z", value); }
            public float zMultiplier { get => z.constant; set { var c = z; c.constant = value; z = c; } }
        }

        /// <summary>
        /// Empty body, with no accessor on ParticleSystem, unlike Unity's noise module, which
        /// exposes enabled, strength and other settings.
        /// </summary>
        internal struct NoiseModule
        {
            readonly ParticleSystem ps;
            internal NoiseModule(ParticleSystem ps) { this.ps = ps; }
        }

        /// <summary>
        /// Empty body, with no accessor on ParticleSystem, unlike Unity's collision module, which
        /// exposes enabled and other collision settings.
        /// </summary>
        internal struct CollisionModule
        {
            readonly ParticleSystem ps;
            internal CollisionModule(ParticleSystem ps) { this.ps = ps; }
        }

        internal struct TrailModule
        {
            readonly ParticleSystem ps;
            internal TrailModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.Get("trails.enabled", false); set => ps.Put("trails.enabled", value); }
            public float ratio { get => ps.Get("trails.ratio", 1f); set => ps.Put("trails.ratio", value); }
            public MinMaxCurve lifetime { get => ps.Get("trails.lifetime", new MinMaxCurve(1f)); set => ps.Put("trails.lifetime", value); }
            public MinMaxGradient colorOverLifetime { get => ps.Get("trails.colorOverLifetime", new MinMaxGradient(Color.white)); set => ps.Put("trails.colorOverLifetime", value); }
        }

        public struct SubEmittersModule
        {
            readonly ParticleSystem ps;
            internal SubEmittersModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.Get("sub.enabled", false); set => ps.Put("sub.enabled", value); }
            List<ParticleSystem> List => ps.Get("sub.list", new List<ParticleSystem>());
        }
    }

    internal sealed class ParticleSystemRenderer : Renderer
    {
        public Vector3 pivot { get; set; }
        public Mesh mesh { get; set; }
    }
}
