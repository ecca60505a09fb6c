/*
 * Lays out a read-only text field beside a Syncfusion range slider. Dragging the knobs writes the
 * chosen span into the field and into FromValue and ToValue. The slider minimum sits MinBuffer
 * below MinValue, and a lower knob in that extra slot leaves the field empty. One constructor uses
 * a plain TextEntryField; the other wraps a TextEntryFieldWithUnits, and IsUpdated decides which
 * object the members address. RegisterEvents connects the slider's RangeChanging to
 * OnValueChanged. Validate and inError mirror the error state onto the field.
 */
using System;

using Xamarin.Forms;
using Syncfusion.SfRangeSlider.XForms;
using beldeLin.Languages;

namespace beldeLin.Controls
{
    public class RangeSliderWithUnits : ContentView
    {
        /// <summary>
        /// Disabled field showing the span, so only the slider changes its text. In the units
        /// constructor it points at _myfield.field.
        /// </summary>
        public TextEntryField myfield;
        /// <summary>
        /// Only the units constructor sets it. Members touch it only when IsUpdated is true, which
        /// that constructor takes from its argument.
        /// </summary>
        public TextEntryFieldWithUnits _myfield;
        public bool IsUpdated { get; set; }
        public CustomRangeSlider myslider;
        /// <summary>
        /// Composite format string; OnValueChanged passes the rounded start as {0} and the end as
        /// {1}.
        /// </summary>
        public string DisplayFormat;
        public const string Slider = "Slider";
        public const string DefaultSliderUnit = "DefaultSliderUnit";
        /// <summary>
        /// The slider minimum lies MinBuffer below MinValue, and its maximum MaxBuffer above
        /// MaxValue. Example: MinValue 1 and MinBuffer 1 give a slider Minimum of 0. With MaxBuffer
        /// 0 there is no extra slot at the top.
        /// </summary>
        public float MinBuffer = 1;
        public float MaxBuffer = 0;

        /// <summary>
        /// Text keyboard and default styling. The slider starts at 0–10 with whole-number steps
        /// until MinValue and MaxValue are assigned.
        /// </summary>
        public RangeSliderWithUnits(string fieldId, string displayFormat, beldeLin.Styles.EntryFieldTypeStyle typeStyle, beldeLin.Styles.EntryFieldTypeStyle typeErrorStyle, beldeLin.Styles.EntryFieldTypeViewStyle typeViewStyle, bool withCaption = false)
        {
            DisplayFormat = displayFormat;

            myfield = new TextEntryField(fieldId, typeStyle, typeErrorStyle, typeViewStyle, withCaption)
            {
                Keyboard = Keyboard.Text,
                withPlaceHolder = true
            };
            myfield.IsEnabled = false;

            // Left-aligns the entry text and lets the field fill the row on Android only.
            if (Device.RuntimePlatform == "Android")
            {
                myfield.myEntryField.TextAlignment = beldeLin.Styles.iOnTextAlignment.Left;
                myfield.myEntryField.HorizontalTextAlignment = TextAlignment.Start;
                myfield.myEntryField.HorizontalOptions = LayoutOptions.FillAndExpand;
            }

            myslider = new CustomRangeSlider
            {
                Margin = new Thickness(10, 0, 10, 5),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Minimum = 0,
                Maximum = 10,
                Orientation = Orientation.Horizontal,
                TickPlacement = TickPlacement.BottomRight,
                IsEnabled = true,
                ShowRange = true,
                StepFrequency = 1,
                SnapsTo = SnapsTo.StepValues,
                ShowValueLabel = false,
                HeightRequest = 40,
                KnobColor = Color.Red,
                TrackColor = Color.LightGray,
                TrackSelectionColor = Color.Green,
                ToolTipPlacement = ToolTipPlacement.TopLeft,
                ValuePlacement = ValuePlacement.After
                
            };
            StackLayout layout = new StackLayout { Orientation = StackOrientation.Horizontal };
            layout.Padding = (Thickness)0;
            layout.Margin = (Thickness)0;
            layout.Spacing = 0;
            layout.Children.Add(myfield);
            layout.Children.Add(myslider);
            Content = layout;
        }

