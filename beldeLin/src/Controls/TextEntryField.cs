/*
 * A Xamarin.Forms view that wraps a CustomEntryField with a caption above it, a top separator and,
 * optionally, an accessory image and label on the right. Every text change goes through
 * OnTextChanged. It reformats or trims the text in place, chosen by Keyboard and Validator, then
 * recomputes isValid and inEntered through ValidateEntry and raises this view's own TextChanged.
 * Validate and ValidateLimit set inError and inEntered on both this view and the inner entry, and
 * inError swaps the entry between its normal and error styles. Inner entry events reach
 * subscribers only after RegisterEvents, and SetValidationOptions reads Validator and
 * InLocalization.Country, so both must be set before it is called.
 */
using System;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using beldeLin.Languages;
using beldeLin.Styles;
using beldeLin.Controls;
using static beldeLin.Controls.Validators;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace beldeLin.Controls
{
    public class TextEntryField : ContentView
    {
        /// <summary>
        /// The inner entry; most public properties below simply read or write this control.
        /// </summary>
        public CustomEntryField myEntryField;
        public EntryCaption Caption;
        /// <summary>
        /// Style applied by the inError setter when inError is false; entryTypeErrorStyle is used
        /// when it is true.
        /// </summary>
        public EntryFieldTypeStyle entryTypeStyle;
        public EntryFieldTypeStyle entryTypeErrorStyle;
        private CustomCachedImage Accessory;
        private EntryCaption AccessoryText;
        private TapGestureRecognizer tapGestureRecognizer;
        private bool _withPlaceHolder;
        /// <summary>
        /// Bounds passed to IsValidDate for the Date validator; they stay at default(DateTime)
        /// unless the caller sets them.
        /// </summary>
        public DateTime MinimumDate;
        public DateTime MaximumDate;
        /// <summary>
        /// Its Country drives every country-specific format, entry limit and validation rule used
        /// here.
        /// </summary>
        public Localization InLocalization = new Localization();
        /// <summary>
        /// Enforced only in the plain-text branch of OnTextChanged, which drops one trailing
        /// character per pass; setting the entry's Text raises TextChanged again, so pasted text is
        /// trimmed pass by pass (limit 8, 10 characters pasted: 10 to 9 to 8).
        /// </summary>
        public int inputLimit = 255;
        /// <summary>
        /// Custom numeric format used by the numeric branch of OnTextChanged; its length also caps
        /// the number of characters typed, so with "#" an entry of "12" is cut back to "1".
        /// </summary>
        public string NumericFormat = "#";
        /// <summary>
        /// Lower bound checked only by ValidateEntry; OnTextChanged never trims for it, so a value
        /// below it is shown but reported invalid.
        /// </summary>
        public double MinNumericValue = 0.1;
        /// <summary>
        /// Upper bound; OnTextChanged drops the last typed character when exceeded (max 100, typing
        /// "1000" leaves "100"), and ValidateEntry rejects any larger value.
        /// </summary>
        public double MaxNumericValue = 100;

        /// <summary>
        /// First child of both layouts; HiddenTopSeparator toggles its visibility.
        /// </summary>
        private Separator TopSeparator = new Separator();
        public event EventHandler<EventArgs> OnCustomTextChanged;

        /// <summary>
        /// Uses the default entry style for both the normal and the error state, shows no
        /// accessory, and translates fieldId for both the placeholder and the caption.
        /// </summary>
        public TextEntryField(string fieldId, bool withCaption = true)
        {
            Init(fieldId, EntryFieldTypeStyle.FieldEntryStyle, EntryFieldTypeStyle.FieldEntryStyle, EntryFieldTypeViewStyle.FieldEntryViewStyle, withCaption, false, "", "", "");
        }

        /// <summary>
        /// The same style serves the normal and the error state, so an error is not shown by a
        /// style change.
        /// </summary>
        public TextEntryField(string fieldId, EntryFieldTypeStyle typeStyle, EntryFieldTypeViewStyle typeViewStyle, bool withCaption = true)
        {
            Init(fieldId, typeStyle, typeStyle,  typeViewStyle, withCaption, false, "", "", "");
        }

        /// <summary>
        /// One style for the normal and the error state. TextChanged is raised either way.
        /// </summary>
        public TextEntryField(string fieldId, EntryFieldTypeStyle entryFieldType, bool isChangeEvent)
        {
            Init(fieldId, entryFieldType, entryFieldType, EntryFieldTypeViewStyle.FieldEntryViewStyle, true, false, "", "", "");
        }

        /// <summary>
        /// Takes separate normal and error styles, so setting inError visibly restyles the entry.
        /// </summary>
        public TextEntryField(string fieldId, EntryFieldTypeStyle typeStyle, EntryFieldTypeStyle typeErrorStyle)
        {
            Init(fieldId, typeStyle, typeErrorStyle, EntryFieldTypeViewStyle.FieldEntryViewStyle, true, false, "", "", "");
        }

        /// <summary>
        /// The only constructor that can add the accessory image and label and override the caption
        /// identifier.
        /// </summary>
        public TextEntryField(string fieldId, EntryFieldTypeStyle typeStyle, EntryFieldTypeStyle typeErrorStyle, EntryFieldTypeViewStyle typeViewStyle, bool withCaption = true, bool withAccessory = false, string captionID = "", string accesoryImage = "", string accesoryText = "")
        {
            Init(fieldId, typeStyle, typeErrorStyle, typeViewStyle, withCaption, withAccessory, captionID, accesoryImage, accesoryText);
        }

        /// <summary>
        /// Builds the inner entry, caption and accessory controls, wires their bindings to this
        /// view, and then picks one of the two layouts.
        /// </summary>
        private void Init(string fieldId, EntryFieldTypeStyle typeStyle, EntryFieldTypeStyle typeErrorStyle, EntryFieldTypeViewStyle typeViewStyle, bool withCaption = true, bool withAccessory = false, string captionID = "", string accesoryImage = "", string accesoryText = "")
        {
            entryTypeStyle = typeStyle;
            entryTypeErrorStyle = typeErrorStyle;
            // AutomationId takes captionID when one is given and falls back to fieldId; StyleId is
            // always fieldId.
            myEntryField = new CustomEntryField() {StyleId = fieldId, AutomationId = string.IsNullOrEmpty(captionID) ? fieldId : captionID, Style = IonStyles.GetEntryFieldTypeStyles(typeStyle), entryTypeStyle = typeStyle, Placeholder = Internationalization.Translate(fieldId) };
            Caption = new EntryCaption(Internationalization.Translate(fieldId))
            { BindingContext = this };
            // Two-way binds the caption's inEntered to this view's inEntering, so the caption
            // follows whether any text is present.
            Caption.SetBinding(EntryCaption.inEnteredProperty, new Binding(nameof(inEntering), BindingMode.TwoWay));
            if (withCaption)
            {
                Caption.IsVisible = true;
            }
            else
            {
                Caption.IsVisible = false;
            }
            // The caption starts in its not-shown state; the inEntering setter flips inShow as
            // text appears or is cleared.
            Caption.inShow = false;
            AccessoryText = new EntryCaption(Internationalization.Translate(accesoryText)) { BindingContext = this };
            // The accessory label is visible only while inEntered is true, which OnTextChanged and
            // Validate set from the validation result.
            AccessoryText.SetBinding(EntryCaption.IsVisibleProperty, new Binding(nameof(inEntered), BindingMode.TwoWay));
            Accessory = new CustomCachedImage(0, 0) { Source = accesoryImage, CStyle = IonStyles.CellImageTypeStyles.CellAccesoryStyle, VerticalOptions = LayoutOptions.Center, IsVisible = withAccessory, HorizontalOptions = LayoutOptions.End, StyleId = accesoryText};
            Accessory.BindingContext = this;
            // The binding takes over visibility from the initial IsVisible = withAccessory, so the
            // image also shows only while inEntered is true.
            Accessory.SetBinding(EntryCaption.IsVisibleProperty, new Binding(nameof(inEntered), BindingMode.TwoWay));
            // Only the accessory layout creates tapGestureRecognizer, which is why RegisterEvents
            // and UnRegisterEvents null-check it.
            if (withAccessory)
            {
                SetAccessoryLayout();
            }
            else
            {
                SetLayout();
            }

            // The view-level style is applied last, after Content has been built.
            Style = IonStyles.GetEntryFieldTypeViewStyles(typeViewStyle);
        }

        private void SetLayout()
        {
            // Vertical stack of separator, caption and entry, with no padding, margin or spacing.
            Content = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Vertical, Padding = 0, Margin = 0, Spacing = 0, Children = { TopSeparator, Caption, myEntryField } };
        }

        private void SetAccessoryLayout()
        {
            // One recognizer is shared by the image and the label, so a tap on either raises
            // OnAccessoryTapped once RegisterEvents has run.
            tapGestureRecognizer = new TapGestureRecognizer();
            Accessory.GestureRecognizers.Add(tapGestureRecognizer);
            myEntryField.HorizontalOptions = LayoutOptions.FillAndExpand;
            AccessoryText.HorizontalOptions = LayoutOptions.End;
            AccessoryText.GestureRecognizers.Add(tapGestureRecognizer);
            // Horizontal row: the entry expands, the label and image sit at the end, and a
            // separator padded 5 on each side closes the row.
            StackLayout labelWithAccessory = new StackLayout() { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = 0, Margin = 0, Spacing = 0, Children = { myEntryField, AccessoryText, Accessory, new Separator(){Padding = new Thickness(5, 0, 5, 0)} } };
            Content = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Vertical, Padding = 0, Margin = 0, Spacing = 0, Children = { TopSeparator, Caption, labelWithAccessory} };
        }

        /// <summary>
        /// When the view becomes hidden, its text is cleared, so a hidden field carries no stale
        /// value; ValidateEntry also counts hidden fields as valid.
        /// </summary>
        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(IsVisible))
            {
                if (!IsVisible)
                {
                    try
                    {
                        myEntryField.Text = string.Empty;
                        // An empty Value leaves IgnoreTextChangeEvent false, so subscribers of
                        // TextChanged see the clearing.
                        Value = String.Empty;
                    }
                    catch (Exception ex)
                    {
                        var msg = ex.Message + "\n" + ex.StackTrace;
                    }
                }
            }
        }

        /// <summary>
        /// Write-only; true hides the top separator and false shows it.
        /// </summary>
        public bool HiddenTopSeparator
        {
            set {TopSeparator.IsVisible = !value;}
        }

        /// <summary>
        /// Copies country-specific limits, keyboard, numeric format and numeric bounds for the
        /// current Validator; any other validator, or none, leaves them unchanged.
        /// </summary>
        public void SetValidationOptions()
        {
            if (Validator == ValidatorType.Date)
            {
                inputLimit = GetDateEntryLimit(InLocalization.Country);
            }
            else if (Validator == ValidatorType.Telephone)
            {
                inputLimit = GetPhoneEntryLimit(InLocalization.Country);
            }
            else if (Validator == ValidatorType.PostalCode)
            {
                inputLimit = GetPostalCodeEntryLimit(InLocalization.Country);
                Keyboard = GetPostalCodeKeyboardType(InLocalization.Country);
                NumericFormat = GetPostalCodeFormat(InLocalization.Country);
                MinNumericValue = GetPostalCodeMin(InLocalization.Country);
                MaxNumericValue = GetPostalCodeMax(InLocalization.Country);
            }
            else if (Validator == ValidatorType.OrderNumber)
            {
                // Order numbers have a fixed limit that does not depend on the country.
                inputLimit = 8;
            }
            else if (Validator == ValidatorType.NPI)
            {
                // OnTextChanged has no NPI branch, so if the keyboard set here is Numeric, typing
                // is shaped by the numeric branch using the format and bounds set below.
                inputLimit = GetNPIEntryLimit(InLocalization.Country);
                Keyboard = GetNPIKeyboardType(InLocalization.Country);
                NumericFormat = GetNPIFormat(InLocalization.Country);
                MinNumericValue = GetNPIMin(InLocalization.Country);
                MaxNumericValue = GetNPIMax(InLocalization.Country);
            }
            else if (Validator == ValidatorType.Password)
            {
                inputLimit = GetPasswordEntryLimit(InLocalization.Country);
            }
        }

        /// <summary>
        /// Handles both Focused and Unfocused; e.IsFocused tells the caption which one occurred.
        /// </summary>
        public void OnFocused(object sender, FocusEventArgs e)
        {
            Caption.UpdateFocus(e.IsFocused);
            OnCustomFocused?.Invoke(this, e);
        }

        public event EventHandler<FocusEventArgs> OnCustomFocused;

        /// <summary>
        /// Re-raises accessory taps with this view as the sender rather than the gesture
        /// recognizer.
        /// </summary>
        public void OnAccTapped(object sender, EventArgs e)
        {
            OnAccessoryTapped?.Invoke(this, e);
        }

        public event EventHandler<EventArgs> OnAccessoryTapped;

        /// <summary>
        /// Subscribes to the inner entry's events; each extra call adds another subscription, so
        /// handlers would run once per call.
        /// </summary>
        public void RegisterEvents()
        {
            myEntryField.TextChanged += OnTextChanged;
            myEntryField.Completed += OnCompleted;
            myEntryField.AccessoryClickedEvent += OnAccessoryClickedEvent;
            myEntryField.Focused += OnFocused;
            myEntryField.Unfocused += OnFocused;
            if (tapGestureRecognizer != null) tapGestureRecognizer.Tapped += OnAccTapped;
        }

        /// <summary>
        /// Mirrors RegisterEvents; removing a handler that was never added has no effect.
        /// </summary>
        public void UnRegisterEvents()
        {
            if (myEntryField != null) myEntryField.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            if (myEntryField != null) myEntryField.TextChanged -= OnTextChanged;
            if (myEntryField != null) myEntryField.Completed -= OnCompleted;
            if (myEntryField != null) myEntryField.Focused -= OnFocused;
            if (myEntryField != null) myEntryField.Unfocused -= OnFocused;
            if (tapGestureRecognizer != null) tapGestureRecognizer.Tapped -= OnAccTapped;
        }

        /// <summary>
        /// With ReturnKey.Next, the return key is reported through AccessoryClickedEvent as
        /// AccessoryButton.Next with this field's Tag; otherwise OnEntryCompleted is raised.
        /// </summary>
        public void OnCompleted(object sender, EventArgs e)
        {
            if (returnKey == ReturnKey.Next)
            {
                OnAccessoryClickedEvent(this, new AccessoryEventArgs() { AccessoryCommand = AccessoryButton.Next, EntryTag = Tag });
            }
            else
            {
                OnEntryCompleted?.Invoke(this, e);
            }
        }

        public event EventHandler<EventArgs> OnEntryCompleted;
        /// <summary>
        /// Set by the Value setter so that programmatic assignments do not raise this view's
        /// TextChanged.
        /// </summary>
        bool IgnoreTextChangeEvent = false;
        /// <summary>
        /// Branch order matters because only the first match runs. A Telephone keyboard wins over
        /// any Validator, Numeric is checked after the named validators, inputLimit applies only to
        /// text matching none of them, and VACTherapyUnitNumber formatting runs only when the text
        /// is within inputLimit.
        /// </summary>
        public void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var txt = sender as Entry;
            if (txt != null)
            {
                string val = txt.Text;

                // Any non-empty text marks the field as being entered, which also shows the
                // caption through the inEntering setter.
                inEntering = !string.IsNullOrEmpty(val);
                if (Keyboard == Keyboard.Telephone)
                {
                    val = FormatPhoneNumber(val, InLocalization.Country, withExtension);
                    txt.Text = val;
                }
                else if (Validator == ValidatorType.PostalCode)
                {
                    val = FormatPostalCode(val, InLocalization.Country);
                    txt.Text = val;
                }
                else if (Validator == ValidatorType.OrderNumber)
                {
                    val = FormatOrderNumber(val);
                    txt.Text = val;
                }
                else if (Validator == ValidatorType.VerificationCode)
                {
                    val = FormatVerificationCode(val);
                    txt.Text = val;
                }
                else if (Validator == ValidatorType.Date)
                {
                    val = FormatDate(val, InLocalization.Country);
                    txt.Text = val;
                    // Validates as soon as the cleaned date reaches the country's full entry
                    // length, so a bad date is flagged without waiting for another event.
                    if (CleanDate(txt.Text).Length == GetDateEntryLimit(InLocalization.Country))
                        Validate();
                }
                else if (Validator == ValidatorType.WoundAge)
                {
                    try
                    {
                        // Accepts zero to two digits only; otherwise the last character is dropped
                        // ("123" becomes "12", "1a" becomes "1"). A null text makes Regex.IsMatch
                        // throw, which is caught and leaves the text unchanged.
                        if (!Regex.IsMatch(val, "^([0-9]{0,2})$"))
                        {
                            if (val.Length > 0)
                            {
                                val = val.Remove(val.Length - 1);
                            }
                        }
                        txt.Text = val;
                    }
                    catch (Exception ex)
                    {
                    }
                }
                else if (Keyboard == Keyboard.Numeric)
                { 
                    // Text that does not parse as a double, such as an empty string, throws and is
                    // left exactly as typed.
                    try
                    {
                        double dval = Convert.ToDouble(val);
                        if (dval < MinNumericValue)
                        {
                        }
                        if (dval > MaxNumericValue)
                        {
                            val = val.Remove(val.Length - 1);
                            dval = Convert.ToDouble(val);
                        }
                        // Formatting with two extra digit placeholders reveals digits that
                        // NumericFormat would hide; with "#.#", 1.27 gives "1.27" against "1.3",
                        // so the last character is dropped to respect the format's precision.
                        string val2 = dval.ToString(NumericFormat + "##");
                        string val1 = dval.ToString(NumericFormat);
                        if (val2.Length > val1.Length)
                        {
                            val = val.Remove(val.Length - 1);
                        }
                        // Caps the total length to the format's length and re-renders the
                        // shortened number through NumericFormat.
                        if (val.Length > NumericFormat.Length)
                        {
                            val = val.Remove(val.Length - 1);
                            val = Convert.ToDouble(val).ToString(NumericFormat);
                        }
                        txt.Text = val;
                    }
                    catch  
                    {
                    }
                }
                else if (val.Length > inputLimit)
                {
                    val = val.Remove(val.Length - 1);
                    txt.Text = val;
                }
                else if (Validator == ValidatorType.VACTherapyUnitNumber)
                {
                    val = FormatVACTherapyUnitNumber(val);
                    // The formatted unit number is shown in upper case.
                    txt.Text = val.ToUpper();
                }
            }
            // Validity is recomputed from the entry text even when the sender was not an Entry,
            // and inEntered mirrors it to drive accessory visibility.
            isValid = ValidateEntry();
            inEntered = isValid;
            // While in error, Validate runs again, so the error state clears as soon as the text
            // becomes valid.
            if (inError) Validate();
            var handler = TextChanged;
            if (handler != null)
            {
                // Suppressed during non-blank Value assignments, so subscribers hear only text
                // changes made in the UI and blank assignments.
                if (!IgnoreTextChangeEvent) handler(this, e);
            }
        }

        public event EventHandler<EventArgs> TextChanged;

        public void OnAccessoryClickedEvent(object sender, AccessoryEventArgs e)
        {
            AccessoryClickedEvent?.Invoke(this, e);
        }

        public event EventHandler<AccessoryEventArgs> AccessoryClickedEvent;

        /// <summary>
        /// OnCompleted reads this to decide between the Next command and OnEntryCompleted.
        /// </summary>
        public ReturnKey returnKey
        {
            get 
            {
                return myEntryField.returnKey;
            }
            set 
            {
                myEntryField.returnKey = value;
            }
        }

        /// <summary>
        /// These write-only flags are forwarded to the inner entry without being stored here.
        /// </summary>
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
        /// Read by phone formatting in OnTextChanged and by phone validation, which then uses the
        /// extension-aware check.
        /// </summary>
        public bool withExtension
        {
            get
            {
                return myEntryField.withExtension;
            }
            set
            {
                myEntryField.withExtension = value;
            }
        }

        /// <summary>
        /// Setting it to false clears the translated placeholder assigned in Init.
        /// </summary>
        public bool withPlaceHolder
        {
            get
            {
                return _withPlaceHolder;
            }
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
        }

        public iOnTextAlignment TextAlignment
        {
            set { myEntryField.TextAlignment = value; }
        }

        /// <summary>
        /// One colour is applied to the keyboard accessory, the caption and the accessory label.
        /// </summary>
        public Color KeyboardAccesoryThemeColor
        {
            set
            {
                myEntryField.KeyboardAccesoryThemeColor = value;
                Caption.ThemeColor = value;
                AccessoryText.myLabel.TextColor = value;
            }
        }

        /// <summary>
        /// Stored on the inner entry; OnCompleted sends it as EntryTag.
        /// </summary>
        public int Tag
        {
            get => myEntryField.Tag;
            set => myEntryField.Tag = value;
        }
        
        /// <summary>
        /// Focus is requested on the main thread, so this may be called from any thread.
        /// </summary>
        public void SetFocus()
        {
            Device.BeginInvokeOnMainThread(()=> {
                myEntryField.Focus();
            });
        }

        /// <summary>
        /// The changing callback routes binding-driven values through the CLR setter, so the style
        /// swap also happens when inError is set by a binding.
        /// </summary>
        public static BindableProperty inErrorProperty = BindableProperty.Create<TextEntryField, bool>(p => p.inError, false, BindingMode.TwoWay, null, null, /*propertyChanging:*/ (bindable, oldvalue, newvalue) =>
        {
            var TextEntryField = (TextEntryField)bindable;
            TextEntryField.inError = newvalue;
        });

        /// <summary>
        /// Each set restyles the inner entry, error style for true and normal style for false, even
        /// when the value does not change.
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
                    myEntryField.Style = IonStyles.GetEntryFieldTypeStyles(entryTypeErrorStyle);
                }
                else
                {
                    myEntryField.Style = IonStyles.GetEntryFieldTypeStyles(entryTypeStyle);
                }
            }
        }

        /// <summary>
        /// The accessory image and label bind their visibility to this property.
        /// </summary>
        public static BindableProperty inEnteredProperty = BindableProperty.Create<TextEntryField, bool>(p => p.inEntered, false, BindingMode.TwoWay, null, null, /*propertyChanging:*/ (bindable, oldvalue, newvalue) =>
        {
            var TextEntryField = (TextEntryField)bindable;
            TextEntryField.inEntered = newvalue;
        });

        public bool inEntered
        {
            get
            {
                return (bool)GetValue(inEnteredProperty);
            }
            set
            {
                SetValue(inEnteredProperty, value);
            }
        }

        public static BindableProperty inEnteringProperty = BindableProperty.Create<TextEntryField, bool>(p => p.inEntering, false, BindingMode.TwoWay, null, null, /*propertyChanging:*/ (bindable, oldvalue, newvalue) =>
        {
            var TextEntryField = (TextEntryField)bindable;
            TextEntryField.inEntering = newvalue;
        });

        /// <summary>
        /// Two-way bound to the caption's inEntered; the setter also sets the caption's inShow
        /// directly.
        /// </summary>
        public bool inEntering
        {
            get
            {
                return (bool)GetValue(inEnteringProperty);
            }
            set
            {
                SetValue(inEnteringProperty, value);
                Caption.inShow = value;

            }
        }

        /// <summary>
        /// Applies only the visibility, presence and telephone checks of the parameterless
        /// overload.
        /// </summary>
        bool ValidateEntry(bool hasExtensionForMobile)
        {
            if (!IsVisible)
                return true;
            if (myEntryField == null)
            {
                return false;
            }
            if (Value == null)
            {
                return false;
            }
            if (Value == string.Empty)
            {
                return false;
            }
            if (Keyboard == Keyboard.Telephone)
            {
                if (withExtension)
                {
                    return IsValidPhoneNumberExtension(myEntryField.Text, InLocalization.Country);
                }
                return IsValidPhoneNumber(myEntryField.Text, InLocalization.Country);
            }
            return true;
        }

        /// <summary>
        /// A hidden field counts as valid and a null or empty value as invalid. After that the
        /// first matching rule decides: Email keyboard, then Telephone keyboard, then each
        /// Validator, then the numeric range. Any other non-empty text is valid.
        /// </summary>
        bool ValidateEntry()
        {
            if (!IsVisible)
                return true;
            if (myEntryField == null)
            {
                return false;
            }
            if (Value == null)
            {
                return false;
            }
            if (Value == string.Empty)
            {
                return false;
            }
            if (Keyboard == Keyboard.Email)
            {
                return IsValidEmail(Value);
            }
            if (Keyboard == Keyboard.Telephone)
            {
                if (withExtension)
                {
                    return IsValidPhoneNumberExtension(myEntryField.Text, InLocalization.Country);
                }
                return IsValidPhoneNumber(myEntryField.Text, InLocalization.Country);
            }
            if (Validator == ValidatorType.Date)
            {
                return IsValidDate(myEntryField.Text, InLocalization.Country, MinimumDate, MaximumDate);
            }
            if (Validator == ValidatorType.NPI)
            {
                return   IsValidNPI(myEntryField.Text, InLocalization.Country);
            }
            if (Validator == ValidatorType.Password)
            {
                return IsValidPassword(myEntryField.Text, InLocalization.Country);
            }
            if (Validator == ValidatorType.PostalCode)
            {
                return IsValidPostalCode(myEntryField.Text, InLocalization.Country);
            }
            if (Validator == ValidatorType.VACTherapyUnitNumber)
            {
                return IsValidVacTherapyNumber(myEntryField.Text);
            }
            // Range check for numeric text: with bounds 0.1 and 100, "0" fails, "50" passes, and
            // "abc" fails through the catch.
            if (Keyboard == Keyboard.Numeric)
            {
                try
                {
                    double dval = Convert.ToDouble(Value);
                    if (dval < MinNumericValue)
                    {
                        return false;
                    }
                    if (dval > MaxNumericValue)
                    {
                        return false;
                    }
                }
                catch
                {
                    return false;
                }
                
            }

            return true;
        }

        /// <summary>
        /// Set by OnTextChanged from ValidateEntry; Validate and ValidateLimit do not update it.
        /// </summary>
        public static BindableProperty isValidProperty = BindableProperty.Create<TextEntryField, bool>(p => p.isValid, false, BindingMode.TwoWay, null, null, /*propertyChanging:*/ (bindable, oldvalue, newvalue) =>
        {
            var TextEntryField = (TextEntryField)bindable;
            TextEntryField.isValid = newvalue;
        });

        public bool isValid
        {
            get
            {
                return (bool)GetValue(isValidProperty);
            }
            set
            {
                SetValue(isValidProperty, value);
            }
        }

        /// <summary>
        /// Clears the error state and error style but leaves inEntered untouched; it always returns
        /// true.
        /// </summary>
        public bool UnValidate()
        {
            inError = false;
            return true;
        }

        /// <summary>
        /// Flipping both inError flags first means each call changes inError at least once, so its
        /// listeners hear about every validation even when the end state is the same as before.
        /// </summary>
        public bool Validate(bool Optional = false)
        {
            inError = !inError;
            myEntryField.inError = !myEntryField.inError;
            bool myInEntered = true;
            // When Optional is true, a null or empty value counts as valid, and only non-empty
            // text goes through ValidateEntry.
            if (Optional)
            {
                if (Value == null)
                    myInEntered = true;
                else if (Value == string.Empty)
                    myInEntered = true;
                else if (Value.Length == 0)
                    myInEntered = true;
                else if (Value.Length > 0)
                    myInEntered = ValidateEntry();
            }
            else
            {
                myInEntered = ValidateEntry();
            }
            // The result is written to both this view and the inner entry so their inEntered and
            // inError states agree.
            inEntered = myInEntered;
            inError = !myInEntered;
            myEntryField.inEntered = myInEntered;
            myEntryField.inError = !myInEntered;
            return myInEntered;
        }

        public string Value
        {
            get
            {
                return myEntryField.Text;
            }
            set
            {
                // Non-blank assignments suppress the outward event while Text is set and
                // OnTextChanged is called directly below; blank or null assignments still raise
                // it.
                IgnoreTextChangeEvent = value != null && value.Trim().Length > 0;
                myEntryField.Text = value;
                // Because of automatic formatting in OnTextChangedMethod
                if (value != null)
                {
                    if (value.Trim().Length > 0)
                    {
                        // Runs formatting and validation immediately with the inner entry as the
                        // sender; the null event args are never forwarded, because the outward
                        // event is still suppressed.
                        OnTextChanged(myEntryField, null);
                        IgnoreTextChangeEvent = false;
                    }
                }
            }
        }

        /// <summary>
        /// Delegates to the inner entry; OnTextChanged and ValidateEntry branch on it, with
        /// Telephone, Email and Numeric each handled differently.
        /// </summary>
        public Keyboard Keyboard
        {
            get
            {
                return myEntryField.Keyboard;
            }
            set
            {
                myEntryField.Keyboard = value;
            }
        }
        /// <summary>
        /// Holds the validator chosen by the caller; it stays at the enum's default until set.
        /// </summary>
        ValidatorType _validator;
        public ValidatorType Validator
        {
            get
            {
                return _validator;
            }
            set
            {
                _validator = value;
            }
        }

        public bool IsPassword
        {
            get
            {
                return myEntryField.IsPassword;
            }
            set
            {
                myEntryField.IsPassword = value;
            }
        }

        /// <summary>
        /// A hidden field returns true and a null text returns false, and neither changes any
        /// state. Otherwise it uses the same flip-then-set pattern as Validate, and the field is
        /// valid when its length is at least minLimit (minLimit 6 and "abc" gives false with
        /// inError true).
        /// </summary>
        public bool ValidateLimit(int minLimit)
        {
            if (!IsVisible)
                return true;
            if (myEntryField == null)
            {
                return false;
            }
            if (Value == null)
            {
                return false;
            }
            inError = !inError;
            myEntryField.inError = !myEntryField.inError;
            bool myInEntered = true;

            if (myEntryField.Text.Length < minLimit)
            {
                myInEntered = false;
            }
            inEntered = myInEntered;
            inError = !myInEntered;
            myEntryField.inEntered = myInEntered;
            myEntryField.inError = !myInEntered;
            return myInEntered;
        }

    }
}
