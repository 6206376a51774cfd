// Stand-in for UnityEngine (Unity's engine): PlayerPrefs, kept in a file under Application.persistentDataPath, written on every Set.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, (char type, string value)> data;
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>
        /// Unlike Unity, whose PlayerPrefs has no such call, this drops the cached entries so that
        /// the next access reads the file again.
        /// </summary>
        internal static void Unload() { data = null; }
        static Dictionary<string, (char, string)> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, (char, string)>();
                if (System.IO.File.Exists(File))
                    foreach (var line in System.IO.File.ReadAllLines(File, Encoding.UTF8))
                    {
                        var p = line.Split('\t');
                        if (p.Length == 3 && p[0].Length == 1) data[Unesc(p[1])] = (p[0][0], Unesc(p[2]));
                    }
                return data;
            }
        }
        static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        static string Unesc(string s)
        {
            var b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
                char c = s[++i];
                b.Append(c == 't' ? '\t' : c == 'r' ? '\r' : c == 'n' ? '\n' : c);
            }
            return b.ToString();
        }
        static void Set(string key, char type, string value) { Data[key] = (type, value); Save(); }
        static string Get(string key, char type) => Data.TryGetValue(key, out var v) && v.Item1 == type ? v.Item2 : null;

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            var lines = new List<string>();
            foreach (var kv in Data) lines.Add(kv.Value.Item1 + "\t" + Esc(kv.Key) + "\t" + Esc(kv.Value.Item2));
            System.IO.File.WriteAllLines(File, lines, new UTF8Encoding(false));
        }
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteAll() { Data.Clear(); Save(); }
        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(Inv));
        public static void SetString(string key, string value) => Set(key, 's', value ?? "");
        public static int GetInt(string key, int defaultValue = 0) { var s = Get(key, 'i'); return s == null ? defaultValue : int.Parse(s, Inv); }
        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        // For the host: every key, and a key's value as text (null if absent).
        public static List<string> Keys() => new List<string>(Data.Keys);
        public static string Value(string key) => Data.TryGetValue(key, out var v) ? v.Item2 : null;
    }
}
