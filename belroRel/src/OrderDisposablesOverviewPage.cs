/*
 * Shows a read-only summary of one disposables order that is already loaded into the session. The
 * constructor takes an order id, creates a header and field controls for each section, builds the
 * layout, and then fills the fields from the matching session order. Populate depends on layout
 * containers that only SetPhoneLayout creates, so layout has to come before data. Sections are
 * shown or hidden from the order's contents: tracking numbers, a CSR name, notes, and a
 * replenishment option that switches between the dressings section and the replenishment period
 * section. RegisterEvents and UnRegisterEvents attach and detach the tracking-link handler and the
 * phone field's own events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FreshMvvm;
using Xamarin.Forms;
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Languages;
using beldeLin.Styles;
using beldeLin.Utilities;
using beldeLin.Utilities.AppSettings;
using ModernHttpClient;
using Newtonsoft.Json;

namespace belroRel
{
    /// <summary>
    /// Screen that displays the details of a single order; all of its data comes from
    /// App.SessionState.Orders.
    /// </summary>
    public class OrderDisposablesOverviewPage : iOnHEALINGBasePage
    {
        /// <summary>
        /// Resource keys for this page's titles, section headers, field labels and unit suffixes;
        /// each one is either passed to Internationalization.Translate or handed to a Header or
        /// FieldView as its label key.
        /// </summary>
        const string OrderDisposablesOverviewTitle = "OrderDisposablesOverviewTitle";
        const string OrderDisposablesOverviewBackTitle = "OrderDisposablesOverviewBackTitle";
        const string OrderDisposablesOverviewHeader = "OrderDisposablesOverviewHeader";
        const string OrderDisposablesOverviewOrderHeader = "OrderDisposablesOverviewOrderHeader";
        const string OrderDisposablesOverviewSalesOrderNumber = "OrderDisposablesOverviewSalesOrderNumber";
        const string OrderDisposablesOverviewOrderDate = "OrderDisposablesOverviewOrderDate";
        const string OrderDisposablesOverviewDeliveryTrackingID = "OrderDisposablesOverviewDeliveryTrackingID";
        const string OrderDisposablesOverviewDeliveryTrackingLinkTitle = "OrderDisposablesOverviewDeliveryTrackingLinkTitle";
        const string OrderDisposablesOverviewRentalCSRHeader = "OrderDisposablesOverviewRentalCSRHeader";
        const string OrderDisposablesOverviewRentalCSRName = "OrderDisposablesOverviewRentalCSRName";
        const string OrderDisposablesOverviewRentalCSRPhone = "OrderDisposablesOverviewRentalCSRPhone";
        const string OrderDisposablesOverviewPatientHeader = "OrderDisposablesOverviewPatientHeader";
        const string OrderDisposablesOverviewPatientName = "OrderDisposablesOverviewPatientName";
        const string OrderDisposablesOverviewPatientAddress1 = "OrderDisposablesOverviewPatientAddress1";
        const string OrderDisposablesOverviewPatientAddress2 = "OrderDisposablesOverviewPatientAddress2";
        const string OrderDisposablesOverviewPatientCity = "OrderDisposablesOverviewPatientCity";
        const string OrderDisposablesOverviewTherapyUnitHeader = "OrderDisposablesOverviewTherapyUnitHeader";
        const string OrderDisposablesOverviewTherapyUnit = "OrderDisposablesOverviewTherapyUnit";
        const string OrderDisposablesOverviewRON = "OrderDisposablesOverviewRON";
        const string OrderDisposablesOverviewReplenishmentPeriodHeader = "OrderDisposablesOverviewReplenishmentPeriodHeader";
        const string OrderDisposablesOverviewReplenishmentPeriod = "OrderDisposablesOverviewReplenishmentPeriod";
        const string OrderDisposablesOverviewDressingHeader = "OrderDisposablesOverviewDressingHeader";
        const string OrderDisposablesOverviewPrimaryDressing = "OrderDisposablesOverviewPrimaryDressing";
        const string OrderDisposablesOverviewPrimaryDressingQtyUnits = "OrderDisposablesOverviewPrimaryDressingQtyUnits";
        const string OrderDisposablesOverviewCanisters = "OrderDisposablesOverviewCanisters";
        const string OrderDisposablesOverviewCanistersQtyUnits = "OrderDisposablesOverviewCanistersQtyUnits";
        const string OrderDisposablesOverviewAdditionalSupplies = "OrderDisposablesOverviewAdditionalSupplies";
        const string OrderDisposablesOverviewAdditionalSuppliesQtyUnits = "OrderDisposablesOverviewAdditionalSuppliesQtyUnits";
        const string OrderDisposablesOverviewInventoryHeader = "OrderDisposablesOverviewInventoryHeader";
        const string OrderDisposablesOverviewInventoryDressings = "OrderDisposablesOverviewInventoryDressings";
        const string OrderDisposablesOverviewInventoryDressingsUnits = "OrderDisposablesOverviewInventoryDressingsUnits";
        const string OrderDisposablesOverviewInventoryCanisters = "OrderDisposablesOverviewInventoryCanisters";
        const string OrderDisposablesOverviewInventoryCanistersUnits = "OrderDisposablesOverviewInventoryCanistersUnits";
        const string OrderDisposablesOverviewChangeFrequency = "OrderDisposablesOverviewChangeFrequency";
        const string OrderDisposablesOverviewChangeFrequencyUnits = "OrderDisposablesOverviewChangeFrequencyUnits";
        const string OrderDisposablesOverviewResupplyJustificationHeader = "OrderDisposablesOverviewResupplyJustificationHeader";
        const string OrderDisposablesOverviewResupplyJustification = "OrderDisposablesOverviewResupplyJustification";
        const string OrderDisposablesOverviewNotesHeader = "OrderDisposablesOverviewNotesHeader";
        const string OrderDisposablesOverviewNotes = "OrderDisposablesOverviewNotes";

        /// <summary>
        /// Translation key whose translated text is put in front of each tracking number to form
        /// that option's description in Populate.
        /// </summary>
        const string WWWUPSTracking = "WWWUPSTracking";
        const string WWWUPSTestTracking = "WWWUPSTestTracking";


        /// <summary>
        /// Info banner at the top of the page; SetPhoneLayout places it in its own frame with the
        /// theme background.
        /// </summary>
        InfoHeader Header;

        Header OrderHeader;
        FieldView OrderNumber;
        FieldView OrderDate;

        /// <summary>
        /// The tracking header and TrackingFrame are shown or hidden together, depending on whether
        /// Populate built any tracking options.
        /// </summary>
        Header TrackimgHeader;
        ContentFrame TrackingFrame;
        FieldViewGroup DeliveryTrackingID;

        Header CSRHeader;
        ContentFrame CSRFrame;
        FieldView CSRName;
        FieldView CSRPhone;

        Header PatientHeader;
        FieldView PatientName;
        FieldView PatientAddress1;
        FieldView PatientAddress2;
        FieldView PatientCity;

        Header TherapyUnitHeader;
        FieldView TherapyUnit;
        FieldView RentalOrderNumber;

        Header ReplenishmentPeriodHeader;
        /// <summary>
        /// ReplenishmentFrame, along with CSRFrame, TrackingFrame, DressingsFrame and NotesFrame,
        /// is kept as a field because Populate toggles its visibility; the other section frames are
        /// created inline and never referenced again.
        /// </summary>
        ContentFrame ReplenishmentFrame;
        FieldView ReplenishmentPeriod;

        Header DressingHeader;
        ContentFrame DressingsFrame;
        FieldView PrimaryDressing;
        FieldView Canisters;
        FieldView AdditionalSupplies;

        Header InventoryHeader;
        FieldView InventoryDressing;
        FieldView InventoryCanister;
        FieldView ChangeFrequency;

        Header ResupplyJustificationHeader;
        FieldView ResupplyJustification;

        Header NotesHeader;
        ContentFrame NotesFrame;
        FieldView Notes;


        /// <summary>
        /// Numeric id of the order to display; Populate compares its string form with each session
        /// order's OrderID.
        /// </summary>
        int OrderId;

        /// <summary>
        /// Builds every control, then lays them out, then fills them; Populate reads the controls
        /// and frames created before it, so these steps have to stay in this order.
        /// </summary>
        public OrderDisposablesOverviewPage(int orderID)
        {
            // Set before any control is built, because the tracking group, the phone field and the
            // info banner frame copy ThemeColor when they are created.
            ThemeColor = IonColors.OrdersThemeBackgroundColor;

            Title = Internationalization.Translate(OrderDisposablesOverviewTitle);
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(OrderDisposablesOverviewBackTitle));

            // Stored before Populate runs, since Populate finds the order by this id.
            OrderId = orderID;

            Header = new InfoHeader(OrderDisposablesOverviewHeader, "InformationHelp.png");

            OrderHeader = new Header(OrderDisposablesOverviewOrderHeader, true, LabelTypeStyle.SectionHeading, LabelTypeViewStyle.HeadingDarkBackgroundStyle);
            // The first field in each section hides its top separator, so it sits directly under
            // the section header; the later fields in the same frame keep theirs.
            OrderNumber = new FieldView(OrderDisposablesOverviewSalesOrderNumber, false) { HiddenTopSeparator = true};
            OrderDate = new FieldView(OrderDisposablesOverviewOrderDate, false);

            TrackimgHeader = new Header(OrderDisposablesOverviewDeliveryTrackingID, true, LabelTypeStyle.SectionHeading, LabelTypeViewStyle.HeadingDarkBackgroundStyle);
            // Holds one entry per tracking number and renders them in the theme color as
            // passthrough links; its OnFieldLinkClicked event is wired to OnTrackingLink in
            // RegisterEvents.
            DeliveryTrackingID = new FieldViewGroup()
            {
                SetTextColor = ThemeColor,
                linkType = FieldView.LinkType.Passthrough
            };

            CSRHeader = new Header(OrderDisposablesOverviewRentalCSRHeader, true, LabelTypeStyle.SectionHeading, LabelTypeViewStyle.HeadingDarkBackgroundStyle);
            CSRName = new FieldView(OrderDisposablesOverviewRentalCSRName, false) { HiddenTopSeparator = true };
            // Phone number shown as a phone link in the theme color, formatted as a plain string
            // and given the app's current country and language; Populate sets both its value and
            // its link target to the order's CSR phone.
            CSRPhone = new FieldView(OrderDisposablesOverviewRentalCSRPhone, true)
            {
                SetTextColor = ThemeColor,
                linkType = FieldView.LinkType.Phone,
                formatType = FieldView.FormatType.String,
                InLocalization = new Localization()
                {
                    Country = AppSettings.Country,
                    Language = AppSettings.Language
                }
            };

            PatientHeader = new Header(OrderDisposablesOverviewPatientHeader, true, LabelTypeStyle.SectionHeading, LabelTypeViewStyle.HeadingDarkBackgroundStyle);
            PatientName = new FieldView(OrderDisposablesOverviewPatientName, false) { HiddenTopSeparator = true };
            PatientAddress1 = new FieldView(OrderDisposablesOverviewPatientAddress1, false);
            PatientAddress2 = new FieldView(OrderDisposablesOverviewPatientAddress2, false);
            PatientCity = new FieldView(OrderDisposablesOverviewPatientCity, false);


            TherapyUnitHeader = new Header(OrderDisposablesOverviewTherapyUnitHeader, true, LabelTypeStyle.SectionHeading, LabelTypeViewStyle.HeadingDarkBackgroundStyle);
            TherapyUnit = new FieldView(OrderDisposablesOverviewTherapyUnit, false) { HiddenTopSeparator = true };
            RentalOrderNumber = new FieldView(OrderDisposablesOverviewRON, false);

            ReplenishmentPeriodHeader = new Header(OrderDisposablesOverviewReplenishmentPeriodHeader, true, LabelTypeStyle.SectionHeading, LabelTypeViewStyle.HeadingDarkBackgroundStyle);
            ReplenishmentPeriod = new FieldView(OrderDisposablesOverviewReplenishmentPeriod, false) { HiddenTopSeparator = true };

            DressingHeader = new Header(OrderDisposablesOverviewDressingHeader, true, LabelTypeStyle.SectionHeading, LabelTypeViewStyle.HeadingDarkBackgroundStyle);
            PrimaryDressing = new FieldView(OrderDisposablesOverviewPrimaryDressing, false) { HiddenTopSeparator = true };
            Canisters = new FieldView(OrderDisposablesOverviewCanisters, false);
            AdditionalSupplies = new FieldView(OrderDisposablesOverviewAdditionalSupplies, false);

            InventoryHeader = new Header(OrderDisposablesOverviewInventoryHeader, true, LabelTypeStyle.SectionHeading, LabelTypeViewStyle.HeadingDarkBackgroundStyle);
            InventoryDressing = new FieldView(OrderDisposablesOverviewInventoryDressings, false) { HiddenTopSeparator = true };
            InventoryCanister = new FieldView(OrderDisposablesOverviewInventoryCanisters, false);
            ChangeFrequency = new FieldView(OrderDisposablesOverviewChangeFrequency, false);

            ResupplyJustificationHeader = new Header(OrderDisposablesOverviewResupplyJustificationHeader, true, LabelTypeStyle.SectionHeading, LabelTypeViewStyle.HeadingDarkBackgroundStyle);
            ResupplyJustification = new FieldView(OrderDisposablesOverviewResupplyJustification, false) { HiddenTopSeparator = true };

            NotesHeader = new Header(OrderDisposablesOverviewNotesHeader, true, LabelTypeStyle.SectionHeading, LabelTypeViewStyle.HeadingDarkBackgroundStyle);
            Notes = new FieldView(OrderDisposablesOverviewNotes, false) { HiddenTopSeparator = true };

            // Setlayout comes before Populate because Populate sets IsVisible on the frames that
            // SetPhoneLayout creates.
            Setlayout();

            Populate();
        }

        /// <summary>
        /// Adds nothing to the base layout; the section frames and the scroll content are built
        /// only in SetPhoneLayout.
        /// </summary>
        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }

        /// <summary>
        /// Groups the fields into ContentFrames under their section headers and puts the whole
        /// stack in a scroll view that becomes the page content.
        /// </summary>
        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();

            // These frames are assigned to fields, not created inline, so Populate can hide an
            // entire section (frame plus header) based on the order data.
            CSRFrame = new ContentFrame(new List<View>()
            {
                CSRName,
                CSRPhone
            });

            TrackingFrame = new ContentFrame(new List<View>()
            {
                DeliveryTrackingID
            });

            ReplenishmentFrame = new ContentFrame(new List<View>()
            {
                ReplenishmentPeriod
            });

            DressingsFrame = new ContentFrame(new List<View>()
            {
                PrimaryDressing,
                Canisters,
                AdditionalSupplies
            });

            NotesFrame = new ContentFrame(new List<View>()
            {
                Notes
            });

            // Sections appear top to bottom in this order: banner, order, tracking, CSR, patient,
            // therapy unit, replenishment period, dressings, inventory, resupply justification,
            // notes; a 30-unit spacer follows them so the last section is not flush with the
            // bottom of the scroll area.
            var bodyScrollLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new Thickness(0),
                Children =
                {
                    new ContentVerticalStartLayout(
                        new List<View>()
                        {
                            new ContentFrame (
                                new List<View>()
                                {
                                    Header
                                })
                            {
                                // Only the banner frame gets the theme background; the other
                                // frames keep their default background.
                                SetBackgroundColor = ThemeColor
                            },
                            OrderHeader,
                            new ContentFrame(
                                new List<View>()
                                {
                                    OrderNumber,
                                    OrderDate
                                }),
                            TrackimgHeader,
                            TrackingFrame,
                            CSRHeader,
                            CSRFrame,
                            PatientHeader,
                            new ContentFrame(
                                new List<View>()
                                {
                                    PatientName,
                                    PatientAddress1,
                                    PatientAddress2,
                                    PatientCity
                                }),
                            TherapyUnitHeader,
                            new ContentFrame(
                                new List<View>()
                                {
                                    TherapyUnit,
                                    RentalOrderNumber
                                }),
                            ReplenishmentPeriodHeader,
                            ReplenishmentFrame,
                            DressingHeader,
                            DressingsFrame,
                            InventoryHeader,
                            new ContentFrame(
                                new List<View>()
                                {
                                    InventoryDressing,
                                    InventoryCanister,
                                    ChangeFrequency
                                }),
                            ResupplyJustificationHeader,
                            new ContentFrame(
                                new List<View>()
                                {
                                    ResupplyJustification
                                }),
                            NotesHeader,
                            NotesFrame
                        })
                    ,
                    /*  Spacer  */
                    new ContentView () { HeightRequest = 30 }
                }
            };
            
            // Stored in the base page's scrollView as well as set as Content, so the base page can
            // refer to the scroll container.
            scrollView = new CustomScrollView() { Content = bodyScrollLayout };
            Content = scrollView;
        }
        
        /// <summary>
        /// Copies the session order's fields into the controls and then decides which sections are
        /// visible; the later visibility checks read the same order fields that were just assigned.
        /// </summary>
        public async void Populate()
        {
            // Matches by string, so an id of 42 matches only an OrderID of exactly "42".
            Order order = App.SessionState.Orders.FirstOrDefault(o => o.OrderID == OrderId.ToString());

            OrderNumber.Value = order.OrderID;
            // The date pattern comes from the translated "DisplayDateFormat" key, so the displayed
            // format follows the current language.
            OrderDate.Value = order.CreatedOn.ToString(Internationalization.Translate("DisplayDateFormat"));

            // Created outside the try so that its Count is still available afterward to decide
            // whether the tracking section is shown.
            List<PickerOption> trackingLink = new List<PickerOption>();
            try
            {
                // Both comma-separated strings are split before the loop, so if either one is
                // null, Split throws before any option is added; the empty catch then leaves the
                // list empty and the tracking section is hidden.
                string[] trackingNumbers = order.DeliveryTrackingID.Split(',');
                string[] links = order.DeliveryTrackingLink.Split(',');
                // One option per tracking number: "111,222" gives two options, with values "111"
                // and "222" and descriptions made of the translated prefix followed by each
                // number.
                for (int i = 0; i < trackingNumbers.Length; i++)
                {
                    trackingLink.Add(new PickerOption()
                    {
                        Value = trackingNumbers[i],
                        Description = Internationalization.Translate(WWWUPSTracking) + trackingNumbers[i]
                    });
                }

                // Hands all the options to the group at once after they are built.
                DeliveryTrackingID.SetOptions(trackingLink, true);
            }
            catch
            {
            }

            // Visibility depends on how many options were built, not on whether SetOptions
            // succeeded.
            if (trackingLink.Count > 0)
            {
                TrackimgHeader.IsVisible = true;
                TrackingFrame.IsVisible = true;
            }
            else
            {
                TrackimgHeader.IsVisible = false;
                TrackingFrame.IsVisible = false;
            }

            CSRName.Value = order.CSRName;
            CSRPhone.Value = order.CSRPhone;
            // The displayed phone number also serves as the link target, so the value and the
            // dialed number always match.
            CSRPhone.link = order.CSRPhone;
            // Only the CSR name decides this section's visibility; when the name is null or empty,
            // the phone is hidden together with it.
            if (string.IsNullOrEmpty(order.CSRName))
            {
                CSRHeader.IsVisible = false;
                CSRFrame.IsVisible = false;
            }
            else
            {
                CSRHeader.IsVisible = true;
                CSRFrame.IsVisible = true;
            }

            // First and last name are joined with a single space, and the format call runs even
            // when either one is null.
            PatientName.Value = string.Format("{0} {1}", order.CustomerFirstName, order.CustomerLastName);
            PatientAddress1.Value = order.CustomerAddressLine1;
            PatientAddress2.Value = order.CustomerAddressLine2;
            // Produces "city, state postal", e.g. city C, state S and postal P give "C, S P".
            PatientCity.Value = order.CustomerCity + ", " + order.CustomerStateCode + " " + order.CustomerPostalCode;

            TherapyUnit.Value = order.VacUnitName;
            RentalOrderNumber.Value = order.CustomerRentalOrderNo;

            // The two parts are joined with "[]" between them, so the stored value is
            // "period[]canister".
            ReplenishmentPeriod.Value = order.ReplenishmentPeriodName + "[]" + order.ReplenishmentCanisterName;

            // Built as name, "[]", quantity, a space, then the translated unit suffix; for example
            // name A, quantity 3 and suffix X give "A[]3 X". The two lines below follow the same
            // pattern.
            PrimaryDressing.Value = order.MainDressingName +  "[]" + order.MainDressingQuantity + 
                " " + Internationalization.Translate(OrderDisposablesOverviewPrimaryDressingQtyUnits);
            Canisters.Value = order.CanisterName + "[]" + order.CanisterQuantity +
                " " + Internationalization.Translate(OrderDisposablesOverviewCanistersQtyUnits);
            AdditionalSupplies.Value = order.AdditionalDressingName + "[]" + order.AdditionalDressingQuantity +
                " " + Internationalization.Translate(OrderDisposablesOverviewAdditionalSuppliesQtyUnits);

            // Each dressing row is hidden on its own when its data is empty, even while the
            // dressings section as a whole is visible.
            PrimaryDressing.IsVisible = !string.IsNullOrEmpty(order.MainDressingName);
            // The canister row checks the canister quantity, while the other two rows check their
            // item names.
            Canisters.IsVisible = !string.IsNullOrEmpty(order.CanisterQuantity);
            AdditionalSupplies.IsVisible = !string.IsNullOrEmpty(order.AdditionalDressingName);

            InventoryDressing.Value = order.InventoryDressingKitsName;
            InventoryCanister.Value = order.InventoryCanistersName;
            ChangeFrequency.Value = order.InventoryFrequencyOfChangesName;

            ResupplyJustification.Value = order.ResupplyJustificationName;

            Notes.Value = order.OrderNotes;

            // A ReplenishmentOption of exactly "1" shows the dressings section and hides the
            // replenishment period section; any other value, including null, does the reverse, so
            // exactly one of the two sections is visible.
            if (order.ReplenishmentOption == "1")
            {
                DressingHeader.IsVisible = true;
                DressingsFrame.IsVisible = true;
                ReplenishmentPeriodHeader.IsVisible = false;
                ReplenishmentFrame.IsVisible = false;
            }
            else
            {
                DressingHeader.IsVisible = false;
                DressingsFrame.IsVisible = false;
                ReplenishmentPeriodHeader.IsVisible = true;
                ReplenishmentFrame.IsVisible = true;
            }

            // The notes section is hidden when OrderNotes is null or empty; Notes.Value has
            // already been set either way.
            if (string.IsNullOrEmpty(order.OrderNotes))
            {
                NotesHeader.IsVisible = false;
                NotesFrame.IsVisible = false;
            }
            else
            {
                NotesHeader.IsVisible = true;
                NotesFrame.IsVisible = true;
            }

        }

        /// <summary>
        /// Handles OnFieldLinkClicked from the tracking group by opening the clicked field's link
        /// in an in-app web viewer, titled with the translated tracking-link title and shown in the
        /// theme color.
        /// </summary>
        public void OnTrackingLink(object sender, EventArgs e)
        {
            // The cast requires the sender to be a FieldView; any exception thrown while building
            // or pushing the page is caught here and the click does nothing. Because PushAsync is
            // not awaited, only exceptions raised before it returns its task are caught.
            try
            { 
                Navigation.PushAsync(new WebViewerPage(new WebPageItem(
                Internationalization.Translate(OrderDisposablesOverviewDeliveryTrackingLinkTitle),
                ((FieldView)sender).link,
                ThemeColor)));
            }
            catch
            {
            }
        }


        /// <summary>
        /// Reapplies the navigation bar and theme colors each time the page appears, skipping this
        /// when the app has timed out.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!AppSettings.TimedOut)
            {
                // Casts the master page's Detail to NavigationPage, so this page is expected to be
                // shown inside a NavigationPage in the detail area.
                SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Counterpart of RegisterEvents: detaches the same handler and child events. Calls should
        /// alternate with RegisterEvents, because each += adds one more subscription and each -=
        /// removes only one.
        /// </summary>
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();

            // The null checks cover calls made before the constructor has created these controls.
            if (DeliveryTrackingID != null)
            {
                DeliveryTrackingID.UnRegisterEvents();
                DeliveryTrackingID.OnFieldLinkClicked -= OnTrackingLink;
            }

            if (CSRPhone != null)
            {
                CSRPhone.UnRegisterEvents();
            }

        }


        /// <summary>
        /// Wires the tracking group's link clicks to OnTrackingLink and lets the tracking and phone
        /// fields register their own events.
        /// </summary>
        public override void RegisterEvents()
        {
            base.RegisterEvents();

            if (DeliveryTrackingID != null)
            {
                DeliveryTrackingID.RegisterEvents();
                DeliveryTrackingID.OnFieldLinkClicked += OnTrackingLink;
            }

            // CSRPhone has no handler of its own on this page; it only registers its internal
            // events.
            if (CSRPhone != null)
            {
                CSRPhone.RegisterEvents();
            }
        }

    }
}
