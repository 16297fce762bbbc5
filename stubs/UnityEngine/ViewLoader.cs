// Stand-in for the engine's prefab assets: builds a prefab (never awake, not in the scene) from its view file Resources/NAME.json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class ViewLoader
    {
        const BindingFlags Members = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        internal static GameObject Build(string name)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", name + ".json");
            if (!File.Exists(file)) return null;
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
            var fields = new List<(Component, JsonElement)>();
            GameObject root = Make(doc.RootElement, null, Path.GetFileName(name), fields);
            foreach (var (comp, values) in fields)
                foreach (JsonProperty p in values.EnumerateObject()) Set(comp, p.Name, p.Value, root);
            return root;
        }

        static GameObject Make(JsonElement e, Transform parent, string name, List<(Component, JsonElement)> fields)
        {
            var go = new GameObject(e.TryGetProperty("name", out JsonElement n) ? n.GetString() : name, true);
            if (parent != null) go.transform.SetParent(parent, false);
            if (e.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
            if (e.TryGetProperty("components", out JsonElement comps))
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    Type type = FindType(c.GetProperty("type").GetString());
                    Component comp = type.IsInstanceOfType(go.transform) ? go.transform : go.AddComponent(type);
                    if (c.TryGetProperty("fields", out JsonElement f)) fields.Add((comp, f));
                }
            if (e.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement c in children.EnumerateArray()) Make(c, go.transform, "GameObject", fields);
            return go;
        }

        // A component type by name, in the engine or in any assembly that builds on it (the game's included).
        static Type FindType(string name)
        {
            if (s_types.TryGetValue(name, out Type type)) return type;
            for (int pass = 0; pass < 2 && type == null; pass++)
            {
                var all = AppDomain.CurrentDomain.GetAssemblies().Where(a => a == typeof(Object).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine")).ToList();
                if (pass == 1) foreach (Assembly a in all) foreach (AssemblyName r in a.GetReferencedAssemblies()) Assembly.Load(r);
                type = all.SelectMany(a => a.GetTypes()).FirstOrDefault(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t));
            }
            // A name that matches no component type throws here. Unity instead keeps such an
            // object with a missing-script entry and logs a warning.
            return s_types[name] = type ?? throw new InvalidOperationException("View: no component type " + name);
        }

        static void Set(object target, string name, JsonElement value, GameObject root)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                // Any declared field takes a value here, public or not, with or without
                // SerializeField, and so does any writable property. Unity's serializer fills only
                // serializable fields and never calls property setters.
                if (t.GetField(name, Members) is FieldInfo f) { f.SetValue(target, Convert(value, f.FieldType, f.GetValue(target), root)); return; }
                if (t.GetProperty(name, Members) is PropertyInfo p && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType, p.CanRead ? p.GetValue(target) : null, root)); return; }
            }
            // A JSON name that matches nothing throws here, whereas Unity silently drops
            // serialized values that no field takes.
            throw new InvalidOperationException("View: no field " + name + " on " + target.GetType().Name);
        }

        static GameObject Find(GameObject root, string path)
            => (path == "" ? root.transform : root.transform.Find(path) ?? throw new InvalidOperationException("View: no object " + path + " in " + root.name)).gameObject;

        static Object Find(GameObject root, string path, Type type)
        {
            GameObject go = Find(root, path);
            return type == typeof(GameObject) ? go : go.m_components.FirstOrDefault(type.IsInstanceOfType) ?? throw new InvalidOperationException("View: no " + type.Name + " on " + path);
        }

        static object Convert(JsonElement v, Type type, object current, GameObject root)
        {
            if (v.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return Find(root, v.GetString(), type);
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                var ev = (UnityEventBase)(current ?? Activator.CreateInstance(type));
                foreach (JsonElement l in v.EnumerateArray())
                {
                    string comp = l.GetProperty("component").GetString(), method = l.GetProperty("method").GetString();
                    Object target = Find(root, l.GetProperty("target").GetString(), comp == "GameObject" ? typeof(GameObject) : FindType(comp));
                    object arg = null;
                    if (l.TryGetProperty("argument", out JsonElement a))
                    {
                        Type pt = null;
                        for (Type t = target.GetType(); t != null && pt == null; t = t.BaseType)
                            pt = t.GetMethods(Members).FirstOrDefault(m => m.Name == method && m.GetParameters().Length == 1)?.GetParameters()[0].ParameterType;
                        arg = Convert(a, pt ?? throw new InvalidOperationException("View: no method " + method + "(x) on " + comp), null, root);
                    }
                    ev.AddPersistentListener(target, method, arg);
                }
                return ev;
            }
            if (typeof(Object).IsAssignableFrom(type)) return Resources.Asset(type, v.GetString());
            if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt32());
            if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                foreach (JsonElement item in v.EnumerateArray()) items.Add(Convert(item, et, null, root));
                if (!type.IsArray) return items;
                Array array = Array.CreateInstance(et, items.Count);
                items.CopyTo(array, 0);
                return array;
            }
            if (v.ValueKind == JsonValueKind.Array)
            {
                object s = current ?? Activator.CreateInstance(type);
                FieldInfo[] fs = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
                int i = 0;
                foreach (JsonElement item in v.EnumerateArray()) fs[i].SetValue(s, Convert(item, fs[i++].FieldType, null, root));
                return s;
            }
            if (v.ValueKind == JsonValueKind.Object)
            {
                object o = current ?? Object.New(type);
                foreach (JsonProperty p in v.EnumerateObject()) Set(o, p.Name, p.Value, root);
                return o;
            }
            return v.Deserialize(type);
        }
    }
}
