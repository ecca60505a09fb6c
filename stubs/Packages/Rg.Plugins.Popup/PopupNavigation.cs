// Stand-in for Rg.Plugins.Popup (PopupNavigation): the stack of popups shown above the app's
// pages. Pushing puts the page on top of PopupStack (which the device shows), parents it to the
// application and sends it Appearing; removing sends it Disappearing. Both run on the main thread.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        private static readonly List<PopupPage> stack = new List<PopupPage>();

        // The popups on screen, the topmost last.
        public static IReadOnlyList<PopupPage> PopupStack { get; } = new ReadOnlyCollection<PopupPage>(stack);

        // Device hook: a new start of the app begins with no popups.
        public static void DeviceReset()
        {
            stack.Clear();
        }

        public static Task PushAsync(PopupPage page, bool animate = true)
        {
            return Device.InvokeOnMainThreadAsync(() =>
            {
                if (stack.Contains(page))
                {
                    throw new InvalidOperationException("The page is already in the popup stack");
                }
                stack.Add(page);
                page.Parent = Application.Current;
                page.SendAppearing();
            });
        }

        // Removes the topmost popup.
        internal static Task PopAsync()
        {
            return Device.InvokeOnMainThreadAsync(() =>
            {
                if (stack.Count == 0)
                {
                    throw new InvalidOperationException("There is no page in the popup stack");
                }
                Remove(stack[stack.Count - 1]);
            });
        }

        internal static Task RemovePageAsync(PopupPage page)
        {
            return Device.InvokeOnMainThreadAsync(() =>
            {
                if (stack.Contains(page))
                {
                    Remove(page);
                }
            });
        }

        private static void Remove(PopupPage page)
        {
            stack.Remove(page);
            page.SendDisappearing();
            page.Parent = null;
        }
    }
}
