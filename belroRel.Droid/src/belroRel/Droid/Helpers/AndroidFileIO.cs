using System;
using System.IO;
using beldeLin.Utilities.FileIO;
using belroRel.Droid.Helpers;
using Xamarin.Forms;

[assembly: Dependency(typeof(AndroidFileIO))]
namespace belroRel.Droid.Helpers
{
    /// <summary>
    /// Files of the app's personal folder, where the scanner keeps its pages and PDF. A bare file
    /// name means a file in that folder. Failures return false or an empty path.
    /// </summary>
    public class AndroidFileIO : IFileIO
    {
        static string FullPath(string file)
        {
            return Path.IsPathRooted(file) ? file : Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), file);
        }

        public bool DeleteFile(string filePath)
        {
            try
            {
                string path = FullPath(filePath);
                if (!File.Exists(path))
                    return false;
                File.Delete(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes every file whose name starts with the given name, in its folder.
        /// </summary>
        public bool DeleteFiles(string filePathstartwith)
        {
            try
            {
                string path = FullPath(filePathstartwith);
                string folder = Path.GetDirectoryName(path);
                if (!Directory.Exists(folder))
                    return false;
                foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + "*"))
                {
                    File.Delete(file);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The file's content, or null when there is no such file (no document was scanned).
        /// </summary>
        public byte[] GetBytes(string filePath)
        {
            string path = FullPath(filePath);
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        /// <summary>
        /// Returns the full path of the copy.
        /// </summary>
        public string CopyFile(string sourcefile, string destfile)
        {
            try
            {
                string path = FullPath(destfile);
                File.Copy(FullPath(sourcefile), path, true);
                return path;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
