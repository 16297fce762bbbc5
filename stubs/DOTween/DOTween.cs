// Stand-in for DOTween's static entry point and its tween manager, driven by the engine stand-in's frames on scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
    }
}

namespace DG.Tweening.Core
{
    internal static class TweenManager
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            Player.Tick += Update;
            Player.Cleared += () => { foreach (var t in tweens) t.active = false; tweens.Clear(); };
        }

        internal static void Add(Tween t) => tweens.Add(t);

        internal static void Call(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Debug.LogError(e); }
        }

        static void Update()
        {
            double dt = Time.deltaTime;
            for (int i = 0, n = tweens.Count; i < n && i < tweens.Count; i++)
            {
                var t = tweens[i];
                if (!t.active || t.nested) continue;
                double step = dt;
                if (t.waited < t.delay)
                {
                    t.waited += dt;
                    if (t.waited < t.delay) continue;
                    step = t.waited - t.delay;
                }
                t.Goto((t.pos < 0 ? 0 : t.pos) + step);
                if (t.complete) t.active = false;
            }
            tweens.RemoveAll(t => !t.active || t.nested);
        }
    }
}
