// Stand-in for FreshMvvm (PageExtensions.NotifyAllChildrenPopped): tells the page model of
// every page in a navigation page's modal and navigation stacks that its page was popped.
using System.Linq;
using Xamarin.Forms;

namespace FreshMvvm
{
    public static class PageExtensions
    {
        public static void NotifyAllChildrenPopped(this NavigationPage navigationPage)
        {
            var pages = navigationPage.Navigation.ModalStack.Concat(navigationPage.Navigation.NavigationStack).ToList();
            foreach (Page page in pages)
            {
                Page inner = page is NavigationPage ? ((NavigationPage)page).RootPage : page;
                var model = inner?.BindingContext as FreshBasePageModel;
                model?.RaisePageWasPopped();
            }
        }
    }
}
