// Stand-in for UnityEngine's GameObject: components, active state, tag, layer, scene membership and lookups by name or tag.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true, m_keep;
        internal readonly bool m_asset;
        internal string m_scene;
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws when the tag is not
        /// defined in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored here; Unity rejects a layer outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }

        public GameObject(string name) : this(name, false) { }

        // asset = a prefab asset (the view loader's): never awakened, updated or found, copied by Instantiate.
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_asset = asset;
            m_scene = Player.ActiveScene;
            if (!asset) Player.s_objects.Add(this);
            Attach(typeof(Transform), false);
        }

        public Transform transform => m_transform;
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy);
        public SceneManagement.Scene scene => new SceneManagement.Scene(m_transform.root.gameObject.m_scene);

        public void SetActive(bool value)
        {
            if (value == m_activeSelf) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            if (was != activeInHierarchy && !m_asset) Player.SetActiveTree(this, value);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => Attach(type, !m_asset);

        internal Component Attach(Type type, bool awake, bool required = true)
        {
            if (required)
                foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                    if (!m_components.Any(c => r.m_Type0.IsInstanceOfType(c))) Attach(r.m_Type0, awake);
            var comp = (Component)Activator.CreateInstance(type, true);
            comp.m_gameObject = this;
            if (comp is Transform t)
            {
                if (m_transform != null) t.Replace(m_transform);
                m_transform = t;
                m_components.Insert(0, t);
                return t;
            }
            m_components.Add(comp);
            FillSerialized(comp);
            if (comp is MonoBehaviour mb && !m_asset)
            {
                Player.s_behaviours.Add(mb);
                if (awake && activeInHierarchy) Player.Awake(mb);
            }
            return comp;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_components) if (c is T t) return t;
            return default;
        }

        public T[] GetComponents<T>() => m_components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool inactive, List<T> list)
        {
            if (!inactive && !go.activeInHierarchy) return;
            list.AddRange(go.m_components.OfType<T>());
            foreach (var child in go.m_transform.m_children) Collect(child.gameObject, inactive, list);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = m_transform; t != null; t = t.m_parent)
                { var c = t.gameObject.GetComponent<T>(); if (c != null && t.gameObject.activeInHierarchy) return c; }
            return default;
        }

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool found = false;
            if (activeInHierarchy)
                foreach (var mb in m_components.OfType<MonoBehaviour>().ToArray())
                {
                    var m = Player.FindMethod(mb.GetType(), methodName, value);
                    if (m == null) continue;
                    found = true;
                    Player.Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
                }
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        static IEnumerable<GameObject> Active => Player.s_objects.Where(g => g && g.activeInHierarchy);

        public static GameObject Find(string name)
        {
            var parts = name.Split('/', 2);
            bool root = parts[0] == "" && parts.Length > 1;
            if (root) parts = parts[1].Split('/', 2);
            foreach (var g in Active.ToList())
                if (g.name == parts[0] && (!root || g.m_transform.m_parent == null))
                {
                    var t = parts.Length > 1 ? g.m_transform.Find(parts[1]) : g.m_transform;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            return null;
        }

        /// <summary>
        /// An undefined tag gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Active.FirstOrDefault(g => g.tag == tag);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
    }
}
