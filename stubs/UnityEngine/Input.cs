// Stand-in for UnityEngine.Input (keys and mouse fed by the start program or tests) and KeyCode; own code written from the game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only some of Unity's key codes are declared, so game code that names any other member will
    /// not compile against this stub.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52,
        Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        private static readonly List<(KeyCode key, bool press, bool tap)> s_Queue = new List<(KeyCode, bool, bool)>();
        private static readonly HashSet<KeyCode> s_Taps = new HashSet<KeyCode>();

        /// <summary>
        /// Unity's mousePosition is read-only and follows the real pointer; here it is settable and
        /// changes only when it is assigned or when ClickMouse is called.
        /// </summary>
        public static Vector3 mousePosition { get; set; } = new Vector3(0f, 0f, 0f);

        // ---- feeding (start program / tests) ----

        /// <summary>Taps a key: GetKeyDown and GetKey are true in the next frame, GetKeyUp in the frame after.</summary>
        public static void PressKey(KeyCode key)
        {
            s_Queue.Add((key, true, true));
        }

        /// <summary>Holds a key down from the next frame until ReleaseKey.</summary>
        public static void HoldKey(KeyCode key)
        {
            s_Queue.Add((key, true, false));
        }

        public static void ReleaseKey(KeyCode key)
        {
            s_Queue.Add((key, false, false));
        }

        /// <summary>Taps a mouse button (0 left, 1 right, 2 middle) at a screen position.</summary>
        public static void ClickMouse(int button, Vector3 position)
        {
            mousePosition = position;
            PressKey(KeyCode.Mouse0 + button);
        }

        /// <summary>Called by EngineLoop at the start of each frame.</summary>
        internal static void BeginFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            foreach (KeyCode k in s_Taps)
            {
                if (s_Held.Remove(k))
                {
                    s_Up.Add(k);
                }
            }
            s_Taps.Clear();
            List<(KeyCode key, bool press, bool tap)> later = new List<(KeyCode, bool, bool)>();
            foreach ((KeyCode key, bool press, bool tap) in s_Queue)
            {
                if (press)
                {
                    if (s_Up.Contains(key) || s_Down.Contains(key))
                    {
                        later.Add((key, press, tap));
                        continue;
                    }
                    if (s_Held.Add(key))
                    {
                        s_Down.Add(key);
                    }
                    if (tap)
                    {
                        s_Taps.Add(key);
                    }
                }
                else if (s_Held.Remove(key))
                {
                    s_Up.Add(key);
                }
            }
            s_Queue.Clear();
            s_Queue.AddRange(later);
        }

        internal static void ResetState()
        {
            s_Held.Clear();
            s_Down.Clear();
            s_Up.Clear();
            s_Queue.Clear();
            s_Taps.Clear();
            mousePosition = new Vector3(0f, 0f, 0f);
        }

        // ---- reading (game) ----

        public static bool anyKey
        {
            get { return s_Held.Count > 0; }
        }

        public static bool anyKeyDown
        {
            get { return s_Down.Count > 0; }
        }

        public static bool GetKey(KeyCode key)
        {
            return s_Held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_Up.Contains(key);
        }

        public static bool GetKey(string name)
        {
            return GetKey(ToKeyCode(name));
        }

        public static bool GetKeyDown(string name)
        {
            return GetKeyDown(ToKeyCode(name));
        }

        public static bool GetKeyUp(string name)
        {
            return GetKeyUp(ToKeyCode(name));
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(KeyCode.Mouse0 + button);
        }

        /// <summary>Unity key names: "a", "1", "space", "escape", "return", "up", "left shift", ...</summary>
        public static KeyCode ToKeyCode(string name)
        {
            string n = (name ?? "").Trim().ToLowerInvariant();
            if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z')
            {
                return KeyCode.A + (n[0] - 'a');
            }
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9')
            {
                return KeyCode.Alpha0 + (n[0] - '0');
            }
            switch (n)
            {
                case "space": return KeyCode.Space;
                case "escape": return KeyCode.Escape;
                case "return":
                case "enter": return KeyCode.Return;
                case "tab": return KeyCode.Tab;
                case "backspace": return KeyCode.Backspace;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "left shift": return KeyCode.LeftShift;
                case "right shift": return KeyCode.RightShift;
            }
            KeyCode k;
            if (Enum.TryParse(name, true, out k))
            {
                return k;
            }
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }
}
