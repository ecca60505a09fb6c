/*
 * Builds a wound assessment form and sends it, with photos, a signature and a scanned PDF, for one
 * of four therapy status codes held in the bindable TherapyStatus property. The constructor
 * creates every field, binds most section captions, fields and frames to that status through
 * lookup converters, lays the page out and calls Populate to fill the pickers from session lookups
 * and the clinician fields from the profile. Tapping the signature button runs Validate and pushes
 * a SignaturePage. When the page reappears with a session signature, OnSubmitEvent picks one of
 * the four Get*Assessment builders by status and hands the result to ProviderServices, which
 * reports back through four callbacks. Photos, scanned pages, the signature and returned
 * assessments all live in App.SessionState, which other pages share.
 */
using System;
using System.Collections.Generic;
using System.Linq;



using Xamarin.Forms;

using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using static beldeLin.Controls.Validators;
using beldeLin.Controls.Views;

using beldeLin.Helpers.ImageResizer;

using beldeLin.Languages;

using beldeLin.Styles;

using beldeLin.Utilities.AppSettings;
using beldeLin.Utilities.FileIO;
using beldeLin.Utilities.ScanBot;
using belroRel.WebServices;


namespace belroRel
{
	/// <summary>
	/// Members used here but not declared in this class, such as EntriesList, scrollView,
	/// AssignTagId, ScrollIfError, IsProcessing, BaseMediaBytes and the alert and wait helpers,
	/// come from iOnHEALINGBasePage. The form fields are created once in the constructor and reused
	/// whatever the status, so a status is shown by toggling visibility, never by building
	/// different controls.
	/// </summary>
	public class CreateAssessmentPage : iOnHEALINGBasePage
	{
		#region Labels & Captions Key
		/// <summary>
		/// Each constant is a translation key, not display text: it goes to
		/// Internationalization.Translate or to a control constructor. CreateAssessmentSignature is
		/// also used as the Signature button's AutomationId and StyleId. Changing a value here
		/// changes which translated string is looked up, so it has to match an existing key.
		/// </summary>
		private const string CreateAssessmentTitle = "CreateAssessmentTitle";
		private const string CreateAssessmentTitleContinue="CreateAssessmentTitleContinue";
		private const string CreateAssessmentTitleHold="CreateAssessmentTitleHold";
		private const string CreateAssessmentTitleResume="CreateAssessmentTitleResume";
		private const string CreateAssessmentTitleDiscontinue="CreateAssessmentTitleDiscontinue";
		private const string CreateAssessmentBackTitle = "CreateAssessmentBackTitle";
                private const string CreateAssessmentRightTitle="CreateAssessmentRightTitle";
		/// <summary>
		/// The four header keys feed the InfoHeader banners at the top of the form, one banner for
		/// each status code.
		/// </summary>
		private const string CreateAssessmentHeaderContinue = "CreateAssessmentHeaderContinue";
        private const string CreateAssessmentHeaderHold = "CreateAssessmentHeaderHold";
        private const string CreateAssessmentHeaderResume = "CreateAssessmentHeaderResume";
        private const string CreateAssessmentHeaderDiscontinue = "CreateAssessmentHeaderDiscontinue";
		private const string CreateAssessmentPatientHeader = "CreateAssessmentPatientHeader";
        private const string CreateAssessmentPatientFirstName = "CreateAssessmentPatientFirstName";
        private const string CreateAssessmentPatientLastName = "CreateAssessmentPatientLastName";
        private const string CreateAssessmentDateOfBirth = "CreateAssessmentDateOfBirth";
        private const string CreateAssessmentSerialNumber = "CreateAssessmentSerialNumber";
        private const string CreateAssessmentHoldHeader = "CreateAssessmentHoldHeader";
        private const string CreateAssessmentHoldDate = "CreateAssessmentHoldDate";
        private const string CreateAssessmentHoldReason = "CreateAssessmentHoldReason";
        private const string CreateAssessmentResumeHeader = "CreateAssessmentResumeHeader";
        private const string CreateAssessmentResumeDate = "CreateAssessmentResumeDate";
        private const string CreateAssessmentResumeReason = "CreateAssessmentResumeReason";
        private const string CreateAssessmentDischargeHeader = "CreateAssessmentDischargeHeader";
		private const string CreateAssessmentDischargeDate = "CreateAssessmentDischargeDate";
        private const string CreateAssessmentDischaregReason = "CreateAssessmentDischaregReason";
		private const string CreateAssessmentWoundDescriptionHeader = "CreateAssessmentWoundDescriptionHeader";
		private const string CreateAssessmentWoundLocation = "CreateAssessmentWoundLocation";
		private const string CreateAssessmentDebridementHeader = "CreateAssessmentDebridementHeader";
		private const string CreateAssessmentDebrided = "CreateAssessmentDebrided";
        private const string CreateAssessmentDebridementDate = "CreateAssessmentDebridementDate";
        private const string CreateAssessmentDebridementType = "CreateAssessmentDebridementType";
		private const string CreateAssessmentWoundDimensionsHeader = "CreateAssessmentWoundDimensionsHeader";
        private const string CreateAssessmentWoundMeasurementDate = "CreateAssessmentWoundMeasurementDate";
        private const string CreateAssessmentWoundLengthCaption = "CreateAssessmentWoundLengthCaption";
        private const string CreateAssessmentWoundLength = "CreateAssessmentWoundLength";
        private const string CreateAssessmentWoundWidthCaption = "CreateAssessmentWoundWidthCaption";
        private const string CreateAssessmentWoundWidth = "CreateAssessmentWoundWidth";
        private const string CreateAssessmentWoundDepthCaption = "CreateAssessmentWoundDepthCaption";
        private const string CreateAssessmentWoundDepth = "CreateAssessmentWoundDepth";
        private const string CreateAssessmentExposedStructuresHeader = "CreateAssessmentExposedStructuresHeader";
		private const string CreateAssessmentExposedTissue = "CreateAssessmentExposedTissue";
        private const string CreateAssessmentExposedMuscle = "CreateAssessmentExposedMuscle";
        private const string CreateAssessmentExposedTendon = "CreateAssessmentExposedTendon";
        private const string CreateAssessmentExposedBone = "CreateAssessmentExposedBone";
        private const string CreateAssessmentBedAppearanceHeader = "CreateAssessmentBedAppearanceHeader";
		private const string CreateAssessmentBeefyWound = "CreateAssessmentBeefyWound";
        private const string CreateAssessmentDullWound = "CreateAssessmentDullWound";
        private const string CreateAssessmentWhiteWound = "CreateAssessmentWhiteWound";
        private const string CreateAssessmentEscharWound = "CreateAssessmentEscharWound";
        private const string CreateAssessmentAllThatApplyHeader = "CreateAssessmentAllThatApplyHeader";
		private const string CreateAssessmentTunneling = "CreateAssessmentTunneling";
        private const string CreateAssessmentTunnelingNotes = "CreateAssessmentTunnelingNotes";
        private const string CreateAssessmentUndermining = "CreateAssessmentUndermining";
        private const string CreateAssessmentUnderminingNotes = "CreateAssessmentUnderminingNotes";
        private const string CreateAssessmentExudateHeader = "CreateAssessmentExudateHeader";
        private const string CreateAssessmentExudateAmount = "CreateAssessmentExudateAmount";
        private const string CreateAssessmentExudateAppearance = "CreateAssessmentExudateAppearance";
        private const string CreateAssessmentNotesHeader = "CreateAssessmentNotesHeader";
        private const string CreateAssessmentNotes = "CreateAssessmentNotes";
        private const string CreateAssessmentSignature = "CreateAssessmentSignature";
        private const string CreateAssessmentClinicianHeader = "CreateAssessmentClinicianHeader";
        private const string CreateAssessmentClinicianName = "CreateAssessmentClinicianName";
        private const string CreateAssessmentClinicianLicenseType = "CreateAssessmentClinicianLicenseType";
        private const string CreateAssessmentClinicianFacility = "CreateAssessmentClinicianFacility";
        private const string CreateAssessmentClinicianPhoneNumber = "CreateAssessmentClinicianPhoneNumber";
        private const string CreateAssessmentAttachDocumentHeader = "CreateAssessmentAttachDocumentHeader";
        private const string CreateAssessmentAttachDocument = "CreateAssessmentAttachDocument";
        private const string CreateAssessmentAttachScannedDocument = "CreateAssessmentAttachScannedDocument";
		private const string CreateAssessmentSend = "CreateAssessmentSend";
		/// <summary>
		/// OnSubmitEvent passes these keys to its alerts: Warning is the text of the confirmation
		/// prompt, while Success and SendError report the result of a send.
		/// </summary>
		private const string CreateAssessmentSuccess = "CreateAssessmentSuccess";
		private const string CreateAssessmentWarning = "CreateAssessmentWarning";
		private const string CreateAssessmentSendError = "CreateAssessmentSendError";
		#endregion

		#region UI Variables
		/// <summary>
		/// All of these are assigned in the constructor except the ContentFrame fields, which stay
		/// null until SetPhoneLayout builds them; code that reads a frame must run after the layout
		/// has been built.
		/// </summary>
		InfoHeader HeaderContinue;
		InfoHeader HeaderHold;
		InfoHeader HeaderResume;
		InfoHeader HeaderDiscontinue;
		/// <summary>
		/// Header fields are section captions. Most of them bind IsVisible to TherapyStatus with
		/// the same converter as their section, so the caption hides together with the fields under
		/// it.
		/// </summary>
		Header PatientHeader;
		TextEntryField PatientFirstName;
		TextEntryField PatientLastName;
		/// <summary>
		/// The date pickers differ only in their allowed range, their format key and whether an
		/// empty value is accepted; the constructor sets each one up separately.
		/// </summary>
		AdvancedDatePickerField DateOfBirth;
		TextEntryField SerialNumber;
		Header HoldHeader;
		ContentFrame HoldFrame;
		AdvancedDatePickerField HoldDate;
		TextPickerField HoldReason;
		Header ResumeHeader;
		ContentFrame ResumeFrame;
		AdvancedDatePickerField ResumeDate;
		TextPickerField ResumeReason;
		Header DischargeHeader;
		ContentFrame DischargeFrame;
		AdvancedDatePickerField DischargeDate;
		TextPickerField DischargeReason;
		Header WoundDescriptionHeader;
		TextPickerField WoundLocation;
		Header DebridementHeader;
		ContentFrame DebridementFrame;
		/// <summary>
		/// Debrided is the binding source for DebridementDate and DebridementType, and the resume
		/// and continue builders read it to decide whether to send those two values.
		/// </summary>
		LabeledSwitch Debrided;
		AdvancedDatePickerField DebridementDate;
		TextPickerField DebridementType;
		Header WoundDimensionsHeader;
		ContentFrame WoundDimensionsFrame;
		AdvancedDatePickerField MeasurementDate;
		/// <summary>
		/// TextEntryFieldWithUnits wraps an inner entry reached through .field. The builders read
		/// .field.Value to get the text of each dimension.
		/// </summary>
		TextEntryFieldWithUnits WoundLength;
		TextEntryFieldWithUnits WoundWidth;
		TextEntryFieldWithUnits WoundDepth;
		Header ExposedStructuresHeader;
		ContentFrame ExposedStructuresFrame;
		LabeledSwitch ExposedTissue;
		LabeledSwitch ExposedMuscle;
		LabeledSwitch ExposedTendon;
		LabeledSwitch ExposedBone;
		Header BedAppearanceHeader;
		ContentFrame BedAppearanceFrame;
		LabeledSwitch BeefyWound;
		LabeledSwitch DullWound;
		LabeledSwitch WhiteWound;
		LabeledSwitch EscharWound;
		Header AllThatApplyHeader;
		ContentFrame AllThatApplyFrame;
		LabeledSwitch Tunneling;
		/// <summary>
		/// Each caption sits above its notes editor, and bindings in the constructor make it follow
		/// that editor's visibility and state.
		/// </summary>
		EntryCaption TunnelingNotesCaption;
		TextEditorField TunnelingNotes;
		LabeledSwitch Undermining;
		EntryCaption UnderminingNotesCaption;
		TextEditorField UnderminingNotes;
		Header ExudateHeader;
		ContentFrame ExudateFrame;		
		TextPickerField ExudateAmount;
		TextPickerField ExudateAppearance;

