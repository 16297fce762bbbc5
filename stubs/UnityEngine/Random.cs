// Stand-in for UnityEngine's Random: uniform random numbers.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random s_rng = new System.Random();
        public static int Range(int min, int max) => max <= min ? min : s_rng.Next(min, max);
        /// <summary>
        /// Never yields max here; Unity's float Range can.
        /// </summary>
        public static float Range(float min, float max) => min + (float)s_rng.NextDouble() * (max - min);
    }
}
