/*
 * Presents one therapy order as a read-only, scrolling summary of the patient history answers and
 * of up to two wounds. The constructor creates every Header and FieldView with its caption and
 * assembles the secondary-wound frame, then calls Setlayout and Populate in that order.
 * SetPhoneLayout stacks the sections in a CustomScrollView and appends the secondary frame only
 * when the order names a secondary wound type. Populate turns stored answer codes into words and
 * hides empty rows and headers. It hands the wound sections to displayWoundDescription1 and, under
 * that same secondary-type test, to displayWoundDescription2, and all of them read the one order
 * given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Xamarin.Forms;
using beldeLin.Controls;
using beldeLin.Languages;
using beldeLin.Styles;
using beldeLin.Utilities.AppSettings;

namespace belroRel
{
	/// <summary>
	/// Read-only summary of one therapy order. Each section is a header plus a ContentFrame of
	/// FieldViews, and Populate hides the rows and headers that have no data.
	/// </summary>
	public class ClinicalInfoOverviewPage : iOnHEALINGBasePage
	{
        /// <summary>
        /// The constants appear in the same section order as the layout. Most are resource keys
        /// that the constructor passes to Internationalization.Translate. Each caption is therefore
        /// fixed in the language active when the page is built, and this page does not look it up
        /// again when it reappears.
        /// </summary>
        private const string OrderTherapyOverviewTitle = "ClinicalOverviewTitle";
        private const string OrderTherapyOverviewBackTitle = "OrderTherapyOverviewBackTitle";

        private const string OrderTherapyPreviousNPWTHeader = "CreateOrderTherapyPreviousNPWTHeader";
        private const string OrderTherapyCareSettingName = "CreateOrderTherapyCareSettingName";
        private const string OrderTherapyIsNPWT = "CreateOrderTherapyIsNPWT";
        
        private const string CreateOrderTherapyDateInitiated = "CreateOrderTherapyDateInitiated";

        private const string OrderTherapyNutritionHeader = "CreateOrderTherapyNutritionHeader";
        private const string OrderTherapyNutritionActionsTaken = "CreateOrderTherapyNutritionActionsTaken";
        private const string OrderTherapyIsNutrition = "CreateOrderTherapyIsNutrition";

        private const string OrderTherapyPreviousTherapiesHeader = "CreateOrderTherapyPreviousTherapiesHeader";
        /// <summary>
        /// This constant holds a full English sentence rather than a key, as do the diabetic
        /// program question and the treatment regimen line below. The constructor passes each of
        /// them to FieldView as the caption without calling Translate, so those captions read the
        /// same in every language.
        /// </summary>
        private const string OrderTherapyOtherTherapies = "Indicate other therapies that have been previously tried and/or failed to maintain a moist wound environment:";
        private const string OrderTherapyOtherTherapiesPreventedConditions = "CreateOrderTherapyOtherTherapiesPreventedConditions";

        private const string OrderTherapyComorbiditiesHeader = "CreateOrderTherapyComorbiditiesHeader";
        private const string OrderTherapyComorbidities = "CreateOrderTherapyComorbidities";
        private const string OrderTherapyIsComorbititiesDiabeticProgram = "Is the patient on a comprehensive diabetic management program?";

        private const string OrderTherapyOsteomyelitisHeader = "CreateOrderTherapyOsteomyelitisHeader";
        private const string CreateOrderTherapyOsteomyelitis = "CreateOrderTherapyOsteomyelitis";
        private const string OrderTherapyIsAdministered = "CreateOrderTherapyIsAdministered";
        private const string OrderTherapyOsteomyelitisIndicate = "Indicate Treatment Regimen:";

        private const string OrderTherapyContributeCauseHeader = "CreateOrderTherapyContributeCauseHeader";
        private const string CreateOrderTherapyIsAccident = "CreateOrderTherapyIsAccident";

        private const string OrderTherapyAccidentTypeHeader = "CreateOrderTherapyAccidentTypeHeader";
        private const string OrderTherapyDateOfAccident = "CreateOrderTherapyDateOfAccident";

        private const string OrderTherapyPrimaryWoundHeader = "CreateOrderTherapyPrimaryWoundHeader";
        private const string OrderTherapyPrimaryWoundType = "CreateOrderTherapyPrimaryWoundType";
        private const string OrderTherapyType1Q1 = "CreateOrderTherapyType1Q1";
        private const string OrderTherapyType1Q2 = "CreateOrderTherapyType1Q2";
        private const string OrderTherapyType1Q3 = "CreateOrderTherapyType1Q3";
        private const string OrderTherapyType1Q4 = "CreateOrderTherapyType1Q4";
        private const string OrderTherapyType3Q5 = "CreateOrderTherapyType3Q5";
        private const string OrderTherapyType4Q6 = "CreateOrderTherapyType4Q6";
        private const string OrderTherapyType4Q7 = "CreateOrderTherapyType4Q7";
        private const string OrderTherapyType5Q8 = "CreateOrderTherapyType5Q8";
        private const string OrderTherapyType6Q9 = "CreateOrderTherapyType6Q9";
        private const string OrderTherapyType6Q10 = "CreateOrderTherapyType6Q10";
        private const string OrderTherapyType6Q11 = "CreateOrderTherapyType6Q11";
        private const string OrderTherapyDescribeOtherWoundType = "CreateOrderTherapyDescribeOtherWoundType";

        private const string CreateOrderTherapyWoundAgeLocationHeader = "CreateOrderTherapyWoundAgeLocationHeader";
        private const string CreateOrderTherapyHeaderWoundAgeCaption = "CreateOrderTherapyHeaderWoundAgeCaption";
        private const string CreateOrderTherapyWoundLocation = "CreateOrderTherapyWoundLocation";
        private const string CreateOrderTherapyWoundLocationasWritten = "CreateOrderTherapyWoundLocationasWritten";
        /// <summary>
        /// This key never labels a row. Both display methods translate it and append it to the
        /// wound age value after a space, for the primary and the secondary wound alike. Changing
        /// it therefore changes the value text, not the caption.
        /// </summary>
        private const string CreateOrderTherapyHeaderWoundAgeUnits = "CreateOrderTherapyHeaderWoundAgeUnits";

        private const string CreateOrderTherapyEscharHeader = "CreateOrderTherapyEscharHeader";
        private const string CreateOrderTherapyIsEscharPresent = "CreateOrderTherapyIsEscharPresent";

        private const string AssessmentOverviewWoundDescriptionHeader = "AssessmentOverviewWoundDescriptionHeader";
        private const string AssessmentOverviewWoundLocation = "AssessmentOverviewWoundLocation";
        private const string AssessmentOverviewDebridementDate = "AssessmentOverviewDebridementDate";
        private const string AssessmentOverviewDebridementType = "AssessmentOverviewDebridementType";
        private const string AssessmentOverviewWoundMeasurementDate = "AssessmentOverviewWoundMeasurementDate";
        private const string AssessmentOverviewWoundDimensions = "AssessmentOverviewWoundDimensions";
        private const string AssessmentOverviewExposedStructures = "AssessmentOverviewExposedStructures";
        private const string AssessmentOverviewBedAppearance = "AssessmentOverviewBedAppearance";
        private const string AssessmentOverviewBeefyWound = "AssessmentOverviewBeefyWound";
        private const string AssessmentOverviewDullWound = "AssessmentOverviewDullWound";
        private const string AssessmentOverviewWhiteWound = "AssessmentOverviewWhiteWound";
        private const string AssessmentOverviewEscharWound = "AssessmentOverviewEscharWound";
        private const string AssessmentOverviewTunnelingNotes = "AssessmentOverviewTunnelingNotes";
        private const string AssessmentOverviewUnderminingNotes = "AssessmentOverviewUnderminingNotes";
        private const string AssessmentOverviewExudate = "AssessmentOverviewExudate";
        private const string AssessmentOverviewNotes = "AssessmentOverviewNotes";
        private const string AssessmentOverviewNewAssessment = "AssessmentOverviewNewAssessment";
        private const string CreateOrderTherapyDebridement = "CreateOrderTherapyDebridement";

        private const string SolreVexWoundAssessmentOverviewDebridementHeader = "SolreVexWoundAssessmentOverviewDebridementHeader";
        private const string SolreVexWoundAssessmentOverviewDebridement = "SolreVexWoundAssessmentOverviewDebridement";
        private const string SolreVexWoundAssessmentOverviewDebridementDate = "SolreVexWoundAssessmentOverviewDebridementDate";
        private const string SolreVexWoundAssessmentOverviewDebridementType = "SolreVexWoundAssessmentOverviewDebridementType";
        private const string CreateOrderTherapyAreSerialDebidements = "CreateOrderTherapyAreSerialDebidements";

        private const string CreateOrderTherapyWoundDimensionsHeader = "CreateOrderTherapyWoundDimensionsHeader";
        private const string SolreVexWoundAssessmentOverviewWoundMeasurementDate = "SolreVexWoundAssessmentOverviewWoundMeasurementDate";
        private const string SolreVexWoundAssessmentOverviewWoundMeasurements = "SolreVexWoundAssessmentOverviewWoundMeasurements";
        private const string SolreVexWoundAssessmentOverviewWoundVolume = "SolreVexWoundAssessmentOverviewWoundVolume";

        private const string SolreVexWoundAssessmentOverviewAppearanceHeader = "SolreVexWoundAssessmentOverviewAppearanceHeader";
        
        private const string SolreVexWoundAssessmentOverviewRedTissueCaption = "SolreVexWoundAssessmentOverviewRedTissueCaption";
        /// <summary>
        /// Each tissue kind has a Caption key and a Format key. The Caption goes to a FieldView
        /// whose caption is hidden. The translated Format string is passed to String.Format with
        /// the stored tissue amount as argument {0}, and the result becomes the value shown in that
        /// row.
        /// </summary>
        private const string SolreVexWoundAssessmentOverviewRedTissueFormat = "SolreVexWoundAssessmentOverviewRedTissueFormat";

        private const string SolreVexWoundAssessmentOverviewDullTissueCaption = "SolreVexWoundAssessmentOverviewDullTissueCaption";
        private const string SolreVexWoundAssessmentOverviewDullTissueFormat = "SolreVexWoundAssessmentOverviewDullTissueFormat";

        private const string SolreVexWoundAssessmentOverviewWhiteTissueCaption = "SolreVexWoundAssessmentOverviewWhiteTissueCaption";
        private const string SolreVexWoundAssessmentOverviewWhiteTissueFormat = "SolreVexWoundAssessmentOverviewWhiteTissueFormat";

        private const string SolreVexWoundAssessmentOverviewYellowSloughCaption = "SolreVexWoundAssessmentOverviewYellowSloughCaption";
        private const string SolreVexWoundAssessmentOverviewYellowSloughFormat = "SolreVexWoundAssessmentOverviewYellowSloughFormat";

        private const string SolreVexWoundAssessmentOverviewEscharCaption = "SolreVexWoundAssessmentOverviewEscharCaption";
        private const string SolreVexWoundAssessmentOverviewEscharFormat = "SolreVexWoundAssessmentOverviewEscharFormat";

        private const string SolreVexWoundAssessmentOverviewDullRedTissueCaption = "SolreVexWoundAssessmentOverviewDullRedTissueCaption";
        private const string SolreVexWoundAssessmentOverviewDullRedTissueFormat = "SolreVexWoundAssessmentOverviewDullRedTissueFormat";
        
        private const string SolreVexWoundAssessmentOverviewTunnelingUnderminingHeader = "SolreVexWoundAssessmentOverviewTunnelingUnderminingHeader";
        private const string SolreVexWoundAssessmentOverviewTunnelingHeader = "SolreVexWoundAssessmentOverviewTunnelingHeader";
        private const string SolreVexWoundAssessmentOverviewUnderminingHeader = "SolreVexWoundAssessmentOverviewUnderminingHeader";
        private const string SolreVexWoundAssessmentOverviewTunneling = "SolreVexWoundAssessmentOverviewTunneling";
        private const string SolreVexWoundAssessmentOverviewUndermining = "SolreVexWoundAssessmentOverviewUndermining";
        private const string SolreVexWoundAssessmentOverviewTunneling1 = "SolreVexWoundAssessmentOverviewTunneling1";
        private const string SolreVexWoundAssessmentOverviewTunneling2 = "SolreVexWoundAssessmentOverviewTunneling2";
        private const string SolreVexWoundAssessmentOverviewUndermining1 = "SolreVexWoundAssessmentOverviewUndermining1";
        private const string SolreVexWoundAssessmentOverviewUndermining2 = "SolreVexWoundAssessmentOverviewUndermining2";

        private const string WoundAssessmentOverviewTunneling = "WoundAssessmentOverviewTunneling";
        private const string WoundAssessmentOverviewUndermining = "WoundAssessmentOverviewUndermining";
        /// <summary>
        /// Tunneling1, Tunneling2 and their secondary copies take their captions from these two
        /// values, so search by the stored strings rather than the constant names when tracing
        /// those labels.
        /// </summary>
        private const string WoundAssessmentOverviewTunneling1 = "Location1DepthCaption";
        private const string WoundAssessmentOverviewTunneling2 = "Location2DepthCaption";
        private const string WoundAssessmentOverviewUndermining1 = "WoundAssessmentOverviewUndermining1";
        private const string WoundAssessmentOverviewUndermining2 = "WoundAssessmentOverviewUndermining2";

        private const string SolreVexWoundAssessmentOverviewExposedStructuresHeader = "SolreVexWoundAssessmentOverviewExposedStructuresHeader";
        private const string SolreVexWoundAssessmentOverviewExposedStructures = "SolreVexWoundAssessmentOverviewExposedStructures";
        private const string SolreVexWoundAssessmentOverviewExudateHeader = "SolreVexWoundAssessmentOverviewExudateHeader";
        private const string SolreVexWoundAssessmentOverviewExudate = "SolreVexWoundAssessmentOverviewExudate";

        private const string CreateOrderTherapyWoundDescriptionHeader = "CreateOrderTherapyWoundDescriptionHeader";
        private const string CreateOrderTherapyIsFullThickness = "CreateOrderTherapyIsFullThickness";
        private const string CreateOrderTherapyIsBoneExposed = "CreateOrderTherapyIsBoneExposed";

        /// <summary>
        /// Only the secondary wound frame uses these two keys, one for its section header and one
        /// for its wound type row. Every other secondary caption reuses a constant from the primary
        /// wound groups above.
        /// </summary>
        private const string ClinicalOverviewSecondaryWound = "ClinicalOverviewSecondaryWound";
        private const string ClinicalOverviewSecondaryWoundType = "ClinicalOverviewSecondaryWoundType";

        /// <summary>
        /// Each Header titles one section, and each FieldView is a caption with a value. All of
        /// them are assigned once in the constructor. SetPhoneLayout then places them, and Populate
        /// with its two display helpers fills or hides them, so these fields are the state those
        /// methods share. Adding or removing a row means editing the constructor, the layout list
        /// and the populate code together.
        /// </summary>
        Header PreviousNPWTHeader;
        FieldView IsNPWT;
        FieldView CareSettingName;
        FieldView DateInitiated;
        Header NutritionHeader;
        FieldView IsNutrition;
        FieldView NutritionActionsTaken;
        Header PreviousTherapiesHeader;
        FieldView OtherTherapies;
        FieldView OtherTherapiesPreventedConditions;
        Header ComorbiditiesHeader;
        FieldView ComorbiditiesOptions;
        FieldView IsComorbititiesDiabeticProgram;
        Header OsteomyelitisHeader;
        FieldView IsOsteomyelitis;
        FieldView OsteomyelitisIndicate;
        FieldView IsAdminstered;
        Header ContributeCauseHeader;
        FieldView IsAccident;
        FieldView DateOfAccident;
        FieldView AccidentType;
        Header PrimaryWoundHeader;
        FieldView PrimaryWoundType;
        FieldView Type1Q1;
        FieldView Type1Q2;
        FieldView Type1Q3;
        FieldView Type1Q4;
        FieldView Type3Q5;
        FieldView Type4Q6;
        FieldView Type4Q7;
        FieldView Type5Q8;
        FieldView Type6Q9;
        FieldView Type6Q10;
        FieldView Type6Q11;
        Header WoundAgeLocationHeader;
        FieldView WoundAge;
        FieldView WoundLocation;
        FieldView WoundLocationasWritten;
        Header EscharHeader;
        FieldView IsEscharPresent;
        Header DebridementHeader;
        FieldView Debridement;
        FieldView DebridementDate;
        FieldView DebridementType;
        FieldView AreSerialDebidements;
        Header MeasurementsHeader;
        FieldView MeasurementDate;
        FieldView Measurements;
        FieldView Volume;
        Header AppearanceHeader;
        FieldView RedTissue;
        FieldView DullTissue;
        FieldView DullRedTissue;
        FieldView WhiteTissue;
        FieldView YellowTissue;
        FieldView EscharTissue;
        Header TunnelingHeader;
        FieldView Tunneling;
        FieldView Tunneling1;
        FieldView Tunneling2;
        Header UnderminingHeader;
        FieldView Undermining;
        FieldView Undermining1;
        FieldView Undermining2;
        Header ExposedEstructuresHeader;
        FieldView ExposedEstructures;
        Header ExudateHeader;
        FieldView Exudate;
        Header WoundDescriptionHeader;
        FieldView IsFullThickness;
        FieldView IsBoneExposed;

        /// <summary>
        /// The secondary fields below mirror the primary ones one for one, and they are placed only
        /// inside this frame. Apart from their creation in the constructor,
        /// displayWoundDescription2 is the only code that writes their values or visibility.
        /// </summary>
        ContentVerticalStartLayout SecondaryWoundFrame;
        Header SecondaryWoundHeader;
        FieldView SecondaryWoundType;
        FieldView SecondaryType1Q1;
        FieldView SecondaryType1Q2;
        FieldView SecondaryType1Q3;
        FieldView SecondaryType1Q4;
        FieldView SecondaryType3Q5;
        FieldView SecondaryType4Q6;
        FieldView SecondaryType4Q7;
        FieldView SecondaryType5Q8;
        FieldView SecondaryType6Q9;
        FieldView SecondaryType6Q10;
        FieldView SecondaryType6Q11;
        Header SecondaryWoundAgeLocationHeader;
        FieldView SecondaryWoundAge;
        FieldView SecondaryWoundLocation;
        FieldView SecondaryWoundLocationasWritten;
        Header SecondaryEscharHeader;
        FieldView IsSecondaryEscharPresent;
        Header SecondaryDebridementHeader;
        FieldView SecondaryDebridement;
        FieldView SecondaryDebridementDate;
        FieldView SecondaryDebridementType;
        FieldView SecondaryAreSerialDebidements;
        Header SecondaryMeasurementsHeader;
        FieldView SecondaryMeasurementDate;
        FieldView SecondaryMeasurements;
        FieldView SecondaryVolume;
        Header SecondaryAppearanceHeader;
        FieldView SecondaryRedTissue;
        FieldView SecondaryDullTissue;
        FieldView SecondaryDullRedTissue;
        FieldView SecondaryWhiteTissue;
        FieldView SecondaryYellowTissue;
        FieldView SecondaryEscharTissue;
        Header SecondaryTunnelingHeader;
        FieldView SecondaryTunneling;
        FieldView SecondaryTunneling1;
        FieldView SecondaryTunneling2;
        Header SecondaryUnderminingHeader;
        FieldView SecondaryUndermining;
        FieldView SecondaryUndermining1;
        FieldView SecondaryUndermining2;
        Header SecondaryExudateHeader;
        FieldView SecondaryExudate;
        Header SecondaryWoundDescriptionHeader;
        FieldView IsSecondaryFullThickness;
        FieldView IsSecondaryBoneExposed;

        /// <summary>
        /// Created in SetPhoneLayout as the root of the scrolling content. Its first children are
        /// the primary section block and a filler view, and the secondary frame, when it is used,
        /// is appended after them.
        /// </summary>
        StackLayout stackLayout;

        /// <summary>
        /// The order handed to the constructor. SetPhoneLayout reads its SecondaryWoundType to
        /// decide whether to attach the secondary frame, and Populate and the display helpers read
        /// every other field from it. Nothing on this page writes back to it.
        /// </summary>
        beldeLin.Controls.iOnHealingDataEntities.Order order;

        /// <summary>
        /// Every view is created before the layout is built and before Populate runs, because both
        /// of them reach into these fields. The secondary wound frame in particular must exist
        /// before the phone layout tries to attach it.
        /// </summary>
        public ClinicalInfoOverviewPage(beldeLin.Controls.iOnHealingDataEntities.Order vacOrder, Color ThemeColor)
        {
            // Stored on the page so that OnAppearing can hand the same colour to SetColorTheme
            // every time the page is shown, not only the first time.
            this.ThemeColor = ThemeColor;

            order = vacOrder;

            // The title and the back-button text are plain strings set once here, and this page
            // does not refresh them later.
            Title = Internationalization.Translate(OrderTherapyOverviewTitle);

            // SetBackButtonTitle sets the text of the back button shown on a page pushed on top of
            // this one, the button that leads back here. It does not change this page's own back
            // button.
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(OrderTherapyOverviewBackTitle));

            // Every Header in this constructor takes the same three style arguments after its
            // text. A change to section styling therefore has to be repeated on each primary and
            // secondary header.
            PreviousNPWTHeader = new Header(Internationalization.Translate(OrderTherapyPreviousNPWTHeader), true, LabelTypeStyle.Normal, LabelTypeViewStyle.Bold);
            // The first row of each frame sets HiddenTopSeparator, and so do most rows in the
            // history sections. In the accident, debridement, measurement, appearance, tunneling
            // and undermining groups, the rows after the first leave it unset and keep the
            // FieldView default.
            IsNPWT = new FieldView(Internationalization.Translate(OrderTherapyIsNPWT)) { HiddenTopSeparator = true };
            CareSettingName = new FieldView(Internationalization.Translate(OrderTherapyCareSettingName)) { HiddenTopSeparator = true };
            DateInitiated = new FieldView(Internationalization.Translate(CreateOrderTherapyDateInitiated)) { HiddenTopSeparator = true };

            NutritionHeader = new Header(Internationalization.Translate(OrderTherapyNutritionHeader), true, LabelTypeStyle.Normal, LabelTypeViewStyle.Bold);
            IsNutrition = new FieldView(Internationalization.Translate(OrderTherapyIsNutrition)) { HiddenTopSeparator = true };
            NutritionActionsTaken = new FieldView(Internationalization.Translate(OrderTherapyNutritionActionsTaken)) { HiddenTopSeparator = true };

            PreviousTherapiesHeader = new Header(Internationalization.Translate(OrderTherapyPreviousTherapiesHeader), true, LabelTypeStyle.Normal, LabelTypeViewStyle.Bold);
            OtherTherapies = new FieldView(OrderTherapyOtherTherapies) { HiddenTopSeparator = true };
            OtherTherapiesPreventedConditions = new FieldView(Internationalization.Translate(OrderTherapyOtherTherapiesPreventedConditions)) { HiddenTopSeparator = true };

            ComorbiditiesHeader = new Header(Internationalization.Translate(OrderTherapyComorbiditiesHeader), true, LabelTypeStyle.Normal, LabelTypeViewStyle.Bold);
            ComorbiditiesOptions = new FieldView(Internationalization.Translate(OrderTherapyComorbidities)) { HiddenTopSeparator = true };
            IsComorbititiesDiabeticProgram = new FieldView(OrderTherapyIsComorbititiesDiabeticProgram) { HiddenTopSeparator = true };

            OsteomyelitisHeader = new Header(Internationalization.Translate(OrderTherapyOsteomyelitisHeader), true, LabelTypeStyle.Normal, LabelTypeViewStyle.Bold);
            IsOsteomyelitis = new FieldView(Internationalization.Translate(CreateOrderTherapyOsteomyelitis)) { HiddenTopSeparator = true };
            OsteomyelitisIndicate = new FieldView(OrderTherapyOsteomyelitisIndicate) { HiddenTopSeparator = true };
            IsAdminstered = new FieldView(Internationalization.Translate(OrderTherapyIsAdministered)) { HiddenTopSeparator = true };

            ContributeCauseHeader = new Header(Internationalization.Translate(OrderTherapyContributeCauseHeader), true, LabelTypeStyle.Normal, LabelTypeViewStyle.Bold);
            IsAccident = new FieldView(Internationalization.Translate(CreateOrderTherapyIsAccident)) { HiddenTopSeparator = true };
            // The accident date and type rows keep their top separator. The type row takes its
            // caption from the accident type header key, because no separate caption key is used
            // for it.
            DateOfAccident = new FieldView(Internationalization.Translate(OrderTherapyDateOfAccident));
            AccidentType = new FieldView(Internationalization.Translate(OrderTherapyAccidentTypeHeader));

            PrimaryWoundHeader = new Header(Internationalization.Translate(OrderTherapyPrimaryWoundHeader), true, LabelTypeStyle.Normal, LabelTypeViewStyle.Bold);
            PrimaryWoundType = new FieldView(Internationalization.Translate(OrderTherapyPrimaryWoundType)) { HiddenTopSeparator = true };
            // All eleven wound-type question rows are built here. displayWoundDescription1 decides
            // which of them appear from the lookup code, so none of them needs a visibility
            // setting at this point.
            Type1Q1 = new FieldView(Internationalization.Translate(OrderTherapyType1Q1)) { HiddenTopSeparator = true };
            Type1Q2 = new FieldView(Internationalization.Translate(OrderTherapyType1Q2)) { HiddenTopSeparator = true };
            Type1Q3 = new FieldView(Internationalization.Translate(OrderTherapyType1Q3)) { HiddenTopSeparator = true };
            Type1Q4 = new FieldView(Internationalization.Translate(OrderTherapyType1Q4)) { HiddenTopSeparator = true };
            Type3Q5 = new FieldView(Internationalization.Translate(OrderTherapyType3Q5)) { HiddenTopSeparator = true };
            Type4Q6 = new FieldView(Internationalization.Translate(OrderTherapyType4Q6)) { HiddenTopSeparator = true };
            Type4Q7 = new FieldView(Internationalization.Translate(OrderTherapyType4Q7)) { HiddenTopSeparator = true };
            Type5Q8 = new FieldView(Internationalization.Translate(OrderTherapyType5Q8)) { HiddenTopSeparator = true };
            Type6Q9 = new FieldView(Internationalization.Translate(OrderTherapyType6Q9)) { HiddenTopSeparator = true };
            Type6Q10 = new FieldView(Internationalization.Translate(OrderTherapyType6Q10)) { HiddenTopSeparator = true };
            Type6Q11 = new FieldView(Internationalization.Translate(OrderTherapyType6Q11)) { HiddenTopSeparator = true };

            WoundAgeLocationHeader = new Header(Internationalization.Translate(CreateOrderTherapyWoundAgeLocationHeader), true, LabelTypeStyle.Normal, LabelTypeViewStyle.Bold);
            WoundAge = new FieldView(Internationalization.Translate(CreateOrderTherapyHeaderWoundAgeCaption)) { HiddenTopSeparator = true };
            WoundLocation = new FieldView(Internationalization.Translate(CreateOrderTherapyWoundLocation)) { HiddenTopSeparator = true };
            WoundLocationasWritten = new FieldView(Internationalization.Translate(CreateOrderTherapyWoundLocationasWritten)) { HiddenTopSeparator = true };

            EscharHeader = new Header(Internationalization.Translate(CreateOrderTherapyEscharHeader), true, LabelTypeStyle.Normal, LabelTypeViewStyle.Bold);
            IsEscharPresent = new FieldView(Internationalization.Translate(CreateOrderTherapyIsEscharPresent)) { HiddenTopSeparator = true };

            DebridementHeader = new Header(Internationalization.Translate(SolreVexWoundAssessmentOverviewDebridementHeader), true, LabelTypeStyle.Normal, LabelTypeViewStyle.Bold);
            Debridement = new FieldView(CreateOrderTherapyDebridement) { HiddenTopSeparator = true };
            DebridementDate = new FieldView(Internationalization.Translate(SolreVexWoundAssessmentOverviewDebridementDate));
            DebridementType = new FieldView(Internationalization.Translate(SolreVexWoundAssessmentOverviewDebridementType));
            AreSerialDebidements = new FieldView(Internationalization.Translate(CreateOrderTherapyAreSerialDebidements));

            MeasurementsHeader = new Header(Internationalization.Translate(CreateOrderTherapyWoundDimensionsHeader), true, LabelTypeStyle.Normal, LabelTypeViewStyle.Bold);
            MeasurementDate = new FieldView(Internationalization.Translate(SolreVexWoundAssessmentOverviewWoundMeasurementDate)) { HiddenTopSeparator = true };
            Measurements = new FieldView(Internationalization.Translate(SolreVexWoundAssessmentOverviewWoundMeasurements));
            Volume = new FieldView(Internationalization.Translate(SolreVexWoundAssessmentOverviewWoundVolume));

            AppearanceHeader = new Header(Internationalization.Translate(SolreVexWoundAssessmentOverviewAppearanceHeader), true, LabelTypeStyle.Normal, LabelTypeViewStyle.Bold);
            // All six tissue rows set HiddenCaption. The text that matters for each of them is the
            // formatted value that displayWoundDescription1 assigns later, not the caption passed
            // in here.
            RedTissue = new FieldView(Internationalization.Translate(SolreVexWoundAssessmentOverviewRedTissueCaption)) { HiddenCaption = true, HiddenTopSeparator = true };
            DullTissue = new FieldView(Internationalization.Translate(SolreVexWoundAssessmentOverviewDullTissueCaption)) { HiddenCaption = true };
            DullRedTissue = new FieldView(Internationalization.Translate(SolreVexWoundAssessmentOverviewDullRedTissueCaption)) { HiddenCaption = true };
            WhiteTissue = new FieldView(Internationalization.Translate(SolreVexWoundAssessmentOverviewRedTissueCaption)) { HiddenCaption = true };
            YellowTissue = new FieldView(Internationalization.Translate(SolreVexWoundAssessmentOverviewYellowSloughCaption)) { HiddenCaption = true };
            EscharTissue = new FieldView(Internationalization.Translate(SolreVexWoundAssessmentOverviewEscharCaption)) { HiddenCaption = true };

            TunnelingHeader = new Header(Internationalization.Translate(SolreVexWoundAssessmentOverviewTunnelingHeader), true, LabelTypeStyle.Normal, LabelTypeViewStyle.Bold);
            // Only the first tunneling and undermining rows hide their top separator. The two
            // location rows under each keep theirs, which visually separates the two locations.
            Tunneling = new FieldView(Internationalization.Translate(WoundAssessmentOverviewTunneling)) { HiddenTopSeparator = true };
            Tunneling1 = new FieldView(Internationalization.Translate(WoundAssessmentOverviewTunneling1));
            Tunneling2 = new FieldView(Internationalization.Translate(WoundAssessmentOverviewTunneling2));

            UnderminingHeader = new Header(Internationalization.Translate(SolreVexWoundAssessmentOverviewUnderminingHeader), true, LabelTypeStyle.Normal, LabelTypeViewStyle.Bold);
            Undermining = new FieldView(Internationalization.Translate(WoundAssessmentOverviewUndermining)) { HiddenTopSeparator = true };
            Undermining1 = new FieldView(Internationalization.Translate(WoundAssessmentOverviewUndermining1));
            Undermining2 = new FieldView(Internationalization.Translate(WoundAssessmentOverviewUndermining2));

            ExposedEstructuresHeader = new Header(Internationalization.Translate(SolreVexWoundAssessmentOverviewExposedStructuresHeader), true, LabelTypeStyle.Normal, LabelTypeViewStyle.Bold);
            ExposedEstructures = new FieldView(Internationalization.Translate(SolreVexWoundAssessmentOverviewExposedStructures)) { HiddenTopSeparator = true, HiddenCaption = true };

            ExudateHeader = new Header(Internationalization.Translate(SolreVexWoundAssessmentOverviewExudateHeader), true, LabelTypeStyle.Normal, LabelTypeViewStyle.Bold);
            // Exudate hides its caption, so the exudate section header is the only label above the
            // display text that this row receives.
            Exudate = new FieldView(SolreVexWoundAssessmentOverviewExudate) { HiddenTopSeparator = true, HiddenCaption = true };

            WoundDescriptionHeader = new Header(Internationalization.Translate(CreateOrderTherapyWoundDescriptionHeader), true, LabelTypeStyle.Normal, LabelTypeViewStyle.Bold);
            IsFullThickness = new FieldView(Internationalization.Translate(CreateOrderTherapyIsFullThickness)) { HiddenTopSeparator = true };
            IsBoneExposed = new FieldView(Internationalization.Translate(CreateOrderTherapyIsBoneExposed)) { HiddenTopSeparator = true };

            // From here the secondary rows are built in the same groups as the primary ones and
            // mostly reuse the primary caption keys. Only the secondary section header and the
            // secondary wound type row have keys of their own.
            SecondaryWoundHeader = new Header(Internationalization.Translate(ClinicalOverviewSecondaryWound), true, LabelTypeStyle.Normal, LabelTypeViewStyle.Bold);
            SecondaryWoundType = new FieldView(Internationalization.Translate(ClinicalOverviewSecondaryWoundType)) { HiddenTopSeparator = true };
            SecondaryType1Q1 = new FieldView(Internationalization.Translate(OrderTherapyType1Q1)) { HiddenTopSeparator = true };
            SecondaryType1Q2 = new FieldView(Internationalization.Translate(OrderTherapyType1Q2)) { HiddenTopSeparator = true };
            SecondaryType1Q3 = new FieldView(Internationalization.Translate(OrderTherapyType1Q3)) { HiddenTopSeparator = true };
            SecondaryType1Q4 = new FieldView(Internationalization.Translate(OrderTherapyType1Q4)) { HiddenTopSeparator = true };
            SecondaryType3Q5 = new FieldView(Internationalization.Translate(OrderTherapyType3Q5)) { HiddenTopSeparator = true };
            SecondaryType4Q6 = new FieldView(Internationalization.Translate(OrderTherapyType4Q6)) { HiddenTopSeparator = true };
            SecondaryType4Q7 = new FieldView(Internationalization.Translate(OrderTherapyType4Q7)) { HiddenTopSeparator = true };
            SecondaryType5Q8 = new FieldView(Internationalization.Translate(OrderTherapyType5Q8)) { HiddenTopSeparator = true };
            SecondaryType6Q9 = new FieldView(Internationalization.Translate(OrderTherapyType6Q9)) { HiddenTopSeparator = true };
            SecondaryType6Q10 = new FieldView(Internationalization.Translate(OrderTherapyType6Q10)) { HiddenTopSeparator = true };
            SecondaryType6Q11 = new FieldView(Internationalization.Translate(OrderTherapyType6Q11)) { HiddenTopSeparator = true };

            SecondaryWoundAgeLocationHeader = new Header(Internationalization.Translate(CreateOrderTherapyWoundAgeLocationHeader), true, LabelTypeStyle.Normal, LabelTypeViewStyle.Bold);
            SecondaryWoundAge = new FieldView(Internationalization.Translate(CreateOrderTherapyHeaderWoundAgeCaption)) { HiddenTopSeparator = true };
            SecondaryWoundLocation = new FieldView(Internationalization.Translate(CreateOrderTherapyWoundLocation)) { HiddenTopSeparator = true };
            SecondaryWoundLocationasWritten = new FieldView(Internationalization.Translate(CreateOrderTherapyWoundLocationasWritten)) { HiddenTopSeparator = true };

            SecondaryEscharHeader = new Header(Internationalization.Translate(CreateOrderTherapyEscharHeader), true, LabelTypeStyle.Normal, LabelTypeViewStyle.Bold);
            IsSecondaryEscharPresent = new FieldView(Internationalization.Translate(CreateOrderTherapyIsEscharPresent)) { HiddenTopSeparator = true };

            SecondaryDebridementHeader = new Header(Internationalization.Translate(SolreVexWoundAssessmentOverviewDebridementHeader), true, LabelTypeStyle.Normal, LabelTypeViewStyle.Bold);
            SecondaryDebridement = new FieldView(Internationalization.Translate(CreateOrderTherapyDebridement)) { HiddenTopSeparator = true };
            SecondaryDebridementDate = new FieldView(SolreVexWoundAssessmentOverviewDebridementDate);
            SecondaryDebridementType = new FieldView(SolreVexWoundAssessmentOverviewDebridementType);
            SecondaryAreSerialDebidements = new FieldView(CreateOrderTherapyAreSerialDebidements);

            SecondaryMeasurementsHeader = new Header(CreateOrderTherapyWoundDimensionsHeader, true, LabelTypeStyle.Normal, LabelTypeViewStyle.Bold);
            SecondaryMeasurementDate = new FieldView(SolreVexWoundAssessmentOverviewWoundMeasurementDate) { HiddenTopSeparator = true };
            SecondaryMeasurements = new FieldView(SolreVexWoundAssessmentOverviewWoundMeasurements);
            SecondaryVolume = new FieldView(SolreVexWoundAssessmentOverviewWoundVolume);

            SecondaryAppearanceHeader = new Header(SolreVexWoundAssessmentOverviewAppearanceHeader, true, LabelTypeStyle.Normal, LabelTypeViewStyle.Bold);
            SecondaryRedTissue = new FieldView(SolreVexWoundAssessmentOverviewRedTissueCaption) { HiddenCaption = true, HiddenTopSeparator = true };
            SecondaryDullTissue = new FieldView(SolreVexWoundAssessmentOverviewDullTissueCaption) { HiddenCaption = true };
            SecondaryDullRedTissue = new FieldView(Internationalization.Translate(SolreVexWoundAssessmentOverviewDullRedTissueCaption)) { HiddenCaption = true };
            SecondaryWhiteTissue = new FieldView(SolreVexWoundAssessmentOverviewRedTissueCaption) { HiddenCaption = true };
            SecondaryYellowTissue = new FieldView(SolreVexWoundAssessmentOverviewYellowSloughCaption) { HiddenCaption = true };
            SecondaryEscharTissue = new FieldView(SolreVexWoundAssessmentOverviewEscharCaption) { HiddenCaption = true };

            SecondaryTunnelingHeader = new Header(SolreVexWoundAssessmentOverviewTunnelingHeader, true, LabelTypeStyle.Normal, LabelTypeViewStyle.Bold);
            SecondaryTunneling = new FieldView(WoundAssessmentOverviewTunneling) { HiddenTopSeparator = true };
            SecondaryTunneling1 = new FieldView(WoundAssessmentOverviewTunneling1);
            SecondaryTunneling2 = new FieldView(WoundAssessmentOverviewTunneling2);

            SecondaryUnderminingHeader = new Header(SolreVexWoundAssessmentOverviewUnderminingHeader, true, LabelTypeStyle.Normal, LabelTypeViewStyle.Bold);
            SecondaryUndermining = new FieldView(WoundAssessmentOverviewUndermining) { HiddenTopSeparator = true };
            SecondaryUndermining1 = new FieldView(WoundAssessmentOverviewUndermining1);
            SecondaryUndermining2 = new FieldView(WoundAssessmentOverviewUndermining2);

            SecondaryExudateHeader = new Header(SolreVexWoundAssessmentOverviewExudateHeader, true, LabelTypeStyle.Normal, LabelTypeViewStyle.Bold);
            SecondaryExudate = new FieldView(SolreVexWoundAssessmentOverviewExudate) { HiddenTopSeparator = true, HiddenCaption = true };

            SecondaryWoundDescriptionHeader = new Header(Internationalization.Translate(CreateOrderTherapyWoundDescriptionHeader), true, LabelTypeStyle.Normal, LabelTypeViewStyle.Bold);
            IsSecondaryFullThickness = new FieldView(Internationalization.Translate(CreateOrderTherapyIsFullThickness)) { HiddenTopSeparator = true };
            IsSecondaryBoneExposed = new FieldView(Internationalization.Translate(CreateOrderTherapyIsBoneExposed)) { HiddenTopSeparator = true };

            // This frame is built once here but is only placed on screen by SetPhoneLayout. Its
            // section order (exudate, description, undermining, tunneling) matches the primary
            // layout so that both wounds read the same way.
            SecondaryWoundFrame = new ContentVerticalStartLayout(new List<View>() { SecondaryWoundHeader, new ContentFrame(new List<View>() { SecondaryWoundType, SecondaryType1Q1, SecondaryType1Q2, SecondaryType1Q3, SecondaryType1Q4, SecondaryType3Q5, SecondaryType4Q6, SecondaryType4Q7, SecondaryType5Q8, SecondaryType6Q9, SecondaryType6Q10, SecondaryType6Q11 }), SecondaryWoundAgeLocationHeader, new ContentFrame(new List<View>() { SecondaryWoundAge, SecondaryWoundLocation, SecondaryWoundLocationasWritten }), SecondaryEscharHeader, new ContentFrame(new List<View>() { IsSecondaryEscharPresent }), SecondaryDebridementHeader, new ContentFrame(new List<View>() { SecondaryDebridement, SecondaryDebridementDate, SecondaryDebridementType, SecondaryAreSerialDebidements }), SecondaryMeasurementsHeader, new ContentFrame(new List<View>() { SecondaryMeasurementDate, SecondaryMeasurements, SecondaryVolume }), SecondaryAppearanceHeader, new ContentFrame(new List<View>() { SecondaryRedTissue, SecondaryDullTissue, SecondaryDullRedTissue, SecondaryWhiteTissue, SecondaryYellowTissue, SecondaryEscharTissue }), SecondaryExudateHeader, new ContentFrame(new List<View>() { SecondaryExudate }), SecondaryWoundDescriptionHeader, new ContentFrame(new List<View>() { IsSecondaryFullThickness, IsSecondaryBoneExposed }), SecondaryUnderminingHeader, new ContentFrame(new List<View>() { SecondaryUndermining, SecondaryUndermining1, SecondaryUndermining2 }), SecondaryTunnelingHeader, new ContentFrame(new List<View>() { SecondaryTunneling, SecondaryTunneling1, SecondaryTunneling2 }) });

            // Layout comes before Populate. Populate only sets values and visibility on views that
            // already exist, so it never adds anything to the page.
            Setlayout();

            Populate();
        }

        /// <summary>
        /// Only the base behaviour runs on the tablet path. This override creates no StackLayout,
        /// places none of the section views and does not add the secondary wound frame.
        /// </summary>
        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }

        public override void SetPhoneLayout()
        {
            // The base call runs first, and this method assigns Content only at its end. The
            // scroll view built here is therefore what the page shows after the phone layout
            // completes.
            base.SetPhoneLayout();

            // Zero spacing and padding let the ContentFrames control the gaps between sections.
            // The trailing FillAndExpand ContentView takes up leftover height so short content
            // stays at the top of the scroll view.
            stackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0,
                Children = 
                {
                    new ContentVerticalStartLayout(new List<View>()
                    {
                        PreviousNPWTHeader,
                        new ContentFrame(new List<View>(){IsNPWT,CareSettingName,DateInitiated}),
                        NutritionHeader,
                        new ContentFrame(new List<View>(){IsNutrition,NutritionActionsTaken}),
                        PreviousTherapiesHeader,
                        new ContentFrame(new List<View>(){OtherTherapies,OtherTherapiesPreventedConditions}),
                        ComorbiditiesHeader,
                        new ContentFrame(new List<View>(){ComorbiditiesOptions,IsComorbititiesDiabeticProgram}),
                        OsteomyelitisHeader,
                        new ContentFrame(new List<View>(){IsOsteomyelitis,OsteomyelitisIndicate,IsAdminstered}),
                        ContributeCauseHeader,
                        new ContentFrame(new List<View>(){IsAccident,DateOfAccident,AccidentType}),
                        PrimaryWoundHeader,
                        new ContentFrame(new List<View>(){PrimaryWoundType,Type1Q1,Type1Q2,Type1Q3,Type1Q4,Type3Q5,Type4Q6,Type4Q7,Type5Q8,Type6Q9,Type6Q10,Type6Q11}),
                        WoundAgeLocationHeader,
                        new ContentFrame(new List<View>(){WoundAge,WoundLocation,WoundLocationasWritten}),
                        EscharHeader,
                        new ContentFrame(new List<View>(){IsEscharPresent}),
                        DebridementHeader,
                        new ContentFrame(new List<View>(){Debridement,DebridementDate,DebridementType,AreSerialDebidements}),
                        MeasurementsHeader,
                        new ContentFrame(new List<View>(){MeasurementDate,Measurements,Volume}),
                        AppearanceHeader,
                        new ContentFrame(new List<View>(){RedTissue,DullTissue,DullRedTissue,WhiteTissue,YellowTissue,EscharTissue}),
                        ExudateHeader,
                        new ContentFrame(new List<View>(){Exudate}),
                        WoundDescriptionHeader,
                        new ContentFrame(new List<View>(){IsFullThickness,IsBoneExposed}),
                        UnderminingHeader,
                        new ContentFrame(new List<View>(){Undermining,Undermining1,Undermining2}),
                        TunnelingHeader,
                        new ContentFrame(new List<View>(){Tunneling,Tunneling1,Tunneling2})
                    }),
                    new ContentView
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand
                    }
                }
            };

            // This test must stay the same as the one at the end of Populate. Otherwise the
            // secondary frame could be shown unpopulated, or populated but never attached.
            if (!String.IsNullOrEmpty(order.SecondaryWoundType))
            {
                // The frame is appended after the trailing FillAndExpand ContentView. When a
                // secondary wound exists, that filler therefore sits between the primary sections
                // and the secondary block.
                stackLayout.Children.Add(SecondaryWoundFrame);
            }

            // The CustomScrollView wraps the whole stack, including the secondary frame when one
            // was added, so every section scrolls together as one column.
            scrollView = new CustomScrollView
            {
                Content = stackLayout
            };

            // Content is set only once the stack is complete, with or without the secondary frame.
            Content = scrollView;
        }

        /// <summary>
        /// Maps a stored answer index to display text: -1 gives "Blank", 0 and 2 both give "No", 1
        /// gives "Yes", 3 gives "Unknown", and any other number falls through to "Blank". The
        /// returned words are plain strings and are not passed through Internationalization.
        /// </summary>
        private string getYesOrNoTextFromIndex(int index)
        {
            string yesOrNo = "Blank";
            // Example: a stored code "3" parses to 3 and returns "Unknown". A code "5" matches no
            // case, so the method returns the "Blank" assigned on the first line.
            switch (index)
            {
                case -1:
                    yesOrNo = "Blank";
                    break;
                case 0:
                    yesOrNo = "No";
                    break;
                case 1:
                    yesOrNo = "Yes";
                    break;
                case 2:
                    yesOrNo = "No";
                    break;
                case 3:
                    yesOrNo = "Unknown";
                    break;
            }
            return yesOrNo;
        }

        /// <summary>
        /// Nothing here is awaited, so this runs to completion on the calling thread. Every step is
        /// inside one try. A null, empty or non-numeric code reaching Int32.Parse, or a null
        /// reaching Equals, stops the rest of the page from being filled in. Later rows then keep
        /// their constructor defaults and the error is only written to the debug output.
        /// </summary>
        public async void Populate()
        {
            // Apart from the wound-type questions, which the display helpers reset and show again,
            // this method and its helpers only ever hide rows. Running Populate a second time on
            // the same page cannot bring back a row hidden by an earlier run.
            try
            {
                // A missing answer is replaced by "-1" so that it shows as "Blank". An empty
                // string is not replaced and would make Int32.Parse throw.
                string PreviousNPWTCheckedIndex = order.PreviousNPWT == null ? "-1" : order.PreviousNPWT;
                // Example: a stored "1" parses to 1 and shows "Yes", "0" and "2" both show "No",
                // and "3" shows "Unknown".
                IsNPWT.Value = getYesOrNoTextFromIndex(Int32.Parse(PreviousNPWTCheckedIndex));
                // The care setting row appears only for the Yes code "1". Code "2" also reads "No"
                // and hides it.
                if(PreviousNPWTCheckedIndex.Equals("1"))
                {
                    // The location is copied without an empty check. A Yes answer with no stored
                    // location still shows the care setting row, with whatever empty or null value
                    // the order holds.
                    CareSettingName.Value = order.NPWTLocation;
                }
                else
                {
                    // Any answer other than the exact string "1" hides this row, including "3",
                    // which reads "Unknown", and "-1", which reads "Blank".
                    CareSettingName.IsVisible = false;
                }

                // This date test does not depend on the NPWT answer. A date stored with a No
                // answer is still shown, and an empty date hides only this row while the header
                // and the answer row stay.
                if (!String.IsNullOrEmpty(order.PreviousNPWTDateInitiated))
                {
                    // Convert.ToDateTime parses with the current culture, so the stored date text
                    // has to be in a form that culture accepts. DisplayDateFormat is itself a
                    // translated format string.
                    DateInitiated.Value = Convert.ToDateTime(order.PreviousNPWTDateInitiated).ToString(Internationalization.Translate("DisplayDateFormat"));
                }
                else
                {
                    DateInitiated.IsVisible = false;
                }

                // Same null-to-"-1" rule as the NPWT answer. The actions row appears only for "1".
                string NutritionStatusCheckedIndex = order.NutritionStatus == null ? "-1" : order.NutritionStatus;
                // Example: NutritionStatus "3" shows "Unknown" and hides the actions row, because
                // only the exact string "1" passes the Equals test below.
                IsNutrition.Value = getYesOrNoTextFromIndex(Int32.Parse(NutritionStatusCheckedIndex));
                if(NutritionStatusCheckedIndex.Equals("1"))
                {
                    // The action text is shown exactly as stored, with no empty check, so a Yes
                    // answer with no action text shows an empty row.
                    NutritionActionsTaken.Value = order.NutritionAction;
                }
                else
                {
                    NutritionActionsTaken.IsVisible = false;
                }

                // The section header is hidden only when both therapy texts are empty. Otherwise
                // each row is shown or hidden on its own, and the last branch covers the case
                // where both are filled.
                if (String.IsNullOrEmpty(order.PreviousTherapies) && String.IsNullOrEmpty(order.OtherTherapiesConditionPrevented))
                {
                    // In this branch the whole section disappears. In each of the three branches
                    // below, the header stays visible because at least one of the two texts is
                    // present.
                    PreviousTherapiesHeader.IsVisible = false;
                    OtherTherapies.IsVisible = false;
                    OtherTherapiesPreventedConditions.IsVisible = false;
                }
                else if (!String.IsNullOrEmpty(order.PreviousTherapies) && String.IsNullOrEmpty(order.OtherTherapiesConditionPrevented))
                {
                    // Only the previous-therapies text exists here, so that row keeps its caption
                    // and value and the prevented-conditions row is hidden.
                    OtherTherapies.Value = order.PreviousTherapies;
                    OtherTherapiesPreventedConditions.IsVisible = false;
                }
                else if (String.IsNullOrEmpty(order.PreviousTherapies) && !String.IsNullOrEmpty(order.OtherTherapiesConditionPrevented))
                {
                    // The mirror case: only the prevented-conditions text exists, so that row is
                    // shown and the previous-therapies row is hidden.
                    OtherTherapiesPreventedConditions.Value = order.OtherTherapiesConditionPrevented;
                    OtherTherapies.IsVisible = false;
                }
                else if (!String.IsNullOrEmpty(order.PreviousTherapies) && !String.IsNullOrEmpty(order.OtherTherapiesConditionPrevented))
                {
                    OtherTherapies.Value = order.PreviousTherapies;
                    OtherTherapiesPreventedConditions.Value = order.OtherTherapiesConditionPrevented;
                }

                // An empty comorbidity list hides the whole section, including the diabetic
                // program question.
                if (String.IsNullOrEmpty(order.ComorbititiesApply))
                {
                    // Hiding the options row, the header and the diabetic question together leaves
                    // no trace of this section on the page.
                    ComorbiditiesOptions.IsVisible = false;
                    ComorbiditiesHeader.IsVisible = false;
                    IsComorbititiesDiabeticProgram.IsVisible = false;
                }
                else
                {
                    // Contains is an ordinal, case-sensitive substring match, so any entry whose
                    // text includes "Diabetes" brings up the follow-up question.
                    if(order.ComorbititiesApply.Contains("Diabetes") == true)
                    {
                        // There is no "-1" fallback here. If the list mentions Diabetes but the
                        // program answer is null or empty, Int32.Parse throws and Populate stops.
                        IsComorbititiesDiabeticProgram.Value = getYesOrNoTextFromIndex(Int32.Parse(order.IsComorbititiesDiabeticProgram));
                    }
                    else
                    {
                        // Without a Diabetes entry, the diabetic program answer is not read at
                        // all, so its stored value cannot cause a parse failure on this path.
                        IsComorbititiesDiabeticProgram.IsVisible = false;
                    }

                    // The list text is assigned after the diabetic question. If parsing the
                    // program answer throws, this row keeps its constructor default and the rest
                    // of Populate is skipped.
                    ComorbiditiesOptions.Value = order.ComorbititiesApply;
                }

                // Null becomes "-1", which reads as "Blank". The date and type rows need the Yes
                // code "1".
                string ContributingCauseWoundResultCheckedIndex = order.ContributingCauseWoundResult == null ? "-1" : order.ContributingCauseWoundResult;
                // Example: a stored "0" shows "No" and hides the date and type rows below, while
                // "1" shows "Yes" and fills both of them.
                IsAccident.Value = getYesOrNoTextFromIndex(Int32.Parse(ContributingCauseWoundResultCheckedIndex));

                if(ContributingCauseWoundResultCheckedIndex.Equals("1"))
                {
                    // The accident date is parsed only on Yes. Convert.ToDateTime with a null
                    // string returns DateTime.MinValue rather than throwing, so a missing date
                    // shows as that minimum date.
                    DateOfAccident.Value = Convert.ToDateTime(order.ContributingCauseAccidentDate).ToString(Internationalization.Translate("DisplayDateFormat"));
                    // The accident type text is shown as stored. The date above uses the
                    // translated DisplayDateFormat, as every date on this page does.
                    AccidentType.Value = order.ContributingCauseAccidentType;
                }
                else
                {
                    // A non-Yes answer hides both follow-up rows, but the header and the answer
                    // row stay visible.
                    DateOfAccident.IsVisible = false;
                    AccidentType.IsVisible = false;
                }

                // The osteomyelitis rows are filled after the accident rows, although the layout
                // shows osteomyelitis first. An exception while formatting the accident date
                // therefore leaves this whole section at its constructor defaults.
                string OsteomyelitisAppliedCheckedIndex = order.OsteomyelitisPresent == null ? "-1" : order.OsteomyelitisPresent;
                IsOsteomyelitis.Value = getYesOrNoTextFromIndex(Int32.Parse(OsteomyelitisAppliedCheckedIndex));
                if(OsteomyelitisAppliedCheckedIndex.Equals("1"))
                {
                    // The regimen text is copied without an empty check, so a Yes answer with no
                    // regimen still shows the row with an empty value.
                    OsteomyelitisIndicate.Value = order.OsteomyelitisTreatmentRegimen;

                    // Only "0" shows No. Any other value, including null or an empty string, shows
                    // Yes. These two words are translated, unlike the ones from
                    // getYesOrNoTextFromIndex.
                    IsAdminstered.Value = order.OsteomyelitisRegimenResolve == "0" ? Internationalization.Translate("No") : Internationalization.Translate("Yes");
                }
                else
                {
                    // For any answer other than "1", both the regimen row and the administered row
                    // are hidden, while the header and the answer row remain.
                    OsteomyelitisIndicate.IsVisible = false;
                    IsAdminstered.IsVisible = false;
                }

                // The primary wound is always filled in. The secondary wound is filled in only
                // under the same condition that attaches its frame in SetPhoneLayout.
                displayWoundDescription1(order);

                if (!String.IsNullOrEmpty(order.SecondaryWoundType))
                {
                    displayWoundDescription2(order);
                }
            }
            catch (Exception e)
            {
                // Only the message and the stack trace reach the debug output. The page stays open
                // with every value set before the failure, so bad order data shows up as a partly
                // filled summary with no visible error.
                Debug.WriteLine(e.Message + "\n" + e.StackTrace);
            }
        }

        /// <summary>
        /// Fills in the primary wound rows. The wound-type questions depend on the lookup value
        /// that matches the order's wound type description.
        /// </summary>
        private void displayWoundDescription1(beldeLin.Controls.iOnHealingDataEntities.Order _order)
        {
            // The wound type text is shown as stored, and the same string is the key for the
            // lookup match below. Any difference in spelling or case from a lookup description
            // leaves every type question hidden.
            PrimaryWoundType.Value = _order.PrimaryWoundType;
 
            // Every type-specific question starts hidden, and type starts empty. If the
            // description has no match in the lookup, no branch below runs and all of those
            // questions stay hidden.
            string type = "";
            Type1Q1.IsVisible = false;
            Type1Q2.IsVisible = false;
            Type1Q3.IsVisible = false;
            Type1Q4.IsVisible = false;
            Type3Q5.IsVisible = false;
            Type4Q6.IsVisible = false;
            Type4Q7.IsVisible = false;
            Type5Q8.IsVisible = false;
            Type6Q9.IsVisible = false;
            Type6Q10.IsVisible = false;
            Type6Q11.IsVisible = false;

            // LookupType is upper-cased before it is compared, so the stored casing does not
            // matter. The LookupSort ordering decides which entry wins when several share the same
            // description.
            var woundTypeLookupItems = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "WOUND_TYPE_THERAPY").OrderBy(x => x.LookupSort).ToList();

            // The match is ordinal equality on the whole description. If App.SessionState.Lookups
            // or its list is null, or an entry has a null LookupType, the query above throws and
            // the exception ends the whole populate run.
            if (woundTypeLookupItems.Where(X => X.LookupDescription == _order.PrimaryWoundType).Any()) 
            {
                // FirstOrDefault cannot return null here because Any has just confirmed a match.
                type = woundTypeLookupItems.Where(X => X.LookupDescription == _order.PrimaryWoundType)
                .FirstOrDefault().LookupValue;
            }

            // Codes "17" and "18" share the same four staging questions and the same order fields.
            // Code "7" reads the diabetic ulcer field and code "14" reads the neuropathic field,
            // but both use the single Type3Q5 row.
            if (type.Equals("17"))
            {
                // Each branch sets all eleven rows explicitly, even though they were just hidden
                // above. Every branch thus states on its own which questions appear for its code.
                Type1Q1.IsVisible = true;
                Type1Q2.IsVisible = true;
                Type1Q3.IsVisible = true;
                Type1Q4.IsVisible = true;
                Type3Q5.IsVisible = false;
                Type4Q6.IsVisible = false;
                Type4Q7.IsVisible = false;
                Type5Q8.IsVisible = false;
                Type6Q9.IsVisible = false;
                Type6Q10.IsVisible = false;
                Type6Q11.IsVisible = false;

                // Example: StageTurnedorPositioned "3" gives "Unknown". An empty string, unlike
                // null, gets no "-1" replacement and makes Int32.Parse throw, which skips the rest
                // of this method.
                Type1Q1.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.StageTurnedorPositioned == null ? "-1" : _order.StageTurnedorPositioned));
                Type1Q2.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.StageUlcerLocation == null ? "-1" : _order.StageUlcerLocation));
                Type1Q3.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.StageMoistureManagement == null ? "-1" : _order.StageMoistureManagement));
                Type1Q4.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.StageGreaterThanThirtyDays == null ? "-1" : _order.StageGreaterThanThirtyDays));
            }
            else if (type.Equals("18"))
            {
                // Code "18" repeats the code "17" block line for line: the same four rows and the
                // same four Stage fields. A change to either block has to be copied to the other.
                Type1Q1.IsVisible = true;
                Type1Q2.IsVisible = true;
                Type1Q3.IsVisible = true;
                Type1Q4.IsVisible = true;
                Type3Q5.IsVisible = false;
                Type4Q6.IsVisible = false;
                Type4Q7.IsVisible = false;
                Type5Q8.IsVisible = false;
                Type6Q9.IsVisible = false;
                Type6Q10.IsVisible = false;
                Type6Q11.IsVisible = false;
                Type1Q1.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.StageTurnedorPositioned == null ? "-1" : _order.StageTurnedorPositioned));
                Type1Q2.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.StageUlcerLocation == null ? "-1" : _order.StageUlcerLocation));
                Type1Q3.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.StageMoistureManagement == null ? "-1" : _order.StageMoistureManagement));
                Type1Q4.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.StageGreaterThanThirtyDays == null ? "-1" : _order.StageGreaterThanThirtyDays));
            }
            else if (type.Equals("7"))
            {
                Type1Q1.IsVisible = false;
                Type1Q2.IsVisible = false;
                Type1Q3.IsVisible = false;
                Type1Q4.IsVisible = false;
                Type3Q5.IsVisible = true;
                Type4Q6.IsVisible = false;
                Type4Q7.IsVisible = false;
                Type5Q8.IsVisible = false;
                Type6Q9.IsVisible = false;
                Type6Q10.IsVisible = false;
                Type6Q11.IsVisible = false;
                // Example: DiabeticUlcer "1" shows "Yes" in the Type3Q5 row. Code "14" below fills
                // the same row from NeuropathicUlcerPressureReduction instead.
                Type3Q5.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.DiabeticUlcer == null ? "-1" : _order.DiabeticUlcer));
            }
            else if (type.Equals("14"))
            {
                Type1Q1.IsVisible = false;
                Type1Q2.IsVisible = false;
                Type1Q3.IsVisible = false;
                Type1Q4.IsVisible = false;
                Type3Q5.IsVisible = true;
                Type4Q6.IsVisible = false;
                Type4Q7.IsVisible = false;
                Type5Q8.IsVisible = false;
                Type6Q9.IsVisible = false;
                Type6Q10.IsVisible = false;
                Type6Q11.IsVisible = false;
                Type3Q5.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.NeuropathicUlcerPressureReduction == null ? "-1" : _order.NeuropathicUlcerPressureReduction));
            }
            else if (type.Equals("23"))
            {
                Type1Q1.IsVisible = false;
                Type1Q2.IsVisible = false;
                Type1Q3.IsVisible = false;
                Type1Q4.IsVisible = false;
                Type3Q5.IsVisible = false;
                // Code "23" shows exactly two rows, Type4Q6 and Type4Q7.
                Type4Q6.IsVisible = true;
                Type4Q7.IsVisible = true;
                Type5Q8.IsVisible = false;
                Type6Q9.IsVisible = false;
                Type6Q10.IsVisible = false;
                Type6Q11.IsVisible = false;
                // The two answers come from VenousStatisUlcerBandagesApplied and
                // VenousStatisElevationEncouraged, each with the null-to-"-1" rule.
                Type4Q6.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.VenousStatisUlcerBandagesApplied == null ? "-1" : _order.VenousStatisUlcerBandagesApplied));
                Type4Q7.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.VenousStatisElevationEncouraged == null ? "-1" : _order.VenousStatisElevationEncouraged));
            }
            else if (type.Equals("3"))
            {
                Type1Q1.IsVisible = false;
                Type1Q2.IsVisible = false;
                Type1Q3.IsVisible = false;
                Type1Q4.IsVisible = false;
                Type3Q5.IsVisible = false;
                Type4Q6.IsVisible = false;
                Type4Q7.IsVisible = false;
                // Code "3" shows only Type5Q8, filled from ArterialUlcerPressureRelieved.
                Type5Q8.IsVisible = true;
                Type6Q9.IsVisible = false;
                Type6Q10.IsVisible = false;
                Type6Q11.IsVisible = false;
                Type5Q8.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.ArterialUlcerPressureRelieved == null ? "-1" : _order.ArterialUlcerPressureRelieved));
            }
            else if (type.Equals("19"))
            {
                Type1Q1.IsVisible = false;
                Type1Q2.IsVisible = false;
                Type1Q3.IsVisible = false;
                Type1Q4.IsVisible = false;
                Type3Q5.IsVisible = false;
                Type4Q6.IsVisible = false;
                Type4Q7.IsVisible = false;
                Type5Q8.IsVisible = false;
                // Code "19" is the only branch that shows three rows: a Yes or No answer, the
                // procedure text and the procedure date.
                Type6Q9.IsVisible = true;
                Type6Q10.IsVisible = true;
                Type6Q11.IsVisible = true;
                Type6Q9.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.SurgicallyCreated == null ? "-1" : _order.SurgicallyCreated));
                // The procedure text is shown as stored, with no empty check.
                Type6Q10.Value = _order.SurgicalProcedure;
                // A null procedure date becomes DateTime.MinValue through Convert.ToDateTime, so
                // it is shown as that date instead of being hidden.
                Type6Q11.Value = Convert.ToDateTime(_order.SurgicalProcedureDate).ToString(Internationalization.Translate("DisplayDateFormat"));
            }

            // The section depends only on age and location. A written location with neither of
            // those stays hidden together with the header.
            if (String.IsNullOrEmpty(_order.WoundAge)
                && String.IsNullOrEmpty(_order.WoundLocation))
            {
                WoundAgeLocationHeader.IsVisible = false;
                WoundAge.IsVisible = false;
                WoundLocation.IsVisible = false;
                WoundLocationasWritten.IsVisible = false;
            }
            else
            {
                if (!String.IsNullOrEmpty(_order.WoundAge))
                {
                    // Example: age "4" is shown as "4" followed by a space and the translated
                    // units word.
                    WoundAge.Value = _order.WoundAge + " " + Internationalization.Translate(CreateOrderTherapyHeaderWoundAgeUnits);
                }
                else
                {
                    // Within a shown section each row is hidden on its own. For example, an age
                    // with no location shows the header, the age row and the written location if
                    // one is stored.
                    WoundAge.IsVisible = false;
                }

                if (!String.IsNullOrEmpty(_order.WoundLocation))
                {
                    // The location text is shown exactly as stored.
                    WoundLocation.Value = _order.WoundLocation;
                }
                else
                {
                    WoundLocation.IsVisible = false;
                }

                if (!String.IsNullOrEmpty(_order.WoundLocationWritten))
                {
                    // The written location is shown as stored, but only because the age or the
                    // location made the section visible.
                    WoundLocationasWritten.Value = _order.WoundLocationWritten;
                }
                else
                {
                    WoundLocationasWritten.IsVisible = false;
                }

            }

            // There is no null fallback here. A null or empty eschar code makes Int32.Parse throw.
            IsEscharPresent.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.Eschar));

            // Calling Equals directly on DebridementAttempt throws if it is null. "1" shows the
            // date and type, "0" and "-1" show only the answer, and any other code hides the whole
            // debridement group except the serial question.
            if (_order.DebridementAttempt.Equals("1"))
            {
                // The Equals test guarantees the code here is "1", so Parse cannot fail and the
                // row reads "Yes" in this branch.
                Debridement.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.DebridementAttempt));
                // A date text that the current culture cannot parse makes Convert.ToDateTime throw
                // FormatException, which ends the fill before the type row is set.
                DebridementDate.Value = Convert.ToDateTime(_order.DebridementDate).ToString(Internationalization.Translate("DisplayDateFormat"));
                DebridementType.Value = _order.DebridementType;
            }
            else if (_order.DebridementAttempt.Equals("-1") || _order.DebridementAttempt.Equals("0"))
            {
                // Example: "-1" shows "Blank" and "0" shows "No". A code "2", which
                // getYesOrNoTextFromIndex would also read as "No", is not in this test and falls
                // to the branch that hides the group.
                Debridement.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.DebridementAttempt));
                DebridementDate.IsVisible = false;
                DebridementType.IsVisible = false;
            }
            else
            {
                // The header and all three debridement rows are hidden together here. The serial
                // debridement row below is handled separately.
                DebridementHeader.IsVisible = false;
                Debridement.IsVisible = false;
                DebridementDate.IsVisible = false;
                DebridementType.IsVisible = false;
            }

            // This row is filled in and left visible even when the debridement header above it has
            // been hidden.
            AreSerialDebidements.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.DebridementRequired));

            // The literal " x  x " is the formatted dimensions text with all three parts empty. It
            // is treated as meaning no measurements, and in that case the date, dimensions and
            // volume are all hidden.
            if (_order.PrimaryFormattedWoundDimensions.Equals(" x  x "))
            {
                // The header goes with the rows, so the measurement section disappears entirely.
                // The Equals test above is called directly on the dimensions text, so a null value
                // throws there.
                MeasurementsHeader.IsVisible = false;
                MeasurementDate.IsVisible = false;
                Measurements.IsVisible = false;
                Volume.IsVisible = false;
            }
            else
            {
                // The date is parsed only in this branch, so a bad measurement date cannot stop
                // the page when the dimensions are empty.
                MeasurementDate.Value = Convert.ToDateTime(_order.WoundMeasurementDate).ToString(Internationalization.Translate("DisplayDateFormat"));
                // Example: a formatted value "4 x 2 x 1" is shown as that text followed by a space
                // and the translated centimeter word.
                Measurements.Value = _order.PrimaryFormattedWoundDimensions + " " + Internationalization.Translate("centimeter");
                // cubic is appended directly after the translated centimeter word, with no space
                // between them.
                Volume.Value = _order.PrimaryVolume + " " + Internationalization.Translate("centimeter") + cubic;
            }

            // Each tissue value is inserted into a translated format string. A null value formats
            // as empty text, except dull red tissue, which falls back to "0".
            RedTissue.Value = String.Format(Internationalization.Translate(SolreVexWoundAssessmentOverviewRedTissueFormat), _order.WoundBrightRedTissue);
            // Each translated format string may refer only to argument {0}. A placeholder with a
            // higher index makes String.Format throw FormatException, which stops the fill at that
            // tissue row.
            DullTissue.Value = String.Format(Internationalization.Translate(SolreVexWoundAssessmentOverviewDullTissueFormat), _order.WoundDullTissue);
            DullRedTissue.Value = String.Format(Internationalization.Translate(SolreVexWoundAssessmentOverviewDullRedTissueFormat), _order.WoundRedTissue == null ? "0" : _order.WoundRedTissue);
            WhiteTissue.Value = String.Format(Internationalization.Translate(SolreVexWoundAssessmentOverviewWhiteTissueFormat), _order.WoundWhiteTissue);
            YellowTissue.Value = String.Format(Internationalization.Translate(SolreVexWoundAssessmentOverviewYellowSloughFormat), _order.WoundYellowSlough);
            EscharTissue.Value = String.Format(Internationalization.Translate(SolreVexWoundAssessmentOverviewEscharFormat), _order.WoundBlackEschar);

            // No null fallback: the tunneling code must be a number string. The same code is then
            // compared to "1".
            Tunneling.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.WoundTunnelingPresent));

            // Int32.Parse above has already accepted this code, so it is not null here and this
            // Equals call cannot throw.
            if (_order.WoundTunnelingPresent.Equals("1"))
            {
                // The first tunneling location text is shown as stored, with no empty check.
                Tunneling1.Value = _order.PrimaryWoundTunneling1;

                if (Tunneling2.Value != null && _order.WoundTunnelingLocation2Area != "0")
                {
                    Tunneling2.Value = null;
                }
                else
                {
                    Tunneling2.Value = _order.PrimaryWoundTunneling2;
                }
            }
            else
            {
                // When the answer is not Yes, both location rows are cleared rather than hidden,
                // so they remain on screen with empty values.
                Tunneling1.Value = null;
                Tunneling2.Value = null;
            }


            // Same rules as tunneling: a numeric code is required, and only "1" fills in the
            // location rows.
            Undermining.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.WoundUnderminingPresent));

            // As with tunneling, the Parse above has already rejected null, so this Equals test
            // cannot throw.
            if (_order.WoundUnderminingPresent.Equals("1"))
            {
                // The first undermining location text is shown as stored.
                Undermining1.Value = _order.PrimaryWoundUndermining1;

                if (Undermining2.Value != null && _order.WoundUnderminingLocation2Area != "0")
                {
                    Undermining2.Value = null;
                }
                else
                {
                    Undermining2.Value = _order.PrimaryWoundUndermining2;
                }
            }
            else
            {
                // A non-Yes answer clears both undermining location rows but leaves them on
                // screen.
                Undermining1.Value = null;
                Undermining2.Value = null;
            }

            // Whether the section shows depends on the exudate amount, but the text displayed is
            // the separate display field.
            if (String.IsNullOrEmpty(_order.WoundExudateAmount))
            {
                ExudateHeader.IsVisible = false;
                // Hiding the header with the row removes the exudate section entirely when no
                // amount is stored.
                Exudate.IsVisible = false;
            }
            else
            {
                // If the display text is empty while an amount is stored, the section still shows,
                // with an empty row.
                Exudate.Value = _order.WoundExudateDisplay;
            }

            // Both description answers are parsed without a null fallback.
            IsFullThickness.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.WoundThickness));

            // IsBoneExposed reads WoundMuscleExposed. These two Parse calls are the last steps, so
            // a failure here leaves every other primary row filled but skips the secondary wound.
            IsBoneExposed.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.WoundMuscleExposed));
        }

        /// <summary>
        /// Mirror of displayWoundDescription1 for the secondary wound, reading the SecondaryWound
        /// fields. Changes to the type codes or branch rules need to be made in both places.
        /// </summary>
        private void displayWoundDescription2(beldeLin.Controls.iOnHealingDataEntities.Order _order)
        {

            // Runs only after the primary wound has been filled without an exception. If
            // displayWoundDescription1 throws, this method is never reached and any attached
            // secondary frame keeps its constructor defaults.
            string type = "";
            // The type text is shown as stored and is also the string matched against the lookup
            // descriptions below.
            SecondaryWoundType.Value = _order.SecondaryWoundType;
            SecondaryType1Q1.IsVisible = false;
            SecondaryType1Q2.IsVisible = false;
            SecondaryType1Q3.IsVisible = false;
            SecondaryType1Q4.IsVisible = false;
            SecondaryType3Q5.IsVisible = false;
            SecondaryType4Q6.IsVisible = false;
            SecondaryType4Q7.IsVisible = false;
            SecondaryType5Q8.IsVisible = false;
            SecondaryType6Q9.IsVisible = false;
            SecondaryType6Q10.IsVisible = false;
            SecondaryType6Q11.IsVisible = false;

            // Same lookup filter and ordering as the primary wound. An unmatched description
            // leaves every secondary question hidden.
            var woundTypeLookupItems = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "WOUND_TYPE_THERAPY").OrderBy(x => x.LookupSort).ToList();

            // Exact ordinal match, as for the primary wound. A secondary type that is not in the
            // lookup leaves the type row as the only visible row in that frame section.
            if (woundTypeLookupItems.Where(X => X.LookupDescription == _order.SecondaryWoundType).Any())
            {
                // A null LookupValue on the matched entry makes the first Equals test below throw.
                type = woundTypeLookupItems.Where(X => X.LookupDescription == _order.SecondaryWoundType)
                .FirstOrDefault().LookupValue;
            }
        

            // Same codes and branch layout as the primary method. Each branch reads the
            // SecondaryWound-prefixed counterpart of the field that the primary branch reads.
            if (type.Equals("17"))
            {
                SecondaryType1Q1.IsVisible = true;
                SecondaryType1Q2.IsVisible = true;
                SecondaryType1Q3.IsVisible = true;
                SecondaryType1Q4.IsVisible = true;
                SecondaryType3Q5.IsVisible = false;
                SecondaryType4Q6.IsVisible = false;
                SecondaryType4Q7.IsVisible = false;
                SecondaryType5Q8.IsVisible = false;
                SecondaryType6Q9.IsVisible = false;
                SecondaryType6Q10.IsVisible = false;
                SecondaryType6Q11.IsVisible = false;
                // Example: SecondaryWoundStageTurnedorPositioned "2" parses to 2 and shows "No",
                // while "1" shows "Yes".
                SecondaryType1Q1.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.SecondaryWoundStageTurnedorPositioned == null ? "-1" : _order.SecondaryWoundStageTurnedorPositioned));
                SecondaryType1Q2.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.SecondaryWoundStageUlcerLocation == null ? "-1" : _order.SecondaryWoundStageUlcerLocation));
                SecondaryType1Q3.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.SecondaryWoundStageMoistureManagement == null ? "-1" : _order.SecondaryWoundStageMoistureManagement));
                SecondaryType1Q4.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.SecondaryWoundStageGreaterThanThirtyDays == null ? "-1" : _order.SecondaryWoundStageGreaterThanThirtyDays));
            }
            else if (type.Equals("18"))
            {
                // Duplicate of the code "17" block, as in the primary method, so the two must
                // change together.
                SecondaryType1Q1.IsVisible = true;
                SecondaryType1Q2.IsVisible = true;
                SecondaryType1Q3.IsVisible = true;
                SecondaryType1Q4.IsVisible = true;
                SecondaryType3Q5.IsVisible = false;
                SecondaryType4Q6.IsVisible = false;
                SecondaryType4Q7.IsVisible = false;
                SecondaryType5Q8.IsVisible = false;
                SecondaryType6Q9.IsVisible = false;
                SecondaryType6Q10.IsVisible = false;
                SecondaryType6Q11.IsVisible = false;
                SecondaryType1Q1.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.SecondaryWoundStageTurnedorPositioned == null ? "-1" : _order.SecondaryWoundStageTurnedorPositioned));
                SecondaryType1Q2.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.SecondaryWoundStageUlcerLocation == null ? "-1" : _order.SecondaryWoundStageUlcerLocation));
                SecondaryType1Q3.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.SecondaryWoundStageMoistureManagement == null ? "-1" : _order.SecondaryWoundStageMoistureManagement));
                SecondaryType1Q4.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.SecondaryWoundStageGreaterThanThirtyDays == null ? "-1" : _order.SecondaryWoundStageGreaterThanThirtyDays));
            }
            else if (type.Equals("7"))
            {
                SecondaryType1Q1.IsVisible = false;
                SecondaryType1Q2.IsVisible = false;
                SecondaryType1Q3.IsVisible = false;
                SecondaryType1Q4.IsVisible = false;
                SecondaryType3Q5.IsVisible = true;
                SecondaryType4Q6.IsVisible = false;
                SecondaryType4Q7.IsVisible = false;
                SecondaryType5Q8.IsVisible = false;
                SecondaryType6Q9.IsVisible = false;
                SecondaryType6Q10.IsVisible = false;
                SecondaryType6Q11.IsVisible = false;
                // Code "7" reads SecondaryWoundDiabeticUlcer into SecondaryType3Q5, and code "14"
                // below shares that row.
                SecondaryType3Q5.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.SecondaryWoundDiabeticUlcer == null ? "-1" : _order.SecondaryWoundDiabeticUlcer));
            }
            else if (type.Equals("14"))
            {
                SecondaryType1Q1.IsVisible = false;
                SecondaryType1Q2.IsVisible = false;
                SecondaryType1Q3.IsVisible = false;
                SecondaryType1Q4.IsVisible = false;
                SecondaryType3Q5.IsVisible = true;
                SecondaryType4Q6.IsVisible = false;
                SecondaryType4Q7.IsVisible = false;
                SecondaryType5Q8.IsVisible = false;
                SecondaryType6Q9.IsVisible = false;
                SecondaryType6Q10.IsVisible = false;
                SecondaryType6Q11.IsVisible = false;
                SecondaryType3Q5.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.SecondaryWoundNeuropathicUlcerPressureReduction == null ? "-1" : _order.SecondaryWoundNeuropathicUlcerPressureReduction));
            }
            else if (type.Equals("23"))
            {
                SecondaryType1Q1.IsVisible = false;
                SecondaryType1Q2.IsVisible = false;
                SecondaryType1Q3.IsVisible = false;
                SecondaryType1Q4.IsVisible = false;
                SecondaryType3Q5.IsVisible = false;
                SecondaryType4Q6.IsVisible = true;
                SecondaryType4Q7.IsVisible = true;
                SecondaryType5Q8.IsVisible = false;
                SecondaryType6Q9.IsVisible = false;
                SecondaryType6Q10.IsVisible = false;
                SecondaryType6Q11.IsVisible = false;
                // Code "23" fills two rows from the secondary venous fields, using the same
                // null-to-"-1" rule.
                SecondaryType4Q6.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.SecondaryWoundVenousStatisUlcerBandagesApplied == null ? "-1" : _order.SecondaryWoundVenousStatisUlcerBandagesApplied));
                SecondaryType4Q7.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.SecondaryWoundVenousStatisElevationEncouraged == null ? "-1" : _order.SecondaryWoundVenousStatisElevationEncouraged));
            }
            else if (type.Equals("3"))
            {
                SecondaryType1Q1.IsVisible = false;
                SecondaryType1Q2.IsVisible = false;
                SecondaryType1Q3.IsVisible = false;
                SecondaryType1Q4.IsVisible = false;
                SecondaryType3Q5.IsVisible = false;
                SecondaryType4Q6.IsVisible = false;
                SecondaryType4Q7.IsVisible = false;
                SecondaryType5Q8.IsVisible = true;
                SecondaryType6Q9.IsVisible = false;
                SecondaryType6Q10.IsVisible = false;
                SecondaryType6Q11.IsVisible = false;
                // Code "3" shows only SecondaryType5Q8.
                SecondaryType5Q8.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.SecondaryWoundArterialUlcerPressureRelieved == null ? "-1" : _order.SecondaryWoundArterialUlcerPressureRelieved));
            }
            else if (type.Equals("19"))
            {
                SecondaryType1Q1.IsVisible = false;
                SecondaryType1Q2.IsVisible = false;
                SecondaryType1Q3.IsVisible = false;
                SecondaryType1Q4.IsVisible = false;
                SecondaryType3Q5.IsVisible = false;
                SecondaryType4Q6.IsVisible = false;
                SecondaryType4Q7.IsVisible = false;
                SecondaryType5Q8.IsVisible = false;
                SecondaryType6Q9.IsVisible = true;
                SecondaryType6Q10.IsVisible = true;
                SecondaryType6Q11.IsVisible = true;
                SecondaryType6Q9.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.SecondaryWoundSurgicallyCreated == null ? "-1" : _order.SecondaryWoundSurgicallyCreated));
                // The secondary procedure text is shown as stored.
                SecondaryType6Q10.Value = _order.SecondaryWoundSurgicalProcedure;
                // A null secondary procedure date shows as DateTime.MinValue, the same as for the
                // primary wound.
                SecondaryType6Q11.Value = Convert.ToDateTime(_order.SecondaryWoundSurgicalProcedureDate).ToString(Internationalization.Translate("DisplayDateFormat"));
            }

            // The section is hidden only when both age and location are empty. A written location
            // on its own stays hidden with the header, as for the primary wound.
            if (String.IsNullOrEmpty(_order.SecondaryWoundAge)
                && String.IsNullOrEmpty(_order.SecondaryWoundLocation))
            {
                SecondaryWoundAgeLocationHeader.IsVisible = false;
                SecondaryWoundAge.IsVisible = false;
                SecondaryWoundLocation.IsVisible = false;
                SecondaryWoundLocationasWritten.IsVisible = false;
            }
            else
            {
                if (!String.IsNullOrEmpty(_order.SecondaryWoundAge))
                {
                    // Example: a secondary age "2" becomes "2" followed by a space and the
                    // translated units word.
                    SecondaryWoundAge.Value = _order.SecondaryWoundAge + " " + Internationalization.Translate(CreateOrderTherapyHeaderWoundAgeUnits);
                }
                else
                {
                    SecondaryWoundAge.IsVisible = false;
                }

                if (!String.IsNullOrEmpty(_order.SecondaryWoundLocation))
                {
                    // Location and written location are each shown as stored when present.
                    SecondaryWoundLocation.Value = _order.SecondaryWoundLocation;
                }
                else
                {
                    SecondaryWoundLocation.IsVisible = false;
                }

                if (!String.IsNullOrEmpty(_order.SecondaryWoundLocationWritten))
                {
                    SecondaryWoundLocationasWritten.Value = _order.SecondaryWoundLocationWritten;
                }
                else
                {
                    SecondaryWoundLocationasWritten.IsVisible = false;
                }

            }

            // The secondary eschar code gets no null fallback. A null or empty value throws here
            // and leaves the rest of the secondary block unfilled.
            IsSecondaryEscharPresent.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.SecondaryWoundEschar));

            // Throws if the secondary attempt code is null. Codes other than "1", "0" and "-1"
            // hide the debridement group.
            if (_order.SecondaryWoundDebridementAttempt.Equals("1"))
            {
                // Only reached for "1", so this row reads "Yes".
                SecondaryDebridement.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.SecondaryWoundDebridementAttempt));
                SecondaryDebridementDate.Value = Convert.ToDateTime(_order.SecondaryWoundDebridementDate).ToString(Internationalization.Translate("DisplayDateFormat"));
                SecondaryDebridementType.Value = _order.SecondaryWoundDebridementType;
            }
            else if (_order.SecondaryWoundDebridementAttempt.Equals("-1") || _order.SecondaryWoundDebridementAttempt.Equals("0"))
            {
                // Example: "0" shows "No". A code "2" falls to the else branch and hides the
                // group.
                SecondaryDebridement.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.SecondaryWoundDebridementAttempt));
                SecondaryDebridementDate.IsVisible = false;
                SecondaryDebridementType.IsVisible = false;
            }
            else
            {
                SecondaryDebridementHeader.IsVisible = false;
                SecondaryDebridement.IsVisible = false;
                SecondaryDebridementDate.IsVisible = false;
                SecondaryDebridementType.IsVisible = false;
            }

            // Filled even when the debridement header and rows above were hidden, so this row can
            // appear under a hidden header.
            SecondaryAreSerialDebidements.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.SecondaryWoundDebridementRequired));

            // The same empty-dimensions literal as for the primary wound hides the secondary
            // measurement rows.
            if (_order.SecondaryFormattedWoundDimensions.Equals(" x  x "))
            {
                // Equals is called directly on the secondary dimensions text, so a null value
                // throws at the test above.
                SecondaryMeasurementsHeader.IsVisible = false;
                SecondaryMeasurementDate.IsVisible = false;
                SecondaryMeasurements.IsVisible = false;
                SecondaryVolume.IsVisible = false;
            }
            else
            {

                // The secondary date is parsed only when secondary dimensions exist.
                SecondaryMeasurementDate.Value = Convert.ToDateTime(_order.SecondaryWoundMeasurementDate).ToString(Internationalization.Translate("DisplayDateFormat"));
                // Example: "3 x 2 x 1" is shown followed by a space and the translated centimeter
                // word.
                SecondaryMeasurements.Value = _order.SecondaryFormattedWoundDimensions + " " + Internationalization.Translate("centimeter");
                // The volume text is the stored value, a space, the translated centimeter word and
                // cubic with no space before it.
                SecondaryVolume.Value = _order.SecondaryVolume + " " + Internationalization.Translate("centimeter") + cubic;
            }

            // Bright red and dull tissue values are formatted as stored, with no fallback.
            SecondaryRedTissue.Value = String.Format(Internationalization.Translate(SolreVexWoundAssessmentOverviewRedTissueFormat), _order.SecondaryWoundBrightRedTissue);
            SecondaryDullTissue.Value = String.Format(Internationalization.Translate(SolreVexWoundAssessmentOverviewDullTissueFormat), _order.SecondaryWoundDullTissue);
            // Only the dull red value has a "0" fallback. A null in any of the other tissue values
            // formats as empty text.
            SecondaryDullRedTissue.Value = String.Format(Internationalization.Translate(SolreVexWoundAssessmentOverviewDullRedTissueFormat), _order.SecondaryWoundRedTissue == null ? "0" : _order.SecondaryWoundRedTissue);
            SecondaryWhiteTissue.Value = String.Format(Internationalization.Translate(SolreVexWoundAssessmentOverviewWhiteTissueFormat), _order.SecondaryWoundWhiteTissue);
            SecondaryYellowTissue.Value = String.Format(Internationalization.Translate(SolreVexWoundAssessmentOverviewYellowSloughFormat), _order.SecondaryWoundYellowSlough);
            SecondaryEscharTissue.Value = String.Format(Internationalization.Translate(SolreVexWoundAssessmentOverviewEscharFormat), _order.SecondaryWoundBlackEschar);

            // Same rules as the primary tunneling row: the code must be a number string, and only
            // "1" fills the location rows.
            SecondaryTunneling.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.SecondaryWoundTunnelingPresent));

            if (_order.SecondaryWoundTunnelingPresent.Equals("1"))
            {
                SecondaryTunneling1.Value = _order.SecondaryWoundTunneling1;

                if (SecondaryTunneling2.Value != null && _order.SecondaryWoundTunnelingLocation2Area != "0")
                {
                    SecondaryTunneling2.Value = null;
                }
                else
                {
                    SecondaryTunneling2.Value = _order.SecondaryWoundTunneling2;
                }
            }
            else
            {
                // A non-Yes answer clears both secondary location rows but leaves them visible.
                SecondaryTunneling1.Value = null;
                SecondaryTunneling2.Value = null;
            }

            SecondaryUndermining.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.SecondaryWoundUnderminingPresent));

            // The Parse above has already rejected null, so this Equals call cannot throw.
            if (_order.SecondaryWoundUnderminingPresent.Equals("1"))
            {
                SecondaryUndermining1.Value = _order.SecondaryWoundUndermining1;

                if (SecondaryUndermining2.Value != null && _order.SecondaryWoundUnderminingLocation2Area != "0")
                {
                    SecondaryUndermining2.Value = null;
                }
                else
                {
                    SecondaryUndermining2.Value = _order.SecondaryWoundUndermining2;
                }
            }
            else
            {
                SecondaryUndermining1.Value = null;
                SecondaryUndermining2.Value = null;
            }

            // Visibility follows the secondary exudate amount, while the row shows the separate
            // display field.
            if (String.IsNullOrEmpty(_order.SecondaryWoundExudateAmount))
            {
                SecondaryExudateHeader.IsVisible = false;
                SecondaryExudate.IsVisible = false;
            }
            else
            {
                SecondaryExudate.Value = _order.SecondaryWoundExudateDisplay;
            }

            // The last two secondary answers have no null fallback either. A failure here still
            // leaves every earlier secondary row filled.
            IsSecondaryFullThickness.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.SecondaryWoundThickness));

            IsSecondaryBoneExposed.Value = getYesOrNoTextFromIndex(Int32.Parse(_order.SecondaryWoundMuscleExposed));

        }

        /// <summary>
        /// The theme is reapplied each time the page appears, because the shared navigation page
        /// may have been recoloured by another page. This is skipped after a session timeout.
        /// </summary>
        protected override void OnAppearing()
        {
            // The base runs first, and the theme is then applied to the navigation page that hosts
            // the detail content.
            base.OnAppearing();

            // After a session timeout the theme call is skipped and only the base behaviour runs.
            if (!AppSettings.TimedOut)
            {
                // Detail is cast to NavigationPage. If it holds another kind of page, the cast
                // throws InvalidCastException.
                SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);
            }
        }

        protected override void OnDisappearing()
        {
            // Only the base behaviour runs; the page releases nothing of its own when it
            // disappears.
            base.OnDisappearing();
        }

        public override void UnRegisterEvents()
        {
            // Both event overrides only call the base, so this page registers and unregisters no
            // handlers of its own.
            base.UnRegisterEvents();
        }

        public override void RegisterEvents()
        {
            base.RegisterEvents();
        }
    }
}
