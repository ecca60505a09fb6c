// Stand-in plumbing (no public Android API): the app's one base context, as Android's
// ContextImpl is. It answers every context question from app-wide state: resources of the app
// assembly, folders under the app data folder, shared preferences files, system services and
// permissions as the device was started with.
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Print;
using Android.Views;

namespace AndroidStandIn
{
    internal sealed class AppBaseContext : Context
    {
        static AppBaseContext instance;

        AppBaseContext()
        {
        }

        public static AppBaseContext Instance
        {
            get { return instance ?? (instance = new AppBaseContext()); }
        }

        internal static void Reset()
        {
            instance = null;
        }

        public override Context ApplicationContext
        {
            get { return (Context)Android.App.Application.Current ?? this; }
        }

        public override AssetManager Assets
        {
            get { return AppResources.Assets; }
        }

        public override Resources Resources
        {
            get { return AppResources.Resources; }
        }

        public override string PackageName
        {
            get { return AppResources.PackageName; }
        }

        public override PackageManager PackageManager
        {
            get { return PackageManager.Instance; }
        }

        public override ContentResolver ContentResolver
        {
            get { return ContentResolver.Instance; }
        }

        public override Java.IO.File CacheDir
        {
            get { return Folder(Phone.CacheDir); }
        }

        public override Java.IO.File GetExternalFilesDir(string type)
        {
            string folder = Path.Combine(Phone.ExternalDir, "Android", "data", PackageName, "files");
            if (!string.IsNullOrEmpty(type))
            {
                folder = Path.Combine(folder, type);
            }
            return Folder(folder);
        }

        public override ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            return SharedPreferencesFile.Get(name);
        }

        public override void StartActivity(Intent intent)
        {
            ActivityStack.Start(this, intent);
        }

        public override Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case NotificationService:
                    return NotificationManager.Instance;
                case PrintService:
                    return PrintManager.Instance;
                case LayoutInflaterService:
                    return LayoutInflater.From(this);
                default:
                    return null;
            }
        }

        public override Permission CheckSelfPermission(string permission)
        {
            return Permissions.Check(permission);
        }

        static Java.IO.File Folder(string path)
        {
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }

    // The runtime permissions the app is given: the camera as the device was started
    // (--camera denied), notifications as the device was started (--notifications off), the rest
    // granted.
    internal static class Permissions
    {
        public static Permission Check(string permission)
        {
            if (permission == Android.Manifest.Permission.Camera && Phone.CameraDenied)
            {
                return Permission.Denied;
            }
            if (permission == Android.Manifest.Permission.PostNotifications && !Phone.NotificationsEnabled)
            {
                return Permission.Denied;
            }
            return Permission.Granted;
        }
    }
}
