/*
 * Displays one stored wound assessment read-only. The constructor normalises a therapy-status
 * code, builds captioned fields and section headers, and then fills them from
 * wound.assessments[position]. Section visibility is set in two steps. First, bindings react to
 * the bindable TherapyStatus code. Then Populate writes IsVisible directly, based on the
 * assessment data and on the raw status string kept in WTTherapyStatus. Populate writes to frames
 * that SetPhoneLayout creates, so the layout has to exist first. A button pushes the
 * create-assessment page, and OnAppearing can close this page when a navigation flag is set on
 * return.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Xamarin.Forms;
using beldeLin.Styles;
using beldeLin.Controls;
using beldeLin.Languages;
using beldeLin.Utilities.AppSettings;

namespace belroRel
{
    /// <summary>
    /// Read-only assessment page that relies on base-class members such as ThemeColor,
    /// NavigatedAway, CloseThis and the layout and event hooks it overrides below.
    /// </summary>
    public class SolreVexPatientWoundAssessmentOverviewPage : iOnHEALINGBasePage
    {
        /// <summary>
        /// Keys for the title and back-button text, translated once at construction. The lookup
        /// uses the string value, not the constant name.
        /// </summary>
        const string SolreVexWoundAssessmentOverviewTitle = "SolreVexWoundAssessmentOverviewTitle";
        const string SolreVexWoundAssessmentOverviewBackTitle = "SolreVexWoundAssessmentOverviewBackTitle";
        const string SolreVexWoundAssessmentOverviewInfoHeader = "SolreVexWoundAssessmentOverviewInfoHeader";

        const string SolreVexWoundAssessmentOverviewPatientHeader = "SolreVexWoundAssessmentOverviewPatientHeader";
        const string SolreVexPatientProfileOverviewDOB = "SolreVexPatientProfileOverviewDOB";

        const string SolreVexWoundAssessmentOverviewWoundType = "SolreVexWoundAssessmentOverviewWoundType";
        const string SolreVexWoundAssessmentOverviewWoundLocation = "SolreVexWoundAssessmentOverviewWoundLocation";
        const string SolreVexWoundAssessmentOverviewWoundAge = "SolreVexWoundAssessmentOverviewWoundAge";

        /// <summary>
        /// Keys for the debridement section's header and its three field captions.
        /// </summary>
        const string SolreVexWoundAssessmentOverviewDebridementHeader = "SolreVexWoundAssessmentOverviewDebridementHeader";
        const string SolreVexWoundAssessmentOverviewDebridement = "SolreVexWoundAssessmentOverviewDebridement";
        const string SolreVexWoundAssessmentOverviewDebridementDate = "SolreVexWoundAssessmentOverviewDebridementDate";
        const string SolreVexWoundAssessmentOverviewDebridementType = "SolreVexWoundAssessmentOverviewDebridementType";

        /// <summary>
        /// Keys for the measurement section: one each for the header, evaluation date, dimensions
        /// and volume.
        /// </summary>
        const string SolreVexWoundAssessmentOverviewMeasurementsHeader = "SolreVexWoundAssessmentOverviewMeasurementsHeader";
        const string SolreVexWoundAssessmentOverviewWoundMeasurementDate = "SolreVexWoundAssessmentOverviewWoundMeasurementDate";
        const string SolreVexWoundAssessmentOverviewWoundMeasurements = "SolreVexWoundAssessmentOverviewWoundMeasurements";
        const string SolreVexWoundAssessmentOverviewWoundVolume = "SolreVexWoundAssessmentOverviewWoundVolume";

        /// <summary>
        /// Appearance keys come in Caption/Format pairs. Caption keys label the fields or name a
        /// single wound-bed colour in Populate. Format keys are translated into composite format
        /// strings that receive a percentage as {0}.
        /// </summary>
        const string SolreVexWoundAssessmentOverviewAppearanceHeader = "SolreVexWoundAssessmentOverviewAppearanceHeader";
        const string SolreVexWoundAssessmentOverviewRedTissueCaption = "SolreVexWoundAssessmentOverviewRedTissueCaption";
        const string SolreVexWoundAssessmentOverviewRedTissueFormat = "SolreVexWoundAssessmentOverviewRedTissueFormat";
        const string SolreVexWoundAssessmentOverviewDullTissueCaption = "SolreVexWoundAssessmentOverviewDullTissueCaption";
        const string SolreVexWoundAssessmentOverviewDullTissueFormat = "SolreVexWoundAssessmentOverviewDullTissueFormat";
        const string SolreVexWoundAssessmentOverviewWhiteTissueCaption = "SolreVexWoundAssessmentOverviewWhiteTissueCaption";
        const string SolreVexWoundAssessmentOverviewWhiteTissueFormat = "SolreVexWoundAssessmentOverviewWhiteTissueFormat";
        const string SolreVexWoundAssessmentOverviewYellowSloughCaption = "SolreVexWoundAssessmentOverviewYellowSloughCaption";
        const string SolreVexWoundAssessmentOverviewYellowSloughFormat = "SolreVexWoundAssessmentOverviewYellowSloughFormat";
        const string SolreVexWoundAssessmentOverviewEscharCaption = "SolreVexWoundAssessmentOverviewEscharCaption";
        const string SolreVexWoundAssessmentOverviewEscharFormat = "SolreVexWoundAssessmentOverviewEscharFormat";


        const string SolreVexWoundAssessmentOverviewTunnelingUnderminingHeader = "SolreVexWoundAssessmentOverviewTunnelingUnderminingHeader";

        /// <summary>
        /// Tunneling and undermining each have a header key, a Yes/No caption and two captions for
        /// their first and second measurement rows.
        /// </summary>
        const string SolreVexWoundAssessmentOverviewTunnelingHeader = "SolreVexWoundAssessmentOverviewTunnelingHeader";
        const string SolreVexWoundAssessmentOverviewUnderminingHeader = "SolreVexWoundAssessmentOverviewUnderminingHeader";
        const string SolreVexWoundAssessmentOverviewTunneling = "SolreVexWoundAssessmentOverviewTunneling";
        const string SolreVexWoundAssessmentOverviewUndermining = "SolreVexWoundAssessmentOverviewUndermining";
        const string SolreVexWoundAssessmentOverviewTunneling1 = "SolreVexWoundAssessmentOverviewTunneling1";
        const string SolreVexWoundAssessmentOverviewTunneling2 = "SolreVexWoundAssessmentOverviewTunneling2";
        const string SolreVexWoundAssessmentOverviewUndermining1 = "SolreVexWoundAssessmentOverviewUndermining1";
        const string SolreVexWoundAssessmentOverviewUndermining2 = "SolreVexWoundAssessmentOverviewUndermining2";

        /// <summary>
        /// Header and caption keys for the exposed-structure, exudate and notes sections.
        /// </summary>
        const string SolreVexWoundAssessmentOverviewExposedStructuresHeader = "SolreVexWoundAssessmentOverviewExposedStructuresHeader";
        const string SolreVexWoundAssessmentOverviewExposedStructures = "SolreVexWoundAssessmentOverviewExposedStructures";
        const string SolreVexWoundAssessmentOverviewExudateHeader = "SolreVexWoundAssessmentOverviewExudateHeader";
        const string SolreVexWoundAssessmentOverviewExudate = "SolreVexWoundAssessmentOverviewExudate";
        const string SolreVexWoundAssessmentOverviewNotesHeader = "SolreVexWoundAssessmentOverviewNotesHeader";
        const string SolreVexWoundAssessmentOverviewNotes = "SolreVexWoundAssessmentOverviewNotes";
        const string WoundAssesmentHeader = "WoundAssessmentHeader";
        const string WoundAssesmentLabel = "WoundAssementLabel";
        /// <summary>
        /// Unlike its neighbours, this value is readable text, and it is passed to FieldView as a
        /// caption in exactly the same way as the keys.
        /// </summary>
        const string CreateAssessmentClinicianName = "Name of Wound Assessor";
        const string CreateAssessmentClinicianFacility = "Facility Name";
        const string CreateAssessmentClinicianPhoneNumber = "CreateAssessmentClinicianPhoneNumber";
        const string CreateAssessmentClinicianLicenseType = "CreateAssessmentClinicianLicenseType";
        /// <summary>
        /// One value serves as the button's StyleId, its AutomationId and the key for its
        /// translated text.
        /// </summary>
        const string SolreVexWoundAssessmentOverviewUpdate = "SolreVexWoundOverviewNewAssessment";
        const string SolreVexWoundAssessmentOverviewDischarged = "SolreVexWoundAssessmentOverviewDischarged";

        /// <summary>
        /// Hold, resume and discharge each get a header key plus date and reason captions, and each
        /// section is tied to one TherapyStatus code in the constructor.
        /// </summary>
        const string CreateAssessmentHoldHeader = "CreateAssessmentHoldHeader";
        const string CreateAssessmentHoldDate = "CreateAssessmentHoldDate";
        const string CreateAssessmentHoldReason = "CreateAssessmentHoldReason";

        const string CreateAssessmentResumeHeader = "CreateAssessmentResumeHeader";
        const string CreateAssessmentResumeDate = "CreateAssessmentResumeDate";
        const string CreateAssessmentResumeReason = "CreateAssessmentResumeReason";

        const string CreateAssessmentDischargeHeader = "CreateAssessmentDischargeHeader";
        const string CreateAssessmentDischargeDate = "CreateAssessmentDischargeDate";
        const string CreateAssessmentDischaregReason = "CreateAssessmentDischaregReason";
        const string WoundAssesmentHeaderInfo = "WoundAssesmentHeaderInfo";
        const string PatientOverViewDOB = "DOB";

        /// <summary>
        /// Exposed-structure labels that Populate joins into one comma-separated line. The tendon
        /// key is the one used for the waTissueExposed flag.
        /// </summary>
        const string CreateConsultExposedTissue = "CreateConsultExposedTissue";
        const string CreateConsultExposedTendon = "CreateConsultExposedTendon";
        const string CreateConsultExposedBone = "CreateConsultExposedBone";
        const string CreateConsultExposedMuscle = "CreateConsultExposedMuscle";
        const string WoundAssessmentOverviewMeasurementsHeader = "Wound Dimensions";
        /// <summary>
        /// Top card that shows the patient's display name above three lines of wound detail. It is
        /// filled in Populate only when patientInfo is set.
        /// </summary>
        EntityInfoHeader PatientHeader;
        /// <summary>
        /// Each section pairs a Header with a ContentFrame that groups its FieldViews. Headers and
        /// fields are created in the constructor, frames in SetPhoneLayout.
        /// </summary>
        Header DebridementHeader;
        ContentFrame DebridementFrame;
        FieldView Debridement;
        FieldView DebridementDate;
        FieldView DebridementType;
        Header MeasurementsHeader;
        ContentFrame WoundDimensionsFrame;
        FieldView MeasurementDate;

        FieldView Measurements;
        FieldView Volume;

        Header AppearanceHeader;
        ContentFrame BedAppearanceFrame;
        FieldView RedTissue;
        FieldView DullTissue;
        FieldView WhiteTissue;
        FieldView YellowTissue;
        FieldView EscharTissue;
        /// <summary>
        /// Single-line wound-bed description that replaces the percentage frame when the eschar
        /// value names one colour. It stays hidden unless a colour case in Populate shows it.
        /// </summary>
        FieldView WoundBedName;

        Header TunnelingHeader;
        ContentFrame TunnelingFrame;
        FieldView Tunneling;
        FieldView Tunneling1;
        FieldView Tunneling2;
        Header UnderminingHeader;
        ContentFrame UnderminingFrame;
        FieldView Undermining;
        FieldView Undermining1;
        FieldView Undermining2;
        Header ExposedEstructuresHeader;
        ContentFrame ExposedStructuresFrame;
        FieldView ExposedEstructures;
        Header ExudateHeader;
        ContentFrame ExudateFrame;
        FieldView Exudate;
        Header NotesHeader;
        ContentFrame NotesFrame;
        FieldView Notes;
        Header AssessmentHeader;
        ContentFrame AssessmentFrame;
        FieldView Assessment;
        FieldView AssessmentAssesorName;
        FieldView AssessmentAssesorPhone;

        FieldView AssessmentAssesorFacility;
        FieldView AssessmentAssesorLicenseType;

        Header HoldHeader;
        ContentFrame HoldFrame;
        FieldView HoldDate;
        FieldView HoldReason;

        Header ResumeHeader;
        ContentFrame ResumeFrame;
        FieldView ResumeDate;
        FieldView ResumeReason;

        Header DischargeHeader;
        ContentFrame DischargeFrame;
        FieldView DischargeDate;
        FieldView DischargeReason;

        /// <summary>
        /// Opens the create-assessment page once RegisterEvents has attached OnAddWoundAssessment
        /// to its Clicked event.
        /// </summary>
        Button AddAssessment;

        /// <summary>
        /// Patient whose name heads the page and who is passed on to the create page. When it is
        /// null, the header keeps the text it was built with.
        /// </summary>
        beldeLin.Controls.iOnHealingDataEntities.GetPatientInfo patientInfo;

        /// <summary>
        /// Integer form of wound.waWoundID, set once in the constructor and exposed publicly.
        /// </summary>
        public int WoundID;
        /// <summary>
        /// Bindable copy of the normalised status code. Most section headers and frames bind
        /// IsVisible to it through lookup converters, so a new value re-evaluates those sections.
        /// The default is an empty string until the constructor assigns a code.
        /// </summary>
        public static BindableProperty TherapyStatusProperty =
                BindableProperty.Create<SolreVexPatientWoundAssessmentOverviewPage, string>(
                    p => p.TherapyStatus,
                    string.Empty,
                    BindingMode.OneWay,
                    null,
                    null,
                    (bindable, oldvalue, newvalue) =>
                    {
                        // The callback writes back through the CLR setter. By then GetValue
                        // already returns newvalue, so the setter's equality check returns early
                        // and the write cannot recurse.
                        var thiss = (SolreVexPatientWoundAssessmentOverviewPage)bindable;
                        thiss.TherapyStatus = newvalue;
                    }
                );
        public String TherapyStatus
        {
            get
            {
                return (string)GetValue(TherapyStatusProperty);
            }
            set
            {
                // Identical values skip both SetValue and the extra notification. The comparison
                // is ordinal, so "hld" and "HLD" count as different values here.
                if (string.Equals(TherapyStatus, value, StringComparison.Ordinal))
                    return;

                SetValue(TherapyStatusProperty, value);
                // Explicit notification under the name "TherapyStatus", which is also the binding
                // path every visibility binding uses.
                OnPropertyChanged("TherapyStatus");
            }
        }

        /// <summary>
        /// Index into wound.assessments used by Populate, taken from the constructor's position
        /// argument.
        /// </summary>
        public int AssessmentID;

        /// <summary>
        /// woundName and woundType are used only to build the header text in Populate.
        /// </summary>
        string woundName;
        string woundType;

        beldeLin.Controls.iOnHealingDataEntities.GetWound wound;
        /// <summary>
        /// Third line of the header text, shown exactly as passed in.
        /// </summary>
        string assessedon;

        /// <summary>
        /// Status string as received, with null already replaced by "1", before any normalisation.
        /// Populate tests it directly, so codes such as "edb" that TherapyStatus folds into "1"
        /// still steer the debridement and exposed-structure sections.
        /// </summary>
        string WTTherapyStatus;

        /// <summary>
        /// Wound-type code forwarded to the create page. It is "MWPF" unless the caller passes
        /// another value, and an explicit null selects the create page's shorter constructor.
        /// </summary>
        string WoundTypeCode;
        string WoundTypeCodeText;
        string InfoText;
        /// <summary>
        /// WoundName and WoundType are forwarded unchanged to the create page.
        /// </summary>
        string WoundName;
        string WoundType;
        /// <summary>
        /// Fixes the status before any binding is created, so every binding starts from a
        /// normalised code. It then builds headers, fields and the button, and finally runs layout
        /// and Populate in that order.
        /// </summary>
        public  SolreVexPatientWoundAssessmentOverviewPage(
            beldeLin.Controls.iOnHealingDataEntities.GetWound wound,
            beldeLin.Controls.iOnHealingDataEntities.GetPatientInfo _patientInfo,
            int position,
            string _WoundName,
            string _woundType,
            string _assessedon,
            string _therapyStatus=null,
            string _woundCode = "MWPF",
            string _woundTypeCodeText = null
            )
        {
            WoundTypeCode = _woundCode;
            WoundTypeCodeText = _woundTypeCodeText;
            WoundName = _WoundName;
            WoundType = _woundType;
            this.wound = wound;
            // If waWoundID is text that does not parse as an integer, Convert.ToInt32 throws and
            // the page is never built.
            this.WoundID = Convert.ToInt32(wound.waWoundID);
            // Checked only when Populate indexes wound.assessments. That lookup sits outside
            // Populate's try, so anything it throws leaves the constructor.
            this.AssessmentID = position;
            // A missing status is treated as "1", both for the raw copy and for the bindable
            // property.
            if (_therapyStatus == null) { _therapyStatus = "1"; }
            WTTherapyStatus = _therapyStatus;
            TherapyStatus = _therapyStatus; 
            // Only an empty string can reach this test as empty. Because it equals the property's
            // default, the setter ignores it, and this line then turns it into "1".
            if (string.IsNullOrEmpty(TherapyStatus)) { TherapyStatus = "1"; }
            if (!string.IsNullOrEmpty(TherapyStatus))
            {
                // Case-insensitive "hld" and "tsh" are folded into "4", the code the hold
                // section's bindings are built with.
                if (TherapyStatus.ToLower() == "hld" || TherapyStatus.ToLower() == "tsh")
                {
                    TherapyStatus = "4";
                }
                else
                {
                    // Any other value outside "1" to "4" becomes "1". For example, "EDB" ends as
                    // TherapyStatus "1" while WTTherapyStatus keeps "EDB".
                    if (TherapyStatus != "4" && TherapyStatus != "1" && TherapyStatus != "2" && TherapyStatus != "3")
                    {
                        TherapyStatus = "1";
                    }
                }
            }
            patientInfo = _patientInfo;
            // The _woundType argument lands in woundName and _WoundName lands in woundType.
            // Populate prints woundType first, so the header reads _WoundName, then _woundType,
            // then _assessedon.
            woundName = _woundType;
            woundType = _WoundName;
            assessedon = _assessedon;
            // The theme colour is set before the header and button are built, because both copy
            // ThemeColor when they are created.
            ThemeColor = beldeLin.Styles.IonColors.OutcomesThemeBackgroundColor;
            // Title and back-button text are translated once here and are not refreshed later.
            Title = Internationalization.Translate(SolreVexWoundAssessmentOverviewTitle);
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(SolreVexWoundAssessmentOverviewBackTitle));
            // Starts with a fixed info key and icon. Populate replaces its title and content when
            // patientInfo is present.
            PatientHeader = new EntityInfoHeader(WoundAssesmentHeaderInfo, "SolreVexPatientInvertedCellOff.png", string.Empty, true, false)
            {
                ThemeColor = ThemeColor,
                Padding = new Thickness(0, 0, 10, 0)
            };

            DebridementHeader = new Header(SolreVexWoundAssessmentOverviewDebridementHeader, true, LabelTypeStyle.SectionHeader, LabelTypeViewStyle.WithTopPadding);
            // The page itself is the binding context, so the TherapyStatus path resolves against
            // this page. With a converter built from "2" and "1", the header follows those two
            // codes.
            DebridementHeader.BindingContext = this;
            DebridementHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new WithInLookupTypeConverter(new List<string>() { "2", "1" })));
            // Fields get their captions here but receive values only in Populate.
            Debridement = new FieldView(SolreVexWoundAssessmentOverviewDebridement, false) { HiddenTopSeparator = true };
            DebridementDate = new FieldView(SolreVexWoundAssessmentOverviewDebridementDate, false);
            DebridementType = new FieldView(SolreVexWoundAssessmentOverviewDebridementType, false);
            
            MeasurementsHeader = new beldeLin.Controls.Header(SolreVexWoundAssessmentOverviewMeasurementsHeader, true, LabelTypeStyle.SectionHeader, LabelTypeViewStyle.WithTopPadding);
            MeasurementsHeader.BindingContext = this;
            // Uses the negated single-code converter with "4". Because the constructor leaves only
            // "1" to "4", this matches the WoundDimensionsFrame binding, which lists "1", "3" and
            // "2".
            MeasurementsHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsNotLookupTypeConverter("4")));
            MeasurementDate = new FieldView(SolreVexWoundAssessmentOverviewWoundMeasurementDate, false) { HiddenTopSeparator = true };
            Measurements = new FieldView(SolreVexWoundAssessmentOverviewWoundMeasurements, false);
            Volume = new FieldView(SolreVexWoundAssessmentOverviewWoundVolume, false);

            AppearanceHeader = new beldeLin.Controls.Header(SolreVexWoundAssessmentOverviewAppearanceHeader, true, LabelTypeStyle.SectionHeader, LabelTypeViewStyle.WithTopPadding);
            AppearanceHeader.BindingContext = this;
            // The appearance, tunneling, undermining, exposed-structure and exudate headers all
            // use the single-code converter with "1", matching the binding each frame gets in
            // SetPhoneLayout.
            AppearanceHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));
            // The five tissue rows hide their captions, so each row shows only its formatted
            // percentage text.
            RedTissue = new FieldView(SolreVexWoundAssessmentOverviewRedTissueCaption, false) { HiddenCaption = true, HiddenTopSeparator = true };
            DullTissue = new FieldView(SolreVexWoundAssessmentOverviewDullTissueCaption, false) { HiddenCaption = true };
            WhiteTissue = new FieldView(SolreVexWoundAssessmentOverviewRedTissueCaption, false) { HiddenCaption = true };
            YellowTissue = new FieldView(SolreVexWoundAssessmentOverviewYellowSloughCaption, false) { HiddenCaption = true };
            EscharTissue = new FieldView(SolreVexWoundAssessmentOverviewEscharCaption, false) { HiddenCaption = true };
            // Starts hidden, and only the wound-bed colour cases of the switch in Populate make it
            // visible.
            WoundBedName = new FieldView(SolreVexWoundAssessmentOverviewAppearanceHeader, false) { HiddenCaption = true, IsVisible = false };

            TunnelingHeader = new beldeLin.Controls.Header(SolreVexWoundAssessmentOverviewTunnelingHeader, true, LabelTypeStyle.SectionHeader, LabelTypeViewStyle.WithTopPadding);
            TunnelingHeader.BindingContext = this;
            TunnelingHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));
            Tunneling = new FieldView(SolreVexWoundAssessmentOverviewTunneling, false) { HiddenTopSeparator = true };
            Tunneling1 = new FieldView(SolreVexWoundAssessmentOverviewTunneling1, false);
            Tunneling2 = new FieldView(SolreVexWoundAssessmentOverviewTunneling2, false);
            UnderminingHeader = new beldeLin.Controls.Header(SolreVexWoundAssessmentOverviewUnderminingHeader, true, LabelTypeStyle.SectionHeader, LabelTypeViewStyle.WithTopPadding);
            UnderminingHeader.BindingContext = this;
            UnderminingHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));
            Undermining = new FieldView(SolreVexWoundAssessmentOverviewUndermining, false) { HiddenTopSeparator = true };
            Undermining1 = new FieldView(SolreVexWoundAssessmentOverviewUndermining1, false);
            Undermining2 = new FieldView(SolreVexWoundAssessmentOverviewUndermining2, false);


            ExposedEstructuresHeader = new beldeLin.Controls.Header(SolreVexWoundAssessmentOverviewExposedStructuresHeader, true, LabelTypeStyle.SectionHeader, LabelTypeViewStyle.WithTopPadding);
            ExposedEstructuresHeader.BindingContext = this;
            ExposedEstructuresHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));
            ExposedEstructures = new FieldView(SolreVexWoundAssessmentOverviewExposedStructures, false) { HiddenTopSeparator = true, HiddenCaption = true };
            ExudateHeader = new beldeLin.Controls.Header(SolreVexWoundAssessmentOverviewExudateHeader, true, LabelTypeStyle.SectionHeader, LabelTypeViewStyle.WithTopPadding);
            ExudateHeader.BindingContext = this;
            ExudateHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));
            Exudate = new FieldView(SolreVexWoundAssessmentOverviewExudate, false) { HiddenTopSeparator = true, HiddenCaption = true };
            NotesHeader = new beldeLin.Controls.Header(SolreVexWoundAssessmentOverviewNotesHeader, true, LabelTypeStyle.SectionHeader, LabelTypeViewStyle.WithTopPadding);
            Notes = new FieldView(SolreVexWoundAssessmentOverviewNotes, false) { HiddenTopSeparator = true, HiddenCaption = true };
            // NotesHeader takes the Notes field as its context and binds to that field's
            // IsVisible, so hiding the field hides the header with it.
            NotesHeader.BindingContext = Notes;
            NotesHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding(VisualElement.IsVisibleProperty.PropertyName, BindingMode.OneWay));

            // The performed-by-others section has no visibility binding, so Populate alone decides
            // whether its header and frame show.
            AssessmentHeader = new beldeLin.Controls.Header(WoundAssesmentHeader, true, LabelTypeStyle.SectionHeader, LabelTypeViewStyle.WithTopPadding);
            // These rows are added to AssessmentFrame in the order label, name, licence type,
            // facility, phone, not in the order they are created here.
            Assessment = new FieldView(WoundAssesmentLabel, false) { HiddenTopSeparator = true };
            AssessmentAssesorName = new FieldView(CreateAssessmentClinicianName, false);
            AssessmentAssesorPhone = new FieldView(CreateAssessmentClinicianPhoneNumber, false);
            AssessmentAssesorFacility = new FieldView(CreateAssessmentClinicianFacility, false);
            AssessmentAssesorLicenseType = new FieldView(CreateAssessmentClinicianLicenseType, false);

            // The hold section is tied to "4", resume to "2" and discharge to "3". Populate fills
            // all three for every assessment, so only these bindings keep the unrelated ones
            // hidden.
            HoldHeader = new beldeLin.Controls.Header(CreateAssessmentHoldHeader, true, LabelTypeStyle.SectionHeader, LabelTypeViewStyle.WithTopPadding);
            HoldHeader.BindingContext = this;
            HoldHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("4")));
            HoldDate = new FieldView(CreateAssessmentHoldDate, false) { HiddenTopSeparator = true };
            HoldReason = new FieldView(CreateAssessmentHoldReason, false) { HiddenTopSeparator = true };

            ResumeHeader = new beldeLin.Controls.Header(CreateAssessmentResumeHeader, true, LabelTypeStyle.SectionHeader, LabelTypeViewStyle.WithTopPadding);
            ResumeHeader.BindingContext = this;
            ResumeHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("2")));
            ResumeDate = new FieldView(CreateAssessmentResumeDate, false) { HiddenTopSeparator = true };
            ResumeReason = new FieldView(CreateAssessmentResumeReason, false) { HiddenTopSeparator = true };

            DischargeHeader = new beldeLin.Controls.Header(CreateAssessmentDischargeHeader, true, LabelTypeStyle.SectionHeader, LabelTypeViewStyle.WithTopPadding);
            DischargeHeader.BindingContext = this;
            DischargeHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("3")));
            DischargeDate = new FieldView(CreateAssessmentDischargeDate, false) { HiddenTopSeparator = true };
            DischargeReason = new FieldView(CreateAssessmentDischaregReason, false) { HiddenTopSeparator = true };

            // Styled with the page theme. Its click handler is attached in RegisterEvents, not
            // here.
            AddAssessment = new Button()
            {
                StyleId = SolreVexWoundAssessmentOverviewUpdate,
                AutomationId = SolreVexWoundAssessmentOverviewUpdate,
                Text = Internationalization.Translate(SolreVexWoundAssessmentOverviewUpdate),
                Style = beldeLin.Styles.IonStyles.ButtonTypeStyles.ColoredButtonStyle,
                BackgroundColor = ThemeColor

            };
            // Order matters: Populate writes IsVisible on frames that SetPhoneLayout creates, so
            // the layout has to exist before the fields are filled.
            Setlayout();
            Populate();
        }

        /// <summary>
        /// Adds nothing to the base tablet layout; the section frames are created only in
        /// SetPhoneLayout.
        /// </summary>
        public override void SetTabletLayout()
        {
            
            base.SetTabletLayout();
        }

        /// <summary>
        /// Wraps each group of fields in a frame with the same status binding as its header. It
        /// stacks every header/frame pair in one scrollable column and places the add-assessment
        /// button and footer after the scroll view.
        /// </summary>
        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();

            // Debridement rows are grouped and bound to "2" and "1", the same codes as
            // DebridementHeader, so header and frame appear together.
            DebridementFrame = new ContentFrame(new List<View> { Debridement, DebridementDate, DebridementType });
            DebridementFrame.BindingContext = this;
            DebridementFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new WithInLookupTypeConverter(new List<string>() { "2", "1" })));

            WoundDimensionsFrame = new ContentFrame(new List<View> { MeasurementDate, Measurements, Volume });
            WoundDimensionsFrame.BindingContext = this;
            // Lists "1", "3" and "2", so only hold ("4") shows no dimensions, in step with
            // MeasurementsHeader.
            WoundDimensionsFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new WithInLookupTypeConverter(new List<string>() { "1", "3","2" })));
            // All five tissue rows share one frame, so the colour switch in Populate can hide
            // every percentage at once when a single wound-bed colour is recorded.
            BedAppearanceFrame = new ContentFrame(new List<View> { RedTissue, DullTissue, WhiteTissue, YellowTissue, EscharTissue });
            BedAppearanceFrame.BindingContext = this;
            BedAppearanceFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));
            // The tunneling, undermining, exposed-structure and exudate frames each bind to "1",
            // matching their headers.
            TunnelingFrame = new ContentFrame(new List<View> { Tunneling, Tunneling1, Tunneling2 });
            TunnelingFrame.BindingContext = this;
            TunnelingFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));

            UnderminingFrame = new ContentFrame(new List<View> { Undermining, Undermining1, Undermining2 });
            UnderminingFrame.BindingContext = this;
            UnderminingFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));
            ExposedStructuresFrame = new ContentFrame(new List<View> { ExposedEstructures });
            ExposedStructuresFrame.BindingContext = this;
            ExposedStructuresFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));
            ExudateFrame = new ContentFrame(new List<View> { Exudate});
            ExudateFrame.BindingContext = this;
            ExudateFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));
            NotesFrame = new ContentFrame(new List<View> { Notes });
            NotesFrame.BindingContext = this;
            // The context is the page, so this frame follows the page's own IsVisible, whereas its
            // header follows the Notes field.
            NotesFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(VisualElement.IsVisibleProperty.PropertyName, BindingMode.OneWay));

            // Has no binding; Populate hides this frame directly when the performed-by-others flag
            // is empty.
            AssessmentFrame = new ContentFrame(new List<View> { Assessment, AssessmentAssesorName, AssessmentAssesorLicenseType, AssessmentAssesorFacility, AssessmentAssesorPhone });

            // The hold, resume and discharge frames each bind to the same single code as their
            // header.
            HoldFrame = new ContentFrame(new List<View> { HoldDate, HoldReason });
            HoldFrame.BindingContext = this;
            HoldFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("4")));

            ResumeFrame = new ContentFrame(new List<View> { ResumeDate, ResumeReason });
            ResumeFrame.BindingContext = this;
            ResumeFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("2")));

            DischargeFrame = new ContentFrame(new List<View> { DischargeDate, DischargeReason });
            DischargeFrame.BindingContext = this;
            DischargeFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("3")));

            // On-screen order: patient card, hold, resume, discharge, dimensions, debridement,
            // appearance (percentage frame, then the single wound-bed name), tunneling,
            // undermining, exposed structures, exudate, notes, performed-by-others.
            var stacklayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0,
                Margin = 0,
                Children =
                    {
                        new ContentView { HeightRequest = 10 },
                        new ContentVerticalStartLayout (
                        new List<View>
                        {
                            new ContentFrame(
                            new List<View>
                            {
                                PatientHeader
                            }),
                            HoldHeader,
                            HoldFrame,
                           ResumeHeader,
                            ResumeFrame,
                           DischargeHeader,
                            DischargeFrame,
                            MeasurementsHeader,
                            WoundDimensionsFrame,
                            DebridementHeader,
                            DebridementFrame,
                            AppearanceHeader,
                            BedAppearanceFrame,
                            new ContentFrame(new List<View>
                        {
                            WoundBedName
                         }
                          ),
                            TunnelingHeader,
                            TunnelingFrame,
                            UnderminingHeader,
                            UnderminingFrame,
                            ExposedEstructuresHeader,
                            ExposedStructuresFrame,
                            ExudateHeader,
                            ExudateFrame,
                            NotesHeader,
                            NotesFrame,
                            AssessmentHeader,
                            AssessmentFrame,
                        }),
                        new ContentView{HeightRequest=30}
                    }
            };
            // Only the section column scrolls; the button and footer stay outside the scroll view.
            scrollView = new CustomScrollView
            {
                Content = stacklayout,
            };

            // The expanding empty ContentView between the scroll view and the button pushes the
            // button toward the bottom when the content is short.
            var layoutofstacks = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    scrollView,
                    new ContentView { VerticalOptions = LayoutOptions.FillAndExpand},
                    AddAssessment,
                    SetiPhoneXFooter ()
                }
            };

            Content = layoutofstacks;
        }

        /// <summary>
        /// Copies the selected assessment into the fields and adjusts visibility from the data. It
        /// is called once from the constructor, after the layout has been built.
        /// </summary>
        public async void Populate()
        {
            if (patientInfo != null)
            {
                // The title is the display name, and the content is three lines joined with
                // Environment.NewLine.
                PatientHeader.StrTitle = patientInfo.PatientDisplayName;
                PatientHeader.StrContent = woundType + Environment.NewLine + woundName + Environment.NewLine + assessedon;
            }
            // Looked up outside the try, so a bad AssessmentID throws to the constructor's caller
            // instead of being caught below.
            beldeLin.Controls.iOnHealingDataEntities.GetAssessment assessment = wound.assessments[AssessmentID];
            // Everything below runs inside one try with an empty catch. An exception stops the
            // fill at that statement, and later fields keep their constructed text and visibility.
            try
            {
                    // Hold, resume and discharge dates and reasons are written for every
                    // assessment. The date pattern comes from translating "DisplayDateFormat", and
                    // text that cannot be converted to a date throws and ends the fill here.
                    HoldDate.Value = Convert.ToDateTime(assessment.waTherapyDateOfHold).ToString(Internationalization.Translate("DisplayDateFormat"));
                    HoldReason.Value = assessment.waTherapyReasonForHold;


                    ResumeDate.Value = Convert.ToDateTime(assessment.waTherapyResumptionDate).ToString(Internationalization.Translate("DisplayDateFormat"));
                    ResumeReason.Value = assessment.waTherpyReasonForResume;

                    DischargeDate.Value = Convert.ToDateTime(assessment.waTherapyDiscontinueDate).ToString(Internationalization.Translate("DisplayDateFormat"));
                    DischargeReason.Value = assessment.waTherapyResonOfDiscontinu;

                // "N", null or empty reads as No; any other non-empty value, including "Y", reads
                // as Yes.
                Debridement.Value = assessment.waDeridementLast10Days == "N" || string.IsNullOrEmpty(assessment.waDeridementLast10Days) ? Internationalization.Translate("No") : Internationalization.Translate("Yes");

                // The date row is shown only for an exact "Y"; any other flag hides it.
                if (assessment.waDeridementLast10Days == "Y")
                {
                    try
                    {
                        // A date that fails to convert is caught locally, so the row shows the
                        // translated "Empty" text and the fill carries on.
                        DebridementDate.Value = Convert.ToDateTime(assessment.waWoundDebriDate).ToString(Internationalization.Translate("DisplayDateFormat"));

                    }
                    catch (Exception)
                    {
                        DebridementDate.Value = assessment.waDeridementLast10Days == "N" ? string.Empty : Internationalization.Translate("Empty");
                    }
                }
                else
                {
                    DebridementDate.IsVisible = false;
                }
                // If the flag is anything but "N" and no type is recorded, the row shows
                // translated "Empty". Otherwise it shows the stored type, so flag "N" with a null
                // type leaves the value null.
                DebridementType.Value = assessment.waDeridementLast10Days != "N" && string.IsNullOrEmpty(assessment.waWoundDebriType) ? Internationalization.Translate("Empty") : assessment.waWoundDebriType;
                // Tests the raw status: case-insensitive "edb", "1" or "2" shows debridement. So
                // an "EDB" assessment shows the section even though its TherapyStatus was folded
                // to "1". This write comes after the binding has set the initial visibility.
                if ((WTTherapyStatus.ToLower() == "edb" || WTTherapyStatus == "1" || WTTherapyStatus == "2"))
                {
                    DebridementFrame.IsVisible = true;
                    DebridementHeader.IsVisible = true;
                }
                else
                {
                    DebridementFrame.IsVisible = false;
                    DebridementHeader.IsVisible = false;
                }
                // An empty evaluation date leaves the row blank instead of being converted.
                MeasurementDate.Value = string.IsNullOrEmpty(assessment.waEvaluationDate) ? string.Empty : Convert.ToDateTime(assessment.waEvaluationDate).ToString(Internationalization.Translate("DisplayDateFormat"));
                // A null width hides both rows. Otherwise the preformatted dimensions get a space
                // and the translated unit, and the volume gets the unit and the cubic suffix with
                // no space.
                if (assessment.waWoundWidth != null)
                {
                    Measurements.Value = assessment.FormattedWoundDimensions +" "+ Internationalization.Translate("centimeter");
                    Volume.Value = assessment.Volume + Internationalization.Translate("centimeter")+cubic;
                }
                else
                {
                    Measurements.IsVisible = false;
                    Volume.IsVisible = false;

                }

                // If all five appearance values are null, the whole appearance section is hidden,
                // including the single wound-bed row.
                if (assessment.waBeefyWoundApp == null && assessment.waDullWoundApp == null && assessment.waWhiteWoundApp == null && assessment.waYellowWoundApp == null && assessment.waEscharWoundApp == null)
                {
                    AppearanceHeader.IsVisible = false;
                    BedAppearanceFrame.IsVisible = false;
                    WoundBedName.IsVisible = false;
                }
                else
                {
                    // Each percentage shows 0 when null; for example, a null waBeefyWoundApp fills
                    // the red format with 0. The dull row uses a fixed English format instead of a
                    // translated one.
                    RedTissue.Value = string.Format(Internationalization.Translate(SolreVexWoundAssessmentOverviewRedTissueFormat),
                           assessment.waBeefyWoundApp == null ? 0 : assessment.waBeefyWoundApp);
                    DullTissue.Value = string.Format("{0} % Dull Pink/Red Tissue",
                        assessment.waDullWoundApp == null ? 0 : assessment.waDullWoundApp);
                    WhiteTissue.Value = string.Format(Internationalization.Translate(SolreVexWoundAssessmentOverviewWhiteTissueFormat),
                        assessment.waWhiteWoundApp == null ? 0 : assessment.waWhiteWoundApp);
                    YellowTissue.Value = string.Format(Internationalization.Translate(SolreVexWoundAssessmentOverviewYellowSloughFormat),
                        assessment.waYellowWoundApp == null ? 0 : assessment.waYellowWoundApp);
                    // The eschar row starts at "0" and is replaced only in the switch's default
                    // branch.
                    EscharTissue.Value = string.Format(Internationalization.Translate(SolreVexWoundAssessmentOverviewEscharFormat),
                        "0");

                    // The eschar value is upper-cased and matched against colour names; null
                    // becomes a single space, so it falls to the default branch. A colour match
                    // hides the percentage frame and shows one wound-bed name instead. For
                    // example, "Yellow" shows the translated yellow slough caption, while "25"
                    // keeps the frame and puts 25 into the eschar row.
                    switch ((assessment.waEscharWoundApp != null ? assessment.waEscharWoundApp.ToUpper() : " "))
                    {

                        case "BEEFY RED":
                            BedAppearanceFrame.IsVisible = false;
                            WoundBedName.IsVisible = true;
                            WoundBedName.Value = Internationalization.Translate(SolreVexWoundAssessmentOverviewRedTissueCaption);
                            break;
                        // "PINK" and "RED" both produce the same fixed text.
                        case "PINK":
                            BedAppearanceFrame.IsVisible = false;
                            WoundBedName.IsVisible = true;
                            WoundBedName.Value = "Dull Pink/Red Tissue";
                            break;
                        case "RED":
                            BedAppearanceFrame.IsVisible = false;
                            WoundBedName.IsVisible = true;
                            WoundBedName.Value = "Dull Pink/Red Tissue";
                            break;
                        case "WHITE":
                            BedAppearanceFrame.IsVisible = false;
                            WoundBedName.IsVisible = true;
                            WoundBedName.Value = Internationalization.Translate(SolreVexWoundAssessmentOverviewWhiteTissueCaption);
                            break;
                        case "YELLOW":
                            BedAppearanceFrame.IsVisible = false;
                            WoundBedName.IsVisible = true;
                            WoundBedName.Value = Internationalization.Translate(SolreVexWoundAssessmentOverviewYellowSloughCaption);
                            break;
                        // Any value that is not a listed colour is treated as the eschar
                        // percentage, and null prints "0".
                        default:
                            EscharTissue.Value = string.Format(Internationalization.Translate(SolreVexWoundAssessmentOverviewEscharFormat),
                        assessment.waEscharWoundApp == null ? "0" : assessment.waEscharWoundApp);
                            break;
                    }
                }
                // Only an exact "Y" reads as Yes here.
                Tunneling.Value = assessment.waTunneling == "Y" && !string.IsNullOrEmpty(assessment.waTunneling) ? Internationalization.Translate("Yes") : Internationalization.Translate("No");
                // Three cases: "Y" shows the measured rows, "N" clears them, and any other value,
                // such as null, infers the answer from the recorded lengths.
                if (assessment.waTunneling == "Y")
                {
                    // Each row puts the length and clock position into fixed English text; a null
                    // length or location formats as empty text.
                    var Tunneling1String = string.Format("Tunneling of {0} cm, at {1} o'clock", assessment.waWoundTunLength, assessment.waWoundTunLocation);
                    var Tunneling2String = string.Format("Tunneling of {0} cm, at {1} o'clock", assessment.waWoundTun2Length, assessment.waWoundTun2Location);

                    Tunneling1.Value = Tunneling1String; 
                    Tunneling2.Value = Tunneling2String;
                    // The second row is hidden when its length is null or zero, so a single tunnel
                    // shows one row.
                    if (assessment.waWoundTun2Length == null || assessment.waWoundTun2Length == 0.0)
                    {
                        
                        Tunneling2.IsVisible = false;
                    }


                }
                else if (assessment.waTunneling == "N")
                {
                    // Clearing values leaves the rows visible but empty.
                    Tunneling1.Value = null;
                    Tunneling2.Value = null;
                }
                else
                {
                    

                    // Either length being set and non-zero counts as tunneling. For example, flag
                    // null, first length 2.5 and second null gives Yes, one row reading "Tunneling
                    // of 2.5 cm, at <location> o'clock", and a hidden second row.
                    if ((assessment.waWoundTunLength != null && assessment.waWoundTunLength != 0.0) || (assessment.waWoundTun2Length != null && assessment.waWoundTun2Length != 0.0))
                    {
                        Tunneling.Value = Internationalization.Translate("Yes");

                        var Tunneling1String = string.Format("Tunneling of {0} cm, at {1} o'clock", assessment.waWoundTunLength, assessment.waWoundTunLocation);
                        var Tunneling2String = string.Format("Tunneling of {0} cm, at {1} o'clock", assessment.waWoundTun2Length, assessment.waWoundTun2Location);
                        Tunneling1.Value = Tunneling1String;
                        Tunneling2.Value = Tunneling2String;
                        if (assessment.waWoundTun2Length == null || assessment.waWoundTun2Length == 0.0)
                        {
                            Tunneling2.IsVisible = false;
                        }

                    }
                    else
                    {

                        // With no flag and no lengths, the No answer set above stands and both
                        // rows are cleared.
                        Tunneling1.Value = null;
                        Tunneling2.Value = null;
                    }

                }

                
                // Undermining follows the same three-way rule as tunneling, using sizes instead of
                // lengths and a from/to clock range instead of a single position.
                Undermining.Value = assessment.waUnderMining == "Y" && !string.IsNullOrEmpty(assessment.waUnderMining) ? Internationalization.Translate("Yes") : Internationalization.Translate("No");
                if (assessment.waUnderMining == "Y")
                {
                    // Each row takes a size, a start and an end position. For example, size 1.5
                    // from 3 to 6 reads "Undermining of 1.5 cm,  From 3 to 6 o'clock", with the
                    // double space kept.
                    var Undermining2String = string.Format("Undermining of {0} cm,  From {1} to {2} o'clock", assessment.waWoundUndmSize, assessment.WoundUndm1From, assessment.waWoundUndmTo);
                    var Undermining3String = string.Format("Undermining of {0} cm,  From {1} to {2} o'clock", assessment.waWoundUndm2Size, assessment.WoundUndm2From, assessment.waWoundUndm2To);
                    Undermining1.Value = Undermining2String;
                    Undermining2.Value = Undermining3String;
                    // A null or zero second size hides the second row.
                    if (assessment.waWoundUndm2Size == null || assessment.waWoundUndm2Size == 0.0)
                    {
                        Undermining2.IsVisible = false;
                    }


                }
                else if (assessment.waUnderMining == "N")
                {
                    Undermining1.Value = null;
                    Undermining2.Value = null;
                }
                else
                {
                    // With no Y/N flag, either non-zero size turns the answer into Yes and fills
                    // the rows as in the "Y" case.
                    if ((assessment.waWoundUndmSize != null && assessment.waWoundUndmSize != 0.0) || (assessment.waWoundUndm2Size != null && assessment.waWoundUndm2Size != 0.0))
                    {
                        Undermining.Value = Internationalization.Translate("Yes");
                        
                        var Undermining2String = string.Format("Undermining of {0} cm,  From {1} to {2} o'clock", assessment.waWoundUndmSize, assessment.WoundUndm1From, assessment.waWoundUndmTo);
                        var Undermining3String = string.Format("Undermining of {0} cm,  From {1} to {2} o'clock", assessment.waWoundUndm2Size, assessment.WoundUndm2From, assessment.waWoundUndm2To);
                        Undermining1.Value = Undermining2String;
                        Undermining2.Value = Undermining3String;
                        if (assessment.waWoundUndm2Size == null || assessment.waWoundUndm2Size == 0.0)
                        {
                            Undermining2.IsVisible = false;
                        }
                    }
                    else
                    {

                        Undermining1.Value = null;
                        Undermining2.Value = null;
                    }
                }
                    // Builds a list in the fixed order subcutaneous tissue, bone, muscle, tendon,
                    // adding ", " only when something precedes. For example, bone and muscle
                    // flagged gives the two translated labels joined by ", ".
                    StringBuilder sb = new StringBuilder();
                if (assessment.waSubcutaneousTissueExposed == "Y")
                {
                    sb.Append(Internationalization.Translate(CreateConsultExposedTissue) );

                }
                if (assessment.waBoneExposed == "Y")
                {
                    if (sb.Length == 0)
                    {
                        sb.Append(Internationalization.Translate(CreateConsultExposedBone));
                    }
                    else
                    {
                        sb.Append(", " + Internationalization.Translate(CreateConsultExposedBone));
                    }

                }
                if (assessment.waMuscleExposed == "Y")
                {
                    sb.Append((sb.Length > 0 ? ", " : string.Empty) + Internationalization.Translate(CreateConsultExposedMuscle));

                }

                // Only exact "Y" values count; any other flag leaves its label out.
                if (assessment.waTissueExposed == "Y")
                {

                    sb.Append((sb.Length > 0 ? ", " : string.Empty) + Internationalization.Translate(CreateConsultExposedTendon));
                }
                // With no flag set, the row shows the translated "None".
                ExposedEstructures.Value =( string.IsNullOrEmpty(sb.ToString())) == true? Internationalization.Translate("None"): sb.ToString() ;
                // Hides the section when the raw status is empty or outside "1" to "4". For
                // example, "EDB" hides it even though its bound TherapyStatus is "1".
                if (!string.IsNullOrEmpty(WTTherapyStatus))
                {
                    if (WTTherapyStatus != "4" && WTTherapyStatus != "1"
                    && WTTherapyStatus != "3" && WTTherapyStatus != "2")
                    {
                        ExposedEstructuresHeader.IsVisible = false;
                        ExposedStructuresFrame.IsVisible = false;
                    }
                }
                else
                {
                    ExposedEstructuresHeader.IsVisible = false;
                    ExposedStructuresFrame.IsVisible = false;
                }
                // An empty volume hides exudate entirely. "none" in any case shows the stored text
                // alone. Any other volume V with appearance A shows "V- A".
                if (string.IsNullOrEmpty(assessment.waWoundexuDateVolume))
                {
                    Exudate.IsVisible = false;
                    ExudateHeader.IsVisible = false;

                }
                else if (assessment.waWoundexuDateVolume.ToLower() == "none")
                {
                    Exudate.Value = assessment.waWoundexuDateVolume;
                }
                else
                {
                    Exudate.Value = string.Format("{0}- {1}", assessment.waWoundexuDateVolume, assessment.waExuDateApp);
                }
                // Empty notes show "--" rather than hiding the section.
                Notes.Value = string.IsNullOrEmpty(assessment.notes) ? "--" : assessment.notes;
                // An empty flag hides the whole performed-by-others section. Otherwise "N" reads
                // No and hides the four assessor rows, and "Y" reads Yes and fills them. Any other
                // value reads Yes but leaves the rows visible and unfilled.
                if (string.IsNullOrEmpty(assessment.assessmentPerformByOthers))
                {
                    AssessmentFrame.IsVisible = false;
                    AssessmentHeader.IsVisible = false;
                }
                else
                {
                    Assessment.Value = assessment.assessmentPerformByOthers == "N" ? Internationalization.Translate("No") : Internationalization.Translate("Yes");
                    if (assessment.assessmentPerformByOthers == "Y")
                    {
                        AssessmentAssesorName.Value = assessment.woundAssessorName;
                        AssessmentAssesorPhone.Value = assessment.woundAssessorPhoneNumber;
                        AssessmentAssesorFacility.Value = assessment.woundAssessorFacilityName;
                        AssessmentAssesorLicenseType.Value = assessment.woundAssessorLicenseTypeJobRole;
                    }
                    if (assessment.assessmentPerformByOthers == "N")
                    {
                        AssessmentAssesorName.IsVisible = false;
                        AssessmentAssesorPhone.IsVisible = false;
                        AssessmentAssesorFacility.IsVisible = false;
                        AssessmentAssesorLicenseType.IsVisible = false;
                    }
                }
                // When the discontinue reason is exactly "N", the clinical values are cleared and
                // their headers hidden. Frames are not hidden here, and measurements, hold,
                // resume, discharge and assessor rows are left untouched.
                if (assessment.waTherapyResonOfDiscontinu != null && assessment.waTherapyResonOfDiscontinu == "N")
                {
                    Debridement.Value = null;
                    DebridementDate.Value = null;
                    DebridementType.Value = null;
                    RedTissue.Value = null;
                    DullTissue.Value = null;
                    WhiteTissue.Value = null;
                    YellowTissue.Value = null;
                    EscharTissue.Value = null;
                    Tunneling.Value = null;
                    Tunneling1.Value = null;
                    Tunneling2.Value = null;
                    Undermining.Value = null;
                    Undermining1.Value = null;
                    Undermining2.Value = null;
                    ExposedEstructures.Value = null;
                    Exudate.Value = null;
                    Notes.Value = null;

                    DebridementHeader.IsVisible = false;
                    AppearanceHeader.IsVisible = false;
                    TunnelingHeader.IsVisible = false;
                    UnderminingHeader.IsVisible = false;
                    ExposedEstructuresHeader.IsVisible = false;
                    ExudateHeader.IsVisible = false;
                    NotesHeader.IsVisible = false;
                }
            }
            catch (Exception) {

            }
        }
        
        /// <summary>
        /// Re-applies the theme colours unless the session has timed out. It then may close this
        /// page on return from a pushed page: iOS checks this page's NavigatedAway flag, which
        /// OnAddWoundAssessment sets, and Android checks the shared session flag.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!AppSettings.TimedOut)
            {
                // The cast requires App.MasterPage.Detail to be a NavigationPage; any other page
                // type throws InvalidCastException here.
                base.SetColorTheme((NavigationPage)App.MasterPage.Detail, beldeLin.Styles.IonColors.BarColor, ThemeColor);
            }

            if (Device.RuntimePlatform == "iOS")
            {
                if (NavigatedAway == true)
                {
                    // The shared session flag is reset here too, even though on iOS it was not
                    // what triggered the close.
                    App.SessionState.NavigateAwayParent = false;

                    CloseThis();
                }
            }
            else if (Device.RuntimePlatform == "Android")
            {
                // Android relies on the shared flag rather than NavigatedAway. Resetting it before
                // closing means a later appearance does not close again on the same flag.
                if (App.SessionState.NavigateAwayParent == true)
                {
                    App.SessionState.NavigateAwayParent = false;
                    CloseThis();
                }
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Marks the page as navigated away, then pushes the create page with animation. The push
        /// carries the same patient, wound and names and the status "1", and the push is not
        /// awaited.
        /// </summary>
        void OnAddWoundAssessment(object sender, EventArgs e)
        {
            NavigatedAway = true;
            // Only an explicit null code from the constructor picks the shorter overload, because
            // the default is "MWPF". The code text is forwarded only together with the code.
            if(WoundTypeCode==null )
            { 
            Navigation.PushAsync(new SolreVexCreatePatientWoundPage(patientInfo, wound, null, "1",WoundName,WoundType), true);
            }
            else
                Navigation.PushAsync(new SolreVexCreatePatientWoundPage(patientInfo, wound, null, "1",WoundName,WoundType,WoundTypeCode,WoundTypeCodeText), true);
        }

        /// <summary>
        /// Attaches the click handler after the base hooks have run; the null check skips the
        /// attach if the button has not been created yet.
        /// </summary>
        public override void RegisterEvents()
        {
            base.RegisterEvents();

            if (AddAssessment != null)
            {
                // Attaching again without UnRegisterEvents in between would run
                // OnAddWoundAssessment twice per click.
                AddAssessment.Clicked += OnAddWoundAssessment;
            }
        }

        /// <summary>
        /// Mirror of RegisterEvents. Removing a handler that is not attached leaves a C# event
        /// unchanged, so an unmatched call does nothing.
        /// </summary>
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();

            if (AddAssessment != null)
            {
                AddAssessment.Clicked -= OnAddWoundAssessment;
            }
        }
    }
}
