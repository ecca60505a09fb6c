/*
 * Code-behind for an onboarding carousel page. The constructor sorts the screen height into one of
 * five breakpoints and clears two static flags that hide extra headline margins on shorter
 * screens, then builds the XAML. Rotator index changes are passed to the bound
 * OnboardingViewModel, and taps on Next or on a dot move the rotator's selected index. Close
 * either shows a new master-detail page modally or pops back, depending on the view model's
 * IsModal flag. Every handler catches exceptions and shows their message in an alert.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using beldeLin.Utilities.AppSettings;

namespace belroRel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnboardingPage : ContentPage
    {
        /// <summary>
        /// The breakpoints are ordered integers, so later checks can compare them with &lt;. The
        /// heights in the trailing comments are thresholds on App.ScreenSize.Height.
        /// </summary>
        private const int BREAKING_POINT_MICRO = 0; // smaller than 500
        private const int BREAKING_POINT_SMALL = 1; // from 500
        private const int BREAKING_POINT_MED = 2;   // from 600
        private const int BREAKING_POINT_LARGE = 3; // from 700
        private const int BREAKING_POINT_XLARGE = 4; // from 800

        /// <summary>
        /// This stays at BREAKING_POINT_MICRO (0) when the height is under 500.
        /// </summary>
        private int screenHeightBreakingPoint = 0;

        private const int FirstScreenIndex = 0;
        private const int LastScreenIndex = 7;

        public OnboardingPage()
        {
            System.Console.WriteLine(App.ScreenSize.Height);

            // define the breaking point
            if (App.ScreenSize.Height >= 500)
                screenHeightBreakingPoint = BREAKING_POINT_SMALL;

            // The checks run in rising order without else, so the last one that passes wins. For
            // example, a height of 650 passes 500 and 600, which gives BREAKING_POINT_MED.
            if (App.ScreenSize.Height >= 600)
                screenHeightBreakingPoint = BREAKING_POINT_MED;

            if (App.ScreenSize.Height >= 700)
                screenHeightBreakingPoint = BREAKING_POINT_LARGE;

            if (App.ScreenSize.Height >= 800)
                screenHeightBreakingPoint = BREAKING_POINT_XLARGE;

            // adjust the screens accordingly
            if (screenHeightBreakingPoint < BREAKING_POINT_LARGE)
                IsAdditionalHeadlineMargin1Visible = false;

            // Continuing with 650: MED (2) is below LARGE, so margin 1 is hidden, but it is not
            // below MED, so margin 2 stays visible.
            if (screenHeightBreakingPoint < BREAKING_POINT_MED)
                IsAdditionalHeadlineMargin2Visible = false;

            // The flags are set before InitializeComponent, so the XAML reads the adjusted values
            // when the page is built.
            InitializeComponent();
        }

        /// <summary>
        /// These flags are static and shared by every instance. This page only ever sets them to
        /// false, so once cleared they stay cleared.
        /// </summary>
        public static bool IsAdditionalHeadlineMargin1Visible = true;
        public static bool IsAdditionalHeadlineMargin2Visible = true;

        private async void Handle_SelectedIndexChanged(object sender, Syncfusion.SfRotator.XForms.SelectedIndexChangedEventArgs e)
        {
            try
            {
                if (BindingContext is OnboardingViewModel model)
                {
                    model.SelectedOnboardingItemChanged(Convert.ToInt32(e.Index));
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        private async void Next_Clicked(object sender, EventArgs e)
        {
            try
            {
                rotator.SelectedIndex += 1;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        private async void Close_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The cast result is used directly, so a BindingContext that is not an
                // OnboardingViewModel throws and ends in the alert.
                if ((BindingContext as OnboardingViewModel).Data.IsModal)
                {
                    App.MasterPage = null;
                    App.MasterPage = new MainMasterDetailPage();

                    await Navigation.PushModalAsync(App.MasterPage, false);

                    // This is cleared only after the push completes, so a failed push leaves it
                    // unchanged.
                    AppSettings.JustSignedUp = false;
                }
                else
                {
                    await Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        private async void Dot_Clicked(object sender, EventArgs e)
        {
            try
            {
                var img = sender as XamSvg.XamForms.SvgImage;
                // The tapped dot's CommandParameter holds the target index, and the rotator jumps
                // straight to it.
                rotator.SelectedIndex = Convert.ToInt32(img.CommandParameter);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }
    }
}
