// Stand-in for Mono.Android's Android.Content.Res.Resources, AssetManager and Configuration: the
// app's resources by id and its assets by name. Here they come from the app assembly's embedded
// resources (see AndroidStandIn.AppResources); the screen metrics from the device's options.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.Util;
using AndroidStandIn;

namespace Android.Content.Res
{
    public enum Orientation
    {
        Undefined = 0,
        Portrait = 1,
        Landscape = 2
    }

    public class Configuration : Java.Lang.Object
    {
        public Orientation Orientation
        {
            get { return Phone.WidthDp > Phone.HeightDp ? Orientation.Landscape : Orientation.Portrait; }
        }

        public int ScreenWidthDp
        {
            get { return (int)Phone.WidthDp; }
        }

        public int ScreenHeightDp
        {
            get { return (int)Phone.HeightDp; }
        }

        public int SmallestScreenWidthDp
        {
            get { return (int)Math.Min(Phone.WidthDp, Phone.HeightDp); }
        }

        public float FontScale
        {
            get { return 1f; }
        }
    }

    public class Resources : Java.Lang.Object
    {
        internal Resources()
        {
        }

        public DisplayMetrics DisplayMetrics
        {
            get { return new DisplayMetrics(); }
        }

        public Configuration Configuration
        {
            get { return new Configuration(); }
        }

        public string GetString(int id)
        {
            string value = AppResources.GetValue("string", NameOf(id, "string"));
            if (value == null)
            {
                throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
            }
            return AppResources.Unescape(value);
        }

        public string GetString(int id, params Java.Lang.Object[] formatArgs)
        {
            return JavaFormat(GetString(id), formatArgs);
        }

        public Java.Lang.ICharSequence GetText(int id)
        {
            return new Java.Lang.String(GetString(id));
        }

        [Obsolete("deprecated")]
        public int GetColor(int id)
        {
            int? color = AppResources.ResolveColor("@color/" + NameOf(id, "color"));
            if (color == null)
            {
                throw new NotFoundException("Color resource ID #0x" + id.ToString("x"));
            }
            return color.Value;
        }

        public int GetColor(int id, Theme theme)
        {
            return GetColor(id);
        }

        public float GetDimension(int id)
        {
            float? system = AppResources.SystemDimenDp(id);
            if (system != null)
            {
                return system.Value * Phone.Density;
            }
            float? value = AppResources.ResolveDimension("@dimen/" + NameOf(id, "dimen"));
            if (value == null)
            {
                throw new NotFoundException("Dimension resource ID #0x" + id.ToString("x"));
            }
            return value.Value;
        }

        public int GetDimensionPixelSize(int id)
        {
            float value = GetDimension(id);
            int size = (int)(value + 0.5f);
            return size == 0 && value > 0 ? 1 : size;
        }

        public int GetDimensionPixelOffset(int id)
        {
            return (int)GetDimension(id);
        }

        public int GetInteger(int id)
        {
            string value = AppResources.GetValue("integer", NameOf(id, "integer"));
            int result;
            if (value == null || !int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                throw new NotFoundException("Integer resource ID #0x" + id.ToString("x"));
            }
            return result;
        }

        public bool GetBoolean(int id)
        {
            string value = AppResources.GetValue("bool", NameOf(id, "bool"));
            if (value == null)
            {
                throw new NotFoundException("Boolean resource ID #0x" + id.ToString("x"));
            }
            return value.Trim() == "true";
        }

        // The id of a named resource; for the system package "android" the few system
        // dimensions a phone reports (navigation_bar_height, status_bar_height), else 0.
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            if (defPackage == "android")
            {
                return AppResources.SystemIdentifier(name, defType);
            }
            return AppResources.GetId(defType, name);
        }

        public string GetResourceName(int resid)
        {
            KeyValuePair<string, string>? name = AppResources.GetName(resid);
            if (name == null)
            {
                throw new NotFoundException("Unable to find resource ID #0x" + resid.ToString("x"));
            }
            return AppResources.PackageName + ":" + name.Value.Key + "/" + name.Value.Value;
        }

