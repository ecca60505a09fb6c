/*
 * Builds a tappable radio-style row: a ring or circle image, a caption label with an optional
 * translated sublabel and an optional picture, and below it a slider that can show only while the
 * row is selected. Each constructor stores label styles and, if given, slider settings, then calls
 * Init, which parses the fieldId and builds the layout. Init reads the slider settings, so they
 * must be set before it runs. The Value setter drives every visual change: button image, label
 * styles and slider visibility. Taps do nothing until RegisterEvents attaches the handler, and
 * Validate flags the row with error styles when it is not selected.
 */
using System;
using Xamarin.Forms;

using beldeLin.Styles;
using beldeLin.Languages;
namespace beldeLin.Controls
{
	public class LabeledRadioButton : ContentView
	{
		#region "Fields"

		public Image myButton;
		public Label myLabel;
		public Label mySubLabel;
		public Image myImage;
		/// <summary>
		/// When true a tap always selects the row; when false a tap flips the current selection.
		/// </summary>
		public bool WithSingleSelection;
		private RadioButtonLabelTypeStyle LabelOnTypeStyle;
		private RadioButtonLabelTypeStyle LabelOffTypeStyle;
		private RadioButtonLabelTypeStyle LabelErrorTypeStyle;
		private RadioButtonLabelTypeStyle SubLabelOnTypeStyle;
		private RadioButtonLabelTypeStyle SubLabelOffTypeStyle;
		private RadioButtonLabelTypeStyle SubLabelErrorTypeStyle;
		private TapGestureRecognizer tapGestureRecognizer;
		public SliderWithUnits QuantitySelected;
		/// <summary>
		/// First child of Content, above the row; it can only be hidden through HiddenTopSeparator.
		/// </summary>
		private Separator TopSeparator = new Separator();
        /// <summary>
        /// Image sources picked by the Value setter; a change here shows only after the next
        /// assignment to Value.
        /// </summary>
        public string SelectedColorTheme = "BlueCircleSelected.png";
        public string UnSelectedColorTheme = "BlueRingBlank.png";

        /// <summary>
        /// Copied into the slider once in Init, so changing these after construction does not
        /// affect the slider's range.
        /// </summary>
        public int SliderMin = 1;
        public int SliderMax = 1;

		/// <summary>
		/// Only when true does selecting the row show the slider and deselecting reset it to zero.
		/// </summary>
		public bool WithSlider = false;
        public string SliderCaption = string.Empty;
        public string SliderUnits = string.Empty;
        public string SliderHolder = string.Empty;
        public Color ThemeColor = IonColors.DefaultThemeBackgroundColor;
		
		#endregion


		#region "Constructor"

		/// <summary>
		/// Accepts a two strings separated by '[]'. Left part is label caption, right part is sublabel 
		/// that will stick to the bottom side of the label. The highlight and unhilight behaviour can be defined
		/// in RadioButtonLabelTypeStyle. Seperate typestyle can be provided for Label and SubLabel
		/// </summary>
		public LabeledRadioButton(string fieldId,
			RadioButtonLabelTypeStyle labelOnTypeStyle,
			RadioButtonLabelTypeStyle labelOffTypeStyle,
			RadioButtonLabelTypeStyle labelErrorTypeStyle,
			RadioButtonLabelTypeStyle sublabelOnTypeStyle,
			RadioButtonLabelTypeStyle sublabelOffTypeStyle,
			RadioButtonLabelTypeStyle sublabelErrorTypeStyle)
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
		/// Accepts a two strings separated by '[]'. Left part is label caption, right part is sublabel 
		/// that will stick to the bottom side of the label. The highlight and unhilight behaviour can be defined
		/// in RadioButtonLabelTypeStyle. Default styles get auto assigned for the Sublabel
		/// </summary>
		public LabeledRadioButton(string fieldId,
			RadioButtonLabelTypeStyle labelOnTypeStyle,
			RadioButtonLabelTypeStyle labelOffTypeStyle,
			RadioButtonLabelTypeStyle labelErrorTypeStyle)
		{
			LabelOnTypeStyle = labelOnTypeStyle;
			LabelOffTypeStyle = labelOffTypeStyle;
			LabelErrorTypeStyle = labelErrorTypeStyle;

			SubLabelOnTypeStyle = RadioButtonLabelTypeStyle.RadioButtonOnSmallLabelStyle;
			SubLabelOffTypeStyle = RadioButtonLabelTypeStyle.RadioButtonOffSmallLabelStyle;
			SubLabelErrorTypeStyle = RadioButtonLabelTypeStyle.RadioButtonErrorSmallLabelStyle;

			Init(fieldId);
		}

