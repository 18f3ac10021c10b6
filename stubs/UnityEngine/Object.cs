// Stand-in for UnityEngine.Object: identity, Unity's null semantics, Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
    public enum FindObjectsSortMode { None, InstanceID }
    public enum FindObjectsInactive { Exclude, Include }

    public class Object
    {
        [NonSerialized] internal int m_InstanceID = Engine.s.NextId();
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] internal string m_Name;
        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => m_Name ?? "";
        internal virtual void SetName(string v) { m_Name = v; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => m_InstanceID;
        public override int GetHashCode() => m_InstanceID;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_Destroyed;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => (object)o == null || o.m_Destroyed;
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.s.pendingDestroy.Add((obj, Engine.s.time + t));
        }
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        /// <summary>
        /// allowDestroyingAssets is ignored; Unity refuses to destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Unity applies this only to a root object, or a component on one, and warns
            // otherwise; this stub instead marks the root of whatever object it is given.
            if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
        }

        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent, false, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Instantiate(original, parent, instantiateInWorldSpace, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, null, true, (position, rotation));
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Instantiate(original, parent, true, (position, rotation));
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Instantiate(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Instantiate(original, null, true, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, true, (position, rotation));

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T), false);
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)FindObjectOfType(typeof(T), includeInactive);
        public static T FindFirstObjectByType<T>() where T : Object => (T)FindObjectOfType(typeof(T), false);
        public static T FindFirstObjectByType<T>(FindObjectsInactive inc) where T : Object => (T)FindObjectOfType(typeof(T), inc == FindObjectsInactive.Include);
        public static T FindAnyObjectByType<T>() where T : Object => (T)FindObjectOfType(typeof(T), false);
        public static T FindAnyObjectByType<T>(FindObjectsInactive inc) where T : Object => (T)FindObjectOfType(typeof(T), inc == FindObjectsInactive.Include);
        public static Object FindObjectOfType(Type type) => FindObjectOfType(type, false);
        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            foreach (var o in Engine.FindObjects(type, includeInactive)) return o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var l = new List<T>();
            foreach (var o in Engine.FindObjects(typeof(T), includeInactive)) l.Add((T)o);
            return l.ToArray();
        }
        /// <summary>
        /// The sort mode is ignored here; Unity sorts the result by instance ID when InstanceID is
        /// asked for.
        /// </summary>
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sort) where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsByType<T>(FindObjectsInactive inc, FindObjectsSortMode sort) where T : Object => FindObjectsOfType<T>(inc == FindObjectsInactive.Include);
        public static Object[] FindObjectsOfType(Type type) => new List<Object>(Engine.FindObjects(type, false)).ToArray();
        public static Object[] FindObjectsOfType(Type type, bool includeInactive) => new List<Object>(Engine.FindObjects(type, includeInactive)).ToArray();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(string className) => CreateInstance(Engine.FindType(className));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.m_Name = "";
            Engine.s.scriptables.Add(so);
            Engine.CallByName(so, "Awake");
            Engine.CallByName(so, "OnEnable");
            return so;
        }
        public void SetDirty() { }
    }
}
