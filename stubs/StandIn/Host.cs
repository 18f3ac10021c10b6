// Stand-in for Unity's player host: boots the game's scripts, runs frames, shuts down.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
    public static class Host
    {
        // As in Unity, the load-time methods run once per process, not once per Boot.
        static readonly HashSet<Assembly> initialised = new HashSet<Assembly>();

        // Calls the [RuntimeInitializeOnLoadMethod]s (earliest load type first, BeforeSceneLoad before AfterSceneLoad),
        // then puts the start type on a new GameObject, as the first scene would.
        public static void Boot(Assembly game, string startType = "CoreManager")
        {
            Engine.s.game = game;
            Type[] types;
            try { types = game.GetTypes(); } catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
            var inits = new List<(int order, int index, MethodInfo m)>();
            foreach (var t in types)
                foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                    if (a == null || m.GetParameters().Length != 0 || m.ContainsGenericParameters) continue;
                    int order = a.loadType switch
                    {
                        RuntimeInitializeLoadType.SubsystemRegistration => 0, RuntimeInitializeLoadType.AfterAssembliesLoaded => 1,
                        RuntimeInitializeLoadType.BeforeSplashScreen => 2, RuntimeInitializeLoadType.BeforeSceneLoad => 3, _ => 4,
                    };
                    inits.Add((order, inits.Count, m));
                }
            inits.Sort((a, b) => a.order != b.order ? a.order.CompareTo(b.order) : a.index.CompareTo(b.index));
            if (!initialised.Add(game)) inits.Clear();
            foreach (var (_, _, m) in inits)
            {
                try { m.Invoke(null, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
            var start = Array.Find(types, t => t.Name == startType && typeof(Component).IsAssignableFrom(t))
                        ?? throw new InvalidOperationException("Start type '" + startType + "' not found in " + game.GetName().Name);
            // The first scene always holds an EventSystem.
            new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>().gameObject.AddComponent<UnityEngine.EventSystems.StandaloneInputModule>();
            new GameObject(startType).AddComponent(start);
        }

        // The input device, as a user's keys and mouse: each change is seen by Input from the next frame on.
        public static void PressKey(KeyCode key) => Engine.s.inputQueue.Add((0, key, true));
        public static void ReleaseKey(KeyCode key) => Engine.s.inputQueue.Add((0, key, false));
        public static void TapKey(KeyCode key) { PressKey(key); Engine.s.inputQueue.Add((1, key, false)); }
        public static void MoveMouse(Vector3 screenPosition) => Engine.s.mousePosition = screenPosition;
        public static void PressMouse(int button) => PressKey(KeyCode.Mouse0 + button);
        public static void ReleaseMouse(int button) => ReleaseKey(KeyCode.Mouse0 + button);
        public static void Click(int button) => TapKey(KeyCode.Mouse0 + button);
        public static void Scroll(Vector2 delta) => Engine.s.pendingScroll += delta;

        public static void Frame() => Engine.Frame();
        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }

        // Runs frames until Application.Quit() (or maxFrames, if >= 0); returns the number of frames run.
        public static int RunUntilQuit(int maxFrames = -1)
        {
            int n = 0;
            while (!Engine.s.quitRequested && (maxFrames < 0 || n < maxFrames)) { Engine.Frame(); n++; }
            return n;
        }
        public static bool quitRequested => Engine.s.quitRequested;

        // Quits as Unity does (OnApplicationQuit, quitting, then every object destroyed), saves PlayerPrefs,
        // and starts a fresh engine state so Boot can run again in this process.
        public static void Shutdown()
        {
            try
            {
                Engine.CallQuit();
                Application.RaiseQuitting();
                foreach (var go in Engine.s.gameObjects.ToArray())
                    if (!go.m_Destroyed && go.m_Transform.m_Parent == null) Engine.DestroyNow(go);
                foreach (var so in Engine.s.scriptables.ToArray()) Engine.DestroyNow(so);
                PlayerPrefs.Save();
            }
            finally
            {
                Engine.s = new EngineState();
                Application.ResetEvents();
                UnityEngine.SceneManagement.SceneManager.ResetEvents();
            }
        }
    }
}
