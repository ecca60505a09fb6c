/*
 * Lays out one input row: a translated caption, a TextEntryField and a translated unit label side
 * by side, with a separator above that can be hidden. Both labels bind to the inner field's error
 * and entered states and focus the field when tapped, so their styling follows the field. Most
 * public members just forward to the inner field. Its accessory, focus and text events reach this
 * control's subscribers only after RegisterEvents, and UnRegisterEvents detaches them again.
 * Validate(bool) reads the text as a number and checks it against the field's minimum and maximum.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using beldeLin.Styles;
using beldeLin.Languages;

namespace beldeLin.Controls
{
	public class TextEntryFieldWithUnits : ContentView
	{
		public TextEntryField field;
		public EntryCaption fieldCaption;
		public EntryCaption fieldUnit;
		private Separator TopSeparator = new Separator();
		public TextEntryFieldWithUnits(string fieldId, string captionId, string unitsId, EntryFieldTypeStyle typeStyle, EntryFieldTypeStyle typeErrorStyle, EntryFieldTypeViewStyle typeViewStyle, string UnitsTranslatedText = "")
		{
			string errorFieldId;
			// When fieldId is the literal "...", the caption id is passed to all three child views
			// as their error id instead.
			if (fieldId == "...") errorFieldId = captionId; else errorFieldId = fieldId;

			fieldCaption = new EntryCaption(Internationalization.Translate(captionId), EntryCaptionTypeStyle.EntryBigCaptionStyle, EntryCaptionTypeStyle.EntryBigCaptionErrorStyle, EntryCaptionTypeStyle.EntryBigCaptionEnteredStyle, errorFieldId)
			{
				HorizontalOptions = LayoutOptions.Start,
				Margin = new Thickness(0),
				Padding = new Thickness(0),
			};

			fieldUnit = new EntryCaption(Internationalization.Translate(unitsId), EntryCaptionTypeStyle.EntryBigCaptionStyle, EntryCaptionTypeStyle.EntryBigCaptionErrorStyle, EntryCaptionTypeStyle.EntryBigCaptionEnteredStyle, errorFieldId)
			{
				HorizontalOptions = LayoutOptions.End,
				Margin = Device.OnPlatform(new Thickness(0), new Thickness(0, 10, 0, 0), new Thickness(0)),
				Padding = new Thickness(0),
			};


			field = new TextEntryField(fieldId, typeStyle, typeErrorStyle, typeViewStyle, false, false, errorFieldId, "", "")
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(0),
				Padding = new Thickness(0),
				HiddenTopSeparator = true
			};

			// With the field as binding context, each label's inError and inEntered follow the
			// field's properties of the same names. TwoWay also lets a change made on a label flow
			// back to the field.
			fieldCaption.BindingContext = field;
			fieldCaption.SetBinding(EntryCaption.inErrorProperty, new Binding(TextEntryField.inErrorProperty.PropertyName, BindingMode.TwoWay));
			fieldCaption.SetBinding(EntryCaption.inEnteredProperty, new Binding(TextEntryField.inEnteredProperty.PropertyName, BindingMode.TwoWay));
			fieldUnit.BindingContext = field;
			fieldUnit.SetBinding(EntryCaption.inErrorProperty, new Binding(TextEntryField.inErrorProperty.PropertyName, BindingMode.TwoWay));
			fieldUnit.SetBinding(EntryCaption.inEnteredProperty, new Binding(TextEntryField.inEnteredProperty.PropertyName, BindingMode.TwoWay));

			// One recognizer instance is shared by caption and unit, so a tap on either label
			// moves focus into the entry.
			captionTapGesture = new TapGestureRecognizer ();
			captionTapGesture.Tapped += (sender, e) => { SetFocus(); };

			fieldCaption.GestureRecognizers.Add(captionTapGesture);
			fieldUnit.GestureRecognizers.Add(captionTapGesture);

			StackLayout EntryStackOptions = new StackLayout
			{
				Style = IonStyles.GetEntryFieldTypeViewStyles(typeViewStyle),
				Children = { fieldCaption, field, fieldUnit },
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(10, 0, 10, 0),
				Margin = new Thickness(0),
				Spacing = 10
			};

			StackLayout StackContainer = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Children = { TopSeparator, EntryStackOptions },
				Padding = 0,
				Margin = 0,
				Spacing = 0
			};

			Content = StackContainer;

		}

		protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);
			if (propertyName == "IsVisible")
			{
				// Hiding the control empties its text so a hidden row keeps no old value. An
				// exception from the setter is caught, and its message and stack trace only go
				// into a local.
				if (IsVisible == false) {
	                try
	                {
	                	field.Value = string.Empty;
	                }
	                catch (Exception e)
	                {
	                    var errorText = e.Message + "\n" + e.StackTrace;;
	                }
	            }
			}
		}

		private TapGestureRecognizer captionTapGesture;

		public void SetFocus() {
			field.SetFocus();
		}

		public bool HiddenTopSeparator { set { this.TopSeparator.IsVisible = !value; } }

		public void OnAccessoryClickedEvent(object sender, AccessoryEventArgs e)
		{
			var handler = AccessoryClickedEvent;
			handler?.Invoke(this, e);
		}

		public event EventHandler<AccessoryEventArgs> AccessoryClickedEvent;

		public void OnFocused(object sender, FocusEventArgs e)
		{
			this.fieldCaption.UpdateFocus(e.IsFocused);
			this.fieldUnit.UpdateFocus(e.IsFocused);
		}

		public void OnValueChangedEvent(object sender, EventArgs e)
		{
			var handler = ValueChangedEvent;
			handler?.Invoke(this, e);
		}

		public event EventHandler<EventArgs> ValueChangedEvent;

		/// <summary>
		/// Needed before this control raises AccessoryClickedEvent or ValueChangedEvent or updates
		/// label focus styling. Calling it twice without UnRegisterEvents in between attaches each
		/// handler twice.
		/// </summary>
		public void RegisterEvents()
		{
			if (field != null)
			{
				field.RegisterEvents();
				field.AccessoryClickedEvent += OnAccessoryClickedEvent;
				field.OnCustomFocused += OnFocused;
				field.TextChanged += OnValueChangedEvent;
			}
		}

		public void UnRegisterEvents()
		{
			if (field != null)
			{
				field.UnRegisterEvents();
				field.AccessoryClickedEvent -= OnAccessoryClickedEvent;
				field.OnCustomFocused -= OnFocused;
				field.TextChanged -= OnValueChangedEvent;
			}
		}

		public void Validate()
		{
			// While visible this passes the check to the field's own Validate(false); when hidden
			// it only clears the error flag.
			if (IsVisible)
			{
				if (field != null)
				{
					field.Validate(false);
				}
			}
			else
			{
				field.inError = false;
			}
		}

		/// <summary>
		/// Sets the value to null and clears the error flag; the result is always true.
		/// </summary>
		public bool UnValidate()
		{
			field.Value = null;
			bool retVal = true;
			field.inError = false;
			return retVal;			
		}

		public bool Validate(bool Optional)
		{
			if (IsVisible)
			{
				if (field != null)
				{
					try
					{
						if (!string.IsNullOrEmpty(field.Value))
						{
							Double NumericValue = Convert.ToDouble(field.Value);
							if (NumericValue < MinNumericValue)
							{
								field.inError = true;
								return false;
							}
							if (NumericValue > MaxNumericValue)
							{
								field.inError = true;
								return false;
							}
						}

					}
					catch
					{
						field.inError = true;
						return false;
					}
				}
			}
			else
			{
				field.inError = false;
			}
			return true;
		}

		public Boolean inError
		{
			get
			{
				return field.inError;
			}
			set
			{
				field.inError = value;
			}
		}

		public Xamarin.Forms.Keyboard Keyboard
		{
			get
			{
				return field.Keyboard;
			}
			set
			{
				field.Keyboard = value;
			}
		}

		public Boolean withPrev
		{
			set
			{
				field.withPrev = value;
			}
		}
		public Boolean withNext
		{
			set
			{
				field.withNext = value;
			}
		}
		public Boolean withDone
		{
			set
			{
				field.withDone = value;
			}
		}
		/// <summary>
		/// Also recolours both labels, so caption, unit and keyboard accessory share one theme
		/// colour.
		/// </summary>
		public Color KeyboardAccesoryThemeColor
		{
			set
			{
				field.KeyboardAccesoryThemeColor = value;
				fieldCaption.ThemeColor = value;
				fieldUnit.ThemeColor = value;
			}
		}
		public Boolean withPlaceHolder
		{
			set
			{
				field.withPlaceHolder = value;
			}
		}
		public int Tag
		{
			get { return field.Tag; }
			set { field.Tag = value; }
		}
		public ReturnKey returnKey
		{
			set
			{
				field.returnKey = value;
			}
		}
		public int inputLimit
		{
			get { return field.inputLimit; }
			set { field.inputLimit = value; }
		}
		public iOnTextAlignment TextAlignment
		{
			set
			{
				field.TextAlignment = value;
			}
		}

		public string NumericFormat
		{
			get
			{
				return field.NumericFormat;
			}
			set
			{
				field.NumericFormat = value;
			}
		}

		public double MinNumericValue
		{
			get
			{
				return field.MinNumericValue;
			}
			set
			{
				field.MinNumericValue = value;
			}
		}

		public double MaxNumericValue
		{
			get
			{
				return field.MaxNumericValue;
			}
			set
			{
				field.MaxNumericValue = value;
			}
		}

		void OnCaptionTapped(object sender, EventArgs e) {
			SetFocus ();
		}
	}

}
