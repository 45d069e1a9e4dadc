// Part of the Unity engine stand-in: runs coroutines (yield null / a number, WaitForSeconds on scaled
// time, a nested enumerator, another Coroutine, WWW and AsyncOperation until done) and the Invoke
// timers, in the frame order Unity uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
    static class Scheduler
    {
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();

        class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
            public float Repeat;
            public bool Cancelled;
        }

        public static void Reset()
        {
            s_Coroutines.Clear();
            s_Invokes.Clear();
        }

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
            c.m_Stack.Push(routine);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        public static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in s_Coroutines)
                if (c.m_Owner == (object)owner && !c.m_Done && which(c)) c.m_Done = true;
        }

        public static void StopAll(MonoBehaviour owner) { Stop(owner, c => true); }

        /// <summary>Runs the coroutine to its next yield; false when it has ended.</summary>
        static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                if (c.m_Stack.Count == 0) { c.m_Done = true; break; }
                IEnumerator top = c.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.m_Done = true;
                    break;
                }
                if (c.m_Done) break;
                if (!more)
                {
                    c.m_Stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    c.m_Stack.Push((IEnumerator)y);
                    continue;
                }
                c.m_Wait = y;
                c.m_YieldFrame = Time.frameCount;
                WaitForSeconds w = y as WaitForSeconds;
                if (w != null) c.m_WaitUntil = Time.time + w.m_Seconds;
                break;
            }
        }

        public enum Phase { FixedUpdate, Update, EndOfFrame }

        static bool Ready(Coroutine c, Phase phase)
        {
            object y = c.m_Wait;
            if (phase != Phase.Update) return false;
            if (y is WaitForSeconds) return Time.time >= c.m_WaitUntil - 1e-4f && Time.frameCount > c.m_YieldFrame;
            if (y is Coroutine) return ((Coroutine)y).m_Done;
            if (y is WWW)
            {
                if (Time.frameCount <= c.m_YieldFrame) return false;
                ((WWW)y).Finish();
                return true;
            }
            if (y is AsyncOperation) return ((AsyncOperation)y).isDone;
            return Time.frameCount > c.m_YieldFrame;
        }

        /// <summary>Resumes every coroutine whose wait ends in this phase.</summary>
        public static void Resume(Phase phase)
        {
            int count = s_Coroutines.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine c = s_Coroutines[i];
                if (c.m_Done) continue;
                if (c.m_Owner.m_Destroyed || !c.m_Owner.gameObject.activeInHierarchy) { c.m_Done = true; continue; }
                if (Ready(c, phase)) Step(c);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        public static void Invoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, Time = Time.time + time, Repeat = repeat });
        }

        public static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (InvokeEntry e in s_Invokes)
                if (e.Owner == (object)owner && (method == null || e.Method == method)) e.Cancelled = true;
            s_Invokes.RemoveAll(e => e.Cancelled);
        }

        public static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (InvokeEntry e in s_Invokes)
                if (!e.Cancelled && e.Owner == (object)owner && (method == null || e.Method == method)) return true;
            return false;
        }

        public static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.Cancelled || e.Time > Time.time + 1e-4f) continue;
                if (e.Owner.m_Destroyed) { e.Cancelled = true; continue; }
                if (e.Repeat > 0f) e.Time += e.Repeat;
                else e.Cancelled = true;
                if (!Messages.Send(e.Owner, e.Method, null))
                    Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
            }
            s_Invokes.RemoveAll(e => e.Cancelled);
        }
    }
}
