/*
 * Shows the signed-in user's orders as a pull-to-refresh list under two buttons for starting a
 * therapy or supplies order, and routes taps to order detail pages. The constructor builds the
 * controls, and SetPhoneLayout arranges them into the page content. OnAppearing and the list's
 * refresh gesture both call Populate, which fetches orders from ProviderServices, caches them in
 * App.SessionState.Orders and maps each one to a private CellItem. Selecting a therapy row runs
 * OnSearchOrderEvent, which looks the order up in that same session cache and asks the service for
 * its status. RegisterEvents and UnRegisterEvents attach and detach handlers only for controls
 * that exist at that moment.
 */
using System;
using Xamarin.Forms;
using beldeLin.Controls;
using beldeLin.Utilities.AppSettings;
using System.Collections.Generic;
using beldeLin.Languages;
using static beldeLin.Styles.IonStyles;
using System.Threading.Tasks;
using System.Net.Http;
using System.Linq;

using belroRel.WebServices;
using beldeLin.Controls.iOnHealingDataEntities;
using belroRel.Views.OrderSearch;
using belroRel.Views;
using Order = beldeLin.Controls.iOnHealingDataEntities.Order;

namespace belroRel
{
    public class OrdersPage : iOnHEALINGBasePage
    {
        #region "Constants"

        /// <summary>
        /// Resource keys passed to Internationalization.Translate rather than display text; the
        /// visible strings come from the translation lookup.
        /// </summary>
        const string OrdersTitle = "OrdersTitle";
        const string OrdersBackTitle = "OrdersBackTitle";
        const string OrdersHeader = "OrdersHeader";
        const string OrdersOrderTherapy = "OrdersOrderTherapy";
        const string OrdersOrderTherapyInfo = "OrdersOrderTherapyInfo";
        const string OrdersOrderSupplies = "OrdersOrderSupplies";
        const string OrdersOrderSuppliesInfo = "OrdersOrderSuppliesInfo";
        const string OrdersMyOrdersHeader = "OrdersMyOrdersHeader";
        const string OrdersTherapySecondLine = "OrdersTherapySecondLine";
        const string OrdersDisposablesSecondLine = "OrdersDisposablesSecondLine";

        const string ErrorMessageNoOrdersTitle = "ErrorMessageNoOrdersTitle";
        const string OrderSearchStandAloneErrorMsg = "OrderSearchStandAloneErrorMsg";
        const string OrderSearchNonSOLVALIAErrorMsg = "OrderSearchNonSOLVALIAErrorMsg";
        const string ErrorMessageNoOrdersMsg = "ErrorMessageNoOrdersMsg";
        const string ErrorMessageCallForStatusTitle = "OrderSearchPopupErrorMsgTitle";
        /// <summary>
        /// Also used as a key for Internationalization.Translate when the button text is set.
        /// </summary>
        const string FindOrderButtonText = "FIND AN ORDER";
        const string SupportContactNumber = "SupportContactNumber";


        #endregion

        #region "Controls"
        HomePagesButton OrderTherapy { get; set; }
        HomePagesButton OrderSupplies { get; set; }
        Header MyOrdersHeader { get; set; }
        CustomListView MyOrders { get; set; }
        /// <summary>
        /// Created hidden, and Populate passes it the number of listed orders after every load.
        /// </summary>
        FiresTodayWidgetUpdate FireTodaysWidgetUpdate { get; set; }
        /// <summary>
        /// Only SetPhoneLayout creates this button, so it stays null until that runs;
        /// RegisterEvents and UnRegisterEvents check for null before touching it.
        /// </summary>
        Button FindOrder { get; set; }


        #endregion

        #region DataEntities

        /// <summary>
        /// Order ID to match against the loaded list after Populate; zero means no match is wanted.
        /// </summary>
        int OpenEntityIdAfter;
        /// <summary>
        /// Set by Populate to the EntityType of the row whose EntityId matches OpenEntityIdAfter.
        /// </summary>
        string OpenEntityIdAfterType;
        #endregion

