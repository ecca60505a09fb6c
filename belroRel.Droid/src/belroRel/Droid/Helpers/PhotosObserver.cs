using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;

namespace belroRel.Droid.Helpers
{
    /// <summary>
    /// Watches the folder where the phone saves screenshots and reports each new picture there.
    /// DataUpdated is raised on the observer's thread, with true as the sender for a screenshot.
    /// </summary>
    public class PhotosObserver : FileObserver
    {
        const string ScreenshotsFolder = "Pictures/Screenshots";

        // Registered observers are kept here, so they keep watching however the caller holds
        // them (an observer nothing refers to is collected and stops watching).
        static readonly List<PhotosObserver> registered = new List<PhotosObserver>();

        public event EventHandler DataUpdated;

        PhotosObserver(string path) : base(path, FileObserverEvents.CloseWrite | FileObserverEvents.MovedTo)
        {
        }

        /// <summary>
        /// An observer of the screenshots folder on the shared (external) storage; the folder is
        /// created when the phone has none yet.
        /// </summary>
        public static PhotosObserver CreateExternalObserver(Context context)
        {
            Java.IO.File folder = new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory, ScreenshotsFolder);
            folder.Mkdirs();
            return new PhotosObserver(folder.AbsolutePath);
        }

        public PhotosObserver Register()
        {
            StartWatching();
            registered.Add(this);
            return this;
        }

        public override void OnEvent(FileObserverEvents e, string path)
        {
            if (string.IsNullOrEmpty(path))
                return;
            string extension = System.IO.Path.GetExtension(path).ToLowerInvariant();
            bool isPicture = extension == ".png" || extension == ".jpg" || extension == ".jpeg";
            DataUpdated?.Invoke(isPicture, EventArgs.Empty);
        }
    }
}
