/*
 * Shows one rental order's status as read-only sections: rental order and patient, delivery
 * tracking, CSR, sales rep, requestor, therapy, product quantities, home care agency and delivery
 * address. Most values come from the order-status record in the constructor's response. A fuller
 * Order object, either passed in or fetched by the record's order number, supplies only the
 * attention-to name, the therapy start date and a fallback for the home care agency. The
 * constructor creates every view, lays the page out, then reaches Populate, which fills the fields
 * and shows or hides each section. Link taps on tracking numbers and the CSR email are wired in
 * RegisterEvents and removed in UnRegisterEvents.
 */
using FreshMvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Utilities.AppSettings;
using beldeLin.Languages;
using beldeLin.Styles;
using belroRel.WebServices;

namespace belroRel
{
    public class OrderStatusOverviewPage : iOnHEALINGBasePage
    {
        #region Title

        /// <summary>
        /// Each constant's value is the same as its own name. The value is used as a key, either
        /// passed to Internationalization.Translate or handed to a Header or FieldView constructor.
        /// </summary>
        private const string OrderTherapyOverviewTitle = "OrderTherapyOverviewTitle";

        #endregion Title

        #region Buttons

        private const string OrderTherapyOverviewBackTitle = "OrderTherapyOverviewBackTitle";


        #endregion Buttons

        #region Content

        #region Header

        private const string OrderTherapyOverviewHeader = "OrderTherapyOverviewHeader";

        #endregion Header

        #region patient
        private const string OrderTherapyOverviewPatientHeader = "OrderTherapyOverviewPatientHeader";
        private const string OrderTherapyOverviewPatient = "OrderTherapyOverviewPatient";
        private const string OrderTherapyOverviewPatientEmail = "OrderTherapyOverviewPatientEmail";
        private const string OrderTherapyOverviewPatientPhoneNumber = "OrderTherapyOverviewPatientPhoneNumber";
        #endregion patient

        #region Transition

        private const string OrderTherapyOverviewTransitionHeader = "OrderTherapyOverviewTransitionHeader";
        private const string OrderTherapyOverviewIsTransition = "OrderTherapyOverviewIsTransition";
        private const string OrderTherapyOverviewTransitionReason = "OrderTherapyOverviewTransitionReason";
        private const string OrderTherapyOverviewTransitionFromFacilityName = "OrderTherapyOverviewTransitionFromFacilityName";
        private const string OrderTherapyOverviewTransitionFromFacilityAddress1 = "OrderTherapyOverviewTransitionFromFacilityAddress1";
        private const string OrderTherapyOverviewTransitionFromFacilityAddress2 = "OrderTherapyOverviewTransitionFromFacilityAddress2";
        private const string OrderTherapyOverviewTransitionFromFacilityCity = "OrderTherapyOverviewTransitionFromFacilityCity";

        #endregion Transition
        #region insurance
        private const string OrderTherapyOverviewInsuranceType = "OrderTherapyOverviewInsuranceType";
        #endregion insurance

        #region Rental Order
        private const string OrderTherapyOverviewRentalOrderHeader = "OrderTherapyOverviewRentalOrderHeader";
        private const string OrderTherapyOverviewRentalOrderNumber = "OrderTherapyOverviewRentalOrderNumber";
        private const string OrderTherapyOverviewRentalOrderStatus = "OrderTherapyOverviewRentalOrderStatus";
        private const string OrderTherapyOverviewRentalOrderCreationDate = "OrderTherapyOverviewRentalOrderCreationDate";
        private const string OrderTherapyOverviewRentalOrderOrderType = "OrderTherapyOverviewRentalOrderOrderType";
        #endregion Rental Order

        #region Delivery Tracking
        private const string OrderTherapyOverviewDeliveryTrackingID = "OrderTherapyOverviewDeliveryTrackingID";
        /// <summary>
        /// Translated key for the title of the web viewer page that OnTrackingLink opens.
        /// </summary>
        private const string OrderTherapyOverviewDeliveryTrackingLinkTitle = "OrderTherapyOverviewDeliveryTrackingLinkTitle";
        #endregion Tracking
        #region CSR Information

        private const string OrderTherapyOverviewRentalCSRHeader = "OrderTherapyOverviewRentalCSRHeader";
        private const string OrderTherapyOverviewRentalCSRName = "OrderTherapyOverviewRentalCSRName";
        private const string OrderTherapyOverviewRentalCSRPhone = "OrderTherapyOverviewRentalCSRPhone";
        private const string OrderTherapyOverviewRentalCSREmail = "OrderTherapyOverviewRentalCSREmail";
        private const string OrderTherapyOverviewRentalCSREmailSubject = "OrderTherapyOverviewRentalCSREmailSubject";
        private const string OrderTherapyOverviewRentalCSREmailBody = "OrderTherapyOverviewRentalCSREmailBody";
        private const string OrderTherapyOverviewRentalCSREmailSalutation = "OrderTherapyOverviewRentalCSREmailSalutation";

        #endregion CSR Information


        #region Insurance
        private const string OrderTherapyOverviewInsuranceHeader = "OrderTherapyOverviewInsuranceHeader";
        private const string OrderTherapyOverviewInsuranceProviderName = "OrderTherapyOverviewInsuranceProviderName";
        #endregion Insurance

        #region Ready Case
        private const string OrderTherapyOverviewReadyCareHeader = "OrderTherapyOverviewReadyCareHeader";
        private const string OrderTherapyOverviewReadyCareSelected = "OrderTherapyOverviewReadyCareSelected";

        #endregion Ready Case

        #region Patient Address
        private const string OrderTherapyOverviewPatientAddressHeader = "OrderTherapyOverviewPatientAddressHeader";
        private const string OrderTherapyOverviewPatientAddress1 = "OrderTherapyOverviewPatientAddress1";
        private const string OrderTherapyOverviewPatientAddress2 = "OrderTherapyOverviewPatientAddress2";
        private const string OrderTherapyOverviewPatientCity = "OrderTherapyOverviewPatientCity";
        #endregion Patient Address

        #region Therapy

        private const string OrderTherapyOverviewTherapyHeader = "OrderTherapyOverviewTherapyHeader";
        private const string OrderTherapyOverviewNeedByTime = "OrderTherapyOverviewNeedByTime";
        private const string OrderTherapyOverviewStartDate = "OrderTherapyOverviewStartDate";
        private const string OrderTherapyOverviewDuration = "OrderTherapyOverviewDuration";

        #endregion Therapy

        #region Dressing

        private const string OrderTherapyOverviewDressingHeader = "OrderTherapyOverviewDressingHeader";
        private const string OrderTherapyOverviewPrimaryDressing = "OrderTherapyOverviewPrimaryDressing";
        private const string OrderTherapyOverviewAdditionalSupplies = "OrderTherapyOverviewAdditionalSupplies";

        #endregion Dressing

