/*
 * Builds a composite toggle in which a LabeledSwitch sits above a RadioButtonGroup in a vertical
 * stack. The group's visibility is bound one-way to the switch's Value, so the options appear only
 * while the switch is on. After the owner calls RegisterEvents, every switch toggle resets the
 * group through its SetOff and is then re-raised as this control's CustomSwitchToggled. Option
 * setup, theme colour and the selected values are passed straight through to the two inner
 * controls.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using beldeLin;
using beldeLin.Styles;

namespace beldeLin.Controls
{
    public class LabeledSwitchWithRadioButtonGroupAndQtySlider : ContentView
    {
        public event EventHandler<EventArgs> CustomSwitchToggled;
        LabeledSwitch mySwitch;
        public RadioButtonGroup myRadioButtonOptions;
        List<iOnHealingDataEntities.LookupItem> productOptions = new List<iOnHealingDataEntities.LookupItem>();

        public LabeledSwitchWithRadioButtonGroupAndQtySlider(string fieldId,
                                                             SwitchLabelTypeStyle labelOnTypeStyle,
                                                             SwitchLabelTypeStyle labelOffTypeStyle,
                                                             SwitchLabelTypeStyle labelErrorTypeStyle)
        {
            mySwitch = new LabeledSwitch(fieldId, labelOnTypeStyle, labelOffTypeStyle, labelErrorTypeStyle);
            myRadioButtonOptions = new RadioButtonGroup(RadioButtonLabelTypeStyle.RadioButtonOnLabelStyle,
                                                        RadioButtonLabelTypeStyle.RadioButtonOffLabelStyle,
                                                        RadioButtonLabelTypeStyle.RadioButtonErrorLabelStyle);
            // The binding below resolves its path against the switch, not against any inherited
            // context, so visibility follows the switch's own Value.
            myRadioButtonOptions.BindingContext = mySwitch;
            // OneWay: the switch drives the group's visibility, and hiding the group never writes
            // back to the switch.
            myRadioButtonOptions.SetBinding(VisualElement.IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay));

            StackLayout layout = new StackLayout { Orientation = StackOrientation.Vertical, Padding = 0, Margin = 0, Spacing = 0 };
            layout.Children.Add(mySwitch);
            layout.Children.Add(myRadioButtonOptions);
            Content = layout;
            Padding = 0;
            Margin = 0;
        }

        /// <summary>
        /// Colour and slider settings (caption, units, holder, min, max) are forwarded unchanged to
        /// the radio group.
        /// </summary>
        public void SetOptions(List<PickerOption> pickerOptions, bool withSlider, string sliderCaption, string sliderUnits, string sliderHolder, Color themeColor, int sliderMin, int sliderMax)
        {
            myRadioButtonOptions.ThemeColor = themeColor;
            myRadioButtonOptions.SetOptions(pickerOptions, withSlider, sliderCaption, sliderUnits, sliderHolder, sliderMin, sliderMax);
        }

        public bool HiddenTopSeparator
        {
            set { mySwitch.HiddenTopSeparator = value; }
        }

        public Color SetThemeColor
        {
            get { return mySwitch.SetThemeColor; }
            set { mySwitch.SetThemeColor = value; }
        }

        /// <summary>
        /// Reads and writes the group's SelectedColorTheme string.
        /// </summary>
        public string SetSelectedRadioImage
        {
            get { return myRadioButtonOptions.SelectedColorTheme; }
            set { myRadioButtonOptions.SelectedColorTheme = value; }
        }

        public bool Value
        {
            set { mySwitch.Value = value; }
            get { return mySwitch.Value; }
        }

        /// <summary>
        /// Returns the list the group exposes, with nothing wrapped here.
        /// </summary>
        public List<RadioButtonSliderValue> DictionaryValue
        {
            get { return myRadioButtonOptions.DictionaryValue; }
        }

        /// <summary>
        /// Passes the requested state to the switch's own SetOff and then assigns Value as well;
        /// with the default argument the switch ends up off.
        /// </summary>
        public void SetOff(bool switchvalue = false)
        {
            mySwitch.SetOff(switchvalue);
            Value = switchvalue;
        }

        /// <summary>
        /// Runs for toggles in both directions: the group is reset first, then the event is
        /// re-raised with this control as sender.
        /// </summary>
        public void OnSwitchToogled(object sender, EventArgs e)
        {
            if (myRadioButtonOptions != null)
            {
                myRadioButtonOptions.SetOff();
            }
            OnCustomSwitchToggled(e);
        }

        /// <summary>
        /// Not called by the constructor, so the owner must call it; calling it twice subscribes
        /// OnSwitchToogled twice and doubles every notification.
        /// </summary>
        public virtual void RegisterEvents()
        {
            if (mySwitch != null)
            {
                mySwitch.RegisterEvents();
                mySwitch.CustomSwitchToggled += OnSwitchToogled;
            }
            if (myRadioButtonOptions != null)
            {
                myRadioButtonOptions.RegisterEvents();
            }
        }
        public virtual void UnRegisterEvents()
        {
            if (mySwitch != null)
            {
                mySwitch.UnRegisterEvents();
                mySwitch.CustomSwitchToggled -= OnSwitchToogled;
            }
            if (myRadioButtonOptions != null)
            {
                myRadioButtonOptions.UnRegisterEvents();
            }
        }

        /// <summary>
        /// Copying the delegate to a local keeps an unsubscribe between the null check and the call
        /// from causing a null invocation.
        /// </summary>
        protected virtual void OnCustomSwitchToggled(EventArgs e)
        {
            EventHandler<EventArgs> handler = CustomSwitchToggled;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
