/*
 * Wraps a custom picker in a bindable view that stacks a separator, a caption and the picker, and
 * maps between a list of PickerOption entries and the picker's string items by position. When the
 * selection changes, the picker's SelectedIndexChanged reaches OnSelectedIndexChanged. That
 * handler reads Value and Description from PickerOptions at the selected index, sets inEntered
 * (which shows the caption), and raises the field's own events. Setting Value works the other way:
 * it finds the option by its Value and selects it. PickerOptions and the picker Items must stay in
 * the same order, because an index from one is used in the other. Picker events reach this class
 * only after RegisterEvents is called.
 */
using System;
using Xamarin.Forms;
using beldeLin.Languages;
using beldeLin.Styles;
using System.Collections.Generic;
using System.Linq;
using beldeLin.Utilities;
using AppId = beldeLin.Utilities.AppId;
using AppSettings = beldeLin.Utilities.AppSettings;

namespace beldeLin.Controls
{
    /// <summary>
    /// One selectable entry: Description is the text shown in the picker and returned by ToString,
    /// and Value is what the field's Value property reports.
    /// </summary>
    public class PickerOption
    {
    	public PickerOption() {}
    	public int ID { get; set; }
    	public string Description { set; get; }
    	public string Value { set; get; }
     	public override string ToString()
		{
			return this.Description;
		}
   }

	public class TextPickerField : ContentView, IPicker
	{

		/// <summary>
		/// Backing store for Value; the changing callback passes each incoming bound value through
		/// the Value setter, which selects the matching option.
		/// </summary>
		public static BindableProperty ValueProperty = BindableProperty.Create<TextPickerField, string>(p => p.Value, string.Empty, BindingMode.OneWay, null, null,
			  new BindableProperty.BindingPropertyChangingDelegate<string>((BindableObject bindable, string oldvalue, string newvalue) =>
			  {
				  var control = (TextPickerField)bindable;
				  control.Value = newvalue;
			  })
		);
		

		/// <summary>
		/// Backing store for inError; bound values are written through the inError property setter.
		/// </summary>
		public static BindableProperty inErrorProperty = BindableProperty.Create<TextPickerField, bool>(p => p.inError, false, BindingMode.OneWay, null, null,
			  new BindableProperty.BindingPropertyChangingDelegate<bool>((BindableObject bindable, bool oldvalue, bool newvalue) =>
			  {
				  var control = (TextPickerField)bindable;
				  control.inError = newvalue;
			  })
		);

		/// <summary>
		/// Backing store for inEntered; bound values go through the inEntered setter, which also
		/// updates Caption.inShow.
		/// </summary>
		public static BindableProperty inEnteredProperty = BindableProperty.Create<TextPickerField, bool>(p => p.inEntered, false, BindingMode.OneWay, null, null,
			  new BindableProperty.BindingPropertyChangingDelegate<bool>((BindableObject bindable, bool oldvalue, bool newvalue) =>
			  {
				  var control = (TextPickerField)bindable;
				  control.inEntered = newvalue;
			  })
		);

		public CustomTextPickerField myPickerField;
		private EntryCaption Caption;
		public PickerFieldTypeStyle PickerTypeStyle;
		public PickerFieldTypeStyle PickerTypeErrorStyle;
		public Localization InLocalization = new Localization();
		public int inputLimit = 255;
		/// <summary>
		/// The option at index i is the picker item at index i; SetPickerOptions and
		/// ClearPickerOptions keep the two lists aligned.
		/// </summary>
		public List<PickerOption> PickerOptions = new List<PickerOption>();
		private Separator TopSeparator = new Separator();
		private string CaptionText = string.Empty;
        /// <summary>
        /// Translation key used in place of option 12's description on the iPhone XR path in
        /// SetPickerOptions.
        /// </summary>
        public const string DescriptionString = "DocTypeDescriptionString";
		public TextPickerField(string fieldId, PickerFieldTypeStyle typeStyle, PickerFieldTypeStyle typeErrorStyle, PickerFieldTypeViewStyle typeViewStyle, bool withCaption = true)
		{

                // The translated fieldId serves as both the picker title and its placeholder text.
                myPickerField = new CustomTextPickerField
				{
					StyleId = fieldId,
					AutomationId = fieldId,
					Style = IonStyles.GetPickerFieldTypeStyle(typeStyle),
					PickerTypeStyle = typeStyle,
					Title = Internationalization.Translate(fieldId),
					placeHolderText = Internationalization.Translate(fieldId)
				};
			TextPickerFieldInit(fieldId, typeStyle, typeErrorStyle, typeViewStyle, withCaption);
		}
        private bool _withPlaceHolder = false;
		/// <summary>
		/// Builds the layout around an existing myPickerField, so the picker must be created before
		/// this runs, as the constructor does; otherwise Content is never set.
		/// </summary>
		public void TextPickerFieldInit(string fieldId, PickerFieldTypeStyle typeStyle, PickerFieldTypeStyle typeErrorStyle, PickerFieldTypeViewStyle typeViewStyle, bool withCaption = true)
		{
			CaptionText = Internationalization.Translate(fieldId);
			PickerTypeStyle = typeStyle;
			PickerTypeErrorStyle = typeErrorStyle;

			Caption = new EntryCaption(Internationalization.Translate(fieldId));
			Caption.BindingContext = this;

			// With BindingContext set to this field, the caption's inEntered follows the field's
			// inEntered one way.
			Caption.SetBinding(EntryCaption.inEnteredProperty, new Binding(inEnteredProperty.PropertyName, BindingMode.OneWay));

			if (withCaption) Caption.IsVisible = true; else Caption.IsVisible = false;
			// The caption starts with inShow false until a selection sets inEntered.
			Caption.inShow = false;

            if (myPickerField != null)
			{
	            var FieldStackV = new StackLayout
	            {
	                Orientation = StackOrientation.Vertical,
	                Children = { TopSeparator, Caption, myPickerField },
	                Padding = 0,
	                Margin = 0,
	                Spacing = 0
	            };

	            Content = FieldStackV;
            }
            Style = IonStyles.PickerFieldViewStyle;
		}

