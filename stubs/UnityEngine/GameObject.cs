// Stand-in for UnityEngine.GameObject: components, active state (driving the behaviour life), tags, find.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's GameObject: each one starts with its transform as its first component and,
    /// unless it is an asset, is registered with Engine. SetActive and AddComponent pass behaviours
    /// to Engine when the active-in-hierarchy state changes. The component lookups and the Find
    /// methods skip destroyed objects.
    /// </summary>
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal RectTransform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        internal bool m_DontDestroy;
        internal string m_Scene;
        internal bool m_Registered;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            m_Name = name;
            m_IsAsset = asset;
            // Every object gets a RectTransform here, even outside UI, while Unity gives plain
            // objects a Transform, so a check for RectTransform is true for all objects in this
            // stub.
            m_Transform = new RectTransform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (!asset) { m_Scene = Engine.s.sceneForNewObjects; Engine.Register(this); }
        }

        public GameObject gameObject => this;
        public Transform transform => m_Transform;
        /// <summary>
        /// Any string is accepted here, unlike Unity, which throws when the tag is not defined in
        /// the project's tag list. CompareTag then just compares strings.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public SceneManagement.Scene scene => SceneManagement.SceneManager.GetSceneByName(m_Scene ?? "");
        public bool activeSelf => m_ActiveSelf;
        // Prefab assets (placeholders) are never active in the scene, as in Unity.
        public bool activeInHierarchy => !m_IsAsset && !m_Destroyed && ActiveChain();
        internal bool ActiveChain()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
                if (!t.m_GameObject.m_ActiveSelf) return false;
            return true;
        }
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (was != now) Engine.Propagate(this, now);
        }
        [Obsolete] public bool active { get => activeSelf; set => SetActive(value); }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return m_Transform;
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: cannot add " + type.Name);
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && !req.IsAbstract && GetComponent(req) == null) AddComponent(req);
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(type) != null) return null;
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Engine.s.behaviours.Add(mb);
                if (activeInHierarchy) Engine.Activate(mb);
            }
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (var c in m_Components) if (!c.m_Destroyed && c.GetType().Name == type) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() { var l = new List<T>(); GetComponents(l); return l.ToArray(); }
        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (var c in m_Components) if (!c.m_Destroyed && c is T t) results.Add(t);
        }
        public Component[] GetComponents(Type type) => Engine.Collect(this, type, false, false, true).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var l = Engine.Collect(this, type, true, includeInactive, false);
            return l.Count > 0 ? l[0] : null;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var l = new List<T>();
            foreach (var c in Engine.Collect(this, typeof(T), true, includeInactive, true)) l.Add((T)(object)c);
            return l.ToArray();
        }
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            foreach (var c in Engine.Collect(this, typeof(T), true, includeInactive, true)) results.Add((T)(object)c);
        }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Engine.Collect(this, type, true, includeInactive, true).ToArray();

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                var go = t.m_GameObject;
                if (!includeInactive && !go.ActiveChain()) continue;
                var c = go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
                if (includeInactive || t.m_GameObject.ActiveChain())
                    foreach (var c in t.m_GameObject.m_Components) if (!c.m_Destroyed && c is T x) l.Add(x);
            return l.ToArray();
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Engine.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            foreach (var go in Engine.Subtree(this, false)) any |= Engine.SendMessage(go, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            for (Transform t = m_Transform; t != null; t = t.m_Parent) any |= Engine.SendMessage(t.m_GameObject, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            bool path = name.Contains("/");
            foreach (var go in Engine.s.gameObjects)
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (!path) { if (go.name == name) return go; continue; }
                var rel = name.TrimStart('/');
                if (go.m_Transform.m_Parent == null)
                {
                    int i = rel.IndexOf('/');
                    if (i > 0 && go.name == rel.Substring(0, i)) { var f = go.m_Transform.Find(rel.Substring(i + 1)); if (f != null && f.gameObject.activeInHierarchy) return f.gameObject; }
                    else if (i < 0 && go.name == rel) return go;
                }
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in Engine.s.gameObjects) if (!go.m_Destroyed && go.activeInHierarchy && go.tag == tag) return go;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var l = new List<GameObject>();
            foreach (var go in Engine.s.gameObjects) if (!go.m_Destroyed && go.activeInHierarchy && go.tag == tag) l.Add(go);
            return l.ToArray();
        }
        /// <summary>
        /// Always adds a BoxCollider and a new Mesh that only carries the type's name, unlike
        /// Unity. Unity gives spheres a SphereCollider, capsules and cylinders a CapsuleCollider,
        /// and planes and quads a MeshCollider, along with its built-in shape meshes.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = type.ToString() };
            go.AddComponent<MeshRenderer>();
            go.AddComponent<BoxCollider>();
            return go;
        }
    }
}
