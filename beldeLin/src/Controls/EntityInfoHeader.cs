/*
 * Shows a white header card with a bold title, a content line and an entity image, optionally with
 * a small accessory image at the right end. The constructor chooses between two horizontal
 * arrangements from isMainImageToLeft, and the setter properties change the image sources, title
 * colour and texts afterwards. One tap recognizer sits on the whole view. Once RegisterEvents
 * attaches OnTapped, taps are re-raised as Tapped with this header as sender.
 */
using System;
using Xamarin.Forms;
using beldeLin.Styles;

namespace beldeLin.Controls
{
    public class EntityInfoHeader : ContentView
    {
        Label LblTitle;
        Label LblContent;
        TapGestureRecognizer tapGestureRecognizer;
        CustomCachedImage EntityImage;
        CustomCachedImage RightAccessoryImage;

        /// <summary>
        /// isClosedOrder matters only when isMainImageToLeft is true, where it hides the accessory
        /// image.
        /// </summary>
        public EntityInfoHeader(string objectId, string image, string rightAccessoryImage = "", bool isMainImageToLeft = false, bool isClosedOrder = false)
        {
            LblTitle = new Label
            {
                Margin = 0,
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Style = IonStyles.CellLabelBigStyleBold
            };
            LblContent = new Label
            {
                Margin = 0,
                FontSize = 13,
                TextColor = IonColors.EntryColor,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            EntityImage = new CustomCachedImage(0, 0)
            {
                Source = image,
                Aspect = Aspect.AspectFit,
                WidthRequest = 75,
                HeightRequest = 75
            };
            StackLayout innerLayout = new StackLayout();
            innerLayout.Children.Add(LblTitle);
            innerLayout.Children.Add(LblContent);
            innerLayout.Orientation = StackOrientation.Vertical;
            innerLayout.VerticalOptions = LayoutOptions.CenterAndExpand;
            innerLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            innerLayout.Padding = new Thickness(0,0,0,0);
            innerLayout.Spacing = 5;
            innerLayout.BackgroundColor = Color.White;

            StackLayout labelViewLayout = new StackLayout();
            labelViewLayout.Orientation = StackOrientation.Horizontal;
            labelViewLayout.VerticalOptions = LayoutOptions.Center;
            labelViewLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            labelViewLayout.BackgroundColor = Color.White;

            // wholeLayout and labelViewLayout are the same object, so settings made through either
            // name apply to the one horizontal row.
            StackLayout wholeLayout = labelViewLayout;
            // The image-left layout orders image, texts, accessory with spacing 15 and no right
            // padding. Otherwise the texts come first and the image is pushed to the end, with
            // spacing 20 and right padding 25.
            if (isMainImageToLeft)
            {
                LblContent.TextColor = Color.Black;
                EntityImage.HorizontalOptions = LayoutOptions.Start;
                // RightAccessoryImage is created only in this branch, so RightAccessoryImageSource
                // may be set only on headers built with isMainImageToLeft true; otherwise its
                // setter meets a null field.
                RightAccessoryImage = new CustomCachedImage(0, 0)
                {
                    IsVisible = isClosedOrder ? false : true,
                    Source = rightAccessoryImage,
                    WidthRequest = 25,
                    HeightRequest = 25,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                wholeLayout.Spacing = 15;
                wholeLayout.Padding = new Thickness(15, 15, 0, 15);
                wholeLayout.Children.Add(EntityImage);
                wholeLayout.Children.Add(innerLayout);
                // The accessory is skipped when its source string is empty.
                if (rightAccessoryImage != "" || rightAccessoryImage != string.Empty)
                    wholeLayout.Children.Add(RightAccessoryImage);
            }
            else
            {
                wholeLayout.Spacing = 20;
                wholeLayout.Padding = new Thickness(15, 15, 25, 15);
                wholeLayout.Children.Add(innerLayout);
                wholeLayout.Children.Add(EntityImage);
                EntityImage.HorizontalOptions = LayoutOptions.End;
            }

            this.Content = wholeLayout;
            tapGestureRecognizer = new TapGestureRecognizer();
            this.GestureRecognizers.Add(tapGestureRecognizer);
            // On Android the recognizer also goes on the row, and the content is made
            // input-transparent, so touches on the labels and images pass through the children and
            // reach the view's recognizer.
            if (Device.OS == TargetPlatform.Android)
            {
                labelViewLayout.GestureRecognizers.Add(tapGestureRecognizer);
                this.Content.InputTransparent = true;
            }

        }
        public string EntityImageSource
        {
            set
            {
                EntityImage.Source = value;
            }
        }
        public string RightAccessoryImageSource
        {
            set
            {
                RightAccessoryImage.Source = value;
            }
        }
        public Color ThemeColor
        {
            set
            {
                LblTitle.TextColor = value;
            }
        }
        public string StrTitle
        {
            set
            {
                LblTitle.Text = value;
            }
        }
        public string StrContent
        {
            set
            {
                LblContent.Text = value;
            }
            get
            {
                return LblContent.Text;
            }
        }
        public FormattedString StrContentFormat
        {
            set
            {
                LblContent.FormattedText = value;
            }
            get
            {
                return LblContent.FormattedText;
            }
        }
        public event EventHandler<EventArgs> Tapped;
        /// <summary>
        /// Re-raises with this header as sender, so subscribers get the header rather than the
        /// gesture recognizer.
        /// </summary>
        public void OnTapped(object sender, EventArgs e)
        {
            var handler = Tapped;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Taps do nothing before this runs. Pair it with UnRegisterEvents; a second call without
        /// that adds the handler again, and Tapped then fires twice per tap.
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
    }
}
