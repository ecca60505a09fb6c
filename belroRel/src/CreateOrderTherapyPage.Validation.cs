/*
 * Collects the therapy order form, checks it and either submits it or hands it to the
 * clinical-information page. OnSubmitEvent sets the IsProcessing flag, runs Validate and, if the
 * form passes, shows the send/continue popup. PopupButtontappedEvent then builds an Order with
 * GetOrder, writes the scanned pages to a PDF with CreateScannedDocument and reads the bytes back,
 * together with the photo bytes from App.SessionState. The "send" button passes this payload to
 * ProviderServices, and the "continue" button passes it to a new
 * CreateOrderTherapyPageClinicalInfo page. The processing flag set before validation stays on
 * until one of these paths, or a callback, turns it off.
 */
using Syncfusion.SfPdfViewer.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Resources;
using System.Threading.Tasks;
using SignaturePad.Forms;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Newtonsoft.Json;
using Xamarin.Essentials;
using beldeLin.Controls.Controls;
using beldeLin.Languages;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Utilities.FileIO;
using beldeLin.Utilities.AppSettings;
using belroRel.WebServices;

namespace belroRel
{
    public partial class CreateOrderTherapyPage : iOnHEALINGBasePage
    {
        /// <summary>
        /// Copies the current control values into a new Order and does no checking of its own, so
        /// it relies on Validate having passed. Every "City, State" field is split on the first
        /// comma, so its text must contain a comma: a null value throws NullReferenceException, and
        /// text without a comma throws IndexOutOfRangeException on index [1]. Exceptions here reach
        /// the catch blocks in PopupButtontappedEvent.
        /// </summary>
        Order GetOrder()
        {
            Order _order = new Order();

            _order.EntityGUID = this.EntityGUID;
            _order.OrderType = 1;
            _order.CustomerFirstName = this.PatientFirstName.Value;
            _order.CustomerLastName = this.PatientLastName.Value;
            _order.CustomerDOB = this.DateOfBirth.Value;
            _order.CustomerPhoneNo = this.PatientPhoneNumber.Value;
            _order.CustomerEmail = this.PatientEmail.Value;
            _order.CustomerAddressLine1 = this.PatientAddress1.Value;
            _order.CustomerAddressLine2 = this.PatientAddress2.Value;
            _order.CustomerPostalCode = this.PatientZipCode.Value;
            // Worked example: "Springfield, IL" splits into ["Springfield", " IL"], which gives
            // the city "Springfield" and, after Trim, the state "IL".
            _order.CustomerCity = this.PatientCity.Value.Split(new char[] { ',' })[0].Trim();
            _order.CustomerStateCode = this.PatientCity.Value.Split(new char[] { ',' })[1].Trim();
            // State name and state code both take the same trimmed second part of the city text,
            // so for "Springfield, IL" both are "IL".
            _order.CustomerStateName = this.PatientCity.Value.Split(new char[] { ',' })[1].Trim();
            _order.IsNonLinked = 0;

            _order.InsuranceProviderType = this.InsuranceType.Value;
            // The provider name is kept only for insurance types "3", "5" and "7". Any other type,
            // including an unselected one, sends an empty string.
            _order.InsuranceProviderName = (this.InsuranceType.Value == "3" || this.InsuranceType.Value == "5" || this.InsuranceType.Value == "7") ? this.InsuranceProviderName.Value : string.Empty;
            // The policy number is kept for a wider set of types, "1", "2", "3", "5" and "7". For
            // type "1", for example, the policy number is sent but the provider name is blanked.
            _order.InsurancePolicyNumber = (this.InsuranceType.Value == "3" || this.InsuranceType.Value == "1" || this.InsuranceType.Value == "2" || this.InsuranceType.Value == "5" || this.InsuranceType.Value == "7") ? this.InsurancePolicyNumber.Value : string.Empty;

            // Date pickers report UnselectedDateValue when nothing was picked. Only a real choice
            // is copied into the nullable due date, and otherwise the Order property is not
            // assigned here.
            if (this.StartDate.Value != this.StartDate.UnselectedDateValue)
            {
                _order.TherapyDueDate = (DateTime?)this.StartDate.Value;
            }
            if (this.DeliveryDate.Value != this.DeliveryDate.UnselectedDateValue)
            {
                _order.DeliveryDueDate = (DateTime?)this.DeliveryDate.Value;
            }
            _order.TherapyDuration = this.Duration.Value;
            // PrescriptionMethod.Value is a list of strings, and only its first item is parsed. An
            // empty list throws ArgumentOutOfRangeException and a non-numeric item throws
            // FormatException. Validate marks PrescriptionHeader in error for an empty list, so
            // this parse follows a successful validation.
            _order.PrescriptionMethod = int.Parse(this.PrescriptionMethod.Value[0]);
            _order.PrescriberFirstName = this.PrescriberFirstName.Value;
            _order.PrescriberLastName = this.PrescriberLastName.Value;
            _order.PrescriberNPI = this.PrescriberNPI.Value;
            // The prescriber email is sent only while its control is visible. A value typed and
            // then hidden is dropped.
            _order.PrescriberEmailAddress = this.PrescriberEmail.IsVisible ? this.PrescriberEmail.Value : string.Empty;
            _order.SerialNumber = this.SerialNumber.Value;
            // Flags are sent as the strings "1" and "0", not as booleans. Every transition field
            // below is blanked when IsTransition is off, so stale transition input is not sent.
            _order.IsTransition = (this.IsTransition.Value) ? "1" : "0";
            _order.TransitionReason = (this.IsTransition.Value) ? this.TransitionReason.Value : string.Empty;
            _order.TransitionFromFacilityName = (this.IsTransition.Value) ? this.TransitionFromFacilityName.Value : string.Empty;
            // The contact name joins first and last name with one space, so "Ann" and "Lee" become
            // "Ann Lee". With IsTransition on and both parts null, the result is " ".
            _order.TransitionFromContactName = (this.IsTransition.Value) ? this.TransitionFromContactFirstName.Value + " " + this.TransitionFromContactLastName.Value : string.Empty;
            _order.TransitionFromContactPhoneNumber = (this.IsTransition.Value) ? this.TransitionFromContactPhoneNumber.Value : string.Empty;
            _order.TransitionFromFacilityAddress1 = (this.IsTransition.Value) ? this.TransitionFromFacilityAddress1.Value : string.Empty;
            _order.TransitionFromFacilityAddress2 = (this.IsTransition.Value) ? this.TransitionFromFacilityAddress2.Value : string.Empty;
            _order.TransitionFromFacilityPostalCode = (this.IsTransition.Value) ? this.TransitionFromFacilityZipCode.Value : string.Empty;
            _order.TransitionFromFacilityCity = (this.IsTransition.Value) ? this.TransitionFromFacilityCity.Value.Split(new char[] { ',' })[0].Trim() : string.Empty;
            _order.TransitionFromFacilityStateCode = (this.IsTransition.Value) ? this.TransitionFromFacilityCity.Value.Split(new char[] { ',' })[1].Trim() : string.Empty;

            _order.OrderNotes = this.Notes.Value;
            // Only the facility name depends on didKnowAdmisteringDressing. The phone, address and
            // ZIP lines below are copied whenever they are non-null, with null mapped to an empty
            // string.
            _order.HCPAdministeringDressingChanges = this.didKnowAdmisteringDressing.Value ? "1" : "0";
            _order.HCPDressingFacilityName = (this.didKnowAdmisteringDressing.Value) ? this.HomeAgencyFacilityName.Value : string.Empty;
            _order.HCPDressingPhoneNo = this.HomeAgencyFacilityPhoneNumber.Value != null ? this.HomeAgencyFacilityPhoneNumber.Value : string.Empty;
            _order.HCPDressingStreetAddress1 = this.HomeAgencyFacilityAddress1.Value != null ? this.HomeAgencyFacilityAddress1.Value : string.Empty;
            _order.HCPDressingStreetAddress2 = this.HomeAgencyFacilityAddress2.Value != null ? this.HomeAgencyFacilityAddress2.Value : string.Empty;
            _order.HCPDressingZipCode = this.HomeAgencyFacilityZip.Value != null ? this.HomeAgencyFacilityZip.Value : string.Empty;
            // City and state are parsed only when a home agency ZIP was entered, and otherwise
            // both are sent empty. With a ZIP present, a non-null city text without a comma still
            // throws on index [1].
            if (!string.IsNullOrEmpty(_order.HCPDressingZipCode))
            {
                _order.HCPDressingCity = this.HomeAgencyFacilityCity.Value != null ? this.HomeAgencyFacilityCity.Value.Split(new char[] { ',' })[0].Trim() : string.Empty;
                _order.HCPDressingState = this.HomeAgencyFacilityCity.Value != null ? this.HomeAgencyFacilityCity.Value.Split(new char[] { ',' })[1].Trim() : string.Empty;
            }
            else
            {
                _order.HCPDressingCity = string.Empty;
                _order.HCPDressingState = string.Empty;
            }

            _order.NeedByTime = this.NeedByTimePicker.Value;
            
            string JsonString = JsonConvert.SerializeObject(_order);
            // The order of these checks decides where the requesting facility (HCP) data comes
            // from. Transition comes first, so a transition order that is also ReadyCare takes its
            // HCP data from the transition facility. The ReadyCare fields are used only when the
            // order is not a transition, and the requester fields are used in every other case.
            if (this.IsTransition.Value == true) {        
                _order.HCPFacilityName = this.TransitionFromFacilityName.Value;
                _order.HCPName = this.TransitionFromContactFirstName.Value + " " + this.TransitionFromContactLastName.Value;
                _order.HCPPhoneNo = this.TransitionFromContactPhoneNumber.Value;
                _order.HCPFacilityAddress1 = this.TransitionFromFacilityAddress1.Value;
                _order.HCPFacilityAddress2 = this.TransitionFromFacilityAddress2.Value;
                _order.HCPFacilityCity = this.TransitionFromFacilityCity.Value.Split(new char[] { ',' })[0].Trim();
                _order.HCPFacilityState = this.TransitionFromFacilityCity.Value.Split(new char[] { ',' })[1].Trim();
                _order.HCPFacilityPostalCode = this.TransitionFromFacilityZipCode.Value;
                // Inside a transition, the shipping target is chosen in this order: ReadyCare
                // ships to the transition facility with address type "7", a transition-address
                // delivery ships there with type "5", and any other case uses the chosen delivery
                // site type.
                if (this.IsReadyCare.Value)
                {
                    _order.ShippingAddressType = "7";
                    _order.ShippingShipToName = this.TransitionFromFacilityName.Value;
                    _order.SerialNumber = this.SerialNumber.Value;
                    _order.ShippingAddressLine1 = this.TransitionFromFacilityAddress1.Value;
                    _order.ShippingAddressLine2 = this.TransitionFromFacilityAddress2.Value;
                    _order.ShippingCity = this.TransitionFromFacilityCity.Value.Split(new char[] { ',' })[0].Trim();
                    _order.ShippingStateCode = this.TransitionFromFacilityCity.Value.Split(new char[] { ',' })[1].Trim();
                    _order.ShippingStateName = this.TransitionFromFacilityCity.Value.Split(new char[] { ',' })[1].Trim();
                    _order.ShippingPostalCode = this.TransitionFromFacilityZipCode.Value;
                }
                else if (IsTransitionAddressDelivery.Value)
                {
                    _order.ShippingAddressType = "5";
                    _order.ShippingShipToName = this.TransitionFromFacilityName.Value;
                    _order.ShippingAddressLine1 = this.TransitionFromFacilityAddress1.Value;
                    _order.ShippingAddressLine2 = this.TransitionFromFacilityAddress2.Value;
                    _order.ShippingCity = this.TransitionFromFacilityCity.Value.Split(new char[] { ',' })[0].Trim();
                    _order.ShippingStateCode = this.TransitionFromFacilityCity.Value.Split(new char[] { ',' })[1].Trim();
                    _order.ShippingStateName = this.TransitionFromFacilityCity.Value.Split(new char[] { ',' })[1].Trim();
                    _order.ShippingPostalCode = this.TransitionFromFacilityZipCode.Value;
                }
                else
                {
                    // Here the address type comes from the DeliverySiteType picker value, not from
                    // a fixed code as in the two branches above.
                    _order.ShippingAddressType = this.DeliverySiteType.Value;

                    // Ships to the patient's own name and address. A null first or last name
                    // becomes empty, so first name "Ann" with a null last name gives "Ann ".
                    if (this.IsDeliveryAddressSameAsPatient.Value == true)
                    {
                        _order.ShippingShipToName = (this.PatientFirstName.Value != null ? this.PatientFirstName.Value : string.Empty) + " " + (this.PatientLastName.Value != null ? this.PatientLastName.Value : string.Empty);
                        _order.SerialNumber = this.SerialNumber.Value;
                        _order.ShippingAddressLine1 = this.PatientAddress1.Value;
                        _order.ShippingAddressLine2 = this.PatientAddress2.Value;
                        _order.ShippingPostalCode = this.PatientZipCode.Value;
                        _order.ShippingCity = this.PatientCity.Value.Split(new char[] { ',' })[0].Trim();
                        _order.ShippingStateCode = this.PatientCity.Value.Split(new char[] { ',' })[1].Trim();
                        _order.ShippingStateName = this.PatientCity.Value.Split(new char[] { ',' })[1].Trim();
                    }
                    else
                    {
                        // The ship-to name is the facility name while that control is visible, and
                        // otherwise the attention-to name. The address itself always comes from
                        // the Delivery fields.
                        _order.ShippingShipToName = (this.FacilityName.IsVisible) ? this.FacilityName.Value : this.AttentionToName.Value;
                        _order.SerialNumber = this.SerialNumber.Value;
                        _order.ShippingAddressLine1 = this.DeliveryAddress1.Value;
                        _order.ShippingAddressLine2 = this.DeliveryAddress2.Value;
                        _order.ShippingPostalCode = this.DeliveryZipCode.Value;
                        _order.ShippingCity = this.DeliveryCity.Value.Split(new char[] { ',' })[0].Trim();
                        _order.ShippingStateCode = this.DeliveryCity.Value.Split(new char[] { ',' })[1].Trim();
                        _order.ShippingStateName = this.DeliveryCity.Value.Split(new char[] { ',' })[1].Trim();
                    }
                }
            }
            else if (IsReadyCare.Value)
            {
                _order.HCPFacilityName = this.ReadyCareFacilityName.Value;
                _order.HCPName = this.ReadyCareContactFirstName.Value + " " + this.ReadyCareContactLastName.Value;
                _order.HCPPhoneNo = this.ReadyCareRequestorPhoneNumber.Value;
                _order.HCPFacilityAddress1 = this.ReadyCareDeliveryAddress1.Value;
                _order.HCPFacilityAddress2 = this.ReadyCareDeliveryAddress2.Value;
                _order.HCPFacilityCity = this.ReadyCareDeliveryCity.Value.Split(new char[] { ',' })[0].Trim();
                _order.HCPFacilityState = this.ReadyCareDeliveryCity.Value.Split(new char[] { ',' })[1].Trim();
                _order.HCPFacilityPostalCode = this.ReadyCareDeliveryZipCode.Value;
                _order.ShippingAddressType = "7";
                _order.ShippingShipToName = this.ReadyCareFacilityName.Value;
                _order.SerialNumber = this.SerialNumber.Value;
                _order.ShippingAddressLine1 = this.ReadyCareDeliveryAddress1.Value;
                _order.ShippingAddressLine2 = this.ReadyCareDeliveryAddress2.Value;
                _order.ShippingPostalCode = this.ReadyCareDeliveryZipCode.Value;
                _order.ShippingCity = this.ReadyCareDeliveryCity.Value.Split(new char[] { ',' })[0].Trim();
                _order.ShippingStateCode = this.ReadyCareDeliveryCity.Value.Split(new char[] { ',' })[1].Trim();
                _order.ShippingStateName = this.ReadyCareDeliveryCity.Value.Split(new char[] { ',' })[1].Trim();
            }
            else
            {
                // The default path: a requester facility supplies the HCP data, and shipping
                // follows the same patient-or-delivery-site rule as the last transition branch.
                _order.HCPFacilityName = this.RequesterFacilityName.Value;
                _order.HCPName = this.RequesterContactFirstName.Value + " " + this.RequesterContactLastName.Value;
                _order.HCPPhoneNo = this.RequestorPhoneNumber.Value;
                _order.HCPFacilityAddress1 = this.RequesterFacilityAddress1.Value;
                _order.HCPFacilityAddress2 = this.RequesterFacilityAddress2.Value;
                _order.HCPFacilityCity = this.RequesterFacilityCity.Value.Split(new char[] { ',' })[0].Trim();
                _order.HCPFacilityState = this.RequesterFacilityCity.Value.Split(new char[] { ',' })[1].Trim();
                _order.HCPFacilityPostalCode = this.RequesterFacilityZIP.Value;
                _order.ShippingAddressType = this.DeliverySiteType.Value;

                // Same patient-address rule as the transition branch above: null name parts become
                // empty strings and the patient city is split on its comma.
                if (this.IsDeliveryAddressSameAsPatient.Value == true)
                {
                    _order.ShippingShipToName = (this.PatientFirstName.Value != null ? this.PatientFirstName.Value : string.Empty) + " " + (this.PatientLastName.Value != null ? this.PatientLastName.Value : string.Empty);
                    _order.SerialNumber = this.SerialNumber.Value;
                    _order.ShippingAddressLine1 = this.PatientAddress1.Value;
                    _order.ShippingAddressLine2 = this.PatientAddress2.Value;
                    _order.ShippingPostalCode = this.PatientZipCode.Value;
                    _order.ShippingCity = this.PatientCity.Value.Split(new char[] { ',' })[0].Trim();
                    _order.ShippingStateCode = this.PatientCity.Value.Split(new char[] { ',' })[1].Trim();
                    _order.ShippingStateName = this.PatientCity.Value.Split(new char[] { ',' })[1].Trim();
                }
                else
                {
                    _order.ShippingShipToName = (this.FacilityName.IsVisible) ? this.FacilityName.Value : this.AttentionToName.Value;
                    _order.SerialNumber = this.SerialNumber.Value;                   
                    _order.ShippingAddressLine1 = this.DeliveryAddress1.Value;
                    _order.ShippingAddressLine2 = this.DeliveryAddress2.Value;
                    _order.ShippingPostalCode = this.DeliveryZipCode.Value;
                    _order.ShippingCity = this.DeliveryCity.Value.Split(new char[] { ',' })[0].Trim();
                    _order.ShippingStateCode = this.DeliveryCity.Value.Split(new char[] { ',' })[1].Trim();
                    _order.ShippingStateName = this.DeliveryCity.Value.Split(new char[] { ',' })[1].Trim();
                }
            }
            // The returned Order is not kept on the page. Each popup path builds a fresh one with
            // GetOrder when it runs.
            return _order;
        }

