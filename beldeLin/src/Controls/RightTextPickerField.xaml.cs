/*
 * Builds a labelled picker row: a translated title on the left, a CustomTextPickerField on the
 * right, and a separator line above that can be hidden. Options live in two parallel lists,
 * PickerOptions holding value and description pairs and the inner picker's Items holding only
 * descriptions, so a selected index maps back to an option's Value. The Value property,
 * ValueProperty and OnSelectedIndexChanged keep the selection, the bound value and the inEntered
 * flag in step, and they raise this control's selection events. Callers load options with
 * SetPickerOptions, attach the inner picker's events with RegisterEvents and detach them with
 * UnRegisterEvents, and call Validate to set inError.
 */
using System;

using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;
using beldeLin.Styles;

namespace beldeLin.Controls
{
    public class RightTextPickerField : ContentView, IPicker
    {
        /// <summary>
        /// The inner picker that every forwarding property and event handler works on; most members
        /// check it for null before use.
        /// </summary>
        public CustomTextPickerField myPickerField;
        Label titleLabel;

        public beldeLin.Languages.Localization InLocalization = new beldeLin.Languages.Localization();
        public int inputLimit = 255;

        public event EventHandler<AccessoryEventArgs> AccessoryClickedEvent;

        /// <summary>
        /// Must stay in the same order as myPickerField.Items, because SelectedIndex is used
        /// directly as an index into this list.
        /// </summary>
        public List<PickerOption> PickerOptions = new List<PickerOption>();
        public beldeLin.Styles.PickerFieldTypeStyle PickerTypeStyle;
        public beldeLin.Styles.PickerFieldTypeStyle PickerTypeErrorStyle;

        Separator TopSeparator = new Separator();
        string TitleText = string.Empty;
        private bool _withPlaceHolder;

        public RightTextPickerField(string fieldId, beldeLin.Styles.PickerFieldTypeStyle typeStyle,
            beldeLin.Styles.PickerFieldTypeStyle typeErrorStyle,
            beldeLin.Styles.PickerFieldTypeViewStyle typeViewStyle,
            bool withCaption = true)
        {
            // The picker is created here before RightTextPickerFieldInit runs, because the init
            // method only builds the layout when myPickerField is not null.
            myPickerField = new CustomTextPickerField
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                StyleId = fieldId,
                AutomationId = fieldId,
                Style = beldeLin.Styles.IonStyles.GetPickerFieldTypeStyle(beldeLin.Styles.PickerFieldTypeStyle.PickerFieldStyle),
                PickerTypeStyle = typeStyle,
                placeHolderText = "Blank"
            };

