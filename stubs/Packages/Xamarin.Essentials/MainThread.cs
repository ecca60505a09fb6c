// Stand-in for Xamarin.Essentials (MainThread): runs an action on the UI thread, through
// Xamarin.Forms Device.BeginInvokeOnMainThread.
using System;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action)
        {
            Device.BeginInvokeOnMainThread(action);
        }
    }
}
