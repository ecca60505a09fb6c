/*
 * Combines a read-only numeric text field with a slider so the user picks a whole number, or an
 * entry from a list of options, by dragging. Slider positions run from zero upward: position zero
 * means no selection and gives Value 0, while any other position is shifted by Offset into the
 * reported Value, or into a one-based index into Options. The bindable Value and inError
 * properties push their state into the text field, and OnValueChanged turns slider moves into
 * Value only after RegisterEvents has subscribed it. MinValue must be set before MaxValue, because
 * MaxValue's setter reads the Offset that MinValue derives.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using beldeLin.Languages;
using beldeLin.Styles;
using Xamarin.Forms;


namespace beldeLin.Controls
{


    public class SliderWithUnits : ContentView
    {

        public TextEntryFieldWithUnits myfield;
        public CustomSlider myslider;
        /// <summary>
        /// Added to a nonzero slider position to get Value; with the constructor default of 2,
        /// position 1 gives 3.
        /// </summary>
        public double Offset;
        /// <summary>
        /// Step that OnValueChanged rounds the slider value to.
        /// </summary>
        public double Increments;

        public const string Slider = "Slider";
        public const string DefaultSliderUnit = "DefaultSliderUnit";

        public SliderWithUnits(string fieldId, string captionId, string unitsId, EntryFieldTypeStyle typeStyle, EntryFieldTypeStyle typeErrorStyle, EntryFieldTypeViewStyle typeViewStyle)
        {
            Offset = 2; 
            Increments = 1;

            // When the field id equals the translated default unit text, the caption identifies
            // the control instead.
            string AutomationId; 
            if (fieldId == Internationalization.Translate(SliderWithUnits.DefaultSliderUnit))
                AutomationId = captionId;
            else 
            AutomationId = fieldId;

            myfield = new TextEntryFieldWithUnits(fieldId, captionId, unitsId, typeStyle, typeErrorStyle, typeViewStyle, "")
            { 
                Keyboard = Keyboard.Numeric, 
                withPlaceHolder = true, 
                TextAlignment = iOnTextAlignment.Right, 
                NumericFormat = "##", 
                MinNumericValue = 0, 
                MaxNumericValue = 99 
            };
            // The text field only displays the result; input comes from the slider alone.
            myfield.field.IsEnabled = false;
            // Starts at position 0, no selection; with the default Offset of 2, positions 1 to 8
            // give values 3 to 10 until MinValue, MaxValue or SetPickerOptions change the range.
            myslider = new CustomSlider 
            { 
                AutomationId = AutomationId + Internationalization.Translate(Slider), 
                ThemeColor = IonColors.DefaultThemeBackgroundColor, 
                Value = 0, 
                Minimum = 0,
                Maximum = 8, 
                Margin = new Thickness(10, 0, 10, 5), 
                BackgroundColor = Color.Transparent, 
                HorizontalOptions = LayoutOptions.FillAndExpand 
            };
            var mycontent = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = 0,
                Margin = 0,
                Spacing = 0,
            };
            mycontent.Children.Add(myfield);
            mycontent.Children.Add(myslider);
            Content = mycontent;
        }

        List<PickerOption> Options;

        /// <summary>
        /// Switches the control to option mode, where Offset ends at 0 so position n selects
        /// Options[n - 1]; with 3 options the slider runs 0 to 3. Offset is reset after MinValue,
        /// which would leave it at -1, and before MaxValue, which reads it.
        /// </summary>
        public void SetPickerOptions(List<PickerOption> _options)
        {
            //The options are set for the first time
            Options = _options;
            MinValue = 0;
            Offset = 0;
            MaxValue = Options.Count; 
        }

        #region Properties

        public Color ThemeColor
        {
            set {
                myslider.ThemeColor = value; 
            }
        }

        public string NumericFormat
        {
            set
            {
                myfield.NumericFormat = value;
            }
        }

        public double MinValue
        {
            set {
                // Position 1 must map to the minimum, so Offset is one less; MinValue 5 gives
                // Offset 4.
                Offset = value - 1;
                myslider.Minimum = 0;
                myfield.MaxNumericValue = myslider.Minimum; 
            }
        }

        public double MaxValue
        {
            set
            {
                // Maximum is the last position; with Offset 4, MaxValue 10 gives Maximum 6, and
                // position 6 maps back to 10.
                myslider.Maximum = (value - Offset);
                myfield.MaxNumericValue = myslider.Maximum;
            }
        }

        public bool HiddenTopSeparator { set { myfield.HiddenTopSeparator = value; } }

        #endregion

        #region Handlers

        //Event to register for values changes

        public event EventHandler<EventArgs> OnCustomSliderValueChanged;

        /// <summary>
        /// Slider moves reach Value only while subscribed; each call adds another subscription, so
        /// calls should be paired with UnRegisterEvents.
        /// </summary>
        public void RegisterEvents()
        {
            //Register event for slider value changed
            myslider.ValueChanged += OnValueChanged;
        }

        public void UnRegisterEvents()
        {
            myslider.ValueChanged -= OnValueChanged;
        }


        /// <summary>
        /// Clears the slider, the text and Value and drops the error state; it always returns true.
        /// </summary>
        public bool UnValidate()
        {
            myslider.Value = 0;
            myfield.field.Value = string.Empty;
            Value = 0;
            bool validated = true;
            inError = false;
            return validated;
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            //Forcing repaint only occurs when a change inside this view occurs
            // but a change outside of this view does not trigger a repaint, then
            // this is used to force repaint when the control is visible.
            base.OnPropertyChanged(propertyName);

            // Hiding the control resets it to no selection; any exception from the reset is caught
            // so the property change itself still completes.
            if (propertyName == "IsVisible")
                if (!IsVisible)
            {
                try
                {
                    myslider.Value = 0;
                    myfield.field.Value = string.Empty;
                    Value = 0;
                }
                catch (Exception e)
                {
                    string error = e.Message + "\n" + e.StackTrace;
                }
            }
        }



        public void OnValueChanged(object sender, ValueChangedEventArgs e)
        {
            // Snaps to the nearest multiple of Increments, e.g. 2.6 with a step of 1 becomes 3.
            myslider.Value = (int)Math.Round(e.NewValue / Increments) * Increments;

            //Updates the field value
            if ((int)myslider.Value > 0)
            {
                //In the case there are options, sets the value and description from the selection
                if (Options != null)
                {
                    // Offset is 0 in option mode, so position 2 reads Options[1]; the option's
                    // Value text must parse as an integer.
                    Value = Convert.ToInt32(Options[(int)(myslider.Value + Offset) - 1].Value);
                    myfield.field.Value = Options[(int)(myslider.Value + Offset) - 1].Description;
                    myfield.field.inEntered = true;
                }
                else
                {
                    // With the default Offset of 2, position 1 gives 3.
                    Value = (int)(myslider.Value + Offset);
                }
            }
            else
            {
                // Position 0 means no selection, which Validate rejects while the control is
                // visible.
                Value = 0;
            }
            //Use the custom event to get a notification of the change
            OnCustomSliderValueChanged?.Invoke(this, e);


        }


        /// <summary>
        /// The changing callback forwards values set through bindings to the Value setter so the
        /// text field follows them.
        /// </summary>
        public static BindableProperty ValueProperty = BindableProperty.Create(
       propertyName: "Value",
       returnType: typeof(int),
       declaringType: typeof(SliderWithUnits),
       defaultValue: 0,
       defaultBindingMode: BindingMode.TwoWay,
       propertyChanging: (bindable, oldvalue, newvalue) =>
       {
           var ctrl = (SliderWithUnits)bindable;
           ctrl.Value = (int)newvalue;
       });

        public int Value
        {
            get => (int)GetValue(ValueProperty);
            set
            {
                // In option mode the field text is the option description written by
                // OnValueChanged, so only the number is stored; otherwise the number itself is
                // shown, and zero or less empties the field.
                if (value > 0)
                {
                    //In the case there are options, sets the value and description from the selection
                    if (Options != null)
                    {
                        SetValue(ValueProperty, value);
                    }
                    else //Otherwise give back the value in numeric format
                    {
                        SetValue(ValueProperty, value);
                        myfield.field.Value = value.ToString();
                        myfield.field.inEntered = true;
                    }
                }
                else
                {
                    SetValue(ValueProperty, value);
                    myfield.field.Value = null;
                    myfield.field.inEntered = false;
                }

            }
        }

        #endregion

        // Validation methods
        // Manages the in error state of the control and validates the field (+displaying error) when required

        public bool Validate()
        {
            // A hidden control counts as valid whatever its value.
            bool validated = (this.Value > 0 || !this.IsVisible);
            inError = !validated ;
            return validated;
        }

        public static BindableProperty inErrorProperty = BindableProperty.Create(
       propertyName: "inError",
       returnType: typeof(bool),
       declaringType: typeof(SliderWithUnits),
       defaultValue: false,
       defaultBindingMode: BindingMode.TwoWay,
       propertyChanging: (bindable, oldvalue, newvalue) =>
       {
           var ctrl = (SliderWithUnits)bindable;
           ctrl.inError = (bool)newvalue;
       });
        public bool inError
        {
            get { return (bool)GetValue(inErrorProperty); }
            // Mirrors the flag into the text field so both carry the same error state.
            set {
                SetValue(inErrorProperty, value);
                if (value) {
                    myfield.inError = true;
                }
                else { myfield.inError = false; }
            }
        }

    }
}
