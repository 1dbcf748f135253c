// Replacement for CodeStage Anti-Cheat's ObscuredPrefs: string prefs kept in prefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Values sit unencrypted in a JSON file, whereas the Anti-Cheat library stores them encrypted
    /// in PlayerPrefs.
    /// </summary>
    public static class ObscuredPrefs
    {
        static string loadedPath;
        static Dictionary<string, string> prefs;

        // The prefs of the current data folder, read again when the folder changes.
        static Dictionary<string, string> Prefs
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "prefs.json");
                if (path != loadedPath)
                {
                    prefs = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                    loadedPath = path;
                }
                return prefs;
            }
        }

        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
            Save();
        }

        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out string v) ? v : defaultValue;

        public static void DeleteAll()
        {
            Prefs.Clear();
            Save();
        }

        public static void Save()
        {
            var data = Prefs;
            Directory.CreateDirectory(Path.GetDirectoryName(loadedPath));
            File.WriteAllText(loadedPath + ".tmp", JsonSerializer.Serialize(data));
            File.Move(loadedPath + ".tmp", loadedPath, true);
        }
    }
}
