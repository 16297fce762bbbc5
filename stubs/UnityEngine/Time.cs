// Stand-in for UnityEngine's Time: frame time advanced by the Player, scaled and unscaled.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time, s_unscaledTime;
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            // A fixed 1/60 s step, unlike Unity's measured frame time.
            deltaTime = Player.FrameTime * timeScale;
            s_time += deltaTime;
            s_unscaledTime += Player.FrameTime;
        }

        internal static void Reset()
        {
            s_time = s_unscaledTime = 0;
            deltaTime = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
