// Stands in for Xam.Plugins.Settings (Plugin.Settings): CrossSettings.Current, a key/value store kept in
// settings.json in the app's data folder (SettingsImplementation.Folder, else LocalApplicationData), so stored
// values survive a restart.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        bool GetValueOrDefault(string key, bool defaultValue);
        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, bool value);
        void Remove(string key);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new SettingsImplementation();
    }

    /// <summary>
    /// On Android the real plugin keeps values in SharedPreferences, but this stub rereads and
    /// rewrites the JSON file on every call.
    /// </summary>
    public class SettingsImplementation : ISettings
    {
        private static readonly object Gate = new object();

        // strings that look like dates stay strings
        private static readonly JsonSerializerSettings ReadSettings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

        public static string Folder { get; set; }

        public static string FilePath => Path.Combine(Folder ?? Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "settings.json");

        public string GetValueOrDefault(string key, string defaultValue) => Get(key, defaultValue);

        public bool GetValueOrDefault(string key, bool defaultValue) => Get(key, defaultValue);

        public bool AddOrUpdateValue(string key, string value) => Set(key, value);

        public bool AddOrUpdateValue(string key, bool value) => Set(key, value);

        public void Remove(string key) => Set(key, null);

        private static T Get<T>(string key, T defaultValue)
        {
            lock (Gate)
                return Load().TryGetValue(key, out var value) ? (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture) : defaultValue;
        }

        // a null value removes the key, as the plugin does
        private static bool Set(string key, object value)
        {
            lock (Gate)
            {
                var values = Load();
                if (value == null)
                    values.Remove(key);
                else
                    values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
                return true;
            }
        }

        private static Dictionary<string, object> Load()
        {
            return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath), ReadSettings) : new Dictionary<string, object>();
        }
    }
}