        #region Prescriber
        private const string OrderTherapyOverviewPrescriberHeader = "OrderTherapyOverviewPrescriberHeader";
        private const string OrderTherapyOverviewPrescriberName = "OrderTherapyOverviewPrescriberName";
        private const string OrderTherapyOverviewPrescriberNPI = "OrderTherapyOverviewPrescriberNPI";
        private const string OrderTherapyOverviewPrescriptionMethod = "OrderTherapyOverviewPrescriptionMethod";
        private const string OrderTherapyOverviewPrescriberEmail = "OrderTherapyOverviewPrescriberEmail";

        #endregion Prescriber
        #region faxInfo
        /// <summary>
        /// Key for the caption-styled faxInfo header. Populate shows and hides that header together
        /// with the rental order section.
        /// </summary>
        private const string OrderTherapyOverviewFaxInfo = "OrderTherapyOverviewFaxInfo";

        /// <summary>
        /// Translated text put in front of each tracking number to build that number's picker
        /// description in Populate.
        /// </summary>
        private const string WWWUPSTracking = "WWWUPSTracking";
        private const string WWWUPSTestTracking = "WWWUPSTestTracking";
        #endregion FaxInfo


        #region Home Health Agency Facility

        private const string OrderTherapyOverviewHomeHealthAgencyHeader = "OrderTherapyOverviewHomeHealthAgencyHeader";
        private const string OrderTherapyOverviewDidKnowAdmisteringDressing = "OrderTherapyOverviewDidKnowAdmisteringDressing";
        private const string OrderTherapyOverviewHomeHealthAgencyFacilityName = "OrderTherapyOverviewHomeHealthAgencyFacilityName";
        private const string OrderTherapyOverviewHomeHealthAgencyFacilityPhoneNumber = "OrderTherapyOverviewHomeHealthAgencyFacilityPhoneNumber";
        private const string OrderTherapyOverviewHomeHealthAgencyFacilityAddress1 = "OrderTherapyOverviewHomeHealthAgencyFacilityAddress1";
        private const string OrderTherapyOverviewHomeHealthAgencyFacilityAddress2 = "OrderTherapyOverviewHomeHealthAgencyFacilityAddress2";
        private const string OrderTherapyOverviewHomeHealthAgencyFacilityCity = "OrderTherapyOverviewHomeHealthAgencyFacilityCity";

        #endregion Home Health Agency Facility

        #region Signature Section

        #region Delivery Notes
        private const string OrderTherapyOverviewDeliveryNotesHeader = "OrderTherapyOverviewDeliveryNotesHeader";
        #endregion Delivery Notes

        #region Delivery Address Information
        private const string OrderTherapyOverviewDeliveryAddressHeader = "OrderTherapyOverviewDeliveryAddressHeader";
        private const string OrderTherapyOverviewDeliverySiteType = "OrderTherapyOverviewDeliverySiteType";
        private const string OrderTherapyOverviewDeliveryFacilityName = "OrderTherapyOverviewDeliveryFacilityName";
        private const string OrderTherapyOverviewDeliveryAttentionToName = "OrderTherapyOverviewDeliveryAttentionToName";
        private const string OrderTherapyOverviewDeliveryRequestorPhoneNumber = "OrderTherapyOverviewDeliveryRequestorPhoneNumber";
        private const string OrderTherapyOverviewDeliveryAddress1 = "OrderTherapyOverviewDeliveryAddress1";
        private const string OrderTherapyOverviewDeliveryAddress2 = "OrderTherapyOverviewDeliveryAddress2";
        private const string OrderTherapyOverviewDeliveryCityStateZip = "OrderTherapyOverviewDeliveryCityStateZip";
        private const string OrderTherapyOverviewDeliveryCity = "OrderTherapyOverviewDeliveryCity";
        private const string OrderTherapyOverviewSerialNumber = "OrderTherapyOverviewSerialNumber";
        /// <summary>
        /// Key for the DeliveryDate field. The field sits in the therapy frame, but Populate hides
        /// it together with the delivery address section.
        /// </summary>
        private const string OrderTherapyOverviewDeliveryDate = "OrderTherapyOverviewDeliveryDate";
        #endregion

        #region Delivery Info
        private const string OrderTherapyOverviewDeliveryInfoHeader = "OrderTherapyOverviewDeliveryInfoHeader";
        private const string OrderTherapyOverviewDeliveryCourier = "OrderTherapyOverviewDeliveryCourier";
        private const string OrderTherapyOverviewDeliveryTrackingNumber = "OrderTherapyOverviewDeliveryTrackingNumber";

        #region Additional Info
        private const string OrderTherapyOverviewAdditionalInfoFaxInfo = "OrderTherapyOverviewAdditionalInfoFaxInfo";
        #endregion
        #endregion Delivery Info

        #region Sales Rep

        private const string OrderTherapyOverviewRentalSRHeader = "OrderTherapyOverviewRentalSRHeader";
        private const string OrderTherapyOverviewRentalSRName = "OrderTherapyOverviewRentalSRName";
        private const string OrderTherapyOverviewRentalSRPhoneNumber = "OrderTherapyOverviewRentalSRPhoneNumber";
        private const string OrderTherapyOverviewRentalSREmail = "OrderTherapyOverviewRentalSREmail";
        #endregion Sales Rep

        #region Order Requestor
        private const string OrderTherapyOverviewOrderRequestorHeader = "OrderTherapyOverviewOrderRequestorHeader";
        private const string OrderTherapyOverviewOrderRequestorName = "OrderTherapyOverviewOrderRequestorName";
        private const string OrderTherapyOverviewOrderRequestorPhoneNumber = "OrderTherapyOverviewOrderRequestorPhoneNumber";
        private const string OrderTherapyOverviewOrderRequestorFacilityname = "OrderTherapyOverviewOrderRequestorFacilityname";

        #endregion order Requestor

        #region PI Quantity
        private const string OrderTherapyOverviewPIHeader = "OrderTherapyOverviewPIHeader";
        private const string OrderTherapyOverviewPITherapyUnitQuantity = "OrderTherapyOverviewPITherapyUnitQuantity";
        private const string OrderTherapyOverviewPIDressingKitsQuantity = "OrderTherapyOverviewPIDressingKitsQuantity";
        private const string OrderTherapyOverviewPICanistersQuantity = "OrderTherapyOverviewPICanistersQuantity";
        #endregion PI Quantity

        #endregion Signature Section
        #endregion Content

        /// <summary>
        /// Intro banner. SetPhoneLayout wraps it in a frame with the page's ThemeColor as
        /// background and places it first.
        /// </summary>
        InfoHeader Header;

        /// <summary>
        /// Header and frame for the first section. Populate shows them only when the status record
        /// has an order number.
        /// </summary>
        Header RentalOrderHeader;
        ContentFrame RentalOrderFrame;

        FieldView RentalOrderNumber;
        FieldView RentalOrderStatus;
        FieldView RentalOrderCreationDate;
        FieldView RentalOrderOrderType;

