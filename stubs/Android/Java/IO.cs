// Stand-in for Mono.Android's Java.IO types (File, FileDescriptor, OutputStream,
// FileOutputStream, IOException): files are real files on the machine, paths as given.
using System;
using System.IO;
using System.Linq;

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message)
        {
        }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message)
        {
        }
    }

    public class File : Java.Lang.Object
    {
        readonly string path;

        public File(string pathname)
        {
            if (pathname == null)
            {
                throw new ArgumentNullException(nameof(pathname));
            }
            path = Normalize(pathname);
        }

        public File(File parent, string child) : this(parent == null ? child : Join(parent.Path, child))
        {
        }

        public string Path
        {
            get { return path; }
        }

        public string AbsolutePath
        {
            // Path.GetFullPath also resolves "." and ".." segments, while Java's getAbsolutePath
            // only prefixes the working folder and keeps them.
            get { return System.IO.Path.GetFullPath(path); }
        }

        public bool Exists()
        {
            return System.IO.File.Exists(path) || Directory.Exists(path);
        }

        // Deletes a file or an empty folder; false when there is nothing to delete or the folder
        // is not empty.
        public bool Delete()
        {
            try
            {
                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                    return true;
                }
                if (Directory.Exists(path) && !Directory.EnumerateFileSystemEntries(path).Any())
                {
                    Directory.Delete(path);
                    return true;
                }
            }
            catch (System.Exception)
            {
            }
            return false;
        }

        // Makes the folder when its parent exists; false when it already exists or cannot be made.
        public bool Mkdir()
        {
            if (Exists())
            {
                return false;
            }
            string parent = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path));
            if (parent != null && !Directory.Exists(parent))
            {
                return false;
            }
            try
            {
                Directory.CreateDirectory(path);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public bool Mkdirs()
        {
            if (Exists())
            {
                return false;
            }
            try
            {
                Directory.CreateDirectory(path);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public override string ToString()
        {
            return path;
        }

        public override bool Equals(object obj)
        {
            var other = obj as File;
            return other != null && other.path == path;
        }

        public override int GetHashCode()
        {
            return path.GetHashCode();
        }

        /// <summary>
        /// An empty parent gives the child as it stands, so new File(new File(""), "a") is "a"
        /// here, while Java resolves it against the root and gives "/a".
        /// </summary>
        static string Join(string parent, string child)
        {
            if (string.IsNullOrEmpty(parent))
            {
                return child;
            }
            if (string.IsNullOrEmpty(child))
            {
                return parent;
            }
            return parent.TrimEnd('/') + "/" + child.TrimStart('/');
        }

        // Java drops doubled and trailing separators from a path.
        static string Normalize(string value)
        {
            while (value.Contains("//"))
            {
                value = value.Replace("//", "/");
            }
            if (value.Length > 1 && value.EndsWith("/"))
            {
                value = value.Substring(0, value.Length - 1);
            }
            return value;
        }
    }

    // An open file. The print framework hands one to a print adapter to write into.
    public sealed class FileDescriptor : Java.Lang.Object
    {
        internal FileDescriptor(Stream stream)
        {
            Stream = stream;
        }

        internal Stream Stream { get; private set; }
    }

    public abstract class OutputStream : Java.Lang.Object
    {
        public abstract void Write(int oneByte);

        public virtual void Write(byte[] buffer)
        {
            Write(buffer, 0, buffer.Length);
        }

        public virtual void Write(byte[] buffer, int offset, int count)
        {
            for (int i = 0; i < count; i++)
            {
                Write(buffer[offset + i]);
            }
        }

        public virtual void Flush()
        {
        }

        public virtual void Close()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
            }
        }
    }

    public class FileOutputStream : OutputStream
    {
        readonly Stream stream;
        readonly bool ownsStream;
        bool closed;

        public FileOutputStream(File file) : this(file, false)
        {
        }

        public FileOutputStream(File file, bool append) : this(file == null ? null : file.Path, append)
        {
        }

        public FileOutputStream(string name, bool append)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }
            // Only a missing folder or refused access become FileNotFoundException here. Any other
            // .NET failure to open, such as a file held open elsewhere, escapes as its own .NET
            // exception, while Java reports every failure to open as FileNotFoundException.
            try
            {
                stream = new FileStream(name, append ? FileMode.Append : FileMode.Create, FileAccess.Write);
            }
            catch (System.Exception e) when (e is DirectoryNotFoundException || e is UnauthorizedAccessException)
            {
                throw new FileNotFoundException(name + ": open failed: " + e.Message);
            }
            ownsStream = true;
        }

        // Writes into an already open file; closing this stream leaves the file open.
        public FileOutputStream(FileDescriptor fdObj)
        {
            if (fdObj == null || fdObj.Stream == null)
            {
                throw new ArgumentNullException(nameof(fdObj));
            }
            stream = fdObj.Stream;
            ownsStream = false;
        }

        public override void Write(int oneByte)
        {
            CheckOpen();
            stream.WriteByte((byte)oneByte);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            CheckOpen();
            stream.Write(buffer, offset, count);
        }

        public override void Flush()
        {
            CheckOpen();
            stream.Flush();
        }

        public override void Close()
        {
            if (closed)
            {
                return;
            }
            closed = true;
            stream.Flush();
            if (ownsStream)
            {
                stream.Dispose();
            }
        }

        void CheckOpen()
        {
            if (closed)
            {
                throw new IOException("Stream Closed");
            }
        }
    }
}
