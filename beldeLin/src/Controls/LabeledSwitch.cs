/*
 * Builds a settings-row control: a translated label with an optional sub-label on the left and a
 * switch on the right, with a separator line above. The bindable Value drives the switch's
 * IsToggled, and once RegisterEvents is called, OnToggled copies user toggles back into Value,
 * restyles the labels and raises CustomSwitchToggled. Error state comes from Validate setting
 * inError, whose setter swaps in error or on styles. The five-argument constructor also turns the
 * main label into formatted text with a second, separately coloured span. That text is rebuilt
 * whenever Value, inError or the theme colour changes.
 */
using System;
using Xamarin.Forms;
using beldeLin.Languages;
using beldeLin.Styles;

namespace beldeLin.Controls
{
    public class LabeledSwitch : ContentView
    {
        /// <summary>
        /// Two-way and false by default; propertyChanged pushes the new value into the switch, so a
        /// binding source can toggle it, while the opposite direction runs through OnToggled.
        /// </summary>
        public static BindableProperty ValueProperty = BindableProperty.Create<LabeledSwitch, bool>(
        p => p.Value, false, BindingMode.TwoWay,
        propertyChanged: (bindable, oldvalue, newvalue) =>
        {
            var control = (LabeledSwitch)bindable;
            control.mySwitch.IsToggled = newvalue;
        }
        );

        /// <summary>
        /// propertyChanging passes the new value through the inError property setter, which is
        /// where the labels get restyled and the formatted text rebuilt.
        /// </summary>
        public static BindableProperty inErrorProperty = BindableProperty.Create<LabeledSwitch, bool>(
       p => p.inError, false, BindingMode.TwoWay,
       propertyChanging: (bindable, oldvalue, newvalue) =>
       {
           var control = (LabeledSwitch)bindable;
           control.inError = newvalue;
       }
       );

        /// <summary>
        /// Its SetThemeColor field holds the theme colour that every theme-coloured label and span
        /// reads through the SetThemeColor property.
        /// </summary>
        public CustomSwitch mySwitch;
        SwitchLabelTypeStyle LabelOnTypeStyle;
        SwitchLabelTypeStyle LabelOffTypeStyle;
        SwitchLabelTypeStyle LabelErrorTypeStyle;

        SwitchLabelTypeStyle SubLabelOnTypeStyle;
        SwitchLabelTypeStyle SubLabelOffTypeStyle;
        SwitchLabelTypeStyle SubLabelErrorTypeStyle;

        public Label myLabel;
        public Label mySubLabel;

        Separator TopSeparator = new Separator();

        /// <summary>
        /// Translation keys for the two spans of the formatted label; only the five-argument
        /// constructor sets LinkedFieldId.
        /// </summary>
        string LinkedFieldId = string.Empty;
        string NonLinkedFieldId = string.Empty;

        /// <summary>
        /// Only the five-argument constructor sets this, and setFormattedText does nothing while it
        /// is false.
        /// </summary>
        bool IsFormatedText = false;

        /// <summary>
        /// When false, the on and clear-error paths keep the colour from the style instead of
        /// applying the theme colour.
        /// </summary>
        public bool IsThemeColorOnLabel = false;

        /// <summary>
        /// Init must run before setFormattedText, because setFormattedText reads
        /// myLabel.FontFamily.
        /// </summary>
        public LabeledSwitch(string _NonLinkedFieldId, string _LinkedFieldId, SwitchLabelTypeStyle labelOnTypeStyle, SwitchLabelTypeStyle labelOffTypeStyle, SwitchLabelTypeStyle labelErrorTypeStyle)
        {
            LinkedFieldId = _LinkedFieldId;
            NonLinkedFieldId = _NonLinkedFieldId;

            LabelOnTypeStyle = labelOnTypeStyle;
            LabelOffTypeStyle = labelOffTypeStyle;
            LabelErrorTypeStyle = labelErrorTypeStyle;

            // The sub-label always uses the small style variants, whatever label styles the caller
            // passes.
            SubLabelOnTypeStyle = SwitchLabelTypeStyle.SwitchOnSmallLabelStyle;
            SubLabelOffTypeStyle = SwitchLabelTypeStyle.SwitchOffSmallLabelStyle;
            SubLabelErrorTypeStyle = SwitchLabelTypeStyle.SwitchErrorSmallLabelStyle;

            Init(NonLinkedFieldId, labelOnTypeStyle, labelOffTypeStyle, labelErrorTypeStyle);

            IsFormatedText = true;
            setFormattedText();
        }

