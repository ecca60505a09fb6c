/*
 * Builds a home-page tile from an image button, a name label drawn in the theme colour and an info
 * label, stacked vertically. Clicks on the image button and taps anywhere on the tile both go to
 * OnClicked. OnClicked raises CustomButtonClicked with the tile as the sender. RegisterEvents must
 * be called to wire those sources, and UnRegisterEvents detaches them.
 */
using System;
using Xamarin.Forms;
using beldeLin.Styles;

namespace beldeLin.Controls
{

    public class HomePagesButton : ContentView
    {
        iOnImageButton myButton;
        TapGestureRecognizer tapGestureRecognizer;

        /// <summary>
        /// The image button defaults to 113×113 unless the caller passes other sizes.
        /// </summary>
        public HomePagesButton(string objectId, string image, string name, string info, HomePageButtonLabelTypeStyle labelStyle, HomePageButtonInfoLabelTypeStyle infoStyle, Color ThemeColor, double _WidthRequest=113, double _HeightRequest=113)
        {
            // The tile-wide recognizer lets taps on the labels and padding act as clicks too.
            tapGestureRecognizer = new TapGestureRecognizer();
            GestureRecognizers.Add(tapGestureRecognizer);
            myButton = new iOnImageButton
            {
                WidthRequest = _WidthRequest,
                HeightRequest = _HeightRequest,
                Image = (FileImageSource)image,
                Text = Device.OnPlatform("", "", ""),
                Margin = 0
            };

            var layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(10, 10, 10, 20),
                Margin = new Thickness(0),
                Spacing = 1,
                Children =
                {
                    myButton,
                    new Label
                    {
                        Text = name,
                        Style = IonStyles.GetHomePageButtonLabelTypeStyle(labelStyle),
                        Margin = 0,
                        TextColor = ThemeColor
                    },
                    new Label
                    {
                        Text = info,
                        Style = IonStyles.GetHomePageButtonInfoLabelTypeStyle(infoStyle),
                        Margin = 0,
                    }
                }
            };

            this.Content = layout;


            
        }

        /// <summary>
        /// The null checks never fail here, because the constructor always creates both fields.
        /// Each call adds the handlers again.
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

        public event EventHandler<EventArgs> CustomButtonClicked;
        public void OnClicked(object sender, EventArgs e)
        {
            OnCustomButtonClicked(e);
        }

        /// <summary>
        /// The method is protected virtual, so a subclass can intercept or extend the click before
        /// the event is raised.
        /// </summary>
        protected virtual void OnCustomButtonClicked(EventArgs e)
        {
            CustomButtonClicked?.Invoke(this, e);
        }
    }
}
