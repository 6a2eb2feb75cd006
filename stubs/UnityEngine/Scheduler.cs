// Stand-in for Unity's coroutine and Invoke scheduling: the player loop resumes coroutines by what they
// yielded and calls Invoke methods when their (scaled) time comes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Scheduler
    {
        // A small tolerance so that summed frame times reach a wait's end on the expected frame.
        const float TimeEpsilon = 1e-4f;

        sealed class Invocation
        {
            internal MonoBehaviour m_Owner;
            internal string m_MethodName;
            internal float m_Time;
        }

        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_Invocations = new List<Invocation>();
        static bool s_InEndOfFrame;

        internal static void Clear()
        {
            foreach (Coroutine c in s_Coroutines)
            {
                c.m_Done = true;
            }
            s_Coroutines.Clear();
            s_Invocations.Clear();
        }

        //------------------------------------------------------------------------------------------------
        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            Coroutine c = new Coroutine(owner, routine);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            for (int i = s_Coroutines.Count - 1; i >= 0; i--)
            {
                Coroutine c = s_Coroutines[i];
                if (ReferenceEquals(c.m_Owner, owner))
                {
                    c.m_Done = true;
                    s_Coroutines.RemoveAt(i);
                }
            }
        }

        static void Stop(Coroutine c)
        {
            c.m_Done = true;
            s_Coroutines.Remove(c);
        }

        /// <summary>Runs the coroutine to its next yield and records what it waits for.</summary>
        static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                World.ReportException(e, c.m_Owner);
                more = false;
            }
            if (c.m_Done)
            {
                return;
            }
            if (!more)
            {
                Stop(c);
                Coroutine waiter = c.m_Waiter;
                if (waiter != null && !waiter.m_Done && waiter.m_WaitFor == c)
                {
                    Step(waiter);
                }
                return;
            }
            object yielded = c.m_Routine.Current;
            c.m_WaitFor = yielded;
            c.m_ResumeFrame = Time.frameCount + 1;
            if (yielded is WaitForSeconds)
            {
                c.m_WakeTime = Time.time + ((WaitForSeconds)yielded).m_Seconds;
            }
            else if (yielded is WaitForEndOfFrame)
            {
                c.m_ResumeFrame = EngineHost.InFrame && !s_InEndOfFrame ? Time.frameCount : Time.frameCount + 1;
            }
            else if (yielded is Coroutine)
            {
                ((Coroutine)yielded).m_Waiter = c;
            }
            else if (yielded is IEnumerator)
            {
                Coroutine child = StartCoroutine(c.m_Owner, (IEnumerator)yielded);
                child.m_Waiter = c;
                c.m_WaitFor = child;
            }
        }

        static bool IsReady(Coroutine c)
        {
            object waitFor = c.m_WaitFor;
            if (waitFor is WaitForEndOfFrame)
            {
                return false;
            }
            if (waitFor is WaitForSeconds)
            {
                return Time.frameCount >= c.m_ResumeFrame && Time.time + TimeEpsilon >= c.m_WakeTime;
            }
            if (waitFor is Coroutine)
            {
                return ((Coroutine)waitFor).m_Done;
            }
            if (waitFor is AsyncOperation)
            {
                return ((AsyncOperation)waitFor).isDone;
            }
            return Time.frameCount >= c.m_ResumeFrame;
        }

        /// <summary>Resumes the coroutines whose wait is over (all but end-of-frame waits).</summary>
        internal static void ResumeCoroutines()
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (!c.m_Done && IsReady(c))
                {
                    Step(c);
                }
            }
        }

        /// <summary>Resumes the coroutines waiting for the end of this frame.</summary>
        internal static void ResumeEndOfFrame()
        {
            s_InEndOfFrame = true;
            try
            {
                foreach (Coroutine c in s_Coroutines.ToArray())
                {
                    if (!c.m_Done && c.m_WaitFor is WaitForEndOfFrame && Time.frameCount >= c.m_ResumeFrame)
                    {
                        Step(c);
                    }
                }
            }
            finally
            {
                s_InEndOfFrame = false;
            }
        }

        //------------------------------------------------------------------------------------------------
        // Invoke

        internal static void Invoke(MonoBehaviour owner, string methodName, float time)
        {
            s_Invocations.Add(new Invocation { m_Owner = owner, m_MethodName = methodName, m_Time = Time.time + time });
        }

        internal static void CancelInvoke(MonoBehaviour owner)
        {
            s_Invocations.RemoveAll(i => ReferenceEquals(i.m_Owner, owner));
        }

        /// <summary>Calls the invocations whose time has come.</summary>
        internal static void RunInvokes()
        {
            foreach (Invocation i in s_Invocations.ToArray())
            {
                if (!s_Invocations.Contains(i) || Time.time + TimeEpsilon < i.m_Time)
                {
                    continue;
                }
                s_Invocations.Remove(i);
                MethodInfo method = World.FindMessage(i.m_Owner.GetType(), i.m_MethodName);
                if (method == null)
                {
                    Debug.LogError("Trying to Invoke method: " + i.m_Owner.GetType().Name + "." + i.m_MethodName + " couldn't be called.", i.m_Owner);
                    continue;
                }
                World.Call(i.m_Owner, method, null);
            }
        }
    }
}
