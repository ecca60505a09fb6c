/*
 * Builds the home screen: a scrollable column of menu tiles, each of which opens another page or
 * the system browser, and which are shown or hidden by the session's permissions. The constructor
 * sets the title and back button text, lays out the page and then applies permissions, so the
 * tiles created in SetPhoneLayout must exist before Populate runs. RegisterEvents and
 * UnRegisterEvents attach and detach each tile's click handler in pairs. On each appearance the
 * page resets its theme, and ProcessPushNotificationMessage and ProcessShortcut turn a pending
 * notification or shortcut, held in AppSettings and App.SessionState, into navigation to a
 * matching page.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using FreshMvvm;
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using belroRel.WebServices;
using System.Linq;
using beldeLin.Controls.Views;
using belroRel.Helpers;
using System.Threading.Tasks;
using System.Web;
using beldeLin.Utilities.AppSettings;
using beldeLin.Styles;
using beldeLin.Languages;
using OrderType = beldeLin.Controls.LookUpConverters.OrderType;

namespace belroRel
{
    /// <summary>
    ///
    /// Home Page content
    /// </summary>
    public class HomePage : iOnHEALINGBasePage
    {
        #region Constants

        // Internationalization
        private const string HomeTitle = "HomeTitle";
        private const string HomeBackTitle = "HomeBackTitle";
        private const string HomeConnectConsult = "HomeConnectConsult";
        private const string HomeConnectConsultInfo = "HomeConnectConsultInfo";
        private const string HomeOrder = "HomeOrder";
        private const string HomeOrderInfo = "HomeOrderInfo";
        private const string HomeManageOutcomes = "HomeManageOutcomes";
        private const string HomeManageOutcomesInfo = "HomeManageOutcomesInfo";
        private const string HomeProductSelection = "HomeProductSelection";
        private const string HomeProductSelectionInfo = "HomeProductSelectionInfo";
        private const string HomeProducts = "HomeProducts";
        private const string HomeProductsInfo = "HomeProductsInfo";
        private const string HomeProductVideos = "HomeProductVideos";
        private const string HomeProductVideosInfo = "HomeProductVideosInfo";

        // Prefix for Item
        private const string MenuCylevan = "MenuCylevan";
        /// <summary>
        /// ProcessShortcut translates these menu title and web address keys to build the web viewer
        /// pages for the two web site shortcuts.
        /// </summary>
        private const string MenuIOnHealing = "MenuIOnHealing";
        private const string WWWCylevan = "WWWCylevan";
        private const string WWWiOnHealing = "WWWiOnHealing";

        /// <summary>
        /// Translation key for the popup that SetPhoneLayout shows whenever the IsNewUser property
        /// is not "true".
        /// </summary>
        private const string OnLoginDisplayPopupText = "OnLoginDisplayPopupText";

        //Disclaimer Popup Text
        private const string TreatmentGuideDisclaimer = "TreatmentGuideDisclaimer";
        /// <summary>
        /// Both keys are passed as they are to DisplayOKAlertWithReturnValue by OnProductSelection
        /// and OnProducts before the browser opens.
        /// </summary>
        private const string TreatmentGuideDisclaimerTitle = "TreatmentGuideDisclaimerTitle";

        #endregion Constants

        #region Private Member Variables

        // Page items
        private HomeItemFrame ConnectAndConsult;
        /// <summary>
        /// The tiles are assigned only in SetPhoneLayout and stay null until it runs, which is why
        /// RegisterEvents and UnRegisterEvents check each one for null.
        /// </summary>
        private HomeItemFrame Order;
        private HomeItemFrame ManageOutcomes;
        private HomeItemFrame ProductSelection;
        private HomeItemFrame Products;
        private HomeItemFrame ProductVideos;
        private Image CylevanLogoImg;

        #endregion Private Member Variables

        #region Constructors

        /// <summary>
        ///
        /// Constructor
        /// </summary>
        public HomePage()
        {
            // OnAppearing sets ThemeColor back to this value after the product tiles change it on
            // first use.
            ThemeColor = IonColors.MainTextColor;
            this.Title = Internationalization.Translate(HomeTitle);
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(HomeBackTitle));
            // The layout must come first: Populate sets IsVisible directly on the tile fields, so
            // they have to be assigned by then.
            Setlayout();

            Populate();
        }

        #endregion Constructors

        #region Event Handlers

        /// <summary>
        ///
        /// On Connect & Consult Click
        /// </summary>
        /// <param name="sender">Object sending</param>
        /// <param name="e">Arguments event</param>
        private async void OnConnectConsult(object sender, EventArgs e)
        {
            try
            {
                // Passes 0 as the id, as the connectconsult shortcut does; the connectid and
                // consultid shortcuts pass a real entity id to the same page.
                await Navigation.PushAsync(new ConnectConsultPage(0));
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message + "\n" + ex.StackTrace);
            }
        }

        /// <summary>
        ///
        /// On Orders Click
        /// </summary>
        /// <param name="sender">Object sending</param>
        /// <param name="e">Arguments event</param>
        private void OnOrder(object sender, EventArgs e)
        {
            // The Orders and Manage Outcomes tiles both open the patients page and differ only in
            // the string they pass.
            Navigation.PushAsync(new belroRel.Views.PatientsPage("OrdersPage"), true);
        }

        /// <summary>
        ///
        /// On Manage Outcomes Click
        /// </summary>
        /// <param name="sender">Object sending</param>
        /// <param name="e">Arguments event</param>
        private void OnManageOutcomes(object sender, EventArgs e)
        {
            Navigation.PushAsync(new belroRel.Views.PatientsPage("ManageOutcomes"), true);
        }

        /// <summary>
        ///
        /// On Product Selection Click
        /// </summary>
        /// <param name="sender">Object sending</param>
        /// <param name="e">Arguments event</param>
        private async void OnProductSelection(object sender, EventArgs e)
        {
            // The first tap shows the disclaimer and tints the theme; every later tap goes
            // straight to the browser.
            if (!AppSettings.ProductSelectionDisclaimer)
            {
                ThemeColor = IonColors.ProductNavigatorThemeBackgroundColor;
                // The flag is saved before the alert is awaited, so later taps skip the alert
                // whatever the user answers this time.
                AppSettings.ProductSelectionDisclaimer = true;

                // The browser opens only when the alert returns true; otherwise this first tap
                // ends without launching.
                if (await DisplayOKAlertWithReturnValue(TreatmentGuideDisclaimerTitle, TreatmentGuideDisclaimer, false, null))
                {
                    LaunchWTG();
                }
            }
            else
            {
                LaunchWTG();
            }
        }

        private async void LaunchWTG()
        {
            var EncryptedString = EncryptString();

            await Browser.OpenAsync(WSHelperHelper.GetWTGBaseUrl()
                + WSHelperHelper.Verbs.WTG_HOME
                + WSHelperHelper.Verbs.WTG_PARAM
                + HttpUtility.UrlEncode(EncryptedString), new BrowserLaunchOptions
                {
                    LaunchMode = BrowserLaunchMode.SystemPreferred,
                    TitleMode = BrowserTitleMode.Show
                });
        }

        /// <summary>
        /// Base64-encode the user email for the WTG URL for SSO.
        /// </summary>
        /// <returns>encoded string of user email</returns>
        private string EncryptString()
        {
            // Encoding.ASCII turns any non-ASCII character into '?', so such emails lose those
            // characters before Base64 encoding.
            return Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(App.SessionState.Profile.EmailAddress));
        }

        private async void LaunchWTGAllTherapy()
        {
            var EncryptedString = EncryptString();

            // The URL has the same shape as in LaunchWTG, but uses the all-therapies verb in place
            // of the home verb.
            await Browser.OpenAsync(WSHelperHelper.GetWTGBaseUrl()
                + WSHelperHelper.Verbs.WTG_ALL_THERAPIES
                + WSHelperHelper.Verbs.WTG_PARAM
                + HttpUtility.UrlEncode(EncryptedString), new BrowserLaunchOptions
                {
                    LaunchMode = BrowserLaunchMode.SystemPreferred,
                    TitleMode = BrowserTitleMode.Show
                });
        }

        /// <summary>
        ///
        /// On Product Click
        /// </summary>
        /// <param name="sender">Object sending</param>
        /// <param name="e">Arguments event</param>
        private async void OnProducts(object sender, EventArgs e)
        {
            // This uses the same once-only disclaimer flow as OnProductSelection but keeps its own
            // flag, so each tile shows the disclaimer on its own first tap.
            if (!AppSettings.ProductDisclaimer)
            {
                ThemeColor = IonColors.ProductPortfolioThemeBackgroundColor;
                AppSettings.ProductDisclaimer = true;

                if (await DisplayOKAlertWithReturnValue(TreatmentGuideDisclaimerTitle, TreatmentGuideDisclaimer, false, null))
                {
                    LaunchWTGAllTherapy();
                }
            }
            else
            {
                LaunchWTGAllTherapy();
            }
        }

        /// <summary>
        ///
        /// On Product Videos Click
        /// </summary>
        /// <param name="sender">Object sending</param>
        /// <param name="e">Arguments event</param>
        private void OnProductVideos(object sender, EventArgs e)
        {
            Navigation.PushAsync(new ProductsPage(ProductsPageType.ProductsVideo), true);
        }
        #endregion Event Handlers

        #region Other Methods
        public override void SetTabletLayout()
        {
            // Adds nothing to the base tablet layout. The tiles are assigned only in
            // SetPhoneLayout.
            base.SetTabletLayout();
        }

        /// <summary>
        ///
        /// Method sets the correct colors and padding for Phone
        /// </summary>
        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();

            // The indexer needs the IsNewUser key to be present, because a missing key throws
            // KeyNotFoundException. A value of "true" skips the popup once and is flipped to
            // "false", so the next layout shows the popup.
            if (Xamarin.Forms.Application.Current.Properties["IsNewUser"].ToString() != "true")
            {
                DisplayOKAlertWithColor("", Internationalization.Translate(OnLoginDisplayPopupText), IonColors.OrdersThemeBackgroundColor);
            }
            else
            {
                Xamarin.Forms.Application.Current.Properties["IsNewUser"] = "false";
            }
            // Each tile gets a title key and an info key for translation, an icon image, an arrow
            // image and a theme color.
            ConnectAndConsult = new HomeItemFrame(HomeConnectConsult, HomeConnectConsultInfo, "HomeConnectConsult.png", "ConnectConsultRightArrow.png", IonColors.ConnectThemeBackgroundColor);
            Order = new HomeItemFrame(HomeOrder, HomeOrderInfo, "HomeOrders.png", "OrdersRightArrow.png", IonColors.OrdersThemeBackgroundColor);
            ManageOutcomes = new HomeItemFrame(HomeManageOutcomes, HomeManageOutcomesInfo, "HomeManageOutcomes.png", "ManageOutcomesRightArrow.png", IonColors.OutcomesThemeBackgroundColor);
            ProductSelection = new HomeItemFrame(HomeProductSelection, HomeProductSelectionInfo, "HomeProductSelection.png", "ProductSelectionRightArrow.png", IonColors.ProductNavigatorThemeBackgroundColor);
            Products = new HomeItemFrame(HomeProducts, HomeProductsInfo, "HomeProducts.png", "ProductsRightArrow.png", IonColors.ProductPortfolioThemeBackgroundColor);
            ProductVideos = new HomeItemFrame(HomeProductVideos, HomeProductVideosInfo, "HomeProductVideos.png", "ProductVideosRightArrow.png", IonColors.ProductVideosThemeBackgroundColor);
            CylevanLogoImg = new Image
            {
                Source = "CompanyLogo.png",
                Aspect = Aspect.AspectFit,
                WidthRequest = Device.OnPlatform<double>(60, 54, 60),
                HeightRequest = Device.OnPlatform<double>(38, 34, 38)
            };

            // Put everything together in a Layout
            var content = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 10,
                Padding = 0,
                Margin = 0,
                Children =
                {
                    new ContentView
                    {
                        HeightRequest = 10
                    }, // Padding at top so it shows on Iphone X
                    Order,
                    ManageOutcomes,
                    ConnectAndConsult,
                    ProductSelection,
                    Products,
                    ProductVideos,
                    new ContentView
                    {
                        HeightRequest = 10
                    },
                    CylevanLogoImg,
                    new ContentView
                    {
                        HeightRequest = 15
                    }, // Padding at bottom
                    new FiresPushNotificationTokenIDRequest
                    {
                        IsVisible = false
                    }
                }
            };

            // scrollView is not declared in this class. It wraps the column, whose tiles appear in
            // the order Orders, Manage Outcomes and then Connect & Consult, which differs from the
            // field order.
            scrollView = new CustomScrollView
            {
                Content = content
            };

            Content = scrollView;
        }

        private void Populate()
        {
            //Set the visibility of menu item
            ConnectAndConsult.IsVisible = (App.SessionState.Permissions.Count == 0 || App.SessionState.Permissions.Exists(x => x.PermissionName == "HCP_CONNECTCONSULT"));
            // An empty permission list shows every tile. Otherwise a tile shows only when a
            // permission with exactly that name exists, compared case-sensitively. For example, a
            // list holding just HCP_ORDERS leaves only the Orders tile visible.
            Order.IsVisible = (App.SessionState.Permissions.Count == 0 || App.SessionState.Permissions.Exists(x => x.PermissionName == "HCP_ORDERS"));
            ManageOutcomes.IsVisible = (App.SessionState.Permissions.Count == 0 || App.SessionState.Permissions.Exists(x => x.PermissionName == "HCP_MANAGEOUTCOMES"));
            ProductSelection.IsVisible = (App.SessionState.Permissions.Count == 0 || App.SessionState.Permissions.Exists(x => x.PermissionName == "HCP_PRODUCTNAVIGATOR"));
            Products.IsVisible = (App.SessionState.Permissions.Count == 0 || App.SessionState.Permissions.Exists(x => x.PermissionName == "HCP_PRODUCTPORFOLIO"));
            ProductVideos.IsVisible = (App.SessionState.Permissions.Count == 0 || App.SessionState.Permissions.Exists(x => x.PermissionName == "HCP_VIDEOTUTORIALS"));
        }
        #endregion Other Methods

        #region Overrides
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            var homePage = App.MasterPage;
        }

        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                // This undoes the tint that a product tile's first-time disclaimer applied.
                ThemeColor = IonColors.MainTextColor;
                // Session media and chat cleanup runs on every appearance, but only on iOS.
                if (Device.RuntimePlatform == Device.iOS) App.CleanUpSessionMediaAndChatMessages();
                // While AppSettings.TimedOut is true, the bar colors, ThisIsPresented and any
                // pending shortcut are all left untouched.
                if (!AppSettings.TimedOut)
                {
                    SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);
                    App.MasterPage.ThisIsPresented = false;
                    // A shortcut queued in App.SessionState is acted on here, so it waits until
                    // the home page appears.
                    ProcessShortcut();
                }

                // make sure they are registered with Firebase
                if ((Device.OS == TargetPlatform.Android) && (!AppSettings.PushIdRegistered))
                {
                    // This page never sets PushIdRegistered, so registration is attempted on every
                    // Android appearance until that flag becomes true.
                    await DependencyService.Get<IPushNotificationRegistration>().RegisterForGCM();
                }

                if ((Device.OS == TargetPlatform.Android) && (AppSettings.HasPushNotification))
                {
                    // A stored notification is converted into a shortcut and handled by
                    // ProcessShortcut.
                    await ProcessPushNotificationMessage();
                }
            }
            catch (Exception x)
            {
                System.Console.WriteLine(x.Message);
            }
        }

        /// <summary>
        ///
        /// push nitification processing
        /// </summary>
        /// <returns></returns>
        public async System.Threading.Tasks.Task ProcessPushNotificationMessage()
        {
            try
            {
                // Both the type and the id must be non-blank; if either is missing, the stored
                // values are kept for a later call.
                if (!string.IsNullOrWhiteSpace(AppSettings.PushNotificationType) && !string.IsNullOrWhiteSpace(AppSettings.PushNotificationTypeId))
                {
                    var type = AppSettings.PushNotificationType;
                    var id = AppSettings.PushNotificationTypeId;

                    // The stored notification is cleared before it is processed, so a later
                    // appearance cannot replay it, even if the id conversion below throws.
                    AppSettings.HasPushNotification = false;
                    AppSettings.PushNotificationType = string.Empty;
                    AppSettings.PushNotificationTypeId = string.Empty;

                    App.SessionState.Shortcut = type;
                    // Convert.ToInt32 turns "42" into 42; a non-numeric id throws FormatException,
                    // which the surrounding catch absorbs with no navigation.
                    App.SessionState.ShortcutEntityId = Convert.ToInt32(id);
                    // The notification type becomes the shortcut name, so it must match one of the
                    // case labels in ProcessShortcut.
                    ProcessShortcut();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        ///
        /// app shortcut process
        /// </summary>
        public async void ProcessShortcut()
        {
            // A null Shortcut also passes this test and falls through to the default case. Most
            // cases clear Shortcut before awaiting navigation, so a second call made during the
            // push finds nothing to do.
            if (App.SessionState.Shortcut != string.Empty)
            {
                switch (App.SessionState.Shortcut)
                {
                    // This value, like any unknown value reaching the default case, leaves
                    // Shortcut set and navigates nowhere, so it stays pending for later calls.
                    case "patientprofileid":
                        break;

                    case "connectid":
                        App.SessionState.Shortcut = string.Empty;

                        // If the id is among the loaded information requests, the overview opens;
                        // otherwise the connect and consult page opens with the id. The ids are
                        // compared as strings, so ShortcutEntityId 17 matches "17" but not "017".
                        if (App.SessionState.InformationRequests.InformationRequest.FirstOrDefault(o => o.InformationRequestID == App.SessionState.ShortcutEntityId.ToString()) != null)
                        {
                            await App.MasterPage.Detail.Navigation.PushAsync(new ConnectOverviewPage(App.SessionState.ShortcutEntityId));
                        }
                        else
                        {
                            await App.MasterPage.Detail.Navigation.PushAsync(new ConnectConsultPage(App.SessionState.ShortcutEntityId));
                        }

                        App.MasterPage.ThisIsPresented = false;
                        // The id is reset to 0 so it cannot carry over into a later shortcut.
                        App.SessionState.ShortcutEntityId = 0;
                        break;

                    case "consultid":
                        App.SessionState.Shortcut = string.Empty;

                        // This uses the same lookup rule as connectid, checked against the loaded
                        // consultations, again comparing ids as strings.
                        if (App.SessionState.Consultations.FirstOrDefault(o => o.ConsultationID == App.SessionState.ShortcutEntityId.ToString()) != null)
                        {
                            await App.MasterPage.Detail.Navigation.PushAsync(new ConsultOverviewPage(App.SessionState.ShortcutEntityId));
                        }
                        else
                        {
                            await App.MasterPage.Detail.Navigation.PushAsync(new ConnectConsultPage(App.SessionState.ShortcutEntityId));
                        }

                        App.MasterPage.ThisIsPresented = false;
                        App.SessionState.ShortcutEntityId = 0;
                        break;

                    case "assessmentid":
                        App.SessionState.Shortcut = string.Empty;

                        // Assessment ids are compared as integers, unlike the string ids used for
                        // the other lists.
                        if (App.SessionState.Assessments.FirstOrDefault(o => o.AssessmentID == App.SessionState.ShortcutEntityId) != null)
                        {
                            await App.MasterPage.Detail.Navigation.PushAsync(new AssessmentOverviewPage(App.SessionState.ShortcutEntityId));
                        }
                        else
                        {
                            await App.MasterPage.Detail.Navigation.PushAsync(new AssessmentsPage(App.SessionState.ShortcutEntityId));
                        }

                        App.MasterPage.ThisIsPresented = false;
                        App.SessionState.ShortcutEntityId = 0;
                        break;

                    case "orderid":
                        App.SessionState.Shortcut = string.Empty;

                        Order order = App.SessionState.Orders.FirstOrDefault(o => o.OrderID == App.SessionState.ShortcutEntityId.ToString());
                        if (order != null)
                        {
                            // For example, with ShortcutEntityId 42 and a loaded order "42" of
                            // type Therapy, OrderTherapyOverviewPage(42) opens. A found order of
                            // any other type pushes no page, yet the menu state and the id are
                            // still reset.
                            if (order.OrderType == (int)OrderType.Therapy)
                            {
                                await App.MasterPage.Detail.Navigation.PushAsync(new OrderTherapyOverviewPage(App.SessionState.ShortcutEntityId));
                            }
                            if (order.OrderType == (int)OrderType.Disposables)
                            {
                                await App.MasterPage.Detail.Navigation.PushAsync(new OrderDisposablesOverviewPage(App.SessionState.ShortcutEntityId));
                            }
                        }
                        else
                        {
                            await App.MasterPage.Detail.Navigation.PushAsync(new OrdersPage(App.SessionState.ShortcutEntityId));
                        }

                        App.MasterPage.ThisIsPresented = false;
                        App.SessionState.ShortcutEntityId = 0;
                        break;

                    case "customersupport":
                        App.SessionState.Shortcut = string.Empty;
                        // This dials a tel: URI built from the translated support number. It
                        // neither pushes a page nor changes ThisIsPresented.
                        Device.OpenUri(new Uri("tel:" + Internationalization.Translate("CustomerSupportPhoneNumber")));

                        break;

                    case "productnavigator":
                        App.SessionState.Shortcut = string.Empty;

                        await App.MasterPage.Detail.Navigation.PushAsync(new TreatmentGuidePage());

                        App.MasterPage.ThisIsPresented = false;
                        break;

                    case "connectconsult":
                        App.SessionState.Shortcut = string.Empty;

                        await App.MasterPage.Detail.Navigation.PushAsync(new ConnectConsultPage(0));

                        App.MasterPage.ThisIsPresented = false;
                        break;

                    case "placeorders":
                        App.SessionState.Shortcut = string.Empty;

                        // An id of 0 opens the list itself, matching what the Orders flow gets
                        // when no specific order is named.
                        await App.MasterPage.Detail.Navigation.PushAsync(new OrdersPage(0));

                        App.MasterPage.ThisIsPresented = false;
                        break;

                    case "manageoutcomes":
                        App.SessionState.Shortcut = string.Empty;

                        await App.MasterPage.Detail.Navigation.PushAsync(new AssessmentsPage(0));

                        App.MasterPage.ThisIsPresented = false;
                        break;

                    case "products":
                        App.SessionState.Shortcut = string.Empty;

                        // This shortcut opens the guide view of ProductsPage, whereas the Products
                        // tile opens the browser through LaunchWTGAllTherapy.
                        await App.MasterPage.Detail.Navigation.PushAsync(new ProductsPage(ProductsPageType.ProductsGuide));

                        App.MasterPage.ThisIsPresented = false;
                        break;

                    case "videos":
                        App.SessionState.Shortcut = string.Empty;

                        await App.MasterPage.Detail.Navigation.PushAsync(new ProductsPage(ProductsPageType.ProductsVideo));

                        App.MasterPage.ThisIsPresented = false;
                        break;

                    case "cylevan":
                        App.SessionState.Shortcut = string.Empty;

                        // The title and address come from the translation keys declared at the top
                        // of the class, paired with the default theme color.
                        await App.MasterPage.Detail.Navigation.PushAsync(new WebViewerPage(new WebPageItem(Internationalization.Translate(MenuCylevan),
                                                                                                        Internationalization.Translate(WWWCylevan),
                                                                                                        IonColors.DefaultThemeBackgroundColor)));

                        App.MasterPage.ThisIsPresented = false;
                        break;

                    case "ionhealing":
                        App.SessionState.Shortcut = string.Empty;

                        await App.MasterPage.Detail.Navigation.PushAsync(new WebViewerPage(new WebPageItem(Internationalization.Translate(MenuIOnHealing),
                                                                                                        Internationalization.Translate(WWWiOnHealing),
                                                                                                        IonColors.DefaultThemeBackgroundColor)));

                        App.MasterPage.ThisIsPresented = false;
                        break;

                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Each tile registers its own events before this page's Clicked handler is added. This
        /// call must be paired with UnRegisterEvents, because calling it twice without one attaches
        /// every handler twice.
        /// </summary>
        public override void RegisterEvents()
        {
            base.RegisterEvents();

            if (ConnectAndConsult != null)
            {
                ConnectAndConsult.RegisterEvents();
                ConnectAndConsult.Clicked += OnConnectConsult;
            }

            if (Order != null)
            {
                Order.RegisterEvents();
                Order.Clicked += OnOrder;
            }
            if (ManageOutcomes != null)
            {
                ManageOutcomes.RegisterEvents();
                ManageOutcomes.Clicked += OnManageOutcomes;
            }
            if (ProductSelection != null)
            {
                ProductSelection.RegisterEvents();
                ProductSelection.Clicked += OnProductSelection;
            }
            if (Products != null)
            {
                Products.RegisterEvents();
                Products.Clicked += OnProducts;
            }
            if (ProductVideos != null)
            {
                ProductVideos.RegisterEvents();
                ProductVideos.Clicked += OnProductVideos;
            }
        }

        /// <summary>
        /// Mirrors RegisterEvents tile by tile, removing exactly the handlers that method added.
        /// </summary>
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();

            if (ConnectAndConsult != null)
            {
                ConnectAndConsult.UnRegisterEvents();
                ConnectAndConsult.Clicked -= OnConnectConsult;
            }

            if (Order != null)
            {
                Order.UnRegisterEvents();
                Order.Clicked -= OnOrder;
            }
            if (ManageOutcomes != null)
            {
                ManageOutcomes.UnRegisterEvents();
                ManageOutcomes.Clicked -= OnManageOutcomes;
            }
            if (ProductSelection != null)
            {
                ProductSelection.UnRegisterEvents();
                ProductSelection.Clicked -= OnProductSelection;
            }
            if (Products != null)
            {
                Products.UnRegisterEvents();
                Products.Clicked -= OnProducts;
            }
            if (ProductVideos != null)
            {
                ProductVideos.UnRegisterEvents();
                ProductVideos.Clicked -= OnProductVideos;
            }
        }
        #endregion Overrides
    }
}
