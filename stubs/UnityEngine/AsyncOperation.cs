// Stand-in for UnityEngine's AsyncOperation and ResourceRequest: done at the start of the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        static readonly List<AsyncOperation> s_Pending = new List<AsyncOperation>();
        readonly Action m_Complete;

        static AsyncOperation()
        {
            Player.FrameStarting += CompletePending;
            Player.Resetting += () => s_Pending.Clear();
        }

        internal AsyncOperation(Action complete = null)
        {
            m_Complete = complete;
            s_Pending.Add(this);
        }

        public bool isDone { get; private set; }
        /// <summary>
        /// Only ever 0 or 1 here, whereas Unity's progress climbs while loading.
        /// </summary>
        public float progress => isDone ? 1f : 0f;

        static void CompletePending()
        {
            AsyncOperation[] ops = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (AsyncOperation op in ops)
            {
                op.m_Complete?.Invoke();
                op.isDone = true;
            }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal ResourceRequest(Object asset) { this.asset = asset; }
        public Object asset { get; }
    }
}
