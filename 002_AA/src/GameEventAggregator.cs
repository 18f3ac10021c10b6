using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

/// <summary>
/// Named events between parts that don't know each other. A listener is keyed by its owner and
/// the event name, so StopListening(owner, name) removes exactly it. Emit calls each listener of
/// the name with the arguments its callback takes (a callback without parameters takes none).
/// </summary>
public static class GameEventAggregator
{
    private class Listener
    {
        public object owner;
        public Delegate callback;
    }

    private static readonly Dictionary<string, List<Listener>> listeners = new Dictionary<string, List<Listener>>();

    public static void Listen(object owner, string name, Action callback)
    {
        Add(owner, name, callback);
    }

    public static void Listen<T>(object owner, string name, Action<T> callback)
    {
        Add(owner, name, callback);
    }

    public static void Listen<T1, T2>(object owner, string name, Action<T1, T2> callback)
    {
        Add(owner, name, callback);
    }

    public static void StopListening(object owner, string name)
    {
        if (listeners.TryGetValue(name, out List<Listener> list))
        {
            list.RemoveAll(l => l.owner == owner);
        }
    }

    public static void Emit(string name)
    {
        Raise(name);
    }

    public static void Emit<T>(string name, T arg)
    {
        Raise(name, arg);
    }

    public static void Emit<T1, T2>(string name, T1 arg1, T2 arg2)
    {
        Raise(name, arg1, arg2);
    }

    private static void Add(object owner, string name, Delegate callback)
    {
        if (!listeners.TryGetValue(name, out List<Listener> list))
        {
            list = new List<Listener>();
            listeners[name] = list;
        }
        list.Add(new Listener { owner = owner, callback = callback });
    }

    private static void Raise(string name, params object[] args)
    {
        if (!listeners.TryGetValue(name, out List<Listener> list)) return;

        // A copy, so callbacks may listen or stop listening while the event runs.
        foreach (Listener listener in list.ToArray())
        {
            // A destroyed object (a render taken down mid-listen) hears nothing more.
            if (listener.owner is UnityEngine.Object ownerObject && ownerObject == null)
            {
                list.Remove(listener);
                continue;
            }
            int count = listener.callback.Method.GetParameters().Length;
            object[] callArgs = new object[count];
            Array.Copy(args, callArgs, Math.Min(count, args.Length));
            try
            {
                listener.callback.DynamicInvoke(callArgs);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
