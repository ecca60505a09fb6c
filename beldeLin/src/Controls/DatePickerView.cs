/*
 * Wraps a date picker in a labelled form field that shows a large tappable placeholder until a
 * date other than UnselectedDateValue is chosen, then swaps to the picker itself. The constructor
 * builds the child views, RegisterEvents wires picker and tap events to the handlers, and
 * UnRegisterEvents detaches them. OnDateSelected sets inEntered, toggles which of PlaceHolder and
 * the picker is visible, then raises PickerDateSelected. Validate checks the chosen date against
 * UnselectedDateValue and the MinDate–MaxDate range and toggles the same pair of views.
 * CustomDatePickerField holds the error, entered, selected-date and accessory state that the outer
 * field pushes into it.
 */
using beldeLin.Languages;
using beldeLin.Styles;
using System;
using Xamarin.Forms;


namespace beldeLin.Controls
{
    public class DatePickerField : ContentView, IPicker
    {
        private string PickerDateFormat;
        private string PickerDateShortFormat;
        public Localization InLocalization;

        /// <summary>
        /// The default DateTime.Now.Date is evaluated once, when the static field is initialized,
        /// so it is the date the type was first used, not the date each control is created. The
        /// change callback writes back through Value, whose setter moves the inner picker and runs
        /// OnDateSelected. Setting the same value again doesn't re-enter the callback because the
        /// stored value is unchanged.
        /// </summary>
        public static BindableProperty ValueProperty =
            BindableProperty.Create<DatePickerField, DateTime>(
                                     p => p.Value,
                                     DateTime.Now.Date,
                                     BindingMode.OneWay,
                                     null, null,
                                     (bindable, oldvalue, newvalue)
                                         => ((DatePickerField)bindable).Value = newvalue);

        public static BindableProperty inErrorProperty =
           BindableProperty.Create<DatePickerField, bool>(
               p => p.inError, false, BindingMode.OneWay,
               null, null,
               (bindable, oldvalue, newvalue)
                   => ((DatePickerField)bindable).inError = newvalue);
        /// <summary>
        /// Bound one-way into Caption's inEnteredProperty in the constructor, so the caption
        /// follows whether a date has been entered.
        /// </summary>
        public static BindableProperty inEnteredProperty =
           BindableProperty.Create<DatePickerField, bool>(
               p => p.inEntered, false, BindingMode.OneWay,
               null, null,
               (bindable, oldvalue, newvalue)
                   => ((DatePickerField)bindable).inEntered = newvalue);


        /// <summary>
        /// Explicit IPicker member exposing this view's Y position.
        /// </summary>
        double IPicker.Y => Y;

        /// <summary>
        /// Starts hidden and becomes visible only once a date is entered or Validate passes;
        /// PlaceHolder is shown in its place otherwise.
        /// </summary>
        public CustomDatePickerField myPickerField;
        public int inputLimit = 255;
        public PickerFieldTypeStyle PickerTypeStyle;
        public PickerFieldTypeStyle PickerTypeErrorStyle;
        Separator TopSeparator = new Separator();
        EntryCaption Caption;
        /// <summary>
        /// Inclusive bounds used only by ValidateEntry. Both default to DateTime.MinValue, so until
        /// ChangeMinMaxDates is called, every date other than that minimum fails the range check.
        /// </summary>
        public DateTime MinDate;
        public DateTime MaxDate;
        public EntryCaption PlaceHolder;
        TapGestureRecognizer tapGestureRecognizer;

