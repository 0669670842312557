// Stand-in for Unity's Time: frame and game clocks advanced by the runner's frames.
namespace UnityEngine
{
    public static class Time
    {
        private static float s_fixedDeltaTime = 0.02f;
        private static float s_frameDelta;
        private static float s_fixedTime;
        private static bool s_inFixed;

        /// <summary>Seconds of the last frame, scaled (fixedDeltaTime inside FixedUpdate).</summary>
        public static float deltaTime
        {
            get { return s_inFixed ? s_fixedDeltaTime : s_frameDelta; }
        }

        public static float unscaledDeltaTime { get; private set; }

        /// <summary>Scaled seconds since the start.</summary>
        public static float time { get; private set; }

        /// <summary>Unscaled seconds since the start (frames run, not the wall clock).</summary>
        public static float realtimeSinceStartup { get; private set; }

        public static int frameCount { get; private set; }

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime
        {
            get { return s_fixedDeltaTime; }
            set { s_fixedDeltaTime = value > 0f ? value : s_fixedDeltaTime; }
        }

        internal static void BeginFrame(float unscaled)
        {
            frameCount++;
            unscaledDeltaTime = unscaled;
            s_frameDelta = unscaled * timeScale;
            time += s_frameDelta;
            realtimeSinceStartup += unscaled;
        }

        /// <summary>Whether scaled time has reached another physics step (and takes it).</summary>
        internal static bool NextFixedStep()
        {
            if (s_fixedTime + s_fixedDeltaTime <= time + 1e-5f)
            {
                s_fixedTime += s_fixedDeltaTime;
                return true;
            }
            return false;
        }

        internal static void EnterFixed()
        {
            s_inFixed = true;
        }

        internal static void ExitFixed()
        {
            s_inFixed = false;
        }

        internal static void Reset()
        {
            s_fixedDeltaTime = 0.02f;
            s_frameDelta = 0f;
            s_fixedTime = 0f;
            s_inFixed = false;
            unscaledDeltaTime = 0f;
            time = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
