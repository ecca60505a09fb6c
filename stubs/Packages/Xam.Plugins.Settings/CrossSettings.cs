// Stand-in for Xam.Plugins.Settings (CrossSettings): the platform's settings store.
// Here the values live in a JSON file, settings.json in the app data folder (BELROREL_DATA_DIR),
// read once on first use and written on every change; a missing key gives the default. A new
// data folder (a fresh start of the device) gets its own store.
using System;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        private static JsonFileSettings current;

        public static ISettings Current
        {
            get
            {
                string filePath = JsonFileSettings.FilePath();
                JsonFileSettings settings = current;
                if (settings == null || settings.filePath != filePath)
                {
                    settings = new JsonFileSettings(filePath);
                    current = settings;
                }
                return settings;
            }
        }

        private class JsonFileSettings : ISettings
        {
            private readonly object gate = new object();
            internal readonly string filePath;
            private JObject values;

            public JsonFileSettings(string filePath)
            {
                this.filePath = filePath;
            }

            internal static string FilePath()
            {
                string dataDir = Environment.GetEnvironmentVariable("BELROREL_DATA_DIR");
                if (string.IsNullOrEmpty(dataDir))
                {
                    dataDir = Path.Combine(Path.GetTempPath(), "belroRel-data");
                }
                return Path.Combine(dataDir, "settings.json");
            }

            public string GetValueOrDefault(string key, string defaultValue)
            {
                JToken token = Get(key);
                return token == null ? defaultValue : (string)token;
            }

            public bool GetValueOrDefault(string key, bool defaultValue)
            {
                JToken token = Get(key);
                return token == null ? defaultValue : (bool)token;
            }

            public int GetValueOrDefault(string key, int defaultValue)
            {
                JToken token = Get(key);
                return token == null ? defaultValue : (int)token;
            }

            public DateTime GetValueOrDefault(string key, DateTime defaultValue)
            {
                // Dates are stored as round-trip text, so their Kind comes back as stored.
                JToken token = Get(key);
                return token == null ? defaultValue : DateTime.Parse((string)token, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }

            // Storing null removes the key, so the next read gives the caller's default.
            public bool AddOrUpdateValue(string key, string value)
            {
                return Set(key, value == null ? null : new JValue(value));
            }

            public bool AddOrUpdateValue(string key, bool value)
            {
                return Set(key, value);
            }

            public bool AddOrUpdateValue(string key, int value)
            {
                return Set(key, value);
            }

            public bool AddOrUpdateValue(string key, DateTime value)
            {
                return Set(key, value.ToString("o", CultureInfo.InvariantCulture));
            }

            private JToken Get(string key)
            {
                lock (gate)
                {
                    Load();
                    JToken token;
                    if (!values.TryGetValue(key, out token) || token.Type == JTokenType.Null)
                    {
                        return null;
                    }
                    return token;
                }
            }

            private bool Set(string key, JToken value)
            {
                lock (gate)
                {
                    Load();
                    if (value == null)
                    {
                        values.Remove(key);
                    }
                    else
                    {
                        values[key] = value;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                    File.WriteAllText(filePath, values.ToString(Formatting.Indented));
                    return true;
                }
            }

            private void Load()
            {
                if (values != null)
                {
                    return;
                }
                if (!File.Exists(filePath))
                {
                    values = new JObject();
                    return;
                }
                // Text that looks like a date stays text; dates are parsed only when asked for.
                using (var reader = new JsonTextReader(new StreamReader(filePath)) { DateParseHandling = DateParseHandling.None })
                {
                    values = JObject.Load(reader);
                }
            }
        }
    }
}
