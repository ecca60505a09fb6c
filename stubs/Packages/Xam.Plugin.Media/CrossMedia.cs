// Stand-in for Xam.Plugin.Media (CrossMedia): the phone's camera and gallery.
// Each photo taken or picked is the next picture file (by name, cycling) of the device's
// picture folder (BELROREL_PICTURES_DIR), copied as a new file into the app data folder's Media
// folder; a PhotoSize or CompressionQuality the caller set is applied with ImageSharp. It gives
// null when the picture folder holds no picture.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.Processing;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        private static readonly IMedia current = new DeviceMedia();

        public static IMedia Current
        {
            get { return current; }
        }

        private class DeviceMedia : IMedia
        {
            private static readonly string[] pictureExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".gif" };

            private readonly object gate = new object();
            private int nextPicture;
            private int fileCounter;

            public bool IsCameraAvailable
            {
                // Always true here, whatever the machine has, unlike the plugin, which reports
                // whether the device has a camera.
                get { return true; }
            }

            public bool IsTakePhotoSupported
            {
                get { return true; }
            }

            public bool IsPickPhotoSupported
            {
                get { return true; }
            }

            public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
            {
                options = options ?? new PickMediaOptions();
                // No picker is shown and nothing is chosen: the next file in name order is taken.
                // The plugin instead lets the user pick a photo and gives null when the choice is
                // cancelled.
                return Task.Run(() => GivePicture(options.PhotoSize, options.CompressionQuality));
            }

            public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
            {
                options = options ?? new StoreCameraMediaOptions();
                // SaveToAlbum is never read here. With the plugin, setting it also stores a copy
                // of the photo in the device's album.
                return Task.Run(() => GivePicture(options.PhotoSize, options.CompressionQuality));
            }

            private MediaFile GivePicture(PhotoSize photoSize, int compressionQuality)
            {
                string dataDir = Environment.GetEnvironmentVariable("BELROREL_DATA_DIR");
                if (string.IsNullOrEmpty(dataDir))
                {
                    dataDir = Path.Combine(Path.GetTempPath(), "belroRel-data");
                }
                string picturesDir = Environment.GetEnvironmentVariable("BELROREL_PICTURES_DIR");
                if (string.IsNullOrEmpty(picturesDir))
                {
                    picturesDir = Path.Combine(dataDir, "Pictures");
                }
                string mediaDir = Path.Combine(dataDir, "Media");

                string source;
                string target;
                lock (gate)
                {
                    string[] pictures = Directory.Exists(picturesDir)
                        ? Directory.GetFiles(picturesDir)
                            .Where(f => pictureExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                            .OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal)
                            .ToArray()
                        : new string[0];
                    if (pictures.Length == 0)
                    {
                        return null;
                    }
                    source = pictures[nextPicture % pictures.Length];
                    nextPicture = (nextPicture + 1) % pictures.Length;

                    Directory.CreateDirectory(mediaDir);
                    do
                    {
                        fileCounter++;
                        target = Path.Combine(mediaDir, "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + fileCounter + Path.GetExtension(source));
                    }
                    while (File.Exists(target));
                    // Claims the name before the copy, so a second photo cannot take it.
                    File.WriteAllBytes(target, new byte[0]);
                }

                int percent = photoSize == PhotoSize.Medium ? 50 : photoSize == PhotoSize.Large ? 75 : 100;
                int quality = Math.Max(0, Math.Min(100, compressionQuality));
                if (percent == 100 && quality == 100)
                {
                    File.Copy(source, target, true);
                }
                else
                {
                    using (Image image = Image.Load(source))
                    {
                        if (percent < 100)
                        {
                            image.Mutate(x => x.Resize(Math.Max(1, image.Width * percent / 100), Math.Max(1, image.Height * percent / 100)));
                        }
                        string extension = Path.GetExtension(target).ToLowerInvariant();
                        if (extension == ".jpg" || extension == ".jpeg")
                        {
                            image.Save(target, new JpegEncoder { Quality = quality });
                        }
                        else
                        {
                            image.Save(target);
                        }
                    }
                }
                return new MediaFile(target);
            }
        }
    }
}
