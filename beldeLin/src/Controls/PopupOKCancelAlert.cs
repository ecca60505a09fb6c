/*
 * Two-button confirmation: a title, a message and a ButtonPair inside a white, centred frame. The
 * ButtonPair reports the pressed button by index. Index 0 records OK and index 1 records Cancel,
 * and either one then pops the popup. OnDisappearing copies the recorded answer to
 * AppSettings.OKCancelAlertResponse, which the caller reads once the popup has closed. The pair's
 * click event is attached and removed along with the page's appearing and disappearing.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Forms;
using beldeLin.Styles;
using beldeLin.Utilities.AppSettings;
using beldeLin.Languages;

namespace beldeLin.Controls
{
    public class PopupOKCancelAlert : PopupBase
    {
        Header lblTitle;
        Header lblMessage;
        ButtonPair btnOKCancel;
        /// <summary>
        /// Holds the answer until OnDisappearing publishes it. If no button was pressed, it keeps
        /// the enum's default value.
        /// </summary>
        beldeLin.Utilities.AppSettings.AppSettings.OKCancelAlertResponses response;
        public PopupOKCancelAlert(string strTitle, string strMessage, Color ThemeColor)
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
            // The first constructor labels the pair with the base OK and Cancel keys; the second
            // takes labels from the caller. Otherwise the two constructors build the same
            // controls, so a change to one should be mirrored in the other.
            btnOKCancel = 
                new ButtonPair(ButtonTypeStyle.FramedImageButtonStyle, OK, Cancel)
                {
                    BackgroundColor = ThemeColor,
                    HeightRequest = 45
                };

            Setlayout();
           
        }

        public PopupOKCancelAlert(string strTitle, string strMessage, string positiveButton, string negativeButton, Color ThemeColor)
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
            btnOKCancel =
                new ButtonPair(ButtonTypeStyle.FramedImageButtonStyle, positiveButton, negativeButton)
                {
                    BackgroundColor = ThemeColor,
                    HeightRequest = 45
                };

            Setlayout();

        }
        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }

        public override void SetPhoneLayout()
        {
            // Title, message, a 10-unit spacer and the 45-unit-high button pair, framed in white
            // with 30-unit side margins, as in PopupOKAlert.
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
                    btnOKCancel,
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

        /// <summary>
        /// The answer is stored before the pop because popping runs OnDisappearing, which reads it.
        /// </summary>
        public async void OnOK(object sender, EventArgs e)
        {
            response = AppSettings.OKCancelAlertResponses.OK;
            await this.Navigation.PopPopupAsync();
        }

        public async void OnCancel(object sender, EventArgs e)
        {
            response = AppSettings.OKCancelAlertResponses.Cancel;
            await this.Navigation.PopPopupAsync();
        }

        public void OnOKCancelClicked(object sender, ButtonPairClickedEventArgs e)
        {
            // Both handlers receive null EventArgs, which they never read. Any index other than 0
            // or 1 is ignored and leaves the popup open.
            if (e.ButtonIndex == 0) OnOK(sender, null);
            else if (e.ButtonIndex == 1) OnCancel(sender, null);
        }

        public override void RegisterEvents()
        {
            base.RegisterEvents();
            if (btnOKCancel != null)
            {
                // The pair's own RegisterEvents runs before this page subscribes to its click
                // event; UnRegisterEvents undoes both.
                btnOKCancel.RegisterEvents();
                btnOKCancel.OnCustomClicked += OnOKCancelClicked;
            }
        }

        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();
            if (btnOKCancel != null)
            {
                btnOKCancel.UnRegisterEvents();
                btnOKCancel.OnCustomClicked -= OnOKCancelClicked;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Published on every disappearance, whatever closed the popup.
            AppSettings.OKCancelAlertResponse = response;
        }
    }
}