        /// <summary>
        /// Uses the default on, off and error label styles.
        /// </summary>
        public LabeledSwitch(string fieldId)
            : this(fieldId, SwitchLabelTypeStyle.SwitchOnLabelStyle, SwitchLabelTypeStyle.SwitchOffLabelStyle, SwitchLabelTypeStyle.SwitchErrorLabelStyle)
        {
        }

        public LabeledSwitch(string fieldId, SwitchLabelTypeStyle labelOnTypeStyle, SwitchLabelTypeStyle labelOffTypeStyle, SwitchLabelTypeStyle labelErrorTypeStyle)
        {
            NonLinkedFieldId = fieldId;

            LabelOnTypeStyle = labelOnTypeStyle;
            LabelOffTypeStyle = labelOffTypeStyle;
            LabelErrorTypeStyle = labelErrorTypeStyle;

            SubLabelOnTypeStyle = SwitchLabelTypeStyle.SwitchOnSmallLabelStyle;
            SubLabelOffTypeStyle = SwitchLabelTypeStyle.SwitchOffSmallLabelStyle;
            SubLabelErrorTypeStyle = SwitchLabelTypeStyle.SwitchErrorSmallLabelStyle;

            Init(fieldId, labelOnTypeStyle, labelOffTypeStyle, labelErrorTypeStyle);

            if (mySwitch.IsToggled)
            {
                myLabel.TextColor = this.SetThemeColor;
                mySubLabel.TextColor = this.SetThemeColor;
            }
        }

        /// <summary>
        /// Creates throwaway Labels only to resolve a TextColor from a style, then copies those
        /// colours into spans. The first span is the translated NonLinkedFieldId, then a space,
        /// then the translated LinkedFieldId. The linked span takes the error colour only when
        /// inError is true and Value is false, and otherwise the theme colour.
        /// </summary>
        void setFormattedText()
        {
            
            if (IsFormatedText)
            {
                FormattedString oFormattedString = new FormattedString();
                Label lOnLabel = new Label { Style = this.Value ? IonStyles.GetSwitchLabelTypeStyle(this.LabelOnTypeStyle) : IonStyles.GetSwitchLabelTypeStyle(this.LabelOffTypeStyle) };
                if (this.Value && IsThemeColorOnLabel) lOnLabel.TextColor = this.SetThemeColor;

                Label lErrorLabel = new Label { Style = this.inError ? IonStyles.GetSwitchLabelTypeStyle(this.LabelErrorTypeStyle) : IonStyles.GetSwitchLabelTypeStyle(LabelOnTypeStyle) };
                if (!inError && IsThemeColorOnLabel) lErrorLabel.TextColor = this.SetThemeColor;

                oFormattedString.Spans.Add(new Span { Text = Internationalization.Translate(this.NonLinkedFieldId), ForegroundColor = lOnLabel.TextColor, FontFamily = this.myLabel.FontFamily });
                oFormattedString.Spans.Add(new Span { Text = " " });
                oFormattedString.Spans.Add(new Span { Text = Internationalization.Translate(this.LinkedFieldId), ForegroundColor = (this.inError && !Value) ? lErrorLabel.TextColor : this.SetThemeColor, FontFamily = this.myLabel.FontFamily });
                myLabel.FormattedText = oFormattedString;
                
            }           
        }

