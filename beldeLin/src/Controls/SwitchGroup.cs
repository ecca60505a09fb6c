/*
 * Builds a vertical list of switches, one for each picker option, where each switch can hold its
 * own radio options and quantity slider. After SetOptions has built the switches and
 * RegisterEvents has hooked their toggles, every toggle runs FindValue. FindValue collects the
 * switches that are on into the two-way bindable Value and DictionaryValue lists and then raises
 * SelectionChanged. PickerOptions and LabeledSwitches are kept index-aligned, and FindValue and
 * SetInnerOptions depend on that alignment.
 */
using System;
using Xamarin.Forms;
using beldeLin.Styles;
using System.Collections.Generic;

namespace beldeLin.Controls
{
    /// <summary>
    /// One selected option as FindValue reports it; ToString returns strValue, so list displays
    /// show the option's value.
    /// </summary>
    public class SwitchWithRadioButtonSliderValue
    {
        public bool boolValue { get; set; }
        public string strValue { get; set; }

        public string strDescription { get; set; }

        public List<RadioButtonSliderValue> radiobuttonDictionaryValue { get; set; }

        public override string ToString()
        {
            return strValue;
        }
    }

    public class SwitchGroup : ContentView
    {
        public static BindableProperty ValueProperty = BindableProperty.Create<SwitchGroup, List<string>>(p => p.Value, new List<string> { }, propertyChanging: (bindable, oldvalue, newvalue) =>
        {

            var switchGroup = (SwitchGroup)bindable;
            switchGroup.Value = newvalue;


        }, defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Like Value, this defaults to TwoWay binding, so the lists that FindValue assigns flow
        /// back to the bound source.
        /// </summary>
        public static BindableProperty DictionaryValueProperty = BindableProperty.Create<SwitchGroup, List<SwitchWithRadioButtonSliderValue>>(p => p.DictionaryValue, new List<SwitchWithRadioButtonSliderValue> { }, propertyChanging: (bindable, oldvalue, newvalue) =>
        {

            var switchGroup = (SwitchGroup)bindable;
            switchGroup.DictionaryValue = newvalue;


        }, defaultBindingMode: BindingMode.TwoWay);


        List<PickerOption> PickerOptions;
        public List<LabeledSwitchWithRadioButtonGroupAndQtySlider> LabeledSwitches;
        StackLayout layout;
        public bool HiddenTopSeparator;
        SwitchLabelTypeStyle LabelOnTypeStyle;
        SwitchLabelTypeStyle LabelOffTypeStyle;
        SwitchLabelTypeStyle LabelErrorTypeStyle;
        SwitchLabelTypeStyle SubLabelOnTypeStyle;
        SwitchLabelTypeStyle SubLabelOffTypeStyle;
        SwitchLabelTypeStyle SubLabelErrorTypeStyle;

        public Color SetThemeColor;
        public string SetSelectedRadioImage;

        /// <summary>
        /// This constructor gives the sub-labels the small label styles.
        /// </summary>
        public SwitchGroup(SwitchLabelTypeStyle labelOnTypeStyle, SwitchLabelTypeStyle labelOffTypeStyle, SwitchLabelTypeStyle labelErrorTypeStyle)
        {
            LabelOnTypeStyle = labelOnTypeStyle;
            LabelOffTypeStyle = labelOffTypeStyle;
            LabelErrorTypeStyle = labelErrorTypeStyle;
            this.SubLabelOnTypeStyle = SwitchLabelTypeStyle.SwitchOnSmallLabelStyle;
            this.SubLabelOffTypeStyle = SwitchLabelTypeStyle.SwitchOffSmallLabelStyle;
            this.SubLabelErrorTypeStyle = SwitchLabelTypeStyle.SwitchErrorSmallLabelStyle;
            Init();
        }

        public SwitchGroup(SwitchLabelTypeStyle labelOnTypeStyle, SwitchLabelTypeStyle labelOffTypeStyle, SwitchLabelTypeStyle labelErrorTypeStyle, SwitchLabelTypeStyle sublabelOnTypeStyle, SwitchLabelTypeStyle sublabelOffTypeStyle, SwitchLabelTypeStyle sublabelErrorTypeStyle)
        {
            LabelOnTypeStyle = labelOnTypeStyle;
            LabelOffTypeStyle = labelOffTypeStyle;
            LabelErrorTypeStyle = labelErrorTypeStyle;
            this.SubLabelOnTypeStyle = sublabelOnTypeStyle;
            this.SubLabelOffTypeStyle = sublabelOffTypeStyle;
            this.SubLabelErrorTypeStyle = sublabelErrorTypeStyle;
            Init();
        }

        /// <summary>
        /// Creates the option lists and the zero-spacing stack that holds the switches. Both
        /// constructors call it, and it must run before SetOptions, which adds to these lists.
        /// </summary>
        public void Init()
        {
            PickerOptions = new List<PickerOption>();
            LabeledSwitches = new List<LabeledSwitchWithRadioButtonGroupAndQtySlider>();
            layout = new StackLayout()
            {
                Spacing = 0,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
            };
            Content = layout;
            Margin = new Thickness(0);
            Padding = new Thickness(0);
            HorizontalOptions = LayoutOptions.FillAndExpand;
        }

        /// <summary>
        /// Replaces all switches with one per option, in option order. Theme color, radio image and
        /// HiddenTopSeparator are copied at creation, so they must be set beforehand. Toggle events
        /// are not hooked here; call RegisterEvents afterwards.
        /// </summary>
        public void SetOptions(List<PickerOption> pickerOptions)
        {

            // Detaches handlers from the old switches while the list still holds them, then
            // empties the list.
            ClearOptions();
            // The caller's list is stored as given, and FindValue later indexes it in step with
            // LabeledSwitches.
            this.PickerOptions = pickerOptions;

            foreach (PickerOption p in PickerOptions)
            {
                LabeledSwitches.Add(new LabeledSwitchWithRadioButtonGroupAndQtySlider(p.Description, LabelOnTypeStyle, LabelOffTypeStyle, LabelErrorTypeStyle) { SetThemeColor = SetThemeColor, SetSelectedRadioImage = SetSelectedRadioImage });
            }

            if (LabeledSwitches.Count > 0)
            {
                // Only the first switch gets the separator setting.
                LabeledSwitches[0].HiddenTopSeparator = HiddenTopSeparator;
            }


            foreach (LabeledSwitchWithRadioButtonGroupAndQtySlider ls in LabeledSwitches)
            {
                layout.Children.Add(ls);
            }
        }

        /// <summary>
        /// idx is a position in the options passed to SetOptions; an index outside LabeledSwitches
        /// throws.
        /// </summary>
        public void SetInnerOptions(int idx, List<PickerOption> pickerOptions, bool withSlider, string sliderCaption, string sliderUnits, string sliderHolder, Color themeColor, int sliderMin, int sliderMax)
        {
            LabeledSwitches[idx].SetOptions(pickerOptions, withSlider, sliderCaption, sliderUnits, sliderHolder, themeColor, sliderMin, sliderMax);
        }


        public void SetOff()
        {
            for (int i = 0; i < LabeledSwitches.Count; i++)
            {
                LabeledSwitches[i].SetOff(false);
            }
        }


        public List<string> Value
        {
            get { return (List<string>)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }


        public List<SwitchWithRadioButtonSliderValue> DictionaryValue
        {
            get { return (List<SwitchWithRadioButtonSliderValue>)GetValue(DictionaryValueProperty); }
            set { SetValue(DictionaryValueProperty, value); }
        }



        /// <summary>
        /// Each switch's radio group computes its value first, so the DictionaryValue read below is
        /// current. For example, with options A, B and C where only B is on, Value becomes
        /// [B.Value] and DictionaryValue holds one entry for B with boolValue true. With no switch
        /// on, both become empty lists. Fresh lists are assigned on every call.
        /// </summary>
        public void FindValue()
        {
            foreach (LabeledSwitchWithRadioButtonGroupAndQtySlider ls in LabeledSwitches)
            {
                ls.myRadioButtonOptions.FindValue();
            }

            var options = new List<string>();
            var dicOptions = new List<SwitchWithRadioButtonSliderValue>();

            // The loop runs over PickerOptions and reads LabeledSwitches at the same index, so the
            // two lists must stay the same length and order.
            for (int i = 0; i < PickerOptions.Count; i++)
            {
                if (LabeledSwitches[i].Value)
                {
                    options.Add(PickerOptions[i].Value);
                    dicOptions.Add(new SwitchWithRadioButtonSliderValue() { strValue = PickerOptions[i].Value, strDescription = PickerOptions[i].Description, boolValue = LabeledSwitches[i].Value, radiobuttonDictionaryValue = LabeledSwitches[i].DictionaryValue });
                }
            }

            Value = options;
            DictionaryValue = dicOptions;
        }

        /// <summary>
        /// Must unregister before Clear, because once the list is emptied the old switches'
        /// handlers can no longer be detached.
        /// </summary>
        public void ClearOptions()
        {
            UnRegisterEvents();
            layout.Children.Clear();
            LabeledSwitches.Clear();
        }

        /// <summary>
        /// Values are recomputed before the event fires, so SelectionChanged subscribers read the
        /// updated Value and DictionaryValue.
        /// </summary>
        void OnCustomSwitchToggled(object sender, EventArgs e)
        {
            FindValue();
            OnSelectionChanged();
        }

        protected void OnSelectionChanged()
        {
            // Subscribers receive null event args and should read Value or DictionaryValue
            // instead.
            SelectionChanged?.Invoke(this, null);
        }

        public event EventHandler<System.EventArgs> SelectionChanged;

        /// <summary>
        /// Calling this twice without UnRegisterEvents attaches the toggle handler twice, and then
        /// FindValue and SelectionChanged run twice per toggle.
        /// </summary>
        public void RegisterEvents()
        {
            foreach (LabeledSwitchWithRadioButtonGroupAndQtySlider ls in LabeledSwitches)
            {
                // An exception from one switch is swallowed, and the loop goes on with the next
                // switch.
                try
                {
                    ls.RegisterEvents();
                    ls.CustomSwitchToggled += OnCustomSwitchToggled;
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// This mirrors RegisterEvents, including its empty catch around each switch.
        /// </summary>
        public void UnRegisterEvents()
        {
            foreach (LabeledSwitchWithRadioButtonGroupAndQtySlider ls in LabeledSwitches)
            {
                try
                {
                    ls.UnRegisterEvents();
                    ls.CustomSwitchToggled -= OnCustomSwitchToggled;
                }
                catch
                {

                }
            }
        }
    }
}