        #region "Constructor"
        /// <summary>
        /// Defaults to 0, which turns off the matching step at the end of Populate.
        /// </summary>
        public OrdersPage(int _OpenEntityIdAfter = 0)
        {
            this.OpenEntityIdAfter = _OpenEntityIdAfter;
            ThemeColor = beldeLin.Styles.IonColors.OrdersThemeBackgroundColor;

            Title = Internationalization.Translate(OrdersTitle);

            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(OrdersBackTitle));


            OrderTherapy = new HomePagesButton(OrdersOrderTherapy, "OrderTherapy.png", Internationalization.Translate(OrdersOrderTherapy), Internationalization.Translate(OrdersOrderTherapyInfo),
                     beldeLin.Styles.HomePageButtonLabelTypeStyle.UpperCase,
                     beldeLin.Styles.HomePageButtonInfoLabelTypeStyle.Normal, ThemeColor, 113, 113)
            { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.StartAndExpand };

            OrderSupplies = new HomePagesButton(OrdersOrderSupplies, "OrderSupplies.png", Internationalization.Translate(OrdersOrderSupplies), Internationalization.Translate(OrdersOrderSuppliesInfo),
                     beldeLin.Styles.HomePageButtonLabelTypeStyle.UpperCase,
                     beldeLin.Styles.HomePageButtonInfoLabelTypeStyle.Normal, ThemeColor, 113, 113)
            { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.StartAndExpand };


            MyOrdersHeader = new Header(OrdersMyOrdersHeader, true, beldeLin.Styles.LabelTypeStyle.UppercaseBold, beldeLin.Styles.LabelTypeViewStyle.LabelBox);

            // Each row is rendered by OrdersCell, which binds to the CellItem objects Populate
            // supplies as ItemsSource.
            MyOrders = new CustomListView()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsPullToRefreshEnabled = true,
                HasUnevenRows = true,
                ThemeColor = ThemeColor,
                ItemTemplate = new DataTemplate(typeof(OrdersCell)) //Cell must contain custom cell type
            };

            FireTodaysWidgetUpdate = new FiresTodayWidgetUpdate
            {
                IsVisible = false,
                SharedSettings = "group.com.solvalia.ontrack.mobile.provider.ios",
                WidgetController = "com.solvalia.ontrack.mobile.provider.ios.today",
                BadgeKey = beldeLin.WidgetShortcutSettings.AppSettingsWidgetAppShortcuts.SharedKeys.Orders
            };

