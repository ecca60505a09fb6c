/*
 * Declares the state of the partial page class CreateOrderTherapyPage, which derives from
 * iOnHEALINGBasePage. The state is one field per form control, grouped by comments into sections
 * such as patient, insurance, transition, therapy, prescriber and delivery, plus boolean flags and
 * string keys for localization lookup. Nothing here initializes a field, so each control and the
 * list start as null and each flag starts as false. Six address groups share one shape: two
 * address lines, a zip entry and a city picker, each with a matching ZIPExists flag. Most
 * constants hold a string equal to their own name, and the lookup receives that literal text.
 */
using System.Collections.Generic;
using beldeLin.Controls;
using beldeLin.Utilities.ScanBot;

namespace belroRel
{
    public partial class CreateOrderTherapyPage : iOnHEALINGBasePage
    {
        /// <summary>
        /// Holds PickerOption entries from beldeLin.Controls, qualified in full here. With no
        /// initializer it stays null until assigned, so reading its items before then throws.
        /// </summary>
        private List<beldeLin.Controls.PickerOption> timeValues;

        // Patient//
        private InfoHeader Header;
        /// <summary>
        /// The type Header here is the section header control. It is separate from the field named
        /// Header above, which is an InfoHeader. In a type position C# resolves the name to the
        /// type, so the field does not hide it.
        /// </summary>
        private Header PatientHeader;
        /// <summary>
        /// Patient identity and contact entries. Every one is a TextEntryField except the date of
        /// birth, which uses AdvancedDatePickerField.
        /// </summary>
        private TextEntryField PatientFirstName;
        private TextEntryField PatientLastName;
        private AdvancedDatePickerField DateOfBirth;
        private TextEntryField PatientPhoneNumber;
        private TextEntryField PatientEmail;
        private TextEntryField PatientAddress1;
        private TextEntryField PatientAddress2;
        /// <summary>
        /// The zip is free text while the city is a picker. The Patient, ReadyCare delivery,
        /// Requester facility, Transition from facility, HomeAgency facility and Delivery groups
        /// all pair an entry with a picker this way.
        /// </summary>
        private TextEntryField PatientZipCode;
        private TextPickerField PatientCity;
        private Header InsuranceHeader;
        /// <summary>
        /// The insurance type is chosen from a picker, while the provider name and policy number
        /// are typed in.
        /// </summary>
        private TextPickerField InsuranceType;
        private TextEntryField InsuranceProviderName;
        private TextEntryField InsurancePolicyNumber;
     
        // ReadyProductOrder//
        private Header ReadyCareHeader;
        /// <summary>
        /// A FieldView, not a Header, kept beside ReadyCareHeader. It has its own label key,
        /// CreateOrderTherapyReadyCareNotAllowedHeader.
        /// </summary>
        private FieldView NotAllowedReadyCareHeader;
        /// <summary>
        /// A LabeledSwitch whose label key is CreateOrderTherapyIsReadyCare.
        /// </summary>
        private LabeledSwitch IsReadyCare;
        private TextEntryField SerialNumber;
        private TextEntryField ReadyCareFacilityName;
        private TextEntryField ReadyCareContactFirstName;
        private TextEntryField ReadyCareContactLastName;
        /// <summary>
        /// Names here mix the spellings Requester and Requestor, for example RequestorPhoneNumber
        /// and RequestorFaltiyZIPExists. A search by one spelling misses the others.
        /// </summary>
        private TextEntryField ReadyCareRequestorPhoneNumber;
        private TextEntryField ReadyCareDeliveryAddress1;
        private TextEntryField ReadyCareDeliveryAddress2;
        private TextEntryField ReadyCareDeliveryZipCode;
        private TextPickerField ReadyCareDeliveryCity;

        // Requestor//
        private Header RequesterHeader;
        /// <summary>
        /// The requester section has a ContentFrame field next to its header. Delivery also has
        /// one, and HomeAgency uses ContentFrameNoShadow.
        /// </summary>
        private ContentFrame RequesterFrame;
        private TextEntryField RequesterFacilityName;
        private TextEntryField RequesterContactFirstName;
        private TextEntryField RequesterContactLastName;
        private TextEntryField RequestorPhoneNumber;
        private TextEntryField RequesterFacilityAddress1;
        private TextEntryField RequesterFacilityAddress2;
        private TextEntryField RequesterFacilityZIP;
        private TextPickerField RequesterFacilityCity;

