// Stand-in for UnityEngine's Time: frame time advanced by the Player, scaled and unscaled.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time, s_unscaledTime;
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time => (float)s_time;
        public static float unscaledTime => (float)s_unscaledTime;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Player.FrameTime;
            deltaTime = Player.FrameTime * timeScale;
            s_time += deltaTime;
            s_unscaledTime += unscaledDeltaTime;
        }

        internal static void Reset()
        {
            s_time = s_unscaledTime = 0;
            deltaTime = unscaledDeltaTime = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
