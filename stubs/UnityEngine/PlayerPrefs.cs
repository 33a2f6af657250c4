// Stand-in for UnityEngine.PlayerPrefs (the engine is not here): int/float/string values kept in a plain text file so
// that a save outlives the process. The file is GAME_PLAYERPREFS, or <local app data>/nuke-room/playerprefs.txt;
// one "key<TAB>type<TAB>value" line per key, tabs/newlines/backslashes in text escaped. Written after every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string path;
        static Dictionary<string, object> values;

        // For the host and tests: setting it drops the loaded values, so the next access reads that file.
        public static string FilePath
        {
            get
            {
                if (path == null)
                {
                    path = Environment.GetEnvironmentVariable("GAME_PLAYERPREFS");
                    if (string.IsNullOrEmpty(path))
                        path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "nuke-room", "playerprefs.txt");
                }
                return path;
            }
            set { path = value; values = null; }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return values;
                foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
                {
                    string[] p = line.Split('\t');
                    if (p.Length != 3) continue;
                    string key = Unescape(p[0]);
                    if (p[1] == "int" && int.TryParse(p[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[key] = i;
                    else if (p[1] == "float" && float.TryParse(p[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) values[key] = f;
                    else if (p[1] == "string") values[key] = Unescape(p[2]);
                }
                return values;
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    c = s[++i];
                    c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
                }
                b.Append(c);
            }
            return b.ToString();
        }

        static void Write()
        {
            StringBuilder b = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in Values)
            {
                string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
                string v = kv.Value is string s ? Escape(s) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                b.Append(Escape(kv.Key)).Append('\t').Append(type).Append('\t').Append(v).Append('\n');
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            Directory.CreateDirectory(dir);
            File.WriteAllText(FilePath, b.ToString());
        }

        static void Set(string key, object value) { Values[key] = value; Write(); }
        static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Write(); }
        // Every change is already on disk.
        public static void Save() => Write();
    }
}
