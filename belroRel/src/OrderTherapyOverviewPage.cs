/*
 * Shows a read-only summary of one order from App.SessionState.Orders, split into titled sections:
 * rental order, tracking, CSR, patient, insurance, ready care, transition, therapy, dressing,
 * prescriber, delivery, home agency and notes. The constructor creates every header and field
 * view, then runs the layout step and then Populate. SetPhoneLayout wraps the views in
 * ContentFrames inside a scrolling vertical stack. Populate copies order properties into the
 * fields and shows or hides whole sections based on the data. RegisterEvents and UnRegisterEvents
 * attach and detach the handlers behind the tracking link and the two email links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using beldeLin.Controls;
using beldeLin.Utilities.AppSettings;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Styles;
using beldeLin.Languages;

namespace belroRel
{
    /// <summary>
    /// The page has no view model. Populate writes values straight into the view fields below and
    /// toggles their IsVisible, so every field must exist before Populate runs.
    /// </summary>
    public class OrderTherapyOverviewPage : iOnHEALINGBasePage
    {
        /// <summary>
        /// Each constant is a resource key whose value equals its name. The keys go to
        /// Internationalization.Translate, either directly or through the Header and FieldView
        /// constructors as captions.
        /// </summary>
        private const string OrderTherapyOverviewTitle = "OrderTherapyOverviewTitle";
        private const string OrderTherapyOverviewBackTitle = "OrderTherapyOverviewBackTitle";
        private const string OrderTherapyOverviewHeader = "OrderTherapyOverviewHeader";

        private const string OrderTherapyOverviewPatientHeader = "OrderTherapyOverviewPatientHeader";
        private const string OrderTherapyOverviewPatient = "OrderTherapyOverviewPatient";
        private const string OrderTherapyOverviewPatientEmail = "OrderTherapyOverviewPatientEmail";
        private const string OrderTherapyOverviewPatientPhoneNumber = "OrderTherapyOverviewPatientPhoneNumber";

        private const string OrderTherapyOverviewTransitionHeader = "OrderTherapyOverviewTransitionHeader";
        private const string OrderTherapyOverviewIsTransition = "OrderTherapyOverviewIsTransition";
        private const string OrderTherapyOverviewTransitionReason = "OrderTherapyOverviewTransitionReason";
        private const string OrderTherapyOverviewTransitionFromFacilityName = "OrderTherapyOverviewTransitionFromFacilityName";
        private const string OrderTherapyOverviewTransitionFromFacilityAddress1 = "OrderTherapyOverviewTransitionFromFacilityAddress1";
        private const string OrderTherapyOverviewTransitionFromFacilityAddress2 = "OrderTherapyOverviewTransitionFromFacilityAddress2";
        private const string OrderTherapyOverviewTransitionFromFacilityCity = "OrderTherapyOverviewTransitionFromFacilityCity";

        private const string OrderTherapyOverviewInsuranceType = "OrderTherapyOverviewInsuranceType";

        private const string OrderTherapyOverviewRentalOrderHeader = "OrderTherapyOverviewRentalOrderHeader";
        private const string OrderTherapyOverviewRentalOrderNumber = "OrderTherapyOverviewRentalOrderNumber";
        private const string OrderTherapyOverviewRentalOrderStatus = "OrderTherapyOverviewRentalOrderStatus";
        private const string OrderTherapyOverviewRentalOrderCreationDate = "OrderTherapyOverviewRentalOrderCreationDate";
        private const string OrderTherapyOverviewDeliveryTrackingID = "OrderTherapyOverviewDeliveryTrackingID";
        /// <summary>
        /// OnTrackingLink translates this key and uses it as the title of the web viewer page it
        /// pushes.
        /// </summary>
        private const string OrderTherapyOverviewDeliveryTrackingLinkTitle = "OrderTherapyOverviewDeliveryTrackingLinkTitle";
        

        private const string OrderTherapyOverviewRentalCSRHeader = "OrderTherapyOverviewRentalCSRHeader";
        private const string OrderTherapyOverviewRentalCSRName = "OrderTherapyOverviewRentalCSRName";
        private const string OrderTherapyOverviewRentalCSRPhone = "OrderTherapyOverviewRentalCSRPhone";
        private const string OrderTherapyOverviewRentalCSREmail = "OrderTherapyOverviewRentalCSREmail";
        /// <summary>
        /// OnLink translates the subject and body keys for both the CSR email and the prescriber
        /// email, so both messages get the same subject and body text.
        /// </summary>
        private const string OrderTherapyOverviewRentalCSREmailSubject = "OrderTherapyOverviewRentalCSREmailSubject";
        private const string OrderTherapyOverviewRentalCSREmailBody = "OrderTherapyOverviewRentalCSREmailBody";
        private const string OrderTherapyOverviewRentalCSREmailSalutation = "OrderTherapyOverviewRentalCSREmailSalutation";

        private const string OrderTherapyOverviewInsuranceHeader = "OrderTherapyOverviewInsuranceHeader";
        private const string OrderTherapyOverviewInsuranceProviderName = "OrderTherapyOverviewInsuranceProviderName";

        private const string OrderTherapyOverviewReadyCareHeader = "OrderTherapyOverviewReadyCareHeader";
        /// <summary>
        /// This key is both the caption and, once translated in Populate, the displayed value of
        /// ReadyCareSelected. Its caption is hidden, so only the value shows.
        /// </summary>
        private const string OrderTherapyOverviewReadyCareSelected = "OrderTherapyOverviewReadyCareSelected";

        private const string OrderTherapyOverviewDeliveryAddressHeader = "OrderTherapyOverviewDeliveryAddressHeader";
        private const string OrderTherapyOverviewDeliverySiteType = "OrderTherapyOverviewDeliverySiteType";
        private const string OrderTherapyOverviewDeliveryFacilityName = "OrderTherapyOverviewDeliveryFacilityName";
        private const string OrderTherapyOverviewDeliveryAttentionToName = "OrderTherapyOverviewDeliveryAttentionToName";
        private const string OrderTherapyOverviewDeliveryRequestorPhoneNumber = "OrderTherapyOverviewDeliveryRequestorPhoneNumber";
        private const string OrderTherapyOverviewDeliveryAddress1 = "OrderTherapyOverviewDeliveryAddress1";
        private const string OrderTherapyOverviewDeliveryAddress2 = "OrderTherapyOverviewDeliveryAddress2";
        private const string OrderTherapyOverviewDeliveryCity = "OrderTherapyOverviewDeliveryCity";
        /// <summary>
        /// Although listed with the delivery keys, this field is shown inside the ready care frame
        /// next to ReadyCareSelected.
        /// </summary>
        private const string OrderTherapyOverviewSerialNumber = "OrderTherapyOverviewSerialNumber";
        /// <summary>
        /// The field with this caption is placed in the therapy frame, not the delivery frame.
        /// Populate still hides it together with the delivery section for ready care orders.
        /// </summary>
        private const string OrderTherapyOverviewDeliveryDate = "OrderTherapyOverviewDeliveryDate";

        private const string OrderTherapyOverviewPatientAddressHeader = "OrderTherapyOverviewPatientAddressHeader";
        private const string OrderTherapyOverviewPatientAddress1 = "OrderTherapyOverviewPatientAddress1";
        private const string OrderTherapyOverviewPatientAddress2 = "OrderTherapyOverviewPatientAddress2";
        private const string OrderTherapyOverviewPatientCity = "OrderTherapyOverviewPatientCity";

        private const string OrderTherapyOverviewTherapyHeader = "OrderTherapyOverviewTherapyHeader";
        private const string OrderTherapyOverviewNeedByTime = "OrderTherapyOverviewNeedByTime";
        private const string OrderTherapyOverviewStartDate = "OrderTherapyOverviewStartDate";
        private const string OrderTherapyOverviewDuration = "OrderTherapyOverviewDuration";

        private const string OrderTherapyOverviewDressingHeader = "OrderTherapyOverviewDressingHeader";
        private const string OrderTherapyOverviewPrimaryDressing = "OrderTherapyOverviewPrimaryDressing";
        private const string OrderTherapyOverviewAdditionalSupplies = "OrderTherapyOverviewAdditionalSupplies";

        private const string OrderTherapyOverviewPrescriberHeader = "OrderTherapyOverviewPrescriberHeader";
        private const string OrderTherapyOverviewPrescriberName = "OrderTherapyOverviewPrescriberName";
        private const string OrderTherapyOverviewPrescriberNPI = "OrderTherapyOverviewPrescriberNPI";
        private const string OrderTherapyOverviewPrescriptionMethod = "OrderTherapyOverviewPrescriptionMethod";
        private const string OrderTherapyOverviewPrescriberEmail = "OrderTherapyOverviewPrescriberEmail";

        private const string OrderTherapyOverviewFaxInfo = "OrderTherapyOverviewFaxInfo";
        /// <summary>
        /// Populate translates WWWUPSTracking and puts it in front of each tracking ID to build
        /// that option's description.
        /// </summary>
        private const string WWWUPSTracking = "WWWUPSTracking";
        private const string WWWUPSTestTracking = "WWWUPSTestTracking";

        private const string OrderTherapyOverviewHomeHealthAgencyHeader = "OrderTherapyOverviewHomeHealthAgencyHeader";
        private const string OrderTherapyOverviewDidKnowAdmisteringDressing = "OrderTherapyOverviewDidKnowAdmisteringDressing";
        private const string OrderTherapyOverviewHomeHealthAgencyFacilityName = "OrderTherapyOverviewHomeHealthAgencyFacilityName";
        private const string OrderTherapyOverviewHomeHealthAgencyFacilityPhoneNumber = "OrderTherapyOverviewHomeHealthAgencyFacilityPhoneNumber";
        private const string OrderTherapyOverviewHomeHealthAgencyFacilityAddress1 = "OrderTherapyOverviewHomeHealthAgencyFacilityAddress1";
        private const string OrderTherapyOverviewHomeHealthAgencyFacilityAddress2 = "OrderTherapyOverviewHomeHealthAgencyFacilityAddress2";
        private const string OrderTherapyOverviewHomeHealthAgencyFacilityCity = "OrderTherapyOverviewHomeHealthAgencyFacilityCity";

        /// <summary>
        /// This key captions both the notes header and the DeliveryNotes field; the field's caption
        /// is hidden, so the text appears once.
        /// </summary>
        private const string OrderTherapyOverviewDeliveryNotesHeader = "OrderTherapyOverviewDeliveryNotesHeader";

        /// <summary>
        /// Shown at the very top of the page, inside a frame whose background is ThemeColor.
        /// </summary>
        InfoHeader Header;

        Header RentalOrderHeader;
        FieldView RentalOrderNumber;
        FieldView RentalOrderStatus;
        FieldView RentalOrderCrationDate;
        /// <summary>
        /// Captioned with the tracking ID key. Populate always toggles it together with
        /// TrackingFrame.
        /// </summary>
        Header TrackimgHeader;
        ContentFrame TrackingFrame;

        /// <summary>
        /// Holds one link option per comma-separated tracking ID. Taps arrive through
        /// OnFieldLinkClicked, which RegisterEvents routes to OnTrackingLink.
        /// </summary>
        FieldViewGroup DeliveryTrackingID;

        /// <summary>
        /// Populate shows or hides CSRHeader and CSRFrame together, depending on whether the order
        /// has a CSR name.
        /// </summary>
        Header CSRHeader;
        ContentFrame CSRFrame;
        FieldView CSRName;
        FieldView CSRPhone;
        FieldView CSREmail;

        Header PatientHeader;
        FieldView Patient;
        FieldView PatientEmail;
        FieldView PatientPhoneNumber;
        FieldView PatientAddress1;
        FieldView PatientAddress2;
        FieldView PatientCity;

        Header InsuranceHeader;
        FieldView InsuranceType;
        FieldView InsuranceProviderName;

        /// <summary>
        /// Shown only when the order's ShippingAddressType is "7", and then the delivery section is
        /// hidden instead.
        /// </summary>
        Header ReadyCareHeader;
        ContentFrame ReadyCareFrame;
        FieldView ReadyCareSelected;
        FieldView SerialNumber;

        /// <summary>
        /// Shown only when the order's IsTransition is the string "1".
        /// </summary>
        Header TransitionHeader;
        ContentFrame TransitionFrame;
        FieldView TransitionReason;
        FieldView TransitionFromFacilityName;
        FieldView TransitionFromFacilityAddress1;
        FieldView TransitionFromFacilityAddress2;
        FieldView TransitionFromFacilityCity;

        Header TherapyHeader;
        /// <summary>
        /// Lives in the therapy frame, but Populate hides it whenever the ready care section is
        /// shown.
        /// </summary>
        FieldView DeliveryDate;
        FieldView NeedByTime;
        FieldView TherapyStartDate;
        FieldView TherapyDuration;

        Header DressingHeader;
        FieldView PrimaryDressing;
        FieldView AdditionalSupplies;

        Header PrescriberHeader;
        ContentFrame PrescriberFrame;
        FieldView PrescriberName;
        FieldView PrescriberNPI;
        FieldView PrescriptionMethod;
        FieldView PrescriberEmail;

        /// <summary>
        /// An orange Font4 header rather than a section title. It is shown only when the order has
        /// a rental order number.
        /// </summary>
        Header FaxInfo;

        Header HomeAgencyHeader;
        FieldView HomeAgencyFacilityName;
        FieldView HomeAgencyFacilityPhoneNumber;
        FieldView HomeAgencyFacilityAddress1;
        FieldView HomeAgencyFacilityAddress2;
        FieldView HomeAgencyFacilityCityStateZip;
        /// <summary>
        /// This frame and the other ContentFrame fields are created in SetPhoneLayout, not in the
        /// constructor, so they stay null until the layout step runs.
        /// </summary>
        ContentFrame HomeAgencyFacilityFrame;

        Header DeliveryHeader;
        ContentFrame DeliveryFrame;
        FieldView DeliverySiteType;
        FieldView DeliveryFacilityName;
        FieldView DeliveryAttentionToName;
        FieldView RequestorPhoneNumber;
        FieldView DeliveryAddress1;
        FieldView DeliveryAddress2;
        FieldView DeliveryCity;

        Header DeliveryNotesHeader;
        ContentFrame DeliveryNotesFrame;
        FieldView DeliveryNotes;

        /// <summary>
        /// Stored as an int but matched against the string OrderID of session orders, through
        /// ToString, in Populate.
        /// </summary>
        int OrderId;

        /// <summary>
        /// Builds every view from resource keys, then calls Setlayout and Populate. Populate needs
        /// the frames that SetPhoneLayout creates, so this order must be kept.
        /// </summary>
        public OrderTherapyOverviewPage (int orderId)
        {
            // Must be set before any view is created, because several views below copy ThemeColor
            // into SetTextColor when they are initialised.
            ThemeColor = IonColors.OrdersThemeBackgroundColor;
            OrderId = orderId;

            Title = Internationalization.Translate(OrderTherapyOverviewTitle);
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(OrderTherapyOverviewBackTitle));
            // The second argument is the image file shown with the info header.
            Header = new InfoHeader(OrderTherapyOverviewHeader, "InformationHelp.png");

            RentalOrderHeader = new Header(OrderTherapyOverviewRentalOrderHeader, translate: true, LabelTypeStyle.Body1, LabelTypeViewStyle.DarkGray);
            // HiddenTopSeparator is set on fields that open a frame, such as this one, so no
            // separator line is drawn above the first row.
            RentalOrderNumber = new FieldView(OrderTherapyOverviewRentalOrderNumber, withLink: false) { HiddenTopSeparator = true};
            RentalOrderStatus = new FieldView(OrderTherapyOverviewRentalOrderStatus, withLink: false);
            RentalOrderCrationDate = new FieldView(OrderTherapyOverviewRentalOrderCreationDate, withLink: false);

            // The tracking section header reuses the DeliveryTrackingID key as its caption.
            // Populate adds the actual IDs to the group later.
            TrackimgHeader = new Header(OrderTherapyOverviewDeliveryTrackingID, translate: true, LabelTypeStyle.Body1, LabelTypeViewStyle.DarkGray);
            // The WebPage link type makes each tracking option a tappable link coloured with the
            // theme.
            DeliveryTrackingID = new FieldViewGroup() { SetTextColor = ThemeColor, linkType = FieldView.LinkType.WebPage };

            CSRHeader = new Header(OrderTherapyOverviewRentalCSRHeader, translate: true, LabelTypeStyle.Body1, LabelTypeViewStyle.DarkGray);
            CSRName = new FieldView(OrderTherapyOverviewRentalCSRName, withLink: false) { HiddenTopSeparator = true };
            // Formats the CSR number for dialing with a pause and an extension, using the country
            // and language from AppSettings. The translated DialPause set here is only the default
            // that the lookup below may replace.
            CSRPhone = new FieldView(OrderTherapyOverviewRentalCSRPhone, withLink: true) { SetTextColor = ThemeColor, linkType = FieldView.LinkType.Phone, formatType = FieldView.FormatType.PhoneWithDialPause, InLocalization = new Localization { Country = AppSettings.Country, Language = AppSettings.Language }, WithExtension = true, DialPause = Internationalization.Translate("LOOKUP_SOLVALIA800_DIAL_PAUSE") };

            // If the session lookups contain no entry of this type, First throws
            // InvalidOperationException. A null list or a null LookupType throws
            // NullReferenceException. The catch absorbs all of these and keeps the translated
            // pause.
            try
            {
                // The type is upper-cased before comparing, so a lookup type stored in any letter
                // case still matches. The first match wins.
                CSRPhone.DialPause = App.SessionState.Lookups.Lookup.First(item => item.LookupType.ToUpper() == "SOLVALIA800_DIAL_PAUSE").LookupValue;
            }
            catch
            {
                //DialPause stays as translated from the resources
            }

            // An Email link. Its link target is set to the CSR address in Populate, and tapping it
            // calls OnLink.
            CSREmail = new FieldView(OrderTherapyOverviewRentalCSREmail, withLink: true) { SetTextColor = ThemeColor, linkType = FieldView.LinkType.Email };

            PatientHeader = new Header(OrderTherapyOverviewPatientHeader, translate: true, LabelTypeStyle.Body1, LabelTypeViewStyle.DarkGray);
            Patient = new FieldView(OrderTherapyOverviewPatient, withLink: false) { HiddenTopSeparator = true };
            PatientPhoneNumber = new FieldView(OrderTherapyOverviewPatientPhoneNumber, withLink: false);
            PatientEmail = new FieldView(OrderTherapyOverviewPatientEmail, withLink: false);
            PatientAddress1 = new FieldView(OrderTherapyOverviewPatientAddress1, withLink: false);
            PatientAddress2 = new FieldView(OrderTherapyOverviewPatientAddress2, withLink: false);
            PatientCity = new FieldView(OrderTherapyOverviewPatientCity, withLink: false);

            InsuranceHeader = new Header(OrderTherapyOverviewInsuranceHeader, translate: true, LabelTypeStyle.Body1, LabelTypeViewStyle.DarkGray);
            InsuranceType = new FieldView(OrderTherapyOverviewInsuranceType, withLink: false) { HiddenTopSeparator = true };
            InsuranceProviderName = new FieldView(OrderTherapyOverviewInsuranceProviderName, withLink: false);

            ReadyCareHeader = new Header(OrderTherapyOverviewReadyCareHeader, translate: true, LabelTypeStyle.Body1, LabelTypeViewStyle.DarkGray);
            // The caption is hidden because the value itself is the translated caption text, set
            // in Populate.
            ReadyCareSelected = new FieldView(OrderTherapyOverviewReadyCareSelected, withLink: false) { HiddenTopSeparator = true, HiddenCaption = true };
            SerialNumber = new FieldView(OrderTherapyOverviewSerialNumber, withLink: false);

            TransitionHeader = new Header(OrderTherapyOverviewTransitionHeader, translate: true, LabelTypeStyle.Body1, LabelTypeViewStyle.DarkGray);
            TransitionReason = new FieldView(OrderTherapyOverviewTransitionReason, withLink: false);
            TransitionFromFacilityName = new FieldView(OrderTherapyOverviewTransitionFromFacilityName, withLink: false);
            TransitionFromFacilityAddress1 = new FieldView(OrderTherapyOverviewTransitionFromFacilityAddress1, withLink: false);
            TransitionFromFacilityAddress2 = new FieldView(OrderTherapyOverviewTransitionFromFacilityAddress2, withLink: false);
            TransitionFromFacilityCity = new FieldView(OrderTherapyOverviewTransitionFromFacilityCity, withLink: false);

            TherapyHeader = new Header(OrderTherapyOverviewTherapyHeader, translate: true, LabelTypeStyle.Body1, LabelTypeViewStyle.DarkGray);
            DeliveryDate = new FieldView(OrderTherapyOverviewDeliveryDate, withLink: false);
            NeedByTime = new FieldView(OrderTherapyOverviewNeedByTime, withLink: false);
            TherapyStartDate = new FieldView(OrderTherapyOverviewStartDate, withLink: false);
            TherapyDuration = new FieldView(OrderTherapyOverviewDuration, withLink: false);

            DressingHeader = new Header(OrderTherapyOverviewDressingHeader, translate: true, LabelTypeStyle.Body1, LabelTypeViewStyle.DarkGray);
            PrimaryDressing = new FieldView(OrderTherapyOverviewPrimaryDressing, withLink: false) { HiddenTopSeparator = true };
            AdditionalSupplies = new FieldView(OrderTherapyOverviewAdditionalSupplies, withLink: false);

            PrescriberHeader = new Header(OrderTherapyOverviewPrescriberHeader, translate: true, LabelTypeStyle.Body1, LabelTypeViewStyle.DarkGray);
            PrescriberName = new FieldView(OrderTherapyOverviewPrescriberName, withLink: false) { HiddenTopSeparator = true };
            PrescriberNPI = new FieldView(OrderTherapyOverviewPrescriberNPI, withLink: false);
            PrescriptionMethod = new FieldView(OrderTherapyOverviewPrescriptionMethod, withLink: false);
            // Like CSREmail, its link target is filled in Populate and taps go to OnLink, which
            // compares the sender against this field.
            PrescriberEmail = new FieldView(OrderTherapyOverviewPrescriberEmail, withLink: true) { SetTextColor = ThemeColor, linkType = FieldView.LinkType.Email };

            // Its visibility is controlled in Populate together with the rental order section.
            FaxInfo = new Header(OrderTherapyOverviewFaxInfo, translate: true, LabelTypeStyle.Font4, LabelTypeViewStyle.Orange);

            HomeAgencyHeader = new Header(OrderTherapyOverviewHomeHealthAgencyHeader, translate: true, LabelTypeStyle.Body1, LabelTypeViewStyle.DarkGray);
            HomeAgencyFacilityName = new FieldView(OrderTherapyOverviewHomeHealthAgencyFacilityName, withLink: false);
            HomeAgencyFacilityPhoneNumber = new FieldView(OrderTherapyOverviewHomeHealthAgencyFacilityPhoneNumber, withLink: false);
            HomeAgencyFacilityAddress1 = new FieldView(OrderTherapyOverviewHomeHealthAgencyFacilityAddress1, withLink: false);
            HomeAgencyFacilityAddress2 = new FieldView(OrderTherapyOverviewHomeHealthAgencyFacilityAddress2, withLink: false);
            // Shows city, state and zip combined into one line, under the city caption key.
            HomeAgencyFacilityCityStateZip = new FieldView(OrderTherapyOverviewHomeHealthAgencyFacilityCity, withLink: false);

            DeliveryHeader = new Header(OrderTherapyOverviewDeliveryAddressHeader, translate: true, LabelTypeStyle.Body1, LabelTypeViewStyle.DarkGray);
            DeliverySiteType = new FieldView(OrderTherapyOverviewDeliverySiteType, withLink: false) { HiddenTopSeparator = true };
            DeliveryFacilityName = new FieldView(OrderTherapyOverviewDeliveryFacilityName, withLink: false);
            DeliveryAttentionToName = new FieldView(OrderTherapyOverviewDeliveryAttentionToName, withLink: false);
            RequestorPhoneNumber = new FieldView(OrderTherapyOverviewDeliveryRequestorPhoneNumber, withLink: false);
            DeliveryAddress1 = new FieldView(OrderTherapyOverviewDeliveryAddress1, withLink: false);
            DeliveryAddress2 = new FieldView(OrderTherapyOverviewDeliveryAddress2, withLink: false);
            DeliveryCity = new FieldView(OrderTherapyOverviewDeliveryCity, withLink: false);

            DeliveryNotesHeader = new Header(OrderTherapyOverviewDeliveryNotesHeader, translate: true, LabelTypeStyle.Body1, LabelTypeViewStyle.DarkGray);
            // Shares its caption key with the header, but the caption is hidden so only the notes
            // text shows.
            DeliveryNotes = new FieldView(OrderTherapyOverviewDeliveryNotesHeader, withLink: false) { HiddenTopSeparator = true, HiddenCaption = true };
            DeliveryNotesHeader.BindingContext = DeliveryNotes;
            // The binding uses DeliveryNotes as its source, so the header copies
            // DeliveryNotes.IsVisible one way. Any change to the field's visibility also hides or
            // shows the header.
            DeliveryNotesHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding(VisualElement.IsVisibleProperty.PropertyName, BindingMode.OneWay, null));

            // Layout has to come first, because Populate sets IsVisible on frames such as
            // TrackingFrame and CSRFrame that only exist after SetPhoneLayout.
            Setlayout();
            Populate();
        }

        /// <summary>
        /// Adds nothing beyond the base layout. None of the ContentFrame fields are created on this
        /// path.
        /// </summary>
        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }

        /// <summary>
        /// Wraps the field views in ContentFrames and stacks the sections in display order inside a
        /// scroll view. Populate needs the frames stored in fields here in order to hide sections.
        /// </summary>
        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();

            // These frames are kept in fields because Populate toggles them. Frames built inline
            // further down have no reference, so Populate toggles their fields one by one instead.
            ReadyCareFrame = new ContentFrame(new List<View> { ReadyCareSelected, SerialNumber });
            CSRFrame = new ContentFrame(new List<View> {CSRName, CSRPhone });
            TrackingFrame = new ContentFrame(new List<View> { DeliveryTrackingID });

            // The facility name and attention-to fields are both in this frame. Populate shows
            // only one of them, depending on ShippingAddressType.
            DeliveryFrame = new ContentFrame(new List<View>
            {   DeliverySiteType,
                DeliveryFacilityName,
                DeliveryAttentionToName,
                RequestorPhoneNumber,
                DeliveryAddress1,
                DeliveryAddress2,
                DeliveryCity
            });

            HomeAgencyFacilityFrame = new ContentFrame(new List<View>
            {   HomeAgencyFacilityName,
                HomeAgencyFacilityPhoneNumber,
                HomeAgencyFacilityAddress1,
                HomeAgencyFacilityAddress2,
                HomeAgencyFacilityCityStateZip
            });

            TransitionFrame = new ContentFrame(new List<View>
            {   TransitionReason,
                TransitionFromFacilityName,
                TransitionFromFacilityAddress1,
                TransitionFromFacilityAddress2,
                TransitionFromFacilityCity
            });

            // The notes frame follows DeliveryNotes.IsVisible through the binding, the same way
            // DeliveryNotesHeader does.
            DeliveryNotesFrame = new ContentFrame(new List<View> { DeliveryNotes });
            DeliveryNotesFrame.BindingContext = DeliveryNotes;
            DeliveryNotesFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(VisualElement.IsVisibleProperty.PropertyName, BindingMode.OneWay, null));

            // Both the prescriber frame and its header bind to PrescriberName.IsVisible, so the
            // whole prescriber section hides or shows with that one field.
            PrescriberFrame = new ContentFrame(new List<View> { PrescriberName, PrescriberNPI, PrescriptionMethod, PrescriberEmail });
            PrescriberFrame.BindingContext = PrescriberName;
            PrescriberFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(VisualElement.IsVisibleProperty.PropertyName, BindingMode.OneWay, null));
            PrescriberHeader.BindingContext = PrescriberName;
            PrescriberHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding(VisualElement.IsVisibleProperty.PropertyName, BindingMode.OneWay, null));

            // Zero spacing and padding, so the gaps between sections come only from the frames and
            // headers themselves.
            StackLayout parent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0
            };

            // The order of this list is the on-screen order of the sections. The top InfoHeader
            // gets its own frame filled with the theme colour.
            parent.Children.Add(new ContentVerticalStartLayout(new List<View> {new ContentFrame(new List<View> { Header }) { SetBackgroundColor = ThemeColor},

                                                                                RentalOrderHeader,
                                                                                new ContentFrame (new List<View>{ RentalOrderNumber, RentalOrderStatus, RentalOrderCrationDate}),
                                                                                
                                                                                //TrackingHeader
                                                                                TrackimgHeader,
                                                                                TrackingFrame,

                                                                                FaxInfo,

                                                                CSRHeader,
                                                                CSRFrame,

                                                                PatientHeader,

                                                                new ContentFrame(new List<View>(){
                                                                                 Patient,
                                                                                 PatientPhoneNumber,
                                                                                 PatientEmail,
                                                                                 PatientAddress1,
                                                                                 PatientAddress2,
                                                                                 PatientCity}),

                                                                InsuranceHeader,
                                                                new ContentFrame(new List<View>{
                                                                                InsuranceType,
                                                                                InsuranceProviderName}),

                                                                ReadyCareHeader,
                                                                ReadyCareFrame,

                                                                TransitionHeader,
                                                                TransitionFrame,

                                                                TherapyHeader,
                                                                new ContentFrame(new List<View>{
                                                                                DeliveryDate,
                                                                                NeedByTime,
                                                                                TherapyStartDate,
                                                                                TherapyDuration}),

                                                                DressingHeader,
                                                                new ContentFrame(new List<View>{
                                                                                PrimaryDressing,
                                                                                AdditionalSupplies}),

                                                                PrescriberHeader,
                                                                PrescriberFrame,

                                                                DeliveryHeader,
                                                                DeliveryFrame,

                                                                HomeAgencyHeader,
                                                                HomeAgencyFacilityFrame,

                                                                DeliveryNotesHeader,
                                                                DeliveryNotesFrame
            }));
            // An expanding empty view takes up leftover height, so short content stays pinned to
            // the top of the page.
            parent.Children.Add(new ContentView { VerticalOptions = LayoutOptions.FillAndExpand });

            // A fixed 25-unit spacer keeps the last section away from the bottom edge when the
            // page is scrolled to the end.
            parent.Children.Add(new ContentView { HeightRequest = 25 });

            // The scroll view is stored in the inherited scrollView field and becomes the page
            // content.
            scrollView = new CustomScrollView { Content = parent };
            Content = scrollView;
        }

        /// <summary>
        /// Fills every field from the matching session order, then sets section visibility. Later
        /// visibility steps override earlier ones, so the order of the blocks below matters.
        /// </summary>
        async public void Populate()
        {
            // FirstOrDefault returns null when no order matches, and every line below dereferences
            // order. The page therefore needs OrderId to be present in SessionState.Orders.
            var order = App.SessionState.Orders.FirstOrDefault(o => o.OrderID == OrderId.ToString());

            RentalOrderNumber.Value = order.CustomerRentalOrderNo;
            RentalOrderStatus.Value = order.RentalOrderStatusName;
            // The date format itself comes from the translated DisplayDateFormat resource, so it
            // can differ by language.
            RentalOrderCrationDate.Value = order.CreatedOn.ToString(Internationalization.Translate("DisplayDateFormat"));
            
            // Stays empty if anything in the try block throws, and an empty list hides the
            // tracking section below.
            List<PickerOption> items = new List<PickerOption>();
            try
            {
                // Both strings are split on commas without trimming. For example, "A,B" gives two
                // options, while "A, B" gives "A" and " B". If either string is null, Split throws
                // before any option is added.
                string[] trackingID = order.DeliveryTrackingID.Split(',');
                string[] trackingLinks = order.DeliveryTrackingLink.Split(',');
                for (int i = 0; i < trackingID.Length; i++)
                {
                    // Each option stores the raw ID as its value and shows the translated prefix
                    // followed by the ID.
                    items.Add(new PickerOption() { Value = trackingID[i], Description = Internationalization.Translate(WWWUPSTracking) + trackingID[i] });
                }

                DeliveryTrackingID.SetOptions(items, true);
            }
            catch
            {
                //ignore DeliveryTrackingID has issue
            }

            // With no tracking options, the tracking header and frame are hidden. The rental order
            // check below can still hide them even when options exist.
            if (items.Count > 0)
            {
                TrackimgHeader.IsVisible = true;
                TrackingFrame.IsVisible = true;
            }
            else
            {
                TrackimgHeader.IsVisible = false;
                TrackingFrame.IsVisible = false;
            }

            // An empty rental order number hides the rental fields, the fax note and the whole
            // tracking section, overriding the result of the step above. The inline frame holding
            // the three rental fields has no reference, so each field is hidden individually.
            if (string.IsNullOrEmpty(order.CustomerRentalOrderNo))
            {
                RentalOrderHeader.IsVisible = false;
                RentalOrderNumber.IsVisible = false;
                RentalOrderStatus.IsVisible = false;
                RentalOrderCrationDate.IsVisible = false;
                FaxInfo.IsVisible = false;
                TrackimgHeader.IsVisible = false;
                TrackingFrame.IsVisible = false;
                DeliveryTrackingID.IsVisible = false;
            }
            else
            {
                // Only the header and fax note are switched on here. The rental fields and
                // tracking views keep whatever visibility they already have.
                RentalOrderHeader.IsVisible = true;
                FaxInfo.IsVisible = true;
            }

            CSRName.Value = order.CSRName;
            CSRPhone.Value = order.CSRPhone;
            CSREmail.Value = order.CSREmail;
            // The link holds the raw address, and OnLink builds the mailto URI from it.
            CSREmail.link = order.CSREmail;

            // The CSR header and frame depend only on the name. A missing phone number alone does
            // not hide the section.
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

            // This is not trimmed, unlike the prescriber name, so a null first or last name leaves
            // a leading or trailing space.
            Patient.Value = $"{order.CustomerFirstName} {order.CustomerLastName}";
            PatientPhoneNumber.Value = order.CustomerPhoneNo;
            PatientEmail.Value = order.CustomerEmail;
            PatientAddress1.Value = order.CustomerAddressLine1;
            PatientAddress2.Value = order.CustomerAddressLine2;
            // Builds "city, state zip". For example, city "A", state "B" and postal code "C" give
            // "A, B C". If all three are null, the result is a comma followed by two spaces rather
            // than an empty string.
            PatientCity.Value = order.CustomerCity + ", " + order.CustomerStateCode + " " + order.CustomerPostalCode;

            InsuranceType.Value = order.InsuranceProviderTypeName;
            InsuranceProviderName.Value = order.InsuranceProviderName;

            // A fixed translated text, not an order value. It is seen only when the ready care
            // section is shown.
            ReadyCareSelected.Value = Internationalization.Translate(OrderTherapyOverviewReadyCareSelected);
            SerialNumber.Value = order.SerialNumber;

            TransitionReason.Value = order.TransitionReasonName;
            TransitionFromFacilityName.Value = order.TransitionFromFacilityName;
            TransitionFromFacilityAddress1.Value = order.TransitionFromFacilityAddress1;
            TransitionFromFacilityAddress2.Value = order.TransitionFromFacilityAddress2;
            TransitionFromFacilityCity.Value = order.TransitionFromFacilityCity + ", " + order.TransitionFromFacilityStateCode + " " + order.TransitionFromFacilityPostalCode;

            // A null due date shows as "--" instead of a formatted date. The therapy start date
            // below is handled the same way.
            DeliveryDate.Value = order.DeliveryDueDate == null ? "--" : order.DeliveryDueDate.Value.ToString(Internationalization.Translate("DisplayDateFormat"));
            NeedByTime.Value = order.NeedByTime.ToString();
            TherapyStartDate.Value = order.TherapyDueDate == null ? "--" : order.TherapyDueDate.Value.ToString(Internationalization.Translate("DisplayDateFormat"));
            TherapyDuration.Value = order.TherapyDurationName;

            PrimaryDressing.Value = order.MainDressingName;
            AdditionalSupplies.Value = order.AdditionalDressingName;

            // Trim turns the interpolated " " into "" when both prescriber names are null or
            // empty, instead of a lone space.
            PrescriberName.Value = $"{order.PrescriberFirstName} {order.PrescriberLastName}".Trim();
            PrescriberNPI.Value = order.PrescriberNPI;
            PrescriptionMethod.Value = order.PrescriptionMethodName;
            PrescriberEmail.Value = order.PrescriberEmailAddress;
            PrescriberEmail.link = order.PrescriberEmailAddress;

            HomeAgencyFacilityName.Value = order.HCPDressingFacilityName;
            HomeAgencyFacilityPhoneNumber.Value = order.HCPDressingPhoneNo;
            HomeAgencyFacilityAddress1.Value = order.HCPDressingStreetAddress1;
            HomeAgencyFacilityAddress2.Value = order.HCPDressingStreetAddress2;
            HomeAgencyFacilityCityStateZip.Value = order.HCPDressingCity + ", " + order.HCPDressingState + " " + order.HCPDressingZipCode;

            // Both the facility name and the attention-to field get ShippingShipToName, so the
            // same text appears under whichever caption the check below leaves visible.
            DeliverySiteType.Value = order.ShippingAddressTypeName;
            DeliveryFacilityName.Value = order.ShippingShipToName;
            DeliveryAttentionToName.Value = order.ShippingShipToName;
            // Address type "1" shows the text under the attention-to caption. Every other type
            // shows it under the facility name caption.
            if (order.ShippingAddressType == "1")
            {
                DeliveryAttentionToName.IsVisible = true;
                DeliveryFacilityName.IsVisible = false;
            }
            else
            {
                DeliveryAttentionToName.IsVisible = false;
                DeliveryFacilityName.IsVisible = true;
            }

            // The requestor number comes from the order's HCP phone, not from a shipping field.
            RequestorPhoneNumber.Value = order.HCPPhoneNo;
            DeliveryAddress1.Value = order.ShippingAddressLine1;
            DeliveryAddress2.Value = order.ShippingAddressLine2;
            DeliveryCity.Value = order.ShippingCity + ", " + order.ShippingStateCode + " " + order.ShippingPostalCode;
            
            // Type "7" swaps the delivery address section for the ready care section and also
            // hides the delivery date in the therapy frame. Because the delivery frame is hidden,
            // the type "1" check above has no visible effect here.
            if(order.ShippingAddressType == "7") // Ready Care
            {
                ReadyCareHeader.IsVisible = true;
                ReadyCareFrame.IsVisible = true;

                DeliveryHeader.IsVisible = false;
                DeliveryFrame.IsVisible = false;
                DeliveryDate.IsVisible = false;
            }
            else
            {
                ReadyCareHeader.IsVisible = false;
                ReadyCareFrame.IsVisible = false;

                DeliveryHeader.IsVisible = true;
                DeliveryFrame.IsVisible = true;
                DeliveryDate.IsVisible = true;
            }

            // The transition flag is compared as the string "1". Any other value, including null,
            // hides the section.
            TransitionHeader.IsVisible = order.IsTransition == "1";
            TransitionFrame.IsVisible = order.IsTransition == "1";

            // Only the value is set here. The notes header and frame follow
            // DeliveryNotes.IsVisible through the bindings made earlier.
            DeliveryNotes.Value = order.OrderNotes;
        }

        /// <summary>
        /// Expects the sender to be the tapped FieldView and opens its link in an in-app web viewer
        /// with the theme colour. A sender of another type throws InvalidCastException, which the
        /// empty catch absorbs.
        /// </summary>
        public void OnTrackingLink(object sender, EventArgs e)
        {
            try
            {
                // PushAsync is not awaited, so the catch only sees exceptions thrown before the
                // navigation task is returned.
                base.Navigation.PushAsync(new WebViewerPage(new WebPageItem(Internationalization.Translate(OrderTherapyOverviewDeliveryTrackingLinkTitle), ((FieldView)sender).link, ThemeColor)));
            }
            catch { }
        }

        /// <summary>
        /// Opens the device mail handler with a prefilled subject and a body that ends with the
        /// rental order number. The sender decides whether the CSR or the prescriber address is
        /// used.
        /// </summary>
        public void OnLink(object sender, EventArgs e)
        {
            try
            {
                // This is a reference comparison. A tap matches at most one of the two email
                // fields, so at most one mail window opens.
                if ((FieldView)sender == CSREmail)
                {
                    string openMessage = Internationalization.Translate(OrderTherapyOverviewRentalCSREmailBody) + " " + RentalOrderNumber.Value;
                    // Only spaces are replaced with %20; other characters pass through unencoded.
                    // For example, subject "Order help" becomes "Order%20help". An invalid result
                    // makes new Uri throw, and the catch swallows it.
                    Device.OpenUri(new Uri("mailto:" + CSREmail.link + "?subject=" + Internationalization.Translate(OrderTherapyOverviewRentalCSREmailSubject).Replace(" ", "%20") + "&body=" + openMessage.Replace(" ", "%20")));
                }

                // Same message as the CSR branch; only the recipient address differs.
                if ((FieldView)sender == PrescriberEmail)
                {
                    string openMessage = Internationalization.Translate(OrderTherapyOverviewRentalCSREmailBody) + " " + RentalOrderNumber.Value;
                    Device.OpenUri(new Uri("mailto:" + PrescriberEmail.link + "?subject=" + Internationalization.Translate(OrderTherapyOverviewRentalCSREmailSubject).Replace(" ", "%20") + "&body=" + openMessage.Replace(" ", "%20")));
                }
            }
            catch { }
        }

        /// <summary>
        /// Reapplies the bar and theme colours to the detail NavigationPage each time the page
        /// appears, unless the session has timed out.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The cast throws if App.MasterPage.Detail is not a NavigationPage.
            if (AppSettings.TimedOut == false)
                SetColorTheme((NavigationPage)App.MasterPage.Detail,
                                IonColors.BarColor,
                                ThemeColor);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (AppSettings.TimedOut == true) { return; }
        }
        #region Event registration
        /// <summary>
        /// Each block mirrors one in RegisterEvents. A handler added there without a removal here
        /// stays attached, and registering twice makes a single tap call the handler twice.
        /// </summary>
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();

            // Each control detaches its own internal handlers first, and then the page removes its
            // own handler.
            if (DeliveryTrackingID != null)
            {
                DeliveryTrackingID.UnRegisterEvents();
                // Removes one subscription of OnTrackingLink; with no subscription present, -=
                // does nothing.
                DeliveryTrackingID.OnFieldLinkClicked -= OnTrackingLink;
            }

            if (CSRPhone != null)
            {
                CSRPhone.UnRegisterEvents();
            }

            if (PatientPhoneNumber != null)
            {
                PatientPhoneNumber.UnRegisterEvents();
            }

            if (RequestorPhoneNumber != null)
            {
                RequestorPhoneNumber.UnRegisterEvents();
            }

            if (CSREmail != null)
            {
                CSREmail.UnRegisterEvents();
                CSREmail.OnLinkClicked -= OnLink;
            }

            if (PrescriberEmail != null)
            {
                PrescriberEmail.UnRegisterEvents();
                PrescriberEmail.OnLinkClicked -= OnLink;
            }
        }

        /// <summary>
        /// Hooks up the link controls. The phone fields only get their own RegisterEvents, with no
        /// page handler, while the tracking group and the two email fields are also routed to
        /// OnTrackingLink and OnLink.
        /// </summary>
        public override void RegisterEvents()
        {
            base.RegisterEvents();

            // The group raises OnFieldLinkClicked for the tapped option, and OnTrackingLink reads
            // the link from that sender.
            if (DeliveryTrackingID != null)
            {
                DeliveryTrackingID.RegisterEvents();
                DeliveryTrackingID.OnFieldLinkClicked += OnTrackingLink;
            }

            // The phone fields handle their own taps internally, so the page adds no handler for
            // them.
            if (CSRPhone != null)
            {
                CSRPhone.RegisterEvents();
            }

            if (PatientPhoneNumber != null)
            {
                PatientPhoneNumber.RegisterEvents();
            }

            if (RequestorPhoneNumber != null)
            {
                RequestorPhoneNumber.RegisterEvents();
            }

            // Both email fields share OnLink, which tells them apart by comparing the sender
            // reference.
            if (CSREmail != null)
            {
                CSREmail.RegisterEvents();
                CSREmail.OnLinkClicked += OnLink;
            }

            if (PrescriberEmail != null)
            {
                PrescriberEmail.RegisterEvents();
                PrescriberEmail.OnLinkClicked += OnLink;
            }
        }
        #endregion
    }
}