        /// <summary>
        /// The fieldId may hold a sub-label key after a "[]" separator: "A[]B" gives a label of
        /// Translate("A") and a visible sub-label of Translate("B"). "A" alone leaves the sub-label
        /// empty and hidden. The whole fieldId becomes the switch's StyleId and AutomationId.
        /// </summary>
        public void Init(string fieldId, SwitchLabelTypeStyle labelOnTypeStyle, SwitchLabelTypeStyle labelOffTypeStyle, SwitchLabelTypeStyle labelErrorTypeStyle)
        {
            string[] aSplitFieldId = fieldId.Split(new string[] {"[]"}, StringSplitOptions.None);

            LabelOnTypeStyle = labelOnTypeStyle;
            LabelOffTypeStyle = labelOffTypeStyle;
            LabelErrorTypeStyle = labelErrorTypeStyle;

            myLabel = new Label() { Text = Internationalization.Translate(aSplitFieldId[0]), Style = IonStyles.GetSwitchLabelTypeStyle(LabelOffTypeStyle), HorizontalOptions = LayoutOptions.FillAndExpand };
            mySubLabel = new Label() { Text = aSplitFieldId.Length > 1 ? Internationalization.Translate(aSplitFieldId[1]) : string.Empty, IsVisible = aSplitFieldId.Length > 1, Style = IonStyles.GetSwitchLabelTypeStyle(SubLabelOffTypeStyle), HorizontalOptions = LayoutOptions.StartAndExpand };
            mySwitch = new CustomSwitch { StyleId = fieldId, AutomationId = fieldId, Style = IonStyles.SwitchStyle };

            Grid oGrid = new Grid { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(0, 9, 0, 9), Margin = 0, ColumnSpacing = 10, BackgroundColor = IonColors.MainEntryBackgroundColor };
            // Column 0 takes the remaining width for the labels, and column 1 is only as wide as
            // the switch.
            oGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            oGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });                        
            oGrid.Children.Add(new StackLayout { Padding = new Thickness(0), Margin = new Thickness(0), Spacing = 0, Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand, Children = { myLabel, mySubLabel } });
            oGrid.Children.Add(mySwitch, 1, 0);

