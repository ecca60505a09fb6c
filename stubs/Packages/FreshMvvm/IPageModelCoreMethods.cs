// Stand-in for FreshMvvm (IPageModelCoreMethods and its implementation): what a page model
// calls to show alerts on its page and to leave it. Alerts go to the page's DisplayAlert;
// PopPageModel goes through the navigation service registered under the default name.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FreshMvvm
{
    public interface IPageModelCoreMethods
    {
        Task DisplayAlert(string title, string message, string cancel);

        Task<bool> DisplayAlert(string title, string message, string accept, string cancel);

        Task PopPageModel(bool modal = false, bool animate = true);
    }

    internal class PageModelCoreMethods : IPageModelCoreMethods
    {
        private readonly Page page;

        public PageModelCoreMethods(Page page)
        {
            this.page = page;
        }

        public Task DisplayAlert(string title, string message, string cancel)
        {
            return page.DisplayAlert(title, message, cancel);
        }

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            return page.DisplayAlert(title, message, accept, cancel);
        }

        public Task PopPageModel(bool modal = false, bool animate = true)
        {
            var navigation = FreshIOC.Container.Resolve<IFreshNavigationService>(FreshIOC.DefaultNavigationServiceName);
            return navigation.PopPage(modal, animate);
        }
    }
}