        /// <summary>
        /// Backing field for MinValue. The slider's own minimum is kept MinBuffer lower.
        /// </summary>
        float _MinValue;
        /// <summary>
        /// This constructor creates _myfield, and myfield is its inner field, the one members use
        /// when IsUpdated is false.
        /// </summary>
        public RangeSliderWithUnits(string fieldId, string captionId, string unitsId, string displayFormat, beldeLin.Styles.EntryFieldTypeStyle typeStyle, beldeLin.Styles.EntryFieldTypeStyle typeErrorStyle, beldeLin.Styles.EntryFieldTypeViewStyle typeViewStyle, bool IsUpdated, Color color, bool withCaption = false)
        {
            // When fieldId equals the translated default unit key, the caption id names the
            // slider's AutomationId instead. Either way the translated Slider key is appended.
            string FieldNameHolder = null;
            if (fieldId == Internationalization.Translate(DefaultSliderUnit))
            {
                FieldNameHolder = captionId;
            }
            else
            {
                FieldNameHolder = fieldId;
            }
            this.IsUpdated = IsUpdated;
            DisplayFormat = displayFormat;

            _myfield = new TextEntryFieldWithUnits(fieldId, captionId, unitsId, typeStyle, typeErrorStyle, typeViewStyle)
            {
                Keyboard = Keyboard.Numeric,
                withPlaceHolder = true,
                TextAlignment = beldeLin.Styles.iOnTextAlignment.Right,
                NumericFormat = "##",
                MinNumericValue = 0,
                MaxNumericValue = 99,
                AutomationId = captionId
            };
            // Disabled so only the slider changes its text.
            _myfield.field.IsEnabled = false;
            // Points myfield at the wrapper's inner field, so both IsUpdated branches act on the
            // same object in this constructor.
            myfield = _myfield.field;

            // Knob and both tracks take the single color argument. The track is thicker on iOS
            // than elsewhere.
            myslider = new CustomRangeSlider
            {
                Margin = new Thickness(10, 0, 10, 5),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Minimum = 0,
                Maximum = 10,
                Orientation = Orientation.Horizontal,
                TickPlacement = TickPlacement.BottomRight,
                IsEnabled = true,
                ShowRange = true,
                StepFrequency = 1,
                SnapsTo = SnapsTo.StepValues,
                ShowValueLabel = false,
                HeightRequest = 40,
                KnobColor = color,
                TrackColor = color,
                TrackSelectionColor = color,
                ToolTipPlacement = ToolTipPlacement.TopLeft,
                ValuePlacement = ValuePlacement.After,
                AutomationId = FieldNameHolder + Internationalization.Translate(Slider),
                TrackThickness = Device.RuntimePlatform == "iOS" ? 4 : 1.3F
            };
            StackLayout layout = new StackLayout { Orientation = StackOrientation.Horizontal };
            layout.Padding = (Thickness)0;
            layout.Margin = (Thickness)0;
            layout.Spacing = 0;
            layout.Children.Add(_myfield);
            layout.Children.Add(myslider);
            Content = layout;
        }

        /// <summary>
        /// Write-only. It recolors the selection track and knob and stores the color on the slider,
        /// but leaves TrackColor as it was.
        /// </summary>
        public Color ThemeColor
        {
            set
            {
                myslider.TrackSelectionColor = value;
                myslider.KnobColor = value;
                myslider.ThemeColor = value;
            }
        }

        /// <summary>
        /// Puts both the slider minimum and the lower knob at MinValue - MinBuffer, so the field
        /// starts empty. Example: MinValue 1 gives Minimum 0 and RangeStart 0.
        /// </summary>
        public float MinValue
        {
            get { return _MinValue; }
            set
            {
                _MinValue = value;
                myslider.Minimum = _MinValue - MinBuffer;
                myslider.RangeStart = _MinValue - MinBuffer;
            }
        }
        float _MaxValue;
        /// <summary>
        /// Puts both the slider maximum and the upper knob at MaxValue + MaxBuffer. With the
        /// default MaxBuffer of 0, the upper knob starts at MaxValue.
        /// </summary>
        public float MaxValue
        {
            get { return _MaxValue; }
            set
            {
                _MaxValue = value;
                myslider.Maximum = _MaxValue + MaxBuffer;
                myslider.RangeEnd = _MaxValue + MaxBuffer;
            }
        }
        /// <summary>
        /// Reads the slider knobs directly, unrounded, unlike the rounded values used in
        /// OnValueChanged.
        /// </summary>
        public double LowerValue
        {
            get { return myslider.RangeStart; }
            set
            {
                myslider.RangeStart = value;
            }
        }
        public double UpperValue
        {
            get { return myslider.RangeEnd; }
            set { myslider.RangeEnd = value; }
        }

