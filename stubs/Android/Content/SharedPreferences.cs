// Stand-in for Mono.Android's Android.Content.ISharedPreferences and ISharedPreferencesEditor:
// a named file of typed values the app keeps between starts. Here each name is a JSON file in
// <data>/shared_prefs (<name>.json: {"key": {"type": "string|int|long|float|boolean|set",
// "value": ...}}); an edit is written when committed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AndroidStandIn;
using Newtonsoft.Json.Linq;

namespace Android.Content
{
    public interface ISharedPreferences : Android.Runtime.IJavaObject
    {
        IDictionary<string, object> All { get; }

        ISharedPreferencesEditor Edit();

        string GetString(string key, string defValue);
    }

    public interface ISharedPreferencesEditor : Android.Runtime.IJavaObject
    {
        bool Commit();

        ISharedPreferencesEditor PutString(string key, string value);
    }
}

namespace AndroidStandIn
{
    using Android.Content;

    internal sealed class SharedPreferencesFile : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferencesFile> open = new Dictionary<string, SharedPreferencesFile>();
        static readonly object openGate = new object();

        readonly object gate = new object();
        readonly string path;
        Dictionary<string, object> values;

        SharedPreferencesFile(string path)
        {
            this.path = path;
        }

        public static SharedPreferencesFile Get(string name)
        {
            string path = Path.Combine(Phone.SharedPrefsDir, name + ".json");
            lock (openGate)
            {
                SharedPreferencesFile file;
                if (!open.TryGetValue(path, out file))
                {
                    file = new SharedPreferencesFile(path);
                    open[path] = file;
                }
                return file;
            }
        }

        internal static void Reset()
        {
            lock (openGate)
            {
                open.Clear();
            }
        }

        Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = Load(path);
                }
                return values;
            }
        }

        public IDictionary<string, object> All
        {
            get
            {
                lock (gate)
                {
                    return new Dictionary<string, object>(Values);
                }
            }
        }

        public ISharedPreferencesEditor Edit()
        {
            return new Editor(this);
        }

        public string GetString(string key, string defValue)
        {
            return Get(key, defValue);
        }

        // A value of another type than asked throws, as Android's ClassCastException does.
        T Get<T>(string key, T defValue)
        {
            lock (gate)
            {
                object value;
                if (!Values.TryGetValue(key, out value) || value == null)
                {
                    return defValue;
                }
                if (value is T)
                {
                    return (T)value;
                }
                throw new InvalidCastException(value.GetType().Name + " cannot be cast to " + typeof(T).Name);
            }
        }

        void Apply(Dictionary<string, object> changes, HashSet<string> removals, bool clear)
        {
            lock (gate)
            {
                if (clear)
                {
                    Values.Clear();
                }
                foreach (string key in removals)
                {
                    Values.Remove(key);
                }
                foreach (KeyValuePair<string, object> change in changes)
                {
                    Values[change.Key] = change.Value;
                }
                Save(path, Values);
            }
        }

        static Dictionary<string, object> Load(string path)
        {
            var result = new Dictionary<string, object>();
            if (!File.Exists(path))
            {
                return result;
            }
            JObject json = JObject.Parse(File.ReadAllText(path));
            foreach (JProperty property in json.Properties())
            {
                var entry = property.Value as JObject;
                if (entry == null)
                {
                    // A plain value is read by its JSON type.
                    result[property.Name] = Plain(property.Value);
                    continue;
                }
                string type = (string)entry["type"];
                JToken value = entry["value"];
                switch (type)
                {
                    case "int":
                        result[property.Name] = (int)value;
                        break;
                    case "long":
                        result[property.Name] = (long)value;
                        break;
                    case "float":
                        result[property.Name] = (float)value;
                        break;
                    case "boolean":
                        result[property.Name] = (bool)value;
                        break;
                    case "set":
                        result[property.Name] = new List<string>(value.Select(v => (string)v));
                        break;
                    default:
                        result[property.Name] = (string)value;
                        break;
                }
            }
            return result;
        }

        static object Plain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Integer:
                    long number = (long)token;
                    return number >= int.MinValue && number <= int.MaxValue ? (object)(int)number : number;
                case JTokenType.Float:
                    return (float)token;
                case JTokenType.Boolean:
                    return (bool)token;
                case JTokenType.Array:
                    return new List<string>(token.Select(v => (string)v));
                default:
                    return (string)token;
            }
        }

        static void Save(string path, Dictionary<string, object> values)
        {
            var json = new JObject();
            foreach (KeyValuePair<string, object> pair in values.OrderBy(p => p.Key, StringComparer.Ordinal))
            {
                string type;
                JToken value;
                if (pair.Value is int)
                {
                    type = "int";
                    value = (int)pair.Value;
                }
                else if (pair.Value is long)
                {
                    type = "long";
                    value = (long)pair.Value;
                }
                else if (pair.Value is float)
                {
                    type = "float";
                    value = (float)pair.Value;
                }
                else if (pair.Value is bool)
                {
                    type = "boolean";
                    value = (bool)pair.Value;
                }
                else if (pair.Value is ICollection<string>)
                {
                    type = "set";
                    value = new JArray(((ICollection<string>)pair.Value).ToArray());
                }
                else
                {
                    type = "string";
                    value = (string)pair.Value;
                }
                json[pair.Key] = new JObject { ["type"] = type, ["value"] = value };
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, json.ToString());
        }

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferencesFile file;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            readonly HashSet<string> removals = new HashSet<string>();
            bool clear;

            public Editor(SharedPreferencesFile file)
            {
                this.file = file;
            }

            public bool Commit()
            {
                file.Apply(changes, removals, clear);
                changes.Clear();
                removals.Clear();
                clear = false;
                // This stub always returns true, and a failed write throws out of Apply instead,
                // while Android's Commit returns false when the new values could not be written.
                return true;
            }

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                return value == null ? Remove(key) : Put(key, value);
            }

            public ISharedPreferencesEditor Remove(string key)
            {
                changes.Remove(key);
                removals.Add(key);
                return this;
            }

            ISharedPreferencesEditor Put(string key, object value)
            {
                removals.Remove(key);
                changes[key] = value;
                return this;
            }
        }
    }
}
