/*
 * Builds an expandable discharge form for one wound: a tappable header label showing the wound
 * type and location, and a hidden frame under it. The frame holds a discharge date, a closed
 * switch, a status picker, a measurement date, and length, width, depth and read-only volume
 * entries. Field visibility is chained through bindings: the status picker follows the switch, and
 * the measurement fields follow the status picker through a lookup converter. The caller
 * constructs the control and then calls SetLayout, Populate and RegisterEvents, and
 * UnRegisterEvents detaches the same handlers. Changing any dimension recomputes the volume, while
 * Validate and inError cover the six editable fields.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using beldeLin.Styles;
using beldeLin.Controls.lanlaLioDataEntities;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Languages;
namespace beldeLin.Controls
{
    public class WoundDischarge: ContentView
    {
        public CommandLabel WoundDescription;
        public AdvancedDatePickerField DischargeDate;
        public LabeledSwitch WoundClosed;
        public TextPickerField WoundStatus;
        public AdvancedDatePickerField MeasurementDate;
        public TextEntryFieldWithUnits WoundLength;
        public TextEntryFieldWithUnits WoundWidth;
        public TextEntryFieldWithUnits WoundDepth;
        public TextEntryFieldWithUnits WoundVolume;

        string ExpandImage, CollapseImage;
        /// <summary>
        /// Character appended to the translated unit caption to form the volume field's unit label.
        /// </summary>
        public string cubic = Convert.ToChar(0xB3).ToString();
        const string PickerDateFormat = "PickerDateFormat";

        Color ThemeColor;
        public int WoundID;
        public ContentFrameNoShadow WoundFrame;

        /// <summary>
        /// Stored by Populate; the status picker's options are generated from this list.
        /// </summary>
        public List<LookupItem> WoundStatusList;

        /// <summary>
        /// Creates every field but does not lay them out or attach handlers, so SetLayout and
        /// RegisterEvents must follow before the control responds to taps or edits. Captions and
        /// placeholders are passed straight to the field constructors, and the two image names are
        /// later swapped on the header's accessory by Expand.
        /// </summary>
        public WoundDischarge(
            string WoundStatusHeaderCaption,
            string DischargeDateCaption,
            string WoundClosedCaption,
            string WoundStatusCaption,

            string DimensionsHeaderCaption,
            string MeasurementDateCaption,
            string LengthPlaceHolder,
            string LengthCaption,
            string WidthPlaceHolder,
            string WidthCaption,
            string DepthPlaceHolder,
            string DepthCaption,
            string UnitcsCaption,
            Color themeColor,
            string VolumePlaceHolder,
            string VolumeCaption,
            string _ExpandImage,
            string _CollapseImage
            )
        {

            ThemeColor = themeColor;
            ExpandImage = _ExpandImage;
            CollapseImage = _CollapseImage;

            WoundDescription = new CommandLabel(
                "",                                 // The Label Placeholder
                "SolreVexPatientWoundCell.png",        // Selected Image for multitype label
                "SolreVexPatientWoundCellOff.png",     // De-Selected Image for multitype label
                0,                                  // Image Width in case of multitype label
                "",                                 // Value or ID for the label (if any)
                "",                                 // Text associated with Value or ID
                CommandLabelType.ImageLabelAccessory,    // Type of label, label only, selected/deselected, imageonly, imageonly selected/deselected
                "");

            // The header starts with the expand image because the frame under it is created hidden
            // in SetPhoneLayout.
            WoundDescription.myLabel.TextColor = ThemeColor;
            WoundDescription.AccessoryImage = ExpandImage;

            // Both date pickers are given a window from 60 days before today up to today, computed
            // once when the control is constructed.
            DischargeDate = new AdvancedDatePickerField(DischargeDateCaption, PickerFieldTypeStyle.PickerFieldStyle, PickerFieldTypeStyle.PickerFieldErrorStyle, PickerFieldTypeViewStyle.PickerFieldViewStyle,
                                                            DateTime.Now.Date.AddDays(-60), DateTime.Now.Date, PickerDateFormat, true, false, true, false) { withDone = true, withPlaceHolder = true };
            // The unselected value is one day after today, which lies outside the window passed
            // above.
            DischargeDate.UnselectedDateValue = DateTime.Now.Date.AddDays(1);
            DischargeDate.KeyboardAccesoryThemeColor = ThemeColor;
            // The discharge date is hidden, but it is still placed in the frame and still counted
            // by Validate and inError.
            DischargeDate.IsVisible = false;
            DischargeDate.Value = DateTime.Now.Date;

            WoundClosed = new LabeledSwitch(WoundClosedCaption, SwitchLabelTypeStyle.SwitchOnLabelStyle, SwitchLabelTypeStyle.SwitchOffLabelStyle, SwitchLabelTypeStyle.SwitchErrorLabelStyle)
            {
                SetThemeColor = ThemeColor
            };

            WoundStatus = new TextPickerField(WoundStatusCaption, PickerFieldTypeStyle.PickerFieldStyle, PickerFieldTypeStyle.PickerFieldErrorStyle, PickerFieldTypeViewStyle.PickerFieldViewStyle,
                                                  true)
            {
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor,
            };

            // The status picker's visibility follows the switch's Value one-way, and toggling the
            // switch also clears the status in OnSwitchValueChanged.
            WoundStatus.BindingContext = WoundClosed;
            WoundStatus.SetBinding(VisualElement.IsVisibleProperty,
                          new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay));

            MeasurementDate = new AdvancedDatePickerField(MeasurementDateCaption, PickerFieldTypeStyle.PickerFieldStyle, PickerFieldTypeStyle.PickerFieldErrorStyle, PickerFieldTypeViewStyle.PickerFieldViewStyle,
                                                            DateTime.Now.Date.AddDays(-60), DateTime.Now.Date, PickerDateFormat, true, false, true, false)
            {
                withDone = true,
                withPlaceHolder = true,
            };
            MeasurementDate.UnselectedDateValue = DateTime.Now.Date.AddDays(1);
            // Starts on the unselected value, the same value that OnSwitchValueChanged restores.
            MeasurementDate.Value = DateTime.Now.Date.AddDays(1);
            MeasurementDate.KeyboardAccesoryThemeColor = ThemeColor;
            // This field and the three dimension fields each take their visibility from the status
            // picker's Value, through WithInLookupTypeConverter built with the codes 1, 2, 3 and
            // 5. Each binding has its own copy of that list, so all four must be changed together
            // to keep the fields in step.
            MeasurementDate.BindingContext = WoundStatus;
            MeasurementDate.SetBinding(VisualElement.IsVisibleProperty,
                            new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new WithInLookupTypeConverter(new List<string>() {"1","2","3","5" })));

            // Length, width and depth share the same numeric settings: inputLimit 2, format 00.0
            // and a range from 0.1 to 99. Only depth uses the Done return key, since it is the
            // last editable entry.
            WoundLength = new TextEntryFieldWithUnits(LengthPlaceHolder, LengthCaption, UnitcsCaption, EntryFieldTypeStyle.FieldEntryWithUnitsStyle, EntryFieldTypeStyle.FieldEntryWithUnitsErrorStyle, EntryFieldTypeViewStyle.FieldEntryViewStyle,
                                                     "")
            {
                Keyboard = Keyboard.Numeric,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 2,
                TextAlignment = iOnTextAlignment.Right,
                NumericFormat = "00.0",
                MinNumericValue = 0.1,
                MaxNumericValue = 99,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            WoundLength.BindingContext = WoundStatus;
            WoundLength.SetBinding(VisualElement.IsVisibleProperty,
                                new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new WithInLookupTypeConverter(new List<string>() { "1", "2", "3", "5" })));

            WoundWidth = new TextEntryFieldWithUnits(WidthPlaceHolder, WidthCaption, UnitcsCaption, EntryFieldTypeStyle.FieldEntryWithUnitsStyle, EntryFieldTypeStyle.FieldEntryWithUnitsErrorStyle, EntryFieldTypeViewStyle.FieldEntryViewStyle,
                                                     "")
            {
                Keyboard = Keyboard.Numeric,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 2,
                TextAlignment = iOnTextAlignment.Right,
                NumericFormat = "00.0",
                MinNumericValue = 0.1,
                MaxNumericValue = 99,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            WoundWidth.BindingContext = WoundStatus;
            WoundWidth.SetBinding(VisualElement.IsVisibleProperty,
                                new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new WithInLookupTypeConverter(new List<string>() { "1", "2", "3", "5" })));

            WoundDepth = new TextEntryFieldWithUnits(DepthPlaceHolder, DepthCaption, UnitcsCaption, EntryFieldTypeStyle.FieldEntryWithUnitsStyle, EntryFieldTypeStyle.FieldEntryWithUnitsErrorStyle, EntryFieldTypeViewStyle.FieldEntryViewStyle,
                                                     "")
            {
                Keyboard = Keyboard.Numeric,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Done,
                inputLimit = 2,
                TextAlignment = iOnTextAlignment.Right,
                NumericFormat = "00.0",
                MinNumericValue = 0.1,
                MaxNumericValue = 99,
                KeyboardAccesoryThemeColor = ThemeColor
            };
            WoundDepth.BindingContext = WoundStatus;
            WoundDepth.SetBinding(VisualElement.IsVisibleProperty,
                                new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new WithInLookupTypeConverter(new List<string>() { "1", "2", "3", "5" })));

            // Volume is display-only: it is disabled, hidden until WoundMeasureChanged finds a
            // positive product, and left out of Validate and inError.
            WoundVolume = new TextEntryFieldWithUnits(VolumePlaceHolder, VolumeCaption, UnitcsCaption, EntryFieldTypeStyle.FieldEntryWithUnitsStyle, EntryFieldTypeStyle.FieldEntryWithUnitsStyle, EntryFieldTypeViewStyle.FieldEntryViewStyle,
                                                     "")
            {
                Keyboard = Keyboard.Numeric,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 2,
                TextAlignment = iOnTextAlignment.Right,
                NumericFormat = "########.#",
                MinNumericValue = 0,
                MaxNumericValue = 99999999,
                KeyboardAccesoryThemeColor = ThemeColor,
                IsEnabled = false,
                IsVisible = false,
            };

            // Replaces the volume field's unit label with the translated unit caption followed by
            // the cubic character.
            WoundVolume.fieldUnit.myLabel.Text = Internationalization.Translate(UnitcsCaption) + cubic;



        }

        /// <summary>
        /// Creates WoundFrame, so Expand and CommandLabelClicked depend on this having run; the
        /// frame starts hidden and holds the fields in display order beneath the header label.
        /// </summary>
        public void SetPhoneLayout()
        {

            WoundFrame = new ContentFrameNoShadow(new List<View>() 
                                                     {
                                                        DischargeDate,
                                                        WoundClosed,
                                                        WoundStatus,
                                                        MeasurementDate,
                                                        WoundLength,
                                                        WoundWidth,
                                                        WoundDepth,
                                                        WoundVolume
                                                     })
            { 
                Margin = 0, 
                Padding = 0, 
                IsVisible = false, 
             };

            StackLayout MainLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                 Spacing = 0,
                 Padding = 0,

                Children = {new ContentVerticalStartLayout( new List<View>() 
                                                             {
                                                             WoundDescription,
                                                             WoundFrame

                                                             })

                                }
  
            };
            Content = MainLayout;


        }

        public void SetTabletLayout()
        {

        }

        public void SetLayout()
        {
            
            // Phones and tablets both get the phone layout; any other idiom leaves Content unset
            // and WoundFrame null.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                SetPhoneLayout();
            }
            else if (Device.Idiom == TargetIdiom.Tablet)
            {
                SetPhoneLayout();
            }
        }

        /// <summary>
        /// The header shows the type name and the location name on two lines, and the status picker
        /// options are rebuilt from the given lookups on each call.
        /// </summary>
        public void Populate(SolreVexPatientWound wound, List<LookupItem> woundStatusList)
        {
            WoundDescription.myLabel.Text = wound.WoundTypeName + System.Environment.NewLine + wound.WoundLocationName;

            WoundStatusList = woundStatusList;
            WoundStatus.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(WoundStatusList, true));

        }

        /// <summary>
        /// Runs on every toggle of the closed switch, in either direction, and resets the
        /// measurement date to its unselected value while clearing the status and the three
        /// dimensions. The sender check means other switches wired to this handler leave the fields
        /// alone.
        /// </summary>
        public void OnSwitchValueChanged(object sender, EventArgs e)
        {
            if ((LabeledSwitch)sender == WoundClosed)
            {
                MeasurementDate.Value = MeasurementDate.UnselectedDateValue;
                WoundStatus.Value = String.Empty;
                WoundLength.field.Value = String.Empty;
                WoundWidth.field.Value = String.Empty;
                WoundDepth.field.Value = String.Empty;
            }
        }
        /// <summary>
        /// Shows or hides the field frame, and switches the accessory to the collapse image when
        /// open and to the expand image when closed.
        /// </summary>
        public void Expand(bool expand)
        {
            WoundFrame.IsVisible = expand;
            WoundDescription.AccessoryImage = expand ? CollapseImage : ExpandImage;
        }
        /// <summary>
        /// Each tap on the header flips the frame's current visibility.
        /// </summary>
        public async void CommandLabelClicked(object sender, EventArgs e)
        {

            if ((CommandLabel)sender == WoundDescription)
            {
                Expand(!WoundFrame.IsVisible);
            }
        }

        /// <summary>
        /// Multiplies length, width and depth and shows the product with at most one decimal: for
        /// example, 1.5 × 2 × 1.5 gives 4.5 and 2 × 3 × 1.5 gives 9. A null value converts to 0,
        /// which hides the volume, while text that is not a number throws and the catch clears and
        /// hides the volume.
        /// </summary>
        void WoundMeasureChanged(object sender, EventArgs e)
        {
            try
            {
                double vol = Convert.ToDouble(WoundLength.field.Value) * Convert.ToDouble(WoundWidth.field.Value) * Convert.ToDouble(WoundDepth.field.Value);
                WoundVolume.field.Value = vol.ToString("#####.#");
                // Visible only when the product is positive and all three values are present.
                WoundVolume.IsVisible = (vol > 0) && (WoundLength.field.Value != null) && (WoundWidth.field.Value != null) && (WoundDepth.field.Value != null);
            }
            catch
            {
                WoundVolume.field.Value = String.Empty;
                WoundVolume.IsVisible = false;
            }
        }


        /// <summary>
        /// Validates only the six editable fields; the closed switch and the volume are not
        /// validated.
        /// </summary>
        public void Validate()
        {

            DischargeDate.Validate(false);
            WoundStatus.Validate(false);
            MeasurementDate.Validate(false);
            WoundLength.Validate();
            WoundWidth.Validate();
            WoundDepth.Validate();

        }

        /// <summary>
        /// True when any of the same six fields reports an error.
        /// </summary>
        public bool inError
        {
            get
            {
                return  DischargeDate.inError ||
                        WoundStatus.inError ||
                        MeasurementDate.inError ||
                        WoundLength.inError ||
                        WoundWidth.inError ||
                        WoundDepth.inError;
            }
        }

      /// <summary>
      /// Attaches the children's handlers plus this control's own handlers for header taps, switch
      /// toggles and dimension changes. Each call adds the handlers again, so every call should be
      /// paired with one UnRegisterEvents.
      /// </summary>
      public void RegisterEvents()
        {
            if (WoundDescription != null)
            {
                WoundDescription.RegisterEvents();
                WoundDescription.CommandLabelTapped += CommandLabelClicked;
            }
            if (DischargeDate != null)
            {
                DischargeDate.RegisterEvents();
            }

            if (WoundClosed != null)
            {
                WoundClosed.RegisterEvents();
                WoundClosed.CustomSwitchToggled += OnSwitchValueChanged;
            }
            if (WoundStatus != null)
            {
                WoundStatus.RegisterEvents();
            }
            if (MeasurementDate != null)
            {
                MeasurementDate.RegisterEvents();
            }

            if (WoundLength != null)
            {
                WoundLength.RegisterEvents();
                WoundLength.ValueChangedEvent += WoundMeasureChanged;
            }
            if (WoundWidth != null)
            {
                WoundWidth.RegisterEvents();
                WoundWidth.ValueChangedEvent += WoundMeasureChanged;
            }
            if (WoundDepth != null)
            {
                WoundDepth.RegisterEvents();
                WoundDepth.ValueChangedEvent += WoundMeasureChanged;
            }

        }
        /// <summary>
        /// Detaches the same handlers that RegisterEvents attached, for the same fields in the same
        /// order.
        /// </summary>
        public void UnRegisterEvents()
        {
            if (WoundDescription != null)
            {
                WoundDescription.UnRegisterEvents();
                WoundDescription.CommandLabelTapped -= CommandLabelClicked;
            }
            if (DischargeDate != null)
            {
                DischargeDate.UnRegisterEvents();
            }
            if (WoundClosed != null)
            {
                WoundClosed.UnRegisterEvents();
                WoundClosed.CustomSwitchToggled -= OnSwitchValueChanged;
            }
            if (WoundStatus != null)
            {
                WoundStatus.UnRegisterEvents();
            }
            if (MeasurementDate != null)
            {
                MeasurementDate.UnRegisterEvents();
            }

            if (WoundLength != null)
            {
                WoundLength.UnRegisterEvents();
                WoundLength.ValueChangedEvent -= WoundMeasureChanged;
            }
            if (WoundWidth != null)
            {
                WoundWidth.UnRegisterEvents();
                WoundWidth.ValueChangedEvent -= WoundMeasureChanged;
            }
            if (WoundDepth != null)
            {
                WoundDepth.UnRegisterEvents();
                WoundDepth.ValueChangedEvent -= WoundMeasureChanged;
            }

        }
    }

}
