/*
 * Declares the string keys, view fields and constructor of a page for entering a patient's wound
 * details and assessments. Most constants hold keys that are passed to
 * Internationalization.Translate to get display text, and most fields hold the page's controls and
 * the state its layout depends on. The constructor stores its arguments and works out a date
 * window from an optional cycle range. It empties the attachment lists kept in App.SessionState,
 * sets the theme and titles, and checks for pending cycle ranges for this wound. It then builds
 * the base UI, clears the stored signature and picks one of three layouts: MWP, the other
 * assessment types, or the unlinked-patient layout.
 */
using FreshMvvm;
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Languages;
using beldeLin.Styles;
using beldeLin.Utilities.ScanBot;
using belroRel.ListViewModels;
using Syncfusion.SfRotator.XForms;
using Syncfusion.SfRangeSlider.XForms;
using Plugin.Media;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Device = Xamarin.Forms.Device;
using ContentView = Xamarin.Forms.ContentView;

namespace belroRel
{
    /// <summary>
    /// Page that allows the user to create a new wound and track its progress
    /// </summary>
    public partial class SolreVexCreatePatientWoundPage : iOnHEALINGBasePage
    {
        #region Strings

        #region WoundAssessmentTitle
        /// <summary>
        /// Keys for the titles of the continue, hold, resume and discontinue assessment actions;
        /// each value matches its constant name.
        /// </summary>
        private const string CreateAssessmentTitleContinue = "CreateAssessmentTitleContinue";
        private const string CreateAssessmentTitleHold = "CreateAssessmentTitleHold";
        private const string CreateAssessmentTitleResume = "CreateAssessmentTitleResume";
        private const string CreateAssessmentTitleDiscontinue = "CreateAssessmentTitleDiscontinue";

        //(1) Create New Wound(Patient Profile page) - First Page
        private const string WoundProgressTrackingTitle = "WoundProgressTrackingTitle";
        /// <summary>
        /// Text keys for the new-wound headings; like WoundProgressTrackingTitle, which the
        /// constructor passes to Internationalization.Translate, each value is looked up rather
        /// than shown as written.
        /// </summary>
        private const string SolreVexCreateNewWoundNewTitle = "SolreVexCreateNewWoundNewTitle";
        private const string SolreVexCreateNewWoundTitle = "SolreVexCreateNewWoundTitle";
        /// <summary>
        /// The constructor passes the translated text to NavigationPage.SetBackButtonTitle, so it
        /// labels the back button on pages pushed on top of this one, not on this page.
        /// </summary>
        private const string SolreVexCreateNewWoundBackTitle = "SolreVexCreateNewWoundBackTitle";

        /// <summary>
        /// Keys for the information and patient headings and the patient age and gender labels.
        /// </summary>
        private const string SolreVexCreateNewWoundInfoHeader = "SolreVexCreateNewWoundInfoHeader";
        private const string SolreVexCreateNewWoundPatientHeader = "SolreVexCreateNewWoundPatientHeader";
        private const string SolreVexCreateNewWoundPatientAge = "SolreVexCreateNewWoundPatientAge";
        private const string SolreVexCreateNewWoundPatientGender = "SolreVexCreateNewWoundPatientGender";

        /// <summary>
        /// Keys for the wound heading and the wound type, location and age labels of the first
        /// page.
        /// </summary>
        private const string SolreVexCreateNewWoundWoundHeader = "SolreVexCreateNewWoundWoundHeader";
        private const string SolreVexCreateNewWoundWoundType = "SolreVexCreateNewWoundWoundType";
        private const string SolreVexCreateNewWoundLocation = "SolreVexCreateNewWoundLocation";
        private const string SolreVexCreateNewWoundAge = "SolreVexCreateNewWoundAge";
        //(1) Create New Wound(Patient Profile page) - First Page 

        //(2) Create Wound Assessment(Wound Tracking Section) - First Page
        private const string SolreVexCreateAssessmentWoundType = "SolreVexCreateAssessmentWoundType";
        /// <summary>
        /// Keys for the summary labels of the assessment page: location, wound age and last
        /// assessment, after the wound type key above.
        /// </summary>
        private const string SolreVexCreateAssessmentLocation = "SolreVexCreateAssessmentLocation";
        private const string SolreVexCreateAssessmentWoundAge = "SolreVexCreateAssessmentWoundAge";
        private const string SolreVexCreateAssessmentLastAssessment = "SolreVexCreateAssessmentLastAssessment";

        /// <summary>
        /// Keys for the debridement heading, switch, date and type labels.
        /// </summary>
        private const string SolreVexCreateAssessmentDebridementHeader = "SolreVexCreateAssessmentDebridementHeader";
        private const string SolreVexCreateAssessmentDebridement = "SolreVexCreateAssessmentDebridement";
        private const string SolreVexCreateAssessmentDebridementDate = "SolreVexCreateAssessmentDebridementDate";
        private const string SolreVexCreateAssessmentDebridementType = "SolreVexCreateAssessmentDebridementType";

