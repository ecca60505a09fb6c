using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Provider;
using AndroidX.Core.App;
using beldeLin.Controls.Services;

namespace beldeLin.Controls.Droid.Services
{
    /// <summary>
    /// Whether the user allows the app's notifications, and the way to the phone's notification
    /// settings for the app.
    /// </summary>
    public class AndroidNotificationService : INotificationService
    {
        public Task<bool> AreNotificationsAllowed()
        {
            return Task.FromResult(NotificationManagerCompat.From(Application.Context).AreNotificationsEnabled());
        }

        public void OpenSettingsPage()
        {
            Intent settings = new Intent(Settings.ActionAppNotificationSettings);
            settings.PutExtra(Settings.ExtraAppPackage, Application.Context.PackageName);
            settings.AddFlags(ActivityFlags.NewTask);
            Application.Context.StartActivity(settings);
        }
    }
}
