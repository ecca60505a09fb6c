/*
 * Single-button alert: a title, a message and an OK button inside a white frame, centred with
 * 30-unit side margins. Pressing OK pops the popup. Both the handler and OnDisappearing set the
 * shared OKAlertDismissed flag in AppSettings, so the flag ends up true however the popup closes.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Forms;
using beldeLin.Styles;
using beldeLin.Languages;

namespace beldeLin.Controls
{
    public class PopupOKAlert : PopupBase
    {
        Header lblTitle;
        Header lblMessage;
        Button btnOK;
        /// <summary>
        /// OKButtonString is a translation key that defaults to the base OK key, whereas the title
        /// and message strings are passed to Header as given.
        /// </summary>
        public PopupOKAlert(string strTitle, string strMessage, Color ThemeColor, string OKButtonString = OK)
		{
            lblTitle = new Header(strTitle, true, LabelTypeStyle.TitlePopupUpStyle, LabelTypeViewStyle.TitleViewStyle, ThemeColor)
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            lblMessage =
                new Header(strMessage, true, LabelTypeStyle.MessagePopupUpStyle, LabelTypeViewStyle.InfoViewStyle)
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
            btnOK =
                new Button()
                {
                    StyleId = OK,
                    AutomationId = OK,
                    Text = Internationalization.Translate(OKButtonString),
                    Style = IonStyles.ButtonTypeStyles.ColoredButtonStyle,
                    BackgroundColor = ThemeColor,
                    HeightRequest = 45
                };


            Setlayout();
            // Subscribed once here instead of in RegisterEvents, so the handler stays attached for
            // the page's lifetime and is never removed.
            btnOK.Clicked += OnOKClicked;
        }

        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }

        public override void SetPhoneLayout()
        {
            // Title, message, a 10-unit spacer and the 45-unit-high button, stacked with no
            // spacing or padding.
            StackLayout pageStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
                Spacing = 0,
                Padding = 0,
                Children =
                {
                    lblTitle,
                    lblMessage,
                    new ContentView
                    {
                        HeightRequest = 10
                    },
                    btnOK,
                }
            };
            Frame frame = new Frame
            {
                IsClippedToBounds = true,
                Content = pageStackLayout,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White,
                Margin = new Thickness(30, 0, 30, 0),
                Padding = new Thickness(0, 0, 0, 0)
            };
            this.Content = frame;
        }

        public async void OnOKClicked(object sender, EventArgs e)
        {
            await this.Navigation.PopPopupAsync();
            // OnDisappearing also sets this flag; both write true, so their order does not matter.
            beldeLin.Utilities.AppSettings.AppSettings.OKAlertDismissed = true;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            beldeLin.Utilities.AppSettings.AppSettings.OKAlertDismissed = true;
        }
    }
}