        /// <summary>
        /// Key for the wound-dimensions heading.
        /// </summary>
        private const string SolreVexCreateAssessmentWoundDimensionsHeader = "SolreVexCreateAssessmentWoundDimensionsHeader";

        /// <summary>
        /// Measurement keys come in pairs, a Caption key and a plain key for each of length, width
        /// and depth; volume has only a Caption key.
        /// </summary>
        private const string SolreVexCreateAssessmentWoundMeasurementDate = "SolreVexCreateAssessmentWoundMeasurementDate";
        private const string SolreVexCreateAssessmentWoundLengthCaption = "SolreVexCreateAssessmentWoundLengthCaption";
        private const string SolreVexCreateAssessmentWoundLength = "SolreVexCreateAssessmentWoundLength";
        private const string SolreVexCreateAssessmentWoundWidthCaption = "SolreVexCreateAssessmentWoundWidthCaption";
        private const string SolreVexCreateAssessmentWoundWidth = "SolreVexCreateAssessmentWoundWidth";
        private const string SolreVexCreateAssessmentWoundDepthCaption = "SolreVexCreateAssessmentWoundDepthCaption";
        private const string SolreVexCreateAssessmentWoundDepth = "SolreVexCreateAssessmentWoundDepth";
        private const string SolreVexCreateAssessmentWoundVolumeCaption = "SolreVexCreateAssessmentWoundVolumeCaption";

        /// <summary>
        /// Bed-appearance keys: five tissue kinds, each with a Caption key and a plain key, plus
        /// one caption for the total.
        /// </summary>
        private const string SolreVexCreateAssessmentAppearanceHeader = "SolreVexCreateAssessmentAppearanceHeader";
        private const string SolreVexCreateAssessmentRedTissueCaption = "SolreVexCreateAssessmentRedTissueCaption";
        private const string SolreVexCreateAssessmentRedTissue = "SolreVexCreateAssessmentRedTissue";
        private const string SolreVexCreateAssessmentDullTissueCaption = "SolreVexCreateAssessmentDullTissueCaption";
        private const string SolreVexCreateAssessmentDullTissue = "SolreVexCreateAssessmentDullTissue";
        private const string SolreVexCreateAssessmentWhiteTissueCaption = "SolreVexCreateAssessmentWhiteTissueCaption";
        private const string SolreVexCreateAssessmentWhiteTissue = "SolreVexCreateAssessmentWhiteTissue";
        private const string SolreVexCreateAssessmentYellowSloughCaption = "SolreVexCreateAssessmentYellowSloughCaption";
        private const string SolreVexCreateAssessmentYellowSlough = "SolreVexCreateAssessmentYellowSlough";
        private const string SolreVexCreateAssessmentEscharCaption = "SolreVexCreateAssessmentEscharCaption";
        private const string SolreVexCreateAssessmentEschar = "SolreVexCreateAssessmentEschar";
        private const string SolreVexCreateAssessmentBedAppearanceTotalCaption = "SolreVexCreateAssessmentBedAppearanceTotalCaption";

        /// <summary>
        /// These constants are named CreateOrderTherapy, but they map to SolreVexCreateAssessment
        /// keys. The values, not the names, decide which text is looked up.
        /// </summary>
        private const string CreateOrderTherapyAllThatApplyHeader = "SolreVexCreateAssessmentAllThatApplyHeader";
        /// <summary>
        /// Tunneling keys; the two numbered locations each have a length key and a position key.
        /// </summary>
        private const string CreateOrderTherapyTunnelingHeader = "SolreVexCreateAssessmentTunnelingHeader";
        private const string CreateOrderTherapyTunneling = "SolreVexCreateAssessmentTunneling";
        private const string CreateOrderTherapyTunneling1 = "SolreVexCreateAssessmentTunneling1";
        private const string CreateOrderTherapyTunneling2 = "SolreVexCreateAssessmentTunneling2";
        private const string CreateOrderTherapyTunneling1Length = "SolreVexCreateAssessmentTunneling1Length";
        /// <summary>
        /// This value has no SolreVexCreateAssessment prefix, and
        /// CreateOrderTherapyUndermining1LengthCaption holds the same value, so both captions show
        /// the same text.
        /// </summary>
        private const string CreateOrderTherapyTunneling1LengthCaption = "Location1DepthCaption";
        private const string CreateOrderTherapyTunneling1PositionCaption = "Location1PositionCaption";
        private const string CreateOrderTherapyTunneling1Position = "SolreVexCreateAssessmentTunneling1Position";
        private const string CreateOrderTherapyTunneling2Length = "SolreVexCreateAssessmentTunneling2Length";
        /// <summary>
        /// Shared with CreateOrderTherapyUndermining2LengthCaption; both look up the same key.
        /// </summary>
        private const string CreateOrderTherapyTunneling2LengthCaption = "Location2DepthCaption";
        private const string CreateOrderTherapyTunneling2PositionCaption = "Location2PositionCaption";
        private const string CreateOrderTherapyTunneling2Position = "SolreVexCreateAssessmentTunneling2Position";