        // Transiton//
        private Header TransitionHeader;
        /// <summary>
        /// The transition section has two switches, IsTransition and IsTransitionAddressDelivery.
        /// Its reason is a picker, and its facility address follows the shared
        /// entry-and-city-picker shape.
        /// </summary>
        private LabeledSwitch IsTransition;
        private TextPickerField TransitionReason;
        private TextEntryField TransitionFromFacilityName;
        private TextEntryField TransitionFromContactFirstName;
        private TextEntryField TransitionFromContactLastName;
        private TextEntryField TransitionFromContactPhoneNumber;
        private TextEntryField TransitionFromFacilityAddress1;
        private TextEntryField TransitionFromFacilityAddress2;
        private TextEntryField TransitionFromFacilityZipCode;
        private TextPickerField TransitionFromFacilityCity;
        /// <summary>
        /// Its label key, by name, is CreateOrderTherapyTransitionAddressSameAsDelivery.
        /// </summary>
        private LabeledSwitch IsTransitionAddressDelivery;

        // Therapy//
        private Header TherapyHeader;
        /// <summary>
        /// Delivery and start dates use AdvancedDatePickerField, while the need-by time and the
        /// duration are TextPickerField choices.
        /// </summary>
        private AdvancedDatePickerField DeliveryDate;
        private TextPickerField NeedByTimePicker;
        private AdvancedDatePickerField StartDate;
        private TextPickerField Duration;
        
        // Dressing//
        private Header DressingHeader;
        /// <summary>
        /// Dressing, dressing size and supplies are all pickers, so none of them accepts free text.
        /// </summary>
        private TextPickerField PrimaryDressing;
        private TextPickerField PrimaryDressingSize;
        private TextPickerField AdditionalSupplies;
         
        // Prescription//
        private Header PrescriptionHeader;
        /// <summary>
        /// The prescription method is a single RadioButtonGroup. Its label key is
        /// CreateOrderTherapyPrescriptionMethod.
        /// </summary>
        private RadioButtonGroup PrescriptionMethod;
        
        // Prescriber//
        private Header PrescriberHeader;
        /// <summary>
        /// First name, last name and NPI each have two label keys, a plain one and an Optional one.
        /// The email has only the plain key.
        /// </summary>
        private TextEntryField PrescriberFirstName;
        private TextEntryField PrescriberLastName;
        private TextEntryField PrescriberNPI;
        private TextEntryField PrescriberEmail;

        // HomeHealthAgency//
        private Header HomeAgencyHeader;
        /// <summary>
        /// A LabeledSwitch sits in this section beside HomeAgencyFrame, a ContentFrameNoShadow that
        /// holds the facility entries in the group's field list.
        /// </summary>
        private LabeledSwitch didKnowAdmisteringDressing;
        private ContentFrameNoShadow HomeAgencyFrame;
        private TextEntryField HomeAgencyFacilityName;
        private TextEntryField HomeAgencyFacilityPhoneNumber;
        private TextEntryField HomeAgencyFacilityAddress1;
        private TextEntryField HomeAgencyFacilityAddress2;
        private TextEntryField HomeAgencyFacilityZip;
        private TextPickerField HomeAgencyFacilityCity;

        //Attach Document
        private Header AttachDocumentHeader;
        /// <summary>
        /// Both attach actions are CommandLabels, with label keys CreateOrderTherapyAttachDocument
        /// and CreateOrderTherapyAttachScannedDocument.
        /// </summary>
        private CommandLabel AttachDocument;
        private CommandLabel AttachScannedDocument;

