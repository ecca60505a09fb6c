/*
 * Hosts the app's root split view and also serves as the app's FreshMvvm navigation service. The
 * view has a side menu as Master and a white-bar NavigationPage as Detail. The constructor builds
 * both panes, then registers this instance in FreshIOC, so page models push and pop on the Detail
 * stack, or modally on this page. ThisIsPresented wraps IsPresented and raises its own change
 * notification, for bindings that open or close the menu.
 */
using System;

namespace belroRel
{
    using beldeLin.Styles;
    using System.Threading.Tasks;
    using Xamarin.Forms;

    using FreshMvvm;

    public class MainMasterDetailPage : MasterDetailPage, IFreshNavigationService
    {
        private bool ThisIsPresentedDoneOnce;

        public MainMasterDetailPage()
        {
            var NavigationMainMasterMenu = new MainMenuPage();
            NavigationMainMasterMenu.Icon = "Menu.png";
            // Asks for the menu to sit beside the detail even in portrait; where the platform does
            // this, ShouldShowSplitMode is true and ThisIsPresented stops changing.
            MasterBehavior = MasterBehavior.SplitOnPortrait;
            Master = NavigationMainMasterMenu;
            Detail = new NavigationPage(new HomePage())
            {
                BarBackgroundColor = Color.White,
                BarTextColor = Color.Black
            };

            // Registration comes after Detail is set because PushPage and PopPage cast Detail to
            // NavigationPage as soon as a page model navigates.
            RegisterNavigation();
        }

        //controls showing of the master
        public bool ThisIsPresented
        {
            get
            {
                return IsPresented;
            }
            set
            {
                // Skips the change notification when the value is the same, so bindings to
                // ThisIsPresented are notified only when the menu actually opens or closes. A menu
                // split beside the detail (a tablet) stays shown and cannot be closed.
                if (ThisIsPresented == value || ShouldShowSplitMode)
                {
                    return;
                }

                IsPresented = value;
                OnPropertyChanged("ThisIsPresented");
            }
        }

        #region IFreshNavigationContainer

        public string NavigationServiceName
        {
            get
            {
                // RegisterNavigation stores this instance in FreshIOC under this name, so any
                // lookup of IFreshNavigationService must use the same key.
                return "DefaultNavigationServiceName";
            }
        }

        public async Task PopToRoot(bool animate = true)
        {
            await ((NavigationPage)Detail).PopToRootAsync(animate);
        }

        /// <summary>
        /// A null page yields an already completed task and pushes nothing. Modal pages go on this
        /// page's own modal stack after CreateContainerPageSafe. Other pages go onto the Detail
        /// stack, leaving the menu in place.
        /// </summary>
        public Task PushPage(Page page, FreshBasePageModel model, bool modal = false, bool animate = true)
        {
            Task t = Task.CompletedTask;
            if (page != null)
            {
                if (modal)
                {
                    return Navigation.PushModalAsync(CreateContainerPageSafe(page));
                }

                t = (Detail as NavigationPage).PushAsync(page, animate);
            }

            return t;
        }

        public Task PopPage(bool modal = false, bool animate = true)
        {
            if (modal)
            {
               return Navigation.PopModalAsync(animate);
            }
            else
            {
                return (Detail as NavigationPage).PopAsync(animate);
            }
        }

        public Task<FreshBasePageModel> SwitchSelectedRootPageModel<T>() where T : FreshBasePageModel
        {
            // Always throws NotSupportedException, so root page models cannot be switched through
            // this container.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Forwards the notification to Master only when it is a NavigationPage or a navigation
        /// service; a Master that is both gets both calls, and one that is neither gets none.
        /// </summary>
        public void NotifyChildrenPageWasPopped()
        {
            if (Master is NavigationPage)
            {
                ((NavigationPage)Master).NotifyAllChildrenPopped();
            }

            if (Master is IFreshNavigationService)
            {
                ((IFreshNavigationService)Master).NotifyChildrenPageWasPopped();
            }
        }

        #endregion

        /// <summary>
        /// Container pages are returned as they are, so a modal NavigationPage does not get a
        /// second navigation bar; any other page is wrapped by the overridable CreateContainerPage.
        /// </summary>
        internal Page CreateContainerPageSafe(Page page)
        {
            if (page is NavigationPage || page is MasterDetailPage || page is TabbedPage)
            {
                return page;
            }
            else
            {
                return CreateContainerPage(page);
            }
        }

        protected virtual Page CreateContainerPage(Page page)
        {
            var newNavContainer = new NavigationPage(page);
            newNavContainer.BarBackgroundColor = Color.White;
            newNavContainer.BarTextColor = Color.Black;
            return newNavContainer;
        }

        protected void RegisterNavigation()
        {
            FreshIOC.Container.Register<IFreshNavigationService>(this, NavigationServiceName);
        }

    }

}
