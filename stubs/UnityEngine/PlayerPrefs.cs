// Stand-in for UnityEngine's PlayerPrefs: typed key/value pairs kept in memory and in a JSON file under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> i { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> s { get; set; } = new Dictionary<string, string>();
        }

        static Store s_Data;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store Data => s_Data ??= Load();

        static PlayerPrefs()
        {
            Player.Resetting += () => s_Data = null;
        }

        static Store Load() => File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }

        static void Set<T>(Dictionary<string, T> d, string key, T value)
        {
            DeleteKey(key, false);
            d[key] = value;
            // Writes the file on every set and delete, unlike Unity, which keeps changes in memory
            // until Save is called or the application quits.
            Save();
        }

        static T Get<T>(Dictionary<string, T> d, string key, T defaultValue) => d.TryGetValue(key, out T v) ? v : defaultValue;

        public static void SetInt(string key, int value) => Set(Data.i, key, value);
        public static void SetString(string key, string value) => Set(Data.s, key, value);
        public static int GetInt(string key, int defaultValue = 0) => Get(Data.i, key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(Data.s, key, defaultValue);
        public static void DeleteKey(string key) => DeleteKey(key, true);

        static void DeleteKey(string key, bool save)
        {
            Data.i.Remove(key);
            Data.s.Remove(key);
            if (save) Save();
        }
    }
}
