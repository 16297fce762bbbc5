// Stand-in for the engine's player loop: the host runs frames, sets the pointer and clears the world through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        public const float FrameTime = 1f / 60f;
        public static bool PointerOverUI;
        public static bool Quitted { get; internal set; }
        public static event Action Tick, Cleared;

        // Hooks for the other stand-in parts: Resetting is raised by Clear() before Cleared; FrameStarting after time advances.
        internal static event Action Resetting, FrameStarting;
        internal static string ActiveScene = "";
        internal static Vector3 PointerPosition;
        internal static bool PointerPressed;
        internal static readonly List<KeyCode> PressedKeys = new List<KeyCode>();

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<(MonoBehaviour, string, double)> s_invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<(Object, double)> s_destroys = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo[]> s_methods = new Dictionary<(Type, string), MethodInfo[]>();

        public static void SetPointer(Vector3 screenPosition, bool pressed)
        {
            PointerPosition = screenPosition;
            PointerPressed = pressed;
        }

        public static void PressKey(KeyCode key) => PressedKeys.Add(key);

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds / FrameTime - 1e-3); n > 0 && !Quitted; n--) Frame();
        }

        public static void Frame()
        {
            Time.Advance();
            FrameStarting?.Invoke();
            foreach (var mb in s_behaviours.ToArray())
                if (!mb.m_started && Live(mb))
                {
                    mb.m_started = true;
                    if (Message(mb, "Start") is IEnumerator e) mb.StartCoroutine(e);
                }
            // Only Update is sent each frame; Unity's FixedUpdate and LateUpdate are never sent by
            // this loop.
            foreach (var mb in s_behaviours.ToArray())
                if (mb.m_started && Live(mb)) Message(mb, "Update");
            foreach (var i in s_invokes.ToArray())
                if (i.Item3 <= Time.s_time && s_invokes.Remove(i) && i.Item1) Message(i.Item1, i.Item2);
            Coroutine.Resume(false);
            Tick?.Invoke();
            Coroutine.Resume(true);
            for (int i = 0; i < s_destroys.Count;)
            {
                var (o, due) = s_destroys[i];
                if (due > Time.s_time) { i++; continue; }
                s_destroys.RemoveAt(i);
                DestroyNow(o);
            }
            s_behaviours.RemoveAll(b => b.m_destroyed);
            s_objects.RemoveAll(g => g.m_destroyed);
        }

        public static void Clear()
        {
            foreach (var g in s_objects)
            {
                g.m_destroyed = true;
                foreach (var c in g.m_components) c.m_destroyed = true;
            }
            s_objects.Clear();
            s_behaviours.Clear();
            s_invokes.Clear();
            s_destroys.Clear();
            Coroutine.Clear();
            Time.Reset();
            ActiveScene = "";
            PointerPosition = Vector3.zero;
            PointerPressed = PointerOverUI = Quitted = false;
            PressedKeys.Clear();
            Resetting?.Invoke();
            Cleared?.Invoke();
        }

        // Destroys every root object of the scene that is not kept by DontDestroyOnLoad (a scene load).
        internal static void UnloadScene()
        {
            foreach (var g in s_objects.ToArray())
                if (g && g.transform.parent == null && !g.m_keep) DestroyNow(g);
        }

        static bool Live(MonoBehaviour mb) => !mb.m_destroyed && mb.m_enabled && mb.m_awakened && mb.gameObject.activeInHierarchy;

        internal static void ScheduleDestroy(Object obj, float t) => s_destroys.Add((obj, Time.s_time + t));

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is Transform) { Debug.LogError("Destroying the Transform component of a GameObject is not permitted."); return; }
            var go = obj as GameObject;
            var scripts = go != null ? go.GetComponentsInChildren<MonoBehaviour>(true) : obj is MonoBehaviour m ? new[] { m } : new MonoBehaviour[0];
            foreach (var mb in scripts)
                if (mb.m_awakened && mb.m_enabled && mb.gameObject.activeInHierarchy) Message(mb, "OnDisable");
            foreach (var mb in scripts)
                if (mb.m_awakened) Message(mb, "OnDestroy");
            if (go != null)
            {
                go.transform.m_parent?.m_children.Remove(go.transform);
                foreach (var t in go.GetComponentsInChildren<Transform>(true))
                {
                    t.gameObject.m_destroyed = true;
                    foreach (var c in t.gameObject.m_components) c.m_destroyed = true;
                }
            }
            else if (obj is Component comp) comp.gameObject.m_components.Remove(comp);
            obj.m_destroyed = true;
            if (scripts.Length == 0) return;
            Coroutine.Stop(c => !c.m_owner);
            s_invokes.RemoveAll(i => !i.Item1);
        }

        internal static void Awake(MonoBehaviour mb)
        {
            mb.m_awakened = true;
            // This sends Awake alone; Unity follows Awake with OnEnable for an enabled script.
            Message(mb, "Awake");
        }

        // Awake (on) or OnDisable and coroutine stop (off) for the scripts of a tree whose activeInHierarchy changed.
        internal static void SetActiveTree(GameObject go, bool on)
        {
            foreach (var c in go.m_components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_destroyed)
                {
                    if (on && !mb.m_awakened) Awake(mb);
                    else if (!on)
                    {
                        if (mb.m_awakened && mb.m_enabled) Message(mb, "OnDisable");
                        mb.StopAllCoroutines();
                    }
                }
            foreach (var t in go.transform.m_children.ToArray())
                if (t.gameObject.m_activeSelf) SetActiveTree(t.gameObject, on);
        }

        internal static object Message(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name, null);
            return m == null ? null : Call(mb, m, m.GetParameters().Length == 0 ? null : new object[] { null });
        }

        // The message of that name on the most-derived type that declares one (private and base-class ones too).
        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            if (!s_methods.TryGetValue((type, name), out var ms))
            {
                ms = new MethodInfo[0];
                for (var t = type; t != typeof(MonoBehaviour) && ms.Length == 0; t = t.BaseType)
                    ms = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
                s_methods[(type, name)] = ms;
            }
            return ms.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(arg))
                ?? ms.FirstOrDefault(m => m.GetParameters().Length == 0);
        }

        internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try { return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogError(e); return null; }
        }
    }
}