        public string GetResourceEntryName(int resid)
        {
            KeyValuePair<string, string>? name = AppResources.GetName(resid);
            if (name == null)
            {
                throw new NotFoundException("Unable to find resource ID #0x" + resid.ToString("x"));
            }
            return name.Value.Value;
        }

        public string GetResourceTypeName(int resid)
        {
            KeyValuePair<string, string>? name = AppResources.GetName(resid);
            if (name == null)
            {
                throw new NotFoundException("Unable to find resource ID #0x" + resid.ToString("x"));
            }
            return name.Value.Key;
        }

        public Stream OpenRawResource(int id)
        {
            string name = NameOf(id, null);
            string file = AppResources.EmbeddedNames("Resources/").FirstOrDefault(n => Path.GetFileNameWithoutExtension(n).Equals(name, StringComparison.OrdinalIgnoreCase) && (n.StartsWith("Resources/raw", StringComparison.OrdinalIgnoreCase) || n.StartsWith("Resources/drawable", StringComparison.OrdinalIgnoreCase) || n.StartsWith("Resources/mipmap", StringComparison.OrdinalIgnoreCase)));
            Stream stream = file == null ? null : AppResources.OpenEmbedded(file);
            if (stream == null)
            {
                throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            }
            return stream;
        }

        static string NameOf(int id, string expectedType)
        {
            KeyValuePair<string, string>? name = AppResources.GetName(id);
            if (name == null || (expectedType != null && name.Value.Key != expectedType))
            {
                throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            }
            return name.Value.Value;
        }

        // Java's String.format for the common %s, %d, %f and positional %1$s forms.
        internal static string JavaFormat(string format, object[] args)
        {
            if (args == null || args.Length == 0)
            {
                return format;
            }
            var result = new System.Text.StringBuilder();
            int next = 0;
            for (int i = 0; i < format.Length; i++)
            {
                char c = format[i];
                if (c != '%' || i + 1 >= format.Length)
                {
                    result.Append(c);
                    continue;
                }
                if (format[i + 1] == '%')
                {
                    result.Append('%');
                    i++;
                    continue;
                }
                int j = i + 1;
                int index = -1;
                int digits = j;
                while (digits < format.Length && char.IsDigit(format[digits]))
                {
                    digits++;
                }
                if (digits < format.Length && format[digits] == '$' && digits > j)
                {
                    index = int.Parse(format.Substring(j, digits - j), CultureInfo.InvariantCulture) - 1;
                    j = digits + 1;
                }
                while (j < format.Length && !char.IsLetter(format[j]))
                {
                    j++;
                }
                if (j >= format.Length)
                {
                    result.Append(format.Substring(i));
                    break;
                }
                object arg = index >= 0 ? (index < args.Length ? args[index] : null) : (next < args.Length ? args[next++] : null);
                result.Append(arg == null ? "null" : arg.ToString());
                i = j;
            }
            return result.ToString();
        }

        public class Theme : Java.Lang.Object
        {
        }

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }

    public sealed class AssetManager : Java.Lang.Object
    {
        internal AssetManager()
        {
        }

        // An asset of the app (embedded as "Assets/<fileName>").
        public Stream Open(string fileName)
        {
            Stream stream = AppResources.OpenEmbedded("Assets/" + fileName.TrimStart('/'));
            if (stream == null)
            {
                throw new Java.IO.FileNotFoundException(fileName);
            }
            return stream;
        }

        internal bool Exists(string fileName)
        {
            using (Stream stream = AppResources.OpenEmbedded("Assets/" + fileName.TrimStart('/')))
            {
                return stream != null;
            }
        }

        public string[] List(string path)
        {
            string prefix = "Assets/" + (string.IsNullOrEmpty(path) ? string.Empty : path.Trim('/') + "/");
            return AppResources.EmbeddedNames(prefix)
                .Select(n => n.Substring(prefix.Length).Split('/')[0])
                .Distinct()
                .ToArray();
        }
    }
}
