// Stand-in for the engine's Input: the player feeds keys, mouse buttons and the pointer position.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32, Hash = 35, Plus = 43, Minus = 45,
        Alpha1 = 49, Alpha2, Alpha3, Alpha8 = 56, Equals = 61,
        A = 97, B, C, D, E, F, G, H, I, K = 107, L, M, N, P = 112, R = 114, S, T, V = 118, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, End = 279,
        F1 = 282, F2, F3,
        LeftShift = 304, Print = 316, Break = 318, Menu,
        Mouse0 = 323
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static string inputString { get; private set; } = "";
        public static bool anyKey => held.Count > 0;
        public static bool anyKeyDown => down.Count > 0;

        /// <summary>Presses a key (or mouse button) at the start of the next frame.</summary>
        public static void PressKey(KeyCode key) => nextDown.Add(key);
        /// <summary>Releases a held key at the start of the next frame.</summary>
        public static void ReleaseKey(KeyCode key) => nextUp.Add(key);
        /// <summary>Presses and releases a key over the next two frames.</summary>
        public static void TapKey(KeyCode key) { PressKey(key); tapped.Add(key); }
        static readonly HashSet<KeyCode> tapped = new HashSet<KeyCode>();

        /// <summary>A new run: no key held or pending, the pointer at the corner.</summary>
        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); nextDown.Clear(); nextUp.Clear(); tapped.Clear(); axes.Clear();
            mousePosition = Vector3.zero; mouseScrollDelta = Vector2.zero; inputString = "";
        }
        internal static void BeginFrame()
        {
            foreach (var k in nextDown) { down.Add(k); held.Add(k); }
            foreach (var k in nextUp) { up.Add(k); held.Remove(k); }
            nextDown.Clear(); nextUp.Clear();
        }
        internal static void EndFrame()
        {
            down.Clear(); up.Clear();
            foreach (var k in tapped) nextUp.Add(k);
            tapped.Clear();
            mouseScrollDelta = Vector2.zero;
        }
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        internal static bool GetKeyUp(KeyCode key) => up.Contains(key);
        /// <summary>
        /// A name that parses to no KeyCode gives false here. Unity throws an ArgumentException for
        /// an unknown key name.
        /// </summary>
        internal static bool GetKeyUp(string name) => System.Enum.TryParse(Name(name), true, out KeyCode k) && GetKeyUp(k);
        static string Name(string n) => n == "space" ? "Space" : n == "escape" ? "Escape" : n == "return" ? "Return" : n;
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        /// <summary>
        /// This stub returns 0 for every axis name, because nothing fills axes. Unity reads the
        /// axes set up in the Input Manager and throws an ArgumentException for a name that is not
        /// set up there.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
    }
}
