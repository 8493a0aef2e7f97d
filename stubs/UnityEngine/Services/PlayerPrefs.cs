// Stand-in for the Unity engine: UnityEngine.PlayerPrefs (typed key/value store kept in memory,
// read lazily from and written by Save() to <persistentDataPath>/PlayerPrefs.json).
// File format: {"int":{"key":1,...},"float":{"key":0.5,...},"string":{"key":"text",...}};
// a key lives in one section only (setting it with another type moves it).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Keeps typed preferences in memory and loads them from a JSON file on first access. Unlike
    /// Unity, which also writes preferences to disk when the application quits, this stub writes
    /// them only when Save is called.
    /// </summary>
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            [JsonProperty("int")] public Dictionary<string, int> ints = new Dictionary<string, int>();
            [JsonProperty("float")] public Dictionary<string, float> floats = new Dictionary<string, float>();
            [JsonProperty("string")] public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        private static Store store;

        internal static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Store Data
        {
            get
            {
                if (store == null)
                {
                    string path = FilePath;
                    store = File.Exists(path)
                        ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) ?? new Store()
                        : new Store();
                }
                return store;
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Data.floats.TryGetValue(key, out float v) ? v : defaultValue;
        }

        public static string GetString(string key) => GetString(key, "");

        public static string GetString(string key, string defaultValue)
        {
            return Data.strings.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Data.ints[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Remove(key);
            Data.floats[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            Data.strings[key] = value;
        }

        public static void DeleteAll()
        {
            store = new Store();
        }

        /// <summary>Writes all keys to the prefs file.</summary>
        public static void Save()
        {
            string path = FilePath;
            string tmp = path + ".tmp";
            File.WriteAllText(tmp, JsonConvert.SerializeObject(Data, Formatting.Indented));
            File.Move(tmp, path, true);
        }

        /// <summary>Host hook: forgets the in-memory keys; the next call reads the file again.</summary>
        internal static void Reload()
        {
            store = null;
        }

        private static void Remove(string key)
        {
            Store d = Data;
            d.ints.Remove(key);
            d.floats.Remove(key);
            d.strings.Remove(key);
        }
    }
}
