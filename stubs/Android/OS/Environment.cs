// Stand-in for Mono.Android's Android.OS.Environment: the shared ("external") storage. Here it
// is the folder "external" in the app data folder, emulated as on current phones.
using System.IO;
using AndroidStandIn;

namespace Android.OS
{
    public static class Environment
    {
        public const string MediaMounted = "mounted";

        public static readonly string DirectoryPictures = "Pictures";
        public static readonly string DirectoryDownloads = "Download";
        public static readonly string DirectoryDocuments = "Documents";
        public static readonly string DirectoryDcim = "DCIM";
        public static readonly string DirectoryMovies = "Movies";
        public static readonly string DirectoryMusic = "Music";

        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                Directory.CreateDirectory(Phone.ExternalDir);
                return new Java.IO.File(Phone.ExternalDir);
            }
        }

        public static Java.IO.File DataDirectory
        {
            get { return new Java.IO.File(Phone.DataDir); }
        }

        public static bool IsExternalStorageEmulated
        {
            get { return true; }
        }

        public static bool IsExternalStorageRemovable
        {
            get { return false; }
        }

        public static string ExternalStorageState
        {
            get { return MediaMounted; }
        }

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            return new Java.IO.File(Path.Combine(Phone.ExternalDir, type ?? string.Empty));
        }
    }
}
