/*
 * Shows a field caption as a styled Label inside a ContentView and switches its style between
 * base, error and entered styles as the inError, inEntered and inShow flags change. Each style
 * switch also records that style's text color in StyleColored. UpdateColor then paints the label
 * with ThemeColor while focused, or with StyleColored otherwise. inShow also animates the caption
 * in or out when the view is visible. Init must run before any flag setter, because each setter
 * writes to myLabel.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;

using beldeLin.Styles;

namespace beldeLin.Controls
{
	public class EntryCaption : ContentView
	{
		/// <summary>
		/// When a binding changes the value, the callback sends it back through the inError setter
		/// so the label style and color follow; inEnteredProperty and inShowProperty use the same
		/// pattern.
		/// </summary>
		public static BindableProperty inErrorProperty = BindableProperty.Create<EntryCaption, bool>(p => p.inError, false,
																							   BindingMode.TwoWay, null, null, (bindable, oldvalue, newvalue) =>
																							   {
																								   EntryCaption o = (EntryCaption)bindable;
																								   o.inError = newvalue;
																							   });

		public static BindableProperty inEnteredProperty = BindableProperty.Create<EntryCaption, bool>(p => p.inEntered, false,
																							 BindingMode.TwoWay, null, null, (bindable, oldvalue, newvalue) =>
																							 {
																								 EntryCaption o = (EntryCaption)bindable;
																								 o.inEntered = newvalue;
																							 });

		public static BindableProperty inShowProperty = BindableProperty.Create<EntryCaption, bool>(p => p.inShow, false,
																								 BindingMode.TwoWay, null, null, (bindable, oldvalue, newvalue) =>
																								 {
																									 EntryCaption o = (EntryCaption)bindable;
																									 o.inShow = newvalue;
																								 });

		public Label myLabel;
		public bool respondEntered;
		public const string FieldCaptionLabel = "FieldCaptionLabel";
		/// <summary>
		/// Text color used only while UpdateFocus has marked the caption focused; nothing here
		/// assigns it, so callers set it.
		/// </summary>
		public Color ThemeColor;

		bool _inError = false;
		bool _inEntered = false;
		bool _inShow = false;

		EntryCaptionTypeStyle captionTypeStyle = EntryCaptionTypeStyle.EntryCaptionStyle;
		EntryCaptionTypeStyle captionErrorTypeStyle = EntryCaptionTypeStyle.EntryCaptionErrorStyle;
		EntryCaptionTypeStyle captionEnteredTypeStyle = EntryCaptionTypeStyle.EntryCaptionStyle;
		EntryCaptionTypeViewStyle captionViewTypeStyle = EntryCaptionTypeViewStyle.EntryCaptionViewStyle;

		bool InFocus = false;

		/// <summary>
		/// Text color of the style last applied to the label; UpdateColor uses it whenever the
		/// caption is not focused.
		/// </summary>
		Color StyleColored = IonColors.EntryCaptionColor;

		public EntryCaption(string _text)
		{
			Init(_text);
		}

		/// <summary>
		/// Overrides the three per-state styles before Init, so Init and later flag changes use
		/// them; the view style keeps its default.
		/// </summary>
		public EntryCaption(string _text, EntryCaptionTypeStyle _captionTypeStyle, EntryCaptionTypeStyle _captionErrorTypeStyle, EntryCaptionTypeStyle _captionEnteredTypeStyle, string automationID = null)
		{
			captionTypeStyle = _captionTypeStyle;
			captionErrorTypeStyle = _captionErrorTypeStyle;
			captionEnteredTypeStyle = _captionEnteredTypeStyle;
			Init(_text, automationID);
		}

		public EntryCaption(string _text, EntryCaptionTypeStyle _captionTypeStyle, EntryCaptionTypeStyle _captionErrorTypeStyle, EntryCaptionTypeStyle _captionEnteredTypeStyle, EntryCaptionTypeViewStyle _captionViewTypeStyle, string automationID = null)
		{
			captionTypeStyle = _captionTypeStyle;
			captionErrorTypeStyle = _captionErrorTypeStyle;
			captionEnteredTypeStyle = _captionEnteredTypeStyle;
			captionViewTypeStyle = _captionViewTypeStyle;
			Init(_text, null);

		}

		/// <summary>
		/// Builds the caption label and makes it the content; without an automation id, the
		/// translated FieldCaptionLabel text is used instead.
		/// </summary>
		public void Init(string _text, string automationID = null)
		{
			myLabel = new Label
			{
				Text = _text,
				Style = IonStyles.GetEntryCaptionTypeStyle(captionTypeStyle),
				AutomationId = string.IsNullOrEmpty(automationID) ? Languages.Internationalization.Translate(FieldCaptionLabel) : automationID,
			};

            // Reads the base style's text color by applying the style to a throwaway Label and
            // taking its TextColor.
            StyleColored = new Label() { Style = IonStyles.GetEntryCaptionTypeStyle(captionTypeStyle) }.TextColor;
            Content = myLabel;
			Style = IonStyles.GetEntryCaptionTypeViewStyle(captionViewTypeStyle);
		}

		public bool inError
		{
			get
			{
				return (bool)GetValue(inErrorProperty);
			}
			set
			{
				_inError = value;
				SetValue(inErrorProperty, value);
				// True applies the error style; false restores the entered style when inEntered is
				// set, else the base style, so clearing an error returns to the state beneath it.
				if (value == true)
				{
					myLabel.Style = IonStyles.GetEntryCaptionTypeStyle(captionErrorTypeStyle);
					StyleColored = new Label() { Style = IonStyles.GetEntryCaptionTypeStyle(captionErrorTypeStyle) }.TextColor;
				}
				else
				{
					myLabel.Style = inEntered ? IonStyles.GetEntryCaptionTypeStyle(captionEnteredTypeStyle) : IonStyles.GetEntryCaptionTypeStyle(captionTypeStyle);
					StyleColored = new Label() { Style = inEntered ? IonStyles.GetEntryCaptionTypeStyle(captionEnteredTypeStyle) : IonStyles.GetEntryCaptionTypeStyle(captionTypeStyle) }.TextColor;
				}
                // Repaints so the new StyleColored shows, unless the caption is focused and keeps
                // ThemeColor.
                UpdateColor();
            }
		}


		public bool inEntered
		{
			get
			{
				return (bool)GetValue(inEnteredProperty);
			}
			set
			{
				_inEntered = value;
				SetValue(inEnteredProperty, value);
				if (value == true)
				{
					myLabel.Style = IonStyles.GetEntryCaptionTypeStyle(captionEnteredTypeStyle);
					StyleColored = new Label() { Style = IonStyles.GetEntryCaptionTypeStyle(captionEnteredTypeStyle) }.TextColor;
				}
				else
				{
					myLabel.Style = IonStyles.GetEntryCaptionTypeStyle(captionTypeStyle);
					StyleColored = new Label() { Style = IonStyles.GetEntryCaptionTypeStyle(captionTypeStyle) }.TextColor;
				}
                UpdateColor();
            }
		}

		public bool inShow
		{
			get
			{
				return (bool)GetValue(inShowProperty);
			}
			set
			{
				_inShow = value;
				SetValue(inShowProperty, value);
				// Showing uses the entered style and hiding the base style; the animation starts
				// only when the view is visible and is not awaited, so the setter returns before
				// it ends.
				if (value == true)
				{
					myLabel.Style = IonStyles.GetEntryCaptionTypeStyle(captionEnteredTypeStyle);
					StyleColored = new Label() { Style = IonStyles.GetEntryCaptionTypeStyle(captionEnteredTypeStyle) }.TextColor;

					if (IsVisible == true)
					{
						Task task = SetlabelInShow(value);
					}
				}
				else
				{
					myLabel.Style = IonStyles.GetEntryCaptionTypeStyle(captionTypeStyle);
					StyleColored = new Label() { Style = IonStyles.GetEntryCaptionTypeStyle(captionTypeStyle) }.TextColor;

					if (IsVisible == true)
					{
						Task task = SetlabelInShow(value);
					}

				}
			}
		}


		/// <summary>
		/// Runs fade and slide together over 500 ms: showing goes to opacity 1 and y offset 2,
		/// hiding to opacity 0 and y offset 30, so the caption drops as it fades out. Returns true
		/// once both animations finish.
		/// </summary>
		public async Task<bool> SetlabelInShow(bool inshow)
		{
			if (inshow)
			{
                UpdateColor();
                await Task.WhenAll
				(
						myLabel.FadeTo(1, 500, Easing.SinIn),
						myLabel.TranslateTo(0, 2, 500, Easing.SinIn)
				);
			}
			else
			{
                UpdateColor();
                await Task.WhenAll
				(
						myLabel.FadeTo(0, 500, Easing.SinIn),
						myLabel.TranslateTo(0, 30, 500, Easing.SinIn)
				);
			}

			return true;
		}

		/// <summary>
		/// Stores the focus state and repaints, giving ThemeColor on focus and StyleColored again
		/// on blur.
		/// </summary>
		public void UpdateFocus(bool inFocus)
		{
			InFocus = inFocus;
			UpdateColor();
		}

		public void UpdateColor()
		{
			if(InFocus)
			{
				myLabel.TextColor = ThemeColor;
			}
			else
			{
				myLabel.TextColor = StyleColored;
			}
		}
	}
}
