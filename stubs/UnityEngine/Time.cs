// Stand-in for UnityEngine.Time: a clock advanced by EngineLoop; own code written from the game's calls.
namespace UnityEngine
{
    public static class Time
    {
        private static float s_TimeScale = 1f;
        internal static bool s_InFixedUpdate;

        public static float deltaTime
        {
            get { return s_InFixedUpdate ? fixedDeltaTime : m_DeltaTime; }
        }

        internal static float m_DeltaTime;

        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get { return time - s_LevelLoadTime; } }
        public static int frameCount { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;

        public static float fixedUnscaledDeltaTime
        {
            get { return s_TimeScale == 0f ? fixedDeltaTime : fixedDeltaTime / s_TimeScale; }
        }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        internal static float s_LevelLoadTime;

        /// <summary>
        /// Unlike Unity, which caps deltaTime at maximumDeltaTime, the frame length is used as
        /// given, and fixedTime is not advanced here.
        /// </summary>
        internal static void Advance(float frameSeconds)
        {
            frameCount++;
            unscaledDeltaTime = frameSeconds;
            m_DeltaTime = frameSeconds * s_TimeScale;
            time += m_DeltaTime;
            unscaledTime += frameSeconds;
            realtimeSinceStartup += frameSeconds;
        }

        internal static void ResetClock()
        {
            s_TimeScale = 1f;
            s_InFixedUpdate = false;
            m_DeltaTime = 0f;
            unscaledDeltaTime = 0f;
            time = 0f;
            unscaledTime = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
            fixedTime = 0f;
            fixedDeltaTime = 0.02f;
            s_LevelLoadTime = 0f;
        }
    }
}
