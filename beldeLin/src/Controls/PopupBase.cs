/*
 * Base page for the app's modal popups: it sets a transparent background that does not close the
 * popup when tapped, chooses a layout by device idiom, and ties subclass event wiring to appearing
 * and disappearing. Subclasses build their controls, call Setlayout, and override RegisterEvents
 * and UnRegisterEvents so they subscribe only while shown. It also runs a shared wait spinner.
 * WaitShow pushes a PopupSpinner, and WaitDismiss stops it and then polls the WaitDismissed flag
 * in AppSettings, which the spinner sets when it disappears.
 */
using beldeLin.Languages;
using beldeLin.Styles;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace beldeLin.Controls
{
    public class PopupBase : PopupPage
    {
        /// <summary>
        /// String keys passed to Internationalization.Translate; subclasses also use OK and Cancel
        /// as StyleId and AutomationId.
        /// </summary>
        public const string OK = "OK";
        public const string Cancel = "Cancel";
        public const string Search = "Search";
        public const string SearchCap = "SearchCap";
        public const string PleaseWait = "PleaseWait";
        public PopupSpinner WaitPage;

        public PopupBase()
        {
            BackgroundImage = "PopupBackground.png";
            BackgroundColor = Color.Transparent;
            CloseWhenBackgroundIsClicked = false;
            HasSystemPadding = false;
            IsAnimating = false;
        }
        
        public virtual void SetTabletLayout()
        { 
        }
        public virtual void SetPhoneLayout()
        { 
        }
        /// <summary>
        /// Phone and tablet idioms both run SetPhoneLayout; any other idiom runs neither, so
        /// Content stays unset.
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

        public virtual void RegisterEvents()
        { 
        }
        public virtual void UnRegisterEvents()
        { 
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            RegisterEvents();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            UnRegisterEvents();
        }
        /// <summary>
        /// Returning true consumes the hardware back press, so the back button does not close the
        /// popup.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        #region "Spinner"
        /// <summary>
        /// Only one spinner exists per page. If WaitPage is already set, the call just clears the
        /// flag. The push is marshalled to the main thread.
        /// </summary>
        public void WaitShow(string Message, Color ThemeColor)
        {
            beldeLin.Utilities.AppSettings.AppSettings.WaitDismissed = false;
            if (WaitPage == null)
            {
                WaitPage = new PopupSpinner("Spinner.png", Message, ThemeColor);
                Device.BeginInvokeOnMainThread(() =>
                {
                    PopupNavigation.PushAsync(WaitPage, true);
                });
            }
        }
        public async Task<bool> WaitDismiss()
        {
            try
            {
                if (WaitPage != null)
                    WaitPage.StopSpinning();
                // Polls every 20 ms until the spinner's OnDisappearing sets the flag. It then
                // clears WaitPage so a later WaitShow can create a new spinner, and runs the
                // AlertResponded hook.
                while (!beldeLin.Utilities.AppSettings.AppSettings.WaitDismissed)
                {
                    await Task.Delay(20);
                }
                WaitPage = null;
                AlertResponded();
            }
            catch
            {

            }
            return true;
        }
        #endregion

        public virtual void AlertResponded()
        { }
    }
}
