// Stand-in for FreshMvvm (FreshBasePageModel): the base class of the app's view models.
// Here it raises PropertyChanged, keeps the page and core methods that FreshPageModelResolver
// hands it, and turns the page's Appearing/Disappearing into ViewIsAppearing/ViewIsDisappearing.
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace FreshMvvm
{
    public class FreshBasePageModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        // Raised when a navigation container tells its pages that they were popped.
        public event EventHandler PageWasPopped;

        // The page this model is bound to; set by FreshPageModelResolver.
        public Page CurrentPage { get; set; }

        // Alerts and navigation for this model's page; set by FreshPageModelResolver.
        public IPageModelCoreMethods CoreMethods { get; set; }

        // Called once by FreshPageModelResolver with the data passed to ResolvePageModel.
        public virtual void Init(object initData)
        {
        }

        protected virtual void ViewIsAppearing(object sender, EventArgs e)
        {
        }

        protected virtual void ViewIsDisappearing(object sender, EventArgs e)
        {
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        internal void WireEvents(Page page)
        {
            page.Appearing += ViewIsAppearing;
            page.Disappearing += ViewIsDisappearing;
        }

        internal void RaisePageWasPopped()
        {
            PageWasPopped?.Invoke(this, EventArgs.Empty);
        }
    }
}
