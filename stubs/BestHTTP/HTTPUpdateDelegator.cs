// Stand-in for BestHTTP's HTTPUpdateDelegator: a hidden object that runs the requests' queued callbacks on the main thread each frame.
using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPUpdateDelegator : MonoBehaviour
    {
        static HTTPUpdateDelegator instance;
        static readonly ConcurrentQueue<Action> pending = new ConcurrentQueue<Action>();

        public static void CheckInstance()
        {
            if (instance != null) return;
            GameObject go = new GameObject("HTTP Update Delegator");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<HTTPUpdateDelegator>();
        }

        internal static void Post(Action action) { pending.Enqueue(action); }

        void Update()
        {
            while (pending.TryDequeue(out Action action)) action();
        }
    }
}
