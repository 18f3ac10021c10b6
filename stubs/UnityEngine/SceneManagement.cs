// Stand-in for UnityEngine.SceneManagement: no scene files exist, so a scene is a named group of root objects.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    public enum UnloadSceneOptions { None, UnloadAllEmbeddedSceneObjects }

    public struct Scene : IEquatable<Scene>
    {
        internal string m_Name;
        public string name => m_Name;
        public string path => "Assets/Scenes/" + m_Name + ".unity";
        public bool IsValid() => m_Name != null && Engine.s.loadedScenes.Contains(m_Name);
        public bool isLoaded => IsValid();
        /// <summary>
        /// This is always -1 here, whereas Unity gives a scene's index in Build Settings and keeps
        /// -1 for scenes that are not listed there.
        /// </summary>
        public int buildIndex => -1;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects()
        {
            var l = new List<GameObject>();
            foreach (var go in Engine.s.gameObjects)
                if (!go.m_Destroyed && !go.m_IsAsset && go.m_Transform.m_Parent == null && go.m_Scene == m_Name) l.Add(go);
            return l.ToArray();
        }
        public bool Equals(Scene o) => m_Name == o.m_Name;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => m_Name?.GetHashCode() ?? 0;
        public static bool operator ==(Scene a, Scene b) => a.m_Name == b.m_Name;
        public static bool operator !=(Scene a, Scene b) => a.m_Name != b.m_Name;
    }

    public static class SceneManager
    {
        // Scene contents are built by the game: objects made during sceneLoaded belong to that scene.
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;
        internal static void ResetEvents() { sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null; }

        public static int sceneCount => Engine.s.loadedScenes.Count;
        /// <summary>
        /// This counts the loaded scenes, unlike Unity, which counts the scenes listed in Build
        /// Settings.
        /// </summary>
        public static int sceneCountInBuildSettings => Engine.s.loadedScenes.Count;
        public static Scene GetActiveScene() => new Scene { m_Name = Engine.s.activeScene };
        public static Scene GetSceneAt(int i) => new Scene { m_Name = Engine.s.loadedScenes[i] };
        public static Scene GetSceneByName(string name) => new Scene { m_Name = Engine.s.loadedScenes.Contains(name) ? name : null };
        public static bool SetActiveScene(Scene s)
        {
            if (!s.IsValid()) return false;
            var old = GetActiveScene();
            Engine.s.activeScene = s.name;
            Engine.s.sceneForNewObjects = s.name;
            activeSceneChanged?.Invoke(old, s);
            return true;
        }
        /// <summary>
        /// The load runs at once, inside this call, whereas Unity finishes a LoadScene call on the
        /// next frame.
        /// </summary>
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) => Load(name, mode);
        /// <summary>
        /// The index only becomes the name "Scene" plus the number, for example 2 gives "Scene2",
        /// rather than Unity's lookup in Build Settings.
        /// </summary>
        public static void LoadScene(int index, LoadSceneMode mode = LoadSceneMode.Single) => Load("Scene" + index, mode);
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation { m_DoneFrame = Time.frameCount + 1 };
            op.m_OnDone = () => Load(name, mode);
            Engine.s.asyncOps.Add(op);
            return op;
        }
        public static AsyncOperation LoadSceneAsync(int index, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync("Scene" + index, mode);
        public static AsyncOperation UnloadSceneAsync(string name)
        {
            var op = new AsyncOperation { m_DoneFrame = Time.frameCount + 1 };
            op.m_OnDone = () => Unload(name);
            Engine.s.asyncOps.Add(op);
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(Scene scene) => UnloadSceneAsync(scene.name);
        public static Scene CreateScene(string name)
        {
            if (!Engine.s.loadedScenes.Contains(name)) Engine.s.loadedScenes.Add(name);
            return new Scene { m_Name = name };
        }
        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            foreach (var g in Engine.Subtree(go, true)) g.m_Scene = scene.name;
        }

        static void Load(string name, LoadSceneMode mode)
        {
            var e = Engine.s;
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in e.loadedScenes.ToArray()) DestroyRoots(s, true);
                e.loadedScenes.Clear();
                e.activeScene = name;
            }
            if (!e.loadedScenes.Contains(name)) e.loadedScenes.Add(name);
            var prev = e.sceneForNewObjects;
            e.sceneForNewObjects = name;
            try { sceneLoaded?.Invoke(new Scene { m_Name = name }, mode); }
            catch (Exception ex) { Debug.LogException(ex); }
            finally { e.sceneForNewObjects = mode == LoadSceneMode.Single ? name : prev; }
        }
        static void Unload(string name)
        {
            // The last loaded scene can be removed here too, whereas Unity refuses to unload the
            // only loaded scene.
            if (!Engine.s.loadedScenes.Remove(name)) return;
            DestroyRoots(name, false);
            if (Engine.s.activeScene == name && Engine.s.loadedScenes.Count > 0) { Engine.s.activeScene = Engine.s.loadedScenes[0]; Engine.s.sceneForNewObjects = Engine.s.activeScene; }
            sceneUnloaded?.Invoke(new Scene { m_Name = name });
        }
        static void DestroyRoots(string scene, bool keepPersistent)
        {
            foreach (var go in Engine.s.gameObjects.ToArray())
                if (!go.m_Destroyed && !go.m_IsAsset && go.m_Transform.m_Parent == null && go.m_Scene == scene && !(keepPersistent && go.m_DontDestroy))
                    Engine.DestroyNow(go);
        }
    }
}
