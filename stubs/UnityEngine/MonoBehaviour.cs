// Stand-in for Unity's MonoBehaviour, written from the game's calls: coroutines by enumerator and by
// method name, Invoke/InvokeRepeating/CancelInvoke/IsInvoking. The engine loop (StandIn.Engine) calls
// the messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy...) by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using StandIn;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_StartQueued;
        internal bool m_EnableDelivered;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Scheduler.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = Messages.Find(GetType(), methodName);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            if (!m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            object[] args = method.GetParameters().Length == 1 ? new object[] { value } : new object[0];
            IEnumerator routine;
            try { routine = (IEnumerator)method.Invoke(this, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
            return Scheduler.Start(this, routine, methodName);
        }

        public void StopCoroutine(string methodName) { Scheduler.Stop(this, c => c.m_MethodName == methodName); }

        public void StopCoroutine(IEnumerator routine) { Scheduler.Stop(this, c => c.m_Root == routine); }

        public void StopCoroutine(Coroutine routine) { Scheduler.Stop(this, c => c == routine); }

        public void StopAllCoroutines() { Scheduler.Stop(this, c => true); }

        public void Invoke(string methodName, float time) { Scheduler.Invoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { Scheduler.Invoke(this, methodName, time, repeatRate); }

        public void CancelInvoke() { Scheduler.CancelInvoke(this, null); }

        public void CancelInvoke(string methodName) { Scheduler.CancelInvoke(this, methodName); }

        public bool IsInvoking() { return Scheduler.IsInvoking(this, null); }

        public bool IsInvoking(string methodName) { return Scheduler.IsInvoking(this, methodName); }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal float m_WaitUntil;
        internal int m_YieldFrame;
        internal bool m_Done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;

        public bool isDone { get { return m_IsDone; } }
        /// <summary>
        /// Only 0 before the operation is done and 1 after; Unity reports values in between while
        /// it loads.
        /// </summary>
        public float progress { get { return m_IsDone ? 1f : 0f; } }
    }
}
