// Stand-in for the phone's services availability check (Android.Gms.Common.GoogleApiAvailability):
// tells which service errors the user can fix and shows the dialog that says so. The services
// are always up to date here (see ProviderInstaller), so the dialog is only shown if asked.
using Android.App;

namespace Android.Gms.Common
{
    public class GoogleApiAvailability
    {
        // The service is missing (1), needs an update (2), is disabled (3) or is not genuine (9).
        private static readonly int[] userResolvableErrors = { 1, 2, 3, 9 };

        private static readonly GoogleApiAvailability instance = new GoogleApiAvailability();

        public static GoogleApiAvailability Instance
        {
            get { return instance; }
        }

        public bool IsUserResolvableError(int errorCode)
        {
            return System.Array.IndexOf(userResolvableErrors, errorCode) >= 0;
        }

        /// <summary>
        /// Shows, over the activity, a dialog saying the phone's services cannot be used (error
        /// code given); it has an OK button.
        /// </summary>
        public bool ShowErrorDialogFragment(Activity activity, int errorCode, int requestCode)
        {
            var builder = new AlertDialog.Builder(activity);
            builder.SetTitle("Services unavailable");
            builder.SetMessage("This app needs the phone's services, which cannot be used (error " + errorCode + ").");
            builder.SetPositiveButton("OK", (sender, args) => { });
            builder.Create().Show();
            return true;
        }
    }
}
