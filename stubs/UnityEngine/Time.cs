// Stand-in for UnityEngine.Time: each frame advances a fixed 1/60 s, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal const float frameLength = 1f / 60f;
        internal static bool inFixedStep;
        static float scale = 1f;
        public static float timeScale { get { return scale; } set { scale = Mathf.Max(0f, value); } }
        public static float fixedDeltaTime = frameLength;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float fixedTime { get; internal set; }
        public static int frameCount { get; internal set; }
        /// <summary>
        /// In this stub deltaTime is a fixed 1/60 s times timeScale, unlike Unity, where it
        /// measures the real frame interval.
        /// </summary>
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameLength * scale; } }
        public static float unscaledDeltaTime { get { return frameLength; } }

        internal static void Reset()
        {
            scale = 1f;
            fixedDeltaTime = frameLength;
            time = unscaledTime = fixedTime = 0f;
            frameCount = 0;
            inFixedStep = false;
        }
    }
}
