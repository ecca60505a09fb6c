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
        Mcc = 1,
        Mnc = 2,
        Locale = 4,
        Touchscreen = 8,
        Keyboard = 16,
        KeyboardHidden = 32,
        Navigation = 64,
        Orientation = 128,
        ScreenLayout = 256,
        UiMode = 512,
        ScreenSize = 1024,
        SmallestScreenSize = 2048,
        Density = 4096,
        LayoutDirection = 8192,
        FontScale = 1073741824
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        User = 2,
        Behind = 3,
        Sensor = 4,
        Nosensor = 5,
        SensorLandscape = 6,
        SensorPortrait = 7,
        ReverseLandscape = 8,
        ReversePortrait = 9,
        FullSensor = 10,
        UserLandscape = 11,
        UserPortrait = 12,
        FullUser = 13,
        Locked = 14
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 1,
        MetaData = 128
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }

        public string VersionName { get; set; }

        [Obsolete("deprecated")]
        public int VersionCode { get; set; }

        public long LongVersionCode { get; set; }

        public long FirstInstallTime { get; set; }

        public long LastUpdateTime { get; set; }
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
            return new PackageInfo
            {
                PackageName = packageName,
                VersionName = AppResources.VersionName,
                VersionCode = (int)AppResources.VersionCode,
                LongVersionCode = AppResources.VersionCode
            };
        }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            return GetPackageInfo(packageName, (int)flags);
        }

        public Permission CheckPermission(string permName, string packageName)
        {
            return Permissions.Check(permName);
        }

        public bool HasSystemFeature(string name)
        {
            return true;
        }

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }
}
