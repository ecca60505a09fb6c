/*
 * Shows one patient's rental order: a header with patient and order details, a list of supply
 * orders, and buttons to create a supply order, add clinical documents and manage wound
 * assessments. The constructor starts an order-status request and reads pending wound assessments
 * from the patient's response data. SetPhoneLayout then builds the controls and Populate fills the
 * header. OnAppearing reloads the supply orders through UpdateListView unless scanned pages or
 * pictures are waiting to be sent; those are uploaded by AddClinicalDocuments once the scanner
 * posts a completion message. The cached status response drives header taps, the loaded product
 * list feeds item selection and supply-order creation, and RegisterEvents and UnRegisterEvents
 * attach and detach the same handlers in pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using beldeLin;
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using belroRel.Helpers;
using belroRel.WebServices;
using beldeLin.Languages;
using beldeLin.Styles;
using beldeLin.Utilities.AppSettings;
using beldeLin.Utilities.FileIO;
using belroRel.Views.OrderSearch;
using Plugin.Settings;
using Xamarin.Essentials;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.Net.Http;
using beldeLin.Utilities.ScanBot;
using ContentPage = Xamarin.Forms.ContentPage;
using ModernHttpClient;

namespace belroRel.Views
{
    public class PatientOverViewPage : iOnHEALINGBasePage
    {
        /// <summary>
        /// Keys such as this one go through Internationalization.Translate before display. The
        /// plain English constants further down are also passed to Translate, or are shown as they
        /// are.
        /// </summary>
        const string PatientOverViewInfoHeaderText = "PatientOverViewInfoHeaderText";
        private const string PatientOverviewTitle = "Patient Order Overview";
        private const string PatientOverviewBackTitle = "";
        const string SolreVexCreateNewWoundPatientHeader = "SolreVexCreateNewWoundPatientHeader";
        /// <summary>
        /// Used as the list header text as it stands, with no translation.
        /// </summary>
        const string OrdersMyOrdersHeaderText = "SUPPLY ORDERS";
        const string PatientOverViewDOB = "DOB";
        const string PatientOverViewRON = "RO#";
        const string PatientOverViewStatus = "STATUS";
        const string PatientOverViewCreatedOn = "Created on";
        const string PatientDateOfBirth = "PatientDateOfBirth";
        const string OrdersTherapySecondLine = "OrdersTherapySecondLine";
        const string OrdersDisposablesSecondLine = "OrdersDisposablesSecondLine";
        const string createSupplyOrderText = "CREATE SUPPLY ORDER";
        const string addClinicalDocumentsText = "ADD CLINICAL DOCUMENTS";
        const string manageWoundAssessmentsText = "MANAGE WOUND ASSESSMENTS";
        /// <summary>
        /// Only a key string; the popup buttons below use the PatientPageOrderCancelled constants
        /// instead.
        /// </summary>
        const string PopupPatientMultipleFoundCallSOLVALIABtnText = "PopupPatientMultipleFoundCallSOLVALIABtnText";
        const string PatientPageOrderCancelledPopupHeader = "ORDER NO LONGER ACTIVE";
        /// <summary>
        /// Serves both as a popup button label and as a case label in OnPopupButtonsClickedAsync.
        /// The popup reports the clicked text back through CallerButtonText, which must equal this
        /// exact string for the case to match.
        /// </summary>
        const string PatientPageOrderCancelledOKBtnText = "CANCEL";
        const string PatientPageOrderCancelledCallSOLVALIABtnText = "CALL PELDERIO";
        const string PatientPageOrderCancelledSuggestionText = "This order is no longer active. The following functions are still available for this order.";
        const string ClinicalDocuments = "Documents";
        const string WaitMessage = "Please stand by as we process your request";
        const string OrderTrackingApproveClinicalDocuments = "OrderTrackingApproveClinicalDocuments";
        const string ClinicalDocumentsSubmissionSuccess = "The clinical documents have been added successfully.";
        const string ClinicalDocumentsSubmissionFailue = "An error occured while adding the documents please try again.";
        const string ErrorMessageNoOrdersTitle = "ErrorMessageNoOrdersTitle";
        const string ErrorMessageNoOrdersMsg = "ErrorMessageNoOrdersMsg";
        /// <summary>
        /// Public display texts for the order status that GetOrderStatusData derives from the
        /// order's flags. The chosen text is sent to the server with the patient's viewed record.
        /// </summary>
        public const string STATUS_RECEIVED_DISPLAY_TEXT = "Received";
        public const string STATUS_BENIFITS_VERIFIED_DISPLAY_TEXT = "Benefits Verified";
        public const string STATUS_RELEASE_TO_SHIP_DISPLAY_TEXT = "Release to Ship";
        public const string STATUS_OUT_FOR_DELIVERY_DISPLAY_TEXT = "Out for Delivery";
        public const string STATUS_DELIVERED_DISPLAY_TEXT = "Delivered";
        public const string STATUS_THERAPY_DISPLAY_TEXT = "Therapy";
        public const string STATUS_CLOSED_DISPLAY_TEXT = "Closed";
        const string AddClinicalDocumentText = "VACTherapyOverViewScanDocumentsHeader";
        const string ManageWoundAssessmentsText = "ManageWoundAssessmentsText";
        /// <summary>
        /// Set once in the constructor. The methods shown here never read it.
        /// </summary>
        private readonly string CurrentPageName;
        private const string SupportContactNumber = "SupportContactNumber";
        /// <summary>
        /// Assigned only inside the iOS and Android branches of SetPhoneLayout, and the platform
        /// switch there adds a separator to it. On any other platform it stays null.
        /// </summary>
        private StackLayout gridHeader;
        private EntityInfoHeader PatientHeader;
        private Header MyOrdersHeader;
        private CustomListView MyOrders;
        private FiresTodayWidgetUpdate FireTodaysWidgetUpdate;
        private Button createSupplyOrder;
        private Button addClinicalDocuments;
        private Button manageWoundAssessments;
        /// <summary>
        /// The patient and order passed in by the caller. Its RONumber and PatientDOB are the keys
        /// for every service call on this page.
        /// </summary>
        private GetPatientInfo patientItem;
        /// <summary>
        /// Products of the open rental order, newest ropn first, filled by UpdateListView.
        /// OnItemSelected and the create-supply-order button read it, so it stays null until the
        /// first successful list load.
        /// </summary>
        private List<RentalOrderProduct> listRentalOrderProducts;
        /// <summary>
        /// Cached result of the first status request. It is reset to null at the start of each
        /// response and stays null when the response has no OrderStatus, in which case a header tap
        /// triggers a fresh request.
        /// </summary>
        private OrderSearch.OrderStatusResponse _orderStatusResponse;
        private string orderStatusResponseErrorMsgHeader;
        private string orderStatusResponseErrorMessage;
        /// <summary>
        /// One overlay popup serves both cases. For a closed order it opens at once with document
        /// and assessment options; for an open order it stays hidden until the status request finds
        /// no order.
        /// </summary>
        private FindAPatientPopup PopupPatientMultipleFoundStack;
        /// <summary>
        /// True when the page opened for a closed order. A closed order hides the create button,
        /// ignores header taps and shows the popup at once.
        /// </summary>
        private bool isClosedRentalOrder;
        /// <summary>
        /// Set only by CreateScannedDocument when scanned pages exist. After an upload, the scanned
        /// pages are cleared only when it is non-null.
        /// </summary>
        private IScanbotSdkFeatureService ScanbotSdkFeatureService;
        /// <summary>
        /// Holds the page title as it was before the constructor swapped in the translated title.
        /// It is passed to the confirmation and result alerts of the document upload.
        /// </summary>
        private string pageName;
        /// <summary>
        /// Wounds from the pending-assessments response that have at least one cycle range;
        /// duplicates by WoundID are kept here.
        /// </summary>
        private List<WoundData> PendingAssessments;
        /// <summary>
        /// Number of distinct WoundIDs among wounds with at least one cycle range. It is shown in
        /// brackets on the manage-assessments button when greater than zero.
        /// </summary>
        private int DueAssessmentCount;

        /// <summary>
        /// Row model bound to OrdersCell in the supply-order list. EntityId carries the product's
        /// ropn, which OnItemSelected uses to find the selected product again.
        /// </summary>
        private class CellItem
        {
            public string EntityType { get; set; }
            public string InitiatedBy { get; set; }
            public string Description { get; set; }
            public string FacilityName { get; set; }
            public string CreatedOn { get; set; }
            public string EntityId { get; set; }
            public string StatusName { get; set; }
            public bool Display3MPhoneNo { get; set; }
            public Color BackgroundColor { get; set; }
            public Color TextColor { get; set; }


            /// <summary>
            /// Returns Description, so every supply row prints the same translated second-line
            /// text.
            /// </summary>
            public override string ToString()
            {
                return Description;
            }
        }



        /// <summary>
        /// Constructor order matters: the popup must exist before GetOrderStatusData runs, because
        /// a response with no order makes that popup visible. Any exception is written to the
        /// console and the page stays partly initialized.
        /// </summary>
        public PatientOverViewPage(GetPatientInfo _patientItem, bool isClosedOrder = false) : base()
        {
            CurrentPageName = "PatientsOverViewPage";
            try
            {
                // Captures the existing Title into pageName before the next assignment replaces it
                // with the translated overview title.
                this.Title = pageName = this.Title;

                isClosedRentalOrder = isClosedOrder;
                // This value is what the ScanCompletedTotally subscription in RegisterEvents
                // compares against, so a scan result is only handled by the page that registered
                // itself here.
                Xamarin.Forms.Application.Current.Properties["DocScannerName"] = this.ToString();

                ThemeColor = IonColors.OrdersThemeBackgroundColor;


                this.Title = Internationalization.Translate(PatientOverviewTitle);
                // Set title for back button
                NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(PatientOverviewBackTitle));

                patientItem = _patientItem;
                string msg = Internationalization.Translate(PatientPageOrderCancelledSuggestionText);
                // A closed order gets one CANCEL button plus two option entries and is visible at
                // once. An open order gets call and CANCEL buttons, no options, and starts hidden.
                if (isClosedOrder)
                {
                    PopupPatientMultipleFoundStack = new FindAPatientPopup(this, (Internationalization.Translate(PatientPageOrderCancelledPopupHeader)), Internationalization.Translate(PatientPageOrderCancelledPopupHeader), ThemeColor,
                        new String[] { PatientPageOrderCancelledOKBtnText }, msg, ButtonsAlignment.Horizontal, false, new string[] { Internationalization.Translate(AddClinicalDocumentText), Internationalization.Translate(ManageWoundAssessmentsText) })
                    {
                        IsVisible = true,
                        Padding = new Thickness(0, 0, 0, 0),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand
                    };
                }
                else
                {
                    PopupPatientMultipleFoundStack = new FindAPatientPopup(this, (Internationalization.Translate(PatientPageOrderCancelledPopupHeader)), Internationalization.Translate(PatientPageOrderCancelledPopupHeader), ThemeColor,
                        new String[] { PatientPageOrderCancelledCallSOLVALIABtnText, PatientPageOrderCancelledOKBtnText }, msg, ButtonsAlignment.Horizontal, true, null)
                    {
                        IsVisible = false,
                        Padding = new Thickness(0, 0, 0, 0),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand
                    };
                }

                // The returned task is not awaited. Execution continues into Setlayout while the
                // request is in flight, and the status callbacks run whenever the response
                // arrives.
                GetOrderStatusData();

                Setlayout();

                // Only the exact string "1" counts as pending. Any other value clears the session
                // list, so UpdateAssessmentCount leaves DueAssessmentCount at its last value,
                // which is zero for a new page.
                if (patientItem.isAssessmentPending == "1")
                {
                    // ResponseData must hold the pending-assessments JSON. The parsed object is
                    // stored in App.SessionState so that UpdateAssessmentCount can recount it
                    // later.
                    PendingAssessments _pendingAssessments = JsonConvert.DeserializeObject<PendingAssessments>(patientItem.ResponseData);
                                        App.SessionState.PendingAssessmentsList = _pendingAssessments;
                                        PendingAssessments = new List<WoundData>();
                                        foreach (WoundData model in App.SessionState.PendingAssessmentsList.Wounds)
                                        {
                                            if (model.CycleRanges.Count != 0)
                                            {
                                                PendingAssessments.Add(model);
                                            }
                                        }
                                        // For example, wound entries with IDs 5, 5 and 7 that all
                                        // have cycle ranges, plus ID 9 with none, give a count of
                                        // 2.
                                        DueAssessmentCount = App.SessionState.PendingAssessmentsList.Wounds.Where(x => x.CycleRanges.Count > 0).Select(x => x.WoundID).Distinct().Count();
                        }
                else
                {
                    App.SessionState.PendingAssessmentsList = null;
                }           
                
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Builds the whole visual tree: a title bar, the patient header card, the order list, the
        /// action buttons and a full-screen popup overlay. It finishes by calling Populate to fill
        /// in the header text.
        /// </summary>
        public override void SetPhoneLayout()
        {
            // Despite its name, this image shows the info icon. Its only attached recognizer opens
            // the info alert, not back navigation.
            var BackImage = new Image
            {
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.EndAndExpand
            };

            TapGestureRecognizer BackTapped = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            BackTapped.Tapped += async (sender, e) =>
            {
                await Navigation.PopAsync();
            };

            TapGestureRecognizer DisplayPopup = new TapGestureRecognizer();
            DisplayPopup.NumberOfTapsRequired = 1;
            DisplayPopup.Tapped += async (sender, e) =>
            {
                // Shows the translated PatientOverViewInfoHeaderText in the theme color; nothing
                // in the handler is awaited.
                DisplayOKAlertWithoutTitle(Internationalization.Translate(PatientOverViewInfoHeaderText), ThemeColor);
            };

            BackImage.GestureRecognizers.Add(DisplayPopup);

            var PatientNameLabel = new Label
            {
                Text = Internationalization.Translate(PatientOverviewTitle),
                TextColor = ThemeColor,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center
            };
            PatientNameLabel.VerticalOptions = LayoutOptions.Start;
            var BoxViewLine = new BoxView
            {
                Color = Color.FromHex("#e6ebed"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start

            };

            var BoxView2 = new BoxView
            {
                WidthRequest = 30,
                HeightRequest = 30,
                Opacity = 0,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            StackLayout TitleStackLayout = new StackLayout();
            TitleStackLayout.Children.Add(PatientNameLabel);
            TitleStackLayout.Children.Add(BackImage);
            TitleStackLayout.Orientation = StackOrientation.Horizontal;
            TitleStackLayout.BackgroundColor = Color.FromHex("#e6ebed");
            TitleStackLayout.Margin = 0;

            // The same layout object as TitleStackLayout. It becomes the navigation bar's title
            // view further down.
            StackLayout MainStackLayout = TitleStackLayout;
            BoxView BoxView4 = new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };

            // The iOS header gets a 3-unit bottom padding; the Android header gets none.
            if (Device.RuntimePlatform == "iOS")
            {
                gridHeader = new StackLayout
                {
                    Children = { TitleStackLayout },
                    Orientation = StackOrientation.Vertical,
                    BackgroundColor = Color.FromHex("#e6ebed"),
                    Padding = new Thickness(0, 0, 0, 3),
                    Margin = 0
                };
            }
            ;


            if (Device.RuntimePlatform == "Android")
            {
                gridHeader = new StackLayout
                {
                    Children = { TitleStackLayout },
                    Orientation = StackOrientation.Vertical,
                    BackgroundColor = Color.FromHex("#e6ebed"),                   
                    Margin = 0
                };
            }

            BoxView boxy = new BoxView();
            boxy.HeightRequest = 1;
            boxy.Color = Color.FromHex("#D1D6D8");
            boxy.VerticalOptions = LayoutOptions.Start;
            boxy.HorizontalOptions = LayoutOptions.FillAndExpand;

            int NavHeight = 0;
            switch (Device.RuntimePlatform)
            {
                case "Android":
                    // The navigation bar height is read on Android too, but only the iOS branch
                    // uses it.
                    NavHeight = DependencyService.Get<IDeviceData>().GetNavigationBarHeightValue();
                    BackImage.WidthRequest = 30;
                    BackImage.HeightRequest = 30;
                    BackImage.HorizontalOptions = LayoutOptions.EndAndExpand;
                    BackImage.VerticalOptions = LayoutOptions.CenterAndExpand;
                    BackImage.Source = "PatientOverViewInfoIcon.png";
                    BackImage.Margin = new Thickness(0, 10, 10, 10);
                    BoxView4.Color = Color.FromHex("#e6ebed");
                    BoxView4.Opacity = 1;
                    PatientNameLabel.FontSize = 19;
                    PatientNameLabel.HeightRequest = 40;
                    PatientNameLabel.HorizontalOptions = LayoutOptions.Start;
                    PatientNameLabel.FontFamily = "Roboto-Medium.ttf";
                    PatientNameLabel.HeightRequest = 48;
                    gridHeader.Children.Add(BoxView4);
                    break;

                case "iOS":
                    var IsDeviceiPhoneX = DependencyService.Get<IDeviceData>().GetDeviceExactname();
                    NavHeight = DependencyService.Get<IDeviceData>().GetNavigationBarHeightValue();
                    BackImage.WidthRequest = 30;
                    BackImage.HeightRequest = 30;
                    #region Titulo + RO titles
                    BoxViewLine.HeightRequest = 0;
                    BoxView4.Color = Color.FromHex("#909394");
                    BoxView4.HeightRequest = 1;
                    BoxView4.Opacity = 0.5;
                    gridHeader.Children.Add(BoxView4);
                    // The dependency service returns -1 when no height is known, giving a 30-unit
                    // label. Otherwise the label is 4 units shorter than the bar, for example 44
                    // gives 40.
                    PatientNameLabel.HeightRequest = (NavHeight == -1) ? 30 : NavHeight - 4;
                    PatientNameLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
                    BackImage.HorizontalOptions = LayoutOptions.End;

                    BackImage.Margin = new Thickness(0, 10, 10, 10);
                    BackImage.Source = "PatientOverViewInfoIcon.png";
                    #endregion
                    break;
            }

            // The final argument lets the header control change for a closed order. The header's
            // tap handler is attached in RegisterEvents.
            PatientHeader = new EntityInfoHeader(SolreVexCreateNewWoundPatientHeader, "SolreVexPatientInvertedCellOff.png", "AccesoryCellArrowOff.png", true, isClosedRentalOrder) { ThemeColor = this.ThemeColor, Padding = new Thickness(0, 0, 10, 0) };
            MyOrdersHeader = new Header(OrdersMyOrdersHeaderText, true, LabelTypeStyle.Title, LabelTypeViewStyle.Standard) { Padding = new Thickness(20, 5, 10, 5) };

            MyOrders = new CustomListView()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                ThemeColor = ThemeColor,
            };

            // Pull-to-refresh raises Refreshing, which OnRefresh turns into UpdateListView. The
            // list rows use OrdersCell bound to CellItem objects.
            MyOrders.IsPullToRefreshEnabled = true;
            MyOrders.HasUnevenRows = true;
            MyOrders.ItemTemplate = new DataTemplate(typeof(OrdersCell));

            // Starts hidden. UpdateListView pushes the count of supply rows to it under the orders
            // badge key.
            FireTodaysWidgetUpdate = new FiresTodayWidgetUpdate()
            {
                IsVisible = false,
                SharedSettings = "group.com.solvalia.ontrack.mobile.provider.ios",
                WidgetController = "com.solvalia.ontrack.mobile.provider.ios.today",
                BadgeKey = beldeLin.WidgetShortcutSettings.AppSettingsWidgetAppShortcuts.SharedKeys.Orders
            };

            // ButtonClickedEvent tells this button apart by comparing its text with
            // createSupplyOrderText. Changing the label without changing that check would stop
            // navigation.
            createSupplyOrder = new Button()
            {
                Text = createSupplyOrderText,
                Style = IonStyles.ButtonTypeStyles.ColoredButtonStyle,
                BackgroundColor = ThemeColor,
                IsVisible = isClosedRentalOrder ? false : true
            };

            addClinicalDocuments = new Button()
            {
                Text = addClinicalDocumentsText,
                Style = IonStyles.ButtonTypeStyles.ColoredButtonStyle,
                BackgroundColor = ThemeColor
            };

            // With two due wounds the text reads "MANAGE WOUND ASSESSMENTS (2)".
            // ButtonClickedEvent uses Contains rather than equality so that the suffix still
            // matches.
            manageWoundAssessments = new Button()
            {
                Text = DueAssessmentCount > 0 ? manageWoundAssessmentsText + " (" + DueAssessmentCount.ToString() + ")" : manageWoundAssessmentsText,
                Style = IonStyles.ButtonTypeStyles.ColoredButtonStyle,
                BackgroundColor = ThemeColor
            };


            StackLayout buttonStackLayout = new StackLayout()
            {
                Children = { createSupplyOrder, addClinicalDocuments, manageWoundAssessments },
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 3,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };

            StackLayout stackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0,
                Children = {
                    new ContentView () {
                        HeightRequest = 10
                    },

                    new ContentVerticalStartLayout (new List<View> {
                        new ContentFrame(new List<View> {
                            PatientHeader
                        }),
                        MyOrdersHeader,
                        new ContentFrame (new List<View> {
                            MyOrders
                        })
                    }),

                    new ContentView () {

                        HeightRequest = 30
                    }
                }
            };
            NavigationPage.SetTitleView(this, MainStackLayout);
            StackLayout stackandfooterLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0 ,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                    {
                        stackLayout,FireTodaysWidgetUpdate,buttonStackLayout,
                        SetiPhoneXFooter()
                    }
            };
            // Both children fill the page through proportional bounds (0, 0, 1, 1). The popup is
            // added second, so it draws above the content when visible.
            AbsoluteLayout absoluteLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            AbsoluteLayout.SetLayoutBounds(stackandfooterLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(stackandfooterLayout, AbsoluteLayoutFlags.All);
            absoluteLayout.Children.Add(stackandfooterLayout);

            AbsoluteLayout.SetLayoutBounds(PopupPatientMultipleFoundStack, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(PopupPatientMultipleFoundStack, AbsoluteLayoutFlags.All);
            absoluteLayout.Children.Add(PopupPatientMultipleFoundStack);
            Content = absoluteLayout;
            base.SetPhoneLayout();
            Populate();
        }

        /// <summary>
        /// Fills the header from patientItem in four lines: DOB, RO number, status and creation
        /// date. A missing DOB gives an empty first line and a missing creation date gives "---".
        /// Nothing here is awaited.
        /// </summary>
        private async void Populate()
        {
            if (patientItem != null)
            {
                PatientHeader.StrTitle = patientItem.PatientDisplayName;
                // The "DOB" label and the date format both come from translation. The RO# and
                // STATUS labels on the next lines are used untranslated.
                var PatientDOBStr = !String.IsNullOrEmpty(patientItem.PatientDOB) ? String.Format(Internationalization.Translate(PatientOverViewDOB) + ": {0}", Convert.ToDateTime(patientItem.PatientDOB).ToString(Internationalization.Translate("DisplayDOBFormat"))) : "";

                var RONumberStr = String.Format("{0} {1}", PatientOverViewRON, patientItem.RONumber);
                var OrderStatusStr = String.Format("{0}: {1}", PatientOverViewStatus, patientItem.OrderStatus);
                var CreatedOnStr = !String.IsNullOrEmpty(patientItem.OrderCreationDate) ? String.Format(Internationalization.Translate("CreatedOn") + " {0}", Convert.ToDateTime(patientItem.OrderCreationDate).ToString(Internationalization.Translate("CreatedOnOrderListDateFormat"))) : "---";
                PatientHeader.StrContent = PatientDOBStr + Environment.NewLine + RONumberStr + Environment.NewLine + OrderStatusStr + Environment.NewLine + CreatedOnStr;
            }

        }



        /// <summary>
        /// Loads the open rental order and shows its non-rental products as list rows. The
        /// IsProcessing guard returns at once while another request holds the flag, so overlapping
        /// refreshes and uploads do not run together. The success and each failure callback dismiss
        /// the wait message and clear the flag.
        /// </summary>
        private async Task<bool> UpdateListView()
        {
            if (IsProcessing)
            {
                return true;
            }

            IsProcessingOn();
            WaitShow("PleaseWait");
            try
            {
                MyOrders.IsRefreshing = true;
                ProviderServices providerService = new WebServices.ProviderServices();
                var ronum = patientItem.RONumber;

                // The service expects the DOB in day-month-year form with English month names, for
                // example 1970-03-05 becomes "05-Mar-1970". The invariant culture keeps the month
                // name in English on any device.
                string dob = Convert.ToDateTime(patientItem.PatientDOB).ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture);

                await providerService.getOpenRentalOrder(ronum, dob,
                new Command<MuleSupplyOrders>(async (MuleSupplyOrders supplyOrderResponse) =>
                {
                    // A response with a null rentalOrder or product list goes to the else branch.
                    if (supplyOrderResponse != null && supplyOrderResponse.rentalOrder != null && supplyOrderResponse.rentalOrder.rentalOrderProduct != null)
                    {
                        try
                        {
                            // Sorted by ropn, descending, so newer product numbers come first. The
                            // sorted list is kept for item selection and supply-order creation.
                            listRentalOrderProducts = supplyOrderResponse.rentalOrder.rentalOrderProduct.OrderByDescending(X => X.ropn).ToList();
                            List<CellItem> cellItems = new List<CellItem>();
                            foreach (RentalOrderProduct listRentalOrderProduct in listRentalOrderProducts)
                            {
                                CellItem cellItem = null;
                                // Rental rows ("REN") are skipped. Only the other products become
                                // supply rows, while OnItemSelected later reads the rental row's
                                // product description.
                                if (!listRentalOrderProduct.ordType.Equals("REN"))
                                {
                                    cellItem = new CellItem();
                                    cellItem.EntityId = listRentalOrderProduct.ropn;
                                    cellItem.Description = Internationalization.Translate(OrdersDisposablesSecondLine);
                                    cellItem.EntityType = "OrderSuppliesEntity";
                                    cellItem.CreatedOn = !String.IsNullOrEmpty(listRentalOrderProduct.createdTs) ? String.Format(Internationalization.Translate("CreatedOn") + " {0}", Convert.ToDateTime(listRentalOrderProduct.createdTs).ToString(Internationalization.Translate("CreatedOnOrderListDateFormat"))) : "";
                                    // For a PENDING row the status shows pendingStatusDesc when
                                    // present, else the plain word PENDING, with no "STATUS:"
                                    // prefix, and uses the pending colors. Any other status reads,
                                    // for example, "STATUS: SHIPPED".
                                    if (listRentalOrderProduct.statusDesc == "PENDING")
                                    {
                                        cellItem.StatusName = String.IsNullOrEmpty(listRentalOrderProduct.pendingStatusDesc) ? String.Format("{0}", listRentalOrderProduct.statusDesc) : String.Format("{0}", listRentalOrderProduct.pendingStatusDesc);
                                        cellItem.Display3MPhoneNo = true;
                                        cellItem.BackgroundColor = IonColors.OrderSupplyPendingStatusBackgroundColor;
                                        cellItem.TextColor = IonColors.OrderSupplyPendingStatusTextColor;
                                    }
                                    else
                                    {
                                        cellItem.StatusName = String.Format("STATUS: {0}", listRentalOrderProduct.statusDesc);
                                        cellItem.Display3MPhoneNo = false;
                                    }
                                    // The initiator comes from the first work order only. Without
                                    // work orders FacilityName stays null.
                                    if (listRentalOrderProduct.workOrders != null && listRentalOrderProduct.workOrders.Count > 0)
                                    {
                                        cellItem.FacilityName = String.Format("{0} {1}", "Initiated by: ", listRentalOrderProduct.workOrders[0].roprequestorDisplayName);
                                    }
                                    cellItems.Add(cellItem);
                                }
                            }

                            // The badge counts only supply rows; rental rows are not included.
                            FireTodaysWidgetUpdate.Update(cellItems.Count);

                            if (Device.OS == TargetPlatform.Android)
                            {
                                MyOrders.SeparatorVisibility = SeparatorVisibility.None;
                            }

                            MyOrders.ItemsSource = cellItems;
                            MyOrders.EndRefresh ();
                            await WaitDismiss ();
                            IsProcessingOff();
                        }
                        catch (Exception exProduct)
                        {
                            string exProductMsg = exProduct.Message + "\n" + exProduct.StackTrace;
                            await WaitDismiss();
                            // The title is passed as a key and the message is translated; the
                            // exception text built above is not shown.
                            DisplayOKAlert("ErrorMeesageTitle", Internationalization.Translate("ServerErrorMsg"), false);
                            IsProcessingOff();
                        }
                    }
                    else
                    {
                        await WaitDismiss();
                        IsProcessingOff();
                    }
                }),
                new Command(async (object o) => {
                    await WaitDismiss();
                    IsProcessingOff();
                }),
                new Command<HttpResponseMessage>(async (ionrestResponse) => {
                    await WaitDismiss();
                    IsProcessingOff();
                }),
                new Command<string>(async (strMessage) => {
                    await WaitDismiss();
                    IsProcessingOff();
                })
            );
            }
            catch (Exception ex)
            {
                await WaitDismiss();
                string msg = ex.Message + "\n" + ex.StackTrace;
                IsProcessingOff();
            }
            // Runs after the awaited service call returns, whether or not a callback has set the
            // list yet, and also after a caught exception.
            MyOrders.IsRefreshing = false;
            return true;
           
        }



        /// <summary>
        /// Reports that this patient was viewed today, together with the derived order status and
        /// its date. The call is not awaited, so only exceptions thrown while the request starts
        /// are caught here.
        /// </summary>
        public void UpdatePatientViewedStatus(string orderStatus, string orderStatusDate)
        {
            try
            {
                var ProviderSvc = new ProviderServices();

                var viewPatientRequest = new Dictionary<string, string>() {
                            { "PatientFirstName" , patientItem.PatientFirstName },
                            { "PatientLastName" , patientItem.PatientLastName },
                            { "PatientDOB" , patientItem.PatientDOB },
                            { "RONumber" , patientItem.RONumber },
                            { "LastViewedDate" , DateTime.Now.Date.ToString()},
                            {"OrderStatus", orderStatus },
                            { "OrderStatusDate", orderStatusDate }
                };
                ProviderSvc.UpdatePatientViewedRecord(App.SessionState.Session.SessionID, viewPatientRequest);
            }
            catch (Exception ex)
            {
                string msg = ex.Message + "\n" + ex.StackTrace;
            }
        }


        /// <summary>
        /// First status request, started from the constructor with the DOB string exactly as it is
        /// stored. On success it caches the response and derives a display status. With no order it
        /// shows the popup and reports "Inactive". The three failure callbacks only store a header
        /// and a message in the error fields.
        /// </summary>
        private async Task<bool> GetOrderStatusData()
        {
            var ronum = patientItem.RONumber;
            var dob = patientItem.PatientDOB;
            try
            {
                ProviderServices providerService = new ProviderServices();
                await providerService.GetOrderStatus(ronum, dob.ToString(),
                new Command<OrderSearch.OrderStatusResponse>(async (OrderSearch.OrderStatusResponse orderStatusResponse) =>
                {
                    _orderStatusResponse = null;

                    var statusDesc = "";
                    string OrderStatusDate = "";
                    // Example: Received, Validated and Delivered are "Y" and the others are not.
                    // The later checks overwrite the earlier ones, so the status becomes
                    // "Delivered" with DeliveredDate.
                    if (orderStatusResponse != null && orderStatusResponse.OrderStatus != null)
                    {
                        _orderStatusResponse = orderStatusResponse;
                        OrderSearch.Order currentOrder = orderStatusResponse.OrderStatus.Order;
                        var orderstatuscode = currentOrder.orderEntrySource;

                        // A CLO status code overrides every flag. Otherwise the furthest Y flag
                        // wins, in the order Received, Benefits Verified, Release to Ship, Out for
                        // Delivery, Delivered, Therapy. With no flag set, the status and date stay
                        // empty.
                        if (currentOrder.StatusCode != null && currentOrder.StatusCode.Equals("CLO"))
                        {
                            statusDesc = STATUS_CLOSED_DISPLAY_TEXT;
                            OrderStatusDate = currentOrder.OrderClosedDate;
                            var deliveryDate = currentOrder.ReceiveDate;
                        }
                        else
                        {
                            if (currentOrder.ReceivedFlag != null && currentOrder.ReceivedFlag.Equals("Y"))
                            {
                                statusDesc = STATUS_RECEIVED_DISPLAY_TEXT;
                                OrderStatusDate = currentOrder.ReceiveDate;
                                var deliveryDate = currentOrder.ReceiveDate;
                            }
                            if (currentOrder.ValidatedFlag != null && currentOrder.ValidatedFlag.Equals("Y"))
                            {
                                statusDesc = STATUS_BENIFITS_VERIFIED_DISPLAY_TEXT;
                                OrderStatusDate = currentOrder.BenefitsComplDate;
                                var deliveryDate = currentOrder.ReceiveDate;
                            }
                            if (currentOrder.ReleaseToShipFlag != null && currentOrder.ReleaseToShipFlag.Equals("Y"))
                            {
                                statusDesc = STATUS_RELEASE_TO_SHIP_DISPLAY_TEXT;
                                OrderStatusDate = currentOrder.ReleaseDate;
                                var deliveryDate = currentOrder.ReceiveDate;
                            }
                            if (currentOrder.outForDeliveryFlag != null && currentOrder.outForDeliveryFlag.Equals("Y"))
                            {
                                statusDesc = STATUS_OUT_FOR_DELIVERY_DISPLAY_TEXT;
                                OrderStatusDate = currentOrder.outDeliveryDate;
                                var deliveryDate = currentOrder.ReceiveDate;
                            }
                            if (currentOrder.DeliveredFlag != null && currentOrder.DeliveredFlag.Equals("Y"))
                            {
                                statusDesc = STATUS_DELIVERED_DISPLAY_TEXT;
                                OrderStatusDate = currentOrder.DeliveredDate;
                                var deliveryDate = currentOrder.ReceiveDate;
                            }
                            if (currentOrder.TherapyFlag != null && currentOrder.TherapyFlag.Equals("Y"))
                            {
                                statusDesc = STATUS_THERAPY_DISPLAY_TEXT;
                                OrderStatusDate = currentOrder.TherapyDate;
                                var deliveryDate = currentOrder.ReceiveDate;
                            }
                        }
                    }
                    else
                    {
                        // No order came back. The popup is revealed, which for an open order
                        // offers the call and cancel buttons, and the status sent to the server is
                        // "Inactive" with an empty date.
                        orderStatusResponseErrorMsgHeader = Internationalization.Translate(ErrorMessageNoOrdersTitle);
                        orderStatusResponseErrorMessage = Internationalization.Translate(ErrorMessageNoOrdersMsg);
                        IsProcessingOff();
                        await WaitDismiss();
                        PopupPatientMultipleFoundStack.IsVisible = true;
                        statusDesc = "Inactive";
                    }
                    // Runs for both outcomes, so the viewed record is updated even when no order
                    // was found.
                    if (patientItem != null)
                    {
                        UpdatePatientViewedStatus(statusDesc, OrderStatusDate);
                    }
                }),
                new Command(async (object o) => {
                    orderStatusResponseErrorMsgHeader = Internationalization.Translate("ErrorMeesageTitle");
                    // The object is cast straight to string, so this callback expects a string
                    // message.
                    orderStatusResponseErrorMessage = (string) o;
                }),
                new Command<HttpResponseMessage>(async (ionrestResponse) => {
                    // Unlike the other failure callbacks, this one also runs the shared
                    // connectivity handling before storing the connection error texts.
                    await HandleConnectivityError(ionrestResponse);
                    orderStatusResponseErrorMsgHeader = Internationalization.Translate("ConnectionErrorTitle");
                    orderStatusResponseErrorMessage = Internationalization.Translate("ConnectionError");
                }),
                new Command<string>(async (strMessage) => {
                    orderStatusResponseErrorMsgHeader = Internationalization.Translate(ErrorMessageNoOrdersTitle);
                    orderStatusResponseErrorMessage = strMessage;
                })
            );
            }
            catch (Exception ex)
            {
                string result = ex.Message + "\n" + ex.StackTrace;	
            }

            return true;
        }

        /// <summary>
        /// Second status request, used by a header tap when no status is cached. It shows a wait
        /// message and, on success, opens OrderTrackingPage directly. The response is also cached,
        /// so the next tap skips this request. Failures show alerts instead of only storing
        /// messages.
        /// </summary>
        private async Task<bool> GetOrderStatusData (bool again)
        {
            var ronum = patientItem.RONumber;
            var patientDob = patientItem.PatientDOB;
            // Only the text before the first apostrophe is parsed. A DOB of 1970-03-05 becomes
            // "03/05/1970". In a .NET custom format the "/" is the current culture's date
            // separator.
            var birthday= Convert.ToDateTime(patientItem.PatientDOB.Split('\'')[0]);
            var dob = birthday.ToString("MM/dd/yyyy");

            try
            {
                WaitShow("PleaseWait");
                ProviderServices providerService = new ProviderServices();
                await providerService.GetOrderStatus(ronum, dob,
                  new Command<OrderSearch.OrderStatusResponse>(async (OrderSearch.OrderStatusResponse orderStatusResponse) =>
                  {
                    // The wait message and processing flag are cleared before the response is
                    // examined, so the later branches run with the flag already off.
                    await WaitDismiss ();
                    IsProcessingOff();
                    _orderStatusResponse = null;
                      if (orderStatusResponse != null && orderStatusResponse.OrderStatus != null)
                      {
                        _orderStatusResponse = orderStatusResponse;
                          OrderSearch.Order currentOrder = orderStatusResponse.OrderStatus.Order;
                          var orderstatuscode = currentOrder.orderEntrySource;
                          string statusDesc = "";
                          string OrderStatusDate = "";
                            // As in the first load, the last Y flag in the order Received to
                            // Therapy wins. CLO is not checked here, so for a closed order the
                            // status can differ from the one the initial load reported.
                            if (currentOrder.ReceivedFlag != null && currentOrder.ReceivedFlag.Equals("Y"))
                            {
                                statusDesc = STATUS_RECEIVED_DISPLAY_TEXT;
                                OrderStatusDate = currentOrder.ReceiveDate;
                                var deliveryDate = currentOrder.ReceiveDate;
                            }
                            if (currentOrder.ValidatedFlag != null && currentOrder.ValidatedFlag.Equals("Y"))
                            {
                                statusDesc = STATUS_BENIFITS_VERIFIED_DISPLAY_TEXT;
                                OrderStatusDate = currentOrder.BenefitsComplDate;
                                var deliveryDate = currentOrder.ReceiveDate;
                            }
                            if (currentOrder.ReleaseToShipFlag != null && currentOrder.ReleaseToShipFlag.Equals("Y"))
                            {
                                statusDesc = STATUS_RELEASE_TO_SHIP_DISPLAY_TEXT;
                                OrderStatusDate = currentOrder.ReleaseDate;
                                var deliveryDate = currentOrder.ReceiveDate;
                            }
                            if (currentOrder.outForDeliveryFlag != null && currentOrder.outForDeliveryFlag.Equals("Y"))
                            {
                                statusDesc = STATUS_OUT_FOR_DELIVERY_DISPLAY_TEXT;
                                OrderStatusDate = currentOrder.outDeliveryDate;
                                var deliveryDate = currentOrder.ReceiveDate;
                            }
                            if (currentOrder.DeliveredFlag != null && currentOrder.DeliveredFlag.Equals("Y"))
                            {
                                statusDesc = STATUS_DELIVERED_DISPLAY_TEXT;
                                OrderStatusDate = currentOrder.DeliveredDate;
                                var deliveryDate = currentOrder.ReceiveDate;
                            }
                            if (currentOrder.TherapyFlag != null && currentOrder.TherapyFlag.Equals("Y"))
                            {
                                statusDesc = STATUS_THERAPY_DISPLAY_TEXT;
                                OrderStatusDate = currentOrder.TherapyDate;
                                var deliveryDate = currentOrder.ReceiveDate;
                            }
                        if (patientItem != null)
                        {
                            UpdatePatientViewedStatus(statusDesc, OrderStatusDate);
                        }

                        try
                        {
                            // The same page construction and clinical-info check as in
                            // OnHeaderTapped. Push errors that surface synchronously go to the
                            // alert below.
                            var orderTrackingPage = new OrderTrackingPage(orderStatusResponse, null, patientItem, ThemeColor, true);
                            orderTrackingPage.CheckClinicalInfo(patientItem);
                            App.MasterPage.Detail.Navigation.PushAsync(orderTrackingPage, true);
                        }
                        catch (Exception ex)
                        {
                            await WaitDismiss();
                            DisplayOKAlert("ErrorMeesageTitle", Internationalization.Translate("ServerErrorMsg"), false);
                            IsProcessingOff();
                        }
                    }
                    else
                    {
                        // For an open order this reveals the call/cancel popup and also shows the
                        // no-orders alert over it.
                        IsProcessingOff();
                        await WaitDismiss();
                        PopupPatientMultipleFoundStack.IsVisible = true;
                        DisplayOKAlert(Internationalization.Translate(ErrorMessageNoOrdersTitle), Internationalization.Translate(ErrorMessageNoOrdersMsg));
                    }
                }),
                  new Command(async (object o) => {
                      await WaitDismiss ();
                      // Returns true for the first button ("OK") and false for the second.
                      bool buttonSelected = await DisplayPositiveNegativeAlert(
                      Internationalization.Translate("OOPSErrorHeader"),
                      Internationalization.Translate("OOPSErrorMessage"),
                      "OK",
                      "Call PELDERIO"
                      );
                      // false means the second button ("Call PELDERIO") was chosen, which dials
                      // the translated support number.
                      if (!buttonSelected)
                          Device.OpenUri(new Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                      IsProcessingOff();
                  }),
                  new Command<HttpResponseMessage>(async (ionrestResponse) => {

                      await WaitDismiss ();
                      await HandleConnectivityError(ionrestResponse);
                      IsProcessingOff();
                  }),
                  new Command<string>(async (strMessage) => {
                      await WaitDismiss ();
                      await HandleConnectivityError(strMessage);
                      IsProcessingOff();
                })
            );
            }
            catch (Exception ex)
            {
                string result = ex.Message + "\n" + ex.StackTrace;
            }

            return true;
        }


        /// <summary>
        /// Opens the clinical document page with this page as its owner. It serves as the
        /// add-documents button's click handler.
        /// </summary>
        public async void NavigateToAddClinicalDoc(object sender, EventArgs e)
        {
            await this.Navigation.PushAsync(new AddClinicalDocument(patientItem,this));
        }


        /// <summary>
        /// Closed orders ignore header taps. Otherwise a cached status response opens
        /// OrderTrackingPage at once, and a missing one triggers the second status request, which
        /// opens the page when it succeeds.
        /// </summary>
        private void OnHeaderTapped(object sender, EventArgs e)
        {
            try
            {
                if (isClosedRentalOrder)
                    return;

                if (_orderStatusResponse != null && _orderStatusResponse.OrderStatus != null)
                {
                    var orderTrackingPage = new OrderTrackingPage(_orderStatusResponse, null, patientItem, ThemeColor, true);
                    orderTrackingPage.CheckClinicalInfo(patientItem);
                    App.MasterPage.Detail.Navigation.PushAsync(orderTrackingPage, true);
                }
                else
                {
                    // The task is not awaited; the tap handler returns while the request runs.
                    GetOrderStatusData(true);
                }
            }
            catch (Exception ex)
            {
                string result = ex.Message + "\n" + ex.StackTrace;
            }
        }

        /// <summary>
        /// Shared by two buttons and told apart only by text: an exact match opens supply-order
        /// creation with the loaded product list, and a Contains match covers the assessment
        /// button's count suffix.
        /// </summary>
        private void ButtonClickedEvent(object sender, EventArgs e)
        {
            try
            {
                Button btn = (Button)sender;
                if (btn.Text == createSupplyOrderText)
                {
                    Navigation.PushAsync(new CreateOrderDisposablesPage(patientItem, listRentalOrderProducts, false), true);
                }
                if (btn.Text.Contains(manageWoundAssessmentsText))
                {
                    Navigation.PushAsync(new ManageWoundAssessmentsPage(patientItem, true));
                }
            }
            catch (Exception ex)
            {
                string result = ex.Message + "\n" + ex.StackTrace;
            }
        }

        /// <summary>
        /// Opens supply tracking for the tapped row, with the rental product's description copied
        /// onto the selected supply product. If no "REN" row exists, reading prdDesc on the null
        /// result throws, the exception is caught, and nothing opens.
        /// </summary>
        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

            try
            {
                // Clearing SelectedItem below raises ItemSelected again with null, and this guard
                // stops that second pass. Clearing it also lets the same row be tapped again.
                if (e.SelectedItem == null)
                    return;

                var order = (CellItem)e.SelectedItem;
                var listView = (CustomListView)sender;
                listView.SelectedItem = null;

                // The match is by ropn, taken from the row's EntityId.
                var orderSelected = listRentalOrderProducts.Where(X => X.ropn == order.EntityId).FirstOrDefault();
                var productDesc = listRentalOrderProducts.Where(X=> X.ordType.ToLower() == "REN".ToLower()).FirstOrDefault ().prdDesc;
                orderSelected.prdDesc = productDesc;
                Navigation.PushAsync(new OrderSearch.SuppliesOrderTrackingPage(orderSelected, patientItem));
            }
            catch (Exception ex)
            {
                string result = ex.Message + "\n" + ex.StackTrace;
            }
        }

        /// <summary>
        /// The task from UpdateListView is not awaited.
        /// </summary>
        private void OnRefresh(object sender, EventArgs e)
        {
            UpdateListView();
        }

        /// <summary>
        /// Every handler attached here has a matching detach in UnRegisterEvents, and each control
        /// is null-checked because the layout may not have been built.
        /// </summary>
        public override void RegisterEvents()
        {
            base.RegisterEvents();

            if (MyOrders != null)
            {
                MyOrders.Refreshing += OnRefresh;
                MyOrders.ItemSelected += OnItemSelected;
            }

            if (PatientHeader != null)
            {
                PatientHeader.RegisterEvents();
                PatientHeader.Tapped += OnHeaderTapped;
            }

            if (createSupplyOrder != null)
            {
                createSupplyOrder.Clicked += ButtonClickedEvent;
            }
            if (addClinicalDocuments != null)
            {
                addClinicalDocuments.Clicked += NavigateToAddClinicalDoc;
            }

            if (manageWoundAssessments != null)
            {
                manageWoundAssessments.Clicked += ButtonClickedEvent;
            }

            if (PopupPatientMultipleFoundStack != null)
            {
                PopupPatientMultipleFoundStack.OnPopupOptionButtonClicked += OnPopupButtonsClickedAsync;
            }
            try
            {
                // Scanner completion is handled only when the message argument equals this page's
                // ToString value, the same value stored in DocScannerName by the constructor.
                MessagingCenter.Subscribe<DocScanHomePage, string>(this, "ScanCompletedTotally", (sender, args) =>
                  {
                      if (args.ToString() == this.ToString())
                      {
                          AddDocumentsToClinicalInfo();
                      }
                  });

                // Only Android subscribes to this message; there the assessment page triggers a
                // recount. On every platform OnAppearing also recounts, except on Android when
                // photos or scans are pending.
                if (Xamarin.Forms.Device.RuntimePlatform == "Android")
                {
                    MessagingCenter.Subscribe<belroRel.Views.ManageWoundAssessmentsPage>(this, "PatientOverViewPage", (sender) =>
                    {
                        UpdateAssessmentCount();
                    });
                }
            }
            catch (Exception ex)
            {
                string result = ex.Message + "\n" + ex.StackTrace;
            }
        }

        /// <summary>
        /// Mirrors RegisterEvents step by step. Both MessagingCenter subscriptions are removed with
        /// the same sender types and message names they were added with, including the Android-only
        /// one.
        /// </summary>
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();
            if (MyOrders != null)
            {
                MyOrders.Refreshing -= OnRefresh;
                MyOrders.ItemSelected -= OnItemSelected;
            }

            if (PatientHeader != null)
            {
                PatientHeader.UnRegisterEvents();
                PatientHeader.Tapped -= OnHeaderTapped;
            }
            if (createSupplyOrder != null)
            {
                createSupplyOrder.Clicked -= ButtonClickedEvent;
            }

            if (addClinicalDocuments != null)
            {
                addClinicalDocuments.Clicked -= NavigateToAddClinicalDoc;
            }
            if (manageWoundAssessments != null)
            {
                manageWoundAssessments.Clicked -= ButtonClickedEvent;
            }

            if (PopupPatientMultipleFoundStack != null)
            {
                PopupPatientMultipleFoundStack.OnPopupOptionButtonClicked -= OnPopupButtonsClickedAsync;
            }

            try
            {
                MessagingCenter.Unsubscribe<DocScanHomePage, string>(this, "ScanCompletedTotally");

                if (Xamarin.Forms.Device.RuntimePlatform == "Android")
                {
                    MessagingCenter.Unsubscribe<belroRel.Views.ManageWoundAssessmentsPage>(this, "PatientOverViewPage");
                }
            }
            catch (Exception ex)
            {
                string result = ex.Message + "\n" + ex.StackTrace;
            }
        }

        /// <summary>
        /// Handles every popup button. Button actions run only when the popup's ID equals the
        /// translated header, while the popup is hidden after any click, whatever its ID. CANCEL
        /// only hides it; the call button pops this page and then opens the dialer with the
        /// translated support number.
        /// </summary>
        async void OnPopupButtonsClickedAsync(object sender, EventArgs e)
        {
            try
            {
                FindAPatientPopup owner = (FindAPatientPopup)sender;
                if (owner.PopupID == Internationalization.Translate(PatientPageOrderCancelledPopupHeader))
                {
                    switch (owner.CallerButtonText)
                    {
                        case PatientPageOrderCancelledOKBtnText:
                            break;
                        case PatientPageOrderCancelledCallSOLVALIABtnText:
                            await Navigation.PopAsync();
                            await Launcher.OpenAsync(new Uri("tel:" + Internationalization.Translate("CustomerSupportPhoneNumber")));
                            break;
                        // These mixed-case texts must equal what the popup reports for its option
                        // entries, which were created from translated keys in the constructor.
                        case "Add Clinical Documents":
                            await Navigation.PushAsync(new AddClinicalDocument(patientItem, this));
                            break;
                        case "Manage Wound Assessments":
                            await Navigation.PushAsync(new ManageWoundAssessmentsPage(patientItem, true));
                            break;
                        default:
                            break;
                    }
                }
                owner.IsVisible = false;
            }
            catch (Exception ex)
            {
                string result = ex.Message + "\n" + ex.StackTrace;
            }
        }

        /// <summary>
        /// Refreshes the assessment count, theme and order list each time the page shows. It
        /// returns early on Android while a photo or scanned pages are pending, skipping even the
        /// count and theme. On other platforms pending scans or pictures skip only the list reload.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Xamarin.Forms.Device.RuntimePlatform == "Android" && App.SessionState.IsPhotoAdded == true)
                return;

            if (Xamarin.Forms.Device.RuntimePlatform == "Android" && App.SessionState.ScannedDocPages.Count > 0)
                return;

            UpdateAssessmentCount();

            // The theme is left alone after a timeout.
            if (!beldeLin.Utilities.AppSettings.AppSettings.TimedOut)
                SetColorTheme((NavigationPage)(App.MasterPage.Detail), IonColors.BarColor, ThemeColor);

            if (App.SessionState.ScannedDocPages.Count > 0)
            {
                return;
            }

            if (App.SessionState.Pictures != null && App.SessionState.Pictures.Count > 0)
            {
                return;
            }

            UpdateListView();
        }

        /// <summary>
        /// Recounts distinct due wounds from the session list when present, then rewrites the
        /// button text. The text change is what ButtonClickedEvent's Contains check relies on.
        /// </summary>
        private void UpdateAssessmentCount()
        {
            //get assessments 
            if (App.SessionState.PendingAssessmentsList != null)
            {
                DueAssessmentCount = App.SessionState.PendingAssessmentsList.Wounds.Where(x => x.CycleRanges.Count > 0).Select(x => x.WoundID).Distinct().Count();
            }
            if (manageWoundAssessments != null)
            {
                manageWoundAssessments.Text = DueAssessmentCount > 0 ? manageWoundAssessmentsText + " (" + DueAssessmentCount.ToString() + ")" : manageWoundAssessmentsText;
            }
        }

        /// <summary>
        /// Called after the scanner reports completion. The 500 ms delay runs before the session is
        /// checked. Scanned pages take priority; pictures are used only when no pages exist. With
        /// neither, nothing is sent.
        /// </summary>
        async void AddDocumentsToClinicalInfo()
        {
            await Task.Delay(500);
            if (App.SessionState.ScannedDocPages.Count > 0)
            {
                AddClinicalDocuments();

            }
            else
            {
                if (App.SessionState.Pictures != null)
                {
                    if (App.SessionState.Pictures.Count > 0)
                    {
                        AddClinicalDocuments();
                    }
                }
            }

        }

        /// <summary>
        /// Uploads the session's pictures or scanned pages as clinical documents after the user
        /// confirms. Every callback and the catch clear the wait message and the processing flag;
        /// the success, connectivity and catch paths also clear session media. On cancel only
        /// scanned pages are dropped and pictures stay.
        /// </summary>
        public async void AddClinicalDocuments()
        {
            // The document type is read before the IsProcessing guard, so it reflects the session
            // at call time even when the call is skipped.
            int docTypeID = App.SessionState.docType;
            try
            {
                if (IsProcessing)
                    return;

                IsProcessingOn();

                byte[] mediaFile = null;

                if (App.SessionState.Pictures != null && App.SessionState.Pictures.Count > 0)
                {
                    // Only the last picture's bytes remain in mediaFile. With three pictures, the
                    // third is sent, yet totalPages below is 3.
                    foreach (BasePhoto picture in App.SessionState.Pictures)
                    {
                        mediaFile = picture.ByteArray;
                    }
                }

                // Builds the PDF from scanned pages before the confirmation, and then reads that
                // PDF file; with no pages scanned the old file is deleted, so none is read.
                CreateScannedDocument();
                IFileIO fileoperation = DependencyService.Get<IFileIO>();
                byte[] pdffile = fileoperation.GetBytes(App.SessionState.PDFDOCFileName);

                if (await DisplayOKCancelAlert("PleaseConfirm", Internationalization.Translate(OrderTrackingApproveClinicalDocuments), pageName))
                {
                    WaitShow(WaitMessage);
                    ProviderServices providerService = new ProviderServices();

                    // An empty OrderID becomes -1. A non-numeric one throws, which the catch turns
                    // into the generic error alert.
                    int _orderId = string.IsNullOrEmpty(patientItem.OrderID) ? -1 : Convert.ToInt32(patientItem.OrderID);
                    
                    int totalPages=0;
                    // The presence of picture bytes decides the page count: the picture count when
                    // a picture exists, otherwise the number of scanned pages.
                    if (mediaFile != null)
                    {
                        totalPages = App.SessionState.Pictures.Count;
                    }
                    else
                    {
                        totalPages = App.SessionState.ScannedDocPages.Count; 
                    }

                    await providerService.SaveClinicalDocPDF(patientItem.RONumber, App.SessionState.Session.SessionID.ToString(), mediaFile, pdffile, _orderId, docTypeID, totalPages, "Healing",
                        new Command(async (object o) =>
                        {
                            TrackElapsedSendTime();
                            await WaitDismiss();
                            // The service is non-null only when CreateScannedDocument found pages.
                            // A picture-only upload leaves it null, so no page clearing happens.
                            if (ScanbotSdkFeatureService != null)
                                ClearScannedDocPages();
                            App.CleanUpSessionMediaAndChatMessages();

                            DisplayOKAlert(Internationalization.Translate(ClinicalDocuments), Internationalization.Translate(ClinicalDocumentsSubmissionSuccess), false, pageName);
                            IsProcessingOff();
                        }),
                       new Command(async (object o) => {
                           await WaitDismiss();
                           if (ScanbotSdkFeatureService != null)
                               ClearScannedDocPages();
                           // Only this failure path increments the rating counter.
                           AppSettings.Rating++;
                           App.CleanUpSessionMediaAndChatMessages();
                           DisplayOKAlert("ErrorMeesageTitle", Internationalization.Translate(ClinicalDocumentsSubmissionFailue), false, pageName);
                           IsProcessingOff();
                       }),
                    new Command<HttpResponseMessage>(async (ionrestResponse) => {
                        await WaitDismiss();
                        await HandleConnectivityError(ionrestResponse);
                        App.CleanUpSessionMediaAndChatMessages();
                        IsProcessingOff();
                    }),
                    new Command<string>(async (strMessage) => {
                        await WaitDismiss();
                        await HandleConnectivityError(strMessage);
                        App.CleanUpSessionMediaAndChatMessages();
                        IsProcessingOff();
                    })
                );
                }
                else
                {
                    // Declining drops the scanned pages but leaves the pictures in the session, so
                    // OnAppearing's early returns for pending pictures still apply.
                    if (App.SessionState.ScannedDocPages.Count > 0)
                    {
                        App.SessionState.ScannedDocPages.Clear();
                    }
                    await WaitDismiss();
                    IsProcessingOff();
                }
            }
            catch
            {
                await WaitDismiss();
                DisplayOKAlert("ErrorMeesageTitle", "An Error occured during submission,please try again", false);
                IsProcessingOff();
                App.CleanUpSessionMediaAndChatMessages();
            }
        }

        /// <summary>
        /// Writes the session's scanned pages to the session PDF file through Scanbot. The old file
        /// is deleted first, so that a previous document is not sent. With no pages, only the old
        /// file is deleted and the service stays unset.
        /// </summary>
        private void CreateScannedDocument()
        {
            if (App.SessionState.ScannedDocPages.Count == 0)
            {
                DependencyService.Get<IFileIO>().DeleteFile(App.SessionState.PDFDOCFileName);
                return;
            }

            ScanbotSdkFeatureService = DependencyService.Get<IScanbotSdkFeatureService>();
            if (ScanbotSdkFeatureService != null)
            {
                IFileIO fileIo = DependencyService.Get<IFileIO>();
                fileIo.DeleteFile(App.SessionState.PDFDOCFileName);
                ScanbotSdkFeatureService.SavePDF(App.SessionState.ScannedDocPages, App.SessionState.PDFDOCFileName);
            }
        }

        /// <summary>
        /// Empties the session's scanned-page list; any exception is caught and only formatted into
        /// a local string.
        /// </summary>
        private void ClearScannedDocPages()
        {
            try
            {
                App.SessionState.ScannedDocPages.Clear();
            }
            catch(Exception ex)
            {
                string result = ex.Message + "\n" + ex.StackTrace;
            }
        }
    }
}
