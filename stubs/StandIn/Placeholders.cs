// Stand-in for Unity's asset database: blank placeholders for prefabs and art, or ones built from a shipped Resources/*.json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal static class Placeholders
    {
        const int MaxDepth = 3;
        static readonly Assembly stubs = typeof(Placeholders).Assembly;
        static readonly string[] textExts = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".md", "" };
        static string repoRoot;
        static bool rootSearched;

        // The repo's root: the first folder above the program that holds Scripts.slnx.
        public static string RepoRoot
        {
            get
            {
                if (rootSearched) return repoRoot;
                rootSearched = true;
                for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                    if (File.Exists(Path.Combine(d.FullName, "Scripts.slnx"))) return repoRoot = d.FullName;
                return null;
            }
        }
        static List<string> Folders
        {
            get
            {
                if (Engine.s.resourceFolders != null) return Engine.s.resourceFolders;
                var l = new List<string>();
                void Walk(string dir)
                {
                    IEnumerable<string> subs;
                    try { subs = Directory.EnumerateDirectories(dir); } catch { return; }
                    foreach (var sub in subs)
                    {
                        var n = Path.GetFileName(sub);
                        if (n == "bin" || n == "obj" || n.StartsWith(".") || n == "node_modules") continue;
                        if (n == "Resources") l.Add(sub);
                        Walk(sub);
                    }
                }
                if (RepoRoot != null) Walk(RepoRoot);
                l.Sort(StringComparer.Ordinal);
                return Engine.s.resourceFolders = l;
            }
        }
        public static string FindFile(string path, params string[] exts)
        {
            foreach (var f in Folders)
                foreach (var e in exts)
                {
                    var p = Path.Combine(f, path + e);
                    if (File.Exists(p)) return p;
                }
            return null;
        }
        static string LastName(string path) { var i = path.LastIndexOf('/'); return i < 0 ? path : path.Substring(i + 1); }

        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var key = type.FullName + "|" + path;
            if (Engine.s.resources.TryGetValue(key, out var hit) && hit) return hit;
            Object r = Make(path, type);
            if (r != null) Engine.s.resources[key] = r;
            return r;
        }
        static Object Make(string path, Type type)
        {
            string name = LastName(path);
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                var f = FindFile(path, textExts);
                if (f != null) return new TextAsset(File.ReadAllBytes(f)) { name = name };
                if (type == typeof(TextAsset)) return null;
                type = typeof(GameObject);
            }
            // Except for a TextAsset, a path with no file still yields a blank placeholder of the
            // asked type, whenever a concrete type for it is found: a GameObject, a prefab
            // carrying the component, or another asset, filled from a .json beside it when there
            // is one. Unity's Resources.Load gives null for a path that holds no asset.
            var json = FindFile(path, ".json");
            JObject data = null;
            if (json != null)
            {
                try { data = JObject.Parse(File.ReadAllText(json)); }
                catch (Exception e) { Debug.LogError("Resources: bad JSON in " + json + ": " + e.Message); }
            }
            if (type == typeof(GameObject)) return new GameObject(name, true);
            if (typeof(Component).IsAssignableFrom(type))
            {
                var c = Asset(type, name);
                if (c != null && data != null) Apply(c, data, c.gameObject);
                return c;
            }
            var o = BlankAsset(type, name, null, new List<Type>(), 0);
            if (o != null && data != null) Apply(o, data, null);
            if (o is ScriptableObject so) Wake(so);
            if (o is Texture2D tex && FindFile(path, ".png") is string png) tex.LoadImage(File.ReadAllBytes(png));
            return o;
        }
        static void Wake(ScriptableObject so)
        {
            Engine.s.scriptables.Add(so);
            Engine.CallByName(so, "Awake");
            Engine.CallByName(so, "OnEnable");
        }

        // A prefab asset: an inactive-in-scene GameObject carrying the type, its serialized references filled.
        public static Component Asset(Type type, string name)
        {
            var concrete = Concrete(type);
            if (concrete == null) { Debug.LogError("Resources: no concrete type for " + type.Name); return null; }
            var go = new GameObject(name, true);
            var c = type == typeof(Transform) || type == typeof(RectTransform) ? go.transform : go.AddComponent(concrete);
            Fill(c, go, new List<Type> { type }, 0);
            return c;
        }
        static Component Prefab(Type type)
        {
            var key = "prefab|" + type.FullName;
            if (Engine.s.resources.TryGetValue(key, out var hit) && hit) return (Component)hit;
            var c = Asset(type, type.Name);
            if (c != null) Engine.s.resources[key] = c;
            return c;
        }

        static readonly Dictionary<Type, Type> concreteFor = new Dictionary<Type, Type>();
        public static Type Concrete(Type t)
        {
            if (!t.IsAbstract && !t.IsInterface) return t;
            lock (concreteFor)
            {
                if (concreteFor.TryGetValue(t, out var c)) return c;
                var known = new Dictionary<string, string> { ["Graphic"] = "Image", ["MaskableGraphic"] = "Image", ["Renderer"] = "MeshRenderer", ["Collider"] = "BoxCollider", ["TMP_Text"] = "TextMeshProUGUI", ["Selectable"] = "Button", ["Texture"] = "Texture2D", ["LayoutGroup"] = "VerticalLayoutGroup", ["HorizontalOrVerticalLayoutGroup"] = "VerticalLayoutGroup" };
                if (known.TryGetValue(t.Name, out var kn)) c = Engine.FindType(kn);
                if (c == null)
                {
                    var cands = new List<Type>();
                    foreach (var a in new[] { Engine.s.game, stubs })
                    {
                        if (a == null) continue;
                        Type[] types;
                        try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                        foreach (var x in types) if (x != null && !x.IsAbstract && !x.IsGenericTypeDefinition && t.IsAssignableFrom(x)) cands.Add(x);
                    }
                    cands.Sort((a, b) => string.CompareOrdinal(a.FullName, b.FullName));
                    c = cands.Count > 0 ? cands[0] : null;
                }
                return concreteFor[t] = c;
            }
        }

        static void Fill(object target, GameObject owner, List<Type> path, int depth)
        {
            foreach (var f in Cloner.SerializedFields(target.GetType()))
            {
                if (f.DeclaringType.Assembly == stubs || f.GetValue(target) != null) continue;
                var v = Blank(f.FieldType, f.Name, owner, path, depth);
                if (v != null) f.SetValue(target, v);
            }
            AddClips(target);
        }

        // A prefab's legacy Animation holds the clips its scripts name: each clip field's clip is added to the script's Animation fields.
        static void AddClips(object target)
        {
            if (!(target is Component)) return;
            var clips = new List<AnimationClip>();
            var anims = new List<Animation>();
            foreach (var f in Cloner.SerializedFields(target.GetType()))
            {
                var v = f.GetValue(target);
                if (v is AnimationClip clip) clips.Add(clip);
                else if (v is Animation anim) anims.Add(anim);
                else if (v is IEnumerable<AnimationClip> list) foreach (var c in list) if (c != null) clips.Add(c);
            }
            foreach (var anim in anims)
                foreach (var clip in clips)
                    if (anim[clip.name] == null) anim.AddClip(clip, clip.name);
        }

        // A blank value as Unity's deserializer leaves a serialized field: "" for strings, empty collections,
        // new [Serializable] objects, and (per the guide) a blank child object for a component or GameObject.
        static object Blank(Type ft, string name, GameObject owner, List<Type> path, int depth)
        {
            if (ft == typeof(string)) return "";
            // An array or List of Unity objects gets one blank element, and any other element type
            // gets none; Unity leaves a fresh serialized array or list empty.
            if (ft.IsArray)
            {
                var et = ft.GetElementType();
                var e = typeof(Object).IsAssignableFrom(et) ? Blank(et, name, owner, path, depth) : null;
                var a = Array.CreateInstance(et, e != null ? 1 : 0);
                if (e != null) a.SetValue(e, 0);
                return a;
            }
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = ft.GetGenericArguments()[0];
                var l = (IList)Activator.CreateInstance(ft);
                var e = typeof(Object).IsAssignableFrom(et) ? Blank(et, name, owner, path, depth) : null;
                if (e != null) l.Add(e);
                return l;
            }
            if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
            {
                // Unity leaves an unassigned object reference null. Here a GameObject or component
                // field gets a new child object under the owner, or, with no owner, a new
                // GameObject or the one shared prefab for that type.
                if (owner == null) return ft == typeof(GameObject) ? new GameObject(name, true) : (object)Prefab(ft);
                var concrete = ft == typeof(GameObject) ? ft : Concrete(ft);
                if (concrete == null) return null;
                var go = new GameObject(name, owner.m_IsAsset);
                go.transform.SetParent(owner.transform, false);
                if (ft == typeof(GameObject)) return go;
                if (ft == typeof(Transform) || ft == typeof(RectTransform)) return go.transform;
                var c = go.AddComponent(concrete);
                if (c != null && depth < MaxDepth && !path.Contains(ft))
                {
                    path.Add(ft);
                    Fill(c, go, path, depth + 1);
                    path.RemoveAt(path.Count - 1);
                }
                return c;
            }
            if (typeof(Object).IsAssignableFrom(ft)) return BlankAsset(ft, name, owner, path, depth);
            // Nested [Serializable] objects are built only while depth stays under MaxDepth + 2,
            // that is five levels, and a type already on the path is skipped, leaving the field
            // null; Unity's own nesting limit is ten levels.
            if (ft.IsClass && !ft.IsAbstract && ft.IsSerializable && ft.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(ft)
                && !typeof(IDictionary).IsAssignableFrom(ft) && depth < MaxDepth + 2 && !path.Contains(ft))
            {
                var o = New(ft);
                path.Add(ft);
                Fill(o, owner, path, depth + 1);
                path.RemoveAt(path.Count - 1);
                return o;
            }
            return null;
        }
        static object New(Type t)
        {
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }
        static Object BlankAsset(Type ft, string name, GameObject owner, List<Type> path, int depth)
        {
            var concrete = Concrete(ft);
            if (concrete == null) return null;
            var o = (Object)New(concrete);
            o.name = name;
            if (o is ScriptableObject so && depth < MaxDepth && !path.Contains(ft))
            {
                path.Add(ft);
                Fill(so, null, path, depth + 1);
                path.RemoveAt(path.Count - 1);
            }
            return o;
        }

        // Shipped data: JSON of the serialized fields. A string where a reference is expected names a type.
        static void Apply(object target, JObject data, GameObject owner)
        {
            var fields = Cloner.SerializedFields(target.GetType());
            foreach (var prop in data.Properties())
            {
                if (prop.Name == "$type") continue;
                if (prop.Name == "$tag") { if (target is Component tc) tc.gameObject.tag = (string)prop.Value; continue; }
                // Further components the prefab's object carries, by type name.
                if (prop.Name == "$components") { if (target is Component cc) foreach (var n in prop.Value) if (cc.gameObject.GetComponent(Engine.FindType((string)n)) == null) cc.gameObject.AddComponent(Engine.FindType((string)n)); continue; }
                FieldInfo field = null;
                foreach (var f in fields)
                {
                    if (f.Name == prop.Name) { field = f; break; }
                    foreach (UnityEngine.Serialization.FormerlySerializedAsAttribute a in f.GetCustomAttributes(typeof(UnityEngine.Serialization.FormerlySerializedAsAttribute), false))
                        if (a.oldName == prop.Name) field = f;
                    if (field != null) break;
                }
                if (field == null) { Debug.LogWarning("Resources: " + target.GetType().Name + " has no serialized field '" + prop.Name + "'"); continue; }
                field.SetValue(target, Convert(prop.Value, field.FieldType, field.GetValue(target), owner));
            }
        }
        static object Convert(JToken tok, Type type, object existing, GameObject owner)
        {
            if (tok == null || tok.Type == JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (tok is JObject jo)
                {
                    // A child the prefab already holds takes the data in place (and a "$tag" on its object).
                    if (existing is Component ec && ec && (jo["$type"] == null || Engine.FindType((string)jo["$type"]) == ec.GetType()))
                    {
                        // A child made past the blank depth gets its own blank fields first, as a new one would.
                        Fill(ec, ec.gameObject, new List<Type> { ec.GetType() }, 0);
                        Apply(ec, jo, ec.gameObject);
                        return ec;
                    }
                    var t2 = jo["$type"] != null ? Engine.FindType((string)jo["$type"]) : type;
                    if (t2 == null || !type.IsAssignableFrom(t2) && type != typeof(GameObject)) { Debug.LogError("Resources: unknown type " + jo["$type"]); return null; }
                    if (typeof(Component).IsAssignableFrom(t2))
                    {
                        var c = Asset(t2, t2.Name);
                        Apply(c, jo, c.gameObject);
                        return type == typeof(GameObject) ? c.gameObject : (object)c;
                    }
                    var o = BlankAsset(t2, t2.Name, null, new List<Type>(), 0);
                    Apply(o, jo, null);
                    if (o is ScriptableObject so) Wake(so);
                    return o;
                }
                var s = (string)tok;
                if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type))
                {
                    var t2 = Engine.FindType(s);
                    if (t2 == null || !(type.IsAssignableFrom(t2) || type == typeof(GameObject) && typeof(Component).IsAssignableFrom(t2)))
                    {
                        Debug.LogError("Resources: '" + s + "' is not a type usable as " + type.Name);
                        return null;
                    }
                    if (typeof(ScriptableObject).IsAssignableFrom(t2)) return Load(t2.Name, t2);
                    var p = Prefab(t2);
                    return type == typeof(GameObject) ? p.gameObject : (object)p;
                }
                return Load(s, type);
            }
            if (type.IsArray && tok is JArray ja)
            {
                var et = type.GetElementType();
                var a = Array.CreateInstance(et, ja.Count);
                // An element the prefab already holds takes the data in place.
                for (int i = 0; i < ja.Count; i++) a.SetValue(Convert(ja[i], et, existing is Array ea && i < ea.Length ? ea.GetValue(i) : null, owner), i);
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && tok is JArray jl)
            {
                var et = type.GetGenericArguments()[0];
                var l = (IList)Activator.CreateInstance(type);
                foreach (var x in jl) l.Add(Convert(x, et, null, owner));
                return l;
            }
            if (type.IsEnum && tok.Type == JTokenType.String) return Enum.Parse(type, (string)tok, true);
            if (tok is JObject obj && type.Assembly != stubs && !type.IsPrimitive && type != typeof(string))
            {
                var inst = existing ?? New(type);
                Apply(inst, obj, owner);
                return inst;
            }
            return tok.ToObject(type);
        }

        public static Object[] LoadAll(string path, Type type)
        {
            var l = new List<Object>();
            var names = new SortedSet<string>(StringComparer.Ordinal);
            foreach (var f in Folders)
            {
                var dir = Path.Combine(f, path);
                if (!Directory.Exists(dir)) continue;
                foreach (var file in Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories))
                {
                    var rel = Path.GetRelativePath(f, file).Replace('\\', '/');
                    names.Add(rel.Substring(0, rel.Length - Path.GetExtension(rel).Length));
                }
            }
            foreach (var n in names)
            {
                var o = Load(n, type);
                if (o != null && type.IsInstanceOfType(o)) l.Add(o);
            }
            return l.ToArray();
        }
    }
}
