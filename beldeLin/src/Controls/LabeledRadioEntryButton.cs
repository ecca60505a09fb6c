/*
 * Builds a tappable radio-style row whose selected state lives in the bindable Value property.
 * Tapping the row sets or toggles Value, and Value's setter swaps the button image and the label
 * style. In entry or picker mode, Value's setter also shows or hides a text entry or a yes/no
 * picker in the row under the label. The fieldId string is split on "[]" into a label key, a
 * placeholder key and an image source. Init runs from either constructor and must finish before
 * Value is set, because the setter touches the views Init creates. Taps and child events do
 * nothing until RegisterEvents subscribes them, and UnRegisterEvents removes the same handlers.
 */
using System;
using beldeLin.Controls.Helpers;
using beldeLin.Languages;
using beldeLin.Styles;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace beldeLin.Controls
{
    public class LabeledRadioEntryButton : ContentView
    {
        public Image myButton;
        public Label myLabel;
        public TextEntryField myTextEntryField;
        public Image myImage;
        /// <summary>
        /// When true, a tap always selects the row and never deselects it; when false, each tap
        /// flips Value.
        /// </summary>
        public bool WithSingleSelection;
        public RightTextPickerField rightTextPickerField;

        Separator TopSeparator = new Separator();
        RadioButtonLabelTypeStyle LabelOnTypeStyle;
        RadioButtonLabelTypeStyle LabelOffTypeStyle;
        RadioButtonLabelTypeStyle LabelErrorTypeStyle;
        RadioButtonLabelTypeStyle SubLabelOnTypeStyle;
        RadioButtonLabelTypeStyle SubLabelOffTypeStyle;
        RadioButtonLabelTypeStyle SubLabelErrorTypeStyle;

        TapGestureRecognizer tapGestureRecognizer;
        /// <summary>
        /// Set by the second constructor to true whenever isEntry is false, even in picker mode;
        /// the first constructor leaves it false.
        /// </summary>
        public bool IsRadioGroupHaveNoChild = false;
        bool isEntry = false;
        bool isPicker = false;
        StackLayout textEntryLayout;
        /// <summary>
        /// Image sources applied by Value's setter; changing them takes effect only on the next
        /// Value assignment.
        /// </summary>
        public string SelectedColorTheme = "BlueCircleSelected.png";
        public string UnSelectedColorTheme = "BlueRingBlank.png";
        /// <summary>
        /// Read only inside Init, which runs during construction, so assigning it afterwards does
        /// not reach the already created entry and picker.
        /// </summary>
        public Color ThemeColor = IonColors.DefaultThemeBackgroundColor;
        /// <summary>
        /// Write-only; Value's setter makes the separator visible again in entry and picker modes,
        /// so hiding it here lasts only until the next Value change in those modes.
        /// </summary>
        public bool HiddenTopSeparator { set { this.TopSeparator.IsVisible = !value; } }
        public event EventHandler<EventArgs> OnEntryTextChanging;
        public event EventHandler<EventArgs> OnItemSelecting;


        /// <summary>
        /// Takes all six label styles but leaves isEntry and isPicker false, so the row gets only a
        /// plain separator below it.
        /// </summary>
        public LabeledRadioEntryButton(string fieldId, RadioButtonLabelTypeStyle labelOnTypeStyle, RadioButtonLabelTypeStyle labelOffTypeStyle, RadioButtonLabelTypeStyle labelErrorTypeStyle, RadioButtonLabelTypeStyle sublabelOnTypeStyle, RadioButtonLabelTypeStyle sublabelOffTypeStyle, RadioButtonLabelTypeStyle sublabelErrorTypeStyle)
		{
            LabelOnTypeStyle = labelOnTypeStyle;
            LabelOffTypeStyle = labelOffTypeStyle;
            LabelErrorTypeStyle = labelErrorTypeStyle;
            SubLabelOnTypeStyle = sublabelOnTypeStyle;
            SubLabelOffTypeStyle = sublabelOffTypeStyle;
            SubLabelErrorTypeStyle = sublabelErrorTypeStyle;
            Init(fieldId);
		}

        /// <summary>
        /// When both flags are true, entry mode wins, because Init and Value test isEntry before
        /// isPicker.
        /// </summary>
        public LabeledRadioEntryButton(string fieldId, RadioButtonLabelTypeStyle labelOnTypeStyle, RadioButtonLabelTypeStyle labelOffTypeStyle, RadioButtonLabelTypeStyle labelErrorTypeStyle, bool isEntry = false, bool isPicker = false)
        {
            if (!isEntry)
            {
                IsRadioGroupHaveNoChild = true;
            }
            else
            {
                IsRadioGroupHaveNoChild = false;
            }

            LabelOnTypeStyle = labelOnTypeStyle;
            LabelOffTypeStyle = labelOffTypeStyle;
            LabelErrorTypeStyle = labelErrorTypeStyle;
            SubLabelOnTypeStyle = RadioButtonLabelTypeStyle.RadioButtonOnSmallLabelStyle;
            SubLabelOffTypeStyle = RadioButtonLabelTypeStyle.RadioButtonOffSmallLabelStyle;
            SubLabelErrorTypeStyle = RadioButtonLabelTypeStyle.RadioButtonErrorSmallLabelStyle;
            this.isEntry = isEntry;
            this.isPicker = isPicker;
            Init(fieldId);
        }

        public void Init(string fieldId)
        {
            // For example, "Label[]Hint[]icon.png" gives three parts: a translated label, a
            // translated placeholder and a shown image. "Label" alone gives one part, an empty
            // placeholder and a hidden image.
            string[] fieldComp = fieldId.Split(new string[] { "[]" }, StringSplitOptions.None);

            // Child automation ids are built from the same first part, so ids stay unique only
            // when each label key is unique.
            AutomationId = fieldComp[0] + "-AutoID-MainPicker";

            // The label starts in the off style; the Value = false assignment at the end of Init
            // applies it again.
            myLabel = new Label { Text = Internationalization.Translate(fieldComp[0]), Style = IonStyles.GetRadioButtonLabelTypeStyle(LabelOffTypeStyle), HorizontalOptions = LayoutOptions.StartAndExpand };

            // Uses the translated second part as its text and creates the entry in every mode, but
            // places it in the layout only in entry mode.
            myTextEntryField = new TextEntryField(fieldComp.Length > 1 ? Internationalization.Translate(fieldComp[1]) : string.Empty, EntryFieldTypeStyle.FieldEntryStyle, EntryFieldTypeStyle.FieldEntryErrorStyle, EntryFieldTypeViewStyle.FieldEntryViewStyle, false, false, "", "", "")
            {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = false,
                withDone = true,
                // AutomationId for testing Entry with Radio Button.
                AutomationId = fieldComp[0] + "-AutoID-TextEntryField",
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 255,
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = ThemeColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0)

            };

            // Created in every mode but added to the layout only in picker mode, and hidden until
            // Value becomes true.
            rightTextPickerField = new RightTextPickerField(fieldComp.Length > 1 ? Internationalization.Translate(fieldComp[1]) : string.Empty,
                                                          PickerFieldTypeStyle.PickerFieldStyle,
                                                          PickerFieldTypeStyle.PickerFieldErrorStyle,
                                                          PickerFieldTypeViewStyle.PickerFieldViewStyle, true)
            {
                HiddenTopSeparator = true,
                withPrev = true,
                withNext = false,
                withDone = true,
                withPlaceHolder = true,
                AutomationId = fieldComp[0] + "-AutoID-TextPickerField",
                KeyboardAccesoryThemeColor = ThemeColor,
                IsVisible = false,
                Margin = new Thickness(0)
            };

            // The picker is always filled with the LEFT_RIGHT lookups (yes and no), even when this
            // button is not a picker.
            rightTextPickerField.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(LookupUtils.GetLookUps(eLookUpType.LEFT_RIGHT), true));

            // The third part is used as an image source as it stands, without translation.
            myImage = new Image { Source = fieldComp.Length > 2 ? fieldComp[2] : string.Empty, IsVisible = fieldComp.Length > 2 ? true : false, WidthRequest = 50, Aspect = Aspect.AspectFill };

            myButton = new Image { Source = "BlueRingBlank.png", HeightRequest = 30, WidthRequest = 30 };


            var grid = new Grid
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 0, 0),
                Margin = 0,
                ColumnSpacing = 10,
                BackgroundColor = IonColors.MainEntryBackgroundColor
            };

            var stackMainLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
               {
                       new StackLayout
                      {
                         Orientation = StackOrientation.Horizontal,
                         HorizontalOptions = LayoutOptions.FillAndExpand,
                         Spacing = 10,
                         Children =
                         {
                            myButton,
                            myLabel
                         }
                      }
               },
                Style = IonStyles.RadioButtonViewStyle,
                Padding = new Thickness(10, 6, 5, 6),
                Orientation = StackOrientation.Vertical,
            };

            // Row 0 stretches to hold the button and label. Row 1 sizes to its content and holds
            // the entry, the picker or a lone separator.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.Children.Add(stackMainLayout, 0, 0);

            if (isEntry)
            {
                // Value's setter toggles this container's visibility, not the entry's.
                textEntryLayout = new StackLayout
                {
                    IsVisible = false,
                    Orientation = StackOrientation.Vertical,
                    Margin = new Thickness(0, 0, 15, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { myTextEntryField }
                };

                // Pointing the container's BindingContext at itself lets the entry's IsVisible
                // follow the container's IsVisible through the binding below.
                textEntryLayout.BindingContext = this.textEntryLayout;
                this.myTextEntryField.SetBinding(IsVisibleProperty, "IsVisible");
                var txtEntryStackLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children =
               {
                 new StackLayout
                 {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(30, 0, 0, 0),
                    Children = { textEntryLayout}
                  },
                  new Separator()
                }
                };

                grid.Children.Add(txtEntryStackLayout, 0, 1);
            }
            else if (isPicker)
            {
                var pickerFieldEntryLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Margin = new Thickness(0, 0, 15, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { rightTextPickerField, new Separator() }
                };

                // Column 0 to 1 and row 1 to 2 cover the same single cell that the other branches
                // use.
                grid.Children.Add(pickerFieldEntryLayout, 0, 1, 1, 2);
            }
            else
            {
                grid.Children.Add(new Separator(), 0, 1);
            }

            Content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = 0,
                
                Margin = 0,
                
                Spacing = 0,
                Children =
				{
					grid
				}
            };

            // Runs the Value setter once, so the unselected image, the off label style and the
            // hidden child match the initial state.
            this.Value = false;

            // The recognizer is attached here, but taps are handled only after RegisterEvents
            // subscribes OnTapped.
            this.tapGestureRecognizer = new TapGestureRecognizer();
            grid.GestureRecognizers.Add(this.tapGestureRecognizer);
        }

        /// <summary>
        /// Each handler is added with +=, so calling this twice without UnRegisterEvents in between
        /// makes every event fire its handler twice.
        /// </summary>
        public void RegisterEvents()
        {
            if (tapGestureRecognizer != null) tapGestureRecognizer.Tapped += OnTapped;
            if (myTextEntryField != null)
            {
                myTextEntryField.RegisterEvents();
                myTextEntryField.TextChanged += OnTextChangedEvent;
                myTextEntryField.OnCustomTextChanged += OnTextChangedEvent;
            }

            if (rightTextPickerField != null)
            {
                rightTextPickerField.RegisterEvents();
                rightTextPickerField.PickerSelectedIndexChanged += PickerSelectedEvent;
            }
        }

        public void UnRegisterEvents()
        {
            if (tapGestureRecognizer != null) tapGestureRecognizer.Tapped -= OnTapped;
            if (myTextEntryField != null)
            {
                myTextEntryField.UnRegisterEvents();
                myTextEntryField.TextChanged -= OnTextChangedEvent;
                myTextEntryField.OnCustomTextChanged -= OnTextChangedEvent;
            }

            if (rightTextPickerField != null)
            {
                rightTextPickerField.UnRegisterEvents();
                rightTextPickerField.PickerSelectedIndexChanged -= PickerSelectedEvent;
            }

        }

        /// <summary>
        /// Passes on the child's own sender rather than this control, so listeners receive the
        /// entry that changed.
        /// </summary>
        private void OnTextChangedEvent(object sender, EventArgs e)
        {
            this.OnEntryTextChanging?.Invoke(sender, e);
        }

        private void PickerSelectedEvent(object sender, EventArgs e)
        {
            this.OnItemSelecting?.Invoke(sender, e);
        }

        /// <summary>
        /// With single selection, tapping an already selected row keeps Value true and still raises
        /// CustomRadioButtonToggled.
        /// </summary>
        public void OnTapped(object sender, EventArgs e)
        {
            if (WithSingleSelection)
                this.Value = true;
            else
                this.Value = !this.Value;

            // Deselecting clears the entry's error flag, so a hidden entry does not keep an error
            // state.
            if (!this.Value)
            {
                myTextEntryField.inError = false;
            }

            OnCustomRadioButtonToggled(e);
        }

        /// <summary>
        /// Valid only when the row is selected. For example, Value false returns false and sets
        /// inError, which switches the label to the error style; Value true clears inError and
        /// applies the on style.
        /// </summary>
        public bool Validate()
        {
            bool ret = Value;
            inError = !ret;
            return ret;
        }

        protected virtual void OnCustomRadioButtonToggled(EventArgs e)
        {
            if (CustomRadioButtonToggled != null)
            {
                CustomRadioButtonToggled(this, e);
            }
        }

        public event EventHandler<EventArgs> CustomRadioButtonToggled;

        /// <summary>
        /// Two-way by default. The propertyChanging callback calls the CLR setter, so a value that
        /// arrives through a binding also updates the image, the label style and the child
        /// visibility.
        /// </summary>
        public static BindableProperty ValueProperty =
                                        BindableProperty.Create<LabeledRadioEntryButton, bool>(p => p.Value, defaultValue: false,
                                        defaultBindingMode: BindingMode.TwoWay,
                                        propertyChanging: (BindableObject bindable, bool oldvalue, bool newvalue) =>
                                        { LabeledRadioEntryButton s = (LabeledRadioEntryButton)bindable; s.Value = newvalue; });
        public bool Value
        {
            get { return (bool)GetValue(ValueProperty); }
            set
            {
                SetValue(ValueProperty, value);
                // Assumes Init has already created myButton and myLabel; setting Value earlier
                // would dereference null.
                myButton.Source = value ? SelectedColorTheme : UnSelectedColorTheme;

                if (value)
                {
                    myLabel.Style = IonStyles.GetRadioButtonLabelTypeStyle(LabelOnTypeStyle);
                    // In entry mode, showing the container also shows the entry through the
                    // binding set up in Init.
                    if (isEntry)
                    {
                        textEntryLayout.IsVisible = true;
                        TopSeparator.IsVisible = true;
                    }
                    else if (isPicker)
                    {
                        rightTextPickerField.IsVisible = true;
                        TopSeparator.IsVisible = true;
                    }
                }
                else
                {
                    myLabel.Style = IonStyles.GetRadioButtonLabelTypeStyle(LabelOffTypeStyle);
                    if (isEntry)
                    {
                        textEntryLayout.IsVisible = false;
                        TopSeparator.IsVisible = true;
                    }
                    else if (isPicker)
                    {
                        rightTextPickerField.IsVisible = false;
                        TopSeparator.IsVisible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Works like ValueProperty: a bound change goes through the inError setter so that the
        /// label style follows it.
        /// </summary>
        public static BindableProperty inErrorProperty =
                                BindableProperty.Create<LabeledRadioEntryButton, bool>(p => p.inError, defaultValue: false,
                                defaultBindingMode: BindingMode.TwoWay,
                                propertyChanging: (BindableObject bindable, bool oldvalue, bool newvalue) =>
                                {
                                    LabeledRadioEntryButton s = (LabeledRadioEntryButton)bindable; s.inError = newvalue;
                                });
        public bool inError
        {
            get { return (bool)GetValue(inErrorProperty); }
            set
            {
                SetValue(inErrorProperty, value);

                // Clearing the error applies the on style whatever Value is; the off style comes
                // only from Value's setter.
                if (value)
                {
                    myLabel.Style = IonStyles.GetRadioButtonLabelTypeStyle(LabelErrorTypeStyle);
                }
                else
                {
                    myLabel.Style = IonStyles.GetRadioButtonLabelTypeStyle(LabelOnTypeStyle);
                }

            }
        }
    }
}
