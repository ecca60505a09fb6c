// Stand-in for FreshMvvm (FreshNavigationContainer): a NavigationPage that registers itself
// in FreshIOC as the IFreshNavigationService under the default name, so page models push and
// pop through it.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FreshMvvm
{
    public class FreshNavigationContainer : NavigationPage, IFreshNavigationService
    {
        public FreshNavigationContainer(Page page)
            : base(page)
        {
            FreshIOC.Container.Register<IFreshNavigationService>(this, NavigationServiceName);
        }

        public string NavigationServiceName
        {
            get { return FreshIOC.DefaultNavigationServiceName; }
        }

        public Task PopToRoot(bool animate = true)
        {
            return PopToRootAsync(animate);
        }

        public Task PushPage(Page page, FreshBasePageModel model, bool modal = false, bool animate = true)
        {
            if (modal)
            {
                return Navigation.PushModalAsync(page, animate);
            }
            return PushAsync(page, animate);
        }

        public Task PopPage(bool modal = false, bool animate = true)
        {
            if (modal)
            {
                return Navigation.PopModalAsync(animate);
            }
            return PopAsync(animate);
        }

        // A navigation page has a single root, so there is no other root to switch to.
        public Task<FreshBasePageModel> SwitchSelectedRootPageModel<T>() where T : FreshBasePageModel
        {
            throw new NotSupportedException();
        }

        public void NotifyChildrenPageWasPopped()
        {
            this.NotifyAllChildrenPopped();
        }
    }
}