		/// <summary>
		/// Write-only; passing true hides the separator above the caption.
		/// </summary>
		public Boolean HiddenTopSeparator { set { this.TopSeparator.IsVisible = !value; } }

		/// <summary>
		/// Serves both Focused and Unfocused; e.IsFocused tells the caption which one occurred.
		/// </summary>
		public void OnFocused(object sender, FocusEventArgs e)
		{
			this.Caption.UpdateFocus(e.IsFocused);
		}

		/// <summary>
		/// Not called by the constructor, so picker events reach this class only after this call;
		/// each call attaches the handlers again, so pair it with UnRegisterEvents.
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

		public Boolean withPrev
		{
			set
			{
				if (myPickerField != null) myPickerField.withPrev = value;
			}
		}
		public Boolean withNext
		{
			set
			{
				if (myPickerField != null) myPickerField.withNext = value;
			}
		}
		public Boolean withDone
		{
			set
			{
				if (myPickerField != null) myPickerField.withDone = value;
			}
		}

		public int Tag
		{
			get { if (myPickerField != null) return myPickerField.Tag; else return 0; }
			set { if (myPickerField != null) myPickerField.Tag = value; }
		}

		public Boolean inTriggerInit
		{
			get
			{
				return myPickerField.inTriggerInit;
			}
			set
			{
				if (myPickerField != null) myPickerField.inTriggerInit = value;
			}
		}

		public Boolean withPlaceHolder
		{
			get { return _withPlaceHolder; }

			set
			{
				// Setting this to false also clears the placeholder text; setting it back to true
				// does not restore the text. Any exception is discarded.
				_withPlaceHolder = value;
				if (myPickerField != null) myPickerField.WithPlaceHolder = value;

                try
                {
                    if (value)
                    {
                    }
                    else
                    {
                        if (myPickerField != null) myPickerField.placeHolderText = string.Empty;
                    }
                }
                catch { }
				
			}
		}

		public void SetFocus()
		{
			if (myPickerField != null)
			{
				// Focus is queued on the main thread, so it runs after the current work finishes.
				Device.BeginInvokeOnMainThread(()
					=> { myPickerField.Focus(); });
			}
		}

		public void ClearPickerOptions() { PickerOptions.Clear(); myPickerField.Items.Clear(); }

		/// <summary>
		/// Keeps a reference to the caller's list and edits descriptions in place, so the caller's
		/// PickerOption objects see those edits.
		/// </summary>
		public void SetPickerOptions(List<PickerOption> _options)
		{
			PickerOptions = _options;
			if (myPickerField != null)
			{
				myPickerField.Items.Clear();

				// On Android, each blank description becomes a single space, and that space is
				// also stored as the picker's NotSelected text.
				if (Device.OS == TargetPlatform.Android)
				{
					foreach (PickerOption po in PickerOptions)
					{
						if (string.IsNullOrWhiteSpace(po.Description))
						{
							po.Description = " ";
							this.myPickerField.NotSelected = po.Description;
						}
					}
				}
			}
			foreach (PickerOption po in PickerOptions)
			{
                if(AppSettings.AppSettings.PhoneExtModel.ToUpper().Contains(AppId.StringEnum.GetStringValue(AppId.PhoneModels.iPhoneXR).ToUpper())){
                    if(po.ID == 12 && myPickerField.placeHolderText == "Document Type")
                    {
                    po.Description = Internationalization.Translate(DescriptionString);
					}
				}
				
				// Items are added in list order, so each picker item index matches its option
				// index.
				if (myPickerField != null) myPickerField.Items.Add(po.Description);
			}
		}

