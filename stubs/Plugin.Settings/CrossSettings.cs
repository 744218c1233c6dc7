// Stand-in for Xam.Plugins.Settings (Plugin.Settings), which is not served here.
// CrossSettings.Current keeps its values in settings.json in the app's data folder
// (ACCELERATE_DATA_DIR, else the current folder).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Only the string and bool overloads are declared here. The library's ISettings also has
    /// numeric, date and Guid overloads and an optional file name on each call, and it adds Remove,
    /// Clear and Contains.
    /// </summary>
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        bool GetValueOrDefault(string key, bool defaultValue);
        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, bool value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        private static readonly Lazy<ISettings> settings = new Lazy<ISettings>(() => new FileSettings());

        public static ISettings Current => settings.Value;
    }

    internal class FileSettings : ISettings
    {
        private readonly object gate = new object();

        private static string FilePath =>
            Path.Combine(Environment.GetEnvironmentVariable("ACCELERATE_DATA_DIR") ?? Directory.GetCurrentDirectory(), "settings.json");

        public string GetValueOrDefault(string key, string defaultValue) => Read(key, defaultValue);

        public bool GetValueOrDefault(string key, bool defaultValue) => Read(key, defaultValue);

        public bool AddOrUpdateValue(string key, string value) => Write(key, value);

        public bool AddOrUpdateValue(string key, bool value) => Write(key, value);

        private T Read<T>(string key, T defaultValue)
        {
            lock (gate)
            {
                return Load().TryGetValue(key, out var value) && value != null ? (T)Convert.ChangeType(value, typeof(T)) : defaultValue;
            }
        }

        private bool Write(string key, object value)
        {
            lock (gate)
            {
                var values = Load();
                values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
                return true;
            }
        }

        private static Dictionary<string, object> Load() =>
            File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
    }
}
