// Stand-in for Mono.Android's Android.Content.Context and ContextWrapper (and FileCreationMode):
// access to the app's resources, storage, services and activities. Here one app runs, so every
// context answers from the same app-wide state (AndroidStandIn.AppBaseContext): resources from the
// app assembly, folders under the app data folder, activities through the stand-in's activity
// stack.
using Android.Content.PM;
using Android.Content.Res;
using AndroidStandIn;

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";
        public const string NotificationService = "notification";
        public const string PrintService = "print";

        protected Context()
        {
        }

        public abstract Context ApplicationContext { get; }

        public abstract AssetManager Assets { get; }

        public abstract Resources Resources { get; }

        public abstract string PackageName { get; }

        public abstract PackageManager PackageManager { get; }

        public abstract ContentResolver ContentResolver { get; }

        public abstract Java.IO.File CacheDir { get; }

        public abstract Java.IO.File GetExternalFilesDir(string type);

        public abstract ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode);

        public abstract void StartActivity(Intent intent);

        public abstract Java.Lang.Object GetSystemService(string name);

        public abstract Permission CheckSelfPermission(string permission);
    }

    public class ContextWrapper : Context
    {
        protected ContextWrapper()
        {
        }

        public virtual Context BaseContext
        {
            // This stub always returns the one app-wide base context, whatever the subclass, while
            // Android's ContextWrapper returns the context given to its constructor or to
            // AttachBaseContext.
            get { return AppBaseContext.Instance; }
        }

        public override Context ApplicationContext
        {
            get { return BaseContext.ApplicationContext; }
        }

        public override AssetManager Assets
        {
            get { return BaseContext.Assets; }
        }

        public override Resources Resources
        {
            get { return BaseContext.Resources; }
        }

        public override string PackageName
        {
            get { return BaseContext.PackageName; }
        }

        public override PackageManager PackageManager
        {
            get { return BaseContext.PackageManager; }
        }

        public override ContentResolver ContentResolver
        {
            get { return BaseContext.ContentResolver; }
        }

        public override Java.IO.File CacheDir
        {
            get { return BaseContext.CacheDir; }
        }

        public override Java.IO.File GetExternalFilesDir(string type)
        {
            return BaseContext.GetExternalFilesDir(type);
        }

        public override ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            return BaseContext.GetSharedPreferences(name, mode);
        }

        public override void StartActivity(Intent intent)
        {
            ActivityStack.Start(this, intent);
        }

        public override Java.Lang.Object GetSystemService(string name)
        {
            return BaseContext.GetSystemService(name);
        }

        public override Permission CheckSelfPermission(string permission)
        {
            return BaseContext.CheckSelfPermission(permission);
        }
    }
}
