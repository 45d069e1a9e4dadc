// Stand-in for Unity's PlayerPrefs: ints, floats and strings kept in a JSON file in the data folder.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using StandIn;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values;

        static string FilePath { get { return Path.Combine(Engine.DataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return s_Values;
            }
        }

        internal static void Reload() { s_Values = null; }

        static void Set(string key, string value)
        {
            Values[key] = value;
            // Each set writes the whole file at once in this stub, while Unity keeps changes in
            // memory until Save or quitting.
            Save();
        }

        static string Get(string key, char kind)
        {
            string v;
            return Values.TryGetValue(key, out v) && v.Length > 1 && v[0] == kind ? v.Substring(2) : null;
        }

        public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s:" + value); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            string v = Get(key, 'i');
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            string v = Get(key, 'f');
            return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            string v = Get(key, 's');
            return v ?? defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            // Removing a key also saves straight away here, unlike Unity.
            if (Values.Remove(key)) Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Engine.DataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }
}