        /// <summary>
        /// The patient rows are placed inside RentalOrderFrame, so hiding that frame hides them as
        /// well.
        /// </summary>
        FieldView Patient;
        FieldView PatientPhoneNumber;
        FieldView PatientEmailAddress;

        Header faxInfo;

        Header DeliveryInfoHeader;
        ContentFrame TrackingFrame;
        FieldView DeliveryCourier;
        /// <summary>
        /// Holds one option per tracking number that Populate finds. Its link taps reach
        /// OnTrackingLink through OnFieldLinkClicked.
        /// </summary>
        FieldViewGroup DeliveryTrackingID;

        Header CSRHeader;
        ContentFrame CSRFrame;

        FieldView CSRName;
        FieldView CSRPhone;
        FieldView CSREmail;

        Header SRHeader;
        ContentFrame SRFrame;
        FieldView SRName;
        FieldView SREmail;
        FieldView SRPhoneNumber;

        Header OrderRequestorHeader;
        ContentFrame OrderRequestorFrame;
        FieldView OrderRequestorName;
        FieldView OrderRequestorPhoneNumber;
        FieldView OrderRequestorFacilityname;

        Header InsuranceHeader;
        FieldView InsuranceType;
        FieldView InsuranceProviderName;

        Header TherapyHeader;
        /// <summary>
        /// DeliveryDate and NeedByTime both come from the record's NeededBy value: the date with
        /// the translated display format, and the time with "h:mm tt".
        /// </summary>
        FieldView DeliveryDate;
        FieldView NeedByTime;
        FieldView TherapyStartDate;
        FieldView TherapyDuration;

        Header PIHeader;
        /// <summary>
        /// Frame for the product quantity rows. Populate hides each row on its own, so the frame
        /// can be visible while only some rows show.
        /// </summary>
        ContentFrame PIFrame;
        FieldView PITherapyUnitQuantity;
        FieldView PIDressingKitsQuantity;
        FieldView PICanistersQuantity;
        FieldView AdditionalSupplies;

        Header HomeAgencyHeader;
        FieldView HomeAgencyFacilityName;
        FieldView HomeAgencyFacilityPhoneNumber;
        FieldView HomeAgencyFacilityAddress1;
        FieldView HomeAgencyFacilityAddress2;
        FieldView HomeAgencyFacilityCityStateZip;
        /// <summary>
        /// Populate shows this frame and its header with values from the status record, or with
        /// values from the order's HCPDressing fields when the record has no facility name.
        /// </summary>
        ContentFrame HomeAgencyFacilityFrame;

        Header DeliveryAddressHeader;
        /// <summary>
        /// Populate shows the delivery address frame only when the city/state/zip line, the order
        /// number and NeededBy are all non-empty.
        /// </summary>
        ContentFrame DeliveryFrame;
        FieldView DeliverySiteType;
        FieldView DeliveryFacilityName;
        FieldView DeliveryAttentionToName;
        FieldView DeliveryAddress1;
        FieldView DeliveryAddress2;
        FieldView DeliveryCity;

        /// <summary>
        /// The fuller order. It stays null when no vacOrder is passed and the fetch returns nothing
        /// or fails, so every read of it in Populate tolerates null.
        /// </summary>
        Order order;
        /// <summary>
        /// The order-status record taken from the constructor's response. Populate reads nearly
        /// every displayed value from it and expects it to be non-null.
        /// </summary>
        belroRel.Views.OrderSearch.Order MuleSoftOrder;
        /// <summary>
        /// Builds every view first, then lays out the page, then loads data. Views must exist
        /// before layout, and layout must exist before Populate, because Populate sets IsVisible on
        /// frames such as RentalOrderFrame that the layout creates.
        /// </summary>
        public OrderStatusOverviewPage(int orderId, belroRel.Views.OrderSearch.OrderStatusResponse orderResponse, Order vacOrder, Color ThemeColor)
        {
            // Assigned first because the layout reads this property for the banner background.
            // Inside the constructor, the bare name ThemeColor refers to the parameter.
            this.ThemeColor = ThemeColor;
            // Runs outside any try block, so a response without OrderStatus or Order throws here,
            // before any views are created.
            MuleSoftOrder = orderResponse.OrderStatus.Order;
            
            Title = Internationalization.Translate(OrderTherapyOverviewTitle);

            // Sets the back-button text that appears on pages pushed above this one.
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(OrderTherapyOverviewBackTitle));

            Header = new InfoHeader(OrderTherapyOverviewHeader, "InformationHelp.png");

            RentalOrderHeader = new Header(OrderTherapyOverviewRentalOrderHeader, true, LabelTypeStyle.Header2, LabelTypeViewStyle.Header);
            // RentalOrderNumber, CSRName, SRName and DeliverySiteType each open a frame in
            // SetPhoneLayout, and each hides its top separator.
            RentalOrderNumber = new FieldView(OrderTherapyOverviewRentalOrderNumber) { HiddenTopSeparator = true };
            RentalOrderStatus = new FieldView(OrderTherapyOverviewRentalOrderStatus);
            RentalOrderCreationDate = new FieldView(OrderTherapyOverviewRentalOrderCreationDate);
            RentalOrderOrderType = new FieldView(OrderTherapyOverviewRentalOrderOrderType);

            Patient = new FieldView(OrderTherapyOverviewPatient);
            PatientPhoneNumber = new FieldView(OrderTherapyOverviewPatientPhoneNumber);
            PatientEmailAddress = new FieldView(OrderTherapyOverviewPatientEmail);
            // A caption-styled header with no fields under it. Populate only toggles its
            // visibility together with the rental order section.
            faxInfo = new Header(OrderTherapyOverviewFaxInfo, true, LabelTypeStyle.Caption1, LabelTypeViewStyle.CaptionDescription);

            DeliveryInfoHeader = new Header(OrderTherapyOverviewDeliveryInfoHeader, true, LabelTypeStyle.Header2, LabelTypeViewStyle.Header);
            DeliveryCourier = new FieldView(OrderTherapyOverviewDeliveryCourier);
            // Tracking entries are drawn in the theme color as URL-type links, and get their
            // options only when Populate calls SetOptions.
            DeliveryTrackingID = new FieldViewGroup() { SetTextColor = ThemeColor, linkType = FieldView.LinkType.URL };

