/*
 * Builds a page with two buttons that open new connect or consult requests, and a list that merges
 * consultations fetched from the provider web service with information requests already held in
 * session state. The constructor creates every control and calls Setlayout. When the page appears
 * and the session has not timed out, Populate rebuilds the list and DisplayRating may push the
 * rating page. Populate stores fresh consultations in App.SessionState, turns both kinds of record
 * into CellItem rows, sends the count of rows with new activity to the hidden widget updater and
 * sorts the rows newest first. A tap opens the overview page chosen by the row's EntityType, and
 * RegisterEvents and UnRegisterEvents attach and detach the handlers in matching pairs.
 */
using FreshMvvm;
using Syncfusion.DataSource;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using beldeLin.Controls;
using beldeLin.Controls.Services;
using beldeLin.Controls.Views;
using beldeLin.Languages;
using beldeLin.Styles;
using beldeLin.Utilities;
using beldeLin.Utilities.AppSettings;
using belroRel.WebServices;

namespace belroRel
{
	[XamlCompilation(XamlCompilationOptions.Skip)]
	public class ConnectConsultPage : iOnHEALINGBasePage
    {
        #region Constants
        /// <summary>
        /// Each constant holds its own name and is used as a lookup key for
        /// Internationalization.Translate. Some are also passed untranslated to control
        /// constructors.
        /// </summary>
        private const string ConnectConsultTitle = "ConnectConsultTitle";
        private const string ConnectConsultBackTitle = "ConnectConsultBackTitle";
        private const string ConnectConsultHeader = "ConnectConsultHeader";

        private const string ConnectConsultConnect = "ConnectConsultConnect";
        private const string ConnectConsultConnectInfo = "ConnectConsultConnectInfo";
        private const string ConnectConsultConsult = "ConnectConsultConsult";
        private const string ConnectConsultConsultInfo = "ConnectConsultConsultInfo";
        /// <summary>
        /// Passed untranslated to Header, unlike the other keys, which this page translates itself.
        /// </summary>
        private const string ConnectConsultMyConnectConsultsHeader = "ConnectConsultMyConnectConsultsHeader";
        private const string ConnectConsultConnectSecondLine = "ConnectConsultConnectSecondLine";
        private const string ConnectConsultConsultSecondLine = "ConnectConsultConsultSecondLine";

        /// <summary>
        /// One list row for either a consultation or an information request. EntityType is
        /// "ConsultEntity" or "ConnectEntity", and the tap handler dispatches on that value.
        /// </summary>
        private class CellItem
        {
            public CellItem()
            {
            }

            public string EntityType { get; set; }

            public string Description { get; set; }

            public string FacilityName { get; set; }

            /// <summary>
            /// Display text only. Sorting uses CreatedOnDate, which is parsed from the same source
            /// string.
            /// </summary>
            public string CreatedOn { get; set; }

            /// <summary>
            /// Kept as a string. It is parsed with int.Parse when a row is tapped, and compared
            /// with OpenEntityIdAfter.ToString() in Populate.
            /// </summary>
            public string EntityId { get; set; }

            public DateTime CreatedOnDate { get; set; }

            /// <summary>
            /// Rows with this flag set make up the badge count sent to FireTodaysWidgetUpdate.
            /// </summary>
            public bool NewIndicator { get; set; }

            public bool OpenIndicator { get; set; }

            public override string ToString()
            {
                return Description;
            }
        }
        #endregion
        #region Controls
        private HomePagesButton Connect;
        private HomePagesButton Consult;
        private Header MyConnectConsultHeader;
        private SfListView ConnectConsultRequests;
        private FiresTodayWidgetUpdate FireTodaysWidgetUpdate;
        #endregion

        #region Fields
        /// <summary>
        /// Id of a row to look for after Populate, where 0 means none. Populate either records the
        /// matching row's EntityType in OpenEntityIdAfterType or resets this field to 0.
        /// </summary>
        int OpenEntityIdAfter = 0;
        string OpenEntityIdAfterType = "";
        #endregion
        #region Constructors
        public ConnectConsultPage(int _OpenEntityIdAfter = 0)
        {
            OpenEntityIdAfter = _OpenEntityIdAfter;

            ThemeColor = IonColors.ConnectThemeBackgroundColor;
            this.Title = Internationalization.Translate(ConnectConsultTitle);
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(ConnectConsultBackTitle));


