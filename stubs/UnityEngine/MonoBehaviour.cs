// Stand-in for UnityEngine.MonoBehaviour, coroutines and yield instructions: run by StandIn.Engine each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken, m_Started, m_EnabledCalled;
        [NonSerialized] internal Action m_Update, m_LateUpdate;
        public bool useGUILayout { get; set; } = true;
        public bool runInEditMode { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var r = Engine.CallMethod(this, methodName, value, out bool found) as IEnumerator;
            if (!found || r == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Engine.StartCoroutine(this, r, methodName);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_Done = true; }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in Engine.s.coroutines) if (c.m_Owner == this && c.m_Root == routine) c.m_Done = true;
        }
        public void StopCoroutine(string methodName)
        {
            foreach (var c in Engine.s.coroutines) if (c.m_Owner == this && c.m_Method == methodName) c.m_Done = true;
        }
        public void StopAllCoroutines()
        {
            foreach (var c in Engine.s.coroutines) if (c.m_Owner == this) c.m_Done = true;
        }

        public void Invoke(string methodName, float time) => Engine.s.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Engine.s.time + time, repeat = -1 });
        /// <summary>
        /// There is no check on repeatRate here, so a zero or negative rate is taken as given,
        /// while Unity throws when the rate is not above a tiny positive bound.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.s.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Engine.s.time + time, repeat = repeatRate });
        public void CancelInvoke() { foreach (var i in Engine.s.invokes) if (i.owner == this) i.cancelled = true; }
        public void CancelInvoke(string methodName) { foreach (var i in Engine.s.invokes) if (i.owner == this && i.method == methodName) i.cancelled = true; }
        public bool IsInvoking() { foreach (var i in Engine.s.invokes) if (i.owner == this && !i.cancelled) return true; return false; }
        public bool IsInvoking(string methodName) { foreach (var i in Engine.s.invokes) if (i.owner == this && !i.cancelled && i.method == methodName) return true; return false; }

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_Method;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal float m_ResumeAt;
        internal int m_LastFrame = -1;
        internal bool m_Done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_Until = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0f) m_Until = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_Until;
                if (!wait) m_Until = -1f;
                return wait;
            }
        }
        public override void Reset() { m_Until = -1f; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int m_DoneFrame;
        internal Action m_OnDone;
        bool m_Fired;
        public bool isDone { get { bool d = Time.frameCount >= m_DoneFrame; if (d) Fire(); return d; } }
        /// <summary>
        /// Jumps from 0 to 1 with nothing between, and allowSceneActivation is stored but never
        /// read here, whereas Unity holds a scene load at 0.9 and not done while it is false.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        /// <summary>
        /// A plain event: a handler added after the operation has finished is never called, whereas
        /// Unity calls it at once when it is added to a done operation.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Fire()
        {
            if (m_Fired) return;
            m_Fired = true;
            m_OnDone?.Invoke();
            completed?.Invoke(this);
        }
    }
}
