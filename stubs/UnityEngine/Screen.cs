// Stand-in for UnityEngine's Screen: a fixed phone-sized landscape screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1334;
        public static int height => 750;
    }
}