            CSRHeader = new Header(OrderTherapyOverviewRentalCSRHeader, true, LabelTypeStyle.Header2, LabelTypeViewStyle.Header);
            CSRName = new FieldView(OrderTherapyOverviewRentalCSRName) { HiddenTopSeparator = true };
            // The CSR phone is formatted as a phone number for AppSettings' country and language,
            // with extension support. Its dial pause starts from a translated default that the
            // lookup below may replace.
            CSRPhone = new FieldView(OrderTherapyOverviewRentalCSRPhone, true) { formatType = FieldView.FormatType.Phone, InLocalization = new Localization() { Country = AppSettings.Country, Language = AppSettings.Language }, WithExtension = true, DialPause = Internationalization.Translate("LOOKUP_SOLVALIA800_DIAL_PAUSE") };
            try
            {
                // First throws when no lookup type matches "SOLVALIA800_DIAL_PAUSE" (compared
                // upper-cased). The catch then keeps the translated default set above.
                CSRPhone.DialPause = App.SessionState.Lookups.Lookup.First((item) => { return (item.LookupType.ToUpper() == "SOLVALIA800_DIAL_PAUSE"); }).LookupValue;
            }
            catch (Exception ex)
            {
                var helper = ex.Message + "\n" + ex.StackTrace;
            }
            CSREmail = new FieldView(OrderTherapyOverviewRentalCSREmail, true) { linkType = FieldView.LinkType.Email };

            SRHeader = new Header(OrderTherapyOverviewRentalSRHeader, true, LabelTypeStyle.Header2, LabelTypeViewStyle.Header);
            SRName = new FieldView(OrderTherapyOverviewRentalSRName) { HiddenTopSeparator = true };
            SRPhoneNumber = new FieldView(OrderTherapyOverviewRentalSRPhoneNumber);
            // The same session lookup as for CSRPhone. No translated default is set first here, so
            // if no lookup matches, DialPause keeps the value FieldView gives it.
            try
            {
                SRPhoneNumber.DialPause = App.SessionState.Lookups.Lookup.First((item) => { return (item.LookupType.ToUpper() == "SOLVALIA800_DIAL_PAUSE"); }).LookupValue;
            }
            catch (Exception ex)
            {
                var helper = ex.Message + "\n" + ex.StackTrace;
            }
            // Unlike CSREmail, this field is created without the Email link type and without the
            // true flag, and RegisterEvents gives it no link handler.
            SREmail = new FieldView(OrderTherapyOverviewRentalSREmail);

            OrderRequestorHeader = new Header(OrderTherapyOverviewOrderRequestorHeader, true, LabelTypeStyle.Header2, LabelTypeViewStyle.Header);
            OrderRequestorName = new FieldView(OrderTherapyOverviewOrderRequestorName);
            OrderRequestorPhoneNumber = new FieldView(OrderTherapyOverviewOrderRequestorPhoneNumber);
            OrderRequestorFacilityname = new FieldView(OrderTherapyOverviewOrderRequestorFacilityname);

            InsuranceHeader = new Header(OrderTherapyOverviewInsuranceHeader, true, LabelTypeStyle.Header2, LabelTypeViewStyle.Header);
            InsuranceType = new FieldView(OrderTherapyOverviewInsuranceType) { HiddenTopSeparator = true };
            InsuranceProviderName = new FieldView(OrderTherapyOverviewInsuranceProviderName);

            // The therapy rows get no frame field of their own. SetPhoneLayout wraps them in an
            // inline frame, so Populate can toggle only the rows.
            TherapyHeader = new Header(OrderTherapyOverviewTherapyHeader, true, LabelTypeStyle.Header2, LabelTypeViewStyle.Header);
            DeliveryDate = new FieldView(OrderTherapyOverviewDeliveryDate);
            NeedByTime = new FieldView(OrderTherapyOverviewNeedByTime);
            TherapyStartDate = new FieldView(OrderTherapyOverviewStartDate);
            TherapyDuration = new FieldView(OrderTherapyOverviewDuration);

            // The PI rows are filled from the record's RentalProduct and Accessories strings; see
            // the parsing in Populate.
            PIHeader = new Header(OrderTherapyOverviewPIHeader, true, LabelTypeStyle.Header2, LabelTypeViewStyle.Header);
            PITherapyUnitQuantity = new FieldView(OrderTherapyOverviewPITherapyUnitQuantity);
            PIDressingKitsQuantity = new FieldView(OrderTherapyOverviewPIDressingKitsQuantity);
            PICanistersQuantity = new FieldView(OrderTherapyOverviewPICanistersQuantity);
            AdditionalSupplies = new FieldView(OrderTherapyOverviewAdditionalSupplies);

            HomeAgencyHeader = new Header(OrderTherapyOverviewHomeHealthAgencyHeader, true, LabelTypeStyle.Header2, LabelTypeViewStyle.Header);
            HomeAgencyFacilityName = new FieldView(OrderTherapyOverviewHomeHealthAgencyFacilityName);
            HomeAgencyFacilityPhoneNumber = new FieldView(OrderTherapyOverviewHomeHealthAgencyFacilityPhoneNumber);
            HomeAgencyFacilityAddress1 = new FieldView(OrderTherapyOverviewHomeHealthAgencyFacilityAddress1);
            HomeAgencyFacilityAddress2 = new FieldView(OrderTherapyOverviewHomeHealthAgencyFacilityAddress2);
            HomeAgencyFacilityCityStateZip = new FieldView(OrderTherapyOverviewHomeHealthAgencyFacilityCity);

            // Delivery address rows. Populate switches between DeliveryFacilityName and
            // DeliveryAttentionToName depending on the order's shipping address type.
            DeliveryAddressHeader = new Header(OrderTherapyOverviewDeliveryAddressHeader, true, LabelTypeStyle.Header2, LabelTypeViewStyle.Header);
            DeliverySiteType = new FieldView(OrderTherapyOverviewDeliverySiteType) { HiddenTopSeparator = true };
            DeliveryFacilityName = new FieldView(OrderTherapyOverviewDeliveryFacilityName);
            DeliveryAttentionToName = new FieldView(OrderTherapyOverviewDeliveryAttentionToName);
            DeliveryAddress1 = new FieldView(OrderTherapyOverviewDeliveryAddress1);
            DeliveryAddress2 = new FieldView(OrderTherapyOverviewDeliveryAddress2);
            DeliveryCity = new FieldView(OrderTherapyOverviewDeliveryCity);
            // A layout failure is caught here, and construction goes on to load data.
            try
            {
               
                    Setlayout();
               
            }
            catch (Exception ex)
            {
                var helper = ex.Message + "\n" + ex.StackTrace;
            }
            try
            {
                // Without a passed-in order, the full order is fetched asynchronously.
                // getOrderDetailsByRon is async void, so the constructor returns before the fetch
                // finishes, and Populate runs later from that method.
                if (vacOrder == null)
                {
                    getOrderDetailsByRon(orderResponse);
                }
                else
                {
                    // With a passed-in order there is no fetch, and Populate runs straight away
                    // with both sources available.
                    order = vacOrder;
                    Populate();
                }

            }
            catch (Exception ex)
            {
                var helper = ex.Message + "\n" + ex.StackTrace;
                // If the step above throws, Populate is still attempted, so the status-record
                // fields can show even when order is null.
                Populate();
            }
        }
        /// <summary>
        /// Fetches the full order by the status record's order number while a wait indicator shows.
        /// Every outcome, whether a failed call, null orders or an empty list, ends by dismissing
        /// the indicator and calling Populate exactly once. Only a non-empty result sets order.
        /// </summary>
        async void  getOrderDetailsByRon(belroRel.Views.OrderSearch.OrderStatusResponse orderResponse)
        {
            // Assigns the same record the constructor already stored, so this method also works on
            // its own given a response.
            MuleSoftOrder = orderResponse.OrderStatus.Order;
            WaitShow("PleaseWait");
            #region invoked web service
            var providerService = new belroRel.WebServices.ProviderServices();
             
              
           GetLatestOrdersResponse response = null;
            try
            {
                // Looks up the order with the current session ID and the status record's order
                // number. If the record has no number, that value is passed as it is.
                response = await providerService.GetOrderByRON(App.SessionState.Session.SessionID, MuleSoftOrder.OrderNumber);
            }
            catch (Exception ex)
            {
                // A thrown call leaves response null, which the check below treats the same as a
                // reply without orders.
                var helper = ex.Message + "\n" + ex.StackTrace;
            }
            #endregion
            if (response?.Orders != null)
            {
                await WaitDismiss();
                List<Order> orderDetailsList = response.Orders;
                if (orderDetailsList.Count > 0)
                {
                    // Only the first returned order is used. Any further orders in the list are
                    // ignored.
                    order = orderDetailsList[0];
                    Populate();
                }
                else
                {
                    // An empty list leaves order unchanged, so Populate shows only the
                    // status-record values and the "--" or hidden fallbacks.
                    await WaitDismiss();
                    Populate();
                }

            }
            else
            {
                await WaitDismiss();
                Populate();
            }

            

        }
        public override void SetTabletLayout()
        {
            base.SetTabletLayout();

        }

