// Stand-in for Rg.Plugins.Popup's Android start-up (Rg.Plugins.Popup.Popup.Init): readies the
// pop-up pages. The pop-up stack (stubs/Packages) needs nothing from Android, so this only
// notes that it was called.
using Android.Content;
using Android.OS;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        private static bool initialized;

        public static void Init(Context context, Bundle bundle)
        {
            initialized = true;
        }
    }
}
