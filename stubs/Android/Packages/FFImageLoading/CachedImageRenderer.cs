// Stand-in for FFImageLoading's Android renderer start-up (FFImageLoading.Forms.Platform
// .CachedImageRenderer.Init): readies the cached image control. The control (stubs/Packages) is a
// plain Image, which the Forms platform shows itself, so there is nothing to ready.
namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        private static bool initialized;

        public static void Init(bool? enableFastRenderer)
        {
            initialized = true;
        }
    }
}
