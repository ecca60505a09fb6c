// Part of the stand-in for the document scanner SDK (Net.Doo.Snap.*): what the phone's camera
// sees. The camera looks, in turn, at the pictures of the device's picture folder (the phone's
// setting, BELROREL_PICTURES_DIR), sorted by file name and cycling: the current frame is the
// picture the next shot gives.
using System;
using System.IO;
using System.Linq;
using AndroidStandIn;

namespace Net.Doo.Snap.Camera
{
    internal static class DevicePictures
    {
        private static readonly string[] pictureExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".gif" };

        private static readonly object gate = new object();
        private static int nextPicture;

        private static string[] Pictures()
        {
            string picturesDir = Phone.PicturesDir;
            if (!Directory.Exists(picturesDir))
            {
                return new string[0];
            }
            return Directory.GetFiles(picturesDir)
                .Where(f => pictureExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                .OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal)
                .ToArray();
        }

        /// <summary>
        /// The picture in front of the camera now, or null when the folder holds none.
        /// </summary>
        internal static string CurrentFrame()
        {
            lock (gate)
            {
                string[] pictures = Pictures();
                return pictures.Length == 0 ? null : pictures[nextPicture % pictures.Length];
            }
        }

        /// <summary>
        /// The picture a shot gives; the camera then moves on to the next one.
        /// </summary>
        internal static string TakeFrame()
        {
            lock (gate)
            {
                string[] pictures = Pictures();
                if (pictures.Length == 0)
                {
                    return null;
                }
                string picture = pictures[nextPicture % pictures.Length];
                nextPicture = (nextPicture + 1) % pictures.Length;
                return picture;
            }
        }
    }
}
