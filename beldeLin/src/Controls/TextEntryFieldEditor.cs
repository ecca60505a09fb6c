/*
 * Provides form input controls built on Xamarin.Forms. TextEditorField wraps a multi-line
 * CustomEditorField, 100 units tall, under a top separator. It translates the placeholder from the
 * field id, caps the text length, tracks validation in bindable flags and swaps the editor style
 * when the error flag changes. It re-raises the editor's Completed, TextChanged and accessory
 * events with itself as sender. CustomEditorField is an Editor that carries extra plain settings
 * and raises AccessoryClickedEvent whenever keyboardOption is assigned. TextEntryFieldDate extends
 * TextEntryField and stores a date as text in a translated format, converting it through its Value
 * property.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using beldeLin.Styles;
using beldeLin.Languages;
using static beldeLin.Controls.Validators;

namespace beldeLin.Controls
{
    public class TextEditorField : ContentView
    {
        /// <summary>
        /// The change callback writes back through the CLR setter, so a change made through a
        /// binding also runs the setter's style swap; the setter's repeated SetValue with an equal
        /// value raises no second change.
        /// </summary>
        public static BindableProperty inErrorProperty = BindableProperty.Create<TextEditorField, bool>(p => p.inError, false, BindingMode.TwoWay, propertyChanged: (bindable, oldvalue, newvalue) =>
        {
            var field = (TextEditorField)bindable;
            field.inError = newvalue;
        });
        public static BindableProperty inEnteredProperty = BindableProperty.Create<TextEditorField, bool>(p => p.inEntered, false, BindingMode.TwoWay, propertyChanged: (bindable, oldvalue, newvalue) =>
        {
            var field = (TextEditorField)bindable;
            field.inEntered = newvalue;
        });
        /// <summary>
        /// Same write-back pattern as the other flags; set from OnTextChanged to show whether the
        /// text is non-empty.
        /// </summary>
        public static BindableProperty isValidProperty = BindableProperty.Create<TextEditorField, bool>(p => p.isValid, false, BindingMode.TwoWay, propertyChanged: (bindable, oldvalue, newvalue) =>
        {
            var field = (TextEditorField)bindable;
            field.isValid = newvalue;
        });

        public event EventHandler<AccessoryEventArgs> AccessoryClickedEvent;
        public event EventHandler<EventArgs> Completed;
        public event EventHandler<EventArgs> TextChanged;

        /// <summary>
        /// Public so that subclasses and owners can reach the editor directly, for example to
        /// adjust its placeholder or Text.
        /// </summary>
        public CustomEditorField myEntryField;
        public EntryFieldTypeStyle entryTypeStyle;
        public EntryFieldTypeStyle entryTypeErrorStyle;

        public Localization InLocalization = new Localization();

        Separator TopSeparator = new Separator();
        bool _withPlaceHolder = false;

        /// <summary>
        /// Maximum character count; OnTextChanged enforces it by trimming.
        /// </summary>
        public int inputLimit = 1024;

        public TextEditorField(string fieldId)
        {
            Init(fieldId, EntryFieldTypeStyle.FieldEntryStyle, EntryFieldTypeStyle.FieldEntryStyle, EntryFieldTypeViewStyle.FieldEntryViewStyle);
        }

        public TextEditorField(string fieldId, EntryFieldTypeStyle typeStyle, EntryFieldTypeViewStyle typeViewStyle)
        {
            Init(fieldId, typeStyle, typeStyle, typeViewStyle);
        }

        public TextEditorField(string fieldId, EntryFieldTypeStyle typeStyle, EntryFieldTypeStyle typeErrorStyle, EntryFieldTypeViewStyle typeViewStyle)
        {
            Init(fieldId, typeStyle, typeErrorStyle, typeViewStyle);
        }

        /// <summary>
        /// Both style choices are stored so the inError setter can switch between them later. The
        /// placeholder text comes from translating the field id.
        /// </summary>
        private void Init(string fieldId, EntryFieldTypeStyle typeStyle, EntryFieldTypeStyle typeErrorStyle, EntryFieldTypeViewStyle typeViewStyle)
        {
            entryTypeStyle = typeStyle;
            entryTypeErrorStyle = typeErrorStyle;

            myEntryField = new CustomEditorField
            {
                StyleId = fieldId,
                AutomationId = fieldId,
                Style = IonStyles.GetEntryFieldTypeStyles(typeStyle),
                entryTypeStyle = typeStyle,
                Placeholder = Internationalization.Translate(fieldId),
                HeightRequest = 100
            };
            // Events are wired during construction, so one UnRegisterEvents call detaches them.
            // Calling RegisterEvents again without detaching first subscribes each handler a
            // second time.
            RegisterEvents();

            StackLayout layout = new StackLayout { Orientation = StackOrientation.Vertical, Padding = 0, Margin = 0, Spacing = 0 };
            layout.Children.Add(TopSeparator);
            layout.Children.Add(myEntryField);
            Content = layout;

            // The view style applies to this container, while the entry style set above applies to
            // the inner editor.
            this.Style = IonStyles.GetEntryFieldTypeViewStyles(typeViewStyle);
        }

        public Color KeyboardAccesoryThemeColor
        {
            set
            {
                myEntryField.KeyboardAccesoryThemeColor = value;
            }
        }

        public bool HiddenTopSeparator
        {
            set
            {
                // Inverted: true hides the separator.
                TopSeparator.IsVisible = !value;
            }
        }

        public void RegisterEvents()
        {
            myEntryField.TextChanged += OnTextChanged;
            myEntryField.Completed += OnCompleted;
            myEntryField.AccessoryClickedEvent += OnAccessoryClickedEvent;
        }
        public void UnRegisterEvents()
        {
            if (myEntryField != null) myEntryField.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            if (myEntryField != null) myEntryField.TextChanged -= OnTextChanged;
            if (myEntryField != null) myEntryField.Completed -= OnCompleted;
        }


        /// <summary>
        /// With returnKey set to Next, pressing return is turned into an accessory Next event
        /// tagged with Tag, and Completed is not raised; any other return key forwards Completed as
        /// usual.
        /// </summary>
        public void OnCompleted(object sender, EventArgs e)
        {
            if (returnKey == ReturnKey.Next)
            {
                OnAccessoryClickedEvent(this,
                    new AccessoryEventArgs { AccessoryCommand = AccessoryButton.Next, EntryTag = Tag });
            }
            else
            {
                EventHandler<EventArgs> handler = Completed;
                if (handler != null)
                {
                    handler(this, e);
                }
            }
        }

        /// <summary>
        /// The cast yields null when the sender is not an Editor, and trimming is then skipped.
        /// Assigning Text raises TextChanged again and re-enters this handler. Over-long text
        /// therefore loses one character per nested pass until it fits: 1026 characters with the
        /// default limit of 1024 takes two extra passes.
        /// </summary>
        public void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            //validate input
            var input = sender as Editor;
            if (input != null)
            {
                var st = input.Text;

                if (st != null && st.Length > inputLimit)
                {
                    st = st.Remove(st.Length - 1); // remove last char
                    (input).Text = st;
                }
            }

            // isValid and inEntered track the non-empty check on every keystroke. The error state
            // is re-evaluated only while it is already set, so typing can clear an error, but
            // emptying the field shows none until Validate is called.
            isValid = ValidateEntry();
            inEntered = isValid;
            if (inError)
            {
                Validate();
            }

            // The TextChangedEventArgs are passed on as plain EventArgs, and this control, not the
            // editor, is the sender.
            EventHandler<EventArgs> handler = TextChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public void OnAccessoryClickedEvent(object sender, AccessoryEventArgs e)
        {
            EventHandler<AccessoryEventArgs> handler = AccessoryClickedEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Stored on the editor as a plain field; OnCompleted reads it to choose between the Next
        /// path and Completed.
        /// </summary>
        public ReturnKey returnKey
        {
            set { myEntryField.returnKey = value; }
            get { return myEntryField.returnKey; }
        }
        public bool withPrev
        {
            set { myEntryField.withPrev = value; }
        }
        public bool withNext
        {
            set { myEntryField.withNext = value; }
        }
        public bool withDone
        {
            set { myEntryField.withDone = value; }
        }

        /// <summary>
        /// True leaves the current placeholder as it is, false empties it, and any exception thrown
        /// by the assignment is swallowed.
        /// </summary>
        public bool withPlaceHolder
        {
            set
            {
                _withPlaceHolder = value;
                try
                {
                    if (value)
                    {
                    }
                    else
                    {
                        myEntryField.Placeholder = "";
                    }
                }
                catch
                {
                }
            }
            get
            {
                return _withPlaceHolder;
            }
        }

        public iOnTextAlignment TextAlignment
        {
            set
            {
                myEntryField.TextAlignment = value;
            }
        }

        public int Tag
        {
            set { myEntryField.Tag = value; }
            get { return myEntryField.Tag; }
        }

        /// <summary>
        /// Posted to the main thread so it can be requested from any thread; focus happens after
        /// the current UI work finishes.
        /// </summary>
        public void SetFocus()
        {
            Device.BeginInvokeOnMainThread(() => { myEntryField.Focus(); });
        }
        /// <summary>
        /// The setter stores the flag and then swaps the editor's style. It does not touch the
        /// editor's own inError flag, which only Validate updates.
        /// </summary>
        public bool inError
        {
            set
            {
                SetValue(inErrorProperty, value);
                if (value == true)
                {
                    myEntryField.Style = IonStyles.GetEntryFieldTypeStyles(entryTypeErrorStyle);
                }
                else
                {
                    myEntryField.Style = IonStyles.GetEntryFieldTypeStyles(entryTypeStyle);
                }
            }
            get
            {
                return ((bool)GetValue(inErrorProperty));
            }
        }

        public bool inEntered
        {
            set
            {
                SetValue(inEnteredProperty, value);
            }
            get
            {
                return ((bool)GetValue(inEnteredProperty));
            }
        }

        /// <summary>
        /// False when the editor is missing or its text is null or empty. Whitespace-only text such
        /// as "  " counts as entered.
        /// </summary>
        private bool ValidateEntry()
        {
            if (myEntryField == null) return false;
            if (Value == null) return false;
            if (Value == string.Empty) return false;

            return true;
        }

        /// <summary>
        /// Sets this control's flags, where the inError assignment swaps the style, and also
        /// mirrors them onto the editor's flags, then returns the same result.
        /// </summary>
        public bool Validate()
        {
            bool result = true;

            result = ValidateEntry();
            inEntered = result;
            inError = !result;
            // Update the control value
            myEntryField.inEntered = result;
            myEntryField.inError = !result;

            return result;

        }

        public bool isValid
        {
            set { SetValue(isValidProperty, value); }
            get
            {
                return ((bool)GetValue(isValidProperty));
            }
        }

        /// <summary>
        /// Assigning Text raises the editor's TextChanged when the value differs, so setting Value
        /// also runs the length limit and validation in OnTextChanged.
        /// </summary>
        public string Value
        {
            set
            {
                myEntryField.Text = value;
            }
            get
            {
                return myEntryField.Text;
            }
        }

        public Keyboard Keyboard
        {
            set { myEntryField.Keyboard = value; }
            get { return myEntryField.Keyboard; }
        }
    }

    /// <summary>
    /// The extra settings are plain fields with no change notification, so a change made after the
    /// editor is shown raises no property event.
    /// </summary>
    public class CustomEditorField : Editor
    {
        public EntryFieldTypeStyle entryTypeStyle;
        public bool withPrev, withNext, withDone;
        public Color KeyboardAccesoryThemeColor;
        public iOnTextAlignment TextAlignment;
        public ReturnKey returnKey;
        public int Tag;
        public event EventHandler<AccessoryEventArgs> AccessoryClickedEvent;

        /// <summary>
        /// Write-only trigger: each assignment raises AccessoryClickedEvent with the assigned
        /// button and the current Tag. With no subscriber it does nothing. TextEditorField
        /// subscribes and re-raises the event as its own.
        /// </summary>
        public AccessoryButton keyboardOption
        {
            set
            {
                EventHandler<AccessoryEventArgs> handler = AccessoryClickedEvent;
                if (handler != null)
                {
                    var args = new AccessoryEventArgs { AccessoryCommand = value, EntryTag = Tag };
                    handler(this, args);
                }
            }
        }

        public bool WithPlaceHolder;
        /// <summary>
        /// Hides Editor.Placeholder and forwards to it, so values set here reach the native
        /// placeholder.
        /// </summary>
        public new string Placeholder
        {
            get { return base.Placeholder; }
            set { base.Placeholder = value; }
        }

        /// <summary>
        /// Same write-back pattern as TextEditorField's flags, but with no style change attached.
        /// </summary>
        public static BindableProperty inErrorProperty = BindableProperty.Create<CustomEditorField, bool>(p => p.inError, false, BindingMode.TwoWay, propertyChanged: (bindable, oldvalue, newvalue) =>
        {
            var field = (CustomEditorField)bindable;
            field.inError = newvalue;
        });

        public static BindableProperty inEnteredProperty = BindableProperty.Create<CustomEditorField, bool>(p => p.inEntered, false, BindingMode.TwoWay, propertyChanged: (bindable, oldvalue, newvalue) =>
        {
            var field = (CustomEditorField)bindable;
            field.inEntered = newvalue;
        });
        public bool inError
        {
            set { SetValue(inErrorProperty, value); }
            get
            {
                return ((bool)GetValue(inErrorProperty));
            }
        }

        public bool inEntered
        {
            set { SetValue(inEnteredProperty, value); }
            get
            {
                return ((bool)GetValue(inEnteredProperty));
            }
        }
    }

    /// <summary>
    /// Date entry built on TextEntryField. The date is kept as formatted text in the editor, and
    /// text changes are surfaced as the IPicker date-selected event.
    /// </summary>
    public class TextEntryFieldDate : TextEntryField, IPicker
    {
        /// <summary>
        /// Both constants are translation keys, so the actual format strings come from
        /// Internationalization.Translate.
        /// </summary>
        public const string EntryDateFormat = "EntryDateFormat";

        public const string EntryDateFormatDisplay = "EntryDateFormatDisplay";

        /// <summary>
        /// Left at default(DateTime), which is DateTime.MinValue, until UnselectedDateValue is
        /// assigned; the Value conversions use it as the "no date" marker.
        /// </summary>
        DateTime _UnselectedDateValue;

        bool _inTriggerInit = false;

        public string DateFormat;

        public TextEntryFieldDate(string fieldId, bool withCaption = true)
            : base(fieldId, withCaption)
        {
            Init();
        }

        public TextEntryFieldDate(string fieldId, EntryFieldTypeStyle typeStyle, EntryFieldTypeViewStyle typeViewStyle, bool withCaption = true)
            : base(fieldId, typeStyle, typeViewStyle, withCaption)
        {
            Init();
        }
        public TextEntryFieldDate(string fieldId, EntryFieldTypeStyle typeStyle, EntryFieldTypeStyle typeErrorStyle, EntryFieldTypeViewStyle typeViewStyle, bool withCaption = true, bool withAccessory = false, string accesoryImage = "", string accesoryText = "")
            : base(fieldId, typeStyle, typeErrorStyle, typeViewStyle, withCaption, withAccessory, accesoryImage, accesoryText)
        {
            Init();
        }

        public void SetPickerOptions(List<PickerOption> _options)
        {
            // not used , just included to satisfy interface
        }
        /// <summary>
        /// Switches the validator to Date and the keyboard to numeric. The translated display
        /// format is appended in parentheses to both the placeholder and the caption, so a caption
        /// "Start" becomes "Start (" + display format + ")". Each editor text change is re-raised
        /// as PickerDateSelected with the editor as sender.
        /// </summary>
        private void Init()
        {
            Validator = ValidatorType.Date;

            Keyboard = Keyboard.Numeric;
            // Appends to the text already present, which is the translated field id set by the
            // base constructor.
            myEntryField.Placeholder = myEntryField.Placeholder + " (" + Internationalization.Translate(EntryDateFormatDisplay) + ")";
            Caption.myLabel.Text = Caption.myLabel.Text + " (" + Internationalization.Translate(EntryDateFormatDisplay) + ")";
            myEntryField.TextChanged += (object sender, TextChangedEventArgs e) =>
            {
                EventHandler<EventArgs> handler = PickerDateSelected;
                if (handler != null)
                {
                    handler(sender, e);
                }
            };

            SetValidationOptions();
        }

        /// <summary>
        /// Setter: the unselected marker becomes empty text, and any other date is formatted with
        /// the translated EntryDateFormat. Getter: exact parsing with the invariant culture. Empty,
        /// partly typed or mismatched text reads back as UnselectedDateValue instead of throwing.
        /// </summary>
        public DateTime Value
        {
            set
            {
                if (value != UnselectedDateValue)
                    base.Value = value.ToString(Internationalization.Translate(EntryDateFormat));
                else
                    base.Value = string.Empty;
            }

            get
            {
                if (DateTime.TryParseExact(base.Value, Internationalization.Translate(EntryDateFormat), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime _date))
                {
                    return _date;
                }
                else return UnselectedDateValue;
            }
        }

        /// <summary>
        /// Sets the editor text directly, then calls the base OnTextChanged with null args, but
        /// only when the text is not blank after trimming.
        /// </summary>
        public string TextValue
        {
            set
            {
                myEntryField.Text = value;
                if (value != null)
                {
                    if (value.Trim().Length > 0)
                    {
                        OnTextChanged(myEntryField, null);
                    }
                }
            }
            get
            {
                return myEntryField.Text;
            }
        }

        /// <summary>
        /// Clears only the editor's error flag and returns this control's own inError, which this
        /// method leaves unchanged.
        /// </summary>
        public bool UnValidate(bool Optional = true)
        {
            myEntryField.inError = false;
            return inError;
        }

        public event EventHandler<EventArgs> PickerDateSelected;

        public DateTime UnselectedDateValue
        {
            get { return _UnselectedDateValue; }
            set { _UnselectedDateValue = value; }
        }

        /// <summary>
        /// Always reads as empty, and assigned values are discarded.
        /// </summary>
        public string Description
        {
            get
            {
                return String.Empty;
            }
            set
            {

            }
        }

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
        /// Writes the inherited MinimumDate and MaximumDate in that order.
        /// </summary>
        public void ChangeMinMaxDates(DateTime _mindate, DateTime _maxdate)
        {
            MinimumDate = _mindate;
            MaximumDate = _maxdate;
        }

        /// <summary>
        /// The IPicker Y is the view's layout Y.
        /// </summary>
        double IPicker.Y => base.Y;
    }
}