        /// <summary>
        /// Writes the scanned pages to a PDF at the session's PDF file name. The old file is
        /// deleted first, so a previous scan is never sent. If there are no pages, it only deletes
        /// the old file, so the bytes read afterwards never come from a previous scan.
        /// </summary>
        void CreateScannedDocument()
        {
            if (App.SessionState.ScannedDocPages.Count == 0)
            {
                DependencyService.Get<IFileIO>().DeleteFile(App.SessionState.PDFDOCFileName);
                return;
            }
            // The service is resolved as a global instance and stored in a field. The success
            // callback in PopupButtontappedEvent uses that field to clear the scanned pages from
            // the gallery after a send.
            ScanbotSdkFeatureService = DependencyService.Get<beldeLin.Utilities.ScanBot.IScanbotSdkFeatureService>(DependencyFetchTarget.GlobalInstance);
            if (ScanbotSdkFeatureService != null)
            {
                // The old file is deleted before SavePDF, so the bytes read right after
                // CreateScannedDocument match the current page list.
                DependencyService.Get<IFileIO>().DeleteFile(App.SessionState.PDFDOCFileName);
                ScanbotSdkFeatureService.SavePDF(App.SessionState.ScannedDocPages, App.SessionState.PDFDOCFileName);
            }
        }

        /// <summary>
        /// An async void event handler. The IsProcessing check drops repeated taps while a
        /// submission is already running. When validation passes, the flag is left on while the
        /// popup is open, and PopupButtontappedEvent turns it off in every branch.
        /// </summary>
        public async void OnSubmitEvent(object sender, EventArgs e)
        {
            if (IsProcessing)
                return;
            IsProcessingOn();
            if (Validate())
            {
                // Only the popup is shown here. The popup buttons decide whether the order is sent
                // or carried on to the next page.
                PopupSendContinueOrder.IsVisible = true;
            }
            else
            {
                // On failure, processing is released at once so the user can correct the flagged
                // field and tap submit again.
                IsProcessingOff();
                DisplayOKAlert(CreateOrderTherapyValidationTitleText, "SubmitErrorValidationMessage");
            }
        }