		Header NotesHeader;
		TextEditorField Notes;
				
		Header AttachDocumentHeader;
		/// <summary>
		/// AttachDocument adds camera photos to App.SessionState.Pictures, and
		/// AttachScannedDocument starts the document scanner. CommandLabelClicked handles taps on
		/// both labels.
		/// </summary>
		CommandLabel AttachDocument;
		CommandLabel AttachScannedDocument;

		Header ClinicianHeader;
		TextEntryField ClinicianName;
		TextPickerField ClinicianLicenseType;
		TextEntryField ClinicianFacility;
		TextEntryField ClinicianPhone;
		
		/// <summary>
		/// A plain Xamarin.Forms button rather than a custom field, so it is not in EntriesList and
		/// is not validated. RegisterEvents wires its Clicked event to OnSignatureEvent.
		/// </summary>
		Xamarin.Forms.Button Signature;
		
		Dictionary<string, string> parameters;
				
		/// <summary>
		/// Populate reads this once, inside the constructor, and uses it only when it is greater
		/// than zero, to find an earlier assessment in App.SessionState.Assessments. Setting the
		/// field after construction does not refill the patient fields.
		/// </summary>
		public int AssessmentID;

		/// <summary>
		/// Stays null until CreateScannedDocument resolves it, which happens only when scanned
		/// pages exist. The success callback in OnSubmitEvent tests it to decide whether to clear
		/// the scan gallery.
		/// </summary>
		IScanbotSdkFeatureService ScanbotSdkFeatureService ;
		#endregion

		#region Constructors

		/// <summary>
		/// _AssessmentID above zero preloads and locks the patient identity fields from an earlier
		/// assessment. _NavigateAwayParent is kept until a send succeeds and is then handed to the
		/// session for navigation.
		/// </summary>
		public CreateAssessmentPage(string _therapyStatus, int _AssessmentID = 0, bool _NavigateAwayParent = false)
		{
			AssessmentID = _AssessmentID;
			// Read in only one place, the success callback of OnSubmitEvent, where it is copied to
			// App.SessionState.NavigateAwayParent.
			NavigateAwayParent = _NavigateAwayParent;			
			// ThemeColor must be set before the fields are built. Their object initializers copy
			// it into KeyboardAccesoryThemeColor or SetThemeColor, and the Signature button uses
			// it as its background. Because those are one-time value assignments, changing
			// ThemeColor later would not recolor controls that already exist.
			ThemeColor = IonColors.OutcomesThemeBackgroundColor;

			TransitionAnimationType = AnimationType.Modal;

            // Assigning through the property setter stores the value in TherapyStatusProperty,
            // which every status binding below reads. The "0" remap that follows goes through the
            // same setter.
            TherapyStatus = _therapyStatus;
            // Status "0" is treated as "1", so a new therapy opens with the continue form.
            if (_therapyStatus == "0")
            {
                TherapyStatus = "1"; // initial status is open
            }

                       
            // Status codes used across this page: "1" continue, "4" hold, "2" resume, "3"
            // discontinue. Any other value leaves the title unset, and OnSubmitEvent then sends
            // only the key and EntityGUID.
            if (TherapyStatus == "1")
            {
                this.Title = Internationalization.Translate(CreateAssessmentTitleContinue);
            }
            else if (TherapyStatus == "4")
            {
                this.Title = Internationalization.Translate(CreateAssessmentTitleHold);
            }
            else if (TherapyStatus == "2")
            {
                this.Title = Internationalization.Translate(CreateAssessmentTitleResume);
            }
            else if (TherapyStatus == "3")
            {
                this.Title = Internationalization.Translate(CreateAssessmentTitleDiscontinue);
            }
            

            // SetBackButtonTitle sets the text that a page pushed on top of this one, such as the
            // signature page, shows on its back button.
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(CreateAssessmentBackTitle));


            // The four banners get their visibility once, from the status at construction time,
            // instead of a binding like the sections below, so a later change to TherapyStatus
            // would not switch banners. For a status other than the four codes, none of the
            // banners shows.
            HeaderContinue = new InfoHeader(CreateAssessmentHeaderContinue, "InformationHelp.png");
            HeaderContinue.IsVisible = TherapyStatus == "1";

            HeaderHold = new InfoHeader(CreateAssessmentHeaderHold, "InformationHelp.png");
            HeaderHold.IsVisible = TherapyStatus == "4";

            HeaderResume = new InfoHeader(CreateAssessmentHeaderResume, "InformationHelp.png");
            HeaderResume.IsVisible = TherapyStatus == "2";

            HeaderDiscontinue = new InfoHeader(CreateAssessmentHeaderDiscontinue, "InformationHelp.png");
            HeaderDiscontinue.IsVisible = TherapyStatus == "3";

            // Patient details show for every status and all four builders send them, so none of
            // these fields has a visibility binding.
            PatientHeader = new Header(CreateAssessmentPatientHeader, true, LabelTypeStyle.H2, LabelTypeViewStyle.ContainerOnly);           
            // First entry in EntriesList, so withPrev is off here. PatientLastName and
            // SerialNumber also use an inputLimit of 25.
            PatientFirstName = new TextEntryField(CreateAssessmentPatientFirstName, EntryFieldTypeStyle.H4Dark, EntryFieldTypeStyle.Dark, EntryFieldTypeViewStyle.BottomLine, true, false)
            {
                Keyboard = Keyboard.Text,
                withPrev = false,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit=25,
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };


            // The first row of each frame is built with HiddenTopSeparator set. This field comes
            // after another row, so it keeps its separator.
            PatientLastName = new TextEntryField(CreateAssessmentPatientLastName, EntryFieldTypeStyle.H4Dark, EntryFieldTypeStyle.Dark, EntryFieldTypeViewStyle.BottomLine, true, false)
            {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit=25,
                KeyboardAccesoryThemeColor = ThemeColor
            };

			// Birth dates may go back 115 years and up to today. Tomorrow is the "unselected"
			// value, so the field starts empty, and acceptEmpty lets it stay empty.
			DateOfBirth = new AdvancedDatePickerField (
				CreateAssessmentDateOfBirth,
				PickerFieldTypeStyle.H5Dark,
				PickerFieldTypeStyle.Dark,
				PickerFieldTypeViewStyle.BottomLine,
				DateTime.Now.Date.AddYears (-115),
				DateTime.Now.Date,
				"PickerDateShortFormat",
				minToday: true,
				futureAllowed: false,
				showPastFutureDialog: false,
				acceptEmpty: true) {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
				UnselectedDateValue = DateTime.Now.Date.AddDays (1),
				Value = DateTime.Now.Date.AddDays (1),
                KeyboardAccesoryThemeColor = ThemeColor
            };
        
			// Every builder sends a single space when this value is null, so the SerialNumber key
			// is always present with a non-null value.
			SerialNumber = new TextEntryField(CreateAssessmentSerialNumber, EntryFieldTypeStyle.H4Dark, EntryFieldTypeStyle.Dark, EntryFieldTypeViewStyle.BottomLine, true, false)
            {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit=25,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            HoldHeader = new Header(CreateAssessmentHoldHeader, true, LabelTypeStyle.H2, LabelTypeViewStyle.ContainerOnly);
            // Setting the page as BindingContext lets the binding path TherapyStatus resolve
            // against the page's bindable property. HoldDate, HoldReason and HoldFrame use the
            // same converter with "4", so the whole hold section appears and disappears together.
            HoldHeader.BindingContext = this;
            HoldHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("4")));


