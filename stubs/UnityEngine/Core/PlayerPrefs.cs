// Stand-in for the Unity engine: PlayerPrefs, kept in a file in the persistent data folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
        }

        static Store store = new Store();

        static string FilePath
        {
            get { return Path.Combine(EngineHost.DataPath, "PlayerPrefs.json"); }
        }

        internal static void Load()
        {
            store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
        }

        static void Save()
        {
            Directory.CreateDirectory(EngineHost.DataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(store));
        }

        public static void SetInt(string key, int value)
        {
            store.ints[key] = value;
            // This stub writes the whole store to disk on every SetInt. Unity writes preferences
            // when the application quits or when PlayerPrefs.Save is called.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return store.ints.TryGetValue(key, out int v) ? v : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return store.ints.ContainsKey(key);
        }
    }
}