            Content = new StackLayout { Orientation = StackOrientation.Vertical, Children = { TopSeparator, oGrid }, Padding = 0, Margin = 0, Spacing = 0};
            // Starts every control in the off state, using the off styles set above.
            Value = false;
            Padding = new Thickness(0);
            Margin = new Thickness(0);
        }

        /// <summary>
        /// Write-only; true hides the separator above the row.
        /// </summary>
        public bool HiddenTopSeparator { set { TopSeparator.IsVisible = !value; } }

        public Color SetThemeColor
        {
            get { return mySwitch.SetThemeColor; }
            // Rebuilds the formatted text so its spans pick up the new colour right away.
            set { mySwitch.SetThemeColor = value; setFormattedText(); }
        }

        /// <summary>
        /// OnToggled only runs after this is called, and calling it twice subscribes the handler
        /// twice, so pair it with UnRegisterEvents.
        /// </summary>
        public virtual void RegisterEvents()
        {
            mySwitch.Toggled += OnToggled;
        }
        public virtual void UnRegisterEvents()
        {
            mySwitch.Toggled -= OnToggled;
        }

        public event EventHandler<EventArgs> CustomSwitchToggled;

        /// <summary>
        /// Setting Value here writes the same state back to the switch through propertyChanged. The
        /// off branch always forces SwitchOffLabelColor, while the on branch applies the theme
        /// colour only when IsThemeColorOnLabel is set. The ToggledEventArgs are passed through to
        /// subscribers.
        /// </summary>
        public void OnToggled(object sender, ToggledEventArgs e)
        {
            Value = mySwitch.IsToggled;

            
            if (Value)
            {
                myLabel.Style = IonStyles.GetSwitchLabelTypeStyle(LabelOnTypeStyle);
                mySubLabel.Style = IonStyles.GetSwitchLabelTypeStyle(SubLabelOnTypeStyle);
                if (IsThemeColorOnLabel)
                {
                    myLabel.TextColor = this.SetThemeColor;
                    mySubLabel.TextColor = this.SetThemeColor;
                }
            }
            else
            {
                myLabel.Style = IonStyles.GetSwitchLabelTypeStyle(LabelOffTypeStyle);
                mySubLabel.Style = IonStyles.GetSwitchLabelTypeStyle(SubLabelOffTypeStyle);
                myLabel.TextColor = IonColors.SwitchOffLabelColor;
                mySubLabel.TextColor = IonColors.SwitchOffLabelColor;

            }

            setFormattedText();
            OnCustomSwitchToggled(e);
        }

        /// <summary>
        /// Turns the switch on from code and also sets the switch's OnColor to the theme colour. If
        /// events are registered and the switch was off, setting IsToggled also fires Toggled and
        /// so runs OnToggled before the rest of this method. Subscribers get null event args.
        /// </summary>
        public void SetOnAndChangeColor()
        {
            mySwitch.IsToggled = true;
            Value = true;
            myLabel.Style = IonStyles.GetSwitchLabelTypeStyle(LabelOnTypeStyle);
            mySubLabel.Style = IonStyles.GetSwitchLabelTypeStyle(SubLabelOnTypeStyle);
            if (IsThemeColorOnLabel)
            {
                myLabel.TextColor = this.SetThemeColor;
                mySubLabel.TextColor = this.SetThemeColor;
            }
            mySwitch.OnColor = this.SetThemeColor;
            
            setFormattedText();
            OnCustomSwitchToggled(null);
        }

        /// <summary>
        /// Sets the switch and Value to switchvalue, false by default, without restyling. The
        /// labels change only if OnToggled runs from the switch's Toggled event. Subscribers get
        /// null event args.
        /// </summary>
        public void SetOff(bool switchvalue = false)
        {
            mySwitch.IsToggled = switchvalue;
            Value = switchvalue;
            OnCustomSwitchToggled(null);
        }

        public bool Value
        {
            get { return (bool)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Setting true applies the error styles to both labels. Setting false applies the on
        /// styles, plus the theme colour when IsThemeColorOnLabel is set. Either way the formatted
        /// text is rebuilt.
        /// </summary>
        public bool inError
        {
            get { return (bool)GetValue(inErrorProperty); }
            set
            {
                SetValue(inErrorProperty, value);
                
                if (value)
                {
                    myLabel.Style = IonStyles.GetSwitchLabelTypeStyle(LabelErrorTypeStyle);
                    mySubLabel.Style = IonStyles.GetSwitchLabelTypeStyle(SubLabelErrorTypeStyle);                    
                }
                else
                {
                    myLabel.Style = IonStyles.GetSwitchLabelTypeStyle(LabelOnTypeStyle);
                    mySubLabel.Style = IonStyles.GetSwitchLabelTypeStyle(SubLabelOnTypeStyle);
                    if (IsThemeColorOnLabel)
                    {
                        myLabel.TextColor = this.SetThemeColor;
                        mySubLabel.TextColor = this.SetThemeColor;
                    }
                }

                setFormattedText();
            }
        }

        /// <summary>
        /// A hidden control always passes and has its error cleared. Otherwise the result equals
        /// Value || mySwitch.IsButtonChecked: Value false with IsButtonChecked true is valid, and
        /// both false sets inError.
        /// </summary>
        public bool Validate()
        {
            if (!this.IsVisible)
            {
                inError = false;
                return true;
            }               
            var isValid = Value;

            if (mySwitch.IsButtonChecked) isValid = mySwitch.IsButtonChecked;

            inError = !isValid;
            return isValid;
        }

        protected virtual void OnCustomSwitchToggled(EventArgs e)
        {
            // The local copy makes the null check and the call use the same delegate list, even if
            // a handler unsubscribes in between.
            var handler = CustomSwitchToggled;
            if (handler != null)
            {                
                handler(this, e);
            }
        }
    }


    /// <summary>
    /// A Switch that carries a theme colour for the labels, and an IsButtonChecked flag that
    /// Validate counts as a valid answer even when the switch is off.
    /// </summary>
    public class CustomSwitch : Switch
    {
        public Color SetThemeColor;
        public bool IsButtonChecked = false;

    }  
}
