// Stand-in for Mono.Android's Android.Manifest (permission names) and Android.Resource (the
// system's own resource ids the app names).
namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    public static class Resource
    {
        public static class Drawable
        {
            public const int StatEvent = 0x01080081;
        }

        public static class Id
        {
            public const int Content = 0x01020002;
        }
    }
}
