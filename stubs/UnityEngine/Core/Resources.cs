// Stand-in for the Unity engine: Resources (data files beside the build, host-registered assets, blank sprites), TextAsset, ScriptableObject.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        internal TextAsset(byte[] data)
        {
            this.data = data;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // This stub only constructs the object. Unity's CreateInstance also calls Awake and
            // OnEnable on the new instance.
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        internal static string Folder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        internal static void Reset()
        {
            assets.Clear();
            loaded.Clear();
        }

        static string FileFor(string path)
        {
            string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string file = Path.GetFileName(path);
            return Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), file, StringComparison.OrdinalIgnoreCase)
                && !f.EndsWith(".meta"));
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = path.Replace('\\', '/').Trim('/');
            if (assets.TryGetValue(path, out Object asset) && asset != null && systemTypeInstance.IsInstanceOfType(asset))
            {
                return asset;
            }
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                return go.GetComponent(systemTypeInstance);
            }
            string key = systemTypeInstance.FullName + ":" + path;
            if (loaded.TryGetValue(key, out Object cached))
            {
                return cached;
            }
            Object result = null;
            string file = FileFor(path);
            // Any matching file comes back as a TextAsset of its raw bytes, whatever its
            // extension. Unity imports images and other non-text files as their own asset types.
            if (file != null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                result = new TextAsset(File.ReadAllBytes(file));
            }
            else if (systemTypeInstance == typeof(Sprite))
            {
                // This stub returns a blank sprite for any path, even when no file exists there.
                // Unity returns null when nothing is found at the path.
                result = (Object)Activator.CreateInstance(typeof(Sprite), true);
            }
            if (result != null)
            {
                result.name = Path.GetFileName(path);
                loaded[key] = result;
            }
            return result;
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = path.Replace('\\', '/').Trim('/');
            string prefix = path.Length == 0 ? "" : path + "/";
            var found = new List<Object>();
            foreach (var pair in assets.OrderBy(p => p.Key, StringComparer.Ordinal))
            {
                if (!pair.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && !pair.Key.Equals(path, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                Object asset = pair.Value is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)
                    ? go.GetComponent(systemTypeInstance) : pair.Value;
                if (systemTypeInstance.IsInstanceOfType(asset))
                {
                    found.Add(asset);
                }
            }
            return found.ToArray();
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return LoadAll(path, typeof(T)).Cast<T>().ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // This stub unloads nothing and returns an operation that is already done.
            return new AsyncOperation { done = true };
        }
    }
}