        // Delivery//
        private Header DeliveryHeader;
        /// <summary>
        /// The delivery section pairs a ContentFrame with a nested ContentFrameNoShadow for the
        /// address. A LabeledSwitch for matching the patient address sits between them.
        /// </summary>
        private ContentFrame DeliveryFrame;
        private TextPickerField DeliverySiteType;
        /// <summary>
        /// The matching label key is CreateOrderTherapyIsPatientAddressSameAsDelivery, whose word
        /// order differs from this field's name.
        /// </summary>
        private LabeledSwitch IsDeliveryAddressSameAsPatient;
        private ContentFrameNoShadow DeliveryAddressFrame;
        /// <summary>
        /// FacilityName and AttentionToName carry no group prefix, unlike the ReadyCare, Requester
        /// and Transition facility names.
        /// </summary>
        private TextEntryField FacilityName;
        private TextEntryField AttentionToName;
        private TextEntryField DeliveryAddress1;
        private TextEntryField DeliveryAddress2;
        private TextEntryField DeliveryZipCode;
        private TextPickerField DeliveryCity;

        //Instructions
        private iOnImageButton InfoButton;

        //Therapy info
        private ContentFrame TherapyInfoImageFrame;

        // Delivery Notes//
        private Header NotesHeader;
        /// <summary>
        /// Notes use a TextEditorField, the only editor-type control in the page's fields.
        /// </summary>
        private TextEditorField Notes;

        // Send Order Button//
        private Xamarin.Forms.Button Submit;

        /// <summary>
        /// Qualified through the nested namespace beldeLin.Controls.Controls. The popup keys
        /// CreateOrderTherapyPopupSendContinueOrderHeader, Text, SndBtnText and ContBtnText match
        /// it by name.
        /// </summary>
        private beldeLin.Controls.Controls.CustomPopup PopupSendContinueOrder;
        /// <summary>
        /// Both flags start as false. The name casing differs between them (Cba and CBA).
        /// </summary>
        private bool _IsZipCba;
        private bool _IsInsuranceCBA;
        /// <summary>
        /// Declared without an access modifier, so C# makes it private. It starts as null like the
        /// controls.
        /// </summary>
        IScanbotSdkFeatureService ScanbotSdkFeatureService;
        /// <summary>
        /// One ZIPExists flag per address group, six in all, each false until set.
        /// </summary>
        private bool ReadyCareDeliveryZIPExists;
        private bool DeliveryZIPExists;
        private bool HomeAgencyZIPExists;
        private bool PatientZIPExists;
        private bool TransitionFromFacilityZIPExists;
        private bool RequestorFaciltiyZIPExists;
        /// <summary>
        /// Three copying flags, each false by default. Their names cover copying from transition to
        /// ReadyCare, copying in general, and copying the transition address.
        /// </summary>
        private bool OnCopyingAddressFromTransitionToReadyCare;
        private bool OnCopyingAddress;
        private bool OnCopyingTransitionAddress;

        /// <summary>
        /// Populating flags exist for delivery, from-transition, requester, ReadyCare and home
        /// agency zips. That makes five, with none for the patient group.
        /// </summary>
        private bool PopulatingDeliveryZip;
        private bool PopulatingFromTransitionZip;
        private bool PopulatingRequesterZip;
        private bool PopulatingReadyCareZip;
        private bool PopulatingHomeAgencyZip;

