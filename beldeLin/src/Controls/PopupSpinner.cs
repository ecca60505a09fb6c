/*
 * Wait indicator used by PopupBase.WaitShow: a rotating image above an optional message frame in
 * the theme colour. The constructor starts an animation loop that keeps turning the image until
 * StopSpinning clears ShouldSpin. The loop then pops the popup itself without animation.
 * OnDisappearing sets the shared WaitDismissed flag, which releases PopupBase.WaitDismiss.
 */
using beldeLin.Languages;
using beldeLin.Styles;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Forms;
using FFImageLoading.Forms;

namespace beldeLin.Controls
{
    public class PopupSpinner : PopupBase
    {
        Image imgSpinner;
        Header lblMessage;
        Color ThemeColor;
        ContentFrame msgFrame;
        public bool ShouldSpin = false;
        public PopupSpinner(string strImage, string strMessage, Color themecolor)
        {
            ThemeColor = themecolor;
            imgSpinner = new Image
            {
                Source = strImage,
                HeightRequest = 60,
                WidthRequest = 60,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent
            };
            lblMessage =
                new Header(strMessage, true, LabelTypeStyle.TitleStyle, LabelTypeViewStyle.TitleViewStyle)
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
            lblMessage.lbl.TextColor = Color.White;


            msgFrame = new ContentFrame(new List<View> { lblMessage }) { SetBackgroundColor = ThemeColor };
            // The frame is shown only when the translated message contains non-space characters; a
            // message that translates to whitespace leaves just the image.
            msgFrame.IsVisible = (Internationalization.Translate(strMessage).Trim().Length > 0);
            Setlayout();
            // Not awaited. StartSpinning runs synchronously up to its first delay, so ShouldSpin
            // is already true when the constructor returns, and a later StopSpinning is not
            // overwritten.
            StartSpinning();
        }

        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
            // Builds the same stack as the phone layout; Setlayout never calls this override.
            StackLayout pageStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
                Spacing = 30,
                Padding = 0,
                Children =
                {
                    imgSpinner,
                    msgFrame
                }
            };
            this.Content = pageStackLayout;
        }
        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();
            StackLayout pageStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
                Spacing = 30,
                Padding = 0,
                Children =
                {
                    imgSpinner,
                    msgFrame
                }
            };
            this.Content = pageStackLayout;
        }

        public async Task StartSpinning()
        {
            int speed = 20;
            double degincr = 10;
            double rotdegree = 0;
            ShouldSpin = true;
            // Each pass adds 10 degrees and waits at least 20 ms, so the target angle grows by up
            // to 500 degrees per second. Each RotateTo animates toward that target over 250 ms and
            // overlaps the next call.
            while (ShouldSpin)
            {
                rotdegree += degincr;
                Device.BeginInvokeOnMainThread(() =>
                {
                    imgSpinner.RotateTo(rotdegree, 250);
                });
                await Task.Delay(speed);
            }
            // Leaving the loop pops this popup, which triggers OnDisappearing and so sets
            // WaitDismissed.
            await this.Navigation.PopPopupAsync(false);
        }
		public void StopSpinning()
        {
            ShouldSpin = false;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            beldeLin.Utilities.AppSettings.AppSettings.WaitDismissed = true;
        }

    }
}