            // Hold, resume and discharge dates may fall up to 45 days back and no later than
            // today; tomorrow marks "not picked", which validation rejects because acceptEmpty is
            // false.
            HoldDate = new AdvancedDatePickerField (
				CreateAssessmentHoldDate,
				PickerFieldTypeStyle.H5Dark,
				PickerFieldTypeStyle.Dark,
				PickerFieldTypeViewStyle.BottomLine,
				DateTime.Now.Date.AddDays (-45),
				DateTime.Now.Date,
				"PickerDateFormat",
				minToday: true,
				futureAllowed :false,
				acceptEmpty: false) {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
				UnselectedDateValue = DateTime.Now.Date.AddDays (1),
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };
            HoldDate.BindingContext = this;
            HoldDate.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("4")));

            // Populate fills the options from the ASSESSMENT_HOLD_REASON lookup, and
            // GetHoldAssessment sends the chosen value as TherapyHoldReasonCode.
            HoldReason = new TextPickerField(CreateAssessmentHoldReason, PickerFieldTypeStyle.H5Dark, PickerFieldTypeStyle.Dark, PickerFieldTypeViewStyle.BottomLine, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };
            HoldReason.BindingContext = this;
            HoldReason.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("4")));

            // The resume caption, fields and frame all use the converter with "2", the code
            // GetResumeAssessment writes into TherapyStatus.
            ResumeHeader = new Header(CreateAssessmentResumeHeader, true, LabelTypeStyle.H2, LabelTypeViewStyle.ContainerOnly);
            ResumeHeader.BindingContext = this;
            ResumeHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("2")));

            // Same 45-day window, format key and tomorrow "unselected" value as HoldDate, so both
            // ends of a hold are limited in the same way.
            ResumeDate = new AdvancedDatePickerField(
				CreateAssessmentResumeDate,
				PickerFieldTypeStyle.H5Dark,
				PickerFieldTypeStyle.Dark,
				PickerFieldTypeViewStyle.BottomLine,
				DateTime.Now.Date.AddDays (-45),
				DateTime.Now.Date,
				"PickerDateFormat",
				minToday: true,
				futureAllowed :false,
				acceptEmpty: false) {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
				UnselectedDateValue = DateTime.Now.Date.AddDays (1),
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };
            ResumeDate.BindingContext = this;
            ResumeDate.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("2")));


            ResumeReason = new TextPickerField(CreateAssessmentResumeReason, PickerFieldTypeStyle.H5Dark, PickerFieldTypeStyle.Dark, PickerFieldTypeViewStyle.BottomLine, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            ResumeReason.BindingContext = this;
            ResumeReason.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("2")));

            // The discharge parts use "3", the discontinue code. GetDiscontinueAssessment sends
            // DischargeDate as TherapyDischargeDate and DischargeReason as
            // TherapyDischargeReasonCode.
            DischargeHeader = new Header(CreateAssessmentDischargeHeader, true, LabelTypeStyle.H2, LabelTypeViewStyle.ContainerOnly);
            DischargeHeader.BindingContext = this;
            DischargeHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("3")));

            DischargeDate = new AdvancedDatePickerField(
				CreateAssessmentDischargeDate,
				PickerFieldTypeStyle.H5Dark,
				PickerFieldTypeStyle.Dark,
				PickerFieldTypeViewStyle.BottomLine,
				DateTime.Now.Date.AddDays (-45),
				DateTime.Now.Date,
				"PickerDateFormat",
				minToday: true,
				futureAllowed :false,
				acceptEmpty: false) {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
				UnselectedDateValue = DateTime.Now.Date.AddDays (1),
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            DischargeDate.BindingContext = this;
            DischargeDate.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("3")));


            // Populate fills the options from the ASSESSMENT_DISCHARGE_REASON lookup.
            DischargeReason = new TextPickerField(CreateAssessmentDischaregReason, PickerFieldTypeStyle.H5Dark, PickerFieldTypeStyle.Dark, PickerFieldTypeViewStyle.BottomLine, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            DischargeReason.BindingContext = this;
            DischargeReason.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("3")));

            // No visibility binding: the wound location section shows for every status, and all
            // four builders send WoundLocation.
            WoundDescriptionHeader = new Header(CreateAssessmentWoundDescriptionHeader, true, LabelTypeStyle.H2, LabelTypeViewStyle.ContainerOnly);
            // Populate fills the options from the WOUND_LOCATION lookup. Validate checks this
            // field for every status.
            WoundLocation = new TextPickerField(CreateAssessmentWoundLocation, PickerFieldTypeStyle.H5Dark, PickerFieldTypeStyle.Dark, PickerFieldTypeViewStyle.BottomLine, true)
            {
                withPrev = true,
                withNext = false,
                withDone = true,
                withPlaceHolder = true,
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            // WithInLookupTypeConverter receives both "2" and "1", so debridement shows for resume
            // and continue. Those are the two builders that send DebridementDone.
            DebridementHeader = new Header(CreateAssessmentDebridementHeader, true, LabelTypeStyle.H2, LabelTypeViewStyle.ContainerOnly);
            DebridementHeader.BindingContext = this;
            DebridementHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new WithInLookupTypeConverter(new List<string> { "2", "1" })));


            // Turning this switch on shows DebridementDate and DebridementType through their
            // bindings, and it decides whether the resume and continue builders add those two
            // keys.
            Debrided = new LabeledSwitch(CreateAssessmentDebrided, SwitchLabelTypeStyle.XSmallDark, SwitchLabelTypeStyle.LightWithThemeBG, SwitchLabelTypeStyle.SmallDark) { HiddenTopSeparator = true, SetThemeColor = ThemeColor };
            Debrided.BindingContext = this;
            Debrided.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new WithInLookupTypeConverter(new List<string> { "2", "1" })));


			// Debridement and measurement dates allow a wider window of 60 days back.
			DebridementDate = new AdvancedDatePickerField (
				CreateAssessmentDebridementDate,
				PickerFieldTypeStyle.H5Dark,
				PickerFieldTypeStyle.Dark,
				PickerFieldTypeViewStyle.BottomLine,
				DateTime.Now.Date.AddDays (-60),
				DateTime.Now.Date,
				"PickerDateFormat",
				minToday: true,
				futureAllowed :false,
				acceptEmpty: false) {
                withPrev = false,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
				UnselectedDateValue = DateTime.Now.Date.AddDays (1),
                KeyboardAccesoryThemeColor = ThemeColor
            };
			// Follows the Debrided switch rather than the status; the frame it sits in still
			// limits it to continue and resume.
			DebridementDate.BindingContext = Debrided;
			DebridementDate.SetBinding (VisualElement.IsVisibleProperty, new Binding (LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay));

            // Populate fills the options from the DEBRIDEMENT_TYPE lookup. The value is sent as
            // DebridementType only while Debrided is on.
            DebridementType = new TextPickerField(CreateAssessmentDebridementType, PickerFieldTypeStyle.H5Dark, PickerFieldTypeStyle.Dark, PickerFieldTypeViewStyle.BottomLine, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            DebridementType.BindingContext = Debrided;
            DebridementType.SetBinding(VisualElement.IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay));

            // IsNotLookupTypeConverter with "4" shows dimensions for every status except hold.
            // This matches GetHoldAssessment, the one builder that sends no measurements.
            WoundDimensionsHeader = new Header(CreateAssessmentWoundDimensionsHeader, true, LabelTypeStyle.H2, LabelTypeViewStyle.ContainerOnly);
            WoundDimensionsHeader.BindingContext = this;
            WoundDimensionsHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsNotLookupTypeConverter("4")));


			// Shares the 60-day window of DebridementDate. The resume, continue and discontinue
			// builders send it as WoundMeasurementDate.
			MeasurementDate = new AdvancedDatePickerField (
				CreateAssessmentWoundMeasurementDate,
				PickerFieldTypeStyle.H5Dark,
				PickerFieldTypeStyle.Dark,
				PickerFieldTypeViewStyle.BottomLine,
				DateTime.Now.Date.AddDays (-60),
				DateTime.Now.Date,
				"PickerDateFormat",
				minToday: true,
				futureAllowed :false,
				acceptEmpty: false) {
                HiddenTopSeparator = true,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
				UnselectedDateValue = DateTime.Now.Date.AddDays (1),
                KeyboardAccesoryThemeColor = ThemeColor
            };
            MeasurementDate.BindingContext = this;
            MeasurementDate.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsNotLookupTypeConverter("4")));

            // Length, width and depth allow 0.1 to 99 cm shown in "00.0" format, for example 4.5
            // is shown as "04.5"; inputLimit stays 2.
            WoundLength = new TextEntryFieldWithUnits(CreateAssessmentWoundLength, CreateAssessmentWoundLengthCaption, "centimeter", EntryFieldTypeStyle.SmallDarkWithUnits, EntryFieldTypeStyle.Unit, EntryFieldTypeViewStyle.Underline)
            {
                Keyboard = Keyboard.Numeric,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 2,
                TextAlignment = iOnTextAlignment.Center,
                NumericFormat = "00.0",
                MinNumericValue = .1,
                MaxNumericValue = 99,
				KeyboardAccesoryThemeColor = ThemeColor
            };

			// Each dimension field uses the same binding as its header, so all three hide on hold
			// along with WoundDimensionsFrame.
			WoundLength.BindingContext = this;
			WoundLength.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName,  BindingMode.OneWay, new IsNotLookupTypeConverter("4")));
                
			// Set up like WoundLength: numeric keyboard, inputLimit 2, "00.0" format and a range
			// of 0.1 to 99.
			WoundWidth = new TextEntryFieldWithUnits(CreateAssessmentWoundWidth, CreateAssessmentWoundWidthCaption, "centimeter", EntryFieldTypeStyle.SmallDarkWithUnits, EntryFieldTypeStyle.Unit, EntryFieldTypeViewStyle.Underline)
            {
                Keyboard = Keyboard.Numeric,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 2,
                TextAlignment = iOnTextAlignment.Center,
                NumericFormat = "00.0",
                MinNumericValue = .1,
                MaxNumericValue = 99,
				KeyboardAccesoryThemeColor = ThemeColor
            };

			WoundWidth.BindingContext = this;
			WoundWidth.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName,  BindingMode.OneWay, new IsNotLookupTypeConverter("4")));
                
			// Last of the three dimensions, so withNext is off and the return key is Default
			// rather than Next.
			WoundDepth = new TextEntryFieldWithUnits(CreateAssessmentWoundDepth, CreateAssessmentWoundDepthCaption, "centimeter", EntryFieldTypeStyle.SmallDarkWithUnits, EntryFieldTypeStyle.Unit, EntryFieldTypeViewStyle.Underline)
            {
                Keyboard = Keyboard.Numeric,
                withPrev = true,
                withNext = false,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Default,
                inputLimit = 2,
                TextAlignment = iOnTextAlignment.Center,
                NumericFormat = "00.0",
                MinNumericValue = .1,
                MaxNumericValue = 99,
				KeyboardAccesoryThemeColor = ThemeColor
            };

            // A discontinue assessment may record depth 0, for instance for a closed wound; the
            // other statuses need at least 0.1.
            if (TherapyStatus == "3")
            {
                WoundDepth.MinNumericValue = 0;
            }

			WoundDepth.BindingContext = this;
			WoundDepth.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName,  BindingMode.OneWay, new IsNotLookupTypeConverter("4")));

            
            // Exposed structures, bed appearance, all-that-apply and exudate are bound to "1"
            // only. GetContinuousAssessment is the only builder that reads these switches and
            // pickers.
            ExposedStructuresHeader = new Header(CreateAssessmentExposedStructuresHeader, true, LabelTypeStyle.H2, LabelTypeViewStyle.ContainerOnly);
            ExposedStructuresHeader.BindingContext = this;
            ExposedStructuresHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));


            // When on, this switch adds "Subcutaneous Tissue" to the WoundExposedStructures text
            // built in GetContinuousAssessment. The next three switches add Muscle, Tendon and
            // Bone in that order.
            ExposedTissue = new LabeledSwitch(CreateAssessmentExposedTissue, SwitchLabelTypeStyle.XSmallDark, SwitchLabelTypeStyle.LightWithThemeBG, SwitchLabelTypeStyle.SmallDark) { SetThemeColor = ThemeColor, HiddenTopSeparator = true };
            ExposedTissue.BindingContext = this;
            ExposedTissue.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));


            ExposedMuscle = new LabeledSwitch(CreateAssessmentExposedMuscle, SwitchLabelTypeStyle.XSmallDark, SwitchLabelTypeStyle.LightWithThemeBG, SwitchLabelTypeStyle.SmallDark) { SetThemeColor = ThemeColor };
            ExposedMuscle.BindingContext = this;
            ExposedMuscle.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));


            ExposedTendon = new LabeledSwitch(CreateAssessmentExposedTendon, SwitchLabelTypeStyle.XSmallDark, SwitchLabelTypeStyle.LightWithThemeBG, SwitchLabelTypeStyle.SmallDark) { SetThemeColor = ThemeColor };
            ExposedTendon.BindingContext = this;
            ExposedTendon.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));


            ExposedBone = new LabeledSwitch(CreateAssessmentExposedBone, SwitchLabelTypeStyle.XSmallDark, SwitchLabelTypeStyle.LightWithThemeBG, SwitchLabelTypeStyle.SmallDark) { SetThemeColor = ThemeColor };
            ExposedBone.BindingContext = this;
            ExposedBone.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));


            BedAppearanceHeader = new Header(CreateAssessmentBedAppearanceHeader, true, LabelTypeStyle.H2, LabelTypeViewStyle.ContainerOnly);
            BedAppearanceHeader.BindingContext = this;
            BedAppearanceHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));


            // Each bed appearance switch is sent as its own "1"/"0" flag: BeefyWound as
            // BrightGranulation, DullWound as DullGranulation, WhiteWound as NonViableTissue and
            // EscharWound as Eschar.
            BeefyWound = new LabeledSwitch(CreateAssessmentBeefyWound, SwitchLabelTypeStyle.XSmallDark, SwitchLabelTypeStyle.LightWithThemeBG, SwitchLabelTypeStyle.SmallDark) { HiddenTopSeparator = true, SetThemeColor = ThemeColor };
            BeefyWound.BindingContext = this;
            BeefyWound.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));


            DullWound = new LabeledSwitch(CreateAssessmentDullWound, SwitchLabelTypeStyle.XSmallDark, SwitchLabelTypeStyle.LightWithThemeBG, SwitchLabelTypeStyle.SmallDark) { SetThemeColor = ThemeColor };
            DullWound.BindingContext = this;
            DullWound.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));


            WhiteWound = new LabeledSwitch(CreateAssessmentWhiteWound, SwitchLabelTypeStyle.XSmallDark, SwitchLabelTypeStyle.LightWithThemeBG, SwitchLabelTypeStyle.SmallDark) { SetThemeColor = ThemeColor };
            WhiteWound.BindingContext = this;
            WhiteWound.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));


            EscharWound = new LabeledSwitch(CreateAssessmentEscharWound, SwitchLabelTypeStyle.XSmallDark, SwitchLabelTypeStyle.LightWithThemeBG, SwitchLabelTypeStyle.SmallDark) { SetThemeColor = ThemeColor };
            EscharWound.BindingContext = this;
            EscharWound.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));


            AllThatApplyHeader = new Header(CreateAssessmentAllThatApplyHeader, true, LabelTypeStyle.H2, LabelTypeViewStyle.ContainerOnly);
            AllThatApplyHeader.BindingContext = this;
            AllThatApplyHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));


            // IsThemeColorOnLabel is set only on Tunneling and Undermining, the two switches that
            // reveal a notes editor.
            Tunneling = new LabeledSwitch(CreateAssessmentTunneling, SwitchLabelTypeStyle.XSmallDark, SwitchLabelTypeStyle.LightWithThemeBG, SwitchLabelTypeStyle.SmallDark) { HiddenTopSeparator = true, SetThemeColor = ThemeColor, IsThemeColorOnLabel = true};
            Tunneling.BindingContext = this;
            Tunneling.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));


            // The caption receives text that is already translated, while the editor below
            // receives the key itself. Both use CreateAssessmentTunnelingNotes.
            TunnelingNotesCaption = new EntryCaption(Internationalization.Translate(CreateAssessmentTunnelingNotes), EntryCaptionTypeStyle.XSmallLight, EntryCaptionTypeStyle.XSmallFaded, EntryCaptionTypeStyle.XSmallLight, null);
            // Both withPrev and withNext are off for this editor. Its value is sent as
            // WoundTunnelingNotes, but only while the Tunneling switch is on.
            TunnelingNotes = new TextEditorField(CreateAssessmentTunnelingNotes, EntryFieldTypeStyle.XSmallDark, EntryFieldTypeStyle.Dark, EntryFieldTypeViewStyle.BottomLine)
            {
                Keyboard = Keyboard.Text,
                withPrev = false,
                withNext = false,
                withDone = true,
                returnKey = ReturnKey.Default,
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            // Notes follow their switch, and the caption follows the editor's visibility and
            // mirrors its error and entered state both ways.
            TunnelingNotes.BindingContext = Tunneling;
            TunnelingNotes.SetBinding(VisualElement.IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay));
            TunnelingNotesCaption.BindingContext = TunnelingNotes;
            TunnelingNotesCaption.SetBinding(EntryCaption.inErrorProperty, new Binding(TextEditorField.inErrorProperty.PropertyName, BindingMode.TwoWay));
            TunnelingNotesCaption.SetBinding(EntryCaption.inEnteredProperty, new Binding(TextEditorField.inEnteredProperty.PropertyName, BindingMode.TwoWay));
            TunnelingNotesCaption.SetBinding(VisualElement.IsVisibleProperty, new Binding(VisualElement.IsVisibleProperty.PropertyName, BindingMode.OneWay));

            // Built like Tunneling: its value drives UnderminingNotes, and the caption follows
            // that editor through the bindings set just below.
            Undermining = new LabeledSwitch(CreateAssessmentUndermining, SwitchLabelTypeStyle.XSmallDark, SwitchLabelTypeStyle.LightWithThemeBG, SwitchLabelTypeStyle.SmallDark) { SetThemeColor = ThemeColor, IsThemeColorOnLabel = true};
            Undermining.BindingContext = this;
            Undermining.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));


            UnderminingNotesCaption = new EntryCaption(Internationalization.Translate(CreateAssessmentUnderminingNotes), EntryCaptionTypeStyle.XSmallLight, EntryCaptionTypeStyle.XSmallFaded, EntryCaptionTypeStyle.XSmallLight, null);
            UnderminingNotes = new TextEditorField(CreateAssessmentUnderminingNotes, EntryFieldTypeStyle.XSmallDark, EntryFieldTypeStyle.Dark, EntryFieldTypeViewStyle.BottomLine)
            {
                Keyboard = Keyboard.Text,
                withPrev = false,
                withNext = false,
                withDone = true,
                returnKey = ReturnKey.Default,
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            UnderminingNotes.BindingContext = Undermining;
            UnderminingNotes.SetBinding(VisualElement.IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay));
            UnderminingNotesCaption.BindingContext = UnderminingNotes;
            UnderminingNotesCaption.SetBinding(EntryCaption.inErrorProperty, new Binding(TextEditorField.inErrorProperty.PropertyName, BindingMode.TwoWay));
            UnderminingNotesCaption.SetBinding(EntryCaption.inEnteredProperty, new Binding(TextEditorField.inEnteredProperty.PropertyName, BindingMode.TwoWay));
            UnderminingNotesCaption.SetBinding(VisualElement.IsVisibleProperty, new Binding(VisualElement.IsVisibleProperty.PropertyName, BindingMode.OneWay));

            ExudateHeader = new Header(CreateAssessmentExudateHeader, true, LabelTypeStyle.H2, LabelTypeViewStyle.ContainerOnly);
            ExudateHeader.BindingContext = this;
            ExudateHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));


            // Populate fills the options from WOUND_EXUDATE_AMOUNT_TYPE. This is the only picker
            // with a PickerSelectedIndexChanged handler, which RegisterEvents attaches.
            ExudateAmount = new TextPickerField(
				CreateAssessmentExudateAmount, 
				PickerFieldTypeStyle.H5Dark, 
				PickerFieldTypeStyle.Dark, 
				PickerFieldTypeViewStyle.BottomLine, 
				true) {
                withPrev = false,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            ExudateAmount.BindingContext = this;
            ExudateAmount.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));

            // Populate fills the options from the WOUND_EXUDATE_APPEARANCE_TYPE_XF lookup. The
            // value is sent only while this picker is visible.
            ExudateAppearance = new TextPickerField(
				CreateAssessmentExudateAppearance, 
				PickerFieldTypeStyle.H5Dark, 
				PickerFieldTypeStyle.Dark, 
				PickerFieldTypeViewStyle.BottomLine, 
				true) {
                            withPrev = true,
                            withNext = true,
                            withDone = true,
                            withPlaceHolder = true,
                            KeyboardAccesoryThemeColor = ThemeColor
                        };
            // Bound to the amount picker's value, not to the page: appearance shows for any amount
            // except "1".
            ExudateAppearance.BindingContext = ExudateAmount;
            ExudateAppearance.SetBinding(VisualElement.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsNotLookupTypeConverter("1")));


            // Notes show for every status, and each builder sends a single space when the value is
            // null.
            NotesHeader = new Header(CreateAssessmentNotesHeader, true, LabelTypeStyle.H2, LabelTypeViewStyle.ContainerOnly);
            Notes = new TextEditorField(CreateAssessmentNotes, EntryFieldTypeStyle.XSmallDark, EntryFieldTypeStyle.Dark, EntryFieldTypeViewStyle.BottomLine)
            {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = false,
                withDone = true,
                returnKey = ReturnKey.Default,
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            AttachDocumentHeader = new Header(CreateAssessmentAttachDocumentHeader, true, LabelTypeStyle.H2, LabelTypeViewStyle.ContainerOnly);
            // Photo capture is capped at 4; the same number is put into the label text and used as
            // MaxCounter in CommandLabelClicked.
            AttachDocument = new CommandLabel(
								String.Format(
									Internationalization.Translate(CreateAssessmentAttachDocument),
									4.ToString ()),
								"PictureCommandAssessment.png",
								"PictureCommandOff.png",
								4,
                                "PhotoCounterNo.png",
                                "PhotoCounterYesAssessments.png", 
								CommandLabelType.Camera) { 
				HiddenTopSeparator = true
			};

			// Device.OnPlatform receives 20 for every platform, so the caption gets "20" wherever
			// it runs. The counter argument here is 0, and both counter images are the "no" image.
			// Visibility and enabled state are both read once from AppSettings.AllowDocScanning
			// when the page is built.
			AttachScannedDocument =  new CommandLabel(
				String.Format(
                    Internationalization.Translate(CreateAssessmentAttachScannedDocument),
											Device.OnPlatform<int>(20,
												20,
												20).ToString()),
				"ScanOutcomes.png",
				"ScanOutcomes.png",
				0,
				"PhotoCounterNo.png",
				"PhotoCounterNo.png") 
			{ IsVisible = AppSettings.AllowDocScanning, IsEnabled = AppSettings.AllowDocScanning};

			// The clinician section shows for every status. Populate prefills it from the session
			// profile and local settings.
			ClinicianHeader = new Header(CreateAssessmentClinicianHeader, true, LabelTypeStyle.H2, LabelTypeViewStyle.ContainerOnly);
			// Uses an inputLimit of 40, wider than the 25 of the patient name fields.
			// OnSignatureEvent reads its value when it opens the signature page.
			ClinicianName = new TextEntryField(CreateAssessmentClinicianName, EntryFieldTypeStyle.H4Dark, EntryFieldTypeStyle.Dark, EntryFieldTypeViewStyle.BottomLine, true, false) 
			{
                HiddenTopSeparator = true,
                Keyboard = Keyboard.Text,
						withPrev = false,
						withNext = true,
						withDone = true,
						withPlaceHolder = true,
						returnKey = ReturnKey.Next,
						inputLimit = 40,
				KeyboardAccesoryThemeColor = ThemeColor
					};
			

			// Populate fills the options from LICENSE_TYPE and then selects the profile's
			// LicenseType as text.
			ClinicianLicenseType = new TextPickerField(CreateAssessmentClinicianLicenseType, PickerFieldTypeStyle.H5Dark, PickerFieldTypeStyle.Dark, PickerFieldTypeViewStyle.BottomLine, true) {
                            withPrev = true,
                            withNext = true,
                            withDone = true,
                            withPlaceHolder = true,
                            KeyboardAccesoryThemeColor = ThemeColor
                        };
            

			// The return key is Default rather than Next, although ClinicianPhone follows this
			// field in EntriesList. inputLimit is 45.
			ClinicianFacility = new TextEntryField (CreateAssessmentClinicianFacility, EntryFieldTypeStyle.H4Dark, EntryFieldTypeStyle.Dark, EntryFieldTypeViewStyle.BottomLine, true, false) 
			{
				Keyboard = Keyboard.Text,
				withPrev = true,
				withNext = true,
				withDone = true,
				withPlaceHolder = true,
				returnKey = ReturnKey.Default,
				inputLimit = 45,
				KeyboardAccesoryThemeColor = ThemeColor
					};
            // Uses the telephone keyboard and an extension option. InLocalization takes its
            // country and language from AppSettings, and Validator is set to None in the
            // initializer.
            ClinicianPhone = new TextEntryField(
				CreateAssessmentClinicianPhoneNumber, 
				EntryFieldTypeStyle.H4Dark, 
				EntryFieldTypeStyle.Dark, 
				EntryFieldTypeViewStyle.BottomLine, 
				true, 
				false) {
                Keyboard = Keyboard.Telephone,
                withPrev = true,
                withNext = false,
                withDone = true,
                withPlaceHolder = true,
                withExtension = true,
                returnKey = ReturnKey.Next,
				InLocalization = new Localization {
					Country = AppSettings.Country,
					Language = AppSettings.Language
				},
                Validator = ValidatorType.None,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            // Must stay after the object initializer: by the time it runs, InLocalization and
            // Validator already hold the values set above.
            ClinicianPhone.SetValidationOptions();



			Signature = new Xamarin.Forms.Button { 
				AutomationId = CreateAssessmentSignature,
				StyleId = CreateAssessmentSignature, 
				Text = Internationalization.Translate (CreateAssessmentSignature), 
				Style = IonStyles.ButtonTypeStyles.ColoredButtonStyle, 
				BackgroundColor = ThemeColor 
			};

            // Clears media and chat from any earlier session before Populate fills the form, so
            // old photos are not sent with this assessment.
            App.CleanUpSessionMediaAndChatMessages();
            
			// The layout is built before Populate, and both run inside the constructor, so the
			// form is complete and filled before OnAppearing first runs.
			Setlayout();

            Populate();
		}

        /// <summary>
        /// A bindable property rather than a plain field, so the IsVisible bindings of the sections
        /// are notified whenever the status changes.
        /// </summary>
        public string TherapyStatus
        {
            // Reads straight from the bindable store, so the value is string.Empty until the
            // constructor assigns one.
            get { return (string)GetValue(TherapyStatusProperty);  }
            set { 
                // Equal values return early; without this guard the propertyChanging callback,
                // which calls this setter again, would recurse.
                if (String.Equals(TherapyStatus, value, StringComparison.Ordinal))
                    return;
                
                SetValue(TherapyStatusProperty, value);
                // The name "TherapyStatus" matches TherapyStatusProperty.PropertyName, the path
                // that every status binding uses.
                OnPropertyChanged("TherapyStatus");
            }
        }

        /// <summary>
        /// The propertyChanging callback writes back through the CLR setter, and the ordinal
        /// equality check there is what stops the loop.
        /// </summary>
        public static BindableProperty TherapyStatusProperty = BindableProperty.Create<CreateAssessmentPage, string>(p => p.TherapyStatus, string.Empty, propertyChanging: (bindable, oldvalue, newvalue) => { ((CreateAssessmentPage)bindable).TherapyStatus = newvalue; });

        #endregion

        #region Layout Functions

        /// <summary>
        /// Only calls the base method. The sections, frames and EntriesList entries are all built
        /// in SetPhoneLayout.
        /// </summary>
        public override void SetTabletLayout()
		{
			base.SetTabletLayout();
        }

		/// <summary>
		/// Builds EntriesList, the section frames and the page content. The frame fields used by
		/// the layout are created here, so the layout cannot be built before this method has run.
		/// </summary>
		public override void SetPhoneLayout()
		{
			base.SetPhoneLayout();

			// The order of this list is the order the keyboard's previous and next buttons move
			// in; AssignTagId numbers the fields from it, so it must be filled first.
			EntriesList.Add (PatientFirstName);
			EntriesList.Add (PatientLastName);
			EntriesList.Add(DateOfBirth);			
			EntriesList.Add(SerialNumber);
            
			// Hold, resume and discharge fields are listed for every status, including statuses
			// where their section is hidden.
			EntriesList.Add(HoldDate);
			EntriesList.Add(HoldReason);
			EntriesList.Add(ResumeDate);
			EntriesList.Add(ResumeReason);
			EntriesList.Add(DischargeDate);
			EntriesList.Add(DischargeReason);
			EntriesList.Add (WoundLocation);
			EntriesList.Add (DebridementDate);
			EntriesList.Add (DebridementType);
			EntriesList.Add (MeasurementDate);
			EntriesList.Add(WoundLength);
			EntriesList.Add(WoundWidth);
			EntriesList.Add(WoundDepth);
			// Switches are not in the list; only the notes editors they reveal take part in
			// keyboard navigation.
			EntriesList.Add (TunnelingNotes);
			EntriesList.Add (UnderminingNotes);
			EntriesList.Add (ExudateAmount);
			EntriesList.Add (ExudateAppearance);
			EntriesList.Add (Notes);
			EntriesList.Add (ClinicianName);
			EntriesList.Add (ClinicianLicenseType);
			EntriesList.Add (ClinicianFacility);
			EntriesList.Add (ClinicianPhone);

            AssignTagId();

            // The frames are built after AssignTagId but get the same status binding as their
            // children, so a section's whole box hides as well as its fields.
            HoldFrame = new ContentFrame(new List<View>()
                                          {
                                              HoldDate, HoldReason
                                          });

            HoldFrame.BindingContext = this;
            HoldFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("4")));

            ResumeFrame = new ContentFrame(new List<View>()
                                          {
                                              ResumeDate, ResumeReason
                                          });

            ResumeFrame.BindingContext = this;
            ResumeFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("2")));

            DischargeFrame = new ContentFrame(new List<View>()
                                          {
                                              DischargeDate, DischargeReason
                                          });
            DischargeFrame.BindingContext = this;
            DischargeFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("3")));

            // Uses the same "2","1" list as DebridementHeader and Debrided. Inside the frame, the
            // date and type follow the switch instead of the status.
            DebridementFrame = new ContentFrame(new List<View>()
                                          {
                                              Debrided, DebridementDate, DebridementType
                                          });

            DebridementFrame.BindingContext = this;
            DebridementFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay,  new WithInLookupTypeConverter(new List<string> { "2", "1" })));

            WoundDimensionsFrame = new ContentFrame(new List<View>()
                                          {
                                              MeasurementDate,WoundLength,WoundWidth,WoundDepth
                                          });
            WoundDimensionsFrame.BindingContext = this;
            WoundDimensionsFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsNotLookupTypeConverter("4")));

            ExposedStructuresFrame = new ContentFrame(new List<View>()
                                          {
                                              ExposedTissue, ExposedMuscle, ExposedTendon, ExposedBone
                                          });
            ExposedStructuresFrame.BindingContext = this;
            ExposedStructuresFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));

            BedAppearanceFrame = new ContentFrame(new List<View>()
                                          {
                                              BeefyWound, DullWound, WhiteWound, EscharWound
                                          });
            BedAppearanceFrame.BindingContext = this;
            BedAppearanceFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));

            // Each caption sits directly above its editor in this frame. Because the caption's
            // visibility is bound to the editor, it hides together with the editor.
            AllThatApplyFrame = new ContentFrame(new List<View>()
            {
                Tunneling, TunnelingNotesCaption, TunnelingNotes, Undermining, UnderminingNotesCaption, UnderminingNotes
            });
            AllThatApplyFrame.BindingContext = this;
            AllThatApplyFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));

            ExudateFrame = new ContentFrame(new List<View>()
                                          {
                                              ExudateAmount, ExudateAppearance
                                          });
            ExudateFrame.BindingContext = this;
            ExudateFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));

			// On screen the sections run: banner, patient, hold, resume, discharge, wound
			// location, debridement, dimensions, bed appearance, all-that-apply, exposed
			// structures, exudate, notes, attachments and clinician. Keyboard order comes from
			// EntriesList, not from this layout.
			StackLayout PageLayout = new StackLayout {
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Spacing = 0,
				Padding = 0,
				Children =
				{
					new ContentView
					{
						// A fixed 10-unit gap above the first frame. A matching 30-unit view
						// closes the list.
						HeightRequest = 10
					},
                    new ContentVerticalStartLayout(
                    new List<View> {

					new ContentFrame(
						new List<View> {
							HeaderContinue, 
                            HeaderHold,
                            HeaderResume,
                            HeaderDiscontinue
                        }) {
						// The status banner frame is the only frame given the theme background
						// color.
						SetBackgroundColor = ThemeColor},

                        PatientHeader,
                        new ContentFrame(
							new List<View> {PatientFirstName, PatientLastName, DateOfBirth, SerialNumber }),

						HoldHeader,
                        HoldFrame,
                        
                        ResumeHeader,
                        ResumeFrame,
                        
                        DischargeHeader,
                        DischargeFrame,
                        
                        WoundDescriptionHeader,
						new ContentFrame(
							new List<View> {
								WoundLocation
							}),
						
						DebridementHeader,
                        DebridementFrame,
                        
                        WoundDimensionsHeader,
                        WoundDimensionsFrame,
                        
                        BedAppearanceHeader,
                        BedAppearanceFrame,
                        
                        AllThatApplyHeader,
                        AllThatApplyFrame,

                        ExposedStructuresHeader,
                        ExposedStructuresFrame,
                        
                        ExudateHeader,
                        ExudateFrame,
                        
                        NotesHeader,
						new ContentFrame(
							new List<View> {
								Notes
							}),
                        										
						AttachDocumentHeader,
						new ContentFrame(
								new List<View> {
									AttachDocument,
									AttachScannedDocument
								}),

						ClinicianHeader,
						new ContentFrame(
								new List<View> {
									ClinicianName,
									ClinicianLicenseType,
									ClinicianFacility,
									ClinicianPhone
								})

					}),
					new ContentView
					{
						HeightRequest = 30
					}
				}
			};

			// The signature button sits outside the scroll view, pushed to the bottom by the
			// expanding spacer above it.
			scrollView = new CustomScrollView{Content=PageLayout};

			// Children are added in display order. SetiPhoneXFooter supplies the last row, below
			// the button.
			StackLayout FinalLayout = new StackLayout () {Orientation = StackOrientation.Vertical, Spacing  = 0};
			FinalLayout.VerticalOptions = LayoutOptions.FillAndExpand;
			FinalLayout.Children.Add (scrollView);
			FinalLayout.Children.Add (new ContentView{VerticalOptions=LayoutOptions.FillAndExpand});
			FinalLayout.Children.Add (Signature);
			FinalLayout.Children.Add (SetiPhoneXFooter ());

			Content = FinalLayout;
		}
        #endregion

        #region Set Data Functions

        /// <summary>
        /// Hold sends only patient details, the hold start date and reason, wound location and
        /// notes. There are no measurement or debridement keys, which matches what the hold status
        /// shows.
        /// </summary>
        public Dictionary<string, string> GetHoldAssessment()
		{
            // A collection initializer calls Add for each pair, so a repeated key here throws,
            // just as the later Add of EntityGUID would.
            return new Dictionary<string, string> {
                {"key", App.SessionState.Session.SessionID},
                {"TherapyStatus", "4"},
                {"PatientFirstName", PatientFirstName.Value},
                {"PatientLastName", PatientLastName.Value},
                {"PatientDOB", DateOfBirth.Value.ToString()},
                {"SerialNumber", SerialNumber.Value != null ? SerialNumber.Value : " "},
                {"TherapyHoldStartDate", HoldDate.Value.ToString()},
                {"TherapyHoldReasonCode", HoldReason.Value},
                {"WoundLocation", WoundLocation.Value},
                {"Notes", Notes.Value != null ? Notes.Value : " "},
            };
        }

		/// <summary>
		/// Discontinue adds the discharge date and reason, plus the measurement date and the three
		/// dimensions read as text from .field.Value. It sends no debridement or wound bed keys.
		/// </summary>
		public Dictionary<string, string> GetDiscontinueAssessment()
		{
            return new Dictionary<string, string> {
                {"key", App.SessionState.Session.SessionID},
                {"TherapyStatus", "3"},
                {"PatientFirstName", PatientFirstName.Value},
                {"PatientLastName", PatientLastName.Value},
                {"PatientDOB", DateOfBirth.Value.ToString()},
                {"SerialNumber", SerialNumber.Value != null ? SerialNumber.Value : " "},
                {"TherapyDischargeDate", DischargeDate.Value.ToString()},
                {"TherapyDischargeReasonCode", DischargeReason.Value},
                {"WoundLocation", WoundLocation.Value},
                {"WoundMeasurementDate", MeasurementDate.Value.ToString()},
                {"WoundLength", WoundLength.field.Value},
                {"WoundWidth", WoundWidth.field.Value},
                {"WoundDepth", WoundDepth.field.Value},
                {"Notes", Notes.Value != null ? Notes.Value : " "},
            };

        }

		/// <summary>
		/// Built with explicit Add calls because the debridement keys are conditional. Each Add
		/// still throws on a repeated key.
		/// </summary>
		public Dictionary<string, string> GetResumeAssessment()
		{
			Dictionary<string,string> _formParams = new Dictionary<string, string>();

			_formParams.Add("key",App.SessionState.Session.SessionID);
			_formParams.Add("TherapyStatus","2");
			_formParams.Add("PatientFirstName",PatientFirstName.Value);
			_formParams.Add("PatientLastName",PatientLastName.Value);
			_formParams.Add("PatientDOB",DateOfBirth.Value.ToString());
			// A null serial number is sent as a single space, the same substitute used for Notes.
			_formParams.Add("SerialNumber", SerialNumber.Value != null ? SerialNumber.Value : " ");
			// Resume sends its date as TherapyHoldEndDate and its reason under the same code key
			// used for hold, and its picker uses the hold-reason lookup (see Populate).
			_formParams.Add("TherapyHoldEndDate",ResumeDate.Value.ToString());
			_formParams.Add("TherapyHoldReasonCode",ResumeReason.Value);

			_formParams.Add("WoundLocation",WoundLocation.Value);
			// Debridement date and type are sent only when Debrided is on, which is also the only
			// time those fields are visible.
			_formParams.Add("DebridementDone",Debrided.Value?"1":"0");
			if (Debrided.Value) {
				_formParams.Add("DebridementDate",DebridementDate.Value.ToString());
				_formParams.Add("DebridementType",DebridementType.Value);
			}
			_formParams.Add("WoundMeasurementDate",MeasurementDate.Value.ToString());
			// Dimensions are read as the text held by each inner field, not as numbers.
			_formParams.Add("WoundLength",WoundLength.field.Value);
			_formParams.Add("WoundWidth",WoundWidth.field.Value);
			_formParams.Add("WoundDepth",WoundDepth.field.Value);
			_formParams.Add("Notes", Notes.Value != null ? Notes.Value : " ");


			return _formParams;
		}

		/// <summary>
		/// Continue is the fullest builder. Besides the wound location, debridement and measurement
		/// keys it shares with resume, it sends exposed structures, four bed appearance flags,
		/// tunneling and undermining with their notes, and exudate amount and appearance.
		/// </summary>
		public Dictionary<string, string> GetContinuousAssessment()
		{
			string tempExposedStructures = String.Empty;

			// Each checked structure adds a ", Name" piece, and the leading separator is stripped
			// afterwards. Example: muscle and bone give ", Muscle, Bone", which becomes "Muscle,
			// Bone". With none checked the value sent is empty.
			tempExposedStructures += ExposedTissue.Value ? ", Subcutaneous Tissue" : "";
			tempExposedStructures += ExposedMuscle.Value ? ", Muscle" : "";
			tempExposedStructures += ExposedTendon.Value ? ", Tendon" : "";
			tempExposedStructures += ExposedBone.Value ? ", Bone" : "";
			// This check also protects Remove: with nothing checked the string is empty, and
			// Remove(0, 2) on an empty string would throw.
			if (tempExposedStructures.StartsWith (", ")) {
				tempExposedStructures = tempExposedStructures.Remove (0, 2);
			}

			Dictionary<string,string> _formParams = new Dictionary<string, string>();

			_formParams.Add("key",App.SessionState.Session.SessionID);
			_formParams.Add("TherapyStatus","1");
			_formParams.Add("PatientFirstName",PatientFirstName.Value);
			_formParams.Add("PatientLastName",PatientLastName.Value);
			_formParams.Add("PatientDOB",DateOfBirth.Value.ToString());
			_formParams.Add("SerialNumber", SerialNumber.Value != null ? SerialNumber.Value : " ");
			_formParams.Add("WoundLocation",WoundLocation.Value);
			// DebridementDone is always sent as "1" or "0", even when the date and type keys are
			// left out.
			_formParams.Add("DebridementDone",Debrided.Value?"1":"0");
			if (Debrided.Value) {
				_formParams.Add("DebridementDate",DebridementDate.Value.ToString());
				_formParams.Add("DebridementType",DebridementType.Value);
			}
			_formParams.Add("WoundMeasurementDate",MeasurementDate.Value.ToString());
			_formParams.Add("WoundLength",WoundLength.field.Value);
			_formParams.Add("WoundWidth",WoundWidth.field.Value);
			_formParams.Add("WoundDepth",WoundDepth.field.Value);

			_formParams.Add("WoundExposedStructures",tempExposedStructures);

			// Switch values are sent as "1" or "0" strings, the same form used for
			// DebridementDone, WoundTunneling and WoundUndermining.
			_formParams.Add("WoundBedAppearance_BrightGranulation",BeefyWound.Value?"1":"0");
			_formParams.Add("WoundBedAppearance_DullGranulation",DullWound.Value?"1":"0");
			_formParams.Add("WoundBedAppearance_NonViableTissue",WhiteWound.Value?"1":"0");
			_formParams.Add("WoundBedAppearance_Eschar",EscharWound.Value?"1":"0");

			_formParams.Add("WoundTunneling",Tunneling.Value?"1":"0");
			// Notes are sent only while their switch is on, so text typed before the switch was
			// turned off is dropped.
			_formParams.Add("WoundTunnelingNotes",Tunneling.Value?TunnelingNotes.Value:"");
			_formParams.Add("WoundUndermining",Undermining.Value?"1":"0");
			_formParams.Add("WoundUnderminingNotes",Undermining.Value?UnderminingNotes.Value:"");

			_formParams.Add("WoundExudateAmount",ExudateAmount.Value);
            // When the appearance picker is hidden (exudate amount "1"), "1" is sent in place of
            // the cleared value.
            _formParams.Add("WoundExudateAppearance", ExudateAppearance.IsVisible ? ExudateAppearance.Value : "1");
            _formParams.Add("Notes", Notes.Value != null ? Notes.Value : " ");

			return _formParams;
		}

		/// <summary>
		/// Writes the session's scanned pages into one PDF at App.SessionState.PDFDOCFileName,
		/// which OnSubmitEvent reads right after calling this method.
		/// </summary>
		private void CreateScannedDocument()
		{
			// With no scanned pages no PDF is written here; the old file is deleted, so the file
			// read in OnSubmitEvent never comes from a previous scan.
			if (App.SessionState.ScannedDocPages.Count == 0) {
				DependencyService.Get<IFileIO> ().DeleteFile (App.SessionState.PDFDOCFileName);
				return;
			}

			// Stored in a field rather than a local variable, so the success callback can clear
			// the gallery later with the same service.
			ScanbotSdkFeatureService = DependencyService.Get<IScanbotSdkFeatureService> ();
			if (ScanbotSdkFeatureService != null) {
				// Deleting first makes sure SavePDF never adds to a PDF left from an earlier
				// submission.
				DependencyService.Get<IFileIO> ().DeleteFile (App.SessionState.PDFDOCFileName);
				// The pages are passed in the order they sit in the session list, which is the
				// order OnScanCompletion added them.
				ScanbotSdkFeatureService.SavePDF (App.SessionState.ScannedDocPages, App.SessionState.PDFDOCFileName);
			} 		
		}
        #endregion
        #region Event Functions

		/// <summary>
		/// Entry point for a send. OnAppearing calls it once a signature is stored, and
		/// BarRightItemClicked calls it too; neither uses sender or e. It is async void, so callers
		/// cannot await it. Order of steps: validate, confirm, show the wait indicator, build the
		/// parameters, gather the media, write the PDF, then submit with four result callbacks.
		/// </summary>
		public async void OnSubmitEvent(object sender, EventArgs e)
		{
            // Validation runs here again even after OnSignatureEvent has validated, because the
            // right bar button reaches this method without the signature step.
            if (Validate())
			{
				// If the confirmation returns false, nothing is sent and no wait indicator is
				// shown.
				if (await DisplayOKCancelAlert("PleaseConfirm", CreateAssessmentWarning))
				{
					// Every path after this point calls WaitDismiss before showing an alert, so
					// the indicator closes on success, on failure and on an exception.
					WaitShow ("PleaseWait");
					try
					{
						Dictionary<string, string> _parameters = new Dictionary<string, string>();
						// The status picks which field set is sent; each builder puts the status
						// code in as a literal rather than reading TherapyStatus.
						switch (TherapyStatus)
						{
							// The case labels are the same four codes the constructor uses for
							// titles and banners.
							case "1":
								_parameters = GetContinuousAssessment();
								break;
                            case "4":
                                _parameters = GetHoldAssessment();
                                break;
							case "2":
								_parameters = GetResumeAssessment();
								break;
							case "3":
								_parameters = GetDiscontinueAssessment();
								break;
						}

                        // Dictionary.Add throws if a builder already has this key, so no
                        // Get*Assessment method may include "EntityGUID".
                        _parameters.Add("EntityGUID", this.EntityGUID);


						// Each submission creates a new ProviderServices. It performs the upload
						// and reports the outcome through the Command objects passed to it.
						ProviderServices pickSubmitApi = new ProviderServices();

						// Photo bytes are copied out of the session's BasePhoto entries into a
						// plain list, in the order the photos were added.
						List<byte[]> _pictures = new List<byte[]>();
						foreach (var picture in App.SessionState.Pictures)
						{
							_pictures.Add(picture.ByteArray);
						}


						// The list holds exactly one entry, App.SessionState.Signature.
						List<byte[]> _signatures = new List<byte[]>();
						_signatures.Add(App.SessionState.Signature);
						// The PDF has to be written before its bytes are read on the next line; it
						// is rebuilt from the session pages each time, and the old file is deleted
						// first.
						CreateScannedDocument();

						// Reads whatever file CreateScannedDocument left at PDFDOCFileName on the
						// line above.
						byte[] fileBytes = DependencyService.Get<IFileIO> ().GetBytes (App.SessionState.PDFDOCFileName);

                        // The callbacks are positional: success with an AssessmentResponse, a
                        // plain failure, an HTTP response passed to connectivity handling, and a
                        // message string passed to the same handling.
                        await pickSubmitApi.SubmitAssessmentWithPhotos( 
                            _parameters,
                        _signatures, 
                        _pictures,
                        fileBytes,
                            new Command<AssessmentResponse>(async (AssessmentResponse assessmentresponse) =>
							{
		
								// Each callback dismisses the wait indicator before it changes the
								// session or shows an alert.
								await WaitDismiss();
                                // Runs only in the success callback; failed or connectivity-error
                                // submissions do not count toward the rating.
                                AppSettings.Rating++;
                                // Adding the returned assessment to the session lets a later
                                // CreateAssessmentPage built with its AssessmentID find it in
                                // Populate.
                                App.SessionState.Assessments.Add(assessmentresponse.Assessment);
                                // The success alert closes the page, and the flag stored here
                                // tells the navigation whether to leave the parent page as well.
                                App.SessionState.NavigateAwayParent = NavigateAwayParent;

                                // ScanbotSdkFeatureService is set only in CreateScannedDocument,
                                // and only when pages exist, so the gallery is cleared only after
                                // a scan was turned into a PDF.
                                if (ScanbotSdkFeatureService != null)
                                {
                                    ScanbotSdkFeatureService.ClearGallery(App.SessionState.ScannedDocPages);
                                }      

                                DisplayOKAlert("ThankYou", CreateAssessmentSuccess,true);

								// Every exit path, including the three failure callbacks and the
								// catch, turns processing off so the signature button works again.
								this.IsProcessingOff();
							}),
                            new Command(async (object o) =>
						    {
								await WaitDismiss();

								// A plain failure shows the same SendError alert as the catch
								// block below.
								DisplayOKAlert("ErrorMeesageTitle", CreateAssessmentSendError);

								this.IsProcessingOff();
							}),
                            new Command<System.Net.Http.HttpResponseMessage>(async (System.Net.Http.HttpResponseMessage ionrestResponse) =>
                            {
                                await WaitDismiss();
                                // HandleConnectivityError has one overload for an
                                // HttpResponseMessage and one for a string. Both are awaited
                                // before processing is turned off.
                                await HandleConnectivityError(ionrestResponse);
                                this.IsProcessingOff();
                            }),
                            new Command<string>(async (string strMessage) =>
                            {
                                await WaitDismiss();
                                await HandleConnectivityError(strMessage);
                                this.IsProcessingOff();
                            }));


					}
					catch (Exception)
					{
						// Covers anything thrown before or during the awaited submit call, such as
						// an exception from a builder, the PDF step or the file read, and reports
						// it with the same SendError alert as the failure callback.
						await WaitDismiss();

						DisplayOKAlert("ErrorMeesageTitle", CreateAssessmentSendError);

						this.IsProcessingOff();
					}
				}
			}else{
				// Validation errors are reported here, and the signature flow shows the same
				// alert.
				DisplayOKAlert("ValidationTitle", "ValidationMessage");
                // Turning processing off lets OnSignatureEvent run again.
                this.IsProcessingOff();
			}
		}

		/// <summary>
		/// First calls Validate on the fields so each one sets its own error state, then walks them
		/// in form order and scrolls to the first field in error. Returns true only when no
		/// ScrollIfError check finds an error.
		/// </summary>
		public bool Validate()
		{
            //Validate exsiting fields entries
            PatientFirstName.Validate(false);
			PatientLastName.Validate(false);
			DateOfBirth.Validate(false);
            			
			HoldDate.Validate(false);
			HoldReason.Validate(false);

			ResumeDate.Validate(false);
			ResumeReason.Validate(false);

			DischargeDate.Validate(false);
			DischargeReason.Validate(false);


			// Wound location is validated for every status, matching its section, which has no
			// visibility binding.
			WoundLocation.Validate(false);

			DebridementDate.Validate(false);
			DebridementType.Validate(false);

			MeasurementDate.Validate(false);
			// The measurement fields with units have a Validate that takes no argument, unlike the
			// other fields.
			WoundLength.Validate();
			WoundWidth.Validate();
			WoundDepth.Validate();


			ExudateAmount.Validate(false);
			ExudateAppearance.Validate(false);

			// The clinician fields are checked last, after the wound sections, in the same order
			// they appear on screen.
			ClinicianName.Validate(false);
			ClinicianLicenseType.Validate(false);
			ClinicianFacility.Validate(false);
			ClinicianPhone.Validate(false);


            //Scroll to and Focus on whichever is invalid

            if (ScrollIfError(PatientFirstName)) return false;
            if (ScrollIfError(PatientLastName)) return false;
            if (ScrollIfError(DateOfBirth)) return false;
            
            // SerialNumber and the notes editors are never validated above; these checks only
            // catch an error state already set on them.
            if (ScrollIfError(SerialNumber)) return false;
            
			// Each check returns at the first field in error, so the user is taken to one field at
			// a time even when several are wrong.
			if (ScrollIfError(HoldDate))
			{				
				return false;
			}
			if (ScrollIfError(HoldReason))
			{
				return false;
			}
			if (ScrollIfError(ResumeDate))
			{				
				return false;
			}
			if (ScrollIfError(ResumeReason))
			{
				return false;
			}
			if (ScrollIfError(DischargeDate))
			{				
				return false;
			}
			if (ScrollIfError(DischargeReason))
			{
				return false;
			}
			if (ScrollIfError(WoundLocation))
			{
				return false;
			}
			if (ScrollIfError(DebridementDate))
			{				
				return false;
			}
			if (ScrollIfError(DebridementType))
			{
				return false;
			}
			if (ScrollIfError(MeasurementDate))
			{				
				return false;
			}
			if (ScrollIfError(WoundLength))
			{	
				return false;
			}
			if (ScrollIfError(WoundWidth))
			{
				return false;
			}
			if (ScrollIfError(WoundDepth))
			{
				return false;
			}
			if (ScrollIfError(TunnelingNotes))
			{
				return false;
			}
			if (ScrollIfError(UnderminingNotes))
			{
				return false;
			}
			if (ScrollIfError(ExudateAmount))
			{
				return false;
			}
			if (ScrollIfError(ExudateAppearance))
			{
				return false;
			}
			if (ScrollIfError(Notes))
			{
				return false;
			}
			if (ScrollIfError(ClinicianName))
			{
				return false;
			}
			if (ScrollIfError(ClinicianLicenseType))
			{
				return false;
			}
			if (ScrollIfError(ClinicianFacility))
			{
				return false;
			}
			if (ScrollIfError(ClinicianPhone))
			{
				return false;
			}


            // Reached only when none of the ScrollIfError calls found an error.
            return true;
		}

		/// <summary>
		/// RegisterEvents attaches this handler only to ExudateAmount, but it still checks the
		/// sender. The direct cast would throw for a sender that is not a TextPickerField.
		/// </summary>
		public async void OnPickerSelectedIndexChanged(object sender, EventArgs e){
			if ((TextPickerField)sender == ExudateAmount) 
			{
				// Amount "1" hides the appearance picker through its converter binding, so its
				// value is cleared here to keep a stale choice out of the form.
				if (ExudateAmount.Value == "1") {

					ExudateAppearance.Value = "";

				}
			}


		}

		
		/// <summary>
		/// Fills each picker's options from session lookups, the clinician fields from the profile
		/// and settings, and, for a positive AssessmentID, the patient fields from that earlier
		/// assessment.
		/// </summary>
		public async void Populate()
		{
            // Clearing the session signature is what keeps OnAppearing from submitting straight
            // away; a signature left over from an earlier form would otherwise trigger
            // OnSubmitEvent as soon as this page shows.
            App.SessionState.Signature = null;               
			// Each list starts empty, so a missing lookup type gives its picker an empty option
			// list rather than null.
			List<LookupItem> holdReasonLookUp = new List<LookupItem>();
			List<LookupItem> dischargeReasonLookUp = new List<LookupItem>();
			List<LookupItem> woundLocationReasonLookUp = new List<LookupItem>();
			List<LookupItem> debridementLookUp = new List<LookupItem>();
			List<LookupItem> amountLookUp = new List<LookupItem>();
			List<LookupItem> appearanceLookUp = new List<LookupItem>();
			List<LookupItem> clinicianLicenseType = new List<LookupItem>();

			// With no lookups loaded every picker gets an empty option list, and the clinician
			// fields below are still filled.
			if (App.SessionState.Lookups.Lookup.Count > 0)
			{

				// Lookup types are compared after ToUpper, so types stored in any letter case
				// match. Each list is ordered by LookupSort, which sets the order shown in the
				// picker.
				holdReasonLookUp= App.SessionState.Lookups.Lookup
						.Where(item => item.LookupType.ToUpper() == "ASSESSMENT_HOLD_REASON")
						.OrderBy(x => x.LookupSort).ToList<LookupItem>();
				
				dischargeReasonLookUp = App.SessionState.Lookups.Lookup
						.Where(item => item.LookupType.ToUpper() == "ASSESSMENT_DISCHARGE_REASON")
						.OrderBy(x => x.LookupSort).ToList<LookupItem>();
				
				woundLocationReasonLookUp= App.SessionState.Lookups.Lookup
						.Where(item => item.LookupType.ToUpper() == "WOUND_LOCATION")
						.OrderBy(x => x.LookupSort).ToList<LookupItem>();
				
				debridementLookUp = App.SessionState.Lookups.Lookup
						.Where(item => item.LookupType.ToUpper() == "DEBRIDEMENT_TYPE")
						.OrderBy(x => x.LookupSort).ToList<LookupItem>();
				
				amountLookUp = App.SessionState.Lookups.Lookup
						.Where(item => item.LookupType.ToUpper() == "WOUND_EXUDATE_AMOUNT_TYPE")
						.OrderBy(x => x.LookupSort).ToList<LookupItem>();
				
				appearanceLookUp= App.SessionState.Lookups.Lookup
						.Where(item => item.LookupType.ToUpper() == "WOUND_EXUDATE_APPEARANCE_TYPE_XF")
						.OrderBy(x => x.LookupSort).ToList<LookupItem>();

                clinicianLicenseType = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "LICENSE_TYPE").OrderBy(x => x.LookupSort).ToList<LookupItem>();

            }
            
            // Options are set on every picker, whether or not its section shows for the current
            // status.
            HoldReason.SetPickerOptions (LookUpConverters.GetPickerOptionsFromLookUps(holdReasonLookUp, true));
			// Resume reasons share the hold-reason lookup list on purpose; there is no separate
			// resume lookup type.
			ResumeReason.SetPickerOptions (LookUpConverters.GetPickerOptionsFromLookUps(holdReasonLookUp, true));
			DischargeReason.SetPickerOptions (LookUpConverters.GetPickerOptionsFromLookUps(dischargeReasonLookUp, true));
			WoundLocation.SetPickerOptions (LookUpConverters.GetPickerOptionsFromLookUps(woundLocationReasonLookUp, true));
			DebridementType.SetPickerOptions (LookUpConverters.GetPickerOptionsFromLookUps(debridementLookUp, true));
			ExudateAmount.SetPickerOptions (LookUpConverters.GetPickerOptionsFromLookUps(amountLookUp, true));
			ExudateAppearance.SetPickerOptions (LookUpConverters.GetPickerOptionsFromLookUps(appearanceLookUp, true));

            ClinicianLicenseType.SetPickerOptions (LookUpConverters.GetPickerOptionsFromLookUps(clinicianLicenseType, true));

			// Clinician fields are filled again from App.SessionState.Profile and LocalSettings
			// for each new page. This page never writes edits back to the profile.
			ClinicianName.Value = App.SessionState.Profile.FullName;
			// LicenseType is turned into a string to match the picker's value, which is a lookup
			// code.
			ClinicianLicenseType.Value = App.SessionState.Profile.LicenseType.ToString ();
			// The facility name comes from local settings rather than from the profile.
			ClinicianFacility.Value = App.SessionState.LocalSettings.FacilityName;
			ClinicianPhone.Value = App.SessionState.Profile.PhoneNo;

			try
			{
				// AssessmentID defaults to 0, so a new assessment skips this block and keeps
				// blank, enabled patient fields.
				if (AssessmentID > 0)
				{
					// First throws if the id is not in the session list; the empty catch below
					// then leaves the patient fields editable and blank.
					Assessment currentAssessment = App.SessionState.Assessments.First(c => c.AssessmentID == AssessmentID);

					PatientFirstName.Value = currentAssessment.PatientFirstName;
					PatientLastName.Value = currentAssessment.PatientLastName;
					DateOfBirth.Value = currentAssessment.PatientDOB;
					SerialNumber.Value = currentAssessment.SerialNumber;

					// Patient identity comes from the existing assessment and is locked; the
					// serial number stays editable.
					PatientFirstName.IsEnabled = false;
					PatientLastName.IsEnabled = false;
					DateOfBirth.IsEnabled = false;
				}
			}
			catch
			{

			}


		}
        #endregion

        #region Platform Related Methods
        /// <summary>
        /// When AppSettings.TimedOut is set, none of this runs: no theme change, no submit check
        /// and no Android date picker reset.
        /// </summary>
        protected override void OnAppearing()
		{
			base.OnAppearing();

            if (!AppSettings.TimedOut)
            {
				// The casts expect App.MasterPage to be a MainMasterDetailPage whose Detail is a
				// NavigationPage. SetColorTheme then colors it with BarColor and this page's theme
				// color.
				SetColorTheme ((NavigationPage)(((MainMasterDetailPage)App.MasterPage).Detail), IonColors.BarColor, ThemeColor);

                    if (App.SessionState.Signature != null)
                    {
				    	// A non-null signature here means the page is reappearing after the
				    	// signature page stored one, so submission starts automatically; Populate
				    	// clears the signature in the constructor, so a fresh page never submits
				    	// on first appearance.
				    	OnSubmitEvent(null, null);
					}
					else
					{
						this.IsProcessingOff();
					}

					// On Android the date pickers are told to re-run their init trigger each time
					// the page appears.
					if (Device.RuntimePlatform == Device.Android) {					
					DateOfBirth.inTriggerInit = true;
					HoldDate.inTriggerInit = true;
					ResumeDate.inTriggerInit = true;
					DischargeDate.inTriggerInit = true;
					DebridementDate.inTriggerInit = true;
					MeasurementDate.inTriggerInit = true;
					}
            }
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
        }

        /// <summary>
        /// Calls the base handler first, then OnSubmitEvent with null sender and args, which that
        /// method never reads.
        /// </summary>
        public override void BarRightItemClicked()
        {
            base.BarRightItemClicked();
            // The right bar button submits straight away with no signature step; Validate still
            // runs first.
            OnSubmitEvent(null, null);
        }
        #endregion

        #region Signature & Required Media/Document Picture and Scanned Document Events

        /// <summary>
        /// Validates before leaving for the signature page, so the clinician is asked to sign only
        /// a form that passes. The send itself happens later, in OnSubmitEvent, when this page
        /// reappears.
        /// </summary>
        public void OnSignatureEvent(object sender, EventArgs e)
		{
            // IsProcessing blocks double taps; it is cleared on a validation failure here, or when
            // the page reappears without a signature.
            if (this.IsProcessing)
                return;
            
            // Set before Validate, so a second tap during validation or while the signature page
            // opens returns at the check above. It stays on after the push until OnAppearing or a
            // submit path turns it off.
            this.IsProcessingOn();
            if (Validate())
			{
                // The clinician name shown in the form becomes the signer name on the signature
                // page.
                string _currentSigner = ClinicianName.Value;
                // The push is animated, and the signature page receives this page's theme color.
                this.Navigation.PushAsync(new SignaturePage(_currentSigner, ThemeColor) { modalType = ModalType.Page}, true);
			}
			else			
			{				
				DisplayOKAlert("ValidationTitle", "ValidationMessage");
                this.IsProcessingOff();
			}
		}

		/// <summary>
		/// Handles taps on both command labels. Each branch compares the sender with one label, so
		/// a tap runs only its own branch.
		/// </summary>
		public async void CommandLabelClicked(object sender, EventArgs e)
		{
			if( (CommandLabel) sender == AttachDocument )
			{
				// The session photo list is created on first use, so the count check below never
				// sees null.
				if (App.SessionState.Pictures == null)
					App.SessionState.Pictures = new List<BasePhoto>();

				// Once the photo limit is reached a tap does nothing.
				if( App.SessionState.Pictures.Count() >= AttachDocument.MaxCounter )
				{					
				}else{

					// SerializeMedia is awaited, so BaseMediaBytes is set before the checks below
					// read it.
					await this.SerializeMedia ("PictureCommandAssessment.png", "GalleryCommandAssessment.png", true);

                    if (BaseMediaBytes != null)
                    {
                        // Photos are resized with 900 as the limit before being kept; a cancelled
                        // capture leaves BaseMediaBytes null and nothing is added.
                        BaseMediaBytes = DependencyService.Get<IImageResizer>().ResizeImage(BaseMediaBytes, 900);
                    }

					if(BaseMediaBytes != null)
					{
						// Each photo is stamped in CreatedOnDATE with the local time it was added.
						App.SessionState.Pictures.Add(new BasePhoto (){ByteArray = BaseMediaBytes, CreatedOnDATE=DateTime.Now});		
					
					}

					if( App.SessionState.Pictures != null )
					{
						// The counter is refreshed after each tap below the limit, even when no
						// photo was added.
						AttachDocument.UpdateCounter (App.SessionState.Pictures.Count());
					}
				}
			}

			if ((CommandLabel)sender == AttachScannedDocument) 
			{				
				// A new helper is created for each tap and given this page. StartScanner is
				// awaited before the handler returns.
				DocumentScannerHelper scan = new DocumentScannerHelper (this);

				await  scan.StartScanner ();
			}
		}
        
        /// <summary>
        /// Appends each scanned page path to App.SessionState.ScannedDocPages, so pages from
        /// several scans collect in one list, and CreateScannedDocument puts all of them into a
        /// single PDF at submit. ImageCounterForNaming is replaced with this scan's PhotoCount, not
        /// added to it.
        /// </summary>
        private void OnScanCompletion(DocumentScannerViewModel.Output data)
        {

				try
				{
					// The path list holds the scanned pages; the count is kept in session for
					// naming later images. Errors while adding pages are swallowed.
					App.SessionState.ImageCounterForNaming = data.PhotoCount;

					foreach (string btm in data.PhotoPaths)
					{
						App.SessionState.ScannedDocPages.Add (new GalleryImage { Image = btm });
					}

				}
				
				catch (Exception) 
				{
				
				}
			
        }


		#endregion

		#region Register-Unregister Events

		/// <summary>
		/// Attaches each control's own handlers and this page's handlers, skipping any control that
		/// is null. Switches get only their own RegisterEvents, with no accessory handler.
		/// UnRegisterEvents removes the same set, and the two methods must stay in step, or a
		/// handler would be attached twice or left attached.
		/// </summary>
		public override void RegisterEvents()
		{
			base.RegisterEvents();

			if (PatientFirstName != null)
			{
				PatientFirstName.RegisterEvents();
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
            if (SerialNumber != null)
            {
                SerialNumber.RegisterEvents();
                SerialNumber.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (HoldDate != null)
            {
                HoldDate.RegisterEvents();
                HoldDate.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (HoldReason != null)
			{
				HoldReason.RegisterEvents();
				HoldReason.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (ResumeDate != null)
            {
                ResumeDate.RegisterEvents();
                ResumeDate.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
			if (ResumeReason != null)
			{
				ResumeReason.RegisterEvents();
				ResumeReason.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (DischargeDate != null)
            {
                DischargeDate.RegisterEvents();
                DischargeDate.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
			if (DischargeReason != null)
			{
				DischargeReason.RegisterEvents();
				DischargeReason.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (WoundLocation != null)
			{
				WoundLocation.RegisterEvents();
				WoundLocation.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (Debrided != null)
			{
				Debrided.RegisterEvents();
			}
			if (DebridementDate != null)
            {
                DebridementDate.RegisterEvents();
                DebridementDate.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

			if (DebridementType != null)
			{
				DebridementType.RegisterEvents();
				DebridementType.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (MeasurementDate != null)
			{
				MeasurementDate.RegisterEvents();
				MeasurementDate.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (WoundLength != null)
			{
				WoundLength.RegisterEvents();
				WoundLength.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (WoundWidth != null)
			{
				WoundWidth.RegisterEvents();
				WoundWidth.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (WoundDepth != null)
			{
				WoundDepth.RegisterEvents();
				WoundDepth.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (ExposedTissue != null)
			{
				ExposedTissue.RegisterEvents();
			}
			if (ExposedMuscle != null)
			{
				ExposedMuscle.RegisterEvents();
			}
			if (ExposedTendon != null)
			{
				ExposedTendon.RegisterEvents();
			}
			if (ExposedBone != null)
			{
				ExposedBone.RegisterEvents();
			}
			if (BeefyWound != null)
			{
				BeefyWound.RegisterEvents();
			}
			if (DullWound != null)
			{
				DullWound.RegisterEvents();
			}
			if (WhiteWound != null)
			{
				WhiteWound.RegisterEvents();
			}
			if (EscharWound != null)
			{
				EscharWound.RegisterEvents();
			}
			if (Tunneling != null)
			{
				Tunneling.RegisterEvents();
			}
			if (TunnelingNotes != null)
			{
				TunnelingNotes.RegisterEvents();
				TunnelingNotes.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (Undermining != null)
			{
				Undermining.RegisterEvents();
			}
			if (UnderminingNotes != null)
			{
				UnderminingNotes.RegisterEvents();
				UnderminingNotes.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (ExudateAmount != null)
			{
				ExudateAmount.RegisterEvents();
				ExudateAmount.AccessoryClickedEvent += OnAccessoryClickedEvent;
				// The picker change handler is attached only to ExudateAmount; it clears the
				// appearance value when amount "1" is chosen.
				ExudateAmount.PickerSelectedIndexChanged +=OnPickerSelectedIndexChanged;
			}
			if (ExudateAppearance != null)
			{
				ExudateAppearance.RegisterEvents();
				ExudateAppearance.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (Notes != null)
			{
				Notes.RegisterEvents();
				Notes.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (AttachDocument != null)
			{
				AttachDocument.RegisterEvents();
				// Both command labels share CommandLabelClicked, which tells them apart by sender.
				AttachDocument.CommandLabelTapped += CommandLabelClicked;
			}

			if (AttachScannedDocument != null)
			{
				AttachScannedDocument.RegisterEvents();
				AttachScannedDocument.CommandLabelTapped += CommandLabelClicked;
			}
			if (ClinicianName != null)
			{
				ClinicianName.RegisterEvents();
				ClinicianName.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (ClinicianLicenseType != null)
			{
				ClinicianLicenseType.RegisterEvents();
				ClinicianLicenseType.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (ClinicianFacility != null)
			{
				ClinicianFacility.RegisterEvents();
				ClinicianFacility.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (ClinicianPhone != null)
			{
				ClinicianPhone.RegisterEvents();
				ClinicianPhone.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

			if (Signature != null)
			{
				// A tap on the signature button starts validation and, if it passes, opens the
				// signature page through OnSignatureEvent.
				Signature.Clicked += OnSignatureEvent;
			}
		}

		/// <summary>
		/// Mirrors RegisterEvents handler for handler, removing with -= what was added with +=. In
		/// C#, removing a handler that was never added has no effect.
		/// </summary>
		public override void UnRegisterEvents()
		{
			base.UnRegisterEvents();
			if (PatientFirstName != null)
			{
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
            if (SerialNumber != null)
            {
                SerialNumber.UnRegisterEvents();
                SerialNumber.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (HoldDate != null)
            {
                HoldDate.UnRegisterEvents();
                HoldDate.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (HoldReason != null)
			{
				HoldReason.UnRegisterEvents();
				HoldReason.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (ResumeDate != null)
            {
                ResumeDate.UnRegisterEvents();
                ResumeDate.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
			if (ResumeReason != null)
			{
				ResumeReason.UnRegisterEvents();
				ResumeReason.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (DischargeDate != null)
            {
                DischargeDate.UnRegisterEvents();
                DischargeDate.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
			if (DischargeReason != null)
			{
				DischargeReason.UnRegisterEvents();
				DischargeReason.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (WoundLocation != null)
			{
				WoundLocation.UnRegisterEvents();
				WoundLocation.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (Debrided != null)
			{
				Debrided.UnRegisterEvents();
            }
			if (DebridementDate != null)
            {
                DebridementDate.UnRegisterEvents();
                DebridementDate.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

			if (DebridementType != null)
			{
				DebridementType.UnRegisterEvents();
				DebridementType.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}

			if (MeasurementDate != null)
			{
				MeasurementDate.UnRegisterEvents();
				MeasurementDate.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (WoundLength != null)
			{
				WoundLength.UnRegisterEvents();
				WoundLength.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (WoundWidth != null)
			{
				WoundWidth.UnRegisterEvents();
				WoundWidth.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (WoundDepth != null)
			{
				WoundDepth.UnRegisterEvents();
				WoundDepth.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (ExposedTissue != null)
			{
				ExposedTissue.UnRegisterEvents();
			}
			if (ExposedMuscle != null)
			{
				ExposedMuscle.UnRegisterEvents();
			}
			if (ExposedTendon != null)
			{
				ExposedTendon.UnRegisterEvents();
			}
			if (ExposedBone != null)
			{
				ExposedBone.UnRegisterEvents();
			}
			if (BeefyWound != null)
			{
				BeefyWound.UnRegisterEvents();
			}
			if (DullWound != null)
			{
				DullWound.UnRegisterEvents();
			}
			if (WhiteWound != null)
			{
				WhiteWound.UnRegisterEvents();
			}
			if (EscharWound != null)
			{
				EscharWound.UnRegisterEvents();
			}
			if (Tunneling != null)
			{
				Tunneling.UnRegisterEvents();
			}
			if (TunnelingNotes != null)
			{
				TunnelingNotes.UnRegisterEvents();
				TunnelingNotes.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (Undermining != null)
			{
				Undermining.UnRegisterEvents();
			}
			if (UnderminingNotes != null)
			{
				UnderminingNotes.UnRegisterEvents();
				UnderminingNotes.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (ExudateAmount != null)
			{
				ExudateAmount.UnRegisterEvents();
				ExudateAmount.AccessoryClickedEvent -= OnAccessoryClickedEvent;
				// Must match the += in RegisterEvents, or the handler stays attached to
				// ExudateAmount after this call.
				ExudateAmount.PickerSelectedIndexChanged -=OnPickerSelectedIndexChanged;
			}
			if (ExudateAppearance != null)
			{
				ExudateAppearance.UnRegisterEvents();
				ExudateAppearance.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (Notes != null)
			{
				Notes.UnRegisterEvents();
				Notes.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}

			if (AttachDocument != null)
			{
				AttachDocument.UnRegisterEvents();
				AttachDocument.CommandLabelTapped -= CommandLabelClicked;
			}

			if (AttachScannedDocument != null)
			{
				AttachScannedDocument.UnRegisterEvents();
				AttachScannedDocument.CommandLabelTapped -= CommandLabelClicked;
			}
			if (ClinicianName != null)
			{
				ClinicianName.UnRegisterEvents();
				ClinicianName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (ClinicianLicenseType != null)
			{
				ClinicianLicenseType.UnRegisterEvents();
				ClinicianLicenseType.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (ClinicianFacility != null)
			{
				ClinicianFacility.UnRegisterEvents();
				ClinicianFacility.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (ClinicianPhone != null)
			{
				ClinicianPhone.UnRegisterEvents();
				ClinicianPhone.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}

			if (Signature != null)
			{
				Signature.Clicked -= OnSignatureEvent;
			}
		}
		#endregion
	}
}