        /// <summary>
        /// Builds the framed sections and stacks them vertically inside a scroll view. The frames
        /// created here are the ones whose IsVisible Populate later sets, so this must run before
        /// Populate.
        /// </summary>
        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();

            #region group RentalOrderNumber
            // The patient rows are grouped into the rental order frame, so they disappear whenever
            // Populate hides that frame because the order number is empty.
            RentalOrderFrame = new ContentFrame(
               new List<View>
               {
                    RentalOrderNumber,
                    RentalOrderStatus,
                    RentalOrderCreationDate,
                    RentalOrderOrderType,
                    Patient,                    
                    PatientPhoneNumber,
                    PatientEmailAddress
               }
            );
            #endregion group RentalOrderNumber

            #region group Delivery

            // Courier and tracking list share one frame. Populate shows the frame only when at
            // least one tracking option was built.
            TrackingFrame = new ContentFrame(
                new List<View>
                {
                    DeliveryCourier,
                    DeliveryTrackingID
                }
                );

            #region CSR Section

            CSRFrame = new ContentFrame(
                new List<View>
                {
                    CSRName,
                    CSRPhone,
                    CSREmail
                }
                );
            #endregion CSR Section

            #region Sales Rep Section
            // SREmail and SRPhoneNumber are listed in a different order here than in the CSR
            // frame, and the frame shows them in list order.
            SRFrame = new ContentFrame(
                new List<View>
                {
                    SRName,
                    SRPhoneNumber,
                    SREmail
                }
                );
            #endregion Sales Rep Section


            OrderRequestorFrame = new ContentFrame(
               new List<View>
               {
                    OrderRequestorName,
                    OrderRequestorPhoneNumber,
                    OrderRequestorFacilityname
               }
            );

            // The display order is therapy unit, dressing kits, additional supplies, canisters.
            // This differs from the order in which Populate parses Accessories entries (canisters
            // first).
            PIFrame = new ContentFrame(
             new List<View>
             {
                    PITherapyUnitQuantity,
                    PIDressingKitsQuantity,
                    AdditionalSupplies,
                    PICanistersQuantity
             }
          );

            HomeAgencyFacilityFrame = new ContentFrame(
               new List<View>
               {
                    HomeAgencyFacilityName,
                    HomeAgencyFacilityPhoneNumber,
                    HomeAgencyFacilityAddress1,
                    HomeAgencyFacilityAddress2,
                    HomeAgencyFacilityCityStateZip
               }
            );

            #endregion group Delivery

            #region group Delivery Address

            DeliveryFrame = new ContentFrame(
                new List<View>
                {
                    DeliverySiteType,
                    DeliveryFacilityName,
                    DeliveryAttentionToName,
                    DeliveryAddress1,
                    DeliveryAddress2,
                    DeliveryCity
                }
                
                );
            #endregion group Delivery address