        /// <summary>
        /// Undermining keys for the heading, the switch and the two numbered positions.
        /// </summary>
        private const string CreateOrderTherapyUnderminingHeader = "SolreVexCreateAssessmentUnderminingHeader";
        private const string CreateOrderTherapyUndermining = "SolreVexCreateAssessmentUndermining";
        private const string CreateOrderTherapyUndermining1Pos = "SolreVexCreateAssessmentUndermining1Pos";
        private const string CreateOrderTherapyUndermining2Pos = "SolreVexCreateAssessmentUndermining2Pos";

        /// <summary>
        /// CreateOrderTherapyUndermining1 and CreateOrderTherapyUndermining1Position both hold
        /// "Location1AreaCaption", and the same holds for location 2, so each pair gives identical
        /// text.
        /// </summary>
        private const string CreateOrderTherapyUndermining1 = "Location1AreaCaption";
        private const string CreateOrderTherapyUndermining2 = "Location2AreaCaption";
        private const string CreateOrderTherapyUndermining1Length = "SolreVexCreateAssessmentUndermining1Length";
        private const string CreateOrderTherapyUndermining1LengthCaption = "Location1DepthCaption";
        private const string CreateOrderTherapyUndermining1Position = "Location1AreaCaption";
        private const string CreateOrderTherapyUndermining1PositionFormat = "SolreVexCreateAssessmentUndermining1PositionFormat";
        private const string CreateOrderTherapyUndermining2Length = "SolreVexCreateAssessmentUndermining2Length";
        private const string CreateOrderTherapyUndermining2LengthCaption = "Location2DepthCaption";
        private const string CreateOrderTherapyUndermining2Position = "Location2AreaCaption";
        private const string CreateOrderTherapyUndermining2PositionFormat = "SolreVexCreateAssessmentUndermining2PositionFormat";

        /// <summary>
        /// Keys for the exposed-structures heading and its tissue, muscle, tendon and bone
        /// switches.
        /// </summary>
        private const string SolreVexCreateAssessmentExposedStructuresHeader = "SolreVexCreateAssessmentExposedStructuresHeader";
        private const string SolreVexCreateAssessmentExposedTissue = "SolreVexCreateAssessmentExposedTissue";
        private const string SolreVexCreateAssessmentExposedMuscle = "SolreVexCreateAssessmentExposedMuscle";
        private const string SolreVexCreateAssessmentExposedTendon = "SolreVexCreateAssessmentExposedTendon";
        private const string SolreVexCreateAssessmentExposedBone = "SolreVexCreateAssessmentExposedBone";

        /// <summary>
        /// Keys for the exudate heading and its amount and appearance pickers.
        /// </summary>
        private const string SolreVexCreateAssessmentExudateHeader = "SolreVexCreateAssessmentExudateHeader";
        private const string SolreVexCreateAssessmentExudateAmount = "SolreVexCreateAssessmentExudateAmount";
        private const string SolreVexCreateAssessmentExudateAppearance = "SolreVexCreateAssessmentExudateAppearance";

        /// <summary>
        /// Keys for the attachment heading and its photo and document commands.
        /// </summary>
        private const string SolreVexCreateAssessmentAttachDocumentHeader = "SolreVexCreateAssessmentAttachDocumentHeader";
        private const string SolreVexCreateAssessmentAttachPhoto = "SolreVexCreateAssessmentAttachPhoto";
        private const string SolreVexCreateAssessmentAttachDocument = "SolreVexCreateAssessmentAttachDocument";

        /// <summary>
        /// Keys for the notes heading and the notes editor.
        /// </summary>
        private const string SolreVexCreateAssessmentNotesHeader = "SolreVexCreateAssessmentNotesHeader";
        private const string SolreVexCreateAssessmentNotes = "SolreVexCreateAssessmentNotes";

        private const string WoundAssesmentHeader = "WoundAssessmentHeader";
        /// <summary>
        /// The lookup uses the value exactly as spelled, WoundAssementLabel, not the constant name.
        /// </summary>
        private const string WoundAssesmentLabel = "WoundAssementLabel";

        private const string CreateAssessmentClinicianHeader = "CreateAssessmentClinicianHeader";
        /// <summary>
        /// The value here is readable text rather than a key-style name, as with
        /// CreateAssessmentClinicianFacility below.
        /// </summary>
        private const string CreateAssessmentClinicianName = "Name of Wound Assessor";
        private const string CreateAssessmentClinicianLicenseType = "CreateAssessmentClinicianLicenseType";
        private const string CreateAssessmentClinicianFacility = "Facility Name";
        private const string CreateAssessmentClinicianPhoneNumber = "CreateAssessmentClinicianPhoneNumber";
        private const string CreateAssessmentHoldDate = "CreateAssessmentHoldDate";
        private const string CreateAssessmentHoldReason = "CreateAssessmentHoldReason";
        private const string CreateAssessmentDischaregReason = "CreateAssessmentDischaregReason";
        #endregion

