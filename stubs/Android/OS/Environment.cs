// Stand-in for Mono.Android's Android.OS.Environment: the shared ("external") storage. Here it
// is the folder "external" in the app data folder, emulated as on current phones.
using System.IO;
using AndroidStandIn;

namespace Android.OS
{
    public static class Environment
    {
        public static readonly string DirectoryDownloads = "Download";

        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                Directory.CreateDirectory(Phone.ExternalDir);
                return new Java.IO.File(Phone.ExternalDir);
            }
        }

        public static bool IsExternalStorageEmulated
        {
            get { return true; }
        }
    }
}