            // Runs after every control above exists, because the layout methods place these
            // instances into the page content.
            Setlayout();
        }

        /// <summary>
        /// Async void, so callers such as OnAppearing and OnRefresh return before the service call
        /// finishes and get no exception from it.
        /// </summary>
        public async void Populate()
        {

            // Shows the refresh spinner during the service call; EndRefresh below stops it after
            // the new items are set.
            MyOrders.IsRefreshing = true;

            ProviderServices service = new ProviderServices();

            GetLatestOrdersResponse ordersData = await service.GetOrders(App.SessionState.Session.SessionID);

            // When the response holds no order list, the previous contents of
            // App.SessionState.Orders are kept, and the list is rebuilt from that cache instead.
            if (ordersData.Orders != null)
            {
                App.SessionState.Orders = ordersData.Orders;
            }

            var items = new List<CellItem>();
            CellItem cellItem = null;

            // Every cached order becomes one CellItem; an empty cache leaves an empty list, and
            // the widget is updated with 0.
            foreach (Order order in App.SessionState.Orders)
            {
                cellItem = new CellItem();
                cellItem.EntityId = order.OrderID;
                // OrderType 1 is a therapy order; every other value is treated as a supplies
                // order, for both the description here and EntityType below.
                cellItem.Description = order.OrderType == 1 ? Internationalization.Translate(OrdersTherapySecondLine) : Internationalization.Translate(OrdersDisposablesSecondLine);
                cellItem.FacilityName = string.Format("{0} {1}", order.CustomerFirstName, order.CustomerLastName);
                // OnItemSelected switches on these exact strings, so they must stay the same in
                // both places.
                cellItem.EntityType = order.OrderType == 1 ? "OrderTherapyEntity" : "OrderSuppliesEntity";
                // Joins the translated prefix with the date formatted by a pattern that also comes
                // from translations, so the date format follows the current language.
                cellItem.CreatedOn = string.Format(Internationalization.Translate("CreatedOn") + " {0}", order.CreatedOn.ToString(Internationalization.Translate("CreatedOnOrderListDateFormat")));
                cellItem.StatusName = string.Format("Order Status:  {0}", order.RentalOrderStatusName);

                items.Add(cellItem);
            }

            FireTodaysWidgetUpdate.Update(items.Count);


            if (Device.OS == TargetPlatform.Android)
                MyOrders.SeparatorVisibility = SeparatorVisibility.None;

            MyOrders.ItemsSource = items;

            MyOrders.EndRefresh();

            // Matching compares strings: OpenEntityIdAfter 42 becomes "42" and is checked against
            // each EntityId, which holds the order's OrderID.
            if (OpenEntityIdAfter > 0)
            {
                var cellItemNeeded = items.FirstOrDefault(x => x.EntityId == OpenEntityIdAfter.ToString());
                if(cellItemNeeded != null)
                {
                   OpenEntityIdAfterType = cellItemNeeded.EntityType;
                }
                else
                {
                    // No row carries that ID, so the request is cleared.
                    OpenEntityIdAfter = 0;
                }
            }

        }

        #endregion

        #region Layouts
        /// <summary>
        /// Only the base layout runs here, so on this path the order buttons, list and FindOrder
        /// are not placed in Content by this class.
        /// </summary>
        public override void SetTabletLayout()
        {

            base.SetTabletLayout();
        }

        public override void SetPhoneLayout()
        {

            base.SetPhoneLayout();

            // The first frame takes the grid's default position, and the trailing 1,0 in the
            // second entry are extra Add arguments that put it beside the first.
            var HomePairButtonsGrid = new HomePairButtonsGrid
            {
                Children =
                    {
                        { new ContentFrame(new List<View>(){ OrderTherapy })
                            {
                                // A 10-unit left margin on the first frame and a 10-unit right
                                // margin on the second keep both buttons off the outer edges.
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                Margin = new Thickness(10,0,0,0)
                            }
                        },
                        { new ContentFrame(new List<View>(){ OrderSupplies })
                            {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                Margin = new Thickness(0,0,10,0)
                            },
                        1,0 }

                    }
            };

            FindOrder = new Button()
            {
                Text = Internationalization.Translate(FindOrderButtonText),
                Style = ButtonTypeStyles.ColoredButtonStyle,
                BackgroundColor = ThemeColor
            };

            // Fixed-height ContentViews give 10 units of space above the buttons and 30 between
            // the list and the bottom controls.
            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children = {
                    new ContentView(){ HeightRequest = 10},
                    HomePairButtonsGrid,
                    MyOrdersHeader,
                    new ContentFrame(new List<View>(){ MyOrders }),
                    new ContentView(){  HeightRequest = 30 },
                    FireTodaysWidgetUpdate,
                    FindOrder
                }
            };
        }

        #endregion

        #region Events
        /// <summary>
        /// Wired to the list's pull-to-refresh gesture, so a pull reloads orders from the service.
        /// </summary>
        void OnRefresh(object sender, EventArgs e)
        {
            Populate();
        }

        void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem below raises ItemSelected again with null, and this check ends
            // that second call.
            if (e.SelectedItem == null) return;

            // The item is captured before the selection is cleared; clearing it lets the same row
            // be tapped again later.
            CellItem item = (CellItem)e.SelectedItem;
            ((ListView)sender).SelectedItem = null;

            switch (((CellItem)e.SelectedItem).EntityType)
            {
                case "OrderTherapyEntity":
                    // EntityId holds the order's OrderID as text, so int.Parse needs that ID to be
                    // numeric.
                    OnSearchOrderEvent(int.Parse(item.EntityId));
                    break;
                case "OrderSuppliesEntity":
                    Navigation.PushAsync(new OrderDisposablesOverviewPage(int.Parse(item.EntityId)), true);
                    break;
                default:
                    break;
            }
        }

        void OnOrderTherapy(object sender, EventArgs e)
        {
            Navigation.PushAsync(new CreateOrderTherapyPage(), true);
        }

        void OnOrderSupplies(object sender, EventArgs e)
        {
            // Starts a new supplies order with both arguments null and false for the flag.
            Navigation.PushAsync(new CreateOrderDisposablesPage(null, null, false), true);
        }

        #endregion

        #region "Life Cycle"
        /// <summary>
        /// Each time the page appears, the theme is reapplied and the list is reloaded, unless
        /// AppSettings.TimedOut is set.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!AppSettings.TimedOut)
            {
                SetColorTheme((NavigationPage)App.MasterPage.Detail, beldeLin.Styles.IonColors.BarColor, ThemeColor);
                // Cleared before Populate runs, so the matching step in Populate sees zero on this
                // path.
                this.OpenEntityIdAfter = 0;
                // On Android this blocks the calling thread for 300 ms before loading begins.
                if (Device.RuntimePlatform == Device.Android)
                    Task.Delay(300).Wait();

                Populate();
                DisplayRating();
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                // Runs on iOS whether or not the session has timed out.
                App.CleanUpSessionMediaAndChatMessages();
            }
        }

        /// <summary>
        /// AppSettings.Rating is used as a threshold counter: at 16 or more the rating page is
        /// pushed and the counter is reset to 0, while 15 or less does nothing.
        /// </summary>
        private void DisplayRating()
        {
            if (AppSettings.Rating > 15)
            {
                AppSettings.Rating = 0;
                Navigation.PushAsync(new RatingPage() { modalType = beldeLin.Controls.Views.ModalType.Rate }, true);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (AppSettings.TimedOut)
            {
            }
        }


        #endregion

        #region HandleEvents 
        /// <summary>
        /// The base handlers are attached first, then the custom buttons register their own
        /// handlers before this page subscribes to their clicks.
        /// </summary>
        public override void RegisterEvents()
        {
            base.RegisterEvents();

            if (OrderTherapy != null)
            {
                OrderTherapy.RegisterEvents();
                OrderTherapy.CustomButtonClicked += OnOrderTherapy;
            }
            if (OrderSupplies != null)
            {
                OrderSupplies.RegisterEvents();
                OrderSupplies.CustomButtonClicked += OnOrderSupplies;
            }
            if(MyOrders != null)
            {
                MyOrders.Refreshing += OnRefresh;
                MyOrders.ItemSelected += OnItemSelected;
            }
            if(FindOrder != null)
            {
                FindOrder.Clicked += OnFindOrderEvent;
            }
        }

        /// <summary>
        /// Mirrors RegisterEvents, so every handler added there is removed here with the same null
        /// checks.
        /// </summary>
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();

            if (OrderTherapy != null)
            {
                OrderTherapy.UnRegisterEvents();
                OrderTherapy.CustomButtonClicked -= OnOrderTherapy;
            }

            if (OrderSupplies != null)
            {
                OrderSupplies.UnRegisterEvents();
                OrderSupplies.CustomButtonClicked -= OnOrderSupplies;
            }

            if (MyOrders != null)
            {
                MyOrders.Refreshing -= OnRefresh;
                MyOrders.ItemSelected -= OnItemSelected;
            }
            if (FindOrder != null)
            {
                FindOrder.Clicked -= OnFindOrderEvent;
            }
        }

        /// <summary>
        /// Pushes the search page on the master page's detail navigation stack instead of this
        /// page's Navigation.
        /// </summary>
        public async void OnFindOrderEvent(object sender, EventArgs e)
        {
            ((NavigationPage)App.MasterPage.Detail).Navigation.PushAsync(new OrderSearch(), true);
        }

        /// <summary>
        /// Looks up the cached order whose OrderID equals OrderId as text, so Populate must have
        /// filled App.SessionState.Orders before this is called.
        /// </summary>
        public async void OnSearchOrderEvent(int OrderId)
        {
            Order order = App.SessionState.Orders.FirstOrDefault(o => o.OrderID == OrderId.ToString());

            string orderNumber = order.CustomerRentalOrderNo;
            // The birth date is formatted with the translated entry-date pattern, and that string
            // is what Validate checks and the status request receives.
            string dateOfBirth = order.CustomerDOB.ToString(Internationalization.Translate("EntryDateFormat"));

            // Validation fails when either value is null or empty; then a progress alert is shown
            // and no request is made.
            if (Validate(orderNumber, dateOfBirth))
            {
                WaitShow("PleaseWait");

                ProviderServices service = new ProviderServices();
                // Four callbacks follow: status received, service error, failed HTTP response, and
                // text error message. Each one dismisses the wait indicator and turns processing
                // off.
                await service.GetOrderStatus(orderNumber, dateOfBirth.ToString(),
                    new Command<OrderStatusResponse>(async (orderStatusResponse) =>
                    {
                        await WaitDismiss();
                        IsProcessingOff();
                        // A tracking page is opened only when the response and its OrderStatus are
                        // both non-null; otherwise the no-orders alert is shown.
                        if (orderStatusResponse != null && orderStatusResponse.OrderStatus != null)
                        {
                            
                            try
                            {
                                // Gets the status response, the cached order and the page theme
                                // color; the order ID is then set on the page before it is pushed.
                                var orderPage = new OrderTrackingPage(orderStatusResponse, order, null, ThemeColor, true);
                                orderPage.setOrderId(OrderId);

                                App.MasterPage.Detail.Navigation.PushAsync(
                                    orderPage
                                    , true
                                );
                            }
                            catch (Exception ex)
                            {
                                await WaitDismiss();
                                DisplayOKAlert("ErrorMeesageTitle", Internationalization.Translate("ServerErrorMsg"));
                                IsProcessingOff();
                            }


                        }
                        else
                        {
                            DisplayOKAlert(Internationalization.Translate(ErrorMessageNoOrdersTitle), Internationalization.Translate(ErrorMessageNoOrdersMsg));
                        }

                    }), new Command(async (object o) =>
                    {
                        await WaitDismiss();
                        // The support number is dialed only when the two-choice alert returns
                        // false; either way, processing is turned off afterwards.
                        if (!await (DisplayPositiveNegativeAlert(Internationalization.Translate("OOPSErrorHeader"), Internationalization.Translate("OOPSErrorMessage"), "OK", "Call PELDERIO")))
                        {
                            Device.OpenUri(new Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                        }
                        IsProcessingOff();
                    }), new Command<HttpResponseMessage>(async (ionrestResponse) =>
                    {
                        await WaitDismiss();
                        await HandleConnectivityError(ionrestResponse);
                        IsProcessingOff();
                    }), new Command<string>(async (strMessage) =>
                    {
                        await WaitDismiss();
                        await HandleConnectivityError(strMessage);
                        IsProcessingOff();
                    }));
            }
            else
            {
                DisplayOKAlert("Processing!", "Your order processing is in progress.");
                IsProcessingOff();
            }
        }

        /// <summary>
        /// Both values must be non-empty, so a cached order with no rental order number never
        /// reaches the status service.
        /// </summary>
        bool Validate(string orderNumber, string dateOfBirth)
        {
            if (string.IsNullOrEmpty(orderNumber))
                return false;

            if (string.IsNullOrEmpty(dateOfBirth))
                return false;

            return true;
        }


        #endregion

        #region MyRegion

        /// <summary>
        /// Display model for one list row, built by Populate and read back by OnItemSelected
        /// through EntityType and EntityId.
        /// </summary>
        private class CellItem
        {
            public CellItem()
            { }

            public string EntityType { get; set; }
            public string Description { get; set; }
            public string FacilityName { get; set; }
            public string CreatedOn { get; set; }
            public string EntityId { get; set; }
            public string StatusName { get; set; }

            /// <summary>
            /// Any place that renders the row as plain text shows the order-type description.
            /// </summary>
            public override string ToString()
            {
                return Description;
            }
        }

        #endregion
    }
}
