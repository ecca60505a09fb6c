/*
 * Builds one wound-assessment section of a therapy order form as Xamarin.Forms controls, then
 * reads the answers back out. The constructor creates and configures every field, ties follow-up
 * fields to their lead answers through one-way IsVisible bindings, and ends by loading picker
 * options through Populate. A host page calls SetWoundPagePhoneLayout to register the entry fields
 * in its EntriesList and get the arranged layout, and calls RegisterEvents and UnRegisterEvents to
 * attach its accessory handler and this class's change handlers. While the user edits,
 * WoundBedChanged keeps a running tissue total and WoundMeasureChanged derives a volume. Validate
 * checks the fields and scrolls the parent to the first error, and createWoundRequest or
 * createSecondaryWoundRequest flatten the answers into key-value pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using beldeLin.Controls;
using static beldeLin.Controls.Validators;
using beldeLin.Controls.Views;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Languages;
using beldeLin.Styles;
using static beldeLin.Controls.Helpers.LookupUtils;
using System.Threading.Tasks;
using beldeLin.Controls.Helpers;

namespace belroRel
{
    /// <summary>
    /// Derives from StackLayout, but nothing here adds children to this instance; the content a
    /// page shows is the separate StackLayout that SetWoundPagePhoneLayout builds and returns. The
    /// controls are fields so that layout, validation, event wiring and request building all work
    /// on the same instances.
    /// </summary>
    public class CreateOrderTherapyWoundPage : StackLayout
    {
        //static variables
        const string CreateOrderTherapyWoundAgeLocationHeader = "CreateOrderTherapyWoundAgeLocationHeader";
        /// <summary>
        /// These constants are resource keys, not display text. Most are passed through
        /// Internationalization.Translate when a control is built, while the SolreVex
        /// bed-appearance keys, the tunneling and undermining caption keys and the wound-type
        /// picker captions are handed to the controls unchanged. Renaming a constant is harmless,
        /// but changing its string value changes which text is looked up.
        /// </summary>
        const string CreateOrderTherapyHeaderWoundAgeCaption = "CreateOrderTherapyHeaderWoundAgeCaption";
        const string CreateOrderTherapyHeaderWoundAgeValue = "CreateOrderTherapyHeaderWoundAgeValue";
        const string CreateOrderTherapyWoundLocation = "CreateOrderTherapyWoundLocation";
        const string CreateOrderTherapyHeaderWoundAgeUnits = "CreateOrderTherapyHeaderWoundAgeUnits";
        const string CreateOrderTherapyWoundLocationasWritten = "CreateOrderTherapyWoundLocationasWritten";
        const string CreateOrderTherapyEscharHeader = "CreateOrderTherapyEscharHeader";
        const string CreateOrderTherapyIsEscharPresent = "CreateOrderTherapyIsEscharPresent";
        const string CreateOrderTherapyDebridementHeader = "CreateOrderTherapyDebridementHeader";
        const string CreateOrderTherapyDebridement = "CreateOrderTherapyDebridement";
        const string CreateOrderTherapyDebridementDate = "CreateOrderTherapyDebridementDate";
        const string CreateOrderTherapyDebridementType = "CreateOrderTherapyDebridementType";
        const string CreateOrderTherapyDescribeOther = "CreateOrderTherapyDescribeOther";
        const string CreateOrderTherapyAreSerialDebidements = "CreateOrderTherapyAreSerialDebidements";
        const string CreateOrderTherapyWoundDimensionsHeader = "CreateOrderTherapyWoundDimensionsHeader";
        const string CreateOrderTherapyWoundMeasurementDate = "CreateOrderTherapyWoundMeasurementDate";
        const string CreateOrderTherapyWoundLengthCaption = "CreateOrderTherapyWoundLengthCaption";
        /// <summary>
        /// CreateOrderTherapyWoundLength, CreateOrderTherapyWoundWidth and
        /// CreateOrderTherapyWoundDepth all hold the same key, so the three dimension entries get
        /// the same translated first argument and differ only by their caption keys.
        /// </summary>
        const string CreateOrderTherapyWoundLength = "CreateOrderTherapyThreeDots";
        const string CreateOrderTherapyWoundWidthCaption = "CreateOrderTherapyWoundWidthCaption";
        const string CreateOrderTherapyWoundWidth = "CreateOrderTherapyThreeDots";
        const string CreateOrderTherapyWoundDepthCaption = "CreateOrderTherapyWoundDepthCaption";
        const string CreateOrderTherapyWoundDepth = "CreateOrderTherapyThreeDots";
        const string SolreVexCreateAssessmentWoundVolumeCaption = "SolreVexCreateAssessmentWoundVolumeCaption";
        const string SolreVexCreateAssessmentAppearanceHeader = "SolreVexCreateAssessmentAppearanceHeader";
        const string SolreVexCreateAssessmentRedTissueCaption = "SolreVexCreateAssessmentRedTissueCaption";
        const string SolreVexCreateAssessmentRedTissue = "SolreVexCreateAssessmentRedTissue";
        const string SolreVexCreateAssessmentDullTissueCaption = "SolreVexCreateAssessmentDullTissueCaption";
        const string SolreVexCreateAssessmentDullTissue = "SolreVexCreateAssessmentDullTissue";
        const string SolreVexCreateAssessmentWhiteTissueCaption = "SolreVexCreateAssessmentWhiteTissueCaption";
        const string SolreVexCreateAssessmentWhiteTissue = "SolreVexCreateAssessmentWhiteTissue";
        const string SolreVexCreateAssessmentYellowSloughCaption = "SolreVexCreateAssessmentYellowSloughCaption";
        const string SolreVexCreateAssessmentYellowSlough = "SolreVexCreateAssessmentYellowSlough";
        const string SolreVexCreateAssessmentDullRedTissue = "SolreVexCreateAssessmentDullRedTissue";
        const string SolreVexCreateAssessmentDullRedTissueCaption = "SolreVexCreateAssessmentDullRedTissueCaption";
        const string SolreVexCreateAssessmentEscharCaption = "SolreVexCreateAssessmentEscharCaption";
        const string SolreVexCreateAssessmentEschar = "SolreVexCreateAssessmentEschar";
        const string SolreVexCreateAssessmentBedAppearanceTotalCaption = "SolreVexCreateAssessmentBedAppearanceTotalCaption";
        const string CreateOrderTherapyAllThatApplyHeader = "SolreVexCreateAssessmentAllThatApplyHeader";
        const string CreateOrderTherapyTunnelingHeader = "SolreVexCreateAssessmentTunnelingHeader";
        const string CreateOrderTherapyTunneling = "SolreVexCreateAssessmentTunneling";
        const string CreateOrderTherapyTunneling1 = "SolreVexCreateAssessmentTunneling1";
        const string CreateOrderTherapyTunneling2 = "SolreVexCreateAssessmentTunneling2";
        const string CreateOrderTherapyTunneling1Length = "SolreVexCreateAssessmentTunneling1Length";
        /// <summary>
        /// The depth caption keys for locations 1 and 2 are shared with the undermining depth
        /// captions below, so editing the text behind Location1DepthCaption or
        /// Location2DepthCaption changes both the tunneling and the undermining captions.
        /// </summary>
        const string CreateOrderTherapyTunneling1LengthCaption = "Location1DepthCaption";
        const string CreateOrderTherapyTunneling1PositionCaption = "Location1PositionCaption";
        const string CreateOrderTherapyTunneling1Position = "SolreVexCreateAssessmentTunneling1Position";
        const string CreateOrderTherapyTunneling2Length = "SolreVexCreateAssessmentTunneling2Length";
        const string CreateOrderTherapyTunneling2LengthCaption = "Location2DepthCaption";
        const string CreateOrderTherapyTunneling2PositionCaption = "Location2PositionCaption";
        const string CreateOrderTherapyTunneling2Position = "SolreVexCreateAssessmentTunneling2Position";
        const string CreateOrderTherapyUnderminingHeader = "SolreVexCreateAssessmentUnderminingHeader";
        const string CreateOrderTherapyUndermining = "SolreVexCreateAssessmentUndermining";
        const string CreateOrderTherapyUndermining1Pos = "SolreVexCreateAssessmentUndermining1Pos";
        const string CreateOrderTherapyUndermining2Pos = "SolreVexCreateAssessmentUndermining2Pos";
        /// <summary>
        /// CreateOrderTherapyUndermining1 and CreateOrderTherapyUndermining1Position hold the same
        /// key, as do their location-2 counterparts; the range sliders are built with the
        /// ...Position constants as their caption.
        /// </summary>
        const string CreateOrderTherapyUndermining1 = "Location1AreaCaption";
        const string CreateOrderTherapyUndermining2 = "Location2AreaCaption";
        const string CreateOrderTherapyUndermining1Length = "SolreVexCreateAssessmentUndermining1Length";
        const string CreateOrderTherapyUndermining1LengthCaption = "Location1DepthCaption";
        const string CreateOrderTherapyUndermining1Position = "Location1AreaCaption";
        /// <summary>
        /// The ...PositionFormat keys are translated and passed to RangeSliderWithUnits as its
        /// format text, next to the ...Position caption key, which is passed as it stands.
        /// </summary>
        const string CreateOrderTherapyUndermining1PositionFormat = "SolreVexCreateAssessmentUndermining1PositionFormat";
        const string CreateOrderTherapyUndermining2Length = "SolreVexCreateAssessmentUndermining2Length";
        const string CreateOrderTherapyUndermining2LengthCaption = "Location2DepthCaption";
        const string CreateOrderTherapyUndermining2Position = "Location2AreaCaption";
        const string CreateOrderTherapyUndermining2PositionFormat = "SolreVexCreateAssessmentUndermining2PositionFormat";
        const string CreateOrderTherapyExudateHeader = "CreateOrderTherapyExudateHeader";
        const string CreateOrderTherapyExudateAmount = "SolreVexCreateAssessmentExudateAmount";
        const string CreateOrderTherapyExudateAppearance = "SolreVexCreateAssessmentExudateAppearance";
        const string CreateOrderTherapyWoundDescriptionHeader = "CreateOrderTherapyWoundDescriptionHeader";
        const string CreateOrderTherapyIsFullThickness = "CreateOrderTherapyIsFullThickness";
        const string CreateOrderTherapyIsBoneExposed = "CreateOrderTherapyIsBoneExposed";
        const string CreateOrderTherapyPrimaryWoundHeader = "CreateOrderTherapyPrimaryWoundHeader";
        const string CreateOrderTherapyPrimaryWoundType = "CreateOrderTherapyPrimaryWoundType";
        const string CreateOrderTherapyType1Q1 = "CreateOrderTherapyType1Q1";
        const string CreateOrderTherapyType1Q2 = "CreateOrderTherapyType1Q2";
        const string CreateOrderTherapyType1Q3 = "CreateOrderTherapyType1Q3";
        const string CreateOrderTherapyType1Q4 = "CreateOrderTherapyType1Q4";
        const string CreateOrderTherapyType3Q5 = "CreateOrderTherapyType3Q5";
        const string CreateOrderTherapyType4Q6 = "CreateOrderTherapyType4Q6";
        const string CreateOrderTherapyType4Q7 = "CreateOrderTherapyType4Q7";
        const string CreateOrderTherapyType5Q8 = "CreateOrderTherapyType5Q8";
        const string CreateOrderTherapyType6Q9 = "CreateOrderTherapyType6Q9";
        const string CreateOrderTherapyType6Q10 = "CreateOrderTherapyType6Q10";
        const string CreateOrderTherapyType6Q11 = "CreateOrderTherapyType6Q11";
        const string CreateOrderTherapyDescribeOtherWoundType = "CreateOrderTherapyDescribeOtherWoundType";
        const string CreateOrderTherapySecondaryWoundHeader = "CreateOrderTherapySecondaryWoundHeader";
        const string CreateOrderTherapySecondaryWoundType = "CreateOrderTherapySecondaryWoundType";

        //common fields
        Header WoundAgeLocationHeader;
        /// <summary>
        /// Wound age entry, numeric, with at most two characters and a range of 0 to 99. It is the
        /// one field here that gets ValidatorType.Required at construction, and Validate calls its
        /// Validate(true).
        /// </summary>
        TextEntryFieldWithUnits WoundAge;
        TextPickerField WoundLocation;
        TextEntryField WoundLocationasWritten;

        //Eschar
        Header EscharHeader;
        RightTextPickerField IsEscharPresent;

        //Debridement
        Header DebridementHeader;
        RightTextPickerField Debrided;
        /// <summary>
        /// Public, unlike most fields. Its IsVisible is bound to Debrided's Value, and onAppearing
        /// sets inTriggerInit on it when running on Android.
        /// </summary>
        public AdvancedDatePickerField DebridementDate;
        TextPickerField DebridementType;
        TextEntryField DescribeOther;
        RightTextPickerField AreSerialDebidements;

        //Wound Diimentions
        Header WoundDimensionsHeader;
        /// <summary>
        /// Null until SetWoundPagePhoneLayout runs. That method creates it around the measurement
        /// date and the three dimension entries and places it under WoundDimensionsHeader.
        /// </summary>
        ContentFrame WoundDimensionsFrame;
        public AdvancedDatePickerField MeasurementDate;
        TextEntryFieldWithUnits WoundLength;
        TextEntryFieldWithUnits WoundWidth;
        TextEntryFieldWithUnits WoundDepth;
        /// <summary>
        /// Derived rather than typed: it is disabled and hidden at construction, then filled and
        /// shown by WoundMeasureChanged once length × width × depth is positive. Validate still
        /// includes it in the scroll-to-error walk.
        /// </summary>
        TextEntryFieldWithUnits WoundVolume;

        //Bed Appearance
        Header BedAppearanceHeader;
        /// <summary>
        /// Six tissue sliders. WoundBedChanged adds their values into BedAppearanceTotal on every
        /// change, and Validate requires the same sum to be exactly 100 unless it is 0.
        /// </summary>
        SliderWithUnits BeefyWound;
        SliderWithUnits DullWound;
        SliderWithUnits WhiteWound;
        SliderWithUnits YellowWound;
        SliderWithUnits DullRedTissue;
        /// <summary>
        /// Public, and the only tissue slider that SpecialEscharValidation can flag.
        /// WoundBedChanged clears that flag when this slider itself raises the change event.
        /// </summary>
        public SliderWithUnits EscharWound;
        /// <summary>
        /// Read-only running total of the six tissue sliders. WoundBedChanged writes it and
        /// Validate checks it, and its text starts as "0".
        /// </summary>
        TextEntryFieldWithUnits BedAppearanceTotal;

        //Exudate
        Header ExudateHeader;
        TextPickerField ExudateAmount;
        TextPickerField ExudateAppearance;

        //Wound Description
        Header WoundDescriptionHeader;
        RightTextPickerField IsFullThickness;
        RightTextPickerField IsBoneExposed;

        //Undermining

        Header UnderminigHeader;
        /// <summary>
        /// Lead answer for undermining. The two undermining depth entries and the two position
        /// sliders bind IsVisible to its Value, and Validate applies the location rules only when
        /// Value equals "Yes".
        /// </summary>
        RightTextPickerField Undermining;
        TextEntryFieldWithUnits Undermining1Depth;
        TextEntryFieldWithUnits Undermining2Depth;
        /// <summary>
        /// Range sliders on a 0 to 12 scale. Validate treats a LowerValue of -1 as no position
        /// chosen, and the request builders read the position text from _myfield.field or myfield
        /// depending on IsUpdated.
        /// </summary>
        RangeSliderWithUnits Undermining1Position;
        RangeSliderWithUnits Undermining2Position;

        //Tunneling
        Header TunnelingHeader;
        /// <summary>
        /// Lead answer for tunneling, following the same pattern as Undermining: it gates the four
        /// tunneling controls and the tunneling rules in Validate.
        /// </summary>
        RightTextPickerField Tunneling;
        TextEntryFieldWithUnits Tunneling1Depth;
        TextEntryFieldWithUnits Tunneling2Depth;
        /// <summary>
        /// Single-value sliders from 1 to 12 in steps of 1. Validate and the request builders treat
        /// a Value of 0 as no position chosen.
        /// </summary>
        SliderWithUnits Tunneling1Position;
        SliderWithUnits Tunneling2Position;

        //AllThatApply
        Header PrimaryWoundHeader;

        //Primary Wound Type
        TextPickerField PrimaryWoundTypePicker;

        //Primary Wound Type 1 Questions
        RightTextPickerField Type1Q1;
        /// <summary>
        /// Type1Q1 to Type1Q4 share one visibility rule: each is bound to PrimaryWoundTypePicker's
        /// Value through a WithInLookupTypeConverter given the ids "17" and "18". Their answers go
        /// out as the four Stage... keys.
        /// </summary>
        RightTextPickerField Type1Q2;
        RightTextPickerField Type1Q3;
        RightTextPickerField Type1Q4;

        //Primary Wound Type 3 Questions
        RightTextPickerField Type3Q5;

        //Primary Wound Type 4 Questions
        RightTextPickerField Type4Q6;
        /// <summary>
        /// Type4Q6 and Type4Q7 are both bound to the wound type id "23", and their answers go out
        /// as the VenousStatis... keys in both requests.
        /// </summary>
        RightTextPickerField Type4Q7;

        //Primary Wound Type 5 Questions
        RightTextPickerField Type5Q8;

        //Primary Wound Type 6 Questions
        RightTextPickerField Type6Q9;
        /// <summary>
        /// Type6Q9, Type6Q10 and Type6Q11 all follow wound type id "19". Type6Q10 is free text with
        /// inputLimit 45 and is checked with ValidateLimit(5) in Validate.
        /// </summary>
        TextEntryField Type6Q10;
        /// <summary>
        /// A date field with the same tomorrow sentinel as the other dates. The requests send an
        /// empty SurgicalProcedureDate while Value still equals UnselectedDateValue.
        /// </summary>
        AdvancedDatePickerField Type6Q11;


        /// <summary>
        /// Creates every control in dependency order, because a follow-up field's BindingContext
        /// must point at a lead field that already exists. ThemeColor goes to each keyboard
        /// accessory and slider. isSecondary changes only the wound-type header text and picker
        /// caption, not the field names or behaviour.
        /// </summary>
        public CreateOrderTherapyWoundPage(Color ThemeColor, bool isSecondary = false)
        {
            WoundAgeLocationHeader = new Header(Internationalization.Translate(CreateOrderTherapyWoundAgeLocationHeader), true, LabelTypeStyle.HeaderLight);
            // Age entry with inputLimit 2, NumericFormat "##" and a range of 0 to 99. The end
            // alignment and numeric keyboard match the other numeric entries in this section.
            WoundAge = new TextEntryFieldWithUnits("...", Internationalization.Translate(CreateOrderTherapyHeaderWoundAgeCaption), Internationalization.Translate(CreateOrderTherapyHeaderWoundAgeUnits), EntryFieldTypeStyle.Number2, EntryFieldTypeStyle.Number2View, EntryFieldTypeViewStyle.PickerFieldControlView)
            {
                Keyboard = Keyboard.Numeric,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Done,
                inputLimit = 2,
                TextAlignment = iOnTextAlignment.End,
                NumericFormat = "##",
                MinNumericValue = 0,
                MaxNumericValue = 99,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            // Set after construction because the validator belongs to the inner WoundAge.field,
            // not to the wrapper control.
            WoundAge.field.Validator = ValidatorType.Required;
            // Wound location picker. Populate fills it from the WOUND_LOCATION_THERAPY lookups,
            // and the requests send its Description, not its Value.
            WoundLocation = new TextPickerField(Internationalization.Translate(CreateOrderTherapyWoundLocation), PickerFieldTypeStyle.Enable, PickerFieldTypeStyle.EnableView, PickerFieldTypeViewStyle.FieldView, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            // Free-text location. The requests send its Value exactly as typed, and Validate runs
            // its validator after the wound type questions.
            WoundLocationasWritten = new TextEntryField(Internationalization.Translate(CreateOrderTherapyWoundLocationasWritten), EntryFieldTypeStyle.Enable, EntryFieldTypeStyle.EnableView, EntryFieldTypeViewStyle.PickerFieldControlView, true, false, "", "", "")
            {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Done,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            EscharHeader = new Header(Internationalization.Translate(CreateOrderTherapyEscharHeader), true, LabelTypeStyle.HeaderLight);
            // Eschar presence question. Populate gives it the shared EscharType options, and the
            // requests send its getIndexValue() result rather than the option text.
            IsEscharPresent = new RightTextPickerField(Internationalization.Translate(CreateOrderTherapyIsEscharPresent), PickerFieldTypeStyle.Enable, PickerFieldTypeStyle.EnableView, PickerFieldTypeViewStyle.FieldView, true)
            {
                HiddenTopSeparator = false,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            DebridementHeader = new Header(Internationalization.Translate(CreateOrderTherapyDebridementHeader), true, LabelTypeStyle.HeaderLight);
            // Lead answer for debridement. DebridementDate and DebridementType bind IsVisible to
            // this field's Value, so changing it shows or hides them without any handler code in
            // this class.
            Debrided = new RightTextPickerField(Internationalization.Translate(CreateOrderTherapyDebridement), PickerFieldTypeStyle.Enable, PickerFieldTypeStyle.EnableView, PickerFieldTypeViewStyle.FieldView, true)
            {
                HiddenTopSeparator = false,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            // Debridement date limited to a ten-day window: the minimum is today minus 9 days and
            // the maximum is today. If today is day D, days D−9 through D can be picked.
            // UnselectedDateValue and the starting Value are both tomorrow, which lies outside the
            // window, so the request builders read Value == UnselectedDateValue as no date chosen
            // and send an empty string.
            DebridementDate = new AdvancedDatePickerField(Internationalization.Translate(CreateOrderTherapyDebridementDate),
                PickerFieldTypeStyle.Enable, PickerFieldTypeStyle.EnableView, PickerFieldTypeViewStyle.FieldView, DateTime.Now.Date.AddDays(-9), DateTime.Now.Date, "PickerDateFormat", true, false, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                UnselectedDateValue = DateTime.Now.Date.AddDays(1),
                Value = DateTime.Now.Date.AddDays(1),
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            // BindingContext is set explicitly to Debrided, so the binding below reads Debrided
            // rather than any inherited context. Xamarin.Forms keeps an explicitly set
            // BindingContext when the control is later added to a parent.
            DebridementDate.BindingContext = Debrided;
            // One-way binding: DebridementDate.IsVisible follows Debrided.Value through an
            // IsLookupTypeConverter built with "Yes", and nothing flows back to Debrided.
            DebridementDate.SetBinding(VisualElement.IsVisibleProperty, new Binding(RightTextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("Yes")));
            DebridementType = new TextPickerField(Internationalization.Translate(CreateOrderTherapyDebridementType), PickerFieldTypeStyle.Enable,
                PickerFieldTypeStyle.EnableView, PickerFieldTypeViewStyle.FieldView, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            // Same source as DebridementDate, so the date and the type appear and disappear
            // together with the Debrided answer.
            DebridementType.BindingContext = Debrided;
            // The binding uses only the property name string as its path, and that name is
            // resolved against Debrided at run time.
            DebridementType.SetBinding(VisualElement.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("Yes")));
            // Free-text description with inputLimit 45. Its visibility is driven by
            // DebridementType rather than by Debrided, which forms a two-step chain from the
            // Debrided answer to this field.
            DescribeOther = new TextEntryField(Internationalization.Translate(CreateOrderTherapyDescribeOther), EntryFieldTypeStyle.Enable, EntryFieldTypeStyle.EnableView,
                EntryFieldTypeViewStyle.PickerFieldControlView, true, false, "", "", "")
            {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Done,
                inputLimit = 45,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            DescribeOther.BindingContext = DebridementType;
            // The converter is built with the literal "Other[]Please describe (At least 3
            // characters)" and receives DebridementType's Value. This literal therefore has to
            // stay in step with the values the picker's options carry from the DEBRIDEMENT_TYPE
            // lookups.
            DescribeOther.SetBinding(VisualElement.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("Other[]Please describe (At least 3 characters)")));
            // Not bound to Debrided, so it stays on screen whatever the debridement answer is. Its
            // getIndexValue() result goes out as DebridementRequired, or
            // SecondaryWoundDebridementRequired in the secondary request.
            AreSerialDebidements = new RightTextPickerField(Internationalization.Translate(CreateOrderTherapyAreSerialDebidements),
                PickerFieldTypeStyle.Enable, PickerFieldTypeStyle.EnableView, PickerFieldTypeViewStyle.FieldView, true)
            {
                HiddenTopSeparator = false,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor,
            };

            WoundDimensionsHeader = new Header(Internationalization.Translate(CreateOrderTherapyWoundDimensionsHeader), true, LabelTypeStyle.HeaderLight);
            // Measurement date window of 90 days, from today minus 89 days up to today.
            // UnselectedDateValue is tomorrow, as for DebridementDate, and both Validate and the
            // request builders use that tomorrow value to tell an unchosen date from a real one.
            MeasurementDate = new AdvancedDatePickerField(Internationalization.Translate(CreateOrderTherapyWoundMeasurementDate),
                PickerFieldTypeStyle.Enable, PickerFieldTypeStyle.EnableView, PickerFieldTypeViewStyle.FieldView, DateTime.Now.Date.AddDays(-89), DateTime.Now.Date, "PickerDateFormat", true, false, true)
            {
                HiddenTopSeparator = true,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                UnselectedDateValue = DateTime.Now.Date.AddDays(1),
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            // Length in centimeters, from 0.1 to 99. "00.0" is a .NET custom format with two
            // forced integer digits and one decimal, so 5 formats as "05.0" and 12.34 as "12.3".
            // After RegisterEvents, its ValueChangedEvent feeds WoundMeasureChanged.
            WoundLength = new TextEntryFieldWithUnits(Internationalization.Translate(CreateOrderTherapyWoundLength), Internationalization.Translate(CreateOrderTherapyWoundLengthCaption), "centimeter",
                EntryFieldTypeStyle.Number2, EntryFieldTypeStyle.Number2View, EntryFieldTypeViewStyle.PickerFieldControlView)
            {
                Keyboard = Keyboard.Numeric,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Done,
                inputLimit = 2,
                TextAlignment = iOnTextAlignment.End,
                NumericFormat = "00.0",
                MinNumericValue = 0.1,
                MaxNumericValue = 99,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            // Width uses the same limits and format as length and is the second factor in the
            // volume product.
            WoundWidth = new TextEntryFieldWithUnits(Internationalization.Translate(CreateOrderTherapyWoundWidth), Internationalization.Translate(CreateOrderTherapyWoundWidthCaption), "centimeter",
                EntryFieldTypeStyle.Number2, EntryFieldTypeStyle.Number2View, EntryFieldTypeViewStyle.PickerFieldControlView)
            {
                Keyboard = Keyboard.Numeric,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Done,
                inputLimit = 2,
                TextAlignment = iOnTextAlignment.End,
                NumericFormat = "00.0",
                MinNumericValue = 0.1,
                MaxNumericValue = 99,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            // Depth closes the dimension group: withNext is false and the return key is Go instead
            // of Done. It has the same 0.1 to 99 range as length and width, so with all three at
            // 99 the volume is 99 × 99 × 99 = 970,299.
            WoundDepth = new TextEntryFieldWithUnits(Internationalization.Translate(CreateOrderTherapyWoundDepth), Internationalization.Translate(CreateOrderTherapyWoundDepthCaption), "centimeter",
                EntryFieldTypeStyle.Number2, EntryFieldTypeStyle.Number2View, EntryFieldTypeViewStyle.PickerFieldControlView)
            {
                Keyboard = Keyboard.Numeric,
                withPrev = true,
                withNext = false,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Go,
                inputLimit = 2,
                TextAlignment = iOnTextAlignment.End,
                NumericFormat = "00.0",
                MinNumericValue = 0.1,
                MaxNumericValue = 99,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            // Computed volume display in cubic centimeters, with no prev or next accessory flags
            // set. MaxNumericValue 99.9999999E6 equals 99,999,999.9. The unit label gets its text
            // replaced right after construction.
            WoundVolume = new TextEntryFieldWithUnits(SolreVexCreateAssessmentWoundVolumeCaption, SolreVexCreateAssessmentWoundVolumeCaption, "cubiccentimeter",
                  EntryFieldTypeStyle.Number2, EntryFieldTypeStyle.Number2, EntryFieldTypeViewStyle.PickerFieldControlView)
            {
                Keyboard = Keyboard.Numeric,
                withPlaceHolder = true,
                returnKey = ReturnKey.Done,
                inputLimit = 2,
                TextAlignment = iOnTextAlignment.End,
                NumericFormat = "########.#",
                MinNumericValue = 0.0,
                MaxNumericValue = 99.9999999E6,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            // Disabled so no volume can be typed, and hidden until WoundMeasureChanged sets
            // IsVisible from a positive product.
            WoundVolume.IsEnabled = false;
            WoundVolume.IsVisible = false;
            // Set special character cubed
            WoundVolume.fieldUnit.myLabel.Text = Internationalization.Translate("centimeter") + Convert.ToChar((int)179);

            // Unlike the other headers, this one takes the raw key together with dark-style and
            // view-style arguments.
            BedAppearanceHeader = new Header(SolreVexCreateAssessmentAppearanceHeader, true, LabelTypeStyle.HeaderLight, LabelTypeStyle.HeaderDark,
                   LabelTypeViewStyle.FieldControlView);
            // The six tissue sliders share the same settings: 1 to 100 percent, Increments 10,
            // format "###". WoundBedChanged adds all six, so the total can go well past 100; six
            // sliders at 100 would give 600.
            BeefyWound = new SliderWithUnits(SolreVexCreateAssessmentRedTissue, SolreVexCreateAssessmentRedTissueCaption, "percent", EntryFieldTypeStyle.Number2, EntryFieldTypeStyle.Number2View, EntryFieldTypeViewStyle.PickerFieldControlView)
            {
                ThemeColor = ThemeColor,
                MinValue = 1,
                MaxValue = 100,
                Increments = 10,
                NumericFormat = "###",
            };

            DullWound = new SliderWithUnits(SolreVexCreateAssessmentDullTissue, SolreVexCreateAssessmentDullTissueCaption, "percent", EntryFieldTypeStyle.Number2, EntryFieldTypeStyle.Number2View, EntryFieldTypeViewStyle.PickerFieldControlView)
            {
                ThemeColor = ThemeColor,
                MinValue = 1,
                MaxValue = 100,
                Increments = 10,
                NumericFormat = "###",
            };
            WhiteWound = new SliderWithUnits(SolreVexCreateAssessmentWhiteTissue, SolreVexCreateAssessmentWhiteTissueCaption, "percent", EntryFieldTypeStyle.Number2, EntryFieldTypeStyle.Number2View, EntryFieldTypeViewStyle.PickerFieldControlView)
            {
                ThemeColor = ThemeColor,
                MinValue = 1,
                MaxValue = 100,
                Increments = 10,
                NumericFormat = "###",
            };
            YellowWound = new SliderWithUnits(SolreVexCreateAssessmentYellowSlough, SolreVexCreateAssessmentYellowSloughCaption, "percent", EntryFieldTypeStyle.Number2, EntryFieldTypeStyle.Number2View, EntryFieldTypeViewStyle.PickerFieldControlView)
            {
                ThemeColor = ThemeColor,
                MinValue = 1,
                MaxValue = 100,
                Increments = 10,
                NumericFormat = "###",
            };
            EscharWound = new SliderWithUnits(SolreVexCreateAssessmentEschar, SolreVexCreateAssessmentEscharCaption, "percent", EntryFieldTypeStyle.Number2, EntryFieldTypeStyle.Number2View, EntryFieldTypeViewStyle.PickerFieldControlView)
            {
                ThemeColor = ThemeColor,
                MinValue = 1,
                MaxValue = 100,
                Increments = 10,
                NumericFormat = "###",
            };
            DullRedTissue = new SliderWithUnits(SolreVexCreateAssessmentDullRedTissue, SolreVexCreateAssessmentDullRedTissueCaption, "percent", EntryFieldTypeStyle.Number2, EntryFieldTypeStyle.Number2View, EntryFieldTypeViewStyle.PickerFieldControlView)
            {
                ThemeColor = ThemeColor,
                MinValue = 1,
                MaxValue = 100,
                Increments = 10,
                NumericFormat = "###",
            };

            // Total display, disabled so that it only shows the sum. inputLimit 3 and
            // MaxNumericValue 999 let it hold sums above 100, which WoundBedChanged then marks as
            // an error.
            BedAppearanceTotal = new TextEntryFieldWithUnits(SolreVexCreateAssessmentBedAppearanceTotalCaption, SolreVexCreateAssessmentBedAppearanceTotalCaption, "percent",
                   EntryFieldTypeStyle.Number2, EntryFieldTypeStyle.Number2View, EntryFieldTypeViewStyle.PickerFieldControlView)
            {
                Keyboard = Keyboard.Numeric,
                withPlaceHolder = false,
                returnKey = ReturnKey.Done,
                inputLimit = 3,
                TextAlignment = iOnTextAlignment.End,
                NumericFormat = "######",
                MinNumericValue = 0.0,
                MaxNumericValue = 999,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            BedAppearanceTotal.IsEnabled = false;

            // Starts at "0" to match what WoundBedChanged writes for a zero sum. "#####" formats 0
            // as an empty string, which is why that handler writes "0" itself.
            BedAppearanceTotal.field.Value = "0";

            WoundDescriptionHeader = new Header(Internationalization.Translate(CreateOrderTherapyWoundDescriptionHeader), true,
                   LabelTypeStyle.HeaderLight);
            // Its getIndexValue() result goes out as WoundThickness, or SecondaryWoundThickness in
            // the secondary request.
            IsFullThickness = new RightTextPickerField(Internationalization.Translate(CreateOrderTherapyIsFullThickness), PickerFieldTypeStyle.Enable, PickerFieldTypeStyle.EnableView, PickerFieldTypeViewStyle.FieldView, true)
            {
                HiddenTopSeparator = false,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            // Its getIndexValue() result goes out under the MuscleExposed key, with or without the
            // SecondaryWound prefix.
            IsBoneExposed = new RightTextPickerField(Internationalization.Translate(CreateOrderTherapyIsBoneExposed), PickerFieldTypeStyle.Enable, PickerFieldTypeStyle.EnableView, PickerFieldTypeViewStyle.FieldView, true)
            {
                HiddenTopSeparator = false,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor,
            };

            Tunneling = new RightTextPickerField(Internationalization.Translate(CreateOrderTherapyTunneling), PickerFieldTypeStyle.Enable, PickerFieldTypeStyle.EnableView, PickerFieldTypeViewStyle.FieldView, true)
            {
                HiddenTopSeparator = false,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor,
            };

            ExudateHeader = new Header(
                  Internationalization.Translate(CreateOrderTherapyExudateHeader),
                  true,
                  LabelTypeStyle.HeaderLight
              );
            // Exudate amount picker, filled by Populate from the WOUND_EXUDATE_AMOUNT_TYPE
            // lookups. ExudateAppearance's visibility depends on this picker's Value.
            ExudateAmount = new TextPickerField(
                  Internationalization.Translate(CreateOrderTherapyExudateAmount),
                  PickerFieldTypeStyle.Enable,
                  PickerFieldTypeStyle.EnableView,
                  PickerFieldTypeViewStyle.FieldView,
                  true
              )
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            ExudateAppearance = new TextPickerField(
                  Internationalization.Translate(CreateOrderTherapyExudateAppearance),
                  PickerFieldTypeStyle.Enable,
                  PickerFieldTypeStyle.EnableView,
                  PickerFieldTypeViewStyle.FieldView,
                  true
              )
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            // ExudateAppearance takes ExudateAmount as its binding source, so the appearance
            // question reacts to the amount answer.
            ExudateAppearance.BindingContext = ExudateAmount;
            // IsVisible follows ExudateAmount's Value through an IsNotLookupTypeConverter built
            // with "1". The requests still read ExudateAppearance.Description whether or not it is
            // shown.
            ExudateAppearance.SetBinding(TextPickerField.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsNotLookupTypeConverter("1")));

            #region Tunneling
            TunnelingHeader = new Header(Internationalization.Translate(CreateOrderTherapyTunnelingHeader), true, LabelTypeStyle.HeaderLight);
            // Tunneling lead picker. The four tunneling controls below bind to this instance, so
            // this assignment has to come before their BindingContext lines; if it came after,
            // they would follow an earlier instance.
            Tunneling = new RightTextPickerField(Internationalization.Translate(CreateOrderTherapyTunneling), PickerFieldTypeStyle.Enable, PickerFieldTypeStyle.EnableView, PickerFieldTypeViewStyle.FieldView, true)
            {
                HiddenTopSeparator = false,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            // Location 1 depth, 0.1 to 99 cm with format "00.0"; its caption key is passed as it
            // stands. Validate flags it when Tunneling is "Yes" and either both depth and position
            // are empty or a position is set without a depth.
            Tunneling1Depth = new TextEntryFieldWithUnits(Internationalization.Translate(CreateOrderTherapyTunneling1Length), CreateOrderTherapyTunneling1LengthCaption, "centimeter", EntryFieldTypeStyle.Number2, EntryFieldTypeStyle.Number2View, EntryFieldTypeViewStyle.PickerFieldControlView)
            {
                Keyboard = Keyboard.Numeric,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Go,
                inputLimit = 2,
                TextAlignment = iOnTextAlignment.End,
                NumericFormat = "00.0",
                MinNumericValue = 0.1,
                MaxNumericValue = 99,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            // Bound to the lead Tunneling picker rather than to a sibling, so all four tunneling
            // controls appear and disappear together with that answer.
            Tunneling1Depth.BindingContext = Tunneling;
            Tunneling1Depth.SetBinding(VisualElement.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("Yes")));
            // Clock position from 1 to 12 in steps of 1. In the requests it counts only when Value
            // is above 0 and depth text is present; for example, depth "2.5" with position 3 sends
            // a Location1Depth of "2.5" and a Location1Area of "3".
            Tunneling1Position = new SliderWithUnits(Internationalization.Translate(CreateOrderTherapyTunneling1Position), CreateOrderTherapyTunneling1PositionCaption, "oclock", EntryFieldTypeStyle.Number2, EntryFieldTypeStyle.Number2View, EntryFieldTypeViewStyle.PickerFieldControlView)
            {
                ThemeColor = ThemeColor,
                MinValue = 1,
                MaxValue = 12,
                Increments = 1,
                NumericFormat = "##",
                HiddenTopSeparator = true,
            };
            Tunneling1Position.BindingContext = Tunneling;
            Tunneling1Position.SetBinding(VisualElement.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("Yes")));
            // Location 2 depth ends the tunneling text entries, with withNext false and return key
            // Go. Unlike location 1, Validate lets location 2 stay empty when both depth and
            // position are blank.
            Tunneling2Depth = new TextEntryFieldWithUnits(Internationalization.Translate(CreateOrderTherapyTunneling2Length), CreateOrderTherapyTunneling2LengthCaption, "centimeter", EntryFieldTypeStyle.Number2, EntryFieldTypeStyle.Number2View, EntryFieldTypeViewStyle.PickerFieldControlView)
            {
                Keyboard = Keyboard.Numeric,
                withPrev = true,
                withNext = false,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Go,
                inputLimit = 2,
                TextAlignment = iOnTextAlignment.End,
                NumericFormat = "00.0",
                MinNumericValue = 0.1,
                MaxNumericValue = 99,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            Tunneling2Depth.BindingContext = Tunneling;
            Tunneling2Depth.SetBinding(VisualElement.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("Yes")));
            Tunneling2Position = new SliderWithUnits(Internationalization.Translate(CreateOrderTherapyTunneling2Position), CreateOrderTherapyTunneling2PositionCaption, "oclock", EntryFieldTypeStyle.Number2, EntryFieldTypeStyle.Number2View, EntryFieldTypeViewStyle.PickerFieldControlView)
            {
                ThemeColor = ThemeColor,
                MinValue = 1,
                MaxValue = 12,
                Increments = 1,
                NumericFormat = "##",
                HiddenTopSeparator = true,
            };
            Tunneling2Position.BindingContext = Tunneling;
            Tunneling2Position.SetBinding(VisualElement.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("Yes")));
            #endregion

            #region Undermining
            UnderminigHeader = new Header(Internationalization.Translate(CreateOrderTherapyUnderminingHeader), true, LabelTypeStyle.HeaderLight);
            // Undermining lead picker. It has to exist before the four undermining controls bind
            // to it below.
            Undermining = new RightTextPickerField(Internationalization.Translate(CreateOrderTherapyUndermining), PickerFieldTypeStyle.Enable, PickerFieldTypeStyle.EnableView, PickerFieldTypeViewStyle.FieldView, true)
            {
                HiddenTopSeparator = false,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            // Location 1 undermining depth with the same limits as the tunneling depths: 0.1 to 99
            // cm, format "00.0", return key Go.
            Undermining1Depth = new TextEntryFieldWithUnits(Internationalization.Translate(CreateOrderTherapyUndermining1Length), CreateOrderTherapyUndermining1LengthCaption, "centimeter", EntryFieldTypeStyle.Number2, EntryFieldTypeStyle.Number2View, EntryFieldTypeViewStyle.PickerFieldControlView)
            {
                Keyboard = Keyboard.Numeric,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Go,
                inputLimit = 2,
                TextAlignment = iOnTextAlignment.End,
                NumericFormat = "00.0",
                MinNumericValue = 0.1,
                MaxNumericValue = 99,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            Undermining1Depth.BindingContext = Undermining;
            Undermining1Depth.SetBinding(VisualElement.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("Yes")));
            // Range slider for location 1, from 0 to 12, with a translated format string and
            // IonColors.OrdersThemeBackgroundColor. The request builders append a space and the
            // translated "oclock" to its position text, so a text T is sent as T followed by " "
            // and that translation.
            Undermining1Position = new RangeSliderWithUnits(Internationalization.Translate(CreateOrderTherapyUndermining1Pos), CreateOrderTherapyUndermining1Position, "oclock", Internationalization.Translate(CreateOrderTherapyUndermining1PositionFormat), EntryFieldTypeStyle.Number2, EntryFieldTypeStyle.Number2View, EntryFieldTypeViewStyle.PickerFieldControlView, true, IonColors.OrdersThemeBackgroundColor)
            {
                ThemeColor = ThemeColor,
                MinValue = 0,
                MaxValue = 12,
                HiddenTopSeparator = true,
            };
            // BindingContext set to Undermining ties the slider's visibility to the lead answer,
            // the same way as the depth entries.
            Undermining1Position.BindingContext = Undermining;
            Undermining1Position.SetBinding(VisualElement.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("Yes")));
            Undermining2Depth = new TextEntryFieldWithUnits(Internationalization.Translate(CreateOrderTherapyUndermining2Length), CreateOrderTherapyUndermining2LengthCaption, "centimeter", EntryFieldTypeStyle.Number2, EntryFieldTypeStyle.Number2View, EntryFieldTypeViewStyle.PickerFieldControlView)
            {
                Keyboard = Keyboard.Numeric,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Go,
                inputLimit = 2,
                TextAlignment = iOnTextAlignment.End,
                NumericFormat = "00.0",
                MinNumericValue = 0.1,
                MaxNumericValue = 99,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            Undermining2Depth.BindingContext = Undermining;
            Undermining2Depth.SetBinding(VisualElement.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("Yes")));
            // Same setup as location 1. Validate flags it when the location-2 depth is filled and
            // either LowerValue is -1 or its _myfield text is empty.
            Undermining2Position = new RangeSliderWithUnits(Internationalization.Translate(CreateOrderTherapyUndermining2Pos), CreateOrderTherapyUndermining2Position, "oclock", Internationalization.Translate(CreateOrderTherapyUndermining2PositionFormat), EntryFieldTypeStyle.Number2, EntryFieldTypeStyle.Number2View, EntryFieldTypeViewStyle.PickerFieldControlView, true, IonColors.OrdersThemeBackgroundColor)
            {
                ThemeColor = ThemeColor,
                MinValue = 0,
                MaxValue = 12,
                HiddenTopSeparator = true,
            };
            Undermining2Position.BindingContext = Undermining;
            Undermining2Position.SetBinding(VisualElement.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("Yes")));
            #endregion
            #region Primary Wound Type

            // isSecondary changes only the header text and the picker's caption key. The fields
            // are still named PrimaryWound*, and the follow-up questions below bind to whichever
            // picker this branch built.
            if (isSecondary)
            {
                PrimaryWoundHeader = new Header(Internationalization.Translate(CreateOrderTherapySecondaryWoundHeader), true, LabelTypeStyle.HeaderLight);
                PrimaryWoundTypePicker = new TextPickerField(CreateOrderTherapySecondaryWoundType, PickerFieldTypeStyle.Enable, PickerFieldTypeStyle.EnableView, PickerFieldTypeViewStyle.FieldView, true)
                {
                    HiddenTopSeparator = true,
                    withPrev = true,
                    withNext = true,
                    withDone = true,
                    withPlaceHolder = true,
                    KeyboardAccesoryThemeColor = ThemeColor,
                };
            }
            else
            {
                PrimaryWoundHeader = new Header(Internationalization.Translate(CreateOrderTherapyPrimaryWoundHeader), true, LabelTypeStyle.HeaderLight);
                PrimaryWoundTypePicker = new TextPickerField(CreateOrderTherapyPrimaryWoundType, PickerFieldTypeStyle.Enable, PickerFieldTypeStyle.EnableView, PickerFieldTypeViewStyle.FieldView, true)
                {
                    HiddenTopSeparator = true,
                    withPrev = true,
                    withNext = true,
                    withDone = true,
                    withPlaceHolder = true,
                    KeyboardAccesoryThemeColor = ThemeColor,
                };
            }
            // The follow-up questions for the chosen wound type all bind to
            // PrimaryWoundTypePicker's Value. Each one is created after the picker so its
            // BindingContext points at the final picker instance.
            Type1Q1 = new RightTextPickerField(Internationalization.Translate(CreateOrderTherapyType1Q1), PickerFieldTypeStyle.Enable,
                PickerFieldTypeStyle.EnableView, PickerFieldTypeViewStyle.FieldView, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            Type1Q1.BindingContext = PrimaryWoundTypePicker;
            // WithInLookupTypeConverter receives the id list {"17","18"}. Type1Q1 through Type1Q4
            // use the same list, so they show and hide as one block.
            Type1Q1.SetBinding(VisualElement.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new WithInLookupTypeConverter(new List<string> { "17", "18" })));
            Type1Q2 = new RightTextPickerField(Internationalization.Translate(CreateOrderTherapyType1Q2), PickerFieldTypeStyle.Enable, PickerFieldTypeStyle.EnableView, PickerFieldTypeViewStyle.FieldView, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            Type1Q2.BindingContext = PrimaryWoundTypePicker;
            Type1Q2.SetBinding(VisualElement.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new WithInLookupTypeConverter(new List<string> { "17", "18" })));
            Type1Q3 = new RightTextPickerField(Internationalization.Translate(CreateOrderTherapyType1Q3), PickerFieldTypeStyle.Enable, PickerFieldTypeStyle.EnableView,
                PickerFieldTypeViewStyle.FieldView, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            Type1Q3.BindingContext = PrimaryWoundTypePicker;
            Type1Q3.SetBinding(VisualElement.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new WithInLookupTypeConverter(new List<string> { "17", "18" })));
            Type1Q4 = new RightTextPickerField(Internationalization.Translate(CreateOrderTherapyType1Q4), PickerFieldTypeStyle.Enable, PickerFieldTypeStyle.EnableView,
                PickerFieldTypeViewStyle.FieldView, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            Type1Q4.BindingContext = PrimaryWoundTypePicker;
            Type1Q4.SetBinding(VisualElement.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new WithInLookupTypeConverter(new List<string> { "17", "18" })));
            
            Type3Q5 = new RightTextPickerField(Internationalization.Translate(CreateOrderTherapyType3Q5), PickerFieldTypeStyle.Enable, PickerFieldTypeStyle.EnableView,
                PickerFieldTypeViewStyle.FieldView, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            Type3Q5.BindingContext = PrimaryWoundTypePicker;
            // Type3Q5 is bound to the ids "7" and "14". The request builders route its single
            // answer by the same ids: id "7" fills DiabeticUlcer, id "14" fills
            // NeuropathicUlcerPressureReduction, and the other key stays empty.
            Type3Q5.SetBinding(VisualElement.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new WithInLookupTypeConverter(new List<string> { "7", "14" })));

            Type4Q6 = new RightTextPickerField(Internationalization.Translate(CreateOrderTherapyType4Q6), PickerFieldTypeStyle.Enable, PickerFieldTypeStyle.EnableView,
                PickerFieldTypeViewStyle.FieldView, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            Type4Q6.BindingContext = PrimaryWoundTypePicker;
            // Bound through IsLookupTypeConverter to the single id "23", as is Type4Q7 below.
            Type4Q6.SetBinding(VisualElement.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("23")));
            Type4Q7 = new RightTextPickerField(Internationalization.Translate(CreateOrderTherapyType4Q7), PickerFieldTypeStyle.Enable, PickerFieldTypeStyle.EnableView,
                PickerFieldTypeViewStyle.FieldView, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor,
            }; 
            Type4Q7.BindingContext = PrimaryWoundTypePicker;
            Type4Q7.SetBinding(VisualElement.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("23")));

            Type5Q8 = new RightTextPickerField(Internationalization.Translate(CreateOrderTherapyType5Q8), PickerFieldTypeStyle.Enable, PickerFieldTypeStyle.EnableView,
                PickerFieldTypeViewStyle.FieldView, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            Type5Q8.BindingContext = PrimaryWoundTypePicker;
            // Type5Q8 follows id "3", and its getIndexValue() result goes out as
            // ArterialUlcerPressureRelieved.
            Type5Q8.SetBinding(VisualElement.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("3")));

            Type6Q9 = new RightTextPickerField(Internationalization.Translate(CreateOrderTherapyType6Q9),
                PickerFieldTypeStyle.Enable, PickerFieldTypeStyle.EnableView, PickerFieldTypeViewStyle.FieldView, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            Type6Q9.BindingContext = PrimaryWoundTypePicker;
            // Its getIndexValue() result goes out as SurgicallyCreated.
            Type6Q9.SetBinding(VisualElement.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("19")));
            // Procedure text, up to 45 characters by inputLimit. The requests send Value as typed.
            Type6Q10 = new TextEntryField(Internationalization.Translate(CreateOrderTherapyType6Q10), EntryFieldTypeStyle.Enable, EntryFieldTypeStyle.EnableView,
                EntryFieldTypeViewStyle.PickerFieldControlView, true, false, "", "", "")
            {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Done,
                inputLimit = 45,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            Type6Q10.BindingContext = PrimaryWoundTypePicker;
            Type6Q10.SetBinding(VisualElement.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("19")));
            // Procedure date: the window runs from 115 years before today up to today, shown in
            // "PickerDateShortFormat". It takes four trailing bool arguments where the other date
            // fields take three, and it starts at the tomorrow sentinel like them.
            Type6Q11 = new AdvancedDatePickerField(Internationalization.Translate(CreateOrderTherapyType6Q11),
                PickerFieldTypeStyle.Enable, PickerFieldTypeStyle.EnableView, PickerFieldTypeViewStyle.FieldView,
                DateTime.Now.Date.AddYears(-115), DateTime.Now.Date, "PickerDateShortFormat", true , false, false, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                UnselectedDateValue = DateTime.Now.Date.AddDays(1),
                Value = DateTime.Now.Date.AddDays(1),
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            Type6Q11.BindingContext = PrimaryWoundTypePicker;
            Type6Q11.SetBinding(VisualElement.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("19")));
            #endregion

            // Runs last so that every picker it fills already exists. Populate contains no await,
            // so its whole body runs before the constructor returns, and it catches its own
            // exceptions.
            Populate();
        }
        
        /// <summary>
        /// Acts only when Device.RuntimePlatform is "Android", and then sets inTriggerInit on the
        /// debridement and measurement date pickers and on no other field.
        /// </summary>
        internal void onAppearing()
        {
            if (Device.RuntimePlatform == "Android")
            {
                DebridementDate.inTriggerInit = true;
                MeasurementDate.inTriggerInit = true;
            }
        }
        /// <summary>
        /// Adds the entry and picker fields to basePage.EntriesList in the same group order the
        /// layout uses, then builds a new vertical StackLayout holding a ContentVerticalStartLayout
        /// of headers and ContentFrames. The sliders, range sliders and computed totals go into the
        /// layout only. It also creates WoundDimensionsFrame, so that field is null before the
        /// first call.
        /// </summary>
        public StackLayout SetWoundPagePhoneLayout(BasePage basePage, bool isSecondary = false)
        {
            #region Primary & Secoondary wound type
            // The wound type picker and its follow-up questions come first in EntriesList,
            // matching their place at the top of the layout.
            basePage.EntriesList.Add(PrimaryWoundTypePicker);
            basePage.EntriesList.Add(Type1Q1);
            basePage.EntriesList.Add(Type1Q2);
            basePage.EntriesList.Add(Type1Q3);
            basePage.EntriesList.Add(Type1Q4);
            basePage.EntriesList.Add(Type3Q5);
            basePage.EntriesList.Add(Type4Q6);
            basePage.EntriesList.Add(Type4Q7);
            basePage.EntriesList.Add(Type5Q8);
            basePage.EntriesList.Add(Type6Q9);
            basePage.EntriesList.Add(Type6Q10);
            basePage.EntriesList.Add(Type6Q11);
            #endregion

            #region common fields
            basePage.EntriesList.Add(WoundAge);
            basePage.EntriesList.Add(WoundLocation);
            basePage.EntriesList.Add(WoundLocationasWritten);
            #endregion 

            #region eschar & debridement
            basePage.EntriesList.Add(IsEscharPresent);
            basePage.EntriesList.Add(Debrided);
            basePage.EntriesList.Add(DebridementDate);
            basePage.EntriesList.Add(DebridementType);
            basePage.EntriesList.Add(AreSerialDebidements);
            #endregion

            #region wound dimension 
            basePage.EntriesList.Add(MeasurementDate);
            basePage.EntriesList.Add(WoundLength);
            basePage.EntriesList.Add(WoundWidth);
            basePage.EntriesList.Add(WoundDepth);
            // Kept in a field, unlike the other ContentFrames, which are created inline in the
            // list passed to ContentVerticalStartLayout.
            WoundDimensionsFrame = new ContentFrame(new List<View>
            {
                MeasurementDate,
                WoundLength,
                WoundWidth,
                WoundDepth,
            });

            #endregion

            #region exudates
            basePage.EntriesList.Add(ExudateAmount);
            basePage.EntriesList.Add(ExudateAppearance);
            #endregion

            #region wound description
            basePage.EntriesList.Add(IsFullThickness);
            basePage.EntriesList.Add(IsBoneExposed);
            #endregion

            #region Undermining and Tunneling
            basePage.EntriesList.Add(Undermining);
            basePage.EntriesList.Add(Undermining1Depth);
            basePage.EntriesList.Add(Undermining2Depth);
            basePage.EntriesList.Add(Tunneling);
            basePage.EntriesList.Add(Tunneling1Depth);
            basePage.EntriesList.Add(Tunneling2Depth);
            #endregion

            var layout = new StackLayout()
			{
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Spacing = 0,
				Padding = 0,
			};
            // Each header is followed by a ContentFrame of its fields. In the debridement,
            // undermining and tunneling frames, the bound follow-up controls sit directly under
            // their lead picker, and a StackLayout gives no space to children whose IsVisible is
            // false.
            layout.Children.Add(
                          new ContentVerticalStartLayout(new List<View>{
                PrimaryWoundHeader,
                new ContentFrame(new List<View>{
                    PrimaryWoundTypePicker,
                    Type1Q1,
                    Type1Q2,
                    Type1Q3,
                    Type1Q4,
                    Type3Q5,
                    Type4Q6,
                    Type4Q7,
                    Type5Q8,
                    Type6Q9,
                    Type6Q10,
                    Type6Q11,
                }),
                WoundAgeLocationHeader,
                 new ContentFrame(new List<View> {
                    WoundAge,
                    WoundLocation,
                    WoundLocationasWritten,
                }),
                EscharHeader,
                new ContentFrame(new List<View> {
                    IsEscharPresent
                }),
                DebridementHeader,

                  new ContentFrame(new List<View> {
                    Debrided,
                    DebridementDate,
                    DebridementType,
                    DescribeOther,
                    AreSerialDebidements
                }),
                WoundDimensionsHeader,
                WoundDimensionsFrame,
                BedAppearanceHeader,

                  new ContentFrame(new List<View> {
                    BedAppearanceTotal,
                    BeefyWound,
                    DullWound,
                    DullRedTissue,
                    WhiteWound,
                    YellowWound,
                    EscharWound
                }),
                ExudateHeader,
                  new ContentFrame(new List<View> {
                    ExudateAmount,
                    ExudateAppearance,
                }),
                WoundDescriptionHeader,
                new ContentFrame(new List<View> {
                    IsFullThickness,
                    IsBoneExposed
                }),
                UnderminigHeader,
                new ContentFrame(new List<View> {
                    Undermining,
                    Undermining1Depth,
                    Undermining1Position,
                    Undermining2Depth,
                    Undermining2Position
                }),
                TunnelingHeader,
                new ContentFrame(new List<View> {
                    Tunneling,
                    Tunneling1Depth,
                    Tunneling1Position,
                    Tunneling2Depth,
                    Tunneling2Position
                }),
            }));

            return layout;
        }
        /// <summary>
        /// Passes isSecondaryVisisble straight to SetVisibilityForAccessoryItems; the two branches
        /// differ only in the flag they pass.
        /// </summary>
        internal void updateAccessoryEntriesList(BasePage basePage, bool isSecondaryVisisble)
        {
            if (isSecondaryVisisble)
            {
                SetVisibilityForAccessoryItems(true);
            }
            else
            {
                SetVisibilityForAccessoryItems(false);
            }
        }
        /// <summary>
        /// Sets IsVisible on the lead pickers and plain entries together. Fields whose IsVisible is
        /// bound to a lead answer (debridement date and type, DescribeOther, the wound type
        /// follow-ups, ExudateAppearance, and the tunneling and undermining details) are left
        /// alone, as are the headers and the bed appearance sliders.
        /// </summary>
        public void SetVisibilityForAccessoryItems(bool flag)
        {
            PrimaryWoundTypePicker.IsVisible = flag;
            WoundAge.IsVisible = flag;
            WoundLocation.IsVisible = flag;
            WoundLocationasWritten.IsVisible = flag;
            IsEscharPresent.IsVisible = flag;
            Debrided.IsVisible = flag;
            AreSerialDebidements.IsVisible = flag;
            MeasurementDate.IsVisible = flag;
            WoundLength.IsVisible = flag;
            WoundWidth.IsVisible = flag;
            WoundDepth.IsVisible = flag;
            ExudateAmount.IsVisible = flag;
            IsFullThickness.IsVisible = flag;
            IsBoneExposed.IsVisible = flag;
            Undermining.IsVisible = flag;
            Tunneling.IsVisible = flag;

        }
        /// <summary>
        /// Reads the current control values and returns 46 key-value pairs with a SecondaryWound
        /// prefix. Every value is a string: pickers give Description text or a getIndexValue()
        /// result, entries give their raw text, sliders give Value.ToString(), and dates give their
        /// ToString() text, or an empty string when unchosen. There is no try/catch, so an
        /// exception such as Equals on a null PrimaryWoundTypeId reaches the caller.
        /// </summary>
        public List<KeyValuePair<string, string>> createSecondaryWoundRequest()
        {
            #region primary wound type

            // Description is the display text that gets sent. Value is the id, which only steers
            // the Type3Q5 routing below and is not sent itself.
            string PrimaryWoundType = PrimaryWoundTypePicker.Description;
            string PrimaryWoundTypeId = PrimaryWoundTypePicker.Value;
            // These answers are read whether or not the question is currently visible, so a hidden
            // follow-up still produces a pair with its getIndexValue() text.
            string StageTurnedorPositioned = Type1Q1.getIndexValue().ToString();
            string StageUlcerLocation = Type1Q2.getIndexValue().ToString();
            string StageMoistureManagement = Type1Q3.getIndexValue().ToString();
            string StageGreaterThanThirtyDays = Type1Q4.getIndexValue().ToString();
            string DiabeticUlcer = "";
            string NeuropathicUlcerPressureReduction = "";
            // With id "7" the Type3Q5 answer goes into DiabeticUlcer, and with "14" it goes into
            // NeuropathicUlcerPressureReduction. For any other id both stay empty, even if Type3Q5
            // still holds an earlier answer.
            if (PrimaryWoundTypeId.Equals("7"))
            {
                DiabeticUlcer = Type3Q5.getIndexValue().ToString();
            }
            if (PrimaryWoundTypeId.Equals("14"))
            {
                NeuropathicUlcerPressureReduction = Type3Q5.getIndexValue().ToString();
            }
            string VenousStatisUlcerBandagesApplied = Type4Q6.getIndexValue().ToString();
            string VenousStatisElevationEncouraged = Type4Q7.getIndexValue().ToString();
            string ArterialUlcerPressureRelieved = Type5Q8.getIndexValue().ToString();
            string SurgicallyCreated = Type6Q9.getIndexValue().ToString();
            string SurgicalProcedure = Type6Q10.Value;
            string SurgicalProcedureDate = "";
            // A date equal to UnselectedDateValue, tomorrow at construction, means nothing was
            // picked, so an empty string is sent instead of the sentinel.
            if (Type6Q11.Value != Type6Q11.UnselectedDateValue)
            {
                SurgicalProcedureDate = Type6Q11.Value.ToString();
            }
            #endregion

            #region common fields
            string SecondaryWoundDebridementRequired = AreSerialDebidements.getIndexValue().ToString();
			string SecondaryWoundAge = WoundAge.field.Value;
			string SecondaryWoundLocation = WoundLocation.Description;
			string SecondaryWoundLocationWritten = WoundLocationasWritten.Value;
			#endregion

			#region eschar & debridement
			string SecondaryWoundEschar = IsEscharPresent.getIndexValue().ToString();
			string SecondaryWoundDebridementAttempt = Debrided.getIndexValue().ToString();
			string SecondaryWoundDebridementDate = "";
			if (DebridementDate.Value != DebridementDate.UnselectedDateValue)
			{
				SecondaryWoundDebridementDate = DebridementDate.Value.ToString();
			}
			string SecondaryWoundDebridementType = DebridementType.Description;

			#endregion

			#region wound dimension 

			string SecondaryWoundMeasurementDate = "";
			if (MeasurementDate.Value != MeasurementDate.UnselectedDateValue)
			{
				SecondaryWoundMeasurementDate = MeasurementDate.Value.ToString();
			}
			#endregion

			#region bed appearance 
			// Width, depth and bed total are sent as the entries' raw text. Length is read inline
			// in the returned list.
			string SecondaryWoundWidth = WoundWidth.field.Value;
			string SecondaryWoundDepth = WoundDepth.field.Value;
			string SecondaryWoundBedTotal = BedAppearanceTotal.field.Value;

			// Each tissue slider is sent as Value.ToString(). DullRedTissue feeds
			// SecondaryWoundRedTissue, and BeefyWound is read inline as
			// SecondaryWoundBrightRedTissue.
			string SecondaryWoundDullTissue = DullWound.Value.ToString();
			string SecondaryWoundWhiteTissue = WhiteWound.Value.ToString();
			string SecondaryWoundYellowSlough = YellowWound.Value.ToString();
			string SecondaryWoundBlackEschar = EscharWound.Value.ToString();
			string SecondaryWoundRedTissue = DullRedTissue.Value.ToString();

			#endregion

			#region exudates
			// Exudate answers are sent as Description text, not ids.
			string SecondaryWoundExudateAmount = ExudateAmount.Description;
			string SecondaryWoundExudateAppearance = ExudateAppearance.Description;
			#endregion

			#region wound description
			// IsFullThickness maps to SecondaryWoundThickness and IsBoneExposed to
			// SecondaryWoundMuscleExposed.
			string SecondaryWoundThickness = IsFullThickness.getIndexValue().ToString();
			string SecondaryWoundMuscleExposed = IsBoneExposed.getIndexValue().ToString();
			#endregion

			#region Undermining
			// The presence answer is always sent. Location details are sent only as complete
			// depth-and-area pairs.
			string SecondaryWoundTunnelingPresent = Tunneling.getIndexValue().ToString();

			string SecondaryWoundTunnelingLocation1Depth = "";
			string SecondaryWoundTunnelingLocation1Area = "";

			string SecondaryWoundTunnelingLocation2Depth = "";
			string SecondaryWoundTunnelingLocation2Area = "";

			// A location's depth and area are sent together or not at all: both need depth text
			// and a position above 0. Depth "1.5" with position 0 sends two empty strings.
			if (!string.IsNullOrEmpty(Tunneling1Depth.field.Value) && Tunneling1Position.Value > 0)
			{
				SecondaryWoundTunnelingLocation1Depth = Tunneling1Depth.field.Value;
				SecondaryWoundTunnelingLocation1Area = Tunneling1Position.Value.ToString();
			}

			if (!string.IsNullOrEmpty(Tunneling2Depth.field.Value) && Tunneling2Position.Value > 0)
			{
				SecondaryWoundTunnelingLocation2Depth = Tunneling2Depth.field.Value;
				SecondaryWoundTunnelingLocation2Area = Tunneling2Position.Value.ToString();
			}
			string SecondaryWoundUnderminingPresent = Undermining.getIndexValue().ToString();

			string SecondaryWoundUnderminingLocation1Depth = "";
			string SecondaryWoundUnderminingLocation1Area = "";

			string SecondaryWoundUnderminingLocation2Depth = "";
			string SecondaryWoundUnderminingLocation2Area = "";

			// IsUpdated chooses where the undermining position text is read from:
			// _myfield.field.Value when true, myfield.Value otherwise. Either way, depth and area
			// are sent only if both texts are non-empty, and the area gets " " plus the translated
			// "oclock" appended.
			if (Undermining1Position.IsUpdated)
			{
				if (!string.IsNullOrEmpty(Undermining1Depth.field.Value) && !string.IsNullOrEmpty(Undermining1Position._myfield.field.Value))
				{
					SecondaryWoundUnderminingLocation1Depth = Undermining1Depth.field.Value;
					SecondaryWoundUnderminingLocation1Area = Undermining1Position._myfield.field.Value + " " + Internationalization.Translate("oclock");
				}
			}
			else
			{
				if (!string.IsNullOrEmpty(Undermining1Depth.field.Value) && !string.IsNullOrEmpty(Undermining1Position.myfield.Value))
				{
					SecondaryWoundUnderminingLocation1Depth = Undermining1Depth.field.Value;
					SecondaryWoundUnderminingLocation1Area = Undermining1Position.myfield.Value + " " + Internationalization.Translate("oclock");
				}
			}
			if (Undermining2Position.IsUpdated)
			{
				if (!string.IsNullOrEmpty(Undermining2Depth.field.Value) && !string.IsNullOrEmpty(Undermining2Position._myfield.field.Value))
				{
					SecondaryWoundUnderminingLocation2Depth = Undermining2Depth.field.Value;
					SecondaryWoundUnderminingLocation2Area = Undermining2Position._myfield.field.Value + " " + Internationalization.Translate("oclock");
				}
			}
			else
			{
				if (!string.IsNullOrEmpty(Undermining2Depth.field.Value) && !string.IsNullOrEmpty(Undermining2Position.myfield.Value))
				{
					SecondaryWoundUnderminingLocation2Depth = Undermining2Depth.field.Value;
					SecondaryWoundUnderminingLocation2Area = Undermining2Position.myfield.Value + " " + Internationalization.Translate("oclock");
				}
			}
			#endregion


			// Pair order: common fields, eschar and debridement, dimensions, bed appearance,
			// exudate, description, tunneling, undermining, and finally the wound type with its
			// follow-up answers. createWoundRequest puts the wound type block first instead.
			return new List<KeyValuePair<string, string>>()
			{
				new KeyValuePair<string, string>("SecondaryWoundAge", SecondaryWoundAge),
				new KeyValuePair<string, string>("SecondaryWoundLocation", SecondaryWoundLocation),
				new KeyValuePair<string, string>("SecondaryWoundLocationWritten", SecondaryWoundLocationWritten),
				new KeyValuePair<string, string>("SecondaryWoundEschar", SecondaryWoundEschar),
				new KeyValuePair<string, string>("SecondaryWoundDebridementAttempt", SecondaryWoundDebridementAttempt),
				new KeyValuePair<string, string>("SecondaryWoundDebridementDate", SecondaryWoundDebridementDate),
				new KeyValuePair<string, string>("SecondaryWoundDebridementType", SecondaryWoundDebridementType),
				new KeyValuePair<string, string>("SecondaryWoundDebridementRequired", SecondaryWoundDebridementRequired),
				new KeyValuePair<string, string>("SecondaryWoundMeasurementDate", SecondaryWoundMeasurementDate),
				new KeyValuePair<string, string>("SecondaryWoundLength", WoundLength.field.Value),
				new KeyValuePair<string, string>("SecondaryWoundWidth", SecondaryWoundWidth),
				new KeyValuePair<string, string>("SecondaryWoundDepth", SecondaryWoundDepth),
				new KeyValuePair<string, string>("SecondaryWoundBedTotal", SecondaryWoundBedTotal),
				new KeyValuePair<string, string>("SecondaryWoundBrightRedTissue",BeefyWound.Value.ToString()),
				new KeyValuePair<string, string>("SecondaryWoundWhiteTissue", SecondaryWoundWhiteTissue),
				new KeyValuePair<string, string>("SecondaryWoundDullTissue", SecondaryWoundDullTissue ),
				new KeyValuePair<string, string>("SecondaryWoundYellowSlough", SecondaryWoundYellowSlough),
				new KeyValuePair<string, string>("SecondaryWoundBlackEschar", SecondaryWoundBlackEschar),
				new KeyValuePair<string, string>("SecondaryWoundRedTissue", SecondaryWoundRedTissue),
				new KeyValuePair<string, string>("SecondaryWoundExudateAmount", SecondaryWoundExudateAmount),
				new KeyValuePair<string, string>("SecondaryWoundExudateAppearance", SecondaryWoundExudateAppearance),
				new KeyValuePair<string, string>("SecondaryWoundThickness", SecondaryWoundThickness),
				new KeyValuePair<string, string>("SecondaryWoundMuscleExposed", SecondaryWoundMuscleExposed),
				new KeyValuePair<string, string>("SecondaryWoundTunnelingPresent", SecondaryWoundTunnelingPresent),
				new KeyValuePair<string, string>("SecondaryWoundTunnelingLocation1Depth", SecondaryWoundTunnelingLocation1Depth),
				new KeyValuePair<string, string>("SecondaryWoundTunnelingLocation1Area", SecondaryWoundTunnelingLocation1Area),
				new KeyValuePair<string, string>("SecondaryWoundTunnelingLocation2Depth", SecondaryWoundTunnelingLocation2Depth),
				new KeyValuePair<string, string>("SecondaryWoundTunnelingLocation2Area", SecondaryWoundTunnelingLocation2Area),
				new KeyValuePair<string, string>("SecondaryWoundUnderminingPresent", SecondaryWoundUnderminingPresent),
				new KeyValuePair<string, string>("SecondaryWoundUnderminingLocation1Depth", SecondaryWoundUnderminingLocation1Depth),
				new KeyValuePair<string, string>("SecondaryWoundUnderminingLocation1Area", SecondaryWoundUnderminingLocation1Area),
				new KeyValuePair<string, string>("SecondaryWoundUnderminingLocation2Depth", SecondaryWoundUnderminingLocation2Depth),
				new KeyValuePair<string, string>("SecondaryWoundUnderminingLocation2Area", SecondaryWoundUnderminingLocation2Area),
				new KeyValuePair<string, string>("SecondaryWoundType", PrimaryWoundType),
				new KeyValuePair<string, string>("SecondaryWoundStageTurnedorPositioned", StageTurnedorPositioned),
				new KeyValuePair<string, string>("SecondaryWoundStageUlcerLocation", StageUlcerLocation),
				new KeyValuePair<string, string>("SecondaryWoundStageMoistureManagement", StageMoistureManagement),
				new KeyValuePair<string, string>("SecondaryWoundStageGreaterThanThirtyDays", StageGreaterThanThirtyDays),
				new KeyValuePair<string, string>("SecondaryWoundDiabeticUlcer", DiabeticUlcer),
				new KeyValuePair<string, string>("SecondaryWoundNeuropathicUlcerPressureReduction", NeuropathicUlcerPressureReduction),
				new KeyValuePair<string, string>("SecondaryWoundVenousStatisUlcerBandagesApplied", VenousStatisUlcerBandagesApplied),
				new KeyValuePair<string, string>("SecondaryWoundVenousStatisElevationEncouraged", VenousStatisElevationEncouraged),
				new KeyValuePair<string, string>("SecondaryWoundArterialUlcerPressureRelieved", ArterialUlcerPressureRelieved),
				new KeyValuePair<string, string>("SecondaryWoundSurgicallyCreated", SurgicallyCreated),
				new KeyValuePair<string, string>("SecondaryWoundSurgicalProcedure", SurgicalProcedure),
				new KeyValuePair<string, string>("SecondaryWoundSurgicalProcedureDate", SurgicalProcedureDate),
			};
		}

        /// <summary>
        /// Same reads and rules as createSecondaryWoundRequest, but the keys have no SecondaryWound
        /// prefix and some names differ, for example Eschar, DebridementAttempt,
        /// DebridementRequired and PrimaryWoundType. It also returns 46 pairs, with the wound type
        /// block first, and lets exceptions reach the caller.
        /// </summary>
        public List<KeyValuePair<string, string>> createWoundRequest()
        {
            #region primary wound type

            string PrimaryWoundType = PrimaryWoundTypePicker.Description;
            string PrimaryWoundTypeId = PrimaryWoundTypePicker.Value;
            string StageTurnedorPositioned = Type1Q1.getIndexValue().ToString();
            string StageUlcerLocation = Type1Q2.getIndexValue().ToString();
            string StageMoistureManagement = Type1Q3.getIndexValue().ToString();
            string StageGreaterThanThirtyDays = Type1Q4.getIndexValue().ToString();
            string DiabeticUlcer =  "";
            string NeuropathicUlcerPressureReduction =  "";
            if (PrimaryWoundTypeId.Equals("7"))
            {
                DiabeticUlcer = Type3Q5.getIndexValue().ToString();
            }
            if (PrimaryWoundTypeId.Equals("14"))
            {
                NeuropathicUlcerPressureReduction = Type3Q5.getIndexValue().ToString();
            }
            string VenousStatisUlcerBandagesApplied = Type4Q6.getIndexValue().ToString();
            string VenousStatisElevationEncouraged = Type4Q7.getIndexValue().ToString();
            string ArterialUlcerPressureRelieved = Type5Q8.getIndexValue().ToString();
            string SurgicallyCreated = Type6Q9.getIndexValue().ToString();
            string SurgicalProcedure = Type6Q10.Value;
            string SurgicalProcedureDate = "";
            if (Type6Q11.Value != Type6Q11.UnselectedDateValue)
            {
                SurgicalProcedureDate = Type6Q11.Value.ToString();
            }
            #endregion

            #region common fields
            // These locals share names with the fields and shadow them, so this.WoundAge and the
            // other this. accesses are needed to reach the controls.
            string WoundAge = this.WoundAge.field.Value;
            string WoundLocation = this.WoundLocation.Description;
            string WoundLocationWritten = this.WoundLocationasWritten.Value;
            #endregion

            #region eschar & debridement
            string WoundEschar = IsEscharPresent.getIndexValue().ToString();
            string WoundDebridementAttempt = Debrided.getIndexValue().ToString();
            string WoundDebridementDate = "";
            if (DebridementDate.Value != DebridementDate.UnselectedDateValue)
            {
                WoundDebridementDate = DebridementDate.Value.ToString();
            }
            string WoundDebridementType = DebridementType.Description;
            string WoundDebridementRequired = AreSerialDebidements.getIndexValue().ToString();

            #endregion

            #region wound dimension 

            string WoundMeasurementDate = "";
            if (MeasurementDate.Value != MeasurementDate.UnselectedDateValue)
            {
                WoundMeasurementDate = MeasurementDate.Value.ToString();
            }
            #endregion

            #region bed appearance 
            string WoundBedTotal = BedAppearanceTotal.field.Value;
            string WoundBrightRedTissue = this.BeefyWound.Value.ToString();
            string WoundDullTissue = DullWound.Value.ToString();
            string WoundWhiteTissue = WhiteWound.Value.ToString();
            string WoundYellowSlough = YellowWound.Value.ToString();
            string WoundBlackEschar = EscharWound.Value.ToString();
            string WoundRedTissue = DullRedTissue.Value.ToString();

            #endregion

            #region exudates
            string WoundExudateAmount = ExudateAmount.Description;
            string WoundExudateAppearance = ExudateAppearance.Description;
            #endregion

            #region wound description
            string WoundThickness = IsFullThickness.getIndexValue().ToString();
            string WoundMuscleExposed = IsBoneExposed.getIndexValue().ToString();
            #endregion

            #region Undermining
            string WoundTunnelingPresent = Tunneling.getIndexValue().ToString();

            string WoundTunnelingLocation1Depth = "";
            string WoundTunnelingLocation1Area = "";

            string WoundTunnelingLocation2Depth = "";
            string WoundTunnelingLocation2Area = "";

            // Tunneling locations follow the same all-or-nothing rule as in the secondary request:
            // depth text and a position above 0, or two empty strings.
            if (!string.IsNullOrEmpty(Tunneling1Depth.field.Value) && Tunneling1Position.Value > 0)
            {
                WoundTunnelingLocation1Depth = Tunneling1Depth.field.Value;
                WoundTunnelingLocation1Area = Tunneling1Position.Value.ToString();
            }
            if (!string.IsNullOrEmpty(Tunneling2Depth.field.Value) && Tunneling2Position.Value > 0)
            {
                WoundTunnelingLocation2Depth = Tunneling2Depth.field.Value;
                WoundTunnelingLocation2Area = Tunneling2Position.Value.ToString();
            }
            string WoundUnderminingPresent = Undermining.getIndexValue().ToString();

            string WoundUnderminingLocation1Depth = "";
            string WoundUnderminingLocation1Area = "";

            string WoundUnderminingLocation2Depth = "";
            string WoundUnderminingLocation2Area = "";

            if (Undermining1Position.IsUpdated)
            {
                if (!string.IsNullOrEmpty(Undermining1Depth.field.Value) && !string.IsNullOrEmpty(Undermining1Position._myfield.field.Value))
                {
                    WoundUnderminingLocation1Depth = Undermining1Depth.field.Value;
                    WoundUnderminingLocation1Area = Undermining1Position._myfield.field.Value + " " + Internationalization.Translate("oclock");
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(Undermining1Depth.field.Value) && !string.IsNullOrEmpty(Undermining1Position.myfield.Value))
                {
                    WoundUnderminingLocation1Depth = Undermining1Depth.field.Value;
                    WoundUnderminingLocation1Area = Undermining1Position.myfield.Value + " " + Internationalization.Translate("oclock");
                }
            }
            if (Undermining2Position.IsUpdated)
            {
                if (!string.IsNullOrEmpty(Undermining2Depth.field.Value) && !string.IsNullOrEmpty(Undermining2Position._myfield.field.Value))
                {
                    WoundUnderminingLocation2Depth = Undermining2Depth.field.Value;
                    WoundUnderminingLocation2Area = Undermining2Position._myfield.field.Value + " " + Internationalization.Translate("oclock");
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(Undermining2Depth.field.Value) && !string.IsNullOrEmpty(Undermining2Position.myfield.Value))
                {
                    WoundUnderminingLocation2Depth = Undermining2Depth.field.Value;
                    WoundUnderminingLocation2Area = Undermining2Position.myfield.Value + " " + Internationalization.Translate("oclock");
                }
            }
            #endregion


            // These key names make up the request contents, so renaming one changes what is sent.
            // The secondary request keeps its own parallel names, which have to be changed
            // separately.
            return new List<KeyValuePair<string, string>>()
            {
                new KeyValuePair<string, string>("PrimaryWoundType", PrimaryWoundType),
                new KeyValuePair<string, string>("StageTurnedorPositioned", StageTurnedorPositioned),
                new KeyValuePair<string, string>("StageUlcerLocation", StageUlcerLocation),
                new KeyValuePair<string, string>("StageMoistureManagement", StageMoistureManagement),
                new KeyValuePair<string, string>("StageGreaterThanThirtyDays", StageGreaterThanThirtyDays),
                new KeyValuePair<string, string>("DiabeticUlcer", DiabeticUlcer),
                new KeyValuePair<string, string>("NeuropathicUlcerPressureReduction", NeuropathicUlcerPressureReduction),
                new KeyValuePair<string, string>("VenousStatisUlcerBandagesApplied", VenousStatisUlcerBandagesApplied),
                new KeyValuePair<string, string>("VenousStatisElevationEncouraged", VenousStatisElevationEncouraged),
                new KeyValuePair<string, string>("ArterialUlcerPressureRelieved", ArterialUlcerPressureRelieved),
                new KeyValuePair<string, string>("SurgicallyCreated", SurgicallyCreated),
                new KeyValuePair<string, string>("SurgicalProcedure", SurgicalProcedure),
                new KeyValuePair<string, string>("SurgicalProcedureDate", SurgicalProcedureDate),
                new KeyValuePair<string, string>("WoundAge", WoundAge),
                new KeyValuePair<string, string>("WoundLocation", WoundLocation),
                new KeyValuePair<string, string>("WoundLocationWritten", WoundLocationWritten),
                new KeyValuePair<string, string>("Eschar", WoundEschar),
                new KeyValuePair<string, string>("DebridementAttempt", WoundDebridementAttempt),
                new KeyValuePair<string, string>("DebridementDate", WoundDebridementDate),
                new KeyValuePair<string, string>("DebridementType", DebridementType.Description),
                new KeyValuePair<string, string>("DebridementRequired", WoundDebridementRequired),
                new KeyValuePair<string, string>("WoundMeasurementDate", WoundMeasurementDate),
                new KeyValuePair<string, string>("WoundLength", WoundLength.field.Value),
                new KeyValuePair<string, string>("WoundWidth", WoundWidth.field.Value),
                new KeyValuePair<string, string>("WoundDepth", WoundDepth.field.Value),
                new KeyValuePair<string, string>("WoundBedTotal", WoundBedTotal),
                new KeyValuePair<string, string>("WoundBrightRedTissue", WoundBrightRedTissue),
                new KeyValuePair<string, string>("WoundDullTissue", WoundDullTissue),
                new KeyValuePair<string, string>("WoundWhiteTissue", WoundWhiteTissue),
                new KeyValuePair<string, string>("WoundYellowSlough", WoundYellowSlough),
                new KeyValuePair<string, string>("WoundBlackEschar", WoundBlackEschar),
                new KeyValuePair<string, string>("WoundRedTissue", WoundRedTissue),
                new KeyValuePair<string, string>("WoundExudateAmount", WoundExudateAmount),
                new KeyValuePair<string, string>("WoundExudateAppearance", WoundExudateAppearance),
                new KeyValuePair<string, string>("WoundThickness", WoundThickness),
                new KeyValuePair<string, string>("WoundMuscleExposed", WoundMuscleExposed),
                new KeyValuePair<string, string>("WoundTunnelingPresent", WoundTunnelingPresent),
                new KeyValuePair<string, string>("WoundTunnelingLocation1Depth", WoundTunnelingLocation1Depth),
                new KeyValuePair<string, string>("WoundTunnelingLocation1Area", WoundTunnelingLocation1Area),
                new KeyValuePair<string, string>("WoundTunnelingLocation2Depth", WoundTunnelingLocation2Depth),
                new KeyValuePair<string, string>("WoundTunnelingLocation2Area", WoundTunnelingLocation2Area),
                new KeyValuePair<string, string>("WoundUnderminingPresent", WoundUnderminingPresent),
                new KeyValuePair<string, string>("WoundUnderminingLocation1Depth", WoundUnderminingLocation1Depth),
                new KeyValuePair<string, string>("WoundUnderminingLocation1Area", WoundUnderminingLocation1Area),
                new KeyValuePair<string, string>("WoundUnderminingLocation2Depth", WoundUnderminingLocation2Depth),
                new KeyValuePair<string, string>("WoundUnderminingLocation2Area", WoundUnderminingLocation2Area),
            };
        }
        /// <summary>
        /// Joins the items with ", " by prefixing each one and then stripping the first separator.
        /// ["a","b"] builds ", a, b" and returns "a, b", and an empty list returns string.Empty.
        /// With ["","b"] the string ", , b" loses only one prefix and comes back as ", b". A null
        /// list throws.
        /// </summary>
        string getCommaSeparate(List<string> stringList)
        {
            string value = string.Empty;

            for (int i = 0; i < stringList.Count; i++)
                value += ", " + stringList[i];

            if (value.StartsWith(", "))
                value = value.Remove(0, 2);
            return value;
        }
        /// <summary>
        /// Clears the location error flags, runs each field's own validator, applies cross-field
        /// rules to the tissue total and to the tunneling and undermining locations, then asks the
        /// parent to scroll to the first field in error. It returns false at the first field
        /// ScrollIfError reports, true when none reports or when _parentPage is null, and false if
        /// any step throws. It awaits nothing, so it finishes synchronously.
        /// </summary>
        public async Task<bool> Validate(CreateOrderTherapyPageClinicalInfo _parentPage)
        {
            try
            {
                #region local variables
                CreateOrderTherapyPageClinicalInfo WParent;

                #endregion

                #region reset error display

                // Tunneling 1
                this.Tunneling1Position.inError = false;
                // These eight flags are reset because the location rules below only ever set them
                // to true; without the reset, a location the user has since fixed would stay
                // flagged from an earlier run.
                this.Tunneling1Depth.inError = false;

                // Tunneling 2
                this.Tunneling2Position.inError = false;
                this.Tunneling2Depth.inError = false;

                // Undermining depths
                this.Undermining1Depth.inError = false;
                this.Undermining2Depth.inError = false;

                // Undermining positions
                this.Undermining1Position.inError = false;
                this.Undermining2Position.inError = false;
                #endregion

                #region initialize variables.
                WParent = _parentPage;
                #endregion

				#region Page specific validation 
				// The measurement date is always validated. The three dimensions are validated
				// only once the group is started, meaning a date other than tomorrow or any of
				// length, width or depth filled in. With only width typed, all three run their
				// validators.
				this.MeasurementDate.Validate();
				if (this.MeasurementDate.Value != DateTime.Now.Date.AddDays(1) || !string.IsNullOrEmpty(this.WoundLength.field.Value) || !string.IsNullOrEmpty(this.WoundWidth.field.Value) || !string.IsNullOrEmpty(this.WoundDepth.field.Value))
				{
					this.WoundLength.Validate();
					this.WoundWidth.Validate();
					this.WoundDepth.Validate();
				}
				#endregion

                #region common fields

                this.WoundAge.Validate(true);

                #endregion

                #region wound type

                // These validators run on every wound type question whatever type is chosen.
                // Type6Q10 alone uses ValidateLimit(5).
                this.PrimaryWoundTypePicker.Validate();
                this.Type1Q1.Validate();
                this.Type1Q2.Validate();
                this.Type1Q3.Validate();
                this.Type1Q4.Validate();
                this.Type3Q5.Validate();
                this.Type4Q6.Validate();
                this.Type4Q7.Validate();
                this.Type5Q8.Validate();
                this.Type6Q9.Validate();
                this.Type6Q10.ValidateLimit(5);
                this.Type6Q11.Validate();
                #endregion

                #region common fields

                this.WoundLocation.Validate();
                this.WoundLocationasWritten.Validate();
                #endregion

                #region eschar & debridement

                this.DebridementDate.Validate();
                this.DebridementType.Validate();
                this.DescribeOther.Validate();
                #endregion

                #region undermining
                // Only Undermining1Position and Tunneling1Position run their own Validate; the
                // location-2 positions are covered by the cross-field rules below.
                this.Undermining1Depth.Validate();
                this.Undermining2Depth.Validate(true);
                this.Undermining1Position.Validate();

                #endregion

                #region tunneling
                this.Tunneling1Depth.Validate();
                this.Tunneling2Depth.Validate(true);
                this.Tunneling1Position.Validate();

                #endregion

                #region wound description

                // This is the same sum WoundBedChanged shows. A total of 0 passes, and any other
                // total must be exactly 100: 50 + 30 + 10 = 90 sets the error, 50 + 30 + 20 = 100
                // clears it. WoundBedChanged flags only totals above 100 while the user edits, so
                // 90 first shows as an error here.
                int total = this.BeefyWound.Value + this.DullWound.Value + this.YellowWound.Value + this.WhiteWound.Value + this.DullRedTissue.Value + this.EscharWound.Value;

                if (total == 0)
                {
                    this.BedAppearanceTotal.inError = false;
                }
                else if (total != 100)
                {
                    this.BedAppearanceTotal.inError = true;
                }
                else
                {
                    this.BedAppearanceTotal.inError = false;
                }
                //WoundPresentLogic
                if (this.Tunneling.Value.Equals("Yes"))
                {
                    // With Tunneling "Yes", location 1 is required. If both depth and position are
                    // empty, both are flagged; if only one is filled, the missing one is flagged.
                    // For example, depth "2.0" with position 0 flags just Tunneling1Position.
                    if (string.IsNullOrEmpty(Tunneling1Depth.field.Value) && Tunneling1Position.Value == 0)
                    {
                        Tunneling1Depth.inError = true;
                        Tunneling1Position.inError = true;
                    }
                    if ((!string.IsNullOrEmpty(Tunneling1Depth.field.Value) && Tunneling1Position.Value == 0))
                    {
                        Tunneling1Position.inError = true;
                    }
                    if ((string.IsNullOrEmpty(Tunneling1Depth.field.Value) && Tunneling1Position.Value > 0))
                    {
                        Tunneling1Depth.inError = true;
                    }
                    // Location 2 is optional: both empty passes, but a half-filled location flags
                    // the missing half.
                    if ((!string.IsNullOrEmpty(Tunneling2Depth.field.Value) && Tunneling2Position.Value == 0))
                    {
                        Tunneling2Position.inError = true;
                    }
                    if ((string.IsNullOrEmpty(Tunneling2Depth.field.Value) && Tunneling2Position.Value > 0))
                    {
                        Tunneling2Depth.inError = true;
                    }
                }
                //UnderminingLogic

                if (this.Undermining.Value.Equals("Yes"))
                {
                    // Undermining uses the same rules with a LowerValue of -1 as the unset
                    // position, and location 1 becomes required once Undermining is "Yes".
                    if (string.IsNullOrEmpty(Undermining1Depth.field.Value) && Undermining1Position.LowerValue == -1)
                    {
                        Undermining1Depth.inError = true;
                        Undermining1Position.inError = true;
                    }
                    if ((!string.IsNullOrEmpty(Undermining1Depth.field.Value) && Undermining1Position.LowerValue == -1))
                    {
                        Undermining1Position.inError = true;
                    }
                    if ((string.IsNullOrEmpty(Undermining1Depth.field.Value) && Undermining1Position.LowerValue > -1))
                    {
                        Undermining1Depth.inError = true;
                    }
                    // For location 2, a filled depth also needs position text. LowerValue -1 or an
                    // empty _myfield text flags the position, whatever IsUpdated says.
                    if ((!string.IsNullOrEmpty(Undermining2Depth.field.Value)))
                    {
                        if (Undermining2Position.LowerValue == -1 || string.IsNullOrEmpty(Undermining2Position._myfield.field.Value))
                        {
                            Undermining2Position.inError = true;
                        }
                    }
                    if ((string.IsNullOrEmpty(Undermining2Depth.field.Value) && Undermining2Position.LowerValue > -1))
                    {
                        Undermining2Depth.inError = true;
                    }
                }

                #endregion

                #region error Focus Management

                // Walks the fields in a fixed order and stops at the first one ScrollIfError
                // reports. Errors further down stay set but are not scrolled to until the earlier
                // one is cleared. With WParent null this block is skipped and true is returned
                // even if flags were set.
                if (WParent != null)
                {
                    if (WParent.ScrollIfError(this.PrimaryWoundTypePicker))
                        return false;
                    if (WParent.ScrollIfError(this.Type1Q1))
                        return false;
                    if (WParent.ScrollIfError(this.Type1Q2))
                        return false;
                    if (WParent.ScrollIfError(this.Type1Q3))
                        return false;
                    if (WParent.ScrollIfError(this.Type1Q4))
                        return false;
                    if (WParent.ScrollIfError(this.Type3Q5))
                        return false;
                    if (WParent.ScrollIfError(this.Type4Q6))
                        return false;
                    if (WParent.ScrollIfError(this.Type4Q7))
                        return false;
                    if (WParent.ScrollIfError(this.Type5Q8))
                        return false;
                    if (WParent.ScrollIfError(this.Type6Q9))
                        return false;
                    if (WParent.ScrollIfError(this.Type6Q10))
                        return false;
                    if (WParent.ScrollIfError(this.Type6Q11))
                        return false;

                    if (WParent.ScrollIfError(this.WoundAge))
                        return false;
                    if (WParent.ScrollIfError(this.WoundLocation))
                        return false;
                    if (WParent.ScrollIfError(this.WoundLocationasWritten))
                        return false;

                    if (WParent.ScrollIfError(this.DebridementDate))
                        return false;
                    if (WParent.ScrollIfError(this.DebridementType))
                        return false;
                    if (WParent.ScrollIfError(this.DescribeOther))
                        return false;

                    if (WParent.ScrollIfError(this.MeasurementDate))
                        return false;
                    if (WParent.ScrollIfError(this.WoundLength))
                        return false;
                    if (WParent.ScrollIfError(this.WoundWidth))
                        return false;
                    if (WParent.ScrollIfError(this.WoundDepth))
                        return false;
                    if (WParent.ScrollIfError(this.WoundVolume))
                        return false;
                    if (WParent.ScrollIfError(this.BeefyWound))
                        return false;
                    if (WParent.ScrollIfError(this.DullWound))
                        return false;
                    if (WParent.ScrollIfError(this.WhiteWound))
                        return false;
                    if (WParent.ScrollIfError(this.YellowWound))
                        return false;
                    if (WParent.ScrollIfError(this.DullRedTissue))
                        return false;
                    if (WParent.ScrollIfError(this.BedAppearanceTotal))
                        return false;

                    if (WParent.ScrollIfError(this.Undermining1Depth))
                        return false;
                    if (WParent.ScrollIfError(this.Undermining2Depth))
                        return false;
                    if (WParent.ScrollIfError(this.Undermining1Position))
                        return false;
                    if (WParent.ScrollIfError(this.Undermining2Position))
                        return false;
                    if (WParent.ScrollIfError(this.Tunneling1Depth))
                        return false;
                    if (WParent.ScrollIfError(this.Tunneling2Depth))
                        return false;
                    if (WParent.ScrollIfError(this.Tunneling1Position))
                        return false;
                    if (WParent.ScrollIfError(this.Tunneling2Position))
                        return false;
                }

                #endregion

                return true;
            }
            catch (Exception)
            {
                // Any exception, for example Equals on a null picker Value, ends validation as
                // failed.
                return false;
            }
        }
        /// <summary>
        /// Sets EscharWound's error and scrolls the parent to it when a parent is given and
        /// isEscharInError is true. It never clears the flag itself; WoundBedChanged does that when
        /// EscharWound changes. Exceptions are swallowed.
        /// </summary>
        public void SpecialEscharValidation(bool isEscharInError, CreateOrderTherapyPageClinicalInfo _parentPage)
        {
            try
            {
                CreateOrderTherapyPageClinicalInfo WParent = _parentPage;

                if (WParent != null)
                {
                    if (isEscharInError)
                    {
                        this.EscharWound.inError = true;
                        WParent.ScrollIfError(this.EscharWound);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Loads picker options from session lookup data. The EscharType list from GetLookUps(2)
        /// feeds every RightTextPickerField question, and the other lists are filtered from
        /// App.SessionState.Lookups.Lookup by upper-cased LookupType and ordered by LookupSort.
        /// There is no await, so it runs synchronously; a failure is written to the console, and
        /// pickers not yet filled get no new options.
        /// </summary>
        public async void Populate()
        {
            try
            {

                #region TextPickerField Options

                List<LookupItem> EscharType = GetLookUps(2);
                GetLookUps(3);
                List<LookupItem> DebridementTypeList = new List<LookupItem>();
                List<LookupItem> WoundAllThatApply = new List<LookupItem>();
                List<LookupItem> WoundLocationTherapy = new List<LookupItem>();
                List<LookupItem> ExudateAmountList = new List<LookupItem>();
                List<LookupItem> ExudateAppearanceList = new List<LookupItem>();

                // Debrided is filled before the lists below are built, so a failure while
                // filtering still leaves Debrided with options.
                Debrided.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(EscharType, true));
                // Each list is a fresh filter over the whole session lookup table. Upper-casing
                // the stored LookupType makes the match ignore its case, and a null LookupType
                // throws here and lands in the catch.
                DebridementTypeList = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "DEBRIDEMENT_TYPE").OrderBy(x => x.LookupSort).ToList();
                WoundAllThatApply = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "WOUND_TYPE_THERAPY").OrderBy(x => x.LookupSort).ToList();
                WoundLocationTherapy = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "WOUND_LOCATION_THERAPY").OrderBy(x => x.LookupSort).ToList();
                ExudateAmountList = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "WOUND_EXUDATE_AMOUNT_TYPE").OrderBy(x => x.LookupSort).ToList();
                ExudateAppearanceList = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "WOUND_EXUDATE_APPEARANCE_TYPE_XF").OrderBy(x => x.LookupSort).ToList();
                IsEscharPresent.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(EscharType, true));
                DebridementType.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(DebridementTypeList, true));
                AreSerialDebidements.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(EscharType, true));
                WoundLocation.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(WoundLocationTherapy, true));
                Tunneling.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(EscharType, true));
                Undermining.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(EscharType, true));
                ExudateAmount.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(ExudateAmountList, true));
                ExudateAppearance.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(ExudateAppearanceList, true));
                IsFullThickness.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(EscharType, true));
                IsBoneExposed.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(EscharType, true));

                PrimaryWoundTypePicker.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(WoundAllThatApply, true));
                Type1Q1.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(EscharType, true));
                Type1Q2.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(EscharType, true));
                Type1Q3.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(EscharType, true));
                Type1Q4.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(EscharType, true));
               
                Type3Q5.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(EscharType, true));
                Type4Q6.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(EscharType, true));
                Type4Q7.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(EscharType, true));
                Type5Q8.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(EscharType, true));
                Type6Q9.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(EscharType, true));
                #endregion
            }
            catch (Exception x)
            {
               Console.WriteLine(x.Message);
            }
        }
        /// <summary>
        /// Calls each control's RegisterEvents and subscribes the given accessory handler to its
        /// AccessoryClickedEvent. Length, width and depth also subscribe WoundMeasureChanged, the
        /// six tissue sliders subscribe WoundBedChanged, and the position sliders get
        /// RegisterEvents only. C# events are multicast, so calling this twice without
        /// UnRegisterEvents runs each handler twice per event.
        /// </summary>
        public void RegisterEvents(EventHandler<AccessoryEventArgs> OnAccessoryClickedEvent)
        {
            if (this.PrimaryWoundTypePicker != null)
            {
                this.PrimaryWoundTypePicker.RegisterEvents();
                this.PrimaryWoundTypePicker.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (this.Type6Q11 != null)
            {
                this.Type6Q11.RegisterEvents();
                this.Type6Q11.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (this.Type6Q10 != null)
            {
                this.Type6Q10.RegisterEvents();
                this.Type6Q10.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (this.Type1Q1 != null)
            {
                this.Type1Q1.RegisterEvents();
                this.Type1Q1.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (this.Type1Q2 != null)
            {
                this.Type1Q2.RegisterEvents();
                this.Type1Q2.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (this.Type1Q3 != null)
            {
                this.Type1Q3.RegisterEvents();
                this.Type1Q3.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (this.Type1Q4 != null)
            {
                this.Type1Q4.RegisterEvents();
                this.Type1Q4.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (this.Type3Q5 != null)
            {
                this.Type3Q5.RegisterEvents();
                this.Type3Q5.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (this.Type4Q6 != null)
            {
                this.Type4Q6.RegisterEvents();
                this.Type4Q6.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (this.Type4Q7 != null)
            {
                this.Type4Q7.RegisterEvents();
                this.Type4Q7.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (this.Type5Q8 != null)
            {
                this.Type5Q8.RegisterEvents();
                this.Type5Q8.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (this.Type6Q9 != null)
            {
                this.Type6Q9.RegisterEvents();
                this.Type6Q9.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (this.WoundLocation != null)
            {
                this.WoundLocation.RegisterEvents();
                this.WoundLocation.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (this.WoundLocationasWritten != null)
            {
                this.WoundLocationasWritten.RegisterEvents();
                this.WoundLocationasWritten.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (this.IsEscharPresent != null)
            {
                this.IsEscharPresent.RegisterEvents();
                this.IsEscharPresent.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (this.Debrided != null)
            {
                this.Debrided.RegisterEvents();
                this.Debrided.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (this.AreSerialDebidements != null)
            {
                this.AreSerialDebidements.RegisterEvents();
                this.AreSerialDebidements.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (this.DebridementDate != null)
            {
                this.DebridementDate.RegisterEvents();
                this.DebridementDate.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (this.DebridementType != null)
            {
                this.DebridementType.RegisterEvents();
                this.DebridementType.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (this.MeasurementDate != null)
            {
                this.MeasurementDate.RegisterEvents();
                this.MeasurementDate.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (this.WoundLength != null)
            {
                this.WoundLength.RegisterEvents();
                this.WoundLength.AccessoryClickedEvent += OnAccessoryClickedEvent;
                // A change to any of the three dimensions recomputes the volume from all three.
                this.WoundLength.ValueChangedEvent += WoundMeasureChanged;
            }
            if (this.WoundWidth != null)
            {
                this.WoundWidth.RegisterEvents();
                this.WoundWidth.AccessoryClickedEvent += OnAccessoryClickedEvent;
                this.WoundWidth.ValueChangedEvent += WoundMeasureChanged;
            }
            if (this.WoundDepth != null)
            {
                this.WoundDepth.RegisterEvents();
                this.WoundDepth.AccessoryClickedEvent += OnAccessoryClickedEvent;
                this.WoundDepth.ValueChangedEvent += WoundMeasureChanged;
            }
            if (this.WoundAge != null)
            {
                this.WoundAge.RegisterEvents();
                this.WoundAge.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (this.BeefyWound != null)
            {
                this.BeefyWound.RegisterEvents();
                // Each tissue slider recomputes the total, and the sender tells WoundBedChanged
                // whether to clear EscharWound's error.
                this.BeefyWound.OnCustomSliderValueChanged += WoundBedChanged;
            }
            if (this.DullWound != null)
            {
                this.DullWound.RegisterEvents();
                this.DullWound.OnCustomSliderValueChanged += WoundBedChanged;
            }
            if (this.WhiteWound != null)
            {
                this.WhiteWound.RegisterEvents();
                this.WhiteWound.OnCustomSliderValueChanged += WoundBedChanged;
            }
            if (this.YellowWound != null)
            {
                this.YellowWound.RegisterEvents();
                this.YellowWound.OnCustomSliderValueChanged += WoundBedChanged;
            }
            if (this.EscharWound != null)
            {
                this.EscharWound.RegisterEvents();
                this.EscharWound.OnCustomSliderValueChanged += WoundBedChanged;
            }
            if (this.DullRedTissue != null)
            {
                this.DullRedTissue.RegisterEvents();
                this.DullRedTissue.OnCustomSliderValueChanged += WoundBedChanged;
            }
            if (this.IsBoneExposed != null)
            {
                this.IsBoneExposed.RegisterEvents();
                this.IsBoneExposed.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (this.IsFullThickness != null)
            {
                this.IsFullThickness.RegisterEvents();
                this.IsFullThickness.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (this.Tunneling != null)
            {
                this.Tunneling.RegisterEvents();
                this.Tunneling.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (this.Tunneling1Depth != null)
            {
                this.Tunneling1Depth.RegisterEvents();
                this.Tunneling1Depth.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            // Position sliders get their own RegisterEvents but no accessory handler.
            if (this.Tunneling1Position != null)
            {
                this.Tunneling1Position.RegisterEvents();
            }
            if (this.Tunneling2Depth != null)
            {
                this.Tunneling2Depth.RegisterEvents();
                this.Tunneling2Depth.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (this.Tunneling2Position != null)
            {
                this.Tunneling2Position.RegisterEvents();
            }
            if (this.Undermining != null)
            {
                this.Undermining.RegisterEvents();
                this.Undermining.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (this.Undermining1Depth != null)
            {
                this.Undermining1Depth.RegisterEvents();
                this.Undermining1Depth.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (this.Undermining1Position != null)
            {
                this.Undermining1Position.RegisterEvents();
            }
            if (this.Undermining2Depth != null)
            {
                this.Undermining2Depth.RegisterEvents();
                this.Undermining2Depth.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (this.Undermining2Position != null)
            {
                this.Undermining2Position.RegisterEvents();
            }
            if (this.ExudateAmount != null)
            {
                this.ExudateAmount.RegisterEvents();
                this.ExudateAmount.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (this.ExudateAppearance != null)
            {
                this.ExudateAppearance.RegisterEvents();
                this.ExudateAppearance.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
        }
        /// <summary>
        /// Mirrors RegisterEvents over the same controls. Pass the same handler that was
        /// registered, because removal matches a delegate by target and method; removing a handler
        /// that is not subscribed does nothing.
        /// </summary>
        public void UnRegisterEvents(EventHandler<AccessoryEventArgs> OnAccessoryClickedEvent)
        {
            if (this.PrimaryWoundTypePicker != null)
            {
                this.PrimaryWoundTypePicker.UnRegisterEvents();
                this.PrimaryWoundTypePicker.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.Type6Q11 != null)
            {
                this.Type6Q11.UnRegisterEvents();
                this.Type6Q11.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.Type6Q10 != null)
            {
                this.Type6Q10.UnRegisterEvents();
                this.Type6Q10.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.Type1Q1 != null)
            {
                this.Type1Q1.UnRegisterEvents();
                this.Type1Q1.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.Type1Q2 != null)
            {
                this.Type1Q2.UnRegisterEvents();
                this.Type1Q2.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.Type1Q3 != null)
            {
                this.Type1Q3.UnRegisterEvents();
                this.Type1Q3.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.Type1Q4 != null)
            {
                this.Type1Q4.UnRegisterEvents();
                this.Type1Q4.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.Type3Q5 != null)
            {
                this.Type3Q5.UnRegisterEvents();
                this.Type3Q5.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.Type4Q6 != null)
            {
                this.Type4Q6.UnRegisterEvents();
                this.Type4Q6.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.Type4Q7 != null)
            {
                this.Type4Q7.UnRegisterEvents();
                this.Type4Q7.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.Type5Q8 != null)
            {
                this.Type5Q8.UnRegisterEvents();
                this.Type5Q8.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.Type6Q9 != null)
            {
                this.Type6Q9.UnRegisterEvents();
                this.Type6Q9.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.WoundLocation != null)
            {
                this.WoundLocation.UnRegisterEvents();
                this.WoundLocation.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.WoundLocationasWritten != null)
            {
                this.WoundLocationasWritten.UnRegisterEvents();
                this.WoundLocationasWritten.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.IsEscharPresent != null)
            {
                this.IsEscharPresent.UnRegisterEvents();
                this.IsEscharPresent.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.Debrided != null)
            {
                this.Debrided.UnRegisterEvents();
                this.Debrided.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.AreSerialDebidements != null)
            {
                this.AreSerialDebidements.UnRegisterEvents();
                this.AreSerialDebidements.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.DebridementDate != null)
            {
                this.DebridementDate.UnRegisterEvents();
                this.DebridementDate.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.DebridementType != null)
            {
                this.DebridementType.UnRegisterEvents();
                this.DebridementType.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.MeasurementDate != null)
            {
                this.MeasurementDate.UnRegisterEvents();
                this.MeasurementDate.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.WoundLength != null)
            {
                this.WoundLength.UnRegisterEvents();
                this.WoundLength.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                this.WoundLength.ValueChangedEvent -= WoundMeasureChanged;
            }
            if (this.WoundWidth != null)
            {
                this.WoundWidth.UnRegisterEvents();
                this.WoundWidth.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                this.WoundWidth.ValueChangedEvent -= WoundMeasureChanged;
            }
            if (this.WoundDepth != null)
            {
                this.WoundDepth.UnRegisterEvents();
                this.WoundDepth.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                this.WoundDepth.ValueChangedEvent -= WoundMeasureChanged;
            }
            if (this.WoundAge != null)
            {
                this.WoundAge.UnRegisterEvents();
                this.WoundAge.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.BeefyWound != null)
            {
                this.BeefyWound.UnRegisterEvents();
                this.BeefyWound.OnCustomSliderValueChanged -= WoundBedChanged;
            }
            if (this.DullWound != null)
            {
                this.DullWound.UnRegisterEvents();
                this.DullWound.OnCustomSliderValueChanged -= WoundBedChanged;
            }
            if (this.WhiteWound != null)
            {
                this.WhiteWound.UnRegisterEvents();
                this.WhiteWound.OnCustomSliderValueChanged -= WoundBedChanged;
            }
            if (this.YellowWound != null)
            {
                this.YellowWound.UnRegisterEvents();
                this.YellowWound.OnCustomSliderValueChanged -= WoundBedChanged;
            }
            if (this.EscharWound != null)
            {
                this.EscharWound.UnRegisterEvents();
                this.EscharWound.OnCustomSliderValueChanged -= WoundBedChanged;
            }
            if (this.DullRedTissue != null)
            {
                this.DullRedTissue.UnRegisterEvents();
                this.DullRedTissue.OnCustomSliderValueChanged -= WoundBedChanged;
            }
            if (this.IsBoneExposed != null)
            {
                this.IsBoneExposed.UnRegisterEvents();
                this.IsBoneExposed.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.IsFullThickness != null)
            {
                this.IsFullThickness.UnRegisterEvents();
                this.IsFullThickness.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.Tunneling != null)
            {
                this.Tunneling.UnRegisterEvents();
                this.Tunneling.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.Tunneling1Depth != null)
            {
                this.Tunneling1Depth.UnRegisterEvents();
                this.Tunneling1Depth.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.Tunneling1Position != null)
            {
                this.Tunneling1Position.UnRegisterEvents();
            }
            if (this.Tunneling2Depth != null)
            {
                this.Tunneling2Depth.UnRegisterEvents();
                this.Tunneling2Depth.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.Tunneling2Position != null)
            {
                this.Tunneling2Position.UnRegisterEvents();
            }
            if (this.Undermining != null)
            {
                this.Undermining.UnRegisterEvents();
                this.Undermining.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.Undermining1Depth != null)
            {
                this.Undermining1Depth.UnRegisterEvents();
                this.Undermining1Depth.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.Undermining1Position != null)
            {
                this.Undermining1Position.UnRegisterEvents();
            }
            if (this.Undermining2Depth != null)
            {
                this.Undermining2Depth.UnRegisterEvents();
                this.Undermining2Depth.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.Undermining2Position != null)
            {
                this.Undermining2Position.UnRegisterEvents();
            }
            if (this.ExudateAmount != null)
            {
                this.ExudateAmount.UnRegisterEvents();
                this.ExudateAmount.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (this.ExudateAppearance != null)
            {
                this.ExudateAppearance.UnRegisterEvents();
                this.ExudateAppearance.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
        }
        /// <summary>
        /// Recomputes the tissue total on every slider change. "#####" renders 0 as an empty
        /// string, so a sum of 0 is written as "0". Only a sum above 100 is flagged here: 60 + 50 =
        /// 110 shows "110" with the error set, while 80 shows no error until Validate requires
        /// exactly 100.
        /// </summary>
        private void WoundBedChanged(object sender, EventArgs e)
        {
            try
            {
                int r = this.BeefyWound.Value + this.DullWound.Value + this.YellowWound.Value + this.WhiteWound.Value + this.EscharWound.Value + this.DullRedTissue.Value;
                this.BedAppearanceTotal.field.Value = r.ToString("#####");
                if (r <= 0)
                {
                    this.BedAppearanceTotal.field.Value = "0";
                }
                if (r > 100)
                {
                    this.BedAppearanceTotal.inError = true;
                }
                else
                {
                    this.BedAppearanceTotal.inError = false;
                }
            }
            catch
            {
                // On any failure the total is blanked and its error cleared rather than left
                // showing an old value.
                this.BedAppearanceTotal.field.Value = string.Empty;
                this.BedAppearanceTotal.inError = false;
            }

            try
            {
                // Moving the eschar slider clears any error SpecialEscharValidation set on it, and
                // the other sliders leave that flag alone. The as-cast gives null for a sender
                // that is not a SliderWithUnits, which then does not match.
                if (sender != null && (sender as SliderWithUnits) == EscharWound)
                {
                    EscharWound.inError = false;
                }
            }
            catch (Exception)
            {
            }
        }

        private void WoundMeasureChanged(object sender, EventArgs e)
        {
            try
            {
                double volume = Convert.ToDouble(WoundLength.field.Value) * Convert.ToDouble(WoundWidth.field.Value) * Convert.ToDouble(WoundDepth.field.Value);
                WoundVolume.field.Value = volume.ToString("#####.#");
                double result = Convert.ToDouble(WoundLength.field.Value) * Convert.ToDouble(WoundWidth.field.Value) * Convert.ToDouble(WoundDepth.field.Value);
                // The field is shown only when the product is positive and all three texts are
                // non-null, so a zero volume, which "#####.#" renders as an empty string, stays
                // hidden.
                WoundVolume.IsVisible = (result > 0 && WoundLength.field.Value != null && WoundWidth.field.Value != null && WoundDepth.field.Value != null) ? true : false;
            }
            catch
            {
                WoundVolume.field.Value = string.Empty;
                WoundVolume.IsVisible = false;
            }
        }
    }
}