        /// <summary>
        /// Keys for the signature button and for the success, warning and error messages.
        /// </summary>
        private const string SolreVexCreateAssessmentSignature = "SolreVexCreateAssessmentSignature";
        private const string SolreVexCreateNewWoundUpdateSuccess = "SolreVexCreateNewWoundUpdateSuccess";
        private const string SolreVexCreateNewWoundUpdateSuccessOK = "SolreVexCreateNewWoundUpdateSuccessOK";
        private const string SolreVexCreateNewWoundWarning = "SolreVexCreateNewWoundWarning";
        private const string SolreVexCreateNewWoundError = "SolreVexCreateNewWoundError";
        private const string NumDateCharMonNumYear = "NumDateCharMonNumYear";

        private const string SolreVexCreateNewWoundInfoText = "SolreVexCreateNewWoundInfoText";

        /// <summary>
        /// Keys for the patient-information heading and its name, birth date and VACRON fields.
        /// </summary>
        private const string SolreVexCreateNewWoundPatientInfoHeader = "SolreVexCreateNewWoundPatientInfoHeader";
        private const string SolreVexCreateNewWoundPatientFirstName = "SolreVexCreateNewWoundPatientFirstName";
        private const string SolreVexCreateNewWoundPatientLastName = "SolreVexCreateNewWoundPatientLastName";
        private const string SolreVexCreateNewWoundPatientDateOfBirth = "SolreVexCreateNewWoundPatientDateOfBirth";
        private const string SolreVexCreateNewWoundVACRON = "SolreVexCreateNewWoundVACRON";

        /// <summary>
        /// Keys for the wound-location heading and its orientation and direction fields.
        /// </summary>
        private const string SolreVexCreateNewWoundWoundLocationHeader = "SolreVexCreateNewWoundWoundLocationHeader";
        private const string SolreVexCreateNewWoundOrientation = "SolreVexCreateNewWoundOrientation";
        private const string SolreVexCreateNewWoundDirection = "SolreVexCreateNewWoundDirection";

        private const string SolreVexCreateNewWoundWoundTypeHeader = "SolreVexCreateNewWoundWoundTypeHeader";

        /// <summary>
        /// This constant is different from SolreVexCreateAssessmentDullTissueCaption, whose value is a
        /// key. This one holds readable text.
        /// </summary>
        private const string CreateAssessmentDullTissueCaption = "Dull Pink/Red Tissue";

        private const string ProfileLicenseType = "ProfileLicenseType";

        private const string OtherText = "OtherText";

        private const string NewWoundPatientHeader = "NewWoundPatientHeader";

        /// <summary>
        /// Readable text rather than a key, as are YesText and NoText below.
        /// </summary>
        private const string OKText = "OK";

        private const string WoundProgressTrackingTherapyHeader = "WoundProgressTrackingTherapyHeader";

        private const string VacInUseText = "VacInUseText";
        private const string DiscontinueDateText = "DiscontinueDateText";
        private const string DiscontinueReasonText = "DiscontinueReasonText";
        private const string WoundMeasurementsText = "WoundMeasurementsText";

        private const string YesText = "Yes";
        private const string NoText = "No";
        private const string CreateOrderTherapyEscharHeader = "CreateOrderTherapyEscharHeader";
        private const string CreateOrderTherapyIsEscharPresent = "CreateOrderTherapyIsEscharPresent";
        private const string HoldsAndHospitalizationsHeaderText = "HoldsAndHospitalizationsHeaderText";
        private const string HoldsAndHospitalizationsPickerText = "HoldsAndHospitalizationsPickerText";
        /// <summary>
        /// The constructor compares the incoming WoundTypeCode with the translation of this key to
        /// decide whether the MWP layout is built.
        /// </summary>
        private const string MWPText = "MWPText";
        private const string MWPFText = "MWPFText";
        private const string ResumptionDetailHeader = "ResumptionDetailHeader";
        private const string TherapyResumptionPickerText = "TherapyResumptionPickerText";
        private const string ResumptionDateHeader= "ResumptionDateHeader";

        private const string MWPBText = "MWPBText";
        private const string MWPWText = "MWPWText";
        private const string CreateOrderTherapyComorbiditiesHeader = "CreateOrderTherapyComorbiditiesHeader";
        private const string CreateOrderTherapyComorbidities = "CreateOrderTherapyComorbidities";
        /// <summary>
        /// Readable question text rather than a key-style name.
        /// </summary>
        private const string OrderTherapyIsComorbititiesDiabeticProgram = "Is the patient on a comprehensive diabetic management program?";
        
