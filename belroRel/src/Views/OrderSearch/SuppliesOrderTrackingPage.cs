/*
 * Shows the tracking page for one supplies rental order. The page has a three-step status timeline
 * (ordered, shipped, delivered) with tracking links, then sections for the order, patient, therapy
 * unit, supplies, inventory, resupply justification and notes. The constructor sets the timeline
 * from the order's statusDesc and dates, creates the section headers and field views, and calls
 * Setlayout. SetPhoneLayout places those views in a scroll view and calls Populate, which fills
 * fields from the order and patient objects and parses the free-text resupply instructions.
 * Populate then calls PopulateSuppliesData, which groups accessories into sorted rows and sets
 * inventory counts. Both fill methods start with a "---" placeholder and later hide fields and
 * headers that still hold it, so they must run in this order.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Syncfusion.SfPdfViewer.XForms;
using Xamarin.Forms;
using System.Collections.Generic;
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Styles;
using beldeLin.Utilities.AppSettings;
using beldeLin.Languages;
using System.Linq;

namespace belroRel.Views.OrderSearch
{
    /// <summary>
    /// Read-only page built from a RentalOrderProduct and a patient record handed in by the caller.
    /// It makes no service calls of its own; it reads only those two objects and the lookup and
    /// product tables in App.SessionState.
    /// </summary>
    public class SuppliesOrderTrackingPage : iOnHEALINGBasePage
    {
        #region Constants
        /// <summary>
        /// Resource keys and fixed captions. The captions are used as literal text, without
        /// translation.
        /// </summary>
        public const string StatusReceivedInfo = "StatusReceivedInfo";
        public const string StatusReleaseToShipInfo = "StatusReleaseToShipInfo";
        public const string StatusDeliveredInfo = "StatusDeliveredInfo";
        public const string TrackPackageText = "Track Package:";
        public const string OrderStatusText = "ORDER STATUS";
        public const string PatientNameText = "Patient Name: ";
        public const string RentalOrderText = "Rental Order: ";
        public const string TrackOrderText = "Track Order";

        /// <summary>
        /// Status codes compared against selectedItem.statusDesc. The match is exact and
        /// case-sensitive, so "shipped" in lower case matches none of them.
        /// </summary>
        public const string STATUS_RECEIVED = "ORDERED";
        public const string STATUS_SHIPPED = "SHIPPED";
        public const string STATUS_DELIVERED = "DELIVERED";

        /// <summary>
        /// Captions shown under each step of the timeline, in the order the steps are added to
        /// orderStatusStack.
        /// </summary>
        public const string STATUS_RECEIVED_DISPLAY_TEXT = "Ordered";
        public const string STATUS_SHIPPED_DISPLAY_TEXT = "Shipped";
        public const string STATUS_DELIVERED_DISPLAY_TEXT = "Delivered";
        #endregion
        #region Localization Constants
        /// <summary>
        /// Keys passed to Internationalization.Translate or to the Header and FieldView
        /// constructors for section titles and field captions.
        /// </summary>
        private const string OrderDisposablesOverviewTitle = "OrderDisposablesOverviewTitle";
        private const string OrderDisposablesOverviewBackTitle = "OrderDisposablesOverviewBackTitle";
        private const string OrderDisposablesOverviewHeader = "OrderDisposablesOverviewHeader";
        private const string OrderDisposablesOverviewOrderHeader = "OrderDisposablesOverviewOrderHeader";
        private const string OrderDisposablesOverviewSalesOrderNumber = "OrderDisposablesOverviewSalesOrderNumber";
        private const string OrderDisposablesOverviewOrderDate = "OrderDisposablesOverviewOrderDate";
        /// <summary>
        /// These three values are plain captions rather than resource-style keys, but they go to
        /// FieldView in the same way as the keys around them.
        /// </summary>
        private const string OrderDisposablesOverviewHCPNameText = "HCP Name";
        private const string OrderDisposablesOverviewHCPFacilityNameText = "Facility Name";
        private const string OrderDisposablesOverviewHCPPhoneNumberText = "Phone Number";
        private const string OrderDisposablesOverviewDeliveryTrackingID = "OrderDisposablesOverviewDeliveryTrackingID";
        private const string OrderDisposablesOverviewDeliveryTrackingLinkTitle = "OrderDisposablesOverviewDeliveryTrackingLinkTitle";
        private const string OrderDisposablesOverviewRentalCSRHeader = "OrderDisposablesOverviewRentalCSRHeader";
        private const string OrderDisposablesOverviewRentalCSRName = "OrderDisposablesOverviewRentalCSRName";
        private const string OrderDisposablesOverviewRentalCSRPhone = "OrderDisposablesOverviewRentalCSRPhone";

        private const string OrderDisposablesOverviewPatientHeader = "OrderDisposablesOverviewPatientHeader";
        private const string OrderDisposablesOverviewPatientName = "OrderDisposablesOverviewPatientName";
        private const string OrderDisposablesOverviewPatientAddress1 = "OrderDisposablesOverviewPatientAddress1";
        private const string OrderDisposablesOverviewPatientAddress2 = "OrderDisposablesOverviewPatientAddress2";
        private const string OrderDisposablesOverviewPatientCity = "OrderDisposablesOverviewPatientCity";

        private const string OrderDisposablesOverviewTherapyUnitHeader = "OrderDisposablesOverviewTherapyUnitHeader";
        private const string OrderDisposablesOverviewTherapyUnit = "OrderDisposablesOverviewTherapyUnit";
        private const string OrderDisposablesOverviewRON = "OrderDisposablesOverviewRON";

        private const string OrderDisposablesOverviewReplenishmentPeriodHeader = "OrderDisposablesOverviewReplenishmentPeriodHeader";
        private const string OrderDisposablesOverviewReplenishmentPeriod = "OrderDisposablesOverviewReplenishmentPeriod";

        private const string OrderDisposablesOverviewDressingHeader = "OrderDisposablesOverviewDressingHeader";

        private const string OrderDisposablesOverviewPrimaryDressing = "OrderDisposablesOverviewPrimaryDressing";
        private const string OrderDisposablesOverviewPrimaryDressingQtyUnits = "OrderDisposablesOverviewPrimaryDressingQtyUnits";

        private const string OrderDisposablesOverviewCanisters = "OrderDisposablesOverviewCanisters";
        private const string OrderDisposablesOverviewCanistersQtyUnits = "OrderDisposablesOverviewCanistersQtyUnits";

        private const string OrderDisposablesOverviewAdditionalSupplies = "OrderDisposablesOverviewAdditionalSupplies";
        private const string OrderDisposablesOverviewAdditionalSuppliesQtyUnits = "OrderDisposablesOverviewAdditionalSuppliesQtyUnits";

        private const string OrderDisposablesOverviewInventoryHeader = "OrderDisposablesOverviewInventoryHeader";
        private const string OrderDisposablesOverviewInventoryDressings = "OrderDisposablesOverviewInventoryDressings";
        private const string OrderDisposablesOverviewInventoryDressingsUnits = "OrderDisposablesOverviewInventoryDressingsUnits";
        private const string OrderDisposablesOverviewInventoryCanisters = "OrderDisposablesOverviewInventoryCanisters";
        private const string OrderDisposablesOverviewInventoryCanistersUnits = "OrderDisposablesOverviewInventoryCanistersUnits";
        private const string OrderDisposablesOverviewChangeFrequency = "OrderDisposablesOverviewChangeFrequency";
        private const string OrderDisposablesOverviewChangeFrequencyUnits = "OrderDisposablesOverviewChangeFrequencyUnits";
        private const string OrderDisposablesOverviewResupplyJustificationHeader = "OrderDisposablesOverviewResupplyJustificationHeader";
        private const string OrderDisposablesOverviewResupplyJustification = "OrderDisposablesOverviewResupplyJustification";
        private const string OrderDisposablesOverviewNotesHeader = "OrderDisposablesOverviewNotesHeader";
        private const string OrderDisposablesOverviewNotes = "OrderDisposablesOverviewNotes";

        private const string WWWUPSTracking = "WWWUPSTracking";
        private const string WWWUPSTestTracking = "WWWUPSTestTracking";
        #endregion
        #region Layout
        /// <summary>
        /// Coloured information banner at the top of the page. SetPhoneLayout wraps it in a
        /// ContentFrame tinted with ThemeColor.
        /// </summary>
        private InfoHeader Header;
        /// <summary>
        /// Holds the spacer, the three status cells and the closing spacer, in timeline order.
        /// </summary>
        private StackLayout orderStatusStack;
        /// <summary>
        /// White card inside borderFrame. It starts with orderStatusStack, the separator line and
        /// the tracking section, but the separator is then moved into the tracking section.
        /// </summary>
        private StackLayout subStackLayout;

        /// <summary>
        /// Timeline block built in the constructor. SetPhoneLayout inserts it under the banner.
        /// </summary>
        private StackLayout OrderTrackingPageContent;
        private Header OrderHeader;
        private FieldView OrderNumber;
        private FieldView OrderDate;
        private FieldView HCPName;
        private FieldView HCPFacilityName;
        private FieldView HCPPhoneNumber;

        private Header PatientHeader;
        private FieldView PatientName;

        private Header TherapyUnitHeader;
        private FieldView TherapyUnit;

        private Header DressingHeader;
        /// <summary>
        /// Frame created by PopulateSuppliesData, and only when at least one accessory row exists.
        /// </summary>
        private ContentFrame DressingsFrame;
        /// <summary>
        /// Created in SetPhoneLayout. PopulateSuppliesData adds DressingsFrame to it, so
        /// SetPhoneLayout must run before supplies are filled in.
        /// </summary>
        private StackLayout dressingStack;

        private Header InventoryHeader;
        private FieldView InventoryDressing;
        private FieldView InventoryCanister;
        private FieldView ChangeFrequency;

        private Header ResupplyJustificationHeader;
        private FieldView ResupplyJustification;
        private Header NotesHeader;
        private ContentFrame NotesFrame;
        private FieldView Notes;
        #endregion
        /// <summary>
        /// Pairs an accessory row view with a group key, so that rows can be sorted by group before
        /// they are placed in one frame.
        /// </summary>
        public class SuppliesView
        {
            public View DisplayView
            {
                get;
                set;
            }

            /// <summary>
            /// 1 for therapy-unit products and sub-products, 2 for canisters, 3 for every other
            /// accessory. Lower values are shown first.
            /// </summary>
            public int SortOrder
            {
                get;
                set;
            }
        }
        #region Variables
        /// <summary>
        /// Order being displayed. The constructor and Populate read workOrders[0], so the order
        /// needs at least one work order.
        /// </summary>
        RentalOrderProduct selectedItem;
        beldeLin.Controls.iOnHealingDataEntities.GetPatientInfo patientItem;
        #endregion

        /// <summary>
        /// Needs a non-null statusDesc on selectedItem, because Equals is called on it directly.
        /// patientItem supplies only the first and last name shown in the patient section.
        /// </summary>
        public SuppliesOrderTrackingPage(RentalOrderProduct selectedItem, beldeLin.Controls.iOnHealingDataEntities.GetPatientInfo patientItem)
        {
            this.selectedItem = selectedItem;
            this.patientItem = patientItem;
            ThemeColor = IonColors.OrdersThemeBackgroundColor;
            Title = Internationalization.Translate(OrderDisposablesOverviewTitle);
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(OrderDisposablesOverviewBackTitle));

            #region Layout Controls
            // Static "ORDER STATUS" caption above the card. It is not translated.
            Label orderStatusHeader = new Label() { Text = OrderStatusText, Style = IonStyles.labelHeadingStyle };

            orderStatusStack = new StackLayout()
            {
                Padding = new Thickness(10, 0, 10, 5),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Separator line drawn above the tracking links.
            var boxview = new BoxView() { Style = IonStyles.boxViewLineStyle };
            // Tracking section. It stays hidden unless the order is shipped or delivered and has a
            // tracking number.
            StackLayout stackLayout = new StackLayout()
            {
                Padding = new Thickness(10, 10, 10, 0),
                Spacing = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false
            };
            // Binding IsVisible to the tracking section's own IsVisible makes the separator appear
            // and disappear together with the tracking section. No separate update is needed.
            boxview.BindingContext = stackLayout;
            boxview.SetBinding(BoxView.IsVisibleProperty, new Binding("IsVisible"));

            // White card content. VerticalOptions Start keeps the card as tall as its content
            // instead of stretching.
            subStackLayout = new StackLayout()
            {
                Children = { orderStatusStack, boxview, stackLayout },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(0, 10, 0, 10),
                BackgroundColor = Color.White
            };

            // Transparent-bordered, rounded wrapper. Its zero padding lets the white card reach
            // its edges.
            Frame borderFrame = new Frame()
            {
                Padding = new Thickness(0),
                HasShadow = false,
                Content = subStackLayout,
                CornerRadius = 5,
                BorderColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Start
            };

            // All three steps start unticked, with a dotted connector and no date. The status
            // checks below only upgrade steps, so any unknown statusDesc leaves the whole timeline
            // in this state.
            OrderTrackingPage.OrderStatusDisplay Submitted = new OrderTrackingPage.OrderStatusDisplay()
            {
                orderStatusStr = STATUS_RECEIVED_DISPLAY_TEXT,
                ImageStatusLine = "DottedLine.png",
                delayVisible = false,
                imageIcon = "notickmark.png"
            };
            OrderTrackingPage.OrderStatusDisplay Shipped = new OrderTrackingPage.OrderStatusDisplay()
            {
                orderStatusStr = STATUS_SHIPPED_DISPLAY_TEXT,
                ImageStatusLine = "DottedLine.png",
                delayVisible = false,
                imageIcon = "notickmark.png"
            };
            OrderTrackingPage.OrderStatusDisplay Delivered = new OrderTrackingPage.OrderStatusDisplay()
            {
                orderStatusStr = STATUS_DELIVERED_DISPLAY_TEXT,
                ImageStatusLine = "DottedLine.png",
                delayVisible = false,
                imageIcon = "notickmark.png"
            };

            // The three checks are separate ifs, not else-ifs. Because the codes differ, at most
            // one of them can match.
            if (selectedItem.statusDesc.Equals(STATUS_RECEIVED))
            {

                Submitted.imageIcon = "order_status_tick_purple.png";
                Submitted.ImageStatusLine = "FillLinePurple.png";
                // A null date skips the assignment and leaves dateLabel unset. An empty string
                // sets it to "" through the IsNullOrEmpty test.
                if(selectedItem.workOrders[0].orderedDate != null)
                {
                    // Convert.ToDateTime parses with the current culture and throws on text it
                    // cannot read. The output pattern comes from the translated
                    // "OrderStatusDateFormat" resource.
                    Submitted.dateLabel = !string.IsNullOrEmpty(selectedItem.workOrders[0].orderedDate) ? Convert.ToDateTime(selectedItem.workOrders[0].orderedDate).ToString(Internationalization.Translate("OrderStatusDateFormat")) : "";
                }
                Submitted.IsStatusBold = true;
                Submitted.dateVisible = true;
            }
            // A shipped order ticks and bolds the first two steps and shows their dates. Delivered
            // stays dotted and unticked.
            if (selectedItem.statusDesc.Equals(STATUS_SHIPPED))
            {
                Submitted.imageIcon = "order_status_tick_purple.png";
                Shipped.imageIcon = "order_status_tick_purple.png";

                Submitted.ImageStatusLine = "FillLinePurple.png";
                Shipped.ImageStatusLine = "FillLinePurple.png";
                if(selectedItem.workOrders[0].orderedDate != null)
                {
                    Submitted.dateLabel = !string.IsNullOrEmpty(selectedItem.workOrders[0].orderedDate) ? Convert.ToDateTime(selectedItem.workOrders[0].orderedDate).ToString(Internationalization.Translate("OrderStatusDateFormat")) : "";
                }
                if (selectedItem.workOrders[0].shippedDate != null)
                {
                    Shipped.dateLabel = !string.IsNullOrEmpty(selectedItem.workOrders[0].shippedDate) ? Convert.ToDateTime(selectedItem.workOrders[0].shippedDate).ToString(Internationalization.Translate("OrderStatusDateFormat")) : "";
                }
                    Submitted.IsStatusBold = true;
                Shipped.IsStatusBold = true;

                Submitted.dateVisible = true;
                Shipped.dateVisible = true;
                // The tracking section opens only when ropTrackingnumber has text. Its bound
                // separator follows automatically.
                if (!string.IsNullOrEmpty(selectedItem.ropTrackingnumber))
                {
                    stackLayout.IsVisible = true;
                }
                else
                {
                    stackLayout.IsVisible = false;
                }
            }
            // A delivered order marks all three steps as complete.
            if (selectedItem.statusDesc.Equals(STATUS_DELIVERED))
            {
                Submitted.imageIcon = "order_status_tick_purple.png";
                Shipped.imageIcon = "order_status_tick_purple.png";
                Delivered.imageIcon = "order_status_tick_purple.png";

                Submitted.ImageStatusLine = "FillLinePurple.png";
                Shipped.ImageStatusLine = "FillLinePurple.png";
                Delivered.ImageStatusLine = "FillLinePurple.png";

                if (selectedItem.workOrders[0].orderedDate != null)
                {
                    Submitted.dateLabel = !string.IsNullOrEmpty(selectedItem.workOrders[0].orderedDate) ? Convert.ToDateTime(selectedItem.workOrders[0].orderedDate).ToString(Internationalization.Translate("OrderStatusDateFormat")) : "";
                }
                // Example: with shippedDate null and deliveredDate set, the Shipped step shows the
                // delivered date, so its date slot is not left empty.
                if (selectedItem.workOrders[0].shippedDate != null)
                {
                    Shipped.dateLabel = !string.IsNullOrEmpty(selectedItem.workOrders[0].shippedDate) ? Convert.ToDateTime(selectedItem.workOrders[0].shippedDate).ToString(Internationalization.Translate("OrderStatusDateFormat")) : "";
                }
                else
                {
                    Shipped.dateLabel = !string.IsNullOrEmpty(selectedItem.deliveredDate) ? Convert.ToDateTime(selectedItem.deliveredDate).ToString(Internationalization.Translate("OrderStatusDateFormat")) : "";
                }
                if (selectedItem.deliveredDate != null)
                {
                    Delivered.dateLabel = !string.IsNullOrEmpty(selectedItem.deliveredDate) ? Convert.ToDateTime(selectedItem.deliveredDate).ToString(Internationalization.Translate("OrderStatusDateFormat")) : "";
                }

                Submitted.IsStatusBold = true;
                Shipped.IsStatusBold = true;
                Delivered.IsStatusBold = true;

                Submitted.dateVisible = true;
                Shipped.dateVisible = true;
                Delivered.dateVisible = true;

                if (!string.IsNullOrEmpty(selectedItem.ropTrackingnumber))
                {
                    stackLayout.IsVisible = true;
                }
                else
                {
                    stackLayout.IsVisible = false;
                }
                
            }

            // Spacers of 20 and 12 units frame the three status cells vertically.
            orderStatusStack.Children.Add(new ContentView() { Padding = new Thickness(0, 20, 0, 0) });
            // Each SupplyOrderStatusViewCell is built from its OrderStatusDisplay after all flags
            // are final. Changing the display objects after this point is not covered by anything
            // shown here.
            orderStatusStack.Children.Add(new SupplyOrderStatusViewCell(Submitted));
            orderStatusStack.Children.Add(new SupplyOrderStatusViewCell(Shipped));
            orderStatusStack.Children.Add(new SupplyOrderStatusViewCell(Delivered));
            orderStatusStack.Children.Add(new ContentView() { Padding = new Thickness(0, 12, 0, 0) });

            // "Track Package:" caption placed above the list of tracking numbers.
            Label trackingText = new Label()
            {
                Text = TrackPackageText,
                FontSize = 14,
                TextColor = IonColors.EntryColor,
                FontFamily = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
            };
            // Receives one LinkedLabel per tracking number, spaced 20 units apart.
            StackLayout trackingLinkStack = new StackLayout()
            {
                Spacing = 20,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // boxview is also a child of subStackLayout. A view can have only one parent, so
            // it is removed from that earlier layout before it is added here.
            subStackLayout.Children.Remove(boxview);
            // Adding boxview first puts the separator above the caption and the links inside the
            // tracking section.
            stackLayout.Children.Add(boxview);
            stackLayout.Children.Add(trackingText);
            stackLayout.Children.Add(trackingLinkStack);

            // Tracking links are built for every status that has a tracking number. They are
            // visible only when an earlier branch has shown stackLayout.
            if (!string.IsNullOrEmpty(selectedItem.ropTrackingnumber))
            {
                // Example: "A1,B2" gives two labels, "A1" and "B2". Spaces around commas are kept
                // in the text and in the link.
                string[] trackingNumberArray = selectedItem.ropTrackingnumber.Split(',');

                for (int i = 0; i < trackingNumberArray.Length; i++)
                {
                    // The link is a fixed tracking URL with the raw number appended unencoded.
                    LinkedLabel trackingLink = new LinkedLabel()
                    {
                        Text = trackingNumberArray[i],
                        FontSize = 14,
                        TextColor = ThemeColor,
                        Link = "https://www.ups.com/track?loc=en_US&tracknum=" + trackingNumberArray[i],
                        FontFamily = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null),
                        HorizontalTextAlignment = TextAlignment.Start,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.Start
                    };
                    var tapGestureRecognizer1 = new TapGestureRecognizer();
                    tapGestureRecognizer1.NumberOfTapsRequired = 1;
                    // The handler reads Link from the tapped label rather than from the loop
                    // variable, so each label opens its own number.
                    tapGestureRecognizer1.Tapped += (sender, e) =>
                     {
                         LinkedLabel item = (LinkedLabel)sender;
                         // Opens the tracking site inside the app's web viewer page, with
                         // TrackOrderText as its title.
                         Navigation.PushAsync(new WebViewerPage(new WebPageItem(TrackOrderText, item.Link, IonColors.DefaultThemeBackgroundColor)));
                     };
                        // An entry of "NA" in any letter case is shown as plain text with no tap
                        // handler. Empty entries, such as the one between ",,", still get one.
                        if (string.IsNullOrEmpty(trackingNumberArray[i]) || trackingNumberArray[i].ToUpper() != "NA")
                        {
                            trackingLink.GestureRecognizers.Add(tapGestureRecognizer1);
                        }
                        trackingLinkStack.Children.Add(trackingLink);
                }
            }

            // Wraps the status card with 10-unit spacers above and below, plus the section
            // caption, as one block for SetPhoneLayout.
            StackLayout SubOrderTrackingPageContent = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0,
                Children =
                    {
                        new ContentView() { HeightRequest = 10 },
                        new ContentVerticalStartLayout(new List<View>()
                        {
                            orderStatusHeader,
                            new ContentFrame(new List<View>()
                            {
                                borderFrame
                            }),
                            new ContentView() { HeightRequest = 10 }
                        }),
                    }
            };

            OrderTrackingPageContent = SubOrderTrackingPageContent;
            #endregion
            #region Rental Order Page
            // Sections for the rental order details. The first field in each group sets
            // HiddenTopSeparator, and the fields after it keep theirs.
            Header = new InfoHeader(OrderDisposablesOverviewHeader, "InformationHelp.png");
            OrderHeader = new Header(OrderDisposablesOverviewOrderHeader, true);
            OrderNumber = new FieldView(OrderDisposablesOverviewSalesOrderNumber) { HiddenTopSeparator = true };
            OrderDate = new FieldView(OrderDisposablesOverviewOrderDate);
            HCPName = new FieldView(OrderDisposablesOverviewHCPNameText);
            HCPFacilityName = new FieldView(OrderDisposablesOverviewHCPFacilityNameText);
            HCPPhoneNumber = new FieldView(OrderDisposablesOverviewHCPPhoneNumberText);

            PatientHeader = new Header(OrderDisposablesOverviewPatientHeader, true);
            PatientName = new FieldView(OrderDisposablesOverviewPatientName) { HiddenTopSeparator = true };

            TherapyUnitHeader = new Header(OrderDisposablesOverviewTherapyUnitHeader, true);
            TherapyUnit = new FieldView(OrderDisposablesOverviewTherapyUnit) { HiddenTopSeparator = true };

            // Starts hidden. PopulateSuppliesData shows it only once it has at least one accessory
            // row to put under it.
            DressingHeader = new Header(OrderDisposablesOverviewDressingHeader, true) { IsVisible = false };

            InventoryHeader = new Header(OrderDisposablesOverviewInventoryHeader, true);
            InventoryDressing = new FieldView(OrderDisposablesOverviewInventoryDressings) { HiddenTopSeparator = true };
            InventoryCanister = new FieldView(OrderDisposablesOverviewInventoryCanisters);
            ChangeFrequency = new FieldView(OrderDisposablesOverviewChangeFrequency);

            ResupplyJustificationHeader = new Header(OrderDisposablesOverviewResupplyJustificationHeader, true);
            ResupplyJustification = new FieldView(OrderDisposablesOverviewResupplyJustification) { HiddenTopSeparator = true };

            NotesHeader = new Header(OrderDisposablesOverviewNotesHeader, true);
            Notes = new FieldView(OrderDisposablesOverviewNotes) { HiddenTopSeparator = true };
            
            #endregion

            // All views used by SetPhoneLayout and Populate are created above this call, so they
            // exist when layout and filling take place.
            Setlayout();
        }

        /// <summary>
        /// Adds nothing beyond the base page. dressingStack, NotesFrame, the scroll content and the
        /// Populate call all come from SetPhoneLayout.
        /// </summary>
        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }

        /// <summary>
        /// Builds the whole page content and then fills it. A second call creates a fresh
        /// dressingStack, NotesFrame and scroll view and runs Populate again.
        /// </summary>
        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();
            // Created here rather than in the constructor. PopulateSuppliesData adds to it later.
            dressingStack = new StackLayout() { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center };
            NotesFrame= new ContentFrame(new List<View>() { Notes });

            // Vertical order of the page: banner, timeline, order, patient, therapy unit,
            // supplies, inventory, resupply justification, notes, then a 30-unit bottom spacer.
            StackLayout main = new StackLayout() 
            { 
                HorizontalOptions = LayoutOptions.FillAndExpand, 
                VerticalOptions = LayoutOptions.FillAndExpand, 
                Spacing = 0, 
                Padding = 0,
                Children = 
                { 
                    new ContentVerticalStartLayout(new List<View>()
                    {
                        new ContentFrame(new List<View>() { Header }) { SetBackgroundColor = ThemeColor },
                        OrderTrackingPageContent,
                        OrderHeader,
                        new ContentFrame(new List<View>() { OrderNumber, OrderDate, HCPName, HCPFacilityName, HCPPhoneNumber }),
                        PatientHeader,
                        new ContentFrame(new List<View>() { PatientName }),
                        TherapyUnitHeader,
                        new ContentFrame(new List<View>() { TherapyUnit }),
                        DressingHeader,
                        dressingStack,
                        InventoryHeader,
                        new ContentFrame(new List<View>() { InventoryDressing, InventoryCanister, ChangeFrequency }),
                        ResupplyJustificationHeader,
                        new ContentFrame(new List<View>() { ResupplyJustification }),
                        NotesHeader,
                        NotesFrame
                    }),
                    new ContentView(){ HeightRequest = 30 }
                }
            };

            // scrollView is not declared in this class. The assignment stores the new scroller in
            // that inherited member before it becomes the page Content.
            scrollView = new CustomScrollView()
            {
                Content = main
            };

            Content = scrollView;

            // Runs last, because it writes into views that must already be in the layout,
            // including dressingStack.
            Populate();
        }

        /// <summary>
        /// Declared async but contains no await, so it runs to the end synchronously, including the
        /// PopulateSuppliesData call.
        /// </summary>
        public async void Populate()
        {
            OrderNumber.Value = selectedItem.ropn;
            // createdTs is shown in the translated "DisplayDateFormat" pattern. An empty or null
            // value gives an empty field.
            OrderDate.Value = !string.IsNullOrEmpty(selectedItem.createdTs) ? Convert.ToDateTime(selectedItem.createdTs).ToString(Internationalization.Translate("DisplayDateFormat")) : "";
            // Requester details come only from the first work order.
            HCPName.Value = selectedItem.workOrders[0].roprequestorDisplayName;
            HCPFacilityName.Value = selectedItem.workOrders[0].roprequestorFacilityname;
            HCPPhoneNumber.Value = selectedItem.workOrders[0].roprequestorPhonenumber;

            // Example: "Ann" and "Lee" give "Ann Lee". Null parts format as empty text and leave a
            // stray space.
            PatientName.Value = string.Format("{0} {1}", patientItem.PatientFirstName, patientItem.PatientLastName);

            // Stays "---" when prdDesc is null or empty.
            string therapyUnitDescription = "---";
            if (selectedItem.prdDesc != null)
            {
                string tempItemCode = selectedItem.prdDesc;
                if (!string.IsNullOrEmpty(tempItemCode))
                {
                    // Every comparison lowercases prdDesc, so "VAC Freedom" and "vac freedom" map
                    // to the same description. Several codes share one description.
                    if (tempItemCode.ToLower().Equals("vac activac"))
                    {
                        therapyUnitDescription = "ACTIV.A.C.™ Therapy System";
                    }
                    else if (tempItemCode.ToLower().Equals("vac acti rtm"))
                    {
                        therapyUnitDescription = "ACTIV.A.C.™ Therapy System with iOn PROGRESS™ Remote Therapy Monitoring"; 
                    }
                    else if (tempItemCode.ToLower().Equals("vac acti rtm all inclusive"))
                    {
                        therapyUnitDescription = "ACTIV.A.C.™ Therapy System with iOn PROGRESS™ Remote Therapy Monitoring";
                    }
                    else if (tempItemCode.ToLower().Equals("vac acti rtm pilot allinc data"))
                    {
                        therapyUnitDescription = "ACTIV.A.C.™ Therapy System with iOn PROGRESS™ Remote Therapy Monitoring";
                    }
                    else if (tempItemCode.ToLower().Equals("vac acti rtm pilot"))
                    {
                        therapyUnitDescription = "ACTIV.A.C.™ Therapy System with iOn PROGRESS™ Remote Therapy Monitoring";
                    }
                    else if (tempItemCode.ToLower().Equals("vac acti rtm pilot (data only)"))
                    {
                        therapyUnitDescription = "ACTIV.A.C.™ Therapy System with iOn PROGRESS™ Remote Therapy Monitoring";
                    }
                    else if (tempItemCode.ToLower().Equals("vac acti rtm pilot all incl."))
                    {
                        therapyUnitDescription = "ACTIV.A.C.™ Therapy System with iOn PROGRESS™ Remote Therapy Monitoring";
                    }
                    else if (tempItemCode.ToLower().Equals("vac activac all inclusive"))
                    {
                        therapyUnitDescription = "ACTIV.A.C.™ Therapy System with iOn PROGRESS™ Remote Therapy Monitoring";
                    }
                    else if (tempItemCode.ToLower().Equals("vac freedom"))
                    {
                        therapyUnitDescription = "V.A.C. FREEDOM™ Therapy System";
                    }
                    else if (tempItemCode.ToLower().Equals("vac simplicity"))
                    {
                        therapyUnitDescription = "V.A.C. SIMPLICITY™ Therapy System";
                    }
                    else
                    {
                        // Codes not listed are shown exactly as received.
                        therapyUnitDescription = tempItemCode;
                    }
                }
            }
            TherapyUnit.Value = therapyUnitDescription;

            try
            {
                // Default that remains when no "Dress Change Freq:" segment is found. The later
                // block hides the field if it is still this value.
                ChangeFrequency.Value = "---";
                // Only text containing a '.' is split into labelled segments. Other non-empty text
                // is shown whole as notes in the else branch.
                if (!string.IsNullOrEmpty(selectedItem.resupplyJust_Spl_Instr) && selectedItem.resupplyJust_Spl_Instr.Contains("."))
                {
                    string resupplyJustification = "---";
                    string resupplyNotes = "";
                    string resupplyPatientNotes = "";

                    List<LookupItem> resupplyJustList = new List<LookupItem>();
                    // Resupply justification lookup entries, matched below by LookupValue and
                    // displayed by LookupDescription.
                    resupplyJustList = App.SessionState.Lookups.Lookup
                  .Where(item => item.LookupType.ToUpper() == "RESUPPLY_JUSTIFICATIONS")
                  .OrderBy(x => x.LookupSort)
                  .ToList();

                    // Example: "Resupply Justification:X.Dress Change Freq:3.see wound." splits
                    // into "Resupply Justification:X", "Dress Change Freq:3", "see wound" and "".
                    // This gives a justification looked up by "X", a frequency of "3" and notes of
                    // "see wound.".
                    string[] resinSupplySpl_instr = selectedItem.resupplyJust_Spl_Instr.Split('.');
                    foreach (string s in resinSupplySpl_instr)
                    {
                        if (s.Contains("Resupply Justification:"))
                        {
                            // Takes only the text between the first and second colon, leading
                            // spaces included. The lookup below compares it exactly, so " X" would
                            // not match "X". A segment with no colon cannot reach here because it
                            // must contain the label.
                            string _resupplyJustification = Convert.ToString(s.Split(':')[1]);

                            if (resupplyJustList.Where(X => X.LookupValue == _resupplyJustification).Any())
                            {
                                // The code is replaced by its lookup description. A code with no
                                // matching entry leaves justification at "---".
                                resupplyJustification = resupplyJustList.Where(X => X.LookupValue == _resupplyJustification).FirstOrDefault()?.LookupDescription;
                            }
                            // resupplyNotes captures only the free-text segments gathered before
                            // the justification segment. Later segments still build up in
                            // resupplyPatientNotes.
                            resupplyNotes = resupplyPatientNotes;
                        }
                        else if (s.Contains("Dress Change Freq:"))
                        {
                            // The frequency text is written as-is, without translation or parsing.
                            string changeFreq = Convert.ToString(s.Split(':')[1]);
                            ChangeFrequency.Value = changeFreq;
                        }
                        else
                        {
                            // Skips empty segments, such as the one after a trailing '.'.
                            if (!string.IsNullOrEmpty(s))
                            {
                                // Adds back the '.' removed by Split, so "see wound" becomes "see
                                // wound.".
                                resupplyPatientNotes = resupplyPatientNotes + s + ".";
                            }
                        }
                    }

                    ResupplyJustification.Value = resupplyJustification;
                    // Notes come from resupplyNotes if it has text, otherwise from the collected
                    // free text, otherwise "---".
                    Notes.Value = !string.IsNullOrEmpty(resupplyNotes) ? resupplyNotes : !string.IsNullOrEmpty(resupplyPatientNotes) ? resupplyPatientNotes : "---";
                }
                else
                {
                    ResupplyJustification.Value = "---";
                    // Text without a '.' has no labelled parts, so all of it becomes the note.
                    Notes.Value = !string.IsNullOrEmpty(selectedItem.resupplyJust_Spl_Instr) ? selectedItem.resupplyJust_Spl_Instr : "---";
                }
            }
            catch (Exception e)
            {
                // On any exception during parsing, both fields fall back to the placeholder.
                // ChangeFrequency keeps whatever value it had reached.
                ResupplyJustification.Value = "---";
                Notes.Value = "---";
                string str = e.Message + "\n" + e.StackTrace;
            }

            //this is done to avoid the "..." issue for Change Frequency.
            try
            {
                // The field is cleared as well as hidden. PopulateSuppliesData later reads its
                // IsVisible to decide whether the inventory header stays.
                if (ChangeFrequency.Value == "---" || ChangeFrequency.Value == "...")
                {
                    ChangeFrequency.IsVisible = false;
                    ChangeFrequency.Value = null;
                }
                // The header is hidden together with the field, so the justification section
                // disappears entirely.
                if (ResupplyJustification.Value == "---" || ResupplyJustification.Value == "...")
                {
                    ResupplyJustificationHeader.IsVisible = false;
                    ResupplyJustification.IsVisible = false;
                }
                
            }
            catch(Exception e)
            {
                string eMsg = e.Message;
            }

            // Must run after ChangeFrequency's visibility is settled above. Its return value is
            // not used.
            PopulateSuppliesData();
        }

        /// <summary>
        /// Builds the grouped accessory rows and the two inventory counts from
        /// selectedItem.rentalOrderAccessory. Every exception is caught here, and it returns true
        /// on all paths.
        /// </summary>
        private async Task<bool> PopulateSuppliesData()
        {

            try
            {

                RentalOrderProduct response = selectedItem;
                if (response != null)
                {
                    // A null accessory list throws in the foreach below. The outer catch then
                    // leaves the inventory fields at "---" and visible.
                    List<RentalOrderAccessory> visibleAccessories = response.rentalOrderAccessory;


                    // Type "1" products and sub-products are matched first. Type "2" products are
                    // used only for the fallback rows with SortOrder 3.
                    List<Product> productList = App.SessionState.Products.Product
                  .Where(item => item.ProductType.ToUpper() == "1")
                  .ToList();

                    List<SubProduct> subProductList = App.SessionState.Products.SubProduct
                  .Where(item => item.ProductType.ToUpper() == "1")
                  .ToList();

                    List<Product> dressingsAccessories = App.SessionState.Products.Product
                  .Where(item => item.ProductType.ToUpper() == "2")
                  .ToList();

                    List<LookupItem> canistersList = App.SessionState.Lookups.Lookup
                  .Where(item => item.LookupType.ToUpper() == "VAC_THERAPY_UNIT_CANISTER_XF")
                  .OrderBy(x => x.LookupSort)
                  .ToList();

                    List<SuppliesView> listOfViews = new List<SuppliesView>();

                    // Canister lookup entries, turned into Product objects so they can be matched
                    // the same way as the product tables.
                    List<LookupItem> canistersItem = App.SessionState.Lookups.Lookup
                  .Where(X => X.LookupType.ToUpper() == "VAC_THERAPY_UNIT_CANISTER_XF")
                  .OrderBy(x => x.LookupSort)
                  .ToList();

                    List<Product> dressingsItem = new List<Product>();

                    foreach (LookupItem item in canistersItem)
                    {
                        // Takes the code between the first '(' and the following ')'. Example:
                        // "Name (ABC)" gives ProductCode "ABC". A description with no '(' throws,
                        // and the outer catch ends the whole method.
                        string[] tokenCodenDescription = item.LookupDescription.Split('(')[1].Split(')');

                        var tmpCustomItem = new Product();
                        tmpCustomItem.ProductCode = tokenCodenDescription[0];
                        tmpCustomItem.ProductName = item.LookupDescription;

                        dressingsItem.Add(tmpCustomItem);
                    }

                    // Placeholders that remain unless a matching accessory provides remaining
                    // quantities.
                    InventoryDressing.Value = "---";
                    InventoryCanister.Value = "---";

                    foreach (RentalOrderAccessory accessory in visibleAccessories)
                    {

                        // Drops any suffix after '/'. Example: "ABC/2" is matched as "ABC" against
                        // codes that are also cut at their first '/'.
                        var itemCode = accessory.itemNumb.Contains("/") ? accessory.itemNumb.Split('/')[0] : accessory.itemNumb;

                        // Checks run in a fixed order: products, sub-products, canisters, then the
                        // rest. An item number is placed in the first group that matches.
                        if (productList.Where(X => X.ProductCode != null && X.ProductCode.Split('/')[0] == itemCode).Any())
                        {
                            Product availableItem = productList.Where(X => X.ProductCode != null && X.ProductCode.Split('/')[0] == itemCode).FirstOrDefault();

                            // The row caption comes from the picker option whose Description
                            // equals the product name. If no option matches, the null result
                            // throws, and the outer catch stops further rows.
                            var selectedPickerOpt = LookUpConverters.GetPickerOptionsFromLookUps(productList).Where(X => X.Description == availableItem.ProductName).FirstOrDefault();

                            FieldView DressingsReplenishment = new FieldView("") { HiddenTopSeparator = true };
                            DressingsReplenishment.IsVisible = false;
                            // Row text is "caption - quantity", for example "Foam Dressing - 5".
                            // Each row view starts with IsVisible false.
                            DressingsReplenishment.Value = selectedPickerOpt.Description + " - " + accessory.qty;
                            listOfViews.Add(new SuppliesView() { DisplayView = DressingsReplenishment, SortOrder = 1 });

                            // With several matching accessories, the last one processed sets the
                            // count.
                            InventoryDressing.Value = !string.IsNullOrEmpty(accessory.remainingQuantities) ? accessory.remainingQuantities : "---";

                        }
                        else if (subProductList.Where(X => X.ProductCode != null && X.ProductCode.Split('/')[0] == itemCode).Any())
                        {

                            FieldView DressingsReplenishment = new FieldView("") { HiddenTopSeparator = true };
                            DressingsReplenishment.IsVisible = false;
                            DressingsReplenishment.Value = accessory.itemDesc + " - " + accessory.qty;
                            listOfViews.Add(new SuppliesView() { DisplayView = DressingsReplenishment, SortOrder = 1 });

                            InventoryDressing.Value = !string.IsNullOrEmpty(accessory.remainingQuantities) ? accessory.remainingQuantities : "---";

                        }
                        else if (dressingsItem.Where(X => X.ProductCode != null && X.ProductCode.Split('/')[0] == itemCode).Any())
                        {
                            // Canister rows skip HiddenTopSeparator, unlike the other row types.
                            // They also set the canister count instead of the dressing count.
                            FieldView CanistersReplenishment = new FieldView("");
                            CanistersReplenishment.IsVisible = false;
                            CanistersReplenishment.Value = accessory.itemDesc + " - " + accessory.qty;
                            listOfViews.Add(new SuppliesView() { DisplayView = CanistersReplenishment, SortOrder = 2 });

                            InventoryCanister.Value = !string.IsNullOrEmpty(accessory.remainingQuantities) ? accessory.remainingQuantities : "---";
                        }
                        else
                        {
                            // Accessories outside all three tables still get a row. If the type
                            // "2" products hold their code, the catalogue name is used; otherwise
                            // the order's own description is used.
                            PickerOption selectedPickerOpt;
                            if (dressingsAccessories.Where(X => X.ProductCode != null && X.ProductCode.Split('/')[0] == itemCode).Any())
                            {
                                Product availableItem = dressingsAccessories.Where(X => X.ProductCode != null && X.ProductCode.Split('/')[0] == itemCode).FirstOrDefault();

                                selectedPickerOpt = LookUpConverters.GetPickerOptionsFromLookUps(dressingsAccessories).Where(X => X.Description == availableItem.ProductName).FirstOrDefault();
                            }
                            else
                            {
                                selectedPickerOpt = new PickerOption
                                {
                                    Description = accessory.itemDesc,
                                    Value = accessory.itemNumb
                                };
                            }

                            FieldView ReplenishmentSupply = new FieldView("") { HiddenTopSeparator = true };
                            ReplenishmentSupply.IsVisible = false;
                            ReplenishmentSupply.Value = selectedPickerOpt.Description + " - " + accessory.qty;
                            listOfViews.Add(new SuppliesView() { DisplayView = ReplenishmentSupply, SortOrder = 3 });
                        }
                    }

                    if (listOfViews.Count() > 0)
                    {
                        // OrderBy is stable, so rows with the same SortOrder keep the order of the
                        // accessory list.
                        var orderedDisplayViews = listOfViews.OrderBy(X => X.SortOrder);
                        List<View> orderedViews = new List<View>();

                        foreach (var item in orderedDisplayViews)
                        {
                            orderedViews.Add(item.DisplayView);
                        }

                        if (orderedViews.Count() > 0)
                        {
                            DressingHeader.IsVisible = true;

                            // All rows share one frame. It is created only when there is something
                            // to show, which is also when the dressing header is revealed.
                            DressingsFrame = new ContentFrame(new List<View>(orderedViews));
                            // Needs dressingStack from SetPhoneLayout. Without it this call
                            // throws, and the outer catch leaves the frame off the page.
                            dressingStack.Children.Add(DressingsFrame);
                        }
                    }
                }
                try
                {
                    // Hides and clears any inventory count still at its placeholder, the same way
                    // Populate handles ChangeFrequency.
                    if (InventoryDressing.Value == "---" || InventoryDressing.Value == "...")
                    {
                        InventoryDressing.IsVisible = false;
                        InventoryDressing.Value = null;
                    }
                    if (InventoryCanister.Value == "---" || InventoryCanister.Value == "...")
                    {
                        InventoryCanister.IsVisible = false;
                        InventoryCanister.Value = null;
                    }
                    
                }
                catch (Exception e)
                {
                    string eMsg = e.Message;
                }
                // The inventory header goes away only when all three inventory fields are hidden.
                // This includes ChangeFrequency, whose visibility was set in Populate.
                if (!InventoryDressing.IsVisible && !InventoryCanister.IsVisible && !ChangeFrequency.IsVisible)
                {
                    InventoryHeader.IsVisible = false;
                }


            }
            catch (Exception e)
            {
                string str = e.Message + "\n" + e.StackTrace;


            }


            return true;
        }

        /// <summary>
        /// Expects sender to be a FieldView carrying a link. Any failure, including a wrong sender
        /// type, is swallowed, and the page stays where it is.
        /// </summary>
        public void OnTrackingLink(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new WebViewerPage(new WebPageItem(
                    Internationalization.Translate(OrderDisposablesOverviewDeliveryTrackingLinkTitle), ((FieldView)sender).link, ThemeColor)));
            }
            catch
            {
                
            }
        }



        /// <summary>
        /// Applies this page's theme colour to the navigation bar each time the page appears.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Skipped when AppSettings.TimedOut is set, so the bar is not recoloured in that
            // state.
            if (!AppSettings.TimedOut)
            {
                SetColorTheme(App.MasterPage.Detail as NavigationPage, IonColors.BarColor, ThemeColor);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Must mirror RegisterEvents so that the page stops receiving alert messages after it is
        /// unregistered.
        /// </summary>
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();
            MessagingCenter.Unsubscribe<object, string[]>(this, "SuppliesOrderTrackingPageAlertMessage");
        }

        /// <summary>
        /// Lets other code show an OK alert on this page by sending
        /// "SuppliesOrderTrackingPageAlertMessage" with a string array.
        /// </summary>
        public override void RegisterEvents()
        {
            base.RegisterEvents();
            MessagingCenter.Subscribe<object, string[]>(this, "SuppliesOrderTrackingPageAlertMessage", (sender, values) =>
            {
                // The array needs at least two entries, which are passed as the first two
                // arguments of DisplayOKAlert. A shorter array throws inside the handler.
                DisplayOKAlert(values[0], values[1], "OK", false);
            });
        }

    }
}
