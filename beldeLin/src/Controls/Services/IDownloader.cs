/*
 * Declares download, file write, path and availability calls; every member except
 * DownloadWebStream returns a Task of string or bool.
 */
using Xamarin.Forms;
using System.Threading.Tasks;
using System.IO;

namespace beldeLin.Controls.Services
{
    public interface IDownloader
    {
        Stream DownloadWebStream(string URL, string documentName);
        System.Threading.Tasks.Task<string> AddBytesToFile(byte[] data, string documentName);
        System.Threading.Tasks.Task<string> GetAbsolutePathForiOS(string obtainedPath);

        System.Threading.Tasks.Task<bool> IsFileAvailable(string filePath, string filename);
    }
}
