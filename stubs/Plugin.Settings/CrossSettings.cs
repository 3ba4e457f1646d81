// Stand-in for Xam.Plugins.Settings (Plugin.Settings): CrossSettings.Current, a key/value file settings.json in CALVEZA_DEVICE_DIR.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue = default(T));

        bool AddOrUpdateValue<T>(string key, T value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        private static FileSettings current;

        public static ISettings Current
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("CALVEZA_DEVICE_DIR") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".calveza-device");
                var path = Path.Combine(dir, "settings.json");
                if (current == null || current.Path != path) current = new FileSettings(path);
                return current;
            }
        }

        private class FileSettings : ISettings
        {
            private readonly Dictionary<string, JToken> values;

            public FileSettings(string path)
            {
                Path = path;
                values = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(path)) : new Dictionary<string, JToken>();
            }

            public string Path { get; private set; }

            /// <summary>
            /// Any JSON-convertible T works here, while the plugin supports only a fixed set of
            /// simple types and throws for others.
            /// </summary>
            public T GetValueOrDefault<T>(string key, T defaultValue = default(T))
            {
                lock (values) return values.TryGetValue(key, out var value) ? value.ToObject<T>() : defaultValue;
            }

            /// <summary>
            /// This always returns true, whereas the plugin returns whether the stored value
            /// changed.
            /// </summary>
            public bool AddOrUpdateValue<T>(string key, T value)
            {
                lock (values)
                {
                    values[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path));
                    File.WriteAllText(Path, JsonConvert.SerializeObject(values));
                }
                return true;
            }
        }
    }
}
