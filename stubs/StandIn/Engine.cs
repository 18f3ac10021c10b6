// Stand-in for Unity's native engine loop: object registry, behaviour life, coroutines, invokes, time, frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    // Everything the engine keeps between frames. Host.Shutdown replaces it with a fresh one.
    internal sealed class EngineState
    {
        int m_NextId;
        public int NextId() => System.Threading.Interlocked.Increment(ref m_NextId);
        public readonly List<GameObject> gameObjects = new List<GameObject>();
        public readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        public readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
        public readonly List<Coroutine> coroutines = new List<Coroutine>();
        public readonly List<Engine.Invocation> invokes = new List<Engine.Invocation>();
        public readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        public readonly List<AsyncOperation> asyncOps = new List<AsyncOperation>();
        public float time, unscaledTime, deltaTime, unscaledDeltaTime, fixedTime, timeScale = 1f, fixedDeltaTime = 0.02f, maximumDeltaTime = 1f / 3f;
        public int frameCount;
        public bool inFixedStep;
        public bool quitRequested;
        public Assembly game;
        public string sceneForNewObjects = "Main";
        public readonly List<string> loadedScenes = new List<string> { "Main" };
        public string activeScene = "Main";
        public uint rx = 123456789, ry = 362436069, rz = 521288629, rw = 88675123;
        public readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        public List<string> resourceFolders;
        public string persistentDataPath;
        public Camera mainCamera;
        public UnityEngine.EventSystems.EventSystem eventSystem;
        public PlayerPrefs.Store prefs;
        /// <summary>
        /// Screen settings start from these fixed values, not from a real display as in Unity.
        /// </summary>
        public int screenWidth = 1920, screenHeight = 1080, refreshRate = 60, qualityLevel = -1, targetFrameRate = -1;
        public FullScreenMode fullScreenMode = FullScreenMode.FullScreenWindow;
        public CursorLockMode cursorLock;
        public bool cursorVisible = true, runInBackground;
        public string clipboard = "";
        public bool screenLoaded;
        // The input device: what is held, what went down or up this frame, and changes due in later frames.
        public readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        public readonly List<(int frames, KeyCode key, bool down)> inputQueue = new List<(int, KeyCode, bool)>();
        public Vector3 mousePosition;
        public Vector2 scrollDelta, pendingScroll;
        public readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
    }

    internal static class Engine
    {
        public static EngineState s = new EngineState();
        /// <summary>
        /// Each frame advances time by exactly this step, with no wall clock, so unscaledDeltaTime
        /// is always 1/60 and deltaTime is 1/60 times timeScale; in Unity both follow the real time
        /// between frames.
        /// </summary>
        public const float Step = 1f / 60f;

        internal sealed class Invocation
        {
            public MonoBehaviour owner; public string method; public float at, repeat; public bool cancelled;
        }

        sealed class Life
        {
            public MethodInfo awake, onEnable, start, update, lateUpdate, fixedUpdate, onDisable, onDestroy, onApplicationQuit;
        }
        static readonly Dictionary<Type, Life> lives = new Dictionary<Type, Life>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        // Methods found by name as Unity does: any visibility, declared on the type or a base class; most derived first.
        static MethodInfo[] Methods(Type type, string name)
        {
            lock (methods)
            {
                if (methods.TryGetValue((type, name), out var r)) return r;
                var l = new List<MethodInfo>();
                for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !l.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition() || x.GetParameters().Length == m.GetParameters().Length))
                            l.Add(m);
                return methods[(type, name)] = l.ToArray();
            }
        }
        static MethodInfo NoArg(Type t, string name) { foreach (var m in Methods(t, name)) if (m.GetParameters().Length == 0) return m; return null; }
        static Life LifeOf(Type t)
        {
            lock (lives)
            {
                if (lives.TryGetValue(t, out var l)) return l;
                return lives[t] = new Life
                {
                    awake = NoArg(t, "Awake"), onEnable = NoArg(t, "OnEnable"), start = NoArg(t, "Start"), update = NoArg(t, "Update"),
                    lateUpdate = NoArg(t, "LateUpdate"), fixedUpdate = NoArg(t, "FixedUpdate"), onDisable = NoArg(t, "OnDisable"),
                    onDestroy = NoArg(t, "OnDestroy"), onApplicationQuit = NoArg(t, "OnApplicationQuit"),
                };
            }
        }

        static object Call(object target, MethodInfo m, object[] args = null)
        {
            if (m == null) return null;
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }
        static void Call(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        public static void CallByName(object target, string name) => Call(target, NoArg(target.GetType(), name));
        public static object CallMethod(object target, string name, object arg, out bool found)
        {
            foreach (var m in Methods(target.GetType(), name))
            {
                int n = m.GetParameters().Length;
                if (n == 0) { found = true; return Call(target, m); }
                if (n == 1) { found = true; return Call(target, m, new[] { arg }); }
            }
            found = false;
            return null;
        }
        public static bool SendMessage(GameObject go, string name, object arg)
        {
            bool any = false;
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed)
                {
                    CallMethod(mb, name, arg, out bool f);
                    any |= f;
                }
            return any;
        }

        public static Type FindType(string name)
        {
            if (s.types.TryGetValue(name, out var known)) return known;
            return s.types[name] = Lookup(name);
        }
        static Type Lookup(string name)
        {
            Type hit = null;
            if (s.game != null) hit = Search(s.game, name);
            hit ??= Search(typeof(Engine).Assembly, name);
            if (hit == null)
                foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                    if ((hit = Search(a, name)) != null) break;
            return hit;
        }
        static Type Search(Assembly a, string name)
        {
            var t = a.GetType(name);
            if (t != null) return t;
            Type[] types;
            try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
            foreach (var x in types) if (x != null && x.Name == name) return x;
            return null;
        }

        public static void Register(GameObject go)
        {
            if (go.m_Registered || go.m_IsAsset) return;
            go.m_Registered = true;
            s.gameObjects.Add(go);
        }
        public static void Adopt(GameObject go, GameObject parent)
        {
            go.m_IsAsset = parent.m_IsAsset;
            go.m_Scene = parent.m_Scene;
            Register(go);
        }
        public static List<GameObject> Subtree(GameObject root, bool includeInactive)
        {
            var l = new List<GameObject>();
            void Walk(Transform t)
            {
                if (!includeInactive && !t.m_GameObject.m_ActiveSelf) return;
                l.Add(t.m_GameObject);
                foreach (var c in t.m_Children) Walk(c);
            }
            Walk(root.m_Transform);
            return l;
        }
        public static List<Component> Collect(GameObject root, Type type, bool children, bool includeInactive, bool all)
        {
            var l = new List<Component>();
            if (!children)
            {
                foreach (var c in root.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) l.Add(c);
                return l;
            }
            if (!includeInactive && !root.ActiveChain()) return l;
            foreach (var go in Subtree(root, includeInactive))
                foreach (var c in go.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) { l.Add(c); if (!all) return l; }
            return l;
        }
        public static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                foreach (var so in s.scriptables.ToArray()) if (!so.m_Destroyed && type.IsInstanceOfType(so)) yield return so;
                yield break;
            }
            foreach (var go in s.gameObjects.ToArray())
            {
                if (go.m_Destroyed || go.m_IsAsset || (!includeInactive && !go.activeInHierarchy)) continue;
                if (type == typeof(GameObject) || type == typeof(Object)) { yield return go; continue; }
                foreach (var c in go.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
        public static int RootIndex(Transform t)
        {
            int i = 0;
            foreach (var go in s.gameObjects)
            {
                if (go.m_Destroyed || go.m_Transform.m_Parent != null) continue;
                if (go.m_Transform == t) return i;
                i++;
            }
            return 0;
        }

        // Life of behaviours.
        public static void Propagate(GameObject go, bool active)
        {
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed)
                {
                    if (active) { if (go.activeInHierarchy) Activate(mb); }
                    else Deactivate(mb);
                }
            foreach (var child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf) Propagate(child.m_GameObject, active);
        }
        public static void Activate(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, LifeOf(mb.GetType()).awake);
            }
            if (mb.m_Enabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Enable(mb);
        }
        public static void Enable(MonoBehaviour mb)
        {
            if (mb.m_EnabledCalled) return;
            mb.m_EnabledCalled = true;
            Call(mb, LifeOf(mb.GetType()).onEnable);
        }
        public static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_EnabledCalled) return;
            mb.m_EnabledCalled = false;
            Call(mb, LifeOf(mb.GetType()).onDisable);
        }
        static void Deactivate(MonoBehaviour mb)
        {
            Disable(mb);
            foreach (var c in s.coroutines) if (c.m_Owner == mb) c.m_Done = true;
        }

        public static void DestroyNow(Object o)
        {
            if ((object)o == null || o.m_Destroyed) return;
            switch (o)
            {
                case GameObject go:
                    if (go.activeInHierarchy) Propagate(go, false);
                    DestroyTree(go);
                    go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
                    go.m_Transform.m_Parent = null;
                    break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    c.m_GameObject?.m_Components.Remove(c);
                    break;
                case ScriptableObject so:
                    CallByName(so, "OnDisable");
                    CallByName(so, "OnDestroy");
                    so.m_Destroyed = true;
                    break;
                default:
                    o.m_Destroyed = true;
                    break;
            }
        }
        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
            foreach (var child in go.m_Transform.m_Children.ToArray()) DestroyTree(child.m_GameObject);
            go.m_Transform.m_Destroyed = true;
            go.m_Destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour mb)
            {
                Deactivate(mb);
                if (mb.m_Awoken) Call(mb, LifeOf(mb.GetType()).onDestroy);
                foreach (var i in s.invokes) if (i.owner == mb) i.cancelled = true;
            }
            c.m_Destroyed = true;
        }

        // Coroutines.
        public static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner, m_Root = routine, m_Method = method };
            c.m_Stack.Push(routine);
            s.coroutines.Add(c);
            Advance(c);
            return c;
        }
        static void Advance(Coroutine c)
        {
            c.m_LastFrame = s.frameCount;
            c.m_Wait = null;
            while (!c.m_Done)
            {
                var top = c.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.m_Done = true; return; }
                if (c.m_Done) return;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) c.m_Done = true;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator inner) { c.m_Stack.Push(inner); continue; }
                if (y is WaitForSeconds w) c.m_ResumeAt = s.time + w.m_Seconds;
                c.m_Wait = y;
                return;
            }
        }
        static bool Ready(Coroutine c)
        {
            switch (c.m_Wait)
            {
                case null: return true;
                case WaitForSeconds _: return s.time >= c.m_ResumeAt;
                case Coroutine other: return other.m_Done;
                case AsyncOperation op: return op.isDone;
                case WaitForEndOfFrame _: return false;
                // Any other yield instruction, WaitForFixedUpdate included, resumes at the next
                // frame's coroutine pass after Update; in Unity, WaitForFixedUpdate resumes right
                // after the next FixedUpdate.
                default: return true;
            }
        }
        static void RunCoroutines(bool endOfFrame)
        {
            var list = s.coroutines.ToArray();
            foreach (var c in list)
            {
                if (c.m_Done) continue;
                if (endOfFrame) { if (c.m_Wait is WaitForEndOfFrame) Advance(c); }
                else if (c.m_LastFrame < s.frameCount && Ready(c)) Advance(c);
            }
        }

        // One frame, in Unity's order.
        // The input given since the last frame takes effect now; a tap's release comes a frame later.
        static void ApplyInput()
        {
            s.keysDown.Clear();
            s.keysUp.Clear();
            s.scrollDelta = s.pendingScroll;
            s.pendingScroll = Vector2.zero;
            var later = new List<(int, KeyCode, bool)>();
            foreach (var (frames, key, down) in s.inputQueue)
            {
                if (frames > 0) { later.Add((frames - 1, key, down)); continue; }
                if (down && s.keysHeld.Add(key)) s.keysDown.Add(key);
                if (!down && s.keysHeld.Remove(key)) s.keysUp.Add(key);
            }
            s.inputQueue.Clear();
            s.inputQueue.AddRange(later);
        }

        public static void Frame()
        {
            s.frameCount++;
            ApplyInput();
            s.unscaledDeltaTime = Step;
            s.unscaledTime += Step;
            s.deltaTime = Step * s.timeScale;
            s.time += s.deltaTime;

            var fixedStep = s.fixedDeltaTime;
            if (fixedStep > 0f && s.timeScale > 0f)
                while (s.fixedTime + fixedStep <= s.time)
                {
                    s.fixedTime += fixedStep;
                    s.inFixedStep = true;
                    for (int i = 0; i < s.behaviours.Count; i++)
                    {
                        var mb = s.behaviours[i];
                        if (mb.m_Started && mb.isActiveAndEnabled) Call(mb, LifeOf(mb.GetType()).fixedUpdate);
                    }
                    s.inFixedStep = false;
                }

            // A new behaviour gets Start only after this frame's FixedUpdate pass, which skips it
            // as not yet started, so its first FixedUpdate comes a frame later; Unity calls Start
            // before a behaviour's first FixedUpdate.
            for (int i = 0; i < s.behaviours.Count; i++)
            {
                var mb = s.behaviours[i];
                if (mb.m_Started || !mb.m_Awoken || !mb.isActiveAndEnabled) continue;
                mb.m_Started = true;
                if (Call(mb, LifeOf(mb.GetType()).start) is IEnumerator e) StartCoroutine(mb, e, "Start");
            }
            int count = s.behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                var mb = s.behaviours[i];
                if (!mb.m_Started || !mb.isActiveAndEnabled) continue;
                if (mb.m_Update == null) { var m = LifeOf(mb.GetType()).update; if (m == null) continue; mb.m_Update = Bind(m, mb); }
                Call(mb.m_Update);
            }
            foreach (var inv in s.invokes.ToArray())
            {
                if (inv.cancelled || inv.at > s.time) continue;
                if (inv.owner.m_Destroyed) { inv.cancelled = true; continue; }
                if (inv.repeat > 0f) inv.at += inv.repeat; else inv.cancelled = true;
                CallMethod(inv.owner, inv.method, null, out _);
            }
            s.invokes.RemoveAll(i => i.cancelled);
            foreach (var op in s.asyncOps.ToArray()) if (op.isDone) s.asyncOps.Remove(op);
            RunCoroutines(false);
            for (int i = 0; i < count; i++)
            {
                var mb = s.behaviours[i];
                if (!mb.m_Started || !mb.isActiveAndEnabled) continue;
                if (mb.m_LateUpdate == null) { var m = LifeOf(mb.GetType()).lateUpdate; if (m == null) continue; mb.m_LateUpdate = Bind(m, mb); }
                Call(mb.m_LateUpdate);
            }
            RunCoroutines(true);
            s.coroutines.RemoveAll(c => c.m_Done);

            if (s.pendingDestroy.Count > 0)
            {
                var due = s.pendingDestroy.FindAll(p => p.at <= s.time);
                s.pendingDestroy.RemoveAll(p => p.at <= s.time);
                foreach (var p in due) DestroyNow(p.obj);
            }
            s.behaviours.RemoveAll(b => b.m_Destroyed);
            s.gameObjects.RemoveAll(g => g.m_Destroyed);
        }

        static Action Bind(MethodInfo m, MonoBehaviour mb)
            => m.ReturnType == typeof(void) ? (Action)m.CreateDelegate(typeof(Action), mb) : () => m.Invoke(mb, null);

        public static void CallQuit()
        {
            foreach (var mb in s.behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Awoken) Call(mb, LifeOf(mb.GetType()).onApplicationQuit);
        }
    }
}
