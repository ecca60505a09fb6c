// Stand-in plumbing (no Android API): the phone's settings that the device program chooses at
// start (app data folder, picture folder, screen, idiom, permissions, notifications) and the
// folders of the app's storage under the data folder. The device sets them through Configure;
// until then they come from the environment variables the other stand-ins read too.
using System;
using System.IO;

namespace AndroidStandIn
{
    public static class Phone
    {
        static string dataDir;
        static string picturesDir;

        static Phone()
        {
            Reset();
        }

        // The app data folder (BELROREL_DATA_DIR), full path.
        public static string DataDir
        {
            get { return dataDir ?? FromEnvironment("BELROREL_DATA_DIR", "appdata"); }
        }

        // The folder whose pictures the camera and the gallery give (BELROREL_PICTURES_DIR).
        public static string PicturesDir
        {
            get { return picturesDir ?? FromEnvironment("BELROREL_PICTURES_DIR", Path.Combine(DataDir, "Pictures")); }
        }

        public static double WidthDp { get; private set; }

        public static double HeightDp { get; private set; }

        // Pixels per dp.
        public static float Density { get; private set; }

        public static bool IsTablet { get; private set; }

        public static bool NotificationsEnabled { get; private set; }

        public static bool CameraDenied
        {
            get
            {
                return string.Equals(Environment.GetEnvironmentVariable("BELROREL_CAMERA_PERMISSION"), "denied", StringComparison.OrdinalIgnoreCase);
            }
        }

        public static int WidthPixels
        {
            get { return (int)Math.Round(WidthDp * Density); }
        }

        public static int HeightPixels
        {
            get { return (int)Math.Round(HeightDp * Density); }
        }

        // The app's private files (Context.FilesDir), also the .NET "personal" folder.
        public static string FilesDir
        {
            get { return Path.Combine(DataDir, "files"); }
        }

        public static string CacheDir
        {
            get { return Path.Combine(DataDir, "cache"); }
        }

        // The shared storage (Environment.ExternalStorageDirectory).
        public static string ExternalDir
        {
            get { return Path.Combine(DataDir, "external"); }
        }

        public static string SharedPrefsDir
        {
            get { return Path.Combine(DataDir, "shared_prefs"); }
        }

        public static void Configure(string data, string pictures, double widthDp, double heightDp, float density, bool tablet, bool notificationsEnabled)
        {
            dataDir = Path.GetFullPath(data);
            picturesDir = Path.GetFullPath(pictures);
            WidthDp = widthDp;
            HeightDp = heightDp;
            Density = density;
            IsTablet = tablet;
            NotificationsEnabled = notificationsEnabled;
        }

        public static void Reset()
        {
            dataDir = null;
            picturesDir = null;
            WidthDp = 360;
            HeightDp = 740;
            Density = 3f;
            IsTablet = false;
            NotificationsEnabled = true;
        }

        static string FromEnvironment(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return Path.GetFullPath(string.IsNullOrEmpty(value) ? fallback : value);
        }
    }
}
