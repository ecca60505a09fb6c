/*
 * Declares five boolean bindable properties on the order page and, in UnRegisterEvents, releases
 * the page's event wiring across its form controls. The teardown runs the base page's cleanup
 * first, then visits the control fields one by one. For each control that exists, it calls the
 * control's own UnRegisterEvents where the code does so, and removes the page handlers hooked to
 * it. A few page handlers are shared: one accessory-click handler serves most text and picker
 * fields, one ZIP handler serves six ZIP fields, one picker handler serves four pickers and one
 * switch handler serves five switches. A handler that is subscribed elsewhere but left out here
 * stays referenced by its control.
 */
using HtmlAgilityPack;
using beldeLin.Controls.Controls;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using beldeLin.Controls;

namespace belroRel
{
    public partial class CreateOrderTherapyPage : iOnHEALINGBasePage
    {
        /// <summary>
        /// Defaults to true, while the four visibility properties below default to false. The
        /// getter expression names the instance property that this bindable property backs. The
        /// last callback casts the bindable object back to the page and copies each new value into
        /// IsZipCbaReadyCareAllowed, so a value set through a binding or SetValue also lands in
        /// that property.
        /// </summary>
        public static BindableProperty IsZipCbaReadyCareAllowedProperty = BindableProperty.Create<CreateOrderTherapyPage, bool>(p => p.IsZipCbaReadyCareAllowed, true, BindingMode.OneWay, null, null, (bindable, oldvalue, newvalue) => ((CreateOrderTherapyPage)bindable).IsZipCbaReadyCareAllowed = newvalue);
        /// <summary>
        /// Built the same way as the property above, with a false default, OneWay binding, no
        /// validation and a callback that writes the new value into RequestorVisible. The delivery,
        /// delivery-address and ReadyCare visibility properties on the next lines follow the
        /// identical pattern, each writing to the instance property of its own name.
        /// </summary>
        public static BindableProperty RequestorVisibleProperty = BindableProperty.Create<CreateOrderTherapyPage, bool>(p => p.RequestorVisible, false, BindingMode.OneWay, null, null, (bindable, oldvalue, newvalue) => ((CreateOrderTherapyPage)bindable).RequestorVisible = newvalue);
        public static BindableProperty DeliveryVisibleProperty = BindableProperty.Create<CreateOrderTherapyPage, bool>(p => p.DeliveryVisible, false, BindingMode.OneWay, null, null, (bindable, oldvalue, newvalue) => ((CreateOrderTherapyPage)bindable).DeliveryVisible = newvalue);
        public static BindableProperty DeliveryAddressVisibleProperty = BindableProperty.Create<CreateOrderTherapyPage, bool>(p => p.DeliveryAddressVisible, false, BindingMode.OneWay, null, null, (bindable, oldvalue, newvalue) => ((CreateOrderTherapyPage)bindable).DeliveryAddressVisible = newvalue);
        public static BindableProperty ReadyCareVisibleProperty = BindableProperty.Create<CreateOrderTherapyPage, bool>(p => p.ReadyCareVisible, false, BindingMode.OneWay, null, null, (bindable, oldvalue, newvalue) => ((CreateOrderTherapyPage)bindable).ReadyCareVisible = newvalue);
        /// <summary>
        /// Unregister events
        /// </summary>
        public override void UnRegisterEvents()
        {
            // Running the base teardown first releases whatever the base page subscribed to.
            // Leaving this call out would skip that cleanup whenever this override is used.
            base.UnRegisterEvents();
            // Each control is null-checked before it is touched, so the method does not throw when
            // a control field is unset, for example if teardown runs before the controls exist.
            // The same guard-then-detach pattern repeats for every control below.
            if (PatientFirstName != null)
            {
                // The control's own UnRegisterEvents runs first, and the page's handler is then
                // removed from AccessoryClickedEvent on the next line. That event holds a delegate
                // whose target is this page, so skipping the removal keeps the page reachable for
                // as long as the control is.
                PatientFirstName.UnRegisterEvents();
                PatientFirstName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (PatientLastName != null)
            {
                PatientLastName.UnRegisterEvents();
                PatientLastName.AccessoryClickedEvent -= OnAccessoryClickedEvent;

            }
            if (DateOfBirth != null)
            {
                DateOfBirth.UnRegisterEvents();
                DateOfBirth.AccessoryClickedEvent -= OnAccessoryClickedEvent;

            }
            if (PatientPhoneNumber != null)
            {
                PatientPhoneNumber.UnRegisterEvents();
                PatientPhoneNumber.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (PatientEmail != null)
            {
                PatientEmail.UnRegisterEvents();
                PatientEmail.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (PatientAddress1 != null)
            {
                PatientAddress1.UnRegisterEvents();
                PatientAddress1.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (PatientAddress2 != null)
            {
                PatientAddress2.UnRegisterEvents();
                PatientAddress2.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (PatientZipCode != null)
            {
                PatientZipCode.UnRegisterEvents();
                PatientZipCode.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                // PatientZipCode is one of six ZIP fields that share OnZIPChanged, together with
                // the transition facility, ReadyCare delivery, home agency, delivery and requester
                // ZIP fields. Each block removes only its own field's subscription, so the handler
                // stays attached to the other fields until their blocks run.
                PatientZipCode.TextChanged -= OnZIPChanged;
            }

            if (PatientCity != null)
            {
                PatientCity.UnRegisterEvents();
                PatientCity.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (InsuranceType != null)
            {
                InsuranceType.UnRegisterEvents();
                InsuranceType.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                // InsuranceType also carries the shared OnPickerSelectedIndexChanged handler,
                // which NeedByTimePicker, PrimaryDressing and DeliverySiteType use too. Both
                // removals are needed to release both of the page's subscriptions on this picker.
                InsuranceType.PickerSelectedIndexChanged -= OnPickerSelectedIndexChanged;
            }
            if (InsuranceProviderName != null)
            {
                InsuranceProviderName.UnRegisterEvents();
                InsuranceProviderName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (InsurancePolicyNumber != null)
            {
                InsurancePolicyNumber.UnRegisterEvents();
                InsurancePolicyNumber.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (IsTransition != null)
            {
                IsTransition.UnRegisterEvents();
                // Switches detach CustomSwitchToggled and not an accessory-click handler.
                // OnSwitchValueChanged is shared by this switch, IsTransitionAddressDelivery,
                // IsReadyCare, didKnowAdmisteringDressing and IsDeliveryAddressSameAsPatient.
                IsTransition.CustomSwitchToggled -= OnSwitchValueChanged;
            }
            if (TransitionReason != null)
            {
                TransitionReason.UnRegisterEvents();
                TransitionReason.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (TransitionFromFacilityName != null)
            {
                TransitionFromFacilityName.UnRegisterEvents();
                TransitionFromFacilityName.AccessoryClickedEvent -= OnAccessoryClickedEvent;

            }
            if (TransitionFromContactFirstName != null)
            {
                TransitionFromContactFirstName.UnRegisterEvents();
                TransitionFromContactFirstName.AccessoryClickedEvent -= OnAccessoryClickedEvent;

            }
            if (TransitionFromContactLastName != null)
            {
                TransitionFromContactLastName.UnRegisterEvents();
                TransitionFromContactLastName.AccessoryClickedEvent -= OnAccessoryClickedEvent;

            }
            if (TransitionFromContactPhoneNumber != null)
            {
                TransitionFromContactPhoneNumber.UnRegisterEvents();
                TransitionFromContactPhoneNumber.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (TransitionFromFacilityAddress1 != null)
            {
                TransitionFromFacilityAddress1.UnRegisterEvents();
                TransitionFromFacilityAddress1.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (TransitionFromFacilityAddress2 != null)
            {
                TransitionFromFacilityAddress2.UnRegisterEvents();
                TransitionFromFacilityAddress2.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (TransitionFromFacilityZipCode != null)
            {
                TransitionFromFacilityZipCode.UnRegisterEvents();
                TransitionFromFacilityZipCode.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                TransitionFromFacilityZipCode.TextChanged -= OnZIPChanged;
            }
            if (TransitionFromFacilityCity != null)
            {
                TransitionFromFacilityCity.UnRegisterEvents();
                TransitionFromFacilityCity.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (IsTransitionAddressDelivery != null)
            {
                IsTransitionAddressDelivery.UnRegisterEvents();
                IsTransitionAddressDelivery.CustomSwitchToggled -= OnSwitchValueChanged;
            }
            if (DeliveryDate != null)
            {
                DeliveryDate.UnRegisterEvents();
                DeliveryDate.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                // DeliveryDate is the only control here with a DateSelectedEvent handler removed.
                // Together with the accessory-click removal, the page drops two handlers from it.
                DeliveryDate.DateSelectedEvent -= OnDeliveryDateChanged;
            }
            if (NeedByTimePicker != null)
            {
                NeedByTimePicker.UnRegisterEvents();
                // The picker handler is removed here before the accessory-click handler, the
                // reverse of the other pickers. Because these are two separate events, the order
                // of the removals does not change the result.
                NeedByTimePicker.PickerSelectedIndexChanged -= OnPickerSelectedIndexChanged;
                NeedByTimePicker.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (StartDate != null)
            {
                StartDate.UnRegisterEvents();
                StartDate.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (Duration != null)
            {
                Duration.UnRegisterEvents();
                Duration.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            // IsReadyCare drops only the shared switch handler, while the ReadyCare facility,
            // serial, contact and delivery fields that follow each drop OnAccessoryClickedEvent.
            if (IsReadyCare != null)
            {
                IsReadyCare.UnRegisterEvents();
                IsReadyCare.CustomSwitchToggled -= OnSwitchValueChanged;
            }
            if (ReadyCareFacilityName != null)
            {
                ReadyCareFacilityName.UnRegisterEvents();
                ReadyCareFacilityName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (SerialNumber != null)
            {
                SerialNumber.UnRegisterEvents();
                SerialNumber.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (ReadyCareContactFirstName != null)
            {
                ReadyCareContactFirstName.UnRegisterEvents();
                ReadyCareContactFirstName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (ReadyCareContactLastName != null)
            {
                ReadyCareContactLastName.UnRegisterEvents();
                ReadyCareContactLastName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (ReadyCareRequestorPhoneNumber != null)
            {
                ReadyCareRequestorPhoneNumber.UnRegisterEvents();
                ReadyCareRequestorPhoneNumber.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (ReadyCareDeliveryAddress1 != null)
            {
                ReadyCareDeliveryAddress1.UnRegisterEvents();
                ReadyCareDeliveryAddress1.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (ReadyCareDeliveryAddress2 != null)
            {
                ReadyCareDeliveryAddress2.UnRegisterEvents();
                ReadyCareDeliveryAddress2.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (ReadyCareDeliveryZipCode != null)
            {
                ReadyCareDeliveryZipCode.UnRegisterEvents();
                ReadyCareDeliveryZipCode.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                ReadyCareDeliveryZipCode.TextChanged -= OnZIPChanged;
            }
            if (ReadyCareDeliveryCity != null)
            {
                ReadyCareDeliveryCity.UnRegisterEvents();
                ReadyCareDeliveryCity.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            // PrimaryDressing shares the picker handler with the other pickers, but
            // PrimaryDressingSize below has only the accessory-click handler removed.
            if (PrimaryDressing != null)
            {
                PrimaryDressing.UnRegisterEvents();
                PrimaryDressing.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                PrimaryDressing.PickerSelectedIndexChanged -= OnPickerSelectedIndexChanged;
            }
            if (PrimaryDressingSize != null)
            {
                PrimaryDressingSize.UnRegisterEvents();
                PrimaryDressingSize.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (AdditionalSupplies != null)
            {
                AdditionalSupplies.UnRegisterEvents();
                AdditionalSupplies.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (PrescriptionMethod != null)
            {
                PrescriptionMethod.UnRegisterEvents();
                // PrescriptionMethod has only its SelectionChanged handler removed; no
                // accessory-click handler is detached from it.
                PrescriptionMethod.SelectionChanged -= OnPrescriptionMethodSelectionChanged;
            }
            if (PrescriberFirstName != null)
            {
                PrescriberFirstName.UnRegisterEvents();
                PrescriberFirstName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (PrescriberLastName != null)
            {
                PrescriberLastName.UnRegisterEvents();
                PrescriberLastName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (PrescriberNPI != null)
            {
                PrescriberNPI.UnRegisterEvents();
                PrescriberNPI.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (PrescriberEmail != null)
            {
                PrescriberEmail.UnRegisterEvents();
                PrescriberEmail.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (didKnowAdmisteringDressing != null)
            {
                didKnowAdmisteringDressing.UnRegisterEvents();
                didKnowAdmisteringDressing.CustomSwitchToggled -= OnSwitchValueChanged;
            }
            if (HomeAgencyFacilityName != null)
            {
                HomeAgencyFacilityName.UnRegisterEvents();
                HomeAgencyFacilityName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (HomeAgencyFacilityPhoneNumber != null)
            {
                HomeAgencyFacilityPhoneNumber.UnRegisterEvents();
                HomeAgencyFacilityPhoneNumber.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (HomeAgencyFacilityAddress1 != null)
            {
                HomeAgencyFacilityAddress1.UnRegisterEvents();
                HomeAgencyFacilityAddress1.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (HomeAgencyFacilityAddress2 != null)
            {
                HomeAgencyFacilityAddress2.UnRegisterEvents();
                HomeAgencyFacilityAddress2.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (HomeAgencyFacilityZip != null)
            {
                HomeAgencyFacilityZip.UnRegisterEvents();
                HomeAgencyFacilityZip.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                HomeAgencyFacilityZip.TextChanged -= OnZIPChanged;
            }
            if (HomeAgencyFacilityCity != null)
            {
                HomeAgencyFacilityCity.UnRegisterEvents();
                HomeAgencyFacilityCity.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            // DeliverySiteType is the last of the four pickers sharing
            // OnPickerSelectedIndexChanged. After this block, that handler is no longer removed
            // from any later control.
            if (DeliverySiteType != null)
            {
                DeliverySiteType.UnRegisterEvents();
                DeliverySiteType.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                DeliverySiteType.PickerSelectedIndexChanged -= OnPickerSelectedIndexChanged;
            }
            if (IsDeliveryAddressSameAsPatient != null)
            {
                IsDeliveryAddressSameAsPatient.UnRegisterEvents();
                IsDeliveryAddressSameAsPatient.CustomSwitchToggled -= OnSwitchValueChanged;
            }
            if (FacilityName != null)
            {
                FacilityName.UnRegisterEvents();
                FacilityName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (AttentionToName != null)
            {
                AttentionToName.UnRegisterEvents();
                AttentionToName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (DeliveryAddress1 != null)
            {
                DeliveryAddress1.UnRegisterEvents();
                DeliveryAddress1.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (DeliveryAddress2 != null)
            {
                DeliveryAddress2.UnRegisterEvents();
                DeliveryAddress2.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (DeliveryZipCode != null)
            {
                DeliveryZipCode.UnRegisterEvents();
                DeliveryZipCode.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                DeliveryZipCode.TextChanged -= OnZIPChanged;
            }
            if (DeliveryCity != null)
            {
                DeliveryCity.UnRegisterEvents();
                DeliveryCity.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
           
            if (AttachDocument != null)
            {
                AttachDocument.UnRegisterEvents();
                // Both attachment controls share CommandLabelClicked on CommandLabelTapped, not an
                // accessory-click handler. The next block removes the same handler from the
                // scanned-document control.
                AttachDocument.CommandLabelTapped -= CommandLabelClicked;
            }
            if (AttachScannedDocument != null)
            {
                AttachScannedDocument.UnRegisterEvents();
                AttachScannedDocument.CommandLabelTapped -= CommandLabelClicked;
            }

            if (Submit != null)
            {
                // Submit has only its Clicked handler removed, with no UnRegisterEvents call on
                // the control itself. Dropping this line would leave OnSubmitEvent attached to the
                // button.
                Submit.Clicked -= OnSubmitEvent;
            }
            // The requester fields are detached after Submit. Each block here is independent of
            // the others, so the position of a block in this list does not affect which handlers
            // end up removed.
            if (RequesterFacilityName != null)
            {
                RequesterFacilityName.UnRegisterEvents();
                RequesterFacilityName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (RequesterContactFirstName != null)
            {
                RequesterContactFirstName.UnRegisterEvents();
                RequesterContactFirstName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (RequesterContactLastName != null)
            {
                RequesterContactLastName.UnRegisterEvents();
                RequesterContactLastName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (RequestorPhoneNumber != null)
            {
                RequestorPhoneNumber.UnRegisterEvents();
                RequestorPhoneNumber.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (RequesterFacilityAddress1 != null)
            {
                RequesterFacilityAddress1.UnRegisterEvents();
                RequesterFacilityAddress1.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (RequesterFacilityAddress2 != null)
            {
                RequesterFacilityAddress2.UnRegisterEvents();
                RequesterFacilityAddress2.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (RequesterFacilityZIP != null)
            {
                RequesterFacilityZIP.UnRegisterEvents();
                RequesterFacilityZIP.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                // RequesterFacilityZIP is the last of the six ZIP fields, so once this line runs,
                // OnZIPChanged has been removed from each ZIP field this method handles.
                RequesterFacilityZIP.TextChanged -= OnZIPChanged;
            }
            if (RequesterFacilityCity != null)
            {
                RequesterFacilityCity.UnRegisterEvents();
                RequesterFacilityCity.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (PopupSendContinueOrder != null)
            {
                // The popup has only PopupButtontappedEvent removed from OnPopupButtonTapped; no
                // UnRegisterEvents call is made on it.
                PopupSendContinueOrder.OnPopupButtonTapped -= PopupButtontappedEvent;
            }
            if (InfoButton != null)
            {
                InfoButton.UnRegisterEvents();
                // InfoButton runs its own UnRegisterEvents and then drops InfoButton_Clicked, the
                // last page handler this method releases.
                InfoButton.Clicked -= InfoButton_Clicked;
            }
        }
    }
}