        /// <summary>
        /// Write-only. It routes to the wrapper's inner field or to myfield, depending on
        /// IsUpdated.
        /// </summary>
        public bool HiddenTopSeparator
        {
            set
            {
                if (IsUpdated)
                {
                    _myfield.field.HiddenTopSeparator = value;
                }
                else
                {
                    myfield.HiddenTopSeparator = value;
                }

            }
        }

        /// <summary>
        /// On hiding, moves the lower knob to -1, below MinValue for any MinValue of 0 or more. It
        /// also moves the upper knob to MaxValue and clears the field text. Exceptions are caught
        /// and discarded.
        /// </summary>
        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == "IsVisible")
            {
                if (!IsVisible)
                {
                    try
                    {
                        myslider.RangeStart = -1;
                        myslider.RangeEnd = (double)MaxValue;
                        if (IsUpdated)
                        {
                            _myfield.field.Value = string.Empty;
                        }
                        else
                        {
                            myfield.Value = string.Empty;
                        }
                    }
                    catch (Exception ex) {
                        string text = ex.Message + "\n" + ex.StackTrace;
                    }
                }

            }
        }

        /// <summary>
        /// Passes when the group is hidden, or when both knobs lie within MinValue to MaxValue.
        /// Example: with MinValue 1, a lower knob at 0 fails and sets inError.
        /// </summary>
        public bool Validate()
        {
            bool retVal = (LowerValue >= MinValue && UpperValue <= MaxValue) || !IsVisible;
            inError = !retVal;
            return retVal;
        }

        /// <summary>
        /// Clears the error state unconditionally and always returns true.
        /// </summary>
        public bool UnValidate()
        {
            bool retVal = true;
            inError = false;
            return retVal;

        }

        /// <summary>
        /// The change callback writes the new value back through the CLR setter. This runs the
        /// field mirroring below even when a binding sets the property directly.
        /// </summary>
        public static BindableProperty inErrorProperty =
            BindableProperty.Create<RangeSliderWithUnits, bool>(p => p.inError, false, BindingMode.TwoWay, null, null,
            (bindable, oldvalue, newvalue) =>
            {
                var RangeSliderWithUnits = (RangeSliderWithUnits)bindable;
                RangeSliderWithUnits.inError = newvalue;
            });

        /// <summary>
        /// With IsUpdated, both the wrapper and its inner field are flagged; otherwise only myfield
        /// is.
        /// </summary>
        public bool inError
        {
            get
            {
                return (bool)GetValue(inErrorProperty);
            }
            set
            {
                SetValue(inErrorProperty, value);
                if (value)
                {
                    if (IsUpdated)
                    {
                        _myfield.inError = true;
                        _myfield.field.inError = true;
                    }
                    else
                    {
                        myfield.inError = true;
                    }
                }
                else
                {
                    if (IsUpdated)
                    {
                        _myfield.inError = false;
                        _myfield.field.inError = false;
                    }
                    else
                    {
                        myfield.inError = false;
                    }
                }
            }
        }


        /// <summary>
        /// Only RangeChanging is hooked, so the text updates while a knob is dragged. Each call
        /// adds the handler again, so pair it with UnRegisterEvents.
        /// </summary>
        public void RegisterEvents()
        {
            myslider.RangeChanging += OnValueChanged;
            if (IsUpdated)
            {
                _myfield.RegisterEvents();
                _myfield.field.RegisterEvents();
            }
            else
            {
                myfield.RegisterEvents();
            }
        }

        public void UnRegisterEvents()
        {
            myslider.RangeChanging -= OnValueChanged;
            if (IsUpdated)
            {
                _myfield.UnRegisterEvents();
                _myfield.field.UnRegisterEvents();
            }
            else
            {
                myfield.UnRegisterEvents();
            }
        }

        /// <summary>
        /// Last accepted in-range rounded positions. They are reset to the buffer edges whenever a
        /// knob leaves the range.
        /// </summary>
        double PrevStart;
        double PrevEnd;
        /// <summary>
        /// Text of the last accepted positions. They are not cleared when the field is emptied, so
        /// they can outlive the displayed text.
        /// </summary>
        string fromValue = "";
        string toValue = "";

        public string FromValue
        {
            get { return fromValue; }
        }
        public string ToValue
        {
            get { return toValue; }
        }
        /// <summary>
        /// The span is computed from the current knob positions, e.Start and e.End, so the text
        /// follows the drag.
        /// </summary>
        public void OnValueChanged(object sender, RangeEventArgs e)
        {
            try
            {
                // Math.Round uses banker's rounding by default, so 2.6 becomes 3 and 2.5 becomes
                // 2.
                double start = Math.Round(e.Start);
                double end = Math.Round(e.End);
                Console.WriteLine("Sf RangeSlider start value " + start.ToString() + " end value " + end.ToString());
                // When both knobs are out of range at once, neither is pulled back.
                if (!(start < MinValue && end > MaxValue))
                {

                    // Pulls a knob back only when, compared with the last accepted positions, the
                    // lower knob moved up or the upper knob moved down. Example: with range 1–10
                    // and last span 1–10, dragging the lower knob to 0 gives start 0, PrevStart 1
                    // and PrevEnd 10. Neither condition holds, so the knob stays in the empty
                    // slot.
                    if (start < MinValue && (PrevStart < start || PrevEnd > end))
                    {
                        myslider.RangeStart = MinValue;
                    }
                    if (end > MaxValue && (PrevStart < start || PrevEnd > end))
                    {
                        myslider.RangeEnd = MaxValue;
                    }
                }
                // Example: with DisplayFormat "{0} - {1}", a start of 3 and an end of 7 produce "3
                // - 7".
                if (start >= MinValue && end <= MaxValue)
                {
                    PrevStart = start;
                    PrevEnd = end;
                    if (IsUpdated)
                    {
                        _myfield.field.Value = string.Format(DisplayFormat, start.ToString(), end.ToString());
                        // A 0 with a space on each side is shown as 12. This changes only the
                        // displayed text; fromValue and toValue still hold the rounded numbers.
                        _myfield.field.Value = _myfield.field.Value.Replace(" 0 ", " 12 ");
                        // Marks the inner field as entered and clears any error on the unit part.
                        _myfield.field.inEntered = true;
                        _myfield.fieldUnit.inError = false;
                        fromValue = start.ToString();
                        toValue = end.ToString();
                    }
                    else {
                        myfield.Value = string.Format(DisplayFormat, start.ToString(), end.ToString());
                        fromValue = start.ToString();
                        toValue = end.ToString();
                    }
                }
                else
                {
                    // Out of range: the field is emptied and the previous positions move to the
                    // slider's outer edges.
                    PrevStart = MinValue - MinBuffer;
                    PrevEnd = MaxValue + MaxBuffer;
                    if (IsUpdated)
                    {
                        _myfield.field.Value = "";
                    }
                    else
                    {
                        myfield.Value = string.Empty;
                    }
                }
                // The current lower knob is checked too, because the span above uses rounded values.
                if ((LowerValue < MinValue))
                {
                    if (IsUpdated)
                    {
                        _myfield.field.Value = "";
                    }
                    else
                    {
                        myfield.Value = string.Empty;
                    }
                }
            }
            catch (Exception ex) {
                string text = ex.Message + "\n" + ex.StackTrace;
            }
        }
        public event EventHandler<RangeEventArgs> OnCustomRangeSliderValueChanged;
    }

    /// <summary>
    /// Stores the color assigned through RangeSliderWithUnits.ThemeColor alongside the Syncfusion
    /// slider's own settings.
    /// </summary>
    public class CustomRangeSlider : SfRangeSlider
    {
        public Color ThemeColor { get; set; }
    }
}
