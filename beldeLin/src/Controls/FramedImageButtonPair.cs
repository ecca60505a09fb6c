/*
 * Puts two iOnImageButtons side by side inside one styled Frame and reports a click on either one
 * through OnCustomClicked. The event carries a ButtonIndex that tells the buttons apart. Either
 * button can start hidden. Its layout slot then stays in the StackLayout but is not shown.
 * RegisterEvents must run before clicks are reported, and it subscribes both buttons.
 * UnRegisterEvents detaches both in the same way.
 */
using System;
using Xamarin.Forms;
using beldeLin.Styles;

namespace beldeLin.Controls
{

    public class FramedImageButtonPair : ContentView
    {
        iOnImageButton Button1;
        iOnImageButton Button2;

        /// <summary>
        /// The button1Visible and button2Visible flags only set IsVisible. Both buttons are still
        /// created and wired, so a hidden one can be made visible later.
        /// </summary>
        public FramedImageButtonPair(ButtonTypeStyle buttonStyle, string Button1ObjectId, string Button1Image, string Button2ObjectId, string Button2Image, bool button1Visible = true, bool button2Visible = true)
        {
            Button1 = new iOnImageButton
            {
                HeightRequest = 40,
                Image = (FileImageSource)Button1Image,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Text = Device.OnPlatform("", "", ""),
                StyleId = Button1ObjectId,
                AutomationId = Button1ObjectId,
                IsVisible = button1Visible
            };

            Button2 = new iOnImageButton
            {
                HeightRequest = 40,
                Image = (FileImageSource)Button2Image,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Text = Device.OnPlatform("", "", ""),
                StyleId = Button2ObjectId,
                AutomationId = Button2ObjectId,
                IsVisible = button2Visible
            };

            Padding = new Thickness(0);
            Margin = new Thickness(0, 0, 0, 0);
            HorizontalOptions = LayoutOptions.FillAndExpand;
            // The fixed frame height of 55 leaves 15 units of room around the 40-high buttons,
            // which are centred vertically by the StackLayout.
            var ButtonFrame = new Frame
            {
                Style = IonStyles.GetButtonTypeStyle(buttonStyle),
                HeightRequest = 55,
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(0, 0, 0, 0)
            };

            var layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(0, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
            };

            // Button1 is added first, so it sits on the left. That matches index 0 in OnClicked.
            layout.Children.Add(Button1);
            layout.Children.Add(Button2);

            ButtonFrame.Content = layout;

            base.Content = ButtonFrame;




        }

        /// <summary>
        /// Both buttons share the single OnClicked handler. The sender is what tells them apart.
        /// </summary>
        public void RegisterEvents()
        {
            Button1.RegisterEvents();
            Button1.Clicked += OnClicked;

            Button2.RegisterEvents();
            Button2.Clicked += OnClicked;
        }
        public void UnRegisterEvents()
        {
            Button1.UnRegisterEvents();
            Button1.Clicked -= OnClicked;

            Button2.UnRegisterEvents();
            Button2.Clicked -= OnClicked;
        }


        public event EventHandler<ButtonPairClickedEventArgs> OnCustomClicked;
        /// <summary>
        /// The sender is compared by reference. If it is neither button, ButtonIndex keeps its
        /// default of 0, so an unknown sender would look like the first button.
        /// </summary>
        public void OnClicked(object sender, EventArgs e)
        {
            ButtonPairClickedEventArgs ea = new ButtonPairClickedEventArgs();
            if (sender == Button1) ea.ButtonIndex = 0;
            if (sender == Button2) ea.ButtonIndex = 1;

            OnCustomClicked?.Invoke(this, ea);
        }


    }

    /// <summary>
    /// ButtonIndex is a public mutable field. It is 0 for Button1 and 1 for Button2.
    /// </summary>
    public class ButtonPairClickedEventArgs : EventArgs
    {
        public int ButtonIndex;

        public ButtonPairClickedEventArgs()
        {

        }
    }
}
