// Stand-in for the phone's security provider update (Android.Gms.Security.ProviderInstaller and
// its IProviderInstallListener): brings the phone's secure-connection provider up to date. It is
// up to date here, so the listener hears OnProviderInstalled, on the main thread.
using Android.Content;
using Android.OS;

namespace Android.Gms.Security
{
    public static class ProviderInstaller
    {
        public interface IProviderInstallListener
        {
            void OnProviderInstalled();

            void OnProviderInstallFailed(int errorCode, Intent recoveryIntent);
        }

        public static void InstallIfNeededAsync(Context context, IProviderInstallListener listener)
        {
            new Handler(Looper.MainLooper).Post(() => listener.OnProviderInstalled());
        }
    }
}
