// Stand-in for Unity's PlayerPrefs: int and float settings kept in one file under the persistent data path.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string loadedFrom;

        // Lines "i|f <tab> escaped key <tab> value"; read again when the path has changed.
        static Dictionary<string, object> Prefs
        {
            get
            {
                // Unity keeps prefs in a platform store, such as the registry, not in a file under
                // persistentDataPath.
                var file = Path.Combine(Engine.PersistentDataPath, "playerprefs.txt");
                if (prefs != null && loadedFrom == file)
                    return prefs;
                prefs = new Dictionary<string, object>();
                loadedFrom = file;
                if (File.Exists(file))
                    foreach (var line in File.ReadAllLines(file))
                    {
                        var p = line.Split('\t');
                        if (p.Length == 3)
                            prefs[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(p[2], CultureInfo.InvariantCulture) : (object)float.Parse(p[2], CultureInfo.InvariantCulture);
                    }
                return prefs;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

        public static void SetInt(string key, int value)
        {
            Prefs[key] = value;
            // Writes the file on every set, while Unity keeps changes in memory until Save or a
            // normal quit.
            Save();
        }

        public static void SetFloat(string key, float value)
        {
            Prefs[key] = value;
            Save();
        }

        public static void Save()
        {
            var lines = new List<string>();
            foreach (var p in Prefs)
                lines.Add((p.Value is int ? "i\t" : "f\t") + Uri.EscapeDataString(p.Key) + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture));
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
            File.WriteAllLines(loadedFrom, lines);
        }

        internal static void Unload() { prefs = null; }
    }
}
