// Stand-in for the Unity engine: Resources (text assets from the output's Resources folder; art and prefabs without a file are blank placeholders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() { }
        internal TextAsset(string name, byte[] data) { this.name = name; bytes = data; }
        public byte[] bytes { get; private set; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

        static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            Object asset;
            if (s_assets.TryGetValue(path, out asset) && asset)
            {
                var found = Match(asset, type);
                if (found != null) return found;
            }
            string key = path + "|" + type.FullName;
            if (s_assets.TryGetValue(key, out asset) && asset) return asset;
            // Unlike Unity, whose Resources.Load gives null for a path with no asset, any type but
            // TextAsset gets a new blank object here, cached under the path and type.
            asset = FromFile(path, type) ?? Placeholder(path, type);
            if (asset != null) s_assets[key] = asset;
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string prefix = path.TrimEnd('/') + "/";
            return s_assets.Where(kv => !kv.Key.Contains("|") && (path.Length == 0 || kv.Key.StartsWith(prefix)))
                .Select(kv => Match(kv.Value, typeof(T))).OfType<T>().ToArray();
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The request is done at once here, unlike Unity, where it completes over later
            // frames.
            return new ResourceRequest { asset = Load(path, type), isDone = true, progress = 1f };
        }

        /// <summary>
        /// Unloads nothing; it only returns a finished operation.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }

        static Object Match(Object asset, Type type)
        {
            if (type.IsInstanceOfType(asset)) return asset;
            var go = asset as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        static Object FromFile(string path, Type type)
        {
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            string dir = Path.GetDirectoryName(Path.Combine(Folder, path));
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault(f => !f.EndsWith(".meta"));
            return file == null ? null : new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
        }

        static Object Placeholder(string path, Type type)
        {
            string name = Path.GetFileName(path);
            if (type == typeof(TextAsset)) return null;
            if (type == typeof(Object) || type == typeof(GameObject)) return new GameObject(name, true);
            if (type == typeof(Transform)) return new GameObject(name, true).transform;
            if (typeof(Component).IsAssignableFrom(type)) return new GameObject(name, true).AddComponent(type);
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }
    }
}
