// Stand-in for Mono.Android's Android.OS.Build and BuildVersionCodes: what phone and Android
// version this is. Here a generic stand-in phone (or tablet, by the device's idiom) on
// Android 13 (API 33).
using AndroidStandIn;

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Tiramisu = 33
    }

    public static class Build
    {
        public static string Manufacturer
        {
            get { return "StandIn"; }
        }

        public static string Model
        {
            get { return Phone.IsTablet ? "StandIn Tablet" : "StandIn Phone"; }
        }

        public static class VERSION
        {
            public static string Release
            {
                get { return "13"; }
            }

            public static BuildVersionCodes SdkInt
            {
                get { return BuildVersionCodes.Tiramisu; }
            }
        }
    }
}
