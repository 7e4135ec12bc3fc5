// Stands in for Xam.Plugins.Settings: CrossSettings.Current is a key-value store kept in a JSON file, so it persists.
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
        T GetValueOrDefault<T>(string key, T defaultValue = default(T));
        bool AddOrUpdateValue<T>(string key, T value);
        void Remove(string key);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        // Phone side: the JSON file that holds the settings (read on every access, written on every change).
        public static string FilePath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CALRENIA", "settings.json");

        /// <summary>
        /// Values persist across runs in one JSON file that is read and rewritten whole on each
        /// call, and every caller in the process shares it; the Xam.Plugins.Settings library keeps
        /// them in each platform's own preference store instead.
        /// </summary>
        public static ISettings Current { get; } = new FileSettings();

        class FileSettings : ISettings
        {
            static Dictionary<string, string> Load() => ValuesFile.Load(FilePath);

            static void Save(Dictionary<string, string> values) => ValuesFile.Save(FilePath, values);

            public T GetValueOrDefault<T>(string key, T defaultValue = default(T))
            {
                lock (this)
                {
                    if (!Load().TryGetValue(key, out var text))
                        return defaultValue;
                    var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                    return (T)Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                }
            }

            public bool AddOrUpdateValue<T>(string key, T value)
            {
                lock (this)
                {
                    var values = Load();
                    if (value == null)
                        values.Remove(key);
                    else
                        values[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
                    Save(values);
                    return true;
                }
            }

            public void Remove(string key)
            {
                lock (this)
                {
                    var values = Load();
                    if (values.Remove(key))
                        Save(values);
                }
            }
        }
    }

    // A JSON file of string values, read whole and written whole (the settings, and Xamarin.Essentials' SecureStorage).
    static class ValuesFile
    {
        internal static Dictionary<string, string> Load(string path)
        {
            return (File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) : null) ?? new Dictionary<string, string>();
        }

        internal static void Save(string path, Dictionary<string, string> values)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonConvert.SerializeObject(values, Formatting.Indented));
        }
    }
}
