// Stand-in for Mono.Android's Android.OS.Bundle (and IParcelable): a string-keyed map of values,
// as intents carry their extras in. Values keep their .NET type; Get returns them as Java
// objects as the binding does.
using System.Collections.Generic;

namespace Android.OS
{
    public interface IParcelable : Android.Runtime.IJavaObject
    {
    }

    public sealed class Bundle : Java.Lang.Object, IParcelable
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public Bundle(Bundle b)
        {
            if (b != null)
            {
                foreach (KeyValuePair<string, object> pair in b.values)
                {
                    values[pair.Key] = pair.Value;
                }
            }
        }

        public bool IsEmpty
        {
            get { return values.Count == 0; }
        }

        public ICollection<string> KeySet()
        {
            // A copy, so removing a key from it leaves the bundle as is, while Android's keySet is
            // a live view of the map.
            return new List<string>(values.Keys);
        }

        // The value as a Java object (a string is wrapped in Java.Lang.String), or null.
        public Java.Lang.Object Get(string key)
        {
            object value;
            // A null key throws ArgumentNullException from the Dictionary, whereas Android's
            // bundle accepts null as a key.
            if (!values.TryGetValue(key, out value) || value == null)
            {
                return null;
            }
            var javaObject = value as Java.Lang.Object;
            // Anything not stored as a Java object, even a System.String, comes back as the
            // private Boxed, so casting it to Java.Lang.String or Java.Lang.Integer, as the
            // binding allows, fails here.
            return javaObject ?? new Boxed(value);
        }

        internal object GetRaw(string key)
        {
            object value;
            values.TryGetValue(key, out value);
            return value;
        }

        internal void PutRaw(string key, object value)
        {
            values[key] = value;
        }

        public string GetString(string key)
        {
            object value = GetRaw(key);
            return value as string ?? (value is Java.Lang.String ? value.ToString() : null);
        }

        public int GetInt(string key, int defaultValue)
        {
            object value = GetRaw(key);
            return value is int ? (int)value : defaultValue;
        }

        public override string ToString()
        {
            var parts = new List<string>();
            foreach (KeyValuePair<string, object> pair in values)
            {
                parts.Add(pair.Key + "=" + Describe(pair.Value));
            }
            return "Bundle[{" + string.Join(", ", parts) + "}]";
        }

        internal static string Describe(object value)
        {
            var array = value as System.Array;
            if (array != null && !(value is string))
            {
                var items = new List<string>();
                foreach (object item in array)
                {
                    items.Add(item == null ? "null" : item.ToString());
                }
                return "[" + string.Join(", ", items) + "]";
            }
            var list = value as System.Collections.IList;
            if (list != null)
            {
                var items = new List<string>();
                foreach (object item in list)
                {
                    items.Add(item == null ? "null" : item.ToString());
                }
                return "[" + string.Join(", ", items) + "]";
            }
            return value == null ? "null" : value.ToString();
        }

        // A plain value handed out as a Java object; ToString gives the value's text as Java's
        // boxed types do.
        sealed class Boxed : Java.Lang.Object
        {
            readonly object value;

            public Boxed(object value)
            {
                this.value = value;
            }

            public override string ToString()
            {
                if (value is bool)
                {
                    return (bool)value ? "true" : "false";
                }
                return Describe(value);
            }

            public override bool Equals(object obj)
            {
                var other = obj as Boxed;
                return other != null ? Equals(other.value, value) : Equals(obj, value);
            }

            public override int GetHashCode()
            {
                return value.GetHashCode();
            }
        }
    }
}
