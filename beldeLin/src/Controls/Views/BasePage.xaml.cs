/*
 * Supplies a shared base page for the app's screens. It holds resource-key constants, scrolls to
 * the first field in error, moves focus between form fields from a keyboard accessory bar, shows
 * popups and gets photos from the camera or gallery. Each popup method follows one pattern: it
 * resets a static flag on AppSettings, pushes a popup on the main thread, then polls every 20 ms
 * until the popup's own code changes that flag, so an awaiting caller resumes only after the user
 * answers. Handlers are attached in OnAppearing and detached in OnDisappearing, so scrollView and
 * the toolbar item must exist before the page appears for their handlers to be attached.
 * Subclasses fill EntriesList and call AssignTagId so that accessory navigation can walk the list
 * by tag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;


using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;

using Plugin.Media;
using Plugin.Permissions;

using beldeLin.Utilities.AppSettings;
using beldeLin.Utilities.FileIO;
using beldeLin.Controls.Controls;
using beldeLin.Languages;
using beldeLin.Styles;
using Color = Xamarin.Forms.Color;
using Plugin.Media.Abstractions;
using Settings = beldeLin.Utilities.AppSettings.AppSettings;
using AppId = beldeLin.Utilities.AppId;
using StringEnum = beldeLin.Utilities.AppId.StringEnum;

namespace beldeLin.Controls.Views
{
    /// <summary>
    /// Derived pages override the empty virtual hooks (layout, clear, bar-item click, keyboard,
    /// resize) and inherit the helpers. The page keeps its navigation, scroll and form state in
    /// public fields that subclasses set directly.
    /// </summary>
    public class BasePage : CustomContentPage
    {
        #region Const resource strings
        /// <summary>
        /// Each constant's value equals its own name. The strings are lookup keys: some methods
        /// here pass them to Internationalization.Translate, and others hand them to popups
        /// unchanged.
        /// </summary>
        public const string ValidationTitle = "ValidationTitle";
        public const string ValidationMessage = "ValidationMessage";
        public const string SubmitErrorValidationMessage = "SubmitErrorValidationMessage";
        public const string ConnectionErrorTitle = "ConnectionErrorTitle";
        public const string ConnectionError = "ConnectionError";
        public const string Age = "Age";
        public const string Age0 = "Age0";
        public const string OK = "OK";
        public const string SEND = "SEND";
        public const string Cancel = "Cancel";
        public const string SuccessMessageTitle = "SuccessMessageTitle";
        public const string ErrorMeesageTitle = "ErrorMeesageTitle";
        public const string ServerErrorMsg = "ServerErrorMsg";
        public const string OOPSErrorHeader = "OOPSErrorHeader";
        public const string OOPSErrorMessage = "OOPSErrorMessage";
        public const string WarningMessageTitle = "WarningMessageTitle";
        public const string PleaseWait = "PleaseWait";
        public const string CustomerSupport = "CustomerSupport";
        public const string CustomerSupportPhoneNumberText = "CustomerSupportPhoneNumberText";
        public const string CustomerSupportPhoneNumber = "CustomerSupportPhoneNumber";
        public const string Search = "Search";
        public const string Previous = "Previous";
        public const string Next = "Next";
        public const string Done = "Done";
        public const string DisplayDOBFormat = "DisplayDOBFormat";
        public const string ModifiedOn = "ModifiedOn";
        public const string CreatedOn = "CreatedOn";
        public const string CreatedOnDateFormat = "CreatedOnDateFormat";
        public const string CreatedOnOrderListDateFormat = "CreatedOnOrderListDateFormat";
        public const string CreatedOnDateShortFormat = "CreatedOnDateShortFormat";
        public const string DisplayDateFormat = "DisplayDateFormat";
        public const string DisplayLongDate = "DisplayLongDate";
        public const string DisplayShortTime = "DisplayShortTime";
        public const string OrderStatusDateFormat = "OrderStatusDateFormat";
        public const string DelayReasonDateFormat = "DelayReasonDateFormat";
        public const string TimeAgoJustNow = "TimeAgoJustNow";
        public const string Yes = "Yes";
        public const string No = "No";
        public const string NA = "NA";
        public const string Empty = "Empty";
        public const string None = "None";
        public const string ThankYou = "ThankYou";
        public const string PleaseConfirm = "PleaseConfirm";
        public const string PickerDateFormat = "PickerDateFormat";
        public const string PickerDateShortFormat = "PickerDateShortFormat";
        public const string CameraPermissionTitle = "CameraPermissionTitle";
        public const string CameraPermissionQuestion = "CameraPermissionQuestion";
        public const string CameraPermissionPositiveButton = "CameraPermissionPositiveButton";
        public const string CameraPermissionNegativeButton = "CameraPermissionNegativeButton";
        public const string EntryDateFormat = "EntryDateFormat";
        public const string EntryDateFormatDisplay = "EntryDateFormatDisplay";
        public const string PhoneCameraError = "PhoneCameraError";
        public const string CameraError = "CameraError";
        public const string GalleryError = "GalleryError";
        public const string LOOKUP_SOLVALIA800_DIAL_PAUSE = "LOOKUP_SOLVALIA800_DIAL_PAUSE";
        public const string centimeter = "centimeter";
        public const string cubiccentimeter = "cubiccentimeter";
        public const string percent = "percent";
        public const string oclock = "oclock";
        public const string FunctionLockedTitle = "FunctionLockedTitle";
        public const string FunctionLockedMsg = "FunctionLockedMsg";
        #endregion

        /// <summary>
        /// Outcome codes 0 to 2 for service calls, nested so that callers write
        /// BasePage.ServiceCallResponseCode.
        /// </summary>
        public enum ServiceCallResponseCode
        {
            OK = 0,
            Invalid = 1,
            ConnectionError = 2
        }

        /// <summary>
        /// Colour handed to the spinner, the popups and the first footer overload. Every method
        /// taking a pageName overwrites it when that name is "Add Clinical Documents", and the new
        /// colour then stays for later popups on this page.
        /// </summary>
        public Color ThemeColor;
        /// <summary>
        /// Read by ClosePage to choose between a modal pop and a normal pop.
        /// </summary>
        public ModalType modalType;
        public bool NavigateAwayParent = false;
        public string PhoneModel;
        public string cubic = Convert.ToChar(179).ToString();
        public byte[] BaseMediaBytes { get; set; }
        /// <summary>
        /// A fresh GUID string for each page instance, set in the constructor.
        /// </summary>
        public string EntityGUID;
        /// <summary>
        /// Assigned by subclasses. While it is null, the scroll helpers do nothing and
        /// RegisterEvents attaches no scroll handlers.
        /// </summary>
        public CustomScrollView scrollView;
        /// <summary>
        /// Only the item from the most recent SetBarRightItem call is kept here, so RegisterEvents
        /// and UnRegisterEvents hook only that one item.
        /// </summary>
        private CustomToolbarItem BarRightItem;
        public Size ScreenSize;
        /// <summary>
        /// Non-null while a spinner from WaitShow is tracked. WaitShow checks it so that a second
        /// spinner is not pushed, and WaitDismiss clears it.
        /// </summary>
        public PopupSpinner WaitPage;
        public bool NavigatedAway = false;

        //Measure elapsed time
        public bool Instantiated = false;
        public bool Appeared = false;

        /// <summary>
        /// UTC time at which the instance was created, set by the field initializer before the
        /// constructor body runs.
        /// </summary>
        public DateTime InstantiatedOn = DateTime.UtcNow;

        /// <summary>
        /// A value of -1 means no tag has been given yet. AssignTagId resets it to -1 and leaves it
        /// at the last tag given, so afterwards it equals the number of tagged fields minus one.
        /// </summary>
        public int TagIndex = -1;

        /// <summary>
        /// Every page gets its own GUID and the shared app background colour when it is
        /// constructed.
        /// </summary>
        public BasePage()
        {
            EntityGUID = System.Guid.NewGuid().ToString();
            BackgroundColor = IonColors.AppBackgroundColor;          
        }

        #region Scroll and Behaviour Propeties
        /// <summary>
        /// Scrolls so that content position Y sits 40 units below the top, unless that would run
        /// past the end; in that case it scrolls to the last full screen. Example: with content
        /// height 1000, a viewport of 600 and Y = 500, 1100 &gt; 1000, so the offset is 400; Y =
        /// 200 gives an offset of 160. The scroll is not awaited, so the method returns before the
        /// animation ends.
        /// </summary>
        public void ScrollToPosition(double Y)
        {
            if (scrollView != null)
            {
                if ((Y + scrollView.Height) > scrollView.ContentSize.Height)
                {
                    scrollView.ScrollToAsync(0, scrollView.ContentSize.Height - scrollView.Height, true);

                }
                else
                {
                    scrollView.ScrollToAsync(0, Y - 40, true);
                }
                    
            }
        }

        /// <summary>
        /// Lets Xamarin.Forms work out the offset that brings the element into view with the least
        /// movement.
        /// </summary>
        public void ScrollToPosition(Element Y)
        {
            if (scrollView != null)
            {
                scrollView.ScrollToAsync(Y, Xamarin.Forms.ScrollToPosition.MakeVisible, true);
            }
        }

        #region Scroll To Error
        /// <summary>
        /// Returns true, and scrolls, only when the field is flagged in error, so a caller can test
        /// fields in order and stop at the first true. The field's Y is relative to its parent, so
        /// the loop adds the Y of every ancestor up to the root. Example: a field at Y 30 inside a
        /// stack at Y 400 inside content at Y 0 gives a position of 430.
        /// </summary>
        public bool ScrollIfError(CommandLabel myfield)
        {
            if (myfield.inError)
            {
                double widgetY = myfield.Y;
                for (VisualElement parent = myfield.ParentView; parent != null; parent = parent.ParentView)
                {
                    widgetY += parent.Y;
                }
                ScrollToPosition(widgetY);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same summation and scroll as the CommandLabel overload. It returns false without
        /// scrolling when the date picker is not in error.
        /// </summary>
        public bool ScrollIfError(AdvancedDatePickerField myfield)
        {
            if (myfield.inError)
            {
                double widgetY = myfield.Y;
                for (VisualElement parent = myfield.ParentView; parent != null; parent = parent.ParentView)
                {
                    widgetY += parent.Y;
                }
                ScrollToPosition(widgetY);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The slider overload follows the same steps: it walks ParentView up to null and adds each
        /// ancestor's Y.
        /// </summary>
        public bool ScrollIfError(SliderWithUnits myfield)
        {
            if (myfield.inError)
            {
                double widgetY = myfield.Y;
                for (VisualElement parent = myfield.ParentView; parent != null; parent = parent.ParentView)
                {
                    widgetY += parent.Y;
                }
                ScrollToPosition(widgetY);
                return true;
            }
            return false;
        }

        public bool ScrollIfError(RangeSliderWithUnits myfield)
        {
            if (myfield.inError)
            {
                double widgetY = myfield.Y;
                for (VisualElement parent = myfield.ParentView; parent != null; parent = parent.ParentView)
                {
                    widgetY += parent.Y;
                }
                ScrollToPosition(widgetY);
                return true;
            }
            return false;
        }
        /// <summary>
        /// The offset is added from the field up through every ancestor, so nesting depth does not
        /// change the result's meaning.
        /// </summary>
        public bool ScrollIfError(DatePickerField myfield)
        {
            if (myfield.inError)
            {
                double widgetY = myfield.Y;
                for (VisualElement parent = myfield.ParentView; parent != null; parent = parent.ParentView)
                {
                    widgetY += parent.Y;
                }
                ScrollToPosition(widgetY);
                return true;
            }
            return false;
        }

        public bool ScrollIfError(TextEditorField myfield)
        {
            if (myfield.inError)
            {
                double widgetY = myfield.Y;
                for (VisualElement parent = myfield.ParentView; parent != null; parent = parent.ParentView)
                {
                    widgetY += parent.Y;
                }
                ScrollToPosition(widgetY);
                return true;
            }
            return false;
        }

        public bool ScrollIfError(TextEntryField myfield)
        {
            if (myfield.inError)
            {
                double widgetY = myfield.Y;
                for (VisualElement parent = myfield.ParentView; parent != null; parent = parent.ParentView)
                {
                    widgetY += parent.Y;
                }
                ScrollToPosition(widgetY);
                return true;
            }
            return false;
        }

        /// <summary>
        /// A Header can also be flagged in error, and it is scrolled to like an input field.
        /// </summary>
        public bool ScrollIfError(Header myfield)
        {
            if (myfield.inError)
            {
                double widgetY = myfield.Y;
                for (VisualElement parent = myfield.ParentView; parent != null; parent = parent.ParentView)
                {
                    widgetY += parent.Y;
                }
                ScrollToPosition(widgetY);
                return true;
            }
            return false;
        }

        public bool ScrollIfError(TextEntryFieldWithUnits myfield)
        {
            if (myfield.inError)
            {
                double widgetY = myfield.Y;
                for (VisualElement parent = myfield.ParentView; parent != null; parent = parent.ParentView)
                {
                    widgetY += parent.Y;
                }
                ScrollToPosition(widgetY);
                return true;
            }

            return false;
        }

        public bool ScrollIfError(TextPickerField myfield)
        {
            if (myfield.inError)
            {
                double widgetY = myfield.Y;
                for (VisualElement parent = myfield.ParentView; parent != null; parent = parent.ParentView)
                {
                    widgetY += parent.Y;
                }
                ScrollToPosition(widgetY);
                return true;
            }

            return false;
        }

        public bool ScrollIfError(RightTextPickerField myfield)
        {
            if (myfield.inError)
            {
                double widgetY = myfield.Y;
                for (VisualElement parent = myfield.ParentView; parent != null; parent = parent.ParentView)
                {
                    widgetY += parent.Y;
                }
                ScrollToPosition(widgetY);
                return true;
            }

            return false;
        }

        /// <summary>
        /// For a radio group, the group's own position is used, not the position of a single
        /// option.
        /// </summary>
        public bool ScrollIfError(RadioButtonGroup myfield)
        {
            if (myfield.inError)
            {
                double widgetY = myfield.Y;
                for (VisualElement parent = myfield.ParentView; parent != null; parent = parent.ParentView)
                {
                    widgetY += parent.Y;
                }
                ScrollToPosition(widgetY);
                return true;
            }

            return false;
        }

        public bool ScrollIfError(RadioButtonEntryGroup myfield)
        {
            if (myfield.inError)
            {
                double widgetY = myfield.Y;
                for (VisualElement parent = myfield.ParentView; parent != null; parent = parent.ParentView)
                {
                    widgetY += parent.Y;
                }
                ScrollToPosition(widgetY);
                return true;
            }

            return false;
        }

        public bool ScrollIfError(LabeledSwitch myfield)
        {
            if (myfield.inError)
            {
                double widgetY = myfield.Y;
                for (VisualElement parent = myfield.ParentView; parent != null; parent = parent.ParentView)
                {
                    widgetY += parent.Y;
                }
                ScrollToPosition(widgetY);
                return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Any exception raised while setting the bar colours is caught and discarded, so the call
        /// never throws. The colours go to the NavigationPage passed in, not to this page.
        /// </summary>
        public void SetColorTheme(NavigationPage NavPage, Color barColor, Color barTextColor)
        {
            try
            {
                NavPage.BarBackgroundColor = barColor;
                NavPage.BarTextColor = barTextColor;
            }
            catch { }
        }

        /// <summary>
        /// Each call builds a new primary toolbar item with translated text and adds it. Calling it
        /// twice leaves two items on the bar, and only the second is tracked. Its clicks reach
        /// BarRightItemClicked only through RegisterEvents, so this must be called before the page
        /// appears.
        /// </summary>
        public void SetBarRightItem(string strItem)
        {
            this.BarRightItem = new CustomToolbarItem();
            this.BarRightItem.Text = Internationalization.Translate(strItem);
            this.BarRightItem.Order = ToolbarItemOrder.Primary;
            this.BarRightItem.Priority = 1;
            // This inline handler is empty. Clicks take effect through OnBarRightItemClicked,
            // which RegisterEvents attaches.
            this.BarRightItem.Clicked += delegate (System.Object sender, EventArgs e)
            {

            };
            this.ToolbarItems.Add(BarRightItem);
        }

        void OnBarRightItemClicked(object sender, EventArgs e)
        {
            BarRightItemClicked();
        }

        /// <summary>
        /// Override to act on the toolbar item; the base version does nothing.
        /// </summary>
        public virtual void BarRightItemClicked()
        {
        }
        #endregion

        #region Page Access Methods

        /// <summary>
        /// Hook for subclasses to reset their form; the base version does nothing.
        /// </summary>
        public virtual void ClearPage()
        {

        }

        /// <summary>
        /// Picks a layout hook from the device idiom. Idioms other than phone and tablet run no
        /// hook.
        /// </summary>
        public void Setlayout()
        {
            if (Device.Idiom == TargetIdiom.Phone)
            {
                SetPhoneLayout();
            }
            else if (Device.Idiom == TargetIdiom.Tablet)
            {
                SetPhoneLayout();
            }
        }
        public virtual void SetPhoneLayout(){}
        public virtual void SetTabletLayout(){}
        #endregion

        #region Accessory Bar Properties
        /// <summary>
        /// Form fields in focus order. AssignTagId numbers them, and the accessory handler indexes
        /// this list by the tag of the field that raised the event.
        /// </summary>
        public List<ContentView> EntriesList = new List<ContentView>();
        public bool IsProcessing = false;
        /// <summary>
        /// Desired orientation for the page; this class only initialises it.
        /// </summary>
        public PageOrientation PageDesiredOrientation = PageOrientation.Portrait;
        public double ScrollPosX = 0;
        /// <summary>
        /// Last vertical offset seen by OnScrollViewScrolled, used to measure how far the next
        /// scroll moved.
        /// </summary>
        public double ScrollPosY = 0;
        /// <summary>
        /// Set true after the Next or Prev button moves focus; this class only sets these two
        /// flags.
        /// </summary>
        public bool NextScrolled = false;
        public bool PrevScrolled = false;
        #endregion

        #region Keyboard Accessory Command Controls
        /// <summary>
        /// Gives each recognised field in EntriesList a Tag of 0, 1, 2 and so on in list order, and
        /// skips other entries. A field is matched by comparing its runtime type's full name with a
        /// fixed string, so a subclass of a field type does not match. Example: for
        /// [TextEntryField, Label, DatePickerField], the entry field gets tag 0 and the date picker
        /// gets tag 1, while their list indices are 0 and 2.
        /// </summary>
        public void AssignTagId()
        {
            TagIndex = -1;

            for (int i = 0; i < this.EntriesList.Count; i++)
            {
                if (this.EntriesList[i].GetType().ToString() == "beldeLin.Controls.TextEntryField")
                {
                    ((TextEntryField)this.EntriesList[i]).Tag = 0;
                    TextEntryField thisField = (TextEntryField)this.EntriesList[i];
                    // TagIndex += 1 is evaluated before the assignment, so the first matched field
                    // gets 0, and the zero written just before is replaced each time.
                    thisField.Tag = TagIndex += 1;
                }

                if (this.EntriesList[i].GetType().ToString() == "beldeLin.Controls.TextPickerField")
                {
                    ((TextPickerField)this.EntriesList[i]).Tag = 0;
                    TextPickerField thisField = (TextPickerField)this.EntriesList[i];
                    thisField.Tag = TagIndex += 1;
                }

                if (this.EntriesList[i].GetType().ToString() == "beldeLin.Controls.TextEntryFieldWithUnits")
                {
                    ((TextEntryFieldWithUnits)this.EntriesList[i]).Tag = 0;
                    TextEntryFieldWithUnits thisField = (TextEntryFieldWithUnits)this.EntriesList[i];
                    thisField.Tag = TagIndex += 1;
                }

                if (this.EntriesList[i].GetType().ToString() == "beldeLin.Controls.TextEditorField")
                {
                    ((TextEditorField)this.EntriesList[i]).Tag = 0;
                    TextEditorField thisField = (TextEditorField)this.EntriesList[i];
                    thisField.Tag = TagIndex += 1;
                }

                if (this.EntriesList[i].GetType().ToString() == "beldeLin.Controls.DatePickerField")
                {
                    ((DatePickerField)this.EntriesList[i]).Tag = 0;
                    DatePickerField thisField = (DatePickerField)this.EntriesList[i];
                    thisField.Tag = TagIndex += 1;
                }

                if (this.EntriesList[i].GetType().ToString() == "beldeLin.Controls.AdvancedDatePickerField")
                {
                    ((AdvancedDatePickerField)this.EntriesList[i]).Tag = 0;
                    AdvancedDatePickerField thisField = (AdvancedDatePickerField)this.EntriesList[i];
                    thisField.Tag = TagIndex += 1;
                }

                if (this.EntriesList[i].GetType().ToString() == "beldeLin.Controls.RightTextPickerField")
                {
                    ((RightTextPickerField)this.EntriesList[i]).Tag = 0;
                    RightTextPickerField thisField = (RightTextPickerField)this.EntriesList[i];
                    thisField.Tag = TagIndex += 1;
                }
            }
        }

        /// <summary>
        /// Handles Prev and Next by searching EntriesList outward from the tag of the field that
        /// raised the event and focusing the nearest visible recognised field. The tag is used
        /// directly as a list index, so the search starts from the right place only when tags equal
        /// list positions. AssignTagId gives that result when every entry is one of the recognised
        /// types. Any exception is caught and discarded, so a bad index ends the handler silently.
        /// </summary>
        public void OnAccessoryClickedEvent(object sender, AccessoryEventArgs e)
        {
            try
            {
                switch (e.AccessoryCommand)
                {
                    case AccessoryButton.Prev:
                        bool FoundPrevious = false;
                        int i = e.EntryTag;
                        
                        // Each pass moves one step back. Invisible and unrecognised entries are
                        // passed over until a visible field takes focus.
                        while (!FoundPrevious)
                        {
                            i--;
                            // Nothing comes before index 0, so the handler ends without moving
                            // focus. This also ends the search when no earlier field is visible.
                            if (i < 0) return;

                            if (this.EntriesList[i].GetType().ToString() == "beldeLin.Controls.TextEntryField")
                            {
                                if (((TextEntryField)this.EntriesList[i]).IsVisible)
                                {
                                    ((TextEntryField)this.EntriesList[i]).SetFocus();
                                    FoundPrevious = true;
                                    PrevScrolled = true;
                                }
                            }

                            if (this.EntriesList[i].GetType().ToString() == "beldeLin.Controls.TextPickerField")
                            {
                                if (((TextPickerField)this.EntriesList[i]).IsVisible)
                                {
                                    ((TextPickerField)this.EntriesList[i]).SetFocus();
                                    FoundPrevious = true;
                                    PrevScrolled = true;
                                }
                            }

                            if (this.EntriesList[i].GetType().ToString() == "beldeLin.Controls.RightTextPickerField")
                            {
                                if (((RightTextPickerField)this.EntriesList[i]).IsVisible)
                                {
                                    ((RightTextPickerField)this.EntriesList[i]).SetFocus();
                                    FoundPrevious = true;
                                    PrevScrolled = true;
                                }
                            }

                            if (this.EntriesList[i].GetType().ToString() == "beldeLin.Controls.TextEntryFieldWithUnits")
                            {
                                if (((TextEntryFieldWithUnits)this.EntriesList[i]).IsVisible)
                                {
                                    ((TextEntryFieldWithUnits)this.EntriesList[i]).SetFocus();
                                    FoundPrevious = true;
                                    PrevScrolled = true;
                                }
                            }

                            if (this.EntriesList[i].GetType().ToString() == "beldeLin.Controls.TextEditorField")
                            {
                                if (((TextEditorField)this.EntriesList[i]).IsVisible)
                                {
                                    ((TextEditorField)this.EntriesList[i]).SetFocus();
                                    FoundPrevious = true;
                                    PrevScrolled = true;
                                }
                            }

                            if (this.EntriesList[i].GetType().ToString() == "beldeLin.Controls.DatePickerField")
                            {
                                if (((DatePickerField)this.EntriesList[i]).IsVisible)
                                {
                                    ((DatePickerField)this.EntriesList[i]).SetFocus();
                                    FoundPrevious = true;
                                    PrevScrolled = true;
                                }
                            }

                            if (this.EntriesList[i].GetType().ToString() == "beldeLin.Controls.AdvancedDatePickerField")
                            {
                                if (((AdvancedDatePickerField)this.EntriesList[i]).IsVisible)
                                {
                                    ((AdvancedDatePickerField)this.EntriesList[i]).SetFocus();
                                    FoundPrevious = true;
                                    PrevScrolled = true;
                                }
                            }
                        }
                        break;

                    case AccessoryButton.Next:
                        bool FoundNext = false;
                        int j = e.EntryTag;
                        
                        // Each pass moves one step forward, skipping hidden and unrecognised
                        // entries, as in the Prev search.
                        while (!FoundNext)
                        {
                            j++;
                            // Passing the last entry ends the handler with focus unchanged.
                            if (j >= this.EntriesList.Count) return;

                            if (this.EntriesList[j].GetType().ToString() == "beldeLin.Controls.TextEntryField")
                            {
                                if (((TextEntryField)this.EntriesList[j]).IsVisible)
                                {
                                    ((TextEntryField)this.EntriesList[j]).SetFocus();
                                    FoundNext = true;
                                    NextScrolled = true;
                                }
                            }

                            if (this.EntriesList[j].GetType().ToString() == "beldeLin.Controls.TextPickerField")
                            {
                                if (((TextPickerField)this.EntriesList[j]).IsVisible)
                                {
                                    ((TextPickerField)this.EntriesList[j]).SetFocus();
                                    FoundNext = true;
                                    NextScrolled = true;
                                }
                            }

                            if (this.EntriesList[j].GetType().ToString() == "beldeLin.Controls.RightTextPickerField")
                            {
                                if (((RightTextPickerField)this.EntriesList[j]).IsVisible)
                                {
                                    ((RightTextPickerField)this.EntriesList[j]).SetFocus();
                                    FoundNext = true;
                                    NextScrolled = true;
                                }
                            }

                            if (this.EntriesList[j].GetType().ToString() == "beldeLin.Controls.TextEntryFieldWithUnits")
                            {
                                if (((TextEntryFieldWithUnits)this.EntriesList[j]).IsVisible)
                                {
                                    ((TextEntryFieldWithUnits)this.EntriesList[j]).SetFocus();
                                    FoundNext = true;
                                    NextScrolled = true;
                                }
                            }

                            if (this.EntriesList[j].GetType().ToString() == "beldeLin.Controls.TextEditorField")
                            {
                                if (((TextEditorField)this.EntriesList[j]).IsVisible)
                                {
                                    ((TextEditorField)this.EntriesList[j]).SetFocus();
                                    FoundNext = true;
                                    NextScrolled = true;
                                }
                            }

                            if (this.EntriesList[j].GetType().ToString() == "beldeLin.Controls.DatePickerField")
                            {
                                if (((DatePickerField)this.EntriesList[j]).IsVisible)
                                {
                                    ((DatePickerField)this.EntriesList[j]).SetFocus();
                                    FoundNext = true;
                                    NextScrolled = true;
                                }
                            }

                            if (this.EntriesList[j].GetType().ToString() == "beldeLin.Controls.AdvancedDatePickerField")
                            {
                                if (((AdvancedDatePickerField)this.EntriesList[j]).IsVisible)
                                {
                                    ((AdvancedDatePickerField)this.EntriesList[j]).SetFocus();
                                    FoundNext = true;
                                    NextScrolled = true;
                                }
                            }
                        }
                        break;

                    // Done needs no handling here.
                    case AccessoryButton.Done:
                        break;
                }
            }
            catch (Exception ex) { }
        }
        #endregion
        
        #region GenericPopups

        /// <summary>
        /// Clears Settings.WaitDismissed and, unless a spinner is already tracked in WaitPage,
        /// creates one with the page's theme colour. The Message argument is handed to the spinner
        /// unchanged. A second call while a spinner is up only clears the flag again.
        /// </summary>
        public void WaitShow(string Message = null)
        {
            Settings.WaitDismissed = false;
            if (WaitPage == null)
            {
                WaitPage = new PopupSpinner("Spinner.png", Message, ThemeColor);
                // PushAsync has to run on the UI thread. Posting it there means WaitShow returns
                // before the spinner is on screen.
                Device.BeginInvokeOnMainThread(() =>
                {
                    PopupNavigation.PushAsync(WaitPage, true);
                });
            }
         }

        /// <summary>
        /// Tells the spinner to stop, then waits until Settings.WaitDismissed turns true before it
        /// forgets the spinner. Exceptions are swallowed, and the method returns true in every
        /// case.
        /// </summary>
        public async Task<bool> WaitDismiss()
        {
            try
            {
                if (WaitPage != null) WaitPage.StopSpinning();
                // Polls every 20 ms with no timeout. The wait ends only when other code sets the
                // flag that WaitShow cleared.
                while (!Settings.WaitDismissed) {
                    await Task.Delay(20);
                }
                WaitPage = null;
            }
            catch { }
             return true;
        }

        #endregion
        
        #region Page Closure Methods

        /// <summary>
        /// Shows the spinner with the PleaseWait key, waits for it to be dismissed, and then pops
        /// this page without animation. Because it is async void, callers cannot await it or catch
        /// its exceptions.
        /// </summary>
        public async void CloseThisWithWait()
        {
            WaitShow(PleaseWait);
            await WaitDismiss();
            CloseThis();
        }

        /// <summary>
        /// Any other modalType value leaves the page in place.
        /// </summary>
        public void ClosePage()
        {
            if (modalType == ModalType.Modal)
            {
                CloseModalThis();
            }
            else if (modalType == ModalType.NonModal)
            {
                CloseThis();
            }

        }

        /// <summary>
        /// Pops without animation and without awaiting, so code after this call runs while the pop
        /// is still under way.
        /// </summary>
        public void CloseThis()
        {
            Navigation.PopAsync(false);
        }

        public void CloseModalThis()
        {
            Navigation.PopModalAsync(false);
        }

        #endregion
        
        #region Shared Media Methods
        /// <summary>
        /// Both overloads show the same connection-error alert, built from resource keys, and
        /// return true after the user dismisses it.
        /// </summary>
        public async Task<bool> HandleConnectivityError(HttpResponseMessage connectivityMessage)
        {
            await DisplayOKAlertAsync(ConnectionErrorTitle, ConnectionError, OK);
            return true;
        }

        public async Task<bool> HandleConnectivityError(string statusmessage)
        {
            await DisplayOKAlertAsync(ConnectionErrorTitle, ConnectionError, OK);
            return true;
        }

        /// <summary>
        /// Resets the shared MediaResponse to None, shows the camera-or-gallery popup, and polls
        /// every 20 ms until the popup stores the user's choice, which it returns. The choice also
        /// stays in Settings.MediaResponse, where SerializeMedia and GetMediaPath read it.
        /// </summary>
        public async Task<Settings.MediaResponses> DisplayCameraAlert(string CameraImage, string GelleryImage)
        {
            Settings.MediaResponse = Settings.MediaResponses.None;

            Device.BeginInvokeOnMainThread(() =>
            {
                PopupNavigation.PushAsync(new PopupCameraAlert(ThemeColor, CameraImage, GelleryImage), true);
            });

            while (Settings.MediaResponse == Settings.MediaResponses.None)
            {
                await Task.Delay(20);
            }
            return Settings.MediaResponse;
        }

        /// <summary>
        /// Waits on the same OKAlertDismissed flag as the OK alerts, so it returns when the image
        /// viewer sets that flag. The byte-array overload behaves the same way.
        /// </summary>
        public async Task<bool> DisplayImagePopup(UriImageSource urlImage)
        {
            Settings.OKAlertDismissed = false;
            Device.BeginInvokeOnMainThread(() =>
            {
                PopupNavigation.PushAsync(new PopupImageViewer(urlImage), true);
            });
            while (!Settings.OKAlertDismissed)
            {
                await Task.Delay(20);
            }
            return true;
        }

        public async Task<bool> DisplayImagePopup(byte[] imgBytes)
        {
            Settings.OKAlertDismissed = false;
            Device.BeginInvokeOnMainThread(() =>
            {
                PopupNavigation.PushAsync(new PopupImageViewer(imgBytes), true);
            });
            while (!Settings.OKAlertDismissed)
            {
                await Task.Delay(20);
            }
            return true;
        }

        /// <summary>
        /// Returns the picked MediaFile without reading or deleting it, so the caller receives the
        /// open file. It returns null when picking is unsupported (after an alert), when the user
        /// cancels, or when an exception occurs (without an alert).
        /// </summary>
        public async Task<MediaFile> PickPhotoFileAsync()
        {
            try
            {
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await DisplayOKAlertAsync(ErrorMeesageTitle, Internationalization.Translate(GalleryError), OK);
                    return null;
                }

                // Stores IgnoreBackgroundAllowOnce and saves it before the picker takes the
                // foreground. TakePhotoAsync sets the same flag.
                Application.Current.Properties["IgnoreBackgroundAllowOnce"] = "true";
                await Application.Current.SavePropertiesAsync();

                var file = await CrossMedia.Current.PickPhotoAsync();
                if (file == null)
                    return null;

                return file;
            }
            catch { return null; }
        }

        /// <summary>
        /// Picks a photo, copies it whole into a byte array, then deletes the temporary file and
        /// disposes the MediaFile, so only the bytes remain. When picking is unsupported it shows
        /// the GalleryError alert, and any exception shows the PhoneCameraError alert. Both cases,
        /// and a cancelled pick, return null.
        /// </summary>
        public async Task<byte[]> PickPhotoAsync()
        {
            try
            {
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await DisplayOKAlertAsync(ErrorMeesageTitle, Internationalization.Translate(GalleryError), OK);
                    return null;
                }

                Application.Current.Properties["IgnoreBackgroundAllowOnce"] = "true";
                await Application.Current.SavePropertiesAsync();

                var file = await CrossMedia.Current.PickPhotoAsync();
                if (file == null) return null;

                Stream stream = file.GetStream();
                byte[] imageBytes = new byte[stream.Length];
                stream.Read(imageBytes, 0, (int)stream.Length);

                if (file != null)
                {
                    // The file is removed through the platform's IFileIO service before the
                    // MediaFile is disposed.
                    DependencyService.Get<IFileIO>().DeleteFile(file.Path);
                    file.Dispose();
                }
                return imageBytes;
            }
            catch (Exception ex)
            {
                await DisplayOKAlertAsync(ErrorMeesageTitle, Internationalization.Translate(PhoneCameraError), OK);
                return null;
            }
        }

        /// <summary>
        /// Returns only the path of the picked file and leaves the file on disk for the caller to
        /// use. On Android the picker recompresses the image at quality 92 and medium size. The
        /// result is null on cancel, unsupported picking or error.
        /// </summary>
        public async Task<string> PickPhotoPathAsync()
        {
            try
            {
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await DisplayOKAlertAsync(ErrorMeesageTitle, Internationalization.Translate(GalleryError), OK);
                    return null;
                }

                PickMediaOptions options = new PickMediaOptions();
                // Do not resize image on iOS.
                if(Device.RuntimePlatform == Device.Android)
                {
                    options.CompressionQuality = 92;
                    options.PhotoSize = PhotoSize.Medium;
                }

                Application.Current.Properties["IgnoreBackgroundAllowOnce"] = "true";
                await Application.Current.SavePropertiesAsync();

                var file = await CrossMedia.Current.PickPhotoAsync(options);
                if (file == null) return null;
                else return file.Path;
            }
            catch (Exception ex)
            {
                await DisplayOKAlertAsync(ErrorMeesageTitle, Internationalization.Translate(PhoneCameraError), OK);
                return null;
            }
        }

        /// <summary>
        /// Uses Plugin.Permissions for the Photos permission. If access is not already granted, it
        /// asks once and reads the answer from the result dictionary. It returns true only for
        /// Granted, and any exception gives false.
        /// </summary>
        public async Task<bool> RequestGalleryPermission()
        {
            try
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Photos);
                if (status != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Photos);
                    status = results[Plugin.Permissions.Abstractions.Permission.Photos];
                }
                
                if (status == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// A Denied camera status shows a prompt that can open the app's settings page. Any other
        /// status triggers a system request. The return value is based on the status read first,
        /// or on the result of the system request. Errors return false.
        /// </summary>
        public async Task<bool> RequestCameraPermission()
        {
            try
            {
                // The flag is saved before the status check because the request that may follow
                // can bring up a system dialog.
                Application.Current.Properties["IgnoreBackgroundAllowOnce"] = "true";
                await Application.Current.SavePropertiesAsync();

                var status = await Permissions.CheckStatusAsync<Permissions.Camera>();
                if (status == PermissionStatus.Denied)
                {
                    string title = CameraPermissionTitle;
                    string question = CameraPermissionQuestion;
                    string positive = CameraPermissionPositiveButton;
                    string negative = CameraPermissionNegativeButton;
                    // The prompt uses the constant keys as its title, message and button texts. A
                    // positive answer opens the app's settings page.
                    var task = await DisplayPositiveNegativeAlert(title, question, positive, negative);
                    if (task == true)
                    {
                        AppInfo.ShowSettingsUI();
                    }

                    if (status == PermissionStatus.Granted)
                    {
                        return true;
                    }
                }
                else
                {
                    status = await Permissions.RequestAsync<Permissions.Camera>();
                }

                if (status == PermissionStatus.Granted)
                {
                    return true;
                }

                return false;

            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// When the device has no camera or cannot take photos, shows the translated CameraError
        /// alert and returns false.
        /// </summary>
        public async Task<bool> CheckCameraAccess()
        {
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await DisplayOKAlertAsync(ErrorMeesageTitle, Internationalization.Translate(CameraError), OK);
                return false;
            }
            return true;
        }

        /// <summary>
        /// When gallery picking is unsupported, shows the translated GalleryError alert and returns
        /// false.
        /// </summary>
        public async Task<bool> CheckGalleryAccess()
        {
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await DisplayOKAlertAsync(ErrorMeesageTitle, Internationalization.Translate(GalleryError), OK);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Takes a photo without saving it to the album, reads it into bytes, and deletes the
        /// temporary file. It returns null without an alert when camera permission is refused or
        /// the user cancels. When the camera is missing or any exception occurs, it shows an alert
        /// and returns null.
        /// </summary>
        public async Task<byte[]> TakePhotoAsync()
        {
            try
            {
                if ((!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported))
                {
                    await DisplayOKAlertAsync(ErrorMeesageTitle, Internationalization.Translate(CameraError), OK);
                    return null;
                }

                StoreCameraMediaOptions options = new StoreCameraMediaOptions
                {
                    SaveToAlbum = false
                };

                // Only Android recompresses, at quality 92 and medium size; other platforms keep
                // the full photo.
                if (Device.RuntimePlatform == Device.Android)
                {
                    options.CompressionQuality = 92;
                    options.PhotoSize = PhotoSize.Medium;
                }
                
                // Set IgnoreBackgroundAllowOnce setting via code to avoid
                // Pin screeen triggered on iOS camera dialog.
                if (Device.RuntimePlatform != Device.Android)
                {
                    Application.Current.Properties["IgnoreBackgroundAllowOnce"] = "true";
                    await Application.Current.SavePropertiesAsync();
                }
                
                // RequestCameraPermission stores IgnoreBackgroundAllowOnce on every platform, so
                // the flag is set before the camera opens on Android too.
                bool permission = await RequestCameraPermission();
                byte[] imageBytes = null;
                if (permission)
                {
                    var file = await CrossMedia.Current.TakePhotoAsync(options);
                    if (file == null) return null;

                    Stream stream = file.GetStream();
                    imageBytes = new byte[stream.Length];
                    stream.Read(imageBytes, 0, (int)stream.Length);
                    if (file != null)
                    {
                        var fileService = DependencyService.Get<IFileIO>();
                        // DependencyService.Get returns null when no IFileIO implementation is
                        // registered. In that case the file stays on disk, but the MediaFile is
                        // still disposed.
                        if (fileService != null)
                        {
                            fileService.DeleteFile(file.Path);
                        }
                        file.Dispose();
                    }
                }
                
                return imageBytes;
            }
            catch (Exception ex)
            {
                await DisplayOKAlertAsync(ErrorMeesageTitle, Internationalization.Translate(PhoneCameraError), OK);
                return null;
            }
        }

        /// <summary>
        /// Asks whether to use the camera or the gallery, unless displayAlert is false. In that
        /// case it acts on the choice already stored in Settings.MediaResponse by an earlier
        /// prompt. The bytes go to BaseMediaBytes and to the result, and a Cancel or None choice
        /// leaves both null.
        /// </summary>
        public async Task<byte[]> SerializeMedia(string CameraImage, string GalleryImage, bool displayAlert = true)
        {
            if (displayAlert)
                await DisplayCameraAlert(CameraImage, GalleryImage);

            // Cleared first so that a cancelled choice does not return bytes left over from a
            // previous call.
            BaseMediaBytes = null;
            switch (Settings.MediaResponse)
            {
                case Settings.MediaResponses.Camera:
                    BaseMediaBytes = await TakePhotoAsync();
                    break;

                case Settings.MediaResponses.Gallery:
                    BaseMediaBytes = await PickPhotoAsync();
                    break;

                case Settings.MediaResponses.Cancel:
                    break;
            }
            return BaseMediaBytes;
        }

        /// <summary>
        /// Acts on the stored MediaResponse without prompting and writes the bytes into the
        /// caller's variable. On Cancel or None, the caller's array is returned unchanged. The
        /// .Result calls block this thread until the photo task finishes.
        /// </summary>
        public byte[] SerializeMedia(ref byte[] imageBytes)
        {
            switch (Settings.MediaResponse)
            {
                case Settings.MediaResponses.Camera:
                    imageBytes = TakePhotoAsync().Result;
                    break;

                case Settings.MediaResponses.Gallery:
                    imageBytes = PickPhotoAsync().Result;
                    break;

                case Settings.MediaResponses.Cancel:
                    break;
            }
            return imageBytes;
        }

        /// <summary>
        /// Camera gives an empty path. Gallery gives the picked file's path, or null if picking
        /// failed or was cancelled. Cancel and None give an empty string.
        /// </summary>
        public async Task<string> GetMediaPath(string CameraImage, string GalleryImage, bool displayAlert = true)
        {
            if (displayAlert)
                await DisplayCameraAlert(CameraImage, GalleryImage);

            string path = string.Empty;
            switch (Settings.MediaResponse)
            {
                case Settings.MediaResponses.Camera:
                    path = "";
                    break;

                case Settings.MediaResponses.Gallery:
                    path = await PickPhotoPathAsync();
                    break;

                case Settings.MediaResponses.Cancel:
                    break;
            }
            return path;
        }
        #endregion

        #region AlertPopups

        /// <summary>
        /// Returns true only when the popup stores OK; any other response that is not None gives
        /// false. The wait depends on PopupOKCancelAlert changing Settings.OKCancelAlertResponse,
        /// which is reset to None at the start of each call.
        /// </summary>
        public async Task<bool> DisplayOKCancelAlert(string title, string alert, string pageName = null)
        {

            Settings.OKCancelAlertResponse = Settings.OKCancelAlertResponses.None;

            // Recolours the theme for one named page. The change stays on ThemeColor for the
            // page's later popups.
            if(pageName != null && pageName == "Add Clinical Documents")
                ThemeColor = IonColors.OrdersThemeBackgroundColor;


            Device.BeginInvokeOnMainThread(() =>
            {
                PopupNavigation.PushAsync(new PopupOKCancelAlert(title, alert, ThemeColor), true);
            });
            // Polls every 20 ms with no timeout, so the method waits for as long as the response
            // stays None.
            while (Settings.OKCancelAlertResponse == Settings.OKCancelAlertResponses.None)
            {
                await Task.Delay(20);
            }

            if (Settings.OKCancelAlertResponse == Settings.OKCancelAlertResponses.OK)
            {
                return true;
            }
            else
                return false;

        }

        /// <summary>
        /// Same wait as DisplayOKCancelAlert, but with caller-supplied button texts; the positive
        /// button counts as OK.
        /// </summary>
        public async Task<bool> DisplayPositiveNegativeAlert(string title, string alert, string positiveButton, string negativeButton)
        {

            Settings.OKCancelAlertResponse = Settings.OKCancelAlertResponses.None;

            Device.BeginInvokeOnMainThread(() =>
            {
                PopupNavigation.PushAsync(new PopupOKCancelAlert(title, alert, positiveButton, negativeButton, ThemeColor), true);
            });
            while (Settings.OKCancelAlertResponse == Settings.OKCancelAlertResponses.None)
            {
                await Task.Delay(20);
            }

            if (Settings.OKCancelAlertResponse == Settings.OKCancelAlertResponses.OK)
            {
                return true;
            }
            else
                return false;

        }

        public void IsProcessingOn()
        {
            IsProcessing = true;
        }

        public void IsProcessingOff()
        {
            IsProcessing = false;
        }

        /// <summary>
        /// Awaitable OK alert: it clears OKAlertDismissed, shows the popup, and returns true once
        /// the flag is set. A second OK-style popup started while this one waits clears the same
        /// flag, and both waits then end on the next dismissal.
        /// </summary>
        public async Task<bool> DisplayOKAlertAsync(string title, string alert, string OKButtonString = OK)
        {
            Settings.OKAlertDismissed = false;
            Device.BeginInvokeOnMainThread(() =>
            {
                PopupNavigation.PushAsync(new PopupOKAlert(title, alert, ThemeColor, OKButtonString), true);
            });
            while (!Settings.OKAlertDismissed)
            {
                await Task.Delay(20);
            }
            return true;
        }

        /// <summary>
        /// Async void variant, so callers cannot wait for the dismissal. With withClosing, it pops
        /// this page after the user taps OK.
        /// </summary>
        public async void DisplayOKAlert(string title, string alert, bool withClosing = false, string pageName = null)
        {
            Settings.OKAlertDismissed = false;

            if (pageName != null && pageName == "Add Clinical Documents")
                ThemeColor = IonColors.OrdersThemeBackgroundColor;

            Device.BeginInvokeOnMainThread(() =>
            {
                PopupNavigation.PushAsync(new PopupOKAlert(title, alert, ThemeColor, OK), true);
            });
            while (!Settings.OKAlertDismissed)
            {
                await Task.Delay(20);
            }

            if (withClosing)
            {
                CloseThis();
            }
        }

        /// <summary>
        /// Awaitable form of DisplayOKAlert. It returns true after the dismissal and the optional
        /// pop.
        /// </summary>
        public async Task<bool> DisplayOKAlertWithReturnValue(string title, string alert, bool withClosing = false, string pageName = null)
        {
            Settings.OKAlertDismissed = false;

            if (pageName != null && pageName == "Add Clinical Documents")
                ThemeColor = IonColors.OrdersThemeBackgroundColor;

            Device.BeginInvokeOnMainThread(() =>
            {
                PopupNavigation.PushAsync(new PopupOKAlert(title, alert, ThemeColor, OK), true);
            });
            while (!Settings.OKAlertDismissed)
            {
                await Task.Delay(20);
            }

            if (withClosing)
            {
                CloseThis();
            }
            return true;
        }

        /// <summary>
        /// The ThemeColor parameter hides the page field, so the popup uses the colour passed in
        /// and the field is left unchanged.
        /// </summary>
        public async Task DisplayOKAlertWithoutTitle(string alert, Color ThemeColor, bool withClosing = false)
        {
            Settings.OKAlertDismissed = false;
            Device.BeginInvokeOnMainThread(() =>
            {
                PopupNavigation.PushAsync(new PopUpOkAlertWithoutTitle(alert, ThemeColor, OK), true);
            });
            while (!Settings.OKAlertDismissed)
            {
                await Task.Delay(20);
            }

            if (withClosing)
            {
                CloseThis();
            }
        }

        /// <summary>
        /// Uses the given colour instead of ThemeColor and leaves the field unchanged. It is async
        /// void, so the caller does not wait.
        /// </summary>
        public async void DisplayOKAlertWithColor(string title, string alert, Color _themeColor)
        {
            Settings.OKAlertDismissed = false;
            Device.BeginInvokeOnMainThread(() =>
            {
                PopupNavigation.PushAsync(new PopupOKAlert(title, alert, _themeColor, OK), true);
            });
            while (!Settings.OKAlertDismissed)
            {
                await Task.Delay(20);
            }
        }

        /// <summary>
        /// Shows the same titled PopupOKAlert as DisplayOKAlertWithColor, in the given colour.
        /// </summary>
        public async void DisplayOKAlertWithoutTitleColor(string title, string alert, Color _themeColor)
        {
            Settings.OKAlertDismissed = false;
            Device.BeginInvokeOnMainThread(() =>
            {
                PopupNavigation.PushAsync(new PopupOKAlert(title, alert, _themeColor, OK), true);
            });
            while (!Settings.OKAlertDismissed)
            {
                await Task.Delay(20);
            }
        }

        /// <summary>
        /// Like the first DisplayOKAlert, but the caller chooses the button text.
        /// </summary>
        public async void DisplayOKAlert(string title, string alert, string OKButtonString, bool withClosing = false, string pageName = null)
        {
            Settings.OKAlertDismissed = false;
            if (pageName != null && pageName == "Add Clinical Documents")
            {
                ThemeColor = IonColors.OrdersThemeBackgroundColor;
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                PopupNavigation.PushAsync(new PopupOKAlert(title, alert, ThemeColor, OKButtonString), true);
            });
            while (!Settings.OKAlertDismissed)
            {
                await Task.Delay(20);
            }

            if (withClosing)
            {
                CloseThis();
            }
        }
        #endregion

        #region Standard Page Event Handling

        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Records this page's ToString() in Settings.CurrentView; without an override, that is the
        /// page's full type name. It then attaches handlers, which OnDisappearing removes, so each
        /// appearance adds exactly one set.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            Settings.CurrentView = this.ToString();

            RegisterEvents();
        }

        public void TrackElapsedSendTime()
        {
            TimeSpan ts = DateTime.UtcNow - InstantiatedOn;
        }

        protected override void OnDisappearing()
        {
            // Detaching here stops a hidden page from reacting to scroll, layout and keyboard
            // events.
            base.OnDisappearing();

            UnRegisterEvents();
        }

        #endregion

        #region Scrolling
        /// <summary>
        /// Snaps back when an upward scroll of more than 50 units ends near the top: below an
        /// offset of 300 on tablets, and below 220 otherwise. Example on a phone: previous offset
        /// 250, current 180; 70 &gt; 50 and 180 &lt; 220, so it scrolls back to 250 without
        /// animation. scrollView must be non-null, which holds when RegisterEvents attached this
        /// handler.
        /// </summary>
        public virtual void OnScrollViewScrolled(object sender, ScrolledEventArgs e)
        {
            ScrollPosX = scrollView.ScrollX;
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                if (ScrollPosY - scrollView.ScrollY > 50 && scrollView.ScrollY < 300)
                {
                    scrollView.ScrollToAsync(ScrollPosX, ScrollPosY, false);
                }
            }
            else
            {
                if (ScrollPosY - scrollView.ScrollY > 50 && scrollView.ScrollY < 220)
                {
                    scrollView.ScrollToAsync(ScrollPosX, ScrollPosY, false);
                }
            }
                
            // Stores the offset read at the end of this handler for the next comparison.
            ScrollPosY = scrollView.ScrollY;
        }
        #endregion

        #region Layout Changed Controls
        public virtual void ResizeOnViewLayoutChanged()
        {
        }

        /// <summary>
        /// Both the scroll view and the page route their layout changes here, so
        /// ResizeOnViewLayoutChanged can run more than once for one layout pass.
        /// </summary>
        public virtual void OnViewLayoutChanged(object sender, EventArgs e)
        {
            ResizeOnViewLayoutChanged();
        }

        public virtual void KeyboardActioned(){}

        /// <summary>
        /// Forwards the keyboard event to the overridable KeyboardActioned hook.
        /// </summary>
        public void OnKeyboardActionedEvent(object sender, EventArgs e)
        { 
            KeyboardActioned();
        }

        /// <summary>
        /// Builds a footer in the theme colour. It is 10 units tall and visible when the stored
        /// phone model contains one of three model names, compared case-insensitively; otherwise it
        /// is 1 unit tall and hidden. Settings.PhoneExtModel must not be null, because ToUpper is
        /// called on it.
        /// </summary>
        public ContentView SetiPhoneXFooter()
        {
            ContentView footer = new ContentView();
            footer.BackgroundColor = ThemeColor;
            footer.Margin = 0.0;
            footer.Padding = 0.0;

                    if (Settings.PhoneExtModel.ToUpper().Contains(StringEnum.GetStringValue(AppId.PhoneModels.iPhoneX).ToUpper()) ||

                       Settings.PhoneExtModel.ToUpper().Contains(StringEnum.GetStringValue(AppId.PhoneModels.iPhone11).ToUpper()) ||

                       Settings.PhoneExtModel.ToUpper().Contains(StringEnum.GetStringValue(AppId.PhoneModels.iPhone12).ToUpper()))
                    {
                        footer.HeightRequest = 10;
                        footer.MinimumHeightRequest = 10;
                        footer.IsVisible = true;
                    }
                    else
                    {
                        footer.HeightRequest = 1;
                        footer.MinimumHeightRequest = 1;
                        footer.IsVisible = false;
                    }
            return footer;
        }

        //this fuction is created to remove the extra padding in iphonex
        //in this we are also passing the backgroundColorParameter
        public ContentView SetiPhoneXFooter(Color backcolor)
        {
            // Unlike the other overload, it takes the colour as a parameter, matches model names
            // by prefix rather than substring, checks a fourth model name, and uses a 20-unit
            // height.
            ContentView footer = new ContentView();
            footer.BackgroundColor = backcolor;
            footer.Margin = 0.0;
            footer.Padding = 0.0;

            if (Settings.PhoneExtModel.ToUpper().StartsWith(StringEnum.GetStringValue(AppId.PhoneModels.iPhoneX).ToUpper()) ||

                Settings.PhoneExtModel.ToUpper().StartsWith(StringEnum.GetStringValue(AppId.PhoneModels.iPhone11).ToUpper()) ||

                Settings.PhoneExtModel.ToUpper().StartsWith(StringEnum.GetStringValue(AppId.PhoneModels.iPhone12).ToUpper()) ||

                Settings.PhoneExtModel.ToUpper().StartsWith(StringEnum.GetStringValue(AppId.PhoneModels.iPhone12pro).ToUpper()))
            {
                footer.HeightRequest = 20;
                footer.MinimumHeightRequest = 20;
                footer.IsVisible = true;
            }
            else
            {
                footer.HeightRequest = 1;
                footer.MinimumHeightRequest = 1;
                footer.IsVisible = false;
            }
            return footer;
        }
        #endregion

        #region Event Controls
        /// <summary>
        /// Attaches the toolbar, scroll, layout and keyboard handlers. The toolbar and scroll
        /// handlers attach only if those objects exist at this moment, so objects assigned later
        /// get no handlers until the next appearance. An override that skips the base call leaves
        /// all these handlers off.
        /// </summary>
        public virtual void RegisterEvents()
        {
            if (BarRightItem != null)
            {
                BarRightItem.Clicked += OnBarRightItemClicked;
            }

            if (scrollView != null)
            {
                scrollView.LayoutChanged += OnViewLayoutChanged;
                scrollView.Scrolled += OnScrollViewScrolled;
            }

            this.LayoutChanged += OnViewLayoutChanged;

            //Register general Keyboard action
            keyboardActionedEvent += OnKeyboardActionedEvent;

        }

        /// <summary>
        /// Removes the handlers from the objects held now. If BarRightItem or scrollView was
        /// replaced after RegisterEvents ran, the old object's handlers stay attached.
        /// </summary>
        public virtual void UnRegisterEvents()
        {
            if (BarRightItem != null)
            {
                BarRightItem.Clicked -= OnBarRightItemClicked;
            }

            if (scrollView != null)
            {
                scrollView.LayoutChanged -= OnViewLayoutChanged;
                scrollView.Scrolled -= OnScrollViewScrolled;
            }

            this.LayoutChanged -= OnViewLayoutChanged;
            //Unregister general Keyboard action
            keyboardActionedEvent -= OnKeyboardActionedEvent;
        }
        #endregion
    }
}