            // Platforms other than Android and iOS keep the picker's default Title and width.
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    myPickerField.WidthRequest = 50;
                    myPickerField.Title = "PLEASE SELECT:";
                    break;
                case Device.iOS:
                    myPickerField.Title = "Blank";
                    break;
            }
            RightTextPickerFieldInit(fieldId, typeStyle, typeErrorStyle, typeViewStyle, withCaption);
        }

        /// <summary>
        /// Reads fieldId as a translation key for the caption, and stores the normal and error
        /// styles for later use.
        /// </summary>
        public void RightTextPickerFieldInit(string fieldId, beldeLin.Styles.PickerFieldTypeStyle typeStyle,
            beldeLin.Styles.PickerFieldTypeStyle typeErrorStyle,
            beldeLin.Styles.PickerFieldTypeViewStyle typeViewStyle, bool withCaption = true)
        {
            TitleText = beldeLin.Languages.Internationalization.Translate(fieldId);
            PickerTypeStyle = typeStyle;
            PickerTypeErrorStyle = typeErrorStyle;

            titleLabel = new Label()
            {
                Text = beldeLin.Languages.Internationalization.Translate(fieldId),
                Style = beldeLin.Styles.IonStyles.RightTextPickerLabelTypeStyles.RightTextPickerLabelStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            if (myPickerField != null)
            {
                // Column 0 is a star column holding the caption, which takes the remaining width.
                // Column 1 is sized to the picker, so the picker sits at the right edge.
                var StartendGrid = new Grid
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0, 9, 0, 9),
                    ColumnSpacing = 10,
                    BackgroundColor = beldeLin.Styles.IonColors.MainEntryBackgroundColor
                };
                StartendGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                StartendGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });

                StartendGrid.Children.Add(new StackLayout
                {
                    Padding = 0,
                    Margin = 0,
                    Spacing = 0,
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { titleLabel }
                });
                StartendGrid.Children.Add(myPickerField, 1, 0);
                // A tap anywhere on the row, including the caption, focuses the picker and so
                // opens it.
                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
                StartendGrid.GestureRecognizers.Add(tapGestureRecognizer);

                // The separator sits above the row so that HiddenTopSeparator can hide it without
                // changing the layout of the grid.
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Padding = 0,
                    Margin = 0,
                    Spacing = 0,
                    Children = { 
                        TopSeparator,
                        StartendGrid
                     }
                };
                Padding = 0;
                Margin = 0;
            }
            Style = beldeLin.Styles.IonStyles.PickerFieldViewStyle;

        }
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            myPickerField.Focus();
        }

        /// <summary>
        /// When the control becomes hidden, it resets its selection to index 0 and clears both
        /// values, so a hidden field does not keep a stale answer. Any exception raised during the
        /// reset is caught and dropped.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == "IsVisible")
            {
                if (!this.IsVisible)
                {
                    try
                    {
                        myPickerField.SelectedIndex = 0;
                        myPickerField.Value = string.Empty;
                        Value = string.Empty;
                    }
                    catch (Exception ex)
                    {
                        var Message = ex.Message + "\n" + ex.StackTrace;
                    }
                }
            }
        }
        /// <summary>
        /// Write-only. Passing true hides the top separator line.
        /// </summary>
        public bool HiddenTopSeparator
        {
            set
            {
                TopSeparator.IsVisible = !value;
            }
        }
        /// <summary>
        /// Receives both Focused and Unfocused from the inner picker and does nothing with them.
        /// </summary>
        public void OnFocused(object sender, FocusEventArgs e)
        {
        }

        /// <summary>
        /// Each call adds the handlers again, so calling it twice without UnRegisterEvents makes
        /// every event reach its handler twice. Selection changes from the inner picker only reach
        /// OnSelectedIndexChanged once this has been called.
        /// </summary>
        public void RegisterEvents()
        {
            if (myPickerField != null)
            {
                myPickerField.SelectedIndexChanged += OnSelectedIndexChanged;
                myPickerField.AccessoryClickedEvent += OnAccessoryClickedEvent;

                myPickerField.Focused += OnFocused;
                myPickerField.Unfocused += OnFocused;

            }
        }

        /// <summary>
        /// Clears only the inner picker's error state. The value returned is this control's own
        /// inError, which this method leaves unchanged.
        /// </summary>
        public bool UnValidate(bool Optional = true)
        {
            myPickerField.inError = false;
            return inError;
        }

        public void UnRegisterEvents()
        {
            if (myPickerField != null)
            {
                myPickerField.SelectedIndexChanged -= OnSelectedIndexChanged;
                myPickerField.AccessoryClickedEvent -= OnAccessoryClickedEvent;

                myPickerField.Focused -= OnFocused;
                myPickerField.Unfocused -= OnFocused;

            }
        }

        public DateTime UnselectedDateValue { get; set; }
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
        /// Hides the Tag inherited from the base type and keeps the value on the inner picker
        /// instead. The getter returns 0 when there is no picker.
        /// </summary>
        new public int Tag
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

        public bool inTriggerInit
        {
            get
            {
                return myPickerField.inTriggerInit;
            }
            set
            {
                if (myPickerField != null)
                    myPickerField.inTriggerInit = value;
            }
        }

        /// <summary>
        /// Setting this to false also empties the picker's placeholder text. Setting it back to
        /// true does not restore that text.
        /// </summary>
        public bool withPlaceHolder
        {
            get
            {
                return this._withPlaceHolder;
            }
            set
            {
                this._withPlaceHolder = value;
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
                catch
                {
                }
            }
        }
        /// <summary>
        /// The focus call is queued on the UI thread, so it also works when SetFocus is called from
        /// a background thread.
        /// </summary>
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
        /// Clears both parallel lists together, so no index can point at an option that has been
        /// removed.
        /// </summary>
        public void ClearPickerOptions()
        {
            PickerOptions.Clear();
            myPickerField.Items.Clear();
        }

        /// <summary>
        /// Stores the caller's list itself rather than a copy, so changes made below, and later
        /// changes by the caller, affect the same option objects.
        /// </summary>
        public void SetPickerOptions(List<PickerOption> _options)
        {
            PickerOptions = _options;

            if (myPickerField != null)
            {
                myPickerField.Items.Clear();
                // On Android, a blank description becomes a single space, and that space is
                // recorded as the picker's NotSelected text. Example: options with the
                // descriptions "", "Yes" and "No" give Items " ", "Yes" and "No".
                if (Device.OS == TargetPlatform.Android)
                {
                    foreach (var option in PickerOptions)
                    {
                        if (string.IsNullOrWhiteSpace(option.Description))
                        {
                            option.Description = " ";
                            myPickerField.NotSelected = option.Description;
                        }
                    }
                }
            }

            // Descriptions are added in list order, so Items[i] always shows PickerOptions[i].
            foreach (var option in PickerOptions)
            {
                if (myPickerField != null)
                    myPickerField.Items.Add(option.Description);
            }
        }

        public string Value
        {
            // Index -1 (no selection) gives an empty string. The getter also writes the result
            // into ValueProperty, so reading Value updates the bound value.
            get
            {
                string InVal;
                if (myPickerField.SelectedIndex == -1)
                {
                    InVal = string.Empty;
                }
                else
                {
                    InVal = PickerOptions[myPickerField.SelectedIndex].Value;
                }
                SetValue(ValueProperty, InVal);
                return (string)GetValue(ValueProperty);
            }

            set
            {
                try
                {
                    // FindIndex returns -1 when no option has this value, and indexing with -1
                    // throws. The catch skips the display text in that case.
                    myPickerField.SelectedDisplayValue = PickerOptions[PickerOptions.FindIndex(x => x.Value == value)].Description;
                }
                catch
                {
                }
                // When nothing matches, this sets SelectedIndex to -1, which clears the selection.
                myPickerField.SelectedIndex = PickerOptions.FindIndex(x => x.Value == value);
                // Called directly so that inEntered and the selection events update even when the
                // index does not change. In that case the event args are null.
                OnSelectedIndexChanged(myPickerField, null);
                SetValue(ValueProperty, value);
                myPickerField.Value = value;
            }
        }

        /// <summary>
        /// Maps the selected index: 0 becomes -1, 2 becomes 0, and any other index is returned
        /// unchanged. For example, 1 stays 1 and 3 stays 3.
        /// </summary>
        public int getIndexValue()
        {
            var returnValue = myPickerField.SelectedIndex;
            if (myPickerField.SelectedIndex == 0)
            {
                returnValue = -1;
            }
            if (myPickerField.SelectedIndex == 2)
            {
                returnValue = 0;
            }
            return returnValue;
        }
        public Color KeyboardAccesoryThemeColor
        {
            set
            {
                myPickerField.KeyboardAccesoryThemeColor = value;
            }
        }
        public string Description
        {
            get
            {
                if (myPickerField.SelectedIndex == -1)
                    return string.Empty;
                else
                    return PickerOptions[myPickerField.SelectedIndex].Description;
            }
            // Selects the first option whose description matches exactly. If none matches, the
            // result is -1 and the selection is cleared.
            set
            {
                myPickerField.SelectedIndex = PickerOptions.FindIndex(x => x.Description == value);
            }
        }

        /// <summary>
        /// A hidden field always passes. A visible field passes only when the selected option's
        /// Value is not null, empty or whitespace. Each check reads Value again, and each read also
        /// writes ValueProperty.
        /// </summary>
        bool ValidateEntry()
        {
           

            if (!this.IsVisible)
                return true;
            else if (myPickerField == null)
            {
                return false;
            }
            else if (Value == null)
            {
                return false;
            }
            else if (string.IsNullOrEmpty(Value))
            {
                return false;
            }
            else if (Value.Trim() == string.Empty)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The flags are toggled first and then overwritten by the result of ValidateEntry. The
        /// method returns true when the entry is valid and sets inError to the opposite. Example: a
        /// hidden field returns true, and both inError flags become false.
        /// </summary>
        new public bool Validate(bool Optional = false)
        {
            inError = !inError;

            myPickerField.inError = !myPickerField.inError;

            bool InvalidEntry = true;

            if (myPickerField != null)
            {
                InvalidEntry = ValidateEntry();
                inError = !InvalidEntry;
                myPickerField.inError = !InvalidEntry;
            }
            else
            {
                InvalidEntry = false;
            }

            return InvalidEntry;
        }

        /// <summary>
        /// Passes the inner picker's accessory click on to this control's subscribers, with this
        /// control as the sender.
        /// </summary>
        public void OnAccessoryClickedEvent(object sender, AccessoryEventArgs e)
        {
            EventHandler<AccessoryEventArgs> handler = AccessoryClickedEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler<EventArgs> PickerSelectedIndexChanged;
        public event EventHandler<EventArgs> PickerDateSelected;

        /// <summary>
        /// On Android, a blank option's description is a single space, which trims to empty, so
        /// choosing it sets inEntered to false. Subscribers to both events receive this control as
        /// the sender and may receive null event args.
        /// </summary>
        protected virtual void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            myPickerField.selectedValue = Value;
            // Restores the Android prompt title each time the selection changes.
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    myPickerField.Title = "PLEASE SELECT:";
                    break;
            }

            if (Description.Trim().Length > 0)
                inEntered = true;
            else
                inEntered = false;

            EventHandler<EventArgs> handler = PickerSelectedIndexChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            EventHandler<EventArgs> handlerD = PickerDateSelected;
            if (handlerD != null)
            {
                handlerD(this, e);
            }
        }
        public bool inError
        {
            get { return (bool)GetValue(inErrorProperty); }
            set { SetValue(inErrorProperty, value); }
        }
        public bool inEntered
        {
            get { return (bool)GetValue(inEnteredProperty); }
            set { SetValue(inEnteredProperty, value); }
        }

        /// <summary>
        /// Both the default mode and the bindings are two-way. The callback sends each new bound
        /// value through the Value setter, so the picker's selection follows the binding.
        /// </summary>
        public static readonly BindableProperty ValueProperty =
                          BindableProperty.Create<RightTextPickerField, string>
                              (p => p.Value, string.Empty, defaultBindingMode: BindingMode.TwoWay,
                              propertyChanging: (bindable, oldvalue, newvalue) =>
                              {
                                  RightTextPickerField ctrl = (RightTextPickerField)bindable;
                                  ctrl.Value = newvalue;
                              });

        /// <summary>
        /// Backs inError, with false as the default. The callback sets the new value through the
        /// property as well.
        /// </summary>
        public static readonly BindableProperty inErrorProperty =
                          BindableProperty.Create<RightTextPickerField, bool>
                              (p => p.inError, false, defaultBindingMode: BindingMode.TwoWay,
                              propertyChanging: (bindable, oldvalue, newvalue) =>
                              {
                                  RightTextPickerField ctrl = (RightTextPickerField)bindable;
                                  ctrl.inError = newvalue;
                              });

        /// <summary>
        /// Backs inEntered, which OnSelectedIndexChanged sets according to whether the selected
        /// description is blank.
        /// </summary>
        public static readonly BindableProperty inEnteredProperty =
                          BindableProperty.Create<RightTextPickerField, bool>
                              (p => p.inEntered, false, defaultBindingMode: BindingMode.TwoWay,
                              propertyChanging: (bindable, oldvalue, newvalue) =>
                              {
                                  RightTextPickerField ctrl = (RightTextPickerField)bindable;
                                  ctrl.inEntered = newvalue;
                              });

    }
}
