// Stand-in for the engine's Input: the player feeds keys, mouse buttons and the pointer position.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote, Hash, Dollar, Percent, Ampersand, Quote, LeftParen, RightParen, Asterisk, Plus, Comma, Minus, Period, Slash,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon, Less, Equals, Greater, Question, At,
        LeftBracket = 91, Backslash, RightBracket, Caret, Underscore, BackQuote,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows, RightWindows, AltGr, Help = 315, Print, SysReq, Break, Menu,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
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
        public static bool mousePresent => true;
        public static bool multiTouchEnabled { get; set; }
        public static bool imeIsSelected => false;
        public static int touchCount => 0;

        /// <summary>Presses a key (or mouse button) at the start of the next frame.</summary>
        public static void PressKey(KeyCode key) => nextDown.Add(key);
        /// <summary>Releases a held key at the start of the next frame.</summary>
        public static void ReleaseKey(KeyCode key) => nextUp.Add(key);
        /// <summary>Presses and releases a key over the next two frames.</summary>
        public static void TapKey(KeyCode key) { PressKey(key); tapped.Add(key); }
        static readonly HashSet<KeyCode> tapped = new HashSet<KeyCode>();
        public static void SetAxis(string name, float value) => axes[name] = value;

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
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetKey(string name) => System.Enum.TryParse(Name(name), true, out KeyCode k) && GetKey(k);
        public static bool GetKeyDown(string name) => System.Enum.TryParse(Name(name), true, out KeyCode k) && GetKeyDown(k);
        public static bool GetKeyUp(string name) => System.Enum.TryParse(Name(name), true, out KeyCode k) && GetKeyUp(k);
        static string Name(string n) => n == "space" ? "Space" : n == "escape" ? "Escape" : n == "return" ? "Return" : n;
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetButton(string buttonName) => GetAxis(buttonName) != 0f;
        public static bool GetButtonDown(string buttonName) => GetAxis(buttonName) != 0f;
        public static bool GetButtonUp(string buttonName) => false;
        public static void ResetInputAxes() { held.Clear(); down.Clear(); up.Clear(); axes.Clear(); }
    }
}
