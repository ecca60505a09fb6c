// Stand-in for Mono.Android's Android.Content.Res.Resources and AssetManager: the
// app's resources by id and its assets by name. Here they come from the app assembly's embedded
// resources (see AndroidStandIn.AppResources); the screen metrics from the device's options.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Util;
using AndroidStandIn;

namespace Android.Content.Res
{
    /// <summary>
    /// Gives colours and dimensions for resource ids by looking up their names in the app's
    /// embedded resources, and throws NotFoundException for an unknown id or one of another type.
    /// </summary>
    public class Resources : Java.Lang.Object
    {
        internal Resources()
        {
        }

        public DisplayMetrics DisplayMetrics
        {
            get { return new DisplayMetrics(); }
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
            // Rounds by adding 0.5 and truncating, so a negative dimension such as -1.3 gives 0
            // here, whereas Android rounds it away from zero and gives -1.
            int size = (int)(value + 0.5f);
            return size == 0 && value > 0 ? 1 : size;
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

        static string NameOf(int id, string expectedType)
        {
            KeyValuePair<string, string>? name = AppResources.GetName(id);
            if (name == null || (expectedType != null && name.Value.Key != expectedType))
            {
                throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            }
            return name.Value.Value;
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

        internal bool Exists(string fileName)
        {
            using (Stream stream = AppResources.OpenEmbedded("Assets/" + fileName.TrimStart('/')))
            {
                return stream != null;
            }
        }
    }
}
