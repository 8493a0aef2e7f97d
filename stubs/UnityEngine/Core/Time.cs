// Stand-in for the Unity engine: UnityEngine.Time. The host advances it by a fixed frame time per
// step: unscaled values by that time, scaled ones by that time multiplied by timeScale.
// FixedUpdate runs once per fixedDeltaTime of scaled time that has passed (0 or more times a frame).
namespace UnityEngine
{
    public static class Time
    {
        private static float levelLoadTime;

        /// <summary>Game time of the last frame (frame time × timeScale).</summary>
        public static float deltaTime { get; private set; } = 1f / 60f;

        public static float unscaledDeltaTime { get; private set; } = 1f / 60f;

        public static float timeScale { get; set; } = 1f;

        /// <summary>Game time since the start (sum of deltaTime).</summary>
        public static float time { get; private set; }

        public static float timeSinceLevelLoad => time - levelLoadTime;

        public static float realtimeSinceStartup { get; private set; }

        /// <summary>Unscaled time since the start (sum of unscaledDeltaTime).</summary>
        public static float unscaledTime { get; private set; }

        /// <summary>Game time between two FixedUpdate passes (default 0.02).</summary>
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float frameTime)
        {
            unscaledDeltaTime = frameTime;
            deltaTime = frameTime * timeScale;
            time += deltaTime;
            realtimeSinceStartup += frameTime;
            unscaledTime += frameTime;
        }

        internal static void LevelLoaded() => levelLoadTime = time;

        internal static void Reset(float frameTime)
        {
            timeScale = 1f;
            time = 0f;
            realtimeSinceStartup = 0f;
            unscaledTime = 0f;
            fixedDeltaTime = 0.02f;
            levelLoadTime = 0f;
            unscaledDeltaTime = frameTime;
            deltaTime = frameTime;
        }
    }
}
