// Stand-in for Bayat Games' Save Game Pro SaveGame (keyed save files); own code written from the game's calls.
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace BayatGames.SaveGamePro
{
    /// <summary>
    /// Saves each identifier as one JSON file under UnityEngine.EngineLoop.PersistentDataPath (read at each call),
    /// named "&lt;identifier&gt;.sgp.json" (characters a file name cannot hold are escaped).
    /// </summary>
    public static class SaveGame
    {
        private const string Extension = ".sgp.json";

        /// <summary>The folder the saves go to.</summary>
        public static string BasePath
        {
            get { return UnityEngine.EngineLoop.PersistentDataPath; }
        }

        public static void Save<T>(string identifier, T value)
        {
            string path = GetPath(identifier);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            string json = JsonConvert.SerializeObject(value, typeof(T), SaveGameJson.Settings);
            File.WriteAllText(path, json, Encoding.UTF8);
        }

        public static T Load<T>(string identifier)
        {
            return Load<T>(identifier, default(T));
        }

        public static T Load<T>(string identifier, T defaultValue)
        {
            string path = GetPath(identifier);
            if (!File.Exists(path))
            {
                return defaultValue;
            }
            string json = File.ReadAllText(path, Encoding.UTF8);
            return (T)JsonConvert.DeserializeObject(json, typeof(T), SaveGameJson.Settings);
        }

        public static bool Exists(string identifier)
        {
            return File.Exists(GetPath(identifier));
        }

        public static void Delete(string identifier)
        {
            string path = GetPath(identifier);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>Deletes every save this class wrote in the base folder.</summary>
        public static void Clear()
        {
            if (!Directory.Exists(BasePath))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(BasePath, "*" + Extension))
            {
                File.Delete(file);
            }
        }

        public static void DeleteAll()
        {
            Clear();
        }

        private static string GetPath(string identifier)
        {
            StringBuilder name = new StringBuilder(identifier.Length);
            foreach (char c in identifier)
            {
                if (char.IsLetterOrDigit(c) || c == '_' || c == '-' || c == '.')
                {
                    name.Append(c);
                }
                else
                {
                    name.Append('%').Append(((int)c).ToString("X4"));
                }
            }
            return Path.Combine(BasePath, name + Extension);
        }
    }
}
