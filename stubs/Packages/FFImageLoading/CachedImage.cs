// Stand-in for FFImageLoading.Forms (CachedImage): an image view with download-cache and
// downsampling settings. Here it is a Xamarin.Forms Image that shows its Source; the cache and
// downsampling settings are kept but change nothing.
using System;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public bool BitmapOptimizations { get; set; }

        public TimeSpan? CacheDuration { get; set; }

        public double DownsampleWidth { get; set; }

        public double DownsampleHeight { get; set; }

        public bool DownsampleToViewSize { get; set; }

        public int RetryCount { get; set; }

        public int RetryDelay { get; set; }
    }
}
