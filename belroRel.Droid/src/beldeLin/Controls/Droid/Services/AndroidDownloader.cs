using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using beldeLin.Controls.Services;
using Xamarin.Android.Net;

namespace beldeLin.Controls.Droid.Services
{
    /// <summary>
    /// Downloads documents over the native HTTP stack and keeps downloaded files in the app's
    /// external Download folder.
    /// </summary>
    public class AndroidDownloader : IDownloader
    {
        /// <summary>
        /// Blocks until the whole document is read; a failed download throws, so the caller can
        /// report it.
        /// </summary>
        public Stream DownloadWebStream(string URL, string documentName)
        {
            using (HttpClient client = new HttpClient(new AndroidClientHandler()))
            {
                byte[] content = Task.Run(() => client.GetByteArrayAsync(URL)).Result;
                return new MemoryStream(content);
            }
        }

        /// <summary>
        /// Writes the bytes under documentName, replacing an older copy, and returns the file's
        /// path.
        /// </summary>
        public async Task<string> AddBytesToFile(byte[] data, string documentName)
        {
            Java.IO.File folder = Application.Context.GetExternalFilesDir(Android.OS.Environment.DirectoryDownloads);
            folder.Mkdirs();
            string path = Path.Combine(folder.AbsolutePath, documentName);
            using (FileStream file = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                await file.WriteAsync(data, 0, data.Length);
            }
            return path;
        }

        /// <summary>
        /// Paths on Android are already absolute.
        /// </summary>
        public Task<string> GetAbsolutePathForiOS(string obtainedPath)
        {
            return Task.FromResult(obtainedPath);
        }

        public Task<bool> IsFileAvailable(string filePath, string filename)
        {
            return Task.FromResult(File.Exists(filePath));
        }
    }
}
