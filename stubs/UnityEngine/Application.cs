// Stand-in for UnityEngine's Application: a desktop player with local folders; Quit stops the host's runner.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, Android, LinuxPlayer }

    public static class Application
    {
        public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
            : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static int targetFrameRate { get; set; } = -1;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string persistentDataPath
        {
            get
            {
                // Comes from GAME_PERSISTENT_DATA_PATH if set, else a Game folder in local app
                // data, unlike Unity's per-company, per-product folder.
                string p = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH");
                return string.IsNullOrEmpty(p) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game") : p;
            }
        }
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        public static void Quit() => Player.Quitted = true;
    }
}
