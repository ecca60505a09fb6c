// Stand-in for Mono.Android's Android.OS.ParcelFileDescriptor and CancellationSignal: an open
// file handed between processes (the print framework hands one to a print adapter to write the
// document into) and a signal that an operation was cancelled.
using System;
using System.IO;

namespace Android.OS
{
    public class ParcelFileDescriptor : Java.Lang.Object
    {
        readonly Java.IO.FileDescriptor descriptor;

        internal ParcelFileDescriptor(Stream stream)
        {
            descriptor = new Java.IO.FileDescriptor(stream);
        }

        public Java.IO.FileDescriptor FileDescriptor
        {
            get { return descriptor; }
        }

        public void Close()
        {
            descriptor.Stream?.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
            }
        }
    }

    public sealed class CancellationSignal : Java.Lang.Object
    {
        public bool IsCanceled { get; private set; }

        public event EventHandler CancelEvent;
    }
}
