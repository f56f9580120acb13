// Stand-in for UnityEngine: PlayerPrefs, kept in memory and saved as JSON to {Engine.DataPath}/PlayerPrefs.json.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
    public static class PlayerPrefs {
        static Dictionary<string, object> values;

        static string FilePath {
            get { return Path.Combine(Engine.DataPath, "PlayerPrefs.json"); }
        }

        // Values read from the file on first use: ints as whole numbers, floats as numbers with a fraction or exponent, strings.
        static Dictionary<string, object> Values {
            get {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                string path = FilePath;
                if (!File.Exists(path)) return values;
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path))) {
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject()) {
                        if (p.Value.ValueKind == JsonValueKind.String) values[p.Name] = p.Value.GetString();
                        else if (p.Value.ValueKind == JsonValueKind.Number) {
                            string raw = p.Value.GetRawText();
                            if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && p.Value.TryGetInt32(out int i)) values[p.Name] = i;
                            else values[p.Name] = p.Value.GetSingle();
                        }
                    }
                }
                return values;
            }
        }

        public static void SetInt(string key, int value) {
            Values[key] = value;
        }

        public static int GetInt(string key, int defaultValue = 0) {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static void SetFloat(string key, float value) {
            Values[key] = value;
        }

        public static float GetFloat(string key, float defaultValue = 0f) {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static void SetString(string key, string value) {
            Values[key] = value ?? "";
        }

        public static string GetString(string key, string defaultValue = "") {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static bool HasKey(string key) {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key) {
            Values.Remove(key);
        }

        public static void DeleteAll() {
            Values.Clear();
        }

        public static void Save() {
            using (MemoryStream stream = new MemoryStream()) {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true })) {
                    writer.WriteStartObject();
                    foreach (KeyValuePair<string, object> entry in Values) {
                        if (entry.Value is int) writer.WriteNumber(entry.Key, (int)entry.Value);
                        else if (entry.Value is float) {
                            float f = (float)entry.Value;
                            string text = f.ToString("R", CultureInfo.InvariantCulture);
                            if (text.IndexOfAny(new[] { '.', 'E', 'N', 'I' }) < 0) text += ".0";
                            writer.WritePropertyName(entry.Key);
                            writer.WriteRawValue(text);
                        } else writer.WriteString(entry.Key, (string)entry.Value);
                    }
                    writer.WriteEndObject();
                }
                File.WriteAllBytes(FilePath, stream.ToArray());
            }
        }

        // Forgets the values in memory (they are read again from the file on next use).
        internal static void Unload() {
            values = null;
        }
    }
}
