// Stand-in for Xamarin.Essentials (Launcher): opens a URI (web page, phone number, mail) in
// another app. Here it asks the device through Xamarin.Forms Device.OpenUri.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            return Device.InvokeOnMainThreadAsync(() => Device.OpenUri(uri));
        }
    }
}
