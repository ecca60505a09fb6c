// Stand-in for Acr.UserDialogs (UserDialogs.Init): the dialogs plugin, told which activity its
// dialogs go over. It keeps that activity; the app shows no dialog through it.
using Android.App;

namespace Acr.UserDialogs
{
    public static class UserDialogs
    {
        private static Activity activity;

        public static void Init(Activity topActivity)
        {
            activity = topActivity;
        }
    }
}