            Connect = new HomePagesButton(ConnectConsultConnect, "Connect.png", Internationalization.Translate(ConnectConsultConnect), Internationalization.Translate(ConnectConsultConnectInfo), HomePageButtonLabelTypeStyle.ConnectConsultPageMain, HomePageButtonInfoLabelTypeStyle.ConnectConsultPageMain, ThemeColor, 113, 113)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
            };

            Consult = new HomePagesButton(ConnectConsultConsult, "Consult.png", Internationalization.Translate(ConnectConsultConsult), Internationalization.Translate(ConnectConsultConsultInfo), HomePageButtonLabelTypeStyle.ConnectConsultPageMain, HomePageButtonInfoLabelTypeStyle.ConnectConsultPageMain, ThemeColor, 113, 113)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
            };

            MyConnectConsultHeader = new Header(ConnectConsultMyConnectConsultsHeader, true, LabelTypeStyle.TextSecondary, LabelTypeViewStyle.BackgroundGrayLight);

            // Rows use ConnectConsultCell. Multiple selection is enabled, but the tap handler
            // clears SelectedItem, so rows do not stay highlighted.
            ConnectConsultRequests = new SfListView
            {
                ItemSize = 90,
                HeaderSize = 10,
                FooterSize = 10,
                SwipeThreshold = 90,
                MinimumHeightRequest = 250,
                AllowSwiping = true,
                ItemSpacing = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ItemTemplate = new DataTemplate(typeof(ConnectConsultCell)),
                BackgroundColor = Color.Transparent,
                SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Multiple
            };

            // Kept invisible but still placed in the phone layout. Populate calls its Update with
            // the new-activity count, under the shared badge key for this page.
            FireTodaysWidgetUpdate = new FiresTodayWidgetUpdate()
            {
                IsVisible = false,
                SharedSettings = "group.com.solvalia.ontrack.mobile.provider.ios",
                WidgetController = "com.solvalia.ontrack.mobile.provider.ios.today",
                BadgeKey = beldeLin.WidgetShortcutSettings.AppSettingsWidgetAppShortcuts.SharedKeys.ConnectConsult
            };

            this.Setlayout();
        }
        #endregion

        /// <summary>
        /// This is async void, so callers cannot await it, and list contents change after the web
        /// call completes. If the response carries no Consultations, the previously cached session
        /// consultations are shown instead.
        /// </summary>
        public async void Populate()
        {
            var request = new ProviderServices();
            var response = await request.GetConsults(App.SessionState.Session.SessionID);
            // Information requests are not fetched here. They come only from whatever session
            // state already holds.
            var resp = App.SessionState.InformationRequests;

            var listitems = new List<CellItem>();
            if (response.Consultations != null)
            {
                App.SessionState.Consultations = response.Consultations;
            }

            CellItem newcell = null;

            foreach (var cons in App.SessionState.Consultations)
            {
                newcell = new CellItem();
                newcell.EntityId = cons.ConsultationID;
                newcell.Description = Internationalization.Translate(ConnectConsultConsultSecondLine);
                newcell.FacilityName = cons.PatientDisplayName + " - " + cons.WoundTypeName;
                // Builds the translated "CreatedOn" label followed by the date in the translated
                // date format. The same string is parsed again on the next line for sorting.
                newcell.CreatedOn = string.Format(Internationalization.Translate("CreatedOn") + " {0}", DateTime.Parse(cons.CreatedOn).ToString(Internationalization.Translate("CreatedOnDateFormat")));
                newcell.CreatedOnDate = DateTime.Parse(cons.CreatedOn);
                // Comparing ToString() with "1" treats only a value of 1 as new, whatever the
                // property's type.
                newcell.NewIndicator = cons.NewActivityForClinician.ToString() == "1";
                // A consultation counts as open only when Status is "1" or "2"; any other value
                // shows it as closed.
                newcell.OpenIndicator = cons.Status == "1" || cons.Status == "2";
                newcell.EntityType = "ConsultEntity";
                listitems.Add(newcell);
            }

            // If session state has no information requests, the list contains consultations only.
            if (resp != null)
            {
                foreach (var connect in resp.InformationRequest)
                {
                    newcell = new CellItem();
                    newcell.EntityId = connect.InformationRequestID;
                    newcell.Description = Internationalization.Translate(ConnectConsultConnectSecondLine);
                    try
                    {
                        // Uses the text of the first response whose QuestionCode starts with
                        // "FollowUpOption". If none matches, First throws, the exception is
                        // swallowed and FacilityName stays null.
                        newcell.FacilityName = connect.Responses.Response.First(x => x.QuestionCode.StartsWith("FollowUpOption")).QuestionText;
                    }
                    catch
                    {

                    }
                    newcell.CreatedOn = string.Format(Internationalization.Translate("CreatedOn") + " {0}", DateTime.Parse(connect.CreatedOn).ToString(Internationalization.Translate("CreatedOnDateFormat")));
                    newcell.CreatedOnDate = DateTime.Parse(connect.CreatedOn);
                    // Information request rows never count as new and are always shown as open.
                    newcell.NewIndicator = false;
                    newcell.OpenIndicator = true;
                    newcell.EntityType = "ConnectEntity";
                    listitems.Add(newcell);
                }

            }
            // Example: three consultations with NewActivityForClinician values 1, 0 and 1 give
            // newCount 2. Information request rows always add 0.
            int newCount = 0;
            foreach (var list in listitems)
            {
                if (list.NewIndicator)
                    ++newCount;

            }

            FireTodaysWidgetUpdate.Update(newCount);

            // OrderByDescending is lazy, so the list view enumerates the sorted sequence itself,
            // newest CreatedOnDate first.
            var wait = listitems.OrderByDescending(i => i.CreatedOnDate);
            
            ConnectConsultRequests.ItemsSource = wait;

            if (OpenEntityIdAfter > 0)
            {
                // Matching is by string, so OpenEntityIdAfter 42 matches EntityId "42".
                // Consultations are added first, so one of them wins if both kinds share an id.
                var openconnect = listitems.FirstOrDefault(x => x.EntityId == this.OpenEntityIdAfter.ToString());
                if (openconnect != null)
                    OpenEntityIdAfterType = openconnect.EntityType;
                else
                    OpenEntityIdAfter = 0;
            }
        }

        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
            
        }

        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();

            // Connect sits in column 0 and Consult in column 1. Each gets a 10-unit margin only on
            // its outer edge.
            var PairedButtons = new HomePairButtonsGrid();
            PairedButtons.Children.Add(new ContentFrame(new List<View>() { Connect })
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10, 0, 0, 0)
            }, 0, 0);

            PairedButtons.Children.Add(new ContentFrame(new List<View>() { Consult })
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 10, 0)
            }, 1, 0);

            // Stacks, top to bottom: a 10-unit spacer, the button pair, the section header, the
            // framed list, a 30-unit spacer and the invisible widget updater.
            this.Content =  new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Children =
                    {
                        new ContentView(){HeightRequest = 10},
                        PairedButtons,
                        MyConnectConsultHeader,
                        new ContentFrame(new List<View>() { ConnectConsultRequests}),
                        new ContentView(){HeightRequest = 30},
                        FireTodaysWidgetUpdate

                    }
            };

            // Runs each time the phone layout is built, so the reminder can appear more than once.
            this.CheckPushNotifications();

        }

        private void OnRefresh(object sender, EventArgs e)
        {
            this.Populate();
        }

        /// <summary>
        /// Null tap data is ignored. Otherwise the row type picks the overview page, and the string
        /// id is converted with int.Parse.
        /// </summary>
        void OnItemSelected(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            if (e.ItemData == null) return;
            CellItem selectedItem = (CellItem)e.ItemData;

            ((SfListView)sender).SelectedItem = null;

            // A row with any other EntityType falls through the switch and nothing opens.
            switch(((CellItem)e.ItemData).EntityType)
            {
                case "ConsultEntity":
                    this.Navigation.PushAsync(new ConsultOverviewPage(int.Parse(selectedItem.EntityId)), true);
                    break;
                case "ConnectEntity":
                    this.Navigation.PushAsync(new ConnectOverviewPage(int.Parse(selectedItem.EntityId)), true);
                    break;
            }
        }

        private void OnConnect(object sender, EventArgs e)
        {
            this.Navigation.PushAsync(new CreateConnectPage(), true);
        }

        private void OnConsult(object sender, EventArgs e)
        {
            this.Navigation.PushAsync(new CreateConsultPage(), true);
        }

        /// <summary>
        /// The theme, list refresh and rating check run only while AppSettings.TimedOut is false.
        /// The iOS cleanup below runs in either case.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            

            if (!AppSettings.TimedOut)
            {
                // The cast requires App.MasterPage.Detail to be a NavigationPage; any other page
                // type throws here.
                SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, this.ThemeColor);
                // Clears any pending id before Populate, so this refresh does no entity lookup.
                OpenEntityIdAfter = 0;
                this.Populate();
                this.DisplayRating();
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                App.CleanUpSessionMediaAndChatMessages();
            }
        }

        /// <summary>
        /// Resolves the notification service from the FreshIOC container. When notifications are
        /// not allowed, it shows a two-button alert, and a false result opens the system settings
        /// page through the same service. Any exception is caught, so the layout code that calls
        /// this is not interrupted.
        /// </summary>
        private async void CheckPushNotifications()
        {
            try
            {
                INotificationService notificationService = FreshIOC.Container.Resolve<INotificationService>();

                if (!await notificationService.AreNotificationsAllowed())
                {
                    if (!(await DisplayPositiveNegativeAlert("PUSH NOTIFICATION REMINDER", "To use this feature most effectively, it is recommended that Push Notifications be turned ON.", "OK", "SETTINGS")))
                    {
                        notificationService.OpenSettingsPage();
                    }
                }
            }
            catch (Exception ex)
            {
                var error = ex.Message + "\n" + ex.StackTrace;
            }
        }
        
        /// <summary>
        /// Pushes the rating page once AppSettings.Rating exceeds 15, for example at 16. The
        /// counter is reset to 0 first, so the next appearance does not push the page again.
        /// </summary>
        private void DisplayRating()
        {
            
            if(AppSettings.Rating > 15)
            {
                //kick up rating page
                AppSettings.Rating = 0;
                this.Navigation.PushAsync(new RatingPage() { modalType = ModalType.FromMenu }, true);

            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        #region Event Handlers
        /// <summary>
        /// Each subscription here has a matching unsubscription in UnRegisterEvents. Calling this
        /// twice without unregistering in between adds each handler twice, so one tap or click
        /// would run it twice.
        /// </summary>
        public override void RegisterEvents()
        {
            base.RegisterEvents();

            if (Connect != null)
            {
                Connect.RegisterEvents();
                Connect.CustomButtonClicked += OnConnect;
            }

            if (Consult != null)
            {
                Consult.RegisterEvents();
                Consult.CustomButtonClicked += OnConsult;
            }


            if (ConnectConsultRequests != null)
                ConnectConsultRequests.ItemTapped += OnItemSelected;
        }

        /// <summary>
        /// Reverses RegisterEvents step by step, with the same null checks, so detaching is
        /// possible even for controls that were never created.
        /// </summary>
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();

            if (Connect != null)
            {
                Connect.UnRegisterEvents();
                Connect.CustomButtonClicked -= OnConnect;
            }

            if (Consult != null)
            {
                Consult.UnRegisterEvents();
                Consult.CustomButtonClicked -= OnConsult;
            }

            if (ConnectConsultRequests != null)
                ConnectConsultRequests.ItemTapped -= OnItemSelected;
        }
        #endregion
    }
   
}
