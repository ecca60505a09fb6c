/*
 * Base page that, on construction, copies the phone model stored in AppSettings into the inherited
 * PhoneModel. Its appearing and disappearing overrides only forward to BasePage.
 */
using Xamarin.Forms;
using beldeLin.Controls.Views;
using beldeLin.Utilities.AppSettings;

namespace belroRel
{
    /// <summary>
    ///
    /// Base page for all pages
    /// </summary>
    public class iOnHEALINGBasePage : BasePage
    {
        #region Constructors
        public iOnHEALINGBasePage() : base()
        {
            PhoneModel = AppSettings.PhoneModel;
        }
        #endregion Constructors
        #region Overrides
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        #endregion Overrides
    }
}
