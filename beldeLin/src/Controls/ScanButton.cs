/*
 * Draws a small icon above a translated caption and raises CustomButtonClicked when the icon
 * button is clicked or the view is tapped. The constructor builds a 25-by-25 image button and a
 * 60-wide label in a vertical stack. It keeps both image names so SetEnable can swap them.
 * RegisterEvents must be called before clicks are raised, and UnRegisterEvents removes the same
 * handlers.
 */
using System;
using Xamarin.Forms;
using beldeLin.Styles;
namespace beldeLin.Controls
{
    public class ScanButton : ContentView
    {
        TapGestureRecognizer tapGestureRecognizer;
        iOnImageButton myButton;
        Label myLabel;
        Color ThemeColor;
        /// <summary>
        /// Image path shown when enabled; ImageOff is shown when disabled.
        /// </summary>
        string Image;
        string ImageOff;
        public ScanButton(Color _ThemeColor, Color BackColor, string text, string image, string imageoff)
        {
            Image = image;
            ImageOff = imageoff;
            ThemeColor = _ThemeColor;
			// Attached to the whole view, so taps on the caption also count as clicks.
			tapGestureRecognizer = new TapGestureRecognizer();
			this.GestureRecognizers.Add(tapGestureRecognizer);
            myButton = new iOnImageButton
            {
                Image = (FileImageSource)image,
                WidthRequest = 25,
                HeightRequest = 25,
                Text = Device.OnPlatform<string>("", "", ""),
                Margin = 0,
                Padding = 0,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
            };
            myLabel = new Label
            {
                FontSize = Device.OnPlatform<int>(14, 14, 14),
                FontFamily = Device.OnPlatform<string>("Gesta-Medium", "GestaMedium.otf", null),
				Text = Languages.Internationalization.Translate(text),
                HeightRequest = 25,
                WidthRequest = 60,
                Margin = 0,
                TextColor = ThemeColor,
                BackgroundColor = Color.Transparent,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            StackLayout sp1 = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                BackgroundColor = Color.Transparent,
                Spacing = 0
            };
            sp1.Children.Add(myButton);
            sp1.Children.Add(myLabel);
            StackLayout sp = sp1;
            this.Content = sp;       
        }
        /// <summary>
        /// Both the icon's Clicked and the view's Tapped lead to OnClicked, and UnRegisterEvents
        /// detaches each. Calling RegisterEvents twice attaches them twice.
        /// </summary>
        public void RegisterEvents()
        {
            if (myButton != null)
            {
                myButton.RegisterEvents();
                myButton.Clicked += OnClicked;
            }
			if (tapGestureRecognizer != null) tapGestureRecognizer.Tapped += OnClicked;
           
        }
        public void UnRegisterEvents()
        {
            if (myButton != null)
            {
                myButton.UnRegisterEvents();
                myButton.Clicked -= OnClicked;
            }
			if (tapGestureRecognizer != null) tapGestureRecognizer.Tapped -= OnClicked;
        }
        /// <summary>
        /// Changes only the look: the caption turns DarkGray and the off image is shown. Handlers
        /// stay attached, so clicks are still raised. The work runs on the main thread, so this may
        /// be called from another thread.
        /// </summary>
        public void SetEnable(bool enable)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                myLabel.TextColor = enable ? ThemeColor : Color.DarkGray;
                myButton.Image = (FileImageSource)(enable ? Image : ImageOff);
            });
        }
        /// <summary>
        /// Forwards the incoming EventArgs unchanged, with this view as the sender.
        /// </summary>
        public void OnClicked(object sender, EventArgs e)
        {
            OnCustomButtonClicked(e);
        }
        public event EventHandler<EventArgs> CustomButtonClicked;
        protected virtual void OnCustomButtonClicked(EventArgs e)
        {
            EventHandler<EventArgs> handler = this.CustomButtonClicked;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