		public string Value
		{
			// Reads the option at the selected index: with options valued "A" and "B" and
			// SelectedIndex 1 this gives "B", and with -1 it gives an empty string. The result is
			// stored in ValueProperty so bound targets see it.
			get
			{
				string StaticValue;
				if (myPickerField.SelectedIndex == -1)
				{
					StaticValue = string.Empty;
				}
				else
				{
					StaticValue = PickerOptions[myPickerField.SelectedIndex].Value;
				}
				SetValue(ValueProperty, StaticValue);
				return (string)GetValue(ValueProperty);
			}
			set
			{

                // If nothing matches, FindIndex returns -1, indexing throws, and the catch leaves
                // SelectedDisplayValue unchanged.
                try{
                    if(PickerOptions.Count > 0)
    				{
    				myPickerField.SelectedDisplayValue = PickerOptions[PickerOptions.FindIndex(x => x.Value == value)].Description;
    				}
    			}catch{ }

    			// A value with no matching option gives -1 here, which clears the selection.
    			myPickerField.SelectedIndex = PickerOptions.FindIndex(x => x.Value == value);
				
                // Runs the selection handler directly, so inEntered and both events update even
                // when SelectedIndex did not change, unless the placeholder is empty or equals
                // "Primary Dressing".
                if (!string.IsNullOrEmpty(myPickerField.placeHolderText) && myPickerField.placeHolderText != "Primary Dressing")
                {
                    OnSelectedIndexChanged(myPickerField, null);
                }

				SetValue(ValueProperty, value);
				myPickerField.Value = value;
			}
		}

		protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);
			if (propertyName == "IsVisible")
			{
				// Hiding the field selects index 0 and then sets Value to empty, which selects an
				// option whose Value is empty or clears the selection. Any exception is caught and
				// discarded.
				if (IsVisible == false) {
					try 
					{
						myPickerField.SelectedIndex = 0;
						Value = string.Empty;
					}
					catch(Exception e)
					{
						var exceptionMessage = e.Message + "\n" + e.StackTrace;
					}
				}
			}
		}

		public Color KeyboardAccesoryThemeColor
		{
			set
			{
				myPickerField.KeyboardAccesoryThemeColor = value;
				Caption.ThemeColor = value;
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
			set
			{
				// Selects by description; text with no matching option gives index -1 and clears
				// the selection.
				myPickerField.SelectedIndex = PickerOptions.FindIndex(x => x.Description == value);
			}
		}
		
		/// <summary>
		/// A hidden field always passes; a visible one needs a Value that is not blank. Each check
		/// calls the Value getter, which also writes ValueProperty.
		/// </summary>
		private bool ValidateEntry()
		{
			if (!IsVisible) return true;

			if (myPickerField == null)
			{
				return false;
			}
			if (this.Value == null)
			{
				return false;
			}

			if (string.IsNullOrEmpty(this.Value))
			{
				return false;
			}

			if (this.Value.Trim() == string.Empty)
			{
				return false;
			}

			return true;
		}

		public bool Validate(bool Optional = false)
		{
			// Flipping both flags first means the final assignment is always a change. For
			// example, if inError was false and the entry is valid, it goes true and then false,
			// so change notifications fire every time.
			inError = !inError;         // Force recheck
			myPickerField.inError = !myPickerField.inError;  // Force recheck
			bool retVal = true;
			if (myPickerField != null)
			{
				retVal = ValidateEntry();
				inError = !retVal;
				myPickerField.inError = !retVal;
			}
			else
			{
				retVal = false;
			}

			return retVal;
		}

		public void OnAccessoryClickedEvent(object sender, AccessoryEventArgs e)
		{
			// Raises the picker's accessory click again with this field as the sender.
			var handler = AccessoryClickedEvent;
			handler?.Invoke(this, e);
		}

		public event EventHandler<AccessoryEventArgs> AccessoryClickedEvent;
		/// <summary>
		/// Because Description is trimmed, the single-space Android placeholder counts as not
		/// entered. Both events are raised with the same arguments.
		/// </summary>
		protected virtual void OnSelectedIndexChanged(object sender, EventArgs e)
		{
            myPickerField.selectedValue = Value;
			if (Description.Trim().Length > 0) this.inEntered = true; else this.inEntered = false;

			var hander = PickerSelectedIndexChanged;
			hander?.Invoke(this, e);

			var handerDate = PickerDateSelected;
			handerDate?.Invoke(this, e);
		}

		/// <summary>
		/// Clears only the picker's error flag and returns this field's inError unchanged.
		/// </summary>
		public Boolean UnValidate(Boolean Optional = true)
		{
			myPickerField.inError = false;
            return this.inError;
		}

		public event EventHandler<EventArgs> PickerSelectedIndexChanged;
		public event EventHandler<EventArgs> PickerDateSelected;

		public bool inError
		{
			get { return (bool)GetValue(inErrorProperty); }
			set { SetValue(inErrorProperty, value); }
		}

		public bool inEntered
		{
			get { return (bool)GetValue(inEnteredProperty); }
			// Also copies the value to Caption.inShow, so the caption shows only while a non-blank
			// option is selected.
			set { SetValue(inEnteredProperty, value); Caption.inShow = value; }
		}

		/// <summary>
		/// Satisfies IPicker.Y with the view's layout Y position.
		/// </summary>
		double IPicker.Y => base.Y;
	}
}
