// Stand-in for DOTween's TweenSettingsExtensions and TweenExtensions: chained settings, Play, Kill and WaitForCompletion.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target as Object; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops < 0 ? -1 : loops;
            t.loopType = loopType;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween => t;

        /// <summary>
        /// The complete argument is ignored here and the tween just stops. DOTween's Kill(true)
        /// first jumps the tween to its end and fires OnComplete.
        /// </summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            t.active = false;
        }

        public static YieldInstruction WaitForCompletion(this Tween t) => new Waiter(t);

        sealed class Waiter : CustomYieldInstruction
        {
            readonly Tween m_tween;
            public Waiter(Tween t) { m_tween = t; }
            public override bool keepWaiting => m_tween.active && !m_tween.complete;
        }
    }
}
