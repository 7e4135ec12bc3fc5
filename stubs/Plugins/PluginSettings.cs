// Stands in for Xam.Plugins.Settings: CrossSettings.Current is a key-value store kept in a JSON file, so it persists.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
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

        public static ISettings Current { get; } = new FileSettings();

        class FileSettings : ISettings
        {
            static Dictionary<string, string> Load()
            {
                return File.Exists(FilePath) ? Parse(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
            }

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

            static void Save(Dictionary<string, string> values)
            {
                var json = new StringBuilder("{");
                foreach (var pair in values)
                    json.Append(json.Length > 1 ? ",\n " : "\n ").Append(Quote(pair.Key)).Append(": ").Append(Quote(pair.Value));
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
                File.WriteAllText(FilePath, json.Append("\n}\n").ToString());
            }

            static string Quote(string s)
            {
                var sb = new StringBuilder("\"");
                foreach (var c in s)
                {
                    if (c == '"' || c == '\\')
                        sb.Append('\\').Append(c);
                    else if (c < ' ')
                        sb.Append("\\u").Append(((int)c).ToString("x4"));
                    else
                        sb.Append(c);
                }
                return sb.Append('"').ToString();
            }

            // A flat JSON object of strings, as Save writes it.
            static Dictionary<string, string> Parse(string json)
            {
                var result = new Dictionary<string, string>();
                string key = null;
                for (int i = 0; i < json.Length;)
                {
                    if (json[i] != '"')
                        i++;
                    else if (key == null)
                        key = ReadString(json, ref i);
                    else
                    {
                        result[key] = ReadString(json, ref i);
                        key = null;
                    }
                }
                return result;
            }

            static string ReadString(string json, ref int i)
            {
                var sb = new StringBuilder();
                for (i++; json[i] != '"'; i++)
                {
                    if (json[i] != '\\')
                    {
                        sb.Append(json[i]);
                        continue;
                    }
                    char e = json[++i];
                    if (e == 'u')
                    {
                        sb.Append((char)Convert.ToInt32(json.Substring(i + 1, 4), 16));
                        i += 4;
                    }
                    else
                        sb.Append(e == 'n' ? '\n' : e == 't' ? '\t' : e == 'r' ? '\r' : e == 'b' ? '\b' : e == 'f' ? '\f' : e);
                }
                i++;
                return sb.ToString();
            }
        }
    }
}
