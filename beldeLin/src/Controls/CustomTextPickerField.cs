/*
 * A Xamarin.Forms Picker subclass that exposes error, entered, init-trigger and value state as
 * bindable properties. Writing to keyboardOption raises AccessoryClickedEvent, tagged with the
 * field's Tag. Every bindable property here binds two-way by default, so a bound view model sees
 * changes made by the control. The plain fields and auto-properties hold styling and accessory-bar
 * settings for code that reads them.
 */
using System;
using beldeLin.Styles;
using Xamarin.Forms;

namespace beldeLin.Controls {
    public class CustomTextPickerField : Picker {
        public PickerFieldTypeStyle PickerTypeStyle;
        public Color KeyboardAccesoryThemeColor;
        /// <summary>
        /// Defaults to false and binds two-way unless a binding says otherwise. The change callback
        /// writes the new value back through the inError setter.
        /// </summary>
        public static BindableProperty inErrorProperty = BindableProperty.Create<CustomTextPickerField, bool>(p => p.inError, false, BindingMode.TwoWay, null, null, (bindable, oldvalue, newvalue) => {
            var cEntry = (CustomTextPickerField)bindable;
            cEntry.inError = newvalue;
        }, null, null);
        public static BindableProperty inTriggerInitProperty = BindableProperty.Create<CustomTextPickerField, bool>(p => p.inTriggerInit, false, BindingMode.TwoWay, null, null, (bindable, oldvalue, newvalue) => {
            var cEntry = (CustomTextPickerField)bindable;
            cEntry.inTriggerInit = newvalue;
        }, null, null);
        /// <summary>
        /// The string properties here start as string.Empty, not null, so readers of selectedValue,
        /// Value and SelectedDisplayValue get an empty string until something is set.
        /// </summary>
        public static BindableProperty selectedValueProperty = BindableProperty.Create<CustomTextPickerField, string>(p => p.selectedValue, string.Empty, BindingMode.TwoWay, null, null, (bindable, oldvalue, newvalue) => {
            var cEntry = (CustomTextPickerField)bindable;
            cEntry.selectedValue = newvalue;
        }, null, null);
        public static BindableProperty ValueProperty = BindableProperty.Create<CustomTextPickerField, string>(p => p.Value, string.Empty, BindingMode.TwoWay, null, null, (bindable, oldvalue, newvalue) => {
            var cEntry = (CustomTextPickerField)bindable;
            cEntry.Value = newvalue;
        }, null, null);
        public static BindableProperty SelectedDisplayValueProperty = BindableProperty.Create<CustomTextPickerField, string>(p => p.SelectedDisplayValue, string.Empty, BindingMode.TwoWay, null, null, (bindable, oldvalue, newvalue) => {
            var cEntry = (CustomTextPickerField)bindable;
            cEntry.SelectedDisplayValue = newvalue;
        }, null, null);
        public static BindableProperty inEnteredProperty = BindableProperty.Create<CustomTextPickerField, bool>(p => p.inEntered, false, BindingMode.TwoWay, null, null, (bindable, oldvalue, newvalue) => {
            var cEntry = (CustomTextPickerField)bindable;
            cEntry.inEntered = newvalue;
        }, null, null);

        public bool inError {
            get { return (bool)GetValue(inErrorProperty); }
            set { SetValue(inErrorProperty, value); }
        }

        public bool inTriggerInit {
            get { return (bool)GetValue(inTriggerInitProperty); }
            set { SetValue(inTriggerInitProperty, value); }
        }

        public string selectedValue {
            get { return (string)GetValue(selectedValueProperty); }
            set { SetValue(selectedValueProperty, value); }
        }

        public string Value {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public string SelectedDisplayValue {
            get { return (string)GetValue(SelectedDisplayValueProperty); }
            set { SetValue(SelectedDisplayValueProperty, value); }
        }

        public bool inEntered {
            get { return (bool)GetValue(inEnteredProperty); }
            set { SetValue(inEnteredProperty, value); }
        }

        public event EventHandler<AccessoryEventArgs> AccessoryClickedEvent;

        public bool withPrev { get; set; }
        public bool withNext { get; set; }
        public bool withDone { get; set; }
        /// <summary>
        /// Copied into EntryTag of every accessory event, so a handler shared by several fields can
        /// tell which field raised it.
        /// </summary>
        public int Tag { get; set; }
        public bool WithPlaceHolder { get; set; }

        public string placeHolderText { get; set; }

        public string NotSelected { get; set; }

        /// <summary>
        /// Write-only trigger: the assigned button is not stored, only forwarded to
        /// AccessoryClickedEvent subscribers together with Tag. With no subscribers the assignment
        /// has no effect.
        /// </summary>
        public AccessoryButton keyboardOption {
            set {
                // The handler is copied to a local before the null check, so a subscriber removed
                // between the check and the call cannot cause a call on null.
                var handler = AccessoryClickedEvent;
                if (handler != null) {
                    var args = new AccessoryEventArgs { AccessoryCommand = value, EntryTag = Tag };
                    handler(this, args);
                }
            }
        }
    }
}
