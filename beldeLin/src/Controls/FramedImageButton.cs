/*
 * Wraps one tappable iOnImageButton in a styled Frame and re-raises its clicks as OnCustomClicked,
 * with this view as the sender. The image button sits in a horizontal StackLayout, which becomes
 * the frame's content, which in turn becomes this view's content. Nothing is raised until
 * RegisterEvents runs, because it wires both the inner button's tap handling and this view's
 * Clicked subscription. UnRegisterEvents removes both, so calls should be paired.
 */
using System;
using Xamarin.Forms;
using beldeLin.Styles;

namespace beldeLin.Controls
{
    public class FramedImageButton : ContentView
    {
        iOnImageButton Button1;

        public FramedImageButton(ButtonTypeStyle buttonStyle, string ButtonObjectId, string ButtonImage)
        {
            // The image path string is converted to a FileImageSource, and Text resolves to an
            // empty string on every platform.
            Button1 = new iOnImageButton
            {
                WidthRequest = 40,
                HeightRequest = 40,
                Image = (FileImageSource)ButtonImage,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Text = Device.OnPlatform("", "", ""),
                StyleId = ButtonObjectId,
                AutomationId = ButtonObjectId

            };


            // This is so the background of the buttonframe isn't clickable, but only the button inside
            Padding = new Thickness(15, 30, 15, 0);
            Margin = new Thickness(0, 0, 0, 0);
            HorizontalOptions = LayoutOptions.Center;

            var ButtonFrame = new Frame
            {
                Style = IonStyles.GetButtonTypeStyle(buttonStyle),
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

            layout.Children.Add(Button1);

            ButtonFrame.Content = layout;

            base.Content = ButtonFrame;
        }

        /// <summary>
        /// Each call adds OnClicked again, so two calls would make one tap raise OnCustomClicked
        /// twice.
        /// </summary>
        public void RegisterEvents()
        {
            Button1.RegisterEvents();
            Button1.Clicked += OnClicked;
        }
        public void UnRegisterEvents()
        {
            Button1.UnRegisterEvents();
            Button1.Clicked -= OnClicked;

        }

        /// <summary>
        /// Forwards the original EventArgs but replaces the sender with this view rather than the
        /// inner button.
        /// </summary>
        public void OnClicked(object sender, EventArgs e)
        {
            OnCustomClicked?.Invoke(this, e);
        }
        public event EventHandler<EventArgs> OnCustomClicked;
    }
}
