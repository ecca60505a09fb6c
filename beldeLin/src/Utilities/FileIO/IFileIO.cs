/*
 * Declares file operations: delete, bulk delete by a path string, read bytes, and copy.
 */
namespace beldeLin.Utilities.FileIO
{
    public interface IFileIO
    {
        bool DeleteFile(string filePath);

        bool DeleteFiles(string filePathstartwith);

        byte[] GetBytes(string filePath);
        string CopyFile(string sourcefile, string destfile);
    }
}