            // The outer stack has no spacing or padding, so the gaps between sections come only
            // from the frames and headers.
            var StackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0
            };
            // Sections appear top to bottom in this list order. The therapy rows use an inline
            // ContentFrame, so Populate cannot hide that frame as a whole, only its rows.
            StackLayout.Children.Add
                (
                new ContentVerticalStartLayout
                (
                    new List<View>
                    {
                        new ContentFrame
                        (
                            new List<View>
                            {
                                Header
                            }
                        )
                        {
                            // Reads the page's ThemeColor property, which the constructor set
                            // before layout.
                            SetBackgroundColor=ThemeColor
                        },
                        RentalOrderHeader,
                        RentalOrderFrame,
                        faxInfo,
                        DeliveryInfoHeader,
                        TrackingFrame,
                        CSRHeader,
                        CSRFrame,
                        SRHeader,
                        SRFrame,
                        OrderRequestorHeader,
                        OrderRequestorFrame,
                        TherapyHeader,
                        new ContentFrame(new List<View>() {DeliveryDate, NeedByTime,
                        TherapyStartDate, TherapyDuration
                        }),
                        PIHeader,
                        PIFrame,
                        HomeAgencyHeader,
                        HomeAgencyFacilityFrame,
                        DeliveryAddressHeader,
                        DeliveryFrame
                    }
                )
                );

           
            // This expanding spacer takes the leftover height, so short content stays at the top
            // of the screen.
            StackLayout.Children.Add
                (
                  new ContentView()
                  {
                      VerticalOptions = LayoutOptions.FillAndExpand
                  }
                );
            // A fixed gap of 25 units below the last section.
            StackLayout.Children.Add
                (
                  new ContentView()
                  {
                      HeightRequest = 25
                  }
                );
            var content = StackLayout;
            // Stored in the inherited scrollView field as well as set as the page content.
            scrollView = new CustomScrollView()
            {
                Content = content
            };

            Content = scrollView;

            
         }

        /// <summary>
        /// Copies values into fields and then settles visibility. Several checks can only hide a
        /// section that an earlier check showed. For example, the delivery address is first shown
        /// when the city/state/zip line is non-empty, but is hidden again when the order number or
        /// NeededBy is empty. Reads of order go through null checks, while MuleSoftOrder is
        /// dereferenced directly.
        /// </summary>
        public async void  Populate()
        {
            #region Order Details from Order Status API
            RentalOrderNumber.Value = MuleSoftOrder.OrderNumber;

            // Each flag equal to "Y" overwrites the status text, so the last matching check wins,
            // and the order of these checks is the precedence. With Received, Validated and
            // Delivered all "Y", the text is "Delivered". The comparison is case-sensitive, so "y"
            // does not match. If no flag matches, the status value is left as it was.
            if (MuleSoftOrder.ReceivedFlag != null && MuleSoftOrder.ReceivedFlag.Equals("Y")) {
                RentalOrderStatus.Value = "Received";
            }
            if (MuleSoftOrder.ValidatedFlag != null && MuleSoftOrder.ValidatedFlag.Equals("Y")) {
                RentalOrderStatus.Value = "Benefits Verified";
            }
            if (MuleSoftOrder.ReleaseToShipFlag != null && MuleSoftOrder.ReleaseToShipFlag.Equals("Y")) {
                RentalOrderStatus.Value = "Release to Ship";
            }
            if (MuleSoftOrder.outForDeliveryFlag != null && MuleSoftOrder.outForDeliveryFlag.Equals("Y")) {
                RentalOrderStatus.Value = "Out for Delivery";
            }
            if (MuleSoftOrder.DeliveredFlag != null && MuleSoftOrder.DeliveredFlag.Equals("Y")) {
                RentalOrderStatus.Value = "Delivered";
            }
            if (MuleSoftOrder.TherapyFlag != null && MuleSoftOrder.TherapyFlag.Equals("Y")) {
                RentalOrderStatus.Value = "Therapy";
            }
            // The date string is parsed with DateTime.Parse under the current culture and then
            // formatted with the translated "DisplayDateFormat" pattern. An empty date shows "--".
            if (!string.IsNullOrEmpty(MuleSoftOrder.OrderDate))
            {
                var tDisplayDateFormat = DateTime.Parse(MuleSoftOrder.OrderDate);
                RentalOrderCreationDate.Value = tDisplayDateFormat.ToString(Internationalization.Translate("DisplayDateFormat"));
            }
            else
                RentalOrderCreationDate.Value = "--";
            RentalOrderOrderType.Value = MuleSoftOrder.OrderType.ToString();
            
            // With both name parts empty, the value is a single space, not an empty string.
            Patient.Value = string.Format("{0} {1}", MuleSoftOrder.PatientFirstName, MuleSoftOrder.PatientLastName);
            PatientPhoneNumber.Value = MuleSoftOrder.PatientPhoneNo;
            PatientEmailAddress.Value = MuleSoftOrder.patientEmailAddress;
            DeliveryCourier.Value = MuleSoftOrder.Courier;
            // The list is declared outside the try block so that its count, and not whether
            // parsing succeeded, decides below whether the tracking section shows.
            var list = new List<PickerOption>();
            try
            {
               
                if (!string.IsNullOrEmpty(MuleSoftOrder.TrackingNumber))
                {
                 // A comma-separated tracking string gives one option per piece. For example,
                 // "A1,B2" gives options with values "A1" and "B2". Pieces keep any surrounding
                 // spaces.
                 string[] strings = MuleSoftOrder.TrackingNumber.Split(',');
                string[] links= MuleSoftOrder.TrackingLink.Split(',');
                for (int i = 0; i < strings.Length; i++)
                {
                    // The option value is the raw tracking number. The description is the
                    // translated WWWUPSTracking text followed by that same number.
                    list.Add(new PickerOption() { Value = strings[i], Description= Internationalization.Translate(WWWUPSTracking)+ strings[i] });
                    }
                    // Called once, after the loop, with the complete list.
                    DeliveryTrackingID.SetOptions(list, true);
                }

            }
            catch (Exception ex) {
                var helper = ex.Message + "\n" + ex.StackTrace;
            }
            

            // A throw inside the tracking block before any option is added leaves the list empty,
            // so the courier and tracking section stays hidden.
            if (list.Count > 0)
            {
                DeliveryInfoHeader.IsVisible = true;
                TrackingFrame.IsVisible = true;
            }
            else
            {
                DeliveryInfoHeader.IsVisible = false;
                TrackingFrame.IsVisible = false;
            }

            
            // The first delivery-address visibility decision. DeliveryDate is switched with the
            // section even though it sits in the therapy frame.
            if (MuleSoftOrder.deliveryCityStateZipCode==null || string.IsNullOrEmpty(MuleSoftOrder.deliveryCityStateZipCode) )
            {
                DeliveryAddressHeader.IsVisible = false;
                DeliveryFrame.IsVisible = false;
                DeliveryDate.IsVisible = false;

            }
            else
            {
                DeliveryAddressHeader.IsVisible = true;
                DeliveryFrame.IsVisible = true;
                DeliveryDate.IsVisible = true;
            }

            DeliverySiteType.Value = MuleSoftOrder.deliverySiteType;
            DeliveryFacilityName.Value = MuleSoftOrder.deliveryFacilityname;
            // Attention-to starts hidden, and the shipping type check below chooses which of the
            // two name rows shows.
            DeliveryAttentionToName.IsVisible = false;

            // Only an order whose ShippingAddressType is exactly "1" shows the attention-to name
            // taken from ShippingShipToName. When order is null, the null-conditional gives null,
            // the else branch runs, and the facility name row shows.
            if (order?.ShippingAddressType == "1")
            {
                DeliveryAttentionToName.IsVisible = true;
                DeliveryFacilityName.IsVisible = false;
                DeliveryAttentionToName.Value = order?.ShippingShipToName;

            }
            else
            {
                DeliveryAttentionToName.IsVisible = false;
                DeliveryFacilityName.IsVisible = true;
            }
            // These values are set even when the section is hidden, so they are ready if the
            // section shows again.
            DeliveryAddress1.Value = MuleSoftOrder.deliveryAddressline1;
            DeliveryAddress2.Value = MuleSoftOrder.deliveryAddressline2;
            DeliveryCity.Value = MuleSoftOrder.deliveryCityStateZipCode;

            // No order number hides the rental order, fax caption, tracking and delivery address
            // sections together. This overrides the tracking and delivery visibility that earlier
            // checks may have set to true.
            if (string.IsNullOrEmpty(MuleSoftOrder.OrderNumber))
            {
                RentalOrderHeader.IsVisible = false;
                RentalOrderFrame.IsVisible = false;
                RentalOrderNumber.IsVisible = false;
                RentalOrderStatus.IsVisible = false;
                RentalOrderCreationDate.IsVisible = false;
                faxInfo.IsVisible = false;
                DeliveryInfoHeader.IsVisible = false;
                TrackingFrame.IsVisible = false;
                DeliveryTrackingID.IsVisible = false;
                DeliveryAddressHeader.IsVisible = false;
                DeliveryFrame.IsVisible = false;

            }
            else
            {
                // This branch shows only the rental order section and the fax caption. It leaves
                // tracking and delivery visibility as the earlier checks set it.
                RentalOrderHeader.IsVisible = true;
                RentalOrderFrame.IsVisible = true;
                faxInfo.IsVisible = true;
            }

            CSRName.Value = MuleSoftOrder.CSRName;
            CSRPhone.Value = MuleSoftOrder.CSRPhone;
            CSREmail.Value = MuleSoftOrder.CSREmail;
            // OnLink reads this link, not the displayed value, to build the mailto address.
            CSREmail.link = MuleSoftOrder.CSREmail;

            // Visibility of the whole CSR section depends only on the name. A phone or email
            // without a name stays hidden.
            if (string.IsNullOrEmpty(MuleSoftOrder.CSRName))
            {
                CSRHeader.IsVisible = false;
                CSRFrame.IsVisible = false;
            }
            else
            {
                CSRHeader.IsVisible = true;
                CSRFrame.IsVisible = true;
            }

            SRName.Value = MuleSoftOrder.SalesRepName;
            SRPhoneNumber.Value = MuleSoftOrder.SalesRepPhone;
            SREmail.Value = MuleSoftOrder.SalesRepEmail;

            // As with the CSR section, only the sales rep name decides whether the section shows.
            if (string.IsNullOrEmpty(MuleSoftOrder.SalesRepName))
            {
                SRHeader.IsVisible = false;
                SRFrame.IsVisible = false;
            }
            else
            {
                SRHeader.IsVisible = true;
                SRFrame.IsVisible = true;
            }

            OrderRequestorName.Value = MuleSoftOrder.RequestorFirstName + " " + MuleSoftOrder.RequestorLastName;

            // The extension is appended with " x". For example, phone "5550100" with extension
            // "12" shows "5550100 x12". The extension alone is not shown.
            if (!string.IsNullOrEmpty(MuleSoftOrder.RequestorPhone))
            {
                if (!string.IsNullOrEmpty(MuleSoftOrder.RequestorPhoneExt))
                {
                    OrderRequestorPhoneNumber.Value = MuleSoftOrder.RequestorPhone + " x" + MuleSoftOrder.RequestorPhoneExt;
                }
                else
                {
                    OrderRequestorPhoneNumber.Value = MuleSoftOrder.RequestorPhone;
                }
            }
            else
            {
                // Populate never sets this row back to visible, so once hidden it stays hidden for
                // the life of the page.
                OrderRequestorPhoneNumber.IsVisible = false;
            }
            OrderRequestorFacilityname.Value = MuleSoftOrder.RequestorFacility;


            // The delivery date takes the translated display format and the need-by time uses
            // "h:mm tt". For example, 14:05 shows as 2:05 PM under an English culture.
            if (!string.IsNullOrEmpty(MuleSoftOrder.NeededBy))
            {
               
                    DateTime tDisplayDateFormat = DateTime.Parse(MuleSoftOrder.NeededBy);
                DeliveryDate.Value = tDisplayDateFormat.ToString(Internationalization.Translate("DisplayDateFormat"));
                    NeedByTime.Value = tDisplayDateFormat.ToString("h:mm tt");
            }
            else
            {
                // With no NeededBy value, the delivery address section and both date rows are
                // hidden, whatever the city/state/zip check decided.
                DeliveryAddressHeader.IsVisible = false;
                DeliveryFrame.IsVisible = false;
                DeliveryDate.IsVisible = false;
                NeedByTime.IsVisible = false;
            }

           
            // The therapy start date comes only from the full order's TherapyDueDate. With no
            // order, or no due date, it shows "--".
            if (order!=null) {
                TherapyStartDate.Value = (order.TherapyDueDate == null ? "--" : ((DateTime)order.TherapyDueDate).ToString(Internationalization.Translate("DisplayDateFormat")));
            }
            else
                TherapyStartDate.Value = "--";
            TherapyDuration.Value = MuleSoftOrder.LengthofTherapy;

            // Null Accessories is treated as empty, and an empty value hides the whole product
            // quantity section.
            var dressings = MuleSoftOrder.Accessories ?? "";
            if (string.IsNullOrEmpty(dressings))
            {
                PIHeader.IsVisible = false;
                PIFrame.IsVisible = false;
            }
            else
            {
                #region check the sections in dressing and accessories
                try
                {
                    // Every row starts hidden and is shown only when a value is found for it, so
                    // rows left over from an earlier Populate run do not stay visible.
                    PITherapyUnitQuantity.IsVisible = false;
                    PIDressingKitsQuantity.IsVisible = false;
                    PICanistersQuantity.IsVisible = false;
                    AdditionalSupplies.IsVisible = false;

                    PIHeader.IsVisible = true;
                    PIFrame.IsVisible = true;
                    // The therapy unit row comes from RentalProduct, not from Accessories.
                    if (!string.IsNullOrEmpty(MuleSoftOrder.RentalProduct))
                    {
                        PITherapyUnitQuantity.Value = MuleSoftOrder.RentalProduct;
                        PITherapyUnitQuantity.IsVisible = true;
                    }

                    // Entries are parsed only when the string contains ';'. A value without ';'
                    // leaves the section visible with only the therapy unit row, if any.
                    if (dressings.Contains(";"))
                    {
                        string[] values = dressings.Split(';');
                        // An entry's position selects its row: index 0 is canisters, 1 is dressing
                        // kits and 2 is additional supplies. Empty entries and any entries after
                        // index 2 show nothing. For example, "10|CAN;4|KIT;" fills the first two
                        // rows, and the trailing empty entry leaves additional supplies hidden.
                        for (int i = 0; i < values.Count(); i++)
                        {
                            string entry = values[i];
                            if (true == !string.IsNullOrEmpty(entry))
                            {
                                if (entry.Contains("|"))
                                {

                                    string[] values2 = entry.Split('|');
                                    // A "count|name" entry is shown with its two parts reversed.
                                    // For example, "10|CAN" shows as "CAN/ 10". Only the first two
                                    // parts are used when an entry has more pipes.
                                    string text = values2[1] + "/ " + values2[0];

                                    if (i == 0)
                                    {
                                        PICanistersQuantity.Value = text;
                                        PICanistersQuantity.IsVisible = true;
                                    }
                                    else if (i == 1)
                                    {
                                        PIDressingKitsQuantity.Value = text;
                                        PIDressingKitsQuantity.IsVisible = true;
                                    }
                                    else if (i == 2)
                                    {
                                        AdditionalSupplies.Value = text;
                                        AdditionalSupplies.IsVisible = true;
                                    }
                                }
                                else
                                {
                                    // An entry without '|' is shown exactly as given.
                                    string text = entry;

                                    if (i == 0)
                                    {
                                        PICanistersQuantity.Value = text;
                                        PICanistersQuantity.IsVisible = true;
                                    }
                                    else if (i == 1)
                                    {
                                        PIDressingKitsQuantity.Value = text;
                                        PIDressingKitsQuantity.IsVisible = true;
                                    }
                                    else if (i == 2)
                                    {
                                        AdditionalSupplies.Value = text;
                                        AdditionalSupplies.IsVisible = true;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception while filling the quantity rows hides the whole section, not
                    // just the row being parsed.
                    PIHeader.IsVisible = false;
                    PIFrame.IsVisible = false;
                    var helper = ex.Message + "\n" + ex.StackTrace;
                }
                #endregion
            }

            try
            {
                // An empty home care facility name in the status record switches to the full
                // order's HCPDressing fields. Without an order, or with no HCPDressing facility
                // name, the agency section is hidden.
                if (string.IsNullOrEmpty(MuleSoftOrder.homecareFacilityname))
                {
                     
                    if(order!=null)
                    {
                        if (!string.IsNullOrEmpty(order?.HCPDressingFacilityName))
                        {
                            #region get from db
                            HomeAgencyFacilityName.Value = order?.HCPDressingFacilityName;
                            HomeAgencyFacilityPhoneNumber.Value = order?.HCPDressingPhoneNo;
                            HomeAgencyFacilityAddress1.Value = order?.HCPDressingStreetAddress1;
                            HomeAgencyFacilityAddress2.Value = order?.HCPDressingStreetAddress2;
                            // Builds "City, State Zip". For example, "Town", "ST" and "12345" give
                            // "Town, ST 12345". The row is hidden whenever the zip is empty, even
                            // if the city and state are present.
                            HomeAgencyFacilityCityStateZip.Value = order?.HCPDressingCity + ", " + order?.HCPDressingState + " " + order?.HCPDressingZipCode;

                            if (string.IsNullOrEmpty(order?.HCPDressingZipCode))
                            {
                                HomeAgencyFacilityCityStateZip.IsVisible = false;
                            }
                            else
                            {
                                HomeAgencyFacilityCityStateZip.IsVisible = true;
                            }
                            HomeAgencyHeader.IsVisible = true;
                            HomeAgencyFacilityFrame.IsVisible = true;
                           
                            #endregion
                        }
                        else
                        {
                            HomeAgencyHeader.IsVisible = false;
                            HomeAgencyFacilityFrame.IsVisible = false;
                            
                        }
                    }
                    else
                    {
                        HomeAgencyHeader.IsVisible = false;
                        HomeAgencyFacilityFrame.IsVisible = false;

                    }
                    // Returns here so the status-record assignments below run only when the record
                    // has a facility name.
                    return;
                } 
                    // The status record supplies the city/state/zip line as one ready-made string,
                    // and the row is hidden only when that string is empty.
                    HomeAgencyFacilityName.Value = MuleSoftOrder.homecareFacilityname;
                    HomeAgencyFacilityPhoneNumber.Value = MuleSoftOrder.homecarePhonenumber;
                    HomeAgencyFacilityAddress1.Value = MuleSoftOrder.homecareAddressline1;
                    HomeAgencyFacilityAddress2.Value = MuleSoftOrder.homecareAddressline2;
                    HomeAgencyFacilityCityStateZip.Value = MuleSoftOrder.homecareCityStateZIPCode;
                    
                    HomeAgencyHeader.IsVisible = true;
                    HomeAgencyFacilityFrame.IsVisible = true;
                    if (string.IsNullOrEmpty(MuleSoftOrder.homecareCityStateZIPCode))
                    {
                        HomeAgencyFacilityCityStateZip.IsVisible = false;
                    }
                    else
                    {
                        HomeAgencyFacilityCityStateZip.IsVisible = true;
                    }
                    

            }
            catch (Exception ex)
            {
                var helper = ex.Message + "\n" + ex.StackTrace;
            }


            #endregion
        }

        /// <summary>
        /// Opens a web viewer page whose address is the tapped FieldView's link. The sender is cast
        /// to FieldView, and a failed cast or a synchronous error while pushing the page is caught
        /// here.
        /// </summary>
        public  void OnTrackingLink(object sender, EventArgs e)
        {
            try
            {
                // The push is not awaited, so the handler returns while the navigation is still
                // running.
                Navigation.PushAsync(new WebViewerPage(new WebPageItem(Internationalization.Translate(OrderTherapyOverviewDeliveryTrackingLinkTitle), ((FieldView)sender).link, ThemeColor)));
            }
            catch (System.Exception ex)
            {

                var helper = ex.Message + "\n" + ex.StackTrace;
            }
        }

        /// <summary>
        /// Responds only to taps on CSREmail. Links from other fields that end up here are ignored.
        /// </summary>
        public void OnLink(object sender, EventArgs e)
        {
            try
            {
                if (((FieldView)sender) == CSREmail)
                {
                    var strSubject = string.Empty;
                    var strBody = string.Empty;
                    // Builds "mailto:" + link + "?subject=&body=" with an empty subject and body
                    // and hands it to the device, which opens the mail app.
                    Device.OpenUri(new System.Uri("mailto:" + CSREmail.link + "?subject=" + strSubject + "&body=" + strBody));
                }
            }
            catch (System.Exception ex)
            {
                var helper = ex.Message + "\n" + ex.StackTrace;
            }

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();


            // The bar colors are re-applied with this page's theme only when the session has not
            // timed out. Detail is expected to be a NavigationPage.
            if (!AppSettings.TimedOut)
            {
                this.SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, this.ThemeColor);
            }

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Mirrors RegisterEvents view for view. The null checks let it run while a field is still
        /// unassigned.
        /// </summary>
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();
            if (DeliveryTrackingID != null)
            {
                DeliveryTrackingID.UnRegisterEvents();
            // Removes exactly the handlers that RegisterEvents adds. C# events stack handlers, so
            // a second RegisterEvents call without this one in between would make OnTrackingLink
            // run twice per tap.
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
            if (PatientEmailAddress != null)
            {
                PatientEmailAddress.UnRegisterEvents();
            }
            if (CSREmail != null)
            {
                CSREmail.UnRegisterEvents();
                CSREmail.OnLinkClicked -= OnLink;
            }

        }

        /// <summary>
        /// Registers the views' own events and attaches this page's link handlers. Only
        /// DeliveryTrackingID and CSREmail get page handlers; the phone and patient fields register
        /// only their own events.
        /// </summary>
        public override void RegisterEvents()
        {
            base.RegisterEvents();

            if (DeliveryTrackingID != null)
            {
                DeliveryTrackingID.RegisterEvents();
            DeliveryTrackingID.OnFieldLinkClicked += OnTrackingLink;
            }
            if (CSRPhone != null)
            {
                CSRPhone.RegisterEvents();
            }
            if (PatientPhoneNumber != null)
            {
                PatientPhoneNumber.RegisterEvents();
            }
            if (PatientEmailAddress != null)
            {
                PatientEmailAddress.RegisterEvents();
            }
            if (CSREmail != null)
            {
                CSREmail.RegisterEvents();
                // OnLink checks that the sender is CSREmail, so this is the only subscription it
                // responds to.
                CSREmail.OnLinkClicked += OnLink;
            }
        }

    }
}