        //string for localization Lookup
        private const string CreateOrderTherapyTitle = "CreateOrderTherapyTitle";
        private const string CreateOrderTherapyBackTitle = "CreateOrderTherapyBackTitle";
        private const string CreateOrderTherapyRightTitle = "CreateOrderTherapyRightTitle";
        private const string CreateOrderTherapyHeader = "CreateOrderTherapyHeader";
        private const string CreateOrderTherapyPatientHeader = "CreateOrderTherapyPatientHeader";
        private const string CreateOrderTherapyPatientFirstName = "CreateOrderTherapyPatientFirstName";
        private const string CreateOrderTherapyPatientLastName = "CreateOrderTherapyPatientLastName";
        private const string CreateOrderTherapyDateOfBirth = "CreateOrderTherapyDateOfBirth";
        private const string CreateOrderTherapyPatientPhoneNumber = "CreateOrderTherapyPatientPhoneNumber";
        private const string CreateOrderTherapyPatientEmail = "CreateOrderTherapyPatientEmail";
        private const string CreateOrderTherapyTransitionHeader = "CreateOrderTherapyTransitionHeader";
        private const string CreateOrderTherapyIsTransition = "CreateOrderTherapyIsTransition";
        private const string CreateOrderTherapyTransitionAddressSameAsDelivery = "CreateOrderTherapyTransitionAddressSameAsDelivery";
        private const string CreateOrderTherapyTransitionReason = "CreateOrderTherapyTransitionReason";
        private const string CreateOrderTherapyTransitionFromFacilityName = "CreateOrderTherapyTransitionFromFacilityName";
        private const string CreateOrderTherapyTransitionFromContactFirstName = "CreateOrderTherapyTransitionFromContactFirstName";
        private const string CreateOrderTherapyTransitionFromContactLastName = "CreateOrderTherapyTransitionFromContactLastName";
        private const string CreateOrderTherapyTransitionFromContactPhoneNumber = "CreateOrderTherapyTransitionFromContactPhoneNumber";
        private const string CreateOrderTherapyTransitionFromFacilityAddress1 = "CreateOrderTherapyTransitionFromFacilityAddress1";
        private const string CreateOrderTherapyTransitionFromFacilityAddress2 = "CreateOrderTherapyTransitionFromFacilityAddress2";
        private const string CreateOrderTherapyTransitionFromFacilityZIP = "CreateOrderTherapyTransitionFromFacilityZIP";
        private const string CreateOrderTherapyTransitionFromFacilityCity = "CreateOrderTherapyTransitionFromFacilityCity";
        private const string CreateOrderTherapyRequesterHeader = "CreateOrderTherapyRequesterHeader";
        private const string CreateOrderTherapyRequesterFacilityName = "CreateOrderTherapyRequesterFacilityName";
        private const string CreateOrderTherapyRequesterContactFirstName = "CreateOrderTherapyRequesterContactFirstName";
        private const string CreateOrderTherapyRequesterContactLastName = "CreateOrderTherapyRequesterContactLastName";
        private const string CreateOrderTherapyRequestorPhoneNumber = "CreateOrderTherapyRequestorPhoneNumber";
        private const string CreateOrderTherapyRequesterFacilityAddress1 = "CreateOrderTherapyRequesterFacilityAddress1";
        private const string CreateOrderTherapyRequesterFacilityAddress2 = "CreateOrderTherapyRequesterFacilityAddress2";
        private const string CreateOrderTherapyRequesterFacilityZIP = "CreateOrderTherapyRequesterFacilityZIP";
        private const string CreateOrderTherapyRequesterFacilityCity = "CreateOrderTherapyRequesterFacilityCity";
        /// <summary>
        /// The name and the value both read Insurace, so the resource entry must use that exact
        /// spelling to be found.
        /// </summary>
        private const string CreateOrderTherapyInsuraceType = "CreateOrderTherapyInsuraceType";
        private const string CreateOrderTherapyInsuranceHeader = "CreateOrderTherapyInsuranceHeader";
        private const string CreateOrderTherapyInsuranceProviderName = "CreateOrderTherapyInsuranceProviderName";
        private const string CreateOrderTherapyPolicyNumber = "CreateOrderTherapyPolicyNumber";
        private const string CreateOrderTherapyDeliveryHeader = "CreateOrderTherapyDeliveryHeader";
        private const string CreateOrderTherapyReadyCareHeader = "CreateOrderTherapyReadyCareHeader";
        /// <summary>
        /// A separate key for the FieldView NotAllowedReadyCareHeader, distinct from the ReadyCare
        /// header key above it.
        /// </summary>
        private const string CreateOrderTherapyReadyCareNotAllowedHeader = "CreateOrderTherapyReadyCareNotAllowedHeader";
        private const string CreateOrderTherapyIsReadyCare = "CreateOrderTherapyIsReadyCare";
        private const string CreateOrderTherapyDeliverySiteType = "CreateOrderTherapyDeliverySiteType";
        private const string CreateOrderTherapyFacilityName = "CreateOrderTherapyFacilityName";
        private const string CreateOrderTherapyReadyCareContactFirstName = "CreateOrderTherapyReadyCareContactFirstName";
        private const string CreateOrderTherapyReadyCareContactLastName = "CreateOrderTherapyReadyCareContactLastName";
        private const string CreateOrderTherapyAttentionToName = "CreateOrderTherapyAttentionToName";
        private const string CreateOrderTherapySerialNumber = "CreateOrderTherapySerialNumber";
        private const string CreateOrderTherapyDeliveryAddress1 = "CreateOrderTherapyDeliveryAddress1";
        private const string CreateOrderTherapyDeliveryAddress2 = "CreateOrderTherapyDeliveryAddress2";
        /// <summary>
        /// A second label key for the second delivery address line, with a ReadyCare suffix, beside
        /// the plain CreateOrderTherapyDeliveryAddress2.
        /// </summary>
        private const string CreateOrderTherapyDeliveryAddress2ReadyCare = "CreateOrderTherapyDeliveryAddress2ReadyCare";
        private const string CreateOrderTherapyDeliveryZipCode = "CreateOrderTherapyDeliveryZipCode";
        private const string CreateOrderTherapyDeliveryCity = "CreateOrderTherapyDeliveryCity";
        private const string CreateOrderTherapyDeliveryDate = "CreateOrderTherapyDeliveryDate";
        private const string CreateOrderTherapyIsPatientAddressSameAsDelivery = "CreateOrderTherapyIsPatientAddressSameAsDelivery";
        private const string CreateOrderTherapyPatientAddress1 = "CreateOrderTherapyPatientAddress1";
        private const string CreateOrderTherapyPatientAddress2 = "CreateOrderTherapyPatientAddress2";
        private const string CreateOrderTherapyPatientZipCode = "CreateOrderTherapyPatientZipCode";
        private const string CreateOrderTherapyPatientCity = "CreateOrderTherapyPatientCity";
        private const string CreateOrderTherapyTherapyHeader = "CreateOrderTherapyTherapyHeader";
        private const string CreateOrderTherapyStartDate = "CreateOrderTherapyStartDate";
        private const string CreateOrderTherapyDuration = "CreateOrderTherapyDuration";
        private const string CreateOrderTherapyDressingHeader = "CreateOrderTherapyDressingHeader";
        private const string CreateOrderTherapyPrimaryDressing = "CreateOrderTherapyPrimaryDressing";
        private const string CreateOrderTherapyPrimaryDressingSize = "CreateOrderTherapyPrimaryDressingSize";
        private const string CreateOrderTherapyAdditionalSupplies = "CreateOrderTherapyAdditionalSupplies";
        private const string CreateOrderTherapyPrescriptionHeader = "CreateOrderTherapyPrescriptionHeader";
        private const string CreateOrderTherapyPrescriptionMethod = "CreateOrderTherapyPrescriptionMethod";
        private const string CreateOrderTherapyPrescriberHeader = "CreateOrderTherapyPrescriberHeader";
        private const string CreateOrderTherapyPrescriberFirstName = "CreateOrderTherapyPrescriberFirstName";
        private const string CreateOrderTherapyPrescriberLastName = "CreateOrderTherapyPrescriberLastName";
        private const string CreateOrderTherapyPrescriberNPI = "CreateOrderTherapyPrescriberNPI";
        /// <summary>
        /// Optional variants of the prescriber first name, last name and NPI keys. Each is a
        /// separate resource entry from its plain twin.
        /// </summary>
        private const string CreateOrderTherapyPrescriberFirstNameOptional = "CreateOrderTherapyPrescriberFirstNameOptional";
        private const string CreateOrderTherapyPrescriberLastNameOptional = "CreateOrderTherapyPrescriberLastNameOptional";
        private const string CreateOrderTherapyPrescriberNPIOptional = "CreateOrderTherapyPrescriberNPIOptional";
        private const string CreateOrderTherapyPrescriberEmail = "CreateOrderTherapyPrescriberEmail";
        private const string CreateOrderTherapyAttachDocumentHeader = "CreateOrderTherapyAttachDocumentHeader";
        private const string CreateOrderTherapyAttachDocument = "CreateOrderTherapyAttachDocument";
        private const string CreateOrderTherapyAttachScannedDocument = "CreateOrderTherapyAttachScannedDocument";
        private const string CreateOrderTherapyDeliveryNotesHeader = "CreateOrderTherapyDeliveryNotesHeader";
        private const string CreateOrderTherapyDeliveryNotes = "CreateOrderTherapyDeliveryNotes";
        private const string CreateOrderTherapySend = "CreateOrderTherapySend";
        /// <summary>
        /// Three success keys: a plain message, plus a Medicare message and a Medicare title.
        /// </summary>
        private const string CreateOrderTherapySuccess = "CreateOrderTherapySuccess";
        private const string CreateOrderTherapySuccessMedicare = "CreateOrderTherapySuccessMedicare";
        private const string CreateOrderTherapySuccessMedicareTitle = "CreateOrderTherapySuccessMedicareTitle";
        private const string CreateOrderTherapyWarning = "CreateOrderTherapyWarning";
        /// <summary>
        /// The send error and please-wait keys follow the success and warning keys.
        /// </summary>
        private const string CreateOrderTherapySendError = "CreateOrderTherapySendError";
        private const string CreateOrderTherapyPleaseWait = "CreateOrderTherapyPleaseWait";
        private const string CreateOrderTherapyHomeHealthAgencyHeader = "CreateOrderTherapyHomeHealthAgencyHeader";
        private const string CreateOrderTherapyDidKnowAdmisteringDressing = "CreateOrderTherapyDidKnowAdmisteringDressing";
        private const string CreateOrderTherapyHomeHealthAgencyFacilityName = "CreateOrderTherapyHomeHealthAgencyFacilityName";
        private const string CreateOrderTherapyHomeHealthAgencyFacilityPhoneNumber = "CreateOrderTherapyHomeHealthAgencyFacilityPhoneNumber";
        private const string CreateOrderTherapyHomeHealthAgencyFacilityAddress1 = "CreateOrderTherapyHomeHealthAgencyFacilityAddress1";
        private const string CreateOrderTherapyHomeHealthAgencyFacilityAddress2 = "CreateOrderTherapyHomeHealthAgencyFacilityAddress2";
        private const string CreateOrderTherapyHomeHealthAgencyFacilityZip = "CreateOrderTherapyHomeHealthAgencyFacilityZip";
        private const string CreateOrderTherapyHomeHealthAgencyFacilityCity = "CreateOrderTherapyHomeHealthAgencyFacilityCity";
        /// <summary>
        /// Confirm, continue and send-anyways texts, kept apart from the popup keys that follow.
        /// </summary>
        private const string CreateOrderTherapyPleaseConfirmText = "CreateOrderTherapyPleaseConfirmText";
        private const string CreateOrderTherapyContinueText = "CreateOrderTherapyContinueText";
        private const string CreateOrderTherapySendAnywaysText = "CreateOrderTherapySendAnywaysText";
        private const string CreateOrderTherapyPopupSendContinueOrderHeader = "CreateOrderTherapyPopupSendContinueOrderHeader";
        private const string CreateOrderTherapyPopupSendContinueOrderText = "CreateOrderTherapyPopupSendContinueOrderText";
        private const string CreateOrderTherapyPopupSendContinueSndBtnText = "CreateOrderTherapyPopupSendContinueSndBtnText";
        private const string CreateOrderTherapyPopupSendContinueContBtnText = "CreateOrderTherapyPopupSendContinueContBtnText";
        /// <summary>
        /// The title key for validation messages.
        /// </summary>
        private const string CreateOrderTherapyValidationTitleText = "CreateOrderTherapyValidationTitleText";
        /// <summary>
        /// Unlike the keys above, these two constants have names that differ from their values.
        /// Search by the string ScanLimitAchievedPopup or WoundPhotoLimitAchievedPopup to find the
        /// resource.
        /// </summary>
        private const string ScanLimitPopUpMsg = "ScanLimitAchievedPopup";
        private const string WoundPhotoLimitAchievedPopupMsg = "WoundPhotoLimitAchievedPopup";
        /// <summary>
        /// Like most of the keys above, this value matches its name.
        /// </summary>
        private const string VacOrderInfoText = "VacOrderInfoText";

    }
}