        /// <summary>
        /// The slider fields are assigned before Init because Init passes them to the slider as it
        /// creates it.
        /// </summary>
        public LabeledRadioButton(string fieldId,
            RadioButtonLabelTypeStyle labelOnTypeStyle,
            RadioButtonLabelTypeStyle labelOffTypeStyle,
            RadioButtonLabelTypeStyle labelErrorTypeStyle, bool withSlider, string sliderCaption, string sliderUnits, string sliderHolder, Color themeColor, int sliderMin, int sliderMax)
        {
            LabelOnTypeStyle = labelOnTypeStyle;
            LabelOffTypeStyle = labelOffTypeStyle;
            LabelErrorTypeStyle = labelErrorTypeStyle;

            SubLabelOnTypeStyle = RadioButtonLabelTypeStyle.RadioButtonOnSmallLabelStyle;
            SubLabelOffTypeStyle = RadioButtonLabelTypeStyle.RadioButtonOffSmallLabelStyle;
            SubLabelErrorTypeStyle = RadioButtonLabelTypeStyle.RadioButtonErrorSmallLabelStyle;

            WithSlider = withSlider;
            SliderCaption = sliderCaption;
            SliderUnits = sliderUnits;
            SliderHolder = sliderHolder;
            ThemeColor = themeColor;

            SliderMin = sliderMin;
            SliderMax = sliderMax;

            Init(fieldId);
        }
		#endregion

		#region "Methods"
        public void Init(string fieldId)
		{
			// For example "Size[]Large[]icon.png" gives label "Size", sublabel "Large"
			// (translated) and image "icon.png". A string without "[]" gives one element, which
			// hides the sublabel and the image. Parts after the third are ignored, and the caption
			// itself is not translated.
			string[] elements = fieldId.Split(new string[] { "[]" }, StringSplitOptions.None);
			myLabel = new Label { Text = elements[0], Style = IonStyles.GetRadioButtonLabelTypeStyle(LabelOffTypeStyle), HorizontalOptions = LayoutOptions.StartAndExpand };
			mySubLabel = new Label { Text = elements.Length > 1 ? Internationalization.Translate(elements[1]) : string.Empty, IsVisible = (elements.Length > 1), Style = IonStyles.GetRadioButtonLabelTypeStyle(SubLabelOffTypeStyle), HorizontalOptions = LayoutOptions.StartAndExpand };
			myImage = new Image { Source = elements.Length > 2 ? elements[2] : string.Empty, IsVisible = (elements.Length > 2), WidthRequest = 50, Aspect = Aspect.AspectFit };
            myButton = new Image { Source = "BlueRingBlank.png", HeightRequest = 30, WidthRequest=30};

            // The slider is always created, even without WithSlider, so ValuePair and the Value
            // setter can read it; it starts hidden.
            QuantitySelected = new SliderWithUnits(SliderHolder, SliderCaption, SliderUnits, EntryFieldTypeStyle.FieldEntryWithUnitsStyle, EntryFieldTypeStyle.FieldEntryWithUnitsErrorStyle,EntryFieldTypeViewStyle.FieldEntryViewStyle);
            QuantitySelected.ThemeColor = ThemeColor;
            QuantitySelected.MinValue = SliderMin;
            QuantitySelected.MaxValue = SliderMax;
            QuantitySelected.IsVisible = false;

			var radioButtonLayout = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Horizontal,
                Children =
					{
                        myButton,
                        new StackLayout {Padding = new Thickness(0), Margin = new Thickness(0), Spacing = 0, Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children = 
                        {
							myLabel,
                            mySubLabel
                        }},

						myImage
					},
                Style = IonStyles.RadioButtonViewStyle
            };

            Content = new StackLayout {Padding = (Thickness)Styles.IonStyles.ZeroSize, Margin = (Thickness)Styles.IonStyles.ZeroSize, Spacing = Styles.IonStyles.ZeroSize, Orientation = StackOrientation.Vertical ,
                Children = 
                {
                    TopSeparator,
                    radioButtonLayout,
                    QuantitySelected
                }
            };

			// Assigning through the setter applies the off styles and the unselected image,
			// replacing the literal ring image set on myButton above.
			Value = false;

			tapGestureRecognizer = new TapGestureRecognizer();
			// The recognizer sits on the row only, so taps on the slider below do not toggle the
			// selection.
			radioButtonLayout.GestureRecognizers.Add(tapGestureRecognizer);
		}

		/// <summary>
		/// Write-only; true hides the separator above the row.
		/// </summary>
		public bool HiddenTopSeparator
		{
			set
			{
				TopSeparator.IsVisible = !value; 
			}
		}


		/// <summary>
		/// Raised after every handled tap, even when single selection leaves Value already true.
		/// </summary>
		public event EventHandler<EventArgs> CustomRadioButtonToggled;

        /// <summary>
        /// Each call adds another Tapped subscription, so calling it twice without UnRegisterEvents
        /// makes one tap run OnTapped twice.
        /// </summary>
        public void RegisterEvents()
		{
			if (tapGestureRecognizer != null) tapGestureRecognizer.Tapped += OnTapped;

            if (QuantitySelected != null)
            {
                QuantitySelected.RegisterEvents();
            }
		}

