// Stand-in for the engine's animation: Animator parameters and current state kept for real (no state machine), clip events,
// parameter curves and state behaviours played as time passes from the player's animation data, legacy Animation timing,
// placeholder clips, real AnimationCurve/Gradient interpolation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
    internal enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    public class AnimatorControllerParameter
    {
        public string name { get; set; } = "";
        public AnimatorControllerParameterType type { get; set; }
        public float defaultFloat { get; set; }
        public int defaultInt { get; set; }
        public bool defaultBool { get; set; }
        public override bool Equals(object o) => o is AnimatorControllerParameter p && p.name == name && p.type == type && p.defaultFloat == defaultFloat && p.defaultInt == defaultInt && p.defaultBool == defaultBool;
        public override int GetHashCode() => name.GetHashCode();
    }

    /// <summary>A placeholder clip: a length (1 second unless set), a frame rate and the events added to it.</summary>
    public sealed class AnimationClip : Object
    {
        /// <summary>
        /// Settable here, unlike Unity, where isLooping is read-only and follows the clip's loop
        /// setting; Advance restarts a clip with this set when it reaches its length.
        /// </summary>
        internal bool isLooping { get; set; }
        AnimationEvent[] m_events = new AnimationEvent[0];
        public AnimationClip() { }
        /// <summary>
        /// Settable, and 1 second by default, with no curves behind it; in Unity the length is
        /// read-only and comes from the clip's content.
        /// </summary>
        public float length { get; set; } = 1f;
        internal WrapMode wrapMode { get; set; }
        internal AnimationEvent[] events { get => (AnimationEvent[])m_events.Clone(); set => m_events = value == null ? new AnimationEvent[0] : value.Where(e => e != null).ToArray(); }
        public void AddEvent(AnimationEvent evt) { if (evt != null) m_events = m_events.Concat(new[] { evt }).ToArray(); }
        /// <summary>The curves of an Animator's parameters (type Animator, the parameter's name), which drive them while the clip plays.</summary>
        internal readonly Dictionary<string, AnimationCurve> parameterCurves = new Dictionary<string, AnimationCurve>();
        /// <summary>
        /// Only curves whose type is Animator are kept, keyed by property name with the path
        /// ignored; all other curves are dropped. In Unity, SetCurve animates any component
        /// property at the given path.
        /// </summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { if (type == typeof(Animator)) parameterCurves[propertyName] = curve; }
    }


    public sealed class AnimationEvent
    {
        public string stringParameter { get; set; } = "";
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        internal Object objectReferenceParameter { get; set; }
        public string functionName { get; set; } = "";
        public float time { get; set; }
    }

    /// <summary>The state an Animator last played (or its controller's default state) on one layer.</summary>
    public struct AnimatorStateInfo
    {
        internal string m_name;
        internal int m_fullPathHash, m_shortNameHash;
        internal float m_normalizedTime, m_length, m_speed, m_speedMultiplier;
        internal bool m_loop;
        public bool IsName(string name)
        {
            if (string.IsNullOrEmpty(name)) return false;
            int h = Animator.StringToHash(name);
            return h == m_fullPathHash || h == m_shortNameHash;
        }
        public int fullPathHash => m_fullPathHash;
    }


    /// <summary>A placeholder controller: it declares no parameters, clips or state behaviours.</summary>
    public class RuntimeAnimatorController : Object
    {
        internal readonly List<AnimatorControllerParameter> declared = new List<AnimatorControllerParameter>();
        internal readonly List<Type> behaviourTypes = new List<Type>();
        internal readonly Dictionary<string, AnimationClip> stateClips = new Dictionary<string, AnimationClip>();
        /// <summary>The state that an Animator is in before anything is played (stand-in extension).</summary>
        internal string defaultState { get; set; } = "";
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>An Animator without a state machine: parameters hold their values, Play/CrossFade set the current state.
    /// A state played, or a parameter set (a trigger, a bool set true, or false once true as "!name", an int set to
    /// non-zero), plays the clip the player's animation data gives it: its events are sent to the animator's object as
    /// time passes, its parameter curves set their parameters, and the behaviours it carries hear OnStateEnter as it starts and
    /// OnStateExit as it ends.</summary>
    public class Animator : Behaviour
    {
        /// <summary>What the state or parameter of this name plays on an animator; null where it raises nothing. The name
        /// "Entry" gives the state a controller starts in (stand-in extension, set by the player from its animation data).</summary>
        public static Func<Animator, string, AnimatorClipData> ClipData;
        sealed class Playing { internal string key; internal AnimatorClipData data; internal AnimationEvent[] events; internal float time; internal int next; }
        static readonly List<Animator> active = new List<Animator>();

        sealed class State
        {
            internal readonly Dictionary<int, AnimatorControllerParameter> meta = new Dictionary<int, AnimatorControllerParameter>();
            internal readonly List<int> order = new List<int>();
            internal readonly Dictionary<int, float> values = new Dictionary<int, float>();
            internal readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();
            internal string stateName;
            internal int stateHash, stateFullHash;
            internal float stateTime, clockAt = float.NaN;
            internal readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
            internal readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
            internal readonly List<Playing> playing = new List<Playing>();
            internal State Copy()
            {
                var s = new State { stateName = stateName, stateHash = stateHash, stateFullHash = stateFullHash, stateTime = stateTime, clockAt = clockAt };
                foreach (var kv in meta) s.meta[kv.Key] = kv.Value;
                s.order.AddRange(order);
                foreach (var kv in values) s.values[kv.Key] = kv.Value;
                foreach (var kv in hashNames) s.hashNames[kv.Key] = kv.Value;
                foreach (var kv in layerWeights) s.layerWeights[kv.Key] = kv.Value;
                return s;
            }
        }

        Owned<State> m_state;
        RuntimeAnimatorController m_controller;
        float m_speed = 1f;
        State S => Owned<State>.Get(ref m_state, this, () => Fresh(m_controller), s => s.Copy());

        // ---- hashing ------------------------------------------------------------------------------
        static readonly uint[] crcTable = MakeCrcTable();
        static uint[] MakeCrcTable()
        {
            var t = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                t[i] = c;
            }
            return t;
        }
        /// <summary>The CRC-32 of the name's UTF-8 bytes, as an int.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? "")) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return unchecked((int)(crc ^ 0xFFFFFFFFu));
        }

        // ---- controller ---------------------------------------------------------------------------
        static State Fresh(RuntimeAnimatorController controller)
        {
            var s = new State();
            if (controller != null)
            {
                foreach (var p in controller.declared)
                {
                    int h = StringToHash(p.name);
                    if (!s.meta.ContainsKey(h)) s.order.Add(h);
                    s.meta[h] = p; s.hashNames[h] = p.name;
                    s.values[h] = p.type == AnimatorControllerParameterType.Float ? p.defaultFloat : p.type == AnimatorControllerParameterType.Int ? p.defaultInt : (p.defaultBool ? 1f : 0f);
                }
                if (!string.IsNullOrEmpty(controller.defaultState)) SetState(s, controller.defaultState, StringToHash(controller.defaultState));
            }
            return s;
        }
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_controller;
            set { m_controller = value; m_state = null; if (value != null && ClipData?.Invoke(this, "Entry")?.next is string entry) Play(entry); }
        }
        /// <summary>
        /// True here as soon as a controller is assigned, whether or not the object is active or
        /// enabled; Unity's flag also waits for the animator itself to be initialized.
        /// </summary>
        public bool isInitialized => m_controller != null;

        // ---- settings -----------------------------------------------------------------------------
        public float speed { get => m_speed; set { Fold(S); m_speed = value; } }
        public AnimatorUpdateMode updateMode { get; set; }
        /// <summary>
        /// Does nothing here; in Unity it ends the animator's recorder playback mode.
        /// </summary>
        public void StopPlayback() { }

        // ---- parameters ---------------------------------------------------------------------------
        public AnimatorControllerParameter[] parameters => S.order.Select(h => S.meta[h]).ToArray();

        int Hash(string name, AnimatorControllerParameterType type)
        {
            int h = StringToHash(name);
            Ensure(h, name, type);
            return h;
        }
        /// <summary>
        /// Unlike Unity, which warns and ignores a parameter its controller does not declare, any
        /// name set here becomes a parameter of the type of the first call that used it. It is
        /// listed by parameters in order of first use. A hash with no known name is named "#"
        /// followed by the hash.
        /// </summary>
        void Ensure(int h, string name, AnimatorControllerParameterType type)
        {
            var s = S;
            if (s.meta.ContainsKey(h)) return;
            if (name == null && !s.hashNames.TryGetValue(h, out name)) name = "#" + h;
            s.meta[h] = new AnimatorControllerParameter { name = name, type = type };
            s.hashNames[h] = name;
            s.order.Add(h);
        }
        float Get(int h) => S.values.TryGetValue(h, out float v) ? v : 0f;
        void Set(int h, float v) => S.values[h] = v;

        public void SetFloat(string name, float value) => Set(Hash(name, AnimatorControllerParameterType.Float), value);
        internal void SetFloat(int id, float value) { Ensure(id, null, AnimatorControllerParameterType.Float); Set(id, value); }
        public float GetFloat(string name) => Get(StringToHash(name));
        public void SetInteger(string name, int value) { Set(Hash(name, AnimatorControllerParameterType.Int), value); if (value != 0) StartClip(name, false); }
        public int GetInteger(string name) => (int)Get(StringToHash(name));
        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            Set(Hash(name, AnimatorControllerParameterType.Bool), value ? 1f : 0f);
            if (value) StartClip(name, false);
            else if (was) StartClip("!" + name, false);
        }
        public bool GetBool(string name) => Get(StringToHash(name)) != 0f;
        /// <summary>Sets the trigger; with no state machine to consume it, it stays set until ResetTrigger.</summary>
        public void SetTrigger(string name) { Set(Hash(name, AnimatorControllerParameterType.Trigger), 1f); StartClip(name, false); }
        public void ResetTrigger(string name) => Set(Hash(name, AnimatorControllerParameterType.Trigger), 0f);

        // ---- states -------------------------------------------------------------------------------
        const string BaseLayer = "Base Layer";
        float Clock => updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time;
        void Fold(State s)
        {
            float now = Clock;
            if (!float.IsNaN(s.clockAt) && isActiveAndEnabled) s.stateTime += (now - s.clockAt) * m_speed;
            s.clockAt = now;
        }
        static void SetState(State s, string name, int hash)
        {
            string shortName = name;
            if (name != null && name.StartsWith(BaseLayer + ".")) shortName = name.Substring(BaseLayer.Length + 1);
            s.stateName = shortName;
            s.stateHash = shortName != null ? StringToHash(shortName) : hash;
            s.stateFullHash = shortName != null ? StringToHash(BaseLayer + "." + shortName) : hash;
            s.stateTime = 0f;
            s.clockAt = float.NaN;
        }
        void Enter(string name, int hash, float normalizedTime)
        {
            var s = S;
            if (name == null && s.hashNames.TryGetValue(hash, out var known)) name = known;
            if (name == null && m_controller != null)
                name = m_controller.stateClips.Keys.FirstOrDefault(k => StringToHash(k) == hash || StringToHash(BaseLayer + "." + k) == hash);
            if (name != null && normalizedTime == float.NegativeInfinity && s.stateName == StripLayer(name)) return;
            SetState(s, name, hash);
            if (name != null) { s.hashNames[s.stateHash] = s.stateName; s.hashNames[s.stateFullHash] = BaseLayer + "." + s.stateName; }
            s.stateTime = normalizedTime == float.NegativeInfinity ? 0f : normalizedTime * StateLength(s);
            s.clockAt = Clock;
            if (s.stateName != null) StartClip(s.stateName, true);
        }

        // ---- clip events --------------------------------------------------------------------------
        /// <summary>Plays the clip of a state or parameter from its start (a state played again restarts it; a parameter
        /// set again while its clip plays leaves it).</summary>
        void StartClip(string key, bool restart)
        {
            var data = ClipData?.Invoke(this, key);
            if (data?.clip == null) return;
            var s = S;
            var had = s.playing.FirstOrDefault(p => p.key == key);
            if (had != null) { if (!restart) return; s.playing.Remove(had); }
            var playing = new Playing { key = key, data = data, events = data.clip.events.OrderBy(e => e.time).ToArray() };
            s.playing.Add(playing);
            if (!active.Contains(this)) active.Add(this);
            foreach (var b in Behaviours(playing)) b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
        }
        IEnumerable<StateMachineBehaviour> Behaviours(Playing p)
        {
            var s = S;
            foreach (var t in p.data.behaviours ?? new Type[0])
            {
                var b = s.behaviours.FirstOrDefault(x => x.GetType() == t);
                if (b == null) { b = (StateMachineBehaviour)ScriptableObject.CreateInstance(t); s.behaviours.Add(b); }
                yield return b;
            }
        }
        /// <summary>Moves the playing clips of every animator on by the frame's time, firing the events they pass
        /// (called by the player loop after Update, as the engine evaluates animators).</summary>
        internal static void Advance()
        {
            foreach (var a in active.ToArray())
            {
                if (a == null) { active.Remove(a); continue; }
                if (!a.isActiveAndEnabled) continue;
                var s = a.S;
                float dt = (a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * a.m_speed;
                foreach (var p in s.playing.ToArray())
                {
                    p.time += dt;
                    while (p.next < p.events.Length && p.events[p.next].time <= p.time && a != null && s.playing.Contains(p)) a.Fire(p.events[p.next++]);
                    if (a != null && s.playing.Contains(p))
                        foreach (var c in p.data.clip.parameterCurves) a.SetFloat(c.Key, c.Value.Evaluate(Math.Min(p.time, p.data.clip.length)));
                    if (a == null || !s.playing.Contains(p) || p.time < p.data.clip.length) continue;
                    if (p.data.clip.isLooping || p.data.clip.wrapMode == WrapMode.Loop) { p.time -= p.data.clip.length; p.next = 0; continue; }
                    s.playing.Remove(p);
                    foreach (var b in a.Behaviours(p)) b.OnStateExit(a, a.GetCurrentAnimatorStateInfo(0), 0);
                    if (p.data.next != null) a.Play(p.data.next);
                }
                if (a == null || s.playing.Count == 0) active.Remove(a);
            }
        }
        /// <summary>Sends an event to the components of the animator's object: each method of the event's name gets the
        /// parameter its signature asks for (int, float, string, object or the event itself).</summary>
        void Fire(AnimationEvent e)
        {
            bool any = false;
            foreach (var mb in gameObject.GetComponents<MonoBehaviour>())
            {
                System.Reflection.MethodInfo m = null;
                for (var t = mb.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == e.functionName && x.GetParameters().Length <= 1).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
                if (m == null) continue;
                any = true;
                var ps = m.GetParameters();
                object arg = null;
                if (ps.Length == 1)
                {
                    var pt = ps[0].ParameterType;
                    arg = pt == typeof(int) ? e.intParameter : pt == typeof(float) ? e.floatParameter : pt == typeof(string) ? e.stringParameter
                        : pt == typeof(AnimationEvent) ? e : pt.IsEnum ? Enum.ToObject(pt, e.intParameter) : (object)e.objectReferenceParameter;
                }
                try { m.Invoke(mb, ps.Length == 1 ? new[] { arg } : null); }
                catch (System.Reflection.TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            }
            if (!any) Debug.LogError("'" + e.functionName + "' AnimationEvent has no receiver! (" + name + ")");
        }
        static string StripLayer(string name) => name.StartsWith(BaseLayer + ".") ? name.Substring(BaseLayer.Length + 1) : name;
        AnimationClip StateClip(State s)
        {
            if (m_controller == null || s.stateName == null) return null;
            m_controller.stateClips.TryGetValue(s.stateName, out var clip);
            return clip;
        }
        float StateLength(State s) { var c = StateClip(s); return c != null && c.length > 0f ? c.length : 1f; }

        internal void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        /// <summary>
        /// The layer argument is ignored, here and in the overload below: the stub keeps one
        /// current state, as if every call targeted the base layer, while Unity plays the state on
        /// the given layer.
        /// </summary>
        internal void Play(string stateName, int layer, float normalizedTime) => Enter(stateName, StringToHash(stateName), normalizedTime);
        internal void Play(int stateNameHash, int layer, float normalizedTime) => Enter(null, stateNameHash, normalizedTime);
        /// <summary>Advances the current state's time by deltaTime (times speed).</summary>
        public void Update(float deltaTime) { var s = S; Fold(s); s.stateTime += deltaTime * m_speed; }

        /// <summary>
        /// layerIndex is ignored: every layer reports the single state this stub keeps.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var s = S;
            Fold(s);
            var clip = StateClip(s);
            float length = StateLength(s);
            return new AnimatorStateInfo
            {
                m_name = s.stateName, m_fullPathHash = s.stateFullHash, m_shortNameHash = s.stateHash,
                m_normalizedTime = s.stateName == null && s.stateHash == 0 ? 0f : s.stateTime / length, m_length = length,
                m_speed = 1f, m_speedMultiplier = m_speed, m_loop = clip != null && (clip.isLooping || clip.wrapMode == WrapMode.Loop)
            };
        }

        // ---- layers -------------------------------------------------------------------------------

        // ---- behaviours ---------------------------------------------------------------------------
        /// <summary>The behaviours of this animator's controller, one instance per animator. A placeholder controller
        /// carries whatever behaviour type a script asks for, so GetBehaviour makes one on first request.</summary>
        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            var s = S;
            if (m_controller != null)
                foreach (var t in m_controller.behaviourTypes)
                    if (typeof(T).IsAssignableFrom(t) && !s.behaviours.Any(b => b.GetType() == t)) s.behaviours.Add((StateMachineBehaviour)ScriptableObject.CreateInstance(t));
            var found = s.behaviours.OfType<T>().FirstOrDefault();
            if (found == null && !typeof(T).IsAbstract) { found = ScriptableObject.CreateInstance<T>(); s.behaviours.Add(found); }
            return found;
        }
    }

    /// <summary>The clip a state or parameter of an animator plays, the state machine behaviours the state carries and the
    /// state the animator goes to when the clip ends (stand-in extension: the player's animation data).</summary>
    public sealed class AnimatorClipData
    {
        public AnimationClip clip;
        public Type[] behaviours;
        public string next;
    }

    // ---- legacy Animation ---------------------------------------------------------------------------

    /// <summary>One clip of a legacy Animation: it plays for the clip's length at its speed, looping if its wrap mode loops.</summary>
    internal sealed class AnimationState
    {
        internal Animation owner;
        internal float startedAt = float.NaN, timeAtStart;
        internal AnimationClip clip { get; set; }
        internal string name { get; set; }
        internal bool enabled { get; set; }
        internal float weight { get; set; } = 1f;
        internal WrapMode wrapMode { get; set; }
        internal float speed { get; set; } = 1f;
        internal int layer { get; set; }
        internal float length => clip != null ? clip.length : 0f;
        internal bool Loops => wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever
                          || (wrapMode == WrapMode.Default && owner != null && (owner.wrapMode == WrapMode.Loop || owner.wrapMode == WrapMode.PingPong || owner.wrapMode == WrapMode.ClampForever));
        internal float time
        {
            get => float.IsNaN(startedAt) ? timeAtStart : timeAtStart + (Time.time - startedAt) * speed;
            set { timeAtStart = value; if (!float.IsNaN(startedAt)) startedAt = Time.time; }
        }
        internal bool Playing
        {
            get
            {
                if (!enabled) return false;
                if (!Loops && length > 0f && time >= length) { enabled = false; startedAt = float.NaN; timeAtStart = 0f; return false; }
                return true;
            }
        }
        internal void Start() { enabled = true; startedAt = Time.time; timeAtStart = 0f; }
        internal void Halt() { enabled = false; startedAt = float.NaN; timeAtStart = 0f; }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        Owned<List<AnimationState>> m_states;
        List<AnimationState> States => Owned<List<AnimationState>>.Get(ref m_states, this, () => new List<AnimationState>(), l => l.Select(s => new AnimationState { owner = this, clip = s.clip, name = s.name, wrapMode = s.wrapMode, speed = s.speed, layer = s.layer, weight = s.weight }).ToList());
        AnimationClip m_clip;
        internal WrapMode wrapMode { get; set; }
        internal AnimationState this[string name] => States.FirstOrDefault(s => s.name == name);
        public IEnumerator GetEnumerator() => States.ToArray().GetEnumerator();
        internal void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) return;
            var existing = this[newName];
            if (existing != null) { existing.clip = clip; return; }
            States.Add(new AnimationState { owner = this, clip = clip, name = newName, wrapMode = clip.wrapMode });
        }
        /// <summary>
        /// firstFrame and lastFrame are ignored, as is addLoopFrame in the overload below. The
        /// whole clip is added under the new name, where Unity adds only that frame range as a new
        /// clip.
        /// </summary>
        internal void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) => AddClip(clip, newName);
        internal void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) => AddClip(clip, newName);
        internal bool Play(string animation)
        {
            var st = this[animation];
            if (st == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
            foreach (var o in States) if (o != st && o.layer == st.layer) o.Halt();
            // Start sets the time back to 0 even when this state was already playing; Unity's
            // Animation.Play stops the others on the layer but leaves an already-playing state at
            // its current time.
            st.Start();
            return true;
        }
    }

    // ---- curves ---------------------------------------------------------------------------------------

    public struct Keyframe
    {
        internal float time { get; set; }
        public float value { get; set; }
        internal float inTangent { get; set; }
        internal float outTangent { get; set; }
        internal float inWeight { get; set; }
        internal float outWeight { get; set; }
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) : this()
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
            inWeight = outWeight = 1f / 3f;
        }
    }

    /// <summary>A curve of keys: cubic Hermite between keys using their tangents, wrapped outside the keys.</summary>
    [Serializable]
    public class AnimationCurve
    {
        // Serialized fields, replaced (never changed in place) so that copies never share them.
        [SerializeField] Keyframe[] m_Curve = new Keyframe[0];
        [SerializeField] WrapMode m_PreInfinity = WrapMode.ClampForever, m_PostInfinity = WrapMode.ClampForever;
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        internal WrapMode preWrapMode { get => m_PreInfinity; set => m_PreInfinity = value; }
        internal WrapMode postWrapMode { get => m_PostInfinity; set => m_PostInfinity = value; }
        public Keyframe[] keys { get => (Keyframe[])m_Curve.Clone(); set => m_Curve = value == null ? new Keyframe[0] : value.OrderBy(k => k.time).ToArray(); }
        public int length => m_Curve.Length;

        public float Evaluate(float time)
        {
            int n = m_Curve.Length;
            if (n == 0) return 0f;
            if (n == 1) return m_Curve[0].value;
            float first = m_Curve[0].time, last = m_Curve[n - 1].time, span = last - first;
            if (span > 0f)
            {
                if (time < first) time = Wrap(time, first, span, preWrapMode);
                else if (time > last) time = Wrap(time, first, span, postWrapMode);
            }
            if (time <= first) return m_Curve[0].value;
            if (time >= last) return m_Curve[n - 1].value;
            int i = 1;
            while (m_Curve[i].time < time) i++;
            return Segment(m_Curve[i - 1], m_Curve[i], time);
        }
        static float Wrap(float t, float first, float span, WrapMode mode)
        {
            switch (mode)
            {
                case WrapMode.Loop: return first + Mathf.Repeat(t - first, span);
                case WrapMode.PingPong: return first + Mathf.PingPong(t - first, span);
                default: return t;
            }
        }
        static float Segment(Keyframe a, Keyframe b, float t)
        {
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
            float m0 = a.outTangent * dt, m1 = b.inTangent * dt;
            return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * m0 + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * m1;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }

    internal struct GradientColorKey
    {
        public Color color;
        public float time;
        internal GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }
    internal struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        internal GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    /// <summary>Colour and alpha keys over 0..1, blended linearly. White and opaque by default.</summary>
    [Serializable]
    public class Gradient
    {
        [SerializeField] GradientColorKey[] m_colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        [SerializeField] GradientAlphaKey[] m_alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public Color Evaluate(float time)
        {
            Color c = Pick(m_colorKeys.Length, i => m_colorKeys[i].time, i => m_colorKeys[i].color, time, Color.white);
            float a = Pick(m_alphaKeys.Length, i => m_alphaKeys[i].time, i => new Color(0, 0, 0, m_alphaKeys[i].alpha), time, Color.white).a;
            return new Color(c.r, c.g, c.b, a);
        }
        Color Pick(int n, Func<int, float> timeOf, Func<int, Color> valueOf, float t, Color none)
        {
            if (n == 0) return none;
            if (t <= timeOf(0)) return valueOf(0);
            if (t >= timeOf(n - 1)) return valueOf(n - 1);
            int i = 1;
            while (timeOf(i) < t) i++;
            float t0 = timeOf(i - 1), t1 = timeOf(i);
            return Color.LerpUnclamped(valueOf(i - 1), valueOf(i), t1 > t0 ? (t - t0) / (t1 - t0) : 1f);
        }
    }
}
