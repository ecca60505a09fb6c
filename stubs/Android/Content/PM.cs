// Stand-in for Mono.Android's Android.Content.PM types: PackageManager and PackageInfo (the
// installed app's name and version, from its manifest), Permission, and the enums the activity
// attributes use (ConfigChanges, LaunchMode, ScreenOrientation).
using System;
using AndroidStandIn;

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024
    }

    public enum LaunchMode
    {
        SingleTop = 1
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Portrait = 1,
        User = 2
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }

        public string VersionName { get; set; }

        [Obsolete("deprecated")]
        public int VersionCode { get; set; }

        public long LongVersionCode { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        static PackageManager instance;

        internal static PackageManager Instance
        {
            get { return instance ?? (instance = new PackageManager()); }
        }

        // Only the app itself is installed.
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            if (packageName != AppResources.PackageName)
            {
                throw new NameNotFoundException(packageName);
            }
            // This stub ignores the flags and never fills in the activities, permissions or
            // signatures that Android's PackageInfo carries when the flags ask for them.
            return new PackageInfo
            {
                PackageName = packageName,
                VersionName = AppResources.VersionName,
                VersionCode = (int)AppResources.VersionCode,
                LongVersionCode = AppResources.VersionCode
            };
        }

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }
}
