// Stand-in for Rg.Plugins.Popup (PopupPage): a ContentPage shown above the app's pages by
// PopupNavigation. Here it is an ordinary ContentPage with the popup's flags; a tap on the
// background (a device hook) closes it when CloseWhenBackgroundIsClicked is set.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;

        public bool HasSystemPadding { get; set; } = true;

        public bool IsAnimating { get; set; } = true;

        // Device hook: the person taps the dimmed background outside the popup's content.
        public Task DeviceTapBackground()
        {
            if (CloseWhenBackgroundIsClicked)
            {
                return Services.PopupNavigation.RemovePageAsync(this);
            }
            return Task.CompletedTask;
        }
    }
}
