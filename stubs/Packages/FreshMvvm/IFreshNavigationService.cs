// Stand-in for FreshMvvm (IFreshNavigationService): what a navigation container offers page
// models. The app's MainMasterDetailPage implements it; FreshNavigationContainer does too.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FreshMvvm
{
    public interface IFreshNavigationService
    {
        string NavigationServiceName { get; }

        Task PopToRoot(bool animate = true);

        Task PushPage(Page page, FreshBasePageModel model, bool modal = false, bool animate = true);

        Task PopPage(bool modal = false, bool animate = true);

        Task<FreshBasePageModel> SwitchSelectedRootPageModel<T>() where T : FreshBasePageModel;

        void NotifyChildrenPageWasPopped();
    }
}
