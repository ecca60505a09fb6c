// Stand-in for the document scanner SDK's file helper (Net.Doo.Snap.Util.FileChooserUtils):
// the file path behind a file or content Uri, as the phone's file chooser hands them over (null
// when the Uri stands for no file).
using Android.Content;
using AndroidStandIn;

namespace Net.Doo.Snap.Util
{
    public static class FileChooserUtils
    {
        public static string GetPath(Context context, Android.Net.Uri uri)
        {
            return ContentUris.ResolveFile(uri);
        }
    }
}
