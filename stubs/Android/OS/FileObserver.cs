// Stand-in for Mono.Android's Android.OS.FileObserver and FileObserverEvents: watches a folder
// and reports changes to its files. Here a FileSystemWatcher on the folder; OnEvent is called on
// a background thread with the file's name, as on Android. An exception thrown by OnEvent is
// reported to the device instead of ending the app.
using System;
using System.IO;
using AndroidStandIn;

namespace Android.OS
{
    [Flags]
    public enum FileObserverEvents
    {
        Modify = 2,
        CloseWrite = 8,
        MovedFrom = 64,
        MovedTo = 128,
        Create = 256,
        Delete = 512
    }

    public abstract class FileObserver : Java.Lang.Object
    {
        readonly string path;
        readonly FileObserverEvents mask;
        readonly object gate = new object();
        FileSystemWatcher watcher;

        protected FileObserver(string path, FileObserverEvents mask)
        {
            this.path = path;
            this.mask = mask;
        }

        public abstract void OnEvent(FileObserverEvents e, string path);

        // Starts watching; a folder that does not exist yet is not watched, as on Android.
        public virtual void StartWatching()
        {
            lock (gate)
            {
                if (watcher != null || !Directory.Exists(path))
                {
                    return;
                }
                watcher = new FileSystemWatcher(path)
                {
                    IncludeSubdirectories = false,
                    NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.Size | NotifyFilters.Attributes
                };
                watcher.Created += (s, e) =>
                {
                    Raise(FileObserverEvents.Create, e.Name);
                    // A file copied or written in one go is complete once it appears.
                    Raise(FileObserverEvents.CloseWrite, e.Name);
                };
                watcher.Changed += (s, e) => Raise(FileObserverEvents.Modify, e.Name);
                watcher.Deleted += (s, e) => Raise(FileObserverEvents.Delete, e.Name);
                watcher.Renamed += (s, e) =>
                {
                    Raise(FileObserverEvents.MovedFrom, e.OldName);
                    Raise(FileObserverEvents.MovedTo, e.Name);
                };
                watcher.EnableRaisingEvents = true;
            }
        }

        public virtual void StopWatching()
        {
            lock (gate)
            {
                if (watcher != null)
                {
                    watcher.EnableRaisingEvents = false;
                    watcher.Dispose();
                    watcher = null;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            StopWatching();
        }

        void Raise(FileObserverEvents e, string name)
        {
            if ((mask & e) == 0)
            {
                return;
            }
            try
            {
                OnEvent(e, name);
            }
            catch (Exception ex)
            {
                DeviceOutbox.Add(DeviceErrors.Describe(ex));
            }
        }
    }
}
