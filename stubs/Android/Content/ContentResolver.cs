// Stand-in for Mono.Android's Android.Content.ContentResolver: the app's access to content
// providers. Here the app only hands it to the secure settings (Settings.Secure.GetString).

namespace Android.Content
{
    public class ContentResolver : Java.Lang.Object
    {
        static ContentResolver instance;

        internal static ContentResolver Instance
        {
            get { return instance ?? (instance = new ContentResolver()); }
        }
    }
}