        private const string WoundProgressTrackingAssessmentDueHeader = "WoundProgressTrackingAssessmentDueHeader";
        private const string WoundAssessmentsListDateFormat = "WoundAssessmentsListDateFormat";
        private const string WoundAssessmentDueCellItemHeader = "WoundAssessmentDueCellItemHeader";

        private const string SupportContactNumber = "SupportContactNumber";
        /// <summary>
        /// The lookups use the values, ScanLimitAchievedPopup and WoundPhotoLimitAchievedPopup,
        /// which differ from the constant names.
        /// </summary>
        private const string ScanLimitPopUpMsg = "ScanLimitAchievedPopup";
        private const string WoundPhotoLimitAchievedPopupMsg = "WoundPhotoLimitAchievedPopup";

        #endregion

        #region MWP Base
        /// <summary>
        /// Controls for the MWP layout: the therapy-status heading, the VAC-in-use picker, the
        /// discontinue date and reason, and a wound-dimension section with its own picker, frame
        /// and entry fields.
        /// </summary>
        private Header MWPTherapyStatusHeader;
        private RightTextPickerField VacInUsePicker;
        private AdvancedDatePickerField DCDateField;
        private TextPickerField DCReason;
        private StackLayout MWPWoundDimensionsStackLayout;
        private RightTextPickerField MWPWoundDimensionPicker;
        private Header MWPWoundDimensionsHeader;
        private ContentFrame MWPWoundDimensionsFrame;
        private AdvancedDatePickerField MWPMeasurementDate;
        private TextEntryFieldWithUnits MWPWoundLength;
        private TextEntryFieldWithUnits MWPWoundWidth;
        private TextEntryFieldWithUnits MWPWoundDepth;
        private TextEntryFieldWithUnits MWPWoundVolume;
        private StackLayout MWPNoStackLayout;

        /// <summary>
        /// A second set of dimension controls, parallel to the MWPWound fields above, with its own
        /// heading, frame, date and length, width, depth and volume entries.
        /// </summary>
        private Header MWPVACWoundDimensionsHeader;
        private ContentFrame MWPVACWoundDimensionsFrame;
        private StackLayout MWPVACWoundDimensionsStackLayout;
        private AdvancedDatePickerField MWPVACMeasurementDate;
        private TextEntryFieldWithUnits MWPVACWoundLength;
        private TextEntryFieldWithUnits MWPVACWoundWidth;
        private TextEntryFieldWithUnits MWPVACWoundDepth;
        private TextEntryFieldWithUnits MWPVACWoundVolume;

        private Header EscharHeader;
        private RightTextPickerField IsEscharPresent;

        /// <summary>
        /// Hold controls of the MWP layout: a picker, a layout for the yes case, and the hold date
        /// and reason.
        /// </summary>
        private Header HoldsAndHospitilizationsHeader;
        private RightTextPickerField HoldsAndHospitilizationsPicker;
        private StackLayout MWPYesStackLayout;

        private AdvancedDatePickerField MWPHoldDate;
        private TextPickerField MWPHoldReason;

        /// <summary>
        /// Resumption controls: a picker, a measurement date, a question picker and a full set of
        /// dimension entries.
        /// </summary>
        private Header ResumptionDetailsHeader;
        private RightTextPickerField TherapyResumptionPicker;
        private AdvancedDatePickerField TherapyResumptionMeasurementDate;
        private RightTextPickerField TherapyResumptionQuestion;
        private TextEntryFieldWithUnits TherapyResumptionWoundLength;
        private TextEntryFieldWithUnits TherapyResumptionWoundWidth;
        private TextEntryFieldWithUnits TherapyResumptionWoundDepth;
        private TextEntryFieldWithUnits TherapyResumptionWoundVolume;

        /// <summary>
        /// MWP debridement controls, parallel to Debrided, DebridementDate and DebridementType in
        /// the right-side panels.
        /// </summary>
        private Header MWPDebridementHeader;
        private LabeledSwitch MWPDebrided;
        private AdvancedDatePickerField MWPDebridementDate;
        private TextPickerField MWPDebridementType;
        #endregion

        #region Both
        private InfoHeader InformationHeader;

        private EntityInfoHeader EntityPatientHeader;

        private Header AttachDocumentHeader;
        private CommandLabel AttachDocument;
        private CommandLabel AttachPhoto;

        private Header NotesHeader;
        private TextEditorField Notes;

        #endregion

        #region Wound Assessemnt
        /// <summary>
        /// External-assessor controls; the extra license entry sits next to the license-type
        /// picker, as OtherLicenseField does for the clinician.
        /// </summary>
        private Header AssessmentHeader;
        private LabeledSwitch Assessment;
        private TextEntryField AssessmentAssesorName;
        private TextEntryField AssessmentAssesorPhone;
        private TextEntryField AssessmentAssesorFacility;
        private TextPickerField AssessmentAssesorLicenseType;
        private TextEntryField AssessmentAssesorOtherLicenseField;

