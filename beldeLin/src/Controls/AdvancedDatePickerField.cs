/*
 * Wraps one of three date controls behind a single view and forwards its value, validation, focus
 * and events to it. The constructor picks the control: a masked text entry, a calendar-style date
 * picker, or a text picker filled with one option per day between two dates. It records that
 * choice in advancedDatePickerFieldMainChild. Value reads and writes by trying a cast to each
 * control type in turn, so only the held type takes effect, and the list form maps its selected
 * text back to a date through Dates. ChangeMinMaxDates rebuilds that list with the same ordering
 * rule, and on Android hiding the view resets the selection.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using beldeLin.Styles;
namespace beldeLin.Controls
{
    public class AdvancedDatePickerField : ContentView
	{
		/// <summary>
		/// The wrapped control, set once by a constructor and shown as Content; every forwarding
		/// member below reads through it.
		/// </summary>
		public IPicker DatePickerObj;
        /// <summary>
        /// Pairs each formatted day string with its DateTime for the list form, and the Value
        /// getter looks up the picker's current text here. Rebuilt by the constructor's list branch
        /// and by ChangeMinMaxDates.
        /// </summary>
        List<DateOption> Dates;
        private string PickerDateFormat = "PickerDateFormat";
        private string PickerDateShortFormat = "PickerDateShortFormat";
        /// <summary>
        /// A key passed through Languages.Internationalization.Translate before each use as a
        /// DateTime format string.
        /// </summary>
        string dateFormat;
        /// <summary>
        /// When true, list options run from the latest day down to the earliest.
        /// </summary>
        private bool OrderDescendent = false;
        /// <summary>
        /// Records which concrete control DatePickerObj holds, so the hide handler can cast to the
        /// right type.
        /// </summary>
        public AdvancedDatePickerFieldMainChild advancedDatePickerFieldMainChild;

        /// <summary>
        /// Always builds the calendar-style DatePickerField, with no minimum or maximum date set
        /// here.
        /// </summary>
        public AdvancedDatePickerField (string fieldId , PickerFieldTypeStyle typeStyle, PickerFieldTypeStyle typeErrorStyle, PickerFieldTypeViewStyle typeViewStyle, string _dateFormat, bool withCaption = true )
        {
            dateFormat = _dateFormat;
            DatePickerObj = new DatePickerField(fieldId, typeStyle, typeErrorStyle, typeViewStyle, dateFormat, withCaption);
            advancedDatePickerFieldMainChild = AdvancedDatePickerFieldMainChild.IsDatePickerField;
            this.Content = (View)DatePickerObj;
        }

        /// <summary>
        /// EntryMaskedDate takes priority over CalendarDate; the list form is used only when both
        /// are false. The forms' other date options (minToday to UseExtendedYearsMonts) leave
        /// the choices as MinimumDate and MaximumDate give them.
        /// </summary>
        public AdvancedDatePickerField(string fieldId, PickerFieldTypeStyle typeStyle, PickerFieldTypeStyle typeErrorStyle, PickerFieldTypeViewStyle typeViewStyle, DateTime MinimumDate, DateTime MaximumDate, string _dateFormat, bool withCaption = true, bool CalendarDate = true, bool _OrderDescendent = false, bool EntryMaskedDate = false,
            bool minToday = false, bool futureAllowed = true, bool showPastFutureDialog = false, bool acceptEmpty = false, bool showFullDateOptions = true, bool createTodayDateButton = false, bool createNoDateButton = false, bool createTodayDate2Days = false, bool UseExtendedYearsMonts = false)
        {
            OrderDescendent = _OrderDescendent;
            dateFormat = _dateFormat;
            if (EntryMaskedDate)
            {
                this.DatePickerObj = new TextEntryFieldDate(fieldId, EntryFieldTypeStyle.FieldEntryStyle, EntryFieldTypeStyle.FieldEntryErrorStyle, EntryFieldTypeViewStyle.FieldEntryViewStyle,
                    withCaption, false, "", "")
                {
                    MinimumDate = MinimumDate,
                    MaximumDate = MaximumDate,
                    DateFormat = dateFormat
                };
                advancedDatePickerFieldMainChild = AdvancedDatePickerFieldMainChild.IsTextEntryFieldDate;
            }
            else if (!CalendarDate)
            {
                DatePickerObj = new TextPickerField(fieldId, typeStyle, typeErrorStyle, typeViewStyle, withCaption);
                advancedDatePickerFieldMainChild = AdvancedDatePickerFieldMainChild.IsTextPickerField;
                // Index 0 is a blank option with empty text and value, and the day options follow
                // it. Dates holds only the days, so it is one entry shorter than the option list.
                List<PickerOption> lstOptions = new List<PickerOption>();
                Dates = new List<DateOption>();
                lstOptions.Add(new PickerOption() { Description = "", Value = "" });
                // Example: MinimumDate 1 Jan and MaximumDate 3 Jan give "", 3 Jan, 2 Jan, 1 Jan
                // when descending and "", 1 Jan, 2 Jan, 3 Jan otherwise. A minimum later than the
                // maximum leaves only the blank option.
                if (OrderDescendent)
                {
                    // Stepping keeps the start value's time of day. For example, from 3 Jan 09:00
                    // down to a minimum of 1 Jan 10:00, the step 1 Jan 09:00 is below the minimum
                    // and is left out.
                    for (DateTime dat = MaximumDate; dat >= MinimumDate; dat = dat.AddDays(-1))
                    {
                        // Description and Value are the same translated-format string, and this
                        // text is what the Value getter matches against Dates.
                        lstOptions.Add(new PickerOption() { Description = dat.ToString(Languages.Internationalization.Translate(dateFormat)), Value = dat.ToString(Languages.Internationalization.Translate(dateFormat)) });
                        Dates.Add(new DateOption { strDate = dat.ToString(Languages.Internationalization.Translate(dateFormat)), dteDate = dat });
                    }
                }
                else
                {
                    for (DateTime dat = MinimumDate; dat <= MaximumDate; dat = dat.AddDays(1))
                    {
                        lstOptions.Add(new PickerOption() { Description = dat.ToString(Languages.Internationalization.Translate(dateFormat)), Value = dat.ToString(Languages.Internationalization.Translate(dateFormat)) });
                        Dates.Add(new DateOption { strDate = dat.ToString(Languages.Internationalization.Translate(dateFormat)), dteDate = dat });
                    }
                }

                DatePickerObj.SetPickerOptions(lstOptions);
            }
            else
            {
                this.DatePickerObj = new DatePickerField(fieldId, typeStyle, typeErrorStyle, typeViewStyle, dateFormat, withCaption)
                {
                    MinDate = MinimumDate,
                    MaxDate = MaximumDate
                };
                advancedDatePickerFieldMainChild = AdvancedDatePickerFieldMainChild.IsDatePickerField;
            }

            this.Content = (View)DatePickerObj;
        }

        /// <summary>
        /// Acts only on Android and only when IsVisible becomes false, putting the held control
        /// back to its unselected value so a hidden field keeps no choice.
        /// </summary>
        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (Device.RuntimePlatform == Device.Android)
            {
                if (propertyName == "IsVisible")
                {
                    if (!this.IsVisible)
                    {
                        try
                        {
                            // Each branch casts by the recorded kind, so the cast matches the
                            // control the constructor built.
                            switch (advancedDatePickerFieldMainChild)
                            {
                                case AdvancedDatePickerFieldMainChild.IsDatePickerField:
                                    ((DatePickerField)DatePickerObj).Value = ((DatePickerField)DatePickerObj).UnselectedDateValue;
                                    // Also writes through this class's Value setter, which tries
                                    // every control type in turn.
                                    Value = UnselectedDateValue;
                                    break;
                                case AdvancedDatePickerFieldMainChild.IsTextEntryFieldDate:
                                    ((TextEntryFieldDate)DatePickerObj).Value = ((TextEntryFieldDate)DatePickerObj).UnselectedDateValue;
                                    Value = UnselectedDateValue;
                                    break;
                                case AdvancedDatePickerFieldMainChild.IsTextPickerField:
                                    // A text picker whose title is exactly "Requested Delivery
                                    // Date" keeps its selection; any other text picker goes back
                                    // to index 0, the blank option.
                                    if (((TextPickerField)DatePickerObj).myPickerField.Title == "Requested Delivery Date") { }
                                    else
                                    {
                                        ((TextPickerField)DatePickerObj).myPickerField.SelectedIndex = 0;
                                        Value = UnselectedDateValue;
                                    }
                                    break;
                            }
                        }
                        catch (Exception f)
                        {
                            // Exceptions from the reset are caught here and not rethrown, so
                            // hiding the view does not fail because of them.
                            string s = f.Message + "\n" + f.StackTrace;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Applies new bounds to whichever control is held: each attempt casts to one type and a
        /// failed cast is caught, so only the matching call runs. The day list and Dates are
        /// rebuilt on every call, but the options reach the picker only when a TextPickerField is
        /// held.
        /// </summary>
        public void ChangeMinMaxDates(DateTime _mindate, DateTime _maxdate)
        {
            try { ((DatePickerField)DatePickerObj).ChangeMinMaxDates(_mindate, _maxdate); } catch { }
            try { ((TextEntryFieldDate)DatePickerObj).ChangeMinMaxDates(_mindate, _maxdate); } catch { }
            try
            {
                List<PickerOption> lstOptions = new List<PickerOption>();
                // Dates is replaced here for every control type, before the cast that may fail.
                Dates = new List<DateOption>();
                lstOptions.Add(new PickerOption() { Description = "", Value = "" });
                // Uses the same ordering rule and blank first option as the constructor's list
                // branch, so the picker's index 0 stays the empty choice.
                if (OrderDescendent)
                {
                    for (DateTime dat = _maxdate; dat >= _mindate; dat = dat.AddDays(-1))
                    {
                        lstOptions.Add(new PickerOption() { Description = dat.ToString(Languages.Internationalization.Translate(dateFormat)), Value = dat.ToString(Languages.Internationalization.Translate(dateFormat)) });
                        Dates.Add(new DateOption { strDate = dat.ToString(Languages.Internationalization.Translate(dateFormat)), dteDate = dat });
                    }
                }
                else
                {
                    for (DateTime dat = _mindate; dat <= _maxdate; dat = dat.AddDays(1))
                    {
                        lstOptions.Add(new PickerOption() { Description = dat.ToString(Languages.Internationalization.Translate(dateFormat)), Value = dat.ToString(Languages.Internationalization.Translate(dateFormat)) });
                        Dates.Add(new DateOption { strDate = dat.ToString(Languages.Internationalization.Translate(dateFormat)), dteDate = dat });
                    }
                }


                ((TextPickerField)DatePickerObj).SetPickerOptions(lstOptions);
            }
            catch { }
        }
        /// <summary>
        /// Works only when the masked text entry is held; for the other two forms the cast throws
        /// InvalidCastException to the caller.
        /// </summary>
        public string TextValue {
            get
            {
                return ((TextEntryFieldDate)DatePickerObj).TextValue;
            }
        }
        /// <summary>
        /// The getter tries the entry first, then the calendar picker, and each cast throws on the
        /// wrong type. The list form then looks up its Description in Dates, and if that lookup or
        /// cast throws, the result is UnselectedDateValue.
        /// </summary>
        public DateTime Value {
			get
			{
				DateTime dtDate;
				try { dtDate = ((TextEntryFieldDate)DatePickerObj).Value; }
				catch
				{
					try { dtDate = ((DatePickerField)DatePickerObj).Value; }
					catch
					{
						try
						{
                            // Matches on formatted text, so two days that format to the same text
                            // resolve to the first one in Dates.
                            dtDate = Dates.Find(xd => xd.strDate == ((TextPickerField)DatePickerObj).Description).dteDate;
                        }
                        catch { dtDate = UnselectedDateValue; }           
					}
				}
				return dtDate;
			}
			// All three writes are attempted and failed casts are caught, so only the held type
			// changes. For the list form, UnselectedDateValue is written as an empty string and
			// any other date as text in the same translated format as the options.
			set
			{
                try { ((TextEntryFieldDate)DatePickerObj).Value = value; }
				catch { }
				try { ((DatePickerField)DatePickerObj).Value = value; }
				catch { }
				try
				{
                    if (value == UnselectedDateValue) ((TextPickerField)DatePickerObj).Value = string.Empty;
                    else ((TextPickerField)DatePickerObj).Value = value.ToString(Languages.Internationalization.Translate(dateFormat));
                }
				catch { }

			}
		} 
		/// <summary>
		/// Forwarded to the held control; the Value members and the hide handler compare against
		/// this value and write it.
		/// </summary>
		public DateTime UnselectedDateValue {
			get
			{
				return DatePickerObj.UnselectedDateValue;
			}
			set
			{
				DatePickerObj.UnselectedDateValue = value;
			}
		}		   
		public double Y {
			get
			{
				return DatePickerObj.Y;
			}
		} 
        public bool withPrev
        {
            set
            {
                DatePickerObj.withPrev = value;
            }
        }
        public bool withNext
        {
            set
            {
                DatePickerObj.withNext = value;
            }
        }  
        public bool withDone
		{
			set
			{
				DatePickerObj.withDone = value;
			}
		} 
        public Color KeyboardAccesoryThemeColor
        {
            set
            {
                DatePickerObj.KeyboardAccesoryThemeColor = value;
            }
        } 
        public bool withPlaceHolder
        {
            set
            {
                DatePickerObj.withPlaceHolder = value;
            }
        }  
        public int Tag {
            get
            {
                return DatePickerObj.Tag;
            }
            set
            {
                DatePickerObj.Tag = value;
            }
        }  
        public bool inTriggerInit
        {
            get
            {
                return DatePickerObj.inTriggerInit;
            }
            set
            {
                DatePickerObj.inTriggerInit = value;
            }
        }  
        public bool inError
		{
			get
			{
				return DatePickerObj.inError;
			}
			set
			{
				DatePickerObj.inError = value;
			}
		} 
        public bool HiddenTopSeparator {
            set
            {
                DatePickerObj.HiddenTopSeparator = value;
            }
        }   
        public string Description {
            get
            {
                return DatePickerObj.Description;
            }
            set
            {
                DatePickerObj.Description = value;
            }
        }  
        /// <summary>
        /// A hidden field counts as valid without asking the control, and inError is set to the
        /// opposite of the result.
        /// </summary>
        public bool Validate(bool Optional = false) {
			bool bRet = (IsVisible ? DatePickerObj.Validate(Optional) : true);
			inError = !bRet;
			return bRet;
		} 
		/// <summary>
		/// Clears the control's error state (passing true) and inError, and always returns true.
		/// </summary>
		public bool UnValidate() {
			bool bRet = true;
			DatePickerObj.UnValidate(true);
			inError = false;
			return bRet;
		} 
        public void SetFocus() {
			DatePickerObj.SetFocus();
        }
        /// <summary>
        /// Call before use and pair with UnRegisterEvents. The inner control's events are relayed
        /// through this view's own events, with this view as sender; calling it twice attaches the
        /// handlers twice.
        /// </summary>
        public void RegisterEvents()
        {
            DatePickerObj.RegisterEvents();
            DatePickerObj.AccessoryClickedEvent += OnAccessoryClickedEvent;
            DatePickerObj.PickerDateSelected += OnDateSelectedEvent;
        }
        public void UnRegisterEvents()
        {
            DatePickerObj.UnRegisterEvents();
            DatePickerObj.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            DatePickerObj.PickerDateSelected -= OnDateSelectedEvent;
        }
        public event EventHandler<AccessoryEventArgs> AccessoryClickedEvent;
        /// <summary>
        /// Re-raises the inner accessory click with the same args, changing only the sender.
        /// </summary>
        public void OnAccessoryClickedEvent(object sender, AccessoryEventArgs e)
        {
            EventHandler<AccessoryEventArgs> handler = this.AccessoryClickedEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        public event EventHandler<EventArgs> DateSelectedEvent;
        /// <summary>
        /// Re-raises the inner date selection with the same args, changing only the sender.
        /// </summary>
        public void OnDateSelectedEvent(object sender, EventArgs e)
        {
            EventHandler<EventArgs> handler = DateSelectedEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }


    }
}
