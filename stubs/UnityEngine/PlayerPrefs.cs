// Stand-in for UnityEngine.PlayerPrefs: key/value pairs kept in a JSON file under persistentDataPath; own code written from the game's calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class PlayerPrefsException : Exception
    {
        public PlayerPrefsException(string error) : base(error)
        {
        }
    }

    public class PlayerPrefs
    {
        private static Dictionary<string, string> s_Values;

        private static string FilePath
        {
            get { return Path.Combine(EngineLoop.PersistentDataPath, "playerprefs.json"); }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, string>();
                    try
                    {
                        if (File.Exists(FilePath))
                        {
                            s_Values = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>();
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("PlayerPrefs file unreadable: " + e.Message);
                    }
                }
                return s_Values;
            }
        }

        /// <summary>
        /// Each SetInt, SetFloat or SetString writes the whole file at once here, whereas Unity
        /// keeps changes in memory until Save is called or the application quits.
        /// </summary>
        private static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        private static string Get(string key)
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : null;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            int v;
            string s = Get(key);
            return s != null && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            float v;
            string s = Get(key);
            return s != null && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? "");
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return Get(key) ?? defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
            {
                Save();
            }
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            if (s_Values == null)
            {
                return;
            }
            Directory.CreateDirectory(EngineLoop.PersistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(s_Values, Formatting.Indented));
        }

        /// <summary>Forgets the values held in memory; they are read again from the (current) save folder.</summary>
        internal static void ResetState()
        {
            s_Values = null;
        }
    }
}
