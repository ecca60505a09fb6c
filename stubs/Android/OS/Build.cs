// Stand-in for Mono.Android's Android.OS.Build and BuildVersionCodes: what phone and Android
// version this is. Here a generic stand-in phone (or tablet, by the device's idiom) on
// Android 13 (API 33).
using AndroidStandIn;

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Lollipop = 21,
        LollipopMr1 = 22,
        M = 23,
        N = 24,
        NMr1 = 25,
        O = 26,
        OMr1 = 27,
        P = 28,
        Q = 29,
        R = 30,
        S = 31,
        SV2 = 32,
        Tiramisu = 33
    }

    public static class Build
    {
        public static string Manufacturer
        {
            get { return "StandIn"; }
        }

        public static string Brand
        {
            get { return "standin"; }
        }

        public static string Model
        {
            get { return Phone.IsTablet ? "StandIn Tablet" : "StandIn Phone"; }
        }

        public static string Device
        {
            get { return Phone.IsTablet ? "standin_tablet" : "standin_phone"; }
        }

        public static string Product
        {
            get { return Device; }
        }

        public static string Hardware
        {
            get { return "standin"; }
        }

        public static string Serial
        {
            get { return "unknown"; }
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

            public static int Sdk
            {
                get { return (int)SdkInt; }
            }
        }
    }
}
