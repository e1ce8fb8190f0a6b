// Stand-in for the Unity engine (UnityEngine): Time. The host advances whole frames of 0.02 s unscaled,
// scaled by timeScale; fixed steps of fixedDeltaTime follow the scaled time.
namespace UnityEngine
{
    /// <summary>
    /// Each frame lasts exactly 0.02 s before scaling, so realtimeSinceStartup is simulated time
    /// rather than wall-clock time, and smoothDeltaTime returns deltaTime unchanged, unlike Unity,
    /// which measures real time and smooths the delta.
    /// </summary>
    public static class Time
    {
        const float Frame = 0.02f;
        static double s_time, s_fixedTime, s_unscaled, s_levelStart;
        static float s_delta, s_timeScale = 1f;
        static int s_frame;

        internal static double timeDouble => Engine.inFixed ? s_fixedTime : s_time;
        public static float time => (float)timeDouble;
        public static float deltaTime => Engine.inFixed ? fixedDeltaTime : s_delta;
        public static float smoothDeltaTime => deltaTime;
        public static float fixedTime => (float)s_fixedTime;
        public static float fixedDeltaTime { get; set; } = Frame;
        public static float fixedUnscaledDeltaTime => s_timeScale > 0 ? fixedDeltaTime / s_timeScale : fixedDeltaTime;
        public static float unscaledTime => (float)s_unscaled;
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup => (float)s_unscaled;
        public static float timeSinceLevelLoad => (float)(s_time - s_levelStart);
        public static int frameCount => s_frame;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float timeScale { get => s_timeScale; set => s_timeScale = value < 0 ? 0 : value; }

        internal static void Advance()
        {
            s_frame++;
            unscaledDeltaTime = Frame < maximumDeltaTime ? Frame : maximumDeltaTime;
            s_unscaled += unscaledDeltaTime;
            s_delta = unscaledDeltaTime * s_timeScale;
            s_time += s_delta;
        }
        internal static bool NextFixedStep()
        {
            if (fixedDeltaTime <= 0 || s_fixedTime + fixedDeltaTime > s_time + 1e-6) return false;
            s_fixedTime += fixedDeltaTime;
            return true;
        }
        internal static void LevelLoaded() => s_levelStart = s_time;
        internal static void Reset()
        {
            s_time = s_fixedTime = s_unscaled = s_levelStart = 0; s_delta = 0; s_frame = 0; s_timeScale = 1f;
            fixedDeltaTime = Frame; maximumDeltaTime = 1f / 3f; unscaledDeltaTime = 0;
        }
    }
}
