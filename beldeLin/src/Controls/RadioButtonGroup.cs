/*
 * Shows a vertical stack of LabeledRadioButton rows built from option lists and publishes which
 * ones are on through bindable lists. SetOptions (or SetOption for one row) builds the rows, and
 * RegisterEvents must run afterwards so that each row's toggle reaches OnCustomRadioButtonToggled.
 * That handler enforces single selection when WithSingleSelection is set, rebuilds Value and
 * DictionaryValue through FindValue, and raises SelectionChanged. WithSingleSelection, ThemeColor
 * and the two image names are copied into rows only when the rows are created, so set them before
 * building. Validate then requires at least one selected value while the group is visible.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;


namespace beldeLin.Controls
{
	public class RadioButtonGroup : ContentView
    {
		
		/// <summary>
		/// Paired with LabeledRadioButtons by index. FindValue reads PickerOptions[i].Value and
		/// Description for each row i that is on.
		/// </summary>
		List<PickerOption> PickerOptions;
		/// <summary>
		/// One row per option, in option order. Index i here matches PickerOptions[i].
		/// </summary>
		public List<LabeledRadioButton> LabeledRadioButtons;
		/// <summary>
		/// Row made by SetOption; each call replaces it. SetOff, RegisterEvents and
		/// UnRegisterEvents fall back to it only when LabeledRadioButtons is null or empty.
		/// </summary>
		public LabeledRadioButton LabeledRadioButton;
		StackLayout layout;
		/// <summary>
		/// Copied into each row at creation and also read by OnCustomRadioButtonToggled on every
		/// toggle.
		/// </summary>
		public bool WithSingleSelection;
		/// <summary>
		/// Applied only to the first row, and only by the SetOptions overloads.
		/// </summary>
		public bool HiddenTopSeparator;

		/// <summary>
		/// Label styles for the on, off and error states. These three are passed to every row's
		/// constructor.
		/// </summary>
		beldeLin.Styles.RadioButtonLabelTypeStyle LabelOnTypeStyle;
		beldeLin.Styles.RadioButtonLabelTypeStyle LabelOffTypeStyle;
		beldeLin.Styles.RadioButtonLabelTypeStyle LabelErrorTypeStyle;
		beldeLin.Styles.RadioButtonLabelTypeStyle SubLabelOnTypeStyle;
		beldeLin.Styles.RadioButtonLabelTypeStyle SubLabelOffTypeStyle;
		beldeLin.Styles.RadioButtonLabelTypeStyle SubLabelErrorTypeStyle;

		public Color ThemeColor;
		/// <summary>
		/// Image file names given to each row for its selected and unselected states, copied only
		/// when the row is built.
		/// </summary>
		public string SelectedColorTheme = "BlueCircleSelected.png";
		public string UnSelectedColorTheme = "BlueRingBlank.png";

		/// <summary>
		/// Uses the standard on, off and error label styles. The sub-label styles take the small
		/// defaults in the next constructor.
		/// </summary>
		public RadioButtonGroup()
			: this(beldeLin.Styles.RadioButtonLabelTypeStyle.RadioButtonOnLabelStyle, beldeLin.Styles.RadioButtonLabelTypeStyle.RadioButtonOffLabelStyle, beldeLin.Styles.RadioButtonLabelTypeStyle.RadioButtonErrorLabelStyle)
		{
		}

		/// <summary>
		/// The sub-label styles fall back to the small on/off/error defaults. Both style
		/// constructors finish by calling Init.
		/// </summary>
		public RadioButtonGroup(beldeLin.Styles.RadioButtonLabelTypeStyle labelOnTypeStyle, beldeLin.Styles.RadioButtonLabelTypeStyle labelOffTypeStyle, beldeLin.Styles.RadioButtonLabelTypeStyle labelErrorTypeStyle)
		{
			LabelOnTypeStyle = labelOnTypeStyle;
			LabelOffTypeStyle = labelOffTypeStyle;
			LabelErrorTypeStyle = labelErrorTypeStyle;
			SubLabelOnTypeStyle = beldeLin.Styles.RadioButtonLabelTypeStyle.RadioButtonOnSmallLabelStyle;
			SubLabelOffTypeStyle = beldeLin.Styles.RadioButtonLabelTypeStyle.RadioButtonOffSmallLabelStyle;
			SubLabelErrorTypeStyle = beldeLin.Styles.RadioButtonLabelTypeStyle.RadioButtonErrorSmallLabelStyle;
			Init();
		}

		public RadioButtonGroup(beldeLin.Styles.RadioButtonLabelTypeStyle labelOnTypeStyle, beldeLin.Styles.RadioButtonLabelTypeStyle labelOffTypeStyle, beldeLin.Styles.RadioButtonLabelTypeStyle labelErrorTypeStyle, beldeLin.Styles.RadioButtonLabelTypeStyle sublabelOnTypeStyle, beldeLin.Styles.RadioButtonLabelTypeStyle sublabelOffTypeStyle, beldeLin.Styles.RadioButtonLabelTypeStyle sublabelErrorTypeStyle)
		{
			LabelOnTypeStyle = labelOnTypeStyle;
			LabelOffTypeStyle = labelOffTypeStyle;
			LabelErrorTypeStyle = labelErrorTypeStyle;
			SubLabelOnTypeStyle = sublabelOnTypeStyle;
			SubLabelOffTypeStyle = sublabelOffTypeStyle;
			SubLabelErrorTypeStyle = sublabelErrorTypeStyle;
			Init();
		}

		/// <summary>
		/// Creates fresh empty lists and a zero-spacing stack, and makes that stack the Content.
		/// Calling it again drops the current rows without detaching their toggle handlers.
		/// </summary>
		public void Init()
		{
			PickerOptions = new List<PickerOption>();
			LabeledRadioButtons = new List<LabeledRadioButton>();
			layout = new StackLayout { Spacing = 0 };
            layout.Margin = new Thickness(0);
            layout.Padding = new Thickness(0);
            Content = layout;
            Margin = new Thickness(0);
            Padding = new Thickness(0);

			HorizontalOptions = LayoutOptions.FillAndExpand;
		}

        #region ####   Methods Defines   ####

        /// <summary>
        /// Calls ClearOptions first, so old rows are unhooked and removed. It then builds one row
        /// per option and adds them all to the stack. Slider settings go both to the row
        /// constructor and to its initializer, while sliderMin and SliderMax go only to the
        /// constructor. No handlers are attached here; call RegisterEvents afterwards.
        /// </summary>
        public void SetOptions(List<PickerOption> pickerOptions, bool withSlider = false, string sliderCaption = "", string sliderUnits = "", string sliderHolder = "", int sliderMin = 1, int SliderMax = 1)
		{
			ClearOptions();
			// Keeps the caller's list reference itself. FindValue indexes it later, so changing
			// that list afterwards shifts which option each row reports.
			PickerOptions = pickerOptions;
			foreach (PickerOption pickerOption in PickerOptions)
			{
				LabeledRadioButtons.Add(new LabeledRadioButton(pickerOption.Description, LabelOnTypeStyle, LabelOffTypeStyle, LabelErrorTypeStyle, withSlider, sliderCaption, sliderUnits, sliderHolder, ThemeColor, sliderMin, SliderMax)
				{
					WithSingleSelection = WithSingleSelection,
					SelectedColorTheme = SelectedColorTheme,
					UnSelectedColorTheme = UnSelectedColorTheme,
					WithSlider = withSlider,
					SliderCaption = sliderCaption,
					SliderUnits = sliderUnits,
					SliderHolder = sliderHolder,
					ThemeColor = ThemeColor
                   
				});
			}
			// An empty option list leaves no row to flag.
			if (LabeledRadioButtons.Count > 0)
			{
				LabeledRadioButtons[0].HiddenTopSeparator = HiddenTopSeparator;
			}
			foreach (LabeledRadioButton button in LabeledRadioButtons)
			{
				layout.Children.Add(button);
			}
		}
		/// <summary>
		/// Builds one row and adds it to the stack without clearing and without adding it to
		/// LabeledRadioButtons. FindValue never reads this row, so its state does not reach Value;
		/// once registered, its toggles still raise SelectionChanged.
		/// </summary>
		public void SetOption(string text, bool withSlider = false, string sliderCaption = "", string sliderUnits = "", string sliderHolder = "",int sliderMin = 1, int SliderMax = 1)
		{
			LabeledRadioButton = new LabeledRadioButton(text, LabelOnTypeStyle, LabelOffTypeStyle, LabelErrorTypeStyle, withSlider, sliderCaption, sliderUnits, sliderHolder, ThemeColor , sliderMin, SliderMax)
			{
				WithSingleSelection = WithSingleSelection,
				SelectedColorTheme = SelectedColorTheme,
				UnSelectedColorTheme = UnSelectedColorTheme,
				WithSlider = withSlider,
				SliderCaption = sliderCaption,
				SliderUnits = sliderUnits,
				SliderHolder = sliderHolder,
				ThemeColor = ThemeColor
            };	
			layout.Children.Add(LabeledRadioButton);
		}

        /// <summary>
        /// Unlike the PickerOption overload, it neither calls ClearOptions nor changes
        /// PickerOptions. New rows are appended to LabeledRadioButtons, and then every row in that
        /// list is added to the stack.
        /// </summary>
        public void SetOptions(List<string> Options, bool withSlider = false, string sliderCaption = "", string sliderUnits = "", string sliderHolder = "", int sliderMin = 1, int SliderMax = 1)
        {
          
            foreach (string Option in Options)
            {
                LabeledRadioButtons.Add(new LabeledRadioButton(Option, LabelOnTypeStyle, LabelOffTypeStyle, LabelErrorTypeStyle, withSlider, sliderCaption, sliderUnits, sliderHolder, ThemeColor, sliderMin, SliderMax)
                {
                    WithSingleSelection = WithSingleSelection,
                    SelectedColorTheme = SelectedColorTheme,
                    UnSelectedColorTheme = UnSelectedColorTheme,
                    WithSlider = withSlider,
                    SliderCaption = sliderCaption,
                    SliderUnits = sliderUnits,
                    SliderHolder = sliderHolder,
                    ThemeColor = ThemeColor

                });
            }
            if (LabeledRadioButtons.Count > 0)
            {
                LabeledRadioButtons[0].HiddenTopSeparator = HiddenTopSeparator;
            }
            foreach (LabeledRadioButton button in LabeledRadioButtons)
            {
                layout.Children.Add(button);
            }
        }

		/// <summary>
		/// When the group becomes hidden, every listed row is switched off and the current Value
		/// list is emptied in place. This keeps no stale selection behind a hidden group.
		/// DictionaryValue is left as it was, and any exception is caught and discarded.
		/// </summary>
		protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);
			if (propertyName == "IsVisible")
			{
				if (!this.IsVisible)
				{
					try
					{

						foreach (LabeledRadioButton rBtn in LabeledRadioButtons)
						{
							rBtn.Value = false;
						}
						Value.Clear();

					}
					catch (Exception ex){
						string text = ex.Message + "\n" + ex.StackTrace;
					}


				}

			}
		}

		/// <summary>
		/// Turns off every listed row. Only when the list is empty does it turn off the SetOption
		/// row instead. Value is not recomputed here.
		/// </summary>
		public void SetOff() {
            if (LabeledRadioButtons != null && LabeledRadioButtons.Count > 0)
            {
                for (int icount = 0; icount < LabeledRadioButtons.Count; icount++)
                {
                    LabeledRadioButtons[icount].Value = false;

                }
            }
            else
            {
                if (LabeledRadioButton != null)
                {
                    LabeledRadioButton.Value = false;
                }                
            }
            
		}

		/// <summary>
		/// Turns on every listed row, ignoring WithSingleSelection and the SetOption row.
		/// </summary>
		public void SetOn()
		{
			for (int icount = 0; icount < LabeledRadioButtons.Count; icount++)
			{
				LabeledRadioButtons[icount].Value = true;
			}
		}

		/// <summary>
		/// The selected options' Value strings, bindable two-way. FindValue assigns a new list on
		/// each toggle, so bindings see a changed reference.
		/// </summary>
		public static BindableProperty ValueProperty = BindableProperty.Create<RadioButtonGroup, List<string>>(p => p.Value, new List<string>(), BindingMode.TwoWay, null, null, delegate(BindableObject bindable, List<string> oldvalue, List<string> newvalue)
		{
			RadioButtonGroup RadioButtonGroup = (RadioButtonGroup)bindable;
			RadioButtonGroup.Value = newvalue;
		}, null, null);

		public List<string> Value
		{
			get
			{
				return (List<string>)GetValue(ValueProperty);
			}
			set
			{
				SetValue(ValueProperty, value);
			}
		}

		/// <summary>
		/// For each selected row, holds its option value and description plus the row's slider bool
		/// and int from ValuePair.
		/// </summary>
		public static BindableProperty DictionaryValueProperty = BindableProperty.Create<RadioButtonGroup, List<RadioButtonSliderValue>>(p => p.DictionaryValue, new List<RadioButtonSliderValue>(), BindingMode.TwoWay, null, null, delegate (BindableObject bindable, List<RadioButtonSliderValue> oldvalue, List<RadioButtonSliderValue> newvalue)
        {
            var RadioButtonGroup = (RadioButtonGroup)bindable;
            RadioButtonGroup.DictionaryValue = newvalue;
        }, null, null);

        public List<RadioButtonSliderValue> DictionaryValue
        {
            get
            {
                return (List<RadioButtonSliderValue>)GetValue(DictionaryValueProperty);
            }
            set
            {
                SetValue(DictionaryValueProperty, value);
            }
        }

        /// <summary>
        /// Walks i from 0 to PickerOptions.Count - 1 and checks LabeledRadioButtons[i].Value. For
        /// each row that is on, it adds the option's Value to one list and a full
        /// RadioButtonSliderValue to the other. Example: with options a, b, c and rows 1 and 2 on,
        /// Value becomes [b, c] and DictionaryValue gets two entries. Both lists are new objects.
        /// </summary>
        public void FindValue()
        {
            List<string> radioSelectionValue = new List<string>();
            List<RadioButtonSliderValue> radioButtonValue = new List<RadioButtonSliderValue>();

            for (int i = 0; i < PickerOptions.Count; i++)
            {
                if (LabeledRadioButtons[i].Value)
                {
                    radioSelectionValue.Add(PickerOptions[i].Value);
                    radioButtonValue.Add(new RadioButtonSliderValue()
                    {
                        strValue = PickerOptions[i].Value,
                        strDescription = PickerOptions[i].Description,
                        boolValue = LabeledRadioButtons[i].ValuePair.boolValue,
                        intValue = LabeledRadioButtons[i].ValuePair.intValue
                    });
                }
            }
            Value = radioSelectionValue;
            DictionaryValue = radioButtonValue;
        }

		/// <summary>
		/// Unhooks before clearing. After LabeledRadioButtons.Clear, UnRegisterEvents would only
		/// reach the SetOption row, so the listed rows must be detached first. PickerOptions is not
		/// reset here.
		/// </summary>
		public void ClearOptions()
		{
			UnRegisterEvents();
			layout.Children.Clear();
			LabeledRadioButtons.Clear();
		}

		/// <summary>
		/// In single-selection mode, turning a row on switches every other listed row off. Turning
		/// a row off leaves the rest alone. Either way, the values are rebuilt before
		/// SelectionChanged fires, so handlers read the current Value.
		/// </summary>
		void OnCustomRadioButtonToggled(object sender, EventArgs e)
		{
			if (WithSingleSelection)
			{
				LabeledRadioButton labeledRadioButtonToggled = (LabeledRadioButton)sender;
				if (LabeledRadioButtons != null && LabeledRadioButtons.Count > 0)
				{
					if (labeledRadioButtonToggled.Value == true)
					{
						foreach (LabeledRadioButton labeledRadioButton in LabeledRadioButtons)
						{
							if (labeledRadioButton != labeledRadioButtonToggled)
							{
								labeledRadioButton.Value = false;
							}
						}
					}
				}
			}
			FindValue();
			OnSelectionChanged();
		}

		public static BindableProperty inErrorProperty = BindableProperty.Create<RadioButtonGroup, bool>(p => p.inError, false, BindingMode.TwoWay, null, null, delegate (BindableObject bindable, bool oldvalue, bool newvalue)
		{
			var RadioButtonGroup = (RadioButtonGroup)bindable;
			RadioButtonGroup.inError = newvalue;
		}, null, null);

		public bool inError
		{
			get
			{
				return (bool)GetValue(inErrorProperty);
			}
			set
			{
				SetValue(inErrorProperty, value);
			}
		}

		/// <summary>
		/// When Value is non-null, inError ends as the inverse of ValidateRadioButtonGroup's
		/// result. A null Value returns false.
		/// </summary>
		public bool Validate(bool Optional = false)
		{
			inError = !inError;
			bool retVal = true;

			if (Value != null)
			{
				retVal = ValidateRadioButtonGroup();
				inError = !retVal;
			}
			else
			{
				retVal = false;
			}
			return retVal;
		}

		/// <summary>
		/// A hidden group always passes. A visible group needs at least one selected value, so a
		/// visible group with an empty Value returns false.
		/// </summary>
		bool ValidateRadioButtonGroup()
		{
			if (!IsVisible)
				return true;
			else if (Value == null)
			{
				return false;
			}
			else if (Value.Count == 0)
			{
				return false;
			}
			else
				return true;
		}

		/// <summary>
		/// Copies the delegate to a local before the null check, so a handler removed in between
		/// cannot cause a null call. The event arguments are passed as null.
		/// </summary>
		protected void OnSelectionChanged()
		{
			EventHandler<EventArgs> selectionChanged = SelectionChanged;
			if (selectionChanged != null)
			{
				selectionChanged(this, null);
			}
		}

        public event EventHandler<EventArgs> SelectionChanged;

        /// <summary>
        /// Hooks each row's own events and forwards its toggles here. An exception on one row is
        /// swallowed, so the remaining rows still get hooked. With no listed rows it uses the
        /// SetOption row without a null check, so SetOptions or SetOption must run first. Each call
        /// adds the handler again, so pair it with UnRegisterEvents.
        /// </summary>
        public void RegisterEvents()
		{
			if (LabeledRadioButtons != null && LabeledRadioButtons.Count > 0)
			{
				foreach (LabeledRadioButton rBtn in LabeledRadioButtons)
				{
					try
					{
						rBtn.RegisterEvents();
						rBtn.CustomRadioButtonToggled += OnCustomRadioButtonToggled;
					}
					catch
					{ }
				}
			}
			else
            {
                LabeledRadioButton.RegisterEvents();
                LabeledRadioButton.CustomRadioButtonToggled += OnCustomRadioButtonToggled;
            }
		}

		/// <summary>
		/// Mirrors RegisterEvents. The SetOption row is null-checked here, so calling this before
		/// any row exists does nothing.
		/// </summary>
		public void UnRegisterEvents()
		{
			if (LabeledRadioButtons != null && LabeledRadioButtons.Count > 0)
			{
				foreach (LabeledRadioButton rBtn in LabeledRadioButtons)
				{
					try
					{
						rBtn.UnRegisterEvents();
						rBtn.CustomRadioButtonToggled -= OnCustomRadioButtonToggled;
					}
					catch
					{}
				}
			}
			else
            {
                if(LabeledRadioButton != null)
                {
                    LabeledRadioButton.UnRegisterEvents();
                    LabeledRadioButton.CustomRadioButtonToggled -= OnCustomRadioButtonToggled;
                }                
            }
		}
        #endregion
    }
}
