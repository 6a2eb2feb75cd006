// Stand-in for Unity's yield instructions: what a coroutine can yield to wait (a frame, seconds of game
// time, the end of the frame, another coroutine, an AsyncOperation, or a condition).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>A running coroutine, as returned by StartCoroutine; yield it to wait for its end.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal bool m_Done;
        internal Coroutine m_Waiter;

        // What the coroutine waits for (set by the scheduler after each step).
        internal object m_WaitFor;
        internal int m_ResumeFrame;
        internal float m_WakeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>An asynchronous engine operation; the player loop completes it at the start of the next frame.</summary>
    public class AsyncOperation : YieldInstruction
    {
        static readonly List<AsyncOperation> s_Pending = new List<AsyncOperation>();

        bool m_IsDone;
        readonly Action m_OnComplete;

        internal AsyncOperation(Action onComplete)
        {
            m_OnComplete = onComplete;
            s_Pending.Add(this);
        }

        public bool isDone { get { return m_IsDone; } }

        public float progress { get { return m_IsDone ? 1f : 0f; } }

        /// <summary>Completes every operation started before this frame.</summary>
        internal static void CompletePending()
        {
            AsyncOperation[] pending = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (AsyncOperation op in pending)
            {
                if (op.m_OnComplete != null)
                {
                    op.m_OnComplete();
                }
                op.m_IsDone = true;
            }
        }

        internal static void ClearPending() { s_Pending.Clear(); }
    }

    /// <summary>Resources.LoadAsync's operation: the asset is there once isDone.</summary>
    public class ResourceRequest : AsyncOperation
    {
        readonly Object m_Asset;

        internal ResourceRequest(Object asset) : base(null)
        {
            m_Asset = asset;
        }

        public Object asset { get { return m_Asset; } }
    }
}