        /// <summary>
        /// Clinician controls, with the same layout as the assessor fields: name, license type,
        /// other license, facility and phone.
        /// </summary>
        private Header ClinicianHeader;
        private TextEntryField ClinicianName;
        private TextPickerField ClinicianLicenseType;
        private TextEntryField OtherLicenseField;
        private TextEntryField ClinicianFacility;
        private TextEntryField ClinicianPhone;

        #endregion

        #region Frames
        private ContentFrame AttachmentFrame;
        private ContentFrame NotesFrame;
        private ContentFrame ExternalAssessorFrame;
        private ContentFrame ClinicianDetailFrame;
        #endregion
                
        #region Footer
        /// <summary>
        /// Footer controls: the shared MWP control layout and the signature button.
        /// </summary>
        private StackLayout MWPCommonControlLayout;
        private Button Signature;
        #endregion

        #region Patient Header
        /// <summary>
        /// Patient-information controls, framed by PatientInfoFrame.
        /// </summary>
        private Header PatientHeader;
        private TextEntryField PatientFirstName;
        private TextEntryField PatientLastName;
        private AdvancedDatePickerField PatientDateOfBirth;
        private TextEntryField RentalOrderNumber;

        private ContentFrame PatientInfoFrame;
        #endregion

        #region WoundType

        private Header WoundLocationHeader;
        private ContentFrame WoundLocationFrame;
        private TextPickerField WoundLocation;
        private TextEntryField WoundLocationOrientation;
        private TextEntryField WoundLocationDirection;

        private Header WoundTypeHeader;
        private ContentFrame WoundTypeFrame;
        /// <summary>
        /// The only public control field in this part of the class; every other control is private.
        /// </summary>
        public CustomCachedImage accesory;
        private TextPickerField WoundType;
        #endregion



        #region WoundRightSidePanels
        /// <summary>
        /// Feature service from beldeLin.Utilities.ScanBot, kept as a field so it can be used after
        /// construction.
        /// </summary>
        private IScanbotSdkFeatureService ScanbotSdkFeatureService;
        private StackLayout unLinkedPatientStack;

        private ContentFrame TherapyStatusFrame;

        //Wound Debridement

        private Header DebridementHeader;
        private ContentFrame DebridementFrame;
        private LabeledSwitch Debrided;
        private AdvancedDatePickerField DebridementDate;
        private TextPickerField DebridementType;

        //Wound Dimensions
        private Header WoundDimensionsHeader;
        private ContentFrame WoundDimensionsFrame;
        private AdvancedDatePickerField MeasurementDate;
        private TextEntryFieldWithUnits WoundLength;
        private TextEntryFieldWithUnits WoundWidth;
        private TextEntryFieldWithUnits WoundDepth;
        private TextEntryFieldWithUnits WoundVolume;

        // Bed Appearance

        private Header BedAppearanceHeader;
        private ContentFrame BedAppearanceFrame;
        /// <summary>
        /// One slider for each of the five tissue kinds keyed above, with BedAppearanceTotal for
        /// the total caption.
        /// </summary>
        private SliderWithUnits BeefyWound;
        private SliderWithUnits DullWound;
        private SliderWithUnits WhiteWound;
        private SliderWithUnits YellowWound;
        private SliderWithUnits EscharWound;
        private TextEntryFieldWithUnits BedAppearanceTotal;

        private Header TunnelingHeader;
        private ContentFrame TunnelingFrame;
        private LabeledSwitch Tunneling;
        private TextEntryFieldWithUnits Tunneling1Depth;
        private TextEntryFieldWithUnits Tunneling2Depth;
        /// <summary>
        /// Tunneling positions use SliderWithUnits, while the undermining positions below use
        /// RangeSliderWithUnits.
        /// </summary>
        private SliderWithUnits Tunneling1Position;
        private SliderWithUnits Tunneling2Position;

        private Header UnderminigHeader;
        private ContentFrame UnderminingFrame;
        private LabeledSwitch Undermining;
        private TextEntryFieldWithUnits Undermining1Depth;
        private TextEntryFieldWithUnits Undermining2Depth;
        private RangeSliderWithUnits Undermining1Position;
        private RangeSliderWithUnits Undermining2Position;

        private Header ExposedStructuresHeader;
        private ContentFrame ExposedStructuresFrame;
        private LabeledSwitch ExposedTissue;
        private LabeledSwitch ExposedMuscle;
        private LabeledSwitch ExposedTendon;
        private LabeledSwitch ExposedBone;

        private Header ExudateHeader;
        private ContentFrame ExudateFrame;
        private TextPickerField ExudateAmount;
        private TextPickerField ExudateAppearance;

        #region Orders Therapy Patient Comorbidities

        private Header ComorbiditiesHeader;
        private Header Comorbidities;
        /// <summary>
        /// Radio-button group for comorbidities; the constructor sets RadioButtonSelectedImage
        /// before any type-specific layout is built.
        /// </summary>
        private RadioButtonEntryGroup ComorbiditiesOptions;

        #endregion

