// Stand-in for Xamarin.Essentials (Browser, BrowserLaunchOptions, BrowserLaunchMode,
// BrowserTitleMode): opens a web page in the browser. Here it asks the device through
// Xamarin.Forms Device.OpenUri; the launch options change nothing.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode
    {
        SystemPreferred
    }

    public enum BrowserTitleMode
    {
        Show
    }

    public class BrowserLaunchOptions
    {
        public BrowserLaunchMode LaunchMode { get; set; }

        public BrowserTitleMode TitleMode { get; set; }
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri, BrowserLaunchOptions options)
        {
            var target = new Uri(uri);
            return Device.InvokeOnMainThreadAsync(() => Device.OpenUri(target));
        }
    }
}
