/*
 * Builds the wound-entry controls for the MWP variant of the create-wound page, then hands off to
 * the page's shared setup and data population. Saved wound details from _assessments are copied
 * onto page state first. Two control groups follow: one whose visibility is bound to
 * VacInUsePicker's Value through a converter given NoText, and one bound the same way with
 * YesText. Inside the second group, visibility cascades through picker chains (hold answer, then
 * resumption answer, then the measurement question), so a deeper field shows only when every
 * parent binding along its chain converts to visible. SetCommonControls, Setlayout and
 * PopulateDataForWAtypes run only after all of this construction.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Plugin.Media;
using Syncfusion.SfRangeSlider.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using beldeLin;
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Languages;
using beldeLin.Styles;
using Rg.Plugins.Popup.Services;
namespace belroRel
{
    public partial class SolreVexCreatePatientWoundPage : iOnHEALINGBasePage
    {
        /// <summary>
        /// Copies the arguments onto page state, then assigns new instances to every MWP control
        /// field. A second call therefore replaces the controls, and this method carries no entered
        /// values from the old instances to the new ones. The last steps store the wound name and
        /// type and then call PopulateDataForWAtypes, so population sees the controls built here.
        /// </summary>
        private void SetUIForTypeMWP(
          GetPatientInfo _patientItem,
          GetWound _assessments,
          string _therapyStatus,
          string woundName,
          string woundType,
          string woundTypeCodeText,
          bool _NavigateAwayParent = false,
          bool Linked = true)
        {
            // Assigned on every call, so omitting the argument resets the flag to false even if an
            // earlier call set it true.
            NavigateAwayParent = _NavigateAwayParent;
            // Every assignment in this block is skipped when _assessments is null. assessments,
            // the profile id, the wound id and both descriptions then keep their earlier values.
            // _patientItem is read only inside this block, so with a non-null _assessments it must
            // also be non-null, or the PatientID access throws.
            if (_assessments != null)
            {
                assessments = _assessments;
                // The wound id is taken from waWoundID, and Convert.ToInt32 throws if that value
                // cannot be parsed as an integer.
                SolreVexPatientProfileId = _patientItem.PatientID;
                SolreVexWoundId = Convert.ToInt32(_assessments.waWoundID);
                // The type and location descriptions are copied as given, including null or empty
                // strings from the assessment record.
                woundTypeDesc = _assessments.waWoundTypeDescription;
                woundLocationDesc = _assessments.waWoundLocationDescription;
            }
            // When _assessments is null, SolreVexWoundId keeps whatever value it already held, so
            // IsNewWound reflects that earlier value rather than being forced to true.
            IsNewWound = SolreVexWoundId == 0;
            // Stored on every call, whether or not an assessment was supplied.
            TherapyStatus = _therapyStatus;
            // The selectable range runs from 60 days before today up to today. Value and
            // UnselectedDateValue are both set to tomorrow, one day past that maximum, so the
            // field starts on its unselected value outside the range. For example, if today is day
            // D, choices run from D-60 to D, and the field starts at D+1.
            DCDateField = new AdvancedDatePickerField(
                DiscontinueDateText,
                PickerFieldTypeStyle.Full,
                PickerFieldTypeStyle.Modal,
                PickerFieldTypeViewStyle.None,
                DateTime.Now.Date.AddDays(-60),
                DateTime.Now.Date,
                "PickerDateFormat",
                createTodayDateButton: true,
                createNoDateButton: false,
                createTodayDate2Days: true,
                showFullDateOptions: false)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                UnselectedDateValue = DateTime.Now.Date.AddDays(1),
                Value = DateTime.Now.Date.AddDays(1),
              KeyboardAccesoryThemeColor =  ThemeColor
            };
            // Visibility follows VacInUsePicker's Value through IsLookupTypeConverter built with
            // NoText. The same source and converter argument drive DCReason and MWPNoStackLayout,
            // so all three share one visibility rule.
            DCDateField.BindingContext = VacInUsePicker;
            DCDateField.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value", BindingMode.OneWay, new IsLookupTypeConverter(NoText)));
            // Discharge-reason picker placed under the same visibility rule as the discontinue
            // date just above.
            DCReason = new TextPickerField(CreateAssessmentDischaregReason,
                PickerFieldTypeStyle.Full,
                PickerFieldTypeStyle.Modal,
                PickerFieldTypeViewStyle.None)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };
            this.DCReason.BindingContext = this.VacInUsePicker;
            this.DCReason.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value", BindingMode.OneWay, new IsLookupTypeConverter(NoText)));
         
            this.MWPWoundDimensionsHeader = new Header(SolreVexCreateAssessmentWoundDimensionsHeader, true, LabelTypeStyle.StandardSubheader, LabelTypeViewStyle.Plain);
            this.MWPWoundDimensionsHeader.Margin = new Thickness(0.0, 0.0, 0.0, 0.0);
        
            // iOS gets a font name and other platforms a font file name, because the two platforms
            // resolve custom fonts differently in Xamarin.Forms.
            Label headerLabel = new Label
            {
                Text = Internationalization.Translate(SolreVexCreateAssessmentWoundDimensionsHeader),
                TextColor = IonColors.HeaderColor,
                BackgroundColor = Color.Transparent,
                FontSize = 16,
                FontFamily = Device.RuntimePlatform == "iOS" ? "Gesta-Medium" : "GestaMedium.otf",
                Margin = new Thickness(0, 10, 0, 5)
            };
            // Visibility is fixed from InfoText at construction. If InfoText is empty now, the
            // icon stays hidden even if InfoText is filled later.
            Image guideImage = new Image()
            {
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 25,
                HeightRequest = 25,
                Source = ImageSource.FromFile("info.png"),
                Margin = new Thickness(0, 5, 110, 5),
                IsVisible = !string.IsNullOrEmpty(InfoText)
            };
  
            // Places the header text and the info icon side by side. The icon's right margin of
            // 110 keeps it near the label instead of at the row's far end.
            MWPWoundDimensionsStackLayout = new StackLayout
            {
                Margin = new Thickness(18, 10, 0, 0),
                Orientation = StackOrientation.Horizontal,
                Children = { headerLabel, guideImage }
            };
            // This picker's Value, converted with YesText, drives the visibility of the
            // measurement date and of the length, width, depth and volume fields in the same
            // frame. The picker itself has no visibility binding of its own.
            MWPWoundDimensionPicker = new RightTextPickerField(Internationalization.Translate(WoundMeasurementsText),
              PickerFieldTypeStyle.Full,
              PickerFieldTypeStyle.Modal,
              PickerFieldTypeViewStyle.None, true) { HiddenTopSeparator = false, withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, KeyboardAccesoryThemeColor = ThemeColor };
            // The date range comes from the page's minDate and maxDate fields rather than the
            // fixed day offsets used by the other date fields here. Both values start at tomorrow,
            // like the other date fields.
            MWPMeasurementDate = new AdvancedDatePickerField(SolreVexCreateAssessmentWoundMeasurementDate,
                PickerFieldTypeStyle.Full,
                PickerFieldTypeStyle.Modal,
                PickerFieldTypeViewStyle.None,
                minDate,
                maxDate,
                "PickerDateFormat",
                showFullDateOptions: false)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                UnselectedDateValue = DateTime.Now.Date.AddDays(1),
                Value = DateTime.Now.Date.AddDays(1),
               KeyboardAccesoryThemeColor=ThemeColor
            };
            // This date, length, width, depth and volume all share MWPWoundDimensionPicker as
            // context, so one answer shows or hides the whole measurement set.
            MWPMeasurementDate.BindingContext = MWPWoundDimensionPicker;
            MWPMeasurementDate.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value", BindingMode.OneWay, new IsLookupTypeConverter(YesText)));
            // Entries accept values from 0.1 to 99.0 with format "00.0". If the control applies
            // this as a .NET custom numeric format, 5 displays as 05.0 and 12.34 as 12.3.
            MWPWoundLength = new TextEntryFieldWithUnits(SolreVexCreateAssessmentWoundLength,
                SolreVexCreateAssessmentWoundLengthCaption,
                "centimeter",
                EntryFieldTypeStyle.Full,
                EntryFieldTypeStyle.SmallSentence,
                EntryFieldTypeViewStyle.Plain,
                "")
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
                MaxNumericValue = 99.0,
              KeyboardAccesoryThemeColor=ThemeColor
            };
            MWPWoundLength.BindingContext = MWPWoundDimensionPicker;
            MWPWoundLength.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value", BindingMode.OneWay, new IsLookupTypeConverter(YesText)));
            // Configured exactly like the length entry. Only the label, caption and binding target
            // differ.
            MWPWoundWidth = new TextEntryFieldWithUnits(SolreVexCreateAssessmentWoundWidth,
                SolreVexCreateAssessmentWoundWidthCaption,
                "centimeter",
                EntryFieldTypeStyle.Full,
                EntryFieldTypeStyle.SmallSentence,
                EntryFieldTypeViewStyle.Plain,
                "")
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
                MaxNumericValue = 99.0,
              KeyboardAccesoryThemeColor=ThemeColor
            };
            MWPWoundWidth.BindingContext = MWPWoundDimensionPicker;
            MWPWoundWidth.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value", BindingMode.OneWay, new IsLookupTypeConverter(YesText)));
            // Uses ReturnKey.Done rather than Next, because depth is the last editable entry in
            // this sequence.
            MWPWoundDepth = new TextEntryFieldWithUnits(SolreVexCreateAssessmentWoundDepth,
                SolreVexCreateAssessmentWoundDepthCaption,
                "centimeter",
                EntryFieldTypeStyle.Full,
                EntryFieldTypeStyle.SmallSentence,
                EntryFieldTypeViewStyle.Plain,
                "")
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
                MaxNumericValue = 99.0,
              KeyboardAccesoryThemeColor=ThemeColor
            };
            MWPWoundDepth.BindingContext = MWPWoundDimensionPicker;
            MWPWoundDepth.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value", BindingMode.OneWay, new IsLookupTypeConverter(YesText)));
            // Volume is disabled, so users cannot type into it. Its wider format and range (0 to
            // 99999999 with up to three decimals) allow larger values than length, width and
            // depth.
            MWPWoundVolume = new TextEntryFieldWithUnits(SolreVexCreateAssessmentWoundVolumeCaption,
                  SolreVexCreateAssessmentWoundVolumeCaption,
                  "cubiccentimeter",
                  EntryFieldTypeStyle.Full,
                  EntryFieldTypeStyle.Full,
                  EntryFieldTypeViewStyle.Plain,
                  "")
            {
                Keyboard = Keyboard.Numeric,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 2,
                TextAlignment = iOnTextAlignment.Center,
                NumericFormat = "########.###",
                MinNumericValue = 0.0,
                MaxNumericValue = 99999999.0,
                IsEnabled = false,
                IsVisible = false,
              KeyboardAccesoryThemeColor=ThemeColor
            };
            // Overwrites the unit label with the translated centimeter text plus the cubic suffix
            // instead of the "cubiccentimeter" key passed to the constructor.
            MWPWoundVolume.fieldUnit.myLabel.Text = Internationalization.Translate("centimeter") + cubic;
            MWPWoundVolume.BindingContext = MWPWoundDimensionPicker;
            // This binding replaces the IsVisible = false set in the initializer with the
            // converted picker Value once the binding is applied.
            MWPWoundVolume.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value", BindingMode.OneWay, new IsLookupTypeConverter(YesText)));
            // The order in this list sets the on-screen order, with the controlling picker first
            // and the fields it reveals after it.
            MWPWoundDimensionsFrame = new ContentFrame(new List<View>()
      {
        MWPWoundDimensionPicker,
        MWPMeasurementDate,
        MWPWoundLength,
        MWPWoundWidth,
        MWPWoundDepth,
        MWPWoundVolume
      });
            // Groups the dimensions header row and frame so a single visibility binding shows or
            // hides both together.
            MWPNoStackLayout = new StackLayout()
            {
                Children =
        {
          MWPWoundDimensionsStackLayout,
          MWPWoundDimensionsFrame
        }
            };
            MWPNoStackLayout.BindingContext = VacInUsePicker;
            MWPNoStackLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value", BindingMode.OneWay, new IsLookupTypeConverter(NoText)));
            // A single tap on the info icon opens an OK-only alert with the text from
            // GetReliableText(InfoText).
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.NumberOfTapsRequired = 1;
            tapGestureRecognizer.Tapped += async (sender, e) =>
            {
                // InfoText is checked again at tap time, so an icon made visible earlier shows no
                // alert if the text has since been cleared.
                if (!string.IsNullOrEmpty(InfoText))
                {
                    DisplayOKAlertWithoutTitle(GetReliableText(InfoText), ThemeColor);
                }
            };
            guideImage.GestureRecognizers.Add(tapGestureRecognizer);
            MWPVACWoundDimensionsHeader = new Header(SolreVexCreateAssessmentWoundDimensionsHeader, true, LabelTypeStyle.StandardSubheader, LabelTypeViewStyle.Plain);
            MWPVACWoundDimensionsHeader.Margin = new Thickness(0.0, 0.0, 0.0, 0.0);
            // A second label and icon are created rather than reusing the first pair, because a
            // Xamarin.Forms view can belong to only one parent layout at a time.
            Label headerLabel2 = new Label
            {
                Text = Internationalization.Translate(SolreVexCreateAssessmentWoundDimensionsHeader),
                TextColor = IonColors.HeaderColor,
                BackgroundColor = Color.Transparent,
                FontSize = 16,
                FontFamily = Device.RuntimePlatform == "iOS" ? "Gesta-Medium" : "GestaMedium.otf",
                Margin = new Thickness(0, 10, 0, 5)
            };
           
            Image guideImage2 = new Image()
            {
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 25,
                HeightRequest = 25,
                Source = ImageSource.FromFile("info.png"),
                Margin = new Thickness(0, 5, 110, 5),
                IsVisible = !string.IsNullOrEmpty(InfoText)
            };

            MWPVACWoundDimensionsStackLayout = new StackLayout
            {
                Margin = new Thickness(18, 10, 0, 0),
                Orientation = StackOrientation.Horizontal,
                Children = { headerLabel2, guideImage2 }
            };
            // Needs its own recognizer attached to the second icon. The handler is the same as the
            // first icon's.
            var guideImageTapGesture = new TapGestureRecognizer();
            guideImageTapGesture.NumberOfTapsRequired = 1;
            guideImageTapGesture.Tapped += async (sender, e) =>
            {
                if (!string.IsNullOrEmpty(InfoText))
                {
                    DisplayOKAlertWithoutTitle(GetReliableText(InfoText), ThemeColor);
                }
            };
            guideImage2.GestureRecognizers.Add(guideImageTapGesture);
            // Unlike the dimension fields in the no-branch group, these VAC fields get no
            // visibility binding. They show whenever MWPYesStackLayout is visible.
            MWPVACMeasurementDate = new AdvancedDatePickerField(SolreVexCreateAssessmentWoundMeasurementDate,
                PickerFieldTypeStyle.Full,
                PickerFieldTypeStyle.Modal,
                PickerFieldTypeViewStyle.None,
                minDate,
                maxDate,
                "PickerDateFormat",
                showFullDateOptions: false)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                UnselectedDateValue = DateTime.Now.Date.AddDays(1),
                Value = DateTime.Now.Date.AddDays(1),
              KeyboardAccesoryThemeColor=ThemeColor
            };

            // Same limits and format as the no-branch length entry: 0.1 to 99.0, format "00.0",
            // input limit 2.
            MWPVACWoundLength = new TextEntryFieldWithUnits(SolreVexCreateAssessmentWoundLength,
                SolreVexCreateAssessmentWoundLengthCaption,
                "centimeter",
                EntryFieldTypeStyle.Full,
                EntryFieldTypeStyle.SmallSentence,
                EntryFieldTypeViewStyle.Plain,
                "")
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
                MaxNumericValue = 99.0,
              KeyboardAccesoryThemeColor=ThemeColor
            };
            MWPVACWoundWidth = new TextEntryFieldWithUnits(SolreVexCreateAssessmentWoundWidth,
                SolreVexCreateAssessmentWoundWidthCaption,
                "centimeter",
                EntryFieldTypeStyle.Full,
                EntryFieldTypeStyle.SmallSentence,
                EntryFieldTypeViewStyle.Plain,
                "")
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
                MaxNumericValue = 99.0,
              KeyboardAccesoryThemeColor=ThemeColor
            };
            // Done key again marks depth as the last editable entry in the VAC set.
            MWPVACWoundDepth = new TextEntryFieldWithUnits(SolreVexCreateAssessmentWoundDepth,
                SolreVexCreateAssessmentWoundDepthCaption,
                "centimeter",
                EntryFieldTypeStyle.Full,
                EntryFieldTypeStyle.SmallSentence,
                EntryFieldTypeViewStyle.Plain,
                "")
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
                MaxNumericValue = 99.0,
              KeyboardAccesoryThemeColor=ThemeColor
            };
            // Disabled like the other volume entries, but with no initial IsVisible = false and no
            // binding, so it stays visible whenever its parent layout is.
            MWPVACWoundVolume = new TextEntryFieldWithUnits(SolreVexCreateAssessmentWoundVolumeCaption,
                  SolreVexCreateAssessmentWoundVolumeCaption, 
                "cubiccentimeter",
                EntryFieldTypeStyle.Full,
                EntryFieldTypeStyle.Full,
                EntryFieldTypeViewStyle.Plain,
                "")
            {
                Keyboard = Keyboard.Numeric,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 2,
                TextAlignment = iOnTextAlignment.Center,
                NumericFormat = "########.###",
                MinNumericValue = 0.0,
                MaxNumericValue = 99999999.0,
                IsEnabled = false,
              KeyboardAccesoryThemeColor=ThemeColor
            };
            MWPVACWoundVolume.fieldUnit.myLabel.Text = Internationalization.Translate("centimeter") + cubic;
            // Holds no controlling picker, since the VAC measurement set has no yes/no gate of its
            // own.
            MWPVACWoundDimensionsFrame = new ContentFrame(new List<View>
      {
        MWPVACMeasurementDate,
        MWPVACWoundLength,
        MWPVACWoundWidth,
        MWPVACWoundDepth,
        MWPVACWoundVolume
      });
            // Local-only layout. It is reachable afterwards only through MWPYesStackLayout, where
            // it is the first child.
            StackLayout vacDimensionsStackLayout = new StackLayout
            {
                Children = {
          MWPVACWoundDimensionsStackLayout,
          MWPVACWoundDimensionsFrame
        }
            };
            // The header text is translated here before being passed in, while the dimension
            // headers receive their key directly.
            EscharHeader = new Header(Internationalization.Translate(CreateOrderTherapyEscharHeader), true, LabelTypeStyle.StandardSubheader, LabelTypeViewStyle.Plain);
            IsEscharPresent = new RightTextPickerField(Internationalization.Translate(CreateOrderTherapyIsEscharPresent),
                PickerFieldTypeStyle.Full,
                PickerFieldTypeStyle.Modal,
                PickerFieldTypeViewStyle.None,true) { HiddenTopSeparator = false, withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, KeyboardAccesoryThemeColor = ThemeColor };
            // Local frame holding only the eschar picker. No binding hides it inside the
            // yes-branch group.
            ContentFrame IsEscharFrame = new ContentFrame(new List<View> { IsEscharPresent });
            HoldsAndHospitilizationsHeader = new Header(Internationalization.Translate(HoldsAndHospitalizationsHeaderText), true, LabelTypeStyle.StandardSubheader, LabelTypeViewStyle.Plain);
            // This picker's Value, converted with YesText, drives the hold date, hold reason,
            // resumption header, resumption picker and the whole resumption frame.
            HoldsAndHospitilizationsPicker = new RightTextPickerField(Internationalization.Translate(HoldsAndHospitalizationsPickerText),
                PickerFieldTypeStyle.Full,
                PickerFieldTypeStyle.Modal,
                PickerFieldTypeViewStyle.None, true) { HiddenTopSeparator = false, withPrev = true, withNext = true, withDone = true, withPlaceHolder =true, KeyboardAccesoryThemeColor=ThemeColor };
            // Allows dates from 45 days before today to today. Unlike the other date fields, only
            // UnselectedDateValue is set to tomorrow, so the initial Value is whatever
            // AdvancedDatePickerField assigns by default.
            MWPHoldDate = new AdvancedDatePickerField(CreateAssessmentHoldDate,
                PickerFieldTypeStyle.Full,
                PickerFieldTypeStyle.Modal,
                PickerFieldTypeViewStyle.None,
                DateTime.Now.Date.AddDays(-45),
                DateTime.Now.Date,
                "PickerDateFormat",
                showFullDateOptions: false)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                UnselectedDateValue = DateTime.Now.Date.AddDays(1),
               KeyboardAccesoryThemeColor=ThemeColor
            };
            // Hold date and reason both show only when the holds picker's Value converts to
            // visible with YesText.
            MWPHoldDate.BindingContext = HoldsAndHospitilizationsPicker;
            MWPHoldDate.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value", BindingMode.OneWay, new IsLookupTypeConverter(YesText)));
            MWPHoldReason = new TextPickerField(CreateAssessmentHoldReason,
                PickerFieldTypeStyle.Full,
                PickerFieldTypeStyle.Modal,
                PickerFieldTypeViewStyle.None)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };
            MWPHoldReason.BindingContext = HoldsAndHospitilizationsPicker;
            MWPHoldReason.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value", BindingMode.OneWay, new IsLookupTypeConverter(YesText)));
            // The holds picker comes first, so the date and reason fields it reveals appear
            // beneath it.
            ContentFrame HoldsAndHospitalizationsFrame = new ContentFrame(new List<View>() {
          HoldsAndHospitilizationsPicker,
          MWPHoldDate,
          MWPHoldReason
        });
            // The resumption header is tied to the holds picker, not to TherapyResumptionPicker,
            // so it appears as soon as a hold is answered.
            ResumptionDetailsHeader = new Header(ResumptionDetailHeader, true, LabelTypeStyle.StandardSubheader, LabelTypeViewStyle.Plain);
            ResumptionDetailsHeader.BindingContext = HoldsAndHospitilizationsPicker;
            ResumptionDetailsHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value", BindingMode.OneWay, new IsLookupTypeConverter(YesText)));
            // HiddenTopSeparator is true here, unlike the other right-text pickers, because this
            // picker is the first child in the resumption frame.
            TherapyResumptionPicker = new RightTextPickerField(Internationalization.Translate(TherapyResumptionPickerText),
            PickerFieldTypeStyle.Full,
            PickerFieldTypeStyle.Modal,
            PickerFieldTypeViewStyle.None,true) {HiddenTopSeparator=true, withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, KeyboardAccesoryThemeColor= ThemeColor };
            // This binding and the resumption frame's binding both use the holds picker, so the
            // picker's visibility matches its frame.
            TherapyResumptionPicker.BindingContext = HoldsAndHospitilizationsPicker;
            TherapyResumptionPicker.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value", BindingMode.OneWay, new IsLookupTypeConverter(YesText)));
            // Resumption dates span the last 60 days up to today and start on tomorrow as their
            // unselected value.
            TherapyResumptionMeasurementDate = new AdvancedDatePickerField(ResumptionDateHeader,
                PickerFieldTypeStyle.Full,
                PickerFieldTypeStyle.Modal,
                PickerFieldTypeViewStyle.None,
                DateTime.Now.Date.AddDays(-60),
                DateTime.Now.Date,
                "PickerDateFormat",
                showFullDateOptions: false)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                UnselectedDateValue = DateTime.Now.Date.AddDays(1),
                Value = DateTime.Now.Date.AddDays(1),
              KeyboardAccesoryThemeColor=ThemeColor
            };
            // The resumption date and the measurement question both depend on
            // TherapyResumptionPicker, one level below the holds picker.
            TherapyResumptionMeasurementDate.BindingContext = TherapyResumptionPicker;
            TherapyResumptionMeasurementDate.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value", BindingMode.OneWay, new IsLookupTypeConverter(YesText)));
            TherapyResumptionQuestion = new RightTextPickerField("Were measurements taken at resumption?",
                PickerFieldTypeStyle.Full,
                PickerFieldTypeStyle.Modal,
                PickerFieldTypeViewStyle.None, true) { HiddenTopSeparator=false, withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, KeyboardAccesoryThemeColor=ThemeColor };
            // This question's Value in turn drives the four resumption measurement fields, the
            // third level of the chain.
            TherapyResumptionQuestion.BindingContext = TherapyResumptionPicker;
            TherapyResumptionQuestion.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value", BindingMode.OneWay, new IsLookupTypeConverter(YesText)));
            TherapyResumptionWoundLength = new TextEntryFieldWithUnits(SolreVexCreateAssessmentWoundLength,
       SolreVexCreateAssessmentWoundLengthCaption,
       "centimeter",
       EntryFieldTypeStyle.Full,
       EntryFieldTypeStyle.SmallSentence,
       EntryFieldTypeViewStyle.Plain,
       "")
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
                MaxNumericValue = 99.0,
              KeyboardAccesoryThemeColor=ThemeColor
            };
            // Each resumption measurement field uses TherapyResumptionQuestion as context, so it
            // shows only after the holds, resumption and question answers all convert to visible.
            TherapyResumptionWoundLength.BindingContext = TherapyResumptionQuestion;
            TherapyResumptionWoundLength.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value", BindingMode.OneWay, new IsLookupTypeConverter(YesText)));
            TherapyResumptionWoundWidth = new TextEntryFieldWithUnits(SolreVexCreateAssessmentWoundWidth,
                SolreVexCreateAssessmentWoundWidthCaption,
                "centimeter",
                EntryFieldTypeStyle.Full,
                EntryFieldTypeStyle.SmallSentence,
                EntryFieldTypeViewStyle.Plain,
                "")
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
                MaxNumericValue = 99.0,
              KeyboardAccesoryThemeColor=ThemeColor
            };
            TherapyResumptionWoundWidth.BindingContext = TherapyResumptionQuestion;
            TherapyResumptionWoundWidth.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value", BindingMode.OneWay, new IsLookupTypeConverter(YesText)));
            TherapyResumptionWoundDepth = new TextEntryFieldWithUnits(SolreVexCreateAssessmentWoundDepth,
                SolreVexCreateAssessmentWoundDepthCaption,
                "centimeter",
            EntryFieldTypeStyle.Full,
            EntryFieldTypeStyle.SmallSentence,
            EntryFieldTypeViewStyle.Plain,
            "")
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
                MaxNumericValue = 99.0,
              KeyboardAccesoryThemeColor=ThemeColor
            };
            TherapyResumptionWoundDepth.BindingContext = TherapyResumptionQuestion;
            TherapyResumptionWoundDepth.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value", BindingMode.OneWay, new IsLookupTypeConverter(YesText)));
            // Disabled like the other volume entries, and hidden along with the rest of the
            // resumption measurements by the question's binding.
            TherapyResumptionWoundVolume = new TextEntryFieldWithUnits(SolreVexCreateAssessmentWoundVolumeCaption,
              SolreVexCreateAssessmentWoundVolumeCaption,
              "cubiccentimeter",
              EntryFieldTypeStyle.Full,
              EntryFieldTypeStyle.Full,
              EntryFieldTypeViewStyle.Plain,
              "")
            {
                Keyboard = Keyboard.Numeric,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 2,
                TextAlignment = iOnTextAlignment.Center,
                NumericFormat = "########.###",
                MinNumericValue = 0.0,
                MaxNumericValue = 99999999.0,
                IsEnabled = false,
              KeyboardAccesoryThemeColor=ThemeColor
            };
            // Same unit-label override as the other two volume entries.
            TherapyResumptionWoundVolume.fieldUnit.myLabel.Text = Internationalization.Translate("centimeter") + cubic;
            TherapyResumptionWoundVolume.BindingContext = TherapyResumptionQuestion;
            TherapyResumptionWoundVolume.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value", BindingMode.OneWay, new IsLookupTypeConverter(YesText)));
            // Built as a plain Frame rather than a ContentFrame so the white inner stack can be
            // styled here. The corner radius of 4 and side margins of 10 match the debridement
            // frame.
            Frame frameResumption = new Frame()
            {
                CornerRadius = 4f,
                HasShadow = false,
                Margin = new Thickness(10, 0, 10, 0),
                Padding = new Thickness(0, 0, 0, 0),
                Content = new StackLayout()
                {
                    BackgroundColor = Color.White,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0, 0, 0, 0),
                    Children = {
        TherapyResumptionPicker,
        TherapyResumptionMeasurementDate,
        TherapyResumptionQuestion,
        TherapyResumptionWoundLength,
        TherapyResumptionWoundWidth,
        TherapyResumptionWoundDepth,
        TherapyResumptionWoundVolume
      }
                    }
            };
            // Gating the whole frame on the holds picker hides every resumption control at once,
            // whatever the inner bindings say.
            frameResumption.BindingContext = HoldsAndHospitilizationsPicker;
            frameResumption.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value", BindingMode.OneWay, new IsLookupTypeConverter(YesText)));
            // The debridement section depends on TherapyResumptionPicker, not on the holds picker.
            MWPDebridementHeader = new Header(SolreVexCreateAssessmentDebridementHeader, true, LabelTypeStyle.StandardSubheader, LabelTypeViewStyle.Plain);
            MWPDebridementHeader.BindingContext = TherapyResumptionPicker;
            MWPDebridementHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value", BindingMode.OneWay, new IsLookupTypeConverter(YesText)));
            // Top separator hidden because the switch is the first row in the debridement frame.
            MWPDebrided = new LabeledSwitch(SolreVexCreateAssessmentDebridement,
                SwitchLabelTypeStyle.Large,
                SwitchLabelTypeStyle.Right,
                SwitchLabelTypeStyle.Regular) {HiddenTopSeparator=true, SetThemeColor = ThemeColor};                                                          
            MWPDebrided.BindingContext = TherapyResumptionPicker;
            MWPDebrided.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value", BindingMode.OneWay, new IsLookupTypeConverter(YesText)));
            MWPDebridementDate = new AdvancedDatePickerField(SolreVexCreateAssessmentDebridementDate,
                PickerFieldTypeStyle.Full,
                PickerFieldTypeStyle.Modal,
                PickerFieldTypeViewStyle.None,
                DateTime.Now.Date.AddDays(-60),
                DateTime.Now.Date,
                "PickerDateFormat",
                showFullDateOptions: false)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                UnselectedDateValue = DateTime.Now.Date.AddDays(1),
                Value = DateTime.Now.Date.AddDays(1),
              KeyboardAccesoryThemeColor=ThemeColor
            };
            // Bound with no converter, so the switch's Value is used directly as IsVisible. Date
            // and type show only while the switch is on.
            MWPDebridementDate.BindingContext = MWPDebrided;
            MWPDebridementDate.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value", BindingMode.OneWay, null));
            MWPDebridementType = new TextPickerField(SolreVexCreateAssessmentDebridementType,
                PickerFieldTypeStyle.Full,
                PickerFieldTypeStyle.Modal,
                PickerFieldTypeViewStyle.None)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };
             // Same direct switch binding as the debridement date.
             MWPDebridementType.BindingContext = MWPDebrided;
            MWPDebridementType.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value", BindingMode.OneWay, null));
            StackLayout debridementStackLayout = new StackLayout()
            {
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 0, 0),
                Children = {
        MWPDebrided,
        MWPDebridementDate,
        MWPDebridementType
      }
            };
            // Same corner radius, margins and zero padding as the resumption frame.
            Frame frame4Debridement = new Frame()
            {
                CornerRadius = 4f,
                HasShadow = false,
                Margin = new Thickness(10, 0, 10, 0),
                Padding = new Thickness(0, 0, 0, 0),
                Content = debridementStackLayout
            };
            // Both the frame and its inner stack carry the same binding, so the stack's visibility
            // follows the resumption answer alongside the frame's.
            frame4Debridement.BindingContext = TherapyResumptionPicker;
            frame4Debridement.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value", BindingMode.OneWay, new IsLookupTypeConverter(YesText)));
            debridementStackLayout.BindingContext = TherapyResumptionPicker;
            debridementStackLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value", BindingMode.OneWay, new IsLookupTypeConverter(YesText)));
            // Child order sets display order: VAC dimensions, eschar, holds, resumption, then
            // debridement.
            MWPYesStackLayout = new StackLayout
            {
                Children = {
          vacDimensionsStackLayout,
          EscharHeader,
          IsEscharFrame,
          HoldsAndHospitilizationsHeader,
          HoldsAndHospitalizationsFrame,
          ResumptionDetailsHeader,
          frameResumption,
          MWPDebridementHeader,
          frame4Debridement
        }
            };
            // Uses the same source picker as MWPNoStackLayout, but the converter is built with
            // YesText instead of NoText.
            MWPYesStackLayout.BindingContext = VacInUsePicker;
            MWPYesStackLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value", BindingMode.OneWay, new IsLookupTypeConverter(YesText)));
            // Runs after every control field above has been assigned, so these calls operate on
            // the new instances rather than on those from an earlier call.
            SetCommonControls();
            Setlayout();
            // Clears the session signature each time this setup runs.
            App.SessionState.Signature = null;
            // Set to true just before population and not reset within this method.
            Populating = true;

            // Store wound details
            wound_Name = woundName;
            wound_Type = woundType;
            // Called last so it can read wound_Name, wound_Type and every control built above.
            PopulateDataForWAtypes();
        }
    }
}
