// Stand-in for UnityEngine's Resources: prefabs come from view files; images, sounds and texts are blank placeholders named by their path.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(Type, string), Object> s_assets = new Dictionary<(Type, string), Object>();
        static readonly Dictionary<string, GameObject> s_views = new Dictionary<string, GameObject>();

        static Resources()
        {
            Player.Resetting += () => { s_assets.Clear(); s_views.Clear(); };
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path) => Load(path, typeof(Object));

        static Object Load(string path, Type type)
        {
            if (type != typeof(Object) && type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) return Asset(type, path);
            if (!s_views.TryGetValue(path, out GameObject prefab) || !prefab)
            {
                prefab = ViewLoader.Build(path);
                if (prefab == null) return null;
                s_views[path] = prefab;
            }
            return type == typeof(Object) || type == typeof(GameObject) ? prefab : prefab.m_components.FirstOrDefault(type.IsInstanceOfType);
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest(Load<T>(path));

        /// <summary>
        /// Gives at most the one asset at the path itself, unlike Unity, which returns every asset
        /// of that type in the folder.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            T asset = Load<T>(path);
            return asset == null ? new T[0] : new[] { asset };
        }

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation(() =>
        {
            foreach (var key in s_assets.Where(p => !p.Value).Select(p => p.Key).ToList()) s_assets.Remove(key);
        });

        // The blank placeholder of that type for a path (or a view file's asset name): the same one each time.
        internal static Object Asset(Type type, string path)
        {
            if (type == typeof(Texture)) type = typeof(Texture2D);
            if (s_assets.TryGetValue((type, path), out Object asset) && asset) return asset;
            asset = type == typeof(Sprite) ? Sprite.Create((Texture2D)Asset(typeof(Texture2D), path), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f))
                : type == typeof(Texture2D) ? new Texture2D(1, 1)
                : type == typeof(Material) ? new Material((Shader)null)
                : (Object)Activator.CreateInstance(type, true);
            asset.name = path;
            return s_assets[(type, path)] = asset;
        }
    }
}
