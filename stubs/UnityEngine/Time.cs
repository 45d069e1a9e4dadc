// Stand-in for Unity's Time, on game time: the host's fixed frame step, scaled by timeScale, so runs repeat
// exactly.
namespace UnityEngine
{
    public static class Time
    {
        static float s_TimeScale = 1f;

        static double s_Time;
        static double s_UnscaledTime;

        public static float time { get { return (float)s_Time; } }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get { return (float)s_UnscaledTime; } }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Unity gives wall-clock time here, which timeScale does not change; this stub returns the
        /// stepped unscaled game time.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; private set; }
        public static int renderedFrameCount { get { return frameCount; } }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void BeginFrame(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            s_UnscaledTime += step;
            deltaTime = step * s_TimeScale;
            s_Time += (double)step * s_TimeScale;
        }

        internal static void Reset()
        {
            s_Time = s_UnscaledTime = 0d;
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            s_TimeScale = 1f;
        }
    }
}
