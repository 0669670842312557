// Stand-in for Unity's PlayerPrefs: small settings kept on disk in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Keeps settings in a PlayerPrefs.json file under Application.persistentDataPath, which is
    /// read once on first use. Every set or delete rewrites the whole file at once. Unity instead
    /// keeps them in a platform store and writes them to disk at Save or on quit.
    /// </summary>
    public static class PlayerPrefs
    {
        private sealed class Entry
        {
            public string Type { get; set; }
            public string Value { get; set; }
        }

        private static Dictionary<string, Entry> s_entries;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, Entry> Entries
        {
            get
            {
                if (s_entries == null)
                {
                    s_entries = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(FilePath))
                        : null;
                    s_entries ??= new Dictionary<string, Entry>();
                }
                return s_entries;
            }
        }

        private static void Set(string key, string type, string value)
        {
            Entries[key] = new Entry { Type = type, Value = value };
            Save();
        }

        private static string Get(string key, string type)
        {
            return Entries.TryGetValue(key, out Entry e) && e.Type == type ? e.Value : null;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static void SetString(string key, string value)
        {
            Set(key, "string", value ?? "");
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v = Get(key, "int");
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string v = Get(key, "float");
            return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, "string") ?? defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Entries.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (Entries.Remove(key))
            {
                Save();
            }
        }

        public static void DeleteAll()
        {
            Entries.Clear();
            Save();
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Entries, new JsonSerializerOptions { WriteIndented = true }));
        }

        /// <summary>Forgets what was read, so the next use reads the file again (for a new data path).</summary>
        internal static void Reset()
        {
            s_entries = null;
        }
    }
}
