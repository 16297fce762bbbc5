// Stand-in for UnityEngine's Object: names, fake null after destruction, Destroy and Instantiate (a copy of a GameObject tree).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;
        string m_name = "";
        public virtual string name { get => m_name; set => m_name = value; }
        public override string ToString() => name + " (" + GetType().Name + ")";
        static bool Dead(Object o) => ReferenceEquals(o, null) || o.m_destroyed;
        public static implicit operator bool(Object o) => !Dead(o);
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static void Destroy(Object obj, float t = 0f) { if (obj) Player.ScheduleDestroy(obj, t); }
        /// <summary>
        /// allowDestroyingAssets is ignored here; Unity refuses to destroy an asset unless it is
        /// true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) => Player.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            // Here a child marks its root as kept; Unity only warns for a non-root object and
            // keeps nothing.
            var root = (target as GameObject ?? ((Component)target).gameObject).transform.root.gameObject;
            root.m_keep = true;
            root.m_scene = "DontDestroyOnLoad";
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = Clone(go, map);
            copy.name = go.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform))
                {
                    if (c is Behaviour b) ((Behaviour)pair.Value).m_enabled = b.m_enabled;
                    CopyFields(c, pair.Value, map);
                }
            if (copy.activeInHierarchy) Player.SetActiveTree(copy, true);
            return map[original];
        }

        static GameObject Clone(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, m_activeSelf = src.m_activeSelf };
            map[src] = go;
            foreach (var c in src.m_components)
            {
                var cc = c is Transform ? go.Attach(c.GetType(), false) : go.Attach(c.GetType(), false, false);
                map[c] = cc;
            }
            go.transform.CopyLocal(src.transform);
            foreach (var child in src.transform.m_children)
            {
                var t = Clone(child.gameObject, map).transform;
                t.m_parent = go.transform;
                go.transform.m_children.Add(t);
            }
            return go;
        }

        static readonly Assembly s_engine = typeof(Object).Assembly;
        static readonly HashSet<Type> s_bases = new HashSet<Type> { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        // Copies the fields Unity would serialize: all data of engine types, public/[SerializeField] ones of game types.
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); !s_bases.Contains(t); t = t.BaseType)
                foreach (var f in SerializedFields(t))
                    f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map));
        }

        static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            bool engine = t.Assembly == s_engine;
            foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsDefined(typeof(NonSerializedAttribute)) && (engine || !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))) && Serializable(f.FieldType))
                    yield return f;
        }

        static bool Serializable(Type t)
        {
            // Fields of type object count as serializable here; Unity's serializer skips them.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(object) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            var e = Element(t);
            if (e != null) return Element(e) == null && Serializable(e);
            return (t.IsValueType && t.Assembly == s_engine || t.IsDefined(typeof(SerializableAttribute), false)) && !t.IsAbstract;
        }

        static bool Fillable(Type t) => !t.IsValueType && t != typeof(object) && !typeof(Object).IsAssignableFrom(t);

        static Type Element(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static object CopyValue(object v, Type type, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
            if (v is string || v is ValueType) return v;
            if (v == null) return Fillable(type) ? New(type) : null;
            if (v is Array a)
            {
                var r = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), type.GetElementType(), map), i);
                return r;
            }
            var copy = New(type);
            if (copy is IList list)
            {
                list.Clear();
                foreach (var item in (IList)v) list.Add(CopyValue(item, Element(type), map));
            }
            else CopyFields(v, copy, map);
            return copy;
        }

        internal static object New(Type t) => t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
            : t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        // What Unity's serializer does for every component: serializable class, array, list and string fields are never null.
        internal static void FillSerialized(object target)
        {
            for (var t = target.GetType(); !s_bases.Contains(t); t = t.BaseType)
                foreach (var f in SerializedFields(t))
                    if (Fillable(f.FieldType) && f.GetValue(target) == null)
                        f.SetValue(target, New(f.FieldType));
        }
    }
}
