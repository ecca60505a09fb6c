/*
 * Builds every input control of a wound assessment form and sets up which ones appear, then hands
 * the finished controls to the page's other setup methods. Visibility is never set by event
 * handlers here. Each dependent control instead takes a picker or switch as its BindingContext and
 * binds IsVisible one way to that source's Value, so the conditions form a tree rooted at
 * VacInUsePicker. One branch, converted with NoText, holds a short measurements section in
 * WATypeNoStackLayout. The YesText branch, WATypeYesStackLayout, holds debridement, dimensions,
 * tissue percentages, tunneling, undermining, exposed structures, exudate, comorbidities, eschar,
 * holds and resumption details. Most controls land in page fields styled from ThemeColor; only
 * after all of them exist does the method call SetCommonControls, Setlayout and
 * PopulateDataForWAtypes, in that order.
 */
using System;
using beldeLin.Controls;
using System.Collections.Generic;
using Xamarin.Forms;
using beldeLin.Styles;
using beldeLin.Languages;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace belroRel
{
    public partial class SolreVexCreatePatientWoundPage
    {
        /// <summary>
        /// Assigns the page fields used by SetCommonControls, Setlayout and PopulateDataForWAtypes,
        /// so it has to run before any code reads them. Running it again builds a new set of
        /// controls and bindings and replaces the references held in the fields.
        /// </summary>
        void SetCommonUIForWATypes()
        {
            #region Scope Of Service for Advance Plus Code

            // The two dates after the style arguments bound the selectable range, the same slots
            // that take minDate and maxDate further down. With today as day D, this picker allows
            // D-60 through D.
            DCDateField = new AdvancedDatePickerField(DiscontinueDateText, PickerFieldTypeStyle.Style1, PickerFieldTypeStyle.Style2, PickerFieldTypeViewStyle.Style1, DateTime.Now.Date.AddDays(-60), DateTime.Now.Date, "PickerDateFormat")
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
            };

            // Both the unselected marker and the starting value are tomorrow, D+1, one day past
            // this picker's maximum of today, so the field starts on a date the user cannot pick.
            // DebridementDate and TherapyResumptionMeasurementDate repeat this against the same
            // maximum.
            DCDateField.UnselectedDateValue = DateTime.Now.Date.AddDays(1);
            DCDateField.Value = DateTime.Now.Date.AddDays(1);
            DCDateField.KeyboardAccesoryThemeColor = ThemeColor;
            // The binding path is a property name string resolved on the BindingContext at run
            // time. IsVisible is recomputed whenever VacInUsePicker reports a change to that
            // property, with the value passed through IsLookupTypeConverter built with NoText.
            DCDateField.BindingContext = VacInUsePicker;
            DCDateField.SetBinding(IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(NoText)));

            DCReason = new TextPickerField(CreateAssessmentDischaregReason, PickerFieldTypeStyle.Style1, PickerFieldTypeStyle.Style2, PickerFieldTypeViewStyle.Style1, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            // Uses the same source and converter as DCDateField, so the discontinue date and
            // reason always appear and disappear together.
            DCReason.BindingContext = VacInUsePicker;
            DCReason.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(NoText)));

            #endregion

            #region Is Wound measurements done or not?  and measurement dates

            MWPWoundDimensionsHeader = new Header(SolreVexCreateAssessmentWoundDimensionsHeader,true, LabelTypeStyle.Style4, LabelTypeViewStyle.Style2);
            MWPWoundDimensionsHeader.Margin = new Thickness(0, 0, 0, 0);

            // The title is a hand-built Label so it can share a horizontal row with the info icon.
            // Colour, size 16, transparent background and margins are set explicitly to match the
            // section headers.
            Label headerText = new Label { Text = Internationalization.Translate(SolreVexCreateAssessmentWoundDimensionsHeader), TextColor = IonColors.HeaderColor };
            headerText.BackgroundColor = Color.Transparent;
            headerText.FontSize = 16;
            // iOS loads a bundled font by its font name and Android by its asset file name, which
            // is why the string is chosen from Device.RuntimePlatform.
            headerText.FontFamily = Device.RuntimePlatform == "iOS" ? "Gesta-Medium" : "GestaMedium.otf";
            headerText.Margin = new Thickness(0, 10, 0, 5);

            // Visibility is decided once from InfoText by plain assignment, not by binding. If
            // InfoText changes after this point, the icon is not shown or hidden to match.
            Image imgInfo = new Image
            {
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Center,
                Source = ImageSource.FromFile("info.png"),
                Margin = new Thickness(0, 5, 110, 5),
                WidthRequest = 25,
                HeightRequest = 25,
                IsVisible = !string.IsNullOrEmpty(InfoText) ? true : false
            };

            // The row places title then icon from left to right. This row and
            // MWPWoundDimensionsFrame are the two children of WATypeNoStackLayout.
            MWPWoundDimensionsStackLayout = new StackLayout() { Margin = new Thickness(18, 10, 0, 0), Orientation = StackOrientation.Horizontal, Children = { headerText, imgInfo } };

            // A single tap on the icon opens the info text. The handler checks InfoText again at
            // tap time, so an empty value at that moment shows nothing.
            var debrideInfo = new TapGestureRecognizer();
            debrideInfo.NumberOfTapsRequired = 1;
            debrideInfo.Tapped += async (sender, e) =>
            {
                if (!string.IsNullOrEmpty(InfoText))
                {
                    // The text passes through GetReliableText first and is then shown in an
                    // untitled OK alert using the page's ThemeColor.
                    DisplayOKAlertWithoutTitle(GetReliableText(InfoText), ThemeColor);
                }
            };
            // The recognizer is attached only to the image, so tapping the title label next to it
            // does nothing.
            imgInfo.GestureRecognizers.Add(debrideInfo);

            // Second level of the NoText branch. This picker's Value, converted with YesText,
            // decides whether the measurement date and the four measurement entries below are
            // shown.
            MWPWoundDimensionPicker = new RightTextPickerField(Internationalization.Translate(WoundMeasurementsText), PickerFieldTypeStyle.Style1, PickerFieldTypeStyle.Style2, PickerFieldTypeViewStyle.Style1, true)
            {
                HiddenTopSeparator = false,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            // The range comes from the page's minDate and maxDate fields, read once here, so they
            // must already hold the intended bounds when this method runs. MeasurementDate in the
            // YesText branch reads the same two fields.
            MWPMeasurementDate = new AdvancedDatePickerField(SolreVexCreateAssessmentWoundMeasurementDate, PickerFieldTypeStyle.Style1, PickerFieldTypeStyle.Style2, PickerFieldTypeViewStyle.Style1, minDate, maxDate, "PickerDateFormat")
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,

            };
            MWPMeasurementDate.UnselectedDateValue = DateTime.Now.Date.AddDays(1);
            MWPMeasurementDate.Value = DateTime.Now.Date.AddDays(1);
            MWPMeasurementDate.KeyboardAccesoryThemeColor = ThemeColor;

            // The measurement date, length, width, depth and volume all use
            // MWPWoundDimensionPicker with the YesText converter, so one answer shows or hides all
            // five together.
            MWPMeasurementDate.BindingContext = MWPWoundDimensionPicker;
            MWPMeasurementDate.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(YesText)));

            // Length entry uses a numeric keyboard, the bounds 0.1 to 99 and inputLimit 2. Under
            // .NET's custom format "00.0", 7.5 renders as "07.5" and 12.25 as "12.3" (12.2 on
            // runtimes that round to even), always one decimal place. Width and depth repeat these
            // settings.
            MWPWoundLength = new TextEntryFieldWithUnits(SolreVexCreateAssessmentWoundLength, SolreVexCreateAssessmentWoundLengthCaption, "centimeter", EntryFieldTypeStyle.Style6, EntryFieldTypeStyle.Style11, EntryFieldTypeViewStyle.Style2, "")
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
                MinNumericValue = 0.1,
                MaxNumericValue = 99,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            MWPWoundLength.BindingContext = MWPWoundDimensionPicker;
            MWPWoundLength.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(YesText)));

            MWPWoundWidth = new TextEntryFieldWithUnits(SolreVexCreateAssessmentWoundWidth, SolreVexCreateAssessmentWoundWidthCaption, "centimeter", EntryFieldTypeStyle.Style6, EntryFieldTypeStyle.Style11, EntryFieldTypeViewStyle.Style2, "")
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
                MinNumericValue = 0.1,
                MaxNumericValue = 99,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            MWPWoundWidth.BindingContext = MWPWoundDimensionPicker;
            MWPWoundWidth.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(YesText)));

            // Depth is the last of the three dimension entries, so its return key is Done where
            // length and width use Next.
            MWPWoundDepth = new TextEntryFieldWithUnits(SolreVexCreateAssessmentWoundDepth, SolreVexCreateAssessmentWoundDepthCaption, "centimeter", EntryFieldTypeStyle.Style6, EntryFieldTypeStyle.Style11, EntryFieldTypeViewStyle.Style2, "")
            {
                Keyboard = Keyboard.Numeric,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Done,
                inputLimit = 2,
                TextAlignment = iOnTextAlignment.Center,
                NumericFormat = "00.0",
                MinNumericValue = 0.1,
                MaxNumericValue = 99,
                KeyboardAccesoryThemeColor = ThemeColor
            };
            MWPWoundDepth.BindingContext = MWPWoundDimensionPicker;
            MWPWoundDepth.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(YesText)));

            // Volume is created disabled and hidden, with bounds 0 to 99999999. It passes Style6
            // for both entry style arguments, unlike the dimension entries' Style6 and Style11.
            // Under .NET's "########.###", 12.5 renders as "12.5", but 0 renders as an empty
            // string, because # places print no insignificant zeros.
            MWPWoundVolume = new TextEntryFieldWithUnits(SolreVexCreateAssessmentWoundVolumeCaption, SolreVexCreateAssessmentWoundVolumeCaption, "cubiccentimeter", EntryFieldTypeStyle.Style6, EntryFieldTypeStyle.Style6, EntryFieldTypeViewStyle.Style2, "")
            {
                Keyboard = Keyboard.Numeric,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 2,
                TextAlignment = iOnTextAlignment.Center,
                NumericFormat = "########.###",
                MinNumericValue = 0.0,
                MaxNumericValue = 99999999,
                KeyboardAccesoryThemeColor = ThemeColor,
                IsEnabled = false,
                IsVisible = false
            };

            // Overwrites the unit label inside the constructed control with the translated
            // "centimeter" text plus the page's cubic suffix. This reaches through
            // fieldUnit.myLabel after construction instead of using the unit key passed to the
            // constructor.
            MWPWoundVolume.fieldUnit.myLabel.Text = Internationalization.Translate("centimeter") + cubic;

            // BindingContext is set before SetBinding, so the binding takes effect as soon as it
            // is applied. The IsVisible = false from the initializer lasts only until then, and
            // from then on the field follows the same YesText answer as length, width and depth.
            MWPWoundVolume.BindingContext = MWPWoundDimensionPicker;
            MWPWoundVolume.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(YesText)));

            MWPWoundDimensionsFrame = new ContentFrame(new List<View> {
                MWPWoundDimensionPicker,
                MWPMeasurementDate,
                MWPWoundLength,
                MWPWoundWidth,
                MWPWoundDepth,
                MWPWoundVolume
            });

            // The whole NoText section, title row over measurements frame, is shown or hidden as
            // one unit by the binding below.
            WATypeNoStackLayout = new StackLayout
            {
                Children = {
                    MWPWoundDimensionsStackLayout,
                    MWPWoundDimensionsFrame
                }
            };

            // This is the counterpart of WATypeYesStackLayout: it has the same source,
            // VacInUsePicker, but its converter is built with NoText instead of YesText.
            WATypeNoStackLayout.BindingContext = VacInUsePicker;
            WATypeNoStackLayout.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(NoText)));

            #endregion

            #region Is wound debrided?

            // Every section header in the YesText branch binds to VacInUsePicker with YesText.
            // That repeats the condition of the enclosing WATypeYesStackLayout, so each header
            // keeps following the answer wherever it is placed.
            DebridementHeader = new Header(SolreVexCreateAssessmentDebridementHeader, true, LabelTypeStyle.Style4, LabelTypeViewStyle.Style2);
            DebridementHeader.BindingContext = VacInUsePicker;
            DebridementHeader.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(YesText)));

            // Only this switch depends on VacInUsePicker. The debridement date and type below
            // depend on the switch itself.
            Debrided = new LabeledSwitch(SolreVexCreateAssessmentDebridement, SwitchLabelTypeStyle.Style5, SwitchLabelTypeStyle.Disabled, SwitchLabelTypeStyle.Style3)
            {
                HiddenTopSeparator = true,
                SetThemeColor = ThemeColor
            };

            Debrided.BindingContext = VacInUsePicker;
            Debrided.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(YesText)));

            // Same 60-day window as the discontinue date: from D-60 through today, D.
            DebridementDate = new AdvancedDatePickerField(SolreVexCreateAssessmentDebridementDate, PickerFieldTypeStyle.Style1, PickerFieldTypeStyle.Style2, PickerFieldTypeViewStyle.Style1, DateTime.Now.Date.AddDays(-60), DateTime.Now.Date, "PickerDateFormat")
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true
            };

            DebridementDate.UnselectedDateValue = DateTime.Now.Date.AddDays(1);
            DebridementDate.Value = DateTime.Now.Date.AddDays(1);
            DebridementDate.KeyboardAccesoryThemeColor = ThemeColor;

            // Uses no converter, so the switch's Value goes to IsVisible as it is. The debridement
            // type below uses the same unconverted binding, and the two rows follow the switch
            // together.
            DebridementDate.BindingContext = Debrided;
            DebridementDate.SetBinding(IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay));

            // withNext is false on this picker, the last row of the debridement frame. Every other
            // picker built in this method sets it to true.
            DebridementType = new TextPickerField(SolreVexCreateAssessmentDebridementType, PickerFieldTypeStyle.Style1, PickerFieldTypeStyle.Style2, PickerFieldTypeViewStyle.Style1, true)
            {
                withPrev = true,
                withNext = false,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            DebridementType.BindingContext = Debrided;
            DebridementType.SetBinding(IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay));

            // The frame has no binding of its own. It sits in WATypeYesStackLayout, whose binding
            // governs it together with the header and switch bindings.
            DebridementFrame = new ContentFrame(new List<View> {
                Debrided,
                DebridementDate,
                DebridementType
            });

            #endregion

            #region Wound dimensions

            WoundDimensionsHeader = new Header(SolreVexCreateAssessmentWoundDimensionsHeader, true, LabelTypeStyle.Style4, LabelTypeViewStyle.Style2);
            WoundDimensionsHeader.Margin = new Thickness(0, 0, 0, 0);

            // Same title-and-icon row as the measurements section, built from new Label and Image
            // instances, because a Xamarin.Forms view can belong to only one parent layout.
            Label woundDimensionsHeaderText = new Label { Text = Internationalization.Translate(SolreVexCreateAssessmentWoundDimensionsHeader), TextColor = IonColors.HeaderColor };
            woundDimensionsHeaderText.BackgroundColor = Color.Transparent;
            woundDimensionsHeaderText.FontSize = 16;
            woundDimensionsHeaderText.FontFamily = Device.RuntimePlatform == "iOS" ? "Gesta-Medium" : "GestaMedium.otf";
            woundDimensionsHeaderText.Margin = new Thickness(0, 10, 0, 5);

            // As with imgInfo, visibility is taken once from InfoText. This icon's tap handler is
            // attached near the end of the method, after the YesText stack is built.
            Image woundDimensionsInfoImage = new Image
            {
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Center,
                Source = ImageSource.FromFile("info.png"),
                Margin = new Thickness(0, 5, 110, 5),
                WidthRequest = 25,
                HeightRequest = 25,
                IsVisible = !string.IsNullOrEmpty(InfoText)
            };

            WoundDimensionsStackLayout = new StackLayout() { Margin = new Thickness(18, 10, 0, 0), Orientation = StackOrientation.Horizontal, Children = { woundDimensionsHeaderText, woundDimensionsInfoImage } };

            // Unlike MWPMeasurementDate, this date has no visibility binding. It shows whenever
            // woundDimensionsLayout does, and that layout is tied to the YesText answer.
            MeasurementDate = new AdvancedDatePickerField(SolreVexCreateAssessmentWoundMeasurementDate, PickerFieldTypeStyle.Style1, PickerFieldTypeStyle.Style2, PickerFieldTypeViewStyle.Style1, minDate, maxDate, "PickerDateFormat")
            {
                HiddenTopSeparator = true,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true
            };
            MeasurementDate.UnselectedDateValue = DateTime.Now.Date.AddDays(1);
            MeasurementDate.Value = DateTime.Now.Date.AddDays(1);
            MeasurementDate.KeyboardAccesoryThemeColor = ThemeColor;

            // Length, width and depth here repeat the MWP settings: format "00.0", bounds 0.1 to
            // 99, inputLimit 2. They carry no binding, so they appear with the whole dimensions
            // block.
            WoundLength = new TextEntryFieldWithUnits(SolreVexCreateAssessmentWoundLength, SolreVexCreateAssessmentWoundLengthCaption, "centimeter", EntryFieldTypeStyle.Style6, EntryFieldTypeStyle.Style11, EntryFieldTypeViewStyle.Style2, "")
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
                MinNumericValue = 0.1,
                MaxNumericValue = 99,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            WoundWidth = new TextEntryFieldWithUnits(SolreVexCreateAssessmentWoundWidth, SolreVexCreateAssessmentWoundWidthCaption, "centimeter", EntryFieldTypeStyle.Style6, EntryFieldTypeStyle.Style11, EntryFieldTypeViewStyle.Style2, "")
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
                MinNumericValue = 0.1,
                MaxNumericValue = 99,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            WoundDepth = new TextEntryFieldWithUnits(SolreVexCreateAssessmentWoundDepth, SolreVexCreateAssessmentWoundDepthCaption, "centimeter", EntryFieldTypeStyle.Style6, EntryFieldTypeStyle.Style11, EntryFieldTypeViewStyle.Style2, "")
            {
                Keyboard = Keyboard.Numeric,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Done,
                inputLimit = 2,
                TextAlignment = iOnTextAlignment.Center,
                NumericFormat = "00.0",
                MinNumericValue = 0.1,
                MaxNumericValue = 99,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            // This volume entry is disabled and has no binding, so nothing in this method
            // overrides its initial IsVisible = false. MWPWoundVolume differs here, because its
            // binding replaces that value.
            WoundVolume = new TextEntryFieldWithUnits(SolreVexCreateAssessmentWoundVolumeCaption, SolreVexCreateAssessmentWoundVolumeCaption, "cubiccentimeter", EntryFieldTypeStyle.Style6, EntryFieldTypeStyle.Style6, EntryFieldTypeViewStyle.Style2, "")
            {
                Keyboard = Keyboard.Numeric,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 2,
                TextAlignment = iOnTextAlignment.Center,
                NumericFormat = "########.###",
                MinNumericValue = 0.0,
                MaxNumericValue = 99999999,
                KeyboardAccesoryThemeColor = ThemeColor,
                IsEnabled = false,
                IsVisible = false
            };

            // Same unit-label overwrite as MWPWoundVolume: translated "centimeter" plus the cubic
            // suffix.
            WoundVolume.fieldUnit.myLabel.Text = Internationalization.Translate("centimeter") + cubic;

            ContentFrame woundDimensionsFrame = new ContentFrame(new List<View> {
                MeasurementDate,
                WoundLength,
                WoundWidth,
                WoundDepth,
                WoundVolume
            });

            // Groups the title row and frame so the single binding below shows or hides the whole
            // YesText dimensions block.
            StackLayout woundDimensionsLayout = new StackLayout
            {
                Children = {
                    WoundDimensionsStackLayout,
                    woundDimensionsFrame
                }
            };

            woundDimensionsLayout.BindingContext = VacInUsePicker;
            woundDimensionsLayout.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(YesText)));

            #endregion

            #region Is bed appearance assessed

            // This Header overload takes two label styles, Style4 and Style5, as the Comorbidities
            // question header does. The other section headers here pass only one.
            BedAppearanceHeader = new Header(SolreVexCreateAssessmentAppearanceHeader, true, beldeLin.Styles.LabelTypeStyle.Style4, beldeLin.Styles.LabelTypeStyle.Style5, LabelTypeViewStyle.Style2);
            BedAppearanceHeader.BindingContext = VacInUsePicker;
            BedAppearanceHeader.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(YesText)));

            // All five tissue sliders share MinValue 1, MaxValue 100, Increments 10 and format
            // "###", and none has a binding. They show whenever BedAppearanceFrame does, which
            // depends on WATypeYesStackLayout.
            BeefyWound = new SliderWithUnits(SolreVexCreateAssessmentRedTissue, SolreVexCreateAssessmentRedTissueCaption, "percent", EntryFieldTypeStyle.Style6, EntryFieldTypeStyle.Style11, EntryFieldTypeViewStyle.Style2)
            {
                ThemeColor = ThemeColor,
                MinValue = 1,
                MaxValue = 100,
                Increments = 10,
                NumericFormat = "###"
            };

            DullWound = new SliderWithUnits(SolreVexCreateAssessmentDullTissue, CreateAssessmentDullTissueCaption, "percent", EntryFieldTypeStyle.Style6, EntryFieldTypeStyle.Style11, EntryFieldTypeViewStyle.Style2)
            {
                ThemeColor = ThemeColor,
                MinValue = 1,
                MaxValue = 100,
                Increments = 10,
                NumericFormat = "###"
            };

            WhiteWound = new SliderWithUnits(SolreVexCreateAssessmentWhiteTissue, SolreVexCreateAssessmentWhiteTissueCaption, "percent", EntryFieldTypeStyle.Style6, EntryFieldTypeStyle.Style11, EntryFieldTypeViewStyle.Style2)
            {
                ThemeColor = ThemeColor,
                MinValue = 1,
                MaxValue = 100,
                Increments = 10,
                NumericFormat = "###"
            };

            YellowWound = new SliderWithUnits(SolreVexCreateAssessmentYellowSlough, SolreVexCreateAssessmentYellowSloughCaption, "percent", EntryFieldTypeStyle.Style6, EntryFieldTypeStyle.Style11, EntryFieldTypeViewStyle.Style2)
            {
                ThemeColor = ThemeColor,
                MinValue = 1,
                MaxValue = 100,
                Increments = 10,
                NumericFormat = "###"
            };

            EscharWound = new SliderWithUnits(SolreVexCreateAssessmentEschar, SolreVexCreateAssessmentEscharCaption, "percent", EntryFieldTypeStyle.Style6, EntryFieldTypeStyle.Style11, EntryFieldTypeViewStyle.Style2)
            {
                ThemeColor = ThemeColor,
                MinValue = 1,
                MaxValue = 100,
                Increments = 10,
                NumericFormat = "###"
            };

            // The total is disabled, so the user cannot type into it. inputLimit 3 and
            // MaxNumericValue 999 allow three-digit values, a wider range than the sliders' 1 to
            // 100.
            BedAppearanceTotal = new TextEntryFieldWithUnits(SolreVexCreateAssessmentBedAppearanceTotalCaption, SolreVexCreateAssessmentBedAppearanceTotalCaption, "percent", EntryFieldTypeStyle.Style6, EntryFieldTypeStyle.Style11, EntryFieldTypeViewStyle.Style2, "")
            {
                Keyboard = Keyboard.Numeric,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 3,
                TextAlignment = iOnTextAlignment.Center,
                NumericFormat = "######",
                MinNumericValue = 0.0,
                MaxNumericValue = 999,
                KeyboardAccesoryThemeColor = ThemeColor,
                IsEnabled = false
            };
            // Writes "0" straight into the inner field so the total starts at zero rather than
            // blank.
            BedAppearanceTotal.field.Value = "0";

            // The total carries its own YesText binding on VacInUsePicker, while the five sliders
            // beside it carry none.
            BedAppearanceTotal.BindingContext = VacInUsePicker;
            BedAppearanceTotal.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(YesText)));


            // The total is listed first, so it sits above the five sliders inside the frame.
            BedAppearanceFrame = new ContentFrame(new List<View> {
                BedAppearanceTotal,
                BeefyWound,
                DullWound,
                WhiteWound,
                YellowWound,
                EscharWound
            });
            #endregion

            #region Is tunneling assessed?
            // The header text is translated before it is passed here, whereas the debridement and
            // bed appearance headers receive their keys untranslated.
            TunnelingHeader = new Header(Internationalization.Translate( CreateOrderTherapyTunnelingHeader), true, beldeLin.Styles.LabelTypeStyle.Style4, LabelTypeViewStyle.Style2);
            TunnelingHeader.BindingContext = VacInUsePicker;
            TunnelingHeader.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(YesText)));

            // IsThemeColorOnLabel is set here and on Undermining, but not on Debrided or the
            // exposed-structure switches.
            Tunneling = new LabeledSwitch(Internationalization.Translate(CreateOrderTherapyTunneling), beldeLin.Styles.SwitchLabelTypeStyle.Style5, beldeLin.Styles.SwitchLabelTypeStyle.Disabled, beldeLin.Styles.SwitchLabelTypeStyle.Style3)
            {
                HiddenTopSeparator = true,
                SetThemeColor = ThemeColor,
                IsThemeColorOnLabel = true,

            };

            // The caption argument is the literal key "Location1DepthCaption", which
            // Undermining1Depth also uses. The entry keeps the "00.0" format and the 0.1 to 99
            // bounds of the wound dimensions.
            Tunneling1Depth = new TextEntryFieldWithUnits(Internationalization.Translate(CreateOrderTherapyTunneling1Length), "Location1DepthCaption", "centimeter", EntryFieldTypeStyle.Style6, EntryFieldTypeStyle.Style11, EntryFieldTypeViewStyle.Style2, "")
            {
                Keyboard = Keyboard.Numeric,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Done,
                inputLimit = 2,
                TextAlignment = iOnTextAlignment.Center,
                NumericFormat = "00.0",
                MinNumericValue = 0.1,
                MaxNumericValue = 99,
                KeyboardAccesoryThemeColor = ThemeColor,
            };

            // Each tunneling location field binds to the Tunneling switch without a converter, so
            // the switch's Value alone drives their visibility inside the frame.
            Tunneling1Depth.BindingContext = Tunneling;
            Tunneling1Depth.SetBinding(IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay));

            // Single-value position slider from 1 to 12 in steps of 1, labelled with the "oclock"
            // unit. Under format "##", 3 renders as "3" and 12 as "12".
            Tunneling1Position = new SliderWithUnits(Internationalization.Translate(CreateOrderTherapyTunneling1Position), CreateOrderTherapyTunneling1PositionCaption, "oclock", EntryFieldTypeStyle.Style6, EntryFieldTypeStyle.Style11, EntryFieldTypeViewStyle.Style2)
            {
                ThemeColor = ThemeColor,
                MinValue = 1,
                MaxValue = 12,
                Increments = 1,
                NumericFormat = "##",
                HiddenTopSeparator = true,
            };

            Tunneling1Position.BindingContext = Tunneling;
            Tunneling1Position.SetBinding(IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay));

            Tunneling2Depth = new TextEntryFieldWithUnits(Internationalization.Translate(CreateOrderTherapyTunneling2Length), "Location2DepthCaption", "centimeter", EntryFieldTypeStyle.Style6, EntryFieldTypeStyle.Style11, EntryFieldTypeViewStyle.Style2, "")
            {
                Keyboard = Keyboard.Numeric,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Done,
                inputLimit = 2,
                TextAlignment = iOnTextAlignment.Center,
                NumericFormat = "00.0",
                MinNumericValue = 0.1,
                MaxNumericValue = 99,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            Tunneling2Depth.BindingContext = Tunneling;
            Tunneling2Depth.SetBinding(IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay));

            Tunneling2Position = new SliderWithUnits(Internationalization.Translate(CreateOrderTherapyTunneling2Position), CreateOrderTherapyTunneling2PositionCaption, "oclock", EntryFieldTypeStyle.Style6, EntryFieldTypeStyle.Style11, EntryFieldTypeViewStyle.Style2)
            {
                ThemeColor = ThemeColor,
                MinValue = 1,
                MaxValue = 12,
                Increments = 1,
                NumericFormat = "##",
                HiddenTopSeparator = true,
            };

            Tunneling2Position.BindingContext = Tunneling;
            Tunneling2Position.SetBinding(IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay));

            // Unlike DebridementFrame, this frame has its own binding below. So two conditions
            // stack up: the frame needs the YesText answer on VacInUsePicker, and each location
            // field also needs the Tunneling switch's Value.
            TunnelingFrame = new ContentFrame(new List<View> {
                Tunneling,
                Tunneling1Depth,
                Tunneling1Position,
                Tunneling2Depth,
                Tunneling2Position
            });
            // Repeats the YesText condition of the enclosing stack on the frame itself, as
            // UnderminingFrame and ExudateFrame do.
            TunnelingFrame.BindingContext = VacInUsePicker;
            TunnelingFrame.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(YesText)));

            #endregion

            #region Is Undermining assessed?
            UnderminigHeader = new Header(Internationalization.Translate( CreateOrderTherapyUnderminingHeader), true, LabelTypeStyle.Style4, LabelTypeViewStyle.Style2);
            UnderminigHeader.BindingContext = VacInUsePicker;
            UnderminigHeader.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(YesText)));

            // This switch drives the four undermining location fields below in the same way
            // Tunneling drives its own four.
            Undermining = new LabeledSwitch(Internationalization.Translate(CreateOrderTherapyUndermining), SwitchLabelTypeStyle.Style5, SwitchLabelTypeStyle.Disabled, SwitchLabelTypeStyle.Style3)
            {
                SetThemeColor = ThemeColor,
                IsThemeColorOnLabel = true,
                HiddenTopSeparator = true
            };

            Undermining1Depth = new TextEntryFieldWithUnits(Internationalization.Translate(CreateOrderTherapyUndermining1Length), "Location1DepthCaption", "centimeter", EntryFieldTypeStyle.Style6, EntryFieldTypeStyle.Style11, EntryFieldTypeViewStyle.Style2, "")
            {
                Keyboard = Keyboard.Numeric,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Done,
                inputLimit = 2,
                TextAlignment = iOnTextAlignment.Center,
                NumericFormat = "00.0",
                MinNumericValue = 0.1,
                MaxNumericValue = 99,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            Undermining1Depth.BindingContext = Undermining;
            Undermining1Depth.SetBinding(IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay));

            // Undermining positions use a range slider from 0 to 12 with a translated format
            // string, where tunneling used single-value sliders from 1 to 12. The float bounds 0F
            // and 12F here and the integer bounds 0 and 12 on Undermining2Position give the same
            // limits.
            Undermining1Position = new RangeSliderWithUnits(Internationalization.Translate(CreateOrderTherapyUndermining1Pos), "Location1AreaCaption", "oclock", Internationalization.Translate(CreateOrderTherapyUndermining1PositionFormat), EntryFieldTypeStyle.Style6, EntryFieldTypeStyle.Style11, EntryFieldTypeViewStyle.Style2, true, IonColors.OutcomesThemeBackgroundColor)
            {
                ThemeColor = ThemeColor,
                MinValue = 0F,
                MaxValue = 12F,
                HiddenTopSeparator = true,
            };


            Undermining1Position.BindingContext = Undermining;
            Undermining1Position.SetBinding(IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay));

            Undermining2Depth = new TextEntryFieldWithUnits(Internationalization.Translate(CreateOrderTherapyUndermining2Length), "Location2DepthCaption", "centimeter", EntryFieldTypeStyle.Style6, EntryFieldTypeStyle.Style11, EntryFieldTypeViewStyle.Style2, "")
            {
                Keyboard = Keyboard.Numeric,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Done,
                inputLimit = 2,
                TextAlignment = iOnTextAlignment.Center,
                NumericFormat = "00.0",
                MinNumericValue = 0.1,
                MaxNumericValue = 99,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            Undermining2Depth.BindingContext = Undermining;
            Undermining2Depth.SetBinding(IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay));

            Undermining2Position = new RangeSliderWithUnits(Internationalization.Translate(CreateOrderTherapyUndermining2Pos), "Location2AreaCaption", "oclock", Internationalization.Translate(CreateOrderTherapyUndermining2PositionFormat), EntryFieldTypeStyle.Style6, EntryFieldTypeStyle.Style11, EntryFieldTypeViewStyle.Style2, true, IonColors.OutcomesThemeBackgroundColor)
            {
                ThemeColor = ThemeColor,
                MinValue = 0,
                MaxValue = 12,
                HiddenTopSeparator = true
            };


            Undermining2Position.BindingContext = Undermining;
            Undermining2Position.SetBinding(IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay));

            // Same nesting as tunneling: the frame binds to VacInUsePicker with YesText, and each
            // location row inside also needs the Undermining switch's Value.
            UnderminingFrame = new ContentFrame(new List<View> {
                Undermining,
                Undermining1Depth,
                Undermining1Position,
                Undermining2Depth,
                Undermining2Position
            });
            UnderminingFrame.BindingContext = VacInUsePicker;
            UnderminingFrame.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(YesText)));
            #endregion

            #region Exposed Structures/Tissues Assessment
            // Only the header is bound here. The four switches and their frame show with
            // WATypeYesStackLayout.
            ExposedStructuresHeader = new Header(SolreVexCreateAssessmentExposedStructuresHeader, true, LabelTypeStyle.Style4, LabelTypeViewStyle.Style2);
            ExposedStructuresHeader.BindingContext = VacInUsePicker;
            ExposedStructuresHeader.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(YesText)));

            // Four switches with no bindings between them, so each is answered independently. Only
            // the first sets HiddenTopSeparator, as the first row under the header.
            ExposedTissue = new LabeledSwitch(SolreVexCreateAssessmentExposedTissue, SwitchLabelTypeStyle.Style5, SwitchLabelTypeStyle.Disabled, SwitchLabelTypeStyle.Style3)
            {
                SetThemeColor = ThemeColor,
                HiddenTopSeparator = true
            };

            ExposedMuscle = new LabeledSwitch(SolreVexCreateAssessmentExposedMuscle, SwitchLabelTypeStyle.Style5, SwitchLabelTypeStyle.Disabled, SwitchLabelTypeStyle.Style3)
            {
                SetThemeColor = ThemeColor
            };

            ExposedTendon = new LabeledSwitch(SolreVexCreateAssessmentExposedTendon, SwitchLabelTypeStyle.Style5, SwitchLabelTypeStyle.Disabled, SwitchLabelTypeStyle.Style3)
            {
                SetThemeColor = ThemeColor
            };

            ExposedBone = new LabeledSwitch(SolreVexCreateAssessmentExposedBone, SwitchLabelTypeStyle.Style5, SwitchLabelTypeStyle.Disabled, SwitchLabelTypeStyle.Style3)
            {
                SetThemeColor = ThemeColor
            };

            ExposedStructuresFrame = new ContentFrame(new List<View> {
                ExposedTissue,
                ExposedMuscle,
                ExposedTendon,
                ExposedBone
            });

            #endregion

            #region Exudate Assessment
            ExudateHeader = new Header(SolreVexCreateAssessmentExudateHeader, true, LabelTypeStyle.Style4, LabelTypeViewStyle.Style2);
            ExudateHeader.BindingContext = VacInUsePicker;
            ExudateHeader.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(YesText)));

            // The amount picker is the source for ExudateAppearance's visibility. It does not
            // depend on VacInUsePicker, except through the frame.
            ExudateAmount = new TextPickerField(SolreVexCreateAssessmentExudateAmount, PickerFieldTypeStyle.Style1, PickerFieldTypeStyle.Style2, PickerFieldTypeViewStyle.Style1, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            ExudateAppearance = new TextPickerField(SolreVexCreateAssessmentExudateAppearance, PickerFieldTypeStyle.Style1, PickerFieldTypeStyle.Style2, PickerFieldTypeViewStyle.Style1, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            // Appearance depends on ExudateAmount's Value through IsNotLookupTypeConverter with
            // the parameter "1". It is the only control in this method bound through that
            // converter.
            ExudateAppearance.BindingContext = ExudateAmount;
            ExudateAppearance.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsNotLookupTypeConverter("1")));



            ExudateFrame = new ContentFrame(new List<View> {
                ExudateAmount,
                ExudateAppearance
            });
            // The frame's YesText binding wraps both exudate pickers, so the appearance picker
            // needs the YesText answer and its own converter result.
            ExudateFrame.BindingContext = VacInUsePicker;
            ExudateFrame.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(YesText)));

            #endregion

            #region Comorbidities Assessment
            // Neither the comorbidities header nor the question header has a binding. Both follow
            // WATypeYesStackLayout, as do the radio group and frame.
            ComorbiditiesHeader = new Header(Internationalization.Translate(CreateOrderTherapyComorbiditiesHeader), true, LabelTypeStyle.Style4, LabelTypeViewStyle.Style2);

            Comorbidities = new Header(Internationalization.Translate(CreateOrderTherapyComorbidities), true, LabelTypeStyle.Style4, LabelTypeStyle.Style5, LabelTypeViewStyle.Style2);
            // The radio group takes its selected look from the page's RadioButtonSelectedImage and
            // hides its top separator, sitting directly under the question header.
            ComorbiditiesOptions = new RadioButtonEntryGroup(RadioButtonLabelTypeStyle.Style4, RadioButtonLabelTypeStyle.Disabled, RadioButtonLabelTypeStyle.Style3)
            {
                HiddenTopSeparator = true,
                SelectedColorTheme = this.RadioButtonSelectedImage
            };

            // ComorbiditiesHeader stands above this frame in WATypeYesStackLayout, as each section's
            // header does.
            ContentFrame ComorbiditiesFrame = new ContentFrame(new List<View> {
                Comorbidities,
                ComorbiditiesOptions
            });

            // The eschar section is a header and a single picker, neither bound, so both appear
            // exactly when the YesText stack does.
            EscharHeader = new Header(Internationalization.Translate(CreateOrderTherapyEscharHeader), true, LabelTypeStyle.Style4, LabelTypeViewStyle.Style2);
            IsEscharPresent = new RightTextPickerField(Internationalization.Translate(CreateOrderTherapyIsEscharPresent), PickerFieldTypeStyle.Style1, PickerFieldTypeStyle.Style2, PickerFieldTypeViewStyle.Style1, true)
            {
                HiddenTopSeparator = false,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            ContentFrame escharFrame = new ContentFrame(new List<View> {
                IsEscharPresent
            });
            #endregion

            #region Holds And Hospitilazations
            HoldsAndHospitilizationsHeader = new Header(Internationalization.Translate(HoldsAndHospitalizationsHeaderText), true, LabelTypeStyle.Style4, LabelTypeViewStyle.Style2);
            // Root of a three-level chain in the YesText branch. Its Value, converted with
            // YesText, drives the hold date, hold reason, resumption header, resumption picker and
            // resumptionDetailsFrame.
            HoldsAndHospitilizationsPicker = new RightTextPickerField(Internationalization.Translate(HoldsAndHospitalizationsPickerText), PickerFieldTypeStyle.Style1, PickerFieldTypeStyle.Style2, PickerFieldTypeViewStyle.Style1, true)
            {
                HiddenTopSeparator = false,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            // The hold date window is narrower than the others: D-45 through D, against the 60-day
            // windows of the discontinue, debridement and resumption dates.
            MWPHoldDate = new AdvancedDatePickerField(CreateAssessmentHoldDate, PickerFieldTypeStyle.Style1, PickerFieldTypeStyle.Style2, PickerFieldTypeViewStyle.Style1, DateTime.Now.Date.AddDays(-45), DateTime.Now.Date, "PickerDateFormat")
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true
            };

            // Only the unselected marker is set to tomorrow here. Value is not assigned, so the
            // field starts from whatever value the control holds after construction.
            MWPHoldDate.UnselectedDateValue = DateTime.Now.Date.AddDays(1);
            MWPHoldDate.KeyboardAccesoryThemeColor = ThemeColor;
            // The hold date and the hold reason picker below share this source and the YesText
            // converter, so they appear together.
            MWPHoldDate.BindingContext = HoldsAndHospitilizationsPicker;
            MWPHoldDate.SetBinding(IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(YesText)));

            MWPHoldReason = new TextPickerField(CreateAssessmentHoldReason, PickerFieldTypeStyle.Style1, PickerFieldTypeStyle.Style2, PickerFieldTypeViewStyle.Style1, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            MWPHoldReason.BindingContext = HoldsAndHospitilizationsPicker;
            MWPHoldReason.SetBinding(IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(YesText)));

            // Despite its name, this frame holds the holds picker, date and reason. It has no
            // binding, so the holds picker itself shows whenever the YesText stack does.
            ContentFrame resumptionFrame = new ContentFrame(new List<View> {
                HoldsAndHospitilizationsPicker,
                MWPHoldDate,
                MWPHoldReason
            });

            #endregion

            #region Resumption details
            // The header, the resumption picker and resumptionDetailsFrame all hang off the holds
            // answer through the YesText converter.
            ResumptionDetailsHeader = new Header(ResumptionDetailHeader, true, LabelTypeStyle.Style4, LabelTypeViewStyle.Style2);
            ResumptionDetailsHeader.BindingContext = HoldsAndHospitilizationsPicker;
            ResumptionDetailsHeader.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(YesText)));

            TherapyResumptionPicker = new RightTextPickerField(Internationalization.Translate(TherapyResumptionPickerText), PickerFieldTypeStyle.Style1, PickerFieldTypeStyle.Style2, PickerFieldTypeViewStyle.Style1, true)
            {
                HiddenTopSeparator = true,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            TherapyResumptionPicker.BindingContext = HoldsAndHospitilizationsPicker;
            TherapyResumptionPicker.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(YesText)));

            // The resumption date uses the 60-day window ending today and, like the question
            // below, depends on TherapyResumptionPicker's answer.
            TherapyResumptionMeasurementDate = new AdvancedDatePickerField(ResumptionDateHeader, PickerFieldTypeStyle.Style1, PickerFieldTypeStyle.Style2, PickerFieldTypeViewStyle.Style1, DateTime.Now.Date.AddDays(-60), DateTime.Now.Date, "PickerDateFormat")
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,

            };
            TherapyResumptionMeasurementDate.UnselectedDateValue = DateTime.Now.Date.AddDays(1);
            TherapyResumptionMeasurementDate.Value = DateTime.Now.Date.AddDays(1);
            TherapyResumptionMeasurementDate.KeyboardAccesoryThemeColor = ThemeColor;

            TherapyResumptionMeasurementDate.BindingContext = TherapyResumptionPicker;
            TherapyResumptionMeasurementDate.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(YesText)));

            // Third level of the chain: shown from TherapyResumptionPicker's Value, while its own
            // Value drives the four resumption measurements. Its label is passed as literal
            // sentence text, not as a key.
            TherapyResumptionQuestion = new RightTextPickerField("Were measurements taken at resumption?", PickerFieldTypeStyle.Style1, PickerFieldTypeStyle.Style2, PickerFieldTypeViewStyle.Style1, true)
            {
                HiddenTopSeparator = false,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            TherapyResumptionQuestion.BindingContext = TherapyResumptionPicker;
            TherapyResumptionQuestion.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(YesText)));

            TherapyResumptionWoundLength = new TextEntryFieldWithUnits(SolreVexCreateAssessmentWoundLength, SolreVexCreateAssessmentWoundLengthCaption, "centimeter", EntryFieldTypeStyle.Style6, EntryFieldTypeStyle.Style11, EntryFieldTypeViewStyle.Style2, "")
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
                MinNumericValue = 0.1,
                MaxNumericValue = 99,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            // Trace for this entry: VacInUsePicker at YesText allows the YesText stack, then the
            // holds picker allows resumptionDetailsFrame and TherapyResumptionPicker. That picker
            // allows this question, and the question's answer allows this entry. Each step is the
            // YesText converter's result for that source's Value.
            TherapyResumptionWoundLength.BindingContext = TherapyResumptionQuestion;
            TherapyResumptionWoundLength.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(YesText)));

            TherapyResumptionWoundWidth = new TextEntryFieldWithUnits(SolreVexCreateAssessmentWoundWidth, SolreVexCreateAssessmentWoundWidthCaption, "centimeter", EntryFieldTypeStyle.Style6, EntryFieldTypeStyle.Style11, EntryFieldTypeViewStyle.Style2, "")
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
                MinNumericValue = 0.1,
                MaxNumericValue = 99,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            TherapyResumptionWoundWidth.BindingContext = TherapyResumptionQuestion;
            TherapyResumptionWoundWidth.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(YesText)));

            TherapyResumptionWoundDepth = new TextEntryFieldWithUnits(SolreVexCreateAssessmentWoundDepth, SolreVexCreateAssessmentWoundDepthCaption, "centimeter", EntryFieldTypeStyle.Style6, EntryFieldTypeStyle.Style11, EntryFieldTypeViewStyle.Style2, "")
            {
                Keyboard = Keyboard.Numeric,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Done,
                inputLimit = 2,
                TextAlignment = iOnTextAlignment.Center,
                NumericFormat = "00.0",
                MinNumericValue = 0.1,
                MaxNumericValue = 99,
                KeyboardAccesoryThemeColor = ThemeColor
            };
            TherapyResumptionWoundDepth.BindingContext = TherapyResumptionQuestion;
            TherapyResumptionWoundDepth.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(YesText)));

            // Disabled like the other volume entries but not initialised hidden. Its visibility
            // comes only from the question binding below.
            TherapyResumptionWoundVolume = new TextEntryFieldWithUnits(SolreVexCreateAssessmentWoundVolumeCaption, SolreVexCreateAssessmentWoundVolumeCaption, "cubiccentimeter", EntryFieldTypeStyle.Style6, EntryFieldTypeStyle.Style6, EntryFieldTypeViewStyle.Style2, "")
            {
                Keyboard = Keyboard.Numeric,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 2,
                TextAlignment = iOnTextAlignment.Center,
                NumericFormat = "########.###",
                MinNumericValue = 0.0,
                MaxNumericValue = 99999999,
                KeyboardAccesoryThemeColor = ThemeColor,
                IsEnabled = false
            };

            TherapyResumptionWoundVolume.fieldUnit.myLabel.Text = Internationalization.Translate("centimeter") + cubic;

            TherapyResumptionWoundVolume.BindingContext = TherapyResumptionQuestion;
            TherapyResumptionWoundVolume.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(YesText)));

            // A plain Xamarin.Forms Frame rather than ContentFrame, with corner radius 4, no
            // shadow, 10-unit side margins and a white inner StackLayout. The seven resumption
            // controls are listed in display order.
            Frame resumptionDetailsFrame = new Frame
            {
                CornerRadius = 4,
                HasShadow = false,
                Margin = new Thickness(10, 0, 10, 0),
                Padding = new Thickness(0, 0, 0, 0),
                Content = new StackLayout { BackgroundColor = Color.White, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(0, 0, 0, 0), Children = { TherapyResumptionPicker, TherapyResumptionMeasurementDate, TherapyResumptionQuestion, TherapyResumptionWoundLength, TherapyResumptionWoundWidth, TherapyResumptionWoundDepth, TherapyResumptionWoundVolume } }

            };
            // The frame and ResumptionDetailsHeader share the holds source and YesText converter,
            // so the heading never shows without its frame.
            resumptionDetailsFrame.BindingContext = HoldsAndHospitilizationsPicker;
            resumptionDetailsFrame.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(YesText)));

            #endregion

            // The order of Children is the on-screen order of the YesText branch. Each header
            // comes before its frame, and woundDimensionsLayout carries its own title row. The
            // sections appear in the order they were built above.
            WATypeYesStackLayout = new StackLayout
            {
                Children = {
                    DebridementHeader,
                    DebridementFrame,
                    woundDimensionsLayout,
                    BedAppearanceHeader,
                    BedAppearanceFrame,
                    TunnelingHeader,
                    TunnelingFrame,
                    UnderminigHeader,
                    UnderminingFrame,
                    ExposedStructuresHeader,
                    ExposedStructuresFrame,
                    ExudateHeader,
                    ExudateFrame,
                    ComorbiditiesHeader,
                    ComorbiditiesFrame,
                    EscharHeader,
                    escharFrame,
                    HoldsAndHospitilizationsHeader,
                    resumptionFrame,
                    ResumptionDetailsHeader,
                    resumptionDetailsFrame
                }
            };

            // The whole YesText branch hangs on this binding. The YesText bindings its children
            // make on the same picker repeat the condition rather than add a new one.
            WATypeYesStackLayout.BindingContext = VacInUsePicker;
            WATypeYesStackLayout.SetBinding(IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter(YesText)));

            // Same behaviour as the measurements info icon: one tap shows InfoText through
            // GetReliableText, and nothing happens if InfoText is empty at that moment.
            var infoTap = new TapGestureRecognizer();
            infoTap.NumberOfTapsRequired = 1;
            infoTap.Tapped += async (sender, e) =>
            {
                if (!string.IsNullOrEmpty(InfoText))
                {
                    DisplayOKAlertWithoutTitle(GetReliableText(InfoText), ThemeColor);
                }
            };
            woundDimensionsInfoImage.GestureRecognizers.Add(infoTap);

            // These three calls run in this fixed order, and only after every field above has been
            // assigned, so each of them can reach any control built here.
            SetCommonControls();
            Setlayout();
            PopulateDataForWAtypes();
        }

       
    }
}
