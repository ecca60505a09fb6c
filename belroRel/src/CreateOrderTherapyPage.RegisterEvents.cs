/*
 * Connects the order-therapy page's controls to its handlers, after the base page has registered
 * its own events. Each control is checked for null, its own RegisterEvents runs, and then the page
 * subscribes shared handlers. OnAccessoryClickedEvent serves most input fields, OnZIPChanged the
 * six ZIP fields, OnSwitchValueChanged the five switches and OnPickerSelectedIndexChanged four
 * pickers. The delivery date, prescription method, attachment labels, submit button, popup and
 * info button each get their own handler. The info button handler shows a translated alert and
 * swallows any exception raised while showing it.
 */
using System;
using beldeLin.Languages;

namespace belroRel
{
	public partial class CreateOrderTherapyPage : iOnHEALINGBasePage
	{
		/// <summary>
		/// Every subscription here uses +=, which adds a delegate each time, so running this method
		/// twice on the same page makes each handler fire twice per event unless something removes
		/// the earlier subscriptions first.
		/// </summary>
		public override void RegisterEvents()
		{
			// The base page's registration runs before any page-specific wiring, so base
			// subscriptions are in place first; dropping this call would leave only the handlers
			// attached below.
			base.RegisterEvents();

			// Each control is null-checked, so a layout that lacks any given field is skipped
			// instead of throwing, and the remaining fields are still wired.
			if (PatientFirstName != null)
			{
				// The control's own RegisterEvents runs before the page attaches its handler; this
				// two-step pattern repeats for every field below except Submit and
				// PopupSendContinueOrder, which only receive the page's handler.
				PatientFirstName.RegisterEvents();
				// OnAccessoryClickedEvent is one handler shared by nearly every text, date and
				// picker field in this method, so a change to it affects all of those fields at
				// once.
				PatientFirstName.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (PatientLastName != null)
			{
				PatientLastName.RegisterEvents();
				PatientLastName.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (DateOfBirth != null)
			{
				DateOfBirth.RegisterEvents();
				DateOfBirth.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (PatientPhoneNumber != null)
			{
				PatientPhoneNumber.RegisterEvents();
				PatientPhoneNumber.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (PatientEmail != null)
			{
				PatientEmail.RegisterEvents();
				PatientEmail.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (PatientAddress1 != null)
			{
				PatientAddress1.RegisterEvents();
				PatientAddress1.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (PatientAddress2 != null)
			{
				PatientAddress2.RegisterEvents();
				PatientAddress2.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (PatientZipCode != null)
			{
				PatientZipCode.RegisterEvents();
				PatientZipCode.AccessoryClickedEvent += OnAccessoryClickedEvent;
				// ZIP fields also raise TextChanged to OnZIPChanged; the same handler is attached
				// to the patient, transition facility, home agency, ready-care delivery, delivery
				// and requester ZIP fields.
				PatientZipCode.TextChanged += OnZIPChanged;
			}

			if (PatientCity != null)
			{
				PatientCity.RegisterEvents();
				PatientCity.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (InsuranceType != null)
			{
				InsuranceType.RegisterEvents();
				InsuranceType.AccessoryClickedEvent += OnAccessoryClickedEvent;
				// InsuranceType is one of four pickers routed to OnPickerSelectedIndexChanged,
				// together with NeedByTimePicker, PrimaryDressing and DeliverySiteType.
				InsuranceType.PickerSelectedIndexChanged += OnPickerSelectedIndexChanged;
			}

			if (InsuranceProviderName != null)
			{
				InsuranceProviderName.RegisterEvents();
				InsuranceProviderName.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (InsurancePolicyNumber != null)
			{
				InsurancePolicyNumber.RegisterEvents();
				InsurancePolicyNumber.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (IsTransition != null)
			{
				IsTransition.RegisterEvents();
				// Switches raise CustomSwitchToggled rather than AccessoryClickedEvent, so they
				// get no accessory handler; OnSwitchValueChanged is shared by IsTransition,
				// IsTransitionAddressDelivery, didKnowAdmisteringDressing, IsReadyCare and
				// IsDeliveryAddressSameAsPatient.
				IsTransition.CustomSwitchToggled += OnSwitchValueChanged;
			}

			if (TransitionReason != null)
			{
				TransitionReason.RegisterEvents();
				TransitionReason.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (TransitionFromFacilityName != null)
			{
				TransitionFromFacilityName.RegisterEvents();
				TransitionFromFacilityName.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (TransitionFromContactFirstName != null)
			{
				TransitionFromContactFirstName.RegisterEvents();
				TransitionFromContactFirstName.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (TransitionFromContactLastName != null)
			{
				TransitionFromContactLastName.RegisterEvents();
				TransitionFromContactLastName.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (TransitionFromContactPhoneNumber != null)
			{
				TransitionFromContactPhoneNumber.RegisterEvents();
				TransitionFromContactPhoneNumber.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (TransitionFromFacilityAddress1 != null)
			{
				TransitionFromFacilityAddress1.RegisterEvents();
				TransitionFromFacilityAddress1.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (TransitionFromFacilityAddress2 != null)
			{
				TransitionFromFacilityAddress2.RegisterEvents();
				TransitionFromFacilityAddress2.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (TransitionFromFacilityZipCode != null)
			{
				TransitionFromFacilityZipCode.RegisterEvents();
				TransitionFromFacilityZipCode.AccessoryClickedEvent += OnAccessoryClickedEvent;
				// The transition facility ZIP feeds the same OnZIPChanged as the patient ZIP, so
				// one handler covers both address blocks.
				TransitionFromFacilityZipCode.TextChanged += OnZIPChanged;
			}

			if (TransitionFromFacilityCity != null)
			{
				TransitionFromFacilityCity.RegisterEvents();
				TransitionFromFacilityCity.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (IsTransitionAddressDelivery != null)
			{
				IsTransitionAddressDelivery.RegisterEvents();
				// Shares OnSwitchValueChanged with IsTransition above, so toggling either switch
				// runs the same handler.
				IsTransitionAddressDelivery.CustomSwitchToggled += OnSwitchValueChanged;
			}

			if (didKnowAdmisteringDressing != null)
			{
				didKnowAdmisteringDressing.RegisterEvents();
				didKnowAdmisteringDressing.CustomSwitchToggled += OnSwitchValueChanged;
			}

			if (HomeAgencyFacilityName != null)
			{
				HomeAgencyFacilityName.RegisterEvents();
				HomeAgencyFacilityName.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (HomeAgencyFacilityPhoneNumber != null)
			{
				HomeAgencyFacilityPhoneNumber.RegisterEvents();
				HomeAgencyFacilityPhoneNumber.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (HomeAgencyFacilityAddress1 != null)
			{
				HomeAgencyFacilityAddress1.RegisterEvents();
				HomeAgencyFacilityAddress1.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (HomeAgencyFacilityAddress2 != null)
			{
				HomeAgencyFacilityAddress2.RegisterEvents();
				HomeAgencyFacilityAddress2.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (HomeAgencyFacilityZip != null)
			{
				HomeAgencyFacilityZip.RegisterEvents();
				HomeAgencyFacilityZip.AccessoryClickedEvent += OnAccessoryClickedEvent;
				// The home agency ZIP is the third field wired to OnZIPChanged.
				HomeAgencyFacilityZip.TextChanged += OnZIPChanged;
			}

			if (HomeAgencyFacilityCity != null)
			{
				HomeAgencyFacilityCity.RegisterEvents();
				HomeAgencyFacilityCity.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (DeliveryDate != null)
			{
				DeliveryDate.RegisterEvents();
				DeliveryDate.AccessoryClickedEvent += OnAccessoryClickedEvent;
				// Only DeliveryDate gets a DateSelectedEvent handler; StartDate below gets just
				// the accessory handler, so picking a start date triggers no page handler from
				// this method.
				DeliveryDate.DateSelectedEvent += OnDeliveryDateChanged;
			}

			if (NeedByTimePicker != null)
			{
				NeedByTimePicker.RegisterEvents();
				// NeedByTimePicker attaches its picker-change handler before its accessory
				// handler, the reverse of the other pickers; the two are separate events, so this
				// order only matters when they are raised.
				NeedByTimePicker.PickerSelectedIndexChanged += OnPickerSelectedIndexChanged;
				NeedByTimePicker.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (StartDate != null)
			{
				StartDate.RegisterEvents();
				StartDate.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (Duration != null)
			{
				Duration.RegisterEvents();
				Duration.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (IsReadyCare != null)
			{
				IsReadyCare.RegisterEvents();
				// IsReadyCare shares OnSwitchValueChanged with the other switches.
				IsReadyCare.CustomSwitchToggled += OnSwitchValueChanged;
			}

			if (ReadyCareFacilityName != null)
			{
				ReadyCareFacilityName.RegisterEvents();
				ReadyCareFacilityName.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (SerialNumber != null)
			{
				SerialNumber.RegisterEvents();
				SerialNumber.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (ReadyCareContactFirstName != null)
			{
				ReadyCareContactFirstName.RegisterEvents();
				ReadyCareContactFirstName.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (ReadyCareContactLastName != null)
			{
				ReadyCareContactLastName.RegisterEvents();
				ReadyCareContactLastName.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (ReadyCareRequestorPhoneNumber != null)
			{
				ReadyCareRequestorPhoneNumber.RegisterEvents();
				ReadyCareRequestorPhoneNumber.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (ReadyCareDeliveryAddress1 != null)
			{
				ReadyCareDeliveryAddress1.RegisterEvents();
				ReadyCareDeliveryAddress1.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (ReadyCareDeliveryAddress2 != null)
			{
				ReadyCareDeliveryAddress2.RegisterEvents();
				ReadyCareDeliveryAddress2.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (ReadyCareDeliveryZipCode != null)
			{
				ReadyCareDeliveryZipCode.RegisterEvents();
				ReadyCareDeliveryZipCode.AccessoryClickedEvent += OnAccessoryClickedEvent;
				// The ready-care delivery ZIP also goes to the shared OnZIPChanged.
				ReadyCareDeliveryZipCode.TextChanged += OnZIPChanged;
			}

			if (ReadyCareDeliveryCity != null)
			{
				ReadyCareDeliveryCity.RegisterEvents();
				ReadyCareDeliveryCity.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (PrimaryDressing != null)
			{
				PrimaryDressing.RegisterEvents();
				PrimaryDressing.AccessoryClickedEvent += OnAccessoryClickedEvent;
				// PrimaryDressing raises picker changes to the shared picker handler, while
				// PrimaryDressingSize below gets only the accessory handler.
				PrimaryDressing.PickerSelectedIndexChanged += OnPickerSelectedIndexChanged;
			}

			if (PrimaryDressingSize != null)
			{
				PrimaryDressingSize.RegisterEvents();
				PrimaryDressingSize.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (AdditionalSupplies != null)
			{
				AdditionalSupplies.RegisterEvents();
				AdditionalSupplies.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (PrescriptionMethod != null)
			{
				PrescriptionMethod.RegisterEvents();
				// PrescriptionMethod raises SelectionChanged to its own handler and gets no
				// accessory handler.
				PrescriptionMethod.SelectionChanged += OnPrescriptionMethodSelectionChanged;
			}

			if (PrescriberFirstName != null)
			{
				PrescriberFirstName.RegisterEvents();
				PrescriberFirstName.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (PrescriberLastName != null)
			{
				PrescriberLastName.RegisterEvents();
				PrescriberLastName.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (PrescriberNPI != null)
			{
				PrescriberNPI.RegisterEvents();
				PrescriberNPI.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (PrescriberEmail != null)
			{
				PrescriberEmail.RegisterEvents();
				PrescriberEmail.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (DeliverySiteType != null)
			{
				DeliverySiteType.RegisterEvents();
				DeliverySiteType.AccessoryClickedEvent += OnAccessoryClickedEvent;
				// DeliverySiteType is the fourth and last picker routed to
				// OnPickerSelectedIndexChanged.
				DeliverySiteType.PickerSelectedIndexChanged += OnPickerSelectedIndexChanged;
			}

			if (IsDeliveryAddressSameAsPatient != null)
			{
				IsDeliveryAddressSameAsPatient.RegisterEvents();
				// The last of the five switches wired to OnSwitchValueChanged.
				IsDeliveryAddressSameAsPatient.CustomSwitchToggled += OnSwitchValueChanged;
			}

			if (FacilityName != null)
			{
				FacilityName.RegisterEvents();
				FacilityName.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (AttentionToName != null)
			{
				AttentionToName.RegisterEvents();
				AttentionToName.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (DeliveryAddress1 != null)
			{
				DeliveryAddress1.RegisterEvents();
				DeliveryAddress1.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (DeliveryAddress2 != null)
			{
				DeliveryAddress2.RegisterEvents();
				DeliveryAddress2.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (DeliveryZipCode != null)
			{
				DeliveryZipCode.RegisterEvents();
				DeliveryZipCode.AccessoryClickedEvent += OnAccessoryClickedEvent;
				// The delivery ZIP is another field sharing OnZIPChanged with the address blocks
				// above.
				DeliveryZipCode.TextChanged += OnZIPChanged;
			}

			if (DeliveryCity != null)
			{
				DeliveryCity.RegisterEvents();
				DeliveryCity.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (AttachDocument != null)
			{
				AttachDocument.RegisterEvents();
				// Both attachment rows, this one and AttachScannedDocument, send
				// CommandLabelTapped to the same CommandLabelClicked handler.
				AttachDocument.CommandLabelTapped += CommandLabelClicked;
			}

			if (AttachScannedDocument != null)
			{
				AttachScannedDocument.RegisterEvents();
				AttachScannedDocument.CommandLabelTapped += CommandLabelClicked;
			}

			if (Submit != null)
			{
				// Submit's own RegisterEvents is not called here; the page only attaches its click
				// handler.
				Submit.Clicked += OnSubmitEvent;
			}

			if (RequesterFacilityName != null)
			{
				RequesterFacilityName.RegisterEvents();
				RequesterFacilityName.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (RequesterContactFirstName != null)
			{
				RequesterContactFirstName.RegisterEvents();
				RequesterContactFirstName.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (RequesterContactLastName != null)
			{
				RequesterContactLastName.RegisterEvents();
				RequesterContactLastName.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (RequestorPhoneNumber != null)
			{
				RequestorPhoneNumber.RegisterEvents();
				RequestorPhoneNumber.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (RequesterFacilityAddress1 != null)
			{
				RequesterFacilityAddress1.RegisterEvents();
				RequesterFacilityAddress1.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (RequesterFacilityAddress2 != null)
			{
				RequesterFacilityAddress2.RegisterEvents();
				RequesterFacilityAddress2.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (RequesterFacilityZIP != null)
			{
				RequesterFacilityZIP.RegisterEvents();
				RequesterFacilityZIP.AccessoryClickedEvent += OnAccessoryClickedEvent;
				// The requester ZIP is the sixth and last field wired to OnZIPChanged.
				RequesterFacilityZIP.TextChanged += OnZIPChanged;
			}

			if (RequesterFacilityCity != null)
			{
				RequesterFacilityCity.RegisterEvents();
				RequesterFacilityCity.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (PopupSendContinueOrder != null)
			{
				// The popup gets only the button-tap subscription, with no RegisterEvents call on
				// it.
				PopupSendContinueOrder.OnPopupButtonTapped += PopupButtontappedEvent;
			}

			if (InfoButton != null)
			{
				InfoButton.RegisterEvents();
				// InfoButton runs its own RegisterEvents and then routes Clicked to
				// InfoButton_Clicked below.
				InfoButton.Clicked += InfoButton_Clicked;
			}
		}

		/// <summary>
		/// Shows the VacOrderInfoText message in an OK alert with no title, styled with ThemeColor.
		/// </summary>
		private void InfoButton_Clicked(object sender, EventArgs e)
		{
			try
			{
				// The text is translated when the button is tapped, so the alert uses whatever
				// language is active at that moment.
				DisplayOKAlertWithoutTitle(Internationalization.Translate(VacOrderInfoText),
				ThemeColor, false);
			}
			catch (Exception ex)
			{
				// The message and stack trace are joined into a discard, so an exception from
				// translating or showing the alert is swallowed and the tap has no visible effect.
				_ = ex.Message + "\n" + ex.StackTrace;
			}
		}
	}
}