        //Holds
        private AdvancedDatePickerField HoldDate;
        /// <summary>
        /// Hold, resume and discharge controls of the right-side panels, each a date and reason
        /// pair.
        /// </summary>
        private TextPickerField HoldReason;

        private AdvancedDatePickerField ResumeDate;
        private TextPickerField ResumeReason;
        //DC
        private AdvancedDatePickerField DischargeDate;
        private TextPickerField DischargeReason;
        #endregion

        #region Internal
        /// <summary>
        /// The wound passed to the constructor, or null; its waWoundID is converted into
        /// SolreVexWoundId.
        /// </summary>
        beldeLin.Controls.iOnHealingDataEntities.GetWound assessments;
        /// <summary>
        /// SolreVexPatientProfileId keeps its default here, because the constructor never assigns it.
        /// </summary>
        int SolreVexPatientProfileId;
        /// <summary>
        /// Zero when no wound is passed; the constructor compares it with each pending wound's
        /// WoundID to decide showCycles.
        /// </summary>
        int SolreVexWoundId;
        string woundTypeDesc;
        string woundLocationDesc;
        /// <summary>
        /// The constructor builds the unlinked-patient layout when this is null.
        /// </summary>
        beldeLin.Controls.iOnHealingDataEntities.GetPatientInfo patientItem;
        private StackLayout WoundDimensionsStackLayout;
        /// <summary>
        /// Plain copy of the constructor argument; the constructor sets this field, not the
        /// bindable TherapyStatus property.
        /// </summary>
        string therapyStatus;
        private StackLayout WATypeNoStackLayout;
        private StackLayout WATypeYesStackLayout;
        private StackLayout AssessmentDueHeaderLayout;
        private Header AssessmentDueHeader;
        private Button CreateNewAssessmentBtn;
        private CustomListView AssessmentDueListView;
        private StackLayout AssessmentDueStackLayout;
        private ContentFrame AssessmentDueOverviewHeaderFrame;
        /// <summary>
        /// wound_Type and wound_Name hold the constructor's WoundType and WoundName arguments.
        /// </summary>
        private string wound_Type;
        private string wound_Name;
        /// <summary>
        /// Starts false; the constructor does not change it.
        /// </summary>
        private bool Populating = false;
        /// <summary>
        /// InfoText holds woundTypeCodeText, and waType holds WoundTypeCode, which defaults to
        /// "MWPF".
        /// </summary>
        string InfoText;
        string waType;
        bool isVacInUse;
        bool isTherapyOnHold;
        bool isTherapyResumed;
        /// <summary>
        /// Set true in the constructor only when a pending wound with this wound id has at least
        /// one cycle range; a true value skips both set-UI calls.
        /// </summary>
        bool showCycles = false;
        /// <summary>
        /// Starts true; the constructor does not change it.
        /// </summary>
        bool linked = true;

        /// <summary>
        /// Raw cycle-range strings as passed in; when both are present they are parsed into minDate
        /// and maxDate.
        /// </summary>
        string CycleDateFrom; string CycleDateTo;

        string RadioButtonSelectedImage;
        /// <summary>
        /// Lower and upper bounds of the date window: the parsed cycle range, or the 60 days ending
        /// today.
        /// </summary>
        DateTime minDate;
        DateTime maxDate;
        /// <summary>
        /// The assessment-due item passed to the constructor, stored as given.
        /// </summary>
        AssessmentDueCellItem AssessmentDueCellItem;
        List<AssessmentDueCellItem> AssessmentDueItemsList;
        string cycleDateFrom;
        string cycleDateTo;

        #endregion

