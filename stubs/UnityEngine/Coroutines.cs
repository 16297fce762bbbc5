// Stand-in for UnityEngine's coroutines and yield instructions, with the scheduler that resumes them each frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    // Derives from YieldInstruction here (not in Unity) so a stub may return one where a YieldInstruction is declared.
    public abstract class CustomYieldInstruction : YieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        static readonly List<Coroutine> s_all = new List<Coroutine>();
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        bool m_done, m_endOfFrame;
        Func<bool> m_wait;
        int m_frame;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { m_owner = owner, m_routine = routine };
            c.m_stack.Push(routine);
            s_all.Add(c);
            c.Step();
            return c;
        }

        internal static void Stop(Predicate<Coroutine> which)
        {
            foreach (var c in s_all) if (which(c)) c.m_done = true;
        }

        internal static void Clear()
        {
            Stop(c => true);
            s_all.Clear();
        }

        // Resumes the coroutines whose wait is over: those waiting for the end of the frame, or the others.
        internal static void Resume(bool endOfFrame)
        {
            foreach (var c in s_all.ToArray())
                if (!c.m_done && c.m_endOfFrame == endOfFrame && (endOfFrame || c.m_frame != Time.frameCount))
                {
                    if (!c.m_owner || !c.m_owner.gameObject.activeInHierarchy) c.m_done = true;
                    else if (c.m_wait == null || !c.m_wait()) c.Step();
                }
            s_all.RemoveAll(c => c.m_done);
        }

        void Step()
        {
            m_wait = null;
            m_endOfFrame = false;
            m_frame = Time.frameCount;
            while (!m_done)
            {
                var top = m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogError(e); m_done = true; return; }
                if (m_done) return;
                if (!more)
                {
                    m_stack.Pop();
                    m_done = m_stack.Count == 0;
                    continue;
                }
                switch (top.Current)
                {
                    case IEnumerator nested: m_stack.Push(nested); continue;
                    case Coroutine other: m_wait = () => !other.m_done; break;
                    case WaitForSeconds w: double until = Time.s_time + w.m_seconds; m_wait = () => Time.s_time < until; break;
                    case WaitForEndOfFrame _: m_endOfFrame = true; break;
                    case CustomYieldInstruction y: m_wait = () => y.keepWaiting; break;
                    case AsyncOperation op: m_wait = () => !op.isDone; break;
                }
                return;
            }
        }
    }
}
