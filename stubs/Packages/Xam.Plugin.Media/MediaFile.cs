// Stand-in for Xam.Plugin.Media (MediaFile): a photo file the camera or gallery gave.
using System;
using System.IO;

namespace Plugin.Media.Abstractions
{
    public class MediaFile : IDisposable
    {
        private readonly string path;
        private bool disposed;

        public MediaFile(string path)
        {
            this.path = path;
        }

        public string Path
        {
            get
            {
                if (disposed)
                {
                    throw new ObjectDisposedException(nameof(MediaFile));
                }
                return path;
            }
        }

        // A new stream over the file's bytes on each call.
        public Stream GetStream()
        {
            return new MemoryStream(File.ReadAllBytes(Path), false);
        }

        public void Dispose()
        {
            disposed = true;
        }
    }
}
