// Stands in for Anti-Cheat Toolkit's ObscuredPrefs: keys and values kept in plain text, one `key=value` line
// each, in $HOME/.config/unity3d/Program/prefs (where Unity keeps PlayerPrefs on Linux).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        private static Dictionary<string, string> values;
        private static string path;

        public static bool HasKey(string key)
        {
            Load();
            return values.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            Load();
            string text;
            int value;
            if (values.TryGetValue(key, out text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return 0;
        }

        public static void SetInt(string key, int value)
        {
            Load();
            values[key] = value.ToString(CultureInfo.InvariantCulture);
            // Each SetInt here writes the whole file at once, unlike Unity's PlayerPrefs beneath
            // ObscuredPrefs, which keep changes in memory until Save or a normal quit.
            Save();
        }

        public static bool GetBool(string key)
        {
            return GetInt(key) != 0;
        }

        public static void SetBool(string key, bool value)
        {
            SetInt(key, value ? 1 : 0);
        }

        public static void Save()
        {
            Load();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in values)
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            File.WriteAllLines(path, lines);
        }

        private static void Load()
        {
            if (values != null)
            {
                return;
            }

            string home = Environment.GetEnvironmentVariable("HOME");
            if (string.IsNullOrEmpty(home))
            {
                home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            }
            path = Path.Combine(home, ".config", "unity3d", "Program", "prefs");

            values = new Dictionary<string, string>();
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int split = line.IndexOf('=');
                    if (split > 0)
                    {
                        values[line.Substring(0, split)] = line.Substring(split + 1);
                    }
                }
            }
        }
    }
}
