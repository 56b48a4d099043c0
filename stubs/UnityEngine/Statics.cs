// Stand-in for the engine's static services: Time, Debug, Application, Resources, Screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        static float scaledTime, unscaledClock, scaledDelta, unscaledDelta;
        internal static bool inFixed;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }
        public static float deltaTime => inFixed ? fixedDeltaTime : scaledDelta;
        public static float unscaledDeltaTime => unscaledDelta;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static float time => inFixed ? fixedTime : scaledTime;
        public static float unscaledTime => unscaledClock;
        /// <summary>
        /// This is advanced by the same fixed frame step as unscaledTime, not by the wall clock
        /// that Unity reads, so it shows no real elapsed time.
        /// </summary>
        public static float realtimeSinceStartup => unscaledClock;
        public static int frameCount => Runtime.FrameCount;
        /// <summary>A new run's clocks start at zero.</summary>
        internal static void Reset() { scaledTime = unscaledClock = scaledDelta = unscaledDelta = fixedTime = 0f; timeScale = 1f; fixedDeltaTime = 0.02f; }
        internal static void Advance(float dt)
        {
            unscaledDelta = dt; unscaledClock += dt;
            scaledDelta = dt * timeScale; scaledTime += scaledDelta;
        }
    }

    public static class Debug
    {
        /// <summary>Every line logged, in order (the player prints them; tests read them).</summary>
        public static readonly List<string> History = new List<string>();
        static void Write(string level, object message)
        {
            string line = level + (message == null ? "Null" : message.ToString());
            lock (History) History.Add(line);
            Console.WriteLine(line);
        }
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        /// <summary>
        /// The context is dropped. Unity attaches it to the log entry so the object can be
        /// selected.
        /// </summary>
        public static void LogError(object message, Object context) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);
        public static void LogAssertion(object message) => Write("Assertion: ", message);
        /// <summary>
        /// This draws nothing; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public static class Application
    {
        /// <summary>The folder that the run's writable data lives under (GAME_RUN_DIR, else ./run).</summary>
        internal static string RunRoot => Folder(Environment.GetEnvironmentVariable("GAME_RUN_DIR") ?? Path.Combine(Environment.CurrentDirectory, "run"));
        static string Folder(string p) { Directory.CreateDirectory(p); return p; }
        public static string dataPath => Folder(Path.Combine(RunRoot, "Data"));
        public static string persistentDataPath => Folder(Path.Combine(RunRoot, "Persistent"));
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool QuitRequested { get; private set; }
        internal static event Action quitting;
        /// <summary>
        /// This only records the request and raises quitting. Unity shuts the player down, while
        /// here the run goes on.
        /// </summary>
        public static void Quit() { QuitRequested = true; Debug.Log("[Application] Quit"); quitting?.Invoke(); }
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
    }

    public class TextAsset : Object
    {
        readonly string m_text;
        readonly byte[] m_bytes;
        internal TextAsset() : this("") { }
        internal TextAsset(string text) { m_text = text; m_bytes = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { m_bytes = bytes; m_text = System.Text.Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); }
        public string text => m_text;
        public override string ToString() => m_text;
    }


    public static class Resources
    {
        static string root;
        static readonly string[] textExtensions = { ".xml", ".txt", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml" };
        /// <summary>The Resources/ folder: GAME_RESOURCES, else the first Resources/ folder found from the run folder or the program's folder upwards.</summary>
        internal static string Root
        {
            get
            {
                if (root != null) return root;
                string env = Environment.GetEnvironmentVariable("GAME_RESOURCES");
                if (!string.IsNullOrEmpty(env)) return root = env;
                foreach (var start in new[] { Environment.CurrentDirectory, AppDomain.CurrentDomain.BaseDirectory })
                    for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    {
                        string candidate = Path.Combine(d.FullName, "Resources");
                        if (Directory.Exists(candidate)) return root = candidate;
                    }
                return root = Path.Combine(Environment.CurrentDirectory, "Resources");
            }
            set => root = value;
        }
        static string FindFile(string path)
        {
            string basePath = Path.Combine(Root, path.Replace('\\', '/'));
            foreach (var ext in textExtensions) if (File.Exists(basePath + ext)) return basePath + ext;
            return null;
        }
        /// <summary>A blank placeholder for art that has no file: an object of the asked type named after its path (a prefab the player knows is built with its components).</summary>
        static Object Placeholder(string path, Type type)
        {
            string n = Path.GetFileName(path);
            // A path with no matching file still yields an object, where Unity returns null for a
            // missing asset. The object is a prefab from PrefabBuilder or an empty GameObject, and
            // for other types it is a new component or instance of the asked type.
            if (type == typeof(GameObject) || type == typeof(Object)) return Runtime.PrefabBuilder?.Invoke(path) ?? new GameObject(n, true);
            if (typeof(Component).IsAssignableFrom(type)) { var go = new GameObject(n, true); return go.AddComponent(type); }
            if (type.IsAbstract) return null;
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = n;
            return o;
        }
        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path.EndsWith("/")) return null;   // a folder names no asset
            string file = FindFile(path);
            if (file != null && (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset)))
                return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            if (systemTypeInstance == typeof(TextAsset)) return null;
            return Placeholder(path, systemTypeInstance);
        }
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        internal static Object[] LoadAll(string path, Type type)
        {
            if (type != typeof(TextAsset) && type != typeof(Object)) return (Object[])Array.CreateInstance(type, 0);
            string dir = Path.Combine(Root, path);
            var list = new List<Object>();
            if (Directory.Exists(dir))
            {
                foreach (var f in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
                    if (textExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                        list.Add(new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileNameWithoutExtension(f) });
            }
            else if (FindFile(path) is string single) list.Add(new TextAsset(File.ReadAllBytes(single)) { name = Path.GetFileName(path) });
            var arr = Array.CreateInstance(type, list.Count);
            for (int i = 0; i < list.Count; i++) arr.SetValue(list[i], i);
            return (Object[])arr;
        }
        public static void UnloadAsset(Object assetToUnload) { }
    }


    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        internal int refreshRate { get; set; }
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        /// <summary>
        /// This always gives the same three modes at 60 Hz, whatever the display.
        /// </summary>
        public static Resolution[] resolutions => new[] { new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1600, height = 900, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public enum CursorMode { Auto, ForceSoftware }
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        /// <summary>
        /// The texture is ignored, so the cursor keeps its look.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public static class QualitySettings
    {
        static int level;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => level = index;
    }
}
