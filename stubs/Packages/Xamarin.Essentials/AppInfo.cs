// Stand-in for Xamarin.Essentials (AppInfo.ShowSettingsUI): opens the app's page in the phone's
// settings. Here it asks the device to open the URI "app-settings:" through Device.OpenUri.
using System;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static void ShowSettingsUI()
        {
            Device.BeginInvokeOnMainThread(() => Device.OpenUri(new Uri("app-settings:")));
        }
    }
}