        /// <summary>
        /// Hides the popup, then matches the tapped button's text against the translated labels, so
        /// the comparison works in whichever language is active. Any other button falls through to
        /// the default case, which only releases processing and the wait indicator.
        /// </summary>
        async void PopupButtontappedEvent(object sender, CustomPopupEventArgs e)
        {
            PopupSendContinueOrder.IsVisible = false;
            switch (e.ButtonText)
            {
                case var value when value == Internationalization.Translate(CreateOrderTherapyPopupSendContinueSndBtnText):
                    WaitShow(CreateOrderTherapyPleaseWait);
                    // The short delay yields to the UI so the wait indicator can draw before the
                    // synchronous work below (building the order and writing the PDF) runs on the
                    // same thread.
                    await Task.Delay(100);
                    try
                    {
                        // The supply picker values are read here and passed separately to
                        // SubmitTherapyOrder. They are not part of the Order that GetOrder builds.
                        string CurrentPrimaryDressingSupply = PrimaryDressing.Value;

                        string CurrentPrimaryDressingSuppySize = PrimaryDressingSize.Value;
                        string CurrentAdditionalSupplies = AdditionalSupplies.Value;

                        // 20 is only the starting capacity, and the list grows if there are more
                        // photos. With no pictures, an empty list is sent.
                        List<byte[]> PicturesByteArray = new List<byte[]>(20);
                        
                        if (App.SessionState.Pictures != null && App.SessionState.Pictures.Count > 0)
                        {
                            foreach (BasePhoto photo in App.SessionState.Pictures)
                            {
                                PicturesByteArray.Add(photo.ByteArray);
                            }
                        }
                        // The order is built before the PDF is written, and the bytes are read
                        // only after CreateScannedDocument, so the upload carries the scan as it
                        // is now.
                        Order CurrentOrder = GetOrder();
                        CreateScannedDocument();
                        byte[] PdfByteArray = DependencyService.Get<IFileIO>().GetBytes(App.SessionState.PDFDOCFileName);

                        ProviderServices objProviderServices = new ProviderServices();
                        // The call takes four callbacks: success, failure, a connectivity error
                        // carrying the HTTP response, and an error carrying a message string. Each
                        // one turns processing off and dismisses the wait indicator before it
                        // reports. On success the scanned pages are cleared from the gallery
                        // through the stored service and AppSettings.Rating is incremented before
                        // the thank-you alert.
                        await objProviderServices.SubmitTherapyOrder(App.SessionState.Session.SessionID.ToString(), PicturesByteArray, PdfByteArray, CurrentOrder,
                           CurrentPrimaryDressingSupply,
                        CurrentPrimaryDressingSuppySize, CurrentAdditionalSupplies, string.Empty,
                        new Command(async (o) => { TrackElapsedSendTime(); IsProcessingOff(); await WaitDismiss(); if (ScanbotSdkFeatureService != null) { ScanbotSdkFeatureService.ClearGallery(App.SessionState.ScannedDocPages); } AppSettings.Rating++; DisplayOKAlert("ThankYou", CreateOrderTherapySuccess, true); }),
                        //onFailure
                        new Command(async (o) => { IsProcessingOff(); await WaitDismiss(); DisplayOKAlert("ErrorMeesageTitle", CreateOrderTherapySendError); }),
                        //onConnectivityError, to handle connectivity error where the response is a connectivity error message
                        new Command<HttpResponseMessage>(async (ionrestResponse) => { IsProcessingOff(); await WaitDismiss(); await HandleConnectivityError(ionrestResponse); }),
                        //onError, to handle connectivity error where the response is a general exception message from the catch block
                        new Command<string>(async (strMessage) => { IsProcessingOff(); await WaitDismiss(); await HandleConnectivityError(strMessage); }));
                    }
                    catch
                    {
                        // This catch handles exceptions thrown before or while awaiting the submit
                        // call, such as a failed city split or prescription parse in GetOrder. It
                        // shows the same send error as the failure callback.
                        IsProcessingOff();
                        await WaitDismiss();
                        DisplayOKAlert("ErrorMeesageTitle", CreateOrderTherapySendError);
                    }
                    break;
                // The continue path builds the same payload as the send path but does not submit
                // it. It hands the payload to the clinical-information page through
                // setAttachments, along with a reference to this page.
                case var value when value == Internationalization.Translate(CreateOrderTherapyPopupSendContinueContBtnText):
                    WaitShow(CreateOrderTherapyPleaseWait);
                    await Task.Delay(100);
                    try
                    {
                        List<byte[]> PicturesByteArray = new List<byte[]>(20);

                        if (App.SessionState.Pictures != null && App.SessionState.Pictures.Count > 0)
                        {
                            foreach (BasePhoto photo in App.SessionState.Pictures)
                            {
                                PicturesByteArray.Add(photo.ByteArray);
                            }
                        }
                        Order CurrentOrder = GetOrder();
                        CreateScannedDocument();
                        byte[] PdfByteArray = DependencyService.Get<IFileIO>().GetBytes(App.SessionState.PDFDOCFileName);
                        string CurrentPrimaryDressingSupply = PrimaryDressing.Value;
                        string CurrentPrimaryDressingSuppySize = PrimaryDressingSize.Value;
                        string CurrentAdditionalSupplies = AdditionalSupplies.Value;

                        // Only the Order and the page settings go to the constructor. The photos,
                        // PDF and supply values are attached by the setAttachments call right
                        // after.
                        CreateOrderTherapyPageClinicalInfo OrderClinicalInfo = new CreateOrderTherapyPageClinicalInfo(CurrentOrder, null, true,
                            ThemeColor, true);

                        OrderClinicalInfo.setAttachments(PicturesByteArray, PdfByteArray,
                        CurrentPrimaryDressingSupply,
                        CurrentPrimaryDressingSuppySize, CurrentAdditionalSupplies, string.Empty, this);

                        IsProcessingOff();
                        // The push is not awaited. Processing is released first, and the wait
                        // indicator is dismissed while the new page animates in.
                        _ = Navigation.PushAsync(OrderClinicalInfo, true);
                        await WaitDismiss();
                    }
                    catch
                    {
                        IsProcessingOff();
                        await WaitDismiss();
                        DisplayOKAlert("ErrorMeesageTitle", CreateOrderTherapySendError);
                    }
                    break;
                // Reached for any popup button other than send and continue. The order is neither
                // built nor sent.
                default:
                    IsProcessingOff();
                    await WaitDismiss();
                    break;
            }
        }

