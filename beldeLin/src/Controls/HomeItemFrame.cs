/*
 * Builds a tappable tile: a large image on top, then a row with the translated title and info
 * texts on the left and a small accessory image on the right, all wrapped in a ContentFrame whose
 * card color is themecolor. One TapGestureRecognizer on the tile catches taps, but Clicked is
 * raised only after RegisterEvents has subscribed OnTapped; UnRegisterEvents detaches it again,
 * after which taps do nothing.
 */
using Xamarin.Forms;
using beldeLin.Styles;
using Xamarin.Essentials;
using beldeLin.Languages;
using System;

namespace beldeLin.Controls
{
    public class HomeItemFrame : ContentView
    {
        /// <summary>
        /// Created in the constructor and attached to this ContentView, so a tap anywhere on the
        /// tile fires it; it is also handed to ContentFrame.
        /// </summary>
        TapGestureRecognizer tapGestureRecognizer;

        public HomeItemFrame(string title, string info, string image, string accessory, Color themecolor)
        {

            tapGestureRecognizer = new TapGestureRecognizer();
            GestureRecognizers.Add(tapGestureRecognizer);

            var titleInfoGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                Margin = 0,
                ColumnSpacing = 10,
                BackgroundColor = IonColors.MainEntryBackgroundColor
            };

            // The title takes the theme color, matching the card color set further down.
            var titleLabel = new Label
            {
                Text = Internationalization.Translate(title),
                TextColor = themecolor,
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = 18,
                FontFamily = Device.OnPlatform<string>("Gesta-Medium", "GestaMedium.otf", null)
            };

            var infoLabel = new Label
            {
                Text = Internationalization.Translate(info),
                TextColor = IonColors.EntryColor,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                FontSize = 14,
                FontFamily = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null)
             };

            var titleInfoLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = Color.Transparent,
                Margin = 0,
                Padding = 6,
                Spacing = 0,
                Children =
                {
                    titleLabel,
                    infoLabel

                }
            };

            // The accessory icon goes in the grid's Auto column, so its 17 units plus the 10-unit
            // right margin are reserved before the text column is sized.
            var sag = new CustomCachedImage()
            {
                Source = accessory,
                Aspect = Aspect.AspectFit,
                HeightRequest = 17,
                WidthRequest = 17,
                Margin = new Thickness(0, 0, 10, 0)
            };


            titleInfoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Star column for text, Auto column for the icon: on a 300-unit-wide grid with 10-unit
            // column spacing, the icon column takes 27 units and the text column 300 - 10 - 27 =
            // 263.
            titleInfoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            titleInfoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            titleInfoGrid.Children.Add(titleInfoLayout);

            titleInfoGrid.Children.Add(sag, 1, 0);



            var gridAccessoryLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = IonColors.MainEntryBackgroundColor,
                Margin = 0,
                Padding = 0,
                Children =
                {
                titleInfoGrid
                }
            };

            // The 30-unit margin on every side makes this 100-unit image take 160 by 160 units on
            // the card.
            var secondarySag = new CustomCachedImage()
            {
                Source = image,
                HeightRequest = 100,
                WidthRequest = 100,
                Margin = new Thickness(30, 30, 30, 30),
                HorizontalOptions = LayoutOptions.Center,
                DownsampleToViewSize = false
            };

            var mainBackgroundContainer = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = IonColors.MainEntryBackgroundColor,
                Margin = 0,
                Padding = 0,
                Children = { gridAccessoryLayout }
            };

            // The image comes first and the text area second, and SetBackgroundColor paints the
            // frame with themecolor, which shows around the image while the text area keeps
            // MainEntryBackgroundColor.
            var homeItemFrameContainer = new ContentFrame(new System.Collections.Generic.List<View>()
            {
                secondarySag, mainBackgroundContainer
            }, tapGestureRecognizer)
            {
                SetBackgroundColor = themecolor
            };


            Content = homeItemFrameContainer;

            this.Margin = 0;
            this.Padding = 0;
            this.BackgroundColor = Color.Transparent;
        }

        /// <summary>
        /// Calling this twice without UnRegisterEvents subscribes OnTapped twice, so each tap then
        /// raises Clicked twice.
        /// </summary>
        public void RegisterEvents()
        {
            if (tapGestureRecognizer != null)
                tapGestureRecognizer.Tapped += OnTapped;
        }

        public void UnRegisterEvents()
        {
            if (tapGestureRecognizer != null)
                tapGestureRecognizer.Tapped -= OnTapped;
        }


        public async void OnTapped(object sender, EventArgs e)
        {
            OnClicked(e);
        }

        protected virtual void OnClicked(EventArgs e)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot leave a null to invoke.
            EventHandler<EventArgs> handler = Clicked;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler<EventArgs> Clicked;
    }
}