        public void UnRegisterEvents()
		{
			if (tapGestureRecognizer != null) tapGestureRecognizer.Tapped -= OnTapped;

            if (QuantitySelected != null)
            {
                QuantitySelected.UnRegisterEvents();
            }
		}

		/// <summary>
		/// With WithSingleSelection false, a tap on a selected row gives Value false; with it true,
		/// the same tap keeps Value true. The event is raised in both cases, after Value is set.
		/// </summary>
		public void OnTapped(object sender, EventArgs e)
		{
			if (WithSingleSelection)
			{
				Value = true;
			}
			else
			{
				Value = !Value;
			}
			OnCustomRadioButtonToggled(e);
		}

		/// <summary>
		/// A row is valid only when selected. A selected row clears inError, which applies the on
		/// styles; an unselected row sets it, which applies the error styles.
		/// </summary>
		public bool Validate()
		{
			var isvalid = Value;
			inError = !isvalid;
			return isvalid;
		}

        protected virtual void OnCustomRadioButtonToggled(EventArgs e)
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            var handler = CustomRadioButtonToggled;
            if (handler != null)
            {
                handler(this, e);
            }
        }
		#endregion


		#region "Bindable Properties"
        /// <summary>
        /// The changing delegate sends values that arrive through a binding to the Value setter, so
        /// the image, styles and slider follow bound changes too.
        /// </summary>
        public static BindableProperty ValueProperty = BindableProperty.Create<LabeledRadioButton, bool>(p => p.Value, false, BindingMode.TwoWay, null, null,
            new BindableProperty.BindingPropertyChangingDelegate<bool>((BindableObject bindable, bool oldvalue, bool newvalue) =>
                {
                    LabeledRadioButton l = (LabeledRadioButton)bindable;
                    l.Value = newvalue;
                }));

		public bool Value
		{
            set
            {
                // The bindable value is stored first; the getter reads it back, and the visuals
                // below follow it.
                SetValue(ValueProperty, value);

                myButton.Source = value ? SelectedColorTheme : UnSelectedColorTheme;
                if (value)
                {
                    myLabel.Style = IonStyles.GetRadioButtonLabelTypeStyle(LabelOnTypeStyle);
					mySubLabel.Style = IonStyles.GetRadioButtonLabelTypeStyle(SubLabelOnTypeStyle);
                    if (WithSlider == true)
                    {
                        QuantitySelected.IsVisible = true;
                    }
                }
                else
                {
                    myLabel.Style = IonStyles.GetRadioButtonLabelTypeStyle(LabelOffTypeStyle);
					mySubLabel.Style = IonStyles.GetRadioButtonLabelTypeStyle(SubLabelOffTypeStyle);
                    // Deselecting hides the slider and zeroes both the wrapper value and the inner
                    // slider, so a later selection starts from zero.
                    if (WithSlider == true)
                    {
                        QuantitySelected.IsVisible = false;
                        QuantitySelected.Value = 0;
                        QuantitySelected.myslider.Value = 0;
                    }
                }
            }
            get
            {
                return (bool)GetValue(ValueProperty);
            }
		}


        /// <summary>
        /// Snapshot pairing the selection with the slider amount; intValue is 0 after any
        /// deselection while WithSlider is set.
        /// </summary>
        public RadioButtonSliderValue ValuePair {

            get
            {
                // The slider always exists after Init, so reading it here does not depend on
                // WithSlider.
                return new RadioButtonSliderValue { boolValue = Value, intValue = QuantitySelected.Value  };
            }
        }

		//Indicate if inError style is active in different controls inside the form
		public static BindableProperty inErrorProperty = BindableProperty.Create<LabeledRadioButton, bool>(p => p.inError, false, BindingMode.TwoWay, null, null,
			new BindableProperty.BindingPropertyChangingDelegate<bool>((BindableObject bindable, bool oldvalue, bool newvalue) =>
			{
				LabeledRadioButton l = (LabeledRadioButton)bindable;
				l.inError = newvalue;
			}));

		/// <summary>
		/// Error state applies error styles; clearing it applies the on styles, whatever the
		/// current Value.
		/// </summary>
		public bool inError
		{
			set
			{
				SetValue(inErrorProperty, value);

				if (value)
				{
					myLabel.Style = IonStyles.GetRadioButtonLabelTypeStyle(LabelErrorTypeStyle);
					mySubLabel.Style = IonStyles.GetRadioButtonLabelTypeStyle(SubLabelErrorTypeStyle);
				}
				else
				{
					myLabel.Style = IonStyles.GetRadioButtonLabelTypeStyle(LabelOnTypeStyle);
					mySubLabel.Style = IonStyles.GetRadioButtonLabelTypeStyle(SubLabelOnTypeStyle);
				}
			}
			get
			{
				return (bool)GetValue(inErrorProperty);
			}
		}
		#endregion


	}
}
