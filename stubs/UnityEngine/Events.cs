// Stand-in for UnityEngine.Events: UnityEvent and UnityAction, runtime listeners invoked in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Keeps runtime listeners in a list and calls them in the order they were added, from a copy,
    /// so listeners added or removed during Invoke apply only to the next call.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);
    public enum PersistentListenerMode { EventDefined, Void, Object, Int, Float, String, Bool }
    public enum UnityEventCallState { Off, EditorAndRuntime, RuntimeOnly }

    // Runtime listeners only (they are not serialized, so an instantiated copy starts with none, as in Unity).
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> m_Calls = new List<Delegate>();
        internal List<Delegate> Calls => m_Calls ??= new List<Delegate>();
        protected void Add(Delegate d) { if (d != null) Calls.Add(d); }
        protected void Remove(Delegate d) { int i = Calls.LastIndexOf(d); if (i >= 0) Calls.RemoveAt(i); }
        public void RemoveAllListeners() => Calls.Clear();
        /// <summary>
        /// This stub holds no persistent listeners, so the count is always 0 and these four calls
        /// return or change nothing, unlike Unity, where listeners set up in the Inspector are
        /// counted and reported here.
        /// </summary>
        public int GetPersistentEventCount() => 0;
        public string GetPersistentMethodName(int index) => "";
        public Object GetPersistentTarget(int index) => null;
        public void SetPersistentListenerState(int index, UnityEventCallState state) { }
        protected void Fire(Action<Delegate> call) { foreach (var d in Calls.ToArray()) call(d); }
        public override string ToString() => base.ToString() + " " + GetType().FullName;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() => Fire(d => ((UnityAction)d)());
    }
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) => Fire(d => ((UnityAction<T0>)d)(arg0));
    }
    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1) => Fire(d => ((UnityAction<T0, T1>)d)(arg0, arg1));
    }
    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) => Fire(d => ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2));
    }
}
