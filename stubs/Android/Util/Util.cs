// Stand-in for Mono.Android's Android.Util types: Log (written to the device's log, which the
// device keeps as logcat.txt in the app data folder), DisplayMetrics (the device's screen),
// ComplexUnitType, TypedValue and IAttributeSet (the attributes of a view in a layout file).
using System;
using AndroidStandIn;

namespace Android.Util
{
    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
        Pt = 3,
        In = 4
    }

    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            switch (unit)
            {
                case ComplexUnitType.Px:
                    return value;
                case ComplexUnitType.Dip:
                    return value * metrics.Density;
                case ComplexUnitType.Sp:
                    return value * metrics.ScaledDensity;
                case ComplexUnitType.Pt:
                    return value * metrics.Xdpi / 72f;
                case ComplexUnitType.In:
                    return value * metrics.Xdpi;
                default:
                    // Any value other than the five units gets the millimetre formula here;
                    // Android returns 0 for a unit it does not know.
                    return value * metrics.Xdpi / 25.4f;
            }
        }
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public DisplayMetrics()
        {
            Density = Phone.Density;
            // ScaledDensity ignores the font scale, and Xdpi and Ydpi are the density bucket
            // rather than the screen's measured dots per inch, unlike on Android.
            ScaledDensity = Phone.Density;
            DensityDpi = (int)(Phone.Density * 160);
            Xdpi = DensityDpi;
            Ydpi = DensityDpi;
            WidthPixels = Phone.WidthPixels;
            HeightPixels = Phone.HeightPixels;
        }

        public float Density { get; set; }

        public float ScaledDensity { get; set; }

        public int DensityDpi { get; set; }

        public float Xdpi { get; set; }

        public float Ydpi { get; set; }

        public int WidthPixels { get; set; }

        public int HeightPixels { get; set; }
    }

    public interface IAttributeSet : Android.Runtime.IJavaObject
    {
    }

    public static class Log
    {
        public static int Verbose(string tag, string msg)
        {
            return Write("V", tag, msg);
        }

        public static int Debug(string tag, string msg)
        {
            return Write("D", tag, msg);
        }

        public static int Info(string tag, string msg)
        {
            return Write("I", tag, msg);
        }

        public static int Warn(string tag, string msg)
        {
            return Write("W", tag, msg);
        }

        public static int Error(string tag, string msg)
        {
            return Write("E", tag, msg);
        }

        static int Write(string level, string tag, string msg)
        {
            string line = DateTime.Now.ToString("MM-dd HH:mm:ss.fff") + " " + level + "/" + tag + ": " + msg;
            Logcat.Write(line);
            return line.Length;
        }
    }
}
