/*
 * Declares the members a picker control exposes: accessory flags, options, validation, event
 * wiring and focus, plus events for date selection and accessory clicks.
 */
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using System.Collections.Generic;

namespace beldeLin.Controls
{
    public interface IPicker
    {
        /// <summary>
        /// withPrev, withNext, withDone and two more members have setters only, so code holding an
        /// IPicker cannot read them back.
        /// </summary>
        bool withPrev { set; }
        bool withNext { set; }
        bool withDone { set; }
        Color KeyboardAccesoryThemeColor { set; }
        int Tag { get; set; }
        bool withPlaceHolder { get; set; }
        bool inError { get; set; }
        bool HiddenTopSeparator { set; }
        void SetPickerOptions(List<PickerOption> _options);
        string Description { get; set; }

        event EventHandler<System.EventArgs> PickerDateSelected;

        DateTime UnselectedDateValue { get; set; }
        bool inTriggerInit { get; set; }

        /// <summary>
        /// Calls made through IPicker use these defaults, whatever an implementation declares:
        /// Validate() passes false and UnValidate() passes true.
        /// </summary>
        bool Validate(bool Optional = false);


        bool UnValidate(bool Optional = true);

        void RegisterEvents();
        void UnRegisterEvents();
        event EventHandler<AccessoryEventArgs> AccessoryClickedEvent;
        void SetFocus();
        double Y { get; }
    }
}