        /// <summary>
        /// Works in two passes. The first pass runs every field's own Validate so that all errors
        /// are flagged at once. The second pass walks the fields in on-screen section order and
        /// returns false at the first one that ScrollIfError reports. It returns true only when no
        /// checked field is in error.
        /// </summary>
        public bool Validate()
        {
            this.PatientFirstName.Validate();
            this.PatientLastName.Validate();
            this.DateOfBirth.Validate();
            this.PatientPhoneNumber.Validate();
            this.PatientEmail.Validate(true);
            this.PatientAddress1.Validate();
            this.PatientZipCode.Validate();
            // Each ZIP-existence check must follow its field's own Validate, because it only acts
            // when the field is not already in error and is visible.
            DoesPatientZIPCodeExists();
            this.PatientCity.Validate();
            this.RequesterFacilityName.Validate();
            this.RequesterContactFirstName.Validate();
            this.RequesterContactLastName.Validate();
            this.RequestorPhoneNumber.Validate();
            this.RequesterFacilityAddress1.Validate();
            this.RequesterFacilityZIP.Validate();
            DoesRequesterFacilityZIPCodeExists();
            this.RequesterFacilityCity.Validate();
            this.InsuranceType.Validate();
            this.InsuranceProviderName.Validate();
            // The policy number is validated only for insurance types "3", "5" and "7". For the
            // other types its inError flag is not changed here.
            if (this.InsuranceType.Value == "3" || this.InsuranceType.Value == "5" || this.InsuranceType.Value == "7")
            {
                this.InsurancePolicyNumber.Validate();
            }
            this.TransitionReason.Validate();
            this.TransitionFromFacilityName.Validate();
            this.TransitionFromContactFirstName.Validate();
            this.TransitionFromContactLastName.Validate();
            this.TransitionFromContactPhoneNumber.Validate();
            this.TransitionFromFacilityAddress1.Validate();
            this.TransitionFromFacilityZipCode.Validate();
            DoesTransitionFromFacilityZIPExists();
            this.TransitionFromFacilityCity.Validate();
            this.DeliveryDate.Validate();
            this.NeedByTimePicker.Validate(false);

            this.StartDate.Validate();
            this.Duration.Validate();

            this.ReadyCareFacilityName.Validate(false);
            this.ReadyCareContactFirstName.Validate(false);
            this.ReadyCareContactLastName.Validate(false);
            this.ReadyCareRequestorPhoneNumber.Validate(false);
            this.ReadyCareDeliveryAddress1.Validate(false);
            this.ReadyCareDeliveryZipCode.Validate(false);
            ReadyCareDoesDeliveryZIPCodeExists();
            this.HomeAgencyFacilityName.Validate(false);
            this.HomeAgencyFacilityPhoneNumber.Validate(true);
            this.HomeAgencyFacilityZip.Validate(true);
            this.PrimaryDressing.Validate();
            this.PrimaryDressingSize.Validate();


            // An empty prescription method list puts the header in error and skips the attachment
            // rules. The prescriber rules further down are skipped as well.
            if (this.PrescriptionMethod.Value.Count == 0)
            {
                this.PrescriptionHeader.inError = true;
            }
            else
            {
                this.PrescriptionHeader.inError = false;
                #region Validation rules for Prescription Method
                // For method "1", AllowDocScanning decides which attachment is required. With
                // scanning allowed and no scanned pages, AttachScannedDocument is in error and
                // AttachDocument is not. With scanning not allowed and no photos, AttachDocument
                // is in error and AttachScannedDocument is not. Having photos always clears
                // AttachDocument.
                if (this.PrescriptionMethod.Value[0] == "1")
                {
                    if (App.SessionState.Pictures != null && App.SessionState.Pictures.Count > 0)
                    {
                        this.AttachDocument.inError = false;
                    }
                    else
                    {
                        this.AttachDocument.inError = AppSettings.AllowDocScanning ? false : true;
                    }
                    if (App.SessionState.ScannedDocPages.Count == 0)
                    {
                        this.AttachScannedDocument.inError = AppSettings.AllowDocScanning ? true : false;
                    }
                    else
                    {
                        this.AttachScannedDocument.inError = false;
                    }

                }
                else
                {
                    // Any method other than "1" needs no attachment, so both attachment errors are
                    // cleared.
                    this.AttachDocument.inError = false;
                    this.AttachScannedDocument.inError = false;
                }
                #endregion
            }
            if (this.PrescriptionMethod.Value.Count > 0)
            {
                // Methods "1" and "2" require the prescriber name and NPI. Method "3" clears all
                // three errors and then validates only the NPI with the true argument. Any other
                // value leaves these flags as they were.
                switch (this.PrescriptionMethod.Value[0])
                {
                    case "1":
                    case "2":
                        #region
                        this.PrescriberFirstName.Validate();
                        this.PrescriberLastName.Validate();
                        this.PrescriberNPI.Validate();
                        break;
                    #endregion
                    case "3":
                        #region
                        this.PrescriberFirstName.inError = false;
                        this.PrescriberLastName.inError = false;
                        this.PrescriberNPI.inError = false;
                        this.PrescriberNPI.Validate(true);
                        #endregion
                        break;
                }
            }
            this.PrescriberEmail.Validate(false);
            this.DeliverySiteType.Validate();
            // Facility and attention-to names are checked only when delivery differs from the
            // patient address and both delivery sections are visible. Otherwise their errors are
            // cleared so hidden fields cannot block the submit.
            if (!this.IsDeliveryAddressSameAsPatient.Value && DeliveryAddressVisible && DeliveryVisible)
            {
                this.FacilityName.Validate();
                this.AttentionToName.Validate();
            }
            else
            {
                this.FacilityName.inError = false;
                this.AttentionToName.inError = false;
            }
            this.DeliveryAddress1.Validate();
            this.DeliveryZipCode.Validate();
            DoesDeliveryZIPCodeExists();
            this.DeliveryCity.Validate();
            #region ScrollIfError
            //PatientInformation
            if (ScrollIfError(this.PatientFirstName))
                return false;
            // The order of these checks decides which error is reported first: patient, insurance,
            // transition, order request, ReadyCare, home agency, requester, clinical and delivery.
            // Some fields here, such as PatientAddress2 and AdditionalSupplies, have no Validate
            // call above, so their check uses whatever inError state they already have.
            if (ScrollIfError(this.PatientLastName))
                return false;
            if (ScrollIfError(this.DateOfBirth))
                return false;
            if (ScrollIfError(this.PatientPhoneNumber))
                return false;
            if (ScrollIfError(this.PatientEmail))
                return false;
            if (ScrollIfError(this.PatientAddress1))
                return false;
            if (ScrollIfError(this.PatientAddress2))
                return false;
            if (ScrollIfError(this.PatientZipCode))
                return false;
            if (ScrollIfError(this.PatientCity))
                return false;
            if (ScrollIfError(this.InsuranceType))
                return false;
            if (ScrollIfError(this.InsuranceProviderName))
                return false;
            if (ScrollIfError(this.InsurancePolicyNumber))
                return false;


            //Transition
            if (ScrollIfError(this.TransitionReason))
                return false;
            if (ScrollIfError(this.TransitionFromFacilityName))
                return false;
            if (ScrollIfError(this.TransitionFromContactFirstName))
                return false;
            if (ScrollIfError(this.TransitionFromContactLastName))
                return false;
            if (ScrollIfError(this.TransitionFromContactPhoneNumber))
                return false;
            if (ScrollIfError(this.TransitionFromFacilityAddress1))
                return false;
            if (ScrollIfError(this.TransitionFromFacilityAddress2))
                return false;
            if (ScrollIfError(this.TransitionFromFacilityZipCode))
                return false;
            if (ScrollIfError(this.TransitionFromFacilityCity))
                return false;


            //OrderRequestinformation
            if (ScrollIfError(this.DeliveryDate))
                return false;

            if (ScrollIfError(this.NeedByTimePicker))
                return false;


            if (ScrollIfError(this.StartDate))
                return false;
            if (ScrollIfError(this.Duration))
                return false;

            //Ready Care
            if (ScrollIfError(this.ReadyCareFacilityName))
                return false;
            if (ScrollIfError(this.ReadyCareContactFirstName))
                return false;
            if (ScrollIfError(this.ReadyCareContactLastName))
                return false;
            if (ScrollIfError(this.ReadyCareRequestorPhoneNumber))
                return false;
            if (ScrollIfError(this.ReadyCareDeliveryAddress1))
                return false;
            if (ScrollIfError(this.ReadyCareDeliveryAddress2))
                return false;
            if (ScrollIfError(this.ReadyCareDeliveryZipCode))
                return false;
            if (ScrollIfError(this.ReadyCareDeliveryCity))
                return false;

            //Home Health agency
            if (ScrollIfError(this.HomeAgencyFacilityName))
                return false;
            if (ScrollIfError(this.HomeAgencyFacilityPhoneNumber))
                return false;
            if (ScrollIfError(this.HomeAgencyFacilityAddress1))
                return false;
            if (ScrollIfError(this.HomeAgencyFacilityAddress2))
                return false;

            if (ScrollIfError(this.HomeAgencyFacilityZip))
                return false;
            if (ScrollIfError(this.HomeAgencyFacilityCity))
                return false;

            ///RequesterInformation
            if (ScrollIfError(this.RequesterFacilityName))
                return false;
            if (ScrollIfError(this.RequesterContactFirstName))
                return false;
            if (ScrollIfError(this.RequesterContactLastName))
                return false;
            if (ScrollIfError(this.RequestorPhoneNumber))
                return false;
            if (ScrollIfError(this.RequesterFacilityAddress1))
                return false;
            if (ScrollIfError(this.RequesterFacilityAddress2))
                return false;

            if (ScrollIfError(this.RequesterFacilityZIP))
                return false;
            if (ScrollIfError(this.RequesterFacilityCity))
                return false;


            ///ClinicalInformation

            if (ScrollIfError(this.PrimaryDressing))
                return false;
            if (ScrollIfError(this.PrimaryDressingSize))
                return false;
            if (ScrollIfError(this.AdditionalSupplies))
                return false;
            // PrescriptionHeader and the two attachment entries are flags set directly in the
            // first pass, not by field Validate calls, so they are checked like any other field
            // here.
            if (ScrollIfError(this.PrescriptionHeader))
                return false;
            if (ScrollIfError(this.AttachDocument))
                return false;
            if (ScrollIfError(this.AttachScannedDocument))
                return false;

            if (ScrollIfError(this.PrescriberFirstName))
                return false;
            if (ScrollIfError(this.PrescriberLastName))
                return false;
            if (ScrollIfError(this.PrescriberNPI))
                return false;
            if (ScrollIfError(this.PrescriberEmail))
                return false;


            //Delivery site information
            if (ScrollIfError(this.DeliverySiteType))
                return false;

            if (ScrollIfError(this.FacilityName))
                return false;
            if (ScrollIfError(this.AttentionToName))
                return false;

            if (ScrollIfError(this.DeliveryAddress1))
                return false;
            if (ScrollIfError(this.DeliveryAddress2))
                return false;

            if (ScrollIfError(this.DeliveryZipCode))
                return false;
            if (ScrollIfError(this.DeliveryCity))
                return false;
            #endregion
            // Reached only when every field listed above reports no error.
            return true;
        }
        /// <summary>
        /// Each ZIP helper below follows one rule: when the field passed its own validation and is
        /// visible, its error becomes the opposite of a lookup flag kept on the page. For example,
        /// a well-formed "12345" with ReadyCareDeliveryZIPExists false becomes an error. A hidden
        /// field, or one already in error, is left as it is.
        /// </summary>
        void ReadyCareDoesDeliveryZIPCodeExists()
        {
            if (!this.ReadyCareDeliveryZipCode.inError && this.ReadyCareDeliveryZipCode.IsVisible)
            {
                this.ReadyCareDeliveryZipCode.inError = !this.ReadyCareDeliveryZIPExists;
            }
        }
        /// <summary>
        /// Same rule for the home agency ZIP, using HomeAgencyZIPExists.
        /// </summary>
        void HomeAgencyZIPCodeExists()
        {
            if (!this.HomeAgencyFacilityZip.inError && this.HomeAgencyFacilityZip.IsVisible)
            {
                this.HomeAgencyFacilityZip.inError = !this.HomeAgencyZIPExists;
            }
        }
        /// <summary>
        /// Same rule for the delivery site ZIP, using DeliveryZIPExists.
        /// </summary>
        void DoesDeliveryZIPCodeExists()
        {
            if (!this.DeliveryZipCode.inError && this.DeliveryZipCode.IsVisible)
            {
                this.DeliveryZipCode.inError = !this.DeliveryZIPExists;
            }
        }
        /// <summary>
        /// Same rule for the patient ZIP, using PatientZIPExists.
        /// </summary>
        void DoesPatientZIPCodeExists()
        {
            if (!this.PatientZipCode.inError && this.PatientZipCode.IsVisible)
            {
                this.PatientZipCode.inError = !this.PatientZIPExists;
            }
        }
        /// <summary>
        /// Same rule for the transition facility ZIP, using TransitionFromFacilityZIPExists.
        /// </summary>
        void DoesTransitionFromFacilityZIPExists()
        {
            if (!this.TransitionFromFacilityZipCode.inError && this.TransitionFromFacilityZipCode.IsVisible)
            {
                this.TransitionFromFacilityZipCode.inError = !this.TransitionFromFacilityZIPExists;
            }
        }
        /// <summary>
        /// Same rule for the requester facility ZIP, using the page's RequestorFaciltiyZIPExists
        /// flag.
        /// </summary>
        void DoesRequesterFacilityZIPCodeExists()
        {
            if (!this.RequesterFacilityZIP.inError && this.RequesterFacilityZIP.IsVisible)
            {
                this.RequesterFacilityZIP.inError = !this.RequestorFaciltiyZIPExists;
            }
        }
    }
}
