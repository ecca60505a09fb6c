/*
 * Shows a dimmed overlay holding a centered white frame with a themed title, a grey message and an
 * OK button, and hides itself when the button is tapped. The constructor creates the two labels
 * and the button, then SetPhoneLayout places them in the frame, then the click handler is
 * attached.
 */
using beldeLin.Controls;
using beldeLin.Languages;
using beldeLin.Styles;
using System;
using Xamarin.Forms;

namespace belroRel
{
    public class SignUpPopupOKAlert : ContentView
    {
        Header lblTitle;
        Header lblMessage;
        Button btnOK;

        public SignUpPopupOKAlert(string strTitle, string strMessage, Color ThemeColor, string OKButtonString = "OK")
        {
            // Eight hex digits are read as alpha then RGB, so this is black at partial opacity
            // covering whatever sits behind the popup.
            BackgroundColor = Color.FromHex("#98000000"); // dim background

            lblTitle = new Header(strTitle, true, LabelTypeStyle.H4, LabelTypeViewStyle.CenterNormalTheme, ThemeColor) { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.Center };
            lblMessage = new Header(strMessage, true, LabelTypeStyle.H6, LabelTypeViewStyle.CenterNormalGrey) { HorizontalOptions = LayoutOptions.CenterAndExpand,VerticalOptions = LayoutOptions.Center };
            // The button text is passed through Translate, so the caller's OKButtonString acts as
            // a lookup key rather than final display text.
            btnOK = new Button { StyleId = "OK", AutomationId = "OK", Text = Internationalization.Translate(OKButtonString), Style = IonStyles.ButtonTypeStyles.ColoredButtonStyle,BackgroundColor = ThemeColor,HeightRequest =45 };
            
            // SetPhoneLayout reads lblTitle, lblMessage and btnOK, so it must run after they are
            // assigned.
            SetPhoneLayout();
            btnOK.Clicked += OnOKClicked;                               
        }

        /// <summary>
        /// Each call builds a new stack and frame and replaces Content with them.
        /// </summary>
        public void SetPhoneLayout()
        {
            StackLayout ButtonArea = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
                Spacing = 0,
                Padding = 0,
                Children = { lblTitle, lblMessage, new ContentView{HeightRequest =10}, btnOK }
            };

            var PopupFrame = new Frame
            {
                IsClippedToBounds = true,
                Content = ButtonArea,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White,
                Margin = new Thickness(30, 0, 30, 0),        // left/right inset
                Padding = new Thickness(0, 0, 0, 0)
            };

            Content = PopupFrame;
        }

        /// <summary>
        /// Only hides the overlay and leaves it in its parent, so setting IsVisible back to true
        /// shows it again.
        /// </summary>
        public async void OnOKClicked(object sender, EventArgs e)
        {
            this.IsVisible = false;
        }
        
    }
}
