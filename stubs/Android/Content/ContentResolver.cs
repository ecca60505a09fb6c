// Stand-in for Mono.Android's Android.Content.ContentResolver: opens the content behind a URI.
// Here file URIs, the app's FileProvider URIs and the gallery's media URIs all stand for files
// on disk (see AndroidStandIn.ContentUris).
using System.IO;
using AndroidStandIn;

namespace Android.Content
{
    public class ContentResolver : Java.Lang.Object
    {
        public const string SchemeContent = "content";
        public const string SchemeFile = "file";

        static ContentResolver instance;

        internal static ContentResolver Instance
        {
            get { return instance ?? (instance = new ContentResolver()); }
        }

        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            return File.OpenRead(FileOf(uri));
        }

        public Stream OpenOutputStream(Android.Net.Uri uri)
        {
            string path = FileOf(uri);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return new FileStream(path, FileMode.Create, FileAccess.Write);
        }

        public string GetType(Android.Net.Uri uri)
        {
            string path = ContentUris.ResolveFile(uri);
            if (path == null)
            {
                return null;
            }
            string extension = Path.GetExtension(path).TrimStart('.');
            return Android.Webkit.MimeTypeMap.Singleton.GetMimeTypeFromExtension(extension.ToLowerInvariant());
        }

        static string FileOf(Android.Net.Uri uri)
        {
            string path = ContentUris.ResolveFile(uri);
            if (path == null)
            {
                throw new Java.IO.FileNotFoundException("No content provider: " + uri);
            }
            if (!File.Exists(path) && !Directory.Exists(Path.GetDirectoryName(path) ?? "/"))
            {
                throw new Java.IO.FileNotFoundException(path + ": open failed: ENOENT (No such file or directory)");
            }
            return path;
        }
    }
}
