// Stand-in for Unity's Instantiate: clones a hierarchy, copies serialized fields, remaps internal references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly stubs = typeof(Cloner).Assembly;

        // Fields Unity would serialize: public or [SerializeField], not [NonSerialized], not static/readonly.
        // The stand-in's own components keep their state in private fields, so those are copied too.
        public static FieldInfo[] SerializedFields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var r)) return r;
                var l = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsNotSerialized) continue;
                        if (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || t.Assembly == stubs) l.Add(f);
                    }
                return fieldCache[type] = l.ToArray();
            }
        }

        public static Object Instantiate(Object original, Transform parent, bool worldSpace, (Vector3 pos, Quaternion rot)? place)
        {
            if ((object)original == null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null)
            {
                var map0 = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map0);
                copy.m_Name = original.name + "(Clone)";
                if (copy is ScriptableObject so) { Engine.s.scriptables.Add(so); Engine.CallByName(so, "Awake"); Engine.CallByName(so, "OnEnable"); }
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component src, Component dst)>();
            var root = Build(srcRoot.m_Transform, map, pairs);
            foreach (var (src, dst) in pairs) CopyFields(src, dst, map);
            root.m_Name = srcRoot.name + "(Clone)";
            var rt = root.m_Transform;
            if (place.HasValue)
            {
                if (parent != null) rt.SetParent(parent, false);
                rt.position = place.Value.pos; rt.rotation = place.Value.rot;
            }
            else if (parent != null) rt.SetParent(parent, worldSpace);
            if (root.activeInHierarchy) Engine.Propagate(root, true);
            return original is GameObject ? root : (Object)map[original];
        }

        // Builds the copy's objects and components (no life yet) so references can be remapped afterwards.
        static GameObject Build(Transform src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var sgo = src.m_GameObject;
            var go = new GameObject(sgo.name, false) { tag = sgo.tag, layer = sgo.layer };
            go.m_ActiveSelf = sgo.m_ActiveSelf;
            map[sgo] = go;
            map[src] = go.m_Transform;
            pairs.Add((src, go.m_Transform));
            foreach (var c in sgo.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = go;
                go.m_Components.Add(nc);
                if (nc is MonoBehaviour mb) Engine.s.behaviours.Add(mb);
                map[c] = nc;
                pairs.Add((c, nc));
            }
            foreach (var child in src.m_Children)
            {
                var cgo = Build(child, map, pairs);
                cgo.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(cgo.m_Transform);
            }
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(src.GetType()))
                if (TryClone(f.GetValue(src), f.FieldType, map, 0, out var v, f.DeclaringType.Assembly == stubs)) f.SetValue(dst, v);
        }

        // Copies one serialized value as Unity's serializer would; false = Unity would not serialize it (keep the default).
        static bool TryClone(object value, Type declared, Dictionary<object, object> map, int depth, out object result, bool stubField = false)
        {
            result = null;
            // Unity's serializer skips dictionaries, HashSets, queues and similar collections, so
            // a clone keeps its field initializer's value; for fields declared in the stubs these
            // are copied instead. A dictionary gets values remapped where they point into the
            // cloned hierarchy, with keys kept as they are; other such collections get a shallow
            // copy.
            if (stubField && value is IDictionary d && value.GetType().IsGenericType)
            {
                var nd = (IDictionary)Activator.CreateInstance(value.GetType());
                foreach (DictionaryEntry e in d) nd[e.Key] = e.Value is Object ov && map.TryGetValue(ov, out var mv) ? mv : e.Value;
                result = nd; return true;
            }
            if (stubField && value is IEnumerable && value.GetType().IsGenericType && value.GetType().Namespace == "System.Collections.Generic" && !(value is IList))
            {
                result = Activator.CreateInstance(value.GetType(), value);
                return true;
            }
            // Unity never leaves a serialized array, List or plain serializable class null, so the
            // clone gets an empty or new one; here a null value stays null unless the declared
            // type is a delegate, dictionary or interface.
            if (value == null) return !IsUnserializable(declared);
            if (value is Object o) { result = map.TryGetValue(o, out var m) ? m : o; return true; }
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal) { result = value; return true; }
            if (depth > 10) return false;
            if (t.IsArray)
            {
                var a = (Array)value; var et = t.GetElementType();
                var na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) if (TryClone(a.GetValue(i), et, map, depth + 1, out var e)) na.SetValue(e, i);
                result = na; return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = t.GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)value) nl.Add(TryClone(x, et, map, depth + 1, out var e) ? e : null);
                result = nl; return true;
            }
            if (t.IsValueType)
            {
                // Unity does not serialize System structs such as DateTime or Guid, so they would
                // reset in a clone; here they are copied as they are.
                if (t.Assembly == stubs || t.Namespace == "System") { result = value; return true; }
                if (!t.IsSerializable) return false;
            }
            else if (!t.IsSerializable || typeof(Delegate).IsAssignableFrom(t) || typeof(IDictionary).IsAssignableFrom(t) || t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            object copy = RuntimeHelpers.GetUninitializedObject(t);
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null) { try { ctor.Invoke(copy, null); } catch { } }
            foreach (var f in SerializedFields(t))
                if (TryClone(f.GetValue(value), f.FieldType, map, depth + 1, out var v)) f.SetValue(copy, v);
            result = copy;
            return true;
        }
        static bool IsUnserializable(Type t) => typeof(Delegate).IsAssignableFrom(t) || typeof(IDictionary).IsAssignableFrom(t) || t.IsInterface;
    }
}
