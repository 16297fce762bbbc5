// Stand-in for UnityEngine's Input: the pointer and keys the host set (Player.SetPointer/PressKey), with per-frame edges.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
#pragma warning disable CA2255

namespace UnityEngine
{
    public static class Input
    {
        static bool s_was, s_is;
        static readonly List<KeyCode> s_keys = new List<KeyCode>();

        [ModuleInitializer]
        internal static void Hook()
        {
            Player.FrameStarting += () =>
            {
                s_was = s_is;
                s_is = Player.PointerPressed;
                s_keys.Clear();
                s_keys.AddRange(Player.PressedKeys);
                Player.PressedKeys.Clear();
            };
            Player.Resetting += () => { s_was = s_is = false; s_keys.Clear(); multiTouchEnabled = true; };
        }

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition => Player.PointerPosition;
        public static int touchCount => s_is ? 1 : 0;
        /// <summary>
        /// Only button 0 is ever reported; other buttons always give false here, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && s_is;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_is && !s_was;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_was && !s_is;
        public static bool GetKeyDown(KeyCode key) => s_keys.Contains(key);
    }
}
