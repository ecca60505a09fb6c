// Stand-in plumbing (no public Android API): the app's resources. The app assembly embeds its
// Android resources as "Resources/<folder>/<file>" and its assets as "Assets/<file>", and carries
// [assembly: ResourceDesigner("<ns>.Resource", IsApplication = true)] naming its generated
// Resource class, whose nested classes (Id, Layout, String, Color, Drawable, Dimension, ...) hold
// the ids. Ids map both ways by reflection over that class; values (strings, colours,
// dimensions, integers, booleans) come from the files of Resources/values; the package name and
// version from an embedded AndroidManifest.xml when there is one, else from the app assembly.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content.Res;
using Android.Runtime;

namespace AndroidStandIn
{
    public static class AppResources
    {
        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        internal static readonly XNamespace AppNs = "http://schemas.android.com/apk/res-auto";

        // Names of the Resource class's nested classes, by resource type.
        static readonly Dictionary<string, string> typeOfClass = new Dictionary<string, string>(StringComparer.Ordinal)
        {
            { "Animation", "anim" }, { "Animator", "animator" }, { "Array", "array" }, { "Attribute", "attr" },
            { "Boolean", "bool" }, { "Color", "color" }, { "Dimension", "dimen" }, { "Dimen", "dimen" },
            { "Drawable", "drawable" }, { "Font", "font" }, { "Id", "id" }, { "Integer", "integer" },
            { "Layout", "layout" }, { "Menu", "menu" }, { "Mipmap", "mipmap" }, { "Plurals", "plurals" },
            { "Raw", "raw" }, { "String", "string" }, { "Style", "style" }, { "Xml", "xml" }
        };

        // System dimensions a phone reports, by name, in dp.
        static readonly Dictionary<string, float> systemDimens = new Dictionary<string, float>
        {
            { "navigation_bar_height", 48 }, { "navigation_bar_width", 48 }, { "status_bar_height", 24 }, { "action_bar_size", 56 }
        };

        const int SystemDimenBase = 0x01050100;

        static Assembly appAssembly;
        static Dictionary<string, Dictionary<string, int>> ids;
        static Dictionary<int, KeyValuePair<string, string>> names;
        static Dictionary<string, string> embedded;
        static Dictionary<string, string> values;
        static Resources resources;
        static AssetManager assets;
        static string packageName;
        static string versionName;
        static long versionCode;
        static int nextSyntheticId;

        internal static Resources Resources
        {
            get { return resources ?? (resources = new Resources()); }
        }

        internal static AssetManager Assets
        {
            get { return assets ?? (assets = new AssetManager()); }
        }

        internal static string PackageName
        {
            get
            {
                EnsureLoaded();
                return packageName;
            }
        }

        internal static string VersionName
        {
            get
            {
                EnsureLoaded();
                return versionName;
            }
        }

        internal static long VersionCode
        {
            get
            {
                EnsureLoaded();
                return versionCode;
            }
        }

        // Reads the app's resources; the app assembly is the one whose ResourceDesigner attribute
        // says IsApplication, else the given one.
        public static void Load(Assembly app)
        {
            appAssembly = app;
            ids = new Dictionary<string, Dictionary<string, int>>();
            names = new Dictionary<int, KeyValuePair<string, string>>();
            embedded = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            values = new Dictionary<string, string>(StringComparer.Ordinal);
            nextSyntheticId = 0x7f7f0000;
            resources = null;
            assets = null;

            if (app != null)
            {
                foreach (string name in app.GetManifestResourceNames())
                {
                    embedded[name.Replace('\\', '/')] = name;
                }
                ReadDesigner(app);
                ReadValues();
            }
            ReadManifest(app);
        }

        public static void Reset()
        {
            appAssembly = null;
            ids = null;
            names = null;
            embedded = null;
            values = null;
            resources = null;
            assets = null;
            packageName = null;
        }

        static void EnsureLoaded()
        {
            if (ids == null)
            {
                Load(FindAppAssembly());
            }
        }

