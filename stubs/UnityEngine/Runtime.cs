// Stand-in for the engine's player loop: awake/enable/start/update order, fixed steps, coroutines,
// invokes, deferred destruction, instantiation and scene loading. The player (stubs/Player) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Runtime
    {
        /// <summary>Builds the root objects of a scene by name; set by the player. Returns false for an unknown scene.</summary>
        public static Func<string, bool> SceneBuilder;
        /// <summary>Builds the prefab asset at a resource path, or null where only a blank placeholder stands; set by the player.</summary>
        public static Func<string, GameObject> PrefabBuilder;
        /// <summary>True while an asynchronous scene load goes on (a real load takes its time; this one reads no files); set by the player.</summary>
        public static Func<bool> SceneLoadHeld;
        /// <summary>A new object of a prefab asset: out of the scene, never woken; Instantiate makes live copies.</summary>
        public static GameObject NewAsset(string name) => new GameObject(name, true);
        /// <summary>
        /// Each Frame moves the clocks by this fixed step, so Time.deltaTime stays constant from
        /// frame to frame; Unity measures the real time each frame took.
        /// </summary>
        public static float FrameTime = 1f / 60f;
        public static int FrameCount => frame;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<float, Object>> delayedDestroy = new List<KeyValuePair<float, Object>>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methodCache = new Dictionary<(Type, string, bool), MethodInfo>();
        static string pendingScene;
        internal static AsyncOperation pendingSceneOp;
        static int frame;
        static float fixedAccumulator;

        class InvokeEntry { public MonoBehaviour owner; public string method; public float due; public float repeat; }

        internal static void Register(GameObject go) => objects.Add(go);
        /// <summary>Drops the destroyed objects, behaviours and indexed components from the lists at once (each list filters them out meanwhile).</summary>
        static void Compact()
        {
            objects.RemoveAll(o => o.destroyed); behaviours.RemoveAll(b => b.destroyed);
            foreach (var list in indexed.Values) list.RemoveAll(c => c.destroyed);
        }
        /// <summary>The components of the types that the engine's own loop looks up every frame (cameras, physics), kept apart so that a look-up needn't walk every object.</summary>
        static readonly Dictionary<Type, List<Component>> indexed = new Dictionary<Type, List<Component>> { [typeof(Camera)] = new List<Component>(), [typeof(Collider2D)] = new List<Component>(), [typeof(Rigidbody2D)] = new List<Component>() };
        internal static void Index(Component c) { foreach (var kv in indexed) if (kv.Key.IsInstanceOfType(c)) kv.Value.Add(c); }
        /// <summary>The live components of an indexed type, in the order of their objects; null for another type.</summary>
        internal static List<Component> Indexed(Type type)
        {
            if (!indexed.TryGetValue(type, out var list)) return null;
            return list.Where(c => !c.destroyed).OrderBy(c => c.gameObject.GetInstanceID()).ToList();
        }
        public static IEnumerable<GameObject> AllObjects() => objects.Where(o => !o.destroyed).ToArray();
        internal static IEnumerable<GameObject> RootObjects() => AllObjects().Where(o => o.transform.parent == null);

        /// <summary>Clears every object, coroutine and timer: a new run of the player (used between tests).</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) if (!go.destroyed) DestroyNow(go);
            foreach (var list in indexed.Values) list.Clear();
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); delayedDestroy.Clear();
            pendingScene = null; pendingSceneOp = null; sceneUnloaded = false; fixedAccumulator = 0f;
            frame = 0; Time.Reset(); Input.Reset();
            SceneManager.activeScene = new Scene("");
        }

        // ---- messages -------------------------------------------------------------------------
        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            var key = (type, name, arg != null);
            if (methodCache.TryGetValue(key, out var m)) return m;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (var t = type; t != null && m == null; t = t.BaseType)
            {
                var candidates = t.GetMethods(flags | BindingFlags.DeclaredOnly).Where(x => x.Name == name).ToArray();
                m = candidates.FirstOrDefault(x => x.GetParameters().Length == (arg == null ? 0 : 1) && (arg == null || x.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
                    ?? candidates.FirstOrDefault(x => x.GetParameters().Length == 0)
                    ?? candidates.FirstOrDefault(x => x.GetParameters().Length == 1 && arg == null && !x.GetParameters()[0].ParameterType.IsValueType);
            }
            methodCache[key] = m;
            return m;
        }
        internal static bool CallMessage(MonoBehaviour mb, string name, object arg)
        {
            var m = FindMethod(mb.GetType(), name, arg);
            if (m == null) return false;
            Invoke(mb, m, m.GetParameters().Length == 0 ? null : new[] { arg });
            return true;
        }
        internal static void Call(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name, null);
            if (m == null || m.GetParameters().Length != 0) return;
            object r = Invoke(mb, m, null);
            if (r is IEnumerator e) mb.StartCoroutine(e);
        }
        static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); return null; }
        }

        // ---- life cycle -----------------------------------------------------------------------
        internal static void OnComponentAdded(Component c)
        {
            Index(c);
            if (!(c is MonoBehaviour mb)) return;
            behaviours.Add(mb);
            if (mb.gameObject.activeInHierarchy) Wake(mb);
        }
        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabledValue) { Call(mb, "OnEnable"); mb.startQueued = true; }
        }
        internal static List<KeyValuePair<GameObject, bool>> Snapshot(GameObject root)
        {
            var list = new List<KeyValuePair<GameObject, bool>>();
            void Walk(GameObject g) { list.Add(new KeyValuePair<GameObject, bool>(g, g.activeInHierarchy)); foreach (var c in g.transform.children.ToArray()) Walk(c.gameObject); }
            Walk(root);
            return list;
        }
        internal static void ApplyActivation(List<KeyValuePair<GameObject, bool>> before)
        {
            foreach (var kv in before)
            {
                var go = kv.Key; bool now = go.activeInHierarchy;
                if (now == kv.Value || go.destroyed) continue;
                foreach (var c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (now) Wake(mb);
                    else if (mb.awoken && mb.enabledValue) { Call(mb, "OnDisable"); }
                }
                if (!now) coroutines.RemoveAll(co => co.owner.gameObject == go);
            }
        }

        // ---- destruction ----------------------------------------------------------------------
        internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }
        internal static void DestroyLater(Object o, float t) => delayedDestroy.Add(new KeyValuePair<float, Object>(Time.time + t, o));
        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                bool wasActive = go.activeInHierarchy;
                foreach (var c in go.components.ToArray()) DestroyComponent(c, wasActive);
                go.transform.m_parent?.children.Remove(go.transform);
                go.destroyed = true;
            }
            else if (o is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c, c.gameObject != null && c.gameObject.activeInHierarchy);
                c.gameObject?.components.Remove(c);
            }
            else o.destroyed = true;
        }
        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb)
            {
                if (active && mb.awoken && mb.enabledValue) Call(mb, "OnDisable");
                if (mb.awoken) Call(mb, "OnDestroy");
                coroutines.RemoveAll(co => co.owner == mb);
                invokes.RemoveAll(i => i.owner == mb);
            }
            c.destroyed = true;
        }

        // ---- coroutines -----------------------------------------------------------------------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            if (owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                co.done = true; return co;
            }
            coroutines.Add(co);
            Step(co, Phase.Update);
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner && match(c)).ToArray()) { co.done = true; coroutines.Remove(co); }
        }
        internal enum Phase { Update, Fixed, EndOfFrame }
        static void Step(Coroutine co, Phase phase)
        {
            while (!co.done)
            {
                object wait = co.waitingFor;
                if (wait != null && !Ready(wait, phase, co)) return;
                co.waitingFor = null;
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Finish(co); return; }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds ws) co.waitUntil = Time.time + ws.seconds;
                else if (y is WaitForSecondsRealtime wr) co.waitUntil = Time.realtimeSinceStartup + wr.waitTime;
                co.waitingFor = y ?? NextFrame;
                co.waitFrame = frame;
                co.waitPhase = phase;
                return;
            }
        }
        static readonly object NextFrame = new object();
        static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }
        static bool Ready(object wait, Phase phase, Coroutine co)
        {
            switch (wait)
            {
                case WaitForFixedUpdate _: return phase == Phase.Fixed;
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
                case WaitForSeconds _: return phase == Phase.Update && Time.time >= co.waitUntil;
                case WaitForSecondsRealtime _: return phase == Phase.Update && Time.realtimeSinceStartup >= co.waitUntil;
                case Coroutine other: return other.done;
                case AsyncOperation op: return phase == Phase.Update && op.isDone;
                default: return phase == Phase.Update && frame > co.waitFrame;
            }
        }
        static void RunCoroutines(Phase phase)
        {
            foreach (var co in coroutines.ToArray())
                if (!co.done && co.owner != null && co.owner.gameObject != null && co.owner.gameObject.activeInHierarchy) Step(co, phase);
        }

        // ---- invokes --------------------------------------------------------------------------
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) =>
            invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + time, repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour owner, string method) => invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        static void RunInvokes()
        {
            foreach (var inv in invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).ToArray())
            {
                if (!invokes.Contains(inv)) continue;
                if (inv.repeat > 0f) inv.due += inv.repeat; else invokes.Remove(inv);
                if (inv.owner == null) { invokes.Remove(inv); continue; }
                if (inv.repeat > 0f && !inv.owner.isActiveAndEnabled) continue;
                var m = FindMethod(inv.owner.GetType(), inv.method, null);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called."); continue; }
                Invoke(inv.owner, m, null);
            }
        }

        // ---- the frame ------------------------------------------------------------------------
        static IEnumerable<MonoBehaviour> Live() => behaviours.ToArray().Where(b => !b.destroyed && b.enabledValue && b.awoken && b.gameObject.activeInHierarchy);

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Frame()
        {
            frame++;
            Time.Advance(FrameTime);
            foreach (var mb in Live().Where(b => b.startQueued && !b.started)) { mb.started = true; mb.startQueued = false; Call(mb, "Start"); }
            fixedAccumulator += FrameTime * Time.timeScale;
            // The number of catch-up steps has no cap here, while Unity bounds it by
            // Time.maximumDeltaTime. Trace with FrameTime 1/60 and fixedDeltaTime 0.02: the first
            // frame runs no fixed step (0.0167 < 0.02), the second runs one and keeps about
            // 0.0133, and six frames run about five.
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixed = true;
                Time.fixedTime += Time.fixedDeltaTime;
                foreach (var mb in Live()) if (mb.started) Call(mb, "FixedUpdate");
                if (Physics2D.autoSimulation) Physics2D.Simulate(Time.fixedDeltaTime);
                RunCoroutines(Phase.Fixed);
                Time.inFixed = false;
            }
            Input.BeginFrame();
            foreach (var mb in Live()) if (mb.started) Call(mb, "Update");
            RunInvokes();
            RunCoroutines(Phase.Update);
            Animator.Advance();
            foreach (var mb in Live()) if (mb.started) Call(mb, "LateUpdate");
            // Coroutines waiting on WaitForEndOfFrame resume right after LateUpdate with nothing
            // rendered in between; Unity resumes them after the frame is rendered.
            RunCoroutines(Phase.EndOfFrame);
            Input.EndFrame();
            foreach (var kv in delayedDestroy.Where(kv => kv.Key <= Time.time).ToArray()) { delayedDestroy.Remove(kv); QueueDestroy(kv.Value); }
            foreach (var o in destroyQueue.ToArray()) DestroyNow(o);
            destroyQueue.Clear();
            Compact();
            if (pendingScene != null && (pendingSceneOp == null || pendingSceneOp.allowSceneActivation))
            {
                // A load that the loading screen holds: the old scene goes now, the new one comes when the hold ends.
                if (pendingSceneOp != null && SceneLoadHeld != null && SceneLoadHeld()) { if (!sceneUnloaded) Unload(); }
                else { string s = pendingScene; pendingScene = null; DoLoadScene(s); }
            }
        }
        public static void RunFrames(int count) { for (int i = 0; i < count; i++) Frame(); }
        public static void RunSeconds(float seconds) { int n = Mathf.CeilToInt(seconds / FrameTime); RunFrames(n); }

        // ---- scenes ---------------------------------------------------------------------------
        internal static void RequestScene(string name, AsyncOperation op) { pendingScene = name; pendingSceneOp = op; }
        static bool sceneUnloaded;
        static void Unload()
        {
            foreach (var go in RootObjects().Where(g => !g.dontDestroy).ToArray()) DestroyNow(go);
            Compact();
            sceneUnloaded = true;
        }
        /// <summary>Unloads the current scene's objects and builds the named one now.</summary>
        public static void DoLoadScene(string name)
        {
            Unload();
            sceneUnloaded = false;
            SceneManager.activeScene = new Scene(name);
            Debug.Log("[Scene] " + name);
            // An unknown scene still replaces the current one: the old objects are already
            // destroyed, and an empty scene of that name becomes active with only a warning. Unity
            // logs an error and leaves the loaded scene in place.
            bool known = SceneBuilder != null && SceneBuilder(name);
            if (!known) Debug.LogWarning("[Scene] no root list for scene '" + name + "'");
            if (pendingSceneOp != null) { pendingSceneOp.isDoneValue = true; pendingSceneOp.progressValue = 1f; pendingSceneOp.Complete(); pendingSceneOp = null; }
            SceneManager.RaiseLoaded(SceneManager.activeScene);
        }

        // ---- instantiation --------------------------------------------------------------------
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                if (original.GetType().Namespace?.StartsWith("UnityEngine") == true)
                    for (var t = original.GetType(); t != typeof(Object); t = t.BaseType)
                        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (!f.IsInitOnly) f.SetValue(copy, f.GetValue(original));
                else CopyFields(original, copy, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            var clone = CloneTree(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            foreach (var kv in map.ToArray())
                if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)kv.Value, map);
                else if (kv.Key is Transform st) CopyTransform(st, (Transform)kv.Value);
            if (pos.HasValue) { clone.transform.SetParent(parent, false); clone.transform.position = pos.Value; clone.transform.rotation = rot ?? Quaternion.identity; }
            else clone.transform.SetParent(parent, worldStays);
            var wasActive = Snapshot(clone).Select(kv => new KeyValuePair<GameObject, bool>(kv.Key, false)).ToList();
            foreach (var go in wasActive) go.Key.isAsset = false;
            ApplyActivation(wasActive);
            return original is GameObject ? (Object)clone : (Object)map[original];
        }
        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, true) { tag = src.tag, layer = src.layer };
            go.activeSelfValue = src.activeSelfValue;
            Register(go);
            map[src] = go;
            if (src.transform is RectTransform) go.AddComponent(typeof(RectTransform));
            map[src.transform] = go.transform;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = go;
                go.components.Add(nc);
                Index(nc);
                if (nc is MonoBehaviour mb) { mb.enabledValue = ((MonoBehaviour)c).enabledValue; behaviours.Add(mb); }
                else if (nc is Behaviour b) b.enabledValue = ((Behaviour)c).enabledValue;
                map[c] = nc;
            }
            foreach (var child in src.transform.children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.m_parent = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }
        static void CopyTransform(Transform s, Transform d)
        {
            d.localPosition = s.localPosition; d.localRotation = s.localRotation; d.localScale = s.localScale;
            if (s is RectTransform sr && d is RectTransform dr) { dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; dr.pivot = sr.pivot; dr.sizeDelta = sr.sizeDelta; }
        }
        static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform) };

        /// <summary>Whether the engine's serializer keeps a field: public or [SerializeField], not [NonSerialized], of a type it can hold.</summary>
        public static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && SerializableType(f.FieldType);
        static bool SerializableType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableElement(t.GetGenericArguments()[0]);
            return SerializableElement(t);
        }
        static bool SerializableElement(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Namespace == "UnityEngine" && t.IsValueType
            || (t.IsSerializable || t.Namespace != null && t.Namespace.StartsWith("UnityEngine")) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType && !t.IsAbstract && !t.IsInterface;

        /// <summary>Copies the serialized fields as the engine's serializer does: objects in the copied tree are remapped, lists, arrays and serializable classes are copied deeply.</summary>
        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && !engineBases.Contains(t); t = t.BaseType)
            {
                // The engine's own components keep all their state; the game's keep what the serializer keeps.
                bool engine = t.Namespace?.StartsWith("UnityEngine") == true;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engine && !f.IsInitOnly) f.SetValue(dst, f.GetValue(src) is object v && map.TryGetValue(v, out var m) ? m : f.GetValue(src));
                    else if (!engine && IsSerialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, 0));
                }
            }
        }
        static object CopyValue(object v, Type declared, Dictionary<object, object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(declared)) return v == null ? null : map.TryGetValue(v, out var mapped) ? mapped : v;
            // Past this depth, an instance of a serializable class is shared between the original
            // and the copy instead of being copied. Unity's serializer always copies such values
            // by value.
            if (depth > 7) return v;
            if (declared.IsArray)
            {
                var et = declared.GetElementType();
                var arr = v as Array;
                var copy = Array.CreateInstance(et, arr?.Length ?? 0);
                for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), et, map, depth + 1), i);
                return copy;
            }
            if (declared.IsGenericType && declared.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = declared.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(declared);
                if (v is IList list) foreach (var e in list) copy.Add(CopyValue(e, et, map, depth + 1));
                return copy;
            }
            if (declared.IsValueType || declared == typeof(string)) return v ?? (declared == typeof(string) ? "" : v);
            // A serializable class: a new instance with its serialized fields copied (never null).
            object inst;
            try { inst = Activator.CreateInstance(v?.GetType() ?? declared, true); }
            catch (MissingMethodException) { inst = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(v?.GetType() ?? declared); }
            if (v != null)
                for (var t = v.GetType(); t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (IsSerialized(f)) f.SetValue(inst, CopyValue(f.GetValue(v), f.FieldType, map, depth + 1));
            return inst;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal float waitUntil;
        internal int waitFrame;
        internal Runtime.Phase waitPhase;
        internal bool done;
    }
    public sealed class WaitForSeconds { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public class WaitForSecondsRealtime { internal float waitTime; public WaitForSecondsRealtime(float time) { waitTime = time; } }
    public sealed class WaitForEndOfFrame { }
    public sealed class WaitForFixedUpdate { }
    public class AsyncOperation
    {
        internal bool isDoneValue;
        /// <summary>
        /// Progress stays internal here. Unity's AsyncOperation exposes it as a public progress
        /// property, and it makes allowSceneActivation and completed public as well.
        /// </summary>
        internal float progressValue;
        public bool isDone => isDoneValue;
        bool allow = true;
        internal string sceneName;
        internal bool allowSceneActivation
        {
            get => allow;
            // Unity holds an async load at 0.9 progress while this is false. Here progress starts
            // at 0.9, false only makes Frame skip the pending scene, and setting it back to true
            // requests the load again with this operation.
            set { allow = value; if (value && sceneName != null && !isDoneValue) Runtime.RequestScene(sceneName, this); }
        }
        /// <summary>
        /// Unity calls a handler that is added after completion at once. This event reaches only
        /// the handlers added before Complete runs.
        /// </summary>
        internal event Action<AsyncOperation> completed;
        internal void Complete() => completed?.Invoke(this);
    }
}
