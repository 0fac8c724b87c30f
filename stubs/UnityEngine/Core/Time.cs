// Stand-in for the Unity engine: Time, advanced by the host's frames.
namespace UnityEngine
{
    public static class Time
    {
        static float savedDelta;
        static float levelLoadTime;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float fixedTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;

        public static float timeSinceLevelLoad
        {
            get { return time - levelLoadTime; }
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = fixedTime = 0f;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            levelLoadTime = 0f;
        }

        internal static void BeginFrame(float delta)
        {
            unscaledDeltaTime = delta;
            // This stub applies no cap. Unity clamps deltaTime to Time.maximumDeltaTime after a
            // long frame.
            deltaTime = delta * timeScale;
            time += deltaTime;
            unscaledTime += delta;
            frameCount++;
        }

        internal static void BeginFixed()
        {
            savedDelta = deltaTime;
            fixedTime += fixedDeltaTime;
            deltaTime = fixedDeltaTime;
        }

        internal static void EndFixed()
        {
            deltaTime = savedDelta;
        }

        internal static void LevelLoaded()
        {
            levelLoadTime = time;
        }
    }
}