        static Assembly FindAppAssembly()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                ResourceDesignerAttribute designer;
                try
                {
                    designer = assembly.GetCustomAttributes<ResourceDesignerAttribute>().FirstOrDefault(a => a.IsApplication);
                }
                catch (Exception)
                {
                    continue;
                }
                if (designer != null)
                {
                    return assembly;
                }
            }
            return null;
        }

        static void ReadDesigner(Assembly app)
        {
            ResourceDesignerAttribute designer = app.GetCustomAttributes<ResourceDesignerAttribute>().FirstOrDefault(a => a.IsApplication)
                ?? app.GetCustomAttributes<ResourceDesignerAttribute>().FirstOrDefault();
            Type resourceClass = designer == null ? null : app.GetType(designer.FullName);
            if (resourceClass == null)
            {
                return;
            }
            foreach (Type nested in resourceClass.GetNestedTypes())
            {
                string type;
                if (!typeOfClass.TryGetValue(nested.Name, out type))
                {
                    type = nested.Name.ToLowerInvariant();
                }
                Dictionary<string, int> byName;
                if (!ids.TryGetValue(type, out byName))
                {
                    byName = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                    ids[type] = byName;
                }
                foreach (FieldInfo field in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (field.FieldType != typeof(int))
                    {
                        continue;
                    }
                    int id = (int)field.GetValue(null);
                    byName[field.Name] = id;
                    if (!names.ContainsKey(id))
                    {
                        names[id] = new KeyValuePair<string, string>(type, field.Name);
                    }
                }
            }
        }

        static void ReadValues()
        {
            // The default folder "values" wins over qualified ones such as "values-v21".
            IEnumerable<string> files = embedded.Keys
                .Where(k => k.StartsWith("Resources/values", StringComparison.OrdinalIgnoreCase) && k.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                .OrderBy(k => k.StartsWith("Resources/values/", StringComparison.OrdinalIgnoreCase) ? 1 : 0);
            foreach (string file in files)
            {
                XDocument document = LoadXml(file);
                if (document == null || document.Root == null)
                {
                    continue;
                }
                foreach (XElement element in document.Root.Elements())
                {
                    string name = (string)element.Attribute("name");
                    if (name == null)
                    {
                        continue;
                    }
                    string type = element.Name.LocalName;
                    if (type == "item")
                    {
                        type = (string)element.Attribute("type") ?? "item";
                    }
                    values[type + "/" + name] = element.Value;
                }
            }
        }

        static void ReadManifest(Assembly app)
        {
            packageName = null;
            versionName = null;
            versionCode = 1;
            XDocument manifest = null;
            if (embedded != null)
            {
                string key = embedded.Keys.FirstOrDefault(k => k.EndsWith("AndroidManifest.xml", StringComparison.OrdinalIgnoreCase));
                if (key != null)
                {
                    manifest = LoadXml(key);
                }
            }
            if (manifest != null && manifest.Root != null)
            {
                packageName = (string)manifest.Root.Attribute("package");
                versionName = (string)manifest.Root.Attribute(AndroidNs + "versionName");
                long.TryParse((string)manifest.Root.Attribute(AndroidNs + "versionCode"), out versionCode);
            }
            if (packageName == null)
            {
                packageName = app == null ? "app" : app.GetName().Name.ToLowerInvariant();
            }
            if (versionName == null)
            {
                Version version = app == null ? null : app.GetName().Version;
                versionName = version == null ? "1.0" : version.ToString(3);
            }
            if (versionCode <= 0)
            {
                versionCode = 1;
            }
        }

        internal static XDocument LoadXml(string logicalName)
        {
            using (Stream stream = OpenEmbedded(logicalName))
            {
                return stream == null ? null : XDocument.Load(stream);
            }
        }

        // An embedded resource by its logical name, any letter case; null when absent.
        internal static Stream OpenEmbedded(string logicalName)
        {
            EnsureLoaded();
            string actual;
            if (embedded == null || appAssembly == null || !embedded.TryGetValue(logicalName, out actual))
            {
                return null;
            }
            return appAssembly.GetManifestResourceStream(actual);
        }

        internal static IEnumerable<string> EmbeddedNames(string prefix)
        {
            EnsureLoaded();
            return embedded == null ? Enumerable.Empty<string>() : embedded.Keys.Where(k => k.StartsWith(prefix, StringComparison.OrdinalIgnoreCase));
        }

        // The first XML resource of Resources/xml whose root element has this name.
        internal static XDocument FindXml(string rootName)
        {
            foreach (string name in EmbeddedNames("Resources/xml/").OrderBy(n => n, StringComparer.Ordinal))
            {
                XDocument document = LoadXml(name);
                if (document != null && document.Root != null && document.Root.Name.LocalName == rootName)
                {
                    return document;
                }
            }
            return null;
        }

        internal static int GetId(string type, string name)
        {
            EnsureLoaded();
            Dictionary<string, int> byName;
            int id;
            if (ids.TryGetValue(type, out byName) && byName.TryGetValue(name, out id))
            {
                return id;
            }
            return 0;
        }

        // The id of "@+id/name": the app's when it has one, else a new one kept for the name.
        internal static int GetOrMakeId(string name)
        {
            int id = GetId("id", name);
            if (id != 0)
            {
                return id;
            }
            Dictionary<string, int> byName;
            if (!ids.TryGetValue("id", out byName))
            {
                byName = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                ids["id"] = byName;
            }
            // Android gives each "@+id" name its id when the app is built; here a name missing
            // from the Resource class gets a new id at run time, counting up from 0x7f7f0000, and
            // keeps it only until the next Load.
            id = nextSyntheticId++;
            byName[name] = id;
            names[id] = new KeyValuePair<string, string>("id", name);
            return id;
        }

        // The type and name of an id, or null.
        internal static KeyValuePair<string, string>? GetName(int id)
        {
            EnsureLoaded();
            KeyValuePair<string, string> name;
            if (names.TryGetValue(id, out name))
            {
                return name;
            }
            foreach (KeyValuePair<string, float> system in systemDimens)
            {
                if (SystemDimenId(system.Key) == id)
                {
                    return new KeyValuePair<string, string>("dimen", system.Key);
                }
            }
            return null;
        }

        internal static int SystemIdentifier(string name, string type)
        {
            if (type == "dimen" && systemDimens.ContainsKey(name))
            {
                return SystemDimenId(name);
            }
            return 0;
        }

        static int SystemDimenId(string name)
        {
            return SystemDimenBase + systemDimens.Keys.ToList().IndexOf(name);
        }

        /// <summary>
        /// Each of the four known system dimensions has one fixed dp size here, whereas Android
        /// takes status and navigation bar sizes from the device's own resources; any other system
        /// dimension, like any type but dimen in SystemIdentifier, is unknown here and gives null
        /// or 0.
        /// </summary>
        internal static float? SystemDimenDp(int id)
        {
            foreach (KeyValuePair<string, float> system in systemDimens)
            {
                if (SystemDimenId(system.Key) == id)
                {
                    return system.Value;
                }
            }
            return null;
        }

        // The raw text of a value resource ("string/name"), references followed; null when absent.
        internal static string GetValue(string type, string name)
        {
            EnsureLoaded();
            string raw;
            for (int depth = 0; depth < 10; depth++)
            {
                if (!values.TryGetValue(type + "/" + name, out raw))
                {
                    return null;
                }
                KeyValuePair<string, string>? reference = ParseReference(raw.Trim());
                if (reference == null)
                {
                    return raw;
                }
                type = reference.Value.Key;
                name = reference.Value.Value;
            }
            return null;
        }

        // "@type/name" or "@+id/name" as (type, name); null for anything else.
        internal static KeyValuePair<string, string>? ParseReference(string text)
        {
            if (text == null || !text.StartsWith("@", StringComparison.Ordinal))
            {
                return null;
            }
            string body = text.Substring(1).TrimStart('+');
            int slash = body.IndexOf('/');
            if (slash < 0)
            {
                return null;
            }
            string type = body.Substring(0, slash);
            int colon = type.IndexOf(':');
            if (colon >= 0)
            {
                type = type.Substring(colon + 1);
            }
            return new KeyValuePair<string, string>(type, body.Substring(slash + 1));
        }

        // A string attribute value: literal text, or "@string/name" resolved.
        internal static string ResolveText(string text)
        {
            KeyValuePair<string, string>? reference = ParseReference(text);
            if (reference != null && reference.Value.Key == "string")
            {
                return Unescape(GetValue("string", reference.Value.Value) ?? text);
            }
            return text;
        }

        internal static string Unescape(string text)
        {
            if (text == null)
            {
                return null;
            }
            text = text.Trim();
            if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
            {
                text = text.Substring(1, text.Length - 2);
            }
            return text.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n").Replace("\\t", "\t");
        }

        // A colour attribute value: "#RGB", "#ARGB", "#RRGGBB", "#AARRGGBB", "@color/name" or
        // "@android:color/name"; null when it is none of these.
        internal static int? ResolveColor(string text)
        {
            if (text == null)
            {
                return null;
            }
            text = text.Trim();
            KeyValuePair<string, string>? reference = ParseReference(text);
            if (reference != null)
            {
                if (text.StartsWith("@android:", StringComparison.Ordinal))
                {
                    return SystemColor(reference.Value.Value);
                }
                if (reference.Value.Key != "color")
                {
                    return null;
                }
                return ResolveColor(GetValue("color", reference.Value.Value));
            }
            return ParseColor(text);
        }

        internal static int? ParseColor(string text)
        {
            if (text == null || !text.StartsWith("#", StringComparison.Ordinal))
            {
                return null;
            }
            string hex = text.Substring(1);
            uint value;
            if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
            {
                return null;
            }
            switch (hex.Length)
            {
                case 3:
                    return unchecked((int)(0xff000000 | Expand(value >> 8) << 16 | Expand((value >> 4) & 0xf) << 8 | Expand(value & 0xf)));
                case 4:
                    return unchecked((int)(Expand(value >> 12) << 24 | Expand((value >> 8) & 0xf) << 16 | Expand((value >> 4) & 0xf) << 8 | Expand(value & 0xf)));
                case 6:
                    return unchecked((int)(0xff000000 | value));
                case 8:
                    return unchecked((int)value);
                default:
                    return null;
            }
        }

        static uint Expand(uint nibble)
        {
            return nibble << 4 | nibble;
        }

        static int? SystemColor(string name)
        {
            switch (name)
            {
                case "white":
                    return unchecked((int)0xffffffff);
                case "black":
                    return unchecked((int)0xff000000);
                case "transparent":
                    return 0;
                case "darker_gray":
                    return unchecked((int)0xffaaaaaa);
                default:
                    return null;
            }
        }

        // A dimension ("12dp", "12dip", "12sp", "12px", "12pt", "1in", "1mm", "@dimen/name") in
        // pixels; null when it is none of these.
        internal static float? ResolveDimension(string text)
        {
            if (text == null)
            {
                return null;
            }
            text = text.Trim();
            KeyValuePair<string, string>? reference = ParseReference(text);
            if (reference != null)
            {
                return reference.Value.Key == "dimen" ? ResolveDimension(GetValue("dimen", reference.Value.Value)) : null;
            }
            string[] units = { "dip", "dp", "sp", "px", "pt", "in", "mm" };
            foreach (string unit in units)
            {
                if (text.EndsWith(unit, StringComparison.Ordinal))
                {
                    float number;
                    if (!float.TryParse(text.Substring(0, text.Length - unit.Length), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    {
                        return null;
                    }
                    switch (unit)
                    {
                        case "px":
                            return number;
                        // pt, in and mm take density × 160 as the dots per inch here, whereas
                        // Android converts them with the screen's measured xdpi, so on a device
                        // whose xdpi differs from that figure Android's pixel sizes would differ.
                        case "pt":
                            return number * Phone.Density * 160f / 72f;
                        case "in":
                            return number * Phone.Density * 160f;
                        case "mm":
                            return number * Phone.Density * 160f / 25.4f;
                        // dp, dip and sp all scale by density alone, so sp here ignores the user's
                        // font scale, which Android applies to sp through scaledDensity.
                        default:
                            return number * Phone.Density;
                    }
                }
            }
            return null;
        }
    }
}
