// Stand-in for DOTween's Tween, Tweener and Sequence: timed playback with delay, loops, ease and callbacks.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal bool active = true, complete, nested;
        internal double pos = -1, waited;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete, onStepComplete;
        /// <summary>
        /// Typed as UnityEngine.Object in this stub, so SetTarget stores any other kind of target
        /// as null, and Tweener.Goto then deactivates the tween. DOTween keeps any object as a
        /// target.
        /// </summary>
        internal UnityEngine.Object target;

        internal Tween() { TweenManager.Add(this); }
        internal abstract double Duration { get; }
        internal double Full => loops < 0 ? double.PositiveInfinity : Duration * loops;
        internal abstract void Goto(double to);
        internal virtual void Reset() { pos = -1; complete = false; }
    }

    public sealed class Tweener : Tween
    {
        readonly float m_duration;
        readonly Func<Action<float>> m_setup;
        Action<float> m_apply;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> setup)
        {
            this.target = target; m_duration = duration; m_setup = setup;
        }

        internal override double Duration => m_duration;

        internal override void Goto(double to)
        {
            if (target == null) { active = false; return; }
            if (m_apply == null) m_apply = m_setup();
            double d = m_duration, full = Full, prev = pos < 0 ? 0 : pos;
            bool end = to >= full;
            if (end) to = full;
            pos = to;
            int lp = 0, steps = 1;
            float f = 1;
            if (d > 0)
            {
                lp = end ? loops - 1 : (int)(to / d);
                steps = (end ? loops : (int)(to / d)) - (int)(prev / d);
                if (!end) f = (float)((to - lp * d) / d);
            }
            if (loopType == LoopType.Yoyo && lp % 2 == 1) f = 1 - f;
            m_apply(EaseCurve.Eval(ease, f));
            for (; steps > 0 && active; steps--) TweenManager.Call(onStepComplete);
            if (end && active) { complete = true; TweenManager.Call(onComplete); }
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(double at, Tween t, TweenCallback cb)> m_items = new List<(double, Tween, TweenCallback)>();
        double m_duration, m_lastAppend;

        /// <summary>
        /// This ease is never read by this stub's Goto, so a Sequence runs its timeline linearly
        /// whatever SetEase gives it, unlike DOTween, which eases a Sequence's overall time.
        /// </summary>
        internal Sequence() { ease = Ease.Linear; }

        internal override double Duration => m_duration;

        public Sequence Append(Tween t) { m_lastAppend = m_duration; return Add(m_duration, t); }
        public Sequence Join(Tween t) => Add(m_lastAppend, t);
        public Sequence AppendInterval(float interval) { m_duration += interval; return this; }
        public Sequence AppendCallback(TweenCallback callback) { m_items.Add((m_duration, null, callback)); return this; }

        Sequence Add(double at, Tween t)
        {
            t.nested = true;
            at += t.delay;
            m_items.Add((at, t, null));
            m_duration = Math.Max(m_duration, at + t.Full);
            return this;
        }

        internal override void Reset()
        {
            base.Reset();
            foreach (var it in m_items) it.t?.Reset();
        }

        internal override void Goto(double to)
        {
            double d = m_duration, full = Full, prev = pos;
            bool end = to >= full;
            if (end) to = full;
            if (prev < 0 || d <= 0) Reset();
            if (d <= 0)
            {
                Run(-1, 0);
                if (active) TweenManager.Call(onStepComplete);
            }
            else
            {
                int pl = prev < 0 ? 0 : (int)(prev / d), tl = end ? loops - 1 : (int)(to / d);
                for (int l = pl; l <= tl; l++)
                {
                    if (l > pl) Reset();
                    double b = l < tl || end ? d : to - l * d;
                    Run(l == pl && prev >= 0 ? prev - l * d : -1, b);
                    if (active && b >= d) TweenManager.Call(onStepComplete);
                    if (!active) return;
                }
            }
            pos = to;
            if (end && active) { complete = true; TweenManager.Call(onComplete); }
        }

        void Run(double a, double b)
        {
            for (int i = 0; i < m_items.Count; i++)
            {
                var (at, t, cb) = m_items[i];
                if (cb != null) { if (at > a && at <= b) TweenManager.Call(cb); }
                else if (t.active && !t.complete && b >= at) t.Goto(b - at);
                if (!active) return;
            }
        }
    }
}
