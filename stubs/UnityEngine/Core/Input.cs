// Stand-in for the Unity engine (UnityEngine): Input, KeyCode, Touch and the OnGUI Event. The host sets
// keys, mouse and axes; changes apply at the start of the next frame. A pressed key is "down" for exactly
// one frame, held while held, "up" on the frame it is released.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
    public static class Input
    {
        static readonly List<(KeyCode key, bool down)> s_queue = new List<(KeyCode, bool)>();
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_pendingAxes = new Dictionary<string, float>(), s_axes = new Dictionary<string, float>();
        static readonly List<Event> s_events = new List<Event>();
        static Vector3 s_mouse, s_pendingMouse, s_mouseDelta;

        // Host side.
        public static void HostHold(KeyCode key) => s_queue.Add((key, true));
        public static void HostRelease(KeyCode key) => s_queue.Add((key, false));
        public static void HostMouseHold(int button) => HostHold(KeyCode.Mouse0 + button);
        public static void HostMouseRelease(int button) => HostRelease(KeyCode.Mouse0 + button);
        public static void HostMousePosition(Vector3 position) => s_pendingMouse = position;
        // "Mouse ..." axes last one frame; other axes keep their value until set again.
        public static void HostAxis(string name, float value) => s_pendingAxes[name] = value;

        internal static void HostBeginFrame()
        {
            s_down.Clear(); s_up.Clear(); s_events.Clear();
            s_mouseDelta = s_pendingMouse - s_mouse; s_mouse = s_pendingMouse;
            foreach (var k in new List<string>(s_axes.Keys)) if (k.StartsWith("Mouse ")) s_axes.Remove(k);
            foreach (var kv in s_pendingAxes) s_axes[kv.Key] = kv.Value;
            s_pendingAxes.Clear();
            // A key changes at most once a frame, so a press and release queued together span two frames.
            var changed = new HashSet<KeyCode>();
            var later = new List<(KeyCode, bool)>();
            foreach (var (key, down) in s_queue)
            {
                if (!changed.Add(key)) { later.Add((key, down)); continue; }
                if (down == s_held.Contains(key)) continue;
                if (down) { s_held.Add(key); s_down.Add(key); } else { s_held.Remove(key); s_up.Add(key); }
                s_events.Add(MakeEvent(key, down));
            }
            s_queue.Clear(); s_queue.AddRange(later);
            if (s_axes.TryGetValue("Mouse ScrollWheel", out var w) && w != 0)
                s_events.Add(MakeEvent(KeyCode.None, false, EventType.ScrollWheel, new Vector2(0, -w * 30f)));
        }
        static Event MakeEvent(KeyCode key, bool down, EventType? type = null, Vector2 delta = default)
        {
            bool mouse = key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6;
            var e = new Event
            {
                type = type ?? (mouse ? (down ? EventType.MouseDown : EventType.MouseUp) : down ? EventType.KeyDown : EventType.KeyUp),
                keyCode = mouse ? KeyCode.None : key,
                button = mouse ? key - KeyCode.Mouse0 : 0,
                mousePosition = new Vector2(s_mouse.x, Screen.height - s_mouse.y),
                delta = delta,
                character = !mouse && down && key >= KeyCode.Space && key < KeyCode.Delete ? (char)key : '\0',
                clickCount = mouse ? 1 : 0,
            };
            if (GetKey(KeyCode.LeftShift) || GetKey(KeyCode.RightShift)) e.modifiers |= EventModifiers.Shift;
            if (GetKey(KeyCode.LeftControl) || GetKey(KeyCode.RightControl)) e.modifiers |= EventModifiers.Control;
            if (GetKey(KeyCode.LeftAlt) || GetKey(KeyCode.RightAlt)) e.modifiers |= EventModifiers.Alt;
            return e;
        }
        // The OnGUI events of this frame: the input events, then Layout and Repaint.
        internal static List<Event> HostEvents()
        {
            var l = new List<Event>(s_events);
            l.Add(MakeEvent(KeyCode.None, false, EventType.Layout));
            l.Add(MakeEvent(KeyCode.None, false, EventType.Repaint));
            return l;
        }
        internal static void HostReset()
        {
            s_queue.Clear(); s_held.Clear(); s_down.Clear(); s_up.Clear(); s_pendingAxes.Clear(); s_axes.Clear(); s_events.Clear();
            s_mouse = s_pendingMouse = s_mouseDelta = Vector3.zero;
            Event.current = new Event { type = EventType.Repaint };
        }

        // Game side.
        public static bool GetKey(KeyCode key) => s_held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_up.Contains(key);
        public static bool GetKey(string name) => GetKey(KeyFromName(name));
        public static bool GetKeyDown(string name) => GetKeyDown(KeyFromName(name));
        public static bool GetKeyUp(string name) => GetKeyUp(KeyFromName(name));
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static bool anyKey => s_held.Count > 0;
        public static bool anyKeyDown => s_down.Count > 0;
        public static Vector3 mousePosition => s_mouse;
        public static Vector2 mouseScrollDelta => new Vector2(0, GetAxis("Mouse ScrollWheel") * 10f);
        public static bool mousePresent => true;
        public static float GetAxis(string axisName)
        {
            // An axis the host never set gives 0 here, while Unity throws an ArgumentException for
            // an axis that is not set up in its input settings.
            if (s_axes.TryGetValue(axisName, out var v)) return v;
            if (axisName == "Mouse X") return s_mouseDelta.x * 0.1f;
            if (axisName == "Mouse Y") return s_mouseDelta.y * 0.1f;
            return 0f;
        }
        /// <summary>
        /// Raw and smoothed values are the same in this stub. Unity's GetAxis applies the axis
        /// sensitivity and gravity, which GetAxisRaw skips.
        /// </summary>
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        /// <summary>
        /// Touch input is never produced: the count is always 0, the array is empty and
        /// touchSupported is false, whatever the device, unlike Unity on touch hardware.
        /// </summary>
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        public static bool touchSupported => false;
        public static bool multiTouchEnabled { get; set; } = true;
        /// <summary>
        /// Always empty in this stub, while Unity returns the characters typed this frame.
        /// </summary>
        public static string inputString => "";

        static KeyCode KeyFromName(string name)
        {
            name = name.ToLowerInvariant();
            if (name.Length == 1) return (KeyCode)name[0];
            if (name.StartsWith("mouse ")) return KeyCode.Mouse0 + int.Parse(name.Substring(6));
            if (name.Length == 3 && name[0] == '[' && char.IsDigit(name[1])) return KeyCode.Keypad0 + (name[1] - '0');
            switch (name)
            {
                case "left shift": return KeyCode.LeftShift; case "right shift": return KeyCode.RightShift;
                case "left ctrl": return KeyCode.LeftControl; case "right ctrl": return KeyCode.RightControl;
                case "left alt": return KeyCode.LeftAlt; case "right alt": return KeyCode.RightAlt;
                case "up": return KeyCode.UpArrow; case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow; case "right": return KeyCode.RightArrow;
                case "enter": return KeyCode.KeypadEnter; case "page up": return KeyCode.PageUp; case "page down": return KeyCode.PageDown;
            }
            foreach (KeyCode k in Enum.GetValues(typeof(KeyCode))) if (k.ToString().ToLowerInvariant() == name) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, DragUpdated = 9, DragPerform = 10, Ignore = 11, Used = 12, ValidateCommand = 13, ExecuteCommand = 14, DragExited = 15, ContextClick = 16 }
    [Flags] public enum EventModifiers { None = 0, Shift = 1, Control = 2, Alt = 4, Command = 8, Numeric = 16, CapsLock = 32, FunctionKey = 64 }

    public sealed class Event
    {
        public static Event current { get; set; } = new Event { type = EventType.Repaint };
        public EventType type;
        /// <summary>
        /// rawType follows type, so after Use() it reads Used. In Unity rawType keeps the original
        /// event type.
        /// </summary>
        public EventType rawType => type;
        public KeyCode keyCode;
        public int button, clickCount;
        public Vector2 mousePosition, delta;
        public char character;
        public EventModifiers modifiers;
        public string commandName = "";
        public bool shift => (modifiers & EventModifiers.Shift) != 0;
        public bool control => (modifiers & EventModifiers.Control) != 0;
        public bool alt => (modifiers & EventModifiers.Alt) != 0;
        public bool command => (modifiers & EventModifiers.Command) != 0;
        public bool capsLock => (modifiers & EventModifiers.CapsLock) != 0;
        public bool numeric => (modifiers & EventModifiers.Numeric) != 0;
        public bool functionKey => (modifiers & EventModifiers.FunctionKey) != 0;
        public bool isKey => type == EventType.KeyDown || type == EventType.KeyUp;
        public bool isMouse => type >= EventType.MouseDown && type <= EventType.MouseDrag || type == EventType.ContextClick;
        public void Use() { type = EventType.Used; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39,
        LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftCurlyBracket = 123, Pipe = 124, RightCurlyBracket = 125, Tilde = 126, Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
        AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7,
        JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15,
        JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19,
    }
}
