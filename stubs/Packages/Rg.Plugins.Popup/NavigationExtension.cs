// Stand-in for Rg.Plugins.Popup (NavigationExtension.PopPopupAsync): closes the topmost popup
// through PopupNavigation, whichever page's Navigation it is called on.
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PopPopupAsync(this INavigation navigation, bool animate = true)
        {
            return PopupNavigation.PopAsync();
        }
    }
}