        /// <summary>
        /// Wraps a bindable property, so bindings and styles read and write the same value through
        /// GetValue and SetValue.
        /// </summary>
        public string TherapyStatus
        {
            get { return (string)GetValue(TherapyStatusProperty); }
            set
            {
                // The change is skipped when the value equals the current property value.
                // Only a real change triggers SetValue and the
                // property-changed notification.
                if (TherapyStatus == value)
                    return;

                SetValue(TherapyStatusProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Bindable flag with the same change-only guard as TherapyStatus.
        /// </summary>
        public bool IsNewWound
        {
            get { return (bool)GetValue(IsNewWoundProperty); }
            set
            {
                if (IsNewWound == value)
                    return;

                SetValue(IsNewWoundProperty, value);
                // With no argument, BindableObject.OnPropertyChanged takes the caller's name, so
                // PropertyChanged is raised for "IsNewWound".
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Every argument after therapyStatus is optional; leaving out either cycle date gives the
        /// 60-day window, and showCycleDateRange must be true before pending cycle ranges are
        /// checked at all.
        /// </summary>
        public SolreVexCreatePatientWoundPage(beldeLin.Controls.iOnHealingDataEntities.GetPatientInfo _patientItem, beldeLin.Controls.iOnHealingDataEntities.GetWound _assessments, AssessmentDueCellItem assessmentDueCellItem, string _therapyStatus, string WoundName = null, string WoundType = null, string WoundTypeCode = "MWPF", string woundTypeCodeText = null, string cycleDateRangeFrom = null, string cycleDateRangeTo = null, bool showCycleDateRange = false)
        {
            // When no wound is passed, SolreVexWoundId keeps its default of zero. Convert.ToInt32
            // throws on text that is not numeric or does not fit in an int.
            if (_assessments != null)
                SolreVexWoundId = Convert.ToInt32(_assessments.waWoundID);

            // The strings are kept even when one is null; parsing happens only when both are
            // present.
            CycleDateFrom = cycleDateRangeFrom;
            CycleDateTo = cycleDateRangeTo;

            // Stored unchecked; null is accepted.
            AssessmentDueCellItem = assessmentDueCellItem;

            // Both ends are required; if only one is given, the code falls back to the 60-day
            // window.
            if (cycleDateRangeFrom != null && cycleDateRangeTo != null)
            {
                CultureInfo cultureInfo = CultureInfo.CurrentCulture;

                // The cycle dates are parsed as "dd/MMM/yyyy" with the current culture, the one
                // they were written in, so day and month cannot swap.
                minDate = DateTime.ParseExact(CycleDateFrom, "dd/MMM/yyyy", cultureInfo);
                maxDate = DateTime.ParseExact(CycleDateTo, "dd/MMM/yyyy", cultureInfo);
            }
            else
            {

                // The window starts at midnight: if today is day 70 of the year, minDate is day 10
                // and maxDate is day 70, each with no time part.
                minDate = DateTime.Now.Date.AddDays(-60);
                maxDate = DateTime.Now.Date;
            }

            // App.SessionState holds scanned pages and pictures across pages, so clearing them
            // here keeps attachments from an earlier page out of this wound.
            if (App.SessionState.ScannedDocPages.Count > 0)
            {
                App.SessionState.ScannedDocPages.Clear();
            }

            if (App.SessionState.Pictures.Count > 0)
            {
                App.SessionState.Pictures.Clear();
            }

            // The raw arguments are stored before any UI is built, so the set-UI methods and later
            // handlers can read them from fields.
            waType = WoundTypeCode;
            wound_Name = WoundName;
            InfoText = woundTypeCodeText;
            wound_Type = WoundType;
            patientItem = _patientItem;
            assessments = _assessments;
            therapyStatus = _therapyStatus;

            // Theme and titles are set before SetBaseUI so the base layout is built with them
            // already in place.
            ThemeColor = IonColors.OutcomesThemeBackgroundColor;

            Title = Internationalization.Translate(WoundProgressTrackingTitle);
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(SolreVexCreateNewWoundBackTitle));

            // The check needs a pending list that is not null, at least one wound and
            // showCycleDateRange true; otherwise showCycles is false.
            if ((App.SessionState.PendingAssessmentsList != null) && (App.SessionState.PendingAssessmentsList.Wounds.Count > 0) && (showCycleDateRange) )
            {
                foreach (var wound in App.SessionState.PendingAssessmentsList.Wounds)
                {
                    // SolreVexWoundId must already be set, which is why it is assigned first; with
                    // no wound passed it is zero and matches only a pending wound whose id is
                    // zero.
                    if (wound.WoundID == SolreVexWoundId )
                    {                        
                        // A matching wound with no cycle ranges leaves showCycles false and the
                        // loop keeps going.
                        if (wound.CycleRanges.Count > 0)
                        {
                            showCycles = true;
                            // The first match is enough, so the loop stops there.
                            break;
                        }
                    }
                }                
            }
            else
            {
                showCycles = false;
            }

            // The base layout is always built, whatever the patient, wound type or cycle state.
            SetBaseUI();
            // Clears any signature left in session state from an earlier page, after the base
            // layout is built.
            App.SessionState.Signature = null;

            // Set before the type-specific builders run, so it is in place for them.
            RadioButtonSelectedImage = "OutcomesBlueCircleSelected.png";

            // A null patient always gives the unlinked layout; with a patient, the type-specific
            // layout is built only when showCycles is false.
            if (patientItem != null)
            {
                if (showCycles == false)
                {
                    // The comparison is with translated text: with the default code "MWPF", the
                    // MWP branch runs only if MWPText translates to exactly "MWPF"; any other code
                    // goes to SetUIForWATypes.
                    if (WoundTypeCode == Internationalization.Translate(MWPText))
                    {
                        SetUIForTypeMWP(_patientItem, _assessments, _therapyStatus, WoundName, WoundType, woundTypeCodeText);
                    }
                    else
                    {
                        SetUIForWATypes(_patientItem, _assessments, _therapyStatus, WoundName, WoundType, woundTypeCodeText);
                    }
                }
            }
            else
            {
                // Runs regardless of showCycles; the wound and cycle arguments do not change this
                // path.
                SetUIForUnlikedPatient();
            }

        }
    }
}
