// Stand-in for Xamarin.Essentials' Android start-up (Platform.Init): tells the essentials which
// activity is on top. The rest of Xamarin.Essentials the app calls is in stubs/Packages; it
// needs no activity, so the activity is only kept.
using Android.App;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        private static Activity activity;

        public static void Init(Activity topActivity, Bundle bundle)
        {
            activity = topActivity;
        }
    }
}