        /// <summary>
        /// Date treated as "nothing chosen"; the setter also moves the picker to it, so assigning
        /// it leaves the picker on the empty marker date.
        /// </summary>
        private DateTime _UnselectedDateValue;
        public DateTime UnselectedDateValue
        {
            get
            {
                return _UnselectedDateValue;
            }
            set
            {
                _UnselectedDateValue = value;
                myPickerField.Date = value;
            }
        }
        public bool HiddenTopSeparator
        {
            set
            {
                TopSeparator.IsVisible = !value;
            }
        }
        /// <summary>
        /// Always reads as empty and ignores writes.
        /// </summary>
        public string Description
        {
            get
            {
                return string.Empty;
            }
            set
            {
            }
        }
        private bool _inTriggerInit;
        public bool inTriggerInit
        {
            get
            {
                return _inTriggerInit;
            }
            set
            {
                _inTriggerInit = value;
            }
        }
        /// <summary>
        /// Hands focus to the picker while it is still hidden behind the placeholder; posted to the
        /// main thread because UI calls must run there.
        /// </summary>
        public void OnPlaceHolderTapped(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                myPickerField.Focus();
            });
        }
        /// <summary>
        /// Both Focused and Unfocused are routed here, so e.IsFocused tells the caption whether
        /// focus was gained or lost.
        /// </summary>
        public void OnFocused(object sender, FocusEventArgs e)
        {
            Caption.UpdateFocus(e.IsFocused);
        }
        /// <summary>
        /// Taps, focus and date changes have no effect until this runs. Pair it with
        /// UnRegisterEvents before discarding the control; calling it twice without that adds each
        /// handler again, so each would run twice.
        /// </summary>
        public void RegisterEvents()
        {
            if (myPickerField != null)
            {
                myPickerField.DateSelected += OnDateSelected;
                // Re-raised by OnAccessoryClickedEvent with this control as sender.
                myPickerField.AccessoryClickedEvent += OnAccessoryClickedEvent;
                myPickerField.Focused += OnFocused;
                myPickerField.Unfocused += OnFocused;
            }
            if (tapGestureRecognizer != null)
            {
                tapGestureRecognizer.Tapped += OnPlaceHolderTapped;
            }
        }
        public void UnRegisterEvents()
        {
            if (myPickerField != null)
            {
                myPickerField.DateSelected -= OnDateSelected;
                myPickerField.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                myPickerField.Focused -= OnFocused;
                myPickerField.Unfocused -= OnFocused;
            }
            if (tapGestureRecognizer != null)
            {
                tapGestureRecognizer.Tapped -= OnPlaceHolderTapped;
            }
        }
        /// <summary>
        /// Applies one colour to both the picker's keyboard accessory and the caption.
        /// </summary>
        public Color KeyboardAccesoryThemeColor
        {
            set
            {
                myPickerField.KeyboardAccesoryThemeColor = value;
                Caption.ThemeColor = value;
            }
        }

        public bool withPrev
        {
            set
            {
                if (myPickerField != null)
                    myPickerField.withPrev = value;
            }
        }
        public bool withNext
        {
            set
            {
                if (myPickerField != null)
                    myPickerField.withNext = value;
            }
        }
        public bool withDone
        {
            set
            {
                if (myPickerField != null)
                    myPickerField.withDone = value;
            }
        }
        /// <summary>
        /// Forwarded to the picker, which copies it into AccessoryEventArgs.EntryTag; reads 0 when
        /// there is no picker.
        /// </summary>
        public int Tag
        {
            get
            {
                if (myPickerField != null)
                    return myPickerField.Tag;
                else
                    return 0;
            }
            set
            {
                if (myPickerField != null)
                    myPickerField.Tag = value;
            }
        }
        /// <summary>
        /// fieldId serves as StyleId, AutomationId and the translation key for the placeholder and
        /// caption texts, and dateFormat is a translation key for the picker's display format. The
        /// children stack top to bottom as separator, caption, placeholder, picker, with the picker
        /// hidden so the placeholder shows first.
        /// </summary>
        public DatePickerField(string fieldId, PickerFieldTypeStyle typeStyle,
                               PickerFieldTypeStyle typeErrorStyle, PickerFieldTypeViewStyle typeViewStyle, string dateFormat, bool withCaption = true)
        {
            PickerDateFormat = "PickerDateFormat";
            PickerDateShortFormat = "PickerDateShortFormat";
            InLocalization = new Localization();
            PickerTypeStyle = typeStyle;
            PickerTypeErrorStyle = typeErrorStyle;
            myPickerField = new CustomDatePickerField
            {
                StyleId = fieldId,
                AutomationId = fieldId,
                Style = IonStyles.GetPickerFieldTypeStyle(typeStyle),
                PickerTypeStyle = typeStyle,
                placeHolderText = Internationalization.Translate(fieldId),
                Format = Internationalization.Translate(dateFormat),
                IsVisible = false
            };
            Caption = new EntryCaption(Internationalization.Translate(fieldId));
            Caption.BindingContext = this;
            // The caption reads inEntered from this control through the binding rather than being
            // set directly.
            Caption.SetBinding(EntryCaption.inEnteredProperty, new Binding(inEnteredProperty.PropertyName, BindingMode.OneWay, null, null, null, null));
            if (withCaption)
            {
                Caption.IsVisible = true;
            }
            else
            {
                Caption.IsVisible = false;
            }
            // Caption text starts hidden; the inEntered setter turns it on once a date is chosen.
            Caption.inShow = false;
            PlaceHolder = new EntryCaption(Internationalization.Translate(fieldId),
                                                   EntryCaptionTypeStyle.EntryBigCaptionStyle,
                                                   EntryCaptionTypeStyle.EntryBigCaptionErrorStyle,
                                                   EntryCaptionTypeStyle.EntryBigCaptionEnteredStyle,
                                                   EntryCaptionTypeViewStyle.EntryCaptionFieldViewViewStyle, null)
            {
                IsVisible = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = Device.OnPlatform<int>(40, 40, 40),
            };
            tapGestureRecognizer = new TapGestureRecognizer();
            // Taps on the placeholder do nothing until RegisterEvents attaches
            // OnPlaceHolderTapped.
            PlaceHolder.GestureRecognizers.Add(tapGestureRecognizer);
            if (myPickerField != null)
            {
                StackLayout innerLayout = new StackLayout();
                innerLayout.Orientation = StackOrientation.Vertical;
                innerLayout.Padding = 0;
                innerLayout.Margin = 0;
                innerLayout.Spacing = 0;
                innerLayout.Children.Add(TopSeparator);
                innerLayout.Children.Add(Caption);
                innerLayout.Children.Add(PlaceHolder);
                innerLayout.Children.Add(myPickerField);
                this.Content = innerLayout;
            }
            this.Style = IonStyles.PickerFieldViewStyle;
        }
        /// <summary>
        /// Sets only the validation bounds; the picker's own selectable range is left as it is.
        /// </summary>
        public void ChangeMinMaxDates(DateTime _mindate, DateTime _maxdate)
        {
            MinDate = _mindate;
            MaxDate = _maxdate;
        }
        /// <summary>
        /// Clears only the inner picker's error flag and returns this control's inError as it
        /// stands, without changing it.
        /// </summary>
        public bool UnValidate(bool Optional = true)
        {
            myPickerField.inError = false;
            return inError;
        }
        public void SetPickerOptions(System.Collections.Generic.List<PickerOption> _options)
        {
        }

        private Boolean _withPlaceHolder;
        public bool withPlaceHolder
        {
            get
            {
                return _withPlaceHolder;
            }
            // Turning it off blanks the picker's placeholder text; turning it on keeps whatever
            // text is already there, normally the translated fieldId from the constructor.
            set
            {
                _withPlaceHolder = value;
                if (myPickerField != null)
                    myPickerField.WithPlaceHolder = value;
                try
                {
                    if (value)
                    {
                    }
                    else
                    {
                        if (myPickerField != null)
                            myPickerField.placeHolderText = string.Empty;
                    }
                }
                catch { }
            }
        }

        public void SetFocus()
        {
            if (myPickerField != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    myPickerField.Focus();
                });
            }
        }

        /// <summary>
        /// The getter copies the picker's current Date into ValueProperty before reading it back,
        /// so bindings on ValueProperty catch up with a date picked by the user. The setter moves
        /// the picker, stores the value and runs OnDateSelected with null args to refresh
        /// visibility and notify listeners.
        /// </summary>
        public DateTime Value
        {
            get
            {
                DateTime date = myPickerField.Date;
                SetValue(DatePickerField.ValueProperty, date);
                return ((DateTime)GetValue(DatePickerField.ValueProperty));
            }
            set
            {
                myPickerField.Date = value;
                SetValue(DatePickerField.ValueProperty, value);
                OnDateSelected(myPickerField, null);
            }
        }

        /// <summary>
        /// Checks in order: a hidden field passes, a missing picker fails, a date equal to
        /// UnselectedDateValue fails, then the range is inclusive at both ends. Example: with
        /// MinDate 1 Jan and MaxDate 31 Jan, a Value of 31 Jan passes and 1 Feb fails.
        /// </summary>
        private bool ValidateEntry()
        {
            if (!IsVisible)
                return true;
            else if (myPickerField == null)
            {
                return false;
            }
            else if (this.Value == UnselectedDateValue)
            {
                return false;
            }
            else if (MinDate <= Value && Value <= MaxDate)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Stores the result as inError on this control, the picker and PlaceHolder. It then shows
        /// the picker when the date is valid and the placeholder when it isn't, so an invalid field
        /// falls back to the placeholder with its error flag set.
        /// </summary>
        public bool Validate(bool Optional = false)
        {
            inError = !inError;
            myPickerField.inError = !myPickerField.inError;
            Boolean valid = true;

            if (myPickerField != null)
            {
                valid = ValidateEntry();
                inError = !valid;
                myPickerField.inError = !valid;
                PlaceHolder.inError = !valid;
            }
            else
            {
                valid = false;
            }
            PlaceHolder.IsVisible = !valid;
            myPickerField.IsVisible = valid;
            return valid;
        }


        public event EventHandler<AccessoryEventArgs> AccessoryClickedEvent;
        /// <summary>
        /// Re-raises the picker's accessory event with this control as sender; e still carries the
        /// pressed button and the picker's Tag.
        /// </summary>
        public void OnAccessoryClickedEvent(object sender, AccessoryEventArgs e)
        {
            var handler = AccessoryClickedEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }


        public event EventHandler<EventArgs> PickerDateSelected;
        /// <summary>
        /// Called by the picker's DateSelected event and, with null args, by the Value setter; both
        /// paths compare the picker's date with UnselectedDateValue. Example: with
        /// UnselectedDateValue 1 Jan 2000, picking 5 Mar sets inEntered true, hiding PlaceHolder
        /// and showing the picker; picking 1 Jan 2000 again reverses it. PickerDateSelected then
        /// fires, with null args on the setter path.
        /// </summary>
        protected virtual void OnDateSelected(object sender, DateChangedEventArgs e)
        {
            // Mirrors the current date into the picker's own bindable selectedValue.
            myPickerField.selectedValue = this.Value;
            if (e != null)
            {
                if (this.Value != UnselectedDateValue)
                {
                    inEntered = true;
                }
                else
                {
                    inEntered = false;
                }
            }
            else
            {
                if (myPickerField.Date != UnselectedDateValue)
                {
                    inEntered = true;
                }
                else
                {
                    inEntered = false;
                }
            }
            PlaceHolder.IsVisible = !inEntered;
            myPickerField.IsVisible = inEntered;
            var handler = PickerDateSelected;
            if (handler != null)
            {
                handler(this, e);
            }

        }

        public bool inError
        {
            get { return (bool)GetValue(inErrorProperty); }
            set
            {
                SetValue(inErrorProperty, value);
            }
        }

        public bool inEntered
        {
            get { return (bool)GetValue(inEnteredProperty); }
            // Besides storing the bindable value, this shows or hides the caption text; changes
            // arriving through the binding callback also pass through here.
            set
            {
                SetValue(inEnteredProperty, value);
                Caption.inShow = value;
            }
        }

    }
    /// <summary>
    /// Date picker extended with the state DatePickerField pushes into it: error and entered flags,
    /// the selected date, placeholder settings, a tag and keyboard accessory options.
    /// </summary>
    public class CustomDatePickerField : DatePicker
    {

        public PickerFieldTypeStyle PickerTypeStyle;
        public bool withPrev { set; get; }
        public bool withNext { set; get; }
        public bool withDone { set; get; }
        public int Tag { get; set; }

        public Color KeyboardAccesoryThemeColor;

        public event EventHandler<AccessoryEventArgs> AccessoryClickedEvent;
        /// <summary>
        /// Write-only trigger: assigning a button raises AccessoryClickedEvent with that button and
        /// Tag, and does nothing when there are no subscribers.
        /// </summary>
        public AccessoryButton keyboardOption
        {
            set
            {
                var handler = AccessoryClickedEvent;
                if (handler != null)
                {
                    AccessoryEventArgs e = new AccessoryEventArgs
                    {
                        AccessoryCommand = value,
                        EntryTag = Tag
                    };
                    handler(this, e);
                }
            }
        }

        public static BindableProperty inErrorProperty =
           BindableProperty.Create<CustomDatePickerField, bool>(
               p => p.inError, false, BindingMode.OneWay,
               null, null,
               (bindable, oldvalue, newvalue)
                   => ((CustomDatePickerField)bindable).inError = newvalue);

        /// <summary>
        /// Like the outer ValueProperty, its default date is fixed when the type is initialized.
        /// </summary>
        public static BindableProperty selectedValueProperty =
           BindableProperty.Create<CustomDatePickerField, DateTime>(
               p => p.selectedValue, DateTime.Now.Date, BindingMode.OneWay,
               null, null,
               (bindable, oldvalue, newvalue)
                   => ((CustomDatePickerField)bindable).selectedValue = newvalue);
        public static BindableProperty inEnteredProperty =
           BindableProperty.Create<CustomDatePickerField, bool>(
               p => p.inEntered, false, BindingMode.OneWay,
               null, null,
               (bindable, oldvalue, newvalue)
                   => ((CustomDatePickerField)bindable).inEntered = newvalue);
        public bool inError
        {
            get { return (bool)GetValue(inErrorProperty); }
            set
            {
                SetValue(inErrorProperty, value);
            }
        }
        public DateTime selectedValue
        {
            get { return (DateTime)GetValue(selectedValueProperty); }
            set
            {
                SetValue(selectedValueProperty, value);
            }
        }
        public bool inEntered
        {
            get { return (bool)GetValue(inEnteredProperty); }
            set
            {
                SetValue(inEnteredProperty, value);
            }
        }
        public Boolean WithPlaceHolder { get; set; }
        public String placeHolderText { get; set; }
    }
}
