// Stand-in for UnityEngine.Resources: loads placeholders or shipped Resources/ data (see StandIn.Placeholders).
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Placeholders.Load(path, typeof(T)) as T;
        public static Object Load(string path) => Placeholders.Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance) => Placeholders.Load(path, systemTypeInstance);
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var r = new ResourceRequest { asset = Placeholders.Load(path, type), m_DoneFrame = Time.frameCount + 1 };
            Engine.s.asyncOps.Add(r);
            return r;
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var l = new List<T>();
            foreach (var o in Placeholders.LoadAll(path, typeof(T))) l.Add((T)o);
            return l.ToArray();
        }
        public static Object[] LoadAll(string path) => Placeholders.LoadAll(path, typeof(Object));
        public static Object[] LoadAll(string path, Type type) => Placeholders.LoadAll(path, type);
        public static T GetBuiltinResource<T>(string path) where T : Object => Placeholders.Load(path, typeof(T)) as T;
        /// <summary>
        /// This stub has an empty body, so the asset stays loaded and usable; Unity's UnloadAsset
        /// frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets()
        {
            // The operation finishes a frame later without unloading anything, whereas Unity frees
            // assets that nothing references.
            var op = new AsyncOperation { m_DoneFrame = Time.frameCount + 1 };
            Engine.s.asyncOps.Add(op);
            return op;
        }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.FindObjectsOfType<T>(true);
        public static Object[] FindObjectsOfTypeAll(Type type) => new List<Object>(Engine.FindObjects(type, true)).ToArray();
    }
}
