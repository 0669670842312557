// Stand-in for Unity's Input: keys, axes, buttons and the mouse, fed by the runner (no touch screen).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps key, button, axis and mouse state that the runner sets through SetKey, SetButton,
    /// SetAxis and SetMousePosition, and answers the Get calls from that state. The Down and Up
    /// sets and the mouse move last until the runner calls EndFrame. An axis or button set by the
    /// runner takes precedence over the default mapping from keys.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
        private static readonly HashSet<string> s_buttonsHeld = new HashSet<string>();
        private static readonly HashSet<string> s_buttonsDown = new HashSet<string>();
        private static readonly HashSet<string> s_buttonsUp = new HashSet<string>();
        private static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        private static Vector3 s_mousePosition;
        private static Vector3 s_mouseDelta;

        // ---- Runner API ----

        /// <summary>Presses (true) or releases (false) a key or mouse button (Mouse0..Mouse2).</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && s_held.Add(key))
            {
                s_down.Add(key);
            }
            else if (!down && s_held.Remove(key))
            {
                s_up.Add(key);
            }
        }

        /// <summary>Sets an axis to a value until cleared with float.NaN.</summary>
        public static void SetAxis(string name, float value)
        {
            if (float.IsNaN(value))
            {
                s_axes.Remove(name);
            }
            else
            {
                s_axes[name] = value;
            }
        }

        /// <summary>Presses or releases a virtual button ("Fire1", "Jump", ...).</summary>
        public static void SetButton(string name, bool down)
        {
            if (down && s_buttonsHeld.Add(name))
            {
                s_buttonsDown.Add(name);
            }
            else if (!down && s_buttonsHeld.Remove(name))
            {
                s_buttonsUp.Add(name);
            }
        }

        /// <summary>Moves the mouse (screen pixels, z always 0); the move shows in the "Mouse X"/"Mouse Y" axes this frame.</summary>
        public static void SetMousePosition(Vector3 position)
        {
            position.z = 0f;
            s_mouseDelta += position - s_mousePosition;
            s_mousePosition = position;
        }

        /// <summary>A key from its KeyCode name or Unity's key name ("a", "left shift", "[1]", "enter").</summary>
        public static KeyCode KeyFromName(string name)
        {
            string n = name.Trim().ToLowerInvariant();
            if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z')
            {
                return KeyCode.A + (n[0] - 'a');
            }
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9')
            {
                return KeyCode.Alpha0 + (n[0] - '0');
            }
            if (n.Length == 3 && n[0] == '[' && n[2] == ']' && n[1] >= '0' && n[1] <= '9')
            {
                return KeyCode.Keypad0 + (n[1] - '0');
            }
            switch (n)
            {
                case "backspace": return KeyCode.Backspace;
                case "tab": return KeyCode.Tab;
                case "return": return KeyCode.Return;
                case "enter": return KeyCode.KeypadEnter;
                case "escape": return KeyCode.Escape;
                case "space": return KeyCode.Space;
                case "delete": return KeyCode.Delete;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "left shift": return KeyCode.LeftShift;
                case "right shift": return KeyCode.RightShift;
                case "left ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
                case "left alt": return KeyCode.LeftAlt;
                case "right alt": return KeyCode.RightAlt;
                case "mouse 0": return KeyCode.Mouse0;
                case "mouse 1": return KeyCode.Mouse1;
                case "mouse 2": return KeyCode.Mouse2;
            }
            if (Enum.TryParse(name.Trim(), true, out KeyCode code))
            {
                return code;
            }
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        // ---- Keys ----

        public static bool GetKey(KeyCode key)
        {
            return s_held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_up.Contains(key);
        }

        public static bool GetKey(string name)
        {
            return GetKey(KeyFromName(name));
        }

        public static bool GetKeyDown(string name)
        {
            return GetKeyDown(KeyFromName(name));
        }

        public static bool GetKeyUp(string name)
        {
            return GetKeyUp(KeyFromName(name));
        }

        // ---- Mouse ----

        public static Vector3 mousePosition
        {
            get { return s_mousePosition; }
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

        // ---- Axes and buttons ----

        /// <summary>
        /// A set axis value, else from held keys: Horizontal = right/d minus left/a, Vertical =
        /// up/w minus down/s; "Mouse X"/"Mouse Y" = this frame's mouse move times 0.1.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            if (s_axes.TryGetValue(axisName, out float value))
            {
                return value;
            }
            switch (axisName)
            {
                // Unity eases GetAxis for Horizontal and Vertical toward its target over several
                // frames. This stub jumps straight to -1, 0 or 1, so GetAxis and GetAxisRaw agree
                // for keys.
                case "Horizontal":
                    return Pair(KeyCode.RightArrow, KeyCode.D) - Pair(KeyCode.LeftArrow, KeyCode.A);
                case "Vertical":
                    return Pair(KeyCode.UpArrow, KeyCode.W) - Pair(KeyCode.DownArrow, KeyCode.S);
                case "Mouse X":
                    return s_mouseDelta.x * 0.1f;
                case "Mouse Y":
                    return s_mouseDelta.y * 0.1f;
                // An axis that is neither set nor listed gives 0 here. Unity throws an
                // ArgumentException for an axis the Input Manager does not define.
                default:
                    return 0f;
            }
        }

        public static float GetAxisRaw(string axisName)
        {
            float v = GetAxis(axisName);
            return axisName.StartsWith("Mouse") ? v : Math.Sign(v);
        }

        private static float Pair(KeyCode a, KeyCode b)
        {
            return GetKey(a) || GetKey(b) ? 1f : 0f;
        }

        /// <summary>A set button, else Unity's default keys for it (Fire1 = left mouse or ctrl, Jump = space...).</summary>
        public static bool GetButton(string buttonName)
        {
            return s_buttonsHeld.Contains(buttonName) || AnyKey(buttonName, GetKey);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return s_buttonsDown.Contains(buttonName) || AnyKey(buttonName, GetKeyDown);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return s_buttonsUp.Contains(buttonName) || AnyKey(buttonName, GetKeyUp);
        }

        private static bool AnyKey(string buttonName, Func<KeyCode, bool> test)
        {
            switch (buttonName)
            {
                case "Fire1": return test(KeyCode.Mouse0) || test(KeyCode.LeftControl);
                case "Fire2": return test(KeyCode.Mouse1) || test(KeyCode.LeftAlt);
                case "Fire3": return test(KeyCode.Mouse2) || test(KeyCode.LeftShift);
                case "Jump": return test(KeyCode.Space);
                case "Submit": return test(KeyCode.Return) || test(KeyCode.KeypadEnter) || test(KeyCode.Space);
                case "Cancel": return test(KeyCode.Escape);
                // A button that is neither set nor listed reads as not pressed here. Unity throws
                // an ArgumentException for an undefined button name.
                default: return false;
            }
        }

        // ---- Touch and sensors: a desktop without them ----

        public static Touch[] touches
        {
            get { return new Touch[0]; }
        }

        public static int touchCount
        {
            get { return 0; }
        }

        public static bool touchSupported
        {
            get { return false; }
        }

        public static bool simulateMouseWithTouches { get; set; } = true;

        public static Vector3 acceleration
        {
            get { return Vector3.zero; }
        }

        public static Touch GetTouch(int index)
        {
            throw new ArgumentException("Index out of bounds.");
        }

        /// <summary>Clears what lasts one frame (Down/Up flags, mouse move).</summary>
        internal static void EndFrame()
        {
            s_down.Clear();
            s_up.Clear();
            s_buttonsDown.Clear();
            s_buttonsUp.Clear();
            s_mouseDelta = Vector3.zero;
        }

        internal static void Reset()
        {
            EndFrame();
            s_held.Clear();
            s_buttonsHeld.Clear();
            s_axes.Clear();
            s_mousePosition = Vector3.zero;
            simulateMouseWithTouches = true;
        }
    }

    /// <summary>A finger on a touch screen (there are none here).</summary>
    public struct Touch
    {
        public int fingerId { get; set; }

        public Vector2 position { get; set; }
    }
}
