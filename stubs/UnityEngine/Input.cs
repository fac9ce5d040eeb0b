// Stand-in for UnityEngine.Input: buttons, axes and the mouse come from state that the host sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), heldLastFrame = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// Unknown button names give false here, while Unity throws an ArgumentException for them,
        /// as it does for unknown axes in GetAxis.
        /// </summary>
        public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return held.Contains(buttonName) && !heldLastFrame.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return !held.Contains(buttonName) && heldLastFrame.Contains(buttonName); }
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static bool GetMouseButton(int button) { return GetButton("mouse" + button); }
        public static bool GetMouseButtonDown(int button) { return GetButtonDown("mouse" + button); }

        internal static void SetButton(string name, bool down)
        {
            if (down) held.Add(name);
            else held.Remove(name);
        }
        internal static void SetAxis(string name, float value) { axes[name] = value; }
        internal static void NextFrame()
        {
            heldLastFrame.Clear();
            heldLastFrame.UnionWith(held);
        }
        internal static void Reset()
        {
            held.Clear();
            heldLastFrame.Clear();
            axes.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 here, while Unity reports the real screen or window size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
    }
}
