// Stand-in for Unity's Input, Touch, KeyCode, Screen and SleepTimeout: the host's part sets keys, axes, touches, mouse and tilt.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27, Space = 32, X = 120, LeftShift = 304 }
    public enum TouchPhase { Began = 0 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<int> buttons = new HashSet<int>(), buttonsDown = new HashSet<int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] touchList = new Touch[0];

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 acceleration { get; private set; }
        public static Vector3 mousePosition { get; private set; }
        public static Touch[] touches => (Touch[])touchList.Clone();
        public static int touchCount => touchList.Length;
        public static Touch GetTouch(int index) => touchList[index];

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        /// <summary>
        /// Returns the value the host set, with no smoothing, so GetAxis and GetAxisRaw agree here,
        /// unlike Unity's smoothed keyboard axes.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetMouseButtonDown(int button) => buttonsDown.Contains(button);

        // The host's side: a change shows in GetKeyDown/GetKeyUp until the end of the next frame.
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key)) down.Add(key);
            if (!pressed && held.Remove(key)) up.Add(key);
        }

        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed && buttons.Add(button)) buttonsDown.Add(button);
            if (!pressed) buttons.Remove(button);
        }

        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void SetTouches(params Touch[] list) => touchList = list;
        public static void SetAcceleration(Vector3 value) => acceleration = value;
        public static void SetMousePosition(Vector3 value) => mousePosition = value;

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            buttonsDown.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            held.Clear();
            buttons.Clear();
            axes.Clear();
            touchList = new Touch[0];
            acceleration = mousePosition = Vector3.zero;
            multiTouchEnabled = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed defaults the host can set; Unity reports the real window size and offers no
        /// setter.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
