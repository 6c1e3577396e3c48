// Stand-in for the Unity engine: PlayerPrefs (Unity 6 API), limited to the members TankBattles calls.
// Held in memory and saved as JSON to a file (default <ApplicationData>/TankBattles/PlayerPrefs.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static Dictionary<string, object> values;
        static string path;

        /// <summary>The prefs file; setting it drops the in-memory values, which are read again from the new file.</summary>
        internal static string FilePath
        {
            get => path ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TankBattles", "PlayerPrefs.json");
            set { lock (gate) { path = value; values = null; } }
        }

        /// <summary>
        /// The store loads lazily, on first use, from the JSON file. A file that is missing,
        /// unreadable or malformed leaves the store empty and logs a warning. Only string and
        /// number entries are kept. A number that fits an int becomes an int; any other number
        /// becomes a float.
        /// </summary>
        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                try
                {
                    if (File.Exists(FilePath))
                    {
                        using var doc = JsonDocument.Parse(File.ReadAllText(FilePath));
                        foreach (var p in doc.RootElement.EnumerateObject())
                        {
                            switch (p.Value.ValueKind)
                            {
                                case JsonValueKind.String: values[p.Name] = p.Value.GetString(); break;
                                case JsonValueKind.Number:
                                    if (p.Value.TryGetInt32(out int i)) values[p.Name] = i; else values[p.Name] = p.Value.GetSingle();
                                    break;
                            }
                        }
                    }
                }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot read " + FilePath + ": " + e.Message); }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { lock (gate) return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        // A whole float (0, 1) is saved as "0", "1" and read back as an int: both are the float.
        public static float GetFloat(string key, float defaultValue = 0f) { lock (gate) return Values.TryGetValue(key, out var v) ? v switch { float f => f, int i => i, _ => defaultValue } : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { lock (gate) return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }

        public static void SetInt(string key, int value) { lock (gate) Values[key] = value; }
        public static void SetFloat(string key, float value) { lock (gate) Values[key] = value; }
        public static void SetString(string key, string value) { lock (gate) Values[key] = value ?? ""; }
        public static void DeleteAll() { lock (gate) Values.Clear(); }

        /// <summary>Writes every key as JSON, atomically (temp file, then rename).</summary>
        public static void Save()
        {
            lock (gate)
            {
                if (values == null) return; // nothing loaded or changed
                var file = FilePath;
                var dir = Path.GetDirectoryName(Path.GetFullPath(file));
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                var tmp = file + ".tmp";
                using (var s = File.Create(tmp))
                using (var w = new Utf8JsonWriter(s, new JsonWriterOptions { Indented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    w.WriteStartObject();
                    foreach (var kv in values)
                    {
                        switch (kv.Value)
                        {
                            case int i: w.WriteNumber(kv.Key, i); break;
                            case float f: w.WriteNumber(kv.Key, f); break;
                            case string str: w.WriteString(kv.Key, str); break;
                        }
                    }
                    w.WriteEndObject();
                }
                File.Move(tmp, file, true);
            }
        }
    }
}
