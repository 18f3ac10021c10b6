// Stand-in for Steamworks.NET's SteamAPI, Callback<T> and CallResult<T>: results of calls and broadcast callbacks are queued and delivered by SteamAPI.RunCallbacks, as Steam does.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        static bool initialized;
        static ulong nextCall = 1;
        static readonly List<(object data, SteamAPICall_t call)> queue = new List<(object, SteamAPICall_t)>();
        internal static readonly List<ISteamCallback> callbacks = new List<ISteamCallback>();
        internal static readonly Dictionary<SteamAPICall_t, ISteamCallback> callResults = new Dictionary<SteamAPICall_t, ISteamCallback>();

        /// <summary>The local host is always there, with one signed-in user.</summary>
        public static bool Init()
        {
            initialized = true;
            return true;
        }

        public static void Shutdown()
        {
            initialized = false;
            queue.Clear();
            callResults.Clear();
        }

        public static bool IsSteamRunning() { return initialized; }

        public static bool RestartAppIfNecessary(AppId_t unOwnAppID) { return false; }

        public static void RunCallbacks()
        {
            SteamUGC.RunPendingDownloads();
            SteamUGC.RunSubmissions();
            var batch = queue.ToArray();
            queue.Clear();
            foreach ((object data, SteamAPICall_t call) in batch)
            {
                if (call != SteamAPICall_t.Invalid)
                {
                    if (callResults.Remove(call, out ISteamCallback result)) result.Run(data);
                    continue;
                }
                foreach (ISteamCallback cb in callbacks.ToArray())
                {
                    if (cb.DataType == data.GetType()) cb.Run(data);
                }
            }
        }

        internal static SteamAPICall_t PostCallResult(object data)
        {
            return PostCallResult(data, NewCall());
        }

        /// <summary>A call whose result is posted later.</summary>
        internal static SteamAPICall_t NewCall() { return new SteamAPICall_t(nextCall++); }

        internal static SteamAPICall_t PostCallResult(object data, SteamAPICall_t call)
        {
            queue.Add((data, call));
            return call;
        }

        internal static void PostCallback(object data) { queue.Add((data, SteamAPICall_t.Invalid)); }
    }

    internal interface ISteamCallback
    {
        Type DataType { get; }
        void Run(object data);
    }

    public sealed class Callback<T> : ISteamCallback, IDisposable where T : struct
    {
        public delegate void DispatchDelegate(T param);
        DispatchDelegate m_Func;

        public static Callback<T> Create(DispatchDelegate func) { return new Callback<T>(func); }

        public Callback(DispatchDelegate func, bool bGameServer = false) { Register(func); }

        public void Register(DispatchDelegate func)
        {
            m_Func = func;
            if (!SteamAPI.callbacks.Contains(this)) SteamAPI.callbacks.Add(this);
        }

        public void Unregister() { SteamAPI.callbacks.Remove(this); }

        public void Dispose() { Unregister(); }

        Type ISteamCallback.DataType => typeof(T);

        void ISteamCallback.Run(object data) { m_Func?.Invoke((T)data); }
    }

    public sealed class CallResult<T> : ISteamCallback, IDisposable where T : struct
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);
        APIDispatchDelegate m_Func;
        SteamAPICall_t m_hAPICall = SteamAPICall_t.Invalid;

        public static CallResult<T> Create(APIDispatchDelegate func = null) { return new CallResult<T>(func); }

        public CallResult(APIDispatchDelegate func = null) { m_Func = func; }

        public SteamAPICall_t Handle => m_hAPICall;

        /// <summary>Waits for that call's result; a call result fires once.</summary>
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null) m_Func = func;
            Cancel();
            m_hAPICall = hAPICall;
            if (hAPICall != SteamAPICall_t.Invalid) SteamAPI.callResults[hAPICall] = this;
        }

        public bool IsActive() { return m_hAPICall != SteamAPICall_t.Invalid; }

        public void Cancel()
        {
            if (IsActive() && SteamAPI.callResults.TryGetValue(m_hAPICall, out ISteamCallback cb) && cb == this) SteamAPI.callResults.Remove(m_hAPICall);
            m_hAPICall = SteamAPICall_t.Invalid;
        }

        public void Dispose() { Cancel(); }

        Type ISteamCallback.DataType => typeof(T);

        void ISteamCallback.Run(object data)
        {
            m_hAPICall = SteamAPICall_t.Invalid;
            m_Func?.Invoke((T)data, false);
        }
    }
}
